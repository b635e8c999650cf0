/*
 * Checks the prospective searcher built from Lucene rules. Each rule's id is its position, and
 * matching returns the ids of the rules a tokenized text satisfies. The tests cover phrases, OR,
 * exclusions, stemming and wildcards, and rules that are updated or removed afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lucene.Net.Search;
using ObvaTor.Core.Lucene;
using ObvaTor.Core.Profiling;
using Xunit;

namespace DocumentAnnotator.Tests.Core
{
    public class RuleMatchingTests
    {
        private static Query Parse(string rule)
        {
            return LuceneFactory.GetQueryParser().Parse(rule);
        }

        private static ProspectiveSearcher<int> Searcher(params string[] rules)
        {
            // Each rule is paired with its index, so the ids in the results are rule positions.
            return ProspectiveSearcher<int>.CreateSearcher(rules.Select((rule, i) => new KeyValuePair<Query, int>(Parse(rule), i)).ToList());
        }

        private static int[] Match(ProspectiveSearcher<int> searcher, string text)
        {
            // The ids are sorted so that assertions do not depend on the order Search returns them
            // in.
            return searcher.Search(LuceneFactory.CreateTokenizer(new StringReader(text))).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void SimpleRulesMatchPhrasesAlternativesExclusionsAndStems()
        {
            var searcher = Searcher("\"red car\"", "football OR soccer", "football -american", "run");

            // The phrase matches regardless of case, and "football" satisfies both rule 1 and rule
            // 2.
            Assert.Equal(new[] { 0, 1, 2 }, Match(searcher, "A Red Car parked at the football ground."));
            // "American" excludes rule 2. "car was red" is not the phrase "red car", so rule 0
            // does not match.
            Assert.Equal(new[] { 1 }, Match(searcher, "American football: the car was red."));
            Assert.Equal(new[] { 1 }, Match(searcher, "Soccer"));
            // "running" matches the rule "run" through stemming.
            Assert.Equal(new[] { 3 }, Match(searcher, "She was running home."));
            Assert.Empty(Match(searcher, "Nothing to see here"));
        }

        [Fact]
        public void ComplexRuleGoesThroughCompositeSearcherWithTheSameTokens()
        {
            var searcher = Searcher("\"red car\"", "bicyc*");

            // With a wildcard rule among them, CreateSearcher returns a
            // CompositeProspectiveSearcher.
            Assert.IsType<CompositeProspectiveSearcher<int>>(searcher);
            Assert.Equal(new[] { 0, 1 }, Match(searcher, "a red car passed a bicycle"));
            Assert.Equal(new[] { 1 }, Match(searcher, "bicycles only"));
        }

        [Fact]
        public void UpdatedAndRemovedRulesChangeWhatMatches()
        {
            var searcher = (UpdateableProspectiveSearcher<int>)Searcher("\"red car\"", "truck", "bicyc*");

            // UpdateRule replaces the rule held under an id and RemoveRule drops it. Afterwards id
            // 0 is "boat", id 1 is gone and id 2 is "plane*".
            searcher.UpdateRule(Parse("boat"), 0);
            searcher.RemoveRule(Parse("truck"), 1);
            searcher.UpdateRule(Parse("plane*"), 2);

            // None of the old rules match any more.
            Assert.Empty(Match(searcher, "a red car, a truck and a bicycle"));
            Assert.Equal(new[] { 0, 2 }, Match(searcher, "a boat and planes"));
        }
    }
}
