/*
 * Abstract view-model base for a temperature-field data program that edits several calibration
 * records together. It treats the first record in CalibrationRecords as the current record
 * (CalRecord), whose shared calibration info is copied onto every other record. Records are loaded
 * either from stored data (CreateByCalibrationRecord) or from a calibration task
 * (InitializeCalibrationRecordByCalTask). Both paths then run InitializeBindingItem, rebuild the
 * reference-device list and build the space model. Save synchronizes the shared info, validates
 * each record, recalculates, persists the whole set and refreshes the task status, and record and
 * certificate output is built on top of Save or Calculate. Subclasses fill in the empty virtual
 * hooks and provide the test-data type that GetNewTestData instantiates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows;
using System.Windows.Data;

using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Temperatures;

using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;

using Cal2.Metro;
using Cal2.MetrologyBase;

using Cal2.Util;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.DataAccess.DataClass;


using Cal2.Wpf.Helpers;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;


using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.Wpf.Modules.DataProgramBase.Controls;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.LabDevices.ViewModels;



using Cal2.SpaceModel;


using System.Windows.Controls;
using Cal2.Core;
using Cal2.Core.Services;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.TemperatureFieldDataProgram.ViewModels
{
    /// <summary>
    /// Derived classes must supply TestDataReflectionType, a type with a (UUTBaseInfo, profile,
    /// bool) constructor deriving from SpaceTemperatureFieldTestDataBase; otherwise GetNewTestData
    /// yields null and new task records have no as-found data.
    /// </summary>
    public abstract class TempfieldDataProgramViewModelBase : DataProgramViewModelBase
    {
        /// <summary>
        /// Dialog service used by every command that opens a window. The constructor sets it to
        /// null, and the MEF import fills it only after construction, so no command may run before
        /// composition has completed.
        /// </summary>
        [Import]
        public IUIVisualizer _uiVisualizer;
       

        #region 接口属性

        private string _title;
        /// <summary>
        /// 窗体标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set 
            {
                SetPropertyValue(ref _title, value, "Title");
            }
        }

        /// <summary>
        /// 选择其它标准器
        /// </summary>
        public IDelegateCommand SelectOtherCalibrationDeviceCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 编辑uut
        /// </summary>
        public IDelegateCommand EditUUTCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 删除记录
        /// </summary>
        public IDelegateCommand DeleteCalRecordCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///  预览检测记录
        /// </summary>
        public IDelegateCommand PreviewRecordCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 打印检测记录
        /// </summary>
        public IDelegateCommand PrintRecordCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 导出检测记录
        /// </summary>
        public IDelegateCommand ExportRecordCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 预览证书
        /// </summary>
        public IDelegateCommand PreviewCertCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 生成证书
        /// </summary>
        public IDelegateCommand BuildCertCommand
        {
            get;
            private set;
        }


        /// <summary>
        /// 窗体初始化
        /// </summary>
        public IDelegateCommand ActivateCommand
        {
            get;
            private set;
        }


        /// <summary>
        /// 切换记录打印/Excel导出模式
        /// </summary>
        public IDelegateCommand SwitchDataModeCommand
        {
            get;
            private set;
        }


        /// <summary>
        /// 管理实验室
        /// </summary>
        public IDelegateCommand ManageLabInfoCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 导出计量过程
        /// </summary>
        public IDelegateCommand ExportCalculationProcessCommand
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Chooses which data set ClearTestData and CopyTestData write to. When true, AsLeft is
        /// cleared or overwritten from AsFound; when false, AsFound is cleared or overwritten from
        /// AsLeft. Both load paths reset it to false.
        /// </summary>
        private bool _IsAsLeftMode;
        /// <summary>
        /// 功能模式，true：AsLeft；false：AsFound
        /// </summary>
        public bool IsAsLeftMode
        {
            get { return _IsAsLeftMode; }
            set 
            {
                SetPropertyValue(ref _IsAsLeftMode, value, "IsAsLeftMode");
            }
        }

        /// <summary>
        /// Starts as true in the constructor and is flipped only by SwitchDataMode.
        /// </summary>
        private bool _IsReportMode;
        /// <summary>
        /// true：记录打印模式；false：Excel记录导出
        /// </summary>
        public bool IsReportMode
        {
            get { return _IsReportMode; }
            set 
            {
                SetPropertyValue(ref _IsReportMode, value, "IsReportMode");
            }
        }

        /// <summary>
        /// Certificate building is always offered for this program; per-record checks happen later
        /// in PreviewCert and BuildCert.
        /// </summary>
        public override bool CanBuildCertificate
        {
            get { return true; }
        }

        /// <summary>
        /// Position 0 holds the record that InitializeCalRecord makes current, and list order is
        /// also the order of the numbered UUT titles built by InitializeTable.
        /// </summary>
        private ObservableCollection<CalibrationRecord> _CalibrationRecords;
        public ObservableCollection<CalibrationRecord> CalibrationRecords
        {
            get { return _CalibrationRecords; }
            set
            {
                SetPropertyValue(ref _CalibrationRecords, value, "CalibrationRecords");
            }
        }

        /// <summary>
        /// A single profile shared by the whole record set. RefreshTestDataPorfile pushes this same
        /// instance into every record's test data, and CreateCalRecord hands it to new records, so
        /// changing its contents affects every record at once.
        /// </summary>
        private CalibrationProfileBase _Profile;
        /// <summary>
        /// 指标配置
        /// </summary>
        public CalibrationProfileBase Profile
        {
            get { return _Profile; }
            set 
            {
                if (SetPropertyValue(ref _Profile, value, "Profile"))
                {
                }
            }
        }

        /// <summary>
        /// Filled in the constructor with a copy of the K/C/F unit array, so editing this list does
        /// not alter the shared array.
        /// </summary>
        private List<Unit> _TemperatureUnitList;
        public List<Unit> TemperatureUnitList
        {
            get { return _TemperatureUnitList; }
            set 
            {
                SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList");
            }
        }

        private string _SetPointUnit;
        /// <summary>
        /// 记录选择温度点单位,整个记录集使用统一温度单位
        /// </summary>
        public string SetPointUnit
        {
            get { return _SetPointUnit; }
            set 
            {
                SetPropertyValue(ref _SetPointUnit, value, "SetPointUnit");
            }
        }


        /// <summary>
        /// 获取记录任务ID
        /// </summary>
        public string TaskID
        {
            // Taken from the first record only. With no records it is the empty string, and Save
            // and DeleteCalRecord pass that empty string on to the task-status refresh.
            get
            {
                if (CalibrationRecords != null && CalibrationRecords.Count > 0)
                    return CalibrationRecords[0].TemperatureTaskID;
                return string.Empty;
            }
        }

        /// <summary>
        /// Rebuilt as a new collection by each RefreshCalInfoDeviceList call, so bindings see a
        /// fresh instance every time rather than in-place changes.
        /// </summary>
        private ObservableCollection<CalibrationDeviceInfo> _CalibrationDeviceList;
        public ObservableCollection<CalibrationDeviceInfo> CalibrationDeviceList
        {
            get { return _CalibrationDeviceList; }
            set { SetPropertyValue(ref _CalibrationDeviceList, value, () => CalibrationDeviceList); }
        }

        /// <summary>
        /// View over CalibrationDeviceList grouped by DeviceTypeStr, replaced at the end of
        /// RefreshCalInfoDeviceList.
        /// </summary>
        private ListCollectionView _GroupedCalibrationDeviceList;
        public ListCollectionView GroupedCalibrationDeviceList
        {
            get { return _GroupedCalibrationDeviceList; }
            set { SetPropertyValue(ref _GroupedCalibrationDeviceList, value, () => GroupedCalibrationDeviceList); }
        }

        /// <summary>
        /// Built by InitializeSpaceModel from the current record's profile. It is null when the
        /// field model configuration is not conceptual.
        /// </summary>
        private Cal2.SpaceModel.SpaceModel _SpaceModel;
        public Cal2.SpaceModel.SpaceModel SpaceModel
        {
            get { return _SpaceModel; }
            set { SetPropertyValue(ref _SpaceModel, value, () => this.SpaceModel); }
        }


        /// <summary>
        /// Holds one title row per record, in record order, and is cleared and refilled by
        /// InitializeTable.
        /// </summary>
        private ObservableCollection<DUTInfoTitle> _DUTInfoTitles;

        public ObservableCollection<DUTInfoTitle> DUTInfoTitles
        {
            get { return _DUTInfoTitles; }
            set 
            {
                SetPropertyValue(ref _DUTInfoTitles, value, "DUTInfoTitles");
            }
        }

        /// <summary>
        /// Each per-UUT command takes the title string of a row and resolves it through
        /// GetUUTTileIndex; the batch commands take no argument.
        /// </summary>
        public TempfieldDataProgramViewModelBase()
            : base()
        {

            #region 接口属性

            // Cleared here and filled afterwards by the MEF import.
            this._uiVisualizer = null;

            this._title = string.Empty;


            this._IsAsLeftMode = false;

            this._IsReportMode = true;

            this.SelectOtherCalibrationDeviceCommand = new DelegateCommand(this.SelectOtherCalibrationDevice);

            this.EditUUTCommand = new DelegateCommand<string>(this.EditUUT);

            this.DeleteCalRecordCommand = new DelegateCommand<string>(this.DeleteCalRecord);

            this.PreviewRecordCommand = new DelegateCommand<string>(this.PreviewRecord);

            this.PrintRecordCommand = new DelegateCommand<string>(this.PrintRecord);

            this.ExportRecordCommand = new DelegateCommand<string>(this.ExportRecord);

            this.PreviewCertCommand = new DelegateCommand<string>(this.PreviewCert);

            this.BuildCertCommand = new DelegateCommand<string>(this.BuildCert);

            this.ActivateCommand = new DelegateCommand(this.FormLoad);

            this.SwitchDataModeCommand = new DelegateCommand(this.SwitchDataMode);

            this.ManageLabInfoCommand = new DelegateCommand(this.ManageLabInfo);

            this.ExportCalculationProcessCommand = new DelegateCommand<object>(this.ExportCalculationProcess);

            #endregion

            // The collections are created before any load method runs, so
            // CreateByCalibrationRecord and the task path can call Add on them directly.
            DUTInfoTitles = new ObservableCollection<DUTInfoTitle>();
            CalibrationRecords = new ObservableCollection<CalibrationRecord>();

            // Takes a copy of the unit array so the view can own and change its list.
            TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);

            // The report/export switch button stays hidden unless a subclass shows it.
            IsShowSwitchDataModelButton = false;
        }

        /// <summary>
        /// Opens a single stored record. CalRecord is assigned first because the
        /// measurement-standard command, InitializeBindingItem, the device list and the space model
        /// all read it. InitializeBindingItem then makes CalibrationRecords[0] current, so if the
        /// collection already held records, the current record moves back to the first one.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord calRecord)
        {
            CalRecord = calRecord;
            IsNew = false;
            // A record stored without a test configuration gets one rebuilt from its UUT
            // configuration with an empty profile, so later code that reads TestConfiguration does
            // not meet null.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            BusinessType businessType = CalRecord.CalibrationInfo.BusinessType;
            // An Unknow business type is stored back as Verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            // The first norm in the list supplies the norm code and name shown for the record; an
            // empty or missing list leaves the stored values unchanged.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            // Having either data set counts as calculated. The single-record PreviewCert and
            // BuildCert refuse records whose IsCalculation flag is false.
            if (CalRecord.AsFoundData != null
                || CalRecord.AsLeftData != null)
            {
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            CalibrationRecords.Add(CalRecord);
            // Built after CalRecord is assigned so the command is tied to this record, its view
            // and its UUT type.
            ManageMeasurementStandarInfoCommand = new Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
            // This order is required: binding picks the current record and profile, the device
            // list reads that record's TestData, and the space model reads its test-data profile.
            InitializeBindingItem();
            RefreshCalInfoDeviceList();
            InitializeSpaceModel();
        }

        /// <summary>
        /// Fills the calibration info of a new record after the base initialization. The fields set
        /// here include the norms copied from the UUT configuration, environment values, the
        /// logged-in verifier and that user's default laboratory. It also sets the calibration
        /// items, the fee, the interval, the dates and the received date.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            // Replaces any existing list with serializable copies of the configuration's norms, in
            // the order the norm collection enumerates.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm sourceNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(sourceNorm);
            }
            // With zero norms the list is empty, so the code and name keep whatever values they
            // already had.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }


            // Writes the current environment readings into the record's calibration info.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            // A new record starts without a certificate number and without an auditor; the
            // verifier is the logged-in user.
            CalRecord.CalibrationInfo.CertificateNo = "";
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // Takes a new collection copied from the configuration's item list, or an empty one
            // when the configuration has none, so edits to the record do not change the
            // configuration list.
            CalRecord.CalibrationInfo.CalibrationItemConfig = CalRecord.UUTConfiguration.CalibrationItemList != null ? new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList) : new ObservableCollection<CalibrationItem>();
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
            // The interval must be set up before DueDate is computed below from the calibration
            // date, CalIntervalValue and the interval date type.
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // DueDate depends on CalibrationDate having been set to the current time on the
            // previous line.
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);

            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
        }

        /// <summary>
        /// Opens several stored records. A null collection is ignored, leaving IsNew and every
        /// other field unchanged.
        /// </summary>
        public override void CreateByCalibrationRecord(ObservableCollection<CalibrationRecord> records)
        {
            if (records == null) return;
            IsNew = false;
            // Records are added in ascending UUT sequence number, so the lowest number becomes
            // index 0, the current record and title 1. For example, sequence numbers 3, 1, 2 are
            // added as 1, 2, 3.
            foreach (var temp in records.OrderBy(t=>t.UUTInfo.SequenceNumber))
            {
                // Each record receives the same repairs and defaults as in the single-record
                // overload.
                if (temp.TestConfiguration == null)
                {
                    temp.TestConfiguration = new TestProgramConfiguration();
                    temp.TestConfiguration.Configuration = temp.UUTConfiguration;
                    temp.TestConfiguration.UUTType = temp.UUTConfiguration.CurrentUUTType;
                    temp.TestConfiguration.Profile = new CalibrationProfileBase();
                }
                BusinessType businessType = temp.CalibrationInfo.BusinessType;
                if (temp.CalibrationInfo.BusinessType == BusinessType.Unknow)
                    temp.CalibrationInfo.BusinessType = BusinessType.Verification;
                if (temp.CalibrationInfo.IndustryNormList != null && temp.CalibrationInfo.IndustryNormList.Count > 0)
                {
                    temp.CalibrationInfo.IndustryNormCode = temp.CalibrationInfo.IndustryNormList[0].Code;
                    temp.CalibrationInfo.IndustryNormName = temp.CalibrationInfo.IndustryNormList[0].Name;
                }
                if (temp.AsFoundData != null
                    || temp.AsLeftData != null)
                {
                    temp.CalibrationInfo.IsCalculation = true;
                }
                CalibrationRecords.Add(temp);

            }
            // Binding runs after all records are added, so the current record is the first in
            // sequence order.
            InitializeBindingItem();
            RefreshCalInfoDeviceList();
            IsAsLeftMode = false;
            InitializeSpaceModel();
            // Built last, after InitializeBindingItem has chosen the current record, so the
            // command is tied to the first record in sequence order.
            ManageMeasurementStandarInfoCommand = new Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }



        /// <summary>
        /// Creates a record for a calibration task and saves it at once. It returns false, without
        /// changing anything, when the record, the task, the task profile or the task DUT info is
        /// missing; otherwise it returns the result of Save(false).
        /// </summary>
        public override bool InitializeCalibrationRecordByCalTask(CalibrationRecord record, TempFieldCalTask task)
        {
            if (record == null || task == null || task.CalProfile == null
                || task.DUTInfo == null) return false;
            // The passed record is only prepared here, with DUT info, calibration info and dates.
            // The record actually added to the collection is the new one built by CreateCalRecord,
            // which copies its shared info from CalRecord.
            record.UUTInfo = task.DUTInfo;
            InitializeCalibrationRecord(record);
            InitializeCalibrationRecordDate(task);
            // Profile must be set before CreateCalRecord, which copies the test solution from it
            // and hands it to the new test data.
            Profile = task.CalProfile;
            CalibrationRecord newRecord = CreateCalRecord(task.DUTInfo, task);
            // A null result, when the task's DUT info is missing, adds nothing. Binding and saving
            // still run, and Save then returns false if the collection is empty.
            if (newRecord != null)
            {
                // The task ID stored on the first record is what TaskID later reports.
                newRecord.TemperatureTaskID = task.TaskID;
                CalibrationRecords.Add(newRecord);
            }
            InitializeBindingItem();
            RefreshCalInfoDeviceList();
            IsAsLeftMode = false;
            // Every record in this load shares one batch number.
            InitializeRecordTestBatchNo();
            RefreshCalInfoMeasurementStandardList();
            InitializeSpaceModel();
            return Save(false);
        }

        /// <summary>
        /// Builds an unsaved record for one DUT and returns null when either argument is null.
        /// Business type Unknow becomes Verification, and the audit and upload state are cleared.
        /// </summary>
        private CalibrationRecord CreateCalRecord(UUTBaseInfo uutInfo, TempFieldCalTask task)
        {
            if (uutInfo == null || task == null) return null;

            CalibrationRecord newRecord = new CalibrationRecord();
            // The subclass hook may adjust the UUT info before it is attached to the record.
            InitializeUUTInfoFromTask(uutInfo, task);
            newRecord.UUTInfo = uutInfo;

            newRecord.CalibrationInfo = new CalibrationInfo();
            newRecord.CalibrationInfo.CertificateNo = "";
            newRecord.CalibrationInfo.BusinessType = task.BusinessType == BusinessType.Unknow ? BusinessType.Verification : task.BusinessType;
            newRecord.CalibrationInfo.AuditStatus = null;
            newRecord.CalibrationInfo.UploadStatus = null;
            newRecord.CalibrationInfo.UploadDate = null;

            newRecord.CalibrationInfo.ReceivedDate = uutInfo.ReceivedDate;
            // The test solution code and name are copied only when the shared profile is a
            // temperature-field profile; otherwise they stay unset.
            TempFieldCalibrationProfile spaceProfile = Profile as TempFieldCalibrationProfile;
            if (spaceProfile != null)
            {
                newRecord.CalibrationInfo.TestSolutionCode = spaceProfile.TestSolution.Code;
                newRecord.CalibrationInfo.TestSolutionName = spaceProfile.TestSolution.Name;
            }
            newRecord.CalibrationInfo.CalFee = uutInfo.CalFee;

            // TestConfiguration must exist before SynchronousCalibrationInfo runs, because that
            // method copies the UUT configuration only onto records that already have a test
            // configuration.
            newRecord.TestConfiguration = new TestProgramConfiguration();
            newRecord.TestConfiguration.Profile = Profile;
            // Copies the shared calibration info from the current record, so the new record takes
            // its dates, lab, verifier and norms.
            SynchronousCalibrationInfo(newRecord);
            // The new record starts with as-found data only; as-left data is created elsewhere,
            // for example by CopyTestData.
            newRecord.AsFoundData = GetNewTestData(uutInfo);
            // Assigns a record number; the null second argument is passed through to SnHelper
            // unchanged.
            SnHelper.SetRecordNo(newRecord, null);

            return newRecord;
        }


        /// <summary>
        /// Empty by default; subclasses use it to copy task values into the DUT info before the
        /// record is built.
        /// </summary>
        protected virtual void InitializeUUTInfoFromTask(UUTBaseInfo uutInfo, TempFieldCalTask task)
        {

        }

        /// <summary>
        /// Sets the current record's dates for a task. It uses the task's CalDate when present and
        /// the current time otherwise, clears the verification date and recomputes the due date
        /// from that calibration date. It does nothing when there is no current record or
        /// calibration info.
        /// </summary>
        private void InitializeCalibrationRecordDate(TempFieldCalTask task)
        {
            if (CalRecord == null || CalRecord.CalibrationInfo == null) return;

            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = task != null && task.CalDate.HasValue ? task.CalDate.Value : DateTime.Now;
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
        }

        /// <summary>
        /// The local variable named Profile hides the property. The model is read from the current
        /// record's test-data profile, not from the Profile property.
        /// </summary>
        protected virtual void InitializeSpaceModel()
        {
            TempFieldCalibrationProfile Profile = CalRecord.TestData.Profile as TempFieldCalibrationProfile;
            if (Profile == null) return;
            // The field model is loaded by ID only when the profile does not carry one, and the
            // loaded model is kept on the profile for later calls.
            if (Profile.TempFieldModel == null)
                Profile.TempFieldModel = FieldModelDAO.GetDataByID(Profile.TempFieldModelID);
            // When the profile or the model is missing, the method returns early and leaves
            // SpaceModel at its previous value.
            if (Profile.TempFieldModel == null) return;

            // Only conceptual field-model configurations produce a diagram model; any other
            // configuration clears SpaceModel.
            if (Profile.TempFieldModel.FieldModelConfig is ConceptualFieldModelConfig)
                SpaceModel = ConceptualFieldModelDiagramHelper.GetSpaceModel(Profile.TempFieldModel.FieldModelConfig as ConceptualFieldModelConfig);
            else
                SpaceModel = null;
        }


        /// <summary>
        /// Makes the first record current; with no records, CalRecord keeps its previous value.
        /// </summary>
        protected virtual void InitializeCalRecord()
        {
            if (CalibrationRecords != null && CalibrationRecords.Count > 0)
            {
                CalRecord = CalibrationRecords[0];
            }
        }

        /// <summary>
        /// Takes the profile from the current record's as-left data if present, otherwise from its
        /// as-found data. With neither, Profile keeps its previous value. The method reads
        /// CalRecord, so a current record must already be set.
        /// </summary>
        protected void InitilizePorfile()
        {

            if (CalRecord.AsLeftData != null)
            {
                Profile = CalRecord.AsLeftData.Profile;
            }
            else if (CalRecord.AsFoundData != null)
            {
                Profile = CalRecord.AsFoundData.Profile;
            }

        }

        /// <summary>
        /// Sets the shared profile and then pushes it into every record.
        /// </summary>
        protected void RefreshTestDataPorfile(CalibrationProfileBase profile)
        {
            Profile = profile;
            RefreshTestDataPorfile();
        }

        /// <summary>
        /// Every existing data set of every record receives the same profile instance; with no
        /// records nothing happens.
        /// </summary>
        protected void RefreshTestDataPorfile()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            foreach (var temp in CalibrationRecords)
            {
                if (temp.AsFoundData != null)
                {
                    temp.AsFoundData.Profile = Profile;
                }
                if (temp.AsLeftData != null)
                {
                    temp.AsLeftData.Profile = Profile;
                }
            }
        }

        /// <summary>
        /// Empty by default; InitializeBindingItem calls it after the profile is known and before
        /// the title rows are built.
        /// </summary>
        protected virtual void InitializeSetPointDatas()
        {

        }

        /// <summary>
        /// Uses one 14-digit local timestamp (year to seconds) for all records, so the whole set
        /// can be recognized as one test batch.
        /// </summary>
        private void InitializeRecordTestBatchNo()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            string batchNo = DateTime.Now.ToString("yyyyMMddHHmmss");
            foreach (CalibrationRecord record in CalibrationRecords)
            {
                record.TestBatchNo = batchNo;
            }
        }

        /// <summary>
        /// Clears the titles before checking for records, so an empty record list leaves no stale
        /// rows.
        /// </summary>
        protected void InitializeTable()
        {
            DUTInfoTitles.Clear();

            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            for (int i = 0; i < CalibrationRecords.Count; i++)
            {
                // UUTInfo for each row is taken from the record's test data, not from the record
                // itself.
                SpaceTemperatureFieldTestDataBase testData = CalibrationRecords[i].TestData as SpaceTemperatureFieldTestDataBase;
                // Titles are the localized UUT label plus a 1-based position, so the record at
                // index 0 gets the suffix 1 and the record at index 2 gets 3.
                DUTInfoTitles.Add(new DUTInfoTitle()
                {
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UUT") + (i + 1).ToString(),
                    DUTOutputSingalUnit = "",
                    UUTInfo = testData.UUTInfo
                });
            }
            // The temporary collection is not kept; only the changes SetCollectionSequence makes
            // to the shared UUTBaseInfo objects remain.
            new ObservableCollection<UUTBaseInfo>(DUTInfoTitles.Select(t => t.UUTInfo)).SetCollectionSequence<UUTBaseInfo>();
        }

        /// <summary>
        /// Fixed order: choose the current record, take its profile, let the subclass build
        /// set-point data, then build the title rows.
        /// </summary>
        public void InitializeBindingItem()
        {
            InitializeCalRecord();
            InitilizePorfile();
            InitializeSetPointDatas();
            InitializeTable();
        }

        /// <summary>
        /// Every record's data sets are initialized from the current record's UUT configuration
        /// item list, not from each record's own configuration.
        /// </summary>
        protected void InitializeCalibrationItem()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            foreach (var item in CalibrationRecords)
            {
                if (item.AsFoundData != null)
                    item.AsFoundData.InitialCalibrationItems(CalRecord.UUTConfiguration.CalibrationItemList);
                if (item.AsLeftData != null)
                    item.AsLeftData.InitialCalibrationItems(CalRecord.UUTConfiguration.CalibrationItemList);
            }
        }



        /// <summary>
        /// 生成测试数据
        /// </summary>
        protected TestDataBase GetNewTestData(UUTBaseInfo uutInfo)
        {
            // Creates the subclass test-data type through reflection with (uutInfo, Profile,
            // true). The result is cast with as, so a type that is not
            // SpaceTemperatureFieldTestDataBase gives null.
            if (TestDataReflectionType != null)
            {
                // The shared profile is pointed at the current record's UUT configuration before
                // the test data reads it; when Profile is null, null is passed to the constructor.
                if (Profile != null)
                    Profile.UUTConfiguration = CalRecord.UUTConfiguration;
                return Activator.CreateInstance(TestDataReflectionType, new object[] { uutInfo, Profile, true }) as SpaceTemperatureFieldTestDataBase;
            }
            else
            {
                return null;
            }
        }




        /// <summary>
        /// 将公共部分数据同步到record列表的其他记录
        /// </summary>
        private void SynchronousCalibrationInfo()
        {
            if (CalRecord == null || CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            foreach (CalibrationRecord record in CalibrationRecords)
            {
                SynchronousCalibrationInfo(record);
            }
        }

        /// <summary>
        /// Copies shared calibration fields from the current record onto the given record.
        /// Reference-type fields are shared, not cloned, so afterwards all records point to the
        /// same norm list, lab info, device list and item list. Per-record fields such as
        /// certificate number, fee, received date and UUT info are left alone.
        /// </summary>
        public void SynchronousCalibrationInfo(CalibrationRecord record)
        {
            // Nothing happens without a target or a current record; the info block needs both
            // calibration infos to be present.
            if (record == null || CalRecord == null) return;
            if (record.CalibrationInfo != null && CalRecord.CalibrationInfo != null)
            {
                CalibrationInfo src = CalRecord.CalibrationInfo;
                CalibrationInfo tar = record.CalibrationInfo;
                tar.IndustryNormList = src.IndustryNormList;
                tar.IndustryNormCode = src.IndustryNormCode;
                tar.IndustryNormName = src.IndustryNormName;
                tar.Temperature = src.Temperature;
                tar.TemperatureUnit = src.TemperatureUnit;
                tar.Humidity = src.Humidity;
                tar.Atmosphere = src.Atmosphere;
                tar.AtmosphereUnit = src.AtmosphereUnit;
                tar.EnvitonmentTemperatureRange = src.EnvitonmentTemperatureRange;
                tar.EnvitonmentHumidityRange = src.EnvitonmentHumidityRange;
                tar.EnvitonmentAtmosphereRange = src.EnvitonmentAtmosphereRange;
                tar.IsEnvironmentRange = src.IsEnvironmentRange;
                tar.CalibrationDate = src.CalibrationDate;
                tar.VerificationDate = src.VerificationDate;
                tar.CalIntervalValue = src.CalIntervalValue;
                tar.CalIntervalTypes = src.CalIntervalTypes;
                tar.CalIntervalDateType = src.CalIntervalDateType;
                tar.DueDate = src.DueDate;
                tar.Verifier = src.Verifier;
                tar.Auditor = src.Auditor;
                tar.Approver = src.Approver;
                tar.LabInfo = src.LabInfo;
                tar.CalibrationDeviceList = src.CalibrationDeviceList;
                tar.CalibrationItemConfig = src.CalibrationItemConfig;
                tar.MeasurementStandarList=  src.MeasurementStandarList;
            }
            // The UUT configuration is copied only to records that have a test configuration.
            // JJGCalibrationMode below is copied whenever both records exist.
            if (record.TestConfiguration != null && CalRecord.UUTConfiguration != null)
            {
                record.UUTConfiguration = CalRecord.UUTConfiguration;
                record.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                record.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
            }
            record.JJGCalibrationMode = CalRecord.JJGCalibrationMode;
        }


        /// <summary>
        /// Empty by default; subclasses copy shared test data from the current record here.
        /// </summary>
        protected virtual void SynchronousTestData()
        {

        }


        /// <summary>
        /// Calibration info is synchronized before test data.
        /// </summary>
        private void SynchronousData()
        {
            SynchronousCalibrationInfo();
            SynchronousTestData();
        }

        /// <summary>
        /// Prepares the form when it is activated. It initializes calibration items, optionally
        /// limits the earliest selectable date, then locks editing when the current record
        /// calculates successfully and unlocks it when data is incomplete. Authorities are set up
        /// before the form is marked as loaded.
        /// </summary>
        public override void FormLoad()
        {
            InitializeCalibrationItem();
            // When only today or later dates are allowed, a new record starts from now and an
            // existing record starts from its own calibration date.
            if (GlobalParam.Instance.CalDateOnlyToadyOrLater)
            {
                if (IsNew)
                    CalDateStartSelect = DateTime.Now;
                else
                {
                    DateTime dt = CalRecord.CalibrationInfo.CalibrationDate;
                    CalDateStartSelect = CalRecord.CalibrationInfo.CalibrationDate;
                }
            }

            // A complete record, one that calculates without error, opens read-only.
            if (Calculate(false))
            {
                IsEnableEdit = false;
            }
            else
            {
                IsEnableEdit = true;
            }
            InitializeAuthoritys();
            IsFormLoaded = true;

        }

        /// <summary>
        /// After the base handling, every record takes the current record's due date.
        /// </summary>
        protected override void CalibrationDataChanged()
        {
            base.CalibrationDataChanged();
            if (CalibrationRecords != null && CalibrationRecords.Count > 0)
            {
                foreach (CalibrationRecord temp in CalibrationRecords)
                {
                    temp.CalibrationInfo.DueDate = CalRecord.CalibrationInfo.DueDate;
                }
            }
        }

        /// <summary>
        /// Saves the whole record set and returns false if there are no records, if validation
        /// fails or if storage fails. Shared info is synchronized first so every record is
        /// validated and stored with the current record's values.
        /// </summary>
        protected override bool Save(bool isShowMessage)
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return false;
            SynchronousCalibrationInfo();
            if (ValidRecordInfo() == false) return false;

            // The calculation result is not checked, so incomplete data is still stored and only
            // the results are refreshed.
            Calculate(false);

            try
            {
                // Read before IsNew is cleared, so the save log records whether this save updated
                // existing data.
                bool isSaveLog = !IsNew;
                if (CalibrationDataBAO.Save(CalibrationRecords))
                {
                    IsNew = false;
                    // After storage the task status is refreshed using the first record's task ID.
                    CalibrationTaskDataDAO.RefreshTempfieldTaskStatus(TaskID);
                    if (isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAVESUCCESSFULLY"));
                    AddSaveLog(isSaveLog);
                    return true;
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SAVEFAILED"));
                    return false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            return false;
        }

        /// <summary>
        /// Makes each record current in turn, because ValidBaseInfo reads CalRecord. It stops at
        /// the first invalid record and shows its messages. On success and on failure the first
        /// record is made current again.
        /// </summary>
        private bool ValidRecordInfo()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return false;
            foreach (CalibrationRecord record in CalibrationRecords)
            {
                CalRecord = record;
                string errorMessage = string.Empty;
                if (!ValidBaseInfo(ref errorMessage))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INTERFACEINFORMATIONERRORPLEASEALTER") + "\r\n" + errorMessage);
                    
                    InitializeCalRecord();
                    return false;
                }
            }
            InitializeCalRecord();
            return true;
        }

        /// <summary>
        /// Adds temperature-field checks to the base validation and keeps the base result. Messages
        /// are appended to errorMessage, one line each; for example, an empty UUT name together
        /// with an unknown service condition appends two lines and returns false.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool isSuccess = true;

            isSuccess = base.ValidBaseInfo(ref errorMessage);
            SpaceTemperatureFieldUUTInfo tempInfo = CalRecord.UUTInfo as SpaceTemperatureFieldUUTInfo;
            // When the UUT info is not a space temperature-field type, the method returns false at
            // once and skips the remaining checks.
            if (tempInfo == null)
            {
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            if
                (string.IsNullOrEmpty(tempInfo.UUTName))
            {
                isSuccess = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (tempInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                isSuccess = false;
                errorMessage = errorMessage + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            return isSuccess;
        }

        /// <summary>
        /// Calibration devices are not validated for this program; this always returns true.
        /// </summary>
        protected override bool ValidCalibrationDevice(ref string errorMessage)
        {
            return true;
        }

        /// <summary>
        /// Recalculates only the current record and returns whether its data is complete. Both data
        /// sets first get the record's UUT info, decimal digits and assigned data before either is
        /// calculated.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            if (CalRecord == null) return false;
            bool isSuccess = true;
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                (CalRecord.AsFoundData as SpaceTemperatureFieldTestDataBase).InitializeDecimalDigits();
                CalRecord.AsFoundData.AssignmentData();
            }

            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
                (CalRecord.AsLeftData as SpaceTemperatureFieldTestDataBase).InitializeDecimalDigits();
                CalRecord.AsLeftData.AssignmentData();
            }


            // Invalid data has its results cleared and is recalculated point by point. Invalid
            // as-found data counts as a failure only when there is no as-left data; for example,
            // invalid as-found with valid as-left still returns true.
            if (CalRecord.AsFoundData != null)
            {
                if (CalRecord.AsFoundData.IsValidData())
                {
                    CalRecord.AsFoundData.Calculate();
                }
                else
                {
                    (CalRecord.AsFoundData as SpaceTemperatureFieldTestDataBase).ClearResultData();
                    (CalRecord.AsFoundData as SpaceTemperatureFieldTestDataBase).CalculateAllPoints();
                    if (CalRecord.AsLeftData == null)
                        isSuccess = false;
                }

            }
            // As-left data wins: its test result becomes the record's result, whether or not it
            // was valid, and invalid as-left data always makes the method fail.
            if (CalRecord.AsLeftData != null)
            {
                if (CalRecord.AsLeftData.IsValidData())
                {
                    CalRecord.AsLeftData.Calculate();
                }
                else
                {
                    (CalRecord.AsLeftData as SpaceTemperatureFieldTestDataBase).ClearResultData();
                    (CalRecord.AsLeftData as SpaceTemperatureFieldTestDataBase).CalculateAllPoints();
                    isSuccess = false;
                }
                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsLeftData.TestResult;
            }
            else if (CalRecord.AsFoundData != null)
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalRecord.AsFoundData.TestResult;
            }
            else
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
                isSuccess = false;
            }


            // Messages are shown only on request. A pass message appears only when the result is
            // Pass, other complete results report an unqualified DUT, and failures report
            // incomplete data.
            if (isShowMessage)
            {
                if (isSuccess)
                {
                    bool result = CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass ? true : false;
                    if (result)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ALL_DUT_TEST_PASSED"));
                    else
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UNQUALIFIED_DUT_EXIST"));
                }
                else
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETE_DATA"));
                }
            }


            // Error-line data is refreshed whether or not the calculation succeeded.
            RefreshErrorLineData();
            return isSuccess;
        }


        /// <summary>
        /// 选择标准器
        /// </summary>
        private void SelectOtherCalibrationDevice()
        {
            try
            {
                // Ensures a list exists so the configurable-device lookup always gets a
                // collection.
                if (CalRecord.CalibrationInfo.CalibrationDeviceList == null)
                    CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                ObservableCollection<ConfigurableDevice> otherDevices = LabDeviceDAO.GetConfigurableDevices(CalRecord.CalibrationInfo.CalibrationDeviceList);
                Cal2.Wpf.Modules.LabDevices.ViewModels.TesSolutionLabDeviceViewModel viewModel = new Cal2.Wpf.Modules.LabDevices.ViewModels.TesSolutionLabDeviceViewModel(otherDevices, TestSolutionType.Temperature.ID, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PERIPHERAL_EQUIPMENT"));

                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_TesSolutionLabDeviceView", viewModel, MyViewWindow);

                if (otherDevices != null)
                    CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>(otherDevices.Select(t => t.LabDeviceInfo));

                RefreshCalInfoDeviceList();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 编辑标准器
        /// </summary>
        protected override void DoubleEditCalibrationReference(object device)
        {
            CalibrationDeviceInfo calInfo = device as CalibrationDeviceInfo;
            if (calInfo == null) return;
            try
            {
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceID(calInfo.DeviceID);
                if (labDevice == null)
                    labDevice = calInfo.Device;
                NewLabDeviceViewModelV2 viewModel = new NewLabDeviceViewModelV2(labDevice);
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITCALIBRATORDEVICE");
                viewModel.IsShowEditRecordButton = true;
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_SystemConfiguration_V2NewLabDeviceView", viewModel);
                if (result.HasValue && result.Value)
                {
                    // Only the current record's test data is updated, and only when the dialog
                    // returns true.
                    SpaceTemperatureFieldTestDataBase testData = CalRecord.TestData as SpaceTemperatureFieldTestDataBase;

                    // The device type picks the place to update: electrical references on set
                    // points, temperature sensors on temperature positions, humidity sensors on
                    // humidity positions. Every entry with a matching device ID is replaced.
                    if (calInfo.DeviceType == TemperatureCalibrationDeviceType.E_Reference)
                    {
                        foreach (SpaceTemperatureFieldSetPointFinalResultBase setPointData in testData.SetPointDatas)
                        {
                            if (setPointData.EReference != null
                                && setPointData.EReference.DeviceID == calInfo.DeviceID)
                                setPointData.EReference = viewModel.NewLabDevice;
                        }
                    }
                    else if (calInfo.DeviceType == TemperatureCalibrationDeviceType.T_Reference)
                    {
                        foreach (SpaceTemperatureFieldSetPointFinalResultBase setPointData in testData.SetPointDatas)
                        {
                            foreach (var position in setPointData.TemperaturePositionPointDatas)
                            {
                                if (position.Sensor != null
                                   && position.Sensor.DeviceID == calInfo.DeviceID)
                                {
                                    position.Sensor = viewModel.NewLabDevice;
                                }
                            }
                        }
                    }
                    else if (calInfo.DeviceType == TemperatureCalibrationDeviceType.H_Reference)
                    {
                        foreach (SpaceTemperatureFieldSetPointFinalResultBase setPointData in testData.SetPointDatas)
                        {
                            foreach (var position in setPointData.HumidityPositionPointDatas)
                            {
                                if (position.Sensor != null
                                   && position.Sensor.DeviceID == calInfo.DeviceID)
                                {
                                    position.Sensor = viewModel.NewLabDevice;
                                }
                            }
                        }
                    }
                    else if (calInfo.DeviceType == TemperatureCalibrationDeviceType.OtherDevice)
                    {
                        // Other devices are replaced in the calibration device list by removing
                        // the entry with the same ID and adding the edited one, which moves it to
                        // the end of the list.
                        if (CalRecord.CalibrationInfo.CalibrationDeviceList == null)
                            CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                        if (CalRecord.CalibrationInfo.CalibrationDeviceList.Any(t => t.DeviceID == viewModel.NewLabDevice.DeviceID))
                            CalRecord.CalibrationInfo.CalibrationDeviceList.Remove(CalRecord.CalibrationInfo.CalibrationDeviceList.FirstOrDefault(t => t.DeviceID == viewModel.NewLabDevice.DeviceID));
                        CalRecord.CalibrationInfo.CalibrationDeviceList.Add(viewModel.NewLabDevice);
                    }
                }

                // The displayed list is rebuilt even when the dialog was cancelled.
                RefreshCalInfoDeviceList();
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 刷新标准器
        /// </summary>
        public virtual void RefreshCalInfoDeviceList()
        {
            if (CalRecord == null || CalRecord.CalibrationInfo == null) return;
            CalibrationDeviceList = new ObservableCollection<CalibrationDeviceInfo>();
            SpaceTemperatureFieldTestDataBase testData = CalRecord.TestData as SpaceTemperatureFieldTestDataBase;
            // When the test data is not temperature-field data, the list stays empty and the
            // grouped view keeps its previous value.
            if (testData == null) return;

            List<LabDevice> temperatureDevices = new List<LabDevice>();
            List<LabDevice> humidityDevices = new List<LabDevice>();
            List<LabDevice> electricityDevices = new List<LabDevice>();
            testData.GetAllLabDevices(out temperatureDevices, out humidityDevices, out electricityDevices);
            foreach (LabDevice labDevice in temperatureDevices)
            {
                if (labDevice != null
                    && !CalibrationDeviceList.Any(t => t.DeviceID == labDevice.DeviceID))
                {
                    CalibrationDeviceInfo calInfo = new CalibrationDeviceInfo();
                    calInfo.Device = labDevice;
                    calInfo.DeviceType = TemperatureCalibrationDeviceType.T_Reference;
                    calInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TEMPERATURE_REFERENCE");
                    CalibrationDeviceList.Add(calInfo);
                }
            }

            foreach (LabDevice labDevice in humidityDevices)
            {
                if (labDevice != null
                    && !CalibrationDeviceList.Any(t => t.DeviceID == labDevice.DeviceID))
                {
                    CalibrationDeviceInfo calInfo = new CalibrationDeviceInfo();
                    calInfo.Device = labDevice;
                    calInfo.DeviceType = TemperatureCalibrationDeviceType.H_Reference;
                    calInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_HUMIDITY_REFERENCE");
                    CalibrationDeviceList.Add(calInfo);
                }
            }

            foreach (LabDevice labDevice in electricityDevices)
            {
                if (labDevice != null
                    && !CalibrationDeviceList.Any(t => t.DeviceID == labDevice.DeviceID))
                {
                    CalibrationDeviceInfo calInfo = new CalibrationDeviceInfo();
                    calInfo.Device = labDevice;
                    calInfo.DeviceType = TemperatureCalibrationDeviceType.E_Reference;
                    calInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ELECTRICAL_REFERENCE");
                    CalibrationDeviceList.Add(calInfo);
                }
            }

            if (CalRecord.CalibrationInfo.CalibrationDeviceList != null)
            {
                foreach (LabDevice labDevice in CalRecord.CalibrationInfo.CalibrationDeviceList)
                {
                    if (labDevice != null
                        && !CalibrationDeviceList.Any(t => t.DeviceID == labDevice.DeviceID))
                    {
                        CalibrationDeviceInfo calInfo = new CalibrationDeviceInfo();
                        calInfo.Device = labDevice;
                        calInfo.DeviceType = TemperatureCalibrationDeviceType.OtherDevice;
                        calInfo.DeviceTypeStr = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PERIPHERAL_EQUIPMENT");
                        CalibrationDeviceList.Add(calInfo);
                    }
                }
            }

            GroupedCalibrationDeviceList = TestDataBase.CreateGroupedTestDataList(this.CalibrationDeviceList, "DeviceTypeStr");
        }

        /// <summary>
        /// 刷新参考量具/量仪
        /// </summary>
        public virtual void RefreshCalInfoMeasurementStandardList()
        {
            if (CalRecord == null || CalRecord.CalibrationInfo == null) return;
            CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();

            
            ManageMeasurementStandarInfoCommand = new Wpf.Modules.DataProgramBase.ViewModels.ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);

        }



        /// <summary>
        /// 编辑UUT信息
        /// </summary>
        public virtual void EditUUT(string uutTile)
        {
            try
            {
                int index = GetUUTTileIndex(uutTile);
                if (index > -1 && index < CalibrationRecords.Count)
                {
                    UUTBaseInfo uutInfo = CloneHelper.CloneSerialiableObject<UUTBaseInfo>(CalibrationRecords[index].UUTInfo);
                    var uut = uutInfo.ConvertToUUT();
                    uut.IsTemporaryUUT = true;
                    uut.IsEditUUTInDataCenter = true;
                    var uutViewModel = new Cal2.Wpf.Modules.UUT.ViewModels.EditUUTViewModel(uut) { Title = LanguageHelper.Instance.GetString("LANG_UUT_EDITUUT"), IsCanSave = IsEnableEdit };

                    bool? result = _uiVisualizer.ShowDialog("EditUUTView", uutViewModel, MyViewWindow);
                    // After the dialog returns true the user must also confirm. Only then is the
                    // record's UUT info replaced, its decimal digits and calibration items
                    // re-initialized and the current record recalculated, which copies the new UUT
                    // info into its test data.
                    if (result.HasValue && result.Value)
                    {
                        string s = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                        string info = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DUT_CHANGE_MSG");
                        bool? resultMsg = ACalMessageBox.ShowQuestion(s, info) == System.Windows.MessageBoxResult.Yes ? true : false;
                        if (resultMsg == false) return;
                        CalibrationRecords[index].UUTInfo = UUTBaseInfo.CreateInstance(uutViewModel.UUT);
                        UUTInfoChange(CalibrationRecords[index]);
                        InitializeCalibrationItem();
                        Calculate(false);
                    }

                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }

        }

        /// <summary>
        /// Re-derives decimal digits for both data sets after a UUT change; a null record is
        /// ignored.
        /// </summary>
        protected virtual void UUTInfoChange(CalibrationRecord calRecord)
        {
            if (calRecord == null) return;
            if (calRecord.AsFoundData != null)
            {
                (calRecord.AsFoundData as SpaceTemperatureFieldTestDataBase).InitializeDecimalDigits();
            }
            if (calRecord.AsLeftData != null)
            {
                (calRecord.AsLeftData as SpaceTemperatureFieldTestDataBase).InitializeDecimalDigits();
            }
        }

        /// <summary>
        /// Replaces the calibration level object on every record whose level ID matches the given
        /// level. The replacement is made on the record's UUT info and on the UUT info of both its
        /// data sets. A null level or an empty record set does nothing.
        /// </summary>
        public void RefreshUUTCalLevel(TemperatureUUTCalibrationLevel level)
        {
            if (level == null || CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            var realRecords = (from temp in CalibrationRecords where (temp.UUTInfo as TemperatureUUTInfo).Level.LevelID == level.LevelID select temp);
            if (realRecords != null && realRecords.Count() > 0)
            {
                foreach (var realRecord in realRecords)
                {
                    (realRecord.UUTInfo as TemperatureUUTInfo).Level = level;
                    if (realRecord.AsFoundData != null) (realRecord.AsFoundData.UUTInfo as TemperatureUUTInfo).Level = level;
                    if (realRecord.AsLeftData != null) (realRecord.AsLeftData.UUTInfo as TemperatureUUTInfo).Level = level;
                }
            }
        }

        /// <summary>
        /// Clears only the data set selected by IsAsLeftMode, in every record that has it.
        /// </summary>
        private void ClearTestData()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            if (IsAsLeftMode)
            {
                foreach (CalibrationRecord record in CalibrationRecords)
                {
                    if (record.AsLeftData != null)
                        record.AsLeftData.Clear();
                }
            }
            else
            {
                foreach (CalibrationRecord record in CalibrationRecords)
                {
                    if (record.AsFoundData != null)
                        record.AsFoundData.Clear();
                }
            }
        }

        /// <summary>
        /// Copies one data set into the other for every record that has the source set, in the
        /// direction chosen by IsAsLeftMode. The copy is made by serializing with BuildData and
        /// loading into a new object, so the two sets do not share state. DataMapping is then run
        /// on the loaded copy. Records without the source set are left unchanged.
        /// </summary>
        private void CopyTestData()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;

            if (IsAsLeftMode)
            {
                foreach (CalibrationRecord record in CalibrationRecords)
                {
                    if (record.AsFoundData != null)
                    {
                        byte[] data = record.AsFoundData.BuildData();
                        record.AsLeftData = TestDataBase.LoadData(data);
                        if (record.AsLeftData != null)
                            record.AsLeftData.DataMapping();
                    }
                }
            }
            else
            {
                foreach (CalibrationRecord record in CalibrationRecords)
                {
                    if (record.AsLeftData != null)
                    {
                        byte[] data = record.AsLeftData.BuildData();
                        record.AsFoundData = TestDataBase.LoadData(data);
                        if (record.AsFoundData != null)
                            record.AsFoundData.DataMapping();
                    }
                }
            }

            // The set that was written may now be the one the profile is read from, so binding is
            // rebuilt before recalculating.
            InitializeBindingItem();
            Calculate(false);
        }





        private void SwitchDataMode()
        {
            IsReportMode = !IsReportMode;
        }



        /// <summary>
        /// Deletes the record of the given row after confirmation. A stored record, one with a data
        /// ID, is deleted from the database first, and if that fails the method returns without
        /// changing the list. An unsaved record is only removed from the list. A system log entry
        /// is written when logging is enabled.
        /// </summary>
        private void DeleteCalRecord(string uutTile)
        {
            try
            {
                if (string.IsNullOrEmpty(uutTile)) return;
                string title = LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION");
                string info = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DELETE_DATA_MSG"), uutTile);
                bool? result = ACalMessageBox.ShowQuestion(title, info) == System.Windows.MessageBoxResult.Yes ? true : false;
                if (result == false) return;
                int index = GetUUTTileIndex(uutTile);
                if (index > -1 && index < CalibrationRecords.Count)
                {
                    CalibrationData data = CalibrationRecords[index].SourceCalData;
                    if (data != null && !string.IsNullOrEmpty(data.DataID))
                    {
                        if (CalibrationDataDAO.Delete(data.DataID))
                        {
                            IsSavedOperation = true;
                            // 记录系统日志
                            if (GlobalParam.Instance.IsRecordSystemLog)
                            {
                                SystemLog sysLog = new SystemLog();
                                string moduleType = LanguageHelper.Instance.GetString("MODULE_CLASS_DATACENTER");
                                string objectName = CalibrationRecords[index].UUTInfo.UUTType.Name;
                                string actionType = LanguageHelper.Instance.GetString("MODULE_SYSTEM_SYSTEMLOG_DELETERECORD");
                                List<string> underTheObjects = new List<string>();
                                List<string> guidExtended = new List<string>();
                                List<string> jsonExtended = new List<string>();

                                underTheObjects.Add(data.DataNumber);
                                guidExtended.Add(data.DataID);
                                sysLog = SystemLog.CreateLog(moduleType, objectName, actionType, underTheObjects, jsonExtended, guidExtended);
                                SystemLogDAO logDAO = new SystemLogDAO();
                                bool result1 = logDAO.AddLog(sysLog);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }

                    // With only one record left, the program exits before the removal below, which
                    // still takes place.
                    if (CalibrationRecords.Count == 1)
                    {
                        base.Exit();
                    }
                    // Removing the first record removes the current record, so its shared info and
                    // test data are pushed to the others first, while it is still there to copy
                    // from.
                    if (index == 0)
                    {
                        SynchronousData();
                    }
                    CalibrationRecords.RemoveAt(index);
                    // After removal the next record becomes index 0 and current, the titles are
                    // renumbered and the task status is refreshed.
                    InitializeBindingItem();
                    CalibrationTaskDataDAO.RefreshTempfieldTaskStatus(TaskID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Lets the user pick records and preview them. Only the current record is recalculated
        /// first, and the preview is cancelled if its data is incomplete; nothing is saved.
        /// </summary>
        protected override void Preview()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            SelectCalRecordsViewModel viewModel = new SelectCalRecordsViewModel(CalibrationRecords, false,
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PREVIEWRECORD"),
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PREVIEW"));
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", viewModel, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                if (viewModel.SelectedCalibrationRecordList == null || viewModel.SelectedCalibrationRecordList.Count == 0) return;
                if (!Calculate(false)) return;
                RecordPreviewHelper.PreviewRecord(viewModel.SelectedCalibrationRecordList, null);
            }
        }

        private void PreviewRecord(string uutTile)
        {
            if (string.IsNullOrEmpty(uutTile)) return;
            int index = GetUUTTileIndex(uutTile);
            if (index > -1 && index < CalibrationRecords.Count)
                PreviewRecod(true, CalibrationRecords[index]);
        }

        /// <summary>
        /// Saves the set before previewing one record. When reload is true, it reads the stored
        /// calibration info back by record ID and updates the in-memory auditor, verification date
        /// and audit status from it.
        /// </summary>
        private void PreviewRecod(bool reload, CalibrationRecord record)
        {
            if (record == null) return;
            if (!Save(false)) return;
            RecordPreviewHelper.PreviewRecord(record, IsShowAudit, null);
            if (reload)
            {
                // The data context is created without the option CreateInstance's false argument
                // turns off, and it is disposed once the three fields are read.
                using (Cal2Context context = Cal2Context.CreateInstance(false))
                {
                    var calData = context.CalibrationDatas.FirstOrDefault(t => t.DataID.Equals(record.RecordID));
                    if (calData != null)
                    {
                        CalibrationInfo calInfo = CalibrationInfo.LoadInfo(calData.CalInfo);
                        record.CalibrationInfo.Auditor = calInfo.Auditor;
                        record.CalibrationInfo.VerificationDate = calInfo.VerificationDate;
                        record.CalibrationInfo.AuditStatus = calInfo.AuditStatus;
                    }
                }
            }
        }

        /// <summary>
        /// Batch printing needs only a successful calculation of the current record; nothing is
        /// saved.
        /// </summary>
        protected override void Print()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            SelectCalRecordsViewModel viewModel = new SelectCalRecordsViewModel(CalibrationRecords, false,
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINTRECORD"),
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PRINT"));
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", viewModel, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                if (viewModel.SelectedCalibrationRecordList == null || viewModel.SelectedCalibrationRecordList.Count == 0) return;
                if (!Calculate(false)) return;
                CalibrationRecordHelper.PrintRecord(viewModel.SelectedCalibrationRecordList.ToList());
            }
        }

        /// <summary>
        /// Single-record printing saves the set first and stops if saving fails.
        /// </summary>
        private void PrintRecord(string uutTile)
        {
            if (string.IsNullOrEmpty(uutTile)) return;
            if (!Save(false)) return;
            int index = GetUUTTileIndex(uutTile);
            if (index > -1 && index < CalibrationRecords.Count)
                CalibrationRecordHelper.PrintRecord(CalibrationRecords[index]);
        }

        /// <summary>
        /// Exports the chosen records. With merging, one workbook is written to a path from a save
        /// dialog, and cancelling that dialog exports nothing. Otherwise each record is exported
        /// through the record helper.
        /// </summary>
        protected override void Export()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            SelectCalRecordsViewModel viewModel = new SelectCalRecordsViewModel(CalibrationRecords, false,
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTRECORD"),
                LanguageHelper.Instance.GetString("LANG_BUTTON_EXPORT"), true);
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", viewModel, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                if (viewModel.SelectedCalibrationRecordList == null || viewModel.SelectedCalibrationRecordList.Count == 0) return;
                if (!Calculate(false)) return;
                if (viewModel.IsMergeSingleFile)
                {
                    System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
                    fileDialog.Filter = "All Files|*.*";
                    if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string excelPath = fileDialog.FileName;
                        Cal2.Wpf.Business.Helper.CertificateExcelBuilder.BuildAndSave(viewModel.SelectedCalibrationRecordList, excelPath);
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_EXPORTFILESUCCESS"));
                    }
                 
                
                }
                else
                {
                    CalibrationRecordHelper.ExportRecord(viewModel.SelectedCalibrationRecordList.ToList());
                }
                
            }
        }

        /// <summary>
        /// Saves the set before exporting the record of the given row.
        /// </summary>
        private void ExportRecord(string uutTile)
        {
            if (string.IsNullOrEmpty(uutTile)) return;
            if (!Save(false)) return;
            int index = GetUUTTileIndex(uutTile);
            if (index > -1 && index < CalibrationRecords.Count)
                CalibrationRecordHelper.ExportRecord(CalibrationRecords[index]);
        }

        /// <summary>
        /// Empty by default; subclasses export the calculation steps for the selected data here.
        /// </summary>
        public virtual void ExportCalculationProcess(object SelectionDataInfo)
        {
        }

        /// <summary>
        /// Previews certificates for the chosen records. The selection dialog is told to require
        /// records with results, and only the current record is recalculated first; nothing is
        /// saved.
        /// </summary>
        protected override void PreviewCert()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            SelectCalRecordsViewModel viewModel = new SelectCalRecordsViewModel(CalibrationRecords, false,
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PREVIEWCERTIFICATE"),
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PREVIEW"));
            viewModel.IsNeedSelectedRecordsHaveResults = true;
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", viewModel, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                if (viewModel.SelectedCalibrationRecordList == null || viewModel.SelectedCalibrationRecordList.Count == 0) return;
                if (!Calculate(false)) return;
                List<Certificate> certs = new List<Certificate>();
                foreach (CalibrationRecord record in viewModel.SelectedCalibrationRecordList)
                    certs.Add(CertificateFileHelper.CreateCertificate(record));
                CertificatePreviewHelper.BatchPreviewCert(certs, true, true, null);
            }
        }

        /// <summary>
        /// Saves first, then refuses records that are not calculated or are still in calibration
        /// before previewing one certificate.
        /// </summary>
        private void PreviewCert(string uutTile)
        {
            if (string.IsNullOrEmpty(uutTile)) return;
            if (!Save(false)) return;
            int index = GetUUTTileIndex(uutTile);
            if (index > -1 && index < CalibrationRecords.Count)
            {
                CalibrationRecord record = CalibrationRecords[index];
                if (!record.CalibrationInfo.IsCalculation ||
                    record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.InCalibration)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_INCALIBRATINGRECORDSCANNOTGENERATECERT");
                    return;
                }
                Certificate cert = CertificateFileHelper.CreateCertificate(record);
                CertificatePreviewHelper.PreviewCert(cert, true, true, null);
            }
        }

        /// <summary>
        /// Saves the set before building certificates for every selected record. The success
        /// message appears only when building reports success, and exceptions are handled inside.
        /// </summary>
        protected override void BuildCert()
        {
            if (CalibrationRecords == null || CalibrationRecords.Count == 0) return;
            SelectCalRecordsViewModel viewModel = new SelectCalRecordsViewModel(CalibrationRecords, false,
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_BUILDCERTRECORD"),
                LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_BUILD"));
            viewModel.IsNeedSelectedRecordsHaveResults = true;
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_SelectCalRecords_View", viewModel, MyViewWindow);
            if (result.HasValue && result.Value)
            {
                try
                {
                    if (viewModel.SelectedCalibrationRecordList == null || viewModel.SelectedCalibrationRecordList.Count == 0) return;
                    if (!Save(false)) return;
                    List<Certificate> certs = new List<Certificate>();
                    foreach (CalibrationRecord record in viewModel.SelectedCalibrationRecordList)
                    {
                        Certificate cert = CertificateFileHelper.CreateCertificate(record);
                        certs.Add(cert);
                    }
                    if (CertificateFileHelper.BuildCertificate(certs, ModuleManager.Instance.MainWindow))
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_GENERATESUCCESS");
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            }

        }

        /// <summary>
        /// Saves first and applies the same calculated-record check as PreviewCert before building
        /// and previewing one certificate.
        /// </summary>
        private void BuildCert(string uutTile)
        {
            if (string.IsNullOrEmpty(uutTile)) return;
            if (!Save(false)) return;
            int index = GetUUTTileIndex(uutTile);
            if (index > -1 && index < CalibrationRecords.Count)
            {
                try
                {
                    CalibrationRecord record = CalibrationRecords[index];
                    if (!record.CalibrationInfo.IsCalculation ||
                        record.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.InCalibration)
                    {
                        ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_INCALIBRATINGRECORDSCANNOTGENERATECERT");
                        return;
                    }
                    Certificate cert = CertificateFileHelper.CreateCertificate(record);
                    if (CertificateFileHelper.BuildCertificate(cert, ModuleManager.Instance.MainWindow))
                    {
                        CertificatePreviewHelper.PreviewCert(cert, false, true, null);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
            }

        }

        /// <summary>
        /// Returns 0 for any title, so every per-UUT command acts on CalibrationRecords[0]. The
        /// callers' bounds check then only stops them when there are no records.
        /// </summary>
        private int GetUUTTileIndex(string uutTile)
        {
            return 0;
        }

        /// <summary>
        /// Assigns the chosen laboratory to the current record only; the other records receive it
        /// through SynchronousCalibrationInfo on the next Save.
        /// </summary>
        public void ManageLabInfo()
        {
            ManageLabInfoViewModel viewModel = new ManageLabInfoViewModel();
            bool? result = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2UI_SystemConfiguration_DataCenter_ManageLabInfoView", viewModel, View);
            if (result.HasValue && result.Value)
            {
                if (CalRecord != null)
                    CalRecord.CalibrationInfo.LabInfo = viewModel.SelectedItem;
            }
        }

    }
}
