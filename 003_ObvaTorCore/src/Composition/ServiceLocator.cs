using System;
using ObvaTor.Core.Services;

namespace ObvaTor.Core.Composition
{
    /// <summary>
    /// Service locator class for ObvaTor.
    /// </summary>
    public static class ServiceLocator
    {
        private static IServiceLocatorImplementation implementation;
        private static bool implementationAssigned = false;

        public static IServiceLocatorImplementation CurrentImplementation
        {
            get
            {
                if (implementationAssigned)
                {
                    return implementation;
                }
                else
                {
                    return implementation ?? (implementation = GetDefaultImplementation());
                }
            }
        }

        private static IServiceLocatorImplementation GetDefaultImplementation()
        {
            return new DefaultServiceLocator();
        }

        public static void SetImplementation(IServiceLocatorImplementation newImplementation)
        {
            if (newImplementation == null)
            {
                throw new ArgumentNullException();
            }
            implementation = newImplementation;
            implementationAssigned = true;
        }

        /// <summary>
        /// Creates (or returns existing) class of type IConfigManager
        /// </summary>
        /// <returns>instance of IConfigManager</returns>
        public static IConfigManager GetConfigManager()
        {
            return CurrentImplementation.GetConfigManager();
        }

        /// <summary>
        /// Creates (or returns existing) class of type ITaxonomyManager
        /// </summary>
        /// <returns>instance of ITaxonomyManager</returns>
        public static ITaxonomyManager GetTaxonomyManager()
        {
            return CurrentImplementation.GetTaxonomyManager();
        }

        /// <summary>
        /// Creates (or returns existing) class of type ITaxonomyManagerEx
        /// </summary>
        /// <returns>instance of ITaxonomyManagerEx</returns>
        public static ITaxonomyManagerEx GetTaxonomyManagerEx()
        {
            return CurrentImplementation.GetTaxonomyManagerEx();
        }

        /// <summary>
        /// Creates (or returns existing) class of type IIndexManager
        /// </summary>
        /// <returns>instance of IIndexManager</returns>
        public static IIndexManager GetIndexManager()
        {
            return CurrentImplementation.GetIndexManager();
        }

        /// <summary>
        /// Creates (or returns existing) class of type IIndexManagerEx
        /// </summary>
        /// <returns>instance of IIndexManagerEx</returns>
        public static IIndexManagerEx GetIndexManagerEx()
        {
            return CurrentImplementation.GetIndexManagerEx();
        }

        /// <summary>
        /// Creates (or returns existing) class of type ITaxonomyAuthoringService
        /// </summary>
        /// <returns>instance of ITaxonomyAuthoringService</returns>
        public static ITaxonomyAuthoringService GetTaxonomyAuthoringService()
        {
            return CurrentImplementation.GetTaxonomyAuthoringService();
        }

        /// <summary>
        /// Creates (or returns existing) class of type ITaxonomyAuthoringServiceEx
        /// </summary>
        /// <returns>instance of ITaxonomyAuthoringServiceEx</returns>
        public static ITaxonomyAuthoringServiceEx GetTaxonomyAuthoringServiceEx()
        {
            return CurrentImplementation.GetTaxonomyAuthoringServiceEx();
        }

        /// <summary>
        /// Creates (or returns existing) class of type IQueryIndex
        /// </summary>
        /// <returns>instance of IQueryIndex</returns>
        public static IQueryIndex GetIndexQueryService()
        {
            return CurrentImplementation.GetIndexQueryService();
        }

        /// <summary>
        /// Creates (or returns existing) class of type ITaxonomyProfiler
        /// </summary>
        /// <returns>instance of ITaxonomyProfiler</returns>
        public static ITaxonomyProfiler GetTaxonomyProfiler()
        {
            return CurrentImplementation.GetTaxonomyProfiler();
        }

        /// <summary>
        /// Creates (or returns existing) class of type ILicenceStore
        /// </summary>
        /// <returns>instance of ILicenceStore</returns>
        public static ILicenceStore GetLicenceStore()
        {
            return CurrentImplementation.GetLicenceStore();
        }

        /// <summary>
        /// Creates (or returns existing) class of type IKnownFSPaths
        /// </summary>
        /// <returns>instance of IKnownFSPaths</returns>
        public static IKnownFSPaths GetFsPaths()
        {
            return CurrentImplementation.GetFsPaths();
        }

        /// <summary>
        /// Creates (or returns existing) class of type ITaxonomyNodeSuggestion
        /// </summary>
        /// <returns>instance of ITaxonomyNodeSuggestion</returns>
        public static ITaxonomyNodeSuggestion GetSuggestionService()
        {
            return CurrentImplementation.GetSuggestionService();
        }
    }
}
