namespace Cal2.ServiceRef.DongleServiceReference {


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WelteNixwareVersion", Namespace="http://schemas.datacontract.org/2004/07/Cal2.Dongles.Client.Interfaces")]
    public enum WelteNixwareVersion {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ACalNetwork = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ACalProfessional = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ACalStandard = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ACalOfflineNetwork = 99,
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
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeleteFILE_NOFOUND_PATH = 22001,
        
        /// <summary>Accepted, with a warning that the local data is old (the login, 177, names it); the next free value.</summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WarningOldLocalData = 22002,
        
        /// <summary>Accepted as the demo's first run (the login, 177, names it); the next free value.</summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DemoFirst = 22003,
    }
}
