/*
 * Stores and evaluates one calibration set point for a thermistor or resistance thermometer whose
 * readings are electrical values. Raw readings are parsed from their binding strings by
 * AssignmentData and checked by ValidData. Calculate then averages them, applies an optional
 * electrical correction from EReference, and converts each reading to temperature through the
 * instrument's sensor converter. It compares the corrected average with the nominal electrical
 * value at the set point, and derives the error, its negation and a pass/fail verdict against the
 * tolerance. Each numeric result has a paired display string that its setter refreshes with
 * rounding. ClearTestData and ClearResultData reset everything to NaN, or to zero for the
 * correction.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;


namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 热敏温度计与热电阻温度计示值误差点数据
    /// </summary>  
    [Serializable]
    public class ThermistorThermometerSetPointData: TemperatureIndicatorSetPointDataBase
    {
        /// <summary>
        /// Both collections get one empty entry per measurement cycle, so they start with equal
        /// length. Calculate relies on this, because it indexes UUTTemperatureData with positions
        /// taken from UUTData.
        /// </summary>
        public ThermistorThermometerSetPointData(Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo point, Cal2.DomainModel.Calibration.TestData.TestDataBase testData, SetPointDataTripType tripType) : base(point, testData, tripType)
        {
            UUTData = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue>();
            UUTTemperatureData = new System.Collections.ObjectModel.ObservableCollection<SetPointDataValue>();
            for (int i = 0; i < this.CalibrationItemProfile.Cycles; i++)
            {
                UUTData.Add(new SetPointDataValue());
                UUTTemperatureData.Add(new SetPointDataValue());
            }
        }

        #region Properties

        /// <summary>
        /// 测试仪表标称电势值
        /// </summary>              
        public double NominalUUTEValue
        {
            get { return _NominalUUTEValue; }
            // Every setting of the value rewrites the display string first, rounded to the UUT
            // electrical digits, or empty for NaN. Assigning NaN therefore also blanks the
            // displayed text.
            set {
                    if (double.IsNaN(value))
                        NominalUUTEValueString = "";
                    else
                        NominalUUTEValueString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                    SetPropertyValue<double>(ref _NominalUUTEValue, value, "NominalUUTEValue"); 
                }
        }
        /// <summary>
        /// NaN marks "not yet calculated". ClearResultData returns the value to this state.
        /// </summary>
        private double _NominalUUTEValue = Double.NaN;
        /// <summary>
        /// 测试仪表标称电势值-显示字符串
        /// </summary>
        public string NominalUUTEValueString
        {
            get { return _NominalUUTEValueString; }
            set { SetPropertyValue<string>(ref _NominalUUTEValueString, value, "NominalUUTEValueString"); }
        }
        private string _NominalUUTEValueString;


        /// <summary>
        /// 测试仪表标称电势温度系数
        /// </summary>              
        public double NominalUUTDC
        {
            get { return _NominalUUTDC; }
            // The coefficient is displayed with the UUT electrical decimal digits, the same
            // precision used when Calculate rounds it.
            set {
                   if (double.IsNaN(value))
                    NominalUUTDCString = "";
                   else
                    NominalUUTDCString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _NominalUUTDC, value, "NominalUUTDC");
                }
        }
        private double _NominalUUTDC = Double.NaN;
        /// <summary>
        /// 测试仪表标称电势温度系数-显示字符串
        /// </summary>
        public string NominalUUTDCString
        {
            get { return _NominalUUTDCString; }
            set { SetPropertyValue<string>(ref _NominalUUTDCString, value, "NominalUUTDCString"); }
        }
        private string _NominalUUTDCString;


        /// <summary>
        /// 被检工作基准开始示值
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<SetPointDataValue> UUTData
        {
            get { return _UUTData; }
            set
            {
                SetPropertyValue<System.Collections.ObjectModel.ObservableCollection<SetPointDataValue>>(ref _UUTData, value, "UUTData");
            }
        }
        private System.Collections.ObjectModel.ObservableCollection<SetPointDataValue> _UUTData;

        /// <summary>
        /// 被检工作基准温度值
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<SetPointDataValue> UUTTemperatureData
        {
            get
            {
                // If the backing field is null, for example after the property has been assigned
                // null, the getter rebuilds it with one empty entry per cycle, so callers never
                // receive null.
                if (_UUTTemperatureData == null)
                {
                    _UUTTemperatureData = new System.Collections.ObjectModel.ObservableCollection<SetPointDataValue>();
                    for (int i = 0; i < this.CalibrationItemProfile.Cycles; i++)
                        _UUTTemperatureData.Add(new SetPointDataValue());
                }
                return _UUTTemperatureData;
            }
            set
            {
                SetPropertyValue<System.Collections.ObjectModel.ObservableCollection<SetPointDataValue>>(ref _UUTTemperatureData, value, "UUTTemperatureData");
            }
        }
        private System.Collections.ObjectModel.ObservableCollection<SetPointDataValue> _UUTTemperatureData;

        /// <summary>
        /// 被检工作基准开始示值平均值（单位：摄氏度）
        /// 界面暂不显示
        /// </summary>
        public double UUTAverage { get { return _UUTAverage; } set { UUTAverageString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits); SetPropertyValue<double>(ref _UUTAverage, value, "UUTAverage"); } }
        /// <summary>
        /// NaN until CalculateAverage or Calculate assigns an average of the UUT readings.
        /// </summary>
        private double _UUTAverage = Double.NaN;

        /// <summary>
        /// 被检工作基准开始示值平均值-显示字符串
        /// </summary>
        public string UUTAverageString
        {
            get { return _UUTAverageString; }
            set { SetPropertyValue<string>(ref _UUTAverageString, value, "UUTAverageString"); }
        }
        private string _UUTAverageString;

        /// <summary>
        /// 被检工作基准温度值平均值（单位：摄氏度）
        /// 界面暂不显示
        /// </summary>
        public double UUTTemperatureAverage
        {
            get { return _UUTTemperatureAverage; }
            set
            {
                // Temperature values use UUTDecimalDigits_T, which is only reachable through a
                // cast to TemperatureTestData; the electrical values use UUTDecimalDigits.
                UUTTemperatureAverageString = DecimalDigitsRound.Round(
                                       value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue<double>(ref _UUTTemperatureAverage, value, "UUTTemperatureAverage");
            }
        }
        private double _UUTTemperatureAverage = Double.NaN;
        /// <summary>
        /// 被检工作基准温度值平均值-显示字符串
        /// </summary>
        public string UUTTemperatureAverageString
        {
            get { return _UUTTemperatureAverageString; }
            set { SetPropertyValue<string>(ref _UUTTemperatureAverageString, value, "UUTTemperatureAverageString"); }
        }
        private string _UUTTemperatureAverageString;

        /// <summary>
        /// 标准器测量值
        /// </summary>
        public double e
        {
            get { return _e; }
            // The string refresh follows the same pattern as the other results, with a NaN value
            // giving an empty string and any other value rounded to electrical digits.
            set {
                    if (double.IsNaN(value))
                        eString = "";
                    else
                        eString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                    SetPropertyValue<double>(ref _e, value, "e"); 
                }
        }
        private double _e = Double.NaN;

        /// <summary>
        /// 标准器测量值-显示字符串
        /// </summary>
        public string eString
        {
            get { return _eString; }
            set
            {
                SetPropertyValue<string>(ref _eString, value, "eString");
            }
        }
        private string _eString;

        /// <summary>
        /// 标准器电势
        /// </summary>
        public double Delta_e
        {
            get { return _Delta_e; }
            set
            {
                if (double.IsNaN(value))
                    DeltaString_e = "";
                else
                    DeltaString_e = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue<double>(ref _Delta_e, value, "Delta_e");
            }
        }
        private double _Delta_e = Double.NaN;

        /// <summary>
        /// 标准器电势-显示字符串
        /// </summary>
        public string DeltaString_e
        {
            get { return _DeltaString_e; }
            set
            {
                SetPropertyValue<string>(ref _DeltaString_e, value, "DeltaString_e");
            }
        }
        private string _DeltaString_e;

        /// <summary>
        /// 被检热电偶或被检热电阻误差
        /// </summary>
        public double Delta_t
        {
            get { return _Delta_t; }
            set
            {
                // The display precision depends on the accuracy mode, because in B-value testing
                // Delta_t holds an electrical difference rather than a temperature.
                if (double.IsNaN(value))
                    DeltaString_t = "";
                else
                {
                    // When IsThermistorTestBValue is true, electrical digits are used, matching
                    // the rounding applied in Calculate for that mode; otherwise temperature
                    // digits are used.
                    if ((this.TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ThermistorThermometerInfo).Accuracy.IsThermistorTestBValue)
                    {
                        DeltaString_t = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                    }
                    else
                    {
                        DeltaString_t = DecimalDigitsRound.Round(value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
                    }
                }

                SetPropertyValue<double>(ref _Delta_t, value, "Delta_t");
            }
        }
        private double _Delta_t = Double.NaN;

        /// <summary>
        /// 被检热电偶或被检热电阻误差-显示字符串
        /// </summary>
        public string DeltaString_t
        {
            get { return _DeltaString_t; }
            set
            {
                SetPropertyValue<string>(ref _DeltaString_t, value, "DeltaString_t");
            }
        }
        private string _DeltaString_t;

        /// <summary>
        /// 实际偏离温度系数
        /// </summary>
        public double Corrected_t
        {
            get { return _Corrected_t; }
            set
            {
                // The value is always the negation of Delta_t, so it shares Delta_t's sign
                // convention but is always shown with temperature digits.
                if (double.IsNaN(value))
                    CorrectedString_t = "";
                else
                    CorrectedString_t = DecimalDigitsRound.Round(value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue<double>(ref _Corrected_t, value, "Corrected_t");
            }
        }
        private double _Corrected_t = Double.NaN;

        /// <summary>
        /// 实际偏离温度系数-显示字符串
        /// </summary>
        public string CorrectedString_t
        {
            get { return _CorrectedString_t; }
            set
            {
                SetPropertyValue<string>(ref _CorrectedString_t, value, "CorrectedString_t");
            }
        }
        private string _CorrectedString_t;

        public string EUUTCorrectionValueString   //EXT1
        {
            get { return _EUUTCorrectionValueString; }
            set
            {
                SetPropertyValue<string>(ref _EUUTCorrectionValueString, value, () => EUUTCorrectionValueString);
            }
        }
        private string _EUUTCorrectionValueString;

        /// <summary>
        /// 公差带
        /// </summary>
        public ToleranceValue ToleranceValue
        {
            get { return _ToleranceValue; }
            set
            {
                SetPropertyValue<ToleranceValue>(ref _ToleranceValue, value, "ToleranceValue");
            }
        }
        /// <summary>
        /// Created eagerly and never replaced by this class. ClearResultData empties it in place,
        /// and Calculate fills it through SetToleranceValue.
        /// </summary>
        private ToleranceValue _ToleranceValue = new Cal2.MetrologyBase.Accuracy.ToleranceValue();
        /// <summary>
        /// 公差带
        /// </summary>
        public ToleranceValue ToleranceEValue
        {
            get { return _ToleranceEValue; }
            set
            {
                SetPropertyValue<ToleranceValue>(ref _ToleranceEValue, value, "ToleranceEValue");
            }
        }
        private ToleranceValue _ToleranceEValue = new Cal2.MetrologyBase.Accuracy.ToleranceValue();

        public double EUUTCorrectionValue    //EXT1
        {
            get { return _EUUTCorrectionValue; }
            set
            {
                // The display string is rounded with the UUT electrical digits before the stored
                // value changes.
                EUUTCorrectionValueString = DecimalDigitsRound.Round(
                       value, (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits);
                SetPropertyValue<double>(ref _EUUTCorrectionValue, value, () => EUUTCorrectionValue);
            }
        }
        /// <summary>
        /// Zero rather than NaN, because Calculate adds this value into every reading and into e. A
        /// missing correction must therefore leave those sums unchanged.
        /// </summary>
        private double _EUUTCorrectionValue = 0;

        public string EUUTValueCorrectionID   //EXT1
        {
            get { return _EUUTValueCorrectionID; }
            set { SetPropertyValue<string>(ref _EUUTValueCorrectionID, value, () => EUUTValueCorrectionID); }
        }
        private string _EUUTValueCorrectionID;
        #endregion


        #region Public Methods

        public override bool ValidData()
        {
            // A set point is valid only if the base checks pass and every UUT reading parsed to a
            // number; a single NaN reading makes it invalid.
            if (!base.ValidData())
                return false;

            List<double> values = new List<double>();
            foreach (SetPointDataValue t in UUTData)
            {
                values.Add(t.Value);
            }
            return !PressureDataCalculator.ContainNaN(values);
        }

        public override void AssignmentData()
        {
            base.AssignmentData();
            double value = Double.NaN;
            if (UUTData != null)
            {
                foreach (SetPointDataValue item in UUTData)
                {
                    // A text that cannot be parsed becomes NaN instead of keeping its old value,
                    // so ValidData will later reject the set point.
                    if (Double.TryParse(item.BindingString, out value))
                        item.Value = value;
                    else
                        item.Value = Double.NaN;
                }
            }
        }
        public override void ClearTestData()
        {
            // The base data and both reading collections are cleared before the results, so
            // nothing computed from old readings remains.
            base.ClearTestData();
            SetPointDataValue.ClearSetPointDataValue(UUTData);

            SetPointDataValue.ClearSetPointDataValue(UUTTemperatureData);

            this.ClearResultData();
        }

        public override void ClearResultData()
        {
            base.ClearResultData();
            // Chained assignments go through the property setters, which also blank each paired
            // display string.
            Delta_t = Corrected_t = Double.NaN;
            Delta_e = e = UUTTemperatureAverage = UUTAverage = NominalUUTDC = NominalUUTEValue = Double.NaN;
            this.RealTemperatureDeviation = Double.NaN;
            // The correction goes back to zero and its ID to empty, the neutral state that
            // Calculate expects before looking up a new correction.
            EUUTCorrectionValue = 0.0;
            EUUTValueCorrectionID = String.Empty;
            ToleranceValue.ClearValue();
            ToleranceEValue.ClearValue();
        }

        /// <summary>
        /// Appends this point's electrical correction ID to the base list only when Calculate
        /// actually found and applied a correction.
        /// </summary>
        public override System.Collections.Generic.List<string> GetECorrectionIDList()
        {
            List<string> ECorrectionIDs = base.GetECorrectionIDList();
            if (!String.IsNullOrEmpty(EUUTValueCorrectionID))
                ECorrectionIDs.Add(EUUTValueCorrectionID);
            return ECorrectionIDs;
        }

        /// <summary>
        /// Readings use electrical precision and the converted temperatures use temperature
        /// precision. Nothing is done while TestData is absent.
        /// </summary>
        public override void SetUUTDataDecimalDigits()
        {
            if (TestData == null)
                return;
            if (UUTData != null && UUTData.Count > 0)
            {
                foreach (SetPointDataValue item in UUTData)
                {
                    item.DecimalDigits = this.TestData.UUTDecimalDigits;
                }
            }
            if (UUTTemperatureData != null && UUTTemperatureData.Count > 0)
            {
                foreach (SetPointDataValue item in UUTTemperatureData)
                {
                    item.DecimalDigits = (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T;
                }
            }
        }

        /// <summary>
        /// The base averages run first; UUTAverage is then the digit-rounded mean of the raw
        /// readings, in electrical units.
        /// </summary>
        public override void CalculateAverage()
        {
            base.CalculateAverage();
            if (UUTData != null && UUTData.Count > 0)
            {
                UUTAverage = CalculatorWithDigitsRound.AverageWithDigitsRound(
                               from t in UUTData select t.Value,
                               TestData.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// Returns false without results when readings are invalid, the reference data fails, or no
        /// converter exists for the set point unit. It returns true once the error and Passed have
        /// been computed.
        /// </summary>
        public override bool Calculate()
        {
            // Reference data is normalised before validation. On invalid UUT readings, only the
            // reference temperature data is still computed so the reference side can be displayed.
            RefElectricityDataCompatible(this);
            if (!ValidData())
            {
                CalculateRefTemperatureData();
                return false;
            }

            int decimalDigits = TestData.UUTDecimalDigits;
            int decimalDigits_t = (TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).UUTDecimalDigits_T;

            Cal2.DomainModel.Calibration.UUTInfo.ThermistorThermometerInfo te = this.TestData.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.ThermistorThermometerInfo;

            // The set point value and unit form the temperature at which tolerance, nominal
            // electrical value and coefficient are all evaluated.
            Cal2.MetrologyBase.Temperatures.Temperature temperature = new Cal2.MetrologyBase.Temperatures.Temperature(this.CalibrationPoint.SetPoint, Selbera.Domain.Thermology.TemperatureUnit.Parse(this.CalibrationPoint.Unit));
            TemperatureRange tolerance = te.GetTolerance(temperature);
            // The tolerance is first stored with temperature digits. In B-value mode it is
            // rescaled and stored again below.
            this.ToleranceValue.SetToleranceValue(tolerance, decimalDigits_t);

            CalculateAverage();
            // The averages must be calculated before the reference data, and both before any
            // conversion, since later steps read UUTAverage and the inherited reference results.
            if (!CalculateRefData())
                return false;

            Cal2.MetrologyBase.Temperatures.Conversions.TSensorConverterBase converter = te.TechnicalIndicator.GetConverter(temperature.Unit);
            // Without a converter, no reading can be turned into temperature, so the calculation
            // stops after the tolerance and averages are set.
            if (converter == null)
                return false;


            // Any correction left over from an earlier run is discarded, so a failed lookup below
            // leaves a neutral correction of zero.
            EUUTValueCorrectionID = string.Empty;
            EUUTCorrectionValue = 0;

            // With an electrical reference present, UUTAverage is recomputed as a plain mean
            // rounded to electrical digits. The correction is then looked up at that value in the
            // DUT output signal unit.
            if (this.EReference != null)
            {
                //计算被测温度对应的电势值
                UUTAverage = CalculatorWithDigitsRound.RoundDouble(UUTData.Average(t => t.Value), decimalDigits);
                Cal2.MetrologyBase.CorrectionBase correction = this.EReference.GetECorrection(UUTAverage, (this.TestData as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnit);
                if (correction != null)
                {
                    if (correction.CorrectionValue != null)
                    {
                        // A correction is accepted only if the object, its value and a non-NaN
                        // number all exist; otherwise the zeros set above remain.
                        if (!double.IsNaN(correction.CorrectionValue.Value))
                        {
                            EUUTValueCorrectionID = correction.CorrectionID;
                            EUUTCorrectionValue = correction.CorrectionValue.Value;
                        }
                    }
                }
            }

            for (int i = 0; i < UUTData.Count; i++)
            {
                // Each reading and the correction are rounded to electrical digits before being
                // summed. The sum is rounded again, converted from electrical value to
                // temperature, and rounded to temperature digits.
                double value = CalculatorWithDigitsRound.RoundDouble(UUTData[i].Value, decimalDigits);
                value += CalculatorWithDigitsRound.RoundDouble(EUUTCorrectionValue, decimalDigits);  // EXT1

                // Indexing assumes UUTTemperatureData is at least as long as UUTData, which the
                // constructor and lazy getter keep true.
                UUTTemperatureData[i].Value = CalculatorWithDigitsRound.RoundDouble(converter.EtoT(CalculatorWithDigitsRound.RoundDouble(value, decimalDigits)), decimalDigits_t);
            }

            UUTTemperatureAverage = CalculatorWithDigitsRound.RoundDouble(UUTTemperatureData.Average(t => t.Value), decimalDigits_t);
            // The nominal electrical value is the converter's value at the set point temperature,
            // rounded to electrical digits.
            NominalUUTEValue = CalculatorWithDigitsRound.RoundDouble(converter.TtoE(temperature), decimalDigits);


            //如果是热敏电阻，根据被检标称电势值修正公差
            if (te.Accuracy.IsThermistorTestBValue)
            {
                // In B-value mode the tolerance bounds are treated as percentages of the nominal
                // value. For example, ±0.5 with a nominal of 2000 becomes ±10, and is then stored
                // with electrical digits.
                tolerance.Lower.Value *= NominalUUTEValue / 100;
                tolerance.Upper.Value *= NominalUUTEValue / 100;
                this.ToleranceValue.SetToleranceValue(tolerance, decimalDigits);
                //如果 工作基准标称值 != 比较电阻标称值，没有有效公差值
                if (te.TechnicalIndicator.Tn != temperature.Value)
                {
                    // When the instrument's Tn differs from the set point value, the tolerance
                    // display shows "/" and the verdict below is forced to pass.
                    this.ToleranceValue.BindingString = "/";
                }
            }

            NominalUUTDC = CalculatorWithDigitsRound.RoundDouble(converter.DC(temperature), decimalDigits);

            // The inherited temperature deviation is converted to an electrical offset through the
            // nominal coefficient, with its sign reversed. For example, a deviation of 0.5 and a
            // coefficient of 0.4 give -0.20.
            double RealE = CalculatorWithDigitsRound.RoundDouble(-RealTemperatureDeviation * NominalUUTDC, decimalDigits);

            // e combines the average reading, the deviation offset and the correction. For
            // example, 100.00 - 0.20 + 0.02 = 99.82; with a nominal of 100.10, Delta_e becomes
            // -0.28.
            e = UUTAverage + RealE;
            e += CalculatorWithDigitsRound.RoundDouble(EUUTCorrectionValue, decimalDigits); //EXT1

            Delta_e = e - NominalUUTEValue;

            // B-value mode keeps the error in electrical units; other modes turn it into a
            // temperature error.
            if (te.Accuracy.IsThermistorTestBValue)
            {
                Delta_t = CalculatorWithDigitsRound.RoundDouble(Delta_e, decimalDigits);
            }
            else
            {
                //傻瓜校验不需计算
                if (GlobalParam.Instance.IsFoolCalibrationMode)
                {
                    // In fool calibration mode, the error is the difference of the two temperature
                    // averages and skips the coefficient division.
                    Delta_t = UUTTemperatureAverage - RefTemperatureAverage;
                }
                else
                {
                    // The electrical error is divided by the coefficient. Continuing the example,
                    // -0.28 / 0.4 = -0.7, rounded to temperature digits.
                    Delta_t = CalculatorWithDigitsRound.RoundDouble(Delta_e / NominalUUTDC, decimalDigits_t);
                }
            }

            // The correction is the error with its sign reversed, for example 0.7 for an error of
            // -0.7.
            Corrected_t = -Delta_t;

            if (te.Accuracy.IsThermistorTestBValue)
            {
                // Delta_t is wrapped as a temperature in the set point unit so the range check can
                // run. In B-value mode both the tolerance and the error are in electrical units,
                // so the comparison stays consistent.
                if (te.TechnicalIndicator.Tn == temperature.Value)
                {
                    Passed = tolerance.Contains_Span(new Temperature(Delta_t, temperature.Unit));
                }
                else
                {
                    // With no valid tolerance at this point, the set point is reported as passed
                    // rather than failed.
                    Passed = true;
                }
            }
            else
            {
                Passed = tolerance.Contains_Span(new Temperature(Delta_t, temperature.Unit));
            }

            // Returning true means all results and Passed were assigned in this run.
            return true;
        }
        #endregion
    }
}
