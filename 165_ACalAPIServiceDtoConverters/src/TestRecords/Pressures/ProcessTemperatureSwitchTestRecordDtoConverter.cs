/*
 * Converts temperature-switch calibration records between the domain model and the report DTOs, in
 * both directions. The first ConvertTestDatas reads the as-found and as-left domain test data and
 * copies decimals, test item states, the profile and each set point's per-cycle readings into
 * TemperatureSwitchTestData entries. It then calls report.Calculate once. The second walks
 * report.TestDataList the other way, rebuilds a Pro_TemperatureSwitch_TestData for each entry,
 * puts it in the as-found or as-left slot and calls Calculate on it. Both directions create the
 * profile converter with the same arguments.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration;
using Selbera.ACal.Dto.Reports;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.ACal.Dto.Reports.Process.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Selbera.ACal.Dto.Reports.Process;
using Selbera.ACal.Dto.Data;
using Cal2.Util;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using System.Collections.ObjectModel;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// The attribute ties this converter to TestSpecificationType.Process_TemperatureSwitch, and
    /// both overrides cast what they receive to the matching temperature-switch types.
    /// </summary>
    [TestRecordConvertAttribute(TestSpecificationType.Process_TemperatureSwitch)]
    public class ProcessTemperatureSwitchTestRecordDtoConverter : TestRecordDtoConverter
    {
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {  
            // The report's list is replaced rather than appended to, so any entries it held before
            // are dropped.
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();

            // As-found comes before as-left. When both exist, the report lists them in that order
            // and the as-found profile is the one copied into DUTInfo.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> records = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>
            {
                acalRecord.AsFoundData, acalRecord.AsLeftData
            };

            // The reverse direction passes the same arguments, so profiles go out and come back
            // through one converter setup.
            var converter = UUTDtoConverter.CreateConverter(400030, true);

            // The foreach casts each element. A null slot passes the cast and is skipped below,
            // while test data of another type would throw InvalidCastException.
            foreach (Pro_TemperatureSwitch_TestData item in records)
            {
                if (item == null)
                {
                    continue;
                }

                TemperatureSwitchTestData data = new TemperatureSwitchTestData();
                // The ID is carried over unchanged, and the reverse conversion copies it back onto
                // the rebuilt test data.
                data.ID = item.ID;

                data.RefDecimals = item.ReferenceDecimalDigits;
                data.UUTDecimals = item.UUTDecimalDigits;
                // Error-percent precision is fixed at 2 and is not taken from the record.
                data.ErrorPercentDecimals = 2;

                // Only AsFound maps to false, so any other DataType is reported as as-left.
                if (item.DataType == TestDataType.AsFound)
                {
                    data.IsAsLeftData = false;
                }
                else
                {
                    data.IsAsLeftData = true;
                }

                data.Profile = converter.ConvertProfile(item.Profile);

                // Only the first converted profile fills DUTInfo. A profile already present there,
                // or one set by the as-found pass, is kept.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = data.Profile;

                data.TestItemOfAppearanceCheck = TestItemStateConvert(item.TestItemOfAppearanceCheck);
                data.TestItemOfSetPoint = TestItemStateConvert(item.TestItemOfSetPoint);
                data.TestItemOfSwitch = TestItemStateConvert(item.TestItemOfSwitch);

                data.TestItemOfInsulationResistance = TestItemStateConvert(item.TestItemOfInsulationResistance);
                data.TestItemOfInsulationStrength = TestItemStateConvert(item.TestItemOfInsulationStrength);

                // The profile must be a Pro_TemperatureSwitchCalibrationProfile. Otherwise the as
                // cast yields null and reading Cycles throws NullReferenceException.
                Pro_TemperatureSwitchCalibrationProfile profile = item.Profile as Pro_TemperatureSwitchCalibrationProfile;
                // The number of cycles written for each set point comes from the profile, not from
                // the length of that set point's list.
                int cycleCount = profile.Cycles;

                data.SwitchDataResult = new List<TempSwitchSetPointResult>();
                for (int i = 0; i < item.SwitchProcessData.Count; i++)
                {
                    Pro_TemperatureSwitch_SetPointData setPointData = item.SwitchProcessData[i];

                    TempSwitchSetPointResult point = new TempSwitchSetPointResult();
                    point.ProcessData = new List<TempSwitchSingleCycleSetPointData>();

                    // Report indexes are one-based, so the first set point gets Index 1.
                    point.Index = i + 1;
                    point.SetPoint = setPointData.SetPoint;
                    point.UUTRefValue = setPointData.UUTRefValue;
                    point.UUTRefElectricValue = setPointData.UUTRefElectricValue;
                    point.UUTRefMEFValue = setPointData.UUTRefMEFValue;

                    for (int j = 0; j < cycleCount; j++)
                    {
                        // Cycle readings are read from the set point's own list at offset j, so
                        // with 3 cycles every set point uses entries 0, 1 and 2. The list must
                        // hold at least Cycles entries, or the indexer throws.
                        int index = j;
                        Pro_TemperatureSwitch_SingleCyclePointData singlePoint = setPointData.SetPointDataList[index] as Pro_TemperatureSwitch_SingleCyclePointData;
                        TempSwitchSingleCycleSetPointData cyclePoint = new TempSwitchSingleCycleSetPointData();

                        // Report cycle indexes are one-based, but the reverse conversion stores j.
                        // Report cycle 1 therefore becomes domain CycleIndex 0.
                        cyclePoint.CycleIndex = j + 1;
                        cyclePoint.AscRefValue = singlePoint.AscRefValue;
                        cyclePoint.DescRefValue = singlePoint.DescRefValue;
                        cyclePoint.AscRefEMFValue = singlePoint.AscRefEMFValue;
                        cyclePoint.DescRefEMFValue = singlePoint.DescRefEMFValue;
                        cyclePoint.AscUUTValue = singlePoint.AscUUTValue;
                        cyclePoint.DescUUTValue = singlePoint.DescUUTValue;
                        cyclePoint.SetValue = singlePoint.SetValue;
                        cyclePoint.ResetValue = singlePoint.ResetValue;

                        point.ProcessData.Add(cyclePoint);
                        
                    }

                    data.SwitchDataResult.Add(point);
                }

                // The insulation resistance reading is copied only when that test item is not
                // NotTesting. Otherwise the DTO keeps its default.
                if (data.TestItemOfInsulationResistance != TestItemState.NotTesting)
                {
                    data.InsulationResistanceValue = item.InsulationResistanceValue;
                }


                report.TestDataList.Add(data);
            }

            // Calculate runs once, after every entry is in TestDataList, so it sees both the
            // as-found and the as-left data.
            report.Calculate(); 
        }

        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            var converter = UUTDtoConverter.CreateConverter(400030, true);

            // UUT info is read once from DUTInfo and shared by every rebuilt test data. The set
            // point code below needs it to be a PressureGaugeInfo.
            UUTBaseInfo uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            foreach (TemperatureSwitchTestData item in report.TestDataList)
            {
                var profile = converter.ConvertProfile(item.Profile);

                Pro_TemperatureSwitch_TestData testData = new Pro_TemperatureSwitch_TestData(uutInfo, profile, new AccuracyGradesSetting());
                // Each entry overwrites the slot matching its flag, so two entries with the same
                // flag leave only the later one on the record.
                if (item.IsAsLeftData)
                {
                    acalRecord.AsLeftData = testData;
                    testData.DataType = TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = testData;
                    testData.DataType = TestDataType.AsFound;
                }

                testData.ID = item.ID;

                testData.ReferenceDecimalDigits = item.RefDecimals;
                testData.UUTDecimalDigits = item.UUTDecimals;

                testData.TestItemOfAppearanceCheck = TestItemStateConvert(item.TestItemOfAppearanceCheck);
                testData.TestItemOfSetPoint = TestItemStateConvert(item.TestItemOfSetPoint);
                testData.TestItemOfSwitch = TestItemStateConvert(item.TestItemOfSwitch);

                testData.TestItemOfInsulationResistance = TestItemStateConvert(item.TestItemOfInsulationResistance);
                testData.TestItemOfInsulationStrength = TestItemStateConvert(item.TestItemOfInsulationStrength);

                testData.SourceProcessData = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Pro_SetPointData_Base>();
                // The reverse direction fills each set point's own list with only its cycles,
                // matching the per-set-point offset used when building the report.
                for (int i = 0; i < item.SwitchDataResult.Count; i++)
                {
                    TempSwitchSetPointResult point = item.SwitchDataResult[i];
                    Pro_TemperatureSwitch_SetPointData setPointData = new Pro_TemperatureSwitch_SetPointData(testData, new CalibrationPointInfo());

                    setPointData.SetPointDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.ProSwitch_SingleCyclePointData_Base>();

                    // Here the cycles are counted from the DTO's ProcessData list, not from the
                    // profile's Cycles as in the forward direction.
                    for (int j = 0; j < point.ProcessData.Count; j++)
                    {
                        TempSwitchSingleCycleSetPointData singleCycle = point.ProcessData[j];
                        Pro_TemperatureSwitch_SingleCyclePointData cyclePoint = new Pro_TemperatureSwitch_SingleCyclePointData(testData);

                        cyclePoint.CycleIndex = j;
                        cyclePoint.AscRefValue = singleCycle.AscRefValue.ToDoubleOrNaN();
                        cyclePoint.DescRefValue = singleCycle.DescRefValue.ToDoubleOrNaN();
                        cyclePoint.AscRefEMFValue = singleCycle.AscRefEMFValue.ToDoubleOrNaN();
                        cyclePoint.DescRefEMFValue = singleCycle.DescRefEMFValue.ToDoubleOrNaN();
                        cyclePoint.AscUUTValue = singleCycle.AscUUTValue.ToDoubleOrNaN();
                        cyclePoint.DescUUTValue = singleCycle.DescUUTValue.ToDoubleOrNaN();
                        cyclePoint.SetValue = singleCycle.SetValue.ToDoubleOrNaN();
                        cyclePoint.ResetValue = singleCycle.ResetValue.ToDoubleOrNaN();

                        setPointData.SetPointDataList.Add(cyclePoint);
                    }

                    setPointData.SetPoint = point.SetPoint.ToDoubleOrNaN();
                    setPointData.UUTRefValue = point.UUTRefValue.ToDoubleOrNaN();
                    setPointData.UUTRefElectricValue = point.UUTRefElectricValue.ToDoubleOrNaN();
                    setPointData.UUTRefMEFValue = point.UUTRefMEFValue.ToDoubleOrNaN();


                    // This must come after the SetPoint assignment above, because the calibration
                    // point is built from setPointData.SetPoint and the unit of the UUT range. It
                    // replaces the empty CalibrationPointInfo given to the constructor. If the UUT
                    // info is not a PressureGaugeInfo, the as cast gives null and this line
                    // throws.
                    setPointData.CalibrationPoint = new CalibrationPointInfo(setPointData.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());
                    testData.SwitchProcessData.Add(setPointData);

                }

                // This follows the forward rule: when insulation resistance is NotTesting, the
                // domain value is left as the constructor set it.
                if (item.TestItemOfInsulationResistance != TestItemState.NotTesting)
                {
                    testData.InsulationResistanceValue = item.InsulationResistanceValue.ToDoubleOrNaN();
                }

                // Calculate runs for each rebuilt test data, after all its set points and the
                // insulation value are filled in.
                testData.Calculate();
            }

        }

    }
}
