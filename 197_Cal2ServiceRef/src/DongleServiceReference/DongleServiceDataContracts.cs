namespace Cal2.ServiceRef.DongleServiceReference
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base of the installer parameter as the dongle service sends it: keeps members it does not
    /// know and tells listeners about changed properties.
    /// </summary>
    [DataContract(Name = "GlobalizedObject", Namespace = "http://schemas.datacontract.org/2004/07/Cal2.Dongles.Client.Interfaces")]
    [Serializable]
    public class GlobalizedObject : IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;

        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// How an installation without a full licence is limited.
    /// </summary>
    [DataContract(Name = "EvaluationVersionTypeOfACalInstaller", Namespace = "http://schemas.datacontract.org/2004/07/Cal2.Dongles.Client.Interfaces")]
    public enum EvaluationVersionTypeOfACalInstaller
    {
        [EnumMember]
        TrialVersion = 0,

        [EnumMember]
        Unlimited = 1,
    }

    /// <summary>
    /// A client's session as the dongle service keeps it.
    /// </summary>
    [DataContract(Name = "ClientSession", Namespace = "http://schemas.datacontract.org/2004/07/Cal2.Dongles.Client.Interfaces")]
    public class ClientSession
    {
        [DataMember]
        public string ComputerName { get; set; }

        [DataMember]
        public string IPAddress { get; set; }

        [DataMember]
        public string MacAddress { get; set; }

        [DataMember]
        public DateTime LoginDate { get; set; }

        [DataMember]
        public string ClientID { get; set; }

        [DataMember]
        public string LoginUserName { get; set; }

        [DataMember]
        public string SessionID { get; set; }

        [DataMember]
        public string LicenseNumber { get; set; }
    }

    /// <summary>
    /// The answer to a dongle check: the status and the licence and trial files.
    /// </summary>
    [DataContract(Name = "CheckDongleResponse", Namespace = "http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public class CheckDongleResponse
    {
        [DataMember]
        public CoreServiceResponseStatus Status { get; set; }

        [DataMember]
        public string HardwareID { get; set; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public string FactoryProfile { get; set; }

        [DataMember]
        public string TrialData { get; set; }

        [DataMember]
        public string SoftModules { get; set; }
    }

    /// <summary>
    /// The answer to a session update or logout.
    /// </summary>
    [DataContract(Name = "UpdateSessionResponse", Namespace = "http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public class UpdateSessionResponse
    {
        [DataMember]
        public CoreServiceResponseStatus Status { get; set; }
    }

    /// <summary>
    /// The installer parameters, as the XML text of an ACalInstallerParameter.
    /// </summary>
    [DataContract(Name = "InstallerProfileResponse", Namespace = "http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public class InstallerProfileResponse
    {
        [DataMember]
        public CoreServiceResponseStatus Status { get; set; }

        [DataMember]
        public string InstallerProfileFile { get; set; }
    }

    /// <summary>
    /// The sales configuration of a licence, as the text it was saved in.
    /// </summary>
    [DataContract(Name = "SalesConfigurationResponse", Namespace = "http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public class SalesConfigurationResponse
    {
        [DataMember]
        public CoreServiceResponseStatus Status { get; set; }

        [DataMember]
        public string SalesConfiguration { get; set; }
    }

    /// <summary>
    /// The hosted (SaaS) settings of the server.
    /// </summary>
    [DataContract(Name = "SaaSConfig", Namespace = "http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public class SaaSConfig
    {
        [DataMember]
        public bool Enable { get; set; }

        [DataMember]
        public string LatestClientVersion { get; set; }

        [DataMember]
        public string ClientDownloadUrl { get; set; }
    }

    [DataContract(Name = "SaaSConfigResponse", Namespace = "http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public class SaaSConfigResponse
    {
        [DataMember]
        public CoreServiceResponseStatus Status { get; set; }

        [DataMember]
        public SaaSConfig Config { get; set; }
    }

    /// <summary>
    /// One hosted tenant: its licence and its database account.
    /// </summary>
    [DataContract(Name = "TenantConfig", Namespace = "http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public class TenantConfig
    {
        [DataMember]
        public string LicenseNumber { get; set; }

        [DataMember]
        public string LicenseName { get; set; }

        [DataMember]
        public string DbName { get; set; }

        [DataMember]
        public string DbAccount { get; set; }

        [DataMember]
        public string DbPassword { get; set; }
    }

    [DataContract(Name = "Tenant", Namespace = "http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public class Tenant
    {
        [DataMember]
        public TenantConfig Config { get; set; }

        /// <summary>
        /// The tenant's licence profile: Base64 text of the bytes of a LicenseInfo block.
        /// </summary>
        [DataMember]
        public string LicenseInfo { get; set; }
    }

    [DataContract(Name = "TenantResponse", Namespace = "http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public class TenantResponse
    {
        [DataMember]
        public CoreServiceResponseStatus Status { get; set; }

        [DataMember]
        public Tenant[] Tenants { get; set; }
    }
}
