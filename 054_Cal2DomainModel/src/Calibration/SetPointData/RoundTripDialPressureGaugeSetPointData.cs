/*
 * Holds one calibration point of a dial pressure gauge, pairing an Asc and a Desc set of reference
 * readings and UUT readings, each with tapped and not-tapped variants. Every numeric property has
 * a string twin used for binding and typed input. Setting a double formats its twin, with an empty
 * string for NaN and digit settings taken from TestData. AssignmentData goes the other way,
 * parsing the eight reading strings back into rounded doubles. The error, tolerance and correction
 * values are assigned from outside, and the pass properties only compare them, so TestData must be
 * set before any numeric setter runs.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.DomainModel.TestConfiguration;


namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 類比錶之校驗點資料
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{DebuggerDisplay(), nq}")]
    public class RoundTripDialPressureGaugeSetPointData : SetPointDataBase
    {
        #region Constructor

        /// <summary>
        /// Leaves TestData unassigned, so the object can only hold its initial NaN values until
        /// TestData is set. Assigning any reading, correction or error property before then throws,
        /// because those setters read TestData for their digit settings.
        /// </summary>
        public RoundTripDialPressureGaugeSetPointData()
        { }

        // http://stackoverflow.com/questions/9645722/c-sharp-on-deserialized-version-of-class-windows-library-5-0
        [System.Runtime.Serialization.OnDeserializing]
        private void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Serialization of a [Serializable] class creates the object without running its
            // constructor or field initializers, so this hook restores the NaN defaults. Values
            // found in the stream overwrite them afterwards. A stream that lacks these optional
            // members would otherwise leave them at 0, which would look like a real reading and
            // stop GetAscNotTappedRefValue falling back to AscRefValue. The backing fields are
            // written directly rather than through the properties, because the setters read
            // TestData, which is not restored yet at this stage.
            _AscNotTappedRefValue = Double.NaN;
            _DescNotTappedRefValue = Double.NaN;
        }

        /// <summary>
        /// Merges two single-direction points into one round-trip point. ascData is required
        /// because it is dereferenced unconditionally. descData may be null when the Desc pass is
        /// incomplete.
        /// </summary>
        public RoundTripDialPressureGaugeSetPointData(TestDataBase testData, DialPressureGaugeSetPointData ascData, DialPressureGaugeSetPointData descData)
        {
            // Must stay first: every setter called below reads TestData for ReferenceDecimalDigits
            // or UUTInfo, so moving this assignment later would throw.
            TestData = testData;
            // The calibration point is taken from ascData alone, and descData's own point is not
            // compared against it.
            CalibrationPoint = ascData.CalibrationPoint;

            // Each value goes through its property setter rather than the field, so the matching
            // binding string is formatted in the same step.
            AscRefValue = ascData.RefValue;
            AscNotTappedRefValue = ascData.NotTappedRefValue;
            AscNotTappedValue = ascData.NotTappedUUTValue;
            AscTappedValue = ascData.TappedUUTValue;

            // check incomplete data
            if (descData != null)
            {
                DescRefValue = descData.RefValue;
                DescNotTappedRefValue = descData.NotTappedRefValue;
                DescNotTappedValue = descData.NotTappedUUTValue;
                DescTappedValue = descData.TappedUUTValue;
            }
            else
            {
                // With no Desc data, all four Desc values become NaN, which also clears their
                // strings to "". GetDescNotTappedRefValue then returns NaN as well, because both
                // of its sources are NaN.
                DescRefValue = Double.NaN;
                DescNotTappedRefValue = Double.NaN;
                DescNotTappedValue = Double.NaN;
                DescTappedValue = Double.NaN;
            }
            // Calculation is requested only when TestData accepts this point as valid. An invalid
            // point is still constructed and keeps the readings copied above.
            if (TestData.ValidSingleSetPoint(this))
                TestData.CalculateSingleSetPoint(this);
        }

        #endregion



        #region 基準器讀值: ref unit value

        #region 上升基準器 -- AscRefValue

        /// <summary>
        /// NaN marks "no reading". Its string twin starts as null rather than "" until this setter,
        /// AssignmentData or DataToBindingStrings runs.
        /// </summary>
        private double _AscRefValue = double.NaN;
        /// <summary>
        /// 上升基準器 之 數值
        /// </summary>
        public double AscRefValue
        {
            get { return _AscRefValue; }
            set
            {
                // The string is written before SetPropertyValue and on every call, so it is
                // refreshed even when the stored double does not change. NaN gives "", and any
                // other value is formatted with TestData.ReferenceDecimalDigits. Every reference
                // reading setter follows this same pattern.
                if (double.IsNaN(value)) AscRefValueString = "";
                else AscRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscRefValue, value);
            }
        }

        /// <summary>
        /// Holds the raw text while the user edits, so it may briefly contain text that is not a
        /// number. AssignmentData parses it back into AscRefValue and then rewrites it in
        /// normalized form.
        /// </summary>
        private string _AscRefValueString;
        /// <summary>
        /// 上升基準器 之 數值字串 用於Binding 與 暫存輸入數值
        /// </summary>
        public string AscRefValueString
        {
            get { return _AscRefValueString; }
            set { SetPropertyValue(ref _AscRefValueString, value); }
        }

        #endregion


        #region 下降基準器 -- DescRefValue

        /// <summary>
        /// Filled with NaN by the constructor when no Desc data is given, and formatted with the
        /// same reference digit count as AscRefValue.
        /// </summary>
        private double _DescRefValue = double.NaN;
        /// <summary>
        /// 下降基準器 之 數值, 應使用 ReferenceUnit 轉換(*)
        /// </summary>
        public double DescRefValue
        {
            get { return _DescRefValue; }
            set
            {
                if (double.IsNaN(value)) DescRefValueString = "";
                else DescRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescRefValue, value);
            }
        }

        private string _DescRefValueString;
        /// <summary>
        /// 下降基準器 之 數值字串 用於Binding 與 暫存輸入數值
        /// </summary>
        public string DescRefValueString
        {
            get { return _DescRefValueString; }
            set { SetPropertyValue(ref _DescRefValueString, value); }
        }
        #endregion


        #region 上升基準器 未輕敲 -- AscNotTappedRefValue

        /// <summary>
        /// Marked optional so that streams saved without this member still deserialize. Its NaN
        /// default is then restored by OnDeserializing, not by the initializer on the next line.
        /// </summary>
        [OptionalField] // Code 需新增欄位, 否則開啟舊 File 會呼叫建構式, 指派 NaN 會有 null exception
        private double _AscNotTappedRefValue = double.NaN;
        /// <summary>
        /// 上升基準器 未輕敲 之 數值, 應使用 ReferenceUnit 轉換(*)
        /// </summary>
        public double AscNotTappedRefValue
        {
            get { return _AscNotTappedRefValue; }
            set
            {
                if (double.IsNaN(value)) AscNotTappedRefValueString = "";
                else AscNotTappedRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _AscNotTappedRefValue, value, () => AscNotTappedRefValue);
            }
        }

        /// <summary>
        /// For streams without this member the string stays null after deserialization.
        /// DataToBindingStrings rebuilds it from the double.
        /// </summary>
        [OptionalField]
        private string _AscNotTappedRefValueString;
        /// <summary>
        /// 上升基準器 未輕敲 之 數值字串 用於Binding 與 暫存輸入數值
        /// </summary>
        public string AscNotTappedRefValueString
        {
            get { return _AscNotTappedRefValueString; }
            set { SetPropertyValue(ref _AscNotTappedRefValueString, value, () => AscNotTappedRefValueString); }
        }

        #endregion


        #region 下降升基準器 未輕敲 -- DescNotTappedRefValue

        /// <summary>
        /// Optional for the same reason as the Asc field. OnDeserializing resets it to NaN before
        /// any stream values are applied.
        /// </summary>
        [OptionalField] // Code 需新增欄位, 否則開啟舊 File 會呼叫建構式, 指派 NaN 會有 null exception
        private double _DescNotTappedRefValue = double.NaN;
        /// <summary>
        /// 下降基準器 未輕敲 之 數值, 應使用 ReferenceUnit 轉換(*)
        /// </summary>
        public double DescNotTappedRefValue
        {
            get { return _DescNotTappedRefValue; }
            set
            {
                if (double.IsNaN(value)) DescNotTappedRefValueString = "";
                else DescNotTappedRefValueString = DecimalDigitsRound.Round(value, TestData.ReferenceDecimalDigits);
                SetPropertyValue(ref _DescNotTappedRefValue, value, () => DescNotTappedRefValue);
            }
        }

        [OptionalField]
        private string _DescNotTappedRefValueString;
        /// <summary>
        /// 下降基準器 未輕敲 之 數值字串 用於Binding 與 暫存輸入數值
        /// </summary>
        public string DescNotTappedRefValueString
        {
            get { return _DescNotTappedRefValueString; }
            set { SetPropertyValue(ref _DescNotTappedRefValueString, value, () => DescNotTappedRefValueString); }
        }

        #endregion

        #endregion


        #region UUT 校驗點 讀值 Non-Tapped/Tapped value

        /// <summary>
        /// 上升UUT 未輕敲 (Non-Tapped) 之 數值
        /// </summary>
        public double AscNotTappedValue
        {
            get { return _AscNotTappedValue; }
            set
            {
                // The cast yields null when UUTInfo is not a PressureGaugeInfo. Only the non-NaN
                // branch dereferences it, so clearing with NaN works for any UUTInfo, but a real
                // value needs a PressureGaugeInfo.
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                // UUT readings are formatted from the gauge's Resolution and EstimatedAccuracy
                // rather than from a fixed digit count. The displayed precision therefore follows
                // the instrument's scale, while reference readings use
                // TestData.ReferenceDecimalDigits.
                if (double.IsNaN(value)) AscNotTappedValueString = "";
                else AscNotTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                SetPropertyValue(ref _AscNotTappedValue, value);
            }
        }
        private double _AscNotTappedValue = double.NaN;

        /// <summary>
        /// 上升UUT 輕敲 (Tapped) 之 數值
        /// </summary>
        public double AscTappedValue
        {
            get { return _AscTappedValue; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) AscTappedValueString = "";
                else AscTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                SetPropertyValue(ref _AscTappedValue, value);
            }
        }
        private double _AscTappedValue = double.NaN;

        /// <summary>
        /// 下降UUT 未輕敲 (Non-Tapped) 之 數值
        /// </summary>
        public double DescNotTappedValue
        {
            get { return _DescNotTappedValue; }
            set
            {
                // The constructor sends NaN here when descData is null, which takes the branch
                // that never touches uutInfo.
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) DescNotTappedValueString = "";
                else DescNotTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                SetPropertyValue(ref _DescNotTappedValue, value);
            }
        }
        private double _DescNotTappedValue = double.NaN;

        /// <summary>
        /// 下降UUT 輕敲 (Tapped) 之 數值
        /// </summary>
        public double DescTappedValue
        {
            get { return _DescTappedValue; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) DescTappedValueString = "";
                else DescTappedValueString = DecimalDigitsRound.RoundDataByResolution(value, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
                SetPropertyValue(ref _DescTappedValue, value);
            }
        }
        private double _DescTappedValue = double.NaN;


        /// <summary>
        /// 上升UUT 未輕敲 - Non-Tapped Value String 用於Binding 與 暫存輸入數值
        /// </summary>
        public string AscNotTappedValueString
        {
            // Holds the typed UUT text between edits. AssignmentData parses it and rounds it by
            // resolution, and text that does not parse turns the value into NaN.
            get { return _AscNotTappedValueString; }
            set { SetPropertyValue(ref _AscNotTappedValueString, value); }
        }
        private string _AscNotTappedValueString;

        /// <summary>
        /// 上升UUT 輕敲 - Tapped Value String 用於Binding 與 暫存輸入數值
        /// </summary>
        public string AscTappedValueString
        {
            get { return _AscTappedValueString; }
            set { SetPropertyValue(ref _AscTappedValueString, value); }
        }
        private string _AscTappedValueString;


        /// <summary>
        /// 下降UUT 未輕敲 - Non-Tapped Value String 用於Binding 與 暫存輸入數值
        /// </summary>
        public string DescNotTappedValueString
        {
            get { return _DescNotTappedValueString; }
            set { SetPropertyValue(ref _DescNotTappedValueString, value); }
        }
        private string _DescNotTappedValueString;

        /// <summary>
        /// 下降UUT 輕敲 - Tapped Value String 用於Binding 與 暫存輸入數值
        /// </summary>
        public string DescTappedValueString
        {
            get { return _DescTappedValueString; }
            set { SetPropertyValue(ref _DescTappedValueString, value); }
        }
        private string _DescTappedValueString;


        /// <summary>
        /// 上升 數值 顯示圖檔的路徑
        /// </summary>
        public string AscNotTappedImageFileID
        {
            // The four image ID properties are stored exactly as given, with no conversion or
            // validation. Nothing else in this class reads them.
            get { return _AscNotTappedImageFileID; }
            set { SetPropertyValue(ref _AscNotTappedImageFileID, value, () => AscNotTappedImageFileID); }
        }
        private string _AscNotTappedImageFileID;

        /// <summary>
        /// 上升 數值 顯示圖檔的路徑
        /// </summary>
        public string AscTappedImageFileID
        {
            get { return _AscTappedImageFileID; }
            set { SetPropertyValue(ref _AscTappedImageFileID, value); }
        }
        private string _AscTappedImageFileID;

        /// <summary>
        /// 下降 數值 顯示圖檔的路徑
        /// </summary>
        public string DescNotTappedImageFileID
        {
            get { return _DescNotTappedImageFileID; }
            set { SetPropertyValue(ref _DescNotTappedImageFileID, value); }
        }
        private string _DescNotTappedImageFileID;

        /// <summary>
        /// 下降 數值 顯示圖檔的路徑
        /// </summary>
        public string DescTappedImageFileID
        {
            get { return _DescTappedImageFileID; }
            set { SetPropertyValue(ref _DescTappedImageFileID, value); }
        }
        private string _DescTappedImageFileID;

        #endregion


        #region 上升下降基準器 未輕敲 觀察值修正 (機械式類比錶)

        /// <summary>
        /// 上升基準器 未輕敲 觀察值修正
        /// </summary>
        public double AscNotTappedCorrectionValue
        {
            get { return _AscNotTappedCorrectionValue; }
            set
            {
                // Corrections are formatted with TestData.UUTDecimalDigits, a fixed digit count,
                // unlike the UUT readings, which are rounded by resolution. AssignmentData does
                // not parse correction strings back, so these values only change through this
                // setter.
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) AscNotTappedCorrectionValueString = "";
                else AscNotTappedCorrectionValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscNotTappedCorrectionValue, value);
            }
        }
        private double _AscNotTappedCorrectionValue = double.NaN;

        /// <summary>
        /// 上升基準器 輕敲 觀察值修正
        /// </summary>
        public double AscTappedCorrectionValue
        {
            get { return _AscTappedCorrectionValue; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) AscTappedCorrectionValueString = "";
                else AscTappedCorrectionValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _AscTappedCorrectionValue, value);
            }
        }
        private double _AscTappedCorrectionValue = double.NaN;

        /// <summary>
        /// 下降基準器 未輕敲 觀察值修正
        /// </summary>
        public double DescNotTappedCorrectionValue
        {
            get { return _DescNotTappedCorrectionValue; }
            set
            {
                // Same rule as the Asc corrections: NaN clears the string, and any other value is
                // formatted with UUTDecimalDigits.
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) DescNotTappedCorrectionValueString = "";
                else DescNotTappedCorrectionValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescNotTappedCorrectionValue, value);
            }
        }
        private double _DescNotTappedCorrectionValue = double.NaN;

        /// <summary>
        /// 下降基準器 輕敲 觀察值修正
        /// </summary>
        public double DescTappedCorrectionValue
        {
            get { return _DescTappedCorrectionValue; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) DescTappedCorrectionValueString = "";
                else DescTappedCorrectionValueString = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                SetPropertyValue(ref _DescTappedCorrectionValue, value);
            }
        }
        private double _DescTappedCorrectionValue = double.NaN;

        #region 上升基準器 未輕敲 觀察值修正

        /// <summary>
        /// 上升基準器 未輕敲 觀察值修正 字串
        /// </summary>
        public string AscNotTappedCorrectionValueString
        {
            get { return _AscNotTappedCorrectionValueString; }
            set { SetPropertyValue(ref _AscNotTappedCorrectionValueString, value); }
        }
        private string _AscNotTappedCorrectionValueString;

        /// <summary>
        /// 上升基準器 輕敲 觀察值修正 字串
        /// </summary>
        public string AscTappedCorrectionValueString
        {
            get { return _AscTappedCorrectionValueString; }
            set { SetPropertyValue(ref _AscTappedCorrectionValueString, value); }
        }
        private string _AscTappedCorrectionValueString;

        /// <summary>
        /// 下降基準器 未輕敲 觀察值修正 字串
        /// </summary>
        public string DescNotTappedCorrectionValueString
        {
            get { return _DescNotTappedCorrectionValueString; }
            set { SetPropertyValue(ref _DescNotTappedCorrectionValueString, value); }
        }
        private string _DescNotTappedCorrectionValueString;

        /// <summary>
        /// 下降基準器 輕敲 觀察值修正 字串
        /// </summary>
        public string DescTappedCorrectionValueString
        {
            get { return _DescTappedCorrectionValueString; }
            set { SetPropertyValue(ref _DescTappedCorrectionValueString, value); }
        }
        private string _DescTappedCorrectionValueString;

        #endregion
        #endregion


        #region Tolerance

        /// <summary>
        /// 示值誤差容許值
        /// </summary>
        public double ToleranceOfReading
        {
            // Unlike the reading setters, tolerance setters do not write their string twins, so
            // ToleranceOfReadingString must be assigned separately. The tolerance should be set
            // before the reading errors, because their pass flags read it only when the error is
            // assigned.
            get { return _ToleranceOfReading; }
            set { SetPropertyValue(ref _ToleranceOfReading, value); }
        }
        /// <summary>
        /// While this is NaN, IsReadingPass and therefore IsPass are false, and the per-direction
        /// pass flags stay null.
        /// </summary>
        private double _ToleranceOfReading = Double.NaN;

        /// <summary>
        /// 示值誤差容許值 顯示字串
        /// </summary>
        public string ToleranceOfReadingString
        {
            get { return _ToleranceOfReadingString; }
            set { SetPropertyValue(ref _ToleranceOfReadingString, value); }
        }
        private string _ToleranceOfReadingString;

        /// <summary>
        /// 誤差變動容許值
        /// </summary>
        public double ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { SetPropertyValue(ref _ToleranceOfTappedChanges, value); }
        }
        private double _ToleranceOfTappedChanges = Double.NaN;

        /// <summary>
        /// 誤差變動容許值 顯示字串
        /// </summary>
        public string ToleranceOfTappedChangesString
        {
            get { return _ToleranceOfTappedChangesString; }
            set { SetPropertyValue(ref _ToleranceOfTappedChangesString, value); }
        }
        private string _ToleranceOfTappedChangesString;

        /// <summary>
        /// 回滯誤差容許值
        /// </summary>
        public double ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisError, value); }
        }
        private double _ToleranceOfHysteresisError = Double.NaN;

        /// <summary>
        /// 回滯誤差容許值 顯示字串
        /// </summary>
        public string ToleranceOfHysteresisErrorString
        {
            get { return _ToleranceOfHysteresisErrorString; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisErrorString, value); }
        }
        private string _ToleranceOfHysteresisErrorString;


        /// <summary>
        /// 非直線性容許值
        /// </summary>
        public double ToleranceOfNonLinear
        {
            // There is no string twin for this tolerance. It feeds only IsNonLinearPass, which
            // IsPass does not include.
            get { return _ToleranceOfNonLinear; }
            set { SetPropertyValue(ref _ToleranceOfNonLinear, value); }
        }
        private double _ToleranceOfNonLinear = Double.NaN;

        #endregion


        #region 示值誤差 僅用於匯入資料、能力比對用; Reading Errors
        /// <summary>
        /// 示值誤差
        /// = UUTAverageValue – AverageRefValue
        ///    2011-08-10, UUTAverageValue may be tapped or non-tappped
        /// </summary>
        public double ReadingError
        {
            get { return _ReadingError; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) ReadingErrorString = "";
                else ReadingErrorString = TestDataBase.GetBindingValueWithPlusSign(value, TestData.ErrorDecimalDigits, "");
                SetPropertyValue(ref _ReadingError, value);
            }
        }
        private double _ReadingError = double.NaN;

        public string ReadingErrorString
        {
            get { return _ReadingErrorString; }
            set { SetPropertyValue(ref _ReadingErrorString, value); }
        }
        private string _ReadingErrorString;

        /// <summary>
        /// 示值誤差 百分比
        /// 僅用於匯入資料、能力比對用
        /// </summary>
        public double ReadingErrorPercent
        {
            get { return _ReadingErrorPercent; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) ReadingErrorPercentString = "";
                else ReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _ReadingErrorPercent, value);
            }
        }
        private double _ReadingErrorPercent = double.NaN;

        public string ReadingErrorPercentString
        {
            get { return _ReadingErrorPercentString; }
            set { SetPropertyValue(ref _ReadingErrorPercentString, value); }
        }
        private string _ReadingErrorPercentString;

        #endregion


        #region 上升下降輕敲過後誤差 Reading Errors
        /// <summary>
        /// 上升輕敲後的誤差
        /// </summary>
        public double AscReadingError
        {
            get { return _AscReadingError; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) AscReadingErrorString = "";
                else AscReadingErrorString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _AscReadingError, value);
            }
        }
        private double _AscReadingError = double.NaN;

        public string AscReadingErrorString
        {
            get { return _AscReadingErrorString; }
            set { SetPropertyValue(ref _AscReadingErrorString, value); }
        }
        private string _AscReadingErrorString;


        /// <summary>
        /// 上升輕敲後的誤差 百分比
        /// </summary>
        public double AscReadingErrorPercent
        {
            get { return _AscReadingErrorPercent; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) AscReadingErrorPercentString = "";
                else AscReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _AscReadingErrorPercent, value);
            }
        }
        private double _AscReadingErrorPercent = double.NaN;

        public string AscReadingErrorPercentString
        {
            get { return _AscReadingErrorPercentString; }
            set { SetPropertyValue(ref _AscReadingErrorPercentString, value); }
        }
        private string _AscReadingErrorPercentString;


        /// <summary>
        /// 下降輕敲後的誤差
        /// </summary>
        public double DescReadingError
        {
            get { return _DescReadingError; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) DescReadingErrorString = "";
                else DescReadingErrorString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _DescReadingError, value);
            }
        }
        private double _DescReadingError = double.NaN;

        public string DescReadingErrorString
        {
            get { return _DescReadingErrorString; }
            set { SetPropertyValue(ref _DescReadingErrorString, value); }
        }
        private string _DescReadingErrorString;


        /// <summary>
        /// 下降輕敲後的誤差 百分比
        /// </summary>
        public double DescReadingErrorPercent
        {
            get { return _DescReadingErrorPercent; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) DescReadingErrorPercentString = "";
                else DescReadingErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _DescReadingErrorPercent, value);
            }
        }
        private double _DescReadingErrorPercent = double.NaN;

        public string DescReadingErrorPercentString
        {
            get { return _DescReadingErrorPercentString; }
            set { SetPropertyValue(ref _DescReadingErrorPercentString, value); }
        }
        private string _DescReadingErrorPercentString;

        #endregion


        #region 上升下降非輕敲過後誤差 Non-Tapped Reading Errors
        /// <summary>
        /// 上升非輕敲的誤差
        /// = UUTAscNotTappedValue – AscNotTappedRefValue
        /// </summary>
        public double AscNotTappedReadingError
        {
            get { return _AscNotTappedReadingError; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) AscNotTappedReadingErrorString = "";
                else AscNotTappedReadingErrorString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);

                // 2015-01-22, 需求: 平均誤差當成判定原則
                if (!double.IsNaN(value) && !double.IsNaN(ToleranceOfReading)
                    && GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.AverageErrors)
                    AscNotTappedReadingErrorIsPass = Math.Abs(value) <= ToleranceOfReading;
                else
                    AscNotTappedReadingErrorIsPass = null;

                SetPropertyValue(ref _AscNotTappedReadingError, value);
            }
        }
        private double _AscNotTappedReadingError = Double.NaN;

        public string AscNotTappedReadingErrorString
        {
            get { return _AscNotTappedReadingErrorString; }
            set { SetPropertyValue(ref _AscNotTappedReadingErrorString, value); }
        }
        private string _AscNotTappedReadingErrorString;

        /// <summary>
        /// Three states: true or false once judged, and null when the error or tolerance is missing
        /// or the global method does not call for judging.
        /// </summary>
        public bool? AscNotTappedReadingErrorIsPass
        {
            get { return _AscNotTappedReadingErrorIsPass; }
            set { SetPropertyValue(ref _AscNotTappedReadingErrorIsPass, value, () => AscNotTappedReadingErrorIsPass); }
        }
        private bool? _AscNotTappedReadingErrorIsPass = null;


        /// <summary>
        /// 下降非輕敲的誤差
        /// </summary>
        public double DescNotTappedReadingError
        {
            get { return _DescNotTappedReadingError; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) DescNotTappedReadingErrorString = "";
                else DescNotTappedReadingErrorString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);

                // 2015-01-22, 需求: 平均誤差當成判定原則
                if (!double.IsNaN(value) && !double.IsNaN(ToleranceOfReading)
                    && GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.AverageErrors)
                    DescNotTappedReadingErrorIsPass = Math.Abs(value) <= ToleranceOfReading;
                else
                    DescNotTappedReadingErrorIsPass = null;

                SetPropertyValue(ref _DescNotTappedReadingError, value);
            }
        }
        private double _DescNotTappedReadingError = Double.NaN;

        public string DescNotTappedReadingErrorString
        {
            get { return _DescNotTappedReadingErrorString; }
            set { SetPropertyValue(ref _DescNotTappedReadingErrorString, value); }
        }
        private string _DescNotTappedReadingErrorString;

        public bool? DescNotTappedReadingErrorIsPass
        {
            get { return _DescNotTappedReadingErrorIsPass; }
            set { SetPropertyValue(ref _DescNotTappedReadingErrorIsPass, value, () => DescNotTappedReadingErrorIsPass); }
        }
        private bool? _DescNotTappedReadingErrorIsPass = null;


        /// <summary>
        /// 上升點輕敲過後誤差判定結果
        /// </summary>
        public double AscTappedReadingError
        {
            get { return _AscTappedReadingError; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) AscTappedReadingErrorString = "";
                else AscTappedReadingErrorString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);

                // Unlike the not-tapped flags, this one ignores the global calculation method. For
                // example, an error of 0.25 with a tolerance of 0.2 gives false, and a NaN error
                // gives null. Set ToleranceOfReading first, since this is the only moment the flag
                // is computed.
                if (!double.IsNaN(value) && !double.IsNaN(ToleranceOfReading))
                    AscTappedReadingErrorIsPass = Math.Abs(value) <= ToleranceOfReading;
                else
                    AscTappedReadingErrorIsPass = null;

                SetPropertyValue(ref _AscTappedReadingError, value);
            }
        }
        private double _AscTappedReadingError = Double.NaN;

        public string AscTappedReadingErrorString
        {
            get { return _AscTappedReadingErrorString; }
            set { SetPropertyValue(ref _AscTappedReadingErrorString, value); }
        }
        private string _AscTappedReadingErrorString;

        /// <summary>
        /// Written only by the AscTappedReadingError setter, so assigning it directly can leave it
        /// out of step with the error.
        /// </summary>
        public bool? AscTappedReadingErrorIsPass
        {
            get { return _AscTappedReadingErrorIsPass; }
            set { SetPropertyValue(ref _AscTappedReadingErrorIsPass, value, () => AscTappedReadingErrorIsPass); }
        }
        private bool? _AscTappedReadingErrorIsPass = null;


        /// <summary>
        /// 下降點輕敲過後誤差判定結果
        /// </summary>
        public double DescTappedReadingError
        {
            get { return _DescTappedReadingError; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) DescTappedReadingErrorString = "";
                else DescTappedReadingErrorString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);

                // Same judgment as the Asc tapped error, applied to the Desc value.
                if (!double.IsNaN(value) && !double.IsNaN(ToleranceOfReading))
                    DescTappedReadingErrorIsPass = Math.Abs(value) <= ToleranceOfReading;
                else
                    DescTappedReadingErrorIsPass = null;

                SetPropertyValue(ref _DescTappedReadingError, value);
            }
        }
        private double _DescTappedReadingError = Double.NaN;

        public string DescTappedReadingErrorString
        {
            get { return _DescTappedReadingErrorString; }
            set { SetPropertyValue(ref _DescTappedReadingErrorString, value); }
        }
        private string _DescTappedReadingErrorString;

        public bool? DescTappedReadingErrorIsPass
        {
            get { return _DescTappedReadingErrorIsPass; }
            set { SetPropertyValue(ref _DescTappedReadingErrorIsPass, value, () => DescTappedReadingErrorIsPass); }
        }
        private bool? _DescTappedReadingErrorIsPass = null;

        #endregion

        #region 進退輕敲後的誤差變動 Tapped Changes

        /// <summary>
        /// 遞增、遞減點經過輕敲後的誤差變動
        /// = Math.Abs( AscTappedValue - DescTappedValue )
        /// </summary>
        public double TappedChanges
        {
            // Formatted with ErrorDecimalDigits. IsTappedChangePass takes the absolute value, so
            // the stored sign does not affect the result.
            get { return _TappedChanges; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) TappedChangesString = "";
                else TappedChangesString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _TappedChanges, value);
            }
        }
        private double _TappedChanges = Double.NaN;

        public string TappedChangesString
        {
            get { return _TappedChangesString; }
            set { SetPropertyValue(ref _TappedChangesString, value); }
        }
        private string _TappedChangesString;

        /// <summary>
        /// 遞增、遞減點經過輕敲後的誤差變動 百分比
        /// </summary>
        public double TappedChangesPercent
        {
            get { return _TappedChangesPercent; }
            set
            {
                // Percent form of TappedChanges, formatted with 2 digits. No pass check reads it.
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) TappedChangesPercentString = "";
                else TappedChangesPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _TappedChangesPercent, value);
            }
        }
        private double _TappedChangesPercent = Double.NaN;

        public string TappedChangesPercentString
        {
            get { return _TappedChangesPercentString; }
            set { SetPropertyValue(ref _TappedChangesPercentString, value); }
        }
        private string _TappedChangesPercentString;

        /// <summary>
        /// 上升點輕敲過後誤差變化值
        /// = AscTappedReadingError - AscNotTappedReadingError
        /// </summary>
        public double AscTappedChangeValue
        {
            get { return _AscTappedChangeValue; }
            set
            {
                // Stored and formatted only. No pass flag and no part of IsPass reads this value
                // or its Desc twin.
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) AscTappedChangeValueString = "";
                else AscTappedChangeValueString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _AscTappedChangeValue, value);
            }
        }
        private double _AscTappedChangeValue = Double.NaN;

        public string AscTappedChangeValueString
        {
            get { return _AscTappedChangeValueString; }
            set { SetPropertyValue(ref _AscTappedChangeValueString, value); }
        }
        private string _AscTappedChangeValueString;


        /// <summary>
        /// 下降點輕敲過後誤差變化值
        /// </summary>
        public double DescTappedChangeValue
        {
            get { return _DescTappedChangeValue; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) DescTappedChangeValueString = "";
                else DescTappedChangeValueString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _DescTappedChangeValue, value);
            }
        }
        private double _DescTappedChangeValue = Double.NaN;

        public string DescTappedChangeValueString
        {
            get { return _DescTappedChangeValueString; }
            set { SetPropertyValue(ref _DescTappedChangeValueString, value); }
        }
        private string _DescTappedChangeValueString;

        #endregion


        #region 回滯誤差 Hysteresis Errors

        /// <summary>
        /// 回滯誤差
        /// </summary>
        public double HysteresisError
        {
            // IsHysteresisPass compares this value as stored, without taking its absolute value.
            get { return _HysteresisError; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) HysteresisErrorString = "";
                else HysteresisErrorString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _HysteresisError, value);
            }
        }
        private double _HysteresisError = Double.NaN;

        public string HysteresisErrorString
        {
            get { return _HysteresisErrorString; }
            set { SetPropertyValue(ref _HysteresisErrorString, value); }
        }
        private string _HysteresisErrorString;


        /// <summary>
        /// 回滯誤差百分比
        /// </summary>
        public double HysteresisErrorPercent
        {
            get { return _HysteresisErrorPercent; }
            set
            {
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) HysteresisErrorPercentString = "";
                else HysteresisErrorPercentString = DecimalDigitsRound.Round(value, 2);
                SetPropertyValue(ref _HysteresisErrorPercent, value);
            }
        }
        private double _HysteresisErrorPercent = Double.NaN;

        public string HysteresisErrorPercentString
        {
            get { return _HysteresisErrorPercentString; }
            set { SetPropertyValue(ref _HysteresisErrorPercentString, value); }
        }
        private string _HysteresisErrorPercentString;

        #endregion


        #region 非直線性 Non-Linear Errors

        /// <summary>
        /// 非直線性
        /// </summary>
        public double NonLinearError
        {
            get { return _NonLinearError; }
            set
            {
                // Formatted with ErrorDecimalDigits like the other errors.
                var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
                if (double.IsNaN(value)) NonLinearErrorString = "";
                else NonLinearErrorString = DecimalDigitsRound.Round(value, TestData.ErrorDecimalDigits);
                SetPropertyValue(ref _NonLinearError, value);
            }
        }
        /// <summary>
        /// Starts at 0, unlike the other error fields, which start at NaN. Before assignment,
        /// IsNonLinearPass is therefore true for any tolerance of 0 or more, while its string stays
        /// null.
        /// </summary>
        private double _NonLinearError = 0;

        public string NonLinearErrorString
        {
            get { return _NonLinearErrorString; }
            set { SetPropertyValue(ref _NonLinearErrorString, value); }
        }
        private string _NonLinearErrorString;

        #endregion


        #region 高度修正 Altitude Errors

        /// <summary>
        /// The setter does not format AltitudeCorrectionString, so the two are kept in step by
        /// their callers. In this class both are read only by DebuggerDisplay.
        /// </summary>
        public double AltitudeCorrection
        {
            get { return _AltitudeCorrection; }
            set { SetPropertyValue(ref _AltitudeCorrection, value); }
        }
        private double _AltitudeCorrection = double.NaN;

        public string AltitudeCorrectionString { get { return _AltitudeCorrectionString; } set { SetPropertyValue(ref _AltitudeCorrectionString, value); } }
        private string _AltitudeCorrectionString;

        #endregion




        #region 測試結果

        /// <summary>
        /// 此點的判定結果
        /// </summary>
        public bool IsPass
        {
            get
            {
                // Combines only the reading, hysteresis and tapped-change checks. Non-linearity
                // and the nullable per-direction flags do not count. For example, a passing
                // reading check with a failing hysteresis check gives false.
                if (IsReadingPass && IsHysteresisPass && IsTappedChangePass)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 此點示值誤差判定結果
        /// </summary>
        public bool IsReadingPass
        {
            // Any comparison with NaN is false, so a missing ReadingError or tolerance yields
            // false, not "unknown". For example, an error of -0.4 with a tolerance of 0.5 gives
            // 0.4 ≤ 0.5, so true.
            get { return Math.Abs(ReadingError) <= ToleranceOfReading; }
        }

        /// <summary>
        /// 此點回滯誤差判定結果
        /// </summary>
        public bool IsHysteresisPass
        {
            // No absolute value is taken here. With a tolerance of 0.5, -0.8 passes and 0.8 fails,
            // so the sign of the stored value matters.
            get { return HysteresisError <= ToleranceOfHysteresisError; }
        }

        /// <summary>
        /// 此點誤差變動判定結果
        /// </summary>
        public bool IsTappedChangePass
        {
            // Uses the absolute value. With a tolerance of 0.3, both 0.2 and -0.2 pass, and NaN on
            // either side fails.
            get { return Math.Abs(TappedChanges) <= ToleranceOfTappedChanges; }
        }

        /// <summary>
        /// 此點非直線性判定結果
        /// </summary>
        public bool IsNonLinearPass
        {
            // Compared as stored, like hysteresis. With the default error of 0 and a NaN
            // tolerance, the result is false.
            get { return NonLinearError <= ToleranceOfNonLinear; }
        }
        #endregion



        #region override 指派實際數值


        /// <summary>
        /// 化 字串 為 數值
        /// 先轉成string, 然後再format並傳回double
        /// </summary>
        public override void AssignmentData()
        {
            // Converts the eight reading strings back into doubles, first the references and then
            // the UUT readings. Corrections, errors and tolerances are left as they are. uutInfo
            // is only dereferenced when a UUT string parses, so empty UUT strings work even
            // without a PressureGaugeInfo.
            var uutInfo = TestData.UUTInfo as PressureGaugeInfo;
            // The variable is reused for every parse. TryParse overwrites it each time, and its
            // value is used only when that parse succeeds.
            double tempDouble = Double.NaN;
            // Double.TryParse uses the current culture. Null, "" or text such as "abc" fail and
            // give NaN, which clears the string to "" and drops the typed text. On success, the
            // rounded value goes through the setter, which rewrites the string from the rounded
            // number.
            if (Double.TryParse(AscRefValueString, out tempDouble))
                AscRefValue = DecimalDigitsRound.RoundDouble(tempDouble, TestData.ReferenceDecimalDigits);
            else
                AscRefValue = Double.NaN;

            if (Double.TryParse(AscNotTappedRefValueString, out tempDouble))
                AscNotTappedRefValue = DecimalDigitsRound.RoundDouble(tempDouble, TestData.ReferenceDecimalDigits);
            else
                AscNotTappedRefValue = Double.NaN;

            if (Double.TryParse(DescRefValueString, out tempDouble))
                DescRefValue = DecimalDigitsRound.RoundDouble(tempDouble, TestData.ReferenceDecimalDigits);
            else
                DescRefValue = Double.NaN;

            if (Double.TryParse(DescNotTappedRefValueString, out tempDouble))
                DescNotTappedRefValue = DecimalDigitsRound.RoundDouble(tempDouble, TestData.ReferenceDecimalDigits);
            else
                DescNotTappedRefValue = Double.NaN;

            // UUT readings are rounded by Resolution and EstimatedAccuracy both here, as a double,
            // and again in the setter, when it formats the string.
            if (Double.TryParse(AscNotTappedValueString, out tempDouble))
                AscNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(tempDouble, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
            else
                AscNotTappedValue = Double.NaN;

            if (Double.TryParse(DescNotTappedValueString, out tempDouble))
                DescNotTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(tempDouble, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
            else
                DescNotTappedValue = Double.NaN;

            if (Double.TryParse(AscTappedValueString, out tempDouble))
                AscTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(tempDouble, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
            else
                AscTappedValue = Double.NaN;

            if (Double.TryParse(DescTappedValueString, out tempDouble))
                DescTappedValue = DecimalDigitsRound.RoundDoubleDataByResolution(tempDouble, uutInfo.Resolution, uutInfo.EstimatedAccuracy);
            else
                DescTappedValue = Double.NaN;
        }


        // 先轉成string, 然後再format並傳回double
        // double to string
        public override void DataToBindingStrings()
        {
            // Each self-assignment reruns the setter purely to rebuild the string from the stored
            // double, for example after deserialization has left optional strings null or after
            // digit settings change. This works even for unchanged values because the setters
            // write the string before calling SetPropertyValue.
            AscRefValue = AscRefValue;
            DescRefValue = DescRefValue;
            AscNotTappedRefValue = AscNotTappedRefValue;
            DescNotTappedRefValue = DescNotTappedRefValue;

            // The UUT readings need TestData.UUTInfo to be a PressureGaugeInfo whenever a value is
            // not NaN, as in their setters.
            AscNotTappedValue = AscNotTappedValue;
            DescNotTappedValue = DescNotTappedValue;
            AscTappedValue = AscTappedValue;
            DescTappedValue = DescTappedValue;
        }

        #endregion


        #region I/F:檢視用

        /// <summary>
        /// Falls back to the tapped reference when no not-tapped reference was recorded. For
        /// example, NotTapped NaN with AscRefValue 10.0 returns 10.0, and a NotTapped value of 9.98
        /// returns 9.98.
        /// </summary>
        public double GetAscNotTappedRefValue()
        {
            // 非輕敲值可能為 Nan
            return Double.IsNaN(AscNotTappedRefValue) ? AscRefValue : AscNotTappedRefValue;
        }
        /// <summary>
        /// Returns NaN only when both Desc references are NaN, as happens after construction
        /// without descData.
        /// </summary>
        public double GetDescNotTappedRefValue()
        {
            return Double.IsNaN(DescNotTappedRefValue) ? DescRefValue : DescNotTappedRefValue;
        }

        #endregion


        /// <summary>
        /// Builds the multi-line text shown by the DebuggerDisplay attribute, where nq drops the
        /// surrounding quotes. "~s" labels the string twin, "~%" the percent value and "~%s" the
        /// percent string. CalibrationPoint is dereferenced, so a point without one throws here.
        /// </summary>
        private string DebuggerDisplay()
        {
            // The "~s" slot on this line holds CycleNumber rather than a string form of
            // CycleIndex.
            string str = String.Format("{0}: {1}, ~s: {2},", "CycleIndex", CycleIndex, CycleNumber) + Environment.NewLine;
            str += String.Format("{0}: {1}, ~s: {2},", "SetPoint", this.CalibrationPoint.SetPoint, CalibrationPoint.BindingSetPoint) + Environment.NewLine;

            str += String.Format("{0}: {1}, ~s: {2},", "AscRefValue", AscRefValue, AscRefValueString) + Environment.NewLine;
            str += String.Format("{0}: {1}, ~s: {2},", "DescRefValue", DescRefValue, DescRefValueString) + Environment.NewLine;
            str += String.Format("{0}: {1}, ~s: {2},", "AscNotTappedRefValue", AscNotTappedRefValue, AscNotTappedRefValueString) + Environment.NewLine;
            str += String.Format("{0}: {1}, ~s: {2},", "DescNotTappedRefValue", DescNotTappedRefValue, DescNotTappedRefValueString) + Environment.NewLine;

            str += String.Format("{0}: {1}, ~s: {2},", "AscNotTappedValue", AscNotTappedValue, AscNotTappedValueString) + Environment.NewLine;
            str += String.Format("{0}: {1}, ~s: {2},", "DescNotTappedValue", DescNotTappedValue, DescNotTappedValueString) + Environment.NewLine;
            str += String.Format("{0}: {1}, ~s: {2},", "AscTappedValue", AscTappedValue, AscTappedValueString) + Environment.NewLine;
            str += String.Format("{0}: {1}, ~s: {2},", "DescTappedValue", DescTappedValue, DescTappedValueString) + Environment.NewLine;

            // Only the combined ReadingError is listed. The per-direction tapped and not-tapped
            // errors and their pass flags are not included.
            str += String.Format("{0}: {1}, ~s: {2}, ~%: {3}, ~%s: {4}", "ReadingError", ReadingError, ReadingErrorString, ReadingErrorPercent, ReadingErrorPercentString) + Environment.NewLine;

            str += String.Format("{0}: {1}, ~s: {2}, ~%: {3}, ~%s: {4}", "TappedChanges", TappedChanges, TappedChangesString, TappedChangesPercent, TappedChangesPercentString) + Environment.NewLine;
            str += String.Format("{0}: {1}, ~s: {2}, ~%: {3}, ~%s: {4}", "HysteresisError", HysteresisError, HysteresisErrorString, HysteresisErrorPercent, HysteresisErrorPercentString) + Environment.NewLine;
            str += String.Format("{0}: {1}, ~s: {2}", "AltitudeCorrection", AltitudeCorrection, AltitudeCorrectionString) + Environment.NewLine;

            // Every line, including the last, ends with Environment.NewLine. NonLinearError and
            // the correction values are not part of this text.
            return str;
        }


    }
}
