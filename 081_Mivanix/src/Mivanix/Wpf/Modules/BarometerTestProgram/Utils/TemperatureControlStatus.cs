/*
 * Defines the temperature-control progress states Unknown, Standby, Control, Stable and
 * CollectData as static prototypes built once by the static constructor. Because the constructor
 * is private, instances come only from these fields or from CreateInstance. ChangeToStatus uses
 * CreateInstance to copy a state before optionally starting its timer.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Utils
{
    /// <summary>
    /// 溫度程式進度狀態。
    /// </summary>
    public class TemperatureControlStatus : ProgramStatusBase
    {
        // In .cctor, set the static members
        static TemperatureControlStatus()
        {
            // IDs run from -1 to 3 in the order listed; the fields are not readonly, so code in
            // the assembly can replace them.
            Unknown = new TemperatureControlStatus() { ID = -1, DefaultName = "Unknown", XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_UNKNOWN" };
            Standby = new TemperatureControlStatus() { ID = 0, DefaultName = "Standby", XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_STANDBY" };
            Control = new TemperatureControlStatus() { ID = 1, DefaultName = "Control", XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_CONTROL" };
            Stable = new TemperatureControlStatus() { ID = 2, DefaultName = "Stable", XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_STABLE" };
            CollectData = new TemperatureControlStatus() { ID = 3, DefaultName = "CollectData", XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_COLLECTDATA" };
        }


        /// <summary>
        /// private 建構函式。
        /// </summary>
        private TemperatureControlStatus()
        {
        }


        /// <summary>
        /// 建立衍生物件。
        /// </summary>
        /// <returns></returns>
        public override ProgramStatusBase CreateInstance()
        {
            // Copies only the identity fields; StartAt, Duration and the timer start fresh, so two
            // copies of Stable time independently.
            return new TemperatureControlStatus() { ID = this.ID, XKey = this.XKey, DefaultName = this.DefaultName };
        }


        #region Define Status

        /// <summary>
        /// 未知。
        /// </summary>
        internal static TemperatureControlStatus Unknown;

        /// <summary>
        /// 待機狀態。
        /// </summary>
        internal static TemperatureControlStatus Standby;

        /// <summary>
        /// 控制狀態。
        /// </summary>
        internal static TemperatureControlStatus Control;

        /// <summary>
        /// 穩定狀態。
        /// </summary>
        internal static TemperatureControlStatus Stable;

        /// <summary>
        /// 收集資料狀態。
        /// </summary>
        internal static TemperatureControlStatus CollectData;

        #endregion
    }
}
