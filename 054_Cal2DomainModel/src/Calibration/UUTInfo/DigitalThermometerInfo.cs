/*
 * Describes a digital thermometer under test that can also give a measured output signal. ParseUUT
 * copies several values from a UUT record: the output enable flag, output accuracy, signal range
 * and unit, output resolution and RTD indicator. ConvertToUUT writes the same fields back, so both
 * methods must change together when a field is added. When the output is enabled, the signal's
 * unit adds a measuring gear and the channel needs configuring. SetChannelInfo points indicator
 * channels at that gear, and switch channels go to auto-range. GetOutputTolerance turns the
 * accuracy percentage into a band in output units, and GetConverter picks the sensor conversion.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Device.Base.Multimeters;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class DigitalThermometerInfo : ThermometerInfo
    {
        #region 电子温度计实测信号
        private TemperatureAccuracy _DigitalThermometerAccuracy;
        /// <summary>
        /// 数字温度指示仪准确度
        /// </summary>
        public TemperatureAccuracy DigitalThermometerAccuracy
        {
            // Created on first read so ParseUUT and other readers can set Value without a null
            // check; this default is stored straight into the field, so no change notification is
            // raised for it.
            get
            {
                if (_DigitalThermometerAccuracy == null)
                {
                    _DigitalThermometerAccuracy = new TemperatureAccuracy();
                }
                return _DigitalThermometerAccuracy;
            }
            set
            {
                SetPropertyValue(ref _DigitalThermometerAccuracy, value, () => DigitalThermometerAccuracy);
            }
        }

        /// <summary>
        /// Stays null until ParseUUT copies the record's second resolution, and a null is written
        /// back unchanged by ConvertToUUT.
        /// </summary>
        private double? _OutputResolution = null;
        /// <summary>
        /// 输出分辨力
        /// </summary>
        public double? OutputResolution
        {
            get
            {
                return _OutputResolution;
            }
            set
            {
                SetPropertyValue(ref _OutputResolution, value, () => OutputResolution);
            }
        }

        /// <summary>
        /// When true, the output signal takes part in gear selection, channel configuration and
        /// channel setup below.
        /// </summary>
        private bool _IsDigitalThermometerOutputEnable = false;
        /// <summary>
        /// 实测
        /// </summary>
        public bool IsDigitalThermometerOutputEnable
        {
            get
            {
                return _IsDigitalThermometerOutputEnable;
            }
            set
            {
                SetPropertyValue(ref _IsDigitalThermometerOutputEnable, value, () => IsDigitalThermometerOutputEnable);
            }
        }

        private Signal _OutputSignal;//示值和输出配置信号
        /// <summary>
        /// Recreated on read whenever the field is null, so reading this property never yields
        /// null.
        /// </summary>
        public Signal OutputSignal
        {
            get
            {
                if (_OutputSignal == null)
                    _OutputSignal = new Signal();
                return _OutputSignal;
            }
            set
            {
                this.SetPropertyValue(ref _OutputSignal, value, "OutputSignal");
            }
        }
        #endregion

        public override List<MeasuringGearBase> MeasuringItem
        {
            get
            {
                // With output enabled and a unit that ParseByUnit recognises, the list holds the
                // output gear first and auto-range second. If the unit parses to null, or output
                // is disabled, only auto-range is returned.
                if (IsDigitalThermometerOutputEnable && OutputSignal != null)
                {
                    MeasuringGearBase gearBase = MeasuringGearBase.ParseByUnit(OutputSignal.Unit);
                    if (gearBase != null)
                    {
                        return new List<MeasuringGearBase> { gearBase, SwitchMeasuringGear.AutoRange };
                    }
                }
                return new List<MeasuringGearBase>() { SwitchMeasuringGear.AutoRange };
            }
        }

        public override MeasuringGearBase PresentMeasuringGear
        {
            get { return SwitchMeasuringGear.AutoRange; }
        }

        /// <summary>
        /// A channel has to be configured only when there is a measured output to wire up.
        /// </summary>
        public override bool IsNeedConfigChannel
        {
            get
            {
                return IsDigitalThermometerOutputEnable;
            }
        }
        
        public Cal2.MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator _RTDTechnicalIndicator;
        /// <summary>
        /// Optional; when set, GetConverter asks it for a converter before falling back to the
        /// sub-type lookup.
        /// </summary>
        public Cal2.MetrologyBase.TechnicalIndicator.RTDTechnicalIndicator RTDTechnicalIndicator
        {
            get { return _RTDTechnicalIndicator; }
            set { this.SetPropertyValue(ref _RTDTechnicalIndicator, value, "RTDTechnicalIndicator"); }
        }

        /// <summary>
        /// 数字温度示值误差
        /// </summary>
        public DigitalThermometerInfo()
        {
        }

        public DigitalThermometerInfo(UUT uut)
            : base(uut)
        {
        }

        /// <summary>
        /// Base fields are parsed first, then the output fields. ToleranceFullSpan2,
        /// OutputSignalLRV and OutputSignalURV are read through Value, so the record is expected to
        /// carry them.
        /// </summary>
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            
            this.IsDigitalThermometerOutputEnable = uut.IsDigitalThermometerOutputEnable;
            // The output accuracy is kept as a percentage of the output span; GetOutputTolerance
            // applies the 0.01 factor.
            this.DigitalThermometerAccuracy.Value = (double)uut.ToleranceFullSpan2.Value;
            
            this.OutputSignal.LRV = (double)uut.OutputSignalLRV.Value;
            this.OutputSignal.URV = (double)uut.OutputSignalURV.Value;
            this.OutputSignal.Unit = uut.OutputSignalUnitString;      
            this.OutputResolution = uut.UUTResolution2;

            this.RTDTechnicalIndicator = uut.RTDTechnicalIndicator;
        }

        /// <summary>
        /// Each field that ParseUUT reads is written back here onto the record that the base
        /// conversion builds.
        /// </summary>
        public override UUT ConvertToUUT()
        {
            UUT _uut = base.ConvertToUUT();

            _uut.IsDigitalThermometerOutputEnable = IsDigitalThermometerOutputEnable;
            _uut.ToleranceFullSpan2 = DigitalThermometerAccuracy.Value;
            _uut.OutputSignalLRV = OutputSignal.LRV;
            _uut.OutputSignalURV = OutputSignal.URV;
            _uut.OutputSignalUnitString = OutputSignal.Unit;
            _uut.UUTResolution2 = OutputResolution;
            _uut.RTDTechnicalIndicator = RTDTechnicalIndicator;

            return _uut;
        }

        /// <summary>
        /// 计算Z1
        /// </summary>
        /// <returns></returns>
        public double GetOutputTolerance()
        {
            // Example: accuracy 0.5 with an output of 4 to 20 gives 0.01 × 0.5 × 16 = 0.08 in the
            // output signal's unit. The span is taken as an absolute value, so swapped bounds give
            // the same result, and the outer Abs keeps the result non-negative.
            return Math.Abs((0.01 * this.DigitalThermometerAccuracy.Value) * Math.Abs(this.OutputSignal.URV - this.OutputSignal.LRV));
        }

        /// <summary>
        /// 绑定模拟输出编号
        /// </summary>
        public string BindingAnalogOutputSequenceNumber
        {
            get
            {
                // The localized analog-output prefix is joined directly to the sequence number,
                // with no separator.
                return Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_ANALOG_OUTPUT") + this.SequenceNumber;
            }
        }

        /// <summary>
        /// 设置输出通道
        /// </summary>
        /// <param name="channelInfo"></param>
        public override void SetChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            // Base setup runs first, and the gear is then set by calibration item type. Indicator
            // items take the gear parsed from the output unit only when output is enabled. Switch
            // items always use auto-range. Any other item type keeps what the base set.
            base.SetChannelInfo(channelInfo);
            TemperatureCalibrationItemType itemType = (TemperatureCalibrationItemType)channelInfo.CurrentCalItemType;
            if (itemType == TemperatureCalibrationItemType.Indicator)
            {
                if (IsDigitalThermometerOutputEnable && OutputSignal != null)
                {
                    channelInfo.Gear = MeasuringGearBase.ParseByUnit(OutputSignal.Unit);
                    channelInfo.MeasuringItem = channelInfo.Gear;
                }
            }
            else if (itemType == TemperatureCalibrationItemType.Switch)
            {
                channelInfo.Gear = SwitchMeasuringGear.AutoRange;
                channelInfo.MeasuringItem = channelInfo.Gear;
            }
        }

        public TSensorConverterBase GetConverter()
        {
            TSensorConverterBase converter = null;
            // The RTD indicator's own converter wins. If there is no indicator, or it returns
            // null, the converter is looked up by the sub-type's ID, so SubUUTType must be set
            // when that fallback is reached.
            if (RTDTechnicalIndicator != null)
                converter = RTDTechnicalIndicator.GetConverter();
            if (converter == null)
                converter = TSensorConverterHelper.GetRTDConversion(this.SubUUTType.UUTTypeID);

            return converter;
        }
    }
}
