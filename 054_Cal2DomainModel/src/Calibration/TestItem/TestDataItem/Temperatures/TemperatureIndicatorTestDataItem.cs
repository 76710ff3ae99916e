/*
 * Computes the overall verdicts of a temperature indicator calibration from its per-set-point
 * results. The abstract base holds three result items: reading error, hysteresis error and data
 * difference. After the set points are calculated, CalculateFinalError takes the largest-magnitude
 * value for each item, sets a Pass or UnPass status and appends localized failure text to a shared
 * StringBuilder. The thermistor subclass adds its own set-point pass with a B-value check. The
 * other subclasses only name the set-point result type they work with.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;

using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures.Conversions.NTC;

namespace Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures {
    /// <summary>期间检定测试项(记录测试项中的内容)
    /// </summary>
    [Serializable]
    public abstract class TemperatureIndicatorTestDataItemBase : TestDataItemBase<TemperatureDUTSetPointDataFinalResultBase> {

        #region ==========内部测试项==========
        /// <summary>
        /// Tells the base class that these items belong to the indicator category, as opposed to
        /// the switch items further down.
        /// </summary>
        protected override TemperatureCalibrationItemType TemperatureCalibrationItemType {
            get { return TemperatureCalibrationItemType.Indicator; }
        }

        /// <summary>
        /// Builds a new collection on each read, in a fixed order: reading error, hysteresis error,
        /// then data difference. Adding items to the returned collection does not change this
        /// object.
        /// </summary>
        protected override ObservableCollection<TestResultItemBase> InnerTestItem {
            get {
                return new ObservableCollection<TestResultItemBase>{TestItemOfReadingError , 
                                                                     TestItemOfHysteresisError,
                                                                     TestItemOfDataDifference };
            }
        }
        #endregion

        #region ==========TestResultItem==========
        /// <summary>
        /// The three fields below are read and overwritten by CalculateFinalError. Assigning a
        /// whole new item goes through SetPropertyValue, so change notification fires for the
        /// property itself.
        /// </summary>
        private TestResultItemWithError _TestItemOfReadingError;
        /// <summary>测试项：示值误差</summary>
        public TestResultItemWithError TestItemOfReadingError {
            get { return _TestItemOfReadingError; }
            set { SetPropertyValue(ref _TestItemOfReadingError, value, () => TestItemOfReadingError); }
        }

        private TestResultItemWithError _TestItemOfHysteresisError;
        /// <summary>测试项：回程误差</summary>
        public TestResultItemWithError TestItemOfHysteresisError {
            get { return _TestItemOfHysteresisError; }
            set { SetPropertyValue(ref _TestItemOfHysteresisError, value, () => TestItemOfHysteresisError); }
        }

        private TestResultItemWithError _TestItemOfDataDifference;
        /// <summary>测试项：数据差</summary>
        public TestResultItemWithError TestItemOfDataDifference {
            get { return _TestItemOfDataDifference; }
            set { SetPropertyValue(ref _TestItemOfDataDifference, value, () => TestItemOfDataDifference); }
        }
        #endregion

        #region ==========构造函数、方法==========
        /// <summary>
        /// Only forwards testData to the base. The three result items are not created here, so they
        /// must be assigned before CalculateFinalError runs.
        /// </summary>
        public TemperatureIndicatorTestDataItemBase(TestDataBase testData) :
            base(testData) {
        }

        /// <summary>
        /// Hands the work to the set point's own CalculateIndicatorResult. It always returns true,
        /// so in the thermistor loop this call never marks the data invalid by itself.
        /// </summary>
        public override bool CalculateSetPointFinalError(TemperatureDUTSetPointDataFinalResultBase SetPointData) {
            SetPointData.CalculateIndicatorResult();
            return true;
        }

        /// <summary>
        /// Expects every set point to be calculated already. Each result item gets the worst set
        /// point's error, its display string and its tolerance.
        /// </summary>
        public override void CalculateFinalError(StringBuilder noPassContentStringBuilder) {
            // Picks by absolute value but keeps the sign. For errors 0.3, -0.5 and 0.2, the set
            // point with -0.5 wins and Error becomes -0.5. With no set points, FirstOrDefault
            // gives null and the item keeps whatever values it held before.
            var SetPointData_WithReadingErrorTolerance = SetPointDatas.OrderByDescending(t => Math.Abs(t.MaxReadingError)).FirstOrDefault();
            if (SetPointData_WithReadingErrorTolerance != null) {
                TestItemOfReadingError.Error = SetPointData_WithReadingErrorTolerance.MaxReadingError;
                TestItemOfReadingError.ErrorStr = SetPointData_WithReadingErrorTolerance.MaxReadingErrorStr;
                TestItemOfReadingError.Tolerance = SetPointData_WithReadingErrorTolerance.ToleranceOfMaxReadingError;
            }
            // Reading error is always evaluated. It starts as Pass and is downgraded as soon as
            // any set point fails.
            TestItemOfReadingError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            int sequence = -1;
            // All is used as a loop here. The lambda always returns true, so every set point is
            // visited and each failing one gets its own message. A null IsReadingErrorPassed
            // counts as a failure.
            SetPointDatas.All(t => {
                if (!t.IsReadingErrorPassed.HasValue || !t.IsReadingErrorPassed.Value) {
                    TestItemOfReadingError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                    // sequence becomes 0 only on the first failure, so the header line is written
                    // once, ahead of the per-point lines.
                    if (++sequence == 0)
                        noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATA_UNQUALIFIED_MSG"));
                    noPassContentStringBuilder.AppendLine(GetReadingErrorTestItemNoPassContent(t));
                }
                return true;
            });

            // When hysteresis is not checked, the else branch clears its result instead of leaving
            // stale values behind.
            if (TestItemOfHysteresisError.IsCheck) {
                var SetPointData_WithHysteresisErrorTolerance = SetPointDatas.OrderByDescending(t => Math.Abs(t.HysteresisError)).FirstOrDefault();
                if (SetPointData_WithHysteresisErrorTolerance != null) {
                    TestItemOfHysteresisError.Error = SetPointData_WithHysteresisErrorTolerance.HysteresisError;
                    TestItemOfHysteresisError.ErrorStr = SetPointData_WithHysteresisErrorTolerance.HysteresisErrorStr;
                    TestItemOfHysteresisError.Tolerance = SetPointData_WithHysteresisErrorTolerance.ToleranceOfHysteresisError;
                }
                // A NotCalibration status is preserved: the worst values above are still copied,
                // but no verdict is given.
                if (TestItemOfHysteresisError.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration) {
                    TestItemOfHysteresisError.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                    // Set points flagged IsExcludeDownTripPoint are skipped. Among the rest, a
                    // null IsHysteresisErrorPassed fails. Only one summary line is written, using
                    // the worst error and its tolerance.
                    if (!SetPointDatas.All(t => t.IsExcludeDownTripPoint || (t.IsHysteresisErrorPassed.HasValue && t.IsHysteresisErrorPassed.Value))) {
                        TestItemOfHysteresisError.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                        noPassContentStringBuilder.AppendLine(
                            string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HYSTERESIS_UNQUALIFIED_MSG"),
                                          TestItemOfHysteresisError.ErrorStr,
                                          TestItemOfHysteresisError.Tolerance.BindingString,
                                          SetPointData_WithReadingErrorTolerance.MaxHysteresisErrorUnitStr));
                    }
                }

            }
            else {
                TestItemOfHysteresisError.ClearResult();
            }

            // Follows the same pattern as hysteresis: worst value first, then a verdict unless the
            // status is NotCalibration.
            if (TestItemOfDataDifference.IsCheck) {
                var SetPointData_WithDifferenceTolerance = SetPointDatas.OrderByDescending(t => Math.Abs(t.Difference)).FirstOrDefault();
                if (SetPointData_WithDifferenceTolerance != null) {
                    TestItemOfDataDifference.Error = SetPointData_WithDifferenceTolerance.Difference;
                    TestItemOfDataDifference.ErrorStr = SetPointData_WithDifferenceTolerance.DifferenceString;
                    TestItemOfDataDifference.Tolerance = SetPointData_WithDifferenceTolerance.ToleranceOfDifference;
                }
                if (TestItemOfDataDifference.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration) {
                    TestItemOfDataDifference.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
                    // With the default UUT configuration, data difference stays at Pass without
                    // looking at any set point. TestData is cast to TemperatureTestData for this
                    // flag.
                    if (!(TestData as TemperatureTestData).IsDefaultUUTConfiguration) {
                        // Here there is no exclusion flag: every set point needs
                        // IsDifferencePassed to be true.
                        if (!SetPointDatas.All(t => t.IsDifferencePassed.HasValue && t.IsDifferencePassed.Value)) {
                            TestItemOfDataDifference.TestItemStatus = CalibrationRecordTestItemStatus.UnPass;
                            noPassContentStringBuilder.AppendLine(
                                string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DIFFERENTIAL_UNQUALIFIED_MSG"),
                                              TestItemOfDataDifference.ErrorStr,
                                              TestItemOfDataDifference.Tolerance.BindingString,
                                              SetPointData_WithReadingErrorTolerance.MaxDifferenceUnitStr));
                        }
                    }
                }

            }
            else {
                TestItemOfDataDifference.ClearResult();
            }
        }

        /// <summary>
        /// Formats one failure line for a single set point: the set point, its worst error string,
        /// the tolerance, the point's unit and the error's unit string. It is virtual so that
        /// subclasses can change the wording.
        /// </summary>
        public virtual string GetReadingErrorTestItemNoPassContent(TemperatureDUTSetPointDataFinalResultBase t) {
            return string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INDICATEDATA_UNQUALIFIED_MSGINFO"),
                                 t.CalibrationPoint.BindingSetPoint,
                                 t.MaxReadingErrorStr,
                                 t.ToleranceOfMaxReadingError.BindingString,
                                 t.CalibrationPoint.Unit,
                                 t.MaxReadingErrorUnitStr);
        }
        #endregion
    }

    /// <summary>
    /// 13895-2004.热敏温度计-记录测试项
    /// </summary>
    [Serializable]
    public class ThermistorThermometerIndicatorTestDataItem : TemperatureIndicatorTestDataItemBase {

        public ThermistorThermometerIndicatorTestDataItem(TestDataBase testData) : 
            base(testData) {
        }
        
        /// <summary>
        /// Supplies the concrete set-point result type that the base works with for thermistor
        /// thermometers.
        /// </summary>
        public override Type SetPointDataReflectionType {
            get {
                return typeof(ThermistorThermometerSetPointDataFinalResult);
            }
        }


        /// <summary>
        /// Returns false and adds an invalid-data line when the set points are missing, when any
        /// calculation fails, or when the fitted B value is out of tolerance.
        /// </summary>
        public override bool CalculateAllSetPointData(StringBuilder noPassContentStringBuilder) {
            // A null or empty list stops the method at once, before digits are initialized or any
            // calculation runs.
            bool result = SetPointDatas != null && SetPointDatas.Count > 0;
            if (!result) {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INVALID_DATA"));
                return false;
            }
            // Runs before the loop so that every set point is calculated with the same decimal
            // settings.
            InitializeDecimalDigits();
            foreach (TemperatureDUTSetPointDataFinalResultBase item in SetPointDatas) {
                item.AssignmentData();
                // The non-short-circuit | makes sure CalculateSetPointFinalError still runs when
                // Calculate fails. One failure makes result false, but the remaining set points
                // are still processed.
                if (!item.Calculate() | !CalculateSetPointFinalError(item)) {
                    result = false;
                }
            }
            // The B-value fit runs only when the accuracy settings ask for it. It can turn an
            // otherwise valid result into false.
            if ((TestData.UUTInfo as TemperatureUUTInfo).Accuracy.IsThermistorTestBValue) {
                CoefficientCalculator ncalc = new CoefficientCalculator();
                List<KeyValuePair<double, double>> standardMachineRtData = new List<KeyValuePair<double, double>>();
                ThermistorThermometerInfo uutInfo = TestData.UUTInfo as ThermistorThermometerInfo;
                ThermistorThermometerIndicator tti = uutInfo.TechnicalIndicator;
                // The chained assignment gives IsPolynomial and IsSteinhartHart the same value,
                // taken from the indicator's IsSteinhartHart. The polynomial order is fixed at 3.
                ncalc.IsPolynomial = ncalc.IsSteinhartHart = tti.IsSteinhartHart;
                ncalc.PolynomialOrder = 3;
                // A missing Rtn or Tn becomes 0. Rtn is multiplied by 1000, the same factor
                // applied to each UUT average below. For example, an Rtn of 10 gives an Rn of
                // 10000.
                ncalc.Rn = (tti.Rtn ?? 0)*1000;
                ncalc.Tn = tti.Tn ?? 0;
                foreach (TemperatureDUTSetPointDataFinalResultBase t in SetPointDatas) {
                    // Each point pairs the real temperature with the scaled UUT average, one entry
                    // per set point, in list order.
                    standardMachineRtData.Add(new KeyValuePair<double, double>(t.RealTemperature,t.UUTAverage*1000));
                }
                NTCCoefficientParams coefficients = new NTCCoefficientParams();
                // Fills coefficients from the fitted data. The B-value flag is passed along again.
                Cal2.MetrologyBase.Temperatures.Conversions.NTC_Converter.GetCoefficients(ncalc, standardMachineRtData, out coefficients, (TestData.UUTInfo as TemperatureUUTInfo).Accuracy.IsThermistorTestBValue);
               
                // The accepted band is Bp ± BValueTolerance percent. For example, a Bp of 3950
                // with a tolerance of 1 gives a band from 3910.5 to 3989.5, so a fitted Beta of
                // 4000 fails. A NaN Beta also fails.
                if (double.IsNaN(coefficients.Beta) ||
                    tti.Bp * (1 + uutInfo.Accuracy.BValueTolerance / 100) < coefficients.Beta ||
                    tti.Bp * (1 - uutInfo.Accuracy.BValueTolerance / 100) > coefficients.Beta) {
                        result = false;
                }
            }
            // Whether the failure came from a set point or from the B value, the same generic
            // invalid-data line is appended.
            if (!result) {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INVALID_DATA"));
                return false;
            }
            return true;
        }
    }

    
    /// <summary>
    /// JJG 874-2007.数显式温度指示控制仪-记录测试项
    /// </summary>
    [Serializable]
    public class JJG874_2007_SwitchTestDataItem : TemperatureSwitchTestDataItemBase {

        /// <summary>
        /// This switch variant derives from the switch base, so none of the indicator verdict logic
        /// above applies to it. It only supplies its set-point type.
        /// </summary>
        public JJG874_2007_SwitchTestDataItem(TestDataBase testData) : 
            base(testData) {
        }

        /// <summary>
        /// Names the switch set-point type used for JJG 874-2007 digital indicating controllers.
        /// </summary>
        public override Type SetPointDataReflectionType {
            get {
                return typeof(TemperatureIndicationControllerSwitchSetPointData);
            }
        }
     }

    /// <summary>
    /// JJG 874-2007.数显式温度指示控制仪-记录测试项
    /// </summary>
    [Serializable]
    public class JJG874_2007_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase {

        public JJG874_2007_IndicatorTestDataItem(TestDataBase testData) : 
            base(testData) {
        }

        /// <summary>
        /// The indicator counterpart of the switch item above. It reuses the base verdict logic
        /// unchanged and differs only in its set-point type.
        /// </summary>
        public override Type SetPointDataReflectionType {
            get {
                return typeof(TemperatureIndicationControllerSetPointDataFinalResult);
            }
        }
    }

    /// <summary>
    /// JJG 351-1996.廉金属热电偶记录测试项
    /// </summary>
    [Serializable]
    public class JJG351_1996_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase {

        public JJG351_1996_IndicatorTestDataItem(TestDataBase testData) : 
            base(testData) {
        }

        /// <summary>
        /// Supplies the set-point type for base-metal thermocouples. The base calculation itself is
        /// unchanged.
        /// </summary>
        public override Type SetPointDataReflectionType {
            get {
                return typeof(CheapMetalTCSetPointDataFinalResult);
            }
        }
    }

    /// <summary>
    /// JJG 130-2011.工作玻璃液体温度计-记录测试项
    /// </summary>
    [Serializable]
    public class JJG130_2011_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase {

        public JJG130_2011_IndicatorTestDataItem(TestDataBase testData) : 
            base(testData) {
        }

        /// <summary>
        /// Supplies the set-point type for working glass-liquid thermometers.
        /// </summary>
        public override Type SetPointDataReflectionType {
            get {
                return typeof(GlassLiquidThermometerSetPointDataFinalResult);
            }
        }
    }

    /// <summary>
    /// JJG 111-2003.体温计-记录测试项
    /// </summary>
    [Serializable]
    public class JJG111_2003_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase {

        public JJG111_2003_IndicatorTestDataItem(TestDataBase testData) : 
            base(testData) {
        }

        /// <summary>
        /// Supplies the set-point type for clinical thermometers.
        /// </summary>
        public override Type SetPointDataReflectionType {
            get {
                return typeof(ClinicalThermometerSetPointDataFinalResult);
            }
        }
    }


    /// <summary>
    /// JJG 1409-2013.表面温度计-记录测试项
    /// </summary>
    [Serializable]
    public class JJG1409_2013_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase {

        public JJG1409_2013_IndicatorTestDataItem(TestDataBase testData) : 
            base(testData) {
        }

        /// <summary>
        /// Supplies the set-point type for surface thermometers.
        /// </summary>
        public override Type SetPointDataReflectionType {
            get {
                return typeof(SurfaceThermometerSetPointDataFinalResult);
            }
        }
    }

    /// <summary>
    /// JBT 8450-2005.绕组温度计-记录测试项
    /// </summary>
    [Serializable]
    public class JBT8450_2005_SwitchTestDataItem : TemperatureSwitchTestDataItemBase {

        /// <summary>
        /// Like the other switch item, this one relies on the switch base and only supplies its
        /// set-point type.
        /// </summary>
        public JBT8450_2005_SwitchTestDataItem(TestDataBase testData) : 
            base(testData) {
        }

        /// <summary>
        /// Names the switch set-point type for winding thermometers.
        /// </summary>
        public override Type SetPointDataReflectionType {
            get {
                return typeof(TransformerWindingThermometerSwitchSetPointData);
            }
        }
    }

    /// <summary>
    /// JJG 310-2002.压力式温度计-记录测试项
    /// </summary>
    [Serializable]
    public class JJG310_2002_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase {

        public JJG310_2002_IndicatorTestDataItem(TestDataBase testData) : 
            base(testData) {
        }

        /// <summary>
        /// Supplies the set-point type for pressure-filled thermometers.
        /// </summary>
        public override Type SetPointDataReflectionType {
            get {
                return typeof(PressureFilledThermometerSetPointDataFinalResult);
            }
        }
    }

    /// <summary>
    /// JJG 141-2013.工作贵金属热电偶-记录测试项
    /// </summary>
    [Serializable]
    public class JJG141_2013_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase {

        public JJG141_2013_IndicatorTestDataItem(TestDataBase testData) : 
            base(testData) {
        }

        /// <summary>
        /// Supplies the set-point type for working noble-metal thermocouples. The reading error,
        /// hysteresis and difference verdicts come from the base unchanged.
        /// </summary>
        public override Type SetPointDataReflectionType {
            get {
                return typeof(NobleMetalTCSetPointDataFinalResult);
            }
        }
    }
}
