/*
 * Supplies the base locator with two tables that say which class backs each service interface. The
 * first pairs interfaces with types compiled into this assembly. The second pairs interfaces with
 * assembly-qualified type name strings, so those classes come from another assembly that this one
 * need not reference at build time.
 */
using System;
using System.Collections.Generic;
using ObvaTor.Core.Services;
using ObvaTor.Core.Services.Implementation;
using ObvaTor.Core.Profiling;
using ObvaTor.Core.Licencing;
namespace ObvaTor.Core.Composition
{
    class DefaultServiceLocator : SignletonSetServiceLocator
    {
        private static readonly Dictionary<Type, Type> IfaceImplMap = new Dictionary<Type, Type>
        {
            { typeof(IIndexManager), typeof(IndexManager) },
            { typeof(IIndexManagerEx), typeof(IndexManager) },
            { typeof(ITaxonomyAuthoringService), typeof(TaxonomyAuthoringService) },
            { typeof(ITaxonomyAuthoringServiceEx), typeof(TaxonomyAuthoringService) },
            { typeof(IQueryIndex), typeof(IndexQueryService) },
            { typeof(ITaxonomyProfiler), typeof(TaxonomyProfiler) },
            { typeof(ILicenceStore), typeof(LicenceStore) },
        };

        /// <summary>
        /// The version and public key token must match the deployed assembly exactly, because they
        /// form part of every name in the table below.
        /// </summary>
        private const string DfSpAsm = @"DataFacet.SharePoint, Version=2.1.0.0, Culture=neutral, PublicKeyToken=db312a451af404a9";
        private static readonly Dictionary<Type,string> IndirIfaceImplMap = new Dictionary<Type,string>
        {
            {typeof(IConfigManager), "DataFacet.SharePoint.SvcImpl.DataFacetConfigManager, "+DfSpAsm},
            {typeof(ITaxonomyManager), "DataFacet.SharePoint.SvcImpl.TaxonomyManager, "+DfSpAsm},
            {typeof(ITaxonomyManagerEx), "DataFacet.SharePoint.SvcImpl.TaxonomyManager, "+DfSpAsm},
            {typeof(IKnownFSPaths), "DataFacet.SharePoint.SvcImpl.KnownFSPaths, "+DfSpAsm},
        };

        public DefaultServiceLocator()
            : base(IfaceImplMap, IndirIfaceImplMap)
        {
        }
    }
}
