/*
 * Holds one page of tax hits with its page number and total hit count, plus the success flag and
 * error message of a service call; the hit list starts out empty rather than null.
 */
using System.Collections.Generic;
using ObvaTor.Core.Services;

namespace ObvaTor.Core.Model
{
    public class TaxHitCollection : IServiceMethodResult
    {
        public TaxHitCollection()
        {
            TaxHits = new List<TaxHit>();
        }

        public List<TaxHit> TaxHits { get; set; }

        public int Page { get; set; }

        public int TotalCount { get; set; }

        #region IServiceMethodResult Members

        public bool Success { get; set; }

        public string ErrorMessage { get; set; }

        #endregion
    }
}
