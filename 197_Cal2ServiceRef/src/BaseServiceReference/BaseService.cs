namespace Cal2.ServiceRef.BaseServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DbConnectionStringResponse", Namespace="http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public class DbConnectionStringResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DatabaseField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Cal2.ServiceRef.BaseServiceReference.DatabaseSystemType DbSystemTypeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PasswordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PortField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ServerField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Cal2.ServiceRef.BaseServiceReference.CoreServiceResponseStatus StatusField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UserIDField;
        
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
        public string Database {
            get {
                return this.DatabaseField;
            }
            set {
                if ((object.ReferenceEquals(this.DatabaseField, value) != true)) {
                    this.DatabaseField = value;
                    this.RaisePropertyChanged("Database");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Cal2.ServiceRef.BaseServiceReference.DatabaseSystemType DbSystemType {
            get {
                return this.DbSystemTypeField;
            }
            set {
                if ((this.DbSystemTypeField.Equals(value) != true)) {
                    this.DbSystemTypeField = value;
                    this.RaisePropertyChanged("DbSystemType");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Password {
            get {
                return this.PasswordField;
            }
            set {
                if ((object.ReferenceEquals(this.PasswordField, value) != true)) {
                    this.PasswordField = value;
                    this.RaisePropertyChanged("Password");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Port {
            get {
                return this.PortField;
            }
            set {
                if ((object.ReferenceEquals(this.PortField, value) != true)) {
                    this.PortField = value;
                    this.RaisePropertyChanged("Port");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Server {
            get {
                return this.ServerField;
            }
            set {
                if ((object.ReferenceEquals(this.ServerField, value) != true)) {
                    this.ServerField = value;
                    this.RaisePropertyChanged("Server");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Cal2.ServiceRef.BaseServiceReference.CoreServiceResponseStatus Status {
            get {
                return this.StatusField;
            }
            set {
                if ((this.StatusField.Equals(value) != true)) {
                    this.StatusField = value;
                    this.RaisePropertyChanged("Status");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserID {
            get {
                return this.UserIDField;
            }
            set {
                if ((object.ReferenceEquals(this.UserIDField, value) != true)) {
                    this.UserIDField = value;
                    this.RaisePropertyChanged("UserID");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CoreServiceResponseStatus", Namespace="http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public enum CoreServiceResponseStatus {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OK = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UNKNOWN_ERROR = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INVALID_CLIENTID = 10000,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NOFOUND_DONGLE = 10001,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OPEN_DONGLE_FAILED = 10002,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DONGLE_DATA_DAMAGEORLOSE = 10003,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OVER_BUYPOINTS = 10004,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TRIAL_OVERDUE_TIMES = 10005,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TRIAL_OVERDUE_DAYS_ABNORMAL = 10006,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TRIAL_OVERDUE_DAYS_NORMAL = 10007,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DONGLE_WRITE_FAILED = 10008,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INIT_DONGLE_FAILED = 10009,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UPLOADFILE_DATASTREAM_READFAILED = 20001,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UPLOADFILE_DATASTREAM_WRITEFAILED = 20002,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DOWNLOADFILE_NOFOUND_FILE = 21001,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DatabaseSystemType", Namespace="http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public enum DatabaseSystemType : byte {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 255,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MSSQLServer = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MySQL = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Oracle = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DaMeng = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="BaseServiceReference.IBaseService")]
    public interface IBaseService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBaseService/GetServerDateTime", ReplyAction="http://tempuri.org/IBaseService/GetServerDateTimeResponse")]
        System.DateTime GetServerDateTime();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBaseService/GetDbConnectionString", ReplyAction="http://tempuri.org/IBaseService/GetDbConnectionStringResponse")]
        Cal2.ServiceRef.BaseServiceReference.DbConnectionStringResponse GetDbConnectionString(string sessionID);
    }
}
