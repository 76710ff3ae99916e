/*
 * This is the view model for the pressure-controller calibration data form (JJG1107-2015). MEF
 * exports it under a name string with a non-shared creation policy, so each request gets its own
 * instance. A new record goes through InitializeCalibrationRecord and an existing one through
 * CreateByCalibrationRecord. Both fill CalRecord, point the UUT info's accuracy, service condition
 * and sensor type at entries of the option lists held here, and build the four manage commands.
 * FormLoad, run by ActivateCommand, repeats that re-pointing and then InitialTestItem decides, per
 * test item, whether it is shown and tested. Selection-change commands either re-run
 * InitialTestItem or, for new records only, rebuild the test data through InitializeData,
 * InitializeProfile and InitilizeProfile, while Degrade and CancelDegrade share the
 * OriginalAccuracy slot to step the grade down and back.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Linq;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using System.ComponentModel.Composition;
using Cal2.Util;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;

using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business.Helper;
using Cal2.DataAccess;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Wpf.Business.Base;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Device.Interfaces;
using Cal2.Core;
using Cal2.Wpf.Modules.DataCenter.ViewModels;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ViewModels
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 压力控制器（JJG1107-2015）数据程序。
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_JJG1107_2015_KZQDataProgramViewModel")]
    public class JJG1107_2015_KZQDataProgramViewModel : DataProgramViewModelBase
    {
        #region Fields

        /// <summary>
        /// Name of the view this view model drives; it is set once in the constructor and only
        /// exposed read-only through View.
        /// </summary>
        string _View;
        string _Title;
        /// <summary>
        /// The four manage command holders are replaced whenever a record is created or loaded,
        /// because each one is constructed with the CalRecord that is current at that moment.
        /// </summary>
        ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        ManageStandardCommandTM _ManageStandardCommand;
        ManageLabInfoCommandTM _ManageLabInfoCommand;
        ManageTestDataCommandTM _ManageTestDataCommand;
        /// <summary>
        /// Option lists bound to the view's selectors; several UUT info properties are reassigned
        /// to entries of these lists so that a selector can find its current item among them.
        /// </summary>
        string[] _UUTRangeUnit;
        List<ServiceConditionType> _ServiceConditionList;
        ObservableCollection<PressureAccuracy> _AccuracyList;
        ObservableCollection<string> _WorkMediumList;
        List<PressureSensorType> _PressureSensorTypeList;
        ObservableCollection<double> _ResolutionList;
        List<SensorLinearType> _SensorLinearTypeList;
        List<SensorWorkLine> _SensorWorkLineList;
        List<ElectricSignalUnit> _OutputSignalUnitList;
        /// <summary>
        /// These two flags drive the no-pass section: Calculate sets both from the stored no-pass
        /// text, and InitilizeProfile clears the expander.
        /// </summary>
        bool _IsShowNoPassContent;
        bool _IsShowNoPassExpander;
        /// <summary>
        /// Visibility of the four visual check sections, set by InitialTestItem according to
        /// whether each item is configured for testing.
        /// </summary>
        System.Windows.Visibility _IsShowApperanceCheck;
        System.Windows.Visibility _IsShowTightness;
        System.Windows.Visibility _IsShowInsulationResistance;
        System.Windows.Visibility _IsShowInsulationStrength;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the view name fixed in the constructor; there is no setter, so it never changes
        /// for an instance.
        /// </summary>
        public override string View { get { return _View; } }
        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue(ref _Title, value, () => Title);
            }
        }
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set
            {
                SetPropertyValue(ref _ManageUUTInfoCommand, value, () => ManageUUTInfoCommand);
            }
        }
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set { SetPropertyValue(ref _ManageStandardCommand, value, () => ManageStandardCommand); }
        }
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set { SetPropertyValue(ref _ManageLabInfoCommand, value, () => ManageLabInfoCommand); }
        }
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set { SetPropertyValue(ref _ManageTestDataCommand, value, () => ManageTestDataCommand); }
        }
        /// <summary>
        /// Unit names from PressureUnit offered for the range unit selector; filled once in the
        /// constructor.
        /// </summary>
        public string[] UUTRangeUnit { get { return _UUTRangeUnit; } set { SetPropertyValue(ref _UUTRangeUnit, value, () => UUTRangeUnit); } }
        public List<ServiceConditionType> ServiceConditionList
        {
            get { return _ServiceConditionList; }
            set { SetPropertyValue(ref _ServiceConditionList, value, () => ServiceConditionList); }
        }
        /// <summary>
        /// InitializeAccuracyList replaces this collection wholesale, and CreateByCalibrationRecord
        /// may append one extra entry for a stored grade that is missing from the global list.
        /// </summary>
        public ObservableCollection<PressureAccuracy> AccuracyList
        {
            get { return _AccuracyList; }
            set { SetPropertyValue(ref _AccuracyList, value, () => AccuracyList); }
        }
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set
            {
                SetPropertyValue(ref _WorkMediumList, value, () => WorkMediumList);
            }
        }
        public List<PressureSensorType> PressureSensorTypeList
        {
            get { return _PressureSensorTypeList; }
            set { SetPropertyValue(ref _PressureSensorTypeList, value, () => PressureSensorTypeList); }
        }
        /// <summary>
        /// Fixed decimal steps offered as UUT resolutions; the chosen value sets the number of
        /// decimal digits of the test data.
        /// </summary>
        public ObservableCollection<double> ResolutionList
        {
            get { return _ResolutionList; }
            set { SetPropertyValue(ref _ResolutionList, value, () => ResolutionList); }
        }
        public List<SensorLinearType> SensorLinearTypeList
        {
            get { return _SensorLinearTypeList; }
            set { SetPropertyValue(ref _SensorLinearTypeList, value, () => SensorLinearTypeList); }
        }
        public List<SensorWorkLine> SensorWorkLineList
        {
            get { return _SensorWorkLineList; }
            set { SetPropertyValue(ref _SensorWorkLineList, value, () => SensorWorkLineList); }
        }
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList); }
        }
        public bool IsShowNoPassContent
        {
            get { return _IsShowNoPassContent; }

            set { SetPropertyValue(ref _IsShowNoPassContent, value, () => IsShowNoPassContent); }
        }
        public bool IsShowNoPassExpander
        {
            get { return _IsShowNoPassExpander; }

            set { SetPropertyValue(ref _IsShowNoPassExpander, value, () => IsShowNoPassExpander); }
        }

        /// <summary>
        /// Visible only when the appearance check is configured as in calibration; the four text
        /// properties below are the fixed criteria shown in that section.
        /// </summary>
        public System.Windows.Visibility IsShowApperanceCheck
        {
            get { return _IsShowApperanceCheck; }

            set { SetPropertyValue(ref _IsShowApperanceCheck, value, () => IsShowApperanceCheck); }
        }
        /// <summary>
        /// 外观检查信息内容  1/4
        /// </summary>
        public string ApperanceCheckMsgFirstItem
        {
            get
            {
                return "新制造的压力发生器的结构应坚固，开关、按钮等功能键及接（插）件应完好牢固。\r\n使用中和修理后的压力发生器不应有影响其计量性能的缺损。";
            }
        }
        /// <summary>
        /// 外观检查信息内容  2/4
        /// </summary>
        public string ApperanceCheckMsgSecondItem
        {
            get
            {
                return "压力发生器的铭牌上或适当位置上应标明产品名称、型号、规格、测量\r\n范围、准确度等级、制造单位（商标）、出厂编号等信息，并清晰可辨。";
            }
        }
        /// <summary>
        /// 外观检查信息内容  3/4
        /// </summary>
        public string ApperanceCheckMsgThirdItem
        {
            get
            {
                return "数字显示应笔画齐全，不应出现缺笔画的现象。";
            }
        }
        /// <summary>
        /// 外观检查信息内容  4/4
        /// </summary>
        public string ApperanceCheckMsgFourthItem
        {
            get
            {
                return "应可设置压力的法定计量单位或其倍数单位，如Pa、kPa、MPa等。";
            }
        }

        /// <summary>
        /// Shown or collapsed by InitialTestItem from the Tightness item; TightnessMsgItem below
        /// supplies the fixed criterion text for that section.
        /// </summary>
        public System.Windows.Visibility IsShowTightness
        {
            get { return _IsShowTightness; }

            set { SetPropertyValue(ref _IsShowTightness, value, () => IsShowTightness); }
        }

        /// <summary>
        /// 密封性项目测试显示信息
        /// </summary>
        public string TightnessMsgItem
        {
            get
            {
                return "5 min压力下降值不超过试验压力的1%。 ";
            }
        }


        /// <summary>
        /// Shown or collapsed by InitialTestItem from the InsulationResistance item; its text comes
        /// from InsulationResistanceMsgItem.
        /// </summary>
        public System.Windows.Visibility IsShowInsulationResistance
        {
            get { return _IsShowInsulationResistance; }

            set { SetPropertyValue(ref _IsShowInsulationResistance, value, () => IsShowInsulationResistance); }
        }

        /// <summary>
        /// 绝缘电阻项目测试显示信息
        /// </summary>
        public string InsulationResistanceMsgItem
        {
            get
            {
                return "压力发生器电源端子对机壳之间的绝缘电阻不低于20 MΩ。";
            }
        }

        /// <summary>
        /// Shown or collapsed by InitialTestItem from the InsulationStrength item; its text comes
        /// from InsulationStrengthMsgItem.
        /// </summary>
        public System.Windows.Visibility IsShowInsulationStrength
        {
            get { return _IsShowInsulationStrength; }

            set { SetPropertyValue(ref _IsShowInsulationStrength, value, () => IsShowInsulationStrength); }
        }

        /// <summary>
        /// 绝缘强度项目测试显示信息
        /// </summary>
        public string InsulationStrengthMsgItem
        {
            get
            {
                return "压力发生器各组端子（包括外壳）之间施加规定的频率50 Hz的试验电压，历时1 min应无击穿和飞弧现象。";
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Bound to the view's activation, so it runs FormLoad.
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// The sensor type only affects whether zero shift is tested, so this command only re-runs
        /// InitialTestItem and does not rebuild data.
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Each of these commands maps to a handler at the end of the class: the range, unit,
        /// resolution and accuracy handlers refresh test data, and the others only recompute test
        /// item states.
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }
        public IDelegateCommand ServiceConditionSelectionChangedCommand { get; private set; }
        public IDelegateCommand RangeTextChangedCommand { get; private set; }
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        #endregion

        public JJG1107_2015_KZQDataProgramViewModel()
        {
            // MEF fills the imported _uiVisualizer after the constructor runs, so this null is
            // replaced once the part is composed; the manage commands receive whatever value the
            // field holds when they are built.
            _uiVisualizer = null;
            this._View = "Cal2UI_PressureDataProgram_JJG1107_2015_KZQDataProgramView";
            this.ActivateCommand = new DelegateCommand(FormLoad);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            ServiceConditionSelectionChangedCommand = new DelegateCommand(ServiceConditionSelectionChanged);
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);

            // The option lists are filled here, before any record is loaded, because both record
            // setup methods index into them with [0] and match values against them.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();
            ServiceConditionList = ServiceConditionType.GetServiceConditionType();
            // Six steps from 1 down to 0.00001; the default resolution of 0.0001 given to new
            // records is one of them.
            ResolutionList = new ObservableCollection<double> { 1, 0.1, 0.01, 0.001, 0.0001, 0.00001 };

            WorkMediumList = WorkMediumHelper.GetPressureControllerData();

            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();

            // AccuracyList gets one VerificationLevel entry for each full-scale percentage in the
            // global pressure controller settings.
            InitializeAccuracyList();
        }
        [Import]
        private IUIVisualizer _uiVisualizer;

        public override void InitializeCalibrationRecord(Cal2.DomainModel.Calibration.CalibrationRecord record)
        {
            base.InitializeCalibrationRecord(record);
            // A fresh controller info replaces whatever UUT info the record carried. The as-found
            // data is then built around it, using the profile of the record's test configuration
            // and the global accuracy grades.
            CalRecord.UUTInfo = new PressureControllerInfo();

            CalRecord.AsFoundData = new JJG1107_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureController.Accuracy);
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            // When GetLastTimeCalibrationData returns true, the defaults below are skipped.
            // Otherwise new records get an empty name and factory number, the default service
            // condition, the first accuracy, medium and sensor type, a resolution of 0.0001 and a
            // range of 0 to 100 kPa.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {

                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

                CalRecord.UUTInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.UUTInfo.UUTName = string.Empty;
                CalRecord.UUTInfo.FactoryNo = string.Empty;
                PressureControllerInfo ipi = CalRecord.UUTInfo as PressureControllerInfo;
                if (this.ServiceConditionList != null && this.ServiceConditionList.Count > 0)
                {
                    // FirstOrDefault leaves ServiceCondition null if the global default
                    // condition's ID is not in the list.
                    ipi.ServiceCondition = (from t in ServiceConditionList where t.ID == GlobalParam.Instance.DefaultServiceCondition.ID select t).FirstOrDefault();
                }
                if (AccuracyList != null && AccuracyList.Count > 0)
                {
                    ipi.Accuracy = AccuracyList[0];
                }
                if (WorkMediumList != null && WorkMediumList.Count > 0)
                {
                    ipi.WorkMeidum = WorkMediumList[0];
                }
                if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
                {
                    ipi.SensorType = PressureSensorTypeList[0];
                }
                ipi.Resolution = 0.0001;

                ipi.Range.Down.P = 0d;
                ipi.Range.Down.Unit = PressureUnit.kPa;
                ipi.Range.Up.P = 100d;
                ipi.Range.Up.Unit = PressureUnit.kPa;
                // The range unit follows the lower bound's unit, which is kPa here.
                ipi.Range.Unit = ipi.Range.Down.Unit;
            }

            // Any earlier degrade is dropped: a new record starts with no original accuracy to
            // restore.
            PressureControllerInfo pci = CalRecord.UUTInfo as PressureControllerInfo;
            pci.OriginalAccuracy = null;

            // Industry norms are copied from the UUT configuration into serializable wrappers, and
            // the first one supplies the norm code and name shown on the record.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                SerializableIndustryNorm tem = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(tem);
            }
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            PressureControllerInfo psi = CalRecord.UUTInfo as PressureControllerInfo;
            InitializeAccuracyList();
            // An empty medium falls back to the first medium; WorkMediumList is indexed directly
            // here, so it must not be empty.
            if (string.IsNullOrEmpty(psi.WorkMeidum))
                psi.WorkMeidum = WorkMediumList[0];
            // InitializeAccuracyList just created new entry objects, so the accuracy is matched
            // again by FSPercent. If no entry matches, the first entry is used: a stored 0.2
            // against a list of 0.05 and 0.1 ends up as 0.05. With an empty list the value is left
            // unchanged.
            if (psi.Accuracy != null)
            {
                psi.Accuracy = AccuracyList == null || AccuracyList.Count <= 0 ? psi.Accuracy : AccuracyList.Where(t => t.FSPercent == psi.Accuracy.FSPercent).FirstOrDefault();
            }
            if (psi.Accuracy == null)
            {
                psi.Accuracy = AccuracyList == null || AccuracyList.Count <= 0 ? psi.Accuracy : AccuracyList[0];
            }
            // The service condition is always reset to the global default object itself, not to
            // the matching list entry; FormLoad later swaps in the list entry with the same ID.
            psi.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // Record numbers come from the serial number table unless the user plugin profile
            // enables its own numbering. A missing serial number leaves the record number empty.
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                this.SerialNumber = SerialNumberDAO.GetUUTRecordNo(this.CalRecord.UUTConfiguration.CurrentUUTType.ClassID, this.CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, this.CalRecord.UUTInfo.UUTName, true);

                if (this.SerialNumber != null)
                    CalRecord.CalibrationInfo.RecordNo = this.SerialNumber.CurrentSerialNumberString;
                else
                    CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
                CalRecord.CalibrationInfo.RecordNo = UserPlugin.UserPluginHelper.GetRecordNo(this.CalRecord.UUTConfiguration.CurrentUUTType);

            // Certificate fields are reset for a new record. The due date is derived from today's
            // date plus the dial pressure gauge interval settings, so CalIntervalValue must have a
            // value for .Value to succeed.
            CalRecord.CalibrationInfo.CertificateNo = "";
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;
            CalRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;
            CalRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value, CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
            CalRecord.CalibrationInfo.VerificationDate = null;
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            // The DAO reads the environment values directly into CalibrationInfo.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            CalRecord.CalibrationInfo.WordsOfCertificate = GlobalParam.Instance.PressureController.WordsOfCertificate;
            // The logged-in user becomes the verifier, while audit and upload state start empty.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null;
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;
            CalRecord.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
            // CalibrationItemConfig receives the full configured item list here, so
            // InitialTestItem later filters this copy by service condition instead of building and
            // storing its own.
            CalRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(this.CalRecord.UUTConfiguration.CalibrationItemList);
            CalRecord.CalibrationInfo.BusinessType = CalRecord.JJGCalibrationMode ? BusinessType.Calibration : BusinessType.Verification;

            // Rebuilt with initialAllInfo true. This replaces the as-found data created above with
            // one based on the profile from InitializeProfile, and runs InitialTestItem on it.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);
            // The commands are created last so they receive the fully set-up CalRecord.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWPRESSURECONTROLLERCALRECORD");

        }

        public override void CreateByCalibrationRecord(Cal2.DomainModel.Calibration.CalibrationRecord record)
        {
            // This path edits an existing record. With IsNew false, InitialTestItem keeps stored
            // Pass/UnPass verdicts and RedoInitializeTestData does nothing.
            IsNew = false;
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITPRESSURECONTROLLERCALRECORD");
            this.CalRecord = record;
            // Records without a test configuration get a minimal one that points back at this
            // record and its UUT configuration, with an empty base profile.
            if (this.CalRecord.TestConfiguration == null)
            {
                CalRecord.TestConfiguration = new DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();

                CalRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<DomainModel.Calibration.CalibrationRecord> { CalRecord };
                CalRecord.TestConfiguration.Configuration = CalRecord.UUTConfiguration;
                CalRecord.TestConfiguration.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                CalRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            }
            // Records saved with an unknown business type are treated as verification.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Unknow)
                CalRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }
            PressureControllerInfo pi = (CalRecord.UUTInfo as PressureControllerInfo);
            // If the stored full-scale percentage is no longer in the global grade list, an extra
            // VerificationLevel entry is appended so the stored grade stays selectable.
            // pi.Accuracy must not be null at this point.
            if (!GlobalParam.Instance.PressureController.Accuracy.AccuracyList.Contains(pi.Accuracy.FSPercent))
            {
                PressureAccuracy temp = new PressureAccuracy();
                temp.FSPercent = pi.Accuracy.FSPercent;
                temp.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(temp);
            }

            // Unit objects are restored from their stored unit strings, and the range unit follows
            // the lower bound.
            pi.Range.Down.Unit = Cal2.MetrologyBase.Unit.GetUnit(pi.Range.Down.SUnit);

            pi.Range.Up.Unit = Cal2.MetrologyBase.Unit.GetUnit(pi.Range.Up.SUnit);
            pi.Range.Unit = pi.Range.Down.Unit;
            // Each of these loops swaps the stored object for the list entry with the same key
            // (FSPercent, service condition ID or sensor type ID), so the selectors bound to those
            // lists show it. An unmatched value is left as stored.
            for (int i = 0; i < AccuracyList.Count; i++)
            {
                if (pi.Accuracy.FSPercent == AccuracyList[i].FSPercent)
                {
                    pi.Accuracy = AccuracyList[i];
                    break;
                }
            }
            for (int i = 0; i < ServiceConditionList.Count; i++)
            {
                if (pi.ServiceCondition.ID == ServiceConditionList[i].ID)
                {
                    pi.ServiceCondition = ServiceConditionList[i];
                    break;
                }
            }
            // A service condition still equal to Unknown is replaced by the list entry matching
            // the global default ID, or by null if none matches.
            if (pi.ServiceCondition == ServiceConditionType.Unknown && ServiceConditionList != null)
                pi.ServiceCondition = (from t in ServiceConditionList where t.ID == GlobalParam.Instance.DefaultServiceCondition.ID select t).FirstOrDefault();

            if (string.IsNullOrEmpty(pi.WorkMeidum)) pi.WorkMeidum = WorkMediumList[0];
            // A stored original accuracy means Degrade had changed the grade, so the
            // cancel-degrade option is shown.
            if (pi.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }
            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (pi.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    pi.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            // Loaded test data is linked to this record's UUT info object, and IsCalculation is
            // set when either data set exists.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.UUTInfo = this.CalRecord.UUTInfo;
                this.CalRecord.CalibrationInfo.IsCalculation = true;
            }
            // Stored no-pass text opens that section.
            if (!string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent))
                IsShowNoPassContent = true;
            // The commands are rebuilt against the loaded record.
            this.ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, this.View);
            this.ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        public override void FormLoad()
        {
            PressureControllerInfo pti = CalRecord.UUTInfo as PressureControllerInfo;

            // Both data sets get the current global accuracy grades, and the HasValue flags tell
            // the view which data sets exist.
            if (this.CalRecord.AsFoundData != null)
            {
                this.CalRecord.AsFoundData.AccuracyGrades = GlobalParam.Instance.PressureController.Accuracy;
                IsAsFoundDataHasValue = true;
            }
            else
                IsAsFoundDataHasValue = false;

            if (this.CalRecord.AsLeftData != null)
            {
                this.CalRecord.AsLeftData.AccuracyGrades = GlobalParam.Instance.PressureController.Accuracy;
                IsAsLeftDataHasValue = true;
            }
            else
                IsAsLeftDataHasValue = false;

            // The UUT info's selections are re-pointed at list entries by key, and any value with
            // no match becomes null. The first three lookups dereference the current value, so
            // those must not be null on entry.
            if (pti != null)
            {
                pti.ServiceCondition = (from t in ServiceConditionList where t.ID == pti.ServiceCondition.ID select t).FirstOrDefault();
                pti.Accuracy = (from t in AccuracyList where t.FSPercent == pti.Accuracy.FSPercent select t).FirstOrDefault();
                pti.SensorType = (from t in PressureSensorTypeList where t.TypeID == pti.SensorType.TypeID select t).FirstOrDefault();
                pti.WorkMeidum = (from t in WorkMediumList where t == pti.WorkMeidum select t).FirstOrDefault();
            }
            // Test item states are set after the base load, for both data sets; InitialTestItem
            // skips a null one.
            base.FormLoad();
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        public override bool Calculate(bool isShowMessage)
        {
            var isSuccess = base.Calculate(isShowMessage);

            if (isSuccess)
            {
                // The no-pass section is shown when there is stored no-pass text or when it is
                // being edited, and hidden otherwise.
                IsShowNoPassExpander = !string.IsNullOrEmpty(CalRecord.CalibrationInfo.NoPassContent) || IsEditNoPassContent;
                IsShowNoPassContent = IsShowNoPassExpander;

                JJG1107_2015_TestData jjg1107_2015_TestData;
                // As-left data takes precedence when present. The degrade option is offered only
                // when the chosen data set does not pass its calculation.
                if (CalRecord.AsLeftData != null)
                {
                    jjg1107_2015_TestData = CalRecord.AsLeftData as JJG1107_2015_TestData;
                }
                else
                {
                    jjg1107_2015_TestData = CalRecord.AsFoundData as JJG1107_2015_TestData;
                }

                IsShowDegrade = !jjg1107_2015_TestData.GetIsDataCalcPass();
            }
            return isSuccess;
        }

        public override void Degrade()
        {
            PressureControllerInfo pi = CalRecord.UUTInfo as PressureControllerInfo;
            // The current grade is saved here so CancelDegradeNotSave can restore it.
            pi.OriginalAccuracy = pi.Accuracy;
            // This loop steps down the accuracy list one entry per iteration, recalculating each
            // time, and stops at the first grade that passes. With a list of 0.05, 0.1, 0.2 and
            // grade 0.05, i=0 moves to 0.1 and recalculates; if that still fails, i=1 moves to
            // 0.2. The last index is excluded because no entry follows it.
            for (int i = 0; i < AccuracyList.Count - 1; i++)
            {
                if (pi.Accuracy == AccuracyList[i])
                {
                    pi.Accuracy = AccuracyList[i + 1];
                }
                Calculate(false);
                if (!IsShowDegrade)
                {
                    IsShowCancelDegrade = true;
                    // The user is asked to confirm the passing grade. Declining restores the
                    // original grade and recalculates; accepting keeps the new grade and hides the
                    // degrade option.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pi.Accuracy)) != MessageBoxResult.Yes)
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
            // Reached when no lower grade in the list passes; the original grade is restored and
            // recalculated.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        public override void CancelDegrade()
        {
            // The grade is restored and recalculated before the base cancel runs.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Puts back the grade saved by Degrade, clears the saved slot, hides the cancel option and
        /// recalculates; nothing is stored to the database here.
        /// </summary>
        void CancelDegradeNotSave()
        {
            PressureControllerInfo pi = CalRecord.UUTInfo as PressureControllerInfo;
            pi.Accuracy = pi.OriginalAccuracy;
            pi.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        public override void NewCalibration()
        {
            base.NewCalibration();
            IsShowNoPassExpander = false;
            // After the base reset, the no-pass section is hidden and the calibration mode follows
            // the global setting.
            CalRecord.JJGCalibrationMode = GlobalParam.Instance.IsCalibrationMode;
        }

        public override void NewCalibrationProfile()
        {
            // Nothing happens without test data or UUT info.
            if (CalRecord.TestData == null) return;

            // The helper works on a clone of the current profile, so the existing profile is
            // untouched if it is not accepted.
            CalibrationProfileBase profile = CalRecord.TestData.Profile.Clone() as PressureControllerCalibrationProfile;

            if (CalRecord.UUTInfo == null) return;

            UUT uut = CalRecord.UUTInfo.ConvertToUUT();
            UUTCalProfileHelper helper = new UUTCalProfileHelper(uut, profile, true);
            // IsOK false means no new profile was accepted, so the data stays as it was.
            if (!helper.IsOK) return;

            profile = helper.Profile;

            // Calculation results are marked stale, and both data sets receive the same new
            // profile and are reinitialized from it.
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

        void InitializeAccuracyList()
        {
            // A new collection is assigned rather than the old one being cleared, so bindings see
            // a property change. Because the entries are new objects, anything pointing at an old
            // entry must be matched again by FSPercent.
            AccuracyList = new ObservableCollection<PressureAccuracy>();
            var accuracysTem = GlobalParam.Instance.PressureController.Accuracy.AccuracyList.ToArray();
            for (int i = 0; i < accuracysTem.Length; i++)
            {
                PressureAccuracy temp = new PressureAccuracy();
                temp.FSPercent = accuracysTem[i];
                temp.Type = AccuracyType.VerificationLevel;
                AccuracyList.Add(temp);
            }
        }
        public override TestDataBase InitializeData(Cal2.DomainModel.Calibration.TestData.TestDataBase data, bool initialAllInfo)
        {
            PressureControllerInfo pInfo = CalRecord.UUTInfo as PressureControllerInfo;
            // The configuration profile is refreshed from the UUT info even when data is null; in
            // that case nothing else happens and null is returned.
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            if (data != null)
            {
                // DataType is read before data may be replaced, so a rebuilt object keeps its
                // as-found or as-left role.
                TestDataType dataType = data.DataType;
                if (initialAllInfo)
                {
                    data = new JJG1107_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureController.Accuracy) as Cal2.DomainModel.Calibration.TestData.TestDataBase;
                }
                data.DataType = dataType;

                // Reference values carry one more decimal digit than UUT readings: if
                // GetDataDigits yields 4 for a resolution of 0.0001, the reference digits are 5.
                data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
                data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;

                data.AccuracyGrades = GlobalParam.Instance.PressureController.Accuracy;

                data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

                // Only the full path clears zero shift, rebinds the profile and resets test items.
                // The partial path, used for resolution, unit and accuracy changes, keeps the data
                // object and its readings.
                if (initialAllInfo)
                {
                    (data as JJG1107_2015_TestData).ClearZeroShift();
                    data.Profile = CalRecord.TestConfiguration.Profile;
                    InitilizeProfile(data);

                    //初始化检定项目
                    InitialTestItem(data);
                }
            }
            return data;
        }

        public override TestDataBase NewTestData(TestDataType dataType)
        {
            // These are the same steps as the full path of InitializeData, applied to a brand-new
            // data set of the requested type.
            PressureControllerInfo pInfo = CalRecord.UUTInfo as PressureControllerInfo;
            CalRecord.TestConfiguration.Profile = InitializeProfile(pInfo);
            Cal2.DomainModel.Calibration.TestData.TestDataBase testData = new JJG1107_2015_TestData(CalRecord.UUTInfo, CalRecord.TestConfiguration.Profile, GlobalParam.Instance.PressureController.Accuracy);
            testData.DataType = dataType;

            testData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            testData.ReferenceDecimalDigits = testData.UUTDecimalDigits + 1;

            testData.AccuracyGrades = GlobalParam.Instance.PressureController.Accuracy;

            testData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            (testData as JJG1107_2015_TestData).ClearZeroShift();
            testData.Profile = CalRecord.TestConfiguration.Profile;
            InitilizeProfile(testData);
            //初始化检定项目
            InitialTestItem(testData);
            return testData;
        }

        void InitialTestItem(Cal2.DomainModel.Calibration.TestData.TestDataBase testdata)
        {
            // A missing data set is a no-op, so callers can pass AsLeftData without checking it.
            if (testdata == null) return;

            // The data must be a JJG1107_2015_TestData, because the cast result is dereferenced
            // throughout.
            JJG1107_2015_TestData jjg1107 = testdata as JJG1107_2015_TestData;

            PressureControllerInfo pcInfo = CalRecord.UUTInfo as PressureControllerInfo;

            ObservableCollection<CalibrationItem> tem = new ObservableCollection<CalibrationItem>();
            // Without a stored item configuration, the UUT configuration's items for the current
            // service condition are copied by a binary serialize and deserialize round trip and
            // then stored. Later edits to the record's items therefore do not touch the
            // configuration's objects.
            if (CalRecord.CalibrationInfo.CalibrationItemConfig == null)
            {
                tem = new ObservableCollection<CalibrationItem>((from t in CalRecord.UUTConfiguration.CalibrationItemList where t.ServiceCondition == pcInfo.ServiceCondition select t).ToList());
                CalRecord.CalibrationInfo.CalibrationItemConfig = (ObservableCollection<CalibrationItem>)SerializerFactory.BinaryDeserialize(null, SerializerFactory.BinarySerialize(tem));
            }
            else
            {
                // Otherwise the stored configuration is filtered by the current service condition,
                // so changing the condition changes which items are found below.
                tem = new ObservableCollection<CalibrationItem>((from t in CalRecord.CalibrationInfo.CalibrationItemConfig where t.ServiceCondition == pcInfo.ServiceCondition select t).ToList());
            }

            // Every item below follows one rule: configured as InCalibration means tested.
            // Otherwise its status becomes the configured status, or NotCalibration when the item
            // is absent for this condition.
            CalibrationItem item = null;

            //外观检查
            item = (from t in tem where t.Code == "AppearanceCheck" select t).FirstOrDefault();
            // For the four visual checks, a tested item is shown. On a new record, or when no
            // Pass/UnPass verdict exists yet, it defaults to Pass along with its sub-items; a
            // stored verdict on an existing record is kept.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowApperanceCheck = System.Windows.Visibility.Visible;
                if (IsNew || (jjg1107.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfAppearanceCheck != CalibrationRecordTestItemStatus.UnPass))
                {
                    jjg1107.TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;

                    // These four sub-item flags pair with the four appearance criteria texts shown
                    // in that section.
                    jjg1107.IsPassFirstItem = CalibrationRecordTestItemStatus.Pass;
                    jjg1107.IsPassSecondItem = CalibrationRecordTestItemStatus.Pass;
                    jjg1107.IsPassThirdItem = CalibrationRecordTestItemStatus.Pass;
                    jjg1107.IsPassFourthItem = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowApperanceCheck = System.Windows.Visibility.Collapsed;
                jjg1107.TestItemOfAppearanceCheck = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //气压密封性检查
            item = (from t in tem where t.Code == "Tightness" select t).FirstOrDefault();
            // Same rules as the appearance check, with a single sub-item flag.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowTightness = System.Windows.Visibility.Visible;
                if (IsNew || (jjg1107.TestItemOfTightness != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfTightness != CalibrationRecordTestItemStatus.UnPass))
                {
                    jjg1107.IsPassLeakproofnessItem = CalibrationRecordTestItemStatus.Pass;
                    jjg1107.TestItemOfTightness = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowTightness = System.Windows.Visibility.Collapsed;
                jjg1107.TestItemOfTightness = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }


            //绝缘电阻检查
            item = (from t in tem where t.Code == "InsulationResistance" select t).FirstOrDefault();
            // Same rules as the appearance check, with a single sub-item flag.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowInsulationResistance = System.Windows.Visibility.Visible;
                if (IsNew || (jjg1107.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.UnPass))
                {
                    jjg1107.IsPassInsulationResistanceItem = CalibrationRecordTestItemStatus.Pass;
                    jjg1107.TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowInsulationResistance = System.Windows.Visibility.Collapsed;
                jjg1107.TestItemOfInsulationResistance = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //绝缘强度检查
            item = (from t in tem where t.Code == "InsulationStrength" select t).FirstOrDefault();
            // Same rules as the appearance check, with a single sub-item flag.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                IsShowInsulationStrength = System.Windows.Visibility.Visible;
                if (IsNew || (jjg1107.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfInsulationStrength != CalibrationRecordTestItemStatus.UnPass))
                {
                    jjg1107.IsPassInsulationStrengthItem = CalibrationRecordTestItemStatus.Pass;
                    jjg1107.TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.Pass;
                }
            }
            else
            {
                IsShowInsulationStrength = System.Windows.Visibility.Collapsed;
                jjg1107.TestItemOfInsulationStrength = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            // Sensor type A never gets a zero shift test, whatever the configuration says.
            if (pcInfo.SensorType == PressureSensorType.A)
            {
                jjg1107.TestItemOfZeroShift = CalibrationRecordTestItemStatus.NotCalibration;
            }
            else
            {
                item = (from t in tem where t.Code == "ZeroShift" select t).FirstOrDefault();
                if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // Measured items start as InCalibration rather than Pass, unless an existing
                    // record already holds a verdict.
                    if (IsNew || (jjg1107.TestItemOfZeroShift != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfZeroShift != CalibrationRecordTestItemStatus.UnPass))
                    {
                        jjg1107.TestItemOfZeroShift = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    jjg1107.TestItemOfZeroShift = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
                }
            }

            // Reading error is always tested; no configuration item controls it.
            jjg1107.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;

            //回程误差
            item = (from t in tem where t.Code == "HysteresisError" select t).FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if (IsNew || (jjg1107.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                {
                    jjg1107.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                jjg1107.TestItemOfHysteresisError = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //输出稳定度
            item = (from t in tem where t.Code == "Stability" select t).FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if (IsNew || (jjg1107.TestItemOfStability != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfStability != CalibrationRecordTestItemStatus.UnPass))
                {
                    // Output stability is tested only when FSPercent is 0.05 or less, so 0.05
                    // qualifies and 0.1 does not. A stored verdict on an existing record is left
                    // alone.
                    if (pcInfo.Accuracy.FSPercent <= 0.05)
                        jjg1107.TestItemOfStability = CalibrationRecordTestItemStatus.InCalibration;
                    else
                        jjg1107.TestItemOfStability = CalibrationRecordTestItemStatus.NotCalibration;
                }
            }
            else
            {
                jjg1107.TestItemOfStability = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //控制稳定度
            item = (from t in tem where t.Code == "ControlStability" select t).FirstOrDefault();
            // The remaining items (control stability, overshoot, stable duration and control
            // response time) follow the basic rule with no extra conditions.
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if (IsNew || (jjg1107.TestItemOfControlStability != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfControlStability != CalibrationRecordTestItemStatus.UnPass))
                {
                    jjg1107.TestItemOfControlStability = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                jjg1107.TestItemOfControlStability = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //超调量
            item = (from t in tem where t.Code == "OverUnderShoot" select t).FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if (IsNew || (jjg1107.TestItemOfOverUnderShoot != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfOverUnderShoot != CalibrationRecordTestItemStatus.UnPass))
                {
                    jjg1107.TestItemOfOverUnderShoot = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                jjg1107.TestItemOfOverUnderShoot = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //稳定持续时间
            item = (from t in tem where t.Code == "StableDurationTime" select t).FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if (IsNew || (jjg1107.TestItemOfStableDurationTime != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfStableDurationTime != CalibrationRecordTestItemStatus.UnPass))
                {
                    jjg1107.TestItemOfStableDurationTime = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                jjg1107.TestItemOfStableDurationTime = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }

            //控制响应时间
            item = (from t in tem where t.Code == "ControlResponseTime" select t).FirstOrDefault();
            if (item != null && item.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
            {
                if (IsNew || (jjg1107.TestItemOfControlResponseTime != CalibrationRecordTestItemStatus.Pass && jjg1107.TestItemOfControlResponseTime != CalibrationRecordTestItemStatus.UnPass))
                {
                    jjg1107.TestItemOfControlResponseTime = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
            else
            {
                jjg1107.TestItemOfControlResponseTime = item == null ? CalibrationRecordTestItemStatus.NotCalibration : CalibrationRecordTestItemStatus.Parse(item.SelectedStatus.StatusID);
            }
        }

        PressureControllerCalibrationProfile InitializeProfile(PressureControllerInfo pInfo)
        {
            // A new symmetric profile is built with the UUT range. An existing controller profile
            // on the test data takes its place instead, keeping its own settings and getting only
            // the current range.
            PressureControllerCalibrationProfile result = new PressureControllerCalibrationProfile();
            result.Range = pInfo.Range;
            result.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;

            if (CalRecord.TestData != null && CalRecord.TestData.Profile != null && (CalRecord.TestData.Profile is PressureControllerCalibrationProfile))
            {
                result = CalRecord.TestData.Profile as PressureControllerCalibrationProfile;
                result.Range = pInfo.Range;
            }
            // Test item settings are then derived from the UUT configuration and info.
            result.InitializeTestItemProfile(CalRecord.UUTConfiguration, pInfo);
            return result;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            JJG1107_2015_TestData jjg1107 = data as JJG1107_2015_TestData;
            // The result is reset, InitializeTestData regenerates the test data, pressure data is
            // bound for the view, and the no-pass section is hidden.
            jjg1107.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            jjg1107.InitializeTestData();

            InitialBindingPressureData(jjg1107 as TestDataBase);
            IsShowNoPassExpander = false;
        }

        void RedoInitializeTestData(bool initialAllInfo)
        {
            // Only new records are rebuilt on UUT edits; stored data of an existing record is left
            // as is. initialAllInfo true replaces each data object, while false only refreshes its
            // digits, grades and result.
            if (IsNew)
            {
                if (this.CalRecord.AsFoundData != null)
                {
                    this.CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, initialAllInfo);
                }
                if (this.CalRecord.AsLeftData != null)
                {
                    this.CalRecord.AsLeftData = InitializeData(CalRecord.AsLeftData, initialAllInfo);
                }
            }
        }

        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool r = true;
            // Starts from the base result and appends one message per failing field, so all
            // problems are reported together; r stays false once any check fails.
            r = base.ValidBaseInfo(ref errorMessage);

            PressureGaugeInfo pi = CalRecord.UUTInfo as PressureGaugeInfo;
            if (string.IsNullOrEmpty(pi.UUTName))
            {
                r = false;
                errorMessage += DomainModel.Calibration.ValidationCommon.ValidStringRule(LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME"), true, string.Empty);
            }
            if (pi.ServiceCondition == ServiceConditionType.Unknown)
            {
                r = false;
                errorMessage += DomainModel.Calibration.ValidationCommon.ValidStringRule(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_USECONDITION"), true, string.Empty);
            }
            if (!pi.Accuracy.IsValidAccuracy())
            {
                r = false;
                errorMessage += DomainModel.Calibration.ValidationCommon.ValidStringRule(LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY"), true, string.Empty);
            }
            // The range fails on NaN bounds, a missing unit, or a lower bound not below the upper
            // bound when either bound is positive. For example, 0 to 100 passes, 100 to 50 fails,
            // and 0 to 0 passes because neither bound is positive.
            if (double.IsNaN(pi.Range.Down.P) || double.IsNaN(pi.Range.Up.P) || pi.Range.Down.Unit == null || ((pi.Range.Down.P > 0 || pi.Range.Up.P > 0) && pi.Range.Down.P >= pi.Range.Up.P))
            {
                r = false;
                errorMessage += DomainModel.Calibration.ValidationCommon.ValidStringRule(LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE"), true, string.Empty);
            }
            // The resolution must be a positive number.
            if (double.IsNaN(pi.Resolution) || pi.Resolution <= 0)
            {
                r = false;
                errorMessage += DomainModel.Calibration.ValidationCommon.ValidStringRule(LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION"), true, string.Empty);
            }
            if (pi.SensorType == PressureSensorType.Unknow)
            {
                r = false;
                errorMessage += DomainModel.Calibration.ValidationCommon.ValidStringRule(LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE"), true, string.Empty);
            }
            return r;
        }

        void PressureSensorTypeSelectionChanged()
        {
            // Only the tested items and the zero shift state change, so the data is not rebuilt.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }

        void ResolutionSelectionChanged()
        {
            // Resolution changes keep the existing data objects and only refresh their decimal
            // digits, grades and result.
            PressureControllerInfo pi = CalRecord.UUTInfo as PressureControllerInfo;
            if (pi == null) return;
            RedoInitializeTestData(false);
        }
        void ServiceConditionSelectionChanged()
        {
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
        }
        void RangeTextChanged()
        {
            // Range edits rebuild both data sets completely, so the profile's new range reaches
            // InitializeTestData.
            RedoInitializeTestData(true);
        }
        void RangeUnitSelectionChanged()
        {
            PressureControllerInfo pi = CalRecord.UUTInfo as PressureControllerInfo;
            // The range unit follows the lower bound's unit string before the data is refreshed.
            pi.Range.Unit = Cal2.MetrologyBase.Unit.GetUnit(pi.Range.Down.SUnit);

            RedoInitializeTestData(false);
        }
        void AccuracySelectionChanged()
        {
            // Accuracy decides whether output stability is tested, so the items are re-evaluated
            // first; then the digits and grades are refreshed.
            InitialTestItem(CalRecord.AsFoundData);
            InitialTestItem(CalRecord.AsLeftData);
            RedoInitializeTestData(false);
        }
    }
}
