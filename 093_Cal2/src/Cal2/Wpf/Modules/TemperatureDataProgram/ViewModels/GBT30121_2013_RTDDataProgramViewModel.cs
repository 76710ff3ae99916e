/*
 * Drives the data-entry screen for resistance temperature detector calibration records whose test
 * data is GBT30121_2013_TeatData, on top of the shared temperature data-program base.
 * InitializeSetPointDatas builds one as-found and one as-left set-point view model over all
 * records. SynchronousTestData and InitializeTestDataByTestDataStatus push those view models'
 * set-point summaries back into each record's as-found and as-left data. Calculate checks the
 * results and, when units need an upper-limit point retest, leads through a dialog and the task
 * editor to extend the calibration task. Chart helpers size the error chart from the set points
 * and the tolerances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureDataProgram.Views.JJG229_2010;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.DataAccess.DataClass;
using Cal2.Metro;
using System.Windows.Controls;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using System.Windows;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Modules.TemperatureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared tells MEF to build a new instance for each import, so every screen gets its own
    /// records and chart state; the export key is the string the module system uses to look this
    /// view model up.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_GBT30121_2013_RTDDataProgramViewModel")]
    public class GBT30121_2013_RTDDataProgramViewModel : TemperatureDataProgramViewModelBase
    {
        /// <summary>
        /// Returns the view key set in the constructor.
        /// </summary>
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Tells the base class which concrete test-data type this screen reads and creates.
        /// </summary>
        public override Type TestDataReflectionType
        {
            get { return typeof(GBT30121_2013_TeatData); }
        }

        private string _View = string.Empty;

        /// <summary>
        /// Sets the view key and copies the global switch that decides whether exporting the
        /// calculation process is offered.
        /// </summary>
        public GBT30121_2013_RTDDataProgramViewModel()
        {
            _View = "Cal2UI_PressureDataProgram_GB30121_2013_RTDDataProgramView";
            IsSupportExportCalculationProcess = GlobalParam.Instance.IsSupportExportCalculationProcess;
        }

        #region 功能方法

        /// <summary>
        /// The base call loads the record first; the title is then set to the new-record caption.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEW_RTD");
        }

        /// <summary>
        /// Same as the new-record path, but with the edit caption once the base has taken the
        /// record list.
        /// </summary>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            base.CreateByCalibrationRecord(records);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDIT_RTD");
        }

        /// <summary>
        /// 初始化实测数据.
        /// </summary>
        protected override void InitializeSetPointDatas()
        {
            #region AsFoundData & AsLeftData

            #region AsFoundData

            // With no records the existing view models are left as they are.
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            var asFoundData = new TemperatureTestDataViewModel();
            // The selector gives the indicator test item of each record's as-found data, or null
            // when that data is missing or of another type, so such records add no set points.
            asFoundData.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
              t => (t.AsFoundData as GBT30121_2013_TeatData) == null ? null : (t.AsFoundData as GBT30121_2013_TeatData).TestItemOfIndicator);
            AsFoundTestDataViewModel = asFoundData;

            #endregion

            #region AsLeftData

            // Built the same way as the as-found model, but from each record's as-left data.
            var asLeftData = new TemperatureTestDataViewModel();
            asLeftData.Initialize<TemperatureDUTSetPointDataFinalResultBase>(CalibrationRecords,
              t => (t.AsLeftData as GBT30121_2013_TeatData) == null ? null : (t.AsLeftData as GBT30121_2013_TeatData).TestItemOfIndicator);
            AsLeftTestDataViewModel = asLeftData;

            #endregion

            #endregion
        }

        protected override void SynchronousTestData()
        {
            // Shared items are copied whenever there is at least one record.
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            // Runs after the guard, so the base step is skipped entirely when there is no current
            // record or no records.
            base.SynchronousTestData();

            foreach (var record in CalibrationRecords)
            {
                // Only records whose main TestData has this test-data type are synchronised; for
                // all others both as-found and as-left data are left untouched.
                var testData = record.TestData as GBT30121_2013_TeatData;

                if (testData != null)
                {
                    //实测数据
                    if (record.AsFoundData as GBT30121_2013_TeatData != null)
                    {
                        GBT30121_2013_TeatData asFoundData = record.AsFoundData as GBT30121_2013_TeatData;

                        // The set-point summaries of the shared as-found view model are what gets
                        // imported, so every record receives the same common set-point data.
                        var setpointdatasources = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpointdatasources != null)
                        {
                            ObservableCollection<SetPointDataBase> setPointData = new ObservableCollection<SetPointDataBase>(setpointdatasources);
                            asFoundData.TestItemOfIndicator.ImportCommonData(setPointData);
                        }

                        // The as-found data is given the main TestData's appearance, insulation,
                        // high-temperature insulation and stability items, so those results are
                        // shared rather than entered again per data set.
                        asFoundData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        asFoundData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;
                        asFoundData.TestItemOfInsulationResistance_High = testData.TestItemOfInsulationResistance_High;
                        asFoundData.TestItemOfStability = testData.TestItemOfStability;

                        // The UUT info is re-pointed at the record's own, so edits made to the
                        // unit reach the as-found data.
                        record.AsFoundData.UUTInfo = record.UUTInfo;
                    }

                    //校准数据
                    if (record.AsLeftData as GBT30121_2013_TeatData != null)
                    {
                        GBT30121_2013_TeatData asLeftData = record.AsLeftData as GBT30121_2013_TeatData;

                        // Mirrors the as-found branch, taking set-point summaries from the as-left
                        // view model instead.
                        var setpointdatasources = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpointdatasources != null)
                        {
                            ObservableCollection<SetPointDataBase> setPointData = new ObservableCollection<SetPointDataBase>(setpointdatasources);
                            asLeftData.TestItemOfIndicator.ImportCommonData(setPointData);
                        }

                        asLeftData.TestItemOfAppearanceCheck = testData.TestItemOfAppearanceCheck;
                        asLeftData.TestItemOfInsulationResistance = testData.TestItemOfInsulationResistance;
                        asLeftData.TestItemOfInsulationResistance_High = testData.TestItemOfInsulationResistance_High;
                        asLeftData.TestItemOfStability = testData.TestItemOfStability;

                        record.AsLeftData.UUTInfo = record.UUTInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Entry i of the status list applies to record i, so the list must not be longer than
        /// CalibrationRecords; a null list changes nothing.
        /// </summary>
        protected override void InitializeTestDataByTestDataStatus(ObservableCollection<TestDataStatus> testDataStatus)
        {
            #region 实测与校准数据初始化

            if (testDataStatus == null) return;

            for (int i = 0; i < testDataStatus.Count; i++)
            {

                // Null records are skipped, leaving their status entry unused.
                if (CalibrationRecords[i] == null)
                    continue;

                //实测数据 SetPointDatas
                if (testDataStatus[i].IsAsFoundTestData)
                {
                    // Existing as-found data is kept as is; only a missing one is created, so data
                    // already entered survives a status change.
                    if (CalibrationRecords[i].AsFoundData == null)
                    {
                        // The new data comes from GetNewTestData and is then cast to this screen's
                        // test-data type to reach its indicator item, so that method is expected
                        // to return that type.
                        CalibrationRecords[i].AsFoundData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                        var setpointdatasources = AsFoundTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpointdatasources != null)
                        {
                            ObservableCollection<SetPointDataBase> setPointData = new ObservableCollection<SetPointDataBase>(setpointdatasources);
                            ((CalibrationRecords[i].AsFoundData as GBT30121_2013_TeatData).TestItemOfIndicator).ImportCommonData(setPointData);
                        }
                    }
                }
                else
                    CalibrationRecords[i].AsFoundData = null;

                //校准数据 SetPointDatas
                if (testDataStatus[i].IsAsLeftTestData)
                {
                    // Same rules as for as-found: keep existing as-left data, create and seed
                    // missing data, and clear it to null when the status flag is off.
                    if (CalibrationRecords[i].AsLeftData == null)
                    {
                        CalibrationRecords[i].AsLeftData = GetNewTestData(CalibrationRecords[i].UUTInfo);

                        var setpointdatasources = AsLeftTestDataViewModel.SetPointDatas.Select(t => t.SetPointSummaryInfo);
                        if (setpointdatasources != null)
                        {
                            ObservableCollection<SetPointDataBase> setPointData = new ObservableCollection<SetPointDataBase>(setpointdatasources);

                            ((CalibrationRecords[i].AsLeftData as GBT30121_2013_TeatData).TestItemOfIndicator).ImportCommonData(setPointData);

                        }
                    }
                }
                else
                    CalibrationRecords[i].AsLeftData = null;
            }
            #endregion
        }

        /// <summary>
        /// 保存有效性校验（包括UUT信息、只读状态和保存有效性的校验）.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // The base check runs first and may already append messages; its result is what gets
            // returned when the UUT check passes.
            bool result = true;

            result = base.ValidBaseInfo(ref errorMessage);

            //UUTInfo验证

            var uutinfo = CalRecord.UUTInfo as RTDInfo;

            // A UUT that is missing or is not an RTDInfo appends a line ending in CRLF and fails
            // the check, whatever the base returned.
            if (uutinfo == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }

            return result;
        }

        protected override void Calculate()
        {
            // The flag is on only for this one Calculate(false) call and is switched off at the
            // end, so other calculation paths skip the uncertainty step.
            IsNeedCalclulateUncertainty = true;

            Calculate(false);
            // Only when every record passes is the all-passed message shown; otherwise the code
            // looks for records that can be saved by an upper-limit point retest.
            if (CalibrationRecords.All(t => t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass))
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ALL_DUT_TEST_PASSED"));
            }
            else
            {
                //需要复测上限点的被测件.
                var unqualifiedcalrecs = CalibrationRecords.Where(t => t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass).ToList();
                if (unqualifiedcalrecs != null)
                {
                    // A record is a retest candidate when it has test data, its visual test items
                    // passed, and its indicator item reports that an upper-limit point error test
                    // item should be added.
                    var needRetestRecords = CalibrationRecords.Where(t => t != null && t.TestData != null && t.TestData.GetIsVisualTestItemPass() && (t.TestData as GBT30121_2013_TeatData).TestItemOfIndicator.IsNeedAddUpperLimitPointErrorTestItem()).ToList();

                    // Without candidates the message depends on whether any record is still in
                    // calibration: if so the data is reported incomplete, otherwise unqualified
                    // units are reported.
                    if (needRetestRecords.Count == 0)
                    {
                        if (CalibrationRecords.Any(t => t.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.InCalibration))
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETE_DATA"));
                        else
                            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED_DUT_EXIST"));
                    }
                    else
                    {
                        // Candidates lead to the retest dialog instead of any message.
                        RetestUpperLimitPoint(needRetestRecords);
                    }
                }
            }
            IsNeedCalclulateUncertainty = false;
        }

        /// <summary>
        /// 需要复校上限点.
        /// </summary>
        /// <param name="needRetestRecords"></param>
        private void RetestUpperLimitPoint(List<CalibrationRecord> needRetestRecords)
        {
            // Fallback upper-limit point, used only when no candidate has a non-empty
            // measuring-range upper limit.
            double upperlimitpoint = 300.0 ;

            //获取需要复测上限点的被测件的上限点( 通过计算温度的UUT被测件的上限点中最小的作上限点，凡能测上限点的产品直接用该上限点进行测试，不能测上限点的技术符合要求不合格的产品需修改技术要求）.
            List<UUTBaseInfo> unqualifieduuts = needRetestRecords.Select(t => t.UUTInfo).ToList();
            // Candidates are treated as RTDInfo; those without a range or with an empty upper
            // limit are ignored when choosing the point.
            var uuts = unqualifieduuts.Where(t => ((t as RTDInfo).MeasureRange != null) && ((t as RTDInfo).MeasureRange.Upper != null && !(t as RTDInfo).MeasureRange.Upper.IsEmpty()));
            // The smallest upper limit is taken so that every candidate can reach the point, e.g.
            // limits of 420 and 500 give 420.
            if (uuts != null && uuts.Count() > 0)
                upperlimitpoint = uuts.Select(t => (t as RTDInfo).MeasureRange.Upper.Value).Min();

            // Units are labelled by their 1-based position in CalibrationRecords, e.g. the third
            // record becomes the UUT caption followed by 3; records not found in the list are left
            // out.
            List<string> needRetestUUTSs = new List<string>();
            foreach (var item in needRetestRecords)
            {
                var index = CalibrationRecords.IndexOf(item);
                if (index > -1)
                {
                    needRetestUUTSs.Add(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (index + 1));
                }
            }

            // Labels are joined with the ideographic comma for display in the dialog.
            var needRetestUUT = string.Join("、", needRetestUUTSs);

            // Records still in calibration are listed separately, so the dialog can also name
            // units whose data is not finished.
            var calingRecords = new List<string>();
            for (int i = 0; i < CalibrationRecords.Count; i++)
            {
                if (CalibrationRecords[i].CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.InCalibration)
                    calingRecords.Add(LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (i + 1));
            }

            var calingRecord = calingRecords.Count > 0 ? string.Join("、", calingRecords) : string.Empty;

            var dialog = new JJG229_2010_RTDNeedRetestUpperLimitPointView(upperlimitpoint, needRetestUUT, calingRecord, SetPointUnit);
            dialog.Topmost = true;
            // The user may change the point in the dialog; only an OK result goes on, using the
            // dialog's UpperLimitPoint rather than the computed one.
            bool? showView = dialog.ShowDialog();
            if (showView.HasValue && showView.Value)
            {
                //打开重新校准视图
                OpenTemperatureCalTaskView(needRetestRecords, unqualifieduuts, dialog.UpperLimitPoint);
            }
        }

        /// <summary>
        /// Does nothing without a TaskID; otherwise reloads the task, adds or reuses the
        /// upper-limit set point, lets the user edit the task, then saves and either starts
        /// calibration or reloads the set-point data.
        /// </summary>
        private void OpenTemperatureCalTaskView(List<CalibrationRecord> needRetestRecords, List<UUTBaseInfo> needRetestUUTs, double upperLimitPoint)
        {
            try
            {
                if (!string.IsNullOrEmpty(TaskID))
                {
                    var task = CalibrationTaskDataDAO.GetTaskByID(TaskID, false, true);
                    NewTemperatureCalTaskViewModel taskvm = new NewTemperatureCalTaskViewModel(task, true);
                    // Returns quietly when the task view model has no indicator item, test item or
                    // point list to work on.
                    if (taskvm == null || taskvm.TestItemOfIndicator == null || taskvm.TestItemOfIndicator.TestItem == null || taskvm.TestItemOfIndicator.TestItem.Points == null)
                        return;

                    // Set points are compared with a tolerance of 1e-7, so a point already in the
                    // task at the same temperature is reused instead of added twice.
                    var point = taskvm.TestItemOfIndicator.TestItem.Points.FirstOrDefault(t => Math.Abs(t.SetPoint - upperLimitPoint) < 0.0000001);
                    if (point != null)
                    {
                        //将不合格的UUT重新加入到设定点配置字典中
                        var uuts = taskvm.TestItemOfIndicator.TestItem.SetPointConfigDicts[point.InnerID];
                        // Only UUT IDs not already listed are added, so running the retest twice
                        // does not duplicate units on the point.
                        if (uuts != null)
                        {
                            foreach (var item in needRetestUUTs)
                            {
                                if (!uuts.Contains(item.UUTID))
                                    uuts.Add(item.UUTID);
                            }
                        }

                        taskvm.TestItemOfIndicator.SelectedCalPoint = point;
                    }
                    else
                    {
                        // With no matching point, a new one is built in the screen's set-point
                        // unit, given its test solution and reference profile, mapped to all
                        // retest UUT IDs, and the sequence numbers are renumbered.
                        point = new GeneralTemperatureTaskCalPointInfo(upperLimitPoint, SetPointUnit);
                        taskvm.TestItemOfIndicator.TestItem.Points.Add(point);
                        taskvm.InitializeSetPointTestSolutionAndReferenceProfile(point);

                        taskvm.TestItemOfIndicator.TestItem.SetPointConfigDicts.Add(point.InnerID, needRetestUUTs.Select(t => t.UUTID).ToList());
                        taskvm.RefreshCalPointsSequenceNumber(taskvm.TestItemOfIndicator);

                        // The new point was appended last, so the last point is the one selected.
                        taskvm.TestItemOfIndicator.SelectedCalPoint = taskvm.TestItemOfIndicator.TestItem.Points.LastOrDefault();
                    }

                    //除将降点设定点外其他设定点禁用
                    var otherPoints = taskvm.TestItemOfIndicator.TestItem.Points.Where(t => t.InnerID != point.InnerID);
                    // All is used only to visit every other point: the lambda disables it and its
                    // descending step and returns true so the walk never stops early.
                    if (otherPoints != null && otherPoints.Count() > 0)
                        otherPoints.All(t =>
                            {
                                t.IsEnabled = false;
                                t.IsDescEnabled = false;
                                return true;
                            });
                    // The task editor is shown modally; its result decides whether the retest
                    // items are created or only a save is done.
                    var showSuccess = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UINewTemperatureCalTaskView", taskvm, null);
                    if (showSuccess.HasValue && showSuccess.Value)
                    {
                        // The task's profile is applied to the test data first; each candidate
                        // record then gets an upper-limit point error test item keyed to the
                        // chosen point's InnerID.
                        RefreshTestDataPorfile(taskvm.Task.CalProfile);
                        //生成上限点误差测试项.
                        foreach (var rec in needRetestRecords)
                        {
                            (rec.TestData as GBT30121_2013_TeatData).TestItemOfIndicator.InitilizeTestItemOfUpperLimitPointError(point.InnerID);
                        }

                        //保存
                        Save(false);

                        //立即校准.
                        if (taskvm.SelectedStartCalibration)
                        {
                            // This screen is left before the task is read again, and calibration
                            // is started from that fresh copy.
                            Exit();
                            task = CalibrationTaskDataDAO.GetTaskByID(taskvm.Task.TaskID, true, true);
                            TemperatureCalTaskManager.Instance.StartTemperatureCalibration(task); //开始校准
                        }
                        else
                        {
                            //重新加载实测与校准数据
                            InitializeSetPointDatas();
                        }
                    }
                    else
                    {
                        // Even when the task editor is cancelled, the current data is still saved.
                        Save(false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in this flow goes to the shared exception handler, so a failing
                // task load does not close the screen.
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 导出误差计算过程.
        /// </summary>
        public override void ExportCalculationProcess(object SelectionDataInfo)
        {
            //保存
            if (!Save(false)) return;

            // Runs only after a successful save; the selection is expected to hold four integers:
            // UUT index, set-point index, round-trip index and a direction flag.
            try
            {
                ObservableCollection<int> selectdata = SelectionDataInfo as ObservableCollection<int>;
                if (selectdata == null)
                    return;

                int uut = selectdata[0];
                int setpoint = selectdata[1];
                int roundtrip = selectdata[2];
                int ascorasc = selectdata[3];

                // A separate record is built that shares the chosen unit's UUT info, calibration
                // info and configuration but holds fresh as-found data, marked for showing the
                // calculation only.
                CalibrationRecord reccrod = new CalibrationRecord();
                reccrod.AsFoundData = new GBT30121_2013_TeatData(CalibrationRecords[uut].UUTInfo, CalibrationRecords[uut].AsFoundData.Profile, CalibrationRecords[uut].CalibrationInfo.CalibrationItemConfig);
                reccrod.UUTInfo = CalibrationRecords[uut].UUTInfo;
                reccrod.CalibrationInfo = CalibrationRecords[uut].CalibrationInfo;
                reccrod.UUTConfiguration = CalibrationRecords[uut].UUTConfiguration;
                reccrod.JustToShowCalculationProcess = true;

                // With flag 1 and descending data present, the descending reading is placed in
                // slot 0's ascending position; in every other case the ascending reading is used,
                // so the export always holds one reading.
                if (ascorasc == 1 && (CalibrationRecords[uut].AsFoundData as GBT30121_2013_TeatData).TestItemOfIndicator.SetPointDatas[setpoint].RoundTripSetPointData[roundtrip].DescSetPointData != null)
                {
                    (reccrod.AsFoundData as GBT30121_2013_TeatData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[uut].AsFoundData as GBT30121_2013_TeatData).TestItemOfIndicator.SetPointDatas[setpoint].RoundTripSetPointData[roundtrip].DescSetPointData;
                }
                else
                {
                    (reccrod.AsFoundData as GBT30121_2013_TeatData).TestItemOfIndicator.SetPointDatas[0].RoundTripSetPointData[0].AscSetPointData = (CalibrationRecords[uut].AsFoundData as GBT30121_2013_TeatData).TestItemOfIndicator.SetPointDatas[setpoint].RoundTripSetPointData[roundtrip].AscSetPointData;
                }

                // Any exception during the export is swallowed, so a bad selection ends the export
                // without a message.
                CalibrationRecordHelper.ExportRecord(reccrod, null); //默认使用模板文件名称导出记录

            }
            catch
            {
            }
        }

        public override void RefreshErrorLineData()
        {
            // UUTIndex starts at 1. The higher and lower set points give the horizontal span of
            // the chart; with an empty set-point list the chart is not drawn.
            CalibrationRecord record = CalibrationRecords[UUTIndex - 1];
            // The chart is left unchanged when the chosen record is null or its test data is not
            // of this screen's type.
            if (record == null) return;
            IsShowErrorLineDataLable = GlobalParam.Instance.IsShowErrorLineDataLable;
            GBT30121_2013_TeatData testdata = record.TestData as GBT30121_2013_TeatData;
            if (testdata == null) return;
            // Sorting by set-point value in both directions picks the highest and lowest
            // temperatures, e.g. points 0, 100 and 300 give a span from 0 to 300.
            var setpoint_higher = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            var setpoint_lower = testdata.TestItemOfIndicator.SetPointDatas.OrderBy(t => t.TemperatureSetPoint.Value).FirstOrDefault();
            if (setpoint_higher == null || setpoint_lower == null) return;
            var uut = record.UUTInfo as RTDInfo;
            SetTemperatureHorizontalByRange(setpoint_higher.TemperatureSetPoint.Value, setpoint_lower.TemperatureSetPoint.Value);
            SetTemperatureVerticalRangeByAccuracy(uut, testdata);
            // The chart parameters are computed last, after both axes are set from the same
            // record.
            GetTemperatureErrorChartParameter(record);
        }

        #endregion

        #region UI属性与方法
        /// <summary>
        /// 根据允差设置误差视图的纵坐标范围,放大2.2倍
        /// </summary>
        /// <param name="testdata"></param>
        public void SetTemperatureVerticalRangeByAccuracy(GBT30121_2013_TeatData testdata)
        {
            // Needs at least one set point: the one whose upper tolerance of maximum reading error
            // has the largest magnitude sets the scale.
            var testitem = testdata.TestItemOfIndicator.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
            var verticalRange = Math.Abs(testitem.ToleranceOfMaxReadingError.Upper);
            Microsoft.Research.DynamicDataDisplay.Charts.Range<double> range = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(-verticalRange, verticalRange);

            // The symmetric range is widened 2.2 times, e.g. a largest tolerance of 0.5 gives -1.1
            // to 1.1, and the current, minimum and maximum ranges all get this same span so the
            // axis does not zoom past it.
            VerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(range.Min * 2.2, range.Max * 2.2);
            MinVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(range.Min * 2.2, range.Max * 2.2);
            MaxVerticalRange = new Microsoft.Research.DynamicDataDisplay.Charts.Range<double>(range.Min * 2.2, range.Max * 2.2);
            ChartVerticalAxisType = Cal2Chart.Helper.VerticalAxisType.Value;
        }
        #endregion
    }
}
