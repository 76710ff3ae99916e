/*
 * Converts one digital pressure gauge task, read through HPCdeviceInstance, into saved calibration
 * records. The method fetches the task's instrument and one or two result sets. It turns each
 * cycle of readings into set-point entries and appends them to the as-found and as-left test data
 * of a record that InliCommonRecord creates and CommonDigitalRecord fills. Order matters: readTask
 * runs before the result lists are walked, CommonDigitalRecord runs before any entry is built, and
 * Calculate runs on a half only after all its entries are added. Saved record numbers flow back
 * through the ref string, and the shared ImportTaskCount field counts every save.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.Calibrator.ViewModels;
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.Views;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.HPCTask;
using Selbera.Comm.Devices.TAU;
using Selbera.IO.USB;
using Selbera.Comm.Devices.DPC2;
using Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Builds and saves calibration records for one scanned task. When mode is false, each
        /// selected entry in ResultList becomes its own record. When mode is true, the first
        /// selected as-found result and the first selected as-left result are merged into a single
        /// record. The record numbers of saved records are appended to recordNos as "[no]  ", and
        /// ImportTaskCount goes up once per saved record. Any exception is caught at the bottom,
        /// which shows a message naming the device and logs the exception. Records saved before the
        /// failure stay saved.
        /// </summary>
        private void ImportDigitalData(ScanedTask taskSelect, LabDevice lab, bool mode, ref string recordNos)
        {
            // The whole body sits inside this try, so no exception from the body leaves the
            // method. The caller learns of a failure only through the dialog. Because recordNos is
            // a ref parameter updated right after each save, it already holds the numbers of any
            // records saved before the failure.
            try
            {
                // diiinfo is read only once, on the next line, to reach the digital gauge type.
                DIInstrumentPressure diiinfo = null;

                // Result blocks until the device call finishes. The as-casts give null for other
                // instrument types. digitalGaugeInstrument is dereferenced later for the unit
                // name, so a non-digital instrument ends up in the catch block.
                diiinfo = HPCdeviceInstance.GetTaskInstrument(taskSelect.TaskInstrument.Id).Result as DIInstrumentPressure;
                // Every set point built below takes its unit from this instrument's
                // InputInfo.Unit.Name, so all entries of one record share the instrument's input
                // unit. The same instance is also handed to CommonDigitalRecord.
                DIInstrumentPressureDigitialGauge digitalGaugeInstrument = diiinfo as DIInstrumentPressureDigitialGauge;

                // leftInfo and fountInfo start as empty objects and are replaced only when a
                // selected entry is found in LeftResultList or FoundResultList. The flags
                // lefttaskMan and fountTakeMan, not these objects, tell whether they hold data
                // from the device.
                DITestResultInfo leftInfo = new DITestResultInfo();
                DITestResultInfo fountInfo = new DITestResultInfo();
                // fountInfoResult is used only when mode is false, and it is replaced for every
                // entry of ResultList.
                DITestResultInfo fountInfoResult = new DITestResultInfo();

                // The task's result details are read once, before ResultList, FoundResultList and
                // LeftResultList are walked below. Tasks already read skip this step.
                if (!taskSelect.IsHaveReadTask)
                {
                    // The method reads IsHaveReadTask but never sets it itself.
                    readTask(taskSelect);
                }
                // True means the data is treated as one-way, so only the upward readings are used.
                bool alignmentMan = false;//准确时判断数据是否为单向的

                // The false branch walks only ResultList. FoundResultList and LeftResultList are
                // read only in the else branch, so the lists the caller fills must match the mode
                // it passes.
                if (!mode)//准确
                {
                    // Every selected result gets a fresh record from InliCommonRecord, so
                    // selecting N results saves up to N separate records. The record is created
                    // before the IsSelected test, so unselected entries also build one but never
                    // save it.
                    if (taskSelect.ResultList.Count > 0)
                    {
                        // An exception on one entry leaves through the catch. Entries after it are
                        // not imported, while earlier ones stay saved and counted.
                        foreach (TaskResultInfo obj3 in taskSelect.ResultList)
                        {
                            // Each entry starts from an empty result, so nothing from the previous
                            // entry carries over.
                            fountInfoResult = new DITestResultInfo();

                            // Each result decides its own direction layout, so the flag is cleared
                            // before every entry.
                            alignmentMan = false;
                            // All records built in one call are created from the same lab
                            // argument.
                            CalibrationRecord record = InliCommonRecord(lab);
                            if (obj3.IsSelected)
                            {
                                // Each selected entry costs one blocking call, keyed by the
                                // entry's TaskResultInstance.Id. Unselected entries make no call.
                                fountInfoResult = HPCdeviceInstance.GetTaskAResult(obj3.TaskResultInstance.Id).Result;
                                // Only the first cycle is inspected. If either input array is
                                // null, or the two lengths differ, the whole result is treated as
                                // one-way. An empty ProcessDatas throws here and lands in the
                                // catch block.
                                if (fountInfoResult.ProcessDatas[0].InputUpDatas != null && fountInfoResult.ProcessDatas[0].InputDownDatas != null && fountInfoResult.ProcessDatas[0].InputDownDatas.Length == fountInfoResult.ProcessDatas[0].InputUpDatas.Length)
                                {
                                    // Example: 5 up inputs and 5 down inputs give a two-way
                                    // result. 5 up and 4 down inputs, or a null down array, give a
                                    // one-way result.
                                    alignmentMan = false;//上下行都不为null且校准点数量相等时不是单向的
                                }
                                else
                                {
                                    // With one-way data, the point loops below read only
                                    // InputUpDatas and OutputUpDatas and never touch the down
                                    // arrays.
                                    alignmentMan = true;
                                }

                                // Fills the shared record fields from the instrument and this
                                // result. This has to run before the set points are built, because
                                // they read record.AsLeftData, record.AsFoundData and
                                // record.UUTConfiguration.
                                record = CommonDigitalRecord(record, digitalGaugeInstrument, fountInfoResult);

                                // WillPoints holds the upward pass and arounded holds the downward
                                // pass. Both are rebuilt for every cycle.
                                ObservableCollection<DigitalPressureGaugeSetPointData> WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>(); //按设定点
                                // Both collections are declared here only for scope. Every cycle
                                // loop below replaces them with new ones before use.
                                ObservableCollection<DigitalPressureGaugeSetPointData> arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>(); //按设定点
                                #region 测试数据

                                // The point-by-point branch runs in calibration mode or for
                                // ISO17025. Otherwise the range branch below fills the as-found
                                // data only.
                                if (GlobalParam.Instance.IsCalibrationMode || record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                {
                                    #region 结果类型 PositiveError
                                    // For PositiveError, the readings go into AsLeftData and
                                    // AsFoundData receives the same set points with no readings
                                    // assigned. NegativeError below does the reverse.
                                    if (fountInfoResult.ResultType == TaskResultTypes.PositiveError)
                                    {
                                        // There is one pass per repeat. ProcessDatas must have at
                                        // least Repeats entries, or the indexer throws.
                                        for (int j = 0; j < fountInfoResult.Repeats; j++)
                                        {
                                            // New collections per cycle mean each cycle is
                                            // appended to SourcePressureData as a complete block
                                            // before the next cycle starts, so entries of
                                            // different cycles never interleave.
                                            WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            // proceeds holds cycle j's reading arrays. The set
                                            // points come from CalPoints and are the same in every
                                            // cycle.
                                            DITestProcessData proceeds = fountInfoResult.ProcessDatas[j];
                                            // CalPoints.Length is the number of points per
                                            // direction. With an empty CalPoints no entries are
                                            // built, but the division method is still set, and the
                                            // record is still calculated, saved and counted.
                                            for (int k = 0; k < fountInfoResult.CalPoints.Length; k++)
                                            {
                                                // pointInfo.SequenceNumber runs 1..n within one
                                                // direction, while the entries' own SequenceNumber
                                                // runs 1..2n over the whole cycle.
                                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                                pointInfo.SequenceNumber = k + 1;
                                                pointInfo.Unit = digitalGaugeInstrument.InputInfo.Unit.Name;
                                                // Set points arrive as float and are widened through
                                                // floatToDouble before being stored as the set
                                                // point.
                                                double dou = floatToDouble(fountInfoResult.CalPoints[k]);
                                                pointInfo.SetPoint = dou;
                                                if (!alignmentMan)
                                                {
                                                    // Both entries are constructed against
                                                    // record.AsLeftData, the same test data whose
                                                    // SourcePressureData they join below.
                                                    DigitalPressureGaugeSetPointData wilt = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                                    DigitalPressureGaugeSetPointData wilte = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                                    // The up entry's number, k + 1, matches
                                                    // pointInfo.SequenceNumber. Only the down entry's
                                                    // number differs from its point's number.
                                                    wilt.SequenceNumber = k + 1;
                                                    // Down entries are numbered from the far end so the
                                                    // full cycle runs 1..2n. For example, with n = 3 the
                                                    // up entries are 1, 2, 3, and the down entries are
                                                    // k=0→6, k=1→5, k=2→4.
                                                    wilte.SequenceNumber = 2 * fountInfoResult.CalPoints.Length - k;
                                                    // CycleIndex is 1-based: j = 0 gives 1. The up and
                                                    // down entries of one cycle carry the same index.
                                                    wilt.CycleIndex = j + 1;
                                                    wilte.CycleIndex = j + 1;
                                                    wilt.CalibrationPoint = pointInfo;
                                                    // The up entry and the down entry share the same
                                                    // CalibrationPointInfo instance.
                                                    wilte.CalibrationPoint = pointInfo;

                                                    // Index k must exist in all four arrays. In this
                                                    // branch the up and down lengths were checked as
                                                    // equal, but the output arrays were not.
                                                    wilt.RefValue = proceeds.InputUpDatas[k];
                                                    wilte.RefValue = proceeds.InputDownDatas[k];
                                                    // Each entry takes its RefValue from an input array
                                                    // and its UUTValue from the output array of the same
                                                    // direction and index.
                                                    wilt.UUTValue = proceeds.OutputUpDatas[k];
                                                    wilte.UUTValue = proceeds.OutputDownDatas[k];

                                                    // Entries are staged in two collections rather than
                                                    // added at once, because the down entries must
                                                    // follow all up entries and in reverse order.
                                                    WillPoints.Add(wilt);
                                                    arounded.Add(wilte);
                                                }
                                                else
                                                {
                                                    // In the one-way case the down entry copies the
                                                    // upward reading. It is only added when the division
                                                    // method below ends up Symmetric, which happens for
                                                    // a one-way result outside ISO17025.
                                                    DigitalPressureGaugeSetPointData willts = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                                    // Both entries are built even when the one-way
                                                    // layout will use only WillPoints, so the Symmetric
                                                    // branch below always has a full down half to
                                                    // append.
                                                    DigitalPressureGaugeSetPointData willtss = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                                    willts.SequenceNumber = k + 1;
                                                    // One-way entries are numbered exactly like two-way
                                                    // ones, so switching layout changes only which
                                                    // entries get added, not their numbers.
                                                    willtss.SequenceNumber = 2 * fountInfoResult.CalPoints.Length - k;
                                                    willts.CycleIndex = j + 1;
                                                    willtss.CycleIndex = j + 1;
                                                    willts.CalibrationPoint = pointInfo;
                                                    willtss.CalibrationPoint = pointInfo;

                                                    willts.RefValue = proceeds.InputUpDatas[k];
                                                    // Copying from willts avoids reading InputDownDatas,
                                                    // which in the one-way case may be null or shorter
                                                    // than the up array.
                                                    willtss.RefValue = willts.RefValue;
                                                    willts.UUTValue = proceeds.OutputUpDatas[k];
                                                    willtss.UUTValue = willts.UUTValue;
                                                    WillPoints.Add(willts);
                                                    arounded.Add(willtss);
                                                }

                                            }
                                            // The one-way layout is applied only for ISO17025. In
                                            // calibration mode under any other standard, one-way
                                            // data is still stored symmetrically, with the down
                                            // half mirroring the up half.
                                            if (alignmentMan && record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                // Both the as-found and as-left profiles are set
                                                // together so the two halves of the record use the
                                                // same division method.
                                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;//单向多点
                                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;//单向多点

                                                // Only up entries are added, so each cycle
                                                // contributes n entries instead of 2n. For example,
                                                // 3 set points with 2 repeats give 6 entries rather
                                                // than 12.
                                                for (int k = 0; k < WillPoints.Count; k++)
                                                {
                                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                                }
                                            }
                                            else
                                            {
                                                // When this branch runs, both halves get Symmetric,
                                                // even though only AsLeftData receives entries in
                                                // this loop.
                                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//双向多点
                                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//双向多点

                                                for (int k = 0; k < WillPoints.Count; k++)
                                                {
                                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                                }
                                                // arounded was filled in set-point order, so it is
                                                // added in reverse. This makes the sequence numbers
                                                // continue ascending, for example 4, 5, 6 after 1,
                                                // 2, 3.
                                                for (int a = arounded.Count - 1; a > -1; a--)
                                                {
                                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(arounded[a]);
                                                }
                                            }
                                        }
                                        //下行
                                        for (int i = 0; i < fountInfoResult.Repeats; i++)
                                        {
                                            // This loop reads no ProcessDatas, so short or missing
                                            // reading arrays cannot fail here. It uses only
                                            // CalPoints and the instrument unit. It runs the same
                                            // number of cycles as the readings loop, so both
                                            // halves match entry for entry.
                                            WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            for (int k = 0; k < fountInfoResult.CalPoints.Length; k++)
                                            {
                                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                                pointInfo.SequenceNumber = k + 1;
                                                pointInfo.Unit = digitalGaugeInstrument.InputInfo.Unit.Name;
                                                double dou = floatToDouble(fountInfoResult.CalPoints[k]);
                                                pointInfo.SetPoint = dou;
                                                if (!alignmentMan)
                                                {
                                                    // These entries bind to record.AsFoundData, the half
                                                    // they are added to below, and they receive no
                                                    // RefValue or UUTValue.
                                                    DigitalPressureGaugeSetPointData wilt = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                    DigitalPressureGaugeSetPointData wilte = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                    wilt.SequenceNumber = k + 1;
                                                    // Example: with n = 2 the up entries are 1 and 2,
                                                    // and the down entries for k = 0 and k = 1 are 4 and
                                                    // 3.
                                                    wilte.SequenceNumber = 2 * fountInfoResult.CalPoints.Length - k;
                                                    wilt.CycleIndex = i + 1;
                                                    wilte.CycleIndex = i + 1;
                                                    wilt.CalibrationPoint = pointInfo;
                                                    wilte.CalibrationPoint = pointInfo;

                                                    WillPoints.Add(wilt);
                                                    arounded.Add(wilte);
                                                }
                                                else
                                                {
                                                    DigitalPressureGaugeSetPointData willts = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                    DigitalPressureGaugeSetPointData willtss = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                    willts.SequenceNumber = k + 1;
                                                    willtss.SequenceNumber = 2 * fountInfoResult.CalPoints.Length - k;
                                                    willts.CycleIndex = i + 1;
                                                    willtss.CycleIndex = i + 1;
                                                    willts.CalibrationPoint = pointInfo;
                                                    willtss.CalibrationPoint = pointInfo;

                                                    // Without readings, the one-way entries are built
                                                    // exactly like the two-way ones. Only the add step
                                                    // below tells the two cases apart.
                                                    WillPoints.Add(willts);
                                                    arounded.Add(willtss);
                                                }

                                            }
                                            // The add order must match the loop above: up entries
                                            // first, then the down entries reversed.
                                            if (alignmentMan && record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                for (int k = 0; k < WillPoints.Count; k++)
                                                {
                                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                                }
                                            }
                                            else
                                            {

                                                for (int k = 0; k < WillPoints.Count; k++)
                                                {
                                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                                }
                                                for (int a = arounded.Count - 1; a > -1; a--)
                                                {
                                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(arounded[a]);
                                                }
                                            }
                                        }
                                    }

                                    #endregion
                                    #region 结果类型 NegativeError
                                    // For NegativeError the readings go into AsFoundData, and
                                    // AsLeftData receives the empty mirror. The numbering and
                                    // ordering rules match PositiveError.
                                    if (fountInfoResult.ResultType == TaskResultTypes.NegativeError)
                                    {
                                        // The two ResultType checks are separate if statements. A
                                        // result of neither type builds no entries, but it is
                                        // still calculated, saved and counted below.
                                        for (int j = 0; j < fountInfoResult.Repeats; j++)
                                        {
                                            WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            // The same precondition applies: ProcessDatas needs
                                            // Repeats entries, and the arrays need one value per
                                            // set point.
                                            DITestProcessData proceeds = fountInfoResult.ProcessDatas[j];
                                            for (int k = 0; k < fountInfoResult.CalPoints.Length; k++)
                                            {
                                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                                pointInfo.SequenceNumber = k + 1;
                                                pointInfo.Unit = digitalGaugeInstrument.InputInfo.Unit.Name;
                                                double dou = floatToDouble(fountInfoResult.CalPoints[k]);
                                                pointInfo.SetPoint = dou;
                                                if (!alignmentMan)
                                                {
                                                    // Here the reading entries bind to
                                                    // record.AsFoundData, the reverse of the
                                                    // PositiveError block.
                                                    DigitalPressureGaugeSetPointData wilt = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                    DigitalPressureGaugeSetPointData wilte = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                    wilt.SequenceNumber = k + 1;
                                                    // Example: with n = 4 the down entries get 8, 7, 6
                                                    // and 5 for k = 0 to 3.
                                                    wilte.SequenceNumber = 2 * fountInfoResult.CalPoints.Length - k;
                                                    wilt.CycleIndex = j + 1;
                                                    wilte.CycleIndex = j + 1;
                                                    wilt.CalibrationPoint = pointInfo;
                                                    wilte.CalibrationPoint = pointInfo;

                                                    wilt.RefValue = proceeds.InputUpDatas[k];
                                                    wilte.RefValue = proceeds.InputDownDatas[k];
                                                    wilt.UUTValue = proceeds.OutputUpDatas[k];
                                                    wilte.UUTValue = proceeds.OutputDownDatas[k];

                                                    WillPoints.Add(wilt);
                                                    arounded.Add(wilte);
                                                }
                                                else
                                                {
                                                    DigitalPressureGaugeSetPointData willts = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                    DigitalPressureGaugeSetPointData willtss = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                    willts.SequenceNumber = k + 1;
                                                    willtss.SequenceNumber = 2 * fountInfoResult.CalPoints.Length - k;
                                                    willts.CycleIndex = j + 1;
                                                    willtss.CycleIndex = j + 1;
                                                    willts.CalibrationPoint = pointInfo;
                                                    willtss.CalibrationPoint = pointInfo;

                                                    willts.RefValue = proceeds.InputUpDatas[k];
                                                    // As in the PositiveError block, the one-way down
                                                    // entry reuses the up values instead of reading the
                                                    // down arrays.
                                                    willtss.RefValue = willts.RefValue;
                                                    willts.UUTValue = proceeds.OutputUpDatas[k];
                                                    willtss.UUTValue = willts.UUTValue;
                                                    WillPoints.Add(willts);
                                                    arounded.Add(willtss);
                                                }
                                            }

                                            // The division method is set inside the cycle loop.
                                            // Each cycle writes the same value, because
                                            // alignmentMan and the standard do not change between
                                            // cycles.
                                            if (alignmentMan && record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;//单向多点
                                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;//单向多点

                                                // In the one-way layout, only the up entries with
                                                // readings reach AsFoundData, n per cycle.
                                                for (int k = 0; k < WillPoints.Count; k++)
                                                {
                                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                                }
                                            }
                                            else
                                            {
                                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//双向多点
                                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//双向多点

                                                for (int k = 0; k < WillPoints.Count; k++)
                                                {
                                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                                }
                                                // arounded holds sequence numbers 2n down to n+1 in
                                                // k order, so walking it from the end appends n+1 up
                                                // to 2n.
                                                for (int a = arounded.Count - 1; a > -1; a--)
                                                {
                                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(arounded[a]);
                                                }
                                            }
                                        }
                                        //下行
                                        for (int i = 0; i < fountInfoResult.Repeats; i++)
                                        {
                                            // This mirror loop fills record.AsLeftData with set
                                            // points only. It uses the same cycle count and set
                                            // points as the readings loop and reads no
                                            // ProcessDatas.
                                            WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                            for (int k = 0; k < fountInfoResult.CalPoints.Length; k++)
                                            {
                                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                                pointInfo.SequenceNumber = k + 1;
                                                pointInfo.Unit = digitalGaugeInstrument.InputInfo.Unit.Name;
                                                double dou = floatToDouble(fountInfoResult.CalPoints[k]);
                                                pointInfo.SetPoint = dou;
                                                if (!alignmentMan)
                                                {
                                                    // Mirror entries bind to record.AsLeftData and
                                                    // receive no readings.
                                                    DigitalPressureGaugeSetPointData wilt = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                                    DigitalPressureGaugeSetPointData wilte = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                                    wilt.SequenceNumber = k + 1;
                                                    wilte.SequenceNumber = 2 * fountInfoResult.CalPoints.Length - k;
                                                    wilt.CycleIndex = i + 1;
                                                    wilte.CycleIndex = i + 1;
                                                    wilt.CalibrationPoint = pointInfo;
                                                    wilte.CalibrationPoint = pointInfo;

                                                    WillPoints.Add(wilt);
                                                    arounded.Add(wilte);
                                                }
                                                else
                                                {
                                                    DigitalPressureGaugeSetPointData willts = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                                    DigitalPressureGaugeSetPointData willtss = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                                    willts.SequenceNumber = k + 1;
                                                    willtss.SequenceNumber = 2 * fountInfoResult.CalPoints.Length - k;
                                                    willts.CycleIndex = i + 1;
                                                    willtss.CycleIndex = i + 1;
                                                    willts.CalibrationPoint = pointInfo;
                                                    willtss.CalibrationPoint = pointInfo;

                                                    WillPoints.Add(willts);
                                                    arounded.Add(willtss);
                                                }
                                            }
                                            // No division method is written in this loop. It
                                            // relies on the value the readings loop chose, on this
                                            // same condition.
                                            if (alignmentMan && record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                                            {
                                                for (int k = 0; k < WillPoints.Count; k++)
                                                {
                                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                                }
                                            }
                                            else
                                            {
                                                for (int k = 0; k < WillPoints.Count; k++)
                                                {
                                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                                }
                                                for (int a = arounded.Count - 1; a > -1; a--)
                                                {
                                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(arounded[a]);
                                                }
                                            }
                                        }

                                    }
                                    #endregion
                                    #region 计算信息
                                    // As-found is calculated first and as-left second, so when
                                    // both exist the stored CalibrationResult is the as-left
                                    // result. Swapping the two blocks would change the saved
                                    // verdict.
                                    if (record.AsFoundData != null)
                                    {
                                        // UUTInfo is copied onto the test data before Calculate,
                                        // which is why this assignment comes first.
                                        record.AsFoundData.UUTInfo = record.UUTInfo;
                                        record.AsFoundData.Calculate();
                                        // This as-found verdict survives only when AsLeftData is
                                        // null.
                                        record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                                    }
                                    // A half that is null is neither calculated nor allowed to set
                                    // CalibrationResult.
                                    if (record.AsLeftData != null)
                                    {
                                        // The as-left half receives the same UUTInfo before its
                                        // own Calculate.
                                        record.AsLeftData.UUTInfo = record.UUTInfo;
                                        record.AsLeftData.Calculate();
                                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                                    }
                                    #endregion
                                    // Each result is saved as soon as it is built. An exception in
                                    // a later result does not roll back earlier saves.
                                    CalibrationDataBAO.SaveForDataCenter(record);
                                    // Record numbers are collected for the caller, each wrapped in
                                    // brackets and followed by two spaces, for example "[R1]  [R2]
                                    // ".
                                    recordNos = recordNos + string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                                    // ImportTaskCount counts saved records, not tasks: a call that
                                    // saves three records adds three.
                                    ImportTaskCount++;
                                }
                                #endregion
                                #region 范围
                                else
                                {
                                    // The range branch always sets Symmetric, and only on
                                    // AsFoundData, whatever alignmentMan is. For one-way data the
                                    // down half repeats the upward readings.
                                    record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//双向多点

                                    // Each cycle appends 2n entries, so 4 set points and 3 repeats
                                    // give 24 entries in AsFoundData.
                                    for (int i = 0; i < fountInfoResult.Repeats; i++)
                                    {
                                        WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                        arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                                        // Only AsFoundData is populated here. AsLeftData is
                                        // neither filled nor calculated in this branch.
                                        DITestProcessData proceeds = fountInfoResult.ProcessDatas[i];
                                        // In a two-way cycle, each of the four reading arrays must
                                        // hold at least CalPoints.Length values.
                                        for (int k = 0; k < fountInfoResult.CalPoints.Length; k++)
                                        {
                                            CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                            pointInfo.SequenceNumber = k + 1;
                                            pointInfo.Unit = digitalGaugeInstrument.InputInfo.Unit.Name;
                                            double dou = floatToDouble(fountInfoResult.CalPoints[k]);
                                            pointInfo.SetPoint = dou;
                                            if (!alignmentMan)
                                            {
                                                DigitalPressureGaugeSetPointData wilt = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                DigitalPressureGaugeSetPointData wilte = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                wilt.SequenceNumber = k + 1;
                                                wilte.SequenceNumber = 2 * fountInfoResult.CalPoints.Length - k;
                                                wilt.CycleIndex = i + 1;
                                                wilte.CycleIndex = i + 1;
                                                wilt.CalibrationPoint = pointInfo;
                                                wilte.CalibrationPoint = pointInfo;

                                                wilt.RefValue = proceeds.InputUpDatas[k];
                                                wilte.RefValue = proceeds.InputDownDatas[k];
                                                wilt.UUTValue = proceeds.OutputUpDatas[k];
                                                wilte.UUTValue = proceeds.OutputDownDatas[k];

                                                WillPoints.Add(wilt);
                                                arounded.Add(wilte);
                                            }
                                            else
                                            {
                                                DigitalPressureGaugeSetPointData willts = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                DigitalPressureGaugeSetPointData willtss = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                                willts.SequenceNumber = k + 1;
                                                willtss.SequenceNumber = 2 * fountInfoResult.CalPoints.Length - k;
                                                willts.CycleIndex = i + 1;
                                                willtss.CycleIndex = i + 1;
                                                willts.CalibrationPoint = pointInfo;
                                                willtss.CalibrationPoint = pointInfo;

                                                willts.RefValue = proceeds.InputUpDatas[k];
                                                willtss.RefValue = willts.RefValue;
                                                willts.UUTValue = proceeds.OutputUpDatas[k];
                                                willtss.UUTValue = willts.UUTValue;

                                                WillPoints.Add(willts);
                                                arounded.Add(willtss);
                                            }

                                        }
                                        // There is no one-way layout in this branch, so every
                                        // cycle appends its up entries and then its reversed down
                                        // entries.
                                        for (int k = 0; k < WillPoints.Count; k++)
                                        {
                                            (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                        }
                                        // This uses the same reverse add as above so the down
                                        // entries continue the sequence n+1..2n.
                                        for (int a = arounded.Count - 1; a > -1; a--)
                                        {
                                            (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(arounded[a]);
                                        }
                                    }
                                    #region 计算信息
                                    // Only the as-found calculation sets the result here.
                                    record.AsFoundData.UUTInfo = record.UUTInfo;
                                    // AsFoundData is dereferenced here without a null check, as it
                                    // already was when its division method was set.
                                    record.AsFoundData.Calculate();
                                    record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                                    #endregion
                                    // The range branch also saves one record per selected entry.
                                    CalibrationDataBAO.SaveForDataCenter(record);
                                    recordNos = recordNos + string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                                    ImportTaskCount++;
                                }
                                #endregion
                            }
                        }
                    }
                }
                else//改量
                {
                    // The Man flags record whether a selected result was found in each list. The
                    // AlignMan flags record whether that result is one-way, using the same
                    // first-cycle test as the accurate path.
                    bool lefttaskMan = false;
                    bool fountTakeMan = false;
                    bool fountTakeAlignMan = false;
                    bool lefttaskAlignMan = false;

                    // An empty FoundResultList skips both the lookup and the direction test,
                    // leaving fountTakeMan and fountTakeAlignMan false.
                    if (taskSelect.FoundResultList.Count > 0)
                    {
                        // Only the first selected as-found entry is used. Any later selections are
                        // ignored.
                        foreach (TaskResultInfo obj3 in taskSelect.FoundResultList)
                        {
                            if (obj3.IsSelected)
                            {
                                fountTakeMan = true;
                                // GetTaskAResult is called only for the first selected entry.
                                // Unselected and later entries cost no call.
                                fountInfo = HPCdeviceInstance.GetTaskAResult(obj3.TaskResultInstance.Id).Result;
                                break;
                            }
                        }

                        // The direction test indexes ProcessDatas[0], so a selected result with no
                        // cycles throws and ends in the catch.
                        if (fountTakeMan)
                        {
                            // The negated test marks the result as one-way when an input array is
                            // missing or the two lengths differ.
                            if (!(fountInfo.ProcessDatas[0].InputUpDatas != null && fountInfo.ProcessDatas[0].InputDownDatas != null && fountInfo.ProcessDatas[0].InputDownDatas.Length == fountInfo.ProcessDatas[0].InputUpDatas.Length))
                            {
                                // The flag stays false for a two-way result, so its default means
                                // two-way.
                                fountTakeAlignMan = true;
                            }
                        }

                    }

                    // The as-left list is checked independently of the as-found list, so both,
                    // either or neither may have a selection.
                    if (taskSelect.LeftResultList.Count > 0)
                    {
                        // Only the first selected as-left entry is used.
                        foreach (TaskResultInfo obj3 in taskSelect.LeftResultList)
                        {
                            if (obj3.IsSelected)
                            {
                                lefttaskMan = true;
                                leftInfo = HPCdeviceInstance.GetTaskAResult(obj3.TaskResultInstance.Id).Result;
                                break;
                            }
                        }
                        if (lefttaskMan)
                        {
                            // This is the same first-cycle test as for the as-found result,
                            // applied to leftInfo.
                            if (!(leftInfo.ProcessDatas[0].InputUpDatas != null && leftInfo.ProcessDatas[0].InputDownDatas != null && leftInfo.ProcessDatas[0].InputDownDatas.Length == leftInfo.ProcessDatas[0].InputUpDatas.Length))
                            {
                                lefttaskAlignMan = true;
                            }
                        }
                    }
                    // If nothing is selected in either list, the method returns without a record
                    // or a message.
                    if (!fountTakeMan & !lefttaskMan)
                    {
                        return;
                    }
                    // When both sides are present they must agree on set points, direction type
                    // and repeat count. Any mismatch returns without saving and without a message.
                    if (fountTakeMan & lefttaskMan) //上行下行都有测量值
                    {                          
                        // Example: found points {0, 10, 20} and left points {0, 10, 20} pass. Left
                        // points {0, 10, 25} return at i = 2.
                        if (fountInfo.CalPoints.Length == leftInfo.CalPoints.Length)
                        {
                            for (int i = 0; i < fountInfo.CalPoints.Length; i++)
                            {
                                // Set points are compared as exact float values, so values that
                                // differ only slightly still count as a mismatch.
                                if (fountInfo.CalPoints[i] != leftInfo.CalPoints[i])
                                {
                                    // Returning from inside the try saves nothing, shows no
                                    // message and leaves ImportTaskCount and recordNos unchanged.
                                    return;
                                }
                            }
                        }
                        // This also catches differing lengths, because the element-wise check
                        // above only runs when the lengths are equal.
                        if (fountInfo.CalPoints.Length == leftInfo.CalPoints.Length && fountTakeAlignMan == lefttaskAlignMan && fountInfo.Repeats == leftInfo.Repeats)
                        {                          
                            // The two flags are equal here, so taking the as-found one decides
                            // nothing further.
                            alignmentMan = fountTakeAlignMan;
                        }
                        else
                        {
                            return;
                        }
                    }
                    // With only one side present, that side decides whether the data is one-way.
                    if (fountTakeMan & !lefttaskMan)
                    {
                        // In the found-only case, the as-left half later gets set points from
                        // fountInfo but no readings.
                        alignmentMan = fountTakeAlignMan;
                    }
                    // Exactly one of the three assignments to alignmentMan runs before the record
                    // is built, since the none-selected case has already returned.
                    if (!fountTakeMan & lefttaskMan)
                    {
                        // In the left-only case, the else branch below builds the record from
                        // leftInfo.
                        alignmentMan = lefttaskAlignMan;
                    }

                    // One record is built per task in this mode, from both results together.
                    CalibrationRecord record = InliCommonRecord(lab);
                    // The condition is true exactly when fountTakeMan is set. The both-sides and
                    // found-only cases share this path, and the else handles left-only.
                    if (fountTakeMan & lefttaskMan || (fountTakeMan & !lefttaskMan))
                    {

                        // When an as-found result exists, the shared record fields and the set
                        // points come from fountInfo. In the both-sides case leftInfo matches it,
                        // as checked above.
                        record = CommonDigitalRecord(record, digitalGaugeInstrument, fountInfo);

                        ObservableCollection<DigitalPressureGaugeSetPointData> WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>(); //按设定点
                        ObservableCollection<DigitalPressureGaugeSetPointData> arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>(); //按设定点
                        #region 测试数据
                        // As-found readings from fountInfo go into AsFoundData. The cycle count
                        // and ProcessDatas follow fountInfo.
                        for (int j = 0; j < fountInfo.Repeats; j++)
                        {
                            // Cycle j takes fountInfo.ProcessDatas[j], so ProcessDatas needs at
                            // least fountInfo.Repeats entries.
                            WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            DITestProcessData proceeds = fountInfo.ProcessDatas[j];
                            for (int k = 0; k < fountInfo.CalPoints.Length; k++)
                            {
                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                pointInfo.SequenceNumber = k + 1;
                                pointInfo.Unit = digitalGaugeInstrument.InputInfo.Unit.Name;
                                double dou = floatToDouble(fountInfo.CalPoints[k]);
                                pointInfo.SetPoint = dou;
                                // One alignmentMan drives both halves, which is why the both-sides
                                // case required the two results to agree on direction.
                                if (!alignmentMan)
                                {
                                    DigitalPressureGaugeSetPointData wilt = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                    DigitalPressureGaugeSetPointData wilte = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                    wilt.SequenceNumber = k + 1;
                                    // Numbering follows fountInfo.CalPoints.Length, so with 5
                                    // points the down entries run 10, 9, 8, 7 and 6.
                                    wilte.SequenceNumber = 2 * fountInfo.CalPoints.Length - k;
                                    wilt.CycleIndex = j + 1;
                                    wilte.CycleIndex = j + 1;
                                    wilt.CalibrationPoint = pointInfo;
                                    wilte.CalibrationPoint = pointInfo;

                                    wilt.RefValue = proceeds.InputUpDatas[k];
                                    wilte.RefValue = proceeds.InputDownDatas[k];
                                    wilt.UUTValue = proceeds.OutputUpDatas[k];
                                    wilte.UUTValue = proceeds.OutputDownDatas[k];

                                    WillPoints.Add(wilt);
                                    arounded.Add(wilte);
                                }
                                else
                                {
                                    DigitalPressureGaugeSetPointData willts = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                    DigitalPressureGaugeSetPointData willtss = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                    willts.SequenceNumber = k + 1;
                                    willtss.SequenceNumber = 2 * fountInfo.CalPoints.Length - k;
                                    willts.CycleIndex = j + 1;
                                    willtss.CycleIndex = j + 1;
                                    willts.CalibrationPoint = pointInfo;
                                    willtss.CalibrationPoint = pointInfo;

                                    willts.RefValue = proceeds.InputUpDatas[k];
                                    willtss.RefValue = willts.RefValue;
                                    willts.UUTValue = proceeds.OutputUpDatas[k];
                                    willtss.UUTValue = willts.UUTValue;

                                    WillPoints.Add(willts);
                                    arounded.Add(willtss);
                                }

                            }
                            // The one-way layout is used only when the data is one-way and the
                            // standard is ISO17025. Both profiles are set together.
                            if (alignmentMan && record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;//单向多点
                                // AsLeftData's division method is set here because the as-left
                                // loop below writes none and relies on this value.
                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;//单向多点


                                for (int k = 0; k < WillPoints.Count; k++)
                                {
                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                }
                            }
                            else
                            {
                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//双向多点
                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//双向多点

                                for (int k = 0; k < WillPoints.Count; k++)
                                {
                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                }
                                // The reverse add keeps the down entries numbered ascending after
                                // the up entries.
                                for (int a = arounded.Count - 1; a > -1; a--)
                                {
                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(arounded[a]);
                                }
                            }
                        }

                        // The as-left half loops fountInfo.Repeats times. In the both-sides case
                        // this equals leftInfo.Repeats. When there is no as-left result, proceeds
                        // stays a fresh object that is never read, and the points get no readings.
                        for (int i = 0; i < fountInfo.Repeats; i++)
                        {
                            WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            DITestProcessData proceeds = new DITestProcessData();
                            if (lefttaskMan)
                            {
                                // leftInfo.ProcessDatas needs at least as many entries as
                                // fountInfo.Repeats.
                                proceeds = leftInfo.ProcessDatas[i];
                            }
                            // The as-left half also takes its set points and point count from
                            // fountInfo.
                            for (int k = 0; k < fountInfo.CalPoints.Length; k++)
                            {
                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                pointInfo.SequenceNumber = k + 1;
                                pointInfo.Unit = digitalGaugeInstrument.InputInfo.Unit.Name;
                                double dou = floatToDouble(fountInfo.CalPoints[k]);
                                pointInfo.SetPoint = dou;
                                if (!alignmentMan)
                                {
                                    // As-left entries bind to record.AsLeftData, while their set
                                    // points still come from fountInfo.
                                    DigitalPressureGaugeSetPointData wilt = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                    DigitalPressureGaugeSetPointData wilte = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                    wilt.SequenceNumber = k + 1;
                                    wilte.SequenceNumber = 2 * fountInfo.CalPoints.Length - k;
                                    wilt.CycleIndex = i + 1;
                                    wilte.CycleIndex = i + 1;
                                    wilt.CalibrationPoint = pointInfo;
                                    wilte.CalibrationPoint = pointInfo;

                                    // Readings are set only when an as-left result exists.
                                    // Otherwise the as-left points carry the set points alone.
                                    if (lefttaskMan)
                                    {
                                        wilt.RefValue = proceeds.InputUpDatas[k];
                                        wilte.RefValue = proceeds.InputDownDatas[k];
                                        wilt.UUTValue = proceeds.OutputUpDatas[k];
                                        wilte.UUTValue = proceeds.OutputDownDatas[k];
                                    }

                                    WillPoints.Add(wilt);
                                    arounded.Add(wilte);
                                }
                                else
                                {
                                    DigitalPressureGaugeSetPointData willts = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                    DigitalPressureGaugeSetPointData willtss = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                    willts.SequenceNumber = k + 1;
                                    willtss.SequenceNumber = 2 * fountInfo.CalPoints.Length - k;
                                    willts.CycleIndex = i + 1;
                                    willtss.CycleIndex = i + 1;
                                    willts.CalibrationPoint = pointInfo;
                                    willtss.CalibrationPoint = pointInfo;
                                    // The one-way case guards its readings the same way, so
                                    // without an as-left result no array of proceeds is read.
                                    if (lefttaskMan)
                                    {
                                        willts.RefValue = proceeds.InputUpDatas[k];
                                        willtss.RefValue = willts.RefValue;
                                        willts.UUTValue = proceeds.OutputUpDatas[k];
                                        willtss.UUTValue = willts.UUTValue;
                                    }

                                    WillPoints.Add(willts);
                                    arounded.Add(willtss);
                                }

                            }
                            // The division method set in the as-found loop also governs this half,
                            // so the add layout here must follow the same condition.
                            if (alignmentMan && record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                for (int k = 0; k < WillPoints.Count; k++)
                                {
                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                }
                            }
                            else
                            {
                                for (int k = 0; k < WillPoints.Count; k++)
                                {
                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                }
                                for (int a = arounded.Count - 1; a > -1; a--)
                                {
                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(arounded[a]);
                                }
                            }
                        }

                        #endregion
                        #region 计算信息
                        // Found is calculated before left, so a present as-left result overwrites
                        // CalibrationResult. Both halves are always calculated in this mode,
                        // including empty ones.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                        // Both halves are dereferenced without null checks, so this path needs
                        // CommonDigitalRecord to leave AsFoundData and AsLeftData set.
                        record.AsFoundData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;

                        record.AsLeftData.UUTInfo = record.UUTInfo;
                        // In the found-only case, this calculates a half whose entries carry set
                        // points but no readings.
                        record.AsLeftData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                        #endregion
                        // The record is saved once, and its number is appended for the caller.
                        CalibrationDataBAO.SaveForDataCenter(record);
                        recordNos = recordNos + string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                        // This mode saves at most one record, so ImportTaskCount rises by at most
                        // one per call.
                        ImportTaskCount++;
                    }
                    else//仅下行有测量值
                    {
                        // With only an as-left result, the record is built from leftInfo and the
                        // readings go into AsLeftData.
                        record = CommonDigitalRecord(record, digitalGaugeInstrument, leftInfo);

                        ObservableCollection<DigitalPressureGaugeSetPointData> WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>(); //按设定点
                        ObservableCollection<DigitalPressureGaugeSetPointData> arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>(); //按设定点
                        #region 测试数据

                        // Cycle count and data come from leftInfo. ProcessDatas needs Repeats
                        // entries.
                        for (int i = 0; i < leftInfo.Repeats; i++)
                        {
                            WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            DITestProcessData proceeds = leftInfo.ProcessDatas[i];
                            // Set points and counts come from leftInfo here, because fountInfo is
                            // still the empty object created at the top.
                            for (int k = 0; k < leftInfo.CalPoints.Length; k++)
                            {
                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                pointInfo.SequenceNumber = k + 1;
                                pointInfo.Unit = digitalGaugeInstrument.InputInfo.Unit.Name;
                                double dou = floatToDouble(leftInfo.CalPoints[k]);
                                pointInfo.SetPoint = dou;
                                // Here alignmentMan equals lefttaskAlignMan, assigned in the
                                // left-only check above.
                                if (!alignmentMan)
                                {
                                    DigitalPressureGaugeSetPointData wilt = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                    DigitalPressureGaugeSetPointData wilte = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                    wilt.SequenceNumber = k + 1;
                                    // Example: with 6 points from leftInfo, the down entries are
                                    // numbered 12 down to 7.
                                    wilte.SequenceNumber = 2 * leftInfo.CalPoints.Length - k;
                                    wilt.CycleIndex = i + 1;
                                    wilte.CycleIndex = i + 1;
                                    wilt.CalibrationPoint = pointInfo;
                                    wilte.CalibrationPoint = pointInfo;

                                    wilt.RefValue = proceeds.InputUpDatas[k];
                                    wilte.RefValue = proceeds.InputDownDatas[k];
                                    wilt.UUTValue = proceeds.OutputUpDatas[k];
                                    wilte.UUTValue = proceeds.OutputDownDatas[k];

                                    WillPoints.Add(wilt);
                                    arounded.Add(wilte);
                                }
                                else
                                {
                                    DigitalPressureGaugeSetPointData willts = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                    DigitalPressureGaugeSetPointData willtss = new DigitalPressureGaugeSetPointData(record.AsLeftData, pointInfo);
                                    willts.SequenceNumber = k + 1;
                                    willtss.SequenceNumber = 2 * leftInfo.CalPoints.Length - k;
                                    willts.CycleIndex = i + 1;
                                    willtss.CycleIndex = i + 1;
                                    willts.CalibrationPoint = pointInfo;
                                    willtss.CalibrationPoint = pointInfo;

                                    willts.RefValue = proceeds.InputUpDatas[k];
                                    willtss.RefValue = willts.RefValue;
                                    willts.UUTValue = proceeds.OutputUpDatas[k];
                                    willtss.UUTValue = willts.UUTValue;

                                    WillPoints.Add(willts);
                                    arounded.Add(willtss);
                                }

                            }
                            // Both profiles are set here, because the as-found mirror below relies
                            // on the same method.
                            if (alignmentMan && record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;//单向多点
                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;//单向多点

                                for (int k = 0; k < WillPoints.Count; k++)
                                {
                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                }
                            }
                            else
                            {
                                // Both profiles are written on each cycle with the same value, so
                                // the mirror loop below needs no assignment of its own.
                                record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//双向多点
                                record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;//双向多点

                                for (int k = 0; k < WillPoints.Count; k++)
                                {
                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                }
                                for (int a = arounded.Count - 1; a > -1; a--)
                                {
                                    (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(arounded[a]);
                                }
                            }
                        }

                        // This mirrors the as-left set points into AsFoundData with no readings,
                        // so both halves have the same points.
                        for (int j = 0; j < leftInfo.Repeats; j++)
                        {
                            // This mirror loop reads no ProcessDatas. It depends only on
                            // leftInfo.CalPoints, leftInfo.Repeats and the instrument unit.
                            WillPoints = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            arounded = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                            for (int k = 0; k < leftInfo.CalPoints.Length; k++)
                            {
                                CalibrationPointInfo pointInfo = new CalibrationPointInfo();
                                pointInfo.SequenceNumber = k + 1;
                                pointInfo.Unit = digitalGaugeInstrument.InputInfo.Unit.Name;
                                double dou = floatToDouble(leftInfo.CalPoints[k]);
                                pointInfo.SetPoint = dou;
                                if (!alignmentMan)
                                {
                                    DigitalPressureGaugeSetPointData wilt = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                    DigitalPressureGaugeSetPointData wilte = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                    wilt.SequenceNumber = k + 1;
                                    wilte.SequenceNumber = 2 * leftInfo.CalPoints.Length - k;
                                    wilt.CycleIndex = j + 1;
                                    wilte.CycleIndex = j + 1;
                                    wilt.CalibrationPoint = pointInfo;
                                    wilte.CalibrationPoint = pointInfo;

                                    WillPoints.Add(wilt);
                                    arounded.Add(wilte);
                                }
                                else
                                {
                                    DigitalPressureGaugeSetPointData willts = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                    DigitalPressureGaugeSetPointData willtss = new DigitalPressureGaugeSetPointData(record.AsFoundData, pointInfo);
                                    willts.SequenceNumber = k + 1;
                                    willtss.SequenceNumber = 2 * leftInfo.CalPoints.Length - k;
                                    willts.CycleIndex = j + 1;
                                    willtss.CycleIndex = j + 1;
                                    willts.CalibrationPoint = pointInfo;
                                    willtss.CalibrationPoint = pointInfo;

                                    WillPoints.Add(willts);
                                    arounded.Add(willtss);
                                }

                            }
                            // The condition matches the one above so the mirror has the same
                            // layout as the readings.
                            if (alignmentMan && record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                            {
                                for (int k = 0; k < WillPoints.Count; k++)
                                {
                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                }
                            }
                            else
                            {
                                for (int k = 0; k < WillPoints.Count; k++)
                                {
                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(WillPoints[k]);
                                }
                                for (int a = arounded.Count - 1; a > -1; a--)
                                {
                                    (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(arounded[a]);
                                }
                            }
                        }

                        #endregion
                        #region 计算信息
                        // As-found is calculated first, then as-left, so CalibrationResult ends up
                        // as the as-left result.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                        // Here AsFoundData holds only set points without readings, yet it is still
                        // calculated before the as-left half.
                        record.AsFoundData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;

                        record.AsLeftData.UUTInfo = record.UUTInfo;
                        record.AsLeftData.Calculate();
                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                        #endregion
                        // The record is saved once, and its number is appended for the caller.
                        CalibrationDataBAO.SaveForDataCenter(record);
                        // recordNos and ImportTaskCount change only after SaveForDataCenter
                        // returns, so a save that throws leaves both as they were.
                        recordNos = recordNos + string.Format("[{0}]  ", record.CalibrationInfo.RecordNo);
                        ImportTaskCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message text comes from localized resources and names the device that
                // failed.
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                // Format gives the device name, one space, then the localized text. Both strings
                // are built before the dispatcher call, and the lambda captures only title and
                // message.
                string message = string.Format("{0} {1}", taskSelect.TaskInstrument.DeviceName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                // The dialog is raised through DispatcherInvoke rather than shown directly from
                // this method.
                DispatcherInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(title, message);
                });
                // The exception is logged after the message box call.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
