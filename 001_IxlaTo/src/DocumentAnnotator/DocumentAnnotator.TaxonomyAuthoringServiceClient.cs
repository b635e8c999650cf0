namespace IxlaTo.DocumentAnnotator {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class TaxonomyAuthoringServiceClient : System.ServiceModel.ClientBase<ITaxonomyAuthoringService>, ITaxonomyAuthoringService {
        
        public TaxonomyAuthoringServiceClient() {
        }
        
        public TaxonomyAuthoringServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TaxonomyAuthoringServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TaxonomyAuthoringServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TaxonomyAuthoringServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public GetNodesResult GetNodes(System.Guid nodeId, string taxonomyName) {
            return base.Channel.GetNodes(nodeId, taxonomyName);
        }
        
        public EditNodeResult AddNode(System.Guid targetId, string nodeName, string taxonomyName) {
            return base.Channel.AddNode(targetId, nodeName, taxonomyName);
        }
        
        public EditNodeResult UpdateNode(System.Guid nodeId, string name, string description, string rule, string taxonomyName) {
            return base.Channel.UpdateNode(nodeId, name, description, rule, taxonomyName);
        }
        
        public EditNodeResult CopyNode(System.Guid nodeId, System.Guid targetId, string taxonomyName) {
            return base.Channel.CopyNode(nodeId, targetId, taxonomyName);
        }
        
        public EditNodeResult MoveNode(System.Guid nodeId, System.Guid targetId, string moveType, string taxonomyName) {
            return base.Channel.MoveNode(nodeId, targetId, moveType, taxonomyName);
        }
        
        public EditNodeResult DeleteNode(System.Guid nodeId, string taxonomyName) {
            return base.Channel.DeleteNode(nodeId, taxonomyName);
        }
    }
}
