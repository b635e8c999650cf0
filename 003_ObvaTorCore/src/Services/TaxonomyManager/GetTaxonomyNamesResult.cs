/*
 * Result of a taxonomy-names request, carrying a success flag, an error message and the sequence
 * of names returned.
 */
using System.Collections.Generic;

namespace ObvaTor.Core.Services.TaxonomyManager {
    public class GetTaxonomyNamesResult : IServiceMethodResult {
        public bool Success {
            get;
            set;
        }

        public IEnumerable<string> Names {
            get;
            set;
        }

        public string ErrorMessage {
            get;
            set;
        }
    }
}
