/*
 * Drives the calibration record form for one kind of pressure UUT, exported under a fixed view
 * model name, with a new instance per import. The constructor fills the option lists.
 * InitializeCalibrationRecord then builds a new record from history or from defaults, or
 * CreateByCalibrationRecord loads a saved one; both end by rebinding stored selections to list
 * instances by ID or FSPercent, which FormLoad repeats. Edits to range, output signal, transfer
 * function, accuracy and resolution rebuild the as-found and as-left data through
 * RedoInitializeTestData, which acts only on new records. Calculation, degrading and saving touch
 * both data sets, preferring as-left data where only one can be used. A flag shared with
 * InitialTestItem lets the item editor force calibration items to be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.UUT.ViewModels.Profile;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.DataAccess;
using System.Windows;
using Cal2.DataAccess.DataClass;

namespace Cal2.Wpf.Modules.PressureDataProgram.ViewModels
{
    /// <summary>
    /// JJG-设备校准-接口转换器
    /// </summary>
    [ExportViewModel("Cal2DataProgram_JJG23_1989_IPZDataProgramViewModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class JJG23_1989_IPZDataProgramViewModel : PressureDataProgramViewModel
    {
        #region ==========对外属性==========

        /// <summary>
        /// Options for the electric input unit, loaded once in the constructor from
        /// ElectricSignalUnit.GetUnits.
        /// </summary>
        private List<ElectricSignalUnit> _ElectricInputUnitList;
        /// <summary>
        /// 电动压力输入单位
        /// </summary>
        public List<ElectricSignalUnit> ElectricInputUnitList
        {
            get { return _ElectricInputUnitList; }
            set { SetPropertyValue(ref _ElectricInputUnitList, value, () => this.ElectricInputUnitList); }
        }

        /// <summary>
        /// Service condition options. Stored ServiceCondition values are swapped for the entry with
        /// the same ID, and new records take the entry whose ID equals the global default.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        /// <summary>
        /// 使用条件
        /// </summary>
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, () => this.ServiceConditionList); }
        }

        /// <summary>
        /// Accuracy options, one per FSPercent in the global configuration.
        /// CreateByCalibrationRecord may append an extra entry so a stored accuracy outside the
        /// configured values stays selectable. Degrade walks this list in order to step to the next
        /// entry.
        /// </summary>
        private ObservableCollection<PressureAccuracy> _AccuracyList;
        /// <summary>
        /// 准确度列表
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, () => this.AccuracyList); }
        }

        /// <summary>
        /// Work medium options; the first entry is the fallback whenever a record's WorkMeidum is
        /// null or empty.
        /// </summary>
        private ObservableCollection<string> _WorkMediumList;
        /// <summary>
        /// 工作介质
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set { SetPropertyValue(ref _WorkMediumList, value, () => this.WorkMediumList); }
        }

        /// <summary>
        /// Calibration items for the UUT's current service condition, refilled by InitialTestItem
        /// and edited in place by the item settings dialog.
        /// </summary>
        private ObservableCollection<CalibrationItem> _CalibrationItemList = new ObservableCollection<CalibrationItem>();
        /// <summary>
        /// 功能检测校准项目
        /// </summary>
        public ObservableCollection<CalibrationItem> CalibrationItemList
        {
            get { return _CalibrationItemList; }
            set { SetPropertyValue(ref _CalibrationItemList, value, () => this.CalibrationItemList); }
        }

        /// <summary>
        /// Set true only around the ServiceConditionSelectionChanged call in
        /// EditCalibrationItemsProfile, so InitialTestItem also rebuilds the items of saved test
        /// data after the user edits them; at every other time it is false.
        /// </summary>
        private bool IsManualInitialTestItem = false;

        /// <summary>
        /// Sensor type options; a record's SensorType is rebound to the entry with the same TypeID.
        /// </summary>
        private List<PressureSensorType> _PressureSensorTypeList;
        /// <summary>
        /// 压力传感器类型
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, () => this.PressureSensorTypeList); }
        }

        /// <summary>
        /// Pressure unit options; a new record without history only gets the default output range
        /// when this list is non-empty.
        /// </summary>
        private List<Unit> _PressureOutputUnitList;
        /// <summary>
        /// 压力单位
        /// </summary>
        public List<Unit> PressureOutputUnitList
        {
            get
            {
                return _PressureOutputUnitList;
            }
            set { SetPropertyValue(ref _PressureOutputUnitList, value, () => this.PressureOutputUnitList); }
        }

        private List<string> _PressureUnitStrList;
        /// <summary>
        /// 压力单位字符串列表
        /// </summary>
        public List<string> PressureUnitStrList
        {
            get { return _PressureUnitStrList; }
            set { SetPropertyValue(ref _PressureUnitStrList, value, () => this.PressureUnitStrList); }
        }

        /// <summary>
        /// Transfer function options; a record's TransferFunction is rebound to the entry with the
        /// same ID, and new records default to the first entry.
        /// </summary>
        private List<TransferFunction> _TransferFunctionList;
        /// <summary>
        /// 传递函数列表
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, () => this.TransferFunctionList); }
        }

        /// <summary>
        /// Set on load when the record already has no-pass content, and after each successful
        /// calculation, where it copies IsShowNoPassExpander.
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// 是否显示未通过内容
        /// </summary>
        public bool IsShowNoPassContent
        {
            get
            {
                return _IsShowNoPassContent;
            }
            set
            {
                SetPropertyValue(ref _IsShowNoPassContent, value, () => this.IsShowNoPassContent);
            }
        }

        /// <summary>
        /// Recomputed after each successful Calculate(bool), and cleared whenever a profile is
        /// reinitialized or a new calibration starts.
        /// </summary>
        private bool _IsShowNoPassExpander;
        /// <summary>
        /// 是否显示未检测不通过内容
        /// </summary>
        public bool IsShowNoPassExpander
        {
            get
            {
                return _IsShowNoPassExpander;
            }
            set
            {
                SetPropertyValue(ref _IsShowNoPassExpander, value, () => this.IsShowNoPassExpander);
            }
        }

        private bool _IsShowAsFoundUpperRangeValue;
        /// <summary>
        /// Asfound是否显示上限范围
        /// </summary>
        public bool IsShowAsFoundUpperRangeValue
        {
            get
            {
                return _IsShowAsFoundUpperRangeValue;
            }
            set
            {
                SetPropertyValue(ref _IsShowAsFoundUpperRangeValue, value, () => this.IsShowAsFoundUpperRangeValue);
            }
        }


        private bool _IsShowAsLeftUpperRangeValue;
        /// <summary>
        /// Asleft是否显示上限范围
        /// </summary>
        public bool IsShowAsLeftUpperRangeValue
        {
            get
            {
                return _IsShowAsLeftUpperRangeValue;
            }
            set
            {
                SetPropertyValue(ref _IsShowAsLeftUpperRangeValue, value, () => this.IsShowAsLeftUpperRangeValue);
            }
        }


        #region ==========命令==========

        /// <summary>
        /// 分辨力变化命令
        /// </summary>
        public IDelegateCommand ResolutionTextChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 表单装载命令
        /// </summary>
        public IDelegateCommand ActivateCommand
        {
            get;
            private set;
        }


        /// <summary>
        /// 压力传感器类型改变事件
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 使用条件改变事件
        /// </summary>
        public IDelegateCommand ServiceConditionSelectionChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 量程改变事件
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 量程单位改变事件
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 准确度等级改变事件
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 输出信号改变事件
        /// </summary>
        public IDelegateCommand OutputSignalTextChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 输出信号单位改变事件
        /// </summary>
        public IDelegateCommand OutputSignalUnitSelectionChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// As found数据标准器类型改变事件
        /// </summary>
        public IDelegateCommand AsFoundStaticPressureTypeSelectedChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// As found数据标准器数值改变命令
        /// </summary>
        public IDelegateCommand AsFoundStaticPressureTextChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 传递函数改变命令
        /// </summary>
        public IDelegateCommand TransferFunctionSelectionChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 添加海拔高度差命令
        /// </summary>
        public IDelegateCommand AltitudeDifferenceCorrectionCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 修改校准项目内容命令
        /// </summary>
        public IDelegateCommand EditCalibrationItemsProfileCommand
        {
            get;
            private set;
        }

        #endregion

        #endregion

        #region ==========构造==========
        /// <summary>
        /// Every option list is filled before InitializeAccuracyList, so the record set-up methods
        /// that run later can match stored values against them. EditCalibrationItemsProfileCommand
        /// can execute only while IsEnableEdit is true, because its predicate reads that property.
        /// </summary>
        public JJG23_1989_IPZDataProgramViewModel()
        {
            IsManualInitialTestItem = false;
            base._View = "Cal2UI_PressureDataProgram_JJG23_1989_IPZDataProgramView";
            ActivateCommand = new DelegateCommand(this.FormLoad);
            ResolutionTextChangedCommand = new DelegateCommand(ResolutionTextChanged);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);
            OutputSignalUnitSelectionChangedCommand = new DelegateCommand(OutputSignalUnitSelectionChanged);
            TransferFunctionSelectionChangedCommand = new DelegateCommand(TransferFunctionSelectionChanged);
            AltitudeDifferenceCorrectionCommand = new DelegateCommand(NewAltitudeDifferenceCorrection);
            EditCalibrationItemsProfileCommand = new DelegateCommand(EditCalibrationItemsProfile, () => IsEnableEdit);
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            WorkMediumList = WorkMediumHelper.GetDefaultData();
            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();       //压力传感器类型
            ElectricInputUnitList = ElectricSignalUnit.GetUnits();
            PressureOutputUnitList = Unit.GetPressureUnits();
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            InitializeAccuracyList();
        }

        #endregion

        #region ==========继承==========

        /// <summary>
        /// Builds a new record in three stages. It first tries to take over the last calibration
        /// data for the same UUT type and configuration, and fills defaults otherwise. It then runs
        /// the set-up every new record needs, and ends with a fresh as-found data set and the
        /// management commands.
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);

            // The UUT info is replaced with an empty IPConvertersInfo before the history lookup;
            // when no history is found, the defaults below are written into this object.
            base.CalRecord.UUTInfo = new IPConvertersInfo();
            //如果是老记录则看是否有历史记录，有则从历史记录取，没有则按默认 

            if (!base.GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                // Reached only when no previous data was found. The device and measurement
                // standard lists start empty and the name and factory number are blanked. Each
                // option field takes the first list entry, except service condition, which takes
                // the entry matching the global default ID.
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                base.CalRecord.UUTInfo.UUTType = base.CalRecord.UUTConfiguration.CurrentUUTType;
                IPConvertersInfo info = base.CalRecord.UUTInfo as IPConvertersInfo;

                base.CalRecord.UUTInfo.UUTName = string.Empty;
                base.CalRecord.UUTInfo.FactoryNo = string.Empty;

                // FirstOrDefault leaves ServiceCondition null when no entry has the default ID.
                if (ServiceConditionList != null && ServiceConditionList.Count > 0)
                    info.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                if (AccuracyList != null && AccuracyList.Count > 0)
                    info.Accuracy = AccuracyList[0];
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                    info.WorkMeidum = WorkMediumList[0];
                if (TransferFunctionList != null && TransferFunctionList.Count > 0)
                    info.TransferFunction = TransferFunctionList[0];
                if (PressureOutputUnitList != null && PressureOutputUnitList.Count > 0)
                {
                    // OutputSignal and Range receive one shared PressureRange instance, so an edit
                    // through either reference shows in both.
                    info.OutputSignal = info.Range = new PressureRange(20, 100, "kPa");
                }
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                    info.SensorType = PressureSensorTypeList[0];
                // The input signal default is written whatever the lists hold, unlike the
                // list-based defaults above.
                info.InputSignal = new Signal() { LRV = 4, URV = 20, Unit = "mA", Type = SignalType.ElectricSignal };
                base.CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<MeasurementStandardInfo>();
            }
            #region 公用部分 对于无论新建还是以前的证书都必须设置的内容要放在这里
            // Runs for both history-based and default records. Range is pointed at the
            // OutputSignal instance again, and any stored degrade state is dropped by clearing
            // OriginalAccuracy.
            IPConvertersInfo uutInfo = base.CalRecord.UUTInfo as IPConvertersInfo;
            uutInfo.Range = uutInfo.OutputSignal;
            uutInfo.OriginalAccuracy = null;
            //工业规范

            base.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            #region 增加多个工业规范

            // The norm list is rebuilt from the UUT configuration rather than kept from history;
            // the first norm, if any, supplies the code and name kept on the record.
            for (int i = 0; i < base.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm newSerializableIndustryNorm = new SerializableIndustryNorm(base.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                base.CalRecord.CalibrationInfo.IndustryNormList.Add(newSerializableIndustryNorm);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            #endregion

            #endregion
            IPConvertersInfo pti = base.CalRecord.UUTInfo as IPConvertersInfo;

            // The accuracy list is rebuilt from the current global configuration before the stored
            // accuracy is matched against it, replacing the collection the constructor created.
            InitializeAccuracyList();

            #region 初始化备选列表

            if (string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList[0];
            // A stored accuracy is swapped for the list entry with the same FSPercent. When none
            // matches, FirstOrDefault gives null and the next check falls back to the first entry.
            // For example, a stored 0.25 with configured values 0.5 and 1.0 ends as the 0.5 entry.
            if (pti.Accuracy != null)
            {
                pti.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault() : AccuracyList[0];
            }
            if (pti.Accuracy == null)
            {
                pti.Accuracy = (AccuracyList != null && AccuracyList.Count > 0) ? AccuracyList[0] : pti.Accuracy;
            }
            // Called once the accuracy is settled and before the test data, which reads
            // info.Resolution for its decimal digits, is built.
            pti.GetResolution();
            #endregion
            //初始化证书编号
            #region 初始化证书编号
            //获取证书头部编号相关
            pti.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // The service condition was just forced back to the global default, even for a
            // history-based record, before the record number is generated from the calibration
            // info and UUT info.
            SetRecordNo(CalRecord.CalibrationInfo, CalRecord.UUTInfo);//生成证书编号
            #endregion
            #region CalibrationInfo

            // The certificate number starts empty for every new record, including one built from
            // history.
            CalRecord.CalibrationInfo.CertificateNo = "";

            //初始化周期参数
            InitializeCalibrationInterval();
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;

            //对照表类型列表
            CalRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();
            // The due date is derived from the current calibration date, the interval value and
            // its date type. CalIntervalValue must hold a value here because .Value is read
            // directly, so InitializeCalibrationInterval has to run first.
            CalRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);

            CalRecord.CalibrationInfo.VerificationDate = null;//验证日期可选
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;

            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);//获取默认的室内温湿度
            //证书附页
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.IPConverters.WordsOfCertificate;
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;//操作者
            // Audit and upload state are reset, so a record taken over from history starts
            // unaudited and not uploaded.
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            // The laboratory is the default one for the logged-in user, looked up by that user's
            // NewUserID.
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // The item configuration is a new collection over the configured items. Adding or
            // removing items here leaves the UUT configuration's list unchanged, though the item
            // objects themselves are shared.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList);

            // JJGCalibrationMode true gives BusinessType.Calibration; false gives
            // BusinessType.Verification.
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            // Received date and fee come from the UUT info, so they follow whatever the history or
            // the defaults filled in.
            CalRecord.CalibrationInfo.CalFee = CalRecord.UUTInfo.CalFee;
            #endregion


            // The data built here only carries a default DataType into InitializeData. With
            // initialAllInfo true, that call constructs a replacement and rebuilds the profile and
            // calibration items. DataType is set to AsFound afterwards.
            CalRecord.AsFoundData = new JJG23_1989_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.IPConverters.Accuracy);
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            // The management commands are created only once CalRecord is complete, because each
            // receives the record instance; CreateByCalibrationRecord builds the same set for a
            // loaded record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, this.CalRecord, View, this.CalRecord.UUTConfiguration.UUTTypeID);

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWIPCONVERTERSCALRECORD");
        }

        /// <summary>
        /// Loads a saved record for editing. It supplies a test configuration when one is missing
        /// and rebinds the stored accuracy, service condition, transfer function and sensor type to
        /// the option list instances. It replaces both data sets with their transformed versions
        /// before creating the management commands.
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // IsNew false makes RedoInitializeTestData do nothing, and limits InitialTestItem to
            // data without an ID unless the item editor forces it.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITIPCONVERTERSCALRECORD");

            this.CalRecord = record;

            #region 准备仪器参数
            // When the record has no test configuration, a minimal one is built whose only record
            // is this one, with an empty base profile.
            if (CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new TestProgramConfiguration();
                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            #endregion

            // An unknown business type is treated as verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;


            //工业规范
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            IPConvertersInfo dialInfo = CalRecord.UUTInfo as IPConvertersInfo;
            // A stored OriginalAccuracy means the record was saved in a degraded state, so
            // cancelling the degrade is offered.
            if (dialInfo.OriginalAccuracy != null)
                IsShowCancelDegrade = true;

            // The input signal unit is set to mA on every load, whatever was stored.
            dialInfo.InputSignal.Unit = "mA";
            // A stored FSPercent that the global configuration does not list is appended as an
            // extra verification-level entry, so the loop below finds a match and the stored value
            // is kept. For example, configured 0.5 and 1.0 with a stored 0.75 yields three
            // entries, with 0.75 last.
            if (!GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.Contains(dialInfo.Accuracy.FSPercent))
            {
                PressureAccuracy temp = new PressureAccuracy();//在可选列表之外的保留此数据
                temp.FSPercent = dialInfo.Accuracy.FSPercent;
                temp.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(temp);
            }
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (dialInfo.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    dialInfo.Accuracy = AccuracyList[i];
                    break;
                }
            }

            #region 设送使用条件
            // Each stored selection is replaced by the list instance with the same key; a value
            // with no match keeps its stored instance.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (dialInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    dialInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // A service condition still Unknown after matching falls back to the entry with the
            // global default ID.
            if (dialInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)//识别失败的使用默认的
                dialInfo.ServiceCondition = ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();

            if (string.IsNullOrEmpty(dialInfo.WorkMeidum))
                dialInfo.WorkMeidum = WorkMediumList[0];
            #endregion

            #region 设置传递函数
            for (int i = 0; i < TransferFunctionList.Count; i++)
            {
                if (dialInfo.TransferFunction.ID == TransferFunctionList[i].ID)
                {
                    dialInfo.TransferFunction = TransferFunctionList[i];
                    break;
                }
            }
            #endregion

            #region 设置压力传感器类型
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (dialInfo.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    dialInfo.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }
            #endregion

            // Each data set gets the current UUT info before it is transformed, and the returned
            // object replaces it; the message output is ignored. IsCalculation is set, which
            // NewCalibrationProfile reads to lock input signal editing once a result exists.
            if (CalRecord.AsFoundData != null)
            {
                //为转换数据的值
                CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;

                string message = null;
                CalRecord.AsFoundData = TransformTestDataProvider.Instance.JJG882_2004_TransformTestData(CalRecord.AsFoundData, CalRecord.UUTConfiguration, out message);
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (CalRecord.AsLeftData != null)
            {
                //为转换数据的值
                CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;

                string message = null;
                CalRecord.AsLeftData = TransformTestDataProvider.Instance.JJG882_2004_TransformTestData(CalRecord.AsLeftData, CalRecord.UUTConfiguration, out message);
                CalRecord.CalibrationInfo.IsCalculation = true;
            }
            //初始化绑定界面显示
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;

            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, this.CalRecord, View, this.CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Runs when the form activates. It rebinds the UUT info's selections to the current list
        /// instances by key, and refreshes the accuracy grades and presence flags of both data
        /// sets. It then initializes their calibration items. A selection whose key is absent from
        /// its list becomes null.
        /// </summary>
        public override void FormLoad()
        {
            base.FormLoad();
            IPConvertersInfo pti = base.CalRecord.UUTInfo as IPConvertersInfo;
            if (pti != null)
            {
                pti.ServiceCondition = ServiceConditionList.Where(t => t.ID == pti.ServiceCondition.ID).FirstOrDefault();
                pti.Accuracy = AccuracyList.Where(t => t.FSPercent == pti.Accuracy.FSPercent).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                pti.TransferFunction = TransferFunctionList.Where(t => t.ID == pti.TransferFunction.ID).FirstOrDefault();
            }
            // AccuracyGrades is reset from the global configuration on each load, so loaded data
            // is judged by the current grades.
            if (CalRecord.AsFoundData != null)
            {
                CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.IPConverters.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;
            if (CalRecord.AsLeftData != null)
            {
                CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.IPConverters.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            // InitialTestItem returns at once on null data, so both calls are made whatever data
            // exists.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);

            if (string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList[0];

        }

        /// <summary>
        /// The calculation method is copied from the global configuration into both data sets
        /// immediately before the base calculation, so a setting changed since loading takes
        /// effect.
        /// </summary>
        protected override void Calculate()
        {
            this.RefreshCalculationMethod();

            base.Calculate();
        }

        /// <summary>
        /// After a successful calculation, the no-pass expander and content show when NoPassContent
        /// is non-empty or the user has edited it. IsShowDegrade is set when the as-left data fails
        /// to pass, or the as-found data when there is no as-left data.
        /// </summary>
        public override bool Calculate(bool isShowMessage)
        {
            bool isCalculate = base.Calculate(isShowMessage);
            if (isCalculate)
            {
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || CalRecord.CalibrationInfo.IsUserEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;
                JJG23_1989_TestData testdata = CalRecord.AsLeftData != null ? CalRecord.AsLeftData as JJG23_1989_TestData : CalRecord.AsFoundData as JJG23_1989_TestData;
                IsShowDegrade = !testdata.GetIsDataCalcPass();
            }
            return isCalculate;
        }

        /// <summary>
        /// 数据绑定之前数据保存之前处理
        /// </summary>
        protected override void OnSaving()
        {
            // Base saving runs first; then each existing data set applies its numerical symbol
            // settings.
            base.OnSaving();
            //save as found
            if (CalRecord.AsFoundData != null)
            {
                JJG23_1989_TestData jj2000 = CalRecord.AsFoundData as JJG23_1989_TestData;
                jj2000.ApplyNumericalSymbolSettings();
            }
            //save as left
            if (CalRecord.AsLeftData != null)
            {
                JJG23_1989_TestData jj2000 = CalRecord.AsLeftData as JJG23_1989_TestData;
                jj2000.ApplyNumericalSymbolSettings();
            }
        }

        private void RefreshCalculationMethod()
        {
            if (CalRecord.AsLeftData != null)
            {
                JJG23_1989_TestData jjg = CalRecord.AsLeftData as JJG23_1989_TestData;
                if (jjg != null)
                    jjg.CalculationMethod = GlobalParam.Instance.IPConverters.CalculationMethod;
            }
            if (CalRecord.AsFoundData != null)
            {
                JJG23_1989_TestData jjg = CalRecord.AsFoundData as JJG23_1989_TestData;
                if (jjg != null)
                    jjg.CalculationMethod = GlobalParam.Instance.IPConverters.CalculationMethod;
            }
        }

        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            // Keeps the current accuracy in OriginalAccuracy, then steps down AccuracyList,
            // recalculating without messages after each iteration until the data passes. For
            // example, with entries 0.5, 1.0 and 1.5 and the record at 0.5: the first pass moves
            // to 1.0; if that fails, the second moves to 1.5; if that fails too, the loop ends,
            // the failure message shows and the original accuracy is restored. Matching is by
            // reference, so the accuracy must be an instance taken from the list.
            IPConvertersInfo pti = CalRecord.UUTInfo as IPConvertersInfo;
            pti.OriginalAccuracy = pti.Accuracy;
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pti.Accuracy == AccuracyList[i])
                {
                    pti.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                // IsShowDegrade false after Calculate means the data now passes. The user confirms
                // the new accuracy; declining restores the original one, while accepting keeps it
                // and leaves cancel-degrade available.
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pti.Accuracy)) != MessageBoxResult.Yes)
                    {
                        IsShowCancelDegrade = false;
                        CancelDegradeNotSave();
                    }
                    else
                    {
                        IsShowDegrade = false;
                    }
                    return;
                }
            }
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// The original accuracy is restored and the data recalculated before the base cancel runs.
        /// </summary>
        public override void CancelDegrade()
        {
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Restores the accuracy kept by Degrade and clears the stored original, so the record no
        /// longer counts as degraded, then recalculates without messages. Unlike CancelDegrade, it
        /// does not call the base class.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            IPConvertersInfo info = CalRecord.UUTInfo as IPConvertersInfo;
            info.Accuracy = info.OriginalAccuracy;
            info.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        #region ==========重载==========

        /// <summary>
        /// After the base starts a new calibration, the no-pass expander is hidden and the record's
        /// calibration or verification mode is taken from the global setting.
        /// </summary>
        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        /// <summary>
        /// Lets the user edit a copy of the current profile in a dialog. On OK, the edited profile
        /// replaces the profile of both data sets, their set-up is rebuilt and IsCalculation is
        /// cleared. Nothing happens when there is no test data or UUT info, or when the dialog is
        /// cancelled.
        /// </summary>
        public override void NewCalibrationProfile()
        {
            if (this.CalRecord.TestData == null)
                return;

            CalibrationProfileBase profile = this.CalRecord.TestData.Profile.Clone() as IPConvertersCalibrationProfile;
            if (CalRecord.UUTInfo == null)
                return;
            Cal2.DomainModel.UUT uut = CalRecord.UUTInfo.ConvertToUUT();

            bool isEditInputSignalValue = true;
            // Input signal values stay editable unless the record is already calculated with a
            // Pass or UnPass result.
            if (CalRecord.CalibrationInfo != null && (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass || CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) && CalRecord.CalibrationInfo.IsCalculation)
                isEditInputSignalValue = false;

            UUTCalProfileHelper helper = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(uut, profile, true, isEditInputSignalValue, this.MyViewWindow);
            if (!helper.IsOK)
                return;

            profile = helper.Profile;

            CalRecord.CalibrationInfo.IsCalculation = false;
            // Both data sets receive the same profile instance.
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
        /// 校准项目明细分类
        /// </summary>
        public void EditCalibrationItemsProfile()
        {
            // The dialog edits CalibrationItemList directly. On OK, the items are rebuilt through
            // the service condition handler with the manual flag raised, so saved data sets are
            // reinitialized too.
            EditCalibrationItemListViewModel viewmodel = new EditCalibrationItemListViewModel(CalibrationItemList, IsEnableEdit);
            bool? isok = _uiVisualizer.ShowDialog("Cal2UI_CalibrationItemSettingsView", viewmodel, MyViewWindow);
            if (isok.HasValue && isok.Value)
            {
                this.IsManualInitialTestItem = true;
                ServiceConditionSelectionChanged();
                this.IsManualInitialTestItem = false;
            }
        }

        /// <summary>
        /// A new collection replaces the old one, so selections that referenced old entries have to
        /// be rebound by FSPercent afterwards, as the record set-up methods and FormLoad do.
        /// </summary>
        private void InitializeAccuracyList()
        {
            AccuracyList = new ObservableCollection<PressureAccuracy>();

            double[] array = GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < array.Length; i++)
            {
                var temp = new PressureAccuracy();
                temp.FSPercent = array[i];
                temp.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(temp);
            }
        }

        /// <summary>
        /// Rebuilds the shared test configuration profile from the UUT info, then refreshes one
        /// data set. With initialAllInfo true, the data set is replaced by a new instance that
        /// keeps only its DataType, and its profile and calibration items are rebuilt. With false,
        /// the same object is kept and only its digits and accuracy grades change. A null data set
        /// comes back null, though the profile is still rebuilt.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            IPConvertersInfo info = base.CalRecord.UUTInfo as IPConvertersInfo;

            CalRecord.TestConfiguration.Profile = InitializeProfile(info);
            if (data != null)
            {
                TestDataType type = data.DataType;

                if (initialAllInfo)
                {
                    data = new JJG23_1989_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.IPConverters.Accuracy);
                }
                data.DataType = type;

                // Reference values get one decimal more than UUT values: if the resolution gives 2
                // digits, references use 3.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
                data.AccuracyGrades = GlobalParam.Instance.IPConverters.Accuracy;
                if (initialAllInfo)
                {
                    InitilizeProfile(data);
                    InitialTestItem(data);
                }
            }

            return data;
        }

        /// <summary>
        /// Creates a data set of the given type with a freshly built profile, marked InCalibration,
        /// with digits derived from the resolution as in InitializeData.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            IPConvertersInfo info = base.CalRecord.UUTInfo as IPConvertersInfo;

            CalRecord.TestConfiguration.Profile = InitializeProfile(info);
            TestDataBase data = new JJG23_1989_TestData(base.CalRecord.UUTInfo, base.CalRecord.TestConfiguration.Profile, GlobalParam.Instance.IPConverters.Accuracy);
            data.DataType = dataType;

            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(info.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // The data set's profile is the very instance held by the test configuration.
            data.Profile = CalRecord.TestConfiguration.Profile;

            InitilizeProfile(data);
            InitialTestItem(data);

            return data;
        }

        /// <summary>
        /// When the current test data already has a profile of this type, that object is updated in
        /// place rather than replaced, so the data sets sharing it see the new signals. The result
        /// passes through the profile view model, and its GetCalibrationProfile output is returned.
        /// </summary>
        private IPConvertersCalibrationProfile InitializeProfile(IPConvertersInfo pInfo)
        {
            IPConvertersCalibrationProfile profile = new IPConvertersCalibrationProfile();

            if (this.CalRecord.TestData != null && this.CalRecord.TestData.Profile != null && this.CalRecord.TestData.Profile is IPConvertersCalibrationProfile)
            {
                profile = this.CalRecord.TestData.Profile as IPConvertersCalibrationProfile;
            }

            profile.ElectricRange = pInfo.InputSignal;
            profile.Range = pInfo.OutputSignal;
            // The set point count is at least 5: a configured 3 becomes 5, while 8 stays 8.
            profile.SetPointNumber = GlobalParam.Instance.IPConverters.SetPointNumber < 5 ? 5 : GlobalParam.Instance.IPConverters.SetPointNumber;
            profile.UUTConfiguration = base.CalRecord.UUTConfiguration;

            var viewmodel = new IPConvertersCalibrationProfileViewModel(profile);
            profile = viewmodel.GetCalibrationProfile() as IPConvertersCalibrationProfile;
            return profile;
        }

        /// <summary>
        /// 初始化profile
        /// </summary>
        /// <param name="data"></param>
        protected override void InitilizeProfile(TestDataBase data)
        {

            if (data == null)
                return;
            // Data of another type skips the profile rebuild but still reaches
            // InitialBindingPressureData, which ignores it. The no-pass expander is hidden after
            // every call on non-null data.
            JJG23_1989_TestData testData = data as JJG23_1989_TestData;
            if (testData != null)
            {
                testData.InitilizeProfile(true);
            }
            InitialBindingPressureData(testData);
            IsShowNoPassExpander = false;
        }

        /// <summary>
        /// 测试项目检查项目初始化
        /// </summary>
        /// <param name="testdata"></param>
        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null)
                return;

            // Picks the calibration items for the UUT's current service condition. They come from
            // the record's stored item configuration when there is one, and otherwise from the UUT
            // configuration, in which case a copy becomes the stored configuration. An empty
            // result also falls back to the UUT configuration and replaces the stored one.
            IPConvertersInfo dialInfo = base.CalRecord.UUTInfo as IPConvertersInfo;
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                // The binary serialize and deserialize round trip produces separate item objects,
                // so the stored configuration shares no instances with CalibrationItemList.
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }
            else
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));

            if (CalibrationItemList == null || CalibrationItemList.Count <= 0)
            {
                CalibrationItemList = new ObservableCollection<CalibrationItem>(CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(CalibrationItemList).GetBuffer());
            }

            JJG23_1989_TestData jjg = testdata as JJG23_1989_TestData;
            // Items are written into the data set only for a new record, for data with no ID yet,
            // or while the item editor forces it; saved data of an existing record keeps its items
            // otherwise.
            if (jjg != null && (base.IsNew || string.IsNullOrEmpty(jjg.ID) || this.IsManualInitialTestItem == true))
            {
                jjg.InitialCalibrationItems(base.IsNew, CalibrationItemList);
            }
        }

        /// <summary>
        /// 重新初始化但不通知界面
        /// </summary>
        /// <param name="initialAllInfo"></param>
        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are rebuilt; for a loaded record, edits to range, accuracy or
            // resolution leave its data sets untouched.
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

        #region 校验基本信息项
        /// <summary>
        /// Each failing check sets the result false and appends the field name, the not-empty
        /// message and a line break, so all problems are reported together. Nothing sets the result
        /// back to true after the base check fails.
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            result = base.ValidBaseInfo(ref errorMessage);
            IPConvertersInfo dialInfo = base.CalRecord.UUTInfo as IPConvertersInfo;

            #region
            if (string.IsNullOrEmpty(dialInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") +
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            if (dialInfo.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") +
           LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";

            }

            if (!dialInfo.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") +
           LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            // Fails only when at least one bound is NaN and the unit is null at the same time; for
            // example, LRV NaN with unit mA passes.
            if ((double.IsNaN(dialInfo.InputSignal.LRV) || double.IsNaN(dialInfo.InputSignal.URV)) && dialInfo.InputSignal.Unit == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") +
           LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }

            //压力传感器类型（绝压,表压,差压）
            if (dialInfo.SensorType == PressureSensorType.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") +
           LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (dialInfo.TransferFunction == TransferFunction.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") +
           LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (dialInfo.OutputSignal == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") +
           LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            #endregion
            return result;
        }

        #endregion

        #region ==========事件处理==========

        private void ResolutionTextChanged()
        {
            // Only the digits and accuracy grades of the data sets are refreshed; the data sets
            // themselves are not rebuilt.
            IPConvertersInfo dialInfo = base.CalRecord.UUTInfo as IPConvertersInfo;
            if (dialInfo == null)
                return;
            RedoInitializeTestData(false);

        }

        /// <summary>
        /// A sensor type change only re-selects calibration items, the same as a service condition
        /// change.
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        private void RangeTextChanged()
        {
            // Data is rebuilt only for an increasing input signal: bounds 4 and 20 rebuild, while
            // 20 and 4, or equal bounds, leave the data as it is.
            if ((base.CalRecord.UUTInfo as IPConvertersInfo).InputSignal.LRV < (base.CalRecord.UUTInfo as IPConvertersInfo).InputSignal.URV)
            {
                RedoInitializeTestData(true);
            }
        }

        private void AccuracySelectionChanged()
        {
            // Accuracy changes keep the data sets of a new record and only refresh their digits
            // and grades.
            RedoInitializeTestData(false);
        }

        private void OutputSignalTextChanged()
        {
            // Resolution is recomputed and the data rebuilt only when the lower output pressure is
            // below the upper one.
            if ((base.CalRecord.UUTInfo as IPConvertersInfo).OutputSignal.Down.P < (base.CalRecord.UUTInfo as IPConvertersInfo).OutputSignal.Up.P)
            {
                IPConvertersInfo info = base.CalRecord.UUTInfo as IPConvertersInfo;
                info.GetResolution();
                RedoInitializeTestData(true);
            }


        }

        private void OutputSignalUnitSelectionChanged()
        {
            RedoInitializeTestData(false);
        }

        private void TransferFunctionSelectionChanged()
        {
            // Both the input signal and the output range must be increasing before the data is
            // rebuilt.
            if ((base.CalRecord.UUTInfo as IPConvertersInfo).InputSignal.LRV < (base.CalRecord.UUTInfo as IPConvertersInfo).InputSignal.URV &&
                (base.CalRecord.UUTInfo as IPConvertersInfo).OutputSignal.Down.P < (base.CalRecord.UUTInfo as IPConvertersInfo).OutputSignal.Up.P)
            {
                RedoInitializeTestData(true);
            }
        }

        private void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        public override void SetDefaultValue(TestDataBase testData)
        {
            // Copies each point's ascending and descending reference EMF into the matching UUT
            // values; data of other types is left unchanged.
            if (testData == null)
                return;
            JJG23_1989_TestData jjgTestData = testData as JJG23_1989_TestData;
            if (jjgTestData != null && jjgTestData.PressureData != null)
            {
                foreach (var item in jjgTestData.PressureData)
                {
                    item.AscUUTValue = item.AscRefEMF;
                    item.DescUUTValue = item.DescRefEMF;
                }
            }
        }

        /// <summary>
        /// 初始化压力值（理论值，透传值等）
        /// </summary>
        /// <param name="testData"></param>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
            if (testData == null)
                return;
            // Groups the pressure points, then rounds the calibration points' set points through
            // the data set's own profile.
            JJG23_1989_TestData jjgTestData = testData as JJG23_1989_TestData;
            if (jjgTestData != null && jjgTestData.PressureData != null)
            {
                jjgTestData.InitilizeGroupedTestDataList();
                testData.Profile.RoundSetPoint(jjgTestData.PressureData.Select(t => t.CalibrationPoint), testData);
            }
        }

        public override bool BindingTestItemWithCode(TestDataBase testDataBase)
        {
            // Binds the status of three coded test items to their plain counterparts; for other
            // data types nothing is bound and false is returned.
            JJG23_1989_TestData testData = testDataBase as JJG23_1989_TestData;
            if (testData == null)
            {
                return false;
            }
            //外观检查没有直接赋值
            testData.TestItemOfAppearanceCheckWithCode.TestItemStatusBinding(() => testData.TestItemOfAppearanceCheck);
            testData.TestItemOfInsulationResistanceWithCode.TestItemStatusBinding(() => testData.TestItemOfInsulationResistance);
            testData.TestItemOfAirPressureChangeWithCode.TestItemStatusBinding(() => testData.TestItemOfAirPressureChange);
            return true;

        }

        /// <summary>
        /// 解除状态值绑定
        /// </summary>
        /// <param name="testDataBase">无效果</param>
        protected override void UnBindingTestItemStatus(TestDataBase testDataBase)
        {
            // Undoes the three bindings made in BindingTestItemWithCode.
            JJG23_1989_TestData testData = testDataBase as JJG23_1989_TestData;
            if (testData != null)
            {
                testData.TestItemOfAppearanceCheckWithCode.TestItemStatusUnBinding();
                testData.TestItemOfInsulationResistanceWithCode.TestItemStatusUnBinding();
                testData.TestItemOfAirPressureChangeWithCode.TestItemStatusUnBinding();
            }
        }

        #region 添加海拔高度差
        private void NewAltitudeDifferenceCorrection(object obj)
        {
            // Works on a clone of the current profile, so nothing changes if the dialog is
            // cancelled. On OK, the six correction values are copied in, the clone becomes the
            // profile of both data sets, and the data is recalculated without messages.
            if (this.CalRecord.TestData == null)
            {
                return;
            }
            PressureCalibrationProfile profile = this.CalRecord.TestData.Profile.Clone() as PressureCalibrationProfile;
            AltitudeDifferenceCorrectionViewModel viewmodel = new AltitudeDifferenceCorrectionViewModel(profile.IsEnableAltitudeCorrection, profile.DeltaH, profile.GravityAcceleration, profile.MediumDensity, profile.RelativeMolecularMass, profile.IsGasMediume, true);
            bool? isok = _uiVisualizer.ShowDialog("Cal2UI_SoftwareBusiness_AltitudeDifferenceCorrectionView", viewmodel);
            if (isok.HasValue && isok.Value == true)
            {
                profile.IsEnableAltitudeCorrection = viewmodel.IsEnableAltitudeCorrection;
                profile.DeltaH = viewmodel.DeltaH;
                profile.GravityAcceleration = viewmodel.GravityAcceleration;
                profile.MediumDensity = viewmodel.MediumDensity;
                profile.IsGasMediume = viewmodel.IsGasMediume;
                profile.RelativeMolecularMass = viewmodel.RelativeMolecularMass;

                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData.Profile = profile;
                }
                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData.Profile = profile;
                }
                Calculate(false);
            }
        }
        #endregion

        #endregion

        #endregion

        #endregion
    }
}
