/*
 * Scores text for sentiment using the "Sentiment" taxonomy. The constructor loads a weight for
 * each top-level category from a file and spreads it down each category's subtree. It turns every
 * node that has a rule into a parsed query inside one prospective searcher. Score tokenizes the
 * text, adds the weights of all matching queries and clamps the sum to [-1, 1]. If the taxonomy or
 * a lookup fails, the constructor returns early, the searcher stays null and Score throws.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Lucene;
using ObvaTor.Core.Model;
using ObvaTor.Core.Profiling;
using ObvaTor.Core.Services;
using Lucene.Net.Analysis;
using Lucene.Net.QueryParsers;
using Lucene.Net.Search;
using Trace = System.Diagnostics.Trace;

#endregion

namespace DRAVIREL.DocumentAnnotator
{
    public class TweetScorer:ITweetScorer
    {
        /// <summary>
        /// The integers the searcher returns are positions in nodeWeights, so query indices and
        /// weight order must stay aligned.
        /// </summary>
        private readonly ProspectiveSearcher<int> searcher;
        private double[] nodeWeights;

        public TweetScorer()
        {
            var taxonomyManager = ServiceLocator.GetTaxonomyManager();
            var taxonomyInfo = taxonomyManager.GetTaxonomyInfo("Sentiment");
            // Returning here leaves searcher null, so any later Score call throws
            // InvalidOperationException.
            if (taxonomyInfo == null || !taxonomyInfo.Success) return;
            var categoryWeights = LoadCategoryWeights();
            var authoringService = ServiceLocator.GetTaxonomyAuthoringService();
            if (authoringService == null)
            {
                Trace.TraceError("Cannot find taxonomy authoring service");
                return;
            }
            // The taxonomy id is passed as the node id, and the nodes returned are treated as the
            // weighted categories.
            var nodesResult = authoringService.GetNodes(taxonomyInfo.TaxonomyInfo.Id, taxonomyInfo.TaxonomyInfo.Name);
            if (!nodesResult.Success)
            {
                Trace.TraceError("GetNodes() returned error: " + nodesResult.ErrorMessage);
                return;
            }
            var nodes = nodesResult.Nodes;
            var parser = LuceneFactory.GetQueryParser();
            var nodeMap = new Dictionary<Guid, TaxonomyNode>();
            var weightMap = new Dictionary<Guid, double>();
            foreach (var node in nodes)
            {
                Trace.TraceInformation("Category node {0}", node.Name);
                double categoryWeight;
                // When no weight is listed, TryGetValue leaves categoryWeight at 0, so the whole
                // subtree of that category contributes 0.
                if (!categoryWeights.TryGetValue(node.Id, out categoryWeight)) 
                    Trace.TraceInformation("Weight not specified for node {0}", node.Id);
                // Only descendants of the category are collected; the category node itself gets no
                // query or weight.
                CollectNodesAndWeights(authoringService, "Sentiment", nodeMap, weightMap, node, categoryWeight);
            }
            Debug.Assert(nodeMap.Count == weightMap.Count);
            var weights = new List<double>(nodeMap.Count);
            var queriesAndIndices = new List<KeyValuePair<Query, int>>(nodeMap.Count);
            int i = 0;
            // Nodes without a rule are skipped without taking an index, so indices stay
            // contiguous: for A (rule), B (none), C (rule), A maps to 0 and C to 1, matching
            // positions in weights.
            foreach (var nodeKVP in nodeMap)
            {
                if (!string.IsNullOrEmpty(nodeKVP.Value.Rule))
                {
                    weights.Add(weightMap[nodeKVP.Key]);
                    // A rule that fails to parse throws out of the constructor.
                    var query = parser.Parse(nodeKVP.Value.Rule);
                    queriesAndIndices.Add(new KeyValuePair<Query, int>(query, i));
                    ++i;
                }
            }
            nodeWeights = weights.ToArray();
            searcher = ProspectiveSearcher<int>.CreateSearcher(queriesAndIndices);
        }

        public float Score(string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            if (searcher == null) throw new InvalidOperationException("Searcher not initialized");
            TokenStream tokenStream = LuceneFactory.CreateTokenizer(new StringReader(text));
            var matchedNodeIndices = searcher.Search(tokenStream);
            // A text matching no query sums to 0.
            var sum = matchedNodeIndices.Sum(matchedNodeIndex => nodeWeights[matchedNodeIndex]);
            // Sums inside [-1, 1] pass through unchanged; beyond that only the sign is kept. For
            // example, 0.4 + 0.8 = 1.2 becomes 1, -0.3 stays -0.3, and -2.5 becomes -1.
            return (float) (Math.Abs(sum) <= 1 ? sum : Math.Sign(sum));
        }

        #region non-public static methods

        /// <summary>
        /// Reads "guid weight" pairs from data\scoreweights.txt under the install directory, one
        /// per line. Text after '#' is ignored, and blank or comment-only lines are skipped. Tokens
        /// are split on spaces only, and any count other than two throws. Weights use invariant
        /// culture, so "0.5" is the decimal form. A repeated guid throws, and a missing file throws
        /// out of the constructor.
        /// </summary>
        private static Dictionary<Guid, double> LoadCategoryWeights()
        {
            string scoreWeightsPath = Path.Combine(Utils.GetInstallDir(), "data\\scoreweights.txt");
            var categoryWeights = new Dictionary<Guid, double>();
            using (var sr = new StreamReader(scoreWeightsPath))
            {
                var provider = CultureInfo.InvariantCulture;
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    var sharpIndex = line.IndexOf('#');
                    var lineWithoutComment = sharpIndex < 0 ? line : line.Substring(0, sharpIndex);
                    var parts = lineWithoutComment.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0) continue;
                    if (parts.Length != 2) throw new InvalidOperationException("Invalid entry: " + lineWithoutComment);
                    var guid = new Guid(parts[0]);
                    var weight = double.Parse(parts[1], provider);
                    categoryWeights.Add(guid, weight);
                }
            }
            return categoryWeights;
        }

        /// <summary>
        /// Every direct child of baseNode gets categoryWeight, and its own children are given
        /// categoryWeight divided by the number of those direct children. A category weighted 1.0
        /// with 4 children gives each child 1.0 and every grandchild 0.25. The grandchildren's
        /// children then receive 0.25 divided by their own sibling count.
        /// </summary>
        private static void CollectNodesAndWeights(ITaxonomyAuthoringService authoringService, string taxonomyName,
                                                   Dictionary<Guid, TaxonomyNode> nodes,
                                                   Dictionary<Guid, double> weights, TaxonomyNode baseNode,
                                                   double categoryWeight)
        {
            var getNodesResult = authoringService.GetNodes(baseNode.Id, taxonomyName);
            // A failed lookup is logged and that subtree is skipped; the rest of the constructor
            // goes on.
            if (!getNodesResult.Success)
            {
                Trace.TraceError("GetNodes({0}, {1}) failed: {2}", baseNode.Id, taxonomyName,
                                 getNodesResult.ErrorMessage);
                return;
            }
            var children = new List<TaxonomyNode>(getNodesResult.Nodes);
            foreach (var childNode in children)
            {
                // A node id reached twice makes Dictionary.Add throw, and the constructor fails.
                nodes.Add(childNode.Id, childNode);
                weights.Add(childNode.Id, categoryWeight);
                CollectNodesAndWeights(authoringService, taxonomyName, nodes, weights, childNode, categoryWeight / children.Count);
            }
        }
        #endregion
    }
}
