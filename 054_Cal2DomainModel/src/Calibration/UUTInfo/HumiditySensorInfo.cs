/*
 * Extends the thermohygrometer UUT info with the electrical output of a humidity sensor: a signal
 * range and unit, a linear or square-law transfer function, and an RTD wire type. ParseUUT fills
 * these from the UUT's second output-signal fields, and ConvertToUUT writes the transfer function
 * and signal back to them. MeasuringGears picks the meter gear from the signal unit. ESVToHumidity
 * and HumidityToESV map between a signal value and humidity over HumidityMeasureRange, and each
 * inverts the other for the same transfer function.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Electricity;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo.Thermohygrometer.Domain;
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Humiditys;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 湿度传感器驱动所需UUTInfo接口
    /// </summary>
    [Serializable]
    public class HumiditySensorInfo : ThermohygrometerDUTInfo
    {
        public HumiditySensorInfo()
            : base()
        {
            // A fresh instance starts with a 0–1 V electric signal, so MeasuringGears and the
            // conversions have a range to use; the UUT-taking constructor sets no signal in its
            // own body.
            this.HumidityOutputSignal = new Signal
            {
                LRV = 0,
                URV = 1,
                Unit = "V",
                Type = SignalType.ElectricSignal
            };
        }

        public HumiditySensorInfo(UUT uut)
            : base(uut)
        {

        }

        /// <summary>
        /// Linear unless set; in ESVToHumidity and HumidityToESV every value other than Linear
        /// takes the square-law branch.
        /// </summary>
        private TransferFunction _HumidityTransferFunction = TransferFunction.Linear;
        /// <summary>
        /// 湿度检出传递函数
        /// </summary>
        public TransferFunction HumidityTransferFunction
        {
            get { return _HumidityTransferFunction; }
            set
            {
                SetPropertyValue(ref _HumidityTransferFunction, value, "HumidityTransferFunction");
            }
        }

        private Signal _HumidityOutputSignal;
        /// <summary>
        /// 湿度输出信号
        /// </summary>
        public Signal HumidityOutputSignal
        {
            get { return _HumidityOutputSignal; }
            set
            {
                SetPropertyValue(ref _HumidityOutputSignal, value, "HumidityOutputSignal");
            }
        }

        public override bool IsNeedConfigChannel
        {
            get
            {
                // True only when the sub-type ID equals this value; a null SubUUTType gives null
                // from the ?. and so false.
                return this.SubUUTType?.UUTTypeID == 60004001;
            }
        }

        private RTDWireType _WireType;
        /// <summary>
        /// 温度线制
        /// </summary>
        public RTDWireType WireType
        {
            get { return _WireType; }
            set
            {
                SetPropertyValue(ref _WireType, value, "WireType");
            }
        }

        public override List<DUTRequiredChannelInfo> MeasuringGears
        {
            get
            {
                // Holds at most one entry, for the humidity input; with no output signal the list
                // is empty.
                List<DUTRequiredChannelInfo> list = new List<DUTRequiredChannelInfo>();

                if (HumidityOutputSignal != null)
                {
                    DUTRequiredChannelInfo channelInfo = new DUTRequiredChannelInfo();
                    channelInfo.InputType = ThermohygroInputType.H;

                    // Units are compared exactly and case-sensitively. Any other unit leaves
                    // MeasuringGear unassigned, but the entry is still added.
                    if (HumidityOutputSignal.Unit == "mA")
                    {
                        channelInfo.MeasuringGear = CurrentMeasuringGear.AutoRange;
                    }
                    else if (HumidityOutputSignal.Unit == "V")
                    {
                        channelInfo.MeasuringGear = VoltageMeasuringGear.AutoRange;
                    }
                    else if (HumidityOutputSignal.Unit == "mV")
                    {
                        channelInfo.MeasuringGear = VoltageMeasuringGear.U100mV;
                    }
                    list.Add(channelInfo);
                }
                return list;
            }
        }

        public override void ParseUUT(UUT uut)
        {
            // The base parse runs first. The humidity signal is then rebuilt as a new object from
            // the UUT's second-signal LRV, URV and unit, always typed as an electric signal.
            base.ParseUUT(uut);
            WireType = uut.RTDWireType;
            HumidityTransferFunction = uut.TransferFunctionObject2;
            HumidityOutputSignal = new Signal();
            HumidityOutputSignal.LRV = (double)uut.OutputSignalLRV2;
            HumidityOutputSignal.URV = (double)uut.OutputSignalURV2;
            HumidityOutputSignal.Type = SignalType.ElectricSignal;
            HumidityOutputSignal.Unit = uut.OutputSignalUnitString2;
        }

        public override UUT ConvertToUUT()
        {
            // SubUUTType is copied to UUTSubType after the base conversion, so it replaces
            // whatever the base set there.
            UUT uut = base.ConvertToUUT();
            uut.TransferFunctionObject2 = HumidityTransferFunction;
            uut.UUTSubType = this.SubUUTType;
            // With no signal, the UUT keeps whatever second-signal values the base conversion
            // left.
            if (HumidityOutputSignal != null)
            {
                uut.OutputSignalLRV2 = HumidityOutputSignal.LRV;
                uut.OutputSignalURV2 = HumidityOutputSignal.URV;
                uut.OutputSignalUnitString2 = HumidityOutputSignal.Unit;
            }
            return uut;
        }

        public override string GetOutputRangeUnit()
        {
            // Gives an empty string rather than null when no signal is set.
            return this.HumidityOutputSignal == null ? string.Empty : this.HumidityOutputSignal.Unit;
        }

        /// <summary>
        /// ESV转换为测量湿度值
        /// </summary>
        /// <param name="e">输出电信号</param>
        public Humidity ESVToHumidity(double e)
        {
            double h;
            // HumidityMeasureRange and HumidityOutputSignal are used without null checks, and
            // equal URV and LRV give a zero denominator.
            if (this.HumidityTransferFunction == TransferFunction.Linear)
            {
                // Linear example: range 0–100 and signal 0–1 V give factor 100, so e = 0.25 V maps
                // to 0.25 × 100 + 0 = 25.
                double factor = (HumidityMeasureRange.Upper.Value - HumidityMeasureRange.Lower.Value) / (HumidityOutputSignal.URV - HumidityOutputSignal.LRV);
                h = (e - HumidityOutputSignal.LRV) * factor + HumidityMeasureRange.Lower.Value;
            }
            else
            {
                // Square-law: pv is the signal's fraction of its span, and its square scales the
                // humidity span. With the same ranges, e = 0.5 V gives pv 0.5, then 0.25 × 100 =
                // 25.
                double pv = (e - HumidityOutputSignal.LRV) / (HumidityOutputSignal.URV - HumidityOutputSignal.LRV);
                h = Math.Pow(pv, 2) * (HumidityMeasureRange.Upper.Value - HumidityMeasureRange.Lower.Value) + HumidityMeasureRange.Lower.Value;
            }
            return new Humidity(h);
        }

        /// <summary>
        /// 测量湿度值转换为ESV
        /// </summary>
        /// <param name="humidity">湿度值</param>
        public double HumidityToESV(double humidity)
        {
            double e;
            if (this.HumidityTransferFunction == TransferFunction.Linear)
            {
                double factor = (HumidityMeasureRange.Upper.Value - HumidityMeasureRange.Lower.Value) / (HumidityOutputSignal.URV - HumidityOutputSignal.LRV);
                // Inverse of the linear branch: humidity 25 gives (25 − 0) / 100 + 0 = 0.25 V.
                e = (humidity - HumidityMeasureRange.Lower.Value) / factor + HumidityOutputSignal.LRV;
            }
            else
            {
                // Square-root inverse of the square-law branch: humidity 25 gives pv 0.25, sqrt
                // 0.5, so 0.5 V. A humidity below the range's lower bound makes pv negative, and
                // Math.Sqrt then returns NaN.
                var pv = (humidity - HumidityMeasureRange.Lower.Value) / (HumidityMeasureRange.Upper.Value - HumidityMeasureRange.Lower.Value);
                e = Math.Sqrt(pv) * (HumidityOutputSignal.URV - HumidityOutputSignal.LRV) + HumidityOutputSignal.LRV;
            }

            return e;
        }
    }
}
