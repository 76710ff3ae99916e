/*
 * Holds one set point for a multi-channel pressure scanner: a reference value and one reading per
 * channel. AssignmentData parses the entered strings into numbers, and ValidData checks that the
 * reference and every reading are present. Calculate works out each channel's error against either
 * the nominal set point or the reference, adds an altitude correction, flags each channel against
 * the tolerance band and keeps the error with the largest magnitude to decide Passed.
 * ClearTestData resets the reference and the readings but keeps the channel entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using System.Linq.Expressions;
using Cal2.DomainModel.Utils.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 压力控制器设定点数据类
    /// </summary>
    [Serializable]
    public class PressureScannerSetPointData : SetPointDataBase
    {
        #region contructor
        public PressureScannerSetPointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {
        }
        #endregion

        #region property

        /// <summary>
        /// 行程
        /// </summary>
        private TestStroke _Stroke;
        public TestStroke Stroke
        {
            get { return _Stroke; }
            set { SetPropertyValue(ref _Stroke, value, () => Stroke); }
        }

        /// <summary>
        /// NaN means no reference has been entered or parsed; ValidData rejects it.
        /// </summary>
        private double _RefValue = double.NaN;
        public double RefValue
        {
            get { return _RefValue; }
            set { SetPropertyValue(ref _RefValue, value, () => RefValue); }
        }

        /// <summary>
        /// 参考值字符串
        /// </summary>
        private string _RefValueString;
        public string RefValueString
        {
            get { return _RefValueString; }
            set { SetPropertyValue(ref _RefValueString, value, () => RefValueString); }
        }

        /// <summary> 
        ///被检源
        /// </summary>
        private ObservableCollection<PressureScannerChannelData> _UUTData;
        /// <summary>
        /// One entry per scanner channel; each carries its entered string, parsed value and
        /// per-channel pass flag.
        /// </summary>
        public ObservableCollection<PressureScannerChannelData> UUTData
        {
            get { return _UUTData; }
            set { SetPropertyValue(ref _UUTData, value, () => UUTData); }
        }

        /// <summary>
        /// 计算的最大误差
        /// </summary>
        private double _MaxReadingError;
        /// <summary>
        /// The backing field starts at 0, not NaN. The setter stores the signed formatted string
        /// with no unit, or an empty string for NaN, so the saved text is ready without another
        /// formatting step.
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                //保存时，直接获取该值
                if (double.IsNaN(value))
                    MaxReadingErrorString = "";
                else
                    MaxReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, this.TestData.UUTDecimalDigits, "");
                SetPropertyValue(ref _MaxReadingError, value, () => MaxReadingError);
            }
        }

        /// <summary>
        /// MaxReadingError字符串
        /// </summary>
        private string _MaxReadingErrorString;
        public string MaxReadingErrorString
        {
            get { return _MaxReadingErrorString; }
            set { SetPropertyValue(ref _MaxReadingErrorString, value, () => MaxReadingErrorString); }
        }

        /// <summary>
        /// 海拔修正
        /// </summary>
        private double _AltitudeCorrection = double.NaN;
        /// <summary>
        /// The correction string is rounded to the UUT's decimal digits, or left empty for NaN.
        /// </summary>
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set
            {
                if (double.IsNaN(value))
                    AltitudeCorrectionString = "";
                else
                    AltitudeCorrectionString = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AltitudeCorrection, value, () => AltitudeCorrection);
            }
        }

        /// <summary>
        /// 海拔修正
        /// </summary>
        private string _AltitudeCorrectionString;
        public string AltitudeCorrectionString
        {
            get { return _AltitudeCorrectionString; }
            set { SetPropertyValue(ref _AltitudeCorrectionString, value, () => AltitudeCorrectionString); }
        }
        #endregion

        #region public
        /// <summary>
        /// 清除测试数据
        /// </summary>
        public override void ClearTestData()
        {
            // Channel entries are kept and only their values are reset, so the channel count
            // survives a clear.
            base.ClearTestData();

            RefValue = double.NaN;
            RefValueString = string.Empty;

            if (this.UUTData != null)
            {
                foreach (var item in this.UUTData)
                {
                    item.UUTValue = double.NaN;
                    item.UUTValueString = string.Empty;
                    item.IsChannelReadingErrorPassed = false;
                }
            }
        }


        /// <summary>
        /// 调用基本类型数据填充
        /// </summary>
        public override void AssignmentData()
        {
            double temp = double.NaN;

            // A string that cannot be parsed turns the reference into NaN, which then fails
            // ValidData; a parsed value is rounded to the reference decimal digits.
            if (double.TryParse(this.RefValueString, out temp))
                this.RefValue = DecimalDigitsRound.RoundDouble(temp, this.TestData.ReferenceDecimalDigits);
            else
                this.RefValue = double.NaN;

            if (this.UUTData != null)
            {
                foreach (var item in this.UUTData)
                {
                    // Each channel reading is parsed the same way but rounded to the UUT decimal
                    // digits.
                    if (double.TryParse(item.UUTValueString, out temp))
                        item.UUTValue = DecimalDigitsRound.RoundDouble(temp, this.TestData.UUTDecimalDigits);
                    else
                        item.UUTValue = double.NaN;
                }
            }
        }

        /// <summary>
        /// 检查数据有效性
        /// </summary>
        /// <returns></returns>
        public override bool ValidData()
        {
            // Invalid if the reference is NaN, if there are no channel entries, or if any channel
            // reading is NaN.
            if (double.IsNaN(this.RefValue)) { return false; }
            else if (this.UUTData == null || this.UUTData.Count == 0 || this.UUTData.Any(data => double.IsNaN(data.UUTValue))) { return false; }

            return true;
        }

        /// <summary>
        /// 计算正反行程
        /// </summary>
        public override bool Calculate()
        {
            // The allowed band is the span times the tolerance percentage times 0.01: for URV 100,
            // LRV 0 and tolerance 0.1, that gives 100 × 0.1 × 0.01 = 0.1.
            if (!ValidData()) { return false; }
            var testData = TestData as JJF329_2022_Inner_TestData;
            if (testData == null) return false;

            //压力误差允许范围
            var AllowDifferenceRange = Math.Abs(testData.ChannelGroupInfo.InputSignalURV.Value - testData.ChannelGroupInfo.InputSignalLRV.Value) * testData.ChannelGroupInfo.ToleranceLevelSelectedItem * 0.01;

            //差值（标准器/参考表-被试表）： 参考值-被试表真空表压力示值 ，大气压力。
            var SetPointValue = GlobalParam.Instance.CalculationMethod == CalculationMethod.Unknown ? GlobalParam.Instance.PressureScanner.CalculationMethod : GlobalParam.Instance.CalculationMethod;

            // 用设定点值往下走
            var calibrationMethod = (SetPointValue == CalculationMethod.CalibrationMethod);
            // The global calculation method is used unless it is Unknown, in which case the
            // scanner-specific one applies. Only CalibrationMethod compares readings with the
            // nominal set point; any other method uses the measured RefValue.
            var value = calibrationMethod ? this.CalibrationPoint.SetPoint : this.RefValue;

            #region 海拔修正
            // The profile must be a PressureCalibrationProfile, since its altitude settings are
            // read directly.
            var calibrationProfile = this.TestData.Profile as PressureCalibrationProfile;

            if (!calibrationProfile.IsEnableAltitudeCorrection)
            {
                // With correction disabled, the value is 0 rather than NaN, so the formula below
                // can still use it.
                this.AltitudeCorrection = 0;
            }
            else
            {
                this.AltitudeCorrection = calibrationProfile.CalAltitudeDiffCorrectionValue(value, testData.ChannelGroupInfo.InputSignalUnitObject.Name);
            }
            #endregion

            #region 误差
            List<double> result = new List<double>();

            foreach (var item in this.UUTData)
            {
                // Worked example: reading 50.02, base 50.00 and correction -0.01 give an error of
                // 0.01.
                var d = item.UUTValue - value + AltitudeCorrection;

                // Each channel must stay strictly below the band, while the overall Passed below
                // allows a value equal to the band.
                item.IsChannelReadingErrorPassed = Math.Abs(d) < AllowDifferenceRange;

                result.Add(d);
            }

            // Keeps the signed error with the largest magnitude across the channels.
            this.MaxReadingError = PressureDataCalculator.GetAbsMaxValue(result);
            #endregion

            this.Passed = Math.Abs(this.MaxReadingError) <= AllowDifferenceRange;

            // True means the calculation ran; whether the set point passed is held in Passed.
            return true;
        }
        #endregion
    }

}
