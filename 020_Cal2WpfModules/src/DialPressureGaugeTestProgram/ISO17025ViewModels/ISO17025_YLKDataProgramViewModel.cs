/*
 * Edits one pressure-switch calibration record: it builds a fresh record with default UUT data, or
 * reopens a saved one, and then keeps its As-Found and As-Left test data in step with edits to
 * range, resolution and accuracy. A new record goes through InitializeCalibrationRecord and a
 * saved one through CreateByCalibrationRecord; either way CalRecord must be set before FormLoad
 * runs and before the view's commands fire. All methods share CalRecord, read its UUTInfo as
 * PressureSwitchInfo, and rebuild test data through InitializeProfile, InitializeData and
 * InitilizeProfile. Calculate, Degrade and CancelDegrade together move the accuracy one step at a
 * time and toggle the base's degrade flags according to the test result.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel;
using System.ComponentModel.Composition;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Business.Helper;
using Cal2.Util;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Modules.DataCenter.ISOSetDegradeList.ViewModels;
using Cal2.DataAccess;
using Cal2.UserPlugin;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ISO17025ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// Exported to MEF under this contract name; NonShared gives every import its own instance, so
    /// the fields below belong to one record only.
    /// </summary>
    [ExportViewModel("Cal2DataProgram_ISO17025_YLKDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ISO17025_YLKDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// View name set once in the constructor and handed to each Manage*Command so their dialogs
        /// know which view they belong to.
        /// </summary>
        string _View;
        public override string View
        {
            get { return _View; }
        }

        string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue<string>(ref _Title, value, "Title"); }
        }

        ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set { SetPropertyValue<ManageUUTInfoCommandTM>(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); }
        }

        ManageStandardCommandTM _ManageStandardCommand;
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue<ManageStandardCommandTM>(ref _ManageStandardCommand, value, "ManageStandardCommand"); }
        }

        ManageLabInfoCommandTM _ManageLabInfoCommand;
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue<ManageLabInfoCommandTM>(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); }
        }

        ManageTestDataCommandTM _ManageTestDataCommand;
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue<ManageTestDataCommandTM>(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); }
        }

        /// <summary>
        /// Every pressure unit name, filled in the constructor for the range-unit selectors.
        /// </summary>
        string[] _UUTRangeUnit;
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set { SetPropertyValue<string[]>(ref _UUTRangeUnit, value, "UUTRangeUnit"); }
        }

        /// <summary>
        /// Filled from the record's UUT configuration (InitializeCalibrationRecord or
        /// InitializeAccuracyList); FormLoad and AccuracySelectionChanged swap the stored accuracy
        /// type for the instance in this list with the same TypeID.
        /// </summary>
        List<AccuracyType> _AccuracyTypeList;
        public List<AccuracyType> AccuracyTypeList
        {
            get { return _AccuracyTypeList; }
            set { SetPropertyValue<List<AccuracyType>>(ref _AccuracyTypeList, value, "AccuracyTypeList"); }
        }

        /// <summary>
        /// Its order matters: Degrade lowers a Grade accuracy by moving to the next entry, and the
        /// last entry cannot be lowered further.
        /// </summary>
        List<ASMEGradeType> _AccuracyGradeList;
        public List<ASMEGradeType> AccuracyGradeList
        {
            get { return _AccuracyGradeList; }
            set { SetPropertyValue<List<ASMEGradeType>>(ref _AccuracyGradeList, value, "AccuracyGradeList"); }
        }

        /// <summary>
        /// Its first entry is the default work medium for new records and for saved records with no
        /// medium.
        /// </summary>
        ObservableCollection<string> _WorkMediumList;
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _WorkMediumList, value, "WorkMediumList"); }
        }

        /// <summary>
        /// 开关类型
        /// </summary>
        List<PressureSwitchType> _PressureSwitchTypeList;
        public List<PressureSwitchType> PressureSwitchTypeList
        {
            get { return _PressureSwitchTypeList; }
            set { SetPropertyValue<List<PressureSwitchType>>(ref _PressureSwitchTypeList, value, "PressureSwitchTypeList"); }
        }

        /// <summary>
        /// Fixed choices from 1 down to 0.0001; changing the selection only recomputes decimal
        /// digits (RedoInitializeTestData(false)).
        /// </summary>
        ObservableCollection<double> _ResolutionList;
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue<ObservableCollection<double>>(ref _ResolutionList, value, "ResolutionList"); }
        }

        /// <summary>
        /// Starts from the global pressure-switch setting; the constructor writes the field
        /// directly, so no change notification is raised for the initial value.
        /// </summary>
        private bool _IsOnlyShowOriginalData;
        public bool IsOnlyShowOriginalData
        {
            get { return _IsOnlyShowOriginalData; }
            set
            {
                SetPropertyValue<bool>(ref _IsOnlyShowOriginalData, value, "IsOnlyShowOriginalData");
            }
        }

        /// <summary>
        /// AccuracyOne, AccuracyTwo and AccuracyThree show the editor for the current accuracy
        /// type; AccuracySelectionChanged makes exactly one visible: One for FullSpan, Two for
        /// Grade, Three for Custom.
        /// </summary>
        Visibility _AccuracyOne;
        public Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set { SetPropertyValue<Visibility>(ref _AccuracyOne, value, "AccuracyOne"); }
        }

        Visibility _AccuracyTwo;
        public Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set { SetPropertyValue<Visibility>(ref _AccuracyTwo, value, "AccuracyTwo"); }
        }

        Visibility _AccuracyThree;
        public Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set { SetPropertyValue<Visibility>(ref _AccuracyThree, value, "AccuracyThree"); }
        }

        /// <summary>
        /// Filled by MEF after construction, so the constructor's null assignment does not stop the
        /// import; CalRecord-based commands and every dialog here go through it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        
        /// <summary>
        /// Commands bound by the view; each wraps one of the private handlers below.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand ResolutionSelectedChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }
        public IDelegateCommand CustomAccuracyCommand { get; private set; }
        #region 构造函数

        /// <summary>
        /// Sets up commands and lookup lists only; CalRecord does not exist yet, so
        /// record-dependent work waits for InitializeCalibrationRecord or
        /// CreateByCalibrationRecord.
        /// </summary>
        public ISO17025_YLKDataProgramViewModel()
        {
            _uiVisualizer = null;
            _IsOnlyShowOriginalData = GlobalParam.Instance.PressureSwitch.IsOnlyShowOriginalData;
            _View = "Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramView";
            ActivateCommand = new DelegateCommand(FormLoad);
            ResolutionSelectedChangedCommand = new DelegateCommand(ResolutionSelectedChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);

            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001 };
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSwitchTypeList = PressureSwitchType.GetPressureSwitchTypeItmes();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
            CustomerList = CustomerDAO.GetData().ToList();
            IsShowSetDegradeList = false;
        }

        #endregion 构造函数

        #region 初始化校准数据

        /// <summary>
        /// 根据UUT信息建立一个 新记录
        /// </summary>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Everything below works on CalRecord, not on the record argument, so the base call
            // comes first.
            base.InitializeCalibrationRecord(record);

            CalRecord.UUTInfo = new PressureSwitchInfo();
            // This first As-Found object carries the configuration's profile; InitializeData at
            // the end of this method reads it back through InitializeProfile, so the configured
            // profile seeds the test points.
            CalRecord.AsFoundData = new ISO17025_PressureSwitch_TestData(CalRecord.UUTInfo as PressureSwitchInfo, CalRecord.TestConfiguration.Profile as PressureSwitchCalibrationProfile, GlobalParam.Instance.PressureSwitch.Accuracy);
            CalRecord.AsFoundData.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
            // Loaded before the defaults below because a new UUT takes the first accuracy type
            // from this list.
            AccuracyTypeList = CalRecord.UUTConfiguration.GetAccuracyTypeList();
            #region 自动选择表计的
            // When no earlier calibration data is found, the UUT gets defaults: the first work
            // medium, a 0–100 kPa range, the first accuracy type at 0.1 %FS, and the first grade;
            // when the call returns true, these are skipped.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
                pti.UUTType = CalRecord.UUTConfiguration.CurrentUUTType; //表计类型
                pti.WorkMeidum = WorkMediumList.FirstOrDefault();
                pti.Range.Down.P = 0;
                pti.Range.Down.Unit = PressureUnit.kPa;
                pti.Range.Up.P = 100;
                pti.Range.Up.Unit = PressureUnit.kPa;
                pti.Range.Unit = pti.Range.Down.Unit;
                pti.Accuracy = new PressureAccuracy();
                pti.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                pti.Accuracy.FSPercent = 0.1;
                pti.Accuracy.Grade = AccuracyGradeList.FirstOrDefault(); //精度值
                pti.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy; //估算精度
            }
            //原精度，还原
            PressureSwitchInfo pti2 = CalRecord.UUTInfo as PressureSwitchInfo;
            // A new record starts not degraded; CreateByCalibrationRecord shows the cancel-degrade
            // action only when OriginalAccuracy is non-null.
            pti2.OriginalAccuracy = null;
            #endregion
            #region 初始化压力开关检定规程
            // Copies every norm of the configuration into a serializable list; the first one
            // becomes the selected code and name, and with no norms both stay untouched.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                var temp = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(temp);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            #endregion
            #region 初始化校准信息
            // Without the record-number plugin the number comes from the serial-number table, and
            // an empty string is used when no serial number is returned; with the plugin, the
            // plugin supplies it.
            if (!Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
            {
                SerialNumber = SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID,
                                                                                 CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, CalRecord.UUTInfo.UUTName, true);
                if (SerialNumber != null)
                    CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(CalRecord.UUTConfiguration.CurrentUUTType);
            }

            CalRecord.CalibrationInfo.CertificateNo = "";//证书编号
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;//校准日期
            CalRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;//校准周期数值
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();//校准周期类型数据源
            CalRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;//校准周期日期类型值,0：年，1：月，2：日
            // Needs CalibrationDate, CalIntervalValue and the interval type set just above;
            // CalIntervalValue is nullable and .Value throws if the global interval is null.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);//计算出到期日期
            CalRecord.CalibrationInfo.VerificationDate = null;//检定日期
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;//收表日期
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;//检定员
            CalRecord.CalibrationInfo.Auditor = null;//审核员
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);//对应的实验室
            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;//业务类型，校准
            #endregion
            #region 初始化数据
            // Replaces the As-Found object with a full rebuild, which recreates the set points
            // from the profile prepared by InitializeProfile.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            #endregion
            #region 命令初始化
            // Created only now, after CalRecord holds UUT data, lab info and test data, because
            // each command is built around this record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            #endregion
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWSWITCHGAUGECALRECORD");

            #region 处理精度，开关类型，工作介质
            // Fallbacks for UUTs that still lack values, for example when earlier data skipped the
            // defaults: accuracy becomes the first type at 1 %FS, and the switch type and work
            // medium take their lists' first entries.
            PressureSwitchInfo pti3 = CalRecord.UUTInfo as PressureSwitchInfo;
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0 && pti3.Accuracy == null)
            {
                pti3.Accuracy = new PressureAccuracy() { Type = AccuracyTypeList[0], FSPercent = 1 };
            }
            if (PressureSwitchTypeList != null && PressureSwitchTypeList.Count > 0 && pti3.SwitchType == null) pti3.SwitchType = PressureSwitchTypeList[0];
            if (WorkMediumList != null && WorkMediumList.Count > 0 && pti3.WorkMeidum == null) pti3.WorkMeidum = WorkMediumList[0];
            // Runs last so resolution is derived after range and accuracy are settled.
            pti3.GetResolution();

            #endregion
        }
        #endregion

        #region 解析DM对象，并且用它初始化数据
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Marks the record as saved, so RedoInitializeTestData leaves its test points alone
            // when range, resolution or accuracy change.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITSWITCHGAUGECALRECORD");
            // Uses the argument because CalRecord is assigned only on the next line.
            InitializeAccuracyList(record);
            CalRecord = record;
            #region 初始化量程单位
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            // Unit objects are rebuilt from their stored names; the range unit follows the lower
            // bound's unit.
            pti.Range.Down.Unit = Unit.GetUnit(pti.Range.Down.SUnit);
            pti.Range.Up.Unit = Unit.GetUnit(pti.Range.Up.SUnit);
            pti.Range.Unit = pti.Range.Down.Unit;

            #endregion
            #region 处理精度，开关类型，工作介质
            if (string.IsNullOrEmpty(pti.WorkMeidum)) pti.WorkMeidum = WorkMediumList[0];

            // A stored failing result shows the degrade action at once.
            if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                IsShowDegrade = true;
            }
            //处理精度为满量程的降档问题
            if (pti.OriginalAccuracy != null)
            {
                // A non-null OriginalAccuracy means the record was saved degraded, so it can be
                // undone.
                IsShowCancelDegrade = true;
            }
             // Only full-span accuracy offers editing the degrade list.
             if (pti.Accuracy.Type == AccuracyType.FullSpan)
            {
                IsShowSetDegradeList = true;
            }

            // An unknown switch type is replaced with the first list entry so validation does not
            // fail on reopening.
            if (pti.SwitchType == PressureSwitchType.Unknow && PressureSwitchTypeList != null) pti.SwitchType = PressureSwitchTypeList[0];
            #endregion
            #region 检定规程
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            #endregion
            // Test data get the live UUTInfo before recalculation; As-Left is handled second, so
            // when both sets exist its result decides CalibrationResult.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsFoundData.Calculate();
                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsFoundData.TestResult;
            }
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                CalRecord.AsLeftData.Calculate();
                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsLeftData.TestResult;
            }
            // Commands are rebuilt around the record just assigned.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }
        #endregion

        #region 装载界面时动作
        public override void FormLoad()
        {
            // Accuracy type and switch type are replaced by the list instances with the same ID,
            // so each stored value is one of the lists' own objects; with no match they become
            // null.
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            if (pti != null)
            {
                pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault(); //精度类型
                pti.SwitchType = PressureSwitchTypeList.Where(t => t.ID == pti.SwitchType.ID).FirstOrDefault();
            }

            // Both calls return early for a missing data set, so either may be null.
            InitialBindingPressureData(CalRecord.AsFoundData as ISO17025_PressureSwitch_TestData);
            InitialBindingPressureData(CalRecord.AsLeftData as ISO17025_PressureSwitch_TestData);

            if (CalRecord.AsFoundData == null)
            {
                IsAsFoundDataHasValue = false;
            }
            else
            {
                IsAsFoundDataHasValue = true;
            }
            if (CalRecord.AsLeftData == null)
            {
                IsAsLeftDataHasValue = false;
            }
            else
            {
                IsAsLeftDataHasValue = true;
            }
            // Refreshes the accuracy editors and normalizes the type without rebuilding test
            // points.
            AccuracySelectionChanged(false);
            #region 如果标准器或基本信息不合规，那么结果置为校准中
            string error = string.Empty;
            // A record whose standards or basic information fail the checks is shown as still in
            // calibration, whatever result was stored.
            if (!ValidBeforeCalculation() || !ValidBaseInfo(ref error))
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
            #endregion
        }
        #endregion

        #region 计算结果
        public override bool Calculate(bool isShowMessage)
        {
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            // Custom accuracy must cover exactly the UUT range: the smallest RangeMin must equal
            // the lower bound and the largest RangeMax the upper. For a 0–100 range, segments 0–50
            // and 50–100 pass, while 0–60 alone stops the calculation and returns false.
            if (pti.Accuracy != null && pti.Accuracy.Type == AccuracyType.Custom) //自定义精度
            {
                if (pti.Range.Down.P != pti.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin) ||
                    pti.Range.Up.P != pti.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    if (isShowMessage) ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }
            // The base result is returned unchanged; the block below only decides whether to show
            // the degrade action.
            bool result = base.Calculate(isShowMessage);
            // The As-Left result is checked when As-Left exists, otherwise As-Found; UnPass sets
            // IsShowDegrade, and Degrade reads this flag after Calculate(false) to see whether the
            // lowered accuracy passes.
            if (pti.Accuracy.Type != AccuracyType.Custom)
            {
                ISO17025_PressureSwitch_TestData data;
                if (CalRecord.AsLeftData != null)
                {
                    data = CalRecord.AsLeftData as ISO17025_PressureSwitch_TestData;
                }
                else
                {
                    data = CalRecord.AsFoundData as ISO17025_PressureSwitch_TestData;
                }
                if (data.TestResult == Cal2.MetrologyBase.CalibrationRecordTestItemStatus.UnPass)
                {
                    IsShowDegrade = true;
                }
            }
            return result;
        }
        #endregion

        #region 降档
        public override void Degrade()
        {
            // Saves the current accuracy in OriginalAccuracy, lowers it one step, and
            // recalculates; CancelDegradeNotSave relies on OriginalAccuracy being set first.
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            if (pti.Accuracy.Type == AccuracyType.Grade) //等级精度
            {
                pti.OriginalAccuracy = new PressureAccuracy();
                pti.OriginalAccuracy.Grade = pti.Accuracy.Grade;
                // Moves to the next grade in AccuracyGradeList; with grades A, B, C the grade B
                // becomes C, while C is left as is because the loop stops before the last index.
                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (pti.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        pti.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }
                Calculate(false);
                // A passing result leads to a question: Yes keeps the lowered grade and calls the
                // base CancelDegrade; No restores the original grade through CancelDegradeNotSave.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pti.Accuracy)) == MessageBoxResult.Yes)
                    {
                        IsShowDegrade = false;
                        base.CancelDegrade();
                    }
                    else
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    return;
                }
            }
            else if (pti.Accuracy.Type == AccuracyType.FullSpan) //满量程
            {
                // Full-span accuracy steps through the switch accuracy list of a new
                // YLKSetDegradeListViewModel and recalculates after every step, stopping at the
                // first pass.
                YLKSetDegradeListViewModel setDegradeListViewModel = new YLKSetDegradeListViewModel();
                pti.OriginalAccuracy = new PressureAccuracy();
                pti.OriginalAccuracy.FSPercent = pti.Accuracy.FSPercent;
                for (int i = 0; i < setDegradeListViewModel.SwitchAccuracyList.Count - 1; i++)
                {
                    // With a list 0.5, 1, 1.5, a value of 0.5 becomes 1 on the first pass and 1.5
                    // on the second; Calculate runs each pass even when the value did not change.
                    if (pti.Accuracy.FSPercent >= setDegradeListViewModel.SwitchAccuracyList[i])
                    {
                        pti.Accuracy.FSPercent = setDegradeListViewModel.SwitchAccuracyList[i + 1];
                    }
                    Calculate(false);
                    if (!IsShowDegrade)
                    {
                        IsShowCancelDegrade = true;
                        // The accuracy text is shown with "±(" and ")" removed.
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pti.Accuracy.ToString().Replace("±(", "").Replace(")", ""))) == MessageBoxResult.Yes)
                        {
                            IsShowDegrade = false;
                            base.CancelDegrade();
                        }
                        else
                        {
                            IsShowCancelDegrade = false;
                            CancelDegradeNotSave();
                        }
                        return;
                    }
                }
            }
            // Reached when no step passed or the type is neither Grade nor FullSpan; the failure
            // message is shown and the saved accuracy restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }
        #endregion

        #region 取消降档
        /// <summary>
        /// Restores the accuracy and recalculates before the base step runs.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }
        /// <summary>
        /// Restores only the field of the current type: FSPercent for FullSpan, Grade for Grade.
        /// For those types OriginalAccuracy must be set, then it is cleared, the cancel action
        /// hidden and the result recalculated.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            if (pti.Accuracy.Type == AccuracyType.FullSpan) //满量程
            {
                pti.Accuracy.FSPercent = pti.OriginalAccuracy.FSPercent;
            }
            if (pti.Accuracy.Type == AccuracyType.Grade) //等级精度
            {
                pti.Accuracy.Grade = pti.OriginalAccuracy.Grade;
            }
            pti.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }
        #endregion

        #region 设置降档区间
        /// <summary>
        /// Opens the degrade-list dialog on a fresh view model; the dialog result is not used here.
        /// </summary>
        public override void SetDegradeList()
        {
                YLKSetDegradeListViewModel setDegradeListViewModel = new YLKSetDegradeListViewModel();
                _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_YLKDataProgramSetDegradeListView", setDegradeListViewModel);
        }
        #endregion

        #region 新建校准要求
        /// <summary>
        /// The new profile starts as a clone of the As-Left profile, or of the As-Found profile
        /// when there is no As-Left data.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            CalibrationProfileBase profile = new PressureSwitchCalibrationProfile();
            if (CalRecord.AsLeftData != null)
            {
                profile = CalRecord.AsLeftData.Profile.Clone() as PressureSwitchCalibrationProfile;
            }
            else
            {
                profile = CalRecord.AsFoundData.Profile.Clone() as PressureSwitchCalibrationProfile;
            }
            if (CalRecord.UUTInfo == null) return;
            // The helper edits the cloned profile for this UUT; if it reports not OK, the method
            // returns and the test data keep their old profile.
            UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            UUTCalProfileHelper uutcalProfileHelper = new UUTCalProfileHelper(uut, profile, true);
            if (!uutcalProfileHelper.IsOK) return;
            profile = uutcalProfileHelper.Profile;
            // Clears the record's calculated flag because both data sets get new points below.
            CalRecord.CalibrationInfo.IsCalculation = false;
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
        #endregion

        #region 精度类型修改时
        /// <summary>
        /// Reloads the accuracy lists for the given record, before CalRecord is replaced.
        /// </summary>
        private void InitializeAccuracyList(CalibrationRecord record)
        {
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        /// <summary>
        /// The dialog title depends on whether the UUT is new.
        /// </summary>
        private void CustomAccuracy()
        {
            string title = string.Empty;
            if (CalRecord.UUTInfo.IsNew) title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY"); else title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");
            var viewModel = new Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels.NewCustomAccuracyViewModel(CalRecord.UUTInfo as DigitalPressureGaugeInfo) { Title = title };
            var result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", viewModel);
            // A dialog closed without confirming (false or null) clears the segmented accuracy; a
            // confirmed one copies the segments and gives both data sets the current UUTInfo.
            if (result == false || result == null)
            {
                (CalRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = null;
            }
            else
            {
                (CalRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy = viewModel.UUT.Accuracy.SegmentAccuracy;
                if (CalRecord.AsFoundData != null) CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                if (CalRecord.AsLeftData != null) CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
            }
        }
        #endregion 

        #region 初始化测试点数据

        /// <summary>
        /// Builds the profile first: InitializeProfile reads the existing data sets' profiles
        /// before any is replaced.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            PressureSwitchCalibrationProfile profile = InitializeProfile(pti);
            // Decided by reference before a new object is created below, so the rebuilt data keeps
            // its As-Left or As-Found role.
            bool isAsLeft = data == CalRecord.AsLeftData;
            if (initialAllInfo)
            {
                // Only a full rebuild creates a new object and new set points; otherwise the
                // existing data is updated in place.
                data = new ISO17025_PressureSwitch_TestData(pti, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
            }
            if (isAsLeft)
            {
                data.DataType = TestDataType.AsLeft;
            }
            else
            {
                data.DataType = TestDataType.AsFound;
            }
            // Reference values get one decimal digit more than UUT readings: if GetDataDigits
            // gives 2 for a 0.01 resolution, the reference uses 3.
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pti.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.AccuracyGrades = GlobalParam.Instance.PressureSwitch.Accuracy;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            if (initialAllInfo)
            {
                InitilizeProfile(data);
            }
            return data;
        }

        /// <summary>
        /// Like a full InitializeData, but the caller chooses the data type; the accuracy grades
        /// come only from the constructor argument.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            PressureSwitchCalibrationProfile profile = InitializeProfile(pti);

            TestDataBase data = new ISO17025_PressureSwitch_TestData(pti, profile, GlobalParam.Instance.PressureSwitch.Accuracy);
            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pti.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            InitilizeProfile(data);
            return data;
        }

        /// <summary>
        /// Reuses the As-Left profile, else the As-Found one, and changes that same object in
        /// place: its range is set to the UUT range and its set points are redivided. With no
        /// profile, a new one-way profile with one set point and no negative points is made.
        /// </summary>
        private PressureSwitchCalibrationProfile InitializeProfile(PressureSwitchInfo pInfo)
        {
            PressureSwitchCalibrationProfile psp = new PressureSwitchCalibrationProfile();
            if (CalRecord.AsLeftData != null && CalRecord.AsLeftData.Profile != null)
            {
                psp = CalRecord.AsLeftData.Profile as PressureSwitchCalibrationProfile;
                psp.Range = pInfo.Range;
                psp.Points = psp.AutoDivideSetPoints();
            }
            else if (CalRecord.AsFoundData != null && CalRecord.AsFoundData.Profile != null)
            {
                psp = CalRecord.AsFoundData.Profile as PressureSwitchCalibrationProfile;
                psp.Range = pInfo.Range;
                psp.Points = psp.AutoDivideSetPoints();
            }
            else
            {
                psp.Range = pInfo.Range;
                psp.DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                psp.SetPointNumber = 1;
                psp.NegativeSetPointNumber = 0;
                psp.Points = psp.AutoDivideSetPoints();
            }
            return psp;
        }
        #endregion

        #region 初始化压力数据
        /// <summary>
        /// 初始化压力数据
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // Rebuilds the rows for every cycle and every point: 2 cycles with 3 points give 6
            // rows, numbered 1–3 in cycle 1 and 1–3 in cycle 2.
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            ISO17025_PressureSwitch_TestData testData = data as ISO17025_PressureSwitch_TestData;
            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            testData.SourcePressureData = new ObservableCollection<ISO17025_PressureSwitchSetPointData>();
            for (int j = 0; j < data.Profile.Cycles; j++)
            {
                for (int i = 0; i < data.Profile.Points.Count; i++)
                {
                    ISO17025_PressureSwitchSetPointData spd = new ISO17025_PressureSwitchSetPointData(testData, testData.Profile.Points[i]);

                    spd.SequenceNumber = i + 1;
                    spd.CycleIndex = j + 1;
                    testData.SourcePressureData.Add(spd);
                }
            }
            // Rows are grouped right after being built so the view shows the new list.
            InitialBindingPressureData(testData);
        }
        #endregion

        #region 初始化测试点数据
        /// <summary>
        /// Only records still being created are rebuilt; saved records (IsNew false) keep their
        /// test points.
        /// </summary>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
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

        #region 基本信息验证
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;

            // Starts from the base result and its messages; each failed check below appends one
            // localized line and clears the result.
            result = base.ValidBaseInfo(ref errorMessage);
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;

            // Without switch information no further checks run.
            if (pti == null)
            {
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                return false;
            }

            if (string.IsNullOrEmpty(pti.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            if (!pti.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            // The range fails when a bound is NaN, the unit is missing, or either bound is
            // positive and the lower bound is not below the upper. Thus 10 to 5 fails, while 0 to
            // 0 and -100 to -200 pass because neither bound is positive.
            if (double.IsNaN(pti.Range.Down.P) || double.IsNaN(pti.Range.Up.P) || pti.Range.Down.Unit == null ||
    ((pti.Range.Down.P > 0 || pti.Range.Up.P > 0) && pti.Range.Down.P >= pti.Range.Up.P))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // Resolution must be a positive number; NaN or zero fails.
            if (double.IsNaN(pti.Resolution) || pti.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (string.IsNullOrEmpty(pti.WorkMeidum))//工作介质
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_WORKMEDIUM") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // An unknown switch type is reported under the UUT-type label.
            if (pti.SwitchType == PressureSwitchType.Unknow)//开关类型
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_UUTTYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            return result;
        }
        #endregion

        #region 修改分辨力
        /// <summary>
        /// 分辨力修改时
        /// </summary>
        private void ResolutionSelectedChanged()
        {
            // Only digits change, so the set points stay as they are.
            RedoInitializeTestData(false);
        }
        /// <summary>
        /// 量程修改时
        /// </summary>
        private void RangeTextChanged()
        {
            // A new range needs new set points, so a full rebuild runs before the resolution is
            // recomputed.
            RedoInitializeTestData(true);
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            pti.GetResolution();
        }
        /// <summary>
        /// 量程单位修改时
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            // The range unit follows the lower bound's unit name.
            pti.Range.Unit = Unit.GetUnit(pti.Range.Down.SUnit);
            pti.Resolution = pti.Resolution;
        }
        /// <summary>
        /// 算法类型修改时
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // User changes rebuild the test data; FormLoad calls the overload with false.
            AccuracySelectionChanged(true);
        }
        /// <summary>
        /// 算法类型修改时
        /// </summary>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            PressureSwitchInfo pti = CalRecord.UUTInfo as PressureSwitchInfo;
            // An unknown type or one not in the list falls back to the first entry; otherwise it
            // is swapped for the list instance with the same TypeID.
            if (pti.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pti.Accuracy.Type)) pti.Accuracy.Type = AccuracyTypeList.FirstOrDefault(); else pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault(); //精度类型
            if (pti.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = Visibility.Visible;
                AccuracyTwo = AccuracyThree = Visibility.Collapsed;
                IsShowSetDegradeList = true;
            }
            else if (pti.Accuracy.Type == AccuracyType.Grade)
            {
                // The grade gets the same normalization as the type above.
                if (pti.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pti.Accuracy.Grade)) pti.Accuracy.Grade = AccuracyGradeList.FirstOrDefault(); else pti.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pti.Accuracy.Grade.TypeID).FirstOrDefault();//精度等级

                AccuracyOne = AccuracyThree = Visibility.Collapsed;
                AccuracyTwo = Visibility.Visible;
                IsShowSetDegradeList = false;
            }
            else if (pti.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyOne = AccuracyTwo = Visibility.Collapsed;
                AccuracyThree = Visibility.Visible;
                IsShowSetDegradeList = false;
                // Custom accuracy hides the degrade action, since Degrade does not handle this
                // type.
                IsShowDegrade = false;
            }
            // Stores the accuracy text after type and grade are normalized.
            pti.AccuracyStr = pti.Accuracy.ToString();//合格判据
            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(false);
            }
        }
        #endregion

        #region 绑定数据
        /// <summary>
        /// A null data set is ignored, so callers need not check As-Left or As-Found.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null) return;
            ISO17025_PressureSwitch_TestData gdata = testData as ISO17025_PressureSwitch_TestData;
            if (gdata != null && gdata.SourcePressureData != null)
            {
                // Grouping by SequenceNumber puts the rows for one set point from every cycle into
                // one group.
                gdata.GroupedTestDataList = new ListCollectionView(gdata.SourcePressureData);    //使控件自动分组
                gdata.GroupedTestDataList.GroupDescriptions.Clear();
                gdata.GroupedTestDataList.GroupDescriptions.Add(new PropertyGroupDescription("SequenceNumber"));
            }
            // Set points are rounded after grouping; the rows must exist at this point.
            testData.Profile.RoundSetPoint(gdata.SourcePressureData.Select(t => t.CalibrationPoint));
        }
        #endregion
    }
}
