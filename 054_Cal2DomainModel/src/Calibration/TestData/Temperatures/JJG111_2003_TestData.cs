/*
 * Holds the visual-inspection results and indicator data for one clinical thermometer calibration
 * record, and derives an overall pass or fail from them. The constructor creates or reuses nine
 * pass/fail check items and one indicator item through InitialCalibrationItems, matching each to a
 * calibration-item setting by its code. It then sets decimal digits from the UUT resolution.
 * Calculate collects a localized message for each failed check, plus the indicator's own messages,
 * into NoPassContent and sets TestResult. Most other overrides pass profile changes, clearing,
 * validation, mapping and uncertainty-data extraction on to the indicator item, whose set points
 * hold the readings.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Selbera.Domain;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.Metro;
using Cal2.Device.Interfaces.MultiMedia;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using CalibrationRecordTestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// JJG111-2003
    /// </summary>
    [Serializable]
    public class JJG111_2003_TestData : TemperatureTestData
    {
        #region Private Fields
        /// <summary>
        /// Each field backs the property of the same name and stays null until
        /// InitialCalibrationItems creates it; from then on Calculate and the TestItems list read
        /// them without null checks.
        /// </summary>
        private TestResultItemWithBool _TestItemOfScaleAndMark;
        private TestResultItemWithBool _TestItemOfGlassRod;
        private TestResultItemWithBool _TestItemOfInternalScaleAndCasing;
        private TestResultItemWithBool _TestItemOfTopOfClinicalThermometer;
        private TestResultItemWithBool _TestItemOfBulb;
        private TestResultItemWithBool _TestItemOfTemperatureFluid;
        private TestResultItemWithBool _TestItemOfLiquidBreak;
        private TestResultItemWithBool _TestItemOfLiquidDrop;
        private TestResultItemWithBool _TestItemOfLiquidFixed;
        /// <summary>
        /// Composite item that owns the reading, hysteresis and data-difference sub-items and the
        /// indicator set points.
        /// </summary>
        private JJG111_2003_IndicatorTestDataItem _TestItemOfIndicator;
        #endregion

        #region Constructors
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public JJG111_2003_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // The order matters: Initialize calls InitializeDecimalDigits, which calls
            // TestItemOfIndicator.InitializeDecimalDigits, so the indicator must already exist.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// 检定项数据
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every get, so changing it does not change the
                // record. Callers holding an earlier instance keep the old item references after
                // an item is replaced. All ten items are listed, with the indicator placed after
                // the temperature-fluid check.
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfScaleAndMark,
                    TestItemOfGlassRod,
                    TestItemOfInternalScaleAndCasing,
                    TestItemOfTopOfClinicalThermometer,
                    TestItemOfBulb,
                    TestItemOfTemperatureFluid,
                    TestItemOfIndicator,
                    TestItemOfLiquidBreak,
                    TestItemOfLiquidDrop,
                    TestItemOfLiquidFixed,
                };
            }
        }

        /// <summary>
        /// The same list without the indicator: only the nine pass/fail visual checks. It is
        /// likewise rebuilt on each get.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfScaleAndMark,
                    TestItemOfGlassRod,
                    TestItemOfInternalScaleAndCasing,
                    TestItemOfTopOfClinicalThermometer,
                    TestItemOfBulb,
                    TestItemOfTemperatureFluid,
                    TestItemOfLiquidBreak,
                    TestItemOfLiquidDrop,
                    TestItemOfLiquidFixed,
                };
            }
        }

        /// <summary>
        /// 刻度与标号检查
        /// </summary>
        public TestResultItemWithBool TestItemOfScaleAndMark
        {
            get { return _TestItemOfScaleAndMark; }
            // SetPropertyValue stores the value, and the lambda names which property changed.
            // Every property below follows the same pattern.
            set { this.SetPropertyValue(ref _TestItemOfScaleAndMark, value, () => TestItemOfScaleAndMark); }
        }

        /// <summary>
        /// 玻璃温度计玻璃杆应无脱节和钢印和零点尺寸数据不清、无标号
        /// </summary>
        public TestResultItemWithBool TestItemOfGlassRod
        {
            get { return _TestItemOfGlassRod; }
            set { this.SetPropertyValue(ref _TestItemOfGlassRod, value, () => TestItemOfGlassRod); }
        }

        /// <summary>
        /// 玻璃温度计内标尺和玻璃杆应固紧和透明保护壳不应破损，应有与示值范围相对应的标尺，标尺数值金属体温计,内标尺应完好、固紧、顺向,金属体温计测温指针顺时旋转应无卡阻现象,指针复位后,指针indicator应位于第0 ℃刻线处,金属体温计保护壳应无变形、弯曲、划痕和裂纹
        /// </summary>
        public TestResultItemWithBool TestItemOfInternalScaleAndCasing
        {
            get { return _TestItemOfInternalScaleAndCasing; }
            set { this.SetPropertyValue(ref _TestItemOfInternalScaleAndCasing, value, () => TestItemOfInternalScaleAndCasing); }
        }

        public TestResultItemWithBool TestItemOfTopOfClinicalThermometer
        {
            get { return _TestItemOfTopOfClinicalThermometer; }
            set { this.SetPropertyValue(ref _TestItemOfTopOfClinicalThermometer, value, () => TestItemOfTopOfClinicalThermometer); }
        }

        public TestResultItemWithBool TestItemOfBulb
        {
            get { return _TestItemOfBulb; }
            set { this.SetPropertyValue(ref _TestItemOfBulb, value, () => TestItemOfBulb); }
        }

        public TestResultItemWithBool TestItemOfTemperatureFluid
        {
            get { return _TestItemOfTemperatureFluid; }
            set { this.SetPropertyValue(ref _TestItemOfTemperatureFluid, value, () => TestItemOfTemperatureFluid); }
        }

        public TestResultItemWithBool TestItemOfLiquidBreak
        {
            get { return _TestItemOfLiquidBreak; }
            set { this.SetPropertyValue(ref _TestItemOfLiquidBreak, value, () => TestItemOfLiquidBreak); }
        }

        public TestResultItemWithBool TestItemOfLiquidDrop
        {
            get { return _TestItemOfLiquidDrop; }
            set { this.SetPropertyValue(ref _TestItemOfLiquidDrop, value, () => TestItemOfLiquidDrop); }
        }

        public TestResultItemWithBool TestItemOfLiquidFixed
        {
            get { return _TestItemOfLiquidFixed; }
            set { this.SetPropertyValue(ref _TestItemOfLiquidFixed, value, () => TestItemOfLiquidFixed); }
        }

        public JJG111_2003_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { this.SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }
        #endregion

        #region Private Methods
        public override void InitialCalibrationItems(
            ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // The filtered settings are the lookup source for every item initialized below.
            var calItems = GetCurrentCalItemsSetting(calItemsSetting);

            // An existing item is reused rather than replaced, so a repeat call only
            // re-initializes it against the new settings.
            if (TestItemOfScaleAndMark == null)
                TestItemOfScaleAndMark =
                    new TestResultItemWithBool("ScaleAndMark");

            // FirstOrDefault takes the first setting whose code matches. If none matches, null is
            // passed to Initialize.
            TestItemOfScaleAndMark.Initialize(
                    calItems.Where(
                        t => t.Code == TestItemOfScaleAndMark.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfGlassRod == null)
                TestItemOfGlassRod =
                    new TestResultItemWithBool("GlassRod");

            TestItemOfGlassRod.Initialize(
                    calItems.Where(
                        t => t.Code == TestItemOfGlassRod.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfInternalScaleAndCasing == null)
                TestItemOfInternalScaleAndCasing =
                    new TestResultItemWithBool("InternalScaleAndCasing");

            TestItemOfInternalScaleAndCasing.Initialize(
                    calItems.Where(
                        t => t.Code == TestItemOfInternalScaleAndCasing.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfTopOfClinicalThermometer == null)
                TestItemOfTopOfClinicalThermometer =
                    new TestResultItemWithBool("TopOfClinicalThermometer");

            TestItemOfTopOfClinicalThermometer.Initialize(
                    calItems.Where(
                        t => t.Code == TestItemOfTopOfClinicalThermometer.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfBulb == null)
                TestItemOfBulb =
                    new TestResultItemWithBool("Bulb");

            TestItemOfBulb.Initialize(
                    calItems.Where(
                        t => t.Code == TestItemOfBulb.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfTemperatureFluid == null)
                TestItemOfTemperatureFluid =
                    new TestResultItemWithBool("TemperatureFluid");

            TestItemOfTemperatureFluid.Initialize(
                    calItems.Where(
                        t => t.Code == TestItemOfTemperatureFluid.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfLiquidBreak == null)
                TestItemOfLiquidBreak =
                    new TestResultItemWithBool("LiquidBreak");
            TestItemOfLiquidBreak.Initialize(
                    calItems.Where(
                        t => t.Code == TestItemOfLiquidBreak.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfLiquidDrop == null)
                TestItemOfLiquidDrop =
                    new TestResultItemWithBool("LiquidDrop");
            TestItemOfLiquidDrop.Initialize(
                    calItems.Where(
                        t => t.Code == TestItemOfLiquidDrop.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfLiquidFixed == null)
                TestItemOfLiquidFixed =
                    new TestResultItemWithBool("LiquidFixed");
            TestItemOfLiquidFixed.Initialize(
                    calItems.Where(
                        t => t.Code == TestItemOfLiquidFixed.CalibrationItemCode).FirstOrDefault());

            // The indicator receives this record as its owner. Unlike the check items, it is not
            // initialized from a setting here.
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJG111_2003_IndicatorTestDataItem(this);

            // Only a checked indicator gets configured sub-items. Otherwise the else branch
            // replaces all three with fresh, unconfigured ones.
            if (TestItemOfIndicator.IsCheck)
            {
                #region Indicator
                //设定点误差
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError =
                        new TestResultItemWithError("ReadingError")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };

                //回程误差

                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                    TestItemOfIndicator.TestItemOfHysteresisError =
                        new TestResultItemWithError("HysteresisError");

                // The hysteresis sub-item is initialized from the full settings list and the
                // record's IsRoundTrip flag.
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(
                        calItems,
                        IsRoundTrip);


                //数据差
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                    TestItemOfIndicator.TestItemOfDataDifference =
                        new TestResultItemWithError("RepeatabilityError");

                // The data-difference flag is true only when the profile has more than one group.
                // For example, Groups = 2 gives true and Groups = 1 gives false, since a single
                // group has nothing to compare.
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(
                    calItems,
                    TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
                #endregion
            }
            else
            {
                // Any previously configured sub-items and their state are discarded whenever the
                // indicator is not checked.
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }

            // TestItems and VisualTestItems are rebuilt on every get, so raising change
            // notifications makes bound views fetch lists with the new item references.
            RaisePropertyChanged("VisualTestItems");
            RaisePropertyChanged("TestItems");
        }

        /// <summary>
        /// Only the decimal digits are set here. The items themselves are prepared in
        /// InitialCalibrationItems.
        /// </summary>
        public override void Initialize()
        {
            //初始化小数位数
            this.InitializeDecimalDigits();
        }

        /// <summary>
        /// A null profile is ignored and leaves the current Profile unchanged. The indicator is
        /// initialized from the profile only if it exists.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null) return;
            this.Profile = profile;
            if (this.TestItemOfIndicator != null)
                this.TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// This mirrors InitilizeProfile, but calls Update on the indicator, skipping it when the
        /// indicator is null.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null) return;
            this.Profile = profile;
            this.TestItemOfIndicator?.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            // Without UUT info, the decimal digits and the indicator's digits stay as they were.
            if (this.UUTInfo == null) return;
            // UUTInfo must be a ClinicalThermometerInfo. The as-cast yields null for any other
            // type, and the next line then dereferences it.
            var info = UUTInfo as ClinicalThermometerInfo;
            // One digit more than the resolution gives. For example, if GetDataDigits returns 1,
            // UUTDecimalDigits becomes 2.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution) + 1;

            // The _T digits are kept equal to the UUT digits.
            this.UUTDecimalDigits_T = this.UUTDecimalDigits;
            // The indicator must exist at this point, because it is called without a null check.
            TestItemOfIndicator.InitializeDecimalDigits();

        }

        public override bool Calculate()
        {
            // Gathers one line per failure. Its text becomes NoPassContent after all checks and
            // the indicator have added their lines.
            var noPassStringBuilder = new System.Text.StringBuilder();
            #region 检查
            // Only the UnPass status adds a line, made of the localized failure text followed by
            // the item's AdditionalNote. Pass, NotCalibration and InCalibration add nothing.
            if (TestItemOfScaleAndMark.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString(@"LANG_MODULE_DATACENTER_TESTITEM_SCALEANDMARKUNQUALIFIED") + TestItemOfScaleAndMark.AdditionalNote);

            if (TestItemOfGlassRod.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString(@"LANG_MODULE_DATACENTER_TESTITEM_GLASSRODUNQUALIFIED") + TestItemOfGlassRod.AdditionalNote);

            if (TestItemOfInternalScaleAndCasing.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString(@"LANG_MODULE_DATACENTER_TESTITEM_INTERNALSCALEANDCASINGUNQUALIFIED") + TestItemOfInternalScaleAndCasing.AdditionalNote);

            if (TestItemOfTopOfClinicalThermometer.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString(@"LANG_MODULE_DATACENTER_TESTITEM_TOPOFCLINICALTHERMOMETERUNQUALIFIED") + TestItemOfTopOfClinicalThermometer.AdditionalNote);

            if (TestItemOfBulb.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString(@"LANG_MODULE_DATACENTER_TESTITEM_BULBUNQUALIFIED") + TestItemOfBulb.AdditionalNote);

            if (TestItemOfTemperatureFluid.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString(@"LANG_MODULE_DATACENTER_TESTITEM_TEMPERATUREFLUIDUNQUALIFIED") + TestItemOfTemperatureFluid.AdditionalNote);

            if (TestItemOfLiquidBreak.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString(@"LANG_MODULE_DATACENTER_TESTITEM_TEMPERATUREFLUID_BREAK_UNQUALIFIED") + TestItemOfLiquidBreak.AdditionalNote);

            if (TestItemOfLiquidDrop.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString(@"LANG_MODULE_DATACENTER_TESTITEM_TEMPERATUREFLUID_DROP_UNQUALIFIED") + TestItemOfLiquidDrop.AdditionalNote);

            if (TestItemOfLiquidFixed.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString(@"LANG_MODULE_DATACENTER_TESTITEM_TEMPERATUREFLUID_FIXED_UNQUALIFIED") + TestItemOfLiquidFixed.AdditionalNote);
            #endregion

            #region Indicator
            // The indicator appends its own failure lines to the same builder. This runs before
            // the overall check below, which reads the indicator's TestItemStatus together with
            // the other nine items.
            TestItemOfIndicator.Calculate(noPassStringBuilder);
            #endregion

            this.NoPassContent = noPassStringBuilder.ToString();

            // Every one of the ten items must be Pass or NotCalibration. For example, eight Pass
            // and two NotCalibration yields Pass, while a single InCalibration or UnPass item
            // yields UnPass.
            var result = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (result)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }

            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            // The return value equals TestResult == Pass.
            return result;
        }

        /// <summary>
        /// Evaluates the indicator alone. Failure lines go to the caller's builder, and TestResult
        /// and NoPassContent are left untouched.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            //Indicator
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            // Same pass rule as Calculate: Pass or NotCalibration count as passing.
            return this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// Resets the record-level result to InCalibration and clears the indicator's data. The
        /// nine check items keep their statuses.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (this.TestItemOfIndicator != null)
            {
                this.TestItemOfIndicator.ClearData();
            }
        }

        /// <summary>
        /// Same reset as Clear, except that the indicator clears only its result data, through
        /// ClearResultData.
        /// </summary>
        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (this.TestItemOfIndicator != null)
            {
                this.TestItemOfIndicator.ClearResultData();
            }
        }

        public override bool IsValidData()
        {
            #region
            // A record in which all ten items are NotCalibration holds nothing to report, so it is
            // invalid.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;
            // When the visual checks do not pass, the record is valid whatever the indicator
            // holds, because a failed visual check already decides the result.
            if (!GetIsVisualTestItemPass()) return true;
            // With the visual checks passing, the indicator's data must be valid as well.
            if (!this.TestItemOfIndicator.IsValidData()) return false;
            return true;
            #endregion
        }

        /// <summary>
        /// The indicator is the only item with data to assign.
        /// </summary>
        public override void AssignmentData()
        {
            //Indicator
            this.TestItemOfIndicator.AssignmentData();
        }

        /// <summary>
        /// Base mapping runs first, then the indicator maps its own data with this record as its
        /// source.
        /// </summary>
        public override void DataMapping()
        {
            base.DataMapping();
            this.TestItemOfIndicator.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // Only a checked indicator with set points is walked. Null set points and set points
            // without round-trip data are skipped.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var setPoint in TestItemOfIndicator.SetPointDatas)
                {
                    if (setPoint != null && setPoint.RoundTripSetPointData != null)
                    {
                        foreach (var item in setPoint.RoundTripSetPointData)
                        {
                            // Each round-trip entry is pointed back at this record, in addition to
                            // the set points the base method handles.
                            UpdateSetPointDataReferenceToTestData(item);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// setpointIndex is not passed on. Repeatability data always comes from the indicator item
        /// through the base overload.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData,
            ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // Turns the numeric ID into a data-source kind that selects which readings are
            // collected.
            var uut111_1998_dtct_dataSourceTypeID =
                   TypeAComponentDataSource.Parse(dataSourceTypeID);
            // FromData collects UUT readings and FromRefData collects reference temperatures. Any
            // other kind adds nothing to Datas. setPointData must be a
            // ClinicalThermometerSetPointData, since the as-cast result is used without a null
            // check.
            if (uut111_1998_dtct_dataSourceTypeID == TypeAComponentDataSource.FromData)
            {
                (setPointData as ClinicalThermometerSetPointData).UUTData.All(
                    t =>
                    {
                        // Each reading is parsed in the set point's temperature unit and converted
                        // to targetUnit. For example, a Celsius reading becomes its kelvin value
                        // when targetUnit is kelvin.
                        try
                        {
                            Datas.Add(new SetPointDataValue
                            {
                                DecimalDigits = t.DecimalDigits,
                                Value = (
                                PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit)
                                .ToUnit(targetUnit).Value)
                            });
                        }
                        catch
                        {
                            // If parsing or conversion throws, the raw value is added unchanged
                            // with its own decimal digits, so one bad reading does not stop the
                            // rest.
                            Datas.Add(new SetPointDataValue
                            {
                                DecimalDigits = t.DecimalDigits,
                                Value = t.Value
                            });
                        }
                        // All is used here as a loop. Returning true keeps it going through every
                        // reading.
                        return true;
                    });
            }
            else if (uut111_1998_dtct_dataSourceTypeID == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as ClinicalThermometerSetPointData).RefTemperatureData.All(
                   t =>
                   {
                       // Same conversion as above, applied to the reference temperatures in the
                       // set point's unit.
                       try
                       {
                           Datas.Add(new SetPointDataValue
                           {
                               DecimalDigits = t.DecimalDigits,
                               Value = (
                               PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit)
                               .ToUnit(targetUnit).Value)
                           });
                       }
                       catch
                       {
                           // The reference value is kept as recorded when conversion throws.
                           Datas.Add(new SetPointDataValue
                           {
                               DecimalDigits = t.DecimalDigits,
                               Value = t.Value
                           });
                       }
                       // Returning true makes All visit every reference reading.
                       return true;
                   });
            }
        }
    }
}
