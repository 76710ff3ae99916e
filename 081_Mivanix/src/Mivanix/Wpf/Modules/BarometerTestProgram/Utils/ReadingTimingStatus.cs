/*
 * Defines the fixed reading-timing states Unknown, NoStartup, Timing and CollectData as static
 * prototypes with IDs -1 to 2 and localization keys. ChangeToStatus in the base class calls
 * CreateInstance to copy a prototype's ID, XKey and DefaultName into a new object. Timing
 * therefore starts on the copy, not on the shared prototype.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Utils
{
    public class ReadingTimingStatus : ProgramStatusBase
    {
        // In .cctor, set the static members
        static ReadingTimingStatus()
        {
            // Unknown uses the same XKey as TemperatureControlStatus.Unknown, so both show the
            // same localized name; Name falls back to DefaultName when the key has no text.
            Unknown = new ReadingTimingStatus() { ID = -1, DefaultName = "Unknown", XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_UNKNOWN" };
            NoStartup = new ReadingTimingStatus() { ID = 0, DefaultName = "NoStartup", XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_NOSTARTUP" };
            Timing = new ReadingTimingStatus() { ID = 1, DefaultName = "Timing", XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_TIMING" };
            CollectData = new ReadingTimingStatus() { ID = 2, DefaultName = "CollectData", XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_COLLECTDATA" };
        }


        /// <summary>
        /// private 建構函式。
        /// </summary>
        private ReadingTimingStatus()
        { 
        }


        /// <summary>
        /// 建立衍生物件。
        /// </summary>
        /// <returns></returns>
        public override ProgramStatusBase CreateInstance()
        {
            return new ReadingTimingStatus() { ID = this.ID, XKey = this.XKey, DefaultName = this.DefaultName };
        }
        

        #region Define Status

        /// <summary>
        /// 未知。
        /// </summary>
        internal static ReadingTimingStatus Unknown;

        /// <summary>
        /// 未啟動狀態。
        /// </summary>
        internal static ReadingTimingStatus NoStartup;

        /// <summary>
        /// 計時中狀態。
        /// </summary>
        internal static ReadingTimingStatus Timing;

        /// <summary>
        /// 收集資料狀態。
        /// </summary>
        internal static ReadingTimingStatus CollectData;

        #endregion
    }
}
