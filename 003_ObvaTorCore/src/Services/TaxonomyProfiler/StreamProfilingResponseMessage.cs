using System.Collections.Generic;
using System;
using System.ServiceModel;

namespace ObvaTor.Core.Services.TaxonomyProfiler
{
    /// <summary>
    /// Response to stream profiling request
    /// </summary>
    [MessageContract]
    public class StreamProfilingResponseMessage
    {
        /// <summary>
        /// Node Id's for modified taxonomy nodes
        /// </summary>
        [MessageBodyMember]
        public IEnumerable<Guid> NodeIds;
    }
}
