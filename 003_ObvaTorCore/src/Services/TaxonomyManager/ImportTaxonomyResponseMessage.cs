/*
 * Reply to a taxonomy import; every member is a body member, so the success flag, error text,
 * taxonomy name and import job id all travel in the message body, not in headers.
 */
using System;
using System.ServiceModel;

namespace ObvaTor.Core.Services.TaxonomyManager {
    [MessageContract]
    public class ImportTaxonomyResponseMessage : IServiceMethodResult {
        [MessageBodyMember]
        public bool Success {
            get;
            set;
        }

        [MessageBodyMember]
        public string ErrorMessage {
            get;
            set;
        }

        [MessageBodyMember]
        public string TaxonomyName;

        [MessageBodyMember]
        public Guid ImportJobId;
    }
}
