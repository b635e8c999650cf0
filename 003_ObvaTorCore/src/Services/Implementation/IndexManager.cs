/*
 * Keeps the list of named search indexes and which one is active, with each index stored as a
 * folder under the indexes directory and persisted through the config manager. The constructor
 * loads the saved config. Each change validates the name, changes the folder on disk first, then
 * updates the in-memory list and writes the whole config back. Names are compared by ordinal,
 * case-insensitive match. InitDefaultIndex is a static repair step, runnable without an instance,
 * that makes sure a valid active index and its folder exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Services.IndexManager;
using ObvaTor.Core.Utils;

namespace ObvaTor.Core.Services.Implementation
{
    public class IndexManager : IIndexManagerEx
    {
        private readonly List<string> indexes;

        /// <summary>
        /// Null when no config was saved, until SetActiveIndex is called.
        /// </summary>
        private string activeIndex;

        private readonly IConfigManager configManager;

        public IndexManager()
        {
            configManager = ServiceLocator.GetConfigManager();
            IndexManagerConfig cfg = GetConfig(configManager);
            if (cfg != null)
            {
                indexes = cfg.Indexes;
                activeIndex = cfg.ActiveIndex;
            }
            else
            {
                indexes = new List<string>();
            }
        }

        /// <summary>
        /// An active index that is not listed is not kept; when none remains, the default index is
        /// added if missing and made active. For example, active "News" with list ["news"] matches
        /// case-insensitively and stays active. An IOException while creating the folder is only
        /// logged before the config is saved.
        /// </summary>
        public static void InitDefaultIndex()
        {
            IConfigManager configManager = ServiceLocator.GetConfigManager();
            IndexManagerConfig config = GetConfig(configManager);
            if (config == null)
            {
                config = new IndexManagerConfig { Indexes = new List<string>() };
            }

            string actIndex = null;
            if (!string.IsNullOrEmpty(config.ActiveIndex))
            {
                if (!OneOf(config.ActiveIndex, config.Indexes))
                {
                    config.Indexes.Remove(config.ActiveIndex);
                }
                else
                {
                    actIndex = config.ActiveIndex;
                }
            }

            if (string.IsNullOrEmpty(actIndex))
            {
                if (!OneOf(Constants.DefaultIndex, config.Indexes))
                {
                    config.Indexes.Add(Constants.DefaultIndex);
                }

                actIndex = config.ActiveIndex = Constants.DefaultIndex;
            }

            string actIndexDir = Path.Combine(GetIndexesDir(), actIndex);
            if (!Directory.Exists(actIndexDir))
            {
                try
                {
                    Directory.CreateDirectory(actIndexDir);
                }
                catch (IOException e)
                {
                    Trace.Error(e.ToString());
                }
            }

            SaveConfig(config);
        }

        private static void SaveConfig(IndexManagerConfig config)
        {
            SaveConfig(config, ServiceLocator.GetConfigManager());
        }

        private static void SaveConfig(IndexManagerConfig config, IConfigManager configManager)
        {
            configManager.SetIndexConfig(config);
        }

        /// <summary>
        /// Writes the current list and active name as a new config object, replacing what was
        /// saved.
        /// </summary>
        private void SaveConfig()
        {
            var cfg = new IndexManagerConfig { Indexes = indexes, ActiveIndex = activeIndex };
            SaveConfig(cfg, configManager);
        }

        private static IndexManagerConfig GetConfig(IConfigManager configManager)
        {
            return configManager.GetIndexConfig();
        }

        #region IIndexManager Members

        public IEnumerable<string> GetIndexNames()
        {
            return indexes;
        }

        public string GetActiveIndex()
        {
            return activeIndex;
        }

        public void AddIndex(string name)
        {
            CheckName(name);
            // Duplicates are found ignoring case, so adding "News" fails when "news" exists. The
            // folder is created before the name is listed, and an IOException there is ignored.
            if (NameIndex(name) >= 0)
            {
                throw new ArgumentException("Index " + name + " already exists");
            }

            CreateIndexDir(name);
            indexes.Add(name);
            SaveConfig();
        }

        private static void CreateIndexDir(string name)
        {
            string path = Path.Combine(GetIndexesDir(), name);
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (IOException) { }
        }

        public void RemoveIndex(string name)
        {
            CheckIndexExists(name);
            // The active check ignores case. The folder is then deleted with its contents, a
            // missing folder is tolerated, and every listed case variant of the name is removed.
            if (NameEq(name, GetActiveIndex()))
            {
                throw new ArgumentException("Unable to remove active index");
            }

            RemoveIndexDir(name);
            if (indexes.RemoveAll(s => NameEq(s, name)) == 0)
            {
                throw new ArgumentException("No index with name " + name);
            }

            if (string.Equals(name, GetActiveIndex()))
            {
                throw new ArgumentException("Cannot remove active index");
            }

            SaveConfig();
        }

        private static void RemoveIndexDir(string name)
        {
            string path = Path.Combine(GetIndexesDir(), name);
            try
            {
                Directory.Delete(path, true);
            }
            catch (DirectoryNotFoundException) { }
        }

        public void RenameIndex(string name, string newName)
        {
            CheckIndexExists(name);
            CheckName(newName);
            if (NameEq(name, GetActiveIndex()))
            {
                throw new ArgumentException("Unable to rename active index");
            }

            int index = NameIndex(name);
            if (index < 0)
            {
                throw new ArgumentException("No index with name " + name);
            }

            // The folder moves first, so if Directory.Move throws, for example because the target
            // already exists, the list and config are left unchanged.
            RenameIndexDir(name, newName);
            indexes[index] = newName;
            SaveConfig();
        }

        private static void RenameIndexDir(string name, string newName)
        {
            string root = GetIndexesDir();
            Directory.Move(Path.Combine(root, name), Path.Combine(root, newName));
        }

        public void SetActiveIndex(string name)
        {
            CheckIndexExists(name);
            // Stores the name with the caller's casing, saves, and only then raises IndexChanged
            // with Activated.
            activeIndex = name;
            SaveConfig();
            if (IndexChanged != null)
                IndexChanged(this, new IndexesChangedEventArgs(name, IndexChangeType.Activated));
        }

        public string GetIndexDirectory(string name)
        {
            CheckIndexExists(name);
            string indexDir = Path.Combine(GetIndexesDir(), name);
            // A missing folder for a listed index is recreated on demand.
            if (!Directory.Exists(indexDir))
                CreateIndexDir(name);

            return indexDir;
        }

        public event IndexChangeHandler IndexChanged;

        #endregion

        #region Utils

        private void CheckIndexExists(string name)
        {
            if (!OneOf(name, indexes))
            {
                throw new ArgumentException("No index with name " + name);
            }
        }

        /// <summary>
        /// Throws ArgumentException for any character not allowed in a file name, such as '/', so a
        /// name stays a single folder name.
        /// </summary>
        private static void CheckName(string name)
        {
            // a name of dots only ("..") would stand for the indexes folder or its parent
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Trim('.').Length == 0)
            {
                throw new ArgumentException("Name " + name + " is not valid for index");
            }
        }

        private int NameIndex(string name)
        {
            return indexes.FindIndex(s => NameEq(s, name));
        }

        /// <summary>
        /// A null list counts as containing nothing.
        /// </summary>
        private static bool OneOf(string str, List<string> strings)
        {
            if (strings == null)
            {
                return false;
            }

            return strings.FindIndex(s => NameEq(s, str)) >= 0;
        }

        private static bool NameEq(string n1, string n2)
        {
            return string.Equals(n1, n2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Looked up through the service locator on every call rather than cached.
        /// </summary>
        private static string GetIndexesDir()
        {
            IKnownFSPaths knownFSPaths = ServiceLocator.GetFsPaths();
            return knownFSPaths.GetIndexesDirectory();
        }

        #endregion
    }
}
