/*
 * Calibration item for a resistance thermometer's indication test. It builds one set-point result
 * per configured point, assigns per-reading Rtp values across the set points, and runs each set
 * point's own calculation. CalculateFinalError then takes Rtp from the 0.01 point and solves the
 * indexing parameters from the points marked for indexing. It stores them in one
 * TechnicalIndicator that every set point shares. From there it either recalculates reading errors
 * (default configuration) or judges volatility, drift against the last certificate's parameters,
 * and two resistance-ratio limits. LastCertificateValue keys are fixed at construction from the
 * UUT's HRType and LRType and are read back by the same names later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures
{
    /// <summary>
    /// 温度指示器（铂电阻温度计）校准数据Item
    /// 实际是一个温度校准任务Item，但可能含有温度设定点Item
    /// </summary>
    [Serializable]
    public class JJG160_2007_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        #region 字段
        /// <summary>
        /// Mean of the 0.01 set point's round-trip R values; stays null until CalculateParameter
        /// finds a 0.01 point.
        /// </summary>
        private double? _Rtp;
        /// <summary>
        /// Text form of Rtp, kept in step by the Rtp setter and rounded to the UUT decimal digits.
        /// </summary>
        private string _RtpString;
        /// <summary>
        /// Parameters from the previous certificate, keyed by names chosen in
        /// InitialLastCertificateValue; each value is null until entered, and any null makes the
        /// drift check fail.
        /// </summary>
        private ObservableCollection<PairOfKeyValue<string, double?>> _LastCertificateValue = new ObservableCollection<PairOfKeyValue<string, double?>>();
        /// <summary>
        /// Replaced by the solver's result on each CalculateParameter, with an "Rtp" entry appended
        /// last.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, double>> _IndexingParameterSet = new ObservableCollection<KeyValuePair<string, double>>();
        /// <summary>
        /// Same keys as IndexingParameterSet, with values rounded to the UUT's ABC decimal digits;
        /// cleared and rebuilt together with it.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, string>> _IndexingParameterSetString = new ObservableCollection<KeyValuePair<string, string>>();
        /// <summary>
        /// Rebuilt by each CalculateParameter and handed to every set point; null until a 0.01
        /// point has existed.
        /// </summary>
        private SPRTTechnicalIndicator _TechnicalIndicator;
        private TestResultItemWithError _TestItemOfVolatility;
        #endregion

        /// <summary>
        /// CreateDataInstance passes this type to Activator.CreateInstance with (point, TestData),
        /// so it must have a constructor taking those two arguments.
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get { return typeof(SPRTSetPointDataFinalResult); }
        }
        public double? Rtp
        {
            get { return _Rtp; }
            set
            {
                // Setting null clears the text to an empty string; otherwise the text needs
                // TestData to be a TemperatureTestData for its decimal-digit count.
                SetPropertyValue(ref _Rtp, value, () => Rtp);
                if (value == null)
                    RtpSring = "";
                else
                RtpSring = DecimalDigitsRound.Round(value.Value, (TestData as TemperatureTestData).UUTDecimalDigits);
            }
        }
        public string RtpSring
        {
            get { return _RtpString; }
            set { SetPropertyValue(ref _RtpString, value, () => RtpSring); }
        }

        public ObservableCollection<PairOfKeyValue<string, double?>> LastCertificateValue
        {
            get { return _LastCertificateValue; }
            set { SetPropertyValue(ref _LastCertificateValue, value, () => LastCertificateValue); }
        }

        public ObservableCollection<KeyValuePair<string, double>> IndexingParameterSet
        {
            get { return _IndexingParameterSet; }
            set { SetPropertyValue(ref _IndexingParameterSet, value, () => IndexingParameterSet); }
        }

        public ObservableCollection<KeyValuePair<string, string>> IndexingParameterSetString
        {
            get { return _IndexingParameterSetString; }
            set { SetPropertyValue(ref _IndexingParameterSetString, value, () => IndexingParameterSetString); }
        }

        public SPRTTechnicalIndicator TechnicalIndicator
        {
            get { return _TechnicalIndicator; }
            set { SetPropertyValue(ref _TechnicalIndicator, value, () => TechnicalIndicator); }
        }

        /// <summary>
        /// InitialLastCertificateValue reads TestData.UUTInfo at once, so TestData must already be
        /// set by the base constructor.
        /// </summary>
        public JJG160_2007_IndicatorTestDataItem(TestDataBase testData)
            : base(testData)
        {
            InitialLastCertificateValue();
        }

        #region 变差
        /// <summary>
        /// 变差测试结果
        /// </summary>
        public TestResultItemWithError TestItemOfVolatility
        {
            get { return _TestItemOfVolatility; }
            set { SetPropertyValue(ref _TestItemOfVolatility, value, () => TestItemOfVolatility); }
        }
        #endregion

        /// <summary>
        /// 初始化上一次指标值
        /// </summary>
        public void InitialLastCertificateValue()
        {
            // UUTInfo must be an SPRTInfo here; with the `as` cast, any other type leaves uutInfo
            // null and the switch throws.
            SPRTInfo uutInfo = TestData.UUTInfo as SPRTInfo;
            // High-range type chooses the parameter names, e.g. CAB adds a8 and b8; a type not
            // listed adds nothing.
            switch (uutInfo.HRType)
            {
                case SPRT_HR_Type.CAE:
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("a7", null));
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("b7", null));
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("c7", null));
                    break;
                case SPRT_HR_Type.CAB:
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("a8", null));
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("b8", null));
                    break;
                case SPRT_HR_Type.TCE:
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("a9", null));
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("b9", null));
                    break;
                case SPRT_HR_Type.TPW313K:
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("a10", null));
                    break;
                case SPRT_HR_Type.TPW303K:
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("a11", null));
                    break;
            }
            // Entries are appended, never replaced. Example: CAE with LR type Two gives a7, b7,
            // c7, a5, b5, Rtp, six entries. A second call would repeat keys, and Dictionary.Add in
            // CalculateCertificateValueDifference would then throw.
            switch (uutInfo.LRType)
            {
                case SPRT_LR_Type.One:
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("a4", null));
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("b4", null));
                    break;
                case SPRT_LR_Type.Two:
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("a5", null));
                    LastCertificateValue.Add(new PairOfKeyValue<string, double?>("b5", null));
                    break;
            }
            // Rtp is always added, so CalculateCertificateValueDifference can index dic["Rtp"]
            // without a key check.
            LastCertificateValue.Add(new PairOfKeyValue<string, double?>("Rtp", null));
        }

        /// <summary>
        /// Pass needs every inner item Pass or NotCalibration, and volatility either checked and
        /// passed or NotCalibration. Example: all inner items pass but volatility is UnPass, so
        /// with no inner item InCalibration the result is UnPass.
        /// </summary>
        protected override void JudgeCalculateResult()
        {
            //内部数据全部合格
            bool isAllInnertItemPass = InnerTestItem.All(item => item.TestItemStatus == CalibrationRecordTestItemStatus.Pass || item.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            //判断温度设定点合格
            bool isSetPointDataPass = isAllInnertItemPass && ((TestItemOfVolatility.IsCheck && TestItemOfVolatility.TestItemStatus == CalibrationRecordTestItemStatus.Pass) || TestItemOfVolatility.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (isSetPointDataPass)
            {
                //该测试项目测试通过，可以是校准不校准测试项目
                TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                // Only inner items can raise InCalibration here; a volatility item in that state
                // still leads to UnPass.
                if (InnerTestItem.Any(item => item.TestItemStatus == CalibrationRecordTestItemStatus.InCalibration))
                    TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
                else
                    TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
            }
        }

        /// <summary>
        /// Parameters are solved first so both branches below work with the newly fitted
        /// TechnicalIndicator already set on each set point; base.CalculateFinalError runs last in
        /// either branch.
        /// </summary>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder)
        {
            //计算指标参数
            CalculateParameter();

            // The default configuration skips the volatility, drift and ratio checks and only
            // redoes the reading errors with the new indicator.
            if ((TestData as TemperatureTestData).IsDefaultUUTConfiguration)
            {//缺省配置下校准结果，直接重新计算每个设定点上的读数误差
                ReCalculateReadingError(noPassContentStringBuilder);
            }
            else
            {
                //计算变差
                SPRTSetPointDataFinalResult setPointItem = SetPointDatas.OrderByDescending(t => Math.Abs((t as SPRTSetPointDataFinalResult).MaxVolatility)).FirstOrDefault() as SPRTSetPointDataFinalResult;
                TSensorConverterBase converter = TechnicalIndicator?.GetConverter();
                // Resistance ratio W = R(t)/Rtp at two fixed points. Rtp and the indicator are only
                // set when a 0.01 ℃ point exists; otherwise the ratios are NaN.
                double slope = converter != null && Rtp.HasValue ? converter.TtoE(29.765) / Rtp.Value : double.NaN;
                double slope2 = converter != null && Rtp.HasValue ? converter.TtoE(-38.834) / Rtp.Value : double.NaN;
                // setPointItem is the set point with the largest absolute MaxVolatility, e.g.
                // −0.004 ranks above 0.003; it is null only when SetPointDatas is empty.
                if (setPointItem != null)
                {
                    TestItemOfVolatility.Error = setPointItem.MaxVolatility;
                    TestItemOfVolatility.ErrorStr = setPointItem.MaxVolatilityStr;
                    TestItemOfVolatility.Tolerance = setPointItem.ToleranceOfMaxVolatility;
                }
                // Status is reset to Pass on each call; the three checks below can only lower it
                // to UnPass, each appending its own message, so several failures add several
                // lines.
                TestItemOfVolatility.TestItemStatus = CalibrationRecordTestItemStatus.Pass;

                // A set point whose IsVolatilityPassed is still null counts as failed.
                if (!SetPointDatas.All(t => (t as SPRTSetPointDataFinalResult).IsVolatilityPassed.HasValue && (t as SPRTSetPointDataFinalResult).IsVolatilityPassed.Value))
                {
                    TestItemOfVolatility.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATA_UNQUALIFIED_MSG"), TestItemOfReadingError.ErrorStr, TestItemOfReadingError.Tolerance.BindingString, setPointItem.MaxReadingErrorUnitStr));
                }
                // Skipped for first calibration. The null test short-circuits before
                // CalculateCertificateValueDifference, which dereferences TechnicalIndicator.
                if (this.TestData.UUTInfo.ServiceCondition != ServiceConditionType.FirstCalibration && (TechnicalIndicator == null || !CalculateCertificateValueDifference()))
                {
                    TestItemOfVolatility.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATA_UNQUALIFIED_MSG"), TestItemOfReadingError.ErrorStr, TestItemOfReadingError.Tolerance.BindingString, setPointItem.MaxReadingErrorUnitStr));
                }

                // Both ratios are taken from the newly fitted converter. The element must meet at
                // least one of the two relations (ITS-90), so the item fails only when both limits
                // are broken together: W(29.765) below 1.11807 and W(−38.834) above 0.844235. It
                // also fails when the ratios could not be computed.
                if (double.IsNaN(slope) || double.IsNaN(slope2) || (slope < 1.11807 && slope2 > 0.844235))
                {
                    // Example: W(29.765)=1.1180 with W(−38.834)=0.8443 breaks both limits and
                    // fails; the same first ratio with 0.8442 passes.
                    TestItemOfVolatility.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    noPassContentStringBuilder.AppendLine("感温元件技术指标不合格");
                }
            }

            base.CalculateFinalError(noPassContentStringBuilder);
        }

        /// <summary>
        /// 用上次证书指标与本次指标在各固定点上换算，检查所得温度差是否在周期稳定性允许范围内
        /// </summary>
        /// <returns>当为True表示检查合格，false表示检查不合格</returns>
        private bool CalculateCertificateValueDifference()
        {
            // A single missing previous value fails the check outright, before any conversion.
            if (LastCertificateValue.Any(a => (a.Value == null))) return false;
            bool reslut = true;
            SPRTInfo uutInfo = TestData.UUTInfo as SPRTInfo;
            // Second indicator rebuilt from the previous certificate; a parameter whose key is
            // absent keeps the default of a new SPRTTechnicalIndicator.
            SPRTTechnicalIndicator exampleProcessSPRT = new SPRTTechnicalIndicator();
            Dictionary<string, double> dic = new Dictionary<string, double>();
            //取出上次校准的指标
            foreach (var k in LastCertificateValue)
                dic.Add(k.Key, k.Value.Value);
            // Keys are tried in order, so for CAB a comes from a8, b from b8, and c stays at its
            // default.
            exampleProcessSPRT.a = dic.ContainsKey("a7") ? dic["a7"] : dic.ContainsKey("a8") ? dic["a8"] : dic.ContainsKey("a9") ? dic["a9"] : dic.ContainsKey("a10") ? dic["a10"] :
                                  dic.ContainsKey("a11") ? dic["a11"] : exampleProcessSPRT.a;
            exampleProcessSPRT.b = dic.ContainsKey("b7") ? dic["b7"] : dic.ContainsKey("b8") ? dic["b8"] : dic.ContainsKey("b9") ? dic["b9"] : exampleProcessSPRT.b;
            exampleProcessSPRT.c = dic.ContainsKey("c7") ? dic["c7"] : exampleProcessSPRT.c;
            exampleProcessSPRT.a4 = dic.ContainsKey("a4") ? dic["a4"] : dic.ContainsKey("a5") ? dic["a5"] : exampleProcessSPRT.a4;
            exampleProcessSPRT.b4 = dic.ContainsKey("b4") ? dic["b4"] : dic.ContainsKey("b5") ? dic["b5"] : exampleProcessSPRT.b4;
            exampleProcessSPRT.Rtp = dic["Rtp"];
            exampleProcessSPRT.HRType = uutInfo.HRType;
            exampleProcessSPRT.LRType = uutInfo.LRType;
            //当前使用的
            var converter = TechnicalIndicator.GetConverter();
            var lastconverter = exampleProcessSPRT.GetConverter();
            //固定点
            List<double> trippointlist = uutInfo.GetFixedPointValue();
            TemperatureRange tr = new TemperatureRange();
            foreach (double point in trippointlist)
            {
                tr = uutInfo.GetToleranceOfPeriodicStability(point);
                var value = lastconverter.TtoE(point) / exampleProcessSPRT.Rtp;
                double post =converter.EtoT(value * TechnicalIndicator.Rtp);
                double abs = Math.Abs(post - point);
                // Example: point 100.0 converting back to 100.003 gives 0.003 ℃, checked against
                // GetToleranceOfPeriodicStability(100.0). The loop still visits every point after
                // a failure, and an empty fixed-point list returns true.
                if (!tr.Contains_Span(new Temperature(abs, TemperatureUnit.C)).Value) reslut = false;
            }
            return reslut;
        }

        /// <summary>
        /// 由0.01℃点计算Rtp，再由参与分度的设定点求解分度参数，并将所得技术指标应用于每一个设定点
        /// </summary>
        private void CalculateParameter()
        {
            SPRTInfo uutInfo = TestData.UUTInfo as SPRTInfo;
            // Decimal digits used only for IndexingParameterSetString.
            int digits = uutInfo.GetABCDecimalDigits();
            // The 0.01 match is exact equality. Without such a point, Rtp, the parameter sets and
            // TechnicalIndicator keep whatever they held before.
            if (SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.SetPoint == 0.01) == null)
                return;//当校准点存在0.01时可以校准rtp
            // Example: R values 25.5001 and 25.5003 give Rtp 25.5002; the setter also refreshes
            // RtpSring.
            Rtp = SetPointDatas.FirstOrDefault(t => t.CalibrationPoint.SetPoint == 0.01).RoundTripSetPointData.Select(t => (t as SPRTRoundTripSetPointData).R).Average();

            //选出正确的数据参与计算
            var setPointDatas = SetPointDatas.Where(t => (((t.CalibrationPoint as GeneralTemperatureTaskCalPointInfo).IsParticipateInIndexing) && !(t.CalibrationPoint.SetPoint == 0.01))).ToList();
            //key为设定点的实际温度，Value为对应的电阻比
            Dictionary<double, double> rtpDic = new Dictionary<double, double>();
            // Only points flagged IsParticipateInIndexing, other than 0.01, feed the solver as
            // RealTemperature → Average/Rtp, e.g. 27.9/25.5 ≈ 1.09412. A repeated RealTemperature
            // keeps its first ratio, and results of another type are skipped.
            foreach (var item in setPointDatas)
            {
                var setPointitem = item as SPRTSetPointDataFinalResult;
                if (setPointitem != null && !rtpDic.ContainsKey(setPointitem.RealTemperature))
                    rtpDic.Add(setPointitem.RealTemperature, setPointitem.Average / Rtp.Value);

            }
            // The whole collection is replaced, not refilled, so holders of the old collection do
            // not see the new entries.
            IndexingParameterSet = SPRTConverterV3.SetOverdeterminedEquationsAndSolve(uutInfo.HRType, uutInfo.LRType, Rtp, rtpDic);
            IndexingParameterSet.Add(new KeyValuePair<string, double>("Rtp", Rtp.Value));

            // The string set is cleared first so keys from an earlier run do not remain.
            IndexingParameterSetString.Clear();
            foreach (var item in IndexingParameterSet)
            {
                IndexingParameterSetString.Add(new KeyValuePair<string, string>(item.Key, DecimalDigitsRound.Round(item.Value, digits)));
            }

            // Each parameter takes the first key found, trying 6 before 7 through 11 (a), 9 (b), 7
            // (c), and 4 before 5; missing keys keep defaults. This same instance is then assigned
            // to every set point, so later changes to it reach all of them.
            TechnicalIndicator = new SPRTTechnicalIndicator();
            Dictionary<string, double> dic = IndexingParameterSet.ToDictionary(t => t.Key, t => t.Value);
            TechnicalIndicator.a = dic.ContainsKey("a6") ? dic["a6"] : dic.ContainsKey("a7") ? dic["a7"] : dic.ContainsKey("a8") ? dic["a8"] : dic.ContainsKey("a9") ? dic["a9"] :
                                   dic.ContainsKey("a10") ? dic["a10"] : dic.ContainsKey("a11") ? dic["a11"] : TechnicalIndicator.a;

            TechnicalIndicator.b = dic.ContainsKey("b6") ? dic["b6"] : dic.ContainsKey("b7") ? dic["b7"] : dic.ContainsKey("b8") ? dic["b8"] :
                                   dic.ContainsKey("b9") ? dic["b9"] : TechnicalIndicator.b;
            TechnicalIndicator.c = dic.ContainsKey("c6") ? dic["c6"] : dic.ContainsKey("c7") ? dic["c7"] : TechnicalIndicator.c;

            TechnicalIndicator.a4 = dic.ContainsKey("a4") ? dic["a4"] : dic.ContainsKey("a5") ? dic["a5"] : TechnicalIndicator.a4;
            TechnicalIndicator.b4 = dic.ContainsKey("b4") ? dic["b4"] : dic.ContainsKey("b5") ? dic["b5"] : TechnicalIndicator.b4;
            if (dic.ContainsKey("W660_323"))
                TechnicalIndicator.W660_323 = dic["W660_323"];
            TechnicalIndicator.Rtp = dic["Rtp"];
            TechnicalIndicator.HRType = uutInfo.HRType;
            TechnicalIndicator.LRType = uutInfo.LRType;

            //将计算出来的技术指标应用于每一个设定点
            foreach (var item in SetPointDatas)
            {
                (item as SPRTSetPointDataFinalResult).TechnicalIndicator = TechnicalIndicator;
            }
        }

        /// <summary>
        /// Null or empty set points give one message and false. Otherwise every set point is
        /// processed even after one fails, and its final error is skipped when its Calculate fails;
        /// a single message is added at the end.
        /// </summary>
        public override bool CalculateAllSetPointData(StringBuilder noPassContentStringBuilder)
        {
            bool isValid = SetPointDatas != null && SetPointDatas.Count > 0;
            if (!isValid)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INVALID_DATA"));
                return false;
            }

            InitializeDecimalDigits();

            // Runs before the per-point loop so that each reading already carries Rtp1, Rtp2 and
            // Rtp when Calculate runs.
            CalculateAllSetPointDataRtp();

            //2.各校准点数据的计算
            foreach (var setPointData in SetPointDatas)
            {
                if (!setPointData.Calculate() || !CalculateSetPointFinalError(setPointData))   //以及内部每个校准设定点的最终误差MaxError计算
                    isValid = false;
            }

            if (!isValid)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INVALID_DATA"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 计算Rtp关于批量的计算
        /// </summary>
        public void CalculateAllSetPointDataRtp()
        {
            // Nothing is changed when the UUT is not an SPRTInfo or has no accuracy level.
            SPRTInfo temperatureUUTInfo = TestData.UUTInfo as SPRTInfo;
            if (temperatureUUTInfo == null || temperatureUUTInfo.Accuracy.Level == null)
                return;

            //计算原始数据下标示值的RTp2
            foreach (var data in SetPointDatas)
            {
                // Rtp2 is computed on every ascending reading first; the assignments below read
                // it.
                foreach (var item in data.RoundTripSetPointData)
                {
                    (item.AscSetPointData as SPRTSetPointDataBase).CalculateRtp2();
                }
            }
            // The number of reading indexes comes from the first set point, so every set point
            // needs at least that many round trips.
            if ((TestData as TemperatureTestData).IsDefaultUUTConfiguration)
            {
                //主校准
                //以0.01℃点为基准，按各设定点的Rtp2计算Rtp
                int dataLength = SetPointDatas[0].RoundTripSetPointData.Count;
                for (int dataIndex = 0; dataIndex < dataLength; dataIndex++)
                {
                    IEnumerable<TemperatureDUTSetPointDataFinalResultBase> sprtSetPointDataFinalResults = SetPointDatas.Where(t => t.TemperatureSetPoint.Value != 0.01);
                    var setPointItem = SetPointDatas.Where(t => t.TemperatureSetPoint.Value == 0.01).FirstOrDefault();
                    if (setPointItem == null)
                        continue;
                    // Rtp2 of the 0.01 point at this reading index; without it this index is left
                    // untouched.
                    double? firstRtp = (setPointItem.RoundTripSetPointData[dataIndex]?.AscSetPointData as SPRTSetPointDataBase)?.Rtp2;
                    //0.01℃点的Rtp2无效则进入下一轮循环
                    if (!firstRtp.HasValue || double.IsNaN(firstRtp.Value))
                        continue;
                    // When no set point but 0.01 has Rtp2 at this index, every one of them takes
                    // the 0.01 value as Rtp1, Rtp2 and Rtp.
                    if (sprtSetPointDataFinalResults.All(n => (n.RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp2 == null))
                    {
                        foreach (var item in sprtSetPointDataFinalResults)
                        {
                            (item.RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp1 = firstRtp.Value;
                            (item.RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp2 = firstRtp;
                            (item.RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp = firstRtp;
                        }
                    }
                    else
                    {
                        // Collects (SequenceNumber, Rtp2) in list order, the 0.01 point included.
                        // The value and temp reads are the same field.
                        List<KeyValuePair<int, double>> rtp2dic = new List<KeyValuePair<int, double>>();//先存储第几个设定点号和该设定点上的Rtp2值
                        for (int j = 0; j < SetPointDatas.Count; j++)
                        {
                            double? value = (SetPointDatas[j].RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp2;
                            double? temp = (SetPointDatas[j].RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp2;
                            if (temp.HasValue)
                                rtp2dic.Add(new KeyValuePair<int, double>(SetPointDatas[j].SequenceNumber, value.Value));

                        }
                        if (rtp2dic.Count == 0) return;
                        // Each pair of neighbouring entries covers sequence numbers in (left,
                        // right]. Example: (1, 25.5000) and (4, 25.5006) give points 2–4 Rtp1
                        // 25.5000, Rtp2 25.5006 and Rtp 25.5003. Points at or before the first key
                        // are not touched.
                        for (int k = 0; k < rtp2dic.Count - 1; k++)
                        {
                            IEnumerable<TemperatureDUTSetPointDataFinalResultBase> setpoints = SetPointDatas
                    .Where(t => t.SequenceNumber > rtp2dic[k].Key && t.SequenceNumber <= rtp2dic[k + 1].Key);
                            foreach (var item in setpoints)
                            {
                                (item.RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp1 = rtp2dic[k].Value;
                                (item.RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp2 = rtp2dic[k + 1].Value;
                                (item.RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp = (rtp2dic[k].Value + rtp2dic[k + 1].Value) / 2;
                            }
                        }
                        //最后一个区间
                        if (rtp2dic.LastOrDefault().Key != SetPointDatas.LastOrDefault().SequenceNumber)
                        {
                            // Points after the last entry take its Rtp2 for all three values,
                            // since there is no later reading to pair with.
                            var lastSetpoints = SetPointDatas
                                      .Where(t => t.SequenceNumber > rtp2dic.LastOrDefault().Key &&
                                                  t.SequenceNumber <= SetPointDatas.LastOrDefault().SequenceNumber);
                            foreach (var item in lastSetpoints)
                            {
                                (item.RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp1 = rtp2dic.LastOrDefault().Value;
                                (item.RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp2 = rtp2dic.LastOrDefault().Value;
                                (item.RoundTripSetPointData[dataIndex].AscSetPointData as SPRTSetPointDataBase).Rtp = rtp2dic.LastOrDefault().Value;
                            }
                        }
                    }
                }
            }
            else //量值传递//自检校
            {
                // Walks from the second set point onward, copying the previous point's Rtp into
                // Rtp1. The previous point was already updated earlier in this loop, so values
                // chain forward; the first set point is left as is.
                for (int k = 1; k < SetPointDatas.Count; k++)
                {
                    for (int h = 0; h < SetPointDatas[k].RoundTripSetPointData.Count; h++)
                    {
                        //与上一个设定点的rtp相同，并只用rtp2,如果上一个设定点没有值，则此设定点不用赋值rtp
                        SPRTSetPointDataBase setPointdata = SetPointDatas[k].RoundTripSetPointData[h].AscSetPointData as SPRTSetPointDataBase;
                        double? rtp = (SetPointDatas[k - 1].RoundTripSetPointData[h].AscSetPointData as SPRTSetPointDataBase).Rtp;
                        if (!rtp.HasValue || double.IsNaN(rtp.Value))
                            continue;
                        setPointdata.Rtp1 = rtp.Value;
                        // A reading with no Rtp2 of its own takes Rtp1.
                        if (!setPointdata.Rtp2.HasValue)
                        {
                            setPointdata.Rtp2 = setPointdata.Rtp1;
                            setPointdata.Rtp = setPointdata.Rtp1;
                        }
                        // Example: Rtp1 25.5000, Rtp2 25.5004. Rtp becomes 25.5004, except for a
                        // working standard or set point 660.323, where it becomes the mean,
                        // 25.5002.
                        if (temperatureUUTInfo.Accuracy.Level.LevelID != TemperatureUUTCalibrationLevel.WorkingStandard.LevelID && SetPointDatas[k].TemperatureSetPoint.Value != 660.323)
                            setPointdata.Rtp = setPointdata.Rtp2;
                        else
                            setPointdata.Rtp = ((setPointdata.Rtp1 + setPointdata.Rtp2) / 2);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only in the default configuration. It recomputes each set point's indication error,
        /// then its final error; the result of CalculateSetPointFinalError and the builder are not
        /// used here.
        /// </summary>
        protected void ReCalculateReadingError(StringBuilder noPassContentStringBuilder)
        {
            //计算每一个设定点的最终结果：示值误差值，扩展不确定度，再计算与最大允许误差比较
            for (int i = 0; i < SetPointDatas.Count; i++)
            {
                (SetPointDatas[i] as SPRTSetPointDataFinalResult).CalculateIndicatorError();
                CalculateSetPointFinalError(SetPointDatas[i]);
            }
        }

        public override bool IsValidData()
        {
            bool isValid = base.IsValidData();
            // Previous certificate values are required only outside the default configuration and
            // not for first calibration, matching where CalculateFinalError checks drift.
            if (!((TestData as TemperatureTestData).IsDefaultUUTConfiguration) && TestData.UUTInfo.ServiceCondition != ServiceConditionType.FirstCalibration && LastCertificateValue.Any(t => t.Value == null))
                isValid = false;
            return isValid;
        }

        /// <summary>
        /// Points are copied from CalibrationItemProfile, but their indexing, self-heating and Rtp
        /// flags come from the DUT profile's indicator item. A UUT not of type T_SPRT uses the base
        /// creation.
        /// </summary>
        public override void CreateDataInstance()
        {
            UUTBaseInfo uutInfo = TestData.UUTInfo;
            var points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            // points stays an empty collection when the DUT profile has no indicator item, so the
            // loop below runs with no flags to copy.
            if ((uutInfo.DUTProfile as TemperatureDUTCalibrationProfile) != null && ((uutInfo.DUTProfile as TemperatureDUTCalibrationProfile).TestItems.Any(t => t.Type == TemperatureCalibrationItemType.Indicator)))
                points = (uutInfo.DUTProfile as TemperatureDUTCalibrationProfile).TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Indicator).Points;
            if (uutInfo.UUTType.UUTTypeID == UUTTypeConstant.T_SPRT && points != null)
            {
                for (int i = 0; i < CalibrationItemProfile.Points.Count; i++)
                {
                    var point = CalibrationItemProfile.Points[i].NewCopy();
                    //将配置档案中的点ID赋值给模板
                    point.InnerID = CalibrationItemProfile.Points[i].InnerID;
                    //如果该对象存在点分组，且该组中没有当前的点，则跳过
                    if (CalibrationItemProfile.SetPointConfigDicts != null && CalibrationItemProfile.SetPointConfigDicts.Count > 0 && !CalibrationItemProfile.SetPointConfigDicts[point.InnerID].Contains(TestData.UUTInfo.UUTID))
                        continue;
                    // Matching is by exact SetPoint with the first match used; an unmatched point
                    // keeps the flags it was copied with.
                    if (points.Any(t => t.SetPoint == point.SetPoint))
                    {
                        point.IsParticipateInIndexing = points.FirstOrDefault(t => t.SetPoint == point.SetPoint).IsParticipateInIndexing;
                        point.IsCalSelfHeatingEffect = points.FirstOrDefault(t => t.SetPoint == point.SetPoint).IsCalSelfHeatingEffect;
                        point.IsCalRtp = points.FirstOrDefault(t => t.SetPoint == point.SetPoint).IsCalRtp;
                    }
                    // The instance is built as an SPRTSetPointDataFinalResult from
                    // SetPointDataReflectionType; a result of another type is dropped by the `as`
                    // and not added.
                    TemperatureDUTSetPointDataFinalResultBase instance = Activator.CreateInstance(SetPointDataReflectionType, point, TestData) as TemperatureDUTSetPointDataFinalResultBase;
                    if (instance != null) SetPointDatas.Add(instance);
                }
            }
            else
            {
                base.CreateDataInstance();
            }
        }
    }
}
