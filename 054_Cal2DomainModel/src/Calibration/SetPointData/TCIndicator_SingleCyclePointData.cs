/*
 * Holds one calibration point of an indicator: reference and UUT readings on an ascending pass and
 * a descending pass, plus the errors derived from them. Each numeric setter first writes a rounded
 * display string and then the number. Reference readings are rounded to the reference digit count,
 * UUT readings and errors to the UUT digit count, and percentages to two digits. Changes go
 * through the SetPropertyValue overload that takes a property lambda. Calculate is what fills the
 * errors: once all four readings are present and the test data and gauge have the expected types,
 * it takes the IsJJG617 path or a plain difference path, then expresses both errors as a
 * percentage of the gauge span.
 */
using System;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    [Serializable]
    public class TCIndicator_SingleCyclePointData : SetPointDataBase
    {
        /// <summary>
        /// Here TestData reaches the object only through the base constructor.
        /// </summary>
        public TCIndicator_SingleCyclePointData(TestDataBase testData, CalibrationPointInfo calPoint)
            : base(testData, calPoint)
        {

        }
        /// <summary>
        /// Only TestData is set; the rest of the base state keeps its defaults.
        /// </summary>
        public TCIndicator_SingleCyclePointData(TestDataBase testData)
        {
            this.TestData = testData;
        }
        /// <summary>
        /// This starts at NaN, so ValidData fails for the reference values until they are
        /// read.
        /// </summary>
        double _AscRefValue = double.NaN;
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                // The string is written before the number, so the matching text is already in
                // place when the numeric value is stored.
                AscRefValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefValue, value, () => AscRefValue);
            }
        }
        string _AscRefValueStr = string.Empty;
        public string AscRefValueStr
        {
            get { return _AscRefValueStr; }
            set
            {
                SetPropertyValue(ref _AscRefValueStr, value, () => AscRefValueStr);
            }
        }
        double _DescRefValue = double.NaN;
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                DescRefValueStr = DecimalDigitsRound.Round(value, this.TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefValue, value, () => DescRefValue);
            }
        }
        string _DescRefValueStr = string.Empty;
        public string DescRefValueStr
        {
            get { return _DescRefValueStr; }
            set
            {
                SetPropertyValue(ref _DescRefValueStr, value, () => DescRefValueStr);
            }
        }
        double _AscUUTValue = double.NaN;
        public double AscUUTValue
        {
            get { return _AscUUTValue; }
            set
            {
                // UUT readings round with UUTDecimalDigits, while reference readings use
                // ReferenceDecimalDigits.
                AscUUTValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscUUTValue, value, () => AscUUTValue);
            }
        }
        string _AscUUTValueStr = string.Empty;
        public string AscUUTValueStr
        {
            get { return _AscUUTValueStr; }
            set
            {
                SetPropertyValue(ref _AscUUTValueStr, value, () => AscUUTValueStr);
            }
        }
        double _DescUUTValue = double.NaN;
        public double DescUUTValue
        {
            get { return _DescUUTValue; }
            set
            {
                DescUUTValueStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescUUTValue, value, () => DescUUTValue);
            }
        }
        string _DescUUTValueStr = string.Empty;
        public string DescUUTValueStr
        {
            get { return _DescUUTValueStr; }
            set
            {
                SetPropertyValue(ref _DescUUTValueStr, value, () => DescUUTValueStr);
            }
        }
        double _AscReadingError = double.NaN;
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                // Errors round with the UUT digit count, the same as the UUT readings they are
                // compared with.
                AscReadingErrorStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscReadingError, value, () => AscReadingError);
            }
        }
        string _AscReadingErrorStr = string.Empty;
        public string AscReadingErrorStr
        {
            get { return _AscReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorStr, value, () => AscReadingErrorStr);
            }
        }

        double _AscReadingErrorPercent = double.NaN;
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                // Percentages always get two decimals, whatever the test data's digit counts are.
                AscReadingErrorPercentStr = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _AscReadingErrorPercent, value, () => AscReadingErrorPercent);
            }
        }
        string _AscReadingErrorPercentStr = string.Empty;
        public string AscReadingErrorPercentStr
        {
            get { return _AscReadingErrorPercentStr; }
            set
            {
                SetPropertyValue(ref _AscReadingErrorPercentStr, value, () => AscReadingErrorPercentStr);
            }
        }

        double _DescReadingError = double.NaN;
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                DescReadingErrorStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescReadingError, value, () => DescReadingError);
            }
        }
        string _DescReadingErrorStr = string.Empty;
        public string DescReadingErrorStr
        {
            get { return _DescReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorStr, value, () => DescReadingErrorStr);
            }
        }
        double _DescReadingErrorPencent = double.NaN;
        /// <summary>
        /// Its string counterpart is DescReadingErrorPercentStr, rounded to two decimals.
        /// </summary>
        public double DescReadingErrorPencent
        {
            get { return _DescReadingErrorPencent; }
            set
            {
                DescReadingErrorPercentStr = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _DescReadingErrorPencent, value, () => DescReadingErrorPencent);
            }
        }
        string _DescReadingErrorPercentStr = string.Empty;
        public string DescReadingErrorPercentStr
        {
            get { return _DescReadingErrorPercentStr; }
            set
            {
                SetPropertyValue(ref _DescReadingErrorPercentStr, value, () => DescReadingErrorPercentStr);
            }
        }

        double _HysterisisError = double.NaN;
        public double HysterisisError
        {
            get { return _HysterisisError; }
            set
            {
                // Hysteresis also rounds with the UUT digit count.
                HysterisisErrorStr = DecimalDigitsRound.Round(value, this.TestData.UUTDecimalDigits);
                SetPropertyValue(ref _HysterisisError, value, () => HysterisisError);
            }
        }
        string _HysterisisErrorStr = string.Empty;
        public string HysterisisErrorStr
        {
            get { return _HysterisisErrorStr; }
            set
            {
                SetPropertyValue(ref _HysterisisErrorStr, value, () => HysterisisErrorStr);
            }
        }
        /// <summary>
        /// Checks only the four readings. The SetPoint that Calculate's IsJJG617 path converts is
        /// not checked here.
        /// </summary>
        public override bool ValidData()
        {
            return !double.IsNaN(AscRefValue) &&
                !double.IsNaN(DescRefValue) &&
                !double.IsNaN(AscUUTValue) &&
                !double.IsNaN(DescUUTValue);
        }
        /// <summary>
        /// 自动计算出所有出数据；
        /// 强制执行，一般在所有测量都完成后执行；
        /// </summary>
        public override bool Calculate()
        {
            // Returns false without touching any error, so earlier results stay in place while a
            // reading is missing.
            if (!ValidData())
                return false;
            Cal2.DomainModel.Calibration.TestData.Process.Process_TC_Indicator_TestData testData = this.TestData as Cal2.DomainModel.Calibration.TestData.Process.Process_TC_Indicator_TestData;
            // Test data of any other type also ends with false and no output.
            if (testData == null)
                return false;
            UUTInfo.Process.TCIndicatorGaugeInfo gauge = testData.UUTInfo as UUTInfo.Process.TCIndicatorGaugeInfo;
            // A UUT info of any other type ends the same way.
            if (gauge == null)
                return false;
            // Span of the gauge, used only for the percentages: a gauge from 0 to 400 gives 400.
            // Equal UpValue and DownValue give a span of 0, and double division then yields
            // infinite or NaN percentages rather than an exception.
            var range = Math.Abs(gauge.UpValue - gauge.DownValue);
            if (testData.IsJJG617)
            {
                 var resolution = Math.Abs(gauge.Resolution);
                 // A missing compensating-wire value counts as 0, which leaves only the resolution
                 // term in the correction.
                 var UUTWireResistance20C = gauge.CompensatingWire20CValue.HasValue ? gauge.CompensatingWire20CValue.Value : 0;
                    // The converter is chosen by the UUT type ID of the selected signal type. DC
                    // is then evaluated at the point's SetPoint, in the gauge's selected unit.
                    var ccs= MetrologyBase.Temperatures.Conversions.TSensorConverterHelper.GetTCConversion((int)gauge.TCSignalTypeSeleted.UUTTypeID);
                    var dcValue = ccs.DC(new MetrologyBase.Temperatures.Temperature(SetPoint, gauge.UnitSelected));

                    double resAsc = 0;
                    double resDesc = 0;
                    // A DC of 0 would make the wire correction a division by zero, so this branch
                    // drops the correction and uses the plain difference.
                    if (dcValue == 0)
                    {
                        resAsc = AscUUTValue - AscRefValue;
                        resDesc = DescUUTValue - DescRefValue; 
                    }
                    else
                    {
                        //（显示值 - 标准器读值 - 补偿导线电阻20℃时的阻值修正值/DC）- 分辨力
                        resAsc = AscUUTValue - (AscRefValue + UUTWireResistance20C / dcValue);
                        // Example: UUT 100.4, reference 100.0, wire value 0.02 and DC 0.04 give
                        // 100.4 − (100.0 + 0.5) = −0.1.
                        resDesc = DescUUTValue - (DescRefValue + UUTWireResistance20C / dcValue);
                    } 
                    // The resolution pushes the error away from zero: a positive difference grows
                    // by it, and any other value, 0 included, drops by it. Example: −0.1 with
                    // resolution 0.1 becomes −0.2.
                    AscReadingError = resAsc > 0 ? resAsc + resolution : resAsc - resolution; 
                    DescReadingError = resDesc > 0 ? resDesc + resolution : resDesc - resolution; 

                    // Built from the differences before resolution is applied, so resolution
                    // neither cancels nor adds in. Example: resAsc 0.3 and resDesc −0.1 give 0.4.
                    HysterisisError = Math.Abs(resAsc - resDesc);
            }else{
            // Signed differences, with no resolution or wire correction: UUT 200.3 against
            // reference 200.0 gives 0.3.
            AscReadingError = AscUUTValue - AscRefValue;

            DescReadingError = DescUUTValue - DescRefValue;

            // Absolute difference of the two signed errors.
            HysterisisError = Math.Abs(AscReadingError - DescReadingError);
            }  
            // Signed percent of span: an error of 0.3 on a span of 400 gives 0.075, stored as a
            // two-decimal string.
            AscReadingErrorPercent = AscReadingError / range * 100;
            DescReadingErrorPencent = DescReadingError / range * 100;
            return true;
        }
    }
}
