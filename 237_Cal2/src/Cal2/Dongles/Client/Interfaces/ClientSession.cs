/*
 * A data-contract type describing one client's login session, including machine identity, user,
 * session ID and license number.
 */
namespace Cal2.Dongles.Client.Interfaces
{
    using System;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Net;

    /// <summary>
    /// Only members marked DataMember take part in data-contract (for example JSON) serialization.
    /// </summary>
    [DataContract]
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
}
