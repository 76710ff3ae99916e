/*
 * Reads data stored on a PCB calibrator and lists it for import, in one of three modes: test
 * results, instruments under test (DUTs) or reference temperature sensors. The constructor picks
 * the starting mode, wires the commands and creates the device driver. A refresh checks that the
 * device is present, reads its serial number and version, and shows a filter dialog. Once the
 * dialog is confirmed, a background thread builds a device search condition from the dialog's
 * choices, asks the device for a match count, then fetches that many headers. Each header becomes
 * a preselected row added on the UI thread, and the grouped view for that mode is rebuilt
 * afterwards. StatusFlag and CoursorFlag drive the status text, cursor and dimming while this
 * runs, and the query flags decide which list HasSelectedData and CanSelect inspect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Data;
using System.Windows.Input;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.PCB;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition;
using Selbera.Comm.Devices.ATC.Task.Types;
using Cal2.DomainModel.Common;
using Cal2.DataAccess;
using Cal2.MetrologyBase;
using System.Windows;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {
        //是否在保存记录的同时转存DUT信息
        private bool _SaveDUTWhileSaveRecord = false;

        /// <summary>
        /// 是否在保存记录的同时转存DUT信息
        /// </summary>
        public bool SaveDUTWhileSaveRecord
        {
            get { return _SaveDUTWhileSaveRecord; }
            // Overwritten with the filter dialog's SaveDUTWhileSaveRecord choice each time the
            // user confirms a refresh in GetCalibratorData.
            set { SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord); }
        }

        /// <summary>
        /// Stays null if the PCB constructor throws in this view model's constructor;
        /// GetCalibratorData then shows the "device not scanned" message instead of querying.
        /// </summary>
        private PCBBase _DeviceInstance;

        /// <summary>
        /// 设备实例
        /// </summary>
        public PCBBase DeviceInstance
        {
            get { return _DeviceInstance; }
            set { SetPropertyValue(ref _DeviceInstance, value, () => DeviceInstance); }
        }

        CalibrationLabInfo labInfo;

        /// <summary>
        /// A new dialog view model is created on every refresh; the background reading thread reads
        /// this field, not a copy, to decide which kind of data to fetch.
        /// </summary>
        private TaskKindSelectViewModel queryConditionVM;
        /// <summary>
        /// 查询Model（由弹开选择模块生成）
        /// </summary>
        public TaskKindSelectViewModel QueryConditionVM
        {
            get { return queryConditionVM; }
            private set
            {
                if (SetPropertyValue(ref queryConditionVM, value, () => QueryConditionVM))
                {
                }
            }
        }

        /// <summary>
        /// Filled in by MEF composition; ModuleManager.ShowView uses it to open the filter dialog,
        /// so it must be composed before a refresh runs.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// True until the user confirms a query; GetCalibratorData sets it to false just before
        /// reading starts.
        /// </summary>
        private bool _IsShowInitUI = true;
        /// <summary>
        /// 是否显示初始界面
        /// </summary>
        public bool IsShowInitUI
        {
            get { return _IsShowInitUI; }
            set { SetPropertyValue(ref _IsShowInitUI, value, () => IsShowInitUI); }
        }

        /// <summary>
        /// Only the first active mode in the order test result, DUT, reference sensor is checked,
        /// and its list must be non-null. For example, with QueryDUT true and three DUTs of which
        /// one is selected, the result is true. Delete, Import and ImportAndDelete use this as
        /// their CanExecute.
        /// </summary>
        public bool HasSelectedData
        {
            get
            {
                if (QueryTestResult && TestResults != null)
                {
                    return TestResults.Count(t => t.IsSelected) > 0;
                }
                else if (QueryDUT && DutList != null)
                {
                    return DutList.Count(t => t.IsSelected) > 0;
                }
                else if (QueryReferenseSensor && RefTempSensorList != null)
                {
                    return RefTempSensorList.Count(t => t.IsSelected) > 0;
                }
                return false;

            }
        }

        /// <summary>
        /// Uses the same mode order as HasSelectedData, but only asks whether the active list has
        /// any rows, selected or not. SelectAll, InverseAll and DeleteAll use this as their
        /// CanExecute.
        /// </summary>
        public bool CanSelect
        {
            get
            {
                if (QueryTestResult && TestResults != null)
                {
                    return TestResults.Count > 0;
                }
                else if (QueryDUT && DutList != null)
                {
                    return DutList.Count > 0;
                }
                else if (QueryReferenseSensor && RefTempSensorList != null)
                {
                    return RefTempSensorList.Count > 0;
                }
                return false;
            }
        }

        public IDelegateCommand AutoScanCommand { get; private set; }
        public IDelegateCommand ImportCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand SelectAllCommand { get; private set; }
        public IDelegateCommand InverseAllCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DeleteAllCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand ImportAndDeleteCommand { get; private set; }
        /// <summary>
        /// Cleared while GetCalibratorData checks the device and shows the dialog, and set again in
        /// its finally block. That is as soon as the reading thread starts, not when reading ends.
        /// </summary>
        private bool _EnableToolbar = true;
        public bool EnableToolbar
        {
            get { return _EnableToolbar; }
            set { SetPropertyValue(ref _EnableToolbar, value, () => EnableToolbar); }
        }

        //导入失败的数据信息
        List<string> importFailInfos = new List<string>();

        //成功导入数的数量
        int importSuccessedCount = 0;

        //0.正在读取数据 1.读取完毕 2.正在导入数据 3.导入成功 4.导入失败
        private int _StatusFlag = 0;

        /// <summary>
        /// Maps the status code to localized text in ReadingStatus. Codes 0 to 4 each have their
        /// own text, and any other value falls back to the same "read over" text as 1.
        /// </summary>
        public int StatusFlag
        {
            get { return _StatusFlag; }
            set
            {
                SetPropertyValue(ref _StatusFlag, value, "StatusFlag");
                switch (value)
                {
                    case 0:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
                        break;
                    case 1:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                    case 2:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                        break;
                    case 3:
                        ReadingStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IMPORTSUCCESSFUL");
                        break;
                    case 4:
                        ReadingStatus = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        break;
                    default:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                }
            }
        }

        //状态信息
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");

        public string ReadingStatus
        {
            get { return _ReadingStatus; }
            set { SetPropertyValue(ref _ReadingStatus, value, "ReadingStatus"); }
        }

        private bool _CoursorFlag = false;

        /// <summary>
        /// True switches to the wait cursor and dims the reading area to 0.7 opacity; false
        /// restores the arrow cursor and full opacity. It is set true when a read starts and false
        /// in the reading thread's finally block.
        /// </summary>
        public bool CoursorFlag
        {
            get { return _CoursorFlag; }
            set
            {
                SetPropertyValue(ref _CoursorFlag, value, "CoursorFlag");
                if (value)
                {
                    CursorStatus = Cursors.Wait;
                    ReadingTaskOpacity = 0.7;
                }
                else
                {
                    CursorStatus = Cursors.Arrow;
                    ReadingTaskOpacity = 1;
                }
            }
        }

        private double _ReadingTaskOpacity = 1;

        public double ReadingTaskOpacity
        {
            get { return _ReadingTaskOpacity; }
            set { SetPropertyValue(ref _ReadingTaskOpacity, value, "ReadingTaskOpacity"); }
        }

        private Cursor _CursorStatus = Cursors.Arrow;

        public Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set { SetPropertyValue(ref _CursorStatus, value, "CursorStatus"); }
        }

        private bool _IsBarVisibleFlag = false;

        /// <summary>
        /// Bindable progress-bar state: visibility, maximum and current value.
        /// </summary>
        public bool IsBarVisibleFlag
        {
            get { return _IsBarVisibleFlag; }
            set { SetPropertyValue(ref _IsBarVisibleFlag, value, "IsBarVisibleFlag"); }
        }

        private int _BarMaxValue = 0;

        public int BarMaxValue
        {
            get { return _BarMaxValue; }
            set { SetPropertyValue(ref _BarMaxValue, value, "BarMaxValue"); }
        }

        private int _BarCurrentValue = 0;

        public int BarCurrentValue
        {
            get { return _BarCurrentValue; }
            set { SetPropertyValue(ref _BarCurrentValue, value, "BarCurrentValue"); }
        }

        #region 导入信息显示
        private string _ImportShowInfo = string.Empty;

        public string ImportShowInfo
        {
            get { return _ImportShowInfo; }
            set { SetPropertyValue(ref _ImportShowInfo, value, "ImportShowInfo"); }
        }

        private string _ImportShowDetail = string.Empty;

        public string ImportShowDetail
        {
            get { return _ImportShowDetail; }
            set { SetPropertyValue(ref _ImportShowDetail, value, "ImportShowDetail"); }
        }
        #endregion


        #region 校验结果
        private bool _QueryTestResult;
        /// <summary>
        /// 是否查询校验结果
        /// </summary>
        public bool QueryTestResult
        {
            get { return _QueryTestResult; }
            set { SetPropertyValue(ref _QueryTestResult, value, () => QueryTestResult); }
        }

        /// <summary>
        /// Replaced by a new empty collection at the start of each result read, so bindings must
        /// follow the property change rather than keep the old instance.
        /// </summary>
        private ObservableCollection<PCBTestResult> _TestResults = new ObservableCollection<PCBTestResult>();
        /// <summary>
        /// 已选择的计划数据
        /// </summary>
        public ObservableCollection<PCBTestResult> TestResults
        {
            get { return _TestResults; }
            set
            { SetPropertyValue(ref _TestResults, value, () => TestResults); }
        }

        /// <summary>
        /// Rebuilt over TestResults by RefreshTestResults after all rows are added, so it groups
        /// the finished list.
        /// </summary>
        private ListCollectionView _GroupedTestResultList;
        /// <summary>
        /// 以类别分组的可选择的计划数据
        /// </summary>
        public ListCollectionView GroupedTestResultList
        {
            get { return _GroupedTestResultList; }
            set { SetPropertyValue(ref _GroupedTestResultList, value, () => GroupedTestResultList); }
        }
        #endregion

        #region 被校器具
        private bool _QueryDUT;
        /// <summary>
        /// 是否查询DUT
        /// </summary>
        public bool QueryDUT
        {
            get { return _QueryDUT; }
            set { SetPropertyValue(ref _QueryDUT, value, () => QueryDUT); }
        }

        /// <summary>
        /// Replaced by a new empty collection at the start of each DUT read, in the same way as
        /// TestResults.
        /// </summary>
        private ObservableCollection<PCBDUTData> _DutList = new ObservableCollection<PCBDUTData>();

        /// <summary>
        /// 已选择的器具数据
        /// </summary>
        public ObservableCollection<PCBDUTData> DutList
        {
            get { return _DutList; }
            set { SetPropertyValue(ref _DutList, value, () => DutList); }
        }

        /// <summary>
        /// Rebuilt over DutList by RefreshDutData once a DUT read has added all its rows.
        /// </summary>
        private ListCollectionView _GroupedDUTList;
        /// <summary>
        /// 以类别分组的器具
        /// </summary>
        public ListCollectionView GroupedDUTList
        {
            get { return _GroupedDUTList; }
            set { SetPropertyValue(ref _GroupedDUTList, value, () => GroupedDUTList); }
        }

        #endregion

        #region 参考温度传感器
        private bool _QueryReferenseSensor;
        /// <summary>
        /// 是否查询参考温度传感器
        /// </summary>
        public bool QueryReferenseSensor
        {
            get { return _QueryReferenseSensor; }
            set { SetPropertyValue(ref _QueryReferenseSensor, value, () => QueryReferenseSensor); }
        }

        /// <summary>
        /// Follows the same pattern as DutList and TestResults for the reference temperature sensor
        /// mode.
        /// </summary>
        private ObservableCollection<PCBRefTempSensor> _RefTempSensorList = new ObservableCollection<PCBRefTempSensor>();

        /// <summary>
        /// 已选择的参考温度传感器数据
        /// </summary>
        public ObservableCollection<PCBRefTempSensor> RefTempSensorList
        {
            get { return _RefTempSensorList; }
            set { SetPropertyValue(ref _RefTempSensorList, value, () => RefTempSensorList); }
        }

        private ListCollectionView _GroupedRefTempSensorList;
        /// <summary>
        /// 以类别分组的可选择的参考温度传感器
        /// </summary>
        public ListCollectionView GroupedRefTempSensorList
        {
            get { return _GroupedRefTempSensorList; }
            set { SetPropertyValue(ref _GroupedRefTempSensorList, value, () => GroupedRefTempSensorList); }
        }
        #endregion

        #region 已存在的数据
        private ObservableCollection<string> _AlreadyExistingDataInfos = new ObservableCollection<string>();

        public ObservableCollection<string> AlreadyExistingDataInfos
        {
            get { return _AlreadyExistingDataInfos; }
            set { SetPropertyValue(ref _AlreadyExistingDataInfos, value, () => AlreadyExistingDataInfos); }
        }

        private ObservableCollection<object> _AlreadyExistingResults = new ObservableCollection<object>();

        public ObservableCollection<object> AlreadyExistingResults
        {
            get { return _AlreadyExistingResults; }
            set { SetPropertyValue(ref _AlreadyExistingResults, value, () => AlreadyExistingResults); }
        }
        #endregion

        /// <summary>
        /// Maps fixed 32-character hexadecimal keys to reference type names (StandardTCS,
        /// StandardTCB, SPRT, CVD); lookups are case-sensitive on the key string.
        /// </summary>
        public readonly Dictionary<string, string> REFERENCE_TYPE_DICTIONARY = new Dictionary<string, string>()
        {
            {"0F15ADB1334C4F56A00144ADF5F5079A", "StandardTCS"},
            {"8647FFF6537145499AEDA8238BDF37F5", "StandardTCB"},
            {"00475EDF9FB3470C8DC814A30593924B", "SPRT"},
            {"89852FE28CE446F4AF03A4EFFDBD6D82", "CVD"}
        };

        /// <summary>
        /// 查询校验结果Result、DUT、参考温度传感器
        /// </summary>
        public PCBTaskImportViewModel(CommSettings comSetting, PCBQueryType queryType)
        {
            // Each flag is true only for its matching queryType, so at most one mode starts
            // active. A value matching none of the three leaves all flags false, and CanSelect and
            // HasSelectedData then return false.
            QueryTestResult = queryType == PCBQueryType.Record;
            QueryDUT = queryType == PCBQueryType.DUT;
            QueryReferenseSensor = queryType == PCBQueryType.Reference;

            // Refresh has no CanExecute predicate, so it stays enabled. It is the only path that
            // reads data from the device.
            RefreshCommand = new DelegateCommand(GetCalibratorData);

            // Each predicate is a lambda evaluated on demand, so it reflects the current mode
            // flags and list contents rather than their state at construction.
            SelectAllCommand = new DelegateCommand(SelectAll, () => { return CanSelect; });
            InverseAllCommand = new DelegateCommand(InverseAll, () => { return CanSelect; });
            DeleteCommand = new DelegateCommand(DeleteData, () => { return HasSelectedData; });
            DeleteAllCommand = new DelegateCommand(ClearData, () => { return CanSelect; });
            ImportCommand = new DelegateCommand(Import, () => { return HasSelectedData; });
            ImportAndDeleteCommand = new DelegateCommand(ImportAndDelete, () => { return HasSelectedData; });

            IsShowInitUI = true;

            try
            {
                // Builds the PCB driver from the supplied comm settings and gives it a command
                // policy made from fixed values plus the device's own command postfixes. Close is
                // then called straight away; GetCalibratorData talks to the device later and
                // closes it again when reading ends.
                DeviceInstance = new Selbera.Comm.Devices.PCB.PCB(comSetting);
                DeviceInstance.Policy = new Selbera.Comm.Commander.iPolicy(2000, 300, 1, DeviceInstance.CmdPostfixs);
                DeviceInstance.Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs the whole refresh. It checks the device, reads SN and Version, shows the filter
        /// dialog, copies the confirmed choices into this view model, and starts the reading
        /// thread. Messages are shown only for a null device or a device that was not detected.
        /// </summary>
        private void GetCalibratorData()
        {
            if (DeviceInstance != null)
            {
                // Stays false if IsExist throws, so the connection message below is shown after
                // the exception is logged.
                bool isExits=false;
                EnableToolbar = false;
                try
                {
                    isExits = DeviceInstance.IsExist();
                    if (isExits)
                    {
                        // The device calls block on .Result. If IsVersionTooLow reports the
                        // version as too low, nothing further happens here apart from the toolbar
                        // being re-enabled.
                        SN = DeviceInstance.GetSerialNumber().Result;
                        Version = DeviceInstance.GetVersion().Result;
                        if (!IsVersionTooLow(Version))
                        {
                            // The dialog starts from the current mode flags, so it opens on the
                            // mode chosen when this view model was built or on the previous
                            // refresh.
                            QueryConditionVM = new TaskKindSelectViewModel(QueryTestResult, QueryDUT, QueryReferenseSensor);
                            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.PCBTaskImportAssistant.TaskKindSelectView", queryConditionVM, null);
                            // Only an explicit true result goes on to read data; a cancelled or
                            // null dialog result leaves the lists and UI state untouched.
                            if (result.HasValue && result.Value == true)
                            {
                                //是否导入数据的同时转存DUT信息到Cal2数据库中
                                this.SaveDUTWhileSaveRecord = queryConditionVM.SaveDUTWhileSaveRecord;

                                // The status and cursor change before the thread starts, so the
                                // wait state shows even if the thread finishes quickly.
                                StatusFlag = 0;
                                IsShowInitUI = false;
                                CoursorFlag = true;

                                // Copying the dialog's flags back makes HasSelectedData, CanSelect
                                // and the command predicates follow the mode that was chosen.
                                QueryTestResult = QueryConditionVM.QueryTestResult;
                                QueryDUT = QueryConditionVM.QueryDUT;
                                QueryReferenseSensor = QueryConditionVM.QueryReferenceSensor;

                                // The if/else chain reads only one kind of data, in the order
                                // results, DUTs, sensors, even if the dialog had several flags
                                // set.
                                Thread thread = new Thread(() =>
                                {
                                    try
                                    {
                                        if (queryConditionVM.QueryTestResult)
                                        {
                                            GetCalibratorResultData(queryConditionVM);
                                        }
                                        else if (queryConditionVM.QueryDUT)
                                        {
                                            GetDUTData(queryConditionVM);
                                        }
                                        else if (queryConditionVM.QueryReferenceSensor)
                                        {
                                            GetTemperatureSensor(queryConditionVM);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Exceptions on the reading thread are logged and not
                                        // rethrown, so a failed read ends with whatever rows were
                                        // added before the failure.
                                        Cal2Logger.Instance.Exception(ex);
                                    }
                                    finally
                                    {
                                        // Runs after success or failure. The status becomes "read
                                        // over", the normal cursor returns, and the device is
                                        // closed, with any close error ignored.
                                        StatusFlag = 1;
                                        CoursorFlag = false;

                                        try
                                        {
                                            DeviceInstance.Close();
                                        }
                                        catch
                                        {

                                        }
                                    }
                                });

                                // Gives the worker thread the application's language settings, so
                                // localized strings produced on it match the UI.
                                LanguageHelper.Instance.SetNonUIThreadCulture(thread);

                                // A background thread does not keep the process alive if the
                                // window closes while a read is in progress.
                                thread.IsBackground = true;
                                thread.Start();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    EnableToolbar = true;
                }

                if (!isExits)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                }
            }
            else
            {
                // Reached only when the driver could not be created in the constructor; the
                // message combines the "not scanned" text with the connection hint.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON")));
            }
        }

        /// <summary>
        /// Fetches result headers from the device that match the dialog's filters and adds them to
        /// TestResults. The lists are reset on the UI thread first, so a query with no matches
        /// leaves both lists empty.
        /// </summary>
        private void GetCalibratorResultData(TaskKindSelectViewModel searchVM)
        {
            DispatcherInvoke(() =>
            {
                this.TestResults = new ObservableCollection<PCBTestResult>();
                this.GroupedTestResultList = new ListCollectionView(this.TestResults);
            });

            #region 构造查询条件

            DIResultSearchCandition candition = new DIResultSearchCandition();

            #region 筛选方式
            // A blank or whitespace-only filter becomes an empty string rather than null. The same
            // rule applies to the serial number and task name below.
            if (string.IsNullOrWhiteSpace(searchVM.DeviceName))
                candition.DeviceName = "";
            else
                candition.DeviceName = searchVM.DeviceName;

            if (string.IsNullOrWhiteSpace(searchVM.DeviceNo))
                candition.DeviceSN = "";
            else
                candition.DeviceSN = searchVM.DeviceNo;

            if (string.IsNullOrWhiteSpace(searchVM.TaskName))
                candition.TestName = "";
            else
                candition.TestName = searchVM.TaskName;
            #endregion

            #region 数据类型
            // Null means no result-type filter. A type is set only when exactly one of as-found or
            // as-left is chosen. For example, both chosen leaves null, only AsLeft gives
            // TResultType.AsLeft, and neither chosen also leaves null.
            candition.ResultType = null;

            if (searchVM.IsEnableDataType)
            {
                if (searchVM.QueryAsFoundData && searchVM.QueryAsLeftData)//全选
                {
                    //不设值，即查询全部
                }
                else if (searchVM.QueryAsFoundData)
                {
                    candition.ResultType = TResultType.AsFound;
                }
                else if (searchVM.QueryAsLeftData)
                {
                    candition.ResultType = TResultType.AsLeft;
                }
            }
            #endregion

            #region 更新时间
            // The execution time range is sent only when the time filter is enabled. IsPassed is
            // set to true only when IsExecuted is also chosen; otherwise it keeps its default.
            if (searchVM.IsEnableUpdateTime)
            {
                candition.ExecutedStartTime = searchVM.UpdateStartTimes;
                candition.ExecutedEndTime = searchVM.UpdateEndTimes;
                if (searchVM.IsExecuted)
                    candition.IsPassed = true;
            }
            #endregion

            #region 最近数量
            if (searchVM.IsEnableLatestCount)
                candition.LatestCount = searchVM.LatestCounts;
            #endregion

            #region 设备类别
            // Only type nodes whose nullable IsChecked is exactly true and whose DataContext is a
            // UUTType count. Unchecked and indeterminate nodes are skipped, and each match is
            // converted with GetT01InstrumentCategory and cast to int.
            candition.DeviceCategory = new List<int>();
            foreach (UUTClassificationsTreeviewNode uutClassNode in searchVM.UUTTypeNodeList)
            {
                foreach (UUTTypeTreeviewNode uutTypeNode in uutClassNode.Nodes)
                {
                    if (uutTypeNode.IsChecked != null && uutTypeNode.IsChecked == true &&
                        uutTypeNode.DataContext is UUTType)
                    {
                        candition.DeviceCategory.Add((int)(GetT01InstrumentCategory(uutTypeNode.DataContext as UUTType)));
                    }
                }
            }
            #endregion

            #endregion

            // The count is read first so that all matches can be requested in one call, from
            // offset 0 with length c.Result. A failed or zero count leaves the lists empty.
            iResponse<int> c = DeviceInstance.GetResultCount(candition);

            if (c.IsCorrect)
            {
                if (c.Result > 0)
                {
                    iResponse<List<DIResult>> response = DeviceInstance.GetResultHeaders(candition, 0, c.Result);

                    foreach (var item in response.Result)
                    {
                        // Every row starts selected, so Import can be used straight after a read.
                        // Any result type other than AsFound maps to TestDataType.AsLeft.
                        PCBTestResult acalResult = new PCBTestResult();
                        acalResult.IsSelected = true;
                        acalResult.Category = item.Category;
                        acalResult.DeviceType = GetACalUUTType(item.Category);
                        acalResult.TaskName = item.TaskName;
                        acalResult.CalDate = item.ExecuteDateTime;
                        acalResult.DeviceName = item.DUTName;
                        acalResult.DeviceID = item.DUTId.ToString();
                        acalResult.DeviceNo = item.DUTSN;
                        acalResult.DataType = item.ResultType == TResultType.AsFound ? TestDataType.AsFound : TestDataType.AsLeft;
                        acalResult.Pass = item.IsPassed;
                        acalResult.ResultID = item.Id.ToString();

                        // Rows are added on the UI thread one at a time. acalResult is declared
                        // inside the loop, so each queued Add captures its own row.
                        DispatcherInvoke(() =>
                        {
                            TestResults.Add(acalResult);
                        });
                    }
                    // The grouped view is rebuilt once, after the loop, instead of once per row.
                    RefreshTestResults();
                }
            }
        }

        /// <summary>
        /// Replaces the grouped view with a new one over the current TestResults and passes it to
        /// the base RefreshData with the DeviceType.Name and DeviceType.UUTTypeID property paths.
        /// It runs on the UI thread, so it can be called from the reading thread.
        /// </summary>
        private void RefreshTestResults()
        {
            DispatcherInvoke(() =>
            {
                this.GroupedTestResultList = new ListCollectionView(this.TestResults);
                RefreshData(this.GroupedTestResultList, "DeviceType.Name", "DeviceType.UUTTypeID", null);
            });
        }

        /// <summary>
        /// Follows the same steps as GetCalibratorResultData, but for instrument headers. The
        /// condition uses name, serial number, update time, latest count and categories, with no
        /// result-type or pass filter.
        /// </summary>
        private void GetDUTData(TaskKindSelectViewModel searchVM)
        {
            DispatcherInvoke(() =>
            {
                this.DutList = new ObservableCollection<PCBDUTData>();
                GroupedDUTList = new ListCollectionView(this.DutList);
            });

            #region 构造查询条件

            #region 筛选方式
            DIInstrumentSearchCandition candition = new DIInstrumentSearchCandition();

            if (string.IsNullOrWhiteSpace(searchVM.DeviceName))
                candition.Name = "";
            else
                candition.Name = searchVM.DeviceName;

            if (string.IsNullOrWhiteSpace(searchVM.DeviceNo))
                candition.Sn = "";
            else
                candition.Sn = searchVM.DeviceNo;
            #endregion

            #region 更新时间
            // The update time range is sent only when the time filter is enabled; otherwise both
            // bounds keep their defaults.
            if (searchVM.IsEnableUpdateTime)
            {
                candition.UpdateStartTime = searchVM.UpdateStartTimes;
                candition.UpdateEndTime = searchVM.UpdateEndTimes;
            }
            #endregion

            #region 最近数量
            if (searchVM.IsEnableLatestCount)
                candition.LatestCount = searchVM.LatestCounts;
            #endregion

            #region 设备类别
            candition.Categorys = new List<int>();
            foreach (UUTClassificationsTreeviewNode uutClassNode in searchVM.UUTTypeNodeList)
            {
                foreach (UUTTypeTreeviewNode uutTypeNode in uutClassNode.Nodes)
                {
                    // Uses the same checked-node rule as the result query: only nodes with
                    // IsChecked exactly true and a UUTType DataContext add a category.
                    if (uutTypeNode.IsChecked != null && uutTypeNode.IsChecked == true && uutTypeNode.DataContext is UUTType)
                    {
                        candition.Categorys.Add((int)(GetT01InstrumentCategory(uutTypeNode.DataContext as UUTType)));
                    }
                }
            }
            #endregion

            #endregion

            // The count is read first and then all matches are fetched from offset 0; a failed or
            // zero count leaves DutList empty.
            iResponse<int> c = DeviceInstance.GetInstrumentCount(candition);
            if (c.IsCorrect)
            {
                if (c.Result > 0)
                {
                    iResponse<List<DIInstrumentHeader>> response = DeviceInstance.GetInstrumentHeaders(candition, 0, c.Result);

                    foreach (DIInstrumentHeader result in response.Result)
                    {
                        PCBDUTData acalDut = new PCBDUTData();
                        // Each DUT row starts selected. DeviceID is the device's numeric id
                        // converted to a string.
                        acalDut.IsSelected = true;
                        acalDut.Category = result.Category;
                        acalDut.DeviceType = GetACalUUTType(result.Category);
                        acalDut.CreateDate = result.CreateTime;
                        acalDut.UpdateDate = result.UpdateTime;
                        acalDut.DeviceName = result.Name;
                        acalDut.DeviceID = result.Id.ToString();
                        acalDut.DeviceNo = result.SN;

                        DispatcherInvoke(() =>
                        {
                            DutList.Add(acalDut);
                        });
                    }
                    // As with results, the grouped DUT view is rebuilt once after every row has
                    // been queued.
                    RefreshDutData();
                }
            }
        }

        /// <summary>
        /// Rebuilds GroupedDUTList over the current DutList on the UI thread, grouped through the
        /// same DeviceType property paths as the result view.
        /// </summary>
        private void RefreshDutData()
        {
            DispatcherInvoke(() =>
            {
                this.GroupedDUTList = new ListCollectionView(this.DutList);
                RefreshData(this.GroupedDUTList, "DeviceType.Name", "DeviceType.UUTTypeID", null);
            });
        }
    }
}
