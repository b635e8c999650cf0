/*
 * Exposes node editing for named taxonomies (get, add, update, copy, move, delete) on top of an
 * ITaxonomyManager. Each call asks the manager for an editor for the given taxonomy name, hands
 * the work to that editor and wraps the outcome in a result object. After a change the editor
 * reports, subscribers to TaxonomyChangeHandler are told what changed and how. The parameterless
 * constructor obtains a manager only when licence checks pass; without one, every operation
 * returns a failed result instead of editing. Mutating calls run inside
 * CoreUtils.CatchServiceExceptions, while GetNodes logs and rethrows.
 */
using System;
using System.Collections.Generic;
using ObvaTor.Core.Composition;
using ObvaTor.Core.Licencing;
using ObvaTor.Core.Model;
using ObvaTor.Core.Utils;

namespace ObvaTor.Core.Services.Implementation
{
    public class TaxonomyAuthoringService : ITaxonomyAuthoringServiceEx
    {
        /// <summary>
        /// Shared by GetNodes and GetNotInitializedResult, so both report a missing manager with
        /// the same text.
        /// </summary>
        private const string NotInitializedMessage = "Taxonomy manager not initialized";

        /// <summary>
        /// Stays null when the licence checks in the parameterless constructor fail; CanOperate and
        /// GetEditor both test it.
        /// </summary>
        private readonly ITaxonomyManager taxonomyManager;
        private readonly ILicenceStore licenceStore;

        /// <summary>
        /// Multicast delegate built up by the event accessors below; null while nobody is
        /// subscribed, which is why each raise checks it first.
        /// </summary>
        private TaxonomyChangeHandler onChange;

        /// <summary>
        /// Example: with a licence present and the trial not expired, a licence whose Licenced flag
        /// is false gets a manager, and so does a licenced one whose enabled features include 2
        /// (TaxonomyEditorFeatureId). A null licence or an expired trial leaves the manager null.
        /// </summary>
        public TaxonomyAuthoringService()
        {
            licenceStore = ServiceLocator.GetLicenceStore();

            var licence = licenceStore.GetLicense();
            if (null != licence && !LicenceUtils.TrialExpired())
            {
                if (!licence.Licenced || LicenceUtils.GetEnabledFeatures(licence).Contains(Constants.TaxonomyEditorFeatureId))
                    taxonomyManager = ServiceLocator.GetTaxonomyManagerEx();
            }
        }

        /// <summary>
        /// Skips the licence store and checks entirely and uses the given manager as is; passing
        /// null makes every operation fail as not initialized.
        /// </summary>
        public TaxonomyAuthoringService(ITaxonomyManager taxonomyManager)
        {
            this.taxonomyManager = taxonomyManager;
        }

        #region ITaxonomyAuthoringService Members

        /// <summary>
        /// Returns a collection of nodes. If the <paramref name="nodeId"/> is supplied
        /// as <see cref="Guid.Empty"/>, nodes of root taxonomy are returned, otherwise nodes
        /// are returned from a taxonomy which owns the node referenced by <paramref name="nodeId"/>
        /// </summary>
        /// <param name="nodeId">Unique identifier of a taxonomy node.<see cref="Guid.Empty"/> can be
        /// used to specify root node</param>
        /// <param name="taxonomyName">A taxonomy name.</param>
        /// <returns>The nodes collection.</returns>
        public GetNodesResult GetNodes(Guid nodeId, string taxonomyName)
        {
            // Unlike the other operations this one is not wrapped by CatchServiceExceptions: any
            // exception is logged and rethrown with its original stack.
            try
            {
                if (!CanOperate())
                {
                    Trace.Error("TaxonomyAuthoringService.GetNodes(): not initialized");
                    return new GetNodesResult { Success = false, ErrorMessage = NotInitializedMessage };
                }

                // A null editor is turned into a failed result carrying the taxonomy name rather
                // than an exception.
                var editor = GetEditor(taxonomyName);
                if (null == editor)
                {
                    string msg = "TaxonomyAuthoringService.GetNodes(): unable to obtain editor for taxonomy " + taxonomyName;
                    Trace.Error(msg);
                    return new GetNodesResult { Success = false, ErrorMessage = msg };
                }

                // The nodes are copied into a new list so the result holds its own collection.
                var nodes = editor.GetNodes(nodeId);

                return new GetNodesResult
                {
                    Success = true,
                    Nodes = new List<TaxonomyNode>(nodes)
                };
            }
            catch (Exception ex)
            {
                Trace.Error(ex.ToString());
                throw;
            }
        }

        public EditNodeResult AddNode(Guid targetId, string nodeName, string taxonomyName)
        {
            return CoreUtils.CatchServiceExceptions(() =>
            {
                // When the manager is absent GetEditor returns null without calling it, and the
                // CanOperate test below answers first, so the caller gets the not-initialized
                // message.
                var editor = GetEditor(taxonomyName);

                if (!CanOperate())
                {
                    return GetNotInitializedResult();
                }
                else if (null == editor)
                {
                    return GetCannotCreateEditorResult(taxonomyName, nodeName);
                }

                EditNodeResult result = editor.AddNode(targetId, nodeName);

                // Subscribers are told whenever the editor returns a changed node, whether or not
                // Success is set.
                if (null != result.ChangedNode && null != onChange)
                    onChange(this, new TaxonomyChangeEventArgs(taxonomyName, result.ChangedNode, TermChangeType.Added));

                return result;
            });
        }

        public EditNodeResult UpdateNode(Guid nodeId, string name, string description,
            string rule, string taxonomyName)
        {
            return CoreUtils.CatchServiceExceptions(() =>
            {
                // Here the editor is checked before CanOperate, so with no manager the caller gets
                // the cannot-create-editor result rather than the not-initialized one.
                var editor = GetEditor(taxonomyName);
                if (null == editor)
                {
                    return GetCannotCreateEditorResult(taxonomyName, name);
                }

                TaxonomyNode node = editor.GetNode(nodeId);
                if (null == node)
                {
                    return new EditNodeResult
                    {
                        Success = false,
                        ErrorMessage = "Node not found",
                    };
                }

                // The new name, description and rule are set on the node the editor returned; the
                // event fires only if the update reports success.
                if (CanOperate())
                {
                    node.Name = name;
                    node.Description = description;
                    node.Rule = rule;
                    EditNodeResult result = editor.UpdateNode(node, false);
                    if (result.Success && null != onChange)
                        onChange(this, new TaxonomyChangeEventArgs(taxonomyName, node, TermChangeType.Edited));

                    return result;
                }
                else
                {
                    return GetNotInitializedResult();
                }
            });
        }

        public EditNodeResult CopyNode(Guid nodeId, Guid targetId, string taxonomyName)
        {
            return CoreUtils.CatchServiceExceptions(() =>
            {
                var editor = GetEditor(taxonomyName);

                if (!CanOperate())
                {
                    return GetNotInitializedResult();
                }
                else if (null == editor)
                {
                    // The node id stands in for a name, so the message reads "Unable to update
                    // node <guid>".
                    return GetCannotCreateEditorResult(taxonomyName, nodeId.ToString());
                }

                // A copy is reported to subscribers as an added node.
                EditNodeResult result = editor.CopyNode(nodeId, targetId);

                if (null != result.ChangedNode && null != onChange)
                    onChange(this, new TaxonomyChangeEventArgs(taxonomyName, result.ChangedNode, TermChangeType.Added));

                return result;
            });
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "inside" maps to Inside, but "Inside" or an empty
        /// string throws.
        /// </summary>
        private static MoveNodeType GetMoveType(string type)
        {
            switch(type)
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

        public EditNodeResult MoveNode(Guid nodeId, Guid targetId, string moveType, string taxonomyName)
        {
            return CoreUtils.CatchServiceExceptions(() =>
            {
                var editor = GetEditor(taxonomyName);
                if (!CanOperate())
                {
                    return GetNotInitializedResult();
                }
                else if (null == editor)
                {
                    return GetCannotCreateEditorResult(taxonomyName, nodeId.ToString());
                }

                // Moves raise no change event, and an unknown move type throws from GetMoveType
                // inside the wrapper.
                return editor.MoveNode(nodeId, targetId, GetMoveType(moveType));
            });
        }

        public EditNodeResult DeleteNode(Guid nodeId, string taxonomyName)
        {
            return CoreUtils.CatchServiceExceptions(() =>
            {
                var editor = GetEditor(taxonomyName);

                if (!CanOperate())
                {
                    return GetNotInitializedResult();
                }
                else if (null == editor)
                {
                    return GetCannotCreateEditorResult(taxonomyName, nodeId.ToString());
                }

                EditNodeResult result = editor.DeleteNode(nodeId);

                // Only the deleted node's id is passed to subscribers, not a node object.
                if (result.Success && null != onChange)
                    onChange(this, new TaxonomyChangeEventArgs(taxonomyName, nodeId, TermChangeType.Deleted));

                return result;
            });
        }

        #endregion ITaxonomyAuthoringService Members

        #region ITaxonomyAuthoringServiceEx Members

        /// <summary>
        /// Explicit accessors keep handlers in onChange; removing a handler that was never added
        /// leaves the list unchanged.
        /// </summary>
        public event TaxonomyChangeHandler TaxonomyChangeHandler
        {
            add { onChange = (TaxonomyChangeHandler)Delegate.Combine(onChange, value); }
            remove { onChange = (TaxonomyChangeHandler)Delegate.Remove(onChange, value); }
        }

        #endregion

        /// <summary>
        /// Only checks that a manager exists; the licence is not re-checked after construction.
        /// </summary>
        private bool CanOperate()
        {
            return null != taxonomyManager;
        }

        private ITaxonomyEditor GetEditor(string taxonomyName)
        {
            if (null == taxonomyManager)
                return null;

            return taxonomyManager.CreateEditor(taxonomyName);
        }

        private static EditNodeResult GetNotInitializedResult()
        {
            return new EditNodeResult
            {
                Success = false,
                ErrorMessage = NotInitializedMessage
            };
        }

        /// <summary>
        /// The nodeName argument receives either a node name or a node id string, depending on the
        /// caller.
        /// </summary>
        private static EditNodeResult GetCannotCreateEditorResult(string taxonomyName, string nodeName)
        {
            return new EditNodeResult
            {
                Success = false,
                ErrorMessage = String.Format("Unable to update node {0}. Taxonomy {1} probably does not exist",
                    nodeName, taxonomyName),
            };
        }
    }
}
