/*
 * Checks the QueryIndex service over SOAP: documents profiled with a uid must be searchable by
 * text query, sortable, pageable and readable back in detail. Profile fills uid, url and title
 * metadata and pushes the text through the Profiler, and Index opens a new QueryIndex channel for
 * each call.
 */
using System.Linq;
using DRAVIREL.DocumentAnnotator;
using DRAVIREL.DocumentAnnotator.Collections;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services;
using Xunit;

namespace DocumentAnnotator.Tests.Service
{
    public class IndexSearchTests
    {
        private static readonly Taxonomy Geo = ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris");

        /// <summary>
        /// extra holds key, value pairs, so an odd count makes extra[i + 1] run past the end. The
        /// url is built from the uid so that details can be checked against it.
        /// </summary>
        private static void Profile(string uid, string title, string text, params string[] extra)
        {
            var meta = new MetaDictionary
            {
                { "uid", new StringList { uid } },
                { "url", new StringList { "http://docs.example/" + uid } },
                { "title", new StringList { title } },
            };
            for (int i = 0; i < extra.Length; i += 2)
            {
                meta.Add(extra[i], new StringList { extra[i + 1] });
            }
            ServiceRunner.Soap<IProfiler>("Profiler").ProfileText(text, meta, false, false);
        }

        private static IQueryIndex Index()
        {
            return ServiceRunner.Soap<IQueryIndex>("QueryIndex");
        }

        [Fact]
        public void HitsAreSortedAndPagedAndReplacedBySameUid()
        {
            using (new ServiceRunner(Geo))
            {
                Profile("d1", "One", "Paris by night");
                Profile("d2", "Two", "Rome by day");
                Profile("d3", "Three", "Paris by day");
                Profile("d4", "Four", "Paris again");

                // Only d1, d3 and d4 mention Paris, so TotalCount is 3. Page 1 of size 2 in
                // descending DocId order holds d4 and d3, page 2 holds d1 alone, and page 3 is
                // empty but still reports success.
                TaxHitCollection firstPage = Index().GetTaxHits(1, 2, "DocId", "desc", "paris");
                Assert.True(firstPage.Success);
                Assert.Equal(3, firstPage.TotalCount);
                Assert.Equal(new[] { "d4", "d3" }, firstPage.TaxHits.Select(h => h.DocId));
                TaxHit last = Assert.Single(Index().GetTaxHits(2, 2, "DocId", "desc", "paris").TaxHits);
                Assert.Equal(new object[] { "d1", "http://docs.example/d1", "One" }, new object[] { last.DocId, last.Url, last.Title });
                TaxHitCollection beyondLast = Index().GetTaxHits(3, 2, "DocId", "desc", "paris");
                Assert.True(beyondLast.Success);
                Assert.Empty(beyondLast.TaxHits);

                // Profiling d4 again under the same uid replaces its earlier entry. It drops out
                // of the paris hits and is found by madrid, even when no sort field or order is
                // given.
                Profile("d4", "Four", "Madrid");
                Assert.Equal(new[] { "d1", "d3" }, Index().GetTaxHits(1, 10, "DocId", "asc", "paris").TaxHits.Select(h => h.DocId));
                Assert.Equal(new[] { "d4" }, Index().GetTaxHits(1, 10, null, null, "madrid").TaxHits.Select(h => h.DocId));
            }
        }

        [Fact]
        public void DetailsHighlightTheTextAndNameItsProperties()
        {
            using (new ServiceRunner(Geo))
            {
                // The extra lang and author pairs are expected back as properties in key order
                // (author before lang, although lang was added first). uid, url and title are not
                // among them.
                Profile("d1", "One", "Fish & chips in Paris", "lang", "en", "author", "Ann");

                TaxHitDetails details = Index().GetTaxHitDetails("d1", "paris");

                // The ampersand comes back HTML-escaped, and the matched word is wrapped in <B>
                // tags.
                Assert.Equal("Fish &amp; chips in <B>Paris</B>", details.Text);
                Assert.Equal("One", details.Title);
                Assert.Equal("http://docs.example/d1", details.Url);
                Assert.Equal(new[] { "author=Ann", "lang=en" }, details.Properties.Select(p => p.Key + "=" + p.Value));
                Assert.Equal(new[] { Geo.Nodes[0].Nodes[0].Id }, details.MatchedTerms);
                Assert.Equal(1, details.PartialTaxonomiesTermCount);
                Assert.Equal("France", details.PartialTaxonomies.Single().Nodes.Single().Nodes.Single().Name);
            }
        }

        [Fact]
        public void QueryThatDoesNotParseIsRefused()
        {
            using (new ServiceRunner(Geo))
            {
                Profile("d1", "One", "Paris");

                // The query title:( does not parse, and the service reports this through Success
                // and ErrorMessage rather than a fault.
                TaxHitCollection hits = Index().GetTaxHits(1, 10, "DocId", "asc", "title:(");

                Assert.False(hits.Success);
                Assert.False(string.IsNullOrEmpty(hits.ErrorMessage));
            }
        }
    }
}
