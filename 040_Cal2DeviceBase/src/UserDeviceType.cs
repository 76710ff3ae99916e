/*
 * Defines a closed set of device types as shared static instances, each carrying a numeric ID, a
 * resource key, a display name and a type-and-assembly string. The static constructor builds the
 * instances once, and the lists and Parse lookups hand out those same objects, so identity
 * comparison is enough for Equals. Display names come from LanguageHelper both when an instance is
 * built and again in ToString, with the built-in name as fallback. IsChecked is per instance, and
 * because instances are shared, setting it through one reference changes it for every holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Core.Interfaces;

namespace Cal2.Device.Base
{
    [Serializable]
    public class UserDeviceType : ICheckedObject
    {
        private static readonly UserDeviceType _Unknown;
        private static UserDeviceType _DigitalPressureGauge;
        private int _ID;
        private string _ResxKey = "";
        private string _Name = "";
        private string _AssemblyInfo = "";
        private bool _IsChecked;



        #region 定义不同设备类型

        public static UserDeviceType Unknown
        {
            get
            {
                return _Unknown;
            }
        }

        public static UserDeviceType DigitalPressureGauge
        {
            get
            {
                return _DigitalPressureGauge;
            }
        }

        #endregion
        /// <summary>
        /// Runs before any static member is used, so Unknown and DigitalPressureGauge are set
        /// before GetAllModes or Parse read them.
        /// </summary>
        static UserDeviceType()
        {
            _Unknown = new UserDeviceType(0, "Unknown", "LANG_DEVICE_USERDEVICETYPE_UNKNOWN", "");
            _DigitalPressureGauge = new UserDeviceType(4000, "Digital Pressure Gauge", "LANG_DEVICE_USERDEVICETYPE_DIGITALPRESSUREGAUGE", " Cal2.Device.XPressureGauge.XPressureGauge, Cal2.Device.XPressureGauge");

        }

        private UserDeviceType(int id, string name, string key, string assembly)
        {
            _ID = id;
            _Name = name;
            _ResxKey = key;
            _AssemblyInfo = assembly;

            // A non-empty localized string replaces the name passed in; an empty or null result
            // keeps that name.
            string langStr2 = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(_ResxKey);
            if (!string.IsNullOrEmpty(langStr2))
            {
                _Name = langStr2;
            }
            _IsChecked = false;


        }


        #region  列出仪表会用到的所有设备类型
        //所有的设备类型
        public static List<UserDeviceType> GetAllModes()
        {
            // A new list is built on each call, so callers may change the list without touching
            // the set, but its elements are the shared instances.
            var allmodes = new List<UserDeviceType>()
            {
                Unknown,
                DigitalPressureGauge
            };
            return allmodes;
        }
        //所有可用的设备类型
        public static List<UserDeviceType> GetAvailableModes()
        {
            // Same as GetAllModes but without Unknown.
            var allmodes = new List<UserDeviceType>()
            {
                DigitalPressureGauge
            };
            return allmodes;
        }

        #endregion

        #region override working

        //! 显示名称，一定要使用多语言
        public override string ToString()
        {
            string langStr = Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(langStr))
                return Name;
            else
                return langStr;
        }

        public override bool Equals(object obj)
        {
            if (obj is UserDeviceType)
            {
                var tmp = (UserDeviceType)obj;
                // This class has no == overload, so this is reference equality, which agrees with
                // the object-based GetHashCode below.
                return tmp == this;
            }
            return false;
        }

        public bool IsEquals(string value)
        {
            // Both sides are upper-cased, so "unknown" matches a Name of "Unknown"; a null value
            // throws here. The comparison uses Name, which may already hold the localized text
            // rather than the built-in name.
            string v = value.ToUpper();
            return v == Name.ToUpper();
        }

        public bool IsEquals(int value)
        {
            return value == ID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region assistant function

        /// <summary>
        /// 按ID查找设备类型
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>如果不存在返回null</returns>
        public static UserDeviceType Parse(int id)
        {
            // Linear search over GetAllModes; the first match wins, and an ID outside the set,
            // such as 1, gives null.
            var src = from c in GetAllModes() where c.ID == id select c;
            if (src == null) return null;

            var itr = src.ToArray();
            return itr.Length == 0 ? null : itr[0];
        }

        public static UserDeviceType Parse(string assembly)
        {
            // Matches by exact string equality, so the argument must include the leading space
            // stored for DigitalPressureGauge to find it.
            var src = from c in GetAllModes() where c.AssemblyInfo == assembly select c;
            if (src == null) return null;

            var itr = src.ToArray();
            return itr.Length == 0 ? null : itr[0];
        }

        #endregion

        #region 自定义成员变量

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string xKey
        {
            get { return _ResxKey; }
            set { _ResxKey = value; }
        }



        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string AssemblyInfo
        {
            get { return _AssemblyInfo; }
            set
            {
                _AssemblyInfo = value;
            }
        }

        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                _IsChecked = value;
            }
        }
        #endregion
    }
}
