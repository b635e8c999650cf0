/*
 * WCF message contract carrying a sequence of term IDs as its single body member.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace ObvaTor.Core.Services.TaxonomyManager
{
    [MessageContract]
    public class GetPartialTaxonomiesMessage
    {
        [MessageBodyMember]
        public IEnumerable<Guid> TermIds;
    }
}
