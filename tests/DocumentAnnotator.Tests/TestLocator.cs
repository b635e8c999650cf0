/*
 * Supplies the core's service locator for tests. The constructor creates a fresh temporary folder,
 * puts a config manager on its config.xml and registers the instance process-wide. Only the config
 * manager, licence store, file-system paths and index directory come back non-null, and every
 * other service getter returns null.
 */
using System;
using System.IO;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Licencing;
using ObvaTor.Core.Services;
using ObvaTor.Core.Services.Implementation;
using Xunit;

// The core's service locator is process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DocumentAnnotator.Tests
{
    /// <summary>
    /// A host's part for core tests: a config file and an index folder in a fresh temporary folder,
    /// and the licence store.
    /// </summary>
    internal class TestLocator : IServiceLocatorImplementation, IKnownFSPaths
    {
        /// <summary>
        /// The GUID in N format makes the folder name unique per instance, so separate instances
        /// never share a config file.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "da-tests-" + Guid.NewGuid().ToString("N"));
        private readonly IConfigManager configManager;
        private readonly ILicenceStore licenceStore = new LicenceStore();

        public TestLocator()
        {
            Directory.CreateDirectory(Dir);
            configManager = new XmlFileConfigManager(Path.Combine(Dir, "config.xml"));
            // Registered last, after the config manager is assigned, so lookups through the
            // locator find it ready.
            ServiceLocator.SetImplementation(this);
        }

        public IConfigManager GetConfigManager() { return configManager; }
        public ILicenceStore GetLicenceStore() { return licenceStore; }
        public ITaxonomyManager GetTaxonomyManager() { return null; }
        public ITaxonomyManagerEx GetTaxonomyManagerEx() { return null; }
        public IIndexManager GetIndexManager() { return null; }
        public IIndexManagerEx GetIndexManagerEx() { return null; }
        public ITaxonomyAuthoringService GetTaxonomyAuthoringService() { return null; }
        public ITaxonomyAuthoringServiceEx GetTaxonomyAuthoringServiceEx() { return null; }
        public IQueryIndex GetIndexQueryService() { return null; }
        public ITaxonomyProfiler GetTaxonomyProfiler() { return null; }
        public IKnownFSPaths GetFsPaths() { return this; }
        /// <summary>
        /// The index folder lies under Dir but is not created here.
        /// </summary>
        public string GetIndexesDirectory() { return Path.Combine(Dir, "index"); }
        public ITaxonomyNodeSuggestion GetSuggestionService() { return null; }
    }
}
