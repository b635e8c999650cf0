/*
 * WCF contract, exposed as JSON over HTTP, for listing, adding, removing and renaming search
 * indexes and for choosing the active one. The Ex variant adds an event for listeners in the same
 * process.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Collections.Generic;
using ObvaTor.Core.Services.IndexManager;

namespace ObvaTor.Core.Services
{
    [ServiceContract(Namespace = "http://garmevio.com/")]
    public interface IIndexManager
    {
        /// <summary>
        /// The wrapped body style puts the list inside a JSON object named after the operation
        /// result, while GetActiveIndex returns a bare JSON string.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Wrapped, UriTemplate = "/IndexNames")]
        IEnumerable<string> GetIndexNames();

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "/ActiveIndex")]
        string GetActiveIndex();

        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json)]
        void AddIndex(string name);

        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json)]
        void RemoveIndex(string name);

        /// <summary>
        /// Wrapped is needed here because WCF accepts several body parameters only when they are
        /// wrapped in one JSON object.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json
            , BodyStyle = WebMessageBodyStyle.Wrapped
            )]
        void RenameIndex(string name, string newName);

        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json)]
        void SetActiveIndex(string name);

        [WebGet(ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/GetIndexDirectory?name={name}")]
        [OperationContract]
        string GetIndexDirectory(string name);
    }

    public interface IIndexManagerEx : IIndexManager
    {
        event IndexChangeHandler IndexChanged;
    }



}
