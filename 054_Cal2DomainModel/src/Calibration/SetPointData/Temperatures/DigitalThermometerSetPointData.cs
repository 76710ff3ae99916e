/*
 * Holds one digital thermometer set point for one trip direction: temperature readings handled by
 * ThermometerSetPointDataBase, plus analog-output readings used when the UUT has output
 * calibration enabled. Readings enter as BindingString text; AssignmentData parses them, ValidData
 * rejects NaN, and Calculate averages them. Calculate then finds the indication error and pass
 * flag, and judges the analog output against a reference scaled from the measure and output
 * ranges. Each computed double has a rounded string twin set by its setter; _t members are output
 * quantities converted into temperature. DigitalThermometerRoundTripSetPointData reads the analog
 * results computed here.
 */
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 数显温度表的检测点
    /// </summary>
    [Serializable]
    public class DigitalThermometerSetPointData : ThermometerSetPointDataBase
    {
        #region 数显输出
        private ObservableCollection<SetPointDataValue> _AnalogOutputData;
        /// <summary>
        /// 数显输出-数据
        /// </summary>
        public ObservableCollection<SetPointDataValue> AnalogOutputData
        {
            get { return _AnalogOutputData; }
            set { SetPropertyValue(ref _AnalogOutputData, value, "AnalogOutputData"); }
        }

        private double _AnalogOutputAverage;
        /// <summary>
        /// 数显输出-平均值
        /// </summary>
        public double AnalogOutputAverage
        {
            get { return _AnalogOutputAverage; }
            set
            {
                // The rounded string is written before the value so the two never drift; rounding
                // reads TestData.UUTDecimalDigits, so TestData must be set first.
                AnalogOutputAverageString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AnalogOutputAverage, value, "AnalogOutputAverage");
            }
        }

        private string _AnalogOutputAverageString;
        /// <summary>
        /// 数显输出-平均值-字符串
        /// </summary>
        public string AnalogOutputAverageString
        {
            get { return _AnalogOutputAverageString; }
            set { SetPropertyValue(ref _AnalogOutputAverageString, value, "AnalogOutputAverageString"); }
        }

        private double _AnalogOutputError;
        /// <summary>
        /// 数显输出-误差
        /// </summary>
        public double AnalogOutputError
        {
            get { return _AnalogOutputError; }
            set
            {
                AnalogOutputErrorString = Cal2.Util.DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AnalogOutputError, value, "AnalogOutputError");
            }
        }

        private string _AnalogOutputErrorString;
        /// <summary>
        /// 数显输出-误差-字符串
        /// </summary>
        public string AnalogOutputErrorString
        {
            get { return _AnalogOutputErrorString; }
            set { SetPropertyValue(ref _AnalogOutputErrorString, value, "AnalogOutputErrorString"); }
        }

        private ToleranceValue _AnalogOutputToleranceValue;
        /// <summary>
        /// 数显输出-误差的最大允许误差
        /// </summary>
        public ToleranceValue AnalogOutputToleranceValue
        {
            get
            {
                if (_AnalogOutputToleranceValue == null)
                    _AnalogOutputToleranceValue = new ToleranceValue();
                return _AnalogOutputToleranceValue;
            }
            set { SetPropertyValue(ref _AnalogOutputToleranceValue, value, "AnalogOutputToleranceValue"); }
        }

        private double _AnalogOutputError_t;
        /// <summary>
        /// 数显输出-指示误差
        /// </summary>
        public double AnalogOutputError_t
        {
            get { return _AnalogOutputError_t; }
            set
            {
                // Unlike the output-unit members, this string is rounded to the temperature digits
                // UUTDecimalDigits_T.
                AnalogOutputError_tString = Cal2.Util.DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _AnalogOutputError_t, value, "AnalogOutputError_t");
            }
        }

        private string _AnalogOutputError_tString;
        /// <summary>
        /// 数显输出-指示误差-字符串
        /// </summary>
        public string AnalogOutputError_tString
        {
            get { return _AnalogOutputError_tString; }
            set { SetPropertyValue(ref _AnalogOutputError_tString, value, "AnalogOutputError_tString"); }
        }

        private ToleranceValue _AnalogOutputToleranceValue_t;
        /// <summary>
        /// 数显输出-指示误差的最大允许误差
        /// </summary>
        public ToleranceValue AnalogOutputToleranceValue_t
        {
            get
            {
                if (_AnalogOutputToleranceValue_t == null)
                    _AnalogOutputToleranceValue_t = new ToleranceValue();
                return _AnalogOutputToleranceValue_t;
            }
            set { SetPropertyValue(ref _AnalogOutputToleranceValue_t, value, "AnalogOutputToleranceValue_t"); }
        }


        /// <summary>
        /// Null means not evaluated; ClearResultData resets it to null and the output check in
        /// Calculate sets it.
        /// </summary>
        private bool? _isAnalogOutputPassed;
        public bool? isAnalogOutputPassed
        {
            get { return _isAnalogOutputPassed; }
            set { SetPropertyValue(ref _isAnalogOutputPassed, value, "isAnalogOutputPassed"); }
        }
        #endregion

        #region 是否进行数显输出校准
        /// <summary>
        /// Copied from the UUT info in the constructor and again in Calculate, so it reflects the
        /// UUT setting at the last calculation.
        /// </summary>
        private bool _IsDigitalThermometerOutputEnable;
        public bool IsDigitalThermometerOutputEnable
        {
            get { return _IsDigitalThermometerOutputEnable; }
            set { SetPropertyValue(ref _IsDigitalThermometerOutputEnable, value, "IsDigitalThermometerOutputEnable"); }
        }
        #endregion

        public override void ClearTestData()
        {
            base.ClearTestData();
            // Only the readings are cleared; computed results are reset separately by
            // ClearResultData.
            SetPointDataValue.ClearSetPointDataValue(AnalogOutputData);
        }

        public override void ClearResultData()
        {
            base.ClearResultData();

            // The chained assignment runs right to left, and each setter also refreshes its string
            // twin.
            AnalogOutputAverage = AnalogOutputError = AnalogOutputError_t = Double.NaN;

            AnalogOutputToleranceValue.ClearValue();
            AnalogOutputToleranceValue_t.ClearValue();
            isAnalogOutputPassed = null;
        }

        public void CalculateAnalogOutputAverage()
        {
            // A null or empty collection leaves the previous average in place; a single NaN
            // reading makes the average NaN.
            if (this.AnalogOutputData != null && this.AnalogOutputData.Count > 0)
            {
                this.AnalogOutputAverage = this.AnalogOutputData.Average(t =>t.Value);
            }
        }

        public override void AssignmentData()
        {
            base.AssignmentData();

            double value = Double.NaN;
            if (AnalogOutputData != null)
            {
                foreach (var temp in AnalogOutputData)
                {
                    // On failure TryParse yields 0, so NaN is written explicitly to mark the entry
                    // invalid rather than as a zero reading; ValidData then rejects it.
                    if (Double.TryParse(temp.BindingString, out value))
                        temp.Value = value;
                    else
                        temp.Value = Double.NaN;
                }
            }

        }

        public override void SetDataDecimalDigits()
        {
            base.SetDataDecimalDigits();
            // Output readings get the UUT decimal digits only when TestData exists and output
            // calibration is on.
            if (TestData == null)
                return;

            if (!(TestData.UUTInfo as DigitalThermometerInfo).IsDigitalThermometerOutputEnable)
                return;

            if (AnalogOutputData != null && AnalogOutputData.Count > 0)
            {
                foreach (var temp in AnalogOutputData)
                {
                    temp.DecimalDigits = TestData.UUTDecimalDigits;
                }
            }
        }

        public DigitalThermometerSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            #region 数显输出
            AnalogOutputData = new ObservableCollection<SetPointDataValue>();
            // One empty reading per configured cycle; a Cycles of zero leaves the collection
            // empty.
            for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
            {
                AnalogOutputData.Add(new SetPointDataValue());
            }
            #endregion

            #region 是否进行数显输出校准
            var dtInfo = TestData.UUTInfo as DigitalThermometerInfo;
            IsDigitalThermometerOutputEnable = dtInfo.IsDigitalThermometerOutputEnable;
            #endregion
        }

        public override bool Calculate()
        {
             #region 计算
		    // Even when the data are invalid, the reference temperature data are still calculated
		    // before returning false.
		    if (!ValidData())
            {
                CalculateRefTemperatureData();

                return false;
            }

            var uutInfo = TestData.UUTInfo as DigitalThermometerInfo;

            var sourceTemperature = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));
            var tolerance = uutInfo.GetTolerance(sourceTemperature);
            // For JJF1171_2007TestData with full-span accuracy, the test data adjusts the
            // tolerance in place through the ref argument.
            if (TestData is JJF1171_2007TestData
                                 && uutInfo.Accuracy.Type == TemperatureAccuracyType.FullSpan)
            {
                (TestData as JJF1171_2007TestData).GetTolerance(ref tolerance);
            }
            ToleranceValue.SetToleranceValue(tolerance,
                (TestData as TemperatureTestData).UUTDecimalDigits_T);

            // Both averages must exist before the reference data, the indication error and the
            // output check use them.
            CalculateAverage();
            CalculateAnalogOutputAverage();

            if (!CalculateRefData())
                return false;

            // Rounded to 7 decimals; e.g. a UUTAverage of 25.3 and a RealTemperature of 25.1 give
            // a Delta_t of 0.2 and a Corrected_t of -0.2.
            Delta_t = Math.Round(UUTAverage - RealTemperature, 7);
            Corrected_t = -Delta_t;

            var delta = new Temperature(Delta_t, TemperatureUnit.Parse(CalibrationPoint.Unit));
            // Pass is judged on the indication error against the span of the set-point tolerance.
            Passed = tolerance.Contains_Span(delta);

            IsDigitalThermometerOutputEnable = uutInfo.IsDigitalThermometerOutputEnable;
            // The return value is ignored here; the verdict is kept in isAnalogOutputPassed.
            if (IsDigitalThermometerOutputEnable)
                isDigitalThermometerOutputPassed(uutInfo);


            return true;
            #endregion
        }

        /// <summary>
        /// With a 0..100 measure range, a 4..20 output signal and an output tolerance of 0.16, the
        /// temperature tolerance is 0.16 * 100 / 16 = 1.0. If the reference output is 8 and the
        /// average is 8.1, the error is 0.1 and error_t is 0.625.
        /// </summary>
        private bool? isDigitalThermometerOutputPassed(DigitalThermometerInfo uutInfo)
        {
            var inputRange = uutInfo.MeasureRange.Upper.Value - uutInfo.MeasureRange.Lower.Value;
            var outputRange = uutInfo.OutputSignal.URV - uutInfo.OutputSignal.LRV;

            var toleranceOutputValue = uutInfo.GetOutputTolerance();

            // The output tolerance uses UUTDecimalDigits; its temperature equivalent below uses
            // UUTDecimalDigits_T.
            AnalogOutputToleranceValue.SetToleranceValue(toleranceOutputValue,
                (TestData as TemperatureTestData).UUTDecimalDigits);

            AnalogOutputError = AnalogOutputAverage - GetOutputRefValue(uutInfo);

            var toleranceTemperature = toleranceOutputValue * inputRange / outputRange;
            AnalogOutputToleranceValue_t.SetToleranceValue(toleranceTemperature,
                (TestData as TemperatureTestData).UUTDecimalDigits_T);

            AnalogOutputError_t = AnalogOutputError * inputRange / outputRange;
            // The verdict is based only on the output-unit error.
            isAnalogOutputPassed = (AnalogOutputToleranceValue.IsPassed(AnalogOutputError));

            return isAnalogOutputPassed;
        }

        /// <summary>
        /// 根据温度参考值、输入范围、输出范围计算输出参考值
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <returns></returns>
        public double GetOutputRefValue(DigitalThermometerInfo uutInfo)
        {
            // Maps the reference temperature linearly into the output range: a RefAverage of 25 on
            // 0..100 with a 4..20 output gives 25 / 100 * 16 + 4 = 8.
            return ((RefAverage - uutInfo.MeasureRange.Lower.Value) / (uutInfo.MeasureRange.Upper.Value - uutInfo.MeasureRange.Lower.Value))
                            * (uutInfo.OutputSignal.URV - uutInfo.OutputSignal.LRV) + uutInfo.OutputSignal.LRV;
        }

        public override bool ValidData()
        {
            if (!base.ValidData())
                return false;

            // Analog readings are checked only when output calibration is on; otherwise the base
            // verdict stands.
            if (!(TestData.UUTInfo as DigitalThermometerInfo).IsDigitalThermometerOutputEnable)
                return true;

            List<double> values = new List<double>();
            foreach (var temp in AnalogOutputData)
            {
                values.Add(temp.Value);
            }

            // Any NaN reading, such as one left by failed parsing, makes the data invalid.
            return !PressureDataCalculator.ContainNaN(values);
        }
    }
}
