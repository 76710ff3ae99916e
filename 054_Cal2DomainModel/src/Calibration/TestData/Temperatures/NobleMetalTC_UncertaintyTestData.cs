/*
 * Holds the calibration result data for an uncertainty test on a NobleMetalTCInfo unit, built
 * around one uncertainty test data item that this object creates and owns. Construction creates
 * the item and its error result entry, then derives decimal digit counts from the unit info.
 * Profiles reach the item through InitilizeProfile and UpdateProfile, and a parameterless
 * InitilizeProfile builds the item's profile data on its own. Calculate starts from cleared
 * results, gathers failure text in a builder and sets TestResult from the item's status. Clearing
 * here acts only on a checked item, and set-point reference updates and data mapping run base
 * steps before the item's.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Uncertainty;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>熱電偶貴金屬熱電偶校正結果量測數據
    /// </summary>
    [Serializable]
    public class NobleMetalTC_UncertaintyTestData : TemperatureTestData
    {
        /// <summary>
        /// Item creation in InitialCalibrationItems comes first, since Initialize ends in
        /// InitializeDecimalDigits, which calls into TestItemOfUncertainty; when UUTInfo is null
        /// that digit step is skipped.
        /// </summary>
        public NobleMetalTC_UncertaintyTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile,
            ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        /// <summary>
        /// A new collection holding only TestItemOfUncertainty is built on each read, so the pass
        /// and validity checks see exactly one item, and edits to the returned collection are not
        /// kept.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfUncertainty };
            }
        }

        /// <summary>
        /// A fresh empty collection on each read means there are no visual inspection items in this
        /// test data.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { };
            }
        }

        /// <summary>
        /// The single uncertainty item; it is created only while null, so a value already present
        /// is kept across InitialCalibrationItems and the parameterless InitilizeProfile.
        /// </summary>
        private NobleMetalTCUncertaintyTestDataItem _TestItemOfUncertainty;
        /// <summary>熱電偶不確定度報告書
        /// </summary>
        public NobleMetalTCUncertaintyTestDataItem TestItemOfUncertainty
        {
            get { return _TestItemOfUncertainty; }
            set
            {
                // Assignment goes through the base SetPropertyValue with the field by reference
                // and a lambda naming this property.
                SetPropertyValue(ref _TestItemOfUncertainty, value, () => TestItemOfUncertainty);
            }
        }

        /// <summary>
        /// Creates the item with this object as owner if it is missing. A checked item without an
        /// error result entry gets one named after TemperatureTestResultEnum.UncertaintyTest,
        /// checked and InCalibration. An existing entry is not replaced, so calling this again has
        /// no further effect.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            var ccis = GetCurrentCalItemsSetting(calItemsSetting);
            if (TestItemOfUncertainty == null) TestItemOfUncertainty = new NobleMetalTCUncertaintyTestDataItem(this);
            if (TestItemOfUncertainty.IsCheck)
            {
                if (TestItemOfUncertainty.TestItemOfUncertaintyError == null)
                    TestItemOfUncertainty.TestItemOfUncertaintyError = new TestResultItemWithError(TemperatureTestResultEnum.UncertaintyTest.ToString())
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };
            }
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// This overload takes no profile: it makes sure the item exists, creating it the same way
        /// as InitialCalibrationItems, and then has the item run its own InitializeProfile.
        /// </summary>
        public override void InitilizeProfile()
        {
            if (TestItemOfUncertainty == null) TestItemOfUncertainty = new NobleMetalTCUncertaintyTestDataItem(this);
            TestItemOfUncertainty.InitializeProfile();
        }

        /// <summary>
        /// Nothing happens for a null profile, so Profile keeps its old value; otherwise Profile is
        /// set before the item, if present, is initialized from the same profile.
        /// </summary>
        public override void InitilizeProfile(Profiles.CalibrationProfileBase profile)
        {
            if (profile == null)
                return;
            this.Profile = profile;
            if (this.TestItemOfUncertainty != null)
                this.TestItemOfUncertainty.Initialize(profile);
        }

        /// <summary>
        /// Follows the same null rule, then calls Update on the item instead of Initialize; a null
        /// item is skipped by the null-conditional call.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            this.Profile = profile;
            TestItemOfUncertainty?.Update(profile);
        }

        /// <summary>
        /// The unit info is read as NobleMetalTCInfo: ElectricalResolution becomes UUTDecimalDigits
        /// and Resolution becomes UUTDecimalDigits_T. The item's digit setup follows once both are
        /// stored.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null) return;
            var d = UUTInfo as NobleMetalTCInfo;
            UUTDecimalDigits = (int)d.ElectricalResolution;
            UUTDecimalDigits_T = (int)d.Resolution;
            TestItemOfUncertainty.InitializeDecimalDigits();
        }

        /// <summary>
        /// ClearResultData runs first, so TestResult starts at InCalibration and the builder
        /// collects only failures found in this run.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            ClearResultData();
            TestItemOfUncertainty.Calculate(noPassContentStringBuilder);

            NoPassContent = noPassContentStringBuilder.ToString();
            // An item status of Pass or NotCalibration yields TestResult Pass. For example,
            // InCalibration left after a checked item's results were cleared and not updated, or
            // UnPass, yields UnPass.
            var isPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (isPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return isPass;
        }

        /// <summary>
        /// TestResult is reset to InCalibration here but is not set again afterwards, and
        /// NoPassContent is left alone. The item appends to the caller's builder without any
        /// clearing, and the boolean uses the same Pass-or-NotCalibration rule as Calculate.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfUncertainty.Calculate(noPassContentStringBuilder);
            return TestItemOfUncertainty.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                TestItemOfUncertainty.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>清除各項各數據
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // ClearData runs only for an item that exists and is checked, so an unchecked item
            // keeps its data.
            if (TestItemOfUncertainty != null && TestItemOfUncertainty.IsCheck)
            {
                TestItemOfUncertainty.ClearData();
            }
        }

        /// <summary>清除各項結果數據
        /// </summary>
        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // The same checked-item condition applies to ClearResultData, which Calculate relies
            // on to reset results before recalculating.
            if (TestItemOfUncertainty != null && TestItemOfUncertainty.IsCheck)
            {
                TestItemOfUncertainty.ClearResultData();
            }
        }

        /// <summary>
        /// Returns false when every test item, here just the uncertainty item, is NotCalibration.
        /// Returns true early, without the item's check, when GetIsVisualTestItemPass is false.
        /// Otherwise returns the item's IsValidData.
        /// </summary>
        public override bool IsValidData()
        {
            //如果沒有任何測試項目Pass, 則當做沒有設定數據
            if (TestItems.All(t =>
            {
                return t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            })) return false;
            //檢查表面檢視
            if (!GetIsVisualTestItemPass()) return true;

            if (!TestItemOfUncertainty.IsValidData()) return false;

            return true;
        }

        /// <summary>從Profile把數據複製到各項數據
        /// </summary>
        public override void AssignmentData()
        {
            TestItemOfUncertainty.AssignmentData();
        }

        public override void DataMapping()
        {
            // The base mapping comes first; the item then maps itself with this object passed in.
            base.DataMapping();
            TestItemOfUncertainty.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // The base update runs first. Only a checked item with a non-null SetPointDatas list
            // is walked further.
            base.UpdateAllSetPointDataReferenceToTestData();
            if (TestItemOfUncertainty.IsCheck && TestItemOfUncertainty.SetPointDatas != null)
            {
                foreach (var spd in TestItemOfUncertainty.SetPointDatas)
                {
                    // A set point is used only when it and its RoundTripSetPointData are both
                    // non-null; each round-trip entry is then handed on its own to the base
                    // update.
                    if (spd != null && spd.RoundTripSetPointData != null)
                    {
                        foreach (var rtspd in spd.RoundTripSetPointData)
                            base.UpdateSetPointDataReferenceToTestData(rtspd);
                    }
                }
            }
        }

    }

}
