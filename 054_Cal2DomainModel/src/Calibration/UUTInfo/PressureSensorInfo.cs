/*
 * Models a pressure sensor under test on top of PressureGaugeInfo. It adds output-signal limits
 * and unit, linearity and work-line choices, a power supply and a transfer function. ParseUUT
 * copies these from a UUT record, and ConvertToUUT writes them back after the base class has
 * handled its own part; a missing output limit is NaN inside this object and null in the record.
 * CreateInstance returns a cached instance for the sensor UUT type or builds a default one.
 * PressureToEMF maps a pressure to the expected output value, and PresentMeasuringGear picks the
 * multimeter function from the output unit.
 */
using System;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Device.Base.Multimeters;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 压力变送器UUT
    /// </summary>
    [Serializable]
    public class PressureSensorInfo : PressureGaugeInfo
    {
        /// <summary>
        /// True only when a sub-type is set and its UUTTypeID equals 10060020; a missing or
        /// different sub-type gives false.
        /// </summary>
        public bool IsLowImpedancePiezo
        {
            get
            {
                if (SubUUTType != null && SubUUTType.UUTTypeID == 10060020)
                    return true;

                return false;
            }
        }

        bool _IsShowCBTZZ;
        /// <summary>
        /// The SensorLinearType setter recomputes this on every assignment, so a value set directly
        /// lasts only until the linear type next changes.
        /// </summary>
        public bool IsShowCBTZZ
        {
            get
            {
                return this._IsShowCBTZZ;
            }
            set
            {
                base.SetPropertyValue("IsShowCBTZZ", ref this._IsShowCBTZZ, value);
            }
        }

        SensorLinearType _SensorLinearType;
        public SensorLinearType SensorLinearType
        {
            get { return this._SensorLinearType; }
            set 
            {
                SetPropertyValue("SensorLinearType", ref this._SensorLinearType, value);
                // Runs after the field is stored, so it compares the new type's ID against
                // NonFixedPointNonlinear.
                IsShowCBTZZ = this.SensorLinearType.ID == DomainModel.SensorLinearType.NonFixedPointNonlinear.ID;
            }
        }

        SensorWorkLine _SensorWorkLine;
        public SensorWorkLine SensorWorkLine
        {
            get { return this._SensorWorkLine; }
            set { this.SetPropertyValue("SensorWorkLine", ref this._SensorWorkLine, value); }
        }

        string _OutputSignalUnit;
        public string OutputSignalUnit
        {
            get { return this._OutputSignalUnit; }
            set { this.SetPropertyValue("OutputSignalUnit", ref this._OutputSignalUnit, value); }
        }

        double _OutputSignalLRV;
        public double OutputSignalLRV
        {
            get { return this._OutputSignalLRV; }
            set { this.SetPropertyValue("OutputSignalLRV", ref this._OutputSignalLRV, value); }
        }
        double _OutputSignalURV;
        public double OutputSignalURV
        {
            get { return this._OutputSignalURV; }
            set { this.SetPropertyValue("OutputSignalURV", ref this._OutputSignalURV, value); }
        }

        double? _PowerSupplyValue;
        public double? PowerSupplyValue
        {
            get { return this._PowerSupplyValue; }
            set { this.SetPropertyValue("PowerSupplyValue", ref this._PowerSupplyValue, value); }
        }

        public string _PowerSupplyUnit;
        public string PowerSupplyUnit
        {
            get { return this._PowerSupplyUnit; }
            set
            {
                SetPropertyValue("PowerSupplyUnit", ref this._PowerSupplyUnit, value);
                // Choosing the Disable unit forces the value to 0, so neither PowerSupplyValueStr
                // nor the record written by ConvertToUUT keeps a leftover supply value.
                if (this.PowerSupplyUnit == ElectricSignalUnit.Disable.Name)
                {
                    this.PowerSupplyValue = 0;
                }
                // IsEnbaledPowerSupply is derived from this unit and has no setter, so its change
                // notification is raised here on every unit assignment.
                this.RaisePropertyChanged("IsEnbaledPowerSupply");
            }
        }

        public bool IsEnbaledPowerSupply
        {
            // False for a null or empty unit as well as for Disable.
            get { return !string.IsNullOrEmpty(this.PowerSupplyUnit) && this.PowerSupplyUnit != ElectricSignalUnit.Disable.Name; }
        }

        public string PowerSupplyValueStr
        {
            get
            {
                // Disable is checked first and wins even when a value is present. Otherwise value
                // and unit are joined with no space, so 24 and "V" give "24V". A null value with
                // any other unit gives an empty string.
                if (PowerSupplyUnit == ElectricSignalUnit.Disable.Name) return ElectricSignalUnit.Disable.Name;
                else if (this.PowerSupplyValue.HasValue) return string.Format("{0}{1}", this.PowerSupplyValue, this.PowerSupplyUnit);
                return "";
            }
        }

        /// <summary>
        /// Linear is the default, and PressureToEMF uses it unless ParseUUT or a caller replaces
        /// it.
        /// </summary>
        TransferFunction _TransferFunction = TransferFunction.Linear;
        public TransferFunction TransferFunction
        {
            get { return this._TransferFunction; }
            set
            {
                base.SetPropertyValue("TransferFunction", ref this._TransferFunction, value);
            }
        }

        public override bool IsNeedConfigChannel
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Sets the main type and the Normal sub-type through UUTTypeHelper; the UUT-based
        /// constructor leaves both to the base.
        /// </summary>
        public PressureSensorInfo()
            : base()
        {
            this.UUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(PressureSensorSubtype.PressureSensorType);
            this.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(PressureSensorSubtype.Normal);
        }

        public PressureSensorInfo(UUT uut)
            : base(uut)
        { }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            TransferFunction = uut.TransferFunctionObject;
            // Absent limits become NaN here. ConvertToUUT turns NaN back into null, and
            // PressureToEMF returns 0 when the resulting span is NaN.
            this.OutputSignalLRV = uut.OutputSignalLRV.HasValue && uut.OutputSignalLRV.HasValue ? uut.OutputSignalLRV.Value : double.NaN;
            this.OutputSignalURV = uut.OutputSignalURV.HasValue ? uut.OutputSignalURV.Value : double.NaN;
            this.OutputSignalUnit = uut.OutputSignalUnit;
            // Assigning through the property also recomputes IsShowCBTZZ.
            this.SensorLinearType = uut.SensorLinearTypeObject;
            this.SensorWorkLine = uut.SensorWorkLineObject;
            this.PowerSupplyValue = uut.PowerSupplyValue;
            // The unit is assigned after the value, so a stored Disable unit zeroes the value just
            // read.
            this.PowerSupplyUnit = uut.PowerSupplyUnit;

        }
        /// <summary>
        /// A cached instance from CacheLoad is returned with only ServiceCondition refreshed.
        /// Otherwise defaults are built: gauge type G, 0 to 100 kPa, 0.01 FS percent accuracy, mA
        /// output and a 24 V supply. Needs the profile's accuracy type list to hold at least one
        /// entry.
        /// </summary>
        public static PressureSensorInfo CreateInstance(Cal2.DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {
            UUTType uutType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(PressureSensorSubtype.PressureSensorType);
            PressureSensorInfo pressuredInfo = UUTBaseInfo.CacheLoad(uutType) as PressureSensorInfo;
            if (pressuredInfo == null)
            {
                pressuredInfo = new PressureSensorInfo();
                pressuredInfo.UUTType = uutType;
                pressuredInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(PressureSensorSubtype.Normal);
                pressuredInfo.SensorType = Cal2.MetrologyBase.PressureSensorType.G;
                pressuredInfo.Range = new PressureRange(0, 100, PressureUnit.kPa);

                pressuredInfo.Accuracy = new PressureAccuracy()
                {
                    Type = uutProfile.GetAccuracyTypeList()[0],
                    FSPercent = 0.01
                };
                pressuredInfo.Resolution = 0.1;
                pressuredInfo.SensorLinearType = DomainModel.SensorLinearType.Linear;
                pressuredInfo.SensorWorkLine = DomainModel.SensorWorkLine.EndpointTranslationLine;

                pressuredInfo.OutputSignalUnit = "mA";
                pressuredInfo.PowerSupplyValue = 24;
                pressuredInfo.PowerSupplyUnit = "V";
            }
            // Assigned on both paths, so a cached instance also picks up the current global
            // default.
            pressuredInfo.ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            return pressuredInfo;
        }

        public override UUT ConvertToUUT()
        {
            // The base call fills this.UUT first, and the fields below are layered onto that same
            // object.
            base.ConvertToUUT();
            this.UUT.OutputSignalURV = double.IsNaN(this.OutputSignalURV) ? null : OutputSignalURV;
            this.UUT.OutputSignalLRV = double.IsNaN(this.OutputSignalLRV) ? null : OutputSignalLRV;
            this.UUT.TransferFunctionObject = TransferFunction;
            this.UUT.OutputSignalUnit = this.OutputSignalUnit;
            // OutputSignalString receives the unit alone, the same text as OutputSignalUnit.
            this.UUT.OutputSignalString = this.OutputSignalUnit;
            this.UUT.SensorLinearTypeObject = this.SensorLinearType;
            this.UUT.SensorWorkLineObject = this.SensorWorkLine;
            this.UUT.PowerSupplyValue = this.PowerSupplyValue;
            this.UUT.PowerSupplyUnit = this.PowerSupplyUnit;
            return this.UUT;
        }

        public override string GetUUTToolTip()
        {
            // Builds five label:value lines joined by CRLF, with labels from LanguageHelper. It
            // reads this.UUT, so a UUT object must already be attached.
            return string.Format("{0}:{1}\r\n{2}:{3}\r\n{4}:{5}\r\n{6}:{7}\r\n{8}:{9}",
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"), this.FactoryNo,
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"), this.UUTName,
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMON_INSTRUMENTRANGE"), this.UUT.InputSignalString,
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY"), this.AccuracyStr,
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL"), this.UUT.OutputSignalUnit);
        }

        /// <summary>
        /// 压力值与输出电信号的对应关系
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public double PressureToEMF(double pressure)
        {
            // mv starts as the input pressure, so a TransferFunction other than the three handled
            // below returns the pressure unchanged.
            double mv = pressure;
            double pSpan = this.Range.Up.P - this.Range.Down.P;
            double vSpan = this.OutputSignalURV - this.OutputSignalLRV;
            double pressureShift = pressure - this.Range.Down.P;

            // Either output limit being NaN, as ParseUUT sets for missing values, makes the span
            // NaN and the result 0.
            if (double.IsNaN(vSpan))
                return 0;

            //线性传递函数的转换式为： 电压值=电压下限+ 输入压力值/量程 *量程电压
            if (this.TransferFunction == TransferFunction.Linear)
            {
                // Example with a 0 to 100 kPa range, output 4 to 20 and 25 kPa input: 25/100*16 =
                // 4, plus 4 gives 8. A zero pSpan yields infinity or NaN rather than an exception.
                mv = this.OutputSignalLRV + pressureShift / pSpan * vSpan;
            }

            //平方根传递函数的转换式为：电压值=|输入压力值/量程|的开平方* 量程电压
            else if (this.TransferFunction == TransferFunction.SquareRoot)
            {
                // The sign from pressureShift*pSpan keeps inputs below the lower range end below
                // OutputSignalLRV. With the same ranges, 25 kPa gives sqrt(0.25)*16 + 4 = 12, and
                // -25 kPa gives -8 + 4 = -4.
                int flagSign = (pressureShift * pSpan) >= 0 ? 1 : -1;
                mv = (flagSign * Math.Sqrt(Math.Abs(pressureShift) / Math.Abs(pSpan)) * vSpan) + this.OutputSignalLRV;
            }
            else if (this.TransferFunction == TransferFunction.Square)
            {
                int flagSign = (pressureShift * pSpan) >= 0 ? 1 : -1;
                // Squaring loses the sign, so flagSign restores it. With the same ranges, 25 kPa
                // gives (0.25)^2 = 0.0625, times 16 is 1, plus 4 gives 5.
                mv = (flagSign * Math.Pow((pressureShift / pSpan), 2) * vSpan) + this.OutputSignalLRV;
            }
            return mv;
        }

        public override MeasuringGearBase PresentMeasuringGear
        {
            get 
            {
                // V, mV, mA, Hz and OHM are compared case-insensitively through ToUpper, while Ω
                // is matched exactly. An empty or any other unit gives null.
                if (!string.IsNullOrEmpty(OutputSignalUnit))
                {
                    if (OutputSignalUnit.ToUpper() == "V" || OutputSignalUnit.ToUpper() == "MV")
                    {
                        return VoltageMeasuringGear.AutoRange;
                    }
                    else if (OutputSignalUnit.ToUpper() == "MA")
                    {
                        return CurrentMeasuringGear.AutoRange;
                    }
                    else if (OutputSignalUnit.ToUpper() == "HZ")
                    {
                        return FrequencyMeasuringGear.AutoRange;
                    }
                    else if (OutputSignalUnit.ToUpper() == "OHM" || OutputSignalUnit == "Ω")
                    {
                        return ResistanceMeasuringGear.AutoRange;
                    }
                }

                return null; 
            }
        }

        public override string GetOutputRangeUnit()
        {
            // Returns the output signal unit, not the unit of the pressure range.
            return OutputSignalUnit;
        }
    }

}
