/*
 * Result of a progress query for an import job: State gives the job's stage, ProgressPercentage
 * gives how far it has got, and Success and ErrorMessage report the call's outcome.
 */
namespace ObvaTor.Core.Services.TaxonomyManager
{
    public class QueryJobProgressResult : IServiceMethodResult
    {
        public ImportJobState State;
        public double ProgressPercentage;

        private bool success;
        private string errorMsg;

        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        public string ErrorMessage
        {
            get { return errorMsg; }
            set { errorMsg = value; }
        }

        public enum ImportJobState
        {
            NotStarted,
            InProgress,
            Completed,
            Failed
        }
    }
}
