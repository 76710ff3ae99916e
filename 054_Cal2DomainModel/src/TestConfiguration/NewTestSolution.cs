/*
 * Holds one test solution's stored record fields and rebuilds its working device model from the
 * ConfigXml string. LoadConfig clones each listed device out of a caller-supplied catalogue and
 * binds the clones to interface slots taken from the solution type's template. Once their
 * communication instances are created, it sorts them into non-virtual and calibrator lists. The
 * two-argument LoadConfig then applies per-device communication settings and builds
 * relay-candidate view models, while SaveConfig writes the device lists and slot bindings back
 * into ConfigXml. The later queries (device order for a unit type, automation type, driver checks)
 * read the lists LoadConfig fills, so it must run first; until then those list properties are
 * null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Core;
using Cal2.Core.Services;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.Device.Communications;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Exceptions;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Windows;
using Cal2.Core.Interfaces;
using Selbera.Drivers.DriverInstaller;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// Change notification comes from the base view model's SetPropertyValue, and only Name,
    /// SortIndex, IsChecked and TemplateOption raise it; the other auto-properties and the four
    /// list setters assign silently.
    /// </summary>
    public class NewTestSolution : SimpleViewModel, ISequencedObject, ICheckedObject
    {
        /// <summary>
        /// The attribute excludes the display order from field serialization; it starts at 0 and is
        /// held only in memory.
        /// </summary>
        [NonSerialized]
        private int _SortIndex = 0;        
        private string _Name;
        private bool _IsChecked;
        /// <summary>
        /// Stays None unless LoadConfig finds a non-empty TemplateOption element that parses as an
        /// enum value.
        /// </summary>
        private TestSolutionTemplateOptions _TemplateOption = TestSolutionTemplateOptions.None;
        /// <summary>
        /// Clones of catalogue devices, one per SolutionDeviceID entry in file order; LoadConfig
        /// replaces the whole collection on each call.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _SolutionDeviceList;
        /// <summary>
        /// One view model per template interface of the solution type; each holds the solution
        /// devices bound to that slot.
        /// </summary>
        private ObservableCollection<InterfaceDeviceConfigViewModel> _SolutionConfigs;
        /// <summary>
        /// Distinct devices from the slots whose communication instance is not virtual, plus any
        /// device whose instance creation threw.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _NonVirtualDeviceList;
        /// <summary>
        /// Subset of the non-virtual devices whose communication instance implements
        /// ICalibrationTaskCapability.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _CalibratorList;

        #region Display
        public string ID { get; set; }


        public string Code { get; set; }


        public string Name
        {
            get { return _Name; }
            set
            {
                // The keyword constant is the property name reported in the change notification.
                SetPropertyValue(ref _Name, value, TestSolutionTypeConfigurationKeywords.Name);
            }
        }


        /// <summary>
        /// Comma-separated integer codes; BindingScopes turns each parsable code into a unit type
        /// name.
        /// </summary>
        public string Scopes { get; set; }


        /// <summary>
        /// XML text read by LoadConfig and fully rewritten by SaveConfig.
        /// </summary>
        public string ConfigXml { get; set; }


        /// <summary>
        /// Integer code parsed by TestSolutionType.Parse into CurrentSolutionType, whose TypeName
        /// selects the template interfaces.
        /// </summary>
        public int SolutionType { get; set; }

        /// <summary>
        /// Decides whether LoadConfig reads and SaveConfig writes the LabDeviceID list, and which
        /// group name is shown.
        /// </summary>
        public bool IsLabSolution {get;set;}

        public bool IsEnable { get; set; }


        public bool IsDelete { get; set; }


        public DateTime CreateDate { get; set; }


        public DateTime UpdateDate { get; set; }


        public string Operator { get; set; }


        public string Description { get; set; }


        public string ResxName { get; set; }


        public string ResxDescription { get; set; }
        #endregion


        /// <summary>
        /// "Enabled" or "Disabled"
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string EnableStatus
        {
            get
            {
                // The English key is the fallback whenever the resource lookup yields null or an
                // empty string.
                string key = IsEnable ? "Enabled" : "Disabled";                
                string resx = IsEnable ? LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_ENABLED") : LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_DISABLED");
                return string.IsNullOrEmpty(resx) ? key : resx;
            }
        }

        [System.ComponentModel.DataAnnotations.Schema.NotMapped]        
        /// <summary>
        /// Retrive bind Scopes As string
        /// </summary>
        public string BindingScopes
        {
            get
            {
                // Scopes must be non-null here, as Split is called on it directly.
                string[] scopeArray = this.Scopes.Split(new char[] { ',' });
                if (scopeArray == null || scopeArray.Length == 0)
                {
                    return string.Empty;
                }
                else
                {
                    string str = "";
                    for (int i = 0; i < scopeArray.Length; i++)
                    {
                        int scope;
                        // Entries that are not integers are skipped. For example, "3,x,5" yields
                        // the type name for 3, then " , ", then the type name for 5.
                        if (!int.TryParse(scopeArray[i], out scope))
                        { continue; }
                        if (i == 0)
                        {
                            str = UUTTypeHelper.GetUUTType(scope).ToString();
                        }
                        else
                        {
                            str = str + " , " + UUTTypeHelper.GetUUTType(scope).ToString();
                        }
                    }
                    return str;
                }
            }
            
        }


        /// <summary>
        /// Retive solution type group name
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string IsLabSolutionGroupName
        {
            get
            {
                string key = IsLabSolution ? "Lab Solutions" : "System Solutions";
                string resx = IsLabSolution ? LanguageHelper.Instance.GetString("LANGS_SOFTWAREMODULES_TESTSOLUTIONS_LABSOLUTIONS") : LanguageHelper.Instance.GetString("LANGS_SOFTWAREMODULES_TESTSOLUTIONS_SYSSOLUTIONS");
                // A localized group name replaces the English default only when the lookup returns
                // text.
                if (!string.IsNullOrEmpty(resx))
                {
                    key = resx;
                }
                return key;
            }
        }

        /// <summary>
        /// Retive TestSolutionType
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public TestSolutionType CurrentSolutionType
        {
            get
            {
                // A new TestSolutionType is parsed from the integer code on every read, so a
                // change to SolutionType shows up at once.
                return TestSolutionType.Parse(this.SolutionType);
            }
        }


        #region ISequencedObject
        /// <summary>
        /// Solution Sort Index
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public int SortIndex
        {
            get
            {
                return _SortIndex;
            }
            set
            {
                SetPropertyValue(ref _SortIndex, value, TestSolutionTypeConfigurationKeywords.SortIndex);
            }
        }

        #endregion
        #region ICheckedObject
        /// <summary>
        /// Specifies the entry
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public int SequenceNumber { get; set; }


        /// <summary>
        /// Is checkbox selected
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                SetPropertyValue(ref _IsChecked, value, TestSolutionTypeConfigurationKeywords.IsChecked);
            }
        }
        #endregion
        #region DevicesConfig

        /// <summary>
        /// Contain All Devices (ConfigurableDevice) of current Test Solution.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public ObservableCollection<ConfigurableDevice> SolutionDeviceList
        {
            get
            {
                return _SolutionDeviceList;
            }
            set
            {
                // The field is replaced without notification, so bound views do not see the new
                // collection until they re-read it.
                _SolutionDeviceList = value;
            }
        }


        /// <summary>
        /// Current Test Solution Configuration display in ui
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public ObservableCollection<InterfaceDeviceConfigViewModel> SolutionConfigs
        {
            get
            {
                return _SolutionConfigs;
            }
            set
            {
                _SolutionConfigs = value;
            }
        }


        /// <summary>
        /// Filter Collection:Contains all none Virtual Device 
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public ObservableCollection<ConfigurableDevice> NonVirtualDeviceList
        {
            get
            {
                return _NonVirtualDeviceList;
            }
            set
            {
                _NonVirtualDeviceList = value;
            }
        }


        /// <summary>
        /// Contains All Devices Of Calibration Task Capability
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public ObservableCollection<ConfigurableDevice> CalibratorList
        {
            get
            {
                return _CalibratorList;
            }
            set
            {
                _CalibratorList = value;
            }
        }

        /// <summary>
        /// For simulation implement
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public TestSolutionTemplateOptions TemplateOption
        {
            get
            {
                return _TemplateOption;
            }
            set
            {
                SetPropertyValue<TestSolutionTemplateOptions>(ref _TemplateOption, value, "TemplateOption");
            }
        }

        #endregion

        /// <summary>
        /// Returns false before LoadConfig has filled the slots. Otherwise it is true when the slot
        /// with InterfaceIndex 2100 or the one with 2150 has at least one bound device.
        /// </summary>
        public bool HasMultiChannelDevice()
        {
            if (SolutionConfigs == null || SolutionConfigs.Count == 0)
                return false;
            return SolutionConfigs.Any(t => t.InterfaceInfo.InterfaceIndex == 2100
                && t.InterfaceSolutionDevices != null && t.InterfaceSolutionDevices.Count != 0)
          || SolutionConfigs.Any(t => t.InterfaceInfo.InterfaceIndex == 2150
                && t.InterfaceSolutionDevices != null && t.InterfaceSolutionDevices.Count != 0);
        }

        /// <summary>
        /// Rebuilds all four device lists from ConfigXml, using AllDeviceList as the catalogue to
        /// clone from; ConfigXml device IDs are matched against catalogue IDs.
        /// </summary>
        public void LoadConfig(ObservableCollection<ConfigurableDevice> AllDeviceList)
        {            
            // The four collections are recreated, so a repeated call drops every earlier clone and
            // binding instead of adding to them.
            _SolutionDeviceList = new ObservableCollection<ConfigurableDevice>();
            _SolutionConfigs = new ObservableCollection<InterfaceDeviceConfigViewModel>();
            _NonVirtualDeviceList = new ObservableCollection<ConfigurableDevice>();
            _CalibratorList = new ObservableCollection<ConfigurableDevice>();
            #region Create Interface Type Configuration
            // The slots come from the solution type's template, so empty slots still exist when
            // ConfigXml is empty and nothing else runs.
            ObservableCollection<DeviceInterfaceAttribute> Interfaces = new ObservableCollection<DeviceInterfaceAttribute>(DeviceInterfaceHelper.GetSolutionTemplateInterfaces(CurrentSolutionType.TypeName));
            for (int i = 0; i < Interfaces.Count; i++)
            {
                _SolutionConfigs.Add(new InterfaceDeviceConfigViewModel(Interfaces[i]));
            }
            #endregion
            // Load Config
            if (!string.IsNullOrEmpty(this.ConfigXml))
            {
                // The string is encoded as UTF-8 for XDocument.Load; malformed XML throws out of
                // this method.
                using (MemoryStream msStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(this.ConfigXml)))
                {
                    XDocument xDoc = System.Xml.Linq.XDocument.Load(msStream);
                    var config = xDoc.Root;
                    XElement _SolutionDeviceID;
                    XElement _SolutionInnerID;
                    XElement _LabDeviceID;
                    XElement _StationIndex;
                    // SolutionDeviceID must be present, since its Value is read unconditionally
                    // below; the other three elements are optional.
                    _SolutionDeviceID = config.Element("SolutionDeviceID");
                    _SolutionInnerID = config.Element("InnerConfigID");
                    _LabDeviceID = config.Element("LabDeviceID");
                    _StationIndex = config.Element("StationIndex");
                    
                    XElement _TemplateOption = config.Element("TemplateOption");


                    if (_TemplateOption != null && !string.IsNullOrEmpty((_TemplateOption.Value)))
                    {
                        // Resetting to None first means an unparsable value leaves None. TryParse
                        // accepts both enum names and the numeric text that SaveConfig writes.
                        this.TemplateOption = TestSolutionTemplateOptions.None;
                        TestSolutionTemplateOptions tempplateOption;
                        if (Enum.TryParse<TestSolutionTemplateOptions>(_TemplateOption.Value, out tempplateOption))
                        {
                            this.TemplateOption = tempplateOption;
                        }
                    }
                    
                    // Empty entries are dropped, so "A,,B" gives two IDs. The inner, station and
                    // lab lists are read by the same position as this list.
                    string[] deviceIDList = _SolutionDeviceID.Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    string[] innerDeviceIDList = null;
                    if (_SolutionInnerID != null)
                        innerDeviceIDList = _SolutionInnerID.Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    string[] labDeviceIDList = null;
                    if (_LabDeviceID != null)
                        labDeviceIDList = _LabDeviceID.Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    string[] stationDeviceIndexList = null;
                    if (_StationIndex != null)
                        stationDeviceIndexList = _StationIndex.Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);//当有多站设计时，station index可能无值


                    List<ConfigurableDevice> devicelistofsimulatCLOTcodeitem = AllDeviceList.Where(t => t.DeviceTypeID == 6530).ToList<ConfigurableDevice>();


                    for (int deviceIndex = 0; deviceIndex < deviceIDList.Length; deviceIndex++)
                    {
                        // An ID missing from the catalogue yields a blank ConfigurableDevice,
                        // which keeps later positions aligned with the inner and station lists.
                        ConfigurableDevice dev = AllDeviceList.FirstOrDefault(cDevice => cDevice.ID.Equals(deviceIDList[deviceIndex]));
                        ConfigurableDevice cloneDevice = (dev == null) ? new ConfigurableDevice() : dev.Clone() as ConfigurableDevice;

                        // Fails when Clone does not produce a ConfigurableDevice.
                        if (cloneDevice == null)
                        {
                            throw new Exception("No found configurable device.");
                        }

                        // If the list already reports holding this clone, a further clone is taken
                        // so that the entry added is a separate object.
                        if (_SolutionDeviceList.Contains(cloneDevice))
                        {
                            cloneDevice = cloneDevice.Clone() as ConfigurableDevice;
                        }

                        // InnerConfigID is the per-solution key used by the slot bindings and the
                        // Communication section. It is taken by position when present, so that
                        // list needs at least as many entries as SolutionDeviceID; otherwise a new
                        // one is generated.
                        if (innerDeviceIDList != null)
                            cloneDevice.InnerConfigID = innerDeviceIDList[deviceIndex];
                        else
                            cloneDevice.InnerConfigID = Cal2Guid.NewGuid();
                        // A shorter station list gives "" to the later positions. With no
                        // StationIndex element, the clone keeps the value it copied.
                        if (stationDeviceIndexList != null)
                        {
                            if (stationDeviceIndexList.Length > deviceIndex)
                                cloneDevice.StationIndex = stationDeviceIndexList[deviceIndex];
                            else
                                cloneDevice.StationIndex = "";
                        }

                        // One-based position, so the third listed device gets 3.
                        cloneDevice.SequenceNumber = deviceIndex + 1;

                        // add lab device into lab solution.
                        if (this.IsLabSolution)
                        {
                            // must sure deviceID count and labdeviceid count is same.
                            if (labDeviceIDList != null && labDeviceIDList.Length == deviceIDList.Length)
                            {
                                // Lab details are copied only when both lists have equal counts;
                                // for example, three device IDs with two lab IDs assign none.
                                var labDeviceID = labDeviceIDList[deviceIndex];

                                // Finds the catalogue device whose lab info has that DeviceID and
                                // takes the LabDeviceInfo from a clone of it; no match leaves the
                                // clone's own value.
                                var labDev = AllDeviceList.FirstOrDefault(cDevice =>
                                    {
                                        if (cDevice.LabDeviceInfo == null)
                                            return false;
                                        return cDevice.LabDeviceInfo.DeviceID.Equals(labDeviceID);
                                    })
                                    ?.Clone() as ConfigurableDevice;
                                if (labDev != null)
                                    cloneDevice.LabDeviceInfo
                                    = labDev.LabDeviceInfo;
                            }
                        }


                        // Entries are added in file order, which SaveConfig later writes back in
                        // the same order.
                        _SolutionDeviceList.Add(cloneDevice);
                    }



                    // SolutionConfigs must be present; each InterfaceConfig needs both
                    // InterfaceName and InterfaceDevice attributes.
                    var _SolutionConfig = config.Element("SolutionConfigs");
                    var _iConfigs = _SolutionConfig.Elements("InterfaceConfig");
                    foreach (var iCxonf in _iConfigs)
                    {
                        string interfaceName = iCxonf.Attribute("InterfaceName").Value;
                        string iDeviceIDs = iCxonf.Attribute("InterfaceDevice").Value;
                        // A slot is matched by InterfaceID against the stored interface name.
                        var configVM = _SolutionConfigs.FirstOrDefault(idcVM => idcVM.InterfaceInfo.InterfaceID.Equals(interfaceName));
                        
                        if (configVM != null)
                        {
                            string[] iDeviceIDList = iDeviceIDs.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            for (int index = 0; index < iDeviceIDList.Length; index++)
                            {
                                // InterfaceDevice lists InnerConfigIDs, not catalogue IDs. For
                                // example, "g1,g3" with only g1 loaded binds g1 and skips g3.
                                var cInnerDevice = _SolutionDeviceList.FirstOrDefault(ccDevice => ccDevice.InnerConfigID.Equals(iDeviceIDList[index]));
                                if (cInnerDevice != null)
                                    configVM.InterfaceSolutionDevices.Add(cInnerDevice);
                            }
                        }
                        else
                        {//当无 IThermohygroBox 接口时，且配置与的xml中存在 这2个接口，保证兼容
                            //we will find thermo and hygro box interface,if there is not,then find thermocontroller and hygrocontroller,
                            //add thermocontroller to thermohygrobox and add hygrocontroller to thermohygrobox
                            if (interfaceName == "IThermohygroBox")
                            {
                                // For a stored IThermohygroBox entry that no template slot
                                // matches, its listed IDs are ignored. Instead, the first solution
                                // device implementing IThermoController is bound to that slot, if
                                // the template has it.
                                var thermofig = this._SolutionConfigs.FirstOrDefault(p => p.InterfaceInfo.InterfaceID == "IThermoController");
                                if (thermofig != null)
                                {
                                    var thermoDevice = _SolutionDeviceList.FirstOrDefault(ccDevice=>ccDevice.ImplementInterfaces.Any(p=>p.InterfaceID== thermofig.InterfaceInfo.InterfaceID));
                                    if (thermoDevice != null)
                                        thermofig.InterfaceSolutionDevices.Add(thermoDevice);
                                }

                                // The same fallback is applied for IHygroController, independently
                                // of the thermo slot.
                                var hygrofig = this._SolutionConfigs.FirstOrDefault(p => p.InterfaceInfo.InterfaceID == "IHygroController");
                                if (hygrofig != null)
                                {
                                    var hygroDevice = _SolutionDeviceList.FirstOrDefault(ccDevice => ccDevice.ImplementInterfaces.Any(p => p.InterfaceID == hygrofig.InterfaceInfo.InterfaceID));
                                    if (hygroDevice != null)
                                        hygrofig.InterfaceSolutionDevices.Add(hygroDevice);
                                } 
                            }
                        }
                    }

                    // create new device instance
                    foreach (InterfaceDeviceConfigViewModel inCfgVM in this.SolutionConfigs)
                    {
                        foreach (ConfigurableDevice cDevice in inCfgVM.InterfaceSolutionDevices)
                        {
                            try
                            {
                                // When creation returns false, the device goes into neither list
                                // and keeps its communication settings.
                                if (cDevice.CreateCommInstance())
                                {
                                    // not virtual device
                                    if (!cDevice.CommInstance.IsVirtualed)
                                    {
                                        // A device bound to several slots is added only once,
                                        // because membership is checked before each add.
                                        if (this.NonVirtualDeviceList.Count == 0
                                 || !this.NonVirtualDeviceList.Contains(cDevice))
                                            this.NonVirtualDeviceList.Add(cDevice);
                                        // Only non-virtual instances can become calibrators.
                                        if (cDevice.CommInstance is ICalibrationTaskCapability)
                                        {
                                            if (this.CalibratorList.Count == 0
                                                || !this.CalibratorList.Contains(cDevice))
                                                this.CalibratorList.Add(cDevice);
                                        }
                                    }
                                    else if (cDevice.CommInstance.IsVirtualed)
                                    {
                                        // Virtual instances get the empty communication
                                        // configuration, so no stored port settings apply to them.
                                        cDevice.CurrentCommunicationConfig = CommunicationConfiguration.Empty;
                                    }
                                }
                            }
                            catch
                            {
                                // The exception is swallowed and the device is still offered for
                                // communication setup as non-virtual, but it never enters
                                // CalibratorList.
                                if (this.NonVirtualDeviceList.Count == 0
                            || !this.NonVirtualDeviceList.Contains(cDevice))
                                    this.NonVirtualDeviceList.Add(cDevice);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 从指定的xml文件中将各个设备的配置信息赋值到配置类中，唯一需要修改的是：将通讯方式 改成 自定义的 Communication 信息
        /// </summary>
        /// <param name="AllDeviceList"></param>
        /// <param name="deviceConfigXML"></param>
        public void LoadConfig(ObservableCollection<ConfigurableDevice> AllDeviceList, string deviceConfigXML)
        {
            // The base load must run first, because the communication entries below are matched
            // against NonVirtualDeviceList.
            LoadConfig(AllDeviceList);
            if (!string.IsNullOrEmpty(deviceConfigXML))
            {
                using (MemoryStream msStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(deviceConfigXML)))
                {
                    XDocument xDoc = System.Xml.Linq.XDocument.Load(msStream);
                    var Root = xDoc.Root;
                    // The Communication element is optional; without it every device keeps the
                    // configuration it had after the base load.
                    var _comm = Root.Element("Communication");
                    if (_comm != null)
                    {
                        var commDevices = _comm.Elements("SolutionDevice");
                        foreach (var commDevice in commDevices)
                        {
                            var innerAttr = commDevice.Attribute("InnerConfigID");
                            if (innerAttr != null)
                            {
                                string deviceID = innerAttr.Value;
                                // Entries are matched by InnerConfigID among non-virtual devices
                                // only, so entries for virtual or unknown devices are skipped.
                                var cDevice = this.NonVirtualDeviceList.FirstOrDefault(dev => dev.InnerConfigID.Equals(deviceID));
                                if (cDevice != null)
                                {
                                    var commAttr = commDevice.Attribute("Communication");
                                    if (commAttr != null)
                                        cDevice.CurrentCommunicationConfig = CommunicationConfiguration.LoadConfig(commAttr.Value);
                                }
                            }
                        }
                    }
                }
            }

            #region Initialize Communication ConfigViewModel
            // This runs even when deviceConfigXML is empty. Every ordered pair is tested, so with
            // devices A, B and C, A's candidates come from B and C.
            for (int i = 0; i < this.NonVirtualDeviceList.Count; i++)
            {
                ObservableCollection<ConfigurableDevice> fittedRelayDevices = new ObservableCollection<ConfigurableDevice>();
                for (int j = 0; j < NonVirtualDeviceList.Count; j++)
                {
                    // A device is never offered as its own relay host.
                    if (i == j)
                        continue;
                    // A device added through the catch path above may not have a CommInstance;
                    // such pairs are not considered as relay candidates.
                    if (this.NonVirtualDeviceList[j].CommInstance != null && this.NonVirtualDeviceList[i].CommInstance != null
                        && this.NonVirtualDeviceList[j].CommInstance.AsDeviceHost(this.NonVirtualDeviceList[i].CommInstance.DeviceID))
                        fittedRelayDevices.Add(NonVirtualDeviceList[j]);
                }
                // A new view model is attached on each call and receives the device and its
                // candidate list.
                this.NonVirtualDeviceList[i].CommunicationConfigViewModel = new ViewModels.CommunicationConfigurationViewModel(this.NonVirtualDeviceList[i], fittedRelayDevices);
            }

            #endregion
        }


        /// <summary>
        /// Building Not Null Solution Config View Model
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<InterfaceDeviceConfigViewModel> GetNotNullSolutionConfigs()
        {
            // The result is a new collection holding the same slot instances, in slot order,
            // limited to slots that have at least one device.
            var notNullSolutionConfigVMs = new ObservableCollection<InterfaceDeviceConfigViewModel>();
            
            foreach (var vmItem in this.SolutionConfigs)
            {
                if (vmItem.InterfaceSolutionDevices != null && vmItem.InterfaceSolutionDevices.Count > 0)
                    notNullSolutionConfigVMs.Add(vmItem);
            }

            return notNullSolutionConfigVMs;
        }

        /// <summary>
        /// 保存当前的Solution XML
        /// </summary>
        public void SaveConfig()
        {
            // Builds a fresh document each time; LoadConfig finds the child elements by name, so
            // their order here does not matter.
            ConfigXml = "";
            XDocument xDoc = new XDocument();

            XElement root = new XElement("TestSolutions");
            xDoc.Add(root);

            // Build Config
            List<string> deviceID = new List<string>();
            List<string> labDeviceID = new List<string>();
            List<string> innerDeviceID = new List<string>();
            List<string> stationID = new List<string>();

            // Each list is filled in SolutionDeviceList order, so the lists stay aligned by
            // position as LoadConfig expects.
            for (int i = 0; i < SolutionDeviceList.Count; i++)
            {
                deviceID.Add(SolutionDeviceList[i].ID);
                innerDeviceID.Add(SolutionDeviceList[i].InnerConfigID);
                stationID.Add(SolutionDeviceList[i].StationIndex.ToString());
                // For lab solutions an empty placeholder stands in for missing lab info, so the
                // lab list gets one entry per device.
                if (IsLabSolution)
                {
                    if (SolutionDeviceList[i].LabDeviceInfo != null)
                    {
                        labDeviceID.Add(SolutionDeviceList[i].LabDeviceInfo.DeviceID);
                    }
                    else
                    {
                        // just in case.
                        labDeviceID.Add("");
                    }
                }
                    
               
            }

            XElement _dID = new XElement("SolutionDeviceID");
            // For example, IDs "A" and "B" are joined as "A,B".
            _dID.Value = string.Join(",", deviceID.ToArray());
            root.Add(_dID);
            if (IsLabSolution)
            {
                XElement _labdID = new XElement("LabDeviceID");
                _labdID.Value = string.Join(",", labDeviceID.ToArray());
                root.Add(_labdID);
            }
            XElement _iDeviceID = new XElement("InnerConfigID");
            _iDeviceID.Value = string.Join(",", innerDeviceID.ToArray());
            root.Add(_iDeviceID);

            XElement _cConfig = new XElement("SolutionConfigs");
            // The element is attached while still empty; the InterfaceConfig children added to it
            // later still appear in the output.
            root.Add(_cConfig);

            XElement _TemplateOption = new XElement("TemplateOption");
            // The enum is written as its integer, which the Enum.TryParse in LoadConfig reads
            // back.
            _TemplateOption.Value = ((int)this.TemplateOption).ToString();
            root.Add(_TemplateOption);

            XElement _stationIndex = new XElement("StationIndex");
            _stationIndex.Value = string.Join(",", stationID.ToArray());
            root.Add(_stationIndex);

            // Every slot is written, including empty ones, which get an empty InterfaceDevice
            // attribute.
            foreach (var ifConfig in this.SolutionConfigs)
            {
                XElement _cItem = new XElement("InterfaceConfig");
                List<string> deviceIDList = new List<string>();
                foreach (ConfigurableDevice device in ifConfig.InterfaceSolutionDevices)
                {
                    // Bindings are stored as InnerConfigIDs, the same key LoadConfig uses to
                    // re-bind them.
                    deviceIDList.Add(device.InnerConfigID);
                }
                _cItem.SetAttributeValue("InterfaceName", ifConfig.InterfaceInfo.InterfaceID);
                _cItem.SetAttributeValue("InterfaceDevice", string.Join(",", deviceIDList.ToArray()));
                _cConfig.Add(_cItem);
            }

            // SaveOptions.None writes indented XML.
            this.ConfigXml = xDoc.ToString(SaveOptions.None);
        }

        /// <summary>
        /// Get Solution Valid Tested Devices
        /// </summary>
        /// <param name="uutType"></param>
        /// <returns></returns>
        public ObservableCollection<ConfigurableDevice> GetUsingSolutionDevices(UUTType uutType)
        {
            // All three interface lists on the unit type must be non-null; their entries are
            // merged without de-duplication.
            string[] iOption = uutType.SolutionOptionsInterfaces.Split(new char[] { ',' });
            string[] iRequired = uutType.SolutionRequiredInterfaces.Split(new char[] { ',' });
            string[] iAtLeast = uutType.SolutionAtLeastOneInterfaces.Split(new char[] { ',' });
            var iAll = new List<string>();
            if (iOption != null && iOption.Length != 0)
                iAll.AddRange(iOption);
            if (iRequired != null && iRequired.Length != 0)
                iAll.AddRange(iRequired);
            if (iAtLeast != null && iAtLeast.Length != 0)
                iAll.AddRange(iAtLeast);
            var validDevices = new ObservableCollection<ConfigurableDevice>();
            // 获取 当前方案中 所有接口 有设备选择的 设置，收集设备到 validDevice集合中
            if (iAll.Count > 0 && this.SolutionConfigs != null)
            {
                foreach (var iConfig in this.SolutionConfigs)
                {
                    // A slot counts if its InterfaceID appears in any of the three lists.
                    if (iAll.Contains(iConfig.InterfaceInfo.InterfaceID))
                    {
                        // For example: if Power UUT doesn't require IMulimeter we don't need test it.
                        if (iConfig.InterfaceSolutionDevices == null || iConfig.InterfaceSolutionDevices.Count == 0)
                        {
                            continue;
                        }

                        foreach (var tmpDevice in iConfig.InterfaceSolutionDevices)
                        {
                            // Devices are de-duplicated by InnerConfigID, so a device bound to two
                            // matching slots appears once, at its first slot's position.
                            int count = validDevices.Count(dev => dev.InnerConfigID.Equals(tmpDevice.InnerConfigID));
                            if (count == 0)
                                validDevices.Add(tmpDevice);
                        }
                    }
                }
            }

            ObservableCollection<ConfigurableDevice> finalDevice = new ObservableCollection<ConfigurableDevice>();
            ObservableCollection<ConfigurableDevice> relayDevices = new ObservableCollection<ConfigurableDevice>();
            foreach (var device in validDevices)
            {
                // Any device whose communication instance cannot be created aborts the whole call,
                // after a log line.
                if (!device.CreateCommInstance())
                {
                    Cal2Logger.Instance.Info("no found device assembly:" + device.AssemblyEntry);
                    throw new Exceptions.MachineArgumentInvalidatedException("no found device assembly:" + device.AssemblyEntry);
                }

                if (device.CommInstance.IsVirtualed) continue;

                // If Device CommunicationMode is HostToRelay, the device is added after the host devices
                if (device.CurrentCommunicationConfig != null && device.CurrentCommunicationConfig.CommunicationMode == CommunicationMode.HostToRelay)
                {
                        // 从 选中设备列表 里面找  ,  找不到
                        var has_host = validDevices.FirstOrDefault(t => t.InnerConfigID == device.CommunicationConfigViewModel.SelectedHostToRelayDevice.InnerConfigID);
                        if (has_host == null && !finalDevice.Any(t => t.InnerConfigID == device.CommunicationConfigViewModel.SelectedHostToRelayDevice.InnerConfigID))
                            finalDevice.Add(device.CommunicationConfigViewModel.SelectedHostToRelayDevice);

                        // For example, with valid devices [R relayed through H, X] and H not
                        // valid, the result is [H, X, R].
                        relayDevices.Add(device);
                        continue;
                }
                else
                {
                    finalDevice.Add(device);
                    continue;
                }
            }

            foreach (var item in relayDevices)
            {
                finalDevice.Add(item);
            }
            return finalDevice;
        }

        public bool IsContainReverseCalibrationDevice()
        {
            if (SolutionDeviceList == null || SolutionDeviceList.Count == 0)
                return false;
            // True when any solution device's AssemblyEntry contains the given substring;
            // AssemblyEntry must be non-null for every device checked.
            var device = SolutionDeviceList.FirstOrDefault(t => t.AssemblyEntry.Contains("Cal2.Device.P09793"));
            
            if(device!=null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reports whether any driver-installable device or detected device flagged IsFTDI exists,
        /// including ones already installed.
        /// </summary>
        public bool HasInstallDriverDevices()
        {
            Dictionary<string, ConfigurableDevice> driversInstallConfigurableDevices = new Dictionary<string, ConfigurableDevice>();
            foreach (ConfigurableDevice configDevice in this.NonVirtualDeviceList)
            {
                if (configDevice.HasInstallDriverInterface())
                {
                    // Entries are keyed by the communication instance's DeviceID, so devices
                    // sharing a DeviceID are listed once.
                    if (!driversInstallConfigurableDevices.ContainsKey(configDevice.CommInstance.DeviceID))
                        driversInstallConfigurableDevices.Add(configDevice.CommInstance.DeviceID, configDevice);
                }
            }

            // Passing true also lists flagged devices whose driver is already installed, not just
            // those needing an update.
            DetectFTDIDevice(driversInstallConfigurableDevices, true);

            return driversInstallConfigurableDevices.Count > 0;
        }

        /// <summary>
        /// Gathers the same device set as HasInstallDriverDevices and, if it is not empty, shows
        /// the install dialog for it.
        /// </summary>
        public void OpenSolutionDriverWindow()
        {
            Dictionary<string, ConfigurableDevice> driversInstallConfigurableDevices = new Dictionary<string, ConfigurableDevice>();
            foreach (ConfigurableDevice configDevice in this.NonVirtualDeviceList)
            {
                if (configDevice.HasInstallDriverInterface())
                {
                    if (!driversInstallConfigurableDevices.ContainsKey(configDevice.CommInstance.DeviceID))
                        driversInstallConfigurableDevices.Add(configDevice.CommInstance.DeviceID, configDevice);
                }
            }

            DetectFTDIDevice(driversInstallConfigurableDevices, true);

            if (driversInstallConfigurableDevices.Count > 0)
            {
                TestSolutionInstallDriverProgrammViewModel vm = new TestSolutionInstallDriverProgrammViewModel(driversInstallConfigurableDevices.Values.ToList());
                IUIVisualizer UIVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                var dialogResult = UIVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_TestSolutionInstallDriverProgrammView", vm);
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // All is used only to visit each value; the lambda always returns true, so
                    // every device gets its driver status re-detected after a confirmed dialog.
                    driversInstallConfigurableDevices.Values.All((device) => 
                    { 
                        device.DetectDriverStatus();
                        return true;
                    });  
                }

            }
        }

        /// <summary>
        /// DetectDeviceDriverStatus, If need, we can Auto invoke installation program.
        /// </summary>
        public void DetectAndAutoInstallDeviceDrivers(bool install)
        {
            // Lists only devices whose detected driver status counts as an error; install decides
            // whether a dialog is shown at all.
            Dictionary<string, ConfigurableDevice> needInstallResolveFTDDriversDevices = new Dictionary<string, ConfigurableDevice>();
            bool enableAuto = true;
            foreach (ConfigurableDevice configDevice in this.NonVirtualDeviceList)
            {
                if (!configDevice.HasInstallDriverInterface())
                {
                    continue;
                }
                // A single driver-installable device that disables auto install turns off the
                // automatic view for the whole batch, even if that device has no error.
                if (!configDevice.EnableAutoInstallDriver) enableAuto = false;
                // Driver status is detected once per DeviceID; later devices with the same
                // DeviceID are skipped.
                if (!needInstallResolveFTDDriversDevices.ContainsKey(configDevice.CommInstance.DeviceID))
                {
                    USBDeviceStatus driverStatus = configDevice.DetectDriverStatus();
                    if (Selbera.Drivers.DriverInstaller.USBDriverInstaller.IsErrorDevice(driverStatus))
                        needInstallResolveFTDDriversDevices.Add(configDevice.CommInstance.DeviceID, configDevice);

                }
            }

            // Passing false adds only flagged devices that need an update, since installed ones
            // are not errors here.
            DetectFTDIDevice(needInstallResolveFTDDriversDevices, false);

            // invoke InstallDriver
            if (needInstallResolveFTDDriversDevices.Count > 0 & install)
            {                
                IUIVisualizer UIVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
                string uiName = "";
                ViewModel vmodel = null;
                // The automatic installer view is used only when every driver-installable device
                // allows auto install; otherwise the per-solution view is shown.
                if (enableAuto)
                {
                    uiName = "Cal2UI_SoftwareBusiness_InstallDriverProgrammView";
                    vmodel = new InstallDriverProgrammViewModel(needInstallResolveFTDDriversDevices.Values.ToList());
                }
                else
                {
                    uiName = "Cal2UI_SoftwareBusiness_TestSolutionInstallDriverProgrammView";
                    vmodel = new TestSolutionInstallDriverProgrammViewModel(needInstallResolveFTDDriversDevices.Values.ToList());
                }

                UIVisualizer.ShowDialog(uiName, vmodel);
            }
        }

        /// <summary>
        /// adapter FTDI device, accord TestSolutionUIModule.xml,we can now resolve who the device driver status
        /// </summary>
        private static void DetectFTDIDevice(Dictionary<string, ConfigurableDevice> needInstallResolveFTDDriversDevices, bool isAddInstalledDevice = false)
        {
            USBDriverInstaller.GetDetectedDeviceDrivers(TelveriaSoftwareName.Unknown)
                .ForEach((t) =>
                {
                    if (t.IsFTDI
                    && (t.Status == USBDeviceStatus.NeedUpdate
                    || (isAddInstalledDevice && t.Status == USBDeviceStatus.Installed))
                    && !needInstallResolveFTDDriversDevices.ContainsKey(t.DeviceName))
                    {
                        needInstallResolveFTDDriversDevices.Add(t.DeviceName, new ConfigurableDevice() { DeviceName = t.DeviceName, DriverInstallStatus = t.GetDeviceStatusString(), DeviceResxName = t.ResxName });
                    }
                });
        }

        /// <summary>
        /// Prepare adapter biz device automation
        /// </summary>
        public TestSolutionAutomationType GetAutomationType
        {
            get
            {
                if (SolutionDeviceList == null || SolutionDeviceList.Count == 0)
                {
                    return TestSolutionAutomationType.None; 
                }
                else
                {
                    var devices = SolutionDeviceList.Where(t => 
                        // "Please Scan Barcode"                        
                        t.ID != "4CB632CA35A2455BA1EDF0C835E54523"  
                        // "Constant"
                        && t.ID != "88B2C1796FD1424EA08BB1A32160E958"); 
                    // Each remaining device must have a CommInstance. All is true on an empty
                    // sequence, so a solution holding only the two excluded entries counts as
                    // AutoSimulateDevice.
                    if (devices.All(t => t.CommInstance.IsVirtualed))
                        return TestSolutionAutomationType.AutoSimulateDevice;
                    else if (devices.Any(t => t.CommInstance.IsVirtualed))
                        return TestSolutionAutomationType.ManualAdapter;
                    else if (devices.All(t => !t.CommInstance.IsVirtualed))
                        return TestSolutionAutomationType.AutomationSolution;
                    else
                    {
                        //we can not found the device type, so do like manual device
                        return TestSolutionAutomationType.None;
                    }
                }

            }
        }
    }
}
