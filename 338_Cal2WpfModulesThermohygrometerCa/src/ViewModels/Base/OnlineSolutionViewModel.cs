/*
 * Holds the bindable state of a view model for an online thermohygrometer calibration solution.
 * That state covers the generator and reference devices, the live and reference readings, run
 * status, the current set point and test item, manual targets with their units, chart lines and
 * stability limits. Every setter stores its value through SetPropertyValue, which raises the
 * change notice bindings listen for. A few setters also update other properties: each reference
 * reading re-raises its formatted string, RunningStatus re-derives IsCollectingData,
 * CurrentSetPoint copies its values into the manual targets and units, and CurrentTestItem
 * refreshes its label and selected index.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Cal2.Device.Base;
using Cal2.Device.Base.Communications;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer.Items;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Enum;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Program;
using Selbera.Domain;
using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.Lines;
using Selbera.DynamicDataDisplay.Controls.Points;
using Cal2.Wpf.Modules.TestProgramBase;
using Unit = Selbera.Domain.Unit;

#endregion

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.ViewModels.Base
{
    public partial class OnlineSolutionViewModel : ViewModel, ILockSharingDeviceViewModel
    {
        #region Constructors

        #endregion

        #region Fields

        /// <summary>
        /// Protected so subclasses can start, check or join these threads; this class only declares
        /// them and never creates or starts one.
        /// </summary>
        protected Thread calibrationMainThread;
        protected Thread getPVDataThread;
        protected Thread getREFDataThread;

        /// <summary>
        /// Generator slots: one combined device plus one per quantity. Each is stored on its own,
        /// and nothing here keeps the combined slot and the single-quantity slots consistent with
        /// each other.
        /// </summary>
        private ConfigurableDevice _WorkingGenerator;
        private ConfigurableDevice _WorkingTemperatureGenerator;
        private ConfigurableDevice _WorkingHumidityGenerator;
        private ConfigurableDevice _WorkingDewpointGenerator;
        private bool _IsShowComboGenerator;
        private bool _IsShowTemperatureGenerator;
        private bool _IsShowHumidityGenerator;
        private bool _IsShowDewpointGenerator;
        /// <summary>
        /// Sensor channel and flag for a temperature reference that is a sensor. They are set
        /// separately, so assigning a channel does not change the flag.
        /// </summary>
        private DataAcquisitionChannelInfoBase _TemperatureReferenceSensorChannel;
        private bool _IsTemperatureReferenceSensor;

        /// <summary>
        /// Reference slots use the same pattern as the generator slots: a combined device, one
        /// device per quantity, and an independent show flag for each.
        /// </summary>
        private ConfigurableDevice _WorkingReference;
        private ConfigurableDevice _WorkingTemperatureReference;
        private ConfigurableDevice _WorkingHumidityReference;
        private ConfigurableDevice _WorkingDewpointReference;
        private bool _IsShowComboReference;
        private bool _IsShowTemperatureReference;
        private bool _IsShowHumidityReference;
        private bool _IsShowDewpointReference;

        /// <summary>
        /// Only WorkingTemperatureReference's DeviceType is read inside this class, in
        /// IsNeedChannelConfig. This collector and the other device slots are just stored and
        /// notified.
        /// </summary>
        private ConfigurableDevice _WorkingMultiChannelTemperatureCollector;
        private SubscribedTestSolutionDataView _WorkingSolution;

        /// <summary>
        /// A plain List, so adding or removing IDs in place raises no notice. Only assigning a new
        /// list through UsingReferenceIDs updates bindings.
        /// </summary>
        private List<string> _UsingReferenceIDs;
        private UUTType _CurrentUUTType;

        /// <summary>
        /// All loaded test programs, plus the subset for the current set point. Both are
        /// ObservableCollections, so in-place adds and removes reach the view without reassigning
        /// the property.
        /// </summary>
        private ObservableCollection<ThermohygrometerTestProgramViewModelBase> _TestProgramViewModels;
        private ObservableCollection<ThermohygrometerTestProgramViewModelBase> _CurrentSetPointTestProgramViewModels;

        /// <summary>
        /// The first three fields hold readings from the box under control (PV). The next three
        /// hold the reference readings (SV), and their setters also refresh the formatted strings.
        /// </summary>
        private Temperature _CurrentTemperature;
        private Humidity _CurrentHumidity;
        private Temperature _CurrentDewpoint;
        private Temperature _ReferenceTemperature;
        private Humidity _ReferenceHumidity;
        private Temperature _ReferenceDewpoint;
        /// <summary>
        /// RunningStatus is the single input for IsCollectingData; see the RunningStatus setter.
        /// </summary>
        private SolutionRunningStatusType _RunningStatus;
        private bool _IsRunning;
        private bool _IsShowChannelSetting;
        private bool _IsCollectingData;
        private ControlStatus _ControlStatusType;
        /// <summary>
        /// Current set point and test item, each paired with a display string that is rebuilt only
        /// when the setter reports a change.
        /// </summary>
        private ThermohygroGeneralCalibrationPoint _CurrentSetPoint;
        private string _CurrentSetPointBindingString;
        private ThermohygrometerCalItem _CurrentTestItem;
        private string _CurrentTestItemBindingString;
        private string _CurrentTestItemProcessBindingString;
        /// <summary>
        /// Kept equal to the position of CurrentTestItem in TestItems whenever a non-null item is
        /// assigned.
        /// </summary>
        private int _SelectedTestItemIndex;
        private ObservableCollection<ThermohygrometerCalItem> _TestItems;
        private bool _IsOnlyOneTestItem;
        private Unit _TemperatureUnit;
        private List<Unit> _TemperatureUnitList;
        /// <summary>
        /// Nullable so that a missing humidity target is stored as null rather than NaN. The
        /// ManualTargetHumidity setter does that conversion.
        /// </summary>
        private double? _ManualTargetHumidity;
        private List<Unit> _HumidityUnitList;

        private bool _IsOpenAddUUTMenu;
        private bool _IsExpandTaskCard;
        private bool _IsShowThermohygroBoxPanel;
        private bool _IsStopReadREFValue;
        private bool _IsReadingREFValue;

        /// <summary>
        /// Chart objects: one line each for the box and the standard readings of temperature,
        /// humidity and dewpoint. The class only holds them; no member here adds points to them.
        /// </summary>
        private TimeAxisLineAdditionalChart _AdditionalChart;
        private string _ChartTitle;
        private TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> _BoxTemperatureLine;
        private TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> _BoxHumidityLine;
        private TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> _BoxDewpointLine;
        private TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> _StandardTemperatureLine;
        private TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> _StandardHumidityLine;
        private TimeAxisLineChartPolyLine<TimeAxisLineChartPoint> _StandardDewpointLine;

        /// <summary>
        /// State for the communication settings panel: the communication lines and the DUT devices
        /// that can be talked to.
        /// </summary>
        private bool _IsOpenCommSettingPanel;
        private ObservableCollection<CommunicationLine> _CommunicationLines;
        private ObservableCollection<CommunicableDUTDeviceInfo> _CommunicableDUTDeviceList;

        private bool _IsAutoVerifyingCommunication;

        /// <summary>
        /// Start time kept next to the time-axis chart fields.
        /// </summary>
        private DateTime _ChartStartTime;

        /// <summary>
        /// Data collectors for temperature and humidity, kept alongside the stability limits below.
        /// </summary>
        private DataCollector _TemperatureCollector;
        private DataCollector _HumidityCollector;

        /// <summary>
        /// Allowed fluctuation and deviation limits, each with the time window it applies to. The
        /// Current* fields hold the latest measured fluctuation and deviation to compare against
        /// these limits.
        /// </summary>
        private Temperature _AllowTemperatureFluctuation;
        private TimeSpan _TemperatureFluctuationTime;
        private Humidity _AllowHumidityFluctuation;
        private TimeSpan _HumidityFluctuationTime;
        private Temperature _AllowTemperatureDeviation;
        private Humidity _AllowHumidityDeviation;
        private Temperature _CurrentTemperatureFluctuation;
        private Humidity _CurrentHumidityFluctuation;
        private Temperature _CurrentTemperatureDeviation;
        private Humidity _CurrentHumidityDeviation;
        /// <summary>
        /// Elapsed run time and heat-preservation span, as TimeSpan values.
        /// </summary>
        private TimeSpan _RunTime;
        private TimeSpan _HeatPreservationTimeSpan;


        #endregion

        #region Commands

        /// <summary>
        /// 开始校准命令
        /// </summary>
        public IDelegateCommand StartCalibrationCommand { get; private set; }

        /// <summary>
        /// 用户要求停止校准的入口
        /// </summary>
        public IDelegateCommand HandleStopCalibrationCommand { get; private set; }

        /// <summary>
        /// 校验通讯命令
        /// </summary>
        public IDelegateCommand VerifyCommunicationCommand { get; private set; }

        /// <summary>
        /// 多通道配置命令
        /// </summary>
        public IDelegateCommand MuiltiChannelSettingCommand { get; private set; }

        /// <summary>
        /// 打开通讯设置面板
        /// </summary>
        public IDelegateCommand CommunicationSettingCommand { get; private set; }

        /// <summary>
        /// Private setter: only this class can assign the command instance, and views bind to it
        /// read-only.
        /// </summary>
        public IDelegateCommand CollectDataCommand { get; private set; }

        /// <summary>
        /// 打开添加任务菜单
        /// </summary>
        public IDelegateCommand OpenAddTaskMenuCommand { get; private set; }

        /// <summary>
        /// 新建任务命令
        /// </summary>
        public IDelegateCommand NewTaskCommand { get; private set; }

        /// <summary>
        /// 浏览任务命令
        /// </summary>
        public IDelegateCommand BrowseTaskCommand { get; private set; }

        /// <summary>
        /// 关闭TestProgram命令
        /// </summary>
        public IDelegateCommand CloseTestProgramCommand { get; private set; }

        /// <summary>
        /// 显示温湿度箱控制面板命令
        /// </summary>
        public IDelegateCommand ShowThermohygroBoxControlPanelCommand { get; private set; }

        /// <summary>
        /// 手动关机命令
        /// </summary>
        public IDelegateCommand ManualStandbyCommand { get; private set; }

        /// <summary>
        /// 手动控制
        /// </summary>
        public IDelegateCommand ManualControlCommand { get; private set; }

        /// <summary>
        /// 保存通讯设置
        /// </summary>
        public IDelegateCommand SaveCommunicationConfigCommand { get; private set; }

        /// <summary>
        /// 自动搜索设备通讯线路
        /// </summary>
        public IDelegateCommand AutoScanConfigurableDevicesCommand { get; private set; }

        /// <summary>
        /// 设置通讯模式命令
        /// </summary>
        public IDelegateCommand SetDeviceModeToOtherTestPanelCommand { get; private set; }

        /// <summary>
        /// 通讯管理
        /// </summary>
        public IDelegateCommand CommunicationLinesManagementCommand { get; private set; }

        /// <summary>
        /// Private setter, like the other commands: assigned only inside this class.
        /// </summary>
        public IDelegateCommand PauseCalibrationCommand { get; private set; }

        /// <summary>
        /// 继续校准
        /// </summary>
        public IDelegateCommand ContinueCalibrationCommand { get; private set; }

        #endregion

        #region Properties

        #region Devices

        #region Generator

        /// <summary>
        /// 组合标准设备
        /// </summary>
        public ConfigurableDevice WorkingGenerator
        {
            get { return this._WorkingGenerator; }
            set
            {
                // Same pattern for every device slot: the change notice goes out under the
                // property's own name, passed as a string literal. Renaming a property without
                // updating its literal breaks its binding.
                this.SetPropertyValue(ref this._WorkingGenerator, value, "WorkingGenerator");
            }
        }

        /// <summary>
        /// 温度标准设备
        /// </summary>
        public ConfigurableDevice WorkingTemperatureGenerator
        {
            get { return this._WorkingTemperatureGenerator; }
            set
            {
                this.SetPropertyValue(ref this._WorkingTemperatureGenerator, value, "WorkingTemperatureGenerator");
            }
        }

        /// <summary>
        /// 可用湿度标准设备
        /// </summary>
        public ConfigurableDevice WorkingHumidityGenerator
        {
            get { return this._WorkingHumidityGenerator; }
            set
            {
                this.SetPropertyValue(ref this._WorkingHumidityGenerator, value, "WorkingHumidityGenerator");
            }
        }

        /// <summary>
        /// 可用露点标准设备
        /// </summary>
        public ConfigurableDevice WorkingDewpointGenerator
        {
            get { return this._WorkingDewpointGenerator; }
            set
            {
                this.SetPropertyValue(ref this._WorkingDewpointGenerator, value, "WorkingDewpointGenerator");
            }
        }

        /// <summary>
        /// Four show flags, one per generator slot (combined, temperature, humidity, dewpoint).
        /// Each is only stored and notified; nothing here derives it from whether the matching
        /// device is set.
        /// </summary>
        public bool IsShowComboGenerator
        {
            get { return this._IsShowComboGenerator; }
            set
            {
                this.SetPropertyValue(ref this._IsShowComboGenerator, value, "IsShowComboGenerator");
            }
        }

        public bool IsShowTemperatureGenerator
        {
            get { return this._IsShowTemperatureGenerator; }
            set
            {
                this.SetPropertyValue(ref this._IsShowTemperatureGenerator, value, "IsShowTemperatureGenerator");
            }
        }

        public bool IsShowHumidityGenerator
        {
            get { return this._IsShowHumidityGenerator; }
            set
            {
                this.SetPropertyValue(ref this._IsShowHumidityGenerator, value, "IsShowHumidityGenerator");
            }
        }

        public bool IsShowDewpointGenerator
        {
            get { return this._IsShowDewpointGenerator; }
            set
            {
                this.SetPropertyValue(ref this._IsShowDewpointGenerator, value, "IsShowDewpointGenerator");
            }
        }

        #endregion

        #region ReferenceTemperatureSensorChannel

        /// <summary>
        /// 被课程引用的校准温度传感器
        /// </summary>
        public DataAcquisitionChannelInfoBase TemperatureReferenceSensorChannel
        {
            get { return this._TemperatureReferenceSensorChannel; }
            set
            {
                // Stores the channel only; IsTemperatureReferenceSensor is not touched here.
                this.SetPropertyValue(ref this._TemperatureReferenceSensorChannel, value,
                    "TemperatureReferenceSensorChannel");
            }
        }

        /// <summary>
        /// 使用的温度设备是否是传感器
        /// </summary>
        public bool IsTemperatureReferenceSensor
        {
            get { return this._IsTemperatureReferenceSensor; }
            set
            {
                this.SetPropertyValue(ref this._IsTemperatureReferenceSensor, value, "IsTemperatureReferenceSensor");
            }
        }

        #endregion

        #region Reference

        /// <summary>
        /// 组合基准设备
        /// </summary>
        public ConfigurableDevice WorkingReference
        {
            get { return this._WorkingReference; }
            set
            {
                this.SetPropertyValue(ref this._WorkingReference, value, "WorkingReference");
            }
        }

        /// <summary>
        /// 温度基准设备
        /// </summary>
        public ConfigurableDevice WorkingTemperatureReference
        {
            get { return this._WorkingTemperatureReference; }
            set
            {
                this.SetPropertyValue(ref this._WorkingTemperatureReference, value, "WorkingTemperatureReference");
            }
        }

        /// <summary>
        /// 湿度基准设备
        /// </summary>
        public ConfigurableDevice WorkingHumidityReference
        {
            get { return this._WorkingHumidityReference; }
            set
            {
                this.SetPropertyValue(ref this._WorkingHumidityReference, value, "WorkingHumidityReference");
            }
        }

        /// <summary>
        /// 露点基准设备
        /// </summary>
        public ConfigurableDevice WorkingDewpointReference
        {
            get { return this._WorkingDewpointReference; }
            set
            {
                this.SetPropertyValue(ref this._WorkingDewpointReference, value, "WorkingDewpointReference");
            }
        }

        /// <summary>
        /// Reference show flags mirror the generator flags. They are plain stored booleans, set by
        /// callers.
        /// </summary>
        public bool IsShowComboReference
        {
            get { return this._IsShowComboReference; }
            set
            {
                this.SetPropertyValue(ref this._IsShowComboReference, value, "IsShowComboReference");
            }
        }

        public bool IsShowTemperatureReference
        {
            get { return this._IsShowTemperatureReference; }
            set
            {
                this.SetPropertyValue(ref this._IsShowTemperatureReference, value, "IsShowTemperatureReference");
            }
        }

        public bool IsShowHumidityReference
        {
            get { return this._IsShowHumidityReference; }
            set
            {
                this.SetPropertyValue(ref this._IsShowHumidityReference, value, "IsShowHumidityReference");
            }
        }

        public bool IsShowDewpointReference
        {
            get { return this._IsShowDewpointReference; }
            set
            {
                this.SetPropertyValue(ref this._IsShowDewpointReference, value, "IsShowDewpointReference");
            }
        }

        #endregion

        #region Multichannel Temperature Collector

        /// <summary>
        /// 多通道温度采集器
        /// </summary>
        public ConfigurableDevice WorkingMultiChannelTemperatureCollector
        {
            get { return this._WorkingMultiChannelTemperatureCollector; }
            set
            {
                this.SetPropertyValue(ref this._WorkingMultiChannelTemperatureCollector, value,
                    "WorkingMultiChannelTemperatureCollector");
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// 当前工作解决方案
        /// </summary>
        public SubscribedTestSolutionDataView WorkingSolution
        {
            get { return this._WorkingSolution; }
            set
            {
                this.SetPropertyValue(ref this._WorkingSolution, value, "WorkingSolution");
            }
        }

        /// <summary>
        /// Replacing the list raises the notice. Mutating the existing List&lt;string&gt; in place
        /// does not, because List&lt;T&gt; has no change events.
        /// </summary>
        public List<string> UsingReferenceIDs
        {
            get { return this._UsingReferenceIDs; }
            set
            {
                this.SetPropertyValue(ref this._UsingReferenceIDs, value, "UsingReferenceIDs");
            }
        }

        /// <summary>
        /// Plain stored value with a change notice; nothing in this class reacts to it.
        /// </summary>
        public UUTType CurrentUUTType
        {
            get { return this._CurrentUUTType; }
            set { this.SetPropertyValue(ref this._CurrentUUTType, value, "CurrentUUTType"); }
        }

        /// <summary>
        /// 程序集合（如果有多个程序则分类进行运行）
        /// </summary>
        public ObservableCollection<ThermohygrometerTestProgramViewModelBase> TestProgramViewModels
        {
            get { return this._TestProgramViewModels; }
            set
            {
                this.SetPropertyValue(ref this._TestProgramViewModels, value, "TestProgramViewModels");
            }
        }

        /// <summary>
        /// 当前正在运行中的程序
        /// </summary>
        public ObservableCollection<ThermohygrometerTestProgramViewModelBase> CurrentSetPointTestProgramViewModels
        {
            // Reassigning swaps the whole collection and notifies the view. Changes to the items
            // inside are reported by the ObservableCollection itself.
            get { return this._CurrentSetPointTestProgramViewModels; }
            set
            {
                this.SetPropertyValue(ref this._CurrentSetPointTestProgramViewModels, value,
                    "CurrentSetPointTestProgramViewModels");
            }
        }

        /// <summary>
        /// 当前的温度-PV
        /// </summary>
        public Temperature CurrentTemperature
        {
            get { return this._CurrentTemperature; }
            set
            {
                this.SetPropertyValue(ref this._CurrentTemperature, value, "CurrentTemperature");
            }
        }

        /// <summary>
        /// 当前的湿度-PV
        /// </summary>
        public Humidity CurrentHumidity
        {
            get { return this._CurrentHumidity; }
            set
            {
                this.SetPropertyValue(ref this._CurrentHumidity, value, "CurrentHumidity");
            }
        }

        /// <summary>
        /// 当前的露点-PV
        /// </summary>
        public Temperature CurrentDewpoint
        {
            get { return this._CurrentDewpoint; }
            set
            {
                this.SetPropertyValue(ref this._CurrentDewpoint, value, "CurrentDewpoint");
            }
        }

        /// <summary>
        /// 参考温度-SV
        /// </summary>
        public Temperature ReferenceTemperature
        {
            get { return this._ReferenceTemperature; }
            set
            {
                this.SetPropertyValue(ref this._ReferenceTemperature, value, "ReferenceTemperature");
                // The formatted string has no backing field. It is recomputed on every read, so
                // its notice must be raised here whenever the source reading changes.
                RaisePropertyChanged("ReferenceTemperatureValueString");
            }
        }

        public string ReferenceTemperatureValueString
        {
            get
            {
                // A null reference or a NaN value both give an empty string, so the view shows a
                // blank rather than "NaN".
                if (ReferenceTemperature != null && !double.IsNaN(ReferenceTemperature.Value))
                {
                    // Builds a fixed-point format from RefTemperatureDigits. For example, with 2
                    // digits the format is "F2" and 25.3456 shows as "25.35".
                    return ReferenceTemperature.Value.ToString(string.Format("F{0}", this.RefTemperatureDigits));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 参考湿度-SV
        /// </summary>
        public Humidity ReferenceHumidity
        {
            get { return this._ReferenceHumidity; }
            set
            {
                this.SetPropertyValue(ref this._ReferenceHumidity, value, "ReferenceHumidity");
                // The humidity string depends on this property, so its notice is raised here in
                // the same way as the temperature string.
                RaisePropertyChanged("ReferenceHumidityValueString");
            }
        }

        public string ReferenceHumidityValueString
        {
            get
            {
                if (ReferenceHumidity != null && !double.IsNaN(ReferenceHumidity.Value))
                {
                    // Uses RefHumidityDigits, so humidity can show a different number of decimals
                    // from temperature. With 1 digit, 45.27 shows as "45.3".
                    return ReferenceHumidity.Value.ToString(string.Format("F{0}", this.RefHumidityDigits));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 参考露点-SV
        /// </summary>
        public Temperature ReferenceDewpoint
        {
            get { return this._ReferenceDewpoint; }
            set
            {
                this.SetPropertyValue(ref this._ReferenceDewpoint, value, "ReferenceDewpoint");
                // Raises the dewpoint string's notice because that getter reads ReferenceDewpoint.
                RaisePropertyChanged("ReferenceDewpointValueString");
            }
        }

        public string ReferenceDewpointValueString
        {
            get
            {
                if (ReferenceDewpoint != null && !double.IsNaN(ReferenceDewpoint.Value))
                {
                    // Dewpoint is a temperature, so it is formatted with RefTemperatureDigits, not
                    // RefHumidityDigits.
                    return ReferenceDewpoint.Value.ToString(string.Format("F{0}", this.RefTemperatureDigits));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 运行状态信息
        /// </summary>
        public SolutionRunningStatusType RunningStatus
        {
            get { return this._RunningStatus; }
            set
            {
                // The lines below run even when SetPropertyValue finds no change, so
                // IsCollectingData is re-derived on every assignment.
                this.SetPropertyValue(ref this._RunningStatus, value, "RunningStatus");
                // Reset first, then set true only for CollectingData. Any other status clears the
                // flag, and any value set directly on IsCollectingData is overwritten by the next
                // status assignment.
                IsCollectingData = false;
                if (RunningStatus == SolutionRunningStatusType.CollectingData)
                {
                    IsCollectingData = true;
                }
            }
        }

        /// <summary>
        /// 课程运行状态
        /// </summary>
        public bool IsRunning
        {
            get { return this._IsRunning; }
            // Stored flag only; it is not tied to RunningStatus in this class.
            set { this.SetPropertyValue(ref this._IsRunning, value, "IsRunning"); }
        }

        /// <summary>
        /// 是否处于打断状态
        /// </summary>
        public bool IsPausing
        {
            get { return this._IsPausing; }
            // Plain stored flag, independent of IsRunning and RunningStatus here.
            set { this.SetPropertyValue(ref this._IsPausing, value, "IsPausing"); }
        }

        /// <summary>
        /// 是否显示通道配置
        /// </summary>
        public bool IsShowChannelSetting
        {
            get { return this._IsShowChannelSetting; }
            set
            {
                this.SetPropertyValue(ref this._IsShowChannelSetting, value, "IsShowChannelSetting");
            }
        }

        public bool IsCollectingData
        {
            get { return this._IsCollectingData; }
            set { this.SetPropertyValue(ref this._IsCollectingData, value, "IsCollectingData"); }
        }

        /// <summary>
        /// 手动控制状态
        /// </summary>
        public ControlStatus ControlStatusType
        {
            get { return this._ControlStatusType; }
            set { this.SetPropertyValue(ref this._ControlStatusType, value, "ControlStatusType"); }
        }

        /// <summary>
        /// 当前的测试点
        /// </summary>
        public ThermohygroGeneralCalibrationPoint CurrentSetPoint
        {
            get { return this._CurrentSetPoint; }
            set
            {
                // The updates below run only when SetPropertyValue returns true. Assigning the
                // same point again does not reset manual targets the user has since edited.
                if (this.SetPropertyValue(ref this._CurrentSetPoint, value, "CurrentSetPoint"))
                {
                    if (value != null)
                    {
                        // The display string comes from the point's own ToString; a null point
                        // shows as "---".
                        CurrentSetPointBindingString = value.ToString();

                        // A dewpoint point sends its temperature value to ManualTargetDewpoint.
                        // Every other point type sends it to ManualTargetTemperature. The target
                        // that is not chosen keeps its previous value.
                        if (value.PointType == ThermohygroCalibrationPointType.DewpointPoint)
                        {
                            ManualTargetDewpoint = value.BindingCalPointTemperature.Value;
                        }
                        else
                        {
                            ManualTargetTemperature = value.BindingCalPointTemperature.Value;
                        }

                        // The temperature unit is always taken from the point, for dewpoint points
                        // as well, so TemperatureUnit also governs the dewpoint target.
                        TemperatureUnit = value.BindingCalPointTemperature.Unit;
                        // A NaN humidity on the point becomes null through the
                        // ManualTargetHumidity setter.
                        ManualTargetHumidity = value.BindingCalPointHumidity.Value;
                        // Unit.unknown is skipped, so HumidityUnit keeps its previous value. For
                        // example, a point with humidity NaN and unit unknown clears the humidity
                        // target but leaves the unit as it was.
                        if (value.BindingCalPointHumidity.Unit != Unit.unknown) HumidityUnit = value.BindingCalPointHumidity.Unit;
                    }
                    else
                    {
                        // Manual targets and units are left untouched when the point is cleared;
                        // only the label changes.
                        CurrentSetPointBindingString = "---";
                    }
                }
            }
        }

        public string CurrentSetPointBindingString
        {
            get { return this._CurrentSetPointBindingString; }
            set
            {
                this.SetPropertyValue(ref this._CurrentSetPointBindingString, value, "CurrentSetPointBindingString");
            }
        }

        /// <summary>
        /// 当前的Item
        /// </summary>
        public ThermohygrometerCalItem CurrentTestItem
        {
            get { return this._CurrentTestItem; }
            set
            {
                if (this.SetPropertyValue(ref this._CurrentTestItem, value, "CurrentTestItem"))
                {
                    // A null item, or a list holding exactly one item, gives an empty label, so a
                    // single item is never named. Precondition: TestItems must already be assigned
                    // before a non-null item is set, because its Count is read here.
                    CurrentTestItemBindingString = value == null || TestItems.Count == 1 ? "" : value.Name;
                    // IndexOf returns -1 if the item is not in TestItems, and that -1 is stored as
                    // the selected index. A null item leaves the index unchanged.
                    if (value != null) SelectedTestItemIndex = TestItems.IndexOf(value);
                }
            }
        }

        public string CurrentTestItemBindingString
        {
            get { return this._CurrentTestItemBindingString; }
            set
            {
                this.SetPropertyValue(ref this._CurrentTestItemBindingString, value, "CurrentTestItemBindingString");
            }
        }

        public string CurrentTestItemProcessBindingString
        {
            get { return this._CurrentTestItemProcessBindingString; }
            set
            {
                // Plain stored label for the item's progress; no setter here writes to it.
                this.SetPropertyValue(ref this._CurrentTestItemProcessBindingString,
                    value, "CurrentTestItemProcessBindingString");
            }
        }

        /// <summary>
        /// Stored flag with a change notice, with no side effects in this class.
        /// </summary>
        public bool IsAscCal
        {
            get { return this._IsAscCal; }
            set { this.SetPropertyValue(ref this._IsAscCal, value, "IsAscCal"); }
        }

        /// <summary>
        /// Stored index with a change notice; nothing here checks its range.
        /// </summary>
        public int GroupIndex
        {
            get { return this._GroupIndex; }
            set { this.SetPropertyValue(ref this._GroupIndex, value, "GroupIndex"); }
        }

        public bool ControllerModel
        {
            get { return this._ControllerModel; }
            set { this.SetPropertyValue(ref this._ControllerModel, value, "ControllerModel"); }
        }

        /// <summary>
        /// Written by the CurrentTestItem setter. Setting it directly does not change
        /// CurrentTestItem, so the two stay in step only when CurrentTestItem is the one assigned.
        /// </summary>
        public int SelectedTestItemIndex
        {
            get { return this._SelectedTestItemIndex; }
            set { this.SetPropertyValue(ref this._SelectedTestItemIndex, value, "SelectedTestItemIndex"); }
        }

        /// <summary>
        /// 集合Items
        /// </summary>
        public ObservableCollection<ThermohygrometerCalItem> TestItems
        {
            get { return this._TestItems; }
            set
            {
                this.SetPropertyValue(ref this._TestItems, value, "TestItems");
            }
        }

        /// <summary>
        /// Stored independently; it is not derived from TestItems.Count, unlike the empty label
        /// chosen in the CurrentTestItem setter.
        /// </summary>
        public bool IsOnlyOneTestItem
        {
            get { return this._IsOnlyOneTestItem; }
            set { this.SetPropertyValue(ref this._IsOnlyOneTestItem, value, "IsOnlyOneTestItem"); }
        }

        /// <summary>
        /// 手动温度设定值
        /// </summary>
        public double ManualTargetTemperature
        {
            get { return this._ManualTargetTemperature; }
            set
            {
                // Written by the CurrentSetPoint setter for non-dewpoint points, and also settable
                // directly from the view.
                this.SetPropertyValue(ref this._ManualTargetTemperature, value, "ManualTargetTemperature");
            }
        }

        /// <summary>
        /// 手动露点设定值
        /// </summary>
        public double ManualTargetDewpoint
        {
            get { return this._ManualTargetDewpoint; }
            set
            {
                // Written by the CurrentSetPoint setter only for dewpoint points.
                this.SetPropertyValue(ref this._ManualTargetDewpoint, value, "ManualTargetDewpoint");
            }
        }

        /// <summary>
        /// Set from the current point's temperature unit and shared by the temperature and dewpoint
        /// targets.
        /// </summary>
        public Unit TemperatureUnit
        {
            get { return this._TemperatureUnit; }
            set
            {
                this.SetPropertyValue(ref this._TemperatureUnit, value, "TemperatureUnit");
            }
        }

        /// <summary>
        /// Plain List: in-place changes are not reported, so assign a new list to refresh the unit
        /// choices.
        /// </summary>
        public List<Unit> TemperatureUnitList
        {
            get { return this._TemperatureUnitList; }
            set
            {
                this.SetPropertyValue(ref this._TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        /// <summary>
        /// 手动湿度设定值
        /// </summary>
        public double? ManualTargetHumidity
        {
            get { return this._ManualTargetHumidity; }
            set
            {
                // NaN is normalised to null before storing, so "no target" has a single
                // representation. For example, assigning double.NaN stores null.
                if (value != null && double.IsNaN(value.Value)) value = null;
                this.SetPropertyValue(ref this._ManualTargetHumidity, value, "ManualTargetHumidity");
            }
        }

        public Unit HumidityUnit
        {
            get { return this._HumidityUnit; }
            set
            {
                // Only the CurrentSetPoint setter writes this here, and it skips unit-unknown
                // points.
                this.SetPropertyValue(ref this._HumidityUnit, value, "HumidityUnit");
            }
        }

        public List<Unit> HumidityUnitList
        {
            get { return this._HumidityUnitList; }
            set
            {
                this.SetPropertyValue(ref this._HumidityUnitList, value, "HumidityUnitList");
            }
        }

        /// <summary>
        /// Computed on every read and has no backing field. No setter in this class raises a notice
        /// for it, so bindings see a new value only when a notice for this name is raised.
        /// </summary>
        public bool IsNeedChannelConfig
        {
            get
            {
                // The first rule: a temperature reference whose DeviceType is TemperatureSensor
                // always needs channels, whatever the test programs say.
                if (WorkingTemperatureReference != null &&
                    WorkingTemperatureReference.DeviceType == DeviceType.TemperatureSensor)
                    return true;
                // Otherwise true if any loaded test program reports IsNeedChannels. A null or
                // empty collection gives false.
                if (TestProgramViewModels != null &&
                    TestProgramViewModels.Any(t => t.IsNeedChannels))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// 是否打开添加任务菜单
        /// </summary>
        public bool IsOpenAddUUTMenu
        {
            // Menu and card open states are plain stored flags with change notices.
            get { return this._IsOpenAddUUTMenu; }
            set { this.SetPropertyValue(ref this._IsOpenAddUUTMenu, value, "IsOpenAddUUTMenu"); }
        }

        public bool IsExpandTaskCard
        {
            get { return this._IsExpandTaskCard; }
            set { this.SetPropertyValue(ref this._IsExpandTaskCard, value, "IsExpandTaskCard"); }
        }

        /// <summary>
        /// 当前不要按任务的界面中移除，任务卡片是可以持久展开的
        /// </summary>
        public bool IsShowThermohygroBoxPanel
        {
            // Stored flag with a change notice; the ShowThermohygroBoxControlPanelCommand is
            // declared beside it but is not assigned in this class.
            get { return this._IsShowThermohygroBoxPanel; }
            set { this.SetPropertyValue(ref this._IsShowThermohygroBoxPanel, value, "IsShowThermohygroBoxPanel"); }
        }

        #endregion
    }
}
