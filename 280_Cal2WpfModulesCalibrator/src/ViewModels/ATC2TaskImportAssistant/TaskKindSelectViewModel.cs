/*
 * Backs a dialog that collects filter options for importing calibration tasks and keeps them
 * between openings in the "Config" section of an INI file. The constructor takes the query mode
 * and the UTC flag from its caller and picks the UTC or RTC assistant file. It then builds the
 * UUT-type tree, sets default date windows and overwrites the fields with stored values when the
 * file exists. The three query-mode setters keep at most one mode selected. OKCommand writes the
 * current choices back to the same file and closes with true, and ExitCommand closes with false
 * without saving.
 */
using System;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Cal2.Util;
using System.Collections.Generic;
using System.IO;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    public class TaskKindSelectViewModel : ViewModel
    {
        #region Fields

        private bool _SaveDUTWhileSaveRecord = false;
        /// <summary>
        /// _QueryTestResult, _QueryReferenceSensor and _QueryDUT form one exclusive choice, which
        /// their setters enforce.
        /// </summary>
        private bool _IsUTC, _QueryTestResult, _QueryReferenceSensor, _QueryDUT;
        private bool _IsEnableUpdateTime = false;
        private DateTime? _UpdateStartTimes, _UpdateEndTimes;
        private bool _IsExecuted = false;
        private bool _IsEnableCreateTime = false;
        private DateTime? _CreateStartTimes, _CreateEndTimes;
        private bool _IsEnableLatestCount = false;
        private int _LatestCounts;
        private ObservableCollection<TreeViewNode> _UUTTypeNodeList;
        private List<string> _SelectedUUTTypeIDList;
        private string _DeviceName, _DeviceNo, _TaskName;
        private bool _IsEnableDataType = false, _QueryAsFoundData = false, _QueryAsLeftData = false;
        private bool _IsEnableSensorType = false, _QuerySTCSensor, _QueryBTCSensor, _QueryITS90Sensor, _QueryCVDSensor, _QuerySmartSensor;

        #endregion

        #region Construct

        /// <summary>
        /// The order matters: ImportTaskAssistFile and UUTTypeNodeList must exist before the stored
        /// settings are read, because GetBooleanConfig reads from that path and
        /// SetIsCheckedUUTTypeIDList marks nodes in that tree. If the caller passes several query
        /// flags as true, each later assignment clears the earlier ones, so QueryDUT beats
        /// QueryTestResult, and QueryReferenceSensor beats both.
        /// </summary>
        public TaskKindSelectViewModel(bool isUTC, bool isQueryTestResult, bool isQueryDUT, bool isQueryReferenseSensor)
        {
            OKCommand = new DelegateCommand(OK);
            ExitCommand = new DelegateCommand(Exit);
            QueryTestResult = isQueryTestResult;
            QueryDUT = isQueryDUT;
            QueryReferenceSensor = isQueryReferenseSensor;
            IsUTC = isUTC;
            // The tree contents depend on IsUTC, so IsUTC is assigned first.
            UUTTypeNodeList = UUTTypeTreeViewHelper.GetATC2CalibratorCalTaskUUTTypeNodeList(IsUTC);
            if (IsUTC)
            {
                // This clears ITS90 and CVD in UTC mode. The stored values read further down can
                // set them again when IsEnableSensorType is true.
                QueryITS90Sensor = QueryCVDSensor = false;
                ImportTaskAssistFile = Cal2FileSystem.Instance.ImportUTCTaskAssistFile;
            }
            else
            {
                ImportTaskAssistFile = Cal2FileSystem.Instance.ImportRTCTaskAssistFile;
            }

            // The defaults cover midnight seven days ago up to midnight tomorrow, so the whole
            // current day is included. Opened on any time of day D, the window runs from D-7 00:00
            // to D+1 00:00. These dates are never read from or written to the file, so every
            // opening starts with this window.
            UpdateStartTimes = CreateStartTimes = DateTime.Now.AddDays(-7).Date;
            CreateEndTimes = UpdateEndTimes = DateTime.Now.AddDays(1).Date;

            // Any exception while loading is swallowed. Properties assigned before the failure
            // keep their stored values, and the rest keep their defaults.
            try
            {
                if (File.Exists(ImportTaskAssistFile))
                {
                    // A missing key or unparsable text reads as false, so a file without a key
                    // leaves that option off.
                    IsEnableUpdateTime = GetBooleanConfig("IsEnableUpdateTime");
                    IsEnableCreateTime = GetBooleanConfig("IsEnableCreateTime");
                    IsExecuted = GetBooleanConfig("IsExecuted");
                    IsEnableLatestCount = GetBooleanConfig("IsEnableLatestCount");
                    int counts;
                    // If LatestCounts is missing or not an integer, it keeps its default of 0.
                    if (int.TryParse(INIFile.ReadINIValue(ImportTaskAssistFile, "Config", "LatestCounts"), out counts))
                        LatestCounts = counts;

                    IsEnableDataType = GetBooleanConfig("IsEnableDataType");
                    QueryAsFoundData = GetBooleanConfig("QueryAsFoundData");
                    QueryAsLeftData = GetBooleanConfig("QueryAsLeftData");
                    DeviceName = INIFile.ReadINIValue(ImportTaskAssistFile, "Config", "DeviceName");
                    DeviceNo = INIFile.ReadINIValue(ImportTaskAssistFile, "Config", "DeviceNo");
                    TaskName = INIFile.ReadINIValue(ImportTaskAssistFile, "Config", "TaskName");
                    // Unlike the other flags, this one uses bool.Parse. Any non-empty text other
                    // than True or False throws, and the catch below then skips loading the UUT
                    // selection and the sensor flags.
                    var saveDUT = INIFile.ReadINIValue(ImportTaskAssistFile, "Config", "SaveDUTWhileSaveRecord");
                    if (!string.IsNullOrEmpty(saveDUT))
                        SaveDUTWhileSaveRecord = bool.Parse(saveDUT);
                    // Split always returns at least one element, so the check below passes
                    // whenever the read succeeds. An empty stored value gives a list holding one
                    // empty string.
                    var selectedUUTTypeIDList = INIFile.ReadINIValue(ImportTaskAssistFile, "Config", "SelectedUUTTypeIDList").Split(',');
                    if (selectedUUTTypeIDList != null && selectedUUTTypeIDList.Length > 0)
                    {
                        SelectedUUTTypeIDList = new List<string>(selectedUUTTypeIDList);
                        // This restores the checked state of the tree nodes whose IDs were saved
                        // by OK.
                        UUTTypeTreeViewHelper.SetIsCheckedUUTTypeIDList(UUTTypeNodeList, SelectedUUTTypeIDList);
                    }

                    // Sensor flags are read only when the section is enabled, matching OK, which
                    // writes them only in that case.
                    IsEnableSensorType = GetBooleanConfig("IsEnableSensorType");
                    if (IsEnableSensorType)
                    {
                        QuerySTCSensor = GetBooleanConfig("QuerySTCSensor");
                        QueryBTCSensor = GetBooleanConfig("QueryBTCSensor");
                        QueryITS90Sensor = GetBooleanConfig("QueryITS90Sensor");
                        QueryCVDSensor = GetBooleanConfig("QueryCVDSensor");
                        QuerySmartSensor = GetBooleanConfig("QuerySmartSensor");
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// bool.TryParse sets b to false on failure and accepts "True" or "False" in any case,
        /// which is the form bool.ToString writes in OK. It reads from ImportTaskAssistFile, so it
        /// gives meaningful results only after the constructor has chosen that path.
        /// </summary>
        public bool GetBooleanConfig(string key)
        {
            bool b;
            bool.TryParse(INIFile.ReadINIValue(ImportTaskAssistFile, "Config", key), out b);
            return b;
        }

        #endregion

        #region Properties&Command

        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand ExitCommand { get; private set; }

        public bool SaveDUTWhileSaveRecord
        {
            get
            {
                return _SaveDUTWhileSaveRecord;
            }
            set
            {
                SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord);
            }
        }

        public bool IsUTC
        {
            get { return _IsUTC; }
            set { SetPropertyValue(ref _IsUTC, value, "IsUTC"); }
        }

        /// <summary>
        /// This is the UTC or RTC assistant file chosen in the constructor. Every read and write in
        /// this class targets its "Config" section.
        /// </summary>
        private string ImportTaskAssistFile { get; set; }

        public bool QueryTestResult
        {
            get { return _QueryTestResult; }
            set
            {
                // The others are cleared only when the value actually changes to true. Clearing
                // re-enters their setters with false, which does not cascade further. Setting a
                // mode to false touches nothing else, so all three can end up false.
                if (SetPropertyValue(ref _QueryTestResult, value, () => QueryTestResult))
                {
                    if (value)
                    {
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
                if (SetPropertyValue(ref _QueryReferenceSensor, value, () => QueryReferenceSensor))
                {
                    if (value)
                    {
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
                if (SetPropertyValue(ref _QueryDUT, value, () => QueryDUT))
                {
                    if (value)
                    {
                        QueryTestResult = QueryReferenceSensor = false;
                    }
                }
            }
        }

        public bool IsEnableUpdateTime
        {
            get { return _IsEnableUpdateTime; }
            set { SetPropertyValue(ref _IsEnableUpdateTime, value, () => IsEnableUpdateTime); }
        }

        public DateTime? UpdateStartTimes
        {
            get { return _UpdateStartTimes; }
            set { SetPropertyValue(ref _UpdateStartTimes, value, () => UpdateStartTimes); }
        }

        public DateTime? UpdateEndTimes
        {
            get { return _UpdateEndTimes; }
            set { SetPropertyValue(ref _UpdateEndTimes, value, () => UpdateEndTimes); }
        }

        public bool IsExecuted
        {
            get { return _IsExecuted; }
            set { SetPropertyValue(ref _IsExecuted, value, () => IsExecuted); }
        }

        public bool IsEnableCreateTime
        {
            get { return _IsEnableCreateTime; }
            set { SetPropertyValue(ref _IsEnableCreateTime, value, () => IsEnableCreateTime); }
        }

        public DateTime? CreateStartTimes
        {
            get { return _CreateStartTimes; }
            set { SetPropertyValue(ref _CreateStartTimes, value, () => CreateStartTimes); }
        }

        public DateTime? CreateEndTimes
        {
            get { return _CreateEndTimes; }
            set { SetPropertyValue(ref _CreateEndTimes, value, () => CreateEndTimes); }
        }

        public bool IsEnableLatestCount
        {
            get { return _IsEnableLatestCount; }
            set { SetPropertyValue(ref _IsEnableLatestCount, value, () => IsEnableLatestCount); }
        }

        public int LatestCounts
        {
            get { return _LatestCounts; }
            set { SetPropertyValue(ref _LatestCounts, value, () => LatestCounts); }
        }

        public ObservableCollection<TreeViewNode> UUTTypeNodeList
        {
            get { return _UUTTypeNodeList; }
            set { SetPropertyValue(ref _UUTTypeNodeList, value, () => UUTTypeNodeList); }
        }

        public List<string> SelectedUUTTypeIDList
        {
            get { return _SelectedUUTTypeIDList; }
            set { SetPropertyValue(ref _SelectedUUTTypeIDList, value, () => SelectedUUTTypeIDList); }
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
            get
            {
                return _IsEnableDataType;
            }
            set
            {
                SetPropertyValue(ref _IsEnableDataType, value, () => IsEnableDataType);
            }
        }

        public bool QueryAsFoundData
        {
            get { return _QueryAsFoundData; }
            set
            {
                SetPropertyValue(ref _QueryAsFoundData, value, () => QueryAsFoundData);
            }
        }

        public bool QueryAsLeftData
        {
            get { return _QueryAsLeftData; }
            set
            {
                SetPropertyValue(ref _QueryAsLeftData, value, () => QueryAsLeftData);
            }
        }

        public bool IsEnableSensorType
        {
            get
            {
                return _IsEnableSensorType;
            }
            set
            {
                SetPropertyValue(ref _IsEnableSensorType, value, () => IsEnableSensorType);
            }
        }

        public bool QuerySTCSensor
        {
            get { return _QuerySTCSensor; }
            set
            {
                SetPropertyValue(ref _QuerySTCSensor, value, () => QuerySTCSensor);
            }
        }

        public bool QueryBTCSensor
        {
            get { return _QueryBTCSensor; }
            set
            {
                SetPropertyValue(ref _QueryBTCSensor, value, () => QueryBTCSensor);
            }
        }

        public bool QueryITS90Sensor
        {
            get { return _QueryITS90Sensor; }
            set
            {
                SetPropertyValue(ref _QueryITS90Sensor, value, () => QueryITS90Sensor);
            }
        }

        public bool QueryCVDSensor
        {
            get { return _QueryCVDSensor; }
            set
            {
                SetPropertyValue(ref _QueryCVDSensor, value, () => QueryCVDSensor);
            }
        }

        public bool QuerySmartSensor
        {
            get { return _QuerySmartSensor; }
            set
            {
                SetPropertyValue(ref _QuerySmartSensor, value, () => QuerySmartSensor);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The three QueryMode writes are exclusive because at most one mode is true. If none is
        /// selected, no QueryMode is written and the previous stored value remains. The constructor
        /// does not read QueryMode; the mode comes from its arguments instead.
        /// </summary>
        private void OK()
        {
            //保存单选框的选择
            if (QueryTestResult)
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "QueryMode", "0");
            if (QueryReferenceSensor)
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "QueryMode", "1");
            if (QueryDUT)
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "QueryMode", "2");

            //保存其他条件字段
            INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "IsEnableUpdateTime", IsEnableUpdateTime.ToString());
            INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "IsEnableCreateTime", IsEnableCreateTime.ToString());
            INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "IsEnableLatestCount", IsEnableLatestCount.ToString());
            INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "IsEnableDataType", IsEnableDataType.ToString());
            // IsExecuted is saved only with the update-time filter enabled, but it is loaded
            // unconditionally. With the filter off, the next opening shows the last value saved
            // while it was on.
            if (IsEnableUpdateTime)
            {
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "IsExecuted", IsExecuted.ToString());
            }

            // LatestCounts and the data-type flags below are likewise written only when their
            // section is enabled, so disabled sections keep their earlier stored values.
            if (IsEnableLatestCount)
            {
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "LatestCounts", LatestCounts.ToString());
            }

            if (IsEnableDataType)
            {
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "QueryAsFoundData", QueryAsFoundData.ToString());
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "QueryAsLeftData", QueryAsLeftData.ToString());
            }

            // These strings are written unconditionally, so clearing a field in the dialog also
            // clears it in the file.
            INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "DeviceName", DeviceName);
            INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "DeviceNo", DeviceNo);
            INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "TaskName", TaskName);
            INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "SaveDUTWhileSaveRecord", SaveDUTWhileSaveRecord.ToString());

            INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "IsEnableSensorType", IsEnableSensorType.ToString());
            if (IsEnableSensorType)
            {
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "QuerySTCSensor", QuerySTCSensor.ToString());
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "QueryBTCSensor", QueryBTCSensor.ToString());
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "QueryITS90Sensor", QueryITS90Sensor.ToString());
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "QueryCVDSensor", QueryCVDSensor.ToString());
                INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "QuerySmartSensor", QuerySmartSensor.ToString());
            }


            // The list is rebuilt from the tree's checked nodes rather than taken from the one
            // loaded at startup. Unchecking everything therefore saves an empty value. IDs "A" and
            // "B" are saved as "A,B", the format the constructor splits.
            SelectedUUTTypeIDList = new List<string>();
            UUTTypeTreeViewHelper.GetIsCheckedUUTTypeIDList(UUTTypeNodeList, SelectedUUTTypeIDList);
            INIFile.WriteINIValue(ImportTaskAssistFile, "Config", "SelectedUUTTypeIDList", string.Join(",", SelectedUUTTypeIDList));

            // This closes the dialog with true only after every value has been written. Exit
            // closes with false and leaves the file untouched.
            RaiseCloseRequest(true);
        }

        private void Exit()
        {
            RaiseCloseRequest(false);
        }
        #endregion
    }
}
