/*
 * Builds calibration records for a digital pressure gauge from a scanned task's stored results,
 * saves them, and reports their record numbers. In automatic mode each selected item of ResultList
 * becomes one record. In manual mode the first selected as-found and as-left results are checked
 * against each other and merged into one record. In both modes the first process data decides
 * between two-stroke and up-only readings. Set-point data is then built per repeat and calibration
 * point, added to the SourcePressureData of the as-found and/or as-left test of the shared
 * calibrationRecord field, and calculated before SaveToDataCenterAndDUT runs. The record number
 * goes into recordNos and ImportTaskCount is incremented. Any exception is caught and shown as a
 * per-device message.
 */
using System;
using System.Windows;

using Cal2.Util;
using Selbera.Comm.Devices.HPCTask;
using Cal2.DomainModel.Calibration;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base;
using Cal2.Core;
using Cal2.Device.Base;
using Selbera.Comm.Common;
using Cal2.Device.Interfaces;
using Selbera.IO.USB;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// 数字压力表的任务导入
    /// </summary>
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Imports one scanned task for a digital pressure gauge into a calibration record, saves
        /// it, and appends its record number to recordNos as "[no]  ". mode false is the automatic
        /// path over ResultList; mode true is the manual path, which takes the first selected
        /// as-found and as-left results. Any exception is caught here, clears IsTaskResultImported
        /// and shows a per-device message, so one bad task does not stop the caller.
        /// </summary>
        private void ImportDigitalData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // The try covers every step, including reading the task, building points and saving.
            // Whatever throws lands in the single catch at the end, and records saved earlier in
            // the same call are not rolled back.
            try
            {
                // When TaskInstrument is null the method returns before reading or writing
                // anything. recordNos and ImportTaskCount stay unchanged and no message is shown
                // for that task.
                DIInstrumentPressure HPCTask = null;
                HPCTask = taskSelect.TaskInstrument;
                if (HPCTask == null)
                {
                    return;
                }

                // The as cast gives null when the instrument is not a
                // DIInstrumentPressureDigitialGauge. Building any set point reads
                // taskGauge.InputInfo.Unit.Name, so such a task reaches the catch as soon as the
                // first point is created.
                DIInstrumentPressureDigitialGauge taskGauge = HPCTask as DIInstrumentPressureDigitialGauge;
                // These are fresh instances, not nulls. In manual mode a list with no selected
                // item leaves its instance untouched, so the later read of
                // asFoundResultInfo.InputStandardInfos works on this empty object instead of
                // throwing.
                DITestResultInfo asFoundResultInfo = new DITestResultInfo();
                DITestResultInfo asLeftResultInfo = new DITestResultInfo();
                DITestResultInfo asResultInfo = new DITestResultInfo();
                //读取具体的任务项
                if (!taskSelect.IsHaveReadTask)
                {
                    // readTask runs only when IsHaveReadTask is false. The result lists used below
                    // (ResultList, FoundResultList and LeftResultList) are read only after this
                    // call.
                    this.readTask(taskSelect);
                }

                // resultInfoFlag carries the stroke mode to every branch below. false means
                // two-stroke, with up and down readings. true means up-stroke only. The automatic
                // path recomputes it for each item, and the manual path copies it from asFotFlag
                // or asLefFlag once both selections are validated.
                bool resultInfoFlag = false;
                // The Chinese comments name the branches: 自动 is automatic, 手动 is manual, 单进程 is
                // one-stroke, 双进程 is two-stroke, 预压 is pre-pressure, 正压 is up-stroke and 负压 is
                // down-stroke.
                if (!mode) //自动
                {
                    // An empty ResultList imports nothing. The try then ends normally, with no
                    // record, no message and no change to recordNos.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        foreach (TaskResultInfo item in taskSelect.ResultList)
                        {
                            // asResultInfo and resultInfoFlag are reset at the top of each item so
                            // that one item's result or stroke mode cannot reach the next item.
                            asResultInfo = new DITestResultInfo();
                            resultInfoFlag = false;
                            // InliCommonRecord runs for every item, even unselected ones, and
                            // before the IsSelected check. Each selected item therefore works on a
                            // calibrationRecord prepared for that same item.
                            InliCommonRecord(lab, item);

                            if (item.IsSelected)
                            {
                                // The full result is fetched by the item's TaskResultInstance Id.
                                // The item itself only carries the selection and the reference.
                                asResultInfo = GetTaskAResult(item.TaskResultInstance.Id);

                                if (asResultInfo == null)
                                {
                                    // A null result ends the whole import, not just this item.
                                    // Items after it in ResultList are skipped, and records
                                    // already saved in earlier iterations stay saved.
                                    return;
                                }

                                // Only ProcessDatas[0] decides the stroke mode. Both input arrays
                                // must be present and of equal length for two-stroke
                                // (resultInfoFlag false). A missing down array, or a length
                                // mismatch, drops the result to up-stroke only (resultInfoFlag
                                // true), and the down readings are then never read.
                                if (asResultInfo.ProcessDatas[0].InputUpDatas != null && asResultInfo.ProcessDatas[0].InputDownDatas != null
                                    && asResultInfo.ProcessDatas[0].InputDownDatas.Length == asResultInfo.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    // For example, a result with 5 up inputs and 5 down inputs in
                                    // ProcessDatas[0] stays two-stroke. With 5 up and 4 down, or
                                    // with down null, it is treated as up-only.
                                    resultInfoFlag = false;
                                }
                                else
                                {
                                    resultInfoFlag = true;
                                }
                                // The input standard infos of this result are handed to
                                // InitCDPModuleInfo before the record is built, so each selected
                                // item uses its own standards.
                                InitCDPModuleInfo(asResultInfo.InputStandardInfos);
                                // CommonDigitalRecord returns the record that all later steps use.
                                // Its AsFoundData and AsLeftData are the tests that receive the
                                // set points, so this call must come before any point is built.
                                this.calibrationRecord = CommonDigitalRecord(this.calibrationRecord, taskGauge, asResultInfo);

                                //分别创建出一套数据
                                ObservableCollection<DigitalPressureGaugeSetPointData> upDatas =
                                    new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                // These first collections are replaced at the start of every
                                // repeat. Points of one cycle are therefore never copied again in
                                // the next cycle.
                                ObservableCollection<DigitalPressureGaugeSetPointData> downDatas =
                                    new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                // This branch fills both the as-found and the as-left tests from
                                // the same single result. The else branch fills only as-found.
                                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    // One-stroke result type: the measured readings go into
                                    // as-left, and as-found gets the same points with no readings.
                                    if (asResultInfo.ResultType == TaskResultTypes.单进程)
                                    {
                                        // Each repeat is one measuring cycle. Every point built in
                                        // iteration i gets CycleIndex i + 1, so cycles are
                                        // numbered from 1.
                                        for (int i = 0; i < asResultInfo.Repeats; i++)
                                        {
                                            // New collections per cycle mean that
                                            // SourcePressureData receives each cycle's points
                                            // exactly once, in that cycle's order.
                                            upDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            downDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            // ProcessDatas is indexed by repeat, so it must hold
                                            // at least Repeats entries, or the index throws and
                                            // the catch below reports the task.
                                            DITestProcessData pdata = asResultInfo.ProcessDatas[i];

                                            // The inner loop follows CalPoints in array order. Up
                                            // sequence numbers 1..N match that order, so the first
                                            // calibration point is always sequence 1.
                                            for (int j = 0; j < asResultInfo.CalPoints.Length; j++)
                                            {
                                                // One CalibrationPointInfo per set point is shared
                                                // by the up and down data built for it. Both
                                                // directions therefore report the same SetPoint,
                                                // Unit and SequenceNumber on the point itself.
                                                CalibrationPointInfo point = new CalibrationPointInfo();
                                                point.SequenceNumber = j + 1;
                                                // Every point is stored in the gauge's input unit,
                                                // whatever unit the result itself was recorded in.
                                                point.Unit = taskGauge.InputInfo.Unit.Name;
                                                // CalPoints are converted through floatToDouble
                                                // before being stored as SetPoint. The stored set
                                                // point is this converted value, not a raw cast.
                                                double setPoint = this.floatToDouble(asResultInfo.CalPoints[j]);
                                                point.SetPoint = setPoint;
                                                // Only this two-stroke branch reads InputDownDatas
                                                // and OutputDownDatas. Those arrays must be at least
                                                // CalPoints.Length long.
                                                if (!resultInfoFlag) //双进程
                                                {
                                                    // Both point objects are constructed against
                                                    // AsLeftData, the test they are added to at the end
                                                    // of this cycle.
                                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                                    upPointData.SequenceNumber = j + 1;
                                                    // Down-stroke numbering runs backwards from 2N. For
                                                    // 5 points, j=0 gets 10 and j=4 gets 6, so the up
                                                    // points 1..5 and the down points 6..10 form one
                                                    // continuous sequence from the lowest to the highest
                                                    // point and back.
                                                    downPointData.SequenceNumber = asResultInfo.CalPoints.Length * 2 - j;
                                                    upPointData.CycleIndex = i + 1;
                                                    downPointData.CycleIndex = i + 1;

                                                    // DataDigits comes from the cycle's OutputDecimals,
                                                    // so all points of one cycle share the same number
                                                    // of digits.
                                                    upPointData.DataDigits = pdata.OutputDecimals;
                                                    downPointData.DataDigits = pdata.OutputDecimals;

                                                    upPointData.CalibrationPoint = point;
                                                    downPointData.CalibrationPoint = point;

                                                    // Reference values come from the Input arrays and
                                                    // UUT values from the Output arrays, and both are
                                                    // indexed by the set point j. The up arrays must
                                                    // therefore hold at least CalPoints.Length entries.
                                                    upPointData.RefValue = pdata.InputUpDatas[j];
                                                    downPointData.RefValue = pdata.InputDownDatas[j];

                                                    upPointData.UUTValue = pdata.OutputUpDatas[j];
                                                    downPointData.UUTValue = pdata.OutputDownDatas[j];
                                                    upDatas.Add(upPointData);
                                                    downDatas.Add(downPointData);
                                                }
                                                else //单进程
                                                {
                                                    // In up-stroke mode the down point gets copies of
                                                    // the up reference and UUT values, but it is never
                                                    // added to downDatas, so only up points reach the
                                                    // test data.
                                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    // Both objects are still built against AsLeftData
                                                    // and fully numbered, but only upPointData is kept.
                                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                                    upPointData.SequenceNumber = j + 1;
                                                    downPointData.SequenceNumber = asResultInfo.CalPoints.Length * 2 - j;
                                                    upPointData.CycleIndex = i + 1;
                                                    downPointData.CycleIndex = i + 1;

                                                    upPointData.DataDigits = pdata.OutputDecimals;
                                                    downPointData.DataDigits = pdata.OutputDecimals;

                                                    upPointData.CalibrationPoint = point;
                                                    downPointData.CalibrationPoint = point;

                                                    upPointData.RefValue = pdata.InputUpDatas[j];
                                                    downPointData.RefValue = upPointData.RefValue;

                                                    upPointData.UUTValue = pdata.OutputUpDatas[j];
                                                    downPointData.UUTValue = upPointData.UUTValue;
                                                    upDatas.Add(upPointData);
                                                }
                                            }

                                            // The copy into the test happens once per cycle, after
                                            // all its points exist. Each cycle's block is appended
                                            // after the previous cycle's block in
                                            // SourcePressureData.
                                            if (resultInfoFlag) //单进程
                                            {
                                                // Both tests get the same division method. The
                                                // as-found test receives no readings here, but it
                                                // must describe the same point layout as the as-left
                                                // test.
                                                this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                // Up points are appended in ascending j, so in
                                                // up-only mode a cycle holds sequence numbers 1..N
                                                // in order.
                                                for (int j = 0; j < upDatas.Count; ++j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upDatas[j]);
                                                }
                                            }
                                            else //双进程
                                            {
                                                // The copy order gives one continuous run per cycle.
                                                // For 3 points the up points are added as 1, 2, 3,
                                                // and the down loop then walks j = 2, 1, 0, adding
                                                // sequence numbers 4, 5, 6. SourcePressureData
                                                // therefore reads 1..6 for that cycle.
                                                this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                //正压
                                                for (int j = 0; j < upDatas.Count; ++j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upDatas[j]);
                                                }
                                                //负压
                                                for (int j = downDatas.Count - 1; j > -1; --j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(downDatas[j]);
                                                }
                                            }
                                        }
                                        // This second pass adds set points with no readings (no
                                        // RefValue, UUTValue or DataDigits) to the opposite test,
                                        // so both tests share the same point layout.
                                        for (int i = 0; i < asResultInfo.Repeats; i++)
                                        {
                                            // This pass reads no ProcessDatas, so Repeats and
                                            // CalPoints are its only bounds. It cannot fail on
                                            // short process data the way the first pass can.
                                            upDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            downDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            // The same points, units and set points as in the
                                            // first pass are rebuilt, so the two tests line up
                                            // point for point.
                                            for (int j = 0; j < asResultInfo.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo point = new CalibrationPointInfo();
                                                point.SequenceNumber = j + 1;
                                                point.Unit = taskGauge.InputInfo.Unit.Name;
                                                double setPoint = this.floatToDouble(asResultInfo.CalPoints[j]);
                                                point.SetPoint = setPoint;
                                                // The branch still follows resultInfoFlag, so the
                                                // empty test uses the same stroke layout as the
                                                // filled one.
                                                if (!resultInfoFlag) //双进程
                                                {
                                                    // These points belong to AsFoundData, while the
                                                    // first pass built its points against AsLeftData.
                                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                    upPointData.SequenceNumber = j + 1;
                                                    downPointData.SequenceNumber = asResultInfo.CalPoints.Length * 2 - j;
                                                    upPointData.CycleIndex = i + 1;
                                                    downPointData.CycleIndex = i + 1;

                                                    upPointData.CalibrationPoint = point;
                                                    downPointData.CalibrationPoint = point;

                                                    upDatas.Add(upPointData);
                                                    downDatas.Add(downPointData);
                                                }
                                                else //单进程
                                                {
                                                    // The as-found profile is set to OneWay once per
                                                    // point here, and both profiles are set again after
                                                    // the point loop.
                                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                    upPointData.SequenceNumber = j + 1;
                                                    downPointData.SequenceNumber = asResultInfo.CalPoints.Length * 2 - j;

                                                    upPointData.CycleIndex = i + 1;
                                                    downPointData.CycleIndex = i + 1;

                                                    upPointData.CalibrationPoint = point;
                                                    downPointData.CalibrationPoint = point;

                                                    upDatas.Add(upPointData);
                                                }
                                            }
                                            // Division methods are written once more for both
                                            // tests. Whichever pass runs last leaves the same
                                            // value, because both passes use the same
                                            // resultInfoFlag.
                                            if (resultInfoFlag) //单进程
                                            {
                                                this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                //正压
                                                for (int j = 0; j < upDatas.Count; ++j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upDatas[j]);
                                                }
                                            }
                                            else //双进程
                                            {
                                                this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                //正压
                                                for (int j = 0; j < upDatas.Count; ++j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upDatas[j]);
                                                }
                                                //负压
                                                for (int j = downDatas.Count - 1; j > -1; --j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(downDatas[j]);
                                                }
                                            }
                                        }
                                    }
                                    // Pre-pressure result type: the reverse of the one-stroke
                                    // case. The readings go into as-found, and as-left gets empty
                                    // points.
                                    if (asResultInfo.ResultType == TaskResultTypes.预压)
                                    {
                                        // The pre-pressure block mirrors the one-stroke block with
                                        // the two tests swapped. Readings go into AsFoundData in
                                        // the first pass, and empty points go into AsLeftData in
                                        // the second pass.
                                        for (int i = 0; i < asResultInfo.Repeats; i++)
                                        {
                                            upDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            downDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            // As in the one-stroke block, ProcessDatas must hold
                                            // at least Repeats entries, or this index throws and
                                            // the task is reported through the catch.
                                            DITestProcessData pdata = asResultInfo.ProcessDatas[i];

                                            for (int j = 0; j < asResultInfo.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo point = new CalibrationPointInfo();
                                                point.SequenceNumber = j + 1;
                                                point.Unit = taskGauge.InputInfo.Unit.Name;
                                                double setPoint = this.floatToDouble(asResultInfo.CalPoints[j]);
                                                point.SetPoint = setPoint;
                                                // The two-stroke case reads InputDownDatas and
                                                // OutputDownDatas, which the stroke check guarantees
                                                // only for ProcessDatas[0]. The other cycles' down
                                                // arrays must also be long enough.
                                                if (!resultInfoFlag) //双进程
                                                {
                                                    // The filled points are built against AsFoundData,
                                                    // matching the test they are copied into below.
                                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                    upPointData.SequenceNumber = j + 1;
                                                    downPointData.SequenceNumber = asResultInfo.CalPoints.Length * 2 - j;
                                                    upPointData.CycleIndex = i + 1;
                                                    downPointData.CycleIndex = i + 1;

                                                    upPointData.DataDigits = pdata.OutputDecimals;
                                                    downPointData.DataDigits = pdata.OutputDecimals;

                                                    upPointData.CalibrationPoint = point;
                                                    downPointData.CalibrationPoint = point;

                                                    upPointData.RefValue = pdata.InputUpDatas[j];
                                                    downPointData.RefValue = pdata.InputDownDatas[j];

                                                    upPointData.UUTValue = pdata.OutputUpDatas[j];
                                                    downPointData.UUTValue = pdata.OutputDownDatas[j];
                                                    upDatas.Add(upPointData);
                                                    downDatas.Add(downPointData);
                                                }
                                                else //单进程
                                                {
                                                    // The per-point assignment matches the one made
                                                    // after the loop, so the final as-found method in
                                                    // up-only mode is OneWay either way.
                                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                    upPointData.SequenceNumber = j + 1;
                                                    downPointData.SequenceNumber = asResultInfo.CalPoints.Length * 2 - j;
                                                    upPointData.CycleIndex = i + 1;
                                                    downPointData.CycleIndex = i + 1;

                                                    upPointData.DataDigits = pdata.OutputDecimals;
                                                    downPointData.DataDigits = pdata.OutputDecimals;

                                                    upPointData.CalibrationPoint = point;
                                                    downPointData.CalibrationPoint = point;

                                                    upPointData.RefValue = pdata.InputUpDatas[j];
                                                    downPointData.RefValue = upPointData.RefValue;

                                                    upPointData.UUTValue = pdata.OutputUpDatas[j];
                                                    downPointData.UUTValue = upPointData.UUTValue;
                                                    upDatas.Add(upPointData);
                                                }
                                            }

                                            // Here AsFoundData is given the readings of this
                                            // cycle. AsLeftData only gets its division method set,
                                            // so both tests agree on the layout.
                                            if (resultInfoFlag) //单进程
                                            {
                                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                for (int j = 0; j < upDatas.Count; ++j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upDatas[j]);
                                                }
                                            }
                                            else //双进程
                                            {
                                                // In two-stroke mode both tests become Symmetric,
                                                // and the as-found copy below follows the same
                                                // up-then-reversed-down order as the as-left copy.
                                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                //正压
                                                for (int j = 0; j < upDatas.Count; ++j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upDatas[j]);
                                                }
                                                //负压
                                                for (int j = downDatas.Count - 1; j > -1; --j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(downDatas[j]);
                                                }
                                            }
                                        }
                                        // This second pass gives AsLeftData empty points with the
                                        // same cycles, sequence numbers and set points, but no
                                        // readings or DataDigits.
                                        for (int i = 0; i < asResultInfo.Repeats; i++)
                                        {
                                            upDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            downDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            for (int j = 0; j < asResultInfo.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo point = new CalibrationPointInfo();
                                                point.SequenceNumber = j + 1;
                                                point.Unit = taskGauge.InputInfo.Unit.Name;
                                                double setPoint = this.floatToDouble(asResultInfo.CalPoints[j]);
                                                point.SetPoint = setPoint;
                                                if (!resultInfoFlag) //双进程
                                                {
                                                    // The two-stroke empty points are built against
                                                    // AsLeftData, the test they are added to.
                                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                                    upPointData.SequenceNumber = j + 1;
                                                    downPointData.SequenceNumber = asResultInfo.CalPoints.Length * 2 - j;
                                                    upPointData.CycleIndex = i + 1;
                                                    downPointData.CycleIndex = i + 1;

                                                    upPointData.CalibrationPoint = point;
                                                    downPointData.CalibrationPoint = point;

                                                    upDatas.Add(upPointData);
                                                    downDatas.Add(downPointData);
                                                }
                                                else //单进程
                                                {
                                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    // The points are built against AsLeftData, even
                                                    // though the profile set just before is the as-found
                                                    // one.
                                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                                    // Down sequence numbers are still computed as 2N -
                                                    // j, although in up-only mode these down points are
                                                    // never added.
                                                    upPointData.SequenceNumber = j + 1;
                                                    downPointData.SequenceNumber = asResultInfo.CalPoints.Length * 2 - j;

                                                    upPointData.CycleIndex = i + 1;
                                                    downPointData.CycleIndex = i + 1;

                                                    upPointData.CalibrationPoint = point;
                                                    downPointData.CalibrationPoint = point;

                                                    upDatas.Add(upPointData);
                                                }
                                            }
                                            // Only upDatas reaches AsLeftData in up-only mode, so
                                            // the as-left test holds N points per cycle against 2N
                                            // in two-stroke mode.
                                            if (resultInfoFlag) //单进程
                                            {
                                                this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                //正压
                                                for (int j = 0; j < upDatas.Count; ++j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upDatas[j]);
                                                }
                                            }
                                            else //双进程
                                            {
                                                // In two-stroke mode the empty as-left test gets 2N
                                                // points per cycle, copied in the same order as the
                                                // filled as-found test.
                                                this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                //正压
                                                for (int j = 0; j < upDatas.Count; ++j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upDatas[j]);
                                                }
                                                //负压
                                                for (int j = downDatas.Count - 1; j > -1; --j)
                                                {
                                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(downDatas[j]);
                                                }
                                            }
                                        }
                                    }
                                    // Calculate needs UUTInfo to be set first. When both tests
                                    // exist, the as-left result is assigned last, so it becomes
                                    // the record's CalibrationResult.
                                    if (this.calibrationRecord.AsFoundData != null)
                                    {
                                        // When ResultType is neither one-stroke nor pre-pressure,
                                        // neither block adds points. Both tests are still
                                        // calculated and the record is still saved.
                                        this.calibrationRecord.AsFoundData.UUTInfo = this.calibrationRecord.UUTInfo;
                                        // Calculate runs on the test as filled above. It must
                                        // follow the UUTInfo assignment and every
                                        // SourcePressureData add, or it would see an incomplete
                                        // test.
                                        this.calibrationRecord.AsFoundData.Calculate();
                                        this.calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                                    }
                                    if (this.calibrationRecord.AsLeftData != null)
                                    {
                                        // The as-left test gets the same UUTInfo as the as-found
                                        // test, so both are judged against one device description.
                                        this.calibrationRecord.AsLeftData.UUTInfo = this.calibrationRecord.UUTInfo;
                                        this.calibrationRecord.AsLeftData.Calculate();
                                        this.calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                                    }
                                    // The record is saved with the gauge instrument after both
                                    // results are set. RecordNo is read only after this call.
                                    SaveToDataCenterAndDUT(this.calibrationRecord, taskGauge);
                                    // Every saved record appends its number to the caller's
                                    // running string. ImportTaskCount counts saved records, not
                                    // tasks.
                                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                    // The count increments once per saved record. A task with
                                    // three selected results in ResultList adds three.
                                    ImportTaskCount++;
                                }
                                else
                                {
                                    // Outside calibration mode and outside ISO17025, only the
                                    // as-found test is filled and judged.
                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    // The as-found profile starts as Symmetric here. In up-only
                                    // mode the per-point assignment below replaces it with OneWay,
                                    // and no later line in this branch sets it back.
                                    for (int i = 0; i < asResultInfo.Repeats; i++)
                                    {
                                        upDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                        downDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                        // Each cycle takes its own process data, so ProcessDatas
                                        // must cover every repeat here as well.
                                        DITestProcessData pdata = asResultInfo.ProcessDatas[i];

                                        for (int j = 0; j < asResultInfo.CalPoints.Length; j++)
                                        {
                                            CalibrationPointInfo point = new CalibrationPointInfo();
                                            point.SequenceNumber = j + 1;
                                            point.Unit = taskGauge.InputInfo.Unit.Name;
                                            double setPoint = this.floatToDouble(asResultInfo.CalPoints[j]);
                                            point.SetPoint = setPoint;

                                            // This branch builds points only for AsFoundData.
                                            // AsLeftData is neither filled nor given a division
                                            // method on this path.
                                            if (!resultInfoFlag) //双进程
                                            {
                                                // Points are built against AsFoundData, the only
                                                // test filled in this branch.
                                                DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                upPointData.SequenceNumber = j + 1;
                                                downPointData.SequenceNumber = asResultInfo.CalPoints.Length * 2 - j;
                                                upPointData.CycleIndex = i + 1;
                                                downPointData.CycleIndex = i + 1;

                                                upPointData.DataDigits = pdata.OutputDecimals;
                                                downPointData.DataDigits = pdata.OutputDecimals;

                                                upPointData.CalibrationPoint = point;
                                                downPointData.CalibrationPoint = point;

                                                upPointData.RefValue = pdata.InputUpDatas[j];
                                                downPointData.RefValue = pdata.InputDownDatas[j];

                                                upPointData.UUTValue = pdata.OutputUpDatas[j];
                                                downPointData.UUTValue = pdata.OutputDownDatas[j];
                                                upDatas.Add(upPointData);
                                                downDatas.Add(downPointData);
                                            }
                                            else //单进程
                                            {
                                                // In up-only mode this is the only place that sets
                                                // the as-found method, because the copy below does
                                                // not look at resultInfoFlag.
                                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                                upPointData.SequenceNumber = j + 1;
                                                downPointData.SequenceNumber = asResultInfo.CalPoints.Length * 2 - j;
                                                upPointData.CycleIndex = i + 1;
                                                downPointData.CycleIndex = i + 1;

                                                upPointData.DataDigits = pdata.OutputDecimals;
                                                downPointData.DataDigits = pdata.OutputDecimals;

                                                upPointData.CalibrationPoint = point;
                                                downPointData.CalibrationPoint = point;

                                                upPointData.RefValue = pdata.InputUpDatas[j];
                                                downPointData.RefValue = upPointData.RefValue;

                                                upPointData.UUTValue = pdata.OutputUpDatas[j];
                                                downPointData.UUTValue = upPointData.UUTValue;
                                                // In up-only mode downDatas stays empty, so the
                                                // reversed copy after this loop adds nothing and
                                                // only the N up points reach the test.
                                                upDatas.Add(upPointData);
                                            }
                                        }
                                        //正压
                                        for (int j = 0; j < upDatas.Count; ++j)
                                        {
                                            ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upDatas[j]);
                                        }
                                        //负压
                                        for (int j = downDatas.Count - 1; j > -1; --j)
                                        {
                                            ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(downDatas[j]);
                                        }

                                    }
                                    // Here AsFoundData is used without a null check, unlike the
                                    // calibration-mode branch, so a record with no as-found test
                                    // would reach the catch at this line.
                                    this.calibrationRecord.AsFoundData.UUTInfo = this.calibrationRecord.UUTInfo;
                                    this.calibrationRecord.AsFoundData.Calculate();
                                    // With only the as-found test filled, its TestResult becomes
                                    // the record's CalibrationResult.
                                    this.calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;

                                    // The save, the record number and the count follow the same
                                    // order as in the calibration-mode branch.
                                    SaveToDataCenterAndDUT(this.calibrationRecord, taskGauge);
                                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                    ImportTaskCount++;
                                }
                            }
                        }
                    }
                }
                else //手动
                {
                    // asFoundResult and asLeftResult record whether a selection was found in each
                    // list. asFotFlag and asLefFlag hold each selection's stroke mode, using the
                    // same meaning as resultInfoFlag.
                    bool asFoundResult = false;
                    bool asLeftResult = false;
                    bool asFotFlag = false;
                    bool asLefFlag = false;
                    // Only the first selected as-found result is taken, and the break ignores any
                    // further selections. The same rule applies to as-left below.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // The loop stops at the first selected item. List order decides which
                        // as-found result is used when several are ticked.
                        foreach (TaskResultInfo item in taskSelect.FoundResultList)
                        {
                            if (item.IsSelected)
                            {
                                asFoundResult = true;
                                // If GetTaskAResult gives null here, the ProcessDatas read below
                                // throws and the task is reported through the catch. The automatic
                                // path returns quietly in the same case.
                                asFoundResultInfo = GetTaskAResult(item.TaskResultInstance.Id);
                                break;
                            }
                        }
                        if (asFoundResult)
                        {
                            // This is the same two-stroke test as in the automatic path, applied
                            // to the as-found result's first process data.
                            if (asFoundResultInfo.ProcessDatas[0].InputUpDatas != null && asFoundResultInfo.ProcessDatas[0].InputDownDatas != null
                                && asFoundResultInfo.ProcessDatas[0].InputDownDatas.Length == asFoundResultInfo.ProcessDatas[0].InputUpDatas.Length)
                            {
                                asFotFlag = false;
                            }
                            else
                            {
                                asFotFlag = true;
                            }
                        }
                    }

                    // The as-left list is scanned independently of the as-found list, so either
                    // one or both may supply a result.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        foreach (TaskResultInfo item in taskSelect.LeftResultList)
                        {
                            if (item.IsSelected)
                            {
                                asLeftResult = true;
                                // As on the as-found side, only the first selected as-left result
                                // is fetched.
                                asLeftResultInfo = GetTaskAResult(item.TaskResultInstance.Id);
                                break;
                            }
                        }
                        if (asLeftResult)
                        {
                            // The as-left stroke mode is worked out the same way, so it can be
                            // compared with the as-found mode below.
                            if (asLeftResultInfo.ProcessDatas[0].InputUpDatas != null && asLeftResultInfo.ProcessDatas[0].InputDownDatas != null
                                && asLeftResultInfo.ProcessDatas[0].InputDownDatas.Length == asLeftResultInfo.ProcessDatas[0].InputUpDatas.Length)
                            {
                                asLefFlag = false;
                            }
                            else
                            {
                                asLefFlag = true;
                            }
                        }
                    }
                    // Nothing selected in either list means nothing is imported, and the method
                    // returns with no message.
                    if (!asFoundResult && !asLeftResult)
                    {
                        return;
                    }
                    //判断导入的任务项是否合理否则不能导入
                    if (asFoundResult && asLeftResult)
                    {
                        // CalPoints are compared element by element, as raw values before
                        // floatToDouble. For example, {0, 5, 10} against {0, 5, 10} passes, while
                        // {0, 5, 12} returns at i = 2 and nothing is imported.
                        if (asFoundResultInfo.CalPoints.Length == asLeftResultInfo.CalPoints.Length)
                        {
                            for (int i = 0; i < asFoundResultInfo.CalPoints.Length; i++)
                            {
                                if (asFoundResultInfo.CalPoints[i] != asLeftResultInfo.CalPoints[i])
                                {
                                    return;
                                }
                            }
                        }
                        // Arrays of unequal length skip the loop above and fail here. A difference
                        // in stroke mode or in Repeats also ends the import with no message and no
                        // record.
                        if ((asFoundResultInfo.CalPoints.Length != asLeftResultInfo.CalPoints.Length) || (asFotFlag != asLefFlag) || (asFoundResultInfo.Repeats != asLeftResultInfo.Repeats))
                        {
                            return;
                        }
                        else
                        {
                            // After validation the two modes are equal, so either flag could be
                            // used. The as-found flag is taken.
                            resultInfoFlag = asFotFlag;
                        }
                    }

                    // With only one side selected, no cross-check is made and that side's own
                    // stroke mode applies.
                    if (asFoundResult && !asLeftResult)
                    {
                        resultInfoFlag = asFotFlag;
                    }
                    if (!asFoundResult && asLeftResult)
                    {
                        resultInfoFlag = asLefFlag;
                    }

                    //填充主要信息

                    if (asFoundResultInfo.InputStandardInfos != null)
                        InitCDPModuleInfo(asFoundResultInfo.InputStandardInfos);
                    else
                        InitCDPModuleInfo(asLeftResultInfo.InputStandardInfos);
                    // Here the record is initialised from the task itself, unlike the automatic
                    // path, which uses the result item.
                    InliCommonRecord(lab, taskSelect);

                    //导入正压或者正负压数据
                    if ((asFoundResult && asLeftResult) || (asFoundResult && !asLeftResult))
                    {
                        // The record is built from the as-found result whenever one is selected.
                        // The as-left result, if present, only adds readings to the same record.
                        this.calibrationRecord = CommonDigitalRecord(this.calibrationRecord, taskGauge, asFoundResultInfo);
                        //分别创建出一套数据
                        ObservableCollection<DigitalPressureGaugeSetPointData> upDatas =
                            new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        ObservableCollection<DigitalPressureGaugeSetPointData> downDatas =
                            new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // With no as-left selection, AsLeftData is cleared so the record carries
                        // only an as-found test. Later as-left access is therefore guarded by
                        // asLeftResult.
                        if (!asLeftResult)
                            this.calibrationRecord.AsLeftData = null;
                        // Cycles are driven by the as-found Repeats. With both sides selected,
                        // validation has already made it equal to the as-left Repeats.
                        for (int i = 0; i < asFoundResultInfo.Repeats; i++)
                        {
                            upDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            downDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            // Each as-found cycle reads its own process data, so ProcessDatas must
                            // hold at least Repeats entries.
                            DITestProcessData pdata = asFoundResultInfo.ProcessDatas[i];

                            for (int j = 0; j < asFoundResultInfo.CalPoints.Length; j++)
                            {
                                CalibrationPointInfo point = new CalibrationPointInfo();
                                point.SequenceNumber = j + 1;
                                point.Unit = taskGauge.InputInfo.Unit.Name;
                                double setPoint = this.floatToDouble(asFoundResultInfo.CalPoints[j]);
                                point.SetPoint = setPoint;

                                // The two-stroke branch reads both down arrays for every cycle,
                                // indexed by j.
                                if (!resultInfoFlag) //判断是否有正负压
                                {
                                    // The as-found points are built against AsFoundData, the test
                                    // they are copied into.
                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                    upPointData.SequenceNumber = j + 1;
                                    downPointData.SequenceNumber = asFoundResultInfo.CalPoints.Length * 2 - j;
                                    upPointData.CycleIndex = i + 1;
                                    downPointData.CycleIndex = i + 1;

                                    upPointData.DataDigits = pdata.OutputDecimals;
                                    downPointData.DataDigits = pdata.OutputDecimals;

                                    upPointData.CalibrationPoint = point;
                                    downPointData.CalibrationPoint = point;

                                    upPointData.RefValue = pdata.InputUpDatas[j];
                                    downPointData.RefValue = pdata.InputDownDatas[j];

                                    upPointData.UUTValue = pdata.OutputUpDatas[j];
                                    downPointData.UUTValue = pdata.OutputDownDatas[j];
                                    upDatas.Add(upPointData);
                                    downDatas.Add(downPointData);
                                }
                                else //只有正压
                                {
                                    // The as-found method is set to OneWay per point, and again
                                    // after the point loop.
                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                    upPointData.SequenceNumber = j + 1;
                                    downPointData.SequenceNumber = asFoundResultInfo.CalPoints.Length * 2 - j;
                                    upPointData.CycleIndex = i + 1;
                                    downPointData.CycleIndex = i + 1;

                                    upPointData.DataDigits = pdata.OutputDecimals;
                                    downPointData.DataDigits = pdata.OutputDecimals;

                                    upPointData.CalibrationPoint = point;
                                    downPointData.CalibrationPoint = point;

                                    upPointData.RefValue = pdata.InputUpDatas[j];
                                    downPointData.RefValue = upPointData.RefValue;

                                    upPointData.UUTValue = pdata.OutputUpDatas[j];
                                    downPointData.UUTValue = upPointData.UUTValue;
                                    upDatas.Add(upPointData);
                                    // In this up-stroke branch the down point is added to
                                    // downDatas, but in up-stroke mode only upDatas is copied into
                                    // the test data.
                                    downDatas.Add(downPointData);
                                }
                            }
                            // The per-cycle copy uses resultInfoFlag, which is the same for both
                            // sides after validation.
                            if (resultInfoFlag) //只有正压
                            {
                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                // AsLeftData was cleared above when no as-left result was
                                // selected, so every as-left access on this path is guarded by
                                // asLeftResult.
                                if (asLeftResult)
                                    this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                for (int j = 0; j < upDatas.Count; ++j)
                                {
                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upDatas[j]);
                                }
                            }
                            else //正负压都有
                            {
                                this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                if (asLeftResult)
                                    this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                //正压
                                for (int j = 0; j < upDatas.Count; ++j)
                                {
                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upDatas[j]);
                                }
                                //负压
                                for (int j = downDatas.Count - 1; j > -1; --j)
                                {
                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(downDatas[j]);
                                }
                            }
                        }
                        // The as-left readings are added only after all as-found cycles, into the
                        // same record that the as-found data went into.
                        if (asLeftResult)
                        {
                            // Cycle numbering for the as-left test restarts at 1, so both tests
                            // share the same CycleIndex values.
                            for (int i = 0; i < asLeftResultInfo.Repeats; i++)
                            {

                                upDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                downDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                // pdata is replaced by the real process data inside the check
                                // below, since this block already requires asLeftResult.
                                DITestProcessData pdata = new DITestProcessData();
                                if (asLeftResult)
                                {
                                    // Each as-left cycle reads its own process data from the
                                    // as-left result.
                                    pdata = asLeftResultInfo.ProcessDatas[i];
                                }
                                for (int j = 0; j < asLeftResultInfo.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                    point.SequenceNumber = j + 1;
                                    point.Unit = taskGauge.InputInfo.Unit.Name;
                                    double setPoint = this.floatToDouble(asLeftResultInfo.CalPoints[j]);
                                    point.SetPoint = setPoint;

                                    // Two-stroke as-left points here carry readings but no
                                    // DataDigits. Every other branch that has readings sets
                                    // DataDigits.
                                    if (!resultInfoFlag) //判断是否有正负压
                                    {
                                        // Two-stroke as-left points are built against AsLeftData
                                        // and get readings from both the up and down arrays.
                                        DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                        DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                        upPointData.SequenceNumber = j + 1;
                                        downPointData.SequenceNumber = asLeftResultInfo.CalPoints.Length * 2 - j;
                                        upPointData.CycleIndex = i + 1;
                                        downPointData.CycleIndex = i + 1;

                                        upPointData.CalibrationPoint = point;
                                        downPointData.CalibrationPoint = point;
                                        if (asLeftResult)
                                        {
                                            upPointData.RefValue = pdata.InputUpDatas[j];
                                            downPointData.RefValue = pdata.InputDownDatas[j];

                                            upPointData.UUTValue = pdata.OutputUpDatas[j];
                                            downPointData.UUTValue = pdata.OutputDownDatas[j];
                                        }
                                        upDatas.Add(upPointData);
                                        downDatas.Add(downPointData);
                                    }
                                    else //只有正压
                                    {
                                        // In up-only mode the as-found profile is set to OneWay
                                        // again, matching the value already set during the
                                        // as-found pass.
                                        this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                        DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                        upPointData.SequenceNumber = j + 1;
                                        downPointData.SequenceNumber = asLeftResultInfo.CalPoints.Length * 2 - j;
                                        upPointData.CycleIndex = i + 1;
                                        downPointData.CycleIndex = i + 1;

                                        // Up-only as-left points carry DataDigits from the cycle's
                                        // OutputDecimals.
                                        upPointData.DataDigits = pdata.OutputDecimals;
                                        downPointData.DataDigits = pdata.OutputDecimals;

                                        upPointData.CalibrationPoint = point;
                                        downPointData.CalibrationPoint = point;

                                        upPointData.RefValue = pdata.InputUpDatas[j];
                                        downPointData.RefValue = upPointData.RefValue;

                                        upPointData.UUTValue = pdata.OutputUpDatas[j];
                                        downPointData.UUTValue = upPointData.UUTValue;
                                        upDatas.Add(upPointData);
                                    }
                                }
                                // Both profiles are set once more after each as-left cycle, with
                                // the same value the as-found pass used.
                                if (resultInfoFlag) //只有正压
                                {
                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    for (int j = 0; j < upDatas.Count; ++j)
                                    {
                                        ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upDatas[j]);
                                    }
                                }
                                else //正负压都有
                                {
                                    // In two-stroke mode the as-left copy follows the same
                                    // up-then-reversed-down order, so both tests hold matching
                                    // sequences per cycle.
                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    //正压
                                    for (int j = 0; j < upDatas.Count; ++j)
                                    {
                                        ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upDatas[j]);
                                    }
                                    //负压
                                    for (int j = downDatas.Count - 1; j > -1; --j)
                                    {
                                        ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(downDatas[j]);
                                    }
                                }
                            }
                        }

                        // Calculate the as-found test, then as-left when present. The last one
                        // calculated sets CalibrationResult.
                        this.calibrationRecord.AsFoundData.UUTInfo = this.calibrationRecord.UUTInfo;
                        // As-found is calculated first. When an as-left result exists it is
                        // calculated next, and its TestResult replaces the as-found result in
                        // CalibrationResult.
                        this.calibrationRecord.AsFoundData.Calculate();
                        this.calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                        if (asLeftResult)
                        {
                            // The as-left test is only touched when it was kept, since AsLeftData
                            // is null otherwise.
                            this.calibrationRecord.AsLeftData.UUTInfo = this.calibrationRecord.UUTInfo;
                            this.calibrationRecord.AsLeftData.Calculate();
                            this.calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                        }
                        // One manual import saves exactly one record, whether one or both sides
                        // were selected.
                        SaveToDataCenterAndDUT(this.calibrationRecord, taskGauge);
                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                    else
                    {
                        // As-left only: the as-found test is removed, so the asFoundResult checks
                        // below are false and the as-found block never runs.
                        this.calibrationRecord = CommonDigitalRecord(this.calibrationRecord, taskGauge, asLeftResultInfo);
                        if (!asFoundResult)
                            this.calibrationRecord.AsFoundData = null;
                        ObservableCollection<DigitalPressureGaugeSetPointData> upDatas =
                            new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        ObservableCollection<DigitalPressureGaugeSetPointData> downDatas =
                            new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // With only an as-left result, the cycles follow its Repeats, and its
                        // ProcessDatas must cover every one of them.
                        for (int i = 0; i < asLeftResultInfo.Repeats; i++)
                        {
                            upDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            downDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            // The process data of the current cycle is taken from the as-left
                            // result.
                            DITestProcessData pdata = asLeftResultInfo.ProcessDatas[i];

                            for (int j = 0; j < asLeftResultInfo.CalPoints.Length; j++)
                            {
                                CalibrationPointInfo point = new CalibrationPointInfo();
                                point.SequenceNumber = j + 1;
                                point.Unit = taskGauge.InputInfo.Unit.Name;
                                double setPoint = this.floatToDouble(asLeftResultInfo.CalPoints[j]);
                                point.SetPoint = setPoint;
                                if (!resultInfoFlag) //判断有没有负压
                                {
                                    // These points are built against AsLeftData, the only test
                                    // kept on this path.
                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                    upPointData.SequenceNumber = j + 1;
                                    downPointData.SequenceNumber = asLeftResultInfo.CalPoints.Length * 2 - j;
                                    upPointData.CycleIndex = i + 1;
                                    downPointData.CycleIndex = i + 1;

                                    upPointData.DataDigits = pdata.OutputDecimals;
                                    downPointData.DataDigits = pdata.OutputDecimals;

                                    upPointData.CalibrationPoint = point;
                                    downPointData.CalibrationPoint = point;

                                    upPointData.RefValue = pdata.InputUpDatas[j];
                                    downPointData.RefValue = pdata.InputDownDatas[j];

                                    upPointData.UUTValue = pdata.OutputUpDatas[j];
                                    downPointData.UUTValue = pdata.OutputDownDatas[j];
                                    upDatas.Add(upPointData);
                                    downDatas.Add(downPointData);
                                    // The as-left method is set to Symmetric per point here, and
                                    // again after the point loop.
                                    this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                }
                                else
                                {
                                    // AsFoundData was cleared above, so its profile is written
                                    // only behind the asFoundResult guard.
                                    if (asFoundResult)
                                        this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                    DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsLeftData, point);
                                    upPointData.SequenceNumber = j + 1;
                                    downPointData.SequenceNumber = asLeftResultInfo.CalPoints.Length * 2 - j;
                                    upPointData.CycleIndex = i + 1;
                                    downPointData.CycleIndex = i + 1;

                                    // Up-only as-left points get DataDigits and both readings, but
                                    // only the up point is kept.
                                    upPointData.DataDigits = pdata.OutputDecimals;
                                    downPointData.DataDigits = pdata.OutputDecimals;

                                    upPointData.CalibrationPoint = point;
                                    downPointData.CalibrationPoint = point;

                                    upPointData.RefValue = pdata.InputUpDatas[j];
                                    downPointData.RefValue = upPointData.RefValue;

                                    upPointData.UUTValue = pdata.OutputUpDatas[j];
                                    downPointData.UUTValue = upPointData.UUTValue;
                                    upDatas.Add(upPointData);
                                }
                            }
                            // The as-left copy matches the two-stroke and up-only order used
                            // everywhere else in this method.
                            if (resultInfoFlag) //只有正压
                            {
                                if (asFoundResult)
                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                for (int j = 0; j < upDatas.Count; ++j)
                                {
                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upDatas[j]);
                                }
                            }
                            else //正负压都有
                            {
                                if (asFoundResult)
                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                // The as-left method is written once per cycle. It keeps the value
                                // chosen by resultInfoFlag.
                                this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                //正压
                                for (int j = 0; j < upDatas.Count; ++j)
                                {
                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upDatas[j]);
                                }
                                //负压
                                for (int j = downDatas.Count - 1; j > -1; --j)
                                {
                                    ((DigitalPressureGauge_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(downDatas[j]);
                                }
                            }

                        }
                        // Adds set points with no readings to as-found. This can only run when
                        // asFoundResult is true, and in that case the earlier branch would have
                        // been taken instead.
                        if (asFoundResult)
                        {
                            // The empty as-found points follow the as-found Repeats and CalPoints,
                            // without reading any process data.
                            for (int i = 0; i < asFoundResultInfo.Repeats; i++)
                            {
                                upDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                downDatas = new ObservableCollection<DigitalPressureGaugeSetPointData>();

                                for (int j = 0; j < asFoundResultInfo.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo point = new CalibrationPointInfo();
                                    point.SequenceNumber = j + 1;
                                    point.Unit = taskGauge.InputInfo.Unit.Name;
                                    double setPoint = this.floatToDouble(asFoundResultInfo.CalPoints[j]);
                                    point.SetPoint = setPoint;
                                    if (!resultInfoFlag) //判断有没有负压
                                    {
                                        // These points are built against AsFoundData with set
                                        // points but no readings.
                                        DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                        DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                        upPointData.SequenceNumber = j + 1;
                                        downPointData.SequenceNumber = asFoundResultInfo.CalPoints.Length * 2 - j;
                                        upPointData.CycleIndex = i + 1;
                                        downPointData.CycleIndex = i + 1;

                                        upPointData.CalibrationPoint = point;
                                        downPointData.CalibrationPoint = point;
                                        upDatas.Add(upPointData);
                                        downDatas.Add(downPointData);
                                    }
                                    else
                                    {
                                        this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        DigitalPressureGaugeSetPointData upPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                        DigitalPressureGaugeSetPointData downPointData = new DigitalPressureGaugeSetPointData(this.calibrationRecord.AsFoundData, point);
                                        upPointData.SequenceNumber = j + 1;
                                        downPointData.SequenceNumber = asFoundResultInfo.CalPoints.Length * 2 - j;
                                        upPointData.CycleIndex = i + 1;
                                        downPointData.CycleIndex = i + 1;

                                        upPointData.CalibrationPoint = point;
                                        downPointData.CalibrationPoint = point;
                                        upDatas.Add(upPointData);
                                    }
                                }
                                // Both profiles would be set to the same method the as-left pass
                                // used.
                                if (resultInfoFlag) //只有正压
                                {
                                    this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    //正压
                                    for (int j = 0; j < upDatas.Count; ++j)
                                    {
                                        ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upDatas[j]);
                                    }
                                }
                                else
                                {
                                    this.calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    this.calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    //正压
                                    for (int j = 0; j < upDatas.Count; ++j)
                                    {
                                        ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upDatas[j]);
                                    }
                                    //负压
                                    for (int j = downDatas.Count - 1; j > -1; --j)
                                    {
                                        ((DigitalPressureGauge_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(downDatas[j]);
                                    }
                                }
                            }
                        }
                        // As-found is calculated only when it exists, since the as-found test was
                        // cleared on this path.
                        if (asFoundResult)
                        {
                            this.calibrationRecord.AsFoundData.UUTInfo = this.calibrationRecord.UUTInfo;
                            this.calibrationRecord.AsFoundData.Calculate();
                            this.calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                        }
                        // The as-left test always exists here. It is calculated last, so its
                        // TestResult is the record's CalibrationResult.
                        this.calibrationRecord.AsLeftData.UUTInfo = this.calibrationRecord.UUTInfo;
                        this.calibrationRecord.AsLeftData.Calculate();
                        this.calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;

                        // The save, the record number and the count close this path in the same
                        // order as the others.
                        SaveToDataCenterAndDUT(this.calibrationRecord, taskGauge);
                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                }
            }
            catch (Exception e)
            {
                // The flag is cleared only on failure, and it is not set back within this method.
                // Record numbers already appended through the ref parameter stay in recordNos.
                this.IsTaskResultImported = false;
                // The title and the message text are both looked up through LanguageHelper by key.
                // The message puts the instrument's DeviceName before the localized text.
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // This uses taskSelect.TaskInstrument. If the exception came from a null
                // taskSelect, this line throws again inside the catch.
                string content = string.Format("{0} {1}", taskSelect.TaskInstrument.DeviceName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // Both strings are built before the lambda, which only captures them and shows the
                // box through DispatcherInvoke.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(title, content);
                });
                // The exception is logged after the message is queued, and it is not rethrown. The
                // caller goes on with its next task.
                Cal2Logger.Instance.Exception(e);
            }
        }
    }
}
