/*
 * Converts one task read from a pressure calibrator into saved pressure-transmitter calibration
 * records. readTask first fills the task's result lists, then the task instrument and each chosen
 * test result are fetched from HPCdeviceInstance with blocking calls. For each cycle, a result's
 * readings become pairs of rising and falling set-point entries. These pairs are appended to the
 * SourcePressureData of a record's as-found or as-left test, whose profiles also get a one-way or
 * symmetric division method. Each finished record copies its UUTInfo into the filled tests,
 * calculates them, saves through CalibrationDataBAO and reports its number through the caller's
 * ref string.
 */
using System;
using System.Text;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.EmbedTools;
using System.ComponentModel.Composition;
using Selbera.Comm.Devices.HPCTask;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;

using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Newtonsoft.Json;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using System.Windows;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// 任务导入助手首页
    /// </summary>
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Imports one scanned task from the calibrator as calibration records. When mode is false,
        /// every selected result in ResultList becomes its own record. When mode is true, at most
        /// one as-found and one as-left result are merged into a single record. Each saved record
        /// appends "[RecordNo]  " to recordNos and increments ImportTaskCount. Any exception is
        /// caught at the end and shown to the user, so a failed task never stops the caller's loop
        /// over other tasks.
        /// </summary>
        private void ImportTransmitterData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // The device queries sit inside the same try as the record building. A failed call to
            // the calibrator therefore ends in the same message as malformed data, and any record
            // not yet saved at that moment is dropped.
            try
            {
                // PIDataTask is read only to derive TIDataTask through a second cast. None of its
                // own members are used in this method.
                DIInstrumentPressure PIDataTask =null;
                // Result blocks until the device query finishes. If the task instrument is not a
                // pressure instrument, the "as" cast gives null, and the first member access below
                // throws into the catch block.
                PIDataTask = HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.Id).Result as DIInstrumentPressure;
                // TIDataTask is null when the instrument is not a transmitter. Its InputInfo.Unit
                // is read for every calibration point, so a non-transmitter task always ends in
                // the catch block.
                DIInstrumentPressureTransmitter TIDataTask = PIDataTask as DIInstrumentPressureTransmitter;
                // TDataTask receives the selected as-found result in standard-data mode. When no
                // as-found result is selected, this empty instance is kept but never read, because
                // the as-left-only branch builds everything from FDataTask.
                DITestResultInfo TDataTask = new DITestResultInfo();
                // FDataTask receives the selected as-left result in standard-data mode. It stays
                // this empty instance when no as-left result is selected.
                DITestResultInfo FDataTask = new DITestResultInfo();
                // DataTask is used by the per-result path only. On every iteration it is replaced
                // by a fresh instance and then by the fetched result.
                DITestResultInfo DataTask = new DITestResultInfo();
                // Result lists are only filled once per task. readTask is skipped when they have
                // already been read, so ResultList, FoundResultList and LeftResultList must be
                // populated before the branches below.
                if (!taskSelect.IsHaveReadTask)
                {
                    // readTask runs before either branch reads ResultList, FoundResultList or
                    // LeftResultList. This method never sets IsHaveReadTask itself, so whether a
                    // second import of the same task reads again depends on code outside this
                    // method.
                    readTask(taskSelect);//读取试验数据任务
                }

                // True means the result holds rising readings only. The falling reading at each
                // point is then a copy of the rising one, and ISO 17025 records are stored
                // one-way.
                bool containsISORising = false;
                // When mode is false, ResultList is walked and several records may be saved per
                // task. When mode is true, FoundResultList and LeftResultList are read instead and
                // at most one record is saved.
                if (!mode)//已试数据
                {
                    // An empty ResultList imports nothing and leaves recordNos and ImportTaskCount
                    // unchanged.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        // InliCommonRecord runs for every entry, selected or not. Only a selected
                        // entry leads to a device query, calculation and save; records built for
                        // unselected entries are discarded.
                        foreach (TaskResultInfo taskR in taskSelect.ResultList)
                        {
                            // Both fields are reset for every result, so the shape detected for
                            // one result never leaks into the next record.
                            DataTask = new DITestResultInfo();
                            containsISORising = false;
                            // A fresh record is built on every iteration, so each selected result
                            // is saved as a separate calibration record.
                            CalibrationRecord recordPTX = InliCommonRecord(lab);
                            // Unselected entries skip everything below, including the save, so
                            // they leave recordNos and ImportTaskCount unchanged.
                            if (taskR.IsSelected)
                            {
                                // Task.Result blocks the calling thread until the calibrator
                                // answers. A faulted query throws an AggregateException here, and
                                // the catch below reports it as a failed import of the whole task.
                                DataTask = HPCdeviceInstance.GetTaskAResult(taskR.TaskResultInstance.Id).Result;

                                // Rising-and-falling data needs both input arrays present and of
                                // equal length. A missing falling array, or a length mismatch,
                                // marks the result as rising-only. Only cycle 0 is inspected; the
                                // other cycles are assumed to have the same shape. ProcessDatas
                                // must hold at least one entry, or indexing throws into the catch
                                // block.
                                if (DataTask.ProcessDatas[0].InputUpDatas != null && DataTask.ProcessDatas[0].InputDownDatas != null && DataTask.ProcessDatas[0].InputDownDatas.Length == DataTask.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    // Example: five rising and five falling input readings in
                                    // cycle 0 keep the flag false, so the record stores
                                    // up-and-down data.
                                    containsISORising = false;
                                }
                                else
                                {
                                    // Example: five rising readings with a null falling array, or
                                    // five rising with four falling, set the flag. The falling
                                    // points later mirror the rising ones.
                                    containsISORising = true;
                                }
                                //processData
                                recordPTX = CommonTransmitterRecord(recordPTX, TIDataTask, DataTask);
                                // _ptBySet collects the rising points of one cycle and _aptBySet
                                // the falling points. These first instances are replaced at the
                                // start of every cycle loop below, and stay empty only when no
                                // loop runs.
                                ObservableCollection<PressureTransmitterSetPointData> _ptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                // _aptBySet is filled in set-point order, from the lowest index
                                // upward. It is appended in reverse, so the falling half follows
                                // the rising half.
                                ObservableCollection<PressureTransmitterSetPointData> _aptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                // The detailed split into as-found and as-left data applies in
                                // calibration mode or for ISO 17025 records. Otherwise the else
                                // branch fills only as-found data, always as symmetric up-and-down
                                // points.
                                if (GlobalParam.Instance.IsCalibrationMode || recordPTX.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    #region UpDown  NONISO

                                    // For INCREMENTAL results, the measured readings go into
                                    // as-left data. As-found data receives points with set points
                                    // only and no readings.
                                    if (DataTask.ResultType == TaskResultTypes.INCREMENTAL)
                                    {
                                        // ProcessDatas must hold at least Repeats entries, or
                                        // ProcessDatas[cycle] throws and the whole task is
                                        // reported as failed.
                                        for (int cycle = 0; cycle < DataTask.Repeats; cycle++)
                                        {
                                            // The lists are recreated each cycle, so every cycle
                                            // contributes its own rising and falling block to
                                            // SourcePressureData.
                                            _ptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                            _aptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                            // The process data for a cycle is picked by the cycle
                                            // index. With Repeats 3 the cycles read
                                            // ProcessDatas[0], [1] and [2], so readings of
                                            // different cycles never mix.
                                            DITestProcessData pro = DataTask.ProcessDatas[cycle];
                                            // CalPoints fixes the number of set points per
                                            // direction. An empty CalPoints gives no points for
                                            // any cycle, yet the record is still calculated and
                                            // saved.
                                            for (int index = 0; index < DataTask.CalPoints.Length; index++)
                                            {
                                                // A new CalibrationPointInfo is made for each set
                                                // point and cycle. The rising and falling point of
                                                // that set point both reference this one instance,
                                                // so a later change to it shows on both.
                                                CalibrationPointInfo info = new CalibrationPointInfo();
                                                // This number counts set points 1..N and is shared
                                                // by both directions. The point SequenceNumber below
                                                // is different: it runs to 2N.
                                                info.SequenceNumber = index + 1;
                                                // The unit comes from the transmitter's input
                                                // definition rather than from the result, so every
                                                // point built from this task carries the same unit
                                                // name.
                                                info.Unit = TIDataTask.InputInfo.Unit.Name;
                                                // Set points come from the device as float and are
                                                // widened to double, so a set point such as 0.1f
                                                // keeps float precision, not the exact decimal.
                                                double value = floatToDouble(DataTask.CalPoints[index]);
                                                info.SetPoint = value;

                                                // Each rising and falling reading array must hold at
                                                // least as many entries as CalPoints, because index
                                                // runs over CalPoints.Length.
                                                if (!containsISORising)
                                                {
                                                    // Both points of a pair are created against
                                                    // AsLeftData, the same test their lists are later
                                                    // appended to.
                                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                                    // lhs_pd_100_0 is the falling partner of the same
                                                    // set point. Throughout this method the _0 suffix
                                                    // holds the falling point of a pair.
                                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                                    lhs_pd_100.SequenceNumber = index + 1;
                                                    // Falling points are numbered after all rising ones,
                                                    // counting down. With 5 set points, index 0..4 gives
                                                    // rising numbers 1..5 and falling numbers 10..6.
                                                    // Once the falling list is appended in reverse, the
                                                    // sequence reads 1..10 in test order.
                                                    lhs_pd_100_0.SequenceNumber = 2 * DataTask.CalPoints.Length - index;
                                                    // CycleIndex is one-based: cycle 0 is stored as 1,
                                                    // so Repeats 3 yields cycle indices 1, 2 and 3.
                                                    lhs_pd_100.CycleIndex = cycle + 1;
                                                    // Both points of a pair share the cycle index. This
                                                    // separates the identical sequence numbers that each
                                                    // cycle block reuses.
                                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                                    lhs_pd_100.CalibrationPoint = info;
                                                    lhs_pd_100_0.CalibrationPoint = info;
                                                    // The falling arrays are indexed by set point, not
                                                    // by test order: InputDownDatas[index] is the
                                                    // falling reading at CalPoints[index]. The points
                                                    // are put into test order only when they are
                                                    // appended.
                                                    lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                                    // Example: with CalPoints 0, 50, 100, the falling
                                                    // point for 50 reads InputDownDatas[1] and is
                                                    // numbered 2 * 3 - 1 = 5.
                                                    lhs_pd_100_0.RefValue = pro.InputDownDatas[index];
                                                    // The shape check above looks only at the input
                                                    // arrays. The output arrays are read at the same
                                                    // index without any check of their own.
                                                    lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                                    lhs_pd_100_0.UUTValue = pro.OutputDownDatas[index];
                                                    // Reference EMF is only derived for
                                                    // electrical-output transmitters. For other signal
                                                    // types, RefEMF and RefEMFString stay at their
                                                    // defaults.
                                                    if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        // RefValue must be assigned before this line,
                                                        // because the EMF is computed from the point's own
                                                        // reference value.
                                                        lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                                        // The EMF text is rounded to the reference decimal
                                                        // digits of the test data the point belongs to, not
                                                        // of the record.
                                                        lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                                        // The falling EMF comes from the falling reference
                                                        // value, so rising and falling EMF differ whenever
                                                        // the two readings differ.
                                                        lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                                        // The falling point rounds with its own TestData's
                                                        // digits, which are read separately from the rising
                                                        // point's.
                                                        lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                                    }
                                                    // The pair is only collected here. Nothing reaches
                                                    // SourcePressureData until every set point of the
                                                    // cycle is built.
                                                    _ptBySet.Add(lhs_pd_100);
                                                    _aptBySet.Add(lhs_pd_100_0);
                                                }
                                                else
                                                {
                                                    // This branch builds the pair exactly like the one
                                                    // above, except that no falling reading exists, so
                                                    // the falling point takes its values from the rising
                                                    // one.
                                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                                    lhs_pd_100.SequenceNumber = index + 1;
                                                    // The falling point keeps its 2N - index number even
                                                    // for rising-only data. In the one-way case it is
                                                    // never stored, so only the numbers 1..N remain.
                                                    lhs_pd_100_0.SequenceNumber = 2 * DataTask.CalPoints.Length - index;
                                                    lhs_pd_100.CycleIndex = cycle + 1;
                                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                                    lhs_pd_100.CalibrationPoint = info;
                                                    lhs_pd_100_0.CalibrationPoint = info;
                                                    // Only the rising input array is read here.
                                                    // InputDownDatas may be missing or shorter in this
                                                    // branch.
                                                    lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                                    // With rising-only data, the falling point mirrors
                                                    // the rising reference and UUT value. Symmetric
                                                    // storage then still gets a falling value at every
                                                    // set point.
                                                    lhs_pd_100_0.RefValue = lhs_pd_100.RefValue;
                                                    // UUTValue is taken from the rising output array
                                                    // only. OutputDownDatas is not read in this branch.
                                                    lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                                    lhs_pd_100_0.UUTValue = lhs_pd_100.UUTValue;
                                                    // Both EMF values here are computed from the same
                                                    // RefValue, so the falling point's EMF is derived
                                                    // from the rising reading.
                                                    if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                                        lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                                        lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                                        lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                                    }
                                                    // The mirrored pair is collected here. The storage
                                                    // choice after the loop decides whether the falling
                                                    // half is kept.
                                                    _ptBySet.Add(lhs_pd_100);
                                                    _aptBySet.Add(lhs_pd_100_0);
                                                }
                                            }
                                            // One-way storage needs both rising-only data and an
                                            // ISO 17025 record. Rising-only data on any other
                                            // standard is stored symmetric, with the mirrored
                                            // falling points.
                                            if (containsISORising && recordPTX.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                // Both as-left and as-found profiles get the same
                                                // division method, so the two tests of one record
                                                // are always laid out alike. The assignment repeats
                                                // every cycle with the same value.
                                                recordPTX.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                recordPTX.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                // One-way storage keeps only the rising points. The
                                                // falling list built above is dropped.
                                                for (int igArr = 0; igArr < _ptBySet.Count; igArr++)
                                                {
                                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet[igArr]);
                                                }
                                            }
                                            else
                                            {
                                                // These assignments repeat every cycle, but the
                                                // branch taken cannot change between cycles. Both
                                                // the rising-only flag and the record's standard are
                                                // fixed for the result.
                                                recordPTX.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                recordPTX.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                // Example for N = 3: each cycle appends rising
                                                // points numbered 1, 2, 3, then falling points taken
                                                // from index 2, 1, 0 with numbers 4, 5, 6. The next
                                                // cycle appends another six with the next
                                                // CycleIndex.
                                                for (int igArr = 0; igArr < _ptBySet.Count; igArr++)
                                                {
                                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet[igArr]);
                                                }
                                                // The falling list is appended last to first. Points
                                                // then run from the highest set point index back to
                                                // the first, matching their SequenceNumber order
                                                // (N+1..2N).
                                                for (int igArr = _aptBySet.Count - 1; igArr > -1; igArr--)
                                                {
                                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_aptBySet[igArr]);
                                                }
                                            }
                                        }
                                        // As-found data gets the same point layout and cycle count
                                        // as as-left, but with no readings. Calculate therefore
                                        // runs on points whose values are unset.
                                        for (int cycle = 0; cycle < DataTask.Repeats; cycle++)
                                        {
                                            //未知输入未知输出
                                            _ptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                            _aptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                            for (int index = 0; index < DataTask.CalPoints.Length; index++)
                                            {
                                                // These CalibrationPointInfo objects are separate
                                                // from the as-left ones, so the two tests do not
                                                // share point info instances.
                                                CalibrationPointInfo info = new CalibrationPointInfo();
                                                info.SequenceNumber = index + 1;
                                                // Placeholders carry the same unit as the measured
                                                // points, so both tests of the record agree on
                                                // units.
                                                info.Unit = TIDataTask.InputInfo.Unit.Name;
                                                double value = floatToDouble(DataTask.CalPoints[index]);
                                                info.SetPoint = value;
                                                // Both branches build identical placeholder points.
                                                // The rising-only flag only matters for how they are
                                                // appended below.
                                                if (!containsISORising)
                                                {
                                                    // No RefValue, UUTValue or EMF is assigned to these
                                                    // points. They keep whatever defaults the
                                                    // PressureTransmitterSetPointData constructor gives
                                                    // them.
                                                    var lhs_pd_100F = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                                    PressureTransmitterSetPointData lhs_pd_100_0F = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                                    lhs_pd_100F.SequenceNumber = index + 1;
                                                    // The numbering mirrors the as-left points, so pair
                                                    // k of as-found lines up with pair k of as-left.
                                                    lhs_pd_100_0F.SequenceNumber = 2 * DataTask.CalPoints.Length - index;
                                                    lhs_pd_100F.CycleIndex = cycle + 1;
                                                    lhs_pd_100_0F.CycleIndex = cycle + 1;
                                                    lhs_pd_100F.CalibrationPoint = info;
                                                    lhs_pd_100_0F.CalibrationPoint = info;
                                                    _ptBySet.Add(lhs_pd_100F);
                                                    _aptBySet.Add(lhs_pd_100_0F);
                                                }
                                                else
                                                {
                                                    var lhs_pd_100F = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                                    PressureTransmitterSetPointData lhs_pd_100_0F = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                                    lhs_pd_100F.SequenceNumber = index + 1;
                                                    lhs_pd_100_0F.SequenceNumber = 2 * DataTask.CalPoints.Length - index;
                                                    lhs_pd_100F.CycleIndex = cycle + 1;
                                                    lhs_pd_100_0F.CycleIndex = cycle + 1;
                                                    lhs_pd_100F.CalibrationPoint = info;
                                                    lhs_pd_100_0F.CalibrationPoint = info;
                                                    _ptBySet.Add(lhs_pd_100F);
                                                    _aptBySet.Add(lhs_pd_100_0F);
                                                }
                                            }
                                            // This uses the same one-way/symmetric rule as the
                                            // as-left block above. The division method set there
                                            // also covers this data.
                                            if (containsISORising && recordPTX.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                // Only the rising placeholders are stored here,
                                                // matching the one-way as-left layout of the same
                                                // record.
                                                for (int igArr = 0; igArr < _ptBySet.Count; igArr++)
                                                {
                                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet[igArr]);
                                                }
                                            }
                                            else
                                            {
                                                for (int igArr = 0; igArr < _ptBySet.Count; igArr++)
                                                {
                                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet[igArr]);
                                                }
                                                // The reverse loop ends at index 0 because igArr >
                                                // -1, so every falling placeholder is appended
                                                // exactly once.
                                                for (int igArr = _aptBySet.Count - 1; igArr > -1; igArr--)
                                                {
                                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_aptBySet[igArr]);
                                                }
                                            }
                                        }
                                    }
                                    #endregion

                                    #region UP

                                    // For DIRECT results, the readings go into as-found data and
                                    // as-left receives set-point-only points: the reverse of
                                    // INCREMENTAL. A result type that is neither of the two adds
                                    // no points at all, but the record is still calculated and
                                    // saved below.
                                    if (DataTask.ResultType == TaskResultTypes.DIRECT)
                                    {
                                        #region UpDown
                                        for (int cycle = 0; cycle < DataTask.Repeats; cycle++)
                                        {
                                            _ptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                            _aptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                            // Each cycle reads its own process data, so
                                            // ProcessDatas needs at least Repeats entries.
                                            DITestProcessData pro = DataTask.ProcessDatas[cycle];
                                            for (int index = 0; index < DataTask.CalPoints.Length; index++)
                                            {
                                                CalibrationPointInfo info = new CalibrationPointInfo();
                                                info.SequenceNumber = index + 1;
                                                info.Unit = TIDataTask.InputInfo.Unit.Name;
                                                double value = floatToDouble(DataTask.CalPoints[index]);
                                                info.SetPoint = value;
                                                if (!containsISORising)
                                                {
                                                    //目前只支持设定值也在数据里的情景
                                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsFoundData,info);//输出约定向按设定点步序
                                                    // For DIRECT results, the pair is created against
                                                    // AsFoundData, the test its lists are appended to.
                                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);//输出约定向反设定点步序
                                                    // The rising point's number is its set-point index
                                                    // plus one.
                                                    lhs_pd_100.SequenceNumber = index + 1;
                                                    lhs_pd_100_0.SequenceNumber = 2*DataTask.CalPoints.Length-index;
                                                    lhs_pd_100.CycleIndex = cycle + 1;
                                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                                    lhs_pd_100.CalibrationPoint = info;
                                                    lhs_pd_100_0.CalibrationPoint = info;
                                                    // The rising reference and UUT readings fill the
                                                    // as-found point at the same set-point index as in
                                                    // the INCREMENTAL path.
                                                    lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                                    lhs_pd_100_0.RefValue = pro.InputDownDatas[index];
                                                    lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                                    lhs_pd_100_0.UUTValue = pro.OutputDownDatas[index];
                                                    if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                                        lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                                        lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                                        lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                                    }
                                                    // As in every loop, rising points go into _ptBySet
                                                    // and falling points into _aptBySet. They are
                                                    // appended in test order after the loop.
                                                    _ptBySet.Add(lhs_pd_100);
                                                    _aptBySet.Add(lhs_pd_100_0);
                                                }
                                                else//ISO
                                                {
                                                    // Rising-only DIRECT data: the pair is built as
                                                    // above, with the falling values copied from the
                                                    // rising point.
                                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                                    lhs_pd_100.SequenceNumber = index + 1;
                                                    lhs_pd_100_0.SequenceNumber = 2*DataTask.CalPoints.Length - index;
                                                    lhs_pd_100.CycleIndex = cycle + 1;
                                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                                    lhs_pd_100.CalibrationPoint = info;
                                                    lhs_pd_100_0.CalibrationPoint = info;
                                                    // Only InputUpDatas is read for rising-only DIRECT
                                                    // data.
                                                    lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                                    // Rising-only data: the falling point copies the
                                                    // rising values so that every set point has a pair.
                                                    lhs_pd_100_0.RefValue = lhs_pd_100.RefValue;
                                                    lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                                    lhs_pd_100_0.UUTValue = lhs_pd_100.UUTValue;
                                                    if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                                        lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                                        lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                                        lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                                    }
                                                    _ptBySet.Add(lhs_pd_100);
                                                    _aptBySet.Add(lhs_pd_100_0);
                                                }
                                            }
                                            // One-way only when rising-only data meets an ISO
                                            // 17025 record. Both profiles are switched together so
                                            // as-left matches as-found.
                                            if (containsISORising && recordPTX.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                // The as-found profile is set first here, because
                                                // as-found holds the readings for DIRECT results.
                                                // The as-left profile follows so that both tests
                                                // match.
                                                recordPTX.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                recordPTX.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                // In one-way mode, each cycle appends only its N
                                                // rising points.
                                                for (int igArr = 0; igArr < _ptBySet.Count; igArr++)
                                                {
                                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet[igArr]);
                                                }
                                            }
                                            else
                                            {
                                                // Example: an ISO 17025 record with full up-and-down
                                                // data still lands here, because one-way storage
                                                // also needs rising-only data.
                                                recordPTX.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                recordPTX.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                // Per cycle, rising points come first in set-point
                                                // order, then the falling ones reversed.
                                                for (int igArr = 0; igArr < _ptBySet.Count; igArr++)
                                                {
                                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet[igArr]);
                                                }
                                                // The reverse order makes the falling half run from
                                                // the top set point downward, with sequence numbers
                                                // N+1..2N.
                                                for (int igArr = _aptBySet.Count - 1; igArr > -1; igArr--)
                                                {
                                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_aptBySet[igArr]);
                                                }
                                            }
                                            //Up 处理结束
                                        }
                                        #endregion
                                        //Down
                                        for (int cycle = 0; cycle < DataTask.Repeats; cycle++)
                                        {
                                            //未知输入未知输出
                                            _ptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                            // As-left points carry set points but no readings for
                                            // DIRECT results.
                                            _aptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                            // The as-left placeholders use the same CalPoints and
                                            // Repeats as the as-found readings, so both tests end
                                            // with the same number of points per cycle.
                                            for (int index = 0; index < DataTask.CalPoints.Length; index++)
                                            {
                                                CalibrationPointInfo info = new CalibrationPointInfo();
                                                info.SequenceNumber = index + 1;
                                                info.Unit = TIDataTask.InputInfo.Unit.Name;
                                                double value = floatToDouble(DataTask.CalPoints[index]);
                                                info.SetPoint = value;
                                                if (!containsISORising)
                                                {
                                                    //目前只支持设定值也在数据里的情景
                                                    var lhs_pd_100F = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                                    // The falling placeholder is numbered 2N - index,
                                                    // the same as the falling as-found point it
                                                    // corresponds to.
                                                    PressureTransmitterSetPointData lhs_pd_100_0F = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                                    lhs_pd_100F.SequenceNumber = index + 1;
                                                    lhs_pd_100_0F.SequenceNumber = 2 * DataTask.CalPoints.Length - index;
                                                    lhs_pd_100F.CycleIndex = cycle + 1;
                                                    lhs_pd_100_0F.CycleIndex = cycle + 1;
                                                    lhs_pd_100F.CalibrationPoint = info;
                                                    lhs_pd_100_0F.CalibrationPoint = info;
                                                    _ptBySet.Add(lhs_pd_100F);
                                                    _aptBySet.Add(lhs_pd_100_0F);
                                                }
                                                else//ISO
                                                {
                                                    // The rising-only branch builds the same
                                                    // placeholders as the branch above. Only the
                                                    // appending step below depends on the flag.
                                                    var lhs_pd_100F = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                                    PressureTransmitterSetPointData lhs_pd_100_0F = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                                    lhs_pd_100F.SequenceNumber = index + 1;
                                                    lhs_pd_100_0F.SequenceNumber = 2 * DataTask.CalPoints.Length - index;
                                                    lhs_pd_100F.CycleIndex = cycle + 1;
                                                    lhs_pd_100_0F.CycleIndex = cycle + 1;
                                                    lhs_pd_100F.CalibrationPoint = info;
                                                    lhs_pd_100_0F.CalibrationPoint = info;
                                                    _ptBySet.Add(lhs_pd_100F);
                                                    _aptBySet.Add(lhs_pd_100_0F);
                                                }
                                            }
                                            // The division method set by the as-found loop above
                                            // also applies to this as-left data.
                                            if (containsISORising && recordPTX.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                // In the one-way layout, only rising as-left
                                                // placeholders are stored, as for the as-found
                                                // readings.
                                                for (int igArr = 0; igArr < _ptBySet.Count; igArr++)
                                                {
                                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet[igArr]);
                                                }
                                            }
                                            else
                                            {
                                                // Rising placeholders are appended in set-point
                                                // order, then falling ones in reverse. This repeats
                                                // the test-order layout of the as-found data.
                                                for (int igArr = 0; igArr < _ptBySet.Count; igArr++)
                                                {
                                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet[igArr]);
                                                }
                                                for (int igArr = _aptBySet.Count - 1; igArr > -1; igArr--)
                                                {
                                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_aptBySet[igArr]);
                                                }
                                            }
                                        }


                                    }
                                    #endregion

                                    // As-found is calculated first and as-left last. When both
                                    // exist, the record's CalibrationResult ends up as the as-left
                                    // test result.
                                    if (recordPTX.AsFoundData != null)
                                    {
                                        // UUTInfo is assigned before Calculate, so the calculation
                                        // runs against this record's unit-under-test information.
                                        recordPTX.AsFoundData.UUTInfo = recordPTX.UUTInfo;                                        
                                        // Calculate sees every cycle block appended above. With N
                                        // = 5 and Repeats 2 in a symmetric layout, that is 20
                                        // points per test.
                                        recordPTX.AsFoundData.Calculate();
                                        recordPTX.CalibrationInfo.CalibrationResult = recordPTX.AsFoundData.TestResult;
                                    }
                                    if (recordPTX.AsLeftData != null)
                                    {
                                        recordPTX.AsLeftData.UUTInfo = recordPTX.UUTInfo;                                        
                                        // For INCREMENTAL results this as-left calculation runs on
                                        // the measured readings. For DIRECT results it runs on the
                                        // reading-free placeholders.
                                        recordPTX.AsLeftData.Calculate();
                                        recordPTX.CalibrationInfo.CalibrationResult = recordPTX.AsLeftData.TestResult;
                                    }
                                    // The record is saved only after both tests are calculated, so
                                    // the stored result already reflects them.
                                    CalibrationDataBAO.SaveForDataCenter(recordPTX);
                                    // Record numbers accumulate across calls through the ref
                                    // string, each written as "[number]" followed by two spaces.
                                    recordNos += string.Format("[{0}]  ", recordPTX.CalibrationInfo.RecordNo);
                                    // ImportTaskCount counts saved records, not tasks. One task
                                    // can add several.
                                    ImportTaskCount++;
                                }
                                else
                                {
                                    //加解析点
                                    recordPTX.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    #region UpDown  NONISO


                                    // Outside calibration mode and ISO 17025, only as-found data
                                    // is filled. It is always symmetric, whatever the result type.
                                    // Rising-only data is still stored with mirrored falling
                                    // points.
                                    for (int cycle = 0; cycle < DataTask.Repeats; cycle++)
                                    {
                                        // Each cycle starts with empty lists, so every cycle adds
                                        // its own 2N points to the as-found test.
                                        _ptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                        _aptBySet = new ObservableCollection<PressureTransmitterSetPointData>();
                                        // At least Repeats process data entries are required here
                                        // as well.
                                        DITestProcessData pro = DataTask.ProcessDatas[cycle];
                                        // Every cycle covers all CalPoints. With N set points and
                                        // Repeats R, the as-found test ends with 2 * N * R points;
                                        // for example, 5 and 3 give 30.
                                        for (int index = 0; index < DataTask.CalPoints.Length; index++)
                                        {
                                            // A fresh CalibrationPointInfo is made for each set
                                            // point and cycle, and is shared by the rising and
                                            // falling point built from it.
                                            CalibrationPointInfo info = new CalibrationPointInfo();
                                            info.SequenceNumber = index + 1;
                                            info.Unit = TIDataTask.InputInfo.Unit.Name;
                                            // Set points are converted again in every cycle, which
                                            // gives every cycle identical set-point values.
                                            double value = floatToDouble(DataTask.CalPoints[index]);
                                            info.SetPoint = value;

                                            if (!containsISORising)
                                            {
                                                // Both points of each pair are created against
                                                // AsFoundData, the test they are appended to.
                                                var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                                PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                                lhs_pd_100.SequenceNumber = index + 1;
                                                // Example for N = 6: index 0 gives falling number 12
                                                // and index 5 gives 7.
                                                lhs_pd_100_0.SequenceNumber = 2 * DataTask.CalPoints.Length - index;
                                                lhs_pd_100.CycleIndex = cycle + 1;
                                                lhs_pd_100_0.CycleIndex = cycle + 1;
                                                lhs_pd_100.CalibrationPoint = info;
                                                lhs_pd_100_0.CalibrationPoint = info;
                                                // Readings are placed as in the other paths: index
                                                // picks the set point in both the rising and the
                                                // falling arrays.
                                                lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                                lhs_pd_100_0.RefValue = pro.InputDownDatas[index];
                                                lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                                lhs_pd_100_0.UUTValue = pro.OutputDownDatas[index];
                                                if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                {
                                                    lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                                    lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                                    lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                                    lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                                }
                                                _ptBySet.Add(lhs_pd_100);
                                                _aptBySet.Add(lhs_pd_100_0);

                                            }
                                            else
                                            {
                                                // Rising-only pairs copy the rising reference and
                                                // UUT value into the falling point.
                                                var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                                PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                                lhs_pd_100.SequenceNumber = index + 1;
                                                lhs_pd_100_0.SequenceNumber = 2 * DataTask.CalPoints.Length - index;
                                                lhs_pd_100.CycleIndex = cycle + 1;
                                                lhs_pd_100_0.CycleIndex = cycle + 1;
                                                lhs_pd_100.CalibrationPoint = info;
                                                lhs_pd_100_0.CalibrationPoint = info;
                                                lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                                // Example: a rising reference of 2.0 at set point 2
                                                // gives the falling point at set point 2 a reference
                                                // of 2.0 as well.
                                                lhs_pd_100_0.RefValue = lhs_pd_100.RefValue;
                                                lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                                lhs_pd_100_0.UUTValue = lhs_pd_100.UUTValue;
                                                if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                {
                                                    lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                                    lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                                    lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                                    lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                                }
                                                _ptBySet.Add(lhs_pd_100);
                                                _aptBySet.Add(lhs_pd_100_0);

                                            }
                                        }

                                        // Rising points are appended in order, then falling points
                                        // in reverse, giving sequence 1..2N per cycle.
                                        for (int igArr = 0; igArr < _ptBySet.Count; igArr++)
                                        {
                                            (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet[igArr]);
                                        }
                                        // Example for N = 4: the falling points in _aptBySet are
                                        // numbered 8, 7, 6, 5 and are appended from the end. The
                                        // stored order after rising 1..4 is therefore 5, 6, 7, 8.
                                        for (int igArr = _aptBySet.Count - 1; igArr > -1; igArr--)
                                        {
                                            (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_aptBySet[igArr]);
                                        }

                                    }
                                    // Only as-found is calculated here, so the record's result is
                                    // the as-found test result. As-left data is left untouched.
                                    recordPTX.AsFoundData.UUTInfo = recordPTX.UUTInfo;                                    
                                    recordPTX.AsFoundData.Calculate();
                                    recordPTX.CalibrationInfo.CalibrationResult = recordPTX.AsFoundData.TestResult;
                                    CalibrationDataBAO.SaveForDataCenter(recordPTX);
                                    // Each selected result adds its own bracketed record number,
                                    // in ResultList order.
                                    recordNos += string.Format("[{0}]  ", recordPTX.CalibrationInfo.RecordNo);
                                    ImportTaskCount++;

                                    #endregion
                                }

                            }
                        }
                    }
                }
                else//标准数据
                {
                    // Standard-data mode takes at most one selected as-found result and one
                    // selected as-left result, and merges them into one record.
                    bool containsResult = false;//标准器数据
                    // containsISO is set when the as-found result is rising-only. It stays false
                    // when no as-found result is selected.
                    bool containsISO = false;
                    // containsISO17025rising is the same flag for the as-left result. It likewise
                    // stays false when no as-left result is selected.
                    bool containsISO17025rising = false;
                    // An empty FoundResultList leaves containsResult false and TDataTask as the
                    // empty instance.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // Only the first selected entry is used. Further selected entries in the
                        // list are ignored by the break.
                        foreach (TaskResultInfo taskR in taskSelect.FoundResultList)
                        {
                            // Unselected entries in FoundResultList are skipped without a device
                            // query.
                            if (taskR.IsSelected)
                            {
                                // containsResult records that TDataTask now holds a fetched
                                // result. Every later use of TDataTask is gated on it.
                                containsResult = true;
                                // As in the per-result path, Result blocks until the calibrator
                                // returns the as-found result.
                                TDataTask = HPCdeviceInstance.GetTaskAResult(taskR.TaskResultInstance.Id).Result;
                                // The break stops at the first selected as-found entry, so list
                                // order decides which one is imported when several are selected.
                                break;
                            }
                        }
                        // The shape check runs only on a fetched result. The placeholder TDataTask
                        // is never inspected.
                        if (containsResult)
                        {
                            // This uses the same rising-only test as the per-result path: a
                            // missing falling array or a length mismatch in cycle 0.
                            if (TDataTask.ProcessDatas[0].InputUpDatas == null || TDataTask.ProcessDatas[0].InputDownDatas == null || TDataTask.ProcessDatas[0].InputDownDatas.Length != TDataTask.ProcessDatas[0].InputUpDatas.Length)
                            {
                                // Example: a fetched as-found result whose cycle 0 has a null
                                // InputDownDatas sets containsISO.
                                containsISO = true;
                            }
                        }
                    }
                    // As-left presence and shape are tracked separately, so the two results can be
                    // compared before they are merged.
                    bool containsResult_LEFT = false;
                    // An empty LeftResultList leaves containsResult_LEFT false and FDataTask as
                    // the empty instance.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        foreach (TaskResultInfo taskR in taskSelect.LeftResultList)
                        {
                            if (taskR.IsSelected)
                            {
                                // containsResult_LEFT marks that an as-left result was fetched. It
                                // gates every later read of FDataTask's process data.
                                containsResult_LEFT = true;
                                // FDataTask holds the as-left result, despite the name used for
                                // the as-found data elsewhere.
                                FDataTask = HPCdeviceInstance.GetTaskAResult(taskR.TaskResultInstance.Id).Result;
                                // As on the as-found side, only the first selected as-left entry
                                // counts.
                                break;
                            }
                        }
                        if (containsResult_LEFT)
                        {
                            // This is the same rising-only test as for as-found, applied to cycle
                            // 0 of the as-left result.
                            if (FDataTask.ProcessDatas[0].InputUpDatas == null || FDataTask.ProcessDatas[0].InputDownDatas == null || FDataTask.ProcessDatas[0].InputDownDatas.Length != FDataTask.ProcessDatas[0].InputUpDatas.Length)
                            {
                                // Example: an as-left result with three rising and two falling
                                // readings in cycle 0 sets this flag.
                                containsISO17025rising = true;
                            }
                        }

                    }
                    // Nothing selected on either side: the method returns without a record, a
                    // message or any count change.
                    if (!containsResult && !containsResult_LEFT)
                        return;

                    // Both results must describe the same test before they are combined. They need
                    // the same set points in the same order, the same shape and the same repeats.
                    // Any mismatch returns silently with no record and no message.
                    if (containsResult & containsResult_LEFT)
                    {
                        // The set points are compared one by one only when the counts match. A
                        // count mismatch skips this loop and is caught by the check below.
                        if (TDataTask.CalPoints.Length == FDataTask.CalPoints.Length)
                        {
                            // The comparison walks every index, so the first differing set point
                            // ends the import.
                            for (int index = 0; index < TDataTask.CalPoints.Length; index++)
                            {
                                // Set points are compared as exact float values. The slightest
                                // difference between the two results rejects the import.
                                if (TDataTask.CalPoints[index] != FDataTask.CalPoints[index])
                                {
                                    // Example: as-found set points 0, 50, 100 against as-left 0,
                                    // 50, 99.9 return at index 2, before any record is built.
                                    return;
                                }
                            }
                        }
                        // Example: equal set points with Repeats 3 for as-found and 2 for as-left
                        // return here. So does one result being rising-only while the other is
                        // not.
                        if (TDataTask.CalPoints.Length != FDataTask.CalPoints.Length || containsISO != containsISO17025rising || TDataTask.Repeats != FDataTask.Repeats)
                        {
                            return;
                        }
                        else
                        {
                            // The two flags are equal at this point, so either one gives the shape
                            // of the merged record.
                            containsISORising = containsISO;
                        }
                    }
                    // With only an as-found result, its own shape decides the layout of both
                    // tests.
                    if (containsResult && !containsResult_LEFT)
                    {
                        // Here containsISORising follows the as-found result alone.
                        containsISORising = containsISO;
                    }
                    // With only an as-left result, the as-left shape decides the layout.
                    if (!containsResult && containsResult_LEFT)
                    {
                        // Here containsISORising follows the as-left result alone.
                        containsISORising = containsISO17025rising;
                    }

                    // In standard-data mode, InliCommonRecord runs once and only after every early
                    // return above, so a rejected pair builds no record.
                    CalibrationRecord recordPTX = InliCommonRecord(lab);
                    // When an as-found result exists, it drives the record header, the set points
                    // and the cycle count for both tests.
                    if ((containsResult & containsResult_LEFT) || (containsResult && !containsResult_LEFT))
                    {
                        // The record header is built from TDataTask, the as-found result, even
                        // when an as-left result is also present.
                        recordPTX = CommonTransmitterRecord(recordPTX, TIDataTask, TDataTask);
                        // These initial lists are replaced at the start of each cycle loop. The
                        // as-found and as-left loops share them only as variables, never as
                        // contents.
                        ObservableCollection<PressureTransmitterSetPointData> _ptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                        ObservableCollection<PressureTransmitterSetPointData> _aptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                        // TDataTask.Repeats governs the as-found cycles here and the as-left
                        // cycles below. With both results present, the equal-repeats check above
                        // guarantees FDataTask has enough entries.
                        for (int cycle = 0; cycle < TDataTask.Repeats; cycle++)
                        {
                            // Each cycle gets fresh lists, so the points of one cycle are appended
                            // as one block before the next cycle starts.
                            _ptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                            _aptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                            // As-found readings for cycle k come from TDataTask.ProcessDatas[k].
                            DITestProcessData pro = TDataTask.ProcessDatas[cycle];
                            for (int index = 0; index < TDataTask.CalPoints.Length; index++)
                            {
                                // Each set point of each cycle gets its own CalibrationPointInfo,
                                // shared by its rising and its falling point.
                                CalibrationPointInfo info = new CalibrationPointInfo();
                                info.SequenceNumber = index + 1;
                                // The unit is the transmitter input unit, shared by both tests of
                                // the merged record.
                                info.Unit = TIDataTask.InputInfo.Unit.Name;
                                // TDataTask set points are widened from float the same way as in
                                // the per-result path.
                                double value = floatToDouble(TDataTask.CalPoints[index]);
                                info.SetPoint = value;
                                if (!containsISORising)
                                {
                                    //目前只支持设定值也在数据里的情景
                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                    // Pairs created against AsFoundData hold the as-found
                                    // readings. AsLeftData is filled in the second loop.
                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                    lhs_pd_100.SequenceNumber = index + 1;
                                    // With 4 set points, rising points are 1..4 and falling points
                                    // are 8..5. After reversed appending, the stored order is
                                    // 1..8.
                                    lhs_pd_100_0.SequenceNumber = 2 * TDataTask.CalPoints.Length - index;
                                    // CycleIndex follows the as-found cycle, and the as-left loop
                                    // below numbers its cycles the same way.
                                    lhs_pd_100.CycleIndex = cycle + 1;
                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                    lhs_pd_100.CalibrationPoint = info;
                                    lhs_pd_100_0.CalibrationPoint = info;
                                    // Rising and falling readings are taken from the same
                                    // set-point index of the up and down arrays.
                                    lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                    lhs_pd_100_0.RefValue = pro.InputDownDatas[index];
                                    lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                    lhs_pd_100_0.UUTValue = pro.OutputDownDatas[index];

                                    if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                        lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                        lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                        lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                    }
                                    _ptBySet1.Add(lhs_pd_100);
                                    _aptBySet1.Add(lhs_pd_100_0);
                                }
                                else
                                {
                                    //目前只支持设定值也在数据里的情景
                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                    // The rising-only pair is built as above, with the falling
                                    // values copied from the rising point.
                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                    lhs_pd_100.SequenceNumber = index + 1;
                                    lhs_pd_100_0.SequenceNumber = 2 * TDataTask.CalPoints.Length - index;
                                    lhs_pd_100.CycleIndex = cycle + 1;
                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                    lhs_pd_100.CalibrationPoint = info;
                                    lhs_pd_100_0.CalibrationPoint = info;
                                    lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                    // Rising-only: the falling point mirrors the rising point so
                                    // every set point has a falling value.
                                    lhs_pd_100_0.RefValue = lhs_pd_100.RefValue;
                                    // OutputDownDatas is not touched here, so a rising-only result
                                    // may omit it.
                                    lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                    lhs_pd_100_0.UUTValue = lhs_pd_100.UUTValue;
                                    if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                        lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                        lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                        lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                    }
                                    // The falling point is collected before the storage choice.
                                    // The one-way branch below simply ignores _aptBySet1.
                                    _ptBySet1.Add(lhs_pd_100);
                                    _aptBySet1.Add(lhs_pd_100_0);

                                }
                            }
                            // One-way storage is chosen only for rising-only data on an ISO 17025
                            // record. The as-left profile is set here too, so both tests share one
                            // layout.
                            if (containsISORising && recordPTX.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                recordPTX.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                recordPTX.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                // One-way storage appends only the N rising points per cycle and
                                // drops the falling list.
                                for (int igArr = 0; igArr < _ptBySet1.Count; igArr++)
                                {
                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet1[igArr]);
                                }

                            }
                            else
                            {
                                recordPTX.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                recordPTX.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                // Symmetric storage appends 2N points per cycle: rising in
                                // set-point order, then falling.
                                for (int igArr = 0; igArr < _ptBySet1.Count; igArr++)
                                {
                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet1[igArr]);
                                }
                                // Falling points are appended last to first to keep ascending
                                // sequence numbers.
                                for (int igArr = _aptBySet1.Count - 1; igArr > -1; igArr--)
                                {
                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_aptBySet1[igArr]);
                                }
                            }
                        }

                        //Left

                        for (int cycle = 0; cycle < TDataTask.Repeats; cycle++)
                        {
                            // As-left lists are rebuilt per cycle in the same way as the as-found
                            // lists above.
                            _ptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                            _aptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                            // Without an as-left result, this empty placeholder is never read.
                            // As-left points get set points only, because every reading assignment
                            // is guarded by containsResult_LEFT.
                            DITestProcessData pro = new DITestProcessData();
                            if (containsResult_LEFT)
                            {
                                // With both results present, the as-left readings come from
                                // FDataTask but are laid out on TDataTask's set points. Those were
                                // checked to be identical.
                                pro = FDataTask.ProcessDatas[cycle];
                            }
                            for (int index = 0; index < TDataTask.CalPoints.Length; index++)
                            {
                                CalibrationPointInfo info = new CalibrationPointInfo();
                                info.SequenceNumber = index + 1;
                                info.Unit = TIDataTask.InputInfo.Unit.Name;
                                double value = floatToDouble(TDataTask.CalPoints[index]);
                                info.SetPoint = value;
                                // The shape flag here is the merged value from the checks above,
                                // so as-left uses the same one-way or symmetric layout as
                                // as-found.
                                if (!containsISORising)
                                {
                                    //目前只支持设定值也在数据里的情景
                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                    // As-left pairs are created against AsLeftData whether or not
                                    // readings exist for them.
                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                    lhs_pd_100.SequenceNumber = index + 1;
                                    lhs_pd_100_0.SequenceNumber = 2 * TDataTask.CalPoints.Length - index;
                                    lhs_pd_100.CycleIndex = cycle + 1;
                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                    lhs_pd_100.CalibrationPoint = info;
                                    lhs_pd_100_0.CalibrationPoint = info;
                                    if (containsResult_LEFT)
                                    {
                                        // Example: with set points 0, 50, 100, the as-left falling
                                        // value at 50 is
                                        // FDataTask.ProcessDatas[cycle].InputDownDatas[1].
                                        lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                        lhs_pd_100_0.RefValue = pro.InputDownDatas[index];
                                        lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                        lhs_pd_100_0.UUTValue = pro.OutputDownDatas[index];
                                        if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                        {
                                            lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                            lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                            lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                            lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                        }
                                    }
                                    // Points without readings are collected as well, so as-left
                                    // gets the same layout as as-found in this branch.
                                    _ptBySet1.Add(lhs_pd_100);
                                    _aptBySet1.Add(lhs_pd_100_0);
                                }
                                else
                                {
                                    // The rising-only as-left pair follows the same rules, with
                                    // mirrored falling values when readings exist.
                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                    lhs_pd_100.SequenceNumber = index + 1;
                                    lhs_pd_100_0.SequenceNumber = 2 * TDataTask.CalPoints.Length - index;
                                    lhs_pd_100.CycleIndex = cycle + 1;
                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                    lhs_pd_100.CalibrationPoint = info;
                                    lhs_pd_100_0.CalibrationPoint = info;
                                    if (containsResult_LEFT)
                                    {
                                        lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                        // Rising-only as-left data: the falling point copies the
                                        // rising values.
                                        lhs_pd_100_0.RefValue = lhs_pd_100.RefValue;
                                        lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                        lhs_pd_100_0.UUTValue = lhs_pd_100.UUTValue;
                                        if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                        {
                                            lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                            lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                            lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                            lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                        }
                                    }
                                    // Both points are collected whatever the flag is. The flag
                                    // decides below whether the falling one is stored.
                                    _ptBySet1.Add(lhs_pd_100);
                                    _aptBySet1.Add(lhs_pd_100_0);

                                }
                            }
                            // No division method is set here. The as-found loop above already set
                            // it for both profiles.
                            if (containsISORising && recordPTX.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                // One-way as-left storage keeps only the rising points, matching
                                // as-found.
                                for (int igArr = 0; igArr < _ptBySet1.Count; igArr++)
                                {
                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet1[igArr]);
                                }

                            }
                            else
                            {
                                for (int igArr = 0; igArr < _ptBySet1.Count; igArr++)
                                {
                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet1[igArr]);
                                }
                                // Falling as-left points are appended from the last index down,
                                // giving sequence numbers N+1..2N within each cycle.
                                for (int igArr = _aptBySet1.Count - 1; igArr > -1; igArr--)
                                {
                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_aptBySet1[igArr]);
                                }

                            }
                        }

                        // As-found is calculated first and as-left last, so the saved
                        // CalibrationResult is the as-left test result.
                        recordPTX.AsFoundData.UUTInfo = recordPTX.UUTInfo;                        
                        // As-found Calculate works on the points appended above. In the only-found
                        // case, these are the sole readings of the record.
                        recordPTX.AsFoundData.Calculate();
                        recordPTX.CalibrationInfo.CalibrationResult = recordPTX.AsFoundData.TestResult;
                        recordPTX.AsLeftData.UUTInfo = recordPTX.UUTInfo;                        
                        recordPTX.AsLeftData.Calculate();
                        // With only an as-found result, this line replaces the as-found result
                        // with the result of the reading-free as-left test, because both tests are
                        // calculated in this branch.
                        recordPTX.CalibrationInfo.CalibrationResult = recordPTX.AsLeftData.TestResult;
                        // The merged record is saved once, holding both tests.
                        CalibrationDataBAO.SaveForDataCenter(recordPTX);
                        recordNos += string.Format("[{0}]  ", recordPTX.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                    else
                    {
                        // Only an as-left result exists. It supplies the record header, the set
                        // points and the repeats. As-found receives matching set-point-only
                        // points.
                        recordPTX = CommonTransmitterRecord(recordPTX, TIDataTask, FDataTask);
                        ObservableCollection<PressureTransmitterSetPointData> _ptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                        ObservableCollection<PressureTransmitterSetPointData> _aptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();


                        //Left

                        for (int cycle = 0; cycle < FDataTask.Repeats; cycle++)
                        {
                            // Fresh lists per cycle keep each cycle's block separate.
                            _ptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                            _aptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                            // FDataTask must hold at least Repeats process data entries.
                            DITestProcessData pro = FDataTask.ProcessDatas[cycle];
                            for (int index = 0; index < FDataTask.CalPoints.Length; index++)
                            {
                                // A new CalibrationPointInfo is made for each set point and cycle,
                                // shared by the pair.
                                CalibrationPointInfo info = new CalibrationPointInfo();
                                info.SequenceNumber = index + 1;
                                info.Unit = TIDataTask.InputInfo.Unit.Name;
                                double value = floatToDouble(FDataTask.CalPoints[index]);
                                info.SetPoint = value;
                                if (!containsISORising)
                                {
                                    //目前只支持设定值也在数据里的情景
                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                    // Pairs are created against AsLeftData, matching the
                                    // SourcePressureData they are appended to.
                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                    lhs_pd_100.SequenceNumber = index + 1;
                                    lhs_pd_100_0.SequenceNumber = 2 * FDataTask.CalPoints.Length - index;
                                    lhs_pd_100.CycleIndex = cycle + 1;
                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                    lhs_pd_100.CalibrationPoint = info;
                                    lhs_pd_100_0.CalibrationPoint = info;
                                    // Readings follow the usual set-point indexing: the falling
                                    // value at index is InputDownDatas[index].
                                    lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                    lhs_pd_100_0.RefValue = pro.InputDownDatas[index];
                                    lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                    lhs_pd_100_0.UUTValue = pro.OutputDownDatas[index];
                                    if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                        lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                        lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                        lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                    }
                                    // The pair is collected before the profile line below, which
                                    // runs once per set point.
                                    _ptBySet1.Add(lhs_pd_100);
                                    _aptBySet1.Add(lhs_pd_100_0);
                                    // This symmetric setting is replaced after the point loop by
                                    // the division method chosen below, so it has no lasting
                                    // effect.
                                    recordPTX.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                }
                                else
                                {
                                    // The rising-only as-left pair copies the rising values into
                                    // the falling point.
                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsLeftData, info);
                                    lhs_pd_100.SequenceNumber = index + 1;
                                    // Example for N = 3: index 0 gives falling number 6 and index
                                    // 2 gives 4.
                                    lhs_pd_100_0.SequenceNumber = 2 * FDataTask.CalPoints.Length - index;
                                    lhs_pd_100.CycleIndex = cycle + 1;
                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                    lhs_pd_100.CalibrationPoint = info;
                                    lhs_pd_100_0.CalibrationPoint = info;
                                    // Only the rising input array is read in this branch.
                                    lhs_pd_100.RefValue = pro.InputUpDatas[index];
                                    lhs_pd_100_0.RefValue = lhs_pd_100.RefValue;
                                    // Only OutputUpDatas is read in this branch.
                                    lhs_pd_100.UUTValue = pro.OutputUpDatas[index];
                                    lhs_pd_100_0.UUTValue = lhs_pd_100.UUTValue;
                                    if ((recordPTX.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        lhs_pd_100.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100.RefValue);
                                        lhs_pd_100.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100.RefEMF, lhs_pd_100.TestData.ReferenceDecimalDigits);
                                        lhs_pd_100_0.RefEMF = (recordPTX.UUTInfo as PressureTransmitterInfo).PressureToEMF(lhs_pd_100_0.RefValue);
                                        lhs_pd_100_0.RefEMFString = DecimalDigitsRound.Round(lhs_pd_100_0.RefEMF, lhs_pd_100_0.TestData.ReferenceDecimalDigits);
                                    }
                                    // The falling list is dropped below when one-way storage is
                                    // chosen.
                                    _ptBySet1.Add(lhs_pd_100);
                                    _aptBySet1.Add(lhs_pd_100_0);

                                }
                            }
                            // Both profiles follow the same rule as in the other paths: one-way
                            // only for rising-only data on an ISO 17025 record.
                            if (containsISORising && recordPTX.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                recordPTX.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                recordPTX.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                // In one-way mode, only the N rising as-left points per cycle are
                                // appended.
                                for (int igArr = 0; igArr < _ptBySet1.Count; igArr++)
                                {
                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet1[igArr]);
                                }

                            }
                            else
                            {
                                recordPTX.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                recordPTX.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                // Rising as-left points are appended first, in set-point order.
                                for (int igArr = 0; igArr < _ptBySet1.Count; igArr++)
                                {
                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet1[igArr]);
                                }
                                // Reversed appending orders the falling half as N+1..2N.
                                for (int igArr = _aptBySet1.Count - 1; igArr > -1; igArr--)
                                {
                                    (recordPTX.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(_aptBySet1[igArr]);
                                }
                            }
                            //Up 处理结束
                        }


                        //Found

                        for (int cycle = 0; cycle < FDataTask.Repeats; cycle++)
                        {
                            // As-found points mirror the as-left layout, but carry no readings.
                            _ptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                            _aptBySet1 = new ObservableCollection<PressureTransmitterSetPointData>();
                            for (int index = 0; index < FDataTask.CalPoints.Length; index++)
                            {
                                CalibrationPointInfo info = new CalibrationPointInfo();
                                info.SequenceNumber = index + 1;
                                info.Unit = TIDataTask.InputInfo.Unit.Name;
                                double value = floatToDouble(FDataTask.CalPoints[index]);
                                info.SetPoint = value;
                                // Both branches build identical reading-free points. The flag only
                                // matters when appending.
                                if (!containsISORising)
                                {
                                    //目前只支持设定值也在数据里的情景
                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                    // The falling placeholder gets 2N - index, the same number as
                                    // its as-left counterpart.
                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                    lhs_pd_100.SequenceNumber = index + 1;
                                    lhs_pd_100_0.SequenceNumber = 2 * FDataTask.CalPoints.Length - index;
                                    lhs_pd_100.CycleIndex = cycle + 1;
                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                    lhs_pd_100.CalibrationPoint = info;
                                    lhs_pd_100_0.CalibrationPoint = info;
                                    // No readings are assigned, so these points keep the
                                    // constructor defaults.
                                    _ptBySet1.Add(lhs_pd_100);
                                    _aptBySet1.Add(lhs_pd_100_0);

                                }
                                else
                                {
                                    var lhs_pd_100 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                    PressureTransmitterSetPointData lhs_pd_100_0 = new PressureTransmitterSetPointData(recordPTX.AsFoundData, info);
                                    lhs_pd_100.SequenceNumber = index + 1;
                                    lhs_pd_100_0.SequenceNumber = 2 * FDataTask.CalPoints.Length - index;
                                    lhs_pd_100.CycleIndex = cycle + 1;
                                    lhs_pd_100_0.CycleIndex = cycle + 1;
                                    lhs_pd_100.CalibrationPoint = info;
                                    lhs_pd_100_0.CalibrationPoint = info;
                                    _ptBySet1.Add(lhs_pd_100);
                                    _aptBySet1.Add(lhs_pd_100_0);

                                }
                            }
                            // The division method was already set by the as-left loop above.
                            if (containsISORising && recordPTX.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                // One-way storage keeps only the rising placeholders.
                                for (int igArr = 0; igArr < _ptBySet1.Count; igArr++)
                                {
                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet1[igArr]);
                                }
                            }
                            else
                            {
                                for (int igArr = 0; igArr < _ptBySet1.Count; igArr++)
                                {
                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_ptBySet1[igArr]);
                                }
                                // Falling placeholders are appended in reverse, as on the as-left
                                // side.
                                for (int igArr = _aptBySet1.Count - 1; igArr > -1; igArr--)
                                {
                                    (recordPTX.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(_aptBySet1[igArr]);
                                }
                            }
                        }

                        // As-found is calculated on points without readings. As-left is calculated
                        // afterwards, and its result becomes the record's CalibrationResult.
                        recordPTX.AsFoundData.UUTInfo = recordPTX.UUTInfo;                        
                        recordPTX.AsFoundData.Calculate();
                        recordPTX.CalibrationInfo.CalibrationResult = recordPTX.AsFoundData.TestResult;
                        recordPTX.AsLeftData.UUTInfo = recordPTX.UUTInfo;                        
                        // The as-left calculation runs on the only measured data of this record.
                        recordPTX.AsLeftData.Calculate();
                        recordPTX.CalibrationInfo.CalibrationResult = recordPTX.AsLeftData.TestResult;
                        CalibrationDataBAO.SaveForDataCenter(recordPTX);
                        recordNos += string.Format("[{0}]  ", recordPTX.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message names the device of the failed task. Records saved before the
                // exception stay saved and remain in recordNos.
                string info = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The message joins the task instrument's device name and a localized failure
                // text, so the user can tell which task failed.
                string message = string.Format("{0} {1}", taskSelect.TaskInstrument.DeviceName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box is raised through DispatcherInvoke, so it is shown by way of the
                // view model's dispatcher.
                base.DispatcherInvoke(new System.Action(() =>
                    {
                        // Both strings are built before DispatcherInvoke. The lambda therefore
                        // captures finished text and does no lookups of its own.
                        ACalMessageBox.ShowInfo(info, message);
                    }));                
                // The exception is logged after the message is queued. The caller gets no
                // exception and can continue with the next task.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
