/*
 * Serves as the base for closed sets of device subtypes, each identified by an integer ID, a type
 * name and a localized description, and provides a shared Unknow value with ID 0. Subclasses pass
 * all three values through the protected constructor. The == and != operators compare IDs and
 * treat two nulls as equal, while Equals and GetHashCode keep reference identity. ToString returns
 * the description for display.
 */
using System;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.SubDUTType
{
    [Serializable]
    public class SubDUTTypeBase
    {
        #region Properties, Fields, Constructors
        //------------------------------------------
        // Properties
        //
        /// <summary>
        /// 未知
        /// </summary>
        public static SubDUTTypeBase Unknow { get { return _Unknow; } }
        private static SubDUTTypeBase _Unknow;

        //------------------------------------------
        // Fields
        //
        private int _ID;
        private string _TypeName;
        private string _Description;

        //------------------------------------------
        // Constructors
        //
        protected SubDUTTypeBase(
            int id,
            string typeName,
            string description)
        {
            this._ID = id;
            this._TypeName = typeName;
            this._Description = description;
        }
        /// <summary>
        /// This constructor runs before the class is first used, so Unknow is already set when the
        /// Description getter falls back to it.
        /// </summary>
        static SubDUTTypeBase()
        {
            //无参构造器中对静态字段初始化
            SubDUTTypeBase._Unknow = new SubDUTTypeBase(
                   0,
                   "Unknow",
                   LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));

        }

        #endregion
        /// <summary>
        /// ID;
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 类型名称;
        /// 如"MuffleFurnace"
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }
        /// <summary>
        /// 描述;
        /// "马弗炉"
        /// </summary>
        public string Description
        {
            get
            {
                // A null description is replaced with the Unknow description on the first read and
                // stored, so later reads no longer return null.
                if (_Description == null)
                    _Description = _Unknow.Description;
                return _Description;
            }
            set { _Description = value; }
        }

        public override string ToString()
        {
            return Description;
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(SubDUTTypeBase t1, SubDUTTypeBase t2)
        {
            // The null checks cast to object so that this operator does not call itself. A null
            // and a non-null value are unequal, and != is defined as the negation of this result.
            if ((object)t1 == null && (object)t2 == null)
            {
                return true;
            }
            else if ((object)t1 != null && (object)t2 != null)
            {
                return t1.ID == t2.ID;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(SubDUTTypeBase t1, SubDUTTypeBase t2)
        {
            return !(t1 == t2);
        }
    }
}
