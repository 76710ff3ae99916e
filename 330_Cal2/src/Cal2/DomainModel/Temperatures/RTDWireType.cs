/*
 * Models RTD lead-wire configurations as fixed values. Each carries an ID, a wire count (Value)
 * and three localized labels: a wire name, an RTD name and a test-wire name. The static
 * constructor creates Unknow, Wire2, Wire2To4, Wire3 and Wire4 once. GetRTDWireTypes offers the
 * three plain configurations, GetAllRTDWireTypes adds Wire2To4, and Parse searches the full list
 * so a stored 15 still resolves. Equality and hashing use ID only, and GetWireTypeValue derives
 * the wire count from the ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// RTD引线类型
    /// </summary>
    [Serializable]
    public struct RTDWireType
    {
        private byte _ID;
        /// <summary>
        /// 唯一标志
        /// </summary>
        public byte ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Number of wires: 2, 3 or 4 for the predefined values, with Wire2To4 also carrying 4, and
        /// 0 for Unknow.
        /// </summary>
        private byte _Value;
        /// <summary>
        /// 数值
        /// </summary>
        public byte Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private string _WireName;
        /// <summary>
        /// 引线名称
        /// </summary>
        public string WireName
        {
            get { return _WireName; }
            set { _WireName = value; }
        }

        private string _RTDName;
        /// <summary>
        /// RTD名称
        /// </summary>
        public string RTDName
        {
            get
            {
                // A value whose RTD name was never set, such as default(RTDWireType) from a failed
                // Parse, falls back to Unknow's RTD name instead of returning null.
                if (_RTDName == null)
                    _RTDName = Unknow.RTDName;
                return _RTDName;
            }
            set { _RTDName = value; }
        }

        private string _TestWireName;
        /// <summary>
        /// 测试线名称
        /// </summary>
        public string TestWireName
        {
            get { return _TestWireName; }
            set { _TestWireName = value; }
        }

        private static RTDWireType _Unknow;
        /// <summary>
        /// 未知
        /// </summary>
        public static RTDWireType Unknow
        {
            get { return _Unknow; }
        }

        private static RTDWireType _Wire2;
        /// <summary>
        /// 二线制
        /// </summary>
        public static RTDWireType Wire2
        {
            get { return _Wire2; }
        }

        private static RTDWireType _Wire3;
        /// <summary>
        /// 三线制
        /// </summary>
        public static RTDWireType Wire3
        {
            get { return _Wire3; }
        }

        private static RTDWireType _Wire4;
        /// <summary>
        /// 四线制
        /// </summary>
        public static RTDWireType Wire4
        {
            get { return _Wire4; }
        }

        private static RTDWireType _Wire2To4;
        /// <summary>
        /// 二线制转四线制
        /// </summary>
        public static RTDWireType Wire2To4
        {
            get { return _Wire2To4; }
        }

        static RTDWireType()
        {
            _Unknow = new RTDWireType(0, 0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"), LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"), LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _Wire2 = new RTDWireType(10, 2, LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE2"), LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_RDZ2"), LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE2"));
            // Wire2To4 reuses Wire2's wire and RTD names and differs only in ID 15, Value 4 and
            // its own test-wire name. ToString therefore shows the same text as Wire2, while ==
            // still tells them apart.
            _Wire2To4 = new RTDWireType(15, 4, LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE2"), LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_RDZ2"), LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE2TO4"));
            _Wire3 = new RTDWireType(20, 3, LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE3"), LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_RDZ3"), LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE3"));
            _Wire4 = new RTDWireType(30, 4, LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE4"), LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_RDZ4"), LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDTYPE_WIRE4"));
        }

        /// <summary>
        /// Arguments map in order to ID, Value, WireName, RTDName and TestWireName.
        /// </summary>
        private RTDWireType(byte id, byte value, string wireName, string rdzName, string testWireNanme)
        {
            _ID = id;
            _Value = value;
            _WireName = wireName;
            _RTDName = rdzName;
            _TestWireName = testWireNanme;
        }

        /// <summary>
        /// 获取所有的RTD引线类型
        /// </summary>
        public static List<RTDWireType> GetRTDWireTypes()
        {
            // Wire2To4 and Unknow are omitted here; GetAllRTDWireTypes is the list that includes
            // Wire2To4.
            List<RTDWireType> retval = new List<RTDWireType>();
            retval.Add(Wire2);
            retval.Add(Wire3);
            retval.Add(Wire4);
            return retval;
        }

        public static List<RTDWireType> GetAllRTDWireTypes()
        {
            List<RTDWireType> retval = new List<RTDWireType>();
            retval.Add(Wire2);
            retval.Add(Wire3);
            retval.Add(Wire4);
            retval.Add(Wire2To4);
            return retval;
        }
        /// <summary>
        /// 字符串描述
        /// </summary>
        public override string ToString()
        {
            return WireName;
        }
        /// <summary>
        /// 相等运算符
        /// </summary>
        public static bool operator ==(RTDWireType p1, RTDWireType p2)
        {
            return (p1.ID == p2.ID);
        }
        /// <summary>
        /// 不等运算符
        /// </summary>
        public static bool operator !=(RTDWireType p1, RTDWireType p2)
        {
            return !(p1.ID == p2.ID);
        }

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing throws for null or for an object of another type; the catch converts
                // that to false.
                RTDWireType temp = (RTDWireType)obj;
                return (this.ID == temp.ID);
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return this.ID;
        }
        /// <summary>
        /// 根据标志解析类型；
        /// 如果无法解析，则返回默认值
        /// </summary>
        /// <param name="id">待解析的标志</param>
        public static RTDWireType Parse(byte id)
        {
            List<RTDWireType> types = GetAllRTDWireTypes();
            // Searching the full list lets ID 15 resolve to Wire2To4. Any other unmatched ID
            // returns default(RTDWireType), whose ID is 0, so IsUnknown is true.
            return types.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// 判断是否是未知类型
        /// </summary>
        public bool IsUnknown()
        {
            return this == RTDWireType.Unknow;
        }
        /// <summary>
        /// Derives the wire count from the ID rather than reading Value, so a value whose Value was
        /// reassigned still reports by its ID. IDs 10 and 20 give 2 and 3, IDs 30 and 15 both give
        /// 4, and anything else, including Unknow, gives 0.
        /// </summary>
        public byte GetWireTypeValue()
        {
            if (this.ID == Wire2.ID)
            {
                return 2;
            }
            else if (this.ID == Wire3.ID)
            {
                return 3;
            }
            else if (this.ID == Wire4.ID || this.ID == Wire2To4.ID)
            {
                return 4;
            }
            else
            {
                return 0;
            }
        }
    }
}
