using System.ServiceModel;
using DRAVIREL.DocumentAnnotator.Collections;

namespace DRAVIREL.DocumentAnnotator
{
    /// <summary>
    /// Profiling contract: which taxonomy nodes a document belongs to, as paths per taxonomy name.
    /// </summary>
    [ServiceContract(Namespace = "http://garmevio.com/")]
    public interface IProfiler
    {
        [OperationContract]
        MetaDictionary ProfileText(string document, MetaDictionary addMetaInfo, bool passThrough, bool addBody);

        [OperationContract]
        MetaDictionary ProfileBinary(byte[] body, string contentType, MetaDictionary addMetaInfo);

        [OperationContract]
        MetaDictionary ProfileResourceAtUrl(string url);

        [OperationContract]
        StringDictionary ExtractText(byte[] body, string contentType);

        [OperationContract]
        string BodyFieldName();
    }
}
