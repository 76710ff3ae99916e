/*
 * Describes a temperature-humidity transmitter under test that has a separate electrical output
 * signal for each channel. It adds each channel's transfer function and output signal range to the
 * measurement ranges kept by ThermohygrometerDUTInfo. ParseUUT and ConvertToUUT copy these between
 * the UUT record and this object, after the base class has handled its own fields. The four ESV
 * methods convert between an output signal value and a temperature or humidity, using the signal
 * range, the measurement range and the chosen transfer function. MeasuringGears turns each
 * non-null output signal into a meter channel request.
 */
using System;
using System.Collections.Generic;

using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase;

using System.Xml.Serialization;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo.Thermohygrometer.Domain;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Device.Base.Multimeters;

using Cal2.Util;
using Cal2.Device;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Metro;
using Cal2.DomainModel.Common;


namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class TemperatureHumidityTransmitterInfo : ThermohygrometerDUTInfo
    {
        /// <summary>
        /// 温度特性
        /// </summary>
        private TransferFunction _TemperatureTransferFunction = TransferFunction.Linear;
        /// <summary>
        /// Picks the temperature conversion formula: Linear gives a straight-line mapping, and any
        /// other value is treated as a square law by the ESV methods.
        /// </summary>
        public TransferFunction TemperatureTransferFunction
        {
            get { return _TemperatureTransferFunction; }
            set { SetPropertyValue<TransferFunction>(ref this._TemperatureTransferFunction, value, "TemperatureTransferFunction"); }
        }

        /// <summary>
        /// 湿度特性
        /// </summary>
        private TransferFunction _HumidityTransferFunction = TransferFunction.Linear;
        /// <summary>
        /// Picks the humidity conversion formula the same way: Linear is a straight line and any
        /// other value is a square law.
        /// </summary>
        public TransferFunction HumidityTransferFunction
        {
            get { return _HumidityTransferFunction; }
            set { SetPropertyValue<TransferFunction>(ref this._HumidityTransferFunction, value, "HumidityTransferFunction"); }
        }
        private Signal _TemperatureOutputSignal;

        /// <summary>
        /// LRV and URV give the electrical span of the temperature output, and Unit decides the
        /// meter gear in MeasuringGears.
        /// </summary>
        public Signal TemperatureOutputSignal
        {
            get { return _TemperatureOutputSignal; }
            set { SetPropertyValue<Signal>(ref this._TemperatureOutputSignal, value, "TemperatureOutputSignal"); }
        }
        private Signal _HumidityOutputSignal;

        public Signal HumidityOutputSignal
        {
            get { return _HumidityOutputSignal; }
            set { SetPropertyValue<Signal>(ref this._HumidityOutputSignal, value, "HumidityOutputSignal"); }
        }

        /// <summary>
        /// 是否需要配置温湿度通道
        /// </summary>
        public override bool IsNeedConfigChannel
        {
            // Always true for this type, because both channels need a meter channel configured.
            get 
            {
                return true;
            }
        }

        private RTDWireType _WireType;

        /// <summary>
        /// Read from the UUT record in ParseUUT; no calculation in this class uses it.
        /// </summary>
        public RTDWireType WireType
        {
            get { return _WireType; }
            set { SetPropertyValue<RTDWireType>(ref this._WireType, value, "WireType"); }
        }

        /// <summary>
        /// 测试点对应的仪表通道信息
        /// </summary>
        public override List<DUTRequiredChannelInfo> MeasuringGears
        {
            get 
            {
                // Builds a fresh list on each read, with the temperature entry before the humidity
                // entry. A channel whose signal is null is left out.
                List<DUTRequiredChannelInfo> result = new List<DUTRequiredChannelInfo>();
                if (this.TemperatureOutputSignal != null)
                {
                    DUTRequiredChannelInfo dri = new DUTRequiredChannelInfo();
                    dri.InputType = ThermohygroInputType.T;
                    // The unit match is exact and case-sensitive. A unit other than "mA", "V" or
                    // "mV" still adds the entry, but leaves MeasuringGear unset.
                    if (this.TemperatureOutputSignal.Unit == "mA")//输出信号单位为毫安
                        dri.MeasuringGear = CurrentMeasuringGear.AutoRange;
                    else if (this.TemperatureOutputSignal.Unit == "V" || this.TemperatureOutputSignal.Unit == "mV")//输出信号单位为电压或毫伏
                        dri.MeasuringGear = VoltageMeasuringGear.AutoRange;
                    result.Add(dri);
                }
                if (this.HumidityOutputSignal != null)
                {
                    // The humidity entry follows the same unit rules as the temperature entry
                    // above.
                    DUTRequiredChannelInfo dri = new DUTRequiredChannelInfo();
                    dri.InputType = ThermohygroInputType.H;
                    if (this.HumidityOutputSignal.Unit == "mA")//输出信号单位为毫安
                        dri.MeasuringGear = CurrentMeasuringGear.AutoRange;
                    else if (this.HumidityOutputSignal.Unit == "V" || this.HumidityOutputSignal.Unit == "mV")//输出信号单位为电压或毫伏
                        dri.MeasuringGear = VoltageMeasuringGear.AutoRange;
                    result.Add(dri);
                }
                return result;
            }
        }

        public TemperatureHumidityTransmitterInfo()
            : base()
        {
            // A new instance defaults both channels to a 4–20 mA electrical signal. The UUT
            // constructor below does not set these defaults itself.
            this.TemperatureOutputSignal = new Signal()
            {
                LRV = 4,
                URV = 20,
                Unit = "mA",
                Type = SignalType.ElectricSignal
            };
            this.HumidityOutputSignal = new Signal()
            {
                LRV = 4,
                URV = 20,
                Unit = "mA",
                Type = SignalType.ElectricSignal
            };
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TemperatureHumidityTransmitterInfo(UUT uut)
            : base(uut)
        { }
        /// <summary>
        /// 操作数据变换
        /// </summary>
        /// <param name="uut"></param>
        public override void ParseUUT(UUT uut)
        {
            // The base class fills the measurement ranges first, and the ESV conversions need
            // those ranges.
            base.ParseUUT(uut);

            this.WireType = uut.RTDWireType;

            this.TemperatureTransferFunction = uut.TransferFunctionObject;
            this.HumidityTransferFunction = uut.TransferFunctionObject2;
            // Each parse replaces both signal objects with new ones, and always marks them as
            // electrical signals, whatever the record holds.
            this.TemperatureOutputSignal = new Signal();
            this.TemperatureOutputSignal.LRV = (double)uut.OutputSignalLRV;
            this.TemperatureOutputSignal.URV = (double)uut.OutputSignalURV;
            this.TemperatureOutputSignal.Type = SignalType.ElectricSignal;
            this.TemperatureOutputSignal.Unit = uut.OutputSignalUnitString;
            this.HumidityOutputSignal = new Signal();
            this.HumidityOutputSignal.LRV = (double)uut.OutputSignalLRV2;
            this.HumidityOutputSignal.URV = (double)uut.OutputSignalURV2;
            this.HumidityOutputSignal.Type = SignalType.ElectricSignal;
            this.HumidityOutputSignal.Unit = uut.OutputSignalUnitString2;
        }

        public override UUT ConvertToUUT()
        {
            // Only the signal bounds, the units and the transfer functions are added to the base
            // record. The signal Type is not stored.
            UUT uut = base.ConvertToUUT();

            uut.TransferFunctionObject = this.TemperatureTransferFunction;
            uut.TransferFunctionObject2 = this.HumidityTransferFunction;
            // When a signal is null, the matching fields of the record keep whatever
            // base.ConvertToUUT left there.
            if (this.TemperatureOutputSignal != null)
            {
                uut.OutputSignalLRV = (double)this.TemperatureOutputSignal.LRV;
                uut.OutputSignalURV = (double)this.TemperatureOutputSignal.URV;
                uut.OutputSignalUnitString = this.TemperatureOutputSignal.Unit;
            }
            if (this.HumidityOutputSignal != null)
            {
                uut.OutputSignalLRV2 = (double)this.HumidityOutputSignal.LRV;
                uut.OutputSignalURV2 = (double)this.HumidityOutputSignal.URV;
                uut.OutputSignalUnitString2 = this.HumidityOutputSignal.Unit;
            }

            return uut;
        }

        public override string GetOutputRangeUnit()
        {
            // IsHumidity chooses the channel. A missing signal gives an empty string instead of a
            // null.
            if (this.IsHumidity)
                return HumidityOutputSignal == null ? string.Empty : HumidityOutputSignal.Unit;
            else
                return TemperatureOutputSignal == null ? string.Empty : this.TemperatureOutputSignal.Unit;
        }
        /// <summary>
        /// 输出信号ESV值转换成温度值
        /// </summary>
        /// <param name="e"></param>
        public Cal2.MetrologyBase.Temperatures.Temperature ESVToTemperature(double e)
        {
            double temperature;
            if (TemperatureTransferFunction == TransferFunction.Linear)
            {
                // k is measurement units per signal unit. With a range of 0–100 and a signal of
                // 4–20 mA, k = 100/16 = 6.25, so e = 12 gives (12−4)·6.25 + 0 = 50. If URV equals
                // LRV, the double division gives infinity or NaN and does not throw.
                double k = (this.TemperatureMeasureRange.Upper.Value - this.TemperatureMeasureRange.Lower.Value) / (this.TemperatureOutputSignal.URV - this.TemperatureOutputSignal.LRV);
                temperature = (e - TemperatureOutputSignal.LRV) * k + this.TemperatureMeasureRange.Lower.Value;
            }
            else{
                // a is the fraction of the signal span, and the result is Lower + a²·span. With
                // 0–100 and 4–20 mA, e = 12 gives a = 0.5 and a temperature of 25.
                double a = (e - TemperatureOutputSignal.LRV) / (TemperatureOutputSignal.URV - TemperatureOutputSignal.LRV);
                temperature = Math.Pow(a,2) * (this.TemperatureMeasureRange.Upper.Value - this.TemperatureMeasureRange.Lower.Value) + this.TemperatureMeasureRange.Lower.Value;
               
            }
            // The result carries the unit of the temperature measurement range.
            return new Cal2.MetrologyBase.Temperatures.Temperature(temperature, TemperatureMeasureRange.Unit);
        }
        public Humidity ESVToHumidity(double e)
        {
            double humidity;
            if (HumidityTransferFunction == TransferFunction.Linear)
            {
                // Same straight-line mapping as ESVToTemperature, using the humidity range and the
                // humidity signal span.
                double k = (this.HumidityMeasureRange.Upper.Value - this.HumidityMeasureRange.Lower.Value) / (this.HumidityOutputSignal.URV - this.HumidityOutputSignal.LRV);
                humidity = (e - HumidityOutputSignal.LRV) * k + this.HumidityMeasureRange.Lower.Value;                
            }
            else
            {
                // Square law: with a range of 0–100 and 4–20 mA, e = 8 gives a = 0.25 and a
                // humidity of 6.25.
                double a = (e - HumidityOutputSignal.LRV) / (HumidityOutputSignal.URV - HumidityOutputSignal.LRV);
                humidity = Math.Pow(a, 2) * (this.HumidityMeasureRange.Upper.Value - this.HumidityMeasureRange.Lower.Value) + this.HumidityMeasureRange.Lower.Value;

            }
            // Unlike the temperature result, the humidity is built from the value alone, without
            // the range's unit.
            return new Humidity(humidity);
        }

        /// <summary>
        /// 温度值转换为ESV值
        /// </summary>
        /// <param name="temperature"></param>
        public double TemperatureToESV(double temperature)
        {
            double esv;
            if (TemperatureTransferFunction == TransferFunction.Linear)
            {
                double k = (this.TemperatureMeasureRange.Upper.Value - this.TemperatureMeasureRange.Lower.Value) / (this.TemperatureOutputSignal.URV - this.TemperatureOutputSignal.LRV);
                // This is the inverse of the linear ESVToTemperature. With 0–100 and 4–20 mA, a
                // temperature of 50 gives 50/6.25 + 4 = 12.
                esv = (temperature - this.TemperatureMeasureRange.Lower.Value) / k + TemperatureOutputSignal.LRV;               
            }
            else
            {
                // This is the inverse of the square law, taking the square root of the range
                // fraction. A temperature of 25 on 0–100 gives √0.25 = 0.5, so the ESV is 0.5·16 +
                // 4 = 12. A value below Lower makes a negative, and Math.Sqrt then returns NaN.
                double a = (temperature - this.TemperatureMeasureRange.Lower.Value) / (this.TemperatureMeasureRange.Upper.Value - this.TemperatureMeasureRange.Lower.Value);
                esv = Math.Sqrt(a) * (TemperatureOutputSignal.URV - TemperatureOutputSignal.LRV) + TemperatureOutputSignal.LRV;
            }
            return esv;
        }
        public double HumidityToESV(double humidity)
        {
            double esv;
            if (HumidityTransferFunction == TransferFunction.Linear)
            {
                double k = (this.HumidityMeasureRange.Upper.Value - this.HumidityMeasureRange.Lower.Value) / (this.HumidityOutputSignal.URV - this.HumidityOutputSignal.LRV);
                // Linear inverse for humidity: a humidity of 25 on 0–100 with 4–20 mA gives
                // 25/6.25 + 4 = 8.
                esv = (humidity - this.HumidityMeasureRange.Lower.Value) / k + HumidityOutputSignal.LRV;
            }
            else
            {
                // Square-law inverse for humidity: a humidity of 6.25 on 0–100 gives √0.0625 =
                // 0.25, so the ESV is 0.25·16 + 4 = 8.
                double a = (humidity - this.HumidityMeasureRange.Lower.Value) / (this.HumidityMeasureRange.Upper.Value - this.HumidityMeasureRange.Lower.Value);
                esv = Math.Sqrt(a) * (HumidityOutputSignal.URV - HumidityOutputSignal.LRV) + HumidityOutputSignal.LRV;
            }
            return esv;
        }
    }
}
