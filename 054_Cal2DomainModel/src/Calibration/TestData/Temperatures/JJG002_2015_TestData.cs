using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration.CalibrationItemPersist;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.Interfaces;
using Cal2.Interfaces.Common;
using Cal2.Interfaces.DomainObjects;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.Util;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJG002_2015_TestData : TemperatureTestData
    {
        TestResultItemWithBool _TestItemOfAppearanceCheck;
        JJG229_2010_IndicatorTestDataItem _TestItemOfIndicator;

        public JJG002_2015_TestData(UUTBaseInfo uutInfo, DomainModel.Calibration.Profiles.CalibrationProfileBase profile, ObservableCollection<DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
            :base(uutInfo, profile)
        {
            // This must run before Initialize, because InitializeDecimalDigits calls
            // TestItemOfIndicator, which is only created here.
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        public override ObservableCollection<Cal2.DomainModel.Calibration.TestItem.TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every get, so adding to or removing from the
                // returned collection changes nothing here.
                return new ObservableCollection<Cal2.DomainModel.Calibration.TestItem.TestItemBase>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfIndicator,
                };
            }
        }


        /// <summary>
        /// Only the appearance check counts as a visual item; the indicator is excluded.
        /// </summary>
        public override ObservableCollection<Cal2.DomainModel.Calibration.TestItem.TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<Cal2.DomainModel.Calibration.TestItem.TestItemBase>()
                {
                    TestItemOfAppearanceCheck
                };
            }
        }

        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        public JJG229_2010_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        /// <summary>
        /// This defaults to true for every new instance.
        /// </summary>
        bool _IsFoolCalibrationMode = true;
        public bool IsFoolCalibrationMode
        {
            get { return _IsFoolCalibrationMode; }
            set { SetPropertyValue(ref _IsFoolCalibrationMode, value,()=>IsFoolCalibrationMode); }
        }

        public override void InitialCalibrationItems(ObservableCollection<DomainModel.TestConfiguration.CalibrationItem> calItemsSetting)
        {
            var curCalItems = GetCurrentCalItemsSetting(calItemsSetting);
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");

            TestItemOfAppearanceCheck.Initialize(curCalItems.Where(t=>t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJG229_2010_IndicatorTestDataItem(this);

            // For a checked indicator, existing sub-items are kept and only missing ones are
            // created.
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                    };

                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // Hysteresis error is only checked when the procedure runs in both directions.
                    // Otherwise it is created unchecked.
                    if (IsRoundTrip)
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                        };
                    else
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }

                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    // Data difference needs more than one group of readings to compare. With one
                    // group it stays unchecked.
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration,
                        };
                    else
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
            else
            {
                // An unchecked indicator always gets fresh, unchecked sub-items, replacing any it
                // already had.
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
            }
        } 

        public override void Initialize()
        {
            InitializeDecimalDigits();

            // Electrical readings from the device under test are taken in ohms.
            DUTOutputSingalUnit = Unit.Parse("Ω");
        }

        public override void InitilizeProfile(DomainModel.Calibration.Profiles.CalibrationProfileBase profile)
        {
            // A null profile leaves the current Profile and indicator settings unchanged.
            if (profile == null)
                return;

            Profile = profile;

            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
        }

        public override void UpdateProfile(TemperatureCalibrationProfile profile)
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

            var t = UUTInfo as TemperatureUUTInfo;
            // The (int) cast truncates the resolution, so 2.9 becomes 2 digits.
            UUTDecimalDigits = (int)t.ElectricalResolution;
            UUTDecimalDigits_T = (int) t.Resolution;
            // Digital thermometers derive their digit counts from the resolution value instead of
            // casting it.
            if (UUTInfo is DigitalThermometerInfo)
            {
                UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(t.ElectricalResolution);
                UUTDecimalDigits_T = DecimalDigitsRound.GetDataDigits(t.Resolution);
            }

            // TestItemOfIndicator must already exist here; the constructor guarantees this through
            // InitialCalibrationItems.
            TestItemOfIndicator.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            StringBuilder noPassStringBuilder = new StringBuilder();
            // Results are reset first so that a status or note from an earlier run cannot carry
            // into this one.
            ClearResultData();
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);

            }
            TestItemOfIndicator.Calculate(noPassStringBuilder);

            NoPassContent = noPassStringBuilder.ToString();

            // Items that were not calibrated do not fail the record. With both items
            // NotCalibration, the result is Pass.
            var valid = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (valid)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return valid;
        }  

        /// <summary>
        /// Unlike Calculate, this skips the appearance check and does not reset earlier results or
        /// set TestResult.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                   TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            // An unchecked indicator keeps its data; only the overall result and note are reset.
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }
        }

        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearResultData();
            }
        }

        public override bool IsValidData()
        {
            // If nothing was calibrated at all, there is no result to keep.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            // When the visual items have not passed, the data counts as valid without checking the
            // indicator readings. A failed appearance check can then be recorded without entering
            // indicator data.
            if (!this.GetIsVisualTestItemPass())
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

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // Each round-trip set point needs its reference to this test data updated, in addition
            // to the ones the base class handles.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var item in TestItemOfIndicator.SetPointDatas)
                {
                    if(item != null && item.RoundTripSetPointData != null)
                    {
                        foreach (var item2 in item.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(item2);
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
            var dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSource == TypeAComponentDataSource.FromData)
            {

                (setPointData as Cal2.DomainModel.Calibration.SetPointData.Temperatures.RTDSetPointData).UUTTemperatureData.All(t =>
                {
                    try
                    {
                        // Each UUT temperature reading is parsed in the set point's temperature
                        // unit and converted to targetUnit. The lambda always returns true, so All
                        // visits every reading and acts as a plain loop.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        // If parsing or conversion throws, the raw value is added unconverted.
                        // This keeps one entry per reading, so the sample count stays the same.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    return true;
                });


            }
            else if (dataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as RTDSetPointData).RefTemperatureData.All(t =>
                {
                    try
                    {
                        // Reference temperature readings follow the same rule: parse in the set
                        // point unit, convert to targetUnit, and keep the raw value if either step
                        // fails.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    return true;
                }
                    );
            }
        }

        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            var dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSource == TypeAComponentDataSource.FromData)
            {

                (setPointData as RTDSetPointData).UUTData.All(t =>
                {
                    try
                    {
                        // Electrical UUT readings are parsed in the DUT output unit, which
                        // Initialize sets to Ω, and not in the temperature unit.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    return true;
                });
            }
            else if (dataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as RTDSetPointData).RefData.All(t =>
                {
                    try
                    {
                        // Electrical reference readings are parsed in the set point's nominal
                        // reference unit. They can therefore carry a different unit from the UUT
                        // readings.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    return true;
                }
                    );
            }
        }
    }





}
