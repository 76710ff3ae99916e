/*
 * Converts one record held as a table of numbered string fields into a temperature calibration
 * profile and its as-found test data: indicator readings per set point, group and trip direction,
 * switch-point readings, and several pass/fail or value items. SetProfileMigrationDatas builds the
 * profile from the set-point list, the group count and the switch points; SwitchPoints, called
 * from it, records in numbers the slot of each switch point it keeps. SetMigrationOtherDatas then
 * fills the as-found data from fixed field offsets, reading switch values at offsets keyed by
 * those slots, so SwitchPoints must run before it. Readings that are empty or "---" are stored as
 * NaN, and the as-found data is recalculated at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.Wpf.Business.Base;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Calibrator;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    /// <summary>
    /// Ties the inherited thermometer migration to JJG226_2001_TestData and
    /// JJG226_2001_MigrationDataResult, and adds the field layout for indicator round trips and up
    /// to six switch points.
    /// </summary>
    public class JJG226_2001_SELVENO4001DataMigration : ThermometerSELVENO4001DataMigration
    {
        /// <summary>
        /// Slot indices (0 to 5) of the switch-point fields that held a value, in the same order as
        /// the switch points SwitchPoints returns. Entry j gives the offsets of switch point j's
        /// readings. SwitchPoints only appends to this list.
        /// </summary>
        List<int> numbers = new List<int>(); 
        public JJG226_2001_SELVENO4001DataMigration()
        {
            // The result object is replaced before any Set… method runs, so every method below
            // writes into this derived result type.
            this.migrationDataResult = new JJG226_2001_MigrationDataResult();
                    
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        

        /// <summary>
        /// Tells the base migration which test-data type this record produces.
        /// </summary>
        public override Type GetTypeTestData()
        {
            return typeof(JJG226_2001_TestData);
        }

        /// <summary>
        /// Fills the as-found data after the base class has filled its part. For each profile set
        /// point it builds Groups round trips with an ascending and a descending reading. It then
        /// adds one entry per switch point and sets the appearance, thermal stability, angular
        /// adjustment and insulation items. Reading fields start at 81, 91, 106, 271, 281, 341 and
        /// 401.
        /// </summary>
        protected override void SetMigrationOtherDatas(Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant.SELVENO2000HashTable defaultData)
        {
            base.SetMigrationOtherDatas(defaultData);
            // An empty field 6 leaves whatever accuracy the base class set. Otherwise the accuracy
            // is full span in °C, parsed from that field.
            if (defaultData[6] != "")
                this.migrationDataResult.UUTInfo.Accuracy = new TemperatureAccuracy
                {
                    Type = TemperatureAccuracyType.FullSpan,
                    Value = DataConverter.ICStringToDouble(defaultData[6]),
                    RangeUnit = TemperatureUnit.C.Display
                };
            // Accuracy2 is the same object as Accuracy, not a copy, so a later change to one shows
            // in both.
            this.migrationDataResult.UUTInfo.Accuracy2 = this.migrationDataResult.UUTInfo.Accuracy;
                
            // Links the shared UUTInfo and the as-found data into the calibration record before
            // the set-point lists are cleared and rebuilt, so these calls can be repeated without
            // stacking entries.
            this.migrationDataResult.AsFoundData.UUTInfo = this.migrationDataResult.UUTInfo;
            this.migrationDataResult.calibrationRecord.AsFoundData = this.migrationDataResult.AsFoundData;
            ((JJG226_2001_TestData)(this.migrationDataResult.calibrationRecord.AsFoundData)).TestItemOfIndicator.SetPointDatas.Clear();
            ((JJG226_2001_TestData)(this.migrationDataResult.calibrationRecord.AsFoundData)).TestItemOfSwitch.SetPointDatas.Clear();
            // Loops over the profile's set points in order. Point i owns a 30-field block, so its
            // reference and UUT offsets are shifted by i * 30.
            for (int i = 0; i < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber; i++)
            {
                LabDevice labDevice;
                // If field 78 resolves to fewer devices than there are set points, each point gets
                // the device found from its own temperature field (81 + i). Otherwise device i of
                // that list is used by position.
                if (LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices).Count < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber)
                {
                    
                    labDevice = GetOnePointLabDevice(defaultData, this.migrationDataResult.labDevices, 81 + i);
                }
                else
                    labDevice = LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices)[i];
                // Each device is added to ReferenceSensors at most once, even when several points
                // share it.
                if (!(this.migrationDataResult.calibrationRecord.AsFoundData.Profile as TemperatureCalibrationProfile).ReferenceSensors.Contains(labDevice))
                    (this.migrationDataResult.calibrationRecord.AsFoundData.Profile as TemperatureCalibrationProfile).ReferenceSensors.Add(labDevice);

                // The final result for point i collects one round trip per group.
                BimetalThermometerSetPointDataFinalResult bimetalThermometerSetPointDataFinalResult = new BimetalThermometerSetPointDataFinalResult(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[i]
                    as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData);
                bimetalThermometerSetPointDataFinalResult.RoundTripSetPointData = new ObservableCollection<TemperatureDUTRoundTripSetPointDataBase>();
                    // Groups is 3 or 1, as set in SetProfileMigrationDatas from field 29. It
                    // selects how many reading pairs per point are read.
                    for (int x = 0; x < this.migrationDataResult.Groups; x++)
                    {
                        BimetalThermometerRoundTripSetPointData bimetalThermometerRoundTripSetPointData = new BimetalThermometerRoundTripSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[i]
                            as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData,
                            new List<SetPointDataTripType> { SetPointDataTripType.Asc, SetPointDataTripType.Desc });

                        // k = 0 is the ascending trip and k = 1 the descending trip. k is also
                        // added to the field offset, so the two trips of a group sit in adjacent
                        // fields.
                        for (int k = 0; k < 2; k++)
                        {
                            BimetalThermometerSetPointData bimetalThermometerSetPointData;
                            if (k == 0)
                                bimetalThermometerSetPointData = new BimetalThermometerSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[i]
                                    as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData, SetPointDataTripType.Asc);
                            else
                                bimetalThermometerSetPointData = new BimetalThermometerSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[i]
                                    as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData, SetPointDataTripType.Desc);
                            bimetalThermometerSetPointData.UUTData.Clear();
                            bimetalThermometerSetPointData.RefTemperatureData.Clear();
                            bimetalThermometerSetPointData.RefElectricityData.Clear();
                            bimetalThermometerSetPointData.CoolEndRefTemperatureData.Clear();
                            // Field 81 + i holds the device-point temperature in °C. When it is
                            // empty the set point keeps the calibration point given by its
                            // constructor.
                            if (defaultData[(81 + i)] != "") //设备点温度
                                bimetalThermometerSetPointData.CalibrationPoint = new CalibrationPointInfo(new Temperature(DataConverter.ICStringToDouble(defaultData[(81 + i)]), TemperatureUnit.C))
                                {
                                    InnerID = this.migrationDataResult.setPointDataIDs[i]
                                };
                            // The same device is also appended to TemperatureReferences once per
                            // trip and group, so that list can hold the same device many times.
                            bimetalThermometerSetPointData.Reference = labDevice;

                            bimetalThermometerSetPointData.ReferenceID = bimetalThermometerSetPointData.Reference.DeviceID;
                            // Graduations "S" or "B", in any case, give reference type S. Every
                            // other graduation gives N.
                            bimetalThermometerSetPointData.ReferenceType = (labDevice.TempSensorGraduation.ToUpper() == "S") || (labDevice.TempSensorGraduation.ToUpper() == "B") ? TSetPointReferenceType.S : TSetPointReferenceType.N;
                            // Reference offset = 91 + x*2 + i*30 + k. For example point i = 1,
                            // group x = 2, descending k = 1 gives field 91 + 4 + 30 + 1 = 126. An
                            // empty or "---" field still adds one NaN value, so the list always
                            // holds exactly one entry.
                            if (defaultData[91 + x * 2 + i * 30 + k] != "" && defaultData[91 + x * 2 + i * 30 + k] != "---")//---用于315D尾算分时间段进行标识 
                            {
                                bimetalThermometerSetPointData.RefTemperatureData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[91 + x * 2 + i * 30 + k])));
                            }
                            else
                            {
                                bimetalThermometerSetPointData.RefTemperatureData.Add(new SetPointDataValue(double.NaN));
                            }
                            // UUT readings follow the same layout 15 fields later, starting at
                            // 106. The example above reads its UUT value from field 141.
                            if (defaultData[106 + x * 2 + i * 30 + k] != "" && defaultData[106 + x * 2 + i * 30 + k] != "---")
                            {
                                bimetalThermometerSetPointData.UUTData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[106 + x * 2 + i * 30 + k])));
                            }
                            else
                            {
                                bimetalThermometerSetPointData.UUTData.Add(new SetPointDataValue(double.NaN));
                            }
                            (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TemperatureReferences.Add(bimetalThermometerSetPointData.Reference);
                            // The trip is stored in the round trip only when both lists hold a
                            // value. NaN placeholders count as values here.
                            if (k == 0 && bimetalThermometerSetPointData.RefTemperatureData.Count > 0 && bimetalThermometerSetPointData.UUTData.Count > 0)
                            {
                                bimetalThermometerRoundTripSetPointData.AscSetPointData = bimetalThermometerSetPointData;
                            }
                            if (k == 1 && bimetalThermometerSetPointData.RefTemperatureData.Count > 0 && bimetalThermometerSetPointData.UUTData.Count > 0)
                            {
                                bimetalThermometerRoundTripSetPointData.DescSetPointData = bimetalThermometerSetPointData;
                            }
                            if (bimetalThermometerSetPointData.RefTemperatureData.Count < 1)
                            {
                                if (k == 0)
                                {
                                    bimetalThermometerRoundTripSetPointData.AscSetPointData = null;
                                }
                                if (k == 1)
                                {
                                    bimetalThermometerRoundTripSetPointData.DescSetPointData = null;
                                }
                            }

                        }
                        // One round trip per group is added in group order. The point's final
                        // result is added to the indicator item after all groups are built.
                        bimetalThermometerSetPointDataFinalResult.RoundTripSetPointData.Add(bimetalThermometerRoundTripSetPointData);
                    }
                    (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfIndicator.SetPointDatas.Add(bimetalThermometerSetPointDataFinalResult);
            }

            

            //第一个温度开关试验项目（开关Ⅰ）
            TemperatureSwitchCalibrationItem temperatureSwitchCalibrationItem =
                (this.migrationDataResult.calibrationRecord.AsFoundData.Profile as TemperatureCalibrationProfile).TestItems.Where(t => t.GetType() == typeof(TemperatureSwitchCalibrationItem)).FirstOrDefault()
                as TemperatureSwitchCalibrationItem;
            // The switch item is the first test item whose exact runtime type is
            // TemperatureSwitchCalibrationItem. Its points come from SwitchPoints, so numbers[j]
            // is the slot of point j.
            for (int j = 0; j < temperatureSwitchCalibrationItem.Points.Count; j++)
            {
                BimetalThermometerSwitchSetPointData bimetalThermometerSwitchSetPointData = new BimetalThermometerSwitchSetPointData(temperatureSwitchCalibrationItem.Points[j],
                    this.migrationDataResult.calibrationRecord.AsFoundData);
                bimetalThermometerSwitchSetPointData.HighSwitchingValue.Clear();
                bimetalThermometerSwitchSetPointData.LowSwitchingValue.Clear();
                // Slots 0–2 read high and low values from 281 + slot*16 and 282 + slot*16. For
                // example slot 2 reads fields 313 and 314.
                if (numbers[j] < 3)
                {
                    if (defaultData[281 + numbers[j] * 16] != "" && defaultData[281 + numbers[j] * 16] != "---")//---用于315D尾算分时间段进行标识 
                    {
                        bimetalThermometerSwitchSetPointData.HighSwitchingValue.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[281 + numbers[j] * 16])));
                    }
                    else
                    {
                        bimetalThermometerSwitchSetPointData.HighSwitchingValue.Add(new SetPointDataValue(double.NaN));
                    }
                    if (defaultData[(282 + numbers[j] * 16)] != "" && defaultData[(282 + numbers[j] * 16)] != "---")//---用于315D尾算分时间段进行标识 
                    {
                        bimetalThermometerSwitchSetPointData.LowSwitchingValue.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[(282 + numbers[j] * 16)])));
                    }
                    else
                    {
                        bimetalThermometerSwitchSetPointData.LowSwitchingValue.Add(new SetPointDataValue(double.NaN));
                    }
                }
                else
                {
                    // Slots 3–5 use a second block starting at 401. For example slot 4 reads 401 +
                    // 16 = 417 for the high value and 418 for the low value.
                    if (defaultData[(401 + (numbers[j] - 3) * 16)] != "" && defaultData[(401 + (numbers[j] - 3) * 16)] != "---")
                    {
                        bimetalThermometerSwitchSetPointData.HighSwitchingValue.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[(401 + (numbers[j] - 3) * 16)])));
                    }
                    else
                    {
                        bimetalThermometerSwitchSetPointData.HighSwitchingValue.Add(new SetPointDataValue(double.NaN));
                    }
                    if (defaultData[(402 + (numbers[j] - 3) * 16)] != "" && defaultData[(402 + (numbers[j] - 3) * 16)] != "---")
                    {
                        bimetalThermometerSwitchSetPointData.LowSwitchingValue.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[(402 + (numbers[j] - 3) * 16)])));
                    }
                    else
                    {
                        bimetalThermometerSwitchSetPointData.LowSwitchingValue.Add(new SetPointDataValue(double.NaN));
                    }
                }
                // While the devices listed in field 78 beyond the set points are fewer than the
                // switch points, the device is looked up as below; otherwise each switch point
                // takes the positional device after the set-point devices.
                if (LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices).Count - this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber < temperatureSwitchCalibrationItem.Points.Count)
                {
                    // The test is on the point position j, not on its slot. The first three switch
                    // points resolve their device from their own switch-value field (271 + slot).
                    // Later points take a device by position only if field 78 lists enough
                    // devices, and otherwise keep the constructor's reference.
                    if (j < 3)
                    {
                        bimetalThermometerSwitchSetPointData.Reference = GetOnePointLabDevice(defaultData, this.migrationDataResult.labDevices, 271 + numbers[j]);
                        bimetalThermometerSwitchSetPointData.ReferenceID = bimetalThermometerSwitchSetPointData.Reference.DeviceID;
                    }
                    else if (LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices).Count > j + this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber)
                    {
                        // Switch devices follow the set-point devices in the field-78 list, so
                        // switch point j takes entry SetPointNumber + j.
                        bimetalThermometerSwitchSetPointData.Reference = LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices)[j + this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber];
                        bimetalThermometerSwitchSetPointData.ReferenceID = bimetalThermometerSwitchSetPointData.Reference.DeviceID;
                    }
                }
                else
                {
                    // Here the list holds at least SetPointNumber + switch-point-count devices, so
                    // index j + SetPointNumber is within range for every j.
                    bimetalThermometerSwitchSetPointData.Reference = LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices)[j + this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber];
                    bimetalThermometerSwitchSetPointData.ReferenceID = bimetalThermometerSwitchSetPointData.Reference.DeviceID;
                }
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfSwitch.SetPointDatas.Add(bimetalThermometerSwitchSetPointData);
            }
            // With no switch points, the switch item is unchecked and marked as not calibrated
            // instead of staying empty but active.
            if ((this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfSwitch.SetPointDatas.Count == 0)
            {
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfSwitch.IsCheck = false;
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfSwitch.TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;
            }
            // All is used only for its side effect. The lambda returns true, so every round trip
            // is visited and its descending trip is cleared on the first set point.
            if ((this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfIndicator.SetPointDatas.FirstOrDefault() != null)
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfIndicator.SetPointDatas.FirstOrDefault().RoundTripSetPointData.All(t =>
                { t.DescSetPointData = null; return true; });
            // The ascending trip is cleared on every round trip of the last set point. When the
            // profile has a single point, both trips of that point end up null.
            if ((this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfIndicator.SetPointDatas.LastOrDefault() != null)
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfIndicator.SetPointDatas.LastOrDefault().RoundTripSetPointData.All(t =>
                { t.AscSetPointData = null; return true; });
            (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfAppearanceCheck.IsCheck = (defaultData[341] == "不检定" ? false : true);
            (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfAppearanceCheck.IsPass = (defaultData[341] == "不合格" ? false : true);
            (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfThermalStability.IsCheck = (defaultData[342] == "不检定" ? false : true);
            (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfThermalStability.IsPass = (defaultData[342] == "不合格" ? false : true);
            // An empty field 343 disables the angular adjustment item. Any other text is parsed as
            // its value.
            if (defaultData[343] == "")
            {
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfAngularAdjustmentError.IsCheck = false;
            }
            else
            {
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfAngularAdjustmentError.IsCheck = true;
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfAngularAdjustmentError.Value = DataConverter.ICStringToDouble(defaultData[343]);
            }
            double num;
            // double.TryParse uses the current culture. If it fails, for example on empty text,
            // the insulation item is disabled; if it succeeds, the stored value comes from
            // ICStringToDouble.
            if (!double.TryParse(defaultData[344], out num))
            {
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfInsulationResistance.IsCheck = false;
            }
            else
            {
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfInsulationResistance.IsCheck = true;
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG226_2001_TestData).TestItemOfInsulationResistance.Value = DataConverter.ICStringToDouble(defaultData[344]);       
            }
            // Recalculates the as-found data only after every item and reading above is in place.
            this.migrationDataResult.calibrationRecord.AsFoundData.Calculate();
        }

        /// <summary>
        /// Builds the profile from field 21. The point list, SetPointNumber, the indicator item and
        /// the switch item all derive from it, and migrationDataResult.Groups is set here for use
        /// in SetMigrationOtherDatas.
        /// </summary>
        protected override void SetProfileMigrationDatas(Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant.SELVENO2000HashTable defaultData)
        {
            this.migrationDataResult.profile = new TemperatureCalibrationProfile();
            this.migrationDataResult.profile.Points = new ObservableCollection<CalibrationPointInfo>();
            // PointSplit turns field 21 into the set-point temperatures. Its count becomes
            // SetPointNumber, which later bounds the set-point loop and offsets the field-78
            // device list.
            List<double> list = PointSplit(defaultData[21]);
            this.migrationDataResult.profile.SetPointNumber = list.Count;
            for (int i = 0; i < list.Count; i++)
            {
                // Each point takes the first lab device's ID and the matching ID from
                // setPointDataIDs. labDevices must therefore be non-empty, and setPointDataIDs
                // must hold at least as many entries as there are points.
                this.migrationDataResult.profile.Points.Add(new GeneralTemperatureTaskCalPointInfo(list[i], TemperatureUnit.C.Display)
                {
                    SelectedTestSolution = new NewTestSolution(),
                    ReferenceID = this.migrationDataResult.labDevices.FirstOrDefault().DeviceID,
                    InnerID = this.migrationDataResult.setPointDataIDs[i]
                });
            }

            // TestProgramPoints is the same collection object as Points, so edits through either
            // name affect both.
            this.migrationDataResult.profile.TestProgramPoints = this.migrationDataResult.profile.Points;
            this.migrationDataResult.profile.Cycles = 1;
            this.migrationDataResult.profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            (this.migrationDataResult.profile as TemperatureCalibrationProfile).PointDivisionMethod = this.migrationDataResult.profile.DivisionMethod;
            this.migrationDataResult.profile.Verifier = defaultData[16];
            this.migrationDataResult.profile.Temperature = defaultData[14];
            this.migrationDataResult.profile.Humidity = defaultData[15];
            (this.migrationDataResult.profile as TemperatureCalibrationProfile).EnabledExcludeDownTripLowerPoint = true;
            (this.migrationDataResult.profile as TemperatureCalibrationProfile).EnabledExcludeDownTripUpperPoint = true;
            // Fields 14, 15, 16 and 20 are copied as text without parsing.
            this.migrationDataResult.profile.CalPlace = defaultData[20];

            // The indicator item reuses the profile's point objects rather than creating new ones,
            // so both refer to the same points.
            TemperatureIndicatorCalibrationItem temperatureIndicatorCalibrationItem = new TemperatureIndicatorCalibrationItem
            {
                IsEnable = true,
                Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(),
                Cycles = this.migrationDataResult.profile.Cycles
            };

            foreach (CalibrationPointInfo calibrationPointInfo in this.migrationDataResult.profile.Points)
            {
                temperatureIndicatorCalibrationItem.Points.Add(calibrationPointInfo as GeneralTemperatureTaskCalPointInfo);
            }

            // Only the exact text "首次检定" in field 29 gives 3 groups. Any other value, including
            // empty, gives 1.
            if (defaultData[29] == "首次检定")
            {
                temperatureIndicatorCalibrationItem.Groups = 3;
            }
            else
            {
                temperatureIndicatorCalibrationItem.Groups = 1;
            }

            // This copy is what SetMigrationOtherDatas loops over when reading groups.
            this.migrationDataResult.Groups = temperatureIndicatorCalibrationItem.Groups;

            // SwitchPoints is called here, which also fills numbers; SetMigrationOtherDatas
            // depends on that.
            TemperatureSwitchCalibrationItem temperatureSwitchCalibrationItem = new TemperatureSwitchCalibrationItem
            {
                IsEnable = true,
                Cycles = 1,
                Points = this.SwitchPoints(defaultData)
            };

            (this.migrationDataResult.profile as TemperatureCalibrationProfile).SetTestItem(temperatureIndicatorCalibrationItem);
            (this.migrationDataResult.profile as TemperatureCalibrationProfile).SetTestItem(temperatureSwitchCalibrationItem);

            (this.migrationDataResult.profile as TemperatureCalibrationProfile).ReferenceSensors = new List<LabDevice>();
        }

        /// <summary>
        /// After the base info is set, field 29 selects the service condition whose Description
        /// matches exactly. With no match, ServiceCondition becomes null; an empty field leaves it
        /// unchanged.
        /// </summary>
        protected override void SetInfoMigrationDatas(Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant.SELVENO2000HashTable defaultData)
        {
            base.SetInfoMigrationDatas(defaultData);
            // The same field 29 also sets the group count in SetProfileMigrationDatas.
            if (defaultData[29] != "")
                this.migrationDataResult.UUTInfo.ServiceCondition = ServiceConditionType.GetServiceConditionType().Where(t => t.Description == defaultData[29]).FirstOrDefault();
        }

        /// <summary>
        /// Returns the switch points from fields 271–276 and appends each kept slot to numbers.
        /// </summary>
        protected override ObservableCollection<GeneralTemperatureTaskCalPointInfo> SwitchPoints(SELVENO2000HashTable defaultData)
        {
            ObservableCollection<GeneralTemperatureTaskCalPointInfo> observableCollection = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            // Only the exact text "电接点" in field 30 enables switch points. Any other value returns
            // an empty collection and adds nothing to numbers.
            if (defaultData[30] == "电接点")
            {
                for (int i = 0; i < 6; i++)
                {
                    // Empty or "---" slots are skipped, so positions in the result can differ from
                    // slot numbers. For example, values only in 271 and 274 give two points with
                    // numbers [0, 3].
                    if (defaultData[271 + i] != "" && defaultData[271 + i] != "---")
                    {
                        observableCollection.Add(new GeneralTemperatureTaskCalPointInfo(DataConverter.ICStringToDouble(defaultData[271 + i]),
                            TemperatureUnit.C.Display) { SelectedTestSolution = new NewTestSolution() });
                        // The slot index is recorded at the same position as the point just added,
                        // keeping numbers aligned with the returned collection.
                        numbers.Add(i);
                    }
                }
            }
            return observableCollection;
        }
    }
}
