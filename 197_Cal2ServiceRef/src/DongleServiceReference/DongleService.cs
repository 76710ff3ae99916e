namespace Cal2.ServiceRef.DongleServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ACalInstallerParameter", Namespace="http://schemas.datacontract.org/2004/07/Cal2.Dongles.Client.Interfaces")]
    public class ACalInstallerParameter : GlobalizedObject {
        private uint _DEMO_CALTASK_LIMIT_NUMBERSField;
        private uint _DEMO_CERT_LIMIT_NUMBERSField;
        private uint _DEMO_DATA_LIMIT_NUMBERSField;
        private uint _DEMO_UUT_LIMIT_NUMBERSField;
        private System.Nullable<bool> _DISABLE_TRIALField;
        private System.Nullable<bool> _ENABLE_BARCODE_FUNCTIONField;
        private byte[] _EnabledSoftFunctionsField;
        private Cal2.ServiceRef.DongleServiceReference.EvaluationVersionTypeOfACalInstaller _EvaluationVersionTypeField;
        private Cal2.ServiceRef.DongleServiceReference.ACalIndustryVersion _IndustryVersionField;
        private int _OFFLINE_LICENSE_LIMIT_DAYSField;
        private bool _OnlyAccessTaskManagementField;
        private Cal2.ServiceRef.DongleServiceReference.PaymentMonthPoint[] _PaymentMonthPointsField;
        private int _PaymentTimesField;
        private int _SALES_LIMIT_DAYSField;
        private string _SALES_OVERDUE_MSGField;
        private Cal2.ServiceRef.DongleServiceReference.WelteNixwareVersion _SoftVersionField;
        private uint _TRIAL_CALTASK_LIMIT_NUMBERSField;
        private uint _TRIAL_CERT_LIMIT_NUMBERSField;
        private uint _TRIAL_DATA_LIMIT_NUMBERSField;
        private int _TRIAL_MAX_DAYSField;
        private int _TRIAL_PARALLEL_SESSIONSField;
        private uint _TRIAL_UUT_LIMIT_NUMBERSField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public uint _DEMO_CALTASK_LIMIT_NUMBERS {
            get {
                return this._DEMO_CALTASK_LIMIT_NUMBERSField;
            }
            set {
                if ((this._DEMO_CALTASK_LIMIT_NUMBERSField.Equals(value) != true)) {
                    this._DEMO_CALTASK_LIMIT_NUMBERSField = value;
                    this.RaisePropertyChanged("_DEMO_CALTASK_LIMIT_NUMBERS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public uint _DEMO_CERT_LIMIT_NUMBERS {
            get {
                return this._DEMO_CERT_LIMIT_NUMBERSField;
            }
            set {
                if ((this._DEMO_CERT_LIMIT_NUMBERSField.Equals(value) != true)) {
                    this._DEMO_CERT_LIMIT_NUMBERSField = value;
                    this.RaisePropertyChanged("_DEMO_CERT_LIMIT_NUMBERS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public uint _DEMO_DATA_LIMIT_NUMBERS {
            get {
                return this._DEMO_DATA_LIMIT_NUMBERSField;
            }
            set {
                if ((this._DEMO_DATA_LIMIT_NUMBERSField.Equals(value) != true)) {
                    this._DEMO_DATA_LIMIT_NUMBERSField = value;
                    this.RaisePropertyChanged("_DEMO_DATA_LIMIT_NUMBERS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public uint _DEMO_UUT_LIMIT_NUMBERS {
            get {
                return this._DEMO_UUT_LIMIT_NUMBERSField;
            }
            set {
                if ((this._DEMO_UUT_LIMIT_NUMBERSField.Equals(value) != true)) {
                    this._DEMO_UUT_LIMIT_NUMBERSField = value;
                    this.RaisePropertyChanged("_DEMO_UUT_LIMIT_NUMBERS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Nullable<bool> _DISABLE_TRIAL {
            get {
                return this._DISABLE_TRIALField;
            }
            set {
                if ((this._DISABLE_TRIALField.Equals(value) != true)) {
                    this._DISABLE_TRIALField = value;
                    this.RaisePropertyChanged("_DISABLE_TRIAL");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Nullable<bool> _ENABLE_BARCODE_FUNCTION {
            get {
                return this._ENABLE_BARCODE_FUNCTIONField;
            }
            set {
                if ((this._ENABLE_BARCODE_FUNCTIONField.Equals(value) != true)) {
                    this._ENABLE_BARCODE_FUNCTIONField = value;
                    this.RaisePropertyChanged("_ENABLE_BARCODE_FUNCTION");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public byte[] _EnabledSoftFunctions {
            get {
                return this._EnabledSoftFunctionsField;
            }
            set {
                if ((object.ReferenceEquals(this._EnabledSoftFunctionsField, value) != true)) {
                    this._EnabledSoftFunctionsField = value;
                    this.RaisePropertyChanged("_EnabledSoftFunctions");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Cal2.ServiceRef.DongleServiceReference.EvaluationVersionTypeOfACalInstaller _EvaluationVersionType {
            get {
                return this._EvaluationVersionTypeField;
            }
            set {
                if ((this._EvaluationVersionTypeField.Equals(value) != true)) {
                    this._EvaluationVersionTypeField = value;
                    this.RaisePropertyChanged("_EvaluationVersionType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Cal2.ServiceRef.DongleServiceReference.ACalIndustryVersion _IndustryVersion {
            get {
                return this._IndustryVersionField;
            }
            set {
                if ((this._IndustryVersionField.Equals(value) != true)) {
                    this._IndustryVersionField = value;
                    this.RaisePropertyChanged("_IndustryVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int _OFFLINE_LICENSE_LIMIT_DAYS {
            get {
                return this._OFFLINE_LICENSE_LIMIT_DAYSField;
            }
            set {
                if ((this._OFFLINE_LICENSE_LIMIT_DAYSField.Equals(value) != true)) {
                    this._OFFLINE_LICENSE_LIMIT_DAYSField = value;
                    this.RaisePropertyChanged("_OFFLINE_LICENSE_LIMIT_DAYS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool _OnlyAccessTaskManagement {
            get {
                return this._OnlyAccessTaskManagementField;
            }
            set {
                if ((this._OnlyAccessTaskManagementField.Equals(value) != true)) {
                    this._OnlyAccessTaskManagementField = value;
                    this.RaisePropertyChanged("_OnlyAccessTaskManagement");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Cal2.ServiceRef.DongleServiceReference.PaymentMonthPoint[] _PaymentMonthPoints {
            get {
                return this._PaymentMonthPointsField;
            }
            set {
                if ((object.ReferenceEquals(this._PaymentMonthPointsField, value) != true)) {
                    this._PaymentMonthPointsField = value;
                    this.RaisePropertyChanged("_PaymentMonthPoints");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int _PaymentTimes {
            get {
                return this._PaymentTimesField;
            }
            set {
                if ((this._PaymentTimesField.Equals(value) != true)) {
                    this._PaymentTimesField = value;
                    this.RaisePropertyChanged("_PaymentTimes");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int _SALES_LIMIT_DAYS {
            get {
                return this._SALES_LIMIT_DAYSField;
            }
            set {
                if ((this._SALES_LIMIT_DAYSField.Equals(value) != true)) {
                    this._SALES_LIMIT_DAYSField = value;
                    this.RaisePropertyChanged("_SALES_LIMIT_DAYS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string _SALES_OVERDUE_MSG {
            get {
                return this._SALES_OVERDUE_MSGField;
            }
            set {
                if ((object.ReferenceEquals(this._SALES_OVERDUE_MSGField, value) != true)) {
                    this._SALES_OVERDUE_MSGField = value;
                    this.RaisePropertyChanged("_SALES_OVERDUE_MSG");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Cal2.ServiceRef.DongleServiceReference.WelteNixwareVersion _SoftVersion {
            get {
                return this._SoftVersionField;
            }
            set {
                if ((this._SoftVersionField.Equals(value) != true)) {
                    this._SoftVersionField = value;
                    this.RaisePropertyChanged("_SoftVersion");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public uint _TRIAL_CALTASK_LIMIT_NUMBERS {
            get {
                return this._TRIAL_CALTASK_LIMIT_NUMBERSField;
            }
            set {
                if ((this._TRIAL_CALTASK_LIMIT_NUMBERSField.Equals(value) != true)) {
                    this._TRIAL_CALTASK_LIMIT_NUMBERSField = value;
                    this.RaisePropertyChanged("_TRIAL_CALTASK_LIMIT_NUMBERS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public uint _TRIAL_CERT_LIMIT_NUMBERS {
            get {
                return this._TRIAL_CERT_LIMIT_NUMBERSField;
            }
            set {
                if ((this._TRIAL_CERT_LIMIT_NUMBERSField.Equals(value) != true)) {
                    this._TRIAL_CERT_LIMIT_NUMBERSField = value;
                    this.RaisePropertyChanged("_TRIAL_CERT_LIMIT_NUMBERS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public uint _TRIAL_DATA_LIMIT_NUMBERS {
            get {
                return this._TRIAL_DATA_LIMIT_NUMBERSField;
            }
            set {
                if ((this._TRIAL_DATA_LIMIT_NUMBERSField.Equals(value) != true)) {
                    this._TRIAL_DATA_LIMIT_NUMBERSField = value;
                    this.RaisePropertyChanged("_TRIAL_DATA_LIMIT_NUMBERS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int _TRIAL_MAX_DAYS {
            get {
                return this._TRIAL_MAX_DAYSField;
            }
            set {
                if ((this._TRIAL_MAX_DAYSField.Equals(value) != true)) {
                    this._TRIAL_MAX_DAYSField = value;
                    this.RaisePropertyChanged("_TRIAL_MAX_DAYS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int _TRIAL_PARALLEL_SESSIONS {
            get {
                return this._TRIAL_PARALLEL_SESSIONSField;
            }
            set {
                if ((this._TRIAL_PARALLEL_SESSIONSField.Equals(value) != true)) {
                    this._TRIAL_PARALLEL_SESSIONSField = value;
                    this.RaisePropertyChanged("_TRIAL_PARALLEL_SESSIONS");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public uint _TRIAL_UUT_LIMIT_NUMBERS {
            get {
                return this._TRIAL_UUT_LIMIT_NUMBERSField;
            }
            set {
                if ((this._TRIAL_UUT_LIMIT_NUMBERSField.Equals(value) != true)) {
                    this._TRIAL_UUT_LIMIT_NUMBERSField = value;
                    this.RaisePropertyChanged("_TRIAL_UUT_LIMIT_NUMBERS");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ACalIndustryVersion", Namespace="http://schemas.datacontract.org/2004/07/Cal2.Dongles.Client.Interfaces")]
    public enum ACalIndustryVersion {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ACalCommon = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ACalMeteorology = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PaymentMonthPoint", Namespace="http://schemas.datacontract.org/2004/07/Cal2.Dongles.Client.Interfaces")]
    public class PaymentMonthPoint : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        private int _MonthField;
        private string _SequenceField;
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int _Month {
            get {
                return this._MonthField;
            }
            set {
                if ((this._MonthField.Equals(value) != true)) {
                    this._MonthField = value;
                    this.RaisePropertyChanged("_Month");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string _Sequence {
            get {
                return this._SequenceField;
            }
            set {
                if ((object.ReferenceEquals(this._SequenceField, value) != true)) {
                    this._SequenceField = value;
                    this.RaisePropertyChanged("_Sequence");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DongleServiceClient : System.ServiceModel.ClientBase<Cal2.ServiceRef.DongleServiceReference.IDongleService>, Cal2.ServiceRef.DongleServiceReference.IDongleService {
        public DongleServiceClient() {
        }

        public DongleServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public DongleServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public DongleServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public DongleServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Cal2.ServiceRef.DongleServiceReference.CheckDongleResponse CheckDongle(Cal2.ServiceRef.DongleServiceReference.ClientSession session, string licenseNumber, string licenseName) {
            return base.Channel.CheckDongle(session, licenseNumber, licenseName);
        }
        
        public Cal2.ServiceRef.DongleServiceReference.TenantResponse GetTenant(string companyName) {
            return base.Channel.GetTenant(companyName);
        }
        
        public Cal2.ServiceRef.DongleServiceReference.SaaSConfigResponse GetSaaSConfig() {
            return base.Channel.GetSaaSConfig();
        }
        
        public Cal2.ServiceRef.DongleServiceReference.UpdateSessionResponse UpdateClientStatus(Cal2.ServiceRef.DongleServiceReference.ClientSession session) {
            return base.Channel.UpdateClientStatus(session);
        }
        
        public Cal2.ServiceRef.DongleServiceReference.UpdateSessionResponse LogoutClient(string sessionID) {
            return base.Channel.LogoutClient(sessionID);
        }
        
        public Cal2.ServiceRef.DongleServiceReference.ClientSession[] GetAllSessions(string sessionID) {
            return base.Channel.GetAllSessions(sessionID);
        }
        
        public Cal2.ServiceRef.DongleServiceReference.CheckDongleResponse GetLicenseInfo(string sessionID) {
            return base.Channel.GetLicenseInfo(sessionID);
        }
        
        public Cal2.ServiceRef.DongleServiceReference.InstallerProfileResponse GetInstallerProfile() {
            return base.Channel.GetInstallerProfile();
        }
        
        public Cal2.ServiceRef.DongleServiceReference.SalesConfigurationResponse GetSalesConfiguration(string LicenseNumber) {
            return base.Channel.GetSalesConfiguration(LicenseNumber);
        }
        
        public bool SaveSalesConfiguration(string salesConfiguration) {
            return base.Channel.SaveSalesConfiguration(salesConfiguration);
        }
        
        public bool SaveInstallerProfile(Cal2.ServiceRef.DongleServiceReference.ACalInstallerParameter parameter) {
            return base.Channel.SaveInstallerProfile(parameter);
        }
        
        public string GetApplicationDataPath() {
            return base.Channel.GetApplicationDataPath();
        }
    }
}
