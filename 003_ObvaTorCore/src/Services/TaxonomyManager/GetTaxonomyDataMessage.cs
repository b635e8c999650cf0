/*
 * Request message for a taxonomy's data, carrying the taxonomy name as a message header.
 */
using System.ServiceModel;

namespace ObvaTor.Core.Services.TaxonomyManager
{
    [MessageContract]
    public class GetTaxonomyDataMessage
    {
        [MessageHeader]
        public string TaxonomyName { get; set; }
    }
}
