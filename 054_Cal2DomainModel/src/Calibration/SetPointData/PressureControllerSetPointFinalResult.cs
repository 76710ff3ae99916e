/*
 * Reduces the round-trip cycles of one pressure-controller set point to reading and hysteresis
 * errors and a pass or fail verdict. Calculate takes each cycle's reference values, either
 * measured or replaced by the calibration set point under the Float method. It adds an altitude
 * correction and derives per-cycle errors, ascending and descending averages, and the UUT values
 * at the worst cycle. The worst-case reading and hysteresis errors are then checked against the
 * JJG1107_2015_TestData tolerances. Calculate clears earlier results first, and TestData must be
 * set before the error properties are assigned because their setters format with
 * TestData.UUTDecimalDigits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class PressureControllerSetPointFinalResult : SetPointFinalResult
    {
        private ObservableCollection<RoundTripPressureControllerSetPointData> _SetPointDataList;
        private double _ReadingError;
        private double _HysteresisError;
        private string _ReadingErrorString;
        private string _HysteresisErrorString;

        public ObservableCollection<RoundTripPressureControllerSetPointData> SetPointDataList
        {
            get { return _SetPointDataList; }
            set { SetPropertyValue(ref _SetPointDataList, value, "SetPointDataList"); }
        }

        public RoundTripPressureControllerSetPointData CycleData1
        {
            get { return GetSetPointData(0); }
        }

        public RoundTripPressureControllerSetPointData CycleData2
        {
            get { return GetSetPointData(1); }
        }

        public double ReadingError
        {
            get { return _ReadingError; }
            // NaN gives an empty string; any other value is formatted with an explicit sign and
            // UUT decimal digits.
            set
            {
                if (double.IsNaN(value))
                {
                    ReadingErrorString = "";
                
                }
                else
                {
                    ReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value,
                        TestData.UUTDecimalDigits, "");
                }
                SetPropertyValue(ref _ReadingError, value, "ReadingError");
            }
        }

        public double HysteresisError
        {
            get { return _HysteresisError; }
            // Unlike ReadingError, the formatted string carries no plus sign.
            set
            {
                if (double.IsNaN(value))
                {
                    HysteresisErrorString = "";
                }
                else
                {
                    HysteresisErrorString = DecimalDigitsRound.GetBindingValue(value, this.TestData.UUTDecimalDigits);
                }
                SetPropertyValue(ref _HysteresisError, value, "HysteresisError");
            }
        }

        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value, "ReadingErrorString"); }
        }

        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { SetPropertyValue(ref _HysteresisErrorString, value, "HysteresisErrorString"); }
        }

        public PressureControllerSetPointFinalResult(TestDataBase testdata)
        {
            TestData = testdata;
            SetPointDataList = new ObservableCollection<RoundTripPressureControllerSetPointData>();
        }

        

        /// <summary>
        /// Returns null when the list is missing or the index is past its end.
        /// </summary>
        public RoundTripPressureControllerSetPointData GetSetPointData(int cycleIndex)
        {
            if (this.SetPointDataList == null || cycleIndex >= this.SetPointDataList.Count) return null;
            return this.SetPointDataList[cycleIndex];
        }

        /// <summary>
        /// 计算该测试点数据
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // Earlier results are reset first, so a point that fails validation is left without
            // stale averages or verdict.
            this.ClearResultData();
            if (!ValidData()) return false;
            if (this.SetPointDataList.Count == 0) return false;
            var jjg1107_2015_TestData = TestData as JJG1107_2015_TestData;
            // With the Float method, every cycle is measured against the calibration point's
            // SetPoint instead of its own recorded reference values.
            var isUseExpectValue = jjg1107_2015_TestData != null && jjg1107_2015_TestData.CalculationMethod == CalculationMethod.Float;
            

            foreach (RoundTripPressureControllerSetPointData t in this.SetPointDataList)
            {
                double ascRefValue = isUseExpectValue ? this.CalibrationPoint.SetPoint : t.AscRefValue;
                double descRefValue = isUseExpectValue ? this.CalibrationPoint.SetPoint : t.DescRefValue;

                PressureCalibrationProfile jjg1107Profile = jjg1107_2015_TestData.Profile as PressureCalibrationProfile;
                // When altitude correction is off, the correction is 0. Otherwise the profile
                // computes it from the mean of the ascending and descending references in the UUT
                // range unit, and the result is rounded to UUT digits.
                if (!jjg1107Profile.IsEnableAltitudeCorrection)
                {
                    t.AltitudeCorrection = DecimalDigitsRound.RoundDouble(0, TestData.UUTDecimalDigits);
                }
                else
                {
                    t.AltitudeCorrection = DecimalDigitsRound.RoundDouble(jjg1107Profile.CalAltitudeDiffCorrectionValue(
                        (ascRefValue + descRefValue) / 2, (TestData.UUTInfo as PressureGaugeInfo).Range.Unit.Name), TestData.UUTDecimalDigits);
                }
                t.AltitudeCorrectionString = DecimalDigitsRound.Round(t.AltitudeCorrection, TestData.UUTDecimalDigits);

                // Reading error is UUT reading minus reference plus correction; the corrected UUT
                // value adds that error back onto the cycle's own SetPoint.
                t.AscReadingError = t.AscUUTValue - ascRefValue + t.AltitudeCorrection;
                t.AscUUTCorrectionValue = DecimalDigitsRound.RoundDouble(t.AscReadingError + t.SetPoint, this.TestData.UUTDecimalDigits);
                t.DescReadingError = t.DescUUTValue - descRefValue + t.AltitudeCorrection;
                t.DescUUTCorrectionValue = DecimalDigitsRound.RoundDouble(t.DescReadingError + t.SetPoint, this.TestData.UUTDecimalDigits);

                t.ReadingError = PressureDataCalculator.GetAbsMaxValue(new List<double>() { t.AscReadingError, t.DescReadingError });
                // Example with no correction: ascending UUT 10.02 against reference 10.00,
                // descending UUT 10.05 against reference 10.01. The errors are 0.02 and 0.04, and
                // hysteresis is |(10.02 − 10.05) − (10.00 − 10.01)| = |−0.03 + 0.01| = 0.02.
                t.HysteresisError = Math.Abs(t.AscUUTValue - t.DescUUTValue - (ascRefValue - descRefValue));
            }

            // The average uses this result's SetPoint, not each cycle's. Example: ascending errors
            // 0.02 and 0.04 at SetPoint 10 average to 10.03.
            double ascAverageValue = this.SetPointDataList.Average(pData => pData.AscReadingError + this.SetPoint);
            this.AscAverageValue = DecimalDigitsRound.RoundDouble(ascAverageValue, this.TestData.UUTDecimalDigits);
            this.AscAverageValueString = DecimalDigitsRound.Round(AscAverageValue, this.TestData.UUTDecimalDigits);

            double descAverageValue = this.SetPointDataList.Average(pData => pData.DescReadingError + this.SetPoint);
            DescAverageValue = DecimalDigitsRound.RoundDouble(descAverageValue, this.TestData.UUTDecimalDigits);
            this.DescAverageValueString = DecimalDigitsRound.Round(this.DescAverageValue, this.TestData.UUTDecimalDigits);

            // The mid value and the difference use different inputs: the mid value is built from
            // the unrounded averages, while the difference uses the rounded ones.
            AverageValueOfAscDescAverage = DecimalDigitsRound.RoundDouble((ascAverageValue + descAverageValue) / 2, this.TestData.UUTDecimalDigits);
            this.AverageValueOfAscDescAverageString = DecimalDigitsRound.Round(AverageValueOfAscDescAverage, this.TestData.UUTDecimalDigits);

            AscDescAverageDiffValue = Math.Abs(this.AscAverageValue - this.DescAverageValue);
            this.AscDescAverageDiffValueString = DecimalDigitsRound.Round(AscDescAverageDiffValue, this.TestData.UUTDecimalDigits);

            // Picks the cycle with the largest absolute reading error; with a tie,
            // OrderByDescending keeps the earlier cycle.
            var maxErrorSetPointData = this.SetPointDataList.OrderByDescending(t => Math.Abs(t.ReadingError)).FirstOrDefault();
            this.AscUUTValueAtMaxError = maxErrorSetPointData.AscUUTValue;
            this.AscUUTValueAtMaxErrorString = DecimalDigitsRound.Round(this.AscUUTValueAtMaxError, this.TestData.UUTDecimalDigits);
            this.DescUUTValueAtMaxError = maxErrorSetPointData.DescUUTValue;
            this.DescUUTValueAtMaxErrorString = DecimalDigitsRound.Round(this.DescUUTValueAtMaxError, this.TestData.UUTDecimalDigits);
            // The ascending reading is used only when its error is strictly larger; an equal error
            // selects the descending reading.
            this.UUTValueAtMaxError = Math.Abs(maxErrorSetPointData.AscReadingError) > Math.Abs(maxErrorSetPointData.DescReadingError) ? AscUUTValueAtMaxError : DescUUTValueAtMaxError;
            this.UUTValueAtMaxErrorString = DecimalDigitsRound.Round(this.UUTValueAtMaxError, this.TestData.UUTDecimalDigits);


            var sequence = this.SetPointDataList.Select(t => t.ReadingError);
            this.ReadingError = PressureDataCalculator.GetAbsMaxValue(sequence.ToList());
            // Both results are taken over all cycles: reading error through GetAbsMaxValue,
            // hysteresis as the largest absolute value.
            this.HysteresisError = Math.Abs(this.SetPointDataList.Max(t => Math.Abs(t.HysteresisError)));

            
            // The reading error must be within tolerance first. Hysteresis is then compared only
            // when the hysteresis test item is calibrated; otherwise the point passes on the
            // reading error alone.
            if (Math.Abs(ReadingError) <= jjg1107_2015_TestData.ToleranceOfReading)
            {
                //如果不判断迟滞，形成迟滞直接为成功
                if (this.TestData is JJG1107_2015_TestData && ((JJG1107_2015_TestData) this.TestData).TestItemOfHysteresisError == CalibrationRecordTestItemStatus.NotCalibration)
                {
                    Passed = true;
                }
                else
                {
                    if (HysteresisError <= jjg1107_2015_TestData.ToleranceOfHysteresisError)
                    {
                        Passed = true;
                    }
                    else
                    {
                        Passed = false;

                    }
                }
            }
            else
            {
                Passed = false;
                
            }

            return true;
        }

        /// <summary>
        /// Clears results, then sets every cycle's readings and references to NaN and its flags to
        /// false, not null.
        /// </summary>
        public override void ClearTestData()
        {
            ClearResultData();
            foreach (RoundTripPressureControllerSetPointData t in SetPointDataList)
            {
                t.AscUUTValue = t.DescUUTValue = t.AscRefValue = t.DescRefValue = Double.NaN;
                t.IsValidData = t.Passed = false;
                
            }
        }

        /// <summary>
        /// Only the averages and verdict are reset here; ReadingError, HysteresisError and the
        /// max-error values keep their values until Calculate assigns them again.
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();
            Passed = IsValidData = null;
            AverageValueOfAscDescAverage = AscDescAverageDiffValue = AscAverageValue = DescAverageValue = Double.NaN;
            AverageValueOfAscDescAverageString = AscDescAverageDiffValueString = AscAverageValueString = DescAverageValueString = "";
            
        }


        /// <summary>
        /// Every cycle's two references and two UUT readings must be non-NaN.
        /// </summary>
        public override bool ValidData()
        {
            var sequence = new List<double>();
            foreach (RoundTripPressureControllerSetPointData t in this.SetPointDataList)
            {
                sequence.Add(t.AscRefValue);
                sequence.Add(t.DescRefValue);
                sequence.Add(t.AscUUTValue);
                sequence.Add(t.DescUUTValue);
            }
            IsValidData = !PressureDataCalculator.ContainNaN(sequence);
            return IsValidData.Value;
        }

        /// <summary>
        /// Same lookup as GetSetPointData, so an index past the end yields null.
        /// </summary>
        public  RoundTripPressureControllerSetPointData this[int cycleIndex]
        {
            get { return this.GetSetPointData(cycleIndex); }
        }

       }
}
