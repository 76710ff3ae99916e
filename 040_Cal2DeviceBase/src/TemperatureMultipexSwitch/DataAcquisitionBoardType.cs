/*
 * Defines a small set of data acquisition board kinds as a value type identified by a byte ID,
 * with names localized once at type initialization. Static properties hand out copies of the
 * stored values. Equality, Parse and IsDAQ970 all work on ID alone. GetAllModes is the table Parse
 * searches, and GetAvailableModes is a narrower list for offering choices.
 */
using Cal2.Wpf.ModuleBase.Localization;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    [Serializable]
    public struct DataAcquisitionBoardType
    {
        #region private static data members

        /// <summary>
        /// All IDs here are distinct and fit in a byte; the int literals are in-range constants, so
        /// they convert to the constructor's byte parameter. The last three pass their display
        /// names as keys, so they keep those names unless LanguageHelper returns text for them.
        /// </summary>
        private static readonly DataAcquisitionBoardType _Unknown = new DataAcquisitionBoardType(0, "Unknown", "LANG_DEVICE_USERDEVICETYPE_UNKNOWN");
        private static DataAcquisitionBoardType _Standalone = new DataAcquisitionBoardType(10, "Standalone", "LANG_BOARD_TYPE_STANDALONE");
        private static DataAcquisitionBoardType _FrontPanel = new DataAcquisitionBoardType(20, "Front Panel", "LANG_BOARD_TYPE_FRONTPANEL");
        private static DataAcquisitionBoardType _PrimaryBox = new DataAcquisitionBoardType(30, "Primary Box", "LANG_BOARD_TYPE_MULTIFUNCTIONBOX");
        private static DataAcquisitionBoardType _SecondaryBox = new DataAcquisitionBoardType(60, "Secondary Box", "LANG_BOARD_TYPE_SECONDARYBOX");
        private static DataAcquisitionBoardType _DAQM900A = new DataAcquisitionBoardType(70, "DAQ900A", "DAQ900A");
        private static DataAcquisitionBoardType _DAQM901A = new DataAcquisitionBoardType(80, "DAQ901A", "DAQ901A");
        private static DataAcquisitionBoardType _DAQM902A = new DataAcquisitionBoardType(90, "DAQ902A", "DAQ902A");



        #endregion

        #region public static methods

        /// <summary>
        /// Because this is a struct, each getter returns a copy; setting ID or Name on that copy
        /// leaves the stored static value unchanged.
        /// </summary>
        public static DataAcquisitionBoardType Unknown
        {
            get { return _Unknown; }
        }

        public static DataAcquisitionBoardType Standalone
        {
            get { return _Standalone; }
        }

        public static DataAcquisitionBoardType FrontPanel
        {
            get { return _FrontPanel; }
        }

        public static DataAcquisitionBoardType PrimaryBox
        {
            get { return _PrimaryBox; }
        }

        public static DataAcquisitionBoardType SecondaryBox
        {
            get { return _SecondaryBox; }
        }

        public static DataAcquisitionBoardType DAQM900A
        {
            get { return _DAQM900A; }
        }

        public static DataAcquisitionBoardType DAQM901A
        {
            get { return _DAQM901A; }
        }

        public static DataAcquisitionBoardType DAQM902A
        {
            get { return _DAQM902A; }
        }
        #endregion
        #region public data members

        /// <summary>
        /// default(DataAcquisitionBoardType) has ID 0 and a null Name, so it is == Unknown while
        /// its ToString returns null.
        /// </summary>
        private byte _ID;
        private string _Name;



        public byte ID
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

        public string Name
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
        #endregion
        #region private constructors

        /// <summary>
        /// Swaps in the localized string only when the lookup returns non-empty text. The key is
        /// not stored, so ToString returns this Name without looking it up again.
        /// </summary>
        private DataAcquisitionBoardType(byte id, string name, string key)
        {
            _ID = id;
            _Name = name;
            string s = LanguageHelper.Instance.GetString(key);
            if (!string.IsNullOrEmpty(s))
            {
                _Name = s;
            }
        }
        #endregion
        #region public static methods

        /// <summary>
        /// The DAQ module entries are listed here too, so Parse(70), Parse(80) and Parse(90) return
        /// the DAQ module kinds.
        /// </summary>
        public static List<DataAcquisitionBoardType> GetAllModes()
        {
            List<DataAcquisitionBoardType> list = new List<DataAcquisitionBoardType>() {
             Unknown,Standalone,FrontPanel,PrimaryBox,SecondaryBox,DAQM900A,DAQM901A,DAQM902A};

            return list;
        }
        /// <summary>
        /// Leaves out Unknown and the DAQ module kinds, listing the four board arrangements in ID
        /// order 10, 20, 30, 60.
        /// </summary>
        public static List<DataAcquisitionBoardType> GetAvailableModes()
        {

            List<DataAcquisitionBoardType> list = new List<DataAcquisitionBoardType>() {
                  Standalone,FrontPanel,PrimaryBox,SecondaryBox
             };
            return list;
        }
        #endregion
        #region public methods


        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Equality is by ID only, so two values with the same ID but different names are equal.
        /// </summary>
        public static bool operator ==(DataAcquisitionBoardType s1, DataAcquisitionBoardType s2) { return s1.ID == s2.ID; }
        public static bool operator !=(DataAcquisitionBoardType s1, DataAcquisitionBoardType s2) { return s1.ID != s2.ID; }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// The cast unboxes obj. A boxed value of another type throws InvalidCastException and null
        /// throws NullReferenceException; both are caught and reported as false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                DataAcquisitionBoardType ct = (DataAcquisitionBoardType)obj;
                return ct == this;
            }
            catch
            {
                return false;
            }
        }
        public bool IsEquals(int value)
        {
            return value == ID;
        }
        /// <summary>
        /// Unlike DeviceType.Parse, a miss returns Unknown rather than null, since a struct cannot
        /// be null. For example, Parse(80) gives DAQM901A, while Parse(50) and Parse(300) give
        /// Unknown.
        /// </summary>
        public static DataAcquisitionBoardType Parse(int id)
        {
            var q = from c in DataAcquisitionBoardType.GetAllModes() where c.ID == id select c;
            if (q == null) return Unknown;
            DataAcquisitionBoardType[] c1 = q.ToArray<DataAcquisitionBoardType>();
            return c1.Length == 0 ? Unknown : c1[0];
        }

        /// <summary>
        /// Builds the three DAQ module kinds on each call and returns true when this value's ID is
        /// 70, 80 or 90, using the ID-only ==.
        /// </summary>
        public bool IsDAQ970()
        {
            List<DataAcquisitionBoardType> dataAcquisitionBoardTypes = new List<DataAcquisitionBoardType>() { DAQM900A, DAQM901A, DAQM902A };
            foreach (var item in dataAcquisitionBoardTypes)
            {
                if (item == this) return true;
            }
            return false;
        }
        #endregion
    }

}
