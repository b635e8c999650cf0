/*
 * Message contract for returning part of the taxonomies with a term count, a success flag and an
 * error message; every member is placed in the message body.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ObvaTor.Core.Model;

namespace ObvaTor.Core.Services.TaxonomyManager
{
    [MessageContract]
    public class ReturnPartialTaxonomiesMessage : IServiceMethodResult
    {
        [MessageBodyMember]
        public bool Success { get; set; }

        [MessageBodyMember]
        public string ErrorMessage { get; set; }

        [MessageBodyMember]
        public int TermCount;

        [MessageBodyMember]
        public IEnumerable<Taxonomy> PartialTaxonomies;
    }
}
