/*
 * Holds the calibration result data for an uncertainty test on a CheapMetalTCInfo unit, where the
 * whole result rests on one uncertainty test data item owned by this object. The constructor
 * creates that item and its error result entry, then sets decimal digit counts from the unit info.
 * Profile calls store the profile here and pass it on to the item. Calculate clears earlier
 * results, lets the item append failure text to a builder, and derives TestResult from the item's
 * status. Clearing, validation, data assignment, mapping and set-point reference updates all
 * delegate to the same item, with base-class steps run first where they apply.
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
    /// <summary>熱電偶銅熱電偶校正結果量測數據
    /// </summary>
    [Serializable]
    public class CheapMetalTC_UncertaintyTestData : TemperatureTestData
    {
        /// <summary>
        /// InitialCalibrationItems must run before Initialize, because Initialize reaches
        /// InitializeDecimalDigits, which calls into TestItemOfUncertainty and needs the item to
        /// exist; when UUTInfo is null the digit setup is skipped.
        /// </summary>
        public CheapMetalTC_UncertaintyTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile,
            ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        /// <summary>
        /// Builds a new one-element collection on every read, so changes to the returned collection
        /// are not kept; the pass and validity checks below iterate over it.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfUncertainty };
            }
        }

        /// <summary>
        /// Returns a new empty collection on every read, so this test data has no visual inspection
        /// items.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { };
            }
        }

        /// <summary>
        /// Backing field for the single uncertainty item; InitialCalibrationItems only fills it
        /// while it is null, so an item already present is kept.
        /// </summary>
        private CheapMetalTCUncertaintyTestDataItem _TestItemOfUncertainty;
        /// <summary>熱電偶不確定度報告書
        /// </summary>
        public CheapMetalTCUncertaintyTestDataItem TestItemOfUncertainty
        {
            get { return _TestItemOfUncertainty; }
            set
            {
                // SetPropertyValue receives the field by reference and a lambda naming this
                // property, so assignments go through the shared base-class setter rather than
                // writing the field directly.
                SetPropertyValue(ref _TestItemOfUncertainty, value, () => TestItemOfUncertainty);
            }
        }

        /// <summary>
        /// Ensures the uncertainty item exists, created with this object as its owner. When the
        /// item is checked, it also gets an error result entry named after
        /// TemperatureTestResultEnum.UncertaintyTest, checked and InCalibration. An existing entry
        /// is left as it is, so repeated calls add nothing.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            var ccis = GetCurrentCalItemsSetting(calItemsSetting);
            if (TestItemOfUncertainty == null) TestItemOfUncertainty = new CheapMetalTCUncertaintyTestDataItem(this);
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
        /// A null profile is ignored and leaves the current Profile unchanged; otherwise the
        /// profile is stored first and then handed to the item's Initialize if the item exists.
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
        /// Same null rule as InitilizeProfile, but the item receives Update instead of Initialize;
        /// the null-conditional call skips a missing item.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            this.Profile = profile;
            TestItemOfUncertainty?.Update(profile);
        }

        /// <summary>
        /// Reads the unit info as CheapMetalTCInfo: ElectricalResolution gives UUTDecimalDigits and
        /// Resolution gives UUTDecimalDigits_T. The item's own digit setup runs after both are
        /// stored.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null) return;
            var d = UUTInfo as CheapMetalTCInfo;
            UUTDecimalDigits = (int)d.ElectricalResolution;
            UUTDecimalDigits_T = (int)d.Resolution;
            TestItemOfUncertainty.InitializeDecimalDigits();
        }

        /// <summary>
        /// Runs a full evaluation from a clean state: ClearResultData resets TestResult and
        /// NoPassContent first, so the text built here holds only this run's failures.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            ClearResultData();
            TestItemOfUncertainty.Calculate(noPassContentStringBuilder);


            NoPassContent = noPassContentStringBuilder.ToString();
            // Pass and NotCalibration both count as passing. An item left InCalibration or marked
            // UnPass gives isPass false and TestResult UnPass. With one test item, the outcome
            // follows that item alone.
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
        /// Unlike Calculate, nothing is cleared and neither TestResult nor NoPassContent is set.
        /// Failure text is appended to the caller's builder, so a caller can gather text from
        /// several calls in one builder. The return value applies the same Pass-or-NotCalibration
        /// rule to the item.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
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
            // Here ClearData runs whenever the item exists, whether or not it is checked;
            // ClearResultData below resets only the item's results.
            if (TestItemOfUncertainty != null)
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
            if (TestItemOfUncertainty != null)
            {
                TestItemOfUncertainty.ClearResultData();
            }
        }

        /// <summary>
        /// Three outcomes in order. It returns false when every test item is NotCalibration, which
        /// here means the single uncertainty item is. It returns true without consulting the item
        /// when GetIsVisualTestItemPass returns false. Otherwise the item's IsValidData decides.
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
            // Base mapping runs first, then the item maps itself with this object passed in.
            base.DataMapping();
            TestItemOfUncertainty.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // After the base update, the walk runs only for a checked item whose SetPointDatas is
            // not null.
            base.UpdateAllSetPointDataReferenceToTestData();
            if (TestItemOfUncertainty.IsCheck && TestItemOfUncertainty.SetPointDatas != null)
            {
                foreach (var spd in TestItemOfUncertainty.SetPointDatas)
                {
                    // Null set points and null round-trip lists are skipped; each round-trip entry
                    // is passed on its own to the base update.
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
