namespace IxlaTo.DocumentAnnotator {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://garmevio.com/", ConfigurationName="DocumentAnnotator.IProfiler")]
    public interface IProfiler {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/IProfiler/ProfileText", ReplyAction="http://garmevio.com/IProfiler/ProfileTextResponse")]
        MetaDictionary ProfileText(string document, MetaDictionary addMetaInfo, bool passThrough, bool addBody);

        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/IProfiler/ProfileBinary", ReplyAction="http://garmevio.com/IProfiler/ProfileBinaryResponse")]
        MetaDictionary ProfileBinary(byte[] body, string contentType, MetaDictionary addMetaInfo);

        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/IProfiler/ExtractText", ReplyAction="http://garmevio.com/IProfiler/ExtractTextResponse")]
        StringDictionary ExtractText(byte[] body, string contentType);

        [System.ServiceModel.OperationContractAttribute(Action="http://garmevio.com/IProfiler/BodyFieldName", ReplyAction="http://garmevio.com/IProfiler/BodyFieldNameResponse")]
        string BodyFieldName();
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ProfilerClient : System.ServiceModel.ClientBase<IProfiler>, IProfiler {
        
        public ProfilerClient() {
        }
        
        public ProfilerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ProfilerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ProfilerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ProfilerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public MetaDictionary ProfileText(string document, MetaDictionary addMetaInfo, bool passThrough, bool addBody) {
            return base.Channel.ProfileText(document, addMetaInfo, passThrough, addBody);
        }
        
        public MetaDictionary ProfileBinary(byte[] body, string contentType, MetaDictionary addMetaInfo) {
            return base.Channel.ProfileBinary(body, contentType, addMetaInfo);
        }
        
        public StringDictionary ExtractText(byte[] body, string contentType) {
            return base.Channel.ExtractText(body, contentType);
        }
        
        public string BodyFieldName() {
            return base.Channel.BodyFieldName();
        }
    }
}
