/*
 * Imports one scanned pressure-gauge task from the HPC device into saved calibration records.
 * ImportDigitalData reads the task instrument and the selected results from HPCdeviceInstance. It
 * starts a CalibrationRecord with InliCommonRecord, completes it with CommonDigitalRecord, and
 * turns each repeat cycle of readings into set-point entries appended to the record's AsFound and
 * AsLeft test data. After Calculate runs, the record is passed to
 * CalibrationDataDAO.SaveForDataCenter, its number is appended to the caller's recordNos and
 * ImportTaskCount grows by one. With mode false each selected entry of ResultList becomes its own
 * record; with mode true the first selected as-found and as-left results are merged into one
 * record after a consistency check.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Text;
using System.Windows;

using Cal2.Util;
using Cal2.Windows.Mvvm;

using Cal2.DomainModel;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;

using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DataAccess.DataClass;

using Cal2.MetrologyBase;



using Selbera.Comm.Core.Serialization.File;

using Selbera.Comm.Devices.HPCTask;



namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        #region ImportData


        /// <summary>
        /// Imports the selected results of taskSelect, passing lab to InliCommonRecord for every
        /// record it starts. recordNos is a ref string, so each "[RecordNo]  " appended reaches the
        /// caller at once and stays there even if a later result throws. In mode true the method
        /// can return without saving anything: when no result is selected, or when the selected
        /// as-found and as-left results disagree. Every exception is caught at the bottom and
        /// reported, including those from the synchronous .Result reads and from index or null
        /// errors in the result data.
        /// </summary>
        private void ImportDigitalData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            try
            {
                DIInstrumentPressure insPressure = null;
                // The instrument is looked up by the task's InstrumentID and read through .Result
                // before the casts. Both casts use as, so an instrument of another type leaves
                // deviceTemp null. The first member access on it, deviceTemp.InputInfo while
                // building a point, then throws and ends in the catch, where it is reported as a
                // failed import.
                insPressure = HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.InstrumentID).Result as DIInstrumentPressure;

                DIInstrumentPressureDigitialGauge deviceTemp = insPressure as DIInstrumentPressureDigitialGauge;
                // These three start as empty objects and are replaced by fetched results before
                // their data is read. resultInfo and resultInfoLeft serve mode true, and
                // testresult serves mode false. resultInfoLeft keeps its empty value when no
                // as-left result is selected, and no data is read from it in that case.
                DITestResultInfo resultInfo = new DITestResultInfo();

                DITestResultInfo resultInfoLeft = new DITestResultInfo();
                DITestResultInfo testresult = new DITestResultInfo();


                //read task
                if (!taskSelect.IsHaveReadTask)
                {
                    // readTask runs only when the task has not been read yet. The result lists
                    // used below are read after this call, so it has to stay ahead of any access
                    // to ResultList, FoundResultList or LeftResultList.
                    readTask(taskSelect);
                }


                // Shared by both modes. It becomes true when the first cycle lacks usable
                // down-stroke readings; each down entry then copies the up values, and under
                // ISO17025 only up entries are stored, with OneWay division. Mode false sets it
                // per result; mode true sets it once from the ERR flags.
                bool isSymmerticalDivision = false;
                //Import DataPoint
                if (!mode)
                {
                    // Mode false: every selected entry of ResultList becomes a separate record,
                    // built, calculated and saved inside this loop. An empty list saves nothing
                    // and leaves recordNos and ImportTaskCount unchanged.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        foreach (TaskResultInfo r in taskSelect.ResultList)
                        {
                            testresult = new DITestResultInfo();
                            isSymmerticalDivision = false;
                            // A new record is started for each entry of the list before IsSelected
                            // is checked; only selected entries receive data and are calculated
                            // and saved.
                            CalibrationRecord rec = InliCommonRecord(lab);

                            if (r.IsSelected)
                            {
                                // The result is fetched by its instance Id and read through
                                // .Result. If it is not a DITestResultInfo, the as-cast gives null
                                // and the check on the next line throws into the catch.
                                testresult = HPCdeviceInstance.GetTaskAResult(r.TaskResultInstance.Id).Result as DITestResultInfo;
                                // Only ProcessDatas[0] decides the flag. Example: 5 up and 5 down
                                // reference readings give false, so the real down data is used; a
                                // null down array, or 5 up against 4 down, give true. Later cycles
                                // are indexed over the same CalPoints range without their own
                                // check, so an IndexOutOfRangeException there also ends in the
                                // catch.
                                if (testresult.ProcessDatas[0].InputUpDatas != null && testresult.ProcessDatas[0].InputDownDatas != null && testresult.ProcessDatas[0].InputDownDatas.Length == testresult.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    isSymmerticalDivision = false;
                                }
                                else
                                {
                                    isSymmerticalDivision = true;
                                }

                                // CommonDigitalRecord receives the started record, the gauge and
                                // the result, and returns the record used from here on. Later code
                                // casts rec.AsFoundData and rec.AsLeftData to
                                // DigitalPressureGauge_TestData before calling
                                // SourcePressureData.Add, so both must be of that type for the
                                // appends to work.
                                rec = CommonDigitalRecord(rec, deviceTemp, testresult);
                                
                                // Both lists are recreated at the start of every repeat cycle.
                                // They only stage one cycle's up and down entries before those are
                                // copied into SourcePressureData in the order chosen after the
                                // point loop.
                                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();


                                //这里需要根据标准来判断
                                if (GlobalParam.Instance.IsCalibrationMode || rec.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                                {
                                    // For an as-left result, the readings go into AsLeftData. A
                                    // second pass then gives AsFoundData the same set points and
                                    // cycles with no readings assigned, so both sides carry the
                                    // same point layout.
                                    if (testresult.ResultType == TaskResultTypes.AsLeft)
                                    {

                                        // One pass per repeat cycle. ProcessDatas[times] must
                                        // exist for each times below Repeats, and its Input and
                                        // Output arrays must hold at least CalPoints.Length
                                        // values. With Repeats of 0 no entries are added, but the
                                        // record is still calculated and saved.
                                        for (int times = 0; times < testresult.Repeats; times++)
                                        {
                                            digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                                            digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();

                                            DITestProcessData tempProcessData = testresult.ProcessDatas[times];
                                            for (int indexPress = 0; indexPress < testresult.CalPoints.Length; indexPress++)
                                            {
                                                CalibrationPointInfo calpt = new CalibrationPointInfo();
                                                // One calpt is shared by the up and down entries of
                                                // the same set point. Its SequenceNumber is the
                                                // 1-based set-point position, and its unit is the
                                                // name of the gauge's input unit.
                                                calpt.SequenceNumber = indexPress + 1;
                                                calpt.Unit = deviceTemp.InputInfo.Unit.Name;
                                                // Each CalPoints value passes through floatToDouble
                                                // before becoming calpt.SetPoint; every point loop
                                                // in this method uses the same conversion.
                                                double setPoint = floatToDouble(testresult.CalPoints[indexPress]);

                                                calpt.SetPoint = setPoint;


                                                if (!isSymmerticalDivision)
                                                {
                                                    // Both entries are built against rec.AsLeftData and
                                                    // the shared calpt; they differ only in sequence
                                                    // number and readings.
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);


                                                    dataup.SequenceNumber = indexPress + 1;
                                                    // Down entries are numbered after the up entries,
                                                    // counting back from the top. Example with 3 set
                                                    // points: up entries get 1, 2, 3, and down entries
                                                    // for indexPress 0, 1, 2 get 6, 5, 4. The highest
                                                    // set point's down entry is therefore number 4,
                                                    // directly after the last up entry.
                                                    datadown.SequenceNumber = testresult.CalPoints.Length * 2 - indexPress;
                                                    dataup.CycleIndex = times + 1;
                                                    datadown.CycleIndex = times + 1;
                                                    dataup.CalibrationPoint = calpt;
                                                    datadown.CalibrationPoint = calpt;

                                                    // Input arrays feed RefValue and Output arrays feed
                                                    // UUTValue, each cast to double. The up and down
                                                    // arrays are read at the same index as the set
                                                    // point.
                                                    dataup.RefValue = (double)tempProcessData.InputUpDatas[indexPress];
                                                    datadown.RefValue = (double)tempProcessData.InputDownDatas[indexPress];
                                                    dataup.UUTValue = (double)tempProcessData.OutputUpDatas[indexPress];
                                                    datadown.UUTValue = (double)tempProcessData.OutputDownDatas[indexPress];

                                                    digitalPressUpDataList.Add(dataup);
                                                    digitalPressDownDataList.Add(datadown);
                                                }
                                                else
                                                {
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);

                                                    dataup.SequenceNumber = indexPress + 1;
                                                    datadown.SequenceNumber = testresult.CalPoints.Length * 2 - indexPress;
                                                    dataup.CycleIndex = times + 1;
                                                    datadown.CycleIndex = times + 1;

                                                    dataup.CalibrationPoint = calpt;
                                                    datadown.CalibrationPoint = calpt;


                                                    dataup.RefValue = (double)tempProcessData.InputUpDatas[indexPress];
                                                    // With the flag true, the down readings are not
                                                    // used: each down entry repeats the up reference and
                                                    // UUT values, so the down list still holds one entry
                                                    // per set point.
                                                    datadown.RefValue = dataup.RefValue;
                                                    dataup.UUTValue = (double)tempProcessData.OutputUpDatas[indexPress];
                                                    datadown.UUTValue = dataup.UUTValue;

                                                    digitalPressUpDataList.Add(dataup);
                                                    digitalPressDownDataList.Add(datadown);
                                                }
                                            }

                                            // Storage rule per cycle: with the flag true and an
                                            // ISO17025 standard, only up entries are appended and
                                            // both data sets get OneWay division. Otherwise both
                                            // get Symmetric division, and the up entries are
                                            // followed by the down entries in reverse. Cycles
                                            // append one after another, so 2 repeats of 3 set
                                            // points give 6 entries under OneWay and 12 under
                                            // Symmetric.
                                            if (isSymmerticalDivision && rec.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                rec.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                rec.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                                {
                                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                                }
                                            }
                                            else
                                            {
                                                // Also reached with the flag true when calibration
                                                // mode alone chose this path and the standard is not
                                                // ISO17025; the down entries then hold copies of the
                                                // up values.
                                                rec.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                rec.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                                {
                                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                                }


                                                // The down list is built in ascending set-point
                                                // order, so walking it backwards appends descending
                                                // pressure. Example with 3 set points: the cycle is
                                                // stored as sequence 1, 2, 3 going up, then 4, 5, 6
                                                // coming down from the top set point to the first.
                                                for (int indexPressPoint = digitalPressDownDataList.Count - 1; indexPressPoint > -1; indexPressPoint--)
                                                {
                                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressDownDataList[indexPressPoint]);

                                                }
                                            }
                                        }


                                        // Second pass for the other side of an as-left result.
                                        // AsFoundData gets entries with set points, sequence
                                        // numbers and cycle numbers, but no RefValue or UUTValue
                                        // is assigned here. The division method is left as the
                                        // first pass set it on both data sets.
                                        for (int times = 0; times < testresult.Repeats; times++)
                                        {
                                            digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                                            digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();

                                            for (int indexPress = 0; indexPress < testresult.CalPoints.Length; indexPress++)
                                            {
                                                CalibrationPointInfo calpt = new CalibrationPointInfo();
                                                calpt.SequenceNumber = indexPress + 1;
                                                calpt.Unit = deviceTemp.InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(testresult.CalPoints[indexPress]);

                                                calpt.SetPoint = setPoint;


                                                if (!isSymmerticalDivision)
                                                {
                                                    // Entries here are built against rec.AsFoundData, so
                                                    // they land on the as-found side even though the
                                                    // result is an as-left one.
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);

                                                    dataup.SequenceNumber = indexPress + 1;
                                                    datadown.SequenceNumber = testresult.CalPoints.Length * 2 - indexPress;
                                                    dataup.CycleIndex = times + 1;
                                                    datadown.CycleIndex = times + 1;

                                                    dataup.CalibrationPoint = calpt;
                                                    datadown.CalibrationPoint = calpt;

                                                    digitalPressUpDataList.Add(dataup);
                                                    digitalPressDownDataList.Add(datadown);
                                                }
                                                else
                                                {
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);

                                                    dataup.SequenceNumber = indexPress + 1;
                                                    datadown.SequenceNumber = testresult.CalPoints.Length * 2 - indexPress;
                                                    dataup.CycleIndex = times + 1;
                                                    datadown.CycleIndex = times + 1;

                                                    dataup.CalibrationPoint = calpt;
                                                    datadown.CalibrationPoint = calpt;

                                                    digitalPressUpDataList.Add(dataup);
                                                    digitalPressDownDataList.Add(datadown);
                                                }
                                            }

                                            // The value-less entries follow the same OneWay or
                                            // Symmetric storage rule as the readings, so
                                            // AsFoundData ends with as many entries as AsLeftData.
                                            if (isSymmerticalDivision && rec.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                                {
                                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                                }
                                            }
                                            else
                                            {
                                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                                {
                                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                                }

                                                for (int indexPressPoint = digitalPressDownDataList.Count - 1; indexPressPoint > -1; indexPressPoint--)
                                                {
                                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressDownDataList[indexPressPoint]);
                                                }
                                            }
                                        }
                                    }


                                    // Mirror of the as-left case: readings go into AsFoundData and
                                    // value-less entries into AsLeftData. A result type that is
                                    // neither AsLeft nor AsFound fills neither data set, yet the
                                    // record below is still calculated and saved.
                                    if (testresult.ResultType == TaskResultTypes.AsFound)
                                    {
                                        for (int times = 0; times < testresult.Repeats; times++)
                                        {
                                            digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                                            digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();

                                            // Each cycle's readings come from ProcessDatas at the
                                            // cycle index, as in the as-left pass, so Repeats must
                                            // not exceed the number of process data sets.
                                            DITestProcessData tempProcessData = testresult.ProcessDatas[times];
                                            for (int indexPress = 0; indexPress < testresult.CalPoints.Length; indexPress++)
                                            {
                                                CalibrationPointInfo calpt = new CalibrationPointInfo();
                                                calpt.SequenceNumber = indexPress + 1;
                                                calpt.Unit = deviceTemp.InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(testresult.CalPoints[indexPress]);

                                                calpt.SetPoint = setPoint;

                                                if (!isSymmerticalDivision)
                                                {
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);


                                                    dataup.SequenceNumber = indexPress + 1;
                                                    datadown.SequenceNumber = testresult.CalPoints.Length * 2 - indexPress;
                                                    dataup.CycleIndex = times + 1;
                                                    datadown.CycleIndex = times + 1;

                                                    dataup.CalibrationPoint = calpt;
                                                    datadown.CalibrationPoint = calpt;

                                                    dataup.RefValue = (double)tempProcessData.InputUpDatas[indexPress];
                                                    datadown.RefValue = (double)tempProcessData.InputDownDatas[indexPress];
                                                    dataup.UUTValue = (double)tempProcessData.OutputUpDatas[indexPress];
                                                    datadown.UUTValue = (double)tempProcessData.OutputDownDatas[indexPress];

                                                    digitalPressUpDataList.Add(dataup);
                                                    digitalPressDownDataList.Add(datadown);
                                                }
                                                else
                                                {
                                                    // Flag-true case: the down entry copies the up
                                                    // values instead of reading the down arrays.
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);


                                                    dataup.SequenceNumber = indexPress + 1;
                                                    datadown.SequenceNumber = testresult.CalPoints.Length * 2 - indexPress;
                                                    dataup.CycleIndex = times + 1;
                                                    datadown.CycleIndex = times + 1;

                                                    dataup.CalibrationPoint = calpt;
                                                    datadown.CalibrationPoint = calpt;

                                                    dataup.RefValue = (double)tempProcessData.InputUpDatas[indexPress];
                                                    datadown.RefValue = dataup.RefValue;
                                                    dataup.UUTValue = (double)tempProcessData.OutputUpDatas[indexPress];
                                                    datadown.UUTValue = dataup.UUTValue;

                                                    digitalPressUpDataList.Add(dataup);
                                                    digitalPressDownDataList.Add(datadown);
                                                }
                                            }

                                            // The division method is written to both data sets on
                                            // every cycle, so the AsLeftData pass after this loop
                                            // stores its entries under the same method.
                                            if (isSymmerticalDivision && rec.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                rec.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                                rec.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;

                                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                                {
                                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                                }
                                            }
                                            else
                                            {
                                                rec.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                                rec.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                                {
                                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                                }

                                                for (int indexPressPoint = digitalPressDownDataList.Count - 1; indexPressPoint > -1; indexPressPoint--)
                                                {
                                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressDownDataList[indexPressPoint]);
                                                }
                                            }
                                        }


                                        // Value-less pass for AsLeftData, matching the as-found
                                        // readings cycle for cycle and point for point.
                                        for (int times = 0; times < testresult.Repeats; times++)
                                        {
                                            digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                                            digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                                            for (int indexPress = 0; indexPress < testresult.CalPoints.Length; indexPress++)
                                            {
                                                CalibrationPointInfo calpt = new CalibrationPointInfo();
                                                calpt.SequenceNumber = indexPress + 1;
                                                calpt.Unit = deviceTemp.InputInfo.Unit.Name;
                                                double setPoint = floatToDouble(testresult.CalPoints[indexPress]);

                                                calpt.SetPoint = setPoint;


                                                if (!isSymmerticalDivision)
                                                {
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);

                                                    dataup.SequenceNumber = indexPress + 1;
                                                    datadown.SequenceNumber = testresult.CalPoints.Length * 2 - indexPress;
                                                    dataup.CycleIndex = times + 1;
                                                    datadown.CycleIndex = times + 1;

                                                    dataup.CalibrationPoint = calpt;
                                                    datadown.CalibrationPoint = calpt;

                                                    digitalPressUpDataList.Add(dataup);
                                                    digitalPressDownDataList.Add(datadown);
                                                }
                                                else
                                                {
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);
                                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);

                                                    dataup.SequenceNumber = indexPress + 1;
                                                    datadown.SequenceNumber = testresult.CalPoints.Length * 2 - indexPress;
                                                    dataup.CycleIndex = times + 1;
                                                    datadown.CycleIndex = times + 1;

                                                    dataup.CalibrationPoint = calpt;
                                                    datadown.CalibrationPoint = calpt;

                                                    digitalPressUpDataList.Add(dataup);
                                                    digitalPressDownDataList.Add(datadown);
                                                }
                                            }
                                            // Same storage rule as the readings pass, so both data
                                            // sets hold the same number of entries.
                                            if (isSymmerticalDivision && rec.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                                {
                                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                                }
                                            }
                                            else
                                            {
                                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                                {
                                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                                }

                                                for (int indexPressPoint = digitalPressDownDataList.Count - 1; indexPressPoint > -1; indexPressPoint--)
                                                {
                                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressDownDataList[indexPressPoint]);
                                                }
                                            }
                                        }
                                    }

                                    // Each data set gets the record's UUTInfo before Calculate.
                                    // Both null checks run in order, so when both data sets exist,
                                    // CalibrationResult ends as the AsLeft TestResult.
                                    if (rec.AsFoundData != null)
                                    {
                                        rec.AsFoundData.UUTInfo = rec.UUTInfo;
                                        rec.AsFoundData.Calculate();
                                        rec.CalibrationInfo.CalibrationResult = rec.AsFoundData.TestResult;
                                    }
                                    if (rec.AsLeftData != null)
                                    {
                                        rec.AsLeftData.UUTInfo = rec.UUTInfo;
                                        rec.AsLeftData.Calculate();
                                        rec.CalibrationInfo.CalibrationResult = rec.AsLeftData.TestResult;
                                    }

                                    // Saving happens per result inside the loop, so records saved
                                    // before a later failure stay saved. Each saved record appends
                                    // "[RecordNo]  " with two trailing spaces, so two records give
                                    // text like "[R1]  [R2]  ".
                                    CalibrationDataDAO.SaveForDataCenter(rec);
                                    recordNos += string.Format("[{0}]  ", rec.CalibrationInfo.RecordNo);
                                    //save count
                                    ImportTaskCount++;
                                }
                                else
                                {
                                    //DB设置成为非ISO17025
                                    rec.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                                    // Non-ISO17025 path: the readings go into AsFoundData whatever
                                    // the ResultType, with Symmetric division set once on the line
                                    // above. AsLeftData gets no entries and is not calculated.
                                    for (int times = 0; times < testresult.Repeats; times++)
                                    {
                                        digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                                        digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                                        // ProcessDatas is indexed by cycle here as well, so the
                                        // same count rule as the ISO path applies.
                                        DITestProcessData tempProcessData = testresult.ProcessDatas[times];
                                        for (int indexPress = 0; indexPress < testresult.CalPoints.Length; indexPress++)
                                        {
                                            CalibrationPointInfo calpt = new CalibrationPointInfo();
                                            calpt.SequenceNumber = indexPress + 1;
                                            calpt.Unit = deviceTemp.InputInfo.Unit.Name;
                                            double setPoint = floatToDouble(testresult.CalPoints[indexPress]);

                                            calpt.SetPoint = setPoint;



                                            // Same flag use as the ISO path: a true flag makes
                                            // each down entry copy the up values.
                                            if (!isSymmerticalDivision)
                                            {
                                                Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);
                                                Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);

                                                dataup.SequenceNumber = indexPress + 1;
                                                datadown.SequenceNumber = testresult.CalPoints.Length * 2 - indexPress;
                                                dataup.CycleIndex = times + 1;
                                                datadown.CycleIndex = times + 1;

                                                dataup.CalibrationPoint = calpt;
                                                datadown.CalibrationPoint = calpt;

                                                dataup.RefValue = (double)tempProcessData.InputUpDatas[indexPress];
                                                datadown.RefValue = (double)tempProcessData.InputDownDatas[indexPress];
                                                dataup.UUTValue = (double)tempProcessData.OutputUpDatas[indexPress];
                                                datadown.UUTValue = (double)tempProcessData.OutputDownDatas[indexPress];

                                                digitalPressUpDataList.Add(dataup);
                                                digitalPressDownDataList.Add(datadown);
                                            }
                                            else
                                            {
                                                Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);
                                                Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);

                                                dataup.SequenceNumber = indexPress + 1;
                                                datadown.SequenceNumber = testresult.CalPoints.Length * 2 - indexPress;
                                                dataup.CycleIndex = times + 1;
                                                datadown.CycleIndex = times + 1;

                                                dataup.CalibrationPoint = calpt;
                                                datadown.CalibrationPoint = calpt;

                                                dataup.RefValue = (double)tempProcessData.InputUpDatas[indexPress];
                                                datadown.RefValue = dataup.RefValue;
                                                dataup.UUTValue = (double)tempProcessData.OutputUpDatas[indexPress];
                                                datadown.UUTValue = dataup.UUTValue;

                                                digitalPressUpDataList.Add(dataup);
                                                digitalPressDownDataList.Add(datadown);
                                            }
                                        }

                                        // Storage here does not depend on the flag: up entries are
                                        // always followed by the reversed down entries. Example
                                        // with 2 set points and the flag true: sequence 1, 2 going
                                        // up, then 3, 4 coming down, with each down value equal to
                                        // the up value at the same set point.
                                        for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                        {
                                            (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                        }

                                        for (int indexPressPoint = digitalPressDownDataList.Count - 1; indexPressPoint > -1; indexPressPoint--)
                                        {
                                            (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressDownDataList[indexPressPoint]);
                                        }
                                    }





                                    // Only the AsFound side is calculated on this path, so
                                    // CalibrationResult is the AsFound TestResult.
                                    rec.AsFoundData.UUTInfo = rec.UUTInfo;
                                    rec.AsFoundData.Calculate();
                                    rec.CalibrationInfo.CalibrationResult = rec.AsFoundData.TestResult;

                                    CalibrationDataDAO.SaveForDataCenter(rec);
                                    recordNos += string.Format("[{0}]  ", rec.CalibrationInfo.RecordNo);
                                    //save count
                                    ImportTaskCount++;
                                }

                            }
                        }
                    }
                }
                else
                {
                    // Mode true: isIS and isLeft record that a selected as-found or as-left result
                    // was found. isISERR and isLeftERR record that its first cycle lacks usable
                    // down readings, using the same test as mode false.
                    bool isIS = false;
                    bool isLeft = false;
                    bool isISERR = false;
                    bool isLeftERR = false;
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // Only the first selected entry of each list is used; the break skips any
                        // further selected ones.
                        foreach (TaskResultInfo r in taskSelect.FoundResultList)
                        {
                            if (r.IsSelected)
                            {
                                isIS = true;
                                resultInfo = HPCdeviceInstance.GetTaskAResult(r.TaskResultInstance.Id).Result as DITestResultInfo;
                                break;
                            }
                        }

                        if (isIS)
                        {
                            // Same test as in mode false: a null up or down array in
                            // ProcessDatas[0], or unequal lengths, sets the ERR flag.
                            if (resultInfo.ProcessDatas[0].InputUpDatas == null || resultInfo.ProcessDatas[0].InputDownDatas == null || resultInfo.ProcessDatas[0].InputDownDatas.Length != resultInfo.ProcessDatas[0].InputUpDatas.Length)
                            {
                                isISERR = true;
                            }
                        }
                    }

                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        foreach (TaskResultInfo r in taskSelect.LeftResultList)
                        {
                            if (r.IsSelected)
                            {
                                isLeft = true;
                                resultInfoLeft = HPCdeviceInstance.GetTaskAResult(r.TaskResultInstance.Id).Result as DITestResultInfo;
                                break;
                            }
                        }

                        if (isLeft)
                        {
                            if (resultInfoLeft.ProcessDatas[0].InputUpDatas == null || resultInfoLeft.ProcessDatas[0].InputDownDatas == null || resultInfoLeft.ProcessDatas[0].InputDownDatas.Length != resultInfoLeft.ProcessDatas[0].InputUpDatas.Length)
                            {
                                isLeftERR = true;
                            }
                        }

                    }
                    // Nothing selected in either list: return without a record, a message or any
                    // change to ImportTaskCount.
                    if (!(isIS || isLeft))
                    {
                        return;
                    }
                    //检查当前IS数据与LEFT数据是否匹配
                    //首先要求数据必须是同次的，然后比对具体的检测点是否一致
                    if ((isIS && isLeft) == true)
                    {
                        // With both results selected, they must describe the same run. The loop
                        // runs only when the set-point counts match, and returns at the first
                        // value that differs, compared exactly with !=. Example: found points {0,
                        // 10, 20} against left points {0, 10, 25} return at index 2, and nothing
                        // is saved.
                        if (resultInfo.CalPoints.Length == resultInfoLeft.CalPoints.Length)
                            for (int indexCal = 0; indexCal < resultInfo.CalPoints.Length; indexCal++)
                            {
                                if (resultInfo.CalPoints[indexCal] != resultInfoLeft.CalPoints[indexCal])
                                {
                                    return;
                                }
                            }
                        // Unequal counts skip the loop above and return here, as do differing ERR
                        // flags or differing Repeats. All these returns are silent: no message and
                        // no count change.
                        if (resultInfoLeft.CalPoints.Length != resultInfo.CalPoints.Length || isISERR != isLeftERR || resultInfoLeft.Repeats != resultInfo.Repeats)
                        {
                            return;
                        }

                        // After the checks both ERR flags are equal, so either one can set the
                        // division flag.
                        isSymmerticalDivision = isISERR;
                    }

                    if (isIS && !isLeft)
                    {
                        isSymmerticalDivision = isISERR;                        
                    }

                    if (!isIS && isLeft)
                    {
                        isSymmerticalDivision = isLeftERR;
                    }

                    // In mode true a single record holds both the as-found and the as-left side.
                    CalibrationRecord rec = InliCommonRecord(lab);

                    // A selected as-found result, with or without an as-left one: the record is
                    // built from resultInfo, whose Repeats and CalPoints drive both loops below.
                    // The left data is indexed with those counts, which the checks above have made
                    // equal when both results are present.
                    if ((isIS && isLeft) == true || (isIS && !isLeft) == true)
                    {
                        rec = CommonDigitalRecord(rec, deviceTemp, resultInfo);
                        ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                        ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                        // First loop: as-found readings go into AsFoundData, and the division
                        // method chosen per cycle is written to both data sets.
                        for (int indexTimes = 0; indexTimes < resultInfo.Repeats; indexTimes++)
                        {
                            digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                            digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();

                            // resultInfo's process data is indexed per cycle, so its ProcessDatas
                            // must cover all of its Repeats.
                            DITestProcessData tempProcessData = resultInfo.ProcessDatas[indexTimes];
                            for (int indexPress = 0; indexPress < resultInfo.CalPoints.Length; indexPress++)
                            {
                                CalibrationPointInfo calpt = new CalibrationPointInfo();
                                calpt.SequenceNumber = indexPress + 1;
                                calpt.Unit = deviceTemp.InputInfo.Unit.Name;
                                double setPoint = floatToDouble(resultInfo.CalPoints[indexPress]);

                                calpt.SetPoint = setPoint;


                                if (!isSymmerticalDivision)
                                {
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);

                                    dataup.SequenceNumber = indexPress + 1;
                                    datadown.SequenceNumber = resultInfo.CalPoints.Length * 2 - indexPress;
                                    dataup.CycleIndex = indexTimes + 1;
                                    datadown.CycleIndex = indexTimes + 1;

                                    dataup.CalibrationPoint = calpt;
                                    datadown.CalibrationPoint = calpt;

                                    dataup.RefValue = (double)tempProcessData.InputUpDatas[indexPress];
                                    datadown.RefValue = (double)tempProcessData.InputDownDatas[indexPress];
                                    dataup.UUTValue = (double)tempProcessData.OutputUpDatas[indexPress];
                                    datadown.UUTValue = (double)tempProcessData.OutputDownDatas[indexPress];

                                    digitalPressUpDataList.Add(dataup);
                                    digitalPressDownDataList.Add(datadown);
                                }
                                else
                                {
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);


                                    dataup.SequenceNumber = indexPress + 1;
                                    datadown.SequenceNumber = resultInfo.CalPoints.Length * 2 - indexPress;
                                    dataup.CycleIndex = indexTimes + 1;
                                    datadown.CycleIndex = indexTimes + 1;

                                    dataup.CalibrationPoint = calpt;
                                    datadown.CalibrationPoint = calpt;

                                    dataup.RefValue = (double)tempProcessData.InputUpDatas[indexPress];
                                    datadown.RefValue = dataup.RefValue;
                                    dataup.UUTValue = (double)tempProcessData.OutputUpDatas[indexPress];
                                    datadown.UUTValue = dataup.UUTValue;

                                    digitalPressUpDataList.Add(dataup);
                                    digitalPressDownDataList.Add(datadown);
                                }
                            }

                            if (isSymmerticalDivision && rec.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                rec.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                rec.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;

                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                {
                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                }
                            }
                            else
                            {
                                rec.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                rec.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                {
                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                }


                                for (int indexPressPoint = digitalPressDownDataList.Count - 1; indexPressPoint > -1; indexPressPoint--)
                                {
                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressDownDataList[indexPressPoint]);
                                }
                            }
                        }

                        // Second loop fills AsLeftData for the same cycles. With a selected
                        // as-left result, leftProcessData is that result's cycle and its readings
                        // are copied. Without one, the entries keep only set point, sequence and
                        // cycle numbers, and the empty DITestProcessData is never read.
                        for (int intDown = 0; intDown < resultInfo.Repeats; intDown++)
                        {
                            digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                            digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();

                            DITestProcessData leftProcessData = new DITestProcessData();
                            if (isLeft)
                            {
                                leftProcessData = resultInfoLeft.ProcessDatas[intDown];
                            }

                            for (int indexPress = 0; indexPress < resultInfo.CalPoints.Length; indexPress++)
                            {
                                CalibrationPointInfo calpt = new CalibrationPointInfo();
                                calpt.SequenceNumber = indexPress + 1;
                                calpt.Unit = deviceTemp.InputInfo.Unit.Name;
                                double setPoint = floatToDouble(resultInfo.CalPoints[indexPress]);

                                calpt.SetPoint = setPoint;

                                if (!isSymmerticalDivision)
                                {
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);

                                    dataup.SequenceNumber = indexPress + 1;
                                    datadown.SequenceNumber = resultInfo.CalPoints.Length * 2 - indexPress;
                                    dataup.CycleIndex = intDown + 1;
                                    datadown.CycleIndex = intDown + 1;

                                    dataup.CalibrationPoint = calpt;
                                    datadown.CalibrationPoint = calpt;

                                    // Readings are assigned only when an as-left result exists;
                                    // otherwise RefValue and UUTValue keep whatever the entry's
                                    // constructor gave them.
                                    if (isLeft)
                                    {
                                        dataup.RefValue = (double)leftProcessData.InputUpDatas[indexPress];
                                        datadown.RefValue = (double)leftProcessData.InputDownDatas[indexPress];
                                        dataup.UUTValue = (double)leftProcessData.OutputUpDatas[indexPress];
                                        datadown.UUTValue = (double)leftProcessData.OutputDownDatas[indexPress];
                                    }

                                    digitalPressUpDataList.Add(dataup);
                                    digitalPressDownDataList.Add(datadown);
                                }
                                else
                                {
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);

                                    dataup.SequenceNumber = indexPress + 1;
                                    datadown.SequenceNumber = resultInfo.CalPoints.Length * 2 - indexPress;
                                    dataup.CycleIndex = intDown + 1;
                                    datadown.CycleIndex = intDown + 1;
                                    dataup.CalibrationPoint = calpt;
                                    datadown.CalibrationPoint = calpt;

                                    if (isLeft)
                                    {
                                        dataup.RefValue = (double)leftProcessData.InputUpDatas[indexPress];
                                        datadown.RefValue = dataup.RefValue;
                                        dataup.UUTValue = (double)leftProcessData.OutputUpDatas[indexPress];
                                        datadown.UUTValue = dataup.UUTValue;
                                    }

                                    digitalPressUpDataList.Add(dataup);
                                    digitalPressDownDataList.Add(datadown);
                                }
                            }

                            // Storage into AsLeftData follows the same rule as the first loop; the
                            // division method stays as that loop left it.
                            if (isSymmerticalDivision && rec.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                {
                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                }
                            }
                            else
                            {
                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                {
                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                }

                                for (int indexPressPoint = digitalPressDownDataList.Count - 1; indexPressPoint > -1; indexPressPoint--)
                                {
                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressDownDataList[indexPressPoint]);
                                }
                            }
                        }


                        // No null checks on this path: both data sets are calculated, AsLeft last,
                        // so CalibrationResult ends as the AsLeft TestResult.
                        rec.AsFoundData.UUTInfo = rec.UUTInfo;
                        rec.AsFoundData.Calculate();
                        rec.CalibrationInfo.CalibrationResult = rec.AsFoundData.TestResult;
                        rec.AsLeftData.UUTInfo = rec.UUTInfo;
                        rec.AsLeftData.Calculate();
                        rec.CalibrationInfo.CalibrationResult = rec.AsLeftData.TestResult;

                        // One save, one record number and one count step for the merged pair.
                        CalibrationDataDAO.SaveForDataCenter(rec);
                        recordNos += string.Format("[{0}]  ", rec.CalibrationInfo.RecordNo);
                        //save count
                        ImportTaskCount++;
                    }
                    else
                    {
                        // Only an as-left result is selected: the record is built from
                        // resultInfoLeft, its readings go into AsLeftData, and AsFoundData
                        // receives value-less entries for the same points and cycles.
                        rec = CommonDigitalRecord(rec, deviceTemp, resultInfoLeft);
                        ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                        ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                        for (int indexTimes = 0; indexTimes < resultInfoLeft.Repeats; indexTimes++)
                        {
                            digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                            digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();

                            // The left result's process data is indexed per cycle up to its own
                            // Repeats.
                            DITestProcessData tempProcessData = resultInfoLeft.ProcessDatas[indexTimes];
                            for (int indexPress = 0; indexPress < resultInfoLeft.CalPoints.Length; indexPress++)
                            {
                                CalibrationPointInfo calpt = new CalibrationPointInfo();
                                calpt.SequenceNumber = indexPress + 1;
                                calpt.Unit = deviceTemp.InputInfo.Unit.Name;
                                double setPoint = floatToDouble(resultInfoLeft.CalPoints[indexPress]);

                                calpt.SetPoint = setPoint;


                                if (!isSymmerticalDivision)
                                {
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);

                                    dataup.SequenceNumber = indexPress + 1;
                                    datadown.SequenceNumber = resultInfoLeft.CalPoints.Length * 2 - indexPress;
                                    dataup.CycleIndex = indexTimes + 1;
                                    datadown.CycleIndex = indexTimes + 1;

                                    dataup.CalibrationPoint = calpt;
                                    datadown.CalibrationPoint = calpt;

                                    dataup.RefValue = (double)tempProcessData.InputUpDatas[indexPress];
                                    datadown.RefValue = (double)tempProcessData.InputDownDatas[indexPress];
                                    dataup.UUTValue = (double)tempProcessData.OutputUpDatas[indexPress];
                                    datadown.UUTValue = (double)tempProcessData.OutputDownDatas[indexPress];

                                    digitalPressUpDataList.Add(dataup);
                                    digitalPressDownDataList.Add(datadown);

                                    // This assignment repeats for every point; after the point
                                    // loop, the cycle-level choice below writes the division
                                    // method to both data sets again.
                                    rec.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                }
                                else
                                {
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsLeftData, calpt);

                                    dataup.SequenceNumber = indexPress + 1;
                                    datadown.SequenceNumber = resultInfoLeft.CalPoints.Length * 2 - indexPress;
                                    dataup.CycleIndex = indexTimes + 1;
                                    datadown.CycleIndex = indexTimes + 1;

                                    dataup.CalibrationPoint = calpt;
                                    datadown.CalibrationPoint = calpt;

                                    // Flag-true case: the down entry mirrors the up values, as on
                                    // the other paths.
                                    dataup.RefValue = (double)tempProcessData.InputUpDatas[indexPress];
                                    datadown.RefValue = dataup.RefValue;
                                    dataup.UUTValue = (double)tempProcessData.OutputUpDatas[indexPress];
                                    datadown.UUTValue = dataup.UUTValue;

                                    digitalPressUpDataList.Add(dataup);
                                    digitalPressDownDataList.Add(datadown);
                                }
                            }

                            // Same storage rule as the as-found case, written to both data sets
                            // per cycle.
                            if (isSymmerticalDivision && rec.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                rec.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                rec.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;

                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                {
                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                }
                            }
                            else
                            {
                                rec.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                rec.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                {
                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                }

                                for (int indexPressPoint = digitalPressDownDataList.Count - 1; indexPressPoint > -1; indexPressPoint--)
                                {
                                    (rec.AsLeftData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressDownDataList[indexPressPoint]);
                                }
                            }
                        }

                        // Value-less as-found entries matching the as-left readings cycle for
                        // cycle, stored under the same rule.
                        for (int intDown = 0; intDown < resultInfoLeft.Repeats; intDown++)
                        {
                            digitalPressUpDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                            digitalPressDownDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();

                            for (int indexPress = 0; indexPress < resultInfoLeft.CalPoints.Length; indexPress++)
                            {
                                CalibrationPointInfo calpt = new CalibrationPointInfo();
                                calpt.SequenceNumber = indexPress + 1;
                                calpt.Unit = deviceTemp.InputInfo.Unit.Name;
                                double setPoint = floatToDouble(resultInfoLeft.CalPoints[indexPress]);

                                calpt.SetPoint = setPoint;

                                if (!isSymmerticalDivision)
                                {
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);

                                    dataup.SequenceNumber = indexPress + 1;
                                    datadown.SequenceNumber = resultInfoLeft.CalPoints.Length * 2 - indexPress;
                                    dataup.CycleIndex = intDown + 1;
                                    datadown.CycleIndex = intDown + 1;

                                    dataup.CalibrationPoint = calpt;
                                    datadown.CalibrationPoint = calpt;

                                    digitalPressUpDataList.Add(dataup);
                                    digitalPressDownDataList.Add(datadown);
                                }
                                else
                                {
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData dataup = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);
                                    Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData datadown = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(rec.AsFoundData, calpt);

                                    dataup.SequenceNumber = indexPress + 1;
                                    datadown.SequenceNumber = resultInfoLeft.CalPoints.Length * 2 - indexPress;
                                    dataup.CycleIndex = intDown + 1;
                                    datadown.CycleIndex = intDown + 1;

                                    dataup.CalibrationPoint = calpt;
                                    datadown.CalibrationPoint = calpt;

                                    digitalPressUpDataList.Add(dataup);
                                    digitalPressDownDataList.Add(datadown);
                                }
                            }
                            // The OneWay case appends only the up entries, keeping the entry count
                            // equal to AsLeftData.
                            if (isSymmerticalDivision && rec.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                {
                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                }
                            }
                            else
                            {
                                for (int indexPressPoint = 0; indexPressPoint < digitalPressUpDataList.Count; indexPressPoint++)
                                {
                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressUpDataList[indexPressPoint]);
                                }

                                for (int indexPressPoint = digitalPressDownDataList.Count - 1; indexPressPoint > -1; indexPressPoint--)
                                {
                                    (rec.AsFoundData as Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData).SourcePressureData.Add(digitalPressDownDataList[indexPressPoint]);
                                }
                            }
                        }

                        // Both sides are calculated, AsLeft last, so its TestResult becomes the
                        // record's CalibrationResult.
                        rec.AsFoundData.UUTInfo = rec.UUTInfo;
                        rec.AsFoundData.Calculate();
                        rec.CalibrationInfo.CalibrationResult = rec.AsFoundData.TestResult;
                        rec.AsLeftData.UUTInfo = rec.UUTInfo;
                        rec.AsLeftData.Calculate();
                        rec.CalibrationInfo.CalibrationResult = rec.AsLeftData.TestResult;

                        // As on the other paths, the record number is appended only after the save
                        // call returns.
                        CalibrationDataDAO.SaveForDataCenter(rec);
                        recordNos += string.Format("[{0}]  ", rec.CalibrationInfo.RecordNo);
                        //save count
                        ImportTaskCount++;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception in the import lands here. The title and message come from
                // LanguageHelper keys, with the instrument name in front of the message. The box
                // is shown through DispatcherInvoke and the exception is logged. Results after the
                // failing one are not processed, while records saved before it stay saved and
                // listed in recordNos.
                string dialogIndicator =  LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string dialogInfo = string.Format("{0} {1}", taskSelect.TaskInstrument.Name,LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                DispatcherInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(dialogIndicator, dialogInfo);
                }));
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
