using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading.Tasks;
using DRAVIREL.DocumentAnnotator.Thrift;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using Thrift.Transport.Client;
using DRAVIREL.DocumentAnnotator;
using DRAVIREL.DocumentAnnotator.Properties;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services.Implementation;
using ObvaTor.Core.Services.IndexManager;
using ObvaTor.Core.Utils;

namespace DocumentAnnotator.Tests
{
    /// <summary>
    /// Starts the service in this process the way the service host does (OnStart), on a fresh
    /// program data folder, and stops it (OnStop) when disposed.
    /// </summary>
    internal sealed class ServiceRunner : IDisposable
    {
        public const string BaseAddress = "http://localhost:18701/DocumentAnnotator/";
        public const int ThriftPort = 18702;

        public static readonly string ProgramDataDir;
        public static readonly string RepositoryDir;

        static ServiceRunner()
        {
            // The test host does not read applicationSettings from the tests' config: set them as it would.
            Settings.Default["ThriftPort"] = ThriftPort;
            Settings.Default["ProgramDataInProgramFiles"] = false;
            // The Thrift server and WCF run on pool threads, which Mono adds slowly to a busy test host.
            System.Threading.ThreadPool.SetMinThreads(32, 32);
            ProgramDataDir = Utils.GetProgramDataDir();
            RepositoryDir = Path.Combine(ProgramDataDir, "repository");
        }

        public readonly DocumentAnnotatorService Service;

        public ServiceRunner(params Taxonomy[] taxonomies)
        {
            foreach (var dir in new[] { RepositoryDir, Path.Combine(ProgramDataDir, "index") })
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
                Directory.CreateDirectory(dir);
            }
            // A profiler keeps its index writer open to the end of the process, so each run gets its own index.
            string index = "Run" + Guid.NewGuid().ToString("N");
            File.Delete(Path.Combine(ProgramDataDir, "config.xml"));
            new XmlFileConfigManager(Path.Combine(ProgramDataDir, "config.xml"))
                .SetIndexConfig(new IndexManagerConfig { Indexes = new List<string> { index }, ActiveIndex = index });
            foreach (var taxonomy in taxonomies)
            {
                TaxonomySerializer.Save(taxonomy, Path.Combine(RepositoryDir, taxonomy.Name + ".artx"));
            }

            Service = new DocumentAnnotatorService();
            Call("OnStart", new object[] { new string[0] });
        }

        /// <summary>A client of the Thrift server, which starts listening on its own thread.</summary>
        public static async Task<Annotator.Client> ThriftClient()
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    var client = new Annotator.Client(new TBinaryProtocol(new TSocketTransport("localhost", ThriftPort, new TConfiguration())));
                    await client.OpenTransportAsync();
                    return client;
                }
                catch (TTransportException) when (attempt < 100)
                {
                    await Task.Delay(100);
                }
            }
        }

        public static bool Listening(int port)
        {
            try
            {
                using (new System.Net.Sockets.TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }

        public static T Soap<T>(string address)
        {
            return new ChannelFactory<T>(new BasicHttpBinding(), BaseAddress + address).CreateChannel();
        }

        /// <summary>A taxonomy of one top-level node with one child that has the given rule.</summary>
        public static Taxonomy Taxonomy(string name, string top, string child, string rule)
        {
            var childNode = new TaxonomyNode { Id = Guid.NewGuid(), Name = child, Rule = rule };
            return new Taxonomy { Id = Guid.NewGuid(), Name = name, Nodes = { new TaxonomyNode { Id = Guid.NewGuid(), Name = top, Nodes = { childNode } } } };
        }

        private void Call(string method, object[] args)
        {
            typeof(ServiceBase).GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(Service, args);
        }

        public void Dispose()
        {
            Call("OnStop", new object[0]);
            Service.Dispose();
        }
    }
}
