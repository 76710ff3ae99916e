/*
 * Converts pressure-switch calibration test data in both directions between a domain calibration
 * record and a report DTO. The first ConvertTestDatas turns the record's as-found and as-left data
 * into switch test data entries, groups their readings by set point, and then has the report
 * calculate. The second turns each report entry back into domain test data, puts it in the
 * as-found or as-left slot by its flag, rebuilds the flat reading list and recalculates. Both
 * directions use one layout, in which all cycles of a set point come before the next set point,
 * and both build a profile converter for the pressure-switch UUT type.
 */
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;

using System;
using System.Linq;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Pressures;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using PressureSwitchSetPointData = Selbera.ACal.Dto.Reports.Pressures.PressureSwitchSetPointData;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// The attribute tags this converter with the pressure-switch test specification type.
    /// </summary>
    [TestRecordConvert(Selbera.ACal.Dto.Reports.TestSpecificationType.Pressure_Switch)]
    public  class PressureSwitchTestRecordDtoConverter:TestRecordDtoConverter
    {
        /// <summary>
        /// Builds the report side. The old TestDataList is replaced with a new list. Entries that
        /// are null or not pressure-switch data are skipped, so the list can end up empty, and
        /// Calculate still runs on it.
        /// </summary>
        public override void ConvertTestDatas(Cal2.DomainModel.Calibration.CalibrationRecord acalRecord, Selbera.ACal.Dto.Reports.TestReport report)
        {
            report.TestDataList = new System.Collections.Generic.List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // This order puts as-found data ahead of as-left data in the report list.
            var testdatas = new System.Collections.Generic.List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };
            // One profile converter is made per call and used for both data sets.
            var gaugeconverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_SWITCHES, true);
            foreach (var item in testdatas)
            {
                if (item == null)
                    continue;
                var pressuredata = item as ISO17025_PressureSwitch_TestData;
                if (pressuredata == null)
                    continue;
                Selbera.ACal.Dto.Reports.Pressures.SwitchPressureTestData testdata = new Selbera.ACal.Dto.Reports.Pressures.SwitchPressureTestData();
                testdata.ID = item.ID;
                var uutinfo = item.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo;

                testdata.RefDecimals = item.ReferenceDecimalDigits;
                // The error percent precision is fixed at 2 whatever the source data holds.
                testdata.ErrorPercentDecimals = 2;
                // Any data type other than AsFound is flagged as as-left.
                if (item.DataType == TestDataType.AsFound)
                    testdata.IsAsLeftData = false;
                else
                    testdata.IsAsLeftData = true;
                testdata.Profile = gaugeconverter.ConvertProfile(pressuredata.Profile);
                // The report's DUT profile is set only when it is still empty. Because as-found
                // data is handled first, its profile wins when both data sets exist.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = testdata.Profile;
                var cycles = pressuredata.Profile.Cycles;
                // SourcePressureData holds all cycles of one set point before the next, and ratio
                // is the number of set points. For example, 6 readings over 3 cycles give 2 set
                // points. Integer division drops any leftover readings, and a Cycles value of zero
                // throws DivideByZeroException.
                var ratio = pressuredata.SourcePressureData.Count / cycles;
                testdata.PressureDataResult = new System.Collections.Generic.List<SwitchPressureSetPointResult>();
                for (int i = 0; i < ratio; i++)
                {
                    SwitchPressureSetPointResult result = new SwitchPressureSetPointResult();
                    result.ProcessData = new System.Collections.Generic.List<PressureSwitchSetPointData>();
                    result.Index = i + 1;
                    // The set point is read from the first reading of the set point's block. For
                    // example, with 3 cycles, set point i = 1 reads index 3.
                    result.SetPoint = pressuredata.SourcePressureData[i * cycles].SetPoint;
                    for (int j = 0; j < cycles; j++)
                    {
                        // This picks each cycle from the set point's block. For example, with
                        // 3 cycles, set point i = 1 in cycle j = 2 is at 1 * 3 + 2 = 5.
                        var index = i * cycles + j;
                        PressureSwitchSetPointData pressuresetpoint = new PressureSwitchSetPointData();
                        pressuresetpoint.CycleIndex = pressuredata.SourcePressureData[index].CycleIndex;
                        pressuresetpoint.SetValue = pressuredata.SourcePressureData[index].SetValue;
                        pressuresetpoint.ResetValue = pressuredata.SourcePressureData[index].ResetValue;
                        result.ProcessData.Add(pressuresetpoint);
                    }

                    testdata.PressureDataResult.Add(result);
                }
                report.TestDataList.Add(testdata);
            }
            // Calculate runs after the list is complete, so it sees every converted entry.
            report.Calculate();
        }

        /// <summary>
        /// Rebuilds the domain side from the report. Each entry overwrites AsFoundData or
        /// AsLeftData on the record, so if two entries carry the same flag, the later one is kept.
        /// </summary>
        public override void ConvertTestDatas(Selbera.ACal.Dto.Reports.TestReport report, Cal2.DomainModel.Calibration.CalibrationRecord acalRecord)
        {
            var gaugeconverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_SWITCHES, true);
            var uutinfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);
            foreach (var item in report.TestDataList)
            {
                var profile = gaugeconverter.ConvertProfile(item.Profile);
                var testdata = item as Selbera.ACal.Dto.Reports.Pressures.SwitchPressureTestData;
                // The new test data takes the converted profile, the UUT info built from the
                // report's DUT info, and the accuracy of the global dial pressure gauge.
                var pressuredata = new ISO17025_PressureSwitch_TestData(uutinfo as Cal2.DomainModel.Calibration.UUTInfo.PressureSwitchInfo, profile as PressureSwitchCalibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                // The IsAsLeftData flag picks the record slot, and the matching DataType is set on
                // the new data.
                if (!testdata.IsAsLeftData)
                {
                    acalRecord.AsFoundData = pressuredata;
                    pressuredata.DataType = TestDataType.AsFound;
                }
                else if (testdata.IsAsLeftData)
                {
                    acalRecord.AsLeftData = pressuredata;
                    pressuredata.DataType = TestDataType.AsLeft;
                }
                pressuredata.ID = testdata.ID;
                // The reference decimals go back into the domain data. The error percent precision
                // has no counterpart here.
                pressuredata.ReferenceDecimalDigits = testdata.RefDecimals;
                // The reading list starts empty and is filled only from the DTO's set point
                // results.
                pressuredata.SourcePressureData = new System.Collections.ObjectModel.ObservableCollection<ISO17025_PressureSwitchSetPointData>();
                for (int i = 0; i < testdata.PressureDataResult.Count; i++)
                {
                    SwitchPressureSetPointResult result = testdata.PressureDataResult[i];
                    // Points are added set point by set point, with all cycles of one set point
                    // before the next. This is the layout the test data builds and the other
                    // direction reads.
                    for (int j = 0; j < result.ProcessData.Count; j++)
                    {
                        var index = i * result.ProcessData.Count + j;
                        ISO17025_PressureSwitchSetPointData acalSetPointData = new ISO17025_PressureSwitchSetPointData();
                        acalSetPointData.TestData = pressuredata;
                        acalSetPointData.CycleIndex = result.ProcessData[j].CycleIndex;
                        // SequenceNumber takes the result's 1-based Index, which the other
                        // direction assigns as i + 1.
                        acalSetPointData.SequenceNumber = result.Index;
                        acalSetPointData.SetPoint = result.SetPoint.ToDoubleOrNaN();
                        // The calibration point is looked up in the DTO profile as the first set
                        // point whose value exactly equals this converted set point, and its
                        // fields are copied into the new point.
                        PressureSwitchSetPointInfo brre = (((item.Profile as PressureSwitchTestProfile).SetPoints).Where(t => t.SetPoint == acalSetPointData.SetPoint)).FirstOrDefault<PressureSwitchSetPointInfo>();
                        acalSetPointData.CalibrationPoint = new SwitchCalibrationPointInfo()
                        {
                            Type = new Func<PressureSwitchSetPointControlType>(() =>
                            {
                                // The DTO control type None maps to Unknow, and the other three
                                // named values map one-to-one.
                                switch (brre.ControlType)
                                {
                                    case Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.None:
                                        return PressureSwitchSetPointControlType.Unknow;
                                    case Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.High:
                                        return PressureSwitchSetPointControlType.High;
                                    case Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.Low:
                                        return PressureSwitchSetPointControlType.Low;
                                    case Selbera.ACal.Dto.Instruments.Pressures.Data.Enum.PressureSwitchSetPointControlType.HighAndLow:
                                        return PressureSwitchSetPointControlType.HighAndLow;
                                }
                                // Any control type not handled above falls back to High.
                                return PressureSwitchSetPointControlType.High;
                            })(),
                            SetPoint = brre.SetPoint,
                            DeadBandMin = brre.DeadBandMin,
                            DeadBandMax = brre.DeadBandMax,
                            ChangeRateLow = brre.ChangeRateLow,
                            ChangeRateHigh = brre.ChangeRateHigh,
                            WorkPressure = brre.WorkPressure
                        };
                        acalSetPointData.SetValue = result.ProcessData[j].SetValue.ToDoubleOrNaN();
                        acalSetPointData.ResetValue = result.ProcessData[j].ResetValue.ToDoubleOrNaN();
                        // Each reading holds a back-reference to its parent test data, set above,
                        // before it is added.
                        pressuredata.SourcePressureData.Add(acalSetPointData);
                    }
                }

                // Calculate runs once per entry, after all of its readings have been added.
                pressuredata.Calculate();
            }
        }
    }
}
