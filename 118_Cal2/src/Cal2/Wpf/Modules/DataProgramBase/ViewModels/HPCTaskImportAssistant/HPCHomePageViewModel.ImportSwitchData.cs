/*
 * Imports pressure-switch test results read from an HPC device into calibration records and saves
 * each record to the data center. ImportSwitchData first loads the task's instrument. It then
 * works in one of two ways: it turns every selected single result into its own record (mode
 * false), or it merges the first selected as-found result and the first selected as-left result
 * into one record (mode true). For each record it decides the switching direction from the first
 * cycle's readings and builds a one-point profile. It then adds as-found and as-left set-point
 * rows per repeat under the JJG or ISO 17025 rules, calculates the test data and keeps a
 * calibration result. Saved record numbers are appended to recordNos and ImportTaskCount rises
 * once per saved record. Any exception is logged and reported through the dispatcher.
 */
using System;
using System.Text;
using System.Windows;

using System.ComponentModel.Composition;


using Cal2.Wpf.ModuleBase.Localization;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;

using Cal2.Windows.Mvvm;


using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.MetrologyBase;

using Cal2.DataAccess.DataClass;

using Selbera.Comm.Devices;
using Selbera.Comm.Devices.HPCTask;
using Selbera.IO;
using Selbera.IO.USB;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        #region private method

        /// <summary>
        /// recordNos is passed by ref, so record numbers from several calls build up in one string,
        /// each as the bracketed number followed by two spaces. When mode is false, each selected
        /// single result is imported on its own; when true, as-found and as-left results are
        /// imported together. Early returns inside the try leave with no message, and records saved
        /// before such a return stay saved. Only exceptions reach the catch block.
        /// </summary>
        private void ImportSwitchData(ScanedTask taskSelect, Cal2.DomainModel.TestConfiguration.LabDevice lab, bool mode, ref string recordNos)
        {
            // Every failure inside this block ends in the single catch block at the end and stops
            // the rest of this task's import. That includes an exception from a blocking .Result
            // call on the device, a failed cast or an index past the end of the process data.
            try
            {
                DIInstrumentPressure pinsPressureTask = null;
                // Blocks on the device call through .Result, looking the instrument up by the
                // scanned task's InstrumentID. If the instrument is not a DIInstrumentPressure,
                // the as cast gives null.
                pinsPressureTask = HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.InstrumentID).Result as DIInstrumentPressure;
                // If the instrument is not a DIInstrumentPressureSwitch, this is null and the
                // first SwitchType access below throws. The exception is then caught and reported
                // like any other import failure.
                DIInstrumentPressureSwitch pinsPressureSwitchTask = pinsPressureTask as DIInstrumentPressureSwitch;
                // In mode true, taskResultInfo holds the as-found result and taskResultInfoBE the
                // as-left result; in mode false, taskResultInfoBoth holds each single result.
                // These empty instances are placeholders that are replaced whenever a selected
                // result is fetched.
                DITestResultInfo taskResultInfo = new DITestResultInfo();
                DITestResultInfo taskResultInfoBE = new DITestResultInfo();
                DITestResultInfo taskResultInfoBoth = new DITestResultInfo();

                // The task's results are read once, before any of the result lists below are
                // walked; a later call skips the read when IsHaveReadTask is already set.
                if (!taskSelect.IsHaveReadTask)
                {
                    readTask(taskSelect);
                }

                // Direction flag used in both modes. When it is true, the set point is typed Low
                // and the rising reading goes into LowSwitchingValue; when false, the point is
                // typed High and the rising reading goes into HighSwitchingValue.
                bool IsSwitchRight = false;
                if (!mode)
                {
                    #region  单次结果
                    // Mode false: each selected entry of ResultList becomes a separate record. For
                    // example, selecting three results saves three records and appends three
                    // record numbers.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        foreach (var item in taskSelect.ResultList)
                        {
                            taskResultInfoBoth = new DITestResultInfo();
                            // A new record is built for every entry, selected or not, but only
                            // selected entries are filled and saved.
                            CalibrationRecord matchedData = InliCommonRecord(lab);
                            if (item.IsSelected)
                            {
                                // Fetches the full result, with its per-cycle process data, by the
                                // result instance id, and blocks until the device answers.
                                taskResultInfoBoth = HPCdeviceInstance.GetTaskAResult(item.TaskResultInstance.Id).Result;
                                // A result with no process data ends the whole import, not just
                                // this entry. Entries earlier in the list that were already saved
                                // stay saved, and later entries are never read.
                                if (taskResultInfoBoth.ProcessDatas == null)
                                {
                                    return;
                                }
                                // The direction check looks at the first cycle only. The rising
                                // input reading must be below the falling one, and for a normally
                                // closed switch the rising output reading must be above the
                                // falling one. Example: inputs of 4.8 rising and 5.2 falling, with
                                // outputs of 1 rising and 0 falling, give true. Any other switch
                                // type leaves the flag at its previous value, which is false
                                // before the first entry.
                                if (pinsPressureSwitchTask.SwitchType == SwitchType.NormallyClosed)
                                {
                                    if (taskResultInfoBoth.ProcessDatas[0].InputUpDatas[0] < taskResultInfoBoth.ProcessDatas[0].InputDownDatas[0]
                                        && taskResultInfoBoth.ProcessDatas[0].OutputUpDatas[0] > taskResultInfoBoth.ProcessDatas[0].OutputDownDatas[0])
                                    {
                                        IsSwitchRight = true;
                                    }
                                    else
                                        IsSwitchRight = false;
                                }
                                else
                                {
                                    // Normally open differs only in the output test: the rising
                                    // output reading must be below the falling one.
                                    if (pinsPressureSwitchTask.SwitchType == SwitchType.NormallyOpen)
                                    {
                                        if (taskResultInfoBoth.ProcessDatas[0].InputUpDatas[0] < taskResultInfoBoth.ProcessDatas[0].InputDownDatas[0]
                                        && taskResultInfoBoth.ProcessDatas[0].OutputUpDatas[0] < taskResultInfoBoth.ProcessDatas[0].OutputDownDatas[0])
                                        {
                                            IsSwitchRight = true;
                                        }
                                        else
                                            IsSwitchRight = false;
                                    }
                                }
                                // CommonSwitchRecord fills the record from the switch instrument
                                // and this result. The UUTConfiguration and UUTInfo read below
                                // come from the record it returns.
                                matchedData = CommonSwitchRecord(matchedData, pinsPressureSwitchTask, taskResultInfoBoth);

                                // One calibration point is shared by the profile and by every
                                // set-point row built below. Its SetPoint and Type are rewritten
                                // for each row, so every row refers to the same object holding the
                                // last values written.
                                SwitchCalibrationPointInfo point = new SwitchCalibrationPointInfo();
                                point.Unit = pinsPressureSwitchTask.InputInfo.Unit.Name;
                                // This first set point comes from floatToDouble; inside the repeat
                                // loop it is overwritten by parsing the float's string form.
                                double pinsInfo = floatToDouble(pinsPressureSwitchTask.SetPoint);
                                point.SetPoint = pinsInfo;
                                #region  switch data
                                // Deadband limits are copied only for ISO 17025; under JJG these
                                // point properties are not set here.
                                if (matchedData.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    point.DeadBandMin = pinsPressureSwitchTask.DeadbandMin;
                                    point.DeadBandMax = pinsPressureSwitchTask.DeadbandMax;
                                }
                                // Single-point profile. Cycles equals the result's repeat count
                                // and also bounds the row loop, so ProcessDatas needs at least
                                // Repeats entries or the indexer throws into the catch block.
                                PressureSwitchCalibrationProfile pra = new PressureSwitchCalibrationProfile();
                                // The range is read from the record's UUTInfo, which must be a
                                // PressureSwitchInfo for this line to succeed.
                                pra.Range = (matchedData.UUTInfo as PressureSwitchInfo).Range;
                                // This value is overwritten by the sign check just below in every
                                // case.
                                pra.SetPointNumber = 1;
                                pra.Cycles = taskResultInfoBoth.Repeats;

                                // A set point above 0.001 counts as one positive point; zero and
                                // negative set points count as one negative point. Example: 5.0
                                // gives SetPointNumber 1 and NegativeSetPointNumber 0, while -0.5
                                // or 0 gives 0 and 1.
                                if (pinsPressureSwitchTask.SetPoint - 0.0f > 0.001)
                                {
                                    pra.SetPointNumber = 1;// 正压点为1
                                    pra.NegativeSetPointNumber = 0;//负压点为0
                                }
                                else
                                {
                                    pra.SetPointNumber = 0;// 正压点为0
                                    pra.NegativeSetPointNumber = 1;//负压点为1
                                }

                                pra.Points.Add(point);

                                // JJG builds PressureSwitch_TestData for both sides, and any other
                                // standard builds the ISO 17025 test-data class. Both receive the
                                // accuracy of the global digital pressure gauge.
                                if (matchedData.UUTConfiguration.StandardType == IndustryStandardType.JJG)// 加入选择不同校准规范
                                {
                                    matchedData.AsFoundData = new PressureSwitch_TestData(matchedData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                    matchedData.AsLeftData = new PressureSwitch_TestData(matchedData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                }
                                else
                                {
                                    matchedData.AsFoundData = new ISO17025_PressureSwitch_TestData(matchedData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                    matchedData.AsLeftData = new ISO17025_PressureSwitch_TestData(matchedData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                }
                                // Each repeat adds one as-found row and, in the branches that keep
                                // as-left data, one as-left row; SequenceNumber stays 1 because
                                // the profile has one point.
                                for (int i = 0; i < taskResultInfoBoth.Repeats; i++)
                                {
                                    // As-left rows are built only in calibration mode or for ISO
                                    // 17025; otherwise only as-found rows are written, in the
                                    // final else branch.
                                    if (GlobalParam.Instance.IsCalibrationMode || matchedData.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                    {
                                        // JJG in calibration mode: ResultType decides which side
                                        // carries the readings. The other side still gets a row
                                        // for the same cycle, but without switching values.
                                        if (GlobalParam.Instance.IsCalibrationMode && matchedData.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                        {
                                            // A negative result puts the readings into the
                                            // as-found row, and the as-left row is added empty.
                                            if (taskResultInfoBoth.ResultType == TaskResultTypes.negative)   // negative
                                            {
                                                PressureSwitchSetPointData foundPressureData = new PressureSwitchSetPointData(matchedData.AsFoundData, point);
                                                // CycleIndex is 1-based: the first repeat, i = 0, is
                                                // cycle 1.
                                                foundPressureData.CycleIndex = i + 1;
                                                foundPressureData.SequenceNumber = 1;
                                                double foundSetPoint = double.NaN;
                                                // Parsing the float's string form gives the double
                                                // the short decimal value instead of the widened
                                                // binary value: 0.1f becomes 0.1, not
                                                // 0.100000001490116. ToString and TryParse both use
                                                // the current culture, so they agree, and a failed
                                                // parse leaves NaN on the point.
                                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out foundSetPoint))
                                                    point.SetPoint = foundSetPoint;
                                                else
                                                    point.SetPoint = double.NaN;
                                                // The row refers to the shared point, so the
                                                // SetPoint just parsed and the Type set next are
                                                // also seen through every earlier row.
                                                foundPressureData.CalibrationPoint = point;
                                                // A false flag marks a High set point and stores the
                                                // rising reading as the high switching value; a true
                                                // flag marks a Low set point and swaps the two.
                                                // Example: rising 4.8 and falling 5.2 with a true
                                                // flag give Low 4.8 and High 5.2.
                                                if (!IsSwitchRight)
                                                {
                                                    point.Type = PressureSwitchSetPointControlType.High;
                                                    foundPressureData.HighSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputUpDatas[0];
                                                    foundPressureData.LowSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                else
                                                {
                                                    point.Type = PressureSwitchSetPointControlType.Low;
                                                    foundPressureData.LowSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputUpDatas[0];
                                                    foundPressureData.HighSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                (matchedData.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(foundPressureData);
                                                // The as-left row for the negative case has the same
                                                // cycle and point but no switching values.
                                                PressureSwitchSetPointData leftPressureData = new PressureSwitchSetPointData(matchedData.AsLeftData, point);
                                                leftPressureData.CycleIndex = i + 1;
                                                leftPressureData.SequenceNumber = 1;
                                                double leftSetPoint = double.NaN;
                                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out leftSetPoint))
                                                    point.SetPoint = leftSetPoint;
                                                else
                                                    point.SetPoint = double.NaN;
                                                leftPressureData.CalibrationPoint = point;
                                                (matchedData.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(leftPressureData);
                                            }
                                            else
                                            {
                                                // A result that is not negative puts the readings
                                                // into the as-left row and then adds an empty
                                                // as-found row, the reverse of the negative branch.
                                                PressureSwitchSetPointData leftPressureData = new PressureSwitchSetPointData(matchedData.AsLeftData, point);
                                                leftPressureData.CycleIndex = i + 1;
                                                leftPressureData.SequenceNumber = 1;
                                                double leftSetPoint = double.NaN;
                                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out leftSetPoint))
                                                    point.SetPoint = leftSetPoint;
                                                else
                                                    point.SetPoint = double.NaN;
                                                leftPressureData.CalibrationPoint = point;
                                                if (!IsSwitchRight)
                                                {
                                                    point.Type = PressureSwitchSetPointControlType.High;
                                                    leftPressureData.HighSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputUpDatas[0];
                                                    leftPressureData.LowSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                else
                                                {
                                                    point.Type = PressureSwitchSetPointControlType.Low;
                                                    leftPressureData.LowSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputUpDatas[0];
                                                    leftPressureData.HighSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                (matchedData.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(leftPressureData);
                                                // This empty as-found row keeps one row per cycle on
                                                // the as-found side.
                                                PressureSwitchSetPointData foundPressureData = new PressureSwitchSetPointData(matchedData.AsFoundData, point);
                                                foundPressureData.CycleIndex = i + 1;
                                                foundPressureData.SequenceNumber = 1;
                                                double foundSetPoint = double.NaN;
                                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out foundSetPoint))
                                                    point.SetPoint = foundSetPoint;
                                                else
                                                    point.SetPoint = double.NaN;
                                                foundPressureData.CalibrationPoint = point;
                                                (matchedData.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(foundPressureData);
                                            }
                                        }
                                        else
                                        {
                                            // This branch runs for ISO 17025 in either mode, and
                                            // in calibration mode for any standard other than JJG.
                                            // Readings are stored as SetValue (rising) and
                                            // ResetValue (falling), and neither the direction flag
                                            // nor point.Type is used. As in the JJG branch,
                                            // ResultType chooses which side holds the readings.
                                            if (taskResultInfoBoth.ResultType == TaskResultTypes.negative)   // negative
                                            {
                                                ISO17025_PressureSwitchSetPointData foundPressureData = new ISO17025_PressureSwitchSetPointData(matchedData.AsFoundData, point);
                                                foundPressureData.CycleIndex = i + 1;
                                                foundPressureData.SequenceNumber = 1;
                                                double foundSetPoint = double.NaN;
                                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out foundSetPoint))
                                                    point.SetPoint = foundSetPoint;
                                                else
                                                    point.SetPoint = double.NaN;
                                                foundPressureData.CalibrationPoint = point;
                                                foundPressureData.SetValue = taskResultInfoBoth.ProcessDatas[i].InputUpDatas[0];
                                                foundPressureData.ResetValue = taskResultInfoBoth.ProcessDatas[i].InputDownDatas[0];
                                                (matchedData.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(foundPressureData);
                                                // Empty as-left row for the negative case.
                                                ISO17025_PressureSwitchSetPointData leftPressureData = new ISO17025_PressureSwitchSetPointData(matchedData.AsLeftData, point);
                                                leftPressureData.CycleIndex = i + 1;
                                                leftPressureData.SequenceNumber = 1;
                                                double leftSetPoint = double.NaN;
                                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out leftSetPoint))
                                                    point.SetPoint = leftSetPoint;
                                                else
                                                    point.SetPoint = double.NaN;
                                                leftPressureData.CalibrationPoint = point;
                                                (matchedData.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(leftPressureData);
                                            }
                                            else
                                            {
                                                // Not negative: readings go to the as-left row, and
                                                // an empty as-found row follows.
                                                ISO17025_PressureSwitchSetPointData leftPressureData = new ISO17025_PressureSwitchSetPointData(matchedData.AsLeftData, point);
                                                leftPressureData.CycleIndex = i + 1;
                                                leftPressureData.SequenceNumber = 1;
                                                double leftSetPoint = double.NaN;
                                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out leftSetPoint))
                                                    point.SetPoint = leftSetPoint;
                                                else
                                                    point.SetPoint = double.NaN;
                                                leftPressureData.CalibrationPoint = point;
                                                leftPressureData.SetValue = taskResultInfoBoth.ProcessDatas[i].InputUpDatas[0];
                                                leftPressureData.ResetValue = taskResultInfoBoth.ProcessDatas[i].InputDownDatas[0];
                                                (matchedData.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(leftPressureData);
                                                ISO17025_PressureSwitchSetPointData foundPressureData = new ISO17025_PressureSwitchSetPointData(matchedData.AsFoundData, point);
                                                foundPressureData.CycleIndex = i + 1;
                                                foundPressureData.SequenceNumber = 1;
                                                double foundSetPoint = double.NaN;
                                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out foundSetPoint))
                                                    point.SetPoint = foundSetPoint;
                                                else
                                                    point.SetPoint = double.NaN;
                                                foundPressureData.CalibrationPoint = point;
                                                (matchedData.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(foundPressureData);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Neither calibration mode nor ISO 17025: only as-found
                                        // rows are written, always with readings, and AsLeftData
                                        // gets no rows in this loop.
                                        PressureSwitchSetPointData foundPressureData = new PressureSwitchSetPointData(matchedData.AsFoundData, point);
                                        foundPressureData.CycleIndex = i + 1;
                                        foundPressureData.SequenceNumber = 1;
                                        double foundSetPoint = double.NaN;
                                        if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out foundSetPoint))
                                            point.SetPoint = foundSetPoint;
                                        else
                                            point.SetPoint = double.NaN;
                                        foundPressureData.CalibrationPoint = point;
                                        if (!IsSwitchRight)
                                        {
                                            point.Type = PressureSwitchSetPointControlType.High;
                                            foundPressureData.HighSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputUpDatas[0];
                                            foundPressureData.LowSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputDownDatas[0];
                                        }
                                        else
                                        {
                                            point.Type = PressureSwitchSetPointControlType.Low;
                                            foundPressureData.LowSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputUpDatas[0];
                                            foundPressureData.HighSwitchingValue = taskResultInfoBoth.ProcessDatas[i].InputDownDatas[0];
                                        }
                                        (matchedData.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(foundPressureData);
                                    }
                                }
                                // UUTInfo is assigned to the test data before Calculate runs, and
                                // TestResult is read only after Calculate.
                                matchedData.AsFoundData.UUTInfo = matchedData.UUTInfo;
                                matchedData.AsFoundData.Calculate();
                                // The as-left result replaces this one when as-left data is also
                                // calculated below and holds the readings (any result type but
                                // negative), so the saved result is the as-left result in that case.
                                matchedData.CalibrationInfo.CalibrationResult = matchedData.AsFoundData.TestResult;
                                // This is the same condition that chose the branch building
                                // as-left rows, so as-left data is calculated only when those rows
                                // exist.
                                if (GlobalParam.Instance.IsCalibrationMode || matchedData.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    matchedData.AsLeftData.UUTInfo = matchedData.UUTInfo;
                                    matchedData.AsLeftData.Calculate();
                                    if (taskResultInfoBoth.ResultType != TaskResultTypes.negative)
                                        matchedData.CalibrationInfo.CalibrationResult = matchedData.AsLeftData.TestResult;
                                }
                                // The record is saved before its number is appended, so recordNos
                                // lists only saved records. If the save throws, the append and the
                                // count are skipped.
                                CalibrationDataDAO.SaveForDataCenter(matchedData);
                                recordNos += string.Format("[{0}]  ", matchedData.CalibrationInfo.RecordNo);
                                // ImportTaskCount counts saved records, not tasks: one task with
                                // three selected results adds three.
                                ImportTaskCount++;

                                #endregion
                            }

                        }
                    }
                    #endregion
                }
                else
                {
                    #region 校准前后结果
                    // Mode true uses at most one as-found and one as-left result, the first
                    // selected entry of each list, and merges them into a single record.
                    bool hasFoundData = false;

                    bool hasLeftData = false;
                    bool HasTaskThrough1 = false;
                    bool HasTaskThrough2 = false;
                    // The loop stops at the first selected entry, so any further selected as-found
                    // entries are ignored.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        foreach (var item in taskSelect.FoundResultList)
                        {
                            if (item.IsSelected)
                            {
                                hasFoundData = true;
                                taskResultInfo = HPCdeviceInstance.GetTaskAResult(item.TaskResultInstance.Id).Result;
                                // If the chosen as-found result has no process data, the import
                                // ends with nothing saved.
                                if (taskResultInfo.ProcessDatas == null)
                                {
                                    return;
                                }
                                break;
                            }
                        }
                        // HasTaskThrough1 is the direction check of the as-found result and
                        // follows the same rules as single-result mode.
                        if (hasFoundData)
                        {
                            if (pinsPressureSwitchTask.SwitchType == SwitchType.NormallyClosed)
                            {
                                if (taskResultInfo.ProcessDatas[0].InputUpDatas[0] < taskResultInfo.ProcessDatas[0].InputDownDatas[0]
                                    && taskResultInfo.ProcessDatas[0].OutputUpDatas[0] > taskResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    HasTaskThrough1 = true;
                                }
                                else
                                    HasTaskThrough1 = false;
                            }
                            else
                            {
                                if (pinsPressureSwitchTask.SwitchType == SwitchType.NormallyOpen)
                                {
                                    if (taskResultInfo.ProcessDatas[0].InputUpDatas[0] < taskResultInfo.ProcessDatas[0].InputDownDatas[0]
                                    && taskResultInfo.ProcessDatas[0].OutputUpDatas[0] < taskResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                    {
                                        HasTaskThrough1 = true;
                                    }
                                    else
                                        HasTaskThrough1 = false;
                                }
                            }
                        }
                    }
                    // The as-left list gets the same first-selected pick and direction check,
                    // storing its results in taskResultInfoBE and HasTaskThrough2.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        foreach (var item in taskSelect.LeftResultList)
                        {
                            if (item.IsSelected)
                            {
                                hasLeftData = true;
                                taskResultInfoBE = HPCdeviceInstance.GetTaskAResult(item.TaskResultInstance.Id).Result;
                                // Missing as-left process data also ends the import before
                                // anything is saved.
                                if (taskResultInfoBE.ProcessDatas == null)
                                {
                                    return;
                                }
                                break;
                            }
                        }
                        if (hasLeftData)
                        {
                            if (pinsPressureSwitchTask.SwitchType == SwitchType.NormallyClosed)
                            {
                                if (taskResultInfoBE.ProcessDatas[0].InputUpDatas[0] < taskResultInfoBE.ProcessDatas[0].InputDownDatas[0]
                                    && taskResultInfoBE.ProcessDatas[0].OutputUpDatas[0] > taskResultInfoBE.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    HasTaskThrough2 = true;
                                }
                                else
                                    HasTaskThrough2 = false;
                            }
                            else
                            {
                                if (pinsPressureSwitchTask.SwitchType == SwitchType.NormallyOpen)
                                {
                                    if (taskResultInfoBE.ProcessDatas[0].InputUpDatas[0] < taskResultInfoBE.ProcessDatas[0].InputDownDatas[0]
                                    && taskResultInfoBE.ProcessDatas[0].OutputUpDatas[0] < taskResultInfoBE.ProcessDatas[0].OutputDownDatas[0])
                                    {
                                        HasTaskThrough2 = true;
                                    }
                                    else
                                        HasTaskThrough2 = false;
                                }
                            }
                        }
                    }

                    // Nothing selected on either side means nothing to import, so the method
                    // returns without a message.
                    if (!hasFoundData && !hasLeftData)
                    {
                        return;
                    }

                    // Both sides must come from the same test rule: the CalPoints are compared
                    // element by element with != and the repeat counts must match. Any difference
                    // returns without saving or showing a message. Example: as-found with 3
                    // repeats and as-left with 5 returns here.
                    if (hasFoundData & hasLeftData)
                    {
                        if (taskResultInfo.CalPoints.Length == taskResultInfoBE.CalPoints.Length)
                        {
                            for (int i = 0; i < taskResultInfo.CalPoints.Length; i++)
                            {
                                if (taskResultInfo.CalPoints[i] != taskResultInfoBE.CalPoints[i])
                                {
                                    return;  //校准规则不同
                                }
                            }
                        }
                        // This catches a CalPoints length mismatch, which skips the element loop
                        // above, and a Repeats mismatch, which that loop never checks.
                        if (taskResultInfo.CalPoints.Length != taskResultInfoBE.CalPoints.Length || taskResultInfo.Repeats != taskResultInfoBE.Repeats)
                        {
                            return;
                        }
                        IsSwitchRight = HasTaskThrough1;
                    }
                    else if (hasFoundData && !hasLeftData)
                    {
                        // When only one side is present, its own direction check decides High/Low.
                        // When both are present, the as-found direction check decides.
                        IsSwitchRight = HasTaskThrough1;
                    }
                    else if (!hasFoundData && hasLeftData)
                    {
                        IsSwitchRight = HasTaskThrough2;
                    }

                    // In this mode one record holds both sides.
                    CalibrationRecord amatchData = InliCommonRecord(lab);

                    // Because & and && bind tighter than ||, this condition reduces to
                    // hasFoundData. As-left data is optional here, and the else branch covers the
                    // as-left-only case.
                    if (hasFoundData & hasLeftData || hasFoundData && !hasLeftData)
                    {
                        // Record details come from the as-found result. Cycles below also follows
                        // the as-found Repeats, which the check above requires to equal the
                        // as-left count when both exist.
                        amatchData = CommonSwitchRecord(amatchData, pinsPressureSwitchTask, taskResultInfo);
                        SwitchCalibrationPointInfo point = new SwitchCalibrationPointInfo();
                        point.Unit = pinsPressureSwitchTask.InputInfo.Unit.Name;
                        double pinsInfo = floatToDouble(pinsPressureSwitchTask.SetPoint);
                        point.SetPoint = pinsInfo;
                        #region  switch data
                        // Deadband limits are set only for ISO 17025, as in single-result mode.
                        if (amatchData.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                        {
                            point.DeadBandMin = pinsPressureSwitchTask.DeadbandMin;
                            point.DeadBandMax = pinsPressureSwitchTask.DeadbandMax;
                        }

                        PressureSwitchCalibrationProfile pra = new PressureSwitchCalibrationProfile();
                        pra.Range = (amatchData.UUTInfo as PressureSwitchInfo).Range;
                        pra.SetPointNumber = 1;
                        pra.Cycles = taskResultInfo.Repeats;

                        // Same sign rule as before: a set point above 0.001 is one positive point;
                        // otherwise it is one negative point.
                        if (pinsPressureSwitchTask.SetPoint - 0.0f > 0.001)
                        {
                            pra.SetPointNumber = 1;// 正压点为1
                            pra.NegativeSetPointNumber = 0;//负压点为0
                        }
                        else
                        {
                            pra.SetPointNumber = 0;// 正压点为0
                            pra.NegativeSetPointNumber = 1;//负压点为1
                        }
                        pra.Points.Add(point);

                        // Test-data classes are chosen by standard, as in single-result mode.
                        if (amatchData.UUTConfiguration.StandardType == IndustryStandardType.JJG)// 加入选择不同校准规范
                        {
                            amatchData.AsFoundData = new PressureSwitch_TestData(amatchData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            amatchData.AsLeftData = new PressureSwitch_TestData(amatchData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        }
                        else
                        {
                            amatchData.AsFoundData = new ISO17025_PressureSwitch_TestData(amatchData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            amatchData.AsLeftData = new ISO17025_PressureSwitch_TestData(amatchData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        }
                        // The same index i reads both results' ProcessDatas. The as-left side is
                        // read only when it was selected, and equal Repeats were required in that
                        // case.
                        for (int i = 0; i < taskResultInfo.Repeats; i++)
                        {
                            // Any standard other than JJG builds ISO 17025
                            // set-point rows.
                            if (amatchData.UUTConfiguration.StandardType == IndustryStandardType.JJG)// 加入jjg
                            {
                                PressureSwitchSetPointData foundPressureData = new PressureSwitchSetPointData(amatchData.AsFoundData, point);
                                foundPressureData.CycleIndex = i + 1;
                                foundPressureData.SequenceNumber = 1;
                                double foundSetPoint = double.NaN;
                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out foundSetPoint))
                                    point.SetPoint = foundSetPoint;
                                else
                                    point.SetPoint = double.NaN;
                                foundPressureData.CalibrationPoint = point;
                                // IsSwitchRight comes from the as-found check whenever as-found
                                // data exists, so the as-left rows below get the same High/Low
                                // assignment as the as-found rows.
                                if (!IsSwitchRight)
                                {
                                    point.Type = PressureSwitchSetPointControlType.High;
                                    foundPressureData.HighSwitchingValue = taskResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    foundPressureData.LowSwitchingValue = taskResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                else
                                {
                                    point.Type = PressureSwitchSetPointControlType.Low;
                                    foundPressureData.LowSwitchingValue = taskResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    foundPressureData.HighSwitchingValue = taskResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                (amatchData.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(foundPressureData);
                                PressureSwitchSetPointData leftPressureData = new PressureSwitchSetPointData(amatchData.AsLeftData, point);
                                leftPressureData.CycleIndex = i + 1;
                                leftPressureData.SequenceNumber = 1;
                                double leftSetPoint = double.NaN;
                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out leftSetPoint))
                                    point.SetPoint = leftSetPoint;
                                else
                                    point.SetPoint = double.NaN;
                                leftPressureData.CalibrationPoint = point;
                                // Without as-left data the as-left row is still added, only
                                // without switching values, so AsLeftData has one row per cycle
                                // either way.
                                if (hasLeftData)
                                {
                                    if (!IsSwitchRight)
                                    {
                                        point.Type = PressureSwitchSetPointControlType.High;
                                        leftPressureData.HighSwitchingValue = taskResultInfoBE.ProcessDatas[i].InputUpDatas[0];
                                        leftPressureData.LowSwitchingValue = taskResultInfoBE.ProcessDatas[i].InputDownDatas[0];
                                    }
                                    else
                                    {
                                        point.Type = PressureSwitchSetPointControlType.Low;
                                        leftPressureData.LowSwitchingValue = taskResultInfoBE.ProcessDatas[i].InputUpDatas[0];
                                        leftPressureData.HighSwitchingValue = taskResultInfoBE.ProcessDatas[i].InputDownDatas[0];
                                    }
                                }
                                (amatchData.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(leftPressureData);
                            }
                            else
                            {
                                // ISO 17025 rows store the rising reading as SetValue and the
                                // falling one as ResetValue; the direction flag is not used.
                                ISO17025_PressureSwitchSetPointData foundPressureData = new ISO17025_PressureSwitchSetPointData(amatchData.AsFoundData, point);
                                foundPressureData.CycleIndex = i + 1;
                                foundPressureData.SequenceNumber = 1;
                                double foundSetPoint = double.NaN;
                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out foundSetPoint))
                                    point.SetPoint = foundSetPoint;
                                else
                                    point.SetPoint = double.NaN;
                                foundPressureData.CalibrationPoint = point;
                                foundPressureData.SetValue = taskResultInfo.ProcessDatas[i].InputUpDatas[0];
                                foundPressureData.ResetValue = taskResultInfo.ProcessDatas[i].InputDownDatas[0];
                                (amatchData.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(foundPressureData);
                                ISO17025_PressureSwitchSetPointData leftPressureData = new ISO17025_PressureSwitchSetPointData(amatchData.AsLeftData, point);
                                leftPressureData.CycleIndex = i + 1;
                                leftPressureData.SequenceNumber = 1;
                                double leftSetPoint = double.NaN;
                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out leftSetPoint))
                                    point.SetPoint = leftSetPoint;
                                else
                                    point.SetPoint = double.NaN;
                                leftPressureData.CalibrationPoint = point;
                                // As in the JJG branch, with no as-left side this row is added
                                // without values.
                                if (hasLeftData)
                                {
                                    leftPressureData.SetValue = taskResultInfoBE.ProcessDatas[i].InputUpDatas[0];
                                    leftPressureData.ResetValue = taskResultInfoBE.ProcessDatas[i].InputDownDatas[0];
                                }
                                (amatchData.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(leftPressureData);
                            }

                        }

                        amatchData.AsFoundData.UUTInfo = amatchData.UUTInfo;
                        amatchData.AsFoundData.Calculate();
                        amatchData.CalibrationInfo.CalibrationResult = amatchData.AsFoundData.TestResult;

                        // Both sides are calculated in this mode. When as-left data was read,
                        // the as-left result is the one left on the record.
                        amatchData.AsLeftData.UUTInfo = amatchData.UUTInfo;
                        amatchData.AsLeftData.Calculate();
                        if (hasLeftData)
                            amatchData.CalibrationInfo.CalibrationResult = amatchData.AsLeftData.TestResult;

                        // The merged record is saved once, its number is appended, and the count
                        // rises by one.
                        CalibrationDataDAO.SaveForDataCenter(amatchData);

                        recordNos += string.Format("[{0}]  ", amatchData.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                        #endregion
                    }
                    else
                    {
                        // As-left only: the record is filled from the as-left result, and Cycles
                        // follows its Repeats.
                        amatchData = CommonSwitchRecord(amatchData, pinsPressureSwitchTask, taskResultInfoBE);
                        SwitchCalibrationPointInfo point = new SwitchCalibrationPointInfo();
                        point.Unit = pinsPressureSwitchTask.InputInfo.Unit.Name;
                        double pinsInfo = floatToDouble(pinsPressureSwitchTask.SetPoint);
                        point.SetPoint = pinsInfo;
                        #region  switch data
                        // Deadband limits for ISO 17025 again come from the instrument.
                        if (amatchData.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                        {
                            point.DeadBandMin = pinsPressureSwitchTask.DeadbandMin;
                            point.DeadBandMax = pinsPressureSwitchTask.DeadbandMax;
                        }
                        PressureSwitchCalibrationProfile pra = new PressureSwitchCalibrationProfile();
                        pra.Range = (amatchData.UUTInfo as PressureSwitchInfo).Range;
                        pra.SetPointNumber = 1;
                        pra.Cycles = taskResultInfoBE.Repeats;

                        // Same sign rule for the set point as in the other branches.
                        if (pinsPressureSwitchTask.SetPoint - 0.0f > 0.001)
                        {
                            pra.SetPointNumber = 1;// 正压点为1
                            pra.NegativeSetPointNumber = 0;//负压点为0
                        }
                        else
                        {
                            pra.SetPointNumber = 0;// 正压点为0
                            pra.NegativeSetPointNumber = 1;//负压点为1
                        }

                        pra.Points.Add(point);
                        if (amatchData.UUTConfiguration.StandardType == IndustryStandardType.JJG)// 加入选择不同校准规范
                        {
                            amatchData.AsFoundData = new PressureSwitch_TestData(amatchData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            amatchData.AsLeftData = new PressureSwitch_TestData(amatchData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        }
                        else
                        {
                            amatchData.AsFoundData = new ISO17025_PressureSwitch_TestData(amatchData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            amatchData.AsLeftData = new ISO17025_PressureSwitch_TestData(amatchData.UUTInfo as PressureSwitchInfo, pra, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        }
                        // The loop runs over the as-left repeats. In it, the row named
                        // foundPressureData belongs to AsLeftData and carries the as-left
                        // readings, while the row named leftPressureData belongs to AsFoundData
                        // and is added without values.
                        for (int i = 0; i < taskResultInfoBE.Repeats; i++)
                        {
                            if (amatchData.UUTConfiguration.StandardType == IndustryStandardType.JJG)// 加入jjg
                            {
                                PressureSwitchSetPointData foundPressureData = new PressureSwitchSetPointData(amatchData.AsLeftData, point);
                                foundPressureData.CycleIndex = i + 1;
                                foundPressureData.SequenceNumber = 1;
                                double foundSetPoint = double.NaN;
                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out foundSetPoint))
                                    point.SetPoint = foundSetPoint;
                                else
                                    point.SetPoint = double.NaN;
                                foundPressureData.CalibrationPoint = point;
                                // The direction flag here is HasTaskThrough2, the as-left check,
                                // since there is no as-found result.
                                if (!IsSwitchRight)
                                {
                                    point.Type = PressureSwitchSetPointControlType.High;
                                    foundPressureData.HighSwitchingValue = taskResultInfoBE.ProcessDatas[i].InputUpDatas[0];
                                    foundPressureData.LowSwitchingValue = taskResultInfoBE.ProcessDatas[i].InputDownDatas[0];
                                }
                                else
                                {
                                    point.Type = PressureSwitchSetPointControlType.Low;
                                    foundPressureData.LowSwitchingValue = taskResultInfoBE.ProcessDatas[i].InputUpDatas[0];
                                    foundPressureData.HighSwitchingValue = taskResultInfoBE.ProcessDatas[i].InputDownDatas[0];
                                }
                                (amatchData.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(foundPressureData);

                                // Empty as-found row for the same cycle, so both sides have one
                                // row per repeat.
                                PressureSwitchSetPointData leftPressureData = new PressureSwitchSetPointData(amatchData.AsFoundData, point);
                                leftPressureData.CycleIndex = i + 1;
                                leftPressureData.SequenceNumber = 1;
                                double leftSetPoint = double.NaN;
                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out leftSetPoint))
                                    point.SetPoint = leftSetPoint;
                                else
                                    point.SetPoint = double.NaN;
                                leftPressureData.CalibrationPoint = point;
                                (amatchData.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(leftPressureData);
                            }
                            else
                            {
                                // ISO 17025: the as-left row takes the readings as SetValue and
                                // ResetValue, and the as-found row stays empty.
                                ISO17025_PressureSwitchSetPointData foundPressureData = new ISO17025_PressureSwitchSetPointData(amatchData.AsLeftData, point);
                                foundPressureData.CycleIndex = i + 1;
                                foundPressureData.SequenceNumber = 1;
                                double foundSetPoint = double.NaN;
                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out foundSetPoint))
                                    point.SetPoint = foundSetPoint;
                                else
                                    point.SetPoint = double.NaN;
                                foundPressureData.CalibrationPoint = point;
                                foundPressureData.SetValue = taskResultInfoBE.ProcessDatas[i].InputUpDatas[0];
                                foundPressureData.ResetValue = taskResultInfoBE.ProcessDatas[i].InputDownDatas[0];
                                (amatchData.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(foundPressureData);

                                ISO17025_PressureSwitchSetPointData leftPressureData = new ISO17025_PressureSwitchSetPointData(amatchData.AsFoundData, point);
                                leftPressureData.CycleIndex = i + 1;
                                leftPressureData.SequenceNumber = 1;
                                double leftSetPoint = double.NaN;
                                if (double.TryParse(pinsPressureSwitchTask.SetPoint.ToString(), out leftSetPoint))
                                    point.SetPoint = leftSetPoint;
                                else
                                    point.SetPoint = double.NaN;
                                leftPressureData.CalibrationPoint = point;
                                (amatchData.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(leftPressureData);
                            }
                        }
                        // Both sides are calculated, and the as-left result is written last, so in
                        // this branch it is always the saved result.
                        amatchData.AsFoundData.UUTInfo = amatchData.UUTInfo;
                        amatchData.AsFoundData.Calculate();
                        amatchData.CalibrationInfo.CalibrationResult = amatchData.AsFoundData.TestResult;

                        amatchData.AsLeftData.UUTInfo = amatchData.UUTInfo;
                        amatchData.AsLeftData.Calculate();
                        amatchData.CalibrationInfo.CalibrationResult = amatchData.AsLeftData.TestResult;

                        // Saved the same way as the other branches: save first, then append the
                        // record number and raise the count.
                        CalibrationDataDAO.SaveForDataCenter(amatchData);
                        recordNos += string.Format("[{0}]  ", amatchData.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                        #endregion
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Both strings are looked up by localization key, and the message starts with the
                // task instrument's name. They are built here so that the lambda passed to
                // DispatcherInvoke only shows the box.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string message = string.Format("{0} {1}", taskSelect.TaskInstrument.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(info, message);
                }));
                // The exception is logged after the message is handed to DispatcherInvoke. Nothing
                // is rethrown, so the caller goes on as after a normal return, and recordNos keeps
                // any numbers already appended.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
