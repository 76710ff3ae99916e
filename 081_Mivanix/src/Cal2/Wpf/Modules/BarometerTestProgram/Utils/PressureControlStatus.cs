/*
 * Defines a fixed set of pressure-control states as shared static instances, from Unknown (ID -1)
 * and Standby (0) through CollectData (5), each with an ID, a fallback name and a localization
 * key. The private constructor means only this class can make instances, so the listed statics are
 * the full set of values. CreateInstance gives callers their own object with the same three values
 * instead of the shared static.
 */
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.BarometerTestProgram.Utils
{
    /// <summary>
    /// 压力控制状态
    /// </summary>
    public class PressureControlStatus : ProgramStatusBase
    {
        #region Static Field
        /// <summary>
        /// 未知状态
        /// </summary>
        internal static PressureControlStatus Unknown = new PressureControlStatus()
        {
            ID = -1,
            DefaultName = "Unknown",
            XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_UNKNOWN"
        };

        /// <summary>
        /// 待机状态
        /// </summary>
        internal static PressureControlStatus Standby = new PressureControlStatus()
        {
            ID = 0,
            DefaultName = "Standby",
            XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_STANDBY"
        };

        /// <summary>
        /// 放气状态
        /// </summary>
        internal static PressureControlStatus Vent = new PressureControlStatus()
        {
            ID = 1,
            DefaultName = "Vent",
            XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_VENT"
        };

        /// <summary>
        /// 加气状态
        /// </summary>
        internal static PressureControlStatus Measure = new PressureControlStatus()
        {
            ID = 2,
            DefaultName = "Measure",
            XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_MEASURE"
        };

        /// <summary>
        /// 稳压状态
        /// </summary>
        internal static PressureControlStatus Control = new PressureControlStatus()
        {
            ID = 3,
            DefaultName = "Control",
            XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_CONTROL"
        };

        /// <summary>
        /// 稳压状态
        /// </summary>
        internal static PressureControlStatus Stable = new PressureControlStatus()
        {
            ID = 4,
            DefaultName = "Stable",
            XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_STABLE"
        };

        /// <summary>
        /// 采集数据
        /// </summary>
        internal static PressureControlStatus CollectData = new PressureControlStatus()
        {
            ID = 5,
            DefaultName = "CollectData",
            XKey = "LANG_MODULE_TESTPROGRAME_PROGRAMSTATUS_COLLECTDATA"
        };
        #endregion

        /// <summary>
        /// 私有构造函数
        /// </summary>
        private PressureControlStatus() { }

        /// <summary> 
        /// 工厂模式，创建一个新的实例 
        /// </summary> 
        public override ProgramStatusBase CreateInstance()
        {
            // The copy is a new reference, so a reference comparison against the static fields
            // fails for it; compare by ID instead. For example, Vent.CreateInstance() yields ID 1
            // and the Vent key, but the result is not the same object as Vent.
            return new PressureControlStatus()
            {
                ID = this.ID,
                XKey = this.XKey,
                DefaultName = this.DefaultName
            };
        }
    }
}
