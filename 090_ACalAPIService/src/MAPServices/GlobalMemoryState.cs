/*
 * Process-wide shared state for the MAP services: the version segment used in topics, the list of
 * known apps, and the local and cloud MQTT contexts.
 */
using Cal2.DomainModel;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ACalAPIService.MAPServices
{
    public static class GlobalMemoryState
    {
        public static string Version = "v1";
        static GlobalMemoryState()
        {

            AppInfo = new List<MapAppClientInfo>();
        }
        public static List<MapAppClientInfo> AppInfo { get; set; }
        public static MqttContext LocatMqttContexts { get; set; }
        public static MqttContext CloudMqttContexts { get; set; }
    }
}
