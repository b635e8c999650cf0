/*
 * Diagnostic result from the taxonomy manager: the usual success flag and error message plus a
 * StartedAt timestamp.
 */
using System;

namespace ObvaTor.Core.Services.TaxonomyManager {
    public class TaxonomyManagerDebugInfo : IServiceMethodResult {

        public bool Success {
            get;
            set;
        }

        public string ErrorMessage {
            get;
            set;
        }
        
        public DateTime StartedAt;

    }
}
