/*
 * Reads and edits the node tree of a single Taxonomy object, with every public method running
 * under one lock. Each node lookup scans the whole tree from the root, so ids work at any depth.
 * Path values are recomputed before each read and after each add, update, copy or move. Those four
 * edits finish through Changed, which returns the changed node in the result. DeleteNode raises
 * its event itself and does not recompute paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services;
using ObvaTor.Core.Utils;

namespace DRAVIREL.DocumentAnnotator.ExposedSvcImpl
{
    /// <summary>
    /// Edits the node tree of one taxonomy. The taxonomy itself is the one root; the Path of a node
    /// is the names from the top level joined by "/". Every change raises TaxonomyChanged.
    /// </summary>
    class TaxonomyEditor : ITaxonomyEditor
    {
        private readonly Taxonomy taxonomy;
        /// <summary>
        /// Guards the shared tree, so a read cannot see a half-done move and two edits cannot
        /// interleave. Event handlers also run while this lock is held.
        /// </summary>
        private readonly object lck = new object();

        public TaxonomyEditor(Taxonomy taxonomy)
        {
            this.taxonomy = taxonomy;
        }

        public event TaxonomyChangeHandler TaxonomyChanged;

        /// <summary>
        /// Guid.Empty asks for the top, which is the root alone. An unknown id gives an empty list,
        /// not an error. Otherwise the result is a new list holding the same child node objects, so
        /// later inserts or removals in the tree do not change it.
        /// </summary>
        public IEnumerable<TaxonomyNode> GetNodes(Guid parentNodeId)
        {
            lock (lck)
            {
                SetPaths(taxonomy, "");
                if (parentNodeId == Guid.Empty)
                {
                    return new List<TaxonomyNode> { taxonomy };
                }
                var parent = Find(parentNodeId);
                return parent == null ? new List<TaxonomyNode>() : new List<TaxonomyNode>(parent.Nodes);
            }
        }

        public IEnumerable<TaxonomyNode> GetAllNodes()
        {
            lock (lck)
            {
                SetPaths(taxonomy, "");
                return CommonUtils.GetChildNodes(taxonomy);
            }
        }

        public TaxonomyNode GetNode(Guid nodeId)
        {
            lock (lck)
            {
                SetPaths(taxonomy, "");
                return Find(nodeId);
            }
        }

        public EditNodeResult AddNode(Guid targetId, string nodeName)
        {
            lock (lck)
            {
                var target = Find(targetId);
                if (target == null)
                {
                    return CoreUtils.GetUnsuccessfulEditNodeRes("Node not found");
                }
                // Each new node gets a fresh id. Sibling names are not checked, so two children
                // may share a name and end up with equal paths.
                var node = new TaxonomyNode { Id = Guid.NewGuid(), Name = nodeName };
                target.Nodes.Add(node);
                return Changed(node, TermChangeType.Added);
            }
        }

        /// <summary>
        /// Only Name, Description and Rule are copied onto the stored node; its Id and children
        /// stay. Because Changed recomputes paths afterwards, a rename also updates the Path of
        /// every descendant.
        /// </summary>
        public EditNodeResult UpdateNode(TaxonomyNode node, bool overwrite)
        {
            lock (lck)
            {
                var target = Find(node.Id);
                if (target == null)
                {
                    return CoreUtils.GetUnsuccessfulEditNodeRes("Node not found");
                }
                target.Name = node.Name;
                target.Description = node.Description;
                target.Rule = node.Rule;
                return Changed(target, TermChangeType.Edited);
            }
        }

        public EditNodeResult CopyNode(Guid nodeId, Guid targetId)
        {
            lock (lck)
            {
                var node = Find(nodeId);
                var target = Find(targetId);
                if (node == null || target == null)
                {
                    return CoreUtils.GetUnsuccessfulEditNodeRes("Node not found");
                }
                // The copy is built before it is attached, so copying a node into its own subtree
                // duplicates that subtree once rather than looping.
                var copy = Copy(node);
                target.Nodes.Add(copy);
                return Changed(copy, TermChangeType.Added);
            }
        }

        public EditNodeResult MoveNode(Guid nodeId, Guid targetId, MoveNodeType type)
        {
            lock (lck)
            {
                var node = Find(nodeId);
                var target = Find(targetId);
                // The root cannot be moved, because it has no parent to detach it from.
                if (node == null || target == null || node == taxonomy)
                {
                    return CoreUtils.GetUnsuccessfulEditNodeRes("Node not found");
                }
                // Moving a node under one of its own descendants would cut the whole branch off
                // from the root.
                if (CommonUtils.GetAllNodes(node).Contains(target))
                {
                    return CoreUtils.GetUnsuccessfulEditNodeRes("A node cannot move into its own subtree");
                }
                // Before and After insert into the target's parent list, and the root has no
                // parent, so FindParent would throw.
                if (type != MoveNodeType.Inside && target == taxonomy)
                {
                    return CoreUtils.GetUnsuccessfulEditNodeRes("Nodes cannot be placed beside the taxonomy");
                }

                // The node is removed before the insert index is read, so the index reflects the
                // list without it. For example, with siblings [A,B,C] and A moved After C:
                // removing A leaves [B,C], IndexOf(C) is 1, and the insert at 2 gives [B,C,A].
                FindParent(node).Nodes.Remove(node);
                switch (type)
                {
                    case MoveNodeType.Inside:
                        target.Nodes.Add(node);
                        break;
                    case MoveNodeType.Before:
                    case MoveNodeType.After:
                        var siblings = FindParent(target).Nodes;
                        siblings.Insert(siblings.IndexOf(target) + (type == MoveNodeType.After ? 1 : 0), node);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("type");
                }
                return Changed(node, TermChangeType.Edited);
            }
        }

        public EditNodeResult DeleteNode(Guid nodeId)
        {
            lock (lck)
            {
                var node = Find(nodeId);
                if (node == null || node == taxonomy)
                {
                    return CoreUtils.GetUnsuccessfulEditNodeRes("Node not found");
                }
                // The event carries only the id, because the detached subtree is no longer in the
                // tree.
                FindParent(node).Nodes.Remove(node);
                OnTaxonomyChanged(new TaxonomyChangeEventArgs(taxonomy.Name, nodeId, TermChangeType.Deleted));
                return CoreUtils.GetSuccessfulEditNodeRes();
            }
        }

        private EditNodeResult Changed(TaxonomyNode node, TermChangeType changeType)
        {
            // Paths are refreshed first, so event handlers and the returned node see the current
            // Path.
            SetPaths(taxonomy, "");
            OnTaxonomyChanged(new TaxonomyChangeEventArgs(taxonomy.Name, node, changeType));
            var result = CoreUtils.GetSuccessfulEditNodeRes();
            result.ChangedNode = node;
            return result;
        }

        private void OnTaxonomyChanged(TaxonomyChangeEventArgs eventArgs)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null reference.
            var handler = TaxonomyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }

        /// <summary>
        /// Returns the first node whose id matches in a full scan, or null if none matches.
        /// </summary>
        private TaxonomyNode Find(Guid nodeId)
        {
            return CommonUtils.GetAllNodes(taxonomy).FirstOrDefault(n => n.Id == nodeId);
        }

        private TaxonomyNode FindParent(TaxonomyNode node)
        {
            // First throws when no node lists this one as a child, as for the root. Callers rule
            // out the root before calling it.
            return CommonUtils.GetAllNodes(taxonomy).First(n => n.Nodes.Contains(node));
        }

        /// <summary>
        /// Deep, recursive copy in which every node of the new subtree gets a new id, so the copy
        /// never collides with the original.
        /// </summary>
        private static TaxonomyNode Copy(TaxonomyNode node)
        {
            return new TaxonomyNode
            {
                Id = Guid.NewGuid(),
                Name = node.Name,
                Description = node.Description,
                Rule = node.Rule,
                Nodes = node.Nodes.Select(Copy).ToList()
            };
        }

        /// <summary>
        /// The root's own Path is not set. For example, a top-level node "Sports" gets "/Sports",
        /// and its child "Football" gets "/Sports/Football".
        /// </summary>
        private static void SetPaths(TaxonomyNode parent, string parentPath)
        {
            foreach (var node in parent.Nodes)
            {
                node.Path = parentPath + "/" + node.Name;
                SetPaths(node, node.Path);
            }
        }
    }
}
