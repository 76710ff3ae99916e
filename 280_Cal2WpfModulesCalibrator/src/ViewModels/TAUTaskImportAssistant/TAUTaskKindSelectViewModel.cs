/*
 * Backs the dialog where the user picks which TAU data to query. The choices are an update-time
 * range, an optional latest-count limit, a task name, an operator and a tree of application types.
 * The constructor fills defaults, builds the type tree from two static dictionaries, and then
 * overlays any values saved in the ImportTAUTaskAssistFile INI file under section Config. OK
 * writes the current choices back to that file and requests closing with true, while Exit requests
 * closing with false. Tree selections are stored as a comma-separated list of the numeric
 * ApplicationTypes values of the checked nodes. GetIsCheckedUUTTypeIDList and
 * SetIsCheckedUUTTypeIDList convert between that list and the tree.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Cal2.Wpf.CommonResx.Treeview;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.Calibrator.ViewModels;
    using Cal2.Util;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Selbera.Comm.Data;
    using System;
    using System.Collections.ObjectModel;
    using Selbera.Comm.Data.TAU;

    public class TAUTaskKindSelectViewModel : ViewModel
    {
        #region properties
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }

        private bool _QueryApplicationData;
        private bool _IsEnableUpdateTime = false;
        private DateTime? _UpdateStartTimes;
        private DateTime? _UpdateEndTimes;

        private bool _IsEnableLatestCount = false;
        private int _LatestCounts;

        private string _TaskName;
        private string _Operator;

        /// <summary>
        /// Both dictionaries are static and filled once on first access, so they reflect the
        /// UUTTypeHelper contents and language at that moment for the rest of the process.
        /// </summary>
        private static Dictionary<string, ApplicationTypes> _DicApplicationType;
        private static Dictionary<string, ApplicationTypes> _DicSensorType;

        private ObservableCollection<TreeViewNode> _ApplicationTypeNodeList;
        private List<string> _SelectedApplicationTypeIDList;

        public bool QueryApplicationData
        {
            get { return this._QueryApplicationData; }
            set { SetPropertyValue(ref this._QueryApplicationData, value, () => this.QueryApplicationData); }
        }
        public bool IsEnableUpdateTime
        {
            get { return this._IsEnableUpdateTime; }
            set { SetPropertyValue(ref this._IsEnableUpdateTime, value, () => this.IsEnableUpdateTime); }
        }
        public DateTime? UpdateStartTimes
        {
            get { return this._UpdateStartTimes; }
            set { SetPropertyValue(ref this._UpdateStartTimes, value, () => this.UpdateStartTimes); }
        }
        public DateTime? UpdateEndTimes
        {
            get { return this._UpdateEndTimes; }
            set { SetPropertyValue(ref this._UpdateEndTimes, value, () => this.UpdateEndTimes); }
        }
        public bool IsEnableLatestCount
        {
            get { return this._IsEnableLatestCount; }
            set { SetPropertyValue(ref this._IsEnableLatestCount, value, () => this.IsEnableLatestCount); }
        }
        public int LatestCounts
        {
            get { return this._LatestCounts; }
            set { SetPropertyValue(ref this._LatestCounts, value, () => this.LatestCounts); }
        }
        public string TaskName
        {
            get { return this._TaskName; }
            set { SetPropertyValue(ref this._TaskName, value, () => this.TaskName); }
        }
        public string Operator
        {
            get { return this._Operator; }
            set { SetPropertyValue(ref this._Operator, value, () => this.Operator); }
        }
        /// <summary>
        /// The temperature group entries depend on classification 200 and on individual type codes.
        /// The sensor entry is added only when DicSensorType is non-empty, so reading this property
        /// also builds DicSensorType.
        /// </summary>
        public static Dictionary<string, ApplicationTypes> DicApplicationType
        {
            get
            {
                if (_DicApplicationType == null)
                {
                    _DicApplicationType = new Dictionary<string, ApplicationTypes>();
                    //温度
                    if (UUTTypeHelper.IsContainClassification(200))
                    {
                        // The temperature sensor entry has no children here. The constructor later
                        // finds it by its localized name and hangs the DicSensorType entries under
                        // it.
                        if (DicSensorType.Count > 0) 
                            _DicApplicationType.Add(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_APPLICATION_TEMPERATURESENSOR"), ApplicationTypes.EnergyGroup);
                        if (UUTTypeHelper.IsContain(290000) || UUTTypeHelper.IsContain(290010))
                            _DicApplicationType.Add(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_APPLICATION_TEMPERATUREFIELD"), ApplicationTypes.TemperaturePerformanceTest);
                        if (UUTTypeHelper.IsContain(220020))
                            _DicApplicationType.Add(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_APPLICATION_TEMPERATURESWITCH"), ApplicationTypes.TuningTemperatureController);

                    }
                    if (UUTTypeHelper.IsContainClassification(500))
                    {
                        _DicApplicationType.Add(LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_APPLICATION_SPACETEMPERATUREFIELD"), ApplicationTypes.SpaceTemperatureField);
                    }
                }
                return _DicApplicationType;
            }
        }
        /// <summary>
        /// Maps localized sensor names to application types, adding each only when UUTTypeHelper
        /// reports the matching type code.
        /// </summary>
        public static Dictionary<string, ApplicationTypes> DicSensorType
        {
            get
            {
                if (_DicSensorType == null)
                {
                    _DicSensorType = new Dictionary<string, ApplicationTypes>();
                    if (UUTTypeHelper.IsContain(200100) || UUTTypeHelper.IsContain(200000))
                    {
                        _DicSensorType.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMOCOUPLES")/*工业热电偶*/, ApplicationTypes.ThermocouplesEnergizingCalibration);
                    }
                    if (UUTTypeHelper.IsContain(200300))
                    {
                        _DicSensorType.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_STANDARDPLATINUM-10%RHODIUM/PLATINUMTHERMOCOUPLE")/*标准铂铑10-铂热电偶*/, ApplicationTypes.StandardPtThermocouple);
                    }
                    if (UUTTypeHelper.IsContain(200200))
                    {
                        _DicSensorType.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_INDUSTRYPLATINUMANDCOPPERRESISTANCETHERMOMETERS")/*工业铂铜热电阻温度计*/, ApplicationTypes.IndustrialMetalThermalResistance);
                    }
                    if (UUTTypeHelper.IsContain(200500))
                    {
                        _DicSensorType.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_SPRT")/*SPRT*/, ApplicationTypes.StandardPlatinumResistanceTemperatureDetector);
                    }
                    if (UUTTypeHelper.IsContain(200400))
                    {
                        _DicSensorType.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_THERMISTORS")/*热敏电阻*/, ApplicationTypes.Thermistors);
                    }
                    if (UUTTypeHelper.IsContain(220010))
                    {
                        _DicSensorType.Add(LanguageHelper.Instance.GetString("LANG_UUTTYPE_NAME_TEMPERATURETRANSMITTER")/*温度变送器*/, ApplicationTypes.TemperatureTransmitter);
                    }
                    
                }
                return _DicSensorType;
            }
        }
        public ObservableCollection<TreeViewNode> ApplicationTypeNodeList
        {
            get { return this._ApplicationTypeNodeList; }
            set { SetPropertyValue(ref this._ApplicationTypeNodeList, value, () => this.ApplicationTypeNodeList); }
        }

        public List<string> SelectedApplicationTypeIDList
        {
            get { return this._SelectedApplicationTypeIDList; }
            set { SetPropertyValue(ref this._SelectedApplicationTypeIDList, value, () => this.SelectedApplicationTypeIDList); }
        }
        #endregion

        /// <summary>
        /// The order matters: defaults first, then the type tree, then the INI values. Restoring
        /// checked states needs the tree to exist already.
        /// </summary>
        public TAUTaskKindSelectViewModel()
        {
            OKCommand = new DelegateCommand(OK);
            ExitCommand = new DelegateCommand(Exit);

            QueryApplicationData = true;
            // Default range is from midnight seven days ago to midnight tomorrow. At 15:30 on day
            // D this gives D-7 00:00 to D+1 00:00, which covers all of today.
            DateTime time = DateTime.Now;
            time = time.AddDays(-7);
            UpdateStartTimes = time.Date;
            DateTime time2 = DateTime.Now;
            time2 = time2.AddDays(1);
            UpdateEndTimes = time2.Date;
            ApplicationTypeNodeList = new ObservableCollection<TreeViewNode>();
            // The single root node has a null DataContext, so it is never written as an ID and is
            // skipped when checks are restored.
            ApplicationTypeNodeList.Add(new TreeViewNode(LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_APPLICATIONTYPES"), null));
            foreach (var item in DicApplicationType)
            {
                ApplicationTypeNodeList.FirstOrDefault().Nodes.Add(new TreeViewNode(item.Key, item.Value, ApplicationTypeNodeList.FirstOrDefault()));
            }

            // Matched by display text, so this lookup relies on the same localized string that
            // DicApplicationType used as its key.
            var temperatureSensor = ApplicationTypeNodeList.FirstOrDefault().Nodes.FirstOrDefault(t => t.Name == LanguageHelper.Instance.GetString("LANG_MODULE_TASKCENTER_APPLICATION_TEMPERATURESENSOR"));

            if (temperatureSensor != null)
            {
                temperatureSensor.Nodes = new ObservableCollection<TreeViewNode>();
                foreach (var item in DicSensorType)
                {
                    temperatureSensor.Nodes.Add(new TreeViewNode(item.Key, item.Value, temperatureSensor));
                }
            }
            // Any exception while reading the file is swallowed. Values set before the failure
            // stay, and the rest keep their defaults.
            try
            {
                if (System.IO.File.Exists(Cal2FileSystem.Instance.ImportTAUTaskAssistFile))
                {
                    IsEnableUpdateTime = GetBooleanConfig("IsEnableUpdateTime");
                    IsEnableLatestCount = GetBooleanConfig("IsEnableLatestCount");

                    int latestCount;
                    // LatestCounts changes only when the stored text parses as an integer,
                    // otherwise it stays at its default.
                    if (int.TryParse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "LatestCounts"), out latestCount))
                    {
                        LatestCounts = latestCount;
                    }
                    
                    TaskName = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "TaskName");
                    Operator = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "Operator");
                    
                    var strIDs = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "SelectedApplicationTypeIDList");
                    // Split never returns null or an empty array, so the check below always
                    // passes. When the stored value is empty, the list holds one empty string, no
                    // node ID matches, and every typed node ends up unchecked.
                    string[] typeIDArray = strIDs.Split(',');
                    if (null != typeIDArray && typeIDArray.Length > 0)
                    {
                        this.SelectedApplicationTypeIDList = new List<string>(typeIDArray);
                        SetIsCheckedUUTTypeIDList(ApplicationTypeNodeList, SelectedApplicationTypeIDList);
                    }
                }
            }
            catch
            {
            }

        }
        private void Exit()
        {
            RaiseCloseRequest(false);
        }
        /// <summary>
        /// QueryMode is written only when QueryApplicationData is true, otherwise the stored value
        /// is left unchanged.
        /// </summary>
        private void OK()
        {
            if (this.QueryApplicationData)
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "QueryMode", "0");
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "IsEnableUpdateTime", this.IsEnableUpdateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "IsEnableLatestCount", this.IsEnableLatestCount.ToString());

            // When the limit is disabled, the previously stored LatestCounts stays in the file and
            // is restored on the next open.
            if (this.IsEnableLatestCount)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "LatestCounts", this.LatestCounts.ToString());
            }

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "TaskName", this.TaskName);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "Operator", this.Operator);

            // The list is rebuilt from the tree each time, so it reflects the current checks
            // rather than what was loaded.
            SelectedApplicationTypeIDList = new List<string>();
            GetIsCheckedUUTTypeIDList(ApplicationTypeNodeList, SelectedApplicationTypeIDList);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", "SelectedApplicationTypeIDList", string.Join(",", SelectedApplicationTypeIDList));
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// 获取配置文件中的boolean 型
        /// </summary>
        public bool GetBooleanConfig(string key)
        {
            // TryParse leaves false when the key is missing or not "True"/"False", so absent
            // settings read as disabled.
            bool something;
            bool.TryParse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTAUTaskAssistFile, "Config", key), out something);
            return something;
        }

        /// <summary>
        /// Walks the tree depth-first and appends the numeric value of each checked node's
        /// DataContext as a string. A parent is listed before its children. A node whose IsChecked
        /// is null is not added itself, but its children are still visited.
        /// </summary>
        public static void GetIsCheckedUUTTypeIDList(ObservableCollection<TreeViewNode> nodeList, List<string> idList)
        {
            if (null == nodeList) return;
            foreach (TreeViewNode node in nodeList)
            {
                if (node.IsChecked.HasValue && node.IsChecked.Value)
                {
                    try
                    {
                        // Unboxing the ApplicationTypes value to int yields its numeric value. A
                        // checked node with a null DataContext, such as the root, throws here and
                        // is skipped by the empty catch.
                        idList.Add(((int)node.DataContext).ToString());
                    }
                    catch
                    {
                    }
                }

                if (null != node.Nodes)
                    GetIsCheckedUUTTypeIDList(node.Nodes, idList);
            }
        }
        /// <summary>
        /// Restores checks depth-first. Nodes with a DataContext are checked exactly when their
        /// numeric ID is in idList. Nodes without one keep their current state.
        /// </summary>
        public static void SetIsCheckedUUTTypeIDList(ObservableCollection<TreeViewNode> nodeList, List<string> idList)
        {
            if (null == nodeList) return;
            foreach (TreeViewNode node in nodeList)
            {
                if (null != node.DataContext)
                {
                    // A null or empty idList checks every typed node instead of clearing them.
                    if (null != idList && idList.Count > 0)
                        node.IsChecked = idList.Contains(((int)node.DataContext).ToString());
                    else
                        node.IsChecked = true;
                }
                if (null != node.Nodes)
                    SetIsCheckedUUTTypeIDList(node.Nodes, idList);
            }
        }
    }
}
