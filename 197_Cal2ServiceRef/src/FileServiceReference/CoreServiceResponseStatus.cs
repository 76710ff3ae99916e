namespace Cal2.ServiceRef.FileServiceReference {
    using System.Xml.Serialization;
    
    
    // -----------------------------------------------------------------
    /// <summary>
    /// Defines the CoreServiceResponseStatus.
    /// </summary>
    // -----------------------------------------------------------------
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/ACalCoreServiceLib")]
    public enum CoreServiceResponseStatus {
        
        OK,
        
        UNKNOWN_ERROR,
        
        INVALID_CLIENTID,
        
        NOFOUND_DONGLE,
        
        OPEN_DONGLE_FAILED,
        
        DONGLE_DATA_DAMAGEORLOSE,
        
        OVER_BUYPOINTS,
        
        TRIAL_OVERDUE_TIMES,
        
        TRIAL_OVERDUE_DAYS_ABNORMAL,
        
        TRIAL_OVERDUE_DAYS_NORMAL,
        
        DONGLE_WRITE_FAILED,
        
        INIT_DONGLE_FAILED,
        
        UPLOADFILE_DATASTREAM_READFAILED,
        
        UPLOADFILE_DATASTREAM_WRITEFAILED,
        
        DOWNLOADFILE_NOFOUND_FILE,
        
        // -----------------------------------------------------------------
        /// <summary>
        /// Defines the DeleteFILE_NOFOUND_PATH
        /// </summary>
        // -----------------------------------------------------------------
        DeleteFILE_NOFOUND_PATH,
    }
}
