/*
 * Suggests taxonomy nodes whose names match a typed fragment. On the first request for a taxonomy,
 * the tree under its first root node is fetched from the authoring service and grouped by
 * lower-cased node name. That list is cached per taxonomy name in the instance and reused by later
 * calls. Each request makes a prefix pass and then a substring pass over the cached names, sorts
 * each group by display name, and returns the prefix matches first, stopping once the limit is
 * reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Activation;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Model;

namespace ObvaTor.Core.Services.Implementation
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class TaxonomyNodeSuggestion : ITaxonomyNodeSuggestion
    {
        /// <summary>
        /// One distinct lower-cased node name together with every node in the taxonomy that carries
        /// it, ignoring case.
        /// </summary>
        private struct Item
        {
            public string Name { get; set; }
            public List<TaxonomyNode> Nodes { get; set; }
        }

        /// <summary>
        /// Cache keyed by taxonomy name. Entries are added on first use and never refreshed or
        /// removed, so later changes to a taxonomy are not seen by this instance.
        /// </summary>
        private Dictionary<string, List<Item>> taxonomyNodeBag = new Dictionary<string, List<Item>>(); 

        public TaxonomyNodeSuggestion()
        {
        }
        /// <summary>
        /// Example: with matchBy "Art" and nodes named Art, Artist and Modern Art, the prefix pass
        /// returns Art and Artist, and the substring pass adds Modern Art after them.
        /// </summary>
        public List<TaxonomyNodeSuggestionItem> GetSuggestion(string matchBy, string taxonomyName, int limit)
        {
            List<Item> itemsForTaxonomy;
            if (!taxonomyNodeBag.TryGetValue(taxonomyName, out itemsForTaxonomy))
            {
                itemsForTaxonomy = GetItemsForTaxonomy(taxonomyName);
                taxonomyNodeBag.Add(taxonomyName, itemsForTaxonomy);
            }

            // performance constraint
            int resultLimit = limit >= 0 ? limit : 10; 
                                                       
            // Holds the ids found by the prefix pass. The substring pass also matches every prefix
            // name, and this set keeps it from listing the same node twice.
            HashSet<Guid> matchedItems = new HashSet<Guid>();
            // node names are kept lower-cased
            matchBy = matchBy.ToLower();
            
            List<TaxonomyNodeSuggestionItem> result = new List<TaxonomyNodeSuggestionItem>();
            bool limitExceeded = false;
            foreach (Item item in itemsForTaxonomy)
            {
                if (item.Name.StartsWith(matchBy))
                {
                    // add content
                    foreach (TaxonomyNode node in item.Nodes)
                    {
                        result.Add(new TaxonomyNodeSuggestionItem
                                       {
                                           Id = node.Id,
                                           Name = node.Name,
                                           Path = node.Path
                                       });

                        matchedItems.Add(node.Id);

                        if (result.Count >= resultLimit)
                        {
                            limitExceeded = true;
                            break;
                        }
                    }
                    if (limitExceeded)
                    {
                        break;
                    }
                }
            }

            // Sorting happens after the limit is applied. Which nodes are kept follows the cache
            // order, and only the kept ones are sorted, by their original-case names.
            result.Sort((TaxonomyNodeSuggestionItem i1, TaxonomyNodeSuggestionItem i2) => i1.Name.CompareTo(i2.Name));

            // second search -- Contains
            List<TaxonomyNodeSuggestionItem> otherItems = new List<TaxonomyNodeSuggestionItem>();
            foreach (Item item in itemsForTaxonomy)
            {
                // When the prefix pass has already filled the limit, the substring pass is skipped
                // entirely.
                if (limitExceeded)
                {
                    break;
                }

                if (item.Name.Contains(matchBy))
                {
                    foreach (TaxonomyNode node in item.Nodes)
                    {
                        if (matchedItems.Contains(node.Id))
                        {
                            continue;
                        }

                        otherItems.Add(new TaxonomyNodeSuggestionItem
                        {
                            Id = node.Id,
                            Name = node.Name,
                            Path = node.Path
                        });

                        // The limit counts both lists together.
                        if (result.Count + otherItems.Count >= resultLimit)
                        {
                            limitExceeded = true;
                            break;
                        }
                    }
                }
            }

            otherItems.Sort((TaxonomyNodeSuggestionItem i1, TaxonomyNodeSuggestionItem i2) => i1.Name.CompareTo(i2.Name));

            List<TaxonomyNodeSuggestionItem> res = new List<TaxonomyNodeSuggestionItem>(result.Count + otherItems.Count);
            res.AddRange(result);
            res.AddRange(otherItems);

            return res;
        }

        /// <summary>
        /// Throws when the authoring service reports a failure. The exception leaves before
        /// GetSuggestion adds to the cache, so a later call retries the load. Only the first root
        /// returned for Guid.Empty is walked, and First throws when the taxonomy has no root.
        /// </summary>
        private static List<Item> GetItemsForTaxonomy(string taxonomyName)
        {
            ITaxonomyAuthoringService tas = ServiceLocator.GetTaxonomyAuthoringService();
            Dictionary<string, List<TaxonomyNode>> nodeMap = new Dictionary<string, List<TaxonomyNode>>();

            GetNodesResult gnr = tas.GetNodes(Guid.Empty, taxonomyName);
            if (!gnr.Success)
            {
                throw new Exception(gnr.ErrorMessage);
            }
            
            BuildNodeMap(tas, taxonomyName, nodeMap, gnr.Nodes.First());
            
            List<Item> ret = new List<Item>();
            foreach (KeyValuePair<string, List<TaxonomyNode>> nodeName in nodeMap)
            {
                ret.Add(new Item { Name = nodeName.Key, Nodes = nodeName.Value });
            }

            return ret;
        }

        /// <summary>
        /// Depth-first walk that makes one authoring-service call per node to fetch its children
        /// and adds each node under its lower-cased name. Any failed call stops the whole build by
        /// throwing.
        /// </summary>
        private static void BuildNodeMap(ITaxonomyAuthoringService tas, string taxonomyName,
            Dictionary<string, List<TaxonomyNode>> nodeMap, TaxonomyNode node)
        {
            List<TaxonomyNode> nameNodes;
            string nodeName = node.Name.ToLower();
            if (!nodeMap.TryGetValue(nodeName, out nameNodes))
            {
                nameNodes = new List<TaxonomyNode>();
                nodeMap.Add(nodeName, nameNodes);
            }

            nameNodes.Add(node);

            GetNodesResult gnr = tas.GetNodes(node.Id, taxonomyName);
            if (!gnr.Success)
            {
                throw new Exception(gnr.ErrorMessage);
            }
            
            foreach (TaxonomyNode childNode in gnr.Nodes)
            {
                BuildNodeMap(tas, taxonomyName, nodeMap, childNode);
            }
        }


        #region prefix tree

        private sealed class PrefixTree<T>
        {
            private Node RootNode;

            public void Add(string key, T value)
            {
                
            }

            private void AddToNode(Node node, string key, int indexInKey, T value)
            {
                char ch = key[indexInKey];
                int i = Array.BinarySearch<char>(node.Chars, ch);
                if (i >= 0)
                {
                    
                }
            }
            
            private class Node
            {
                public T[] Values;
                public char[] Chars;
                public Node[] Children;
            }
        }

        #endregion

    }
}
