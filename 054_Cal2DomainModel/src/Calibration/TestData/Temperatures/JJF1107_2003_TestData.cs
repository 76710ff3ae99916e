/*
 * Holds the results of a calibration whose UUT info is read as infrared thermometer info. It has
 * two top-level items: a boolean appearance check and an indicator item that owns reading,
 * hysteresis, repeatability and lab error sub-items. The constructor builds and initializes these
 * from the calibration item settings, then derives decimal digits from the UUT resolution.
 * Calculate collects appearance and indicator failure text into NoPassContent and sets TestResult
 * from both items. Mapping, assignment and reference collection work through the indicator item
 * and its set points.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJF1107_2003_TestData : TemperatureTestData
    {
        /// <summary>
        /// InitialCalibrationItems must run first, because InitializeDecimalDigits calls into
        /// TestItemOfIndicator.
        /// </summary>
        public JJF1107_2003_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);

            Initialize();
        }

        #region 属性

        /// <summary>
        /// A new collection is built on each get, with the appearance check first and the indicator
        /// second, so both take part in the pass and validity checks.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck, TestItemOfIndicator };
            }
        }

        /// <summary>
        /// Only the appearance check counts as a visual item.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck };
            }
        }

        private TestResultItemWithBool _TestItemOfAppearanceCheck;

        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get
            {
                return _TestItemOfAppearanceCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck);
            }
        }

        private JJF1107_2003_IndicatorTestDataItem _TestItemOfIndicator;

        public JJF1107_2003_IndicatorTestDataItem TestItemOfIndicator
        {
            get
            {
                return _TestItemOfIndicator;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator);
            }
        }
        #endregion

        /// <summary>
        /// The appearance check is always re-initialized from the setting whose Code matches its
        /// CalibrationItemCode, which is null when there is no match. When the indicator is
        /// checked, missing sub-items are created. Reading error takes its matching setting,
        /// hysteresis and repeatability take the whole list with false, and lab error starts
        /// checked and InCalibration. When the indicator is unchecked, the three error sub-items
        /// are replaced with fresh ones, discarding earlier data, while lab error is left alone.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> curCalItems = GetCurrentCalItemsSetting(calItemsSetting);
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            TestItemOfAppearanceCheck.Initialize(curCalItems.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJF1107_2003_IndicatorTestDataItem(this);
            if (TestItemOfIndicator.IsCheck)
            {

                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfReadingError.Initialize(curCalItems.Where(t => t.Code == TestItemOfIndicator.TestItemOfReadingError.CalibrationItemCode).FirstOrDefault());

                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                    TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(curCalItems, false);

                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                    TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(curCalItems, false);

                if (TestItemOfIndicator.TestItemOfLabError == null)
                    TestItemOfIndicator.TestItemOfLabError = new TestResultItemWithError("LabError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                    };
            }
            else
            {
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// A null profile is ignored; otherwise the indicator, if present, is initialized with the
        /// new profile.
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;
            Profile = profile;
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// As with InitilizeProfile, a null profile changes nothing. Here the existing indicator is
        /// passed to Update rather than Initialize.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            Profile = profile;
            TestItemOfIndicator?.Update(profile);
        }

        /// <summary>
        /// Without UUT info, the digits keep their previous values and the indicator is not
        /// touched. For example, if Resolution.GetDataDigits() returns 1, both UUTDecimalDigits and
        /// UUTDecimalDigits_T become 2.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            //测量不确定度为k=2的扩展不确定度，其不确定度分辨力较计量器具的MPE绝对值大1位。  ----JJG992《辐射测温仪检定》
            if (this.UUTInfo == null)
                return;
            InfraredThermometerInfo uUTInfo = this.UUTInfo as InfraredThermometerInfo;
            UUTDecimalDigits = uUTInfo.Resolution.GetDataDigits() + 1;
            UUTDecimalDigits_T = UUTDecimalDigits;
            TestItemOfIndicator.InitializeDecimalDigits();
        }


        #region 方法 Method

        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // The appearance failure is written first, followed by its additional note, so it
            // leads the failure text ahead of any indicator failures.
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            NoPassContent = noPassContentStringBuilder.ToString();

            // Both the appearance check and the indicator must be Pass or NotCalibration. A failed
            // appearance check alone is enough to make TestResult UnPass.
            bool isValid = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);//计算合格

            if (isValid)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return isValid;
        }

        /// <summary>
        /// This only appends indicator failures to the caller's builder and reports the indicator's
        /// status. The appearance check, TestResult and NoPassContent are left untouched.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// Only indicator data and the overall result are reset; the appearance check's status and
        /// note stay as they were.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null)
            {
                TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// The data is invalid when both items are NotCalibration. When the visual appearance check
        /// does not pass, true is returned without looking at the indicator data.
        /// </summary>
        public override bool IsValidData()
        {
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;
            if (!GetIsVisualTestItemPass())
                return true;
            if (!TestItemOfIndicator.IsValidData()) return false;
            return true;
        }
        public override void AssignmentData()
        {
            TestItemOfIndicator.AssignmentData();
        }

        public override void DataMapping()
        {
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
        }

        /// <summary>
        /// Each round-trip set point under every indicator set point goes to the base
        /// UpdateSetPointDataReferenceToTestData. Null set points and set points without round-trip
        /// data are skipped.
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (TemperatureDUTSetPointDataFinalResultBase item in TestItemOfIndicator.SetPointDatas)
                {
                    if (item is null || item.RoundTripSetPointData is null)
                        continue;
                    foreach (var rosetpointitem in item.RoundTripSetPointData)
                    {
                        UpdateSetPointDataReferenceToTestData(rosetpointitem);
                    }
                }
            }
        }

        /// <summary>
        /// This forwards to the base overload and supplies the indicator item as the source of the
        /// repeatability data.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        #endregion
    }
}
