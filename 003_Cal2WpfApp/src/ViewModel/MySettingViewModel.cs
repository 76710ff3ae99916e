/*
 * Backs the My Settings dialog. It loads the barcode scanner, label maker, serial port, USB
 * Vid/Pid, audio and general option values from the INI settings file, the SystemSet records,
 * GlobalParam and an XML USB device table, and exposes them as bindable properties. Several
 * setters also switch panel visibility and reload Vid and Pid, so the order of assignments in the
 * constructor decides which source wins. Save turns the selections into concrete scanner and maker
 * instances, registers them with their providers, broadcasts type messages and writes everything
 * back. The other commands open print, audio, database backup, restore, compression and folder
 * dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Communications;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.App.Views;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Device.Xenon1900;
using Cal2.Device.MS1690;
using Cal2.Device.Interfaces.BarCodeScanner;
using Cal2.Device.SerialPortScanner;
using Cal2.Device.WebCamScanner;
using Cal2.Util;
using Cal2.Device.Interfaces.BarCodeMaker;
using Cal2.Device.BrotherLabelPrint;
using Cal2.Device.CommonLabelPrinter;
using System.Collections.ObjectModel;
using System.Resources;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Business.Views;
using System.Xml;
using System.Windows.Controls;
using Cal2.MetrologyBase.BarcodeMaker;
using MakerType = Cal2.MetrologyBase.BarcodeMaker.MakerType;
using Cal2.Device.USBKeyboard;
using Cal2.Device.XenonHID;
using ComboBox = System.Windows.Controls.ComboBox;
using System.Xml.XPath;
using Cal2.Device.IntermecPF8t;
using Cal2.Device.IntermecPC43t;
using Selbera.IO.USB;

namespace Cal2.Wpf.App.ViewModel
{
    /// <summary>
    /// Exported under the key Cal2_MySettingViewModel. The constructor reads all current settings.
    /// Save and Recover end the dialog through RaiseCloseRequest(true), while Cancel passes false.
    /// </summary>
    [ExportViewModel("Cal2_MySettingViewModel")]
    public class MySettingViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        private HIDManager hids = null;
        #region 公共属性

        /// <summary>
        /// 根据传进来的不同参数，显示对应不同的菜单名称。
        /// </summary>
        private string _title;
        /// <summary>
        /// Set once in the constructor from the localized home-page string. The setter raises Title
        /// change on every assignment, even when the text is the same.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                this.RaisePropertyChanged("Title");
            }
        }
        #region 条码枪
        /// <summary>
        /// Holds the scanner record that SystemSetDAO returns for this ClientID. Its Value is
        /// replaced by the INI ScannerSetting entry when that entry parses. The setter raises no
        /// change notification, and the record is only read in the constructor to pick the first
        /// scanner selection.
        /// </summary>
        private SystemSet _ScannerTypeSet;
        /// <summary>
        /// 条码枪设置
        /// </summary>
        public SystemSet ScannerTypeSet
        {
            get
            {
                return _ScannerTypeSet;
            }
            set
            {
                _ScannerTypeSet = value;
            }
        }
        /// <summary>
        /// Holds the stored maker record for this ClientID, or null when none exists. Save updates
        /// its Value and hands it back to SystemSetDAO, or builds a new record when it is null.
        /// </summary>
        private SystemSet _MakerTypeSet;
        /// <summary>
        /// 打印机设置
        /// </summary>
        public SystemSet MakerTypeSet
        {
            get
            {
                return _MakerTypeSet;
            }
            set
            {
                _MakerTypeSet = value;
            }
        }

        /// <summary>
        /// Options for the top-level scanner choice. Its first entry is the fallback when neither a
        /// stored record nor a parsable INI value exists.
        /// </summary>
        private ObservableCollection<ScannerType> _ScannerTypeList;
        /// <summary>
        /// 全部条码枪列表
        /// </summary>
        public ObservableCollection<ScannerType> ScannerTypeList
        {
            get
            {
                return _ScannerTypeList;
            }
            set
            {
                SetPropertyValue(ref _ScannerTypeList, value, "ScannerTypeList");
            }
        }

        /// <summary>
        /// HID models offered for USB scanners. LoadUsbScannerConfig matches XML element names
        /// against this list, so the list must be filled before the USB table is loaded.
        /// </summary>
        private ObservableCollection<HIDScannerType> _HIDModeScannerTypeList;
        /// <summary>
        /// HID型式
        /// </summary>
        public ObservableCollection<HIDScannerType> HIDModeScannerTypeList
        {
            get
            {
                return _HIDModeScannerTypeList;
            }
            set
            {
                SetPropertyValue(ref _HIDModeScannerTypeList, value, "HIDModeScannerTypeList");
            }
        }

        /// <summary>
        /// Models offered when the scanner group is SerialPortDevice. The chosen model is held in
        /// CurrectPortScannerType.
        /// </summary>
        private ObservableCollection<ScannerType> _SerialPortScannerTypeList;
        /// <summary>
        /// 串口扫描枪
        /// </summary>
        public ObservableCollection<ScannerType> SerialPortScannerTypeList
        {
            get
            {
                return _SerialPortScannerTypeList;
            }
            set
            {
                SetPropertyValue(ref _SerialPortScannerTypeList, value, "SerialPortScannerTypeList");
            }
        }

        /// <summary>
        /// Defaults to MS1690, so a serial-port group with no stored model resolves to MS1690 in
        /// Save.
        /// </summary>
        private ScannerType _CurrectPortScannerType = ScannerType.MS1690;


        public ScannerType CurrectPortScannerType
        {
            get
            {
                return _CurrectPortScannerType;
            }
            set
            {
                // The code after this line runs on every assignment, even one that repeats the
                // current value. Only the generic SerialPortScanner shows the port and framing
                // panel. Picking it rereads the live port list and the saved port settings through
                // InitializeSerialPortConfig.
                SetPropertyValue(ref _CurrectPortScannerType, value, "CurrectPortScannerType");
                if (value == ScannerType.SerialPortScanner)
                {
                    SerialPortVisibility = Visibility.Visible;
                    InitializeSerialPortConfig();
                }
                else
                {
                    SerialPortVisibility = Visibility.Collapsed;
                }

            }
        }

        private ScannerType _CurrectScannerType;
        /// <summary>
        /// 当前选取条码枪类型 设置
        /// </summary>
        public ScannerType CurrectScannerType
        {
            get
            {
                return _CurrectScannerType;
            }
            set
            {
                // The branches below run on every assignment. USBDevice shows the USB combo box,
                // SerialPortDevice shows the serial-model combo box, and any other value hides
                // both. Hidden keeps a control's layout space, while Collapsed gives it up.
                SetPropertyValue(ref _CurrectScannerType, value, "CurrectScannerType");             
                if (value == ScannerType.USBDevice)
                {
                    IsShowUSBCombox = Visibility.Visible;
                    IsShowSerialportCombox = Visibility.Hidden;
                    SerialPortVisibility = Visibility.Collapsed;
                    // This panel is collapsed only briefly. Setting CurrectHIDScannerType two
                    // lines on runs that setter, which makes the USB panel visible again.
                    USBDevVisibility = Visibility.Collapsed;
                    HIDBarCodeImageVisibility = Visibility.Collapsed;
                    // The saved HID model is reread from the INI. A missing or unrecognized name
                    // parses to Unknown and falls back to Xenon1900, so the HID setter always
                    // receives a real model.
                    string strModee = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "XenonType");
                    CurrectHIDScannerType = HIDScannerType.Parse(strModee);
                    if (CurrectHIDScannerType.TypeID == HIDScannerType.Unknown.TypeID)
                        CurrectHIDScannerType = HIDScannerType.Xenon1900;

                    //从配置文件里面读取USB设备
                    string usbCurrentDevice = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBDeviceSetting", "UsbDeviceTypeName");
                    // The USB mode is reread as well, and it replaces CurrentUSBType only when it
                    // parses. That setter then refreshes Vid and Pid from the XML table.
                    ScannerType scannerType = ScannerType.Parse(usbCurrentDevice);
                    if (scannerType != ScannerType.Unknown)
                    {
                        CurrentUSBType = scannerType;
                    }
                }
                else if(value==ScannerType.SerialPortDevice)
                {
                    // In the serial group the model combo box appears. The detailed port panel
                    // waits until CurrectPortScannerType becomes SerialPortScanner.
                    IsShowSerialportCombox = Visibility.Visible;

                    IsShowUSBCombox = Visibility.Hidden;
                    HIDBarCodeImageVisibility = Visibility.Collapsed;
                    SerialPortVisibility = Visibility.Collapsed;
                    USBDevVisibility = Visibility.Collapsed;
                }
                else
                {
                    // Any other choice, such as UnEnable or WebCamScanner, needs no further
                    // settings, so every sub-panel is hidden.
                    HIDBarCodeImageVisibility = Visibility.Collapsed;
                    SerialPortVisibility = Visibility.Collapsed;
                    USBDevVisibility = Visibility.Collapsed;
                    IsShowUSBCombox = Visibility.Hidden;
                    IsShowSerialportCombox = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Starts as Unknown. The constructor's first CurrentUSBType assignment sees this value
        /// when it looks up the XML table.
        /// </summary>
        private HIDScannerType _CurrectHIDScannerType = HIDScannerType.Unknown;
        /// <summary>
        /// 当前选中HID类型
        /// </summary>
        public HIDScannerType CurrectHIDScannerType
        {
            get
            {
                return _CurrectHIDScannerType;
            }
            set
            {
                // Vid and Pid are rebuilt on every assignment. The INI section depends on
                // CurrentUSBType: Xenon_HID reads DefaultHIDXenonSetting, and any other mode reads
                // DefaultUSBKeyboardSetting.
                SetPropertyValue(ref _CurrectHIDScannerType, value, "CurrectHIDScannerType");
                //切换为HID设置后
                USBDevVisibility = Visibility.Visible;

                string strVid = string.Empty;
                string strPid = string.Empty;
                if (CurrentUSBType == ScannerType.Xenon_HID)
                {
                    strVid = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "Vid");
                    strPid = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "Pid");
                }
                else
                {
                    strVid = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBKeyboardSetting", "Vid");
                    strPid = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBKeyboardSetting", "Pid");
                }
                // These fallbacks are used when an INI key is empty. INI values are decimal text.
                // A non-empty value that fails UInt16.TryParse sets the variable to 0, because
                // TryParse writes 0 on failure. Text such as 70000 fails because it is above the
                // UInt16 range.
                UInt16 vid = 0x0E6A;
                UInt16 pid = 0x030F;
                if (!string.IsNullOrEmpty(strVid))
                    UInt16.TryParse(strVid, out vid);
                if (!string.IsNullOrEmpty(strPid))
                    UInt16.TryParse(strPid, out pid);
                //更新Vid与Pid
                Vid = vid;
                Pid = pid;

                //更新扫描枪Image显示 
                if (value == HIDScannerType.CustomScanner)
                {
                    // For CustomScanner the Vid and Pid just read from the INI stay, and no
                    // scanner image is shown.
                    HIDBarCodeImageVisibility = Visibility.Collapsed;
                }
                else
                {
                    HIDBarCodeImageVisibility = Visibility.Visible;
                    // Any other model shows its image. The XML table then replaces Vid and Pid
                    // when it holds an entry for this model and the current USB mode; with no
                    // entry the INI values stay.
                    RefreshUsbScannerConfigVidPid(CurrectHIDScannerType, CurrentUSBType);
                }
                
            }
        }

        /// <summary>
        /// Starts Hidden. Only the CurrectScannerType setter changes it.
        /// </summary>
        private Visibility _IsShowUSBCombox = Visibility.Hidden;

        public Visibility IsShowUSBCombox
        {
            get
            {
                return _IsShowUSBCombox;
            }
            set
            {
                SetPropertyValue(ref _IsShowUSBCombox,value, "IsShowUSBCombox");
            }
        }
        private Visibility _IsShowSerialportCombox = Visibility.Hidden;

        public Visibility IsShowSerialportCombox
        {
            get
            {
                return _IsShowSerialportCombox;
            }
            set
            {
                SetPropertyValue(ref _IsShowSerialportCombox, value, "IsShowSerialportCombox");
            }
        }
        #region USB自动搜索设备
        /// <summary>
        /// The constructor fills this with exactly two modes, USB_Keyboard then Xenon_HID. Save
        /// uses the chosen one as the concrete scanner when the group is USBDevice.
        /// </summary>
        private ObservableCollection<ScannerType> _USBTypeList = new ObservableCollection<ScannerType>();
        /// <summary>
        /// USB条码枪集合
        /// </summary>
        public ObservableCollection<ScannerType> USBTypeList
        {
            get
            {
                return _USBTypeList;
            }
            set
            {
                SetPropertyValue(ref _USBTypeList, value, "USBTypeList");
            }
        }

        private ScannerType _CurrentUSBType;

        public ScannerType CurrentUSBType
        {
            get
            {
                return _CurrentUSBType;
            }
            set
            {
                // Runs on every assignment. Changing the USB mode refreshes Vid and Pid from the
                // XML table for the current HID model. Unlike the HID model setter, it does not
                // reread the INI.
                SetPropertyValue(ref _CurrentUSBType, value, "CurrentUSBType");
                //切换后更新Vid与Pid
                RefreshUsbScannerConfigVidPid(CurrectHIDScannerType, CurrentUSBType);
            }
        }


        /// <summary>
        /// 新设备的Vid与Pid
        /// </summary>
        List<Tuple<HIDScannerType, ScannerType, USBConfig>> _UsbScannerConfigs { get; set; }
        #endregion

        private Visibility _IsShowHIDSetting = Visibility.Hidden;
        /// <summary>
        /// 当前是否显示HID条码枪设置
        /// </summary>
        public Visibility IsShowHIDSetting
        {
            get
            {
                return _IsShowHIDSetting;
            }
            set
            {
                SetPropertyValue(ref _IsShowHIDSetting, value, "IsShowHIDSetting");
            }
        }

        #endregion

        #region 打印机
        private ObservableCollection<MakerType> _MakerTypeList;
        /// <summary>
        /// 全部打印机列表
        /// </summary>
        public ObservableCollection<MakerType> MakerTypeList
        {
            get
            {
                return _MakerTypeList;
            }
            set
            {
                SetPropertyValue(ref _MakerTypeList, value, "MakerTypeList");
            }
        }

        private MakerType _CurrectMakerType;
        /// <summary>
        /// 当前选取打印机类型 设置
        /// </summary>
        public MakerType CurrectMakerType
        {
            get
            {
                return _CurrectMakerType;
            }
            set
            {
                // Only ACalLabelPlus, IntermecPF8t and IntermecPC43t show the label print settings
                // panel, which are the types LabelPrintSettings can open. Only MakerType.Brother
                // shows the cut options. Both checks run on every assignment.
                SetPropertyValue(ref _CurrectMakerType, value, "CurrectMakerType");
                if (value == MakerType.ACalLabelPlus
                    || value == MakerType.IntermecPF8t || value == MakerType.IntermecPC43t)
                {
                    LabelPrintSettingsVisibility = Visibility.Visible;
                }
                else
                {
                    LabelPrintSettingsVisibility = Visibility.Collapsed;
                }

                if (value == MakerType.Brother)
                {
                    BrotherSettingVisibility = Visibility.Visible;
                }
                else
                {
                    BrotherSettingVisibility = Visibility.Collapsed;
                }
            }
        }


        /// <summary>
        /// InitializeSerialPortConfig replaces this with a new collection whenever system ports
        /// exist. When no ports are found, the last list stays.
        /// </summary>
        private ObservableCollection<string> _SerialPortList = new ObservableCollection<string>();

        /// <summary>
        /// 当前系统串口列表
        /// </summary>
        public ObservableCollection<string> SerialPortList
        {
            get
            {
                return _SerialPortList;
            }
            set
            {
                SetPropertyValue(ref _SerialPortList, value, "SerialPortList");
            }
        }

        /// <summary>
        /// Matched case-insensitively against the saved SerialPort INI value. Save writes it back
        /// to that key.
        /// </summary>
        private string _SelectedPortName;
        /// <summary>
        /// 选中端口名
        /// </summary>
        public string SelectedPortName
        {
            get
            {
                return _SelectedPortName;
            }
            set
            {
                SetPropertyValue(ref _SelectedPortName, value, "SelectedPortName");
            }
        }
        /// <summary>
        /// 波特率
        /// </summary>
        private List<int> _BaudrateList = new List<int> { 4800, 9600, 14400, 19200, 38400, 57600, 115200 };
        public List<int> BaudrateList
        {
            get { return _BaudrateList; }
            set { SetPropertyValue(ref _BaudrateList, value, "BaudrateList"); }
        }



        private List<int> _DataBitsList = new List<int>() { 5, 6, 7, 8 };
        public List<int> DataBitsList
        {
            get { return _DataBitsList; }
            set { SetPropertyValue(ref _DataBitsList, value, "DataBitsList"); }
        }


        private List<StopBits> _StopBitsList = new List<StopBits>()
        {
            StopBits.One,
            StopBits.Two,
            StopBits.OnePointFive
        };
        public List<StopBits> StopBitsList
        {
            get { return _StopBitsList; }
            set { SetPropertyValue(ref _StopBitsList, value, "StopBitsList"); }
        }

        /// <summary>
        /// 奇偶位
        /// </summary>
        private List<Parity> _ParityList = new List<Parity>()
        {
            Parity.None,
            Parity.Even,
            Parity.Mark,
            Parity.Odd,
            Parity.Space 
        };

        public List<Parity> ParityList
        {
            get { return _ParityList; }
            set { SetPropertyValue(ref _ParityList, value, "ParityList"); }
        }

        /// <summary>
        /// Replaced from the SerialPortScannerSetting INI section each time the generic serial
        /// model is chosen. Save writes it back to that section.
        /// </summary>
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        public SerialPortConfig SerialPortConfig
        {
            get { return _SerialPortConfig; }
            set { SetPropertyValue(ref _SerialPortConfig, value, "SerialPortConfig"); }
        }

        /// <summary>
        /// Pid and Vid hold the numeric USB ids. Four steps can overwrite them, in this order: the
        /// INI reads in CurrectHIDScannerType, the XML table, the constructor's own INI pass, and
        /// the auto-scan dialog. Save writes them back as decimal text.
        /// </summary>
        private UInt16 _Pid;
        public UInt16 Pid
        {
            get { return _Pid; }
            set { SetPropertyValue(ref _Pid, value, "Pid"); }
        }

        private UInt16 _Vid;
        public UInt16 Vid
        {
            get { return _Vid; }
            set { SetPropertyValue(ref _Vid, value, "Vid"); }
        }
        /// <summary>
        /// Barode菜单可见性
        /// </summary>
        public Visibility EnableBarcodeFunctionVisibility
        {
            // Computed from ACalProductInfo on every read and never announced through change
            // notification, so the view sees the value current when it binds.
            get { return ACalProductInfo.EnableBarcodeFunction ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// 是否校准
        /// </summary>
        private bool _IsCalibrationMode;
        /// <summary>
        /// 是否为校准模式，为是的话，就去除稳定性判断的异常。
        /// </summary>
        public bool IsCalibrationMode
        {
            get { return _IsCalibrationMode; }
            set
            {
                // Copied from GlobalParam in the constructor and back in Save. Nothing else in
                // this class changes it.
                SetPropertyValue(ref _IsCalibrationMode, value, "IsCalibrationMode");
            }
        }
        private int _DelayAfterStablity;
        /// <summary>
        /// 机构稳定延迟时间(毫秒)
        /// </summary>
        public int DelayAfterStablity
        {
            get { return _DelayAfterStablity; }
            set
            {
                SetPropertyValue(ref _DelayAfterStablity, value, "DelayAfterStablity");
            }
        }

        /// <summary>
        /// 标签打印设置可见性
        /// </summary>
        private Visibility _LabelPrintSettingsVisibility = Visibility.Collapsed;
        /// <summary>
        /// Set only by the CurrectMakerType setter.
        /// </summary>
        public Visibility LabelPrintSettingsVisibility
        {
            get { return _LabelPrintSettingsVisibility; }
            set { SetPropertyValue(ref _LabelPrintSettingsVisibility, value, () => LabelPrintSettingsVisibility); }
        }

        /// <summary>
        /// Visible only while the maker type is MakerType.Brother, as set by the CurrectMakerType
        /// setter.
        /// </summary>
        private Visibility _BrotherSettingVisibility = Visibility.Collapsed;
        public Visibility BrotherSettingVisibility
        {
            get { return _BrotherSettingVisibility; }
            set { SetPropertyValue(ref _BrotherSettingVisibility, value, "BrotherSettingVisibility"); }
        }



        #region 添加Brother专有的设置选项

        /// <summary>
        /// The initial values match the constructor's defaults, which stay in effect when the
        /// Brother INI keys are empty.
        /// </summary>
        private bool _IsCheckedBrotherHalfCut = true;
        public bool IsCheckedBrotherHalfCut
        {
            get { return _IsCheckedBrotherHalfCut; }
            set { SetPropertyValue(ref _IsCheckedBrotherHalfCut, value, "IsCheckedBrotherHalfCut"); }
        }

        private bool _IsCheckedBrotherChainPrint = true;
        public bool IsCheckedBrotherChainPrint
        {
            get { return _IsCheckedBrotherChainPrint; }
            set { SetPropertyValue(ref _IsCheckedBrotherChainPrint, value, () => IsCheckedBrotherChainPrint); }
        }
        private bool _IsCheckedBrotherHideManualCutTip = false;
        public bool IsCheckedBrotherHideManualCutTip
        {
            get { return _IsCheckedBrotherHideManualCutTip; }
            set { SetPropertyValue(ref _IsCheckedBrotherHideManualCutTip, value, () => IsCheckedBrotherHideManualCutTip); }
        }
        #endregion


        #endregion
        #region 读取数据库文件
        private Visibility _HIDBarCodeImageVisibility = Visibility.Collapsed;
        /// <summary>
        /// 当前选中 HID扫描枪可视度
        /// </summary>

        public Visibility HIDBarCodeImageVisibility
        {
            get
            {
                return _HIDBarCodeImageVisibility;
            }
            set
            {
                SetPropertyValue(ref _HIDBarCodeImageVisibility, value, "HIDBarCodeImageVisibility");
            }
        }
        private Visibility _SerialPortVisibility = Visibility.Collapsed;
        /// <summary>
        /// 当前使用串口扫描枪扫描枪可视度
        /// </summary>

        public Visibility SerialPortVisibility
        {
            get
            {
                return _SerialPortVisibility;
            }
            set
            {
                SetPropertyValue(ref _SerialPortVisibility, value, "SerialPortVisibility");
            }
        }
        private Visibility _USBDevVisibility = Visibility.Collapsed;
        /// <summary>
        /// 当前USB设备设置可视度
        /// </summary>

        public Visibility USBDevVisibility
        {
            get
            {
                return _USBDevVisibility;
            }
            set
            {
                SetPropertyValue(ref _USBDevVisibility, value, "USBDevVisibility");
            }
        }
        #endregion

        #region Excel预览设置部份
        private bool _EnabledExcelPreview;
        /// <summary>
        /// 启动EXCEL打印
        /// </summary>
        public bool EnabledExcelPreview
        {
            get { return _EnabledExcelPreview; }
            set { SetPropertyValue(ref _EnabledExcelPreview, value, "EnabledExcelPreview"); }
        }

        private bool _EnabledAsposePreview;
        /// <summary>
        /// 是否贰Aspost方式预览
        /// </summary>
        public bool EnabledAsposePreview
        {
            get { return _EnabledAsposePreview; }
            set { SetPropertyValue(ref _EnabledAsposePreview, value, "EnabledAsposePreview"); }
        }

        private bool _EnabledAsposePrinting;
        /// <summary>
        /// 是否贰Aspost方式打印
        /// </summary>
        public bool EnabledAsposePrinting
        {
            get { return _EnabledAsposePrinting; }
            set { SetPropertyValue(ref _EnabledAsposePrinting, value, () => EnabledAsposePrinting); }
        }

        private ExcelComponentType _ExcelFileReadComponentType;
        public ExcelComponentType ExcelFileReadComponentType
        {
            get { return _ExcelFileReadComponentType; }
            set { SetPropertyValue(ref _ExcelFileReadComponentType, value, () => ExcelFileReadComponentType); }
        }

        private bool _HidePrintSettings;
        /// <summary>
        /// 证书的打印设置是否需第次都弹界面
        /// </summary>
        public bool HidePrintSettings
        {
            get { return _HidePrintSettings; }
            set { SetPropertyValue(ref _HidePrintSettings, value, () => HidePrintSettings); }
        }

        private bool _IsOpenCertificateAfterExport;
        public bool IsOpenCertificateAfterExport
        {
            get { return _IsOpenCertificateAfterExport; }
            set { SetPropertyValue(ref _IsOpenCertificateAfterExport, value, () => IsOpenCertificateAfterExport); }
        }

        private bool _IsPromptDiskSpaceNotEnough;
        public bool IsPromptDiskSpaceNotEnough
        {
            get { return _IsPromptDiskSpaceNotEnough; }
            set { SetPropertyValue(ref _IsPromptDiskSpaceNotEnough, value, () => IsPromptDiskSpaceNotEnough); }
        }

        /// <summary>
        /// The constructor replaces this 14 with the GlobalParam value before the view can read it.
        /// </summary>
        private int _TemperatureLogAutoCleanInterval = 14;
        public int TemperatureLogAutoCleanInterval
        {
            get { return _TemperatureLogAutoCleanInterval; }
            set { SetPropertyValue(ref _TemperatureLogAutoCleanInterval, value, () => TemperatureLogAutoCleanInterval); }
        }

        /// <summary>
        /// Set once in the constructor from whether the temperature instrument classification
        /// exists. Save does not write it back.
        /// </summary>
        private bool _IsContainTemperature;
        public bool IsContainTemperature
        {
            get { return _IsContainTemperature; }
            set { SetPropertyValue(ref _IsContainTemperature, value, () => IsContainTemperature); }
        }
        private string _ScreenshotFolder;
        public string ScreenshotFolder
        {
            get { return _ScreenshotFolder; }
            set { SetPropertyValue(ref _ScreenshotFolder, value, () => ScreenshotFolder); }
        }

        #region 水印
        /// <summary>
        /// The constructor sets this to the localized select-folder text.
        /// </summary>
        private string _SelectFileWaterMark;
        public string SelectFileWaterMark
        {
            get { return _SelectFileWaterMark; }
            set { SetPropertyValue(ref _SelectFileWaterMark, value, () => SelectFileWaterMark); }
        }
        #endregion

        #region 声音设置
        ACalAlarmAudioHelper _audioHelper;
        public ACalAlarmAudioHelper AudioHelper
        {
            get
            {
                return _audioHelper;
            }
            set
            {
                SetPropertyValue(ref _audioHelper, value, "AudioHelper");
            }
        }
        private string _audioPathSelected;
        public string AudioPathSelected
        {
            get { return _audioPathSelected; }
            set
            {
                // AudioName is derived from the path on every set, e.g. a path ending in \done.wav
                // gives done.wav. FileInfo throws on a null or empty path, so callers must pass a
                // real path, including the constructor's value from GetAudioPathByBoolen.
                SetPropertyValue(ref _audioPathSelected, value, "AudioPathSelected");
                FileInfo fileInfo = new FileInfo(value);

                string name = fileInfo.Name;
                AudioName = name;

            }
        }
        private string _aduioName;
        public string AudioName
        {
            get
            {
                // Fills an empty name from AudioPathSelected. The AudioPathSelected setter already
                // sets AudioName, so this branch matters only when the name was set to empty.
                if (string.IsNullOrEmpty(_aduioName))
                {
                    FileInfo fileInfo = new FileInfo(AudioPathSelected);
                    string name = fileInfo.Name;
                    _aduioName = name;
                }
                return _aduioName;
            }
            set
            {
                SetPropertyValue(ref _aduioName, value, "AudioName");
            }
        }



        /// <summary>
        /// 复制音频文件到Custom文件夹中去
        /// </summary>
        /// <param name="sourceFilePath"></param>
        /// <returns></returns>
        public string CopyAudioToCustomFolder(string sourceFilePath)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(sourceFilePath);

                string name = fileInfo.Name;
                // The target is CustomAudioPath followed by the bare file name, joined by plain
                // concatenation with no separator added. The folder is created on demand.
                string targetFilePath = Cal2FileSystem.Instance.CustomAudioPath + name;
                if (!Directory.Exists(Cal2FileSystem.Instance.CustomAudioPath))  //判断是否存在文件夹
                {
                    Directory.CreateDirectory(Cal2FileSystem.Instance.CustomAudioPath); //创建新路径
                }
                // A file of the same name already in the custom folder is returned as is, without
                // copying, even if the source differs. Any exception, including a missing source
                // file, yields "", which Save treats as nothing to record.
                if (File.Exists(targetFilePath))
                {
                    return targetFilePath;
                }
                bool isFileSame = true;
                File.Copy(sourceFilePath, targetFilePath, isFileSame);
                return targetFilePath;
            }
            catch
            {
                return "";
            }
        }
        #endregion
        #endregion
        #region 备份与数据库文件
        private string _localDatabasePath;
        public string LocalDatabasePath
        {
            get { return _localDatabasePath; }
            set
            {
                // Every path change recomputes LocalDatabaseSize through GetDBSize, unless
                // IsStopChangeSize has been set.
                SetPropertyValue(ref _localDatabasePath, value, "LocalDatabasePath");
                GetDBSize();
            }
        }

        private string _localDatabaseSize;
        public string LocalDatabaseSize
        {
            get { return _localDatabaseSize; }
            set
            {
                SetPropertyValue(ref _localDatabaseSize, value, "LocalDatabaseSize");
            }
        }

        private string _autoDBLocation;
        public string AutoDBLocation
        {
            get { return _autoDBLocation; }
            set { SetPropertyValue(ref _autoDBLocation, value, "AutoDBLocation"); }
        }

        /// <summary>
        /// Set only by Recover, after the chosen backup has been copied to RECOVER_DATABASE_PATH,
        /// so the value can be read after the dialog closes.
        /// </summary>
        public bool IsReadyToRecover { get; set; }

        private bool _isAutoBackupChecked;
        public bool IsAutoBackupChecked
        {
            get { return _isAutoBackupChecked; }
            set
            {
                SetPropertyValue(ref _isAutoBackupChecked, value, "IsAutoBackupChecked");
            }
        }

        private List<string> _backupCycleUnits;
        public List<string> BackupCyclyUnits
        {
            get { return _backupCycleUnits; }
            set { SetPropertyValue(ref _backupCycleUnits, value, "BackupCyclyUnits"); }
        }
        private string _backupCycleUnitSelected;
        public string BackupCycleUnitSelected
        {
            get { return _backupCycleUnitSelected; }
            set { SetPropertyValue(ref _backupCycleUnitSelected, value, "BackupCycleUnitSelected"); }
        }
        private string _backupCycleNum;
        public string BackupCycleNum
        {
            get { return _backupCycleNum; }
            set { SetPropertyValue(ref _backupCycleNum, value, "BackupCycleNum"); }
        }

        /// <summary>
        /// Once ChangeDBPath sets this to true, GetDBSize returns at once on every later call. No
        /// code in this class sets it back to false.
        /// </summary>
        public bool IsStopChangeSize = false;

        /// <summary>
        /// This is the same folder that OpenDic opens in Explorer: the client database path plus
        /// \Database.
        /// </summary>
        public string DefaultDBLocation = string.Format(@"{0}\Database", Cal2FileSystem.Instance.ClientDataBasePath);
        #endregion


        #endregion

        #region 命令

        /// <summary>
        /// 保存条码枪设置命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand SaveCommand { get; private set; }
        /// <summary>
        /// 取消命令
        /// </summary>
        public IDelegateCommand CancelCommand { get; private set; }
        /// <summary>
        /// 查看标签的打印设置命令
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand LabelPrintSettingsCommand { get; private set; }


        public Cal2.Windows.Interfaces.IDelegateCommand ChooseAudioCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand DefaultCheckCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand CustomCheckCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand BackUpDBCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand RecoveryDBCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand CompressCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand OpenDicCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand ChangeDBPathCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand CustomAutoDBLocationCommadn { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand OpenDBDIRCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand OpenDBBackupDIRCommand { get; private set; }

        public Cal2.Windows.Interfaces.IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// USB条码枪的自动设置
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand USBScannerAutoSetCommand { get; private set; }

        /// <summary>
        /// 配置关注功能
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ConfigMyFollowFunctionCommand { get; private set; }
        public Cal2.Windows.Interfaces.IDelegateCommand OpenFolderCommand { get; private set; }

        /// <summary>
        /// 配置我的环境设备
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ConfigMyEnvironmentDeviceCommand { get; private set; }
        #endregion

        #region 构造函数与事件
        /// <summary>
        /// MEF fills this after construction, so it is still null inside the constructor. Only
        /// USBScannerAutoSet and LabelPrintSettings use it, both from commands that run later.
        /// </summary>
        [Import]
        private Cal2.Windows.Interfaces.IUIVisualizer _uiVisualizer = null;
        public MySettingViewModel()
        {
            // AudioPathSelected is set right after the helper is created, because its setter needs
            // a non-empty path and AudioName depends on it.
            Title = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_HOMEPAGE_MYSETTINGS");
            AudioHelper = new ACalAlarmAudioHelper();
            AudioPathSelected = AudioHelper.GetAudioPathByBoolen();
            // Each command wraps a private or public handler defined below.
            // CertificatePrintSettingsCommand is declared further down, next to its handler.
            SaveCommand = new DelegateCommand(Save);
            CancelCommand=new DelegateCommand(Cancel);
            LabelPrintSettingsCommand = new DelegateCommand(LabelPrintSettings);
            CertificatePrintSettingsCommand = new DelegateCommand(CertificatePrintSettings);
            ChooseAudioCommand = new DelegateCommand(ChooseAudio);
            DefaultCheckCommand = new DelegateCommand(DefaultCheck);
            CustomCheckCommand = new DelegateCommand(CustomCheck);
            BackUpDBCommand = new DelegateCommand(BackUpDB);
            RecoveryDBCommand = new DelegateCommand(Recover);
            CompressCommand = new DelegateCommand(Compress);
            OpenDicCommand = new DelegateCommand(OpenDic);
            ChangeDBPathCommand = new DelegateCommand(ChangeDBPath);
            CustomAutoDBLocationCommadn = new DelegateCommand(CustomAutoDBLocation);
            OpenDBDIRCommand = new DelegateCommand(OpenDBDIR);
            OpenDBBackupDIRCommand = new DelegateCommand(OpenDBBackupDIR);
            ExitCommand = new DelegateCommand<CancelEventArgs>(Exit);
            USBScannerAutoSetCommand = new DelegateCommand(USBScannerAutoSet);
            ConfigMyFollowFunctionCommand = new DelegateCommand(ConfigMyFollowFunction);
            OpenFolderCommand = new DelegateCommand(OpenFolder);

            // The lists must be filled before the selection properties below. The fallbacks pick
            // ScannerTypeList[0] and MakerTypeList[0], and LoadUsbScannerConfig searches
            // HIDModeScannerTypeList.
            ScannerTypeList = ScannerType.GetAllScannerTypeList();
            SerialPortScannerTypeList = ScannerType.GetSerialPortScannerTypeList();
            ConfigMyEnvironmentDeviceCommand = new DelegateCommand(ConfigMyEnvironmentDevice);
            HIDModeScannerTypeList = HIDScannerType.GetHIDModeScannerType_HIDList();
            MakerTypeList = MakerType.GetAllMakerType();
            IsContainTemperature = UUTTypeHelper.IsContainClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            //Load扫描枪配置
            _UsbScannerConfigs = LoadUsbScannerConfig();

            // The database record is loaded first, then overridden by the INI ScannerSetting value
            // when that value parses, so the INI wins. A parsable INI value with no record creates
            // an in-memory SystemSet that holds only Value.
            ScannerTypeSet = SystemSetDAO.GetScannerType(TestConfigurationGlobal.ClientID);

            //从INI里面获取当前机器的设置值
            string scannerTypeName = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "ScannerSetting", "ScannerType");
            ScannerType tempSqlLiteScannerType = ScannerType.Parse(scannerTypeName);
            if (tempSqlLiteScannerType != ScannerType.Unknown)
            {
                if (ScannerTypeSet == null)
                {
                    ScannerTypeSet = new SystemSet();
                    ScannerTypeSet.Value = scannerTypeName;
                }
                else
                {
                    ScannerTypeSet.Value = scannerTypeName;
                }
            }
            
            MakerTypeSet = SystemSetDAO.GetMakerType(TestConfigurationGlobal.ClientID);

            //扫描枪类型
            ScannerType defaultUSBScannerType = ScannerType.USB_Keyboard;
            // CurrentUSBType starts as USB_Keyboard. Its setter's XML lookup uses
            // CurrectHIDScannerType, still Unknown here, so Vid and Pid change only if the table
            // holds an entry for Unknown.
            USBTypeList.Add(defaultUSBScannerType);

            ScannerType hidScannerType = ScannerType.Xenon_HID;
            USBTypeList.Add(hidScannerType);
            CurrentUSBType = defaultUSBScannerType;

            string usbCurrentDevice = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBDeviceSetting", "UsbDeviceTypeName");
            ScannerType parsedInstance = ScannerType.Parse(usbCurrentDevice);
            // If the INI has no valid USB device name, CurrentUSBType keeps its default.
            if (parsedInstance != ScannerType.Unknown)
            {
                CurrentUSBType = parsedInstance;
            }

            //扫描枪设置
            if (ScannerTypeSet == null)
            {
                // With no record and no parsable INI value, the first listed scanner type is
                // selected.
                CurrectScannerType = ScannerTypeList[0];
            }
            else
            {
                // Stored concrete types are mapped back to the two-level UI choice. USB_Keyboard
                // and Xenon_HID select the USBDevice group. MS1690, Xenon1900 and
                // SerialPortScanner select SerialPortDevice plus that model. Anything else is
                // selected directly.
                ScannerType scannertypes = ScannerType.Parse(ScannerTypeSet.Value);

                if (scannertypes == ScannerType.USB_Keyboard || scannertypes == ScannerType.Xenon_HID)
                {
                    // Setting the group runs its setter, which already loads the HID model, USB
                    // mode, Vid and Pid. The region below then overwrites Vid and Pid from the INI
                    // section of the stored type.
                    CurrectScannerType = ScannerType.USBDevice;
                    #region Set Vid And Pid

                    if (scannertypes == ScannerType.Xenon_HID)
                    {
                        // For Xenon_HID there are no fallbacks. A key that fails to parse leaves
                        // the Vid or Pid the setter produced, while a parsed key replaces it.
                        string strpid = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "Pid");
                        string strvid = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "Vid");
                        UInt16 pid = 0;
                        if (UInt16.TryParse(strpid, out pid))
                        {
                            Pid = pid;
                        }
                        UInt16 vid = 0;
                        if (UInt16.TryParse(strvid, out vid))
                        {
                            Vid = vid;
                        }
                    }
                    else
                    {
                        // For USB_Keyboard the same fallbacks as in CurrectHIDScannerType apply.
                        // The values are assigned even when parsing failed, which gives 0 for a
                        // non-empty key that does not parse.
                        string strvid = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBKeyboardSetting", "Vid");
                        string strpid = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBKeyboardSetting", "Pid");
                        UInt16 vid = 0x0E6A;
                        UInt16 pid = 0x030F;
                        if(!string.IsNullOrEmpty(strvid))
                        UInt16.TryParse(strvid, out vid);
                        if (!string.IsNullOrEmpty(strpid))
                        UInt16.TryParse(strpid, out pid);
                        Vid = vid;
                        Pid = pid;
                    }

                    #endregion
                }
                else
                {
                    if (scannertypes == ScannerType.MS1690 || scannertypes == ScannerType.Xenon1900 || scannertypes == ScannerType.SerialPortScanner)
                    {
                        // The group is set first and the model second. Setting the model to
                        // SerialPortScanner loads the live port list and the saved port settings.
                        CurrectScannerType = ScannerType.SerialPortDevice;
                        #region
                        if (scannertypes == ScannerType.MS1690)
                        {
                            CurrectPortScannerType = ScannerType.MS1690;
                        }
                        else if (scannertypes == ScannerType.Xenon1900)
                        {
                            CurrectPortScannerType = ScannerType.Xenon1900;
                        }
                        else
                            CurrectPortScannerType = ScannerType.SerialPortScanner;
                        #endregion
                    }
                    else
                        CurrectScannerType = scannertypes;
                }

            }
            #region 打印机设置
            if (MakerTypeSet == null)
            {
                // The maker follows the same rule: the first listed type when there is no record,
                // otherwise the parsed stored value.
                CurrectMakerType = MakerTypeList[0];
            }
            else
            {
                CurrectMakerType = MakerType.Parse(MakerTypeSet.Value);
            }
            #endregion

            // General options are copied from GlobalParam here, and Save copies them back the same
            // way.
            IsCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
            DelayAfterStablity = GlobalParam.Instance.DelayAfterStablity;
            EnabledExcelPreview = GlobalParam.Instance.EnabledExcelPreview;
            EnabledAsposePreview = GlobalParam.Instance.EnabledAsposePreview;
            EnabledAsposePrinting = GlobalParam.Instance.EnabledAsposePrinting;
            ExcelFileReadComponentType = GlobalParam.Instance.ExcelFileReadComponentType;
            IsOpenCertificateAfterExport = GlobalParam.Instance.IsOpenCertificateAfterExport;
            IsPromptDiskSpaceNotEnough = GlobalParam.Instance.IsPromptDiskSpaceNotEnough;
            TemperatureLogAutoCleanInterval = GlobalParam.Instance.TemperatureLogAutoCleanInterval;
            #region BrotherSetting

            //是否启用半切  1启用  0不启用
            IsCheckedBrotherHalfCut = true;
            // Each flag keeps its default when its INI key is empty. Otherwise only the exact text
            // 1 gives true, so 0, true or any other text gives false.
            var h = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsHalfCut");
            if (!string.IsNullOrEmpty(h))
            {
                IsCheckedBrotherHalfCut = h.Equals("1");
            }

            IsCheckedBrotherChainPrint = true;
            var i = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsChainPrint");
            if (!string.IsNullOrEmpty(i))
            {
                IsCheckedBrotherChainPrint = i.Equals("1");
            }

            IsCheckedBrotherHideManualCutTip = false;
            var j = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsHideManualCutTip");
            if (!string.IsNullOrEmpty(j))
            {
                IsCheckedBrotherHideManualCutTip = j.Equals("1");
            }

            #endregion

            #region 加载水印模板
            SelectFileWaterMark = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_SELECTFOLDER");
            #endregion

            #region 截图文件夹
            ScreenshotFolder = GlobalParam.Instance.ScreenshotFolder;
            #endregion
        }

        private void InitializeSerialPortConfig()
        {

            // The saved port name is read first so it can be matched against the live ports below.
            string configIndexName = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "SerialPortScannerSetting", "SerialPort");
            #region 加载当前系统串口列表
            string[] serialportnames;
            serialportnames = SerialPort.GetPortNames();
            // With no ports present the method stops here, leaving the previous port list,
            // SelectedPortName and SerialPortConfig unchanged.
            if (serialportnames == null || serialportnames.Length == 0)
            {

                return;
            }

            this.SerialPortList = new ObservableCollection<string>();

            foreach (string serialport in serialportnames)
            {
                this.SerialPortList.Add(serialport);
            }

            // The comparison ignores case, e.g. a saved com3 selects COM3. If no live port
            // matches, SelectedPortName keeps its earlier value.
            foreach (string ports in serialportnames)
            {
                if (ports.ToUpper() == configIndexName.ToUpper())
                    this.SelectedPortName = ports;

            }
            #endregion
            // Baud and framing settings load even when no port matched the saved name.
            SerialPortConfig = SerialPortConfig.LoadSerialPortConfigByINI(Cal2FileSystem.Instance.MySettingsFile, "SerialPortScannerSetting");

        }
        /// <summary>
        /// 设置关注功能
        /// </summary>
        private void ConfigMyFollowFunction()
        {
            // The restart question appears only when the follow-function dialog returns true. Yes
            // restarts through ACalApplicationHelper.Restart(true); any other answer keeps the
            // program running.
            if (FollowFunctionViewModel.Show(MyViewWindow))
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MESSAGE_RECOVERDB_REBOOT") ==
                    System.Windows.MessageBoxResult.Yes)
                {
                    ACalApplicationHelper.Restart(true);
                }
            }
        }
        /// <summary>
        /// 配置我的环境设备
        /// </summary>
        private void ConfigMyEnvironmentDevice()
        {
            MyEnvironmentDevicesViewModel.Show(MyViewWindow);
        }
        #endregion

        private void Save()
        {
            try
            {
                //需要保存的设置值集合
                ScannerType selectScanner = CurrectScannerType;
                // Group choices are resolved to a concrete type. USBDevice becomes CurrentUSBType,
                // and the HID model and USB mode names are saved so the next load restores both
                // combo boxes.
                if (CurrectScannerType == ScannerType.USBDevice)
                {
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "XenonType", CurrectHIDScannerType.TypeName);
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBDeviceSetting", "UsbDeviceTypeName", CurrentUSBType.TypeName);

                    selectScanner = CurrentUSBType;
                }
                // SerialPortDevice becomes its chosen model. Anything other than MS1690 or
                // Xenon1900 becomes the generic SerialPortScanner.
                if (CurrectScannerType == ScannerType.SerialPortDevice)
                {
                    if (CurrectPortScannerType == ScannerType.MS1690)
                    {
                        selectScanner = ScannerType.MS1690;
                    }
                    else if (CurrectPortScannerType == ScannerType.Xenon1900)
                    {
                        selectScanner = ScannerType.Xenon1900;
                    }
                    else
                        selectScanner = ScannerType.SerialPortScanner;
                }
                // Only the maker record below is ever added to this list. The scanner choice is
                // stored through the INI instead.
                List<SystemSet> systemCheckList = new List<SystemSet>();
                // The concrete type is written, never the group values USBDevice or
                // SerialPortDevice. The constructor maps it back to a group when it reads the
                // value.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "ScannerSetting", "ScannerType", selectScanner.TypeName);
                // The running scanner is unregistered and closed only when it has a communication
                // instance and is online. An offline scanner is replaced without being closed.
                if (ScannerProvider.ScannerInstance.Scanner.DeviceCommInstance != null)
                {
                    if (ScannerProvider.ScannerInstance.Scanner.Online)
                    {
                        ScannerProvider.ScannerInstance.UnRegisterScanner();
                        ScannerProvider.ScannerInstance.Scanner.Close();
                    }
                }

                ScannerTypeMessage scannertypemessage;
                //扫描枪类型
                if (selectScanner == ScannerType.UnEnable)
                {
                    // UnEnable turns scanning off and reports false without creating a device.
                    ScannerProvider.ScannerInstance.ScannerType = ScannerType.UnEnable;
                    scannertypemessage = new ScannerTypeMessage(false);
                }
                else if (selectScanner == ScannerType.MS1690)
                {
                    // MS1690, and Xenon1900 below, register with the provider only after
                    // AutoSearchScanner succeeds. On failure the provider keeps what it held, and
                    // the message reports false.
                    IScanner scanner = new MS1690();
                    #region
                    if (scanner.AutoSearchScanner())
                    {
                        ScannerProvider.ScannerInstance.ScannerType = ScannerType.MS1690;
                        ScannerProvider.ScannerInstance.RegisterScanner(scanner);
                        scannertypemessage = new ScannerTypeMessage(true);
                    }
                    else
                    {
                        scannertypemessage = new ScannerTypeMessage(false);
                    }
                    #endregion

                }
                else if (selectScanner == ScannerType.Xenon1900)
                {
                    IScanner scanner = new Xenon1900();
                    
                    if (scanner.AutoSearchScanner())
                    {
                        ScannerProvider.ScannerInstance.ScannerType = ScannerType.Xenon1900;
                        ScannerProvider.ScannerInstance.RegisterScanner(scanner);
                        scannertypemessage = new ScannerTypeMessage(true);
                    }
                    else
                    {
                        scannertypemessage = new ScannerTypeMessage(false);
                    }

                }
                else if (selectScanner == ScannerType.SerialPortScanner)
                {
                    IScanner scanner = new SerialPortScanner();
                    // The serial settings and the selected port are written to the INI whether or
                    // not the search later succeeds.
                    SerialPortConfig.SaveSerialPortConfigByINI(SerialPortConfig, Cal2FileSystem.Instance.MySettingsFile, "SerialPortScannerSetting");
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "SerialPortScannerSetting", "SerialPort", SelectedPortName);
                    //扫描枪类型
                    if (ScannerProvider.ScannerInstance.ScannerType == ScannerType.SerialPortScanner)
                    {
                        // A previous generic serial scanner is closed here regardless of its
                        // online state, before the new instance searches.
                        ScannerProvider.ScannerInstance.Scanner.Close();
                    }
                    if (scanner.AutoSearchScanner())
                    {
                        ScannerProvider.ScannerInstance.ScannerType = ScannerType.SerialPortScanner;
                        ScannerProvider.ScannerInstance.RegisterScanner(scanner);
                        scannertypemessage = new ScannerTypeMessage(true);
                    }
                    else
                    {
                        scannertypemessage = new ScannerTypeMessage(false);
                    }

                }
                else if (selectScanner == ScannerType.USB_Keyboard)
                {

                    IScanner scanner = new USB_Keyboard();
                    // Pid and Vid are written as decimal text, which is how the constructor and
                    // CurrectHIDScannerType parse them back.
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBKeyboardSetting", "Pid", Pid.ToString());
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultUSBKeyboardSetting", "Vid", Vid.ToString());
                    if (scanner.AutoSearchScanner())
                    {
                        scannertypemessage = new ScannerTypeMessage(true);
                    }
                    else
                    {
                        scannertypemessage = new ScannerTypeMessage(false);
                    }

                    // Unlike the serial models, the USB keyboard scanner is installed and
                    // registered even when AutoSearchScanner failed. Only the message reflects the
                    // search result.
                    ScannerProvider.ScannerInstance.Scanner = scanner;
                    ScannerProvider.ScannerInstance.ScannerType = ScannerType.USB_Keyboard;
                    ScannerProvider.ScannerInstance.RegisterScanner(scanner);

                }
                else if (selectScanner == ScannerType.WebCamScanner)
                {
                    // The webcam scanner is installed and registered only after a successful
                    // search.
                    IScanner scanner = new WebCamScanner();
                    if (scanner.AutoSearchScanner())
                    {
                        ScannerProvider.ScannerInstance.Scanner = scanner;
                        ScannerProvider.ScannerInstance.ScannerType = ScannerType.WebCamScanner;
                        ScannerProvider.ScannerInstance.RegisterScanner(scanner);
                        scannertypemessage = new ScannerTypeMessage(true);
                    }
                    else
                    {
                        scannertypemessage = new ScannerTypeMessage(false);
                    }
                }
                else
                {
                    // Any type not matched above, which includes Xenon_HID, is set up as
                    // Xenon_HID. It saves the HID model and ids and, like the keyboard scanner,
                    // registers even after a failed search.
                    IScanner scanner = new Xenon_HID();

                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "XenonType", CurrectHIDScannerType.TypeName);
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "Pid", Pid.ToString());
                    INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "DefaultHIDXenonSetting", "Vid", Vid.ToString());
                    if (scanner.AutoSearchScanner())
                    {
                        scannertypemessage = new ScannerTypeMessage(true);
                    }
                    else
                    {
                        scannertypemessage = new ScannerTypeMessage(false);
                    }

                    ScannerProvider.ScannerInstance.Scanner = scanner;
                    ScannerProvider.ScannerInstance.ScannerType = ScannerType.Xenon_HID;
                    ScannerProvider.ScannerInstance.RegisterScanner(scanner);
                }

                //发送扫描枪设置信息
                SendMessage(scannertypemessage.Key, scannertypemessage);

                //打印机类型
                //MakerSetting
                if (MakerTypeSet == null)
                {
                    // Without a stored maker record, a new one is built for this ClientID with
                    // type BarCodeSetting, sub-type MakerSetting and tag MakerType. Otherwise the
                    // loaded record's Value is updated.
                    SystemSet makersystemSetCheck = new SystemSet();
                    makersystemSetCheck.ClientID = TestConfigurationGlobal.ClientID;
                    makersystemSetCheck.Type = "BarCodeSetting";
                    makersystemSetCheck.SubType = "MakerSetting";
                    makersystemSetCheck.Tag = "MakerType";
                    makersystemSetCheck.Value = CurrectMakerType.TypeName;
                    systemCheckList.Add(makersystemSetCheck);
                }
                else
                {
                    MakerTypeSet.Value = CurrectMakerType.TypeName;
                    systemCheckList.Add(MakerTypeSet);
                }

                // The scanner's close rule applies here too: only an online maker with a
                // communication instance is closed.
                if (MakerProvider.MakerInstance.Maker.DeviceCommInstance != null)
                {
                    if (MakerProvider.MakerInstance.Maker.Online)
                    {
                        MakerProvider.MakerInstance.Maker.Close();
                    }
                }
                MakerTypeMessage makertypemessage;
                if (CurrectMakerType == MakerType.UnEnable)
                {
                    MakerProvider.MakerInstance.MakerType = MakerType.UnEnable;
                    makertypemessage = new MakerTypeMessage(false);
                }
                else if (CurrectMakerType == MakerType.Brother)
                {

                    // Each physical maker becomes the provider's Maker before its search, even if
                    // the search fails. On success the message carries the provider's Online flag
                    // rather than a fixed true.
                    IMaker maker = new BrotherLabelPrint();
                    MakerProvider.MakerInstance.Maker = maker;
                    MakerProvider.MakerInstance.MakerType = MakerType.Brother;
                    if (maker.AutoSearchMaker())
                    {
                        makertypemessage = new MakerTypeMessage(MakerProvider.MakerInstance.Maker.Online);
                    }
                    else
                    {
                        makertypemessage = new MakerTypeMessage(false);
                    }

                   
                }
                else if (CurrectMakerType == MakerType.IntermecPF8t)
                {
                    IMaker maker = new IntermecPF8t();
                    MakerProvider.MakerInstance.Maker = maker;
                    MakerProvider.MakerInstance.MakerType = MakerType.IntermecPF8t;
                    if (maker.AutoSearchMaker())
                    {
                        makertypemessage = new MakerTypeMessage(MakerProvider.MakerInstance.Maker.Online);
                    }
                    else
                    {
                        makertypemessage = new MakerTypeMessage(false);
                    }
                }
                else if (CurrectMakerType == MakerType.IntermecPC43t)
                {
                    IMaker maker = new IntermecPC43t();
                    MakerProvider.MakerInstance.Maker = maker;
                    MakerProvider.MakerInstance.MakerType = MakerType.IntermecPC43t;
                    if (maker.AutoSearchMaker())
                    {
                        makertypemessage = new MakerTypeMessage(MakerProvider.MakerInstance.Maker.Online);
                    }
                    else
                    {
                        makertypemessage = new MakerTypeMessage(false);
                    }
                }
                else if (CurrectMakerType == MakerType.GodexEZ1100Plus)
                {
                    IMaker maker = new Cal2.Device.GodexEZ1100Plus.GodexEZ1100Plus();
                    MakerProvider.MakerInstance.Maker = maker;
                    MakerProvider.MakerInstance.MakerType = MakerType.GodexEZ1100Plus;
                    if (maker.AutoSearchMaker())
                    {
                        makertypemessage = new MakerTypeMessage(MakerProvider.MakerInstance.Maker.Online);
                    }
                    else
                    {
                        makertypemessage = new MakerTypeMessage(false);
                    }
                }
                else if (CurrectMakerType == MakerType.ACalLabelPlus)
                {
                    // ACalLabelPlus gets a PDF label printer. Its SaveToPdfFile event is wired to
                    // CertificateFileHelper before the printer is installed.
                    PdfLabelPrinter labelPlusPrinter = new PdfLabelPrinter();
                    labelPlusPrinter.SaveToPdfFile += CertificateFileHelper.LabelDataSourceToPdfFile;
                    MakerProvider.MakerInstance.Maker = labelPlusPrinter;
                    MakerProvider.MakerInstance.MakerType = MakerType.ACalLabelPlus;
                    if (MakerProvider.MakerInstance.Maker.AutoSearchMaker())
                    {
                        makertypemessage = new MakerTypeMessage(MakerProvider.MakerInstance.Maker.Online);
                    }
                    else
                    {
                        makertypemessage = new MakerTypeMessage(false);
                    }
                }
                else
                {
                    // A maker type not handled above is still saved by name, but runs as UnEnable.
                    MakerProvider.MakerInstance.MakerType = MakerType.UnEnable;
                    makertypemessage = new MakerTypeMessage(false);
                }
                //发送打印机设置信息
                SendMessage(makertypemessage.Key, makertypemessage);

                //保存信息
                SystemSetDAO.SetScannerSetting(systemCheckList);

                // Option values go back to GlobalParam. The chain-print and hide-tip checkboxes
                // map to IsChainPrintLabel and IsHideManualCutTip.
                GlobalParam.Instance.IsCalibrationMode = IsCalibrationMode;
                GlobalParam.Instance.DelayAfterStablity = DelayAfterStablity;
                GlobalParam.Instance.EnabledExcelPreview = EnabledExcelPreview;
                GlobalParam.Instance.EnabledAsposePreview = EnabledAsposePreview;
                GlobalParam.Instance.EnabledAsposePrinting = EnabledAsposePrinting;
                GlobalParam.Instance.ExcelFileReadComponentType = ExcelFileReadComponentType;
                GlobalParam.Instance.IsChainPrintLabel = IsCheckedBrotherChainPrint;
                GlobalParam.Instance.IsHideManualCutTip = IsCheckedBrotherHideManualCutTip;
                GlobalParam.Instance.IsOpenCertificateAfterExport = IsOpenCertificateAfterExport;
                GlobalParam.Instance.IsPromptDiskSpaceNotEnough = IsPromptDiskSpaceNotEnough;
                GlobalParam.Instance.TemperatureLogAutoCleanInterval = TemperatureLogAutoCleanInterval;
                //写入截图文件夹
                GlobalParam.Instance.ScreenshotFolder = ScreenshotFolder;

                // This runs after all the GlobalParam assignments above, so it sees their new
                // values.
                GlobalParamDAO.SaveMySettings();

                #region 提示音
                // A custom sound is copied into the custom audio folder, and the copy's path is
                // recorded. A failed copy records nothing, but the custom flag is still written
                // below.
                if (AudioHelper.IsChoosingCustomAudio)
                {
                    string destinationAudioConfigFilePath = CopyAudioToCustomFolder(AudioPathSelected);
                    if (!string.IsNullOrEmpty(destinationAudioConfigFilePath))
                    {
                        AudioHelper.WriteAudioPathToConfigFile(destinationAudioConfigFilePath);
                    }
                }
                AudioHelper.WriteIsCustomToConfigFile();
                #endregion

                #region 设置Brother的打印机
                // Only the half-cut flag goes to the INI here. Chain print and hide manual-cut tip
                // go to GlobalParam above, and GlobalParamDAO.SaveMySettings writes them to the INI
                // keys the constructor reads.
                INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "Brother", "IsHalfCut",
                    IsCheckedBrotherHalfCut
                        ? "1"
                        : "0");

                #endregion

                // Logging and closing happen only when every step above succeeded. An exception
                // goes to ExceptionHelper and keeps the dialog open. INI writes and device changes
                // already made stay in place.
                AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_EDITRECORD");

                RaiseCloseRequest(true);
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(exception);
            }
        }
        public void AddSystemLog(string operationTypeResxName)
        {
            // 系统日志是否记录
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                // The entry uses the localized system-class and My Settings names plus the
                // caller's localized operation type. Object and remarks stay empty.
                SystemLog SystemInfo = new SystemLog();
                string OperationTable = LanguageHelper.Instance.GetString("MODULE_CLASS_SYSTEM");
                string OperationModel = LanguageHelper.Instance.GetString("LANG_SOFTWAREMODULES_HOMEPAGE_MYSETTINGS");
                string OperationType = LanguageHelper.Instance.GetString(operationTypeResxName);
                string OperationObject = "";
                string remarks = "";
                SystemInfo = SystemLog.CreateLog(OperationTable, OperationModel, OperationType, OperationObject, remarks);
                SystemLogDAO Syslog = new SystemLogDAO();
                Syslog.AddLog(SystemInfo);
            }
        }

        /// <summary>
        /// USB条码枪的自动设置
        /// </summary>
        private void USBScannerAutoSet()
        {
            // The user confirms first. Any answer other than Yes ends the method before the scan
            // dialog opens.
            string strInfo = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
            string strContent = LanguageHelper.Instance.GetString("MODULE_SETTINGS_BEFORESCANINFO");
            bool? canUSBAutoSet = ACalMessageBox.ShowQuestion(strInfo, strContent) == MessageBoxResult.Yes;

            if (canUSBAutoSet == false)
                return;

            MySettingAutoScanUSBViewModel viewModel = new MySettingAutoScanUSBViewModel();
            // This uses the MEF-imported visualizer, so it depends on composition having finished.
            var dialogResult = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.App.Views.MySettingAutoScanUSBView", viewModel, null);

            // Vid and Pid are set before CurrentUSBType. That setter then looks up the XML table
            // for the current HID model and the found USB mode, so a table entry replaces the
            // scanned ids, while no entry keeps them.
            if (dialogResult.Value)
            {
                //如果查找到设备,就自动更换设备到该设备
                if (viewModel.IsFindPidAndVid)
                {
                    //找出的pid和vid，就自动设置为当前枪枪型的值
                    Vid = viewModel.USBVid;
                    Pid = viewModel.USBPid;
                    CurrentUSBType = viewModel.UsbDeviceType;
                }
            }
        }

        private void Exit(CancelEventArgs e)
        {
        }
        private void Cancel()
        {
            // Closes without saving. Print settings already accepted in their own dialogs stay in
            // GlobalParam.
            RaiseCloseRequest(false);
        }
        /// <summary>
        /// Only ACalLabelPlus and the two Intermec printers have print settings here. Any other
        /// maker type does nothing.
        /// </summary>
        private void LabelPrintSettings()
        {
            // The dialog opens in edit mode, preloaded with the current label settings.
            // GlobalParam takes the new settings only on a true result; null or false keeps the
            // old ones.
            if (CurrectMakerType == MakerType.ACalLabelPlus)
            {
                PdfPrintDialog view = new PdfPrintDialog();
                view.ImportPrintSettings(GlobalParam.Instance.LabelPrintSettings);
                view.Owner = MyViewWindow;
                view.IsEditSettingOrPrinting = true;
                var result = PrintHelper.DispatcherShowDialog(view);
                if (result != null && result.Value)
                {
                    GlobalParam.Instance.LabelPrintSettings = view.PrintSettings;
                }
            }
            else if (CurrectMakerType == MakerType.IntermecPF8t || CurrectMakerType == MakerType.IntermecPC43t)
            {
                // The Intermec models open the printer setting view through the MEF-imported
                // visualizer, passing the current maker type.
                MySettingPrinterSettingView mySetting = new MySettingPrinterSettingView(CurrectMakerType) { Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_PRINTSETTING_PRINTSETTING") };
                this._uiVisualizer.ShowDialog("Cl2UI_MySetting_NewPrinterSettingView", mySetting);
            }
        }
        /// <summary>
        /// Assigned in the constructor like the other commands. It opens CertificatePrintSettings.
        /// </summary>
        public IDelegateCommand CertificatePrintSettingsCommand { get; private set; }

        private void CertificatePrintSettings()
        {
            // Follows the same flow as the label dialog, applied to
            // GlobalParam.CertificatePrintSettings.
            PdfPrintDialog view = new PdfPrintDialog();
            view.ImportPrintSettings(GlobalParam.Instance.CertificatePrintSettings);
            view.Owner = MyViewWindow;
            view.IsEditSettingOrPrinting = true;
            var result = PrintHelper.DispatcherShowDialog(view);
            if (result != null && result.Value)
            {
                GlobalParam.Instance.CertificatePrintSettings = view.PrintSettings;
            }
        }

        /// <summary>
        /// 选择音频，
        /// </summary>
        private void ChooseAudio()
        {
            // Picks a single file limited to mp3, wma, aac and wav, and cancelling keeps the
            // current selection. Picking a file does not change IsChoosingCustomAudio, which only
            // DefaultCheck and CustomCheck set.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_AUDIOFILE") + "|*.mp3;*.wma;*.aac;*.wav";
            openFileDialog.Title = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SELECTAUDIOFILE");
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                AudioPathSelected = openFileDialog.FileName;
            }
        }

        private void DefaultCheck()
        {
            // Switches back to the finish sound from Cal2FileSystem and clears the custom flag, so
            // Save skips the copy step.
            AudioPathSelected = Cal2FileSystem.Instance.CalFinishSoundFile;
            AudioHelper.IsChoosingCustomAudio = false;
        }

        private void CustomCheck()
        {

            // Sets the custom flag and shows the stored custom path when one exists. Otherwise the
            // current path stays selected.
            AudioHelper.IsChoosingCustomAudio = true;
            if (!string.IsNullOrEmpty(AudioHelper.CustonAudioPath))
            {
                AudioPathSelected = AudioHelper.CustonAudioPath;
            }
        }

        /// <summary>
        /// =备份数据库
        /// </summary>
        private void BackUpDB()
        {

            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();

            dialog.Title = LanguageHelper.Instance.GetString(LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_SELECTFOLDER"));
            // The suggested name is the fixed prefix plus today's date as yyyy-MM-dd. The filter
            // offers .sl3 and all files.
            dialog.FileName = "DalreRexDbBackup_" + DateTime.Now.ToString("yyyy-MM-dd");
            dialog.Filter = "|*.sl3|All files (*.*)|*.*";

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // Choosing an existing file does nothing at all: no copy, no INI write and no
                    // message.
                    if (!File.Exists(dialog.FileName))
                    {
                        // The live user database file is copied. The target's folder part, cut at
                        // the last backslash, is stored so Recover can start its file dialog
                        // there.
                        File.Copy(Cal2FileSystem.Instance.USER_DATABASE_PATH, dialog.FileName, true);
                        //将数据库db的文件存放的路径写入到MySettings中【备份数据库】的自定义路径中
                        INIFile.WriteINIValue(Cal2FileSystem.Instance.MySettingsFile, "BackupDatabaseSetting", "PathCustomSeleted", dialog.FileName.Substring(0, dialog.FileName.LastIndexOf("\\")));

                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPSUCCESS"));
                    }
                }
                catch
                {
                    ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_BACKUPFAILED"));
                }

            }
        }

        public void Recover()
        {
            // Only Cancel aborts. Any other result of the warning continues to the file picker.
            MessageBoxResult result = ACalMessageBox.WarningOkCancel(LanguageHelper.Instance.GetString("LANG_MESSAGE_WARNING"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_DBBACKUPWARNING"));

            if (result == MessageBoxResult.Cancel)
            {
                return;
            }

            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();

            dialog.Title = LanguageHelper.Instance.GetString(LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_SELECTFOLDER"));
            // The file picker starts in the folder BackUpDB last stored.
            dialog.InitialDirectory = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "BackupDatabaseSetting", "PathCustomSeleted");

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    if (File.Exists(dialog.FileName))
                    {
                        // A temporary context takes the chosen file as its data source, and the
                        // file is validated before anything is copied.
                        using (var context = new Cal2Context("ACalStandalone"))
                        {
                            context.Database.Connection.ConnectionString = "Data Source=" + dialog.FileName;
                            ACalStandaloneDbService DBService = ACalStandaloneDbService.Instance;
                            if (DBService.DetectDBIsValid(context.Database.Connection))
                            {
                                // A valid file is copied over RECOVER_DATABASE_PATH,
                                // IsReadyToRecover is raised and the dialog closes with true. This
                                // method does not touch the live database file.
                                File.Copy(dialog.FileName, Cal2FileSystem.Instance.RECOVER_DATABASE_PATH, true);
                                IsReadyToRecover = true;
                                AddSystemLog("MODULE_SYSTEM_SYSTEMLOG_RECOVERDB");
                                RaiseCloseRequest(true);
                            }
                            else
                            {
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_INVALIDDB"));
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception, including one from opening the file, is reported as an
                    // invalid database.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_INVALIDDB"));
                }
            }
        }

        public void Compress()
        {
            try
            {
                using (var context = new Cal2Context("ACalStandalone"))
                {
                    // This works on the standalone connection string, not on LocalDatabasePath.
                    context.Database.Connection.ConnectionString = Cal2Context.ACalStandaloneConnectionString;
                    ACalStandaloneDbService DBService = ACalStandaloneDbService.Instance;
                    DBService.CompressDatabase(context.Database.Connection);
                }

                // Refreshes the shown size, which does nothing once IsStopChangeSize has been set.
                GetDBSize();

                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_OPERATIONSUCCESS"));

            }
            catch
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_COMMON_TIP"), LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_COMPRESSFAILED"));
            }
        }

        public void OpenDic()
        {
            System.Diagnostics.Process.Start("explorer.exe", string.Format(@"{0}\Database", Cal2FileSystem.Instance.ClientDataBasePath));
        }

        public void ChangeDBPath()
        {
            string folder = string.Empty;

            var dialog = new System.Windows.Forms.FolderBrowserDialog();

            dialog.Description = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SETNEWDBDIR");

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                folder = dialog.SelectedPath;
                // The flag is set before the path, so the setter's GetDBSize call returns without
                // recomputing, and the size shown is still that of the earlier path. Cancelling
                // the dialog changes nothing.
                IsStopChangeSize = true;
                LocalDatabasePath = folder;
            }
        }

        public void CustomAutoDBLocation()
        {
            string folder = string.Empty;

            var dialog = new System.Windows.Forms.FolderBrowserDialog();

            dialog.Description = LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_SETNEWDBBACKUPDIR");

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                folder = dialog.SelectedPath;

                AutoDBLocation = folder;
            }
        }

        public void OpenDBDIR()
        {
            try
            {
                // Any failure to start Explorer is swallowed, here and in OpenDBBackupDIR.
                OpenDirectory(LocalDatabasePath);
            }
            catch
            {

            }
        }

        public void OpenDBBackupDIR()
        {
            try
            {
                OpenDirectory(AutoDBLocation);
            }
            catch
            {

            }
        }

        public void OpenDirectory(string directory)
        {
            System.Diagnostics.Process.Start("explorer.exe", directory);
        }

        public void GetDBSize()
        {
            if (IsStopChangeSize)
            {
                return;
            }
            IsStopChangeSize = false;
            // The file checked is Cal2.sl3 directly under LocalDatabasePath. When it is absent,
            // the size shows the text 未知 instead of a number.
            if (!File.Exists(LocalDatabasePath + @"\Cal2.sl3"))
            {
                LocalDatabaseSize = "未知";
                return;
            }
            //先计算数据库的大小
            var fileInfo = new FileInfo(LocalDatabasePath + @"\Cal2.sl3");
            // Bytes are divided by 1024 twice and printed with two decimals. For example,
            // 5,242,880 bytes gives 5.00MB and 524,288 bytes gives 0.50MB.
            LocalDatabaseSize = (fileInfo.Length / 1024.0 / 1024.0).ToString("#0.00") + "MB";
        }

        public string GetDicPath(string filePath)
        {

            if (!File.Exists(filePath))
            {
                return "";
            }

            string[] sArray = filePath.Split('/');

            string disFile = filePath.Substring(0, sArray[sArray.Length - 1].Length + 1);

            if (!File.Exists(disFile))
            {
                return "";
            }

            return disFile;

        }

        #region USB设置
        /// <summary>
        /// Usb目前状态
        /// </summary>
        /// <returns></returns>
        private List<Tuple<HIDScannerType, ScannerType, USBConfig>> LoadUsbScannerConfig()
        {
            // Returns null when the device XML file is absent, and RefreshUsbScannerConfigVidPid
            // treats null as having no table.
            List<Tuple<HIDScannerType, ScannerType, USBConfig>> systemScannner = null;

            if (File.Exists(Cal2FileSystem.Instance.DevicesUSBFile))
            {
                systemScannner = new List<Tuple<HIDScannerType, ScannerType, USBConfig>>();
                XmlDocument xml = new XmlDocument();
                xml.Load(Cal2FileSystem.Instance.DevicesUSBFile);
                // Each child of the root USBConfig element is keyed by its element name, which
                // must equal a TypeName in HIDModeScannerTypeList. Unmatched elements and those
                // whose Mode does not parse are skipped. Matched elements are expected to carry
                // Mode, Vid and Pid attributes.
                foreach (XmlNode node in xml.SelectSingleNode("USBConfig").ChildNodes)
                {
                    //根据名称查询型号
                    HIDScannerType model = HIDModeScannerTypeList.FirstOrDefault(s => s.TypeName == node.Name);
                    if (model != default(HIDScannerType))
                    {
                        string Mode = node.Attributes["Mode"].Value;
                        ScannerType mode = ScannerType.Parse(Mode);
                        if (mode != ScannerType.Unknown)
                        {
                            string vid = node.Attributes["Vid"].Value;
                            string pid = node.Attributes["Pid"].Value;

                            // Vid and Pid stay as text here. RefreshUsbScannerConfigVidPid parses
                            // them as hexadecimal.
                            USBConfig usbconfig = new USBConfig { Vid = vid, Pid = pid };

                            systemScannner.Add(new Tuple<HIDScannerType, ScannerType, USBConfig>(model, mode, usbconfig));
                        }
                    }
                }
            }
            return systemScannner;
        }

        /// <summary>
        /// 更新VidPid
        /// </summary>
        private void RefreshUsbScannerConfigVidPid(HIDScannerType scannerModel,ScannerType usbType)
        {
            // With no table loaded, Vid and Pid keep their current values.
            if (_UsbScannerConfigs == null)
                return;
            // The first entry matching both HID model and USB mode wins, so a later duplicate pair
            // in the XML is never used. With no match, Vid and Pid stay.
            var targetUsbConfig = _UsbScannerConfigs.FirstOrDefault(c => c.Item1 == scannerModel && c.Item2 == usbType);
            if (targetUsbConfig != null)
            {
                var config = targetUsbConfig.Item3;
                // These are parsed as base 16, unlike the decimal INI values. For example, a Vid
                // of 00FF gives 255 and 1A2B gives 6699.
                Vid = Convert.ToUInt16(config.Vid, 16);
                Pid = Convert.ToUInt16(config.Pid, 16);
            }
        }
        #endregion

        #region 截图文件夹
        private void OpenFolder()
        {
            // The browser starts at the current screenshot folder. An OK with an empty selection
            // keeps the old folder, and Save copies the result to GlobalParam.
            var openFile = new System.Windows.Forms.FolderBrowserDialog
            {
                RootFolder = Environment.SpecialFolder.MyComputer,
                SelectedPath = this.ScreenshotFolder
            };
            if (openFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(openFile.SelectedPath))
                {
                    ScreenshotFolder = openFile.SelectedPath;
                }
            }
        }
        #endregion

        /// <summary>
        /// Static text of SqliteDBAutoBackupHelper.DefaultBackTime, computed once by the static
        /// initializer before the class is first used.
        /// </summary>
        public static string DefaultBackupTime = SqliteDBAutoBackupHelper.DefaultBackTime.ToString();
    }

}
