/*
 * Holds the verification data for a medical electronic thermometer: a set of pass/fail visual and
 * function check items plus one indicator item that carries the temperature-error readings. The
 * constructor creates or re-initializes every item from the calibration item settings, then sizes
 * decimal digits from the thermometer info. Calculate gathers the not-passed notes from the check
 * items and the indicator into NoPassContent and derives the overall TestResult from the TestItems
 * list. The clear, mapping, profile and uncertainty methods mostly forward to the indicator item,
 * so TestItemOfIndicator must exist before any of them runs.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Selbera.Domain;
using System.Data;
using System.Windows;

using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures {
    [Serializable]
    public class JJG1162_2019_TestData : TemperatureTestData {
        /// <summary>
        /// 初始化醫用電子體溫計檢定數據類
        /// </summary>
        /// <param name="uutInfo">受檢醫用電子體溫計相關資訊類</param>
        /// <param name="profile">標準輪廓資訊類</param>
        /// <param name="calItemsSetting">校正項目集合</param>
        public JJG1162_2019_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile) {
                
            // Items are built before Initialize because InitializeDecimalDigits calls
            // TestItemOfIndicator.InitializeDecimalDigits, which needs the indicator item to
            // exist.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        /// <summary>
        /// A new collection is built on every get, so adding to or removing from it changes nothing
        /// here. It holds eight items, the indicator last, and is the list that Calculate and
        /// IsValidData scan for the overall verdict.
        /// </summary>
        public override ObservableCollection<Cal2.DomainModel.Calibration.TestItem.TestItemBase> TestItems {
            get {
                return new ObservableCollection<DomainModel.Calibration.TestItem.TestItemBase>() { TestItemOfAppearanceCheck, TestItemOfDisplayRange, TestItemOfDisplayResolution, TestItemOfMeasurementReminder, TestItemOfOverrangeReminder, TestItemOfKeepMaximum, TestItemOfAutoStop, TestItemOfIndicator };
            }
        }

        /// <summary>
        /// Holds the same items as TestItems but without the indicator item, giving seven entries.
        /// </summary>
        public override ObservableCollection<Cal2.DomainModel.Calibration.TestItem.TestItemBase> VisualTestItems {
            get {
                return new ObservableCollection<DomainModel.Calibration.TestItem.TestItemBase>() { TestItemOfAppearanceCheck, TestItemOfDisplayRange, TestItemOfDisplayResolution, TestItemOfMeasurementReminder, TestItemOfOverrangeReminder, TestItemOfKeepMaximum, TestItemOfAutoStop };
            }
        }

        /// <summary>
        /// Each check item below keeps its value in a backing field, and its setter goes through
        /// the base SetPropertyValue with a lambda naming the property.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// 外觀檢查測試項目資料
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        private TestResultItemWithBool _TestItemOfDisplayRange;
        /// <summary>
        /// 顯示區間測試項目資料
        /// </summary>
        public TestResultItemWithBool TestItemOfDisplayRange {
            get { return _TestItemOfDisplayRange; }
            set { SetPropertyValue(ref _TestItemOfDisplayRange, value, () => TestItemOfDisplayRange); }
        }

        private TestResultItemWithBool _TestItemOfDisplayResolution;
        /// <summary>
        /// 顯示解析度測試項目資料
        /// </summary>
        public TestResultItemWithBool TestItemOfDisplayResolution {
            get { return _TestItemOfDisplayResolution; }
            set { SetPropertyValue(ref _TestItemOfDisplayResolution, value, () => TestItemOfDisplayResolution); }
        }

        private TestResultItemWithBool _TestItemOfMeasurementReminder;
        /// <summary>
        /// 測量提醒功能測試項目資料
        /// </summary>
        public TestResultItemWithBool TestItemOfMeasurementReminder {
            get { return _TestItemOfMeasurementReminder; }
            set { SetPropertyValue(ref _TestItemOfMeasurementReminder, value, () => TestItemOfMeasurementReminder); }
        }

        private TestResultItemWithBool _TestItemOfOverrangeReminder;
        /// <summary>
        /// 過高溫提醒功能測試項目資料
        /// </summary>
        public TestResultItemWithBool TestItemOfOverrangeReminder {
            get { return _TestItemOfOverrangeReminder; }
            set { SetPropertyValue(ref _TestItemOfOverrangeReminder, value, () => TestItemOfOverrangeReminder); }
        }

        private TestResultItemWithBool _TestItemOfKeepMaximum;
        /// <summary>
        /// 保持最高溫功能測試項目資料
        /// </summary>
        public TestResultItemWithBool TestItemOfKeepMaximum {
            get { return _TestItemOfKeepMaximum; }
            set { SetPropertyValue(ref _TestItemOfKeepMaximum, value, () => TestItemOfKeepMaximum); }
        }

        private TestResultItemWithBool _TestItemOfMemoryFunction;
        /// <summary>
        /// 記憶功能功能測試項目資料
        /// </summary>
        public TestResultItemWithBool TestItemOfMemoryFunction {
            get { return _TestItemOfMemoryFunction; }
            set { SetPropertyValue(ref _TestItemOfMemoryFunction, value, () => TestItemOfMemoryFunction); }
        }

        private TestResultItemWithBool _TestItemOfAutoStop;
        /// <summary>
        /// 自動關機功能功能測試項目資料
        /// </summary>
        public TestResultItemWithBool TestItemOfAutoStop
        {
            get { return _TestItemOfAutoStop; }
            set { SetPropertyValue(ref _TestItemOfAutoStop, value, () => TestItemOfAutoStop); }
        }

        private JJG1162_2019_IndicatorTestItem _TestItemOfIndicator;
        /// <summary>
        /// 測溫誤差測試項目資料
        /// </summary>
        public JJG1162_2019_IndicatorTestItem TestItemOfIndicator {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }
        #region method
        /// <summary>
        /// 初始化校正項目
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting) {
            // Each item is created only when still null, so calling this again on loaded data
            // keeps the existing result objects and only re-applies the settings to them.
            var settings = GetCurrentCalItemsSetting(calItemsSetting);

            //外觀檢查
            if (TestItemOfAppearanceCheck == null) TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            // The setting is matched by the item's CalibrationItemCode. FirstOrDefault passes null
            // to Initialize when no setting carries that code.
            TestItemOfAppearanceCheck.Initialize(settings.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            //顯示區間
            if (TestItemOfDisplayRange == null) TestItemOfDisplayRange = new TestResultItemWithBool("DisplayRange");
            TestItemOfDisplayRange.Initialize(settings.Where(t => t.Code == TestItemOfDisplayRange.CalibrationItemCode).FirstOrDefault());

            //顯示解析度
            if (TestItemOfDisplayResolution == null) TestItemOfDisplayResolution = new TestResultItemWithBool("DisplayResolution");
            TestItemOfDisplayResolution.Initialize(settings.Where(t => t.Code == TestItemOfDisplayResolution.CalibrationItemCode).FirstOrDefault());

            //測量提醒功能
            if (TestItemOfMeasurementReminder == null) TestItemOfMeasurementReminder = new TestResultItemWithBool("MeasurementReminder");
            TestItemOfMeasurementReminder.Initialize(settings.Where(t => t.Code == TestItemOfMeasurementReminder.CalibrationItemCode).FirstOrDefault());

            //過高溫提醒功能
            if (TestItemOfOverrangeReminder == null) TestItemOfOverrangeReminder = new TestResultItemWithBool("OverrangeReminder");
            TestItemOfOverrangeReminder.Initialize(settings.Where(t => t.Code == TestItemOfOverrangeReminder.CalibrationItemCode).FirstOrDefault());

            //保持最高溫功能
            if (TestItemOfKeepMaximum == null) TestItemOfKeepMaximum = new TestResultItemWithBool("KeepMaximum");
            TestItemOfKeepMaximum.Initialize(settings.Where(t => t.Code == TestItemOfKeepMaximum.CalibrationItemCode).FirstOrDefault());

            //記憶功能
            if (TestItemOfMemoryFunction == null) TestItemOfMemoryFunction = new TestResultItemWithBool("MemoryFunction");
            TestItemOfMemoryFunction.Initialize(settings.Where(t => t.Code == TestItemOfMemoryFunction.CalibrationItemCode).FirstOrDefault());

            //自動關機
            if (TestItemOfAutoStop == null) TestItemOfAutoStop = new TestResultItemWithBool("AutoStop");
            TestItemOfAutoStop.Initialize(settings.Where(t => t.Code == TestItemOfAutoStop.CalibrationItemCode).FirstOrDefault());

            //測溫誤差
            if (TestItemOfIndicator == null) TestItemOfIndicator = new JJG1162_2019_IndicatorTestItem(this);
            if (TestItemOfIndicator.IsCheck) {
                // A newly created reading-error item starts already checked and InCalibration, so
                // it takes part in calibration without being matched against a setting.
                if (TestItemOfIndicator.TestItemOfReadingError == null) TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null) TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                // The hysteresis item is set up from the full settings list together with
                // IsRoundTrip, so its behaviour follows whether round-trip readings are taken.
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(settings, IsRoundTrip);
                if (TestItemOfIndicator.TestItemOfDataDifference == null) TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                // The flag passed here is true only for more than one group. With Groups = 3 it is
                // true; with Groups = 1 it is false, so a single group does not turn the
                // repeatability item on through this flag.
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(settings, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
            }
            else {
                // When the indicator is not checked, all three sub-items are replaced with fresh
                // objects, which throws away any earlier readings or state they held.
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }
        }

        public override void Initialize() {
            InitializeDecimalDigits();
        }

        public override void InitilizeProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase profile) {
            // A null profile is ignored and the current Profile is left as it is.
            if (profile == null) return;

            Profile = profile;

            // The indicator is initialized from the profile only if it already exists; otherwise
            // only Profile is stored.
            if (TestItemOfIndicator != null) TestItemOfIndicator.Initialize(profile);
        }

        public override void UpdateProfile(TemperatureCalibrationProfile profile) {
            if (profile == null) return;

            Profile = profile;

            // Unlike InitilizeProfile, this calls Update on the indicator, passing the temperature
            // profile rather than the base profile.
            TestItemOfIndicator?.Update(profile);
        }

        /// <summary>
        /// 根據uutInfo初始化小數位數
        /// </summary>
        public override void InitializeDecimalDigits() {
            // Without UUT info the digit counts keep their current values and the indicator is not
            // touched.
            if (UUTInfo == null) return;
            MedicalElectronicThermometerInfo info = UUTInfo as MedicalElectronicThermometerInfo;
            // The UUT works with one digit more than GetDataDigits returns for the resolution. For
            // example, if GetDataDigits gives 1, UUTDecimalDigits becomes 2, and
            // UUTDecimalDigits_T is set to the same value.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution) + 1;
            UUTDecimalDigits_T = UUTDecimalDigits;
            TestItemOfIndicator.InitializeDecimalDigits();
        }

        /// <summary>
        /// 計算測試數據
        /// </summary>
        /// <returns></returns>
        public override bool Calculate() {
            // Each check item in UnPass state adds one line made of its localized label followed
            // by its AdditionalNote. Items in any other state add nothing.
            StringBuilder noPassContentSb = new StringBuilder();
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass) noPassContentSb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE") + TestItemOfAppearanceCheck.AdditionalNote);
            if (TestItemOfDisplayRange.TestItemStatus == CalibrationRecordTestItemStatus.UnPass) noPassContentSb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_DISPLAYRANGE_UNQUALIFIED") + TestItemOfDisplayRange.AdditionalNote);
            if (TestItemOfDisplayResolution.TestItemStatus == CalibrationRecordTestItemStatus.UnPass) noPassContentSb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_DISPLAYRESOLUTION_UNQUALIFIED") + TestItemOfDisplayResolution.AdditionalNote);
            if (TestItemOfMeasurementReminder.TestItemStatus == CalibrationRecordTestItemStatus.UnPass) noPassContentSb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_MEASUREMENTREMINDER_UNQUALIFIED") + TestItemOfMeasurementReminder.AdditionalNote);
            if (TestItemOfOverrangeReminder.TestItemStatus == CalibrationRecordTestItemStatus.UnPass) noPassContentSb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_OVERRANGEREMINDER_UNQUALIFIED") + TestItemOfOverrangeReminder.AdditionalNote);
            if (TestItemOfKeepMaximum.TestItemStatus == CalibrationRecordTestItemStatus.UnPass) noPassContentSb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_KEEPMAXIMUM_UNQUALIFIED") + TestItemOfKeepMaximum.AdditionalNote);
            if (TestItemOfMemoryFunction.TestItemStatus == CalibrationRecordTestItemStatus.UnPass) noPassContentSb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_MEMORYFUNCTION") + TestItemOfMemoryFunction.AdditionalNote);
            if (TestItemOfAutoStop.TestItemStatus == CalibrationRecordTestItemStatus.UnPass) noPassContentSb.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_AUTOSTOP_UNQUALIFIED") + TestItemOfAutoStop.AdditionalNote);

            // The indicator appends its own not-passed lines to the same builder and runs before
            // TestItems is scanned, since the indicator is one of the scanned items.
            TestItemOfIndicator.Calculate(noPassContentSb);

            NoPassContent = noPassContentSb.ToString();

            // Every item in TestItems must be Pass or NotCalibration. For example, all Pass with
            // AutoStop NotCalibration gives Pass, while a single item still InCalibration or
            // UnPass gives UnPass.
            var visualPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (visualPass) {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return visualPass;
        }


        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder) {
            // Only the indicator is recalculated. TestResult and NoPassContent are left unchanged,
            // and the return value follows the same Pass-or-NotCalibration rule as Calculate.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }


        /// <summary>
        /// 清除數據
        /// </summary>
        public override void Clear() {
            // The overall result goes back to InCalibration and the not-passed text is emptied.
            // The visual and function check items keep their states.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfIndicator != null) {
                // Clearing the data is handed to the indicator, and only when it exists.
                TestItemOfIndicator.ClearData();
            }
        }

        /// <summary>
        /// 清除所有檢定結果數據(保留檢定點資料）
        /// </summary>
        public override void ClearResultData() {
            // The overall result and text are reset in the same way as Clear. The difference lies
            // only in which indicator method is called.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfIndicator != null) {
                TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// 數據是否有效
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData() {
            // If every item was skipped, there is nothing calibrated and the data counts as
            // invalid.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            // When the visual items do not pass, the data is accepted without checking the
            // indicator readings. Only when they pass must the indicator data also be valid.
            if (!GetIsVisualTestItemPass()) return true;
            if (!TestItemOfIndicator.IsValidData()) return false;
            return true;
        }

        /// <summary>
        /// 復歸測試數據
        /// </summary>
        public override void AssignmentData() {
            // Restoring the test data is left entirely to the indicator.
            TestItemOfIndicator.AssignmentData();
        }

        /// <summary>
        /// 進行資料內容對應
        /// </summary>                
        public override void DataMapping() {
            // The base mapping runs first, then the indicator maps itself against this test data.
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData() {
            base.UpdateAllSetPointDataReferenceToTestData();
            // Set point references are refreshed only for a checked indicator that has set point
            // data.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null) {
                foreach (TemperatureDUTSetPointDataFinalResultBase setPointData in TestItemOfIndicator.SetPointDatas) {
                    // Null set points, and set points without round-trip data, are skipped. Every
                    // round-trip entry of the rest is pointed back at this test data.
                    if (setPointData != null && setPointData.RoundTripSetPointData != null)
                        foreach (TemperatureDUTRoundTripSetPointDataBase latestSetPoint in setPointData.RoundTripSetPointData) {
                            UpdateSetPointDataReferenceToTestData(latestSetPoint);
                        }
                }
            }
        }


        #endregion


        #region 不確定度

        /// <summary>
        /// 取得溫度誤差重複性分量來源資料
        /// </summary>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID) {
            // The set point index is not passed on. The base overload is given the indicator item
            // as the source of the readings.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }
        /// <summary>
        /// 取得溫度誤差重複性的來源資料
        /// </summary>
        /// <param name="dataSourceTypeID">資料來源類型</param>
        /// <param name="setPointData">指定溫度</param>
        /// <param name="Datas">取得的值集合</param>  
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit) {
            // Only FromData (the UUT readings) and FromRefData (the reference temperature
            // readings) fill Datas. Any other source leaves the collection unchanged.
            TypeAComponentDataSource dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSource == TypeAComponentDataSource.FromData) {
                var tempData = (setPointData as MedicalElectronicThermometerSetPointData).UUTData;
                // All is used only to visit every reading. The lambda always returns true, so the
                // scan never stops early.
                tempData.All(t => {
                    try {
                        // The reading is parsed as a quantity in the set point's unit and
                        // converted to targetUnit, and its decimal digits are kept.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch {
                        // If parsing or conversion throws, the raw reading is added unconverted,
                        // so the collection still gets one entry per reading.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
            else if (dataSource == TypeAComponentDataSource.FromRefData) {
                // The reference readings go through the same parse, convert and fallback steps as
                // the UUT readings above.
                var tempData = (setPointData as MedicalElectronicThermometerSetPointData).RefTemperatureData;
                tempData.All(t => {
                    try {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
        }

         
        #endregion
    }
}
