/*
 * Enum-like value type for the STD acquisition mode, with UnKnown, Default and Strengthen
 * instances (IDs 0, 10, 20) and localized descriptions. GetSTDCollectionModes offers Default and
 * Strengthen for binding, Parse turns a stored ID back into a mode, and IsEquals matches a raw
 * byte code. Equals and both operators compare ID only.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// STD采集模式类型
    /// </summary>
    [Serializable]
    public struct STDCollectionMode
    {
        private string _Name;

        private int _ID;

        private string _Description;

        #region public property
        /// <summary>
        /// The statics have public setters below, so replacing one changes what
        /// GetSTDCollectionModes and Parse return, because both read through the properties.
        /// </summary>
        private static STDCollectionMode _UnKnown = new STDCollectionMode(0, "UnKnown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
        private static STDCollectionMode _Default = new STDCollectionMode(10, "Default", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DEFAULT"));
        private static STDCollectionMode _Strengthen = new STDCollectionMode(20, "Strengthen", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STRENGTHEN"));


        /// <summary>
        /// 获取STD采集模式类型
        /// </summary>
        public static ObservableCollection<STDCollectionMode> GetSTDCollectionModes()
        {
            // Returns a new collection on each call, holding copies of the two selectable modes;
            // UnKnown is left out.
            return new ObservableCollection<STDCollectionMode> { Default, Strengthen };
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Private, so outside code gets modes through the statics, Parse or default; a default
        /// value has ID 0 and a null name and description.
        /// </summary>
        private STDCollectionMode(int id, string name, string desc)
        {
            this._Name = name;
            this._ID = id;
            this._Description = desc;
        }

        #endregion

        #region property

        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }
        public static STDCollectionMode UnKnown
        {
            get { return _UnKnown; }
            set { _UnKnown = value; }
        }
        public static STDCollectionMode Default
        {
            get { return _Default; }
            set { _Default = value; }
        }
        public static STDCollectionMode Strengthen
        {
            get { return _Strengthen; }
            set { _Strengthen = value; }
        }

        #endregion

        #region method
        public override string ToString()
        {
            // Returns the field directly with no fallback, so a default value's ToString gives
            // null.
            return this._Description;
        }

        public static Boolean operator ==(STDCollectionMode r1, STDCollectionMode r2)
        {
            return r1.ID == r2.ID;
        }
        public static Boolean operator !=(STDCollectionMode r1, STDCollectionMode r2)
        {
            return r1.ID != r2.ID;
        }
        public override Boolean Equals(object obj)
        {
            if (obj is STDCollectionMode)
            {
                STDCollectionMode rt = (STDCollectionMode)obj;
                return rt == this;
            }
            return false;
        }
        /// <summary>
        /// 根据ID类型生成对应采集模式实例
        /// </summary>
        public static STDCollectionMode Parse(int id)
        {
            List<STDCollectionMode> _items = new List<STDCollectionMode>
            {
                Default,Strengthen
            };
            // FirstOrDefault yields default(STDCollectionMode), which has ID 0, when no ID
            // matches.
            STDCollectionMode collectionMode = _items.FirstOrDefault(t => t.ID == id);

            // The comparison is by ID, so any result with ID 0 maps to UnKnown: Parse(20) gives
            // Strengthen, and Parse(5) gives UnKnown.
            if (collectionMode == new STDCollectionMode())
            {
                collectionMode = STDCollectionMode.UnKnown;
            }
            return collectionMode;
        }

        public Boolean IsEquals(Byte value)
        {
            // The byte widens to int before the comparison, so IsEquals(10) is true for Default
            // and IsEquals(0) is true for UnKnown.
            return value == ID;
        }
        #endregion
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
