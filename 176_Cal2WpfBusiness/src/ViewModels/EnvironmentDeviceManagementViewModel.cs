/*
 * Edits the stored configuration of one environment monitoring gauge, either temperature and
 * humidity or barometric pressure, inside a modal dialog. The constructor fixes which kind was
 * requested, builds the commands and option lists, and then calls LoadEnvironmentDevice. That
 * method reads every configured device from MyEnvironmentMonitorService, keyed by device-type ID,
 * and fills the fields. Choosing a type reloads the model list and picks a model. Choosing a model
 * creates the device driver by reflection, and whether that driver implements
 * INetworkEnvironmentDevice switches the dialog between platform fields and serial/socket fields.
 * Verify copies the fields into Device and probes the driver, and Save writes the whole keyed
 * collection back, registering a combined gauge under each key it serves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Device.Communications;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Services;
using Cal2.Windows.Mvvm;
using Cal2.Device.Interfaces.Environment;
using System.ComponentModel.Composition;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using System.Net;
using Cal2.Device.Interfaces.Base;


namespace Cal2.Wpf.Business.ViewModels
{
    /// <summary>
    /// 环境设备管理
    /// </summary>
    [Serializable]
    public class EnvironmentDeviceManagementViewModel : ViewModel
    {
        private string _title;
        /// <summary>
        /// 窗口标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(ref _title, value, "Title"); }
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// 验证设备通讯
        /// </summary>
        public IDelegateCommand VerifyCommand { get; private set; }

        /// <summary>
        /// 串口通讯设置
        /// </summary>
        public IDelegateCommand SerialPortConfigCommand { get; private set; }

        /// <summary>
        /// Used as the can-execute predicate of OKCommand, so the OK button follows IsValid.
        /// </summary>
        private bool CanSave => IsValid();

        /// <summary>
        /// The record being edited. The type and model setters write straight into it, so it must
        /// be assigned before either selection is set; LoadEnvironmentDevice keeps this order in
        /// both of its branches.
        /// </summary>
        private EnvironmentDeviceInfo _Device;
        public EnvironmentDeviceInfo Device
        {
            get { return _Device; }
            set
            {
                SetPropertyValue(ref _Device, value, "Device");
            }
        }

        private List<EnvironmentDeviceType> _EnvironmentDeviceTypeList;
        public List<EnvironmentDeviceType> EnvironmentDeviceTypeList
        {
            get { return _EnvironmentDeviceTypeList; }
            set { SetPropertyValue(ref _EnvironmentDeviceTypeList, value, "EnvironmentDeviceTypeList"); }

        }

        EnvironmentDeviceType _SelectedEnvironmentDeviceType;
        public EnvironmentDeviceType SelectedEnvironmentDeviceType
        {
            get { return _SelectedEnvironmentDeviceType; }
            set
            {
                // The model refresh below runs only when SetPropertyValue reports true, so
                // re-assigning the same type does not reset the chosen model.
                if (SetPropertyValue(ref _SelectedEnvironmentDeviceType, value, "SelectedEnvironmentDeviceType"))
                {
                    if (value != null)
                    {
                        // Models are looked up by the type's ID, so each type offers its own list.
                        EnvironmentDeviceModelList = EnvironmentDeviceModel.GetDeviceModel(value.ID);
                        if (EnvironmentDeviceModelList != null && EnvironmentDeviceModelList.Count > 0)
                        {
                            // Keeps the model already stored on the record when the record has
                            // this type. Otherwise it falls back to the first entry. For example,
                            // loading a TAndH device keeps its model, while switching it to
                            // TAndHAndBP selects list[0].
                            if (Device != null && Device.DeviceType == value.ID)
                            {
                                SelectedEnvironmentDeviceModel = Device.DeviceModelObject;
                            }
                            else
                            {
                                SelectedEnvironmentDeviceModel = EnvironmentDeviceModelList[0];
                            }
                        }
                        else
                        {
                            // An empty or null list clears the model, and the model setter then
                            // drops the driver instance.
                            SelectedEnvironmentDeviceModel = null;
                        }
                    }
                    else
                    {
                        EnvironmentDeviceModelList = null;
                    }
                    // Mirrors the choice into the record; Save assigns it again from the
                    // selection.
                    Device.DeviceTypeObject = value;
                    // Both unit pickers depend on the type, so the view must re-read their
                    // visibility.
                    RaisePropertyChanged("TemperatureUnitVisibility");
                    RaisePropertyChanged("AtomsphereUnitVisibility");
                }
            }
        }


        List<EnvironmentDeviceModel> _EnvironmentDeviceModelList;
        public List<EnvironmentDeviceModel> EnvironmentDeviceModelList
        {
            get { return _EnvironmentDeviceModelList; }
            set { SetPropertyValue(ref _EnvironmentDeviceModelList, value, "EnvironmentDeviceModelList"); }

        }

        EnvironmentDeviceModel _SelectedEnvironmentDeviceModel;
        public EnvironmentDeviceModel SelectedEnvironmentDeviceModel
        {
            get { return _SelectedEnvironmentDeviceModel; }
            set
            {
                if (SetPropertyValue(ref _SelectedEnvironmentDeviceModel, value, "SelectedEnvironmentDeviceModel"))
                {
                    if (value != null)
                    {
                        // AssemblyType holds a type name resolved at run time, and Activator needs
                        // a parameterless constructor. If the name cannot be resolved,
                        // Type.GetType returns null and CreateInstance throws. A type that is not
                        // an IEnvironmentDevice gives a null driver through the as cast.
                        Type assemlyType = Type.GetType(SelectedEnvironmentDeviceModel.AssemblyType);
                        environmentDevice = Activator.CreateInstance(assemlyType) as IEnvironmentDevice;
                        // The record's model changes only for a non-null selection; clearing the
                        // selection leaves the stored model in place.
                        Device.DeviceModelObject = value;
                    }
                    else
                    {
                        environmentDevice = null;
                    }
                    // Network capability is decided by the interface the driver implements. A null
                    // driver therefore counts as non-network.
                    INetworkEnvironmentDevice networkDevice = environmentDevice as INetworkEnvironmentDevice;
                    if (networkDevice != null)
                    {
                        IsNetworkEnvironmentDevice = true;
                        // Setting this to false also forces device-number mode through that
                        // property's setter.
                        IsSupportChangeNetworkNumberType = networkDevice.IsSupportMeasurementPoint;
                    }
                    else
                    {
                        IsNetworkEnvironmentDevice = false;
                    }
                }

            }
        }

        /// <summary>
        /// Selects which group of fields Verify checks, SaveCommunicationConfig writes and IsValid
        /// requires: platform URL, key and number when true, serial or socket settings when false.
        /// </summary>
        private bool _IsNetworkEnvironmentDevice = false;
        /// <summary>
        /// 是否支持网络方式的环境设备
        /// </summary>
        public bool IsNetworkEnvironmentDevice
        {
            get => _IsNetworkEnvironmentDevice;
            set => SetPropertyValue(ref _IsNetworkEnvironmentDevice, value, "IsNetworkEnvironmentDevice");
        }

        private List<CalibrationIntervalDateType> _CollectionIntervalTypeList;
        public List<CalibrationIntervalDateType> CollectionIntervalTypeList
        {
            get { return _CollectionIntervalTypeList; }
            set { SetPropertyValue(ref _CollectionIntervalTypeList, value, "CollectionIntervalTypeList"); }
        }

        private ObservableCollection<CommunicationMode> _CommunicationModeList;
        public ObservableCollection<CommunicationMode> CommunicationModeList
        {
            get { return _CommunicationModeList; }
            set { SetPropertyValue(ref _CommunicationModeList, value, "CommunicationModeList"); }
        }

        private CommunicationMode _SelectedCommunicationMode;
        public CommunicationMode SelectedCommunicationMode
        {
            get { return _SelectedCommunicationMode; }
            set
            {
                // Only the settings group of the chosen mode is shown.
                if (SetPropertyValue(ref _SelectedCommunicationMode, value, "SelectedCommunicationMode"))
                {
                    RaisePropertyChanged("SocketConfigVisibility");
                    RaisePropertyChanged("RS232ConfigVisibility");
                }

            }
        }

        private List<string> _SerialPortList;
        public List<string> SerialPortList
        {
            get { return _SerialPortList; }
            set { SetPropertyValue(ref _SerialPortList, value, "SerialPortList"); }

        }

        private string _SelectedSerialPort;
        public string SelectedSerialPort
        {
            get { return _SelectedSerialPort; }
            set
            {
                SetPropertyValue(ref _SelectedSerialPort, value, "SelectedSerialPort");
            }
        }

        private string _IPAddress;
        public string IPAddress
        {
            get { return _IPAddress; }
            set { SetPropertyValue(ref _IPAddress, value, "IPAddress"); }
        }

        private string _Port;
        public string Port
        {
            get { return _Port; }
            set { SetPropertyValue(ref _Port, value, "Port"); }
        }

        private string _NetworkDevicePlatformUrl;
        /// <summary>
        /// 网络环境设备平台地址
        /// </summary>
        public string NetworkDevicePlatformUrl
        {
            get { return _NetworkDevicePlatformUrl; }
            set { SetPropertyValue(ref _NetworkDevicePlatformUrl, value, "NetworkDevicePlatformUrl"); }
        }

        private string _NetworkDevicePlatformKey;
        /// <summary>
        /// 网络环境设备平台密钥
        /// </summary>
        public string NetworkDevicePlatformKey
        {
            get { return _NetworkDevicePlatformKey; }
            set { SetPropertyValue(ref _NetworkDevicePlatformKey, value, "NetworkDevicePlatformKey"); }
        }

        /// <summary>
        /// One field holds both kinds of number. SaveCommunicationConfig routes it to the serial
        /// number or to the measurement point according to IsNetworkDeviceNumber.
        /// </summary>
        private string _NetworkDeviceNumber;
        /// <summary>
        /// 网络环境设备编号(设备编号，测量位置编号，根据<see cref="IsNetworkDeviceNumber"/>决定)
        /// </summary>
        public string NetworkDeviceNumber
        {
            get { return _NetworkDeviceNumber; }
            set { SetPropertyValue(ref _NetworkDeviceNumber, value, "NetworkDeviceNumber"); }
        }

        private bool _IsNetworkDeviceNumber;
        /// <summary>
        /// 是否使用设备编号，而不是测量点编号
        /// </summary>
        public bool IsNetworkDeviceNumber
        {
            get { return _IsNetworkDeviceNumber; }
            set
            {
                // The label and tooltip below are refreshed on every assignment, even an unchanged
                // one, because the setter ignores SetPropertyValue's result.
                SetPropertyValue(ref _IsNetworkDeviceNumber, value, "IsNetworkDeviceNumber");
                if (_IsNetworkDeviceNumber)
                {
                    NetworkDeviceNumberText = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_PLATFORM_DEVICE_NUMBER");
                    // Passes the key of the opposite number kind alongside the switch text key, so
                    // the tooltip refers to the mode the button will switch to.
                    ChangeNumberTypeButtonToolTip = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_PLATFORM_SWITCH_NUMBER_TYPE",
                                                                                      "LANG_ENVIRONMENT_NETWORK_PLATFORM_MEASUREMENT_POINT_NUMBER");
                }
                else
                {
                    NetworkDeviceNumberText = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_PLATFORM_MEASUREMENT_POINT_NUMBER");
                    ChangeNumberTypeButtonToolTip = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_PLATFORM_SWITCH_NUMBER_TYPE",
                                                                                      "LANG_ENVIRONMENT_NETWORK_PLATFORM_DEVICE_NUMBER");
                }
            }
        }

        private bool _IsSupportChangeNetworkNumberType;
        /// <summary>
        /// 是否支持在设备编号和测量位置编号之间切换
        /// </summary>
        public bool IsSupportChangeNetworkNumberType
        {
            get { return _IsSupportChangeNetworkNumberType; }
            set
            {
                SetPropertyValue(ref _IsSupportChangeNetworkNumberType, value, "IsSupportChangeNetworkNumberType");
                // When the driver cannot switch number kinds, device-number mode is forced.
                if (!_IsSupportChangeNetworkNumberType)
                {
                    IsNetworkDeviceNumber = true;
                }
            }
        }

        private string _NetworkDeviceNumberText;
        /// <summary>
        /// 网络编号文本(设备编号或者测量点编号)
        /// </summary>
        public string NetworkDeviceNumberText
        {
            get { return _NetworkDeviceNumberText; }
            set { SetPropertyValue(ref _NetworkDeviceNumberText, value, "NetworkDeviceNumberText"); }
        }

        private string _ChangeNumberTypeButtonToolTip;
        /// <summary>
        /// 修改网络编号按钮的悬停文本
        /// </summary>
        public string ChangeNumberTypeButtonToolTip
        {
            get { return _ChangeNumberTypeButtonToolTip; }
            set { SetPropertyValue(ref _ChangeNumberTypeButtonToolTip, value, "ChangeNumberTypeButtonToolTip"); }
        }

        public Visibility RS232ConfigVisibility
        {
            get
            {
                // Compares by ID rather than by instance.
                if (SelectedCommunicationMode != null
                    && SelectedCommunicationMode.ID == CommunicationMode.SerialPort.ID)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        public Visibility SocketConfigVisibility
        {
            get
            {
                if (SelectedCommunicationMode != null
                    && SelectedCommunicationMode.ID == CommunicationMode.Network.ID)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 温度单位选择的可见性
        /// </summary>
        public Visibility TemperatureUnitVisibility
        {
            get
            {
                // Temperature units apply to TAndH and TAndHAndBP; Save uses the same rule when
                // writing TemperatureUnit.
                if (SelectedEnvironmentDeviceType != null
                    && (SelectedEnvironmentDeviceType.ID == EnvironmentDeviceType.TAndH.ID
                    || SelectedEnvironmentDeviceType.ID == EnvironmentDeviceType.TAndHAndBP.ID))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 大气压单位选择的可见性
        /// </summary>
        public Visibility AtomsphereUnitVisibility
        {
            get
            {
                // Pressure units apply to BP and TAndHAndBP, matching the rule Save uses for
                // AtmosphereUnit.
                if (SelectedEnvironmentDeviceType != null
                    && (SelectedEnvironmentDeviceType.ID == EnvironmentDeviceType.BP.ID
                    || SelectedEnvironmentDeviceType.ID == EnvironmentDeviceType.TAndHAndBP.ID))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }

        }

        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); }

        }

        private Unit _SelectedTemperatureUnit;
        public Unit SelectedTemperatureUnit
        {
            get { return _SelectedTemperatureUnit; }
            set
            {
                SetPropertyValue(ref _SelectedTemperatureUnit, value, "SelectedTemperatureUnit");
            }
        }

        private List<Unit> _AtmosphereUnitList;
        public List<Unit> AtmosphereUnitList
        {
            get { return _AtmosphereUnitList; }
            set { SetPropertyValue(ref _AtmosphereUnitList, value, "AtmosphereUnitList"); }

        }

        private Unit _SelectedAtmosphereUnit;
        public Unit SelectedAtmosphereUnit
        {
            get { return _SelectedAtmosphereUnit; }
            set
            {
                SetPropertyValue(ref _SelectedAtmosphereUnit, value, "SelectedAtmosphereUnit");
            }
        }


        /// <summary>
        /// 触发温度小数位更新通讯格式
        /// </summary>
        public IDelegateCommand TemperatureDecimalDigitsChangedCommand { get; set; }

        /// <summary>
        /// 触发湿度小数位更新通讯格式
        /// </summary>
        public IDelegateCommand HumidityDecimalDigitsChangedCommand { get; set; }

        /// <summary>
        /// 触发气压小数位更新通讯格式
        /// </summary>
        public IDelegateCommand BarometricDecimalDigitsChangedCommand { get; set; }


        /// <summary>
        /// 温度修正格式化字符
        /// </summary>
        private string _TemperatureCorrectionFormat;
        /// <summary>
        /// Built by GetCorrectionFormat from the record's decimal digits. The DecimalDigitsChanged
        /// commands rebuild it, for example 2 digits gives "0.00".
        /// </summary>
        public string TemperatureCorrectionFormat
        {
            get { return _TemperatureCorrectionFormat; }
            set { SetPropertyValue(ref _TemperatureCorrectionFormat, value, () => TemperatureCorrectionFormat); }
        }


        /// <summary>
        /// 湿度修正格式化字符
        /// </summary>
        private string _HumidityCorrectionFormat;
        public string HumidityCorrectionFormat
        {
            get { return _HumidityCorrectionFormat; }
            set { SetPropertyValue(ref _HumidityCorrectionFormat, value, () => HumidityCorrectionFormat); }
        }

        /// <summary>
        /// 气压修正格式化字符
        /// </summary>
        private string _BarometricCorrectionFormat;
        public string BarometricCorrectionFormat
        {
            get { return _BarometricCorrectionFormat; }
            set { SetPropertyValue(ref _BarometricCorrectionFormat, value, () => BarometricCorrectionFormat); }
        }

        /// <summary>
        /// 更改网络编号
        /// </summary>
        public IDelegateCommand ChangeNumberTypeCommand { get; set; }

        /// <summary>
        /// Filled by MEF composition; ConfigSerialPort uses it to show the serial settings dialog.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// The driver instance for the selected model, replaced each time the model changes.
        /// Verify, SaveCommunicationConfig and ConfigSerialPort all act on it.
        /// </summary>
        IEnvironmentDevice environmentDevice;
        /// <summary>
        /// RS232通讯配置
        /// </summary>
        SerialPortConfig _SerialPortConfig;

        /// <summary>
        /// The key under which this dialog stores its device, fixed at construction.
        /// </summary>
        EnvironmentDeviceType ShowEnvironmentDeviceType;
        /// <summary>
        /// All configured devices keyed by type ID. It is loaded whole and written back whole, so
        /// the entries for the other keys survive a save.
        /// </summary>
        Dictionary<byte, EnvironmentDeviceInfo> EnvironmentDeviceInfos;


        /// <summary>
        /// Reset at the start of every Verify and set true only when the probe finds the device.
        /// </summary>
        public bool _OnLine = false;
        public bool OnLine
        {
            get { return _OnLine; }
            set { SetPropertyValue(ref _OnLine, value, () => OnLine); }
        }



        public EnvironmentDeviceManagementViewModel(EnvironmentDeviceType deviceType)
        {
            ShowEnvironmentDeviceType = deviceType;
            // A TAndH request offers TAndH or TAndHAndBP. Any other type is treated as the
            // barometric case and offers BP or TAndHAndBP, so the combined type is reachable from
            // either dialog.
            if (ShowEnvironmentDeviceType.ID == EnvironmentDeviceType.TAndH.ID)
            {
                Title = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_CONFIG_TEMPERATURE_HUMIDITY_GAUGE");
                EnvironmentDeviceTypeList = new List<EnvironmentDeviceType>() { EnvironmentDeviceType.TAndH, EnvironmentDeviceType.TAndHAndBP };
            }
            else
            {
                Title = LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_CONFIG_BAROMETRICPRESSURE_GAUGE");
                EnvironmentDeviceTypeList = new List<EnvironmentDeviceType>() { EnvironmentDeviceType.BP, EnvironmentDeviceType.TAndHAndBP };
            }
            OKCommand = new DelegateCommand(Save, () => CanSave);
            VerifyCommand = new DelegateCommand(Verify);
            SerialPortConfigCommand = new DelegateCommand(ConfigSerialPort);
            TemperatureDecimalDigitsChangedCommand = new DelegateCommand(TemperatureDecimalDigitsChanged);
            HumidityDecimalDigitsChangedCommand = new DelegateCommand(HumidityDecimalDigitsChanged);
            BarometricDecimalDigitsChangedCommand = new DelegateCommand(BarometricDecimalDigitsChanged);
            ChangeNumberTypeCommand = new DelegateCommand(ChangeNumberType);

            // Network comes first, so it becomes the default mode for a new device.
            CommunicationModeList = new ObservableCollection<CommunicationMode>() { CommunicationMode.Network, CommunicationMode.SerialPort };
            // Port names are read once here; ports attached later appear only when the dialog is
            // reopened.
            SerialPortList = new List<string>(System.IO.Ports.SerialPort.GetPortNames());
            TemperatureUnitList = Unit.GetTemperatureUnits();
            AtmosphereUnitList = Unit.GetPressureUnits();

            // Runs last because it selects items from the lists built above.
            LoadEnvironmentDevice();
        }




        private void LoadEnvironmentDevice()
        {
            // If loading fails, Device stays null and the new-device branch below supplies
            // defaults.
            if (MyEnvironmentMonitorService.Instance.LoadEnvironmentDeviceFromConfigFile(out EnvironmentDeviceInfos))
            {
                if (EnvironmentDeviceInfos.ContainsKey(ShowEnvironmentDeviceType.ID))
                {
                    Device = EnvironmentDeviceInfos[ShowEnvironmentDeviceType.ID];
                }
            }

            if (Device != null)
            {
                // Setting the type cascades into model selection and driver creation.
                // IsNetworkEnvironmentDevice is therefore already decided when the branch below
                // tests it.
                SelectedEnvironmentDeviceType = Device.DeviceTypeObject;
                SelectedTemperatureUnit = Unit.GetUnit(Device.TemperatureUnit);
                // Records without a pressure unit default to kPa.
                SelectedAtmosphereUnit = string.IsNullOrEmpty(Device.AtmosphereUnit) ? PressureUnit.kPa : Unit.GetUnit(Device.AtmosphereUnit);

                if (IsNetworkEnvironmentDevice)
                {
                    NetworkDevicePlatformUrl = Device.PlatformUrl;
                    NetworkDevicePlatformKey = Device.PlatformKey;

                    // An empty measurement point means the stored number is a device number held
                    // in SerialNumber.
                    if (string.IsNullOrEmpty(Device.UsingPoint))
                    {
                        IsNetworkDeviceNumber = true;
                        NetworkDeviceNumber = Device.SerialNumber;
                    }
                    else
                    {
                        IsNetworkDeviceNumber = false;
                        NetworkDeviceNumber = Device.UsingPoint;
                    }
                }
                else
                {
                    // The communication settings are persisted as XML in CommConfigXML and parsed
                    // back here.
                    if (!string.IsNullOrEmpty(Device.CommConfigXML)) Device.CurrentCommunicationConfig = CommunicationConfiguration.LoadConfig(Device.CommConfigXML);
                    if (Device.CurrentCommunicationConfig != null)
                    {
                        // The mode is resolved from its ID through CommunicationMode.Parse rather
                        // than taken from the parsed object.
                        SelectedCommunicationMode = CommunicationMode.Parse(Device.CurrentCommunicationConfig.CommunicationMode.ID);
                        SelectedSerialPort = Device.CurrentCommunicationConfig.SerialPort;
                        IPAddress = Device.CurrentCommunicationConfig.IPAddress;
                        Port = Device.CurrentCommunicationConfig.Port;
                        // Kept in a field so that ConfigSerialPort can edit it and
                        // SaveCommunicationConfig can write it back.
                        _SerialPortConfig = Device.CurrentCommunicationConfig.SerialPortConfig;
                    }
                }
            }
            else
            {
                // New device defaults: enabled, collection interval 60, first mode (Network),
                // first serial port when any exist, the global ambient temperature unit, kPa, and
                // device-number mode.
                Device = new EnvironmentDeviceInfo();
                SelectedEnvironmentDeviceType = EnvironmentDeviceTypeList.FirstOrDefault();
                Device.IsEnable = true;
                Device.CollectionInterval = 60;
                SelectedCommunicationMode = CommunicationModeList[0];
                if (SerialPortList != null && SerialPortList.Count > 0) SelectedSerialPort = SerialPortList[0];
                SelectedTemperatureUnit = GlobalParam.Instance.AmbientTemperatureUnit;
                SelectedAtmosphereUnit = PressureUnit.kPa;
                IsNetworkDeviceNumber = true;
            }

            // Formats are built after either branch, so new records get them from their default
            // digit counts.
            TemperatureCorrectionFormat = GetCorrectionFormat(Device.TemperatureDecimalDigits);
            HumidityCorrectionFormat = GetCorrectionFormat(Device.HumidityDecimalDigits);
            BarometricCorrectionFormat = GetCorrectionFormat(Device.BarometricDecimalDigits);
        }

        private void Verify()
        {
            INetworkEnvironmentDevice networkDevice = null;
            OnLine = false;
            // Probing needs both a model and the driver created from it.
            if (environmentDevice == null || SelectedEnvironmentDeviceModel == null)
            {
                ACalMessageBox.ShowWarning(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"),
                                            LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_SELECT_DEVICEMODEL"));
                return;
            }
            string message = "";
            // In network mode each missing field's label is appended with a trailing comma, then
            // trimmed. Missing URL and key give the failure title, a newline, then "URL,key".
            if (IsNetworkEnvironmentDevice)
            {
                if (string.IsNullOrEmpty(NetworkDevicePlatformUrl))
                {
                    message += LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_PLATFORM_URL") + ",";
                }

                if (string.IsNullOrEmpty(NetworkDevicePlatformKey))
                {
                    message += LanguageHelper.Instance.GetString("LANG_ENVIRONMENT_NETWORK_PLATFORM_KEY") + ",";
                }

                if (string.IsNullOrEmpty(NetworkDeviceNumber))
                {
                    message += NetworkDeviceNumberText + ",";
                }

                if (!string.IsNullOrEmpty(message))
                {
                    message = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONNOTPASS") + Environment.NewLine
                            + message.TrimEnd(',');
                }
            }
            else
            {
                // Serial mode needs a port name and, when the record has no serial settings, loads
                // defaults by the driver's DeviceID.
                if (SelectedCommunicationMode == CommunicationMode.SerialPort)
                {
                    if (string.IsNullOrEmpty(SelectedSerialPort))
                    {
                        message = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SERIALPORTCANNOTBEEMPTY");
                    }
                    if (Device.CurrentCommunicationConfig.SerialPortConfig == null)
                    {
                        this._SerialPortConfig = Device.CurrentCommunicationConfig.SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(environmentDevice.DeviceID);
                    }
                }
                else if (SelectedCommunicationMode == CommunicationMode.Network)
                {
                    // Socket mode requires both values, then checks that the address parses as an
                    // IP address and the port as an int, joining each message with CRLF.
                    if (string.IsNullOrEmpty(IPAddress) || string.IsNullOrEmpty(Port))
                    {
                        message = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_IPORSERIALPORTCANNOTBEEMPTY");
                    }
                    else
                    {
                        IPAddress address;
                        if (!System.Net.IPAddress.TryParse(IPAddress, out address))
                        {
                            message += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_IPADDRESSFORMATINCORRECT") + "\r\n";
                        }

                        int port;
                        if (!int.TryParse(Port, out port))
                        {
                            message += LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_PORTNUMBERFORMATINCORRECT") + "\r\n";
                        }
                    }
                }
            }

            // Any collected message stops verification before the driver is touched.
            if (!string.IsNullOrEmpty(message))
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"), message);
                return;
            }
            try
            {
                // Copies the fields into Device and into the driver first, so
                // InitializeCommunication sees the edited settings.
                SaveCommunicationConfig();
                environmentDevice.InitializeCommunication(_Device.CurrentCommunicationConfig);
                environmentDevice.Open();
                if (environmentDevice.DeviceCommInstance != null)
                {
                    // Retries are turned off during the probe, so a missing device fails on the
                    // first attempt; the finally block sets the count to 2 afterwards.
                    environmentDevice.DeviceCommInstance.RetryCount = 0;
                }

                // On success, the code read from the device replaces the record's serial number.
                // That serial number is what IsValid requires for non-network devices.
                if (environmentDevice.IsExist())
                {
                    Device.SerialNumber = environmentDevice.GetDeviceCode();
                    OnLine = true;
                    if (IsNetworkEnvironmentDevice
                        && (networkDevice = environmentDevice as INetworkEnvironmentDevice) != null
                        && networkDevice.CollectionInterval.HasValue)
                    {
                        // The interval reported by a network driver is floored at 10. For example,
                        // 5 becomes 10 and 30 stays 30.
                        if (networkDevice.CollectionInterval.Value >= 10)
                        {
                            Device.CollectionInterval = networkDevice.CollectionInterval.Value;
                        }
                        else
                        {
                            Device.CollectionInterval = 10;
                        }
                    }
                    ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICECONNECTED");
                }
                else
                {
                    string toolTip = string.Empty;
                    if (IsNetworkEnvironmentDevice)
                    {
                        // A network driver's last message, when present, replaces the generic "not
                        // connected" text.
                        toolTip = (environmentDevice as INetworkEnvironmentDevice).GetLastMessage();
                    }
                    if (string.IsNullOrEmpty(toolTip))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_DEVICEUNCONNECTED");
                    }
                    else
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE"), toolTip);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while configuring or probing is logged and reported as a failed
                // verification.
                Cal2Logger.Instance.Exception(ex);
                ACalMessageBox.ShowResxInfo("LANG_MODULES_TESTSOLUTION_VERIFICATIONDEVICE", "LANG_MODULES_TESTSOLUTION_VERIFYFAILED");
            }
            finally
            {
                // The driver is always closed and its retry count restored; errors while closing
                // are discarded so they cannot replace the outcome already shown.
                try
                {
                    environmentDevice.Close();
                    if (environmentDevice.DeviceCommInstance != null)
                    {
                        environmentDevice.DeviceCommInstance.RetryCount = 2;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 通讯配置
        /// </summary>
        public void SaveCommunicationConfig()
        {
            // The chained assignments write each value to the record and to the network driver at
            // once.
            if (IsNetworkEnvironmentDevice)
            {
                string property;
                Device.PlatformUrl = (environmentDevice as INetworkEnvironmentDevice).PlatformUrl = property = NetworkDevicePlatformUrl;
                Device.PlatformKey = (environmentDevice as INetworkEnvironmentDevice).PlatformKey = property = NetworkDevicePlatformKey;
                // The number goes to SerialNumber and UsingDevice in device-number mode, or to
                // UsingPoint on both in measurement-point mode.
                if (IsNetworkDeviceNumber)
                {
                    Device.SerialNumber = (environmentDevice as INetworkEnvironmentDevice).UsingDevice = property = NetworkDeviceNumber;
                }
                else
                {
                    Device.UsingPoint = (environmentDevice as INetworkEnvironmentDevice).UsingPoint = property = NetworkDeviceNumber;
                }
            }
            else
            {
                // A record without settings gets a fresh configuration before the fields are
                // copied in.
                if (Device.CurrentCommunicationConfig == null) Device.CurrentCommunicationConfig = new CommunicationConfiguration();
                Device.CurrentCommunicationConfig.CommunicationMode = SelectedCommunicationMode;
                Device.CurrentCommunicationConfig.SerialPort = SelectedSerialPort;
                Device.CurrentCommunicationConfig.IPAddress = IPAddress;
                Device.CurrentCommunicationConfig.Port = Port;
                Device.CurrentCommunicationConfig.SerialPortConfig = _SerialPortConfig;
            }

            // Runs in both branches, so the XML always reflects CurrentCommunicationConfig when
            // Save persists the record.
            Device.CommConfigXML = Device.CurrentCommunicationConfig.BuildXML();
        }

        private void ConfigSerialPort()
        {
            // Serial defaults are keyed by the driver's DeviceID, so nothing happens until a model
            // is chosen.
            if (environmentDevice == null) return;

            SerialPortConfig config = new SerialPortConfig();
            if (_SerialPortConfig == null)
            {
                string deviceId = environmentDevice.DeviceID;
                _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig(deviceId);
            }
            config = _SerialPortConfig;

            // The dialog edits the held settings through its own view model.
            var serialPortConfigViewModel = new SerialProtConfigViewModel(config)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_SERIALPORTCONFIG")
            };

            var result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_SerialPortConfigView", serialPortConfigViewModel);
            // The edited settings are taken only when the dialog returns true; cancel keeps the
            // previous ones.
            if (result.HasValue && result.Value)
            {
                _SerialPortConfig = serialPortConfigViewModel.SerialPortConfig;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            try
            {
                // The creation date is stamped only for records that report IsNew.
                if (Device.IsNew) Device.CreateDate = DateTime.Now;

                SaveCommunicationConfig();
                Device.UpdateDate = DateTime.Now;
                Device.DeviceTypeObject = SelectedEnvironmentDeviceType;
                Device.DeviceModelObject = SelectedEnvironmentDeviceModel;
                // Both units are cleared first, then set only for the quantities the type
                // measures. For example, a BP device saves an empty temperature unit and the
                // chosen pressure unit.
                Device.TemperatureUnit = Device.AtmosphereUnit = "";
                if (Device.DeviceTypeObject.ID == EnvironmentDeviceType.TAndH.ID || Device.DeviceTypeObject.ID == EnvironmentDeviceType.TAndHAndBP.ID) Device.TemperatureUnit = SelectedTemperatureUnit.Name;
                if (Device.DeviceTypeObject.ID == EnvironmentDeviceType.BP.ID || Device.DeviceTypeObject.ID == EnvironmentDeviceType.TAndHAndBP.ID) Device.AtmosphereUnit = SelectedAtmosphereUnit.Name;
                // A GUID is assigned when the record has no ID. The sharing and removal logic in
                // UpdateEnvironmentDeviceInfos matches records by DeviceID.
                if (string.IsNullOrEmpty(Device.DeviceID))
                {
                    Device.DeviceID = Guid.NewGuid().ToString();
                }
                // The whole collection is persisted, and the dialog closes with the service's
                // result. An exception leaves it open through ExceptionHelper.
                UpdateEnvironmentDeviceInfos();
                bool isSuccess = MyEnvironmentMonitorService.Instance.UpdateMyEnvironmentDevice(EnvironmentDeviceInfos);
                RaiseCloseRequest(isSuccess);
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Stores the record under the requested key. A combined TAndHAndBP record is then offered
        /// to the TAndH and BP keys, while any other type withdraws this record from those keys.
        /// </summary>
        private void UpdateEnvironmentDeviceInfos()
        {
            if (EnvironmentDeviceInfos == null)
            {
                EnvironmentDeviceInfos = new Dictionary<byte, EnvironmentDeviceInfo>();
            }
            if (EnvironmentDeviceInfos.ContainsKey(ShowEnvironmentDeviceType.ID))
            {
                EnvironmentDeviceInfos[ShowEnvironmentDeviceType.ID] = Device;
            }
            else
            {
                EnvironmentDeviceInfos.Add(ShowEnvironmentDeviceType.ID, Device);
            }
            // Example: opened as TAndH and saved as TAndHAndBP. The TAndH key is skipped as its
            // own key, and the BP key gains this same object when empty.
            if (Device.DeviceTypeObject.ID == EnvironmentDeviceType.TAndHAndBP.ID)
            {
                JudgeUseSameDevice(EnvironmentDeviceType.TAndH);
                JudgeUseSameDevice(EnvironmentDeviceType.BP);
            }
            else
            {
                JudgeRemoveDevice(EnvironmentDeviceType.TAndH);
                JudgeRemoveDevice(EnvironmentDeviceType.BP);
            }
        }

        /// <summary>
        /// Shares the combined record with another key. An empty key receives it, and an entry
        /// matching by DeviceID or SerialNumber is replaced. A different gauge already stored there
        /// is kept.
        /// </summary>
        private void JudgeUseSameDevice(EnvironmentDeviceType deviceType)
        {
            if (deviceType.ID == ShowEnvironmentDeviceType.ID)
            {
                return;
            }
            if (EnvironmentDeviceInfos.ContainsKey(deviceType.ID))
            {
                if (EnvironmentDeviceInfos[deviceType.ID].DeviceID == Device.DeviceID
                    || EnvironmentDeviceInfos[deviceType.ID].SerialNumber == Device.SerialNumber)
                {
                    // The record adopts the existing entry's ID, so both keys hold one object with
                    // one ID.
                    Device.DeviceID = EnvironmentDeviceInfos[deviceType.ID].DeviceID;
                    EnvironmentDeviceInfos[deviceType.ID] = Device;
                }
            }
            else
            {
                EnvironmentDeviceInfos.Add(deviceType.ID, Device);
            }
        }

        /// <summary>
        /// Removes the other key's entry only when it carries this record's DeviceID, so a separate
        /// gauge stored there survives. For example, a combined device changed back to TAndH is
        /// dropped from the BP key.
        /// </summary>
        private void JudgeRemoveDevice(EnvironmentDeviceType deviceType)
        {
            if (deviceType.ID == ShowEnvironmentDeviceType.ID)
            {
                return;
            }
            if (EnvironmentDeviceInfos.ContainsKey(deviceType.ID) && EnvironmentDeviceInfos[deviceType.ID].DeviceID == Device.DeviceID)
            {
                EnvironmentDeviceInfos.Remove(deviceType.ID);
            }
        }

        void SetDeviceName(bool isForce = false)
        {
            // Because && binds tighter than ||, isForce alone is enough to rebuild the name. The
            // name is the type name followed by the model name.
            if (Device != null && string.IsNullOrEmpty(Device.Name) || isForce)
            {
                Device.Name = $"{Device.DeviceTypeObject?.Name}{Device.DeviceModelObject?.Name}";
            }
        }

        internal bool IsValid()
        {
            // Network mode checks the URL and key stored on the record, which
            // SaveCommunicationConfig copies from the edit fields, together with the number field
            // itself.
            if (IsNetworkEnvironmentDevice)
            {
                if (string.IsNullOrEmpty(Device.PlatformUrl) || string.IsNullOrEmpty(Device.PlatformKey)
                        || string.IsNullOrEmpty(NetworkDeviceNumber))
                    return false;
                if (Device.DeviceTypeObject == null)
                    return false;
            }
            else
            {
                // In this mode, the code here sets SerialNumber only from a successful Verify, so
                // a new non-network device cannot be saved until it has been verified.
                if (string.IsNullOrEmpty(Device.SerialNumber))
                    return false;
                if (Device.DeviceTypeObject == null)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// 更新温度通讯格式
        /// </summary>
        void TemperatureDecimalDigitsChanged()
        {
            // The view calls these after editing a digit count, so the format follows the record's
            // current value.
            TemperatureCorrectionFormat = GetCorrectionFormat(Device.TemperatureDecimalDigits);
        }
        /// <summary>
        ///更新湿度通讯格式
        /// </summary>
        void HumidityDecimalDigitsChanged()
        {
            HumidityCorrectionFormat = GetCorrectionFormat(Device.HumidityDecimalDigits);
        }
        /// <summary>
        ///更新气压通讯格式
        /// </summary>
        void BarometricDecimalDigitsChanged()
        {
            BarometricCorrectionFormat = GetCorrectionFormat(Device.BarometricDecimalDigits);
        }

        /// <summary>
        /// 更改网络编号
        /// </summary>
        void ChangeNumberType()
        {
            // Flips between device number and measurement point; the setter updates the label and
            // tooltip.
            IsNetworkDeviceNumber = !IsNetworkDeviceNumber;
        }

        /// <summary>
        /// Builds a numeric format with a fixed number of decimals, for example 3 gives "0.000".
        /// Zero or negative counts give "0".
        /// </summary>
        private string GetCorrectionFormat(int decimalDigits)
        {
            if (decimalDigits > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("0.");
                for (int i = 0; i < decimalDigits; i++)
                {
                    sb.Append("0");
                }
                return sb.ToString();
            }
            else
                return "0";
        }

        /// <summary>
        /// 弹出配置窗口
        /// </summary>
        public static bool Show(Window parentWnd, EnvironmentDeviceType deviceType)
        {
            // A fresh view model per call, so every opening reloads the configuration from the
            // service.
            EnvironmentDeviceManagementViewModel env = new EnvironmentDeviceManagementViewModel(deviceType);

            IUIVisualizer uiVisualizer = ServiceLocator.Instance.Resolve<IUIVisualizer>();
            bool? result = null;
            if (parentWnd == null)
            {
                // Without a parent window the dialog is shown without an owner.
                result = uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_EnvironmentDeviceManagementView", env);
            }
            else
            {
                result = uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_EnvironmentDeviceManagementView",
                    env,
                    parentWnd);
            }
            // A null dialog result counts as not saved, so only an explicit true returns true.
            return result.HasValue && result.Value;
        }
    }
}
