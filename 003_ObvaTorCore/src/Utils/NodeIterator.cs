using ObvaTor.Core.Model;
using System.Collections.Generic;

namespace ObvaTor.Core.Utils
{
    /**
     * <summary>
     * Helper class to iterate over the nodes of a tree in a recursive manner
     * warning: this is a depth first search.
     * </summary>
     */
    public class NodeIterator
    {
        /// <summary>
        /// Enumerates the nodes. Depth first search.
        /// </summary>
        /// <param name="tree">The node</param>
        /// <returns>list</returns>
        public static IEnumerable<TaxonomyNode> GetListIterator(TaxonomyNode tree)
        {
            return EnumerateChildren(tree.Nodes);
        }

        /// <summary>
        /// A recursive generator
        /// </summary>
        /// <param name="nodes">list of nodes</param>
        /// <returns>list</returns>
        private static IEnumerable<TaxonomyNode> EnumerateChildren(IEnumerable<TaxonomyNode> nodes)
        {
            foreach (TaxonomyNode node in nodes)
            {
                yield return node;
                foreach (TaxonomyNode item in EnumerateChildren(node.Nodes))
                {
                    yield return item;
                }
            }
        }
    }
}
