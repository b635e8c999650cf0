/*
 * Tests ProcessTaxonomy.GetTaxonomy against a running service by checking the '#'-separated field
 * string it returns, and also tests the generated manager and authoring clients. Each test that
 * needs the service starts a ServiceRunner with two one-branch taxonomies and disposes it at the
 * end. Fields turns a result into a dictionary so a whole result can be compared in one assertion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using IxlaTo;
using IxlaTo.DocumentAnnotator;
using Xunit;

namespace DocumentAnnotator.Tests.IxlaTo
{
    public class ProcessTaxonomyTests
    {
        private const string Profiler = ServiceRunner.BaseAddress + "Profiler";
        private const string Text = "Football in Paris: the final is played tonight.";

        /// <summary>
        /// Splits on '#', drops empty pieces, and cuts each piece at its first ':' into key and
        /// value, so "#Topic:Sports;#Region:Europe;" gives Topic→"Sports;" and Region→"Europe;". A
        /// piece with no ':' makes Substring throw, and a repeated key makes ToDictionary throw.
        /// </summary>
        private static Dictionary<string, string> Fields(string result)
        {
            return result.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries)
                .ToDictionary(field => field.Substring(0, field.IndexOf(':')), field => field.Substring(field.IndexOf(':') + 1));
        }

        private static ServiceRunner Start()
        {
            // TaxA holds Sports with child Football {soccer} (rule football), and TaxB holds
            // Europe with child France (rule paris); Text matches both rules.
            return new ServiceRunner(
                ServiceRunner.Taxonomy("TaxA", "Sports", "Football {soccer}", "football"),
                ServiceRunner.Taxonomy("TaxB", "Europe", "France", "paris"));
        }

        [Fact]
        public void MatchedPathSegmentsLandInTheFieldsByPosition()
        {
            using (Start())
            {
                // Taxonomy names and field paths are paired by position. TaxA's /Sports fills the
                // one-segment /Topic, and TaxB's /Europe/France fills /Region and then /Country.
                // Football does not appear because /Topic has no second segment.
                string result = new ProcessTaxonomy().GetTaxonomy(Profiler, "Final", "/news/final.txt", Text, "TaxA;TaxB", "/Topic;/Region/Country", false);

                Assert.Equal(new Dictionary<string, string> { { "Topic", "Sports;" }, { "Region", "Europe;" }, { "Country", "France;" } }, Fields(result));
            }
        }

        [Fact]
        public void RemovePrefixAppendsTheLastPathSegments()
        {
            using (Start())
            {
                // The lower-case taxa is still expected to find TaxA. With the last argument true,
                // the plain fields come back empty and each whole field path becomes a key holding
                // the last segment of its match.
                string result = new ProcessTaxonomy().GetTaxonomy(Profiler, "Final", "/news/final.txt", Text, "taxa;TaxB", "/Topic;/Region/Country", true);

                Assert.Equal(new Dictionary<string, string>
                {
                    { "Topic", "" }, { "Region", "" }, { "Country", "" },
                    { "/Topic", "Football {soccer};" }, { "/Region/Country", "France;" }
                }, Fields(result));
            }
        }

        [Fact]
        public void UnreachableServiceGivesTheErrorText()
        {
            // The test expects nothing to be listening on this address, so the call returns an
            // error message instead of a field string.
            string result = new ProcessTaxonomy().GetTaxonomy("http://localhost:18709/DocumentAnnotator/Profiler", "t", "p", Text, "TaxA", "/Topic", false);

            Assert.False(result.StartsWith("#"));
            Assert.Contains("Connection refused", result);
        }

        [Fact]
        public void ManagerAndAuthoringClientsAnswerThroughTheService()
        {
            using (Start())
            {
                var binding = new BasicHttpBinding();
                var manager = new TaxonomyManagerClient(binding, new EndpointAddress(ServiceRunner.BaseAddress + "TaxonomyManager"));
                var authoring = new TaxonomyAuthoringServiceClient(binding, new EndpointAddress(ServiceRunner.BaseAddress + "TaxonomyAuthoring"));

                GetTaxonomyNamesResult names = manager.GetAllTaxonomyNames();
                Assert.True(names.Success);
                Assert.Equal(new[] { "TaxA", "TaxB" }, names.Names.OrderBy(n => n));

                // Guid.Empty asks for the root level, which answers with the taxonomy itself as
                // its only node.
                GetNodesResult nodes = authoring.GetNodes(Guid.Empty, "TaxB");
                Assert.True(nodes.Success);
                var taxonomy = Assert.IsType<Taxonomy>(Assert.Single(nodes.Nodes));
                Assert.Equal("TaxB", taxonomy.Name);
                Assert.Equal("France", taxonomy.Nodes.Single().Nodes.Single().Name);
            }
        }
    }
}
