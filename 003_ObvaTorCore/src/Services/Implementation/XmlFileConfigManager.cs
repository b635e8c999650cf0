/*
 * Keeps the whole configuration in one in-memory ConfigContainer, which XmlSerializer reads from
 * and writes to a single XML file. The constructor loads the file at once. Getters then answer
 * from memory, while every setter changes one field and rewrites the entire file straight away.
 * FlushCaches rereads the file and replaces the container with what is on disk. If the file does
 * not exist, an empty container is created and written out.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ObvaTor.Core.Profiling;
using ObvaTor.Core.Services.IndexManager;
using ObvaTor.Core.Services.TaxonomyProfiler;
using ObvaTor.Core.Utils;

namespace ObvaTor.Core.Services.Implementation
{
    public class XmlFileConfigManager : IConfigManager
    {
        /// <summary>
        /// Built once for ConfigContainer and shared by TryLoad and Save.
        /// </summary>
        private readonly XmlSerializer serializer =
            new XmlSerializer(typeof (ConfigContainer));

        private readonly string configFilePath;
        /// <summary>
        /// Source for every getter; it is set by the constructor's Load before any accessor can
        /// run, and it is replaced wholesale on each reload.
        /// </summary>
        private ConfigContainer config;

        /// <summary>
        /// Required: config file path
        /// </summary>
        /// <param name="configFile"></param>
        public XmlFileConfigManager( string configFile)
        {
            configFilePath = configFile;
            // Load must finish here, since every accessor dereferences config without a null
            // check.
            Load();
        }

        public IndexManagerConfig GetIndexConfig()
        {
            return config.indexConfig;
        }

        public void SetIndexConfig(IndexManagerConfig config)
        {
            // The parameter hides the field of the same name, hence this.config to reach the
            // container.
            this.config.indexConfig = config;
            Save();
        }

        ///<inheritdoc/>
        public string GetLomaConsSurety()
        {
            return config.lomaConsSurety;
        }

        ///<inheritdoc/>
        public void SetLomaConsSurety(string surety)
        {
            config.lomaConsSurety = surety;
            Save();
        }

        ///<inheritdoc/>
        public string GetTemporaryValidationKey()
        {
            return config.tmpValidationKey;
        }

        ///<inheritdoc/>
        public void SetTemporaryValidationKey(string key)
        {
            config.tmpValidationKey = key;
            Save();
        }

        public TaxonomyProperties GetTaxonomyProperties(
            string taxonomyName)
        {
            // With no dictionary yet, an empty one is created in memory only and null is returned,
            // since no name can match.
            if (config.taxonomyProperties == null)
            {
                config.taxonomyProperties =
                    new SerializableDictionary<string, TaxonomyProperties>();
                return null;
            }
            // Linear scan with an exact, case-sensitive key match; null when the name is absent.
            return config.taxonomyProperties.Where(
                e => e.Key == taxonomyName).Select(e => e.Value).FirstOrDefault();
        }

        ///<inheritdoc/>
        public void SetTaxonomyProperties(string taxonomyName,
            TaxonomyProperties props)
        {
            if (config.taxonomyProperties == null)
            {
                config.taxonomyProperties =
                    new SerializableDictionary<string, TaxonomyProperties>();
            }
            // Indexer assignment adds a new name or overwrites an existing one, so a name never
            // appears twice.
            config.taxonomyProperties[taxonomyName] = props;
            Save();
        }

        ///<inheritdoc/>
        public IDictionary<string, TaxonomyProperties> GetAllTaxonomyProperties()
        {
            // Always returns a new dictionary, never null, so callers adding or removing entries
            // do not change the stored set.
            return config.taxonomyProperties == null ? new Dictionary<string, TaxonomyProperties>() :
                new Dictionary<string, TaxonomyProperties>(config.taxonomyProperties);
        }

        ///<inheritdoc/>
        public void SetAllTaxonomyProperties(
            IDictionary<string, TaxonomyProperties> props)
        {
            // Replaces the whole stored set with the given entries rather than merging them.
            config.taxonomyProperties = new SerializableDictionary<string,
                TaxonomyProperties>(props);
            Save();
        }

        ///<inheritdoc/>
        public ProfilingStatistics GetProfilingStatistics()
        {
            return config.profilingStatistics;
        }

        ///<inheritdoc/>
        public void SetProfilingStatistics(
            ProfilingStatistics profilingStatistics)
        {
            config.profilingStatistics = profilingStatistics;
            Save();
        }

        ///<inheritdoc/>
        public void FlushCaches()
        {
            Load();
        }

        /// <summary>
        /// Load the configuration file
        /// </summary>
        private void Load()
        {
            // Only a missing file is handled; any other I/O or deserialization error propagates,
            // including out of the constructor.
            try
            {
                TryLoad();
            }
            catch (FileNotFoundException)
            {
                // Writing the empty defaults creates the file, so the next load finds it.
                config = new ConfigContainer();
                Save();
            }
        }

        private void TryLoad()
        {
            // FileShare.Read lets other readers open the file concurrently but keeps writers out
            // while deserializing.
            using ( FileStream stream = new FileStream(configFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                config = (ConfigContainer) serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Save configuration file to default location.
        /// </summary>
        private void Save()
        {
            // FileMode.Create creates or truncates the file, so each save rewrites the whole
            // container; FileShare.None blocks other access until the write ends.
            using ( FileStream stream = new FileStream(configFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                serializer.Serialize(stream, config);
            }

        }

        /// <summary>
        /// Field names become the XML element names, so renaming a field leaves it at its default
        /// when existing files are read back.
        /// </summary>
        [System.Serializable]
        public class ConfigContainer
        {
            [XmlElement]
            public IndexManagerConfig indexConfig;
            [XmlElement]
            public string lomaConsSurety;
            [XmlElement]
            public string tmpValidationKey;
            [XmlElement]
            public SerializableDictionary<string, TaxonomyProperties>
                taxonomyProperties;
            [XmlElement]
            public ProfilingStatistics profilingStatistics;
        }
    }
}
