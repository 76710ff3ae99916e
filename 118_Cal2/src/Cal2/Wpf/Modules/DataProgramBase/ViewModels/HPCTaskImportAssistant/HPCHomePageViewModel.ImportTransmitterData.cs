/*
 * Imports the stored results of one task read from a handheld pressure calibrator, turning them
 * into pressure-transmitter calibration records that are then saved. The method fetches the task's
 * instrument and each chosen result from HPCdeviceInstance. It decides between a symmetric up/down
 * layout and a one-way layout from the shape of the first cycle's series, then builds set points
 * per repeat for the as-found and as-left sides. Each side is calculated, the record is saved, and
 * its number goes into the caller's string. The method shares ImportTaskCount with the rest of the
 * class and relies on readTask running once per task, guarded by the task's IsHaveReadTask flag.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.UserPlugin;
using Selbera.Comm;
using Selbera.Comm.Core;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Devices.HPCTask;
using System.Data;
using System.Text;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// Embed Tool:HPC Task Import Assistant
    /// Task选择模块ViewModel
    /// </summary>
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Turns the selected results of one handheld-calibrator task into saved calibration
        /// records. Each saved record appends "[RecordNo]  " to recordNos and increments
        /// ImportTaskCount. When mode is false, every selected entry of ResultList becomes its own
        /// record. When mode is true, the first selected as-found result and the first selected
        /// as-left result are merged into one record. Any exception ends the whole import for this
        /// task with a message box and a log entry. Records saved before the exception stay saved,
        /// and their numbers stay in recordNos.
        /// </summary>
        private void ImportTransmitterData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // The single try covers the instrument lookup, every device result query and every
            // save. Since recordNos is passed by ref, a caller that imports several tasks can pass
            // the same string each time, and the record numbers from all tasks build up in one
            // place. A failed task still leaves behind the numbers it had already added.
            try
            {
                // The instrument is looked up once per task by the task's InstrumentID. The same
                // instrument object then serves every result imported from this task, whether one
                // record or several come out of it.
                DIInstrumentPressure pressureTransmitter = null;
                // The call blocks on Result until the device query completes. The "as" cast yields
                // null for an instrument that is not a pressure instrument.
                pressureTransmitter = HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.InstrumentID).Result as DIInstrumentPressure;
                // pressureRange is dereferenced for the unit name at every set point. If the
                // instrument is not a DIInstrumentPressureTransmitter, the import fails through
                // the catch block instead of producing a record.
                DIInstrumentPressureTransmitter pressureRange = pressureTransmitter as DIInstrumentPressureTransmitter;

                // resultInfoFound and resultInfoLeft are assigned only inside the selection loops
                // of the paired import, and those loops may not assign them at all. C# definite
                // assignment therefore needs an initial value here before the later reads, which
                // happen only under the hasFound or hasLeft checks.
                DITestResultInfo resultInfoFound = new DITestResultInfo();
                DITestResultInfo resultInfoLeft = new DITestResultInfo();
                DITestResultInfo resultInfo = new DITestResultInfo();

                // The task's results are read once and then cached. IsHaveReadTask skips the read
                // on later imports of the same task.
                if (!taskSelect.IsHaveReadTask)
                {
                    // This call comes before either branch walks ResultList, FoundResultList or
                    // LeftResultList. Whatever the read puts in the task is therefore in place for
                    // both import modes, and the per-result queries below fetch the full data by
                    // id.
                    readTask(taskSelect);
                }
                // True means the reading has no usable downscale series. Set points are then built
                // from the upscale readings only. In ISO17025 records the profile is also switched
                // to OneWay.
                bool divisionMethod2 = false; //traceablity of one-way
                
                // mode false handles ResultList, one record per selected result. mode true handles
                // FoundResultList and LeftResultList, which are paired into a single record.
                if (!mode)
                {
                    // With an empty ResultList no record is built, no message is shown and
                    // ImportTaskCount stays unchanged. Control simply falls through to the end of
                    // the try block with recordNos as it came in.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        // Records are built, saved and numbered in ResultList order, so the
                        // numbers appended to recordNos follow that same order. Each pass is
                        // independent except for the shared recordNos string and ImportTaskCount.
                        foreach (TaskResultInfo resultInfotmp in taskSelect.ResultList)
                        {
                            // The fresh instance is replaced by the device result further down for
                            // a selected entry. An unselected entry never reads resultInfo, so the
                            // value from an earlier pass cannot leak into it.
                            resultInfo = new DITestResultInfo();
                            // The flag is reset for every result, so one result's series shape
                            // never affects the next.
                            divisionMethod2 = false;
                            // A fresh record is created on every pass, before the IsSelected
                            // check. Only selected results are filled and saved.
                            CalibrationRecord calibrationRecord = InliCommonRecord(lab);

                            // An unselected result is skipped entirely. It causes no device query,
                            // no save, no entry in recordNos and no change to ImportTaskCount,
                            // although the record created just above is still built for it.
                            if (resultInfotmp.IsSelected)
                            {
                                // The full result is fetched by its id, again blocking on Result.
                                // CalPoints, Repeats, ResultType and the per-cycle ProcessDatas
                                // all come from this object, and every set point below is derived
                                // from it.
                                resultInfo = HPCdeviceInstance.GetTaskAResult(resultInfotmp.TaskResultInstance.Id).Result;

                                #region DivisionMethod2

                                // Only ProcessDatas[0] is inspected, and it must exist. Both input
                                // series must be present and equally long for the symmetric
                                // up/down layout. Otherwise the downscale points mirror the
                                // upscale values. For example, InputUpDatas of length 5 with
                                // InputDownDatas null gives divisionMethod2 = true.
                                if (resultInfo.ProcessDatas[0].InputUpDatas != null && resultInfo.ProcessDatas[0].InputDownDatas != null && resultInfo.ProcessDatas[0].InputDownDatas.Length == resultInfo.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    // Non-null, equally long input series give the symmetric
                                    // layout with measured downscale values. Only the input series
                                    // are tested, yet this flag also leads to OutputDownDatas
                                    // being read below. That series must therefore exist and hold
                                    // at least CalPoints.Length entries in every cycle.
                                    divisionMethod2 = false;
                                }
                                else
                                {
                                    // This covers both a missing series and a length mismatch. For
                                    // example, 5 upscale and 4 downscale inputs also give true,
                                    // and the measured downscale values are then ignored in favour
                                    // of mirrored upscale values.
                                    divisionMethod2 = true;
                                }

                                #endregion

                                // Fills the record's instrument, UUT and configuration data from
                                // this result. The StandardType tested below comes from this step,
                                // so it must run before that test.
                                calibrationRecord = CommonTransmitterRecord(calibrationRecord, pressureRange, resultInfo);

                                // setPointForward collects one cycle's upscale points and
                                // setPointBack the matching downscale points. Both are recreated
                                // at the start of every cycle below, so points from one cycle
                                // never carry into the next cycle's layout.
                                ObservableCollection<PressureTransmitterSetPointData> setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                                ObservableCollection<PressureTransmitterSetPointData> setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                                #region OneWay

                                // Both as-found and as-left data are built in calibration mode or
                                // for ISO17025 records. The result's own type decides which side
                                // receives the measured values, and the other side gets the same
                                // set points with no readings. Any other case builds as-found data
                                // only.
                                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    #region ISO17025

                                    // An as-left result carries measured values into AsLeftData.
                                    // AsFoundData then receives the same set points without
                                    // readings.
                                    if (resultInfo.ResultType == TaskResultTypes.AsLeft)
                                    {
                                        // ProcessDatas is indexed by cycle, so it must hold at
                                        // least Repeats entries. Each cycle becomes one group of
                                        // set points with CycleIndex j + 1.
                                        for (int j = 0; j < resultInfo.Repeats; j++)
                                        {
                                            setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                                            setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                                            // processData holds the readings of cycle j. Its four
                                            // series, input and output in both directions, are all
                                            // indexed by the calibration point index i used in the
                                            // inner loop.
                                            DITestProcessData processData = resultInfo.ProcessDatas[j];
                                            // One upscale point s and one downscale point ss are
                                            // made per calibration point, and both share the same
                                            // RealPoint instance.
                                            for (int i = 0; i < resultInfo.CalPoints.Length; i++)
                                            {
                                                // A new CalibrationPointInfo is made per point and
                                                // per cycle. With 5 points and 3 repeats, for
                                                // instance, 15 instances are made for the as-left
                                                // side alone, and points in different cycles never
                                                // share one even when the set point is the same.
                                                CalibrationPointInfo RealPoint = new CalibrationPointInfo();
                                                // RealPoint numbers the calibration points 1..n.
                                                // This differs from the set-point entries below,
                                                // whose SequenceNumber runs up to 2n because upscale
                                                // and downscale are numbered in one sequence.
                                                RealPoint.SequenceNumber = i + 1;
                                                RealPoint.Unit = pressureRange.InputInfo.Unit.Name;

                                                // Device set points are floats and are widened to
                                                // double. The stored value therefore carries the
                                                // float's binary rounding, not a decimal-exact
                                                // value.
                                                double realSetPoint = floatToDouble(resultInfo.CalPoints[i]);
                                                RealPoint.SetPoint = realSetPoint;

                                                // The two branches differ only in where the
                                                // downscale values come from. This branch uses the
                                                // measured InputDownDatas and OutputDownDatas of the
                                                // cycle, while the else branch copies the upscale
                                                // values into the downscale point.
                                                if (!divisionMethod2)
                                                {
                                                    // Both points are constructed with AsLeftData and
                                                    // the shared RealPoint. The CalibrationPoint
                                                    // assignments a few statements down set that same
                                                    // instance again, so either step alone would leave
                                                    // the same reference.
                                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                                    s.SequenceNumber = i + 1;
                                                    // Downscale points are numbered after the upscale
                                                    // run in reverse. With 5 points, upscale gets 1..5
                                                    // and downscale i = 0..4 gets 10..6. Added back to
                                                    // front, the stored order reads 1..5 then 6..10,
                                                    // with the top point measured twice as 5 and 6.
                                                    ss.SequenceNumber = resultInfo.CalPoints.Length * 2 - i;
                                                    // CycleIndex is 1-based. Cycle j = 0 gives 1, so
                                                    // with Repeats of 3 the set points carry CycleIndex
                                                    // 1, 2 and 3, and upscale and downscale points of
                                                    // one cycle share that index.
                                                    s.CycleIndex = j + 1;
                                                    ss.CycleIndex = j + 1;
                                                    s.CalibrationPoint = RealPoint;
                                                    ss.CalibrationPoint = RealPoint;
                                                    // The up/down series are indexed by point, so each
                                                    // must be at least CalPoints.Length long.
                                                    s.RefValue = (double)processData.InputUpDatas[i];
                                                    // The downscale input series is read with the same
                                                    // index i as the upscale series. The reverse order
                                                    // of the downscale run comes only from
                                                    // SequenceNumber and from inserting setPointBack
                                                    // back to front.
                                                    ss.RefValue = (double)processData.InputDownDatas[i];
                                                    // The reference value comes from the input series
                                                    // and the UUT value from the output series of the
                                                    // same cycle and point. Both are widened to double
                                                    // before being stored on the set point.
                                                    s.UUTValue = (double)processData.OutputUpDatas[i];
                                                    ss.UUTValue = (double)processData.OutputDownDatas[i];
                                                    // The reference EMF is filled only for an electric
                                                    // output signal. Other signal types leave RefEMF and
                                                    // RefEMFString untouched.
                                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        // RefEMF is derived from RefValue through the UUT
                                                        // info's PressureToEMF, so RefValue must be set
                                                        // first, as it is above. The cast to
                                                        // PressureTransmitterInfo assumes
                                                        // CommonTransmitterRecord left UUTInfo of that type,
                                                        // and any other type throws into the catch.
                                                        s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                                        // The text form is rounded to the test data's
                                                        // reference decimal digits, which is read through
                                                        // the set point's own TestData.
                                                        s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                                        ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                                        ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                                    }
                                                    // Both lists grow in step, one entry each per point.
                                                    // Index k in setPointForward and in setPointBack
                                                    // therefore always refers to the same calibration
                                                    // point of this cycle.
                                                    setPointForward.Add(s);
                                                    setPointBack.Add(ss);
                                                }
                                                else
                                                {
                                                    // This branch runs when the first cycle had no
                                                    // matching downscale series. The downscale point
                                                    // still gets the reverse sequence number, so if a
                                                    // symmetric layout is chosen later, the numbering
                                                    // still covers 1..2n.
                                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                                    s.SequenceNumber = i + 1;
                                                    ss.SequenceNumber = resultInfo.CalPoints.Length * 2 - i;
                                                    s.CycleIndex = j + 1;
                                                    ss.CycleIndex = j + 1;
                                                    s.CalibrationPoint = RealPoint;
                                                    ss.CalibrationPoint = RealPoint;
                                                    s.RefValue = (double)processData.InputUpDatas[i];
                                                    // Without a downscale series, the downscale point
                                                    // copies the upscale reading. The symmetric layout
                                                    // below therefore still gets a complete pair of
                                                    // values.
                                                    ss.RefValue = s.RefValue;
                                                    // Only OutputUpDatas is read in this branch. A
                                                    // missing or short OutputDownDatas therefore does no
                                                    // harm here, while OutputUpDatas must still hold at
                                                    // least CalPoints.Length values.
                                                    s.UUTValue = (double)processData.OutputUpDatas[i];
                                                    ss.UUTValue = s.UUTValue;

                                                    // Because ss.RefValue equals s.RefValue in this
                                                    // branch, both EMF values come out the same. This
                                                    // gives identical up and down entries for every
                                                    // point when the layout ends up symmetric.
                                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                                        s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                                        ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                                        ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                                    }

                                                    // The downscale point is added even though a one-way
                                                    // layout may follow. The choice between storing
                                                    // setPointBack or dropping it is made after the
                                                    // point loop.
                                                    setPointForward.Add(s);
                                                    setPointBack.Add(ss);
                                                }
                                            }
                                            // OneWay needs both a missing or uneven downscale
                                            // series and an ISO17025 standard. In calibration mode
                                            // with another standard, the mirrored downscale points
                                            // are still stored symmetrically.
                                            if (divisionMethod2 && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                // Both sides get the same division method so the
                                                // as-found and as-left layouts match. The value is
                                                // reassigned on every cycle, always to the same
                                                // result.
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                // AsFoundData gets OneWay here even though its
                                                // points are built only by the loop after this one.
                                                // Its profile therefore already matches when those
                                                // unmeasured points are added.
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                // One-way stores only the upscale points, giving
                                                // CalPoints.Length entries per cycle.
                                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointForward[s2]);
                                                }
                                            }
                                            else
                                            {
                                                // Symmetric is chosen when the series are complete.
                                                // It is also chosen when they are incomplete but the
                                                // standard is not ISO17025, which happens only
                                                // because calibration mode let the record into this
                                                // block.
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                // All upscale points of the cycle are stored first,
                                                // in ascending point order. With 5 points that puts
                                                // SequenceNumber 1..5 into SourcePressureData for
                                                // this cycle.
                                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointForward[s2]);
                                                }
                                                // Walks setPointBack backwards so the stored
                                                // sequence runs up then down, as in 1..5 then 6..10.
                                                // Storing it forwards would break the ascending
                                                // SequenceNumber order.
                                                for (int s1 = setPointBack.Count - 1; s1 > -1; s1--)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointBack[s1]);
                                                }
                                            }
                                        }

                                        // Builds the unmeasured as-found side. It has the same set
                                        // points, cycle count and layout as the as-left side, but
                                        // no reference or UUT values.
                                        for (int j = 0; j < resultInfo.Repeats; j++)
                                        {
                                            // The unmeasured side starts each cycle with fresh
                                            // lists, like the measured side. This keeps the
                                            // per-cycle grouping and CycleIndex values of both
                                            // sides aligned.
                                            setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                                            setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                                            // The point loop uses the same CalPoints as the
                                            // measured side. Both sides therefore get the same set
                                            // point values and the same count per cycle, for
                                            // example 10 entries per cycle with 5 points in the
                                            // symmetric layout.
                                            for (int i = 0; i < resultInfo.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo RealPoint = new CalibrationPointInfo();
                                                RealPoint.SequenceNumber = i + 1;
                                                RealPoint.Unit = pressureRange.InputInfo.Unit.Name;

                                                double realSetPoint = floatToDouble(resultInfo.CalPoints[i]);
                                                RealPoint.SetPoint = realSetPoint;

                                                // Both branches here build identical points without
                                                // readings. The flag matters only for the layout
                                                // chosen after the loop, where it decides whether
                                                // setPointBack is stored.
                                                if (!divisionMethod2)
                                                {
                                                    // No RefValue, UUTValue or RefEMF is assigned on
                                                    // this side. The points keep whatever values the
                                                    // set-point type starts with, and Calculate later
                                                    // works on that side as it stands.
                                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                    s.SequenceNumber = i + 1;
                                                    // The downscale numbering matches the measured side.
                                                    // With 5 points, i = 0 gives 10 and i = 4 gives 6.
                                                    ss.SequenceNumber = resultInfo.CalPoints.Length * 2 - i;
                                                    s.CycleIndex = j + 1;
                                                    ss.CycleIndex = j + 1;
                                                    s.CalibrationPoint = RealPoint;
                                                    ss.CalibrationPoint = RealPoint;
                                                    setPointForward.Add(s);
                                                    setPointBack.Add(ss);
                                                }
                                                else
                                                {
                                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                    s.SequenceNumber = i + 1;
                                                    ss.SequenceNumber = resultInfo.CalPoints.Length * 2 - i;
                                                    s.CycleIndex = j + 1;
                                                    ss.CycleIndex = j + 1;
                                                    s.CalibrationPoint = RealPoint;
                                                    ss.CalibrationPoint = RealPoint;
                                                    setPointForward.Add(s);
                                                    setPointBack.Add(ss);
                                                }
                                            }
                                            // This repeats the condition used on the measured
                                            // side, so both sides hold the same number of entries
                                            // per cycle.
                                            if (divisionMethod2 && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointForward[s2]);
                                                }
                                            }
                                            else
                                            {
                                                // Upscale entries first, then downscale in reverse.
                                                // The stored order of this side therefore matches
                                                // the measured as-left side entry by entry.
                                                for (int s1 = 0; s1 < setPointForward.Count; s1++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointForward[s1]);
                                                }
                                                for (int s4 = setPointBack.Count - 1; s4 > -1; s4--)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointBack[s4]);
                                                }
                                            }
                                        }
                                    }
                                    // This is the mirror case of the block above. An as-found
                                    // result fills AsFoundData with readings, and AsLeftData gets
                                    // empty set points. If the result type is neither AsFound nor
                                    // AsLeft, both sides stay without set points.
                                    if (resultInfo.ResultType == TaskResultTypes.AsFound)
                                    {
                                        // The repeat count comes from the as-found result itself.
                                        // ProcessDatas must again hold at least Repeats entries,
                                        // or reading index j throws into the catch.
                                        for (int j = 0; j < resultInfo.Repeats; j++)
                                        {
                                            setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                                            setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                                            // Cycle j of the as-found result supplies all measured
                                            // values for this group of set points. Only the first
                                            // cycle decided divisionMethod2, so later cycles are
                                            // read with the same shape rule.
                                            DITestProcessData processData = resultInfo.ProcessDatas[j];
                                            for (int i = 0; i < resultInfo.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo RealPoint = new CalibrationPointInfo();
                                                RealPoint.SequenceNumber = i + 1;
                                                RealPoint.Unit = pressureRange.InputInfo.Unit.Name;

                                                double realSetPoint = floatToDouble(resultInfo.CalPoints[i]);
                                                RealPoint.SetPoint = realSetPoint;

                                                // As in the as-left branch, a true flag skips the
                                                // downscale series and mirrors the upscale values
                                                // into the downscale point.
                                                if (!divisionMethod2)
                                                {
                                                    // These points belong to AsFoundData, the measured
                                                    // side for an as-found result. Their readings are
                                                    // stored here, and AsLeftData gets matching points
                                                    // without values in the loop after this one.
                                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                    s.SequenceNumber = i + 1;
                                                    ss.SequenceNumber = resultInfo.CalPoints.Length * 2 - i;
                                                    s.CycleIndex = j + 1;
                                                    ss.CycleIndex = j + 1;
                                                    s.CalibrationPoint = RealPoint;
                                                    ss.CalibrationPoint = RealPoint;
                                                    // The as-found values are read from processData
                                                    // exactly as the as-left values are in the mirror
                                                    // branch above. Input gives the reference, output
                                                    // the UUT value.
                                                    s.RefValue = (double)processData.InputUpDatas[i];
                                                    ss.RefValue = (double)processData.InputDownDatas[i];
                                                    s.UUTValue = (double)processData.OutputUpDatas[i];
                                                    ss.UUTValue = (double)processData.OutputDownDatas[i];

                                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                                        s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                                        ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                                        ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                                    }

                                                    // Both lists receive one entry per point, keeping
                                                    // the indexes aligned for the reverse insertion
                                                    // after the loop.
                                                    setPointForward.Add(s);
                                                    setPointBack.Add(ss);
                                                }
                                                else
                                                {
                                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                    s.SequenceNumber = i + 1;
                                                    ss.SequenceNumber = resultInfo.CalPoints.Length * 2 - i;
                                                    s.CycleIndex = j + 1;
                                                    ss.CycleIndex = j + 1;
                                                    s.CalibrationPoint = RealPoint;
                                                    ss.CalibrationPoint = RealPoint;
                                                    s.RefValue = (double)processData.InputUpDatas[i];
                                                    ss.RefValue = s.RefValue;
                                                    s.UUTValue = (double)processData.OutputUpDatas[i];
                                                    ss.UUTValue = s.UUTValue;

                                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                                        s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                                        ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                                        ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                                    }

                                                    setPointForward.Add(s);
                                                    setPointBack.Add(ss);
                                                }
                                            }
                                            // The measured as-found side decides the division
                                            // method, as the as-left branch does above.
                                            if (divisionMethod2 && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                // OneWay is written to both profiles on every cycle,
                                                // so the final value does not depend on which cycle
                                                // runs last.
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointForward[s2]);
                                                }
                                            }
                                            else
                                            {
                                                // With complete series, or outside ISO17025, both
                                                // sides are marked Symmetric and setPointBack is
                                                // stored after setPointForward.
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointForward[s2]);
                                                }
                                                // The downscale list is walked from its last index
                                                // to 0. With 5 points that stores SequenceNumber
                                                // 6..10 after 1..5 for this cycle.
                                                for (int s1 = setPointBack.Count - 1; s1 > -1; s1--)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointBack[s1]);
                                                }
                                            }
                                        }

                                        // The unmeasured as-left side is built with the same
                                        // structure as the as-found side.
                                        for (int j = 0; j < resultInfo.Repeats; j++)
                                        {
                                            // This builds an unmeasured AsLeftData for an as-found
                                            // result. It has the same cycles and points as the
                                            // measured side, so the two sides line up.
                                            setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                                            setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                                            for (int i = 0; i < resultInfo.CalPoints.Length; i++)
                                            {
                                                CalibrationPointInfo RealPoint = new CalibrationPointInfo();
                                                RealPoint.SequenceNumber = i + 1;
                                                RealPoint.Unit = pressureRange.InputInfo.Unit.Name;

                                                double realSetPoint = floatToDouble(resultInfo.CalPoints[i]);
                                                RealPoint.SetPoint = realSetPoint;

                                                // The flag has no effect on the points built here.
                                                // It only selects the layout after the loop, which
                                                // repeats the measured side's condition.
                                                if (!divisionMethod2)
                                                {
                                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                                    s.SequenceNumber = i + 1;
                                                    ss.SequenceNumber = resultInfo.CalPoints.Length * 2 - i;
                                                    s.CycleIndex = j + 1;
                                                    ss.CycleIndex = j + 1;
                                                    s.CalibrationPoint = RealPoint;
                                                    ss.CalibrationPoint = RealPoint;
                                                    setPointForward.Add(s);
                                                    setPointBack.Add(ss);
                                                }
                                                else
                                                {
                                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                                    s.SequenceNumber = i + 1;
                                                    ss.SequenceNumber = resultInfo.CalPoints.Length * 2 - i;
                                                    s.CycleIndex = j + 1;
                                                    ss.CycleIndex = j + 1;
                                                    s.CalibrationPoint = RealPoint;
                                                    ss.CalibrationPoint = RealPoint;
                                                    setPointForward.Add(s);
                                                    setPointBack.Add(ss);
                                                }
                                            }
                                            // With the same condition as the measured side,
                                            // AsLeftData stores n entries per cycle when one-way
                                            // and 2n when symmetric.
                                            if (divisionMethod2 && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointForward[s2]);
                                                }
                                            }
                                            else
                                            {
                                                for (int s1 = 0; s1 < setPointForward.Count; s1++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointForward[s1]);
                                                }
                                                for (int s4 = setPointBack.Count - 1; s4 > -1; s4--)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointBack[s4]);
                                                }
                                            }
                                        }

                                    }

                                    // Whenever both sides exist, AsLeftData is calculated last.
                                    // Its TestResult is the one left in CalibrationResult.
                                    if (calibrationRecord.AsFoundData != null)
                                    {
                                        // UUTInfo is assigned before Calculate, which may depend
                                        // on it.
                                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                        // Calculate is called only after every cycle's set points
                                        // are in SourcePressureData, so it sees the full set. Its
                                        // TestResult is copied straight after.
                                        calibrationRecord.AsFoundData.Calculate();
                                        // This value is overwritten just below whenever AsLeftData
                                        // is present. It only survives as the record's result when
                                        // AsLeftData is null.
                                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                                    }
                                    // Both null checks guard only the calculation. The set-point
                                    // loops above already dereference both sides, so a null side
                                    // would have ended the import earlier.
                                    if (calibrationRecord.AsLeftData != null)
                                    {
                                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                                        calibrationRecord.AsLeftData.Calculate();
                                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                                    }

                                    #endregion
                                }
                                else
                                {
                                    #region Only Have Found Data

                                    // Outside calibration mode and ISO17025, the record is always
                                    // symmetric and holds only as-found data. A one-way reading is
                                    // stored with mirrored downscale values and is not marked
                                    // OneWay.
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                                    // Each repeat becomes one group of set points with its own
                                    // CycleIndex. With 3 repeats and 5 points, AsFoundData ends up
                                    // with 30 entries.
                                    for (int j = 0; j < resultInfo.Repeats; j++)
                                    {
                                        setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                                        setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                                        // Here too, ProcessDatas must hold at least Repeats
                                        // entries.
                                        DITestProcessData processData = resultInfo.ProcessDatas[j];
                                        // Every set point takes its unit from the pressure
                                        // instrument's input info. All entries of a record
                                        // therefore share the instrument's unit, whatever unit the
                                        // device result itself carries.
                                        for (int i = 0; i < resultInfo.CalPoints.Length; i++)
                                        {
                                            CalibrationPointInfo RealPoint = new CalibrationPointInfo();
                                            RealPoint.SequenceNumber = i + 1;
                                            RealPoint.Unit = pressureRange.InputInfo.Unit.Name;

                                            double realSetPoint = floatToDouble(resultInfo.CalPoints[i]);
                                            RealPoint.SetPoint = realSetPoint;

                                            // The flag picks measured or mirrored downscale
                                            // values. Unlike the ISO17025 block, the layout after
                                            // this loop is symmetric either way.
                                            if (!divisionMethod2)
                                            {
                                                PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                s.SequenceNumber = i + 1;
                                                ss.SequenceNumber = resultInfo.CalPoints.Length * 2 - i;
                                                s.CycleIndex = j + 1;
                                                ss.CycleIndex = j + 1;
                                                s.CalibrationPoint = RealPoint;
                                                ss.CalibrationPoint = RealPoint;
                                                s.RefValue = (double)processData.InputUpDatas[i];
                                                ss.RefValue = (double)processData.InputDownDatas[i];
                                                s.UUTValue = (double)processData.OutputUpDatas[i];
                                                ss.UUTValue = (double)processData.OutputDownDatas[i];
                                                // EMF values are filled only for an electric output
                                                // signal, as in the other branches. With another
                                                // signal type, only RefValue and UUTValue are set on
                                                // these points.
                                                if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                {
                                                    s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                                    s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                                    ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                                    ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                                }
                                                setPointForward.Add(s);
                                                setPointBack.Add(ss);
                                            }
                                            else
                                            {
                                                PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                                s.SequenceNumber = i + 1;
                                                ss.SequenceNumber = resultInfo.CalPoints.Length * 2 - i;
                                                s.CycleIndex = j + 1;
                                                ss.CycleIndex = j + 1;
                                                s.CalibrationPoint = RealPoint;
                                                ss.CalibrationPoint = RealPoint;
                                                s.RefValue = (double)processData.InputUpDatas[i];
                                                ss.RefValue = s.RefValue;
                                                s.UUTValue = (double)processData.OutputUpDatas[i];
                                                ss.UUTValue = s.UUTValue;

                                                if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                {
                                                    s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                                    s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                                    ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                                    ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                                }
                                                setPointForward.Add(s);
                                                setPointBack.Add(ss);
                                            }
                                        }
                                        // Upscale points go in ascending order. Downscale points
                                        // follow in reverse, keeping SequenceNumber increasing.
                                        for (int s1 = 0; s1 < setPointForward.Count; s1++)
                                        {
                                            ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointForward[s1]);
                                        }
                                        // Downscale points go in from the last index to 0, so the
                                        // stored SequenceNumber keeps rising across the cycle.
                                        for (int s4 = setPointBack.Count - 1; s4 > -1; s4--)
                                        {
                                            ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointBack[s4]);
                                        }
                                    }

                                    // Only AsFoundData is calculated here, so the record's result
                                    // is the as-found result.
                                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                    // AsLeftData is not filled or calculated in this branch. The
                                    // saved record therefore carries set points and a result for
                                    // the as-found side only.
                                    calibrationRecord.AsFoundData.Calculate();
                                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;

                                    #endregion
                                }
                                #endregion
                                // The record is saved before its number is reported. If the save
                                // throws, this result's number is not appended, and neither is any
                                // result after it.
                                DataAccess.DataClass.CalibrationDataDAO.SaveForDataCenter(calibrationRecord);

                                // Each saved record adds "[RecordNo]  " to the list, ending with
                                // two spaces.
                                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

                                // ImportTaskCount counts saved records, not tasks. A task with
                                // three selected results adds 3, while a paired import adds 1.
                                ImportTaskCount++;
                            }
                        }
                    }
                }
                else
                {
                    // Only the first selected entry in each list is used. Further selections in
                    // FoundResultList or LeftResultList are ignored.
                    bool hasFound = false;
                    // hasLeft records whether any as-left result was selected. Together with
                    // hasFound it chooses which of the four cases below runs.
                    bool hasLeft = false;
                    // hasFoundIso and hasLeftIso come only from the shape of each side's first
                    // cycle. The ISO17025 standard type is tested later, when the layout is
                    // chosen.
                    bool hasFoundIso = false;
                    bool hasLeftIso = false;
                    // FoundResultList is scanned in order and the loop stops at the first selected
                    // entry, so at most one device query is made for the as-found side.
                    foreach (TaskResultInfo pTaskResultInfo in taskSelect.FoundResultList)
                    {
                        if (pTaskResultInfo.IsSelected)
                        {
                            hasFound = true;
                            // The as-found result is fetched by id, blocking on Result. It
                            // replaces the empty instance made at the top of the method.
                            resultInfoFound = HPCdeviceInstance.GetTaskAResult(pTaskResultInfo.TaskResultInstance.Id).Result;
                            break;
                        }
                    }
                    // The shape test reads ProcessDatas[0] only after a result was fetched, so an
                    // unselected side never touches the empty instance's data.
                    if (hasFound)
                    {
                        // The same series-shape test as in the per-result import is applied here.
                        // True means this side has no usable downscale series.
                        if (!(resultInfoFound.ProcessDatas[0].InputUpDatas != null && resultInfoFound.ProcessDatas[0].InputDownDatas != null && resultInfoFound.ProcessDatas[0].InputDownDatas.Length == resultInfoFound.ProcessDatas[0].InputUpDatas.Length))
                        {
                            hasFoundIso = true;
                        }
                    }

                    // This scan of LeftResultList uses the same first-selected rule as the
                    // as-found scan.
                    foreach (TaskResultInfo pTaskResultInfo in taskSelect.LeftResultList)
                    {
                        if (pTaskResultInfo.IsSelected)
                        {
                            hasLeft = true;
                            // The as-left result is fetched by id in the same way. Any device
                            // failure here aborts the whole paired import through the catch.
                            resultInfoLeft = HPCdeviceInstance.GetTaskAResult(pTaskResultInfo.TaskResultInstance.Id).Result;
                            break;
                        }
                    }
                    // The as-left shape test matches the as-found one. The two flags are compared
                    // when both sides are present.
                    if (hasLeft)
                    {
                        if (!(resultInfoLeft.ProcessDatas[0].InputUpDatas != null && resultInfoLeft.ProcessDatas[0].InputDownDatas != null && resultInfoLeft.ProcessDatas[0].InputDownDatas.Length == resultInfoLeft.ProcessDatas[0].InputUpDatas.Length))
                        {
                            hasLeftIso = true;
                        }
                    }
                    // With nothing selected on either side, the method returns without saving,
                    // reporting or showing a message.
                    if (!hasFound && !hasLeft)
                    {
                        // This also leaves ImportTaskCount and recordNos unchanged, so the caller
                        // cannot tell it apart from a task with nothing to import.
                        return;
                    }

                    // This is a non-short-circuit "&" on two bools, which gives the same truth
                    // value as "&&" here.
                    if (hasFound & hasLeft)
                    {
                        // A pair is imported only if every set point matches exactly. Any
                        // differing float ends the import silently, with no record.
                        if (resultInfoFound.CalPoints.Length == resultInfoLeft.CalPoints.Length)
                        {
                            // Set points are compared as floats with exact equality. For example,
                            // 10.0 on one side and 10.5 on the other ends the import before any
                            // record is created.
                            for (int i = 0; i < resultInfoFound.CalPoints.Length; i++)
                            {
                                if (resultInfoFound.CalPoints[i] != resultInfoLeft.CalPoints[i])
                                {
                                    // Returning from inside the try skips the catch, so a
                                    // set-point mismatch gives the user no message.
                                    return;
                                }
                            }
                        }

                        // The pair is also rejected silently if the point count, the series shape
                        // or the repeat count differs. Because of this check, the as-left build
                        // below can use the as-found points and repeats.
                        if (resultInfoFound.CalPoints.Length != resultInfoLeft.CalPoints.Length || hasFoundIso != hasLeftIso || resultInfoFound.Repeats != resultInfoLeft.Repeats)
                        {
                            // When the point counts differ, the comparison loop above is skipped
                            // and this check returns instead. Both rejections leave no record and
                            // no entry in recordNos.
                            return;
                        }
                        // Both sides are known to share the same shape here, so either flag
                        // decides the division method.
                        divisionMethod2 = hasFoundIso;
                    }
                    // With only as-found data, the as-found shape alone decides the layout.
                    if (hasFound && !hasLeft)
                    {
                        divisionMethod2 = hasFoundIso;
                    }
                    // With only as-left data, the as-left shape alone decides the layout, and the
                    // else branch below builds the record from the as-left result.
                    if (!hasFound && hasLeft)
                    {
                        divisionMethod2 = hasLeftIso;
                    }
                    // The record is created only after the pair checks pass, so a rejected pair
                    // never creates a record.
                    CalibrationRecord calibrationRecord = InliCommonRecord(lab);
                    #region DivisionMethod1

                    // This runs when as-found data is present, with or without as-left data. The
                    // as-found result supplies the record's base data and the set points for both
                    // sides.
                    if (hasFound & hasLeft || hasFound && !hasLeft)
                    {
                        // The as-found result supplies the record's base data even when an as-left
                        // result is present. Its UUT info and standard type then govern both
                        // sides.
                        calibrationRecord = CommonTransmitterRecord(calibrationRecord, pressureRange, resultInfoFound);
                        ObservableCollection<PressureTransmitterSetPointData> setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                        ObservableCollection<PressureTransmitterSetPointData> setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                        
                        // Fills AsFoundData with the measured as-found readings, one group per
                        // repeat.
                        for (int j = 0; j < resultInfoFound.Repeats; j++)
                        {
                            setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                            setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                            // As-found readings for cycle j. The as-found result must hold at
                            // least Repeats cycles.
                            DITestProcessData processData = resultInfoFound.ProcessDatas[j];
                            for (int i = 0; i < resultInfoFound.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo RealPoint = new CalibrationPointInfo();
                                RealPoint.SequenceNumber = i + 1;
                                RealPoint.Unit = pressureRange.InputInfo.Unit.Name;

                                double realSetPoint = floatToDouble(resultInfoFound.CalPoints[i]);
                                RealPoint.SetPoint = realSetPoint;
                                
                                // One flag covers both sides of the merged record. In a pair it is
                                // known to be equal for both results.
                                if (!divisionMethod2)
                                {
                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                    s.SequenceNumber = i + 1;
                                    // For example, with 4 points the downscale sequence numbers
                                    // are 8, 7, 6, 5 for i = 0..3.
                                    ss.SequenceNumber = resultInfoFound.CalPoints.Length * 2 - i;
                                    s.CycleIndex = j + 1;
                                    ss.CycleIndex = j + 1;
                                    s.CalibrationPoint = RealPoint;
                                    ss.CalibrationPoint = RealPoint;
                                    s.RefValue = (double)processData.InputUpDatas[i];
                                    ss.RefValue = (double)processData.InputDownDatas[i];
                                    s.UUTValue = (double)processData.OutputUpDatas[i];
                                    ss.UUTValue = (double)processData.OutputDownDatas[i];
                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                        s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                        ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                        ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                    }
                                    setPointForward.Add(s);
                                    setPointBack.Add(ss);
                                }
                                else
                                {
                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                    s.SequenceNumber = i + 1;
                                    ss.SequenceNumber = resultInfoFound.CalPoints.Length * 2 - i;
                                    s.CycleIndex = j + 1;
                                    ss.CycleIndex = j + 1;
                                    s.CalibrationPoint = RealPoint;
                                    ss.CalibrationPoint = RealPoint;
                                    s.RefValue = (double)processData.InputUpDatas[i];
                                    ss.RefValue = s.RefValue;
                                    s.UUTValue = (double)processData.OutputUpDatas[i];
                                    ss.UUTValue = s.UUTValue;
                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                        s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                        ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                        ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                    }
                                    setPointForward.Add(s);
                                    setPointBack.Add(ss);
                                }
                            }
                            // The division method set here applies to both sides of the merged
                            // record.
                            if (divisionMethod2 && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                // OneWay is written to both profiles here. The as-left loop below
                                // does not set the profile again, so these values are final.
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointForward[s2]);
                                }
                            }
                            else
                            {
                                // In the symmetric case both profiles are marked Symmetric, and
                                // the as-found side stores 2n entries per cycle.
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointForward[s2]);
                                }
                                for (int s1 = setPointBack.Count - 1; s1 > -1; s1--)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointBack[s1]);
                                }
                            }
                        }

                        // Builds AsLeftData on the as-found points and repeats. The readings come
                        // from the as-left result when one was selected. Without it, the set
                        // points carry no values.
                        for (int j = 0; j < resultInfoFound.Repeats; j++)
                        {
                            setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                            setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                            // The empty instance is replaced only when as-left data exists. Its
                            // series are never read without as-left data because of the hasLeft
                            // checks.
                            DITestProcessData processData = new DITestProcessData();
                            // hasLeft is fixed for the whole loop. Every cycle therefore either
                            // reads measured as-left values or leaves all points without readings.
                            if (hasLeft)
                            {
                                // This relies on the as-left result having at least as many
                                // ProcessDatas as the shared Repeats.
                                processData = resultInfoLeft.ProcessDatas[j];
                            }
                            // The as-left points reuse resultInfoFound's set points and repeats.
                            // In a pair this is safe because equal CalPoints and Repeats were
                            // required above.
                            for (int i = 0; i < resultInfoFound.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo RealPoint = new CalibrationPointInfo();
                                RealPoint.SequenceNumber = i + 1;
                                RealPoint.Unit = pressureRange.InputInfo.Unit.Name;

                                double realSetPoint = floatToDouble(resultInfoFound.CalPoints[i]);
                                RealPoint.SetPoint = realSetPoint;
                                

                                if (!divisionMethod2)
                                {
                                    // These points belong to AsLeftData but take their set points
                                    // from the as-found result.
                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                    s.SequenceNumber = i + 1;
                                    ss.SequenceNumber = resultInfoFound.CalPoints.Length * 2 - i;
                                    s.CycleIndex = j + 1;
                                    ss.CycleIndex = j + 1;
                                    s.CalibrationPoint = RealPoint;
                                    ss.CalibrationPoint = RealPoint;

                                    // Without as-left data the points keep no readings, so
                                    // Calculate below runs on an as-left side without values.
                                    if (hasLeft)
                                    {
                                        s.RefValue = (double)processData.InputUpDatas[i];
                                        ss.RefValue = (double)processData.InputDownDatas[i];
                                        s.UUTValue = (double)processData.OutputUpDatas[i];
                                        ss.UUTValue = (double)processData.OutputDownDatas[i];

                                        if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                        {
                                            s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                            s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                            ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                            ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                        }
                                    }
                                    // Points are added whether or not readings were set. The
                                    // as-left side therefore always has the same number of entries
                                    // as the as-found side.
                                    setPointForward.Add(s);
                                    setPointBack.Add(ss);
                                }
                                else
                                {
                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                    s.SequenceNumber = i + 1;
                                    ss.SequenceNumber = resultInfoFound.CalPoints.Length * 2 - i;
                                    s.CycleIndex = j + 1;
                                    ss.CycleIndex = j + 1;
                                    s.CalibrationPoint = RealPoint;
                                    ss.CalibrationPoint = RealPoint;
                                    // The mirrored branch follows the same hasLeft rule, copying
                                    // the as-left upscale values into the downscale point.
                                    if (hasLeft)
                                    {
                                        s.RefValue = (double)processData.InputUpDatas[i];
                                        ss.RefValue = s.RefValue;
                                        s.UUTValue = (double)processData.OutputUpDatas[i];
                                        ss.UUTValue = s.UUTValue;
                                        if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                        {
                                            s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                            s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                            ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                            ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                        }
                                    }
                                    setPointForward.Add(s);
                                    setPointBack.Add(ss);
                                }
                            }
                            // This uses the same one-way condition as the as-found side, so both
                            // sides are laid out alike.
                            if (divisionMethod2 && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                // The as-left side repeats the as-found layout condition. Both
                                // sides store n entries per cycle when one-way and 2n when
                                // symmetric.
                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointForward[s2]);
                                }
                            }
                            else
                            {
                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointForward[s2]);
                                }
                                for (int s1 = setPointBack.Count - 1; s1 > -1; s1--)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointBack[s1]);
                                }
                            }
                        }
                        // As-found is calculated first and as-left last, so the stored
                        // CalibrationResult is the as-left TestResult. This holds even when the
                        // as-left side has no readings.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        // AsFoundData is calculated from its measured points first. Its result is
                        // stored and then replaced by the as-left result.
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;

                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        // In an as-found-only import, the as-left side carries no readings, yet
                        // its TestResult still becomes the record's CalibrationResult.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                        // A paired import produces exactly one record, which is saved and counted
                        // once.
                        DataAccess.DataClass.CalibrationDataDAO.SaveForDataCenter(calibrationRecord);

                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

                        ImportTaskCount++;
                    }
                    else
                    {
                        // This branch is reached only with as-left data alone. The as-left result
                        // supplies the base data, the set points and the repeats.
                        calibrationRecord = CommonTransmitterRecord(calibrationRecord, pressureRange, resultInfoLeft);
                        // The as-left result supplies the base data here, so its UUT info and
                        // standard type govern both sides of the record.
                        ObservableCollection<PressureTransmitterSetPointData> setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                        ObservableCollection<PressureTransmitterSetPointData> setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                        for (int j = 0; j < resultInfoLeft.Repeats; j++)
                        {
                            setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                            setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                            // As-left readings for cycle j. The as-left result must hold at least
                            // Repeats cycles.
                            DITestProcessData processData = resultInfoLeft.ProcessDatas[j];
                            for (int i = 0; i < resultInfoLeft.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo RealPoint = new CalibrationPointInfo();
                                RealPoint.SequenceNumber = i + 1;
                                RealPoint.Unit = pressureRange.InputInfo.Unit.Name;

                                double realSetPoint = floatToDouble(resultInfoLeft.CalPoints[i]);
                                RealPoint.SetPoint = realSetPoint;

                                if (!divisionMethod2)
                                {
                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                    s.SequenceNumber = i + 1;
                                    ss.SequenceNumber = resultInfoLeft.CalPoints.Length * 2 - i;
                                    s.CycleIndex = j + 1;
                                    ss.CycleIndex = j + 1;
                                    s.CalibrationPoint = RealPoint;
                                    ss.CalibrationPoint = RealPoint;
                                    s.RefValue = (double)processData.InputUpDatas[i];
                                    ss.RefValue = (double)processData.InputDownDatas[i];
                                    s.UUTValue = (double)processData.OutputUpDatas[i];
                                    ss.UUTValue = (double)processData.OutputDownDatas[i];
                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                        s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                        ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                        ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                    }
                                    setPointForward.Add(s);
                                    setPointBack.Add(ss);
                                    // The Symmetric value set per point is overwritten by the
                                    // division-method step after the point loop.
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                }
                                else
                                {
                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, RealPoint);
                                    s.SequenceNumber = i + 1;
                                    ss.SequenceNumber = resultInfoLeft.CalPoints.Length * 2 - i;
                                    s.CycleIndex = j + 1;
                                    ss.CycleIndex = j + 1;
                                    s.CalibrationPoint = RealPoint;
                                    ss.CalibrationPoint = RealPoint;
                                    s.RefValue = (double)processData.InputUpDatas[i];
                                    ss.RefValue = s.RefValue;
                                    s.UUTValue = (double)processData.OutputUpDatas[i];
                                    ss.UUTValue = s.UUTValue;
                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        s.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(s.RefValue);
                                        s.RefEMFString = DecimalDigitsRound.Round(s.RefEMF, s.TestData.ReferenceDecimalDigits);
                                        ss.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(ss.RefValue);
                                        ss.RefEMFString = DecimalDigitsRound.Round(ss.RefEMF, ss.TestData.ReferenceDecimalDigits);
                                    }
                                    setPointForward.Add(s);
                                    setPointBack.Add(ss);
                                }
                            }
                            // In this branch, the as-left data alone decides the division method
                            // for both sides.
                            if (divisionMethod2 && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                // AsFoundData is marked OneWay before any of its points exist. The
                                // loop after this one adds its unmeasured points with the same
                                // layout.
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointForward[s2]);
                                }
                            }
                            else
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointForward[s2]);
                                }
                                for (int s1 = setPointBack.Count - 1; s1 > -1; s1--)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(setPointBack[s1]);
                                }
                            }
                        }

                        // Builds an unmeasured AsFoundData that matches the as-left set points and
                        // cycles.
                        for (int j = 0; j < resultInfoLeft.Repeats; j++)
                        {
                            // The unmeasured as-found side is rebuilt per cycle with fresh lists,
                            // matching the as-left grouping.
                            setPointForward = new ObservableCollection<PressureTransmitterSetPointData>();
                            setPointBack = new ObservableCollection<PressureTransmitterSetPointData>();
                            for (int i = 0; i < resultInfoLeft.CalPoints.Length; i++)
                            {
                                CalibrationPointInfo RealPoint = new CalibrationPointInfo();
                                RealPoint.SequenceNumber = i + 1;
                                RealPoint.Unit = pressureRange.InputInfo.Unit.Name;

                                double realSetPoint = floatToDouble(resultInfoLeft.CalPoints[i]);
                                RealPoint.SetPoint = realSetPoint;

                                // The flag does not change the points built here. It matters only
                                // for the layout chosen after the loop.
                                if (!divisionMethod2)
                                {
                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                    s.SequenceNumber = i + 1;
                                    ss.SequenceNumber = resultInfoLeft.CalPoints.Length * 2 - i;
                                    s.CycleIndex = j + 1;
                                    ss.CycleIndex = j + 1;
                                    s.CalibrationPoint = RealPoint;
                                    ss.CalibrationPoint = RealPoint;
                                    setPointForward.Add(s);
                                    setPointBack.Add(ss);
                                }
                                else
                                {
                                    PressureTransmitterSetPointData s = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                    PressureTransmitterSetPointData ss = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, RealPoint);
                                    s.SequenceNumber = i + 1;
                                    ss.SequenceNumber = resultInfoLeft.CalPoints.Length * 2 - i;
                                    s.CycleIndex = j + 1;
                                    ss.CycleIndex = j + 1;
                                    s.CalibrationPoint = RealPoint;
                                    ss.CalibrationPoint = RealPoint;
                                    setPointForward.Add(s);
                                    setPointBack.Add(ss);
                                }
                            }
                            // This repeats the as-left side's condition, so both sides store the
                            // same number of entries per cycle.
                            if (divisionMethod2 && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointForward[s2]);
                                }
                            }
                            else
                            {
                                for (int s2 = 0; s2 < setPointForward.Count; s2++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointForward[s2]);
                                }
                                for (int s1 = setPointBack.Count - 1; s1 > -1; s1--)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(setPointBack[s1]);
                                }
                            }
                        }
                        // Both sides are calculated. The as-left result is the one that remains in
                        // CalibrationResult.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        // The as-found side has no readings here. It is still calculated so that
                        // both sides carry a TestResult before the save.
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;

                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;

                        // The save happens only after both sides are calculated, so the stored
                        // record holds both TestResults and the as-left CalibrationResult.
                        DataAccess.DataClass.CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

                        // As in the paired import, an as-left-only import produces exactly one
                        // record and adds 1 to ImportTaskCount.
                        ImportTaskCount++;
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading, building or saving lands here, and the task's
                // remaining results are skipped.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The message names the task's instrument from the task itself, not from the
                // device lookup. It can therefore be built even when that lookup is what failed.
                string message = string.Format("{0} {1}", taskSelect.TaskInstrument.Name, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box is marshalled through the dispatcher so it opens on the UI
                // thread, even if the import runs elsewhere.
                DispatcherInvoke(new Action(() => { ACalMessageBox.ShowInfo(info, message); }));
                // The full exception is written to the log after the message box is queued, while
                // the user sees only the generic failure text with the instrument name.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
