/*
 * Defines a closed set of 21 shared status objects for a temperature test program. Each one pairs
 * an integer ID with a built-in English name and a localization key. The static constructor builds
 * every instance through the private constructor, and the static properties hand out those same
 * instances. Because equality is by reference, callers compare a status against these properties,
 * and Parse maps an ID back to an instance. ToString produces the localized display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.TemperatureCalBase
{
    [Serializable]
    public class TemperatureTestProgramStatus
    {
        #region Static Constructor
        /// <summary>
        /// Runs once, before any static property is first read, so none of the properties returns
        /// null after that point. IDs mostly step by 10 from 0 to 210. ChannelVerifing sits at 15,
        /// between Initializing at 10 and Calibrating at 20. No instance refers to another, so the
        /// order of these assignments does not matter.
        /// </summary>
        static TemperatureTestProgramStatus()
        {
            _NoStartup = new TemperatureTestProgramStatus(0, "No startup", "LANG_DOMAIN_TESTPROGRAMSTATUS_NOSTARTUP");
            _Initializing = new TemperatureTestProgramStatus(10, "Initializing", "LANG_DOMAIN_TESTPROGRAMSTATUS_INITIALIZING");
            _ChannelVerifing = new TemperatureTestProgramStatus(15, "ChannelVerifing", "LANG_DOMAIN_TESTPROGRAMSTATUS_VERIFYCHANNEL");
            _Calibrating = new TemperatureTestProgramStatus(20, "Testing", "LANG_DOMAIN_TESTPROGRAMSTATUS_CALIBRATING");
            _Stopping = new TemperatureTestProgramStatus(30, "Stopping...", "LANG_DOMAIN_TESTPROGRAMSTATUS_STOPPING");
            _Stopped = new TemperatureTestProgramStatus(40, "Stopped", "LANG_DOMAIN_TESTPROGRAMSTATUS_STOPPED");
            _ControllingTemperature = new TemperatureTestProgramStatus(50, "Controlling Temperature...", "LANG_DOMAIN_TESTPROGRAMSTATUS_CONTROLLING_TEMPERATURE");
            _BalancingTemperature = new TemperatureTestProgramStatus(60, "Balancing Temperature...", "LANG_DOMAIN_TESTPROGRAMSTATUS_BALANCING_TEMPERATURE");
            _WaitingStability = new TemperatureTestProgramStatus(70, "Waiting temperature stability...", "LANG_DOMAIN_TESTPROGRAMSTATUS_WAITING_TEMPERATURE_STABILITY");
            _KeepTemperature = new TemperatureTestProgramStatus(80, "Keeping Temperature...", "LANG_DOMAIN_TESTPROGRAMSTATUS_KEEPING_TEMPERATURE");
            _CollectingData = new TemperatureTestProgramStatus(90, "Collecting", "LANG_DOMAIN_TESTPROGRAMSTATUS_COLLECTINGDATA");
            _Finished = new TemperatureTestProgramStatus(100, "Finished", "LANG_DOMAIN_TESTPROGRAMSTATUS_FINISHED");
            _ProgramException = new TemperatureTestProgramStatus(110, "Program Exception", "LANG_DOMAIN_TESTPROGRAMSTATUS_PROGRAMEXCEPTION");
            _OverTemperature = new TemperatureTestProgramStatus(120, "Over Temperature", "LANG_DOMAIN_TESTPROGRAMSTATUS_OVERTEMPERATURE");
            _CollectColdJunction = new TemperatureTestProgramStatus(130, "Collect Cold Junction", "LANG_DOMAIN_TESTPROGRAMSTATUS_COLLECTCOLDJUNCTION_TEMPERATURE");
            _CapturingSwitchAction = new TemperatureTestProgramStatus(140, "Capturing Action", "LANG_DOMAIN_TESTPROGRAMSTATUS_CAPTURING_SWITCH_ACTION");
            _WaittingCollectionDevice = new TemperatureTestProgramStatus(150, "Waiting colection device", "LANG_DOMAIN_TESTPROGRAMSTATUS_WAITING_COLLECTION_DEVICE");
            _WaitTemperatureController = new TemperatureTestProgramStatus(160, "Waiting temperature controller", "LANG_DOMAIN_TESTPROGRAMSTATUS_WAITING_TEMPERATURECONTROLLER");
            _StoppingCollectingData = new TemperatureTestProgramStatus(170, "Stopping Collecting...", "LANG_DOMAIN_TESTPROGRAMSTATUS_STOPCOLLECTINGDATA");
            _WaiteTimeBeforeReading = new TemperatureTestProgramStatus(180, "Waiting Collecting...", "LANG_DOMAIN_TESTPROGRAMSTATUS_WAITINGCOLLECTINGDATA");
            _JudgingStableBeforCollectingData = new TemperatureTestProgramStatus(190, "Judging Stable...", "LANG_DOMAIN_TESTPROGRAMSTATUS_BEFORE_COLLECTIONDATA_JUDGINGSTABLE");

            // These two sync statuses take the highest IDs, 200 and 210.
            _TaskSyncBeforeCollecting = new TemperatureTestProgramStatus(200, "Task sync before collecting...", "LANG_DOMAIN_TESTPROGRAMSTATUS_TASK_SYNC_START_COLLECTING_DATA");
            _TaskSyncAfterCollecting = new TemperatureTestProgramStatus(210, "Task sync after collecting...", "LANG_DOMAIN_TESTPROGRAMSTATUS_TASK_SYNC_END_COLLECTING_DATA");
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// These are not readonly, but the shown class assigns them only in the static constructor.
        /// </summary>
        private static TemperatureTestProgramStatus _OverTemperature;
        private static TemperatureTestProgramStatus _WaitingStability;
        private static TemperatureTestProgramStatus _BalancingTemperature;
        private static TemperatureTestProgramStatus _ControllingTemperature;
        private static TemperatureTestProgramStatus _KeepTemperature;

        #endregion

        #region Public Fields
        /// <summary>
        /// Instance defaults that the private constructor always overwrites.
        /// </summary>
        private string _xKey = "";
        private string _Name = "";

        private static readonly TemperatureTestProgramStatus _WaittingCollectionDevice;
        private static readonly TemperatureTestProgramStatus _CollectingData;
        private static readonly TemperatureTestProgramStatus _TaskSyncBeforeCollecting;
        private static readonly TemperatureTestProgramStatus _TaskSyncAfterCollecting;
        private static readonly TemperatureTestProgramStatus _Stopped;
        private static readonly TemperatureTestProgramStatus _Finished;

        private static readonly TemperatureTestProgramStatus _ProgramException;
        private static readonly TemperatureTestProgramStatus _NoStartup;
        private static TemperatureTestProgramStatus _Initializing;
        private static TemperatureTestProgramStatus _ChannelVerifing;
        private static TemperatureTestProgramStatus _Calibrating;
        private static TemperatureTestProgramStatus _Stopping;
        private static TemperatureTestProgramStatus _StoppingCollectingData;
        private static TemperatureTestProgramStatus _WaiteTimeBeforeReading;
        private static TemperatureTestProgramStatus _CollectColdJunction;
        private static TemperatureTestProgramStatus _CapturingSwitchAction;
        private static TemperatureTestProgramStatus _WaitTemperatureController;
        private static TemperatureTestProgramStatus _JudgingStableBeforCollectingData;

        #endregion

        #region Private Methods

        private int _ID;

        /// <summary>
        /// Keeps the English name unless the lookup for the key returns a non-empty string, in
        /// which case that string becomes Name. The private constructor means the instances made in
        /// the static constructor are the only ones code in this class creates.
        /// </summary>
        private TemperatureTestProgramStatus(int id, string name, string key)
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
        /// <summary>
        /// Builds a new list on every call, so a caller can add or remove entries without affecting
        /// other callers. The list holds 14 of the 21 statuses, and its order is not ID order:
        /// CollectingData (90) comes before Stopping (30). ChannelVerifing, ControllingTemperature,
        /// CollectColdJunction, WaitTemperatureController, StoppingCollectingData,
        /// WaiteTimeBeforeReading, JudgingStableBeforCollectingData and both task-sync statuses are
        /// not in it.
        /// </summary>
        public static List<TemperatureTestProgramStatus> GetData()
        {
            List<TemperatureTestProgramStatus> datasource = new List<TemperatureTestProgramStatus>() 
            { 
                NoStartup, Initializing, Calibrating , CollectingData, WaittingCollectionDevice, Stopping , Stopped,
                Finished, ProgramException, KeepTemperature, BalancingTemperature, WaitingStability, OverTemperature, CapturingSwitchAction
            };
            return datasource;
        }

        /// <summary>
        /// Every static property returns the same shared instance on each read, which is what lets
        /// reference comparison in Equals work.
        /// </summary>
        public static TemperatureTestProgramStatus OverTemperature
        {
            get
            {
                return _OverTemperature;
            }
        }
        public static TemperatureTestProgramStatus WaitingStability
        {
            get
            {
                return _WaitingStability;
            }
        }
        public static TemperatureTestProgramStatus BalancingTemperature
        {
            get
            {
                return _BalancingTemperature;
            }
        }
        public static TemperatureTestProgramStatus ControllingTemperature
        {
            get
            {
                return _ControllingTemperature;
            }
        }

        public static TemperatureTestProgramStatus KeepTemperature
        {
            get
            {
                return _KeepTemperature;
            }
        }

        public static TemperatureTestProgramStatus WaittingCollectionDevice
        {
            get
            {
                return _WaittingCollectionDevice;
            }
        }

        public static TemperatureTestProgramStatus CollectingData
        {
            get
            {
                return _CollectingData;
            }
        }

        public static TemperatureTestProgramStatus TaskSyncBeforeCollecting
        {
            get
            {
                return _TaskSyncBeforeCollecting;
            }
        }

        public static TemperatureTestProgramStatus TaskSyncAfterCollecting
        {
            get
            {
                return _TaskSyncAfterCollecting;
            }
        }

        public static TemperatureTestProgramStatus Stopped
        {
            get
            {
                return _Stopped;
            }
        }

        public static TemperatureTestProgramStatus Finished
        {
            get
            {
                return _Finished;
            }
        }

        public static TemperatureTestProgramStatus ProgramException
        {
            get
            {
                return _ProgramException;
            }
        }

        public static TemperatureTestProgramStatus NoStartup
        {
            get
            {
                return _NoStartup;
            }
        }

        public static TemperatureTestProgramStatus Initializing
        {
            get
            {
                return _Initializing;
            }
        }

        public static TemperatureTestProgramStatus ChannelVerifing
        {
            get
            {
                return _ChannelVerifing;
            }
        }

        public static TemperatureTestProgramStatus Calibrating
        {
            get
            {
                return _Calibrating;
            }
        }

        public static TemperatureTestProgramStatus Stopping
        {
            get
            {
                return _Stopping;
            }
        }

        public static TemperatureTestProgramStatus StoppingCollectingData
        {
            get
            {
                return _StoppingCollectingData;
            }
        }

        public static TemperatureTestProgramStatus WaiteTimeBeforeReading
        {
            get
            {
                return _WaiteTimeBeforeReading;
            }
        }

        public static TemperatureTestProgramStatus CollectColdJunction
        {
            get
            {
                return _CollectColdJunction;
            }
        }

        public static TemperatureTestProgramStatus CapturingSwitchAction
        {
            get
            {
                return _CapturingSwitchAction;
            }
        }

        public static TemperatureTestProgramStatus WaitTemperatureController
        {
            get
            {
                return _WaitTemperatureController;
            }
        }

        public static TemperatureTestProgramStatus JudgingStableBeforCollectingData
        {
            get
            {
                return _JudgingStableBeforCollectingData;
            }
        }

        /// <summary>
        /// Setters on ID, xKey and Name change the shared instance itself. Any change is therefore
        /// seen by every holder of that status and by Parse, which matches on ID.
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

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

        /// <summary>
        /// Repeats the language lookup on every call rather than reusing the Name set at
        /// construction. It returns Name only when the lookup result is null or empty.
        /// </summary>
        public override string ToString()
        {
            string strValue = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(strValue)) return Name;
            else return strValue;
        }

        /// <summary>
        /// With no operator overload in this class, the == below compares references. Only the
        /// identical shared instance is equal, and an object with the same ID but a different
        /// reference is not.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TemperatureTestProgramStatus)
            {
                TemperatureTestProgramStatus status = (TemperatureTestProgramStatus)obj;

                return status == this;
            }

            return false;
        }

        /// <summary>
        /// Uses the reference-based hash, which is consistent with the reference equality in
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Searches only the list from GetData, in that list's order. Parse(90) returns
        /// CollectingData. Parse(15) returns null because ChannelVerifing is not in that list, and
        /// so does an ID such as 5 that no status uses.
        /// </summary>
        public static TemperatureTestProgramStatus Parse(int id)
        {
            IEnumerable<TemperatureTestProgramStatus> subFixtureModes = GetData().Where(c => c.ID == id);
            if (subFixtureModes == null) return null;

            // IDs in the GetData list are distinct, so at most one element matches. Taking the
            // first one is then the same as taking the only one.
            TemperatureTestProgramStatus[] subs = subFixtureModes.ToArray();
            return subs.Length == 0 ? null : subs[0];
        }

        #endregion Public Methods
    }
}
