/*
 * Holds the settings of one temperature calibration point: the set point, its unit, the test
 * solution, the reference devices, the instrument flags and the progress of its measurement test
 * groups. Settings meant to survive serialization are kept as plain values and IDs. The live
 * device and solution objects are [NonSerialized], and their setters write the matching ID
 * properties, so the IDs are what carry a selection across serialization. The (setPoint, unit)
 * constructor and CopyTo create the TestGroupProgress collection. GetTestGroupIndex,
 * HasNextTestGroup and SetTestGroupState read and update that collection for the rising (asc) or
 * falling (desc) pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core;
using Cal2.Device.Base;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    /// <summary>
    /// 温度通用校准任务校准点信息（与UUT校准项目绑定）
    /// </summary>
    [Serializable]
    public class GeneralTemperatureTaskCalPointInfo : CalibrationPointInfo
    {
        #region 属性 自动校准功能属性（参计功能针对不同的设备与指标）
        /// <summary>
        /// Starts true, so a new point takes the measured value unless it is switched off; CopyTo
        /// carries the source's value over.
        /// </summary>
        private bool _IsCalRtp = true;

        /// <summary>
        /// 是否需要读实测
        /// </summary>
        public bool IsCalRtp
        {
            get { return _IsCalRtp; }
            set { SetPropertyValue(ref _IsCalRtp, value, "IsCalRtp"); }
        }


        private bool _IsParticipateInIndexing;

        /// <summary>
        /// 是否参加分度计算
        /// </summary>
        public bool IsParticipateInIndexing
        {
            get { return _IsParticipateInIndexing; }
            set { SetPropertyValue(ref _IsParticipateInIndexing, value, "IsParticipateInIndexing"); }
        }

        private bool _IsCalSelfHeatingEffect;

        /// <summary>
        /// 测量指标是否需要自热影响
        /// </summary>
        public bool IsCalSelfHeatingEffect
        {
            get { return _IsCalSelfHeatingEffect; }
            set { SetPropertyValue(ref _IsCalSelfHeatingEffect, value, "IsCalSelfHeatingEffect"); }
        }

        private bool _IsNoReference;

        /// <summary>
        /// 是否需要参考值，当测试方案为固定点方式时，则为不需要参考值；否则是需要参考值
        /// </summary>
        public virtual bool IsNoReference
        {
            get { return _IsNoReference; }
            set { SetPropertyValue(ref _IsNoReference, value, "IsNoReference"); }
        }

        private string _TestSolutionID;

        /// <summary>
        /// 测试方案的ID
        /// </summary>
        public string TestSolutionID
        {
            get { return _TestSolutionID; }
            set { SetPropertyValue(ref _TestSolutionID, value, "TestSolutionID"); }
        }

        private string _TestSolutionCode;

        /// <summary>
        /// 测试方案的Code
        /// </summary>
        public string TestSolutionCode
        {
            get { return _TestSolutionCode; }
            set { SetPropertyValue(ref _TestSolutionCode, value, "TestSolutionCode"); }
        }

        private string _TestSolutionName;

        /// <summary>
        /// 测试方案的名称
        /// </summary>
        public string TestSolutionName
        {
            get { return _TestSolutionName; }
            set { SetPropertyValue(ref _TestSolutionName, value, "TestSolutionName"); }
        }

        private string _ReferenceID;

        /// <summary>
        /// 参考标准/温源的ID（温度计/温度传感器）
        /// </summary>
        public string ReferenceID
        {
            get { return _ReferenceID; }
            set { SetPropertyValue(ref _ReferenceID, value, "ReferenceID"); }
        }

        private TemperatureReferenceFeature _ReferenceFeature;

        /// <summary>
        /// 参考标准特约（温度计/温度传感器）
        /// </summary>
        public TemperatureReferenceFeature ReferenceFeature
        {
            get { return _ReferenceFeature; }
            set { SetPropertyValue(ref _ReferenceFeature, value, "ReferenceFeature"); }
        }

        private string _ReferenceID2;

        /// <summary>
        /// 参考标准/温源的ID（温度计/温度传感器）
        /// </summary>
        public string ReferenceID2
        {
            get { return _ReferenceID2; }
            set { SetPropertyValue(ref _ReferenceID2, value, "ReferenceID2"); }
        }
        /// <summary>
        /// 计量标准器编号
        /// </summary>
        private List<string> _MeasurementStandardIDList = new List<string>();
        /// <summary>
        /// Starts as an empty list and is serialized; the non-serialized MeasurementStandardList
        /// setter rebuilds it from the selected standards' IDs.
        /// </summary>
        public List<string> MeasurementStandardIDList
        {
            get { return _MeasurementStandardIDList; }
            set { SetPropertyValue(ref _MeasurementStandardIDList, value, "MeasurementStandardIDList"); }
        }

        private TemperatureReferenceFeature _ReferenceFeature2;

        /// <summary>
        /// 参考标准特约（温度计/温度传感器）
        /// </summary>
        public TemperatureReferenceFeature ReferenceFeature2
        {
            get { return _ReferenceFeature2; }
            set { SetPropertyValue(ref _ReferenceFeature2, value, "ReferenceFeature2"); }
        }

        private bool _IsStandaloneTemperatureGauge;

        /// <summary>
        /// 用户是否用的是单支TemperatureGauge做分度，1/4TPW分度时会特别用到
        /// </summary>
        public bool IsStandaloneTemperatureGauge
        {
            get { return _IsStandaloneTemperatureGauge; }
            set { SetPropertyValue(ref _IsStandaloneTemperatureGauge, value, "IsStandaloneTemperatureGauge"); }
        }

        private string _EReferenceID;

        /// <summary>
        /// 参考标准/温源的ID（温度计/温度传感器）
        /// </summary>
        public string EReferenceID
        {
            get { return _EReferenceID; }
            set { SetPropertyValue(ref _EReferenceID, value, () => EReferenceID); }
        }

        /// <summary>
        /// CopyTo does not assign this flag, so a copy made by NewCopy starts with false.
        /// </summary>
        private bool _IsExcludeDownTripPoint;
        /// <summary>
        /// 是否不测量降温点
        /// </summary>
        /// <remarks>没有暴露该功能的正式界面，只为配合自动化软件</remarks>
        public bool IsExcludeDownTripPoint
        {
            get { return _IsExcludeDownTripPoint; }
            set { SetPropertyValue(ref _IsExcludeDownTripPoint, value, () => IsExcludeDownTripPoint); }
        }

        #region 测量测试组状态
        /// <summary>
        /// The (setPoint, unit) constructor and CopyTo create this collection, but the
        /// parameterless constructor leaves it null; every test-group method below treats null as
        /// having no groups.
        /// </summary>
        private ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.TestGroupProgress> _TestGroupProgress;

        /// <summary>
        /// 升温度/降温度测量用测试组进度
        /// </summary>
        public ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.TestGroupProgress> TestGroupProgress
        {
            get { return _TestGroupProgress; }
            set { SetPropertyValue(ref _TestGroupProgress, value, () => this.TestGroupProgress); }
        }

        #endregion

        /// <summary>
        /// 是否自动设置TPW的外温传感器
        /// </summary>
        private bool _IsAutoConfigExternalSensor;
        /// <summary>
        /// 是否自动设置TPW的外温传感器
        /// </summary>
        public bool IsAutoConfigExternalSensor
        {
            get { return _IsAutoConfigExternalSensor; }
            set { SetPropertyValue(ref _IsAutoConfigExternalSensor, value, () => IsAutoConfigExternalSensor); }
        }

        /// <summary>
        /// 是否启用黑体
        /// </summary>
        private bool _EnableBlackbody;
        /// <summary>
        /// 是否启用黑体
        /// </summary>
        public bool EnableBlackbody
        {
            get { return _EnableBlackbody; }
            set { SetPropertyValue(ref _EnableBlackbody, value, () => EnableBlackbody); }
        }

        /// <summary>
        /// Defaults to 1.0; this value is kept whether or not EnableBlackbody is set.
        /// </summary>
        private double _BlackbodyEmissivity = 1.0;

        /// <summary>
        /// 黑体辐射率
        /// </summary>
        /// <value>黑体辐射率</value>
        public double BlackbodyEmissivity
        {
            get { return _BlackbodyEmissivity; }
            set { SetPropertyValue(ref _BlackbodyEmissivity, value, () => BlackbodyEmissivity); }
        }

        /// <summary>
        /// 温度控制器的ID
        /// </summary>
        private string _TemperatureControllerID;
        /// <summary>
        /// 温度控制器的ID
        /// </summary>
        public string TemperatureControllerID
        {
            get { return _TemperatureControllerID; }
            set { SetPropertyValue(ref _TemperatureControllerID, value, () => TemperatureControllerID); }
        }


        /// <summary>
        /// 温度场ID（主要用于标记固定点装置）
        /// </summary>
        private string _TemperatureFieldID;
        /// <summary>
        /// 温度场ID（主要用于标记固定点装置）
        /// </summary>
        public string TemperatureFieldID
        {
            get { return _TemperatureFieldID; }
            set { SetPropertyValue(ref _TemperatureFieldID, value, () => TemperatureFieldID); }
        }

        /// <summary>
        /// 启用升温控温速率
        /// </summary>
        private bool _EnableAscControlTemperatureRate;
        /// <summary>
        /// 启用升温控温速率
        /// </summary>
        public bool EnableAscControlTemperatureRate
        {
            get { return _EnableAscControlTemperatureRate; }
            set { SetPropertyValue(ref _EnableAscControlTemperatureRate, value, () => EnableAscControlTemperatureRate); }
        }

        /// <summary>
        /// 启用降温控温速率
        /// </summary>
        private bool _EnableDescControlTemperatureRate;
        /// <summary>
        /// 启用降温控温速率
        /// </summary>
        public bool EnableDescControlTemperatureRate
        {
            get { return _EnableDescControlTemperatureRate; }
            set { SetPropertyValue(ref _EnableDescControlTemperatureRate, value, () => EnableDescControlTemperatureRate); }
        }
        #endregion

        #region 属性 （主页面校准）
        /// <summary>
        /// The live device objects from here on are not serialized; only their ID properties
        /// persist the choice.
        /// </summary>
        [NonSerialized]
        private LabDevice _Reference;

        public LabDevice Reference
        {
            get { return _Reference; }
            set
            {
                // This flag follows whether a device is present and is updated even when the same
                // device is assigned again.
                this.EnableEditReference = value != null;
                if (SetPropertyValue(ref _Reference, value, "Reference"))
                {
                    // The ID is rewritten only when SetPropertyValue returns true; clearing the
                    // device stores an empty string, not null.
                    ReferenceID = value != null ? value.DeviceID : "";
                }
            }
        }

        [NonSerialized]
        private LabDevice _Reference2;

        public LabDevice Reference2
        {
            get { return _Reference2; }
            set
            {
                // This writes the same EnableEditReference flag as Reference, so the flag reflects
                // whichever of the two was assigned last.
                this.EnableEditReference = value != null;
                if (SetPropertyValue(ref _Reference2, value, "Reference2"))
                {
                    ReferenceID2 = value != null ? value.DeviceID : "";
                }
            }
        }

        [NonSerialized]
        private LabDevice _EReference;

        public LabDevice EReference
        {
            get { return _EReference; }
            set
            {
                if (SetPropertyValue(ref _EReference, value, "EReference"))
                {
                    // Mirrors the Reference setter but leaves every enable flag untouched.
                    EReferenceID = value != null ? value.DeviceID : "";
                }
            }
        }

        [NonSerialized]
        private List<MeasurementStandardInfo> _MeasurementStandardList;
        public List<MeasurementStandardInfo> MeasurementStandardList
        {
            get { return _MeasurementStandardList; }
            set
            {
                // The IDs are rebuilt only when SetPropertyValue returns true and the new list is
                // non-null and non-empty; assigning null or an empty list keeps the previous IDs.
                // Example: IDs ["A","B"], then a list with one standard "C" gives ["C"], and a
                // later empty list still leaves ["C"].
                if (SetPropertyValue(ref _MeasurementStandardList, value, () => MeasurementStandardList))
                {
                    if (value != null && value.Count > 0)
                    {
                        // The public setter can leave the ID list null, so it is recreated here
                        // instead of being cleared.
                        if (MeasurementStandardIDList == null)
                        {
                            MeasurementStandardIDList = new List<string>();
                        }
                        else
                        {
                            MeasurementStandardIDList.Clear();
                        }
                        foreach (var item in value)
                        {
                            MeasurementStandardIDList.Add(item.ID);
                        }
                    }
                }
            }
        }

        [NonSerialized]
        private SubscribedTestSolutionDataView _SubscribedTestSolution;

        public SubscribedTestSolutionDataView SubscribedTestSolution
        {
            get { return _SubscribedTestSolution; }
            set { SetPropertyValue(ref _SubscribedTestSolution, value, "SubscribedTestSolution"); }
        }

        [NonSerialized]
        private NewTestSolution _SelectedTestSolution;

        public NewTestSolution SelectedTestSolution
        {
            get { return _SelectedTestSolution; }
            set
            {
                // Set before the assignment and regardless of whether the value changed.
                this.EnableConfigTestSolution = value != null;
                SetPropertyValue(ref _SelectedTestSolution, value, "SelectedTestSolution");
                // IsNoReference is recomputed only when the solution has a device list; a null
                // solution or a null list leaves the previous value.
                if (value != null && value.SolutionDeviceList != null)
                {
                    // A single device whose CommInstance.DeviceID exactly equals this ordinal,
                    // case-sensitive string is enough to mark the point as needing no reference.
                    if (value.SolutionDeviceList.FirstOrDefault(t => t.CommInstance.DeviceID == "FixedPointThermostat") != null)
                        IsNoReference = true;
                    else
                        IsNoReference = false;
                }
            }
        }

        [NonSerialized]
        private ObservableCollection<NewTestSolution> _AvailableTestSolutionList;

        public ObservableCollection<NewTestSolution> AvailableTestSolutionList
        {
            get { return _AvailableTestSolutionList; }
            set { SetPropertyValue(ref _AvailableTestSolutionList, value, "AvailableTestSolutionList"); }
        }

        [NonSerialized]
        private ObservableCollection<LabDevice> _AvailableTemperatureSensorList;

        public ObservableCollection<LabDevice> AvailableTemperatureSensorList
        {
            get { return _AvailableTemperatureSensorList; }
            set { SetPropertyValue(ref _AvailableTemperatureSensorList, value, "AvailableTemperatureSensorList"); }
        }

        [NonSerialized]
        private ObservableCollection<LabDevice> _AvailableThermometerList;

        public ObservableCollection<LabDevice> AvailableThermometerList
        {
            get { return _AvailableThermometerList; }
            set { SetPropertyValue(ref _AvailableThermometerList, value, "AvailableThermometerList"); }
        }

        [NonSerialized]
        private bool _EnableConfigTestSolution;

        public bool EnableConfigTestSolution
        {
            get { return _EnableConfigTestSolution; }
            set { SetPropertyValue(ref _EnableConfigTestSolution, value, "EnableConfigTestSolution"); }
        }

        [NonSerialized]
        private bool _EnableEditReference;

        public bool EnableEditReference
        {
            get { return _EnableEditReference; }
            set { SetPropertyValue(ref _EnableEditReference, value, "EnableEditReference"); }
        }

        [NonSerialized]
        private bool _EnableEditReference2;

        public bool EnableEditReference2
        {
            get { return _EnableEditReference2; }
            set { SetPropertyValue(ref _EnableEditReference2, value, "EnableEditReference2"); }
        }

        [NonSerialized]
        private Temperature _ReallySetTempearture;

        /// <summary>
        /// 转换类型。标注时判断是设定点还是校准点仍是困扰，这样做有不安全因素
        /// </summary>
        public Temperature ReallySetTempearture
        {
            get
            {
                // Built lazily from the base SetPoint and Unit on the first read, then cached.
                // Later changes to SetPoint or Unit are not reflected until this property is set,
                // and setting it to null makes the next read rebuild it.
                if (_ReallySetTempearture == null) _ReallySetTempearture = new Temperature(base.SetPoint, Selbera.Domain.Unit.Parse(Unit));
                return _ReallySetTempearture;
            }
            set { SetPropertyValue(ref _ReallySetTempearture, value, "ReallySetTempearture"); }
        }

        [NonSerialized]
        private bool _IsOpenSetPointSolutionMenu;
        [NonSerialized]
        private bool _IsOpenSetPointReferenceMenu;
        [NonSerialized]
        private bool _IsOpenSetPointExternalReferenceMenu;
        [NonSerialized]
        private bool _IsOpenSetPointThermometerReferenceMenu;
        /// <summary>
        /// 标记设定点右键菜单打开
        /// </summary>
        public bool IsOpenSetPointSolutionMenu
        {
            get { return _IsOpenSetPointSolutionMenu; }
            set { SetPropertyValue(ref _IsOpenSetPointSolutionMenu, value, "IsOpenSetPointSolutionMenu"); }
        }

        /// <summary>
        /// 标记设定点右键菜单打开
        /// </summary>
        public bool IsOpenSetPointReferenceMenu
        {
            get { return _IsOpenSetPointReferenceMenu; }
            set { SetPropertyValue(ref _IsOpenSetPointReferenceMenu, value, "IsOpenSetPointReferenceMenu"); }
        }

        public bool IsOpenSetPointExternalReferenceMenu
        {
            get { return _IsOpenSetPointExternalReferenceMenu; }
            set { SetPropertyValue(ref _IsOpenSetPointExternalReferenceMenu, value, "IsOpenSetPointExternalReferenceMenu"); }
        }

        public bool IsOpenSetPointThermometerReferenceMenu
        {
            get { return _IsOpenSetPointThermometerReferenceMenu; }
            set { SetPropertyValue(ref _IsOpenSetPointThermometerReferenceMenu, value, "IsOpenSetPointThermometerReferenceMenu"); }
        }

        #endregion

        #region 属性

        public Temperature BindingCalPointTemperature
        {
            get
            {
                double dValue = 0d;
                // BindingSetPoint is parsed with double.TryParse, which uses the current culture;
                // null or unparsable text gives Temperature.Empty. Example: "25.5" gives 25.5 in
                // the unit parsed from Unit, and "abc" gives Empty.
                if (!double.TryParse(BindingSetPoint, out dValue))
                    return Temperature.Empty;

                Temperature temperature = new Temperature(dValue, Selbera.Domain.Thermology.TemperatureUnit.Parse(Unit));
                return temperature;
            }
        }

        #region 此处的一组属性仅为设备使用状态界面的任务清单显示所用

        [NonSerialized]
        private bool _EnabledTaskTestSolution;
        /// <summary>
        /// 标记测试方案是否为选中状态
        /// </summary>
        public bool EnabledTaskTestSolution
        {
            get { return _EnabledTaskTestSolution; }
            set { SetPropertyValue(ref _EnabledTaskTestSolution, value, "EnabledTaskTestSolution"); }
        }

        [NonSerialized]
        private string _TestSolutionDispaly;
        /// <summary>
        /// 测试方案的ID
        /// </summary>
        public string TestSolutionDispaly
        {
            get { return _TestSolutionDispaly; }
            set { SetPropertyValue(ref _TestSolutionDispaly, value, "TestSolutionDispaly"); }
        }

        [NonSerialized]
        private bool _EnabledTaskReference;
        /// <summary>
        /// 标记测试方案是否为选中状态
        /// </summary>
        public bool EnabledTaskReference
        {
            get { return _EnabledTaskReference; }
            set { SetPropertyValue(ref _EnabledTaskReference, value, "EnabledTaskReference"); }
        }

        [NonSerialized]
        private string _ReferenceDispaly;
        /// <summary>
        /// 标准器的ID
        /// </summary>
        public string ReferenceDispaly
        {
            get { return _ReferenceDispaly; }
            set { SetPropertyValue(ref _ReferenceDispaly, value, "ReferenceDispaly"); }
        }

        /// <summary>
        /// 温度控制器
        /// </summary>
        [NonSerialized]
        private LabDevice _TemperatureController;

        public LabDevice TemperatureController
        {
            get { return _TemperatureController; }
            set
            {
                // Unlike Reference, the ID is written first and unconditionally, even when
                // SetPropertyValue finds no change.
                TemperatureControllerID = value != null ? value.DeviceID : "";
                SetPropertyValue(ref _TemperatureController, value, "TemperatureController");
            }

        }

        /// <summary>
        /// 温度场
        /// </summary>
        [NonSerialized]
        private LabDevice _TemperatureField;

        public LabDevice TemperatureField
        {
            get { return _TemperatureField; }
            set
            {
                // Same ordering as TemperatureController: the ID is written before the device
                // field and regardless of change.
                TemperatureFieldID = value != null ? value.DeviceID : "";
                SetPropertyValue(ref _TemperatureField, value, "TemperatureField");
            }
        }

        #endregion

        #endregion

        #region construct
        /// <summary>
        /// Leaves InnerID unset and TestGroupProgress null; NewCopy relies on CopyTo to fill these
        /// in.
        /// </summary>
        public GeneralTemperatureTaskCalPointInfo() { }

        public GeneralTemperatureTaskCalPointInfo(double setPoint, string unit)
        {
            // Every point built this way gets a fresh InnerID, so two points with equal set points
            // are still distinct.
            InnerID = Cal2Guid.NewGuid();
            SetPoint = setPoint;
            Unit = unit;
            // The number is stored as text with double.ToString in the current culture, which
            // BindingCalPointTemperature parses back.
            BindingSetPoint = setPoint.ToString();
            this.TestGroupProgress = new ObservableCollection<Calibration.CalibrationPoint.TestGroupProgress>();
        }

        /// <summary>
        /// The quantity's Unit.Display string becomes the Unit text.
        /// </summary>
        public GeneralTemperatureTaskCalPointInfo(PhysicalQuantity t)
            : this(t.Value, t.Unit.Display)
        {
        }
        #endregion

        /// <summary>
        /// 克隆自身，用于产生批量设置点
        /// </summary>
        public virtual GeneralTemperatureTaskCalPointInfo NewCopy()
        {
            // Always builds the base type; a subclass overrides NewCopy and CopyTo to produce and
            // fill its own type.
            GeneralTemperatureTaskCalPointInfo cp = new GeneralTemperatureTaskCalPointInfo();
            CopyTo(cp);
            return cp;
        }

        /// <summary>
        /// 克隆一个校准点
        /// </summary>
        protected virtual void CopyTo(GeneralTemperatureTaskCalPointInfo cp)
        {
            // The copy receives a new InnerID rather than the source's, so copies count as
            // separate points.
            cp.InnerID = Cal2Guid.NewGuid();
            cp.SetPoint = SetPoint;
            cp.Unit = Unit;
            cp.BindingSetPoint = BindingSetPoint;

            // Both directions are enabled on the copy whatever the source's state.
            cp.IsEnabled = true;
            cp.IsDescEnabled = true;
            // Assigning through the setter also recomputes EnableConfigTestSolution and
            // IsNoReference. The assignment to IsNoReference further down must stay after this
            // line so the copy ends with the source's value.
            cp.SelectedTestSolution = SelectedTestSolution;
            cp.TestSolutionID = TestSolutionID;

            // These setters also fill ReferenceID, EReferenceID and EnableEditReference.
            // Reference2, ReferenceID2, the reference features and the measurement standards are
            // not assigned, so the copy keeps their defaults.
            cp.Reference = Reference;
            cp.EReference = EReference;
            cp.IsFinished = IsFinished;
            cp.IsParticipateInIndexing = IsParticipateInIndexing;
            cp.IsNoReference = IsNoReference;
            cp.IsCalSelfHeatingEffect = IsCalSelfHeatingEffect;
            cp.IsCalRtp = IsCalRtp;

            // New group objects are built from GroupNo and IsVisibleDesc only, so the copy never
            // shares instances with the source. Any other group state comes from the
            // TestGroupProgress constructor.
            cp.TestGroupProgress = new ObservableCollection<Calibration.CalibrationPoint.TestGroupProgress>();
            if (this.TestGroupProgress != null)
            this.TestGroupProgress.All(t =>
            {
                cp.TestGroupProgress.Add(new Calibration.CalibrationPoint.TestGroupProgress(t.GroupNo, t.IsVisibleDesc));
                return true;
            });
        }

        /// <summary>
        /// 获取该校准点下所有外部参考温度计
        /// </summary>
        public List<LabDevice> GetAllReferences()
        {
            // Order is Reference, then Reference2; if neither is set the result is an empty list,
            // and EReference is not included.
            List<LabDevice> labDevices = new List<LabDevice>();
            if (Reference != null) labDevices.Add(Reference);
            if (Reference2 != null) labDevices.Add(Reference2);
            return labDevices;
        }

        /// <summary>
        /// Returns the GroupNo of the first group in collection order that is both visible and
        /// enabled for the chosen direction, or -1 when there is none or the collection is null.
        /// Example: groups 1 (asc disabled) and 2 (asc enabled) return 2 for an asc pass.
        /// </summary>
        public int GetTestGroupIndex(bool isAscCalibration)
        {
            if (this.TestGroupProgress == null)
                return -1;
            TestGroupProgress firstGroup = null;
            if (isAscCalibration)
                firstGroup = this.TestGroupProgress.FirstOrDefault(t => t.IsVisibleAsc && t.EnabledAsc);
            else
                firstGroup = this.TestGroupProgress.FirstOrDefault(t => t.IsVisibleDesc && t.EnabledDesc);

            if (firstGroup != null)
                return firstGroup.GroupNo;
            else
                return -1;
        }


        /// <summary>
        /// By default this checks whether the group numbered groupIndex is still visible and
        /// enabled for the direction. It returns false for a null collection.
        /// </summary>
        public bool HasNextTestGroup(int groupIndex, bool isAscCalibration, bool enabledContinueCollection = false, TemperatureCalTask temperatureCalTask = null)
        {
            if (this.TestGroupProgress == null)
                return false;
            TestGroupProgress firstGroup = null;
            if (isAscCalibration)
                firstGroup = this.TestGroupProgress.FirstOrDefault(t => t.GroupNo == groupIndex && t.IsVisibleAsc && t.EnabledAsc);
            else
                firstGroup = this.TestGroupProgress.FirstOrDefault(t => t.GroupNo == groupIndex && t.IsVisibleDesc && t.EnabledDesc);

            //是否需要自动结束手动切换、并继续测量功能
            if (temperatureCalTask != null)
            {
                // When the task's profile item is an Indicator with continued collection, or a
                // Switch with manual switching enabled, the search widens to any enabled group.
                // Example: group 2 disabled and group 3 enabled gives false normally but true
                // under the widened rule.
                Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItem item
                    = temperatureCalTask.CalProfile.GetTestItem(this);
                if (item != null)
                {
                    if ((enabledContinueCollection && item.Type == Profiles.Temperature.TemperatureCalibrationItemType.Indicator)
                        || (item.Type == Profiles.Temperature.TemperatureCalibrationItemType.Switch && temperatureCalTask.CalSetting.EnabledManualCalibrationSwitch))
                    {
                        if (isAscCalibration)
                            firstGroup = this.TestGroupProgress.FirstOrDefault(t => t.IsVisibleAsc && t.EnabledAsc);
                        else
                            firstGroup = this.TestGroupProgress.FirstOrDefault(t => t.IsVisibleDesc && t.EnabledDesc);
                    }
                }
            }
            if (firstGroup != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Changes only the Enabled flag for the given direction on the group whose GroupNo
        /// matches; an unknown number or a null collection does nothing. Disabling a group makes
        /// GetTestGroupIndex skip it and, in the narrow check, makes HasNextTestGroup report false
        /// for it.
        /// </summary>
        public void SetTestGroupState(int groupIndex, bool isAscCalibration, bool isEnable)
        {
            if (this.TestGroupProgress == null)
                return;
            TestGroupProgress firstGroup = this.TestGroupProgress.FirstOrDefault(t => t.GroupNo == groupIndex);
            if (firstGroup != null)
            {
                if (isAscCalibration)
                    firstGroup.EnabledAsc = isEnable;
                else
                    firstGroup.EnabledDesc = isEnable;
            }
        }
    }
}
