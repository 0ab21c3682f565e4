namespace RenmeRa.NorviRio.OutlookService {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VersionResponse", Namespace="http://caltadex.org/outlook/")]
    [System.SerializableAttribute()]
    public partial class VersionResponse : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string installedVersionField;
        
        private string currentVersionField;
        
        private bool currentVersionMandatoryField;
        
        private string messageToDisplayField;
        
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
        public string installedVersion {
            get {
                return this.installedVersionField;
            }
            set {
                this.installedVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string currentVersion {
            get {
                return this.currentVersionField;
            }
            set {
                this.currentVersionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool currentVersionMandatory {
            get {
                return this.currentVersionMandatoryField;
            }
            set {
                this.currentVersionMandatoryField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string messageToDisplay {
            get {
                return this.messageToDisplayField;
            }
            set {
                this.messageToDisplayField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegisterResponse", Namespace="http://caltadex.org/outlook/")]
    [System.SerializableAttribute()]
    public partial class RegisterResponse : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string registerStatusField;
        
        private string additionalInfoField;
        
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
        public string registerStatus {
            get {
                return this.registerStatusField;
            }
            set {
                this.registerStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string additionalInfo {
            get {
                return this.additionalInfoField;
            }
            set {
                this.additionalInfoField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RegisterResponse2", Namespace="http://caltadex.org/outlook/")]
    [System.SerializableAttribute()]
    public partial class RegisterResponse2 : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string registerStatusField;
        
        private string additionalInfoField;
        
        private string accessKeyField;
        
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
        public string registerStatus {
            get {
                return this.registerStatusField;
            }
            set {
                this.registerStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string additionalInfo {
            get {
                return this.additionalInfoField;
            }
            set {
                this.additionalInfoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string accessKey {
            get {
                return this.accessKeyField;
            }
            set {
                this.accessKeyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoginResponse", Namespace="http://caltadex.org/outlook/")]
    [System.SerializableAttribute()]
    public partial class LoginResponse : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string licenceStatusField;
        
        private string licenceTypeField;
        
        private System.Nullable<System.DateTime> licenceValidUntilField;
        
        private string accessTokenField;
        
        private System.Nullable<System.DateTime> accessTokenValidUntilField;
        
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
        public string licenceStatus {
            get {
                return this.licenceStatusField;
            }
            set {
                this.licenceStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string licenceType {
            get {
                return this.licenceTypeField;
            }
            set {
                this.licenceTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> licenceValidUntil {
            get {
                return this.licenceValidUntilField;
            }
            set {
                this.licenceValidUntilField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string accessToken {
            get {
                return this.accessTokenField;
            }
            set {
                this.accessTokenField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> accessTokenValidUntil {
            get {
                return this.accessTokenValidUntilField;
            }
            set {
                this.accessTokenValidUntilField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TransferLicenceResponse", Namespace="http://caltadex.org/outlook/")]
    [System.SerializableAttribute()]
    public partial class TransferLicenceResponse : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string accessKeyField;
        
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
        public string accessKey {
            get {
                return this.accessKeyField;
            }
            set {
                this.accessKeyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="VCardFeedback", Namespace="http://caltadex.org/outlook/")]
    [System.SerializableAttribute()]
    public partial class VCardFeedback : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string feedbackMessageField;
        
        private string mailSourceField;
        
        private long mailActivityIdField;
        
        private string vcardField;
        
        private string originalVcardField;
        
        private string[] extractedPropertiesField;
        
        private string[] faultyPropertiesField;
        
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
        public string feedbackMessage {
            get {
                return this.feedbackMessageField;
            }
            set {
                this.feedbackMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string mailSource {
            get {
                return this.mailSourceField;
            }
            set {
                this.mailSourceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long mailActivityId {
            get {
                return this.mailActivityIdField;
            }
            set {
                this.mailActivityIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string vcard {
            get {
                return this.vcardField;
            }
            set {
                this.vcardField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string originalVcard {
            get {
                return this.originalVcardField;
            }
            set {
                this.originalVcardField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] extractedProperties {
            get {
                return this.extractedPropertiesField;
            }
            set {
                this.extractedPropertiesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] faultyProperties {
            get {
                return this.faultyPropertiesField;
            }
            set {
                this.faultyPropertiesField = value;
            }
        }
    }
}
