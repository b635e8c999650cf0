/*
 * Reads and edits one taxonomy tree by node Guid, with no taxonomy name in its calls. Each change
 * returns an EditNodeResult, and MoveNode takes a MoveNodeType.
 */
using System;
using System.Collections.Generic;
using ObvaTor.Core.Model;
namespace ObvaTor.Core.Services
{
    public interface ITaxonomyEditor
    {
        IEnumerable<TaxonomyNode> GetNodes(Guid parentNodeId);
        IEnumerable<TaxonomyNode> GetAllNodes();
        TaxonomyNode GetNode(Guid nodeId);
        EditNodeResult AddNode(Guid targetId, string nodeName);
        EditNodeResult UpdateNode(TaxonomyNode node, bool overwrite);
        EditNodeResult CopyNode(Guid nodeId, Guid targetId);
        EditNodeResult MoveNode(Guid nodeId, Guid targetId, MoveNodeType type);
        EditNodeResult DeleteNode(Guid nodeId);
    }

}
