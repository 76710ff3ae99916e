/*
 * Holds one SPRT calibration point's readings and turns them into results. The constructor sizes
 * the per-cycle electrical, corrected and Rtp lists to the profile's cycle count. AssignmentData
 * parses the entered strings into values, and ValidData checks them. Calculate then derives R,
 * Rtp, W, the self-heating effect and the volatility, and fills the corrected per-cycle values in
 * UUTData along the way. CalculateRtp2 can settle Rtp2 beforehand, and CalculateIndicatorError
 * reads UUTData and RealTemperature, which Calculate fills. Numeric result setters keep a rounded
 * display string beside each value, with digits taken from the TemperatureTestData held in
 * TestData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Collections.ObjectModel;
using Cal2.Util;
using Cal2.MetrologyBase;
using Selbera.Domain.Thermology;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Electricity;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.Temperatures;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// Serializable, so every field not marked NonSerialized is kept with the object, including the
    /// per-cycle lists, the tolerance objects and the results that later calculation calls read
    /// back.
    /// </summary>
    [Serializable]
    public class SPRTSetPointDataBase : TemperatureIndicatorSetPointDataBase
    {
        /// <summary>
        /// Per-cycle readings after the hydrostatic and correction-value adjustment. Calculate
        /// writes entry i from UUTElectricityData entry i, so both lists must stay the same length.
        /// </summary>
        public ObservableCollection<SetPointDataValue> UUTData
        {
            get { return _UUTData; }
            set { SetPropertyValue(ref _UUTData, value, "UUTData"); }
        }
        private ObservableCollection<SetPointDataValue> _UUTData;

        /// <summary>
        /// 被檢溫度量測資料
        /// </summary>
        public ObservableCollection<SetPointDataValue> UUTTemperatureData
        {
            get
            {
                // Built on first read with one empty entry per cycle, so CalculateIndicatorError
                // can index it without a setup call. A value assigned through the setter replaces
                // it, and assigning null makes the next read rebuild it.
                if (_UUTTemperatureData == null)
                {
                    _UUTTemperatureData = new ObservableCollection<SetPointDataValue>();
                    for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
                        _UUTTemperatureData.Add(new SetPointDataValue());
                }

                return _UUTTemperatureData;
            }
            set { SetPropertyValue(ref _UUTTemperatureData, value, "UUTTemperatureData"); }
        }
        private ObservableCollection<SetPointDataValue> _UUTTemperatureData;

        /// <summary>
        /// 被檢溫度量測資料平均
        /// </summary>
        public double UUTTemperatureAverage
        {
            get { return _UUTTemperatureAverage; }
            set
            {
                // The display string is set before the value, rounded to UUTDecimalDigits_T.
                // TestData must be a TemperatureTestData, or the cast yields null and this line
                // throws.
                UUTTemperatureAverageString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                SetPropertyValue(ref _UUTTemperatureAverage, value, "UUTTemperatureAverage");
            }
        }
        private double _UUTTemperatureAverage;

        /// <summary>
        /// 被檢器量測資料
        /// </summary>
        public ObservableCollection<SetPointDataValue> UUTElectricityData
        {
            // Raw per-cycle electrical readings. AssignmentData fills their Value from
            // BindingString, and every calculation in this class starts from them.
            get { return _UUTElectricityData; }
            set { SetPropertyValue(ref _UUTElectricityData, value, "UUTElectricityData"); }
        }
        private ObservableCollection<SetPointDataValue> _UUTElectricityData;

        /// <summary>
        /// Rtp實際量測資料
        /// </summary>
        public ObservableCollection<SetPointDataValue> RtpData
        {
            // Per-cycle Rtp readings. CalculateRtp2 averages them into Rtp2 only when all of them
            // are numbers, and ValidData checks them for NaN.
            get { return _RtpData; }
            set { SetPropertyValue(ref _RtpData, value, "RtpData"); }
        }
        private ObservableCollection<SetPointDataValue> _RtpData;

        /// <summary>
        /// 被檢器量測資料平均
        /// </summary>
        public double UUTElectricityAverage
        {
            get { return _UUTElectricityAverage; }
            set { SetPropertyValue(ref _UUTElectricityAverage, value, "UUTElectricityAverage"); }
        }
        private double _UUTElectricityAverage;

        /// <summary>
        /// Resistance ratio R / Rtp, computed in Calculate. Its display string uses the digit count
        /// the SPRT info gives for the set point, not WDigits.
        /// </summary>
        public double W
        {
            get { return _W; }
            set { SetPropertyValue(ref _W, value, "W"); }
        }
        private double _W;

        /// <summary>
        /// Corrected resistance at this point. Calculate or CalculateRtp2 derives it from the
        /// electrical average, the hydrostatic terms and EUUTCorrectionValue.
        /// </summary>
        public double R
        {
            get { return _R; }
            set { SetPropertyValue(ref _R, value, "R"); }
        }
        private double _R;

        /// <summary>
        /// Rtp近似值
        /// </summary>
        public double Rtp1
        {
            get { return _Rtp1; }
            set { SetPropertyValue(ref _Rtp1, value, "Rtp1"); }
        }
        private double _Rtp1;

        /// <summary>
        /// 實際Rtp值
        /// </summary>
        public double? Rtp2
        {
            get { return _Rtp2; }
            set
            {
                // Null and NaN both blank the string. Any other value is rounded to
                // UUTDecimalDigits, which again needs TestData to be a TemperatureTestData.
                SetPropertyValue(ref _Rtp2, value, "Rtp2");
                if (!value.HasValue || double.IsNaN(value.Value))
                    Rtp2String = "";
                else
                    Rtp2String = DecimalDigitsRound.Round((double)value, (TestData as TemperatureTestData).UUTDecimalDigits);

            }
        }
        private double? _Rtp2;

        public string Rtp2String
        {
            get { return _Rtp2String; }
            set { SetPropertyValue(ref _Rtp2String, value, "Rtp2String"); }
        }
        private string _Rtp2String;

        /// <summary>
        /// 實測值
        /// </summary>
        public double? Rtp
        {
            get { return _Rtp; }
            set
            {
                // Rtp is the divisor for W, for the self-heating effect and for the volatility in
                // Calculate. A null or NaN value only blanks RtpString here.
                SetPropertyValue(ref _Rtp, value, "Rtp");
                if (!value.HasValue || double.IsNaN(value.Value))
                {
                    RtpString = "";
                }
                else
                    RtpString = DecimalDigitsRound.Round((double)value, (TestData as TemperatureTestData).UUTDecimalDigits);
            }
        }
        private double? _Rtp;

        /// <summary>
        /// Left out of serialization, so after deserialization it stays null until Rtp is assigned
        /// again.
        /// </summary>
        [NonSerialized]
        private string _RtpString;

        /// <summary>
        /// RtpString
        /// </summary>
        public string RtpString
        {
            get { return _RtpString; }
            set { SetPropertyValue(ref _RtpString, value, "RtpString"); }
        }

        /// <summary>
        /// 最大穩定度不確定度
        /// </summary>
        public double MaxVolatility
        {
            get { return _MaxVolatility; }
            set
            {
                // NaN gives an empty string. Other values are rounded to UUTDecimalDigits_T.
                SetPropertyValue(ref _MaxVolatility, value, "MaxVolatility");
                if (double.IsNaN(value))
                    MaxVolatilityString = "";
                else
                    MaxVolatilityString = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
            }
        }
        private double _MaxVolatility;

        /// <summary>
        /// 電流1mA時之自熱影響
        /// </summary>
        public double? SelfHeatingEffectUnder1mA
        {
            get { return _SelfHeatingEffectUnder1mA; }
            set
            {
                // The 1 mA and 2 mA readings feed deltaE in Calculate. While either is null,
                // ValidData fails when IsNeedToCalSelfHeatingEffect is set; otherwise Calculate
                // treats self-heating as passed.
                SetPropertyValue(ref _SelfHeatingEffectUnder1mA, value, "SelfHeatingEffectUnder1mA");
                if (!value.HasValue || double.IsNaN(value.Value))
                    SelfHeatingEffectUnder1mAString = "";
                else
                    SelfHeatingEffectUnder1mAString = DecimalDigitsRound.Round((double)value, (TestData as TemperatureTestData).UUTDecimalDigits);
            }
        }
        private double? _SelfHeatingEffectUnder1mA;

        /// <summary>
        /// 電流1mA時之自熱影響SringValue
        /// </summary>
        public string SelfHeatingEffectUnder1mAString
        {
            get { return _SelfHeatingEffectUnder1mAString; }
            set { SetPropertyValue(ref _SelfHeatingEffectUnder1mAString, value, "SelfHeatingEffectUnder1mAString"); }
        }
        private string _SelfHeatingEffectUnder1mAString;

        /// <summary>
        /// 電流2mA時之自熱影響
        /// </summary>
        public double? SelfHeatingEffectUnder2mA
        {
            get { return _SelfHeatingEffectUnder2mA; }
            set
            {
                SetPropertyValue(ref _SelfHeatingEffectUnder2mA, value, "SelfHeatingEffectUnder2mA");
                if (!value.HasValue || double.IsNaN(value.Value))
                    SelfHeatingEffectUnder2mAString = "";
                else
                    SelfHeatingEffectUnder2mAString = DecimalDigitsRound.Round((double)value, (TestData as TemperatureTestData).UUTDecimalDigits);
            }
        }
        private double? _SelfHeatingEffectUnder2mA;

        /// <summary>
        /// 電流2mA時之自熱影響SringValue
        /// </summary>
        public string SelfHeatingEffectUnder2mAString
        {
            get { return _SelfHeatingEffectUnder2mAString; }
            set { SetPropertyValue(ref _SelfHeatingEffectUnder2mAString, value, "SelfHeatingEffectUnder2mAString"); }
        }
        private string _SelfHeatingEffectUnder2mAString;

        /// <summary>
        /// 溫度差
        /// </summary>
        public double Delta_t
        {
            get { return _Delta_t; }
            set
            {
                // NaN blanks DeltaString_t, and other values are rounded to UUTDecimalDigits_T
                // before the value itself is stored. CalculateIndicatorError sets it to the
                // converted UUT average minus RealTemperature.
                if (double.IsNaN(value))
                    DeltaString_t = "";
                else
                    DeltaString_t = DecimalDigitsRound.Round(value, (TestData as TemperatureTestData).UUTDecimalDigits_T);

                SetPropertyValue(ref _Delta_t, value, "Delta_t");
            }
        }
        private double _Delta_t;

        public string DeltaString_t
        {
            get { return _DeltaString_t; }
            set { SetPropertyValue(ref _DeltaString_t, value, "DeltaString_t"); }
        }
        private string _DeltaString_t;

        /// <summary>
        /// 被檢溫度平均
        /// </summary>
        public string UUTTemperatureAverageString
        {
            get { return _UUTTemperatureAverageString; }
            set { SetPropertyValue(ref _UUTTemperatureAverageString, value, "UUTTemperatureAverageString"); }
        }
        private string _UUTTemperatureAverageString;

        public string UUTAverageString
        {
            get { return _UUTAverageString; }
            set { SetPropertyValue(ref _UUTAverageString, value, "UUTAverageString"); }
        }
        private string _UUTAverageString;

        public string WString
        {
            get { return _WString; }
            set { SetPropertyValue(ref _WString, value, "WString"); }
        }
        private string _WString;

        /// <summary>
        /// 最大穩定度不確定度字串
        /// </summary>
        public string MaxVolatilityString
        {
            get { return _MaxVolatilityString; }
            set { SetPropertyValue(ref _MaxVolatilityString, value, "MaxVolatilityString"); }
        }
        private string _MaxVolatilityString;

        /// <summary>
        /// Filled by CalculateIndicatorError from the default volatility range. ClearResultData
        /// empties it together with the two tolerances below.
        /// </summary>
        public ToleranceValue ToleranceValue
        {
            get { return _ToleranceValue; }
            set { SetPropertyValue(ref _ToleranceValue, value, "ToleranceValue"); }
        }
        private ToleranceValue _ToleranceValue = new ToleranceValue();

        public ToleranceValue ToleranceValueOfSelfHeatingEffect
        {
            get { return _ToleranceValueOfSelfHeatingEffect; }
            set { SetPropertyValue(ref _ToleranceValueOfSelfHeatingEffect, value, "ToleranceValueOfSelfHeatingEffect"); }
        }
        private ToleranceValue _ToleranceValueOfSelfHeatingEffect = new ToleranceValue();

        public ToleranceValue ToleranceValueOfVolatility
        {
            get { return _ToleranceValueOfVolatility; }
            set { SetPropertyValue(ref _ToleranceValueOfVolatility, value, "ToleranceValueOfVolatility"); }
        }
        private ToleranceValue _ToleranceValueOfVolatility = new ToleranceValue();

        /// <summary>
        /// Additive correction included in R and in every UUTData entry. ClearResultData resets it
        /// to 0 and the ID to empty, and GetECorrectionIDList reports the ID only when it is
        /// non-empty.
        /// </summary>
        public double EUUTCorrectionValue
        {
            get { return _EUUTCorrectionValue; }
            set { SetPropertyValue(ref _EUUTCorrectionValue, value, () => EUUTCorrectionValue); }
        }
        private double _EUUTCorrectionValue;
        public string EUUTValueCorrectionID
        {
            get { return _EUUTValueCorrectionID; }
            set { SetPropertyValue(ref _EUUTValueCorrectionID, value, () => EUUTValueCorrectionID); }
        }
        private string _EUUTValueCorrectionID;

        /// <summary>
        /// RtpDigits, WDigits and ParameterDigits are set only by SetUUTDataDecimalDigits from the
        /// calibration level. For any other level they keep their previous values, which are 0 on a
        /// new object.
        /// </summary>
        public int RtpDigits
        {
            get;
            set;
        }

        public int WDigits
        {
            get;
            set;
        }

        public int ParameterDigits
        {
            get;
            set;
        }

        /// <summary>
        /// The value is supplied from outside, while Calculate overwrites the parameter from the
        /// SPRT info for the set point. Their product scales the electrical average at the 0.01 set
        /// point and Rtp elsewhere. CalculateRtp2 uses whatever parameter the last Calculate left.
        /// </summary>
        public double HydrostaticCorrectionValue
        {
            get { return _HydrostaticCorrectionValue; }
            set { SetPropertyValue(ref _HydrostaticCorrectionValue, value, "HydrostaticCorrectionValue"); }
        }
        private double _HydrostaticCorrectionValue;

        public double HydrostaticCorrectionParameter
        {
            get { return _HydrostaticCorrectionParameter; }
            set { SetPropertyValue(ref _HydrostaticCorrectionParameter, value, "HydrostaticCorrectionParameter"); }
        }
        private double _HydrostaticCorrectionParameter;

        /// <summary>
        /// 自熱影響評估結果是否有通過
        /// </summary>
        public bool IsSelfHeatingEffectPassed
        {
            get { return _IsSelfHeatingEffectPassed; }
            set { SetPropertyValue(ref _IsSelfHeatingEffectPassed, value, "IsSelfHeatingEffectPassed"); }
        }
        private bool _IsSelfHeatingEffectPassed;

        /// <summary>
        /// 自熱影響
        /// </summary>
        public double? SelfHeatingEffect
        {
            get { return _SelfHeatingEffect; }
            set
            {
                // Only null blanks the string; NaN is passed to Round unchanged. Calculate sets
                // this value in the units that are compared as mK.
                SetPropertyValue(ref _SelfHeatingEffect, value, () => SelfHeatingEffect);
                if (!value.HasValue)
                    SelfHeatingEffectString = "";
                else
                    SelfHeatingEffectString = DecimalDigitsRound.Round((double)value, (TestData as TemperatureTestData).UUTDecimalDigits_T);
            }
        }
        private double? _SelfHeatingEffect;

        /// <summary>
        /// 自熱影響工程字串
        /// </summary>
        public string SelfHeatingEffectString
        {
            get { return _SelfHeatingEffectString; }
            set { SetPropertyValue(ref _SelfHeatingEffectString, value, () => SelfHeatingEffectString); }
        }
        private string _SelfHeatingEffectString;

        /// <summary>
        /// 穩定度是否有通過
        /// </summary>
        public bool? IsVolatilityPassed
        {
            // Stays null until Calculate decides it, and keeps its old value when no volatility
            // range exists.
            get { return _IsVolatilityPassed; }
            set { SetPropertyValue(ref _IsVolatilityPassed, value, () => IsVolatilityPassed); }
        }
        private bool? _IsVolatilityPassed;

        /// <summary>
        /// When this is set and the UUT uses the default configuration, CalculateIndicatorError
        /// takes its converter to turn UUTData into temperatures.
        /// </summary>
        public SPRTTechnicalIndicator TechnicalIndicator
        {
            get { return _TechnicalIndicator; }
            set { SetPropertyValue(ref _TechnicalIndicator, value, () => TechnicalIndicator); }
        }
        private SPRTTechnicalIndicator _TechnicalIndicator;

        /// <summary>
        /// 是否需要計算自熱影響度
        /// </summary>
        public bool IsNeedToCalSelfHeatingEffect
        {
            get { return _IsNeedToCalSelfHeatingEffect; }
            set { SetPropertyValue(ref _IsNeedToCalSelfHeatingEffect, value, "IsNeedToCalSelfHeatingEffect"); }
        }
        /// <summary>
        /// Starts true, so ValidData requires both self-heating readings unless a caller turns it
        /// off.
        /// </summary>
        private bool _IsNeedToCalSelfHeatingEffect = true;

        /// <summary>
        /// ctor
        /// </summary>
        public SPRTSetPointDataBase(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, SetPointDataTripType tripType)
            : base(point, testData, tripType)
        {
            // All three lists get one entry per cycle up front, because Calculate and ValidData
            // walk them by index and assume they have matching lengths.
            UUTElectricityData = new ObservableCollection<SetPointDataValue>();
            UUTData = new ObservableCollection<SetPointDataValue>();
            RtpData = new ObservableCollection<SetPointDataValue>();
            for (int i = 0; i < CalibrationItemProfile.Cycles; i++)
            {
                UUTElectricityData.Add(new SetPointDataValue());
                UUTData.Add(new SetPointDataValue());
                RtpData.Add(new SetPointDataValue());
            }
        }

        /// <summary>
        /// 檢查點資料是否合理
        /// </summary>
        /// <returns>是為True<br/>否為False</returns>
        public override bool ValidData()
        {
            // The base check applies only when the point has a reference. A no-reference point
            // skips it and is judged on its own readings.
            if ((CalibrationPoint as GeneralTemperatureTaskCalPointInfo).IsNoReference == false && !base.ValidData())
                return false;

            var valueList = new List<double>();
            foreach (var data in UUTElectricityData)
            {
                valueList.Add(data.Value);    // 不能存取modifiled closure
            }

            var uutInfo = TestData.UUTInfo as SPRTInfo;

            // With self-heating required, a missing 1 mA or 2 mA reading alone makes the data
            // invalid.
            if (IsNeedToCalSelfHeatingEffect)
            {
                if (SelfHeatingEffectUnder1mA == null || SelfHeatingEffectUnder2mA == null)
                    return false;
            }

            // All four conditions must hold to fail here: no Rtp, no Rtp2, at least one NaN in
            // RtpData, and a set point other than 0.01. Having either Rtp value, a fully numeric
            // RtpData, or the 0.01 point, where Rtp is derived from R, passes this check.
            if (Rtp == null && RtpData.Any(t => double.IsNaN(t.Value)) && Rtp2 == null && CalibrationPoint.SetPoint != 0.01)
            {
                return false;
            }

            // Any NaN among the electrical readings, as AssignmentData leaves for unparsable
            // input, makes the point invalid.
            return !PressureDataCalculator.ContainNaN(valueList);
        }

        public override void AssignmentData()
        {
            // Each BindingString is parsed with the current culture's number format. Text that
            // does not parse becomes NaN, which ValidData and CalculateRtp2 then treat as a
            // missing reading.
            base.AssignmentData();
            double v = double.NaN;
            if (UUTElectricityData != null)
            {
                foreach (var data in UUTElectricityData)
                {
                    if (double.TryParse(data.BindingString, out v))
                        data.Value = v;
                    else
                        data.Value = double.NaN;
                }
            }
        }

        /// <summary>
        /// 清除檢查點量測資料
        /// </summary>
        public override void ClearTestData()
        {
            base.ClearTestData();
            // Clears the electrical and corrected lists, then the results. RtpData and
            // UUTTemperatureData keep their entries.
            SetPointDataValue.ClearSetPointDataValue(UUTElectricityData);
            SetPointDataValue.ClearSetPointDataValue(UUTData);
            ClearResultData();
        }

        /// <summary>
        /// 清除檢查點結果資料
        /// </summary>
        public override void ClearResultData()
        {
            base.ClearResultData();
            // Only these results and the tolerance objects are reset. Rtp, Rtp2, R, W and the
            // self-heating and volatility values keep their last values.
            RealTemperatureDeviation = UUTElectricityAverage = double.NaN;
            EUUTCorrectionValue = 0.0;
            EUUTValueCorrectionID = string.Empty;

            ToleranceValue.ClearValue();
            ToleranceValueOfVolatility.ClearValue();
            ToleranceValueOfSelfHeatingEffect.ClearValue();
        }

        /// <summary>
        /// 取得檢查點校正值ID列表
        /// </summary>
        /// <returns>檢查點校正值ID列表</returns>
        public override List<string> GetECorrectionIDList()
        {
            // Adds this point's UUT correction ID to the list the base class builds, skipping null
            // or empty IDs.
            var idList = base.GetECorrectionIDList();

            if (!string.IsNullOrEmpty(EUUTValueCorrectionID))
                idList.Add(EUUTValueCorrectionID);

            return idList;
        }

        public override void SetUUTDataDecimalDigits()
        {
            // Without TestData nothing changes. Both UUT lists take UUTDecimalDigits, and then the
            // calibration level picks the Rtp, W and parameter digit counts; for example, ClassOne
            // gives 4, 6 and 7.
            if (TestData == null) return;
            if (UUTElectricityData != null && UUTElectricityData.Count > 0)
            {
                foreach (SetPointDataValue vlue in UUTElectricityData)
                {
                    vlue.DecimalDigits = TestData.UUTDecimalDigits;
                }
            }

            if (UUTData != null && UUTData.Count > 0)
            {
                foreach (SetPointDataValue vlue in UUTData)
                {
                    vlue.DecimalDigits = TestData.UUTDecimalDigits;
                }
            }

            var uutInfo = TestData.UUTInfo as SPRTInfo;
            // A missing SPRT info or level, or a level other than the three listed, leaves the
            // three counts untouched.
            if (uutInfo != null && uutInfo.Accuracy.Level != null)
            {
                if (uutInfo.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
                {
                    RtpDigits = 5;
                    WDigits = 7;
                    ParameterDigits = 8;
                }
                else if (uutInfo.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
                {
                    RtpDigits = 4;
                    WDigits = 6;
                    ParameterDigits = 7;
                }
                else if (uutInfo.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
                {
                    RtpDigits = 4;
                    WDigits = 5;
                    ParameterDigits = 6;
                }
            }
        }

        /// <summary>
        /// 計算檢查點的量測資料平均
        /// </summary>
        public override void CalculateAverage()
        {
            // Averages the electrical readings rounded to UUTDecimalDigits. NaN readings are not
            // filtered here, and Calculate calls this only after ValidData has passed the data.
            base.CalculateAverage();

            if (UUTElectricityData != null && UUTElectricityData.Count > 0)
            {
                this.UUTElectricityAverage = CalculatorWithDigitsRound.AverageWithDigitsRound(UUTElectricityData.Select(t => t.Value), (TestData as TemperatureTestData).UUTDecimalDigits);
            }
        }

        /// <summary>
        /// 計算檢查點的Rtp
        /// </summary>
        public void CalculateRtp2()
        {
            // 判斷是否需要計算Rtp2
            if (UUTElectricityData == null || UUTElectricityData.Any(t => double.IsNaN(t.Value)))
                return;

            // 計算被檢器平均值
            if (UUTElectricityData != null && UUTElectricityData.Count > 0)
            {
                // Reached only when every electrical reading is a number. The average is
                // recomputed here so that Rtp2 can be settled before Calculate runs.
                this.UUTElectricityAverage = CalculatorWithDigitsRound.AverageWithDigitsRound(UUTElectricityData.Select(t => t.Value), (TestData as TemperatureTestData).UUTDecimalDigits);
            }

            // At the 0.01 set point, R = average × (1 + parameter × value) + correction, and that
            // R becomes both Rtp and Rtp2. For example, an average of 25.0, a parameter × value of
            // 0.0002 and a correction of 0 give R = 25.005.
            if (CalibrationPoint.SetPoint == 0.01)
            {
                R = UUTElectricityAverage * (1 + HydrostaticCorrectionParameter * HydrostaticCorrectionValue) + EUUTCorrectionValue;
                double? _rtp2 = R;
                Rtp = _rtp2;
                Rtp2 = _rtp2;
            }
            else
            {
                // At other set points an existing Rtp2 is kept. Otherwise Rtp2 becomes the plain
                // average of RtpData, but only when that list is non-empty and fully numeric; the
                // Count check is needed because All is true for an empty list.
                if (Rtp2 == null)
                {
                    if (RtpData != null && RtpData.All(t => !double.IsNaN(t.Value)) && RtpData.Count > 0)
                        Rtp2 = RtpData.Select(t => t.Value).Average();
                }
            }

        }

        /// <summary>
        /// 計算檢查點量測值
        /// </summary>
        /// <returns>是否計算成功</returns>
        public override bool Calculate()
        {
            // The hydrostatic parameter is fetched before validation because the early-exit path
            // below already uses it.
            var uutInfo = TestData.UUTInfo as SPRTInfo;
            var point = CalibrationPoint as GeneralTemperatureTaskCalPointInfo;
            var calSetPoint = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));

            HydrostaticCorrectionParameter = uutInfo.GetHydrostaticCorrectionParameter(calSetPoint);

            if (!ValidData())
            {
                // When the data is invalid but Rtp is known, the numeric readings still get their
                // corrected values in UUTData. NaN readings leave their entries untouched, and the
                // method reports failure.
                if (Rtp != null)
                {
                    for (int i = 0; i < UUTElectricityData.Count; i++)
                    {
                        if (!double.IsNaN(UUTElectricityData[i].Value))
                            UUTData[i].Value = UUTElectricityData[i].Value + Rtp.Value * HydrostaticCorrectionParameter * HydrostaticCorrectionValue + EUUTCorrectionValue;
                    }
                }
                return false;
            }

            // Reference data is processed when both reference sets exist, and then the averages
            // are computed; the reference branch below may call CalculateRefData again.
            if (RefData1 != null && RefData2 != null)
                CalculateRefData();

            CalculateAverage();

            #region 計算真值（實測溫度值）

            if (point.IsNoReference)
            {
                // RealTemperature falls back to the set point value when it has not been computed.
                if (double.IsNaN(RealTemperature))
                    RealTemperature = calSetPoint.Value;

                // Without a reference, the 0.01 point takes Rtp straight from R, whereas the
                // reference branch divides by Wr. Expanding R gives average + average × parameter
                // × value + correction, the same shape as other set points with the average in
                // place of Rtp.
                if (point.SetPoint == 0.01)
                {
                    R = UUTElectricityAverage * (1 + HydrostaticCorrectionParameter * HydrostaticCorrectionValue) + EUUTCorrectionValue;
                    double? _rtp = R;
                    Rtp = _rtp;
                    Rtp2 = _rtp;
                }
                else
                {
                    // Elsewhere Rtp is taken from Rtp2 when unset, and it must then be non-null,
                    // because Rtp.Value throws on null.
                    if (Rtp == null)
                        Rtp = Rtp2;
                    R = UUTElectricityAverage + Rtp.Value * HydrostaticCorrectionParameter * HydrostaticCorrectionValue + EUUTCorrectionValue;
                }
            }
            else
            {
                if (Reference != null)
                {
                    // A failed reference calculation ends the point as failed before any result is
                    // written.
                    if (!CalculateRefData())
                        return false;
                }

                if (double.IsNaN(RealTemperature))
                    RealTemperature = calSetPoint.Value;

                if (point.SetPoint == 0.01)
                {
                    // With a reference, R is rounded to UUTDecimalDigits and divided by GetWr_Hr
                    // at RealTemperature to give Rtp. For example, R 25.005 and Wr 1.0001 give an
                    // Rtp of about 25.0025.
                    R = DecimalDigitsRound.RoundDouble(UUTElectricityAverage * (1 + HydrostaticCorrectionParameter * HydrostaticCorrectionValue) + EUUTCorrectionValue, (TestData as TemperatureTestData).UUTDecimalDigits);
                    double refValueForT = SPRTConverterV3.GetWr_Hr(RealTemperature);

                    double? _rtp = R / refValueForT;
                    Rtp = _rtp;
                    Rtp2 = _rtp;
                }
                else
                {
                    if (Rtp == null)
                        Rtp = Rtp2;
                    // Other set points add Rtp × parameter × value and the correction to the
                    // average.
                    double udoRemainCaculateRtp2 = UUTElectricityAverage;
                    R = udoRemainCaculateRtp2 + Rtp.Value * HydrostaticCorrectionParameter * HydrostaticCorrectionValue + EUUTCorrectionValue;
                }
            }

            #endregion

            double r = R;
            // For example, R 25.005 with Rtp 25.0 gives W 1.0002.
            W = r / (double)Rtp;          // 轉換公式為：Wrtp = R / Rtp， Rtp = 被検器的平均阻抗值 / Wr(Y)(Wr計算公式)
            WString = DecimalDigitsRound.Round(W, uutInfo.GetWDecimalDigits(calSetPoint));

            // Each cycle's corrected value uses the same additive form at every set point,
            // including 0.01, and UUTAverageString shows their mean.
            for (int i = 0; i < UUTElectricityData.Count; i++)
            {
                UUTData[i].Value = UUTElectricityData[i].Value + Rtp.Value * HydrostaticCorrectionParameter * HydrostaticCorrectionValue + EUUTCorrectionValue;
            }

            UUTAverageString = DecimalDigitsRound.Round((UUTData).Select(t => t.Value).Average(), (TestData as TemperatureTestData).UUTDecimalDigits);

            // 自熱影響
            if (SelfHeatingEffectUnder1mA == null || SelfHeatingEffectUnder2mA == null)
            {
                // Missing self-heating readings count as a pass; ValidData has already failed the
                // point if they were required.
                IsSelfHeatingEffectPassed = true;
            }
            else
            {
                // deltaE is the absolute gap between the two self-heating readings. deltaR is the
                // slope of Wr per degree, found by taking the difference at RealTemperature ± 0.1
                // and dividing by 0.2, with GetWr_Lr for negative set points and GetWr_Hr
                // otherwise.
                double deltaE = Math.Abs((double)SelfHeatingEffectUnder1mA - (double)SelfHeatingEffectUnder2mA);
                double deltaR;
                if (calSetPoint.Value < 0)
                {
                    deltaR = (SPRTConverterV3.GetWr_Lr(RealTemperature + 0.1) - SPRTConverterV3.GetWr_Lr(RealTemperature - 0.1)) / 0.2;
                }
                else
                {
                    deltaR = (SPRTConverterV3.GetWr_Hr(RealTemperature + 0.1) - SPRTConverterV3.GetWr_Hr(RealTemperature - 0.1)) / 0.2;
                }

                // Dividing deltaE by Rtp turns the resistance gap into a W gap, and dividing by
                // deltaR turns it into temperature; × 1000 gives the value compared as mK below.
                // For example, deltaE 0.0001, Rtp 25 and deltaR 0.004 give 1.0.
                SelfHeatingEffect = deltaE / (double)Rtp / deltaR * 1000.0;

                // A default UUT configuration passes without a tolerance check. Otherwise the SPRT
                // info's self-heating range is stored for display and checked against the effect
                // in mK.
                if ((TestData as TemperatureTestData).IsDefaultUUTConfiguration)
                {
                    IsSelfHeatingEffectPassed = true;
                }
                else
                {
                    Cal2.MetrologyBase.Temperatures.TemperatureRange range = uutInfo.GetToleranceOfSelfHeatingEffect();
                    ToleranceValueOfSelfHeatingEffect.SetSingleToleranceValue(range, (TestData as TemperatureTestData).UUTDecimalDigits_T);
                    IsSelfHeatingEffectPassed = range.Contains_Span(new Cal2.MetrologyBase.Temperatures.Temperature(SelfHeatingEffect == null ? 0 : (double)SelfHeatingEffect, TemperatureUnit.mK)).Value;
                }

            }

            // 穩定度
            if (!(TestData as TemperatureTestData).IsDefaultUUTConfiguration)
            {
                // The largest and smallest corrected readings are divided by Rtp into W values and
                // converted to temperature, with EToT_Lr below zero and EToT_Hr otherwise, giving
                // maxT and minT in mK. Their absolute difference is MaxVolatility.
                double maxRtp = UUTData.Select(t => t.Value).Max();
                double minRtp = UUTData.Select(t => t.Value).Min();

                double maxT, minT;
                if (calSetPoint.Value < 0)
                {
                    maxT = new Temperature(SPRTConverterV3.EToT_Lr(maxRtp / (double)Rtp), calSetPoint.Unit).ToOtherUnit(TemperatureUnit.mK).Value;
                    minT = new Temperature(SPRTConverterV3.EToT_Lr(minRtp / (double)Rtp), calSetPoint.Unit).ToOtherUnit(TemperatureUnit.mK).Value;
                }
                else
                {
                    maxT = new Temperature(SPRTConverterV3.EToT_Hr(maxRtp / (double)Rtp), calSetPoint.Unit).ToOtherUnit(TemperatureUnit.mK).Value;
                    minT = new Temperature(SPRTConverterV3.EToT_Hr(minRtp / (double)Rtp), calSetPoint.Unit).ToOtherUnit(TemperatureUnit.mK).Value;
                }

                MaxVolatility = Math.Abs((double)(maxT - minT));
                Cal2.MetrologyBase.Temperatures.TemperatureRange rangeOfVolatility = uutInfo.GetToleranceOfVolatility(calSetPoint);
                if (rangeOfVolatility != null)
                    ToleranceValueOfVolatility.SetSingleToleranceValue(rangeOfVolatility, (TestData as TemperatureTestData).UUTDecimalDigits_T);

                // With no volatility range the method returns true here, leaving
                // IsVolatilityPassed and Passed unchanged.
                if (rangeOfVolatility == null)
                    return true;

                IsVolatilityPassed = rangeOfVolatility.Contains_Span(new Cal2.MetrologyBase.Temperatures.Temperature(MaxVolatility, TemperatureUnit.mK));
            }
            else
            {
                IsVolatilityPassed = true;
            }
            // Passed is set true whatever the self-heating and volatility flags say; those
            // outcomes are kept in their own properties.
            Passed = true;
            return true;
        }

        /// <summary>
        /// Reads UUTData and RealTemperature, so Calculate must have filled them first.
        /// </summary>
        public void CalculateIndicatorError()
        {
            var uutInfo = TestData.UUTInfo as SPRTInfo;
            var point = CalibrationPoint as GeneralTemperatureTaskCalPointInfo;

            var calSetPoint = new Temperature(CalibrationPoint.SetPoint, TemperatureUnit.Parse(CalibrationPoint.Unit));

            Cal2.MetrologyBase.Temperatures.TemperatureRange toleranceOfVolatility = uutInfo.GetDefaultToleranceOfVolatility(calSetPoint);
            // The tolerance display uses at least three decimals: a UUTDecimalDigits_T of 2
            // becomes 3, while 4 stays 4.
            if (toleranceOfVolatility != null)
                ToleranceValue.SetSingleToleranceValue(toleranceOfVolatility, (TestData as TemperatureTestData).UUTDecimalDigits_T >= 3 ? (TestData as TemperatureTestData).UUTDecimalDigits_T : 3);

            // The indicator error is evaluated only with a technical indicator and the default
            // configuration; any other case passes.
            if (TechnicalIndicator != null && (TestData as TemperatureTestData).IsDefaultUUTConfiguration)
            {
                TSensorConverterBase converter = TechnicalIndicator.GetConverter();
                for (int i = 0; i < UUTData.Count; i++)
                {
                    // UUTTemperatureData is indexed by UUTData's positions, so it must hold at
                    // least as many entries as UUTData.
                    UUTTemperatureData[i].Value = converter.EtoT(UUTData[i].Value);
                }

                UUTTemperatureAverage = UUTTemperatureData.Select(t => t.Value).Average();
                // Delta_t is the converted average minus RealTemperature. The point passes when
                // the absolute Delta_t, taken in the set point's unit, lies within the default
                // volatility range, or when no range exists.
                Delta_t = UUTTemperatureAverage - RealTemperature;

                Passed = toleranceOfVolatility == null ? true : toleranceOfVolatility.Contains_Span(new Temperature(Math.Abs((double)Delta_t), calSetPoint.Unit));
            }
            else
            {
                Passed = true;
            }
        }
    }
}
