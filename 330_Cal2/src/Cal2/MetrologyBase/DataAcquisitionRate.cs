/*
 * Defines a fixed set of data-acquisition rates as struct values, each with a byte ID, a display
 * name and a soft-filter flag. The static constructor builds the five instances once, taking
 * localized names from LanguageHelper at that moment, and the static properties hand out copies of
 * them. Identity rests on ID alone: ==, != and Equals compare IDs, and Parse looks an ID up in the
 * GetAllModes list.
 */
namespace Cal2.MetrologyBase
{
    using System.Collections.Generic;
    using System.Linq;
    using Cal2.Wpf.ModuleBase.Localization;
    using Selbera.Domain;

    /// <summary>
    /// 采数频率
    /// </summary>
    [System.Serializable]
    public struct DataAcquisitionRate
    {
        /// <summary>
        /// The default value of this struct also has ID 0, so an uninitialized DataAcquisitionRate
        /// compares equal to Unknown even though its Name is null.
        /// </summary>
        private static readonly DataAcquisitionRate _Unknown;
        private static DataAcquisitionRate _HIGH;
        private static DataAcquisitionRate _MED;
        private static DataAcquisitionRate _SLOW;
        private static DataAcquisitionRate _MED_UNABLEFILTER;


        private byte _ID;
        private string _Name;
        private bool _EnableSoftFilter;

        /// <summary>
        /// 未知 For Init
        /// </summary>
        public static DataAcquisitionRate Unknown
        {
            get { return _Unknown; }
        }

        /// <summary>
        /// 高 Fast
        /// </summary>
        public static DataAcquisitionRate Fast
        {
            get { return _HIGH; }
        }

        /// <summary>
        /// 中 Medium
        /// </summary>
        public static DataAcquisitionRate Medium
        {
            get { return _MED; }
        }

        /// <summary>
        /// 低 Slow
        /// </summary>
        public static DataAcquisitionRate Slow
        {
            get { return _SLOW; }
        }

        /// <summary>
        /// Shares the name and localization key of Medium but has ID 40 and soft filtering off;
        /// since equality uses ID, it never equals Medium.
        /// </summary>
        public static DataAcquisitionRate MediumUnableFilter
        {
            get { return _MED_UNABLEFILTER; }
        }

        public byte ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public bool EnableSoftFilter
        {
            get { return _EnableSoftFilter; }
            set {  _EnableSoftFilter = value; }
        }


        /// <summary>
        /// Names are resolved once, when the type is first used, so a later change of language does
        /// not rename these instances.
        /// </summary>
        static DataAcquisitionRate()
        {
            _Unknown = new DataAcquisitionRate(0, "Unknown", "LANG_DEVICE_USERDEVICETYPE_UNKNOWN", false);
            _HIGH = new DataAcquisitionRate(10, "HIGH", "LANG_DATAACQUISITIONRATE_HIGH", true);
            _MED = new DataAcquisitionRate(20, "MED", "LANG_DATAACQUISITIONRATE_MED", true);
            _SLOW = new DataAcquisitionRate(30, "SLOW", "LANG_DATAACQUISITIONRATE_SLOW", false);
            _MED_UNABLEFILTER = new DataAcquisitionRate(40, "MED", "LANG_DATAACQUISITIONRATE_MED", false);
        }

        /// <summary>
        /// Starts with the code name and replaces it with the localized text only when the lookup
        /// returns a non-empty string; when the lookup for a key comes back null or empty, Fast
        /// keeps the name HIGH.
        /// </summary>
        private DataAcquisitionRate(byte id, string name, string key, bool softFilter)
        {
            _ID = id;
            _Name = name;
            _EnableSoftFilter = softFilter;
            var str = LanguageHelper.Instance.GetString(key);
            if (!string.IsNullOrEmpty(str))
            {
                _Name = str;
            }
            
        }

        /// <summary>
        /// 所有采数频率
        /// </summary>
        /// <returns></returns>
        public static List<DataAcquisitionRate> GetAllModes()
        {
            // Builds a new list on each call holding Unknown, Fast, Medium and Slow;
            // MediumUnableFilter is absent, and this is the list Parse searches.
            List<DataAcquisitionRate> ar = new List<DataAcquisitionRate>()
                                              {
                                                  DataAcquisitionRate.Unknown, 
                                                  DataAcquisitionRate.Fast, 
                                                  DataAcquisitionRate.Medium,
                                                  DataAcquisitionRate.Slow
                                              };
            return ar;
        }

        /// <summary>
        /// 可用的采数频率
        /// </summary>
        /// <returns></returns>
        public static List<DataAcquisitionRate> GetAvailableModes()
        {
            // Same as GetAllModes but without Unknown, giving three entries.
            List<DataAcquisitionRate> ar = new List<DataAcquisitionRate>()
                                              {
                                                  DataAcquisitionRate.Fast, 
                                                  DataAcquisitionRate.Medium,
                                                  DataAcquisitionRate.Slow
                                              };
            return ar;
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Compares only ID; Name and EnableSoftFilter are ignored, so two values with ID 20 are
        /// equal whatever their flag.
        /// </summary>
        public static bool operator == (DataAcquisitionRate s1, DataAcquisitionRate s2)
        {
            return s1.ID == s2.ID;
        }

        public static bool operator != (DataAcquisitionRate s1, DataAcquisitionRate s2)
        {
            return s1.ID != s2.ID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing throws for null or for any other type, and the catch turns that into
                // false.
                DataAcquisitionRate r = (DataAcquisitionRate)obj;
                return r == this;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Compares an int with the byte ID, so 20 matches Medium and 276 matches nothing, since a
        /// byte cannot exceed 255.
        /// </summary>
        public bool IsEquals(int value)
        {
            return value == this.ID;
        }

        /// <summary>
        /// 根据ID，解析对应的DataAcquisitionRate对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DataAcquisitionRate Parse(int id)
        {
            // Parse(30) yields Slow. Parse(40) yields Unknown, because MediumUnableFilter is not
            // in GetAllModes, and any other unmatched ID also yields Unknown.
            var q = from item in GetAllModes()
                    where item.ID == id
                    select item;
            if (q == null)
                return DataAcquisitionRate.Unknown;

            var rs = q.ToArray();

            return rs.Length == 0 ? DataAcquisitionRate.Unknown : rs[0];
        }
    }
}
