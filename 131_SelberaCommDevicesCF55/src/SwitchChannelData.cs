/*
 * Holds one parsed channel: a name, plus a status and a reading for each of two connections.
 * Unknown and NaN are the defaults that mark a connection the parser could not fill.
 */
using System;

namespace Selbera.Comm.Devices.CF55
{
    /// <summary>
    /// 通道通断状态枚举
    /// </summary>
    public enum SwitchStatus
    {
        /// <summary>
        /// Lies outside 0 and 1, so a connection never assigned from a reading stays distinct from
        /// Open.
        /// </summary>
        Unknown = -999,
        Open = 0,
        Closed = 1,
        /// <summary>Same as <see cref="Closed"/>.</summary>
        Close = Closed,
    }

    /// <summary>
    /// 通道状态数据
    /// </summary>
    public class SwitchChannelData
    {
        private string _ChannelName;//通道名称
        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName
        {
            get { return _ChannelName; }
            set { _ChannelName = value; }
        }

        private SwitchStatus _FirstSwitchStatus = SwitchStatus.Unknown;//第一接线状态
        /// <summary>
        /// 第一接线状态
        /// </summary>
        public SwitchStatus FirstSwitchStatus
        {
            get { return _FirstSwitchStatus; }
            set { _FirstSwitchStatus = value; }
        }

        /// <summary>
        /// NaN rather than 0, so a reading that was never parsed is not taken for a real zero; test
        /// it with double.IsNaN, since NaN never equals itself.
        /// </summary>
        private double _FirstSwitchValue = Double.NaN;//第一接线通道值
        /// <summary>
        /// 第一接线通道值
        /// </summary>
        public double FirstSwitchValue
        {
            get { return _FirstSwitchValue; }
            set { _FirstSwitchValue = value; }
        }


        private SwitchStatus _SecondSwitchStatus = SwitchStatus.Unknown;//第二接线状态
        /// <summary>
        /// 第二接线状态
        /// </summary>
        public SwitchStatus SecondSwitchStatus
        {
            get { return _SecondSwitchStatus; }
            set { _SecondSwitchStatus = value; }
        }

        private double _SecondSwitchValue = Double.NaN;//第二接线通道值
        /// <summary>
        /// 第二接线通道值
        /// </summary>
        public double SecondSwitchValue
        {
            get { return _SecondSwitchValue; }
            set { _SecondSwitchValue = value; }
        }


        /// <summary>
        /// Leaves the Unknown and NaN defaults in place, which is the state DataReceived starts
        /// each channel from.
        /// </summary>
        public SwitchChannelData()
        { }

        /// <summary>
        /// Sets every field through its property, so a record can be built directly without going
        /// through the parser.
        /// </summary>
        public SwitchChannelData(string channelName, SwitchStatus firstStatus, double firstValue, SwitchStatus secondStatus, double secondValue)
        {
            this.ChannelName = channelName;
            this.FirstSwitchStatus = firstStatus;
            this.FirstSwitchValue = firstValue;
            this.SecondSwitchStatus = secondStatus;
            this.SecondSwitchValue = secondValue;
        }

    }
}
