/*
 * WCF contract for searching the index over JSON. One call returns a page of hits sorted by a
 * named column and order; the other returns the details of one document for a query. Parameters
 * are read by name from a wrapped JSON body.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using ObvaTor.Core.Model;
namespace ObvaTor.Core.Services
{
    [ServiceContract(Namespace = "http://garmevio.com/")]
    public interface IQueryIndex
    {
        [OperationContract]
        [WebInvoke(
            Method = "POST",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            ResponseFormat = WebMessageFormat.Json)]
        TaxHitCollection GetTaxHits(int page, int pageSize, string sortname, string sortorder, string query);

        [OperationContract]
        [WebInvoke(
            Method = "POST",
            BodyStyle = WebMessageBodyStyle.Wrapped,
            ResponseFormat = WebMessageFormat.Json)]
        TaxHitDetails GetTaxHitDetails(string docId, string query);
    }
}
