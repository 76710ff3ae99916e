/*
 * Represents the data identification algorithms as struct values, each with a numeric ID, a fixed
 * type name and a localized description. The static constructor builds Unknow, Default and
 * DorsaTra once. The two list methods hand out fresh lists of them. Both Parse overloads search
 * the full list and fall back to Unknow when nothing matches, and == and != look only at ID.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 数据识别类型
    /// </summary>
    [Serializable]
    public struct IdentificationAlgorithmType
    {
        #region 属性
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _TypeName;
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        private string _Desc;
        public string Description
        {
            get
            {
                // A null description, as in a default-constructed value, is replaced by Unknow's
                // description and stored in this copy of the struct.
                if (_Desc == null) _Desc = _Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        private static IdentificationAlgorithmType _Unknow;

        public static IdentificationAlgorithmType Unknow
        {
            get { return _Unknow; }
        }

        private static IdentificationAlgorithmType _Default;

        public static IdentificationAlgorithmType Default
        {
            get { return _Default; }
        }

        private static IdentificationAlgorithmType _DorsaTra;

        public static IdentificationAlgorithmType DorsaTra
        {
            get { return _DorsaTra; }
        }
        #endregion 属性

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        static IdentificationAlgorithmType()
        {
            // Parse(int) matches against the IDs 0, 10 and 20, and Parse(string) matches against
            // the TypeName strings, so stored values depend on both staying unchanged.
            _Unknow = new IdentificationAlgorithmType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _Default = new IdentificationAlgorithmType(10, "Default", LanguageHelper.Instance.GetString("LANG_MODULES_COMMUNICATION_DEFAULT"));            
            _DorsaTra = new IdentificationAlgorithmType(20, "DorsaTra", LanguageHelper.Instance.GetString("LANG_MODULES_COMMUNICATION_DORSATRA_ALGOITHM"));
        }

        /// <summary>
        /// 内部构造增加测试项类型
        /// </summary>
        /// <param name="id"></param>
        /// <param name="typeName"></param>
        /// <param name="desc"></param>
        private IdentificationAlgorithmType(int id, string typeName, string desc)
        {
            // Private, so the static constructor is the only place new members are created; the
            // public setters can still change copies.
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取关联到UUT的识别规则
        /// </summary>
        /// <returns></returns>
        public static List<IdentificationAlgorithmType> GetIdentificationAlgorithmTypeItems()
        {
            // Only DorsaTra is offered for binding to a UUT. Default is left out here but still
            // accepted by Parse.
            List<IdentificationAlgorithmType> items = new List<IdentificationAlgorithmType>() { DorsaTra };
            return items;
        }

        /// <summary>
        /// Returns a new list on every call, so a caller may change it without affecting other
        /// callers. Unknow is not in it.
        /// </summary>
        public static List<IdentificationAlgorithmType> GetALLIdentificationAlgorithmTypeItems()
        {
            List<IdentificationAlgorithmType> items = new List<IdentificationAlgorithmType>() { Default, DorsaTra };
            return items;
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Linear search by ID: Parse(20) gives DorsaTra, while Parse(0) or Parse(99) gives Unknow
        /// through the fallback.
        /// </summary>
        public static IdentificationAlgorithmType Parse(int id)
        {
            List<IdentificationAlgorithmType> items = GetALLIdentificationAlgorithmTypeItems();
            foreach (IdentificationAlgorithmType t in items)
            {
                if (t.ID == id) return t;
            }

            return IdentificationAlgorithmType.Unknow;
        }

        /// <summary>
        /// Matching uses string ==, so it is ordinal and case-sensitive: "DorsaTra" matches, while
        /// "dorsatra" or null gives Unknow.
        /// </summary>
        public static IdentificationAlgorithmType Parse(string typeName)
        {
            List<IdentificationAlgorithmType> items = GetALLIdentificationAlgorithmTypeItems();
            foreach (IdentificationAlgorithmType t in items)
            {
                if (t.TypeName == typeName) return t;
            }

            return IdentificationAlgorithmType.Unknow;
        }

        /// <summary>
        /// Only ID is compared, so two values with ID 10 are equal even if their TypeName or
        /// Description differ.
        /// </summary>
        public static bool operator ==(IdentificationAlgorithmType p1, IdentificationAlgorithmType p2)
        {
            if (!Object.ReferenceEquals(p1, null) && !Object.ReferenceEquals(p2, null))
            {
                return p1.ID == p2.ID;
            }
            else if (Object.ReferenceEquals(p1, null) && Object.ReferenceEquals(p2, null))
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Returns the exact negation of ==, again comparing ID alone.
        /// </summary>
        public static bool operator !=(IdentificationAlgorithmType p1, IdentificationAlgorithmType p2)
        {
            if (!Object.ReferenceEquals(p1, null) && !Object.ReferenceEquals(p2, null))
            {
                return p1.ID != p2.ID;
            }
            else if (Object.ReferenceEquals(p1, null) && Object.ReferenceEquals(p2, null))
            {
                return false;
            }
            else return true;
        }

        #endregion 方法
    }
}
