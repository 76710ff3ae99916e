using System;
using System.Collections.Generic;

namespace ACalMobileServer.Model
{
    /// <summary>
    /// The API service's state as its GetServerStatus answers it (the service's own ServerStatus,
    /// read back as plain values).
    /// </summary>
    public class ServerStatus
    {
        public bool LocalMqttConnected { get; set; }

        public bool CloudMqttConnected { get; set; }

        public DateTime LocalMqttChangeTime { get; set; }

        public DateTime CloudMqttChangeTime { get; set; }

        /// <summary>
        /// The mobile terminals online now.
        /// </summary>
        public List<string> OnlineAppIds { get; set; }

        public string Version { get; set; }
    }
}
