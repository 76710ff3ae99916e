/*
 * Describes a pressure transmitter under test by adding an output signal, a transfer function, a
 * HART process item and power-supply settings to the pressure gauge description it inherits.
 * ParseUUT loads these from a UUT record and ConvertToUUT writes them back. PressureToEMF and
 * EMFToPressure map values between the pressure range and the output-signal range. GetTolerance
 * uses IsElectricSignalData to choose between an output-signal tolerance, computed in output
 * units, and the inherited pressure tolerance. A small view model for a digital pressure gauge
 * entry and an environmental test equipment class that only forwards its constructors close the
 * file.
 */
using System;
using System.Linq;
using System.Text;
using Cal2.MetrologyBase;
using System.Xml.Serialization;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Interfaces;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// Transmitter-specific state lives in change-notifying properties, so setters that cascade,
    /// such as HARTProcessItem rebuilding OutputSignal, also notify bound views.
    /// </summary>
    [Serializable]
    public class PressureTransmitterInfo : PressureGaugeInfo
    {
        /// <summary>
        /// The parameterless path overrides the field initializer below, so a newly constructed
        /// instance starts with Unknow rather than Linear.
        /// </summary>
        public PressureTransmitterInfo()
        {
            TransferFunction = TransferFunction.Unknow;
        }

        /// <summary>
        /// Nothing is set here beyond the base constructor, so the field initializers apply,
        /// including Linear for TransferFunction.
        /// </summary>
        public PressureTransmitterInfo(UUT uut)
            : base(uut)
        {
        }

        private TransferFunction _TransferFunction = TransferFunction.Linear;

        /// <summary>
        /// 传递函数
        /// </summary>
        public TransferFunction TransferFunction
        {
            get
            {
                return _TransferFunction;
            }
            set
            {
                SetPropertyValue(ref _TransferFunction, value, "TransferFunction");
            }
        }

        /// <summary>
        /// The selected transmitter subtype; its UUTTypeID decides HART output rebuilding, the
        /// resolution unit and channel configuration.
        /// </summary>
        private Cal2.Wpf.ModuleBase.UUTType _TransmitterType;

        /// <summary>
        /// 变送器类型
        /// </summary>
        public Cal2.Wpf.ModuleBase.UUTType TransmitterType
        {
            get
            {
                return _TransmitterType;
            }
            set
            {
                // SubUUTType is assigned on every set, even when SetPropertyValue sees no change,
                // so the two stay in step.
                this.SubUUTType = value;
                SetPropertyValue(ref _TransmitterType, value, "TransmitterType");
            }
        }

        /// <summary>
        /// Defaults to LOOP, which the setter below maps to a 4–20 mA output signal.
        /// </summary>
        private HART _HARTProcessItem = HART.LOOP;

        public HART HARTProcessItem
        {
            get { return _HARTProcessItem; }
            set
            {
                // OutputSignal is rebuilt only when SetPropertyValue reports that the value was
                // applied, so setting the same item again keeps any hand-edited signal.
                if (SetPropertyValue(ref _HARTProcessItem, value, "HARTProcessItem", true))
                {
                    if ((this.TransmitterType != null) && this.TransmitterType.UUTTypeID == 10030020)//仅当选中的变送器类型为HART时生效
                    {
                        if (value == HART.Percent)
                        {
                            // Example: choosing Percent yields an electric signal from 0 to 100
                            // with unit "%"; AO and LOOP both yield 4 to 20 mA.
                            this.OutputSignal = new Signal { LRV = 0, URV = 100, Unit = "%", Type = SignalType.ElectricSignal };
                        }
                        else if (value == HART.AO || value == HART.LOOP)
                        {
                            this.OutputSignal = new Signal { LRV = 4, URV = 20, Unit = "mA", Type = SignalType.ElectricSignal };
                        }
                        else if (value == HART.PV)
                        {
                            // PV turns the output into a pressure signal spanning the current
                            // Range, so Range must already be set when this runs. Values not
                            // listed here leave OutputSignal unchanged.
                            this.OutputSignal = new Signal { LRV = Range.Down.P, URV = Range.Up.P, Unit = Range.Unit.ToString(), Type = SignalType.Pressure };
                        }
                    }
                }
            }
        }

        private Signal _OutputSignal;
        /// <summary>
        /// 输出信号
        /// </summary>
        public Signal OutputSignal
        {
            get
            {
                return _OutputSignal;
            }
            set
            {
                SetPropertyValue(ref _OutputSignal, value, "OutputSignal");
            }
        }


        /// <summary>
        /// 输出信号是否为电信号
        /// </summary>
        public bool IsElectricSignalData
        {
            get
            {
                // With no output signal or no transmitter type the property answers true, so
                // callers take the electric path by default and must still check OutputSignal
                // themselves.
                if (this.OutputSignal != null && TransmitterType != null)
                {
                    if (this.OutputSignal.Type == SignalType.ElectricSignal)
                        return true;
                    else
                        return false;
                }
                return true;
            }
        }

        private double _Resolution;

        public override double Resolution
        {
            get
            {
                return _Resolution;
            }
            set
            {
                // NaN clears the display string to empty instead of showing "NaN" with a unit.
                if (double.IsNaN(value))
                {
                    ResolutionStr = "";
                }
                else
                {
                    // For the two type IDs named in the comment, the unit comes from the output
                    // signal, so 0.001 with a mA output is shown as "0.001mA". Otherwise the
                    // pressure range unit is appended.
                    if (this.TransmitterType != null && this.OutputSignal != null && (TransmitterType.UUTTypeID == 10030010 || TransmitterType.UUTTypeID == 10030020))//当变送器为电动Ⅱ型（O）电动HART型（N）且OutputSignal不为空时，分辨力单位
                        ResolutionStr = string.Format("{0}{1}", value.ToString(), this.OutputSignal?.Unit);
                    else
                        ResolutionStr = string.Format("{0}{1}", value.ToString(), Range?.Unit?.ToString());
                }
                // ResolutionStr is updated before the backing field, so listeners of Resolution
                // already see the matching string.
                SetPropertyValue(ref _Resolution, value, "Resolution");
            }
        }

        public override bool IsNeedConfigChannel
        {
            get
            {
                // Only the case of type ID 10030010 with a non-electric output yields false.
                if (OutputSignal.Type == SignalType.ElectricSignal || (TransmitterType.UUTTypeID != 10030010))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The default is the two-wire supply type whose name includes a power supply, so
        /// ShowPowerSupply starts as true.
        /// </summary>
        private PressureTransmitterSupplyType _PressureTransimitterPowerSupplyType = PressureTransmitterSupplyType.TwoWithPowerSuppluy;
        public  PressureTransmitterSupplyType PressureTransimitterPowerSupplyType
        {
            get { return _PressureTransimitterPowerSupplyType; }
            set
            {
                SetPropertyValue(ref _PressureTransimitterPowerSupplyType, value, "PressureTransimitterPowerSupplyType");
                // ShowPowerSupply is computed from this value and has no setter of its own, so its
                // change must be raised here.
                RaisePropertyChanged(() => ShowPowerSupply);
            }
        }

        public bool ShowPowerSupply
        {
            get
            {
                return PressureTransimitterPowerSupplyType != PressureTransmitterSupplyType.TwoWithoutPowerSupply;
            }
        }

        /// <summary>
        /// Default supply of 24 with unit "V" from the next field; ParseUUT replaces it with 0 when
        /// the record has no value.
        /// </summary>
        private double _PowerSupplyValue = 24;
        public double PowerSupplyValue
        {
            get { return _PowerSupplyValue; }
            set
            {
                SetPropertyValue(ref _PowerSupplyValue, value, "PowerSupplyValue");
            }
        }

        private string _PowerSupplyUnit = "V";
        public string PowerSupplyUnit
        {
            get { return _PowerSupplyUnit; }
            set
            {
                SetPropertyValue(ref _PowerSupplyUnit, value, "PowerSupplyUnit");
            }
        }
     
        public override Cal2.Device.Base.Multimeters.MeasuringGearBase PresentMeasuringGear
        {
            get
            {
                // Only electric outputs pick a multimeter gear, compared case-insensitively. V or
                // mV selects voltage auto-range, mA selects current auto-range, and any other unit
                // or a pressure output gives null.
                if (OutputSignal != null && OutputSignal.Type == SignalType.ElectricSignal)
                {
                    if (OutputSignal.Unit.ToUpper() == "V" || OutputSignal.Unit.ToUpper() == "MV")   // 此处要特别注意，V/mV和V.dc/mV.dc是枚举List<MeasuringGearBase>的两个对象，但调量程时可配！
                    {
                        return Device.Base.Multimeters.VoltageMeasuringGear.AutoRange;
                    }
                    else if (OutputSignal.Unit.ToUpper() =="MA")
                    {
                        return Device.Base.Multimeters.CurrentMeasuringGear.AutoRange;
                    }                    
                }
                return null;
            }
        }

        private string _OutputSignalUnit;
        /// <summary>
        /// 输出信号单位
        /// </summary>
        public string OutputSignalUnit
        {
            get { return _OutputSignalUnit; }
            set 
            { 
                SetPropertyValue(ref _OutputSignalUnit, value, () => this.OutputSignalUnit);
                // AutoReadingValueUnit just returns this value, so its change is raised together
                // with it.
                RaisePropertyChanged(() => this.AutoReadingValueUnit);
            }
        }

        /// <summary>
        /// 自动加减操作的量程单位
        /// </summary>
        public override string AutoReadingValueUnit
        {
            get
            {
                return OutputSignalUnit;
            }
        }


        /// <summary>
        /// Order matters: TransmitterType is set before HARTProcessItem so that the HART setter
        /// checks the new subtype and can rebuild OutputSignal. The output-signal block below then
        /// keeps that rebuilt signal when its type matches the record's type.
        /// </summary>
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            this.TransferFunction = uut.TransferFunctionObject;
            this.TransmitterType = uut.UUTSubType;
            this.PressureTransimitterPowerSupplyType = uut.PressureTransimitterPowerSupplyType;
            this.PowerSupplyUnit = uut.PowerSupplyUnit;
            this.HARTProcessItem= uut.HARTProcessItem;
            // A record without a supply value gives 0, not the 24 default.
            if (uut.PowerSupplyValue.HasValue)
                this.PowerSupplyValue = uut.PowerSupplyValue.Value;
            else
                this.PowerSupplyValue = 0;
            // When the record has no output type ID, OutputSignal is left as the earlier steps set
            // it.
            if (uut.OutputSignalTypeID != null && uut.OutputSignalTypeID.HasValue)
            {
                long outputSignalTypeID = uut.OutputSignalTypeID.Value;
                var targetSignalType = SignalType.Parse(outputSignalTypeID);
                if (this.OutputSignal != null && this.OutputSignal.Type != targetSignalType)//如果原信号与拟设置的信号类型不同，则清空
                {
                    this.OutputSignal = null;
                }
                if (this.OutputSignal == null)
                {
                    // Both bounds and a parsed type are needed to build a full signal; a type
                    // other than Pressure or ElectricSignal with both bounds present leaves
                    // OutputSignal null.
                    if (uut.OutputSignalLRV.HasValue && uut.OutputSignalURV.HasValue && targetSignalType != null)
                    {
                        if (targetSignalType == SignalType.Pressure)//输出信号类型为压力时，单位为 uut.InputSignalUnit即压力单位
                        {
                            this.OutputSignal = new Signal { LRV = uut.OutputSignalLRV.Value, URV = uut.OutputSignalURV.Value, Unit = uut.InputSignalUnit, Type = targetSignalType };
                        }
                        else if (targetSignalType == SignalType.ElectricSignal)//输出信号类型为电信号时，单位为 uut.OutputSignalUnit即电信号单位
                        {
                            this.OutputSignal = new Signal { LRV = uut.OutputSignalLRV.Value, URV = uut.OutputSignalURV.Value, Unit = uut.OutputSignalUnit, Type = targetSignalType };
                        }

                    }
                    else if (targetSignalType != null)
                    {
                        // A known type with missing bounds gives a signal that carries only its
                        // type, and an unparsed type gives an empty Signal.
                        this.OutputSignal = new Signal { Type = targetSignalType };
                    }
                    else
                    {
                        this.OutputSignal = new Signal();
                    }
                }
                if (OutputSignal?.Type == SignalType.Pressure)
                {
                    // For pressure outputs with a complete input range but incomplete output
                    // fields, the input range is copied into both the passed record and
                    // OutputSignal. Example: input 0 to 1.6 with unit MPa and no output unit gives
                    // an output of 0 to 1.6 MPa.
                    if (uut.InputSignalLRV.HasValue && uut.InputSignalURV.HasValue && !string.IsNullOrEmpty(uut.InputSignalUnit) && (uut.OutputSignalLRV == null || uut.OutputSignalURV == null || string.IsNullOrEmpty(uut.OutputSignalUnit)))
                    {
                        uut.OutputSignalLRV = uut.InputSignalLRV;
                        uut.OutputSignalURV = uut.InputSignalURV;
                        uut.OutputSignalUnit = uut.InputSignalUnit;
                        OutputSignal.LRV = uut.OutputSignalLRV.Value;
                        OutputSignal.URV = uut.OutputSignalURV.Value;
                        OutputSignal.Unit = uut.OutputSignalUnit;
                    }
                }
            }
            
            // Runs whether or not an output type was present, so it can pick up the unit that was
            // just copied into the record above.
            this.OutputSignalUnit = uut.OutputSignalUnit;
        }

        /// <summary>
        /// The base call runs first, and the transmitter fields are then written onto the same UUT
        /// object it works with.
        /// </summary>
        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            this.UUT.UUTSubType = this.TransmitterType;
            this.UUT.TransferFunctionObject = this.TransferFunction;
            // A null supply type or unit falls back to TwoWithPowerSuppluy and "V", so the record
            // never stores null for them.
            this.UUT.PressureTransimitterPowerSupplyType = PressureTransimitterPowerSupplyType ?? PressureTransmitterSupplyType.TwoWithPowerSuppluy;
            this.UUT.PowerSupplyValue = PowerSupplyValue;
            this.UUT.PowerSupplyUnit = PowerSupplyUnit ?? "V";
            this.UUT.HARTProcessItem = this.HARTProcessItem;  
            // With no output signal, the record's existing output fields are left as they were
            // instead of being cleared.
            if (this.OutputSignal != null)
            {
                this.UUT.OutputSignalTypeID = this.OutputSignal.Type.ID;
                this.UUT.OutputSignalLRV = this.OutputSignal.LRV;
                this.UUT.OutputSignalURV = this.OutputSignal.URV;
                this.UUT.OutputSignalUnit = this.OutputSignal.Unit;
                this.UUT.OutputSignalString = this.OutputSignal.ToString();
            }
            return this.UUT;
        }

        /// <summary>
        /// Builds five "label:value" lines joined by CRLF. Range and output text come from the UUT
        /// record's strings, not from the live Range and OutputSignal, so they show what the record
        /// last held.
        /// </summary>
        public override string GetUUTToolTip()
        {
            return string.Format("{0}:{1}\r\n{2}:{3}\r\n{4}:{5}\r\n{6}:{7}\r\n{8}:{9}",
                LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"), this.FactoryNo,
                LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"), this.UUTName, 
                LanguageHelper.Instance.GetString("LANG_COMMON_INSTRUMENTRANGE"), this.UUT?.InputSignalString,
                LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY"), this.AccuracyStr,
                LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL"), this.UUT?.OutputSignalString
                );
        }


        /// <summary>
        /// 压力值转输出值
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public double PressureToEMF(double pressure)
        {
            double resultvalue = pressure;
            // When the output is not electric, the range is empty or no output signal is set,
            // the pressure is passed through unchanged, as in EMFToPressure.
            if (IsElectricSignalData && this.Range != null && !this.Range.IsEmpty() && OutputSignal != null)
            {
                // dValueRange is the pressure span, dValueRange1 the output span and
                // dValueRangeOfActual the offset from the lower range value.
                double dValueRange = Range.Up.P - Range.Down.P;
                double dValueRange1 = OutputSignal.URV - OutputSignal.LRV;
                double dValueRangeOfActual = pressure - Range.Down.P;
                // Pressures outside Range are always mapped linearly, whatever the transfer
                // function. Example: 0–100 kPa and 4–20 mA with 25 kPa gives 25/100*16+4 = 8 mA.
                if (this.TransferFunction == TransferFunction.Linear || !Range.Contains(new Pressure(pressure, Range.Up.SUnit)))
                {
                    resultvalue = dValueRangeOfActual / dValueRange * dValueRange1 + OutputSignal.LRV;
                }
                else if (this.TransferFunction == TransferFunction.SquareRoot)
                {
                    // The sign keeps the square root defined: the root is taken of the absolute
                    // ratio and the sign is applied afterwards.
                    int iTransFuncSign = (dValueRangeOfActual * dValueRange) >= 0 ? 1 : -1;//标识进位在量程的上面还是下面

                    // Example: 25 kPa on 0–100 kPa and 4–20 mA gives sqrt(0.25) = 0.5, then
                    // 0.5*16+4 = 12 mA.
                    resultvalue = iTransFuncSign * Math.Sqrt(Math.Abs(dValueRangeOfActual) / Math.Abs(dValueRange)) * dValueRange1 + OutputSignal.LRV;

                }
                else if (this.TransferFunction == TransferFunction.Square)
                {
                    int iTransFuncSign = (dValueRangeOfActual * dValueRange) >= 0 ? 1 : -1;//标识进位在量程的上面还是下面
                    // Example: 25 kPa gives 0.25 squared = 0.0625, then 0.0625*16+4 = 5 mA.
                    resultvalue = iTransFuncSign * Math.Pow(dValueRangeOfActual / dValueRange, 2) * dValueRange1 + OutputSignal.LRV;
                }
                // The rounding is applied after whichever transfer function ran; EMFToPressure
                // does no matching rounding.
                if (TransmitterType.UUTTypeID == 10030020 && HARTProcessItem == HART.Percent)//HART；输出信号为百分比时，值需要精确到小数点后2位(例:50.00%)
                    resultvalue = Math.Round(resultvalue, 2);
            }
            else
            {
                resultvalue = pressure;
            }
            return resultvalue;
        }


        /// <summary>
        /// 同时输入的输入信号和输出信号为压力，则EMF值即压力值
        /// </summary>
        /// <param name="emf"></param>
        /// <returns></returns>
        public double EMFToPressure(double emf)
        {
            double resultvalue = emf;
            // The guard matches PressureToEMF, so non-electric outputs, an empty range or a
            // missing signal pass the value through unchanged.
            if (IsElectricSignalData && this.Range != null && !this.Range.IsEmpty() && OutputSignal != null)
            {
                double dValueRange = Range.Up.P - Range.Down.P;
                double dValueRange1 = OutputSignal.URV - OutputSignal.LRV;
                double dValueRange2 = emf - OutputSignal.LRV;
                // A zero span on either side would divide by zero, so the lower range value is
                // returned instead.
                if (dValueRange == 0 || dValueRange1 == 0)
                    return Range.Down.P;
                //因为输入的压力数据提取时可能出现超过量程数据，为避免此情况出现计算异常，增加此处理，实际值小于变送器设定的电信号LRV或大于URV时，
                //强制使用线性传递函数计算压力值
                //否则超过量程和按照变送器传递函数的计算异常
                double min = Math.Min(OutputSignal.LRV, OutputSignal.URV);
                // Readings outside the output band take the linear branch, following the comment
                // above.
                double max = Math.Max(OutputSignal.LRV, OutputSignal.URV);
                bool canUseLiner = emf < min || emf > max;
                if (this.TransferFunction == TransferFunction.Linear || canUseLiner)
                {
                    // Inverse of the linear forward mapping. Example: 12 mA on 4–20 mA and 0–100
                    // kPa gives 8/16*100+0 = 50 kPa.
                    resultvalue = dValueRange2 / dValueRange1 * dValueRange + Range.Down.P;
                }
                else if (this.TransferFunction == TransferFunction.SquareRoot)
                {
                    double percentvalueOfRange1 = dValueRange2 / dValueRange1;
                    // Squares the output fraction while keeping its sign, which undoes the
                    // square-root forward mapping. Example: 12 mA gives 0.5, then 0.5*0.5*100 = 25
                    // kPa.
                    double dsquare = percentvalueOfRange1 * System.Math.Abs(percentvalueOfRange1) * dValueRange;
                    resultvalue = dsquare + Range.Down.P;

                }
                else if (this.TransferFunction == TransferFunction.Square)
                {
                    double percentvalueOfRange1 = dValueRange2 / dValueRange1;
                    // The signed square root undoes the square forward mapping. Example: 5 mA
                    // gives 1/16 = 0.0625, sqrt gives 0.25, then 25 kPa.
                    double dsquare = Math.Sign(percentvalueOfRange1) * System.Math.Sqrt(System.Math.Abs(percentvalueOfRange1)) * dValueRange;
                    resultvalue = dsquare + Range.Down.P;

                }
            }
            return resultvalue;
        }

        /// <summary>
        /// 获取变送器输出信号单位
        /// </summary>
        /// <returns></returns>
        public string GetOutputSignalUnit()
        {
            // On the electric path OutputSignal.Unit is read directly. Otherwise the range's
            // lower-bound unit is used, or OutputSignalUnit when there is no range.
            if (IsElectricSignalData)
            {
                return OutputSignal.Unit;
            }
            else
            {
                if (Range != null)
                    return Range.Down.SUnit;
                else
                    return OutputSignalUnit;
            }
        }

        /// <summary>
        /// 根据测试点计算其误差容差，一定返回一个数
        /// </summary>
        /// <param name="setPoint"></param>
        /// <param name="refValue"></param>
        /// <returns></returns>
        public override double GetTolerance(double setPoint, double refValue)
        {
            // The tolerance is in output units when IsElectricSignalData holds and in pressure
            // units otherwise; GetTolerancePercent divides by the matching span.
            if (IsElectricSignalData)
            {
                return GetOutputSignalTolerance(setPoint, refValue);
            }
            else
            {
                return GetPressureToleranceValue(setPoint, refValue);
            }
        }

        /// <summary>
        /// 变送器输出信号的误差计算
        /// </summary>
        /// <param name="setPoint"></param>
        /// <param name="refValue"></param>
        /// <returns></returns>
        private double GetOutputSignalTolerance(double setPoint, double refValue)
        {
            // Stays 0 when the accuracy type matches no branch or the grade name matches no case.
            double retval = 0;

            double dURV = OutputSignal.URV;
            double dLRV = OutputSignal.LRV;
            // The reference pressure is converted to output units. Grades A, B and C use it to
            // pick a band, and custom segments use it for the percent-of-reading term.
            double dEMF = PressureToEMF(refValue);
            //根据容差类型计算指示误差
            if (Accuracy.Type == AccuracyType.FullSpan || Accuracy.Type == AccuracyType.VerificationLevel)
            {
                //允许误差限(标准值)
                retval = (dURV - dLRV) * Accuracy.FSPercent * 0.01;
            }
            else if (Accuracy.Type == AccuracyType.Grade)
            {

                // Grade bands are given as percent of output span; the 25% and 75% points split
                // the span into the lower, middle and upper bands.
                double dSpan = dURV - dLRV;
                double dLoad0 = dLRV;
                double dLoad25 = dLRV + dSpan * 0.25;
                double dLoad75 = dLRV + dSpan * 0.75;
                double dLoad100 = dURV;

                switch (Accuracy.Grade.Name)
                {
                    case "A4":
                        retval = dSpan * 0.1 * 0.01;
                        break;
                    case "A3":
                        retval = dSpan * 0.25 * 0.01;
                        break;
                    case "A2":
                        retval = dSpan * 0.5 * 0.01;
                        break;
                    case "A1":
                        retval = dSpan * 1.0 * 0.01;
                        break;
                    case "A":
                        // Example: 4–20 mA gives the points 8 and 16. A reading at 12 mA falls in
                        // the middle band for 16*1% = 0.16 mA, while 18 mA gives 16*2% = 0.32 mA.
                        if ((dEMF < dLoad25) || (dEMF >= dLoad75))
                        {
                            retval = dSpan * 2.0 * 0.01;
                        }
                        else if ((dEMF >= dLoad25) && (dEMF < dLoad75))
                        {
                            retval = dSpan * 1.0 * 0.01;
                        }
                        break;
                    case "B":
                        if ((dEMF < dLoad25) || (dEMF >= dLoad75))
                        {
                            retval = dSpan * 3.0 * 0.01;
                        }
                        else if ((dEMF >= dLoad25) && (dEMF < dLoad75))
                        {
                            retval = dSpan * 2.0 * 0.01;
                        }
                        break;
                    case "C":
                        if ((dEMF < dLoad25) || (dEMF >= dLoad75))
                        {
                            retval = dSpan * 4.0 * 0.01;
                        }
                        else if ((dEMF >= dLoad25) && (dEMF < dLoad75))
                        {
                            retval = dSpan * 3.0 * 0.01;
                        }
                        break;
                    case "D":
                        retval = dSpan * 5.0 * 0.01;
                        break;
                }
            }
            else if (Accuracy.Type == AccuracyType.Custom)//分段指标
            {
                //根据已知输入压力值采取分段指标的容差计算
                retval = double.NaN;
                // Segments are matched against refValue in reference units, not against dEMF,
                // using [RangeMin, RangeMax); the first matching segment in list order wins.
                for (int i = 0; i < Accuracy.SegmentAccuracy.AccuracyItems.Count; i++)
                {
                    if (refValue < Accuracy.SegmentAccuracy.AccuracyItems[i].RangeMax && refValue >= Accuracy.SegmentAccuracy.AccuracyItems[i].RangeMin)
                    {
                        // Example: dEMF 12, 1% of reading, 0.5% of a 16 mA span and a fixed 0.01
                        // give 0.12+0.08+0.01 = 0.21.
                        retval = dEMF * Accuracy.SegmentAccuracy.AccuracyItems[i].PercentReading * 0.01 + (dURV - dLRV) * Accuracy.SegmentAccuracy.AccuracyItems[i].PercentRange * 0.01 + Accuracy.SegmentAccuracy.AccuracyItems[i].FixedValue;
                        break;
                    }
                }
                // retval starts at NaN for custom accuracy, so this fallback block is reached when
                // no segment contains refValue or a segment's values are NaN.
                if (double.IsNaN(retval))
                {
                    // An empty segment list leaves retval NaN.
                    if (refValue < Accuracy.SegmentAccuracy.AccuracyItems.OrderBy(t => t.RangeMin).FirstOrDefault()?.RangeMin)
                    {
                        // Below the lowest RangeMin, the segment with the smallest RangeMin is
                        // used for the extrapolation.
                        var segmentitem = Accuracy.SegmentAccuracy.AccuracyItems.OrderBy(t => t.RangeMin).FirstOrDefault();
                        if (segmentitem != null)
                            retval = dEMF * segmentitem.PercentReading * 0.01 + (dURV - dLRV) * segmentitem.PercentRange * 0.01 + segmentitem.FixedValue;
                    }
                    else if (refValue > Accuracy.SegmentAccuracy.AccuracyItems.OrderByDescending(t => t.RangeMin).FirstOrDefault()?.RangeMax)
                    {
                        // Above the top segment, the item with the largest RangeMax supplies the
                        // factors. A value in a gap between segments matches neither branch and
                        // returns NaN.
                        var segmentitem = Accuracy.SegmentAccuracy.AccuracyItems.OrderByDescending(t => t.RangeMax).FirstOrDefault();
                        if (segmentitem != null)
                            retval = dEMF * segmentitem.PercentReading * 0.01 + (dURV - dLRV) * segmentitem.PercentRange * 0.01 + segmentitem.FixedValue;
                    }
                }

            }
            return retval;
        }

        /// <summary>
        /// Gives the tolerance in pressure units from the inherited gauge rules; GetTolerance uses
        /// it on the non-electric path.
        /// </summary>
        public double GetPressureToleranceValue(double setPoint, double refValue)
        {
            return base.GetTolerance(setPoint, refValue);
        }

        public static PressureTransmitterInfo CreateInstance(DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {
            // A cached instance for the default transmitter type is reused when CacheLoad returns
            // one of this class; otherwise a default instance is built.
            var defaultUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER);

            var retval = CacheLoad(defaultUUTType) as PressureTransmitterInfo;

            if (retval == null)
            {
                retval = new PressureTransmitterInfo();

                retval.UUTClassification = uutProfile.CurrentUUTClassification;
                retval.UUTType = defaultUUTType;
                // The default subtype uses type ID 10030010, for which the resolution string and
                // channel logic take their own branches.
                retval.TransmitterType = new Wpf.ModuleBase.UUTType { UUTTypeID = 10030010 };
                retval.SensorType = PressureSensorType.G; //压变通常为表压类型
                retval.Range = new PressureRange(0, 100, PressureUnit.kPa);
                // Takes the first accuracy type offered by the profile, so that list must not be
                // empty.
                retval.Accuracy = new PressureAccuracy { Type = uutProfile.GetAccuracyTypeList()[0], FSPercent = 0.05 };
                // OutputSignal is still null at this point, so the resolution string takes the
                // range unit rather than mA.
                retval.Resolution = 0.1;
                retval.OutputSignal = new Signal() { Type = DomainModel.SignalType.ElectricSignal, LRV = 4, URV = 20, Unit = "mA" };
                retval.TransferFunction = TransferFunction.Linear; //通常为线性                
            }

            // Applied to both cached and newly built instances, so the current global default
            // service condition always replaces a cached one.
            retval.ServiceCondition = DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;

            return retval;
        }

        #region 继承自UUTInfo
        /// <summary>
        /// Always NaN for transmitters; the value shown is held by the Resolution property instead.
        /// </summary>
        public override double GetResolution()
        {
            return double.NaN;
        }
        #endregion

        public override double GetTolerancePercent(double setPoint, double refValue)
        {
            // Example: a tolerance of 0.008 mA on a 4–20 mA output gives 0.008/16*100 = 0.05
            // percent.
            double refValueMax = GetTolerance(setPoint, refValue);
            double tempFS;
            if (IsElectricSignalData)
                tempFS = Math.Abs(OutputSignal.URV - OutputSignal.LRV);
            else
                tempFS = Math.Abs(Range.Up.P - Range.Down.P);
            double toleranceRate = double.NaN;
            // A zero span would divide by zero, so NaN is returned instead.
            if (tempFS != 0)
                toleranceRate = refValueMax / tempFS * 100;
            return toleranceRate;
        }

        public override string GetOutputRangeUnit()
        {
            // A missing signal gives an empty string rather than null.
            return (this.OutputSignal == null) ? string.Empty : this.OutputSignal.Unit;
        }

        /// <summary>
        /// 四舍五入处理压力值小数位数，需要压力传感器的分辨力
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override double PressureRound(double value)
        {
            //压力值需要按照送检件的分辨力进行四舍五入处理小数点后位数
            return Cal2.Util.DecimalDigitsRound.RoundDouble(value, Cal2.Util.DecimalDigitsRound.GetDataDigits(Resolution));
        }

        /// <summary>
        /// 四舍五入处理压力值小数位数，需要压力传感器的分辨力
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override string PressureRoundToString(double value)
        {
            //压力值需要按照送检件的分辨力进行四舍五入处理小数点后位数
            return Cal2.Util.DecimalDigitsRound.Round(value, Cal2.Util.DecimalDigitsRound.GetDataDigits(Resolution));
        }
    }

    /// <summary>
    /// A change-notifying view model for a digital pressure gauge entry, holding its test flags,
    /// range, accuracy, resolution and formatted tolerance, and cloneable through serialization.
    /// </summary>
    [Serializable]
    public class AtmInfoOfDigitalPressureGauge : Cal2.Windows.Mvvm.SimpleViewModel, ICloneable
    {
        /// <summary>
        /// 是否主标设备
        /// </summary>
        private bool _IsExist = false;// 这两个的作用：在默认新建task时，新建默认标准器。

        public bool IsExist
        {
            get { return _IsExist; }
            set { SetPropertyValue(ref _IsExist, value, () => this.IsExist); }
        }

        /// <summary>
        /// 是否参加测试
        /// </summary>
        private bool _IsTest = true;
        public bool IsTest
        {
            get { return _IsTest; }
            set { SetPropertyValue(ref _IsTest, value, () => this.IsTest); }
        }
        /// <summary>
        /// 压力量程
        /// </summary>
        private PressureRange _PressureRange;

        public PressureRange PressureRange
        {
            get { return _PressureRange; }
            set { SetPropertyValue(ref _PressureRange, value, () => this.PressureRange); }
        }

        /// <summary>
        /// 准确度
        /// </summary>
        private PressureAccuracy _PressureAccuracy;

        public PressureAccuracy PressureAccuracy
        {
            get { return _PressureAccuracy; }
            set { SetPropertyValue(ref _PressureAccuracy, value, () => this.PressureAccuracy); }
        }
        /// <summary>
        /// 分辨力
        /// </summary>
        private double _Resolution;

        public double Resolution
        {
            get { return _Resolution; }
            set { SetPropertyValue(ref _Resolution, value, () => this.Resolution); }
        }

        private double _Tolerance;



        public double Tolerance
        {
            get
            {
                return _Tolerance;
            }
            set
            {
                if (double.IsNaN(value))
                {
                    // NaN shows as "/" instead of a number with a unit.
                    ToleranceStr = "/";
                }
                else
                {
                    string unitDisplay = string.Empty;
                    if (PressureRange != null && PressureRange.Unit != null)
                        unitDisplay = PressureRange.Unit.ToString();
                    // The double is cast to decimal before formatting, so 0.005 is shown as
                    // "±0.005" plus the unit text instead of in exponent form. Values beyond the
                    // decimal range make the cast throw OverflowException.
                    ToleranceStr = string.Format("±{0}{1}", ((decimal)value).ToString(), unitDisplay);
                }
                // ToleranceStr is set before the backing field, so listeners of Tolerance already
                // see the updated string.
                SetPropertyValue(ref _Tolerance, value, () => this.Tolerance);
            }
        }

        private string _ToleranceStr;

        public string ToleranceStr
        {
            get { return _ToleranceStr; }
            set { SetPropertyValue(ref _ToleranceStr, value, () => this.ToleranceStr); }
        }

        #region  ICloneable接口相关

        public object Clone()
        {
            // The instance is serialized and then rebuilt from the bytes; a null or empty stream
            // makes Clone return null instead of throwing.
            using (System.IO.MemoryStream itemStream = Cal2.Util.SerializerFactory.BinarySerialize(this))
            {
                if (itemStream == null || itemStream.Length == 0)
                    return null;
                return Cal2.Util.SerializerFactory.BinaryDeserialize(typeof(AtmInfoOfDigitalPressureGauge), itemStream.GetBuffer());
            }
        }

        #endregion
    }

    /// <summary>
    /// Adds no members of its own; both constructors pass straight through to the space temperature
    /// field base class.
    /// </summary>
    [Serializable]
    public class EnvironmentalTestEquipmentInfo : SpaceTemperatureFieldUUTInfo
    {
        public EnvironmentalTestEquipmentInfo() : base() { }
        public EnvironmentalTestEquipmentInfo(UUT uut) : base(uut) { }
    }
}
