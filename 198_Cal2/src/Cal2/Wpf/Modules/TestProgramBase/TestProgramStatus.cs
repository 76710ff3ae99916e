/*
 * Defines a fixed set of shared status objects for a test program run, each carrying a numeric ID,
 * a language key and a display name. They are built once in the static constructor and reached
 * through static properties. The constructor is private, so no other instances exist, and Equals
 * and GetHashCode compare by reference. Display text comes from LanguageHelper by key, with the
 * English name as fallback. GetData lists a subset of the statuses, and Parse maps an ID back to a
 * status by searching that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TestProgramBase
{
    /// <summary>
    /// 校验程序状态
    /// </summary>
    [Serializable]
    public class TestProgramStatus
    {
        /// <summary>
        /// Builds a new list on each call holding 16 of the 24 statuses. Adjusting, KeepPressure,
        /// SetSolenoidValve, Blowdown, WaitForGear, SettingSource, WaitForStable and
        /// WaitForManualCollectingData are absent, so Parse can never return them. The list order
        /// decides which status Parse returns for a shared ID.
        /// </summary>
        public static List<TestProgramStatus> GetData()
        {
            List<TestProgramStatus> lst = new List<TestProgramStatus>() { NoStartup, Initializing, Calibrating, CollectingData, RedoCalCurrentPoint, CalPreviousPoint,
                                                                           CalNextPoint, Stopping,Stopped, Pausing, Paused, Finished, ProgramException, Exercising, ExerciseFinishing, OverPressure, };
            return lst;
        }

        /// <summary>
        /// Not unique: several statuses share 20 or 30, as set in the static constructor.
        /// </summary>
        private int _ID;
        private string _xKey = "";
        private string _Name = "";
        /// <summary>
        /// Backing fields for the shared instances; each is assigned exactly once, in the static
        /// constructor, whether or not it is marked readonly.
        /// </summary>
        private static readonly TestProgramStatus _NoStartup;
        private static TestProgramStatus _Initializing;
        private static TestProgramStatus _Calibrating;
        private static TestProgramStatus _Adjusting;
        private static readonly TestProgramStatus _RedoCalCurrentPoint;
        private static readonly TestProgramStatus _CalNextPoint;
        private static readonly TestProgramStatus _CalPreviousPoint;
        private static readonly TestProgramStatus _CollectingData;
        private static readonly TestProgramStatus _Stopped;
        private static TestProgramStatus _Stopping;
        private static readonly TestProgramStatus _Pausing;
        private static readonly TestProgramStatus _Paused;
        private static readonly TestProgramStatus _Finished;
        private static readonly TestProgramStatus _ProgramException;
        private static TestProgramStatus _Exercising;
        private static TestProgramStatus _ExerciseFinishing;
        private static TestProgramStatus _OverPressure;
        private static TestProgramStatus _KeepPressure;
        private static TestProgramStatus _SetSolenoidValve;
        private static TestProgramStatus _Blowdown;
        private static TestProgramStatus _WaitForGear;
        private static TestProgramStatus _SettingSource;
        private static TestProgramStatus _WaitForStable;
        private static TestProgramStatus _WaitForManualCollectingData;
        /// <summary>
        /// Stores the fallback name, then replaces it with the translated text when LanguageHelper
        /// returns a non-empty string for the key. Name therefore holds the text of whatever
        /// language was active when the type was first initialized.
        /// </summary>
        private TestProgramStatus(int id, string name, string key)
        {
            _ID = id;
            _Name = name;
            _xKey = key;
            string n = LanguageHelper.Instance.GetString(_xKey);
            if (!string.IsNullOrEmpty(n))
            {
                _Name = n;
            }
        }
        /// <summary>
        /// Runs once before the type is first used, so every static property returns a non-null
        /// instance. IDs repeat: 20 is shared by Calibrating, Adjusting and CollectingData, and 30
        /// by RedoCalCurrentPoint, CalNextPoint, CalPreviousPoint and Stopping, so the ID alone
        /// cannot tell these apart.
        /// </summary>
        static TestProgramStatus()
        {
            _NoStartup = new TestProgramStatus(0, "No startup", "LANG_DOMAIN_TESTPROGRAMSTATUS_NOSTARTUP");
            _Initializing = new TestProgramStatus(10, "Initializing", "LANG_DOMAIN_TESTPROGRAMSTATUS_INITIALIZING");
            _Calibrating = new TestProgramStatus(20, "Testing", "LANG_DOMAIN_TESTPROGRAMSTATUS_CALIBRATING");
            _Adjusting = new TestProgramStatus(20, "Calibrating", "LANG_DOMAIN_TESTPROGRAMSTATUS_ADJUSTING");
            _CollectingData = new TestProgramStatus(20, "Collecting", "LANG_DOMAIN_TESTPROGRAMSTATUS_COLLECTINGDATA");
            _RedoCalCurrentPoint = new TestProgramStatus(30, "Redo...", "LANG_DOMAIN_TESTPROGRAMSTATUS_REDOCALCURRENTPOINT");
            _CalNextPoint = new TestProgramStatus(30, "Next Point...", "LANG_DOMAIN_TESTPROGRAMSTATUS_CALNEXTPOINT");
            _CalPreviousPoint = new TestProgramStatus(30, "Previous Point...", "LANG_DOMAIN_TESTPROGRAMSTATUS_CALPREVIOUSPOINT");
            _Stopping = new TestProgramStatus(30, "Stopping...", "LANG_DOMAIN_TESTPROGRAMSTATUS_STOPPING");
            _Stopped = new TestProgramStatus(40, "Stopped", "LANG_DOMAIN_TESTPROGRAMSTATUS_STOPPED");
            _Pausing = new TestProgramStatus(50, "Pausing", "LANG_DOMAIN_TESTPROGRAMSTATUS_PAUSING");
            _Paused = new TestProgramStatus(60, "Paused", "LANG_DOMAIN_TESTPROGRAMSTATUS_PAUSED");
            _Finished = new TestProgramStatus(70, "Finished", "LANG_DOMAIN_TESTPROGRAMSTATUS_FINISHED");
            _ProgramException = new TestProgramStatus(80, "Program Exception", "LANG_DOMAIN_TESTPROGRAMSTATUS_PROGRAMEXCEPTION");
            _Exercising = new TestProgramStatus(90, "Exercising", "LANG_DOMAIN_TESTPROGRAMSTATUS_EXERCISING");
            _ExerciseFinishing = new TestProgramStatus(100, "Exercise Finishing", "LANG_DOMAIN_TESTPROGRAMSTATUS_EXERCISEFINISHING");
            _OverPressure = new TestProgramStatus(110, "Over Pressure...", "LANG_DOMAIN_TESTPROGRAMSTATUS_OVERPRESSURE");
            _KeepPressure = new TestProgramStatus(120, "Keep Pressure...", "LANG_DOMAIN_TESTPROGRAMSTATUS_KEEPPRESSURE");
            _SetSolenoidValve = new TestProgramStatus(130, "Set SolenoidValve...", "LANG_DOMAIN_TESTPROGRAMSTATUS_SETSOLENOIDVALVE");
            _Blowdown = new TestProgramStatus(140, "Blowndown", "LANG_DOMAIN_TESTPROGRAMSTATUS_BLOWDOWN");
            _WaitForGear = new TestProgramStatus(200, "WaitForGear", "LANG_DOMAIN_TESTPROGRAMSTATUS_WAITFORGEAR");
            _SettingSource = new TestProgramStatus(210, "SettingSource", "LANG_DOMAIN_TESTPROGRAMSTATUS_SETTINGSOURCE");
            _WaitForStable = new TestProgramStatus(220, "WaitForStable", "LANG_DOMAIN_TESTPROGRAMSTATUS_WAITFORSTABLE");
            _WaitForManualCollectingData = new TestProgramStatus(300, "WaitForManualCollectingData", "LANG_DOMAIN_TESTPROGRAMSTATUS_WAITFORMANUALCOLLECTINGDATA");

        }
        /// <summary>
        /// Each property returns the same instance on every call, which is what lets callers test a
        /// status with ==.
        /// </summary>
        public static TestProgramStatus OverPressure { get { return _OverPressure; } }
        public static TestProgramStatus KeepPressure { get { return _KeepPressure; } }
        public static TestProgramStatus SetSolenoidValve { get { return _SetSolenoidValve; } }
        public static TestProgramStatus Exercising { get { return _Exercising; } }
        public static TestProgramStatus ExerciseFinishing { get { return _ExerciseFinishing; } }
        public static TestProgramStatus RedoCalCurrentPoint { get { return _RedoCalCurrentPoint; } }
        public static TestProgramStatus CalNextPoint { get { return _CalNextPoint; } }
        public static TestProgramStatus CalPreviousPoint { get { return _CalPreviousPoint; } }
        public static TestProgramStatus CollectingData { get { return _CollectingData; } }
        public static TestProgramStatus Stopped { get { return _Stopped; } }
        public static TestProgramStatus Pausing { get { return _Pausing; } }
        public static TestProgramStatus Paused { get { return _Paused; } }
        public static TestProgramStatus Finished { get { return _Finished; } }
        public static TestProgramStatus ProgramException { get { return _ProgramException; } }
        public static TestProgramStatus NoStartup { get { return _NoStartup; } }
        public static TestProgramStatus Initializing { get { return _Initializing; } }
        public static TestProgramStatus Calibrating { get { return _Calibrating; } }
        public static TestProgramStatus Adjusting { get { return _Adjusting; } }
        public static TestProgramStatus Stopping { get { return _Stopping; } }
        public static TestProgramStatus Blowdown { get { return _Blowdown; } }
        public static TestProgramStatus WaitForGear { get { return _WaitForGear; } }
        public static TestProgramStatus SettingSource { get { return _SettingSource; } }
        public static TestProgramStatus WaitForStable { get { return _WaitForStable; } }
        public static TestProgramStatus WaitForManualCollectingData { get { return _WaitForManualCollectingData; } }

        /// <summary>
        /// The setters change the shared instance itself, so a change is seen by every holder of
        /// that status.
        /// </summary>
        public int ID { get { return _ID; } set { _ID = value; } }
        public string xKey { get { return _xKey; } set { _xKey = value; } }
        public string Name { get { return _Name; } set { _Name = value; } }

        /// <summary>
        /// Queries LanguageHelper again on every call, unlike Name, which was fixed at
        /// construction, so the text follows a later language change. If the lookup is empty, the
        /// stored Name is returned.
        /// </summary>
        public override string ToString()
        {
            string x = LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(x)) return Name;
            else return x;
        }

        /// <summary>
        /// Equality is by reference, since == has no overload here: two statuses are equal only
        /// when they are the same object, even if ID, key and Name all match. A deserialized copy
        /// is a separate object and so is not equal to the static instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TestProgramStatus)
            {
                TestProgramStatus tps = (TestProgramStatus)obj;

                return tps == this;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the object identity hash, matching the reference equality in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the first status in GetData order whose ID matches, or null when none does. For
        /// example, Parse(20) finds Calibrating before CollectingData, Parse(30) finds
        /// RedoCalCurrentPoint, and Parse(120) returns null because KeepPressure is not in the
        /// list.
        /// </summary>
        public static TestProgramStatus Parse(int id)
        {
            var array = GetData().Where(xx => xx.ID == id);
            if (array == null) return null;
            TestProgramStatus[] array1 = array.ToArray();
            return array1.Length == 0 ? null : array1[0];
        }
    }
}
