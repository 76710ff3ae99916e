/*
 * Converts a DPC2 instrument's differential-pressure flowmeter result into calibration test data
 * for a calibration record. Initialize_FlowDelta first builds a calibration profile from the
 * instrument's test-point list, the UUT range and the repeat count. It then creates the test-data
 * object from that profile and the record's UUT info. Next it fills the object's source process
 * data with one set-point row per test point, each holding one cycle entry per repeat. Measured
 * points are found by repeat index, direction and set value, and the process mode and the record's
 * industry standard decide where the descending values come from.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Comm.Devices.DPC2;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {

       /// <summary>
       /// The record's UUTInfo is cast with as and read at once, so the record must carry a
       /// FLOWDeltaPressureFlowmetersGaugeInfo, or a null reference follows.
       /// </summary>
       private Process_FLOW_DeltaPressureFlowmeters_TestData Initialize_FlowDelta(CalibrationRecord calibrationRecord, DITResultInfo instrumentResultData, DIDPFlowmeter instrumentInfo)
       {
           FLOWDeltaPressureFlowmetersCalibrationProfile profile = new FLOWDeltaPressureFlowmetersCalibrationProfile();
           FLOWDeltaPressureFlowmetersGaugeInfo uutInfo = calibrationRecord.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
           // The profile range is a text form built from the UUT's lower and upper input values
           // and its unit string.
           profile.Range = new PressureRange(uutInfo.InputDownValue, uutInfo.InputUpValue, uutInfo.InputUnitStr).ToString();
           // Non-negative and negative set values are counted apart: for set values -10, 0, 10 and
           // 20, SetPointNumber is 3 and NegativeSetPointNumber is 1.
           profile.SetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue >= 0).Count();
           profile.NegativeSetPointNumber = instrumentResultData.TestInfo.ProcessSetting.TestPointList.Where(t => t.SetValue<0).Count();
           profile.Points = new ObservableCollection<CalibrationPointInfo>();
           for (var i = 0; i < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; i++)
           {
               // Profile points keep list order with 1-based sequence numbers, and each set value
               // is rounded to 7 digits by RoundDouble45. Their unit is the instrument's input
               // range unit, not the UUT unit string.
               var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(instrumentResultData.TestInfo.ProcessSetting.TestPointList[i].SetValue,7));
               point.Unit = instrumentInfo.InputRange.Unit.Name;
               point.SequenceNumber = i + 1;
               profile.Points.Add(point);
           }
           // Repeats is cast to int for the profile, while repeatCount below keeps its own type
           // for the loop bound.
           profile.Cycles = (int)instrumentResultData.TestInfo.ProcessSetting.Repeats;

           Process_FLOW_DeltaPressureFlowmeters_TestData setPointData = new Process_FLOW_DeltaPressureFlowmeters_TestData(uutInfo, profile, new AccuracyGradesSetting());

           // isUpDwon is false only for DIStroke.Zero and true for any other process mode; the
           // next step maps true to OneWay and false to Symmetric.
           var isUpDwon = instrumentResultData.TestInfo.ProcessSetting.ProcessMode == DIStroke.Zero ? false : true;
           var repeatCount = instrumentResultData.TestInfo.ProcessSetting.Repeats;
           // Cleared so that the rows built below are the only entries in the source process data.
           setPointData.SourceProcessData.Clear();

           setPointData.Profile.DivisionMethod = isUpDwon ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;

           var processPointList = instrumentResultData.ResultData.ProcessPointList;
           // With ISO17025 and a non-Zero mode, only Up points are read, and each one fills both
           // the ascending and descending fields. Every other case looks up both directions.
           if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && isUpDwon)
           {
               ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData> setPointDataList = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>();
               for (int setPointCount = 0; setPointCount < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; setPointCount++)
               {
                   FLOWDeltaPressureFlowmeters_SetPointData setPointDataTemp = new FLOWDeltaPressureFlowmeters_SetPointData(setPointData);
                   // SetPoint holds the raw, unrounded set value, because result points are
                   // matched by exact equality against it.
                   setPointDataTemp.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[setPointCount].SetValue;
                   setPointDataTemp.SequenceNumber = setPointCount + 1;

                   for (int cycleIndex = 0; cycleIndex < repeatCount; cycleIndex++)
                   {
                       // Result points are grouped by RepeatIndex compared with a zero-based cycle
                       // index: with Repeats = 3, repeat indexes 0, 1 and 2 are read.
                       var dtCyclePoints = processPointList.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                       // The first Up point at this set value is taken, and its values are read
                       // below, so every set point needs an Up point in each repeat.
                       var bd = dtCyclePoints.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == setPointDataTemp.SetPoint).FirstOrDefault();
                       // Applied to the matched point before its input and output values are
                       // copied.
                       Initialize_ProgressPointData(bd);
                       FLOWDeltaPressureFlowmeters_SingleCyclePointData singleCyclePointData = new FLOWDeltaPressureFlowmeters_SingleCyclePointData(setPointData);
                       singleCyclePointData.SequenceNumber = setPointCount + 1;
                       singleCyclePointData.SetPoint = setPointDataTemp.SetPoint;
                       singleCyclePointData.AscRefValue = bd.InputValue;
                       // Reference values are rounded to ReferenceDecimalDigits and UUT values to
                       // UUTDecimalDigits, both taken from the test-data object.
                       singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, setPointData.ReferenceDecimalDigits);
                       singleCyclePointData.AscUUTValue = bd.OutputValue;
                       singleCyclePointData.AscUUTValueStr =  DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, setPointData.UUTDecimalDigits);
                       // In this branch the descending fields copy the same Up point, so ascending
                       // and descending values are equal.
                       singleCyclePointData.DescRefValue = bd.InputValue;
                       singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, setPointData.ReferenceDecimalDigits);
                       singleCyclePointData.DescUUTValue = bd.OutputValue;
                       singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, setPointData.UUTDecimalDigits);
                       setPointDataTemp.SetPointDataList.Add(singleCyclePointData);
                   }
                   setPointDataList.Add(setPointDataTemp);
               }
               // Rows are appended in set-point order after all of them are built.
               for (int i = 0; i < setPointDataList.Count; i++)
               {
                   setPointData.SourceProcessData.Add(setPointDataList[i]);
               }
           }
           else
           {
               ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData> setPointDataList = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>();
               for (int setPointCount = 0; setPointCount < instrumentResultData.TestInfo.ProcessSetting.TestPointList.Count; setPointCount++)
               {
                   FLOWDeltaPressureFlowmeters_SetPointData setPointDataTemp = new FLOWDeltaPressureFlowmeters_SetPointData(setPointData);
                   setPointDataTemp.SetPoint = instrumentResultData.TestInfo.ProcessSetting.TestPointList[setPointCount].SetValue;
                   setPointDataTemp.SequenceNumber = setPointCount + 1;
                   for (int cycleIndex = 0; cycleIndex < repeatCount; cycleIndex++)
                   {
                       var dtPoints = processPointList.ResultPoints.Where(t => t.RepeatIndex == cycleIndex).ToList();
                       var up = dtPoints.Where(t => t.ProcessDirection == ProcessDirection.Up && t.SetValue == setPointDataTemp.SetPoint).FirstOrDefault();
                       // The Down point is matched the same way as the Up point, by repeat index
                       // and exact set value.
                       var down = dtPoints.Where(t => t.ProcessDirection == ProcessDirection.Down && t.SetValue == setPointDataTemp.SetPoint).FirstOrDefault();
                       // With no Down point, the descending fields repeat the Up reading; an Up
                       // point is still required.
                       if (down == null) down = up;
                       Initialize_ProgressPointData(up);
                       Initialize_ProgressPointData(down);

                       // One entry per cycle; it carries the set point's sequence number, so all
                       // cycles of a set point share it.
                       FLOWDeltaPressureFlowmeters_SingleCyclePointData singleCyclePointData = new FLOWDeltaPressureFlowmeters_SingleCyclePointData(setPointData);
                       singleCyclePointData.SequenceNumber = setPointCount + 1;
                       singleCyclePointData.SetPoint = setPointDataTemp.SetPoint;
                       singleCyclePointData.AscRefValue = up.InputValue;
                       singleCyclePointData.AscRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscRefValue, setPointData.ReferenceDecimalDigits);
                       singleCyclePointData.AscUUTValue = up.OutputValue;
                       singleCyclePointData.AscUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.AscUUTValue, setPointData.UUTDecimalDigits);
                       singleCyclePointData.DescRefValue = down.InputValue;
                       singleCyclePointData.DescRefValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescRefValue, setPointData.ReferenceDecimalDigits);
                       singleCyclePointData.DescUUTValue = down.OutputValue;
                       singleCyclePointData.DescUUTValueStr = DecimalDigitsRound.Round(singleCyclePointData.DescUUTValue, setPointData.UUTDecimalDigits);
                       setPointDataTemp.SetPointDataList.Add(singleCyclePointData);
                   }
                   setPointDataList.Add(setPointDataTemp);
               }
               for (int i = 0; i < setPointDataList.Count; i++)
               {
                   setPointData.SourceProcessData.Add(setPointDataList[i]);
               }
           }
           // The returned object holds the profile, the UUT info and the filled source process
           // data.
           return setPointData;
       }
    }
}
