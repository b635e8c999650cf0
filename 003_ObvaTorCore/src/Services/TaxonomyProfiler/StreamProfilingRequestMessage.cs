/*
 * Request to profile a streamed document: file name, MIME type, a map from keys to lists of
 * values, and flags travel as headers, while the content streams as the only body member.
 */
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using ObvaTor.Core.Services.TaxonomyProfiler;

namespace ObvaTor.Core.Services.TaxonomyProfiler {
    [MessageContract]
    public class StreamProfilingRequestMessage {
        [MessageHeader]
        public string FileName;

        [MessageHeader]
        public string MimeType;

        [MessageHeader]
        public Dictionary<string, List<string>> Metadata;

        [MessageHeader]
        public StreamProfilingFlags Flags;

        [MessageBodyMember]
        public Stream Data;
    }
}
