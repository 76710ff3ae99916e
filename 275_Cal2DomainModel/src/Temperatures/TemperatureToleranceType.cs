/*
 * Models temperature tolerance kinds as a value type with an integer ID and a localized display
 * name. The static constructor builds an Unknow value with ID 0 and the kinds Temperature,
 * Voltage, Current and Resistance with IDs 10 to 40. Equality depends only on ID everywhere,
 * through ==, !=, Equals and GetHashCode, so the name plays no part in it. Parse looks an ID up
 * among the four known kinds, and IsUnknown tests for ID 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// 温度公差类别
    /// </summary>
    [Serializable]
    public struct TemperatureToleranceType
    {
        #region Properties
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
        #endregion
        /// <summary>
        /// The names are fetched from LanguageHelper once, when the struct is first used, and the
        /// private static fields keep them from then on.
        /// </summary>
        static TemperatureToleranceType()
        {
            _Unknow = new TemperatureToleranceType(
                0,
                LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));

            _Temperature = new TemperatureToleranceType(
               10,
               LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_TEMPERATURE"));

            _Voltage = new TemperatureToleranceType(
               20,
               LanguageHelper.Instance.GetString("LANG_PARALLELDUTSUPPLYTYPE_VOLTAGE"));

            _Current = new TemperatureToleranceType(
              30,
              LanguageHelper.Instance.GetString("LANG_PARALLELDUTSUPPLYTYPE_CURRENT"));

            _Resistance = new TemperatureToleranceType(
              40,
              LanguageHelper.Instance.GetString("LANG_PARALLELDUTSUPPLYTYPE_RESISTANCE"));
        }
        //禁用无参构造
        private TemperatureToleranceType(int id, string typeName)
        {
            _ID = id;
            _TypeName = typeName;
        }
        #region Temperature ToleranceType
        /// <summary>
        /// Unknow is left out, so it is never offered as a choice and Parse never finds it by
        /// searching.
        /// </summary>
        public static List<TemperatureToleranceType> GetAllTypes()
        {
            return new List<TemperatureToleranceType>
            {
               Temperature,
               Voltage,
               Current,
               Resistance
            };
        }

        /// <summary>
        /// 类型应匹配
        /// </summary>
        public static TemperatureToleranceType Unknow { get { return _Unknow; } }
        /// <summary>
        /// Each read of these properties returns a copy of the struct, so setting ID or TypeName on
        /// a returned value never changes the shared values.
        /// </summary>
        private static TemperatureToleranceType _Unknow;
        /// <summary>
        /// 类型应匹配
        /// </summary>
        public static TemperatureToleranceType Temperature { get { return _Temperature; } }
        private static TemperatureToleranceType _Temperature;
        /// <summary>
        /// 类型应匹配
        /// </summary>
        public static TemperatureToleranceType Voltage { get { return _Voltage; } }
        private static TemperatureToleranceType _Voltage;
        /// <summary>
        /// 类型应匹配
        /// </summary>
        public static TemperatureToleranceType Current { get { return _Current; } }
        private static TemperatureToleranceType _Current;
        /// <summary>
        /// 类型应匹配
        /// </summary>
        public static TemperatureToleranceType Resistance { get { return _Resistance; } }
        private static TemperatureToleranceType _Resistance;

        #endregion

        public override string ToString()
        {
            return TypeName;
        }


        public static bool operator ==(TemperatureToleranceType p1, TemperatureToleranceType p2)
        {
            return p1.ID == p2.ID;
        }
        public static bool operator !=(TemperatureToleranceType p1, TemperatureToleranceType p2)
        {
            return !(p1.ID == p2.ID);
        }

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing throws for null and for an object of another type, and the catch turns
                // either case into false.
                TemperatureToleranceType temp = (TemperatureToleranceType)obj;
                return ID == temp.ID;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return ID;
        }

        /// <summary>
        /// When no kind matches, FirstOrDefault returns default(TemperatureToleranceType), whose ID
        /// is 0 and whose TypeName is null. For example, Parse(0) or Parse(15) gives a value that
        /// equals Unknow by ID but whose ToString returns null.
        /// </summary>
        public static TemperatureToleranceType Parse(int id)
        {
            List<TemperatureToleranceType> types = GetAllTypes();
            return types.FirstOrDefault(t => t.ID == id);
        }
        /// <summary>
        /// 判断是否为未知状态
        /// </summary>
        /// <returns></returns>
        public bool IsUnknown()
        {
            return this == TemperatureToleranceType.Unknow;
        }
    }
}
