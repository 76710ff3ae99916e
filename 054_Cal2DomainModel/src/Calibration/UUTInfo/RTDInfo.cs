/*
 * Adds the RTD settings to TemperatureUUTInfo: wire type, component type, technical indicator,
 * lead resistance and trained R value. ParseUUT and ConvertToUUT copy these to and from the UUT
 * record, and the lead resistance is stored in the record's TCDiameter field. GetConverter and
 * GetSensorMaxEValue choose a temperature–resistance converter, using the custom indicator's
 * coefficients when it has them. GetDeltaTCRTolerance and SetDefaultDeltaTCRTolerance pick one of
 * the static DeltaTCRTolerance_* formulas by matching the calibration level ID against the
 * constants. That choice gives the tolerance band for a given Δt.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Selbera.Domain.Thermology;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Cal2.Util;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// RTD 參數
    /// </summary>
    [Serializable]
    public class RTDInfo : TemperatureUUTInfo  
    {
        #region Fields
        private RTDWireType _WireType;
        private RTDComponentType _ComponentType;

        // 電阻類比溫接感測器技術指標
        public RTDTechnicalIndicator _RTDTechnicalIndicator;

        #region Calibration Level ID 
        /// <summary>
        /// These IDs are the keys of the switches in DeltaTCRDigits, GetDeltaTCRTolerance and
        /// SetDefaultDeltaTCRTolerance. Changing one changes which tolerance formula and digit
        /// count a level receives.
        /// </summary>
        public const string AA_LEVEL_ID = "B87D7985C8C34A5AAEA6CA334B4D53F9";
        public const string A_LEVEL_ID = "513EB53C79C643B38A3FC317EA90EF94";
        public const string B_LEVEL_ID = "079FDF40850B49F2B73704E0E862835F";
        public const string C_LEVEL_ID = "A880722ADDC34C24BE00F26E22EB9A0A";
        public const string CU_LEVEL_ID = "9846EB4EC6F241B28677BD4429AF0FB6";
        #endregion

        #endregion

        #region Properites

        /// <summary>
        /// 取得量測OutputGear
        /// </summary>
        public override System.Collections.Generic.List<Cal2.Device.Base.Multimeters.MeasuringGearBase> MeasuringItem
        {
            get
            {
                // A new single-item list is built on each read, so callers that change it do not
                // affect later reads.
                return new List<MeasuringGearBase>() { RTDMeasuringGear.AutoRange };
            }
        }

        public override MeasuringGearBase PresentMeasuringGear
        {
            get
            {
                MeasuringGearBase PresentMG = null;
                // The sub-type ID selects a fixed resistance range. For example, 20021015 gives
                // R100ohm and 20021020 gives R1Kohm. Any ID not listed falls to AutoRange.
                switch (SubUUTType.UUTTypeID)
                {
                    case 20020000:
                    case 20020010:
                    case 20020020:
                    case 20020030:
                    case 20020040:
                    case 20021030:
                        PresentMG = ResistanceMeasuringGear.R1Kohm;
                        break;
                    case 20021010:
                    case 20021015:
                        PresentMG = ResistanceMeasuringGear.R100ohm;
                        break;
                    case 20021020:
                        PresentMG = ResistanceMeasuringGear.R1Kohm;
                        break;
                    case 20021040:
                    case 20021050:
                    case 20021060:
                        PresentMG = ResistanceMeasuringGear.AutoRange;
                        break;
                    case 20021070:
                    case 20021080:
                        PresentMG = ResistanceMeasuringGear.R10Kohm;
                        break;
                    case 20022000:
                    case 20022010:
                        PresentMG = ResistanceMeasuringGear.R100ohm;
                        break;
                    case 20022020:
                        PresentMG = ResistanceMeasuringGear.R1Kohm;
                        break;
                    case 20022030:
                        PresentMG = ResistanceMeasuringGear.R100ohm;
                        break;
                    case 20023000:
                    case 20023010:
                    case 20023020:
                    case 20023030:
                    case 20023040:
                        PresentMG = ResistanceMeasuringGear.AutoRange;
                        break;
                    default:
                        PresentMG = ResistanceMeasuringGear.AutoRange;
                        break;
                }
                return PresentMG;
            }
        }

        /// <summary>
        /// Lead resistance kept for the UUT. It is saved in the UUT's TCDiameter field rather than
        /// a field of its own.
        /// </summary>
        public double LeadResistanceValue
        {
            get { return _LeadResistanceValue; }
            set { SetPropertyValue(ref _LeadResistanceValue, value, () => LeadResistanceValue); }
        }

        /// <summary>
        /// 3-wire or 4-wire
        /// </summary>
        public RTDWireType WireType
        {
            get { return _WireType; }
            set { SetPropertyValue(ref _WireType, value, () => WireType); }
        }

        /// <summary>
        /// 成份型式
        /// </summary>
        public RTDComponentType ComponentType
        {
            get { return _ComponentType; }
            set { SetPropertyValue(ref _ComponentType, value, () => ComponentType); }
        }

        /// <summary>
        /// 電阻類比溫接感測器技術指標
        /// </summary>
        public RTDTechnicalIndicator RTDTechnicalIndicator
        {
            get { return _RTDTechnicalIndicator; }
            set { SetPropertyValue(ref _RTDTechnicalIndicator, value, () => RTDTechnicalIndicator); }
        }

        /// <summary>
        /// UUT是否需要配置通道
        /// </summary>
        public override bool IsNeedConfigChannel
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Getting the default R value caption.
        /// </summary>
        public static string DefaultrValue { get { return "/"; } }

        #region Training 使用
        /// <summary>
        /// Value to be trained：R值
        /// </summary>
        public string RValueStr
        {
            get { return _RValueStr; }
            set
            {
                SetPropertyValue(ref _RValueStr, value, () => RValueStr);
            }
        }

        /// <summary>
        /// Value to be trained：R值
        /// </summary>
        public double RValue
        {
            get { return _RValue; }
            set
            {
                // The text is formatted before the number is stored. NaN shows as DefaultrValue
                // ("/"), and any other value is rounded to the current DecimalDigits, for example
                // 100.123456 with the default 4 digits. Changing DecimalDigits later does not
                // reformat a value already set.
                RValueStr = double.IsNaN(value) ? DefaultrValue : DecimalDigitsRound.Round(value, this.DecimalDigits);
                SetPropertyValue(ref _RValue, value, () => RValue);
            }
        }

        /// <summary>
        /// R channel (UUT)
        /// </summary>
        public Resistance RChannel
        {
            get { return _RChannel; }
            set { SetPropertyValue(ref _RChannel, value, () => RChannel); }
        }

        public int DecimalDigits
        {
            get { return _DecimalDigits; }
            set
            {
                SetPropertyValue(ref _DecimalDigits, value, () => DecimalDigits);
            }
        }

        public int DeltaTCRDigits
        {
            get
            {
                // Gives 7 digits only for the AA and A level IDs under the ACalLevel accuracy
                // type. B, C, Cu, custom levels and a null level all get 6.
                if (this.Accuracy.Type == TemperatureAccuracyType.ACalLevel && this.Accuracy.Level!=null)
                {
                    if (Accuracy.Level.LevelID == AA_LEVEL_ID
                        || Accuracy.Level.LevelID == A_LEVEL_ID)
                        return 7;
                }
                return 6;
            }
        }
        #endregion

        #endregion

        #region Fileds
        double _LeadResistanceValue = 0;
        string _RValueStr = DefaultrValue;
        double _RValue = double.NaN;
        Resistance _RChannel = Resistance.Empty;
        /// <summary>
        /// Defaults: no lead resistance, no trained R value (NaN, shown as "/"), an empty R channel
        /// and four decimal digits.
        /// </summary>
        int _DecimalDigits = 4;

        #endregion

        public RTDInfo() { }

        public RTDInfo(UUT uut) : base(uut) { }

        public override UUT ConvertToUUT()
        {
            // After the base fields are written, the RTD fields are copied. LeadResistanceValue
            // goes into TCDiameter, and ParseUUT reads it back from there.
            UUT uut = base.ConvertToUUT();
            uut.RTDWireType = this.WireType;
            uut.RTDComponentType = this.ComponentType;
            uut.RTDTechnicalIndicator = this.RTDTechnicalIndicator;

            //動態保存的resistance value
            uut.TCDiameter = LeadResistanceValue;
            return uut;

        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            // The reverse of ConvertToUUT. A null TCDiameter becomes a lead resistance of 0.
            this.WireType = uut.RTDWireType;
            this.ComponentType = uut.RTDComponentType;
            this.RTDTechnicalIndicator = uut.RTDTechnicalIndicator;

            //這裡需要判斷動態計算的電阻值
            this.LeadResistanceValue = (uut.TCDiameter == null ? 0 : (double)uut.TCDiameter);
        }

        public TSensorConverterBase GetConverter()
        {
            // The technical indicator's own converter is tried first. If there is no indicator, or
            // it returns null, the converter is taken from the sub-type ID. Null is still possible
            // if neither supplies one.
            TSensorConverterBase converter = null;

            //載入自訂係數
            if (this.RTDTechnicalIndicator != null)
                converter = this.RTDTechnicalIndicator.GetConverter();


            if (converter == null)
                converter = TSensorConverterHelper.GetRTDConversion(this.SubUUTType.UUTTypeID);

            return converter;
        }

        public override void SetChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            // The base fills the channel first, and then the wire type and sensor name are set
            // from this RTD. The order makes these two values win over anything the base set.
            base.SetChannelInfo(channelInfo);
            channelInfo.RTDWireType = this.WireType.GetWireTypeValue();
            channelInfo.SensorName = this.SubUUTType.Name;
        }

        public TemperatureRange GetDeltaTCRTolerance(Cal2.MetrologyBase.Temperatures.Temperature deltaT0)
        {
            // A tolerance is computed only when Accuracy2 has a custom tolerance; otherwise the
            // result is TemperatureRange.Empty.
            if (this.Accuracy2.CustomTolerance != null)
            {
                // In PerEvaluationLevel mode the custom tolerance content is not used. The formula
                // comes from the calibration level in Accuracy, and only an ACalLevel type with a
                // non-null level yields one.
                if (PerEvaluationLevel)
                {
                    //推斷規格(做為判生溫度檢查)
                    TemperatureTolerance sec = null;
                    if (Accuracy != null)
                    {
                        //推斷tolerance
                        if (Accuracy.Type == TemperatureAccuracyType.ACalLevel && Accuracy.Level != null)
                        {
                            //20130425
                            switch (this.Accuracy.Level.LevelID)
                            {
                                case AA_LEVEL_ID:
                                    // The AA level uses the stricter Membrane formula only when
                                    // the component type is Membrane.
                                    if (ComponentType == RTDComponentType.Membrane)
                                        sec = DeltaTCRTolerance_AAMembrane(UUT);
                                    else
                                        sec = DeltaTCRTolerance_AA(UUT);
                                    break;
                                case A_LEVEL_ID:
                                    sec = DeltaTCRTolerance_A(UUT);
                                    break;
                                case B_LEVEL_ID:
                                    sec = DeltaTCRTolerance_B(UUT);
                                    break;
                                case C_LEVEL_ID:
                                    sec = DeltaTCRTolerance_C(UUT);
                                    break;
                                case CU_LEVEL_ID:
                                    sec = DeltaTCRTolerance_Cu(UUT);
                                    break;
                                default:
                                    // A level ID not among the constants falls back by sub-type
                                    // ID. Up to 20021080 it uses the C formula, and above that the
                                    // Cu formula.
                                    if (SubUUTType.UUTTypeID <= 20021080)//Pt
                                    {
                                        sec = DeltaTCRTolerance_C(UUT);
                                    }
                                    else //Cu
                                    {
                                        sec = DeltaTCRTolerance_Cu(UUT);
                                    }
                                    break;
                            }

                        }

                    }

                    // The formula is evaluated over the UUT's MeasureRange with the given Δt, and
                    // the result is given in deltaT0's own unit.
                    if (sec != null)
                    {
                        //規格算式變數
                        TemperatureToleranceExpressionParameter p = new TemperatureToleranceExpressionParameter()
                        {
                            DeltaT = deltaT0,
                            Range = this.MeasureRange,
                            ToleranceUnit = deltaT0.Unit,
                        };

                        return sec.GetTemperatureToleranceRange(p);
                    }

                }
                //V2
                else
                {
                    //取得區段規格
                    TemperatureTolerance tol = this.Accuracy2.CustomTolerance.GetTemperatureTolerance(deltaT0);
                    // Outside PerEvaluationLevel mode, the custom tolerance supplies the segment
                    // that matches deltaT0. If no segment matches, the method goes on to return
                    // Empty.
                    if (tol != null)
                    {
                        //規格算式變數
                        TemperatureToleranceExpressionParameter p = new TemperatureToleranceExpressionParameter()
                        {
                            DeltaT = deltaT0,
                            Range = this.MeasureRange,
                            ToleranceUnit = deltaT0.Unit,
                        };

                        return tol.GetTemperatureToleranceRange(p);
                    }
                }


            }

            return TemperatureRange.Empty;
        }

        /// <summary>
        /// 取得預設DetlaT Tolerance
        /// </summary>
        /// <param name="uut"></param>
        public static void SetDefaultDeltaTCRTolerance(UUT uut)
        {
            // Replaces the UUT's custom tolerance list with one formula chosen from its level.
            // Only the ACalLevel type with a known level ID picks a specific formula.
            TemperatureTolerance ta = null;
            if (uut.TemperatureCalibrationLevel != null)
            {
                //推斷tolerance
                if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.ACalLevel)
                {
                    //20130425
                    switch (uut.TemperatureCalibrationLevel.LevelID)
                    {
                        case AA_LEVEL_ID:
                            if (uut.RTDComponentType == RTDComponentType.Membrane)
                                ta = DeltaTCRTolerance_AAMembrane(uut);
                            else
                                ta = DeltaTCRTolerance_AA(uut);
                            break;
                        case A_LEVEL_ID:
                            ta = DeltaTCRTolerance_A(uut);
                            break;
                        case B_LEVEL_ID:
                            ta = DeltaTCRTolerance_B(uut);
                            break;
                        case C_LEVEL_ID:
                            ta = DeltaTCRTolerance_C(uut);
                            break;
                        case CU_LEVEL_ID:
                            ta = DeltaTCRTolerance_Cu(uut);
                            break;
                        default:
                            break;
                    }

                }
            }

            // A null level, another accuracy type or an unknown ID all fall back to the C formula,
            // so the list always gets exactly one entry.
            if (ta == null)
                ta = DeltaTCRTolerance_C(uut);


            //設定預設自訂規格
            uut.CustomTemperatureTolerance2.Tolerances =
                new ObservableCollection<TemperatureTolerance>()
                {
                    ta
                };

            // Writing the buffer has to come after the list is replaced. Otherwise
            // ToleranceCustomData2 would keep the old tolerances.
            uut.ToleranceCustomData2 = uut.CustomTemperatureTolerance2.WriteToBuffer();
        }

        public double GetSensorMaxEValue()
        {
            // Returns 0 when no converter exists for the sub-type ID.
            double eMaxValue = 0;

            TSensorTechnicalIndicator TSti = RTDTechnicalIndicator;

            TSensorConverterBase TCConversion = TSensorConverterHelper.GetRTDConversion(SubUUTType.UUTTypeID);
            double tMax;
            if (TCConversion != null)
            {
                // TMax is read before the indicator's arguments are applied. The converter comes
                // from the sub-type ID, not from GetConverter.
                tMax = TCConversion.TMax;
                if (TSti != null)
                    TCConversion.UserArgs = TSti.ConvertToConversionArgs();

                // Only sub-type 20029999 computes the maximum through the CVD equation at TMax
                // with the user arguments applied. Every other sub-type takes the converter's EMax
                // as it is.
                if (SubUUTType.UUTTypeID == 20029999)
                {
                    CVDEquation cvd = TCConversion as CVDEquation;
                    eMaxValue = cvd.TtoE(tMax);
                }
                else
                {
                    eMaxValue = TCConversion.EMax;
                }
            }
            return eMaxValue;
        }
        public override string GetOutputRangeUnit()
        {
            // Output is a resistance, so the range unit is ohms.
            return "Ω";
        }
        /// <summary>
        /// Every DeltaTCRTolerance_* method returns a difference formula over −100 to 100 °C in the
        /// form (±a − b·Δt)·1E-6. Only a and b change between levels, and the uut argument is not
        /// read.
        /// </summary>
        public static TemperatureTolerance DeltaTCRTolerance_AAMembrane(UUT uut)
        {
            TemperatureTolerance ta = new TemperatureTolerance()
            {
                Range = new TemperatureRange(-100, 100, TemperatureUnit.C),
                IsDifferenceFormula = true,
                DownToleranceFormula = "(-8.5-40*Δt)*1E-6",
                UpToleranceFormula = "(8.5-40*Δt)*1E-6",
                Type = TemperatureToleranceType.Temperature,
                ToleranceUnit = TemperatureUnit.C,
                FormulaType =TemperatureToleranceFormulaType.Default
            };
            return ta;
        }

        public static TemperatureTolerance DeltaTCRTolerance_AA(UUT uut)
        {
            TemperatureTolerance ta = new TemperatureTolerance()
            {
                Range = new TemperatureRange(-100, 100, TemperatureUnit.C),
                IsDifferenceFormula = true,
                DownToleranceFormula = "(-7-30*Δt)*1E-6",
                UpToleranceFormula = "(7-30*Δt)*1E-6",
                Type = TemperatureToleranceType.Temperature,
                ToleranceUnit = TemperatureUnit.C,
                FormulaType = TemperatureToleranceFormulaType.Default
            };
            return ta;
        }

        public static TemperatureTolerance DeltaTCRTolerance_A(UUT uut)
        {
            // For example, with Δt = 0.5 the A formula gives an upper bound of (7 − 11.5)·1E-6 =
            // −4.5E-6 and a lower bound of (−7 − 11.5)·1E-6 = −18.5E-6.
            TemperatureTolerance ta = new TemperatureTolerance()
            {
                Range = new TemperatureRange(-100, 100, TemperatureUnit.C),
                IsDifferenceFormula = true,
                DownToleranceFormula = "(-7-23*Δt)*1E-6",
                UpToleranceFormula = "(7-23*Δt)*1E-6",
                Type = TemperatureToleranceType.Temperature,
                ToleranceUnit = TemperatureUnit.C,
                FormulaType = TemperatureToleranceFormulaType.Default

            };
            return ta;
        }
        public static TemperatureTolerance DeltaTCRTolerance_B(UUT uut)
        {
            TemperatureTolerance ta = new TemperatureTolerance()
            {
                Range = new TemperatureRange(-100, 100, TemperatureUnit.C),
                IsDifferenceFormula = true,
                DownToleranceFormula = "(-14-21*Δt)*1E-6",
                UpToleranceFormula = "(14-21*Δt)*1E-6",
                Type = TemperatureToleranceType.Temperature,
                ToleranceUnit = TemperatureUnit.C,
                FormulaType = TemperatureToleranceFormulaType.Default
            };
            return ta;
        }

        public static TemperatureTolerance DeltaTCRTolerance_C(UUT uut)
        {
            TemperatureTolerance ta = new TemperatureTolerance()
            {
                Range = new TemperatureRange(-100, 100, TemperatureUnit.C),
                IsDifferenceFormula = true,
                DownToleranceFormula = "(-32-21*Δt)*1E-6",
                UpToleranceFormula = "(32-21*Δt)*1E-6",
                Type = TemperatureToleranceType.Temperature,
                ToleranceUnit = TemperatureUnit.C,
                FormulaType = TemperatureToleranceFormulaType.Default
            };
            return ta;
        }

        public static TemperatureTolerance DeltaTCRTolerance_Cu(UUT uut)
        {
            // The Cu formula has the widest constant (±34) and the steepest Δt term (47) of the
            // set.
            TemperatureTolerance ta = new TemperatureTolerance()
            {
                Range = new TemperatureRange(-100, 100, TemperatureUnit.C),
                IsDifferenceFormula = true,
                DownToleranceFormula = "(-34-47*Δt)*1E-6",
                UpToleranceFormula = "(34-47*Δt)*1E-6",
                Type = TemperatureToleranceType.Temperature,
                ToleranceUnit = TemperatureUnit.C,
                FormulaType = TemperatureToleranceFormulaType.Default
            };
            return ta;
        }
    }
}
