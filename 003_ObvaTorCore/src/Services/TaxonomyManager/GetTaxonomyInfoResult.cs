/*
 * Carries the reply to a request for a taxonomy's information: a success flag, the TaxonomyInfo
 * and an error message.
 */
using System.Xml.Serialization;
namespace ObvaTor.Core.Services.TaxonomyManager
{
    public class GetTaxonomyInfoResult : IServiceMethodResult
    {
        private bool _success;
        public bool Success { get { return _success; } set { _success = value; } }

        private TaxonomyInfo _taxonomyInfo;
        public TaxonomyInfo TaxonomyInfo { get { return _taxonomyInfo; } set { _taxonomyInfo = value; } }

        private string _errorMessage;
        public string ErrorMessage { get { return _errorMessage; } set { _errorMessage = value; } }
    }
}
