using Newtonsoft.Json;

namespace BroadcastLibrary
{
    /// <summary>
    /// A core service's answer to a search broadcast: the computer it runs on and the address
    /// its clients connect to, as JSON.
    /// </summary>
    public class BroadcastMessage
    {
        /// <summary>
        /// MAC address of the service's computer (tells the answering computers apart).
        /// </summary>
        public string PCMacAddress { get; set; }

        /// <summary>
        /// Name of the service's computer.
        /// </summary>
        public string PCName { get; set; }

        /// <summary>
        /// Name of the service, as it is shown in the list.
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// Address of the service, e.g. "http://192.168.1.5:8500".
        /// </summary>
        public string ServerAddress { get; set; }

        /// <summary>
        /// Set by the receiver when the service runs on its own computer.
        /// </summary>
        [JsonIgnore]
        public bool IsLocal { get; set; }

        /// <summary>
        /// The message the JSON text describes; null for an empty text.
        /// </summary>
        public static BroadcastMessage GetBroadcastMessageFromJson(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            return JsonConvert.DeserializeObject<BroadcastMessage>(json);
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
