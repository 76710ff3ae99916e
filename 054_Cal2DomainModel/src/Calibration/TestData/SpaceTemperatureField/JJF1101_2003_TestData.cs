/*
 * Holds the calibration data for a space temperature/humidity field test under the JJF1101_2003
 * scheme: one set-point result object per profile point, plus summary test items for temperature,
 * humidity and an alternating check. The constructor runs Initialize, which builds the summary
 * items and set points from the profile and collects point tags and cycle labels.
 * InitializeDecimalDigits then pushes the UUT's digit settings onto those set points. Calculate
 * lets every set point compute itself, copies the worst deviation, stability and uniformity
 * results into the summary items, and builds the overall verdict and the text of failures.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField
{
    [Serializable]
    public class JJF1101_2003_TestData : SpaceTemperatureFieldTestDataBase
    {
        #region Fields

        /// <summary>
        /// Summary items that end up pointing at the worst per-set-point sub-results picked in
        /// CalculateAllPoints.
        /// </summary>
        private JJF1101_2003CurrencyTestDataItem _TestItemOfTemperature;
        private JJF1101_2003CurrencyTestDataItem _TestItemOfHumidity;
        /// <summary>
        /// Single visual item, and the only member of VisualTestItems.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAlternating;
        private bool _IsCalTemperature;
        private bool _IsCalHumidity;

        /// <summary>
        /// Created empty here so Initialize can add tags to it; a setter replacement raises change
        /// notification through SetPropertyValue.
        /// </summary>
        private ObservableCollection<string> _TemperaturePointTags = new ObservableCollection<string>();
        private ObservableCollection<string> _HumidityPointTags = new ObservableCollection<string>();
        private ObservableCollection<string> _Cycles = new ObservableCollection<string>();
        #endregion Fields

        #region Constructors

        public JJF1101_2003_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, bool isInitializeCollectTime)
            : base(uutInfo, profile, isInitializeCollectTime)
        {
            // Order matters: Initialize creates the set points, and InitializeDecimalDigits only
            // reaches set points that already exist in SetPointDatas.
            Initialize();
            InitializeDecimalDigits();
            // Collection times are seeded from the current time only when the caller asks for it.
            if (isInitializeCollectTime)
                InitialCollectionTimes(DateTime.Now);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Initialize passes this type to Activator.CreateInstance, so it must have a constructor
        /// taking (CalibrationPointInfo, this test data).
        /// </summary>
        public override Type SetPointDataReflectionType
        {
            get
            {
                return typeof(JJF1101_2003SetPointFinalResult);
            }
        }

        /// <summary>
        /// A new collection is built on every read, so adding to or removing from the returned
        /// collection does not change this object.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfTemperature, TestItemOfHumidity, TestItemOfAlternating };
            }
        }

        public ObservableCollection<string> TemperaturePointTags
        {
            get { return _TemperaturePointTags; }
            set { SetPropertyValue(ref _TemperaturePointTags, value, () => TemperaturePointTags); }
        }

        public ObservableCollection<string> HumidityPointTags
        {
            get { return _HumidityPointTags; }
            set { SetPropertyValue(ref _HumidityPointTags, value, () => HumidityPointTags); }
        }

        public ObservableCollection<string> Cycles
        {
            get { return _Cycles; }
            set { SetPropertyValue(ref _Cycles, value, () => Cycles); }
        }

        public JJF1101_2003CurrencyTestDataItem TestItemOfTemperature
        {
            get { return _TestItemOfTemperature; }
            set { SetPropertyValue(ref _TestItemOfTemperature, value, () => TestItemOfTemperature); }
        }

        public JJF1101_2003CurrencyTestDataItem TestItemOfHumidity
        {
            get { return _TestItemOfHumidity; }
            set { SetPropertyValue(ref _TestItemOfHumidity, value, () => TestItemOfHumidity); }
        }

        public TestResultItemWithBool TestItemOfAlternating
        {
            get { return _TestItemOfAlternating; }
            set { SetPropertyValue(ref _TestItemOfAlternating, value, () => TestItemOfAlternating); }
        }

        public bool IsCalTemperature
        {
            get { return _IsCalTemperature; }
            set { SetPropertyValue(ref _IsCalTemperature, value, () => IsCalTemperature); }
        }

        public bool IsCalHumidity
        {
            get { return _IsCalHumidity; }
            set { SetPropertyValue(ref _IsCalHumidity, value, () => IsCalHumidity); }
        }

        /// <summary>
        /// Only the alternating item counts as visual; like TestItems, a fresh collection is
        /// returned on each get.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfAlternating };
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns false only when a checked item is UnPass; null or unchecked items are skipped,
        /// so an empty collection or all-unchecked items give true.
        /// </summary>
        public override bool GetIsVisualTestItemPass()
        {
            if (VisualTestItems == null)
            {
                return false;
            }
            foreach (TestItemBase item in VisualTestItems)
            {
                if (item != null && item.IsCheck)
                {
                    if (item.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Requires UUTInfo to be an EnvironmentalTestEquipmentInfo; temperature and humidity
        /// digits are stored separately and then copied to every set point before each one
        /// refreshes its own digits.
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            base.UUTDecimalDigits = (UUTInfo as EnvironmentalTestEquipmentInfo).TemperatureDataDigits;
            base.UUTDecimalDigits_H = (UUTInfo as EnvironmentalTestEquipmentInfo).HumidityDataDigits;
            foreach (SpaceTemperatureFieldSetPointFinalResultBase setPointDatum in SetPointDatas)
            {
                setPointDatum.TemperatureDataDigits = UUTDecimalDigits;
                setPointDatum.HumidityDataDigits = UUTDecimalDigits_H;
                setPointDatum.InitializeDecimalDigits();
            }
        }

        /// <summary>
        /// Without a TempFieldCalibrationProfile nothing is built: no summary items, set points,
        /// tags or cycles.
        /// </summary>
        public override void Initialize()
        {
            TempFieldCalibrationProfile profileBase = Profile as TempFieldCalibrationProfile;
            if (profileBase == null)
                return;
            // Runs before the set points below are added, so the InitializeItems loop inside it
            // covers only set points that were already in SetPointDatas.
            InitialCalibrationItems();
            // One set point per profile point, in profile order; a created instance that is not a
            // SpaceTemperatureFieldSetPointFinalResultBase is silently skipped.
            for (int i = 0; i < profileBase.Points.Count; i++)
            {
                CalibrationPointInfo point = profileBase.Points[i];
                var setPoints = Activator.CreateInstance(SetPointDataReflectionType, new object[] { point, this })
                    as SpaceTemperatureFieldSetPointFinalResultBase;
                if (setPoints != null)
                    SetPointDatas.Add(setPoints);
            }
            // Sequence numbers are assigned once all set points are present.
            Core.Services.SequencingService.SetCollectionSequence(SetPointDatas);
            foreach (SpaceTemperatureFieldSetPointFinalResultBase setPointDatum in SetPointDatas)
            {
                (setPointDatum as JJF1101_2003SetPointFinalResult).InitializeItems();
            }
            // Tags are taken from the first set point that collects temperature data, so this
            // relies on at least one such set point whenever IsCalTemperature is true.
            if (IsCalTemperature)
            {
                foreach (string item in (SetPointDatas.FirstOrDefault(t => t.IsCollectTemperatureData) as JJF1101_2003SetPointFinalResult).TemperaturePositionPointDatas.Select(t => t.Tag))
                {
                    TemperaturePointTags.Add(item);
                }
            }
            // Same as for temperature, using the first set point that collects humidity data.
            if (IsCalHumidity)
            {
                foreach (string item in (SetPointDatas.FirstOrDefault(t => t.IsCollectHumidityData) as JJF1101_2003SetPointFinalResult).HumidityPositionPointDatas.Select(t => t.Tag))
                {
                    HumidityPointTags.Add(item);
                }
            }
            // Cycle labels are 1-based strings, e.g. Cycles = 3 gives "1", "2", "3"; zero or a
            // negative count adds none.
            for (int i = 0; i < profileBase.Cycles; i++)
            {
                Cycles.Add((i + 1).ToString());
            }
        }

        /// <summary>
        /// With no usable points, all three summary items are replaced by unchecked ones. Otherwise
        /// existing items are kept and only the check flags are recomputed.
        /// </summary>
        public override void InitialCalibrationItems()
        {
            TempFieldCalibrationProfile profileBase = Profile as TempFieldCalibrationProfile;
            if (profileBase == null || profileBase.Points == null || profileBase.Points.Count == 0)
            {
                TestItemOfTemperature = new JJF1101_2003CurrencyTestDataItem("SpaceTemperature", false);
                TestItemOfHumidity = new JJF1101_2003CurrencyTestDataItem("SpaceHumidity", false);
                TestItemOfAlternating = new TestResultItemWithBool("Alternating")
                {
                    IsCheck = false
                };
            }
            else
            {
                // Temperature is calibrated only if some profile point collects temperature and
                // the field model config reports at least one temperature position; humidity
                // follows the same rule at the next statement.
                IsCalTemperature = profileBase.Points.Any(t => (t as TempFieldCalibrationPointInfo).IsCollectTemperatureData)
                    && (profileBase.TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig).HasAnyTemperaturePoint();
                IsCalHumidity = profileBase.Points.Any(t => (t as TempFieldCalibrationPointInfo).IsCollectHumidityData)
                    && (profileBase.TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig).HasAnyHumidityPoint();
                // Null guards keep items that already exist, so a repeated call does not discard
                // them.
                if (TestItemOfTemperature == null)
                    TestItemOfTemperature = new JJF1101_2003CurrencyTestDataItem("SpaceTemperature", IsCalTemperature);
                if (TestItemOfHumidity == null)
                    TestItemOfHumidity = new JJF1101_2003CurrencyTestDataItem("SpaceHumidity", IsCalHumidity);
                foreach (SpaceTemperatureFieldSetPointFinalResultBase setPointDatum in SetPointDatas)
                {
                    (setPointDatum as JJF1101_2003SetPointFinalResult).InitializeItems();
                }
                // The alternating item is created once, joined to calibration through a
                // CalibrationItem carrying its resource name.
                if (TestItemOfAlternating == null)
                {
                    TestItemOfAlternating = new TestResultItemWithBool("Alternating");
                    TestItemOfAlternating.Initialize(new CalibrationItem()
                    {
                        ResxName = "LANG_MODULE_DATACENTER_STF_ALTERNATING",
                        SelectedStatus = CalibrationItemConfig.JoinCalibration
                    });
                }
                // Checked only when the UUT subtype ID equals this constant, and re-evaluated on
                // every call.
                TestItemOfAlternating.IsCheck = UUTInfo.SubUUTType.UUTTypeID == 50001003;
                // Keeps the base flag in step with the visual items' check state.
                IsCheckVisualTestItems = VisualTestItems.Any(t => t.IsCheck);
            }
        }

        /// <summary>
        /// Produces the overall verdict and fills NoPassContent with one localized
        /// "name:unqualified" line, plus the item's note, for each UnPass summary item.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Clears earlier results first, so a recalculation does not reuse stale summary
            // values.
            ClearResultData();
            // Its return value is not used here; if a set point fails, the summary items keep
            // whatever state ClearResultData left.
            CalculateAllPoints();
            if (TestItemOfTemperature.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                stringBuilder.AppendLine(string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_TEMCAL"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED")) + TestItemOfTemperature.AdditionalNote);
            }
            if (TestItemOfHumidity.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                stringBuilder.AppendLine(string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_HUMCAL"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED")) + TestItemOfHumidity.AdditionalNote);
            }
            if (TestItemOfAlternating.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                stringBuilder.AppendLine(string.Format("{0}:{1}", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STF_ALTERNATING"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED")) + TestItemOfAlternating.AdditionalNote);
            }
            NoPassContent = stringBuilder.ToString();
            // NotCalibration counts as passing. For example, temperature Pass, humidity
            // NotCalibration and alternating UnPass give false and TestResult UnPass.
            bool isPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            TestResult = isPass ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            return isPass;
        }

        /// <summary>
        /// Every set point computes itself first. If any returns false, aggregation is skipped and
        /// false is returned, otherwise true.
        /// </summary>
        public override bool CalculateAllPoints()
        {
            bool bValid = true;
            foreach (SpaceTemperatureFieldSetPointFinalResultBase item in SetPointDatas)
            {
                if (!item.Caculate())
                    bValid = false;
            }
            if (!bValid)
                return bValid;
            // Aggregation runs only over set points that collect temperature data, in
            // SetPointDatas order.
            if (TestItemOfTemperature.IsCheck)
            {
                var setPoints = SetPointDatas.Where(t => t.IsCollectTemperatureData).ToList();
                for (int i = 0; i < setPoints.Count; i++)
                {
                    JJF1101_2003SetPointFinalResult setPoint = setPoints[i] as JJF1101_2003SetPointFinalResult;
                    // The first set point seeds all three results. After that, each result is
                    // replaced whenever a later set point has a larger absolute Error, so errors
                    // of 0.3, -0.5 and 0.4 keep the -0.5 sub-item. Ties keep the earlier one.
                    if (i == 0)
                    {
                        // The sub-item objects are assigned, not their values, so the summary item
                        // refers to the chosen set point's own results.
                        TestItemOfTemperature.TestItemOfDeviation = setPoint.TestItemOfTemperature.TestItemOfDeviation;
                        TestItemOfTemperature.TestItemOfStability = setPoint.TestItemOfTemperature.TestItemOfStability;
                        TestItemOfTemperature.TestItemOfUniformity = setPoint.TestItemOfTemperature.TestItemOfUniformity;
                    }
                    else
                    {
                        if (Math.Abs(setPoint.TestItemOfTemperature.TestItemOfDeviation.Error) > Math.Abs(TestItemOfTemperature.TestItemOfDeviation.Error))
                            TestItemOfTemperature.TestItemOfDeviation = setPoint.TestItemOfTemperature.TestItemOfDeviation;
                        if (Math.Abs(setPoint.TestItemOfTemperature.TestItemOfStability.Error) > Math.Abs(TestItemOfTemperature.TestItemOfStability.Error))
                            TestItemOfTemperature.TestItemOfStability = setPoint.TestItemOfTemperature.TestItemOfStability;
                        if (Math.Abs(setPoint.TestItemOfTemperature.TestItemOfUniformity.Error) > Math.Abs(TestItemOfTemperature.TestItemOfUniformity.Error))
                            TestItemOfTemperature.TestItemOfUniformity = setPoint.TestItemOfTemperature.TestItemOfUniformity;
                    }
                }
                // Judges pass or fail from the three worst results collected above; it is skipped
                // when the item is unchecked.
                TestItemOfTemperature.IsPassed();
            }
            // Mirrors the temperature aggregation for set points that collect humidity data.
            if (TestItemOfHumidity.IsCheck)
            {
                var setPoints = SetPointDatas.Where(t => t.IsCollectHumidityData).ToList();
                for (int i = 0; i < setPoints.Count; i++)
                {
                    JJF1101_2003SetPointFinalResult setPoint = setPoints[i] as JJF1101_2003SetPointFinalResult;
                    if (i == 0)
                    {
                        TestItemOfHumidity.TestItemOfDeviation = setPoint.TestItemOfHumidity.TestItemOfDeviation;
                        TestItemOfHumidity.TestItemOfStability = setPoint.TestItemOfHumidity.TestItemOfStability;
                        TestItemOfHumidity.TestItemOfUniformity = setPoint.TestItemOfHumidity.TestItemOfUniformity;
                    }
                    else
                    {
                        if (Math.Abs(setPoint.TestItemOfHumidity.TestItemOfDeviation.Error) > Math.Abs(TestItemOfHumidity.TestItemOfDeviation.Error))
                            TestItemOfHumidity.TestItemOfDeviation = setPoint.TestItemOfHumidity.TestItemOfDeviation;
                        if (Math.Abs(setPoint.TestItemOfHumidity.TestItemOfStability.Error) > Math.Abs(TestItemOfHumidity.TestItemOfStability.Error))
                            TestItemOfHumidity.TestItemOfStability = setPoint.TestItemOfHumidity.TestItemOfStability;
                        if (Math.Abs(setPoint.TestItemOfHumidity.TestItemOfUniformity.Error) > Math.Abs(TestItemOfHumidity.TestItemOfUniformity.Error))
                            TestItemOfHumidity.TestItemOfUniformity = setPoint.TestItemOfHumidity.TestItemOfUniformity;
                    }
                }
                // Judges humidity from its worst deviation, stability and uniformity results,
                // picked by the same absolute-Error rule.
                TestItemOfHumidity.IsPassed();
            }
            return true;
        }

        #endregion Methods
    }
}
