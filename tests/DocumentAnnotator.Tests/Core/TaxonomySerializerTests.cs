/*
 * Checks the taxonomy serializer: a SKOS file becomes a node tree whose rules are built from its
 * labels, an ARTX file saved and loaded again gives the same tree and the same serialized text,
 * and content that is not a taxonomy throws TaxonomyImportException.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services.TaxonomyManager;
using ObvaTor.Core.Utils;
using Xunit;

namespace DocumentAnnotator.Tests.Core
{
    public class TaxonomySerializerTests
    {
        /// <summary>
        /// Three concepts: Football is linked to Sports as narrower in one direction and broader in
        /// the other, and Weather has no links.
        /// </summary>
        private const string Skos = @"<?xml version=""1.0"" encoding=""utf-8""?>
<rdf:RDF xmlns:rdf=""http://www.w3.org/1999/02/22-rdf-syntax-ns#"" xmlns:skos=""http://www.w3.org/2004/02/skos/core#"">
  <skos:Concept rdf:about=""http://example.org/sports"">
    <skos:prefLabel xml:lang=""en"">Sports</skos:prefLabel>
    <skos:narrower rdf:resource=""http://example.org/football""/>
  </skos:Concept>
  <skos:Concept rdf:about=""http://example.org/football"">
    <skos:prefLabel xml:lang=""en"">Football</skos:prefLabel>
    <skos:altLabel xml:lang=""en"">Soccer</skos:altLabel>
    <skos:broader rdf:resource=""http://example.org/sports""/>
  </skos:Concept>
  <skos:Concept rdf:about=""http://example.org/weather"">
    <skos:prefLabel xml:lang=""en"">Weather</skos:prefLabel>
  </skos:Concept>
</rdf:RDF>";

        [Fact]
        public void SkosFileLoadsIntoTreeWithLabelRules()
        {
            // Bytes are loaded together with a file name; the same file name is also passed to
            // FixTaxonomyName.
            TaxonomyFileContent content = TaxonomySerializer.Load(Encoding.UTF8.GetBytes(Skos), "Sports_SKOS.rdf");
            Taxonomy taxonomy = content.Taxonomy;

            Assert.False(content.Licenced);
            Assert.Equal("en", content.Language);
            Assert.Equal("Sports_SKOS", CommonUtils.FixTaxonomyName(taxonomy.Name, "Sports_SKOS.rdf"));
            // Only concepts without a broader concept sit at the top level; Football is nested
            // under Sports.
            Assert.Equal(new[] { "Sports", "Weather" }, taxonomy.Nodes.Select(n => n.Name).OrderBy(n => n));
            TaxonomyNode sports = taxonomy.Nodes.Single(n => n.Name == "Sports");
            // A node's rule is its preferred label in quotes.
            Assert.Equal("\"Sports\"", sports.Rule);
            TaxonomyNode football = Assert.Single(sports.Nodes);
            Assert.Equal("Football", football.Name);
            // Alternative labels are joined after the preferred label with OR.
            Assert.Equal("\"Football\" OR \"Soccer\"", football.Rule);
        }

        [Fact]
        public void ArtxSaveThenLoadGivesTheSameTree()
        {
            var child = new TaxonomyNode { Id = Guid.NewGuid(), Name = "France", Rule = "paris OR \"lyon\"", Description = "FR" };
            var top = new TaxonomyNode { Id = Guid.NewGuid(), Name = "Europe", Nodes = { child } };
            var taxonomy = new Taxonomy { Id = Guid.NewGuid(), Name = "Geo", Language = "en", CreatedBy = "me", Created = new DateTime(2026, 1, 2, 3, 4, 5), Nodes = { top } };
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".artx");
            try
            {
                TaxonomySerializer.Save(taxonomy, file);
                TaxonomyFileContent content;
                // loaded while another reader holds the file open
                using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // The open FileStream admits only readers, so Load has to open the file for
                    // reading with sharing that allows it.
                    content = TaxonomySerializer.Load(file);
                }

                Taxonomy loaded = content.Taxonomy;
                Assert.False(content.Licenced);
                // Created is compared exactly, so the date and time must survive the round trip
                // down to the second.
                Assert.Equal(new object[] { taxonomy.Id, "Geo", "en", "me", taxonomy.Created },
                    new object[] { loaded.Id, loaded.Name, loaded.Language, loaded.CreatedBy, loaded.Created });
                TaxonomyNode loadedChild = Assert.Single(Assert.Single(loaded.Nodes).Nodes);
                Assert.Equal(new object[] { child.Id, "France", "paris OR \"lyon\"", "FR" },
                    new object[] { loadedChild.Id, loadedChild.Name, loadedChild.Rule, loadedChild.Description });
                // The UTF-8 bytes may begin with a byte order mark, which is trimmed so that both
                // text forms can be compared.
                Assert.Equal(TaxonomySerializer.Serialize(taxonomy), Encoding.UTF8.GetString(TaxonomySerializer.SerializeAsUTF8Bytes(loaded)).TrimStart('\uFEFF'));
            }
            finally
            {
                // The temp file is deleted even when an assertion fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void FileThatIsNoTaxonomyThrows()
        {
            // Both plain notes and arbitrary binary bytes are rejected with
            // TaxonomyImportException rather than some other exception.
            Assert.Throws<TaxonomyImportException>(() => TaxonomySerializer.Load(Encoding.UTF8.GetBytes("just some notes"), "notes.txt"));
            Assert.Throws<TaxonomyImportException>(() => TaxonomySerializer.Load(new byte[] { 0, 1, 0, 0, 9, 9, 9, 9 }, "data.bin"));
        }
    }
}
