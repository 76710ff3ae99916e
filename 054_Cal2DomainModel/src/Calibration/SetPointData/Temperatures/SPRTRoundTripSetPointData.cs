/*
 * Holds one round-trip set point result built from the base class's ascending and descending trips
 * (AscSetPointData, DescSetPointData), which are used as SPRTSetPointDataBase. It copies each
 * trip's volatility, reading error, tolerances, pass flags, W and R into its own properties.
 * Calculate chooses the path: a one-way calculation on the ascending trip when the test is not
 * round trip, or on whichever trip exists when IsExcludeDownTripPoint is set, and otherwise the
 * base round-trip calculation; it then rebuilds SummaryInfoStr. CalculateIndicatorError follows
 * the same branching but only refreshes the reading-error fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;

using System.Xml.Serialization;


using Cal2.Util;

using Cal2.MetrologyBase.Accuracy;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;


namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// 铂电阻您检定的数据信息（一组）
    /// </summary>
    [Serializable]
    public class SPRTRoundTripSetPointData : TemperatureDUTRoundTripSetPointDataBase
    {
        private bool _IsWaterTriplePoint = false;
        /// <summary>
        /// 是否是水三相点，缺省为false;///默认值为false，但在GetReference中会根据是否为水三相点特殊处理，如果为true的话，就不计算自热了。
        /// </summary>
        public bool IsWaterTriplePoint
        {
            get
            {
                return _IsWaterTriplePoint;
            }
            set
            {
                SetPropertyValue(ref _IsWaterTriplePoint, value, "IsWaterTriplePoint");
            }
        }

        private bool _IsNeedToCalSelfHeatingEffect = true;
        /// <summary>
        /// 是否计算自热影响
        /// </summary>
        public bool IsNeedToCalSelfHeatingEffect
        {
            get
            {
                return _IsNeedToCalSelfHeatingEffect;
            }
            set
            {
                // After storing the flag, the setter pushes it down into every existing trip.
                // Non-null trips are cast with as, so they must be SPRTSetPointDataBase for the
                // assignment to succeed.
                SetPropertyValue(ref _IsNeedToCalSelfHeatingEffect, value, "IsNeedToCalSelfHeatingEffect");

                //将该属性传递给相关子类属性。
                if (AscSetPointData != null)
                    (AscSetPointData as SPRTSetPointDataBase).IsNeedToCalSelfHeatingEffect = value;
                if (DescSetPointData != null)
                    (DescSetPointData as SPRTSetPointDataBase).IsNeedToCalSelfHeatingEffect = value;
            }
        }

        private bool _IsSelfHeatingEffectPassed;
        /// <summary>
        /// 是否自热影响通过，为空表示未参与计算。主要是方便调试时通过此参数。如果自热影响超差，该点检定无效。
        /// </summary>
        public bool IsSelfHeatingEffectPassed
        {
            get
            {
                return _IsSelfHeatingEffectPassed;
            }
            set
            {
                SetPropertyValue(ref _IsSelfHeatingEffectPassed, value, "IsSelfHeatingEffectPassed");
            }
        }

        /// <summary>
        /// Declares SPRTSetPointDataBase as the trip data type for this round-trip data.
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(SPRTSetPointDataBase);
            }
        }

        /// <summary>
        ///正行程一行的最大自热影响,为了打印与windowsform兼容而设计的。
        /// </summary>
        public double MaxAscVolatility
        {
            get
            {
                SPRTSetPointDataBase ascSetPointData = AscSetPointData as SPRTSetPointDataBase;
                // Returns NaN unless the ascending trip exists, is an SPRTSetPointDataBase, and
                // has at least one UUTData reading that is not NaN. Only then is the trip's
                // MaxVolatility exposed.
                if (ascSetPointData != null && ascSetPointData.UUTData.Where(t => !double.IsNaN(t.Value)).ToList().Count > 0)
                    return ascSetPointData.MaxVolatility;
                else
                    return double.NaN;
            }
        }
        /// <summary>
        ///反行程一行的最大自热影响,为了打印与windowsform兼容而设计的。
        /// </summary>
        public double MaxDesVolatility
        {
            get
            {
                SPRTSetPointDataBase descSetPointData = DescSetPointData as SPRTSetPointDataBase;
                // This is the same rule as for MaxAscVolatility, applied to the descending trip.
                if (descSetPointData != null && descSetPointData.UUTData.Where(t => !double.IsNaN(t.Value)).ToList().Count > 0)
                    return descSetPointData.MaxVolatility;
                else
                    return double.NaN;
            }
        }
        
        private double _MaxVolatility = double.NaN;
        /// <summary>
        /// 自热影响，如果为双行程，则为两个行程的较大值
        /// </summary>
        public double MaxVolatility
        {
            get
            {
                return _MaxVolatility;
            }
            set
            {
                // NaN clears the display string. Other values are rounded to
                // TestData.UUTDecimalDigits, so TestData must be set before a number is assigned.
                if (double.IsNaN(value))
                {
                    MaxVolatilityStr = "";
                }
                else
                {
                    MaxVolatilityStr = DecimalDigitsRound.Round(value, TestData.UUTDecimalDigits);
                }

                SetPropertyValue(ref _MaxVolatility, value, "MaxVolatility");
            }
        }

        private string _MaxVolatilityStr;
        /// <summary>
        /// 温度自热影响的显示
        /// </summary>
        public string MaxVolatilityStr
        {
            get
            {
                return _MaxVolatilityStr;
            }
            set
            {
                SetPropertyValue(ref _MaxVolatilityStr, value, "MaxVolatilityStr");
            }
        }

        /// <summary>
        /// Starts as a fresh instance, so it is not null until something assigns null to it.
        /// </summary>
        private ToleranceValue _ToleranceOfVolatility = new ToleranceValue();
        /// <summary>
        /// 自热影响的误差要求。永远表示为绝对值。
        /// </summary>
        public ToleranceValue ToleranceOfVolatility
        {
            get
            {
                return _ToleranceOfVolatility;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfVolatility, value, "ToleranceOfVolatility");
            }
        }

        /// <summary>
        /// Null means not yet computed. Calculate_OneWay always writes a definite true or false.
        /// </summary>
        private bool? _IsVolatilityPassed;
        /// <summary>
        /// 自热影响是否通过，为空表示未参与计算。主要是方便调试时通过此参数。如果自热影响超差，该点检定无效。
        /// </summary>
        public bool? IsVolatilityPassed
        {
            get
            {
                return _IsVolatilityPassed;
            }
            set
            {
                SetPropertyValue(ref _IsVolatilityPassed, value, "IsVolatilityPassed");
            }
        }
        
        /// <summary>
        /// 往返行程W
        /// </summary>
        private double _W;
        public double W
        {
            get
            {
                return _W;
            }
            set
            {
                SetPropertyValue(ref _W, value, "W");
            }
        }
        /// <summary>
        /// 往返行程R
        /// </summary>
        private double _R;
        public double R
        {
            get
            {
                return _R;
            }
            set
            {
                SetPropertyValue(ref _R, value, "R");
            }
        }

        private ObservableCollection<KeyValuePair<string, double>> _IndexingParameterSet;
        /// <summary>
        /// 计算出来的分度参数
        /// </summary>
        public ObservableCollection<KeyValuePair<string, double>> IndexingParameterSet
        {
            get { return _IndexingParameterSet; }
            set { SetPropertyValue(ref _IndexingParameterSet, value, () => IndexingParameterSet); }
        }
        #region 构造



        public SPRTRoundTripSetPointData(GeneralTemperatureTaskCalPointInfo point, TestDataBase testData, List<SetPointDataTripType> tripTypeList)
            : base(point, testData, tripTypeList)
        {
            // This is an exact floating-point comparison. Only a stored set point equal to the
            // double 0.01 marks the water triple point; a value such as 0.0100001 does not.
            IsWaterTriplePoint = CalibrationPoint.SetPoint == 0.01;
            // Runs after the base constructor, so any trips created there receive the self-heating
            // flag through the IsNeedToCalSelfHeatingEffect setter.
            SetSelfHeatingEffect();
        }
        #endregion


        public void SetSelfHeatingEffect()
        {
            // CalibrationPoint must be a GeneralTemperatureTaskCalPointInfo here. The method is
            // public, so it can be called again to re-apply the point's flag to both trips.
            IsNeedToCalSelfHeatingEffect = (CalibrationPoint as GeneralTemperatureTaskCalPointInfo).IsCalSelfHeatingEffect;
        }

        /// <summary>
        /// 计算分行程温度计数据解释
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        protected override bool Calculate_OneWay(TemperatureIndicatorSetPointDataBase spData)
        {
            // If the base one-way calculation fails, this returns false and leaves every property
            // from the previous run unchanged.
            if (!base.Calculate_OneWay(spData))
                return false;

            // All results are taken from the single trip passed in. MaxReadingError is taken from
            // that trip's Delta_t.
            MaxVolatility = (spData as SPRTSetPointDataBase).MaxVolatility;
            MaxReadingError = (spData as SPRTSetPointDataBase).Delta_t;

            ToleranceOfVolatility = (spData as SPRTSetPointDataBase).ToleranceValueOfVolatility;
            ToleranceOfMaxReadingError = (spData as SPRTSetPointDataBase).ToleranceValue;

            // A null pass flag on the trip becomes false here, so after this call
            // IsVolatilityPassed is never null.
            IsVolatilityPassed = (spData as SPRTSetPointDataBase).IsVolatilityPassed.HasValue && (spData as SPRTSetPointDataBase).IsVolatilityPassed.Value;
            IsSelfHeatingEffectPassed = (spData as SPRTSetPointDataBase).IsSelfHeatingEffectPassed;
            // A null Passed on the trip also counts as failed.
            IsReadingErrorPassed = spData.Passed.HasValue && spData.Passed.Value;

            W = (spData as SPRTSetPointDataBase).W;
            R = (spData as SPRTSetPointDataBase).R;
            return true;
        }


        /// <summary>
        /// 温度往返行程数据解释，直接引用两个行程中较差的。
        /// </summary>
        /// <returns></returns>
        protected override bool Calculate_RoundTrip()
        {
            //往返行程计算
            if (!base.Calculate_RoundTrip())
                return false;

            // Returns whatever the base round-trip calculation returns, with no further steps.
            return true;
        }

        /// <summary>
        /// 得到温度点的概略信息，用于打印报告等
        /// </summary>
        /// <returns></returns>
        public override string GetSetPointSummaryInfoStr()
        {
            // Builds the summary text in this order: an optional group line, an optional
            // identification line, three fixed localized notes, then the trip summaries.
            StringBuilder sb = new StringBuilder();
            // The group number line is added only when the profile has more than one group.
            if (CalibrationItemProfile != null && CalibrationItemProfile.Groups > 1)
                sb.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_GROUP_N"), CycleNumber));
            // The identification line appears only when the calibration point is an
            // SPRTFixedCalPointInfo whose ItemName is not the empty string.
            SPRTFixedCalPointInfo fixedPoint = this.CalibrationPoint as SPRTFixedCalPointInfo;
            if (fixedPoint != null && (fixedPoint).ItemName != "")
                sb.AppendLine(string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SPRT_IDENTIFICATION"), fixedPoint.ItemName));

            sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CURRENTIS1MA"));           //电流为1mA
            sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RTPDESCRIBE"));
            sb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_DOHYDROSTATICCORRECTION"));

            // When the calibration point is not a GeneralTemperatureTaskCalPointInfo, or is marked
            // IsNoReference, no trip details are added.
            if (((this.CalibrationPoint as GeneralTemperatureTaskCalPointInfo) != null) && (!(this.CalibrationPoint as GeneralTemperatureTaskCalPointInfo).IsNoReference))
            {
                // A one-way test appends the ascending summary without a header. A round-trip
                // test, or a missing ascending trip, appends each existing trip under its own
                // localized header line.
                if (!(this.TestData as TemperatureTestData).IsRoundTrip && AscSetPointData != null)
                {
                    sb.Append(AscSetPointData.GetSetPointSummaryInfoStr());
                }
                else
                {
                    if (AscSetPointData != null)
                    {
                        sb.AppendLine("-------" + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_POSITIVETRIPABBR") + "-------");
                        sb.Append(AscSetPointData.GetSetPointSummaryInfoStr());
                    }

                    if (DescSetPointData != null)
                    {
                        sb.AppendLine("-------" + LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_REVERSETRIPABBR") + "-------");
                        sb.Append(DescSetPointData.GetSetPointSummaryInfoStr());
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 对白金热电阻温度计进行计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // With no TestData, the method returns false before SummaryInfoStr is rebuilt.
            if (this.TestData == null)
                return false;

            bool b = false;

            // TestData is cast to TemperatureTestData to read IsRoundTrip.
            if (!(this.TestData as TemperatureTestData).IsRoundTrip)//单行程
            {
                // In a one-way test only the ascending trip is calculated, even if a descending
                // trip exists.
                b = Calculate_OneWay(AscSetPointData);
            }
            else//往返行程
            {
                if (IsExcludeDownTripPoint)
                {
                    //如果不检定下行程，则应该以正行程为主。
                    if (AscSetPointData != null)
                        b = Calculate_OneWay(AscSetPointData);
                    else
                        b = Calculate_OneWay(DescSetPointData);
                }
                else
                {
                    //往返行程计算
                    b = Calculate_RoundTrip();
                }
            }

            // The summary is rebuilt whether or not the calculation succeeded.
            SummaryInfoStr = GetSetPointSummaryInfoStr();
            return b;
        }

        /// <summary>
        /// 计算温度计分度误差
        /// </summary>
        /// <returns></returns>
        public void CalculateIndicatorError()
        {
            // Mirrors the branching in Calculate. It updates only MaxReadingError,
            // ToleranceOfMaxReadingError and IsReadingErrorPassed; volatility, W, R and
            // SummaryInfoStr stay as they are.
            if (this.TestData == null)
                return;

            if (!(this.TestData as TemperatureTestData).IsRoundTrip)//单行程
            {
                Calculate_OneWayIndicatorError(AscSetPointData);
            }
            else//往返行程
            {
                if (IsExcludeDownTripPoint)
                {
                    //如果不检定下行程，则应该以正行程为主。
                    if (AscSetPointData != null)
                        Calculate_OneWayIndicatorError(AscSetPointData);
                    else
                        Calculate_OneWayIndicatorError(DescSetPointData);
                }
                else
                {
                    //往返行程计算
                    Calculate_RoundTripIndicatorError();
                }
            }
        }


        /// <summary>
        /// 计算温度计分行程示值误差
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        protected void Calculate_OneWayIndicatorError(TemperatureIndicatorSetPointDataBase spData)
        {
            // A null trip, or one that is not an SPRTSetPointDataBase, leaves all fields
            // untouched.
            SPRTSetPointDataBase sprtSPData = spData as SPRTSetPointDataBase;
            if (sprtSPData == null)
                return;

            // The trip recomputes its own indicator error first, so the values copied next are
            // current.
            sprtSPData.CalculateIndicatorError();

            MaxReadingError = sprtSPData.Delta_t;
            ToleranceOfMaxReadingError = sprtSPData.ToleranceValue;
            IsReadingErrorPassed = sprtSPData.Passed.HasValue && sprtSPData.Passed.Value;
        }
        
        /// <summary>
        /// 温度往返行程数据解释，直接引用两个行程中较差的。
        /// </summary>
        /// <returns></returns>
        protected void Calculate_RoundTripIndicatorError()
        {
            // Both trips are required. If either is missing, nothing is recomputed or copied.
            if (AscSetPointData == null || DescSetPointData == null)
                return;

            SPRTSetPointDataBase ascSPrtSPData = AscSetPointData as SPRTSetPointDataBase;
            SPRTSetPointDataBase descSPrtSPData = DescSetPointData as SPRTSetPointDataBase;
            // Both trips recompute their indicator error before they are compared.
            ascSPrtSPData.CalculateIndicatorError();
            descSPrtSPData.CalculateIndicatorError();

            // Picks the trip with the larger absolute Delta_t, and ties go to ascending. For
            // example, ascending −0.03 and descending 0.02 give |−0.03| ≥ 0.02, so the ascending
            // trip wins and MaxReadingError becomes −0.03 with its sign kept.
            SPRTSetPointDataBase maxSPData = (Math.Abs(ascSPrtSPData.Delta_t) >= Math.Abs(descSPrtSPData.Delta_t)) ? ascSPrtSPData : descSPrtSPData;
            MaxReadingError = maxSPData.Delta_t;
            ToleranceOfMaxReadingError = maxSPData.ToleranceValue;
            // A null Passed on the chosen trip counts as failed.
            IsReadingErrorPassed = maxSPData.Passed.HasValue && maxSPData.Passed.Value;
        }
    }
}
