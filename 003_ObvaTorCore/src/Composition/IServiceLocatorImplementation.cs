/*
 * Lists one getter per service interface, so callers can obtain each service without naming its
 * class. DefaultServiceLocator's tables map most of these interfaces to concrete classes or to
 * type names.
 */
using ObvaTor.Core.Services;

namespace ObvaTor.Core.Composition
{
    public interface IServiceLocatorImplementation
    {
        IConfigManager GetConfigManager();
        ITaxonomyManager GetTaxonomyManager();
        ITaxonomyManagerEx GetTaxonomyManagerEx();
        IIndexManager GetIndexManager();
        IIndexManagerEx GetIndexManagerEx();
        ITaxonomyAuthoringService GetTaxonomyAuthoringService();
        ITaxonomyAuthoringServiceEx GetTaxonomyAuthoringServiceEx();
        IQueryIndex GetIndexQueryService();
        ITaxonomyProfiler GetTaxonomyProfiler();
        ILicenceStore GetLicenceStore();
        IKnownFSPaths GetFsPaths();
        ITaxonomyNodeSuggestion GetSuggestionService();
    }
}
