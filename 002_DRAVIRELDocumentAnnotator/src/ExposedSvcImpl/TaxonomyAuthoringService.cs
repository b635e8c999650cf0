/*
 * Exposes taxonomy reads and edits by creating an editor for the named taxonomy on each call and
 * passing the editor's result back. After an edit takes effect, it raises TaxonomyChangeHandler
 * for the nodes involved. Add and copy report Added for each new node, update and move report
 * Edited, and delete reports Deleted by id for each node of the removed subtree. Subscribers such
 * as the profiler's path maps use these events to stay current. The event's backing delegate is
 * changed with lock-free compare-and-swap loops.
 */
using System;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Model;
using ObvaTor.Core.Services;
using ObvaTor.Core.Utils;

namespace DRAVIREL.DocumentAnnotator.ExposedSvcImpl
{
    public class TaxonomyAuthoringService : ITaxonomyAuthoringService, ITaxonomyAuthoringServiceEx
    {


        #region constructor
        public TaxonomyAuthoringService()
        {
            // The manager is fetched once here, and every method asks it for a new editor on each
            // call.
            taxonomyManager = ServiceLocator.GetTaxonomyManager();
        }
        #endregion

        #region private fields
        private readonly ITaxonomyManager taxonomyManager;
        #endregion
        #region public methods

        #region read
        #region read nodes
        /// <summary>
        /// Always reports Success = true; any failure inside the editor reaches the caller as an
        /// exception.
        /// </summary>
        public GetNodesResult GetNodes(Guid nodeId, string taxonomyName)
        {
            var editor = taxonomyManager.CreateEditor(taxonomyName);
            var nodes = editor.GetNodes(nodeId);
            return new GetNodesResult { Success = true, Nodes = nodes };
        }

        #endregion

        #region add node
        public EditNodeResult AddNode(Guid targetId, string nodeName, string taxonomyName)
        {
            var editor = taxonomyManager.CreateEditor(taxonomyName);
            var result = editor.AddNode(targetId, nodeName);
            // The check is on ChangedNode, not on Success, so an event fires only when the editor
            // hands back the node it created.
            if (result.ChangedNode != null && taxonomyChangeHandler != null)
            {
                taxonomyChangeHandler(this,
                    new TaxonomyChangeEventArgs(taxonomyName, result.ChangedNode, TermChangeType.Added));
            }
            return result;
        }

        #endregion

        #region Edit Node
        /// <summary>
        /// Loads the stored node, overwrites its name, description and rule, and saves that same
        /// object. An unknown id returns a failed result with "Node not found" without calling the
        /// editor's update.
        /// </summary>
        public EditNodeResult UpdateNode(Guid nodeId, string name, string description, string rule, string taxonomyName)
        {
            System.Diagnostics.Trace.TraceInformation("TaxonomyAuthoringService.UpdateNode()");
            var editor = taxonomyManager.CreateEditor(taxonomyName);
            var node = editor.GetNode(nodeId);
            if (node != null)
            {
                node.Name = name;
                node.Description = description;
                node.Rule = rule;

                var result = editor.UpdateNode(node, true);
                System.Diagnostics.Trace.TraceInformation("After editor.UpdateNode()");

                // The event carries the locally edited node object, not a node read back from the
                // editor.
                if (result.Success && taxonomyChangeHandler != null)
                {
                    System.Diagnostics.Trace.TraceInformation("Firing TaxonomyChangeHandler event");
                    taxonomyChangeHandler(this,
                       new TaxonomyChangeEventArgs(taxonomyName, node, TermChangeType.Edited));
                }
                return result;
            }
            return new EditNodeResult { Success = false, ErrorMessage = "Node not found" };
        }
        #endregion

        #region copy node
        public EditNodeResult CopyNode(Guid nodeId, Guid targetId, string taxonomyName)
        {
            var editor = taxonomyManager.CreateEditor(taxonomyName);
            EditNodeResult result = editor.CopyNode(nodeId, targetId);
            // ChangedNode is the root of the copy, and GetAllNodes lets every node under it be
            // announced.
            if (result.ChangedNode != null && taxonomyChangeHandler != null)
            {
                // every node of the copied subtree is new
                foreach (var node in CommonUtils.GetAllNodes(result.ChangedNode))
                {
                    taxonomyChangeHandler(this,
                        new TaxonomyChangeEventArgs(taxonomyName, node, TermChangeType.Added));
                }
            }
            return result;
        }
        #endregion

        #region move node
        public EditNodeResult MoveNode(Guid nodeId, Guid targetId, string moveType, string taxonomyName)
        {
            var editor = taxonomyManager.CreateEditor(taxonomyName);
            // The move type is translated before the editor is called, so an unknown string throws
            // before anything moves and before any event.
            var result = editor.MoveNode(nodeId, targetId, GetMoveType(moveType));
            if (result.Success && taxonomyChangeHandler != null)
            {
                taxonomyChangeHandler(this,
                    new TaxonomyChangeEventArgs(taxonomyName, result.ChangedNode, TermChangeType.Edited));
            }
            return result;
        }
        /// <summary>
        /// Matching is exact and case-sensitive: "Inside" or "INSIDE" fall to the default branch,
        /// and so does null, because a null string switch takes the default branch.
        /// </summary>
        private static MoveNodeType GetMoveType(string type)
        {


            switch (type)
            {
                case "inside":
                    return MoveNodeType.Inside;
                case "before":
                    return MoveNodeType.Before;
                case "after":
                    return MoveNodeType.After;
                default:
                    throw new Exception("Unknown move node type");
            }
        }
        #endregion

        #region delete node
        public EditNodeResult DeleteNode(Guid nodeId, string taxonomyName)
        {
            var editor = taxonomyManager.CreateEditor(taxonomyName);
            // The node is read before deletion because its subtree can no longer be walked once it
            // is gone.
            var deletedNode = editor.GetNode(nodeId);
            var result = editor.DeleteNode(nodeId);
            if (result.Success && taxonomyChangeHandler != null)
            {
                // the whole subtree of the node is gone
                foreach (var node in CommonUtils.GetAllNodes(deletedNode))
                {
                    // Deleted events carry only the id, since the node no longer exists in the
                    // taxonomy.
                    taxonomyChangeHandler(this,
                        new TaxonomyChangeEventArgs(taxonomyName, node.Id, TermChangeType.Deleted));
                }
            }
            return result;
        }

        #endregion

        #endregion

        #region read tax hits

        public TaxHitCollection GetTaxHits(int page, int pageSize, string sortname, string sortorder,
            string query)
        {
            throw new NotImplementedException();
        }

        public TaxHitDetails GetTaxHitDetails(string docId, string query)
        {
            throw new NotImplementedException();
        }
        #endregion
        #endregion


        #region database changed event
        /// <summary>
        /// Backing delegate for the event; it is null while nobody is subscribed, which is why
        /// every raise checks it first.
        /// </summary>
        private TaxonomyChangeHandler taxonomyChangeHandler;

        public event TaxonomyChangeHandler TaxonomyChangeHandler
        {
            // Compare-and-swap loop: it combines the new handler with a snapshot and stores the
            // result only if the field still holds that snapshot. If another thread changed the
            // field in between, CompareExchange returns the newer value, and the loop retries with
            // it.
            add
            {
                TaxonomyChangeHandler comboEventHandler = taxonomyChangeHandler;
                TaxonomyChangeHandler prev;
                do
                {
                    prev = comboEventHandler;
                    TaxonomyChangeHandler eventHandler = (TaxonomyChangeHandler)System.Delegate.Combine(prev, value);
                    comboEventHandler = System.Threading.Interlocked.CompareExchange(ref taxonomyChangeHandler, eventHandler, prev);
                } while (comboEventHandler != prev);
            }
            // Same loop as add, but with Delegate.Remove; removing a handler that was never added
            // leaves the delegate unchanged.
            remove
            {
                TaxonomyChangeHandler comboEventHandler = taxonomyChangeHandler;
                TaxonomyChangeHandler prev;
                do
                {
                    prev = comboEventHandler;
                    TaxonomyChangeHandler eventHandler = (TaxonomyChangeHandler)System.Delegate.Remove(prev, value);
                    comboEventHandler = System.Threading.Interlocked.CompareExchange(ref taxonomyChangeHandler, eventHandler, prev);
                } while (comboEventHandler != prev);
            }
        }

        #endregion
    }
}
