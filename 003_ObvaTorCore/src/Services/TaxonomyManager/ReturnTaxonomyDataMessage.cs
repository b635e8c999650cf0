/*
 * Message contract that returns taxonomy data. In a WCF message contract with a Stream body, that
 * Stream must be the only body member, so the success flag, error message and taxonomy name travel
 * as headers.
 */
using System.IO;
using System.ServiceModel;

namespace ObvaTor.Core.Services.TaxonomyManager {
    [MessageContract]
    public class ReturnTaxonomyDataMessage : IServiceMethodResult {
        [MessageHeader]
        public bool Success {
            get;
            set;
        }

        [MessageHeader]
        public string ErrorMessage {
            get;
            set;
        }

        [MessageHeader]
        public string TaxonomyName {
            get;
            set;
        }

        [MessageBodyMember]
        public Stream TaxonomyData {
            get;
            set;
        }
    }
}
