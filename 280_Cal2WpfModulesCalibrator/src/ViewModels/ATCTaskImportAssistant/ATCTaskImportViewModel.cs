/*
 * Drives a WPF dialog that reads calibration result headers, instrument (DUT) headers or reference
 * temperature sensor data from an ATC bench device and lists them for import. The constructor
 * picks which of the three query modes is active, then opens, configures and closes the device
 * connection. GetCalibratorData checks that the device answers and that its version is accepted,
 * shows a query-condition dialog, and starts a background thread that fills the collection for the
 * chosen mode. That worker builds a search condition from the dialog, asks the device for a count,
 * fetches that many headers, and adds each row through DispatcherInvoke before rebuilding the
 * grouped ListCollectionView the view binds to. StatusFlag, CoursorFlag and EnableToolbar carry
 * progress state from this flow to the view, and the command predicates read whichever collection
 * matches the active query flag.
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


using Cal2;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT;
using Cal2.Wpf.Modules.UUT.Views;

using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Domain;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public partial class ATCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Filled by MEF composition, not by the constructor; ModuleManager.ShowView uses it to
        /// open the query-condition dialog, so it must be composed before GetCalibratorData runs.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Stays null when the ATCDevice constructor throws in this class's constructor;
        /// GetCalibratorData checks for null and reports that no device was scanned.
        /// </summary>
        private ATCDevice _ATCdeviceInstance = null;
        /// <summary>
        /// 当前ATC 设备连接对象实例
        /// </summary>
        public ATCDevice ATCdeviceInstance
        {
            get { return _ATCdeviceInstance; }
            set
            {
                this.SetPropertyValue(ref _ATCdeviceInstance, value, "ATCdeviceInstance");
            }
        }

        CalibrationLabInfo labInfo = null;
        TaskKindSelectViewModel queryConditionVM = null;
        /// <summary>
        /// 获取或设置查询条件视图模型
        /// </summary>
        public TaskKindSelectViewModel QueryConditionVM
        {
            get { return queryConditionVM; }
            private set
            {
                if (this.SetPropertyValue<TaskKindSelectViewModel>(ref queryConditionVM, value, () => QueryConditionVM))
                {

                }
            }
        }

        LabDevice labDevice = null;

        /// <summary>
        /// 自动扫描ATC 实验台设备
        /// </summary>
        public IDelegateCommand AutoScanCommand { get; private set; }

        /// <summary>
        /// 数据导入命令
        /// </summary>
        public IDelegateCommand ImportCommand { get; private set; }

        /// <summary>
        /// 刷新命令
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// 全选命令
        /// </summary>
        public IDelegateCommand SelectAllCommand { get; private set; }

        /// <summary>
        /// 反选命令
        /// </summary>
        public IDelegateCommand InverseAllCommand { get; private set; }

        /// <summary>
        /// 单个删除已读取的实时数据库数据命令
        /// </summary>
        public IDelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// 删除全部已读取的实时数据库数据命令
        /// </summary>
        public IDelegateCommand DeleteAllCommand { get; private set; }

        /// <summary>
        /// 退出命令
        /// </summary>
        public IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// 读取并删除ATC实验台设备实时数据库数据
        /// </summary>
        public IDelegateCommand ImportAndDeleteCommand { get; private set; }

        /// <summary>
        /// True until a query is confirmed in GetCalibratorData, which sets it to false just before
        /// the background read starts.
        /// </summary>
        bool _IsShowInitUI = true;
        /// <summary>
        /// 指示是否显示初始UI控件
        /// </summary>
        public bool IsShowInitUI
        {
            get
            {
                return _IsShowInitUI;
            }
            set
            {
                this.SetPropertyValue(ref _IsShowInitUI, value, "IsShowInitUI");
            }
        }

        /// <summary>
        /// Copied from the query dialog each time the user confirms it, so it reflects the last
        /// confirmed dialog rather than a value set here.
        /// </summary>
        bool _SaveDUTWhileSaveRecord = false;

        /// <summary>
        /// 保存结果数据同时保存DUT 设备
        /// </summary>
        public bool SaveDUTWhileSaveRecord
        {
            get { return _SaveDUTWhileSaveRecord; }
            set { this.SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord); }
        }

        /// <summary>
        /// 当前的页面中是否有选择的对象
        /// </summary>
        public bool HasSelectedData
        {
            get
            {
                // Only the first active query flag with a non-null collection is checked, in the
                // order results, DUTs, reference sensors. If QueryTestResult and QueryDUT were
                // both true, only TestResults would decide the answer.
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
        /// 当前页面中是的否有对象可被选择
        /// </summary>
        public bool CanSelect
        {
            get
            {
                // Same mode order as HasSelectedData, but counts all rows, selected or not; this
                // is the predicate for select-all, inverse and delete-all.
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

        /// <summary>
        /// Cleared only while GetCalibratorData runs on the calling thread; it is set back to true
        /// as soon as the worker thread has started, not when the read ends.
        /// </summary>
        bool _EnableToolbar = true;
        /// <summary>
        /// 指示是否可以操作工具栏上的按钮
        /// </summary>
        public bool EnableToolbar
        {
            get { return _EnableToolbar; }
            set { this.SetPropertyValue(ref _EnableToolbar, value, () => EnableToolbar); }
        }

        List<string> importFailInfos = new List<string>();

        int importSuccessedCount = 0;

        /// <summary>
        /// Holds the progress code documented on StatusFlag; the setter also rewrites
        /// ReadingStatus, so assign codes through the property and not through this field.
        /// </summary>
        int _StatusFlag = 0;
        /// <summary>
        /// 进度条表达式，根据值显示不同状态的状态 0 :正在读取数据;1：读取数据结束;2:正在导入数据;3:数据导入成功;4：数据导入失败
        /// </summary>
        public int StatusFlag
        {
            get { return _StatusFlag; }
            set
            {
                this.SetPropertyValue(ref _StatusFlag, value, "StatusFlag");

                // Maps each status code to a localized text. Any value outside 0 to 4 shows the
                // same "read finished" text as code 1.
                switch (value)
                {
                    case 0: //0 :正在读取数据
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
                        break;
                    case 1: //1：读取数据结束
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                    case 2: //2:正在导入数据
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA");
                        break;
                    case 3: //3:数据导入成功
                        ReadingStatus = LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_IMPORTSUCCESSFUL");
                        break;
                    case 4: //4：数据导入失败
                        ReadingStatus = LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFAILED");
                        break;
                    default:
                        ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_READDATAOVER");
                        break;
                }
            }
        }

        /// <summary>
        /// Starts with the same text as status 0, so the reading message appears even before
        /// StatusFlag is first assigned.
        /// </summary>
        string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
        /// <summary>
        /// 读取或导入数据的状态文本
        /// </summary>
        public string ReadingStatus
        {
            get { return _ReadingStatus; }
            set { this.SetPropertyValue(ref _ReadingStatus, value, "ReadingStatus"); }
        }

        /// <summary>
        /// 表示界面中是否显示等待
        /// </summary>
        bool _CoursorFlag = false;

        /// <summary>
        /// 标示界面中的等待光标是否显示
        /// </summary>
        public bool CoursorFlag
        {
            get { return _CoursorFlag; }
            set
            {
                this.SetPropertyValue(ref _CoursorFlag, value, "CoursorFlag");

                // True dims the reading panel to 0.7 opacity and shows the wait cursor. False
                // restores full opacity and the arrow cursor.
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

        double _ReadingTaskOpacity = 1;
        /// <summary>
        /// 获取或设置读取数据界面的透明度
        /// </summary>
        public double ReadingTaskOpacity
        {
            get { return _ReadingTaskOpacity; }
            set
            {
                this.SetPropertyValue(ref _ReadingTaskOpacity, value, "ReadingTaskOpacity");
            }
        }

        Cursor _CursorStatus = Cursors.Arrow;
        /// <summary>
        /// 表示界面的光标
        /// </summary>
        public Cursor CursorStatus
        {
            get
            {
                return _CursorStatus;
            }
            set
            {
                this.SetPropertyValue(ref _CursorStatus, value, "CursorStatus");
            }
        }

        /// <summary>
        /// 指示是否显示进度条
        /// </summary>
        bool _IsBarVisibleFlag = false;
        public bool IsBarVisibleFlag
        {
            get
            {
                return _IsBarVisibleFlag;
            }
            set
            {
                this.SetPropertyValue(ref _IsBarVisibleFlag, value, "IsBarVisibleFlag");
            }
        }

        int _BarMaxValue = 0;
        /// <summary>
        /// 进度条最大值
        /// </summary>
        public int BarMaxValue
        {
            get { return _BarMaxValue; }
            set
            {
                this.SetPropertyValue(ref _BarMaxValue, value, "BarMaxValue");
            }
        }

        int _BarCurrentValue = 0;
        /// <summary>
        /// 进度条当前值
        /// </summary>
        public int BarCurrentValue
        {
            get { return _BarCurrentValue; }
            set
            {
                this.SetPropertyValue(ref _BarCurrentValue, value, "BarCurrentValue");
            }
        }

        string _ImportShowInfo = string.Empty;

        /// <summary>
        /// 数据导入信息
        /// </summary>
        public string ImportShowInfo
        {
            get { return _ImportShowInfo; }
            set { this.SetPropertyValue(ref _ImportShowInfo, value, "ImportShowInfo"); }
        }

        string _ImportShowDetail = string.Empty;
        /// <summary>
        /// 数据导入失败详细信息
        /// </summary>
        public string ImportShowDetail
        {
            get { return _ImportShowDetail; }
            set { this.SetPropertyValue(ref _ImportShowDetail, value, "ImportShowDetail"); }
        }

        bool _QueryTestResult = false;

        /// <summary>
        /// 查询测试结果数据
        /// </summary>
        public bool QueryTestResult
        {
            get { return _QueryTestResult; }
            // Set from the ATCQueryType in the constructor and later overwritten from the query
            // dialog in GetCalibratorData.
            set { this.SetPropertyValue(ref _QueryTestResult, value, () => QueryTestResult); }
        }

        /// <summary>
        /// Each read replaces this with a new instance, so bound views depend on the
        /// property-change notification from this setter and not only on collection events.
        /// </summary>
        ObservableCollection<ATCTestResult> _TestResults = new ObservableCollection<ATCTestResult>();

        /// <summary>
        /// 测试结果集合信息
        /// </summary>
        public ObservableCollection<ATCTestResult> TestResults
        {
            get { return _TestResults; }
            set { this.SetPropertyValue(ref _TestResults, value, () => TestResults); }
        }

        /// <summary>
        /// Null until the first result read. RefreshTestResults replaces it with a new view over
        /// the current TestResults after every read.
        /// </summary>
        ListCollectionView _GroupedTestResultList = null;

        /// <summary>
        /// 分组后的测试结果信息列表
        /// </summary>
        public ListCollectionView GroupedTestResultList
        {
            get { return _GroupedTestResultList; }
            set { this.SetPropertyValue(ref _GroupedTestResultList, value, () => GroupedTestResultList); }
        }

        bool _QueryDUT = false;

        /// <summary>
        /// 查询被检设备结果
        /// </summary>
        public bool QueryDUT
        {
            get { return _QueryDUT; }
            set { this.SetPropertyValue(ref _QueryDUT, value, () => QueryDUT); }
        }

        /// <summary>
        /// Replaced with a new instance at the start of each DUT read, like TestResults.
        /// </summary>
        ObservableCollection<ATCDutData> _DutList = new ObservableCollection<ATCDutData>();

        /// <summary>
        /// 被检设备结果集合信息
        /// </summary>
        public ObservableCollection<ATCDutData> DutList
        {
            get { return _DutList; }
            set { this.SetPropertyValue(ref _DutList, value, () => DutList); }
        }

        ListCollectionView _GroupedDUTList = null;

        /// <summary>
        /// 分组后的被检设备结果信息列表
        /// </summary>
        public ListCollectionView GroupedDUTList
        {
            get { return _GroupedDUTList; }
            set { this.SetPropertyValue(ref _GroupedDUTList, value, () => GroupedDUTList); }
        }

        bool _QueryReferenseSensor = false;

        /// <summary>
        /// 查询参考温度传感器
        /// </summary>
        public bool QueryReferenseSensor
        {
            get { return _QueryReferenseSensor; }
            set { this.SetPropertyValue(ref _QueryReferenseSensor, value, () => QueryReferenseSensor); }
        }

        /// <summary>
        /// Maps fixed identifier strings to the reference sensor type labels SPRT and CVD. Keys use
        /// the default case-sensitive ordinal string comparison, so only an exact match finds a
        /// label.
        /// </summary>
        public readonly Dictionary<string, string> REFERENCE_TYPE_DICTIONARY = new Dictionary<string, string>()
        {
            {"00475EDF9FB3470C8DC814A30593924B", "SPRT" },
            {"89852FE28CE446F4AF03A4EFFDBD6D82", "CVD" }
        };

        ObservableCollection<ATCRefTempSensor> _RefTempSensorList = new ObservableCollection<ATCRefTempSensor>();

        /// <summary>
        /// 参考温度传感器集合
        /// </summary>
        public ObservableCollection<ATCRefTempSensor> RefTempSensorList
        {
            get { return _RefTempSensorList; }
            set
            {
                this.SetPropertyValue(ref _RefTempSensorList, value, () => RefTempSensorList);
            }
        }

        ListCollectionView _GroupedRefTempSensorList = null;

        /// <summary>
        /// 参考温度传感器分组列表信息视图
        /// </summary>
        public ListCollectionView GroupedRefTempSensorList
        {
            get { return _GroupedRefTempSensorList; }
            set { this.SetPropertyValue(ref _GroupedRefTempSensorList, value, () => GroupedRefTempSensorList); }
        }

        ObservableCollection<string> _AlreadyExistingDataInfos = new ObservableCollection<string>();
        /// <summary>
        /// 已经在数据库中存在的数据信息
        /// </summary>
        public ObservableCollection<string> AlreadyExistingDataInfos
        {
            get
            {
                return _AlreadyExistingDataInfos;
            }
            set
            {
                this.SetPropertyValue(ref _AlreadyExistingDataInfos, value, () => AlreadyExistingDataInfos);
            }
        }

        ObservableCollection<object> _AlreadyExistingResults = new ObservableCollection<object>();
        /// <summary>
        /// 已经存在的执行结果列表
        /// </summary>
        public ObservableCollection<object> AlreadyExistingResults
        {
            get
            {
                return _AlreadyExistingResults;
            }
            set
            {
                this.SetPropertyValue(ref _AlreadyExistingResults, value, () => AlreadyExistingResults);
            }
        }

        /// <summary>
        /// Gives each command method a can-execute predicate based on the active mode, then creates
        /// the device connection with a command policy and closes it until a read needs it.
        /// </summary>
        public ATCTaskImportViewModel(CommSettings comSetting, ATCQueryType queryType)
        {
            // Seeds the mode flags from the query type; GetCalibratorData later replaces all three
            // with the dialog's choices.
            QueryTestResult = queryType == ATCQueryType.Record;
            QueryDUT = queryType == ATCQueryType.DUT;
            QueryReferenseSensor = queryType == ATCQueryType.Reference;

            // Refresh has no can-execute predicate, so it stays enabled even when no device
            // instance exists; GetCalibratorData handles that case itself.
            RefreshCommand = new DelegateCommand(GetCalibratorData);
            SelectAllCommand = new DelegateCommand(SelectAll, () => CanSelect);
            InverseAllCommand = new DelegateCommand(InverseAll, () => CanSelect);
            // Import, import-and-delete and delete depend on at least one selected row, while
            // select-all, inverse and delete-all only need rows to exist.
            DeleteCommand = new DelegateCommand(DeleteData, () => HasSelectedData);
            DeleteAllCommand = new DelegateCommand(ClearData, () => CanSelect);
            ImportCommand = new DelegateCommand(Import, () => HasSelectedData);
            ImportAndDeleteCommand = new DelegateCommand(ImportAndDelete, () => HasSelectedData);

            IsShowInitUI = true;
            // Any exception here is swallowed. If the ATCDevice constructor throws,
            // ATCdeviceInstance stays null; if a later step throws, the instance is kept as far as
            // it was configured.
            try
            {
                this.ATCdeviceInstance = new ATCDevice(comSetting);
                this.ATCdeviceInstance.Policy = new Selbera.Comm.Commander.iPolicy(2000, 300, 1, this.ATCdeviceInstance.CmdPostfixs);
                // Closed right after setup; later device calls in GetCalibratorData and the read
                // methods use this same instance, and the worker closes it again when each read
                // finishes.
                this.ATCdeviceInstance.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 通过ATC终端获取实验台内的校准数据
        /// </summary>
        private void GetCalibratorData()
        {
            // With no device instance, shows a message that asks the user to check the connection
            // and power, and returns before the toolbar is touched.
            if (ATCdeviceInstance == null)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                    , string.Format("{0}\r\n{1}"
                                , LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE")
                                , LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON")));
                return;
            }

            // Stays false when IsExist returns false or throws, so the closing message appears in
            // both cases. It does not show when a later step such as the version check throws.
            bool deviceIsAlive = false;

            // Blocks toolbar use during the synchronous device checks and the dialog; the finally
            // block below turns it on again on every path out of the try.
            EnableToolbar = false;
            try
            {
                deviceIsAlive = ATCdeviceInstance.IsExist();

                if (deviceIsAlive)
                {
                    // Serial number and version are read synchronously through Result on the
                    // calling thread, before any worker thread exists.
                    SN = ATCdeviceInstance.GetSerialNumber().Result;
                    Version = ATCdeviceInstance.GetVersion().Result;

                    // The dialog and the read only happen when the version check passes; otherwise
                    // the method ends with no further message from this code.
                    if (!IsVersionTooLow(Version))
                    {
                        // A new dialog model is built on each refresh, seeded from the current
                        // mode flags, so earlier dialog input is not kept.
                        QueryConditionVM = new TaskKindSelectViewModel(QueryTestResult, QueryDUT, QueryReferenseSensor);

                        var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.ATCTaskImportAssistant.TaskKindSelectView", QueryConditionVM, null);
                        // ShowView returns a nullable bool; only an explicit true starts a read,
                        // while false or null leaves the current lists unchanged.
                        if (result.HasValue && result.Value)
                        {
                            SaveDUTWhileSaveRecord = queryConditionVM.SaveDUTWhileSaveRecord;

                            //显示正在导入界面
                            StatusFlag = 0;
                            // Progress state is set on this thread before the worker starts, so
                            // the view switches to the reading display with the wait cursor
                            // straight away.
                            IsShowInitUI = false;

                            CoursorFlag = true;

                            // The mode flags are copied from the dialog so that HasSelectedData
                            // and CanSelect look at the collection this read is about to fill.
                            QueryTestResult = QueryConditionVM.QueryTestResult;
                            QueryDUT = QueryConditionVM.QueryDUT;
                            QueryReferenseSensor = QueryConditionVM.QueryReferenceSensor;

                            // The device read runs on its own thread so the dialog stays
                            // responsive while the calibrator answers. Each row reaches the UI
                            // through DispatcherInvoke.
                            System.Threading.Thread thread = new Thread(new ThreadStart(() =>
                            {
                                try
                                {
                                    // Only one read runs per refresh, chosen in the order results,
                                    // DUTs, reference sensors, even if the dialog returned more
                                    // than one flag.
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
                                    // Worker failures are only logged. The user sees the "read
                                    // finished" state with whatever rows were added before the
                                    // failure.
                                    Cal2Logger.Instance.Exception(ex);
                                }
                                finally
                                {
                                    //显示读取结果数据结束状态
                                    StatusFlag = 1;
                                    // Runs on the worker thread after every read, failed or not:
                                    // it ends the wait cursor and closes the device, and ignores
                                    // any error from Close.
                                    CoursorFlag = false;
                                    try
                                    {
                                        ATCdeviceInstance.Close();
                                    }
                                    catch { }
                                }
                            }));
                            // Set before Start, so the LanguageHelper lookups this thread
                            // triggers, such as the StatusFlag texts, go through the helper's
                            // culture setting.
                            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
                            // A background thread does not keep the process alive, so closing the
                            // application does not wait for an unfinished device read.
                            thread.IsBackground = true;
                            thread.Start();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs failures from IsExist, the serial or version reads, the version check or
                // the dialog; none of these is shown to the user except through the closing
                // message.
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                EnableToolbar = true;
            }

            // Shown when the device did not answer, including when IsExist threw; it tells the
            // user to check the connection and power.
            if (!deviceIsAlive)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                    , LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
            }
        }
        /// <summary>
        /// 读取实验台内所有ACAL数据
        /// </summary>
        /// <param name="searchVM">查询条件</param>
        private void GetCalibratorResultData(TaskKindSelectViewModel searchVM)
        {
            // Replaces the collection and its view on the UI thread before querying, so a repeat
            // read shows only the new rows instead of appending to the old ones.
            DispatcherInvoke(() =>
            {
                TestResults = new ObservableCollection<ATCTestResult>();
                GroupedTestResultList = new ListCollectionView(TestResults);
            });

            DIResultSearchCandition dipCandition = new DIResultSearchCandition();

            // Blank or whitespace-only text is sent as an empty string rather than null or spaces;
            // the same rule applies to serial number and task name.
            if (String.IsNullOrWhiteSpace(searchVM.DeviceName))
                dipCandition.DeviceName = "";
            else
                dipCandition.DeviceName = searchVM.DeviceName;

            if (String.IsNullOrWhiteSpace(searchVM.DeviceNo))
                dipCandition.DeviceSN = "";
            else
                dipCandition.DeviceSN = searchVM.DeviceNo;

            if (String.IsNullOrWhiteSpace(searchVM.TaskName))
                dipCandition.TestName = "";
            else
                dipCandition.TestName = searchVM.TaskName;

            // ResultType stays null unless the data-type filter is on and exactly one of AsFound
            // or AsLeft is checked. With both or neither checked, no result-type filter is sent.
            dipCandition.ResultType = null;
            if (searchVM.IsEnableDataType)
            {
                if (searchVM.QueryAsFoundData && searchVM.QueryAsLeftData)
                {
                }
                else if (searchVM.QueryAsFoundData)
                {
                    dipCandition.ResultType = Selbera.Comm.Devices.ATC.Task.Types.TResultType.AsFound;
                }
                else if (searchVM.QueryAsLeftData)
                {
                    dipCandition.ResultType = Selbera.Comm.Devices.ATC.Task.Types.TResultType.AsLeft;
                }
            }

            // The pass filter is only applied together with the time window: IsExecuted sets
            // IsPassed to true only when the time filter is enabled.
            if (searchVM.IsEnableUpdateTime)
            {
                dipCandition.ExecutedStartTime = searchVM.UpdateStartTimes;
                dipCandition.ExecutedEndTime = searchVM.UpdateEndTimes;
                if (searchVM.IsExecuted)
                    dipCandition.IsPassed = true;
            }

            if (searchVM.IsEnableLatestCount)
                dipCandition.LatestCount = searchVM.LatestCounts;

            // Category filter: only type nodes under each classification that are explicitly
            // checked and carry a UUTType are added, mapped to device category codes through
            // GetT01InstrumentCategory.
            dipCandition.DeviceCategory = new List<int>();

            foreach (UUTClassificationsTreeviewNode uutCLassifications in searchVM.UUTTypeNodeList)
            {
                foreach (UUTTypeTreeviewNode uutTypeTreeviewNode in uutCLassifications.Nodes)
                {
                    if (uutTypeTreeviewNode.IsChecked.HasValue && uutTypeTreeviewNode.IsChecked.Value && uutTypeTreeviewNode.DataContext is UUTType)
                    {
                        dipCandition.DeviceCategory.Add((int)GetT01InstrumentCategory(uutTypeTreeviewNode.DataContext as UUTType));
                    }
                }
            }

            // The device is asked for the matching count first. Only a correct, positive answer
            // leads to a header request; a zero or failed count leaves the list empty.
            iResponse<int> iresponse = ATCdeviceInstance.GetResultCount(dipCandition);
            if (iresponse.IsCorrect)
            {
                if (iresponse.Result > 0)
                {
                    // Headers are requested from offset 0 for the full count, so a count of 25
                    // fetches rows 0 to 24 in one request.
                    iResponse<System.Collections.Generic.List<Selbera.Comm.Devices.ATC.Task.Serialization.DIResults.DIResult>> Results = ATCdeviceInstance.GetResultHeaders(dipCandition, 0, iresponse.Result);

                    foreach (Selbera.Comm.Devices.ATC.Task.Serialization.DIResults.DIResult result in Results.Result)
                    {
                        ATCTestResult acalResult = new ATCTestResult();

                        // Every read row starts selected, so after a non-empty read
                        // HasSelectedData is true and import is enabled at once.
                        acalResult.IsSelected = true;

                        acalResult.Category = result.Category;
                        acalResult.DeviceType = GetACalUUTType(result.Category);
                        acalResult.TaskName = result.TaskName;
                        acalResult.CalDate = result.ExecuteDateTime;

                        acalResult.DeviceName = result.DUTName;
                        acalResult.DeviceID = result.DUTId.ToString();
                        acalResult.DeviceNo = result.DUTSN;

                        // A ResultType of 0 maps to AsFound; any other value maps to AsLeft.
                        acalResult.DataType = result.ResultType == 0 ? TestDataType.AsFound : TestDataType.AsLeft;
                        acalResult.Pass = result.IsPassed;
                        acalResult.ResultID = result.Id.ToString();

                        // Each row is added on the UI thread. acalResult is declared inside the
                        // loop, so each queued delegate captures its own row.
                        DispatcherInvoke(() =>
                        {
                            TestResults.Add(acalResult);
                        });
                    }

                    // Regrouping runs once after all rows are added, not per row.
                    RefreshTestResults();
                }
            }
        }

        /// <summary>
        /// Rebuilds the grouped view over the current TestResults on the UI thread and passes it to
        /// RefreshData with the device-type name and ID property paths.
        /// </summary>
        private void RefreshTestResults()
        {
            DispatcherInvoke(() =>
            {
                GroupedTestResultList = new ListCollectionView(TestResults);
                RefreshData(GroupedTestResultList, "DeviceType.Name", "DeviceType.UUTTypeID", null);
            });
        }

        /// <summary>
        /// 读取ATC实验台内所有被检设备信息
        /// </summary>
        /// <param name="searchVM">查询条件</param>
        private void GetDUTData(TaskKindSelectViewModel searchVM)
        {
            // Replaces the DUT collection and view on the UI thread before querying, so a repeat
            // read does not keep the previous rows.
            DispatcherInvoke(() =>
            {
                DutList = new ObservableCollection<ATCDutData>();
                GroupedDUTList = new ListCollectionView(DutList);
            });

            // The instrument search has no result-type or pass filters; the name and serial fields
            // use the same blank-to-empty rule as the result search.
            DIInstrumentSearchCandition dipCandition = new DIInstrumentSearchCandition();

            if (String.IsNullOrWhiteSpace(searchVM.DeviceName))
                dipCandition.Name = "";
            else
                dipCandition.Name = searchVM.DeviceName;

            if (String.IsNullOrWhiteSpace(searchVM.DeviceNo))
                dipCandition.Sn = "";
            else
                dipCandition.Sn = searchVM.DeviceNo;

            // The time window applies to the instrument's update time and is only sent when the
            // dialog's time filter is enabled.
            if (searchVM.IsEnableUpdateTime)
            {
                dipCandition.UpdateStartTime = searchVM.UpdateStartTimes;
                dipCandition.UpdateEndTime = searchVM.UpdateEndTimes;
            }

            if (searchVM.IsEnableLatestCount)
                dipCandition.LatestCount = searchVM.LatestCounts;

            // Filled from the same two-level tree of checked UUT type nodes as the result search's
            // category list.
            dipCandition.Categorys = new List<int>();

            foreach (UUTClassificationsTreeviewNode uutCLassifications in searchVM.UUTTypeNodeList)
            {
                foreach (UUTTypeTreeviewNode uutTypeTreeviewNode in uutCLassifications.Nodes)
                {
                    if (uutTypeTreeviewNode.IsChecked.HasValue && uutTypeTreeviewNode.IsChecked.Value && uutTypeTreeviewNode.DataContext is UUTType)
                    {
                        dipCandition.Categorys.Add((int)GetT01InstrumentCategory(uutTypeTreeviewNode.DataContext as UUTType));
                    }
                }
            }

            // Count first, then one header request from offset 0 for that many rows; a failed or
            // zero count leaves DutList empty.
            iResponse<int> iresponse = ATCdeviceInstance.GetInstrumentCount(dipCandition);
            if (iresponse.IsCorrect)
            {
                if (iresponse.Result > 0)
                {
                    iResponse<List<DIInstrumentHeader>> Results = ATCdeviceInstance.GetInstrumentHeaders(dipCandition, 0, iresponse.Result);

                    foreach (DIInstrumentHeader result in Results.Result)
                    {
                        ATCDutData acalDut = new ATCDutData();

                        // Each DUT row starts selected, as result rows do, so import is enabled
                        // right after a non-empty read.
                        acalDut.IsSelected = true;

                        acalDut.Category = result.Category;
                        acalDut.DeviceType = GetACalUUTType(result.Category);
                        acalDut.CreateDate = result.CreateTime;
                        acalDut.UpdateDate = result.UpdateTime;

                        acalDut.DeviceName = result.Name;
                        acalDut.DeviceID = result.Id.ToString();
                        acalDut.DeviceNo = result.SN;

                        // Each DUT row is added on the UI thread, one dispatcher call per row,
                        // with its own captured instance.
                        DispatcherInvoke(() =>
                        {
                            DutList.Add(acalDut);
                        });
                    }

                    RefreshDutData();
                }
            }
        }


        /// <summary>
        /// Rebuilds the DUT view after the read and passes it to RefreshData with the same
        /// device-type property paths as the result list.
        /// </summary>
        private void RefreshDutData()
        {
            DispatcherInvoke(() =>
            {
                GroupedDUTList = new ListCollectionView(DutList);
                RefreshData(GroupedDUTList, "DeviceType.Name", "DeviceType.UUTTypeID", null);
            });
        }
    }
}
