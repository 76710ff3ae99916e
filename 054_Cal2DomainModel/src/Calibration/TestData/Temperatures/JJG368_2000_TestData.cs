/*
 * Holds one calibration record's test data for a temperature unit under test. It has an appearance
 * check with a yes/no result and an indicator item, and the indicator item carries reading-error,
 * hysteresis-error and data-difference sub-items. The constructor builds the items from the
 * calibration item settings and then sets decimal digits from the unit info. Calculate clears
 * earlier results, gathers failure text from both items and stores an overall pass or fail. The
 * uncertainty overrides collect repeatability values from a set point's readings, converting them
 * to a target unit where they can be parsed.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.TestItem;
using Selbera.Domain;
using System;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    [Serializable]
    public class JJG368_2000_TestData : TemperatureTestData
    {
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        private JJG368_220_IndicatorTestDataItem _TestItemOfIndicator;

        /// <summary>
        /// InitialCalibrationItems must run before Initialize, because InitializeDecimalDigits
        /// calls into TestItemOfIndicator, which is only created in InitialCalibrationItems.
        /// </summary>
        public JJG368_2000_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
          : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        /// <summary>
        /// Builds a new collection on every read, so adding to or removing from the returned
        /// collection does not change the test data. Calculate and IsValidData judge the record
        /// over these two items.
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>()
                {
                   TestItemOfAppearanceCheck,
                   TestItemOfIndicator
                };
            }
        }

        /// <summary>
        /// Only the appearance check counts as a visual item; the indicator is left out.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return new ObservableCollection<TestItemBase>() { TestItemOfAppearanceCheck };
            }
        }

        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get
            {
                return _TestItemOfAppearanceCheck;
            }
            set
            {
                // Assignment goes through the base SetPropertyValue helper with an expression
                // naming this property, not through a plain field write.
                SetPropertyValue<TestResultItemWithBool>(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck);
            }
        }

        public JJG368_220_IndicatorTestDataItem TestItemOfIndicator
        {
            get
            {
                return _TestItemOfIndicator;
            }
            set
            {
                SetPropertyValue<JJG368_220_IndicatorTestDataItem>(ref _TestItemOfIndicator, value, () => TestItemOfIndicator);
            }
        }

        /// <summary>
        /// Items are created only when missing, so calling this again keeps existing items and
        /// their sub-items. The appearance check is re-initialized from the settings every time.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            ObservableCollection<CalibrationItem> items = GetCurrentCalItemsSetting(calItemsSetting);

            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            // FirstOrDefault hands Initialize null when no setting has the appearance check's
            // code.
            TestItemOfAppearanceCheck.Initialize(items.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJG368_220_IndicatorTestDataItem(this);

            // Sub-items are created only while the indicator is checked. Sub-items that already
            // exist are left alone even if IsRoundTrip or the group count has changed since.
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration };

                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // Hysteresis error is checked and marked in calibration only for round-trip
                    // tests; otherwise it is created unchecked with its default status.
                    if (IsRoundTrip)
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError") { IsCheck = true, TestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }

                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    // Data difference needs more than one group. With Groups = 2 it is checked and
                    // in calibration; with Groups = 1 it is created unchecked.
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference") { IsCheck = true, TestItemStatus = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// A null profile is ignored, and the current Profile and indicator setup are kept.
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
        /// Same guard as InitilizeProfile, but the indicator is given Update rather than
        /// Initialize.
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;

            Profile = profile;

            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            if (this.UUTInfo == null)
                return;


            // The unit info is read as CheapMetalTCInfo to reach its two resolution values.
            var _uutInfo = (this.UUTInfo as CheapMetalTCInfo);

            // The int casts drop any fractional part, so a resolution of 3.0 gives 3 digits. The
            // electrical resolution sets UUTDecimalDigits, and the temperature resolution sets
            // UUTDecimalDigits_T.
            UUTDecimalDigits = (int)_uutInfo.ElectricalResolution;
            UUTDecimalDigits_T = (int)_uutInfo.Resolution;
            TestItemOfIndicator.InitializeDecimalDigits();
        }

        public override bool Calculate()
        {
            StringBuilder str = new StringBuilder();
            // Clearing first resets TestResult and NoPassContent, so text and status from an
            // earlier run do not carry over.
            ClearResultData();

            // Only an UnPass appearance check adds text: the localized message followed by the
            // check's additional note.
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                str.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            // The indicator appends its own failure lines to the same builder before the text is
            // stored in NoPassContent.
            TestItemOfIndicator.Calculate(str);
            NoPassContent = str.ToString();
            // NotCalibration counts as passing. An unrun appearance check with a passing indicator
            // gives Pass, but any other status on either item gives UnPass.
            var result = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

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

        /// <summary>
        /// Works on the indicator alone. It appends to the caller's builder and neither clears
        /// results nor sets TestResult.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);

            return TestItemOfIndicator.TestItemStatus == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// Unlike ClearResultData, this calls ClearData on the indicator. Neither method resets the
        /// appearance check.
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

        public override bool IsValidData()
        {
            // A record where no item was calibrated at all is invalid.
            if (TestItems.All(t => { return t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration; }))
                return false;

            // When the visual check does not pass, the record counts as valid without looking at
            // the indicator's data.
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
            // The base mapping runs before the indicator maps its own data against this test data.
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();

            // Beyond the base set points, this walks the round-trip entries under each
            // final-result set point of the indicator. It does so only while the indicator is
            // checked and has set points, and it skips null set points and set points without
            // round-trip data.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (TemperatureDUTSetPointDataFinalResultBase sp in TestItemOfIndicator.SetPointDatas)
                {
                    if (sp != null && sp.RoundTripSetPointData != null)
                    {
                        foreach (TemperatureDUTRoundTripSetPointDataBase setpointdata in sp.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(setpointdata);
                        }
                    }
                }
            }
        }

        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // setpointIndex is not used; the indicator item is passed to the shared overload
            // instead.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // FromData reads the unit's temperature readings and FromRefData reads the
            // reference's. Any other source adds nothing to Datas.
            TypeAComponentDataSource dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (dataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTTemperatureData.All(t =>
                {
                    try
                    {
                        // Each reading is parsed in the set point's temperature unit and converted
                        // to targetUnit.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        // If parsing or conversion throws, the raw value is added unconverted with
                        // its own decimal digits, so Datas still gets one entry per reading.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }

                    return true;
                });
            }
            else if (dataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }

                    return true;
                });
            }
        }

        /// <summary>
        /// Same collection as GetUncertaintyRepTData, but for electrical readings rather than
        /// temperatures.
        /// </summary>
        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            TypeAComponentDataSource dataSource = TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (dataSource == TypeAComponentDataSource.FromData)
            {
                (setPointData as TCSetPointDataBase).UUTData.All(t =>
                {
                    try
                    {
                        // Unit-under-test readings are parsed in DUTOutputSingalUnitString before
                        // conversion to targetUnit.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }

                    return true;
                });
            }
            else if (dataSource == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as TCSetPointDataBase).RefData.All(t =>
                {
                    try
                    {
                        // Reference readings are parsed in the set point's
                        // NominalRefEValueUnitString instead of the unit-under-test output unit.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        // As in the other branches, a reading that cannot be parsed or converted
                        // is kept as its raw value.
                        Datas.Add(new SetPointDataValue()
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }

                    return true;
                });
            }
        }
    }
}
