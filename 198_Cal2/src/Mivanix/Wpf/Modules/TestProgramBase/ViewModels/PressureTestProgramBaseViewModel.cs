/*
 * Holds the shared state of a pressure test program view model and sets up the devices that read
 * gauges automatically. InitialInstrumentReader first clears every recognizer flag. It then takes
 * the first solution device that implements IInstrumentRecognizer. If that device offers the
 * custom communication mode, it is handled as a second-generation reader, and
 * InitializeGen2AutoReader builds one AutoReaderViewModel for each enabled cascade entry.
 * Separately, any solution device whose comm instance is an IInstrumentRecognizer counts as a
 * first-generation recognizer. ConfigAndStartAutoCameraCollector wraps each of these in a started
 * ScanedCameraDisplay and asks the user to match cameras to UUT panels when a camera has none. It
 * branches on the flags InitialInstrumentReader sets, so that method must run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.TestProgramBase.Views;
using Cal2.Device.Base;
using Cal2.Device.Base.AutoCamera;
using Cal2.Device.Base.InstrumentRecognizer;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Wpf.Modules.TestProgramBase.Camera;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.ACal.Dto;
using Cal2.Core.Extensions;


using System.Threading.Tasks;
using System.Threading;
using Cal2.Windows.Interfaces;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Drawing;
using Cal2.Net02.Helper;
using System.Drawing.Imaging;
using Cal2.Device.Base.Communications;
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    public abstract partial class PressureTestProgramBaseViewModel : TestProgramViewModelBase
    {
        #region 声明

        /// <summary>
        /// 数值为MTL相应常量,0为GAUGE
        /// </summary>
        public const int PRESSURE_TYPE_GAUGE = 0;
        /// <summary>
        /// 数值为MTL相应常量,1为Abs
        /// </summary>
        public const int PRESSURE_TYPE_ABSOLUTE = 1;
        /// <summary>
        /// 数值为MTL相应常量,2为difference
        /// </summary>
        public const int PRESSURE_TYPE_DIFFERENTIAL = 2;

        private ConfigurableDevice _WorkingPressureMultiplexSwitch;
        private List<ConfigurableDevice> _AllPressureMultiplexSwitchs;
        private List<ConfigurableDevice> _WorkingPressureMultiplexSwitchList;
        private ConfigurableDevice _CurrentWorkingPressureMultiplexSwitch;
        private bool _EnabledPressureMultiplexSwitch;
        private bool _IsShowBELLEMEXChannelDelayButtton;
        private Window _MyWindow;
        private bool _IsClosingWindow;
        private bool _IsLoadingAdjustmentData;
        private ObservableCollection<PressureCalibrationPointData> _AdjustmentPointList;
        private PressureCalibrationPointData _CurrentAdjustmentPoint;
        private bool _EnableSaveAdjustmentData;
        private bool _EnableAdjustmentPreviousPoint;
        private bool _EnableAdjustmentNextPoint;
        private bool _EnableCollectionAdjustmentData;
        private DateTime? _StartTestDate;
        private DateTime? _FinishTestDate;
        private string _TestElapsedTime;
        private ObservableCollection<ConfigurableDevice> _UsingSolutionDevices;
        private string _CurrentTestItemText;
        private TestProgramStatus _ProgramStatus;
        private bool _PressureControllerRunState;
        private bool _PressureControllerControlState;
        private bool _PressureControllerStableState;
        private bool _PressureControllerMeasureState;
        private int _CycleCount;
        private CalibrationPointInfo _CurrentSetPoint;
        private string _Temperature;
        private string _Humidity;
        private string _BarometricPressure;
        private PressureCalibrationProfile _CalibrationProfile;
        private string _ProfileButtonCaption;
        private bool _IsAsFoundSaveOption;
        private bool _IsAsLeftSaveOption;
        private bool _IsAsFoundAsLeftSaveOption;
        /// <summary>
        /// These thread fields are protected, so derived classes can start, hold and stop the
        /// calibration, adjustment and live-data loops through them.
        /// </summary>
        protected Thread calibrationMainThread;
        protected Thread adjustmentMainThread;
        protected Thread calibrationProcedureThread;
        protected Thread adjustmentProcedureThread;
        protected Thread readLiveDataThread;
        protected Thread uutLiveDataThread;
        private Cal2.MetrologyBase.Pressure _RealReferencePressure;
        private ObservableCollection<ConfigurableDevice> _AllMultimeters;
        private ObservableCollection<ConfigurableDevice> _AllParallelCollector;
        private string _MeasurementReferenceDeviceID;
        private CalibrationPointInfo _CurrentExerciseSetPoint;
        private bool _CanSkipExercise;
        private bool _CanFinishExercise;
        private ObservableCollection<CalibrationPointInfo> _ExercisePoints;
        private double _ManualControlPressureValue;
        private bool _IsShowManualControlPressurePanel;
        private bool _IsShowManualControlPressureButton;
        private double _ManualControlPressureMinimum;
        private double _ManualControlPressureMaximum;
        private string _LowerPointPressure;
        private string _MiddlePointPressure;
        private string _UpperPointPressure;
        private string _DUTUnitString;
        private bool _IsShowAdjustmentControllerPanel;
        private bool _IsShowUUTLiveData;
        private bool _IsCalibrationMode;
        private ObservableCollection<BusinessType> _BusinessTypeList;
        private BusinessType _BusinessType;
        private bool _IsVerificationBizType;
        private bool _IsCalibrationBizType;
        private bool _IsTestBizType;
        private bool _ContinueInvalidSetPoint;
        private int _WindowWidth;
        private int _WindowHeight;
        private bool _IsShowTAR;
        private bool _IsShowBuildCertificate;
        private bool _IsShowBuildRecord;
        private bool _IsShowUploadRecord;
        private bool _IsShowPrintRecord;
        private bool _IsShowExportRecord;
        private bool _IsJJGStandardType;
        private bool _IsShowTestFlow;
        private bool _IsShowSearchUserUUT;
        private bool _IsShowSearchOrderInfo;
        private bool _IsShowSearchFactoryNo;
        private bool _IsShowBrowserEntry;
        private bool _IsOneWayReverseCalRoundTrip;
        private ObservableCollection<string> _UUTNameListCache;
        private ObservableCollection<string> _UUTManufacturerNameListCache;
        private ObservableCollection<string> _UUTModelListCache;
        private ObservableCollection<Customer> _CustomerListCache;
        private ObservableCollection<string> _UUTInstallModeListCache;
        private ObservableCollection<string> _UUTInstallLocationListCache;
        private ObservableCollection<string> _UUTConnectionTypeListCache;
        private ObservableCollection<string> _UUTOtherInformationListCache;
        private DateTime? _CalDateStartSelect;
        private bool _StationStatusToolTipEnabled;
        private ObservableCollection<string> _OperatorList;
        private ObservableCollection<string> _AuditorList;
        private ObservableCollection<string> _WorkMediumList;
        private ObservableCollection<string> _CalPlaceList;
        private bool _IsShowWindowCommandWorkMedium;
        private bool _IsShowWindowCommandCalPlace;
        private bool _IsStartCalibration;
        private bool _IsStartAdjustment;
        private ConfigurableDevice _WorkingMultimeter;
        private bool _IsExpandPressureControllerPanel;
        private List<SwitchableMeasureModuleInfo> _WorkingPressureControllerUsingMeasureModules;
        private ConfigurableDevice _WorkingPressureController;
        private bool _IsVirtualPressureController;
        private ObservableCollection<UUTTestPanelViewModelBase> _UnCollectDataDUTTestPanels;
        private UUTTestPanelViewModelBase _SelectedDUTTestPanel;
        private double _ReverseCalibationTargetPressureValue;
        private double _PressureControllerManualLargeControlValue;
        private string _PressureControllerManualLargeControlValueString;
        private double _PressureControllerManualSmallControlValue;
        private string _PressureControllerManualSmallControlValueString;
        private bool _IsAllowControllerSwitchRangeMode;
        private ObservableCollection<SwitchablePressureRangeMode> _ControllerRangeModeList;
        private bool _IsAllowControllerSwitchControlModule;
        private SwitchableControlModuleInfo _ControllerCurrentControlModule;
        private ObservableCollection<SwitchableControlModuleInfo> _ControllerControlModuleList;
        private List<LabDevice> _ControllerUsedExternalControlModules;
        private bool _IsAllowSwitchMeasureModule;
        private SwitchableMeasureModuleInfo _CurrentMeasureModule;
        private ObservableCollection<SwitchableMeasureModuleInfo> _MeasureModuleList;
        private bool _IsShowMeasureModuleList;
        private bool _IsCalibraionControllerPanelShowMeasureModuleList;
        private BitmapImage _ReferenceLogoPicture;
        private string _ReferenceDeviceName;
        private string _ReferenceRange;
        private string _ReferenceAccuracy;
        private bool _IsShowNormalMultimeterValuePanel;
        private ObservableCollection<CalibrationRecord> _CalRecordList;
        private bool _IsShowDUTPressureControllerToolbar;
        private Thread thrStepController;

        /// <summary>
        /// 自动识别任务状态变化通知
        /// </summary>
        public event EventHandler<AIRTaskEventArgs> NotifyAIRTestStatusChanged;

        /// <summary>
        /// 校准过程
        /// </summary>
        public abstract void CalibrationProcess();

        /// <summary>
        /// 创建被检表面板
        /// </summary>
        public abstract UUTTestPanelViewModelBase CreateUUTTestPanel(UUTBaseInfo uutInfo);


        #endregion

        #region 仪器识别器核心代码

        /// <summary>
        /// 自动读取器设备(自动识别)
        /// </summary>
        private ConfigurableDevice autoReaderDevice;
        /// <summary>
        /// 自动读取器设备(自动识别)
        /// </summary>
        private ConfigurableDevice GetAutoReaderDevice()
        {
            // The device is looked up lazily and cached on first success. A null result is not
            // cached, so while the solution has no recognizer, every call repeats the lookup in
            // TestConfiguration.TestSolution.
            if (autoReaderDevice == null)
                autoReaderDevice = TestSolutionAuthorityHelper.GetFirstInterfaceDevice(TestConfiguration.TestSolution, typeof(IInstrumentRecognizer));
            return autoReaderDevice;
        }
        /// <summary>
        /// 是否启用自动识别
        /// </summary>
        private bool _EnabledInstrumentReconginer;
        /// <summary>
        /// 获取或设置是否启用自动识别
        /// </summary>
        public bool EnabledInstrumentReconginer
        {
            get { return _EnabledInstrumentReconginer; }
            set { this.SetPropertyValue(ref _EnabledInstrumentReconginer, value, "EnabledInstrumentReconginer"); }
        }
        /// <summary>
        /// 是否是新型号读取器
        /// </summary>
        private bool _IsGen2Recognizer;
        /// <summary>
        /// 获取或设置是否是新型号读取器
        /// </summary>
        public bool IsGen2Recognizer
        {
            get { return _IsGen2Recognizer; }
            set
            {
                // The setter reacts only when SetPropertyValue reports a change. Changing to true
                // hides the scan-UUT button, but changing back to false does not show it again.
                if (this.SetPropertyValue(ref _IsGen2Recognizer, value, () => IsGen2Recognizer))
                {
                    if (_IsGen2Recognizer)
                    {
                        IsShowScanUUTButton = false;
                    }
                }
            }
        }
        /// <summary>
        /// 获取或设置是否显示识别图像提示
        /// </summary>
        public bool EnabledReconginerImageToolTip
        {
            get { return _EnabledReconginerImageToolTip; }
            set { this.SetPropertyValue(ref _EnabledReconginerImageToolTip, value, () => EnabledReconginerImageToolTip); }
        }
        /// <summary>
        /// 获取或设置是否已识别被检表信息
        /// </summary>
        public bool IsRecognizedDutInfo
        {
            get { return _IsRecognizedDutInfo; }
            set { this.SetPropertyValue(ref _IsRecognizedDutInfo, value, "IsRecognizedDutInfo"); }
        }
        /// <summary>
        /// 获取或设置是否正在识别多个被检表信息
        /// </summary>
        public bool IsRecognizingMultipleDutInfo
        {
            get { return _IsRecognizingMultipleDutInfo; }
            set { this.SetPropertyValue(ref _IsRecognizingMultipleDutInfo, value, () => IsRecognizingMultipleDutInfo); }
        }
        /// <summary>
        /// 初始化自动识别
        /// </summary>
        public virtual void InitialInstrumentReader()
        {

            // Every flag is reset before detection, so running this again on a solution with no
            // reader leaves recognition and its tooltips switched off instead of keeping earlier
            // values.
            EnabledInstrumentReconginer = false;
            IsGen2Recognizer = false;
            EnabledReconginerImageToolTip = false;
            IsShowStartWithAutoRecognizeDutInfo = false;
            //先判断是否是新型自动读取器(读取器)
            var device = GetAutoReaderDevice();
            // CreateCommInstance must succeed before CommInstance is read. If it fails, the Gen2
            // path is skipped entirely, and only the first-generation check below can enable
            // recognition.
            if (device != null && device.CreateCommInstance())
            {
                // A reader counts as second generation when its comm instance lists
                // CommunicationMode.Custom, matched by ID, among its supported modes. Any other
                // mode list means the device is not handled as a Gen2 reader here.
                IsGen2Recognizer = device.CommInstance.SupportCommModes.Count(t => t.ID == CommunicationMode.Custom.ID) > 0;
                if (IsGen2Recognizer)
                {
                    // Builds AutoReaderVmList from the device's cascade configuration before the
                    // flags below read that list.
                    InitializeGen2AutoReader(device);
                    EnabledInstrumentReconginer = true;
                    // The image tooltip is enabled only when both global settings are on: saving
                    // recognize images and showing them.
                    EnabledReconginerImageToolTip = GlobalParam.Instance.IsSaveRecognizeImage && GlobalParam.Instance.IsShowRecognizeImage;
                    // All returns true on an empty sequence. If no cascade entry was enabled, the
                    // start-with-auto-recognize option is therefore still shown. Otherwise every
                    // reader view model must ask for it.
                    IsShowStartWithAutoRecognizeDutInfo = AutoReaderVmList.All(t => t.IsShowAutoRecognizeDutInfo);
                    StartAutoStandbyMonitor();
                    // Notifies bindings of IsAutoSwitchGaugeConnectorsType once the readers exist,
                    // because that value is not set through a setter here.
                    this.RaisePropertyChanged(()=>IsAutoSwitchGaugeConnectorsType);
                }
            }
            //传统的SP读取器
            var recognizers = GetGen1WorkingInstrumentRecognizerList();
            // This check runs whether or not a Gen2 reader was found, so a solution holding both
            // kinds of device ends with recognition enabled by either path.
            if (recognizers != null && recognizers.Count > 0)
                EnabledInstrumentReconginer = true;
        }

        /// <summary>
        /// 获取第一代自动识别器列表
        /// </summary>
        public virtual ObservableCollection<ConfigurableDevice> GetGen1WorkingInstrumentRecognizerList()
        {
            // A new collection is built on every call, so callers get a fresh snapshot of
            // UsingSolutionDevices rather than a shared list.
            ObservableCollection<ConfigurableDevice> result = new ObservableCollection<ConfigurableDevice>();
            foreach (var device in UsingSolutionDevices)
            {
                // A device whose CommInstance is null fails the type test and is left out, so only
                // devices with a created recognizer instance are returned.
                if (device.CommInstance is IInstrumentRecognizer)
                    result.Add(device);
            }
            return result;
        }
        #endregion

        #region 自动摄像头

        /// <summary>
        /// 向外增加相机主窗口的宽度
        /// </summary>
        public IDelegateCommand AddCameraWidthCommand { get; set; }

        /// <summary>
        /// 向里缩进相机主窗口的宽度
        /// </summary>
        public IDelegateCommand DecreaseCameraWidthCommand { get; set; }

        /// <summary>
        /// 打开相机参数设置框
        /// </summary>
        public IDelegateCommand CameraSettingCommand { get; set; }

        /// <summary>
        /// 处理鼠标右击事件。
        /// </summary>
        public IDelegateCommand CameraMouseClickCommand { get; private set; }

        /// <summary>
        /// 视频列表
        /// </summary>
        public ObservableCollection<ScanedCameraDisplay> ScanedCameraList
        {
            get { return _ScanedCameraList; }
            set
            {
                this.SetPropertyValue(ref _ScanedCameraList, value, "ScanedCameraList");
            }
        }

        private string _OpenCameraPanelTitle;
        /// <summary>
        /// 自动摄像头标题
        /// </summary>
        public string OpenCameraPanelTitle
        {
            get { return _OpenCameraPanelTitle; }
            set
            {
                this.SetPropertyValue(ref _OpenCameraPanelTitle, value, "OpenCameraPanelTitle");
            }
        }

        /// <summary>
        /// 摄像头面板打开后的大小
        /// </summary>
        public double CameraOpenWidth
        {
            get { return _CameraOpenWidth; }
            set
            {
                this.SetPropertyValue(ref _CameraOpenWidth, value, "CameraOpenWidth");
                // The image is kept 60 narrower than the panel. For example, an open width of 300
                // gives an image width of 240.
                CameraImageWidth = value - 60;
            }
        }

        /// <summary>
        /// 摄像头面板打开后展示图像的大小
        /// </summary>
        public double CameraImageWidth
        {
            get { return _CameraImageWidth; }
            set
            {
                this.SetPropertyValue(ref _CameraImageWidth, value, "CameraImageWidth");
            }
        }

        /// <summary>
        /// 向外增加相机主窗口的宽度
        /// </summary>
        public void AddCameraWidth()
        {
            // Grows in steps of 15 while the width is at most 700. A width of 700 becomes 715, and
            // further clicks do nothing, so 715 is the largest width reachable this way.
            if (CameraOpenWidth <= 700)
                CameraOpenWidth = CameraOpenWidth + 15;
        }

        /// <summary>
        /// 向里缩减相机主窗口的宽度
        /// </summary>
        public void DecreaseCameraWidth()
        {
            // Shrinks in steps of 15 while the width is at least 270. A width of 270 becomes 255,
            // which is the smallest width reachable by repeated clicks.
            if (CameraOpenWidth >= 270)
                CameraOpenWidth = CameraOpenWidth - 15;
        }

        /// <summary>
        /// 打开相机设置参数
        /// </summary>
        public void CameraSetting()
        {
            if (ScanedCameraList != null && ScanedCameraList.Count > 0)
            {
                // The dialog edits a copy built from the first camera's parameters, so cancelling
                // leaves every camera's settings as they were.
                AutoCameraParameter para = new AutoCameraParameter();
                para.TappingCount = ScanedCameraList[0].CameraParameter.TappingCount;
                para.TappingTime = ScanedCameraList[0].CameraParameter.TappingTime;
                para.ImageSavingFolder = ScanedCameraList[0].CameraParameter.ImageSavingFolder;
                para.IsUpExposure = ScanedCameraList[0].CameraParameter.IsUpExposure;
                var viewModel = new CameraSettingViewModel(para);
                var result = _uiVisualizer.ShowDialog("Cal2.Wpf.Modules.TestProgramBase.Camera.CameraSettingView", viewModel);
                if (result.Value)
                {
                    // On confirmation, the same edited parameter object is assigned to every
                    // camera in the list, so all cameras then share one set of tapping and
                    // exposure settings.
                    foreach (var item in ScanedCameraList)
                    {
                        item.CameraParameter = para;
                    }
                }
            }

        }

        /// <summary>
        /// 鼠标点击，详情可见视图事件
        /// </summary>
        /// <param name="e"></param>
        public void CameraMouseClick(EventArgs e)
        {
            try
            {
                // Converts the click into a position relative to the clicked image, with its
                // actual size and a right-button flag. It then passes these to the camera bound as
                // that image's DataContext. Casts that give null lead to an exception, which the
                // catch below logs.
                var eventArgs = e as MouseButtonEventArgs;
                var thisImage = eventArgs.OriginalSource as System.Windows.Controls.Image;
                System.Windows.Point point = Mouse.GetPosition(eventArgs.OriginalSource as FrameworkElement);
                bool isRight = eventArgs.ChangedButton == MouseButton.Right;
                MouseEventArgsHelper mouseEventArgs = new MouseEventArgsHelper(isRight, thisImage.ActualHeight, thisImage.ActualWidth, point.X, point.Y);
                var camera = thisImage.DataContext as ScanedCameraDisplay;
                camera.PositionIngCent(null, mouseEventArgs);
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }

        }


        /// <summary>
        /// 配置并且启动摄像头
        /// </summary>
        protected bool ConfigAndStartAutoCameraCollector()
        {
            // Second-generation readers take priority. Each reader's SetMeterInfo is started on
            // its own task, and the method returns true at once without waiting for any of them to
            // finish.
            if (IsGen2Recognizer)
            {
                //新的读取器
                AutoReaderVmList.ForEach(t =>
                    {
                        Task.Factory.StartNew(() =>
                        {
                            t.SetMeterInfo();
                        });
                    });
                return true;
            }
            else if (EnabledInstrumentReconginer)
            {
                try
                {
                    var recognizers = GetGen1WorkingInstrumentRecognizerList();
                    var workingTapper = GetWorkingTapper();
                    // The camera list is replaced on each call, so cameras from an earlier run are
                    // no longer shown in the panel.
                    ScanedCameraList = new ObservableCollection<ScanedCameraDisplay>();
                    int i = 1;
                    foreach (var recognizer in recognizers)
                    {
                        var camera = new ScanedCameraDisplay(recognizer.CommInstance as IInstrumentRecognizer, workingTapper == null ? null : workingTapper.CommInstance as ITapper);
                        // Cameras are numbered from 1 in the order the recognizers are listed.
                        // With three recognizers, they get 1, 2 and 3.
                        camera.SequenceNumber = i++;
                        camera.BindingDeviceName = recognizer.DeviceName;
                        camera.UUTPanelInfoList = this.UUTTestPanels;
                        // Each camera gets the shared UUT panel list, and its recognizer and
                        // monitor are started before it is added to the displayed list.
                        camera.CameraInstance.StartRecognizer();
                        camera.StartMonitor();
                        // The add is marshalled through DispatcherInvoke because the bound
                        // ObservableCollection belongs to the UI.
                        DispatcherInvoke(new Action(() =>
                        {
                            ScanedCameraList.Add(camera);
                        }));
                    }
                    OpenCameraPanelTitle = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_DEVICE");
                    bool isOK = false;
                    if (ScanedCameraList != null && UUTTestPanels != null)
                    {
                        // There must be at least one camera per UUT panel. With 2 cameras and 3
                        // panels the method returns false; with 3 cameras and 2 panels it goes on.
                        // A null camera list or panel list also returns false.
                        if (ScanedCameraList.Count < UUTTestPanels.Count)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    // A camera without an assigned UUT panel triggers the distribution dialog.
                    // When every camera already has a panel, the collector is accepted without
                    // asking.
                    var uncorrectList = ScanedCameraList.Where(item => item.UUTPanelInfo == null);
                    if (uncorrectList.Count() > 0)
                    {
                        var cameraDistribution = new CameraDistributionViewModel(this.ScanedCameraList, this.UUTTestPanels);
                        DispatcherInvoke(new Action(() =>
                        {
                            // The dialog runs on the UI thread, and its result is written to isOK,
                            // which the code below then reads.
                            isOK = _uiVisualizer.ShowDialog("Cal2.Wpf.Modules.TestProgramBase.Camera.CameraDistributionView", cameraDistribution).Value;
                        }));

                    }
                    else
                    {
                        isOK = true;
                    }
                    if (isOK)
                    {
                        // The camera player is shown only after the cameras have been matched,
                        // either automatically or by the user confirming the dialog.
                        IsDisplayCameraPlayer = true;
                    }
                    else
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception during setup is logged and reported as a failed start by
                    // returning false.
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
            // When neither kind of recognizer is enabled, there is nothing to start, and the
            // caller is told setup succeeded.
            return true;
        }

        #endregion

        #region 自动读取器

        /// <summary>
        /// 自动读取器通讯配置命令
        /// </summary>
        public IDelegateCommand RecognizerCommConfigCommand { get; private set; }

        /// <summary>
        /// 获取询问自动标配识别触发
        /// </summary>
        public IDelegateCommand StartWithAutoRecognizeDutInfoCommand { get; private set; }

        public IDelegateCommand SetGaugeConnectorsTypeCommand { get; private set; }


        /// <summary>
        /// 组合式读取器列表
        /// </summary>
        public ObservableCollection<AutoReaderViewModel> AutoReaderVmList
        {
            get { return _AutoReaderVmList; }
            set
            {
                // Detaches the change handler from the previous collection before replacing it, so
                // the old list no longer raises reader events here. Errors while detaching are
                // ignored.
                if (_AutoReaderVmList != null)
                {
                    try
                    {
                        _AutoReaderVmList.CollectionChanged -= AutoReaderVmList_CollectionChanged;
                    }
                    catch { }
                }

                if (SetPropertyValue(ref _AutoReaderVmList, value, () => AutoReaderVmList))
                {
                    // The handler is attached only when the stored collection actually changed.
                    value.CollectionChanged += AutoReaderVmList_CollectionChanged;
                }
                    
            }
        }

        private int _AutoReaderCount;
        public int AutoReaderCount
        {
            get { return _AutoReaderCount; }
            set { this.SetPropertyValue(ref _AutoReaderCount, value, () => AutoReaderCount); }
        }
        #region private method

        /// <summary>
        /// Uses the cached reader device from GetAutoReaderDevice. It rebuilds the Gen2 reader view
        /// models without the caller passing a device.
        /// </summary>
        private void InitializeGen2AutoReader()
        {
            var autoReader = GetAutoReaderDevice();
            InitializeGen2AutoReader(autoReader);
        }

        private void InitializeGen2AutoReader(ConfigurableDevice autoReader)
        {
            // The list is replaced before any checks. A missing reader, a failed comm instance or
            // an empty cascade string therefore leaves an empty list and a count of 0.
            AutoReaderVmList = new ObservableCollection<AutoReaderViewModel>();

            if (autoReader != null && autoReader.CreateCommInstance())
            {
                //遍历级联项，一个配置项，即一（个）路识别器
                if (!string.IsNullOrEmpty(autoReader.CurrentCommunicationConfig.CascadeConfig))
                {
                    var cascadeConfig = CascadeCommConfig.LoadConfig(autoReader.CurrentCommunicationConfig.CascadeConfig);
                    // Only enabled cascade entries become readers. With three entries of which one
                    // is disabled, two AutoReaderViewModel instances are created.
                    var cascadeDeviceConfigList = cascadeConfig.DeviceConfigs.Where(t => t.IsEnable);

                    foreach (var device in cascadeDeviceConfigList)
                    {
                        // Each cascade entry gets its own clone of the reader device, so that
                        // entry's communication config and comm instance are set apart from the
                        // base device.
                        var t_autoReader = autoReader.Clone() as ConfigurableDevice;
                        t_autoReader.CurrentCommunicationConfig = cascadeConfig.GetCommConfig(device);

                        // If the comm instance can parse configuration strings, the entry's
                        // InnerConfigString replaces the config taken from the cascade. Otherwise,
                        // the cascade-derived config is kept.
                        var commConfigEx = t_autoReader.CommInstance as ICommunicationConfigurationExtension;
                        if (commConfigEx != null)
                        {
                            var commConfig = commConfigEx.StringToCommunicationConfiguration(device.InnerConfigString);
                            t_autoReader.CurrentCommunicationConfig = commConfig;
                        }

                        // The comm instance is cleared and created again, so this entry's
                        // communication is initialized with the config it was just given.
                        t_autoReader.CommInstance = null;
                        t_autoReader.CreateCommInstance();
                        t_autoReader.CommInstance.InitializeCommunication(t_autoReader.CurrentCommunicationConfig);
                        RegisterRecognizer(t_autoReader);

                        // Each reader view model starts monitoring and then takes the barcode
                        // recorded on its cascade entry.
                        var autoReaderVm = new AutoReaderViewModel(t_autoReader, this, "");
                        autoReaderVm.StartMonitor();
                        autoReaderVm.BarcodeContent = device.Barcode;
                        // The add goes through DispatcherInvoke because AutoReaderVmList is bound
                        // to the UI and has a change handler attached by its setter.
                        DispatcherInvoke(new Action(() =>
                        {
                            AutoReaderVmList.Add(autoReaderVm);
                        }));
                    }
                }
            }

            // Publishes the number of readers in the list for bindings once the cascade loop has
            // finished.
            AutoReaderCount = AutoReaderVmList.Count;
        }

        #endregion


        #endregion

    }
}
