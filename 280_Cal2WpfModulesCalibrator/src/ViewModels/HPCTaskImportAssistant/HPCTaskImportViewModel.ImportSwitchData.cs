/*
 * Builds pressure-switch calibration records from the results of a scanned HPC task and saves each
 * one through SaveToDataCenterAndDUT. In the default mode every selected entry of the task's
 * result list becomes its own record. In the other mode the first selected as-found result and the
 * first selected as-left result are merged into a single record, after checking that their
 * calibration points and repeat counts agree. For each record the code detects the switching
 * direction from the first cycle's readings, builds a one-point profile, and fills as-found and
 * as-left test data per cycle, using JJG or ISO17025 data types according to the record's
 * standard. It then calculates both data sets and stores the resulting outcome. It works through
 * the shared calibrationRecord field, and each saved record updates recordNos and ImportTaskCount.
 */
using System;
using System.Text;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Helpers;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.APC2;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.CommonResx;
using Selbera.Comm.Devices.HPCTask;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Imports one scanned task. Mode false makes one record per selected entry of ResultList;
        /// mode true merges the selected entries of FoundResultList and LeftResultList into one
        /// record. recordNos is passed by ref and each saved record appends its record number to
        /// it. Returning early saves nothing further, but records saved earlier in the same call
        /// stay saved and counted. Exceptions are handled inside and never reach the caller.
        /// </summary>
        private void ImportSwitchData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            try
            {
                DIInstrumentPressure _switch = null;
                // With no task instrument there is nothing to import: the method returns without
                // touching calibrationRecord, recordNos or ImportTaskCount.
                _switch = taskSelect.TaskInstrument;
                if (_switch == null)
                {
                    return;
                }
                // All switch-specific values read below (SwitchType, SetPoint, DeadbandMin,
                // DeadbandMax, InputInfo) come through this cast.
                DIInstrumentPressureSwitch switchInstance = _switch as DIInstrumentPressureSwitch;
                // The three holders start as new, empty result objects. In mode true, a side with
                // no selected entry keeps its empty object, and that object is read later only for
                // InputStandardInfos.
                DITestResultInfo FoundResultInfo = new DITestResultInfo();
                DITestResultInfo LeftResultInfo = new DITestResultInfo();
                DITestResultInfo CurrentResultInfo = new DITestResultInfo();

                // readTask runs only when IsHaveReadTask is false, and always before any of the
                // task's result lists are read below.
                if (!taskSelect.IsHaveReadTask)
                {
                    readTask(taskSelect);
                }

                // isup controls how the up-stroke and down-stroke readings map to high and low
                // switching values under JJG. In mode true it takes the as-found direction whenever
                // an as-found result is selected, and the as-left direction otherwise.
                bool isup = false;
                // Mode false is handled here. Each selected result yields its own record, and isup
                // is recomputed for each of them.
                if (mode == false)
                {
                    if (taskSelect.ResultList.Count > 0)
                    {
                        // Every entry is visited, but only entries with IsSelected true produce a
                        // record.
                        foreach (TaskResultInfo tri in taskSelect.ResultList)
                        {
                            // The holder is reset at the start of each entry, so a result fetched
                            // for an earlier entry is never reused.
                            CurrentResultInfo = new DITestResultInfo();
                            // InliCommonRecord is called for every entry, selected or not, and
                            // always before the selection test and before CommonSwitchRecord uses
                            // calibrationRecord.
                            InliCommonRecord(lab, tri);
                            if (tri.IsSelected == true)
                            {
                                // A null result or missing process data returns from the whole
                                // method at once, so any later selected entries are not imported.
                                // Records already saved for earlier entries remain saved and
                                // counted.
                                CurrentResultInfo = GetTaskAResult(tri.TaskResultInstance.Id);
                                if (CurrentResultInfo == null)
                                {
                                    return;
                                }

                                if (CurrentResultInfo.ProcessDatas == null)
                                {
                                    return;
                                }

                                // Direction is judged only from cycle 0, using its first input and
                                // output readings. Example for Open: input up 10 < input down 12
                                // and output up 1 > output down 0, so isup becomes true. For a
                                // switch type other than Open or Close, isup is left unchanged and
                                // keeps the value from an earlier entry, or false.
                                if (switchInstance.SwitchType == Selbera.Comm.Devices.HPCTask.SwitchType.Open)
                                {
                                    if (CurrentResultInfo.ProcessDatas[0].InputUpDatas[0] < CurrentResultInfo.ProcessDatas[0].InputDownDatas[0]
                                      && CurrentResultInfo.ProcessDatas[0].OutputUpDatas[0] > CurrentResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                    {
                                        isup = true;
                                    }
                                    else
                                        isup = false;
                                }
                                else if (switchInstance.SwitchType == Selbera.Comm.Devices.HPCTask.SwitchType.Close)
                                {
                                    // For Close, both comparisons are less-than. Example: input up
                                    // 10 < input down 12 and output up 0 < output down 1, so isup
                                    // is true; any other combination gives false.
                                    if (CurrentResultInfo.ProcessDatas[0].InputUpDatas[0] < CurrentResultInfo.ProcessDatas[0].InputDownDatas[0]
                                        && CurrentResultInfo.ProcessDatas[0].OutputUpDatas[0] < CurrentResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                    {
                                        isup = true;
                                    }
                                    else
                                        isup = false;
                                }

                                // InitCDPModuleInfo runs first. Then calibrationRecord, a field
                                // shared with the other import steps, is replaced by what
                                // CommonSwitchRecord returns for this result.
                                InitCDPModuleInfo(CurrentResultInfo.InputStandardInfos);
                                calibrationRecord = CommonSwitchRecord(calibrationRecord, switchInstance, CurrentResultInfo);
                                // A record holds exactly one set point. Its tolerance comes from
                                // GetTolerance(NaN, NaN) on the UUT info, read as a
                                // PressureGaugeInfo.
                                SwitchCalibrationPointInfo point = new SwitchCalibrationPointInfo()
                                {
                                    Unit = switchInstance.InputInfo.Unit.Name,
                                    SetPoint = floatToDouble(switchInstance.SetPoint),
                                    SetPointTolerance = (calibrationRecord.UUTInfo as PressureGaugeInfo).GetTolerance(double.NaN, double.NaN)
                                };
                                // Deadband limits are put on the point only for ISO17025 records;
                                // JJG points carry none.
                                if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    double dbMin = floatToDouble(switchInstance.DeadbandMin);
                                    double dbMax = floatToDouble(switchInstance.DeadbandMax);
                                    point.DeadBandMin = dbMin;
                                    point.DeadBandMax = dbMax;
                                }
                                // The profile has one positive set point and no negative ones.
                                // Cycles equals Repeats, which is also the number of set-point
                                // entries the loop below adds to each data set.
                                PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile
                               {
                                   Range = (calibrationRecord.UUTInfo as PressureSwitchInfo).Range,
                                   SetPointNumber = 1,
                                   NegativeSetPointNumber = 0,
                                   Cycles = CurrentResultInfo.Repeats
                               };
                                profile.Points.Add(point);
                                // Fresh as-found and as-left data are created for each record, so
                                // no entries carry over from a previous entry. JJG gets
                                // PressureSwitch_TestData; every other standard gets the ISO17025
                                // type.
                                if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                                {
                                    calibrationRecord.AsFoundData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                                    calibrationRecord.AsLeftData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                                }
                                else
                                {
                                    calibrationRecord.AsFoundData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                                    calibrationRecord.AsLeftData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                                }
                                // One pass per repeat cycle. ProcessDatas[i] must exist for every
                                // cycle and hold at least one up and one down input reading;
                                // otherwise the indexing throws and the catch below ends the
                                // import.
                                for (int i = 0; i < CurrentResultInfo.Repeats; i++)
                                {
                                    // Three cases follow. Calibration mode with JJG fills one side
                                    // and adds empty entries to the other. ISO17025, or
                                    // calibration mode with any other standard, does the same with
                                    // ISO17025 set-point data. Outside calibration mode on a
                                    // non-ISO17025 record, only as-found entries are added.
                                    if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                                    {
                                        if (GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                                        {
                                            // For a Found result, the readings go into the
                                            // as-found data and the as-left data gets an entry
                                            // with no switching values for the same cycle.
                                            if (CurrentResultInfo.ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.Found)
                                            {
                                                //As Found
                                                PressureSwitchSetPointData asFound = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                                // CycleIndex is 1-based (i = 0 gives cycle 1).
                                                // SequenceNumber is always 1 because the profile has
                                                // a single set point.
                                                asFound.CycleIndex = i + 1;
                                                asFound.SequenceNumber = 1;
                                                Double temp = Double.NaN;
                                                // The float set point is turned into text and parsed
                                                // back, so the double keeps the float's short
                                                // printed value. For example, 0.1f becomes "0.1" and
                                                // then 0.1, not the widened 0.100000001490116. If
                                                // parsing fails, the set point becomes NaN. Every
                                                // such block below writes to the same shared point
                                                // object.
                                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp))
                                                    point.SetPoint = temp;
                                                else
                                                    point.SetPoint = Double.NaN;
                                                asFound.CalibrationPoint = point;
                                                // Up/down readings map to high/low. When isup is
                                                // false, the point is High and up/down give high/low
                                                // (e.g. up 10.2, down 9.8 give High 10.2, Low 9.8).
                                                // Because every entry shares this point object, the
                                                // last Type written applies to all of them; isup
                                                // stays fixed within the loop.
                                                if (!isup)
                                                {
                                                    point.Type = PressureSwitchSetPointControlType.High;
                                                    asFound.HighSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                    asFound.LowSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                else
                                                {
                                                    // When isup is true the mapping swaps: the up
                                                    // reading becomes the low switching value and the
                                                    // down reading the high one. For example, up 9.8 and
                                                    // down 10.2 give Low 9.8 and High 10.2, with the
                                                    // point marked Low.
                                                    point.Type = PressureSwitchSetPointControlType.Low;
                                                    asFound.LowSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                    asFound.HighSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(asFound);

                                                //As Left
                                                PressureSwitchSetPointData asLeft = new PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                                asLeft.CycleIndex = i + 1;
                                                asLeft.SequenceNumber = 1;
                                                Double temp1 = Double.NaN;
                                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp1))
                                                    point.SetPoint = temp1;
                                                else
                                                    point.SetPoint = Double.NaN;
                                                // This as-left entry carries only the cycle,
                                                // sequence and point. It gets no switching values,
                                                // so a Found result leaves the as-left side without
                                                // readings.
                                                asLeft.CalibrationPoint = point;
                                                (calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(asLeft);

                                            }
                                            else
                                            {
                                                //As Left
                                                PressureSwitchSetPointData asLeft = new PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                                asLeft.CycleIndex = i + 1;
                                                asLeft.SequenceNumber = 1;
                                                Double temp1 = Double.NaN;
                                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp1))
                                                    point.SetPoint = temp1;
                                                else
                                                    point.SetPoint = Double.NaN;
                                                asLeft.CalibrationPoint = point;
                                                // Same direction mapping as for the as-found side:
                                                // the up reading is High when isup is false and Low
                                                // when isup is true.
                                                if (!isup)
                                                {
                                                    point.Type = PressureSwitchSetPointControlType.High;
                                                    asLeft.HighSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                    asLeft.LowSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                else
                                                {
                                                    point.Type = PressureSwitchSetPointControlType.Low;
                                                    asLeft.LowSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                    asLeft.HighSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                (calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(asLeft);

                                                // This as-found entry gets no switching values, so
                                                // this JJG case leaves the as-found side without
                                                // readings.
                                                PressureSwitchSetPointData asFound = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                                asFound.CycleIndex = i + 1;
                                                asFound.SequenceNumber = 1;
                                                Double temp = Double.NaN;
                                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp))
                                                    point.SetPoint = temp;
                                                else
                                                    point.SetPoint = Double.NaN;
                                                asFound.CalibrationPoint = point;
                                                (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(asFound);
                                            }
                                        }
                                        else
                                        {
                                            // ISO17025 data, or calibration mode with another
                                            // standard: as in the JJG case, ResultType decides
                                            // which side receives the readings.
                                            if (CurrentResultInfo.ResultType == Selbera.Comm.Devices.HPCTask.TaskResultTypes.Found)
                                            {
                                                // As Found
                                                ISO17025_PressureSwitchSetPointData asFound = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                                asFound.CycleIndex = i + 1;
                                                asFound.SequenceNumber = 1;
                                                Double temp = Double.NaN;
                                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp))
                                                    point.SetPoint = temp;
                                                else
                                                    point.SetPoint = Double.NaN;
                                                asFound.CalibrationPoint = point;
                                                // ISO17025 entries do not use isup. The up input
                                                // reading is always the set value and the down input
                                                // reading the reset value.
                                                asFound.SetValue = CurrentResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                asFound.ResetValue = CurrentResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(asFound);

                                                // As Left
                                                ISO17025_PressureSwitchSetPointData asLeft = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                                // The as-left entry for a Found result has no set or
                                                // reset value.
                                                asLeft.CycleIndex = i + 1;
                                                asLeft.SequenceNumber = 1;
                                                Double temp1 = Double.NaN;
                                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp1))
                                                    point.SetPoint = temp1;
                                                else
                                                    point.SetPoint = Double.NaN;
                                                asLeft.CalibrationPoint = point;
                                                (calibrationRecord.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(asLeft);
                                            }
                                            else
                                            {
                                                // As Left
                                                ISO17025_PressureSwitchSetPointData asLeft = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                                asLeft.CycleIndex = i + 1;
                                                asLeft.SequenceNumber = 1;
                                                Double templ = Double.NaN;
                                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out templ))
                                                    point.SetPoint = templ;
                                                else
                                                    point.SetPoint = Double.NaN;
                                                asLeft.CalibrationPoint = point;
                                                // Same fixed mapping: up reading to SetValue, down
                                                // reading to ResetValue.
                                                asLeft.SetValue = CurrentResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                asLeft.ResetValue = CurrentResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                (calibrationRecord.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(asLeft);
                                                // As Found
                                                ISO17025_PressureSwitchSetPointData asFound = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                                // This as-found entry has no set or reset value.
                                                asFound.CycleIndex = i + 1;
                                                asFound.SequenceNumber = 1;
                                                Double tempf = Double.NaN;
                                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out tempf))
                                                    point.SetPoint = tempf;
                                                else
                                                    point.SetPoint = Double.NaN;
                                                asFound.CalibrationPoint = point;
                                                (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(asFound);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // Outside calibration mode on a non-ISO17025 record,
                                        // readings always go to the as-found data whatever the
                                        // ResultType, and no as-left entries are added.
                                        PressureSwitchSetPointData asFound = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                        asFound.CycleIndex = i + 1;
                                        asFound.SequenceNumber = 1;
                                        Double temp = Double.NaN;
                                        if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp))
                                            point.SetPoint = temp;
                                        else
                                            point.SetPoint = Double.NaN;
                                        asFound.CalibrationPoint = point;
                                        // Same isup mapping as in calibration mode: isup false
                                        // puts the up reading in HighSwitchingValue, isup true
                                        // puts it in LowSwitchingValue.
                                        if (!isup)
                                        {
                                            point.Type = PressureSwitchSetPointControlType.High;
                                            asFound.HighSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputUpDatas[0];
                                            asFound.LowSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputDownDatas[0];
                                        }
                                        else
                                        {
                                            point.Type = PressureSwitchSetPointControlType.Low;
                                            asFound.LowSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputUpDatas[0];
                                            asFound.HighSwitchingValue = CurrentResultInfo.ProcessDatas[i].InputDownDatas[0];
                                        }
                                        (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(asFound);
                                    }
                                }
                                // UUTInfo is attached before Calculate, and TestResult is read
                                // only after Calculate has run. The as-found outcome is stored
                                // first as the record's result.
                                calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                calibrationRecord.AsFoundData.Calculate();
                                calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                                // When as-left data was filled, it is calculated afterwards. For a
                                // Left result its outcome overwrites CalibrationResult; a Found
                                // result keeps the as-found outcome, as its as-left data has no
                                // readings.
                                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    // This runs under the same condition as the branches that
                                    // added as-left entries, so as-left data is calculated only
                                    // when the loop filled it.
                                    calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                                    calibrationRecord.AsLeftData.Calculate();
                                    if (CurrentResultInfo.ResultType != Selbera.Comm.Devices.HPCTask.TaskResultTypes.Found)
                                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                                }

                                // The record is saved before its number is appended. Starting from
                                // an empty string, two saved records give "[A]  [B]  ", each
                                // followed by two spaces. ImportTaskCount rises by one per saved
                                // record.
                                SaveToDataCenterAndDUT(calibrationRecord, switchInstance);
                                recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                ImportTaskCount++;
                            }

                        }
                    }
                }
                else
                {
                    // Mode true: the flags record which sides have a selected result, and each
                    // side gets its own detected direction.
                    bool isFoundChoosed = false;//found data has selected
                    bool isLeftChoosed = false;//Left data has selected
                    bool isfoundisup = false;
                    bool isleftisup = false;


                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // Only the first selected as-found entry is used, because the loop stops
                        // at it; any further selections are ignored.
                        foreach (TaskResultInfo tri in taskSelect.FoundResultList)
                        {
                            if (tri.IsSelected == true)
                            {
                                isFoundChoosed = true;
                                FoundResultInfo = GetTaskAResult(tri.TaskResultInstance.Id);
                                // Missing process data on the selected as-found result returns
                                // before any record is built or counted.
                                if (FoundResultInfo.ProcessDatas == null)
                                {
                                    return;
                                }
                                break;
                            }
                        }

                        if (isFoundChoosed)
                        {
                            // Same Open/Close direction test as in mode false, here on cycle 0 of
                            // the as-found result. For any other switch type, isfoundisup stays
                            // false.
                            if (switchInstance.SwitchType == Selbera.Comm.Devices.HPCTask.SwitchType.Open)
                            {
                                if (FoundResultInfo.ProcessDatas[0].InputUpDatas[0] < FoundResultInfo.ProcessDatas[0].InputDownDatas[0]
                                  && FoundResultInfo.ProcessDatas[0].OutputUpDatas[0] > FoundResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isfoundisup = true;
                                }
                                else
                                    isfoundisup = false;
                            }
                            else if (switchInstance.SwitchType == Selbera.Comm.Devices.HPCTask.SwitchType.Close)
                            {
                                if (FoundResultInfo.ProcessDatas[0].InputUpDatas[0] < FoundResultInfo.ProcessDatas[0].InputDownDatas[0]
                                    && FoundResultInfo.ProcessDatas[0].OutputUpDatas[0] < FoundResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isfoundisup = true;
                                }
                                else
                                    isfoundisup = false;
                            }
                        }
                    }

                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        // Only the first selected as-left entry is used; the loop stops at it.
                        foreach (TaskResultInfo tri in taskSelect.LeftResultList)
                        {
                            if (tri.IsSelected == true)
                            {
                                isLeftChoosed = true;
                                LeftResultInfo = GetTaskAResult(tri.TaskResultInstance.Id);
                                // Missing process data on the selected as-left result also returns
                                // before anything is saved.
                                if (LeftResultInfo.ProcessDatas == null)
                                {
                                    return;
                                }
                                break;
                            }
                        }

                        if (isLeftChoosed)
                        {
                            // The same direction test, applied to the as-left result's first
                            // cycle. For any other switch type, isleftisup stays false.
                            if (switchInstance.SwitchType == Selbera.Comm.Devices.HPCTask.SwitchType.Open)
                            {
                                if (LeftResultInfo.ProcessDatas[0].InputUpDatas[0] < LeftResultInfo.ProcessDatas[0].InputDownDatas[0]
                                  && LeftResultInfo.ProcessDatas[0].OutputUpDatas[0] > LeftResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isleftisup = true;
                                }
                                else
                                    isleftisup = false;
                            }
                            else if (switchInstance.SwitchType == Selbera.Comm.Devices.HPCTask.SwitchType.Close)
                            {
                                if (LeftResultInfo.ProcessDatas[0].InputUpDatas[0] < LeftResultInfo.ProcessDatas[0].InputDownDatas[0]
                                    && LeftResultInfo.ProcessDatas[0].OutputUpDatas[0] < LeftResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isleftisup = true;
                                }
                                else
                                    isleftisup = false;
                            }
                        }
                    }



                    // With nothing selected on either side, no record is made and ImportTaskCount
                    // is unchanged.
                    if (isFoundChoosed == false && isLeftChoosed == false)
                    {
                        return;
                    }

                    if (isFoundChoosed == true && isLeftChoosed == true)
                    {
                        // When both sides are selected and hold the same number of calibration
                        // points, they are compared position by position; the first mismatch
                        // returns. For example, [0, 50, 100] against [0, 50, 120] returns at j =
                        // 2.
                        if (FoundResultInfo.CalPoints.Length == LeftResultInfo.CalPoints.Length)
                        {
                            for (int j = 0; j < FoundResultInfo.CalPoints.Length; j++)
                            {
                                if (FoundResultInfo.CalPoints[j] != LeftResultInfo.CalPoints[j])
                                {
                                    return;
                                }
                            }
                        }

                        // 选择的found Left 点不匹配
                        if (FoundResultInfo.CalPoints.Length != LeftResultInfo.CalPoints.Length
                            || FoundResultInfo.Repeats != LeftResultInfo.Repeats)
                        {
                            // Different point counts or repeat counts also end the import. Equal
                            // Repeats is what lets the loop below index the as-left readings with
                            // the as-found cycle count.
                            return;
                        }
                    }

                    // The detected direction comes from the as-found side when it is selected,
                    // and otherwise from the as-left side.
                    if (isFoundChoosed == true)
                    {
                        isup = isfoundisup;
                    }
                    if (isFoundChoosed == false && isLeftChoosed == true)
                    {
                        isup = isleftisup;
                    }


                    // Standard info is taken from the as-found result unless that holder's
                    // InputStandardInfos is null. The holder can be the empty object created at
                    // the top when no as-found result was selected.
                    if (FoundResultInfo.InputStandardInfos != null)
                        InitCDPModuleInfo(FoundResultInfo.InputStandardInfos);
                    else
                        InitCDPModuleInfo(LeftResultInfo.InputStandardInfos);
                    // Here InliCommonRecord runs once for the whole task, and before
                    // CommonSwitchRecord takes calibrationRecord.
                    InliCommonRecord(lab, taskSelect);

                    // Because && binds tighter than ||, this condition is true exactly when an
                    // as-found result is selected, with or without an as-left one.
                    if (isFoundChoosed == true && isLeftChoosed == true || isFoundChoosed == true && isLeftChoosed == false)
                    {
                        // The record's common fields are built from the as-found result. The
                        // as-left result contributes only readings and, when selected, the final
                        // outcome.
                        calibrationRecord = CommonSwitchRecord(calibrationRecord, switchInstance, FoundResultInfo);

                        SwitchCalibrationPointInfo point = new SwitchCalibrationPointInfo()
                        {
                            Unit = switchInstance.InputInfo.Unit.Name,
                            SetPoint = floatToDouble(switchInstance.SetPoint),
                            SetPointTolerance = (calibrationRecord.UUTInfo as PressureGaugeInfo).GetTolerance(double.NaN, double.NaN)
                        };
                        if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                        {
                            double dbMin = floatToDouble(switchInstance.DeadbandMin);
                            double dbMax = floatToDouble(switchInstance.DeadbandMax);
                            point.DeadBandMin = dbMin;
                            point.DeadBandMax = dbMax;
                        }
                        // Cycles comes from the as-found result. When both sides are selected this
                        // equals the as-left repeat count, which was checked above.
                        PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile
                       {
                           Range = (calibrationRecord.UUTInfo as PressureSwitchInfo).Range,
                           SetPointNumber = 1,
                           NegativeSetPointNumber = 0,
                           Cycles = FoundResultInfo.Repeats
                       };
                        profile.Points.Add(point);
                        if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsFoundData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                            calibrationRecord.AsLeftData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.PressureSwitch.Accuracy);

                        }
                        else
                        {
                            calibrationRecord.AsFoundData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                            calibrationRecord.AsLeftData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                        }

                        // Each cycle adds one as-found and one as-left entry, so both data sets
                        // end with Repeats entries.
                        for (int i = 0; i < FoundResultInfo.Repeats; i++)
                        {
                            // JJG records get JJG set-point data in either mode; every other
                            // standard gets ISO17025 set-point data.
                            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                            {
                                //As Found
                                PressureSwitchSetPointData asFound = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                asFound.CycleIndex = i + 1;
                                asFound.SequenceNumber = 1;
                                Double temp = Double.NaN;
                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp))
                                    point.SetPoint = temp;
                                else
                                    point.SetPoint = Double.NaN;
                                asFound.CalibrationPoint = point;
                                // Both sides use the single isup taken from the as-found result,
                                // even when the as-left readings were detected with a different
                                // direction.
                                if (!isup)
                                {
                                    point.Type = PressureSwitchSetPointControlType.High;
                                    asFound.HighSwitchingValue = FoundResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    asFound.LowSwitchingValue = FoundResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                else
                                {
                                    point.Type = PressureSwitchSetPointControlType.Low;
                                    asFound.LowSwitchingValue = FoundResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    asFound.HighSwitchingValue = FoundResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(asFound);

                                //As Left
                                PressureSwitchSetPointData asLeft = new PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                asLeft.CycleIndex = i + 1;
                                asLeft.SequenceNumber = 1;
                                Double temp1 = Double.NaN;
                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp1))
                                    point.SetPoint = temp1;
                                else
                                    point.SetPoint = Double.NaN;
                                asLeft.CalibrationPoint = point;
                                // Without a selected as-left result, the as-left entry is still
                                // added but gets no switching values.
                                if (isLeftChoosed)
                                {
                                    if (!isup)
                                    {
                                        point.Type = PressureSwitchSetPointControlType.High;
                                        asLeft.HighSwitchingValue = LeftResultInfo.ProcessDatas[i].InputUpDatas[0];
                                        asLeft.LowSwitchingValue = LeftResultInfo.ProcessDatas[i].InputDownDatas[0];
                                    }
                                    else
                                    {
                                        point.Type = PressureSwitchSetPointControlType.Low;
                                        asLeft.LowSwitchingValue = LeftResultInfo.ProcessDatas[i].InputUpDatas[0];
                                        asLeft.HighSwitchingValue = LeftResultInfo.ProcessDatas[i].InputDownDatas[0];
                                    }
                                }
                                (calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(asLeft);

                            }
                            else
                            {
                                //As Found
                                ISO17025_PressureSwitchSetPointData asFound = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                asFound.CycleIndex = i + 1;
                                asFound.SequenceNumber = 1;
                                Double temp = Double.NaN;
                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp))
                                    point.SetPoint = temp;
                                else
                                    point.SetPoint = Double.NaN;
                                asFound.CalibrationPoint = point;
                                // ISO17025 entries map the up reading to SetValue and the down
                                // reading to ResetValue, with no use of isup.
                                asFound.SetValue = FoundResultInfo.ProcessDatas[i].InputUpDatas[0];
                                asFound.ResetValue = FoundResultInfo.ProcessDatas[i].InputDownDatas[0];
                                (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(asFound);

                                //As Left
                                ISO17025_PressureSwitchSetPointData asLeft = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                asLeft.CycleIndex = i + 1;
                                asLeft.SequenceNumber = 1;
                                Double temp1 = Double.NaN;
                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp1))
                                    point.SetPoint = temp1;
                                else
                                    point.SetPoint = Double.NaN;
                                asLeft.CalibrationPoint = point;
                                // As-left set and reset values are filled only when an as-left
                                // result was selected; otherwise the entry is added empty.
                                if (isLeftChoosed)
                                {
                                    asLeft.SetValue = LeftResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    asLeft.ResetValue = LeftResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                (calibrationRecord.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(asLeft);
                            }
                        }
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        // The as-found outcome is stored first. It stays as the record's result
                        // unless an as-left result was selected.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;

                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        // As-left data is always calculated in this branch, even when its entries
                        // have no readings.
                        calibrationRecord.AsLeftData.Calculate();
                        // Without a selected as-left result the as-left data has no readings, so
                        // the as-found outcome is kept.
                        if (isLeftChoosed)
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                        // One record is saved for the merged pair, so recordNos gains one entry
                        // and ImportTaskCount rises by one.
                        SaveToDataCenterAndDUT(calibrationRecord, switchInstance);
                        recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                    else
                    {
                        // Only an as-left result is selected. The record's common fields come from
                        // it, and the as-found side gets only empty entries.
                        calibrationRecord = CommonSwitchRecord(calibrationRecord, switchInstance, LeftResultInfo);

                        SwitchCalibrationPointInfo point = new SwitchCalibrationPointInfo()
                        {
                            Unit = switchInstance.InputInfo.Unit.Name,
                            SetPoint = floatToDouble(switchInstance.SetPoint),
                            SetPointTolerance = (calibrationRecord.UUTInfo as PressureGaugeInfo).GetTolerance(double.NaN, double.NaN)
                        };
                        if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                        {
                            // Deadband limits are set only for ISO17025 records, using a direct
                            // cast of the switch's values.
                            point.DeadBandMin = (double)switchInstance.DeadbandMin;
                            point.DeadBandMax = (double)switchInstance.DeadbandMax;
                        }

                        // Cycles equals the as-left repeat count, which also bounds the loop
                        // below.
                        PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile
                   {
                       Range = (calibrationRecord.UUTInfo as PressureSwitchInfo).Range,
                       SetPointNumber = 1,
                       NegativeSetPointNumber = 0,
                       Cycles = LeftResultInfo.Repeats
                   };
                        profile.Points.Add(point);
                        if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsFoundData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            calibrationRecord.AsLeftData = new PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        }
                        else
                        {
                            calibrationRecord.AsFoundData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            calibrationRecord.AsLeftData = new ISO17025_PressureSwitch_TestData(calibrationRecord.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        }
                        // One as-left entry with readings and one empty as-found entry are added
                        // per cycle.
                        for (int i = 0; i < LeftResultInfo.Repeats; i++)
                        {
                            // As above, JJG records get JJG set-point data in either mode.
                            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                            {
                                // The as-left entry is filled first, using isleftisup, which was
                                // copied into isup because no as-found result was selected.
                                PressureSwitchSetPointData asLeft = new PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                asLeft.CycleIndex = i + 1;
                                asLeft.SequenceNumber = 1;
                                Double temp1 = Double.NaN;
                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp1))
                                    point.SetPoint = temp1;
                                else
                                    point.SetPoint = Double.NaN;
                                asLeft.CalibrationPoint = point;
                                // isup false puts the up reading in HighSwitchingValue and marks
                                // the point High; isup true swaps the readings and marks it Low.
                                if (!isup)
                                {
                                    point.Type = PressureSwitchSetPointControlType.High;
                                    asLeft.HighSwitchingValue = LeftResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    asLeft.LowSwitchingValue = LeftResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                else
                                {
                                    point.Type = PressureSwitchSetPointControlType.Low;
                                    asLeft.LowSwitchingValue = LeftResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    asLeft.HighSwitchingValue = LeftResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                (calibrationRecord.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(asLeft);

                                // The as-found entry gets only cycle, sequence and point, with no
                                // switching values.
                                PressureSwitchSetPointData asFound = new PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                asFound.CycleIndex = i + 1;
                                asFound.SequenceNumber = 1;
                                Double temp = Double.NaN;
                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp))
                                    point.SetPoint = temp;
                                else
                                    point.SetPoint = Double.NaN;
                                asFound.CalibrationPoint = point;
                                (calibrationRecord.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(asFound);

                            }
                            else
                            {
                                ISO17025_PressureSwitchSetPointData asLeft = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsLeftData, point);
                                asLeft.CycleIndex = i + 1;
                                asLeft.SequenceNumber = 1;
                                Double temp1 = Double.NaN;
                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp1))
                                    point.SetPoint = temp1;
                                else
                                    point.SetPoint = Double.NaN;
                                asLeft.CalibrationPoint = point;
                                // Fixed ISO17025 mapping: up reading to SetValue, down reading to
                                // ResetValue.
                                asLeft.SetValue = LeftResultInfo.ProcessDatas[i].InputUpDatas[0];
                                asLeft.ResetValue = LeftResultInfo.ProcessDatas[i].InputDownDatas[0];
                                (calibrationRecord.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(asLeft);

                                // This ISO17025 as-found entry has no set or reset value.
                                ISO17025_PressureSwitchSetPointData asFound = new ISO17025_PressureSwitchSetPointData(calibrationRecord.AsFoundData, point);
                                asFound.CycleIndex = i + 1;
                                asFound.SequenceNumber = 1;
                                Double temp = Double.NaN;
                                if (Double.TryParse(switchInstance.SetPoint.ToString(), out temp))
                                    point.SetPoint = temp;
                                else
                                    point.SetPoint = Double.NaN;
                                asFound.CalibrationPoint = point;
                                (calibrationRecord.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(asFound);

                            }

                        }
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        // The as-found outcome is written but then replaced two lines later, so
                        // the saved record always carries the as-left outcome in this branch.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;

                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;

                        // Same save-then-record sequence as the other branches: one record number
                        // is appended and one import is counted.
                        SaveToDataCenterAndDUT(calibrationRecord, switchInstance);
                        recordNos = recordNos + string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends up here, including out-of-range reading
                // indexes and failed casts. The flag is cleared, but records saved earlier in this
                // call are not undone.
                IsTaskResultImported = false;
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The message joins the instrument's device name with a localized import-failure
                // text. TaskInstrument was already non-null for any exception raised after the
                // early return at the top.
                string message = string.Format("{0} {1}", taskSelect.TaskInstrument.DeviceName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box call is wrapped in an Action and handed to DispatcherInvoke
                // rather than shown directly.
                DispatcherInvoke(new Action(() => { ACalMessageBox.ShowInfo(info, message); }));

                // The exception is logged after the message box call has been handed to
                // DispatcherInvoke; the method then returns normally to the caller.
                Cal2Logger.Instance.Exception(ex);
            }
        }

    }
}
