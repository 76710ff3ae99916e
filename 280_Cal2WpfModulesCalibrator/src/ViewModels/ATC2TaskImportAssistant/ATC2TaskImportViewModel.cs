/*
 * Reads test records or instrument records from a calibrator and lists them for import, as a view
 * model that a dialog binds to. The constructor fixes the query kind, wires the commands to their
 * enable checks, and builds a UTC or RTC device object, depending on the flag. Refresh checks that
 * the device is connected and reads its serial number and version. It then shows a query-condition
 * dialog, and once that is confirmed it reads on a background thread. The reading methods build a
 * search condition from the dialog, ask the device for a count and then for that many headers, and
 * add rows to observable collections through DispatcherInvoke. StatusFlag and CoursorFlag drive
 * the status text, cursor and panel opacity while this runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Data;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Domain;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using APC2 = Selbera.Comm.Devices.APC2;
using TAU = Selbera.Comm.Devices.TAU;
using ATC = Selbera.Comm.Devices.ATC;
using DPC = Selbera.Comm.Devices.DPC2;
using DPC2 = Selbera.Comm.Devices.DPC2;
using HPC = Selbera.Comm.Devices.HPC;
using PCB = Selbera.Comm.Devices.PCB;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using Cal2.Wpf.CommonResx.Treeview;
using System.Collections.ObjectModel;
using Cal2.Wpf.Modules.Calibrator.Views.ATC2TaskImportAssistant;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    public partial class ATC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Visualizer object for loading dialog
        /// </summary>
        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;

        #region 变量

        /// <summary>
        /// Set in the constructor to a UTC or RTC device object. It stays null if creating that
        /// object throws, and GetCalibratorData then reports that no device was scanned.
        /// </summary>
        private Selbera.Comm.Devices.ATCUBase _ATC2deviceInstance;
        /// <summary>
        /// 校准器实例
        /// </summary>
        public Selbera.Comm.Devices.ATCUBase ATC2deviceInstance
        {
            get { return _ATC2deviceInstance; }
            set { SetPropertyValue(ref _ATC2deviceInstance, value, "ATC2deviceInstance"); }
        }

        /// <summary>
        /// Picks which device class the constructor builds, and is passed on to every
        /// TaskKindSelectViewModel that GetCalibratorData creates.
        /// </summary>
        private bool _IsUTC;
        /// <summary>
        /// 是否是UTC8
        /// </summary>
        public bool IsUTC
        {
            get { return _IsUTC; }
            set { SetPropertyValue(ref _IsUTC, value, "IsUTC"); }
        }

        /// <summary>
        /// Copied from the query dialog each time the dialog is confirmed in GetCalibratorData.
        /// </summary>
        private bool _SaveDUTWhileSaveRecord = false;
        /// <summary>
        /// 保存校准记录时，是否同时保存UUT
        /// </summary>
        public bool SaveDUTWhileSaveRecord
        {
            get { return _SaveDUTWhileSaveRecord; }
            set
            {
                SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord);
            }
        }

        private LabDevice labDevice = null;

        private CalibrationLabInfo labInfo;

        /// <summary>
        /// Replaced with a new instance on every refresh. The background reading thread reads this
        /// field directly, not the property.
        /// </summary>
        private TaskKindSelectViewModel queryConditionVM;
        /// <summary>
        /// 查询条件ViewMOdel
        /// </summary>
        public TaskKindSelectViewModel QueryConditionVM
        {
            get { return queryConditionVM; }
            private set { if (SetPropertyValue(ref queryConditionVM, value, () => QueryConditionVM)) { } }
        }

        /// <summary>
        /// True until the first confirmed query. GetCalibratorData then sets it to false so the
        /// result lists show instead of the start hint.
        /// </summary>
        private bool _IsShowInitUI = true; // 显示开始查询的说明
        /// <summary>
        /// 显示开始查询的说明
        /// </summary>
        public bool IsShowInitUI
        {
            get { return _IsShowInitUI; }
            set { SetPropertyValue(ref _IsShowInitUI, value, "IsShowInitUI"); }
        }

        /// <summary>
        /// 查询的的是否有被选择的项
        /// </summary>
        public bool HasSelectedData
        {
            get
            {
                // The modes are checked in order: record, then DUT, then reference. The first mode
                // whose flag is set and whose list is not null decides the answer. If a flag is
                // set but its list is null, the check falls through to the next mode. For example,
                // QueryTestResult true with TestResults null and the other flags false gives
                // false. This value gates Delete, Import and ImportAndDelete.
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
        /// 查询的结果是否有可选择的项
        /// </summary>
        public bool CanSelect
        {
            get
            {
                // Uses the same mode order as HasSelectedData, but counts all rows rather than
                // only the selected ones. Any non-empty list of the active mode gives true. This
                // value gates SelectAll, InverseAll and DeleteAll.
                if (QueryTestResult && TestResults != null)
                {
                    return TestResults.Count() > 0;
                }
                else if (QueryDUT && DutList != null)
                {
                    return DutList.Count() > 0;
                }
                else if (QueryReferenseSensor && RefTempSensorList != null)
                {
                    return RefTempSensorList.Count() > 0;
                }
                return false;
            }
        }

        /// <summary>
        /// 实例化导入设备的命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand AutoScanCommand { get; private set; }

        /// <summary>
        /// 导入测试数据的命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ImportCommand { get; private set; }

        /// <summary>
        /// 刷新测试记录命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// 全选
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SelectAllCommand { get; private set; }

        /// <summary>
        /// 反选
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand InverseAllCommand { get; private set; }


        /// <summary>
        /// 删除选中的项
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand DeleteCommand { get; private set; }

        /// <summary>
        /// 删除所有的数据
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand DeleteAllCommand { get; private set; }

        /// <summary>
        /// 直接退出的命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// 导入数据并且删除源校准器上该数据的命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ImportAndDeleteCommand { get; private set; }

        /// <summary>
        /// 导入的失败的信息
        /// </summary>
        private List<string> importFailInfos = new List<string>();
        /// <summary>
        /// 导入的成功的个数
        /// </summary>
        private int importSuccessedCount = 0;

        /// <summary>
        /// 是否可点击工具栏按钮
        /// </summary>
        private bool _EnableToolbar = true;
        /// <summary>
        /// 是否可点击工具栏按钮
        /// </summary>
        public bool EnableToolbar
        {
            get { return _EnableToolbar; }
            set { SetPropertyValue(ref _EnableToolbar, value, () => EnableToolbar); }
        }

        /// <summary>
        /// 是否显示查询测试数据
        /// </summary>
        private bool _QueryTestResult;
        /// <summary>
        /// 是否是查询测试数据
        /// </summary>
        public bool QueryTestResult
        {
            get { return _QueryTestResult; }
            set { SetPropertyValue(ref _QueryTestResult, value, () => QueryTestResult); }
        }

        /// <summary>
        /// 测试结果
        /// </summary>
        private ObservableCollection<ATC2TestResult> _TestResults = new ObservableCollection<ATC2TestResult>();
        /// <summary>
        /// 测试结果
        /// </summary>
        public ObservableCollection<ATC2TestResult> TestResults
        {
            get { return _TestResults; }
            set { SetPropertyValue(ref _TestResults, value, () => TestResults); }
        }

        /// <summary>
        /// 分组集合
        /// </summary>
        private ListCollectionView _GroupedTestResultList;
        /// <summary>
        /// 分组集合
        /// </summary>
        public ListCollectionView GroupedTestResultList
        {
            get { return _GroupedTestResultList; }
            set { SetPropertyValue(ref _GroupedTestResultList, value, () => GroupedTestResultList); }
        }

        /// <summary>
        /// 是否是查询UUT数据
        /// </summary>
        private bool _QueryDUT;
        /// <summary>
        /// 是否是查询UUT数据
        /// </summary>
        public bool QueryDUT
        {
            get { return _QueryDUT; }
            set { SetPropertyValue(ref _QueryDUT, value, () => QueryDUT); }
        }

        /// <summary>
        ///  UUT数据
        /// </summary>
        private ObservableCollection<ATC2DutData> _DutList = new ObservableCollection<ATC2DutData>();
        /// <summary>
        ///  UUT数据
        /// </summary>
        public ObservableCollection<ATC2DutData> DutList
        {
            get { return _DutList; }
            set { SetPropertyValue(ref _DutList, value, () => DutList); }
        }

        /// <summary>
        /// 是否是查询参考传感器数据
        /// </summary>
        private bool _QueryReferenseSensor;
        /// <summary>
        /// 是否是查询参考传感器数据
        /// </summary>
        public bool QueryReferenseSensor
        {
            get { return _QueryReferenseSensor; }
            set { SetPropertyValue(ref _QueryReferenseSensor, value, () => QueryReferenseSensor); }
        }

        /// <summary>
        /// 参考温度传感器数据
        /// </summary>
        private ObservableCollection<ATC2RefTempSensor> _RefTempSensorList = new ObservableCollection<ATC2RefTempSensor>();
        /// <summary>
        /// 参考温度传感器数据
        /// </summary>
        public ObservableCollection<ATC2RefTempSensor> RefTempSensorList
        {
            get { return _RefTempSensorList; }
            set { SetPropertyValue(ref _RefTempSensorList, value, () => RefTempSensorList); }
        }

        /// <summary>
        /// 分组集合
        /// </summary>
        private ListCollectionView _GroupedDUTList;
        /// <summary>
        /// 分组集合
        /// </summary>
        public ListCollectionView GroupedDUTList
        {
            get { return _GroupedDUTList; }
            set { SetPropertyValue(ref _GroupedDUTList, value, () => GroupedDUTList); }
        }

        /// <summary>
        /// 分组集合
        /// </summary>
        private ListCollectionView _GroupedRefTempSensorList;
        /// <summary>
        /// 分组集合
        /// </summary>
        public ListCollectionView GroupedRefTempSensorList
        {
            get { return _GroupedRefTempSensorList; }
            set { SetPropertyValue(ref _GroupedRefTempSensorList, value, () => GroupedRefTempSensorList); }
        }

        /// <summary>
        /// 已经存在于系统数据库中的数据的信息集合
        /// </summary>
        private ObservableCollection<string> _AlreadyExistingDataInfos = new ObservableCollection<string>();
        /// <summary>
        /// 已经存在于系统数据库中的数据的信息集合
        /// </summary>
        public ObservableCollection<string> AlreadyExistingDataInfos
        {
            get { return _AlreadyExistingDataInfos; }
            set { SetPropertyValue(ref _AlreadyExistingDataInfos, value, () => AlreadyExistingDataInfos); }
        }

        /// <summary>
        /// 已经存在于系统数据库中的数据集合
        /// </summary>
        private ObservableCollection<object> _AlreadyExistingResults = new ObservableCollection<object>();
        /// <summary>
        /// 已经存在于系统数据库中的数据集合
        /// </summary>
        public ObservableCollection<object> AlreadyExistingResults
        {
            get { return _AlreadyExistingResults; }
            set { SetPropertyValue(ref _AlreadyExistingResults, value, () => AlreadyExistingResults); }
        }

        /// <summary>
        /// Status code for the reading and importing phases. GetCalibratorData sets 0 before it
        /// reads and 1 in the reading thread's finally block.
        /// </summary>
        private int _StatusFlag = 0;//0,正在读取数据，1，读取完数据，2，正在导入数据，3，导入数据完成,4.导入数据失败
        /// <summary>
        /// 0,正在读取数据，1，读取完数据，2，正在导入数据，3，导入数据完成,4.导入数据失败
        /// </summary>
        public int StatusFlag
        {
            get { return _StatusFlag; }
            set
            {
                SetPropertyValue(ref _StatusFlag, value, "StatusFlag");
                // Each code picks a localized status text. Any value outside 0 to 4 falls to the
                // default and shows the same text as 1. The text is looked up on whatever thread
                // sets the flag, so that thread's culture decides the language.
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

        /// <summary>
        /// Starts with the same text that StatusFlag 0 produces, so the panel reads correctly
        /// before the flag is first set.
        /// </summary>
        private string _ReadingStatus = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ISREADINGDATA");
        /// <summary>
        /// 正在读取数据
        /// </summary>
        public string ReadingStatus
        {
            get { return _ReadingStatus; }
            set { SetPropertyValue(ref _ReadingStatus, value, "ReadingStatus"); }
        }

        /// <summary>
        /// Busy indicator. True gives a wait cursor and dims the reading panel to 0.7 opacity, and
        /// false gives the arrow cursor and full opacity.
        /// </summary>
        private bool _CoursorFlag = false;//控制鼠标是否转为等待的状态
        /// <summary>
        /// 控制鼠标是否转为等待的状态
        /// </summary>
        public bool CoursorFlag
        {
            get { return _CoursorFlag; }
            set
            {
                SetPropertyValue(ref _CoursorFlag, value, "CoursorFlag");
                if (value)
                {
                    CursorStatus = System.Windows.Input.Cursors.Wait;
                    ReadingTaskOpacity = .7;
                }
                else
                {
                    CursorStatus = System.Windows.Input.Cursors.Arrow;
                    ReadingTaskOpacity = 1;
                }
            }
        }
        private double _ReadingTaskOpacity = 1;
        /// <summary>
        /// 控制正在读取的panel的透明度
        /// </summary>
        public double ReadingTaskOpacity
        {
            get { return _ReadingTaskOpacity; }
            set { SetPropertyValue(ref _ReadingTaskOpacity, value, "ReadingTaskOpacity"); }
        }

        private System.Windows.Input.Cursor _CursorStatus = System.Windows.Input.Cursors.Arrow;
        /// <summary>
        /// 鼠标的状态
        /// </summary>
        public System.Windows.Input.Cursor CursorStatus
        {
            get { return _CursorStatus; }
            set { SetPropertyValue(ref _CursorStatus, value, "CursorStatus"); }
        }

        private bool _IsBarVisibleFlag = false;//是否显示进度条
        /// <summary>
        /// 是否显示进度条
        /// </summary>
        public bool IsBarVisibleFlag
        {
            get { return _IsBarVisibleFlag; }
            set { SetPropertyValue(ref _IsBarVisibleFlag, value, "IsBarVisibleFlag"); }
        }

        private int _BarMaxValue = 0;//进度条最大值
        /// <summary>
        /// 进度条最大值
        /// </summary>
        public int BarMaxValue
        {
            get { return _BarMaxValue; }
            set { SetPropertyValue(ref _BarMaxValue, value, "BarMaxValue"); }
        }

        private int _BarCurrentValue = 0;//进度条当前值
        /// <summary>
        /// 进度条当前值
        /// </summary>
        public int BarCurrentValue
        {
            get { return _BarCurrentValue; }
            set { SetPropertyValue(ref _BarCurrentValue, value, "BarCurrentValue"); }
        }

        private string _ImportShowInfo = string.Empty;//导入提示信息
        /// <summary>
        /// 导入提示信息
        /// </summary>
        public string ImportShowInfo
        {
            get { return _ImportShowInfo; }
            set { SetPropertyValue(ref _ImportShowInfo, value, "ImportShowInfo"); }
        }

        private string _ImportShowDetail = string.Empty;//导入提示详情
        /// <summary>
        /// 导入提示详情
        /// </summary>
        public string ImportShowDetail
        {
            get { return _ImportShowDetail; }
            set { SetPropertyValue(ref _ImportShowDetail, value, "ImportShowDetail"); }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 初始化设备的引用，身份标识等
        /// </summary>
        public ATC2TaskImportViewModel(CommSettings comSetting, bool isUTC, ATC2QueryType queryType)
            : base()
        {
            // The query kind from the caller becomes three exclusive flags. If queryType matches
            // none of the three, all three stay false, and HasSelectedData and CanSelect then
            // return false.
            this.QueryTestResult = queryType == ATC2QueryType.Record;
            this.QueryDUT = queryType == ATC2QueryType.DUT;
            this.QueryReferenseSensor = queryType == ATC2QueryType.Reference;

            // Refresh has no enable check, so it can be run at any time, even while a background
            // read from an earlier refresh is still going.
            RefreshCommand = new DelegateCommand(GetCalibratorData);
            // SelectAll, InverseAll and DeleteAll need at least one row in the active list, and
            // Delete, Import and ImportAndDelete need at least one selected row.
            SelectAllCommand = new DelegateCommand(SelectAll, () => CanSelect);
            InverseAllCommand = new DelegateCommand(InverseAll, () => CanSelect);
            DeleteCommand = new DelegateCommand(DeleteData, () => HasSelectedData);
            DeleteAllCommand = new DelegateCommand(ClearData, () => CanSelect);
            ImportCommand = new DelegateCommand(Import, () => HasSelectedData);
            ImportAndDeleteCommand = new DelegateCommand(ImportAndDelete, () => HasSelectedData);

            IsShowInitUI = true;
            IsUTC = isUTC;
            try
            {
                // The UTC flag picks the device class. The policy is set on the new object, and
                // then the connection is closed right away, so nothing is held open until Refresh
                // runs.
                if (isUTC)
                    ATC2deviceInstance = new Selbera.Comm.Devices.UTC(comSetting);
                else
                    ATC2deviceInstance = new Selbera.Comm.Devices.RTC(comSetting);
                ATC2deviceInstance.Policy = new Selbera.Comm.Commander.iPolicy(2000, 300, 1, ATC2deviceInstance.CmdPostfixs);
                // The reading thread closes the device again in its finally block after each read.
                ATC2deviceInstance.Close();
            }
            catch
            {
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Maps fixed 32-hex-character keys to the reference type names listed. The shown methods
        /// do not read it.
        /// </summary>
        public readonly Dictionary<string, string> REFERENCE_TYPE_DICTIONARY = new Dictionary<string, string>()
            {
                {"0F15ADB1334C4F56A00144ADF5F5079A","StandardTCS"},
                {"8647FFF6537145499AEDA8238BDF37F5","StandardTCB"},
                {"00475EDF9FB3470C8DC814A30593924B","SPRT"},
                {"89852FE28CE446F4AF03A4EFFDBD6D82","CVD"}
            };

        /// <summary>
        /// 从设备获取数据
        /// </summary>
        private void GetCalibratorData()
        {
            // Refresh handler. A null device object gets a combined "not scanned / check
            // connection" message, and nothing else happens.
            if (ATC2deviceInstance != null)
            {
                // Stays false if IsExist throws, so the "check connection and power" message also
                // appears after an exception.
                bool isExit = false;
                // The toolbar is disabled only while this synchronous part runs. The finally block
                // turns it back on as soon as the thread has started, not when the reading ends.
                EnableToolbar = false;
                try
                {
                    isExit = ATC2deviceInstance.IsExist();

                    if (isExit)
                    {
                        // SN and Version are read synchronously on the UI thread. If
                        // IsVersionTooLow returns true, this method does nothing more and shows no
                        // message of its own.
                        SN = ATC2deviceInstance.GetSerialNumber().Result;
                        Version = ATC2deviceInstance.GetVersion().Result;
                        if (!IsVersionTooLow(Version))
                        {
                            // The dialog view model is seeded with the current mode flags, so the
                            // dialog opens on the query kind already in use.
                            QueryConditionVM = new TaskKindSelectViewModel(IsUTC, QueryTestResult, QueryDUT, QueryReferenseSensor);
                            // ShowView returns a nullable result. Only an explicit true, meaning
                            // the dialog was confirmed, starts a read, and cancelling or closing
                            // leaves the current lists as they were.
                            if (ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.ATC2TaskImportAssistant.TaskKindSelectView", QueryConditionVM, null) == true)
                            {
                                SaveDUTWhileSaveRecord = QueryConditionVM.SaveDUTWhileSaveRecord;
                                // Status, init hint and cursor are set on the UI thread before the
                                // thread starts, so the busy state shows at once.
                                StatusFlag = 0;//读取数据
                                IsShowInitUI = false;
                                CoursorFlag = true;
                                // The mode flags are copied from the dialog so that
                                // HasSelectedData and CanSelect follow the newly chosen query
                                // kind.
                                QueryTestResult = QueryConditionVM.QueryTestResult;
                                QueryDUT = QueryConditionVM.QueryDUT;
                                QueryReferenseSensor = QueryConditionVM.QueryReferenceSensor;
                                // Reading runs off the UI thread. The branch order (record, then
                                // DUT, then reference) means only one kind is read even if the
                                // dialog set more than one flag.
                                Thread thread = new Thread(() =>
                                {
                                    try
                                    {
                                        if (queryConditionVM.QueryTestResult)
                                        {
                                            GetCalibratorResultData(this.queryConditionVM);
                                        }
                                        else if (queryConditionVM.QueryDUT)
                                        {
                                            GetDUTData(this.queryConditionVM);
                                        }
                                        else if (queryConditionVM.QueryReferenceSensor)
                                        {
                                            GetTemperatureSensor(this.queryConditionVM);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Reading failures are logged, not shown to the user. The
                                        // finally block still resets the status to 1 and clears
                                        // the busy cursor, so the UI never stays in the waiting
                                        // state.
                                        Cal2Logger.Instance.Exception(ex);
                                    }
                                    finally
                                    {
                                        StatusFlag = 1;
                                        CoursorFlag = false;
                                        try
                                        {
                                            // Any error from closing the device is ignored, so it
                                            // cannot hide the reset above.
                                            ATC2deviceInstance.Close();
                                        }
                                        catch
                                        {
                                        }
                                    }
                                });
                                // Gives the worker thread the UI culture, so the localized text
                                // that the StatusFlag setter looks up on this thread matches the
                                // rest of the screen.
                                LanguageHelper.Instance.SetNonUIThreadCulture(thread);
                                // A background thread does not keep the process alive if the
                                // application exits during a read.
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
                    this.EnableToolbar = true;
                }

                // Shown when IsExist returned false or threw. It is not shown when the version
                // check or the dialog stops the flow.
                if (!isExit)
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    string.Format("{0}\r\n{1}", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE"),
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON")));
            }
        }

        /// <summary>
        /// 取校准器上的校准结果数据
        /// </summary>
        private void GetCalibratorResultData(TaskKindSelectViewModel searchVM)
        {
            // Runs on the background thread. The bound collection and its view are replaced on the
            // UI thread first, so old rows disappear even if the device then returns nothing.
            DispatcherInvoke(() =>
                {
                    this.TestResults = new ObservableCollection<ATC2TestResult>();
                    this.GroupedTestResultList = new ListCollectionView(this.TestResults);
                });

            DIResultSearchCandition condition = new DIResultSearchCandition();
            // Blank or whitespace-only search fields are sent as empty strings rather than null.
            if (string.IsNullOrWhiteSpace(searchVM.DeviceName)) condition.DeviceName = ""; else condition.DeviceName = searchVM.DeviceName;
            if (string.IsNullOrWhiteSpace(searchVM.DeviceNo)) condition.DeviceSN = ""; else condition.DeviceSN = searchVM.DeviceNo;
            if (string.IsNullOrWhiteSpace(searchVM.TaskName)) condition.TestName = ""; else condition.TestName = searchVM.TaskName;
            // Null means no result-type filter. It stays null when data-type filtering is off, or
            // when both or neither of AsFound and AsLeft are ticked. For example, only AsFound
            // ticked gives AsFound.
            condition.ResultType = null;
            if (searchVM.IsEnableDataType)
            {
                if (searchVM.QueryAsFoundData && searchVM.QueryAsLeftData)
                {
                }
                else if (searchVM.QueryAsFoundData)
                {
                    condition.ResultType = Selbera.Comm.Devices.ATC.Task.Types.TResultType.AsFound;//表示AsFound数据
                }
                else if (searchVM.QueryAsLeftData)
                {
                    condition.ResultType = Selbera.Comm.Devices.ATC.Task.Types.TResultType.AsLeft;//表示AsLeft数据
                }
            }
            // The time range applies only when enabled. IsPassed is set to true only when
            // IsExecuted is ticked, and otherwise keeps the condition's default.
            if (searchVM.IsEnableUpdateTime)
            {
                condition.ExecutedStartTime = searchVM.UpdateStartTimes;
                condition.ExecutedEndTime = searchVM.UpdateEndTimes;
                if (searchVM.IsExecuted) condition.IsPassed = true;
            }
            if (searchVM.IsEnableLatestCount) condition.LatestCount = searchVM.LatestCounts;
            condition.DeviceCategory = new List<int>();
            // Only type nodes that are explicitly checked count. A null (indeterminate) or false
            // IsChecked is skipped, as is a node whose DataContext is not a UUTType. Each match is
            // turned into a device category number through GetT01InstrumentCategory.
            foreach (UUTClassificationsTreeviewNode uutTypeClification in searchVM.UUTTypeNodeList)
            {
                foreach (UUTTypeTreeviewNode subNode in uutTypeClification.Nodes)
                {
                    if (subNode.IsChecked.HasValue && subNode.IsChecked.Value && subNode.DataContext is UUTType)
                    {
                        condition.DeviceCategory.Add(
                            (int)GetT01InstrumentCategory(subNode.DataContext as UUTType));
                    }
                }
            }

            // The count is asked for first, and then all headers from offset 0 up to that count
            // are fetched in one request. An incorrect response or a count of zero leaves the list
            // empty, because it was cleared above.
            iResponse<int> countResponse = ATC2deviceInstance.GetResultCount(condition);
            if (countResponse.IsCorrect)
            {
                if (countResponse.Result > 0)
                {
                    iResponse<List<DIResult>> deviceResponse = ATC2deviceInstance.GetResultHeaders(condition, 0, countResponse.Result);
                    foreach (DIResult result in deviceResponse.Result)
                    {
                        // Every row starts selected, so Import and Delete are enabled as soon as
                        // rows arrive. ResultType 0 maps to AsFound, and any other value maps to
                        // AsLeft. Numeric IDs are kept as strings.
                        ATC2TestResult acalResult = new ATC2TestResult();
                        acalResult.IsSelected = true;
                        acalResult.Category = result.Category;
                        acalResult.DeviceType = GetACalUUTType(result.Category);
                        acalResult.TaskName = result.TaskName;
                        acalResult.CalDate = result.ExecuteDateTime;
                        acalResult.DeviceName = result.DUTName;
                        acalResult.DeviceID = result.DUTId.ToString();
                        acalResult.DeviceNo = result.DUTSN;
                        acalResult.DataType = result.ResultType == 0 ? TestDataType.AsFound : TestDataType.AsLeft;
                        acalResult.Pass = result.IsPassed;
                        acalResult.ResultID = result.Id.ToString();
                        // Each row is added on the UI thread because the collection is bound.
                        // acalResult is declared inside the loop, so each queued add captures its
                        // own row.
                        DispatcherInvoke(() =>
                        {
                            this.TestResults.Add(acalResult);
                        });
                    }
                    // Runs once after all rows are queued, to rebuild the view over the filled
                    // collection.
                    RefreshTestResults();
                }
            }
        }

        private void RefreshTestResults()
        {
            // A new ListCollectionView is made over the current TestResults, because the
            // collection object was replaced at the start of the read. It is then passed to
            // RefreshData with the DeviceType.Name and DeviceType.UUTTypeID property paths.
            DispatcherInvoke(() =>
            {
                this.GroupedTestResultList = new ListCollectionView(this.TestResults);
                RefreshData(
                    this.GroupedTestResultList,
                    "DeviceType.Name",
                    "DeviceType.UUTTypeID",
                    null);
            });
        }

        /// <summary>
        /// 从设备获取仪器数据
        /// </summary>
        private void GetDUTData(TaskKindSelectViewModel searchVM)
        {
            // Runs on the background thread, following the same pattern as the result read. The
            // DUT collection and its view are replaced on the UI thread before the query starts.
            DispatcherInvoke(() =>
            {
                this.DutList = new ObservableCollection<ATC2DutData>();
                this.GroupedDUTList = new ListCollectionView(this.DutList);
            });

            // The instrument condition has no result-type or pass filter. Only name, serial
            // number, update time range, latest count and categories are set, and blank text is
            // sent as an empty string.
            DIInstrumentSearchCandition condition = new DIInstrumentSearchCandition();
            if (string.IsNullOrWhiteSpace(searchVM.DeviceName)) condition.Name = ""; else condition.Name = searchVM.DeviceName;
            if (string.IsNullOrWhiteSpace(searchVM.DeviceNo)) condition.Sn = ""; else condition.Sn = searchVM.DeviceNo;
            if (searchVM.IsEnableUpdateTime)
            {
                condition.UpdateStartTime = searchVM.UpdateStartTimes;
                condition.UpdateEndTime = searchVM.UpdateEndTimes;
            }
            if (searchVM.IsEnableLatestCount) condition.LatestCount = searchVM.LatestCounts;

            // Category filtering follows the same rule as for results: only explicitly checked
            // UUTType nodes count, converted through GetT01InstrumentCategory.
            condition.Categorys = new List<int>();
            foreach (UUTClassificationsTreeviewNode uutTypeClification in searchVM.UUTTypeNodeList)
            {
                foreach (UUTTypeTreeviewNode subNode in uutTypeClification.Nodes)
                {
                    if (subNode.IsChecked.HasValue && subNode.IsChecked.Value && subNode.DataContext is UUTType)
                    {
                        condition.Categorys.Add(
                            (int)GetT01InstrumentCategory(subNode.DataContext as UUTType));
                    }
                }
            }

            // Count first, then every header from offset 0 to that count in one request. An
            // incorrect response or a count of zero leaves DutList empty.
            iResponse<int> countResponse = ATC2deviceInstance.GetInstrumentCount(condition);
            if (countResponse.IsCorrect)
            {
                if (countResponse.Result > 0)
                {
                    iResponse<List<DIInstrumentHeader>> deviceResponse = ATC2deviceInstance.GetInstrumentHeaders(condition, 0, countResponse.Result);
                    foreach (DIInstrumentHeader instrument in deviceResponse.Result)
                    {
                        // Each instrument row starts selected, and its numeric ID is stored as a
                        // string. Each add is queued separately on the UI thread.
                        ATC2DutData acalDut = new ATC2DutData();
                        acalDut.IsSelected = true;
                        acalDut.Category = instrument.Category;
                        acalDut.DeviceType = GetACalUUTType(instrument.Category);
                        acalDut.CreateDate = instrument.CreateTime;
                        acalDut.UpdateDate = instrument.UpdateTime;
                        acalDut.DeviceName = instrument.Name;
                        acalDut.DeviceID = instrument.Id.ToString();
                        acalDut.DeviceNo = instrument.SN;
                        DispatcherInvoke(() =>
                        {
                            this.DutList.Add(acalDut);
                        });
                    }
                    // Rebuilds the grouped view once, after all instrument rows have been queued.
                    RefreshDutData();
                }
            }
        }

        private void RefreshDutData()
        {
            // A new view is made over the replaced DutList and passed to RefreshData with the same
            // property paths as the result list.
            DispatcherInvoke(() =>
            {
                this.GroupedDUTList = new ListCollectionView(this.DutList);
                RefreshData(
                    this.GroupedDUTList,
                    "DeviceType.Name",
                    "DeviceType.UUTTypeID",
                    null);
            });
        }
        #endregion
    }
}
