/*
 * Enum-like value type for the process scale method, with static Unknow, LinearScale and
 * NonlinearScale instances (IDs 0, 100, 200) and localized descriptions. GetScaleTypeItems,
 * ScaleTypes and Parse expose only the linear and nonlinear kinds, so an unmatched ID resolves to
 * Unknow. The operators compare IDs only, but Equals also compares TypeName and Description, so ==
 * and Equals can give different answers.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 过程刻度方法类型
    /// </summary>
    [Serializable]
    public struct ProcessScaleType
    {
        private string _Description;

        /// <summary>
        /// _Unknow is initialized first in textual order, so it exists before any Description
        /// fallback reads it.
        /// </summary>
        private static ProcessScaleType _Unknow = new ProcessScaleType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
        private static ProcessScaleType _LinearScale = new ProcessScaleType(100, "LinearScale", LanguageHelper.Instance.GetString("LANG_MEASUREMENTRECORDER_LINEAR_SCALE"));
        private static ProcessScaleType _NonlinearScale = new ProcessScaleType(200, "NonlinearScale", LanguageHelper.Instance.GetString("LANG_MEASUREMENTRECORDER_NONLINEAR"));

        /// <summary>
        /// Private, so outside code gets values through the statics, Parse or default; a default
        /// value has ID 0 and a null TypeName and description.
        /// </summary>
        private ProcessScaleType(int id, string typeName, string desc)
        {
            this.ID = id;
            this.TypeName = typeName;
            this._Description = desc;
        }

        #region Properties

        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get
            {
                // Lazy fallback: a default instance reports Unknow's description and stores it in
                // its own copy.
                if (_Description == null) _Description = _Unknow.Description;
                return _Description;
            }
            set { _Description = value; }
        }

        #endregion

        #region Public property

        /// <summary>
        /// 未知
        /// </summary>
        public static ProcessScaleType Unknow
        {
            get { return _Unknow; }
        }

        /// <summary>
        /// 线性刻度
        /// </summary>
        public static ProcessScaleType LinearScale
        {
            get { return _LinearScale; }
        }

        /// <summary>
        /// 非线性刻度
        /// </summary>
        public static ProcessScaleType NonlinearScale
        {
            get { return _NonlinearScale; }
        }

        /// <summary>
        /// 获取刻度类型
        /// </summary>
        public static List<ProcessScaleType> ScaleTypes
        {
            // Each read builds a new two-item list, so bindings receive fresh copies.
            get { return GetScaleTypeItems(); }
        }

        public static List<ProcessScaleType> GetScaleTypeItems()
        {
            return new List<ProcessScaleType>
            {
                LinearScale,NonlinearScale
            };
        }
        #endregion

        #region Methods

        public override string ToString()
        {
            return Description;
        }

        public static bool operator ==(ProcessScaleType r1, ProcessScaleType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            {
                // Equality by ID only: LinearScale still equals a copy of itself whose TypeName
                // was changed.
                return (r1.ID == r2.ID);
            }
            else if ((object)r1 == null && (object)r2 == null) return true;
            return false;
        }

        public static bool operator !=(ProcessScaleType r1, ProcessScaleType r2)
        {
            if ((object)r1 != null && (object)r2 != null) return (r1.ID != r2.ID);
            else if ((object)r1 == null && (object)r2 == null) return false;
            return true;
        }

        /// <summary>
        /// 根据ID得到对象
        /// </summary>
        public static ProcessScaleType Parse(int id)
        {
            var items = ProcessScaleType.GetScaleTypeItems();
            foreach (var item in items)
            {
                // Parse(200) returns NonlinearScale; Parse(0) and Parse(300) match nothing in the
                // list and return Unknow.
                if (item.ID == id) return item;
            }

            return ProcessScaleType.Unknow;
        }

        /// <summary>
        /// 重写Equals方法
        /// </summary>
        /// <param name="obj">比较对象</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            ProcessScaleType p;
            if (obj is ProcessScaleType)
            {
                p = (ProcessScaleType)obj;
            }
            else
            {
                return false;
            }

            // Stricter than ==. For example, default(ProcessScaleType) == Unknow holds because
            // both IDs are 0, yet Equals returns false because the default TypeName is null rather
            // than "Unknown".
            return
                ID == p.ID &&
                TypeName == p.TypeName &&
                _Description == p._Description &&
                Description == p.Description;
        }

        /// <summary>
        /// 重写GetHashCode方法
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

    }
}
