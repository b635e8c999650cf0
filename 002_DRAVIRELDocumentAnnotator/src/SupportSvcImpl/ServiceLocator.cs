/*
 * Maps each service interface to its implementing class and passes that map to the
 * SignletonSetServiceLocator base, which resolves requests from it. The map mixes this program's
 * taxonomy manager and authoring service with core implementations. The config manager is kept in
 * a field and read from config.xml in the program data directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Licencing;
using ObvaTor.Core.Profiling;
using ObvaTor.Core.Services;
using ObvaTor.Core.Services.Implementation;

namespace DRAVIREL.DocumentAnnotator.SupportSvcImpl
{
    /// <summary>
    /// The services this program uses: its own taxonomy manager, authoring service and paths, the
    /// core's other services, and a config file in the program data folder.
    /// </summary>
    class ServiceLocator : SignletonSetServiceLocator, IServiceLocatorImplementation
    {
        /// <summary>
        /// Some implementations appear under two interfaces, such as TaxonomyManager under
        /// ITaxonomyManager and ITaxonomyManagerEx, so both keys resolve to the same class.
        /// </summary>
        private static readonly Dictionary<Type, Type> IfaceImplMap = new Dictionary<Type, Type>
        {
            { typeof(ITaxonomyManager), typeof(ExposedSvcImpl.TaxonomyManager) },
            { typeof(ITaxonomyManagerEx), typeof(ExposedSvcImpl.TaxonomyManager) },
            { typeof(ITaxonomyAuthoringService), typeof(ExposedSvcImpl.TaxonomyAuthoringService) },
            { typeof(ITaxonomyAuthoringServiceEx), typeof(ExposedSvcImpl.TaxonomyAuthoringService) },
            { typeof(IKnownFSPaths), typeof(KnownFSPaths) },
            { typeof(IIndexManager), typeof(IndexManager) },
            { typeof(IIndexManagerEx), typeof(IndexManager) },
            { typeof(IQueryIndex), typeof(IndexQueryService) },
            { typeof(ITaxonomyProfiler), typeof(TaxonomyProfiler) },
            { typeof(ILicenceStore), typeof(LicenceStore) },
            { typeof(ITaxonomyNodeSuggestion), typeof(TaxonomyNodeSuggestion) },
        };

        /// <summary>
        /// The config file path is fixed when the locator is constructed.
        /// </summary>
        private readonly IConfigManager configManager =
            new XmlFileConfigManager(Path.Combine(Utils.GetProgramDataDir(), "config.xml"));

        public ServiceLocator()
            : base(IfaceImplMap)
        {
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can be reached only through an
        /// IServiceLocatorImplementation reference.
        /// </summary>
        IConfigManager IServiceLocatorImplementation.GetConfigManager()
        {
            return configManager;
        }
    }
}
