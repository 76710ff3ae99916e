/*
 * Runs one camera-based reading station. It wraps a configured recognizer device, pulls live
 * frames and readings from it on a background loop, draws them into WPF bitmaps, and links the
 * station to a unit-under-test panel inside a pressure, electrical or process test program.
 * StartMonitor launches two long-running loops, ReadValue and Ping. They share fields with the UI
 * thread (bitmaps, AIRStatus, the reading string) and end only through the cancellation sources
 * that StopMonitor cancels. Each ReadValue pass refreshes link and licence status, formats the
 * reading for the panel, redraws the image and feeds a debounced gauge-change state machine that
 * can start automatic recognition of a newly placed gauge. Commands let the user add, query, edit,
 * recognize or remove the gauge, resize the panel, take screenshots and set focus points on the
 * image. Standby stops the monitor loops and resume restarts them.
 */
namespace Cal2.Wpf.Modules.TestProgramBase.ViewModels
{
    using AForge.Imaging.Filters;
    using Cal2.DataAccess;
    using Cal2.Device.Base.AutoCamera;
    using Cal2.Device.Base.InstrumentRecognizer;
    using Cal2.Device.Interfaces.Base;
    using Cal2.Device.Interfaces.InstrumentRecognizer;
    using Cal2.Device.Interfaces.Pressure;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.TestConfiguration.TestProgram;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using Cal2.Wpf.Business.Base;
    using Cal2.Wpf.Helpers;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Modules.PressureTestConfiguration.Views;
    using Cal2.Wpf.Modules.TestProgramBase.Controls;
    using Cal2.Wpf.Modules.TestProgramBase.ViewModels.Electrical;
    using Cal2.Wpf.Modules.TestProgramBase.Views;
    using CalneVia.Windows.Drawing;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using ToastNotification.Base;
    using ToastNotification.View;
    using ToastNotification.ViewModel;
    using Selbera.Domain;

    /// <summary>
    /// State for a single recognizer station. The constructor reads tpVm.TestConfiguration and its
    /// UUT type at once, so it needs a non-null program with a configuration. Most behaviour
    /// branches on the concrete program type, and adding or editing gauges works only for pressure
    /// programs.
    /// </summary>
    public class AutoReaderViewModel : ViewModel
    {
        #region 变量定义

        private string _UUTNumberText;
        private string _PanelName;
        /// <summary>
        /// 表盘上的条码内容
        /// </summary>
        private string _BarcodeContent;
        /// <summary>
        /// The configured device. Its CurrentCommunicationConfig.DeviceTag is read for the panel
        /// name and overwritten by UpdateDeviceTag when the reader supplies its own tag.
        /// </summary>
        private ConfigurableDevice _Device;
        /// <summary>
        /// The device's CommInstance cast to IInstrumentRecognizer, so it is null when that cast
        /// fails. Most members test the reader with "is" before use, but StartMonitor, StopMonitor
        /// and Close call it directly.
        /// </summary>
        private IInstrumentRecognizer _Reader;
        private UUTTestPanelViewModelBase _UUTPanel;
        /// <summary>
        /// Within this class only ImageSavingFolder is read from it, by SaveImage.
        /// </summary>
        private AutoCameraParameter _CameraParameter = new AutoCameraParameter();
        private TestProgramViewModelBase _TestProgramViewModel;
        private string _ResolutionDisplayName;
        private string _AccuracyDisplayName;

        /// <summary>
        /// Target address for the Ping loop. StartMonitor fills it only when the reader's settings
        /// are socket settings; otherwise it keeps its initial value.
        /// </summary>
        private string ipAddress = "";

        /// <summary>
        /// 当前读数是否在期望值允许的误差范围内
        /// </summary>
        private bool _IsIndicationWithinTolerance = true;
        /// <summary>
        /// 相机界面是否在数据采集状态
        /// </summary>
        private bool _IsCollectingData = false;
        /// <summary>
        /// 图片宽度
        /// </summary>
        private double _ImageWidth = 360;
        /// <summary>
        /// 图片高度
        /// </summary>
        private double _ImageHeight = 480;
        /// <summary>
        /// 图片裁剪区间高度
        /// </summary>
        private double _CropImageSideLength;
        /// <summary>
        /// 当前表计类型是否支持
        /// </summary>
        private bool _IsSupportType = true;
        /// <summary>
        /// 是否低功耗启动
        /// </summary>
        private bool _IsLowPowerMode = false;
        /// <summary>
        /// 图片传送模式
        /// </summary>
        private string _ImageTransferModeInfo;

        /// <summary>
        /// Task running ReadValue. Its token is polled once at the top of every loop pass, so
        /// cancellation takes effect only between passes.
        /// </summary>
        private Task _MonitorTask;
        private CancellationTokenSource _MonitorTaskCancel;

        /// <summary>
        /// Task running the Ping loop and its token source. StartMonitor creates both together with
        /// the monitor task, and StopMonitor cancels them together.
        /// </summary>
        private Task _MonitorNetworkStatus;
        private CancellationTokenSource _MonitorNetworkStatusCancel;

        /// <summary>
        /// 识别仪原始读数
        /// </summary>
        private string _OriginalReadingValue;
        /// <summary>
        /// 识别仪读数
        /// </summary>
        private double _ReadingValue;

        /// <summary>
        /// Fixed in the constructor from the configuration's UUT type ID. It decides cropping,
        /// adorner and scale-arc drawing, the support check and several comparisons; None when the
        /// ID is not in the mapping.
        /// </summary>
        private MeterType MeterType = MeterType.None;

        /// <summary>
        /// Snapshot of the recognizer's TargetObjectInfo, taken on each frame before the reading is
        /// computed. It fills NaN gaps in scan results, supplies the resolution for reading
        /// formatting, and is the recognized side of the range comparison.
        /// </summary>
        private AutoReaderDutInfo dutInfoFromRecognizer;
        /// <summary>
        /// Raw result of the last ScanDutInfo call, with NaN gaps possibly filled from the
        /// recognizer's target info.
        /// </summary>
        private RecognizedDutInfo _RecognizedDutInfo;
        /// <summary>
        /// Frame bytes taken right after the last scan, so the recognized info can be shown with
        /// the image it came from. Cleared together with the recognized info.
        /// </summary>
        private byte[] _RecognizedDutImageMapData;
        private RecognizedDutModelInfo _RecognizedDutModelInfo;
        /// <summary>
        /// UUT info built from the scan or from an add or edit. Its setter re-evaluates
        /// IsDutInfoComplete on every real change.
        /// </summary>
        private UUTBaseInfo _RecognizedUUTInfo;

        /// <summary>
        /// Latest encoded frame bytes. ReadValue fills it from the reader, or with the no-signal
        /// picture on a fresh start, and UpdateWriteableBitmap decodes it each pass.
        /// </summary>
        private byte[] _ShowingMapData;
        /// <summary>
        /// Lazily built cache behind NoSignalImageData.
        /// </summary>
        private byte[] noSignalImageData;
        private BitmapSource _ShowingMap;
        /// <summary>
        /// Reused from frame to frame. Setting this field or the cropped one to null makes
        /// UpdateWriteableBitmap allocate a new bitmap sized to the next frame; that is how
        /// frame-size changes, standby and mode switches are handled.
        /// </summary>
        private WriteableBitmap _WritableBitmap;
        private WriteableBitmap _CroppedWritableBitmap;

        /// <summary>
        /// 裁剪图片时顶部被裁掉的高度
        /// </summary>
        private int _TopCutHeigth = 0;

        /// <summary>
        /// 非编辑状态下的Panel宽度
        /// </summary>
        private int _PanelWidth;
        /// <summary>
        /// 原始Panel宽度
        /// </summary>
        public int _OriginalPanelWidth;

        private string _NetworkStatus;
        private string _NetworkRoundtripTime;
        /// <summary>
        /// Edge-mask overlay built from the on-screen frame just before a recognition scan.
        /// </summary>
        private BitmapSource _MaskMap;

        #endregion

        #region 命令定义

        /// <summary>
        /// Built in the constructor. Commands tied to CanAddDutInfo, CanEditDutInfo and similar
        /// predicates are disabled while calibrating or when no program is attached. The
        /// recognition, image and screenshot commands carry no predicate.
        /// </summary>
        public IDelegateCommand AddDutInfoCommand { get; private set; }
        public IDelegateCommand EditDutInfoCommand { get; private set; }
        public IDelegateCommand NewCalibrationCommand { get; private set; }
        public IDelegateCommand QueryDutInfoCommand { get; private set; }
        public IDelegateCommand RemoveDutCommand { get; private set; }
        public IDelegateCommand OpenTestDataWindowCommand { get; private set; }
        public IDelegateCommand SaveUUTPanelTestDataCommand { get; private set; }
        public IDelegateCommand ExtendUUTTestPanelWidthCommand { get; private set; }
        public IDelegateCommand ShrinkUUTTestPanelWidthCommand { get; private set; }
        public IDelegateCommand CloseUUTTestPanelCommand { get; private set; }
        public IDelegateCommand ScreenshotCommand { get; private set; }
        public IDelegateCommand ShowErrorGraphCommand { get; private set; }
        public IDelegateCommand ViewUserUUTCommand { get; private set; }
        /// <summary>
        /// 图像鼠标抬起事件
        /// </summary>
        public IDelegateCommand ImageMouseLeftButtonUpCommand { get; private set; }
        public IDelegateCommand AutoRecognizeDutInfoCommand { get; private set; }
        public IDelegateCommand AddRecognizedDutInfoCommand { get; private set; }
        public IDelegateCommand ReRecognizeDutInfoCommand { get; private set; }
        public IDelegateCommand EditRecognizedDutInfoCommand { get; private set; }
        public IDelegateCommand OnMouseDoubleClickCommand { get; private set; }
        public IDelegateCommand OnUUTPropertyGotFocusCommand { get; private set; }
        public IDelegateCommand OnUUTPropertyLostFocusCommand { get; private set; }
        public IDelegateCommand ImageMouseEnterCommand { get; private set; }
        public IDelegateCommand SetGaugeConnectorsTypeCommand { get; private set; }

        #endregion

        #region 事件定义
        /// <summary>
        /// Raised after recognized info is added, edited or rescanned, so listeners read
        /// RecognizedUUTInfo again.
        /// </summary>
        public event EventHandler OnRecognizedDutInfoChanged;
        /// <summary>
        /// Raised only when IsJoinCalibration actually changes value, not on every assignment.
        /// </summary>
        public event EventHandler OnIsJoinCalibrationChanged;
        #endregion

        #region 属性定义

        /// <summary>
        /// 表盘编号标题（Test # 或 ID #）
        /// </summary>
        public string UUTNumberText
        {
            get
            {
                return _UUTNumberText;
            }
            set
            {
                SetPropertyValue(ref _UUTNumberText, value, nameof(UUTNumberText));
            }
        }
        /// <summary>
        /// Panel名称
        /// </summary>
        public string PanelName
        {
            get
            {
                return _PanelName;
            }
            set
            {
                SetPropertyValue(ref _PanelName, value, () => PanelName);
            }
        }
        /// <summary>
        /// 表盘上的条码内容
        /// </summary>
        public string BarcodeContent
        {
            get
            {
                return _BarcodeContent;
            }
            set
            {
                SetPropertyValue(ref _BarcodeContent, value, () => BarcodeContent);
            }
        }
        public ConfigurableDevice Device
        {
            get
            {
                return _Device;
            }
            set
            {
                SetPropertyValue(ref _Device, value, () => this.Device);
            }
        }
        public IInstrumentRecognizer Reader
        {
            get
            {
                return _Reader;
            }
            set
            {
                SetPropertyValue(ref _Reader, value, () => Reader);
            }
        }
        public UUTTestPanelViewModelBase UUTPanel
        {
            get
            {
                return _UUTPanel;
            }
            set
            {
                // The follow-up runs only on a real change. CanEditDutInfo and IsPromptAddUUT are
                // re-notified, and assigning a panel turns joint calibration on; clearing the
                // panel leaves IsJoinCalibration as it was.
                if (SetPropertyValue(ref _UUTPanel, value, () => UUTPanel))
                {
                    RaisePropertyChanged(nameof(CanEditDutInfo));
                    UpdateIsPromptAddUUT();
                    if (_UUTPanel != null)
                    {
                        // 表计有效时就设置成联动
                        IsJoinCalibration = true;
                    }
                }
            }
        }
        public AutoCameraParameter CameraParameter
        {
            get
            {
                return _CameraParameter;
            }
            set
            {
                SetPropertyValue(ref _CameraParameter, value, nameof(CameraParameter));
            }
        }
        public TestProgramViewModelBase TestProgramViewModel
        {
            get
            {
                return _TestProgramViewModel;
            }
            set
            {
                SetPropertyValue(ref _TestProgramViewModel, value, nameof(TestProgramViewModel));
            }
        }

        public string ResolutionDisplayName
        {
            get
            {
                return _ResolutionDisplayName;
            }
            set
            {
                SetPropertyValue(ref _ResolutionDisplayName, value, () => ResolutionDisplayName);
            }
        }
        public string AccuracyDisplayName
        {
            get
            {
                return _AccuracyDisplayName;
            }
            set
            {
                SetPropertyValue(ref _AccuracyDisplayName, value, () => AccuracyDisplayName);
            }
        }
        /// <summary>
        /// 当前读数是否在期望值允许的误差范围内
        /// </summary>
        public bool IsIndicationWithinTolerance
        {
            get
            {
                return _IsIndicationWithinTolerance;
            }
            set
            {
                SetPropertyValue(ref _IsIndicationWithinTolerance, value, () => IsIndicationWithinTolerance);
            }
        }
        /// <summary>
        /// 相机界面是否在数据采集状态
        /// </summary>
        public bool IsCollectingData
        {
            get
            {
                return _IsCollectingData;
            }
            set
            {
                SetPropertyValue(ref _IsCollectingData, value, () => IsCollectingData);
            }
        }
        /// <summary>
        /// 图片宽度
        /// </summary>
        public double ImageWidth
        {
            get
            {
                return _ImageWidth;
            }
            set
            {
                SetPropertyValue(ref _ImageWidth, value, () => ImageWidth);
            }
        }
        /// <summary>
        /// 图片高度
        /// </summary>
        public double ImageHeight
        {
            get
            {
                return _ImageHeight;
            }
            set
            {
                SetPropertyValue(ref _ImageHeight, value, () => ImageHeight);
            }
        }
        /// <summary>
        /// 图片裁剪区间高度
        /// </summary>
        public double CropImageSideLength
        {
            get
            {
                return _CropImageSideLength;
            }
            set
            {
                SetPropertyValue(ref _CropImageSideLength, value, () => CropImageSideLength);
            }
        }
        /// <summary>
        /// 当前表计类型是否支持
        /// </summary>
        public bool IsSupportType
        {
            get
            {
                return _IsSupportType;
            }
            set
            {
                SetPropertyValue(ref _IsSupportType, value, () => IsSupportType);
            }
        }
        /// <summary>
        /// 是否低功耗启动
        /// </summary>
        public bool IsLowPowerMode
        {
            get
            {
                return _IsLowPowerMode;
            }
            set
            {
                SetPropertyValue(ref _IsLowPowerMode, value, () => IsLowPowerMode);
            }
        }

        /// <summary>
        /// 图片传送模式
        /// </summary>
        public string ImageTransferModeInfo
        {
            get
            {
                return _ImageTransferModeInfo;
            }
            set
            {
                SetPropertyValue(ref _ImageTransferModeInfo, value, () => ImageTransferModeInfo);
            }
        }

        public bool IsCalibratingStatus
        {
            get
            {
                // Pressure programs expose calibration status as a method and electrical ones as a
                // property. Any other program type, including process programs, reports false
                // here.
                if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTestProgramBaseViewModel)
                {
                    return pressureTestProgramBaseViewModel.IsCalibratingStatus();
                }
                else if (TestProgramViewModel is ElectricalTestProgramBaseViewModel electricalTestProgramBaseViewModel)
                {
                    return electricalTestProgramBaseViewModel.IsCalibratingStatus;
                }
                return false;
            }
        }

        public TestProgramStatus ProgramStatus
        {
            get
            {
                if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTestProgramBaseViewModel)
                {
                    return pressureTestProgramBaseViewModel.ProgramStatus;
                }
                else if (TestProgramViewModel is ElectricalTestProgramBaseViewModel electricalTestProgramBaseViewModel)
                {
                    return electricalTestProgramBaseViewModel.ProgramStatus;
                }
                else if (UUTPanel is ProcessUUTTestPanelViewModelBase proUUTTestPanelViewModel)
                {
                    // A process panel that is waiting for stability is reported as CollectingData,
                    // so ReadValue also checks tolerance during that phase. With no matching
                    // program or panel the status is NoStartup.
                    if(proUUTTestPanelViewModel.ProgramStatus == TestProgramStatus.WaitForStable)
                        return TestProgramStatus.CollectingData;
                    else
                        return proUUTTestPanelViewModel.ProgramStatus;
                }
                else
                {
                    return TestProgramStatus.NoStartup;
                }
            }
        }
        public double CurrentSetPoint
        {
            get
            {
                // NaN means there is no set point, as for electrical programs or without a process
                // panel. ReadValue hands this value to IsRecognizerValueWithinTolerance.
                if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTestProgramBaseViewModel)
                {
                    return pressureTestProgramBaseViewModel.CurrentSetPoint.SetPoint;
                }
                else if (TestProgramViewModel is ElectricalTestProgramBaseViewModel electricalTestProgramBaseViewModel)
                {
                    return double.NaN;
                }
                else if (UUTPanel is ProcessUUTTestPanelViewModelBase proUUTTestPanelViewModel)
                {
                    return proUUTTestPanelViewModel.CurrentSetPoint.SetPoint;
                }
                return double.NaN;
            }
        }
        private bool ShouldOptimizeReaderValue()
        {
            // True only once the panel's pressure program has started calibration; a missing panel
            // or program yields false.
            return UUTPanel?.TestProgramViewModel?.IsStartCalibration ?? false;
        }

        public bool IsStationMode
        {
            get
            {
                if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTestProgramBaseViewModel)
                {
                    // A null TestConfiguration compares as null == false, which is false, so it
                    // counts as not station mode. Electrical programs always count as station
                    // mode, and all others never do.
                    return pressureTestProgramBaseViewModel.TestConfiguration?.UsingTraditionalModel == false && pressureTestProgramBaseViewModel.IsSupportStation;
                }
                else if (TestProgramViewModel is ElectricalTestProgramBaseViewModel electricalTestProgramBaseViewModel)
                {
                    // 电测程序直接返回true
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 是否需要显示添加表计信息的文字提示
        /// 开始标定时，工作表位项为空时提示
        /// </summary>
        public bool IsPromptAddUUT
        {
            get
            {
                if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTestProgramBaseViewModel)
                {
                    // The prompt shows only when the program is not asking for a reference, no
                    // scan is running and no panel is assigned. Anything that changes these must
                    // call UpdateIsPromptAddUUT, because this property has no backing field to
                    // raise on its own.
                    return !pressureTestProgramBaseViewModel.IsPromptAddReference && !IsRecognizingDutInfo && (UUTPanel == null);
                }

                return false;
            }
        }

        /// <summary>
        /// 是否放指针表
        /// </summary>
        public bool HasDut
        {
            get
            {
                // Read live from the reader on each access. Readers without IRecognizingDutInfo
                // always report no gauge.
                if(Reader is IRecognizingDutInfo recognizingInfo)
                {
                    return recognizingInfo.HasDut;
                }
                return false;
            }
        }

        // ===== 换表自动识别状态机 =================================
        // 基于 HasDut 的本地换表检测，采用 Empty 缓冲窗口过滤 HasDut 的瞬时抖动。
        //
        // 状态语义:
        //   Present      — 表计在位，无需识别
        //   MaybeEmpty   — HasDut=true -> false 的瞬时状态(已记录消失起点)
        //   Empty        — MaybeEmpty 持续超过阈值，认定表计已拿走
        //   MaybePresent — Empty 后首次收到 HasDut=true，等待确认
        //
        // 转换规则 (见 ProcessGaugeChangeDetection):
        //   Present && !HasDut                   → MaybeEmpty (记录消失起点)
        //   MaybeEmpty && HasDut && elapsed<CD   → Present (缓冲窗口内恢复，不触发)
        //   MaybeEmpty && HasDut && elapsed>=CD  → MaybePresent
        //   MaybeEmpty && !HasDut && elapsed>=CD → Empty
        //   Empty && HasDut                      → MaybePresent
        //   MaybePresent && HasDut               → 触发识别 + Present
        //   MaybePresent && !HasDut              → MaybeEmpty (重置计时)
        private enum GaugeChangeDetectState { Empty, MaybePresent, Present, MaybeEmpty }
        /// <summary>
        /// Starts in Present, so a gauge already in place at startup never triggers recognition.
        /// Every reset also returns here.
        /// </summary>
        private GaugeChangeDetectState _gaugeChangeState = GaugeChangeDetectState.Present;
        private bool _lastHasDut = false;  // 上次的 HasDut 输入，避免重复 PropertyChanged
        /// <summary>
        /// When HasDut was first seen false in the current absence. It is null while Present and
        /// after a trigger.
        /// </summary>
        private DateTime? _gaugeChangeLostStartTime = null;

        /// <summary>
        /// 获取换表触发阈值(秒)，从 GlobalParam 读取，最小为 3 秒。
        /// </summary>
        private double GetGaugeChangeRecognizeThresholdSeconds()
        {
            // The configured value is read again on every check, so a change applies at once.
            // Example: a configured 1 gives 3 seconds, and 10 stays 10.
            return Math.Max(3, GlobalParam.Instance.GaugeChangeRecognizeCooldownSeconds);
        }

        /// <summary>
        /// 站位模式下获取与当前识别仪关联的压力站位。
        /// </summary>
        private PressureTestProgramStationViewModel GetPressureStation()
        {
            if (TestProgramViewModel is PressureTestProgramBaseViewModel vm
                && !vm.TestConfiguration.UsingTraditionalModel
                && vm.IsSupportStation)
            {
                // The station is matched by reference to this view model. The result is null
                // outside station mode, when TestProgramStations is null, or when no station holds
                // this instance.
                return vm.TestProgramStations?.FirstOrDefault(t => t.AutoReader == this);
            }
            return null;
        }

        /// <summary>
        /// 本地换表检测的前提: 全局开关 + 显示自动识别 + 不在标定中/识别中/睡眠/连接中
        /// + 识别仪有响应 + 已有表计 + 站位存在且启用。
        /// </summary>
        private bool CanDetectGaugeChange()
        {
            // Every condition must hold. Any failure makes ProcessGaugeChangeDetection reset to
            // Present, so detection starts fresh once all conditions return, and a gauge swapped
            // while one was failing is not detected.
            if (!GlobalParam.Instance.AutoIdentifyDialInfoOnDeviceChange) return false;
            if (!GlobalParam.Instance.IsAutoRecognizeDutInfoEnabled) return false;
            if (!IsShowAutoRecognizeDutInfo) return false;
            if (IsCalibratingStatus) return false;
            if (IsRecognizingDutInfo) return false;
            if (IsStandbyMode || IsConntectingCamera) return false;
            // A null AIRStatus counts as not responding.
            if (AIRStatus?.HasResponse != true) return false;
            if (UUTPanel == null) return false;

            // Checked last, so the station lookup runs only when all cheaper conditions passed.
            var station = GetPressureStation();
            if (station == null) return false;
            if (!station.Enabled) return false;

            return true;
        }

        private void ResetGaugeChangeDetection()
        {
            // Used both when detection is not allowed and after the panel is cleared. _lastHasDut
            // is left alone because it only throttles change notification.
            _gaugeChangeState = GaugeChangeDetectState.Present;
            _gaugeChangeLostStartTime = null;
        }

        /// <summary>
        /// 缓冲窗口内恢复时回到 Present，等待下一次可检测状态。
        /// </summary>
        private void ReturnToPresentWithoutGaugeChangeRecognize()
        {
            _gaugeChangeState = GaugeChangeDetectState.Present;
            _gaugeChangeLostStartTime = null;
        }

        /// <summary>
        /// 本地换表状态机。记录换表检测过程是否经过 Empty 缓冲，
        /// 避免拿起/放回抖动直接触发识别。
        /// </summary>
        private void ProcessGaugeChangeDetection(bool hasDut)
        {
            // Called once per ReadValue pass, which sleeps 200 ms between passes, so all timing
            // here resolves to roughly one pass.
            if (!CanDetectGaugeChange())
            {
                ResetGaugeChangeDetection();
                return;
            }
            // Example with a 3 s threshold: gauge lifted at t=0 goes to MaybeEmpty; still absent
            // at t=3.2 goes to Empty; a gauge seen at t=5 goes to MaybePresent; seen again on the
            // next pass, recognition is triggered and the state returns to Present. Lifted and put
            // back at t=1, it returns straight to Present with no recognition.
            switch (_gaugeChangeState)
            {
                case GaugeChangeDetectState.Present:
                    if (!hasDut)
                    {
                        _gaugeChangeState = GaugeChangeDetectState.MaybeEmpty;
                        _gaugeChangeLostStartTime = DateTime.Now;
                    }
                    break;
                case GaugeChangeDetectState.MaybeEmpty:
                    if (hasDut)
                    {
                        // Inside the window the gap counts as jitter. After it, a reappearance
                        // still needs one more confirming pass in MaybePresent.
                        if (IsRecoveredBeforeGaugeChangeThreshold())
                            ReturnToPresentWithoutGaugeChangeRecognize();
                        else
                            EnterMaybePresent();
                    }
                    else
                    {
                        // Still absent past the threshold, so the gauge is taken as removed; while
                        // inside the window the state stays MaybeEmpty.
                        if (!IsRecoveredBeforeGaugeChangeThreshold())
                            _gaugeChangeState = GaugeChangeDetectState.Empty;
                    }
                    break;
                case GaugeChangeDetectState.Empty:
                    if (hasDut)
                    {
                        EnterMaybePresent();
                    }
                    break;
                case GaugeChangeDetectState.MaybePresent:
                    if (hasDut)
                    {
                        // The trigger runs before the switch to Present. A skipped trigger (empty
                        // reading, missing or disabled station) still ends the cycle, and nothing
                        // retries until the gauge is removed again.
                        TryTriggerGaugeChangeRecognize();
                        _gaugeChangeState = GaugeChangeDetectState.Present;
                    }
                    else
                    {
                        // Lost again while confirming, so the absence timer restarts from now and
                        // the full threshold applies once more.
                        _gaugeChangeState = GaugeChangeDetectState.MaybeEmpty;
                        _gaugeChangeLostStartTime = DateTime.Now;
                    }
                    break;
            }
        }

        /// <summary>
        /// Empty 后收到 HasDut=true 时进入确认状态，不直接触发识别。
        /// </summary>
        private void EnterMaybePresent()
        {
            _gaugeChangeState = GaugeChangeDetectState.MaybePresent;
        }

        /// <summary>
        /// 确认新表计放置后触发站位的自动识别表计信息。
        /// </summary>
        private void TryTriggerGaugeChangeRecognize()
        {
            // Cleared first, so no stale timestamp survives even when the trigger is skipped
            // below.
            _gaugeChangeLostStartTime = null;

            // 读数为空时不触发
            if (IsEmptyReadingValue) return;

            // 站位不存在或未启用时跳过
            var station = GetPressureStation();
            if (station == null || !station.Enabled) return;

            // The station performs the recognition; this class only decides when to ask for it.
            station.AutoRecognizeDutInfo(false);
        }

        private bool IsRecoveredBeforeGaugeChangeThreshold()
        {
            // A missing start time counts as not recovered, so MaybeEmpty without a timestamp
            // moves on at once.
            if (!_gaugeChangeLostStartTime.HasValue)
                return false;

            // Example with a 3 s threshold: lost at t=0 and seen again at t=2.5 s gives 2.5 < 3,
            // so the gauge counts as recovered.
            return (DateTime.Now - _gaugeChangeLostStartTime.Value).TotalSeconds < GetGaugeChangeRecognizeThresholdSeconds();
        }

        /// <summary>
        /// 识别仪原始读数
        /// </summary>
        public string OriginalReadingValue
        {
            get
            {
                return _OriginalReadingValue;
            }
            set
            {
                SetPropertyValue(ref _OriginalReadingValue, value, nameof(OriginalReadingValue));
            }
        }

        /// <summary>
        /// 识别仪读数
        /// </summary>
        public double ReadingValue
        {
            get
            {
                return _ReadingValue;
            }
            set
            {
                SetPropertyValue(ref _ReadingValue, value, nameof(ReadingValue));
                // Runs even when the value is unchanged, so the display string follows changes in
                // the panel or in the recognizer resolution on every pass.
                RoundReadingValue(value);
            }
        }
        /// <summary>
        /// Shown when there is no frame or the reading is NaN. The constructor replaces it when
        /// given a non-empty emptyValue.
        /// </summary>
        private string EMPTY_READING_VALUE = "---";
        /// <summary>
        /// Starts true. RoundReadingValue sets it false only when a panel exists and the reading
        /// was formatted with panel or recognizer precision.
        /// </summary>
        private bool _IsEmptyReadingValue = true;
        /// <summary>
        /// 显示在表盘界面上的字符串
        /// </summary>
        private string _ReadingValueString = string.Empty;

        /// <summary>
        /// 显示在表盘界面上的字符串是否为空
        /// </summary>
        public bool IsEmptyReadingValue
        {
            get
            {
                return _IsEmptyReadingValue;
            }
            set
            {
                SetPropertyValue(ref _IsEmptyReadingValue, value, () => IsEmptyReadingValue);
            }
        }

        public RecognizedDutInfo RecognizedDutInfo
        {
            get
            {
                return _RecognizedDutInfo;
            }
            private set
            {
                SetPropertyValue(ref _RecognizedDutInfo, value, () => RecognizedDutInfo);
            }
        }
        public byte[] RecognizedDutImageMapData
        {
            get
            {
                // Read-only view of the frame taken with the last scan; it has no setter, so it
                // raises no change notification.
                return _RecognizedDutImageMapData;
            }
        }

        public RecognizedDutModelInfo RecognizedDutModelInfo
        {
            get
            {
                return _RecognizedDutModelInfo;
            }
            private set
            {
                SetPropertyValue(ref _RecognizedDutModelInfo, value, () => RecognizedDutModelInfo);
            }
        }

        public UUTBaseInfo RecognizedUUTInfo
        {
            get
            {
                return _RecognizedUUTInfo;
            }
            private set
            {
                if (SetPropertyValue(ref _RecognizedUUTInfo, value, () => RecognizedUUTInfo))
                {
                    // Completeness follows every real change, which lets the double-click command
                    // choose between add and edit correctly.
                    CheckDutInfoComplete();
                }
            }
        }

        public string ReadingValueString
        {
            get
            {
                return _ReadingValueString;
            }
            set
            {
                SetPropertyValue(ref _ReadingValueString, value, nameof(ReadingValueString));
            }
        }

        public byte[] ShowingMapData
        {
            get
            {
                return _ShowingMapData;
            }
        }
        public byte[] NoSignalImageData
        {
            get
            {
                // Built once from the embedded resource on first use. A null result is not cached,
                // so it is tried again on the next access.
                if (noSignalImageData == null)
                {
                    noSignalImageData = GetNoSignalImageData();
                }
                return noSignalImageData;
            }
        }

        public BitmapSource ShowingMap
        {
            get
            {
                return _ShowingMap;
            }
            set
            {
                SetPropertyValue(ref _ShowingMap, value, nameof(ShowingMap));
            }
        }
        public WriteableBitmap WritableBitmap
        {
            get
            {
                return _WritableBitmap;
            }
            set
            {
                SetPropertyValue(ref _WritableBitmap, value, nameof(WritableBitmap), true);
            }
        }

        public WriteableBitmap CroppedWritableBitmap
        {
            get
            {
                return _CroppedWritableBitmap;
            }
            set
            {
                SetPropertyValue(ref _CroppedWritableBitmap, value, nameof(CroppedWritableBitmap), true);
            }
        }

        /// <summary>
        /// 图像缩放比例
        /// </summary>
        public double ImageScaleTransform
        {
            get => imageScaleTransform;
            set
            {
                SetPropertyValue(ref imageScaleTransform, value, () => ImageScaleTransform);
            }
        }
        private double imageScaleTransform = 1;
        /// <summary>
        /// 是否启用图形缩放
        /// </summary>
        public bool ImageScaleEnabled
        {
            get => imageScaleEnabled;
            set
            {
                SetPropertyValue(ref imageScaleEnabled, value, () => ImageScaleEnabled);
            }
        }
        private bool imageScaleEnabled = false;

        private bool _IsAutoRecognizeDutInfoEnabled = false;
        /// <summary>
        /// 是否启用自动识别DUT参数
        /// </summary>
        public bool IsAutoRecognizeDutInfoEnabled
        {
            get
            {
                return _IsAutoRecognizeDutInfoEnabled;
            }
            set
            {
                SetPropertyValue(ref _IsAutoRecognizeDutInfoEnabled, value, () => IsAutoRecognizeDutInfoEnabled);
            }
        }

        /// <summary>
        /// 判断校准记录对象是否存在，且其校准记录ID不为null
        /// </summary>
        public bool CanOpenTestDataWindow
        {
            get
            {
                // Needs a panel whose record has a non-empty ID and an owning program that is not
                // calibrating.
                if (UUTPanel == null || UUTPanel.CalRecord == null || string.IsNullOrEmpty(UUTPanel.CalRecord.RecordID))
                {
                    return false;
                }
                else
                {
                    if (_TestProgramViewModel != null)
                    {
                        return !IsCalibratingStatus;
                    }
                    return false;
                }

            }
        }

        /// <summary>
        /// 判断UUTTestPanel对象是否存在
        /// </summary>
        public bool CanSaveUUTPanelTest
        {
            get
            {
                if (UUTPanel == null) return false;
                else if (_TestProgramViewModel != null)
                {
                    return !IsCalibratingStatus;
                }
                return false;
            }
        }

        public bool CanCloseUUTTestPanel
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    return !IsCalibratingStatus;
                }
                return false;
            }
        }

        /// <summary>
        /// 通用
        /// </summary>
        public bool CanAddDutInfo
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    return !IsCalibratingStatus;
                }
                return false;
            }
        }

        public bool CanNewCalibration
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    return !IsCalibratingStatus && UUTPanel != null;
                }
                return false;
            }
        }

        /// <summary>
        /// 非站位模式且未在标定状态时可进行编辑表计信息
        /// </summary>
        public bool CanEditDutInfo
        {
            get
            {
                if (IsStationMode)
                {
                    return false;
                }
                if (_TestProgramViewModel != null)
                {
                    return !IsCalibratingStatus && UUTPanel != null;
                }
                return false;
            }
        }

        /// <summary>
        /// 误差图
        /// </summary>
        public bool CanShowErrorGraph
        {
            get
            {
                if (_TestProgramViewModel != null)
                {
                    return !IsCalibratingStatus && UUTPanel != null;
                }
                return false;
            }
        }

        private bool _ScreenshotEnabled = false;
        /// <summary>
        /// 判断截屏能否生效
        /// </summary>
        public bool ScreenshotEnabled
        {
            get
            {
                return _ScreenshotEnabled;
            }
            set
            {
                SetPropertyValue(ref _ScreenshotEnabled, value, nameof(ScreenshotEnabled));
            }
        }

        private bool _IsImageFocusable = true;
        /// <summary>
        /// 图像是否可聚焦
        /// </summary>
        public bool IsImageFocusable
        {
            get { return _IsImageFocusable; }
            set
            {
                SetPropertyValue(ref _IsImageFocusable, value, "IsImageFocusable", true);
            }
        }

        /// <summary>
        /// 工作仪表Panel默认宽度
        /// 若继承修改该值，"扩大-缩小"按钮功能相应调整
        /// </summary>
        public virtual int PanelMinWidth => 505;

        public int PanelWidth
        {
            get
            {
                return _PanelWidth;
            }
            set
            {
                // Clamped upward only. With the default minimum, a request for 400 stores 505,
                // while 900 is stored as is.
                var panelWidth = value < PanelMinWidth ? PanelMinWidth : value;

                SetPropertyValue(ref _PanelWidth, panelWidth, nameof(PanelWidth));
            }
        }
        /// <summary>
        /// 工作仪表Panel扩大后宽度
        /// 若继承修改该值，"扩大-缩小"按钮功能相应调整
        /// </summary>
        public virtual int ExtendPanelWidth => 850;
        /// <summary>
        /// 能否放大宽度
        /// 若继承修改值，父类此处也要变化
        /// </summary>
        public bool CanExtendUUTTestPanelWidth
        {
            get
            {
                // With the defaults, 505 allows extending; at 850 only shrinking is allowed; a
                // width above 850, for example 900, allows neither.
                return PanelWidth < ExtendPanelWidth;
            }
        }
        public bool CanShrinkUUTTestPanelWidth
        {
            get
            {
                return PanelWidth == ExtendPanelWidth;
            }
        }
        /// <summary>
        /// Saved by ExtendUUTTestPanelWidth and restored by ShrinkUUTTestPanelWidth, so shrinking
        /// returns to the width used before extending.
        /// </summary>
        public int OriginalPanelWidth
        {
            get
            {
                return _OriginalPanelWidth;
            }
            set
            {
                SetPropertyValue(ref _OriginalPanelWidth, value, nameof(OriginalPanelWidth));
            }
        }
        /// <summary>
        /// 是否显示缩小工作仪表Panel按钮
        /// </summary>
        public bool IsShowShrinkUUTTestPanelButton
        {
            get
            {
                return _IsShowShrinkUUTTestPanelButton;
            }
            set
            {
                SetPropertyValue(ref _IsShowShrinkUUTTestPanelButton, value, nameof(IsShowShrinkUUTTestPanelButton));
            }
        }
        /// <summary>
        /// 是否显示扩大工作仪表Panel按钮
        /// </summary>
        public bool IsShowExtendUUTTestPanelButton
        {
            get
            {
                return _IsShowExtendUUTTestPanelButton;
            }
            set
            {
                SetPropertyValue(ref _IsShowExtendUUTTestPanelButton, value, nameof(IsShowExtendUUTTestPanelButton));
            }
        }

        private bool _IsShowShrinkUUTTestPanelButton = false;
        private bool _IsShowExtendUUTTestPanelButton = false;

        /// <summary>
        /// Optional overrides read from the settings INI. They reach the reader only when both
        /// values parse as integers.
        /// </summary>
        private int? specifyRefreshRate = null;
        private int? specifyImageQuality = null;
        /// <summary>
        /// Image quality saved before SetImageEditingStatus raises it. -1 means nothing was saved,
        /// and RestoreImageStatus then leaves quality alone; it is never reset after a restore.
        /// </summary>
        private int tmpImageQuality = -1;
        /// <summary>
        /// 是否调试模式。调试模式下记录异常日志
        /// </summary>
        private bool isDebugMode = false;
        /// <summary>
        /// 默认校准画面图片的边长（校准时默认的边长比这小）
        /// </summary>
        private double defaultCropImageSideLength = 360;
        /// <summary>
        /// 校准界面默认的图片边长
        /// </summary>
        private double editedCropImageSideLength = 480;

        #endregion

        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="device">相机信息</param>
        /// <param name="emptyValue">识别值为空时控件显示的信息</param>
        /// <param name="tpVm">标定程序</param>
        public AutoReaderViewModel(ConfigurableDevice device, TestProgramViewModelBase tpVm, string emptyValue = "")
        {
            this.Device = device;
            // Null when the device's comm instance is not a recognizer; later members test for
            // that case.
            Reader = device.CommInstance as IInstrumentRecognizer;
            UUTNumberText = GlobalParam.Instance.GetMajorNumberTitle();
            if (!string.IsNullOrEmpty(emptyValue))
            {
                EMPTY_READING_VALUE = emptyValue;
            }

            // Adding, viewing and querying share CanAddDutInfo. Editing and removal share
            // CanEditDutInfo, so removal is also blocked in station mode.
            AddDutInfoCommand = new DelegateCommand(AddDutInfo, () => CanAddDutInfo);
            ViewUserUUTCommand = new DelegateCommand(ViewUserUUT, () => CanAddDutInfo);
            EditDutInfoCommand = new DelegateCommand(EditDutInfo, () => CanEditDutInfo);
            QueryDutInfoCommand = new DelegateCommand(QueryDutInfo, () => CanAddDutInfo);
            NewCalibrationCommand = new DelegateCommand(NewCalibration,() => CanNewCalibration);
            RemoveDutCommand = new DelegateCommand(RemoveDut, () => CanEditDutInfo);
            OpenTestDataWindowCommand = new DelegateCommand(OpenTestDataWindow, () => CanOpenTestDataWindow);
            SaveUUTPanelTestDataCommand = new DelegateCommand(SaveUUTPanelTestData, () => CanSaveUUTPanelTest);
            ExtendUUTTestPanelWidthCommand = new DelegateCommand(ExtendUUTTestPanelWidth, () => CanExtendUUTTestPanelWidth);
            ShrinkUUTTestPanelWidthCommand = new DelegateCommand(ShrinkUUTTestPanelWidth, () => CanShrinkUUTTestPanelWidth);
            CloseUUTTestPanelCommand = new DelegateCommand(CloseUUTTestPanel, () => CanCloseUUTTestPanel);
            ScreenshotCommand = new DelegateCommand<FrameworkElement>(Screenshot);
            AutoRecognizeDutInfoCommand = new DelegateCommand(AutoRecognizeDutInfo);
            ShowErrorGraphCommand = new DelegateCommand(ShowErrorGraph, () => CanShowErrorGraph);
            ImageMouseLeftButtonUpCommand = new DelegateCommand<MouseButtonEventArgs>(ImageMouseLeftButtonUp);
            AddRecognizedDutInfoCommand = new DelegateCommand(AddRecognizedDutInfo);
            ReRecognizeDutInfoCommand = new DelegateCommand(ReRecognizeDutInfo);
            EditRecognizedDutInfoCommand = new DelegateCommand(EditRecognizedDutInfo);
            OnMouseDoubleClickCommand = new DelegateCommand(OnMouseDoubleClick);
            OnUUTPropertyGotFocusCommand = new DelegateCommand<ValueWithRegion>(OnUUTPropertyGotFocus);
            OnUUTPropertyLostFocusCommand = new DelegateCommand<ValueWithRegion>(OnUUTPropertyLostFocus);
            ImageMouseEnterCommand =new DelegateCommand(ImageMouseEnter);
            SetGaugeConnectorsTypeCommand = new DelegateCommand<GaugeConnectorsType>(SetGaugeConnectorsType);

            // Has to be set before the meter-type lookup below, which reads
            // TestConfiguration.UUTType through this property.
            TestProgramViewModel = tpVm;
            // Starts at the normal side length of 360; SetImageEditingStatus enlarges it to 480
            // while editing.
            CropImageSideLength = defaultCropImageSideLength;

            // Unlisted type IDs give MeterType.None. That makes the reader's IsSupport check below
            // and the adorner flag depend on None.
            MeterType = GetMeterTypeByUUTTypeID(TestProgramViewModel.TestConfiguration.UUTType.UUTTypeID);
            SetPanelName();

            // Dial-gauge types label the resolution field as a division; every other type uses the
            // resolution label.
            if (UUTTypeHelper.IsContainDialGauge(tpVm.TestConfiguration.UUTType.UUTTypeID))
            {
                ResolutionDisplayName = LanguageHelper.Instance.GetString("LANG_UUT_DIVISION");
            }
            else
            {
                ResolutionDisplayName = LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION");
            }
            AccuracyDisplayName = LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY");

            // The auto-recognize button needs both the global switch and a reader that reports
            // support for this meter type.
            if (Reader is IRecognizingDutInfo recognizingMeter)
            {
                IsShowAutoRecognizeDutInfo = GlobalParam.Instance.IsAutoRecognizeDutInfoEnabled &&
                    recognizingMeter.IsSupport(MeterType);
            }
            else
            {
                IsShowAutoRecognizeDutInfo = false;
            }

            // The background loops log caught exceptions only when this debug switch is on.
            isDebugMode = GlobalParam.Instance.IsEnableTemperatureCalibrationDebug;
            // Both INI values must parse for the override branch. If either is missing or not an
            // integer, the profile's transfer mode decides.
            var setting = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "ImageRefreshRate");
            if (int.TryParse(setting, out int refreshRate))
            {
                specifyRefreshRate = refreshRate;
            }
            setting = INIFile.ReadINIValue(Cal2FileSystem.Instance.MySettingsFile, "CameraSetting", "ImageQuality");
            if (int.TryParse(setting, out int imageQuality))
            {
                specifyImageQuality = imageQuality;
            }
            if (Reader is IIntelligentReader intelligentReader)
            {
                // The INI pair is passed with true, unlike the mode defaults below, which pass
                // false.
                if (specifyRefreshRate != null && specifyImageQuality != null)
                {
                    intelligentReader.SpecifyImageRefreshRateAndQuality(specifyRefreshRate.Value, specifyImageQuality.Value, true);
                }
                else
                {
                    var tansferMode = TestProgramViewModel.TestConfiguration?.IntegratedTapperProfile?.ImageTransferMode;
                    // Save mode sends the pair 1000, 30 and the default mode sends 200, 50. The
                    // matching localized mode text is shown only in these two branches.
                    if (tansferMode == ImageTransferMode.SaveMode)
                    {
                        intelligentReader.SpecifyImageRefreshRateAndQuality(1000, 30, false);
                        ImageTransferModeInfo = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_IMAGETRANSMISSIONMODESAVEDATA");
                    }
                    else
                    {
                        intelligentReader.SpecifyImageRefreshRateAndQuality(200, 50, false);
                        ImageTransferModeInfo = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_IMAGETRANSMISSIONMODEDEFAULT");
                    }
                }
            }
        }

        /// <summary>
        /// 设置Panel名称
        /// </summary>
        private void SetPanelName()
        {
            // A blank tag leaves PanelName unchanged, so an earlier name stays visible.
            if (!string.IsNullOrWhiteSpace(Device.CurrentCommunicationConfig.DeviceTag))
            {
                PanelName = Device.CurrentCommunicationConfig.DeviceTag;
            }
        }
        #endregion

        #region 方法定义

        /// <summary>
        /// 扩大工作仪表Panel宽度
        /// </summary>
        public virtual void ExtendUUTTestPanelWidth()
        {
            // The current width is remembered so that shrinking returns to it rather than to the
            // minimum.
            OriginalPanelWidth = PanelWidth;
            PanelWidth = ExtendPanelWidth;
            IsShowShrinkUUTTestPanelButton = true;
            IsShowExtendUUTTestPanelButton = false;
        }

        /// <summary>
        /// 恢复工作仪表Panel宽度
        /// </summary>
        public virtual void ShrinkUUTTestPanelWidth()
        {
            // The button flags swap back; nothing checks that OriginalPanelWidth was ever saved.
            PanelWidth = OriginalPanelWidth;
            IsShowExtendUUTTestPanelButton = true;
            IsShowShrinkUUTTestPanelButton = false;
        }

        /// <summary>
        /// 点击添加表计到工作列表里
        /// </summary>
        private void AddDutInfo()
        {
            // Only pressure programs can add a gauge; for any other program the command does
            // nothing.
            if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTest)
            {
                // No recognized info is passed here, unlike the automatic path, so the program
                // supplies the gauge details.
                var panel = pressureTest.AddUUTPanel(this, null);
                SetUUT(panel);
                UpdateIsPromptAddUUT();
            }
        }

        /// <summary>
        /// 查看人工录入的表位
        /// </summary>
        private void ViewUserUUT()
        {
            if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTest)
            {
                var panel = pressureTest.AddUserUUT();
                SetUUT(panel);
                UpdateIsPromptAddUUT();
            }
        }

        /// <summary>
        /// 自动识别DUT信息
        /// </summary>
        private void AutoRecognizeDutInfo()
        {
            // The scan runs on a worker task. The continuation goes ahead only when the task
            // completed and produced info, then moves to the UI thread to add the panel.
            // IsRecognizedDutInfo is raised only around the AddUUTPanel call.
            var task = new Task(RecognizeDutInfo);
            task.ContinueWith((t) =>
            {
                if (t.Status == TaskStatus.RanToCompletion && RecognizedDutInfo != null)
                {
                    base.DispatcherBeginInvoke(() =>
                    {
                        if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTest)
                        {
                            pressureTest.IsRecognizedDutInfo = true;
                            var panel = pressureTest.AddUUTPanel(this, RecognizedDutInfo);
                            pressureTest.IsRecognizedDutInfo = false;
                            SetUUT(panel);
                        }
                    });
                }
            });
            task.Start();
        }

        /// <summary>
        /// 在首表信息处实例化UUTTestPanel
        /// </summary>
        private void SetUUT(UUTTestPanelViewModelBase uutPanel)
        {
            // Null panels and the panel already shown (same PanelID) are ignored. In pressure
            // programs the previous panel is removed from the program's list before the swap, and
            // the calibration profile is rebuilt afterwards.
            if (uutPanel != null && uutPanel.PanelID != this.UUTPanel?.PanelID)
            {
                if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTest)
                {
                    if (this.UUTPanel != null) pressureTest.UUTTestPanels.Remove(this.UUTPanel);
                    UUTPanel = uutPanel;
                    pressureTest.InitCalibrationProfile();
                }
                // Meter info is sent to the reader off the UI thread for any program type, even
                // when the swap above did not happen.
                Task.Factory.StartNew(SetMeterInfo);
            }
        }

        /// <summary>
        /// 点击编辑表计信息
        /// </summary>
        private void EditDutInfo()
        {
            // Edits the panel in place, then sends meter info built from the edited UUTInfo back
            // to the reader.
            UUTPanel.EditUUTInfo();
            Task.Factory.StartNew(SetMeterInfo);
        }

        /// <summary>
        /// 点击查找表计信息
        /// </summary>
        private void QueryDutInfo()
        {
            if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTest)
            {
                // A null result leaves the current panel and reader info untouched.
                var panel = pressureTest.QueryAndAddOneUUT();
                if (panel != null)
                {
                    if (this.UUTPanel != null) pressureTest.UUTTestPanels.Remove(this.UUTPanel);

                    UUTPanel = panel;
                    Task.Factory.StartNew(SetMeterInfo);
                }
            }
        }


        private void NewCalibration()
        {
            // Resets the current panel for a new run: it drops the record, rebuilds test data and
            // data format, and rebuilds the graph only under ISO17025 for gauges other than the
            // common-gauge type.
            if (UUTPanel != null)
            {
                UUTPanel.CalRecord = null;
                UUTPanel.InitializeTestData();
                UUTPanel.InitializeOtherItemTestData();
                UUTPanel.SetUUTDataFormat();
                if (TestProgramViewModel.TestConfiguration.Configuration.StandardType == IndustryStandardType.ISO17025 &&
                    !(UUTPanel.UUTInfo.UUTType.UUTTypeID == ApplicationUUTTypes.CommonGauge))
                {
                    UUTPanel.InitialGraph();
                }
            }
        }

        /// <summary>
        /// 删除表计
        /// </summary>
        private void RemoveDut()
        {
            // Asks for confirmation; any answer other than Yes aborts before anything is cleared.
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_AUTORECOGNIZERDELETEDUT")) != MessageBoxResult.Yes) return;

            ClearDut();
        }

        public void ClearDut()
        {
            // This public path clears without asking. It detaches the panel from the pressure
            // program's list, empties and drops its data, and unlinks it from this station.
            if (UUTPanel != null)
            {
                if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTest)
                {
                    pressureTest.UUTTestPanels.Remove(UUTPanel);
                }
                UUTPanel.UUTTestData?.Clear();
                UUTPanel.OtherItemTestData?.Clear();
                UUTPanel.CalRecord = null;
                UUTPanel.UUTTestData = null;
                UUTPanel.OtherItemTestData = null;
                this.UUTPanel = null;
            }
            // 清除表计后重置换表检测状态
            ResetGaugeChangeDetection();
            Task.Factory.StartNew(ClearMeterInfo);
        }

        /// <summary>
        /// 实时更新是否显示添加表计信息提示
        /// </summary>
        public void UpdateIsPromptAddUUT()
        {
            RaisePropertyChanged("IsPromptAddUUT");
        }

        /// <summary>
        /// 打开校准记录窗口
        /// </summary>
        private void OpenTestDataWindow()
        {
            UUTPanel.OpenTestDataWindow();
        }

        /// <summary>
        /// 保存表计信息
        /// </summary>
        private void SaveUUTPanelTestData()
        {
            // Saves first. A panel flagged IsSavingCalNotFinished afterwards is then detached from
            // this station with its test data dropped; otherwise the panel stays.
            UUTPanel.SaveUUTPanelTestData();
            if (UUTPanel.IsSavingCalNotFinished)
            {
                if (UUTPanel != null)
                {
                    UUTPanel.UUTTestData = null;
                }
                this.UUTPanel = null;
                // 清除 UUTPanel 后重置换表检测状态
                ResetGaugeChangeDetection();
            }
        }

        /// <summary>
        /// 关闭表位区域
        /// </summary>
        public virtual void CloseUUTTestPanel()
        {
            if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_QUESTION"), LanguageHelper.Instance.GetString("LANG_MESSAGE_DO_YOU_WANT_CLOSE_THE_WINDOW")) != MessageBoxResult.Yes) return;

            // Only pressure programs track stations here. Removing the last station resets the
            // program's new-calibration status, and the reader's meter info is cleared off the UI
            // thread.
            if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTestProgramBaseViewModel)
            {
                pressureTestProgramBaseViewModel.AutoReaderVmList.Remove(this);
                if (pressureTestProgramBaseViewModel.AutoReaderVmList.Count == 0)
                {
                    //没有表位时，程序报警状态重置为初始状态
                    pressureTestProgramBaseViewModel.InitializeNewCalibrationStatus();
                }
                Task.Factory.StartNew(() => ClearMeterInfo());
            }
        }

        private void Screenshot(FrameworkElement element)
        {
            try
            {
                // The element's current rendered size is used, and fractional sizes are truncated.
                // The capture is rendered at 96 DPI and passed through a GDI bitmap to get encoded
                // bytes.
                int width = (int)element.ActualWidth;
                int height = (int)element.ActualHeight;
                RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96.0, 96.0, PixelFormats.Default);
                bitmap.Render(element);
                var bit = BitmapSourceToBitmap(bitmap, bitmap.PixelWidth, bitmap.PixelHeight);
                var data = BitmapImageHelper.Bitmap2Bytes(bit);

                if (data != null)
                {
                    if (!Directory.Exists(GlobalParam.Instance.ScreenshotFolder))
                    {
                        Directory.CreateDirectory(GlobalParam.Instance.ScreenshotFolder);
                    }
                    // The file name is the timestamp, an underscore and the current reading text;
                    // for example, a reading shown as 1.25 gives a name ending "_1.25.jpg".
                    var fileName = Path.Combine(GlobalParam.Instance.ScreenshotFolder, DateTime.Now.ToString("yyyyMMddhhmmss") + "_" + ReadingValueString + ".jpg");
                    BitmapImageHelper.Save(data, fileName);
                    // The same bytes are decoded again for the clipboard. A failed decode only
                    // skips the clipboard step, and the file stays saved.
                    var imgSource = ByteToBitmapImage(data);
                    if (imgSource != null)
                    {
                        System.Windows.Clipboard.SetImage(imgSource);
                    }

                    var notifyMessage = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_SCREENSHOTNOTIFY") + fileName;
                    // The toast runs on its own background STA thread, because WPF windows need an
                    // STA thread. The notice stays up for 10 seconds.
                    Thread th = new Thread(new ThreadStart(() => Notify(notifyMessage, 10)));
                    th.SetApartmentState(ApartmentState.STA);
                    th.IsBackground = true;
                    th.Start();
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private void Notify(string message, int displayTime = 5)
        {
            NotifierViewModel vm = new NotifierViewModel
            {
                Header = "ACal",
                Context = message,
                ImageSource = new BitmapImage(new Uri(@"/Cal2;component/Images/msg.png", UriKind.Relative)),
                Opacity = 0.95,
            };

            ShowOptions so = new ShowOptions
            {
                IsFixedSizeOrContentToWH = false,
            };
            // displayTime is in seconds. Zero or a negative value keeps the toast open until it is
            // closed by hand.
            if (displayTime > 0)
            {
                so.IsAutoClose = true;
                // Example: 10 seconds becomes 10000 ms.
                so.AutoCloseShowTimeMS = displayTime * 1000;
            }
            else
            {
                so.IsAutoClose = false;
            }

            NotifierView nv = new NotifierView(vm);
            Notifier.ShowView(nv, so, true);
        }

        /// <summary>
        /// 显示误差图
        /// </summary>
        private void ShowErrorGraph()
        {
            UUTPanel.ShowErrorGraph();
        }

        private void UpdateAccuracyDisplayName(UUTTestPanelViewModelBase uutPanel)
        {
            // Only pressure-gauge info changes the label; other UUT types keep the previous text.
            if (uutPanel?.UUTInfo is PressureGaugeInfo uutInfo)
            {
                AccuracyDisplayName = uutInfo.Accuracy.Type.Description;
            }
        }

        #endregion

        #region 自动采集相关

        /// <summary>
        /// 开启监控
        /// </summary>
        public void StartMonitor()
        {
            // 获取网络状态监控的IP地址
            if (Reader.CommSettings is Selbera.Comm.Core.SocketCommSettings setting)
                ipAddress = setting.IPAddress.ToString();
            // Each call creates new token sources and keeps only the latest, so every StartMonitor
            // must be paired with StopMonitor before it is called again.
            _MonitorTaskCancel = new CancellationTokenSource();
            _MonitorTask = Task.Factory.StartNew(ReadValue, _MonitorTaskCancel.Token);

            _MonitorNetworkStatusCancel = new CancellationTokenSource();
            _MonitorNetworkStatus = Task.Factory.StartNew(Ping, _MonitorNetworkStatusCancel.Token);
        }

        /// <summary>
        /// 关闭监控
        /// </summary>
        public void StopMonitor()
        {
            try
            {
                _MonitorTaskCancel.Cancel();
                _MonitorNetworkStatusCancel.Cancel();
            
                // Waits at most 500 ms for both loops, and a loop that is still sleeping may
                // finish its pass after this returns. Any exception in this block is swallowed,
                // including the one thrown when the monitor was never started.
                Task.WaitAll(new Task[] { _MonitorTask, _MonitorNetworkStatus }, TimeSpan.FromMilliseconds(500));

                // Reader streaming is stopped only after both loops have been asked to end.
                Reader.StopDataRecieve();
            }
            catch { }
        }

        /// <summary>
        /// 关闭相机连接
        /// </summary>
        public void Close()
        {
            Reader.Close();
        }

        public void SetMeterInfo(AutoReaderDutInfo meterInfo)
        {
            // Null info or no reader means nothing is sent to the device.
            if (meterInfo == null || Reader == null) return;
            Reader.SetTargetObjectInfo(meterInfo);
        }

        public void SetMeterInfo()
        {
            // Chooses the builder of whichever program owns the panel, checked in the order
            // pressure, process, electrical. A panel without UUTInfo clears the reader's info
            // instead.
            UpdateAccuracyDisplayName(this.UUTPanel);
            if (this.UUTPanel?.UUTInfo != null)
            {
                if (this.UUTPanel.TestProgramViewModel != null)
                    SetMeterInfo(PressureTestProgramBaseViewModel.BuildAutoReaderDutInfo(this.UUTPanel.UUTInfo));
                else if (this.UUTPanel.PROTestProgramViewModel != null)
                    SetMeterInfo(ProcessTestProgramBaseViewModel.BuildAutoReaderDutInfo(this.UUTPanel.UUTInfo));
                else if (this.UUTPanel.ElectricalTestProgramViewModel != null)
                    SetMeterInfo(ElectricalTestProgramBaseViewModel.BuildAutoReaderDutInfo(this.UUTPanel.UUTInfo));
            }
            else
            {
                ClearMeterInfo();
            }
        }

        public bool ClearMeterInfo()
        {
            if (Reader != null && Reader.Online && Reader.Enabled)
            {
                // Returns false without contacting the device unless the reader is online and
                // enabled. The focus is cleared only if clearing the object info succeeded.
                return Reader.ClearObjectInfo() && ClearRecognizeFocus();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 自动识别表计信息，根据表计的大小留默认识别区域
        /// </summary>
        public bool SetDefaultRecognizeFocus()
        {
            if (Reader is IIntelligentReader)
            {
                // Uses the first selected area. Returns false when there is none, and true for
                // readers that are not intelligent readers.
                var area = (Reader as IIntelligentReader).RecognizeAreas?.FirstOrDefault(t => t.IsSelected);
                if (area != null)
                {
                    // Focuses the centre of the area, using integer division. Example: left 100,
                    // right 300, top 50, bottom 250 gives the point (200, 150).
                    return (Reader as IIntelligentReader).SetRecognizeFocus(area.Left + ((area.Right - area.Left) / 2), area.Top + ((area.Bottom - area.Top) / 2));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取消自动对焦
        /// </summary>
        public bool ClearRecognizeFocus()
        {
            // The point (-1, -1) is sent to clear the focus. Readers that are not intelligent
            // report success.
            if (Reader is IIntelligentReader)
                return ((Reader as IIntelligentReader).SetRecognizeFocus(-1, -1));
            return true;
        }
        /// <summary>
        /// Resets the reader's meter type to None. Readers that are not intelligent report success.
        /// </summary>
        public bool ClearRecognizeType()
        {
            if (Reader is IIntelligentReader)
                return (Reader as IIntelligentReader).SetRecognizeMeterType(MeterType.None);
            return true;
        }
        private bool _IsConntectingCamera = false;
        public bool IsConntectingCamera
        {
            get
            {
                return _IsConntectingCamera;
            }
            set
            {
                SetPropertyValue(ref _IsConntectingCamera, value, () => IsConntectingCamera);
                // Recomputed on every assignment using the new connecting value. ReadValue assigns
                // IsConntectingCamera on each pass, which keeps this flag current.
                IsAutoRecognizeDutInfoEnabled = IsShowAutoRecognizeDutInfo &&
                                                _TestProgramViewModel != null &&
                                                !IsCalibratingStatus &&
                                                !IsRecognizingDutInfo &&
                                                !IsConntectingCamera;
            }
        }

        private void ReadValue()
        {
            // first forces one tag refresh on the first frame. isFirstReadMap records whether the
            // bitmaps must be rebuilt when the next frame arrives.
            bool first = true;
            bool isFirstReadMap = true;

            // Fresh start: show the no-signal picture, start recognition, push the meter type and
            // scale-arc index, and read the external device type. Resuming from standby only
            // restarts postback and keeps the reader's earlier setup.
            if (!isResumingFromStandbyMode)
            {
                _ShowingMapData = NoSignalImageData;
                UpdateWriteableBitmap();
                Reader.StartRecognizer();
                if (Reader is IIntelligentReader intelligentReader)
                {
                    intelligentReader.SetRecognizeMeterType(MeterType);
                    GetScalArcIndex();
                }
                GetExternalDeviceType();
            }
            else
            {
                Reader.StartPostbackData();
            }

            // Counts empty passes while resuming. Values 0 to 10 allow 11 waits of 100 ms, about
            // 1.1 s, before an empty frame is treated as no signal.
            var hasNoMapDataCycles = 0;
            while (true)
            {
                try
                {
                    // The only cancellation check, once per pass.
                    if (_MonitorTaskCancel.Token.IsCancellationRequested) return;

                    if (Reader is IAIRCommStatus)
                    {
                        // The AIRStatus setter also recomputes IsOperateRecognizeDutEnable.
                        AIRStatus = (Reader as IAIRCommStatus).AIRStatus;
                    }
                    UpdateAuthorizationInfo();
                    // Frames are processed when licensed or when only the point limit is exceeded.
                    // Other licence failures skip image and reading work, but the gauge-change
                    // check below still runs.
                    if (HasAuthorization || IsShowAuthorizationPointExceededInfo)
                    {
                        // During a scan or standby the overlay is hidden, the camera is not
                        // reported as connecting, and the current frame is left untouched.
                        if (IsRecognizingDutInfo || IsStandbyMode)
                        {
                            IsShowAdorner = false;
                            IsConntectingCamera = false;
                        }
                        else
                        {
                            if (Reader.ShowingMapData == null)
                            {
                                // While resuming, the loop waits for the first frame instead of at
                                // once showing the empty reading and dropping the bitmaps.
                                if (isResumingFromStandbyMode && hasNoMapDataCycles <= 10)
                                {
                                    // 从睡眠模式恢复，等待图像
                                    hasNoMapDataCycles++;
                                    Thread.Sleep(100);
                                    continue;
                                }

                                // Frames have stopped, so both bitmaps are dropped once and the
                                // next frame rebuilds them at its own size.
                                if (!isFirstReadMap)
                                {
                                    _WritableBitmap = null;
                                    _CroppedWritableBitmap = null;
                                    isFirstReadMap = true;
                                }
                                ReadingValueString = EMPTY_READING_VALUE;
                            }
                            else
                            {
                                // Reads as (tag empty and camera responding) or first pass. The
                                // tag is fetched again on every pass until one is set.
                                if (string.IsNullOrEmpty(Device.CurrentCommunicationConfig.DeviceTag) && AIRStatus?.HasResponse == true || first)
                                {
                                    UpdateDeviceTag();
                                    SetPanelName();
                                    first = false;
                                }

                                _ShowingMapData = Reader.ShowingMapData;
                                // First frame after a gap: rebuild the bitmaps, reload the
                                // scale-arc index from the reader and refresh the connector-type
                                // binding.
                                if (isFirstReadMap)
                                {
                                    _WritableBitmap = null;
                                    _CroppedWritableBitmap = null;
                                    isFirstReadMap = false;
                                    GetScalArcIndex();
                                    RaisePropertyChanged(nameof(IsAutoSwitchGaugeConnectorsType));
                                }

                                if (Reader is IRecognizingDutInfo intelligentMeter) //放在识别之前
                                {
                                    dutInfoFromRecognizer = intelligentMeter.TargetObjectInfo;
                                }

                                // The optimizer works from the reader, the panel's UUT info and
                                // the meter type. Optimization applies only once calibration has
                                // started.
                                var recognizeResult = AutoReaderValueOptimizer.GetRecognizeResult
                                    (Reader, UUTPanel?.UUTInfo, MeterType, ShouldOptimizeReaderValue());
                                // Rounded to seven decimals; for example, 1.23456789 becomes
                                // 1.2345679.
                                double newValue = Math.Round(recognizeResult.Value, 7);

                                GetExternalDeviceType();

                                IsCollectingData = ProgramStatus == TestProgramStatus.CollectingData;
                                bool iIsIndicationWithinTolerance = true;
                                // Tolerance is checked only while collecting data, with a panel
                                // and a numeric reading. The panel may change newValue through ref
                                // before it is stored.
                                if (IsCollectingData &&
                                    UUTPanel != null &&
                                    !double.IsNaN(newValue))
                                {
                                    // 判断值是否在误差范围内
                                    iIsIndicationWithinTolerance = UUTPanel.IsRecognizerValueWithinTolerance(ref newValue, CurrentSetPoint);
                                }
                                // Outside collection, or with a NaN reading, the flag is forced
                                // back to true.
                                IsIndicationWithinTolerance = iIsIndicationWithinTolerance;
                                // 读数格式化
                                OriginalReadingValue = recognizeResult.StrValue;

                                // Assigning ReadingValue also reformats ReadingValueString through
                                // RoundReadingValue.
                                ReadingValue = newValue;
                            }

                            // Connecting means awake but not answering; ScreenshotEnabled follows
                            // it two lines down.
                            IsConntectingCamera = !IsStandbyMode && !AIRStatus.HasResponse;

                            // Only dial and precision dial gauges show the framing overlay, and
                            // only while the camera answers.
                            if (IsSupportShowAdorner)
                            {
                                IsShowAdorner = AIRStatus.HasResponse;
                            }
                            else
                            {
                                IsShowAdorner = false;
                            }
                            ScreenshotEnabled = !IsConntectingCamera;
                            // Support is judged only while the camera answers; with no response
                            // the type is assumed supported. A reader without
                            // ISupportRecognizeType reports the type as unsupported.
                            IsSupportType = AIRStatus?.HasResponse == true ? ((Reader as ISupportRecognizeType)?.SupportTypes?.Contains(MeterType) ?? false) : true;

                            // Redrawn with recognition areas and scale arc on every pass,
                            // including the no-signal case.
                            UpdateWriteableBitmap(true);
                            // Resuming ends after the first full pass outside standby.
                            if (!IsStandbyMode)
                            {
                                isResumingFromStandbyMode = false;
                            }
                        }
                    }
                    if (TestProgramViewModel is PressureTestProgramBaseViewModel t)
                    {
                        t.UpdateStartWithAutoRecognizeDutInfoEnabled();
                    }

                    var hasDut = HasDut;
                    // HasDut has no setter, so its change notification is raised here, and only
                    // when the sampled value differs from the last one.
                    if (hasDut != _lastHasDut)
                    {
                        _lastHasDut = hasDut;
                        RaisePropertyChanged("HasDut");
                    }

                    // Runs on every pass, whether or not frames were processed, so the
                    // gauge-change timing keeps advancing.
                    ProcessGaugeChangeDetection(HasDut);

                    Thread.Sleep(200);
                }
                catch (Exception ex)
                {
                    // After a caught error the loop continues at once, without the 200 ms sleep.
                    if (isDebugMode)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    // 吃掉了异常 -- 为了防治未捕获异常导致线程中断
                }
            }
        }

        /// <summary>
        /// 图像鼠标抬起事件
        /// </summary>
        /// <param name="e"></param>
        private void ImageMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // 校准状态下不可操作
            if (IsCalibratingStatus) return;
            
            // The click position is taken relative to the element that raised the event.
            System.Windows.Point p = e.GetPosition(e.Source as IInputElement);

            // 注意，需要使用实际渲染到 UI 的 img 对象进行计算
            // 否则在图片放大时计算不出正确坐标值，导致手动对焦失效
            double actualX, actualY;
            // Maps display coordinates to camera pixels. In crop mode the square is scaled and
            // shifted by the rows cut from the top. Example: side 360, crop 720, 280 rows cut,
            // click (90, 90) gives (180, 460).
            if (IsShowCropImage)
            {
                actualX = p.X * CroppedWritableBitmap.Height / CropImageSideLength;
                actualY = p.Y * CroppedWritableBitmap.Width / CropImageSideLength + _TopCutHeigth;
            }
            else
            {
                actualX = p.X * WritableBitmap.Height / ImageHeight;
                actualY = p.Y * WritableBitmap.Width / ImageWidth;
            }
            // Only intelligent readers accept a manual focus point; other readers ignore the
            // click.
            if (Reader is IIntelligentReader)
                (Reader as IIntelligentReader).SetRecognizeFocus((int)actualX, (int)actualY);
        }

        /// <summary>
        /// 根据标定程序的类别获取识别表记的类别编号
        /// </summary>
        /// <param name="id">标定程序类别</param>
        /// <returns>识别表记的类别</returns>
        private MeterType GetMeterTypeByUUTTypeID(int id)
        {
            // Several IDs can share one meter type; any ID not listed returns None.
            MeterType type = MeterType.None;
            switch (id)
            {
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                case 100105:
                case 1001000:
                    type = MeterType.DialPressureGauge;
                    break;
                case 100110:
                    type = MeterType.PrecisionPressureGauge;
                    break;
                case 100200:
                case 100300:
                    type = MeterType.DigitalPressureGauge;
                    break;
                case UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD:
                    type = MeterType.DigitalMultimeter;
                    break;
                case ApplicationUUTTypes.PressureProcess:
                case ApplicationUUTTypes.TemperatureProcess:
                case ApplicationUUTTypes.ProNew:
                    type = MeterType.Process;
                    break;
            }
            return type;
        }

        /// <summary>
        /// 更新显示的图像，可选绘制识别区域
        /// </summary>
        private void UpdateWriteableBitmap(bool isDrawRecognizeAreas = false)
        {
            IIntelligentReader reader = default;
            // The copy to the UI bitmap below runs inside this using block, so it must finish
            // before the decoded frame is disposed.
            using (var bmp = BitmapImageHelper.Bytes2Bitmap(_ShowingMapData))
            {
                // Overlays are drawn straight onto the decoded frame, only when asked and only for
                // intelligent readers.
                if (isDrawRecognizeAreas && (reader = Reader as IIntelligentReader) != null)
                {
                    if (reader.RecognizeAreas?.Count > 0)
                    {
                        var recognizeAreas = reader.RecognizeAreas;
                        using (Graphics graph = Graphics.FromImage(bmp))
                        {
                            System.Drawing.Pen redPen = new System.Drawing.Pen(System.Drawing.Color.Red, 2);
                            foreach (var area in recognizeAreas)
                            {
                                // Areas arrive as edges and become x, y, width and height.
                                // Example: left 10, right 110 gives width 100. Each area's border
                                // colour is set on one shared pen.
                                var region = new System.Drawing.Rectangle(area.Left, area.Top, area.Right - area.Left, area.Bottom - area.Top);
                                redPen.Color = area.BorderColor;
                                graph.DrawRectangle(redPen, region);
                            }

                            redPen.Dispose();
                        }
                    }

                    var scal = reader.RecognizeScalArcs?.FirstOrDefault(t => t.IsSelect);
                    // The arc is drawn only for dial pressure gauges with more than one candidate
                    // arc and one selected. The index display follows that choice and is hidden
                    // while calibrating.
                    if (MeterType == MeterType.DialPressureGauge && reader.RecognizeScalArcs?.Count > 1 && scal != null)
                    {
                        using (Graphics graph = Graphics.FromImage(bmp))
                        {
                            //抗锯齿
                            graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                            // The bounding square of the arc's circle: the centre minus the
                            // radius, with side twice the radius.
                            var region = new System.Drawing.Rectangle(scal.Center.X - scal.Radius, scal.Center.Y - scal.Radius, scal.Radius * 2, scal.Radius * 2);
                            System.Drawing.Drawing2D.LinearGradientBrush blueBrush = new System.Drawing.Drawing2D.LinearGradientBrush(region, System.Drawing.Color.Transparent,
                                System.Drawing.Color.FromArgb(97, 124, 229), LinearGradientMode.ForwardDiagonal);
                            using (System.Drawing.Pen redPen = new System.Drawing.Pen(blueBrush, 20))
                            {
                                // Angles arrive in radians and GDI wants degrees: π/2 becomes 90.
                                graph.DrawArc(redPen, region, ((float)(scal.StartAngle / (2 * Math.PI))) * 360, ((float)(scal.SweepAngle / (2 * Math.PI))) * 360);
                            }
                        }
                        IsShowSelectScalArcIndex = !IsCalibratingStatus;
                    }
                    else
                    {
                        IsShowSelectScalArcIndex = false;
                    }
                }

                base.DispatcherInvoke(() =>
                {
                    // Crop mode by default takes a square of full width from the vertical middle;
                    // for example, a 480x640 frame gives a 480x480 square starting at row 80.
                    if (IsShowCropImage)
                    {
                        // 计算截图坐标范围
                        _TopCutHeigth = (Math.Max(bmp.Width, bmp.Height) - Math.Min(bmp.Width, bmp.Height)) / 2;
                        // Allocated once as a Width x Width square and reused until something
                        // nulls it.
                        if (_CroppedWritableBitmap == null)
                        {
                            _CroppedWritableBitmap = new WriteableBitmap(bmp.Width, bmp.Width, 96, 96, PixelFormats.Bgr32, BitmapPalettes.Gray256);
                        }
                        // 默认按照原来的逻辑：根据图片高度进行裁剪
                        Rectangle srcRect = new Rectangle(0, _TopCutHeigth, bmp.Width, bmp.Width);
                        // For pressure and process meters, a recognized dial region re-centres the
                        // square on the dial. Any failure in that calculation falls back to the
                        // middle square.
                        if (MeterType == MeterType.DialPressureGauge || MeterType == MeterType.PrecisionPressureGauge || MeterType == MeterType.DigitalPressureGauge || MeterType == MeterType.Process) 
                        {
                            if (Reader is IIntelligentReader recognizer && recognizer.RecognizeDUTRegion != null)
                            {
                                // 根据表盘识别区域来裁剪图片
                                try
                                {
                                    // The region's height is used as the vertical offset, so
                                    // clicks and property outlines map back through _TopCutHeigth.
                                    var region = CalculateSquareCropArea(bmp.Width, bmp.Height, recognizer.RecognizeDUTRegion);
                                    int imageLength = region.Right - region.Left;
                                    int imageHeight = region.Bottom - region.Top;
                                    _TopCutHeigth = region.Top;
                                    srcRect = new Rectangle(region.Left, region.Top, imageLength, imageHeight);
                                }
                                catch
                                {
                                    // Restores the default middle square; _TopCutHeigth may
                                    // already hold the failed region's top.
                                    srcRect = new Rectangle(0, _TopCutHeigth, bmp.Width, bmp.Width);
                                }
                            }
                        }
                        // The field is assigned directly, bypassing the setter, so the change has
                        // to be raised by name below.
                        BitmapCopyToWriteableBitmap(bmp, _CroppedWritableBitmap, srcRect);

                        RaisePropertyChanged("CroppedWritableBitmap");
                    }
                    else
                    {
                        if (_WritableBitmap == null)
                        {
                            _WritableBitmap = new WriteableBitmap(bmp.Width, bmp.Height, 96, 96, PixelFormats.Bgr32, BitmapPalettes.Gray256);
                        }

                        // Full mode copies the whole frame at its own size.
                        BitmapCopyToWriteableBitmap(bmp, _WritableBitmap, new Rectangle(0, 0, bmp.Width, bmp.Height));

                        RaisePropertyChanged("WritableBitmap");
                    }
                });
            }
        }

        /// <summary>
        /// 根据识别到表盘区域坐标位置 计算裁剪范围
        /// </summary>
        /// <param name="imageWidth">原图大小</param>
        /// <param name="imageHeight">原图大小</param>
        /// <param name="region"></param>
        /// <returns></returns>
        public RecognizeDUTRegion CalculateSquareCropArea(int imageWidth, int imageHeight, RecognizeDUTRegion region)
        {
            // The square's side is the shorter image side, centred on the region's centre and then
            // pushed inside the image. Example: a 640x480 image with region 400..600 x 100..300
            // gives side 480 and the square 160..640 x 0..480.
            int matSize = Math.Min(imageWidth, imageHeight);
            int width = region.Right - region.Left;
            int height = region.Bottom - region.Top;

            // 计算中心坐标
            int centerX = region.Left + width / 2;
            int centerY = region.Top + height / 2;

            // 计算裁剪区域
            int cropLeft = centerX - matSize / 2;
            // The raw square may extend past the image; in the example above it is 260..740 x
            // -40..440 before adjustment.
            int cropTop = centerY - matSize / 2;
            int cropRight = cropLeft + matSize;
            int cropBottom = cropTop + matSize;

            // 调整裁剪区域，确保在图像内部
            AdjustCropBounds(ref cropLeft, ref cropTop, ref cropRight, ref cropBottom, imageWidth, imageHeight, matSize);

            return new RecognizeDUTRegion
            {
                Left = cropLeft,
                Right = cropRight,
                Top = cropTop,
                Bottom = cropBottom
            };
        }
        /// <summary>
        /// 调整裁剪区域边界
        /// </summary>
        /// <param name="left">区域左边距</param>
        /// <param name="top">区域上边距</param>
        /// <param name="right">区域右边距</param>
        /// <param name="bottom">区域下边距</param>
        /// <param name="imageWidth">原图宽度</param>
        /// <param name="imageHeight">原图高度</param>
        /// <param name="sideLength">裁剪边长</param>
        private void AdjustCropBounds(ref int left, ref int top, ref int right, ref int bottom, int imageWidth, int imageHeight, int sideLength)
        {
            // 确保左边界不小于 0
            if (left < 0)
            {
                // Each axis is moved on its own, keeping the side length. Left is checked before
                // right, so a side wider than the image is left for the final clamp.
                left = 0;
                right = left + sideLength;
            }
            // 确保右边界不超过图像宽度
            else if (right > imageWidth)
            {
                // Shifted left so that the right edge meets the image edge; for example, right 740
                // in a 640-wide image gives 160..640.
                right = imageWidth;
                left = right - sideLength;
            }
            // 确保上边界不小于 0
            if (top < 0)
            {
                // Top below zero moves the square down to start at row 0.
                top = 0;
                bottom = top + sideLength;
            }
            // 确保下边界不超过图像高度
            else if (bottom > imageHeight)
            {
                // Shifted up so that the bottom edge meets the image height.
                bottom = imageHeight;
                top = bottom - sideLength;
            }

            // 如果裁剪区域仍然超出边界，则将其移动到图像内部
            if (left < 0 || right > imageWidth || top < 0 || bottom > imageHeight)
            {
                // Still outside the image, so the side is reduced to the shorter image dimension
                // and both origins are clamped into range.
                int sideLengthFinal = Math.Min(imageWidth, imageHeight);
                left = Math.Max(0, Math.Min(left, imageWidth - sideLengthFinal));
                top = Math.Max(0, Math.Min(top, imageHeight - sideLengthFinal));
                right = left + sideLengthFinal;
                bottom = top + sideLengthFinal;
            }
        }
        /// <summary>
        /// Locks the whole frame read-only and hands its buffer and stride to WritePixels with
        /// srcRect. Any WritePixels error is swallowed, and the lock is always released.
        /// </summary>
        private void BitmapCopyToWriteableBitmap(Bitmap src, WriteableBitmap dst, Rectangle srcRect)
        {
            BitmapData data = src.LockBits(new Rectangle(new System.Drawing.Point(0, 0), src.Size), ImageLockMode.ReadOnly,
                src.PixelFormat);
            try
            {
                dst.WritePixels(new Int32Rect(srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height), data.Scan0,
                    data.Height * data.Stride, data.Stride);
            }
            catch (Exception)
            {

            }
            finally
            {
                src.UnlockBits(data);
            }
        }

        public void SaveImage()
        {
            try
            {
                // Needs a folder set on CameraParameter. The folder is created when missing; with
                // no folder the user is prompted instead. Exceptions are logged.
                if (!String.IsNullOrEmpty(CameraParameter.ImageSavingFolder))
                {
                    if (!Directory.Exists(CameraParameter.ImageSavingFolder))
                    {
                        Directory.CreateDirectory(CameraParameter.ImageSavingFolder);
                    }
                    Reader.SaveCaptureImage(CameraParameter.ImageSavingFolder);
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_SELECTEDFOLDERFIRST"));
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }

        private static byte[] GetNoSignalImageData()
        {
            var image = Cal2.Wpf.Modules.TestProgramBase.Properties.Resources.NoSignal;
            if (image == null) return null;
            using (MemoryStream stream = new MemoryStream())
            {
                // Encoded as JPEG so the no-signal picture goes through the same decode path as
                // camera frames.
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                return stream.GetBuffer();
            }
        }

        private BitmapImage ByteToBitmapImage(byte[] source)
        {
            BitmapImage bitmapImage = null;
            if (source != null)
            {
                try
                {
                    using (var stream = new MemoryStream(source))
                    {
                        bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = stream;
                        // OnLoad decodes during EndInit, so the stream can be disposed straight
                        // after. Decode errors are logged.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
            }
            return bitmapImage;
        }

        public Bitmap BitmapSourceToBitmap(BitmapSource source, int width, int height)
        {
            Bitmap bmp = null;
            try
            {
                System.Drawing.Imaging.PixelFormat pf = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                // Maps the WPF format name to a GDI pixel format. Unlisted formats keep the 24-bit
                // RGB default.
                switch (source.Format.ToString())
                {
                    case "Rgb24":
                    case "Bgr24":
                        pf = System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                        break;
                    case "Bgra32":
                        pf = System.Drawing.Imaging.PixelFormat.Format32bppPArgb;
                        break;
                    case "Bgr32":
                        pf = System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                        break;
                    case "Pbgra32":
                        pf = System.Drawing.Imaging.PixelFormat.Format32bppArgb;
                        break;
                }

                bmp = new Bitmap(width, height, pf);
                BitmapData data = bmp.LockBits(new Rectangle(System.Drawing.Point.Empty, bmp.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, pf);
                // Int32Rect.Empty copies the whole source into the locked buffer.
                source.CopyPixels(Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
                bmp.UnlockBits(data);
            }
            catch
            {
                // On failure the partial bitmap is released and null is returned. On success the
                // caller owns the bitmap.
                if (bmp != null)
                {
                    bmp.Dispose();
                    bmp = null;
                }
            }
            return bmp;
        }

        /// <summary>
        /// 相机是否在线（通过Ping检测）
        /// </summary>
        public bool IsSuccessPing
        {
            get
            {
                return _IsSuccessPing;
            }
            set
            {
                SetPropertyValue(ref _IsSuccessPing, value, () => IsSuccessPing);
            }
        }
        public string NetworkStatus
        {
            get
            {
                return _NetworkStatus;
            }
            set
            {
                SetPropertyValue(ref _NetworkStatus, value, () => NetworkStatus);
            }
        }
        public string NetworkRoundtripTime
        {
            get
            {
                return _NetworkRoundtripTime;
            }
            set
            {
                SetPropertyValue(ref _NetworkRoundtripTime, value, () => NetworkRoundtripTime);
            }
        }
        private bool _IsSuccessPing = true;
        private void Ping()
        {
            // Counts consecutive failures. Failures 1 to 4 change nothing; from the fifth on,
            // IsSuccessPing turns false and the status text updates. Any success resets the count.
            int chcekErrTimes = 0;
            while (true)
            {
                if (_MonitorNetworkStatusCancel.Token.IsCancellationRequested) return;
                try
                {
                    Thread.Sleep(1000);
                    // In standby the camera is expected to be off, so the loop reports success
                    // without pinging.
                    if (IsStandbyMode)
                    {
                        IsSuccessPing = true;
                        continue;
                    }
                    using (Ping ping = new Ping())
                    {
                        var reply = ping.Send(ipAddress);
                        if (reply.Status == IPStatus.Success)
                        {
                            IsSuccessPing = true;
                            chcekErrTimes = 0;
                        }
                        else
                        {
                            chcekErrTimes++;
                            if (chcekErrTimes < 5)
                                continue;
                            IsSuccessPing = false;
                        }

                        // Status texts are updated only on success or after the failure threshold.
                        NetworkStatus = reply.Status.ToString();
                        NetworkRoundtripTime = reply.RoundtripTime.ToString();
                    }
                }
                catch(Exception ex)
                {
                    if (isDebugMode)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Initial status used until ReadValue copies the reader's own status.
        /// </summary>
        private AIRCommStatus _AIRStatus = new AIRCommStatus(true, true, 0);
        public AIRCommStatus AIRStatus
        {
            get
            {
                return _AIRStatus;
            }
            set
            {
                SetPropertyValue(ref _AIRStatus, value, () => AIRStatus);
                // Recognition can be operated only while the link is open and answering and no
                // scan is running.
                IsOperateRecognizeDutEnable = AIRStatus?.IsOpen == true && !IsRecognizingDutInfo && AIRStatus?.HasResponse == true;
            }
        }

        /// <summary>
        /// 更新识别仪Tag（如果设置了的话）
        /// 设备Tag可以显示在Panel中
        /// </summary>
        private void UpdateDeviceTag()
        {
            // Writes the reader's own tag into the device configuration, which SetPanelName then
            // shows.
            if (Reader is IDeviceTag)
                Device.CurrentCommunicationConfig.DeviceTag = (Reader as IDeviceTag).GetDeviceTag();
        }

        public BitmapSource MaskMap
        {
            get { return _MaskMap; }
            set { SetPropertyValue(ref _MaskMap, value, nameof(MaskMap)); }
        }

        private bool _IsShowAutoRecognizeDutInfo = false;
        /// <summary>
        /// 是否显示自动识别DUT参数按钮
        /// </summary>
        public bool IsShowAutoRecognizeDutInfo
        {
            get
            {
                return _IsShowAutoRecognizeDutInfo;
            }
            set
            {
                SetPropertyValue(ref _IsShowAutoRecognizeDutInfo, value, () => IsShowAutoRecognizeDutInfo);
            }
        }

        private bool _IsRecognizingDutInfo = false;
        public bool IsRecognizingDutInfo
        {
            get
            {
                return _IsRecognizingDutInfo;
            }
            set
            {
                // The prompt depends on the scan flag, so it is refreshed on every real change.
                if (SetPropertyValue(ref _IsRecognizingDutInfo, value, () => IsRecognizingDutInfo))
                {
                    UpdateIsPromptAddUUT();
                }
            }
        }

        private bool _IsDutInfoComplete = true;
        public bool IsDutInfoComplete
        {
            get
            {
                return _IsDutInfoComplete;
            }
            set
            {
                SetPropertyValue(ref _IsDutInfoComplete, value, nameof(IsDutInfoComplete));
            }
        }

        private bool _IsJoinCalibration = true;
        /// <summary>
        /// 自动识别校准联动
        /// </summary>
        public bool IsJoinCalibration
        {
            get
            {
                return _IsJoinCalibration;
            }
            set
            {
                if (SetPropertyValue(ref _IsJoinCalibration, value, nameof(IsJoinCalibration)))
                {
                    OnIsJoinCalibrationChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        private bool _IsShowCropImage = false;
        public bool IsShowCropImage
        {
            get
            {
                return _IsShowCropImage;
            }
            set
            {
                // Runs on every assignment, even an unchanged one. It marks the crop as updated
                // and releases the bitmap of the mode being left, so that bitmap is rebuilt on
                // return.
                SetPropertyValue(ref _IsShowCropImage, value, nameof(IsShowCropImage));
                IsCropImageUpdate = true;
                if (_IsShowCropImage)
                {
                    _WritableBitmap = null;

                }
                else
                {
                    _CroppedWritableBitmap = null;
                }
            }
        }

        private bool _IsCropImageUpdate = false;
        public bool IsCropImageUpdate
        {
            get
            {
                return _IsCropImageUpdate;
            }
            set
            {
                // RecognizeDutInfo and RecognizeDutModelInfo clear it and then wait up to about 1
                // s for it to become true. Within this class only the IsShowCropImage setter sets
                // it true.
                SetPropertyValue(ref _IsCropImageUpdate, value, nameof(IsCropImageUpdate));
            }
        }

        private bool _IsOperateRecognizeDutEnable = false;
        public bool IsOperateRecognizeDutEnable
        {
            get { return _IsOperateRecognizeDutEnable; }
            set
            {
                SetPropertyValue(ref _IsOperateRecognizeDutEnable, value, nameof(IsOperateRecognizeDutEnable));
            }
        }

        /// <summary>
        /// Dial and precision dial gauges only.
        /// </summary>
        public bool IsSupportShowAdorner => MeterType == MeterType.DialPressureGauge || MeterType == MeterType.PrecisionPressureGauge;

        private bool _IsShowAdorner = true;
        /// <summary>
        /// 是否指示相机拍摄到的表盘范围
        /// </summary>
        public bool IsShowAdorner
        {
            get
            {
                return _IsShowAdorner;
            }
            set
            {
                SetPropertyValue(ref _IsShowAdorner, value, () => IsShowAdorner);
            }
        }

        private bool _IsShowManualAdorner = false;
        public bool IsShowManualAdorner
        {
            get
            {
                return _IsShowManualAdorner;
            }
            set
            {
                SetPropertyValue(ref _IsShowManualAdorner, value, () => IsShowManualAdorner);
            }
        }

        private bool _IsManualAdornerAddX = false;
        public bool IsManualAdornerAddX
        {
            get
            {
                return _IsManualAdornerAddX;
            }
            set
            {
                SetPropertyValue(ref _IsManualAdornerAddX, value, () => IsManualAdornerAddX);
            }
        }

        private Rect _AdornerRect = new Rect(0, 0, 0, 0);
        public Rect AdornerRect
        {
            get
            {
                return _AdornerRect;
            }
            set
            {
                SetPropertyValue(ref _AdornerRect, value, () => AdornerRect);
            }
        }

        public void CheckDutInfoComplete()
        {
            if (RecognizedUUTInfo is PressureGaugeInfo gauge)
            {
                // Complete means pressure-gauge info with a valid range, a numeric resolution and
                // a valid accuracy. Any other type, or null, is incomplete.
                IsDutInfoComplete = gauge.Range?.IsValidRange() == true && !double.IsNaN(gauge.Resolution) && gauge.Accuracy.IsValidAccuracy();
            }
            else
            {
                IsDutInfoComplete = false;
            }
        }

        /// <summary>
        /// Runs the scan on a worker and returns the task, so callers can continue after it ends.
        /// </summary>
        public Task StartRecognizingDutInfo()
        {
            return Task.Factory.StartNew(() =>
            {
                RecognizeDutInfo();
            });
        }

        /// <summary>
        /// 进行目标检测识别
        /// </summary>
        private void RecognizeDutInfo()
        {
            // Skipped when the reader cannot scan DUT info or the camera is connecting.
            if (Reader is IRecognizingDutInfo recognizingMeter && !IsConntectingCamera)
            {
                if (IsShowCropImage)
                {
                    //确保界面画面下来了，也就是大图转小图成功了
                    int delaySum = 0;
                    IsCropImageUpdate = false;
                    // Waits up to ten 100 ms sleeps for a cropped frame flagged as updated, then
                    // scans anyway.
                    while ((CroppedWritableBitmap == null || !IsCropImageUpdate) && delaySum < 10)
                    {
                        System.Threading.Thread.Sleep(100);
                        delaySum++;
                    }
                }

                // While IsRecognizingDutInfo is set, ReadValue stops its frame work, so the frame
                // stays still during the scan.
                IsOperateRecognizeDutEnable = false;
                IsRecognizingDutInfo = true;
                IsDutInfoComplete = true;
                // Clearing RecognizedUUTInfo re-evaluates completeness, so IsDutInfoComplete can
                // drop back to false here when earlier info existed.
                ClearRecognizedDutInfo();
                try
                {
                    // The mask is built on the UI thread from a clone of the bitmap on screen, so
                    // it matches what the user sees. The previous mask is frozen before it is
                    // replaced.
                    base.DispatcherInvoke(() =>
                    {
                        MaskMap?.Freeze();
                        //以当前图片为准
                        MaskMap = GetMaskImage(IsShowCropImage ? CroppedWritableBitmap.Clone() : WritableBitmap.Clone());
                    });
                    RecognizedDutInfo = recognizingMeter.ScanDutInfo();
                    _RecognizedDutImageMapData = Reader.ShowingMapData;
                    // NaN gaps in the scan's Lrv, Urv and Resolution are filled from the
                    // recognizer's target info. Example: scan Urv NaN and target Urv 1.6 gives
                    // 1.6.
                    if (RecognizedDutInfo != null && dutInfoFromRecognizer != null)
                    {
                        if (double.IsNaN(RecognizedDutInfo.Lrv) && !double.IsNaN(dutInfoFromRecognizer.Lrv))
                        {
                            RecognizedDutInfo.Lrv = dutInfoFromRecognizer.Lrv;
                        }
                        if (double.IsNaN(RecognizedDutInfo.Urv) && !double.IsNaN(dutInfoFromRecognizer.Urv))
                        {
                            RecognizedDutInfo.Urv = dutInfoFromRecognizer.Urv;
                        }
                        if (double.IsNaN(RecognizedDutInfo.Resolution) && !double.IsNaN(dutInfoFromRecognizer.Resolution))
                        {
                            RecognizedDutInfo.Resolution = dutInfoFromRecognizer.Resolution;
                        }
                    }
                    if (RecognizedDutInfo != null)
                    {
                        // Only pressure programs turn a scan into UUT info. For other programs
                        // RecognizedUUTInfo stays null after the clear above.
                        if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureProgram)
                        {
                            var uut = pressureProgram.CreateUUTObject(RecognizedDutInfo, null, false);
                            RecognizedUUTInfo = UUTBaseInfo.CreateInstance(uut);
                        }
                    }
                    else
                    {
                        RecognizedUUTInfo = null;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    // Runs even after an error, so completeness and the busy flag always settle
                    // and ReadValue resumes.
                    CheckDutInfoComplete();
                    IsRecognizingDutInfo = false;
                }
            }
        }

        /// <summary>
        /// Same wait and mask steps as RecognizeDutInfo, but for model info. It does not change
        /// IsOperateRecognizeDutEnable or IsDutInfoComplete and has no connecting check.
        /// </summary>
        public void RecognizeDutModelInfo()
        {
            if (Reader is IRecognizingDutModelInfo recognizingMeter)
            {
                if (IsShowCropImage)
                {
                    //确保界面画面下来了，也就是大图转小图成功了
                    int delaySum = 0;
                    IsCropImageUpdate = false;
                    while ((CroppedWritableBitmap == null || !IsCropImageUpdate) && delaySum < 10)
                    {
                        System.Threading.Thread.Sleep(100);
                        delaySum++;
                    }
                }

                // Model info is cleared before the scan, so a failed scan leaves it null.
                IsRecognizingDutInfo = true;
                RecognizedDutModelInfo = null;
                try
                {
                    base.DispatcherInvoke(() =>
                    {
                        MaskMap?.Freeze();
                        //以当前图片为准
                        MaskMap = GetMaskImage(IsShowCropImage ? CroppedWritableBitmap.Clone() : WritableBitmap.Clone());
                    });
                    RecognizedDutModelInfo = recognizingMeter.ScanDutModelInfo();
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    IsRecognizingDutInfo = false;
                }
            }
        }

        /// <summary>
        /// NaN when the reader cannot recognize model info.
        /// </summary>
        public double GetKnobAngle()
        {
            if (Reader is IRecognizingDutModelInfo recognizingMeter)
            {
                return recognizingMeter.GetKnobAngle();
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Null when the reader cannot recognize model info.
        /// </summary>
        public KnobGearInfo GetKnobGearInfo()
        {
            if (Reader is IRecognizingDutModelInfo recognizingMeter)
            {
                return recognizingMeter.GetKnobGearInfo();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Clearing RecognizedUUTInfo first sets IsDutInfoComplete to false when the info changes.
        /// </summary>
        public void ClearRecognizedDutInfo()
        {
            RecognizedUUTInfo = null;
            RecognizedDutInfo = null;
            _RecognizedDutImageMapData = null;
        }

        private void AddRecognizedDutInfo()
        {
            if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTest)
            {
                UUT uut;
                // With no scan result, the program builds the UUT from null info for this station.
                // Otherwise the recognized info is converted.
                if (RecognizedDutInfo == null)
                {
                    uut = pressureTest.CreateUUTObject(RecognizedDutInfo, this, true);
                }
                else
                {
                    uut = RecognizedUUTInfo.ConvertToUUT();
                }
                if (uut != null)
                {
                    // The program's window is swapped for this station's window and the image is
                    // put into editing mode while the add dialog runs. Both are restored in
                    // finally.
                    var myWindow = pressureTest.MyWindow;
                    SetImageEditingStatus();
                    try
                    {
                        pressureTest.MyWindow = MyViewWindow;
                        pressureTest.IsRecognizedDutInfo = true;
                        if (pressureTest.AddUUT(uut))
                        {
                            // Stored back and announced only when AddUUT accepts the gauge.
                            RecognizedUUTInfo = UUTBaseInfo.CreateInstance(uut);
                            OnRecognizedDutInfoChanged?.Invoke(this, new EventArgs());
                        }
                    }
                    finally
                    {
                        RestoreImageStatus();
                        pressureTest.MyWindow = myWindow;
                        pressureTest.IsRecognizedDutInfo = false;
                    }
                }
            }
        }

        private void EditRecognizedDutInfo()
        {
            var uutBaseInfo = RecognizedUUTInfo;
            // The edit works on a local copy, and RecognizedUUTInfo is replaced only when the
            // editor reports a change.
            if (EditRecognizedUUTInfo(ref uutBaseInfo))
            {
                RecognizedUUTInfo = uutBaseInfo;
                OnRecognizedDutInfoChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// 双击图片打开相关窗口
        /// </summary>
        private void OnMouseDoubleClick()
        {
            if (IsOperateRecognizeDutEnable == false)
            {
                return;
            }
            // With nothing recognized, or incomplete info, a double-click adds; otherwise it
            // edits. It is ignored while recognition cannot be operated.
            if (RecognizedDutInfo == null || IsDutInfoComplete == false)
            {
                AddRecognizedDutInfo();
            }
            else
            {
                EditRecognizedDutInfo();
            }
        }

        public void UpdateCalProfile(CalibrationProfileBase calibrationProfile)
        {
            var uut = RecognizedUUTInfo.ConvertToUUT();
            // Goes through a UUT so the binary-serialized profile can be embedded, then rebuilds
            // the info. RecognizedUUTInfo must be set before this call.
            uut.CalProfileData = SerializerFactory.BinarySerialize(calibrationProfile).GetBuffer();
            RecognizedUUTInfo = UUTBaseInfo.CreateInstance(uut);
            // The profile's UUT configuration is copied onto the rebuilt info as well.
            RecognizedUUTInfo.DUTProfile.UUTConfiguration = calibrationProfile.UUTConfiguration;
        }

        private void ReRecognizeDutInfo()
        {
            var task = StartRecognizingDutInfo();
            // Listeners are notified after the scan task ends, whether it found anything or
            // failed.
            task.ContinueWith((t) =>
            {
                OnRecognizedDutInfoChanged?.Invoke(this, new EventArgs());
            });
        }

        private bool EditRecognizedUUTInfo(ref UUTBaseInfo uUTBaseInfo)
        {
            if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureTest)
            {
                if (uUTBaseInfo != null)
                {
                    // Builds a temporary panel from the info. Its editor opens with this station's
                    // window as the program window.
                    var uutPanel = pressureTest.CreateUUTTestPanel(uUTBaseInfo);
                    if (uutPanel != null)
                    {
                        var myWindow = pressureTest.MyWindow;
                        SetImageEditingStatus();
                        try
                        {
                            pressureTest.MyWindow = MyViewWindow;
                            pressureTest.IsRecognizedDutInfo = true;
                            bool unaffectSN = false;
                            uutPanel.EditUUTInfo(ref unaffectSN);
                            // The caller's info is replaced only when the editor sets unaffectSN
                            // true; every other path returns false.
                            if (unaffectSN)
                            {
                                uUTBaseInfo = uutPanel.UUTInfo;
                                return true;
                            }
                        }
                        finally
                        {
                            RestoreImageStatus();
                            pressureTest.MyWindow = myWindow;
                            pressureTest.IsRecognizedDutInfo = false;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 进行自动识别表计参数、设置备表信息、查询UUT、添加自动识别UUT、替换UUTPanel等界面时的图像编辑状态
        /// 包括1.放大编辑图像范围，2.启用图像缩放，3.提高图片质量
        /// </summary>
        /// <param name="isChangeImageSize">是否设置放大编辑图像范围</param>
        /// <returns></returns>
        public bool SetImageEditingStatus(bool isChangeImageSize = true)
        {
            // Refused while connecting. Any exception returns false and may leave some of the
            // steps below applied.
            if (IsConntectingCamera) return false;
            try
            {
                if (isChangeImageSize)
                {
                    //调整图片大小方便查看
                    CropImageSideLength = editedCropImageSideLength;
                }

                // Zoom is enabled whether or not the crop side is changed.
                ImageScaleEnabled = true;
                // Image quality is changed only in image-transfer mode. Automatic quality is
                // turned off first so it does not override the raised value.
                if (TestProgramViewModel.TestConfiguration.IntegratedTapperProfile.ImageTransferMode == ImageTransferMode.TransferImageData)
                {
                    if (Reader is IIntelligentReader intelligentReader)
                    {
                        //不开启自动调整图片质量功能
                        intelligentReader.IsAutoChangeImageQuality = false;
                        // Saved so RestoreImageStatus can put it back; a value of -1 stops the
                        // restore.
                        tmpImageQuality = intelligentReader.GetImageQuality();

                        // Quality is raised to 100 on a worker, so this call returns before the
                        // device applies it.
                        Task.Factory.StartNew(() => intelligentReader.SetImageQuality(100));
                    }
                }
            }
            catch { return false; }
            return true;
        }
        /// <summary>
        /// 进行自动识别表计参数、设置备表信息、查询UUT、添加自动识别UUT、替换UUTPanel等界面时的图像编辑状态
        /// 包括1.缩小编辑图像范围，2.关闭图像缩放，3.恢复图片质量
        /// </summary>
        /// <param name="isRestoreImageSize">是否设置缩小编辑图像范围</param>
        public bool RestoreImageStatus(bool isRestoreImageSize = true)
        {
            // Mirror of SetImageEditingStatus: restores side 360 and disables zoom. When a quality
            // was saved, it sets that quality back on a worker and re-enables automatic quality.
            if (IsConntectingCamera) return false;
            try
            {
                if (isRestoreImageSize)
                {
                    CropImageSideLength = this.defaultCropImageSideLength;
                }

                ImageScaleEnabled = false;
                if (TestProgramViewModel.TestConfiguration.IntegratedTapperProfile.ImageTransferMode == ImageTransferMode.TransferImageData)
                {
                    if (Reader is IIntelligentReader intelligentReader && tmpImageQuality > -1)
                    {
                        Task.Factory.StartNew(() => intelligentReader.SetImageQuality(tmpImageQuality));
                        intelligentReader.IsAutoChangeImageQuality = true;
                    }
                }
            }
            catch { return false; }

            return true;
        }
        /// <summary>
        /// 业务界面属性获得焦点时，在图像上显示对应区域的包围框
        /// </summary>
        /// <param name="region"></param>
        private void OnUUTPropertyGotFocus(ValueWithRegion region)
        {
            // Regions without coordinates leave the overlay as it is.
            if (region?.Region != null)
            {
                // Maps a region in camera pixels onto the displayed crop with 3 px padding, using
                // the cropped bitmap's size, so crop mode has to be active. Example: side 360,
                // crop 720, left 200, top 300, 280 rows cut gives x 97, y 7.
                AdornerRect = new Rect(region.Region.Left * (this.CropImageSideLength / CroppedWritableBitmap.Width) - 3,
                (region.Region.Top - _TopCutHeigth) * (this.CropImageSideLength / CroppedWritableBitmap.Height) - 3,
                (region.Region.Right - region.Region.Left) * (this.CropImageSideLength / CroppedWritableBitmap.Width) + 6,
                (region.Region.Bottom - region.Region.Top) * (this.CropImageSideLength / CroppedWritableBitmap.Height) + 6);
                // The overlay offset is chosen by the station layout direction.
                IsManualAdornerAddX = TestProgramViewModel.TestConfiguration.StationLayoutMethod == LayoutMethod.Horizontal;
                IsShowManualAdorner = true;
                // Image focus is turned off while the outline shows, and losing property focus
                // turns it back on.
                IsImageFocusable = false;
            }
        }

        private void OnUUTPropertyLostFocus(ValueWithRegion region)
        {
            // Hides the outline and restores image focus, whatever the region.
            IsShowManualAdorner = false;
            IsImageFocusable = true;
        }
        //鼠标进入图像时，关闭包围区域
        private void ImageMouseEnter()
        {
            IsShowManualAdorner = false;
        }

        /// <summary>
        /// Both sequences are enumerated on the worker thread, so callers must not change them
        /// afterwards.
        /// </summary>
        public void SetGageArchive(IEnumerable<string> manufacturers, IEnumerable<string> names)
        {
            if (Reader is IRecognizingDutInfo recognizingMeter)
            {
                Task.Factory.StartNew(() =>
                {
                    recognizingMeter.SetGageArchive(new DutArchiveInfo
                    {
                        Manufacturers = manufacturers.ToList(),
                        Names = names.ToList()
                    });
                });
            }
        }

        /// <summary>
        /// Null when the reader cannot recognize DUT info.
        /// </summary>
        public DutArchiveInfo GetGageArchive()
        {
            if (Reader is IRecognizingDutInfo recognizingMeter)
            {
                return recognizingMeter.GetGageArchive();
            }
            return null;
        }

        /// <summary>
        /// Builds an edge overlay from a frame: luma grayscale, Canny edges, dilation to join
        /// scattered edges, then a threshold to black and white.
        /// </summary>
        private BitmapSource GetMaskImage(BitmapSource bitmapSource)
        {
            Bitmap b;
            // WPF to GDI conversion goes through an in-memory BMP.
            using (MemoryStream stream = new MemoryStream())
            {
                BitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                encoder.Save(stream);
                b = new Bitmap(stream);
            }
            if (b != null)
            {
                // Standard luma weights for red, green and blue.
                Grayscale grayscaleFilter = new Grayscale(0.299, 0.587, 0.114);
                Bitmap newImage = grayscaleFilter.Apply(b);
                CannyEdgeDetector filter = new CannyEdgeDetector(0, 5);

                Bitmap clone = filter.Apply(newImage);
                Dilatation3x3 filter2 = new Dilatation3x3();
                //上边的clone里的区域可能会很散，对clone进行填充
                Bitmap clone2 = filter2.Apply(clone);
                // Threshold leaves a black-and-white edge image for the colour step.
                Threshold filter2_2 = new Threshold(40);
                Bitmap clone2_2 = filter2_2.Apply(clone2);
                Bitmap newBitmap = new Bitmap(clone2_2.Width, clone2_2.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                // The first row feeds red into every output channel, so white edge pixels become
                // opaque white and black background becomes fully transparent.
                System.Drawing.Imaging.ColorMatrix matirx = new System.Drawing.Imaging.ColorMatrix(new float[][] {
                    new float[]{ 1, 1, 1, 1, 1 },
                    new float[]{ 0, 0, 0, 0, 0 },
                    new float[]{ 0, 0, 0, 0, 0 },
                    new float[]{ 0, 0, 0, 0, 0 },
                    new float[]{ 0, 0, 0, 0, 0 }
                });
                System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
                attributes.SetColorMatrix(matirx);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newBitmap);
                g.DrawImage(clone2_2, new System.Drawing.Rectangle(0, 0, clone2_2.Width, clone2_2.Height)
                    , 0, 0, clone2_2.Width, clone2_2.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
                 g.Dispose();
                b.Dispose();
                newImage.Dispose();
                clone.Dispose();
                clone2.Dispose();
                clone2_2.Dispose();

                // Every intermediate GDI bitmap has been disposed at this point; only the WPF
                // result survives.
                BitmapSource  bs = ConvertBitmapToBitmapSource(newBitmap);
                newBitmap.Dispose();
                return bs;
            }
            return null;
        }

        public BitmapSource ConvertBitmapToBitmapSource(Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                // Goes through PNG, which keeps the alpha channel of the mask.
                bitmap.Save(ms, ImageFormat.Png);
                ms.Position = 0;

                // OnLoad decoding lets the stream be disposed before the returned frame is used.
                var decoder = BitmapDecoder.Create(ms, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                var frame = BitmapFrame.Create(decoder.Frames[0]);

                return frame;
            }
        }

        private bool _IsShowSelectScalArcIndex = false;
        /// <summary>
        /// 是否在界面上显示识别到圆弧的索引
        /// </summary>
        public bool IsShowSelectScalArcIndex
        {
            get
            {
                return _IsShowSelectScalArcIndex;
            }
            set
            {
                SetPropertyValue(ref _IsShowSelectScalArcIndex, value, nameof(IsShowSelectScalArcIndex));
            }
        }
        /// <summary>
        /// Guard that stops SelectScalArcIndex from writing a value back to the reader while
        /// GetScalArcIndex loads the reader's own value.
        /// </summary>
        private bool _IsSetScalArcIndex = true;
        /// <summary>
        /// 是否在主动设置了识别到的圆弧的索引
        /// </summary>
        public bool IsSetScalArcIndex
        {
            get
            {
                return _IsSetScalArcIndex;
            }
            set
            {
                SetPropertyValue(ref _IsSetScalArcIndex, value, nameof(IsSetScalArcIndex));
            }
        }
        private string _SelectScalArcIndex = string.Empty;
        /// <summary>
        /// 选中的刻度圆索引
        /// </summary>
        public string SelectScalArcIndex
        {
            get
            {
                return _SelectScalArcIndex;
            }
            set
            {
                // Writes to the reader only on a real change while the guard is set.
                if (SetPropertyValue(ref _SelectScalArcIndex, value, nameof(SelectScalArcIndex)) && IsSetScalArcIndex)
                {
                    SetScalArcIndex(_SelectScalArcIndex);
                }
            }
        }
        /// <summary>
        /// 获取识别到的表盘刻度圆弧线索引
        /// </summary>
        /// <returns></returns>
        private void GetScalArcIndex()
        {
            if (Reader is IIntelligentReader intelligentReader)
            {
                try
                {
                    // The guard is lowered before loading, so the reader's own value is not echoed
                    // back to it.
                    IsSetScalArcIndex = false;

                    SelectScalArcIndex = intelligentReader.GetRecognizeScalIndex();
                }
                finally
                {
                    // Raised again in finally, so write-back resumes even when reading fails.
                    IsSetScalArcIndex = true;
                }
            }
        }
        /// <summary>
        /// 识别到表盘刻度圆弧线后设置选中的刻度圆弧线索引
        /// </summary>
        /// <param name="selectScalArcIndex"></param>
        private void SetScalArcIndex(string selectScalArcIndex)
        {
            // Readers that are not intelligent ignore the selection.
            if (Reader is IIntelligentReader intelligentReader)
            {
                intelligentReader.SetRecognizeScalIndex(selectScalArcIndex);
            }
        }

        private bool _IsPressureSwitchOpen = false;
        /// <summary>
        /// 压力开关是否打开
        /// </summary>
        public bool IsPressureSwitchOpen
        {
            get
            {
                return _IsPressureSwitchOpen;
            }
            set
            {
                SetPropertyValue(ref _IsPressureSwitchOpen, value, nameof(IsPressureSwitchOpen));
            }
        }

        private bool _IsVentValveOpen = false;
        /// <summary>
        /// 电磁阀是否打开
        /// </summary>
        public bool IsVentValveOpen
        {
            get
            {
                return _IsVentValveOpen;
            }
            set
            {
                SetPropertyValue(ref _IsVentValveOpen, value, nameof(IsVentValveOpen));
            }
        }

        /// <summary>
        /// The value -1 marks that no external device is supported.
        /// </summary>
        private ExternalDeviceType _ExternalDeviceType = (ExternalDeviceType)(-1);
        /// <summary>
        /// 设备类型 
        /// </summary>
        public ExternalDeviceType ExternalDeviceType
        {
            get
            {
                return _ExternalDeviceType;
            }
            set
            {
                // A changed type immediately syncs the power switch to IsPressureSwitchOpen.
                if (SetPropertyValue(ref _ExternalDeviceType, value, nameof(ExternalDeviceType)))
                {
                    SetPressureSwitchStatus();
                }
            }
        }
        /// <summary>
        /// 用于判断板卡是否支持电源开关或者电磁阀
        /// </summary>
        protected void GetExternalDeviceType()
        {
            // Called once per frame. The valve state is copied only when the device reports one.
            if (Reader is ISupportExternalDevices externalDevice)
            {
                ExternalDeviceType = externalDevice.ExternalDeviceType;
                if (externalDevice.IsOpen != null)
                {
                    IsVentValveOpen = (bool)externalDevice.IsOpen;
                }
            }
            else
            {
                ExternalDeviceType = (ExternalDeviceType)(-1);
            }
        }

        /// <summary>
        /// 将外部设备的状态与IsPressureSwitchOpen状态同步
        /// </summary>
        public void SetPressureSwitchStatus()
        {
            // Only a PowerSupply device is driven, opened or closed to match IsPressureSwitchOpen.
            // That property's setter does not call this method itself.
            if (Reader is ISupportExternalDevices externalDevice && ExternalDeviceType == ExternalDeviceType.PowerSupply)
            {
                if (IsPressureSwitchOpen)
                {
                    externalDevice.OpenExternalDevice();
                }
                else
                {
                    externalDevice.CloseExternalDevice();
                }
            }
        }

        #region 许可证判断

        /// <summary>
        /// Localized texts resolved once, when the object is created.
        /// </summary>
        private readonly string noAuthorization = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_MOBILEAPPNOAUTHORIZATION");
        private readonly string authorizationExpired = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_MOBILEAPPAUTHORIZATIONEXPIRED");
        private readonly string authorizationPointExceeded = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_MOBILEAPPAUTHORIZATIONPOINTINFO");
        private readonly string authorizationInvalid = LanguageHelper.Instance.GetString("LANG_AUTOMATICCOLLECTION_MOBILEAPPINVALIDAUTHORIZATION");

        /// <summary>
        /// 判断Reader是否具有使用权
        /// </summary>
        private bool _HasAuthorization = false;
        /// <summary>
        /// Starts false, but the first ReadValue pass sets it before frames are processed.
        /// </summary>
        public bool HasAuthorization
        {
            get
            {
                return _HasAuthorization;
            }
            set
            {
                SetPropertyValue(ref _HasAuthorization, value, nameof(HasAuthorization));
            }
        }

        /// <summary>
        /// 许可证失效信息
        /// </summary>
        private string _AuthorizationFailedInfo = string.Empty;
        public string AuthorizationFailedInfo
        {
            get
            {
                return _AuthorizationFailedInfo;
            }
            set
            {
                SetPropertyValue(ref _AuthorizationFailedInfo, value, nameof(AuthorizationFailedInfo));
            }
        }

        /// <summary>
        /// 许可证信息
        /// </summary>
        private LicenseInfo _License = null;
        public LicenseInfo License
        {
            get
            {
                return _License;
            }
            set
            {
                SetPropertyValue(ref _License, value, nameof(License));
            }
        }
        /// <summary>
        /// 是否显示许可证失效信息
        /// </summary>
        private bool _IsShowAuthorizationInfo = false;
        public bool IsShowAuthorizationInfo
        {
            get
            {
                return _IsShowAuthorizationInfo;
            }
            set
            {
                SetPropertyValue(ref _IsShowAuthorizationInfo, value, nameof(IsShowAuthorizationInfo));
            }
        }
        /// <summary>
        /// 是否显示点数超出信息
        /// </summary>
        private bool _IsShowAuthorizationPointExceededInfo = false;
        public bool IsShowAuthorizationPointExceededInfo
        {
            get
            {
                return _IsShowAuthorizationPointExceededInfo;
            }
            set
            {
                SetPropertyValue(ref _IsShowAuthorizationPointExceededInfo, value, nameof(IsShowAuthorizationPointExceededInfo));
            }
        }
        /// <summary>
        /// 更新许可证失效的提示信息
        /// </summary>
        private void UpdateAuthorizationInfo()
        {
            //说明识别仪是关闭的，所以这时清除信息。
            if (!AIRStatus.HasResponse)
            {
                IsShowAuthorizationInfo = false;
                HasAuthorization = true;
                IsShowAuthorizationPointExceededInfo = false;
                return;
            }
            // Readers without licensing are always treated as authorized.
            if (Reader is IRequiresAuthorization requiresAuthorization)
            {
                // No licence object but authorized by the reader: fully authorized with no
                // messages.
                if (requiresAuthorization.License == null && requiresAuthorization.HasAuthorization == true)
                {
                    HasAuthorization = true;
                    IsShowAuthorizationInfo = false;
                    IsShowAuthorizationPointExceededInfo = false;
                }
                else
                {
                    License = requiresAuthorization.License;
                    var hasAuth = requiresAuthorization.HasAuthorization;
                    bool isInfo = false;
                    bool isPointExceed = false;
                    if (License != null)
                    {
                        switch (License.State)
                        {
                            case LicenseState.OK:
                                isInfo = false;
                                // A valid licence can still fail on points: it counts the stations
                                // that share the licence number in the owning program.
                                var sameNum = GetSameLicenseDevice(License.Number);
                                if (sameNum > License.Count)
                                {
                                    hasAuth = false;
                                    isPointExceed = true;
                                    // Example: 3 stations on a licence counted for 2 gives
                                    // authorization off and the point text followed by "3/2".
                                    AuthorizationFailedInfo = string.Format("{0}{1}/{2}",
                                        authorizationPointExceeded,
                                        sameNum,
                                        License.Count);
                                }
                                break;
                            // Expired and every other state turn authorization off and show the
                            // matching text.
                            case LicenseState.Expired:
                                isInfo = true;
                                hasAuth = false;
                                isInfo = true;
                                AuthorizationFailedInfo = authorizationExpired;
                                break;
                            default:
                                isInfo = true;
                                hasAuth = false;
                                isInfo = true;
                                AuthorizationFailedInfo = authorizationInvalid;
                                break;
                        }
                    }
                    else
                    {
                        // No licence object: the message is shown, but HasAuthorization keeps the
                        // reader's own answer.
                        isInfo = true;
                        AuthorizationFailedInfo = noAuthorization;
                    }
                    // Published together at the end of the pass.
                    HasAuthorization = hasAuth;
                    IsShowAuthorizationInfo = isInfo;
                    IsShowAuthorizationPointExceededInfo = isPointExceed;
                }
            }
            else
            {
                HasAuthorization = true;
                IsShowAuthorizationInfo = false;
                IsShowAuthorizationPointExceededInfo = false;
            }
        }
        /// <summary>
        /// 返回相同许可证标志的站位数
        /// </summary>
        /// <param name="licenseNumber"></param>
        /// <returns></returns>
        protected int GetSameLicenseDevice(string licenseNumber)
        {
            // Counts across the owning program. Unknown program types count 0, so the point limit
            // cannot be exceeded.
            if (TestProgramViewModel is PressureTestProgramBaseViewModel pressureProgram)
            {
                return pressureProgram.GetSameLicenseDevice(licenseNumber);
            }
            else if (TestProgramViewModel is ElectricalTestProgramBaseViewModel electricalTest)
            {
                return electricalTest.GetSameLicenseDevice(licenseNumber);
            }
            else if (TestProgramViewModel is ProcessTestProgramBaseViewModel proccessTest)
            {
                return proccessTest.GetSameLicenseDevice(licenseNumber);
            }
            return 0;
        }
        #endregion

        #region 面积规隙规分度值
        /// <summary>
        /// 是否自动切换 面积规隙规连接器类型
        /// </summary>
        public bool IsAutoSwitchGaugeConnectorsType
        {
            get
            {
                // Readers without connector support never auto-switch.
                if (Reader is ISupportAdaptGaugeConnectors connectors)
                {
                    return connectors.IsAutoAdapt;
                }
                return false;
            }
        }
        /// <summary>
        /// 手动设置自动识别面积规隙规连接器类型
        /// </summary>
        /// <param name="gaugeConnectorsType"></param>
        public virtual void SetGaugeConnectorsType(GaugeConnectorsType gaugeConnectorsType)
        {
            // Readers without connector support ignore the call.
            if (Reader is ISupportAdaptGaugeConnectors connectors)
            {
                connectors.SetConnectorsType(gaugeConnectorsType);
            }
        }
        #endregion

        #region 站位睡眠相关
        /// <summary>
        /// 是否是站位睡眠模式
        /// </summary>
        private bool _IsStandbyMode = false;
        /// <summary>
        /// ReadValue and Ping test this flag to skip their device work while standing by.
        /// </summary>
        public bool IsStandbyMode { get => _IsStandbyMode; set => SetPropertyValue(ref _IsStandbyMode, value, nameof(IsStandbyMode)); }

        /// <summary>
        /// 设置站位为睡眠模式
        /// </summary>
        public void SetStandbyMode()
        {
            // 关闭相机后站位进入睡眠状态
            if (!IsStandbyMode && !IsConntectingCamera)
            {
                // Standby only from an awake, answering station. The flag is set before the loops
                // stop, so their last passes already act as standby.
                IsStandbyMode = true;
                StopMonitor();
                if (Reader is IIntelligentReader intelligentReader)
                {
                    // The reader is put to standby only after streaming has stopped.
                    intelligentReader.SetStandby();
                }
            }
        }
        private bool isResumingFromStandbyMode = false;
        /// <summary>
        /// 从睡眠模式下恢复
        /// </summary>
        public void ResumingFromStandbyMode()
        {
            if (IsStandbyMode)
            {
                // Marks the resume so ReadValue restarts only postback and waits for frames. The
                // bitmaps are dropped so they are rebuilt.
                isResumingFromStandbyMode = true;
                try
                {
                    _WritableBitmap = null;
                    _CroppedWritableBitmap = null;
                    StartMonitor();
                }
                finally
                {
                    // Cleared in finally, so the station leaves standby even if StartMonitor
                    // throws.
                    IsStandbyMode = false;
                }
            }
        }

        #endregion

        #region 拍摄图片到的尺寸同Panel期望的尺寸比对
        /// <summary>
        /// 判断相机拍摄到的小表盘量程同列表中的小表盘量程是否一致
        /// </summary>
        /// <returns></returns>
        public bool PanelRangeMatchesRecogRange()
        {
            // Returns true, meaning no mismatch, whenever the comparison cannot be made: no
            // recognizer info or NaN range ends.
            if (Reader is IRecognizingDutInfo == false
                || dutInfoFromRecognizer == null
                || double.IsNaN(dutInfoFromRecognizer.Lrv)
                || double.IsNaN(dutInfoFromRecognizer.Urv))
            {
                return true;
            }
            // Only dial and precision dial gauges are compared; every other type counts as a
            // match.
            if (!(this.MeterType == MeterType.DialPressureGauge || this.MeterType == MeterType.PrecisionPressureGauge))
            {
                return true;
            }
            // A missing panel, non-pressure info or an empty range counts as a match.
            if (!(UUTPanel?.UUTInfo is PressureGaugeInfo gauge) || gauge.Range.IsEmpty())
            {
                return true;
            }
            // Exact equality on both ends: 0–1.6 against 0–1.6 matches, 0–1.6 against 0–2.5 does
            // not.
            return dutInfoFromRecognizer.Lrv == gauge.Range.Down.P && dutInfoFromRecognizer.Urv == gauge.Range.Up.P;
        }

        /// <summary>
        /// 判断相机拍摄到的小表盘分辨率同列表中的小表盘是否一致（检查小数点后面的位数）
        /// </summary>
        /// <returns></returns>
        public bool PanelResolutionMatchesRecogResolution()
        {
            // Compares decimal places only: a resolution with two places matches the reading
            // "1.25" but not "1.2".
            if (Reader is IRecognizingDutInfo == false
                || string.IsNullOrEmpty(OriginalReadingValue))
            {
                return true;
            }
            // Only digital pressure gauges are compared.
            if (this.MeterType != MeterType.DigitalPressureGauge)
            {
                return true;
            }
            // A missing panel, non-pressure info or a resolution of zero or less counts as a
            // match.
            if (!(UUTPanel?.UUTInfo is PressureGaugeInfo gauge) || gauge.Resolution <=0)
            {
                return true;
            }
            var toleranceDigit = DataConverter.GetPointPlaces(DataConverter.DoubleToICString(gauge.Resolution));
            var readValueDigit = DataConverter.GetPointPlaces(OriginalReadingValue);
            // Negative counts mean the places could not be determined, which also counts as a
            // match.
            if (toleranceDigit < 0 || readValueDigit < 0)
            {
                return true;
            }
            return toleranceDigit == readValueDigit;
        }

        /// <summary>
        /// 获取识别设备的基本信息
        /// </summary>
        /// <returns></returns>
        public RecognizerDeviceBasicInfo GetAutoReaderFeedbackBasicInfo()
        {
            // Returns an empty info object unless the reader recognizes DUT info and the camera is
            // not connecting.
            RecognizerDeviceBasicInfo res = new RecognizerDeviceBasicInfo();
            if (Reader is IRecognizingDutInfo && !IsConntectingCamera)
            {
                res.Model = Reader.GetDeviceType();
                res.SN = Reader.GetDeviceCode();
                res.Version = Reader.GetDeviceVersion();
            }
            return res;
        }
        #endregion
        #region 截取到的读数值处理
        /// <summary>
        /// Formats the reading for display. With no panel the text is shown but still flagged
        /// empty; with a panel the gauge's own resolution wins. NaN shows the empty placeholder.
        /// </summary>
        private void RoundReadingValue(double value)
        {
            //判断识别到的读数
            if (!double.IsNaN(value))
            {
                //标定界面还没有开始生成时，使用识别表盘量程小数点的位数
                if (UUTPanel == null)
                {
                    if (dutInfoFromRecognizer == null)
                    {
                        // No recognizer info: four fixed decimals, so 1.5 shows as "1.5000".
                        ReadingValueString = ReadingValue.ToString("F4");
                    }
                    else if (dutInfoFromRecognizer.Resolution > 0)
                    {
                        RoundReadingValueByRecognizerUUTInfo(value);
                    }
                    else
                    {
                        // Recognizer resolution of zero or less: the plain ToString form.
                        ReadingValueString = value.ToString();
                    }
                    // Without a panel the reading always counts as empty, which also blocks
                    // gauge-change triggering.
                    IsEmptyReadingValue = true;
                    return;
                }
                //标定界面生成Panel都有了
                //业务界面的压力分度值处理逻辑，和识别表盘的量程关系不大
                if (UUTPanel.UUTInfo is PressureGaugeInfo gauge && gauge.Resolution > 0)
                {
                    // Pressure-gauge rounding goes first. When no branch here matches, the text
                    // and the empty flag keep their values from the previous pass.
                    ReadingValueString = gauge.PressureRoundToString(value);
                    IsEmptyReadingValue = false;
                }
                else if (UUTPanel.UUTInfo is DigitalMultimeterInfo)
                {
                    // Multimeter and temperature-process panels use per-type rounding even without
                    // recognizer resolution.
                    RoundReadingValueByRecognizerUUTInfo(value);
                    IsEmptyReadingValue = false;
                }
                else if (UUTPanel.UUTInfo is Pro_TemperatureGaugeInfoBase)
                {
                    RoundReadingValueByRecognizerUUTInfo(value);
                    IsEmptyReadingValue = false;
                }
                else if (dutInfoFromRecognizer?.Resolution > 0)
                {
                    // Other panel types fall back to the recognizer resolution when it is
                    // positive.
                    RoundReadingValueByRecognizerUUTInfo(value);
                    IsEmptyReadingValue = false;
                }
            }
            else
            {
                // NaN readings show the placeholder and count as empty.
                ReadingValueString = EMPTY_READING_VALUE;
                IsEmptyReadingValue = true;
            }
        }
        /// <summary>
        /// Dispatches on the program's UUT type. UUT types not listed here leave ReadingValueString
        /// unchanged.
        /// </summary>
        private void RoundReadingValueByRecognizerUUTInfo(double value)
        {
            //全量程界面额外处理
            switch (TestProgramViewModel.TestConfiguration.UUTType.UUTTypeID)
            {
                // Dial and precision dial gauges round by recognizer resolution, using the
                // estimated accuracy from the global settings for their type.
                case UUTTypeConstant.P_DIAL_PRESSURE_GAUGE:
                    ReadingValueString = DecimalDigitsRound.RoundDataByResolution(
                        value, dutInfoFromRecognizer.Resolution, GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy);
                    break;
                case UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE:
                    ReadingValueString = DecimalDigitsRound.RoundDataByResolution(
                        value, dutInfoFromRecognizer.Resolution, GlobalParam.Instance.PrecisionPressureGauge.DefaultEstimatedAccuracy);
                    break;
                // Digital pressure gauges round to the digit count derived from the recognizer
                // resolution.
                case UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE:
                    ReadingValueString = DecimalDigitsRound.Round(value, DecimalDigitsRound.GetDataDigits(dutInfoFromRecognizer.Resolution));
                    break;
                case UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD:
                    // Multimeters use the current range's digits only while calibrating; otherwise
                    // they use plain ToString.
                    if (TestProgramViewModel is ElectricalTestProgramBaseViewModel electricalProgramVm
                        && electricalProgramVm.IsCalibratingStatus)
                    {
                        ReadingValueString = DecimalDigitsRound.Round(value, electricalProgramVm.CurrentRangeDataDigits);
                    }
                    else
                    {
                        ReadingValueString = value.ToString();
                    }
                    break;
                case ApplicationUUTTypes.PressureProcess:
                case ApplicationUUTTypes.TemperatureProcess:
                case ApplicationUUTTypes.ProNew:
                    // Process types use the panel's resolution, and fall back to plain ToString
                    // when the panel is not process info.
                    if (UUTPanel?.UUTInfo is Pro_GaugeInfoBase gaugeInfoBase)
                    {
                        int digit = DecimalDigitsRound.GetDataDigits(gaugeInfoBase.Resolution);
                        ReadingValueString = DecimalDigitsRound.Round(value, digit);
                    }
                    else
                    {
                        ReadingValueString = value.ToString();
                    }
                    break;
            }
        }
        #endregion

        protected override void Dispose(bool isDisposing)
        {
            // Stops the loops and closes the camera. StopMonitor swallows its own errors, so Close
            // still runs.
            StopMonitor();
            Close();

            // References are dropped through the setters, so change notifications fire. Clearing
            // UUTPanel leaves IsJoinCalibration unchanged.
            this.Device = null;
            this.Reader = null;
            this.UUTPanel = null;
            base.Dispose(isDisposing);
        }
    }
    #endregion
}
