/*
 * Runs the dialog that creates or edits a laboratory reference device. The constructor loads
 * enabled device definitions, management categories, device types and calibration interval types.
 * It then either prepares defaults and a reserved serial number for a new record, or restores the
 * selections and stored technical specification of an existing one. Choosing a device type filters
 * the configurable devices, choosing a device reads the interfaces its type declares, and choosing
 * an interface rebuilds BindingNorm, the editable indicator rows, from NormDoc. NormDoc is the
 * shared in-memory XML that keeps each interface's row texts and Base64-encoded numeric accuracy
 * data while the user switches interfaces. Save merges every interface's rows into a fresh Root
 * document, persists the device and can add a calibration history record before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base;
using Cal2.DomainModel.Common;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using System.Xml;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.Wpf.Modules.LabDevices.DeviceNormStruct;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    /// <summary>
    /// The base ViewModel supplies SetPropertyValue, whose boolean result gates the row rebuild in
    /// SelectedImplementInterface, and RaiseCloseRequest, which Save uses to close the dialog with
    /// a positive result.
    /// </summary>
    public class NewLabDeviceViewModel : ViewModel
    {

        /// <summary>
        /// Filled by the MEF import rather than by the constructor, so it is null until composition
        /// runs; ScanReference and OpenNumericDataConfigWindow need it to show their dialogs.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region Property
        private string _Title = String.Empty;
        public String Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, "Title"); }
        }

        private bool _IsNew;
        /// <summary>
        /// Decided once in the constructor from an empty DeviceID. It selects the defaults path
        /// there, makes the device setter copy name, manufacturer and model, and makes Save stamp
        /// CreateDate and consume the reserved serial number.
        /// </summary>
        public bool IsNew
        {
            get { return _IsNew; }
            set { SetPropertyValue(ref _IsNew, value, "IsNew"); }
        }
        private bool _IsNecessary;
        /// <summary>
        /// Only set to true, at the start of Save before validation runs, so it stays true even
        /// when DataValid rejects the input.
        /// </summary>
        public bool IsNecessary
        {
            get { return _IsNecessary; }
            set { SetPropertyValue(ref _IsNecessary, value, "IsNecessary"); }
        }

        private LabDevice _newLabDevice;

        /// <summary>
        /// The record passed in by the caller, edited in place; Save fills its remaining fields and
        /// persists this same object.
        /// </summary>
        public LabDevice NewLabDevice
        {
            get { return _newLabDevice; }
            set { SetPropertyValue(ref _newLabDevice, value, "NewLabDevice"); }
        }

        private List<DeviceType> _deviceTypeList;

        public List<DeviceType> DeviceTypeList
        {
            get { return _deviceTypeList; }
            set { SetPropertyValue(ref _deviceTypeList, value, "DeviceTypeList"); }
        }

        private DeviceType _selectedDeviceType;

        public DeviceType SelectedDeviceType
        {
            get { return _selectedDeviceType; }
            set
            {
                SetPropertyValue(ref _selectedDeviceType, value, "SelectedDeviceType");
                // ConfigurableDevice is refilled with every enabled device whose DeviceType.ID
                // matches, even when the same type is set again; Clear needs a non-null
                // collection, which the field initializer and the else branch provide.
                ConfigurableDevice.Clear();
                if (SelectedDeviceType != null)
                {
                    for (int i = 0; i < SystemConfigurableDevice.Count; i++)
                    {
                        if (SystemConfigurableDevice[i].DeviceType.ID == SelectedDeviceType.ID)
                        {
                            ConfigurableDevice.Add(SystemConfigurableDevice[i]);
                        }
                    }
                }
                else
                    ConfigurableDevice = new ObservableCollection<ConfigurableDevice>();
                // With at least one match the list is replaced by a copy ordered by CreateDate
                // ascending and the oldest device is selected, which loads its interfaces and
                // rows. Example: matches created second and first give the order first, second,
                // and first is selected. With no match SelectedConfigurableDevice keeps its
                // previous value.
                if (ConfigurableDevice.Count > 0)
                {
                    ConfigurableDevice = new ObservableCollection<ConfigurableDevice>(ConfigurableDevice.OrderBy(device => device.CreateDate));
                    SelectedConfigurableDevice = ConfigurableDevice[0];
                }
            }
        }

        private ObservableCollection<ConfigurableDevice> _systemConfigurableDevice;

        /// <summary>
        /// Every enabled device, loaded once in the constructor; ConfigurableDevice is the subset
        /// for the selected type, and the constructor searches this list by ID to restore a device.
        /// </summary>
        public ObservableCollection<ConfigurableDevice> SystemConfigurableDevice
        {
            get { return _systemConfigurableDevice; }
            set { SetPropertyValue(ref _systemConfigurableDevice, value, "SystemConfigurableDevice"); }
        }

        /// <summary>
        /// Starts as an empty collection because the SelectedDeviceType setter calls Clear on it
        /// before anything else.
        /// </summary>
        private ObservableCollection<ConfigurableDevice> _configurableDevice = new ObservableCollection<ConfigurableDevice>();

        public ObservableCollection<ConfigurableDevice> ConfigurableDevice
        {
            get { return _configurableDevice; }
            set { SetPropertyValue(ref _configurableDevice, value, "ConfigurableDevice"); }
        }


        private ConfigurableDevice _selectedConfigurableDevice;
        /// <summary>
        /// 选中设备与接口类型绑定，并安装列表中的第一个值绑定列表
        /// </summary>
        public ConfigurableDevice SelectedConfigurableDevice
        {
            get { return _selectedConfigurableDevice; }
            set
            {
                SetPropertyValue(ref _selectedConfigurableDevice, value, "SelectedConfigurableDevice");
                // Scanning is disabled first and enabled only when a communication instance can be
                // created for the device and that instance is not virtual.
                this.CanScanReference = false;
                ISolutionDevice device = Cal2.DomainModel.TestConfiguration.ConfigurableDevice.CreateCommInstance(value);
                if (device != null)
                {
                    this.CanScanReference = !device.IsVirtualed;
                }
                if (SelectedConfigurableDevice != null)
                {
                    // ImplementInterfaces is null until a device has had its interfaces read,
                    // hence the null checks before both lists are emptied.
                    if (ImplementInterfaces != null)
                        ImplementInterfaces.Clear();
                    if (BindingNorm != null)
                        BindingNorm.Clear();
                    ConfigurableDevice assemblyInfo = null;
                    // The stored definition is looked up by ID; any exception from the lookup is
                    // swallowed and a blank ConfigurableDevice takes its place.
                    try
                    {
                        assemblyInfo = DeviceDAO.GetSpecifyDevice(SelectedConfigurableDevice.ID);
                    }
                    catch
                    {
                        assemblyInfo = new ConfigurableDevice();
                    }
                    // AssemblyEntry is resolved as a type name; when Type.GetType returns null, no
                    // interfaces are read and no interface is selected.
                    Type deviceType = Type.GetType(assemblyInfo.AssemblyEntry);
                    if (deviceType != null)
                    {
                        // GetDefinedInterfaces supplies the interface attributes of the resolved
                        // type; a null or empty result leaves the selection untouched.
                        ImplementInterfaces = DeviceInterfaceHelper.GetDefinedInterfaces(deviceType);
                        if (ImplementInterfaces != null && ImplementInterfaces.Count > 0)
                        {
                            // The interface whose InterfaceIndex equals DeviceInterface.压力标准器 is
                            // preferred; because the loop has no break, the last such match wins,
                            // and without any match the first declared interface is used.
                            // Assigning SelectedImplementInterface runs its setter, which rebuilds
                            // BindingNorm.
                            DeviceInterfaceAttribute tempPressureInterface = null;
                            foreach (DeviceInterfaceAttribute attribute in ImplementInterfaces)
                            {
                                if (attribute.InterfaceIndex == (int)DeviceInterface.压力标准器)
                                {
                                    tempPressureInterface = attribute;
                                }
                            }
                            if (tempPressureInterface != null)
                                SelectedImplementInterface = tempPressureInterface;
                            else
                                SelectedImplementInterface = ImplementInterfaces[0];
                        }
                    }

                    // For a new record the display fields follow the chosen device definition and
                    // overwrite what is there; an existing record keeps its own values.
                    if (IsNew == true && NewLabDevice != null)
                    {
                        NewLabDevice.DeviceName = SelectedConfigurableDevice.DeviceName;
                        NewLabDevice.Manufacturer = SelectedConfigurableDevice.Manufacturer;
                        NewLabDevice.Model = SelectedConfigurableDevice.DeviceModel;
                    }
                }
            }
        }

        private ObservableCollection<ReferenceCategory> _manageCategoryList;

        public ObservableCollection<ReferenceCategory> ManageCategoryList
        {
            get { return _manageCategoryList; }
            set { SetPropertyValue(ref _manageCategoryList, value, "ManageCategoryList"); }
        }

        private ReferenceCategory _selectedManageCategory;

        public ReferenceCategory SelectedManageCategory
        {
            get { return _selectedManageCategory; }
            set { SetPropertyValue(ref _selectedManageCategory, value, "SelectedManageCategory"); }
        }

        private List<CalibrationIntervalDateType> _calIntervalTypes;

        public List<CalibrationIntervalDateType> CalIntervalTypes
        {
            get { return _calIntervalTypes; }
            set { SetPropertyValue(ref _calIntervalTypes, value, "CalIntervalTypes"); }
        }

        private ObservableCollection<DeviceInterfaceAttribute> _implementInterfaces;

        /// <summary>
        /// Each InterfaceID is also used as an XML element name and XPath step in NormDoc and in
        /// the saved specification, so it must be a valid XML name or CreateElement throws.
        /// </summary>
        public ObservableCollection<DeviceInterfaceAttribute> ImplementInterfaces
        {
            get { return _implementInterfaces; }
            set { SetPropertyValue(ref _implementInterfaces, value, "ImplementInterfaces"); }
        }

        private DeviceInterfaceAttribute _selectedImplementInterface;

        public DeviceInterfaceAttribute SelectedImplementInterface
        {
            get { return _selectedImplementInterface; }
            set
            {
                // Before the selection changes, the rows of the outgoing interface are written
                // back into NormDoc so switching away and back keeps edits; an empty NormDoc first
                // gets a Root element because every lookup below goes through FirstChild.
                if (SelectedImplementInterface != null)
                {
                    if (NormDoc == null || NormDoc.FirstChild == null)
                    {
                        NormDoc = new XmlDocument();
                        XmlElement root = NormDoc.CreateElement("Root");
                        NormDoc.AppendChild(root);
                    }
                    // The outgoing interface's element is a child of Root named by its
                    // InterfaceID; when it is absent it is created with one attribute per row,
                    // LangPath as name and NormContent as value.
                    XmlNode tempNode = NormDoc.FirstChild.SelectSingleNode(SelectedImplementInterface.InterfaceID);
                    if (tempNode == null)
                    {
                        XmlElement element = NormDoc.CreateElement(SelectedImplementInterface.InterfaceID);
                        for (int j = 0; j < BindingNorm.Count; j++)
                        {
                            element.SetAttribute(BindingNorm[j].LangPath, BindingNorm[j].NormContent);
                        }
                        NormDoc.FirstChild.AppendChild(element);
                    }
                    else
                    {
                        // An existing element has its attributes updated in place; once a row has
                        // no matching attribute, the element is dropped, rebuilt from all rows and
                        // the loop stops. Example: element holding A and B, rows A and C: A is
                        // updated, C is missing, so the element is rebuilt holding only A and C.
                        for (int j = 0; j < BindingNorm.Count; j++)
                        {
                            if (tempNode.Attributes[BindingNorm[j].LangPath] != null)
                                tempNode.Attributes[BindingNorm[j].LangPath].Value = BindingNorm[j].NormContent;
                            else
                            {
                                NormDoc.FirstChild.RemoveChild(tempNode);
                                XmlElement element = NormDoc.CreateElement(SelectedImplementInterface.InterfaceID);
                                for (int k = 0; k < BindingNorm.Count; k++)
                                {
                                    element.SetAttribute(BindingNorm[k].LangPath, BindingNorm[k].NormContent);
                                }
                                NormDoc.FirstChild.AppendChild(element);
                                break;
                            }
                        }
                    }
                    // Numeric data of the outgoing rows goes into NUMERIC_DATA_ nodes of the same
                    // document.
                    CacheCurrentNormData(NormDoc, BindingNorm);
                }
                // Rows are rebuilt only when SetPropertyValue reports a change and the new value
                // is not null; setting null leaves the old rows in BindingNorm.
                if (SetPropertyValue(ref _selectedImplementInterface, value, "SelectedImplementInterface"))
                    if (SelectedImplementInterface != null)
                    {
                        // BindingNorm is cleared and refilled in place, so bindings to the
                        // collection see the rows replaced rather than a new collection.
                        BindingNorm.Clear();

                        //界面展示
                        string[] technicalIndicator = SelectedImplementInterface.TechnicalIndicator.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        // TechnicalIndicator is a comma-separated list of language keys with empty
                        // entries dropped, so "A,,B" gives two rows, A and B; each key becomes the
                        // row's LangPath and its localized text the row label.
                        for (int k = 0; k < technicalIndicator.Length; k++)
                        {
                            string text = ModuleBase.Localization.LanguageHelper.Instance.GetString(technicalIndicator[k]);
                            // The stored text stays empty unless NormDoc has content, the
                            // interface element exists and holds this key as an attribute;
                            // checking InnerXml first avoids reaching FirstChild on a document
                            // without a root, as on a first selection before any write-back.
                            string text2 = string.Empty;
                            object obj = null;
                            //节点值不为空且路径不为空
                            if (!string.IsNullOrEmpty(NormDoc.InnerXml)
                                && NormDoc.FirstChild.SelectSingleNode(SelectedImplementInterface.InterfaceID) != null
                                && NormDoc.FirstChild.SelectSingleNode(SelectedImplementInterface.InterfaceID).Attributes[technicalIndicator[k]] != null)
                                text2 = NormDoc.FirstChild.SelectSingleNode(SelectedImplementInterface.InterfaceID).Attributes[technicalIndicator[k]].Value;

                            //数值解析
                            obj = ParsingNormData(NormDoc, technicalIndicator[k]);

                            // ParsingNormData returns a ReferenceAccuracy only for the four
                            // pressure keys, so every other row gets null numeric data; the view
                            // model itself is handed to each row.
                            DeviceNormStruct.DeviceNorm norm = new DeviceNorm(text, text2, technicalIndicator[k], obj, this);
                            BindingNorm.Add(norm);
                        }
                    }
            }
        }
        /// <summary>
        /// Working copy of the technical specification: under Root, one element per interface whose
        /// attributes map LangPath to text, plus NUMERIC_DATA_ elements holding Base64 numeric
        /// data. It starts empty with no root, may be replaced in the constructor, and is updated
        /// whenever the interface selection changes.
        /// </summary>
        private XmlDocument NormDoc = new XmlDocument();

        private ObservableCollection<DeviceNorm> _bindingNorm = new ObservableCollection<DeviceNorm>();

        /// <summary>
        /// Rows of the selected interface only; Save and CacheCurrentNormData read them as the
        /// current state of that interface.
        /// </summary>
        public ObservableCollection<DeviceNorm> BindingNorm
        {
            get { return _bindingNorm; }
            set { SetPropertyValue(ref _bindingNorm, value, "BindingNorm"); }
        }


        private bool _isShowEditRecordButton;

        public bool IsShowEditRecordButton
        {
            get { return _isShowEditRecordButton; }
            set { SetPropertyValue(ref _isShowEditRecordButton, value, "IsShowEditRecordButton"); }
        }

        public IDelegateCommand SaveCommand { get; set; }
        public IDelegateCommand SCanReferenceCommand { get; set; }


        private bool _CanScanReference;

        public bool CanScanReference
        {
            get { return _CanScanReference; }
            set { SetPropertyValue(ref _CanScanReference, value, "CanScanReference"); }
        }

        #endregion

        /// <summary>
        /// newLabDevice must not be null; its DueDate is captured before anything else so Save can
        /// tell whether the due date was changed during editing.
        /// </summary>
        public NewLabDeviceViewModel(LabDevice newLabDevice)
        {
            sourceDueDate = newLabDevice.DueDate;
            this.SaveCommand = new DelegateCommand(Save);
            this.SCanReferenceCommand = new DelegateCommand(ScanReference);
            this.IsNew = string.IsNullOrEmpty(newLabDevice.DeviceID);
            this.NewLabDevice = newLabDevice;
            // Lists are loaded before any selection because the selection setters filter and
            // search them.
            SystemConfigurableDevice = DeviceDAO.GetEnableDevices();
            ManageCategoryList = ReferenceCategoryDAO.GetData();
            DeviceTypeList = DeviceType.GetAvailableTypes();
            CalIntervalTypes = CalibrationIntervalDateType.GetData();
            if (IsNew)
            {
                Title = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWLABDEVICE");
                if (DeviceTypeList.Count > 0)
                {
                    // Setting the first type cascades: it filters the devices, selects the oldest
                    // one, resolves its interfaces and builds the rows.
                    SelectedDeviceType = DeviceTypeList[0];
                }
                if (ManageCategoryList.Count > 0)
                {
                    SelectedManageCategory = ManageCategoryList[0];
                }
                // The next reference serial number is fetched only to prefill LabDeviceNo; a
                // failure leaves certSerialNumber null, so LabDeviceNo stays as given and Save
                // updates no serial number.
                try
                {
                    this.certSerialNumber = SerialNumberDAO.GetReferenceSampleNo();
                }
                catch (Exception)
                {
                    this.certSerialNumber = null;
                }

                if (this.certSerialNumber != null)
                {
                    NewLabDevice.LabDeviceNo = this.certSerialNumber.CurrentSerialNumberString;
                }
                // A missing or None interval defaults to 12 months, but only when interval types
                // were loaded.
                if (CalIntervalTypes.Count > 0 && (NewLabDevice.CalIntervalDateTypeObject == null
                    || NewLabDevice.CalIntervalDateTypeObject == CalibrationIntervalDateType.None))
                {
                    NewLabDevice.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                    NewLabDevice.CalIntervalValue = 12;
                }
                // New records are always marked for cyclic calibration, whatever value was passed
                // in.
                NewLabDevice.IsCycleCal = true;

                //赋初值：组织成默认的XML格式
                NormDoc = new System.Xml.XmlDocument();
                // The working document gets Root and one element per currently known interface,
                // with every indicator attribute set to an empty string; the loop guard covers
                // ImplementInterfaces still being null when no device was selected.
                XmlElement root = NormDoc.CreateElement("Root");
                NormDoc.AppendChild(root);
                for (int i = 0; ImplementInterfaces != null && i < ImplementInterfaces.Count; i++)
                {
                    XmlElement element = NormDoc.CreateElement(ImplementInterfaces[i].InterfaceID);
                    string[] technicalIndicator = ImplementInterfaces[i].TechnicalIndicator.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    for (int j = 0; j < technicalIndicator.Length; j++)
                    {
                        element.SetAttribute(technicalIndicator[j], "");
                    }
                    root.AppendChild(element);
                }
                // A preset SystemDeviceID restores that device and its type; the type is set first
                // because its setter would otherwise replace the device selection with the oldest
                // device of the type.
                if (!string.IsNullOrEmpty(NewLabDevice.SystemDeviceID))
                {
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
            else
            {
                Title = ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                // The stored specification is loaded before the device is selected so the
                // interface setter reads saved texts and numeric data; XmlResolver is null so no
                // external resources are resolved, and malformed XML makes LoadXml throw out of
                // the constructor.
                if (!string.IsNullOrEmpty(newLabDevice.TechnicalSpecification))
                {
                    NormDoc = new System.Xml.XmlDocument();
                    NormDoc.XmlResolver = null;
                    NormDoc.LoadXml(NewLabDevice.TechnicalSpecification);
                }
                // With no device matching SystemDeviceID nothing is selected, and BindingNorm and
                // ImplementInterfaces stay as they were at construction.
                for (int i = 0; i < SystemConfigurableDevice.Count; i++)
                {
                    if (SystemConfigurableDevice[i].ID == NewLabDevice.SystemDeviceID)
                    {
                        SelectedDeviceType = SystemConfigurableDevice[i].DeviceType;
                        SelectedConfigurableDevice = SystemConfigurableDevice[i];
                        break;
                    }
                }
                // The category is matched by NewCategoryID; with no match SelectedManageCategory
                // stays null.
                for (int i = 0; i < ManageCategoryList.Count; i++)
                {
                    if (ManageCategoryList[i].NewCategoryID == newLabDevice.NewCategoryID)
                    {
                        SelectedManageCategory = ManageCategoryList[i];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the scan view for the selected device; on confirmation the scanned serial number
        /// becomes DeviceNo and only the pressure range row is updated from the scanned range.
        /// </summary>
        private void ScanReference()
        {
            ScanLabDeviceViewModel viewModel = new ScanLabDeviceViewModel(SelectedConfigurableDevice);
            bool? result = ModuleManager.Instance.ShowView(this._uiVisualizer, "Cal2UI_LabDevice_ScanReferenceView"
                , viewModel, null);
            if (result.HasValue && result.Value)
            {
                // SelectedScanedDevice is read without a null check, so the scan view must supply
                // a selection whenever it reports success.
                NewLabDevice.DeviceNo = viewModel.SelectedScanedDevice.DeviceSN;
                DeviceNormStruct.DeviceNorm norm = BindingNorm.FirstOrDefault(t => t.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"));
                if (norm!=null)
                {
                    // A non-empty scanned range seeds numeric data only when the row has none: a
                    // new ReferenceAccuracy with that range and one segment from its lower to
                    // upper pressure in the lower bound's unit, the other three numeric arguments
                    // zero. Existing numeric data is kept, and only the displayed text changes.
                    if (!viewModel.SelectedScanedDevice.PressureGauge_Range.IsEmpty())
                    {
                        PressureRange range = viewModel.SelectedScanedDevice.PressureGauge_Range;
                        ReferenceAccuracy refAccuracy = norm.NumericData as ReferenceAccuracy;
                        if (refAccuracy == null)
                        {
                            refAccuracy = new ReferenceAccuracy();
                            refAccuracy.InsRange = range;
                            refAccuracy.AccuracyItems = new ObservableCollection<MetrologyBase.SegmentAccuracyItem>();
                            refAccuracy.AccuracyItems.Add(new MetrologyBase.SegmentAccuracyItem(range.Down.P, range.Up.P, 0, 0, 0, range.Down.SUnit));
                            norm.NumericData = refAccuracy;
                        }
                        norm.NormContent = viewModel.SelectedScanedDevice.PressureGauge_Range.ToString();
                    }
                    else
                    {
                        // An empty scanned range clears both the text and the numeric data of the
                        // range row; the sibling pressure rows keep theirs.
                        norm.NumericData = null;
                        norm.NormContent = "";
                    }
                }
            }
        }

        /// <summary>
        /// Stores each row's numeric data under Root as NUMERIC_DATA_ plus the key, so
        /// doc.FirstChild must be that Root element. The range, other and uncertainty rows are
        /// folded onto the accuracy key, so the four pressure rows share one node.
        /// </summary>
        private void CacheCurrentNormData(System.Xml.XmlDocument doc, ObservableCollection<DeviceNormStruct.DeviceNorm> currentNormList)
        {
            HashSet<string> written = new HashSet<string>();
            for (int i = 0; i < currentNormList.Count; i++)
            {
                string tempLangPath = currentNormList[i].LangPath;
                if (currentNormList[i].LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                    || currentNormList[i].LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER")
                    || currentNormList[i].LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"))
                {
                    tempLangPath = "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY";
                }
                // The old node is removed first so that repeated caching never leaves duplicates.
                // A row with null NumericData clears data cached earlier only when no row of this
                // list has already cached data for the same key.
                if (currentNormList[i].NumericData == null && written.Contains(tempLangPath))
                    continue;
                // Example: rows accuracy with data X, then uncertainty with null: the first writes
                // X, the second is skipped, so X stays. In reverse order the null row removes the
                // old node and the accuracy row then writes X. With two rows both holding data,
                // the later row's node is the one kept.
                XmlNode tempNode = doc.FirstChild.SelectSingleNode("NUMERIC_DATA_" + tempLangPath);
                if (tempNode != null)
                    doc.FirstChild.RemoveChild(tempNode);
                if (currentNormList[i].NumericData != null)
                {
                    tempNode = doc.CreateElement("NUMERIC_DATA_" + tempLangPath);
                    doc.FirstChild.AppendChild(tempNode);
                    written.Add(tempLangPath);
                    // The object is XML-serialized as UTF-8 and stored as Base64 text, so the
                    // serialized markup is not parsed into child elements when assigned to
                    // InnerXml; ParsingNormData reverses both steps. An empty serialization leaves
                    // the node empty.
                    string serContent = Cal2.Util.SerializerFactory.XmlSerialize(currentNormList[i].NumericData, Encoding.UTF8);
                    if (!serContent.Equals(""))
                        tempNode.InnerXml = Convert.ToBase64String(Encoding.UTF8.GetBytes(serContent));
                    else
                        tempNode.InnerXml = "";
                }
            }
        }

        /// <summary>
        /// DeviceNo and DeviceName must each contain a non-whitespace character; a null, empty or
        /// blank value in either fails, with no message raised here.
        /// </summary>
        private bool DataValid()
        {
            bool valid = true;
            if (String.IsNullOrWhiteSpace(NewLabDevice.DeviceNo))
                valid = false;
            if (String.IsNullOrWhiteSpace(NewLabDevice.DeviceName))
                valid = false;
            return valid;
        }
        /// <summary>
        /// DueDate of the record as passed to the constructor; Save compares it with the current
        /// due date to decide whether to offer a calibration history record.
        /// </summary>
        DateTime? sourceDueDate = null;
        /// <summary>
        /// Serial number fetched when a new record was opened; null for an existing record or when
        /// none could be obtained.
        /// </summary>
        SerialNumber certSerialNumber = null;

        /// <summary>
        /// Validates, completes and persists NewLabDevice; any exception after validation goes to
        /// ExceptionHelper and the dialog stays open.
        /// </summary>
        private void Save()
        {
            IsNecessary = true;
            if (!DataValid()) { return; }
            try
            {
                if (IsNew)
                {
                    NewLabDevice.CreateDate = System.DateTime.Now;
                    // The reserved serial number is consumed only while LabDeviceNo still shows
                    // it. It is fetched again, and if the current number differs, that newer
                    // number replaces it before Update. Example: reserved N, now M: LabDeviceNo
                    // becomes M and M is updated. A number the user changed is saved without
                    // touching the serial number.
                    if (certSerialNumber != null && NewLabDevice.LabDeviceNo == certSerialNumber.CurrentSerialNumberString)
                    {
                        SerialNumber tempSerialNumber = SerialNumberDAO.GetReferenceSampleNo();
                        if (tempSerialNumber != null && NewLabDevice.LabDeviceNo != tempSerialNumber.CurrentSerialNumberString)
                        {
                            NewLabDevice.LabDeviceNo = tempSerialNumber.CurrentSerialNumberString;
                            certSerialNumber = tempSerialNumber;
                        }
                        SerialNumberDAO.Update(certSerialNumber);
                    }
                }
                NewLabDevice.UpdateDate = System.DateTime.Now;
                NewLabDevice.IsDelete = false;
                // Application.Current must implement IApp; otherwise app is null and the exception
                // ends in the catch below.
                IApp app = Application.Current as IApp;
                NewLabDevice.Operator = app.LoginUser;
                // Both selections are required here; a missing device or category throws and is
                // handled by the catch below.
                NewLabDevice.SystemDeviceID = SelectedConfigurableDevice.ID;
                NewLabDevice.NewCategoryID = SelectedManageCategory.NewCategoryID;

                // The specification is rebuilt from scratch: one element per declared interface
                // under a new Root.
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                System.Xml.XmlElement root = doc.CreateElement("Root");
                doc.AppendChild(root);
                for (int i = 0; i < ImplementInterfaces.Count; i++)
                {
                    System.Xml.XmlElement element = doc.CreateElement(ImplementInterfaces[i].InterfaceID);
                    // The selected interface takes its attributes from the live rows.
                    if (ImplementInterfaces[i] == SelectedImplementInterface)
                    {
                        for (int j = 0; j < BindingNorm.Count; j++)
                        {
                            element.SetAttribute(BindingNorm[j].LangPath, BindingNorm[j].NormContent);
                        }
                    }
                    else
                    {
                        // An interface never visited has no element in NormDoc. It is made the
                        // selected interface, so its setter writes the current rows back and
                        // builds this interface's rows, which are then copied; this also changes
                        // the selection the view shows.
                        if (NormDoc.FirstChild.SelectSingleNode(ImplementInterfaces[i].InterfaceID) == null)
                        {
                            SelectedImplementInterface = ImplementInterfaces[i];
                            for (int j = 0; j < BindingNorm.Count; j++)
                            {
                                element.SetAttribute(BindingNorm[j].LangPath, BindingNorm[j].NormContent);
                            }

                        }
                        else
                        {
                            // A visited interface copies every attribute stored for it in NormDoc,
                            // including texts written back when the user left it.
                            for (int j = 0; j < NormDoc.FirstChild.SelectSingleNode(ImplementInterfaces[i].InterfaceID).Attributes.Count; j++)
                            {
                                element.SetAttribute(NormDoc.FirstChild.SelectSingleNode(ImplementInterfaces[i].InterfaceID).Attributes[j].Name,
                                    NormDoc.FirstChild.SelectSingleNode(ImplementInterfaces[i].InterfaceID).Attributes[j].Value);
                            }
                        }
                    }
                    // Numeric data of whatever rows are current is cached into the new document
                    // after each interface; because the selection can change inside the loop, a
                    // later pass can replace a node written by an earlier one.
                    CacheCurrentNormData(doc, BindingNorm);
                    root.AppendChild(element);
                }
                // The saved text is the Root element's XML, the same form the edit path loads back
                // through LoadXml.
                NewLabDevice.TechnicalSpecification = doc.InnerXml;
                if (LabDeviceDAO.Save(NewLabDevice))
                {
                    // After a successful save, a history record is offered when the record has a
                    // certificate number, calibration and due dates, and its due date falls on a
                    // different calendar day than the captured one, or none was captured; a time
                    // change within the same day does not count.
                    if (!String.IsNullOrEmpty(NewLabDevice.CertNo)
                        && NewLabDevice.CalDate.HasValue
                        && NewLabDevice.DueDate.HasValue
                        && ((sourceDueDate.HasValue && !sourceDueDate.Value.Date.Equals(NewLabDevice.DueDate.Value.Date)) || (!sourceDueDate.HasValue)))
                    {
                        MessageBoxResult result = ACalMessageBox.ShowQuestion(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"),
                            ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_ADDTHENEWDEVICECHARACTERTOHISTORYRECORD"));
                        // Declining returns before RaiseCloseRequest: the device is already saved
                        // but the window stays open.
                        if (result != MessageBoxResult.Yes)
                            return;
                        LabDeviceCalibrationRecord record = LabDeviceCalibrationRecord.CreateInstance(NewLabDevice);
                        if (LabDeviceCalibrationRecordDAO.Save(record))
                        {
                        }
                    }
                    // Closing with true happens only after LabDeviceDAO.Save reports success; a
                    // false result leaves the window open with no message from here.
                    this.RaiseCloseRequest(true);
                }
            }
            catch (Exception error)
            {
                ExceptionHelper.HandleException(error);
            }
        }

        /// <summary>
        /// 返回数值-类型为ReferenceAccuracy
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="normID"></param>
        /// <returns></returns>
        private object ParsingNormData(System.Xml.XmlDocument doc, string normID)
        {
            // Returns a ReferenceAccuracy decoded from a NUMERIC_DATA_ node, or null for an empty
            // document, for a key other than the four pressure keys, for a missing or empty node,
            // or when decoding fails.
            if (string.IsNullOrEmpty(doc.InnerXml)) return null;
            string tempLangPath = "";
            System.Type matchType = null;
            // All four pressure keys read the same node, matching the folding in
            // CacheCurrentNormData, so each call deserializes its own copy of one stored object.
            if (normID.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                || normID.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                || normID.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER")
                || normID.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"))
            {
                tempLangPath = "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY";
                matchType = typeof(ReferenceAccuracy);
            }
            else
            {
                return null;
            }
            // The path is absolute, so the document element must be named Root.
            XmlNode node = doc.SelectSingleNode("Root/NUMERIC_DATA_" + tempLangPath);
            if (node == null || string.IsNullOrEmpty(node.InnerXml)) return null;
            object obj = null;
            // Invalid Base64 or XML is logged through Cal2Logger and yields null instead of
            // throwing.
            try
            {
                obj = Cal2.Util.SerializerFactory.XmlDeserialize(matchType, System.Convert.FromBase64String(node.InnerXml));
            }
            catch (Exception error)
            {
                Cal2Logger.Instance.Exception(error);
            }
            return obj;
        }

        /// <summary>
        /// 生成数值
        /// </summary>
        public void OpenNumericDataConfigWindow(DeviceNormStruct.DeviceNorm norm)
        {
            // Only the four pressure rows open the accuracy editor; other rows are ignored. The
            // editor is seeded with the row's ReferenceAccuracy, or null when it has none.
            if (norm.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                || norm.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                || norm.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER")
                || norm.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"))
            {
                ReferenceAccuracy refAccuracy = norm.NumericData as ReferenceAccuracy;
                NewReferenceAccuracyViewModel viewModel = new NewReferenceAccuracyViewModel(refAccuracy);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_LabDevices_NewReferenceAccuracyView", viewModel);
                // On confirmation the clicked row and each sibling pressure row point at the same
                // result object, so CacheCurrentNormData sees one shared value. Each row shows its
                // own view of it: accuracy as GetString, range as InsRange, other as
                // DisplayDigits, uncertainty as its text or empty when IsEmpty.
                if (result.HasValue && result.Value)
                {
                    norm.NumericData = viewModel.RefAccuracy;
                    if (norm.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY"))
                    {
                        // The four branches differ only in which row was clicked; each updates the
                        // other three rows in the same way, and a row missing from BindingNorm is
                        // skipped.
                        norm.NormContent = viewModel.RefAccuracy.GetString();
                        DeviceNormStruct.DeviceNorm t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            t.NormContent = viewModel.RefAccuracy.InsRange.ToString();
                        }
                        t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            t.NormContent = viewModel.RefAccuracy.DisplayDigits.ToString();
                        }
                        t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            if (!viewModel.RefAccuracy.Uncertainty.IsEmpty())
                                t.NormContent = viewModel.RefAccuracy.Uncertainty.ToString();
                            else
                                t.NormContent = "";
                        }
                    }
                    else if (norm.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"))
                    {
                        norm.NormContent = viewModel.RefAccuracy.InsRange.ToString();
                        DeviceNormStruct.DeviceNorm t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            t.NormContent = viewModel.RefAccuracy.GetString();
                        }
                        t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            t.NormContent = viewModel.RefAccuracy.DisplayDigits.ToString();
                        }
                        t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            if (!viewModel.RefAccuracy.Uncertainty.IsEmpty())
                                t.NormContent = viewModel.RefAccuracy.Uncertainty.ToString();
                            else
                                t.NormContent = "";
                        }
                    }
                    else if (norm.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER"))
                    {
                        norm.NormContent = viewModel.RefAccuracy.DisplayDigits.ToString();
                        DeviceNormStruct.DeviceNorm t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            t.NormContent = viewModel.RefAccuracy.GetString();
                        }
                        t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            t.NormContent = viewModel.RefAccuracy.InsRange.ToString();
                        }
                        t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            if (!viewModel.RefAccuracy.Uncertainty.IsEmpty())
                                t.NormContent = viewModel.RefAccuracy.Uncertainty.ToString();
                            else
                                t.NormContent = "";
                        }
                    }
                    else if (norm.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY"))
                    {
                        if (!viewModel.RefAccuracy.Uncertainty.IsEmpty())
                            norm.NormContent = viewModel.RefAccuracy.Uncertainty.ToString();
                        else
                            norm.NormContent = "";
                        DeviceNormStruct.DeviceNorm t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            t.NormContent = viewModel.RefAccuracy.GetString();
                        }
                        t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            t.NormContent = viewModel.RefAccuracy.InsRange.ToString();
                        }
                        t = BindingNorm.FirstOrDefault(item => item.LangPath.Equals("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER"));
                        if (t != null)
                        {
                            t.NumericData = norm.NumericData;
                            t.NormContent = viewModel.RefAccuracy.DisplayDigits.ToString();
                        }
                    }
                }
            }
        }
    }
}
