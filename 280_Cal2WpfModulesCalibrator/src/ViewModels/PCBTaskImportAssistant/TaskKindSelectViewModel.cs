/*
 * Backs a dialog where the user picks what to query for a task import and which filters to apply:
 * a query mode, update and create time ranges, a latest-record count, data types, device and task
 * names, unit types from a checkable tree, and sensor types. The constructor fills in defaults and
 * then overrides them with values saved in an INI file. OK writes the current choices back to the
 * "Config" section of that file and closes the dialog with true. Exit closes it with false and
 * writes nothing. The three Query mode flags act as a radio group, kept consistent by their
 * setters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    /// <summary>
    /// 校验类型选择
    /// </summary>
    public class TaskKindSelectViewModel : Cal2.Windows.Mvvm.ViewModel
    {

        /// <summary>
        /// Bound to OK, which saves every choice to the INI file before closing, so the next dialog
        /// opens with the same settings.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Bound to Exit, which closes without writing, so edits made in this session are dropped.
        /// </summary>
        public IDelegateCommand ExitCommand { get; private set; }

        #region 辅助文件相关

        /// <summary>
        /// 导入任务辅助文件
        /// </summary>
        string ImportTaskAssistFile { get; set; }

        /// <summary>
        /// 历史记录单导入时保存受检表至系统
        /// </summary>
        private bool _SaveDUTWhileSaveRecord = false;

        /// <summary>
        /// Read from the file only when its stored value is non-empty; written on every OK as
        /// "True" or "False".
        /// </summary>
        public bool SaveDUTWhileSaveRecord
        {
            get { return _SaveDUTWhileSaveRecord; }
            set { SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord); }
        }
        #endregion

        #region 属性选择1

        private bool _QueryTestResult;

        /// <summary>
        /// 校验数据
        /// </summary>
        public bool QueryTestResult
        {
            get { return _QueryTestResult; }
            set
            {
                // The other two flags are cleared only when this one turns true and its value
                // actually changed, so at most one of the three stays true. Setting it to false
                // clears nothing, which allows all three to be false.
                if (SetPropertyValue(ref _QueryTestResult, value, () => QueryTestResult))
                {
                    if (value)
                    {
                        // Each cleared setter receives false and so does not cascade further,
                        // which keeps the mutual updates from recursing.
                        this.QueryReferenceSensor = this.QueryDUT = false;
                    }
                }
            }
        }

        private bool _QueryReferenceSensor;

        /// <summary>
        /// 检定分机
        /// </summary>
        public bool QueryReferenceSensor
        {
            get { return _QueryReferenceSensor; }
            set
            {
                // Same exclusive-choice rule as QueryTestResult: turning this on switches the
                // other two off.
                if (SetPropertyValue(ref _QueryReferenceSensor, value, () => QueryReferenceSensor ))
                {
                    if (value)
                    {
                        this.QueryTestResult = this.QueryDUT = false;
                    }
                }
            }
        }

        private bool _QueryDUT;

        /// <summary>
        /// 受检表
        /// </summary>
        public bool QueryDUT
        {
            get { return _QueryDUT; }
            set
            {
                // Same exclusive-choice rule: turning this on clears QueryTestResult and
                // QueryReferenceSensor.
                if (SetPropertyValue(ref _QueryDUT, value, () => QueryDUT))
                {
                    if (value)
                    {
                        this.QueryTestResult = this.QueryReferenceSensor = false;
                    }
                }
            }
        }
        #endregion

        #region 时间选择

        private bool _IsEnableUpdateTime = false;

        public bool IsEnableUpdateTime
        {
            get { return _IsEnableUpdateTime; }
            set { SetPropertyValue(ref _IsEnableUpdateTime, value, () => IsEnableUpdateTime); }
        }

        /// <summary>
        /// The range defaults run from seven days ago to tomorrow, both at midnight, and are set
        /// only in the constructor; this class never reads them from or writes them to the file.
        /// </summary>
        private DateTime? _UpdateStartTimes;

        public DateTime? UpdateStartTimes
        {
            get { return _UpdateStartTimes; }
            set { SetPropertyValue(ref _UpdateStartTimes, value, () => UpdateStartTimes); }
        }

        private DateTime? _UpdateEndTimes;

        public DateTime? UpdateEndTimes
        {
            get { return _UpdateEndTimes; }
            set { SetPropertyValue(ref _UpdateEndTimes, value, () => UpdateEndTimes); }
        }

        /// <summary>
        /// Loaded from the file on every open, but OK saves it only while IsEnableUpdateTime is
        /// true.
        /// </summary>
        private bool _IsExecuted = false;

        /// <summary>
        /// 是否已执行
        /// </summary>
        public bool IsExecuted
        {
            get { return _IsExecuted; }
            set { SetPropertyValue(ref _IsExecuted, value, () => IsExecuted); }
        }

        private bool _IsEnableCreateTime = false;

        public bool IsEnableCreateTime
        {
            get { return _IsEnableCreateTime; }
            set { SetPropertyValue(ref _IsEnableCreateTime, value, () => IsEnableCreateTime); }
        }

        private DateTime? _CreateStartTimes;

        public DateTime? CreateStartTimes
        {
            get { return _CreateStartTimes; }
            set { SetPropertyValue(ref _CreateStartTimes, value, () => CreateStartTimes); }
        }

        private DateTime? _CreateEndTimes;

        public DateTime? CreateEndTimes
        {
            get { return _CreateEndTimes; }
            set { SetPropertyValue(ref _CreateEndTimes, value, () => CreateEndTimes); }
        }

        private bool _IsEnableLatestCount = false;

        public bool IsEnableLatestCount
        {
            get { return _IsEnableLatestCount; }
            set { SetPropertyValue(ref _IsEnableLatestCount, value, () => IsEnableLatestCount); }
        }

        /// <summary>
        /// Stays 0 unless the file holds a value that parses as an int; OK saves it only while
        /// IsEnableLatestCount is true.
        /// </summary>
        private int _LatestCounts;

        public int LatestCounts
        {
            get { return _LatestCounts; }
            set { SetPropertyValue(ref _LatestCounts, value, () => LatestCounts); }
        }
        #endregion

        #region 被选中的受检表类型

        /// <summary>
        /// Built by UUTTypeTreeViewHelper in the constructor; its check marks are the real
        /// selection that OK turns back into SelectedUUTTypeIDList.
        /// </summary>
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;

        /// <summary>
        /// 受检表类型列表
        /// </summary>
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, () => UUTTypeNodeList); }
        }

        /// <summary>
        /// Holds the IDs that were restored from the file, or collected from the tree on OK, in the
        /// same comma-separated form the file stores.
        /// </summary>
        private List<string> _SelectedUUTTypeIDList;

        /// <summary>
        /// 受检表类型
        /// </summary>
        public List<string> SelectedUUTTypeIDList
        {
            get { return _SelectedUUTTypeIDList; }
            set { SetPropertyValue(ref _SelectedUUTTypeIDList, value, () => SelectedUUTTypeIDList); }
        }

        private string _DeviceName;

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetPropertyValue(ref _DeviceName, value, () => DeviceName); }
        }

        private string _DeviceNo;

        /// <summary>
        /// 设备编号
        /// </summary>
        public string DeviceNo
        {
            get { return _DeviceNo; }
            set { SetPropertyValue(ref _DeviceNo, value, () => DeviceNo); }
        }

        private string _TaskName;

        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName
        {
            get { return _TaskName; }
            set { SetPropertyValue(ref _TaskName, value, () => TaskName); }
        }
        #endregion

        /// <summary>
        /// Gates whether OK saves QueryAsFoundData and QueryAsLeftData; when off, their earlier
        /// stored values stay in the file.
        /// </summary>
        private bool _IsEnableDataType = false;

        /// <summary>
        /// 是否启用数据供应单类型
        /// </summary>
        public bool IsEnableDataType
        {
            get { return _IsEnableDataType; }
            set { SetPropertyValue(ref _IsEnableDataType, value, () => IsEnableDataType); }
        }

        private bool _QueryAsFoundData = false;

        /// <summary>
        /// 初始数据
        /// </summary>
        public bool QueryAsFoundData
        {
            get { return _QueryAsFoundData; }
            set { SetPropertyValue(ref _QueryAsFoundData, value, () => QueryAsFoundData); }
        }

        private bool _QueryAsLeftData = false;

        /// <summary>
        /// 最终数据
        /// </summary>
        public bool QueryAsLeftData
        {
            get { return _QueryAsLeftData; }
            set { SetPropertyValue(ref _QueryAsLeftData, value, () => QueryAsLeftData); }
        }

        #region 传感器类型

        /// <summary>
        /// Gates the five sensor flags both ways: they are loaded only when this is true in the
        /// file and saved only when it is true on OK.
        /// </summary>
        private bool _IsEnableSensorType = false;

        /// <summary>
        /// 是否启用传感器类型
        /// </summary>
        public bool IsEnableSensorType
        {
            get { return _IsEnableSensorType; }
            set { SetPropertyValue(ref _IsEnableSensorType, value, () => IsEnableSensorType); }
        }

        private bool _QuerySTCSensor;

        /// <summary>
        /// 标准铂热电阻
        /// </summary>
        public bool QuerySTCSensor
        {
            get { return _QuerySTCSensor; }
            set { SetPropertyValue(ref _QuerySTCSensor, value, () => QuerySTCSensor); }
        }

        private bool _QueryBTCSensor;

        /// <summary>
        /// 二等标准铂热电阻
        /// </summary>
        public bool QueryBTCSensor
        {
            get { return _QueryBTCSensor; }
            set { SetPropertyValue(ref _QueryBTCSensor, value, () => QueryBTCSensor); }
        }

        private bool _QueryITS90Sensor;

        /// <summary>
        /// 国际温标(ITS-90)
        /// </summary>
        public bool QueryITS90Sensor
        {
            get { return _QueryITS90Sensor; }
            set { SetPropertyValue(ref _QueryITS90Sensor, value, () => QueryITS90Sensor); }
        }

        private bool _QueryCVDSensor;

        public bool QueryCVDSensor
        {
            get { return _QueryCVDSensor; }
            set { SetPropertyValue(ref _QueryCVDSensor, value, () => QueryCVDSensor); }
        }

        private bool _QuerySmartSensor;

        public bool QuerySmartSensor
        {
            get { return _QuerySmartSensor; }
            set { SetPropertyValue(ref _QuerySmartSensor, value, () => QuerySmartSensor); }
        }
        #endregion

        /// <summary>
        /// The three arguments set the initial query mode. Because each true setter clears the
        /// others, the order of assignment decides ties: passing true for both isQueryTestResult
        /// and isQueryDUT leaves only QueryDUT true.
        /// </summary>
        public TaskKindSelectViewModel(bool isQueryTestResult, bool isQueryDUT, bool isQueryReferenseSensor)
        {
            this.OKCommand = new DelegateCommand(this.OK);
            this.ExitCommand = new DelegateCommand(this.Exit);

            this.QueryTestResult = isQueryTestResult;
            this.QueryDUT = isQueryDUT;
            this.QueryReferenceSensor = isQueryReferenseSensor;

            // The tree is built before the file is read, so the saved IDs below have nodes to
            // check.
            this.UUTTypeNodeList = UUTTypeTreeViewHelper.GetATC2CalibratorCalTaskUUTTypeNodeList(false);

            this.ImportTaskAssistFile = Cal2FileSystem.Instance.ImportPCBTaskAssistFile;

            // The window starts at midnight seven days back and ends at midnight tomorrow. A run
            // at 15:30 gives a start seven days earlier at 00:00 and an end at 00:00 of the next
            // day, so the whole of today is included.
            DateTime? dataTime = DateTime.Now.AddDays(-7).Date;
            this.UpdateStartTimes = dataTime;
            this.CreateStartTimes = dataTime;

            dataTime = DateTime.Now.AddDays(+1).Date;
            this.UpdateEndTimes = dataTime;
            this.CreateEndTimes = dataTime;

            // Any exception inside this block stops loading at that point. Values already assigned
            // keep their loaded state, later ones keep their defaults, and the empty catch means
            // the dialog still opens.
            try
            {
                // With no file, for example on first use, every option keeps the defaults set
                // above.
                if (File.Exists(this.ImportTaskAssistFile))
                {
                    this.IsEnableUpdateTime = this.GetBooleanConfig("IsEnableUpdateTime");
                    this.IsEnableCreateTime = this.GetBooleanConfig("IsEnableCreateTime");
                    this.IsExecuted = this.GetBooleanConfig("IsExecuted");

                    this.IsEnableLatestCount = this.GetBooleanConfig("IsEnableLatestCount");

                    int latestCounts;
                    // A missing or non-numeric entry leaves LatestCounts at its current value
                    // rather than failing the load.
                    if (int.TryParse(INIFile.ReadINIValue(this.ImportTaskAssistFile, "Config", "LatestCounts"), out latestCounts))
                    {
                        this.LatestCounts = latestCounts;
                    }

                    // Unlike the GetBooleanConfig calls, bool.Parse throws on a value it cannot
                    // parse, which ends the load here through the catch below.
                    this.IsEnableDataType = bool.Parse(INIFile.ReadINIValue(this.ImportTaskAssistFile, "Config", "IsEnableDataType"));
                    this.QueryAsFoundData = this.GetBooleanConfig("QueryAsFoundData");
                    this.QueryAsLeftData = this.GetBooleanConfig("QueryAsLeftData");

                    this.DeviceName = INIFile.ReadINIValue(this.ImportTaskAssistFile, "Config", "DeviceName");
                    this.DeviceNo = INIFile.ReadINIValue(this.ImportTaskAssistFile, "Config", "DeviceNo");
                    this.TaskName = INIFile.ReadINIValue(this.ImportTaskAssistFile, "Config", "TaskName");

                    string savedutinihelp = INIFile.ReadINIValue(this.ImportTaskAssistFile, "Config", "SaveDUTWhileSaveRecord");
                    // An empty stored value keeps the default false; a non-empty value that is not
                    // a boolean throws and ends the load.
                    if (!string.IsNullOrEmpty(savedutinihelp)) SaveDUTWhileSaveRecord = bool.Parse(savedutinihelp);

                    // Reverses the string.Join in OK: a stored "a,b" becomes the list ["a","b"],
                    // and those IDs are then checked in the tree.
                    string[] selectedUUTTypeIDList = INIFile.ReadINIValue(ImportTaskAssistFile, "Config", "SelectedUUTTypeIDList").Split(',');
                    if (selectedUUTTypeIDList != null && selectedUUTTypeIDList.Length > 0)
                    {
                        this.SelectedUUTTypeIDList = new List<string>(selectedUUTTypeIDList);
                        UUTTypeTreeViewHelper.SetIsCheckedUUTTypeIDList(this.UUTTypeNodeList, SelectedUUTTypeIDList);
                    }

                    this.IsEnableSensorType = this.GetBooleanConfig("IsEnableSensorType");
                    // The sensor flags are loaded only when the saved section switch is on;
                    // otherwise they stay false even if the file holds true for them.
                    if (this.IsEnableSensorType)
                    {
                        this.QuerySTCSensor = this.GetBooleanConfig("QuerySTCSensor");
                        this.QueryBTCSensor = this.GetBooleanConfig("QueryBTCSensor");
                        this.QueryITS90Sensor = this.GetBooleanConfig("QueryITS90Sensor");
                        this.QueryCVDSensor = this.GetBooleanConfig("QueryCVDSensor");
                        this.QuerySmartSensor = this.GetBooleanConfig("QuerySmartSensor");
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads the key from the "Config" section of the assist file. bool.TryParse accepts "True"
        /// or "false" in any letter case, and it leaves the result false when the text is missing
        /// or malformed, such as "yes", so a bad entry reads as false instead of throwing.
        /// </summary>
        public bool GetBooleanConfig(string key)
        {
            bool boolValue;
            bool.TryParse(INIFile.ReadINIValue(this.ImportTaskAssistFile, "Config", key), out boolValue);
            return boolValue;
        }
        #region Event

        /// <summary>
        /// Saves the dialog's state to the assist file and then closes it. Keys written under a
        /// false switch are skipped, so their earlier values survive for the next load.
        /// </summary>
        private void OK()
        {
            // Writes QueryMode 0, 1 or 2 for test results, reference sensor or unit respectively.
            // The setters allow at most one true flag, so at most one write happens. If none is
            // true, the stored QueryMode is left as it was.
            if (this.QueryTestResult)
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "QueryMode", "0");
            if (this.QueryReferenceSensor)
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "QueryMode", "1");
            if (this.QueryDUT)
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "QueryMode", "2");

            // Booleans are written with ToString as "True" or "False", which GetBooleanConfig and
            // bool.Parse read back.
            INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "IsEnableUpdateTime", this.IsEnableUpdateTime.ToString());
            INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "IsEnableCreateTime", this.IsEnableCreateTime.ToString());

            INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "IsEnableLatestCount", this.IsEnableLatestCount.ToString());
            INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "IsEnableDataType", this.IsEnableDataType.ToString());

            // IsExecuted is saved only alongside an enabled update-time filter, although the
            // constructor reads it regardless of that switch.
            if (this.IsEnableUpdateTime)
            {
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "IsExecuted", this.IsExecuted.ToString());
            }

            if (this.IsEnableLatestCount)
            {
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "LatestCounts", this.LatestCounts.ToString());
            }

            if (this.IsEnableDataType)
            {
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "QueryAsFoundData", this.QueryAsFoundData.ToString());
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "QueryAsLeftData", this.QueryAsLeftData.ToString());
            }

            // The text fields are written whatever their content; after the next load an empty
            // entry comes back as whatever INIFile.ReadINIValue returns for it.
            INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "DeviceName", this.DeviceName);
            INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "DeviceNo", this.DeviceNo);
            INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "TaskName", this.TaskName);

            INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "SaveDUTWhileSaveRecord", this.SaveDUTWhileSaveRecord.ToString());

            INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "IsEnableSensorType", this.IsEnableSensorType.ToString());
            if(this.IsEnableSensorType)
            {
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "QuerySTCSensor", this.QuerySTCSensor.ToString());
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "QueryBTCSensor", this.QueryBTCSensor.ToString());
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "QueryITS90Sensor", this.QueryITS90Sensor.ToString());
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "QueryCVDSensor", this.QueryCVDSensor.ToString());
                INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "QuerySmartSensor", this.QuerySmartSensor.ToString());
            }

            // The list is rebuilt from the tree's current check marks instead of reusing the one
            // loaded at startup, so ticks the user changed in the dialog are what gets saved.
            this.SelectedUUTTypeIDList = new List<string>();
            UUTTypeTreeViewHelper.GetIsCheckedUUTTypeIDList(this.UUTTypeNodeList, this.SelectedUUTTypeIDList);
            // Stored comma-joined, for example "a,b", which the constructor splits back on commas.
            INIFile.WriteINIValue(this.ImportTaskAssistFile, "Config", "SelectedUUTTypeIDList", string.Join(",", SelectedUUTTypeIDList));

            // Called last, so the dialog closes only after every write above has been attempted;
            // true marks the close as a confirmation.
            this.RaiseCloseRequest(true);
        }

        private void Exit()
        {
            // Passes false so the caller can tell this close from OK's; nothing is written to the
            // file.
            this.RaiseCloseRequest(false);
        }

        #endregion
    }
}
