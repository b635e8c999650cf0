using System.ServiceModel;
using System.ServiceModel.Web;
using ObvaTor.Core.Services;

namespace DRAVIREL.DocumentAnnotator
{
    /// <summary>
    /// Taxonomy management for web clients.
    /// </summary>
    [ServiceContract(Namespace = "http://garmevio.com/")]
    public interface ITaxonomyManagerWebAccess
    {
        [OperationContract]
        [WebInvoke(
            Method = "POST",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            ResponseFormat = WebMessageFormat.Json)]
        EditNodeResult CreateNew(string taxonomyName);

        /// <summary>
        /// Creates an editor (local only)
        /// </summary>
        ITaxonomyEditor CreateEditor(string taxonomyName);
    }
}
