/*
 * Tests TaxonomyAuthoring over SOAP: listing nodes with paths, adding, copying, deleting, moving
 * and updating nodes, and the effect of each edit on profiling and on the stored taxonomy. Every
 * test starts its own runner from the shared static Geo (Europe with child France, rule paris) and
 * only reads its ids, so edits made through the service leave Geo itself unchanged. Children
 * returns the paths of a node's direct children, and Profile runs text through the Profiler.
 */
using System;
using System.Linq;
using System.Net;
using System.ServiceModel;
using DRAVIREL.DocumentAnnotator;
using DRAVIREL.DocumentAnnotator.Collections;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services;
using Xunit;
using ServiceTaxonomyManager = DRAVIREL.DocumentAnnotator.ExposedSvcImpl.TaxonomyManager;

namespace DocumentAnnotator.Tests.Service
{
    public class TaxonomyAuthoringTests
    {
        private static readonly Taxonomy Geo = ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris");

        private static ITaxonomyAuthoringService Authoring()
        {
            return ServiceRunner.Soap<ITaxonomyAuthoringService>("TaxonomyAuthoring");
        }

        /// <summary>
        /// Paths are full paths from the root, so the children of Europe read /Europe/France.
        /// </summary>
        private static string[] Children(Guid parentId)
        {
            return Authoring().GetNodes(parentId, "Geo").Nodes.Select(n => n.Path).ToArray();
        }

        private static MetaDictionary Profile(string text)
        {
            return ServiceRunner.Soap<IProfiler>("Profiler").ProfileText(text, new MetaDictionary(), false, false);
        }

        [Fact]
        public void GetNodesGivesTheTaxonomyAsRootThenChildrenWithPaths()
        {
            using (new ServiceRunner(Geo))
            {
                // Guid.Empty asks for the top, which is the taxonomy itself as a single node.
                // Passing the taxonomy id then lists Europe.
                GetNodesResult root = Authoring().GetNodes(Guid.Empty, "Geo");
                Assert.Equal(Geo.Id, Assert.IsType<Taxonomy>(Assert.Single(root.Nodes)).Id);
                Assert.Equal(new[] { "/Europe" }, Children(Geo.Id));
                Assert.Equal(new[] { "/Europe/France" }, Children(Geo.Nodes[0].Id));
            }
        }

        [Fact]
        public void AddCopyAndDeleteChangeTheTreeAndItsFile()
        {
            using (new ServiceRunner(Geo))
            {
                EditNodeResult asia = Authoring().AddNode(Geo.Id, "Asia", "Geo");
                Assert.Equal("Asia", asia.ChangedNode.Name);
                // Copying Europe under Asia gives the copy and its France child new ids, and the
                // copied subtree sits at /Asia/Europe/France.
                EditNodeResult copy = Authoring().CopyNode(Geo.Nodes[0].Id, asia.ChangedNode.Id, "Geo");
                Assert.NotEqual(Geo.Nodes[0].Id, copy.ChangedNode.Id);
                Assert.NotEqual(Geo.Nodes[0].Nodes[0].Id, copy.ChangedNode.Nodes.Single().Id);
                Assert.Equal(new[] { "/Europe", "/Asia" }, Children(Geo.Id));
                Assert.Equal(new[] { "/Asia/Europe/France" }, Children(copy.ChangedNode.Id));

                // Deleting Europe also removes France, so updating France afterwards returns Node
                // not found as an error message rather than a fault.
                Assert.True(Authoring().DeleteNode(Geo.Nodes[0].Id, "Geo").Success);
                Assert.Equal(new[] { "/Asia" }, Children(Geo.Id));
                Assert.Equal("Node not found", Authoring().UpdateNode(Geo.Nodes[0].Nodes[0].Id, "X", "", "x", "Geo").ErrorMessage);

                // A new in-process manager reads the stored Geo, which shows the edits were saved:
                // Asia, then the copied Europe, then France.
                Taxonomy saved = new ServiceTaxonomyManager().GetTaxonomyByName("Geo");
                Assert.Equal("France", saved.Nodes.Single().Nodes.Single().Nodes.Single().Name);
            }
        }

        [Fact]
        public void MoveNodePlacesInsideBeforeAndAfterButNotIntoItsSubtree()
        {
            using (new ServiceRunner(Geo))
            {
                Guid europe = Geo.Nodes[0].Id, france = Geo.Nodes[0].Nodes[0].Id;
                Guid asia = Authoring().AddNode(Geo.Id, "Asia", "Geo").ChangedNode.Id;

                // inside makes France a child of Asia. before and after place it as Asia's sibling
                // under the taxonomy, just ahead of or just behind Asia.
                Assert.True(Authoring().MoveNode(france, asia, "inside", "Geo").Success);
                Assert.Equal(new[] { "/Asia/France" }, Children(asia));
                Assert.True(Authoring().MoveNode(france, asia, "before", "Geo").Success);
                Assert.Equal(new[] { "/Europe", "/France", "/Asia" }, Children(Geo.Id));
                Assert.True(Authoring().MoveNode(france, asia, "after", "Geo").Success);
                Assert.Equal(new[] { "/Europe", "/Asia", "/France" }, Children(Geo.Id));

                // Asia moves inside Europe. Moving Europe into Asia, which is now below it, is
                // refused with Success false, and an unknown position such as under faults.
                Assert.True(Authoring().MoveNode(asia, europe, "inside", "Geo").Success);
                Assert.False(Authoring().MoveNode(europe, asia, "inside", "Geo").Success);
                Assert.ThrowsAny<FaultException>(() => Authoring().MoveNode(france, europe, "under", "Geo"));
                Assert.Equal(new[] { "/Europe", "/France" }, new ServiceTaxonomyManager().CreateEditor("Geo").GetNodes(Geo.Id).Select(n => n.Path));
            }
        }

        [Fact]
        public void RuleChangesAndDeletionsTakeEffectInProfilingAtOnce()
        {
            using (new ServiceRunner(Geo))
            {
                Assert.Equal(new[] { "/Europe/France" }, Profile("Paris and Madrid")["Geo"]);

                Guid spain = Authoring().AddNode(Geo.Nodes[0].Id, "Spain", "Geo").ChangedNode.Id;
                // The rule does not parse, yet the update is accepted and Spain simply matches
                // nothing.
                Assert.True(Authoring().UpdateNode(spain, "Spain", "ES", "madrid AND (", "Geo").Success);
                Assert.Equal(new[] { "/Europe/France" }, Profile("Paris and Madrid")["Geo"]);
                Assert.True(Authoring().UpdateNode(spain, "Spain", "ES", "madrid", "Geo").Success);
                Assert.Equal(new[] { "/Europe/France", "/Europe/Spain" }, Profile("Paris and Madrid")["Geo"].OrderBy(p => p));
                // a rule that no longer parses matches nothing
                Assert.True(Authoring().UpdateNode(spain, "Spain", "ES", "madrid AND (", "Geo").Success);
                Assert.Equal(new[] { "/Europe/France" }, Profile("Paris and Madrid")["Geo"]);
                Assert.True(Authoring().UpdateNode(spain, "Spain", "ES", "madrid", "Geo").Success);

                // Renaming Europe to Europa with an empty rule changes the matched path to
                // /Europa/France.
                Assert.True(Authoring().UpdateNode(Geo.Nodes[0].Id, "Europa", "", "", "Geo").Success);
                Assert.True(Authoring().DeleteNode(spain, "Geo").Success);
                Assert.Equal(new[] { "/Europa/France" }, Profile("Paris and Madrid")["Geo"]);

                // With Europe gone France goes too, so nothing in Geo matches and the result has
                // no Geo key at all.
                Assert.True(Authoring().DeleteNode(Geo.Nodes[0].Id, "Geo").Success);
                Assert.Empty(Profile("Paris and Madrid"));
            }
        }

        [Fact]
        public void WildcardRulesSetAfterTheFirstProfilingMatchAtOnce()
        {
            using (new ServiceRunner(Geo))
            {
                Assert.Equal(new[] { "/Europe/France" }, Profile("Paris")["Geo"]);

                Guid italy = Authoring().AddNode(Geo.Nodes[0].Id, "Italy", "Geo").ChangedNode.Id;
                // A trailing-wildcard rule is expected to match Milanese at once. Replacing
                // France's rule with lyon* drops the paris match.
                Assert.True(Authoring().UpdateNode(italy, "Italy", "", "milan*", "Geo").Success);
                Assert.Equal(new[] { "/Europe/Italy" }, Profile("Milanese food")["Geo"]);

                Assert.True(Authoring().UpdateNode(Geo.Nodes[0].Nodes[0].Id, "France", "", "lyon*", "Geo").Success);
                Assert.Empty(Profile("Paris"));
                Assert.Equal(new[] { "/Europe/France" }, Profile("Lyonnaise food")["Geo"]);
            }
        }

        [Fact]
        public void SuggestionsAnswerOverHttpGet()
        {
            // Two more children under Europe contain Fr, one at the start of the name and one
            // inside it, giving three candidates for the suggestion query.
            var geo = ServiceRunner.Taxonomy("Geo", "Europe", "France", "paris");
            geo.Nodes[0].Nodes.Add(new TaxonomyNode { Id = Guid.NewGuid(), Name = "Frankish Lands" });
            geo.Nodes[0].Nodes.Add(new TaxonomyNode { Id = Guid.NewGuid(), Name = "Outre-France" });
            using (new ServiceRunner(geo))
            {
                string json = new WebClient().DownloadString(ServiceRunner.BaseAddress + "web/NodeSuggestion/GetSuggestion?matchBy=Fr&taxonomyName=Geo&limit=5");

                // The JSON must start with France's entry, with slashes escaped as \/ in its path,
                // and must list Frankish Lands before Outre-France.
                Assert.StartsWith("[{\"Id\":\"" + geo.Nodes[0].Nodes[0].Id + "\",\"Name\":\"France\",\"Path\":\"\\/Europe\\/France\"}", json);
                Assert.True(json.IndexOf("Frankish Lands") < json.IndexOf("Outre-France"));
            }
        }
    }
}
