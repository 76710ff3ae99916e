/*
 * Drives the data-entry screen for a digital pressure gauge calibration record. It either builds a
 * new CalibrationRecord (InitializeCalibrationRecord) or takes over a saved one
 * (CreateByCalibrationRecord); FormLoad then runs when the view activates. The gauge's accuracy,
 * service condition and sensor type are kept pointing at entries of this view model's own
 * selection lists, so combo boxes can bind to them by reference. As-found and as-left data are
 * JJG875_2005_TestData objects whose set-point rows and shown test items are rebuilt when range,
 * resolution, accuracy, sensor type or service condition change. Calculate copies the typed zero
 * readings into the test data before the base calculation runs, and Degrade steps through the
 * accuracy list until the data passes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Modules.DataCenter.Controls;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    // 压力计检定数据表
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG875_2005_YLJDataProgramViewModel")]
    public class JJG875_2005_YLJDataProgramViewModel : DataProgramViewModelBase
    {
        // 依赖注入窗体服务
        [Import]
        private IUIVisualizer _uiVisualizer;

        #region .ctor

        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG875_2005_YLJDataProgramViewModel()
        {
            // MEF assigns field imports only after the constructor returns, so _uiVisualizer is
            // null for the whole constructor and must not be used here. The Manage*Command objects
            // that receive it are built later, in InitializeCalibrationRecord and
            // CreateByCalibrationRecord.
            _uiVisualizer = null;
            // The four zero-reading holders exist from construction, so the view can bind to them
            // before any record is loaded. Later code fills or clears these same instances
            // (CreateByCalibrationRecord, FormLoad, InitializeData) instead of replacing them,
            // which keeps the bindings valid.
            _AsFoundStaticPressureZeroValues = new JJG875_2005StaticPressureZeroItemData();
            _AsLeftStaticPressureZeroValues = new JJG875_2005StaticPressureZeroItemData();
            _AsFoundZeroShiftValues = new JJG875_2005ZeroShiftItemData();
            _AsLeftZeroShiftValues = new JJG875_2005ZeroShiftItemData();
            // This view key is returned by View and also passed to every Manage*CommandTM built
            // for a record.
            _View = "Cal2UI_PressureDataProgram_JJG875_2005_YLJDataProgramView";
            // Activating the view runs FormLoad. That is where the UUT info is re-pointed at list
            // entries and the zero text fields are loaded from stored data.
            ActivateCommand = new DelegateCommand(FormLoad);
            // Each selection or text command maps to a private handler at the end of the class.
            // Sensor type and service condition only re-evaluate the shown test items. Resolution,
            // range and accuracy go through RedoInitializeTestData.
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            StaticPressureUnitChangedCommand = new DelegateCommand(StaticPressureUnitChanged);
            GetCalibrationDataLastTimeCommand = new DelegateCommand(GetCalibrationDataLastTime);

            // These lists must be filled before InitializeCalibrationRecord runs, because a new
            // gauge takes the first entry of several of them as its default.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // The offered resolutions are powers of ten from 1 down to 0.00001. The chosen value
            // becomes UUTDecimalDigits through DecimalDigitsRound.GetDataDigits in InitializeData
            // and NewTestData.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // InitializeAccuracyList replaces AccuracyList with a new collection.
            // InitializeCalibrationRecord calls it again, so the constructor's entries are not the
            // ones a new record ends up referencing.
            InitializeAccuracyList();
        }
        #endregion

        #region 属性
        /// <summary>
        /// Holds the view key set in the constructor; View exposes it read-only to the base class.
        /// </summary>
        private string _View;
        public override string View
        {
            get { return _View; }
        }

        /// <summary>
        /// Switches between the localized new-record title (InitializeCalibrationRecord) and the
        /// edit-record title (CreateByCalibrationRecord).
        /// </summary>
        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                SetPropertyValue(ref _Title, value, "Title");
            }
        }


        /// <summary>
        /// The four Manage*Command objects stay null until a record is initialized or loaded. Both
        /// paths rebuild all four around the current CalRecord, so they must be rebuilt whenever
        /// CalRecord is replaced.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }
        private ManageStandardCommandTM _ManageStandardCommand;
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        private ManageTestDataCommandTM _ManageTestDataCommand;
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }
        /// <summary>
        /// Unit names for the range unit selector, taken from PressureUnit.GetPressureUnitValues.
        /// </summary>
        private string[] _UUTRangeUnit;
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// CreateByCalibrationRecord and FormLoad replace the gauge's ServiceCondition with the
        /// entry here that has the same ID. The selection then refers to an object that is actually
        /// in this list.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        public List<ServiceConditionType> ServiceConditionList
        {
            get
            {
                return _ServiceConditionList;
            }
            set
            {
                SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList");
            }
        }

        /// <summary>
        /// One PressureAccuracy per FS percent in the global digital gauge settings, in the same
        /// order. Degrade relies on that order: it always moves to the entry after the current one.
        /// CreateByCalibrationRecord may append one extra entry for a stored accuracy that the
        /// settings no longer list.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get
            {
                return _AccuracyList;
            }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, "AccuracyList");
            }
        }

        /// <summary>
        /// Whenever the gauge has an empty work medium, the first entry of this list is used as the
        /// default.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        public ObservableCollection<string> WorkMediumList
        {
            get
            {
                return _WorkMediumList;
            }
            set
            {
                SetPropertyValue(ref _WorkMediumList, value, "WorkMediumList");
            }
        }

        /// <summary>
        /// The gauge's SensorType is matched to these entries by TypeID. Its value decides whether
        /// zero shift and static pressure zero checks apply at all.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        public List<PressureSensorType> PressureSensorTypeList
        {
            get
            {
                return _PressureSensorTypeList;
            }
            set
            {
                SetPropertyValue(ref _PressureSensorTypeList, value, "PressureSensorTypeList");
            }
        }

        /// <summary>
        /// Fixed resolution choices filled in the constructor; changing the selection triggers
        /// ResolutionSelectionChanged.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        public ObservableCollection<double> ResolutionList
        {
            get
            {
                return _ResolutionList;
            }
            set
            {
                SetPropertyValue(ref _ResolutionList, value, "ResolutionList");
            }
        }

        /// <summary>
        /// Set true when a loaded record already has no-pass text. Calculate also sets it, to the
        /// same value as IsShowNoPassExpander.
        /// </summary>
        private bool _IsShowNoPassContent;
        public bool IsShowNoPassContent
        {
            get
            {
                return _IsShowNoPassContent;
            }
            set
            {
                SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent");
            }
        }

        /// <summary>
        /// Calculate shows the no-pass expander when no-pass text exists or IsEditNoPassContent is
        /// set. InitilizeProfile and NewCalibration hide it again, because rebuilt or fresh data
        /// has no result yet.
        /// </summary>
        private bool _IsShowNoPassExpander;
        public bool IsShowNoPassExpander
        {
            get
            {
                return _IsShowNoPassExpander;
            }
            set
            {
                SetPropertyValue(ref _IsShowNoPassExpander, value, "IsShowNoPassExpander");
            }
        }

        /// <summary>
        /// InitialTestItem sets this from whether the configured AppearanceCheck item is
        /// InCalibration for the current service condition.
        /// </summary>
        private Visibility _IsShowApperanceCheck;
        public Visibility IsShowApperanceCheck
        {
            get
            {
                return _IsShowApperanceCheck;
            }
            set
            {
                SetPropertyValue(ref _IsShowApperanceCheck, value, "IsShowApperanceCheck");
            }
        }

        /// <summary>
        /// Fixed display text for the first appearance check item. It is a literal and is never
        /// changed by the code.
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get
            {
                return "1.新制造的压力计结构坚固，外露件的镀层、涂层应光洁，不应有剥脱、划痕。\r\n2.开关、旋（按）钮等功能键及接（插）件应完好牢固。\r\n3.使用中和修理后的压力计不应有影响其计量性能的缺失。";
            }
        }

        /// <summary>
        /// Fixed display text for the second appearance check item.
        /// </summary>
        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                return "1.压力计的铭牌上或适当位置上应标明产品名称、型号、规格、测量范围、准确度等级、\r\n2.制造单位、出厂编号、制造年月、制造计量器具许可证的标记（编号）等信息，并清晰可辨。";
            }
        }

        /// <summary>
        /// Fixed display text for the third appearance check item.
        /// </summary>
        public string ApperanceCheckMsgThirdItem
        {
            get
            {
                return "1.用于差压测量的压力计压力输入端口处应有高压(H)、低压(L)的标志。";
            }
        }

        /// <summary>
        /// Fixed display text for the fourth appearance check item.
        /// </summary>
        public string ApperanceCheckMsgFourthItem
        {
            get
            {
                return "1.用于绝压测量的压力计应有绝压的标志或符号。";
            }
        }

        /// <summary>
        /// Fixed display text for the fifth appearance check item. InitialTestItem defaults five
        /// IsPass flags on the test data to Pass together with the overall appearance result.
        /// </summary>
        public string ApperanceCheckMsgFifthItem
        {
            get
            {
                return "1.数字显示应笔画齐全，不应出现缺笔画的现象。";
            }
        }

        /// <summary>
        /// Set by InitialTestItem from the configured InsulationResistance item, using the same
        /// rule as the appearance check.
        /// </summary>
        private Visibility _IsShowInsulationResistance;
        public Visibility IsShowInsulationResistance
        {
            get
            {
                return _IsShowInsulationResistance;
            }
            set
            {
                SetPropertyValue(ref _IsShowInsulationResistance, value, "IsShowInsulationResistance");
            }
        }

        /// <summary>
        /// Display text only. Nothing in this class compares a measured value against the limit it
        /// states.
        /// </summary>
        public string InsulationResistanceMsgItem
        {
            get
            {
                return "绝缘电阻需大于20MΩ";
            }
        }

        /// <summary>
        /// Collapsed for sensor types G and A. When it is not Visible,
        /// SetDataToStaticPressureZeroValue returns without touching the test data.
        /// </summary>
        private Visibility _IsShowStaticPressureZero;
        public Visibility IsShowStaticPressureZero
        {
            get
            {
                return _IsShowStaticPressureZero;
            }
            set
            {
                SetPropertyValue(ref _IsShowStaticPressureZero, value, "IsShowStaticPressureZero");
            }
        }

        /// <summary>
        /// Three text values typed for the as-found data. SetDataToStaticPressureZeroValue parses
        /// them into AsFoundData.StaticPressureZeroValueList in first, second, third order.
        /// </summary>
        private JJG875_2005StaticPressureZeroItemData _AsFoundStaticPressureZeroValues;
        public JJG875_2005StaticPressureZeroItemData AsFoundStaticPressureZeroValues
        {
            get { return _AsFoundStaticPressureZeroValues; }
            set { SetPropertyValue(ref _AsFoundStaticPressureZeroValues, value, "AsFoundStaticPressureZeroValues"); }
        }

        /// <summary>
        /// As-left counterpart of the static pressure zero texts, written into AsLeftData.
        /// </summary>
        private JJG875_2005StaticPressureZeroItemData _AsLeftStaticPressureZeroValues;
        public JJG875_2005StaticPressureZeroItemData AsLeftStaticPressureZeroValues
        {
            get { return _AsLeftStaticPressureZeroValues; }
            set { SetPropertyValue(ref _AsLeftStaticPressureZeroValues, value, "AsLeftStaticPressureZeroValues"); }
        }

        /// <summary>
        /// Collapsed for sensor type A, or when ZeroShift is not configured as InCalibration. It
        /// also gates SetDataToZeroShiftValue.
        /// </summary>
        private Visibility _IsShowZeroShift;
        public Visibility IsShowZeroShift
        {
            get
            {
                return _IsShowZeroShift;
            }
            set
            {
                SetPropertyValue(ref _IsShowZeroShift, value, "IsShowZeroShift");
            }
        }

        /// <summary>
        /// Five text values for the as-found zero shift readings, parsed in order into
        /// AsFoundData.ZeroShiftValueList.
        /// </summary>
        private JJG875_2005ZeroShiftItemData _AsFoundZeroShiftValues;
        public JJG875_2005ZeroShiftItemData AsFoundZeroShiftValues
        {
            get { return _AsFoundZeroShiftValues; }
            set { SetPropertyValue(ref _AsFoundZeroShiftValues, value, "AsFoundZeroShiftValues"); }
        }

        /// <summary>
        /// As-left counterpart of the zero shift texts.
        /// </summary>
        private JJG875_2005ZeroShiftItemData _AsLeftZeroShiftValues;
        public JJG875_2005ZeroShiftItemData AsLeftZeroShiftValues
        {
            get { return _AsLeftZeroShiftValues; }
            set { SetPropertyValue(ref _AsLeftZeroShiftValues, value, "AsLeftZeroShiftValues"); }
        }

        /// <summary>
        /// Always set true by InitialTestItem, because reading error is tested for every gauge.
        /// </summary>
        private bool _IsShowReadingError;
        public bool IsShowReadingError
        {
            get
            {
                return _IsShowReadingError;
            }
            set
            {
                SetPropertyValue(ref _IsShowReadingError, value, "IsShowReadingError");
            }
        }

        /// <summary>
        /// Follows the configured Stability item, using the same rule as hysteresis.
        /// </summary>
        private bool _IsShowStabilityError;
        public bool IsShowStabilityError
        {
            get
            {
                return _IsShowStabilityError;
            }
            set
            {
                SetPropertyValue(ref _IsShowStabilityError, value, "IsShowStabilityError");
            }
        }

        /// <summary>
        /// Follows the configured HysteresisError item: shown only when that item's selected status
        /// is InCalibration.
        /// </summary>
        private bool _IsShowHysteresisError;
        public bool IsShowHysteresisError
        {
            get
            {
                return _IsShowHysteresisError;
            }
            set
            {
                SetPropertyValue(ref _IsShowHysteresisError, value, "IsShowHysteresisError");
            }
        }
        #endregion

        #region 命令

        /// <summary>
        /// Every command is assigned once in the constructor. The private setters keep bound views
        /// from swapping them out.
        /// </summary>
        public IDelegateCommand ActivateCommand
        {
            get;
            private set;
        }

        public IDelegateCommand PressureSensorTypeSelectionChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ResolutionSelectionChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand ServiceConditionSelectionChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand RangeTextChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand RangeUnitSelectionChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand AccuracySelectionChangedCommand
        {
            get;
            private set;
        }

        public IDelegateCommand StaticPressureUnitChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Opens the dialog in GetCalibrationDataLastTime that pulls averages from an earlier
        /// record.
        /// </summary>
        public IDelegateCommand GetCalibrationDataLastTimeCommand
        {
            get;
            private set;
        }
        #endregion

        #region 方法

        /// <summary>
        /// 此检定项目对应的“检定记录类”,重写此方法初始化“检定记录类”
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Everything after the base call reads and writes CalRecord, not the record parameter.
            base.InitializeCalibrationRecord(record);

            //UUT信息部分
            CalRecord.UUTInfo = new DigitalPressureGaugeInfo();

            CalRecord.AsFoundData = new JJG875_2005_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            // InitializeData reads DataType from the data it is given and copies it onto the
            // rebuilt object. Without this line the rebuilt as-found data would not be marked
            // AsFound.
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // Only when GetLastTimeCalibrationData returns false does a new gauge get these
            // defaults: empty name and factory number, an empty device list, the configured UUT
            // type, the first accuracy, work medium and sensor type, and a 0 to 100 kPa range.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;

                DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
                if ((ServiceConditionList != null) && (ServiceConditionList.Count > 0))
                {
                    // The default service condition is looked up in the list by ID. FirstOrDefault
                    // yields null when that ID is not in the list.
                    dinfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }

                if ((AccuracyList != null) && (AccuracyList.Count > 0))
                {
                    dinfo.Accuracy = AccuracyList[0];
                }

                if ((WorkMediumList != null) && (WorkMediumList.Count > 0))
                {
                    dinfo.WorkMeidum = WorkMediumList[0];
                }

                if ((PressureSensorTypeList != null) && (PressureSensorTypeList.Count > 0))
                {
                    dinfo.SensorType = PressureSensorTypeList[0];
                }

                // The default range is 0 to 100 kPa. Range.Unit follows the lower bound's unit,
                // matching CreateByCalibrationRecord and RangeUnitSelectionChanged.
                dinfo.Range.Down.P = 0;
                dinfo.Range.Down.Unit = PressureUnit.kPa;
                dinfo.Range.Up.P = 100;
                dinfo.Range.Up.Unit = PressureUnit.kPa;
                dinfo.Range.Unit = dinfo.Range.Down.Unit;
            }

            // A new record never starts in a degraded state, even if its gauge data came from an
            // earlier record. A non-null OriginalAccuracy is what marks a degraded record when it
            // is reopened.
            var temp_digitalinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            temp_digitalinfo.OriginalAccuracy = null;

            //检定信息部分
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            // Each configured industry norm is wrapped in a SerializableIndustryNorm. The first
            // one then supplies the record's norm code and name.
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm s = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(s);
            }
            if ((CalRecord.CalibrationInfo.IndustryNormList != null) && (CalRecord.CalibrationInfo.IndustryNormList.Count > 0))
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            DigitalPressureGaugeInfo dpi = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            // Rebuilds the accuracy entries from the current global settings, so a new record only
            // offers configured accuracies.
            InitializeAccuracyList();

            // An empty work medium falls back to the first list entry, as
            // CreateByCalibrationRecord also does.
            if (string.IsNullOrEmpty(dpi.WorkMeidum)) dpi.WorkMeidum = WorkMediumList[0];

            // Re-points the accuracy to the entry with the same FSPercent. If none matches,
            // FirstOrDefault leaves null, and the next block falls back to the first entry.
            // Example: a stored 0.25 with configured entries 0.05 and 0.1 ends up as 0.05.
            if (dpi.Accuracy != null)
            {
                dpi.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ?
                  AccuracyList.Where(t => t.FSPercent == dpi.Accuracy.FSPercent).FirstOrDefault() : dpi.Accuracy;
            }

            if (dpi.Accuracy == null)
            {
                dpi.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ? AccuracyList[0] : dpi.Accuracy;
            }

            // Runs only after range and accuracy are settled. InitializeData at 564 turns
            // dpi.Resolution into UUTDecimalDigits, so this call must come first.
            dpi.GetResolution();

            // The default service condition object is set here, overriding any value chosen above.
            // FormLoad later swaps it for the list entry with the same ID.
            dpi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            //序号
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                // When plugin numbering is off, the record number comes from the serial number
                // store for this UUT class, type and name. A null result leaves the record number
                // empty.
                SerialNumber = SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID, CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, CalRecord.UUTInfo.UUTName, true);
                if (SerialNumber != null)
                    CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                // With plugin numbering enabled, the plugin helper supplies the record number for
                // the UUT type.
                CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(CalRecord.UUTConfiguration.CurrentUUTType);
            }

            CalRecord.CalibrationInfo.CertificateNo = "";
            // The due date below is derived from this calibration date.
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            // Must run before the due date line. That line reads CalIntervalValue.Value, which
            // throws on an empty nullable, and also reads CalIntervalDateTypeObject.
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            // Fills the environment fields of CalibrationInfo through GlobalDAO.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.DigitalPressureGauge.WordsOfCertificate;
            // The logged-in user becomes the verifier. The audit and upload fields below are
            // reset, so the new record starts unaudited and not uploaded.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            // The lab info is the logged-in verifier's default laboratory.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // Copies the full item list from the UUT configuration. CalibrationItemConfig is
            // therefore non-null from here on, so InitialTestItem filters this copy instead of
            // making its own.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // The business type follows the record's JJGCalibrationMode flag: calibration when
            // set, verification otherwise.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            // The full rebuild recomputes the profile from dpi, clears the as-found zero holders,
            // creates the set-point rows and sets the shown test items. It depends on the
            // resolution, the item config and the DataType prepared above.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // The command objects capture this CalRecord and the injected window service, so they
            // are rebuilt for each record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);

            // The new-record title is set last, after the record is fully prepared.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWDIGITALGAUGECALRECORD");
        }


        /// <summary>
        /// 根据检定记录新建的时候要调用此方法
        /// </summary>
        /// <param name="record">检定记录</param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // 手工录入为false，操作为修改为true
            IsNew = false;
            // A loaded record gets the edit title. IsNew is false, so RedoInitializeTestData
            // leaves its stored data alone when gauge fields change.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITDIGITALGAUGECALRECORD");
            // The given record becomes CalRecord directly; no copy is made here.
            CalRecord = record;

            // Records saved without a test configuration get a minimal one. It lists only this
            // record, points at its UUT configuration and type, and has an empty base profile, so
            // later reads of TestConfiguration find an object.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // A record whose business type is Unknow is treated as verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            // The first stored industry norm again supplies the displayed norm code and name.
            if ((CalRecord.CalibrationInfo.IndustryNormList != null) && (CalRecord.CalibrationInfo.IndustryNormList.Count > 0))
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // All of the following assumes the record's UUTInfo is a DigitalPressureGaugeInfo with
            // non-null Accuracy, ServiceCondition and SensorType.
            DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            // A stored accuracy whose FS percent is not in the global settings is appended to
            // AccuracyList, so the record can still show it. Example: settings 0.05 and 0.1 with a
            // stored 0.2 gives three entries, and the loop at 617 then selects the new 0.2 entry.
            if (!GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.Contains(dinfo.Accuracy.FSPercent))
            {
                PressureAccuracy pa = new PressureAccuracy();
                pa.FSPercent = dinfo.Accuracy.FSPercent;
                pa.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(pa);
            }

            // The bound Unit objects are rebuilt from the stored SUnit strings of each bound. The
            // range unit then follows the lower bound.
            dinfo.Range.Down.Unit = Unit.GetUnit((CalRecord.UUTInfo as DigitalPressureGaugeInfo).Range.Down.SUnit);
            dinfo.Range.Up.Unit = Unit.GetUnit((CalRecord.UUTInfo as DigitalPressureGaugeInfo).Range.Up.SUnit);
            dinfo.Range.Unit = dinfo.Range.Down.Unit;

            // Selects the list entry by FSPercent so the combo box matches by reference. It stops
            // at the first match, and leaves the stored object if nothing matches.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (dinfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    dinfo.Accuracy = AccuracyList[i];
                    break;
                }
            }

            // The service condition is matched by ID in the same way. The stored object stays if
            // no entry has that ID.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (dinfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    dinfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }

            // An Unknown service condition is replaced by the list entry carrying the default
            // condition's ID. This can be null if that ID is absent.
            if (dinfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                dinfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            if (string.IsNullOrEmpty(dinfo.WorkMeidum)) dinfo.WorkMeidum = WorkMediumList[0];

            // A stored OriginalAccuracy means this record was degraded when saved. Showing the
            // cancel option lets CancelDegrade restore the stored original.
            if (dinfo.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }

            // Sensor type is matched by TypeID so the selector refers to a list entry.
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (dinfo.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    dinfo.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            string message = null;
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                // The stored as-found data is converted into JJG875_2005_TestData for the current
                // UUT configuration. Its UUTInfo is set to the record's gauge info before the
                // conversion.
                CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG875_2005_TransformTestData(CalRecord.AsFoundData, CalRecord.UUTConfiguration, out message);
                CalRecord.CalibrationInfo.IsCalculation = true;

                JJG875_2005_TestData d = CalRecord.AsFoundData as JJG875_2005_TestData;
                // The text fields are filled only from a list of exactly three values. A NaN entry
                // becomes an empty field; any other value becomes its default ToString text.
                if (d.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.NotCalibration ||
                    d.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Unknown)
                {
                    if ((d.StaticPressureZeroValueList != null) && (d.StaticPressureZeroValueList.Count == 3))
                    {
                        if (double.IsNaN(d.StaticPressureZeroValueList[0])) AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = "";
                        else AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = d.StaticPressureZeroValueList[0].ToString();
                        if (double.IsNaN(d.StaticPressureZeroValueList[1])) AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = "";
                        else AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = d.StaticPressureZeroValueList[1].ToString();
                        if (double.IsNaN(d.StaticPressureZeroValueList[2])) AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = "";
                        else AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = d.StaticPressureZeroValueList[2].ToString();
                    }
                }
                // Zero shift text fields are filled only from a list of exactly five values, with
                // NaN shown as empty.
                if (d.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration ||
                   d.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Unknown)
                {
                    if ((d.ZeroShiftValueList != null) && (d.ZeroShiftValueList.Count == 5))
                    {
                        if (double.IsNaN(d.ZeroShiftValueList[0])) AsFoundZeroShiftValues.FirstZeroShiftValue = "";
                        else AsFoundZeroShiftValues.FirstZeroShiftValue = d.ZeroShiftValueList[0].ToString();
                        if (double.IsNaN(d.ZeroShiftValueList[1])) AsFoundZeroShiftValues.SecondZeroShiftValue = "";
                        else AsFoundZeroShiftValues.SecondZeroShiftValue = d.ZeroShiftValueList[1].ToString();
                        if (double.IsNaN(d.ZeroShiftValueList[2])) AsFoundZeroShiftValues.ThirdZeroShiftValue = "";
                        else AsFoundZeroShiftValues.ThirdZeroShiftValue = d.ZeroShiftValueList[2].ToString();
                        if (double.IsNaN(d.ZeroShiftValueList[3])) AsFoundZeroShiftValues.FourthZeroShiftValue = "";
                        else AsFoundZeroShiftValues.FourthZeroShiftValue = d.ZeroShiftValueList[3].ToString();
                        if (double.IsNaN(d.ZeroShiftValueList[4])) AsFoundZeroShiftValues.FifthZeroShiftValue = "";
                        else AsFoundZeroShiftValues.FifthZeroShiftValue = d.ZeroShiftValueList[4].ToString();
                    }
                }
            }

            // The same conversion and text filling as above, but for the as-left data and the
            // AsLeft holders.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG875_2005_TransformTestData(CalRecord.AsLeftData, CalRecord.UUTConfiguration, out message);
                CalRecord.CalibrationInfo.IsCalculation = true;

                JJG875_2005_TestData d = CalRecord.AsLeftData as JJG875_2005_TestData;
                if (d.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.NotCalibration ||
                    d.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Unknown)
                {
                    if ((d.StaticPressureZeroValueList != null) && (d.StaticPressureZeroValueList.Count == 3))
                    {
                        if (double.IsNaN(d.StaticPressureZeroValueList[0])) AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = "";
                        else AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = d.StaticPressureZeroValueList[0].ToString();
                        if (double.IsNaN(d.StaticPressureZeroValueList[1])) AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = "";
                        else AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = d.StaticPressureZeroValueList[1].ToString();
                        if (double.IsNaN(d.StaticPressureZeroValueList[2])) AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = "";
                        else AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = d.StaticPressureZeroValueList[2].ToString();
                    }
                }
                if (d.TestItemOfZeroShift != CalibrationRecordTestItemStatus.NotCalibration ||
                   d.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Unknown)
                {
                    if ((d.ZeroShiftValueList != null) && (d.ZeroShiftValueList.Count == 5))
                    {
                        if (double.IsNaN(d.ZeroShiftValueList[0])) AsLeftZeroShiftValues.FirstZeroShiftValue = "";
                        else AsLeftZeroShiftValues.FirstZeroShiftValue = d.ZeroShiftValueList[0].ToString();
                        if (double.IsNaN(d.ZeroShiftValueList[1])) AsLeftZeroShiftValues.SecondZeroShiftValue = "";
                        else AsLeftZeroShiftValues.SecondZeroShiftValue = d.ZeroShiftValueList[1].ToString();
                        if (double.IsNaN(d.ZeroShiftValueList[2])) AsLeftZeroShiftValues.ThirdZeroShiftValue = "";
                        else AsLeftZeroShiftValues.ThirdZeroShiftValue = d.ZeroShiftValueList[2].ToString();
                        if (double.IsNaN(d.ZeroShiftValueList[3])) AsLeftZeroShiftValues.FourthZeroShiftValue = "";
                        else AsLeftZeroShiftValues.FourthZeroShiftValue = d.ZeroShiftValueList[3].ToString();
                        if (double.IsNaN(d.ZeroShiftValueList[4])) AsLeftZeroShiftValues.FifthZeroShiftValue = "";
                        else AsLeftZeroShiftValues.FifthZeroShiftValue = d.ZeroShiftValueList[4].ToString();
                    }
                }
            }

            // Stored no-pass text opens its display area straight away.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;

            // Commands are rebuilt around the loaded record, using the same View key as for a new
            // record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, this.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, this.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// 任务窗体Loading
        /// </summary>
        public override void FormLoad()
        {
            // dinfo is null if the UUT info is not a DigitalPressureGaugeInfo; the re-pointing
            // below is skipped in that case.
            DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            // Both data sets get the current global accuracy grades. The HasValue flags record
            // which of as-found and as-left exist.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else IsAsFoundDataHasValue = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else IsAsLeftDataHasValue = false;


            if (dinfo != null)
            {
                // Each selection is re-pointed to the list entry with the same key before
                // base.FormLoad runs. A stored value with no matching entry becomes null.
                dinfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == dinfo.ServiceCondition.ID).FirstOrDefault();
                dinfo.Accuracy = AccuracyList.Where(t => t.FSPercent == dinfo.Accuracy.FSPercent).FirstOrDefault();
                dinfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == dinfo.SensorType.TypeID).FirstOrDefault();
            }

            // Order matters here. The base load runs after the re-pointing, and then test items
            // and zero text fields are refreshed for both data sets. InitialTestItem and
            // InitialZeroData both ignore a missing data set.
            base.FormLoad();

            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

            // InitialZeroData reads indexes 0 to 2 of StaticPressureZeroValueList and 0 to 4 of
            // ZeroShiftValueList. The stored lists must hold at least that many values when the
            // view loads.
            InitialZeroData(CalRecord.AsFoundData, AsFoundStaticPressureZeroValues, AsFoundZeroShiftValues);
            InitialZeroData(CalRecord.AsLeftData, AsLeftStaticPressureZeroValues, AsLeftZeroShiftValues);
        }

        /// <summary>
        /// 计算处理数据
        /// </summary>
        /// <returns></returns>
        public override bool Calculate(bool isShowMessage)
        {
            // The typed zero readings are pushed into the test data first, so the base calculation
            // works on the current text, not on values from an earlier run.
            SetDataToStaticPressureZeroValue();
            SetDataToZeroShiftValue();
            bool result = base.Calculate(isShowMessage);
            if (result)
            {
                // The no-pass area opens after a successful calculation when no-pass text exists
                // or the user is editing it.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || IsEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;

                TestDataBase data;
                // When both data sets exist, the as-left data decides whether degrading is
                // offered.
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as JJG875_2005_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as JJG875_2005_TestData;
                }

                // IsShowDegrade is true when the chosen data fails its calculated check. Degrade
                // reads this flag after each trial calculation.
                IsShowDegrade = !data.GetIsDataCalcPass();
            }

            return result;
        }

        /// <summary>
        /// 降等级
        /// </summary>
        public override void Degrade()
        {
            // The current accuracy is saved first, so CancelDegradeNotSave can put it back if the
            // user rejects the result or no entry passes.
            DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            dinfo.OriginalAccuracy = dinfo.Accuracy;
            // Each pass compares by reference: when Accuracy equals entry i it moves to entry i+1,
            // then recalculates. Example: entries 0.05, 0.1, 0.2, 0.5 and current 0.1. Pass 0
            // recalculates unchanged, pass 1 tries 0.2, pass 2 tries 0.5, and the loop ends before
            // index 3.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (dinfo.Accuracy == AccuracyList[i])
                {
                    dinfo.Accuracy = AccuracyList[i + 1];
                }

                // The silent calculation refreshes IsShowDegrade, which tells whether the trial
                // accuracy passes.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    // On success the user confirms the new accuracy. Yes keeps it and hides the
                    // degrade option; any other answer restores the original through
                    // CancelDegradeNotSave, which recalculates.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), dinfo.Accuracy))
                        == MessageBoxResult.Yes)
                    {
                        IsShowDegrade = false;
                    }
                    else
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    return;
                }
            }

            // Reached when no later accuracy made the data pass. The user is informed and the
            // original accuracy is restored and recalculated.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降等级
        /// </summary>
        public override void CancelDegrade()
        {
            // The accuracy is restored and recalculated before the base cancel step runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Puts the saved accuracy back, clears the saved copy, hides the cancel option and
        /// recalculates silently. Degrade uses it for rejected or failed attempts, and
        /// CancelDegrade runs it before the base step.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            dinfo.Accuracy = dinfo.OriginalAccuracy;
            dinfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 新检定
        /// </summary>
        public override void NewCalibration()
        {
            // After the base resets the record, the no-pass area is hidden and the mode is taken
            // from the global calibration-mode setting.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        public override void NewCalibrationProfile()
        {
            // Returns without changes when there is no test data or no UUT info. Otherwise a clone
            // of the current profile is handed to UUTCalProfileHelper.
            if (CalRecord.TestData == null)
                return;
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            Cal2.DomainModel.UUT uutInfo = CalRecord.UUTInfo.ConvertToUUT();
            UUTCalProfileHelper calProfileHelper = new UUTCalProfileHelper(uutInfo, profile, true);
            // Only an IsOK result from the helper replaces the profile. Otherwise nothing is
            // changed.
            if (!calProfileHelper.IsOK)
                return;
            profile = calProfileHelper.Profile;
            // The data is marked as not calculated, because the set-point rows are about to be
            // rebuilt.
            this.CalRecord.CalibrationInfo.IsCalculation = false;
            // Both data sets receive the same profile object, and each gets fresh set-point rows
            // through InitilizeProfile.
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.Profile = profile;
                InitilizeProfile(CalRecord.AsLeftData);
            }
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.Profile = profile;
                InitilizeProfile(CalRecord.AsFoundData);
            }
        }

        public void GetCalibrationDataLastTime()
        {
            // The dialog is built from the current gauge and profile so the user can pick an
            // earlier record. Only a true result (not false or null) loads it.
            GetLastTimePressureDataViewModel vm = new GetLastTimePressureDataViewModel(CalRecord.UUTInfo, CalRecord.TestData.Profile);
            bool? ok = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_DataCenter_GetLastTimePressureData", vm);
            if (ok != null && ok.Value)
            {
                // The chosen view row is turned into a full CalibrationRecord. Its test data is
                // read as JJG875_2005_TestData and used as the source for last-time values in both
                // current data sets.
                CalibrationRecord cr = CalibrationDataDAO.CreateCalibrationRecord(CalibrationDataDAO.GetCalibrationDataByCalibrationDataView(vm.CalibrationDataView));
                JJG875_2005_TestData TestData = cr.TestData as JJG875_2005_TestData;
                InitialCalibrationDataLastTime(TestData, CalRecord.AsFoundData);
                InitialCalibrationDataLastTime(TestData, CalRecord.AsLeftData);
            }
        }

        private void InitializeAccuracyList()
        {
            // Builds a fresh collection with one VerificationLevel entry per configured FS
            // percent, keeping the settings' order. Any entry appended by
            // CreateByCalibrationRecord is discarded.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] temp = GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < temp.Length; i++)
            {
                PressureAccuracy pa = new PressureAccuracy();
                pa.FSPercent = temp[i];
                pa.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(pa);
            }
        }

        /// <summary>
        /// 初始化数据，在切换检定状态的时候应该调用
        /// </summary>
        /// <param name="data">之前的数据（在切换检定状态的时候）</param>
        /// <param name="initialAllInfo">是否初始化之前的数据信息（在切换检定状态的时候）</param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The configuration profile is recomputed from the current gauge info on every call,
            // even when data is null.
            DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(dinfo);

            if (data != null)
            {
                // The data type is saved before a possible rebuild and restored onto whichever
                // object is returned.
                TestDataType temp = data.DataType;
                if (initialAllInfo)
                {
                    // With initialAllInfo the data is replaced by a new instance, which discards
                    // entered readings. Without it the existing object keeps its rows and values.
                    data = new JJG875_2005_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                }
                data.DataType = temp;
                // The reference value carries one more decimal than the UUT reading. For example,
                // 2 UUT digits give 3 reference digits.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(dinfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.DigitalPressureGauge.Accuracy;
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                // Only a full reinitialization clears the zero holders, rebuilds the set-point
                // rows and re-evaluates the shown test items. A partial one refreshes digits,
                // grades and result only.
                if (initialAllInfo)
                {
                    if (data == CalRecord.AsFoundData)
                    {
                        AsFoundStaticPressureZeroValues.Clear();
                        AsFoundZeroShiftValues.Clear();
                    }
                    else
                    {
                        AsLeftStaticPressureZeroValues.Clear();
                        AsLeftZeroShiftValues.Clear();
                    }

                    // 检定数据应该初始化的东西
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// 新建检定数据
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // Builds a complete new data set in the same way as a full InitializeData, but also
            // assigns the profile directly and leaves the zero holders untouched.
            DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            this.CalRecord.TestConfiguration.Profile = InitializeProfile(dinfo);

            TestDataBase testData = new JJG875_2005_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            testData.DataType = dataType;
            testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(dinfo.Resolution);
            testData.ReferenceDecimalDigits = testData.UUTDecimalDigits + 1;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testData.Profile = CalRecord.TestConfiguration.Profile;

            // Set-point rows and test item visibility are prepared before the new data is
            // returned.
            InitilizeProfile(testData);
            InitialTestItem(testData);

            return testData;
        }

        private void InitialTestItem(TestDataBase testdata)
        {
            // A missing data set is ignored, so callers can pass AsLeftData or AsFoundData without
            // checking.
            if (testdata == null)
                return;

            DigitalPressureGaugeInfo dialInfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;

            ObservableCollection<CalibrationItem> itemconfig = new ObservableCollection<CalibrationItem>();
            // When the record has no item config yet, the UUT configuration's items for the
            // current service condition are stored on the record. The binary serialize and
            // deserialize round trip gives the record its own objects, separate from the
            // configuration's.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                itemconfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = Cal2.Util.SerializerFactory.BinaryDeserialize(null, Cal2.Util.SerializerFactory.BinarySerialize(itemconfig)) as ObservableCollection<CalibrationItem>;
            }
            else itemconfig = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            // d is assumed to be JJG875_2005_TestData for every status written below.
            JJG875_2005_TestData d = testdata as JJG875_2005_TestData;

            #region 外观、绝缘（是否需要判断报检）
            CalibrationRecordTestItemStatus iRecordTestItemState = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem ai = null;

            // 目测检查
            ai = itemconfig.Where(t => t.Code == "AppearanceCheck").FirstOrDefault();
            // Common rule for each check: it is shown only if its configured item is
            // InCalibration. A new record, or a stored status that is neither Pass nor UnPass,
            // then gets a default. A hidden check takes its configured status, or NotCalibration
            // if it is not configured.
            if ((ai != null) && ai.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowApperanceCheck = Visibility.Visible;
                // For appearance the default is Pass for the overall result and all five
                // sub-items, so the user only marks failures.
                if (IsNew || ((d.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass) &&
                    (d.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass)))
                {
                    d.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
                    d.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    d.IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                    d.IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                    d.IsPassFourthItem = CalibrationRecordTestItemStatus.Pass;
                    d.IsPassFifthItem = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowApperanceCheck = Visibility.Collapsed;
                d.TestItemOfAppearanceCheck = ai == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(ai.SelectedStatus.StatusID);
            }

            //绝缘电阻和耐压处理
            ai = itemconfig.Where(t => t.Code == "InsulationResistance").FirstOrDefault();
            // Insulation resistance follows the same rule, and its default is also Pass.
            if ((ai != null) && ai.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowInsulationResistance = Visibility.Visible;
                if (IsNew || ((d.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass) &&
                    (d.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass)))
                {
                    d.IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                    d.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowInsulationResistance = Visibility.Collapsed;
                d.TestItemOfInsulationResistance = ai == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(ai.SelectedStatus.StatusID);
            }

            // Gauges of sensor type A never get the zero shift check, whatever the item config
            // says.
            if (dialInfo.SensorType == PressureSensorType.A)
            {
                IsShowZeroShift = Visibility.Collapsed;
                d.TestItemOfZeroShift = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                //零点偏移
                ai = itemconfig.Where(t => t.Code == "ZeroShift").FirstOrDefault();
                // For other sensor types, zero shift follows the common rule, but its default is
                // InCalibration because readings must still be entered.
                if ((ai != null) && ai.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsShowZeroShift = Visibility.Visible;
                    if (IsNew || ((d.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Pass) &&
                        (d.TestItemOfZeroShift != CalibrationRecordTestItemStatus.UnPass)))
                    {
                        d.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsShowZeroShift = Visibility.Collapsed;
                    d.TestItemOfZeroShift = ai == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(ai.SelectedStatus.StatusID);
                }
            }

            // Sensor types G and A never get the static pressure zero check. Only other types
            // consult the StaticPressureZero item.
            if (dialInfo.SensorType == PressureSensorType.G || dialInfo.SensorType == PressureSensorType.A)
            {
                IsShowStaticPressureZero = Visibility.Collapsed;
                d.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                //静压零位影响检查
                ai = itemconfig.Where(t => t.Code == "StaticPressureZero").FirstOrDefault();
                // Static pressure zero follows the common rule, with InCalibration as its default.
                if ((ai != null) && ai.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    IsShowStaticPressureZero = Visibility.Visible;
                    if (IsNew || ((d.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.Pass) &&
                        (d.TestItemOfStaticPressureZero != CalibrationRecordTestItemStatus.UnPass)))
                    {
                        d.TestItemOfStaticPressureZero = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    IsShowStaticPressureZero = Visibility.Collapsed;
                    d.TestItemOfStaticPressureZero = ai == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(ai.SelectedStatus.StatusID);
                }
            }
            #endregion

            #region 示值误差
            //示值误差
            d.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            // Reading error is always required and shown, regardless of the item config.
            IsShowReadingError = true;
            #endregion

            #region 回程误差
            //回程误差
            ai = itemconfig.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            // Hysteresis follows the common rule, with InCalibration as its default.
            if ((ai != null) && ai.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowHysteresisError = true;
                if (IsNew || ((d.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass) &&
                    (d.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)))
                {
                    d.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowHysteresisError = false;
                d.TestItemOfHysteresisError = ai == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(ai.SelectedStatus.StatusID);
            }
            #endregion

            #region 稳定性误差
            //稳定性误差
            ai = itemconfig.Where(t => t.Code == "Stability").FirstOrDefault();
            // Stability follows the common rule, with InCalibration as its default.
            if ((ai != null) && ai.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowStabilityError = true;
                if (IsNew || ((d.TestItemOfStability != CalibrationRecordTestItemStatus.Pass) &&
                    (d.TestItemOfStability != CalibrationRecordTestItemStatus.UnPass)))
                {
                    d.TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                IsShowStabilityError = false;
                d.TestItemOfStability = ai == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(ai.SelectedStatus.StatusID);
            }
            #endregion
        }


        /// <summary>
        /// 初始化方案
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(DigitalPressureGaugeInfo pInfo)
        {
            // A PressureCalibrationProfile already on the test data is reused and changed in
            // place: it gets the gauge's range and newly divided set points. Data sets holding
            // that same profile see the change.
            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && CalRecord.TestData.Profile is PressureCalibrationProfile)
            {
                profile = CalRecord.TestData.Profile as PressureCalibrationProfile;
                profile.Range = pInfo.Range;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            else
            {
                // A new profile is symmetric with three negative points. Its set-point count
                // depends on accuracy: FSPercent of 0.1 or more uses the ZeroPointOne setting, and
                // below that the ZeroPointZeroFive setting. For example, 0.25 takes the first and
                // 0.05 the second. Accuracy must be non-null here.
                profile.Range = pInfo.Range;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                if (pInfo.Accuracy.FSPercent >= 0.1) profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointOneAccuracySetPointNumber;
                else profile.SetPointNumber = GlobalParam.Instance.DigitalPressureGauge.ZeroPointZeroFiveAccuracySetPointNumber;
                profile.NegativeSetPointNumber = 3;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            return profile;
        }


        /// <summary>
        /// 初始化方案
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // Any previous rows are discarded. The test result goes back to InCalibration, because
            // the new rows hold no readings.
            JJG875_2005_TestData jjg875data = data as JJG875_2005_TestData;
            jjg875data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            jjg875data.PressureData = new ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
            // One row is created per set point in each cycle. Sequence numbers restart at 1 in
            // every cycle, and CycleIndex is zero-based. For example, 2 cycles of 6 points give 12
            // rows numbered 1 to 6 twice, with CycleIndex 0 and 1.
            for (int j = 0; j < data.Profile.Cycles; j++)
            {
                for (int i = 0; i < data.Profile.Points.Count; i++)
                {
                    RoundTripDigitalPressureGaugeSetPointData item = new RoundTripDigitalPressureGaugeSetPointData();
                    item.TestData = data;
                    item.CalibrationPoint = new CalibrationPointInfo(jjg875data.Profile.Points[i].SetPoint);
                    // Rising and falling reference values both start at the set point, so the
                    // standard column is prefilled.
                    item.AscRefValue = jjg875data.Profile.Points[i].SetPoint;
                    item.DescRefValue = jjg875data.Profile.Points[i].SetPoint;
                    item.SequenceNumber = i + 1;
                    item.CalibrationPoint.SequenceNumber = i + 1;
                    item.CycleIndex = j;
                    jjg875data.PressureData.Add(item);
                }
            }
            // The grouped view must be rebuilt, because PressureData was just replaced.
            InitialBindingPressureData(jjg875data);

            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 重新修正数据
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only unsaved records are rebuilt. For a loaded record, gauge field changes leave its
            // stored data untouched.
            if (IsNew)
            {
                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
                }

                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }
        #endregion

        /// <summary>
        /// 验证检定数据的是否输入相互依赖过的
        /// </summary>
        /// <returns></returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isValid = true;

            // The base checks run first. Each failed rule below appends one localized line of the
            // form field name, not-empty text, "！" and a line break, and all failures are
            // collected before returning.
            isValid = base.ValidBaseInfo(ref errorMessage);
            DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (string.IsNullOrEmpty(dinfo.UUTName))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            if (dinfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") +
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            if (!dinfo.Accuracy.IsValidAccuracy())
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") +
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // The range is rejected if either bound is NaN, the unit is missing, both bounds are
            // at or below 0, or the lower bound is not below the upper. Examples: 0 to 100 passes,
            // -100 to 0 fails, 100 to 100 fails.
            if ((double.IsNaN(dinfo.Range.Down.P) || double.IsNaN(dinfo.Range.Up.P) || dinfo.Range.Down.Unit == null) ||
                ((dinfo.Range.Down.P <= 0 && dinfo.Range.Up.P <= 0) || dinfo.Range.Down.P >= dinfo.Range.Up.P))
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
                 Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // Resolution must be a positive number. NaN, zero and negative values all fail.
            if (double.IsNaN(dinfo.Resolution) || dinfo.Resolution <= 0)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") +
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            if (dinfo.SensorType == PressureSensorType.Unknow)
            {
                isValid = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") +
                Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            return isValid;
        }

        private bool SetDataToStaticPressureZeroValue()
        {
            bool result = true;

            // When the static pressure zero check is hidden, the lists on the test data are left
            // as they are and true is returned.
            if (IsShowStaticPressureZero != Visibility.Visible) return result;

            double temp = double.NaN;
            if (CalRecord.AsFoundData != null)
            {
                JJG875_2005_TestData data = CalRecord.AsFoundData as JJG875_2005_TestData;
                // A new three-entry list is built in fixed order. Text that does not parse adds 0
                // and keeps its text. A parsed value is rounded to UUTDecimalDigits and written
                // back, for example 0.1234 with 2 digits shows as 0.12.
                data.StaticPressureZeroValueList = new ObservableCollection<double>();
                if (double.TryParse(AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue, out temp))
                {
                    data.StaticPressureZeroValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsFoundStaticPressureZeroValues.FirstStaticPressureZeroValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.StaticPressureZeroValueList.Add(0);

                if (double.TryParse(AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue, out temp))
                {
                    data.StaticPressureZeroValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsFoundStaticPressureZeroValues.SecondStaticPressureZeroValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.StaticPressureZeroValueList.Add(0);

                if (double.TryParse(AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue, out temp))
                {
                    data.StaticPressureZeroValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsFoundStaticPressureZeroValues.ThirdStaticPressureZeroValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.StaticPressureZeroValueList.Add(0);

                // Unparseable text adds 0, never NaN. So the result turns false only if a NaN
                // value ends up in the list after rounding.
                if (data.StaticPressureZeroValueList.Contains(double.NaN)) result = false;
            }

            // The same parsing is applied to the as-left texts and data, using the as-left data's
            // own decimal digits.
            if (CalRecord.AsLeftData != null)
            {
                JJG875_2005_TestData data = CalRecord.AsLeftData as JJG875_2005_TestData;
                data.StaticPressureZeroValueList = new ObservableCollection<double>();
                if (double.TryParse(AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue, out temp))
                {
                    data.StaticPressureZeroValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsLeftStaticPressureZeroValues.FirstStaticPressureZeroValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.StaticPressureZeroValueList.Add(0);

                if (double.TryParse(AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue, out temp))
                {
                    data.StaticPressureZeroValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsLeftStaticPressureZeroValues.SecondStaticPressureZeroValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.StaticPressureZeroValueList.Add(0);

                if (double.TryParse(AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue, out temp))
                {
                    data.StaticPressureZeroValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsLeftStaticPressureZeroValues.ThirdStaticPressureZeroValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.StaticPressureZeroValueList.Add(0);

                if (data.StaticPressureZeroValueList.Contains(double.NaN)) result = false;
            }

            return result;
        }

        private bool SetDataToZeroShiftValue()
        {
            bool result = true;

            // The zero shift version works like the static pressure zero one, but with five
            // entries, and is gated by IsShowZeroShift.
            if (IsShowZeroShift != Visibility.Visible) return result;

            double temp = double.NaN;
            if (CalRecord.AsFoundData != null)
            {
                JJG875_2005_TestData data = CalRecord.AsFoundData as JJG875_2005_TestData;
                // A new five-entry list is built in order from the five texts. Failures add 0, and
                // successes are rounded and written back.
                data.ZeroShiftValueList = new ObservableCollection<double>();
                if (double.TryParse(AsFoundZeroShiftValues.FirstZeroShiftValue, out temp))
                {
                    data.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsFoundZeroShiftValues.FirstZeroShiftValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.ZeroShiftValueList.Add(0);

                if (double.TryParse(AsFoundZeroShiftValues.SecondZeroShiftValue, out temp))
                {
                    data.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsFoundZeroShiftValues.SecondZeroShiftValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.ZeroShiftValueList.Add(0);

                if (double.TryParse(AsFoundZeroShiftValues.ThirdZeroShiftValue, out temp))
                {
                    data.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsFoundZeroShiftValues.ThirdZeroShiftValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.ZeroShiftValueList.Add(0);

                if (double.TryParse(AsFoundZeroShiftValues.FourthZeroShiftValue, out temp))
                {
                    data.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsFoundZeroShiftValues.FourthZeroShiftValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.ZeroShiftValueList.Add(0);

                if (double.TryParse(AsFoundZeroShiftValues.FifthZeroShiftValue, out temp))
                {
                    data.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsFoundZeroShiftValues.FifthZeroShiftValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.ZeroShiftValueList.Add(0);

                if (data.ZeroShiftValueList.Contains(double.NaN)) result = false;
            }

            // The as-left zero shift readings are parsed the same way into AsLeftData.
            if (CalRecord.AsLeftData != null)
            {
                JJG875_2005_TestData data = CalRecord.AsLeftData as JJG875_2005_TestData;
                data.ZeroShiftValueList = new ObservableCollection<double>();
                if (double.TryParse(AsLeftZeroShiftValues.FirstZeroShiftValue, out temp))
                {
                    data.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsLeftZeroShiftValues.FirstZeroShiftValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.ZeroShiftValueList.Add(0);

                if (double.TryParse(AsLeftZeroShiftValues.SecondZeroShiftValue, out temp))
                {
                    data.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsLeftZeroShiftValues.SecondZeroShiftValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.ZeroShiftValueList.Add(0);

                if (double.TryParse(AsLeftZeroShiftValues.ThirdZeroShiftValue, out temp))
                {
                    data.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsLeftZeroShiftValues.ThirdZeroShiftValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.ZeroShiftValueList.Add(0);

                if (double.TryParse(AsLeftZeroShiftValues.FourthZeroShiftValue, out temp))
                {
                    data.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsLeftZeroShiftValues.FourthZeroShiftValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.ZeroShiftValueList.Add(0);

                if (double.TryParse(AsLeftZeroShiftValues.FifthZeroShiftValue, out temp))
                {
                    data.ZeroShiftValueList.Add(DecimalDigitsRound.RoundDouble45(temp, data.UUTDecimalDigits));
                    AsLeftZeroShiftValues.FifthZeroShiftValue = DecimalDigitsRound.Round45(temp, data.UUTDecimalDigits);
                }
                else data.ZeroShiftValueList.Add(0);

                if (data.ZeroShiftValueList.Contains(double.NaN)) result = false;
            }

            return result;
        }

        private bool InitialZeroData(TestDataBase data, JJG875_2005StaticPressureZeroItemData staticZeroData, JJG875_2005ZeroShiftItemData zeroShiftData)
        {
            bool result = true;

            JJG875_2005_TestData temp = data as JJG875_2005_TestData;
            // Returns false, leaving the holders untouched, when the data is missing or is not
            // JJG875_2005_TestData.
            if (temp == null) return false;

            if (staticZeroData == null) staticZeroData = new JJG875_2005StaticPressureZeroItemData();
            // Each stored value is shown as text rounded to the data's UUT decimal digits. This
            // replaces whatever the holder showed before.
            staticZeroData.FirstStaticPressureZeroValue = DecimalDigitsRound.Round45(temp.StaticPressureZeroValueList[0], temp.UUTDecimalDigits);
            staticZeroData.SecondStaticPressureZeroValue = DecimalDigitsRound.Round45(temp.StaticPressureZeroValueList[1], temp.UUTDecimalDigits);
            staticZeroData.ThirdStaticPressureZeroValue = DecimalDigitsRound.Round45(temp.StaticPressureZeroValueList[2], temp.UUTDecimalDigits);

            if (zeroShiftData == null) zeroShiftData = new JJG875_2005ZeroShiftItemData();
            zeroShiftData.FirstZeroShiftValue = DecimalDigitsRound.Round45(temp.ZeroShiftValueList[0], temp.UUTDecimalDigits);
            zeroShiftData.SecondZeroShiftValue = DecimalDigitsRound.Round45(temp.ZeroShiftValueList[1], temp.UUTDecimalDigits);
            zeroShiftData.ThirdZeroShiftValue = DecimalDigitsRound.Round45(temp.ZeroShiftValueList[2], temp.UUTDecimalDigits);
            zeroShiftData.FourthZeroShiftValue = DecimalDigitsRound.Round45(temp.ZeroShiftValueList[3], temp.UUTDecimalDigits);
            zeroShiftData.FifthZeroShiftValue = DecimalDigitsRound.Round45(temp.ZeroShiftValueList[4], temp.UUTDecimalDigits);

            return result;
        }

        //取检定数据
        private void InitialCalibrationDataLastTime(JJG875_2005_TestData testdata, TestDataBase data)
        {
            JJG875_2005_TestData temp = data as JJG875_2005_TestData;
            if (data == null) return;
            // Each current row is matched to the earlier record's final results by exact SetPoint
            // equality. Matched rows get the earlier rising and falling averages; rows without a
            // match keep their previous last-time values.
            foreach (RoundTripDigitalPressureGaugeSetPointData point in temp.PressureData)
            {
                SetPointFinalResult result = testdata.PressureDataFinalResult.Where(t => t.CalibrationPoint.SetPoint == point.CalibrationPoint.SetPoint).FirstOrDefault();
                if (result != null)
                {
                    point.AscUUTValueLastTime = result.AscAverageValue;
                    point.DescUUTValueLastTime = result.DescAverageValue;
                }
            }
        }

        /// <summary>
        /// 构造检定检定点绑定数据
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null)
                return;
            JJG875_2005_TestData jjg875data = testData as JJG875_2005_TestData;
            if (jjg875data != null)
            {
                if (jjg875data.PressureData != null)
                {
                    // Rows are grouped by CycleNumber, so the grid shows one group per cycle.
                    // Grouping is cleared first so repeated calls do not stack groups.
                    jjg875data.GroupedTestDataList = new ListCollectionView(jjg875data.PressureData);
                    jjg875data.GroupedTestDataList.GroupDescriptions.Clear();
                    jjg875data.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("CycleNumber"));
                }
            }
            // The profile rounds the set points of every row after the view is built.
            testData.Profile.RoundSetPoint(jjg875data.PressureData.Select(t => t.CalibrationPoint));
        }



        private void PressureSensorTypeSelectionChanged()
        {
            // A sensor type change only re-evaluates which checks apply. Entered readings and
            // set-point rows stay as they are.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        private void ResolutionSelectionChanged()
        {
            DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            if (dinfo == null) return;
            // A resolution change refreshes decimal digits and the profile but keeps existing
            // rows, because initialAllInfo is false.
            RedoInitializeTestData(false);
        }

        private void ServiceConditionSelectionChanged()
        {
            // A service condition change re-filters the item config and updates which checks are
            // shown, for both data sets.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        private void RangeTextChanged()
        {
            // A range change derives the resolution from the new range first, then rebuilds all
            // test data.
            DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            dinfo.GetResolution();
            RedoInitializeTestData(true);
        }

        private void RangeUnitSelectionChanged()
        {
            DigitalPressureGaugeInfo dinfo = CalRecord.UUTInfo as DigitalPressureGaugeInfo;
            // The range unit follows the lower bound's unit string, and the resolution is assigned
            // again through its setter.
            dinfo.Range.Unit = Unit.GetUnit(dinfo.Range.Down.SUnit);
            dinfo.Resolution = dinfo.Resolution;
        }

        private void AccuracySelectionChanged()
        {
            // An accuracy change recomputes the configuration profile, including its
            // accuracy-based set-point count, without rebuilding the existing rows.
            RedoInitializeTestData(false);
        }

        private void StaticPressureUnitChanged()
        {
            // The unit is rebuilt from the SUnit text on CalRecord.TestData. That same
            // StaticPressure object is then assigned to both the as-found and as-left data, so all
            // three share it.
            JJG875_2005_TestData StandardMeterData = CalRecord.TestData as JJG875_2005_TestData;
            if (StandardMeterData == null || StandardMeterData.StaticPressure == null) return;
            StandardMeterData.StaticPressure.Unit = Unit.GetUnit((CalRecord.TestData as JJG875_2005_TestData).StaticPressure.SUnit);
            if (CalRecord.AsFoundData != null) (CalRecord.AsFoundData as JJG875_2005_TestData).StaticPressure = StandardMeterData.StaticPressure;
            if (CalRecord.AsLeftData != null) (CalRecord.AsLeftData as JJG875_2005_TestData).StaticPressure = StandardMeterData.StaticPressure;
        }
    }
}
