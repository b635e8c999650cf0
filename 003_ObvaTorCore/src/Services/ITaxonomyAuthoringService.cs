/*
 * WCF contract through which editors browse and change a taxonomy tree over JSON. Every operation
 * is a POST with its parameters wrapped by name in one JSON object, and each call names the
 * taxonomy it acts on. The Ex variant adds a change event for code in the same process.
 */
using System;
using System.ServiceModel;
using ObvaTor.Core.Model;
using System.ServiceModel.Web;

namespace ObvaTor.Core.Services
{
    /// <summary>
    /// Taxonomy authoring WCF service.
    /// </summary>
    [ServiceContract(Namespace = "http://garmevio.com/")]
    public interface ITaxonomyAuthoringService
    {

        [OperationContract]
        [WebInvoke(
            Method = "POST", 
            BodyStyle=WebMessageBodyStyle.Wrapped, 
            ResponseFormat=WebMessageFormat.Json)]
        GetNodesResult GetNodes(Guid nodeId, string taxonomyName);
        

        [OperationContract]
        [WebInvoke(
            Method = "POST", 
            BodyStyle = WebMessageBodyStyle.Wrapped, 
            ResponseFormat = WebMessageFormat.Json)]
        EditNodeResult AddNode(Guid targetId, string nodeName, string taxonomyName);

       
        /// <summary>
        /// Unlike the editor's UpdateNode, which takes a whole node and an overwrite flag, this
        /// takes the name, description and rule as separate strings.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", 
            BodyStyle = WebMessageBodyStyle.Wrapped, 
            ResponseFormat = WebMessageFormat.Json)]
        EditNodeResult UpdateNode(Guid nodeId, string name, string description, string rule, string taxonomyName);

        [OperationContract]
        [WebInvoke(
            Method = "POST", 
            BodyStyle = WebMessageBodyStyle.Wrapped, 
            ResponseFormat = WebMessageFormat.Json)]
        EditNodeResult CopyNode(Guid nodeId, Guid targetId, string taxonomyName);

       
        /// <summary>
        /// moveType arrives as text, while the editor's MoveNode takes the MoveNodeType enum of
        /// Inside, Before or After.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", 
            BodyStyle = WebMessageBodyStyle.Wrapped, 
            ResponseFormat = WebMessageFormat.Json)]
        EditNodeResult MoveNode(Guid nodeId, Guid targetId, string moveType, string taxonomyName);


        
        /// <summary>
        /// Returns an EditNodeResult like the other edits, so callers check one shape for every
        /// change.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", 
            BodyStyle = WebMessageBodyStyle.Wrapped, 
            ResponseFormat = WebMessageFormat.Json)]
        EditNodeResult DeleteNode(Guid nodeId, string taxonomyName);

    }

    public interface ITaxonomyAuthoringServiceEx : ITaxonomyAuthoringService
    {
        /// <summary>
        /// Occurs when taxonomy changed.
        /// </summary>
        event TaxonomyChangeHandler TaxonomyChangeHandler;
    }
}
