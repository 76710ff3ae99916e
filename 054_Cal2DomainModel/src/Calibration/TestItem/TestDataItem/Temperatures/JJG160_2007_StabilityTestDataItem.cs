/*
 * Records and evaluates a stability test of an SPRTInfo unit under test from triple-point and
 * reference-temperature resistances measured after 4 h and after 100 h. Callers fill the four
 * resistances, can check IsValidData, and then call Calculate. Calculate turns the resistances
 * into resistance ratios and temperatures and compares both drifts, in mK, with the tolerance
 * ranges supplied by UUTInfo. Setting the errors also updates their rounded strings, and setting
 * IsPassed also updates TestItemStatus. Initialize syncs the check flag and status from a
 * calibration item.
 */
using System;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Util;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// Mutable generic pair whose key and value come from the constructor and can be replaced
    /// through the setters.
    /// </summary>
    [Serializable]
    public class PairOfKeyValue<TKey, TValue>
    {
        public PairOfKeyValue(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }
        public TKey Key { get; set; }
        public TValue Value { get; set; }
    }
    [Serializable]
    public class JJG160_2007_StabilityTestDataItem : TestResultItemBase
    {
        /// <summary>
        /// The cast with as leaves UUTInfo null when uutinfo is not an SPRTInfo, and Calculate then
        /// fails on it; uutinfo itself must be non-null because its ServiceCondition is read.
        /// </summary>
        public JJG160_2007_StabilityTestDataItem(string code, UUTBaseInfo uutinfo, int digits)
            : base(code)
        {
            UUTInfo = uutinfo as SPRTInfo;
            Digits = digits;
            // The item starts checked only for a first calibration.
            IsCheck = uutinfo.ServiceCondition == ServiceConditionType.FirstCalibration;
        }
        /// <summary>
        /// Digits is not set here, so it stays 0 and the error strings are rounded to 0 decimal
        /// places.
        /// </summary>
        public JJG160_2007_StabilityTestDataItem(string code, UUTBaseInfo uutinfo):base(code)
        {
            UUTInfo = uutinfo as SPRTInfo;
            IsCheck = uutinfo.ServiceCondition == ServiceConditionType.FirstCalibration;
        }

        /// <summary>
        /// Number of decimal places used when RtpError and RError are turned into their strings.
        /// </summary>
        int _Digits;
        public int Digits
        {
            get { return _Digits; }
            set { SetPropertyValue(ref _Digits, value, () => Digits); }
        }

        SPRTInfo _UUTInfo;
        public SPRTInfo UUTInfo
        {
            get { return _UUTInfo; }
            set { SetPropertyValue(ref _UUTInfo, value, () => UUTInfo); }
        }

        double? _RtpAfter4h;
        /// <summary>
        /// 持续4小时后的三相点电阻，单位为Ω
        /// </summary>
        public double? RtpAfter4h
        {
            get { return _RtpAfter4h; }
            set { SetPropertyValue(ref _RtpAfter4h, value, () => RtpAfter4h); }
        }

        double? _RAfter4h;
        /// <summary>
        /// 持续4小时后的参考温度电阻，单位为Ω
        /// </summary>
        public double? RAfter4h
        {
            get { return _RAfter4h; }
            set { SetPropertyValue(ref _RAfter4h, value, () => RAfter4h); }
        }

        /// <summary>
        /// Ratio RAfter4h / RtpAfter4h, written by Calculate; for example, 25.5 / 25.0 = 1.02.
        /// </summary>
        double? _WAfter4h;
        public double? WAfter4h
        {
            get { return _WAfter4h; }
            set
            {
                SetPropertyValue(ref _WAfter4h, value, () => WAfter4h);
            }
        }

        double? _RtpAfter100h;
        /// <summary>
        /// 持续100小时后的三相点电阻，单位为Ω
        /// </summary>
        public double? RtpAfter100h
        {
            get { return _RtpAfter100h; }
            set { SetPropertyValue(ref _RtpAfter100h, value, () => RtpAfter100h); }
        }

        double? _RAfter100h;
        /// <summary>
        /// 持续100小时后的参考温度电阻，单位为Ω
        /// </summary>
        public double? RAfter100h
        {
            get { return _RAfter100h; }
            set { SetPropertyValue(ref _RAfter100h, value, () => RAfter100h); }
        }

        double? _WAfter100h;
        public double? WAfter100h
        {
            get { return _WAfter100h; }
            set
            {
                SetPropertyValue(ref _WAfter100h, value, () => WAfter100h);
            }
        }

        /// <summary>
        /// Calculate reads all four resistances with .Value, so it throws unless this returns true.
        /// </summary>
        public bool IsValidData()
        {
            if (RAfter4h == null || RAfter100h == null || RtpAfter4h == null || RtpAfter100h == null) return false;
           
            return true;
        }

        /// <summary>
        /// Defaults to true; the setter keeps TestItemStatus in step with this flag.
        /// </summary>
        bool _IsPassed = true;
        /// <summary>
        /// 是否通过
        /// </summary>
        public bool IsPassed
        {
            get { return _IsPassed; }
            set
            {
                SetPropertyValue(ref _IsPassed, value, () => IsPassed);
                if (value) TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                else TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }
        double? _RtpError;
        public double? RtpError
        {
            get { return _RtpError; }
            set
            {
                SetPropertyValue(ref _RtpError, value, () => RtpError);
                // A null error clears the string; otherwise the string is rounded to Digits, so
                // Digits must be set before the error.
                if (value == null) RtpErrorString = "";
                else RtpErrorString = DecimalDigitsRound.Round(value.Value, Digits);
            }
        }

        string _RtpErrorString;
        public string RtpErrorString
        {
            get { return _RtpErrorString; }
            set { SetPropertyValue(ref _RtpErrorString, value, () => RtpErrorString); }
        }
        double? _RError;
        public double? RError
        {
            get { return _RError; }
            set
            {
                SetPropertyValue(ref _RError, value, () => RError);
                if (value == null) RErrorString = "";
                else RErrorString = DecimalDigitsRound.Round(value.Value, Digits);
            }
        }

        string _RErrorString;
        public string RErrorString
        {
            get { return _RErrorString; }
            set { SetPropertyValue(ref _RErrorString, value, () => RErrorString); }
        }


        /// <summary>
        /// The tolerance ranges come from UUTInfo, so UUTInfo must be non-null and all four
        /// resistances present.
        /// </summary>
        public void Calculate()
        {
            TemperatureRange range1 = new TemperatureRange();
            TemperatureRange range2 = new TemperatureRange();
            // The out values replace the instances created above; range1 is later used for the
            // triple-point drift and range2 for the reference-temperature drift, so their order
            // matters.
            UUTInfo.GetToleranceOfStability(out range1, out range2);
            //4小时的电阻比
            WAfter4h = RAfter4h.Value / RtpAfter4h.Value;

            //100小时后的电阻比
            WAfter100h = RAfter100h.Value / RtpAfter100h.Value;
            //4小时后的温度
            double T4h = SPRTConverterV3.EToT_Hr(WAfter4h.Value);
            //100小时后的温度
            double T100h = SPRTConverterV3.EToT_Hr(WAfter100h.Value);

            //4小时和100小时的温度差值
            RError = Math.Abs(T4h - T100h) * 1000;//mK

            // Contains_Span returns a nullable result, and .Value throws if it is null.
            bool b1 = range2.Contains_Span(new Temperature(RError.Value, UUTInfo.MeasureRange.Unit)).Value;

            //三相点的中间电阻值
            double rtp = RtpAfter4h.Value / ((RtpAfter4h.Value + RtpAfter100h.Value) / 2);
            // Each triple-point resistance is divided by the mean of the two, so the ratios sit on
            // either side of 1. For example, with 25.0000 and 25.0010 the mean is 25.0005, which
            // gives about 0.99998 and 1.00002.
            double rrtp = RtpAfter100h.Value / ((RtpAfter4h.Value + RtpAfter100h.Value) / 2);

            //4小时后的温度
            double T_rtp = SPRTConverterV3.EToT_Hr(rtp);
            //100小时后的温度
            double T_rrtp = SPRTConverterV3.EToT_Hr(rrtp);

            //4小时和100小时的三相点的温度差值
            RtpError = Math.Abs(T_rtp - T_rrtp) * 1000;//mK

            // The drift is wrapped in the measure-range unit of the unit under test before the
            // range test.
            bool b2 = range1.Contains_Span(new Temperature(RtpError.Value, UUTInfo.MeasureRange.Unit)).Value;

            // Passing needs both drifts within tolerance; the IsPassed setter also writes
            // TestItemStatus.
            IsPassed = b2 && b1;
        }

        public override void Initialize(CalibrationItem calibrationItem)
        {
            // A null item leaves the state untouched and skips base initialization.
            if (calibrationItem == null) return;
            base.Initialize(calibrationItem);
            // Base initialization runs first, so the status set here overrides it.
            if (calibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsCheck = true;
                // An item in calibration that has no verdict yet is marked passed; an existing
                // Pass or UnPass is kept.
                if (!(TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemStatus == CalibrationRecordTestItemStatus.UnPass))
                {
                    IsPassed = true;
                    TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsCheck = false;
                // Outside calibration, the status is copied from the selected status ID and the
                // note is cleared.
                TestItemStatus = CalibrationRecordTestItemStatus.Parse(calibrationItem.SelectedStatus.StatusID);
                Note = string.Empty;
            }
        }
    }
}
