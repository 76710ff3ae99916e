/*
 * Drives the data-entry screen for a thermohygrometer calibration record. A new record is filled
 * with defaults by InitializeCalibrationRecord, and an existing one is reattached by
 * CreateByCalibrationRecord. Both end by building the command objects around the same CalRecord,
 * View string and MEF-imported dialog service. Other members act on that shared CalRecord: profile
 * changes reload the As-Found test data, Validate and Calculate gate the results, set-point
 * helpers fill or reset readings with NaN as the "empty" marker, and an uncertainty preview is
 * assembled per instrument type.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Thermohygrometer.Base;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.DataStruct;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.UncertaintyCenter.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using HumidityRange = Cal2.MetrologyBase.Humiditys.HumidityRange;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.ThermohygrometerDataProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    public abstract class ThermohygrometerDataProgramViewModelBase : DataProgramViewModelBase
    {
        /// <summary>
        /// MEF fills this field during composition, which runs after the constructor, so the
        /// constructor's null assignment does not clear the import. Every dialog and command object
        /// in this class reaches the UI through it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;
        /// <summary>
        /// Command wrappers bound to CalRecord. The constructor creates only the test-data one; the
        /// record-initialising methods recreate all of them once CalRecord is known.
        /// </summary>
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// Backs View; set to empty in the constructor and passed into each command object as the
        /// view identifier.
        /// </summary>
        private string _View;
        private string _title;
        /// <summary>
        /// Drives whether the "not passed" remarks are shown; reset by InitilizeProfile and
        /// Calculate and set again when CalibrationInfo.NoPassContent is non-empty.
        /// </summary>
        private bool _IsShowNoPassContent;
        /// <summary>
        /// Canonical service-condition instances; the UUT's ServiceCondition is swapped for the
        /// matching instance here by ID so list selection binds to the same object.
        /// </summary>
        private List<ServiceConditionType> _ServiceConditionList;
        private List<Unit> _TemperatureUnitList;
        private List<Unit> _HumidityUnitList;
        /// <summary>
        /// Only FixedValue and Custom accuracy types are offered, set in the constructor.
        /// </summary>
        private ObservableCollection<TemperatureAccuracyType> _SupportAccuracyTypeList;

        public IDelegateCommand ActivateCommand { get; private set; }
        public IDelegateCommand CustomIndicatorToleranceCommand { get; private set; }
        public IDelegateCommand SelectTemUnitChangedCommand { get; private set; }

        public ManageUUTInfoCommandTM ManageUUTInfoCommand { get { return _ManageUUTInfoCommand; } set { SetPropertyValue(ref _ManageUUTInfoCommand, value, "ManageUUTInfoCommand"); } }
        public ManageStandardCommandTM ManageStandardCommand { get { return _ManageStandardCommand; } set { SetPropertyValue(ref _ManageStandardCommand, value, "ManageStandardCommand"); } }
        public ManageLabInfoCommandTM ManageLabInfoCommand { get { return _ManageLabInfoCommand; } set { SetPropertyValue(ref _ManageLabInfoCommand, value, "ManageLabInfoCommand"); } }

        public ManageTestDataCommandTM ManageTestDataCommand { get { return _ManageTestDataCommand; } set { SetPropertyValue(ref _ManageTestDataCommand, value, "ManageTestDataCommand"); } }

        public override string View { get { return _View; } }
        public string Title { get { return _title; } set { SetPropertyValue(ref _title, value, "Title"); } }
        public bool IsShowNoPassContent { get { return _IsShowNoPassContent; } set { SetPropertyValue(ref _IsShowNoPassContent, value, "IsShowNoPassContent"); } }
        public List<ServiceConditionType> ServiceConditionList { get { return _ServiceConditionList; } set { SetPropertyValue(ref _ServiceConditionList, value, "ServiceConditionList"); } }
        public List<Unit> TemperatureUnitList { get { return _TemperatureUnitList; } set { SetPropertyValue(ref _TemperatureUnitList, value, "TemperatureUnitList"); } }
        public List<Unit> HumidityUnitList { get { return _HumidityUnitList; } set { SetPropertyValue(ref _HumidityUnitList, value, "HumidityUnitList"); } }
        /// <summary>
        /// Uses the expression-based SetPropertyValue overload, unlike the string-named setters
        /// above; both raise change notification for the property.
        /// </summary>
        public ObservableCollection<TemperatureAccuracyType> SupportAccuracyTypeList { get { return _SupportAccuracyTypeList; } set { SetPropertyValue(ref _SupportAccuracyTypeList, value, ()=> SupportAccuracyTypeList); } }

        public ThermohygrometerDataProgramViewModelBase()
        {
            _uiVisualizer = null;
            _View = string.Empty;
            _title = string.Empty;
            // The service condition list must exist before either record-initialising method runs,
            // because both look up the default condition in it.
            this.ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            this.ActivateCommand = new DelegateCommand(FormLoad);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            // The unit arrays are copied into new lists, so the bound lists can change without
            // touching the shared arrays.
            this.TemperatureUnitList = new List<Unit>(TemperatureUnitCollection.Units.UnitsArrayKCF);
            this.HumidityUnitList = new List<Unit>(HumidityUnitCollection.Units.UnitsArray);
            this.SupportAccuracyTypeList = new ObservableCollection<TemperatureAccuracyType>() { TemperatureAccuracyType.FixedValue, TemperatureAccuracyType.Custom };
            // The command parameter is the UUT info passed from the view; see
            // CustomIndicatorTolerance for what happens with it.
            this.CustomIndicatorToleranceCommand = new DelegateCommand<UUTBaseInfo>(CustomIndicatorTolerance);
            this.SelectTemUnitChangedCommand = new DelegateCommand(SelectTemUnitChanged);
        }

        /// <summary>
        /// 弹出新建检测信息窗体
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Without As-Found data there is no profile to edit, so the method returns silently.
            if (this.CalRecord.AsFoundData == null) return;
            // The helper works on a clone; the record's profile is replaced only after the dialog
            // reports IsOK.
            var profile = this.CalRecord.AsFoundData.Profile.Clone() as ThermohygrometerCalibrationProfile;
            if (this.CalRecord.UUTInfo == null) return;
            // The helper needs a UUT object built from the record's UUT info, so a missing UUTInfo
            // also ends the method early.
            var uut = this.CalRecord.UUTInfo.ConvertToUUT();
            bool isNew = true;
            // isNew is false only when the record already holds a calculated Pass or UnPass
            // result; any other state is treated as new. Example: result Pass with IsCalculation
            // true gives false; result Pass with IsCalculation false gives true.
            if (this.CalRecord.CalibrationInfo != null && (this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.Pass
                || this.CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass) && this.CalRecord.CalibrationInfo.IsCalculation)
                isNew = false;
            Cal2.Wpf.Business.Helper.UUTCalProfileHelper helper = new Cal2.Wpf.Business.Helper.UUTCalProfileHelper(uut, profile, true, isNew, MyViewWindow);
            // A cancelled or rejected dialog leaves the record and its profile unchanged.
            if (!helper.IsOK) return;
            profile = helper.Profile as ThermohygrometerCalibrationProfile;
            // After a confirmed profile change the record is flagged as not calculated.
            this.CalRecord.CalibrationInfo.IsCalculation = false;
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.Profile = profile;
                // Reloading through InitilizeProfile pushes the current UUT info into the test
                // data and rebuilds its points from the new profile.
                InitilizeProfile(this.CalRecord.AsFoundData);
            }
        }

        /// <summary>
        /// 初始化被检设备Profile
        /// </summary>
        private void InitilizeUUTProfile()
        {
            this.CalRecord.AsFoundData.Profile = this.CalRecord.UUTInfo.DUTProfile;
            InitilizeProfile(this.CalRecord.AsFoundData);
        }

        /// <summary>
        /// 验证基本信息是否合法
        /// </summary>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            // The base result is the starting value; the checks below can only turn it false and
            // append further lines to errorMessage.
            result = base.ValidBaseInfo(ref errorMessage);
            ThermohygrometerDUTInfo uut = this.CalRecord.UUTInfo as ThermohygrometerDUTInfo;
            // Without thermohygrometer UUT info the remaining checks cannot run, so the method
            // returns false at once, even if the base validation passed.
            if (uut == null)
            {
                errorMessage += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_GAUGE") + Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
                return false;
            }
            // Each failed check appends a localized "field + must not be empty" line ending in
            // CRLF, so all problems are reported together. Example: empty name and Unknown
            // condition produce two lines and false.
            if (string.IsNullOrEmpty(uut.UUTName))
            {
                result = false;
                errorMessage += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            if (uut.ServiceCondition == ServiceConditionType.Unknown)
            {
                result = false;
                errorMessage += Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION") + Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "\r\n";
            }
            return result;
        }


        /// <summary>
        /// 初始化Profile中的参数设定信息
        /// </summary>
        protected override void InitilizeProfile(TestDataBase data)
        {
            // A null data argument leaves IsShowNoPassContent untouched; any other call hides the
            // no-pass remarks first.
            if (data == null) return;
            IsShowNoPassContent = false;
            var thTestData = data as ThermohygrometerTestData;
            if (thTestData != null)
            {
                // The secondary uncertainty strings are cleared because a reloaded profile makes
                // earlier results stale.
                if (this.CalRecord.UUTInfo is ThermohygrometerDUTInfo)
                {
                    (this.CalRecord.UUTInfo as ThermohygrometerDUTInfo).Uncertainty2 = string.Empty;
                    (this.CalRecord.UUTInfo as ThermohygrometerDUTInfo).EUncertainty2 = string.Empty;
                }
                // UUTInfo must be assigned before InitilizeProfile and
                // InitializeCollectionBinding, which build points and bindings from it.
                thTestData.UUTInfo = this.CalRecord.UUTInfo;
                thTestData.InitilizeProfile();
                thTestData.InitializeCollectionBinding();

            }
            // Receives null when the data is not thermohygrometer test data; the override in this
            // class is empty, so only derived overrides act on it.
            InitialBindingPressureData(thTestData);
        }
        #region Command
        /// <summary>
        /// 根据检测记录初始化当前UC
        /// </summary>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The base sets CalRecord from the record; everything below fills a brand-new
            // thermohygrometer record.
            base.InitializeCalibrationRecord(record);
            // A fresh, empty thermohygrometer profile; it is later passed to the As-Found test
            // data constructor.
            this.CalRecord.TestConfiguration.Profile = new ThermohygrometerCalibrationProfile();
            // The defaults in this block apply only when no previous calibration data exists for
            // this UUT type and configuration; otherwise the loaded values are kept.
            if (!base.GetLastTimeCalibrationData(this.CalRecord.UUTConfiguration.UUTTypeID, this.CalRecord.UUTConfiguration.ID))
            {
                this.CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.LabDevice>();
                this.CalRecord.UUTInfo.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                var dialInfo = this.CalRecord.UUTInfo as ThermohygrometerDUTInfo;
                this.CalRecord.UUTInfo.UUTName = string.Empty;
                this.CalRecord.UUTInfo.FactoryNo = string.Empty;
                if (this.ServiceConditionList != null && this.ServiceConditionList.Count > 0)
                {
                    // FirstOrDefault yields null when the global default condition's ID is not in
                    // the list.
                    dialInfo.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
                }
                dialInfo.TemperatureDataDigits = 2;
                dialInfo.HumidityDataDigits = 2;
                // Default ranges: -10 to 40 ℃ for temperature and 10 to 90 for humidity, with 2
                // decimal digits and fixed tolerances of 2 and 5.
                dialInfo.TemperatureMeasureRange = new TemperatureRange(-10, 40, Unit.Parse("℃"));
                dialInfo.HumidityMeasureRange = new HumidityRange(10, 90);
                dialInfo.FixedTemperatureToleranceValue = 2;
                dialInfo.FixedHumidityToleranceValue = 5;
                this.CalRecord.CalibrationInfo.MeasurementStandarList = new ObservableCollection<DomainModel.MeasurementStandardInfo>();
            }
            // The norm list is rebuilt from the UUT configuration on every new record, whether or
            // not previous data was found.
            this.CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < this.CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm norm = new SerializableIndustryNorm(this.CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                this.CalRecord.CalibrationInfo.IndustryNormList.Add(norm);
            }
            // The first norm becomes the record's norm code and name; with no norms configured
            // both keep their previous values.
            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            var uutInfo = this.CalRecord.UUTInfo as ThermohygrometerDUTInfo;
            // Applied on both paths, so the UUT's condition always ends as the global default
            // object, not the matching list instance chosen above.
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // The record number is derived from the calibration and UUT info already set above.
            this.SetRecordNo(this.CalRecord.CalibrationInfo, this.CalRecord.UUTInfo);

            this.CalRecord.CalibrationInfo.CertificateNo = "";
            // The interval must be initialised before the due date is computed;
            // CalIntervalValue.Value throws InvalidOperationException if the interval value is
            // still null.
            this.InitializeCalibrationInterval();
            this.CalRecord.CalibrationInfo.CalibrationDate = System.DateTime.Now;

            this.CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // Due date counts from the calibration date set to now above, using the interval value
            // and its date type.
            this.CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(this.CalRecord.CalibrationInfo.CalibrationDate, this.CalRecord.CalibrationInfo.CalIntervalValue.Value, this.CalRecord.CalibrationInfo.CalIntervalDateTypeObject);

            this.CalRecord.CalibrationInfo.VerificationDate = null;
            this.CalRecord.CalibrationInfo.ReceivedDate = this.CalRecord.UUTInfo.ReceivedDate;
            // Environment fields of CalibrationInfo are filled by the data-access layer.
            Cal2.DataAccess.GlobalDAO.GetEnvironmentInfo(this.CalRecord.CalibrationInfo);

            this.CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureTransmitter.WordsOfCertificate;
            this.CalRecord.CalibrationInfo.Verifier = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.FullName;
            // Audit and upload fields are cleared, since a new record has not been audited or
            // uploaded.
            this.CalRecord.CalibrationInfo.Auditor = null;
            this.CalRecord.CalibrationInfo.AuditStatus = null;
            this.CalRecord.CalibrationInfo.UploadStatus = null;
            this.CalRecord.CalibrationInfo.UploadDate = null;
            // The laboratory is the default one for the logged-in user, who is also recorded as
            // verifier.
            this.CalRecord.CalibrationInfo.LabInfo = Cal2.DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.NewUserID);
            // A copy of the configuration's item list, so later edits to the record's config do
            // not change the UUT configuration list.
            this.CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);
            // JJGCalibrationMode maps to Calibration; otherwise the record is a Verification.
            this.CalRecord.CalibrationInfo.BusinessType = this.CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;
            this.CalRecord.CalibrationInfo.CalFee = this.CalRecord.UUTInfo.CalFee;
            // The concrete test-data type comes from TestDataReflectionType and is built with the
            // UUT info, profile and item list; if it is not ThermohygrometerTestData the cast
            // gives null and the next line throws.
            this.CalRecord.AsFoundData = Activator.CreateInstance(TestDataReflectionType, new object[] { this.CalRecord.UUTInfo, this.CalRecord.TestConfiguration.Profile, this.CalRecord.UUTConfiguration.CalibrationItemList }) as ThermohygrometerTestData;
            this.CalRecord.AsFoundData.DataType = TestDataType.AsFound;
            // Commands are created last because they capture CalRecord and View; only this path
            // passes InitilizeUUTProfile as the UUT-edit callback.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, InitilizeUUTProfile);
            this.ManageUUTInfoCommand.MyViewWindow = this.MyViewWindow;
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, View);
            this.ManageLabInfoCommand.MyViewWindow = this.MyViewWindow;
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, this.View);
            this.ManageStandardCommand.MyViewWindow = this.MyViewWindow;
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, CalRecord.UUTConfiguration.UUTTypeID);
            ManageMeasurementStandarInfoCommand.MyViewWindow = this.MyViewWindow;
        }
        /// <summary>
        /// 根据检测记录初始化当前UC
        /// </summary>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // Opening an existing record; IsNew false also changes how InitialTestItem initialises
            // items.
            this.IsNew = false;
            this.CalRecord = record;
            // Records saved without a test configuration get a minimal one that wraps this record,
            // its UUT configuration and type, and a base profile.
            if (this.CalRecord.TestConfiguration == null)
            {
                this.CalRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
                this.CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { this.CalRecord };
                this.CalRecord.TestConfiguration.Configuration = this.CalRecord.UUTConfiguration;
                this.CalRecord.TestConfiguration.UUTType = this.CalRecord.UUTConfiguration.CurrentUUTType;
                this.CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // Records with an unknown business type are treated as verifications.
            if (this.CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow) this.CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            if (this.CalRecord.CalibrationInfo.IndustryNormList != null && this.CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                this.CalRecord.CalibrationInfo.IndustryNormCode = this.CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                this.CalRecord.CalibrationInfo.IndustryNormName = this.CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            var dialInfo = this.CalRecord.UUTInfo as ThermohygrometerDUTInfo;
            // Replaces the stored condition with the list instance that has the same ID, so the
            // selection control recognises it; the loop stops at the first match.
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (dialInfo.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    dialInfo.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // An Unknown condition falls back to the default; FirstOrDefault can still yield null
            // if the default's ID is absent.
            if (dialInfo.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                dialInfo.ServiceCondition = this.ServiceConditionList.Where(t => t.ID == GlobalParam.Instance.DefaultServiceCondition.ID).FirstOrDefault();
            // Stored test data needs its collection bindings rebuilt before the view uses it.
            if (this.CalRecord.AsFoundData != null)
            {
                (this.CalRecord.AsFoundData as Cal2.DomainModel.Calibration.TestData.Thermohygrometer.ThermohygrometerTestData).InitializeCollectionBinding();
            }
            if (!string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent)) IsShowNoPassContent = true;
            // No callback here, so editing the UUT info of an existing record does not reload the
            // profile.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(this._uiVisualizer, this.CalRecord, this.View, null);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(this._uiVisualizer, this.CalRecord, View);
            this.ManageStandardCommand = new ManageStandardCommandTM(this._uiVisualizer, this.CalRecord, View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            this.ManageMeasurementStandarInfoCommand = new ManageMeasurementStandardInfoCommandTM(_uiVisualizer, CalRecord, View, CalRecord.UUTConfiguration.UUTTypeID);
        }

        /// <summary>
        /// Bound through ActivateCommand when the view loads; adds nothing to the base behaviour.
        /// </summary>
        public override void FormLoad()
        {
            base.FormLoad();
        }

        /// <summary>
        /// After a temperature unit change every thermohygrometer data item recomputes its result;
        /// other test items are left untouched.
        /// </summary>
        public void SelectTemUnitChanged()
        {
            var data = (this.CalRecord.TestData as ThermohygrometerTestData).TestItems;
            foreach (TestItemBase item in data)
            {
                if (item is ThermohygroDataTestItemBase)
                {
                    (item as ThermohygroDataTestItemBase).InitializeTestResult();
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the data unchanged; initialAllInfo is ignored here.
        /// </summary>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            return data;
        }

        private void InitialTestItem(TestDataBase testdata)
        {
            if (testdata == null) return;
            var dialInfo = this.CalRecord.UUTInfo as ThermohygrometerDUTInfo;
            // Only items whose ServiceCondition equals the UUT's current one are passed on. The
            // comparison uses the == operator, not the ID matching used when records are opened.
            ObservableCollection<CalibrationItem> itemConfig = new ObservableCollection<CalibrationItem>();
            if (this.CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                // On first use the filtered items are stored as the record's config through a
                // binary serialize and deserialize round trip, which gives the record its own
                // copies separate from the UUT configuration.
                itemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
                this.CalRecord.CalibrationInfo.CalibrationItemConfig = SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(itemConfig)) as ObservableCollection<CalibrationItem>;
            }
            else
                itemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == dialInfo.ServiceCondition));
            var binddata = testdata as Cal2.DomainModel.Calibration.TestData.Thermohygrometer.ThermohygrometerTestData;
            if (binddata != null)
            {
                binddata.UUTInfo = dialInfo;
                // IsNew tells the test data whether to initialise items from scratch or from saved
                // values.
                binddata.InitialCalibrationItems(this.IsNew, itemConfig);
            }
        }

        /// <summary>
        /// No pressure binding is needed for thermohygrometers; this override does nothing.
        /// </summary>
        public override void InitialBindingPressureData(TestDataBase testData)
        {
        }

        public override bool Calculate(bool isShowMessage)
        {
            // Values are assigned into the test data before the completeness check so the check
            // sees current input.
            this.CalRecord.AsFoundData.AssignmentData();
            var IsFull = (this.CalRecord.AsFoundData as Cal2.DomainModel.Calibration.TestData.Thermohygrometer.ThermohygrometerTestData).ValidFullData();
            this.CalRecord.TestData.UUTInfo = this.CalRecord.UUTInfo;
            // The base calculation always runs, but its messages are suppressed when data is
            // incomplete. Example: isShowMessage true with missing readings calls the base with
            // false, shows one info box and returns false.
            bool flag = base.Calculate(IsFull == false ? false : isShowMessage);
            IsShowNoPassContent = false;
            // Incomplete data returns false even if the base calculation succeeded.
            if (!IsFull)
            {
                if (isShowMessage)
                {
                    Cal2.Wpf.ModuleBase.ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INCOMPLETE_DATA"));
                }
                return false;
            }
            else
            {
                // After a complete calculation the no-pass remarks are shown only when the base
                // produced content for them.
                if (!string.IsNullOrEmpty(this.CalRecord.CalibrationInfo.NoPassContent))
                {
                    IsShowNoPassContent = true;
                }
                return flag;
            }
        }

        /// <summary>
        /// Lets the user define humidity tolerance segments; any exception, including a failed cast
        /// of a non-thermohygrometer info, is handed to ExceptionHelper and not rethrown.
        /// </summary>
        protected virtual void CustomIndicatorTolerance(UUTBaseInfo uutInfo)
        {
            try
            {
                UUT uut = (uutInfo as ThermohygrometerDUTInfo).ConvertToUUT();
                HumiditySegmentToleranceViewModel viewModel = new HumiditySegmentToleranceViewModel(uut);
                // The result is applied only when the dialog returns true; false or null discards
                // the edits.
                var result = _uiVisualizer.ShowDialog("Cal2UI_BaseData_HumiditySegmentToleranceView", viewModel);
                if (result.HasValue && result.Value)
                {
                    // The new segment tolerance replaces any previous one on CalRecord.UUTInfo,
                    // not on the passed-in object.
                    SegmentTolerance segmentTolerance = new SegmentTolerance();
                    segmentTolerance.ToleranceItems = viewModel.ToleranceItems;
                    (this.CalRecord.UUTInfo as ThermohygrometerDUTInfo).SegmentTolerance = segmentTolerance;
                }
            }
            catch (Exception ex)
            {
                Cal2.Wpf.ModuleBase.ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 展现检测点默认值
        /// </summary>
        /// <param name="points">检测点</param>
        /// <param name="pointType">检测点类型</param>
        public void SetPointsDefualtValue(ObservableCollection<ThermohygrometerSetPointData> points, ThermohygroCalibrationPointType pointType, bool isSetUUT = true)
        {
            // Fills only values that are NaN; readings already entered are never overwritten, and
            // a null or empty list does nothing.
            if (points != null && points.Count > 0)
            {
                foreach (var item in points)
                {
                    #region 温度数据默认值
                    // Temperature defaults apply to both temperature and humidity points: NaN
                    // correction becomes 0 and NaN readings become the point's SetPoint. Example:
                    // SetPoint 25 with NaN readings gives readings of 25 and correction 0.
                    if (pointType == ThermohygroCalibrationPointType.TemperaturePoint || pointType == ThermohygroCalibrationPointType.HumidityPoint)
                    {
                        if (Double.IsNaN(item.StandardCorrectionValue.TemperatureValue.Value))
                        {
                            item.StandardCorrectionValue.TemperatureValue.Value = 0;
                        }
                        foreach (ThermohygrometerSetointValue standardReadingValue in item.StandardReadingValues)
                        {
                            if (Double.IsNaN(standardReadingValue.TemperatureValue.Value))
                            {
                                standardReadingValue.TemperatureValue.Value = item.SetPoint;
                            }
                        }
                        // With isSetUUT false only the standard side is filled and UUT readings
                        // stay NaN.
                        if (isSetUUT)
                        {
                            foreach (ThermohygrometerSetointValue uutReadingValue in item.UUTReadingValues)
                            {
                                if (Double.IsNaN(uutReadingValue.TemperatureValue.Value))
                                {
                                    uutReadingValue.TemperatureValue.Value = item.SetPoint;
                                }
                            }
                        }
                    }
                    #endregion

                    #region 湿度数据默认值
                    // Humidity defaults use HumiditySetPoint, for humidity and single-humidity
                    // points. Example: HumiditySetPoint 50 turns NaN humidity readings into 50.
                    if (pointType == ThermohygroCalibrationPointType.HumidityPoint || pointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                    {
                        if (Double.IsNaN(item.StandardCorrectionValue.HumidityValue.Value))
                        {
                            item.StandardCorrectionValue.HumidityValue.Value = 0;
                        }
                        foreach (ThermohygrometerSetointValue standardReadingValue in item.StandardReadingValues)
                        {
                            if (Double.IsNaN(standardReadingValue.HumidityValue.Value))
                            {
                                standardReadingValue.HumidityValue.Value = item.HumiditySetPoint;
                            }
                        }
                        if (isSetUUT)
                        {
                            foreach (ThermohygrometerSetointValue uutReadingValue in item.UUTReadingValues)
                            {
                                if (Double.IsNaN(uutReadingValue.HumidityValue.Value))
                                {
                                    uutReadingValue.HumidityValue.Value = item.HumiditySetPoint;
                                }
                            }
                        }
                    }
                    #endregion

                    #region 露点数据默认值
                    // Dew point values default to SetPoint, the same field used for temperature,
                    // and only for dew point points.
                    if (pointType == ThermohygroCalibrationPointType.DewpointPoint)
                    {
                        if (Double.IsNaN(item.StandardCorrectionValue.DewPointTemperature.Value))
                        {
                            item.StandardCorrectionValue.DewPointTemperature.Value = 0;
                        }
                        foreach (ThermohygrometerSetointValue standardReadingValue in item.StandardReadingValues)
                        {
                            if (Double.IsNaN(standardReadingValue.DewPointTemperature.Value))
                            {
                                standardReadingValue.DewPointTemperature.Value = item.SetPoint;
                            }
                        }
                        if (isSetUUT)
                        {
                            foreach (ThermohygrometerSetointValue uutReadingValue in item.UUTReadingValues)
                            {
                                if (Double.IsNaN(uutReadingValue.DewPointTemperature.Value))
                                {
                                    uutReadingValue.DewPointTemperature.Value = item.SetPoint;
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// Resets every calculated and read value of each point to NaN, the empty marker that
        /// SetPointsDefualtValue later fills; a null list is treated as empty.
        /// </summary>
        public void InitialPoints(ObservableCollection<ThermohygrometerSetPointData> points, ThermohygroCalibrationPointType pointType)
        {
            foreach (ThermohygrometerSetPointData item in points ?? new ObservableCollection<ThermohygrometerSetPointData>())
            {
                item.StandardActualValue.Initial(Double.NaN);
                item.StandardAverageReadingValue.Initial(Double.NaN);
                item.StandardCorrectionValue.Initial(Double.NaN);
                item.UUTAverageReadingValue.Initial(Double.NaN);
                // Temperature tolerance and error are cleared for every point type, humidity ones
                // only for humidity and single-humidity points.
                item.Tolerance.ClearValue();
                item.IndicationError = Double.NaN;
                if (pointType == ThermohygroCalibrationPointType.HumidityPoint || pointType == ThermohygroCalibrationPointType.SingleHumidityPoint)
                {
                    item.HumidityTolerance.ClearValue();
                    item.HumidityIndicationError = Double.NaN;
                }
                foreach (ThermohygrometerSetointValue standardReadingValue in item.StandardReadingValues)
                {
                    standardReadingValue.Initial(Double.NaN);
                }
                foreach (ThermohygrometerSetointValue uutReadingValue in item.UUTReadingValues)
                {
                    uutReadingValue.Initial(Double.NaN);
                }
            }
        }

        /// <summary>
        /// Builds the uncertainty items for the instrument type; the title argument is not used.
        /// </summary>
        public override void ShowUncertianty(string title = "")
        {
            UncertaintyPreviewViewModel viewModel = new UncertaintyPreviewViewModel();
            // The first indication test item is used and must exist, since its flag is set on the
            // next line.
            var indicationError = (this.CalRecord.TestData as ThermohygrometerTestData).TestItems.FirstOrDefault(t => t is IndicationTestItemBase) as IndicationTestItemBase;
            indicationError.IsTemperatureDataInHumidity = false;
            // Dew point meters get only the indication error record; sensors only the humidity
            // one; every other type gets both.
            if (this.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
            {
                var indicationErrorUncRecord = Cal2.Wpf.Business.Uncertainty.TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, Cal2.DomainModel.UncertaintyCalibrationItemType.IndicationError);
                // A record is added only when one is returned and its profile has at least one set
                // point.
                if (indicationErrorUncRecord != null && indicationErrorUncRecord.Profile.SetPoints.Count > 0)
                {
                    viewModel.CalItemTypeList.Add(DomainModel.UncertaintyCalibrationItemType.IndicationError);
                    viewModel.UncertaintyEvaluationRecordDic.Add(DomainModel.UncertaintyCalibrationItemType.IndicationError, indicationErrorUncRecord);
                }
            }
            else if (this.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.TH_SENSOR)
            {
                var uncRecord = Cal2.Wpf.Business.Uncertainty.TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, Cal2.DomainModel.UncertaintyCalibrationItemType.IndicationErrorOfHumidity);
                if (uncRecord != null && uncRecord.Profile.SetPoints.Count > 0)
                {
                    viewModel.CalItemTypeList.Add(DomainModel.UncertaintyCalibrationItemType.IndicationErrorOfHumidity);
                    viewModel.UncertaintyEvaluationRecordDic.Add(DomainModel.UncertaintyCalibrationItemType.IndicationErrorOfHumidity, uncRecord);
                }
            }
            else
            {
                // Every type except mechanical, on this branch, marks temperature data as carried
                // in the humidity item.
                if (this.CalRecord.UUTInfo.UUTType.UUTTypeID != UUTTypeConstant.TH_MECHANICAL)
                    indicationError.IsTemperatureDataInHumidity = true;
                var indicationErrorUncRecord = Cal2.Wpf.Business.Uncertainty.TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, Cal2.DomainModel.UncertaintyCalibrationItemType.IndicationError);
                if (indicationErrorUncRecord != null && indicationErrorUncRecord.Profile.SetPoints.Count > 0)
                {
                    viewModel.CalItemTypeList.Add(DomainModel.UncertaintyCalibrationItemType.IndicationError);
                    viewModel.UncertaintyEvaluationRecordDic.Add(DomainModel.UncertaintyCalibrationItemType.IndicationError, indicationErrorUncRecord);
                }
                var humidityUncRecord = Cal2.Wpf.Business.Uncertainty.TemperatureMeasuringUncertaintyBAO.GetUncertaintyCalRecord(this.CalRecord, Cal2.DomainModel.UncertaintyCalibrationItemType.IndicationErrorOfHumidity);
                if (humidityUncRecord != null && humidityUncRecord.Profile.SetPoints.Count > 0)
                {
                    viewModel.CalItemTypeList.Add(DomainModel.UncertaintyCalibrationItemType.IndicationErrorOfHumidity);
                    viewModel.UncertaintyEvaluationRecordDic.Add(DomainModel.UncertaintyCalibrationItemType.IndicationErrorOfHumidity, humidityUncRecord);
                }
            }
            // The dialog opens only when the view model ends up with a selected item type and an
            // evaluation record.
            viewModel.InitializeEvaluationRecord();
            if (viewModel.SelectedCalItemType != null && viewModel.EvaluationRecord != null)
            {
                _uiVisualizer.ShowDialog("CalUI_UncertaintyPreviewView", viewModel);
            }
        }
    }
}
