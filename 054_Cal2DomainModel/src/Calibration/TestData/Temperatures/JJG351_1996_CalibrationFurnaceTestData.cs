/*
 * Holds the test data for a calibration-furnace calibration in a single
 * JJG351_1996_CalibrationFurnaceTestDataItem and passes each lifecycle step to it: creating result
 * items, setting profiles and decimal digits, calculating, clearing, validating and mapping data.
 * The constructor must create that item before Initialize runs, because most later methods
 * dereference it without a null check. Calculate clears earlier results, lets the item append
 * failure text to one shared builder, and then derives the overall result from TestItems.
 * UpdateAllSetPointDataReferenceToTestData merges each set point's reference devices into the
 * shared reference lists.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJG351_1996_CalibrationFurnaceTestData : TemperatureTestData
    {
        #region Ctors
        public JJG351_1996_CalibrationFurnaceTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);
            // Runs after InitialCalibrationItems because InitializeDecimalDigits dereferences
            // TestItemOfCalibrationFurnace without a null check; in the reverse order a fresh
            // instance would throw a NullReferenceException.
            Initialize();
        }
        #endregion

        #region Properties

        #region TestItems
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on each get, so adding to or removing from the
                // returned collection has no effect on this object. Status checks over TestItems
                // see only the furnace item.
                return new ObservableCollection<TestItemBase>()
                {
                    TestItemOfCalibrationFurnace
                };
            }
        }
        #endregion

        #region VisualTestItems
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // Always empty for this test data.
                return new ObservableCollection<TestItemBase>();
            }
        }
        #endregion

        #region TestItemOfCalibrationFurnace
        private JJG351_1996_CalibrationFurnaceTestDataItem _TestItemOfCalibrationFurnace;
        public JJG351_1996_CalibrationFurnaceTestDataItem TestItemOfCalibrationFurnace
        {
            get { return _TestItemOfCalibrationFurnace; }
            set
            {
                SetPropertyValue<JJG351_1996_CalibrationFurnaceTestDataItem>(
                    ref _TestItemOfCalibrationFurnace,
                    value,
                    () => TestItemOfCalibrationFurnace);
            }
        }
        #endregion

        #endregion

        #region Public Methods
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            var currentCalSetting = GetCurrentCalItemsSetting(calItemsSetting);
            // The item is created only when absent, so calling this again keeps the existing item
            // and its data.
            if (TestItemOfCalibrationFurnace == null)
                TestItemOfCalibrationFurnace = new JJG351_1996_CalibrationFurnaceTestDataItem(this);

            #region 軸向均勻性
            // The axial result item is built only once. It starts checked and InCalibration only
            // when the profile is a CalibrationFurnaceCalibrationItem with the axial test enabled
            // and at least one enabled point. Otherwise it keeps the constructor's defaults.
            if (TestItemOfCalibrationFurnace.TestItemOfAxialUniformity == null)
            {
                var calibrationItem = TestItemOfCalibrationFurnace.CalibrationItemProfile as CalibrationFurnaceCalibrationItem;

                // Example: with the test enabled but every point having IsEnable false, Any
                // returns false and the plain unchecked item is created.
                if (calibrationItem != null && calibrationItem.IsEnableAxialTemperatureFieldTest && calibrationItem.AxialTemperatureFieldTestPoints != null &&
                    calibrationItem.AxialTemperatureFieldTestPoints.Any(t => t.IsEnable))
                {
                    TestItemOfCalibrationFurnace.TestItemOfAxialUniformity = new TestResultItemWithError("AxialUniformity")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };
                }
                else
                {
                    TestItemOfCalibrationFurnace.TestItemOfAxialUniformity = new TestResultItemWithError("AxialUniformity");
                }
            }
            #endregion

            #region 徑向均勻性
            // Mirrors the axial block, using the radial enable flag and radial test points.
            if (TestItemOfCalibrationFurnace.TestItemOfRadialUniformity == null)
            {
                var calibrationItem = TestItemOfCalibrationFurnace.CalibrationItemProfile as CalibrationFurnaceCalibrationItem;

                if (calibrationItem != null && calibrationItem.IsEnableRadialTemperatureFieldTest && calibrationItem.RadialTemperatureFieldTestPoints != null &&
                    calibrationItem.RadialTemperatureFieldTestPoints.Any(t => t.IsEnable))
                {
                    TestItemOfCalibrationFurnace.TestItemOfRadialUniformity = new TestResultItemWithError("RadialUniformity")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };
                }
                else
                {
                    TestItemOfCalibrationFurnace.TestItemOfRadialUniformity = new TestResultItemWithError("RadialUniformity");
                }
            }
            #endregion
        }
        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile leaves both Profile and the item unchanged.
            if (profile == null)
                return;

            Profile = profile;

            if (TestItemOfCalibrationFurnace != null)
                TestItemOfCalibrationFurnace.Initialize(profile);
        }

        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;

            Profile = profile;
            // Unlike InitilizeProfile, this calls the item's Update rather than its Initialize.
            if (TestItemOfCalibrationFurnace != null)
                TestItemOfCalibrationFurnace.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            // Fixed precisions are set here before the item sets its own digits.
            UUTDecimalDigits = 4;
            UUTDecimalDigits_T = 2;

            TestItemOfCalibrationFurnace.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            var noPassContent = new StringBuilder();
            // Clears the previous TestResult and NoPassContent first, so text from an earlier run
            // never remains.
            ClearResultData();

            TestItemOfCalibrationFurnace.Calculate(noPassContent);

            NoPassContent = noPassContent.ToString();

            // Both Pass and NotCalibration count as passing. If the furnace item is UnPass or
            // still InCalibration, TestResult becomes UnPass and false is returned.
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

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Unlike Calculate, this neither clears results nor sets TestResult or NoPassContent.
            // Failure text goes into the caller's builder, which lets several test data objects
            // share one report.
            TestItemOfCalibrationFurnace.Calculate(noPassContentStringBuilder);

            return TestItemOfCalibrationFurnace.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                   TestItemOfCalibrationFurnace.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfCalibrationFurnace != null)
            {
                // ClearData is the wider reset of the item, while ClearResultData below resets
                // only its results.
                TestItemOfCalibrationFurnace.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfCalibrationFurnace != null)
            {
                TestItemOfCalibrationFurnace.ClearResultData();
            }
        }

        public override bool IsValidData()
        {
            // Data where every item is NotCalibration is invalid, even though Calculate treats
            // that status as passing.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            // When GetIsVisualTestItemPass returns false, the data counts as valid without the
            // furnace item's own check.
            if (!GetIsVisualTestItemPass())
                return true;

            if (!TestItemOfCalibrationFurnace.IsValidData())
                return false;

            return true;
        }

        public override void AssignmentData()
        {
            TestItemOfCalibrationFurnace.AssignmentData();
        }

        public override void DataMapping()
        {
            // The base mapping runs first, then the item maps its part against this test data.
            base.DataMapping();

            TestItemOfCalibrationFurnace.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // References are collected only from a checked item that has set points.
            if (TestItemOfCalibrationFurnace.IsCheck && TestItemOfCalibrationFurnace.SetPointDatas != null)
            {
                foreach (var spData in TestItemOfCalibrationFurnace.SetPointDatas)
                {
                    if (spData.Reference != null)
                    {
                        // Devices are matched by DeviceID, so each device is added once. Example:
                        // two set points whose Reference shares DeviceID 7 add one entry.
                        // Reference and Reference2 both go into TemperatureReferences.
                        var reference = TemperatureReferences.FirstOrDefault(t => t.DeviceID == spData.Reference.DeviceID);
                        if (reference == null)
                            TemperatureReferences.Add(spData.Reference);
                    }
                    if (spData.Reference2 != null)
                    {
                        var reference2 = TemperatureReferences.FirstOrDefault(t => t.DeviceID == spData.Reference2.DeviceID);
                        if (reference2 == null)
                            TemperatureReferences.Add(spData.Reference2);
                    }
                    if (spData.EReference != null)
                    {
                        // Electrical references are deduplicated the same way, but in their own
                        // list.
                        var electricalReference = ElectricalReferences.FirstOrDefault(t => t.DeviceID == spData.EReference.DeviceID);
                        if (electricalReference == null)
                            ElectricalReferences.Add(spData.EReference);
                    }
                }
            }
        }
        #endregion
    }
}
