/*
 * Holds the backing state of a calibration settings view model: general switches (preview,
 * numbering, printing, upload, uncertainty system), pressure and temperature unit choices, six
 * number formats, and per-instrument-family settings such as certificate wording, set point counts
 * and accuracy classes. Most families repeat one pattern: a list of offered accuracy values, the
 * chosen value, a nullable new value typed in to extend the list, and a Visibility for that entry.
 * Two public commands, Refresh and Save, can only be assigned by this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Selbera.Domain;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.Settings.ViewModels
{
    [ExportViewModel("Cal2ModuleCalSettingsVM")]
    public partial class CalibrationSettingViewModel : ModuleViewModel
    {
        /// <summary>
        /// Starts true for every new instance because field initializers run before any constructor
        /// body; it stays true until some code assigns false.
        /// </summary>
        bool isFirstLoad=true;

        #region 私有字段
        /// <summary>
        /// Created empty at construction, so reading it never meets null, unlike the other
        /// collection fields here, which stay null until assigned. As an ObservableCollection it
        /// raises CollectionChanged on in-place adds and removes, so a bound list follows without
        /// the collection being replaced.
        /// </summary>
        private ObservableCollection<BusinessType> _BusinessTypeList = new ObservableCollection<BusinessType>();
        /// <summary>
        /// Null until a business type is chosen, so code reading it has to allow for no selection.
        /// </summary>
        private BusinessType _SelectedBusinessType;

        /// <summary>
        /// Like every Boolean switch here without an initializer, this starts false, so a setting
        /// that was never loaded reads as switched off.
        /// </summary>
        private Boolean _IsPreviewCalibrationDataFirst;

        private Boolean _IsUsingSampleNoReplaceRecordNo;

        private Boolean _IsShowVertifierAndCalibratorWhenPrintCert;

        private Boolean _IsOneWayCalRoundTrip;

        private Boolean _EnabledExcelPreview;

        /// <summary>
        /// 是否开启新不确定度计算体系，默认是false代表用旧的不确定度体系，true代表启用新的JJG体系
        /// </summary>
        private Boolean _IsEnableNewUncertaintySystem = false;

        private Boolean _IsAutoUploadRecordAfterCalibration;
        /// <summary>
        /// A plain List raises no change notification, so a bound view only sees different pressure
        /// units when the whole list is reassigned, not when items are added in place.
        /// </summary>
        private List<Cal2.MetrologyBase.Unit> _PressureUnitList;
        private Cal2.MetrologyBase.Unit _DefaultPressureUnit;

        /// <summary>
        /// Both Cal2.MetrologyBase and Selbera.Domain are imported, and each has a type named Unit.
        /// The namespace is written out so the compiler can tell them apart. Pressure uses the
        /// Cal2.MetrologyBase type and temperature uses the Selbera.Domain type, so the two cannot
        /// be swapped.
        /// </summary>
        private List<Selbera.Domain.Unit> _CalTemperatureUnitList;
        /// <summary>
        /// Holds the Selbera.Domain Unit type, matching the temperature list above; it is null
        /// until set.
        /// </summary>
        private Selbera.Domain.Unit _DefaultTemperatureUnit;
        /// <summary>
        /// Six NumberSetting objects, for consignation, factory, sample, the two reserve numbers
        /// and DUT numbering; each is null until loaded.
        /// </summary>
        private NumberSetting _ConsignationNoSetting;

        private NumberSetting _FactoryNoSetting;

        private NumberSetting _SampleNoSetting;

        private NumberSetting _ReserveNoOneSetting;

        private NumberSetting _ReserveNoTwoSetting;

        private NumberSetting _DUTNoSetting;

        /// <summary>
        /// Calibration interval date types offered for choice; null until assigned.
        /// </summary>
        private List<CalibrationIntervalDateType> _CalIntervalTypes;

        private String _DialWordsOfCertificate;

        /// <summary>
        /// Ints default to 0, so an unloaded dial gauge set point count reads as zero points.
        /// </summary>
        private int _DialSetPointNumber;

        /// <summary>
        /// 推荐准确度等级
        /// </summary>
        private List<Double> _DialEstimatedAccuracyList;

        /// <summary>
        /// 选中推荐准确度等级
        /// </summary>
        private Double _DialSelectedEstimatedAccuracy;

        /// <summary>
        /// 准确度等级
        /// </summary>
        private ObservableCollection<Double> _DialAccuracyList;

        /// <summary>
        /// 选中准确度等级
        /// </summary>
        private Double _DialSelectedAccuracy;

        /// <summary>
        /// 新准确度等级值
        /// </summary>
        private Nullable<double> _DialNewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewDialAccuracyVisible;

        //百分表示值误差修约设置
        private ObservableCollection<DecimalDigitsRoundingOffMode>
            _DialGaugeToleranceDecimalDigitsRoundingOffModes;

        /// <summary>
        /// 拨表精度范围修约
        /// </summary>
        private DecimalDigitsRoundingOffMode _SelectedDialGaugeToleranceDecimalDigitsRoundingOffMode;

        //百分表示值误差是否使用量程乘数设备系数
        private Boolean _EnableScaleMultiplier;

        //仪表整机功能示值校验是否数值显示
        private Boolean _DialGaugeZeroPointDisplayAsText;

        //仪表整机功能示值校验是否数值显示-带顶针的备注
        private String _DialGaugeHasShotpinZeroPointPassRemark;

        //仪表整机功能示值校验是否数值显示-带顶针的备注
        private String _DialGaugeHasShotpinZeroPointFailRemark;

        //仪表整机功能示值校验是否数值显示-不带带顶针的备注
        private String _DialGaugeNoShotpinZeroPointPassRemark;

        //仪表整机功能示值校验是否数值显示-不带带顶针的备注
        private String _DialGaugeNoShotpinZeroPointFailRemark;

        //是否开启弹簧管真空示值回程方向校验
        private Boolean _IsEnableVacuumDirectionCheck;

        //弹簧管真空示值回程方向校验-合格说明
        private String _VacuumDirectionCheckPassRemark;

        //弹簧管真空示值回程方向校验-不合格说明
        private String _VacuumDirectionCheckFailRemark;

        /// <summary>
        /// The precision gauge block repeats the dial gauge pattern: certificate wording, set point
        /// count, recommended and offered accuracy lists, the selections and a nullable new class.
        /// </summary>
        private String _PrecisionWordsOfCertificate;

        private int _PrecisionSetPointNumber;

        /// <summary>
        /// Recommended accuracies are a plain List, while the offered accuracy list below is an
        /// ObservableCollection; only the latter tells a bound view about items added in place,
        /// which suits a list that can gain a typed-in class.
        /// </summary>
        private List<double> _PrecisionEstimatedAccuracyList;
        private Double _PrecisionSelectedEstimatedAccuracy;
        private ObservableCollection<double> _PrecisionAccuracyList;
        private Double _PrecisionSelectedAccuracy;

        /// <summary>
        /// Nullable so an empty entry (null) is kept apart from a typed-in 0; a new class value is
        /// present only when HasValue is true.
        /// </summary>
        private Nullable<double> _PrecisionNewAccuracyValue;

        // 183版数字压力计量程大于300MPa的准确度等级
        private ObservableCollection<double> _Precision300AccuracyList;
        // 183版数字压力计量程大于300MPa的选中准确度等级
        private Double _Precision300SelectedAccuracy;
        // 183版数字压力计量程大于300MPa的新准确度等级
        private Nullable<double> _Precision300NewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewPrecisionAccuracyVisible;
        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewPrecision300AccuracyVisible;

        /// <summary>
        /// Transmitter settings carry no recommended-accuracy list, only the offered list, its
        /// selection and a nullable new class.
        /// </summary>
        private String _TransmitterWordsOfCertificate;

        /// <summary>
        /// Separate set point counts, one per accuracy class named in the field; both start at 0.
        /// </summary>
        private int _TransmitterZeroPointOneAccuracySetPointNumber;

        private int _TransmitterZeroPointTwoAccuracySetPointNumber;

        private ObservableCollection<Double> _TransmitterAccuracyList;
        private Double _TransmitterSelectedAccuracy;

        /// <summary>
        /// Null means no new transmitter class has been typed in.
        /// </summary>
        private Nullable<double> _TransmitterNewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewTransmitterAccuracyVisible;

        /// <summary>
        /// Digital pressure gauge settings add cycle counts and a barometer calibration switch to
        /// the usual wording, counts and accuracy fields.
        /// </summary>
        private String _DigitalWordsOfCertificate;

        private int _DigitalZeroPointZeroFiveAccuracySetPointNumber;

        private int _DigitalZeroPointOneAccuracySetPointNumber;

        /// <summary>
        /// Cycle counts per accuracy class; like the set point counts they start at 0 until loaded.
        /// </summary>
        private int _DigitalZeroPointZeroFiveAccuracyCycles;
        private int _DigitalZeroPointOneAccuracyCycles;

        private Boolean _DigitalEnableBarometerCalibrationAndAdjustment;

        /// <summary>
        /// 数字压力计额定量程准确度等级列表
        /// </summary>
        private ObservableCollection<Double> _DigitalAccuracyList;

        /// <summary>
        /// 数字压力计额定量程选中准确度等级
        /// </summary>
        private Double _DigitalSelectedAccuracy;

        private Nullable<double> _DigitalNewAccuracyValue;

        /// <summary>
        /// A Visibility field without an initializer takes the enum's first member, Visible, so
        /// each new-value entry starts shown until code sets Hidden or Collapsed.
        /// </summary>
        private Visibility _IsNewDigitalAccuracyVisible;

        /// <summary>
        /// Switch settings hold wording, offered and chosen accuracy classes and a nullable new
        /// class, but no set point count.
        /// </summary>
        private String _SwitchWordsOfCertificate;

        private ObservableCollection<Double> _SwitchAccuracyList;
        private Double _SwitchSelectedAccuracy;

        /// <summary>
        /// Null until a new switch accuracy class is entered.
        /// </summary>
        private Nullable<double> _SwitchNewAccuracyValue;

        private Visibility _IsNewSwitchAccuracyVisible;

        /// <summary>
        /// 控阀式参与最大允许误差计算
        /// </summary>
        private Boolean _IsControlWorkPressure;

        /// <summary>
        /// Pressure sensor settings mirror the transmitter-style layout, with a set point count for
        /// each of two accuracy classes.
        /// </summary>
        private String _PressureSensorWordsOfCertificate;

        private int _PressureSensorZeroPointZeroFiveAccuracySetPointNumber;

        private int _PressureSensorZeroPointOneAccuracySetPointNumber;

        private ObservableCollection<double> _PressureSensorAccuracyList;
        private Double _PressureSensorSelectedAccuracy;

        private Nullable<double> _PressureSensorNewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewPressureSensorAccuracyVisible;

        /// <summary>
        /// Pressure controller settings hold wording, two set point counts, offered and chosen
        /// classes and a nullable new class, with no Visibility field of their own.
        /// </summary>
        private String _PressureControllerWordsOfCertificate;

        private int _PressureControllerZeroPointZeroFiveAccuracySetPointNumber;

        private int _PressureControllerZeroPointOneAccuracySetPointNumber;

        private ObservableCollection<Double> _PressureControllerAccuracyList;
        private Double _PressureControllerSelectedAccuracy;

        private Nullable<double> _PressureControllerNewAccuracyValue;

        /// <summary>
        /// Sphygmomanometer settings follow the dial gauge pattern with one set point count and
        /// both recommended and offered accuracy lists.
        /// </summary>
        private String _SphygmomanometerWordsOfCertificate;

        private int _SphygmomanometerSetPointNumber;
        private List<Double> _SphygmomanometerEstimatedAccuracyList;
        private Double _SphygmomanometerSelectedEstimatedAccuracy;
        private ObservableCollection<Double> _SphygmomanometerAccuracyList;
        private Double _SphygmomanometerSelectedAccuracy;
        private Nullable<double> _SphygmomanometerNewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewSphygmomanometerAccuracyVisible;

        /// <summary>
        /// Locomotive pressure gauge settings repeat the same single-count, two-list pattern.
        /// </summary>
        private String _LocomotivePressureGaugeWordsOfCertificate;

        private int _LocomotivePressureGaugeSetPointNumber;
        private List<Double> _LocomotivePressureGaugeEstimatedAccuracyList;
        private Double _LocomotivePressureGaugeSelectedEstimatedAccuracy;
        private ObservableCollection<Double> _LocomotivePressureGaugeAccuracyList;
        private Double _LocomotivePressureGaugeSelectedAccuracy;
        private Nullable<double> _LocomotivePressureGaugeNewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewLocomotivePressureGaugeAccuracyVisible;


        /// <summary>
        /// Settings for the IP converters family use the same single-count, two-list pattern.
        /// </summary>
        private String _IPConvertersWordsOfCertificate;

        private int _IPConvertersSetPointNumber;
        private List<Double> _IPConvertersEstimatedAccuracyList;
        private Double _IPConvertersSelectedEstimatedAccuracy;
        private ObservableCollection<Double> _IPConvertersAccuracyList;
        private Double _IPConvertersSelectedAccuracy;
        private Nullable<double> _IPConvertersNewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewIPConvertersAccuracyVisible;

        /// <summary>
        /// Regulator settings repeat the same pattern once more.
        /// </summary>
        private String _RegulatorWordsOfCertificate;

        private int _RegulatorSetPointNumber;
        private List<Double> _RegulatorEstimatedAccuracyList;
        private Double _RegulatorSelectedEstimatedAccuracy;
        private ObservableCollection<Double> _RegulatorAccuracyList;
        private Double _RegulatorSelectedAccuracy;
        private Nullable<double> _RegulatorNewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewRegulatorAccuracyVisible;

        /// <summary>
        /// The regulator with flowmeter keeps two parallel sets, one for the regulator and one for
        /// the flowmeter.
        /// </summary>
        private String _RegulatorWithFlowmeterWordsOfCertificate;

        /// <summary>
        /// Each side of the pair has its own set point count, recommended and offered accuracy
        /// lists, selection and nullable new value.
        /// </summary>
        private int _RegulatorWithFlowmeterSetPointNumber;

        private int _FlowmeterSetPointNumber;

        private List<Double> _RegulatorWithFlowmeterEstimatedAccuracyList;
        private Double _RegulatorWithFlowmeterSelectedEstimatedAccuracy;

        private List<Double> _FlowmeterEstimatedAccuracyList;
        private Double _FlowmeterSelectedEstimatedAccuracy;

        private ObservableCollection<Double> _RegulatorWithFlowmeterAccuracyList;
        private Double _RegulatorWithFlowmeterSelectedAccuracy;

        private ObservableCollection<Double> _FlowmeterAccuracyList;
        private Double _FlowmeterSelectedAccuracy;

        private Nullable<double> _RegulatorWithFlowmeterNewAccuracyValue;
        private Nullable<double> _FlowmeterNewAccuracyValue;

        /// <summary>
        /// Two density collections, a main one and a custom one, both null until assigned, with a
        /// single selected entry.
        /// </summary>
        private ObservableCollection<FlowTransferMediumDensity> _MediumDensityList;
        private ObservableCollection<FlowTransferMediumDensity> _MediumDensityCustomList;
        private FlowTransferMediumDensity _SelectedMediumDensity;

        /// <summary>
        /// Inputs for a new medium density: a name, a molecular formula and a nullable value, where
        /// null means nothing entered yet.
        /// </summary>
        private String _FlowmeterNewDensityName;
        private String _FlowmeterNewDensityMolecularFormula;
        private Nullable<double> _FlowmeterNewDensityValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewRegulatorWithFlowmeterAccuracyVisible;
        /// <summary>
        /// The flowmeter's new-accuracy entry has its own Visibility, separate from the
        /// regulator's.
        /// </summary>
        private Visibility _IsNewFlowmeterAccuracyVisible;

        /// <summary>
        /// 是否有密度新值文本框和按钮
        /// </summary>
        private Visibility _IsNewFlowmeterDensityVisible;

        /// <summary>
        /// Aneroid barometer settings hold only wording, a set point count and the recommended
        /// accuracy list with its selection.
        /// </summary>
        private String _AneroidBarometerWordsOfCertificate;

        private int _AneroidBarometerSetPointNumber;

        private List<Double> _AneroidBarometerEstimatedAccuracyList;
        private Double _AneroidBarometerSelectedEstimatedAccuracy;

        /// <summary>
        /// Digital barometer settings hold wording, a set point count, offered and chosen classes
        /// and a nullable new class.
        /// </summary>
        private String _DigitalBarometerWordsOfCertificate;

        private int _DigitalBarometerSetPointNumber;

        private ObservableCollection<Double> _DigitalBarometerAccuracyList;
        private Double _DigitalBarometerSelectedAccuracy;

        private Nullable<double> _DigitalBarometerNewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewDigitalBarometerAccuracyVisible;

        /// <summary>
        /// Atmospheric pressure sensor settings use the same layout as the digital barometer.
        /// </summary>
        private String _AtmosphericPressureSensorOfCertificate;

        private int _AtmosphericPressureSensorSetPointNumber;

        private ObservableCollection<Double> _AtmosphericPressureSensorAccuracyList;
        private Double _AtmosphericPressureSensorSelectedAccuracy;

        private Nullable<double> _AtmosphericPressureSensorNewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewAtmosphericPressureSensorAccuracyVisible;

        /// <summary>
        /// Pressure scanner settings add cycle counts per accuracy class, like the digital pressure
        /// gauge.
        /// </summary>
        private String _PressureScannerWordsOfCertificate;

        private int _PressureScannerZeroPointZeroFiveAccuracySetPointNumber;

        private int _PressureScannerZeroPointOneAccuracySetPointNumber;

        private int _PressureScannerZeroPointZeroFiveAccuracyCycles;

        private int _PressureScannerZeroPointOneAccuracyCycles;

        private ObservableCollection<Double> _PressureScannerAccuracyList;
        private Double _PressureScannerSelectedAccuracy;

        private Nullable<double> _PressureScannerNewAccuracyValue;

        /// <summary>
        /// 是否有新值文本框
        /// </summary>
        private Visibility _IsNewPressureScannerAccuracyVisible;

        /// <summary>
        /// Blood pressure simulator settings are just wording and a set point count.
        /// </summary>
        private String _BloodPressureSimulatorOfCertificate;

        private int _BloodPressureSimulatorSetPointNumber;

        /// <summary>
        /// A UUT classification and a selected UUT subtype; both are null until assigned.
        /// </summary>
        private UUTClassification _TempUUTClassification;

        private UUTType _SelectedTempUUTSubType;

        /// <summary>
        /// Calculation choices for the calculation method, readings that are not tapped, and
        /// different ranges.
        /// </summary>
        private CalculationMethod _CalculationMethod;

        private CalculationMethodAboutNotTappedReadingError
            _CalculationMethodAboutNotTappedValue;

        private CalculationMethodOfDifferentRanges
            _CalculationMethodOfDiffRange;

        /// <summary>
        /// Starts false like the other switches, so the 90 percent point rule is off until loaded.
        /// </summary>
        private Boolean _PointAt90PercentWithinRangeOf90To100Percent;

        private Boolean _EnableAbsoluteValueOfTappedChang;

        /// <summary>
        /// Starts false, so positive errors are shown without a plus sign until enabled.
        /// </summary>
        private Boolean _EnablePositiveErrorWithPlusSign;

        // 物联功能-是否开启自动启动检定
        private Boolean _IsAutoStartTestProgram;

        //自动获取计量设置
        private Boolean _AutoSetPressureCalProfile;

        //是否支持导出计算过程
        private Boolean _IsSupportExportCalculationProcess;

        //启用参与计算的参考值和CJC系统设置项
        private Boolean _IsEnableSharedREFAndCJC;

        //是否启用系数
        private Boolean _IsEnableCoefficient;

        //是否按任务分组
        private Boolean _IsGroupByTask;

        // 是否启用温度记录默认值
        private Boolean _IsEnableTemperatureRecordRestDefault;

        // 是否启用任务同步
        private Boolean _IsEnableTaskSync;

        // 是否开启自动阅读参考数据
        private Boolean _IsAutoGetReferenceParameters;

        //傻瓜校准模式自动判定合格
        private Boolean _IsFoolCalibrationMode;

        #endregion
        #region 绑定属性

        /// <summary>
        /// 设定值修约设置
        /// </summary>
        private ObservableCollection<DecimalDigitsRoundingOffMode>
            _DecimalDigitsRoundingOffModes;

        /// <summary>
        /// The chosen set point rounding mode, null until selected from the list above.
        /// </summary>
        private DecimalDigitsRoundingOffMode
            _SelectedSetPointDecimalDigitsRoundingOffMode;

        // 任务单编号数据格式及类型
        private ObservableCollection<NumericalSymbolType> _NumericalSymbolTypes;

        /// <summary>
        /// The chosen number format type for task numbers; null until selected from the offered
        /// types.
        /// </summary>
        private NumericalSymbolType _SelectedNumericalSymbolType;


        /// <summary>
        /// Unlike the other switches these start true, so Save and Reload begin shown.
        /// </summary>
        private bool _IsShowSave = true;
        private bool _IsShowReload = true;
        #endregion
        #region Command
        /// <summary>
        /// The private setter means only this class can assign the command; it is null until then.
        /// </summary>
        public IDelegateCommand RefreshCommand { get; private set; }

        /// <summary>
        /// Save is declared the same way as Refresh, assignable only from within this class.
        /// </summary>
        public IDelegateCommand SaveCommand { get; private set; }
        #endregion
    }
}
