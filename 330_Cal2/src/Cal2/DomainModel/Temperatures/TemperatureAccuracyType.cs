/*
 * Enumerates the ways a temperature accuracy point can be specified, as fixed values made of an ID
 * byte and localized text. The static constructor builds Unknow plus seven kinds once. GetAllTypes
 * returns those seven in ascending ID order and serves both as the choice list and as the search
 * space for Parse. Equality, hashing and IsUnknown compare IDs alone, so a value restored from its
 * byte matches the shared instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// 温度精度类型
    /// </summary>
    [Serializable]
    public struct TemperatureAccuracyType
    {
        /// <summary>
        /// Assigned IDs are 0, 10, 15, 20, 30, 38, 39 and 40. A new value needs an ID not already
        /// taken, because two values with the same ID compare equal and hash alike.
        /// </summary>
        private byte _ID;
        /// <summary>
        /// 唯一标志
        /// </summary>
        public byte ID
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
        /// Struct statics are returned by value, so callers receive copies and cannot alter the
        /// shared definitions through these getters.
        /// </summary>
        private static TemperatureAccuracyType _Unknow;
        /// <summary>
        /// 未知
        /// </summary>
        public static TemperatureAccuracyType Unknow
        {
            get { return _Unknow; }
        }

        private static TemperatureAccuracyType _ACalLevel;
        /// <summary>
        /// A级
        /// </summary>
        public static TemperatureAccuracyType ACalLevel
        {
            get { return _ACalLevel; }
        }

        private static TemperatureAccuracyType _RegularLevel;
        /// <summary>
        /// B级
        /// </summary>
        public static TemperatureAccuracyType RegularLevel
        {
            get { return _RegularLevel; }
        }

        private static TemperatureAccuracyType _FullSpan;
        /// <summary>
        /// 满量程精度
        /// </summary>
        public static TemperatureAccuracyType FullSpan
        {
            get { return _FullSpan; }
        }

        private static TemperatureAccuracyType _FixedValue;
        /// <summary>
        /// 固定值精度
        /// </summary>
        public static TemperatureAccuracyType FixedValue
        {
            get { return _FixedValue; }
        }

        private static TemperatureAccuracyType _Range;
        /// <summary>
        /// 上下限范围精度
        /// </summary>
        public static TemperatureAccuracyType Range
        {
            get { return _Range; }
        }

        private static TemperatureAccuracyType _Deadband;
        /// <summary>
        /// 带宽精度
        /// </summary>
        public static TemperatureAccuracyType Deadband
        {
            get { return _Deadband; }
        }

        private static TemperatureAccuracyType _Custom;
        /// <summary>
        /// 自定义精度
        /// </summary>
        public static TemperatureAccuracyType Custom
        {
            get { return _Custom; }
        }


        static TemperatureAccuracyType()
        {
            // Each GetString call runs once here, when the type is first used; TypeName keeps that
            // text afterwards.
            _Unknow = new TemperatureAccuracyType(0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _ACalLevel = new TemperatureAccuracyType(10, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_LEVEL"));
            _RegularLevel = new TemperatureAccuracyType(15, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_REGULAR"));
            _FullSpan = new TemperatureAccuracyType(20, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_FULLSPAN"));
            _FixedValue = new TemperatureAccuracyType(30, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_FIXED"));
            _Range = new TemperatureAccuracyType(38, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_RANGE"));
            _Deadband = new TemperatureAccuracyType(39, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_DEADBAND"));
            _Custom = new TemperatureAccuracyType(40, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_TYPE_CUSTOM"));
        }

        private TemperatureAccuracyType(byte id, string typeName)
        {
            _ID = id;
            _TypeName = typeName;
        }

        /// <summary>
        /// 获取温度精度测量点的所有类型
        /// </summary>
        public static List<TemperatureAccuracyType> GetAllTypes()
        {
            List<TemperatureAccuracyType> retval = new List<TemperatureAccuracyType>();
            // Callers receive the values in this order, IDs 10 through 40; Unknow is excluded.
            retval.Add(ACalLevel);
            retval.Add(RegularLevel);
            retval.Add(FullSpan);
            retval.Add(FixedValue);
            retval.Add(Range);
            retval.Add(Deadband);
            retval.Add(Custom);
            return retval;
        }

        /// <summary>
        /// 字符串描述
        /// </summary>
        public override string ToString()
        {
            return TypeName;
        }
        /// <summary>
        /// 相等运算符
        /// </summary>
        public static bool operator ==(TemperatureAccuracyType p1, TemperatureAccuracyType p2)
        {
            return (p1.ID == p2.ID);
        }
        /// <summary>
        /// 不等运算符
        /// </summary>
        public static bool operator !=(TemperatureAccuracyType p1, TemperatureAccuracyType p2)
        {
            return !(p1.ID == p2.ID);
        }

        public override bool Equals(object obj)
        {
            try
            {
                // A null or foreign object makes this cast throw, and the catch reports false
                // rather than letting the exception escape.
                TemperatureAccuracyType temp = (TemperatureAccuracyType)obj;
                return (this.ID == temp.ID);
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // The hash equals the ID, matching the ID-only equality, so equal values land in the
            // same bucket of a hashed collection.
            return this.ID;
        }
        /// <summary>
        /// 根据标志解析类型；
        /// 如果无法解析，则返回默认值
        /// </summary>
        /// <param name="id">待解析的标志</param>
        public static TemperatureAccuracyType Parse(byte id)
        {
            List<TemperatureAccuracyType> types = GetAllTypes();
            // No match, for example id 25, yields default(TemperatureAccuracyType) with ID 0 and a
            // null TypeName. That equals Unknow by ID, so IsUnknown reports true while ToString
            // returns null.
            return types.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// 判断是否是未知类型
        /// </summary>
        public bool IsUnknown()
        {
            // True for Unknow itself and for any value whose ID is 0.
            return this == TemperatureAccuracyType.Unknow;
        }
    }
}
