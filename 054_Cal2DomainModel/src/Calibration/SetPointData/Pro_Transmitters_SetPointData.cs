/*
 * Holds the results for one transmitter calibration setpoint and computes them from its per-cycle
 * readings, which are the Pro_Transmitters_SingleCyclePointData entries in SetPointDataList and
 * the DataCycle1 to DataCycle3 members. The constructor derives the reference values from the
 * setpoint through the temperature transmitter gauge info. Calculate(int, double, double) then
 * runs the base calculation, averages the display readings and computes the standard deviation of
 * the mean. It then judges the reading error and, when the test data asks for display checking,
 * the display error against the given tolerances. Numeric results are paired with strings rounded
 * to the test data's digit settings, so TestData must already be a Pro_TestDataBase (or a
 * Pro_Transmitter_TestData where cast so) when those setters and calculations run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles.Process;



namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// Single setpoint data
    /// </summary>
    [Serializable()]
    public class Pro_Transmitters_SetPointData : Pro_SetPointData_Base
    {
        private double _Deviation;
        /// <summary>
        /// Standard deviation of the mean of all ascending and descending readings, set by
        /// GetStandardDeviation; DeviationStr holds it rounded to ReferenceDecimalDigits.
        /// </summary>
        public double Deviation
        {
            get
            {
                return _Deviation;
            }
            set
            {
                SetPropertyValue(ref _Deviation, value, () => Deviation);
            }
        }

        private string _DeviationStr;
        public string DeviationStr
        {
            get
            {
                return _DeviationStr;
            }
            set
            {
                SetPropertyValue(ref _DeviationStr, value, () => DeviationStr);
            }
        }

        private bool? _ReadingErrorPassed = null;
        /// <summary>
        /// Verdict of the reading error check made in Calculate(int, double, double); null until
        /// that check has run.
        /// </summary>
        public bool? ReadingErrorPassed
        {
            get
            {
                return _ReadingErrorPassed;
            }
            set
            {
                SetPropertyValue(ref _ReadingErrorPassed, value, () => ReadingErrorPassed);
            }
        }

        /// <summary>
        /// Stays null when display checking is off, because Calculate(int, double, double) only
        /// assigns it when IsCheckDisplayValue is true.
        /// </summary>
        private bool? _DisplayErrorPassed = null;

        /// <summary>
        /// 仪表示值误差判定结果
        /// </summary>
        public bool? DisplayErrorPassed
        {
            get
            {
                return _DisplayErrorPassed;
            }
            set
            {
                SetPropertyValue(ref _DisplayErrorPassed, value, () => DisplayErrorPassed);
            }
        }

        #region"显示值的示值误差 DisplayErrorPassed"

        /// <summary>
        /// 仪表示值误差
        /// </summary>
        private double _UUTDisplayValueError;
        /// <summary>
        /// Display average minus UUTRefValue, rounded to TemperatureDigit by
        /// CalculateUUTDisplayValueError, which also fills UUTDisplayValueErrorStr.
        /// </summary>
        public double UUTDisplayValueError
        {
            get
            {
                return _UUTDisplayValueError;
            }
            set
            {
                SetPropertyValue(ref _UUTDisplayValueError, value, "UUTDisplayValueError");
            }
        }

        private string _UUTDisplayValueErrorStr;
        public string UUTDisplayValueErrorStr
        {
            get
            {
                return _UUTDisplayValueErrorStr;
            }
            set
            {
                SetPropertyValue(ref _UUTDisplayValueErrorStr, value, "UUTDisplayValueErrorStr");
            }
        }

        #endregion

        #region"显示值的示值误差 "

        /// <summary>
        /// 仪表回差
        /// </summary>
        private double _UUTDisplayHysteresisError;
        public double UUTDisplayHysteresisError
        {
            get
            {
                return _UUTDisplayHysteresisError;
            }
            set
            {
                SetPropertyValue(ref _UUTDisplayHysteresisError, value, "UUTDisplayHysteresisError");
            }
        }

        private string _UUTDisplayHysteresisStr;
        public string UUTDisplayHysteresisErrorStr
        {
            get
            {
                return _UUTDisplayHysteresisStr;
            }
            set
            {
                SetPropertyValue(ref _UUTDisplayHysteresisStr, value, "UUTDisplayHysteresisErrorStr");
            }
        }

        /// <summary>
        /// 显示值平均值
        /// </summary>
        private double _UUTDisplayAverageValue;
        /// <summary>
        /// Set by GetUUTDisplayAverageValue as the mean of the ascending and descending display
        /// averages, and only when display checking is on.
        /// </summary>
        public double UUTDisplayAverageValue
        {
            get
            {
                return _UUTDisplayAverageValue;
            }
            set
            {
                SetPropertyValue(ref _UUTDisplayAverageValue, value, () => UUTDisplayAverageValue);
            }
        }

        private string _UUTDisplayAverageValueStr;
        public string UUTDisplayAverageValueStr
        {
            get
            {
                return _UUTDisplayAverageValueStr;
            }
            set
            {
                SetPropertyValue(ref _UUTDisplayAverageValueStr, value, () => UUTDisplayAverageValueStr);
            }
        }

        /// <summary>
        /// 显示值误差判定值
        /// </summary>
        private string _UUTDisplayValueToleranceStr;
        /// <summary>
        /// Copied from the test data's ToleranceOfDisplayReadingStr at the start of Calculate(int,
        /// double, double).
        /// </summary>
        public string UUTDisplayValueToleranceStr
        {
            get
            {
                return _UUTDisplayValueToleranceStr;
            }
            set
            {
                SetPropertyValue(ref _UUTDisplayValueToleranceStr, value, () => UUTDisplayValueToleranceStr);
            }
        }

        #endregion

        #region"显示值校正"

        /// <summary>
        ///显示值校正值
        /// </summary>
        private double _DisplayCorrectionValue;
        /// <summary>
        /// Each assignment also rewrites DisplayCorrectionValueString: NaN gives an empty string,
        /// and any other value is rounded to TemperatureDigit. TestData must be a Pro_TestDataBase,
        /// because the result of the cast is dereferenced directly.
        /// </summary>
        public double DisplayCorrectionValue
        {
            get
            {
                return _DisplayCorrectionValue;
            }
            set
            {
                SetPropertyValue(ref _DisplayCorrectionValue, value, () => DisplayCorrectionValue);
                if (double.IsNaN(value))
                    DisplayCorrectionValueString = "";
                else
                    DisplayCorrectionValueString = Cal2.Util.DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).TemperatureDigit);
            }
        }

        private string _DisplayCorrectionValueString;
        public string DisplayCorrectionValueString
        {
            get
            {
                return _DisplayCorrectionValueString;
            }
            set
            {
                SetPropertyValue(ref _DisplayCorrectionValueString, value, () => DisplayCorrectionValueString);
            }
        }

        /// <summary>
        /// 显示值校正后的值
        /// </summary>
        private double _DisplayCorrectedValue;
        /// <summary>
        /// Same pattern as DisplayCorrectionValue: the string follows every assignment and is empty
        /// for NaN.
        /// </summary>
        public double DisplayCorrectedValue
        {
            get
            {
                return _DisplayCorrectedValue;
            }
            set
            {
                SetPropertyValue(ref _DisplayCorrectedValue, value, () => DisplayCorrectedValue);
                if (double.IsNaN(value))
                    DisplayCorrectedValueString = "";
                else
                    DisplayCorrectedValueString = Cal2.Util.DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).TemperatureDigit);
            }
        }

        private string _DisplayCorrectedValueString;
        public string DisplayCorrectedValueString
        {
            get
            {
                return _DisplayCorrectedValueString;
            }
            set
            {
                SetPropertyValue(ref _DisplayCorrectedValueString, value, () => DisplayCorrectedValueString);
            }
        }

        #endregion

        #region"为纸记录仪新增属性 Delta_t;CorrectedValue;CorrectionValue"

        /// <summary>
        /// Delta_t
        /// </summary>
        private double _Delta_t;
        public double Delta_t
        {
            get
            {
                return _Delta_t;
            }
            set
            {
                SetPropertyValue(ref _Delta_t, value, () => Delta_t);
            }
        }

        private string _Delta_tString;
        /// <summary>
        /// Delta_t字符串
        /// </summary>
        public string Delta_tString
        {
            get
            {
                return _Delta_tString;
            }
            set
            {
                SetPropertyValue(ref _Delta_tString, value, () => Delta_tString);
            }
        }


        /// <summary>
        /// CorrectionValue
        /// </summary>
        private double _CorrectionValue;
        /// <summary>
        /// The string companion is rounded to UUTDecimalDigits rather than TemperatureDigit, so it
        /// follows the UUT output resolution; NaN blanks it.
        /// </summary>
        public double CorrectionValue
        {
            get
            {
                return _CorrectionValue;
            }
            set
            {
                SetPropertyValue(ref _CorrectionValue, value, () => CorrectionValue);
                if (double.IsNaN(value))
                    CorrectionValueString = "";
                else
                    CorrectionValueString = Cal2.Util.DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).UUTDecimalDigits);
            }
        }

        private string _CorrectionValueString;
        /// <summary>
        /// CorrectionValue字符串
        /// </summary>
        public string CorrectionValueString
        {
            get
            {
                return _CorrectionValueString;
            }
            set
            {
                SetPropertyValue(ref _CorrectionValueString, value, () => CorrectionValueString);
            }
        }

        /// <summary>
        /// CorrectedValue
        /// </summary>
        private double _CorrectedValue;
        /// <summary>
        /// Like CorrectionValue, it rounds its string to UUTDecimalDigits and blanks the string for
        /// NaN.
        /// </summary>
        public double CorrectedValue
        {
            get
            {
                return _CorrectedValue;
            }
            set
            {
                SetPropertyValue(ref _CorrectedValue, value, () => CorrectedValue);
                if (double.IsNaN(value))
                    CorrectedValueString = "";
                else
                    CorrectedValueString = Cal2.Util.DecimalDigitsRound.Round(value, (TestData as Pro_TestDataBase).UUTDecimalDigits);
            }
        }

        private string _CorrectedValueString;
        /// <summary>
        /// CorrectedValueString字符串
        /// </summary>
        public string CorrectedValueString
        {
            get
            {
                return _CorrectedValueString;
            }
            set
            {
                SetPropertyValue(ref _CorrectedValueString, value, () => CorrectedValueString);
            }
        }

        #endregion

        /// <summary>
        /// Default construnction
        /// </summary>
        public Pro_Transmitters_SetPointData()
        {
        }

        /// <summary>
        /// Construnction
        /// </summary>
        /// <param name="testData">tdd test data</param>
        /// <param name="calPoint">test point info</param>
        public Pro_Transmitters_SetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
            // Reference values are only derived when the test data, its UUT info and the point are
            // all present and the UUT info is temperature transmitter gauge info; otherwise they
            // keep what the base constructor left.
            if ((testData != null) && (testData.UUTInfo != null) && (calPoint != null))
            {
                Pro_TemperatureTransmitterGaugeInfo uutInfo = testData.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;
                if (uutInfo != null)
                {
                    // The setpoint itself is the display reference. TemperatureToEMF gives its
                    // electrical equivalent, shown with 4 decimals, and GetStandardOutputValue
                    // gives the expected output that CalculateUUTValueError subtracts in its
                    // fallback branch.
                    this.UUTRefValue = SetPoint;
                    this.UUTRefElectricValue = uutInfo.TemperatureToEMF(SetPoint);
                    this.UUTRefElectricValueStr = Cal2.Util.DecimalDigitsRound.Round(UUTRefElectricValue, 4);
                    this.UUTRefMEFValue = uutInfo.GetStandardOutputValue(SetPoint);
                }
            }
            // Every setpoint built this way starts with an empty cycle list, replacing any list
            // set by the base constructor.
            this.SetPointDataList = new ObservableCollection<Pro_SingleCyclePointData_Base>();
        }

        /// <summary>
        /// Clear result data
        /// </summary>
        public override void ClearResultData()
        {
            // Each entry is cast to Pro_Transmitters_SingleCyclePointData and used without a null
            // check, so the list must hold only that type. Setting NaN makes the display setters
            // blank their strings.
            foreach (var set in SetPointDataList)
            {
                var dataPoint = set as Pro_Transmitters_SingleCyclePointData;
               
                dataPoint.DescUUTDisplayValue = double.NaN;
                dataPoint.AscUUTDisplayValue = double.NaN;

                dataPoint.DescUUTValue = double.NaN;
                dataPoint.AscUUTValue = double.NaN;
            }
            // The reading verdict is cleared together with the readings it was based on.
            IsReadingErrorPass = false;
        }

        /// <summary>
        /// Clear test data
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();
        }

        #region"Calculate method"

        /// <summary>
        /// Calculate 
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Returns true regardless of what base.Calculate() returns; the display average and
            // the deviation do not depend on each other.
            base.Calculate();
            GetUUTDisplayAverageValue();
            GetStandardDeviation();

            return true;
        }

        /// <summary>
        /// Valid test data
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // A setpoint with no cycles is never valid; otherwise every cycle's own ValidData must
            // pass, and the loop stops at the first failure.
            if ((SetPointDataList == null) || (SetPointDataList.Count == 0))
            {
                return false;
            }
            else
            {
                foreach (Pro_SingleCyclePointData_Base singlestu in SetPointDataList)
                {
                    if (singlestu.ValidData() == false)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Three-way verdict: a NaN error gives null (not judged), a magnitude above baseError
        /// gives false, and a magnitude equal to baseError still passes. For example, -0.3 against
        /// 0.25 fails, while 0.25 passes.
        /// </summary>
        public override void GetThisSetPointIsPassed(double baseError)
        {
            if (double.IsNaN(UUTValueError))
            {
                Passed = null;
            }
            else if (Math.Abs(UUTValueError) > baseError)
            {
                Passed = false;
            }
            else
            {
                Passed = true;
            }
        }

        public override void GetUUTAverageValue()
        {
            base.GetUUTAverageValue();
        }

        public void GetUUTDisplayAverageValue()
        {           
            // The cast requires TestData to be Pro_Transmitter_TestData. Ascending and descending
            // display values are averaged separately over all cycles, then the two means are
            // averaged. For example, ascending 100.2 and 100.4 (mean 100.3) with descending 100.0
            // and 100.2 (mean 100.1) give 100.2, rounded to TemperatureDigit. A NaN in any cycle
            // makes the sum NaN.
            if ((this.TestData as Pro_Transmitter_TestData).IsCheckDisplayValue)
            {
                int count = SetPointDataList.Count;
                double value = 0;
                double desc = 0;
                for (int index = 0; index < count; index++)
                {
                    value = value + (SetPointDataList[index] as Pro_Transmitters_SingleCyclePointData).AscUUTDisplayValue;
                    desc = desc + (SetPointDataList[index] as Pro_Transmitters_SingleCyclePointData).DescUUTDisplayValue;
                }
                value = value / count;
                desc = desc / count;
                UUTDisplayAverageValue = Cal2.Util.DecimalDigitsRound.RoundDouble((value + desc) / 2, (this.TestData as Pro_TestDataBase).TemperatureDigit);
                UUTDisplayAverageValueStr = Cal2.Util.DecimalDigitsRound.Round(UUTDisplayAverageValue, (this.TestData as Pro_TestDataBase).TemperatureDigit);
            }
        }

        #endregion

        public void GetStandardDeviation()
        {
            // Pools both directions of each cycle that is present, so up to three cycles give six
            // readings. With no cycles, Deviation and DeviationStr are left unchanged.
            List<double> allReadingValues = new List<double>();
            if (DataCycle1 != null)
            {
                allReadingValues.Add(DataCycle1.AscUUTValue);
                allReadingValues.Add(DataCycle1.DescUUTValue);
            }
            if (DataCycle2 != null)
            {
                allReadingValues.Add(DataCycle2.AscUUTValue);
                allReadingValues.Add(DataCycle2.DescUUTValue);
            }
            if (DataCycle3 != null)
            {
                allReadingValues.Add(DataCycle3.AscUUTValue);
                allReadingValues.Add(DataCycle3.DescUUTValue);
            }
            if (allReadingValues.Count == 0)
                return;

            // The sample standard deviation divided by the square root of the count gives the
            // standard deviation of the mean. For readings 10 and 12: the mean is 11, the squared
            // deviations sum to 2, the sample deviation is sqrt(2/1) ≈ 1.414, and dividing by
            // sqrt(2) gives 1.0.
            this.Deviation = CalculateStandardDeviation(allReadingValues) / Math.Sqrt(allReadingValues.Count);
            this.DeviationStr = Cal2.Util.DecimalDigitsRound.Round(this.Deviation, this.TestData.ReferenceDecimalDigits);
        }

        public double CalculateStandardDeviation(List<double> values)
        {

            // A null list or fewer than two values yields 0, because the n−1 denominator needs at
            // least two samples.
            if (values == null || values.Count < 2) return 0;

            double avg = values.Average();
            double variance = 0;
            values.ForEach(x => variance += Math.Pow(x - avg, 2));

            //样本标准偏差计算公式
            return Math.Sqrt(variance / (values.Count - 1));
        }

        private void GetThisSetPintMaxValueError(int digit)
        {
        }

        private void GetThisPointMaxValueErrorPercent()
        {
        }

        private void GetThisSetPointMaxHysteresisError(int digit)
        {
        }

        /// <summary>
        /// Copies both tolerance texts from the test data, which must be a
        /// Pro_Transmitter_TestData, runs Calculate(), then judges the reading error. With display
        /// checking on, Passed is true only when both the reading check and the display check pass.
        /// The verdicts are left in ReadingErrorPassed, DisplayErrorPassed and Passed.
        /// </summary>
        public bool Calculate(int digit, double toleranceOfReading,double toleranceOfDisplayReading)
        {
            this.UUTValueToleranceStr = (this.TestData as Pro_Transmitter_TestData).ToleranceOfReadingStr;
            this.UUTDisplayValueToleranceStr = (this.TestData as Pro_Transmitter_TestData).ToleranceOfDisplayReadingStr;
            if (Calculate())
            {
                //计算误差判定值
                ReadingErrorPassed = CalculateUUTValueError(digit, toleranceOfReading);
                Passed = ReadingErrorPassed;

                if ((this.TestData as Pro_Transmitter_TestData).IsCheckDisplayValue)
                {
                    DisplayErrorPassed = CalculateUUTDisplayValueError(toleranceOfDisplayReading);
                    Passed = (bool)ReadingErrorPassed && (bool)DisplayErrorPassed;
                }
            }

            return false;
        }

        private  bool CalculateUUTValueError(int digit,double toleranceOfReading)
        {
            //计算误差:正读数误差=仪表平均值-标准仪表输出值
            //根据冷端处理类型进行处理，如果是热电偶并且使用模拟CJ,实验室校准需要减去补偿导线的修正值

                Pro_TransmittersCalibrationProfile profile = this.TestData.Profile as Pro_TransmittersCalibrationProfile;
                Pro_TemperatureTransmitterGaugeInfo uutInfo = this.TestData.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;

                // uutInfo must be temperature transmitter gauge info because it is dereferenced
                // first; the profile is only read for thermocouple types. With an internal
                // cold-junction reference, the compensation wire correction uses the profile
                // temperature; with an external one it uses CJCValue. Every other case subtracts
                // UUTRefMEFValue.
                if (uutInfo.IsTCType && profile.CJCModeSelected.CJCModeType == CJCTypeEnum.Int_Ref)
                {
                    UUTValueError = UUTAverageValue- uutInfo.GetCompWireCorrectionValue(profile.CompenstationWire, SetPoint, profile.TemperatureValueWithUnitC);
                }
                else if (uutInfo.IsTCType && profile.CJCModeSelected.CJCModeType == CJCTypeEnum.Ext_Ref)
                {
                    UUTValueError = UUTAverageValue - uutInfo.GetCompWireCorrectionValue(profile.CompenstationWire, SetPoint, profile.CJCValue);
                }
                else
                {
                    UUTValueError = UUTAverageValue - UUTRefMEFValue;
                }

            // The error is rounded to digit before the inclusive tolerance check, so the
            // comparison sees the rounded value. For example, 12.05 − 12.00 evaluates slightly
            // above 0.05, but after rounding it passes a tolerance of exactly 0.05.
            UUTValueError = Cal2.Util.DecimalDigitsRound.RoundDouble45(UUTValueError, digit);
            return (Math.Abs(UUTValueError) <= toleranceOfReading) ? true : false;
        }

        private bool CalculateUUTDisplayValueError(double toleranceOfDisplayReading)
        {               
                //显示值误差=显示平均值-设定值
                UUTDisplayValueError = UUTDisplayAverageValue - UUTRefValue;
                // The difference is rounded to TemperatureDigit before both the string and the
                // inclusive comparison, so a value exactly at the tolerance passes.
                UUTDisplayValueError = Cal2.Util.DecimalDigitsRound.RoundDouble45(UUTDisplayValueError, (this.TestData as Pro_TestDataBase).TemperatureDigit);
                UUTDisplayValueErrorStr = Cal2.Util.DecimalDigitsRound.Round(UUTDisplayValueError, (this.TestData as Pro_TestDataBase).TemperatureDigit);
                return (Math.Abs(UUTDisplayValueError) <= toleranceOfDisplayReading) ? true : false;
        }
    }
}
