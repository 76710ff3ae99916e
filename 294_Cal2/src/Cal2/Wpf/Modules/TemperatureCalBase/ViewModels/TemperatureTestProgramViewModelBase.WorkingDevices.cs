/*
 * Holds the working devices a temperature calibration program uses (multimeter, multiplex channel
 * switch, multi-channel temperature collector, temperature controller, thermostat and references),
 * with their sharing states and display values as bindable properties, and the operations that act
 * on them. Devices are resolved from a test solution's interface configs through
 * GetWorkingInterfaceDevice, which registers them with SharingDeviceManager. Later,
 * ReleaseSharingDevice hands shared devices back to that manager and closes unshared ones
 * directly. State changes broadcast by the manager arrive through OnSharingDeviceStateChanged and
 * update the per-device state properties. Channel switching and temperature set points go through
 * the shared device or the controller; in developer mode they only update display text and flags,
 * and recognizer setup builds one live video device per enabled cascade entry.
 */
using Cal2.Core;
using Cal2.Device.Base;
using Cal2.Device.Base.Communications;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.MultiMedia;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Cal2.Wpf.Modules.TestProgramBase;
using Cal2.Core.Extensions;
namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public abstract partial class TemperatureTestProgramViewModelBase : TestProgramViewModelBase, ILockSharingDeviceViewModel
    {
        #region ILockSharingDeviceViewModel 成员

        /// <summary>
        /// Releases four devices in a fixed order: multimeter, multiplex switch, multi-channel
        /// collector, then temperature controller. A device whose comm instance is an
        /// ISharingDevice is handed back to SharingDeviceManager with this view model as owner. Any
        /// other device has its comm instance closed directly, and each Close is wrapped so that a
        /// failure is only logged and the remaining devices are still released. WorkingThermostat,
        /// WorkingTemperatureReference and ElectricalReference are not handled here.
        /// </summary>
        public void ReleaseSharingDevice()
        {
            #region 释放Multimeter
            // HasCommunicationCapability may build the comm instance as a side effect; null
            // devices and devices whose instance is virtual are skipped, so nothing is released or
            // closed for them.
            if (HasCommunicationCapability(WorkingMultimeter))
            {
                if (WorkingMultimeter.CommInstance is ISharingDevice)
                {
                    // A single-item list is built for each call, so each device is released
                    // separately and tied to this view model.
                    SharingDeviceManager.Instance.ReleaseSharingDeviceTask(new List<ConfigurableDevice> { WorkingMultimeter }, this);
                }
                else
                {
                    try
                    {
                        // Unlike the collector and the controller below, an unshared multimeter is
                        // closed whether or not the task is still running.
                        WorkingMultimeter.CommInstance.Close();
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
            #endregion
            #region 释放模拟温度开关
            if (HasCommunicationCapability(WorkingMultiplexChannelSwitch))
            {
                if (WorkingMultiplexChannelSwitch.CommInstance is ISharingDevice)
                {
                    SharingDeviceManager.Instance.ReleaseSharingDeviceTask(new List<ConfigurableDevice> { WorkingMultiplexChannelSwitch }, this);
                }
                else
                {
                    try
                    {
                        // The unshared switch is also closed without checking
                        // IsContinueRunningTask.
                        WorkingMultiplexChannelSwitch.CommInstance.Close();
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                }
            }
            #endregion
            #region 释放MultiChannelTemperatureCollector
            if (HasCommunicationCapability(WorkingMultiChannelTemperatureCollector))
            {
                if (WorkingMultiChannelTemperatureCollector.CommInstance is ISharingDevice)
                {
                    SharingDeviceManager.Instance.ReleaseSharingDeviceTask(new List<ConfigurableDevice> { WorkingMultiChannelTemperatureCollector }, this);
                }
                else
                {
                    if (!IsContinueRunningTask()) //任务继续运行时，不能关闭设备，因为前面可能已经锁定了设备。
                    {
                        try
                        {
                            WorkingMultiChannelTemperatureCollector.CommInstance.Close();
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
            }
            #endregion
            #region 释放TemperatureController
            if (HasCommunicationCapability(WorkingTemperatureController))
            {
                if (WorkingTemperatureController.CommInstance is ISharingDevice)
                {
                    SharingDeviceManager.Instance.ReleaseSharingDeviceTask(new List<ConfigurableDevice> { WorkingTemperatureController }, this);
                }
                else
                {
                    // Same guard as for the collector: while the task continues, an unshared
                    // controller stays open.
                    if (!IsContinueRunningTask()) //任务继续运行时，不能关闭设备，因为前面可能已经锁定了设备。
                    {
                        try
                        {
                            WorkingTemperatureController.CommInstance.Close();
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                }
            }

            #endregion
        }

        #endregion
        #region 设备共享消息

        /// <summary>
        /// The mediator routes messages by this string key, so it must match the key the sender
        /// uses exactly.
        /// </summary>
        [MessageMediatorTarget("SHARING_DEVICE_STATE_CHANGED_MESSAGE")]
        public void OnSharingDeviceStateChanged(SharingDeviceStateChanngedMessage msg)
        {
            // Updates are dropped whenever StopButtonVisibility is anything but Visible, so the
            // state properties are refreshed only while the stop button shows.
            if (this.StopButtonVisibility != System.Windows.Visibility.Visible) return;
            // Each changed device is compared against all three working devices, so one
            // SharingDevice can update several state properties if IsEqualSharingDeviceInstance
            // matches more than one of them.
            foreach (SharingDevice subSD in msg.ChangedSharingDevices)
            {
                if (WorkingMultimeter != null)
                {
                    if (subSD.IsEqualSharingDeviceInstance(WorkingMultimeter))
                    {
                        // The state is queried with this view model passed in, so the value read
                        // is the one the shared device reports for this program.
                        MultimeterState = subSD.GetSharingDeviceState(this);
                    }
                }

                if (WorkingMultiplexChannelSwitch != null)
                {
                    if (subSD.IsEqualSharingDeviceInstance(WorkingMultiplexChannelSwitch))
                    {
                        MultiplexChannelSwitchState = subSD.GetSharingDeviceState(this);
                    }
                }

                // The temperature controller has no state property and is not matched here.
                if (WorkingMultiChannelTemperatureCollector != null)
                {
                    if (subSD.IsEqualSharingDeviceInstance(WorkingMultiChannelTemperatureCollector))
                    {
                        MultiChannelTemperatureCollectorState = subSD.GetSharingDeviceState(this);
                    }
                }
            }
        }
        #endregion
        #region 通用

        private string _LastSolutionID;
        /// <summary>
        /// 最后保存的方案ID
        /// </summary>
        public string LastSolutionID
        {
            get { return _LastSolutionID; }
            set { SetPropertyValue(ref _LastSolutionID, value, "LastSolutionID"); }
        }
        #endregion


        #region 方案
        private NewTestSolution _WorkingTestSolution;
        /// <summary>
        /// 工作的方案
        /// </summary>
        public NewTestSolution WorkingTestSolution
        {
            get { return _WorkingTestSolution; }
            set
            {
                // Only on a real change are the two sharing-mode display properties re-raised, so
                // bindings re-read them against the new solution.
                if (SetPropertyValue(ref _WorkingTestSolution, value, "WorkingTestSolution"))
                {
                    this.RaisePropertyChanged("DeviceSharingModeStr");
                    this.RaisePropertyChanged("DeviceSharingModeToolTip");
                }
            }
        }
        #endregion
        #region 温度参考

        private ConfigurableDevice _WorkingTemperatureReference;
        public ConfigurableDevice WorkingTemperatureReference
        {
            get { return _WorkingTemperatureReference; }
            set
            {
                if (SetPropertyValue(ref _WorkingTemperatureReference, value, "WorkingTemperatureReference"))
                {
                }
            }
        }

        private bool _IsShowTemperatureStandardPanel;
        /// <summary>
        /// 电气温度参考启动开关
        /// </summary>
        public bool IsShowTemperatureStandardPanel
        {
            get { return _IsShowTemperatureStandardPanel; }
            set { SetPropertyValue(ref _IsShowTemperatureStandardPanel, value, () => IsShowTemperatureStandardPanel); }
        }
        #endregion
        #region Multimeter
        /// <summary>
        /// WorkingMultimeter is released by ReleaseSharingDevice and tracked by
        /// OnSharingDeviceStateChanged; GetMyWorkingMultimeter returns it only when no collector is
        /// set.
        /// </summary>
        private ConfigurableDevice _WorkingMultimeter;
        /// <summary>
        /// Multimeter设备
        /// </summary>
        public ConfigurableDevice WorkingMultimeter
        {
            get { return _WorkingMultimeter; }

            set
            {
                if (SetPropertyValue(ref _WorkingMultimeter, value, "WorkingMultimeter"))
                {
                }
            }
        }

        /// <summary>
        /// Multimeter的共享状态
        /// </summary>
        public SharingDeviceState MultimeterState
        {
            get { return _MultimeterState; }
            // Written by OnSharingDeviceStateChanged when a broadcast device matches
            // WorkingMultimeter.
            set { SetPropertyValue(ref _MultimeterState, value, () => MultimeterState); }
        }

        private PhysicalQuantity _MultimeterCurrentValue;
        /// <summary>
        /// Multimeter当前值
        /// </summary>
        public PhysicalQuantity MultimeterCurrentValue
        {
            get { return _MultimeterCurrentValue; }
            set { SetPropertyValue(ref _MultimeterCurrentValue, value, () => MultimeterCurrentValue); }
        }

        #endregion
        #region MultiChannelTemperatureCollector

        /// <summary>
        /// When set, the collector stands in for both the multimeter and the switch in
        /// GetMyWorkingMultimeter and GetMyWorkingMultiSwitch. Its unshared comm instance is not
        /// closed while the task continues running.
        /// </summary>
        private ConfigurableDevice _WorkingMultiChannelTemperatureCollector;
        public ConfigurableDevice WorkingMultiChannelTemperatureCollector
        {
            get { return _WorkingMultiChannelTemperatureCollector; }

            set
            {
                if (SetPropertyValue(ref _WorkingMultiChannelTemperatureCollector, value, "WorkingMultiChannelTemperatureCollector"))
                {
                }
            }
        }

        /// <summary>
        /// MultiChannelTemperatureCollector的共享状态
        /// </summary>
        public SharingDeviceState MultiChannelTemperatureCollectorState
        {
            get { return _MultiChannelTemperatureCollectorState; }
            set { SetPropertyValue(ref _MultiChannelTemperatureCollectorState, value, () => MultiChannelTemperatureCollectorState); }
        }

        private PhysicalQuantity _MultiChannelTemperatureCollectorCurrentValue;
        /// <summary>
        /// MultiChannelTemperatureCollector当前值
        /// </summary>
        public PhysicalQuantity MultiChannelTemperatureCollectorCurrentValue
        {
            get { return _MultiChannelTemperatureCollectorCurrentValue; }
            set { SetPropertyValue(ref _MultiChannelTemperatureCollectorCurrentValue, value, () => MultiChannelTemperatureCollectorCurrentValue); }
        }

        /// <summary>
        /// Unlike the working devices this is a LabDevice, and it is not released by
        /// ReleaseSharingDevice.
        /// </summary>
        private LabDevice _ElectricalReference;
        /// <summary>
        /// 参考设备电气标准
        /// </summary>
        public LabDevice ElectricalReference
        {
            get { return _ElectricalReference; }
            set { SetPropertyValue(ref _ElectricalReference, value, () => ElectricalReference); }
        }

        #endregion
        #region TemperatureController
        /// <summary>
        /// 有温度控制器吗？
        /// </summary>
        public bool IsExistAvailableTempController
        {
            // FullSpeedAutoControlTemperature reads this to choose between driving
            // WorkingTemperatureController and asking the operator to control the temperature
            // manually.
            get { return _IsExistAvailableTempController; }
            set { SetPropertyValue(ref _IsExistAvailableTempController, value, "IsExistAvailableTempController"); }
        }


        /// <summary>
        /// FullSpeedAutoControlTemperature uses this device as the key into BlendTaskDictionary
        /// and, when it has no entry there, through its CommInstance as an ITemperatureController.
        /// </summary>
        private ConfigurableDevice _WorkingTemperatureController;
        public ConfigurableDevice WorkingTemperatureController
        {
            get { return _WorkingTemperatureController; }
            set
            {
                if (SetPropertyValue(ref _WorkingTemperatureController, value, "WorkingTemperatureController"))
                {
                }
            }
        }
        /// <summary>
        /// The display strings are computed only when the set or measured temperature changes, so
        /// changing the decimals later does not reformat them; set this before assigning
        /// temperatures.
        /// </summary>
        public int ControllerDisplayDecimals
        {
            get { return _ControllerDisplayDecimals; }
            set { SetPropertyValue(ref _ControllerDisplayDecimals, value, () => ControllerDisplayDecimals); }
        }

        /// <summary>
        /// 控温仪的设定温度值的显示
        /// </summary>
        public string ControllerSetTemperatureValueString
        {
            get { return _ControllerSetTemperatureValueString; }
            set { SetPropertyValue(ref _ControllerSetTemperatureValueString, value, () => ControllerSetTemperatureValueString); }
        }

        /// <summary>
        ///  控温仪的测量温度值的显示
        /// </summary>
        public string ControllerMeasureTemperatureValueString
        {
            get { return _ControllerMeasureTemperatureValueString; }
            set { SetPropertyValue(ref _ControllerMeasureTemperatureValueString, value, () => ControllerMeasureTemperatureValueString); }
        }

        private double _CustomSetPointTemperature;
        public double CustomSetPointTemperature
        {
            get { return _CustomSetPointTemperature; }
            set
            {
                if (SetPropertyValue(ref _CustomSetPointTemperature, value, () => CustomSetPointTemperature))
                {
                }
            }
        }

        private Temperature _ControllerSetTemperature;
        /// <summary>
        /// 当前校准点温度设定值
        /// </summary>
        public Temperature ControllerSetTemperature
        {
            get { return _ControllerSetTemperature; }
            set
            {
                // On a change the display string is rebuilt: null gives an empty string, otherwise
                // value.Value is passed to DecimalDigitsRound.Round with
                // ControllerDisplayDecimals, for example Round(25.456, 2) when two decimals are
                // configured.
                if (SetPropertyValue(ref _ControllerSetTemperature, value, "ControllerSetTemperature"))
                {
                    if (value == null) ControllerSetTemperatureValueString = "";
                    else ControllerSetTemperatureValueString = DecimalDigitsRound.Round(value.Value, ControllerDisplayDecimals);
                }
            }
        }
        private Temperature _ControllerMeasureTemperature;
        /// <summary>
        ///  当前校准点温度测量值
        /// </summary>
        public Temperature ControllerMeasureTemperature
        {
            get { return _ControllerMeasureTemperature; }
            set
            {
                if (SetPropertyValue(ref _ControllerMeasureTemperature, value, "ControllerMeasureTemperature"))
                {
                    // Null and empty measurements both show "---" with an empty unit. This differs
                    // from the set value, which shows "" for null and has no unit string at all.
                    if ((value == null) || value.IsEmpty())
                    {
                        ControllerMeasureTemperatureValueString = "---";
                        ControllerMeasureTemperatureUnitString = "";
                    }
                    else
                    {
                        ControllerMeasureTemperatureValueString = DecimalDigitsRound.Round(value.Value, ControllerDisplayDecimals);
                        // The unit text is taken from the measurement itself, so it follows
                        // whatever unit the controller reports.
                        ControllerMeasureTemperatureUnitString = value.Unit.Display;
                    }
                }
            }
        }

        private string _ControllerMeasureTemperatureUnitString;
        /// <summary>
        ///  控温仪的测量温度值的显示的温度单位。
        /// </summary>
        public string ControllerMeasureTemperatureUnitString
        {
            get { return _ControllerMeasureTemperatureUnitString; }
            set { SetPropertyValue(ref _ControllerMeasureTemperatureUnitString, value, () => ControllerMeasureTemperatureUnitString); }
        }

        private bool _IsControllingOfTemperatureController;
        /// <summary>
        /// 控制温度正在调节OR热工设备正在加热或制冷，这是个联动的属性。只有温控仪设备的Profile中明确标明了具备InteractionBehavior.ControlTemperature时，这个值变化才有意义。
        /// </summary>
        public bool IsControllingOfTemperatureController
        {
            get { return _IsControllingOfTemperatureController; }
            set { SetPropertyValue(ref _IsControllingOfTemperatureController, value, "IsControllingOfTemperatureController"); }
        }

        private bool _IsStableOfTemperatureController;
        /// <summary>
        /// 是否控到PV平衡？这是个联动属性。只有温控仪设备的Profile中明确标明了具备InteractionBehavior.ControlTemperature时，这个值变化才有意义。
        /// </summary>
        public bool IsStableOfTemperatureController
        {
            get { return _IsStableOfTemperatureController; }
            set
            {
                if (SetPropertyValue(ref _IsStableOfTemperatureController, value, "IsStableOfTemperatureController"))
                {
                    // The PV foreground is green while the controller reports stable and black
                    // otherwise; until the flag first changes, the brush keeps its initial value.
                    TemperatureControllerPVForground = value ? Brushes.Green : Brushes.Black;
                }

            }
        }


        private TemperatureRange _ControlTemperatureRange;
        /// <summary>
        /// 温度控制范围，用户在温控仪上设置了ControlTemperatureRange属性，不需要UI编辑，这是个联动属性，只有温控仪设备的Profile中明确标明了具备InteractionBehavior.ControlTemperatureRange时，这个值变化才有意义。
        /// </summary>
        public TemperatureRange ControlTemperatureRange
        {
            get { return _ControlTemperatureRange; }
            set { SetPropertyValue(ref _ControlTemperatureRange, value, () => ControlTemperatureRange); }
        }

        private TemperatureRange _ControlSetPointTemperatureRange;
        public TemperatureRange ControlSetPointTemperatureRange
        {
            get { return _ControlSetPointTemperatureRange; }
            set { SetPropertyValue(ref _ControlSetPointTemperatureRange, value, () => ControlSetPointTemperatureRange); }
        }

        private bool _IsShowTemperatureControllerPanel;
        /// <summary>
        /// 温度控制器面板启动开关
        /// </summary>
        public bool IsShowTemperatureControllerPanel
        {
            get { return _IsShowTemperatureControllerPanel; }
            set { SetPropertyValue(ref _IsShowTemperatureControllerPanel, value, () => IsShowTemperatureControllerPanel); }
        }

        private bool _IsShowSetControlRatePanel;
        /// <summary>
        /// 显示设定谨防升降温速率控制面板
        /// </summary>
        public bool IsShowSetControlRatePanel
        {
            get { return _IsShowSetControlRatePanel; }
            set { SetPropertyValue(ref _IsShowSetControlRatePanel, value, () => IsShowSetControlRatePanel); }
        }

        /// <summary>
        /// FullSpeedAutoControlTemperature clears this flag, because full-speed control sets the
        /// rate to the range's upper bound rather than a limited rate.
        /// </summary>
        private bool _IsLimitingControlRate;
        /// <summary>
        /// 开关：启动对温度控制器升降温速率的控制。属性ControlTemperatureRate使用范围。
        /// </summary>
        public bool IsLimitingControlRate
        {
            get { return _IsLimitingControlRate; }
            set { SetPropertyValue(ref _IsLimitingControlRate, value, () => IsLimitingControlRate); }
        }



        /// <summary>
        /// Set true by FullSpeedAutoControlTemperature, both in developer mode and after the
        /// controller accepts a set point.
        /// </summary>
        private bool _IsControllingTemperature;
        /// <summary>
        /// 控制面板的开关
        /// </summary>
        public bool IsControllingTemperature
        {
            get { return _IsControllingTemperature; }
            set { SetPropertyValue(ref _IsControllingTemperature, value, "IsControllingTemperature"); }
        }

        private bool _IsExternalControlMethod;
        /// <summary>
        /// 是否以外部方式控制温度仪？液槽温度计的校准需要以外部方式控制；当前功能没有实现。
        /// </summary>
        public bool IsExternalControlMethod
        {
            get { return _IsExternalControlMethod; }
            set { SetPropertyValue(ref _IsExternalControlMethod, value, "IsExternalControlMethod"); }
        }

        /// <summary>
        /// For full-speed control this is assigned ControlTemperatureRate_Range.Upper.
        /// </summary>
        private PhysicalQuantity _ControlTemperatureRate;
        /// <summary>
        /// 控温仪当前的升降温度速率
        /// </summary>
        public PhysicalQuantity ControlTemperatureRate
        {
            get { return _ControlTemperatureRate; }
            set { SetPropertyValue(ref _ControlTemperatureRate, value, "ControlTemperatureRate"); }
        }


        private PhysicalQuantityRange _ControlTemperatureRate_Range;
        /// <summary>
        /// 温度控制器的升降温度速率的范围。
        /// </summary>
        public PhysicalQuantityRange ControlTemperatureRate_Range
        {
            get { return _ControlTemperatureRate_Range; }
            set
            {
                // The two double properties are kept in step with the range. A null or empty range
                // sets both to 0; otherwise they take Lower.Value and Upper.Value, so a range of
                // 0.5 to 5 gives 0.5 and 5. Writing the doubles directly does not change the
                // range.
                if (SetPropertyValue(ref _ControlTemperatureRate_Range, value, "ControlTemperatureRate_Range", true))
                {
                    if (value == null || value.IsEmpty()) ControlTemperatureRateRangeLowerValue = ControlTemperatureRateRangeUpperValue = 0;
                    else
                    {
                        ControlTemperatureRateRangeLowerValue = value.Lower.Value;
                        ControlTemperatureRateRangeUpperValue = value.Upper.Value;
                    }
                }
            }
        }

        private double _ControlTemperatureRateRangeLowerValue;
        public double ControlTemperatureRateRangeLowerValue
        {
            get { return _ControlTemperatureRateRangeLowerValue; }
            set { SetPropertyValue(ref _ControlTemperatureRateRangeLowerValue, value, () => ControlTemperatureRateRangeLowerValue); }
        }

        private double _ControlTemperatureRateRangeUpperValue;
        public double ControlTemperatureRateRangeUpperValue
        {
            get { return _ControlTemperatureRateRangeUpperValue; }
            set { SetPropertyValue(ref _ControlTemperatureRateRangeUpperValue, value, () => ControlTemperatureRateRangeUpperValue); }
        }

        public System.Windows.Media.Brush TemperatureControllerPVForground
        {
            get { return _TemperatureControllerPVForground; }
            set { SetPropertyValue(ref _TemperatureControllerPVForground, value, () => TemperatureControllerPVForground); }
        }
        #endregion
        #region MultiplexSwitch

        /// <summary>
        /// MultiplexCloseAllChannels and MultiplexChangeChannel act on the SharingDevice that the
        /// manager holds for this device, not on its CommInstance.
        /// </summary>
        private ConfigurableDevice _WorkingMultiplexChannelSwitch;
        /// <summary>
        ///用于温度校准使用的模拟多路通道开关
        /// </summary>
        public ConfigurableDevice WorkingMultiplexChannelSwitch
        {
            get { return _WorkingMultiplexChannelSwitch; }
            set
            {
                if (SetPropertyValue(ref _WorkingMultiplexChannelSwitch, value, "WorkingMultiplexChannelSwitch"))
                {
                }
            }
        }

        /// <summary>
        /// 多路模拟通道开关的共享状态
        /// </summary>
        public SharingDeviceState MultiplexChannelSwitchState
        {
            get { return _MultiplexChannelSwitchState; }
            // Written by OnSharingDeviceStateChanged when a broadcast device matches
            // WorkingMultiplexChannelSwitch.
            set { SetPropertyValue(ref _MultiplexChannelSwitchState, value, () => MultiplexChannelSwitchState); }
        }

        /// <summary>
        /// The multiplex methods write this: "/" after all channels are closed, and the channel
        /// number as text after a switch.
        /// </summary>
        private string _MultiplexCurrentChannelInfo;
        /// <summary>
        /// 多路模拟通道开关的当前通道信息
        /// </summary>
        public string MultiplexCurrentChannelInfo
        {
            get { return _MultiplexCurrentChannelInfo; }
            set
            {
                if (SetPropertyValue(ref _MultiplexCurrentChannelInfo, value, "MultiplexCurrentChannelInfo"))
                {
                }
            }
        }

        #endregion

        #region 
        /// <summary>
        /// The thermostat is neither released in ReleaseSharingDevice nor tracked in
        /// OnSharingDeviceStateChanged.
        /// </summary>
        private ConfigurableDevice _WorkingThermostat;
        /// <summary>
        /// 校准仓的温度控制仪。
        /// </summary>
        public ConfigurableDevice WorkingThermostat
        {
            get { return _WorkingThermostat; }
            set
            {
                if (SetPropertyValue(ref _WorkingThermostat, value, "WorkingThermostat"))
                {
                }
            }
        }
        #endregion

        #region 传感器自动识别

        /// <summary>
        /// Set true by GetWorkingRecognizerList each time a cascade configuration string is
        /// present.
        /// </summary>
        public bool NeedRecoverCurrentSetPointRecognizer { get; set; }

        private bool _EnableInstrumentRecognizer;
        public bool EnableInstrumentRecognizer
        {
            get { return _EnableInstrumentRecognizer; }
            set { SetPropertyValue(ref _EnableInstrumentRecognizer, value, () => EnableInstrumentRecognizer); }
        }

        /// <summary>
        /// Holds one RecognizerInfo per enabled cascade entry; GetWorkingRecognizerList disposes
        /// every old entry before replacing the collection.
        /// </summary>
        private ObservableCollection<RecognizerInfo> _WorkingInstrumentRecognizerList;
        public ObservableCollection<RecognizerInfo> WorkingInstrumentRecognizerList
        {
            get { return _WorkingInstrumentRecognizerList; }
            set
            {
                SetPropertyValue(ref _WorkingInstrumentRecognizerList, value, () => WorkingInstrumentRecognizerList);
            }
        }

        public bool AllTestPanelWithRecognizer
        {
            get
            {
                // All returns true on an empty sequence, so with no panels both this and
                // AllTestPanelWithOutRecognizer are true, while a null list makes both false. Any
                // panel that is not a TemperatureDUTWebcamTestPanel makes both false.
                return this.DUTTestPanelList != null && this.DUTTestPanelList.All(t => t is TemperatureDUTWebcamTestPanel && (t as TemperatureDUTWebcamTestPanel).EnableInstrumentRecognizer);
            }
        }

        public bool AllTestPanelWithOutRecognizer
        {
            get
            {
                return this.DUTTestPanelList != null && this.DUTTestPanelList.All(t => t is TemperatureDUTWebcamTestPanel && !(t as TemperatureDUTWebcamTestPanel).EnableInstrumentRecognizer);
            }
        }

        #endregion
        private int _SelectedDefaultViewTabIndex;
        /// <summary>
        /// 通过改变值，使DefaultView改变选项卡；当求测量值SolutionPointGroup编辑了新值时
        /// 或者新开始校准流程时，数值被改变, 指数化一些选项卡的index值。
        /// </summary>
        public int SelectedDefaultViewTabIndex
        {
            get { return _SelectedDefaultViewTabIndex; }
            set
            {
                SetPropertyValue(ref _SelectedDefaultViewTabIndex, value, () => SelectedDefaultViewTabIndex);
            }
        }


        #region multimeter

        /// <summary>
        /// 设备是否具有通讯能力（方法会尝试通过Default模式构造设备的通讯模式。如果构造的通讯实例是虚拟设备，则返回false。）
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool HasCommunicationCapability(ConfigurableDevice device)
        {
            // Evaluates left to right with short-circuiting. A null device returns false before
            // CreateCommInstance is called, and IsVirtualed is read only when CreateCommInstance
            // reports success, so even a plain check can build the comm instance.
            return device != null && device.CreateCommInstance() && !device.CommInstance.IsVirtualed;
        }
        #endregion
        #region multimeter

        /// <summary>
        /// Scans the solution's configs in order and stops at the first whose InterfaceID equals
        /// interfaceID, so later configs with the same ID are ignored. Only the first listed device
        /// of that config is registered with SharingDeviceManager under this view model, and
        /// callers receive the object AddSharingDevice returns. The result is null when no config
        /// matches or the matching one lists no devices.
        /// </summary>
        public virtual ConfigurableDevice GetWorkingInterfaceDevice(NewTestSolution ts, string interfaceID)
        {

            foreach (InterfaceDeviceConfigViewModel ic in ts.SolutionConfigs)
            {
                if (ic.InterfaceInfo.InterfaceID.Equals(interfaceID))
                {
                    if (ic.InterfaceSolutionDevices == null || ic.InterfaceSolutionDevices.Count == 0) return null;

                    ConfigurableDevice SourceSD = SharingDeviceManager.Instance.AddSharingDevice(ic.InterfaceSolutionDevices[0], this);

                    return SourceSD;
                }

            }
            return null;

        }
        #region  获取当前使用的端子开关设备和多用表设备

        /// <summary>
        /// The collector takes precedence: if it is set it serves as the switch, otherwise
        /// WorkingMultiplexChannelSwitch is returned, which may itself be null.
        /// </summary>
        public ConfigurableDevice GetMyWorkingMultiSwitch()
        {
            return this.WorkingMultiChannelTemperatureCollector != null ?
                                             this.WorkingMultiChannelTemperatureCollector :
                                            this.WorkingMultiplexChannelSwitch;
        }

        /// <summary>
        /// Same precedence as GetMyWorkingMultiSwitch, so when a collector is set both methods
        /// return the same device.
        /// </summary>
        public ConfigurableDevice GetMyWorkingMultimeter()
        {
            return this.WorkingMultiChannelTemperatureCollector != null ?
                                             this.WorkingMultiChannelTemperatureCollector :
                                             this.WorkingMultimeter;
        }
        #endregion
        #endregion


        #region 传感器自动识别

        /// <summary>
        /// Resolves the interface device through GetWorkingInterfaceDevice, which also registers it
        /// as shared, then reads its cascade configuration string. A non-null string rebuilds the
        /// recognizer list with one live video clone per enabled entry and enables recognition. A
        /// null string, including the case of no device at all, disables recognition and clears
        /// every webcam panel's recognizer.
        /// </summary>
        public void GetWorkingRecognizerList(NewTestSolution ts, string interfaceID)
        {
            var config = GetWorkingInterfaceDevice(ts, interfaceID);

            var cascadeConfigString = config?.CurrentCommunicationConfig?.CascadeConfig;
            if (cascadeConfigString != null)
            {
                // Old recognizers are disposed before the collection is replaced. The new empty
                // collection is assigned first, so bindings see each item as it is added.
                if (WorkingInstrumentRecognizerList != null) WorkingInstrumentRecognizerList.ForEach(t =>
                {
                    t.Dispose();
                });
                WorkingInstrumentRecognizerList = new ObservableCollection<RecognizerInfo>();
                CascadeCommConfig cfg = CascadeCommConfig.LoadConfig(cascadeConfigString);
                // If LoadConfig yields null or no DeviceConfigs, the list stays empty, yet the
                // flags below are still set to true.
                if (cfg != null && cfg.DeviceConfigs != null)
                {
                    foreach (var deviceConfig in cfg.DeviceConfigs)
                    {
                        // Disabled entries are skipped, so the list count equals the number of
                        // enabled entries.
                        if (!deviceConfig.IsEnable) continue;

                        Thread.Sleep(10);
                        // Each entry gets its own clone of the interface device, and the new
                        // communication config is assigned on that clone.
                        var p = config.Clone() as ConfigurableDevice;
                        var recollectionInfo = new RecognizerInfo(p);
                        // The clone's current comm instance must implement
                        // ICommunicationConfigurationExtension to parse the entry's inner string;
                        // the entry's tag and serial number are then written onto the parsed
                        // config.
                        p.CurrentCommunicationConfig = ((p.CommInstance as ICommunicationConfigurationExtension).StringToCommunicationConfiguration(deviceConfig.InnerConfigString));
                        p.CurrentCommunicationConfig.DeviceTag = deviceConfig.DeviceTag;
                        p.CurrentCommunicationConfig.DeviceSN = deviceConfig.DeviceSN;
                        // The comm instance is cleared before CreateCommInstance so a new one is
                        // built for the parsed config, initialised with it, and then started as an
                        // IVideoCapture live stream.
                        p.CommInstance = null;
                        p.CreateCommInstance();
                        p.CommInstance.InitializeCommunication(p.CurrentCommunicationConfig);
                        (p.CommInstance as IVideoCapture).StartLive();
                        recollectionInfo.DeviceName = deviceConfig.DeviceTag;

                        recollectionInfo.DeviceSN = deviceConfig.DeviceSN;

                        // Both timers start only after live capture has begun, and only then is
                        // the recognizer added to the list.
                        recollectionInfo.VideoUpdateTimer.Start();
                        recollectionInfo.UpdateOnLineStateTimer.Start();
                        WorkingInstrumentRecognizerList.Add(recollectionInfo);
                    }

                }
                this.NeedRecoverCurrentSetPointRecognizer = true;
                this.EnableInstrumentRecognizer = true;
            }
            else
            {
                this.EnableInstrumentRecognizer = false;
                // All serves only to visit the panels: the lambda always returns true, so every
                // panel is visited and each TemperatureDUTWebcamTestPanel has its recognizer
                // cleared.
                this.DUTTestPanelList.All(t =>
                {
                    if (t is TemperatureDUTWebcamTestPanel) (t as TemperatureDUTWebcamTestPanel).ClearRecognizer();
                    return true;
                });
            }
        }
        #endregion

        #region multiplex switch
        /// <summary>
        /// 关闭模拟多路通道控制器的所有通道
        /// </summary>
        public bool MultiplexCloseAllChannels()
        {

            // In developer mode no hardware is touched; only the display text is set and true is
            // returned.
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
            {
                MultiplexCurrentChannelInfo = "/";
                return true;
            }

            // Returns false only when the switch cannot communicate. If the manager holds no
            // sharing entry for it, nothing is switched, the display text is left as is, and true
            // is still returned.
            if (!HasCommunicationCapability(WorkingMultiplexChannelSwitch)) return false;

            SharingDevice sharingSrc = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiplexChannelSwitch);
            if (sharingSrc != null)
            {
                sharingSrc.MultiplexCloseAllChannels();
                MultiplexCurrentChannelInfo = "/";
            }

            return true;
        }

        /// <summary>
        /// 开启模拟多路通道控制器的指定通道
        /// </summary>
        /// <param name="channelInfo"></param>
        public bool MultiplexChangeChannel(DataAcquisitionChannelInfoBase channelInfo)
        {

            // In developer mode the channel number is shown without any switching; this cast
            // expects channelInfo to be a DataAcquisitionChannelInfo.
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
            {
                MultiplexCurrentChannelInfo = ((channelInfo as DataAcquisitionChannelInfo)).ChannelNumber.ToString();
                return true;
            }

            if (!HasCommunicationCapability(WorkingMultiplexChannelSwitch)) return false;

            SharingDevice sharingSrc = SharingDeviceManager.Instance.FindSharingDevice(WorkingMultiplexChannelSwitch);

            if (sharingSrc != null)
            {
                // A switch happens only when the shared device's current channel differs from the
                // requested one, compared with !=. After a switch the thread sleeps for
                // ChannelReadingDealy milliseconds from the current set point's data collection
                // profile (500 blocks half a second) before the text is updated. When the channel
                // is unchanged it sleeps only if isAppliedChannelReadingDelay is set.
                if (sharingSrc.CurrentChannelInfo != channelInfo)
                {
                    sharingSrc.MultiplexChangeChannel(channelInfo);
                    Thread.Sleep((int)CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);
                    MultiplexCurrentChannelInfo = channelInfo.ChannelNumber.ToString();
                }
                else
                {
                    if (isAppliedChannelReadingDelay)
                        Thread.Sleep((int)CurrentSetPoint.SubscribedTestSolution.DataCollectProfile.ChannelReadingDealy);
                }

            }
            return true;
        }
        #endregion
        #region  用户需要自定义设定点校准时，调用的是TempratureController的全速自动控制温度的方法。
        /// <summary>
        ///  全速自动控制温度
        /// </summary>
        /// <param name="t"></param>
        /// <param name="isCustom"></param>
        /// <returns>任务停止运行时返回false。</returns>
        public virtual bool FullSpeedAutoControlTemperature(Temperature t, bool isCustom = false)
        {
            // Developer mode marks control as active and records the set point without touching
            // any controller.
            if (TemperatureCalTaskManager.Instance.IsDeveloperMode)
            {
                IsControllingTemperature = true;
                ControllerSetTemperature = t;
                return true;
            }

            if (IsExistAvailableTempController)
            {
                // The loop repeats only after a caught TemperatureControllerSetPressureException
                // that did not end in a throw: a FatalError the user chose to retry, or any such
                // exception while ProgramStatus is Stopping. Each pass first checks
                // IsContinueRunningTask and returns false if it says to stop.
                while (true)
                {

                    if (!IsContinueRunningTask()) return false;
                    try
                    {
                        // When a blend task is registered for this controller, the set point is
                        // delegated to it under _TemperatureControllerLock and its result is
                        // returned directly, so the state updates below are skipped.
                        if (TemperatureCalTaskManager.Instance.BlendTaskDictionary.ContainsKey(WorkingTemperatureController))
                        {
                            bool fullControlTempResult = false;
                            lock (_TemperatureControllerLock)
                            {
                                fullControlTempResult = TemperatureCalTaskManager.Instance.BlendTaskDictionary[WorkingTemperatureController].FullSpeedAutoControlTemperature(t, this, isCustom);
                            }
                            return fullControlTempResult;
                        }
                        else
                        {
                            ITemperatureController tempControl = WorkingTemperatureController.CommInstance as ITemperatureController;
                            // A false return from SetTargetTemperature is turned into a
                            // FatalError, so it goes through the same retry prompt as a fatal
                            // controller error.
                            if (!tempControl.SetTargetTemperature(t))
                            {
                                throw new TemperatureControllerSetPressureException(TemperatureControllerSetPressureException.TemperatureControlExceptionType.FatalError);
                            }
                        }
                        // Rate limiting is switched off and the rate is set to the range's upper
                        // bound; a range of 0.5 to 5, for example, gives a rate of 5.
                        IsLimitingControlRate = false;
                        ControllerSetTemperature = t;

                        //全速控制
                        this.ControlTemperatureRate = this.ControlTemperatureRate_Range.Upper;
                        IsControllingTemperature = true;
                        return true;
                    }
                    catch (TemperatureControllerSetPressureException e)
                    {
                        // While stopping, the exception is swallowed without any prompt and the
                        // loop returns to the IsContinueRunningTask check.
                        if (ProgramStatus != TemperatureTestProgramStatus.Stopping)
                        {
                            //设定点温度无法达到。用户选择重试或终止
                            if (e.ExceptionType == TemperatureControllerSetPressureException.TemperatureControlExceptionType.FatalError)
                            {
                                MessageBoxResult result = MessageBoxResult.None;

                                string resonBuf = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROL_TEMPERATURE_ERRORRETRY");
                                result = base.ShowModalQuestion(resonBuf);
                                // Any answer other than No falls through and the loop retries the
                                // same set point.
                                if (result == MessageBoxResult.No)
                                {
                                    throw new UserException();
                                }
                            }
                            else
                            {
                                string resonBuf = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_CONTROL_TEMPERATURE_ERRORREASON") + e.Message;
                                base.ShowModalError(resonBuf);
                                // Non-fatal exception types show the reason together with the
                                // exception message and abort with MachineException, with no
                                // retry.
                                throw new MachineException();
                            }
                        }
                    }
                }
            }
            else
            {
                //没有控温设备，提示手动控制温度。
                base.ShowModalInfo(LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_TEMPERATURE_CONTROL_MANUALLY") + string.Format("：{0}", t.ToString()), 0);
                // With no controller, the operator is shown the target temperature and told to
                // control it manually; true is returned and no controller state is changed.
                return true;
            }
        }
        #endregion

    }
}
