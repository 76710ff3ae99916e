/*
 * Lists how outliers in collected data are handled, as struct values with an integer ID and a
 * localized type name read from LanguageHelper on first use. The ==, != and Equals members compare
 * only the ID. Parse maps a stored ID back to one of the selectable kinds that GetAllTypes
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 数据采集要求的极限值处理方式类型
    /// </summary>
    [Serializable]
    public struct DataCollectorOutliersProcessingTypes
    {
        /// <summary>
        /// Identity used by every comparison. Shipped kinds use 0 for None, 1 for Fixed and 3 for
        /// MultipleTolerance; no kind uses 2.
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
        /// ID 0 equals default(DataCollectorOutliersProcessingTypes), so an unmatched Parse result
        /// compares equal to None.
        /// </summary>
        private static DataCollectorOutliersProcessingTypes _None = new DataCollectorOutliersProcessingTypes(0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
        private static DataCollectorOutliersProcessingTypes _Fixed = new DataCollectorOutliersProcessingTypes(1, LanguageHelper.Instance.GetString("LANG_DOMAIN_OUTLIERSPROCESSING_TYPE_FIXED"));
        private static DataCollectorOutliersProcessingTypes _MultipleTolerance = new DataCollectorOutliersProcessingTypes(3, LanguageHelper.Instance.GetString("LANG_DOMAIN_OUTLIERSPROCESSING_TYPE_MULTIPLE_TOLERANCE"));

        /// <summary>
        /// 获取所有类型
        /// </summary>
        public static List<DataCollectorOutliersProcessingTypes> GetAllTypes()
        {
            // A fresh list on each call, holding only Fixed and MultipleTolerance; None is not
            // offered for selection.
            return new List<DataCollectorOutliersProcessingTypes>() { _Fixed, _MultipleTolerance };
        }

        /// <summary>
        /// 不处理
        /// </summary>
        public static DataCollectorOutliersProcessingTypes None { get { return _None; } }
        /// <summary>
        /// 按照固定值处理
        /// </summary>
        public static DataCollectorOutliersProcessingTypes Fixed { get { return _Fixed; } }
        /// <summary>
        /// 按照测量示数的倍数处理
        /// </summary>
        public static DataCollectorOutliersProcessingTypes MultipleTolerance { get { return _MultipleTolerance; } }

        /// <summary>
        /// 构造函数
        /// </summary>
        private DataCollectorOutliersProcessingTypes(int id, string typeName)
        {
            this._ID = id;
            this._TypeName = typeName;
        }
        /// <summary>
        /// 重写ToString()方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.TypeName;
        }

        #region 自定义操作符重载
        /// <summary>
        /// ==
        /// </summary>
        public static bool operator ==(DataCollectorOutliersProcessingTypes t1, DataCollectorOutliersProcessingTypes t2)
        {
            // Type names are ignored; only IDs decide equality.
            return t1.ID == t2.ID;
        }

        /// <summary>
        /// !=
        /// </summary>
        public static bool operator !=(DataCollectorOutliersProcessingTypes t1, DataCollectorOutliersProcessingTypes t2)
        {
            return t1.ID != t2.ID;
        }
        /// <summary>
        /// 重写判断相等方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            try
            {
                // A null, or an object of another type, makes the unboxing throw, and the catch
                // reports it as not equal.
                DataCollectorOutliersProcessingTypes type = (DataCollectorOutliersProcessingTypes)obj;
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
            return base.GetHashCode();
        }
        #endregion

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DataCollectorOutliersProcessingTypes Parse(int id)
        {
            List<DataCollectorOutliersProcessingTypes> types = GetAllTypes();
            // Any ID other than 1 or 3 yields the default value, which has ID 0 and so equals
            // None, but has a null TypeName. Example: Parse(2) returns that default, whose
            // ToString gives null.
            return types.FirstOrDefault((t) => t.ID == id);
        }
    }
}
