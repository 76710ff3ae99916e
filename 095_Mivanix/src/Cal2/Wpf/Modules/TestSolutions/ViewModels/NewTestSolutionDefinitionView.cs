/*
 * Backs the dialog for creating or editing a test solution. The constructor builds the pool of
 * system devices to pick from, the list of units under test, and the per-interface device slots.
 * For a new solution it fills the slots from a template; for an edited one it reloads the stored
 * configuration and prunes it to the template option in force. DeleteDevice, the double-click
 * handler and the template-option handler then change SolutionConfigs and SolutionDeviceList, and
 * the two removal handlers renumber devices through RefreshDeviceSequenceNumber. Save validates
 * the per-type device rules, writes the edited values back into the same solution object it was
 * given, and stores it, adding a subscription record when the solution is enabled.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Thermohygrometer;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DataAccess.Config;
using Cal2.Util;
using Cal2.Core.Extensions;
using System.Diagnostics;


namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    /// <summary>
    /// View model bound by the editor dialog. Commands are wired in the constructor, and the dialog
    /// is closed through RaiseCloseRequest(true) only after the solution has been stored.
    /// </summary>
    public class NewTestSolutionDefinitionView : ViewModel
    {
        #region 自有属性
        /// <summary>
        /// The solution passed in, edited in place. The constructor may set its IsEnable and
        /// TemplateOption and load its config, and Save copies every edited value into it before
        /// storing it.
        /// </summary>
        private NewTestSolution _TestSolution;
        public IDelegateCommand MouseDoubleCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand HelpCommand { get; private set; }
        public IDelegateCommand DeleteDeviceCommand { get; private set; }
        public IDelegateCommand OnTestSolutionTemplateOptionChangedCommand { get; private set; }
        /// <summary>
        /// Starts true, so a new temperature solution matches the multi-channel collector template
        /// it is built from until the user or the edit path changes the flag.
        /// </summary>
        private bool _IsTemperatureCollectorSolution = true;
        private bool _IsHumidityGeneratorSolution = true;
        /// <summary>
        /// Starts true, which the template-option handler maps to the parallel pressure collector
        /// option, the same option a new pressure solution is built from.
        /// </summary>
        private bool _IsPressureMultiplexSwitchSolution = true;
        #endregion

        #region 绑定数据的属性
        private string _SolutionCode;
        public string SolutionCode
        {
            get { return _SolutionCode; }
            set { SetPropertyValue(ref _SolutionCode, value, () => SolutionCode); }
        }

        private string _SolutionName;
        public string SolutionName
        {
            get { return _SolutionName; }
            set { SetPropertyValue(ref _SolutionName, value, () => SolutionName); }
        }

        private string _SolutionDescription;
        public string SolutionDescription
        {
            get { return _SolutionDescription; }
            set { SetPropertyValue(ref _SolutionDescription, value, () => SolutionDescription); }
        }

        /// <summary>
        /// Copied from the solution in the constructor and back into it in Save, where it also
        /// decides whether a subscription record is written.
        /// </summary>
        private bool _IsEnable;
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, () => IsEnable); }
        }

        private string _title;
        public string Title
        {
            set
            {
                _title = value;
                SetPropertyValue(ref _title, value, () => Title);
            }
            get { return _title; }
        }

        /// <summary>
        /// True when the solution had no ID on entry; Save uses it to stamp CreateDate on the first
        /// save only.
        /// </summary>
        private bool _IsNew;
        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, () => IsNew); }
        }

        /// <summary>
        /// Set only by Save, at its start, before any validation runs.
        /// </summary>
        private bool _IsNecessary;
        public bool IsNecessary
        {
            get { return _IsNecessary; }
            set { SetPropertyValue(ref _IsNecessary, value, () => IsNecessary); }
        }

        private bool _IsTemperatureSolution;
        public bool IsTemperatureSolution
        {
            get { return _IsTemperatureSolution; }
            set
            {
                SetPropertyValue(ref _IsTemperatureSolution, value, () => IsTemperatureSolution);
            }
        }

        /// <summary>
        /// True selects the multi-channel temperature collector option and false the
        /// switch-and-multimeter option; both Save and the template-option handler read it.
        /// </summary>
        public bool IsTemperatureCollectorSolution
        {
            get { return _IsTemperatureCollectorSolution; }
            set
            {
                if (SetPropertyValue(ref _IsTemperatureCollectorSolution, value, () => IsTemperatureCollectorSolution))
                {
                }
            }
        }

        private bool _IsPressureSolution;
        public bool IsPressureSolution
        {
            get { return _IsPressureSolution; }
            set
            {
                SetPropertyValue(ref _IsPressureSolution, value, () => IsPressureSolution);
            }
        }

        private bool _IsThermohygrometer;
        public bool IsThermohygrometer
        {
            get { return _IsThermohygrometer; }
            set
            {
                SetPropertyValue(ref _IsThermohygrometer, value, () => IsThermohygrometer);
            }
        }


        /// <summary>
        /// True maps to the humidity generator option and false to the dewpoint generator option in
        /// the template-option handler.
        /// </summary>
        public bool IsHumidityGeneratorSolution
        {
            get { return _IsTemperatureCollectorSolution; }
            set
            {
                SetPropertyValue(ref _IsTemperatureCollectorSolution, value, () => IsHumidityGeneratorSolution);
            }
        }

        private bool _IsElectrical = false;
        public bool IsElectrical
        {
            get { return _IsElectrical; }
            set
            {
                SetPropertyValue(ref _IsElectrical, value, () => IsElectrical);
            }
        }

        /// <summary>
        /// True maps to the parallel pressure collector option and false to the pressure multiplex
        /// switch and multimeter option in the template-option handler.
        /// </summary>
        public bool IsPressureMultiplexSwitchSolution
        {
            get { return _IsPressureMultiplexSwitchSolution; }
            set
            {
                if (SetPropertyValue(ref _IsPressureMultiplexSwitchSolution, value, () => IsPressureMultiplexSwitchSolution))
                {
                }
            }
        }



        /// <summary>
        /// Units under test shown as check boxes; Save turns the checked ones into the
        /// comma-separated Scopes string.
        /// </summary>
        private ObservableCollection<UUTType> _UUTTypeList;
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set { SetPropertyValue(ref _UUTTypeList, value, () => UUTTypeList); }
        }

        #region 系统设备
        /// <summary>
        /// Pool of devices the user can pick from, grouped by device type name in its default view.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _SystemDeviceList;
        public ObservableCollection<ConfigurableDevice> SystemDeviceList
        {
            get { return _SystemDeviceList; }
            set { SetPropertyValue(ref _SystemDeviceList, value, () => SystemDeviceList); }
        }

        private ConfigurableDevice _SelectedSystemDevice;
        public ConfigurableDevice SelectedSystemDevice
        {
            get { return _SelectedSystemDevice; }
            set { SetPropertyValue(ref _SelectedSystemDevice, value, () => SelectedSystemDevice); }
        }
        #endregion

        #region 本套测试方案的设备
        /// <summary>
        /// Devices chosen for this solution, whose list order gives their SequenceNumber. On the
        /// edit path this is the solution's own list object, so changes here change the solution
        /// directly.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _SolutionDeviceList;
        public ObservableCollection<ConfigurableDevice> SolutionDeviceList
        {
            get { return _SolutionDeviceList; }
            set { SetPropertyValue(ref _SolutionDeviceList, value, () => SolutionDeviceList); }
        }
        #endregion

        #region 本套方案的设置
        /// <summary>
        /// One entry per device interface slot, each holding the devices assigned to that slot;
        /// Save validates the device counts slot by slot.
        /// </summary>
        private ObservableCollection<InterfaceDeviceConfigViewModel> _SolutionConfigs;

        public ObservableCollection<InterfaceDeviceConfigViewModel> SolutionConfigs
        {
            get { return _SolutionConfigs; }
            set { SetPropertyValue(ref _SolutionConfigs, value, () => SolutionConfigs); }
        }
        #endregion

        #endregion

        #region 构造函数
        /// <summary>
        /// Enabled, undeleted devices of the solution's type after the license and type filters.
        /// LoadConfig resolves stored devices against it both in the constructor and again in Save.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> AllDeviceList;
        private bool isLabSolution = false;
        /// <summary>
        /// Order matters here. The device pool is filtered and sorted before SystemDeviceList is
        /// built, and the solution's config is loaded against that pool before template pruning
        /// runs.
        /// </summary>
        public NewTestSolutionDefinitionView(NewTestSolution solution, bool labSolution)
        {
            //双击事件
            MouseDoubleCommand = new DelegateCommand<MouseButtonEventArgs>(ListBox_MouseDoubleClick);
            OKCommand = new DelegateCommand(Save);
            HelpCommand = new DelegateCommand(Help);
            DeleteDeviceCommand = new DelegateCommand<object>(DeleteDevice);
            OnTestSolutionTemplateOptionChangedCommand = new DelegateCommand<object>(OnTestSolutionTemplateOptionChanged);
            isLabSolution = labSolution;

            IsPressureSolution = IsTemperatureSolution = false;

            _TestSolution = solution;
            // A null or empty ID marks a new solution, which is forced to enabled.
            IsNew = string.IsNullOrEmpty(solution.ID);
            if(IsNew)
                solution.IsEnable = true;
            // The title starts from the lab or system editor text and gets the solution type
            // description appended once the type is known.
            Title = isLabSolution
              ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_LABTESTSCHEMEEDITOR")
              : LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_SYSTEMTESTSCHEMEEDITOR");
              


            #region 获取所有的被测对象类型
            //获取所有被测类型
            var uutTypeList = new ObservableCollection<UUTType>();
            // Only pressure-instrument UUT types are offered, and of those only the ones that
            // support calibration; a missing classification leaves the list empty.
            var cuut = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            if (cuut != null)
            {
                for (int i = cuut.UUTTypeList.Count - 1; i >= 0; i--)
                {
                    if (cuut.UUTTypeList[i].SupportCalibration)
                    {
                        uutTypeList.Add(cuut.UUTTypeList[i]);
                    }
                }
            }
            // The loop above collects in reverse index order, so sorting by UUTTypeID gives a
            // fixed order regardless of how they were collected.
            var uutStandard = uutTypeList.OrderBy(t => t.UUTTypeID);
            UUTTypeList = new ObservableCollection<UUTType>(uutStandard.ToList());

            // Every type starts unchecked; the edit path then checks those listed in the stored
            // Scopes.
            foreach (var utt in UUTTypeList)
            {
                utt.IsChecked = false;
            }
            #endregion
            var testSolutionType = TestSolutionType.Parse(solution.SolutionType);

            // A type string that does not parse to a known type is treated as pressure, so the
            // device pool, title and templates below follow the pressure rules.
            if (testSolutionType.IsUnknown())
            {
                testSolutionType = TestSolutionType.Pressure;
            }

            Title = Title + " - " + testSolutionType.Description;
            AllDeviceList = DeviceDAO.GetAllDevices(testSolutionType);
            //是否便携式温度计软授权
            if (ACalProductInfo.SoftLicense.CheckSubSystemVersion(ACalProductInfo.SoftwareVersion, LicenseModuleType.温度系统, WelteNixwareVersion.便携式温度系统))
            {
                // Under the portable temperature license, a temperature solution may only use
                // portable devices or devices with communication disabled.
                if (testSolutionType == TestSolutionType.Temperature)
                {
                    AllDeviceList = new ObservableCollection<ConfigurableDevice>(AllDeviceList.Where(t => SystemDeviceIDManager.IsPortableTemperatureDevice(t.ID) || SystemDeviceIDManager.IsTemperatureCommunicationDisabledDevices(t.ID)));
                }
            }

            //温湿度计 不含温度开关自动检测仪
            if (testSolutionType == TestSolutionType.Thermohygrometer)
            {
                // Thermohygrometer solutions leave out the device whose name equals this literal;
                // the comparison is exact, so any other spelling stays in the pool.
                AllDeviceList = new ObservableCollection<ConfigurableDevice>(AllDeviceList.Where(cDevice => cDevice.DeviceName != "CF55温度开关自动检测仪"));
            }

            // Disabled and deleted devices are dropped last, so they never reach the picker
            // whatever the earlier filters kept.
            AllDeviceList = new ObservableCollection<ConfigurableDevice>(AllDeviceList.Where(cDevice => cDevice.IsEnable && !cDevice.IsDelete));


            #region 对设备根据设备温度默认值进行排序
            var deviceOrderList = new ObservableCollection<ConfigurableDevice>();
            string deviceOrderFile = Cal2FileSystem.Instance.SolutionDeviceSortFile;
            var doc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the sort file are not
            // fetched. Load sits outside the try below, so a missing or malformed file throws from
            // the constructor.
            doc.XmlResolver = null;
            doc.Load(deviceOrderFile);
            XmlNode node = null;

            try
            {
                // Maps each non-comment child's element name to its SortIndex attribute. A missing
                // root node or a repeated element name throws before any device is touched, and
                // the empty catch then leaves every SortIndex as it was.
                var sortDic = new System.Collections.Generic.Dictionary<string, int>();
                node = doc.SelectSingleNode("//SolutionDeviceSortConfig");
                foreach (XmlNode item in node.ChildNodes) //遍历所有子节点 
                {
                    if (item.NodeType == XmlNodeType.Comment) continue;// 非指定标签,跳出当前循环,进行下一次循环
                    sortDic.Add(item.Name, XmlHelper.GetAttributeIntValue(item, "SortIndex"));
                }

                foreach (var device in AllDeviceList)
                {
                    // Takes the class name from the assembly entry. For "A.B.FooDevice, A.B" the
                    // comma split gives "A.B.FooDevice", the dot split's last part is "FooDevice",
                    // and that key is looked up.
                    var keys = device.AssemblyEntry.Split(new char[] { ',' })[0].Split(new char[] { '.' }).Last(); //获取类名
                    if (sortDic.Keys.Contains(keys)) device.SortIndex = sortDic[keys];

                }
            }
            catch (Exception)
            {
            }

            // Devices with a configured SortIndex come first, in ascending index order; a
            // SortIndex of 0 is treated as having none.
            var testTempData = AllDeviceList.Where(t => t.SortIndex != 0).ToList();
            deviceOrderList.AddRange(testTempData.OrderBy(t => t.SortIndex).ToList());

            var otherDevice = AllDeviceList.Where(t => t.SortIndex == 0).ToList();

            // The remaining devices follow in three manufacturer groups: the two matched here,
            // then the third literal, then all others, each group newest first by CreateDate.
            var conSTDevice = otherDevice.Where(t => t.Manufacturer == "ConST" || t.Manufacturer == "Telveria").OrderByDescending(t => t.CreateDate);
            deviceOrderList.AddRange(conSTDevice);
            var changfengDevice = otherDevice.Where(t => t.Manufacturer == "ChangFeng").OrderByDescending(t => t.CreateDate);
            deviceOrderList.AddRange(changfengDevice);
            var orderOtherDevice = otherDevice.Where(t => t.Manufacturer != "ConST" && t.Manufacturer != "Telveria" && t.Manufacturer != "ChangFeng").OrderByDescending(t => t.CreateDate);
            deviceOrderList.AddRange(orderOtherDevice);

            #endregion

            // OrderBy is a stable sort, so grouping by DeviceTypeID keeps the order built above
            // within each type. For example, two devices of one type with SortIndex 2 and 5 still
            // appear 2 before 5.
            SystemDeviceList = new ObservableCollection<ConfigurableDevice>(deviceOrderList.OrderBy(t => t.DeviceTypeID));
            ConfigurableDevice.LoadDeviceInterfaces(SystemDeviceList);
            IsEnable = solution.IsEnable;

            #region 设置设备默认排序方式
            // The default view is grouped by device type name, and its sort descriptions are
            // cleared so items show in the collection's own order.
            var view = CollectionViewSource.GetDefaultView(SystemDeviceList);

            view.GroupDescriptions.Clear();

            view.GroupDescriptions.Add(new PropertyGroupDescription("DeviceType.Name"));

            view.SortDescriptions.Clear();
            #endregion

            // The template path runs only for a new solution with no stored config XML. A new
            // solution that already carries ConfigXml goes through the edit path and loads it.
            if (IsNew && string.IsNullOrEmpty(solution.ConfigXml))//新建
            {

                SolutionDeviceList = new ObservableCollection<ConfigurableDevice>();
                SolutionConfigs = new ObservableCollection<InterfaceDeviceConfigViewModel>();


                ObservableCollection<DeviceInterfaceAttribute> asd = null;

                // Each type picks its default template option and sets its type flag; electrical
                // and any other type use no option.
                if (testSolutionType == TestSolutionType.Temperature)//温度
                {
                    IsTemperatureSolution = true;
                    asd = new ObservableCollection<DeviceInterfaceAttribute>(TestSolutionAuthorityHelper.GetSolutionTemplateInterfaces(testSolutionType.TypeName, TestSolutionTemplateOptions.MultiChannelTemperatureCollector));
                }
                else if (testSolutionType == TestSolutionType.Pressure)//压力
                {
                    IsPressureSolution = true;
                    asd = new ObservableCollection<DeviceInterfaceAttribute>(TestSolutionAuthorityHelper.GetSolutionTemplateInterfaces(testSolutionType.TypeName, TestSolutionTemplateOptions.ParallelPressureCollector));
                }
                else if (testSolutionType == TestSolutionType.Thermohygrometer)//温湿度
                {
                    IsThermohygrometer = true;
                    asd = new ObservableCollection<DeviceInterfaceAttribute>(TestSolutionAuthorityHelper.GetSolutionTemplateInterfaces(testSolutionType.TypeName, TestSolutionTemplateOptions.HumidityGenerator));
                }
                else if (testSolutionType == TestSolutionType.Electrical)//电学
                {
                    IsElectrical = true;
                    asd = new ObservableCollection<DeviceInterfaceAttribute>(TestSolutionAuthorityHelper.GetSolutionTemplateInterfaces(testSolutionType.TypeName, TestSolutionTemplateOptions.None));
                }
                else
                {
                    asd = new ObservableCollection<DeviceInterfaceAttribute>(TestSolutionAuthorityHelper.GetSolutionTemplateInterfaces(testSolutionType.TypeName, TestSolutionTemplateOptions.None));

                }
                // Each template interface becomes one empty slot view model.
                for (int i = 0; i < asd.Count; i++)
                {
                    SolutionConfigs.Add(new InterfaceDeviceConfigViewModel(asd[i]));
                }


            }
            else//编辑
            {
                SolutionCode = solution.Code;
                SolutionName = solution.Name;
                SolutionDescription = solution.Description;

                // Scopes holds UUT type IDs separated by commas. For "3,,7" the empty part is
                // dropped and types 3 and 7 are checked.
                var uuts = solution.Scopes.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var utt in UUTTypeList)
                {
                    if (uuts.Contains(utt.UUTTypeID.ToString())) utt.IsChecked = true;
                }

                // Resolves the stored configuration against the filtered pool. The device list and
                // configs used below are the solution's own objects.
                solution.LoadConfig(AllDeviceList);
                SolutionDeviceList = solution.SolutionDeviceList;


                if (testSolutionType == TestSolutionType.Temperature)//温度
                {
                    // A stored option of None is inferred from the devices present. A collector
                    // without a multimeter gives the collector option, a multimeter without a
                    // collector gives switch-and-multimeter, and both or neither fall back to the
                    // collector option.
                    if (solution.TemplateOption == TestSolutionTemplateOptions.None)
                    {

                        var m1 = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution,
                                typeof(IMultiChannelTemperatureCollector));
                        var m2 = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution,
                                typeof(IMultimeter));
                        if (m1 != null && m2 == null)
                        {
                            solution.TemplateOption = TestSolutionTemplateOptions.MultiChannelTemperatureCollector;
                            IsTemperatureCollectorSolution = true;
                        }
                        else if (m1 == null && m2 != null)
                        {
                            solution.TemplateOption = TestSolutionTemplateOptions.MultiChannelSwitchAndMultimeter;
                            IsTemperatureCollectorSolution = false;
                        }
                        else
                        {
                            solution.TemplateOption = TestSolutionTemplateOptions.MultiChannelTemperatureCollector;
                            IsTemperatureCollectorSolution = true;
                        }
                    }
                    IsTemperatureSolution = true;
                    // Recomputed from the option whether it was stored or just inferred, so the
                    // flag always agrees with TemplateOption after this line.
                    IsTemperatureCollectorSolution = solution.TemplateOption != TestSolutionTemplateOptions.MultiChannelSwitchAndMultimeter;
                    // Walking backward lets Remove drop entries without shifting the ones still to
                    // be visited. The collector option drops the switch and multimeter slots; the
                    // switch-and-multimeter option drops the collector slots.
                    for (int i = solution.SolutionConfigs.Count - 1; i >= 0; i--)
                    {
                        var vm = solution.SolutionConfigs[i];
                        if (vm != null && vm.InterfaceInfo != null)
                        {
                            if (solution.TemplateOption == TestSolutionTemplateOptions.MultiChannelTemperatureCollector)
                            {
                                if (vm.InterfaceInfo.InterfaceID == typeof(IMultiplexChannelSwitch).Name || vm.InterfaceInfo.InterfaceID == typeof(IMultimeter).Name)
                                {
                                    solution.SolutionConfigs.Remove(vm);
                                }
                            }
                            else if (solution.TemplateOption == TestSolutionTemplateOptions.MultiChannelSwitchAndMultimeter)
                            {
                                if (vm.InterfaceInfo.InterfaceID == typeof(IMultiChannelTemperatureCollector).Name)
                                {
                                    solution.SolutionConfigs.Remove(vm);
                                }
                            }
                        }
                    }
                }
                else if (testSolutionType == TestSolutionType.Pressure)//压力
                {
                    // Pressure uses the same kind of inference, based on whether a parallel
                    // collector and a multimeter are present. Stored or inferred, the option then
                    // sets the flag and decides which slots are pruned below.
                    if (solution.TemplateOption == TestSolutionTemplateOptions.None)
                    {

                        var m1 = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution,
                                typeof(IParallelCollector));
                        var m2 = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution,
                               typeof(IMultimeter));
                        if (m1 != null && m2 == null)
                        {
                            solution.TemplateOption = TestSolutionTemplateOptions.PressureMultiplexSwitchAndMultimeter;
                            IsPressureMultiplexSwitchSolution = false;
                        }
                        else if (m1 == null && m2 != null)
                        {
                            solution.TemplateOption = TestSolutionTemplateOptions.ParallelPressureCollector;
                            IsPressureMultiplexSwitchSolution = true;
                        }
                        else
                        {
                            solution.TemplateOption = TestSolutionTemplateOptions.ParallelPressureCollector;
                            IsPressureMultiplexSwitchSolution = true;
                        }
                    }
                    IsPressureSolution = true;
                    IsPressureMultiplexSwitchSolution = solution.TemplateOption != TestSolutionTemplateOptions.PressureMultiplexSwitchAndMultimeter;
                    // Prunes the slots named for the option in force, walking backward as in the
                    // temperature branch.
                    for (int i = solution.SolutionConfigs.Count - 1; i >= 0; i--)
                    {
                        var vm = solution.SolutionConfigs[i];
                        if (vm != null && vm.InterfaceInfo != null)
                        {
                            if (solution.TemplateOption == TestSolutionTemplateOptions.PressureMultiplexSwitchAndMultimeter)
                            {
                                if (vm.InterfaceInfo.InterfaceID == typeof(IPressureMultiplexSwitch).Name || vm.InterfaceInfo.InterfaceID == typeof(IMultimeter).Name)
                                {
                                    solution.SolutionConfigs.Remove(vm);
                                }
                            }
                            else if (solution.TemplateOption == TestSolutionTemplateOptions.ParallelPressureCollector)
                            {
                                if (vm.InterfaceInfo.InterfaceID == typeof(IParallelCollector).Name)
                                {
                                    solution.SolutionConfigs.Remove(vm);
                                }
                            }
                        }
                    }
                    
                }
                else if (testSolutionType == TestSolutionType.Thermohygrometer)//温湿度
                {
                    // Without a dewpoint controller the option becomes humidity generator;
                    // otherwise it becomes dewpoint generator.
                    if (solution.TemplateOption == TestSolutionTemplateOptions.None)
                    {
                        var m1 = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(_TestSolution,
                                typeof(IDewpointController));
                        if (m1 == null)
                        {
                            solution.TemplateOption = TestSolutionTemplateOptions.HumidityGenerator;
                            IsHumidityGeneratorSolution = true;
                        }
                        else
                        {
                            solution.TemplateOption = TestSolutionTemplateOptions.DewpointGenerator;
                            IsHumidityGeneratorSolution = false;
                        }

                    }
                    IsThermohygrometer = true;
                    IsHumidityGeneratorSolution = solution.TemplateOption != TestSolutionTemplateOptions.DewpointGenerator;
                    for (int i = solution.SolutionConfigs.Count - 1; i >= 0; i--)
                    {
                        var vm = solution.SolutionConfigs[i];
                        if (vm != null && vm.InterfaceInfo != null)
                        {
                            if (solution.TemplateOption == TestSolutionTemplateOptions.HumidityGenerator)
                            {
                                if (vm.InterfaceInfo.InterfaceID == typeof(IDewpointReference).Name || vm.InterfaceInfo.InterfaceID == typeof(IDewpointController).Name)
                                {
                                    solution.SolutionConfigs.Remove(vm);
                                }
                            }
                            else if (solution.TemplateOption == TestSolutionTemplateOptions.DewpointGenerator)
                            {
                                // The dewpoint option keeps only the dewpoint reference and
                                // dewpoint controller slots, while the humidity option removes
                                // exactly those two.
                                if (vm.InterfaceInfo.InterfaceID != typeof(IDewpointReference).Name && vm.InterfaceInfo.InterfaceID != typeof(IDewpointController).Name)
                                {
                                    solution.SolutionConfigs.Remove(vm);
                                }
                            }
                        }
                    }


                }
                // Electrical and other types skip pruning and take the loaded configs unchanged.
                SolutionConfigs = solution.SolutionConfigs;
            }

            #region 加载在没有授权温湿度仪是移除湿度发生器否则不能更改测试方案
            // Humidity generators are removed from the picker unless the hygrometer soft module is
            // licensed and the product company matches. Only SystemDeviceList is filtered here;
            // AllDeviceList still contains them.
            var hasHygrometer =  LicenseModuleHelper.SoftModules.Any(e=>e.ModuleType == Cal2.Dongles.Client.Interfaces.LicenseModuleType.温湿度仪);
            var isConst = ACalProductInfo.Company == CompanyName.ConST;
            if (!hasHygrometer || !isConst)
            {
                var hums = SystemDeviceList.Where(d => d.DeviceTypeID == DeviceType.HumidityGenerator.ID).ToList();
                foreach (ConfigurableDevice dev in hums)
                {
                    SystemDeviceList.Remove(dev);
                }
            }
            #endregion

        }
        #endregion

        #region 方法

        /// <summary>
        /// Validates in order: non-empty code and name, no trailing question mark, then the
        /// per-type device rules. It returns after the first message, and only a true result from
        /// NewTestSolutionDAO.Save closes the dialog. Any exception goes to ExceptionHelper and
        /// leaves the dialog open.
        /// </summary>
        private void Save()
        {
            IsNecessary = true;

            try
            {
                if (string.IsNullOrEmpty(SolutionCode) || string.IsNullOrEmpty(SolutionName))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_TESTSOLUTION_CODEANDNAME_NOTEMPTY");
                    return;
                }
                // A trailing '?' in the code or the name is rejected, so for "P01?" the message
                // appears and nothing is saved.
                if (SolutionCode.EndsWith("?") || SolutionName.EndsWith("?"))
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_TESTSOLUTION_CODEANDNAME_INVALIDCHAR");
                    return;
                }

                // Pressure rules: the pressure controller slot may hold at most one device, and
                // the gauge slot and the source slot each need at least one.
                if (_TestSolution.CurrentSolutionType == TestSolutionType.Pressure)
                {
                    var pressureSourceCount = 0;
                    var pressurFereneceCount = 0;
                    foreach (var item in SolutionConfigs)
                    {
                        if (item.InterfaceInfo.InterfaceID.Equals("IPressureController"))
                        {
                            if (item.InterfaceSolutionDevices.Count > 1)
                            {
                                ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULES_TESTSOLUTION_NOTSUPPORTMULTIPLEX_CONTROLLER_REFERENCEGAUGE");
                                return;
                            }
                        }
                        if (item.InterfaceInfo.InterfaceID.Equals("IPressureGauge"))
                            pressurFereneceCount = item.InterfaceSolutionDevices.Count;
                        else if (item.InterfaceInfo.InterfaceID.Equals("IPressureSource"))
                            pressureSourceCount = item.InterfaceSolutionDevices.Count;
                    }

                    if (pressurFereneceCount == 0 || pressureSourceCount == 0)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULES_TESTSOLUTION_NOFOUND_PRESSURESOURCE_OR_REFERENCE");
                        return;
                    }
                }
                else if (_TestSolution.CurrentSolutionType == TestSolutionType.Temperature)
                {
                    // Temperature rules: no slot may hold more than one device, a reference and a
                    // field are required, and a switch cannot be combined with a collector.
                    var tempRefCount = 0;
                    var tempContrCount = 0;

                    var multimeterCount = 0;
                    var switchCount = 0;
                    var collectorCount = 0;
                    var fieldCount = 0;

                    foreach (var item in SolutionConfigs)
                    {
                        if (item.InterfaceSolutionDevices.Count > 1)
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULES_TESTSOLUTION_NOTSUPPORTMULTIPLEX_TEMPERATURE_DEVICE");
                            return;
                        }
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(ITemperatureReference).Name))
                            tempRefCount = item.InterfaceSolutionDevices.Count;
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(ITemperatureController).Name))
                            tempContrCount = item.InterfaceSolutionDevices.Count;
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(IMultimeter).Name))
                            multimeterCount = item.InterfaceSolutionDevices.Count;
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(IMultiplexChannelSwitch).Name))
                            switchCount = item.InterfaceSolutionDevices.Count;
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(IMultiChannelTemperatureCollector).Name))
                            collectorCount = item.InterfaceSolutionDevices.Count;
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(ITemperatureField).Name))
                            fieldCount = item.InterfaceSolutionDevices.Count;

                    }

                    if (tempRefCount == 0 || fieldCount == 0)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULES_TESTSOLUTION_NOFOUND_REFERENCE_FIELD");
                        return;
                    }
                    if ((switchCount) > 0 && (collectorCount > 0))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULES_TESTSOLUTION_NOTMATCH_ELECTRICAL_DEVICE");
                        return;
                    }

                    // Each slot holds at most one device at this point, so an even sum means
                    // switch and multimeter are both present or both absent. A sum of 1 + 0 = 1 is
                    // rejected; 1 + 1 = 2 passes.
                    if ((switchCount + multimeterCount) % 2 != 0)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULES_TESTSOLUTION_NOTMATCH_ELECTRICAL_DEVICE2");
                        return;
                    }
                }
                else if (_TestSolution.CurrentSolutionType == TestSolutionType.Thermohygrometer)
                {
                    // Thermohygrometer rules: at most one device per slot, at least one humidity
                    // or dewpoint reference, and at least one hygro or dewpoint controller.
                    var tempRefCount = 0;
                    var humiRefCount = 0;
                    var dewpRefCount = 0;

                    var tempCtrCount = 0;
                    var humiCtrCount = 0;
                    var dewpCtrCount = 0;
                    foreach (var item in SolutionConfigs)
                    {
                        if (item.InterfaceSolutionDevices.Count > 1)
                        {
                            ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULES_TESTSOLUTION_NOTSUPPORTMULTIPLEX_TEMPERATURE_DEVICE");
                            return;
                        }
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(ITemperatureReference).Name))
                            tempRefCount = item.InterfaceSolutionDevices.Count;
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(IHumidityReference).Name))
                            humiRefCount = item.InterfaceSolutionDevices.Count;
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(IDewpointReference).Name))
                            dewpRefCount = item.InterfaceSolutionDevices.Count;
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(IThermoController).Name))
                            tempCtrCount = item.InterfaceSolutionDevices.Count;
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(IHygroController).Name))
                            humiCtrCount = item.InterfaceSolutionDevices.Count;
                        if (item.InterfaceInfo.InterfaceID.Equals(typeof(IDewpointController).Name))
                            dewpCtrCount = item.InterfaceSolutionDevices.Count;

                    }

                    if (humiRefCount == 0 && dewpRefCount == 0)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULES_TESTSOLUTION_NOFOUND_REFERENCE");
                        return;
                    }
                    if (humiCtrCount == 0 && dewpCtrCount == 0)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULES_TESTSOLUTION_NOFOUND_THERMOHYGROBOX");
                        return;
                    }
                }
                // Compares the edited device list with the stored one, first by count and then by
                // InnerConfigID position by position. Reordering the same devices therefore counts
                // as a change, while a new solution is never marked changed.
                bool isChange = false;
                if (!string.IsNullOrEmpty(_TestSolution.ID))
                {
                    var sol = NewTestSolutionDAO.GetTestSolutionByID(_TestSolution.ID);
                    sol.LoadConfig(AllDeviceList);
                    if (SolutionDeviceList != null && sol != null)
                    {
                        if (SolutionDeviceList.Count != sol.SolutionDeviceList.Count)
                        {
                            isChange = true;
                        }
                        else
                        {
                            for (int i = 0; i < SolutionDeviceList.Count; i++)
                            {
                                if (SolutionDeviceList[i].InnerConfigID != sol.SolutionDeviceList[i].InnerConfigID)
                                {
                                    isChange = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        isChange = true;
                    }

                }

                _TestSolution.Code = SolutionCode;
                _TestSolution.Name = SolutionName;
                _TestSolution.Description = SolutionDescription;
                _TestSolution.IsEnable = IsEnable;
                _TestSolution.IsLabSolution = isLabSolution;
                _TestSolution.IsDelete = false;
                // Scopes is cleared here and rebuilt from the checked UUT types after SaveConfig.
                _TestSolution.Scopes = "";

                _TestSolution.SolutionDeviceList = SolutionDeviceList;


                _TestSolution.SolutionConfigs = SolutionConfigs;

                // Only temperature solutions take their option from the flag here; other types
                // keep whatever TemplateOption the constructor left on the solution.
                if (_TestSolution.CurrentSolutionType == TestSolutionType.Temperature)
                {
                    _TestSolution.TemplateOption = IsTemperatureCollectorSolution ? TestSolutionTemplateOptions.MultiChannelTemperatureCollector : TestSolutionTemplateOptions.MultiChannelSwitchAndMultimeter;
                }

                _TestSolution.SaveConfig();

                // Builds Scopes in UUTTypeList order: checked types 3 and 7 give "3,7", and none
                // checked leaves an empty string.
                foreach (var utt in UUTTypeList)
                {
                    if (utt.IsChecked)
                    {
                        if (_TestSolution.Scopes == "")
                        {
                            _TestSolution.Scopes = utt.UUTTypeID.ToString();
                        }
                        else
                        {
                            _TestSolution.Scopes += "," + utt.UUTTypeID.ToString();
                        }
                    }
                }
                // CreateDate is stamped only on a new solution, while UpdateDate is refreshed on
                // every save.
                if (IsNew)
                {
                    _TestSolution.CreateDate = DateTime.Now;
                }
                _TestSolution.UpdateDate = DateTime.Now;

                // The running application must implement IApp to supply the login user.
                var appCommon = (Application.Current as IApp);
                _TestSolution.Operator = appCommon.LoginUser;

                if (NewTestSolutionDAO.Save(_TestSolution))
                {
                    //设备有改变时要重新配置方案中对被测类型的设置
                    if (isChange) TestSolutionSubScriptionDAO.ResetTestSolutionConfig(_TestSolution.ID);
                    // An enabled solution gets a subscription record for this client, with empty
                    // device config XML and the solution type as its UUT class.
                    if (_TestSolution.IsEnable)
                    {
                        var subSolution = new TestSolutionSubScription
                        {
                            ClientID = TestConfigurationGlobal.ClientID
                            ,
                            SolutionID = _TestSolution.ID
                            ,
                            SolutionDeviceConfigXML = ""
                            ,
                            CreateDate = DateTime.Now
                            ,
                            UpdateDate = DateTime.Now
                            ,
                            Operator = appCommon.LoginUser
                            ,
                            IsDefault = false
                            ,
                            UUTClassID = _TestSolution.SolutionType
                        };

                        TestSolutionSubScriptionDAO.Save(subSolution);
                    }
                    RaiseCloseRequest(true);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// A temperature solution under the matching company opens the PDF manual, and anything
        /// else opens the video; nothing happens if the file is missing.
        /// </summary>
        private void Help()
        {
            string hpath = string.Empty;
            if (ACalProductInfo.Company == CompanyName.ConST && IsTemperatureSolution)
            {
                hpath = Path.Combine(Cal2FileSystem.Instance.AppBinPath, @"Help\Document\zh-CHS\Temperature Solution Manual.pdf");
            }
            else
            {
                hpath = Path.Combine(Cal2FileSystem.Instance.AppBinPath, @"Help\Video\TestSolution.mp4");
            }

            if (File.Exists(hpath))
                Process.Start(hpath);
        }

        /// <summary>
        /// Rebuilds the slots from the template for the option the flags now select, discarding
        /// every assigned device; electrical and other types use no option. On the edit path
        /// SolutionDeviceList is the solution's own list, so clearing it empties that list as well.
        /// </summary>
        private void OnTestSolutionTemplateOptionChanged(object args)
        {
            TestSolutionTemplateOptions currentOption = TestSolutionTemplateOptions.None;
            if (_TestSolution.CurrentSolutionType == TestSolutionType.Temperature)
            {
                currentOption = IsTemperatureCollectorSolution ? TestSolutionTemplateOptions.MultiChannelTemperatureCollector : TestSolutionTemplateOptions.MultiChannelSwitchAndMultimeter;
            }
            else if (_TestSolution.CurrentSolutionType == TestSolutionType.Pressure)
            {
                currentOption = IsPressureMultiplexSwitchSolution ? TestSolutionTemplateOptions.ParallelPressureCollector : TestSolutionTemplateOptions.PressureMultiplexSwitchAndMultimeter;
            }
            else if (_TestSolution.CurrentSolutionType == TestSolutionType.Thermohygrometer)
            {
                currentOption = IsHumidityGeneratorSolution ? TestSolutionTemplateOptions.HumidityGenerator : TestSolutionTemplateOptions.DewpointGenerator;
            }

            // SolutionConfigs is replaced with a new collection, whereas the device list is
            // cleared in place.
            SolutionConfigs = new ObservableCollection<InterfaceDeviceConfigViewModel>();
            SolutionDeviceList.Clear();

            ObservableCollection<DeviceInterfaceAttribute> deviceInterfaces = null;

            deviceInterfaces = new ObservableCollection<DeviceInterfaceAttribute>(TestSolutionAuthorityHelper.GetSolutionTemplateInterfaces(_TestSolution.CurrentSolutionType.TypeName, currentOption));

            for (int i = 0; i < deviceInterfaces.Count; i++)
            {
                SolutionConfigs.Add(new InterfaceDeviceConfigViewModel(deviceInterfaces[i]));
            }
        }



        /// <summary>
        /// args must expose Device and InterfaceID. An empty InterfaceID removes the device from
        /// every slot; otherwise only the named slot loses it. The device leaves SolutionDeviceList
        /// only when no slot still holds it, so a device in both the gauge and source slots,
        /// deleted from the gauge slot, stays listed.
        /// </summary>
        private void DeleteDevice(dynamic args)
        {
            if (args == null) return;

            #region 第一块
            foreach (var item in SolutionConfigs)
            {
                for (int i = item.InterfaceSolutionDevices.Count - 1; i >= 0; i--)
                {
                    //删除对应的后续设备
                    if (item.InterfaceSolutionDevices[i].InnerConfigID == args.Device.InnerConfigID)
                    {
                        if (args.InterfaceID == "" || item.InterfaceInfo.InterfaceID == args.InterfaceID)
                        {
                            item.InterfaceSolutionDevices.RemoveAt(i);
                        }

                    }
                }

            }

            // This second pass checks whether any slot still references the same InnerConfigID.
            bool isExit = false;
            foreach (var item in SolutionConfigs)
            {
                for (int i = item.InterfaceSolutionDevices.Count - 1; i >= 0; i--)
                {
                    if (item.InterfaceSolutionDevices[i].InnerConfigID == args.Device.InnerConfigID)
                    {
                        isExit = true;
                        break;
                    }
                }
            }
            if (!isExit)
            {
                SolutionDeviceList.Remove(args.Device);
            }
            #endregion
            RefreshDeviceSequenceNumber();//重置序号
        }

        /// <summary>
        /// The event source must be a ListBox bound to an ObservableCollection of devices. The
        /// selected device is removed from every slot entry matching both its ID and
        /// SequenceNumber, then from that source collection, and the remaining devices are
        /// renumbered.
        /// </summary>
        private void ListBox_MouseDoubleClick(MouseButtonEventArgs e)
        {
            ListBox tempListBox = e.Source as ListBox;

            var dest = tempListBox.ItemsSource as ObservableCollection<ConfigurableDevice>;

            if (tempListBox.SelectedItem == null) return;
            var selected = (tempListBox.SelectedItem as ConfigurableDevice);

            foreach (var item in SolutionConfigs)
            {
                for (int i = item.InterfaceSolutionDevices.Count - 1; i >= 0; i--)
                {
                    if (item.InterfaceSolutionDevices[i].ID == selected.ID && item.InterfaceSolutionDevices[i].SequenceNumber == selected.SequenceNumber)
                        item.InterfaceSolutionDevices.RemoveAt(i);
                }
            }
            dest.Remove(tempListBox.SelectedItem as ConfigurableDevice);

            //设备排序序号 重置序号
            RefreshDeviceSequenceNumber();
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 设备排序序号 重置序号
        /// </summary>
        private void RefreshDeviceSequenceNumber()
        {
            // Numbers the chosen devices 1, 2, 3 in list order and copies each number to the slot
            // entries sharing its InnerConfigID. After removing B from [A, B, C], A is 1 and C is
            // 2.
            int sequence = 1;
            foreach (var item in SolutionDeviceList)
            {
                item.SequenceNumber = sequence++;
                foreach (var interfaceitem in SolutionConfigs)
                {
                    for (int i = interfaceitem.InterfaceSolutionDevices.Count - 1; i >= 0; i--)
                    {
                        if (interfaceitem.InterfaceSolutionDevices[i].InnerConfigID == item.InnerConfigID)
                        {
                            interfaceitem.InterfaceSolutionDevices[i].SequenceNumber = item.SequenceNumber;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
