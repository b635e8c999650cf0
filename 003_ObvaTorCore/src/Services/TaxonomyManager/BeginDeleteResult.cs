/*
 * Reply to a request to start a delete: a success flag, an error message, and the Guid of the job
 * started for it.
 */
using System;
using System.Xml.Serialization;
namespace ObvaTor.Core.Services.TaxonomyManager
{
    public class BeginDeleteResult : IServiceMethodResult
    {
        private bool _success;
        public bool Success { get { return _success; } set { _success = value; } }

        private Guid _jobId;
        public Guid JobId { get { return _jobId; } set { _jobId = value; } }

        private string _errorMessage;
        public string ErrorMessage { get { return _errorMessage; } set { _errorMessage = value; } }
    }

}
