/*
 * Holds one configurable instrument as a serializable view model that raises change notifications:
 * its identity, the type name that builds its driver, its configuration text, and screen-only
 * state. CreateCommInstance resolves AssemblyEntry through TypeLoader and Activator and caches the
 * result in CommInstance. The driver-install members use that instance's IInstallDriver, or the
 * AviationPlugToUSBInfo device list when IsFTDIDevice matches. The class also builds LabDevice
 * records for itself, for external pressure modules and for multimeters, using
 * TestConfigurationGlobal.AllConfigurableDeviceList. Fields marked NonSerialized are left out of
 * serialization, and Clone rebuilds the communication view model and the interface list on the
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Cal2.Core.Extensions;
using Cal2.MetrologyBase;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Util;
using Cal2.Windows.Mvvm;

using Selbera.Drivers.DriverInstaller;
using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// The configurable device.
    /// </summary>
    [Serializable]
    public class ConfigurableDevice : SimpleViewModel, ISelectedObject, ISequencedObject, ICloneable
    {
        /// <summary>
        /// The _ id.
        /// </summary>
        private string _ID;

        /// <summary>
        /// The _ device name.
        /// </summary>
        private string _DeviceName;

        /// <summary>
        /// The _ device resx name.
        /// </summary>
        private string _DeviceResxName;

        /// <summary>
        /// The _ assembly entry.
        /// </summary>
        private string _AssemblyEntry;

        /// <summary>
        /// The _ manufacturer.
        /// </summary>
        private string _Manufacturer;

        /// <summary>
        /// The _ device model.
        /// </summary>
        private string _DeviceModel;

        /// <summary>
        /// The _ device type id.
        /// </summary>
        private int _DeviceTypeID;

        /// <summary>
        /// The _ device config xml.
        /// </summary>
        private string _DeviceConfigXML;

        /// <summary>
        /// The _ logo image id.
        /// </summary>
        private string _LogoImageID;

        /// <summary>
        /// The _ is selected.
        /// </summary>
        private bool _IsSelected;

        /// <summary>
        /// The _ sequence number.
        /// </summary>
        private int _SequenceNumber;

        /// <summary>
        /// The _ inner config id.
        /// </summary>
        private string _InnerConfigID;

        /// <summary>
        /// The _ implement interfaces.
        /// </summary>
        private List<DeviceInterfaceAttribute> _ImplementInterfaces;

        /// <summary>
        /// The _ current communication config.
        /// </summary>
        private CommunicationConfiguration _CurrentCommunicationConfig;

        /// <summary>
        /// The _ communication config view model.
        /// </summary>
        [NonSerialized]
        private CommunicationConfigurationViewModel _CommunicationConfigViewModel;

        /// <summary>
        /// The _ communication verify message.
        /// </summary>
        [NonSerialized]
        private string _CommunicationVerifyMessage;

        /// <summary>
        /// The _ lab device info.
        /// </summary>
        [NonSerialized]
        private LabDevice _LabDeviceInfo;

        /// <summary>
        /// The _ external devices.
        /// </summary>
        [NonSerialized]
        private List<LabDevice> _ExternalDevices;

        /// <summary>
        /// The _ inner devices.
        /// </summary>
        [NonSerialized]
        private List<LabDevice> _InnerDevices;

        /// <summary>
        /// The _ external multimeters.
        /// </summary>
        [NonSerialized]
        private List<LabDevice> _ExternalMultimeters;

        /// <summary>
        /// The _ is enable.
        /// </summary>
        private Boolean _IsEnable = true;

        /// <summary>
        /// The _ is delete.
        /// </summary>
        private Boolean _IsDelete = false;

        /// <summary>
        /// The _ is user device.
        /// </summary>
        private Boolean _IsUserDevice = false;

        /// <summary>
        /// The _ comm instance.
        /// </summary>
        [NonSerialized]
        private ISolutionDevice _CommInstance;

        /// <summary>
        /// The _ driver install status.
        /// </summary>
        private string _DriverInstallStatus;

        /// <summary>
        /// The _ sort index.
        /// </summary>
        [NonSerialized]
        private int _SortIndex = 0; //默认

        /// <summary>
        /// Cache that the DeviceConfig getter fills from DeviceConfigXML. The getter parses only
        /// while this is null, so a later change to DeviceConfigXML is not reparsed until the cache
        /// is cleared through the DeviceConfig setter.
        /// </summary>
        [NonSerialized]
        XDeviceConfig deviceConfig;

        /// <summary>
        /// Starts Collapsed. Only DetectDriverStatus switches it to Visible, and only for USB or
        /// qualifying serial-port devices that report an offline or error driver status.
        /// </summary>
        private Visibility _DriverStatusVisility = Visibility.Collapsed;
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurableDevice"/> class.
        /// </summary>
        public ConfigurableDevice()
            : base()
        {

        }

        /// <summary>
        /// Gets or sets ID.
        /// </summary>
        public string ID
        {
            get { return this._ID; }
            set
            {
                // Only "ID" is raised. DeviceType is matched against fixed IDs and LogoPicture is
                // keyed by ID in DeviceImageCache, but neither of those raises its own change
                // event when ID changes.
                base.SetPropertyValue<string>(ref _ID, value, "ID");
            }
        }

        /// <summary>
        /// Gets or sets DeviceName.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return this._DeviceName;
            }
            set
            {
                // SetPropertyValue returns true only when the stored value actually changed, so
                // the computed DeviceNameWithSequenceNumber is announced only then. DeviceName
                // also decides IsFTDIDevice, which switches the display names and every driver
                // branch.
                if (base.SetPropertyValue<string>(ref _DeviceName, value, "DeviceName")) //检查值是否改变
                {
                    base.RaisePropertyChanged("DeviceNameWithSequenceNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets DeviceResxName.
        /// </summary>
        public string DeviceResxName
        {
            get
            {
                return this._DeviceResxName;
            }
            set
            {
                // Used as a resource key by BindingDeviceName, but only for devices that
                // IsFTDIDevice recognises.
                base.SetPropertyValue<string>(ref _DeviceResxName, value, "DeviceResxName"); //检查值是否改变
            }
        }

        /// <summary>
        /// Gets or sets AssemblyEntry.
        /// </summary>
        public string AssemblyEntry
        {
            get
            {
                return this._AssemblyEntry;
            }
            set
            {
                // Type name that TypeLoader.GetTypeWithCache resolves in Clone,
                // LoadDeviceInterfaces and both CreateCommInstance overloads. Changing it does not
                // replace an existing CommInstance for a non-user device, because the instance
                // CreateCommInstance returns early when one is already held.
                base.SetPropertyValue<string>(ref _AssemblyEntry, value, "AssemblyEntry"); //检查值是否改变
            }
        }

        /// <summary>
        /// Gets or sets Manufacturer.
        /// </summary>
        public string Manufacturer
        {
            get
            {
                return this._Manufacturer;
            }
            set
            {
                base.SetPropertyValue<string>(ref _Manufacturer, value, "Manufacturer"); //检查值是否改变
            }
        }

        /// <summary>
        /// Gets or sets DeviceModel.
        /// </summary>
        public string DeviceModel
        {
            get
            {
                return this._DeviceModel;
            }
            set
            {
                base.SetPropertyValue<string>(ref _DeviceModel, value, "DeviceModel"); //检查值是否改变
            }
        }

        /// <summary>
        /// Gets or sets CreateDate.
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Gets or sets UpdateDate.
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// Gets or sets IsEnable.
        /// </summary>
        public Boolean IsEnable
        {
            get
            {
                return this._IsEnable;
            }
            set
            {
                // Defaults to true through the field initializer. A plain value with no further
                // logic in this class.
                base.SetPropertyValue<Boolean>(ref _IsEnable, value, "IsEnable"); //检查值是否改变
            }
        }

        /// <summary>
        /// Gets or sets IsDelete.
        /// </summary>
        public Boolean IsDelete
        {
            get
            {
                return this._IsDelete;
            }
            set
            {
                // Defaults to false. The LabDevice builders below set IsDelete = false on their
                // own records, independently of this flag.
                base.SetPropertyValue<Boolean>(ref _IsDelete, value, "IsDelete"); //检查值是否改变
            }
        }

        /// <summary>
        /// Gets or sets LogoOriginalData.
        /// </summary>
        public byte[] LogoOriginalData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsUserDevice.
        /// </summary>
        public Boolean IsUserDevice
        {
            get
            {
                return this._IsUserDevice;
            }
            set
            {
                // Changes how CreateCommInstance works. A user device reuses an existing instance
                // only once its script contract is loaded, and each new instance it creates
                // receives DeviceConfig.
                base.SetPropertyValue<Boolean>(ref _IsUserDevice, value, "IsUserDevice"); //检查值是否改变
            }
        }

        /// <summary>
        /// Gets or sets DeviceTypeID.
        /// </summary>
        public int DeviceTypeID
        {
            get
            {
                return this._DeviceTypeID;
            }
            set
            {
                // Stored number that DeviceType parses. It is ignored by the DeviceType getter
                // when ID is one of the three fixed IDs listed there.
                base.SetPropertyValue<int>(ref _DeviceTypeID, value, "DeviceTypeID"); //检查值是否改变
            }
        }

        /// <summary>
        /// Gets or sets DeviceConfigXML.
        /// </summary>
        public string DeviceConfigXML
        {
            get
            {
                return this._DeviceConfigXML;
            }
            set
            {
                // Parsed as JSON, not XML, by the DeviceConfig getter through
                // JSONHelper.ParseFormByJson. The parsed result is then cached, so setting this
                // after the first successful read does not refresh DeviceConfig.
                base.SetPropertyValue<string>(ref _DeviceConfigXML, value, "DeviceConfigXML"); //检查值是否改变
            }
        }

        /// <summary>
        /// Gets or sets LogoImageID.
        /// </summary>
        public string LogoImageID
        {
            get
            {
                return this._LogoImageID;
            }
            set
            {
                base.SetPropertyValue<string>(ref _LogoImageID, value, "LogoImageID"); //检查值是否改变
            }
        }

        /// <summary>
        /// 选定标记
        /// </summary>
        [NotMapped]
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // Screen-only selection flag. NotMapped keeps it out of the persisted columns.
                base.SetPropertyValue<bool>(ref _IsSelected, value, "IsSelected");
            }
        }

        /// <summary>
        /// 排序值，用于窗体加载前排序
        /// </summary>
        [NotMapped]
        public int SortIndex
        {
            get { return _SortIndex; }
            set
            {
                // Screen-only ordering value that defaults to 0 and is NotMapped.
                base.SetPropertyValue(ref _SortIndex, value, "SortIndex");
            }
        }

        /// <summary>
        /// 序号，用于用户设置的可重复添加
        /// </summary>
        [NotMapped]
        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                // The number used in the "n#name" display text. A change raises
                // DeviceNameWithSequenceNumber so that display text refreshes.
                if (base.SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber")) //通知关键属性的变更
                {
                    base.RaisePropertyChanged("DeviceNameWithSequenceNumber");
                }
            }
        }

        /// <summary>
        /// Gets or sets DeviceType.
        /// </summary>
        [NotMapped]
        public DeviceType DeviceType
        {
            get
            {
                // These three fixed IDs are always reported as ProcessCalibrator, whatever
                // DeviceTypeID holds. Every other device gets DeviceType.Parse of the stored
                // number.
                if (ID == "4ECD76FC550A42358DF7D7CBD94D39EB" ||
                    ID == "1E6F244B9E374C3D93F384E6D1DCEC36" ||
                    ID == "9F13E61E58584C68B652C801DB8CBAB9")
                {
                    return DeviceType.ProcessCalibrator;
                }
                return DeviceType.Parse(DeviceTypeID);
            }
            set
            {
                // Writes the backing field directly rather than through SetPropertyValue, so no
                // DeviceTypeID or DeviceType change event is raised by this setter.
                _DeviceTypeID = value.ID;
            }
        }

        /// <summary>
        /// 获取带序号的DeviceName属性，方便外部使用
        /// </summary>
        [NotMapped]
        public string DeviceNameWithSequenceNumber
        {
            get
            {
                // For a device found by IsFTDIDevice, the text is the localized ResxName of the
                // last list entry whose DeviceName matches. Otherwise it is "sequence#name":
                // SequenceNumber 2 with DeviceName "Meter" gives "2#Meter", and SequenceNumber 0
                // gives "0#Meter".
                string deviceName = IsFTDIDevice() ? LanguageHelper.Instance.GetString(Selbera.Drivers.DriverInstaller.Datas.Enums.AviationPlugToUSBInfo.Devices.Where(t => t.DeviceName == this.DeviceName).LastOrDefault().ResxName) : string.Format("{0}#{1}", this.SequenceNumber, this.DeviceName);
                // A non-empty verification message is appended on a second line, for example
                // "2#Meter" followed by a newline and then the message.
                if (!string.IsNullOrEmpty(CommunicationVerifyMessage))
                {
                    deviceName += Environment.NewLine + CommunicationVerifyMessage;
                }
                return deviceName;
            }
        }

        /// <summary>
        /// 用户自定义标准序设置ID
        /// </summary>
        [NotMapped]
        public string InnerConfigID
        {
            get
            {
                return _InnerConfigID;
            }
            set
            {
                if (base.SetPropertyValue(ref _InnerConfigID, value, "InnerConfigID"))
                {
                    // IsShowDeleteButton is computed from InnerConfigID, so it is announced
                    // whenever InnerConfigID changes.
                    base.RaisePropertyChanged("IsShowDeleteButton");
                }
            }
        }

        /// <summary>
        /// 用于绑定界面的SequenceNumber
        /// </summary>
        [NotMapped]
        public string BindingSequenceNumber
        {
            get
            {
                // Only positive numbers get a label. For example, 3 gives "3#", while 0 or a
                // negative number gives an empty string, unlike the "0#" produced by
                // DeviceNameWithSequenceNumber.
                return ((this.SequenceNumber > 0) ? (this.SequenceNumber.ToString() + "#") : "");
            }
        }

        /// <summary>
        /// 是否显示删除按钮
        /// </summary>
        [NotMapped]
        public bool IsShowDeleteButton
        {
            get
            {
                // True exactly when InnerConfigID holds non-empty text.
                return !string.IsNullOrEmpty(InnerConfigID);
            }
        }

        /// <summary>
        /// Gets or sets ImplementInterfaces.
        /// </summary>
        [NotMapped]
        public List<DeviceInterfaceAttribute> ImplementInterfaces
        {
            get
            {
                return _ImplementInterfaces;
            }
            set
            {
                // Filled by LoadDeviceInterfaces or by Clone. IsContainDeviceInterfaces and
                // InterfaceBindValue read this list.
                base.SetPropertyValue<List<DeviceInterfaceAttribute>>(ref _ImplementInterfaces, value, "ImplementInterfaces");
            }
        }

        /// <summary>
        /// Gets InterfaceBindValue.
        /// </summary>
        [NotMapped]
        public string InterfaceBindValue
        {
            get
            {
                // Reads the property once into a local, so the loop below works over a single list
                // reference.
                var t = ImplementInterfaces;
                // A null or empty interface list yields an empty string, not null.
                if (t == null || t.Count == 0) return "";
                string result = "";
                // Joins the interface names with " | ". For example, the names A, B and C give "A
                // | B | C", and a single name A gives just "A".
                for (int i = 0; i < t.Count; i++)
                {
                    if (i == 0)
                        result = t[i].InterfaceName;
                    else
                        result += " | " + t[i].InterfaceName;

                }
                return result;
            }

        }

        /// <summary>
        /// Gets or sets LogoPicture.
        /// </summary>
        [NotMapped]
        public BitmapImage LogoPicture
        {
            get
            {
                // The getter does not use LogoOriginalData or LogoImageID. It returns whatever
                // DeviceImageCache.Get produces for this device.
                return DeviceImageCache.Get(this);
            }
            set
            {
                // The cache is updated under the current ID even when value is null.
                DeviceImageCache.Update(ID, value);

                // A notification is raised only for a non-null image, and any exception thrown
                // while raising it is swallowed.
                if (value != null)
                {
                    try
                    {
                        base.RaisePropertyChanged("LogoPicture");
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// The get image.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        /// <returns>
        /// The System.Windows.Media.Imaging.BitmapImage.
        /// </returns>
        public BitmapImage GetImage(byte[] data) //data为原始图片数据
        {
            // A null buffer returns null instead of an empty image.
            if (data == null) return null;
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad makes EndInit read the whole stream at once, so the bitmap does not depend on
            // the MemoryStream afterwards. Bytes that cannot be decoded surface as an exception
            // from EndInit.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new System.IO.MemoryStream(data);
            bitmap.EndInit();
            // A frozen bitmap is read-only and can be passed across threads.
            bitmap.Freeze();

            return bitmap;
        }

        /// <summary>
        /// Gets or sets CurrentCommunicationConfig.
        /// </summary>
        [NotMapped]
        public CommunicationConfiguration CurrentCommunicationConfig
        {
            get
            {
                return _CurrentCommunicationConfig;
            }
            set
            {
                // Clone replaces this property on the copy with a separate cloned configuration.
                base.SetPropertyValue<CommunicationConfiguration>(ref _CurrentCommunicationConfig, value, "CurrentCommunicationConfig");
            }
        }

        /// <summary>
        /// Gets or sets CommunicationConfigViewModel.
        /// </summary>
        [NotMapped]
        public CommunicationConfigurationViewModel CommunicationConfigViewModel
        {
            get
            {
                return _CommunicationConfigViewModel;
            }
            set
            {
                // Clone builds a new view model around the copied device instead of keeping this
                // one.
                base.SetPropertyValue<CommunicationConfigurationViewModel>(ref _CommunicationConfigViewModel, value, "CommunicationConfigViewModel");
            }
        }

        /// <summary>
        /// Gets or sets CommunicationVerifyMessage.
        /// </summary>
        [NotMapped]
        public string CommunicationVerifyMessage
        {
            get
            {
                return _CommunicationVerifyMessage;
            }
            set
            {
                // Uses the expression-based SetPropertyValue overload.
                // DeviceNameWithSequenceNumber reads this message and appends it on a second line.
                base.SetPropertyValue<string>(ref _CommunicationVerifyMessage, value, () => this.CommunicationVerifyMessage);
            }
        }

        /// <summary>
        /// The clone.
        /// </summary>
        /// <returns>
        /// The System.Object.
        /// </returns>
        public object Clone()
        {
            // The generic Clone<ConfigurableDevice> copy comes first. The steps below then replace
            // the communication configuration, the view model and the interface list on that copy.
            var device = this.Clone<ConfigurableDevice>();

            #region 2.安全性考虑：避免附加的复杂对象被克隆(CommunicationConfigViewModel, ImplementInterfaces, CommInstance)

            // Any exception in these steps is swallowed, and the copy is returned with whichever
            // steps completed.
            try
            {
                device.CurrentCommunicationConfig = this.CurrentCommunicationConfig.Clone<CommunicationConfiguration>();

                // The new view model is bound to the copy. It receives the original's
                // HostToRelayDeviceList, or a new empty collection when the original has no view
                // model.
                if (CommunicationConfigViewModel != null)
                    device.CommunicationConfigViewModel = new CommunicationConfigurationViewModel(device, this.CommunicationConfigViewModel.HostToRelayDeviceList);
                else
                    device.CommunicationConfigViewModel = new CommunicationConfigurationViewModel(device, new ObservableCollection<ConfigurableDevice>());

                //ImplementInterfaces
                if (!string.IsNullOrEmpty(device.AssemblyEntry))
                {
                    // When AssemblyEntry is empty, this block is skipped and ImplementInterfaces
                    // keeps whatever the generic copy produced.
                    Type type = TypeLoader.GetTypeWithCache(device.AssemblyEntry);
                    // Uses DeviceInterfaceHelper.GetDefinedInterfaces, while the static
                    // LoadDeviceInterfaces scans interface attributes itself. The two routes can
                    // therefore fill ImplementInterfaces differently.
                    device.ImplementInterfaces = new List<DeviceInterfaceAttribute>(DeviceInterfaceHelper.GetDefinedInterfaces(type));
                }
            }
            catch
            {
            }

            #endregion

            // The copy is returned even if the try block failed part way through.
            return device;
        }

        #region 虚拟设备的添加

        /// <summary>
        /// Gets or sets LabDeviceInfo.
        /// </summary>
        [NotMapped]
        public LabDevice LabDeviceInfo
        {
            get
            {
                return _LabDeviceInfo;
            }
            set
            {
                // BindingDeviceName switches to the lab device's name and number once this is set.
                base.SetPropertyValue<LabDevice>(ref _LabDeviceInfo, value, "LabDeviceInfo");
            }
        }

        /// <summary>
        /// Gets or sets ExternalDevices.
        /// </summary>
        [NotMapped]
        public List<LabDevice> ExternalDevices
        {
            get
            {
                return _ExternalDevices;
            }
            set
            {
                base.SetPropertyValue<List<LabDevice>>(ref _ExternalDevices, value, "ExternalDevices");
            }
        }

        /// <summary>
        /// Gets or sets InnerDevices.
        /// </summary>
        [NotMapped]
        public List<LabDevice> InnerDevices
        {
            get
            {
                return _InnerDevices;
            }
            set
            {
                base.SetPropertyValue<List<LabDevice>>(ref _InnerDevices, value, "InnerDevices");
            }
        }

        /// <summary>
        /// Gets or sets ExternalMultimeters.
        /// </summary>
        [NotMapped]
        public List<LabDevice> ExternalMultimeters
        {
            get
            {
                return _ExternalMultimeters;
            }
            set
            {
                base.SetPropertyValue<List<LabDevice>>(ref _ExternalMultimeters, value, "ExternalMultimeters");
            }
        }

        /// <summary>
        /// Gets BindingDeviceName.
        /// </summary>
        [NotMapped]
        public string BindingDeviceName
        {
            get
            {
                // Checks run in order. A device found by IsFTDIDevice shows its localized
                // DeviceResxName, a device with no lab record shows DeviceName, and otherwise the
                // lab name and number are shown.
                if (this.IsFTDIDevice()) return LanguageHelper.Instance.GetString(this.DeviceResxName);
                if (_LabDeviceInfo == null) return this.DeviceName;
                // For example, the lab name "Meter" with DeviceNo "A01" gives "Meter", a CRLF,
                // then "(A01)".
                return _LabDeviceInfo.DeviceName + "\r\n" + string.Format("({0})", _LabDeviceInfo.DeviceNo);
            }
        }

        #endregion

        #region 3. 运行时代码检测状态管理

        [NotMapped]
        public ISolutionDevice CommInstance
        {
            get { return _CommInstance; }
            set
            {
                // A plain assignment with no change notification. CreateCommInstance normally sets
                // this, and IsCommunicationChannelValid and the driver members read it.
                _CommInstance = value;
            }
        }

        /// <summary>
        /// True when the device has a communication instance and it is online.
        /// </summary>
        [NotMapped]
        public bool IsCommunicationChannelValid
        {
            // Requires an instance to exist and report Online. This getter never creates an
            // instance.
            get { return CommInstance != null && CommInstance.Online; }
        }


        /// <summary>
        /// The is contain device interfaces.
        /// </summary>
        /// <param name="interfaceList">
        /// The interface list.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public bool IsContainDeviceInterfaces(string interfaceList)
        {
            // A null interface list or an empty request returns false, so asking for nothing is
            // never reported as satisfied.
            if (this.ImplementInterfaces == null || String.IsNullOrEmpty(interfaceList)) return false;

            // IDs are split on commas without trimming, so "A, B" looks for " B", which will not
            // match an InterfaceID of "B".
            List<String> search = new List<String>(interfaceList.Split(',')); ;
            //遍历当前拥有接口列表，从缺失接口中删去
            for (int i = 0; i < this.ImplementInterfaces.Count; i++)
            {
                // Each implemented interface removes at most one occurrence of its ID. For
                // example, with interfaces A, B and C, "A,B" leaves nothing and returns true,
                // "A,D" leaves D and returns false, and "A,A" returns false unless A is
                // implemented twice.
                if (search.Contains(this.ImplementInterfaces[i].InterfaceID))
                {
                    search.Remove(this.ImplementInterfaces[i].InterfaceID);
                }
            }

            //全部
            return search.Count == 0;
        }
        public static void LoadDeviceInterfaces(ObservableCollection<ConfigurableDevice> sysDevices)
        {
            // Replaces ImplementInterfaces on every device in the collection whose AssemblyEntry
            // resolves to a type.
            for (int index = 0; index < sysDevices.Count; index++)
            {
                List<DeviceInterfaceAttribute> attrbs = new List<DeviceInterfaceAttribute>();
                var type = TypeLoader.GetTypeWithCache(sysDevices[index].AssemblyEntry);
                // An unresolved type is logged as a warning and skipped, so that device keeps its
                // previous ImplementInterfaces.
                if (type == null)
                {
                    Cal2Logger.Instance.Warn("No found assembly:" + sysDevices[index].AssemblyEntry);
                    continue;
                }
                Type[] interfS = type.GetInterfaces();
                for (var k = 0; k < interfS.Length; k++)
                {
                    // Passing false means only attributes declared directly on each interface
                    // count. The order of the result follows Type.GetInterfaces.
                    object[] attrs = interfS[k].GetCustomAttributes(typeof(DeviceInterfaceAttribute), false);
                    if (attrs != null && attrs.Length > 0)
                    {
                        // Only the first DeviceInterfaceAttribute on each interface is taken.
                        // Interfaces without the attribute add nothing.
                        attrbs.Add(attrs[0] as DeviceInterfaceAttribute);
                    }
                }
                sysDevices[index].ImplementInterfaces = attrbs;
            }
        }
        public bool CreateCommInstance()
        {
            // The existing instance is reused for ordinary devices. A user device reuses it only
            // after its script contract has loaded, and otherwise a new instance is created.
            if (CommInstance != null)
            {
                if (!IsUserDevice)
                    return true;
                else if ((this.CommInstance as ICustomDevice).LoadedScriptContract)
                    return true;
            }

            // An empty AssemblyEntry returns false even when an older instance is still held.
            if (string.IsNullOrEmpty(this.AssemblyEntry)) return false;
            try
            {
                Type type = TypeLoader.GetTypeWithCache(this.AssemblyEntry);
                // When the type does not resolve, CommInstance is left unchanged, so the final
                // return reports on the previous instance.
                if (type != null)
                {
                    // A type that does not implement ISolutionDevice yields null here, and the
                    // method then returns false.
                    this.CommInstance = Activator.CreateInstance(type) as ISolutionDevice;
                }
            }
            catch (Exception ex)
            {
                // Failures from Activator.CreateInstance, including exceptions thrown by the
                // driver's constructor, are logged and reported as false.
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            // Each newly created user-device instance gets DeviceConfig, which may parse
            // DeviceConfigXML on first access.
            if(IsUserDevice)
            {
                if(CommInstance!=null&& CommInstance is ICustomDevice)
                {
                    (CommInstance as ICustomDevice).DeviceConfig = DeviceConfig;
                }
            }
            // Getters such as EnableAutoInstallDriver call this method, so simply reading them can
            // build and cache a driver instance.
            return CommInstance != null;
        }
        /// <summary>
        /// 创建实例以持有自动获取的Comm，并返回创建后实例中的CommInstance对象
        /// </summary>
        /// <returns></returns>
        static public ISolutionDevice CreateCommInstance(ConfigurableDevice device)
        {
            // Unlike the instance method, this overload builds a new instance on every call, never
            // stores it on the device, and does not catch constructor exceptions.
            if (device == null || string.IsNullOrEmpty(device.AssemblyEntry)) return null;
            Type type = TypeLoader.GetTypeWithCache(device.AssemblyEntry);
            if (type == null) return null;
            // A type that is not an ISolutionDevice gives null here.
            var deviceInstance = Activator.CreateInstance(type) as ISolutionDevice;
            // A user device's instance gets the device's DeviceConfig when the instance is an
            // ICustomDevice.
            if (device.IsUserDevice)
            {
                if (deviceInstance != null && deviceInstance is ICustomDevice)
                {
                    (deviceInstance as ICustomDevice).DeviceConfig = device.DeviceConfig;
                }
            }
            return deviceInstance;
        }

        /// <summary>
        /// 创建实例以持有自动获取的设备对象，并返回创建后实例
        /// </summary>
        /// <returns></returns>
        public LabDevice CreateLabDeviceInstance()
        {
            // The current WPF application is read as IApp only to fill Operator with the logged-in
            // user.
            IApp app = System.Windows.Application.Current as IApp;

            // Links back to this device through SystemDeviceID and copies its name, manufacturer
            // and model. The defaults are a 12-month cyclic calibration interval, an empty
            // DeviceNo and category "1".
            LabDevice instance = new LabDevice()
            {
                IsDelete = false,
                SystemDeviceID = this.ID,
                CalIntervalDateTypeObject = CalibrationIntervalDateType.Months, //月份
                CalIntervalValue = 12,
                Manufacturer = this.Manufacturer,
                CreateDate = DateTime.Now,
                UpdateDate = DateTime.Now,

                DeviceName = this.DeviceName,
                IsCycleCal = true,
                DeviceNo = "",
                Model = this.DeviceModel,
                TechnicalSpecification = "",
                NewCategoryID = "1",
                Remark = "",
                Operator = app.LoginUser,
            };
            return instance;
        }

        /// <summary>
        /// 创建实例以持有自动获取的设备对象，并返回创建后实例
        /// </summary>
        /// <returns></returns>
        public LabDevice CreateExtenalPressureModuleInstance(PressureModuleInfo info)
        {
            ConfigurableDevice locationDevice = null;
            LabDevice instance = null;
            IApp app = null;
            // Substrings are tested in a fixed order, and the first match wins. A null or empty
            // name, or one matching none of them, falls through to the last record.
            if (!string.IsNullOrEmpty(info.Name))
            {
                // Contains is case-sensitive and order matters. For example, "PM283" matches "PM"
                // before "283" is tested, and "A2003PM" matches "2003" before "PM".
                if (info.Name.Contains("273"))
                {
                    // The global list entry supplies only Manufacturer and Model. When no entry
                    // has this ID, both become empty strings.
                    locationDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID.Equals("5A899B6F19864D1493523F093E359EB5"));
                    app = System.Windows.Application.Current as IApp;

                    // The name comes from a resource key, not from the list entry, while
                    // SystemDeviceID repeats the fixed ID used in the lookup.
                    instance = new LabDevice()
                    {
                        IsDelete = false,
                        SystemDeviceID = "5A899B6F19864D1493523F093E359EB5",
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months, //月份
                        CalIntervalValue = 12,
                        Manufacturer = locationDevice != null ? locationDevice.Manufacturer : "",
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,

                        DeviceName = LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO273"),
                        IsCycleCal = true,
                        DeviceNo = "",
                        Model = locationDevice != null ? locationDevice.DeviceModel : "",
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser,
                    };
                    return instance;
                }
                else if (info.Name.Contains("2003"))
                {
                    // Same pattern as the branch before: fixed ID lookup, resource-key name, and
                    // list-derived manufacturer and model.
                    locationDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID.Equals("68570A0A6571479EB10883B98985FF9C"));
                    app = System.Windows.Application.Current as IApp;

                    instance = new LabDevice()
                    {
                        IsDelete = false,
                        SystemDeviceID = "68570A0A6571479EB10883B98985FF9C",
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months, //月份
                        CalIntervalValue = 12,
                        Manufacturer = locationDevice != null ? locationDevice.Manufacturer : "",
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,

                        DeviceName = LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO2003"),
                        IsCycleCal = true,
                        DeviceNo = "",
                        Model = locationDevice != null ? locationDevice.DeviceModel : "",
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser,
                    };
                    return instance;
                }
                else if (info.Name.Contains("PM"))
                {
                    // Branch for names containing "PM". It is reached only when neither "273" nor
                    // "2003" matched.
                    locationDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID.Equals("EDB6E7DC5DAAF3A70387719236855F89"));
                    app = System.Windows.Application.Current as IApp;

                    instance = new LabDevice()
                    {
                        IsDelete = false,
                        SystemDeviceID = "EDB6E7DC5DAAF3A70387719236855F89",
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months, //月份
                        CalIntervalValue = 12,
                        Manufacturer = locationDevice != null ? locationDevice.Manufacturer : "",
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,

                        DeviceName = LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_FLUKEPM"),
                        IsCycleCal = true,
                        DeviceNo = "",
                        Model = locationDevice != null ? locationDevice.DeviceModel : "",
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser,
                    };
                    return instance;
                }
                else if (info.Name.Contains("283"))
                {
                    // Branch for names containing "283". It is reached after the "PM" test.
                    locationDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID.Equals("2B062A0CD20742369A8486A2037E1BD8"));
                    app = System.Windows.Application.Current as IApp;

                    instance = new LabDevice()
                    {
                        IsDelete = false,
                        SystemDeviceID = "2B062A0CD20742369A8486A2037E1BD8",
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months, //月份
                        CalIntervalValue = 12,
                        Manufacturer = locationDevice != null ? locationDevice.Manufacturer : "",
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,

                        DeviceName = LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_CSTPGC2"),
                        IsCycleCal = true,
                        DeviceNo = "",
                        Model = locationDevice != null ? locationDevice.DeviceModel : "",
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser,
                    };
                    return instance;
                }
                else if (info.Name.Contains("211A"))
                {
                    // Last substring branch, for names containing "211A".
                    locationDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID.Equals("367B14B5BBCD459EA2C64ECAE795F423"));
                    app = System.Windows.Application.Current as IApp;

                    instance = new LabDevice()
                    {
                        IsDelete = false,
                        SystemDeviceID = "367B14B5BBCD459EA2C64ECAE795F423",
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months, //月份
                        CalIntervalValue = 12,
                        Manufacturer = locationDevice != null ? locationDevice.Manufacturer : "",
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,

                        DeviceName = LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_SELVENO211A"),
                        IsCycleCal = true,
                        DeviceNo = "",
                        Model = locationDevice != null ? locationDevice.DeviceModel : "",
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser,
                    };
                    return instance;
                }
            }
            // Fallback record, used when info.Name is empty or matched none of the substrings
            // above.
            locationDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID.Equals("58F21A57C1F748F9A6AD133A2FBD8472"));
            app = System.Windows.Application.Current as IApp;

            instance = new LabDevice()
            {
                IsDelete = false,
                SystemDeviceID = "58F21A57C1F748F9A6AD133A2FBD8472",
                CalIntervalDateTypeObject = CalibrationIntervalDateType.Months, //月份
                CalIntervalValue = 12,
                Manufacturer = locationDevice != null ? locationDevice.Manufacturer : "",
                CreateDate = DateTime.Now,
                UpdateDate = DateTime.Now,

                DeviceName = LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_CDP"),
                IsCycleCal = true,
                DeviceNo = "",
                Model = locationDevice != null ? locationDevice.DeviceModel : "",
                TechnicalSpecification = "",
                NewCategoryID = "1",
                Remark = "",
                Operator = app.LoginUser,
            };
            return instance;
        }

        public LabDevice GetExtenalMultimeterInstance(string deviceSN, string deviceModel)
        {
            ConfigurableDevice locationDevice = null;
            LabDevice instance = null;
            IApp app = null;
            // The default ID and localized name cover every model except the one exact match
            // below.
            var sysdeviceID = "1E1C4A76DC084492B6A346BC3177CD37";
            var devicename = LanguageHelper.Instance.GetString("LANG_SYSTEMDEVICES_VIRTUALMULTIMETER");
            if (!string.IsNullOrEmpty(deviceModel))
            {
                // Ordinal, case-sensitive equality. Only exactly "DMM-EM" switches to the second
                // ID and the name "CC30".
                if (deviceModel == "DMM-EM")
                {
                    sysdeviceID = "1408E21510EB4A18A52D14987FF0C72E";
                    devicename = "CC30";
                }
            }

            // Unlike the pressure-module builder, a found list entry also supplies DeviceName. The
            // local name is used only when no entry has the chosen ID.
            locationDevice = TestConfigurationGlobal.AllConfigurableDeviceList.FirstOrDefault(t => t.ID.Equals(sysdeviceID));
            app = System.Windows.Application.Current as IApp;
            instance = new LabDevice()
            {
                IsDelete = false,
                SystemDeviceID = sysdeviceID,
                CalIntervalDateTypeObject = CalibrationIntervalDateType.Months, //月份
                CalIntervalValue = 12,
                Manufacturer = locationDevice != null ? locationDevice.Manufacturer : string.Empty,
                CreateDate = DateTime.Now,
                UpdateDate = DateTime.Now,

                DeviceName = locationDevice != null ? locationDevice.DeviceName : devicename,
                IsCycleCal = true,
                DeviceNo = "",
                Model = locationDevice != null ? locationDevice.DeviceModel : string.Empty,
                TechnicalSpecification = "",
                NewCategoryID = "1",
                Remark = "",
                Operator = app.LoginUser,
            };
            return instance;
        }
        #endregion

        /// <summary>
        /// Gets or sets DriverStatusVisility.
        /// </summary>
        [NotMapped]
        public Visibility DriverStatusVisility
        {
            get { return _DriverStatusVisility; }
            set
            {
                // DetectDriverStatus sets this, and it starts Collapsed.
                base.SetPropertyValue(ref _DriverStatusVisility, value, "DriverStatusVisility");
            }
        }

        /// <summary>
        /// Gets a value indicating whether EnableAutoInstallDriver.
        /// </summary>
        public bool EnableAutoInstallDriver
        {
            get
            {
                // A device found by IsFTDIDevice is enabled without creating any driver instance.
                if (IsFTDIDevice())
                {
                    return true;
                }
                // Other devices need a created, non-virtual instance that implements
                // IInstallDriver, and the answer comes from that driver.
                if (this.CreateCommInstance() && !CommInstance.IsVirtualed && CommInstance is IInstallDriver)
                {
                    return (CommInstance as IInstallDriver).EnableAutoInstallDriver;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets DriverInstallStatus.
        /// </summary>
        [NotMapped]
        public string DriverInstallStatus
        {
            get { return _DriverInstallStatus; }
            set
            {
                // DetectDriverStatus writes this text, and AutoInstallDriver sets it to an
                // "installing" message during an install.
                base.SetPropertyValue(ref _DriverInstallStatus, value, "DriverInstallStatus");
            }
        }

        /// <summary>
        /// Gets DriverInstallStatusPrefix.
        /// </summary>
        public string DriverInstallStatusPrefix
        {
            get
            {
                // The localized label followed by a full-width colon, used in front of the
                // installed, uninstalled and exception texts.
                return LanguageHelper.Instance.GetString("LANG_COMMON_DRIVERPROGRAM") + "：";
            }
        }

        /// <summary>
        /// The has install driver interface.
        /// </summary>
        /// <returns>
        /// A value indicating whether the condition is satisfied.
        /// </returns>
        public bool HasInstallDriverInterface()
        {
            // Same test as EnableAutoInstallDriver, but only asks whether an install route exists,
            // not whether automatic install is enabled.
            if (IsFTDIDevice())
            {
                return true;
            }
            if (this.CreateCommInstance() && !CommInstance.IsVirtualed && CommInstance is IInstallDriver)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The is enable auto install driver.
        /// </summary>
        /// <returns>
        /// A value indicating whether the condition is satisfied.
        /// </returns>
        public bool IsEnableAutoInstallDriver()
        {
            // Unlike EnableAutoInstallDriver, this method has no shortcut for devices found by
            // IsFTDIDevice and always goes through CreateCommInstance.
            if (this.CreateCommInstance() && !CommInstance.IsVirtualed && CommInstance is IInstallDriver)
            {
                return (CommInstance as IInstallDriver).EnableAutoInstallDriver;
            }
            return false;
        }

        public bool IsFTDIDevice()
        {
            // Exact, case-sensitive DeviceName match against the installer's device list. Every
            // driver and display branch keyed on this flag depends on DeviceName alone.
            return Selbera.Drivers.DriverInstaller.Datas.Enums.AviationPlugToUSBInfo.Devices.Any(t => t.DeviceName == this.DeviceName);
        }
        public USBDeviceStatus GetDeviceStatus()
        {
            if (IsFTDIDevice())
            {
                // Asks the installer for detected drivers and takes the last entry with this
                // DeviceName. When none is found, the method falls through to the instance check
                // below.
                var deviceinfo = USBDriverInstaller.GetDetectedDeviceDrivers(0).Where(t => t.DeviceName == this.DeviceName).LastOrDefault();
                if (deviceinfo != null)
                    return deviceinfo.Status;
            }
            // Devices with no install route are reported as Normal.
            if (this.CreateCommInstance() && !CommInstance.IsVirtualed && CommInstance is IInstallDriver)
            {
                return (CommInstance as IInstallDriver).GetDeviceStatus();
            }
            return USBDeviceStatus.Normal;
        }
        private void InstallDriverProgram()
        {
            // Runs AutoInstallDriver synchronously, then shows a success or failure message built
            // from resource keys.
            bool result = this.AutoInstallDriver();
            if (result)
            {
                ACalMessageBox.ShowResxInfo("LANG_DRIVERPROGRAM_INSTALLDRIVER", "LANG_COMMON_INSTALLATIONSUCCESSFUL");
            }
            else
            {
                ACalMessageBox.ShowResxInfo("LANG_DRIVERPROGRAM_INSTALLDRIVER", "LANG_COMMON_INSTALLATIONFAIL");
            }
        }
        /// <summary>
        /// The detect driver status.
        /// </summary>
        /// <returns>
        /// The Selbera.Drivers.DriverInstaller.USBDeviceStatus.
        /// </returns>
        public USBDeviceStatus DetectDriverStatus()
        {
            // A device with no install route returns Normal without touching DriverInstallStatus
            // or DriverStatusVisility.
            if (!this.HasInstallDriverInterface()) return USBDeviceStatus.Normal;

            // Normal shows "---" and Offline shows the localized word with no prefix. The other
            // listed statuses are shown with the prefix, and any unlisted status leaves the
            // previous text in place.
            var currentStatus = this.GetDeviceStatus();
            if (currentStatus == USBDeviceStatus.Normal)
                this.DriverInstallStatus = "---";
            else if (currentStatus == USBDeviceStatus.Offline)
                this.DriverInstallStatus = LanguageHelper.Instance.GetString("LANG_COMMON_OFFLINE");
            else if (currentStatus == USBDeviceStatus.Installed)
                this.DriverInstallStatus = this.DriverInstallStatusPrefix + LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLED");
            else if (currentStatus == USBDeviceStatus.UnInstalled)
                this.DriverInstallStatus = this.DriverInstallStatusPrefix + LanguageHelper.Instance.GetString("LANG_COMMON_UNINSTALLED");
            else if (currentStatus == USBDeviceStatus.Exception)
                this.DriverInstallStatus = this.DriverInstallStatusPrefix + LanguageHelper.Instance.GetString("LANG_DRIVERPROGRAM_EXCEPTION");

            // The indicator can appear only for an Offline status or one that
            // USBDriverInstaller.IsErrorDevice flags. It also requires a selected communication
            // mode.
            if (HasInstallDriverInterface() && ((currentStatus == USBDeviceStatus.Offline) || USBDriverInstaller.IsErrorDevice(currentStatus)))
            {
                if (CommunicationConfigViewModel != null && this.CommunicationConfigViewModel.SelectedCommunicationMode != null)
                {
                    // USB mode always shows the indicator in this case.
                    if (this.CommunicationConfigViewModel.SelectedCommunicationMode.ID == CommunicationMode.USB.ID)
                    {
                        this.DriverStatusVisility = Visibility.Visible;
                        return currentStatus;
                    }
                    else if (this.CommunicationConfigViewModel.SelectedCommunicationMode.ID == CommunicationMode.SerialPort.ID)
                    {
                        // In serial-port mode, the indicator is shown only when the instance
                        // implements IUSBLanlaNorommPort.
                        if (this.CommInstance as IUSBLanlaNorommPort != null)
                        {
                            this.DriverStatusVisility = Visibility.Visible;
                            // A verified serial connection hides the indicator for Offline, but
                            // error statuses stay visible.
                            if (this.CommunicationConfigViewModel.IsVerified && currentStatus.Equals(USBDeviceStatus.Offline))
                                this.DriverStatusVisility = Visibility.Collapsed;
                            return currentStatus;
                        }
                    }
                }

            }
            // Every other combination collapses the indicator, so a recovered device clears an
            // earlier warning.
            this.DriverStatusVisility = Visibility.Collapsed;
            return currentStatus;
        }
        /// <summary>
        /// The auto install driver.
        /// </summary>
        /// <returns>
        /// A value indicating whether the condition is satisfied.
        /// </returns>
        public bool AutoInstallDriver()
        {
            // Devices found by IsFTDIDevice run the bundled installer from a path relative to the
            // executing assembly's folder.
            if (IsFTDIDevice())
            {
                string exefile = @"Drivers\USB\FTDI\CDM20828_Setup.exe";
                // The folder of the executing assembly, combined with the relative installer path
                // below.
                var suffix = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                var driverPath = System.IO.Path.Combine(suffix, exefile);
                try
                {
                    System.Diagnostics.Process process = new System.Diagnostics.Process();
                    System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo(driverPath);
                    process.StartInfo = processStartInfo;
                    // WaitForExit blocks the calling thread until the installer process ends.
                    process.Start();
                    //等待进程执行完 
                    process.WaitForExit();
                    // Success means the re-detected status is Installed, and the re-detection also
                    // refreshes the status text and indicator.
                    return this.DetectDriverStatus() == USBDeviceStatus.Installed;
                }
                catch
                {
                    // Any failure to start or wait on the installer is reported as false.
                    return false;
                }
            }
            if (this.CreateCommInstance() && !CommInstance.IsVirtualed && CommInstance is IInstallDriver)
            {
                // Shows an "installing" text first. DetectDriverStatus then overwrites it once the
                // driver returns.
                this.DriverInstallStatus = this.DriverInstallStatusPrefix + LanguageHelper.Instance.GetString("LANG_COMMON_INSTALLING") + "...";
                // The value returned is the driver's own answer, not the status detected
                // afterwards.
                var result = (CommInstance as IInstallDriver).AutoInstallDriver();
                this.DetectDriverStatus();
                return result;
            }
            return false;
        }

        /// <summary>
        /// The manual install driver.
        /// </summary>
        public void ManualInstallDriver()
        {
            // Devices found by IsFTDIDevice use USBDriverInstaller by DeviceName. Neither branch
            // refreshes DriverInstallStatus afterwards.
            if (IsFTDIDevice())
            {
                USBDriverInstaller usbDownloader = new USBDriverInstaller(this.DeviceName);
                usbDownloader.ManualInstallDriver();
                return;
            }
            // Devices with no virtual install route do nothing.
            if (this.CreateCommInstance() && !CommInstance.IsVirtualed && CommInstance is IInstallDriver)
            {
                (CommInstance as IInstallDriver).ManualInstallDriver();
            }
        }

        /// <summary>
        /// Gets or sets DeviceConfig.
        /// </summary>
        [NotMapped]
        public XDeviceConfig DeviceConfig
        {
            get 
            {
                // An empty DeviceConfigXML returns null without caching anything, so text set
                // later is still parsed on the next read.
                if (deviceConfig == null)
                {
                    if (String.IsNullOrEmpty(DeviceConfigXML)) return null;
                    try
                    {
                        deviceConfig = JSONHelper.ParseFormByJson<XDeviceConfig>(this.DeviceConfigXML);
                    }
                    catch (Exception ex)
                    {
                        // A parse failure is logged and the cache stays null, so every later read
                        // tries the parse again.
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
                return deviceConfig;
            }
            set 
            { 
                // Replaces the cache without updating DeviceConfigXML and raises no change event.
                // Setting null forces the next read to reparse the text.
                deviceConfig = value; 
            }
        }
        /// <summary>
        /// Station index kept as text and defaulting to "0".
        /// </summary>
        private string _StationIndex="0";
        [NotMapped]
        public string StationIndex 
        {
            get
            {
                return _StationIndex;
            }
            set
            {
                base.SetPropertyValue(ref _StationIndex, value, "StationIndex");
            }
        }

        public void RefreshFields(string field)
        {
            // Raises a change event for any property name supplied by a caller. This can announce
            // computed properties, such as InterfaceBindValue or BindingDeviceName, that have no
            // setter of their own.
            this.RaisePropertyChanged(field);
        }
    }
}
