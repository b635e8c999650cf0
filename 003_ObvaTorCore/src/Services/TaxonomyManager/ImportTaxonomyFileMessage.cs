/*
 * Message contract for a taxonomy file upload: the name and the Overwrite and Merge flags go as
 * headers, and the file streams as the body.
 */
using System.IO;
using System.ServiceModel;

namespace ObvaTor.Core.Services.TaxonomyManager {
    [MessageContract]
    public class ImportTaxonomyFileMessage {
        [MessageHeader]
        public string FileName;

        [MessageHeader]
        public bool Overwrite;

        [MessageHeader]
        public bool Merge;

        [MessageBodyMember]
        public Stream Data;
    }
}
