/*
 * Tracks the switch readings of one channel as a view model. The channel is placed by a device
 * index, board number and channel number. There are two parallel sets of readings, the plain one
 * and the set ending in L, and each holds a current status plus two statuses with their action
 * pressures. ClearStatus resets both sets and runs from every constructor, so a new instance
 * starts with Unknown statuses and empty pressures. IsOccurred and IsOccurredL work out whether a
 * switch action was recorded, IsValid checks the current statuses, and Clone copies everything
 * into a new instance.
 */
using System;
using ES = System.Environment;

using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.MetrologyBase.Electricity
{
    public class SwitchValue : SimpleViewModel, ICloneable
    {
        #region 字段

        private int _DeviceIndex;

        private int _ChannelNum;

        private int _BoardNum;

        private SwitchStatus _CurrentStatus;

        /// <summary>
        /// 第一次状态
        /// </summary>
        private SwitchStatus _Status1;

        /// <summary>
        /// 第一次控制的动作压力
        /// </summary>
        private Pressure _ActionPressure1;

        /// <summary>
        /// 第二次状态
        /// </summary>
        private SwitchStatus _Status2;

        /// <summary>
        /// 第二次控制的动作压力
        /// </summary>
        private Pressure _ActionPressure2;

        /// <summary>
        /// Fields ending in L form a second set, parallel to the fields above, and are kept and
        /// cleared the same way.
        /// </summary>
        private SwitchStatus _CurrentStatusL;

        private SwitchStatus _Status1L;

        private Pressure _ActionPressure1L;

        private SwitchStatus _Status2L;

        private Pressure _ActionPressure2L;

        #endregion

        #region 构造
        /// <summary>
        /// Every other constructor chains here, so ClearStatus always runs before any channel
        /// numbers are set.
        /// </summary>
        public SwitchValue()
        {
            this.ClearStatus();
        }

        public SwitchValue(string e, string unit) : this()
        {
        }

        public SwitchValue(int channelNum)
            : this()
        {
            this.ChannelNum = channelNum;
        }

        /// <summary>
        /// Each assignment goes through its property setter rather than writing the field.
        /// </summary>
        public SwitchValue(int deviceIndex, int channelNum, int boardNum)
            : this()
        {
            this.DeviceIndex = deviceIndex;
            this.ChannelNum = channelNum;
            this.BoardNum = boardNum;
        }

        #endregion


        /// <summary>
        /// 装置序号
        /// </summary>
        public int DeviceIndex
        {
            get
            {
                return _DeviceIndex;
            }
            set
            {

                SetPropertyValue(ref _DeviceIndex, value, () => DeviceIndex);

            }
        }
        /// <summary>
        /// 通道号
        /// </summary>
        public int ChannelNum
        {
            get
            {
                return _ChannelNum;
            }
            set
            {

                base.SetPropertyValue(ref _ChannelNum, value, () => ChannelNum);

            }
        }

        /// <summary>
        /// 板卡号
        /// </summary>
        public int BoardNum
        {
            get
            {
                return _BoardNum;
            }
            set
            {

                base.SetPropertyValue(ref _BoardNum, value, () => BoardNum);

            }
        }

        /// <summary>
        /// 真正的开关状态
        /// </summary>
        public SwitchStatus CurrentStatus
        {
            get
            {
                return _CurrentStatus;
            }
            set
            {

                base.SetPropertyValue(ref _CurrentStatus, value, "CurrentStatus");

            }
        }

        /// <summary>
        /// 第一次状态
        /// </summary>
        public SwitchStatus Status1
        {
            get
            {
                return _Status1;
            }
            set
            {

                base.SetPropertyValue(ref _Status1, value, "Status1");

            }
        }

        /// <summary>
        /// 第一次控制的动作压力
        /// </summary>
        public Pressure ActionPressure1
        {
            get
            {
                return _ActionPressure1;
            }
            set
            {
                // Picks the four-argument SetPropertyValue with true only for a value that ==
                // reports equal to the current one but that carries a different SUnit; all other
                // values, including null, use the three-argument overload.
                if (value != null && value == this._ActionPressure1 && value.SUnit != this._ActionPressure1.SUnit)
                {
                    base.SetPropertyValue(ref _ActionPressure1, value, "ActionPressure1", true);
                }
                else
                {
                    base.SetPropertyValue(ref _ActionPressure1, value, "ActionPressure1");
                }
            }
        }

        /// <summary>
        /// 第二次状态
        /// </summary>
        public SwitchStatus Status2
        {
            get
            {
                return _Status2;
            }
            set
            {

                base.SetPropertyValue(ref _Status2, value, "Status2");

            }
        }

        /// <summary>
        /// 第二次控制的动作压力
        /// </summary>
        public Pressure ActionPressure2
        {
            get
            {
                return _ActionPressure2;
            }
            set
            {
                // Same choice of overload as ActionPressure1, applied to the second pressure.
                if (value != null && value == this._ActionPressure2 && value.SUnit != this._ActionPressure2.SUnit)
                {
                    base.SetPropertyValue(ref _ActionPressure2, value, "ActionPressure2", true);
                }
                else
                {
                    base.SetPropertyValue(ref _ActionPressure2, value, "ActionPressure2");
                }
            }
        }

        public bool IsOccurred
        {
            get
            {
                // For example, Status1 Off, Status2 On and a non-empty ActionPressure2 give true;
                // equal statuses, an Unknown Status2 or an empty pressure give false.
                // ActionPressure2 must not be null, because IsEmpty is called on it.
                if (Status1 != Status2 && Status2 != SwitchStatus.Unknown && !ActionPressure2.IsEmpty())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public SwitchStatus CurrentStatusL
        {
            get
            {
                return _CurrentStatusL;
            }
            set
            {

                base.SetPropertyValue(ref _CurrentStatusL, value, "CurrentStatusL");

            }
        }

        public SwitchStatus Status1L
        {
            get
            {
                return _Status1L;
            }
            set
            {

                base.SetPropertyValue(ref _Status1L, value, "Status1L");

            }
        }

        public Pressure ActionPressure1L
        {
            get
            {
                return _ActionPressure1L;
            }
            set
            {

                base.SetPropertyValue(ref _ActionPressure1L, value, "ActionPressure1L");

            }
        }

        public SwitchStatus Status2L
        {
            get
            {
                return _Status2L;
            }
            set
            {

                base.SetPropertyValue(ref _Status2L, value, "Status2L");

            }
        }

        public Pressure ActionPressure2L
        {
            get
            {
                return _ActionPressure2L;
            }
            set
            {

                base.SetPropertyValue(ref _ActionPressure2L, value, "ActionPressure2L");

            }
        }

        public bool IsOccurredL
        {
            get
            {
                // Same test as IsOccurred, applied to the L set; ActionPressure2L must not be
                // null.
                if (Status1L != Status2L && Status2L != SwitchStatus.Unknown && !ActionPressure2L.IsEmpty())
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
        /// 主要是针对实时数据，实时数据一般只有当前状态，当前开关值不为unknown则认为有效。
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            bool res = false;

            // A known status in either set is enough; only when both current statuses are Unknown,
            // as right after ClearStatus, is the result false.
            if (CurrentStatus != SwitchStatus.Unknown
            || CurrentStatusL != SwitchStatus.Unknown)
            {
                res = true;
            }

            return res;
        }

        /// <summary>
        /// 根据输入值。录入发生
        /// </summary>
        /// <param name="source"></param>
        public void CalculateOccurringStatus(SwitchValue source)
        {
            // Uses SwitchStatus inversion, so On becomes Off, Off becomes On, and Unknown stays
            // Unknown in each set.
            this.CurrentStatus = ~source.CurrentStatus;
            this.CurrentStatusL = ~source.CurrentStatusL;
        }

        /// <summary>
        /// 清空状态数据
        /// </summary>
        public virtual void ClearStatus()
        {
            SwitchStatus sunknow = SwitchStatus.Unknown;
            // Chained assignment sets CurrentStatus first, then Status1, then Status2, each
            // through its property setter.
            this.Status2 = this.Status1 = this.CurrentStatus = sunknow;
            Pressure empty = Pressure.Empty;
            this.ActionPressure2 = this.ActionPressure1 = empty;

            this.Status2L = this.Status1L = this.CurrentStatusL = sunknow;
            this.ActionPressure2L = this.ActionPressure1L = Pressure.Empty;


        }

        /// <summary>
        /// 拷贝对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The new instance already runs ClearStatus in its constructor, and every field below
            // then overwrites those defaults.
            SwitchValue sw = new SwitchValue();
            sw.CurrentStatus = this.CurrentStatus;
            sw.Status1 = this.Status1;
            // Each pressure is rebuilt from its P and SUnit, so the clone does not share Pressure
            // objects with the source; all four source pressures must be non-null.
            sw.ActionPressure1 = new Pressure(this.ActionPressure1.P, this.ActionPressure1.SUnit);
            sw.Status2 = this.Status2;
            sw.ActionPressure2 = new Pressure(this.ActionPressure2.P, this.ActionPressure2.SUnit);
            sw.CurrentStatusL = this.CurrentStatusL;
            sw.Status1L = this.Status1L;
            sw.ActionPressure1L = new Pressure(this.ActionPressure1L.P, this.ActionPressure1L.SUnit);
            sw.Status2L = this.Status2L;
            sw.ActionPressure2L = new Pressure(this.ActionPressure2L.P, this.ActionPressure2L.SUnit);

            // The channel location is copied last; ChannelNum, BoardNum and DeviceIndex stay 0
            // until these lines run.
            sw.ChannelNum = this.ChannelNum;
            sw.BoardNum = this.BoardNum;
            sw.DeviceIndex = this.DeviceIndex;
            return sw;
        }
    }



}
