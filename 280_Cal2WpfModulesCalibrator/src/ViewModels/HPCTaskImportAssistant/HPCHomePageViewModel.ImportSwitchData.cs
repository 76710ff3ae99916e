/*
 * Turns pressure-switch task results from the HPC device into calibration records, saving each one
 * and adding its record number to the caller's running list. ImportSwitchData reads the task's
 * instrument and the selected results through HPCdeviceInstance, builds a one-point switch
 * profile, fills as-found and as-left test data cycle by cycle, calculates them, picks the overall
 * result and then calls CalibrationDataBAO.SaveForDataCenter. With mode false every selected entry
 * of ResultList becomes its own record. With mode true, the first selected as-found result and the
 * first selected as-left result are merged into one record. The method shares ImportTaskCount with
 * the rest of the class and raises it once per saved record. Any exception is reported in a
 * localized message box and logged, not rethrown.
 */
using System;
using System.Text;
using Selbera.Comm.Devices;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Selbera.Comm.Devices.HPCTask;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.Metro.Controls;
using Cal2.Wpf.Business.Base.DataClass;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows.Controls.Primitives;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {

        /// <summary>
        /// Several checks return early without any message: a fetched result with no ProcessDatas,
        /// nothing selected on either side in mode true, or paired results that disagree. Records
        /// saved before such a return stay saved. Because recordNos is passed by ref, every number
        /// appended before a return or an exception is already in the caller's variable.
        /// </summary>
        private void ImportSwitchData(ScanedTask taskSelect, Cal2.DomainModel.TestConfiguration.LabDevice lab, bool mode,ref string recordNos)
        {
            try
            {
                DIInstrumentPressure taskInstrumentInfo = null;
                // The instrument is fetched by the task's id and cast with as twice. An instrument
                // that is not a DIInstrumentPressureSwitch therefore leaves di null, and the first
                // later use of di, such as di.SwitchType or di.InputInfo, throws into the catch
                // below.
                taskInstrumentInfo = HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.Id).Result as DIInstrumentPressure;
                DIInstrumentPressureSwitch di = taskInstrumentInfo as DIInstrumentPressureSwitch;
                // These holders start as empty objects. In mode true, a side with no selected
                // entry keeps its empty instance, so the flags isFoundHaveResult and
                // isLeftHaveResult, not these objects, tell whether real data arrived.
                DITestResultInfo foundTestResultInfo = new DITestResultInfo();
                DITestResultInfo leftTestResultInfo = new DITestResultInfo();
                DITestResultInfo ptResultInfo = new DITestResultInfo();

                // The result lists walked below are read from taskSelect after this point, so
                // readTask runs before any of them is used. It is skipped when IsHaveReadTask is
                // already set.
                if (!taskSelect.IsHaveReadTask)
                {
                    readTask(taskSelect);
                }
                // isSwitchH is declared outside the result loop. In mode false, a switch type
                // other than Open or Shut leaves it at the value decided for the previous selected
                // result, or at false for the first one.
                bool isSwitchH = false;
                if (!mode)
                {
                    // In mode false each selected entry of ResultList is imported on its own into
                    // a separate record. An empty list imports nothing and leaves recordNos and
                    // ImportTaskCount untouched.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        foreach (TaskResultInfo item in taskSelect.ResultList)
                        {
                            ptResultInfo = new DITestResultInfo();
                            // A new record is started for every entry, selected or not, because
                            // this call comes before the IsSelected test. Only selected entries go
                            // on to be filled and saved.
                            var record = InliCommonRecord(lab);
                            if (item.IsSelected)
                            {
                                ptResultInfo = HPCdeviceInstance.GetTaskAResult(item.TaskResultInstance.Id).Result;
                                // A missing ProcessDatas ends the whole method, not just this
                                // entry, so later selected entries in ResultList are not imported.
                                // Records saved in earlier iterations are kept.
                                if (ptResultInfo.ProcessDatas == null)
                                {
                                    return;
                                }
                                // The direction flag is decided from the first cycle only, using
                                // index 0 of ProcessDatas and of each reading array. For an Open
                                // switch the flag is set when input up is below input down and
                                // output up is above output down. For example, InputUp 1.2,
                                // InputDown 1.5, OutputUp 1 and OutputDown 0 give true. An empty
                                // array here throws into the catch.
                                if (di.SwitchType == SwitchType.Open)
                                {

                                    if (ptResultInfo.ProcessDatas[0].InputUpDatas[0] < ptResultInfo.ProcessDatas[0].InputDownDatas[0]
                                        && ptResultInfo.ProcessDatas[0].OutputUpDatas[0] > ptResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                    {
                                        isSwitchH = true;
                                    }
                                    else
                                        isSwitchH = false;
                                }
                                else if (di.SwitchType == SwitchType.Shut)
                                {
                                    // For a Shut switch the input test is the same, but output up
                                    // must be below output down. With InputUp 1.2, InputDown 1.5,
                                    // OutputUp 0 and OutputDown 1 the flag becomes true, while
                                    // equal input readings always give false.
                                    if (ptResultInfo.ProcessDatas[0].InputUpDatas[0] < ptResultInfo.ProcessDatas[0].InputDownDatas[0]
                                        && ptResultInfo.ProcessDatas[0].OutputUpDatas[0] < ptResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                    {
                                        isSwitchH = true;
                                    }
                                    else
                                        isSwitchH = false;
                                }


                                // CommonSwitchRecord fills record-level fields from the instrument
                                // and this result, and its return value replaces record. UUTInfo
                                // and UUTConfiguration are read from the returned record from here
                                // on, so this call must come before the point and profile are
                                // built.
                                record = CommonSwitchRecord(record, di, ptResultInfo);

                                // One calibration point is built per record and shared by every
                                // as-found and as-left entry created below. Later writes to its
                                // SetPoint and Type therefore apply to all of those entries at
                                // once.
                                SwitchCalibrationPointInfo ci = new SwitchCalibrationPointInfo();
                                ci.Unit = di.InputInfo.Unit.Name;
                                // SetPoint starts from floatToDouble, but every entry created
                                // below overwrites it with the parse of di.SetPoint's text. The
                                // floatToDouble value therefore survives only when Repeats is zero
                                // and the loop never runs.
                                var setPoint = floatToDouble(di.SetPoint);
                                ci.SetPoint = setPoint;
                                // Deadband limits are copied only for ISO 17025. Under any other
                                // standard they keep the defaults of SwitchCalibrationPointInfo.
                                if (record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    ci.DeadBandMin = (double)(di.DeadbandMin);
                                    ci.DeadBandMax = (double)(di.DeadbandMax);
                                }

                                // The profile always describes exactly one positive set point and
                                // no negative ones. Its cycle count equals the result's Repeats,
                                // which is also the bound of the cycle loop below.
                                PressureSwitchCalibrationProfile psp = new PressureSwitchCalibrationProfile();
                                psp.Range = (record.UUTInfo as PressureSwitchInfo).Range;
                                psp.SetPointNumber = 1;
                                psp.NegativeSetPointNumber = 0;
                                psp.Cycles = ptResultInfo.Repeats;
                                psp.Points.Add(ci);
                                // JJG gets PressureSwitch_TestData, and every other standard gets
                                // the ISO 17025 type. The casts further down rely on this pairing.
                                // As-found and as-left are both created here even when only one of
                                // them will receive readings.
                                if (record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                {
                                    // Both objects receive the same profile and the digital
                                    // pressure gauge accuracy from GlobalParam, so as-found and
                                    // as-left share one set point and one cycle count.
                                    record.AsFoundData = new PressureSwitch_TestData(record.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                    record.AsLeftData = new PressureSwitch_TestData(record.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                }
                                else
                                {

                                    record.AsFoundData = new ISO17025_PressureSwitch_TestData(record.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                    record.AsLeftData = new ISO17025_PressureSwitch_TestData(record.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                                }
                                // Each repeat becomes one cycle entry, with CycleIndex running
                                // from 1 to Repeats and SequenceNumber fixed at 1 for the single
                                // set point. ProcessDatas must hold at least Repeats entries, each
                                // with non-empty up and down input arrays, or the indexing throws
                                // into the catch.
                                for (int i = 0; i < ptResultInfo.Repeats; i++)
                                {
                                    // Entries for both sides are made in calibration mode or under
                                    // ISO 17025; otherwise only as-found entries are added. Inside
                                    // this block, JJG in calibration mode uses the high and low
                                    // switching fields. Every other combination that reaches it
                                    // uses the ISO 17025 set and reset fields.
                                    if (GlobalParam.Instance.IsCalibrationMode || record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                    {
                                        if (GlobalParam.Instance.IsCalibrationMode && record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                                        {
                                            // A point-detection result puts the cycle's readings
                                            // on the as-found entry and adds an as-left entry with
                                            // no readings. Any other result type reverses this:
                                            // the readings go to as-left and an empty entry goes
                                            // to as-found.
                                            if (ptResultInfo.ResultType == TaskResultTypes.PointDetection)
                                            {
                                                PressureSwitchSetPointData foundSetPointData = new PressureSwitchSetPointData(record.AsFoundData, ci);
                                                foundSetPointData.CycleIndex = i + 1;
                                                foundSetPointData.SequenceNumber = 1;

                                                double setPintExactValue = double.NaN;
                                                // The set point is re-read by parsing the text form
                                                // of di.SetPoint, so a value whose text is 0.3 is
                                                // stored as the double 0.3. When parsing fails the
                                                // shared point's set point becomes NaN.
                                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                                    ci.SetPoint = setPintExactValue;
                                                else
                                                    ci.SetPoint = double.NaN;

                                                foundSetPointData.CalibrationPoint = ci;
                                                // When isSwitchH is false, the point is typed High
                                                // and the up reading becomes the high switching
                                                // value. When it is true, the point is typed Low and
                                                // the up reading becomes the low switching value;
                                                // for example, up 1.2 and down 1.5 give Low 1.2 and
                                                // High 1.5. Only element 0 of each cycle's arrays is
                                                // used.
                                                if (!isSwitchH)
                                                {
                                                    ci.Type = PressureSwitchSetPointControlType.High;
                                                    foundSetPointData.HighSwitchingValue = ptResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                    foundSetPointData.LowSwitchingValue = ptResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                else
                                                {
                                                    ci.Type = PressureSwitchSetPointControlType.Low;
                                                    foundSetPointData.LowSwitchingValue = ptResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                    foundSetPointData.HighSwitchingValue = ptResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                (record.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(foundSetPointData);

                                                // For point detection the as-left entry carries only
                                                // its cycle, sequence and point; no switching values
                                                // are set on it. This keeps one entry per cycle on
                                                // both sides.
                                                PressureSwitchSetPointData leftSetPointData = new PressureSwitchSetPointData(record.AsLeftData, ci);
                                                leftSetPointData.CycleIndex = i + 1;
                                                leftSetPointData.SequenceNumber = 1;
                                                setPintExactValue = double.NaN;
                                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                                    ci.SetPoint = setPintExactValue;
                                                else
                                                    ci.SetPoint = double.NaN;
                                                // Both entries point at the same ci instance, and
                                                // parsing the same di.SetPoint again writes the same
                                                // value, so as-found and as-left see one set point.
                                                leftSetPointData.CalibrationPoint = ci;
                                                (record.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(leftSetPointData);

                                            }
                                            else
                                            {
                                                // For result types other than point detection, this
                                                // cycle's readings go onto the as-left entry. The
                                                // as-found entry added after it gets none.
                                                PressureSwitchSetPointData leftSetPointData = new PressureSwitchSetPointData(record.AsLeftData, ci);
                                                leftSetPointData.CycleIndex = i + 1;
                                                leftSetPointData.SequenceNumber = 1;
                                                double setPintExactValue = double.NaN;
                                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                                    ci.SetPoint = setPintExactValue;
                                                else
                                                    ci.SetPoint = double.NaN;
                                                leftSetPointData.CalibrationPoint = ci;
                                                // The mapping of up and down readings to high and
                                                // low is the same as for as-found: the flag from the
                                                // first cycle decides it for every cycle of this
                                                // result.
                                                if (!isSwitchH)
                                                {
                                                    ci.Type = PressureSwitchSetPointControlType.High;
                                                    leftSetPointData.HighSwitchingValue = ptResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                    leftSetPointData.LowSwitchingValue = ptResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                else
                                                {
                                                    ci.Type = PressureSwitchSetPointControlType.Low;
                                                    leftSetPointData.LowSwitchingValue = ptResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                    leftSetPointData.HighSwitchingValue = ptResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                }
                                                (record.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(leftSetPointData);

                                                PressureSwitchSetPointData foundSetPointData = new PressureSwitchSetPointData(record.AsFoundData, ci);
                                                foundSetPointData.CycleIndex = i + 1;
                                                foundSetPointData.SequenceNumber = 1;
                                                setPintExactValue = double.NaN;
                                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                                    ci.SetPoint = setPintExactValue;
                                                else
                                                    ci.SetPoint = double.NaN;
                                                foundSetPointData.CalibrationPoint = ci;
                                                (record.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(foundSetPointData);
                                            }
                                        }
                                        else
                                        {
                                            // ISO 17025 entries store the up reading as SetValue
                                            // and the down reading as ResetValue directly, and the
                                            // direction flag is not used. The found/left split by
                                            // result type is the same as in the JJG branch above.
                                            if (ptResultInfo.ResultType == TaskResultTypes.PointDetection)
                                            {
                                                // The cast to ISO17025_PressureSwitch_TestData
                                                // matches the type created above for every standard
                                                // other than JJG.
                                                ISO17025_PressureSwitchSetPointData foundSetPointData = new ISO17025_PressureSwitchSetPointData(record.AsFoundData, ci);
                                                foundSetPointData.CycleIndex = i + 1;
                                                foundSetPointData.SequenceNumber = 1;
                                                double setPintExactValue = double.NaN;
                                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                                    ci.SetPoint = setPintExactValue;
                                                else
                                                    ci.SetPoint = double.NaN;
                                                foundSetPointData.CalibrationPoint = ci;
                                                // Cycle i's first up reading becomes SetValue and
                                                // its first down reading becomes ResetValue on the
                                                // as-found side.
                                                foundSetPointData.SetValue = ptResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                foundSetPointData.ResetValue = ptResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                (record.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(foundSetPointData);

                                                // The as-left entry for point detection is added
                                                // with no set or reset values, only its cycle,
                                                // sequence and point.
                                                ISO17025_PressureSwitchSetPointData leftSetPointData = new ISO17025_PressureSwitchSetPointData(record.AsLeftData, ci);
                                                leftSetPointData.CycleIndex = i + 1;
                                                leftSetPointData.SequenceNumber = 1;
                                                setPintExactValue = double.NaN;
                                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                                    ci.SetPoint = setPintExactValue;
                                                else
                                                    ci.SetPoint = double.NaN;
                                                leftSetPointData.CalibrationPoint = ci;
                                                (record.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(leftSetPointData);
                                            }
                                            else
                                            {
                                                // For results other than point detection, the ISO
                                                // as-left entry receives the readings and is added
                                                // before an empty as-found entry.
                                                ISO17025_PressureSwitchSetPointData leftSetPointData = new ISO17025_PressureSwitchSetPointData(record.AsLeftData, ci);
                                                leftSetPointData.CycleIndex = i + 1;
                                                leftSetPointData.SequenceNumber = 1;
                                                double setPintExactValue = double.NaN;
                                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                                    ci.SetPoint = setPintExactValue;
                                                else
                                                    ci.SetPoint = double.NaN;
                                                leftSetPointData.CalibrationPoint = ci;
                                                leftSetPointData.SetValue = ptResultInfo.ProcessDatas[i].InputUpDatas[0];
                                                leftSetPointData.ResetValue = ptResultInfo.ProcessDatas[i].InputDownDatas[0];
                                                (record.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(leftSetPointData);

                                                ISO17025_PressureSwitchSetPointData foundSetPointData = new ISO17025_PressureSwitchSetPointData(record.AsFoundData, ci);
                                                foundSetPointData.CycleIndex = i + 1;
                                                foundSetPointData.SequenceNumber = 1;
                                                setPintExactValue = double.NaN;
                                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                                    ci.SetPoint = setPintExactValue;
                                                else
                                                    ci.SetPoint = double.NaN;
                                                foundSetPointData.CalibrationPoint = ci;
                                                (record.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(foundSetPointData);
                                            }

                                        }


                                    }
                                    else
                                    {
                                        // Outside calibration mode and outside ISO 17025, only one
                                        // as-found entry per cycle is added. AsLeftData keeps an
                                        // empty source list and is not calculated below.
                                        PressureSwitchSetPointData foundSetPointData = new PressureSwitchSetPointData(record.AsFoundData, ci);
                                        foundSetPointData.CycleIndex = i + 1;
                                        foundSetPointData.SequenceNumber = 1;
                                        double setPintExactValue = double.NaN;
                                        if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                            ci.SetPoint = setPintExactValue;
                                        else
                                            ci.SetPoint = double.NaN;
                                        foundSetPointData.CalibrationPoint = ci;
                                        // The same direction mapping applies: with isSwitchH
                                        // false, up 1.5 and down 1.2 give High 1.5 and Low 1.2,
                                        // and the point is typed High.
                                        if (!isSwitchH)
                                        {
                                            ci.Type = PressureSwitchSetPointControlType.High;
                                            foundSetPointData.HighSwitchingValue = ptResultInfo.ProcessDatas[i].InputUpDatas[0];
                                            foundSetPointData.LowSwitchingValue = ptResultInfo.ProcessDatas[i].InputDownDatas[0];
                                        }
                                        else
                                        {
                                            ci.Type = PressureSwitchSetPointControlType.Low;
                                            foundSetPointData.LowSwitchingValue = ptResultInfo.ProcessDatas[i].InputUpDatas[0];
                                            foundSetPointData.HighSwitchingValue = ptResultInfo.ProcessDatas[i].InputDownDatas[0];
                                        }
                                        (record.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(foundSetPointData);

                                    }


                                }
                                // UUTInfo is attached just before Calculate so the calculation
                                // uses the record's device data. As-found is calculated for every
                                // record.
                                record.AsFoundData.UUTInfo = record.UUTInfo;
                                record.AsFoundData.Calculate();
                                // The overall result is taken from as-found first and then
                                // replaced by as-left wherever as-left holds the readings; a
                                // point-detection result keeps the as-found outcome.
                                record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                                // As-left is calculated under the same condition that decided
                                // above whether as-left entries were created. Outside calibration
                                // mode and outside ISO 17025, its empty data is left uncalculated.
                                if (GlobalParam.Instance.IsCalibrationMode || record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    record.AsLeftData.UUTInfo = record.UUTInfo;
                                    record.AsLeftData.Calculate();
                                    if (ptResultInfo.ResultType != TaskResultTypes.PointDetection)
                                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                                }



                                // Each record is saved inside the loop, so every selected result
                                // is saved before the next entry is examined. A later failure does
                                // not undo records saved earlier.
                                CalibrationDataBAO.SaveForDataCenter(record);
                                // Record numbers are appended as "[n]" followed by two spaces.
                                // After records 12 and 13, recordNos ends with "[12]  [13]  ".
                                recordNos = recordNos + string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);

                                // ImportTaskCount rises by one only after SaveForDataCenter
                                // returns, so it counts saved records, not selected entries.
                                ImportTaskCount++;
                            }

                        }
                    }
                }
                else
                {
                    // In mode true at most one record is produced, from the first selected
                    // as-found result and the first selected as-left result. Later selected
                    // entries in either list are ignored.
                    bool isFoundSwitchH = false;
                    bool isLeftSwitchH = false;
                    bool isFoundHaveResult = false;
                    bool isLeftHaveResult = false;
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // The scan stops at the first selected entry. A null ProcessDatas there
                        // ends the method before anything is saved.
                        foreach (TaskResultInfo item in taskSelect.FoundResultList)
                        {
                            if (item.IsSelected)
                            {
                                isFoundHaveResult = true;
                                foundTestResultInfo = HPCdeviceInstance.GetTaskAResult(item.TaskResultInstance.Id).Result;
                                if (foundTestResultInfo.ProcessDatas == null)
                                {
                                    return;
                                }
                                break;
                            }
                        }
                        if (isFoundHaveResult)
                        {
                            // The Open and Shut rules match mode false and use the first cycle of
                            // the as-found result. A switch type other than Open or Shut leaves
                            // isFoundSwitchH false.
                            if (di.SwitchType == SwitchType.Open)
                            {

                                if (foundTestResultInfo.ProcessDatas[0].InputUpDatas[0] < foundTestResultInfo.ProcessDatas[0].InputDownDatas[0]
                                    && foundTestResultInfo.ProcessDatas[0].OutputUpDatas[0] > foundTestResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isFoundSwitchH = true;
                                }
                                else
                                    isFoundSwitchH = false;
                            }
                            else if (di.SwitchType == SwitchType.Shut)
                            {
                                if (foundTestResultInfo.ProcessDatas[0].InputUpDatas[0] < foundTestResultInfo.ProcessDatas[0].InputDownDatas[0]
                                    && foundTestResultInfo.ProcessDatas[0].OutputUpDatas[0] < foundTestResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isFoundSwitchH = true;
                                }
                                else
                                    isFoundSwitchH = false;
                            }
                        }
                    }
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        // The as-left list is scanned the same way: first selected entry only,
                        // with an immediate return when its ProcessDatas is null.
                        foreach (TaskResultInfo item in taskSelect.LeftResultList)
                        {
                            if (item.IsSelected)
                            {
                                isLeftHaveResult = true;
                                leftTestResultInfo = HPCdeviceInstance.GetTaskAResult(item.TaskResultInstance.Id).Result;
                                if (leftTestResultInfo.ProcessDatas == null)
                                {
                                    return;
                                }
                                break;
                            }

                        }
                        if (isLeftHaveResult)
                        {
                            // isLeftSwitchH matters only when no as-found result exists, because
                            // the direction flag taken below prefers as-found.
                            if (di.SwitchType == SwitchType.Open)
                            {

                                if (leftTestResultInfo.ProcessDatas[0].InputUpDatas[0] < leftTestResultInfo.ProcessDatas[0].InputDownDatas[0]
                                    && leftTestResultInfo.ProcessDatas[0].OutputUpDatas[0] > leftTestResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isLeftSwitchH = true;
                                }
                                else
                                    isLeftSwitchH = false;
                            }
                            else if (di.SwitchType == SwitchType.Shut)
                            {
                                if (leftTestResultInfo.ProcessDatas[0].InputUpDatas[0] < leftTestResultInfo.ProcessDatas[0].InputDownDatas[0]
                                    && leftTestResultInfo.ProcessDatas[0].OutputUpDatas[0] < leftTestResultInfo.ProcessDatas[0].OutputDownDatas[0])
                                {
                                    isLeftSwitchH = true;
                                }
                                else
                                    isLeftSwitchH = false;
                            }
                        }
                    }
                    // With nothing selected on either side, the method returns without saving,
                    // counting or changing recordNos.
                    if (!isFoundHaveResult && !isLeftHaveResult)
                    {
                        return;
                    }
                    // When both sides exist they must describe the same test: equal CalPoints
                    // lengths, pairwise equal items and equal Repeats. Any mismatch returns with
                    // no record saved and no message; for example, found Repeats 3 against left
                    // Repeats 2 stops the import here.
                    if (isFoundHaveResult & isLeftHaveResult)
                    {
                        if (foundTestResultInfo.CalPoints.Length == leftTestResultInfo.CalPoints.Length)
                        {
                            for (int i = 0; i < foundTestResultInfo.CalPoints.Length; i++)
                            {
                                // The first position whose items differ ends the import.
                                if (foundTestResultInfo.CalPoints[i] != leftTestResultInfo.CalPoints[i])
                                {
                                    return;
                                }

                            }
                        }
                        // This check covers the length mismatch that the loop above skips, and it
                        // also compares repeat counts. Equal-length arrays with equal items pass
                        // only when Repeats agree as well.
                        if (foundTestResultInfo.CalPoints.Length != leftTestResultInfo.CalPoints.Length || foundTestResultInfo.Repeats != leftTestResultInfo.Repeats)
                        {
                            return;
                        }
                    }
                    // The direction flag comes from the as-found result when it is present, and
                    // otherwise from the as-left result.
                    if (isFoundHaveResult)
                    {
                        isSwitchH = isFoundSwitchH;
                    }
                    if (!isFoundHaveResult && isLeftHaveResult)
                    {
                        isSwitchH = isLeftSwitchH;
                    }
                    // One record is started for the pair. Which result supplies its record-level
                    // fields depends on whether an as-found result exists.
                    var recordReslut = InliCommonRecord(lab);
                    // The condition reduces to isFoundHaveResult. When as-found exists, it
                    // supplies the record fields, the profile and the cycle count, and as-left, if
                    // present, supplies only readings.
                    if ((isFoundHaveResult & isLeftHaveResult) || (isFoundHaveResult && !isLeftHaveResult))
                    {
                        // CommonSwitchRecord receives the as-found result here, so record-level
                        // fields taken from a result come from as-found even when as-left also
                        // exists.
                        recordReslut = CommonSwitchRecord(recordReslut, di, foundTestResultInfo);
                        SwitchCalibrationPointInfo ci = new SwitchCalibrationPointInfo();
                        ci.Unit = di.InputInfo.Unit.Name;
                        var setPoint = floatToDouble(di.SetPoint);
                        ci.SetPoint = setPoint;
                        if (recordReslut.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                        {
                            ci.DeadBandMin = (double)(di.DeadbandMin);
                            ci.DeadBandMax = (double)(di.DeadbandMax);
                        }

                        PressureSwitchCalibrationProfile psp = new PressureSwitchCalibrationProfile();
                        psp.Range = (recordReslut.UUTInfo as PressureSwitchInfo).Range;
                        psp.SetPointNumber = 1;
                        psp.NegativeSetPointNumber = 0;
                        // The cycle count comes from the as-found Repeats. When both sides exist,
                        // the check above ensures as-left has the same Repeats.
                        psp.Cycles = foundTestResultInfo.Repeats;
                        psp.Points.Add(ci);
                        if (recordReslut.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            recordReslut.AsFoundData = new PressureSwitch_TestData(recordReslut.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            recordReslut.AsLeftData = new PressureSwitch_TestData(recordReslut.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        }
                        else
                        {

                            recordReslut.AsFoundData = new ISO17025_PressureSwitch_TestData(recordReslut.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            recordReslut.AsLeftData = new ISO17025_PressureSwitch_TestData(recordReslut.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        }
                        for (int i = 0; i < foundTestResultInfo.Repeats; i++)
                        {
                            // For JJG, every cycle gets an as-found entry and
                            // an as-left entry. The as-left readings are filled only when an
                            // as-left result exists.
                            if (recordReslut.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                // Each cycle's as-found entry gets that cycle's as-found readings,
                                // mapped by isSwitchH, which here is the as-found direction flag.
                                PressureSwitchSetPointData switchDataFr = new PressureSwitchSetPointData(recordReslut.AsFoundData, ci);
                                switchDataFr.CycleIndex = i + 1;
                                switchDataFr.SequenceNumber = 1;
                                double setPintExactValue = double.NaN;
                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                    ci.SetPoint = setPintExactValue;
                                else
                                    ci.SetPoint = double.NaN;
                                switchDataFr.CalibrationPoint = ci;
                                if (!isSwitchH)
                                {
                                    ci.Type = PressureSwitchSetPointControlType.High;
                                    switchDataFr.HighSwitchingValue = foundTestResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    switchDataFr.LowSwitchingValue = foundTestResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                else
                                {
                                    ci.Type = PressureSwitchSetPointControlType.Low;
                                    switchDataFr.LowSwitchingValue = foundTestResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    switchDataFr.HighSwitchingValue = foundTestResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                (recordReslut.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(switchDataFr);

                                // The as-left entry is created for every cycle even without an
                                // as-left result, so both sides end up with as many entries as
                                // as-found Repeats.
                                PressureSwitchSetPointData switchDataLe = new PressureSwitchSetPointData(recordReslut.AsLeftData, ci);
                                switchDataLe.CycleIndex = i + 1;
                                switchDataLe.SequenceNumber = 1;
                                setPintExactValue = double.NaN;
                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                    ci.SetPoint = setPintExactValue;
                                else
                                    ci.SetPoint = double.NaN;
                                switchDataLe.CalibrationPoint = ci;
                                // The as-left readings are mapped with the as-found direction
                                // flag, not isLeftSwitchH. Without an as-left result, this entry
                                // holds only cycle, sequence and point, and ci.Type keeps the
                                // value just set for as-found.
                                if (isLeftHaveResult)
                                {
                                    if (!isSwitchH)
                                    {
                                        ci.Type = PressureSwitchSetPointControlType.High;
                                        switchDataLe.HighSwitchingValue = leftTestResultInfo.ProcessDatas[i].InputUpDatas[0];
                                        switchDataLe.LowSwitchingValue = leftTestResultInfo.ProcessDatas[i].InputDownDatas[0];
                                    }
                                    else
                                    {
                                        ci.Type = PressureSwitchSetPointControlType.Low;
                                        switchDataLe.LowSwitchingValue = leftTestResultInfo.ProcessDatas[i].InputUpDatas[0];
                                        switchDataLe.HighSwitchingValue = leftTestResultInfo.ProcessDatas[i].InputDownDatas[0];
                                    }
                                }
                                (recordReslut.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(switchDataLe);
                            }
                            else
                            {
                                // For ISO 17025, set and reset
                                // readings are stored directly, and the "H" flag is not consulted.
                                ISO17025_PressureSwitchSetPointData switchDataFr = new ISO17025_PressureSwitchSetPointData(recordReslut.AsFoundData, ci);
                                switchDataFr.CycleIndex = i + 1;
                                switchDataFr.SequenceNumber = 1;
                                double setPintExactValue = double.NaN;
                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                    ci.SetPoint = setPintExactValue;
                                else
                                    ci.SetPoint = double.NaN;
                                switchDataFr.CalibrationPoint = ci;
                                switchDataFr.SetValue = foundTestResultInfo.ProcessDatas[i].InputUpDatas[0];
                                switchDataFr.ResetValue = foundTestResultInfo.ProcessDatas[i].InputDownDatas[0];
                                (recordReslut.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(switchDataFr);

                                // The ISO as-left entry is built for each cycle regardless of
                                // whether as-left exists.
                                ISO17025_PressureSwitchSetPointData switchDataLe = new ISO17025_PressureSwitchSetPointData(recordReslut.AsLeftData, ci);
                                switchDataLe.CycleIndex = i + 1;
                                switchDataLe.SequenceNumber = 1;
                                setPintExactValue = double.NaN;
                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                    ci.SetPoint = setPintExactValue;
                                else
                                    ci.SetPoint = double.NaN;
                                switchDataLe.CalibrationPoint = ci;
                                // Without an as-left result, the ISO as-left entry is added with
                                // no set or reset values, keeping one entry per cycle on both
                                // sides.
                                if (isLeftHaveResult)
                                {
                                    switchDataLe.SetValue = leftTestResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    switchDataLe.ResetValue = leftTestResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                (recordReslut.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(switchDataLe);

                            }

                        }
                        // Both sides are always calculated in this mode, and the as-left result
                        // becomes the final calibration result when an as-left result exists.
                        recordReslut.AsFoundData.UUTInfo = recordReslut.UUTInfo;
                        recordReslut.AsFoundData.Calculate();
                        recordReslut.CalibrationInfo.CalibrationResult = recordReslut.AsFoundData.TestResult;
                        recordReslut.AsLeftData.UUTInfo = recordReslut.UUTInfo;
                        recordReslut.AsLeftData.Calculate();
                        if (isLeftHaveResult)
                            recordReslut.CalibrationInfo.CalibrationResult = recordReslut.AsLeftData.TestResult;

                        // The saved record's number is appended in the same form as in mode false,
                        // and the pair counts as one imported task.
                        CalibrationDataBAO.SaveForDataCenter(recordReslut);
                        recordNos = recordNos + string.Format("[{0}]  ", recordReslut.CalibrationInfo.RecordNo);

                        ImportTaskCount++;
                    }
                    else
                    {
                        // Only an as-left result exists here, so it supplies the record fields,
                        // the profile cycle count and every reading. The as-found entries are
                        // added without readings.
                        recordReslut = CommonSwitchRecord(recordReslut, di, leftTestResultInfo);
                        SwitchCalibrationPointInfo ci = new SwitchCalibrationPointInfo();
                        ci.Unit = di.InputInfo.Unit.Name;
                        var setPoint = floatToDouble(di.SetPoint);
                        ci.SetPoint = setPoint;
                        if (recordReslut.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                        {
                            ci.DeadBandMin = (double)(di.DeadbandMin);
                            ci.DeadBandMax = (double)(di.DeadbandMax);
                        }

                        PressureSwitchCalibrationProfile psp = new PressureSwitchCalibrationProfile();
                        psp.Range = (recordReslut.UUTInfo as PressureSwitchInfo).Range;
                        psp.SetPointNumber = 1;
                        psp.NegativeSetPointNumber = 0;
                        // The cycle count comes from the as-left Repeats, because there is no
                        // as-found result to take it from.
                        psp.Cycles = leftTestResultInfo.Repeats;
                        psp.Points.Add(ci);
                        if (recordReslut.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            recordReslut.AsFoundData = new PressureSwitch_TestData(recordReslut.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            recordReslut.AsLeftData = new PressureSwitch_TestData(recordReslut.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        }
                        else
                        {

                            recordReslut.AsFoundData = new ISO17025_PressureSwitch_TestData(recordReslut.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                            recordReslut.AsLeftData = new ISO17025_PressureSwitch_TestData(recordReslut.UUTInfo as PressureSwitchInfo, psp, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                        }
                        // Each cycle reads leftTestResultInfo.ProcessDatas[i], so the as-left
                        // result needs at least Repeats process entries, each with non-empty input
                        // arrays.
                        for (int i = 0; i < leftTestResultInfo.Repeats; i++)
                        {
                            // Under JJG, the "H" flag taken from the as-left
                            // result decides how the up and down readings map to high and low.
                            if (recordReslut.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                            {
                                // The as-left entry is added first with the readings, mapped by
                                // the flag taken from the as-left result.
                                PressureSwitchSetPointData switchDataLe = new PressureSwitchSetPointData(recordReslut.AsLeftData, ci);
                                switchDataLe.CycleIndex = i + 1;
                                switchDataLe.SequenceNumber = 1;
                                double setPintExactValue = double.NaN;
                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                    ci.SetPoint = setPintExactValue;
                                else
                                    ci.SetPoint = double.NaN;
                                switchDataLe.CalibrationPoint = ci;
                                if (!isSwitchH)
                                {
                                    ci.Type = PressureSwitchSetPointControlType.High;
                                    switchDataLe.HighSwitchingValue = leftTestResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    switchDataLe.LowSwitchingValue = leftTestResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                else
                                {
                                    ci.Type = PressureSwitchSetPointControlType.Low;
                                    switchDataLe.LowSwitchingValue = leftTestResultInfo.ProcessDatas[i].InputUpDatas[0];
                                    switchDataLe.HighSwitchingValue = leftTestResultInfo.ProcessDatas[i].InputDownDatas[0];
                                }
                                (recordReslut.AsLeftData as PressureSwitch_TestData).SourcePressureData.Add(switchDataLe);
                                // The matching as-found entry for the cycle shares ci and gets no
                                // switching values.
                                PressureSwitchSetPointData switchDataFr = new PressureSwitchSetPointData(recordReslut.AsFoundData, ci);
                                switchDataFr.CycleIndex = i + 1;
                                switchDataFr.SequenceNumber = 1;
                                setPintExactValue = double.NaN;
                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                    ci.SetPoint = setPintExactValue;
                                else
                                    ci.SetPoint = double.NaN;
                                switchDataFr.CalibrationPoint = ci;
                                (recordReslut.AsFoundData as PressureSwitch_TestData).SourcePressureData.Add(switchDataFr);
                            }
                            else
                            {
                                // Under ISO 17025 the as-left set and reset values come straight
                                // from the up and down readings, and the as-found entry that
                                // follows stays empty.
                                ISO17025_PressureSwitchSetPointData switchDataLe = new ISO17025_PressureSwitchSetPointData(recordReslut.AsLeftData, ci);
                                switchDataLe.CycleIndex = i + 1;
                                switchDataLe.SequenceNumber = 1;
                                double setPintExactValue = double.NaN;
                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                    ci.SetPoint = setPintExactValue;
                                else
                                    ci.SetPoint = double.NaN;
                                switchDataLe.CalibrationPoint = ci;
                                switchDataLe.SetValue = leftTestResultInfo.ProcessDatas[i].InputUpDatas[0];
                                switchDataLe.ResetValue = leftTestResultInfo.ProcessDatas[i].InputDownDatas[0];
                                (recordReslut.AsLeftData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(switchDataLe);
                                ISO17025_PressureSwitchSetPointData switchDataFr = new ISO17025_PressureSwitchSetPointData(recordReslut.AsFoundData, ci);
                                switchDataFr.CycleIndex = i + 1;
                                switchDataFr.SequenceNumber = 1;
                                setPintExactValue = double.NaN;
                                if (double.TryParse(di.SetPoint.ToString(), out setPintExactValue))
                                    ci.SetPoint = setPintExactValue;
                                else
                                    ci.SetPoint = double.NaN;
                                switchDataFr.CalibrationPoint = ci;
                                (recordReslut.AsFoundData as ISO17025_PressureSwitch_TestData).SourcePressureData.Add(switchDataFr);

                            }

                        }
                        // Both sides are calculated, even though as-found holds no readings in
                        // this branch.
                        recordReslut.AsFoundData.UUTInfo = recordReslut.UUTInfo;
                        recordReslut.AsFoundData.Calculate();
                        recordReslut.CalibrationInfo.CalibrationResult = recordReslut.AsFoundData.TestResult;
                        recordReslut.AsLeftData.UUTInfo = recordReslut.UUTInfo;
                        recordReslut.AsLeftData.Calculate();
                        // The as-left TestResult replaces the as-found one unconditionally here,
                        // because as-left is the only side with readings.
                        recordReslut.CalibrationInfo.CalibrationResult = recordReslut.AsLeftData.TestResult;
                        CalibrationDataBAO.SaveForDataCenter(recordReslut);
                        // The number is appended to recordNos and the count is raised only after
                        // the save call returns.
                        recordNos = recordNos + string.Format("[{0}]  ", recordReslut.CalibrationInfo.RecordNo);

                        ImportTaskCount++;
                    }

                }

            }
            catch (Exception ex)
            {
                {
                    // This handler catches any exception from the try block, such as a null di, an
                    // index past the end of ProcessDatas or a reading array, or a failure while
                    // saving. It does not undo records already saved.
                    string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                    // The message combines the task's device name with a localized failure text,
                    // both looked up by key through LanguageHelper.
                    string message = string.Format("{0} {1}", taskSelect.TaskInstrument.DeviceName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                    // The message box is shown through DispatcherInvoke instead of being called
                    // directly.
                    DispatcherInvoke(() =>
                    {
                        ACalMessageBox.ShowInfo(info, message);
                    });
                    
                }
                // The exception is logged after the message is requested and is not rethrown. The
                // caller keeps whatever recordNos and ImportTaskCount held when the failure
                // happened.
                Cal2Logger.Instance.Exception(ex);

            }

        }
    }
}
