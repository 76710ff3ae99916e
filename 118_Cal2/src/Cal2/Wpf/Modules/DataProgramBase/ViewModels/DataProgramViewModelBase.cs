/*
 * Provides the shared view model behind the calibration-record data screens: it holds one
 * CalibrationRecord and offers commands to calculate, save, audit, preview, print, export, upload,
 * build certificates and start a new calibration on it. A screen is built by the constructor, gets
 * its record through the record constructor, CalRecord or InitializeCalibrationRecord, and is then
 * activated with FormLoad. FormLoad binds the test data and runs a silent calculation to decide
 * whether the form starts locked. Most output actions first call Save(false), which runs
 * ValidBaseInfo and Calculate(false) before storing the record, and stop if that fails. Derived
 * data programs fill in the virtual hooks: pressure binding, test-item binding, chart data and
 * ranges, reading images, profiles and degrading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;

using Cal2.Wpf.Business;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Messaging;
using Cal2.Core;

using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.BaseData.ViewModels;

using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugin;

using Cal2.MetrologyBase.Scanner;
using System.Windows;
using System.Collections.ObjectModel;
using Cal2Chart.Helper;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Temperatures;
using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Installer;
using Microsoft.Research.DynamicDataDisplay.Charts;
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    using UserPluginHelper = Cal2.Wpf.Business.Base.UserPlugin.UserPluginHelper;
    /// <summary>
    /// Abstract base for the data programs. Each derived program must supply View, the key compared
    /// with the active module when a barcode arrives, and CreateByCalibrationRecord, which opens a
    /// single record.
    /// </summary>
    public abstract class DataProgramViewModelBase : ViewModel
    {
        #region 成员
        /// <summary>
        /// Filled in by MEF composition, so it stays null until the object has been composed. The
        /// device, customer and reading-image dialogs all open through it.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        /// <summary>
        /// Stays true until a save succeeds. Save reads it before storing, to choose between the
        /// new-record and edit-record log entries.
        /// </summary>
        private bool _IsNew = true;
        private bool _IsEnableEdit = true;
        private bool _IsEnableEditSelectItem = true;
        private bool _IsShowAudit = false;
        private bool _IsShowDegrade = false;
        private bool _IsShowCancelDegrade = false;
        private bool _IsShowDegrade2 = false;
        private bool _IsShowCancelDegrade2 = false;
        private bool _IsShowSetDegradeList = false;

        /// <summary>
        /// These four flags show the record preview, print, export and upload buttons. The
        /// constructor sets them, and InitializeAuthoritys sets them again.
        /// </summary>
        private bool _IsShowPreviewRecord = false;
        private bool _IsShowPrintRecord = false;
        private bool _IsShowExportRecord = false;
        private bool _IsShowUploadRecord = false;

        /// <summary>
        /// Holds the serial number that NewCalibration got for the record number. It is null when
        /// that lookup threw or when the record number comes from the user plugin instead.
        /// </summary>
        private SerialNumber _SerialNumber;
        #endregion

        #region 命令
        /// <summary>
        /// 计算命令
        /// </summary>
        public IDelegateCommand ComputeCommand { get; private set; }

        /// <summary>
        /// 保存命令
        /// </summary>
        public IDelegateCommand SaveCommand { get; private set; }

        /// <summary>
        /// 降级命令
        /// </summary>
        public IDelegateCommand DegradeCommand { get; private set; }

        /// <summary>
        /// 取消降级命令
        /// </summary>
        public IDelegateCommand CancelDegradeCommand { get; private set; }

        /// <summary>
        /// 降级命令
        /// </summary>
        public IDelegateCommand DegradeLowCommand { get; private set; }

        /// <summary>
        /// 取消降级命令
        /// </summary>
        public IDelegateCommand CancelDegradeLowCommand { get; private set; }

        /// <summary>
        /// 审核命令
        /// </summary>
        public IDelegateCommand AuditCommand { get; private set; }

        /// <summary>
        /// 预览命令
        /// </summary>
        public IDelegateCommand PreviewCommand { get; private set; }

        /// <summary>
        /// 导出命令
        /// </summary>
        public IDelegateCommand ExportCommand { get; private set; }

        /// <summary>
        /// 打印命令
        /// </summary>
        public IDelegateCommand PrintCommand { get; private set; }

        /// <summary>
        /// Runs UploadRecord. The button for it is shown only when IsShowUploadRecord is true.
        /// </summary>
        public IDelegateCommand UploadRecordCommand { get; private set; }

        /// <summary>
        /// 生成证书命令
        /// </summary>
        public IDelegateCommand CertificateCommand { get; private set; }

        /// <summary>
        /// 生成二维码命令
        /// </summary>
        public IDelegateCommand BuildQRCodeCommand { get; private set; }

        /// <summary>
        /// 新计量命令
        /// </summary>
        public IDelegateCommand NewCalibrationDataCommand { get; private set; }

        /// <summary>
        /// 退出命令
        /// </summary>
        public IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// 计量时间被改变命令
        /// </summary>
        public IDelegateCommand CalibrationDataChangedCommand { get; private set; }

        /// <summary>
        /// 计量方案命令
        /// </summary>
        public IDelegateCommand NewCalibrationProfileCommand { get; private set; }

        /// <summary>
        /// Runs SetDegradeList, which is empty here until a derived program overrides it.
        /// </summary>
        public IDelegateCommand SetDegradeListCommand { get; private set; }

        /// <summary>
        /// 审核人改变改变命令
        /// </summary>
        public IDelegateCommand AuditorChangedCommand { get; private set; }

        /// <summary>
        /// 新建/编辑客户
        /// </summary>
        public IDelegateCommand NewOrEditCustomerCommand { get; private set; }

        /// <summary>
        /// Enabled by the same CanBuildCertificate rule as the certificate and audit commands.
        /// PreviewCert saves the record before it builds the preview.
        /// </summary>
        public IDelegateCommand CertPreviewCommand { get; private set; }

        /// <summary>
        /// 双击计量设备清单
        /// </summary>
        public IDelegateCommand DoubleEditCalibrationReferenceCommand { get; private set; }

        #endregion

        /// <summary>
        /// Wires every command to its handler and loads the lookup lists and button flags. No
        /// record is assigned yet. The CanExecute predicates that read CanBuildCertificate
        /// dereference CalRecord, so a record must be set before those commands are queried.
        /// </summary>
        public DataProgramViewModelBase()
        {
            #region 命令初始化
            this.ComputeCommand = new DelegateCommand(Calculate);
            this.SaveCommand = new DelegateCommand(Save);
            this.DegradeCommand = new DelegateCommand(Degrade);
            this.CancelDegradeCommand = new DelegateCommand(CancelDegrade);
            this.DegradeLowCommand = new DelegateCommand(Degrade2);
            this.CancelDegradeLowCommand = new DelegateCommand(CancelDegrade2);
            // Building a certificate and auditing share one rule: the record must be calculated
            // and its result must not be InCalibration.
            this.CertificateCommand = new DelegateCommand(BuildCert, () => { return this.CanBuildCertificate; });
            this.PreviewCommand = new DelegateCommand(Preview);
            this.ExportCommand = new DelegateCommand(Export);
            this.PrintCommand = new DelegateCommand(Print);
            this.UploadRecordCommand = new DelegateCommand(UploadRecord);
            this.AuditCommand = new DelegateCommand(Audit, () => { return this.CanBuildCertificate; });
            this.BuildQRCodeCommand = new DelegateCommand(BuildQRCode);

            // New calibration is disabled when the screen was opened from the test-program entry
            // (IsTestProgramEntry).
            this.NewCalibrationDataCommand = new DelegateCommand(NewCalibration, () => { return CanNewCalibrationData; });
            this.ExitCommand = new DelegateCommand(Exit);
            this.CalibrationDataChangedCommand = new DelegateCommand(CalibrationDataChanged);
            this.AuditorChangedCommand = new DelegateCommand(AuditorChanged);
            // A new calibration profile can only be made while the form is editable.
            this.NewCalibrationProfileCommand = new DelegateCommand(NewCalibrationProfile, () => { return IsEnableEdit; });
            this.SetDegradeListCommand = new DelegateCommand(SetDegradeList);

            this.NewOrEditCustomerCommand = new DelegateCommand(NewOrEditCustomer);

            // The generic command receives the double-clicked row as an object. It is enabled only
            // while IsEnableEdit is true.
            this.DoubleEditCalibrationReferenceCommand = new DelegateCommand<object>((device) => { DoubleEditCalibrationReference(device); }, (device) => { return IsEnableEdit; });
            CertPreviewCommand = new DelegateCommand(PreviewCert, () => { return CanBuildCertificate; });
            #endregion

            // The interval types, user lists, business types and customers are read once here.
            // Changes made elsewhere later are not seen by this instance.
            CalIntervalTypes = CalibrationIntervalDateType.GetData();

            AuditorList = UserHelper.Auditors;
            ApproverList = UserHelper.Apporovers;
            OperatorList = UserHelper.Operators;

            this.BusinessTypeList = BusinessType.GetAllTypes();

            // ToList takes a snapshot of the customers, so a customer added later through
            // NewOrEditCustomer is not in this list.
            this.CustomerList = CustomerDAO.GetData().ToList();

            // The running WPF Application must implement IApp. Otherwise the as-cast yields null
            // and the authority checks below cannot run.
            var app = Application.Current as IApp;
            // The audit button needs the audit authority and also requires the product's company
            // setting to equal one particular company value. IsShowAudit has a plain setter that
            // sends no change notification, so this value has to be set before the view binds.
            IsShowAudit = app.HasAuthority("Auth_Module_Class_DataCenter_Audit") && ACalProductInfo.Company == CompanyName.EVNONEX;

            IsShowPreviewRecord = app.HasAuthority("Auth_Module_Class_DataCenter_PreviewRecord");
            IsShowPrintRecord = app.HasAuthority("Auth_Module_Class_DataCenter_PrintRecord");
            IsShowExportRecord = app.HasAuthority("Auth_Module_Class_DataCenter_ExportRecord");

            // Upload is offered only when the user plugin is enabled and its record-upload switch
            // is also on. No authority check applies to it.
            IsShowUploadRecord = UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadRecord;
        }

        /// <summary>
        /// The parameterless constructor runs first, so the commands and lists exist before the
        /// record is assigned.
        /// </summary>
        public DataProgramViewModelBase(CalibrationRecord record)
            : this()
        {
            this.CalRecord = record;
        }

        #region 属性
        /// <summary>
        /// 新计量表识
        /// </summary>
        public bool IsNew
        {
            get { return _IsNew; }
            set { this.SetPropertyValue<bool>(ref _IsNew, value, "IsNew"); }
        }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEnableEdit
        {
            get { return _IsEnableEdit; }
            set
            {
                // When the global setting allows editing calibration data, any requested false is
                // turned into true. The form then never locks, including after FormLoad sets false
                // for a calculated record.
                if (GlobalParamDAO.CanEditCalibrationData())
                    value = true;

                SetPropertyValue<bool>(ref _IsEnableEdit, value, "IsEnableEdit");
            }
        }

        /// <summary>
        /// 是否可选
        /// </summary>
        public bool IsEnableEditSelectItem
        {
            get { return _IsEnableEditSelectItem; }
            set
            {
                // Follows the same global override as IsEnableEdit: with editing allowed globally,
                // item selection stays enabled.
                if (GlobalParamDAO.CanEditCalibrationData())
                    value = true;

                SetPropertyValue<bool>(ref _IsEnableEditSelectItem, value, "IsEnableEditSelectItem");
            }
        }

        /// <summary>
        /// 是否显示审核按钮
        /// </summary>
        public bool IsShowAudit
        {
            get { return _IsShowAudit; }
            // Unlike the other flags, this setter raises no property change, so a bound view keeps
            // the value it read first.
            set { _IsShowAudit = value; }
        }

        /// <summary>
        /// 是否显示降级
        /// </summary>
        public bool IsShowDegrade
        {
            get { return _IsShowDegrade; }
            set { this.SetPropertyValue<bool>(ref _IsShowDegrade, value, "IsShowDegrade"); }
        }

        /// <summary>
        /// 是否显示取消降级
        /// </summary>
        public bool IsShowCancelDegrade
        {
            get { return _IsShowCancelDegrade; }
            set { this.SetPropertyValue<bool>(ref _IsShowCancelDegrade, value, "IsShowCancelDegrade"); }
        }

        /// <summary>
        /// 是否显示降级
        /// </summary>
        public bool IsShowDegrade2
        {
            get { return _IsShowDegrade2; }
            set { this.SetPropertyValue<bool>(ref _IsShowDegrade2, value, "IsShowDegrade2"); }
        }

        /// <summary>
        /// 是否显示取消降级
        /// </summary>
        public bool IsShowCancelDegrade2
        {
            get { return _IsShowCancelDegrade2; }
            set { this.SetPropertyValue<bool>(ref _IsShowCancelDegrade2, value, "IsShowCancelDegrade2"); }
        }

        public bool IsShowSetDegradeList
        {
            get { return _IsShowSetDegradeList; }
            set { this.SetPropertyValue<bool>(ref _IsShowSetDegradeList, value, "IsShowSetDegradeList"); }
        }

        public bool IsShowPreviewRecord
        {
            get { return _IsShowPreviewRecord; }
            set { SetPropertyValue<bool>(ref _IsShowPreviewRecord, value, "IsShowPreviewRecord"); }
        }

        public bool IsShowPrintRecord
        {
            get { return _IsShowPrintRecord; }
            set { SetPropertyValue<bool>(ref _IsShowPrintRecord, value, "IsShowPrintRecord"); }
        }

        public bool IsShowExportRecord
        {
            get { return _IsShowExportRecord; }
            set { SetPropertyValue<bool>(ref _IsShowExportRecord, value, "IsShowExportRecord"); }
        }

        public bool IsShowUploadRecord
        {
            get { return _IsShowUploadRecord; }
            set { SetPropertyValue<bool>(ref _IsShowUploadRecord, value, "IsShowUploadRecord"); }
        }

        /// <summary>
        /// 序号类，包含编号前缀、当前编号序列、序列长度和后缀
        /// </summary>
        public SerialNumber SerialNumber
        {
            get { return _SerialNumber; }
            set { SetPropertyValue<SerialNumber>(ref _SerialNumber, value, "SerialNumber"); }
        }

        public bool IsTestProgramEntry { get; set; }

        /// <summary>
        /// 新计量命令
        /// </summary>
        public bool CanNewCalibrationData
        {
            // Returns false exactly when IsTestProgramEntry is true, and NewCalibrationDataCommand
            // uses this as its CanExecute.
            get { return IsTestProgramEntry ? false : true; }
        }

        /// <summary>
        /// 是否可以生成证书
        /// </summary>
        public virtual bool CanBuildCertificate
        {
            // Both parts are needed: Calculate must have run successfully (IsCalculation), and the
            // result must have left InCalibration. NewCalibration resets both, so after a new
            // calibration this returns false until the next successful calculation.
            get { return CalRecord.CalibrationInfo.IsCalculation && CalRecord.CalibrationInfo.CalibrationResult != CalibrationRecordTestItemStatus.InCalibration; }
        }
        #endregion

        #region 绑定数据源
        private List<CalibrationIntervalDateType> _CalIntervalTypes;
        /// <summary>
        /// 计量周期类型绑定数据
        /// </summary>
        public List<CalibrationIntervalDateType> CalIntervalTypes
        {
            get { return _CalIntervalTypes; }
            set { SetPropertyValue<List<CalibrationIntervalDateType>>(ref _CalIntervalTypes, value, "CalIntervalTypes"); }
        }

        private ObservableCollection<BusinessType> _BusinessTypeList;
        /// <summary>
        /// 业务类型绑定数据
        /// </summary>
        public ObservableCollection<BusinessType> BusinessTypeList
        {
            get { return _BusinessTypeList; }
            set { SetPropertyValue<ObservableCollection<BusinessType>>(ref _BusinessTypeList, value, "BusinessTypeList"); }
        }

        private ObservableCollection<string> _OperatorList;
        /// <summary>
        /// 操作员绑定数据
        /// </summary>
        public ObservableCollection<string> OperatorList
        {
            get { return _OperatorList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _OperatorList, value, "OperatorList"); }
        }

        private ObservableCollection<string> _AuditorList;
        /// <summary>
        /// 核验员绑定数据
        /// </summary>
        public ObservableCollection<string> AuditorList
        {
            get { return _AuditorList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _AuditorList, value, "AuditorList"); }
        }

        private ObservableCollection<string> _ApproverList;
        /// <summary>
        /// 批准绑定数据
        /// </summary>
        public ObservableCollection<string> ApproverList
        {
            get { return _ApproverList; }
            set { SetPropertyValue<ObservableCollection<string>>(ref _ApproverList, value, "ApproverList"); }
        }

        private bool _IsEditNoPassContent;
        /// <summary>
        /// 不合格内容编辑状态
        /// </summary>
        public bool IsEditNoPassContent
        {
            get { return _IsEditNoPassContent; }
            set { SetPropertyValue<bool>(ref _IsEditNoPassContent, value, "IsEditNoPassContent"); }
        }

        private List<Customer> _CustomerList;
        /// <summary>
        /// 客户绑定数据
        /// </summary>
        public List<Customer> CustomerList
        {
            get { return _CustomerList; }
            set { SetPropertyValue<List<Customer>>(ref _CustomerList, value, "CustomerList"); }
        }

        private Customer _CustomerSelectedItem;
        /// <summary>
        /// 选择的客户
        /// </summary>
        public Customer CustomerSelectedItem
        {
            get { return _CustomerSelectedItem; }
            set { SetPropertyValue<Customer>(ref _CustomerSelectedItem, value, "CustomerSelectedItem"); }
        }

        private bool _IsAsFoundDataHasValue = true;
        /// <summary>
        /// 校准(检测数据否存在)
        /// </summary>
        public bool IsAsFoundDataHasValue
        {
            get { return _IsAsFoundDataHasValue; }
            set { SetPropertyValue<bool>(ref _IsAsFoundDataHasValue, value, "IsAsFoundDataHasValue"); }
        }
        public bool IsAsLeftDataHasValue
        {
            // Set by derived programs to tell the view whether as-left data exists. It starts
            // true, like the as-found flag.
            get { return _IsAsLeftDataHasValue; }
            set { SetPropertyValue<bool>(ref _IsAsLeftDataHasValue, value, "IsAsLeftDataHasValue"); }
        }

        private bool _IsAsLeftDataHasValue= true;

        private CalibrationRecord _CalRecord;
        /// <summary>
        /// 选择的检测器
        /// </summary>
        public CalibrationRecord CalRecord
        {
            // The record that every command works on. Most methods dereference it and its
            // CalibrationInfo without a null check, so it must be set before FormLoad or any
            // command runs.
            get { return _CalRecord; }
            set { SetPropertyValue<CalibrationRecord>(ref _CalRecord, value, "CalRecord"); }
        }


        #endregion

        #region 函数

        #region 公共接口

        /// <summary>
        /// 终点计量记录
        /// </summary>
        /// <param name="record"></param>
        public abstract void CreateByCalibrationRecord(CalibrationRecord record);

        /// <summary>
        /// 程序集名称
        /// </summary>
        public abstract string View { get; }

        #endregion

        #region 公共方法

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="record"></param>
        public virtual void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // Builds a one-record test configuration around the given record for use from the data
            // center. The record must already carry UUTConfiguration and UUTInfo, because both are
            // read below. The CalibrationInfo and profile are replaced with fresh objects.
            this.IsNew = true;
            this.CalRecord = record;
            this.CalRecord.CalibrationInfo = new CalibrationInfo();
            this.CalRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
            // The configuration's record list holds exactly this record, and its UUT list holds
            // exactly this record's UUTInfo, so code that walks the configuration sees the record
            // itself.
            this.CalRecord.TestConfiguration.CalibrationRecords = new System.Collections.ObjectModel.ObservableCollection<CalibrationRecord>();
            this.CalRecord.TestConfiguration.CalibrationRecords.Add(this.CalRecord);
            this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
            this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
            this.CalRecord.TestConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();

            // Marks the configuration as entered from the data center rather than from a test
            // program.
            this.CalRecord.TestConfiguration.CallEntry = Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration.TestProgramCallEntry.DataCenter;

            this.CalRecord.TestConfiguration.UUTObjects = new System.Collections.ObjectModel.ObservableCollection<UUTBaseInfo>();
            this.CalRecord.TestConfiguration.UUTObjects.Add(this.CalRecord.UUTInfo);

            // The calibration-item settings are loaded only for JJG configurations. Other standard
            // types keep whatever items the configuration already has.
            if (this.CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration>() { this.CalRecord.UUTConfiguration });
            }
        }

        /// <summary>
        /// 构造器属性赋值完成后执行的方法
        /// </summary>
        public virtual void FormLoad()
        {
            // Bindings of an earlier load are released first, so a second activation binds once.
            this.UnBindingTestItemStatus(this.CalRecord.AsFoundData);
            this.UnBindingTestItemStatus(this.CalRecord.AsLeftData);
            // Binding runs after the unbinding above on both data sets. In the base,
            // BindingTestItemWithCode returns false and binds nothing.
            this.BindingTestItemWithCode(this.CalRecord.AsFoundData);
            this.BindingTestItemWithCode(this.CalRecord.AsLeftData);

            // Derived programs bind their pressure points here, before the silent calculation
            // below reads the data.
            this.InitialBindingPressureData(this.CalRecord.AsFoundData);
            this.InitialBindingPressureData(this.CalRecord.AsLeftData);

            // Calculate(false) shows no messages. If it fails on base info or on invalid test
            // data, the record is reset to InCalibration and stays editable. If it succeeds, the
            // form is locked unless the global edit setting overrides that.
            if (!Calculate(false))
            {
                this.CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
                this.IsEnableEdit = true;
            }
            else
            {
                //根据计算结果设置是否可编辑
                this.CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.Parse(this.CalRecord.CalibrationInfo.CalibrationResult.StatusID);
                // Parse turns the stored status id back into the status instance that Parse
                // returns for it. Comparisons such as the one in CanBuildCertificate can then
                // match the shared status values.
                this.IsEnableEdit = false;
            }
        }

        /// <summary>
        /// 校验基本信息是否有效
        /// </summary>
        /// <returns></returns>
        public virtual bool ValidBaseInfo(ref string errorMessage)
        {
            // Collects every failed rule instead of stopping at the first one. Each failure
            // appends one line ending in "！\r\n" to errorMessage, which the caller may already
            // have filled, and the method returns false if any rule failed.
            bool flag = true;

            // The consignation, factory and sample numbers are required only when their global
            // setting marks them as necessary.
            if (GlobalParam.Instance.ConsignationNoSetting.IsNecessary)
            {
                if (string.IsNullOrEmpty(this.CalRecord.UUTInfo.ConsignationNo))
                {
                    flag = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMNO") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }
            }

            if (GlobalParam.Instance.FactoryNoSetting.IsNecessary)
            {
                if (string.IsNullOrEmpty(this.CalRecord.UUTInfo.FactoryNo))
                {
                    flag = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }
            }

            if (GlobalParam.Instance.SampleNoSetting.IsNecessary)
            {
                if (string.IsNullOrEmpty(this.CalRecord.UUTInfo.SampleNo))
                {
                    flag = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_SAMPLENO") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }
            }

            // Each reserve number is checked only when it is both in use and necessary. Its
            // message uses the configured display name instead of a language resource.
            if (GlobalParam.Instance.ReserveNoOneSetting.IsUsing
                && GlobalParam.Instance.ReserveNoOneSetting.IsNecessary)
            {
                if (string.IsNullOrEmpty(this.CalRecord.UUTInfo.ReserveNoOne))
                {
                    flag = false;
                    errorMessage += GlobalParam.Instance.ReserveNoOneSetting.Name + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }
            }

            if (GlobalParam.Instance.ReserveNoTwoSetting.IsUsing
                && GlobalParam.Instance.ReserveNoTwoSetting.IsNecessary)
            {
                if (string.IsNullOrEmpty(this.CalRecord.UUTInfo.ReserveNoTwo))
                {
                    flag = false;
                    errorMessage += GlobalParam.Instance.ReserveNoTwoSetting.Name + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }
            }

            // Unlike the UUT numbers, the record number and the three environment readings
            // (temperature, humidity, atmosphere) are always required. An empty string fails the
            // same way as null.
            if (string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.RecordNo))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORDNO") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            if (string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.Temperature))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_PROFILE_TEMPERATURE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            if (string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.Humidity))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_PROFILE_HUMIDITY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            if (string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.Atmosphere))
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_PROFILE_ATMOSPHERE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }

            DateTime calibrationDate = this.CalRecord.CalibrationInfo.CalibrationDate;

            // An interval counts as set only when both the numeric value and the type object
            // exist. For example, a value of 12 with no type still fails.
            if (!this.CalRecord.CalibrationInfo.CalIntervalValue.HasValue || this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject == null)
            {
                flag = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_DATETIME_CALIBRATIONVERIFICATIONCYCLE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";

            }

            DateTime? duedate = this.CalRecord.CalibrationInfo.DueDate;

            // The reference device check runs last and is virtual, so a derived program can change
            // it without repeating the rules above.
            if (!ValidCalibrationDevice(ref errorMessage))
                flag = false;

            return flag;
        }

        /// <summary>
        /// Checks the calibration devices: unless references are set as optional, the record needs at least one
        /// </summary>
        protected virtual bool ValidCalibrationDevice(ref string errorMessage)
        {
            bool flag = true;
            // With references required, both a null device list and an empty device list fail, and
            // they add the same message.
            if (!GlobalParam.Instance.IsEnableReferenceUnnecessary)
            {
                if (this.CalRecord.CalibrationInfo.CalibrationDeviceList == null || this.CalRecord.CalibrationInfo.CalibrationDeviceList.Count == 0)
                {
                    flag = false;
                    errorMessage += LanguageHelper.Instance.GetString("LANG_DEVICE_STANDARD") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
                }
            }
            return flag;
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 检定时间被改变
        /// </summary>
        protected virtual void CalibrationDataChanged()
        {
            // Recomputes the due date from the calibration date and interval. It then only warns
            // about inconsistent audit and receive dates and changes neither date.
            DateTime dt = this.CalRecord.CalibrationInfo.CalibrationDate;

            //如果检定周期类型没有设置，则直接返回
            if (this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject == null
                || this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject == CalibrationIntervalDateType.None
                || !this.CalRecord.CalibrationInfo.CalIntervalValue.HasValue)
                return;

            #region 更改失效日期
            // The due date is the calibration date plus the interval, minus one day. For example,
            // calibrated on the 10th with a 1-year interval gives a due date on the 9th of the
            // same month a year later.
            if (this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Year.ID)//年
            {
                this.CalRecord.CalibrationInfo.DueDate = this.CalRecord.CalibrationInfo.CalibrationDate.AddYears(this.CalRecord.CalibrationInfo.CalIntervalValue.Value).AddDays(-1);
            }
            else if (this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Quarter.ID)//季
            {
                // One quarter is counted as three months. For example, 2 quarters from the 10th
                // adds 6 months, and the due date falls on the 9th. AddMonths clamps to month end,
                // so the 31st plus 3 months can land on the 30th before the day is subtracted.
                this.CalRecord.CalibrationInfo.DueDate = this.CalRecord.CalibrationInfo.CalibrationDate.AddMonths(this.CalRecord.CalibrationInfo.CalIntervalValue.Value * 3).AddDays(-1);
            }
            else if (this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Months.ID)//月
            {
                this.CalRecord.CalibrationInfo.DueDate = this.CalRecord.CalibrationInfo.CalibrationDate.AddMonths(this.CalRecord.CalibrationInfo.CalIntervalValue.Value).AddDays(-1);
            }
            else if (this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Weeks.ID)//周
            {
                // Weeks are counted as 7 days. For example, 2 weeks gives 14 days minus 1, so the
                // due date is 13 days after calibration.
                this.CalRecord.CalibrationInfo.DueDate = this.CalRecord.CalibrationInfo.CalibrationDate.AddDays(this.CalRecord.CalibrationInfo.CalIntervalValue.Value * 7).AddDays(-1);
            }
            else if (this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject.ID == CalibrationIntervalDateType.Days.ID)//日
            {
                // A type that matches none of the five ids leaves the existing due date unchanged.
                this.CalRecord.CalibrationInfo.DueDate = this.CalRecord.CalibrationInfo.CalibrationDate.AddDays(this.CalRecord.CalibrationInfo.CalIntervalValue.Value).AddDays(-1);
            }
            #endregion

            //审核时间不能比计量日期早
            if (this.CalRecord.CalibrationInfo.VerificationDate.HasValue
                && this.CalRecord.CalibrationInfo.VerificationDate.Value < this.CalRecord.CalibrationInfo.CalibrationDate)
            {
                // The audit date here is VerificationDate. It is only compared and reported, never
                // corrected.
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_AUDITINGDATAISEARLIERTHANVERIFICATIONDATE"));
            }

            //接收日期不能比计量日期迟
            if (this.CalRecord.CalibrationInfo.ReceivedDate.HasValue
                && this.CalRecord.CalibrationInfo.ReceivedDate.Value > this.CalRecord.CalibrationInfo.CalibrationDate)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RECEIVEDATEISLATERTHANVERIFICATIONDATE"));
            }
        }

        /// <summary>
        /// 双击计量设备 编辑设备
        /// </summary>
        /// <param name="device"></param>
        protected virtual void DoubleEditCalibrationReference(object obj)
        {
            // A row that is not a LabDevice becomes null and is ignored. So is any row when the
            // record has no devices.
            LabDevice device = obj as LabDevice;
            if (CalRecord.CalibrationInfo.CalibrationDeviceList == null || CalRecord.CalibrationInfo.CalibrationDeviceList.Count == 0)
                return;

            if (device == null)
                return;

            try
            {
                // The device is reloaded by DeviceID, so the dialog edits the stored copy rather
                // than the row's possibly older snapshot.
                LabDevice newDevice = LabDeviceDAO.GetLabDeviceByDeviceID(device.DeviceID);

                NewLabDeviceViewModel vmodel = new NewLabDeviceViewModel(newDevice);

                vmodel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                vmodel.IsShowEditRecordButton = true;

                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_NewLabDeviceView", vmodel);

                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // Removal uses the row's instance and the reloaded instance is appended. After
                    // an edit, the device therefore moves to the end of the list.
                    CalRecord.CalibrationInfo.CalibrationDeviceList.Remove(device);

                    CalRecord.CalibrationInfo.CalibrationDeviceList.Add(newDevice);

                    // The change is saved at once without a success message. Save still reports
                    // validation or store failures.
                    Save(false);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 审核人被改变
        /// </summary>
        protected void AuditorChanged()
        {
            // Setting an auditor stamps the verification date with the current time, but only if
            // no date was set. Clearing the auditor clears the date too, so an auditor and a date
            // are set together.
            if (!string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.Auditor))
            {
                if (!this.CalRecord.CalibrationInfo.VerificationDate.HasValue)
                    this.CalRecord.CalibrationInfo.VerificationDate = DateTime.Now;
            }
            else
                this.CalRecord.CalibrationInfo.VerificationDate = null;
        }

        /// <summary>
        /// 计算前的数据有效性验证
        /// </summary>
        /// <returns></returns>
        protected bool ValidBeforeCalculation()
        {
            // Checks the test data before calculation. Which data sets must be valid depends on
            // the calibration mode, and data sets that are absent are skipped.
            bool flag = true;
            if (CalRecord.JJGCalibrationMode)
            {
                // In JJG mode the as-found data is checked only when there is no as-left data.
                // When as-left data exists, only the as-left data counts.
                if (CalRecord.AsFoundData != null
                    && CalRecord.AsLeftData == null
                    && !CalRecord.AsFoundData.IsValidData())
                    flag = false;

                if (CalRecord.AsLeftData != null
                    && !CalRecord.AsLeftData.IsValidData())
                    flag = false;
            }
            else if (CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
            {
                // Under ISO17025, each data set that is present must be valid on its own.
                if (CalRecord.AsFoundData != null
                    && !CalRecord.AsFoundData.IsValidData())
                    flag = false;

                if (CalRecord.AsLeftData != null
                    && !CalRecord.AsLeftData.IsValidData())
                    flag = false;
            }
            else //非JJG/ISO计量模式
            {
                // In any other mode the as-found data decides alone. It must be non-null here,
                // because IsValidData is called on it directly.
                flag = CalRecord.AsFoundData.IsValidData();
            }

            return flag;
        }

        public void ViewAsFoundErrorChart()
        {
            // The error points are rebuilt before the chart is toggled, so showing it never
            // displays stale data.
            RefreshErrorLineData();
            IsShowAsFoundErrorGraph = !IsShowAsFoundErrorGraph;
        }

        public void ViewAsLeftErrorChart()
        {
            RefreshErrorLineData();
            IsShowAsLeftErrorGraph = !IsShowAsLeftErrorGraph;
        }

        /// <summary>
        /// 计算数据
        /// </summary>
        protected virtual void Calculate()
        {
            // The command path: it always shows the pass, fail or invalid message.
            Calculate(true);
        }

        public virtual bool Calculate(bool isShowMessage)
        {
            // Returns false when base info or test data is invalid. It returns true whenever the
            // calculation ran, even if the result did not pass, so callers learn whether a result
            // exists, not whether it passed.
            string errorMessage = string.Empty;
            if (!ValidBaseInfo(ref errorMessage))
            {
                if (isShowMessage)
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INTERFACEINFORMATIONERRORPLEASEALTER") + "\r\n" + errorMessage);
                return false;
            }

            //绑定被测检测器的四个压力点
            if (this.CalRecord.AsFoundData != null)
            {
                // AssignmentData runs and the pressure points are rebound before validation, so
                // ValidBeforeCalculation sees the values the screen holds now.
                this.CalRecord.AsFoundData.AssignmentData();
                this.InitialBindingPressureData(this.CalRecord.AsFoundData);
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AssignmentData();
                this.InitialBindingPressureData(this.CalRecord.AsLeftData);
            }

            if (ValidBeforeCalculation())
            {
                // The record is marked as calculated before the pass and fail evaluation.
                // CanBuildCertificate and the auto-audit in Save rely on this flag.
                CalRecord.CalibrationInfo.IsCalculation = true;
                bool hasNotPass = false;
                // JJG mode and ISO17025 evaluate as-found and as-left separately. Any other mode
                // uses only the as-found data.
                if (CalRecord.JJGCalibrationMode || CalRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    var asFoundDataPass = true;
                    var asLeftDataPass = true;

                    // The fail text starts with the general fail message, and the details of each
                    // failing data set are appended after it.
                    string notPassContent = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTUNPASS");

                    //as found
                    if (CalRecord.AsFoundData != null)
                    {
                        CalRecord.AsFoundData.Calculate();
                        if (CalRecord.AsFoundData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                        {
                            asFoundDataPass = false;
                            notPassContent += "\r\n" + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + CalRecord.AsFoundData.NoPassContent;
                        }
                        else
                        {
                            // A data set that passes has its stale fail text cleared, so an old
                            // failure does not survive a successful recalculation.
                            CalRecord.AsFoundData.NoPassContent = string.Empty;
                        }
                    }

                    //as left
                    if (CalRecord.AsLeftData != null)
                    {
                        CalRecord.AsLeftData.Calculate();
                        if (CalRecord.AsLeftData.IsPass() != CalibrationRecordTestItemStatus.Pass)
                        {
                            asLeftDataPass = false;
                            notPassContent += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + CalRecord.AsLeftData.NoPassContent;
                        }
                        else
                        {
                            CalRecord.AsLeftData.NoPassContent = string.Empty;
                        }
                    }

                    // When both sets exist, only as-left decides. For example, as-found fails and
                    // as-left passes gives Pass, because the instrument was adjusted. As-found
                    // passes and as-left fails gives UnPass.
                    if (CalRecord.AsFoundData != null && CalRecord.AsLeftData != null)
                    {
                        if (asLeftDataPass)
                        {
                            CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.Pass;
                            CalRecord.CalibrationInfo.NoPassContent = string.Empty;
                            IsEditNoPassContent = false;
                            hasNotPass = false;
                        }
                        else
                        {
                            CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.UnPass;
                            // When the user has edited the fail text (IsEditNoPassContent), that
                            // text is kept and the generated text does not overwrite it.
                            if (!IsEditNoPassContent)
                                CalRecord.CalibrationInfo.NoPassContent = notPassContent;
                            hasNotPass = true;
                        }
                    }
                    else
                    {
                        // With a single data set present, the missing set's flag stays true, so
                        // the present set alone decides the result.
                        if (asFoundDataPass && asLeftDataPass)
                        {
                            CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.Pass;
                            CalRecord.CalibrationInfo.NoPassContent = string.Empty;
                            IsEditNoPassContent = false;
                            hasNotPass = false;
                        }
                        else
                        {
                            CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.UnPass;
                            if (!IsEditNoPassContent)
                                CalRecord.CalibrationInfo.NoPassContent = notPassContent;
                            hasNotPass = true;
                        }
                    }
                }
                else // 非JJG/ISO计量模式 
                {
                    CalRecord.AsFoundData.Calculate();

                    if (CalRecord.AsFoundData.IsPass() == CalibrationRecordTestItemStatus.Pass)
                    {
                        // In this mode the record result is copied from the as-found data's
                        // TestResult, whether or not it passed, instead of being set to Pass or
                        // UnPass here.
                        CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsFoundData.TestResult;
                        CalRecord.CalibrationInfo.NoPassContent = string.Empty;
                        IsEditNoPassContent = false;
                        hasNotPass = false;
                    }
                    else
                    {
                        CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsFoundData.TestResult;
                        if (!IsEditNoPassContent)
                            CalRecord.CalibrationInfo.NoPassContent = CalRecord.AsFoundData.NoPassContent;
                        hasNotPass = true;
                    }
                }

                // Chart data is refreshed after every successful calculation, whether or not the
                // result passed.
                RefreshErrorLineData();

                if (isShowMessage)
                {
                    if (hasNotPass)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTUNPASS"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTPASS"));
                }

                return true;
            }
            else
            {
                if (isShowMessage)
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTDATAINVALID"));

                return false;
            }
        }

        /// <summary>
        /// The command path: it shows the success message after a save.
        /// </summary>
        protected void Save()
        {
            Save(true);
        }

        /// <summary>
        /// 保存计量数据
        /// </summary>
        protected virtual bool Save(bool isShowMessage)
        {
            try
            {
                // Captured before the store, because a successful save sets IsNew to false. The
                // log then still tells a new record from an edit.
                bool isEdit = !this.IsNew;

                string errorMessage = string.Empty;
                if (!ValidBaseInfo(ref errorMessage))
                {
                    // Validation failures are always shown, even when isShowMessage is false, so a
                    // silent save from Print, Export and similar actions explains why it stopped.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INTERFACEINFORMATIONERRORPLEASEALTER") + "\r\n" + errorMessage);
                    return false;
                }
                
                // A failed calculation does not stop the save. It only skips the auto-audit, so
                // the record is stored with its previous result and flag.
                if (Calculate(false))
                {
                    //如果数据已经计算，并审核人及日期非空，则是否自动审核为：如果可以审核且结果为通过
                    if (GlobalParam.Instance.IsAutoVerifyWhileVerifierAndDateAreNouNull
                        && CalRecord.CalibrationInfo.IsCalculation)
                    {
                        if (CalRecord.CalibrationInfo.VerificationDate.HasValue
                            && !string.IsNullOrEmpty(CalRecord.CalibrationInfo.Auditor))
                        {
                            // Auto-audit sets the audit state to whether the result is Pass. For
                            // example, an UnPass record with an auditor and a date is stored as
                            // not audited.
                            CalRecord.CalibrationInfo.AuditStatus = CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass;
                        }
                    }
                }

                // Derived programs adjust the record here, after calculation and before storing.
                OnSaving();

                if (Cal2.Wpf.Business.Base.DataClass.CalibrationDataBAO.SaveForDataCenter(CalRecord))
                {
                    // From now on the record counts as existing, so the next save logs an edit.
                    this.IsNew = false;
                    if (isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAVESUCCESSFULLY"));

                    AddSaveLog(isEdit);

                    return true;
                }
                else
                {
                    // A store failure is reported regardless of isShowMessage.
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAVEFAILED"));
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are handed to the shared handler and reported as a failed save, so
                // callers stop as they would on any failure.
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// Degrading is left to derived programs.
        /// </summary>
        public virtual void Degrade() { }


        public virtual void CancelDegrade()
        {
            // Cancelling a degrade in the base only saves the record silently.
            Save(false);
        }

        public virtual void Degrade2() { }


        public virtual void CancelDegrade2()
        {
            Save(false);
        }

        /// <summary>
        /// 审核
        /// </summary>
        protected void Audit()
        {

            // Opens the preview with auditing enabled. The record is not saved first, so the
            // preview shows the stored version.
            RecordPreviewHelper.PreviewRecord(CalRecord, true);

            //重新加载审核日期和审核人
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The whole CalibrationInfo is replaced with the stored one, which takes up any
                // audit made in the preview. Edits that were not saved are lost.
                CalibrationData cdata = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(CalRecord.RecordID));
                if (cdata != null)
                    CalRecord.CalibrationInfo = CalibrationInfo.LoadInfo(cdata.CalInfo);
            }
        }

        /// <summary>
        /// 预览
        /// </summary>
        protected virtual void Preview()
        {
            // Saves first and stops if the save failed. Preview(true) then saves again and reloads
            // the audit fields after the preview.
            if (!Save(false))
                return;

            Preview(true);
        }

        /// <summary>
        /// 预览
        /// </summary>
        protected void Preview(bool reload)
        {
            if (!Save(false))
                return;

            // The audit option inside the preview follows IsShowAudit.
            RecordPreviewHelper.PreviewRecord(CalRecord, IsShowAudit);
            if (reload)
            {
                using (Cal2Context context = Cal2Context.CreateInstance(false))
                {
                    CalibrationData cdata = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(CalRecord.RecordID));
                    if (cdata != null)
                    {
                        CalibrationInfo cinfo = CalibrationInfo.LoadInfo(cdata.CalInfo);
                        // Only the auditor, verification date and audit state are copied back. The
                        // other fields keep their on-screen values.
                        CalRecord.CalibrationInfo.Auditor = cinfo.Auditor;
                        CalRecord.CalibrationInfo.VerificationDate = cinfo.VerificationDate;
                        CalRecord.CalibrationInfo.AuditStatus = cinfo.AuditStatus;
                    }
                }
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        protected virtual void Export()
        {
            // The export works from the just-saved record and does not run if the save failed.
            if (!Save(false))
                return;

            CalibrationRecordHelper.ExportRecord(CalRecord);
        }

        /// <summary>
        /// 打印
        /// </summary>
        protected virtual void Print()
        {
            // Printing is also gated by a successful silent save.
            if (!Save(false))
                return;

            CalibrationRecordHelper.PrintRecord(CalRecord);
        }


        protected virtual void UploadRecord()
        {
            try
            {
                // Uploads the record either through the user plugin, optionally with a generated
                // record file, or by sending the stored record file. A successful upload asks the
                // screen to close.
                if (!Save(false))
                    return;

                if (UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadRecord)
                {
                    bool generateOk = true;
                    // The data view is read after the save, so it reflects the stored record.
                    var dataView = CalibrationDataViewDAO.GetViewDataByDataID(CalRecord.RecordID);

                    if (UserPluginProfile.EnabledUploadExcelRecordFile)
                    {
                        // In server mode the file is uploaded from the data view, and the record
                        // takes the resulting file path.
                        if (UserPluginProfile.RecordFileUploadModel == ExcelFileUploadMode.ACalServer)
                        {
                            generateOk = CalibrationRecordHelper.UploadRecordFile(dataView);
                            CalRecord.RecordFilePath = dataView.RecordFilePath;
                        }
                        else
                        {
                            string recordFile = CalibrationRecordHelper.GenerateExcel(CalRecord);

                            // Backup format index 1 means a PDF is made from the generated Excel
                            // file. If the conversion fails, generateOk is false and nothing is
                            // uploaded.
                            if (GlobalParam.Instance.RecordBackupFormatIndex == 1)
                            {
                                string pdfFile = "";
                                generateOk = false;
                                if (OfficeHelper.ConvertToPDF(recordFile, ref pdfFile))
                                {
                                    CalRecord.RecordFilePath = pdfFile;
                                    generateOk = true;
                                }
                            }
                            else
                            {
                                CalRecord.RecordFilePath = recordFile;
                                generateOk = true;
                            }
                        }
                    }

                    if (generateOk)
                    {
                        try
                        {
                            // A result above zero counts as success and closes the screen with
                            // true. Zero or less leaves the screen open and shows no message.
                            int result = UserPluginHelper.UploadRecord(new List<CalibrationRecord>() { CalRecord });

                            if (result > 0)
                            {
                                this.RaiseCloseRequest(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            // An upload exception is shown and the screen closes with false.
                            ACalMessageBox.ShowError(ex.Message);
                            RaiseCloseRequest(false);
                        }
                    }
                }
                else
                {
                    // Without the plugin, an existing backup path means a file was uploaded
                    // before. The user must answer Yes to replace it, and any other answer
                    // cancels.
                    if (!string.IsNullOrEmpty(CalRecord.RecordBackupPath))
                    {
                        if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_BACKUPALREADYEXISTS")) != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }

                    var dataView = CalibrationDataViewDAO.GetViewDataByDataID(CalRecord.RecordID);

                    // Only success is reported. A false return leaves the screen open and shows no
                    // message.
                    if (CalibrationRecordHelper.UploadRecordFile(dataView))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_UPLOADSUCCESS");
                        this.RaiseCloseRequest(true);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 预览证书
        /// </summary>
        protected virtual void PreviewCert()
        {
            if (!Save(false))
                return;

            // The preview certificate is built from the just-saved record.
            Cal2.DomainModel.Calibration.Certificate cert = CertificateFileHelper.CreateCertificate(CalRecord);
            CertificatePreviewHelper.PreviewCert(cert, true, false);
        }

        protected void AddSaveLog(bool isEdit)
        {
            // The choice of resource key is the only difference between new-record and edit-record
            // entries.
            AddCalRecordLog(isEdit ? "MODULE_SYSTEM_SYSTEMLOG_EDITRECORD" : "MODULE_SYSTEM_SYSTEMLOG_NEWRECORD");
        }

        protected void AddCalRecordLog(string opResxName)
        {
            // Nothing is logged unless system logging is switched on globally.
            if (GlobalParam.Instance.IsRecordSystemLog)
            {
                string opModuleName = opResxName;

                // As a side effect, this copies the configuration's UUT type resource name onto
                // the record's UUT info, so the log shows the configured type's name.
                CalRecord.UUTInfo.UUTType.ResxName = CalRecord.UUTConfiguration.CurrentUUTType.ResxName;
                SystemLog log = new SystemLog();

                string moduleName = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");
                string uutTypeOpName = LanguageHelper.Instance.GetString(CalRecord.UUTInfo.UUTType.ResxName);
                string opName = LanguageHelper.Instance.GetString(opModuleName);

                List<string> param = new List<string>();
                // The record number is the single parameter of the log entry.
                param.Add(CalRecord.CalibrationInfo.RecordNo);

                log = SystemLog.CreateLog(moduleName, uutTypeOpName, opName, param, new List<string>());

                SystemLogDAO logDAO = new SystemLogDAO();

                logDAO.AddLog(log);
            }
        }

        #region 生成证书功能
        /// <summary>
        /// 计算并生成证书
        /// </summary>
        protected virtual void BuildCert()
        {
            try
            {
                // Certificates are built only from a successfully saved record.
                if (!Save(false))
                    return;

                Certificate cert = CertificateFileHelper.CreateCertificate(this.CalRecord);

                // The preview opens only when the certificate was built. A failure shows nothing
                // here beyond what BuildCertificate itself reports.
                if (CertificateFileHelper.BuildCertificate(cert, ModuleManager.Instance.MainWindow))
                {
                    CertificatePreviewHelper.PreviewCert(cert, false,false);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        #endregion

        /// <summary>
        /// 新建
        /// </summary>
        public virtual void NewCalibration()
        {
            // Turns the current record into an unsaved, uncalculated copy. The UUT and
            // configuration are kept, while the id, source data, result, fail text and test values
            // are cleared. IsNew is true again, so the next save is logged as new.
            this.IsNew = true;
            this.IsEnableEdit = true;
            this.CalRecord.RecordID = "";
            this.CalRecord.SourceCalData = null;
            this.CalRecord.CalibrationInfo.NoPassContent = "";
            this.CalRecord.CalibrationInfo.IsCalculation = false;
            this.CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;

            if (this.CalRecord.AsFoundData != null)
                this.CalRecord.AsFoundData.Clear();

            if (this.CalRecord.AsLeftData != null)
                this.CalRecord.AsLeftData.Clear();

            // The charts are emptied together with the data, so no points from the previous
            // calibration stay visible.
            AsFoundChartPoint = null;
            AsLeftChartPoint = null;

            // Without the plugin's numbering, the next serial number for the UUT class and type is
            // fetched.
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                try
                {
                    SerialNumber = SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID, CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, null, false);
                }
                catch
                {
                    // Any failure to get a serial number leaves SerialNumber null, so the record
                    // number becomes empty and ValidBaseInfo will ask for one.
                    SerialNumber = null;
                }

                if (SerialNumber != null)
                    this.CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    this.CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                // With plugin numbering enabled, the plugin supplies the number for the current
                // UUT type.
                this.CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(CalRecord.UUTConfiguration.CurrentUUTType);
            }

            //备份当前的计量方案信息
            if (this.CalRecord.AsFoundData != null)
                InitilizeProfile(this.CalRecord.AsFoundData);

            // Each data set that is present gets its profile initialized; the base hook does
            // nothing.
            if (this.CalRecord.AsLeftData != null)
                InitilizeProfile(this.CalRecord.AsLeftData);

         
            // The chart data is rebuilt for the cleared record.
            RefreshErrorLineData();
        }

        /// <summary>
        /// 初始化环境信息
        /// </summary>
        /// <param name="data"></param>
        protected virtual void InitilizeProfile(TestDataBase data)
        {
        }

        /// <summary>
        /// Making profiles, setting degrade lists and building QR codes are left to derived
        /// programs.
        /// </summary>
        public virtual void NewCalibrationProfile() { }

        public virtual void SetDegradeList() { }

        public virtual void BuildQRCode()
        {

        }

        /// <summary>
        /// 退出
        /// </summary>
        public void Exit()
        {
            // Closes with true, the same result as a successful upload.
            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// 新建客户
        /// </summary>
        private void NewOrEditCustomer()
        {
            try
            {
                // Opens the customer dialog. If the typed name is a known customer, that customer
                // is edited; otherwise a new customer is prefilled with the typed name.
                bool? dialogResult = false;

                NewCustomerViewModel vmodel = new NewCustomerViewModel(null);
                // Both an empty name and a name not in the database lead to the new-customer
                // dialog.
                if (!string.IsNullOrEmpty(CalRecord.UUTInfo.Customer)
                    && CustomerDAO.NameIsExisted(CalRecord.UUTInfo.Customer))
                {
                    // The stored customer is loaded onto the record before editing, so it is kept
                    // even if the dialog is cancelled.
                    CalRecord.UUTInfo.CustomerObject = CustomerDAO.GetDataByCustomerName(CalRecord.UUTInfo.Customer);
                    vmodel = new NewCustomerViewModel(CalRecord.UUTInfo.CustomerObject);
                    vmodel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_EDITCUSTOMER");

                    dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", vmodel);
                }
                else
                {
                    vmodel = new NewCustomerViewModel(null);
                    vmodel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_CUSTOMER_NEWCUSTOMER");
                    // The typed name prefills the new customer, so the user need not enter it
                    // twice.
                    vmodel.Customer.Name = CalRecord.UUTInfo.Customer;

                    dialogResult = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewCustomerView", vmodel);
                }

                if (dialogResult.HasValue && dialogResult.Value)
                {
                    // Only on OK is the dialog's customer copied back: name, new id, address and
                    // the object itself.
                    CalRecord.UUTInfo.Customer = vmodel.Customer.Name;
                    CalRecord.UUTInfo.NewCustomerID = vmodel.Customer.NewCustomerID;
                    CalRecord.UUTInfo.CustomerAddress = vmodel.Customer.Address;
                    CalRecord.UUTInfo.CustomerObject = vmodel.Customer;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        #endregion

        #region 注册消息
        /// <summary>
        /// 扫描条形码
        /// </summary>
        /// <param name="barCodeMsg"></param>
        [MessageMediatorTarget("MODULE_BARCODE")]
        public void BarCode(BarCodeMessage barCodeMsg)
        {
            // Barcode messages can arrive off the UI thread, so all handling runs through the
            // dispatcher.
            this.DispatcherInvoke(() =>
            {
                try
                {
                    // Every open data program receives the message. Only the one whose View is the
                    // active module reacts.
                    if (this.View != ModuleManager.Instance.CurrentModuleActivatedViewKey)
                        return;

                    BarCodeData barCodeData = (barCodeMsg.Message as BarCodeData);
                    // Only scans of a UUT are handled here; other scanner data types are ignored.
                    if (barCodeData.ScannerDataType != ScannerDataType.UUT)
                        return;

                    var uuts = UUTDAO.GetUUTByBarcodeData(barCodeData);
                    if (uuts == null || uuts.Count == 0)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_NOTHISCODE");
                        return;
                    }
                    // When several UUTs match, the first one is used.
                    UUT uut = uuts[0];
                    // A UUT of another type than the record's configuration is rejected with a
                    // message.
                    if (uut.UUTTypeID != this.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_TESTPROGRAME_CODEISNOTRIGHT");
                        return;
                    }
                    // An uncalculated record just takes the scanned UUT's info.
                    if (!this.CalRecord.CalibrationInfo.IsCalculation)
                    {
                        this.CalRecord.UUTInfo.ParseUUT(uut);
                        this.CalRecord.UUTInfo.UUT = uut;
                    }
                    else
                    {
                        // A calculated record is replaced only if the user agrees to start a new
                        // calibration. The UUT is then applied to the reset record, and answering
                        // No changes nothing.
                        if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_WHETHERNEWACALIBRATION") == MessageBoxResult.Yes)
                        {
                            NewCalibration();
                            this.CalRecord.UUTInfo.ParseUUT(uut);
                            this.CalRecord.UUTInfo.UUT = uut;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            });
        }

        #endregion
        #region 初始化绑定压力数据
        /// <summary>
        /// 初始化绑定压力数据
        /// </summary>
        /// <param name="testData"></param>
        public virtual void InitialBindingPressureData(TestDataBase testData)
        {
            
        }
        #endregion 初始化绑定压力数据

        #region 初始化测量数据
        /// <summary>
        /// 初始化测量数据
        /// </summary>
        /// <param name="data"></param>
        public virtual TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The base returns the data unchanged; initialAllInfo is not used here.
            return data;
        }
        #endregion

        #region 初始化指定类型的数据
        /// <summary>
        /// 初始化指定类型的数据
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public virtual TestDataBase NewTestData(TestDataType dataType)
        {
            // The base makes no test data for any type and returns null.
            return null;
        }
        #endregion

        #region 加载上次计量数据

        protected bool GetLastTimeCalibrationData(int uutTypeID, string uutConfigurationID)
        {
            // Prefills the current record from the last stored calibration of the UUT type and
            // configuration. It returns false when none exists or the lookup throws.
            CalibrationRecord record = null;

            try
            {
                record = CalibrationDataDAO.GetLastCalibrationDataByUUTTypeID(uutTypeID, uutConfigurationID);
            }
            catch (Exception ex)
            {
                // The lookup failure is handed to the handler, and the caller only sees false.
                ExceptionHelper.HandleException(ex, false);
                return false;
            }

            if (record != null)
            {
                // UUT info is taken from the last record, and the UUT type is resolved again from
                // its id.
                CalRecord.UUTInfo = record.UUTInfo;
                CalRecord.UUTInfo.UUTType = UUTTypeHelper.GetUUTType(record.UUTInfo.UUTType.UUTTypeID);

                CalRecord.TestConfiguration.Profile = record.TestData.Profile;
                // The profile is reused, but the verifier becomes the logged-in user and the
                // calibration date becomes now, so old values are not carried over.
                CalRecord.TestConfiguration.Profile.Verifier = GlobalParam.Instance.LoginUser.FullName;
                CalRecord.TestConfiguration.Profile.CalibrationDate = DateTime.Now;

                // Test data, if any, shares the same profile object as the configuration.
                if (CalRecord.TestData != null)
                    CalRecord.TestData.Profile = CalRecord.TestConfiguration.Profile;

                // The reference devices of the last calibration become this record's devices.
                CalRecord.CalibrationInfo.CalibrationDeviceList = record.CalibrationInfo.CalibrationDeviceList;

                return true;
            }

            return false;
        }
        #endregion

        #region Data program members
        /// <summary>
        /// The type of the test data, which task imports create; null when the program names none
        /// </summary>
        public virtual Type TestDataReflectionType
        {
            // Derived programs return the test-data type that task imports create.
            get { return null; }
        }

        /// <summary>
        /// Whether the record is calibrated by a JJG regulation
        /// </summary>
        public virtual bool IsJJGStandardType
        {
            // Depends only on the configuration's standard type, not on JJGCalibrationMode.
            get { return CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG; }
        }

        /// <summary>
        /// Sets the default values of the test data; the programs fill them in
        /// </summary>
        public virtual void SetDefaultValue(TestDataBase testData)
        {
        }

        /// <summary>
        /// Opens a group of records; a program that handles one record opens the first
        /// </summary>
        public virtual void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            // An empty collection passes null on to the single-record overload.
            CreateByCalibrationRecord(records.FirstOrDefault());
        }

        /// <summary>
        /// Initializes the record from a temperature task; programs that cannot build a record from a task return false
        /// </summary>
        public virtual bool InitializeCalibrationRecordByCalTask(CalibrationRecord record, TemperatureCalTask task)
        {
            // Returning false tells the caller that this program cannot build a record from a
            // temperature task.
            return false;
        }

        /// <summary>
        /// Initializes the record from a temperature-field task; programs that cannot build a record from a task return false
        /// </summary>
        public virtual bool InitializeCalibrationRecordByCalTask(CalibrationRecord record, TempFieldCalTask task)
        {
            return false;
        }

        /// <summary>
        /// Shows the uncertainty; programs without an uncertainty evaluation show nothing
        /// </summary>
        public virtual void ShowUncertianty(string title = "")
        {
        }

        /// <summary>
        /// Starts true; derived programs and callers use it to block saving.
        /// </summary>
        private bool _CanSavedReacord = true;
        /// <summary>
        /// Whether the record may be saved
        /// </summary>
        public bool CanSavedReacord
        {
            get { return _CanSavedReacord; }
            set { SetPropertyValue(ref _CanSavedReacord, value, () => this.CanSavedReacord); }
        }

        /// <summary>
        /// Whether the window has loaded
        /// </summary>
        public bool IsFormLoaded { get; set; }

        /// <summary>
        /// Whether a record was saved; the record list refreshes on leaving the module when it was
        /// </summary>
        public bool IsSavedOperation { get; set; }

        /// <summary>
        /// Whether the uncertainty has to be calculated again
        /// </summary>
        public bool IsNeedCalclulateUncertainty { get; set; }

        /// <summary>
        /// Whether this is the XCal edition
        /// </summary>
        public bool IsXCal
        {
            get { return ACalInstallerProfile.Current.InstallerParameter.SoftVersion == WelteNixwareVersion.XCal; }
        }

        private bool _IsShowSwitchDataModelButton;
        /// <summary>
        /// Whether the switch-data-mode button is shown
        /// </summary>
        public bool IsShowSwitchDataModelButton
        {
            get { return _IsShowSwitchDataModelButton; }
            set { SetPropertyValue(ref _IsShowSwitchDataModelButton, value, () => this.IsShowSwitchDataModelButton); }
        }

        private DateTime? _CalDateStartSelect;
        /// <summary>
        /// The earliest calibration date that may be chosen
        /// </summary>
        public DateTime? CalDateStartSelect
        {
            get { return _CalDateStartSelect; }
            set { SetPropertyValue(ref _CalDateStartSelect, value, () => this.CalDateStartSelect); }
        }

        private List<string> _UUTManufacturerNameList;
        /// <summary>
        /// Manufacturer names offered for the UUTs
        /// </summary>
        public List<string> UUTManufacturerNameList
        {
            get
            {
                // Loaded on first read and cached until the setter replaces it. A null result from
                // the lookup becomes an empty list, so bindings never get null.
                if (_UUTManufacturerNameList == null)
                {
                    ObservableCollection<string> list;
                    UUTDAO.GetUUTManufacturerNameList(out list);
                    // Copying into a new List detaches the cache from the collection that the
                    // lookup returned.
                    _UUTManufacturerNameList = list == null ? new List<string>() : new List<string>(list);
                }
                return _UUTManufacturerNameList;
            }
            set { SetPropertyValue(ref _UUTManufacturerNameList, value, () => this.UUTManufacturerNameList); }
        }

        private List<string> _UUTInstallLocationList;
        /// <summary>
        /// Install locations offered for the UUTs
        /// </summary>
        public List<string> UUTInstallLocationList
        {
            get
            {
                // Install locations follow the same load-once, never-null rule as manufacturers.
                if (_UUTInstallLocationList == null)
                {
                    ObservableCollection<string> list;
                    UUTDAO.GetInstallLocationList(out list);
                    _UUTInstallLocationList = list == null ? new List<string>() : new List<string>(list);
                }
                return _UUTInstallLocationList;
            }
            set { SetPropertyValue(ref _UUTInstallLocationList, value, () => this.UUTInstallLocationList); }
        }

        private ManageMeasurementStandardInfoCommandTM _ManageMeasurementStandarInfoCommand;
        /// <summary>
        /// Manages the measurement standards of the record
        /// </summary>
        public ManageMeasurementStandardInfoCommandTM ManageMeasurementStandarInfoCommand
        {
            get { return _ManageMeasurementStandarInfoCommand; }
            set { SetPropertyValue(ref _ManageMeasurementStandarInfoCommand, value, () => this.ManageMeasurementStandarInfoCommand); }
        }

        /// <summary>
        /// Shows the record preview, print, export, upload and audit buttons by the logged-in user's authorities
        /// </summary>
        protected void InitializeAuthoritys()
        {
            // Applies the same rules as the constructor. Calling this again re-evaluates them for
            // the current user and plugin settings.
            var app = Application.Current as IApp;
            IsShowAudit = app.HasAuthority("Auth_Module_Class_DataCenter_Audit") && ACalProductInfo.Company == CompanyName.EVNONEX;
            IsShowPreviewRecord = app.HasAuthority("Auth_Module_Class_DataCenter_PreviewRecord");
            IsShowPrintRecord = app.HasAuthority("Auth_Module_Class_DataCenter_PrintRecord");
            IsShowExportRecord = app.HasAuthority("Auth_Module_Class_DataCenter_ExportRecord");
            IsShowUploadRecord = UserPluginProfile.Enabled && UserPluginProfile.EnabledUploadRecord;
        }

        /// <summary>
        /// Sets the record number (an existing number stays). The process data programs (029) call
        /// it while building a new record, before its instrument info is set: without instrument
        /// info no number is made.
        /// </summary>
        protected void SetRecordNo(CalibrationInfo calibrationInfo, UUTBaseInfo uutInfo)
        {
            // Without UUT info no number is made and calibrationInfo is left as it is.
            if (uutInfo == null)
                return;
            // A temporary record carries the info, the UUT and the current configuration (null
            // when there is no current record) into SnHelper, which writes the number into
            // calibrationInfo.
            SnHelper.SetRecordNo(new CalibrationRecord { CalibrationInfo = calibrationInfo, UUTInfo = uutInfo, UUTConfiguration = CalRecord?.UUTConfiguration });
        }

        /// <summary>
        /// Sets the calibration interval of the current record
        /// </summary>
        protected void InitializeCalibrationInterval()
        {
            InitializeCalibrationInterval(CalRecord.CalibrationInfo, CalRecord.UUTInfo);
        }

        /// <summary>
        /// Sets the calibration interval: the UUT's own, else the period defined for its type, else 12 months
        /// </summary>
        protected void InitializeCalibrationInterval(CalibrationInfo calibrationInfo, UUTBaseInfo uutInfo)
        {
            // The cycle-calibration flag is always copied, whichever interval source is used
            // below.
            calibrationInfo.IsCycleCal = uutInfo.IsCycleCal;
            // The UUT's own interval wins only when it has both a value and a real type. A value
            // with the None type falls through to the next source.
            if (uutInfo.CalInterval.HasValue && uutInfo.CalIntervalDateType != null && uutInfo.CalIntervalDateType != CalibrationIntervalDateType.None)
            {
                calibrationInfo.CalIntervalValue = uutInfo.CalInterval;
                calibrationInfo.CalIntervalDateTypeObject = uutInfo.CalIntervalDateType;
                return;
            }
            // Next comes the period defined for the UUT. Its type is set through its id rather
            // than the type object.
            CalibratingPeriodDefinition definition = CalibratingPeriodDAO.GetData(uutInfo);
            if (definition != null)
            {
                calibrationInfo.CalIntervalValue = definition.Value;
                calibrationInfo.CalIntervalDateType = definition.DateType.ID;
            }
            else
            {
                // With neither source available, the interval is 12 months.
                calibrationInfo.CalIntervalValue = 12;
                calibrationInfo.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            }
        }

        /// <summary>
        /// Reloads the record's auditor, audit date and audit state after the preview window closes
        /// </summary>
        protected void ReloadRecord(object sender, EventArgs e)
        {
            // Event-handler signature; sender and e are not used. An unsaved record (no id) has
            // nothing to reload.
            if (CalRecord == null || string.IsNullOrEmpty(CalRecord.RecordID))
                return;
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                CalibrationData cdata = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(CalRecord.RecordID));
                if (cdata != null)
                {
                    CalibrationInfo cinfo = CalibrationInfo.LoadInfo(cdata.CalInfo);
                    // Like Preview(true), only the three audit fields are taken from the stored
                    // record.
                    CalRecord.CalibrationInfo.Auditor = cinfo.Auditor;
                    CalRecord.CalibrationInfo.VerificationDate = cinfo.VerificationDate;
                    CalRecord.CalibrationInfo.AuditStatus = cinfo.AuditStatus;
                }
            }
        }
        #endregion

        #region Reading images
        private bool _IsShowAsFoundReadingImage;
        /// <summary>
        /// Whether the reading-image button of the selected as-found point is shown
        /// </summary>
        public bool IsShowAsFoundReadingImage
        {
            get { return _IsShowAsFoundReadingImage; }
            set { SetPropertyValue(ref _IsShowAsFoundReadingImage, value, () => this.IsShowAsFoundReadingImage); }
        }

        private bool _IsShowAsLeftReadingImage;
        /// <summary>
        /// Whether the reading-image button of the selected as-left point is shown
        /// </summary>
        public bool IsShowAsLeftReadingImage
        {
            get { return _IsShowAsLeftReadingImage; }
            set { SetPropertyValue(ref _IsShowAsLeftReadingImage, value, () => this.IsShowAsLeftReadingImage); }
        }

        private bool _IsShowAsFoundExportReadingImage;
        /// <summary>
        /// Whether the export-as-found-reading-images button is shown
        /// </summary>
        public bool IsShowAsFoundExportReadingImage
        {
            get { return _IsShowAsFoundExportReadingImage; }
            set { SetPropertyValue(ref _IsShowAsFoundExportReadingImage, value, () => this.IsShowAsFoundExportReadingImage); }
        }

        private bool _IsShowAsLeftExportReadingImage;
        /// <summary>
        /// Whether the export-as-left-reading-images button is shown
        /// </summary>
        public bool IsShowAsLeftExportReadingImage
        {
            get { return _IsShowAsLeftExportReadingImage; }
            set { SetPropertyValue(ref _IsShowAsLeftExportReadingImage, value, () => this.IsShowAsLeftExportReadingImage); }
        }

        /// <summary>
        /// The reading images of the selected as-found point; empty for programs without reading images
        /// </summary>
        public virtual List<ImageOfReading> PrepareAsFoundShowReadingImage()
        {
            // An empty list makes ShowAsFoundReadingImage do nothing.
            return new List<ImageOfReading>();
        }

        /// <summary>
        /// The reading images of the selected as-left point; empty for programs without reading images
        /// </summary>
        public virtual List<ImageOfReading> PrepareAsLeftShowReadingImage()
        {
            return new List<ImageOfReading>();
        }

        /// <summary>
        /// Exports the reading images of the test data to the folder; programs without reading images export nothing and return false
        /// </summary>
        protected virtual bool DoExportReadingImage(string dataSaveFolder, TestDataBase testDataBase)
        {
            // Returning false makes ExportReadingImage report a failed export.
            return false;
        }

        /// <summary>
        /// Lets the user choose an export folder and creates in it a folder named after the record number (and data type); null when cancelled or when it cannot be created
        /// </summary>
        protected string CreateCalRecordFolder(TestDataType dataType)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // A cancelled dialog or an empty path returns null, which the caller treats as a
                // silent cancel.
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || string.IsNullOrEmpty(dialog.SelectedPath))
                    return null;
                // Without a record number, a timestamp is used as the name. For example, record
                // R-12 with as-found data gives the folder R-12_AsFound, and Unknown adds no
                // suffix.
                string name = string.IsNullOrEmpty(CalRecord.CalibrationInfo.RecordNo) ? DateTime.Now.ToString("yyyyMMddHHmmss") : CalRecord.CalibrationInfo.RecordNo;
                if (dataType != TestDataType.Unknown)
                    name += "_" + dataType;
                // Characters that are invalid in a file name become underscores. For example, a
                // record number such as A/7 becomes A_7.
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                    name = name.Replace(c, '_');
                try
                {
                    // CreateDirectory also succeeds when the folder already exists, so exporting
                    // twice writes into the same folder.
                    return System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dialog.SelectedPath, name)).FullName;
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                    return null;
                }
            }
        }
        private bool _IsClearCacheImage;
        /// <summary>
        /// Set by the opener when the images cached for the record are to be cleared
        /// </summary>
        public bool IsClearCacheImage
        {
            get { return _IsClearCacheImage; }
            set { SetPropertyValue(ref _IsClearCacheImage, value, () => this.IsClearCacheImage); }
        }

        private bool _IsShowRecordDataFeedback;
        /// <summary>
        /// Whether the record-data feedback (reading image export) is shown
        /// </summary>
        public bool IsShowRecordDataFeedback
        {
            get { return _IsShowRecordDataFeedback; }
            set { SetPropertyValue(ref _IsShowRecordDataFeedback, value, () => this.IsShowRecordDataFeedback); }
        }

        /// <summary>
        /// Shows the reading images of the selected as-found point; nothing when there are none
        /// </summary>
        public void ShowAsFoundReadingImage()
        {
            ShowReadingImage(PrepareAsFoundShowReadingImage());
        }

        /// <summary>
        /// Shows the reading images of the selected as-left point; nothing when there are none
        /// </summary>
        public void ShowAsLeftReadingImage()
        {
            ShowReadingImage(PrepareAsLeftShowReadingImage());
        }

        private void ShowReadingImage(List<ImageOfReading> images)
        {
            // Nothing opens for a null or empty image list.
            if (images == null || images.Count == 0)
                return;
            _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_ShowReadingImageView", new Cal2.Wpf.Modules.TestProgramBase.Camera.ShowReadingImageViewModel(images));
        }

        /// <summary>
        /// Exports the reading images of the as-found data into a folder the user chooses
        /// </summary>
        public void ExportAsFoundReadingImage()
        {
            // The as-left variant passes AsLeftData, which may be null; DoExportReadingImage then
            // gets null.
            ExportReadingImage(TestDataType.AsFound, CalRecord.AsFoundData);
        }

        /// <summary>
        /// Exports the reading images of the as-left data into a folder the user chooses
        /// </summary>
        public void ExportAsLeftReadingImage()
        {
            ExportReadingImage(TestDataType.AsLeft, CalRecord.AsLeftData);
        }

        private void ExportReadingImage(TestDataType dataType, TestDataBase testData)
        {
            // A cancelled or failed folder choice skips the export without a message.
            string folderPath = CreateCalRecordFolder(dataType);
            if (string.IsNullOrEmpty(folderPath))
                return;
            // The outcome message depends only on DoExportReadingImage's result.
            if (DoExportReadingImage(folderPath, testData))
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
            else
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFAILED"));
        }
        #endregion

        #region 检定项目绑定
        /// <summary>
        /// Whether the record was opened as a copy of another record
        /// </summary>
        public bool IsCopy { get; set; }

        /// <summary>
        /// Binds the coded test items of the data to their plain status items; false when the
        /// program has none
        /// </summary>
        public virtual bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // The base has no coded test items and reports false.
            return false;
        }

        /// <summary>
        /// Releases the bindings made by BindingTestItemWithCode
        /// </summary>
        protected virtual void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
        }

        /// <summary>
        /// Runs just before the record is stored; the base does nothing
        /// </summary>
        protected virtual void OnSaving()
        {
        }
        #endregion

        #region 标准器准确度
        private ReferenceAccuracy _PressureReferenceAccuracy;

        /// <summary>
        /// Takes the pressure reference accuracy from the first reference device of the record;
        /// null when the record has none
        /// </summary>
        protected void InitReferenceAccuracy()
        {
            // Any null step, whether record, info, device list or an empty list, leaves no
            // reference device and sets a null accuracy.
            LabDevice reference = CalRecord == null || CalRecord.CalibrationInfo == null || CalRecord.CalibrationInfo.CalibrationDeviceList == null
                ? null
                : CalRecord.CalibrationInfo.CalibrationDeviceList.FirstOrDefault();
            _PressureReferenceAccuracy = reference == null ? null : reference.PressureGauge_AccuracyObject;
        }

        /// <summary>
        /// Gives the as-found or as-left data the reference accuracy taken by InitReferenceAccuracy
        /// </summary>
        protected void SetAsFoundOrAsLeftTestData(TestDataBase testData)
        {
            // Uses whatever InitReferenceAccuracy stored last, so that method must run first for
            // the current devices. A null testData is skipped.
            if (testData != null)
                testData.ReferenceAccuracy = _PressureReferenceAccuracy;
        }
        #endregion

        #region 绑定曲线图的基础数据
        private bool _IsShowErrorGraphButton;
        /// <summary>
        /// 是否显示曲线图按钮
        /// </summary>
        public bool IsShowErrorGraphButton
        {
            get { return _IsShowErrorGraphButton; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowErrorGraphButton, value, "IsShowErrorGraphButton");
            }
        }
        private bool _IsShowAsFoundErrorGraph;
        /// <summary>
        /// 显示AsFoundErrorGraph
        /// </summary>
        public bool IsShowAsFoundErrorGraph
        {
            get { return _IsShowAsFoundErrorGraph; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowAsFoundErrorGraph, value, "IsShowAsFoundErrorGraph");
            }
        }
        private bool _IsShowAsLeftErrorGraph;
        /// <summary>
        /// 显示AsLeftErrorGraph
        /// </summary>
        public bool IsShowAsLeftErrorGraph
        {
            get { return _IsShowAsLeftErrorGraph; }
            set
            {
                SetPropertyValue<bool>(ref _IsShowAsLeftErrorGraph, value, "IsShowAsLeftErrorGraph");
            }
        }

        private ObservableCollection<ChartPoint> _AsFoundChartPoint;
        /// <summary>
        /// AsFoundChartPoint
        /// </summary>
        public ObservableCollection<ChartPoint> AsFoundChartPoint
        {
            get { return _AsFoundChartPoint; }
            set { SetPropertyValue<ObservableCollection<ChartPoint>>(ref _AsFoundChartPoint, value, "AsFoundChartPoint"); }
        }
        private ObservableCollection<ChartPoint> _AsLeftChartPoint;
        /// <summary>
        /// AsLeftChartPoint
        /// </summary>
        public ObservableCollection<ChartPoint> AsLeftChartPoint
        {
            get { return _AsLeftChartPoint; }
            set { SetPropertyValue<ObservableCollection<ChartPoint>>(ref _AsLeftChartPoint, value, "AsLeftChartPoint"); }
        }

        private string _AsFoundChartTitle;
        /// <summary>
        /// AsFoundChartTitle
        /// </summary>
        public string AsFoundChartTitle
        {
            get { return _AsFoundChartTitle; }
            set { SetPropertyValue<string>(ref _AsFoundChartTitle, value, "AsFoundChartTitle"); }
        }
        private string _AsLeftChartTitle;
        /// <summary>
        /// AsLeftChartTitle
        /// </summary>
        public string AsLeftChartTitle
        {
            get { return _AsLeftChartTitle; }
            set { SetPropertyValue<string>(ref _AsLeftChartTitle, value, "AsLeftChartTitle"); }
        }

        private string _AsFoundChartHorTitle;
        /// <summary>
        /// AsFoundChartHorTitle
        /// </summary>
        public string AsFoundChartHorTitle
        {
            get { return _AsFoundChartHorTitle; }
            set { SetPropertyValue<string>(ref _AsFoundChartHorTitle, value, "AsFoundChartHorTitle"); }
        }

        private string _AsFoundChartVerTitle;
        /// <summary>
        /// AsFoundChartVerTitle
        /// </summary>
        public string AsFoundChartVerTitle
        {
            get { return _AsFoundChartVerTitle; }
            set { SetPropertyValue<string>(ref _AsFoundChartVerTitle, value, "AsFoundChartVerTitle"); }
        }

        private string _AsLeftChartHorTitle;
        /// <summary>
        /// AsLeftChartHorTitle
        /// </summary>
        public string AsLeftChartHorTitle
        {
            get { return _AsLeftChartHorTitle; }
            set { SetPropertyValue<string>(ref _AsLeftChartHorTitle, value, "AsLeftChartHorTitle"); }
        }

        private string _AsLeftChartVerTitle;
        /// <summary>
        /// AsLeftChartVerTitle
        /// </summary>
        public string AsLeftChartVerTitle
        {
            get { return _AsLeftChartVerTitle; }
            set { SetPropertyValue<string>(ref _AsLeftChartVerTitle, value, "AsLeftChartVerTitle"); }
        }

        private bool _IsShowErrorLineDataLable;
        /// <summary>
        /// Whether the error line shows data labels
        /// </summary>
        public bool IsShowErrorLineDataLable
        {
            get { return _IsShowErrorLineDataLable; }
            set { SetPropertyValue(ref _IsShowErrorLineDataLable, value, () => this.IsShowErrorLineDataLable); }
        }

        /// <summary>
        /// Starts as percent, and the range setters below switch it to match the accuracy type.
        /// </summary>
        private VerticalAxisType _ChartVerticalAxisType = VerticalAxisType.Percent;
        /// <summary>
        /// The vertical axis type
        /// </summary>
        public VerticalAxisType ChartVerticalAxisType
        {
            get { return _ChartVerticalAxisType; }
            set { SetPropertyValue(ref _ChartVerticalAxisType, value, () => this.ChartVerticalAxisType); }
        }

        /// <summary>
        /// Null means no range has been set. VerticalRange, MinVerticalRange and MaxVerticalRange
        /// are always set to the same value, except that the -1 to 1 cases clear the min and max
        /// ranges.
        /// </summary>
        private Range<double>? _HorizontalRange;
        public Range<double>? HorizontalRange
        {
            get { return _HorizontalRange; }
            set { SetPropertyValue(ref _HorizontalRange, value, () => this.HorizontalRange); }
        }

        private Range<double>? _VerticalRange;
        public Range<double>? VerticalRange
        {
            get { return _VerticalRange; }
            set { SetPropertyValue(ref _VerticalRange, value, () => this.VerticalRange); }
        }

        private Range<double>? _MinVerticalRange;
        public Range<double>? MinVerticalRange
        {
            get { return _MinVerticalRange; }
            set { SetPropertyValue(ref _MinVerticalRange, value, () => this.MinVerticalRange); }
        }

        private Range<double>? _MaxVerticalRange;
        public Range<double>? MaxVerticalRange
        {
            get { return _MaxVerticalRange; }
            set { SetPropertyValue(ref _MaxVerticalRange, value, () => this.MaxVerticalRange); }
        }

        /// <summary>
        /// Builds the vertical axis title: the set-point unit for values, % for percentages
        /// </summary>
        public virtual string CombineVerticalHeader(string unitString)
        {
            // An axis type other than Value or Percent leaves the title null.
            string resultUnitString = null;
            switch (ChartVerticalAxisType)
            {
                case VerticalAxisType.Value:
                    resultUnitString = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), unitString);
                    break;
                case VerticalAxisType.Percent:
                    resultUnitString = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), "%");
                    break;
            }
            return resultUnitString;
        }

        /// <summary>
        /// Sets the horizontal range from the input signal range, with 10% of the span added at each end
        /// </summary>
        public void SetHorizontalByRange(double up, double down)
        {
            // The margin is 10% of the span on each side. For example, up 100 and down 0 gives a
            // span of 100 and a range of -10 to 110, and reversed arguments give the same range.
            double space = Math.Abs((up - down) * 0.1);
            if (down <= up)
                HorizontalRange = new Range<double>(down - space, up + space);
            else
                HorizontalRange = new Range<double>(up - space, down + space);
        }

        /// <summary>
        /// Sets the horizontal range from the pressure gauge's range, with 10% of the span added at each end
        /// </summary>
        public virtual void SetHorizontalByPressureGaugeRange(PressureGaugeInfo pressureGaugeInfo)
        {
            if (pressureGaugeInfo == null || pressureGaugeInfo.Range == null)
                return;
            SetHorizontalByRange(pressureGaugeInfo.Range.Up.P, pressureGaugeInfo.Range.Down.P);
        }

        /// <summary>
        /// Sets the vertical range (in %) from the gauge's tolerance, widened 2.2 times, or from the
        /// largest error to show (maxValue, in %) with 10% added, whichever is wider; -1 to 1 when
        /// there is neither
        /// </summary>
        public virtual void SetVerticalRangeByAccuracy(PressureGaugeInfo pressureGaugeInfo, double maxValue)
        {
            // Pressure errors are always charted in percent.
            ChartVerticalAxisType = VerticalAxisType.Percent;
            // The shown error gets 10% headroom. For example, maxValue 0.8 gives a limit of 0.88.
            // A NaN maxValue stays NaN, because Math.Max returns NaN when either argument is NaN.
            double limit = Math.Abs(maxValue) * 1.1;
            if (pressureGaugeInfo != null && pressureGaugeInfo.Accuracy != null &&
                (pressureGaugeInfo.Accuracy.Type == AccuracyType.FullSpan ||
                 pressureGaugeInfo.Accuracy.Type == AccuracyType.VerificationLevel ||
                 pressureGaugeInfo.Accuracy.Type == AccuracyType.Grade))
            {
                // The tolerance is taken at the range's lower value and doubled with margin. For
                // example, a tolerance of 0.5% gives 1.1, which beats 0.88, so the axis becomes
                // -1.1 to 1.1.
                double tolerance = Math.Abs(pressureGaugeInfo.GetTolerancePercent(pressureGaugeInfo.Range.Down.P, pressureGaugeInfo.Range.Down.P));
                limit = Math.Max(limit, tolerance * 2.2);
            }
            // A NaN or zero limit falls back to -1 to 1, with no min or max range.
            if (double.IsNaN(limit) || limit == 0)
            {
                VerticalRange = new Range<double>(-1, 1);
                MinVerticalRange = null;
                MaxVerticalRange = null;
                return;
            }
            VerticalRange = new Range<double>(-limit, limit);
            MinVerticalRange = new Range<double>(-limit, limit);
            MaxVerticalRange = new Range<double>(-limit, limit);
        }

        /// <summary>
        /// Sets the horizontal range from the temperature set points, with 10% of the span added at each end
        /// </summary>
        public void SetTemperatureHorizontalByRange(double up, double down)
        {
            SetHorizontalByRange(up, down);
        }

        /// <summary>
        /// Sets the horizontal range from the thermometer's measuring range
        /// </summary>
        public void SetHorizontalByTemperatureGaugeRange(TemperatureUUTInfo temperatureGaugeInfo)
        {
            if (temperatureGaugeInfo == null || temperatureGaugeInfo.MeasureRange == null)
                return;
            SetTemperatureHorizontalByRange(temperatureGaugeInfo.MeasureRange.Upper.Value, temperatureGaugeInfo.MeasureRange.Lower.Value);
        }

        /// <summary>
        /// Sets the vertical range from the accuracy
        /// </summary>
        public virtual void SetTemperatureVerticalRangeByAccuracy(TemperatureUUTInfo temperatureGaugeInfo, TestDataBase data)
        {
            // Thermocouples and RTDs are charted in temperature units. The range comes from the
            // set points of the first indicator test item.
            if (temperatureGaugeInfo is TCInfo || temperatureGaugeInfo is RTDInfo)
            {
                ChartVerticalAxisType = VerticalAxisType.Value;
                var tempIndItem = (data as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                double maxUUT = double.NaN;
                // Sorting by the absolute upper tolerance puts the widest set point first. NaN
                // sorts below every number, so the first value is NaN only when all set points are
                // NaN.
                var minuut = tempIndItem.SetPointDatas.OrderByDescending(t => Math.Abs(t.ToleranceOfMaxReadingError.Upper)).FirstOrDefault();
                if (double.IsNaN(minuut.ToleranceOfMaxReadingError.Upper))
                {
                    List<double> list = new List<double>();
                    foreach (var temp in tempIndItem.SetPointDatas)
                    {
                        // When no set point has a reading tolerance, the gauge's own tolerance at
                        // each set point is used, and the largest one is taken.
                        list.Add(temperatureGaugeInfo.GetTolerance(temp.TemperatureSetPoint).Upper.Value);
                    }
                    maxUUT = list.Max();
                }
                else
                    maxUUT = Math.Abs(minuut.ToleranceOfMaxReadingError.Upper);
                Range<double> r = new Range<double>(-maxUUT, maxUUT);
                // The symmetric limit gets 10% headroom. For example, a tolerance of 0.4 gives
                // -0.44 to 0.44.
                VerticalRange = new Range<double>(r.Min * 1.1, r.Max * 1.1);
                MinVerticalRange = new Range<double>(r.Min * 1.1, r.Max * 1.1);
                MaxVerticalRange = new Range<double>(r.Min * 1.1, r.Max * 1.1);
            }
            else
            {
                if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.FixedValue ||
                    temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.FullSpan)
                {
                    if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.FullSpan)
                        ChartVerticalAxisType = VerticalAxisType.Percent;
                    else ChartVerticalAxisType = VerticalAxisType.Value;
                    double arValue = temperatureGaugeInfo.Accuracy.Value;
                    Range<double> r = new Range<double>(-(arValue), arValue);
                    VerticalRange = new Range<double>(r.Min * 1.15, r.Max * 1.15);
                    MinVerticalRange = new Range<double>(r.Min * 1.15, r.Max * 1.15);
                    MaxVerticalRange = new Range<double>(r.Min * 1.15, r.Max * 1.15);
                }
                else if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.Range)
                {
                    ChartVerticalAxisType = VerticalAxisType.Value;
                    Range<double> result = new Range<double>(temperatureGaugeInfo.Accuracy.Value, temperatureGaugeInfo.Accuracy.Value2);
                    // Each bound moves outward by 15%. For example, -0.5 to 0.3 becomes -0.575 to
                    // 0.345. A positive minimum of 0.2 is divided instead, giving about 0.174, so
                    // it also moves outward.
                    double arMin = result.Min < 0 ? result.Min * 1.15 : result.Min / 1.15;
                    double arMax = result.Max < 0 ? result.Max / 1.15 : result.Max * 1.15;
                    VerticalRange = new Range<double>(arMin, arMax);
                    MinVerticalRange = new Range<double>(arMin, arMax);
                    MaxVerticalRange = new Range<double>(arMin, arMax);
                }
                else if (temperatureGaugeInfo.Accuracy.Type == TemperatureAccuracyType.Custom)
                {
                    // A custom accuracy has no usable bound, so the chart falls back to -1 to 1
                    // percent with no min or max range.
                    ChartVerticalAxisType = VerticalAxisType.Percent;
                    VerticalRange = new Range<double>(-1, 1);
                    MinVerticalRange = null;
                    MaxVerticalRange = null;
                }
            }
        }
        #endregion

        /// <summary>
        /// Derived programs rebuild the chart points here. Calculate, NewCalibration and both chart
        /// toggles call it.
        /// </summary>
        public virtual void RefreshErrorLineData()
        {

        }
        #endregion
    }
}
