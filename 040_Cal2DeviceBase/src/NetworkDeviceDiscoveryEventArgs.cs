using System;

namespace Cal2.Device.Base
{
     /// <summary>
     /// Both discovery replies and the completed or cancelled notices use this type; the notices
     /// carry empty IP and response.
     /// </summary>
     public class NetworkDeviceDiscoveryEventArgs : EventArgs
    {
        /// <summary>
        /// 设备搜索的IP地址
        /// </summary>
        public string IPAddress { get; set; }
        /// <summary>
        /// 设备回复的内容
        /// </summary>
        public string Response { get; set; }

        /// <summary>
        /// 设备搜索任务是否完成 true表示任务完成
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// 设备搜索是否被撤销 true表示任务被撤销
        /// </summary>
        public bool IsCanceled { get; set; }

        public NetworkDeviceDiscoveryEventArgs(string ipaddr, string response)
        {
            this.IPAddress = ipaddr;
            this.Response = response;
        }

    }
}
