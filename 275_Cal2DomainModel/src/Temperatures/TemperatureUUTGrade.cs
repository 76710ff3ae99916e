/*
 * Models temperature device grades as a value type with an ID and a fixed name. The static
 * constructor builds them once: Unknow with ID 0 and Standard, Industry, General and Precision
 * with IDs 10 to 40. Equality through ==, !=, Equals and GetHashCode uses only the ID. Two helper
 * methods return the subsets used for different device kinds, Standard and Industry in one and
 * General and Precision in the other, and Parse turns a stored ID back into a grade.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// 温度UUT等级
    /// </summary>
    [Serializable]
    public struct TemperatureUUTGrade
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
        static TemperatureUUTGrade()
        {
            // Unlike in TemperatureToleranceType, these names are fixed strings and are not looked
            // up through LanguageHelper.
            _Unknow = new TemperatureUUTGrade(0, "");
            _Standard = new TemperatureUUTGrade(10, "标准");
            _Industry = new TemperatureUUTGrade(20, "工业");
            _General = new TemperatureUUTGrade(30, "普通");
            _Precision = new TemperatureUUTGrade(40, "精密");
        }
        //禁用无参构造
        private TemperatureUUTGrade(int id, string typeName)
        {
            _ID = id;
            _TypeName = typeName;
        }
        #region Temperature UUTGrade
        /// <summary>
        /// Includes Unknow, so Parse(0) finds it by searching. This list is private, and the two
        /// public lists below leave Unknow out.
        /// </summary>
        private static List<TemperatureUUTGrade> GetAllTypes()
        {
            return new List<TemperatureUUTGrade>
            {
               Unknow,
               Standard,
               Industry,
               General,
               Precision
            };
        }
        /// <summary>
        /// 类型应匹配
        /// </summary>
        public static TemperatureUUTGrade Unknow { get { return _Unknow; } }
        private static TemperatureUUTGrade _Unknow;
        /// <summary>
        /// 标准
        /// 类型应匹配
        /// </summary>
        public static TemperatureUUTGrade Standard { get { return _Standard; } }
        private static TemperatureUUTGrade _Standard;
        /// <summary>
        /// 工业
        /// 类型应匹配
        /// </summary>
        public static TemperatureUUTGrade Industry { get { return _Industry; } }
        private static TemperatureUUTGrade _Industry;
        /// <summary>
        /// 普通
        /// 类型应匹配
        /// </summary>
        public static TemperatureUUTGrade General { get { return _General; } }
        private static TemperatureUUTGrade _General;
        /// <summary>
        /// 精密
        /// 类型应匹配
        /// </summary>
        public static TemperatureUUTGrade Precision { get { return _Precision; } }
        private static TemperatureUUTGrade _Precision;

        /// <summary>
        /// 用于热电偶/热电阻温度等级选择
        /// </summary>
        /// <returns></returns>
        public static List<TemperatureUUTGrade> GetTC_TGrade()
        {
            // Returns a new list on every call. The items are copies of the struct, so changing
            // them leaves the shared grades untouched.
            return new List<TemperatureUUTGrade>
            {
               Standard,
               Industry
            };
        }
        /// <summary>
        /// 用于工业用玻璃液体温度计等级选择
        /// </summary>
        /// <returns></returns>
        public static List<TemperatureUUTGrade> GetIndustrialGlassLiquidThermometerGrade()
        {
            return new List<TemperatureUUTGrade>
            {
               General,
               Precision
            };
        }
        #endregion

        public override string ToString()
        {
            return TypeName;
        }


        public static bool operator ==(TemperatureUUTGrade p1, TemperatureUUTGrade p2)
        {
            return p1.ID == p2.ID;
        }
        public static bool operator !=(TemperatureUUTGrade p1, TemperatureUUTGrade p2)
        {
            return !(p1.ID == p2.ID);
        }

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing fails for null or for another type, and the catch reports false. A
                // boxed grade with the same ID counts as equal whatever its name.
                TemperatureUUTGrade temp = (TemperatureUUTGrade)obj;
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
        /// An unmatched ID such as 25 yields default(TemperatureUUTGrade), which has ID 0 and a
        /// null name. That value equals Unknow and makes IsUnknown true, but ToString returns null
        /// for it.
        /// </summary>
        public static TemperatureUUTGrade Parse(int id)
        {
            List<TemperatureUUTGrade> types = GetAllTypes();
            return types.FirstOrDefault(t => t.ID == id);
        }
        /// <summary>
        /// 判断是否为未知状态
        /// </summary>
        /// <returns></returns>
        public bool IsUnknown()
        {
            // Compares by ID only, so any value with ID 0, including the default struct, counts as
            // unknown.
            return this == TemperatureUUTGrade.Unknow;
        }
    }
}
