/*
 * Drives the editing screen for a pressure-switch calibration record whose test data use the
 * JJG544_2011 model. A new record gets defaults in InitializeCalibrationRecord. A stored record is
 * reattached in CreateByCalibrationRecord. FormLoad then points every lookup property of the
 * PressureSwitchInfo at the matching entry of the selection lists and sets up test items for the
 * as-found and as-left data. Selection-change commands call InitialTestItem or
 * RedoInitializeTestData, which rebuild the profile, set points and visible test items. Calculate,
 * Degrade and CancelDegrade share AccuracyList and the UUT's Accuracy and OriginalAccuracy pair to
 * step the grade down and restore it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// 压力开关校准视图模型
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG544_2011_YLKDataProgramViewModel")]
    public class JJG544_2011_YLKDataProgramViewModel : PressureDataProgramViewModel
    {
        #region 属性

        /// <summary>
        /// Pressure unit values offered for the range unit selectors. They are filled once in the
        /// constructor from PressureUnit and never rebuilt.
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// 英制单位列表
        /// </summary>
        public string[] UUTRangeUnit
        {
            get
            {
                return _UUTRangeUnit;
            }
            set
            {
                SetPropertyValue(ref _UUTRangeUnit, value, () => UUTRangeUnit);          
            }
        }

        /// <summary>
        /// Service conditions offered for selection. Record setup, CreateByCalibrationRecord and
        /// FormLoad match the UUT's condition to an entry here by ID, so the UUT ends up holding an
        /// instance from this list rather than a separate copy.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// 使用条件列表
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get
            {
                return _ServiceConditionList;
            }
            set
            {
                SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList);
            }
        }

        /// <summary>
        /// Accuracy grades built by InitializeAccuracyList from the global pressure-switch grade
        /// values. Each rebuild replaces the collection with new instances, so code that holds a
        /// PressureAccuracy re-matches it here by FSPercent. Degrade walks this list from index 0
        /// upward and treats each later entry as the next grade to try.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// 指示值误差
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get
            {
                return _AccuracyList;
            }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, () => AccuracyList);    
            }
        }

        /// <summary>
        /// Work media offered for selection. When a UUT has no work medium, record setup and
        /// CreateByCalibrationRecord give it the first entry, so this list needs at least one item.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// 工作介质列表
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get
            {
                return _WorkMediumList;
            }
            set
            {
                SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList);
            }
        }

        /// <summary>
        /// Sensor types offered for selection. FormLoad re-selects the UUT's sensor type from here
        /// by TypeID.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// 压力传感器类型列表
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get
            {
                return _PressureSensorTypeList;
            }
            set
            {
                SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList);
            }
        }

        /// <summary>
        /// Sub-types of the pressure-switch UUT type, taken in the constructor from the P_SWITCHES
        /// type. A UUT without a sub-type receives the first entry; otherwise it is matched here by
        /// UUTTypeID.
        /// </summary>
        private ObservableCollection<UUTType> _SwitchTypeList;
        /// <summary>
        /// 开关类型列表
        /// </summary>
        public ObservableCollection<UUTType> SwitchTypeList
        {
            get
            {
                return _SwitchTypeList;
            }
            set
            {
            SetPropertyValue(ref _SwitchTypeList, value, () => SwitchTypeList);
            }
        }

        /// <summary>
        /// Calibration items for the current service condition, as shown on screen. InitialTestItem
        /// replaces this with a freshly filtered collection whenever a relevant selection changes.
        /// The item-edit dialog is handed this collection.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set
            {
                SetPropertyValue(ref _CalibrationItemList, value, () => CalibrationItemList);
            }
        }

        /// <summary>
        /// Set-point adjustability choices. The UUT's RegulateSetPoint is matched to an entry here
        /// by ID, and ValidBaseInfo rejects the Unknow value.
        /// </summary>
        private List<RegulateType> _SetPointRegulateTypeList;
        /// <summary>
        /// 设定点是否可调列表
        /// </summary>
        public List<RegulateType> SetPointRegulateTypeList
        {
            get
            {
                return _SetPointRegulateTypeList;
            }
            set
            {
                SetPropertyValue(ref _SetPointRegulateTypeList, value, () => SetPointRegulateTypeList);
            }
        }

        /// <summary>
        /// Differential-gap adjustability choices, built by a separate GetRegulateTypeItems call
        /// from the set-point list. The UUT's RegulateDifferentGap is matched here by ID and
        /// decides which differential-gap item InitialTestItem shows.
        /// </summary>
        private List<RegulateType> _DifferentGapRegulateTypeList;
        /// <summary>
        /// 切换差是否可调列表
        /// </summary>
        public List<RegulateType> DifferentGapRegulateTypeList
        {
            get
            {
                return _DifferentGapRegulateTypeList;
            }
            set
            {
                SetPropertyValue(ref _DifferentGapRegulateTypeList, value, () => DifferentGapRegulateTypeList);
            }
        }

        /// <summary>
        /// Trip types. In InitialTestItem the High trip type shows the high deviation item, and any
        /// other trip type shows the low one.
        /// </summary>
        private List<PressureSwitchTripType> _SwitchTripTypeList;
        /// <summary>
        /// 动作方式列表
        /// </summary>
        public List<PressureSwitchTripType> SwitchTripTypeList
        {
            get
            {
                return _SwitchTripTypeList;
            }
            set
            {
                SetPropertyValue(ref _SwitchTripTypeList, value, () => SwitchTripTypeList);
            }
        }

        /// <summary>
        /// Switch types. CreateByCalibrationRecord replaces an Unknow switch type with the first
        /// entry, and ValidBaseInfo rejects Unknow.
        /// </summary>
        private List<PressureSwitchType> _PressureSwitchTypeList;
        /// <summary>
        /// 开关类型列表
        /// </summary>
        public List<PressureSwitchType> PressureSwitchTypeList
        {
            get
            {
                return _PressureSwitchTypeList;
            }
            set
            {
                SetPropertyValue(ref _PressureSwitchTypeList, value, () => PressureSwitchTypeList);
            }
        }

        /// <summary>
        /// Fixed resolution choices from 1 down to 0.00001, each one tenth of the one before.
        /// Picking one runs the light reinitialization, which updates decimal digits but does not
        /// rebuild the data objects.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// 分辨力列表
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get
            {
                return _ResolutionList;
            }
            set
            {
                SetPropertyValue(ref _ResolutionList, value, () => ResolutionList);
            }
        }

        /// <summary>
        /// Read once from the global pressure-switch settings when the view model is created. While
        /// it is true, the setters of IsRegulateDifferentGap and IsShowUnRegulateDifferentGap keep
        /// both differential-gap items hidden. Changing it later does not recompute those two flags
        /// until they are set again.
        /// </summary>
        private bool _IsOnlyShowOriginalData = GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData;
        public bool IsOnlyShowOriginalData
        {
            get
            {
                return _IsOnlyShowOriginalData;
            }
            set
            {
                SetPropertyValue(ref _IsOnlyShowOriginalData, value, () => IsOnlyShowOriginalData);
            }
        }

        /// <summary>
        /// Shows the not-passed content. CreateByCalibrationRecord turns it on when the stored
        /// record has NoPassContent, and each successful Calculate copies IsShowNoPassExpander into
        /// it.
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
                SetPropertyValue(ref _IsShowNoPassContent, value, () => IsShowNoPassContent);
            }
        }

        /// <summary>
        /// Shows the not-passed expander. Calculate sets it when NoPassContent is non-empty or was
        /// edited by the user, and every profile reinitialization clears it.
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
                SetPropertyValue(ref _IsShowNoPassExpander, value, () => IsShowNoPassExpander);
            }
        }

        /// <summary>
        /// Set by InitialTestItem and DifferentGapRegulateTypeSelectionChanged. Its setter also
        /// decides whether the adjustable differential-gap item is shown.
        /// </summary>
        private bool _IsRegulateDifferentGap;
        /// <summary>
        /// 差动间隔是否可调
        /// </summary>
        public bool IsRegulateDifferentGap
        {
            get { return _IsRegulateDifferentGap; }
            set
            {
                SetPropertyValue(ref _IsRegulateDifferentGap, value, () => IsRegulateDifferentGap);
                // The adjustable item is shown only when the gap is adjustable and the view is not
                // limited to original data. For example, true with IsOnlyShowOriginalData false
                // gives true, and true with IsOnlyShowOriginalData true gives false. Setting false
                // always gives false.
                if (IsRegulateDifferentGap && !IsOnlyShowOriginalData)
                    IsShowRegulateDifferentGapItem = true;
                else IsShowRegulateDifferentGapItem = false;
            }
        }

        /// <summary>
        /// Written only from IsRegulateDifferentGap's setter, so it always follows that flag and
        /// the original-data-only setting.
        /// </summary>
        private bool _IsShowRegulateDifferentGapItem;
        /// <summary>
        /// 是否展示差动间隔可调测试项
        /// </summary>
        public bool IsShowRegulateDifferentGapItem
        {
            get { return _IsShowRegulateDifferentGapItem; }
            set
            {
                SetPropertyValue(ref _IsShowRegulateDifferentGapItem, value, () => IsShowRegulateDifferentGapItem);
            }
        }

        private bool _IsShowUnRegulateDifferentGap;

        public bool IsShowUnRegulateDifferentGap
        {
            get { return _IsShowUnRegulateDifferentGap; }
            set
            {
                // In original-data-only mode the non-adjustable item stays hidden, whatever value
                // the caller passes in.
                if (IsOnlyShowOriginalData)
                    value = false;
                SetPropertyValue(ref _IsShowUnRegulateDifferentGap, value, () => IsShowUnRegulateDifferentGap);
            }
        }

        /// <summary>
        /// The low and high set-point deviation items are never both shown. InitialTestItem sets
        /// the two flags together from the trip type.
        /// </summary>
        private bool _IsShowLowDeviation;

        public bool IsShowLowDeviation
        {
            get
            {
                return _IsShowLowDeviation;
            }
            set
            {
                SetPropertyValue(ref _IsShowLowDeviation, value, () => IsShowLowDeviation);
            }
        }

        private bool _IsShowHighDeviation;

        public bool IsShowHighDeviation
        {
            get
            {
                return _IsShowHighDeviation;
            }
            set
            {
                SetPropertyValue(ref _IsShowHighDeviation, value, () => IsShowHighDeviation);
            }
        }

        /// <summary>
        /// Fixed labels for the three insulation-resistance measuring positions shown by the view.
        /// </summary>
        public string InsulationResistanceMsgFirstItem
        {
            get
            {
                return "各接线端子与外壳之间";
            }
        }

        public string InsulationResistanceMsgSecondItem
        {
            get
            {
                return "互不相连的接线端子之间";
            }
        }

        public string InsulationResistanceMsgThirdItem
        {
            get
            {
                return "触头断开时,接线触头的两接线端子之间";
            }
        }

        #endregion

        #region 命令

        /// <summary>
        /// Bound to the view's activation and runs FormLoad.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// Each selection-change command below calls a handler further down that re-runs
        /// InitialTestItem or RedoInitializeTestData for both data sets.
        /// </summary>
        public IDelegateCommand SetPointRegulateTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand ResolutionSelectedChangedCommand { get; private set; }

        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }

        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        public IDelegateCommand DifferentGapRegulateTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand SwitchTripTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 新建高度差修正命令
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        public IDelegateCommand SubUUTTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        #endregion

        public JJG544_2011_YLKDataProgramViewModel()
        {
            // Test items are re-initialized automatically only for new records or unsaved data.
            // When this flag is true, re-initialization is forced; it is raised only around the
            // item-edit dialog.
            IsManualInitialTestItem = false;

            // Name of the view resolved for this view model.
            _View = "Cal2UI_PressureDataProgram_JJG544_2011_YLKDataProgramView";

            //初始化命令
            ActivateCommand = new DelegateCommand(FormLoad);
            SetPointRegulateTypeSelectionChangedCommand = new DelegateCommand(SetPointRegulateTypeSelectionChanged);
            ResolutionSelectedChangedCommand = new DelegateCommand(ResolutionSelectedChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            DifferentGapRegulateTypeSelectionChangedCommand = new DelegateCommand(DifferentGapRegulateTypeSelectionChanged);
            SwitchTripTypeSelectionChangedCommand = new DelegateCommand(SwitchTripTypeSelectionChanged);
            // This handler takes the command parameter; the other handlers take none.
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(new Action<object>(NewAltitudeDifferenceCorrection));
            SubUUTTypeSelectionChangedCommand = new DelegateCommand(SubUUTTypeSelectionChanged);
            // The command is enabled only while IsEnableEdit is true, through the can-execute
            // delegate.
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);

            //初始化数据源
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            // The selection lists are filled here, before any record is loaded, because record
            // setup and FormLoad match UUT values against them.
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            SetPointRegulateTypeList = RegulateType.GetRegulateTypeItems();
            DifferentGapRegulateTypeList = RegulateType.GetRegulateTypeItems();
            SwitchTripTypeList = PressureSwitchTripType.GetPressureSwitchTripTypetems();
            PressureSwitchTypeList = PressureSwitchType.GetPressureSwitchTypeItmes();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            SwitchTypeList = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SWITCHES).SubUUTTypeList;
            //初始化精度等级
            InitializeAccuracyList();
        }

        #region AreaDataProgramViewModel成员
        /// <summary>
        /// 新建校准记录
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            #region 设置CalibrationRecord
            // The base class sets up CalRecord. Everything after this reads CalRecord, not the
            // parameter.
            base.InitializeCalibrationRecord(record);
            //设置UUT相关信息
            CalRecord.UUTInfo = new PressureSwitchInfo();
            // When GetLastTimeCalibrationData returns false, the fields below get defaults. When
            // it returns true, they are left as that call leaves them.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                PressureSwitchInfo psi = CalRecord.UUTInfo as PressureSwitchInfo;
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                {
                    // The default service condition is the list entry whose ID equals the global
                    // default. FirstOrDefault gives null when no entry matches.
                    psi.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    // Each lookup field takes the first entry of its list, but only when that list
                    // exists and is non-empty.
                    psi.Accuracy = AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    psi.WorkMeidum = WorkMediumList[0];
                }
                if (SetPointRegulateTypeList != null && SetPointRegulateTypeList.Count > 0)
                {
                    psi.RegulateSetPoint = SetPointRegulateTypeList[0];
                }
                if (DifferentGapRegulateTypeList != null && DifferentGapRegulateTypeList.Count > 0)
                {
                    psi.RegulateDifferentGap = DifferentGapRegulateTypeList[0];
                }
                if(SwitchTripTypeList!=null&&SwitchTripTypeList.Count>0)
                {
                    psi.TripType = SwitchTripTypeList[0];
                }
                if (PressureSwitchTypeList != null && PressureSwitchTypeList.Count > 0)
                {
                    psi.SwitchType = PressureSwitchTypeList[0];
                }
                if (SwitchTypeList != null && SwitchTypeList.Count > 0)
                {
                    psi.SubUUTType = SwitchTypeList[0];
                }
                // The default range is 0 to 100 kPa, and the range unit follows the lower bound's
                // unit.
                psi.Range.Down.P = 0;
                psi.Range.Down.Unit = PressureUnit.kPa;

                psi.Range.Up.P = 100;
                psi.Range.Up.Unit = PressureUnit.kPa;
                psi.Range.Unit = psi.Range.Down.Unit;
                CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }
            
            //初始化数据项
            PressureSwitchInfo psiInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            // A new record starts with no stored pre-degrade grade, so cancel-degrade has nothing
            // to restore.
            psiInfo.OriginalAccuracy = null;

            // Industry norms are copied from the UUT configuration into serializable objects that
            // belong to this record.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            //初始化行业规范集合
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                // The norm set is turned into a list on each pass so element i can be indexed.
                SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
            }

            //默认被选中第一项
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                // The first norm becomes the record's selected norm code and name.
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            var UUT = CalRecord.UUTInfo as PressureSwitchInfo;
            // The accuracy list is rebuilt, so a grade carried over from earlier data is replaced
            // by the new entry with the same FSPercent. If no entry has that value, the lookup
            // gives null and the next block picks the first entry. For example, a carried grade of
            // 1.5 with list grades 1.0, 1.5 and 2.5 resolves to the 1.5 entry, while a carried 4.0
            // falls back to 1.0.
            InitializeAccuracyList();

            // WorkMediumList must have an entry here, because an empty work medium is replaced by
            // its first item without a count check.
            if (string.IsNullOrEmpty(UUT.WorkMeidum))
                UUT.WorkMeidum = WorkMediumList[0];

            if (UUT.Accuracy != null)
            {
                UUT.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ?
                    AccuracyList.Where(t => t.FSPercent == UUT.Accuracy.FSPercent).FirstOrDefault()
                        : UUT.Accuracy;
            }
            if (UUT.Accuracy == null)
            {
                UUT.Accuracy = AccuracyList != null && AccuracyList.Count > 0 ?
                            AccuracyList[0]
                                : UUT.Accuracy;
            }
            // Called before InitializeData reads uut.Resolution to set the decimal digits of the
            // data.
            UUT.GetResolution();
            // Every new record gets the global default service condition, which overrides the list
            // entry chosen above. FormLoad later swaps it for the list entry with the same ID.
            UUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;         
            //初始化记录编号
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
            // A new record starts without a certificate number; SetRecordNo above has already set
            // the record number.
            CalRecord.CalibrationInfo.CertificateNo = "";
            #region 设置校准环境信息
            //设置校准有效期字段
            InitializeCalibrationInterval();
            #region 设置校准日期周期等信息
            // The due date is computed from today with the interval value and type.
            // InitializeCalibrationInterval runs first, and CalIntervalValue must have a value by
            // the time .Value is read.
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;

            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Verification and received dates are left empty for the user to fill in.
            CalRecord.CalibrationInfo.VerificationDate = null;

            CalRecord.CalibrationInfo.ReceivedDate = null;//收表日期默认为空
            #endregion
            #region 设置环境信息

            //设置环境信息
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);

            #endregion
            #region 设置其他信息

            // Certificate wording is taken from the global pressure-transmitter settings.
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureTransmitter.WordsOfCertificate;
            //设置校验员
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            // Audit and upload state are cleared, so the new record starts unaudited and not
            // uploaded.
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            // The laboratory defaults to the one linked to the logged-in user's ID.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The item configuration starts as a new collection holding the UUT configuration's
            // items. InitialTestItem later filters it by service condition.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);
            // When JJGCalibrationMode is true the record is marked as a calibration; otherwise it
            // is marked as a verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
            #endregion
            #endregion
            #region UUTInfo/CalData

            #region 设置TestData
            //初始化TestData类型
            CalRecord.AsFoundData = new JJG544_2011_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSwitch.Accuracy);
            // DataType is set first because InitializeData, when initialAllInfo is true, replaces
            // the object and copies only DataType across.
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            // The full path builds the profile, set points and test items for the as-found data.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            #endregion
            #region 设置控件BindingSource				
            //初始化删除和锁定命令
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            // These command objects are handed CalRecord, so they are created only after the
            // record has been filled.
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View,CalRecord.UUTConfiguration.UUTTypeID);
            #endregion
            #endregion
            // The window title is taken from the localized text for a new switch-gauge record.
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWSWITCHGAUGECALRECORD");
            #endregion
        }

        /// <summary>
        /// 显示校准记录
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks the record as existing. InitialTestItem then leaves saved items alone unless
            // forced, and RedoInitializeTestData does nothing.
            IsNew = false;


            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITSWITCHGAUGECALRECORD");
            this.CalRecord = record;
            #region 初始化指针校准记录关联对象

            // A record without a test configuration gets a minimal one that points back to this
            // record and its UUT configuration, with an empty base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }

            // A record with an unknown business type is treated as a verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            //默认被选中第一项
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                // The first industry norm becomes the selected one, as for a new record.
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            #endregion           
            // Everything below that depends on the UUT info is skipped when the stored record has
            // none. The command objects are still created.
            if (CalRecord.UUTInfo != null)
            {
                //转换单位
                var uutInfo = CalRecord.UUTInfo as PressureSwitchInfo;
                // Units are rebuilt from their stored text with Unit.GetUnit, and the range unit
                // follows the lower bound.
                uutInfo.Range.Down.Unit = Unit.GetUnit(uutInfo.Range.Down.SUnit);
                uutInfo.Range.Up.Unit = Unit.GetUnit(uutInfo.Range.Up.SUnit);
                uutInfo.Range.Unit = uutInfo.Range.Down.Unit;

                #region 初始化精度列表
                PressureAccuracy accuracy;
                // A stored grade that is not among the global grade values is appended to
                // AccuracyList, so it stays selectable. For example, a record at 0.4 with global
                // grades 0.25, 0.5 and 1.0 gains a 0.4 entry at the end.
                if (!GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.Contains(uutInfo.Accuracy.FSPercent))
                {
                    accuracy = new PressureAccuracy();
                    accuracy.FSPercent = uutInfo.Accuracy.FSPercent;
                    accuracy.Type = AccuracyType.VerificationLevel;
                    AccuracyList.Add(accuracy);
                }
                // The UUT's accuracy is then replaced by the list entry with the same FSPercent,
                // so the selector shows the same instance it lists.
                for (int i = 0; i < AccuracyList.Count; i++)
                {
                    if (uutInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                    {
                        uutInfo.Accuracy = AccuracyList[i];
                        break;
                    }
                }

                // The same swap runs for each lookup field by ID, stopping at the first match. A
                // field with no matching entry keeps its stored object.
                for (int i = 0; i < SetPointRegulateTypeList.Count; i++)
                {
                    if (uutInfo.RegulateSetPoint.ID == SetPointRegulateTypeList[i].ID)
                    {
                        uutInfo.RegulateSetPoint = SetPointRegulateTypeList[i];
                        break;
                    }
                }

                for (int i = 0; i < DifferentGapRegulateTypeList.Count; i++)
                {
                    if (uutInfo.RegulateDifferentGap.ID == DifferentGapRegulateTypeList[i].ID)
                    {
                        uutInfo.RegulateDifferentGap = DifferentGapRegulateTypeList[i];
                        break;
                    }
                }

                for (int i = 0; i < SwitchTripTypeList.Count; i++)
                {
                    if (uutInfo.TripType.ID == SwitchTripTypeList[i].ID)
                    {
                        uutInfo.TripType = SwitchTripTypeList[i];
                        break;
                    }
                }

                for (int i = 0; i < PressureSwitchTypeList.Count; i++)
                {
                    if (uutInfo.SwitchType.ID == PressureSwitchTypeList[i].ID)
                    {
                        uutInfo.SwitchType = PressureSwitchTypeList[i];
                        break;
                    }
                }
                // An unknown switch type falls back to the first list entry.
                if (uutInfo.SwitchType == PressureSwitchType.Unknow)
                {
                    if (PressureSwitchTypeList != null)
                        uutInfo.SwitchType = PressureSwitchTypeList[0];
                }
                // A missing sub-type takes the first sub-type, or null if the list is empty.
                // Otherwise it is matched by UUTTypeID.
                if (uutInfo.SubUUTType == null)
                    uutInfo.SubUUTType = SwitchTypeList.FirstOrDefault();
                else
                {
                    for (int i = 0; i < SwitchTypeList.Count; i++)
                    {
                        if (uutInfo.SubUUTType.UUTTypeID == SwitchTypeList[i].UUTTypeID)
                        {
                            uutInfo.SubUUTType = SwitchTypeList[i];
                            break;
                        }
                    }
                }
                // An empty work medium takes the first entry of WorkMediumList.
                if (string.IsNullOrEmpty(uutInfo.WorkMeidum))
                    uutInfo.WorkMeidum = WorkMediumList[0];

                // Degrade fills OriginalAccuracy, so a stored value means the record was saved at
                // a lowered grade, and the cancel-degrade action is offered.
                if (uutInfo.OriginalAccuracy != null)
                {
                    IsShowCancelDegrade = true;
                }
                for (int i = 0; i < ServiceConditionList.Count; i++)
                {
                    if (uutInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                    {
                        uutInfo.ServiceCondition = ServiceConditionList[i];
                        break;
                    }
                }
                // A service condition still Unknown after matching takes the list entry with the
                // global default's ID.
                if (uutInfo.ServiceCondition == ServiceConditionType.Unknown)
                {
                    if (ServiceConditionList != null)
                        uutInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                #endregion
                #region UUTInfo/TestData

                string info = null;
                // Each data set that exists is pointed at the UUT info and passed through
                // JJG554_2011_TransformTestData. If IsValidData then fails, TryMakeDataValid is
                // called. Either data set being present marks the record as calculated.
                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                    CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG554_2011_TransformTestData(CalRecord.AsFoundData, CalRecord.UUTConfiguration, out info);
                    if (!CalRecord.AsFoundData.IsValidData())
                    {
                        (CalRecord.AsFoundData as JJG544_2011_TestData).TryMakeDataValid();
                    }
                    CalRecord.CalibrationInfo.IsCalculation = true;
                }

                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                    CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG554_2011_TransformTestData(CalRecord.AsLeftData, CalRecord.UUTConfiguration, out info);
                    if (!CalRecord.AsLeftData.IsValidData())
                    {
                        (CalRecord.AsLeftData as JJG544_2011_TestData).TryMakeDataValid();
                    }
                    CalRecord.CalibrationInfo.IsCalculation = true;
                }
                #endregion
                #region 校准数据不合格内容显示
                // Stored not-passed content is shown at once, without waiting for a new Calculate.
                if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                    IsShowNoPassContent = true;
                #endregion
            }
            #region 控件数据绑定相关

            //初始化删除和锁定命令
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            // The same command objects as for a new record are created, now bound to the stored
            // record.
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            #endregion
        }

        /// <summary>
        /// 加载相关信息
        /// </summary>
        public override void FormLoad()
        {
            //切换 精度等级和使用条件的选择项
            var uutInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            // Each lookup property is replaced by the list entry with the same key, and becomes
            // null where nothing matches. Every key is read from the current value, so
            // ServiceCondition, Accuracy, RegulateDifferentGap, SwitchType, RegulateSetPoint and
            // SensorType must be non-null here.
            if (uutInfo != null)
            {
                uutInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == uutInfo.ServiceCondition.ID).FirstOrDefault();
                uutInfo.Accuracy = AccuracyList.Where(t => t.FSPercent == uutInfo.Accuracy.FSPercent).FirstOrDefault();
                uutInfo.RegulateDifferentGap = DifferentGapRegulateTypeList.Where(t => t.ID == uutInfo.RegulateDifferentGap.ID).FirstOrDefault();
                uutInfo.SwitchType = PressureSwitchTypeList.Where(t => t.ID == uutInfo.SwitchType.ID).FirstOrDefault();
                if (uutInfo.SubUUTType == null)
                    uutInfo.SubUUTType = SwitchTypeList.FirstOrDefault();
                else
                    uutInfo.SubUUTType = SwitchTypeList.Where(t => t.UUTTypeID == uutInfo.SubUUTType.UUTTypeID).FirstOrDefault();
                uutInfo.RegulateSetPoint = SetPointRegulateTypeList.Where(t => t.ID == uutInfo.RegulateSetPoint.ID).FirstOrDefault();
                uutInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == uutInfo.SensorType.TypeID).FirstOrDefault();
            }
            // Each present data set gets the global grade table, and the HasValue flags tell the
            // view which data sets exist.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureSwitch.Accuracy;

                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureSwitch.Accuracy;

                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            // Test items are set up after the base load. InitialTestItem returns at once for a
            // data set that is missing.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 计算数据
        /// </summary>
        /// <param name="isShowMessage"></param>
        /// <returns></returns>
        public override bool Calculate(bool isShowMessage)
        {
            // The extra view state is updated only when the base calculation succeeds. A failed
            // calculation leaves the expander and degrade flags as they were.
            bool result = base.Calculate(isShowMessage);
            if (result)
            {
                // The expander opens when the calculation produced not-passed text or the user
                // edited it, and the content visibility follows it.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
                JJG544_2011_TestData data;
                // Pass or fail is judged on the as-left data when present, otherwise on the
                // as-found data. Degrade is offered when that data does not pass.
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as JJG544_2011_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as JJG544_2011_TestData;
                }
                IsShowDegrade = !data.GetIsDataCalcPass();
            }
            return result;
        }

        protected override void OnSaving()
        {
            // After the base save work, numerical symbol settings are applied to each present data
            // set.
            base.OnSaving();
            if (CalRecord.AsFoundData != null)
            {
                JJG544_2011_TestData asFound = CalRecord.AsFoundData as JJG544_2011_TestData;
                asFound.ApplyNumericalSymbolSettings();
            }
            if (CalRecord.AsLeftData != null)
            {
                JJG544_2011_TestData asLeft = CalRecord.AsLeftData as JJG544_2011_TestData;
                asLeft.ApplyNumericalSymbolSettings();
            }
        }

        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            // The current grade is kept in OriginalAccuracy so CancelDegradeNotSave can put it
            // back.
            var uut = (CalRecord.UUTInfo as PressureSwitchInfo);
            uut.OriginalAccuracy = uut.Accuracy;
            // On each pass, if the grade equals entry i it moves to entry i + 1, and then the data
            // are recalculated; the loop stops at the first grade that passes. With grades 0.5,
            // 1.0 and 1.5 and the UUT at 0.5: i = 0 moves it to 1.0 and recalculates. If that
            // still fails, i = 1 moves it to 1.5. The loop then ends, since i stops at Count - 2.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (uut.Accuracy == AccuracyList[i])
                {

                    uut.Accuracy = AccuracyList[i + 1];
                }
                //重新计算
                Calculate(false);
                //判断当前计算是否降级成功
                if (!IsShowDegrade)
                {
                    // Calculate leaves IsShowDegrade false when the data pass, which means the
                    // current grade passed.
                    IsShowCancelDegrade = true;
                    // The user confirms the lowered grade. Any answer other than Yes restores the
                    // original grade and recalculates.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), uut.Accuracy)) != System.Windows.MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        //将ShowDegrade置回，不显示降级按钮
                        IsShowDegrade = false;
                    }
                    // Returning here skips the failure message below.
                    return;
                }
            }
            // Reached when no later grade passes. The original grade is then restored and
            // recalculated.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // Restores the grade and recalculates first, then runs the base class's cancel step.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }
        private void CancelDegradeNotSave()
        {
            // Puts back the grade held before Degrade, clears the stored copy, hides the cancel
            // action and recalculates with the restored grade.
            var uut = (CalRecord.UUTInfo as PressureSwitchInfo);
            uut.Accuracy = uut.OriginalAccuracy;
            uut.OriginalAccuracy = null;

            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 设置该校准记录为新建校准
        /// </summary>
        public override void NewCalibration()
        {
            // After the base work, the not-passed expander is hidden and the calibration mode is
            // taken from the current global setting.
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// 设置校准点
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // There is nothing to edit without test data.
            if (CalRecord.TestData == null)
                return;
            // Works on a clone, so the record's profile changes only when the dialog is confirmed.
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as PressureSwitchCalibrationProfile;
            //获取UUT
            if (CalRecord.UUTInfo == null)
                return;
            // The helper works on a plain UUT built from the pressure-switch info.
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            // Set points are divided automatically unless the record already has a Pass or UnPass
            // result with IsCalculation set. In that case the existing points are kept.
            bool isNeedAutoDividePoint = true;
            bool isCalculated = false;
            //如果已经计算过校准结果,需要根据原先数据以降级时默认的精度要求划分设定点
            if (CalRecord.CalibrationInfo != null)
            {
                if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                    || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    isCalculated = CalRecord.CalibrationInfo.IsCalculation;
                }
            }
            if (isCalculated)//如果已经计算过,则不自动划分设定点
                isNeedAutoDividePoint = false;
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, isNeedAutoDividePoint, MyViewWindow);
            // Nothing changes when the helper reports that the dialog was not confirmed.
            if (!helper.IsOK)
                return;
            // The edited profile marks the record as uncalculated. The same profile object is then
            // assigned to both data sets, and each is reinitialized.
            profile = helper.Profile;
            //设置为未计算
            CalRecord.CalibrationInfo.IsCalculation = false;

            //处理Profile变化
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

        /// <summary>
        /// 编辑校准项
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            // The dialog receives the current item list and the edit flag.
            EditCalibrationItemListViewModel vm = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", vm, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                // On confirmation, the flag forces InitialCalibrationItems to run for both data
                // sets, even for saved data, and is reset straight afterward.
                IsManualInitialTestItem = true;
                ServiceConditionSelectionChanged();
                IsManualInitialTestItem = false;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 初始化精度列表
        /// </summary>
        private void InitializeAccuracyList()
        {
            // A new collection replaces the old one on every call, so PressureAccuracy objects
            // held elsewhere are no longer its members.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            // Each global grade value becomes a new PressureAccuracy of VerificationLevel type, in
            // the global order.
            foreach (var item in GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.ToArray())
            {
                PressureAccuracy accuracy = new PressureAccuracy();
                accuracy.FSPercent = item;
                accuracy.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(accuracy);
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="data">被初始化的数据</param>
        /// <param name="initialAllInfo">是否需要初始化所有信息</param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            //初始化Profile
            PressureSwitchInfo uut = CalRecord.UUTInfo as PressureSwitchInfo;
            // The profile is rebuilt from the current UUT range and accuracy on every call, before
            // the data object is touched.
            CalRecord.TestConfiguration.Profile = InitializeProfile(uut);
            if (data != null)
            {
                // With initialAllInfo, the data object is replaced by a new JJG544_2011_TestData
                // built on that profile, and only DataType is copied across.
                var old_datatype = data.DataType;
                if (initialAllInfo)
                {
                    data = new JJG544_2011_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSwitch.Accuracy);
                }
                data.DataType = old_datatype;
                // Decimal digits follow the UUT resolution, and reference readings always carry
                // one more decimal place than UUT readings.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.PressureSwitch.Accuracy;

                // Profile and test-item setup run only on the full path. The light path, used for
                // resolution and accuracy changes, only refreshes digits and grades.
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }
            return data;
        }

        /// <summary>
        /// Builds a new data set of the given type on a freshly built profile, with digits set as
        /// in InitializeData.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureSwitchInfo uut = CalRecord.UUTInfo as PressureSwitchInfo;
            //初始化Profile
            CalRecord.TestConfiguration.Profile = InitializeProfile(uut);
            TestDataBase data = new JJG544_2011_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureSwitch.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            // A new data set starts in the in-calibration state.
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = CalRecord.TestConfiguration.Profile;

            InitilizeProfile(data);
            InitialTestItem(data);

            return data;
        }

        private PressureSwitchCalibrationProfile InitializeProfile(PressureSwitchInfo pInfo)
        {
            PressureSwitchCalibrationProfile profile = new PressureSwitchCalibrationProfile();
            // A PressureSwitchCalibrationProfile already on the test data is reused and updated in
            // place. Any other case gets a new profile with symmetric division, one set point and
            // no negative set points. In every case range and accuracy come from the UUT, and the
            // points are divided again.
            if (CalRecord.TestData != null)
            {
                if (CalRecord.TestData.Profile != null)
                {
                    if (CalRecord.TestData.Profile is PressureSwitchCalibrationProfile)
                    {
                        profile = CalRecord.TestData.Profile as PressureSwitchCalibrationProfile;
                        profile.Range = pInfo.Range;
                        profile.Accuracy = pInfo.Accuracy;
                        profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
                    }
                    else
                    {
                        profile.Range = pInfo.Range;
                        profile.Accuracy = pInfo.Accuracy;
                        profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                        profile.SetPointNumber = 1;
                        profile.NegativeSetPointNumber = 0;
                        profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
                    }
                }
                else
                {
                    profile.Range = pInfo.Range;
                    profile.Accuracy = pInfo.Accuracy;
                    profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                    profile.SetPointNumber = 1;
                    profile.NegativeSetPointNumber = 0;
                    profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
                }
            }
            else
            {
                profile.Range = pInfo.Range;
                profile.Accuracy = pInfo.Accuracy;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.SetPointNumber = 1;
                profile.NegativeSetPointNumber = 0;
                profile.Points = profile.AutoDivideSetPoints(CalRecord.UUTConfiguration);
            }
            return profile;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null)
                return;
            // The JJG544-specific profile setup runs only when the data are of that type.
            JJG544_2011_TestData pressureTestData = data as JJG544_2011_TestData;
            if (pressureTestData != null)
            {
                pressureTestData.InitilizeProfile(true);
            }
            //初始化Pressure和InputVolt列表
            InitialBindingPressureData(pressureTestData);

            // After the set points are bound, the tolerance of the pressure control range is
            // calculated.
            pressureTestData.CalculateToleranceOfPressureControlRange();

            #region 校准数据不合格内容显示

            // Any profile change hides the not-passed expander until the next Calculate.
            IsShowNoPassExpander = false;

            #endregion
        }

        /// <summary>
        /// Raised only by EditCalibrationItemsProfile, around its call to
        /// ServiceConditionSelectionChanged.
        /// </summary>
        private bool IsManualInitialTestItem { get; set; }

        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;
            PressureSwitchInfo pInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            // When the record has no item configuration yet, the list is filtered from the UUT
            // configuration for the current service condition. The record stores a copy made by
            // binary serialize and deserialize, so it does not share item objects with the UUT
            // configuration, while CalibrationItemList keeps the original objects.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == pInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == pInfo.ServiceCondition));

            // If filtering leaves nothing, the list and the stored configuration are rebuilt from
            // the UUT configuration in the same way.
            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == pInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer()) as ObservableCollection<CalibrationItem>;
            }

            JJG544_2011_TestData data = testdata as JJG544_2011_TestData;
            CalibrationItem item = null;
            //将测试项状态初始化
            if (data != null)
            {
                // Item statuses are reset only for a new record, for data never saved (empty ID),
                // or for a forced rebuild from the edit dialog.
                if ((IsNew || string.IsNullOrEmpty(data.ID)) || IsManualInitialTestItem)
                {
                    data.InitialCalibrationItems(IsNew, CalibrationItemList);
                }
            }

            // When the set-point deviation item is in calibration, a High trip type shows the high
            // deviation item and any other trip type shows the low one; otherwise both are hidden.
            item = CalibrationItemList.Where(t => t.Code == "SetPointDeviation").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if (pInfo.TripType == PressureSwitchTripType.High)
                {
                    IsShowHighDeviation = true;
                    IsShowLowDeviation = false;
                }
                else
                {
                    IsShowLowDeviation = true;
                    IsShowHighDeviation = false;
                }
            }
            else
            {
                IsShowLowDeviation = false;
                IsShowHighDeviation = false;
            }

            // In the same way, the differential-gap item shows the adjustable or the
            // non-adjustable variant from RegulateDifferentGap, each subject to the
            // original-data-only rule in the setters.
            item = CalibrationItemList.Where(t => t.Code == "DifferentialGap").FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if (pInfo.RegulateDifferentGap == RegulateType.Regulate)
                {
                    IsShowUnRegulateDifferentGap = false;
                    IsRegulateDifferentGap = true;
                }
                else
                {
                    IsShowUnRegulateDifferentGap = true;
                    IsRegulateDifferentGap = false;
                }
            }
            else
            {
                IsRegulateDifferentGap = false;
                IsShowUnRegulateDifferentGap = false;
            }
        }
     
        /// <summary>
        /// 重新初始化校准数据
        /// </summary>
        /// <param name="initialAllInfo">是否需要初始化所有信息</param>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are rebuilt; an existing record keeps its data when selections
            // change.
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

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool flag = true;
            // The flag starts from the base check, and any failed rule below sets it false. Every
            // failure is collected: each appends its field label, the not-empty text and a CRLF to
            // errorMessage.
            flag = base.ValidBaseInfo(ref errorMessage);
            var pInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            //判断系统UUT信息是否已录入完整
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Checks the service condition, accuracy, range, resolution, both adjustability types
            // and switch type in turn, after the UUT name.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                              + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The range fails when either bound is NaN or the lower bound has no unit.
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P) || pInfo.Range.Down.Unit == null)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                              + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // The resolution must be a number above zero.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION")
                              + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (pInfo.RegulateSetPoint == RegulateType.Unknow)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SETPOINTTYPE")
                        + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.RegulateDifferentGap == RegulateType.Unknow)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEADBANDTYPE")
                        + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.SwitchType == PressureSwitchType.Unknow)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CATEGORIES_INSTRUMENTSCATEGORIES")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return flag;
        }
        #endregion

        #region Command成员

        /// <summary>
        /// 设定调是否可调改变时
        /// </summary>
        public void SetPointRegulateTypeSelectionChanged()
        {
            // Re-runs the test-item setup for both data sets.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 分辨力改变时
        /// </summary>
        private void ResolutionSelectedChanged()
        {
            // Light path: digits and grades are refreshed without rebuilding the data.
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 使用条件改变时
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            //调用初始化测试项
            InitialTestItem(CalRecord.AsFoundData);
            // The service condition decides which calibration items are listed.
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 测量范围文本改变时
        /// </summary>
        private void RangeTextChanged()
        {
            // The resolution is derived again from the UUT first, then a full reinitialization
            // runs because the range drives the set points.
            PressureSwitchInfo uutInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            uutInfo.GetResolution();

            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 测量范围单位选择改变时
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSwitchInfo uutInfo = CalRecord.UUTInfo as PressureSwitchInfo;
            // The range unit follows the lower bound's unit text. The resolution is then assigned
            // its own value through its setter.
            uutInfo.Range.Unit = Unit.GetUnit(uutInfo.Range.Down.SUnit);
            uutInfo.Resolution = uutInfo.Resolution;
        }

        /// <summary>
        /// 精度等级选择改变时
        /// </summary>
        private void AccuracySelectionChanged()
        {

            // Light path, the same as for a resolution change.
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 差动间隔是否可调选项改变时
        /// </summary>
        private void DifferentGapRegulateTypeSelectionChanged()
        {
            // Set directly from the UUT's choice before InitialTestItem recomputes it for the
            // items in calibration.
            IsRegulateDifferentGap = (CalRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap == RegulateType.Regulate;
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 动作方式选项改变时
        /// </summary>
        private void SwitchTripTypeSelectionChanged()
        {
            // The trip type decides whether the low or the high deviation item is shown.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        /// <summary>
        /// 将xml数据转换到pressure界面控件绑定数据源上
        /// </summary>
        /// <param name="testData">测试数据</param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null)
                return;

            // Only JJG544 data with PressureData get the grouped list built from that pressure
            // data.
            JJG544_2011_TestData pressureTestData = testData as JJG544_2011_TestData;

            // After grouping, the profile rounds the set points taken from each pressure data
            // row's CalibrationPoint.
            if (pressureTestData != null)
            {
                if (pressureTestData.PressureData != null)
                {
                    pressureTestData.InitilizeGroupedTestDataList();
                }
            }
            //设置测试点
            testData.Profile.RoundSetPoint(
                pressureTestData.PressureData.Select(
                    t => t.CalibrationPoint),
                testData);
        }

        /// <summary>
        /// 设置各测试项的状态绑定属性
        /// </summary>
        /// <param name="testDataBase">测试数据</param>
        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Returns false for data of another type. Otherwise it binds the appearance and
            // insulation-strength statuses to their properties.
            JJG544_2011_TestData testData = testDataBase as JJG544_2011_TestData;
            if (testData == null)
            {
                return false;
            }
            //外观检查
            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
            //绝缘强度
            testData.TestItemOfInsulationStrengthWithCode.TestItemStatusBinding(() => testData.TestItemOfInsulationStrength);
            return true;
        }

        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            // Releases the same two bindings that BindingTestItemWithCode sets up.
            JJG544_2011_TestData testData = testDataBase as JJG544_2011_TestData;
            if (testData != null)
            {
                //外观检查
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                //绝缘强度
                testData.TestItemOfInsulationStrengthWithCode.TestItemStatusUnBinding();
            }
        }

        private void SubUUTTypeSelectionChanged()
        {
        }

        /// <summary>
        /// 新建高度差修正
        /// </summary>
        /// <param name="obj"></param>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            // Altitude correction needs test data to hold a profile.
            if (CalRecord.TestData == null)
            {
                return;
            }
            // Works on a clone, so cancelling the dialog leaves the record's profile unchanged.
            PressureCalibrationProfile profile = CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel vmodel = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection,
                                                                                                 profile.DeltaH,
                                                                                                 profile.GravityAcceleration,
                                                                                                 profile.MediumDensity,
                                                                                                 profile.RelativeMolecularMass,
                                                                                                 profile.IsGasMediume,
                                                                                                 true);

            //等待选择工作介质密度
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", vmodel);
            // On confirmation, all six values are copied into the clone. The same clone is then
            // set on both present data sets, and the data are recalculated.
            if (result.HasValue && result.Value)
            {
                profile.IsEnableAltitudeCorrection = vmodel.IsEnableAltitudeCorrection;
                profile.DeltaH = vmodel.DeltaH;
                profile.GravityAcceleration = vmodel.GravityAcceleration;
                profile.MediumDensity = vmodel.MediumDensity;
                profile.IsGasMediume = vmodel.IsGasMediume;
                profile.RelativeMolecularMass = vmodel.RelativeMolecularMass;

                if (CalRecord.AsLeftData != null)
                {
                    CalRecord.AsLeftData.Profile = profile;
                }
                if (CalRecord.AsFoundData != null)
                {
                    CalRecord.AsFoundData.Profile = profile;
                }
                Calculate(false);
            }
        }
        #endregion
    }
}
