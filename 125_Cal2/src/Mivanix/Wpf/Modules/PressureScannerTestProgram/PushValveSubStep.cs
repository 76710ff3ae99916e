/*
 * Defines a fixed catalog of sub-steps for three push-valve procedures, whose static members are
 * prefixed CalDevive, TwoGasSource and SingleGasSource. Each step carries a numeric ID, a
 * main-step group, a localization key, a fallback name, an image and whether it runs automatically
 * or by hand. The static constructor builds all 24 instances once through the private constructor,
 * which swaps in a translated name when one exists. Static properties expose them, and GetSubStep
 * returns them in ascending ID order within each procedure. Parse finds an ID in that list, and
 * equality is by reference, so the shared instances act as named constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{

    /// <summary>
    /// Instances are mutable through public setters, yet every list from GetSubStep holds the same
    /// shared objects, so changing a property on one returned item changes it for every caller.
    /// </summary>
    [Serializable]
    public class PushValveSubStep
    {
        /// <summary>
        /// IDs are not unique across procedures: 110, 120, 130, 210, 310 and 320 each appear in
        /// more than one procedure, which decides what Parse returns.
        /// </summary>
        private int _ID;

        /// <summary>
        /// Localization key, read again by ToString on every call.
        /// </summary>
        private string _xKey = "";

        /// <summary>
        /// The translation found at construction if it was non-empty, otherwise the fallback text
        /// passed in.
        /// </summary>
        private string _Name = "";

        /// <summary>
        /// Pack URI for a resource in the Cal2 assembly's Images folder; kept as text and not
        /// loaded here.
        /// </summary>
        private string _ImagePath;

        private MainStepType _MainStep = MainStepType.One;

        private SubStepExecuteType _ExecuteType = SubStepExecuteType.Auto;

        #region 
        /// <summary>
        /// One field per catalog entry, readonly and assigned only in the static constructor.
        /// </summary>
        private static readonly PushValveSubStep _CalDevive_TurnDrive;

        private static readonly PushValveSubStep _CalDevive_AutoDriving;

        private static readonly PushValveSubStep _CalDevive_ValveSetting;

        private static readonly PushValveSubStep _CalDevive_TurnClose;

        private static readonly PushValveSubStep _CalDevive_AutoVentPushValvePressure;

        private static readonly PushValveSubStep _CalDevive_ManualVentPushValvePressure;

        private static readonly PushValveSubStep _CalDevive_ManualDriving;

        private static readonly PushValveSubStep _CalDevive_TurnTest;

        private static readonly PushValveSubStep _CalDevive_OnTest;

        private static readonly PushValveSubStep _CalDevive_TestEnd;

        private static readonly PushValveSubStep _CalDevive_ValveReset;

        private static readonly PushValveSubStep _TwoGasSource_Initial;

        private static readonly PushValveSubStep _TwoGasSource_ValveSetting;

        private static readonly PushValveSubStep _TwoGasSource_ManualDriving;

        private static readonly PushValveSubStep _TwoGasSource_OnTest;

        private static readonly PushValveSubStep _TwoGasSource_TestEnd;

        private static readonly PushValveSubStep _TwoGasSource_ValveReset;

        private static readonly PushValveSubStep _SingleGasSource_Initial;

        private static readonly PushValveSubStep _SingleGasSource_ValveSetting;

        private static readonly PushValveSubStep _SingleGasSource_SwitchGasPath;

        private static readonly PushValveSubStep _SingleGasSource_ManualDriving;

        private static readonly PushValveSubStep _SingleGasSource_OnTest;

        private static readonly PushValveSubStep _SingleGasSource_TestEnd;

        private static readonly PushValveSubStep _SingleGasSource_ValveReset;
        #endregion

        /// <summary>
        /// Runs once, on first use of any member of the type, and makes 24 lookups through
        /// LanguageHelper.Instance, so the names stored here reflect the language active at that
        /// moment. If a lookup throws, the type fails to initialize and every later use throws
        /// TypeInitializationException.
        /// </summary>
        static PushValveSubStep()
        {
            // In every entry the hundreds digit of the ID matches the main step: One gives 1xx,
            // Two 2xx, Three 3xx and Four 4xx, and only CalDevive entries use Four.
            _CalDevive_TurnDrive = new PushValveSubStep(MainStepType.One, 110, "请调整旋钮至驱动", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_TURNDRIVE", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/TurnDrive.gif", SubStepExecuteType.Manual);
            _CalDevive_AutoDriving = new PushValveSubStep(MainStepType.One, 120, "自动控压推阀", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_AUTODRIVING", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/OnDrive.gif", SubStepExecuteType.Auto);
            // Same group and image as step 120 but Manual instead of Auto; steps 221 and 222 in
            // group Two pair up the same way.
            _CalDevive_ManualDriving = new PushValveSubStep(MainStepType.One, 121, "请手动控压，压力稳定后点击确定", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_MANUALDRIVING", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/OnDrive.gif", SubStepExecuteType.Manual);
            _CalDevive_ValveSetting = new PushValveSubStep(MainStepType.One, 130, "阀位设置", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_VALVESETTING", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/AtDrive.png", SubStepExecuteType.Auto);
            _CalDevive_TurnClose = new PushValveSubStep(MainStepType.Two, 210, "请调整旋钮至封闭", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_TURNBETWEEN_AUTOVENT", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/TurnClose.gif", SubStepExecuteType.Manual);
            _CalDevive_AutoVentPushValvePressure = new PushValveSubStep(MainStepType.Two, 221, "压力控制器自动排空", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_AUTOVENT", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/OnClose.gif", SubStepExecuteType.Auto);
            _CalDevive_ManualVentPushValvePressure = new PushValveSubStep(MainStepType.Two, 222, "请将压力控制器排空", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_MANUALVENT", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/OnClose.gif", SubStepExecuteType.Manual);
            _CalDevive_TurnTest = new PushValveSubStep(MainStepType.Three, 310, "请调整旋钮至测试位置", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_TURNTEST", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/TurnTest.gif", SubStepExecuteType.Manual);
            _CalDevive_OnTest = new PushValveSubStep(MainStepType.Three, 320, "进行测试", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_ONTEST", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/OnTest.gif", SubStepExecuteType.Auto);
            _CalDevive_ValveReset = new PushValveSubStep(MainStepType.Four, 410, "阀复位", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_VALVERESET", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/AtTest.png", SubStepExecuteType.Auto);
            // Same fallback name and image as CalDevive_TurnDrive, but a different key, ID 420 and
            // ExecuteType Auto instead of Manual.
            _CalDevive_TestEnd = new PushValveSubStep(MainStepType.Four, 420, "请调整旋钮至驱动", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_TESTENDTURNDRIVE", "pack://application:,,,/Cal2;component/Images/CalDevicePushValve/TurnDrive.gif", SubStepExecuteType.Auto);
            // The two gas-source procedures reuse the CalDevive keys for manual driving, valve
            // setting, on test and valve reset. They share the INITIAL and TESTENDVENT keys with
            // each other, so matching steps get the same translated names.
            _TwoGasSource_Initial = new PushValveSubStep(MainStepType.One, 110, "初始化，准备开始", "LANG_MODULE_TESTPROGRAME_SCANNERPUMPSTATUS_INITIAL", "pack://application:,,,/Cal2;component/Images/TwoGasSourcePushValve/Normal.png", SubStepExecuteType.Auto);
            _TwoGasSource_ManualDriving = new PushValveSubStep(MainStepType.One, 120, "请手动控压，压力稳定后点击确定", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_MANUALDRIVING", "pack://application:,,,/Cal2;component/Images/TwoGasSourcePushValve/Output.gif", SubStepExecuteType.Manual);
            _TwoGasSource_ValveSetting = new PushValveSubStep(MainStepType.One, 130, "阀位设置", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_VALVESETTING", "pack://application:,,,/Cal2;component/Images/TwoGasSourcePushValve/Testing.png", SubStepExecuteType.Auto);
            _TwoGasSource_OnTest = new PushValveSubStep(MainStepType.Two, 210, "进行测试", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_ONTEST", "pack://application:,,,/Cal2;component/Images/TwoGasSourcePushValve/Testing.png", SubStepExecuteType.Auto);
            _TwoGasSource_ValveReset = new PushValveSubStep(MainStepType.Three, 310, "阀复位", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_VALVERESET", "pack://application:,,,/Cal2;component/Images/TwoGasSourcePushValve/Testing.png", SubStepExecuteType.Auto);
            _TwoGasSource_TestEnd = new PushValveSubStep(MainStepType.Three, 320, "测试结束，将手泵排空", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_TESTENDVENT", "pack://application:,,,/Cal2;component/Images/TwoGasSourcePushValve/Vent.png", SubStepExecuteType.Auto);
            _SingleGasSource_Initial = new PushValveSubStep(MainStepType.One, 110, "初始化，准备开始", "LANG_MODULE_TESTPROGRAME_SCANNERPUMPSTATUS_INITIAL", "pack://application:,,,/Cal2;component/Images/SingleGasSourcePushValve/Normal.png", SubStepExecuteType.Auto);
            _SingleGasSource_ManualDriving = new PushValveSubStep(MainStepType.One, 120, "请手动控压，压力稳定后点击确定", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_MANUALDRIVING", "pack://application:,,,/Cal2;component/Images/SingleGasSourcePushValve/Output.gif", SubStepExecuteType.Manual);
            _SingleGasSource_ValveSetting = new PushValveSubStep(MainStepType.One, 130, "阀位设置", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_VALVESETTING", "pack://application:,,,/Cal2;component/Images/SingleGasSourcePushValve/Output.gif", SubStepExecuteType.Auto);
            // The only entry with ID 140; apart from it, the TwoGasSource and SingleGasSource
            // procedures use the same IDs.
            _SingleGasSource_SwitchGasPath = new PushValveSubStep(MainStepType.One, 140, "切气路", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_SWITCHGASPATH", "pack://application:,,,/Cal2;component/Images/SingleGasSourcePushValve/Switch.gif", SubStepExecuteType.Manual);
            _SingleGasSource_OnTest = new PushValveSubStep(MainStepType.Two, 210, "进行测试", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_ONTEST", "pack://application:,,,/Cal2;component/Images/SingleGasSourcePushValve/Testing.png", SubStepExecuteType.Auto);
            _SingleGasSource_ValveReset = new PushValveSubStep(MainStepType.Three, 310, "阀复位", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_VALVERESET", "pack://application:,,,/Cal2;component/Images/SingleGasSourcePushValve/Testing.png", SubStepExecuteType.Auto);
            _SingleGasSource_TestEnd = new PushValveSubStep(MainStepType.Three, 320, "测试结束，将手泵排空", "LANG_MODULE_TESTPROGRAME_SCANNERCALDEVICESTATUS_TESTENDVENT", "pack://application:,,,/Cal2;component/Images/SingleGasSourcePushValve/Vent.png", SubStepExecuteType.Auto);
        }

        /// <summary>
        /// Private, so outside code cannot create further steps; apart from serialization, only the
        /// static constructor produces instances.
        /// </summary>
        private PushValveSubStep(MainStepType mainStep, int id, string name, string key, string imagePath, SubStepExecuteType executeType)
        {
            _ID = id;

            _Name = name;
            _xKey = key;
            // A null or empty result keeps the fallback name; any other result replaces it.
            string translateString = LanguageHelper.Instance.GetString(_xKey);

            if (!string.IsNullOrEmpty(translateString))
            {
                _Name = translateString;
            }

            _ImagePath = imagePath;
            _MainStep = mainStep;
            _ExecuteType = executeType;
        }

        /// <summary>
        /// Builds a new list on each call, so callers may reorder or remove items without affecting
        /// one another, but the items are the shared static instances. Order is CalDevive, then
        /// TwoGasSource, then SingleGasSource, each in ascending ID, and Parse relies on that
        /// order.
        /// </summary>
        public static List<PushValveSubStep> GetSubStep()
        {
            return new List<PushValveSubStep>()
            {
                PushValveSubStep.CalDevive_TurnDrive,
                PushValveSubStep.CalDevive_AutoDriving,
                PushValveSubStep.CalDevive_ManualDriving,
                PushValveSubStep.CalDevive_ValveSetting,               
                PushValveSubStep.CalDevive_TurnClose,
                PushValveSubStep.CalDevive_AutoVentPushValvePressure,
                PushValveSubStep.CalDevive_ManualVentPushValvePressure,
                PushValveSubStep.CalDevive_TurnTest,
                PushValveSubStep.CalDevive_OnTest,
                PushValveSubStep.CalDevive_ValveReset,
                PushValveSubStep.CalDevive_TestEnd,

                PushValveSubStep.TwoGasSource_Initial,
                PushValveSubStep.TwoGasSource_ManualDriving,
                PushValveSubStep.TwoGasSource_ValveSetting,
                PushValveSubStep.TwoGasSource_OnTest,     
                PushValveSubStep.TwoGasSource_ValveReset,          
                PushValveSubStep.TwoGasSource_TestEnd,
                
               
                PushValveSubStep.SingleGasSource_Initial,
                PushValveSubStep.SingleGasSource_ManualDriving,
                PushValveSubStep.SingleGasSource_ValveSetting,
                PushValveSubStep.SingleGasSource_SwitchGasPath,
                PushValveSubStep.SingleGasSource_OnTest,
                PushValveSubStep.SingleGasSource_ValveReset,
                PushValveSubStep.SingleGasSource_TestEnd,              
            };
        }

        /// <summary>
        /// Changing ID on a shared instance changes it for all users and changes what Parse finds.
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public String xKey
        {
            get { return _xKey; }
            set { _xKey = value; }
        }
        /// <summary>
        /// Fixed at construction from the translation or the fallback; ToString may return newer
        /// text.
        /// </summary>
        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string ImagePath
        {
            get { return _ImagePath; }
            set { _ImagePath = value; }
        }

        public MainStepType MainStep
        {
            get { return _MainStep; }
            set { _MainStep = value; }
        }

        public SubStepExecuteType ExecuteType
        {
            get { return _ExecuteType; }
            set { _ExecuteType = value; }
        }

        /// <summary>
        /// Each static property returns the same instance on every read; these are the objects
        /// GetSubStep lists and Equals compares by reference.
        /// </summary>
        public static PushValveSubStep CalDevive_TurnDrive
        {
            get { return _CalDevive_TurnDrive; }
        }

        public static PushValveSubStep CalDevive_AutoDriving
        {
            get { return _CalDevive_AutoDriving; }
        }

        public static PushValveSubStep CalDevive_ValveSetting
        {
            get { return _CalDevive_ValveSetting; }
        }

        public static PushValveSubStep CalDevive_TurnClose
        {
            get { return _CalDevive_TurnClose; }
        }

        public static PushValveSubStep CalDevive_AutoVentPushValvePressure
        {
            get { return _CalDevive_AutoVentPushValvePressure; }
        }

        public static PushValveSubStep CalDevive_ManualVentPushValvePressure
        {
            get { return _CalDevive_ManualVentPushValvePressure; }
        }

        public static PushValveSubStep CalDevive_ManualDriving
        {
            get { return _CalDevive_ManualDriving; }
        }

        public static PushValveSubStep CalDevive_TurnTest
        {
            get { return _CalDevive_TurnTest; }
        }
        
        public static PushValveSubStep CalDevive_OnTest
        {
            get { return _CalDevive_OnTest; }
        }

        public static PushValveSubStep CalDevive_TestEnd
        {
            get { return _CalDevive_TestEnd; }
        }

        public static PushValveSubStep CalDevive_ValveReset
        {
            get { return _CalDevive_ValveReset; }
        }

        public static PushValveSubStep TwoGasSource_Initial
        {
            get { return _TwoGasSource_Initial; }
        }

        public static PushValveSubStep TwoGasSource_ValveSetting
        {
            get { return _TwoGasSource_ValveSetting; }
        }

        public static PushValveSubStep TwoGasSource_ManualDriving
        {
            get { return _TwoGasSource_ManualDriving; }
        }

        public static PushValveSubStep TwoGasSource_OnTest
        {
            get { return _TwoGasSource_OnTest; }
        }

        public static PushValveSubStep TwoGasSource_TestEnd
        {
            get { return _TwoGasSource_TestEnd; }
        }

        public static PushValveSubStep TwoGasSource_ValveReset
        {
            get { return _TwoGasSource_ValveReset; }
        }

        public static PushValveSubStep SingleGasSource_Initial
        {
            get { return _SingleGasSource_Initial; }
        }

        public static PushValveSubStep SingleGasSource_ValveSetting
        {
            get { return _SingleGasSource_ValveSetting; }
        }

        public static PushValveSubStep SingleGasSource_SwitchGasPath
        {
            get { return _SingleGasSource_SwitchGasPath; }
        }

        public static PushValveSubStep SingleGasSource_ManualDriving
        {
            get { return _SingleGasSource_ManualDriving; }
        }

        public static PushValveSubStep SingleGasSource_OnTest
        {
            get { return _SingleGasSource_OnTest; }
        }

        public static PushValveSubStep SingleGasSource_TestEnd
        {
            get { return _SingleGasSource_TestEnd; }
        }

        public static PushValveSubStep SingleGasSource_ValveReset
        {
            get { return _SingleGasSource_ValveReset; }
        }
        
        /// <summary>
        /// Looks the key up again on every call instead of using Name, so after a language change
        /// this text follows the current language while Name keeps the one from static
        /// construction; a null or empty lookup falls back to Name.
        /// </summary>
        public override string ToString()
        {
            string translateString = LanguageHelper.Instance.GetString(xKey);

            if (string.IsNullOrEmpty(translateString))
            {
                return Name;
            }

            return translateString;
        }

        /// <summary>
        /// val == this compares references, since the class defines no == operator. Two distinct
        /// objects with the same ID, key and name are not equal, e.g. a deserialized copy of
        /// TwoGasSource_OnTest does not equal the static instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is PushValveSubStep)
            {
                PushValveSubStep val = (PushValveSubStep)obj;
                return val == this;
            }

            return false;
        }

        /// <summary>
        /// The identity hash agrees with the reference equality in Equals, so the shared instances
        /// behave consistently as dictionary keys and set members.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the first entry in GetSubStep order with a matching ID, or null if none matches.
        /// Parse(140) gives SingleGasSource_SwitchGasPath, Parse(110) gives CalDevive_TurnDrive
        /// although both gas-source Initial steps also use 110, and Parse(500) gives null.
        /// </summary>
        public static PushValveSubStep Parse(int id)
        {
            // GetSubStep is called here, building a fresh list; the ID filter runs when ToArray
            // enumerates the query.
            var query = from reg in GetSubStep() where reg.ID == id select reg;

            if (query == null)
            {
                return null;
            }

            var regs = query.ToArray();

            return regs.Length == 0 ? null : regs[0];
        }
    }
}
