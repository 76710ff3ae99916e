/*
 * Turns the selected results of a scanned HPC task into pressure transmitter calibration records
 * and saves them. ImportTransmitterData reads the task if needed and picks the selected results.
 * Set points are built from each result's calibration points and per-repeat process data, either
 * as a symmetric up/down sweep or as one-way points, and added to AsFoundData and AsLeftData.
 * InliCommonRecord and InitCDPModuleInfo run first; CommonTransmitterRecord then returns the
 * record kept in the shared calibrationRecord field. Each record is calculated, handed to
 * SaveToDataCenterAndDUT, its number appended to recordNos, and ImportTaskCount raised. Any
 * exception clears IsTaskResultImported, shows a localized message and is logged.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Core;
using System;
using System.Collections.ObjectModel;
using System.Text;
using Selbera.Comm.Devices.HPCTask;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// HPC数据导入辅助类
    /// </summary>
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 导入压力变送器数据
        /// </summary>
        /// <param name="taskSelect">选择的任务</param>
        /// <param name="lab">总控</param>
        /// <param name="mode">导入数据的模式，true代表双向都有，false代表只有左向</param>
        /// <param name="recordNos">记录编号</param>
        private void ImportTransmitterData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // All work below runs inside one try block. Repeat i reads ProcessDatas[i], and point
            // j reads index j of the input and output arrays. ProcessDatas therefore needs at
            // least Repeats entries, and every data array needs at least CalPoints.Length values.
            // Any exception from those reads, or from the calls made here, ends in the catch block
            // at the bottom. That block reports the task's device as failed instead of letting the
            // exception leave the method.
            try
            {                
                DIInstrumentPressure instrument = null;
                instrument = taskSelect.TaskInstrument;
                // A task without an instrument imports nothing. It returns before readTask and
                // leaves recordNos, ImportTaskCount and IsTaskResultImported untouched.
                if (null == instrument) { return; }
                // tran supplies the input unit name for every calibration point. It is also passed
                // with each record to CommonTransmitterRecord and SaveToDataCenterAndDUT. The as
                // cast yields null when the instrument is not a DIInstrumentPressureTransmitter.
                DIInstrumentPressureTransmitter tran = instrument as DIInstrumentPressureTransmitter;
                // leftResultInfo and rightResultInfo are replaced only in the two-direction
                // branch. When one side has no selected entry, its variable stays the empty
                // instance created here, and later code that reads it sees that empty object.
                DITestResultInfo leftResultInfo = new DITestResultInfo();
                DITestResultInfo rightResultInfo = new DITestResultInfo();
                // selectResultInfo is only used by the single-direction branch. It is replaced for
                // every entry of ResultList, so nothing carries over from one entry to the next.
                DITestResultInfo selectResultInfo = new DITestResultInfo();
                //读取并解析任务
                if (!taskSelect.IsHaveReadTask)
                {
                    // readTask runs only when IsHaveReadTask is false, so a task already read is
                    // not read again. It comes before any of the result lists (ResultList,
                    // FoundResultList, LeftResultList) are examined below.
                    readTask(taskSelect);
                }
                // isUseOnewayPoint picks the point layout of a record. True gives one upward pass
                // per repeat, stored with DivisionMethod OneWay. False gives an upward pass
                // followed by a downward pass, stored as Symmetric.
                bool isUseOnewayPoint = false;
                // With mode false, every selected entry of ResultList becomes its own saved
                // record, so one call can add several record numbers. With mode true, at most one
                // record is made, from the first selected FoundResultList entry and the first
                // selected LeftResultList entry.
                if (!mode)
                {
                    if (taskSelect.ResultList.Count > 0)
                    {
                        // Every entry is visited, selected or not; only selected entries go on to
                        // build and save a record.
                        foreach (TaskResultInfo result in taskSelect.ResultList)
                        {
                            selectResultInfo = new DITestResultInfo();
                            // The layout flag is reset per entry so that one result's one-way
                            // shape does not leak into the next record.
                            isUseOnewayPoint = false;
                            // InliCommonRecord runs for each entry of ResultList, including
                            // unselected ones, and always before the selection test and before
                            // CommonTransmitterRecord.
                            InliCommonRecord(lab, result);
                            if (result.IsSelected)
                            {
                                // GetTaskAResult resolves the stored test result by the entry's
                                // id. A null result returns from the whole method at once, so
                                // later selected entries are not imported. Records already saved
                                // in earlier iterations stay in recordNos and ImportTaskCount.
                                selectResultInfo = GetTaskAResult(result.TaskResultInstance.Id);
                                if (null == selectResultInfo)
                                {
                                    return;
                                }
                                // Only the first repeat is inspected. If both input arrays exist
                                // and have equal length, the data is read as up and down readings
                                // (symmetric); otherwise it is one-way. For example, 5 up values
                                // with null down values give one-way, and 5 up with 5 down give
                                // symmetric. Later repeats are indexed on the same assumption.
                                if (selectResultInfo.ProcessDatas[0].InputUpDatas != null &&
                                    selectResultInfo.ProcessDatas[0].InputDownDatas != null &&
                                    selectResultInfo.ProcessDatas[0].InputDownDatas.Length ==
                                    selectResultInfo.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    isUseOnewayPoint = false;
                                }
                                else
                                {
                                    isUseOnewayPoint = true;
                                }
                                // InitCDPModuleInfo receives the reference standards listed with
                                // this result before the record is built from it.
                                InitCDPModuleInfo(selectResultInfo.InputStandardInfos);
                                // CommonTransmitterRecord receives the current calibrationRecord
                                // field, the transmitter and the chosen result. The record it
                                // returns is what the rest of this entry fills, calculates and
                                // saves. The field is overwritten for each selected entry.
                                calibrationRecord = CommonTransmitterRecord(calibrationRecord, tran, selectResultInfo);
                                // These are working lists for one repeat. Upward points are kept
                                // in ascending calibration-point order. Downward points are
                                // collected in the same ascending order and copied into the record
                                // reversed.
                                ObservableCollection<PressureTransmitterSetPointData> upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                ObservableCollection<PressureTransmitterSetPointData> downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                // In calibration mode, or when the configured standard is
                                // ISO17025, both AsFoundData and AsLeftData get points: one with
                                // readings, the other with empty points at the same set points.
                                // Otherwise only AsFoundData is filled, in the else branch further
                                // down.
                                if (GlobalParam.Instance.IsCalibrationMode ||
                                    calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {                                    
                                    // A Check result puts its readings into AsLeftData.
                                    // AsFoundData then receives matching points without readings
                                    // in the loop that follows this one.
                                    if (selectResultInfo.ResultType == TaskResultTypes.Check)//选中的是校验点数据
                                    {
                                        // One pass per repeat. Repeat i takes ProcessDatas[i], and
                                        // every point added in this pass gets CycleIndex i + 1.
                                        for (int i = 0; i < selectResultInfo.Repeats; i++)
                                        {
                                            upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                            downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                            DITestProcessData testData = selectResultInfo.ProcessDatas[i];
                                            for (int j = 0; j < selectResultInfo.CalPoints.Length; j++)
                                            {
                                                // A new CalibrationPointInfo is made per calibration
                                                // point and shared by the upward and downward set
                                                // points of that point. Its SequenceNumber is the
                                                // 1-based position in CalPoints.
                                                CalibrationPointInfo cpoint = new CalibrationPointInfo();
                                                cpoint.SequenceNumber = j + 1;
                                                // The unit of every calibration point is the
                                                // transmitter's input unit name, not a unit stored
                                                // with the result.
                                                cpoint.Unit = tran.InputInfo.Unit.Name;
                                                // floatToDouble turns the stored float calibration
                                                // point into the double kept as the point's
                                                // SetPoint.
                                                double calpoint = floatToDouble(selectResultInfo.CalPoints[j]);
                                                cpoint.SetPoint = calpoint;
                                                if (!isUseOnewayPoint)
                                                {
                                                    // Both points of the pair are built on AsLeftData
                                                    // with the same calibration point. setpoint holds
                                                    // the upward reading and setpoint1 the downward
                                                    // reading at the same set point.
                                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                                    setpoint.SequenceNumber = j + 1;
                                                    // Downward numbers count back from the end of the
                                                    // sweep. With 5 calibration points, j = 0..4 gives
                                                    // upward numbers 1..5 and downward numbers 10, 9, 8,
                                                    // 7, 6. The top point is therefore 5 going up and 6
                                                    // coming down, and the first point closes the sweep
                                                    // at 10.
                                                    setpoint1.SequenceNumber = 2 * selectResultInfo.CalPoints.Length - j;
                                                    setpoint.CycleIndex = i + 1;
                                                    setpoint1.CycleIndex = i + 1;
                                                    // Both points display the output with the decimal
                                                    // count stored in this repeat's process data.
                                                    setpoint.DataDigits = testData.OutputDecimals;
                                                    setpoint1.DataDigits = testData.OutputDecimals;
                                                    setpoint.CalibrationPoint = cpoint;
                                                    setpoint1.CalibrationPoint = cpoint;
                                                    // The reference (input) and transmitter (output)
                                                    // readings come from index j. The downward point
                                                    // reads the Down arrays at the same index, so both
                                                    // directions belong to the same set point.
                                                    setpoint.RefValue = testData.InputUpDatas[j];
                                                    setpoint1.RefValue = testData.InputDownDatas[j];
                                                    setpoint.UUTValue = testData.OutputUpDatas[j];
                                                    setpoint1.UUTValue = testData.OutputDownDatas[j];
                                                    // For an electric output signal, each reference
                                                    // pressure is also converted with PressureToEMF. Its
                                                    // text is rounded by DecimalDigitsRound to the
                                                    // ReferenceDecimalDigits of the set point's
                                                    // TestData. Other signal types leave the EMF fields
                                                    // unset.
                                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                                    {
                                                        setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                                        setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                                        setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                                        setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                                    }
                                                    // Both lists grow in ascending j. Only when they are
                                                    // copied into SourcePressureData does the downward
                                                    // list get reversed.
                                                    upWardSetPoints.Add(setpoint);
                                                    downWardSetPoints.Add(setpoint1);
                                                }
                                                else
                                                {
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    // One-way data keeps only the upward point. The
                                                    // second point copies the upward reference and
                                                    // output values, but it is never added to either
                                                    // list, so it does not reach the record.
                                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                                    setpoint.SequenceNumber = j + 1;
                                                    setpoint1.SequenceNumber = 2 * selectResultInfo.CalPoints.Length - j;
                                                    setpoint.CycleIndex = i + 1;
                                                    setpoint1.CycleIndex = i + 1;
                                                    setpoint.DataDigits = testData.OutputDecimals;
                                                    setpoint1.DataDigits = testData.OutputDecimals;
                                                    setpoint.CalibrationPoint = cpoint;
                                                    setpoint1.CalibrationPoint = cpoint;
                                                    setpoint.RefValue = testData.InputUpDatas[j];
                                                    setpoint1.RefValue = setpoint.RefValue;
                                                    setpoint.UUTValue = testData.OutputUpDatas[j];
                                                    setpoint1.UUTValue = setpoint.UUTValue;                                                    
                                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                                    {
                                                        setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                                        setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                                        setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                                        setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                                    }
                                                    // Only the upward list grows here, so
                                                    // downWardSetPoints stays empty for a one-way
                                                    // repeat.
                                                    upWardSetPoints.Add(setpoint);
                                                }
                                            }
                                            // After all points of a repeat, both records get the
                                            // same division method. This repeat's points are
                                            // appended to AsLeftData's SourcePressureData after
                                            // those of earlier repeats, so repeat 1 comes first.
                                            if (isUseOnewayPoint)
                                            {
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                //定义完一次时
                                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upWardSetPoints[j]);
                                                }
                                            }
                                            else
                                            {
                                                //定义完第二次时
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                // In symmetric order the upward points come first,
                                                // then the downward points from the last added back
                                                // to the first. With 3 points the record gets
                                                // sequence numbers 1, 2, 3 and then 4, 5, 6. Number
                                                // 4 is the top point again and 6 is the first point.
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upWardSetPoints[j]);
                                                }
                                                // The loop runs from Count-1 down to 0, so the
                                                // downward point of the highest calibration point
                                                // index is appended first.
                                                for (int j = downWardSetPoints.Count - 1; j > -1; j--)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(downWardSetPoints[j]);
                                                }
                                            }
                                        }
                                        // This second pass for a Check result gives AsFoundData
                                        // the same points per repeat. They carry sequence number,
                                        // cycle index and calibration point, but no reference,
                                        // output, EMF or DataDigits values.
                                        for (int i = 0; i < selectResultInfo.Repeats; i++)
                                        {
                                            upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                            downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                            for (int j = 0; j < selectResultInfo.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo cpoint = new CalibrationPointInfo();
                                                cpoint.SequenceNumber = j + 1;
                                                cpoint.Unit = tran.InputInfo.Unit.Name;
                                                double calpoint = floatToDouble(selectResultInfo.CalPoints[j]);
                                                cpoint.SetPoint = calpoint;
                                                if (!isUseOnewayPoint)
                                                {
                                                    // These points are built on AsFoundData and receive
                                                    // only their numbering and calibration point. No
                                                    // process data is read in this pass.
                                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                    setpoint.SequenceNumber = j + 1;
                                                    setpoint1.SequenceNumber = 2 * selectResultInfo.CalPoints.Length - j;
                                                    setpoint.CycleIndex = i + 1;
                                                    setpoint1.CycleIndex = i + 1;
                                                    setpoint.CalibrationPoint = cpoint;
                                                    setpoint1.CalibrationPoint = cpoint;
                                                    upWardSetPoints.Add(setpoint);
                                                    downWardSetPoints.Add(setpoint1);
                                                }
                                                else
                                                {
                                                    // One-way shape: AsFoundData is marked OneWay and
                                                    // only the upward point is kept. The second point is
                                                    // created but not listed.
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                    setpoint.SequenceNumber = j + 1;
                                                    setpoint1.SequenceNumber = 2 * selectResultInfo.CalPoints.Length - j;
                                                    setpoint.CycleIndex = i + 1;
                                                    setpoint1.CycleIndex = i + 1;
                                                    setpoint.CalibrationPoint = cpoint;
                                                    setpoint1.CalibrationPoint = cpoint;
                                                    upWardSetPoints.Add(setpoint);
                                                }
                                            }
                                            // The same append rule as for AsLeftData above, now
                                            // into AsFoundData's SourcePressureData. Upward points
                                            // go first, and in symmetric mode the reversed
                                            // downward points follow.
                                            if (isUseOnewayPoint)
                                            {
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                //定义完一次时
                                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upWardSetPoints[j]);
                                                }
                                            }
                                            else
                                            {
                                                //定义完第二次时
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upWardSetPoints[j]);
                                                }
                                                // Reversed copy, so the downward numbers continue
                                                // ascending after the upward ones in the stored
                                                // list.
                                                for (int j = downWardSetPoints.Count - 1; j > -1; j--)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(downWardSetPoints[j]);
                                                }
                                            }
                                        }
                                    }
                                    // A Standard result is the mirror case. Readings go into
                                    // AsFoundData first, and AsLeftData gets the empty points
                                    // afterwards. If ResultType is neither Check nor Standard, no
                                    // points are added, but the record is still calculated and
                                    // saved below.
                                    if (selectResultInfo.ResultType == TaskResultTypes.Standard)//选中的是标定点数据
                                    {
                                        // One pass per repeat with readings from ProcessDatas[i],
                                        // now written into AsFoundData.
                                        for (int i = 0; i < selectResultInfo.Repeats; i++)
                                        {
                                            upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                            downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                            DITestProcessData testData = selectResultInfo.ProcessDatas[i];
                                            for (int j = 0; j < selectResultInfo.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo cpoint = new CalibrationPointInfo();
                                                cpoint.SequenceNumber = j + 1;
                                                cpoint.Unit = tran.InputInfo.Unit.Name;
                                                double calpoint = floatToDouble(selectResultInfo.CalPoints[j]);
                                                cpoint.SetPoint = calpoint;
                                                if (!isUseOnewayPoint)
                                                {
                                                    // Both directions of a symmetric pair are built on
                                                    // AsFoundData with the shared calibration point and
                                                    // carry this repeat's readings.
                                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                    setpoint.SequenceNumber = j + 1;
                                                    setpoint1.SequenceNumber = 2 * selectResultInfo.CalPoints.Length - j;
                                                    setpoint.CycleIndex = i + 1;
                                                    setpoint1.CycleIndex = i + 1;
                                                    setpoint.DataDigits = testData.OutputDecimals;
                                                    setpoint1.DataDigits = testData.OutputDecimals;
                                                    setpoint.CalibrationPoint = cpoint;
                                                    setpoint1.CalibrationPoint = cpoint;
                                                    setpoint.RefValue = testData.InputUpDatas[j];
                                                    setpoint1.RefValue = testData.InputDownDatas[j];
                                                    setpoint.UUTValue = testData.OutputUpDatas[j];
                                                    setpoint1.UUTValue = testData.OutputDownDatas[j];
                                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                                    {
                                                        setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                                        setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                                        setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                                        setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                                    }
                                                    upWardSetPoints.Add(setpoint);
                                                    downWardSetPoints.Add(setpoint1);
                                                }
                                                else
                                                {
                                                    // One-way: AsFoundData is marked OneWay and only the
                                                    // upward point, holding the upward readings, enters
                                                    // the list.
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                    setpoint.SequenceNumber = j + 1;
                                                    setpoint1.SequenceNumber = 2 * selectResultInfo.CalPoints.Length - j;
                                                    setpoint.CycleIndex = i + 1;
                                                    setpoint1.CycleIndex = i + 1;
                                                    setpoint.DataDigits = testData.OutputDecimals;
                                                    setpoint1.DataDigits = testData.OutputDecimals;
                                                    setpoint.CalibrationPoint = cpoint;
                                                    setpoint1.CalibrationPoint = cpoint;
                                                    setpoint.RefValue = testData.InputUpDatas[j];
                                                    setpoint1.RefValue = setpoint.RefValue;
                                                    setpoint.UUTValue = testData.OutputUpDatas[j];
                                                    setpoint1.UUTValue = setpoint.UUTValue;
                                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                                    {
                                                        setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                                        setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                                        setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                                        setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                                    }
                                                    upWardSetPoints.Add(setpoint);
                                                }
                                            }
                                            // Both records get the division method after each
                                            // repeat, and the points are appended to AsFoundData
                                            // in pass order.
                                            if (isUseOnewayPoint)
                                            {
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                //定义完一次时
                                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upWardSetPoints[j]);
                                                }
                                            }
                                            else
                                            {
                                                //定义完第二次时
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upWardSetPoints[j]);
                                                }
                                                // Downward points are appended in reverse,
                                                // continuing the sequence numbers after the upward
                                                // points.
                                                for (int j = downWardSetPoints.Count - 1; j > -1; j--)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(downWardSetPoints[j]);
                                                }
                                            }
                                        }
                                        // AsLeftData receives matching points without readings,
                                        // numbered exactly like the AsFoundData points above.
                                        for (int i = 0; i < selectResultInfo.Repeats; i++)
                                        {
                                            upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                            downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                            for (int j = 0; j < selectResultInfo.CalPoints.Length; j++)
                                            {
                                                CalibrationPointInfo cpoint = new CalibrationPointInfo();
                                                cpoint.SequenceNumber = j + 1;
                                                cpoint.Unit = tran.InputInfo.Unit.Name;
                                                double calpoint = floatToDouble(selectResultInfo.CalPoints[j]);
                                                cpoint.SetPoint = calpoint;
                                                if (!isUseOnewayPoint)
                                                {
                                                    // Empty AsLeftData pair: only sequence number, cycle
                                                    // index and calibration point are set.
                                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                                    setpoint.SequenceNumber = j + 1;
                                                    setpoint1.SequenceNumber = 2 * selectResultInfo.CalPoints.Length - j;
                                                    setpoint.CycleIndex = i + 1;
                                                    setpoint1.CycleIndex = i + 1;
                                                    setpoint.CalibrationPoint = cpoint;
                                                    setpoint1.CalibrationPoint = cpoint;
                                                    upWardSetPoints.Add(setpoint);
                                                    downWardSetPoints.Add(setpoint1);
                                                }
                                                else
                                                {
                                                    // In one-way mode only the upward empty point is
                                                    // listed. The division methods of both records are
                                                    // set again right after the repeat.
                                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                                    setpoint.SequenceNumber = j + 1;
                                                    setpoint1.SequenceNumber = 2 * selectResultInfo.CalPoints.Length - j;
                                                    setpoint.CycleIndex = i + 1;
                                                    setpoint1.CycleIndex = i + 1;
                                                    setpoint.CalibrationPoint = cpoint;
                                                    setpoint1.CalibrationPoint = cpoint;
                                                    upWardSetPoints.Add(setpoint);
                                                }
                                            }
                                            // The division method is written to both records after
                                            // every repeat, so each record keeps the value from
                                            // the last repeat.
                                            if (isUseOnewayPoint)
                                            {
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                //定义完一次时
                                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upWardSetPoints[j]);
                                                }
                                            }
                                            else
                                            {
                                                //定义完第二次时
                                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upWardSetPoints[j]);
                                                }

                                                // Reversed copy of the empty downward points into
                                                // AsLeftData.
                                                for (int j = downWardSetPoints.Count - 1; j > -1; j--)
                                                {
                                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(downWardSetPoints[j]);
                                                }
                                            }
                                        }
                                    }

                                    // Each data set that exists is calculated with the record's
                                    // UUTInfo. AsLeftData is calculated last, so whenever it is
                                    // present its TestResult becomes the record's
                                    // CalibrationResult, replacing the AsFoundData result.
                                    if (null != calibrationRecord.AsFoundData)
                                    {
                                        // UUTInfo is copied onto the data set before Calculate.
                                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                        calibrationRecord.AsFoundData.Calculate();
                                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                                    }
                                    if (null != calibrationRecord.AsLeftData)
                                    {
                                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                                        calibrationRecord.AsLeftData.Calculate();
                                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                                    }
                                    // The finished record and the transmitter go to
                                    // SaveToDataCenterAndDUT only after both data sets are
                                    // calculated.
                                    SaveToDataCenterAndDUT(calibrationRecord, tran);
                                    // recordNos collects every saved record number in square
                                    // brackets followed by two spaces. For record numbers A1 and
                                    // A2 it ends as "[A1]  [A2]  ". Because it is passed by ref,
                                    // the caller sees numbers added before any later failure.
                                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                    // ImportTaskCount goes up by one for each record saved.
                                    ImportTaskCount++;
                                }

                                else
                                {
                                    // Outside calibration mode and ISO17025, only AsFoundData is
                                    // filled, starting as Symmetric. A one-way point below
                                    // switches it to OneWay and nothing here switches it back.
                                    // AsLeftData is neither filled nor calculated in this branch.
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    // One pass per repeat with the readings of ProcessDatas[i],
                                    // all written into AsFoundData.
                                    for (int i = 0; i < selectResultInfo.Repeats; i++)
                                    {
                                        upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                        downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                        DITestProcessData testData = selectResultInfo.ProcessDatas[i];
                                        for (int j = 0; j < selectResultInfo.CalPoints.Length; j++)
                                        {
                                            CalibrationPointInfo cpoint = new CalibrationPointInfo();
                                            cpoint.SequenceNumber = j + 1;
                                            cpoint.Unit = tran.InputInfo.Unit.Name;
                                            double calpoint = floatToDouble(selectResultInfo.CalPoints[j]);
                                            cpoint.SetPoint = calpoint;
                                            if (!isUseOnewayPoint)
                                            {
                                                // Symmetric pair on AsFoundData with upward and
                                                // downward readings at index j.
                                                PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                setpoint.SequenceNumber = j + 1;
                                                setpoint1.SequenceNumber = 2 * selectResultInfo.CalPoints.Length - j;
                                                setpoint.CycleIndex = i + 1;
                                                setpoint1.CycleIndex = i + 1;
                                                setpoint.DataDigits = testData.OutputDecimals;
                                                setpoint1.DataDigits = testData.OutputDecimals;
                                                setpoint.CalibrationPoint = cpoint;
                                                setpoint1.CalibrationPoint = cpoint;
                                                setpoint.RefValue = testData.InputUpDatas[j];
                                                setpoint1.RefValue = testData.InputDownDatas[j];
                                                setpoint.UUTValue = testData.OutputUpDatas[j];
                                                setpoint1.UUTValue = testData.OutputDownDatas[j];
                                                if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                                {
                                                    setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                                    setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                                    setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                                    setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                                }
                                                upWardSetPoints.Add(setpoint);
                                                downWardSetPoints.Add(setpoint1);
                                            }
                                            else
                                            {
                                                // One-way: AsFoundData is marked OneWay and only the
                                                // upward point is listed.
                                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                                setpoint.SequenceNumber = j + 1;
                                                setpoint1.SequenceNumber = 2 * selectResultInfo.CalPoints.Length - j;
                                                setpoint.CycleIndex = i + 1;
                                                setpoint1.CycleIndex = i + 1;
                                                setpoint.DataDigits = testData.OutputDecimals;
                                                setpoint1.DataDigits = testData.OutputDecimals;
                                                setpoint.CalibrationPoint = cpoint;
                                                setpoint1.CalibrationPoint = cpoint;
                                                setpoint.RefValue = testData.InputUpDatas[j];
                                                setpoint1.RefValue = setpoint.RefValue;
                                                setpoint.UUTValue = testData.OutputUpDatas[j];
                                                setpoint1.UUTValue = setpoint.UUTValue;
                                                if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                                {
                                                    setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                                    setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                                    setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                                    setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                                }
                                                upWardSetPoints.Add(setpoint);
                                            }
                                        }
                                        // Both lists are appended unconditionally here. For
                                        // one-way data downWardSetPoints is empty, so only the
                                        // upward points reach SourcePressureData.
                                        for (int j = 0; j < upWardSetPoints.Count; j++)
                                        {
                                            ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upWardSetPoints[j]);
                                        }
                                        for (int j = downWardSetPoints.Count - 1; j > -1; j--)
                                        {
                                            ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(downWardSetPoints[j]);
                                        }
                                    }
                                    // Only AsFoundData is calculated, so its TestResult alone sets
                                    // the record's CalibrationResult.
                                    calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                                    calibrationRecord.AsFoundData.Calculate();
                                    calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                                    // Saving, numbering and counting follow the same order as in
                                    // the calibration-mode branch.
                                    SaveToDataCenterAndDUT(calibrationRecord, tran);
                                    recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                                    ImportTaskCount++;
                                }                                
                            }
                        }
                    }
                }
                //双向的数据
                else
                {                    
                    //需要忽略任务的方向，有用户决定
                    bool isFoundFullSelected = false;
                    // isFoundFullSelected and isLeftFullSelected record whether a selected entry
                    // exists in each list. The two one-way flags hold the symmetric/one-way test
                    // of each side.
                    bool isLeftFullSelected = false;
                    bool IsFoundUseOnewayPoint = false;
                    bool IsLeftUseOnewayPoint = false;
                    // Only the first selected entry of FoundResultList is used; the break skips
                    // any further selected entries.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        foreach (TaskResultInfo result in taskSelect.FoundResultList)
                        {
                            if (result.IsSelected)
                            {
                                isFoundFullSelected = true;
                                // The found side's result is kept in rightResultInfo.
                                rightResultInfo = GetTaskAResult(result.TaskResultInstance.Id);
                                break;
                            }
                        }
                        if (isFoundFullSelected)
                        {
                            // This is the same first-repeat test as in single-direction mode:
                            // missing or unequal input arrays mark the found side as one-way.
                            if (!(rightResultInfo.ProcessDatas[0].InputUpDatas != null &&
                                        rightResultInfo.ProcessDatas[0].InputDownDatas != null &&
                                        rightResultInfo.ProcessDatas[0].InputDownDatas.Length ==
                                        rightResultInfo.ProcessDatas[0].InputUpDatas.Length))
                            {
                                IsFoundUseOnewayPoint = true;
                            }
                        }

                    }
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        // Only the first selected entry of LeftResultList is used, in the same way
                        // as for the found list.
                        foreach (TaskResultInfo result in taskSelect.LeftResultList)
                        {
                            if (result.IsSelected)
                            {
                                isLeftFullSelected = true;
                                // The left side's result is kept in leftResultInfo.
                                leftResultInfo = GetTaskAResult(result.TaskResultInstance.Id);
                                break;
                            }
                        }
                        if (isLeftFullSelected)
                        {
                            // The left side is marked one-way by the same test on its own first
                            // repeat.
                            if (!(leftResultInfo.ProcessDatas[0].InputUpDatas != null &&
                                        leftResultInfo.ProcessDatas[0].InputDownDatas != null &&
                                        leftResultInfo.ProcessDatas[0].InputDownDatas.Length ==
                                        leftResultInfo.ProcessDatas[0].InputUpDatas.Length))
                            {
                                IsLeftUseOnewayPoint = true;
                            }
                        }
                    }

                    // With nothing selected on either side, no record is made and nothing is
                    // shown, counted or appended to recordNos.
                    if (!isFoundFullSelected && !isLeftFullSelected)
                    {
                        return;
                    }
                    //双向都有数据                    
                    if (isFoundFullSelected && isLeftFullSelected)
                    {
                        // When both sides are selected they must describe the same sweep.
                        // Calibration points are compared value by value with exact float
                        // equality. For example, {0, 50, 100} against {0, 50, 100.5} returns here
                        // with no record and no message.
                        if (rightResultInfo.CalPoints.Length == leftResultInfo.CalPoints.Length)
                        {
                            for (int i = 0; i < rightResultInfo.CalPoints.Length; i++)
                            {
                                if (rightResultInfo.CalPoints[i] != leftResultInfo.CalPoints[i])
                                {
                                    return;
                                }
                            }
                        }
                        // This also rejects different point counts, which the loop above skips, as
                        // well as a one-way/symmetric mismatch or different repeat counts. Each
                        // case returns silently.
                        if (!(rightResultInfo.CalPoints.Length == leftResultInfo.CalPoints.Length &&
                            IsFoundUseOnewayPoint == IsLeftUseOnewayPoint &&
                            rightResultInfo.Repeats == leftResultInfo.Repeats))
                        {
                            return;
                        }
                        // Both sides agree at this point, so the found side's flag stands for
                        // both.
                        isUseOnewayPoint = IsFoundUseOnewayPoint;
                    }
                    //只有右向数据
                    if (isFoundFullSelected && !isLeftFullSelected)
                    {
                        // With only the found side selected, its own shape decides the layout.
                        isUseOnewayPoint = IsFoundUseOnewayPoint;
                    }
                    //只有左向数据
                    if (!isFoundFullSelected && isLeftFullSelected)
                    {
                        // With only the left side selected, its own shape decides the layout.
                        isUseOnewayPoint = IsLeftUseOnewayPoint;
                    }
                    // Standards come from the found result when it has a list; otherwise from the
                    // left result. If no found entry is selected, rightResultInfo is still the
                    // empty instance from the top, and its InputStandardInfos decides the choice.
                    if (rightResultInfo.InputStandardInfos != null)
                        InitCDPModuleInfo(rightResultInfo.InputStandardInfos);
                    else
                        InitCDPModuleInfo(leftResultInfo.InputStandardInfos);
                    // In this mode InliCommonRecord is called once with the task itself rather
                    // than with a result entry.
                    InliCommonRecord(lab, taskSelect);
                    // The condition holds exactly when a found entry is selected, so the else
                    // branch handles the left-only case.
                    if ((isFoundFullSelected && isLeftFullSelected) ||
                    (isFoundFullSelected && !isLeftFullSelected))
                    {
                        // The record is built from the found result. Without a left selection
                        // AsLeftData is set to null, so only found data is stored and calculated.
                        calibrationRecord = CommonTransmitterRecord(calibrationRecord, tran, rightResultInfo);
                        if (!isLeftFullSelected)
                            calibrationRecord.AsLeftData = null;
                        ObservableCollection<PressureTransmitterSetPointData> upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                        ObservableCollection<PressureTransmitterSetPointData> downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                        //foundData点数处理
                        for (int i = 0; i < rightResultInfo.Repeats; i++)
                        {
                            upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                            downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                            DITestProcessData testData = rightResultInfo.ProcessDatas[i];
                            for (int j = 0; j < rightResultInfo.CalPoints.Length; j++)
                            {
                                CalibrationPointInfo cpoint = new CalibrationPointInfo();
                                cpoint.SequenceNumber = j + 1;
                                cpoint.Unit = tran.InputInfo.Unit.Name;
                                double calpoint = floatToDouble(rightResultInfo.CalPoints[j]);
                                cpoint.SetPoint = calpoint;
                                if (!isUseOnewayPoint)
                                {
                                    // Symmetric pair on AsFoundData carrying the found side's
                                    // upward and downward readings.
                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                    setpoint.SequenceNumber = j + 1;
                                    setpoint1.SequenceNumber = 2 * rightResultInfo.CalPoints.Length - j;
                                    setpoint.CycleIndex = i + 1;
                                    setpoint1.CycleIndex = i + 1;
                                    setpoint.DataDigits = testData.OutputDecimals;
                                    setpoint1.DataDigits = testData.OutputDecimals;
                                    setpoint.CalibrationPoint = cpoint;
                                    setpoint1.CalibrationPoint = cpoint;
                                    setpoint.RefValue = testData.InputUpDatas[j];
                                    setpoint1.RefValue = testData.InputDownDatas[j];
                                    setpoint.UUTValue = testData.OutputUpDatas[j];
                                    setpoint1.UUTValue = testData.OutputDownDatas[j];
                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                    {
                                        setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                        setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                        setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                        setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                    }
                                    upWardSetPoints.Add(setpoint);
                                    downWardSetPoints.Add(setpoint1);
                                }
                                else
                                {
                                    // One-way: AsFoundData is marked OneWay and only the upward
                                    // point is listed.
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                    setpoint.SequenceNumber = j + 1;
                                    setpoint1.SequenceNumber = 2 * rightResultInfo.CalPoints.Length - j;
                                    setpoint.CycleIndex = i + 1;
                                    setpoint1.CycleIndex = i + 1;
                                    setpoint.DataDigits = testData.OutputDecimals;
                                    setpoint1.DataDigits = testData.OutputDecimals;
                                    setpoint.CalibrationPoint = cpoint;
                                    setpoint1.CalibrationPoint = cpoint;
                                    setpoint.RefValue = testData.InputUpDatas[j];
                                    setpoint1.RefValue = setpoint.RefValue;
                                    setpoint.UUTValue = testData.OutputUpDatas[j];
                                    setpoint1.UUTValue = setpoint.UUTValue;
                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                    {
                                        setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                        setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                        setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                        setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                    }
                                    upWardSetPoints.Add(setpoint);
                                }
                            }
                            // AsLeftData's method is only set when a left entry is selected,
                            // because AsLeftData was cleared otherwise.
                            if (isUseOnewayPoint)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                if (isLeftFullSelected)
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                //定义完一次时
                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upWardSetPoints[j]);
                                }
                            }
                            else
                            {
                                //定义完第二次时
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                // The symmetric method is set on AsLeftData only if it exists, for
                                // the same reason.
                                if (isLeftFullSelected)
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upWardSetPoints[j]);
                                }
                                // Downward points go in reversed, after the upward ones.
                                for (int j = downWardSetPoints.Count - 1; j > -1; j--)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(downWardSetPoints[j]);
                                }

                            }
                        }
                        //leftData点数处理
                        if (isLeftFullSelected)
                        {
                            // Left points use the found side's repeat count and calibration
                            // points. The checks above ensure the left side has the same values,
                            // while the readings come from the left result.
                            for (int i = 0; i < rightResultInfo.Repeats; i++)
                            {
                                upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                // testData starts as an empty DITestProcessData and is replaced by
                                // the left result's process data for this repeat.
                                DITestProcessData testData = new DITestProcessData();
                                if (isLeftFullSelected)
                                {
                                    testData = leftResultInfo.ProcessDatas[i];
                                }
                                for (int j = 0; j < rightResultInfo.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo cpoint = new CalibrationPointInfo();
                                    cpoint.SequenceNumber = j + 1;
                                    cpoint.Unit = tran.InputInfo.Unit.Name;
                                    double calpoint = floatToDouble(rightResultInfo.CalPoints[j]);
                                    cpoint.SetPoint = calpoint;
                                    if (!isUseOnewayPoint)
                                    {
                                        // Symmetric pair on AsLeftData. Numbering and calibration
                                        // point are set as on the found side, and the readings
                                        // come from the left process data.
                                        PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                        PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                        setpoint.SequenceNumber = j + 1;
                                        setpoint1.SequenceNumber = 2 * rightResultInfo.CalPoints.Length - j;
                                        setpoint.CycleIndex = i + 1;
                                        setpoint1.CycleIndex = i + 1;
                                        setpoint.CalibrationPoint = cpoint;
                                        setpoint1.CalibrationPoint = cpoint;
                                        if (isLeftFullSelected)
                                        {
                                            setpoint.RefValue = testData.InputUpDatas[j];
                                            setpoint1.RefValue = testData.InputDownDatas[j];
                                            setpoint.UUTValue = testData.OutputUpDatas[j];
                                            setpoint1.UUTValue = testData.OutputDownDatas[j];
                                            if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                            {
                                                setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                                setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                                setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                                setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                            }
                                        }
                                        upWardSetPoints.Add(setpoint);
                                        downWardSetPoints.Add(setpoint1);
                                    }
                                    else
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        // One-way: only the upward left point is listed. It gets
                                        // DataDigits, readings and EMF from the left process data.
                                        PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                        PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                        setpoint.SequenceNumber = j + 1;
                                        setpoint1.SequenceNumber = 2 * rightResultInfo.CalPoints.Length - j;
                                        setpoint.CycleIndex = i + 1;
                                        setpoint1.CycleIndex = i + 1;
                                        setpoint.CalibrationPoint = cpoint;
                                        setpoint1.CalibrationPoint = cpoint;
                                        if (isLeftFullSelected)
                                        {
                                            setpoint.DataDigits = testData.OutputDecimals;
                                            setpoint1.DataDigits = testData.OutputDecimals;
                                            setpoint.RefValue = testData.InputUpDatas[j];
                                            setpoint1.RefValue = setpoint.RefValue;
                                            setpoint.UUTValue = testData.OutputUpDatas[j];
                                            setpoint1.UUTValue = setpoint.UUTValue;
                                            if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                            {
                                                setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                                setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                                setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                                setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                            }
                                        }
                                        upWardSetPoints.Add(setpoint);
                                    }
                                }
                                // Both records get the division method again, and the left points
                                // are appended to AsLeftData.
                                if (isUseOnewayPoint)
                                {
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    //定义完一次时
                                    for (int j = 0; j < upWardSetPoints.Count; j++)
                                    {
                                        ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upWardSetPoints[j]);
                                    }
                                }
                                else
                                {
                                    //定义完第二次时
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int j = 0; j < upWardSetPoints.Count; j++)
                                    {
                                        ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upWardSetPoints[j]);
                                    }

                                    // Reversed downward left points complete the symmetric sweep
                                    // in AsLeftData.
                                    for (int j = downWardSetPoints.Count - 1; j > -1; j--)
                                    {
                                        ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(downWardSetPoints[j]);
                                    }

                                }
                            }
                        }
                        // AsFoundData is calculated first, then AsLeftData when present. With both
                        // sides selected, the left result therefore decides CalibrationResult.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                        if (isLeftFullSelected)
                        {
                            calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsLeftData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                        }

                        // A single record is saved, numbered and counted for this task.
                        SaveToDataCenterAndDUT(calibrationRecord, tran);
                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                    else
                    {
                        //leftData数据处理
                        calibrationRecord = CommonTransmitterRecord(calibrationRecord, tran, leftResultInfo);
                        // Left-only case: the record is built from leftResultInfo and AsFoundData
                        // is set to null, so only left readings are stored, calculated and saved.
                        if (!isFoundFullSelected)
                        {
                            calibrationRecord.AsFoundData = null;
                        }
                        ObservableCollection<PressureTransmitterSetPointData> upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                        ObservableCollection<PressureTransmitterSetPointData> downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                        //左
                        for (int i = 0; i < leftResultInfo.Repeats; i++)
                        {
                            // One pass per left repeat with readings from
                            // leftResultInfo.ProcessDatas[i].
                            upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                            downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                            DITestProcessData testData = leftResultInfo.ProcessDatas[i];
                            for (int j = 0; j < leftResultInfo.CalPoints.Length; j++)
                            {
                                CalibrationPointInfo cpoint = new CalibrationPointInfo();
                                cpoint.SequenceNumber = j + 1;
                                cpoint.Unit = tran.InputInfo.Unit.Name;
                                double calpoint = floatToDouble(leftResultInfo.CalPoints[j]);
                                cpoint.SetPoint = calpoint;
                                if (!isUseOnewayPoint)
                                {
                                    // Symmetric pair on AsLeftData with the left side's upward and
                                    // downward readings.
                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                    setpoint.SequenceNumber = j + 1;
                                    setpoint1.SequenceNumber = 2 * leftResultInfo.CalPoints.Length - j;
                                    setpoint.CycleIndex = i + 1;
                                    setpoint1.CycleIndex = i + 1;
                                    setpoint.DataDigits = testData.OutputDecimals;
                                    setpoint1.DataDigits = testData.OutputDecimals;
                                    setpoint.CalibrationPoint = cpoint;
                                    setpoint1.CalibrationPoint = cpoint;
                                    setpoint.RefValue = testData.InputUpDatas[j];
                                    setpoint1.RefValue = testData.InputDownDatas[j];
                                    setpoint.UUTValue = testData.OutputUpDatas[j];
                                    setpoint1.UUTValue = testData.OutputDownDatas[j];
                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                    {
                                        setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                        setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                        setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                        setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                    }
                                    upWardSetPoints.Add(setpoint);
                                    downWardSetPoints.Add(setpoint1);
                                    // AsLeftData is marked Symmetric with every symmetric point,
                                    // and the end-of-repeat step sets it again.
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                }
                                else
                                {
                                    if (isFoundFullSelected)
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    // One-way: only the upward left point, with its readings and
                                    // optional EMF, enters the list.
                                    PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                    PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, cpoint);
                                    setpoint.SequenceNumber = j + 1;
                                    setpoint1.SequenceNumber = 2 * leftResultInfo.CalPoints.Length - j;
                                    setpoint.CycleIndex = i + 1;
                                    setpoint1.CycleIndex = i + 1;
                                    setpoint.DataDigits = testData.OutputDecimals;
                                    setpoint1.DataDigits = testData.OutputDecimals;
                                    setpoint.CalibrationPoint = cpoint;
                                    setpoint1.CalibrationPoint = cpoint;
                                    setpoint.RefValue = testData.InputUpDatas[j];
                                    setpoint1.RefValue = setpoint.RefValue;
                                    setpoint.UUTValue = testData.OutputUpDatas[j];
                                    setpoint1.UUTValue = setpoint.UUTValue;
                                    if (((PressureTransmitterInfo)calibrationRecord.UUTInfo).OutputSignal.Type == DomainModel.SignalType.ElectricSignal)
                                    {
                                        setpoint.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint.RefValue);
                                        setpoint.RefEMFString = DecimalDigitsRound.Round(setpoint.RefEMF, setpoint.TestData.ReferenceDecimalDigits);
                                        setpoint1.RefEMF = ((PressureTransmitterInfo)calibrationRecord.UUTInfo).PressureToEMF(setpoint1.RefValue);
                                        setpoint1.RefEMFString = DecimalDigitsRound.Round(setpoint1.RefEMF, setpoint1.TestData.ReferenceDecimalDigits);
                                    }
                                    upWardSetPoints.Add(setpoint);
                                }
                            }
                            if (isUseOnewayPoint)
                            {
                                if (isFoundFullSelected)
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                // AsLeftData takes the division method of the data after each
                                // repeat, and its points are appended in pass order.
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                //定义完一次时
                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upWardSetPoints[j]);
                                }
                            }
                            else
                            {
                                //定义完第二次时
                                if (isFoundFullSelected)
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                // Symmetric: upward points first, then the downward points in
                                // reverse.
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int j = 0; j < upWardSetPoints.Count; j++)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(upWardSetPoints[j]);
                                }

                                for (int j = downWardSetPoints.Count - 1; j > -1; j--)
                                {
                                    ((PressureTransmitter_TestData)calibrationRecord.AsLeftData).SourcePressureData.Add(downWardSetPoints[j]);
                                }
                            }
                        }
                        //右点数处理
                        if (isFoundFullSelected)
                        {
                            for (int i = 0; i < leftResultInfo.Repeats; i++)
                            {
                                upWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();
                                downWardSetPoints = new ObservableCollection<PressureTransmitterSetPointData>();

                                for (int j = 0; j < leftResultInfo.CalPoints.Length; j++)
                                {
                                    CalibrationPointInfo cpoint = new CalibrationPointInfo();
                                    cpoint.SequenceNumber = j + 1;
                                    cpoint.Unit = tran.InputInfo.Unit.Name;
                                    double calpoint = floatToDouble(leftResultInfo.CalPoints[j]);
                                    cpoint.SetPoint = calpoint;
                                    if (!isUseOnewayPoint)
                                    {
                                        PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                        PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                        setpoint.SequenceNumber = j + 1;
                                        setpoint1.SequenceNumber = 2 * leftResultInfo.CalPoints.Length - j;
                                        setpoint.CycleIndex = i + 1;
                                        setpoint1.CycleIndex = i + 1;
                                        setpoint.CalibrationPoint = cpoint;
                                        setpoint1.CalibrationPoint = cpoint;
                                        upWardSetPoints.Add(setpoint);
                                        downWardSetPoints.Add(setpoint1);
                                    }
                                    else
                                    {
                                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                        PressureTransmitterSetPointData setpoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                        PressureTransmitterSetPointData setpoint1 = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, cpoint);
                                        setpoint.SequenceNumber = j + 1;
                                        setpoint1.SequenceNumber = 2 * leftResultInfo.CalPoints.Length - j;
                                        setpoint.CycleIndex = i + 1;
                                        setpoint1.CycleIndex = i + 1;
                                        setpoint.CalibrationPoint = cpoint;
                                        setpoint1.CalibrationPoint = cpoint;
                                        upWardSetPoints.Add(setpoint);
                                    }
                                }
                                if (isUseOnewayPoint)
                                {
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                    //定义完一次时
                                    for (int j = 0; j < upWardSetPoints.Count; j++)
                                    {
                                        ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upWardSetPoints[j]);
                                    }
                                }
                                else
                                {
                                    //定义完第二次时
                                    calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    for (int j = 0; j < upWardSetPoints.Count; j++)
                                    {
                                        ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(upWardSetPoints[j]);
                                    }

                                    for (int j = downWardSetPoints.Count - 1; j > -1; j--)
                                    {
                                        ((PressureTransmitter_TestData)calibrationRecord.AsFoundData).SourcePressureData.Add(downWardSetPoints[j]);
                                    }
                                }
                            }

                        }

                        if (isFoundFullSelected)
                        {
                            calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                            calibrationRecord.AsFoundData.Calculate();
                            calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                        }
                        // AsLeftData is always present in this branch, so its TestResult is the
                        // CalibrationResult written before saving.
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                        // The left-only record is saved, its number appended and the import count
                        // raised, as in the other branches.
                        SaveToDataCenterAndDUT(calibrationRecord, tran);
                        recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }


                }
            }
            catch (Exception ex)
            {
                // A failure clears IsTaskResultImported. Records saved earlier in this call keep
                // their entries in recordNos and ImportTaskCount.
                IsTaskResultImported = false;
                string strTip = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The message names the task's device, followed by the localized import-failure
                // text.
                string strInfo = string.Format("{0} {1}", taskSelect.TaskInstrument.DeviceName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // DispatcherInvoke hands the message box to the view model's dispatcher instead of
                // showing it directly from this method.
                this.DispatcherInvoke(() =>
                {
                    //提示任务检测失败,请重新选择或规划任务
                    ACalMessageBox.ShowInfo(strTip, strInfo);

                });
                // The full exception is logged after the message has been handed to the
                // dispatcher.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
