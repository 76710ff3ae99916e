/*
 * Backs a dialog that picks which kind of task data to import and with which filters, and
 * remembers those choices between sessions in a config file under the "Config" section. The
 * constructor sets defaults, then overwrites them from the file if it exists, using
 * GetBooleanConfig and direct INI reads. OK writes the current choices back and closes the dialog
 * with true. Exit closes it with false and writes nothing. Three query modes (test result,
 * reference sensor, DUT) exclude one another through their setters.
 */
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    /// <summary>
    /// View model for the task-kind selection dialog; the view binds to its properties and the two
    /// commands.
    /// </summary>
    public class TaskKindSelectViewModel:ViewModel
    {
        #region Public Properties

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        /// <summary>
        /// Loaded only when the stored text is non-empty, and always written by OK.
        /// </summary>
        public bool SaveDUTWhileSaveRecord
        {
            get { return _SaveDUTWhileSaveRecord; }
            set { SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord); }
        }
        public bool QueryTestResult
        {
            get { return _QueryTestResult; }
            set
            {
                // The body runs only when SetPropertyValue reports a change, so assigning the same
                // value does not clear the other modes.
                if(SetPropertyValue(ref _QueryTestResult, value, () => QueryTestResult))
                {
                    if(value)
                    {
                        // Turning this mode on clears the other two, keeping at most one query
                        // mode true. Clearing them does not cascade, because each of those setters
                        // only clears others when its new value is true.
                        QueryReferenceSensor = QueryDUT = false;
                    }
                }
            }
        }

        public bool QueryReferenceSensor
        {
            get { return _QueryReferenceSensor; }
            set
            {
                if(SetPropertyValue(ref _QueryReferenceSensor, value, () => QueryReferenceSensor))
                {
                    if(value)
                    {
                        // Same exclusion rule as QueryTestResult: turning this on switches off the
                        // test-result and DUT modes.
                        QueryTestResult = QueryDUT = false;
                    }
                }
            }
        }

        public bool QueryDUT
        {
            get { return _QueryDUT; }
            set
            {
                if(SetPropertyValue(ref _QueryDUT, value, () => QueryDUT))
                {
                    if(value)
                    {
                        // Same exclusion rule: turning DUT on switches off the test-result and
                        // reference-sensor modes.
                        QueryTestResult = QueryReferenceSensor = false;
                    }
                }
            }
        }

        public bool IsEnableUpdateTime
        {
            get { return _IsEnableUpdateTime; }
            set
            {
                SetPropertyValue(ref _IsEnableUpdateTime, value, "IsEnableUpdateTime");
            }
        }
        public DateTime? UpdateStartTimes
        {
            get { return _UpdateStartTimes; }
            set { SetPropertyValue(ref this._UpdateStartTimes, value, "UpdateStartTimes"); }
        }
        public DateTime? UpdateEndTimes
        {
            get { return this._UpdateEndTimes; }
            set { SetPropertyValue(ref this._UpdateEndTimes, value, "UpdateEndTimes"); }
        }

        public bool IsExecuted
        {
            get { return _IsExecuted; }
            set
            {
                SetPropertyValue(ref _IsExecuted, value, "IsExecuted");
            }
        }

        public bool IsEnableCreateTime
        {
            get { return _IsEnableCreateTime; }
            set
            {
                SetPropertyValue(ref _IsEnableCreateTime, value, "IsEnableCreateTime");
            }
        }


        public DateTime? CreateStartTimes
        {
            get { return _CreateStartTimes; }
            set { SetPropertyValue(ref this._CreateStartTimes, value, "CreateStartTimes"); }
        }
        public DateTime? CreateEndTimes
        {
            get { return this._CreateEndTimes; }
            set { SetPropertyValue(ref this._CreateEndTimes, value, "CreateEndTimes"); }
        }

        public bool IsEnableLatestCount
        {
            get { return _IsEnableLatestCount; }
            set
            {
                SetPropertyValue(ref _IsEnableLatestCount, value, "IsEnableLatestCount");
            }
        }

        /// <summary>
        /// Restored from the file only when the stored text parses as an int, otherwise it keeps
        /// its default of 0.
        /// </summary>
        public int LatestCounts
        {
            get { return this._LatestCounts; }
            set { SetPropertyValue(ref this._LatestCounts, value, "LatestCounts"); }
        }

        /// <summary>
        /// TreeView项列表
        /// </summary>
        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, "UUTTypeNodeList"); }
        }
        /// <summary>
        /// Filled from the comma-separated "SelectedUUTTypeIDList" entry on load and rebuilt from
        /// the checked tree nodes in OK, so an ID containing a comma would not round-trip.
        /// </summary>
        public List<string> SelectedUUTTypeIDList
        {
            get { return _SelectedUUTTypeIDList; }
            set { SetPropertyValue(ref _SelectedUUTTypeIDList, value, "SelectedUUTTypeIDList"); }
        }

        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetPropertyValue(ref _DeviceName, value, () => DeviceName); }
        }

        public string DeviceNo
        {
            get { return _DeviceNo; }
            set { SetPropertyValue(ref _DeviceNo, value, () => DeviceNo); }
        }

        public string TaskName
        {
            get { return _TaskName; }
            set { SetPropertyValue(ref _TaskName, value, () => TaskName); }
        }

        public bool IsEnableDataType
        {
            get { return _IsEnableDataType; }
            set { this.SetPropertyValue(ref _IsEnableDataType, value, () => IsEnableDataType); }
        }

        public bool QueryAsFoundData
        {
            get { return _QueryAsFoundData; }
            set { SetPropertyValue(ref _QueryAsFoundData, value, () => QueryAsFoundData); }
        }

        public bool QueryAsLeftData
        {
            get { return _QueryAsLeftData; }
            set { SetPropertyValue(ref _QueryAsLeftData, value, () => QueryAsLeftData); }
        }

        public bool IsEnableSensorType
        {
            get { return _IsEnableSensorType; }
            set { this.SetPropertyValue(ref _IsEnableSensorType, value, () => IsEnableSensorType); }
        }

        public bool QueryITS90Sensor
        {
            get { return _QueryITS90Sensor; }
            set { SetPropertyValue(ref _QueryITS90Sensor, value, () => QueryITS90Sensor); }
        }

        public bool QueryCVDSensor
        {
            get { return _QueryCVDSensor; }
            set { SetPropertyValue(ref _QueryCVDSensor, value, () => QueryCVDSensor); }
        }

        public bool QuerySmartSensor
        {
            get { return _QuerySmartSensor; }
            set { SetPropertyValue(ref _QuerySmartSensor, value, () => QuerySmartSensor); }
        }

        #endregion

        #region Contrstuctor

        public TaskKindSelectViewModel(bool isQueryTestResult,bool isQueryDUT,bool isQueryReferenseSensor)
        {
            OKCommand = new DelegateCommand(OK);
            ExitCommand = new DelegateCommand(Exit);

            // The three flags are applied in this order and each true one clears the others, so
            // the last true flag wins. For example, with test result and DUT both true,
            // QueryTestResult becomes true, then QueryDUT = true clears it, and the final false
            // for the reference sensor changes nothing, leaving DUT mode.
            QueryTestResult = isQueryTestResult;
            QueryDUT = isQueryDUT;
            QueryReferenceSensor = isQueryReferenseSensor;
            // The tree must exist before the stored UUT IDs are applied to it further down.
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetT01CalibratorCalTaskUUTTypeNodeList();

            //检定时间、创建时间
            UpdateStartTimes = CreateStartTimes = DateTime.Now.AddDays(-7).Date;
            // The default window for both update and creation time runs from midnight seven days
            // ago to midnight tomorrow. Called at any time on day 10, it covers day 3 00:00 up to
            // day 11 00:00, so all of today falls inside it.
            UpdateEndTimes = CreateEndTimes = DateTime.Now.AddDays(1).Date;
            
            // Any exception in this block ends the loading at that point. Properties already read
            // keep their file values and the rest keep the defaults set above.
            try
            {
                //设置参数导入默认值
                if (File.Exists(Cal2FileSystem.Instance.ImportATCTaskAssistFile))
                {
                    //设置查询任务时间
                    IsEnableUpdateTime = GetBooleanConfig("IsEnableUpdateTime");
                    IsEnableCreateTime = GetBooleanConfig("IsEnableCreateTime");
                    // IsExecuted is read here whatever IsEnableUpdateTime is, though OK stores it
                    // only while update-time filtering is on.
                    IsExecuted = GetBooleanConfig("IsExecuted");                   
                    IsEnableLatestCount = GetBooleanConfig("IsEnableLatestCount");
                    int latestCounts;
                    // A missing or non-numeric entry fails TryParse and leaves LatestCounts
                    // unchanged.
                    if (int.TryParse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "LatestCounts"), out latestCounts))
                    {
                        LatestCounts = latestCounts;
                    }

                    //设置数据类型层级
                    IsEnableDataType = GetBooleanConfig("IsEnableDataType");
                    QueryAsFoundData = GetBooleanConfig("QueryAsFoundData");
                    QueryAsLeftData = GetBooleanConfig("QueryAsLeftData");


                    //设置仪器名称、编号和任务名称(模糊查询)
                    DeviceName = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "DeviceName");
                    DeviceNo = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "DeviceNo");
                    TaskName = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "TaskName");

                    //设置存库是否保存ＤＵＴ
                    string value = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "SaveDUTWhileSaveRecord");
                    // bool.Parse throws on text other than "True" or "False" in any case. That
                    // would end the load here, so the UUT list and sensor types below would not be
                    // restored.
                    if (!string.IsNullOrEmpty(value)) SaveDUTWhileSaveRecord = bool.Parse(value);
                    
                    //设置ＵＵＴ类型列表
                    var arr = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "SelectedUUTTypeIDList").Split(',');
                    if (arr != null && arr.Length > 0)
                    {
                        SelectedUUTTypeIDList = new List<string>(arr);
                        // Ticks the tree nodes whose IDs appear in the restored list, so the view
                        // opens with the last selection checked.
                        UUTTypeTreeViewHelper.SetIsCheckedUUTTypeIDList(UUTTypeNodeList, SelectedUUTTypeIDList);
                    }

                    //设置温度传感器类型
                    IsEnableSensorType = GetBooleanConfig("IsEnableSensorType");
                    // The three sensor flags are read only while sensor-type filtering is enabled,
                    // matching OK, which writes them under the same condition.
                    if (IsEnableSensorType)
                    {
                        QueryITS90Sensor = GetBooleanConfig("QueryITS90Sensor");
                        QueryCVDSensor = GetBooleanConfig("QueryCVDSensor");
                        QuerySmartSensor = GetBooleanConfig("QuerySmartSensor");
                    }


                }
            }
            catch { }
        }

        #endregion

        #region Private Fields

        private bool _QueryTestResult;
        private bool _QueryReferenceSensor;
        private bool _QueryDUT;
        private DateTime? _UpdateStartTimes;
        private DateTime? _UpdateEndTimes;
        private DateTime? _CreateStartTimes;
        private DateTime? _CreateEndTimes;
        private int _LatestCounts;
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        private List<string> _SelectedUUTTypeIDList;
        private string _DeviceName;
        private string _DeviceNo;
        private string _TaskName;
        private bool _IsEnableSensorType;
        private bool _QueryITS90Sensor;
        private bool _QueryCVDSensor;
        private bool _QuerySmartSensor;

        /// <summary>
        /// These flags start false and keep that value when the file is absent or the load stops
        /// early.
        /// </summary>
        private bool _SaveDUTWhileSaveRecord = false;

        private bool _IsEnableUpdateTime = false;
        private bool _IsExecuted = false;
        private bool _IsEnableCreateTime = false;
        private bool _IsEnableLatestCount = false;

        private bool _IsEnableDataType = false;
        private bool _QueryAsFoundData = false;
        private bool _QueryAsLeftData = false;

        #endregion

        #region Public Method

        #region GetBooleanConfig
        /// <summary>
        /// 读取配置文件中的布尔值
        /// </summary>
        public bool GetBooleanConfig(string key)
        {
            bool value;            
            bool.TryParse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", key), out value);
            return value;

        }
        #endregion

        #endregion
        #region Private Method

        private void OK()
        {
            // The active query mode is stored as "0", "1" or "2". Since the setters keep at most
            // one mode true, at most one of these writes runs. With none true, the previous
            // QueryMode entry stays.
            if (QueryTestResult) INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "QueryMode", "0");
            if (QueryReferenceSensor) INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "QueryMode", "1");
            if (QueryDUT) INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "QueryMode", "2");

            // The enabling flags are always written, so a disabled filter is remembered as off
            // even though its own values may stay in the file.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "IsEnableUpdateTime", IsEnableUpdateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "IsEnableCreateTime", IsEnableCreateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "IsEnableLatestCount", IsEnableLatestCount.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "IsEnableDataType", IsEnableDataType.ToString());

            // IsExecuted is saved only while update-time filtering is on. Otherwise the last saved
            // value stays in the file and is loaded again next time.
            if (IsEnableUpdateTime)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "IsExecuted", IsExecuted.ToString());
            }

            // The count is saved only while the latest-count filter is on, so a count typed while
            // it is off is lost.
            if (IsEnableLatestCount)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "LatestCounts", LatestCounts.ToString());
            }

            // The As-Found and As-Left choices are written only under the data-type switch, which
            // the constructor reads in the same order.
            if (IsEnableDataType)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "QueryAsFoundData", QueryAsFoundData.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "QueryAsLeftData", QueryAsLeftData.ToString());
            }

            // The text filters are written as they are, including empty ones.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "DeviceName", DeviceName);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "DeviceNo", DeviceNo);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "TaskName", TaskName);

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "SaveDUTWhileSaveRecord", SaveDUTWhileSaveRecord.ToString());
            
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "IsEnableSensorType", IsEnableSensorType.ToString());
            // Sensor choices are written under the same condition that gates reading them in the
            // constructor, so both sides stay consistent.
            if (IsEnableSensorType)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "QueryITS90Sensor", QueryITS90Sensor.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "QueryCVDSensor", QueryCVDSensor.ToString());
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "QuerySmartSensor", QuerySmartSensor.ToString());
            }
            

            // A fresh list replaces the property before the checked IDs are collected, so IDs from
            // the earlier selection cannot remain in it.
            SelectedUUTTypeIDList = new List<string>();
            UUTTypeTreeViewHelper.GetIsCheckedUUTTypeIDList(UUTTypeNodeList, SelectedUUTTypeIDList);
            // Joined with commas so the constructor's Split(',') yields the same IDs.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportATCTaskAssistFile, "Config", "SelectedUUTTypeIDList", string.Join(",", SelectedUUTTypeIDList));

            // Closing happens only after every write above, and the true result tells the caller
            // that the settings were accepted.
            RaiseCloseRequest(true);
        }

        private void Exit()
        {
            // Cancelling writes nothing, so the file keeps the values from the last OK.
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
