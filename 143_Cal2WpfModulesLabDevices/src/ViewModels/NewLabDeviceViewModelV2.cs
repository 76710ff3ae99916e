/*
 * Drives a dialog that creates, copies or edits a lab device record and its technical indicators.
 * The constructor decides the mode from the incoming device's DeviceID and DeviceNo, then loads
 * the lookup lists. It then sets SelectedDeviceType and SelectedConfigurableDevice, whose setters
 * cascade: the type filters the configurable device list and picks one, the device rebuilds the
 * XML indicator document and the interface list, and the interface choice creates an indicator
 * view model cached in the attribute's Tag. Every indicator view model shares
 * technicalIndicatorDocument, and Save has each one write into it before storing its InnerXml on
 * the device.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices.ViewModels.TechnicalIndicators;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    /// <summary>
    /// View model for the lab device edit dialog, exported under this name; one instance edits
    /// exactly the LabDevice passed to its constructor.
    /// </summary>
    [ExportViewModel("Cal2_NewLabDeviceViewModelV2")]
    public class NewLabDeviceViewModelV2 : ViewModel
    {
        /// <summary>
        /// Serial number read at construction in new, non-copy mode; Save compares LabDeviceNo
        /// against it to decide whether the serial record must be refreshed and updated.
        /// </summary>
        private SerialNumber certSerialNumber;
        private string _Title = string.Empty;
        /// <summary>
        /// True when the incoming device has no DeviceID; a blank device from the parameterless
        /// constructor lands here.
        /// </summary>
        private bool _IsNew = false;
        /// <summary>
        /// True only for a new device that already carries a DeviceNo, so copies keep their stored
        /// indicators and field values.
        /// </summary>
        private bool _IsCopy = false;
        public string Title { get { return _Title; } set { SetPropertyValue(ref _Title, value, () => this.Title); } }
        public bool IsNew { get { return _IsNew; } set { SetPropertyValue(ref _IsNew, value, () => this.IsNew); } }
        public bool IsCopy { get { return _IsCopy; } set { SetPropertyValue(ref _IsCopy, value, () => this.IsCopy); } }
        /// <summary>
        /// Set to true on every Save attempt and never reset in this class.
        /// </summary>
        private bool _IsNecessary = false;
        public bool IsNecessary { get { return _IsNecessary; } set { SetPropertyValue(ref _IsNecessary, value, () => this.IsNecessary); } }
        private bool _isShowEditRecordButton = false;
        public bool IsShowEditRecordButton { get { return _isShowEditRecordButton; } set { SetPropertyValue(ref _isShowEditRecordButton, value, () => this.IsShowEditRecordButton); } }
        /// <summary>
        /// Supplied through MEF composition; ScanReference passes it to ModuleManager to show the
        /// scan dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// DueDate as passed in, kept so Save can tell whether the due date changed before offering
        /// a calibration history record.
        /// </summary>
        private DateTime? sourceDueDate;

        private ObservableCollection<ReferenceCategory> _manageCategoryList;
        public ObservableCollection<ReferenceCategory> ManageCategoryList
        {
            get
            {
                return _manageCategoryList;
            }
            set
            {
                SetPropertyValue(ref _manageCategoryList, value, () => this.ManageCategoryList, false);
            }
        }

        private ReferenceCategory _selectedManageCategory;
        public ReferenceCategory SelectedManageCategory { get { return _selectedManageCategory; } set { SetPropertyValue(ref _selectedManageCategory, value, () => SelectedManageCategory,false); } }

        private List<CalibrationIntervalDateType> _calIntervalTypes;
        public List<CalibrationIntervalDateType> CalIntervalTypes { get { return _calIntervalTypes; } set { SetPropertyValue(ref _calIntervalTypes, value, () => CalIntervalTypes); } }

        private LabDevice _newLabDevice;
        public LabDevice NewLabDevice { get { return _newLabDevice; } set { SetPropertyValue(ref _newLabDevice, value, () => NewLabDevice); } }

        private List<DeviceType> _deviceTypeList;
        public List<DeviceType> DeviceTypeList { get { return _deviceTypeList; } set { SetPropertyValue(ref _deviceTypeList, value, () => DeviceTypeList); } }

        private DeviceType _selectedDeviceType;
        /// <summary>
        /// Runs only when the value changes. It clears ConfigurableDevice and keeps the enabled
        /// devices whose DeviceType ID matches the new type, skipping one fixed device ID and any
        /// device whose DeviceTypeID no available lab device classification lists. A null type
        /// replaces the list with an empty one. Matches are re-sorted by CreateDate into a new
        /// collection and the first is selected, which starts the SelectedConfigurableDevice chain.
        /// Example: three matches created on days 3, 1 and 2 end up ordered 1, 2, 3 and the day-1
        /// device is selected.
        /// </summary>
        public DeviceType SelectedDeviceType { get { return _selectedDeviceType; } set { if (SetPropertyValue(ref _selectedDeviceType, value, () => SelectedDeviceType)) { ConfigurableDevice.Clear(); if (SelectedDeviceType != null) { for (int i = 0; i < SystemConfigurableDevice.Count; i++) { if (SystemConfigurableDevice[i].ID == "0DF8DB28DC4A40819770AFD087147092") { continue; } var deviceTypes = LabDeviceClassification.GetAvailibleLabDeviceTypes(); if (!deviceTypes.Any(t => t.DeviceTypes.Any(y => y.ID == SystemConfigurableDevice[i].DeviceTypeID))) { continue; } if (SystemConfigurableDevice[i].DeviceType!=null && SystemConfigurableDevice[i].DeviceType.ID == SelectedDeviceType.ID) ConfigurableDevice.Add(SystemConfigurableDevice[i]); } } else { ConfigurableDevice = new ObservableCollection<ConfigurableDevice>(); } if (ConfigurableDevice.Count > 0) { ConfigurableDevice = new ObservableCollection<ConfigurableDevice>(ConfigurableDevice.OrderBy(device => device.CreateDate)); SelectedConfigurableDevice = ConfigurableDevice[0]; } } } }

        /// <summary>
        /// All enabled devices, loaded once in the constructor; the type filter and the
        /// constructor's ID lookups both search this list.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _systemConfigurableDevice;
        public ObservableCollection<ConfigurableDevice> SystemConfigurableDevice { get { return _systemConfigurableDevice; } set { SetPropertyValue(ref _systemConfigurableDevice, value, () => SystemConfigurableDevice); } }


        /// <summary>
        /// Starts non-null so the first SelectedDeviceType change can call Clear on it.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _configurableDevice = new ObservableCollection<ConfigurableDevice>();
        public ObservableCollection<ConfigurableDevice> ConfigurableDevice { get { return _configurableDevice; } set { SetPropertyValue(ref _configurableDevice, value, () => ConfigurableDevice); } }

        /// <summary>
        /// Interfaces the selected device's type declares; each attribute's Tag caches the
        /// indicator view model built for it.
        /// </summary>
        private ObservableCollection<DeviceInterfaceAttribute> _implementInterfaces;
        public ObservableCollection<DeviceInterfaceAttribute> ImplementInterfaces { get { return _implementInterfaces; } set { SetPropertyValue(ref _implementInterfaces, value, () => ImplementInterfaces); } }

        private ConfigurableDevice _selectedConfigurableDevice;
        /// <summary>
        /// On change it disables scanning, clears the interfaces and rebuilds the indicator
        /// document before the interface list is reloaded. Scanning is enabled only when a
        /// communication instance exists and is not virtual. In new, non-copy mode the device's
        /// name, manufacturer, model and ID are copied into NewLabDevice. The full device
        /// definition is read by ID, falling back to an empty ConfigurableDevice on any exception,
        /// and its assembly entry is resolved to a type. The interfaces come from that type. The
        /// multi-channel temperature collector drops its IMultimeter entry. The last interface with
        /// index 200 is selected, otherwise the first.
        /// </summary>
        public ConfigurableDevice SelectedConfigurableDevice { get { return _selectedConfigurableDevice; } set { if (SetPropertyValue(ref _selectedConfigurableDevice, value, () => SelectedConfigurableDevice)) { CanScanReference = false; if (value != null) { if (ImplementInterfaces != null) ImplementInterfaces.Clear(); InitializeOrLoadTechnicalIndicatorDocument(); var obj = Cal2.DomainModel.TestConfiguration.ConfigurableDevice.CreateCommInstance(value); if (obj != null) { CanScanReference = !obj.IsVirtualed; } if (IsNew && !IsCopy && NewLabDevice != null) { NewLabDevice.DeviceName = value.DeviceName; NewLabDevice.Manufacturer = value.Manufacturer; NewLabDevice.Model = value.DeviceModel; NewLabDevice.SystemDeviceID = value.ID; } ConfigurableDevice device = null; try { device = Cal2.DataAccess.Config.DeviceDAO.GetSpecifyDevice(value.ID); } catch (Exception ex) { device = new ConfigurableDevice(); } var dev = TypeLoader.GetTypeWithCache(device.AssemblyEntry); if (dev != null) { ImplementInterfaces = DeviceInterfaceHelper.GetDefinedInterfaces(dev, true); if (ImplementInterfaces != null && ImplementInterfaces.Count > 0) { if (SelectedDeviceType == DeviceType.MultiChannelTemperatureCollector) { var find = ImplementInterfaces.FirstOrDefault(t => t.InterfaceID == typeof(IMultimeter).Name);if (find != null) ImplementInterfaces.Remove(find); } if (ImplementInterfaces != null && ImplementInterfaces.Count > 0) { DeviceInterfaceAttribute selected = null; foreach (var item in ImplementInterfaces) { if (item.InterfaceIndex == 200) { selected = item; } } if (selected != null) SelectedImplementInterface = selected; else SelectedImplementInterface = ImplementInterfaces[0];} } } } } } }

        private DeviceInterfaceAttribute _selectedImplementInterface;
        /// <summary>
        /// On change to a non-null value, an indicator view model is created only when Tag is still
        /// null and is stored in Tag, so re-selecting an interface reuses the same view model and
        /// its edits. It is built on NewLabDevice and the current shared document.
        /// </summary>
        public DeviceInterfaceAttribute SelectedImplementInterface { get { return _selectedImplementInterface; } set { if (SetPropertyValue(ref _selectedImplementInterface, value, () => SelectedImplementInterface)) { if (value != null) { if (value.Tag == null) { value.Tag = TechnicalIndicatorViewModelBase.Create(value, NewLabDevice, technicalIndicatorDocument); if (value.Tag != null) {
                                                    // For multimeter indicators, blank range and
                                                    // accuracy texts are filled from the device's own
                                                    // accuracy info, so values loaded from the stored
                                                    // document are kept.
                                                    var multimeterIndicator = (value.Tag as TechnicalIndicatorViewModelBase).TechnicalIndicator as Cal2.MetrologyBase.TechnicalIndicator.IMultimeterMeasureTechinicalIndicatorInfo;
                                                    if (multimeterIndicator != null)
                                                    {
                                                        var mi = Cal2.DomainModel.TestConfiguration.ConfigurableDevice.CreateCommInstance(SelectedConfigurableDevice);
                                                        var dev = mi as IMultimeterAccuracyInfo;
                                                        if (dev != null)
                                                        {
                                                            if (string.IsNullOrWhiteSpace(multimeterIndicator.MeasureRangeInfo)) multimeterIndicator.MeasureRangeInfo = dev.GetRangeInfo();
                                                            if (string.IsNullOrWhiteSpace(multimeterIndicator.AccuracyInfo)) multimeterIndicator.AccuracyInfo = dev.GetAccuracyInfo();
                                                        }
                                                    }
                                                // For multifunction source indicators the correction
                                                // list is seeded from the device only when it is
                                                // null or empty.
                                                var multiTargert = (value.Tag as TechnicalIndicatorViewModelBase).TechnicalIndicator as Cal2.MetrologyBase.TechnicalIndicator.MultifunctionSourceTechnicalIndicator;
                                                if (multiTargert != null)
                                                {
                                                    var instance = Cal2.DomainModel.TestConfiguration.ConfigurableDevice.CreateCommInstance(SelectedConfigurableDevice);
                                                    var dev = instance as IMultiSourceAccuracyInfo;
                                                    if (dev != null)
                                                    {
                                                        if (multiTargert.CorrectionList == null || multiTargert.CorrectionList.Count == 0) multiTargert.CorrectionList = new ObservableCollection<CorrectionBase>(dev.GetCorrectionList());
                                                    }
                                                }
                                            }
                                        }
                                        // Exposes the cached view model, which is null when Create
                                        // produced none for this interface.
                                        SelectedDeviceInterfaceParameterViewModel = value.Tag as TechnicalIndicatorViewModelBase;
                                    } } }
        }

        private TechnicalIndicatorViewModelBase _SelectedDeviceInterfaceParameterViewModel;
        /// <summary>
        /// Set only by the SelectedImplementInterface setter.
        /// </summary>
        public TechnicalIndicatorViewModelBase SelectedDeviceInterfaceParameterViewModel { get { return _SelectedDeviceInterfaceParameterViewModel; } set { SetPropertyValue(ref _SelectedDeviceInterfaceParameterViewModel, value, () => SelectedDeviceInterfaceParameterViewModel); } }

        private List<string> _OwnerList;
        /// <summary>
        /// Owner names read once from LabDeviceDAO in the constructor.
        /// </summary>
        public List<string> OwnerList
        {
            get
            {
                return _OwnerList;
            }
            set
            {
                this.SetPropertyValue(ref _OwnerList, value, () => this.OwnerList);
            }
        }

        private string _DueDateString;
        /// <summary>
        /// Text form of the due date. The constructor fills it from DueDate and CalDateChanged
        /// recalculates it. Save parses it back, and text that does not parse leaves DueDate
        /// unchanged.
        /// </summary>
        public string DueDateString
        {
            get
            {
                return _DueDateString;
            }
            set
            {
                this.SetPropertyValue(ref _DueDateString, value, () => this.DueDateString);
            }
        }

        /// <summary>
        /// Created in the constructor and bound to Save, ScanReference and CalDateChanged.
        /// </summary>
        public IDelegateCommand SaveCommand { get; set; }
        public IDelegateCommand SCanReferenceCommand { get; set; }
        public IDelegateCommand CalDateChangedCommand { get; set; }

        /// <summary>
        /// Starts from a blank device with IsDelete false, so the dialog opens in new, non-copy
        /// mode.
        /// </summary>
        public NewLabDeviceViewModelV2() : this(new LabDevice() { IsDelete = false }) { }

        private bool _CanScanReference;
        /// <summary>
        /// Reset to false on every device change and set true only for a non-virtual communication
        /// instance.
        /// </summary>
        public bool CanScanReference
        {
            get
            {
                return _CanScanReference;
            }
            set
            {
                SetPropertyValue(ref _CanScanReference, value, () => this.CanScanReference);
            }
        }

        // TechnicalIndicatorDocument
        private XmlDocument technicalIndicatorDocument = new XmlDocument();

        /// <summary>
        /// The order matters here. NewLabDevice and every lookup list must be set before any
        /// selection, because the selection setters read them and write into NewLabDevice.
        /// </summary>
        public NewLabDeviceViewModelV2(LabDevice newLabDevice)
        {
            // Captured before anything else can change the device's DueDate.
            this.sourceDueDate = newLabDevice.DueDate;
            SaveCommand = new DelegateCommand(Save);
            SCanReferenceCommand = new DelegateCommand(ScanReference);
            CalDateChangedCommand = new DelegateCommand(CalDateChanged);
            // Example: DeviceID "" with DeviceNo "X1" gives IsNew true and IsCopy true; DeviceID
            // "" with DeviceNo "" gives IsNew true and IsCopy false.
            IsNew = string.IsNullOrEmpty(newLabDevice.DeviceID);
            IsCopy = IsNew && !string.IsNullOrEmpty(newLabDevice.DeviceNo);
            NewLabDevice = newLabDevice;
            SystemConfigurableDevice = DeviceDAO.GetEnableDevices();
            ManageCategoryList = ReferenceCategoryDAO.GetData();
            DeviceTypeList = DeviceType.GetAvailableTypes();
            CalIntervalTypes = CalibrationIntervalDateType.GetData();
            OwnerList = LabDeviceDAO.GetOwners();
            if (newLabDevice != null && newLabDevice.DueDate.HasValue) DueDateString = newLabDevice.DueDate.Value.ToShortDateString();
            // Fresh device: set defaults, then select a type, a category and a configurable
            // device.
            if (IsNew && !IsCopy)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWLABDEVICE");
                // Read before selecting the first type, because that cascade selects a device and
                // overwrites NewLabDevice.SystemDeviceID with that device's ID.
                var presetSystemDeviceID = NewLabDevice.SystemDeviceID;
                if (DeviceTypeList.Count > 0) SelectedDeviceType = DeviceTypeList[0];
                if (ManageCategoryList.Count > 0) SelectedManageCategory = ManageCategoryList[0];
                // Any failure reading the serial number leaves certSerialNumber null, so
                // LabDeviceNo keeps its incoming value and Save skips the serial update.
                try
                {
                    certSerialNumber = Cal2.DataAccess.DataClass.SerialNumberDAO.GetReferenceSampleNo();
                }
                catch
                {
                    certSerialNumber = null;
                }
                if (certSerialNumber != null)
                {
                    NewLabDevice.LabDeviceNo = certSerialNumber.CurrentSerialNumberString;
                }
                // A missing or None interval type defaults to 12 months, but only when interval
                // types were loaded.
                if (CalIntervalTypes.Count > 0 && (NewLabDevice.CalIntervalDateTypeObject == null || NewLabDevice.CalIntervalDateTypeObject == CalibrationIntervalDateType.None))
                {
                    NewLabDevice.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                    NewLabDevice.CalIntervalValue = 12;
                }
                NewLabDevice.IsCycleCal = true;
                // A preset system device ID selects that device's type and then the device itself,
                // overriding the first-device choice made above. Without a matching ID the first
                // device stays selected.
                if (!string.IsNullOrEmpty(presetSystemDeviceID))
                {
                    for (int i = 0; i < SystemConfigurableDevice.Count; i++)
                    {
                        if (SystemConfigurableDevice[i].ID == presetSystemDeviceID)
                        {
                            SelectedDeviceType = SystemConfigurableDevice[i].DeviceType;
                            SelectedConfigurableDevice = SystemConfigurableDevice[i];
                            break;
                        }
                    }
                }
            }
            else
            {
                // Copies get the "new" title; existing devices get the edit title.
                if (IsCopy) Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWLABDEVICE");
                else Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                // The category is matched by NewCategoryID. With no match SelectedManageCategory
                // stays null.
                for (int i = 0; i < ManageCategoryList.Count; i++)
                {
                    if (ManageCategoryList[i].NewCategoryID == newLabDevice.NewCategoryID)
                    {
                        SelectedManageCategory = ManageCategoryList[i];
                        break;
                    }
                }
                // Restores the saved type and device. Setting the type first selects that type's
                // first device, and the next line replaces it with the stored one. IsNew is false
                // or IsCopy is true here, so the device fields are not overwritten.
                for (int i = 0; i < SystemConfigurableDevice.Count; i++)
                {
                    if (SystemConfigurableDevice[i].ID == NewLabDevice.SystemDeviceID)
                    {
                        SelectedDeviceType = SystemConfigurableDevice[i].DeviceType;
                        SelectedConfigurableDevice = SystemConfigurableDevice[i];
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// 初始化或者加载设备的技术指标
        /// </summary>
        private void InitializeOrLoadTechnicalIndicatorDocument()
        {
            // A new document on each call, so indicators loaded for a previously selected device
            // are dropped.
            technicalIndicatorDocument = new XmlDocument();
            // With no resolver, external resources referenced by the stored XML are not fetched.
            technicalIndicatorDocument.XmlResolver = null;
            // Existing devices and copies reload their stored specification. LoadXml throws on
            // malformed XML, and that exception escapes the property setter.
            if (!IsNew && !string.IsNullOrEmpty(NewLabDevice.TechnicalSpecification))
            {
                technicalIndicatorDocument.LoadXml(NewLabDevice.TechnicalSpecification);
            }
            else
            {
                if (IsCopy && !string.IsNullOrEmpty(NewLabDevice.TechnicalSpecification))
                {
                    technicalIndicatorDocument.LoadXml(NewLabDevice.TechnicalSpecification);
                }
                else
                {
                    // Otherwise the skeleton is a Root element with one child per interface ID in
                    // ImplementInterfaces at this moment.
                    var rootElement = technicalIndicatorDocument.CreateElement("Root");
                    technicalIndicatorDocument.AppendChild(rootElement);

                    if (ImplementInterfaces != null)
                    {
                        for (int i = 0; i < ImplementInterfaces.Count; i++)
                        {
                            var element = technicalIndicatorDocument.CreateElement(ImplementInterfaces[i].InterfaceID);
                            rootElement.AppendChild(element);
                        }
                    }
                }
            }
        }

        private void ScanReference()
        {
            // The scan dialog works on the selected configurable device; changes apply only when
            // it returns true.
            var viewmodel = new ScanLabDeviceViewModel(SelectedConfigurableDevice);
            var result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_LabDevice_ScanReferenceView", viewmodel);
            if (result.HasValue && result.Value)
            {
                // The scanned serial number replaces DeviceNo, which DataValid requires.
                NewLabDevice.DeviceNo = viewmodel.SelectedScanedDevice.DeviceSN;
                // Pressure gauge ranges take precedence; temperature ranges are applied only when
                // no pressure ranges came back.
                if (viewmodel.SelectedScanedDevice.PressureGauge_Ranges != null && viewmodel.SelectedScanedDevice.PressureGauge_Ranges.Count > 0)
                {
                    var ranges = viewmodel.SelectedScanedDevice.PressureGauge_Ranges;
                    // Interfaces are found by ID string. A missing view model is created and
                    // stored in Tag so that Save writes these ranges instead of building a fresh
                    // one.
                    var pressureGaugeItf = ImplementInterfaces.FirstOrDefault(t => t.InterfaceID.Equals("IPressureGauge"));
                    if (pressureGaugeItf != null)
                    {
                        var pressureGaugeItfTables = (pressureGaugeItf.Tag as TechnicalIndicators.PressureGaugeTechnicalIndicatorViewModel);
                        if (pressureGaugeItfTables == null)
                        {
                            pressureGaugeItfTables = new TechnicalIndicators.PressureGaugeTechnicalIndicatorViewModel(pressureGaugeItf, NewLabDevice, technicalIndicatorDocument);
                            pressureGaugeItf.Tag = pressureGaugeItfTables;
                        }
                        pressureGaugeItfTables.SetPressureRange(ranges);
                    }
                }
                else if (!viewmodel.SelectedScanedDevice.TemperatureController_Range.IsEmpty())
                {
                    // The same temperature range goes to the controller, field and gauge
                    // interfaces, each only if the device declares it.
                    var temperatureRange = viewmodel.SelectedScanedDevice.TemperatureController_Range;
                    var temperatureControllerItf = ImplementInterfaces.FirstOrDefault(t => t.InterfaceID.Equals("ITemperatureController"));
                    if (temperatureControllerItf != null)
                    {
                        var temperatureControllerItfTables = (temperatureControllerItf.Tag as TemperatureControllerTechnicalIndicatorViewModel);
                        if (temperatureControllerItfTables == null)
                        {
                            temperatureControllerItfTables = new TemperatureControllerTechnicalIndicatorViewModel(temperatureControllerItf, NewLabDevice, technicalIndicatorDocument);
                            temperatureControllerItf.Tag = temperatureControllerItfTables;
                        }
                        temperatureControllerItfTables.SetTemperatureRange(temperatureRange);
                    }
                    var temperatureFiledItf = ImplementInterfaces.FirstOrDefault(t => t.InterfaceID.Equals("ITemperatureField"));
                    if (temperatureFiledItf != null)
                    {
                        var temperatureControllerItfTables = (temperatureFiledItf.Tag as TemperatureFieldTechnicalIndicatorViewModel);
                        if (temperatureControllerItfTables == null)
                        {
                            temperatureControllerItfTables = new TemperatureFieldTechnicalIndicatorViewModel(temperatureFiledItf, NewLabDevice, technicalIndicatorDocument);
                            temperatureFiledItf.Tag = temperatureControllerItfTables;
                        }
                        temperatureControllerItfTables.SetTemperatureRange(temperatureRange);
                    }
                    var temperatureGaugeItf = ImplementInterfaces.FirstOrDefault(t => t.InterfaceID.Equals("ITemperatureGauge"));
                    if (temperatureGaugeItf != null)
                    {
                        var temperatureControllerItfTables = (temperatureGaugeItf.Tag as TemperatureGaugeTechnicalIndicatorViewModel);
                        if (temperatureControllerItfTables == null)
                        {
                            temperatureControllerItfTables = new TemperatureGaugeTechnicalIndicatorViewModel(temperatureGaugeItf, NewLabDevice, technicalIndicatorDocument);
                            temperatureGaugeItf.Tag = temperatureControllerItfTables;
                        }
                        temperatureControllerItfTables.SetTemperatureRange(temperatureRange);
                    }
                }
            }
        }

        /// <summary>
        /// 保存,验证输入数据是否合法
        /// </summary>
        private void Save()
        {
            // Set before validation, so it is true even when the save is rejected.
            IsNecessary = true;
            // Invalid input shows an error and stops the save before anything is written.
            if (!DataValid()){ACalMessageBox.ShowResxError("LANG_MODULE_DATACENTER_INTERFACEINFORMATIONERRORPLEASEALTER");return;}
            try
            {
                // New and copied devices get a creation time; edits keep their original one.
                if (IsNew)
                {
                    NewLabDevice.CreateDate = DateTime.Now;
                    // This runs only when the number shown is still the one fetched at
                    // construction; a number typed by the user leaves the serial record alone. The
                    // current serial is read again, and if it moved since construction (say from
                    // "A" to "B") the device takes "B". The resulting record is then passed to
                    // Update.
                    if (certSerialNumber != null && NewLabDevice.LabDeviceNo == certSerialNumber.CurrentSerialNumberString)
                    {
                        Cal2.DomainModel.SerialNumber certSerialNumber1 = Cal2.DataAccess.DataClass.SerialNumberDAO.GetReferenceSampleNo();
                        if (certSerialNumber1 != null && NewLabDevice.LabDeviceNo != certSerialNumber1.CurrentSerialNumberString)
                        {
                            NewLabDevice.LabDeviceNo = certSerialNumber1.CurrentSerialNumberString;
                            certSerialNumber = certSerialNumber1;
                        }
                        Cal2.DataAccess.DataClass.SerialNumberDAO.Update(certSerialNumber);
                    }
                }
                NewLabDevice.UpdateDate = DateTime.Now;
                NewLabDevice.IsDelete = false;
                // The operator is the login user of the running application, which must implement
                // IApp.
                var app = System.Windows.Application.Current as IApp;
                NewLabDevice.Operator = app.LoginUser;
                // Both a configurable device and a category must be selected; a null here throws
                // and is caught below.
                NewLabDevice.SystemDeviceID = SelectedConfigurableDevice.ID;
                NewLabDevice.NewCategoryID = SelectedManageCategory.NewCategoryID;


                DateTime dueDate;
                if (DateTime.TryParse(DueDateString, out dueDate)) NewLabDevice.DueDate = dueDate;

                // Each interface writes its indicator into the shared document. Interfaces never
                // opened get a view model created here that is not stored in Tag.
                foreach (var deviceInterface in ImplementInterfaces)
                {
                    var definedsParameter = deviceInterface.Tag as TechnicalIndicatorViewModelBase;
                    if (definedsParameter == null)
                    {
                        definedsParameter = TechnicalIndicatorViewModelBase.Create(deviceInterface, NewLabDevice, technicalIndicatorDocument);
                    }

                    if (definedsParameter != null) definedsParameter.WriteTechnicalIndicator();
                }
                // The whole document, including every interface's section, becomes the stored
                // specification.
                NewLabDevice.TechnicalSpecification = technicalIndicatorDocument.InnerXml;
                // The dialog closes only when the DAO reports success; a false result leaves it
                // open with no message.
                if (Cal2.DataAccess.Config.LabDeviceDAO.Save(NewLabDevice))
                {
                    // A history record is offered only when a certificate number, a calibration
                    // date and a due date exist and the due date's day differs from the original
                    // one, or there was no original. Example: original date 1 March, new date 1
                    // March at another hour means no prompt.
                    if (!string.IsNullOrEmpty(NewLabDevice.CertNo) && NewLabDevice.CalDate.HasValue && NewLabDevice.DueDate.HasValue && (sourceDueDate == null || !sourceDueDate.Value.Date.Equals(NewLabDevice.DueDate.Value.Date)))
                    {
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_ADDTHENEWDEVICECHARACTERTOHISTORYRECORD")) == System.Windows.MessageBoxResult.Yes)
                        {
                            var record = LabDeviceCalibrationRecord.CreateInstance(NewLabDevice);
                            Cal2.DataAccess.Config.LabDeviceCalibrationRecordDAO.Save(record);
                        }
                    }
                    // Closes after any successful save, whether or not the history record was
                    // added.
                    RaiseCloseRequest(true);
                }
            }
            catch(Exception ex)
            {
                // Exceptions from any step, including serial number access and DAO calls, go to
                // the shared handler, and the dialog stays open.
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// DeviceNo and DeviceName are required. Every interface with a cached view model is
        /// validated, without stopping at the first failure, so each ValidData call runs.
        /// Interfaces never opened are not validated.
        /// </summary>
        private bool DataValid()
        {
            var result = true;
            if (string.IsNullOrWhiteSpace(NewLabDevice.DeviceNo)) result = false;
            if (string.IsNullOrWhiteSpace(NewLabDevice.DeviceName)) result = false;
            if (ImplementInterfaces != null)
            foreach (var item in ImplementInterfaces)
            {
                var deviceparameter = item.Tag as TechnicalIndicatorViewModelBase;
                if (deviceparameter != null)
                {
                    if (!deviceparameter.ValidData()) { result = false; }
                }
            }
            return result;
        }
        /// <summary>
        /// Recalculates the due date text only when cyclic calibration is on and the calibration
        /// date, interval value and interval type are all set. Otherwise DueDateString keeps its
        /// current text.
        /// </summary>
        private void CalDateChanged()
        {
            if (NewLabDevice.IsCycleCal.HasValue && NewLabDevice.IsCycleCal.Value && NewLabDevice.CalIntervalValue.HasValue && NewLabDevice.CalDate.HasValue && NewLabDevice.CalIntervalDateTypeObject != null)
            {
                var dueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(NewLabDevice.CalDate.Value, NewLabDevice.CalIntervalValue.Value, NewLabDevice.CalIntervalDateTypeObject);
                DueDateString = dueDate.ToShortDateString();
            }
        }
    }
}
