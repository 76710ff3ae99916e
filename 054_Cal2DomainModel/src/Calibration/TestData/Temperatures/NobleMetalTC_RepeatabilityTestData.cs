/*
 * Holds the repeatability test data for a NobleMetalTC unit, built around a single
 * NobleMetalTCRepeatabilityTestDataItem that receives nearly every call. The constructor creates
 * that item and its error record, then sets decimal digits from the unit info, so the item exists
 * before anything else touches it. Profile changes, calculation, clearing, validation, data
 * mapping and set-point reference updates are forwarded to the item. The class itself keeps only
 * the overall TestResult and the NoPassContent text. Calculate clears old results first, lets the
 * item collect failure text, then marks the whole record Pass or UnPass.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures.Repeatability;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// Marked [Serializable], so runtime serialization of an instance also walks its fields,
    /// including the repeatability item held in _TestItemOfRepeatability.
    /// </summary>
    [Serializable()]
    public class NobleMetalTC_RepeatabilityTestData : TemperatureTestData
    {
        #region Ctor

        /// <summary>
        /// Order matters here. InitialCalibrationItems must run before Initialize, because
        /// Initialize reaches InitializeDecimalDigits, which calls into TestItemOfRepeatability and
        /// needs the item to exist already.
        /// </summary>
        public NobleMetalTC_RepeatabilityTestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile,
            ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        #endregion

        #region Public Property
        /// <summary>
        /// Builds a fresh one-element collection on every read. The repeatability item is therefore
        /// the only entry that Calculate and IsValidData test with All, and changes to the returned
        /// collection do not change this object.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return (new ObservableCollection<TestItemBase>() { TestItemOfRepeatability });
            }
        }

        /// <summary>
        /// No visual test items exist for this test; each read returns a new empty collection.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>();
            }
        }


        /// <summary>
        /// Backing field for the single test item that carries the repeatability set points, its
        /// error record and its status.
        /// </summary>
        private NobleMetalTCRepeatabilityTestDataItem _TestItemOfRepeatability;

        public NobleMetalTCRepeatabilityTestDataItem TestItemOfRepeatability
        {
            get
            {
                return _TestItemOfRepeatability;

            }
            set
            {
                // Assigns through the base SetPropertyValue helper, passing a lambda that names
                // this property, instead of writing the field directly.
                SetPropertyValue<NobleMetalTCRepeatabilityTestDataItem>(ref _TestItemOfRepeatability, value, () => TestItemOfRepeatability);
            }
        }


        #endregion

        #region Public Method

        #region Common

        /// <summary>
        /// Initial calibration items;
        /// </summary>
        /// <param name="calItemsSetting">Calibration items setting from client;</param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> currentCalItemSetting = GetCurrentCalItemsSetting(calItemsSetting);

            //1. Create Test Item
            if (TestItemOfRepeatability == null) TestItemOfRepeatability = new NobleMetalTCRepeatabilityTestDataItem(this);
            //2. Create ErrorRecord
            if (TestItemOfRepeatability.IsCheck)
            {
                // Both steps only create what is missing, so a second call keeps an existing item
                // and error record. The error record, named "RepeatabilityTest", is made only
                // while the item is checked, and it starts checked and InCalibration.
                if (TestItemOfRepeatability.TestItemOfRepeatabilityError == null) TestItemOfRepeatability.TestItemOfRepeatabilityError
                        = new TestResultItemWithError("RepeatabilityTest")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };

            }
           
        }

        /// <summary>
        /// Only sets decimal digits. It is called from the constructor after the test item exists.
        /// </summary>
        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// Initial profile;
        /// </summary>
        public override void InitilizeProfile()
        {

            // Creates the item lazily when it is missing, so this overload also works before
            // InitialCalibrationItems has run. The item then sets up its own profile data.
            if (TestItemOfRepeatability == null) TestItemOfRepeatability = new NobleMetalTCRepeatabilityTestDataItem(this);
            TestItemOfRepeatability.InitializeProfile();
        }

        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored entirely: the stored Profile stays as it was and the item
            // is not touched. Otherwise the new profile is stored first and then handed to the
            // item, if one exists.
            if (profile == null) return;
            Profile = profile;
            if (TestItemOfRepeatability != null) TestItemOfRepeatability.Initialize(profile);
        }

        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            // Same pattern as InitilizeProfile(profile), but the item receives Update instead of
            // Initialize.
            if (profile == null) return;
            Profile = profile;
            if (TestItemOfRepeatability != null) TestItemOfRepeatability.Update(profile);
        }


        public override void InitializeDecimalDigits()
        {
            // Without unit info the method returns early, so neither this object's digits nor the
            // item's digits are set.
            if (UUTInfo == null) return;

           // The unit info is read as NobleMetalTCInfo. Its ElectricalResolution and Resolution
           // are cast to int for the electrical and temperature digit counts, and the item's
           // InitializeDecimalDigits runs only after both are set.
           NobleMetalTCInfo uutInfo = UUTInfo as NobleMetalTCInfo;

            UUTDecimalDigits = (int)uutInfo.ElectricalResolution;
            UUTDecimalDigits_T = (int)uutInfo.Resolution;

            TestItemOfRepeatability.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // ClearResultData runs first so that TestResult, NoPassContent and the item's old
            // results do not carry over into this run.
            ClearResultData();
            TestItemOfRepeatability.Calculate(noPassContentStringBuilder);
            NoPassContent = noPassContentStringBuilder.ToString();
            // Pass and NotCalibration both count as OK. Example: if the item ends with UnPass, All
            // returns false, TestResult becomes UnPass and Calculate returns false. If it ends
            // with NotCalibration, TestResult becomes Pass.
            bool IsValidateTestDataOK = TestItems.All(t => (t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration));
            if (IsValidateTestDataOK)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return IsValidateTestDataOK;
        }

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Unlike Calculate, this writes failure text into the caller's builder, leaves
            // NoPassContent alone and does not clear old results. TestResult is left at
            // InCalibration, and only the return value reports Pass or NotCalibration as OK.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            TestItemOfRepeatability.Calculate(noPassContentStringBuilder);
            return (TestItemOfRepeatability.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfRepeatability.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
        }

        public override void Clear()
        {
            // Resets the overall result and message, then wipes the item's data through ClearData.
            // A missing or unchecked item keeps its data.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if ((TestItemOfRepeatability != null) && (TestItemOfRepeatability.IsCheck))
            {
                TestItemOfRepeatability.ClearData();
            }
        }

        public override void ClearResultData()
        {
            // Like Clear, but the item gets ClearResultData instead of ClearData, so only its
            // results are reset. Calculate calls this before every run.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if ((TestItemOfRepeatability != null) && (TestItemOfRepeatability.IsCheck))
            {
                TestItemOfRepeatability.ClearResultData();
            }
        }

        /// <summary>
        /// Returns false when the repeatability item's status is NotCalibration. When
        /// GetIsVisualTestItemPass reports false, it returns true without asking the item.
        /// Otherwise the item's own IsValidData decides.
        /// </summary>
        public override bool IsValidData()
        {
            // All Checked TestItems Are Not Calibration
            if (TestItems.All(t => { return t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration; })) return false;
            // Judge whether VisualTests Are Pass
            if (!GetIsVisualTestItemPass()) return true;
            // Judge whether TestData Is Valid;
            if (!TestItemOfRepeatability.IsValidData()) return false;

            return true;
        }

        public override void AssignmentData()
        {
            // Forwards to the item only, with no base call, unlike DataMapping.
            TestItemOfRepeatability.AssignmentData();
        }

        public override void DataMapping()
        {
            // The base mapping runs before the item maps its data against this object.
            base.DataMapping();
            TestItemOfRepeatability.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // After the base update, each round-trip set point under every repeatability set point
            // is passed to UpdateSetPointDataReferenceToTestData. Nothing is walked when the item
            // is unchecked or has no set points, and null set points or null round-trip lists are
            // skipped.
            base.UpdateAllSetPointDataReferenceToTestData();

            if (TestItemOfRepeatability.IsCheck && TestItemOfRepeatability.SetPointDatas != null)
            {
                foreach (var setPointOfRepeatability in TestItemOfRepeatability.SetPointDatas)
                {
                    if ((setPointOfRepeatability != null) && (setPointOfRepeatability.RoundTripSetPointData != null))
                    {
                        foreach (var setpoint in setPointOfRepeatability.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(setpoint);
                        }
                    }
                }
            }
        }

        #endregion
        #endregion 
    }
}
