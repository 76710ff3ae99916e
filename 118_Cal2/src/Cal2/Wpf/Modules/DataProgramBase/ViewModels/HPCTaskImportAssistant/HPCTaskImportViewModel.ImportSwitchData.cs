/*
 * Turns switch test results read from HPCdeviceInstance into saved pressure-switch calibration
 * records. ImportSwitchData fetches the task's instrument and the chosen results. It works out a
 * switching direction from the first cycle's input and output readings and builds a one-point
 * calibration profile. It then fills the as-found and as-left test data cycle by cycle, according
 * to the standard type, the calibration mode and the result type, calculates them and saves the
 * record through CalibrationDataDAO. When mode is false, selected entries of ResultList become one
 * record apiece; when mode is true, the first selected found and left results are merged into one
 * record after their calibration points and repeat counts are compared. Saved record numbers are
 * appended to recordNos, ImportTaskCount is raised for each one, and any exception is logged and
 * reported with the instrument's name.
 */
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Text;
using System.Windows;
using Selbera.Comm.Commands;
using Selbera.Comm.Defs;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DaoLi;
using Selbera.Comm.Devices.HPCTask;
using Selbera.Comm.Devices.SwitchesOperations;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Imports one scanned switch task. mode false builds a record per selected result, and
        /// mode true builds a single record from a found result and a left result. recordNos is
        /// passed by ref, so each saved record adds "[number]" followed by two spaces to the
        /// caller's string. The early returns show no message. Records saved before a return or an
        /// exception stay saved and counted.
        /// </summary>
        private void ImportSwitchData (ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            try
            {
                DIInstrumentPressure instrumentPressure = null;
                // The call is waited on through .Result, which blocks until the device call ends;
                // a failed call surfaces as an exception that the catch block below handles. The
                // as cast gives null when the returned instrument is not a DIInstrumentPressure.
                instrumentPressure = HPCdeviceInstance.GetTaskInstrument (taskSelect.TaskInstrument.InstrumentID).Result as DIInstrumentPressure;
                // instrumentSwitch is null when the instrument is not a
                // DIInstrumentPressureSwitch; its first use then throws, and the import ends in
                // the catch block with the data-wrong message.
                DIInstrumentPressureSwitch instrumentSwitch = instrumentPressure as DIInstrumentPressureSwitch;
                // tResultSwitchUp and tResultSwitchDown hold the found and the left result of the
                // mode-true path; tResultInfo is used only by the mode-false path and is replaced
                // for every result.
                DITestResultInfo tResultSwitchUp = new DITestResultInfo ();
                DITestResultInfo tResultSwitchDown = new DITestResultInfo ();
                DITestResultInfo tResultInfo = new DITestResultInfo ();
                // readTask runs only for a task not yet marked as read, and it runs before
                // ResultList, FoundResultList or LeftResultList is read below.
                if (!taskSelect.IsHaveReadTask)
                {
                    readTask (taskSelect);
                }
                // isUp decides which reading becomes the high and which the low switching value.
                // The switch type belongs to the one instrument, so for a type other than
                // LevelHigh or LevelLow isUp stays false in both paths.
                bool isUp = false;
                //外检
                if (!mode)
                {
                    if (taskSelect.ResultList.Count > 0)
                    {
                        foreach (var resultInfo in taskSelect.ResultList)
                        {
                            tResultInfo = new DITestResultInfo ();
                            // A new base record is made for every entry before the IsSelected
                            // check; for an unselected entry it is not used or saved.
                            CalibrationRecord record = InliCommonRecord (lab);

                            if (resultInfo.IsSelected)
                            {
                                // The result is fetched synchronously by its id. A result without
                                // process data ends the whole import through return, so later
                                // selected results in the list are not imported and no message
                                // appears.
                                tResultInfo = HPCdeviceInstance.GetTaskAResult (resultInfo.TaskResultInstance.Id).Result;
                                if (tResultInfo.ProcessDatas == null)
                                {
                                    return;
                                }
                                // The direction test looks only at cycle 0 and at the first
                                // element of each reading array. LevelHigh counts as up when the
                                // input up reading is below the input down reading and the output
                                // up reading is above the output down reading: InputUp 1.20,
                                // InputDown 1.50, OutputUp 1 and OutputDown 0 give isUp true.
                                if (instrumentSwitch.SwitchType == SwitchType.LevelHigh)
                                {
                                    if (tResultInfo.ProcessDatas[0].InputUpDatas[0] < tResultInfo.ProcessDatas[0].InputDownDatas[0] &&
                                        tResultInfo.ProcessDatas[0].OutputUpDatas[0] > tResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                    {
                                        isUp = true;
                                    }
                                    else
                                        isUp = false;
                                }
                                else if (instrumentSwitch.SwitchType == SwitchType.LevelLow)
                                {
                                    // LevelLow uses the same input test but needs the output up
                                    // reading below the output down reading: InputUp 1.20,
                                    // InputDown 1.50, OutputUp 0 and OutputDown 1 give isUp true,
                                    // while OutputUp 1 and OutputDown 0 give false.
                                    if (tResultInfo.ProcessDatas[0].InputUpDatas[0] < tResultInfo.ProcessDatas[0].InputDownDatas[0] &&
                                        tResultInfo.ProcessDatas[0].OutputUpDatas[0] < tResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                    {
                                        isUp = true;
                                    }
                                    else
                                        isUp = false;
                                }
                                // CommonSwitchRecord's return value replaces record, and
                                // everything below reads UUTInfo, UUTConfiguration and
                                // CalibrationInfo from the returned object, so this assignment
                                // must stay ahead of them.
                                record = CommonSwitchRecord (record, instrumentSwitch, tResultInfo);

                                // The same item is handed to the profile and to every set-point
                                // data entry made in the cycle loop, and its SetPoint and Type are
                                // assigned again inside that loop.
                                SwitchCalibrationPointInfo item = new SwitchCalibrationPointInfo ();
                                item.Unit = instrumentSwitch.InputInfo.Unit.Name;
                                // The set point starts as floatToDouble of the instrument's float
                                // value; inside the cycle loop it is replaced by the value parsed
                                // from the float's string form.
                                var setpointValue = floatToDouble (instrumentSwitch.SetPoint);
                                item.SetPoint = setpointValue;
                                // Dead band limits are copied only for ISO 17025 records; for
                                // other standards they are not set here.
                                if (record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    item.DeadBandMin = instrumentSwitch.DeadbandMin;
                                    item.DeadBandMax = instrumentSwitch.DeadbandMax;
                                }
                                // Profile for a single set point. Range comes from the record's
                                // PressureSwitchInfo, and Cycles is the result's repeat count,
                                // which is also the bound of the cycle loop below.
                                PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile ();
                                profile.Range = (record.UUTInfo as PressureSwitchInfo).Range;
                                profile.SetPointNumber = 1;
                                profile.Cycles = tResultInfo.Repeats;
                                // The sign of the set point decides which counter receives the
                                // single point. Above 0.001 it counts as a positive set point;
                                // zero, tiny positive values and negatives count as negative. For
                                // example, SetPoint 0.5 gives SetPointNumber 1 and
                                // NegativeSetPointNumber 0, while SetPoint 0 or -0.2 gives 0 and
                                // 1.
                                if (instrumentSwitch.SetPoint - 0.0f > 0.001)
                                {
                                    profile.SetPointNumber = 1;
                                    profile.NegativeSetPointNumber = 0;
                                }
                                else
                                {
                                    profile.SetPointNumber = 0;
                                    profile.NegativeSetPointNumber = 1;
                                }
                                profile.Points.Add (item);
                                // Only JJG records get the plain PressureSwitch_TestData pair;
                                // every other standard gets the ISO 17025 pair. Both are built
                                // from the same UUT info and profile and from the digital pressure
                                // gauge accuracy held in GlobalParam.
                                if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                {
                                    record.AsFoundData = new PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                    record.AsLeftData = new PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                }
                                else
                                {
                                    record.AsFoundData = new ISO17025_PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                    record.AsLeftData = new ISO17025_PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                }
                                // Each cycle adds set-point entries with a one-based CycleIndex,
                                // so cycle 0 gives CycleIndex 1, and SequenceNumber stays 1
                                // because the profile has one point. In calibration mode or for
                                // ISO 17025, both data sets get an entry; otherwise only the
                                // as-found data does.
                                for (int cycle = 0; cycle < tResultInfo.Repeats; cycle++)
                                {
                                    if ((GlobalParam.Instance.IsCalibrationMode == true || record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025))
                                    {
                                        // Calibration mode with JJG uses plain set-point data with
                                        // high and low switching values. ISO 17025 records, and
                                        // calibration-mode records of any other standard, go to
                                        // the ISO 17025 branch with set and reset values.
                                        if (GlobalParam.Instance.IsCalibrationMode == true && record.UUTConfiguration.StandardType == IndustryStandardType.JJG)  //校准模式
                                        {
                                            // For an ascending result the readings go into the
                                            // as-found entry and the as-left entry carries only
                                            // the set point. For any other result type the roles
                                            // swap, and the as-left entry is added first.
                                            if (tResultInfo.ResultType == TaskResultTypes.Ascending)
                                            {
                                                PressureSwitchSetPointData itemdataAs = new PressureSwitchSetPointData (record.AsFoundData, item);
                                                itemdataAs.CycleIndex = cycle + 1;
                                                itemdataAs.SequenceNumber = 1;

                                                double setpoint = double.NaN;
                                                // Parsing the float's string form gives the short
                                                // decimal the float prints as, so 0.1f becomes 0.1
                                                // instead of the widened 0.100000001490116. ToString
                                                // and TryParse both use the current culture. A
                                                // failed parse leaves the set point as NaN.
                                                if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpoint))
                                                    item.SetPoint = setpoint;
                                                else
                                                    item.SetPoint = double.NaN;

                                                itemdataAs.CalibrationPoint = item;
                                                // When isUp is false, the up reading becomes
                                                // HighSwitchingValue and item.Type is High. When
                                                // isUp is true the mapping flips: with InputUp 1.20
                                                // and InputDown 1.50, LowSwitchingValue is 1.20,
                                                // HighSwitchingValue is 1.50 and item.Type is Low.
                                                // ProcessDatas needs an entry for every cycle up to
                                                // Repeats, or the index throws into the catch block.
                                                if (!isUp)
                                                {
                                                    item.Type = PressureSwitchSetPointControlType.High;
                                                    itemdataAs.HighSwitchingValue = tResultInfo.ProcessDatas[cycle].InputUpDatas[0];
                                                    itemdataAs.LowSwitchingValue = tResultInfo.ProcessDatas[cycle].InputDownDatas[0];
                                                }

                                                else
                                                {
                                                    item.Type = PressureSwitchSetPointControlType.Low;
                                                    itemdataAs.LowSwitchingValue = tResultInfo.ProcessDatas[cycle].InputUpDatas[0];
                                                    itemdataAs.HighSwitchingValue = tResultInfo.ProcessDatas[cycle].InputDownDatas[0];
                                                }
                                                (record.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add (itemdataAs);
                                                // The as-left entry of an ascending result is given
                                                // the set point but no switching values.
                                                PressureSwitchSetPointData itemdataLeft = new PressureSwitchSetPointData (record.AsLeftData, item);
                                                itemdataLeft.CycleIndex = cycle + 1;
                                                itemdataLeft.SequenceNumber = 1;
                                                double setpointLeft = double.NaN;
                                                if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointLeft))
                                                    item.SetPoint = setpointLeft;
                                                else
                                                    item.SetPoint = double.NaN;

                                                itemdataLeft.CalibrationPoint = item;
                                                (record.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add (itemdataLeft);
                                            }
                                            else
                                            {
                                                // For a non-ascending result the readings belong to
                                                // the as-left data, and the as-found entry added
                                                // after it holds only the set point.
                                                PressureSwitchSetPointData itemdataLeft = new PressureSwitchSetPointData (record.AsLeftData, item);
                                                itemdataLeft.CycleIndex = cycle + 1;
                                                itemdataLeft.SequenceNumber = 1;
                                                double setpointLeft = double.NaN;
                                                if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointLeft))
                                                    item.SetPoint = setpointLeft;
                                                else
                                                    item.SetPoint = double.NaN;

                                                itemdataLeft.CalibrationPoint = item;
                                                // The same direction mapping as in the ascending
                                                // case, applied here to the as-left entry.
                                                if (!isUp)
                                                {
                                                    item.Type = PressureSwitchSetPointControlType.High;
                                                    itemdataLeft.HighSwitchingValue = tResultInfo.ProcessDatas[cycle].InputUpDatas[0];
                                                    itemdataLeft.LowSwitchingValue = tResultInfo.ProcessDatas[cycle].InputDownDatas[0];
                                                }

                                                else
                                                {
                                                    item.Type = PressureSwitchSetPointControlType.Low;
                                                    itemdataLeft.LowSwitchingValue = tResultInfo.ProcessDatas[cycle].InputUpDatas[0];
                                                    itemdataLeft.HighSwitchingValue = tResultInfo.ProcessDatas[cycle].InputDownDatas[0];
                                                }
                                                (record.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add (itemdataLeft);
                                                // The as-found entry is added after the as-left one
                                                // and has no switching values.
                                                PressureSwitchSetPointData itemdataAs = new PressureSwitchSetPointData (record.AsFoundData, item);
                                                itemdataAs.CycleIndex = cycle + 1;
                                                itemdataAs.SequenceNumber = 1;
                                                double setpointAs = double.NaN;
                                                if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointAs))
                                                    item.SetPoint = setpointAs;
                                                else
                                                    item.SetPoint = double.NaN;

                                                itemdataAs.CalibrationPoint = item;
                                                (record.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add (itemdataAs);
                                            }
                                        }
                                        else   ////	1：出厂校准    2：汽标ISO 17025模式
                                        {
                                            // ISO 17025 entries take their set and reset values
                                            // straight from the up and down readings, with no
                                            // direction swap and without setting item.Type.
                                            // SetValue is InputUpDatas[0] and ResetValue is
                                            // InputDownDatas[0] of that cycle.
                                            if (tResultInfo.ResultType == TaskResultTypes.Ascending)
                                            {
                                                ISO17025_PressureSwitchSetPointData itemdataAs = new ISO17025_PressureSwitchSetPointData (record.AsFoundData, item);
                                                itemdataAs.CycleIndex = cycle + 1;
                                                itemdataAs.SequenceNumber = 1;
                                                double setpointAs = double.NaN;
                                                if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointAs))
                                                    item.SetPoint = setpointAs;
                                                else
                                                    item.SetPoint = double.NaN;

                                                itemdataAs.CalibrationPoint = item;
                                                itemdataAs.SetValue = tResultInfo.ProcessDatas[cycle].InputUpDatas[0];
                                                itemdataAs.ResetValue = tResultInfo.ProcessDatas[cycle].InputDownDatas[0];
                                                (record.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add (itemdataAs);
                                                // The as-left ISO entry of an ascending result gets
                                                // no set or reset value.
                                                ISO17025_PressureSwitchSetPointData itemdataLeft = new ISO17025_PressureSwitchSetPointData (record.AsLeftData, item);
                                                itemdataLeft.CycleIndex = cycle + 1;
                                                itemdataLeft.SequenceNumber = 1;
                                                double setpointLeft = double.NaN;
                                                if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointLeft))
                                                    item.SetPoint = setpointLeft;
                                                else
                                                    item.SetPoint = double.NaN;

                                                itemdataLeft.CalibrationPoint = item;
                                                (record.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add (itemdataLeft);
                                            }
                                            else
                                            {
                                                // For a non-ascending ISO result, the as-left entry
                                                // gets the readings and is added before the as-found
                                                // entry, which holds only the set point.
                                                ISO17025_PressureSwitchSetPointData itemdataLeft = new ISO17025_PressureSwitchSetPointData (record.AsLeftData, item);
                                                itemdataLeft.CycleIndex = cycle + 1;
                                                itemdataLeft.SequenceNumber = 1;
                                                double setpointLeft = double.NaN;
                                                if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointLeft))
                                                    item.SetPoint = setpointLeft;
                                                else
                                                    item.SetPoint = double.NaN;

                                                itemdataLeft.CalibrationPoint = item;
                                                itemdataLeft.SetValue = tResultInfo.ProcessDatas[cycle].InputUpDatas[0];
                                                itemdataLeft.ResetValue = tResultInfo.ProcessDatas[cycle].InputDownDatas[0];
                                                (record.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add (itemdataLeft);
                                                ISO17025_PressureSwitchSetPointData itemdataAs = new ISO17025_PressureSwitchSetPointData (record.AsFoundData, item);
                                                itemdataAs.CycleIndex = cycle + 1;
                                                itemdataAs.SequenceNumber = 1;
                                                double setpointAs = double.NaN;
                                                if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointAs))
                                                    item.SetPoint = setpointAs;
                                                else
                                                    item.SetPoint = double.NaN;


                                                itemdataAs.CalibrationPoint = item;
                                                (record.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add (itemdataAs);
                                            }
                                        }
                                    }
                                    else  //非校准模式	1：出厂校准    2：汽标ISO 17025模式
                                    {
                                        // Outside calibration mode and for standards other than
                                        // ISO 17025, only the as-found data gets entries, and the
                                        // result type is not consulted. The as-left data stays
                                        // without entries and is not calculated below.
                                        PressureSwitchSetPointData itemdataAs = new PressureSwitchSetPointData (record.AsFoundData, item);
                                        itemdataAs.CycleIndex = cycle + 1;
                                        itemdataAs.SequenceNumber = 1;

                                        double setpoint = double.NaN;
                                        if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpoint))
                                            item.SetPoint = setpoint;
                                        else
                                            item.SetPoint = double.NaN;

                                        itemdataAs.CalibrationPoint = item;
                                        // The same mapping as the calibration-mode branch: when
                                        // isUp is false, the up reading is the high switching
                                        // value; when it is true, the up reading is the low one.
                                        if (!isUp)
                                        {
                                            item.Type = PressureSwitchSetPointControlType.High;
                                            itemdataAs.HighSwitchingValue = tResultInfo.ProcessDatas[cycle].InputUpDatas[0];
                                            itemdataAs.LowSwitchingValue = tResultInfo.ProcessDatas[cycle].InputDownDatas[0];
                                        }

                                        else
                                        {
                                            item.Type = PressureSwitchSetPointControlType.Low;
                                            itemdataAs.LowSwitchingValue = tResultInfo.ProcessDatas[cycle].InputUpDatas[0];
                                            itemdataAs.HighSwitchingValue = tResultInfo.ProcessDatas[cycle].InputDownDatas[0];
                                        }
                                        (record.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add (itemdataAs);
                                    }
                                }
                                // UUTInfo is set on the data before Calculate, and the as-found
                                // result becomes the calibration result first.
                                record.AsFoundData.UUTInfo = record.UUTInfo;
                                record.AsFoundData.Calculate ();
                                record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                                // When as-left data was filled, its result overwrites the as-found
                                // result as the record's calibration result, except for an
                                // ascending result, whose as-left data has no readings.
                                if (GlobalParam.Instance.IsCalibrationMode == true || record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    record.AsLeftData.UUTInfo = record.UUTInfo;
                                    record.AsLeftData.Calculate ();
                                    if (tResultInfo.ResultType != TaskResultTypes.Ascending)
                                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                                }
                                // The record is saved before its number goes into recordNos and
                                // before ImportTaskCount is raised. A save that throws skips both
                                // steps and goes to the catch block, leaving records saved in
                                // earlier loop passes counted.
                                CalibrationDataDAO.SaveForDataCenter (record);
                                // A record numbered 12 adds "[12]" followed by two spaces, so
                                // numbers pile up in the order they were saved.
                                recordNos = recordNos + string.Format ("[{0}]  ", record.CalibrationInfo.RecordNo);
                                ImportTaskCount++;
                            }
                        }
                    }

                }
                //校准
                else
                {
                    // On the calibration path, isTaskEmpty becomes true once a selected entry of
                    // FoundResultList has been fetched, and isIsoTaskEmpty does the same for
                    // LeftResultList. isTaskDown and isIsoTaskDown hold the direction test of each
                    // of those results.
                    bool isTaskEmpty = false;
                    bool isTaskDown = false;
                    bool isIsoTaskEmpty = false;
                    bool isIsoTaskDown = false;
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // Only the first selected found result is used, because the break ends the
                        // search and later selected entries are ignored. A found result without
                        // process data ends the import with no record and no message.
                        foreach (var resultInfo in taskSelect.FoundResultList)
                        {
                            if (resultInfo.IsSelected)
                            {
                                isTaskEmpty = true;
                                tResultSwitchUp = HPCdeviceInstance.GetTaskAResult (resultInfo.TaskResultInstance.Id).Result;
                                if (tResultSwitchUp.ProcessDatas == null)
                                {
                                    return;
                                }
                                break;
                            }
                        }
                        // The same direction test as on the mode-false path, run on cycle 0 of the
                        // found result. LevelHigh needs input up below input down and output up
                        // above output down, and LevelLow needs both up readings below their down
                        // readings. Other switch types leave isTaskDown false.
                        if (isTaskEmpty)
                        {
                            if (instrumentSwitch.SwitchType == SwitchType.LevelHigh)
                            {
                                if (tResultSwitchUp.ProcessDatas[0].InputUpDatas[0] < tResultSwitchUp.ProcessDatas[0].InputDownDatas[0] &&
                                    tResultSwitchUp.ProcessDatas[0].OutputUpDatas[0] > tResultSwitchUp.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isTaskDown = true;
                                }
                                else
                                    isTaskDown = false;
                            }
                            else if (instrumentSwitch.SwitchType == SwitchType.LevelLow)
                            {
                                if (tResultSwitchUp.ProcessDatas[0].InputUpDatas[0] < tResultSwitchUp.ProcessDatas[0].InputDownDatas[0] &&
                                    tResultSwitchUp.ProcessDatas[0].OutputUpDatas[0] < tResultSwitchUp.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isTaskDown = true;
                                }
                                else
                                    isTaskDown = false;
                            }
                        }

                    }
                    // The left list is searched the same way, taking the first selected entry only
                    // and returning when it has no process data. This search runs even when a
                    // found result was already taken.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        foreach (var resultInfo in taskSelect.LeftResultList)
                        {
                            if (resultInfo.IsSelected)
                            {
                                isIsoTaskEmpty = true;
                                tResultSwitchDown = HPCdeviceInstance.GetTaskAResult (resultInfo.TaskResultInstance.Id).Result;
                                if (tResultSwitchDown.ProcessDatas == null)
                                {
                                    return;
                                }
                                break;
                            }
                        }
                        // The direction of the left result uses the same rules and is kept apart,
                        // in isIsoTaskDown.
                        if (isIsoTaskEmpty)
                        {
                            if (instrumentSwitch.SwitchType == SwitchType.LevelHigh)
                            {
                                if (tResultSwitchDown.ProcessDatas[0].InputUpDatas[0] < tResultSwitchDown.ProcessDatas[0].InputDownDatas[0] &&
                                    tResultSwitchDown.ProcessDatas[0].OutputUpDatas[0] > tResultSwitchDown.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isIsoTaskDown = true;
                                }
                                else
                                    isIsoTaskDown = false;
                            }
                            else if (instrumentSwitch.SwitchType == SwitchType.LevelLow)
                            {
                                if (tResultSwitchDown.ProcessDatas[0].InputUpDatas[0] < tResultSwitchDown.ProcessDatas[0].InputDownDatas[0] &&
                                    tResultSwitchDown.ProcessDatas[0].OutputUpDatas[0] < tResultSwitchDown.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isIsoTaskDown = true;
                                }
                                else
                                    isIsoTaskDown = false;
                            }
                        }
                    }
                    // When nothing is selected in either list, the method returns without a
                    // record.
                    if (!isTaskEmpty && !isIsoTaskEmpty)
                    {
                        return;
                    }
                    else
                    {
                        // When both results are selected they must describe the same test.
                        // CalPoints are compared element by element when the lengths agree, and
                        // the lengths and Repeats are then checked. Example: one calibration point
                        // each with Repeats 3 and 3 goes on; Repeats 3 and 2 returns with no
                        // record and no message.
                        if ((isTaskEmpty && isIsoTaskEmpty))
                        {
                            if (tResultSwitchUp.CalPoints.Length == tResultSwitchDown.CalPoints.Length)
                            {
                                for (int i = 0; i < tResultSwitchUp.CalPoints.Length; i++)
                                {
                                    // The first pair of calibration points that compares unequal
                                    // ends the import without a record.
                                    if (tResultSwitchUp.CalPoints[i] != tResultSwitchDown.CalPoints[i])
                                    {
                                        return;
                                    }
                                }
                            }
                            // This catches the length mismatch that the loop above skipped, and
                            // any difference in repeat counts. The found result's Repeats bounds
                            // the cycle loop below, and that loop also indexes the left result's
                            // ProcessDatas by cycle.
                            if (tResultSwitchUp.CalPoints.Length != tResultSwitchDown.CalPoints.Length || tResultSwitchUp.Repeats != tResultSwitchDown.Repeats)
                            {
                                return;
                            }
                        }
                        // The direction comes from the found result when it is selected, and
                        // otherwise from the left result.
                        if (isTaskEmpty)
                        {
                            // With both results selected, the found result's direction is used for
                            // the left readings as well.
                            isUp = isTaskDown;
                        }
                        if (!isTaskEmpty && isIsoTaskEmpty)
                        {
                            isUp = isIsoTaskDown;
                        }

                        // The calibration path builds one record, led by the found result when one
                        // is selected and by the left result otherwise.
                        CalibrationRecord record = InliCommonRecord (lab);
                        // The condition reduces to isTaskEmpty. The found result supplies the
                        // record header, the profile's cycle count and the as-found readings, and
                        // the left result, when selected, supplies the as-left readings.
                        if ((isTaskEmpty && isIsoTaskEmpty) || (isTaskEmpty && !isIsoTaskEmpty))
                        {
                            record = CommonSwitchRecord (record, instrumentSwitch, tResultSwitchUp);
                            SwitchCalibrationPointInfo item = new SwitchCalibrationPointInfo ();
                            item.Unit = instrumentSwitch.InputInfo.Unit.Name;
                            var setpointValue = floatToDouble (instrumentSwitch.SetPoint);
                            item.SetPoint = setpointValue;
                            if (record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                item.DeadBandMin = instrumentSwitch.DeadbandMin;
                                item.DeadBandMax = instrumentSwitch.DeadbandMax;
                            }
                            PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile ();
                            profile.Range = (record.UUTInfo as PressureSwitchInfo).Range;
                            profile.SetPointNumber = 1;
                            // Cycles and the loop bound come from the found result; when a left
                            // result is selected as well, the Repeats check above has already made
                            // both counts equal.
                            profile.Cycles = tResultSwitchUp.Repeats;
                            if (instrumentSwitch.SetPoint - 0.0f > 0.001)
                            {
                                profile.SetPointNumber = 1;
                                profile.NegativeSetPointNumber = 0;
                            }
                            else
                            {
                                profile.SetPointNumber = 0;
                                profile.NegativeSetPointNumber = 1;
                            }
                            profile.Points.Add (item);
                            if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                record.AsFoundData = new PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                record.AsLeftData = new PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            }
                            else
                            {
                                record.AsFoundData = new ISO17025_PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                record.AsLeftData = new ISO17025_PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            }
                            // In this path, JJG records use the plain switch test data in either
                            // mode, and every other standard uses the ISO 17025 branch below.
                            for (int cycle = 0; cycle < tResultSwitchUp.Repeats; cycle++)
                            {
                                if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)  //校准模式
                                {
                                    // The as-found readings come from the found result. When isUp
                                    // is false, the up reading goes into HighSwitchingValue; when
                                    // it is true, it goes into LowSwitchingValue.
                                    PressureSwitchSetPointData itemdataAs = new PressureSwitchSetPointData (record.AsFoundData, item);
                                    itemdataAs.CycleIndex = cycle + 1;
                                    itemdataAs.SequenceNumber = 1;

                                    double setpointAs = double.NaN;
                                    if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointAs))
                                        item.SetPoint = setpointAs;
                                    else
                                        item.SetPoint = double.NaN;

                                    itemdataAs.CalibrationPoint = item;
                                    if (!isUp)
                                    {
                                        item.Type = PressureSwitchSetPointControlType.High;
                                        itemdataAs.HighSwitchingValue = tResultSwitchUp.ProcessDatas[cycle].InputUpDatas[0];
                                        itemdataAs.LowSwitchingValue = tResultSwitchUp.ProcessDatas[cycle].InputDownDatas[0];
                                    }

                                    else
                                    {
                                        item.Type = PressureSwitchSetPointControlType.Low;
                                        itemdataAs.LowSwitchingValue = tResultSwitchUp.ProcessDatas[cycle].InputUpDatas[0];
                                        itemdataAs.HighSwitchingValue = tResultSwitchUp.ProcessDatas[cycle].InputDownDatas[0];
                                    }
                                    (record.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add (itemdataAs);
                                    // The as-left entry is added in every cycle; without a
                                    // selected left result it carries only the set point and no
                                    // switching values.
                                    PressureSwitchSetPointData itemdataLeft = new PressureSwitchSetPointData (record.AsLeftData, item);
                                    itemdataLeft.CycleIndex = cycle + 1;
                                    itemdataLeft.SequenceNumber = 1;
                                    double setpointLeft = double.NaN;
                                    if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointLeft))
                                        item.SetPoint = setpointLeft;
                                    else
                                        item.SetPoint = double.NaN;

                                    itemdataLeft.CalibrationPoint = item;
                                    // item.Type here is chosen from the same isUp as above, so it
                                    // matches the type already set for the as-found entry.
                                    if (isIsoTaskEmpty)
                                    {
                                        if (!isUp)
                                        {
                                            item.Type = PressureSwitchSetPointControlType.High;
                                            itemdataLeft.HighSwitchingValue = tResultSwitchDown.ProcessDatas[cycle].InputUpDatas[0];
                                            itemdataLeft.LowSwitchingValue = tResultSwitchDown.ProcessDatas[cycle].InputDownDatas[0];
                                        }

                                        else
                                        {
                                            item.Type = PressureSwitchSetPointControlType.Low;
                                            itemdataLeft.LowSwitchingValue = tResultSwitchDown.ProcessDatas[cycle].InputUpDatas[0];
                                            itemdataLeft.HighSwitchingValue = tResultSwitchDown.ProcessDatas[cycle].InputDownDatas[0];
                                        }
                                    }
                                    (record.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add (itemdataLeft);
                                }
                                else
                                {
                                    // ISO 17025 and other non-JJG standards take SetValue and
                                    // ResetValue from the up and down readings of this cycle, with
                                    // no direction swap.
                                    ISO17025_PressureSwitchSetPointData itemdataAs = new ISO17025_PressureSwitchSetPointData (record.AsFoundData, item);
                                    itemdataAs.CycleIndex = cycle + 1;
                                    itemdataAs.SequenceNumber = 1;
                                    double setpointAs = double.NaN;
                                    if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointAs))
                                        item.SetPoint = setpointAs;
                                    else
                                        item.SetPoint = double.NaN;

                                    itemdataAs.CalibrationPoint = item;
                                    itemdataAs.SetValue = tResultSwitchUp.ProcessDatas[cycle].InputUpDatas[0];
                                    itemdataAs.ResetValue = tResultSwitchUp.ProcessDatas[cycle].InputDownDatas[0];
                                    (record.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add (itemdataAs);
                                    ISO17025_PressureSwitchSetPointData itemdataLeft = new ISO17025_PressureSwitchSetPointData (record.AsLeftData, item);
                                    itemdataLeft.CycleIndex = cycle + 1;
                                    itemdataLeft.SequenceNumber = 1;
                                    double setpointLeft = double.NaN;
                                    if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointLeft))
                                        item.SetPoint = setpointLeft;
                                    else
                                        item.SetPoint = double.NaN;

                                    itemdataLeft.CalibrationPoint = item;
                                    // Left readings fill the as-left entry only when a left result
                                    // was selected; otherwise the entry holds just the set point.
                                    if (isIsoTaskEmpty)
                                    {
                                        itemdataLeft.SetValue = tResultSwitchDown.ProcessDatas[cycle].InputUpDatas[0];
                                        itemdataLeft.ResetValue = tResultSwitchDown.ProcessDatas[cycle].InputDownDatas[0];
                                    }
                                    (record.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add (itemdataLeft);

                                }
                            }
                            // Both data sets are always calculated here. When a left result is
                            // selected, the as-left result is written last, so it becomes the
                            // record's calibration result.
                            record.AsFoundData.UUTInfo = record.UUTInfo;
                            record.AsFoundData.Calculate ();
                            record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                            record.AsLeftData.UUTInfo = record.UUTInfo;
                            record.AsLeftData.Calculate ();
                            if (isIsoTaskEmpty)
                                record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                            CalibrationDataDAO.SaveForDataCenter (record);
                            recordNos = recordNos + string.Format ("[{0}]  ", record.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }
                        else   //    !isTaskEmpty && isIsoTaskEmpty
                        {
                            // Only a left result is selected. It supplies the record header, the
                            // profile's cycle count and all the readings, which go to the as-left
                            // data; the as-found entries carry only the set point.
                            record = CommonSwitchRecord (record, instrumentSwitch, tResultSwitchDown);
                            SwitchCalibrationPointInfo item = new SwitchCalibrationPointInfo ();
                            item.Unit = instrumentSwitch.InputInfo.Unit.Name;
                            var setpointValue = floatToDouble (instrumentSwitch.SetPoint);
                            item.SetPoint = setpointValue;
                            if (record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                item.DeadBandMin = instrumentSwitch.DeadbandMin;
                                item.DeadBandMax = instrumentSwitch.DeadbandMax;
                            }
                            PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile ();
                            profile.Range = (record.UUTInfo as PressureSwitchInfo).Range;
                            profile.SetPointNumber = 1;
                            // Cycles and the loop bound come from the left result on this path.
                            profile.Cycles = tResultSwitchDown.Repeats;
                            if (instrumentSwitch.SetPoint - 0.0f > 0.001)
                            {
                                profile.SetPointNumber = 1;
                                profile.NegativeSetPointNumber = 0;
                            }
                            else
                            {
                                profile.SetPointNumber = 0;
                                profile.NegativeSetPointNumber = 1;
                            }
                            profile.Points.Add (item);
                            if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                record.AsFoundData = new PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                record.AsLeftData = new PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            }
                            else
                            {
                                record.AsFoundData = new ISO17025_PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                record.AsLeftData = new ISO17025_PressureSwitch_TestData (record.UUTInfo as PressureSwitchInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            }
                            // As in the non-ascending branches of the mode-false path, the as-left
                            // entry is filled and added before the as-found entry in each cycle.
                            for (int cycle = 0; cycle < tResultSwitchDown.Repeats; cycle++)
                            {
                                if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)  //校准模式
                                {
                                    PressureSwitchSetPointData itemdataLeft = new PressureSwitchSetPointData (record.AsLeftData, item);
                                    itemdataLeft.CycleIndex = cycle + 1;
                                    itemdataLeft.SequenceNumber = 1;
                                    double setpointLeft = double.NaN;
                                    if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointLeft))
                                        item.SetPoint = setpointLeft;
                                    else
                                        item.SetPoint = double.NaN;

                                    itemdataLeft.CalibrationPoint = item;
                                    // isUp holds isIsoTaskDown here, assigned above because no
                                    // found result was selected.
                                    if (!isUp)
                                    {
                                        item.Type = PressureSwitchSetPointControlType.High;
                                        itemdataLeft.HighSwitchingValue = tResultSwitchDown.ProcessDatas[cycle].InputUpDatas[0];
                                        itemdataLeft.LowSwitchingValue = tResultSwitchDown.ProcessDatas[cycle].InputDownDatas[0];
                                    }
                                    else
                                    {
                                        item.Type = PressureSwitchSetPointControlType.Low;
                                        itemdataLeft.LowSwitchingValue = tResultSwitchDown.ProcessDatas[cycle].InputUpDatas[0];
                                        itemdataLeft.HighSwitchingValue = tResultSwitchDown.ProcessDatas[cycle].InputDownDatas[0];
                                    }

                                    (record.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add (itemdataLeft);
                                    PressureSwitchSetPointData itemdataAs = new PressureSwitchSetPointData (record.AsFoundData, item);
                                    itemdataAs.CycleIndex = cycle + 1;
                                    itemdataAs.SequenceNumber = 1;
                                    double setpointAs = double.NaN;
                                    if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointAs))
                                        item.SetPoint = setpointAs;
                                    else
                                        item.SetPoint = double.NaN;

                                    itemdataAs.CalibrationPoint = item;
                                    (record.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add (itemdataAs);
                                }
                                else
                                {
                                    // ISO 17025 and other non-JJG standards take the left set and
                                    // reset values straight from the up and down readings of this
                                    // cycle.
                                    ISO17025_PressureSwitchSetPointData itemdataLeft = new ISO17025_PressureSwitchSetPointData (record.AsLeftData, item);
                                    itemdataLeft.CycleIndex = cycle + 1;
                                    itemdataLeft.SequenceNumber = 1;
                                    double setpointLeft = double.NaN;
                                    if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointLeft))
                                        item.SetPoint = setpointLeft;
                                    else
                                        item.SetPoint = double.NaN;

                                    itemdataLeft.CalibrationPoint = item;
                                    itemdataLeft.SetValue = tResultSwitchDown.ProcessDatas[cycle].InputUpDatas[0];
                                    itemdataLeft.ResetValue = tResultSwitchDown.ProcessDatas[cycle].InputDownDatas[0];
                                    (record.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add (itemdataLeft);
                                    ISO17025_PressureSwitchSetPointData itemdataAs = new ISO17025_PressureSwitchSetPointData (record.AsFoundData, item);
                                    itemdataAs.CycleIndex = cycle + 1;
                                    itemdataAs.SequenceNumber = 1;
                                    double setpointAs = double.NaN;
                                    if (double.TryParse (instrumentSwitch.SetPoint.ToString (), out setpointAs))
                                        item.SetPoint = setpointAs;
                                    else
                                        item.SetPoint = double.NaN;
                                    itemdataAs.CalibrationPoint = item;
                                    (record.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add (itemdataAs);
                                }
                            }
                            // Both data sets are calculated. The as-found result is written first
                            // and then replaced by the as-left result, so on this path the
                            // record's calibration result is always the as-left one.
                            record.AsFoundData.UUTInfo = record.UUTInfo;
                            record.AsFoundData.Calculate ();
                            record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                            record.AsLeftData.UUTInfo = record.UUTInfo;
                            record.AsLeftData.Calculate ();
                            record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                            // Saved, listed in recordNos and counted the same way as on the other
                            // paths.
                            CalibrationDataDAO.SaveForDataCenter (record);
                            recordNos = recordNos + string.Format ("[{0}]  ", record.CalibrationInfo.RecordNo);
                            ImportTaskCount++;
                        }


                    }
                }

            }
            catch (Exception ex)
            {
                // The lambda captures the two finished strings. The message joins the task
                // instrument's name and the localized data-wrong text with a single space.
                string info = LanguageHelper.Instance.GetString ("LANG_MESSAGE_INFORMATION");
                string message = string.Format ("{0} {1}", taskSelect.TaskInstrument.Name, LanguageHelper.Instance.GetString ("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box call is passed to DispatcherInvoke as an Action, and the
                // exception is logged after that call returns.
                DispatcherInvoke (new Action (() =>
                {
                    ACalMessageBox.ShowInfo (info, message);
                }));
                // The exception is logged through Cal2Logger and not rethrown, so the caller goes
                // on as though the import had ended. Records saved before the failure stay in
                // recordNos and in ImportTaskCount.
                Cal2Logger.Instance.Exception (ex); ;
            }
        }
    }
}
