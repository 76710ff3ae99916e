/*
 * Converts an instrument's test settings and recorded result points into calibration test data for
 * two kinds of temperature instrument. Initialize_TemperatureTransmitter builds a transmitter
 * profile from the configured test points. For every set point and repeat, it then looks up the
 * matching result points and adds per-cycle records to the test data's source process data.
 * Initialize_TemperatureTransmitterWithSensor builds a temperature profile with one indicator item
 * and lets the record's configured data program create the test data by reflection. It then hands
 * the matching result points to each round-trip set point. Both methods match result points to set
 * points by exact set value, repeat index and direction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Windows.Interfaces;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        /// <summary>
        /// Profile points mirror the test point list one to one and in the same order, because the
        /// later loops index profile.Points with the same index as TestPointList.
        /// </summary>
        private Pro_Transmitter_TestData Initialize_TemperatureTransmitter(CalibrationRecord calibrationRecord, DITResultInfo instrumentResultData, DITemperatureTransmitter instrumentInfo)
        {
            var profile = new Pro_TransmittersCalibrationProfile();

            // The cast yields null when the record's UUT info is of another type, and that null is
            // passed to the test data constructor unchanged.
            var uutInfo = calibrationRecord.UUTInfo as Pro_TemperatureTransmitterGaugeInfo;

            // The points are split by sign. For set values -50, 0, 50 and 100 the count here is 3,
            // since zero counts as non-negative, and the negative count is 1.
            profile.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count();
            profile.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue < 0).Count();
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // Profile points hold the set value rounded to 7 decimal places, while the set
                // point data below keep the unrounded value that is used to match results.
                var t = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                t.Unit = instrumentInfo.InputRange.Unit.Name;
                // Sequence numbers are 1-based, so the first test point gets 1.
                t.SequenceNumber = (i + 1);
                profile.Points.Add(t);
            }
            profile.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;
            var testdata = new Pro_Transmitter_TestData(uutInfo, profile,
                Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy);

            bool isSymmetric = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.Symmetric;
            int cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            // Source process data is emptied first, so it ends up holding only the set points
            // built below, in test point order.
            testdata.SourceProcessData.Clear();
            // Any process mode other than Symmetric is treated as one-way here.
            testdata.Profile.DivisionMethod = isSymmetric ? CalibrationPointDivisionMethod.Symmetric : CalibrationPointDivisionMethod.OneWay;

            var resultPorc = instrumentResultData.ResultData.ProcessPointList;

            // ISO 17025 with a non-symmetric stroke reads only rising results; every other
            // combination also reads falling results.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 & !isSymmetric)
            {
                var setPoints = new ObservableCollection<Pro_Transmitters_SetPointData>();
                for (int spIndex = 0; spIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; spIndex++)
                {
                    var setPointData = new Pro_Transmitters_SetPointData(testdata, profile.Points[spIndex]);
                    setPointData.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[spIndex].SetValue;
                    setPointData.SequenceNumber = spIndex + 1;
                    //循环读取测试结果
                    for (int cycleIndex = 0; cycleIndex < cycles; cycleIndex++)
                    {
                        //根据当前漏迭代进行过滤
                        var Results = resultPorc.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();

                        //找出当前漏迭代中升压的结果
                        var ascResult = Results.Where(t => t.ProcessDirection == ProcessDirection.UpLoadProcessPoint && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        // RepeatIndex is compared with the 0-based loop counter, and the set value
                        // must equal the set point exactly. A repeat with no rising result at that
                        // exact value adds no record.
                        if (ascResult == null)
                            continue;

                        // Initialize_ProgressPointData runs on the result point before its input
                        // and output values are copied.
                        Initialize_ProgressPointData(ascResult);

                        // One single-cycle record is added per repeat that has a rising result, so
                        // a set point can end with fewer records than the repeat count.
                        var testResult = new Pro_Transmitters_SingleCyclePointData(testdata, profile.Points[spIndex]);
                        testResult.SequenceNumber = spIndex + 1;

                        testResult.SetPoint = setPointData.SetPoint;

                        testResult.AscRefValue = ascResult.InputValue;
                        // Reference and UUT values are also kept as strings, rounded to the test
                        // data's own reference and UUT decimal digit counts.
                        testResult.AscRefValueStr = DecimalDigitsRound.Round(testResult.AscRefValue, testdata.ReferenceDecimalDigits);
                        testResult.AscUUTValue = ascResult.OutputValue;
                        testResult.AscUUTValueStr = DecimalDigitsRound.Round(testResult.AscUUTValue, testdata.UUTDecimalDigits);

                        // No falling pass is read in this branch, so the descending fields repeat
                        // the rising reference and UUT values.
                        testResult.DescRefValue = ascResult.InputValue;
                        testResult.DescRefValueStr = DecimalDigitsRound.Round(testResult.DescRefValue, testdata.ReferenceDecimalDigits);
                        testResult.DescUUTValue = ascResult.OutputValue;
                        testResult.DescUUTValueStr = DecimalDigitsRound.Round(testResult.DescUUTValue, testdata.UUTDecimalDigits);

                        setPointData.SetPointDataList.Add(testResult);
                    }
                    setPoints.Add(setPointData);
                }

                // Set points are appended only after all of them are built.
                for (int i = 0; i < setPoints.Count; i++)
                {
                    testdata.SourceProcessData.Add(setPoints[i]);
                }
            }
            else
            {
                // Same construction as the branch above, except that falling results are looked up
                // separately.
                var setPoints = new ObservableCollection<Pro_Transmitters_SetPointData>();
                for (int spIndex = 0; spIndex < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; spIndex++)
                {
                    var setPointData = new Pro_Transmitters_SetPointData(testdata, profile.Points[spIndex]);
                    setPointData.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[spIndex].SetValue;
                    setPointData.SequenceNumber = spIndex + 1;
                    //循环读取测试结果
                    for (int cycleIndex = 0; cycleIndex < cycles; cycleIndex++)
                    {
                        //根据当前漏迭代进行过滤
                        var Results = resultPorc.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();

                        //分别找出当前漏迭代中升压与降压的结果
                        var ascResult = Results.Where(t => t.ProcessDirection == ProcessDirection.UpLoadProcessPoint && t.SetValue == setPointData.SetPoint).FirstOrDefault();
                        var descResult = Results.Where(t => t.ProcessDirection == ProcessDirection.DownLoadProcessPoint && t.SetValue == setPointData.SetPoint).FirstOrDefault();

                        // With no falling result for this repeat, the rising result fills both
                        // directions, as in the one-way branch.
                        if (descResult == null)
                            descResult = ascResult;

                        // Both lookups use FirstOrDefault, so a set point with no rising result
                        // for this repeat leaves ascResult null, and that repeat is skipped.
                        if (ascResult == null)
                            continue;
                        Initialize_ProgressPointData(ascResult);
                        // Both calls receive the same object when descResult fell back to
                        // ascResult.
                        Initialize_ProgressPointData(descResult);

                        var testResult = new Pro_Transmitters_SingleCyclePointData(testdata, profile.Points[spIndex]);
                        testResult.SequenceNumber = spIndex + 1;

                        testResult.SetPoint = setPointData.SetPoint;

                        testResult.AscRefValue = ascResult.InputValue;
                        testResult.AscRefValueStr = DecimalDigitsRound.Round(testResult.AscRefValue, testdata.ReferenceDecimalDigits);
                        testResult.AscUUTValue = ascResult.OutputValue;
                        testResult.AscUUTValueStr = DecimalDigitsRound.Round(testResult.AscUUTValue, testdata.UUTDecimalDigits);

                        testResult.DescRefValue = descResult.InputValue;
                        testResult.DescRefValueStr = DecimalDigitsRound.Round(testResult.DescRefValue, testdata.ReferenceDecimalDigits);
                        testResult.DescUUTValue = descResult.OutputValue;
                        testResult.DescUUTValueStr = DecimalDigitsRound.Round(testResult.DescUUTValue, testdata.UUTDecimalDigits);

                        setPointData.SetPointDataList.Add(testResult);
                    }
                    setPoints.Add(setPointData);
                }
                for (int i = 0; i < setPoints.Count; i++)
                {
                    testdata.SourceProcessData.Add(setPoints[i]);
                }
            }

            return testdata;
        }

        /// <summary>
        /// Returns null when no test data was created, for example with no data program or after an
        /// exception. Otherwise it returns the instance created by the data program, with results
        /// imported.
        /// </summary>
        private TemperatureTestData Initialize_TemperatureTransmitterWithSensor(CalibrationRecord calRecord, DITResultInfo result, DITemperatureTransmitterWithSensor instrumentInfo, LabDevice labDevice)
        {
            TemperatureTestData testdata = null;
            // Every exception inside is caught and dropped. The caller then gets null, or the test
            // data as far as it had been filled when the exception occurred.
            try
            {
                var profile = new TemperatureCalibrationProfile();
                profile.TestItems = new List<TemperatureCalibrationItem>();

                var testSetting = result.TestInfo.ProcessSetting;
                var testSettingResultList = result.TestInfo.ProcessSetting.TestPointList;
                if (testSetting != null)
                {
                    // The indicator item is added only when the setting has at least one test
                    // point; otherwise the profile has no test items.
                    if (testSettingResultList != null && testSettingResultList.Count > 0)
                    {
                        // Any mode other than OneWay maps to Symmetric.
                        profile.PointDivisionMethod = testSetting.ProcessMode == DIStroke.OneWay ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;
                        // Readings per point come from ReadingTimes, while groups and down-trip
                        // groups both come from Repeats.
                        var ti = new TemperatureIndicatorCalibrationItem()
                        {
                            Type = TemperatureCalibrationItemType.Indicator,
                            IsEnable = true,
                            Cycles = (int)testSetting.ReadingTimes,
                            Groups = (int)testSetting.Repeats,
                            DownTripGroups = (int)testSetting.Repeats,
                            Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(),
                            SetPointConfigDicts = new Dictionary<string, List<string>>()
                        };
                        var unit = (calRecord.UUTInfo as TemperatureUUTInfo).MeasureRange.Unit.ToString();
                        foreach (var item in testSettingResultList)
                        {
                            // Each point gets a fresh GUID as InnerID, which also keys its
                            // SetPointConfigDicts entry linking it to this record's UUT ID.
                            var tp = ti.NewPoint(item.SetValue, unit);
                            tp.InnerID = Guid.NewGuid().ToString();
                            tp.Reference = null;
                            tp.EReference = null;
                            tp.TestGroupProgress = new ObservableCollection<TestGroupProgress>();
                            tp.ReferenceID = labDevice?.DeviceID;
                            // One progress entry is created per group, numbered from 1. For
                            // example, Repeats of 3 gives groups 1, 2 and 3, each flagged true
                            // unless the mode is OneWay.
                            for (int i = 0; i < ti.Groups; i++)
                                tp.TestGroupProgress.Add(new TestGroupProgress((byte)(i + 1), testSetting.ProcessMode == DIStroke.OneWay ? false : true));
                            ti.Points.Add(tp);
                            ti.SetPointConfigDicts.Add(tp.InnerID, new List<string>() { calRecord.UUTInfo.UUTID });
                        }
                        profile.TestItems.Add(ti);
                    }
                }

                // The lab device becomes a reference sensor, and the list is created when the
                // profile has none.
                if (labDevice != null)
                {
                    if (profile.ReferenceSensors == null)
                        profile.ReferenceSensors = new List<LabDevice>();
                    profile.ReferenceSensors.Add(labDevice);
                }

                // The test data type comes from the data program named in the record's
                // configuration. If the name is empty or the locator cannot resolve it, testdata
                // stays null.
                var dataProgram = calRecord.UUTConfiguration.DataProcessorDefinition.DataProgram;
                if (!string.IsNullOrEmpty(dataProgram))
                {
                    object dataProgramView;
                    if (ServiceLocator.Instance.Resolve<Cal2.Windows.Interfaces.IViewModelLocator>().TryLocate(dataProgram, out dataProgramView))
                    {
                        var dataProgramViewModel = dataProgramView as DataProgramViewModelBase;
                        if (dataProgramViewModel != null && dataProgramViewModel.TestDataReflectionType != null)
                        {
                            // An existing profile configuration is kept; only a missing one is
                            // filled from the record.
                            if (profile != null && profile.UUTConfiguration == null)
                                profile.UUTConfiguration = calRecord.UUTConfiguration;
                            // The located type is built through a constructor taking UUT info,
                            // profile and calibration item list. An instance that is not
                            // TemperatureTestData becomes null through the as cast.
                            testdata = Activator.CreateInstance(dataProgramViewModel.TestDataReflectionType, calRecord.UUTInfo, profile, calRecord.UUTConfiguration.CalibrationItemList) as TemperatureTestData;
                        }
                    }
                }
                if ((testdata != null) && (result != null))
                {
                    foreach (var item in testdata.TestItems)
                    {
                        // Only checked items that are indicator items receive results; all others
                        // are left as the data program built them.
                        if (!item.IsCheck) continue;
                        if (item is TemperatureIndicatorTestDataItemBase)
                        {
                            var ti = item as TemperatureIndicatorTestDataItemBase;

                            // Every indicator item reads from the same result point list, matched
                            // only by set value, repeat and direction.
                            var resultData = result.ResultData.ProcessPointList;

                            foreach (var spFinalResult in ti.SetPointDatas)
                            {
                                if (spFinalResult == null || spFinalResult.RoundTripSetPointData == null) continue;
                                // The round-trip index serves as the 0-based repeat index, so the
                                // first group takes results with RepeatIndex 0.
                                for (int groupIndex = 0; groupIndex < spFinalResult.RoundTripSetPointData.Count; groupIndex++)
                                {
                                    var rtsp = spFinalResult.RoundTripSetPointData[groupIndex];
                                    if (rtsp == null) continue;
                                    if (rtsp.AscSetPointData != null)
                                    {
                                        //取漏迭代序号进行过滤
                                        var ascResult = resultData.ResultPoints.FirstOrDefault(t => t.SetValue == spFinalResult.CalibrationPoint.SetPoint && t.RepeatIndex == groupIndex && t.ProcessDirection == ProcessDirection.UpLoadProcessPoint);
                                        // ascResult is null when no result point matches, and it
                                        // is passed to the import helper as is.
                                        ImportDataToSetPointData_TemperatureTransmitterWithSensor(rtsp.AscSetPointData, ascResult);
                                    }
                                    if (rtsp.DescSetPointData != null)
                                    {
                                        //取漏迭代序号进行过滤
                                        var descResult = resultData.ResultPoints.FirstOrDefault(t => t.SetValue == spFinalResult.CalibrationPoint.SetPoint && t.RepeatIndex == groupIndex && t.ProcessDirection == ProcessDirection.DownLoadProcessPoint);
                                        // The falling lookup differs from the rising one only in
                                        // direction, and a missing match is likewise passed on as
                                        // null.
                                        ImportDataToSetPointData_TemperatureTransmitterWithSensor(rtsp.DescSetPointData, descResult);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // This return is reached both after normal completion and after a caught exception.
            return testdata;
        }
    }
}
