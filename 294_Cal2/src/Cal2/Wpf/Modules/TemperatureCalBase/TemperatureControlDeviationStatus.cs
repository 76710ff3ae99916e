/*
 * Defines five shared status objects for temperature control deviation. Each one carries a numeric
 * ID, a built-in English name and a localization key. The static constructor builds them once
 * through the private constructor, so callers can reach them only through the static properties
 * and cannot create more. Display text comes from the language lookup by key, and the built-in
 * name is used when that lookup yields nothing.
 */
using System.Text;


namespace Cal2.Wpf.Modules.TemperatureCalBase
{
    public class TemperatureControlDeviationStatus
    {
        private int _ID;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Both the constructor and ToString use this as the lookup key, so assigning it changes
        /// the text ToString returns.
        /// </summary>
        public string xKey
        {
            get
            {
                return _xKey;
            }
            set
            {
                _xKey = value;
            }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        #region Public Fields
        /// <summary>
        /// Starts as an empty string rather than null, but the private constructor always
        /// overwrites both values.
        /// </summary>
        private string _xKey = "";
        private string _Name = "";

        /// <summary>
        /// The static constructor fills each of these once, and nothing else in the class assigns
        /// them.
        /// </summary>
        private static TemperatureControlDeviationStatus _WaitingDetection;
        private static TemperatureControlDeviationStatus _Detecting;
        private static TemperatureControlDeviationStatus _WaitingStability;
        private static TemperatureControlDeviationStatus _OutOfTolerance;
        private static TemperatureControlDeviationStatus _Qualified;

        public static TemperatureControlDeviationStatus WaitingDetection
        {
            get
            {
                return _WaitingDetection;
            }
        }

        public static TemperatureControlDeviationStatus Detecting
        {
            get
            {
                return _Detecting;
            }
        }

        public static TemperatureControlDeviationStatus WaitingStability
        {
            get
            {
                return _WaitingStability;
            }
        }

        public static TemperatureControlDeviationStatus OutOfTolerance
        {
            get
            {
                return _OutOfTolerance;
            }
        }

        public static TemperatureControlDeviationStatus Qualified
        {
            get
            {
                return _Qualified;
            }
        }

        /// <summary>
        /// IDs go up in steps of 10, from 0 for WaitingDetection to 40 for Qualified.
        /// </summary>
        static TemperatureControlDeviationStatus()
        {
            _WaitingDetection = new TemperatureControlDeviationStatus(0, "Waiting...", "LANG_MODULE_TESTCENTER_TEMPERATUREDEVIATION_WAITINGFORDETECTION");
            _Detecting = new TemperatureControlDeviationStatus(10, "Detecting", "LANG_MODULE_TESTCENTER_TEMPERATUREDEVIATION_DETECTING");
            _WaitingStability = new TemperatureControlDeviationStatus(20, "Waiting stability...", "LANG_MODULE_TESTCENTER_TEMPERATUREDEVIATION_WAITINGSTABILITY");
            _OutOfTolerance = new TemperatureControlDeviationStatus(30, "Out of tolerance", "LANG_MODULE_TESTCENTER_TEMPERATUREDEVIATION_OUTOFTOLERANCE");
            _Qualified = new TemperatureControlDeviationStatus(40, "Qualified", "LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED");
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The English name is stored first and is replaced only when the lookup returns a
        /// non-empty string. For a key with no entry, Name stays "Detecting".
        /// </summary>
        private TemperatureControlDeviationStatus(int id, string name, string key)
        {
            _ID = id;
            _Name = name;
            _xKey = key;
            string strValue = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(_xKey);
            if (!string.IsNullOrEmpty(strValue))
            {
                _Name = strValue;
            }
        }
        #endregion


        #region Public Methods
        public override string ToString()
        {
            // Looks the key up again on every call instead of returning Name. It falls back to
            // Name when the result is null or empty.
            string strValue = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(strValue)) return Name;
            else return strValue;
        }
        #endregion
    }
}
