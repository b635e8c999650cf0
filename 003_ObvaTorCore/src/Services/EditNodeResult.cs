/*
 * Result object for a node-editing service call: Success and ErrorMessage report the outcome of
 * the call, and ChangedNode carries the affected taxonomy node.
 */
namespace ObvaTor.Core.Services
{
    public class EditNodeResult : IServiceMethodResult
    {
        private bool success;

        private Model.TaxonomyNode changedNode;
        private string errorMessage;

        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        public Model.TaxonomyNode ChangedNode
        { 
            get { return changedNode; }
            set { changedNode = value; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }
}
