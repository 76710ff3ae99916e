/*
 * Holds the calibration test data for an STDSTC unit under test, whose single test item is an
 * STDSTCUncertaintyTestDataItem. The class creates that item on demand and hands it profile setup
 * and updates, decimal digits, calculation, clearing, validation and data mapping. The constructor
 * builds the item before reading decimal digits, because that step calls into the item. Calculate
 * clears old results, lets the item append failure text to a shared builder, and then sets the
 * overall result from the item's status.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Uncertainty;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class STDSTC_UncertaintyTestData : TemperatureTestData
    {
        #region Constructores
        /// <summary>
        /// Stays null until InitialCalibrationItems or the parameterless InitilizeProfile creates
        /// it; several methods below dereference it without a null check.
        /// </summary>
        private STDSTCUncertaintyTestDataItem _TestItemOfUncertainty;

        public STDSTC_UncertaintyTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // This must run before Initialize, since Initialize ends in
            // TestItemOfUncertainty.InitializeDecimalDigits and would throw if the item were still
            // null.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        #endregion

        #region Public Properties

        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on each read, so adding to or removing from the
                // returned list does not change the test data. Calculate and IsValidData scan this
                // one-item list.
                return new ObservableCollection<TestItemBase>
                {
                    TestItemOfUncertainty       
                };
            }
        }

        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // This test data has no visual test items, so the list is always empty.
                return new ObservableCollection<TestItemBase>
                {
                };
            }
        }

        public STDSTCUncertaintyTestDataItem TestItemOfUncertainty
        {
            get { return _TestItemOfUncertainty; }
            set { this.SetPropertyValue(ref _TestItemOfUncertainty, value, () => TestItemOfUncertainty); }
        }

        #endregion

        #region Public Methods

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            var calItems = GetCurrentCalItemsSetting(calItemsSetting);

            if (TestItemOfUncertainty == null)
                TestItemOfUncertainty = new STDSTCUncertaintyTestDataItem(this);
            // The error result holder is created only for a checked item and only once. It is
            // named "UncertaintyTest" and starts in the InCalibration status.
            if (TestItemOfUncertainty.IsCheck)
            {
                if (TestItemOfUncertainty.TestItemOfUncertaintyError == null)
                    TestItemOfUncertainty.TestItemOfUncertaintyError = new TestResultItemWithError("UncertaintyTest")
                    { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
            }
        }

        public override void Initialize()
        {
            //Set UI decimal digits
            InitializeDecimalDigits();
        }

        public override void InitilizeProfile()
        {
            if (TestItemOfUncertainty == null)
                TestItemOfUncertainty = new STDSTCUncertaintyTestDataItem(this);
            TestItemOfUncertainty.InitializeProfile();
        }

        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;
            // The profile is stored even when the item does not exist yet; only the forwarding to
            // the item is skipped.
            this.Profile = profile;
            if(TestItemOfUncertainty != null)
                TestItemOfUncertainty.Initialize(profile);
        }

        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            this.Profile = profile;
            // The profile is stored first, and then passed on to the item only if the item exists.
            TestItemOfUncertainty?.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            if (this.UUTInfo == null)
                return;
            var uut = this.UUTInfo as STDSTCInfo;
            // The electrical resolution sets UUTDecimalDigits, and the temperature resolution sets
            // UUTDecimalDigits_T.
            UUTDecimalDigits = (int)uut.ElectricalResolution;
            UUTDecimalDigits_T = (int)uut.Resolution;
            TestItemOfUncertainty.InitializeDecimalDigits();
        }
        
        public override bool Calculate()
        {
            // The item appends a description of each failure to this builder, and the joined text
            // becomes NoPassContent.
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            ClearResultData();
            TestItemOfUncertainty.Calculate(noPassContentStringBuilder);
            NoPassContent = noPassContentStringBuilder.ToString();

            // NotCalibration counts as passing here. For example, an item left at NotCalibration
            // gives true and TestResult Pass, while an item at UnPass gives false.
            var result = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                                            t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (result)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return result;
        }

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Unlike Calculate, this neither clears earlier results nor sets a final TestResult.
            // It leaves the status at InCalibration and appends to the caller's builder.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfUncertainty.Calculate(noPassContentStringBuilder);
            return (TestItemOfUncertainty.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfUncertainty.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
        }

        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // Only a checked item has its data cleared; an unchecked item keeps whatever it holds.
            if (TestItemOfUncertainty != null && TestItemOfUncertainty.IsCheck)
            {
                TestItemOfUncertainty.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            // This resets the same status and text as Clear, but asks the item to clear only its
            // result data.
            if (TestItemOfUncertainty != null && TestItemOfUncertainty.IsCheck)
            {
                TestItemOfUncertainty.ClearResultData();
            }
        }

        public override bool IsValidData()
        {
            #region 判断是否曾校过
            // Data that was never calibrated, meaning every item is still NotCalibration, is
            // reported as invalid.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration)) return false;
            #endregion

            #region 校验视检项 
            // When the visual check does not pass, the method returns true at once and the
            // uncertainty item is never asked to validate.
            if (!GetIsVisualTestItemPass()) return true;
            #endregion

            if (!TestItemOfUncertainty.IsValidData())
                return false;

            return true;
        }

        public override void AssignmentData()
        {
            TestItemOfUncertainty.AssignmentData();
        }

        public override void DataMapping()
        {
            // The base mapping runs first, and then the item maps its own data against this test
            // data.
            base.DataMapping();
            TestItemOfUncertainty.DataMapping(this);
        }
        
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            // Visits every round-trip set point of a checked item and skips null set points and
            // null round-trip lists.
            if (TestItemOfUncertainty.IsCheck && TestItemOfUncertainty.SetPointDatas != null)
            {
                foreach (var sp in TestItemOfUncertainty.SetPointDatas)
                {
                    if (sp != null && sp.RoundTripSetPointData != null)
                    {
                        foreach (var srp in sp.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(srp);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
