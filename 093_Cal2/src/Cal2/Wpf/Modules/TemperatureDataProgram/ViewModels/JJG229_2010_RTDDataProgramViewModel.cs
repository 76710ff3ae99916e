/*
 * Handles JJG229_2010 RTD calibration data for a set of calibration records that are edited
 * together, and MEF creates a new instance for each import (NonShared). Shared as-found and
 * as-left set-point view models are built from the records. Their common set-point data, together
 * with the appearance, insulation-resistance and stability items from each record's TestData, is
 * pushed into every record's as-found and as-left JJG229_2010_TestData. Calculate runs the
 * calculation and reports the outcome. When records need an upper-limit point, it asks the user
 * for the point, edits the stored task, saves, and then either starts calibration or rebuilds the
 * lists. Other members export one reading's calculation process and set the error-chart axis
 * ranges.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.TemperatureCalBase;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG229_2010;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Windows.Mvvm;
using Cal2Chart;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Cal2Chart.Helper;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// JJG229_2010 RTD数据处理
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG229_2010_RTDDataProgramViewModel")]
    public class JJG229_2010_RTDDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// 视图名称
        /// </summary>
        private string _View = string.Empty;

        /// <summary>
        /// Returns the view key fixed in the constructor.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Reports JJG229_2010_TestData as the test-data type, and the casts throughout this class
        /// assume that record data are of this type.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(JJG229_2010_TestData); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG229_2010_RTDDataProgramViewModel()
        {
            // The same view key is used for every instance and is read back through View.
            _View = "Cal2UI_PressureDataProgram_JJG229_2010_RTDDataProgramView";

            // The export switch is read from the global setting once, when the instance is
            // created.
            IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Title is assigned after the base call, so it ends up holding the new-record text
            // whatever the base set.
            base.InitializeCalibrationRecord(record);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_RTD");
        }

        /// <summary>
        /// 编辑记录
        /// </summary>
        /// <param name="records"></param>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            // As in InitializeCalibrationRecord, the edit-record title is set after the base work,
            // so it overrides any earlier value.
            base.CreateByCalibrationRecord(records);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_RTD");
        }

        /// <summary>
        /// 初始化SetPointDatas
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            // With no records the method returns early, and AsFoundTestDataViewModel and
            // AsLeftTestDataViewModel keep whatever they held before.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0)
                return;

            #region As Found测试数据
            var asFoundTestDataViewModel = new TemperatureTestDataViewModel();

            // The selector reads TestItemOfIndicator from each record's AsFoundData and yields
            // null when that data is missing or is not JJG229_2010_TestData.
            asFoundTestDataViewModel.Initialize(CalibrationRecords,
                                                t =>
                                                {
                                                    var testdata = t.AsFoundData as JJG229_2010_TestData;
                                                    return testdata == null
                                                               ? null
                                                               : testdata.TestItemOfIndicator;
                                                });

            // The property is assigned only after Initialize has run, so it never holds a
            // half-built model.
            AsFoundTestDataViewModel = asFoundTestDataViewModel;
            #endregion

            #region As Left测试数据
            var asLeftTestDataViewModel = new TemperatureTestDataViewModel();
            // Same as the as-found block, but the selector reads AsLeftData.
            asLeftTestDataViewModel.Initialize(CalibrationRecords,
                                               t =>
                                               {
                                                   var testdata = t.AsLeftData as JJG229_2010_TestData;
                                                   return testdata == null
                                                              ? null
                                                              : testdata.TestItemOfIndicator;
                                               });

            AsLeftTestDataViewModel = asLeftTestDataViewModel;
            #endregion
        }

        /// <summary>
        /// 同步测试数据
        /// </summary>
        protected override void SynchronousTestData()
        {
            // Synchronisation needs a current CalRecord and at least two records; with a single
            // record even the base synchronisation is skipped.
            if (CalRecord == null ||
                CalibrationRecords == null ||
                CalibrationRecords.Count < 2)
                return;

            // The base work runs first, and then each record's as-found and as-left data are
            // aligned with its TestData.
            base.SynchronousTestData();

            foreach (var calibrationRecord in CalibrationRecords)
            {
                // TestData is the source of the shared test items, so a record whose TestData is
                // not JJG229_2010_TestData is left untouched.
                var tempTestData = calibrationRecord.TestData as JJG229_2010_TestData;
                //数据一致性验证
                if (tempTestData != null)
                {
                    #region 校准
                    //校准
                    var asFoundtestdata = calibrationRecord.AsFoundData as JJG229_2010_TestData;
                    if (asFoundtestdata != null)
                    {
                        // Select is lazy; the ObservableCollection constructor enumerates it right
                        // away, taking SetPointSummaryInfo from every set point of the shared
                        // as-found model, so every record imports the same common data.
                        var setPointDatas =
                            AsFoundTestDataViewModel.SetPointDatas.Select(
                                t => t.SetPointSummaryInfo);

                        if (setPointDatas != null)
                            asFoundtestdata.TestItemOfIndicator.ImportCommonData(new ObservableCollection<SetPointDataBase>(setPointDatas));

                        // The appearance item, both insulation-resistance items and the stability
                        // item are taken from TestData, so as-found data always carries the same
                        // values as TestData.
                        asFoundtestdata.TestItemOfAppearanceCheck = tempTestData.TestItemOfAppearanceCheck;

                        asFoundtestdata.TestItemOfInsulationResistance = tempTestData.TestItemOfInsulationResistance;

                        asFoundtestdata.TestItemOfInsulationResistance_High = tempTestData.TestItemOfInsulationResistance_High;

                        asFoundtestdata.TestItemOfStability = tempTestData.TestItemOfStability;

                        // The as-found data is given the record's own UUTInfo.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                    }
                    #endregion

                    #region 校准后
                    //校准后
                    var asLefttestdata = calibrationRecord.AsLeftData as JJG229_2010_TestData;
                    if (asLefttestdata != null)
                    {
                        // Same as the as-found block, but the common data comes from
                        // AsLeftTestDataViewModel.
                        var setPointDatas =
                            AsLeftTestDataViewModel.SetPointDatas.Select(
                                t => t.SetPointSummaryInfo);

                        if (setPointDatas != null)
                            asLefttestdata.TestItemOfIndicator.ImportCommonData(new ObservableCollection<SetPointDataBase>(setPointDatas));

                        asLefttestdata.TestItemOfAppearanceCheck = tempTestData.TestItemOfAppearanceCheck;

                        asLefttestdata.TestItemOfInsulationResistance = tempTestData.TestItemOfInsulationResistance;

                        asLefttestdata.TestItemOfInsulationResistance_High = tempTestData.TestItemOfInsulationResistance_High;

                        asLefttestdata.TestItemOfStability = tempTestData.TestItemOfStability;

                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// 初始化TestData
        /// </summary>
        /// <param name="testDataStatus"></param>
        protected override void InitializeTestDataByTestDataStatus(
            ObservableCollection<TestDataStatus> testDataStatus)
        {
            // Status i applies to CalibrationRecords[i], so the status list must not be longer
            // than the record list; otherwise the indexer throws.
            if (testDataStatus == null)
                return;

            for (int i = 0; i < testDataStatus.Count; i++)
            {
                if (CalibrationRecords[i] != null)
                {
                    // Existing as-found data is kept as is. Only missing data is created and
                    // seeded with the common set points, and a status without as-found clears the
                    // data to null.
                    if (testDataStatus[i].IsAsFoundTestData)
                    {
                        if (CalibrationRecords[i].AsFoundData == null)
                        {
                            CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPointDatas =
                                AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);

                            if (setPointDatas != null)
                                ((JJG229_2010_TestData)CalibrationRecords[i].AsFoundData).TestItemOfIndicator.ImportCommonData(
                                    new ObservableCollection<SetPointDataBase>(setPointDatas));
                        }
                    }
                    else
                        CalibrationRecords[i].AsFoundData = null;

                    // Same rule for as-left: existing data is kept, missing data is created and
                    // seeded, and it is cleared when the status has no as-left.
                    if (testDataStatus[i].IsAsLeftTestData)
                    {
                        if (CalibrationRecords[i].AsLeftData == null)
                        {
                            CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                            var setPointDatas =
                                AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);

                            if (setPointDatas != null)
                                ((JJG229_2010_TestData)CalibrationRecords[i].AsLeftData).TestItemOfIndicator.ImportCommonData(
                                    new ObservableCollection<SetPointDataBase>(setPointDatas));
                        }
                    }
                    else
                        CalibrationRecords[i].AsLeftData = null;
                }
            }
        }

        /// <summary>
        /// 验证基本信息(用于导出校准记录)
        /// </summary>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // The base result is kept, so a base failure still returns false even when the UUT
            // check passes; base messages and this message build up in errorMessage.
            var result = true;

            result = base.ValidBaseInfo(ref errorMessage);

            // The current record's UUTInfo must be RTDInfo, and a null UUTInfo also fails this
            // check.
            var uut = CalRecord.UUTInfo as RTDInfo;
            if (uut == null)
            {
                // The message ends in CRLF, so several validation errors appended to errorMessage
                // stay one per line.
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") +
                                LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") +
                                "\r\n";

                return false;
            }
            return result;
        }

        /// <summary>
        /// 计算数据
        /// </summary>
        protected override void Calculate()
        {
            // The uncertainty flag is on only while this calculation runs and is reset at the end.
            IsNeedCalclulateUncertainty = true;

            Calculate(false);

            // All over an empty record list is true, so with no records the all-passed message is
            // shown.
            if (CalibrationRecords.All(t => t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                   LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ALL_DUT_TEST_PASSED"));
            }
            else
            {
                // This branch is reached when at least one record is not Pass, for example UnPass
                // or InCalibration.
                var unpassedCalRecords = CalibrationRecords.Where(t => t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass).ToList();
                //存在不合格数据 检查是否需要补加上限点
                if (unpassedCalRecords != null)
                {
                    // Candidates come from all records, not only the UnPass ones: a candidate has
                    // TestData, passes the visual check, and its indicator item asks for an
                    // upper-limit point. The cast assumes that TestData is JJG229_2010_TestData.
                    var needRetestRecords = CalibrationRecords.Where(t => t != null && t.TestData != null && t.TestData.GetIsVisualTestItemPass() && (t.TestData as JJG229_2010_TestData).TestItemOfIndicator.IsNeedAddUpperLimitPointErrorTestItem()).ToList();
                    // With no candidates only a message is shown, saying data is incomplete if any
                    // record is still InCalibration and that unqualified units exist otherwise.
                    if (needRetestRecords.Count == 0)
                    {
                        //是否在校准中状态
                        if (CalibrationRecords.Any(t => t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.InCalibration))
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETE_DATA"));
                        else
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED_DUT_EXIST"));

                    }
                    //需要补加上限点
                    else
                    {
                        // At least one record needs the extra point, so the user is guided through
                        // adding it.
                        RetestUpperLimitPoint(needRetestRecords);
                    }
                }
            }

            IsNeedCalclulateUncertainty = false;
        }

        //需求补加上限点试验
        private void RetestUpperLimitPoint(List<CalibrationRecord> needRetestRecords)
        {
            //根据结果数据中 不合格的RTD记录，查找最小的温度上限
            var minUperLimit = 300d;
            // The dialog's suggested upper limit starts at 300 and becomes the lowest non-empty
            // MeasureRange.Upper among the candidate UUTs; for example, uppers of 200 and 150 give
            // 150. The cast assumes each UUTInfo is RTDInfo.
            var needRetestUUTs = needRetestRecords.Select(t => t.UUTInfo).ToList();
            var validUUTs = needRetestUUTs.Where(t => ((RTDInfo)t).MeasureRange != null && ((RTDInfo)t).MeasureRange.Upper != null && !((RTDInfo)t).MeasureRange.Upper.IsEmpty());

            if (validUUTs != null && validUUTs.Count() > 0)
                minUperLimit = validUUTs.Select(t => ((RTDInfo)t).MeasureRange.Upper.Value).Min();

            // Each candidate is labelled by the localized UUT word plus its 1-based position, so
            // the third record gets suffix 3; a record not found by IndexOf is skipped.
            var needRetestUUTSSN = new List<string>();
            foreach (var item in needRetestRecords)
            {
                var dutIndex = CalibrationRecords.IndexOf(item);
                if (dutIndex > -1)
                {
                    needRetestUUTSSN.Add(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (dutIndex + 1));
                }
            }

            // Labels are joined with "、" for display in the dialog.
            var needRetestUUTSNText = string.Join("、", needRetestUUTSSN);

            //存在校准中的,不能进行下面操作
            var inCalbrationUUTSN = new List<string>();
            // Records still InCalibration are listed the same way, and the text is empty when
            // there are none.
            for (int i = 0; i < CalibrationRecords.Count; i++)
            {
                if (CalibrationRecords[i].CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.InCalibration)
                    inCalbrationUUTSN.Add(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (i + 1));
            }
            var inCalbrationUUTUUTSNText = inCalbrationUUTSN.Count > 0 ? string.Join("、", inCalbrationUUTSN) : string.Empty;

            //弹出上限补加设定点提示界面
            var wnd = new JJG229_2010_RTDNeedRetestUpperLimitPointView(minUperLimit, needRetestUUTSNText, inCalbrationUUTUUTSNText, SetPointUnit);
            wnd.Topmost = true;
            var result = wnd.ShowDialog();
            // ShowDialog returns bool?, so only an explicit true goes on, using the point the user
            // chose in the dialog.
            if (result.HasValue && result.Value)
            {
                OpenTemperatureCalTaskView(needRetestRecords, needRetestUUTs, wnd.UpperLimitPoint);
            }
        }

        //打开测试方案界面
        private void OpenTemperatureCalTaskView(List<CalibrationRecord> needRetestRecords, List<UUTBaseInfo> needRetestUUTs, double upperLimitPoint)
        {
            // Any exception during the task edit goes to ExceptionHelper, and the method then
            // returns normally.
            try
            {
                // Without a TaskID there is no task to edit, so nothing happens.
                if (!string.IsNullOrEmpty(TaskID))
                {
                    //重新从数据库读取校准任务
                    var task = CalibrationTaskDataDAO.GetTaskByID(TaskID, false, true);

                    var viewModel = new NewTemperatureCalTaskViewModel(task, true);

                    // Nothing further happens unless the task's indicator item has a point list.
                    if (viewModel != null && viewModel.TestItemOfIndicator != null &&
                        viewModel.TestItemOfIndicator.TestItem != null &&
                        viewModel.TestItemOfIndicator.TestItem.Points != null)
                    {
                        // An existing point counts as the same when it is within 1e-7 of the
                        // chosen value; for example, 150.00000005 matches 150.
                        var point = viewModel.TestItemOfIndicator.TestItem.Points.FirstOrDefault(t => Math.Abs(t.SetPoint - upperLimitPoint) < 0.0000001);
                        //已经存在该点,则将需要补测的被检加入该点
                        if (point != null)
                        {
                            // SetPointConfigDicts maps a point's InnerID to its UUT ID list, and
                            // the indexer throws KeyNotFoundException if the point has no entry.
                            var lstUUT = viewModel.TestItemOfIndicator.TestItem.SetPointConfigDicts[point.InnerID];
                            if (lstUUT != null)
                            {
                                foreach (var item in needRetestUUTs)
                                {
                                    // The Contains check stops a UUT that is already assigned to
                                    // the point from being added twice.
                                    if (!lstUUT.Contains(item.UUTID)) lstUUT.Add(item.UUTID);
                                }
                            }

                            viewModel.TestItemOfIndicator.SelectedCalPoint = point;
                        }
                        else
                        {
                            // A new point takes the current unit. It is appended, set up, mapped
                            // to the candidate UUT IDs and renumbered, and then the last point,
                            // which is the one just appended, is selected.
                            point = new GeneralTemperatureTaskCalPointInfo(upperLimitPoint, SetPointUnit);
                            viewModel.TestItemOfIndicator.TestItem.Points.Add(point);
                            viewModel.InitializeSetPointTestSolutionAndReferenceProfile(point);
                            viewModel.TestItemOfIndicator.TestItem.SetPointConfigDicts.Add(point.InnerID, needRetestUUTs.Select(t => t.UUTID).ToList());
                            viewModel.RefreshCalPointsSequenceNumber(viewModel.TestItemOfIndicator);
                            viewModel.TestItemOfIndicator.SelectedCalPoint = viewModel.TestItemOfIndicator.TestItem.Points.LastOrDefault();
                        }

                        //其他校准点设为不可编辑
                        var otherCalPoints = viewModel.TestItemOfIndicator.TestItem.Points.Where(t => t.InnerID != point.InnerID);
                        // All is used only for its side effect: the lambda always returns true, so
                        // every other point is visited and disabled for both value and
                        // description.
                        if (otherCalPoints != null && otherCalPoints.Count() > 0)
                            otherCalPoints.All(t =>
                            {
                                t.IsEnabled = false;
                                t.IsDescEnabled = false;
                                return true;
                            });

                        //打开测试方案界面                   
                        var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", viewModel);

                        // Only an explicit true from the task view applies the change; cancel
                        // still saves the record.
                        if (result.HasValue && result.Value)
                        {
                            // The test-data profile is refreshed from the edited task before each
                            // candidate's indicator item is set up for the new point's InnerID and
                            // the records are saved.
                            RefreshTestDataPorfile(viewModel.Task.CalProfile);

                            //设置不合格的RTD记录允许补加比较点
                            foreach (var item in needRetestRecords)
                            {
                                //设置补加上限点
                                (item.TestData as JJG229_2010_TestData).TestItemOfIndicator.InitilizeTestItemOfUpperLimitPointError(point.InnerID);
                            }

                            //保存记录
                            Save(false);

                            //立即开始校准
                            if (viewModel.SelectedStartCalibration)
                            {
                                //退出当前界面
                                Exit();
                                //转到温度校准界面
                                task = CalibrationTaskDataDAO.GetTaskByID(viewModel.Task.TaskID, true, true);
                                // The current view is exited first, and the task is read again
                                // with different flags before calibration is started.
                                TemperatureCalTaskManager.Instance.StartTemperatureCalibration(task);
                            }
                            //不立即开始校准，刷新本参设置界面下的所有列表
                            else
                            {
                                // Without an immediate start, the as-found and as-left models are
                                // rebuilt so that the lists show the updated data.
                                InitializeSetPointDatas();
                            }
                        }
                        //点击取消
                        else
                        {
                            // On cancel the record is still saved, even though the task was not
                            // changed.
                            Save(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 导出计算过程
        /// </summary>
        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            // Export runs only after a successful save.
            if (!Save(false))
                return;

            // Any failure inside the export, such as a bad index or cast, ends the method without
            // a message.
            try
            {
                // The selection holds four ints: record index, set-point index, round-trip index
                // and direction. For example, [1,2,0,1] picks the second record, third set point,
                // first round trip and descending reading.
                var selectionDataInfo = (ObservableCollection<int>)SelectionDataInfo;
                if (selectionDataInfo == null)
                    return;

                var recordsIndex = selectionDataInfo[0];
                var setPointDatasIndex = selectionDataInfo[1];
                var roundTripSetPointDataIndex = selectionDataInfo[2];
                var ascOrDesc = selectionDataInfo[3];//0:asc 1:desc

                var tempRecord = new CalibrationRecord();

                // The temporary record gets fresh test data built from the selected record's UUT,
                // as-found profile and item config, so the selected record must have AsFoundData.
                tempRecord.AsFoundData = new JJG229_2010_TestData(CalibrationRecords[recordsIndex].UUTInfo, CalibrationRecords[recordsIndex].AsFoundData.Profile,
                    CalibrationRecords[recordsIndex].CalibrationInfo.CalibrationItemConfig);

                tempRecord.UUTInfo = CalibrationRecords[recordsIndex].UUTInfo;
                tempRecord.CalibrationInfo = CalibrationRecords[recordsIndex].CalibrationInfo;
                tempRecord.UUTConfiguration = CalibrationRecords[recordsIndex].UUTConfiguration;
                // The JustToShowCalculationProcess flag marks the temporary record as existing
                // only to show the calculation process.
                tempRecord.JustToShowCalculationProcess = true;

                var testData = (JJG229_2010_TestData)CalibrationRecords[recordsIndex].AsFoundData;
                var tempData = (JJG229_2010_TestData)tempRecord.AsFoundData;

                // The chosen reading is put into the first set point's first round-trip ascending
                // slot of the fresh data. Descending is used only when the direction is 1 and a
                // descending reading exists; otherwise the ascending reading is copied.
                if (ascOrDesc == 1 && testData.TestItemOfIndicator.SetPointDatas[setPointDatasIndex].RoundTripSetPointData[roundTripSetPointDataIndex].DescSetPointData != null)
                    tempData.TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = testData.TestItemOfIndicator.SetPointDatas[setPointDatasIndex].RoundTripSetPointData[roundTripSetPointDataIndex].DescSetPointData;
                else
                    tempData.TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = testData.TestItemOfIndicator.SetPointDatas[setPointDatasIndex].RoundTripSetPointData[roundTripSetPointDataIndex].AscSetPointData;

                // The export uses the temporary record that holds this single reading.
                CalibrationRecordHelper.ExportRecord(tempRecord);
            }
            catch
            {
            }
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex is 1-based, so UUTIndex 1 reads record 0.
            var record = CalibrationRecords[UUTIndex - 1];
            if (record == null) return;
            // The label visibility is re-read from the global setting on every refresh.
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            var testdata = record.TestData as JJG229_2010_TestData;
            if (testdata == null) return;

            //先获取设定点中最大的和最小的温度点
            var minSetPoint = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            var maxSetPoint = testdata.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            // Empty SetPointDatas gives null from both sorts, so the chart is left unchanged.
            if (minSetPoint == null || maxSetPoint == null) return;

            var uut = record.UUTInfo as RTDInfo;

            //根据温度设定选择温度校准机的XRange
            SetTemperatureHorizontalByRange(minSetPoint.TemperatureSetPoint.Value, maxSetPoint.TemperatureSetPoint.Value);

            //根据RTD的精度选择温度校准机的YRange
            SetTemperatureVerticalRangeByAccuracy(uut, testdata);

            // The error-chart parameters for the record are set last, after both axis ranges.
            GetTemperatureErrorChartParameter(record);
        }

        /// <summary>
        /// The set point with the largest absolute upper tolerance sets the range. For example,
        /// uppers of 0.3 and -0.5 give 0.5, so the axis spans -1.1 to 1.1. At least one set point
        /// is required, or dataPoint is null.
        /// </summary>
        public void SetTemperatureVerticalRangeByAccuracy(JJG229_2010_TestData testdata)
        {
            var dataPoint = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
            var minErrorAccuracy = Math.Abs(dataPoint.ToleranceOfMaxReadingError.Upper);
            var range = new Range<double>(-minErrorAccuracy, minErrorAccuracy);
            // The 2.2 factor leaves room around the tolerance band, and the current, minimum and
            // maximum vertical ranges are set to the same value.
            VerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            MinVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            MaxVerticalRange = new Range<double>(range.Min * 2.2, range.Max * 2.2);
            // The vertical axis is switched to value mode to match the numeric range set above.
            ChartVerticalAxisType = VerticalAxisType.Value;
        }
    }
}
