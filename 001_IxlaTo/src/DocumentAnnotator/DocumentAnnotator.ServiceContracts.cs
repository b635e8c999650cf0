namespace IxlaTo.DocumentAnnotator {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TaxonomyQueryLanguage", Namespace="http://schemas.datacontract.org/2004/07/ObvaTor.Core.Model")]
    public enum TaxonomyQueryLanguage : int {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lucene = 0,
    }
}
namespace IxlaTo.DocumentAnnotator {
    
    
    /// <summary>
    /// The ITaxonomyAuthoringService interface.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://garmevio.com/", ConfigurationName="DocumentAnnotator.ITaxonomyAuthoringService")]
    public interface ITaxonomyAuthoringService {
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyAuthoringService/GetNodes", ReplyAction="http://garmevio.com/ITaxonomyAuthoringService/GetNodesResponse")]
        GetNodesResult GetNodes(System.Guid nodeId, string taxonomyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyAuthoringService/AddNode", ReplyAction="http://garmevio.com/ITaxonomyAuthoringService/AddNodeResponse")]
        EditNodeResult AddNode(System.Guid targetId, string nodeName, string taxonomyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyAuthoringService/UpdateNode", ReplyAction="http://garmevio.com/ITaxonomyAuthoringService/UpdateNodeResponse")]
        EditNodeResult UpdateNode(System.Guid nodeId, string name, string description, string rule, string taxonomyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyAuthoringService/CopyNode", ReplyAction="http://garmevio.com/ITaxonomyAuthoringService/CopyNodeResponse")]
        EditNodeResult CopyNode(System.Guid nodeId, System.Guid targetId, string taxonomyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyAuthoringService/MoveNode", ReplyAction="http://garmevio.com/ITaxonomyAuthoringService/MoveNodeResponse")]
        EditNodeResult MoveNode(System.Guid nodeId, System.Guid targetId, string moveType, string taxonomyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyAuthoringService/DeleteNode", ReplyAction="http://garmevio.com/ITaxonomyAuthoringService/DeleteNodeResponse")]
        EditNodeResult DeleteNode(System.Guid nodeId, string taxonomyName);
    }
    
    /// <summary>
    /// The ITaxonomyManager interface.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://garmevio.com/", ConfigurationName="DocumentAnnotator.ITaxonomyManager")]
    public interface ITaxonomyManager {
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/ImportFile", ReplyAction="http://garmevio.com/ITaxonomyManager/ImportFileResponse")]
        ImportTaxonomyResponseMessage ImportFile(ImportTaxonomyFileMessage request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/StartFileImport", IsOneWay=true)]
        void StartFileImport(System.Guid jobId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/QueryJobProgress", ReplyAction="http://garmevio.com/ITaxonomyManager/QueryJobProgressResponse")]
        QueryJobProgressResult QueryJobProgress(System.Guid jobId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/CreateNew", ReplyAction="http://garmevio.com/ITaxonomyManager/CreateNewResponse")]
        EditNodeResult CreateNew(string taxonomyName, string creatorName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/Rename", ReplyAction="http://garmevio.com/ITaxonomyManager/RenameResponse")]
        EditNodeResult Rename(string oldName, string newName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/BeginDelete", ReplyAction="http://garmevio.com/ITaxonomyManager/BeginDeleteResponse")]
        BeginDeleteResult BeginDelete(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/Deactivate", ReplyAction="http://garmevio.com/ITaxonomyManager/DeactivateResponse")]
        BasicServiceMethodResult Deactivate(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/Activate", ReplyAction="http://garmevio.com/ITaxonomyManager/ActivateResponse")]
        BasicServiceMethodResult Activate(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/GetAllTaxonomyNames", ReplyAction="http://garmevio.com/ITaxonomyManager/GetAllTaxonomyNamesResponse")]
        GetTaxonomyNamesResult GetAllTaxonomyNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/GetActiveTaxonomyNames", ReplyAction="http://garmevio.com/ITaxonomyManager/GetActiveTaxonomyNamesResponse")]
        GetTaxonomyNamesResult GetActiveTaxonomyNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/GetTaxonomyByName", ReplyAction="http://garmevio.com/ITaxonomyManager/GetTaxonomyByNameResponse")]
        Taxonomy GetTaxonomyByName(string taxonomyName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/DownloadTaxonomy", ReplyAction="http://garmevio.com/ITaxonomyManager/DownloadTaxonomyResponse")]
        ReturnTaxonomyDataMessage DownloadTaxonomy(GetTaxonomyDataMessage request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/GetPartialTaxonomiesByTermIds", ReplyAction="http://garmevio.com/ITaxonomyManager/GetPartialTaxonomiesByTermIdsResponse")]
        ReturnPartialTaxonomiesMessage GetPartialTaxonomiesByTermIds(GetPartialTaxonomiesMessage request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/GetTaxonomyInfos", ReplyAction="http://garmevio.com/ITaxonomyManager/GetTaxonomyInfosResponse")]
        GetTaxonomyInfosResult GetTaxonomyInfos();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/GetTaxonomyInfo", ReplyAction="http://garmevio.com/ITaxonomyManager/GetTaxonomyInfoResponse")]
        GetTaxonomyInfoResult GetTaxonomyInfo(string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/ReloadLicence", IsOneWay=true)]
        void ReloadLicence();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/ITaxonomyManager/GetDebugInfo", ReplyAction="http://garmevio.com/ITaxonomyManager/GetDebugInfoResponse")]
        TaxonomyManagerDebugInfo GetDebugInfo();
    }
}
