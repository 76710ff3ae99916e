/*
 * Turns the results of one scanned pressure-transmitter task into saved calibration records, with
 * every result fetched through HPCdeviceInstance. The method first fetches the task's instrument
 * and makes sure the task's result lists have been read. It then works in one of two modes. In
 * separate mode, each selected result becomes its own record. In combined mode, the first selected
 * found result and the first selected left result are merged into one record, and only after their
 * set points, direction shape and repeat count are checked against each other. For each record,
 * the method builds paired up and down set points per cycle, appends them to the as-found and
 * as-left test data, calculates both halves, saves the record, and reports its number through
 * recordNos and ImportTaskCount.
 */
using System;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.UserPlugin;
using Cal2.Util;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.HPCTask;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    #region ViewModel
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region BO

        /// <summary>
        /// Builds calibration records from one scanned task and saves each one. When mode is false,
        /// every selected result becomes its own record. When mode is true, at most one as-found
        /// and one as-left result are merged into a single record. The number of each saved record
        /// is appended to recordNos as "[No]  ", and ImportTaskCount goes up by one per save. Any
        /// exception aborts the rest of the task and is reported to the user, but records saved
        /// before the exception stay saved and counted.
        /// </summary>
        private void ImportTransmitterData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            try
            {
                // pressureIns is declared null and is assigned by the next statement. Its only
                // later use is the cast to pressureTransmitter, and all reads of the instrument go
                // through that second variable.
                DIInstrumentPressure pressureIns = null;

                // Blocks on the device call through Result. Both 'as' casts give null if the
                // instrument is not a pressure transmitter. The later reads of InputInfo then
                // throw, and the catch block reports that throw as unreadable data.
                pressureIns = HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.InstrumentID).Result as DIInstrumentPressure;

                // pressureTransmitter is the only instrument reference used from here on. Its
                // InputInfo unit name is stamped on every calibration point in every path, and it
                // is passed to CommonTransmitterRecord each time a record is built.
                DIInstrumentPressureTransmitter pressureTransmitter = pressureIns as DIInstrumentPressureTransmitter;

                // resultFound and resultLeft are used only in combined mode. These empty instances
                // are replaced only when a selected entry is fetched, and each side is read only
                // after its existence flag is set, so neither empty instance supplies readings.
                DITestResultInfo resultFound = new DITestResultInfo();

                // resultLeft is read only when resultLeftExist is true. That holds both where the
                // left readings are taken for AsLeft and in the left-only branch, which runs only
                // when no found result exists but a left one does.
                DITestResultInfo resultLeft = new DITestResultInfo();

                // resultFoundSingle is the working result of separate mode. It holds the data of
                // the current ResultList entry only, and nothing reads it after that entry's
                // record has been saved.
                DITestResultInfo resultFoundSingle = new DITestResultInfo();
                // The result lists are filled only once per task, so a repeated import reuses the
                // lists that were already read.
                if (!taskSelect.IsHaveReadTask)
                {
                    // readTask runs before either branch because both modes start by reading
                    // result lists on taskSelect: ResultList in separate mode, and FoundResultList
                    // and LeftResultList in combined mode.
                    readTask(taskSelect);
                }

                // bo marks a one-direction result. It is true when the up or down input array is
                // missing or the two lengths differ. In that case only the up readings are real,
                // and the down points copy them.
                bool bo = false;
                // Separate mode: each selected entry in ResultList is imported independently, with
                // its own fresh record.
                if (!mode)
                {
                    // An empty ResultList imports nothing. The method then leaves the try block
                    // normally, with no message, no new record number and no change to
                    // ImportTaskCount.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        //allmode single+multi
                        foreach (TaskResultInfo res in taskSelect.ResultList)
                        {
                            // These are reset on every pass so that a result's direction flag and
                            // data never carry over to the next result.
                            resultFoundSingle = new DITestResultInfo();
                            bo = false;
                            // A fresh common record is created for every entry, selected or not.
                            // Only a selected entry's record is filled and saved, so
                            // InliCommonRecord runs once per entry in the list.
                            CalibrationRecord record = InliCommonRecord(lab);

                            // An unselected entry makes no device call and adds nothing to
                            // recordNos. The loop moves on to the next entry with the record that
                            // was created for it unused.
                            if (res.IsSelected)
                            {
                                // The result is fetched by the Id of the entry's result instance.
                                // A failure here, or anywhere later in this entry, goes to the
                                // catch block and stops the remaining entries. Entries saved
                                // before it stay saved and counted.
                                resultFoundSingle = HPCdeviceInstance.GetTaskAResult(res.TaskResultInstance.Id).Result;
                                // Only the first cycle is checked for direction shape. Every later
                                // cycle is assumed to have the same layout.
                                if (resultFoundSingle.ProcessDatas[0].InputUpDatas != null && resultFoundSingle.ProcessDatas[0].InputDownDatas != null && resultFoundSingle.ProcessDatas[0].InputDownDatas.Length == resultFoundSingle.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    // Up and down input arrays that are both present and of equal
                                    // length mean a two-direction run. Every later branch then
                                    // reads real down readings from the down arrays.
                                    bo = false;
                                }
                                else
                                {
                                    // For example, InputUpDatas of length 5 together with a null
                                    // InputDownDatas gives bo true. So does InputUpDatas of length
                                    // 5 with InputDownDatas of length 3. In both cases only the up
                                    // arrays are read later.
                                    bo = true;
                                }
                                // The record returned by CommonTransmitterRecord replaces the
                                // local one. Every later step therefore works on that returned
                                // record, including its UUTInfo, UUTConfiguration, AsFoundData and
                                // AsLeftData.
                                record = CommonTransmitterRecord(record, pressureTransmitter, resultFoundSingle);

                                // These first list instances exist only to satisfy the
                                // declaration. Every cycle loop below replaces both lists before
                                // filling them, so nothing is ever added to these.
                                ObservableCollection<PressureTransmitterSetPointData> setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                                ObservableCollection<PressureTransmitterSetPointData> setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();

                                // Full as-found/as-left handling applies only in calibration mode
                                // or under ISO17025. Otherwise the else branch fills AsFound
                                // alone.
                                if (GlobalParam.Instance.IsCalibrationMode || record.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    // A continuous result puts its readings into AsLeft, while
                                    // AsFound gets points with set points only and no readings. A
                                    // single result does the reverse, further below.
                                    if (resultFoundSingle.ResultType == TaskResultTypes.CONTINUOUS_RESULT)
                                    {
                                        // ProcessDatas is indexed by cycle, so it must hold at
                                        // least Repeats entries. If it holds fewer, the index
                                        // throws and the catch block reports the failure.
                                        for (int cycleNo = 0; cycleNo < resultFoundSingle.Repeats; cycleNo++)
                                        {

                                            // New lists are needed for each cycle because the
                                            // append step at the end of the cycle adds a whole
                                            // list. Reusing a list would append the points of
                                            // earlier cycles again.
                                            setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                                            setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                                            // All readings of this cycle come from one process
                                            // data entry. Cycle 0 uses ProcessDatas[0], which is
                                            // also the only entry that was checked when bo was
                                            // set.
                                            DITestProcessData testProcessData = resultFoundSingle.ProcessDatas[cycleNo];
                                            // The number of points per cycle comes from CalPoints
                                            // and not from the input arrays. Each array that is
                                            // read must therefore be at least CalPoints.Length
                                            // long, or the index throws into the catch block.
                                            for (int pointNo = 0; pointNo < resultFoundSingle.CalPoints.Length; pointNo++)
                                            {
                                                // A new calibration point is made for every set
                                                // point in every cycle, so no two cycles share a
                                                // point object. With 3 repeats of 4 set points, 12
                                                // such objects are made for this half.
                                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                                // The calibration point's SequenceNumber is
                                                // one-based and restarts in every cycle: pointNo 0
                                                // gives 1 and pointNo 3 gives 4.
                                                calPoint.SequenceNumber = pointNo + 1;
                                                // Every set point in the record carries the same
                                                // unit name: the instrument's input unit. No unit is
                                                // taken from the result itself.
                                                calPoint.Unit = pressureTransmitter.InputInfo.Unit.Name;
                                                // A null conversion makes Value throw, and the catch
                                                // block handles it like any other read failure.
                                                Nullable<double> pointNumber = floatToDouble(resultFoundSingle.CalPoints[pointNo]);
                                                calPoint.SetPoint = pointNumber.Value;

                                                // With bo false, the up point reads the up arrays
                                                // and the down point reads the down arrays, so the
                                                // pair holds two separate readings at one set point.
                                                if (!bo)
                                                {
                                                    // Both points of a pair share the same calPoint
                                                    // instance, so the up and down readings at one set
                                                    // point refer to one calibration point.
                                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record.AsLeftData, calPoint);
                                                    // setPointData is the point of the rising pass and
                                                    // setPointData2 the point of the falling pass at the
                                                    // same set point. Both are constructed against
                                                    // AsLeftData, the test data they are appended to
                                                    // below.
                                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record.AsLeftData, calPoint);

                                                    // An up point uses the same one-based number as its
                                                    // calibration point, so up points run 1 to
                                                    // CalPoints.Length in every cycle.
                                                    setPointData.SequenceNumber = pointNo + 1;
                                                    // Down points are numbered in mirror order after the
                                                    // up points. For example, with 5 set points, the up
                                                    // points are 1..5, and down pointNo 0 becomes 10
                                                    // while pointNo 4 becomes 6. The pass then returns
                                                    // from the top set point at 6 to the first at 10.
                                                    setPointData2.SequenceNumber = 2 * resultFoundSingle.CalPoints.Length - pointNo;
                                                    // CycleIndex is one-based: cycleNo 0 is stored as 1.
                                                    // A result with 3 repeats therefore yields points
                                                    // with cycle indexes 1, 2 and 3.
                                                    setPointData.CycleIndex = cycleNo + 1;
                                                    setPointData2.CycleIndex = cycleNo + 1;
                                                    setPointData.CalibrationPoint = calPoint;
                                                    setPointData2.CalibrationPoint = calPoint;

                                                    // The device values are narrowed to float on
                                                    // assignment.
                                                    setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                                    // The down reading is taken at the same index
                                                    // pointNo as the up reading, so the down arrays are
                                                    // treated as indexed by set point. The falling order
                                                    // shows only in SequenceNumber and in the reverse
                                                    // append.
                                                    setPointData2.RefValue = (float)testProcessData.InputDownDatas[pointNo];
                                                    // UUTValue is the device's output reading for the
                                                    // same point and direction as RefValue. Each set
                                                    // point data therefore pairs one reference value
                                                    // with one reading of the unit under test.
                                                    setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                                    setPointData2.UUTValue = (float)testProcessData.OutputDownDatas[pointNo];
                                                    // EMF is derived only for transmitters with an
                                                    // electric output. The string form is rounded to the
                                                    // reference decimal digits of the owning test data.
                                                    if ((record.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        // RefEMF is computed from the float RefValue that
                                                        // was set above, so the conversion works on the
                                                        // narrowed value and not on the device's original
                                                        // reading.
                                                        setPointData.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                                        setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                                        // The down point's EMF comes from its own RefValue.
                                                        // In two-direction data, that value can differ from
                                                        // the up point's at the same set point.
                                                        setPointData2.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                                        setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                                    }
                                                    // The up and down lists stay parallel: index i in
                                                    // each list holds set point i. The reverse append of
                                                    // the down list depends on this.
                                                    setPointDataUp.Add(setPointData);
                                                    setPointDataDown.Add(setPointData2);
                                                }
                                                else
                                                {
                                                    // In one-direction data both points are still built.
                                                    // A symmetric layout then still has two entries per
                                                    // set point, and a OneWay layout simply does not use
                                                    // the second list.
                                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record.AsLeftData, calPoint);
                                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record.AsLeftData, calPoint);

                                                    setPointData.SequenceNumber = pointNo + 1;
                                                    // The down point keeps its mirrored number even
                                                    // though its values are copies. The positions of
                                                    // points therefore match what two-direction data
                                                    // would produce.
                                                    setPointData2.SequenceNumber = 2 * resultFoundSingle.CalPoints.Length - pointNo;
                                                    setPointData.CycleIndex = cycleNo + 1;
                                                    setPointData2.CycleIndex = cycleNo + 1;
                                                    setPointData.CalibrationPoint = calPoint;
                                                    setPointData2.CalibrationPoint = calPoint;
                                                    // Only the up input array is read here. The down
                                                    // arrays may be null or of another length, and
                                                    // reading them could throw.
                                                    setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                                    // In one-direction data, the down point is a copy of
                                                    // the up reading, so a symmetric layout still has a
                                                    // value at every position.
                                                    setPointData2.RefValue = setPointData.RefValue;

                                                    // The unit reading comes from OutputUpDatas alone.
                                                    // OutputDownDatas is never read in the one-direction
                                                    // branch.
                                                    setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                                    setPointData2.UUTValue = setPointData.UUTValue;
                                                    if ((record.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        // For a copied down point, both EMF values are
                                                        // computed from the same RefValue and are rounded to
                                                        // the same digits of the owning test data.
                                                        setPointData.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                                        setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                                        setPointData2.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                                        setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                                    }
                                                    // Both lists are filled even for one-direction data.
                                                    // The append step after this loop decides whether
                                                    // the down list is used.
                                                    setPointDataUp.Add(setPointData);
                                                    setPointDataDown.Add(setPointData2);
                                                }
                                            }
                                            // OneWay is used only when the data has one direction
                                            // and the standard is ISO17025. Under any other
                                            // standard, one-direction data is still stored as
                                            // symmetric, using the copied down points.
                                            if (bo && record.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                                            {
                                                // The division method is set on both AsLeft and
                                                // AsFound so that the two halves of the record
                                                // always share one layout.
                                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                // Under OneWay only the up list is appended, and the
                                                // down points built above are not used. For example,
                                                // 4 set points and 2 repeats give AsLeft 8 points in
                                                // total.
                                                for (int i = 0; i < setPointDataUp.Count; i++)
                                                {
                                                    (record.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                                }
                                            }
                                            else
                                            {
                                                // In a symmetric layout each cycle adds twice the
                                                // number of set points. For example, 4 set points
                                                // and 2 repeats give AsLeft 16 points, numbered 1 to
                                                // 8 within each cycle.
                                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int i = 0; i < setPointDataUp.Count; i++)
                                                {
                                                    (record.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                                }
                                                // The down list is added in reverse so that
                                                // SourcePressureData runs in ascending
                                                // SequenceNumber order. For example, with 3 points,
                                                // the order is 1,2,3 and then 4,5,6.
                                                for (int i = setPointDataDown.Count - 1; i > -1; i--)
                                                {
                                                    (record.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataDown[i]);
                                                }
                                            }

                                        }
                                        // The AsFound half of a continuous result gets matching
                                        // points with set points and no readings, so both halves
                                        // have the same shape.
                                        for (int cycleNo = 0; cycleNo < resultFoundSingle.Repeats; cycleNo++)
                                        {
                                            // This loop reads no ProcessDatas entry, so a short
                                            // ProcessDatas array cannot fail here. Only the
                                            // conversion of set points and the read of InputInfo
                                            // can throw.
                                            setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                                            setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                                            for (int pointNo = 0; pointNo < resultFoundSingle.CalPoints.Length; pointNo++)
                                            {
                                                // New calibration point objects are made here, so an
                                                // AsFound point and an AsLeft point at the same set
                                                // point never share an instance.
                                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                                calPoint.SequenceNumber = pointNo + 1;
                                                calPoint.Unit = pressureTransmitter.InputInfo.Unit.Name;
                                                Nullable<double> pointNumber = floatToDouble(resultFoundSingle.CalPoints[pointNo]);
                                                calPoint.SetPoint = pointNumber.Value;

                                                // No readings are set in either branch, so bo takes
                                                // effect only in the append step that follows the
                                                // point loop.
                                                if (!bo)
                                                {
                                                    // These points are built against AsFoundData, which
                                                    // matches the list they are appended to below.
                                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);
                                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);

                                                    setPointData.SequenceNumber = pointNo + 1;
                                                    // The mirrored numbering is the same as in the
                                                    // AsLeft loop. A found point and a left point at the
                                                    // same position therefore carry the same
                                                    // SequenceNumber and CycleIndex.
                                                    setPointData2.SequenceNumber = 2 * resultFoundSingle.CalPoints.Length - pointNo;
                                                    setPointData.CycleIndex = cycleNo + 1;
                                                    setPointData2.CycleIndex = cycleNo + 1;
                                                    setPointData.CalibrationPoint = calPoint;
                                                    setPointData2.CalibrationPoint = calPoint;
                                                    setPointDataUp.Add(setPointData);
                                                    setPointDataDown.Add(setPointData2);
                                                }
                                                else
                                                {
                                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);
                                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);

                                                    setPointData.SequenceNumber = pointNo + 1;
                                                    setPointData2.SequenceNumber = 2 * resultFoundSingle.CalPoints.Length - pointNo;
                                                    setPointData.CycleIndex = cycleNo + 1;
                                                    setPointData2.CycleIndex = cycleNo + 1;
                                                    setPointData.CalibrationPoint = calPoint;
                                                    setPointData2.CalibrationPoint = calPoint;
                                                    setPointDataUp.Add(setPointData);
                                                    setPointDataDown.Add(setPointData2);
                                                }
                                            }
                                            // The division method is not set again here. The value
                                            // chosen in the AsLeft loop applies to both halves.
                                            if (bo && record.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                                            {
                                                // Under OneWay only the up points are appended. The
                                                // division method of AsFoundData was already set to
                                                // OneWay during the AsLeft loop of this same result.
                                                for (int i = 0; i < setPointDataUp.Count; i++)
                                                {
                                                    (record.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                                }
                                            }
                                            else
                                            {
                                                for (int i = 0; i < setPointDataUp.Count; i++)
                                                {
                                                    (record.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                                }
                                                // The reverse append gives AsFound ascending
                                                // SequenceNumber order, exactly as for AsLeft, so
                                                // both halves list their points in the same order.
                                                for (int i = setPointDataDown.Count - 1; i > -1; i--)
                                                {
                                                    (record.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataDown[i]);
                                                }

                                            }
                                        }
                                    }

                                    // Single result: the readings go to AsFound. The same
                                    // numbering and ordering rules as the continuous case apply.
                                    if (resultFoundSingle.ResultType == TaskResultTypes.SINGLE_RESULT)
                                    {
                                        // For a single result, AsFound is filled first and AsLeft
                                        // second, the reverse of the continuous order. Both halves
                                        // still end with the same division method and the same
                                        // point count.
                                        for (int cycleNo = 0; cycleNo < resultFoundSingle.Repeats; cycleNo++)
                                        {
                                            setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                                            setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                                            // Readings come from ProcessDatas[cycleNo] as in the
                                            // continuous case, so ProcessDatas must hold at least
                                            // Repeats entries here too.
                                            DITestProcessData testProcessData = resultFoundSingle.ProcessDatas[cycleNo];
                                            for (int pointNo = 0; pointNo < resultFoundSingle.CalPoints.Length; pointNo++)
                                            {
                                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                                calPoint.SequenceNumber = pointNo + 1;
                                                calPoint.Unit = pressureTransmitter.InputInfo.Unit.Name;
                                                Nullable<double> pointNumber = floatToDouble(resultFoundSingle.CalPoints[pointNo]);
                                                calPoint.SetPoint = pointNumber.Value;

                                                if (!bo)
                                                {
                                                    // Points are built against AsFoundData because the
                                                    // readings of a single result belong to the as-found
                                                    // half.
                                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);
                                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);

                                                    setPointData.SequenceNumber = pointNo + 1;
                                                    setPointData2.SequenceNumber = 2 * resultFoundSingle.CalPoints.Length - pointNo;
                                                    setPointData.CycleIndex = cycleNo + 1;
                                                    setPointData2.CycleIndex = cycleNo + 1;
                                                    setPointData.CalibrationPoint = calPoint;
                                                    setPointData2.CalibrationPoint = calPoint;
                                                    // The up reference reading at this set point. It is
                                                    // narrowed to float, like every reading assigned in
                                                    // this method.
                                                    setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                                    // The down reference reading is taken by set point
                                                    // index, as in the continuous case.
                                                    setPointData2.RefValue = (float)testProcessData.InputDownDatas[pointNo];

                                                    setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                                    setPointData2.UUTValue = (float)testProcessData.OutputDownDatas[pointNo];
                                                    // EMF values are filled only for an electric output
                                                    // signal. For other outputs, this method leaves
                                                    // RefEMF and RefEMFString unset.
                                                    if ((record.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        setPointData.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                                        setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                                        setPointData2.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                                        setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                                    }
                                                    setPointDataUp.Add(setPointData);
                                                    setPointDataDown.Add(setPointData2);
                                                }
                                                else
                                                {
                                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);
                                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);

                                                    setPointData.SequenceNumber = pointNo + 1;
                                                    setPointData2.SequenceNumber = 2 * resultFoundSingle.CalPoints.Length - pointNo;
                                                    setPointData.CycleIndex = cycleNo + 1;
                                                    setPointData2.CycleIndex = cycleNo + 1;
                                                    setPointData.CalibrationPoint = calPoint;
                                                    setPointData2.CalibrationPoint = calPoint;
                                                    // Only the up arrays are read, consistent with the
                                                    // cycle 0 check that set bo.
                                                    setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                                    setPointData2.RefValue = setPointData.RefValue;

                                                    setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                                    setPointData2.UUTValue = setPointData.UUTValue;
                                                    if ((record.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                    {
                                                        setPointData.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                                        setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                                        setPointData2.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                                        setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                                    }
                                                    setPointDataUp.Add(setPointData);
                                                    setPointDataDown.Add(setPointData2);
                                                }
                                            }
                                            // This is the same rule as for continuous data: OneWay
                                            // only for one-direction data under ISO17025, and
                                            // Symmetric otherwise. The rule is applied to both
                                            // halves.
                                            if (bo && record.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                                            {
                                                // AsLeft is set as well because the AsLeft loop that
                                                // follows does not set the division method. Without
                                                // this line, the two halves could differ in layout.
                                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                for (int i = 0; i < setPointDataUp.Count; i++)
                                                {
                                                    (record.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                                }
                                            }
                                            else
                                            {
                                                // Both halves are symmetric, and the down list is
                                                // then appended in reverse. For example, with 3 set
                                                // points, each cycle adds numbers 1, 2, 3, 4, 5, 6.
                                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int i = 0; i < setPointDataUp.Count; i++)
                                                {
                                                    (record.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                                }
                                                for (int i = setPointDataDown.Count - 1; i > -1; i--)
                                                {
                                                    (record.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataDown[i]);
                                                }
                                            }
                                        }
                                        // The AsLeft half of a single result gets set points only,
                                        // with no readings.
                                        for (int cycleNo = 0; cycleNo < resultFoundSingle.Repeats; cycleNo++)
                                        {
                                            // Fresh lists are made per cycle, as in every loop
                                            // here, so each cycle's placeholders are appended
                                            // exactly once.
                                            setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                                            setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                                            for (int pointNo = 0; pointNo < resultFoundSingle.CalPoints.Length; pointNo++)
                                            {
                                                // A separate point object is made per set point for
                                                // the as-left half. Nothing here is shared with the
                                                // AsFound points built above.
                                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                                calPoint.SequenceNumber = pointNo + 1;
                                                calPoint.Unit = pressureTransmitter.InputInfo.Unit.Name;
                                                Nullable<double> pointNumber = floatToDouble(resultFoundSingle.CalPoints[pointNo]);
                                                calPoint.SetPoint = pointNumber.Value;
                                                // Both branches build the same readingless points.
                                                // Here bo only chooses the append layout after the
                                                // point loop.
                                                if (!bo)
                                                {
                                                    // These points are built against AsLeftData, the
                                                    // half these placeholders fill.
                                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record.AsLeftData, calPoint);
                                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record.AsLeftData, calPoint);

                                                    setPointData.SequenceNumber = pointNo + 1;
                                                    setPointData2.SequenceNumber = 2 * resultFoundSingle.CalPoints.Length - pointNo;
                                                    setPointData.CycleIndex = cycleNo + 1;
                                                    setPointData2.CycleIndex = cycleNo + 1;
                                                    setPointData.CalibrationPoint = calPoint;
                                                    setPointData2.CalibrationPoint = calPoint;
                                                    setPointDataUp.Add(setPointData);
                                                    setPointDataDown.Add(setPointData2);
                                                }
                                                else
                                                {
                                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record.AsLeftData, calPoint);
                                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record.AsLeftData, calPoint);

                                                    setPointData.SequenceNumber = pointNo + 1;
                                                    setPointData2.SequenceNumber = 2 * resultFoundSingle.CalPoints.Length - pointNo;
                                                    setPointData.CycleIndex = cycleNo + 1;
                                                    setPointData2.CycleIndex = cycleNo + 1;
                                                    setPointData.CalibrationPoint = calPoint;
                                                    setPointData2.CalibrationPoint = calPoint;
                                                    setPointDataUp.Add(setPointData);
                                                    setPointDataDown.Add(setPointData2);
                                                }
                                            }
                                            // The division method set by the AsFound loop above is
                                            // kept. This step only chooses which lists are
                                            // appended to AsLeft.
                                            if (bo && record.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                                            {
                                                for (int i = 0; i < setPointDataUp.Count; i++)
                                                {
                                                    (record.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                                }
                                            }
                                            else
                                            {
                                                for (int i = 0; i < setPointDataUp.Count; i++)
                                                {
                                                    (record.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                                }
                                                for (int i = setPointDataDown.Count - 1; i > -1; i--)
                                                {
                                                    (record.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataDown[i]);
                                                }
                                            }
                                        }
                                    }
                                    // AsLeft is evaluated last, so when both halves exist, the
                                    // record's result is the as-left outcome.
                                    if (record.AsFoundData != null)
                                    {
                                        // UUTInfo must be assigned before Calculate, because the
                                        // calculation works from the unit's information.
                                        record.AsFoundData.UUTInfo = record.UUTInfo;
                                        // Calculate runs only after every cycle's points have been
                                        // appended, so it sees the complete set of cycles for this
                                        // half.
                                        record.AsFoundData.Calculate();
                                        // This value remains the record's result only when
                                        // AsLeftData is null.
                                        record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                                    }
                                    if (record.AsLeftData != null)
                                    {
                                        // AsLeft gets the same UUTInfo as AsFound before its own
                                        // calculation, so both halves are calculated against one
                                        // unit description.
                                        record.AsLeftData.UUTInfo = record.UUTInfo;
                                        record.AsLeftData.Calculate();
                                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                                    }
                                    // A result that is neither continuous nor single still reaches
                                    // this point. It is saved and counted with empty test data.
                                    CalibrationDataDAO.SaveForDataCenter(record);
                                    // For example, saving record number 12 appends "[12]  " to
                                    // recordNos.
                                    recordNos = recordNos + string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                                    // The count rises only after the save has returned. If the
                                    // save throws, neither recordNos nor ImportTaskCount reflects
                                    // this record.
                                    this.ImportTaskCount++;
                                }
                                else
                                {
                                    // Outside calibration mode and ISO17025, only AsFound is
                                    // filled, and it is always symmetric. One-direction data
                                    // relies on the copied down points.
                                    record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                    // The cycle loop fills AsFound only. In this path AsLeftData
                                    // receives no points and is never calculated.
                                    for (int cycleNo = 0; cycleNo < resultFoundSingle.Repeats; cycleNo++)
                                    {
                                        setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                                        setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                                        // Readings are taken per cycle from ProcessDatas, as in
                                        // the other paths, so the same length requirement on
                                        // ProcessDatas applies.
                                        DITestProcessData testProcessData = resultFoundSingle.ProcessDatas[cycleNo];
                                        for (int pointNo = 0; pointNo < resultFoundSingle.CalPoints.Length; pointNo++)
                                        {
                                            CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                            calPoint.SequenceNumber = pointNo + 1;
                                            calPoint.Unit = pressureTransmitter.InputInfo.Unit.Name;
                                            Nullable<double> pointNumber = floatToDouble(resultFoundSingle.CalPoints[pointNo]);
                                            calPoint.SetPoint = pointNumber.Value;

                                            // Two-direction data keeps its real down readings,
                                            // even though the layout here is fixed to symmetric.
                                            if (!bo)
                                            {
                                                // The points belong to AsFoundData, the only half
                                                // this path fills.
                                                PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);
                                                PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);

                                                setPointData.SequenceNumber = pointNo + 1;
                                                // For example, with 3 set points, the down points of
                                                // pointNo 0, 1 and 2 get the numbers 6, 5 and 4.
                                                setPointData2.SequenceNumber = 2 * resultFoundSingle.CalPoints.Length - pointNo;
                                                setPointData.CycleIndex = cycleNo + 1;
                                                setPointData2.CycleIndex = cycleNo + 1;
                                                setPointData.CalibrationPoint = calPoint;
                                                setPointData2.CalibrationPoint = calPoint;

                                                setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                                // The down reference is read at the same set point
                                                // index as the up reference.
                                                setPointData2.RefValue = (float)testProcessData.InputDownDatas[pointNo];
                                                setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                                setPointData2.UUTValue = (float)testProcessData.OutputDownDatas[pointNo];
                                                if ((record.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                {
                                                    setPointData.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                                    setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                                    setPointData2.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                                    setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                                }
                                                setPointDataUp.Add(setPointData);
                                                setPointDataDown.Add(setPointData2);
                                            }
                                            else
                                            {
                                                // For one-direction data, the down points copy the
                                                // up values. This path always stores a symmetric
                                                // layout, so every position needs a value.
                                                PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);
                                                PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record.AsFoundData, calPoint);

                                                setPointData.SequenceNumber = pointNo + 1;
                                                setPointData2.SequenceNumber = 2 * resultFoundSingle.CalPoints.Length - pointNo;
                                                setPointData.CycleIndex = cycleNo + 1;
                                                setPointData2.CycleIndex = cycleNo + 1;
                                                setPointData.CalibrationPoint = calPoint;
                                                setPointData2.CalibrationPoint = calPoint;
                                                // Only the up input array is read for one-direction
                                                // data.
                                                setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                                setPointData2.RefValue = setPointData.RefValue;

                                                setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                                setPointData2.UUTValue = setPointData.UUTValue;
                                                if ((record.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                                {
                                                    setPointData.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                                    setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                                    setPointData2.RefEMF = (record.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                                    setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                                }
                                                setPointDataUp.Add(setPointData);
                                                setPointDataDown.Add(setPointData2);
                                            }
                                        }

                                        // The up points are added first and the down points in
                                        // reverse, which keeps SourcePressureData in
                                        // SequenceNumber order.
                                        for (int i = 0; i < setPointDataUp.Count; i++)
                                        {
                                            (record.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                        }
                                        for (int i = setPointDataDown.Count - 1; i > -1; i--)
                                        {
                                            (record.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataDown[i]);
                                        }

                                    }

                                    // Only AsFound is evaluated in this path, so it alone decides
                                    // the record's result.
                                    record.AsFoundData.UUTInfo = record.UUTInfo;
                                    // Calculate uses the UUTInfo that was assigned just above. The
                                    // assignment has to come first.
                                    record.AsFoundData.Calculate();
                                    record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                                    // One save is made per selected entry. A ResultList with 3
                                    // selected entries yields 3 records and raises the count by 3.
                                    CalibrationDataDAO.SaveForDataCenter(record);
                                    // Record numbers accumulate across entries. After two saves,
                                    // for example, recordNos ends with "[12]  [13]  ".
                                    recordNos = recordNos + string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                                    this.ImportTaskCount++;
                                }
                            }

                        }
                    }
                }
                else
                {
                    #region 强制设定数据//忽略多组数据，强制一个multi一个found为一个数据




                    // Combined mode: the first selected found result and the first selected left
                    // result are merged into one record. Any other selections are ignored.
                    bool foundDataExist = false;
                    // resultLeftExist marks that a selected left entry was found and fetched.
                    // foundDataExist does the same for the found list.
                    bool resultLeftExist = false;
                    // foundHasDifferent and leftHasDifferent record, for each side, whether cycle
                    // 0 of that side holds one-direction data.
                    bool foundHasDifferent = false;
                    bool leftHasDifferent = false;

                    // record2 is assigned only after every validation step has passed, so an early
                    // return builds no record at all.
                    CalibrationRecord record2;
                    // Only the first selected entry is fetched. The break stops the device being
                    // queried again for later selections.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // Only the first selected entry of FoundResultList is used. Any entries
                        // selected after it are neither fetched nor imported.
                        foreach (TaskResultInfo res in taskSelect.FoundResultList)
                        {
                            if (res.IsSelected)
                            {
                                // The flag is set before the fetch. If the fetch throws, the catch
                                // block handles it, and the flag is never read afterwards.
                                foundDataExist = true;
                                resultFound = HPCdeviceInstance.GetTaskAResult(res.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        // The shape check runs only when a found result was fetched. The empty
                        // placeholder instance is never inspected.
                        if (foundDataExist)
                        {
                            // This is the same direction test as in separate mode, and again only
                            // cycle 0 is checked.
                            if ((resultFound.ProcessDatas[0].InputUpDatas != null && resultFound.ProcessDatas[0].InputDownDatas != null && resultFound.ProcessDatas[0].InputDownDatas.Length == resultFound.ProcessDatas[0].InputUpDatas.Length))
                            {

                            }
                            else
                            {
                                // For example, up arrays of length 5 with no down array mark the
                                // found side as one-direction.
                                foundHasDifferent = true;
                            }
                        }
                    }

                    // The left list is scanned the same way and independently of the found list,
                    // so either side may exist without the other.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        foreach (TaskResultInfo res in taskSelect.LeftResultList)
                        {
                            if (res.IsSelected)
                            {
                                resultLeftExist = true;
                                // The left result is fetched by the Id of the entry's result
                                // instance, like the found side, and the device call blocks in the
                                // same way.
                                resultLeft = HPCdeviceInstance.GetTaskAResult(res.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        if (resultLeftExist)
                        {
                            // This is the direction check for the left side, and again it looks at
                            // cycle 0 only.
                            if ((resultLeft.ProcessDatas[0].InputUpDatas != null && resultLeft.ProcessDatas[0].InputDownDatas != null && resultLeft.ProcessDatas[0].InputDownDatas.Length == resultLeft.ProcessDatas[0].InputUpDatas.Length))
                            {

                            }
                            else
                            {
                                leftHasDifferent = true;
                            }
                        }
                    }
                    // If nothing is selected on either side, the method returns with no record, no
                    // message and no count.
                    if (!foundDataExist && !resultLeftExist)
                    {
                        return;
                    }

                    #region 双组数据其中一组无效设定
                    // When both sides exist, they must agree on their set points, their direction
                    // shape and their repeat count. Any mismatch returns silently without
                    // importing anything.
                    if (foundDataExist & resultLeftExist)
                    {
                        // When the lengths are equal, every set point must match exactly. The
                        // values are compared as raw device values, with no tolerance.
                        if (resultFound.CalPoints.Length == resultLeft.CalPoints.Length)
                        {
                            // Element comparison: found [0, 50, 100] and left [0, 50, 100] pass,
                            // while left [0, 60, 100] returns at the second element.
                            for (int ii = 0; ii < resultFound.CalPoints.Length; ii++)
                            {
                                if (resultFound.CalPoints[ii] != resultLeft.CalPoints[ii])
                                {
                                    return;
                                }
                            }
                        }
                        // This line also rejects arrays of unequal length. The loop above checked
                        // element values only when the lengths matched.
                        if (!(resultFound.CalPoints.Length == resultLeft.CalPoints.Length && foundHasDifferent == leftHasDifferent))
                        {
                            // For example, a found side with 3 set points and a left side with 2
                            // returns here. So does a two-direction found side paired with a
                            // one-direction left side.
                            return;
                        }
                        // For example, a found side with 3 repeats and a left side with 2 returns
                        // here. This keeps the found-driven cycle loop for AsLeft in step with the
                        // left cycles.
                        if (resultFound.Repeats != resultLeft.Repeats)
                        {
                            return;
                        }
                        // Once both sides are known to agree on direction shape, either side's
                        // flag can serve as bo.
                        bo = foundHasDifferent;
                    }
                    // With found only, the found side alone decides bo.
                    if (foundDataExist && !resultLeftExist)
                    {
                        bo = foundHasDifferent;
                    }
                    // With left only, the left side alone decides bo.
                    if (!foundDataExist && resultLeftExist)
                    {
                        bo = leftHasDifferent;
                    }
                    #endregion

                    // The common record is built here, after every silent return, so a rejected
                    // pair leaves no record and no count behind.
                    record2 = InliCommonRecord(lab);
                    // Whenever a found result exists, the record is built from it, and its set
                    // points drive both halves. Otherwise the left result is used.
                    if (foundDataExist & resultLeftExist || foundDataExist && !resultLeftExist)
                    {
                        // The found result is passed to CommonTransmitterRecord whenever it
                        // exists. When both sides are present, the left result never shapes the
                        // record itself.
                        record2 = CommonTransmitterRecord(record2, pressureTransmitter, resultFound);

                        ObservableCollection<PressureTransmitterSetPointData> setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                        ObservableCollection<PressureTransmitterSetPointData> setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                        //continus or  single
                        for (int cycleNo = 0; cycleNo < resultFound.Repeats; cycleNo++)
                        {
                            // New lists are made for each found cycle, so every cycle is appended
                            // exactly once.
                            setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                            setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                            // The found readings for this cycle. ProcessDatas of the found result
                            // must be at least Repeats long.
                            DITestProcessData testProcessData = resultFound.ProcessDatas[cycleNo];
                            // Points follow the found set points. In combined mode the same count
                            // then drives both halves of the record.
                            for (int pointNo = 0; pointNo < resultFound.CalPoints.Length; pointNo++)
                            {
                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                calPoint.SequenceNumber = pointNo + 1;
                                calPoint.Unit = pressureTransmitter.InputInfo.Unit.Name;
                                Nullable<double> pointNumber = floatToDouble(resultFound.CalPoints[pointNo]);
                                calPoint.SetPoint = pointNumber.Value;
                                if (!bo)
                                {
                                    // The found readings belong to AsFoundData.
                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record2.AsFoundData, calPoint);
                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record2.AsFoundData, calPoint);

                                    setPointData.SequenceNumber = pointNo + 1;
                                    setPointData2.SequenceNumber = 2 * resultFound.CalPoints.Length - pointNo;
                                    setPointData.CycleIndex = cycleNo + 1;
                                    setPointData2.CycleIndex = cycleNo + 1;
                                    setPointData.CalibrationPoint = calPoint;
                                    setPointData2.CalibrationPoint = calPoint;
                                    // The up reference reading of the found result at this set
                                    // point.
                                    setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                    // The down reading of the found result at the same set point
                                    // index.
                                    setPointData2.RefValue = (float)testProcessData.InputDownDatas[pointNo];

                                    setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                    setPointData2.UUTValue = (float)testProcessData.OutputDownDatas[pointNo];
                                    if ((record2.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        setPointData.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                        setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                        setPointData2.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                        setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                    }
                                    setPointDataUp.Add(setPointData);
                                    setPointDataDown.Add(setPointData2);
                                }
                                else
                                {
                                    // One-direction found data: the down points copy the up
                                    // values.
                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record2.AsFoundData, calPoint);
                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record2.AsFoundData, calPoint);

                                    setPointData.SequenceNumber = pointNo + 1;
                                    setPointData2.SequenceNumber = 2 * resultFound.CalPoints.Length - pointNo;
                                    setPointData.CycleIndex = cycleNo + 1;
                                    setPointData2.CycleIndex = cycleNo + 1;
                                    setPointData.CalibrationPoint = calPoint;
                                    setPointData2.CalibrationPoint = calPoint;
                                    setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                    setPointData2.RefValue = setPointData.RefValue;

                                    setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                    setPointData2.UUTValue = setPointData.UUTValue;
                                    if ((record2.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        setPointData.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                        setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                        setPointData2.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                        setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                    }
                                    setPointDataUp.Add(setPointData);
                                    setPointDataDown.Add(setPointData2);
                                }
                            }
                            // The division method chosen here, for both halves, holds for the
                            // whole record. The AsLeft loop below does not set it again.
                            if (bo && record2.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                            {
                                // OneWay on both halves is set from the found loop. It depends
                                // only on bo and the standard, and both are the same for the two
                                // halves.
                                record2.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                record2.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                // Under OneWay only the found up points are appended.
                                for (int i = 0; i < setPointDataUp.Count; i++)
                                {
                                    (record2.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                }
                            }
                            else
                            {
                                // Symmetric on both halves. The AsLeft loop below relies on this
                                // setting and does not change it.
                                record2.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                record2.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int i = 0; i < setPointDataUp.Count; i++)
                                {
                                    (record2.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                }
                                // The reverse append keeps ascending SequenceNumber order, as
                                // elsewhere in this method.
                                for (int i = setPointDataDown.Count - 1; i > -1; i--)
                                {
                                    (record2.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataDown[i]);
                                }
                            }
                        }
                        //continus or  single
                        for (int cycleNo = 0; cycleNo < resultFound.Repeats; cycleNo++)
                        {
                            // The AsLeft cycle count is resultFound.Repeats. When both sides
                            // exist, the validation above made it equal to the left count.
                            setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                            setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                            // This empty instance is only a placeholder. It is read only when a
                            // left result exists.
                            DITestProcessData testProcessData = new DITestProcessData();
                            // Without a left result, the empty placeholder is never read, because
                            // every reading below is guarded by the same flag.
                            if (resultLeftExist)
                            {
                                // Repeats was checked equal to the found result, so each found
                                // cycle has a matching left cycle, provided ProcessDatas is that
                                // long.
                                testProcessData = resultLeft.ProcessDatas[cycleNo];
                            }
                            // The set points come from the found result. This is valid because the
                            // earlier checks required the left result to have identical set
                            // points.
                            for (int pointNo = 0; pointNo < resultFound.CalPoints.Length; pointNo++)
                            {
                                // Separate point objects are made for the as-left half. Their set
                                // points are taken from resultFound, as in the AsFound loop.
                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                calPoint.SequenceNumber = pointNo + 1;
                                calPoint.Unit = pressureTransmitter.InputInfo.Unit.Name;
                                Nullable<double> pointNumber = floatToDouble(resultFound.CalPoints[pointNo]);
                                calPoint.SetPoint = pointNumber.Value;
                                // With bo false and a left result present, both the up and the
                                // down left readings are used.
                                if (!bo)
                                {
                                    // These points are built against AsLeftData, the half they are
                                    // appended to.
                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record2.AsLeftData, calPoint);
                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record2.AsLeftData, calPoint);

                                    setPointData.SequenceNumber = pointNo + 1;
                                    setPointData2.SequenceNumber = 2 * resultFound.CalPoints.Length - pointNo;
                                    setPointData.CycleIndex = cycleNo + 1;
                                    setPointData2.CycleIndex = cycleNo + 1;
                                    setPointData.CalibrationPoint = calPoint;
                                    setPointData2.CalibrationPoint = calPoint;
                                    // With no left result, the AsLeft points keep only their set
                                    // points and carry no readings.
                                    if (resultLeftExist)
                                    {
                                        // Left readings are taken by set point index, so each left
                                        // point pairs with the found point that has the same
                                        // SequenceNumber and CycleIndex.
                                        setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                        setPointData2.RefValue = (float)testProcessData.InputDownDatas[pointNo];

                                        setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                        setPointData2.UUTValue = (float)testProcessData.OutputDownDatas[pointNo];
                                        if ((record2.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                        {
                                            setPointData.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                            setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                            setPointData2.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                            setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                        }
                                    }

                                    // Points are added even when they hold no readings, so AsLeft
                                    // always ends with the same point count as AsFound.
                                    setPointDataUp.Add(setPointData);
                                    setPointDataDown.Add(setPointData2);
                                }
                                else
                                {
                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record2.AsLeftData, calPoint);
                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record2.AsLeftData, calPoint);

                                    setPointData.SequenceNumber = pointNo + 1;
                                    setPointData2.SequenceNumber = 2 * resultFound.CalPoints.Length - pointNo;
                                    setPointData.CycleIndex = cycleNo + 1;
                                    setPointData2.CycleIndex = cycleNo + 1;
                                    setPointData.CalibrationPoint = calPoint;
                                    setPointData2.CalibrationPoint = calPoint;
                                    // For a found-only record with one-direction data, these
                                    // points keep only their set points.
                                    if (resultLeftExist)
                                    {
                                        // One-direction left readings: the down point copies the
                                        // up values.
                                        setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                        setPointData2.RefValue = setPointData.RefValue;
                                        setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                        setPointData2.UUTValue = setPointData.UUTValue;
                                        if ((record2.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                        {
                                            setPointData.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                            setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                            setPointData2.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                            setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                        }
                                    }

                                    setPointDataUp.Add(setPointData);
                                    setPointDataDown.Add(setPointData2);
                                }
                            }
                            // The division method set in the found loop applies here. This step
                            // only chooses the append layout for AsLeft.
                            if (bo && record2.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                            {
                                for (int i = 0; i < setPointDataUp.Count; i++)
                                {
                                    (record2.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < setPointDataUp.Count; i++)
                                {
                                    (record2.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                }
                                for (int i = setPointDataDown.Count - 1; i > -1; i--)
                                {
                                    (record2.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataDown[i]);
                                }
                            }
                        }

                        // AsFound is calculated first, then AsLeft. The left outcome overwrites
                        // the found outcome as the record's result.
                        record2.AsFoundData.UUTInfo = record2.UUTInfo;
                        // The found half is calculated first, using the UUTInfo assigned just
                        // above.
                        record2.AsFoundData.Calculate();
                        record2.CalibrationInfo.CalibrationResult = record2.AsFoundData.TestResult;


                        // The left half is calculated even when it holds only set points, as it
                        // does for a found-only record.
                        record2.AsLeftData.UUTInfo = record2.UUTInfo;
                        record2.AsLeftData.Calculate();
                        record2.CalibrationInfo.CalibrationResult = record2.AsLeftData.TestResult;

                        // Combined mode saves at most one record per call, so ImportTaskCount
                        // rises by at most one here.
                        CalibrationDataDAO.SaveForDataCenter(record2);
                        // The record number is appended in the same "[No]  " form as in separate
                        // mode, so both modes build one uniform list in recordNos.
                        recordNos = recordNos + string.Format("[{0}]  ", record2.CalibrationInfo.RecordNo);
                        this.ImportTaskCount++;
                    }
                    else
                    {
                        // Left-only: the record is built from the left result. Its readings fill
                        // AsLeft, and AsFound gets set-point-only points.
                        record2 = CommonTransmitterRecord(record2, pressureTransmitter, resultLeft);

                        ObservableCollection<PressureTransmitterSetPointData> setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                        ObservableCollection<PressureTransmitterSetPointData> setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                        // Cycles follow the left result's Repeats, since no found result exists in
                        // this branch.
                        for (int cycleNo = 0; cycleNo < resultLeft.Repeats; cycleNo++)
                        {
                            setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                            setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                            // Left readings for this cycle. ProcessDatas of the left result must
                            // be at least Repeats long.
                            DITestProcessData testProcessData = resultLeft.ProcessDatas[cycleNo];
                            for (int pointNo = 0; pointNo < resultLeft.CalPoints.Length; pointNo++)
                            {
                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                calPoint.SequenceNumber = pointNo + 1;
                                calPoint.Unit = pressureTransmitter.InputInfo.Unit.Name;
                                Nullable<double> pointNumber = floatToDouble(resultLeft.CalPoints[pointNo]);
                                calPoint.SetPoint = pointNumber.Value;

                                if (!bo)
                                {
                                    // These points are built against AsLeftData because the left
                                    // readings belong to the as-left half.
                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record2.AsLeftData, calPoint);
                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record2.AsLeftData, calPoint);

                                    setPointData.SequenceNumber = pointNo + 1;
                                    setPointData2.SequenceNumber = 2 * resultLeft.CalPoints.Length - pointNo;
                                    setPointData.CycleIndex = cycleNo + 1;
                                    setPointData2.CycleIndex = cycleNo + 1;
                                    setPointData.CalibrationPoint = calPoint;
                                    setPointData2.CalibrationPoint = calPoint;
                                    // The up reference reading of the left result at this set
                                    // point.
                                    setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                    setPointData2.RefValue = (float)testProcessData.InputDownDatas[pointNo];

                                    setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                    setPointData2.UUTValue = (float)testProcessData.OutputDownDatas[pointNo];
                                    if ((record2.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        setPointData.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                        setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                        setPointData2.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                        setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                    }
                                    setPointDataUp.Add(setPointData);
                                    setPointDataDown.Add(setPointData2);
                                    // This assignment is overwritten after the point loop, where
                                    // the final division method is chosen.
                                    record2.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                }
                                else
                                {
                                    // One-direction left data: the down points copy the up values.
                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record2.AsLeftData, calPoint);
                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record2.AsLeftData, calPoint);

                                    setPointData.SequenceNumber = pointNo + 1;
                                    setPointData2.SequenceNumber = 2 * resultLeft.CalPoints.Length - pointNo;
                                    setPointData.CycleIndex = cycleNo + 1;
                                    setPointData2.CycleIndex = cycleNo + 1;
                                    setPointData.CalibrationPoint = calPoint;
                                    setPointData2.CalibrationPoint = calPoint;
                                    // Only the up input array of the left result is read here.
                                    setPointData.RefValue = (float)testProcessData.InputUpDatas[pointNo];
                                    setPointData2.RefValue = setPointData.RefValue;

                                    setPointData.UUTValue = (float)testProcessData.OutputUpDatas[pointNo];
                                    setPointData2.UUTValue = setPointData.UUTValue;
                                    if ((record2.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                    {
                                        setPointData.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData.RefValue);
                                        setPointData.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData.RefEMF, setPointData.TestData.ReferenceDecimalDigits);
                                        setPointData2.RefEMF = (record2.UUTInfo as PressureTransmitterInfo).PressureToEMF(setPointData2.RefValue);
                                        setPointData2.RefEMFString = Cal2.Util.DecimalDigitsRound.Round(setPointData2.RefEMF, setPointData2.TestData.ReferenceDecimalDigits);
                                    }
                                    setPointDataUp.Add(setPointData);
                                    setPointDataDown.Add(setPointData2);
                                }
                            }

                            // This is the same OneWay/Symmetric rule, applied to both halves of
                            // the left-only record.
                            if (bo && record2.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                            {
                                // The final division method for both halves is set here after the
                                // point loop. It overrides the Symmetric value assigned inside
                                // that loop.
                                record2.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                record2.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;

                                // Under OneWay only the left up points are appended.
                                for (int i = 0; i < setPointDataUp.Count; i++)
                                {
                                    (record2.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                }
                            }
                            else
                            {
                                record2.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                record2.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int i = 0; i < setPointDataUp.Count; i++)
                                {
                                    (record2.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                }
                                // The reverse append is used here as in every symmetric layout, so
                                // the numbers ascend within each cycle.
                                for (int i = setPointDataDown.Count - 1; i > -1; i--)
                                {
                                    (record2.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataDown[i]);
                                }
                            }
                        }
                        // These AsFound points mirror the left set points and carry no readings.
                        for (int cycleNo = 0; cycleNo < resultLeft.Repeats; cycleNo++)
                        {
                            // Fresh lists are made per AsFound cycle, so each cycle's placeholders
                            // are appended once.
                            setPointDataUp = new ObservableCollection<PressureTransmitterSetPointData>();
                            setPointDataDown = new ObservableCollection<PressureTransmitterSetPointData>();
                            // The AsFound placeholders follow the left set points, because this
                            // branch has no found result to take them from.
                            for (int pointNo = 0; pointNo < resultLeft.CalPoints.Length; pointNo++)
                            {
                                CalibrationPointInfo calPoint = new CalibrationPointInfo();
                                calPoint.SequenceNumber = pointNo + 1;
                                calPoint.Unit = pressureTransmitter.InputInfo.Unit.Name;
                                Nullable<double> pointNumber = floatToDouble(resultLeft.CalPoints[pointNo]);
                                calPoint.SetPoint = pointNumber.Value;
                                // Both branches build points without readings. bo matters only for
                                // the append step.
                                if (!bo)
                                {
                                    // These points are built against AsFoundData, the half they
                                    // fill.
                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record2.AsFoundData, calPoint);
                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record2.AsFoundData, calPoint);

                                    setPointData.SequenceNumber = pointNo + 1;
                                    setPointData2.SequenceNumber = 2 * resultLeft.CalPoints.Length - pointNo;
                                    setPointData.CycleIndex = cycleNo + 1;
                                    setPointData2.CycleIndex = cycleNo + 1;
                                    setPointData.CalibrationPoint = calPoint;
                                    setPointData2.CalibrationPoint = calPoint;
                                    setPointDataUp.Add(setPointData);
                                    setPointDataDown.Add(setPointData2);
                                }
                                else
                                {
                                    PressureTransmitterSetPointData setPointData = new PressureTransmitterSetPointData(record2.AsFoundData, calPoint);
                                    PressureTransmitterSetPointData setPointData2 = new PressureTransmitterSetPointData(record2.AsFoundData, calPoint);

                                    setPointData.SequenceNumber = pointNo + 1;
                                    setPointData2.SequenceNumber = 2 * resultLeft.CalPoints.Length - pointNo;
                                    setPointData.CycleIndex = cycleNo + 1;
                                    setPointData2.CycleIndex = cycleNo + 1;
                                    setPointData.CalibrationPoint = calPoint;
                                    setPointData2.CalibrationPoint = calPoint;
                                    setPointDataUp.Add(setPointData);
                                    setPointDataDown.Add(setPointData2);
                                }
                            }
                            // The method set in the left loop stays in place. Only the append
                            // layout is chosen here.
                            if (bo && record2.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                            {
                                for (int i = 0; i < setPointDataUp.Count; i++)
                                {
                                    (record2.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < setPointDataUp.Count; i++)
                                {
                                    (record2.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataUp[i]);
                                }
                                for (int i = setPointDataDown.Count - 1; i > -1; i--)
                                {
                                    (record2.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(setPointDataDown[i]);
                                }
                            }
                        }
                        // Both halves are calculated. The as-left outcome is assigned last and
                        // stays as the record's result.
                        record2.AsFoundData.UUTInfo = record2.UUTInfo;
                        // AsFound is calculated while it holds set points only, with no readings.
                        record2.AsFoundData.Calculate();
                        record2.CalibrationInfo.CalibrationResult = record2.AsFoundData.TestResult;


                        // AsLeft receives the same UUTInfo before its calculation, so both halves
                        // describe one unit.
                        record2.AsLeftData.UUTInfo = record2.UUTInfo;
                        record2.AsLeftData.Calculate();
                        record2.CalibrationInfo.CalibrationResult = record2.AsLeftData.TestResult;


                        // The left-only record is saved once, and its number and count follow in
                        // the same way as in the other branches.
                        CalibrationDataDAO.SaveForDataCenter(record2);
                        recordNos = recordNos + string.Format("[{0}]  ", record2.CalibrationInfo.RecordNo);
                        this.ImportTaskCount++;

                    }
                    #endregion
                }
            }
            catch(Exception exp)
            {
                // Any failure reads to the user as unreadable data for this instrument, whatever
                // the actual cause was.
                String title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // The message is the task instrument's name followed by the localized failure
                // text. A failure in any device call, cast, index or save produces this same
                // message.
                string contents = string.Format("{0} {1}",
                      taskSelect.TaskInstrument.Name,
                      LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The message box is marshalled through the dispatcher instead of being shown
                // directly from this method.
                this.DispatcherInvoke(new Action(() => { ACalMessageBox.ShowInfo(title, contents); }));
                // The exception is logged after the notice is queued, so the full details are kept
                // for diagnosis.
                Cal2Logger.Instance.Exception(exp);
            }

        }



        #endregion
    }
    #endregion
}
