/*
 * Pairs a Wi-Fi network name with its connection state and renders the two as one display string.
 */
using System;

namespace Selbera.Comm.Data.MPC
{
    /// <summary>
    /// WIFI名称及连接状态
    /// </summary>
    [Serializable]
    public struct WifiNameAndConnector
    {
        public WifiNameAndConnector(string name, WIFIConnector wificonnector)
        {
            _WifiName = name;
            _wifiConnector = wificonnector;
        }

        private string _WifiName;
        /// <summary>
        /// WIFI名称
        /// </summary>
        public string WifiName
        {
            get { return _WifiName; }
            set { _WifiName = value; }
        }

        private WIFIConnector _wifiConnector;
        /// <summary>
        /// WIFI连接状态
        /// </summary>
        public WIFIConnector WifiConnector
        {
            get { return _wifiConnector; }
            set { _wifiConnector = value; }
        }


        public static WifiNameAndConnector Empty
        {
            // The name is string.Empty rather than null; ToString treats the two the same way.
            get { return new WifiNameAndConnector(string.Empty, WIFIConnector.Unknow); }
        }

        public override string ToString()
        {
            // A null or empty name prints as "?? " followed by the state, so a default-constructed
            // value still formats; otherwise the name and state are joined by a colon.
            if (String.IsNullOrEmpty(_WifiName))
                return "?? " + _wifiConnector.ToString();
            else
                return _WifiName + ":" + _wifiConnector.ToString();
        }
    }
}
