/*
 * Carries a service call's outcome: a success flag, an error message and, on success, the taxonomy
 * infos found.
 */
using System.Collections.Generic;

namespace ObvaTor.Core.Services.TaxonomyManager
{
    public class GetTaxonomyInfosResult : IServiceMethodResult
    {
        public bool Success { get; set; }

        public string ErrorMessage { get; set; }

        public ICollection<TaxonomyInfo> TaxonomyInfos { get; set; }

        public GetTaxonomyInfosResult()
        {
        }
    }
}
