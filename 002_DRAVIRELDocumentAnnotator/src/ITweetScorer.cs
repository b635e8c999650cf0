using System.ServiceModel;

namespace DRAVIREL.DocumentAnnotator
{
    /// <summary>
    /// Scores the sentiment of a short text between -1 and 1.
    /// </summary>
    [ServiceContract(Namespace = "http://garmevio.com/")]
    public interface ITweetScorer
    {
        [OperationContract]
        float Score(string text);
    }
}
