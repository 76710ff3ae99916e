/*
 * Holds a fixed set of shared instances for pressure transmitter communication kinds, each with a
 * numeric ID, a short name, a localized description and a checked flag. The static constructor
 * builds them once, with descriptions looked up through LanguageHelper. Selection lists are built
 * from these same instances, so IsChecked set through one list shows in every other list and in
 * the static property. Parse maps a numeric or text ID back to the shared instance and falls back
 * to Unknow, and the equality operators compare by ID.
 */
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureTransmitterTestProgram
{
    public class PressureTransmitterCommType
    {
        private static PressureTransmitterCommType _Unknow;
        public static PressureTransmitterCommType Unknow
        {
            get
            {
                return _Unknow;
            }
        }
        private static readonly PressureTransmitterCommType _A11;
        public static PressureTransmitterCommType A11
        {
            get
            {
                return _A11;
            }
        }
        private static readonly PressureTransmitterCommType _HART;
        public static PressureTransmitterCommType HART
        {
            get
            {
                return _HART;
            }
        }
        private static readonly PressureTransmitterCommType _PROFIBUS;
        public static PressureTransmitterCommType PROFIBUS
        {
            get
            {
                return _PROFIBUS;
            }
        }
        private static readonly PressureTransmitterCommType _FF;
        public static PressureTransmitterCommType FF
        {
            get
            {
                return _FF;
            }
        }
        private static readonly PressureTransmitterCommType _TDAP;
        public static PressureTransmitterCommType TDAP
        {
            get
            {
                return _TDAP;
            }
        }

        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _Desc;
        public string Description
        {
            get
            {
                // A null description falls back to Unknow's text and is cached in _Desc, so
                // setting HART's Description to null makes it read "Unknown" text from then on.
                // Unknow itself is excluded, so reading its own null description cannot recurse.
                if (_Desc == null && !ReferenceEquals(this, Unknow))
                    _Desc = Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }

        //Static Contructor,自动调用次构造函数，设置静态变量的值
        static PressureTransmitterCommType()
        {
            // IDs step by 100 (HART 100 up to TDAP 500), and Parse matches on these numbers. Name
            // is kept apart from the property name, as in "Profibus" for PROFIBUS.
            _Unknow = new PressureTransmitterCommType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _HART = new PressureTransmitterCommType(100, "HART", LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_PRESSURETRANSMITTERTYPE_HART"));
            _A11 = new PressureTransmitterCommType(200, "A11", LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_PRESSURETRANSMITTERTYPE_A11"));
            _PROFIBUS = new PressureTransmitterCommType(300, "Profibus", LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_PRESSURETRANSMITTERTYPE_PROFIBUSPA"));
            _FF = new PressureTransmitterCommType(400, "FF", LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_PRESSURETRANSMITTERTYPE_FF"));
            _TDAP = new PressureTransmitterCommType(500, "TDAP", LanguageHelper.Instance.GetString("LANG_MODULE_CALIBRATIONCENTER_PRESSURETRANSMITTERTYPE_TDAP"));
        }

        /// <summary>
        /// The constructor is private and only called from the static constructor, so these six are
        /// the only instances.
        /// </summary>
        private PressureTransmitterCommType(int id, string name, string desc)
        {
            _ID = id;
            _Name = name;
            _Desc = desc;
            _IsChecked = false;
        }

        /// <summary>
        /// Each call builds a new collection, so callers may add or remove entries freely while
        /// sharing the items. A11 goes last when supported, and Unknow and TDAP are never listed.
        /// </summary>
        public static ObservableCollection<PressureTransmitterCommType> GetPressureTransmitterCommTypeItems(bool isSupportA11)
        {
            if (isSupportA11)
            {
                return new ObservableCollection<PressureTransmitterCommType> 
                { 
                    HART, 
                    PROFIBUS,
                    FF,
                    A11,
                };
            }
            else
            {
                return new ObservableCollection<PressureTransmitterCommType> 
                { 
                    HART, 
                    PROFIBUS,
                    FF,
                };
            }
        }

        /// <summary>
        /// Returning Description lets a list or combo box without a template show the localized
        /// text.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Two non-null values are equal when their IDs match, two nulls are equal, and null
        /// against a value is not. Equals and GetHashCode are not overridden, so Equals and hashed
        /// collections still use reference identity.
        /// </summary>
        public static bool operator ==(PressureTransmitterCommType p1, PressureTransmitterCommType p2)
        {
            if (!ReferenceEquals(p1, null) && !ReferenceEquals(p2, null))
            {
                return p1.ID == p2.ID;
            }
            else if (ReferenceEquals(p1, null) && ReferenceEquals(p2, null))
                return true;
            else
                return false;
        }

        public static bool operator !=(PressureTransmitterCommType p1, PressureTransmitterCommType p2)
        {
            if (!ReferenceEquals(p1, null) && !ReferenceEquals(p2, null))
                return (p1.ID != p2.ID);
            else if (ReferenceEquals(p1, null) && ReferenceEquals(p2, null))
                return false;
            else
                return true;
        }

        public static PressureTransmitterCommType Parse(int id)
        {
            // The list with A11 is used so that 200 resolves. TDAP is not in that list and is
            // checked on its own, so Parse(500) gives TDAP while Parse(0) or Parse(999) gives
            // Unknow.
            ObservableCollection<PressureTransmitterCommType> items = GetPressureTransmitterCommTypeItems(true);
            foreach (PressureTransmitterCommType type in items)
            {
                if (type.ID == id) return type;
            }

            if (TDAP.ID == id) return TDAP;
            return Unknow;
        }

        public static PressureTransmitterCommType Parse(string idstr)
        {
            // Null, empty or non-numeric text such as "abc" gives Unknow. int.TryParse accepts
            // surrounding spaces, so " 100 " gives HART.
            if (string.IsNullOrEmpty(idstr)) return Unknow;

            int id = 0;
            if (!int.TryParse(idstr, out id)) return Unknow;

            return Parse(id);
        }
    }
}
