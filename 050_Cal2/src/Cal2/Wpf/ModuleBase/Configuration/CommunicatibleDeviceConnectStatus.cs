/*
 * Provides a fixed set of six device connection states as shared instances, each with an ID, a
 * display name and a language resource key. The static constructor builds all six through a
 * private constructor, so no other instances can be made. The constructor replaces the English
 * name with localized text when LanguageHelper returns any. GetData lists the states in ID order
 * and Parse looks one up by ID. Equality is by reference, so two values are equal only when they
 * are the same shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    /// <summary>
    /// U版设备通讯状态
    /// </summary>
    [Serializable]
    public class CommunicatibleDeviceConnectStatus
    {
        /// <summary>
        /// The IDs are 10 to 60 in steps of 10, in the order listed in the static constructor;
        /// Parse matches on this value.
        /// </summary>
        private Int32 _ID;
        private static readonly CommunicatibleDeviceConnectStatus _OnConnection;
        private static readonly CommunicatibleDeviceConnectStatus _Connected;
        private static readonly CommunicatibleDeviceConnectStatus _ConnectionFailed;
        private static readonly CommunicatibleDeviceConnectStatus _Disconnect;
        private static readonly CommunicatibleDeviceConnectStatus _NotConfigured;
        private static readonly CommunicatibleDeviceConnectStatus _NotSupportingAutoCommunication;
        /// <summary>
        /// Runs once before first use, so the Name of each status keeps whatever text
        /// LanguageHelper returned at that moment.
        /// </summary>
        static CommunicatibleDeviceConnectStatus()
        {
            _OnConnection = new CommunicatibleDeviceConnectStatus(10, "OnConnection","LANG_DOMAIN_DUTCONNECTSTATUS_ONCONNECTION");
            _Connected = new CommunicatibleDeviceConnectStatus(20, "Connected", "LANG_DOMAIN_DUTCONNECTSTATUS_CONNECTED");
            _ConnectionFailed = new CommunicatibleDeviceConnectStatus(30, "ConnectionFailed", "LANG_DOMAIN_DUTCONNECTSTATUS_CONNECTIONFAILED");
            _Disconnect = new CommunicatibleDeviceConnectStatus(40, "Disconnect", "LANG_DOMAIN_DUTCONNECTSTATUS_DISCONNECT");
            _NotConfigured = new CommunicatibleDeviceConnectStatus(50, "NotConfigured", "LANG_DOMAIN_DUTCONNECTSTATUS_NOTCONFIGURED");
            _NotSupportingAutoCommunication = new CommunicatibleDeviceConnectStatus(60, "NotSupportingAutoCommunication", "LANG_DOMAIN_DUTCONNECTSTATUS_NOTSUPPORTINGAUTOCOMMUNICATION");
        }

        /// <summary>
        /// The language resource key that the constructor and ToString pass to
        /// LanguageHelper.GetString.
        /// </summary>
        String _xKey = "";

        private String _Name = "";
        private CommunicatibleDeviceConnectStatus(Int32 id, String name, String key)
        {
            _ID = id;
            _Name = name;
            _xKey = key;

            // A null or empty lookup result leaves the English name passed in, so an unknown key
            // still shows readable text.
            String localString = LanguageHelper.Instance.GetString(_xKey);
            if (!String.IsNullOrEmpty(localString))
            {
                _Name = localString;
            }
        }

        /// <summary>
        /// Builds a new list on every call, so callers may change the list freely; the items in it
        /// are still the shared instances.
        /// </summary>
        public static List<CommunicatibleDeviceConnectStatus> GetData()
        {
            List<CommunicatibleDeviceConnectStatus> list = new List<CommunicatibleDeviceConnectStatus>
            {
                OnConnection, Connected, ConnectionFailed, Disconnect,
                NotConfigured,NotSupportingAutoCommunication
            };

            return list;
        }

        public Int32 ID
        {
            get { return _ID; }
            // Each status is a single shared instance, so assigning ID here changes it for every
            // holder, and Parse then matches the new value.
            set { _ID = value; }
        }

        public String xKey
        {
            get { return _xKey; }
            set { _xKey = value; }
        }

        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        #region 状态
        /// <summary>
        /// 连接中
        /// </summary>
        public static CommunicatibleDeviceConnectStatus OnConnection
        {
            get { return _OnConnection; }
        }
        /// <summary>
        /// 已连接
        /// </summary>
        public static CommunicatibleDeviceConnectStatus Connected
        {
            get { return _Connected; }
        }
        /// <summary>
        /// 连接失败
        /// </summary>
        public static CommunicatibleDeviceConnectStatus ConnectionFailed
        {
            get { return _ConnectionFailed; }
        }
        /// <summary>
        /// 已断开连接
        /// </summary>
        public static CommunicatibleDeviceConnectStatus Disconnect
        {
            get { return _Disconnect; }
        }
        /// <summary>
        /// 未配置
        /// </summary>
        public static CommunicatibleDeviceConnectStatus NotConfigured
        {
            get { return _NotConfigured; }
        }
        /// <summary>
        /// 本机型暂不支持自动通讯功能
        /// </summary>
        public static CommunicatibleDeviceConnectStatus NotSupportingAutoCommunication
        {
            get { return _NotSupportingAutoCommunication; }
        }
        #endregion
        /// <summary>
        /// Looks the key up again on each call instead of using the text stored at construction,
        /// and falls back to Name when the lookup is null or empty.
        /// </summary>
        public override string ToString()
        {
            String localString = LanguageHelper.Instance.GetString(xKey);
            if (String.IsNullOrEmpty(localString))
                return Name;
            else
                return localString;
        }

        /// <summary>
        /// This class defines no == operator, so == here compares references: only the same shared
        /// instance is equal, even if another object had the same ID.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CommunicatibleDeviceConnectStatus)
            {
                CommunicatibleDeviceConnectStatus objInstance = (CommunicatibleDeviceConnectStatus)obj;
                return (objInstance == this);
            }
            return false;
        }

        /// <summary>
        /// The base hash is reference based, which matches the reference equality used by Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Linear search over the six states. Parse(30) returns ConnectionFailed, while Parse(35)
        /// or Parse(0) matches nothing and returns null, so callers must handle null.
        /// </summary>
        public static CommunicatibleDeviceConnectStatus Parse(Int32 id)
        {
            IEnumerable<CommunicatibleDeviceConnectStatus> q = from c in GetData()
                                              where c.ID == id
                                              select c;

            if (q == null) return null;

            CommunicatibleDeviceConnectStatus[] items = q.ToArray();

            // Only the first match is used; IDs are distinct unless a caller reassigns one.
            return items.Length == 0 ? null : items[0];
        }
    }
}
