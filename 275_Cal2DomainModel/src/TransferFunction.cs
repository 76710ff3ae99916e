using System;
using System.Collections.Generic;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Transfer function of a device, compared by ID alone: 0 unknown, 1 linear, 2 square. Static
    /// members are initialised in textual order, so _Unknow is built first.
    /// </summary>
    [Serializable]
    public struct TransferFunction
    {
        private int _ID;
        private string _TypeName;
        private string _Desc;

        private static TransferFunction _Unknow = new TransferFunction(0,"_Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
        private static TransferFunction _Linear = new TransferFunction(1,"Linear", LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_LINEAR"));
        private static TransferFunction _Square = new TransferFunction(2,"Square", LanguageHelper.Instance.GetString("LANG_DOMAIN_TRANSFERFUNCTION_SQUARE"));
        
        /// <summary>
        /// Unknow is left out, so only Linear and Square are offered. A new list is built on each
        /// call.
        /// </summary>
        public static List<TransferFunction> GetTransferFunctiontItems()
        {
            return new List<TransferFunction> { _Linear, _Square  };
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string TypeName
        {
            get  { return _TypeName; }
            set  { _TypeName = value; }
        }

        public string Description
        {
            get
            {
                // A default-constructed value has ID 0 and a null description, so it shows
                // Unknow's localized text.
                if (Object.ReferenceEquals(_Desc, null))
                    _Desc = TransferFunction.Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        public static TransferFunction Unknow
        {
            get { return _Unknow; }
        }

        public static TransferFunction Linear
        {
            get { return _Linear; }
        }

        public static TransferFunction Square
        {
            get { return _Square; }
        }

        private TransferFunction(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// TransferFunction is a struct, so the ReferenceEquals checks on boxed copies are never
        /// true for null. Equality always comes down to ID, and a default value equals Unknow.
        /// </summary>
        public static bool operator ==(TransferFunction t1, TransferFunction t2)
        {
            if (!Object.ReferenceEquals(t1, null) && !Object.ReferenceEquals(t2, null))
            {
                return t1.ID == t2.ID;
            }
            else if (Object.ReferenceEquals(t1, null) && Object.ReferenceEquals(t2, null))
                return true;
            else 
                return false;
        }

        public static bool operator !=(TransferFunction t1, TransferFunction t2)
        {
            if (!Object.ReferenceEquals(t1, null) && !Object.ReferenceEquals(t2, null))
                return !(t1.ID == t2.ID);  
            else if (Object.ReferenceEquals(t1, null) && Object.ReferenceEquals(t2, null))
                return false;
            else 
                return true;
        }

    }
}
