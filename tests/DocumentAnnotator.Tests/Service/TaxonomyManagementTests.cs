/*
 * Tests the TaxonomyManager through the generated client: creating, renaming, deleting,
 * activating, importing, downloading, merging and partial lookups. Each is checked against
 * profiling results, a new in-process manager, or the files and config under the runner's
 * directories. Import wraps the two-step ImportFile then StartFileImport job and waits for the
 * name to be listed. Download reads a taxonomy into bytes so it can be imported again. Geo is
 * shared and only read.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using IProfiler = DRAVIREL.DocumentAnnotator.IProfiler;
using MetaDictionary = DRAVIREL.DocumentAnnotator.Collections.MetaDictionary;
using IxlaTo.DocumentAnnotator;
using Xunit;
using ObvaTor.Core.Utils;
using CoreTaxonomy = ObvaTor.Core.Model.Taxonomy;
using ServiceTaxonomyManager = DRAVIREL.DocumentAnnotator.ExposedSvcImpl.TaxonomyManager;

namespace DocumentAnnotator.Tests.Service
{
    public class TaxonomyManagementTests
    {
        /// <summary>
        /// Holds one SKOS concept with preferred label Weather and alternative label Forecast. The
        /// import test expects Forecast to match, so alternative labels count as terms.
        /// </summary>
        private const string Skos = @"<rdf:RDF xmlns:rdf=""http://www.w3.org/1999/02/22-rdf-syntax-ns#"" xmlns:skos=""http://www.w3.org/2004/02/skos/core#"">
  <skos:Concept rdf:about=""http://example.org/weather""><skos:prefLabel xml:lang=""en"">Weather</skos:prefLabel><skos:altLabel xml:lang=""en"">Forecast</skos:altLabel></skos:Concept>
</rdf:RDF>";

        private static readonly CoreTaxonomy Geo = ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris");

        private static TaxonomyManagerClient Manager()
        {
            return new TaxonomyManagerClient(new BasicHttpBinding(), new EndpointAddress(ServiceRunner.BaseAddress + "TaxonomyManager"));
        }

        private static MetaDictionary Profile(string text)
        {
            return ServiceRunner.Soap<IProfiler>("Profiler").ProfileText(text, new MetaDictionary(), false, false);
        }

        /// <summary>
        /// A refused file returns its error text prefixed with refused: so tests can assert on it.
        /// Otherwise the job is started and the name list is polled up to 100 times, every 50 ms
        /// (about five seconds). The name is returned whether or not it appeared, and when it is
        /// already listed the loop ends at once.
        /// </summary>
        private static string Import(TaxonomyManagerClient manager, string fileName, byte[] data, bool overwrite, bool merge = false)
        {
            Guid jobId;
            bool success;
            string name;
            string error = manager.ImportFile(fileName, merge, overwrite, new MemoryStream(data), out jobId, out success, out name);
            if (!success)
            {
                return "refused: " + error;
            }
            manager.StartFileImport(jobId);
            for (int i = 0; i < 100 && !manager.GetAllTaxonomyNames().Names.Contains(name); i++)
            {
                Thread.Sleep(50);
            }
            return name;
        }

        private static byte[] Download(TaxonomyManagerClient manager, string name)
        {
            bool success;
            Stream data;
            // name is passed by ref and success is asserted here, so callers get either the raw
            // file bytes or a failed assertion.
            manager.DownloadTaxonomy(ref name, out success, out data);
            Assert.True(success);
            var bytes = new MemoryStream();
            data.CopyTo(bytes);
            return bytes.ToArray();
        }

        private static Guid[] NodeIds(CoreTaxonomy taxonomy)
        {
            // Returns the node ids from GetAllNodes without its first element, as an array that
            // assertions compare in order.
            return CommonUtils.GetAllNodes(taxonomy).Skip(1).Select(n => n.Id).ToArray();
        }

        [Fact]
        public void CreateRenameDeleteAndListSurviveARestart()
        {
            using (new ServiceRunner())
            {
                var manager = Manager();
                Assert.True(manager.CreateNew("Alpha", "me").Success);
                Assert.True(manager.CreateNew("Beta", "me").Success);
                Assert.True(manager.Rename("Beta", "Gamma").Success);
                // Renaming onto an existing name faults, deleting an unknown name returns Success
                // false, and a name containing ../ faults.
                Assert.ThrowsAny<FaultException>(() => manager.Rename("Gamma", "Alpha"));
                Assert.True(manager.BeginDelete("Alpha").Success);
                Assert.False(manager.BeginDelete("Nope").Success);
                Assert.ThrowsAny<FaultException>(() => manager.CreateNew("../Escaped", "me"));

                Assert.Equal(new[] { "Gamma" }, manager.GetAllTaxonomyNames().Names);
                Assert.Equal("Gamma", manager.GetTaxonomyByName("Gamma").Name);
                Assert.Equal("Gamma", Assert.Single(manager.GetTaxonomyInfos().TaxonomyInfos).Name);
                Assert.True(manager.GetTaxonomyInfo("Gamma").TaxonomyInfo.Active);
                Assert.False(manager.GetTaxonomyInfo("Alpha").Success);

                // A separate in-process manager and the repository directory both show only Gamma,
                // stored as Gamma.artx.
                Assert.Equal(new[] { "Gamma" }, new ServiceTaxonomyManager().GetAllTaxonomyNames().Names);
                Assert.Equal(new[] { "Gamma.artx" }, Directory.GetFiles(ServiceRunner.RepositoryDir).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void DeactivatedTaxonomyIsLeftOutOfProfilingUntilActivated()
        {
            // Both taxonomies match Paris, so the profile keys show which taxonomies are active.
            using (new ServiceRunner(Geo, ServiceRunner.Taxonomy("Places", "Cities", "Paris", "paris")))
            {
                var manager = Manager();
                Assert.True(manager.Deactivate("Geo").Success);
                Assert.False(manager.Deactivate("Nope").Success);

                Assert.Equal(new[] { "Places" }, Profile("Paris").Keys);
                Assert.Equal(new[] { "Places" }, manager.GetActiveTaxonomyNames().Names);
                Assert.False(manager.GetTaxonomyInfo("Geo").TaxonomyInfo.Active);
                // Reads config.xml under the program data directory to check that the inactive
                // flag was saved.
                var savedConfig = new ObvaTor.Core.Services.Implementation.XmlFileConfigManager(Path.Combine(ServiceRunner.ProgramDataDir, "config.xml"));
                Assert.False(savedConfig.GetTaxonomyProperties("Geo").Active);

                // Renaming keeps the taxonomy inactive, and activating it under its new name
                // brings it back into profiling.
                Assert.True(manager.Rename("Geo", "Regions").Success);
                Assert.Equal(new[] { "Places" }, manager.GetActiveTaxonomyNames().Names);
                Assert.Equal(new[] { "Places" }, Profile("Paris").Keys);

                Assert.True(manager.Activate("Regions").Success);
                Assert.Equal(new[] { "Places", "Regions" }, Profile("Paris").Keys.OrderBy(k => k));
            }
        }

        [Fact]
        public void ImportedArtxAndSkosFilesAreProfiledByTheirRules()
        {
            using (new ServiceRunner())
            {
                var manager = Manager();
                byte[] artx = TaxonomySerializer.SerializeAsUTF8Bytes(Geo);

                // geo.artx carries the name Geo inside, while the SKOS import is named after its
                // file name, Weather_SKOS.
                Assert.Equal("Geo", Import(manager, "geo.artx", artx, false));
                Assert.Equal("Weather_SKOS", Import(manager, "Weather_SKOS.rdf", Encoding.UTF8.GetBytes(Skos), false));

                MetaDictionary result = Profile("Paris forecast");
                Assert.Equal(new[] { "/Europe/France" }, result["Geo"]);
                Assert.Equal(new[] { "/Weather" }, result["Weather_SKOS"]);
                // The imported SKOS concept gets a real, non-empty node id.
                Assert.NotEqual(Guid.Empty, manager.GetTaxonomyByName("Weather_SKOS").Nodes.Single().Id);

                // A second import of Geo without overwrite is refused, and so is a plain text
                // file. With overwrite, the same bytes succeed.
                Assert.StartsWith("refused: Taxonomy Geo already exists", Import(manager, "geo.artx", artx, false));
                Assert.StartsWith("refused: ", Import(manager, "notes.txt", Encoding.UTF8.GetBytes("no taxonomy here"), false));
                Assert.Equal("Geo", Import(manager, "geo.artx", artx, true));
            }
        }

        [Fact]
        public void DownloadedTaxonomyImportsAsTheSameTree()
        {
            using (new ServiceRunner(Geo))
            {
                var manager = Manager();
                byte[] bytes = Download(manager, "Geo");

                // Deleting first avoids the already-exists refusal. The reimported tree keeps the
                // taxonomy id and France's id, name and rule.
                Assert.True(manager.BeginDelete("Geo").Success);
                Assert.Equal("Geo", Import(manager, "Geo.artx", bytes, false));

                Taxonomy imported = manager.GetTaxonomyByName("Geo");
                Assert.Equal(Geo.Id, imported.Id);
                TaxonomyNode france = imported.Nodes.Single().Nodes.Single();
                Assert.Equal(new object[] { Geo.Nodes[0].Nodes[0].Id, "France", "paris" }, new object[] { france.Id, france.Name, france.Rule });

                string name = "Nope";
                bool success;
                Stream data;
                // An unknown name still returns a non-null value but sets success to false.
                Assert.NotNull(manager.DownloadTaxonomy(ref name, out success, out data));
                Assert.False(success);
            }
        }

        [Fact]
        public void MergedDownloadUpdatesItsNodesOnceAndAddsTheNewOnes()
        {
            var geo = ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris OR lyon");
            geo.Nodes[0].Nodes.Add(new ObvaTor.Core.Model.TaxonomyNode { Id = Guid.NewGuid(), Name = "Germany", Rule = "berlin" });
            using (new ServiceRunner(geo, ServiceRunner.Taxonomy("Places", "Cities", "Rome", "rome")))
            {
                var manager = Manager();
                CoreTaxonomy file = TaxonomySerializer.Load(Download(manager, "Geo"), "Geo.artx").Taxonomy;
                // The file changes France's rule from paris OR lyon to paris OR marseille and adds
                // Spain; Germany is left as downloaded.
                file.Nodes[0].Nodes[0].Rule = "paris OR marseille";
                file.Nodes[0].Nodes.Add(new ObvaTor.Core.Model.TaxonomyNode { Id = Guid.NewGuid(), Name = "Spain", Rule = "madrid" });

                Assert.Equal("Geo", Import(manager, "Geo.artx", TaxonomySerializer.SerializeAsUTF8Bytes(file), false, true));
                // Geo is already listed, so Import returns before the merge is in use. Polling
                // until Madrid matches waits for it.
                for (int i = 0; i < 100 && Profile("Madrid").Count == 0; i++)
                {
                    Thread.Sleep(50);
                }

                MetaDictionary result = Profile("Marseille, Berlin, Madrid and Rome");
                // Marseille hits the updated France, Berlin the kept Germany and Madrid the new
                // Spain. Places is untouched, and Lyon no longer matches because the old rule was
                // replaced.
                Assert.Equal(new[] { "/Europe/France", "/Europe/Germany", "/Europe/Spain" }, result["Geo"].OrderBy(p => p));
                Assert.Equal(new[] { "/Cities/Rome" }, result["Places"]);
                Assert.Empty(Profile("Lyon"));
                CoreTaxonomy saved = new ServiceTaxonomyManager().GetTaxonomyByName("Geo");
                // The saved ids equal the file's ids in order, which shows France was updated in
                // place rather than added twice and that Spain is third.
                Assert.Equal(NodeIds(file), NodeIds(saved));
                Assert.Equal("madrid", saved.Nodes.Single().Nodes[2].Rule);
            }
        }

        [Fact]
        public void BackupImportedBesideItsRenamedCopyGetsNewNodeIds()
        {
            using (new ServiceRunner(Geo))
            {
                var manager = Manager();
                byte[] backup = Download(manager, "Geo");
                // After the rename, Places holds the original node ids, so the backup imported as
                // Geo is expected to get new ids with none in common.
                Assert.True(manager.Rename("Geo", "Places").Success);

                Assert.Equal("Geo", Import(manager, "Geo.artx", backup, false));

                Assert.Equal(new[] { "Geo", "Places" }, Profile("Paris").Keys.OrderBy(k => k));
                Assert.Equal(NodeIds(Geo), NodeIds(new ServiceTaxonomyManager().GetTaxonomyByName("Places")));
                Assert.Empty(NodeIds(Geo).Intersect(NodeIds(new ServiceTaxonomyManager().GetTaxonomyByName("Geo"))));
            }
        }

        [Fact]
        public void PartialTaxonomiesHoldTheNodesAndThoseAboveThem()
        {
            // Geo gets Europe with children France and Spain, plus a second top node Asia; Other
            // adds an unrelated taxonomy.
            var geo = ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris");
            var spain = new ObvaTor.Core.Model.TaxonomyNode { Id = Guid.NewGuid(), Name = "Spain" };
            var asia = new ObvaTor.Core.Model.TaxonomyNode { Id = Guid.NewGuid(), Name = "Asia" };
            geo.Nodes[0].Nodes.Add(spain);
            geo.Nodes.Add(asia);
            using (new ServiceRunner(geo, ServiceRunner.Taxonomy("Other", "A", "B", "b")))
            {
                Taxonomy[] partial;
                bool success;
                int termCount;
                // Asks for France, Spain and an id that exists in no taxonomy.
                Manager().GetPartialTaxonomiesByTermIds(new[] { geo.Nodes[0].Nodes[0].Id, spain.Id, Guid.NewGuid() }, out partial, out success, out termCount);

                Assert.True(success);
                // Only the two known ids are counted. Other holds neither of them and is left out,
                // and Asia is not above either node, so Geo keeps only Europe with France and
                // Spain.
                Assert.Equal(2, termCount);
                Taxonomy taxonomy = Assert.Single(partial);
                Assert.Equal("Geo", taxonomy.Name);
                TaxonomyNode europe = Assert.Single(taxonomy.Nodes);
                Assert.Equal(new[] { "France", "Spain" }, europe.Nodes.Select(n => n.Name));
            }
        }
    }
}
