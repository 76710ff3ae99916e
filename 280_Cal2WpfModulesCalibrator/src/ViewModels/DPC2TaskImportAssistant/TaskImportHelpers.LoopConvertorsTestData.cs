/*
 * Turns a DPC2 loop transmitter result record into loop signal isolator/converter test data for a
 * calibration record. A calibration profile is first built from the instrument's test point list:
 * its range comes from the UUT output limits, and it records the set point counts, rounded points
 * and the repeat count. The test data is then created from that profile. Its SourceProcessData
 * gets one set-point entry per test point, and each entry holds one single-cycle entry per repeat
 * that has a matching ascending reading. The two branches differ only in where descending values
 * come from, and Initialize_ProgressPointData runs on each reading before its values are copied.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.IO.USB;
using Selbera.Comm.Devices.DPC2;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;


using Cal2.Util;

using Cal2.Wpf.Helpers;

using Cal2.DomainModel.Calibration.Profiles.Process;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers: DPC2TaskImportViewModel
    {
        /// <summary>
        /// Requires calibrationRecord.UUTInfo to be a LOOPSignalIsolatorConvertersGaugeInfo.
        /// Otherwise the as-cast gives null and building the range throws a NullReferenceException.
        /// </summary>
        private Process_LOOP_SignalIsolatorConverters_TestData Initialize_LoopConvertors(CalibrationRecord calibrationRecord,DITResultInfo instrumentResultData,DILoopTransmitter
            instrumentInfo)
        {
            var profile = new LOOPSignalIsolatorConvertersCalibrationProfile();
            var UUTInfo = calibrationRecord.UUTInfo as LOOPSignalIsolatorConvertersGaugeInfo;
            profile.Range = new PressureRange(UUTInfo.OutputDownValue, UUTInfo.OutputUpValue,
                UUTInfo.OutputUnitStr).ToString();
            // Zero counts as non-negative: for test points -10, 0, 50 and 100, SetPointNumber is 3
            // and NegativeSetPointNumber is 1.
            profile.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(
                t => t.SetValue >= 0).Count();
            profile.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(
               t => t.SetValue < 0).Count();
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
            {
                // Profile points keep the test point order with 1-based sequence numbers, because
                // single-cycle entries below look them up by the same index. Their unit is the
                // instrument's input range unit, not the UUT output unit.
                var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue, 7));
                point.Unit = instrumentInfo.InputRange.Unit.Name;
                point.SequenceNumber = i + 1;
                profile.Points.Add(point);

            }
            profile.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;
            // The reference accuracy given to the test data comes from the global digital pressure
            // gauge settings, not from the imported record.
            var testData=new Process_LOOP_SignalIsolatorConverters_TestData(UUTInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            var posative= instrumentResultData.TestInfo.ProcessSetting.ProcessMode!=default(DIStroke);
            int cycle = instrumentResultData.TestInfo.ProcessSetting.Repeats ;
            // Empties whatever the constructor put in SourceProcessData, so only points imported
            // below remain.
            testData.SourceProcessData.Clear();
            // The same flag picks the branch below: a non-default process mode gives OneWay
            // division, and the default mode gives Symmetric.
            testData.Profile.DivisionMethod = posative?CalibrationPointDivisionMethod.OneWay:CalibrationPointDivisionMethod.Symmetric;
            DITResultProcessPointList records = instrumentResultData.ResultData.ProcessPointList;
            // Both operands of the non-short-circuit & are evaluated, and the result equals that
            // of &&.
            if((calibrationRecord.UUTConfiguration.StandardType==IndustryStandardType.ISO17025) & posative)
            {
                ObservableCollection<LOOPSignalIsolatorConverters_SetPointData> instrumentPoints=new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
                 for (int index = 0; index < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; index++)
                {

                    LOOPSignalIsolatorConverters_SetPointData processPoint=new LOOPSignalIsolatorConverters_SetPointData(testData);
                    processPoint.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[index].SetValue;
                    processPoint.SequenceNumber = index + 1;
                    for (int cycleIndex = 0; cycleIndex < cycle; cycleIndex++)
                    {


                        // cycleIndex runs from 0 to cycle - 1, so a reading is matched only if its
                        // RepeatIndex uses the same zero-based numbering.
                        var cycleData = records.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();

                        // Readings are matched by exact double equality against the unrounded set
                        // value, and only the first match counts. For example, a reading stored as
                        // 49.9999999 does not match a set point of 50.
                        var cyclePoint = cycleData.Where(t => t.ProcessDirection == ProcessDirection.Ascending &&
                                                         t.SetValue == processPoint.SetPoint).FirstOrDefault();
                        // A repeat with no ascending reading adds no entry, so SetPointDataList
                        // can hold fewer entries than the repeat count.
                        if (cyclePoint == null)
                            continue;
                        Initialize_ProgressPointData(cyclePoint);
                        var singleData = new LOOPSignalIsolatorConverters_SingleCyclePointData(testData,
                                                                                              profile.Points[
                                                                                                  index]);
                        singleData.SequenceNumber = index + 1;
                        singleData.SetPoint = processPoint.SetPoint;

                        
                        // Only an ascending reading is used in this branch. Both the ascending and
                        // descending fields are filled from it below, so the two directions always
                        // hold equal values.
                        singleData.AscRefValue = cyclePoint.InputValue;
                        // Reference strings are rounded to ReferenceDecimalDigits and UUT strings
                        // to UUTDecimalDigits, while the raw doubles are stored unrounded.
                        singleData.AscRefValueStr = DecimalDigitsRound.Round(singleData.AscRefValue, testData.ReferenceDecimalDigits);
                        singleData.AscUUTValue = cyclePoint.OutputValue;
                        singleData.AscUUTValueStr = DecimalDigitsRound.Round(singleData.AscUUTValue, testData.UUTDecimalDigits);



                        singleData.DescRefValue = cyclePoint.InputValue;
                        singleData.DescRefValueStr = DecimalDigitsRound.Round(singleData.DescRefValue, testData.ReferenceDecimalDigits);
                        singleData.DescUUTValue = cyclePoint.OutputValue;
                        singleData.DescUUTValueStr = DecimalDigitsRound.Round(singleData.DescUUTValue, testData.UUTDecimalDigits);
                        processPoint.SetPointDataList.Add(singleData);
                       

                    }
                    // A set-point entry is added even when every repeat was skipped, so each test
                    // point always yields exactly one entry.
                    instrumentPoints.Add(processPoint);
                } 
                // Entries go into SourceProcessData in test point order, after all of them are
                // built.
                for(int index=0;index<instrumentPoints.Count;index++)
                {
                    testData.SourceProcessData.Add(instrumentPoints[index]);
                }

            }
            else
            {
                ObservableCollection<LOOPSignalIsolatorConverters_SetPointData> instrumentPoints=new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
                for (int index = 0; index < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; index++)
                {
                    
                    LOOPSignalIsolatorConverters_SetPointData processPoint=new LOOPSignalIsolatorConverters_SetPointData(testData);
                    processPoint.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[index].SetValue;
                    processPoint.SequenceNumber = index + 1;
                    for (int cycleIndex = 0; cycleIndex < cycle; cycleIndex++)
                    {


                        var cycleData = records.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();

                        var ascPoint = cycleData.Where(t => t.ProcessDirection == ProcessDirection.Ascending &&
                                                         t.SetValue == processPoint.SetPoint).FirstOrDefault();
                        // Descending readings are looked up by the same repeat index and exact set
                        // value as ascending ones.
                        var descPoint = cycleData.Where(t => t.ProcessDirection ==ProcessDirection.Descending && t.SetValue == processPoint.SetPoint).FirstOrDefault();                      

                        // If the descending reading is missing, the ascending one is used for both
                        // directions. This fallback runs before the null check, so a repeat that
                        // has a descending reading but no ascending one is still skipped.
                        if (descPoint == null)
                            descPoint = ascPoint;
                        if (ascPoint == null)
                            continue;
                        Initialize_ProgressPointData(ascPoint);
                        // When the fallback applied, both variables refer to the same reading, and
                        // it is initialised twice.
                        Initialize_ProgressPointData(descPoint);
                        var singleData = new LOOPSignalIsolatorConverters_SingleCyclePointData(testData,
                                                                                              profile.Points[
                                                                                                  index]);
                        singleData.SequenceNumber = index + 1;
                        singleData.SetPoint = processPoint.SetPoint;

                        singleData.AscRefValue = ascPoint.InputValue;
                        singleData.AscRefValueStr = DecimalDigitsRound.Round(singleData.AscRefValue, testData.ReferenceDecimalDigits);
                        singleData.AscUUTValue = ascPoint.OutputValue;
                        singleData.AscUUTValueStr = DecimalDigitsRound.Round(singleData.AscUUTValue, testData.UUTDecimalDigits);



                        // Descending fields come from the separate descending reading when one
                        // exists. Otherwise they repeat the ascending values.
                        singleData.DescRefValue = descPoint.InputValue;
                        singleData.DescRefValueStr = DecimalDigitsRound.Round(singleData.DescRefValue, testData.ReferenceDecimalDigits);
                        singleData.DescUUTValue = descPoint.OutputValue;
                        singleData.DescUUTValueStr = DecimalDigitsRound.Round(singleData.DescUUTValue, testData.UUTDecimalDigits);
                        processPoint.SetPointDataList.Add(singleData);
                        

                    }
                    
                    instrumentPoints.Add(processPoint);

                }

                for(int index=0;index<instrumentPoints.Count;index++)
                {
                    testData.SourceProcessData.Add(instrumentPoints[index]);
                }
            }
            // The profile's Points, division method and counts are the same objects referenced by
            // testData.Profile and the single-cycle entries.
            return testData; 
         
        }
    }
}
