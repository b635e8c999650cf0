/*
 * Reads and writes stored settings: the index configuration, licence keys, taxonomy properties
 * (one at a time or all at once), and profiling statistics. DefaultServiceLocator resolves it by
 * type name from another assembly.
 */
using System.Collections.Generic;
using ObvaTor.Core.Services.IndexManager;
using ObvaTor.Core.Profiling;

namespace ObvaTor.Core.Services
{
    public interface IConfigManager
    {
        IndexManagerConfig GetIndexConfig();
        void SetIndexConfig(IndexManagerConfig config);
        string GetLomaConsSurety();
        void SetLomaConsSurety(string surety);
        string GetTemporaryValidationKey();
        void SetTemporaryValidationKey(string key);
        TaxonomyProperties GetTaxonomyProperties(string taxonomyName);
        void SetTaxonomyProperties(string taxonomyName, TaxonomyProperties props);
        /// <summary>
        /// The bulk pair exchanges the properties of every taxonomy, keyed by taxonomy name.
        /// </summary>
        IDictionary<string, TaxonomyProperties> GetAllTaxonomyProperties();
        void SetAllTaxonomyProperties(IDictionary<string, TaxonomyProperties> props);
        ProfilingStatistics GetProfilingStatistics();
        void SetProfilingStatistics(ProfilingStatistics profilingStatistics);
        void FlushCaches();
    }

}
