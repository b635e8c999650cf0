/*
 * Covers the Profiler's entry points over SOAP: plain text, binary content by MIME type, resources
 * fetched by URL, text extraction, indexing of documents that carry a uid, and node edits made
 * after start. Most tests start a runner with a Geo taxonomy whose France rule matches paris or
 * the phrase eiffel tower. That way both the plain text samples and the Html page match
 * /Europe/France.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using DRAVIREL.DocumentAnnotator;
using DRAVIREL.DocumentAnnotator.Collections;
using Lucene.Net.Index;
using Lucene.Net.Store;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services;
using Xunit;

namespace DocumentAnnotator.Tests.Service
{
    public class ProfilingTests
    {
        /// <summary>
        /// The &amp;nbsp; entity lets the extraction test check that it becomes a non-breaking
        /// space.
        /// </summary>
        private const string Html = "<html><body><h1>Holidays</h1><p>We climbed the Eiffel&nbsp;Tower.</p></body></html>";

        private static ServiceRunner Start()
        {
            return new ServiceRunner(ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris OR \"eiffel tower\""));
        }

        /// <summary>
        /// Opens a new SOAP channel to the Profiler for each call.
        /// </summary>
        private static IProfiler Profiler()
        {
            return ServiceRunner.Soap<IProfiler>("Profiler");
        }

        [Fact]
        public void ProfileTextAddsBodyAndPassesMetadataThrough()
        {
            using (Start())
            {
                var meta = new MetaDictionary { { "title", new StringList { "Trip" } } };

                // With the fourth flag set, the extracted text is returned under body and title is
                // not passed through. With the third flag set, the input metadata comes back
                // instead. Ordinal order puts Geo before body because upper-case letters sort
                // first.
                MetaDictionary withBody = Profiler().ProfileText("Paris in spring", meta, false, true);
                Assert.Equal(new[] { "Geo", "body" }, withBody.Keys.OrderBy(k => k, StringComparer.Ordinal));
                Assert.Equal(new[] { "Paris in spring" }, withBody["body"]);

                MetaDictionary passed = Profiler().ProfileText("Paris in spring", meta, true, false);
                Assert.Equal(new[] { "Geo", "title" }, passed.Keys.OrderBy(k => k, StringComparer.Ordinal));
                Assert.Equal(new[] { "Trip" }, passed["title"]);
                Assert.Equal(new[] { "/Europe/France" }, passed["Geo"]);
            }
        }

        [Fact]
        public void ProfileBinaryTakesTextAndHtmlAndIgnoresOtherTypes()
        {
            using (Start())
            {
                var expected = new[] { "/Europe/France" };
                // text/plain and text/html (even with a charset parameter) are both profiled,
                // while application/pdf yields an empty result rather than a fault.
                Assert.Equal(expected, Profiler().ProfileBinary(Encoding.UTF8.GetBytes("Paris!"), "text/plain", new MetaDictionary())["Geo"]);
                Assert.Equal(expected, Profiler().ProfileBinary(Encoding.UTF8.GetBytes(Html), "text/html; charset=utf-8", new MetaDictionary())["Geo"]);
                Assert.Empty(Profiler().ProfileBinary(Encoding.UTF8.GetBytes("Paris!"), "application/pdf", new MetaDictionary()));
            }
        }

        [Fact]
        public void ProfileResourceAtUrlReadsFileAndHttpResources()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(file, "A weekend in Paris.");
            // The listener is started before the service so the http request can be answered. The
            // background task answers exactly one request, with Html.
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:18710/");
            listener.Start();
            try
            {
                Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] page = Encoding.UTF8.GetBytes(Html);
                    context.Response.OutputStream.Write(page, 0, page.Length);
                    context.Response.Close();
                });
                using (Start())
                {
                    // Three URLs are tried: a file: URI built from the temp path, an http URL
                    // served by the listener, and an ftp URL that is expected to fault with an
                    // Unsupported url scheme message.
                    Assert.Equal(new[] { "/Europe/France" }, Profiler().ProfileResourceAtUrl(new Uri(file).AbsoluteUri)["Geo"]);
                    Assert.Equal(new[] { "/Europe/France" }, Profiler().ProfileResourceAtUrl("http://localhost:18710/trip.html")["Geo"]);
                    var fault = Assert.ThrowsAny<FaultException>(() => Profiler().ProfileResourceAtUrl("ftp://localhost/trip.txt"));
                    Assert.Contains("Unsupported url scheme", fault.Message);
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the port is released and the temp file
                // removed.
                listener.Close();
                File.Delete(file);
            }
        }

        [Fact]
        public void ExtractTextGivesTheBodyField()
        {
            using (Start())
            {
                StringDictionary text = Profiler().ExtractText(Encoding.UTF8.GetBytes(Html), "text/html");

                Assert.Equal(new[] { "body" }, text.Keys);
                Assert.Equal("Holidays We climbed the Eiffel\u00a0Tower.", string.Join(" ", text["body"].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
            }
        }

        [Fact]
        public void DocumentWithUidIsIndexedWithItsMatchedNodes()
        {
            Taxonomy geo = ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris");
            using (new ServiceRunner(geo))
            {
                // The uid entry makes the profiled document go into the index together with its
                // title.
                var meta = new MetaDictionary { { "uid", new StringList { "doc-1" } }, { "title", new StringList { "Trip" } } };
                Profiler().ProfileText("Paris in spring", meta, false, false);

                IIndexManager indexManager = ServiceLocator.GetIndexManager();
                // Reads the active index directly with Lucene. Assert.Single over 0..MaxDoc
                // requires exactly one document slot, and that document must carry the uid, the
                // title and the id of the matched France node.
                using (var reader = DirectoryReader.Open(FSDirectory.Open(indexManager.GetIndexDirectory(indexManager.GetActiveIndex()))))
                {
                    var document = reader.Document(Assert.Single(Enumerable.Range(0, reader.MaxDoc)));
                    Assert.Equal("doc-1", document.Get("uid"));
                    Assert.Equal("Trip", document.Get("title"));
                    Assert.Equal(geo.Nodes[0].Nodes[0].Id.ToString(), document.Get("taxonomy_node_id"));
                }
            }
        }

        [Fact]
        public void NodesChangedAfterStartAreProfiledUnderTheirNewPaths()
        {
            Taxonomy geo = ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris");
            using (new ServiceRunner(geo))
            {
                Assert.Equal(new[] { "/Europe/France" }, Profiler().ProfileText("Paris", new MetaDictionary(), false, false)["Geo"]);
                ITaxonomyAuthoringService authoring = ServiceRunner.Soap<ITaxonomyAuthoringService>("TaxonomyAuthoring");

                // Asia is added at the top level and France is copied under it, so paris now
                // matches two paths. Moving Asia inside Europe then turns /Asia/France into
                // /Europe/Asia/France. OrderBy makes the comparisons independent of result order.
                EditNodeResult asia = authoring.AddNode(geo.Id, "Asia", "Geo");
                EditNodeResult copy = authoring.CopyNode(geo.Nodes[0].Nodes[0].Id, asia.ChangedNode.Id, "Geo");
                Assert.True(copy.Success);
                Assert.Equal(new[] { "/Asia/France", "/Europe/France" }, Profiler().ProfileText("Paris", new MetaDictionary(), false, false)["Geo"].OrderBy(p => p));

                Assert.True(authoring.MoveNode(asia.ChangedNode.Id, geo.Nodes[0].Id, "inside", "Geo").Success);
                Assert.Equal(new[] { "/Europe/Asia/France", "/Europe/France" }, Profiler().ProfileText("Paris", new MetaDictionary(), false, false)["Geo"].OrderBy(p => p));
            }
        }
    }
}
