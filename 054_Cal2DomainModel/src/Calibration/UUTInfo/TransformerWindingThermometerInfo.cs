/*
 * Describes a transformer winding thermometer as a temperature UUT with an optional remote signal.
 * That signal's type can be RTD, transmitter, thermometer or multiplexed, and a multiplexed signal
 * carries a list of sub-signals. IsEnabledTeletransmissionSignal and SignalInfo are the shared
 * state that decides which gears MeasuringItem lists, how wide the panel is, which unit is shown
 * and whether the multichannel switch is used. ParseUUT and ConvertToUUT move both between this
 * object and the UUT. The helper methods find a sub-signal by ID, pick the gear and wire type for
 * a signal, build tooltip text and check that sub-signals have acquisition channels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Selbera.Domain.Electricity;
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 变压器绕组温度计变送器
    /// </summary>
    [Serializable]
    public class TransformerWindingThermometerInfo : TemperatureUUTInfo
    {
        public override List<MeasuringGearBase> MeasuringItem
        {
            get
            {
                List<MeasuringGearBase> list = new List<MeasuringGearBase>();

                // When enabled, the remote-signal gear comes first. An RTD gets the RTD auto
                // range; a transmitter gets the gear parsed from its output unit display, skipped
                // if parsing gives null. Other signal types add nothing here.
                if (IsEnabledTeletransmissionSignal)
                {
                    if (SignalInfo.SignalType == TeletransmissionSignalType.RTD)
                    {
                        list.Add(RTDMeasuringGear.AutoRange);
                    }
                    else if (SignalInfo.SignalType == TeletransmissionSignalType.Transmitter)
                    {
                        MeasuringGearBase gear = MeasuringGearBase.ParseByUnit(SignalInfo.OutputUnit.Display);
                        if (gear != null)
                        {
                            list.Add(gear);
                        }
                    }
                }

                // The switch auto range is always appended, so the list is never empty; with the
                // remote signal off, it is the only entry.
                list.Add(SwitchMeasuringGear.AutoRange);
                return list;
            }
        }

        public override MeasuringGearBase PresentMeasuringGear
        {
            get
            {
                // Always the switch gear, whatever the remote signal is.
                return SwitchMeasuringGear.AutoRange;
            }
        }

        /// <summary>
        /// Off by default. While it is false, MeasuringItem, PanelWith, the unit and the
        /// multichannel check all take their plain paths.
        /// </summary>
        private bool _IsEnabledTeletransmissionSignal = false;
        /// <summary>
        /// 是否使用远传信号
        /// </summary>
        public bool IsEnabledTeletransmissionSignal
        {
            get { return _IsEnabledTeletransmissionSignal; }
            set
            {
                SetPropertyValue(ref _IsEnabledTeletransmissionSignal, value, () => IsEnabledTeletransmissionSignal);
            }
        }

        /// <summary>
        /// Starts as a new instance, so members that read SignalInfo.SignalType have an object
        /// before ParseUUT runs.
        /// </summary>
        private TeletransmissionSignalInfo _SignalInfo = new TeletransmissionSignalInfo();
        /// <summary>
        /// 远传信号
        /// </summary>
        public TeletransmissionSignalInfo SignalInfo
        {
            get { return _SignalInfo; }
            set
            {
                SetPropertyValue(ref _SignalInfo, value, () => SignalInfo);
            }
        }

        public string TeletransmissionSignalUnit
        {
            get
            {
                // Empty unless the remote signal is enabled; the unit comes from
                // GetTeletransmissionSignalUnit applied to the top-level signal.
                return GetTeletransmissionSignalUnit(SignalInfo);
            }
        }

        public override int PanelWith
        {
            get
            {
                if (IsEnabledTeletransmissionSignal)
                {
                    // Width grows by one base width per remote signal. For example, base 100 with
                    // one non-multiplexed signal gives 200, and with three multiplexed sub-signals
                    // gives 100 × 4 = 400.
                    if (SignalInfo.SignalType != TeletransmissionSignalType.Multiplexed)
                        return base.PanelWith * 2;
                    else
                    {
                        // MultiplexedSignalInfoList is read without a null check.
                        int count = SignalInfo.MultiplexedSignalInfoList.Count;
                        return base.PanelWith * (count + 1);
                    }
                }
                else
                    return base.PanelWith;
            }
        }

        public override bool IsNeedEstimateReading
        {
            get
            {
                // Always true for this UUT type, whatever the remote-signal setting.
                return true;
            }
        }

        public TransformerWindingThermometerInfo()
            : base()
        {
        }

        public TransformerWindingThermometerInfo(UUT uut)
            : base(uut)
        {

        }

        public override void ParseUUT(UUT uut)
        {
            // Base parse first; then the remote-signal flag and settings are taken from the UUT.
            base.ParseUUT(uut);
            IsEnabledTeletransmissionSignal = uut.IsEnabledTeletransmissionSignal;
            SignalInfo = uut.TeletransSignalInfo;
        }

        public override UUT ConvertToUUT()
        {
            // The flag and signal settings are added on top of the base conversion.
            UUT uut = base.ConvertToUUT();
            uut.IsEnabledTeletransmissionSignal = IsEnabledTeletransmissionSignal;
            uut.TeletransSignalInfo = SignalInfo;
            return uut;
        }

        /// <summary>
        /// 获取传输信号相关的标准设备参数
        /// </summary>
        public MeasuringGearBase GetTeletransmissionSignalMeasuringGear()
        {
            return GetTeletransmissionSignalMeasuringGear(SignalInfo);
        }

        /// <summary>
        /// 获取传输信号相关的标准设备参数
        /// </summary>
        /// <param name="signal">传输信号</param>
        public MeasuringGearBase GetTeletransmissionSignalMeasuringGear(TeletransmissionSignalInfo signal)
        {
            // RTD gives the RTD auto range. A transmitter gives the current auto range when its
            // output unit is a current unit, otherwise the fixed 50 V gear. Every other type,
            // multiplexed and thermometer included, falls back to the switch gear.
            if (signal.SignalType == TeletransmissionSignalType.RTD)
            {
                return RTDMeasuringGear.AutoRange;
            }
            else if (signal.SignalType == TeletransmissionSignalType.Transmitter)
            {
                if (CurrentUnit.IsUnit(signal.OutputUnit))
                    return CurrentMeasuringGear.AutoRange;
                else
                    return VoltageMeasuringGear.U50V;
            }
            else
            {
                return SwitchMeasuringGear.AutoRange;
            }
        }

        /// <summary>
        /// 获取传输信号相关的电阻线制
        /// </summary>
        public RTDWireType GetTeletransmissionSignalWireType()
        {
            return GetTeletransmissionSignalWireType(SignalInfo.SignalType);
        }

        /// <summary>
        /// 获取传输信号相关的电阻线制
        /// </summary>
        /// <param name="signalType">传输信号类型</param>
        public RTDWireType GetTeletransmissionSignalWireType(TeletransmissionSignalType signalType)
        {
            // The signalType argument only picks the branch; the wire type returned is always the
            // top-level SignalInfo's. Other types use two-wire.
            if (signalType == TeletransmissionSignalType.RTD || signalType == TeletransmissionSignalType.Transmitter)
            {
                return SignalInfo.RTDWire;
            }
            else
            {
                return RTDWireType.Wire2;
            }
        }

        /// <summary>
        /// 获取是否可启用多通道转换开关
        /// </summary>
        public override bool GetEnableMultichannel()
        {
            // When the remote signal is on, multichannel is enabled only for a multiplexed signal;
            // any other type has SignalInfo refreshed before returning false. When it is off, the
            // base class decides.
            if (IsEnabledTeletransmissionSignal)
            {
                bool result = SignalInfo?.SignalType == TeletransmissionSignalType.Multiplexed;
                if (!result)
                    SignalInfo.Refresh();

                return result;
            }
            else
                return base.GetEnableMultichannel();
        }

        public override string GetUUTToolTip()
        {
            // Two lines: the localized name label with the UUT name, then the localized
            // factory-number label with the factory number.
            return string.Format("{0}:{1}\r\n{2}:{3}",
                LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"),
                this.UUTName,
                LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"),
                this.FactoryNo);
        }

        public string GetTeletransmissionSignalInfo(TeletransmissionSignalInfo signal)
        {
            // Falls back to the plain tooltip when the remote signal is off or no signal is given.
            // Otherwise a first line carries the signal's function code and description.
            if (!IsEnabledTeletransmissionSignal || signal == null)
                return GetUUTToolTip();

            string info = string.Format("{0}:{1}, {2}\r\n{3}",
                LanguageHelper.Instance.GetString("LANG_UUT_TELETRANSMISSIONSIGNAL"),
                signal.FunctionCode,
                signal.Description,
                GetUUTToolTip());

            return info;
        }

        public TeletransmissionSignalInfo GetTeletransmissionSignal(string signalID)
        {
            if (!IsEnabledTeletransmissionSignal)
                return null;

            TeletransmissionSignalInfo result = null;
            // Only a multiplexed signal is searched, for the first sub-signal whose ID matches.
            if (SignalInfo.SignalType == TeletransmissionSignalType.Multiplexed)
                result = SignalInfo.MultiplexedSignalInfoList?.Where(t => t.ID == signalID).FirstOrDefault();

            // No match, or a non-multiplexed signal, returns the top-level SignalInfo, so null
            // comes back only when the remote signal is disabled.
            if (result == null)
                result = SignalInfo;

            return result;
        }

        public string GetTeletransmissionSignalUnit(TeletransmissionSignalInfo signalInfo)
        {
            string unit = string.Empty;
            if (IsEnabledTeletransmissionSignal)
            {
                // A thermometer takes the measure range's unit, an RTD reports ohms and a
                // transmitter its output unit display. Multiplexed and any other type leave the
                // string empty, as does a disabled remote signal.
                if (signalInfo.SignalType == TeletransmissionSignalType.Thermometer)
                    unit = MeasureRange.Unit.Display;
                else if (signalInfo.SignalType == TeletransmissionSignalType.RTD)
                    unit = "Ω";
                else if (signalInfo.SignalType == TeletransmissionSignalType.Transmitter)
                    unit = signalInfo.OutputUnit.Display;
            }

            return unit;
        }

        /// <summary>
        /// 验证是否存在转换通道
        /// </summary>
        public override bool VerifyChannel(ObservableCollection<DataAcquisitionChannelInfoBase> channelInfos)
        {
            // A null collection fails verification.
            if (channelInfos == null)
                return false;

            // Each sub-signal that is not a thermometer needs a channel with the same ID. The
            // first one missing returns false, and an empty sub-signal list returns true.
            foreach (TeletransmissionSignalInfo signalInfo in SignalInfo.MultiplexedSignalInfoList)
            {
                // Thermometer sub-signals are not checked against the channels.
                if (signalInfo.SignalType == TeletransmissionSignalType.Thermometer)
                    continue;

                var channelInfo = channelInfos.Where(t => t.ID == signalInfo.ID).FirstOrDefault();
                if (channelInfo == null)
                    return false;
            }

            return true;

        }
    }
}
