/*
 * Describes one collector channel: its position, the value read back, the switch state last
 * reported and the switch value used to set the switch. Each property is a plain field wrapper,
 * and the class is serializable.
 */
using System;
using Cal2.MetrologyBase.Electricity;

namespace Cal2.Device.Base
{
    /// <summary>
    /// 并行数采器通道信息
    /// </summary>
    [Serializable]
    public class ParallelCollectorChannelInfo
    {
        private int _Positioin;

        /// <summary>
        /// 位置
        /// </summary>
        public int Positioin
        {
            get { return _Positioin; }

            set { _Positioin = value; }
        }

        private double _Value;

        /// <summary>
        /// 通道回读的实际数据
        /// </summary>
        public double Value
        {
            get { return _Value; }

            set { _Value = value; }
        }

        /// <summary>
        /// Stays Unknown until a state is read from the channel.
        /// </summary>
        private SwitchStatus _OriginalStatus=SwitchStatus.Unknown;

        /// <summary>
        /// 当前开关的状态参数
        /// </summary>
        public SwitchStatus OriginalStatus
        {
            get { return _OriginalStatus; }
            set { _OriginalStatus = value; }
        }

        /// <summary>
        /// Each channel gets its own SwitchValue, so no two channels share one object unless a
        /// caller assigns it.
        /// </summary>
        private SwitchValue _CurrentSwitchValue = new SwitchValue();

        /// <summary>
        /// 设置值,开关的设置状态通过此状态来控制
        /// </summary>
        public SwitchValue CurrentSwitchValue
        {
            get { return _CurrentSwitchValue; }
            set { _CurrentSwitchValue = value; }
        }


    }
}
