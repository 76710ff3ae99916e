/*
 * Drives the editing window for a pressure scanner calibration record. The constructor fills the
 * option lists. InitializeCalibrationRecord sets up a new record with defaults, while
 * CreateByCalibrationRecord rebinds a stored one, and FormLoad swaps the record's service
 * condition, accuracy and sensor type for the matching instances in those lists. Most change
 * commands end in RedoInitializeTestData, which, for new records only, rebuilds the as-found and
 * as-left data through InitializeData, InitializeProfile, InitilizeProfile and InitialTestItem.
 * Calculate refreshes the calculation method and sets the no-pass and degrade flags, which Degrade
 * reads while stepping through AccuracyList. CalRecord, AccuracyList, CalibrationItemList and
 * IsClosingWindow are state shared by all of these.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Cal2.Core.Extensions;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq;
using System.Linq.Expressions;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.DomainModel.ViewModels;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.PressureDataProgram.DataStruct;
using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration.TestProgram;
namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// NonShared gives every import its own instance, so the option lists, CalibrationItemList and
    /// the closing flag below belong to one window. The string contract name is the key under which
    /// the view model is exported.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJF329_2022_PressureScannerDataProgramViewModel")]
    public class JJF329_2022_PressureScannerDataProgramViewModel : PressureDataProgramViewModel
    {
        #region property

        /// <summary>
        /// Filled once in the constructor from PressureUnit.GetPressureUnitValues and only read by
        /// bindings afterwards.
        /// </summary>
        private string[] _UUTRangeUnit;
        /// <summary>
        /// uut 量程单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            // Returns the array set in the constructor; nothing in this class writes it again.
            get { return this._UUTRangeUnit; }
            set
            {
                SetPropertyValue(ref this._UUTRangeUnit, value, () => this.UUTRangeUnit);
            }
        } 

        /// <summary>
        /// Pressure units from Unit.GetPressureUnits, set in the constructor; the range units
        /// themselves are resolved separately through Unit.GetUnit from the stored unit strings.
        /// </summary>
        private List<Unit> _PressureUnitList = null;
        /// <summary>
        /// 单位 压力
        /// </summary>
        public List<Unit> PressureUnitList
        {
            get { return this._PressureUnitList; }
            set
            {
                SetPropertyValue(ref this._PressureUnitList, value, () => this.PressureUnitList);
            }
        } 

        /// <summary>
        /// The record's ServiceCondition is repeatedly replaced by the element of this list with
        /// the same ID, so the selected value is the very object the list holds.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// 使用状况 压力
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return this._ServiceConditionList; }
            set
            {
                SetPropertyValue(ref this._ServiceConditionList, value, () => this.ServiceConditionList);
            }
        } 

        /// <summary>
        /// Built by InitializeAccuracyList from the global accuracy values, one PressureAccuracy
        /// per value in the global order. Degrade walks this order to pick the next accuracy.
        /// CreateByCalibrationRecord may append one extra entry for a stored accuracy that the
        /// global list lacks.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// 精度 压力
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            // Matching against this list is done by FSPercent, because InitializeAccuracyList
            // creates new PressureAccuracy objects on each call.
            get { return this._AccuracyList; }
            set
            {
                SetPropertyValue(ref this._AccuracyList, value, () => this.AccuracyList);
            }
        } 

        /// <summary>
        /// Holds the global accuracy collection object itself, assigned in the constructor and
        /// again in InitializeAccuracyList, so changes to one are seen through the other.
        /// </summary>
        private ObservableCollection<double> _AccuracyGradeCN;
        /// <summary>
        /// 精度
        /// </summary>
        public ObservableCollection<double> AccuracyGradeCN
        {
            get { return this._AccuracyGradeCN; }
            set
            {
                SetPropertyValue(ref this._AccuracyGradeCN, value, () => this.AccuracyGradeCN);
            }
        }

        /// <summary>
        /// The first entry is the fallback whenever the scanner info has an empty work medium, both
        /// for new and for loaded records.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// 工作介质
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return this._WorkMediumList; }
            set
            {
                SetPropertyValue(ref this._WorkMediumList, value, () => this.WorkMediumList);
            }
        } 
        
        /// <summary>
        /// A new record without last-time data takes the first entry; loaded records are matched to
        /// an entry by TypeID.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// 传感器类型
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return this._PressureSensorTypeList; }
            set
            {
                SetPropertyValue(ref this._PressureSensorTypeList, value, () => this.PressureSensorTypeList);
            }
        }

        /// <summary>
        /// Fixed set of six resolutions, from 1 down to 0.00001, each a tenth of the one before.
        /// </summary>
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// 分辨力
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return this._ResolutionList; }
            set
            {
                SetPropertyValue(ref this._ResolutionList, value, () => this.ResolutionList);
            }
        }

        /// <summary>
        /// Holds the calibration items whose ServiceCondition equals the scanner's current one.
        /// InitialTestItem replaces it on each call, and the item configuration dialog edits it.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        /// <summary>
        /// 检定项
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            // Bindings that captured the old collection must re-read this property, because
            // InitialTestItem assigns a new collection rather than changing the existing one.
            get { return this._CalibrationItemList; }
            set
            {
                SetPropertyValue(ref this._CalibrationItemList, value, () => this.CalibrationItemList);
            }
        }

        /// <summary>
        /// Set together with IsShowNoPassExpander after a successful Calculate(bool), and always to
        /// the same value there.
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// 是否显示不合格原因内容
        /// </summary>
        public bool IsShowNoPassContent
        {
            get { return this._IsShowNoPassContent; }
            set
            {
                SetPropertyValue(ref this._IsShowNoPassContent, value, () => this.IsShowNoPassContent);
            }
        }

        /// <summary>
        /// True after a successful calculation when the record has no-pass text or the user edited
        /// that text. InitilizeProfile and NewCalibration set it back to false.
        /// </summary>
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// 是否显示不合格原因
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get { return this._IsShowNoPassExpander; }
            set
            {
                SetPropertyValue(ref this._IsShowNoPassExpander, value, () => this.IsShowNoPassExpander);
            }
        }
        /// <summary>
        /// Set by Closed. The sensor type, resolution, service condition, range, range unit,
        /// accuracy, channel count and multi-group handlers return at once while it is true, so
        /// selection events raised while the window closes do not rebuild data. Nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool _IsClosingWindow;
        /// <summary>
        /// 是否正在关闭窗口
        /// </summary>
        public bool IsClosingWindow
        {
            get { return this._IsClosingWindow; }
            set
            {
                SetPropertyValue(ref this._IsClosingWindow, value, () => this.IsClosingWindow);
            }
        }

        /// <summary>
        /// 【通道管理】按钮 是否可用
        /// </summary>
        public bool CanManageChannel
        {
            get
            {
                // Serves as the CanExecute test of ChannelManagementCommand: false when the UUT
                // info is not a PressureScannerInfo, and true only when its ChannelCount is above
                // zero.
                PressureScannerInfo pScannerInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
                return pScannerInfo == null ? false : pScannerInfo.ChannelCount > 0;
            }
        }

        /// <summary>
        /// RedoInitializeTestData resets this to 0 after rebuilding, because the rebuilt data may
        /// hold a different number of groups than the index pointed into.
        /// </summary>
        private int _SelectedGroupDataViewIndex = 0;
        /// <summary>
        /// 数据视图选中的分组索引
        /// </summary>
        public int SelectedGroupDataViewIndex
        {
            // Plain backing-field read; the value is only changed through the setter below or by
            // RedoInitializeTestData.
            get { return _SelectedGroupDataViewIndex; }
            set
            {
                SetPropertyValue(ref this._SelectedGroupDataViewIndex, value, () => this.SelectedGroupDataViewIndex);
            }
        }
        #endregion
        #region command
        /// <summary>
        /// 初始化窗体命令
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 传感器类型 命令
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 分辨力
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 状态 命令
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        /// <summary>
        /// uut量程 命令
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        /// <summary>
        /// uut量程单位 命令
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        /// <summary>
        /// 精度
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 高度差修正命令
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand { get; private set; }

        /// <summary>
        /// 检定项配置
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand { get; private set; }

        /// <summary>
        /// 通道管理命令
        /// </summary>
        public IDelegateCommand ChannelManagementCommand { get; private set; }
        /// <summary>
        /// 通道数改变命令
        /// </summary>
        public IDelegateCommand ChannelCountChangedCommand { get; private set; }

        /// <summary>
        /// 是否开启分组命令
        /// </summary>
        public IDelegateCommand IsMultiGroupChangedCommand { get; private set; }

        /// <summary>
        /// 量程分组配置
        /// </summary>
        public IDelegateCommand RangeGroupManageCommand { get; private set; }
        /// <summary>
        /// 窗口关闭时命令
        /// </summary>
        public IDelegateCommand ClosedCommand { get; private set; }

        #endregion

        /// <summary>
        /// 构造方法
        /// </summary>
        public JJF329_2022_PressureScannerDataProgramViewModel()
        {
            // View name under which the window for this view model is looked up.
            this._View = "Cal2UI_PressureDataProgram_JJF329_2022_PressureScannerDataProgramView";
            this.ActivateCommand = new DelegateCommand(this.FormLoad);
            this.PressureSensorTypeSelectionChangedCommand = new DelegateCommand(this.PressureSensorTypeSelectionChanged);
            this.ResolutionSelectionChangedCommand = new DelegateCommand(this.ResolutionSelectionChanged);
            this.ServiceConditionSelectionChangedCommand = new DelegateCommand(this.ServiceConditionSelectionChanged);
            this.RangeTextChangedCommand = new DelegateCommand(this.RangeTextChanged);
            this.RangeUnitSelectionChangedCommand = new DelegateCommand(this.RangeUnitSelectionChanged);
            // The accuracy command is the only one here that takes the selection event arguments,
            // since AccuracySelectionChanged compares the removed and the added accuracy.
            this.AccuracySelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(this.AccuracySelectionChanged);
            this.AltitudeDifferenceCorrectionCommand = new DelegateCommand(this.NewAltitudeDifferenceCorrection);
            // Item configuration can only execute while IsEnableEdit is true.
            this.EditCalibrationItemsProfileCommand = new DelegateCommand(this.EditCalibrationItemsProfile, () => this.IsEnableEdit);
            this.ClosedCommand = new DelegateCommand(this.Closed);

            this.AccuracyGradeCN = GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList;
            // Enabled only while CanManageChannel is true, that is, when the scanner info has at
            // least one channel.
            this.ChannelManagementCommand = new DelegateCommand(this.ChannelManagement, () => this.CanManageChannel);
            this.ChannelCountChangedCommand = new DelegateCommand(this.ChannelCountChanged);
            this.IsMultiGroupChangedCommand = new DelegateCommand(this.OnIsMultiGroupChanged);
            this.RangeGroupManageCommand = new DelegateCommand(this.RangeGroupManage);

            // The option lists are filled before any record is loaded, because the initialization
            // methods pick defaults from them and match stored values against them.
            this.UUTRangeUnit = PressureUnit.GetPressureUnitValues();

            this.PressureUnitList = Unit.GetPressureUnits();
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();

            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };
            this.WorkMediumList = WorkMediumHelper.GetDefaultData();
            this.PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

            // Must run in the constructor: CreateByCalibrationRecord reads and appends to
            // AccuracyList without creating it.
            this.InitializeAccuracyList();
        }

        #region 重写基类方法
        /// <summary>
        /// Sets up a brand-new record. The base initialization runs first, then the UUT info and
        /// profile are replaced with scanner types before defaults, record numbers, dates, audit
        /// fields, the lab, items and the as-found data are filled in.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            #region 初始化数据对象

            //初始化UUTINFO和Profile
            this.CalRecord.UUTInfo = new PressureScannerInfo();
            this.CalRecord.TestConfiguration.Profile = new PressureScannerCalibrationProfile();

            PressureScannerInfo pInfo;

            // When GetLastTimeCalibrationData reports false, the new scanner info gets its
            // defaults here: empty name and serial number, and the first accuracy, medium and
            // sensor type.
            if (!this.GetLastTimeCalibrationData(this.CalRecord.UUTConfiguration.UUTTypeID,
                this.CalRecord.UUTConfiguration.ID))
            {
                this.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                this.CalRecord.UUTInfo.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.UUTInfo.UUTName = string.Empty;
                this.CalRecord.UUTInfo.FactoryNo = string.Empty;

                pInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
                if (this.ServiceConditionList != null && this.ServiceConditionList.Count > 0)
                {
                    // The default service condition is matched by ID, so it is the list's
                    // instance; FirstOrDefault leaves it null when no ID matches.
                    pInfo.ServiceCondition = this.ServiceConditionList
                        .Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID)
                        .FirstOrDefault();
                }
                if (this.AccuracyList != null && this.AccuracyList.Count > 0)
                {
                    pInfo.Accuracy = this.AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    pInfo.WorkMeidum = WorkMediumList[0];
                }
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    pInfo.SensorType = PressureSensorTypeList[0];
                }

                // Default range is 0 to 25 psi, and the range unit follows the lower bound's unit.
                pInfo.Range.Down.P = 0;
                pInfo.Range.Down.Unit = PressureUnit.psi;
                pInfo.Range.Up.P = 25;
                pInfo.Range.Up.Unit = PressureUnit.psi;
                pInfo.Range.Unit = pInfo.Range.Down.Unit;

                // With 16 channels set, ChannelCountChanged builds channels 1 to 16 into the
                // extend info, when that info exists, and resizes any channel groups.
                pInfo.ChannelCount = 16;
                ChannelCountChanged();

                this.CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }

            //初始化原精度
            pInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            // A null OriginalAccuracy marks the record as not degraded; Degrade stores the
            // pre-degrade accuracy here.
            pInfo.OriginalAccuracy = null;
            //初始化不合格原因列表
            this.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();

            // Each industry norm of the UUT configuration is wrapped in a
            // SerializableIndustryNorm; the first one supplies the record's norm code and name.
            for (int i = 0; i < this.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(this.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                this.CalRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
            }

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null &&
                this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            //更新界面显示
            PressureScannerInfo pScanner = this.CalRecord.UUTInfo as PressureScannerInfo;
            // InitializeAccuracyList creates new PressureAccuracy objects, so the scanner's
            // accuracy is matched again by FSPercent. If it is null or has no match, it falls back
            // to the first entry. For example, a stored 0.05 finds the 0.05 entry, while a value
            // the list lacks becomes the first entry. With an empty list the accuracy stays as it
            // was.
            InitializeAccuracyList();

            if (string.IsNullOrEmpty(pScanner.WorkMeidum)) pScanner.WorkMeidum = this.WorkMediumList[0];
            if (pScanner.Accuracy != null)
            {
                pScanner.Accuracy = this.AccuracyList == null || this.AccuracyList.Count <= 0 ? pScanner.Accuracy
                    : AccuracyList.Where(t => t.FSPercent == pScanner.Accuracy.FSPercent).FirstOrDefault();
            }
            if (pScanner.Accuracy == null)
            {
                pScanner.Accuracy = this.AccuracyList == null || this.AccuracyList.Count <= 0 ? pScanner.Accuracy
                    : AccuracyList[0];
            }
            // Runs before InitializeData, which reads Resolution to set the decimal digits.
            pScanner.GetResolution();

            // Overwrites any service condition chosen above with the global default object;
            // FormLoad later exchanges it for the list instance with the same ID.
            pScanner.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            #endregion

            #region 设置记录编号 和 计算下次检定日期

            // InitializeCalibrationInterval has to come before the due date, because
            // CalIntervalValue.Value is read there. The due date is derived from today's date,
            // that interval value and the interval type.
            this.SetRecordNo(this.CalRecord.CalibrationInfo, this.CalRecord.UUTInfo);         // 设置记录编号
            this.CalRecord.CalibrationInfo.CertificateNo = "";
            this.InitializeCalibrationInterval();
            this.CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            this.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            this.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                this.CalRecord.CalibrationInfo.CalibrationDate,
                this.CalRecord.CalibrationInfo.CalIntervalValue.Value,
                this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            this.CalRecord.CalibrationInfo.VerificationDate = null;

            // The received date is copied from the UUT info.
            this.CalRecord.CalibrationInfo.ReceivedDate = this.CalRecord.UUTInfo.ReceivedDate; //从管理中心获取收件日期

            // Environment info is loaded straight into the CalibrationInfo object.
            GlobalDAO.GetEnvironmentInfo(this.CalRecord.CalibrationInfo);
            this.CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureScanner.WordsOfCertificate;
            #endregion

            #region 初始化 检定结论 审核人 审核状态 上传状态
            // The current user becomes the verifier, and audit and upload fields are cleared so
            // the new record starts unaudited and not uploaded.
            this.CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            this.CalRecord.CalibrationInfo.Auditor = null;
            this.CalRecord.CalibrationInfo.AuditStatus = null;
            this.CalRecord.CalibrationInfo.UploadStatus = null;
            this.CalRecord.CalibrationInfo.UploadDate = null;
            #endregion

            #region 初始化检定机构
            // The lab is the default one for the logged-in user's ID.
            this.CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(
                GlobalParam.Instance.LoginUser.NewUserID);

            #endregion

            #region 初始化检定项
            // A new collection over the configuration's items: the list is separate, but the item
            // objects are the same ones.
            this.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);

            #endregion
            // JJGCalibrationMode picks Calibration, otherwise Verification.
            this.CalRecord.CalibrationInfo.BusinessType = this.CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            //【检定员】输入检定费
            this.CalRecord.CalibrationInfo.CalFee = this.CalRecord.UUTInfo.CalFee;

            // DataType has to be set before InitializeData, which reads it and carries it over to
            // the new test data object it creates for a full initialization. The returned object
            // is assigned back because it replaces the one passed in.
            this.CalRecord.AsFoundData = new JJF329_2022_TestData(this.CalRecord.UUTInfo,
                this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureScanner.Accuracy);
            this.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            this.CalRecord.AsFoundData = this.InitializeData(this.CalRecord.AsFoundData, true);
            // The management commands capture CalRecord and View, so they are built only after the
            // record is fully set up, and again in CreateByCalibrationRecord for loaded records.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, null);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, this.CalRecord.UUTConfiguration.UUTTypeID);

            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPRESSURESCANNERCALRECORD");
        }

        /// <summary>
        /// Opens a stored record. IsNew becomes false, which stops RedoInitializeTestData and
        /// InitialTestItem from rebuilding its data. The stored accuracy, service condition and
        /// sensor type are then bound to the list instances.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            this.IsNew = false;
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSURESCANNERCALRECORD");
            this.CalRecord = record;

            // A record without a test configuration gets one that points back to the record and
            // its UUT configuration, with an empty scanner profile.
            if (this.CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { this.CalRecord };
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new PressureScannerCalibrationProfile();
            }

            // An Unknow business type is treated as Verification.
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            PressureScannerInfo pInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            // A stored accuracy that is not among the global values is added as an extra
            // VerificationLevel entry at the end of AccuracyList, so the picker can still show it.
            // For example, global values 0.05, 0.1 and 0.2 with a stored 0.3 give a four-entry
            // list ending in 0.3.
            if (!GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList.Contains(pInfo.Accuracy.FSPercent))
            {
                PressureAccuracy pa = new PressureAccuracy();
                pa.FSPercent = pInfo.Accuracy.FSPercent;
                pa.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(pa);
            }

            // The units are resolved from their stored strings, and the range unit follows the
            // lower bound's.
            pInfo.Range.Down.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Range.Up.Unit = Unit.GetUnit(pInfo.Range.Up.SUnit);
            pInfo.Range.Unit = pInfo.Range.Down.Unit;

            // The scanner's accuracy is swapped for the AccuracyList entry with the same
            // FSPercent; the first match wins.
            for (int j = 0; j < this.AccuracyList.Count; j++)
            {
                if (pInfo.Accuracy.FSPercent == this.AccuracyList[j].FSPercent)
                {
                    pInfo.Accuracy = this.AccuracyList[j];
                    break;
                }
            }

            // The service condition is matched by ID in the same way, so the selection is the
            // list's instance.
            for (int j = 0; j < this.ServiceConditionList.Count; j++)
            {
                if (pInfo.ServiceCondition.ID == this.ServiceConditionList[j].ID)
                {
                    pInfo.ServiceCondition = this.ServiceConditionList[j];
                    break;
                }
            }

            // An Unknown condition after matching is replaced by the global default, looked up by
            // ID in the list.
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown && this.ServiceConditionList != null)
                pInfo.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            if (string.IsNullOrEmpty(pInfo.WorkMeidum)) pInfo.WorkMeidum = this.WorkMediumList[0];

            // A saved OriginalAccuracy means the record was stored degraded, so the cancel-degrade
            // action is offered.
            if (pInfo.OriginalAccuracy != null)
            {
                base.IsShowCancelDegrade = true;
            }

            // The sensor type is matched by TypeID to the list instance.
            for (int j = 0; j < this.PressureSensorTypeList.Count; j++)
            {
                if (pInfo.SensorType.TypeID == this.PressureSensorTypeList[j].TypeID)
                {
                    pInfo.SensorType = this.PressureSensorTypeList[j];
                    break;
                }
            }

            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, null);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, this.CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Runs on window activation. It links both data sets to the global accuracy grades,
        /// records whether each exists, and re-resolves the scanner's selections to list instances
        /// before the base load and the item setup.
        /// </summary>
        public override void FormLoad()
        {
            PressureScannerInfo pti = this.CalRecord.UUTInfo as PressureScannerInfo;

            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureScanner.Accuracy;
                this.IsAsFoundDataHasValue = true;
            }
            else this.IsAsFoundDataHasValue = false;

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureScanner.Accuracy;
                this.IsAsLeftDataHasValue = true;
            }
            else this.IsAsLeftDataHasValue = false;
            // Each selection is replaced by the list element with the same key; FirstOrDefault
            // leaves it null when the list holds no such key.
            if (pti != null)
            {
                pti.ServiceCondition = this.ServiceConditionList
                    .Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = this.AccuracyList
                    .Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = this.PressureSensorTypeList
                    .Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
            }
            // The item setup for each data set runs after the base load; InitialTestItem skips a
            // data set that is null.
            base.FormLoad();

            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
        }
        /// <summary>
        /// When grouping is off, the channel groups are emptied first, so the record that base.Save
        /// stores carries no groups.
        /// </summary>
        protected override bool Save(bool isShowMessage)
        {
            PressureScannerInfo info = this.CalRecord?.UUTInfo as PressureScannerInfo;
            if (info != null && info.PressureScannerExtendInfo != null && !info.PressureScannerExtendInfo.IsMultiGroup)
            {
                info.PressureScannerExtendInfo.ChannelGroups = new ObservableCollection<PressureScannerChannelGroup>();
            }
            return base.Save(isShowMessage);
        }

        /// <summary>
        /// The global calculation method is pushed into the data before the base calculation runs.
        /// </summary>
        protected override void Calculate()
        {
            this.RefreshCalculationMethod();
            base.Calculate();
        }

        /// <summary>
        /// After a successful calculation, the no-pass expander and its content are shown when
        /// there is no-pass text or the user edited it. Degrade is offered when the deciding data
        /// fails; that is the as-left data when present, otherwise the as-found data.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool result = base.Calculate(isShowMessage);

            if (result)
            {
                this.IsShowNoPassExpander = !string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent)
                        || this.CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                this.IsShowNoPassContent = this.IsShowNoPassExpander;

                JJF329_2022_TestData data;
                if (this.CalRecord.AsLeftData != null) data = this.CalRecord.AsLeftData as JJF329_2022_TestData;
                else data = this.CalRecord.AsFoundData as JJF329_2022_TestData;
                base.IsShowDegrade = !data.GetIsDataCalcPass();
            }
            return result;
        }

        /// <summary>
        /// After the base saving step, each existing data set applies its numerical symbol
        /// settings.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
            if (this.CalRecord.AsFoundData != null)
            {
                JJF329_2022_TestData asFoundData = this.CalRecord.AsFoundData as JJF329_2022_TestData;
                asFoundData.ApplyNumericalSymbolSettings();
            }
            if (this.CalRecord.AsLeftData != null)
            {
                JJF329_2022_TestData asLeftdata = this.CalRecord.AsLeftData as JJF329_2022_TestData;
                asLeftdata.ApplyNumericalSymbolSettings();
            }
        }

        /// <summary>
        /// Data sets that are not JJF329_2022_TestData are skipped by the as casts.
        /// </summary>
        private void RefreshCalculationMethod()
        {
            if (this.CalRecord.AsLeftData != null)
            {
                JJF329_2022_TestData asLeftTestData = this.CalRecord.AsLeftData as JJF329_2022_TestData;
                if (asLeftTestData != null) asLeftTestData.SetCalculationMethod(GlobalParam.Instance.PressureScanner.CalculationMethod);
            }
            if (this.CalRecord.AsFoundData != null)
            {
                JJF329_2022_TestData asFoundTestData = this.CalRecord.AsFoundData as JJF329_2022_TestData;
                if (asFoundTestData != null) asFoundTestData.SetCalculationMethod(GlobalParam.Instance.PressureScanner.CalculationMethod);
            }
        }
        #endregion 重写基类方法

        #region 协议方法

        /// <summary>
        /// 降级方法实现
        /// </summary>
        public override void Degrade()
        {
            // Degrade keeps the current accuracy in OriginalAccuracy, then moves it to the next
            // AccuracyList entry and recalculates. Calculate runs on each pass of the loop. The
            // first pass that clears IsShowDegrade asks the user to keep the new accuracy. For
            // example, with entries 0.05, 0.1 and 0.2 and a current 0.05: 0.1 is tried, then 0.2,
            // and if both fail the failure message appears and 0.05 is restored.
            PressureScannerInfo dialInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            dialInfo.OriginalAccuracy = dialInfo.Accuracy;

            for (int i = 0; i < this.AccuracyList.Count - 1; i++)
            {
                if (dialInfo.Accuracy == this.AccuracyList[i])
                {
                    dialInfo.Accuracy = this.AccuracyList[i + 1];
                }

                this.Calculate(false);

                // Calculate(false) has just cleared IsShowDegrade, so the data passes at this
                // accuracy.
                if (!base.IsShowDegrade)
                {
                    base.IsShowCancelDegrade = true;
                    // Any answer other than Yes restores the original accuracy and recalculates.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"),
                        dialInfo.Accuracy)) != System.Windows.MessageBoxResult.Yes)
                    {
                        base.IsShowCancelDegrade = false;
                        this.CancelDegradeNotSave();
                    }
                    else
                    {
                        base.IsShowDegrade = false;
                    }
                    return;
                }


            }

            // Reached when no later entry lets the data pass; the original accuracy is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            this.CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级方法实现
        /// </summary>
        public override void CancelDegrade()
        {
            // The accuracy is restored and recalculated before the base handling runs.
            this.CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Accuracy takes whatever OriginalAccuracy holds, so this relies on Degrade, or on a
        /// record loaded in degraded state, having set it; afterwards the record counts as not
        /// degraded.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            PressureScannerInfo dialInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            dialInfo.Accuracy = dialInfo.OriginalAccuracy;
            dialInfo.OriginalAccuracy = null;
            base.IsShowCancelDegrade = false;
            this.Calculate(false);
        }

        /// <summary>
        /// 创建新检定方法实现
        /// </summary>
        public override void NewCalibration()
        {
            // Hides the no-pass expander and takes the calibration mode from the global setting
            // after the base creates the new calibration.
            base.NewCalibration();
            this.IsShowNoPassExpander = false;
            this.CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// 检定规程实现
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Edits the calibration profile on a clone, so the current profile stays untouched
            // when the dialog is cancelled.
            if (this.CalRecord.TestData == null) return;

            PressureScannerCalibrationProfile profile = this.CalRecord.TestData.Profile.Clone() as PressureScannerCalibrationProfile;

            if (this.CalRecord.UUTInfo == null) return;
            Cal2.DomainModel.UUT uut = this.CalRecord.UUTInfo.ConvertToUUT();

            // powerEn, the helper's fourth argument, turns false only for a record that is already
            // calculated with a Pass or UnPass result.
            bool powerEn = true;
            if (this.CalRecord.CalibrationInfo != null)
            {
                if ((this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
                    && this.CalRecord.CalibrationInfo.IsCalculation)
                    powerEn = false;
            }

            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true, powerEn, this.MyViewWindow, "");
            if (!helper.IsOK) return;

            profile = helper.Profile as PressureScannerCalibrationProfile;
            // An accepted profile marks the record as not calculated. The same profile object is
            // then given to both data sets, and each is set up again.
            this.CalRecord.CalibrationInfo.IsCalculation = false;

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.Profile = profile;
                this.InitilizeProfile(this.CalRecord.AsLeftData);
                this.InitialTestItem(this.CalRecord.AsLeftData);
            }

            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                this.InitilizeProfile(this.CalRecord.AsFoundData);
                this.InitialTestItem(this.CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 检定项配置  
        /// </summary>      
        public void EditCalibrationItemsProfile()
        {
            // The dialog works on CalibrationItemList. On OK, ServiceConditionSelectionChanged
            // runs InitialTestItem again for both data sets, unless the window is closing.
            EditCalibrationItemListViewModel viewModel = new EditCalibrationItemListViewModel(this.CalibrationItemList, this.IsEnableEdit);
            bool? flag = this._uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", viewModel, this.MyViewWindow);

            if (flag.HasValue && flag.Value)
            {
                this.ServiceConditionSelectionChanged();
            }
        }

        /// <summary>
        /// 初始化 精度
        /// </summary>
        private void InitializeAccuracyList()
        {
            // Builds one new VerificationLevel PressureAccuracy per global accuracy value, in the
            // global order. Because the objects are new on each call, accuracies held elsewhere
            // must be matched by FSPercent afterwards.
            this.AccuracyList = new ObservableCollection<PressureAccuracy>();
            double[] accuracyArray = GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracyArray.Length; i++)
            {
                PressureAccuracy tmp = new PressureAccuracy();
                tmp.FSPercent = accuracyArray[i];
                tmp.Type = AccuracyType.VerificationLevel;
                this.AccuracyList.Add(tmp);
            }

            this.AccuracyGradeCN = GlobalParam.Instance.PressureScanner.Accuracy.AccuracyList;
        }
        /// <summary>
        /// Rebuilds test data after a change. With initialAllInfo true, TestData.Profile is cleared
        /// first, so InitializeProfile starts from a fresh profile instead of reusing it, and the
        /// data object is replaced by a new one. Callers must assign back the returned object.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            if (initialAllInfo)
            {
                this.CalRecord.TestData.Profile = null;           // 检定规程为空，则表示要初始化数据
            }

            PressureScannerInfo dialInfo = this.CalRecord.UUTInfo as PressureScannerInfo;

            this.CalRecord.TestConfiguration.Profile = this.InitializeProfile(dialInfo);

            if (data != null)
            {
                // The data type is read before a possible replacement and set on whatever object
                // is returned.
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new JJF329_2022_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureScanner.Accuracy);
                }

                data.DataType = dataType;

                if (data is JJF329_2022_TestData)
                {
                    // UUT digits come from the resolution, and reference values always carry one
                    // more decimal; for example 3 UUT digits give 4 reference digits. Every inner
                    // group then derives its own digits.
                    data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(dialInfo.Resolution);
                    data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                    foreach (var item in (data as JJF329_2022_TestData).TestDataGroup)
                    {                        
                        item.InitializeDecimalDigits();
                    }
                }                

                data.AccuracyGrades = GlobalParam.Instance.PressureScanner.Accuracy;

                // Every rebuilt data set restarts in the InCalibration state.
                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                // Only a full initialization applies the profile and sets up the calibration items
                // on the data.
                if (initialAllInfo)
                {
                    this.InitilizeProfile(data);
                    this.InitialTestItem(data);       // 针对新建的原始数据进行相应的检定项删除或添加操作
                }
            }
            return data;
        }
        /// <summary>
        /// Always creates a new data object with a freshly built profile. Digits are derived the
        /// same way as in InitializeData, and the profile is applied and the items set up.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            PressureScannerInfo dialInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            this.CalRecord.TestConfiguration.Profile = this.InitializeProfile(dialInfo);

            TestDataBase data = new JJF329_2022_TestData(this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureScanner.Accuracy);

            data.DataType = dataType;
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(dialInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;            
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            data.Profile = this.CalRecord.TestConfiguration.Profile;
            this.InitilizeProfile(data);

            this.InitialTestItem(data);       // 针对新建的原始数据进行相应的检定项删除或添加操作
                       
            return data;
        }

        /// <summary>
        /// 原始数据检定项初始化
        /// </summary>
        /// <param name="testdata">原始数据对象</param>
        private void InitialTestItem(TestDataBase testdata)
        {
            // Does nothing for null data. CalibrationItemList is filtered to the scanner's current
            // service condition, taken from the saved item configuration when there is one,
            // otherwise from the UUT configuration.
            if (testdata == null) return;

            PressureScannerInfo dialInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            //初始化检定项
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList
              .Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

                // Binary serialize and deserialize make a deep copy, so the saved configuration
                // does not share item objects with CalibrationItemList.
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory
                    .BinaryDeserialize(null, SerializerFactory.BinarySerialize(this.CalibrationItemList).GetBuffer());
            }
            else
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(
                    this.CalRecord.CalibrationInfo.CalibrationItemConfig
                    .Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            // When the saved configuration has no items for the current condition, the list is
            // rebuilt from the UUT configuration, and the saved configuration is overwritten with
            // a copy of just those items. For example, a configuration holding only condition A
            // items, after a switch to B, ends up holding only B items.
            if (this.CalibrationItemList == null || this.CalibrationItemList.Count <= 0)
            {
                this.CalibrationItemList = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList
              .Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

                this.CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory
                    .BinaryDeserialize(null, SerializerFactory.BinarySerialize(this.CalibrationItemList).GetBuffer());
            }
            JJF329_2022_TestData asFound = testdata as JJF329_2022_TestData;

            // Only new records push the item list into the test data; loaded records keep their
            // stored items.
            if (asFound != null && this.IsNew)
            {
                asFound.InitialCalibrationItems(this.IsNew, this.CalibrationItemList);
            }
        }

        /// <summary>
        /// 初始化检定规程
        /// </summary>
        /// <param name="pInfo">仪表信息</param>
        /// <returns>压力的检定规程</returns>
        private PressureCalibrationProfile InitializeProfile(PressureScannerInfo pInfo)
        {
            // Reuses the current scanner profile from TestData when there is one, so its settings
            // carry over, then sets the range, three negative set points and the set point count
            // for the accuracy.
            PressureScannerInfo dialInfo = this.CalRecord.UUTInfo as PressureScannerInfo;

            PressureScannerCalibrationProfile profile = new PressureScannerCalibrationProfile();

            if (this.CalRecord.TestData != null && this.CalRecord.TestData.Profile != null &&
                this.CalRecord.TestData.Profile is PressureScannerCalibrationProfile)
            {
                profile = this.CalRecord.TestData.Profile as PressureScannerCalibrationProfile;
            }

            #region 初始化profile参数
            //初始化量程
            profile.Range = pInfo.Range;
            profile.NegativeSetPointNumber = 3;
            int cyclesBak = profile.Cycles;
            // The 0.1 %FS threshold selects which global set point count applies: accuracies of
            // 0.1 and above use one setting, finer ones the other. Cycles are overridden from the
            // matching global setting only when the product's company setting equals one specific
            // value.
            if (pInfo.Accuracy.FSPercent >= 0.1)
            {
                profile.SetPointNumber = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracySetPointNumber;
                if (ACalProductInfo.Company == CompanyName.DORVEVAN)
                {
                    profile.Cycles = GlobalParam.Instance.PressureScanner.ZeroPointOneAccuracyCycles;
                }
            }
            else
            {
                profile.SetPointNumber = GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracySetPointNumber;
                if (ACalProductInfo.Company == CompanyName.DORVEVAN)
                {
                    profile.Cycles = GlobalParam.Instance.PressureScanner.ZeroPointZeroFiveAccuracyCycles;
                }
            }

            // Existing points are cleared when the cycle count changed or their number differs
            // from SetPointNumber. For example, 5 points with a SetPointNumber of 6 are cleared. A
            // null Points list compares as different, and the ?. on Clear skips it.
            if (profile.Cycles != cyclesBak || profile.Points?.Count != profile.SetPointNumber)
            {
                profile.Points?.Clear();
            }

            //初始化检定点
            profile.UUTConfiguration = this.CalRecord.UUTConfiguration;
            // The profile view model, built with false, produces the set points; its result
            // replaces the profile that is returned.
            PressureScannerCalibrationProfileViewModel pVM = new PressureScannerCalibrationProfileViewModel(dialInfo.ConvertToUUT(), profile, false);
            profile = pVM.GetCalibrationProfile() as PressureScannerCalibrationProfile;
            return profile;
            #endregion
        }

        /// <summary>
        /// Initializes the profile inside a JJF329_2022_TestData and rounds its set points. Other
        /// data types reach the binding call as null, and it skips them. The no-pass expander is
        /// hidden afterwards.
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            if (data == null) return;
            JJF329_2022_TestData tmp = data as JJF329_2022_TestData;
            if (tmp != null)
            {
                tmp.InitilizeProfile(true);
            }
            this.InitialBindingPressureData(tmp);
            this.IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 窗口关闭时命令
        /// </summary>
        private void Closed()
        {
            // Marks the window as closing for the change handlers listed with IsClosingWindow.
            this.IsClosingWindow = true;
        }

        /// <summary>
        /// 重做原始数据初始化
        /// </summary>
        /// <param name="initialAllInfo"></param>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Loaded records are never rebuilt here; for new records each existing data set is
            // replaced by the result of InitializeData, and the group tab goes back to the first
            // group.
            if (this.IsNew)
            {
                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData = this.InitializeData(this.CalRecord.AsFoundData, initialAllInfo);               
                }
                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData = this.InitializeData(this.CalRecord.AsLeftData, initialAllInfo);
                }
                this.SelectedGroupDataViewIndex = 0;
            }
        }

        /// <summary>
        /// 基础信息 数据有效性验证
        /// </summary>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>是否验证成功</returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            // The base result is kept, and each failed check below sets the result to false and
            // appends a localized field-name plus not-empty message ending in a line break. A
            // failure therefore can never turn back into success, and all failures are reported
            // together.
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);

            PressureScannerInfo pInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (pInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The range fails when either bound is NaN or the lower bound has no resolved unit.
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P)
                || pInfo.Range.Down.Unit == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // The resolution must be a number above zero.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            // Unknow counts as no sensor type chosen.
            if (pInfo.SensorType == PressureSensorType.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE")
                    + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return result;
        }

        #region 绑定压力扫描计数据

        /// <summary>
        /// Visits every inner group of the scanner data; foreach with an explicit element type
        /// casts each group item to JJF329_2022_Inner_TestData.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null) return;
            JJF329_2022_TestData asData = testData as JJF329_2022_TestData;

            if (asData.TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData item in asData.TestDataGroup)
                {
                    InitialBindingPressureDataMethod(item);
                }
            }
        }

        /// <summary>
        /// For each channel that has pressure data, the group's profile rounds the calibration
        /// points of those readings, using the group data for the rounding.
        /// </summary>
        private void InitialBindingPressureDataMethod(TestDataBase testData)
        {
            if (testData == null) return;
            JJF329_2022_Inner_TestData asData = testData as JJF329_2022_Inner_TestData;
            if (asData != null && asData.ChannelsTestData != null && asData.ChannelsTestData.Count > 0)
            {
                foreach (PressureScannerChannelTestData item in asData.ChannelsTestData)
                {
                    if (item.PressureData != null) asData.Profile.RoundSetPoint(item.PressureData.Select(t => t.CalibrationPoint), asData);
                }
            }
        }

        #endregion 绑定压力扫描计数据

        /// <summary>
        /// 设置缺省值方法绑定实现
        /// </summary>
        /// <param name="testData">压力的原始数据</param>
        public override void SetDefaultValue(TestDataBase testData)
        {
            // Fills default readings in every inner group.
            if (testData == null) { return; }

            JJF329_2022_TestData asData = testData as JJF329_2022_TestData;

            if (asData.TestDataGroup != null)
            {
                foreach (JJF329_2022_Inner_TestData item in asData.TestDataGroup)
                {
                    SetDefaultValueMethod(item);
                }
            }
        }

        /// <summary>
        /// Only channels with final results are filled. Both the ascending and descending reference
        /// and UUT strings become the set point, rounded to ReferenceDecimalDigits and
        /// UUTDecimalDigits. For example, with 3 UUT digits and 4 reference digits, the reference
        /// value carries one more decimal than the UUT value.
        /// </summary>
        private void SetDefaultValueMethod(TestDataBase testData)
        {
            if (testData == null) { return; }
            JJF329_2022_Inner_TestData data = testData as JJF329_2022_Inner_TestData;


            if (data != null && data.ChannelsTestData != null)
            {
                for (int i = 0; i < data.ChannelsTestData.Count; i++)
                {
                    if (data.ChannelsTestData[i] != null && data.ChannelsTestData[i].PressureDataFinalResult != null)
                    {
                        foreach (RoundTripPressureScannerChannelSetPointData item in data.ChannelsTestData[i].PressureData)
                        {
                            item.DescRefValueString = item.AscRefValueString = DecimalDigitsRound
                                .Round(item.SetPoint, item.TestData.ReferenceDecimalDigits);
                            item.DescUUTValueString = item.AscUUTValueString = DecimalDigitsRound
                                .Round(item.SetPoint, item.TestData.UUTDecimalDigits);
                        }
                        // The per-set-point entries inside each final result get the same
                        // defaults, taken from the result's own set point and test data digits.
                        foreach (PressureScannerChannelSetPointFinalResult item in data.ChannelsTestData[i].PressureDataFinalResult)
                        {
                            for (int j = 0; j < item.SetPointDataList.Count; j++)
                            {
                                item[j].DescRefValueString = item[j].AscRefValueString = DecimalDigitsRound
                                .Round(item.SetPoint, item.TestData.ReferenceDecimalDigits);
                                item[j].DescUUTValueString = item[j].AscUUTValueString = DecimalDigitsRound
                                    .Round(item.SetPoint, item.TestData.UUTDecimalDigits);
                            }

                        }
                    }


                }
            }

        }
        #endregion

        #region 事件
        /// <summary>
        /// 切换传感器类型命令实现
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            // A sensor type change only re-filters the calibration items; the test data is not
            // rebuilt.
            if (this.IsClosingWindow) return;
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 分辨力 命令实现
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            // A resolution change rebuilds without full initialization: the data objects stay, but
            // digits, accuracy grades, the test result and the configuration profile are
            // refreshed.
            if (this.IsClosingWindow) return;
            if (!(this.CalRecord.UUTInfo is PressureScannerInfo)) return;

            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 状态下拉框 命令实现
        /// </summary>
        private void ServiceConditionSelectionChanged()
        {
            // The item list depends on the service condition, so both data sets have their items
            // set up again.
            if (this.IsClosingWindow) return;
            this.InitialTestItem(this.CalRecord.AsFoundData);
            this.InitialTestItem(this.CalRecord.AsLeftData);
        }

        /// <summary>
        /// 量程 命令实现
        /// </summary>
        private void RangeTextChanged()
        {
            if (this.IsClosingWindow) return;
            // Resolution is derived again from the new range before all data is rebuilt.
            PressureScannerInfo pInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            if (pInfo != null)
            {
                pInfo.GetResolution();
            }

            // A range change needs full initialization, since the set points are derived from the
            // range.
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 量程单位 命令实现
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            if (this.IsClosingWindow) return;
            PressureScannerInfo dialInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            // The range unit follows the lower bound's unit string; Resolution is assigned its own
            // value, which runs its setter again before the full rebuild.
            dialInfo.Range.Unit = Unit.GetUnit(dialInfo.Range.Down.SUnit);
            dialInfo.Resolution = dialInfo.Resolution;
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 精度 命令实现
        /// </summary>
        private void AccuracySelectionChanged(SelectionChangedEventArgs e)
        {
            if (this.IsClosingWindow) return;
            // Stays false unless set below, so a missing scanner info, a missing extend info or
            // event arguments without both a removed and an added PressureAccuracy still lead to a
            // partial refresh.
            bool redoData = false;
            PressureScannerInfo dialInfo = this.CalRecord?.UUTInfo as PressureScannerInfo;
            if (dialInfo != null && dialInfo.PressureScannerExtendInfo != null)
            {
                if (dialInfo.PressureScannerExtendInfo.IsMultiGroup)
                {
                    redoData = true;
                }
                else
                {
                    if (e.RemovedItems?.Count > 0 && e.AddedItems?.Count > 0
                        && e.RemovedItems[0] is PressureAccuracy removedItem
                        && e.AddedItems[0] is PressureAccuracy addedItem)
                    {
                        // The data is rebuilt when the number of characters in the full-scale
                        // percentage changes, or when the accuracy crosses the 0.1 %FS threshold
                        // that sets the point count. For example, 0.1 to 0.2 keeps 3 characters
                        // and skips the rebuild, while 0.1 to 0.05 goes from 3 to 4 characters and
                        // rebuilds. With range groups on, the data is always rebuilt.
                        redoData = removedItem.FSPercent.ToString().Length != addedItem.FSPercent.ToString().Length
                            || (removedItem.FSPercent >= 0.1) != (addedItem.FSPercent >= 0.1);
                    }
                }
            }
            // Runs in every case that passes the closing check; the flag only decides between a
            // full and a partial rebuild.
            RedoInitializeTestData(redoData);
        }

        /// <summary>
        /// 通道数 命令实现
        /// </summary>
        private void ChannelCountChanged()
        {
            // Regenerates channels 1 to N for a positive channel count and fits each channel group
            // to it. A group whose range still fits keeps its bounds and gets fresh channels; any
            // other group is reset to cover all channels. For example, going from 16 to 8
            // channels, group 5–12 becomes 1–8, while group 3–6 keeps channels 3 to 6.
            if (this.IsClosingWindow) return;
            PressureScannerInfo info = this.CalRecord.UUTInfo as PressureScannerInfo;
            if (info == null || info.ChannelCount <= 0 || info.PressureScannerExtendInfo == null) return;

            int newChannelCount = info.ChannelCount;
            PressureScannerExtendInfo extendInfo = info.PressureScannerExtendInfo;
            ObservableCollection<PressureScannerChannelInfo> channels = GenerateChannel(newChannelCount);
            // Each owner gets its own clone, so the extend info and the groups do not share
            // channel objects.
            extendInfo.Channels = channels.Clone();

            if (extendInfo.ChannelGroups != null && extendInfo.ChannelGroups.Count > 0)
            {
                foreach (var group in extendInfo.ChannelGroups)
                {
                    if (ValidChannelRange(group.ChannelStartNumber, group.ChannelEndNumber, newChannelCount))
                    {
                        group.Channels = GenerateChannel(group.ChannelEndNumber.Value, group.ChannelStartNumber.Value).Clone();
                    }
                    else
                    {
                        group.ChannelStartNumber = 1;
                        group.ChannelEndNumber = newChannelCount;
                        group.Channels = channels.Clone();
                    }
                }
            }
            // Full rebuild, since channel and group layout shape the test data.
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 是否开启分组
        /// </summary>
        private void OnIsMultiGroupChanged()
        {
            // Turning grouping on or off changes the group structure, so the data is fully
            // rebuilt.
            if (this.IsClosingWindow) return;
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 量程 分组
        /// </summary>
        private void RangeGroupManage()
        {
            // The dialog edits a cloned UUT, so a cancelled dialog leaves the record untouched. On
            // OK the scanner info object is replaced by one built from the dialog's UUT, and the
            // data is fully rebuilt.
            var dialInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            var uut = ObjectCloner.Clone(dialInfo.ConvertToUUT());
            PressureScannerGroupConfigViewModel viewModel = new PressureScannerGroupConfigViewModel(uut);
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_PressureScannerGroupConfigView", viewModel);
            if (result.HasValue && result.Value)
            {
                this.CalRecord.UUTInfo = new PressureScannerInfo(viewModel.UUT);
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// 通道管理
        /// </summary>
        private void ChannelManagement()
        {
            // The dialog receives the current extend info and channel count. On OK the extend info
            // is replaced by the dialog's, and the data is fully rebuilt.
            var dialInfo = this.CalRecord.UUTInfo as PressureScannerInfo;
            PressureScannerChannelSettingViewModel viewModel = new PressureScannerChannelSettingViewModel(dialInfo.PressureScannerExtendInfo, dialInfo.ChannelCount);
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_PressureScannerChannelSettingView", viewModel);
            if (result.HasValue && result.Value)
            {
                (this.CalRecord.UUTInfo as PressureScannerInfo).PressureScannerExtendInfo = viewModel.PressureScannerExtendInfo;
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// 频道范围是否合法
        /// </summary>
        /// <param name="channelStartNumber"></param>
        /// <param name="channelEndNumber"></param>
        /// <param name="channelCount"></param>
        /// <returns></returns>
        private bool ValidChannelRange(int? channelStartNumber, int? channelEndNumber, int? channelCount)
        {
            // True only when all three values are present and 1 ≤ start ≤ end ≤ count. For
            // example, start 3 and end 6 with 8 channels pass, while end 9 fails.
            return channelCount != null && channelStartNumber != null && channelEndNumber != null
            && channelStartNumber > 0 && channelStartNumber <= channelCount
            && channelEndNumber > 0 && channelEndNumber <= channelCount
            && channelEndNumber >= channelStartNumber;
        }

        /// <summary>
        /// 生成通道
        /// </summary>
        /// <param name="endNumber"></param>
        /// <param name="startNumber"></param>
        /// <returns></returns>
        private ObservableCollection<PressureScannerChannelInfo> GenerateChannel(int endNumber, int startNumber = 1)
        {
            // Numbers the channels from startNumber to endNumber inclusive, so GenerateChannel(4)
            // gives channels 1 to 4; a start above the end gives an empty collection.
            ObservableCollection<PressureScannerChannelInfo> channels = new ObservableCollection<PressureScannerChannelInfo>();
            for (int i = startNumber; i <= endNumber; i++)
            {
                channels.Add(new PressureScannerChannelInfo()
                {
                    ChannelNumber = i,
                });
            }
            return channels;
        }

        /// <summary>
        /// 高度差修正命令实现
        /// </summary>
        /// <param name="obj">命令参数</param>
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            // Works on a clone of the current profile. The dialog starts from the profile's
            // altitude correction values, and the final true is passed as its last argument.
            if (this.CalRecord.TestData == null) return;
            PressureCalibrationProfile profile = this.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel viewModel = new AltitudeDifferenceCorrectionViewModel
                (profile.IsEnableAltitudeCorrection, profile.DeltaH, profile.GravityAcceleration, profile.MediumDensity,
                profile.RelativeMolecularMass, profile.IsGasMediume, true);
            bool? result = this._uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewModel);

            // On OK the values are copied into the clone, the same clone becomes the profile of
            // both data sets, and the data is recalculated; a cancel changes nothing.
            if (result.HasValue && result.Value)
            {
                profile.IsEnableAltitudeCorrection = viewModel.IsEnableAltitudeCorrection;
                profile.DeltaH = viewModel.DeltaH;
                profile.GravityAcceleration = viewModel.GravityAcceleration;
                profile.MediumDensity = viewModel.MediumDensity;
                profile.IsGasMediume = viewModel.IsGasMediume;
                profile.RelativeMolecularMass = viewModel.RelativeMolecularMass;
                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData.Profile = profile;
                }
                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData.Profile = profile;
                }
                this.Calculate(false);
            }
        }
        #endregion
    }
}
