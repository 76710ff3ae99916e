using System.Runtime.Serialization;

namespace ACalAPIService.DataContracts.References
{
    /// <summary>
    /// Sets an app's enabled state. State is a plain int with no range check.
    /// </summary>
    [DataContract]
    public class UpdateAppEnabled
    {
        [DataMember]
        public string ID { get; set; }

        [DataMember]
        public string ProductKey { get; set; }

        [DataMember]
        public int State { get; set; }
    }
}
