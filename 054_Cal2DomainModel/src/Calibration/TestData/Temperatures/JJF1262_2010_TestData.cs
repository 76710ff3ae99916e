using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestItem;
using Selbera.Domain;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.DUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJF1262_2010_TestData : TemperatureTestData
    {
        #region Field

        ObservableCollection<TestItemBase> _TestItems;
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // Until the configuration override in the constructor sets the backing list, each
                // read builds a new collection, so handlers attached to one returned instance will
                // not see later reads.
                if (_TestItems != null)
                    return _TestItems;
                // The items listed here are exactly what Calculate and IsValidData aggregate over,
                // so an item left out never affects the overall verdict.
                return new ObservableCollection<TestItemBase>() { TestItemOfInsulationResistanceLength, TestItemOfInsulationResistance, TestItemOfIndicator };
            }
        }

        /// <summary>
        /// 观察项目:绝缘电阻、长度
        /// </summary>
        ObservableCollection<TestItemBase> _VisualTestItems;
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                if (_VisualTestItems != null)
                    return _VisualTestItems;
                return new ObservableCollection<TestItemBase>() { TestItemOfInsulationResistanceLength, TestItemOfInsulationResistance };
            }
        }

        TestResultItemWithValue _TestItemOfInsulationResistance;
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue<TestResultItemWithValue>(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance); }
        }

        TestResultItemWithValue _TestItemOfInsulationResistanceLength;
        public TestResultItemWithValue TestItemOfInsulationResistanceLength
        {
            get
            {
                if (_TestItemOfInsulationResistanceLength == null)
                {
                    // Created lazily because JudgeInsulationResistance reads this item's Value,
                    // and the getter must never hand it a null.
                    _TestItemOfInsulationResistanceLength = 
                        new TestResultItemWithValue("InsulationResistanceLength", //"绝缘电阻长度", 
                                                    "m", 1, new TestResultItemWithValue.JudgeDelegate(JudgeInsulationResistanceLength));
                   
                    _TestItemOfInsulationResistanceLength.Initialize(new CalibrationItem()
                    {
                        SelectedStatus = CalibrationItemConfig.JoinCalibration,
                        ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCELENGTH"
                    });
                    
                }
                return _TestItemOfInsulationResistanceLength;
            }
        }

        JJG1262_2010_IndicatorTestDataItem _TestItemOfIndicator;
        public JJG1262_2010_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue<JJG1262_2010_IndicatorTestDataItem>(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        #endregion

        #region Constructor

        public JJF1262_2010_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting) : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);

            Initialize();

            if (Profile != null && Profile.UUTConfiguration != null) 
            {
                // When the configuration ID is this value, only the indicator item is tested and
                // visible, so the insulation checks drop out of the verdict and of the visual
                // items.
                if (Profile.UUTConfiguration.ID == "722851237ED945D3810AF753B3E9199C") 
                {
                    _TestItems = new ObservableCollection<TestItemBase>() { TestItemOfIndicator };
                    _VisualTestItems = new ObservableCollection<TestItemBase>();
                }
            }
        }

        #endregion

        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE = 1000;//1GΩ
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_JJF1176 = 100; // MΩ

        public double InsulationResistanceTolerance 
        {
            get 
            {
                if (Profile != null && Profile.UUTConfiguration != null)
                {
                    // These two configuration IDs use the 100 MΩ limit, and every other
                    // configuration uses 1000 MΩ.
                    if (Profile.UUTConfiguration.ID == "722851237ED945D3810AF753B3E9199C" || Profile.UUTConfiguration.ID == "5C88FCE586CB4249A4A9EAFD6A777E1E")
                        return TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE_JJF1176;
                }
                return TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE; 
            }
        }

        private bool JudgeInsulationResistance(double value)
        {
            // A length below 1 m, or none at all, compares the raw reading with the limit.
            // Otherwise the reading is scaled by the length, so 50 MΩ over 30 m gives 1500 and
            // passes a 1000 limit.
            if (TestItemOfInsulationResistanceLength == null || TestItemOfInsulationResistanceLength.Value < 1)
                return value >= InsulationResistanceTolerance;
            // Both sides are in MΩ, because the length multiplies the reading before it is
            // compared.
            return TestItemOfInsulationResistanceLength.Value * value >= InsulationResistanceTolerance;
        }

        /// <summary>
        /// Changing the length changes the verdict on the resistance, so this re-judges that item
        /// as a side effect. The length item itself always passes.
        /// </summary>
        private bool JudgeInsulationResistanceLength(double value)
        {
            if (TestItemOfInsulationResistance != null)
                TestItemOfInsulationResistance.TestItemStatus = TestItemOfInsulationResistance.Judge(TestItemOfInsulationResistance.Value) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            return true;
        }

        #region Method

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> tmpItems = GetCurrentCalItemsSetting(calItemsSetting);
            // Built only once, so calling this again re-applies settings to the existing item
            // without losing its entered value.
            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance =
                    new TestResultItemWithValue("InsulationResistance",
                                                "MΩ", InsulationResistanceTolerance, new TestResultItemWithValue.JudgeDelegate(JudgeInsulationResistance));
            // If no setting matches the item's code, FirstOrDefault passes null to Initialize.
            TestItemOfInsulationResistance.Initialize(tmpItems.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());

            // The length check only makes sense together with the resistance test. Marking it Pass
            // keeps it from failing the overall verdict when the resistance test is off.
            if (!TestItemOfInsulationResistance.IsCheck)
            {
                TestItemOfInsulationResistanceLength.IsCheck = false;
                TestItemOfInsulationResistanceLength.TestItemStatus = CalibrationRecordTestItemStatus.Pass;
            }

            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJG1262_2010_IndicatorTestDataItem(this);

            if (TestItemOfIndicator.IsCheck) 
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null )
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };

                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // The hysteresis error is checked only for round-trip measurements. Otherwise
                    // it is created unchecked, with its default status.
                    if (IsRoundTrip)
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }

                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    // The group difference needs at least two groups to compare, so with one group
                    // the item is created unchecked.
                    if(TestItemOfIndicator.CalibrationItemProfile.Groups > 1 )
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            if (profile == null)
                return;

            // Profile is set before the indicator is initialized, because that item may read the
            // profile back through this object.
            Profile = profile;
            if(TestItemOfIndicator != null)
               TestItemOfIndicator.Initialize(profile);
        }

        public override void UpdateProfile(Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;

            Profile = profile;

            TestItemOfIndicator?.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null)
                return;
            // Used as CheapMetalTCInfo without a type check. Any other UUT type makes uut null,
            // and the next line throws.
            CheapMetalTCInfo uut = UUTInfo as CheapMetalTCInfo;
            // The electrical and temperature resolutions are truncated to whole decimal digit
            // counts.
            UUTDecimalDigits = (int)uut.ElectricalResolution;
            UUTDecimalDigits_T = (int)uut.Resolution;

            TestItemOfIndicator.InitializeDecimalDigits();
        }
         
        public override bool Calculate()
        {
            StringBuilder noPassContext = new StringBuilder();
            // Earlier verdicts and notes are cleared first, so notes do not pile up across
            // repeated runs.
            ClearResultData();
            // The insulation note is added before the indicator's notes, which fixes their order
            // in NoPassContent.
            if (TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContext.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);

            }
            // The indicator has to be calculated before the All check below, since its status
            // feeds the verdict.
            TestItemOfIndicator.Calculate(noPassContext);
            NoPassContent = noPassContext.ToString();
            // NotCalibration counts as passing, so items that were skipped never fail the record.
            bool TestResultStatus = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (TestResultStatus)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return TestResultStatus;
        }

        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            // Only the indicator decides this result, and the insulation items are ignored.
            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;

        }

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

        public override bool IsValidData()
        {
            // A record where every item is NotCalibration holds no usable data.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            // When the visual items fail, the record is still valid without checking the indicator
            // data, because the failure alone decides the result.
            if (!GetIsVisualTestItemPass())
                return true;

            if (!TestItemOfIndicator.IsValidData())
                return false;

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

        #endregion

        #region Override

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            // Reference links are only updated for the round-trip data of a checked indicator, and
            // null set points are skipped.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas!=null)
            {
                foreach (TemperatureDUTSetPointDataFinalResultBase setPoint in TestItemOfIndicator.SetPointDatas)
                {
                    if (setPoint != null && setPoint.RoundTripSetPointData != null)
                    {
                        foreach (TemperatureDUTRoundTripSetPointDataBase setPointData in setPoint.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(setPointData);
                        }
                    }
                }
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
            
        }
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            TypeAComponentDataSource DataSourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            // FromData reads the UUT's own temperature readings, and FromRefData reads the
            // reference readings.
            if (DataSourceType == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTTemperatureData.All(t =>
                    {
                        try
                        {
                            // Each value is converted from the set-point unit to the target unit.
                            Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit)).Value });
                        }
                        catch
                        {
                            // If parsing or unit conversion fails, the raw value is kept
                            // unconverted, so the list can mix units.
                            Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                        }
                        return true;
                    });
            }
            else if (DataSourceType == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit)).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
        }

        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            TypeAComponentDataSource DataSourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (DataSourceType == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTData.All(t =>
                {
                    try
                    {
                        // Electrical readings are parsed in the DUT output signal unit, not the
                        // temperature unit.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString).ToUnit(targetUnit)).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
            else if (DataSourceType == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefData.All(t =>
                {
                    try
                    {
                        // Reference electrical readings use the nominal reference unit of the set
                        // point.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = (Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit)).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    return true;
                });
            }
        }
       
        #endregion
    }
}
