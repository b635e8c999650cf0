/*
 * Checks that a ServiceRunner opens both the SOAP and Thrift endpoints and that the two answer
 * alike. Disposing the runner is expected to close both, and the Thrift client is compared with
 * SOAP on profiling, binary profiling and text extraction.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ServiceModel;
using DRAVIREL.DocumentAnnotator;
using DRAVIREL.DocumentAnnotator.Collections;
using Xunit;

namespace DocumentAnnotator.Tests.Service
{
    public class ServiceStartTests
    {
        private const string Text = "Last summer we climbed the Eiffel Tower.";

        [Fact]
        public async Task OnStartOpensEndpointsAndOnStopClosesThem()
        {
            // While the runner is up, both endpoints report body as the body field name. After
            // disposal, neither checked port is expected to be listening.
            using (new ServiceRunner())
            {
                Assert.Equal("body", ServiceRunner.Soap<IProfiler>("Profiler").BodyFieldName());
                using (var client = await ServiceRunner.ThriftClient())
                {
                    Assert.Equal("body", await client.BodyFieldName());
                }
            }
            Assert.False(ServiceRunner.Listening(18701));
            Assert.False(ServiceRunner.Listening(ServiceRunner.ThriftPort));
        }

        [Fact]
        public void SoapProfileTextReturnsMatchedPathsAndFaultsOnNullDocument()
        {
            using (new ServiceRunner(ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris OR \"eiffel tower\"")))
            {
                var profiler = ServiceRunner.Soap<IProfiler>("Profiler");

                MetaDictionary result = profiler.ProfileText(Text, new MetaDictionary(), false, false);

                // The Eiffel Tower phrase matches, giving a single Geo key with one path. Text
                // with no match gives an empty dictionary rather than a Geo key with no paths, and
                // a null document faults.
                Assert.Equal(new[] { "Geo" }, result.Keys);
                Assert.Equal(new[] { "/Europe/France" }, result["Geo"]);
                Assert.Empty(profiler.ProfileText("Nothing here", new MetaDictionary(), false, false));
                Assert.ThrowsAny<FaultException>(() => profiler.ProfileText(null, new MetaDictionary(), false, false));
            }
        }

        [Fact]
        public async Task ThriftGivesTheSameResultsAsSoap()
        {
            using (new ServiceRunner(ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris OR \"eiffel tower\"")))
            using (var client = await ServiceRunner.ThriftClient())
            {
                Assert.Equal("body", await client.BodyFieldName());
                // Thrift carries metadata as Dictionary<string, List<string>>; its keys and Geo
                // paths must equal those of the SOAP call on the same text.
                Dictionary<string, List<string>> result = await client.ProfileText(Text, new Dictionary<string, List<string>>(), false, false);
                MetaDictionary soap = ServiceRunner.Soap<IProfiler>("Profiler").ProfileText(Text, new MetaDictionary(), false, false);
                Assert.Equal(soap.Keys, result.Keys);
                Assert.Equal(soap["Geo"], result["Geo"]);

                byte[] body = System.Text.Encoding.UTF8.GetBytes("<p>" + Text + "</p>");
                result = await client.ProfileBinary(body, "text/html", new Dictionary<string, List<string>>());
                Assert.Equal(new[] { "/Europe/France" }, result["Geo"]);
                Assert.Equal(ServiceRunner.Soap<IProfiler>("Profiler").ExtractText(body, "text/html"), await client.ExtractText(body, "text/html"));
            }
        }
    }
}
