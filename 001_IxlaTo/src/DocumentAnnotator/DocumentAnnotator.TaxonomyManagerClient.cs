namespace IxlaTo.DocumentAnnotator {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ImportTaxonomyFileMessage", WrapperNamespace="http://garmevio.com/", IsWrapped=true)]
    public class ImportTaxonomyFileMessage {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://garmevio.com/")]
        public string FileName;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://garmevio.com/")]
        public bool Merge;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://garmevio.com/")]
        public bool Overwrite;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=0)]
        public System.IO.Stream Data;
        
        public ImportTaxonomyFileMessage() {
        }
        
        public ImportTaxonomyFileMessage(string FileName, bool Merge, bool Overwrite, System.IO.Stream Data) {
            this.FileName = FileName;
            this.Merge = Merge;
            this.Overwrite = Overwrite;
            this.Data = Data;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ImportTaxonomyResponseMessage", WrapperNamespace="http://garmevio.com/", IsWrapped=true)]
    public class ImportTaxonomyResponseMessage {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=0)]
        public string ErrorMessage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=1)]
        public System.Guid ImportJobId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=2)]
        public bool Success;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=3)]
        public string TaxonomyName;
        
        public ImportTaxonomyResponseMessage() {
        }
        
        public ImportTaxonomyResponseMessage(string ErrorMessage, System.Guid ImportJobId, bool Success, string TaxonomyName) {
            this.ErrorMessage = ErrorMessage;
            this.ImportJobId = ImportJobId;
            this.Success = Success;
            this.TaxonomyName = TaxonomyName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTaxonomyDataMessage", WrapperNamespace="http://garmevio.com/", IsWrapped=true)]
    public class GetTaxonomyDataMessage {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://garmevio.com/")]
        public string TaxonomyName;
        
        public GetTaxonomyDataMessage() {
        }
        
        public GetTaxonomyDataMessage(string TaxonomyName) {
            this.TaxonomyName = TaxonomyName;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReturnTaxonomyDataMessage", WrapperNamespace="http://garmevio.com/", IsWrapped=true)]
    public class ReturnTaxonomyDataMessage {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://garmevio.com/")]
        public string ErrorMessage;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://garmevio.com/")]
        public bool Success;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://garmevio.com/")]
        public string TaxonomyName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=0)]
        public System.IO.Stream TaxonomyData;
        
        public ReturnTaxonomyDataMessage() {
        }
        
        public ReturnTaxonomyDataMessage(string ErrorMessage, bool Success, string TaxonomyName, System.IO.Stream TaxonomyData) {
            this.ErrorMessage = ErrorMessage;
            this.Success = Success;
            this.TaxonomyName = TaxonomyName;
            this.TaxonomyData = TaxonomyData;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPartialTaxonomiesMessage", WrapperNamespace="http://garmevio.com/", IsWrapped=true)]
    public class GetPartialTaxonomiesMessage {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=0)]
        public System.Guid[] TermIds;
        
        public GetPartialTaxonomiesMessage() {
        }
        
        public GetPartialTaxonomiesMessage(System.Guid[] TermIds) {
            this.TermIds = TermIds;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReturnPartialTaxonomiesMessage", WrapperNamespace="http://garmevio.com/", IsWrapped=true)]
    public class ReturnPartialTaxonomiesMessage {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=0)]
        public string ErrorMessage;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=1)]
        public Taxonomy[] PartialTaxonomies;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=2)]
        public bool Success;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://garmevio.com/", Order=3)]
        public int TermCount;
        
        public ReturnPartialTaxonomiesMessage() {
        }
        
        public ReturnPartialTaxonomiesMessage(string ErrorMessage, Taxonomy[] PartialTaxonomies, bool Success, int TermCount) {
            this.ErrorMessage = ErrorMessage;
            this.PartialTaxonomies = PartialTaxonomies;
            this.Success = Success;
            this.TermCount = TermCount;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class TaxonomyManagerClient : System.ServiceModel.ClientBase<ITaxonomyManager>, ITaxonomyManager {
        
        public TaxonomyManagerClient() {
        }
        
        public TaxonomyManagerClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TaxonomyManagerClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TaxonomyManagerClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TaxonomyManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportTaxonomyResponseMessage ITaxonomyManager.ImportFile(ImportTaxonomyFileMessage request) {
            return base.Channel.ImportFile(request);
        }
        
        public string ImportFile(string FileName, bool Merge, bool Overwrite, System.IO.Stream Data, out System.Guid ImportJobId, out bool Success, out string TaxonomyName) {
            ImportTaxonomyFileMessage inValue = new ImportTaxonomyFileMessage();
            inValue.FileName = FileName;
            inValue.Merge = Merge;
            inValue.Overwrite = Overwrite;
            inValue.Data = Data;
            ImportTaxonomyResponseMessage retVal = ((ITaxonomyManager)(this)).ImportFile(inValue);
            ImportJobId = retVal.ImportJobId;
            Success = retVal.Success;
            TaxonomyName = retVal.TaxonomyName;
            return retVal.ErrorMessage;
        }

        public void StartFileImport(System.Guid jobId) {
            base.Channel.StartFileImport(jobId);
        }

        public QueryJobProgressResult QueryJobProgress(System.Guid jobId) {
            return base.Channel.QueryJobProgress(jobId);
        }
        
        public EditNodeResult CreateNew(string taxonomyName, string creatorName) {
            return base.Channel.CreateNew(taxonomyName, creatorName);
        }
        
        public EditNodeResult Rename(string oldName, string newName) {
            return base.Channel.Rename(oldName, newName);
        }
        
        public BeginDeleteResult BeginDelete(string name) {
            return base.Channel.BeginDelete(name);
        }
        
        public BasicServiceMethodResult Deactivate(string name) {
            return base.Channel.Deactivate(name);
        }
        
        public BasicServiceMethodResult Activate(string name) {
            return base.Channel.Activate(name);
        }
        
        public GetTaxonomyNamesResult GetAllTaxonomyNames() {
            return base.Channel.GetAllTaxonomyNames();
        }
        
        public GetTaxonomyNamesResult GetActiveTaxonomyNames() {
            return base.Channel.GetActiveTaxonomyNames();
        }
        
        public Taxonomy GetTaxonomyByName(string taxonomyName) {
            return base.Channel.GetTaxonomyByName(taxonomyName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReturnTaxonomyDataMessage ITaxonomyManager.DownloadTaxonomy(GetTaxonomyDataMessage request) {
            return base.Channel.DownloadTaxonomy(request);
        }
        
        public string DownloadTaxonomy(ref string TaxonomyName, out bool Success, out System.IO.Stream TaxonomyData) {
            GetTaxonomyDataMessage inValue = new GetTaxonomyDataMessage();
            inValue.TaxonomyName = TaxonomyName;
            ReturnTaxonomyDataMessage retVal = ((ITaxonomyManager)(this)).DownloadTaxonomy(inValue);
            Success = retVal.Success;
            TaxonomyName = retVal.TaxonomyName;
            TaxonomyData = retVal.TaxonomyData;
            return retVal.ErrorMessage;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReturnPartialTaxonomiesMessage ITaxonomyManager.GetPartialTaxonomiesByTermIds(GetPartialTaxonomiesMessage request) {
            return base.Channel.GetPartialTaxonomiesByTermIds(request);
        }
        
        public string GetPartialTaxonomiesByTermIds(System.Guid[] TermIds, out Taxonomy[] PartialTaxonomies, out bool Success, out int TermCount) {
            GetPartialTaxonomiesMessage inValue = new GetPartialTaxonomiesMessage();
            inValue.TermIds = TermIds;
            ReturnPartialTaxonomiesMessage retVal = ((ITaxonomyManager)(this)).GetPartialTaxonomiesByTermIds(inValue);
            PartialTaxonomies = retVal.PartialTaxonomies;
            Success = retVal.Success;
            TermCount = retVal.TermCount;
            return retVal.ErrorMessage;
        }
        
        public GetTaxonomyInfosResult GetTaxonomyInfos() {
            return base.Channel.GetTaxonomyInfos();
        }

        public GetTaxonomyInfoResult GetTaxonomyInfo(string name) {
            return base.Channel.GetTaxonomyInfo(name);
        }
        
        public void ReloadLicence() {
            base.Channel.ReloadLicence();
        }
        
        public TaxonomyManagerDebugInfo GetDebugInfo() {
            return base.Channel.GetDebugInfo();
        }
    }
}
namespace IxlaTo.DocumentAnnotator {

    [System.Runtime.Serialization.DataContractAttribute(Name="GetTaxonomyInfoResult", Namespace="http://schemas.datacontract.org/2004/07/ObvaTor.Core.Services.TaxonomyManager")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GetTaxonomyInfoResult : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ErrorMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SuccessField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TaxonomyInfo TaxonomyInfoField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorMessage {
            get {
                return this.ErrorMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.ErrorMessageField, value) != true)) {
                    this.ErrorMessageField = value;
                    this.RaisePropertyChanged("ErrorMessage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Success {
            get {
                return this.SuccessField;
            }
            set {
                if ((this.SuccessField.Equals(value) != true)) {
                    this.SuccessField = value;
                    this.RaisePropertyChanged("Success");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TaxonomyInfo TaxonomyInfo {
            get {
                return this.TaxonomyInfoField;
            }
            set {
                if ((object.ReferenceEquals(this.TaxonomyInfoField, value) != true)) {
                    this.TaxonomyInfoField = value;
                    this.RaisePropertyChanged("TaxonomyInfo");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="TaxonomyManagerDebugInfo", Namespace="http://schemas.datacontract.org/2004/07/ObvaTor.Core.Services.TaxonomyManager")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class TaxonomyManagerDebugInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ErrorMessageField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime StartedAtField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SuccessField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ErrorMessage {
            get {
                return this.ErrorMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.ErrorMessageField, value) != true)) {
                    this.ErrorMessageField = value;
                    this.RaisePropertyChanged("ErrorMessage");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StartedAt {
            get {
                return this.StartedAtField;
            }
            set {
                if ((this.StartedAtField.Equals(value) != true)) {
                    this.StartedAtField = value;
                    this.RaisePropertyChanged("StartedAt");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Success {
            get {
                return this.SuccessField;
            }
            set {
                if ((this.SuccessField.Equals(value) != true)) {
                    this.SuccessField = value;
                    this.RaisePropertyChanged("Success");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
