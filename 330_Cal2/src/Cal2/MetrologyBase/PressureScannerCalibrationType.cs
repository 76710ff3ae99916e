/*
 * Defines the calibration types for a pressure scanner as struct values made once in the static
 * constructor: unknown (ID 0), zero (ID 1), full span (ID 2) and multi point (ID 3), each with a
 * type name and localized display text. Three list methods offer different subsets, and none of
 * them includes the unknown value. Equality through == and != goes by ID only, and ToString
 * returns the description. The file also declares two plain holders, a relay switch setting and a
 * solenoid valve port, made only of auto-properties.
 */
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 压力扫描阀压力校准类型
    /// </summary>
    public struct PressureScannerCalibrationType
    {
        private int _ID;
        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get
            {
                return _ID;
            }

            // The setter is public, so editing the ID on a copy changes which predefined value it
            // equals. The statics are not affected, because each read of them returns a copy.
            set
            {
                _ID = value;
            }
        }

        private string _TypeName;
        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get
            {
                return _TypeName;
            }

            set
            {
                _TypeName = value;
            }
        }

        private string _Description;
        /// <summary>
        /// 描述/显示名称
        /// </summary>
        public string Description
        {
            get
            {
                // A null description, as in default(PressureScannerCalibrationType), is filled
                // from Unknow on first read and stored in this copy.
                if (_Description == null)
                    _Description = Unknow.Description;
                return _Description;
            }

            set
            {
                _Description = value;
            }
        }

        private static PressureScannerCalibrationType _Unknow;
        /// <summary>
        /// 未知
        /// </summary>
        public static PressureScannerCalibrationType Unknow
        {
            get
            {
                return _Unknow;
            }
        }

        private static PressureScannerCalibrationType _Zero;
        /// <summary>
        /// 零点校正
        /// </summary>
        public static PressureScannerCalibrationType Zero
        {
            get
            {
                return _Zero;
            }
        }

        private static PressureScannerCalibrationType _FullSpan;
        /// <summary>
        /// 全量程校正
        /// </summary>
        public static PressureScannerCalibrationType FullSpan
        {
            get
            {
                return _FullSpan;
            }
        }

        private static PressureScannerCalibrationType _MultiPoint;
        /// <summary>
        /// 多点校正
        /// </summary>
        public static PressureScannerCalibrationType MultiPoint
        {
            get
            {
                return _MultiPoint;
            }
        }
        
        static PressureScannerCalibrationType()
        {
            _Unknow = new PressureScannerCalibrationType(0, "_Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            // Descriptions come from LanguageHelper once, at type initialization. The type names
            // ZeroCal, FullSpanCal and MultiPointCal are fixed strings.
            _Zero = new PressureScannerCalibrationType(1, "ZeroCal", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENTTYPE_ZEROPOINT"));
            _FullSpan = new PressureScannerCalibrationType(2, "FullSpanCal", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENTTYPE_FULLPOINT"));
            _MultiPoint = new PressureScannerCalibrationType(3, "MultiPointCal", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SCANNERADJUSTMENTTYPE_MULTIPOINT"));
        }

        private PressureScannerCalibrationType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Description = desc;
        }

        /// <summary>
        /// Each list method builds a new list on every call. The FullSpan property returns its
        /// field, so mixing property and field reads gives the same values. This method returns
        /// zero, full span and multi point, in that order.
        /// </summary>
        public static List<PressureScannerCalibrationType> GetAllTypeItems()
        {
            return new List<PressureScannerCalibrationType>() 
            { 
                _Zero, FullSpan, _MultiPoint
            };
        }
        /// <summary>
        /// The absolute-pressure choices leave out zero calibration, offering only full span and
        /// multi point.
        /// </summary>
        public static List<PressureScannerCalibrationType> GetAbsolutePressureCalTypeItems()
        {
            return new List<PressureScannerCalibrationType>() 
            { 
                FullSpan, _MultiPoint
            };
        }
        /// <summary>
        /// Offers only zero and full span; multi point is not included.
        /// </summary>
        public static List<PressureScannerCalibrationType> GetZeroAndFullSpanCalTypeItems()
        {
            return new List<PressureScannerCalibrationType>() 
            { 
                _Zero, FullSpan
            };
        }
        
        public override string ToString()
        {
            return Description;
        }
        #region 重写运算符
        /// <summary>
        /// IDs decide equality, so a copy with an edited type name or description still compares
        /// equal.
        /// </summary>
        public static bool operator ==(PressureScannerCalibrationType t1, PressureScannerCalibrationType t2)
        {
            if (t1 != null && t2 != null)
                return t1.ID == t2.ID;
            else if (t1 == null && t2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(PressureScannerCalibrationType t1, PressureScannerCalibrationType t2)
        {
            if (t1 != null && t2 != null)
                return !(t1.ID == t2.ID);
            else if (t1 == null && t2 == null)
                return false;
            else
                return true;
        }
        /// <summary>
        /// The value-type default is kept here, which compares ID, type name and description
        /// together.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
    /// <summary>
    /// 继电器开关配置
    /// </summary>
    public class SwitchConfig
    {
        /// <summary>
        /// 开关类型
        /// </summary>
        public SwitSubtype SwitchType { get; set; }
        /// <summary>
        /// 板卡号
        /// </summary>
        public int BoardNum { get; set; }
        /// <summary>
        /// 通道号
        /// </summary>
        public int ChannelNum { get; set; }
    }

    /// <summary>
    /// 电磁阀接口
    /// </summary>
    public class SolenoidValvePort
    {
        /// <summary>
        /// id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
