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
using CoreTaxonomy = ObvaTor.Core.Model.Taxonomy;
using ServiceTaxonomyManager = DRAVIREL.DocumentAnnotator.ExposedSvcImpl.TaxonomyManager;

namespace DocumentAnnotator.Tests.Service
{
    public class TaxonomyManagementTests
    {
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

        private static string Import(TaxonomyManagerClient manager, string fileName, byte[] data, bool overwrite)
        {
            Guid jobId;
            bool success;
            string name;
            string error = manager.ImportFile(fileName, false, overwrite, new MemoryStream(data), out jobId, out success, out name);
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

        [Fact]
        public void CreateRenameDeleteAndListSurviveARestart()
        {
            using (new ServiceRunner())
            {
                var manager = Manager();
                Assert.True(manager.CreateNew("Alpha", "me").Success);
                Assert.True(manager.CreateNew("Beta", "me").Success);
                Assert.True(manager.Rename("Beta", "Gamma").Success);
                Assert.True(manager.BeginDelete("Alpha").Success);
                Assert.False(manager.BeginDelete("Nope").Success);
                Assert.ThrowsAny<FaultException>(() => manager.CreateNew("../Escaped", "me"));

                Assert.Equal(new[] { "Gamma" }, manager.GetAllTaxonomyNames().Names);
                Assert.Equal("Gamma", manager.GetTaxonomyByName("Gamma").Name);
                Assert.Equal("Gamma", Assert.Single(manager.GetTaxonomyInfos().TaxonomyInfos).Name);
                Assert.True(manager.GetTaxonomyInfo("Gamma").TaxonomyInfo.Active);
                Assert.False(manager.GetTaxonomyInfo("Alpha").Success);

                Assert.Equal(new[] { "Gamma" }, new ServiceTaxonomyManager().GetAllTaxonomyNames().Names);
                Assert.Equal(new[] { "Gamma.artx" }, Directory.GetFiles(ServiceRunner.RepositoryDir).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void DeactivatedTaxonomyIsLeftOutOfProfilingUntilActivated()
        {
            using (new ServiceRunner(Geo, ServiceRunner.Taxonomy("Places", "Cities", "Paris", "paris")))
            {
                var manager = Manager();
                Assert.True(manager.Deactivate("Geo").Success);
                Assert.False(manager.Deactivate("Nope").Success);

                Assert.Equal(new[] { "Places" }, Profile("Paris").Keys);
                Assert.Equal(new[] { "Places" }, manager.GetActiveTaxonomyNames().Names);
                Assert.False(manager.GetTaxonomyInfo("Geo").TaxonomyInfo.Active);
                var savedConfig = new ObvaTor.Core.Services.Implementation.XmlFileConfigManager(Path.Combine(ServiceRunner.ProgramDataDir, "config.xml"));
                Assert.False(savedConfig.GetTaxonomyProperties("Geo").Active);

                Assert.True(manager.Activate("Geo").Success);
                Assert.Equal(new[] { "Geo", "Places" }, Profile("Paris").Keys.OrderBy(k => k));
            }
        }

        [Fact]
        public void ImportedArtxAndSkosFilesAreProfiledByTheirRules()
        {
            using (new ServiceRunner())
            {
                var manager = Manager();
                byte[] artx = ObvaTor.Core.Utils.TaxonomySerializer.SerializeAsUTF8Bytes(Geo);

                Assert.Equal("Geo", Import(manager, "geo.artx", artx, false));
                Assert.Equal("Weather_SKOS", Import(manager, "Weather_SKOS.rdf", Encoding.UTF8.GetBytes(Skos), false));

                MetaDictionary result = Profile("Paris forecast");
                Assert.Equal(new[] { "/Europe/France" }, result["Geo"]);
                Assert.Equal(new[] { "/Weather" }, result["Weather_SKOS"]);
                Assert.NotEqual(Guid.Empty, manager.GetTaxonomyByName("Weather_SKOS").Nodes.Single().Id);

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
                string name = "Geo";
                bool success;
                Stream data;
                manager.DownloadTaxonomy(ref name, out success, out data);
                Assert.True(success);
                var bytes = new MemoryStream();
                data.CopyTo(bytes);

                Assert.True(manager.BeginDelete("Geo").Success);
                Assert.Equal("Geo", Import(manager, "Geo.artx", bytes.ToArray(), false));

                Taxonomy imported = manager.GetTaxonomyByName("Geo");
                Assert.Equal(Geo.Id, imported.Id);
                TaxonomyNode france = imported.Nodes.Single().Nodes.Single();
                Assert.Equal(new object[] { Geo.Nodes[0].Nodes[0].Id, "France", "paris" }, new object[] { france.Id, france.Name, france.Rule });

                name = "Nope";
                Assert.NotNull(manager.DownloadTaxonomy(ref name, out success, out data));
                Assert.False(success);
            }
        }

        [Fact]
        public void PartialTaxonomiesHoldTheNodesAndThoseAboveThem()
        {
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
                Manager().GetPartialTaxonomiesByTermIds(new[] { geo.Nodes[0].Nodes[0].Id, spain.Id, Guid.NewGuid() }, out partial, out success, out termCount);

                Assert.True(success);
                Assert.Equal(2, termCount);
                Taxonomy taxonomy = Assert.Single(partial);
                Assert.Equal("Geo", taxonomy.Name);
                TaxonomyNode europe = Assert.Single(taxonomy.Nodes);
                Assert.Equal(new[] { "France", "Spain" }, europe.Nodes.Select(n => n.Name));
            }
        }
    }
}
