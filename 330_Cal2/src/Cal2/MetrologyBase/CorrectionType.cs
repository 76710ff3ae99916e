/*
 * Names the physical quantity a correction applies to, as struct values keyed by an integer ID.
 * Each value has a localized type name read from LanguageHelper when the type is first
 * initialized. Equality, hashing and Parse all work on ID alone, and IsAC and IsElectric group the
 * IDs into alternating-current and electrical kinds. GetAllTypes supplies the selectable list that
 * Parse searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
   /// <summary>
    /// 修正类型
    /// </summary>
    [Serializable]
    public struct CorrectionType
    {
        /// <summary>
        /// Sole identity of the type: ==, !=, Equals and GetHashCode use only this value. Shipped
        /// types use 10 to 70 in steps of 10, with 0 for Unknow.
        /// </summary>
        private int _ID;
        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _TypeName;
        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// ID 0 also matches default(CorrectionType), which is what Parse returns for an ID it
        /// cannot find.
        /// </summary>
        private static CorrectionType _Unknow = new CorrectionType(0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN") );
        private static CorrectionType _Temperature = new CorrectionType( 10, LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_TEMPERATURE") );
        private static CorrectionType _Voltage = new CorrectionType( 20, LanguageHelper.Instance.GetString("LANG_PARALLELDUTSUPPLYTYPE_VOLTAGE") );
        private static CorrectionType _Current = new CorrectionType( 30, LanguageHelper.Instance.GetString("LANG_PARALLELDUTSUPPLYTYPE_CURRENT") );
        private static CorrectionType _Resistance = new CorrectionType( 40, LanguageHelper.Instance.GetString("LANG_PARALLELDUTSUPPLYTYPE_RESISTANCE") );
        private static CorrectionType _Humidity = new CorrectionType( 50, LanguageHelper.Instance.GetString("LANG_COMMON_HUMIDITY") );
        private static CorrectionType _Voltage_AC = new CorrectionType( 60, LanguageHelper.Instance.GetString("LANG_MULTIMETER_TESTITEM_ACVOLT") );
        private static CorrectionType _Current_AC = new CorrectionType( 70, LanguageHelper.Instance.GetString("LANG_MULTIMETER_TESTITEM_ACAMP") );

        /// <summary>
        /// 未知
        /// </summary>
        public static CorrectionType Unknow { get { return _Unknow; } }
        /// <summary>
        /// 温度
        /// </summary>
        public static CorrectionType Temperature { get { return _Temperature; } }
        /// <summary>
        /// 电压
        /// </summary>
        public static CorrectionType Voltage { get { return _Voltage; } }
        /// <summary>
        /// 交流电压
        /// </summary>
        public static CorrectionType Voltage_AC { get { return _Voltage_AC; } }
        /// <summary>
        /// 电流
        /// </summary>
        public static CorrectionType Current { get { return _Current; } }
        /// <summary>
        /// 交流电流
        /// </summary>
        public static CorrectionType Current_AC { get { return _Current_AC; } }
        /// <summary>
        /// 电阻
        /// </summary>
        public static CorrectionType Resistance { get { return _Resistance; } }
        /// <summary>
        /// 湿度
        /// </summary>
        public static CorrectionType Humidity { get { return _Humidity; } }

        /// <summary>
        /// 构造函数
        /// </summary>
        private CorrectionType(int id, string typeName)
        {
            _ID = id;
            _TypeName = typeName;
        }

        /// <summary>
        /// 获取全部类型
        /// </summary>
        /// <returns></returns>
        public static List<CorrectionType> GetAllTypes()
        {
            // A new list on each call, in ID order from 10 through 70; Unknow is left out, which
            // limits what Parse can return.
            return new List<CorrectionType>() { Temperature, Voltage, Current, Resistance, Humidity, Voltage_AC, Current_AC };
        }

        #region 自定义操作符重载
        /// <summary>
        /// 转换为字符串显示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return TypeName;
        }
        /// <summary>
        /// ==
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static bool operator ==(CorrectionType p1, CorrectionType p2)
        {
            return (p1.ID == p2.ID);
        }
        /// <summary>
        /// !=
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static bool operator !=(CorrectionType p1, CorrectionType p2)
        {
            return !(p1.ID == p2.ID);
        }
        /// <summary>
        /// 重写相等判断方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing a null, or an object of another type, throws, and the catch turns
                // either case into false.
                CorrectionType type = (CorrectionType)obj;
                return this.ID == type.ID;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 重写获取HashCode方法
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Returning ID keeps hashing consistent with Equals, so equal types land in the same
            // hash bucket.
            return ID;
        }
        #endregion

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static CorrectionType Parse(int id)
        {
            List<CorrectionType> types = GetAllTypes();
            // No match yields default(CorrectionType), which has ID 0 and a null TypeName.
            // Example: Parse(99) and Parse(0) both return that default; IsUnknown reports it as
            // unknown, but its ToString gives null instead of the localized unknown text.
            return types.FirstOrDefault((t) => t.ID == id);
        }

        /// <summary>
        /// 是否为未知。
        /// </summary>
        public bool IsUnknown()
        {
            // Compares by ID, so both Unknow and any default value count as unknown.
            return this == Unknow;
        }

        /// <summary>
        /// 是否交流。
        /// </summary>
        public bool IsAC()
        {
            // True only for IDs 60 and 70.
            return this.ID == _Voltage_AC.ID || this.ID == _Current_AC.ID;
        }
        /// <summary>
        /// 是否属于电的类型。
        /// </summary>
        public bool IsElectric()
        {
            // True for IDs 20, 30, 40, 60 and 70; temperature (10), humidity (50) and unknown (0)
            // are not electrical.
            return this.ID == _Voltage_AC.ID || this.ID == _Current_AC.ID || this.ID == _Current.ID
                || this.ID == _Voltage.ID || this.ID == _Resistance.ID;
        }
    }
}
