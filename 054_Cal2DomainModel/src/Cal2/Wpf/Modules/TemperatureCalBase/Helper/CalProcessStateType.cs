/*
 * Defines a closed set of calibration process states as struct values, each pairing a numeric ID,
 * an English type name and a localized description. The description comes from
 * LanguageHelper.Instance once, when the type is first used. Because the constructor is private,
 * named states come only from the static properties, which return copies of the private static
 * instances. States are compared with == and !=, which look only at ID. ToString returns the
 * localized description, so a state shown as text displays that description and not its TypeName.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Helper
{
    public struct CalProcessStateType
    {
        /// <summary>
        /// The three fields back the public properties; ID is the only one that equality reads.
        /// </summary>
        private int _ID;
        private String _TypeName;
        private String _Desc;

        /// <summary>
        /// The setter changes only the caller's copy, because the static properties hand out struct
        /// copies. Assigning to a local obtained from Start leaves Start unchanged.
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// An English label kept beside the localized Description; neither ToString nor equality
        /// uses it.
        /// </summary>
        public String TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        public String Description
        {
            get { return _Desc; }
            set { _Desc = value; }
        }

        /// <summary>
        /// The IDs mostly step by ten, with TestSolution at 15 in between; the numeric value is all
        /// that == compares.
        /// </summary>
        private static CalProcessStateType _Start = new CalProcessStateType(10, "Start",
              LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_STARTCALIBRATION"));

        private static CalProcessStateType _TestSolution = new CalProcessStateType(15, "TestSolution",
              LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CALIBRATIONSOLUTION"));

        private static CalProcessStateType _TemperatureControlling = new CalProcessStateType(20,
              "Temperature Controlling",
              LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_CONTROLLING_TEMPERATURE"));

        private static CalProcessStateType _TemperatureFieldStable = new CalProcessStateType(30,
              "Waiting Stability",
              LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STRATEGY_TFIELDBALANCE"));

        private static CalProcessStateType _TemperatureKeeping = new CalProcessStateType(40,
              "Temperature Keeping",
              LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_KEEPING_TEMPERATURE"));

        /// <summary>
        /// This state uses the same language key as TemperatureKeeping, so both show identical text
        /// through ToString and differ only in ID 40 versus 50 and in TypeName.
        /// </summary>
        private static CalProcessStateType _TemperatureKeepingDelay = new CalProcessStateType(50,
              "Temperature Keeping Delay",
              LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_KEEPING_TEMPERATURE"));

        private static CalProcessStateType _JudgeControlDeviation = new CalProcessStateType(60,
              "Judge Control Deviation",
              LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SECONDARY_TEMPERATURE_CONTROLDEVIATION"));

        private static CalProcessStateType _CollectingData = new CalProcessStateType(70,
              "Collecting Data",
              LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STRATEGY_COLLECTDATA"));

        private static CalProcessStateType _Finished = new CalProcessStateType(80, "Finished",
              LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_STRATEGY_TESTCOMPLETED"));

        private static CalProcessStateType _CapturingAction = new CalProcessStateType(90,
              "Capturing Action",
              LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_CAPTURING_SWITCH_ACTION"));

        private static CalProcessStateType _ActionCaptured = new CalProcessStateType(100,
              "Action Captured",
              LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_CAPTURED_SWITCH_ACTION"));

        /// <summary>
        /// Declared last with ID 110, so an ID's size gives no guaranteed position in the sequence
        /// of states.
        /// </summary>
        private static CalProcessStateType _JudgingStableBeforCollectingData = new CalProcessStateType(110,
              "Judging Stable Before Collecting Data",
              LanguageHelper.Instance.GetString("LANG_DOMAIN_TESTPROGRAMSTATUS_BEFORE_COLLECTIONDATA_JUDGINGSTABLE"));
        public static CalProcessStateType Start
        {
            get { return _Start; }
        }

        public static CalProcessStateType TestSolution
        {
            get { return _TestSolution; }
        }

        public static CalProcessStateType TemperatureControlling
        {
            get { return _TemperatureControlling; }
        }

        public static CalProcessStateType TemperatureFieldStable
        {
            get { return _TemperatureFieldStable; }
        }

        public static CalProcessStateType TemperatureKeeping
        {
            get { return _TemperatureKeeping; }
        }

        public static CalProcessStateType TemperatureKeepingDelay
        {
            get { return _TemperatureKeepingDelay; }
        }

        public static CalProcessStateType JudgeControlDeviation
        {
            get { return _JudgeControlDeviation; }
        }

        public static CalProcessStateType CollectingData
        {
            get { return _CollectingData; }
        }

        public static CalProcessStateType CapturingAction
        {
            get { return _CapturingAction; }
        }

        public static CalProcessStateType ActionCaptured
        {
            get { return _ActionCaptured; }
        }

        public static CalProcessStateType Finished
        {
            get { return _Finished; }
        }

        public static CalProcessStateType JudgingStableBeforCollectingData
        {
            get { return _JudgingStableBeforCollectingData; }
        }

        /// <summary>
        /// Private so that outside code cannot create new named states; only
        /// default(CalProcessStateType) with ID 0 and null strings can be built besides the static
        /// ones.
        /// </summary>
        private CalProcessStateType(int id, String typeName, String desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        /// <summary>
        /// Equality rests on ID alone, so two values with ID 30 but different descriptions compare
        /// equal.
        /// </summary>
        public static bool operator ==(CalProcessStateType p1, CalProcessStateType p2)
        {
            if (p1 != null && p2 != null)
            {
                return p1.ID == p2.ID;
            }
            else
            {
                if (p1 == null && p2 == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gives the logical opposite of ==, again deciding by ID.
        /// </summary>
        public static bool operator !=(CalProcessStateType p1, CalProcessStateType p2)
        {
            if (p1 != null && p2 != null)
            {
                return !(p1.ID == p2.ID);
            }
            else
            {
                if (p1 == null && p2 == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns the localized Description, so a default value with no description yields null.
        /// </summary>
        public override string ToString()
        {
            return this.Description;
        }
    }
}
