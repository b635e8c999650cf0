// Does a host's part for the core's index management: a service locator with a config file and an
// index folder under the folder given, then one index operation and the state after it.
using System;
using System.Collections.Generic;
using System.IO;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Services;
using ObvaTor.Core.Services.Implementation;

namespace IndexManagerExample
{
    /// <summary>
    /// Host locator for the example. The dictionary passed to the base maps the IIndexManager
    /// interface to the IndexManager class. This class also hands itself out as the known
    /// file-system paths.
    /// </summary>
    internal class Locator : SignletonSetServiceLocator, IServiceLocatorImplementation, IKnownFSPaths
    {
        private readonly string folder;
        private readonly IConfigManager configManager;

        public Locator(string folder)
            : base(new Dictionary<Type, Type> { { typeof(IIndexManager), typeof(IndexManager) } })
        {
            this.folder = folder;
            // The config file sits directly in the given folder. It is fixed when the locator is
            // built, so each run of the example reads and writes the same config.xml.
            configManager = new XmlFileConfigManager(Path.Combine(folder, "config.xml"));
        }

        IConfigManager IServiceLocatorImplementation.GetConfigManager() { return configManager; }

        IKnownFSPaths IServiceLocatorImplementation.GetFsPaths() { return this; }

        /// <summary>
        /// Every index folder is placed under "index" in the given folder.
        /// </summary>
        public string GetIndexesDirectory() { return Path.Combine(folder, "index"); }
    }

    internal static class Program
    {
        private static int Main(string[] args)
        {
            // With no folder there is nothing to set up, so the usage text is printed and the
            // program exits with code 2.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: IndexManagerExample.exe <folder> [add NAME | remove NAME | rename NAME NEWNAME | activate NAME]");
                return 2;
            }
            // Creating the folder first gives the config file and the index folder a parent to
            // live in. If the folder already exists, nothing happens.
            Directory.CreateDirectory(args[0]);
            // The locator is installed before anything asks the service locator, so the default
            // index and the manager below use this host's config and folder.
            ServiceLocator.SetImplementation(new Locator(args[0]));
            IndexManager.InitDefaultIndex();
            IIndexManager indexManager = ServiceLocator.GetIndexManager();
            try
            {
                // With no operation given, "list" is used. It changes nothing, so only the state
                // is printed.
                switch (args.Length > 1 ? args[1] : "list")
                {
                    case "list": break;
                    case "add": indexManager.AddIndex(args[2]); break;
                    case "remove": indexManager.RemoveIndex(args[2]); break;
                    case "rename": indexManager.RenameIndex(args[2], args[3]); break;
                    case "activate": indexManager.SetActiveIndex(args[2]); break;
                    // An unknown operation is thrown as an ArgumentException so that it takes the
                    // same exit path as names the manager refuses.
                    default: throw new ArgumentException("Unknown operation " + args[1]);
                }
            }
            catch (ArgumentException e)
            {
                // Refused operations end with exit code 1 and print no state. Usage errors give 2
                // and success gives 0.
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            Console.WriteLine("indexes: " + string.Join(", ", indexManager.GetIndexNames()));
            Console.WriteLine("active: " + indexManager.GetActiveIndex());
            Console.WriteLine("directory: " + indexManager.GetIndexDirectory(indexManager.GetActiveIndex()));
            return 0;
        }
    }
}
