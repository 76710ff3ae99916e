/*
 * Holds three independent flags for one external sensor channel: whether a probe is attached,
 * whether it is a smart probe and whether the channel is enabled. All three start false, and
 * nothing here ties them together.
 */
namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// TCP系列4路外接温度源状态
    /// </summary>
    public class ExternalSensorState
    {
        private bool _Online;

        /// <summary>
        /// 通道探头是否接入
        /// <para>true:已接入;false:无接入</para>
        /// </summary>
        public bool Online
        {
            get { return _Online; }
            set { _Online = value; }
        }

        private bool _IsSmart;

        /// <summary>
        /// 是否智能探头
        /// </summary>
        public bool IsSmart
        {
            get { return _IsSmart; }
            set { _IsSmart = value; }
        }

        private bool _Enable;

        /// <summary>
        /// 获取通道使能状态
        /// </summary>
        public bool Enable
        {
            get { return _Enable; }
            set { _Enable = value; }
        }

        public ExternalSensorState()
        {
        }
    }
}
