/*
 * Builds and edits a pressure-transmitter calibration record: the UUT info is a
 * PressureTransmitterInfo and the test data are PressureTransmitter_TestData sets. The constructor
 * loads the lookup lists and wires the UI commands. InitializeCalibrationRecord fills a new
 * record, or CreateByCalibrationRecord takes over a stored one, and FormLoad then swaps each
 * selection in the UUT info for the matching lookup-list instance and syncs the display flags.
 * Selection handlers adjust the output signal and call RedoInitializeTestData, which rebuilds the
 * as-found and as-left sets only for new records. Calculate, Degrade and CancelDegrade share the
 * IsShowDegrade and IsShowCancelDegrade flags and OriginalAccuracy. RefreshErrorLineData turns the
 * test rows into chart points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Modules.DataProgramBase;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.DataCenter.DataStruct;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Data;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DataAccess.DataClass;
using Cal2.UserPlugin;
using Cal2.Wpf.Modules.DataCenter.ISOSetDegradeList.ViewModels;
using Cal2.DataAccess;
using Cal2Chart.Helper;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Modules.PressureDataProgram.ISOSetDegradeList.ViewModels;

namespace Cal2.Wpf.Modules.DialPressureGaugeTestProgram.ISO17025ViewModels
{
    /// <summary>
    /// 新建校准记录View的ViewModel。
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportViewModel("Cal2DataProgram_ISO17025_YLBDataProgramViewModel")]
    public class ISO17025_YLBDataProgramViewModel : DataProgramViewModelBase
    {
        /// <summary>
        /// Set by composition rather than by the constructor. Used to open the set-degrade and
        /// custom-accuracy dialogs, and handed to the UUT, standard and lab-info commands each time
        /// they are rebuilt.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer;

        /// <summary>
        /// Starts true, matching the default 4 to 20 electric output. When false, RangeTextChanged
        /// and RangeUnitSelectionChanged copy the pressure range into the output signal. The
        /// signal-type, transmitter-type and HART handlers rewrite it.
        /// </summary>
        private bool _IsElectricSingal = true;

        /// <summary>
        /// Set by TransmitterTypeSelectionChanged: true only for the sub-type with ID 10030010,
        /// false for every other sub-type.
        /// </summary>
        private bool _IsCommonTransmitter = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ISO17025_YLBDataProgramViewModel()
        {
            _uiVisualizer = null;
            // The View property returns this name, and each Manage*Command is built with it.
            _View = "Cal2UI_PressureDataProgram_ISO17025_YLBDataProgramView";
   
            // The view's activation command runs FormLoad, which re-syncs the selections and flags
            // with CalRecord every time the view loads.
            ActivateCommand = new DelegateCommand(FormLoad);
            // The parameterless transmitter-type and HART handlers forward true, so a change made
            // in the UI rebuilds the test data. Internal callers such as FormLoad pass false
            // instead.
            SignalTypeSelectionChangedCommand = new DelegateCommand(SignalTypeSelectionChanged);
            TransmitterTypeSelectionChangedCommand = new DelegateCommand(TransmitterTypeSelectionChanged);
            PressureSensorTypeSelectionChangedCommand = new DelegateCommand(PressureSensorTypeSelectionChanged);
            ResolutionSelectionChangedCommand = new DelegateCommand(ResolutionSelectionChanged);
            HARTProcessItemSelectionChangedCommand = new DelegateCommand(HARTProcessItemSelectionChanged);

            // Range text changes cause a full rebuild of the set points, while a range-unit change
            // does not rebuild the test data at all.
            RangeTextChangedCommand = new DelegateCommand(RangeTextChanged);
            RangeUnitSelectionChangedCommand = new DelegateCommand(RangeUnitSelectionChanged);
            AccuracySelectionChangedCommand = new DelegateCommand(AccuracySelectionChanged);
            OutputSignalTextChangedCommand = new DelegateCommand(OutputSignalTextChanged);
            OutputSignalUnitSelectionChangedCommand = new DelegateCommand(OutputSignalUnitSelectionChanged);

            CustomAccuracyCommand = new DelegateCommand(CustomAccuracy);

            // Pressure unit names offered for the range bounds. RangeUnitSelectionChanged later
            // turns the chosen name back into a unit through Unit.GetUnit.
            UUTRangeUnit = PressureUnit.GetPressureUnitValues();

            // Resolution choices are powers of ten from 1 to 0.0001. InitializeData and
            // NewTestData turn the chosen resolution into decimal digits through
            // DecimalDigitsRound.GetDataDigits.
            ResolutionList = new ObservableCollection<double>() { 1, 0.1, 0.01, 0.001, 0.0001 };

            // The first work medium is the fallback wherever the record's medium is empty.
            WorkMediumList = WorkMediumHelper.GetDefaultData();

            PressureSensorTypeList = PressureSensorType.GetAllSensorTypes();
            // The order of the grade list sets the downgrade order: Degrade moves a grade to the
            // entry that follows it here.
            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();

            // Customers are read once, when the view model is built, and held as a list.
            CustomerList = CustomerDAO.GetData().ToList();
            SignalTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();
            ElectricSingalUnitList = ElectricSignalUnit.GetUnits();
            // Holds the unit names in the same order as ElectricSingalUnitList. Its first entry is
            // the default OutputSignal.Unit for a new record.
            ElectricSingalUnitStrList = new List<string>();
            for (int i = 0; i < ElectricSingalUnitList.Count; i++)
            {
                ElectricSingalUnitStrList.Add(ElectricSingalUnitList[i].Name);
            }
            // Transmitter sub-types of UUT type 100300. CreateByCalibrationRecord replaces this
            // list with the sub-types of the edited record's own UUT type.
            TransmitterTypeList = UUTTypeHelper.GetUUTType(100300).SubUUTTypeList;
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            
            // The first HART process item is preselected. When an edited record has no HART item,
            // CreateByCalibrationRecord copies this default into it.
            HARTProcessItemList = HART.GetHARTProcessTypeItems();
            if (HARTProcessItemList != null && HARTProcessItemList.Count > 0)
            {
                HARTProcessItem = HARTProcessItemList[0];
            }

            // The set-degrade list button stays hidden until the accuracy type resolves to
            // FullSpan, either in AccuracySelectionChanged or when an edited record is loaded.
            IsShowErrorGraphButton = true;
            IsShowSetDegradeList = false;
        }

        /// <summary>
        /// 初始化校准记录
        /// </summary>
        /// <remarks>
        /// 创建记录时基础计量信息和创建后不一样,所以将记录的创建放在ViewModel中,而不是
        /// 由Bussiness类创建
        /// </remarks>
        /// <param name="record"></param>
        public override void InitializeCalibrationRecord(CalibrationRecord record)
        {
            // The code below reads CalRecord.TestConfiguration and CalRecord.UUTConfiguration, so
            // it relies on the base call having prepared CalRecord from the record.
            base.InitializeCalibrationRecord(record);
            
            // Replaces the UUT info with a new transmitter info. Every later cast to
            // PressureTransmitterInfo in this class depends on the UUT info being this type.
            CalRecord.UUTInfo = new PressureTransmitterInfo();

            //初始化测试数据
            CalRecord.AsFoundData = new PressureTransmitter_TestData((CalRecord.UUTInfo as PressureTransmitterInfo),
                (CalRecord.TestConfiguration.Profile as PressureCalibrationProfile),
                GlobalParam.Instance.PressureTransmitter.Accuracy);
            // The first as-found set is built here; InitializeData replaces it further down, once
            // the UUT info is complete.
            CalRecord.AsFoundData.DataType = TestDataType.AsFound;

            // Accuracy types allowed by the UUT configuration. They serve as the defaults here and
            // as the filter in AccuracySelectionChanged and FormLoad.
            AccuracyTypeList = CalRecord.UUTConfiguration.GetAccuracyTypeList();
            
            // Defaults are written only when GetLastTimeCalibrationData returns false. A true
            // result leaves the UUT info as that call left it.
            if (!GetLastTimeCalibrationData(CalRecord.UUTConfiguration.UUTTypeID, CalRecord.UUTConfiguration.ID))
            {
                CalRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<Cal2.DomainModel.TestConfiguration.LabDevice>();

                var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
                pInfo.UUTType = CalRecord.UUTConfiguration.CurrentUUTType;
                pInfo.WorkMeidum = WorkMediumList.FirstOrDefault();
                // The default range is 0 to 100 kPa. Range.Unit always mirrors the lower bound's
                // unit, the same rule CreateByCalibrationRecord and RangeUnitSelectionChanged
                // apply.
                pInfo.Range.Down.P = 0;
                pInfo.Range.Down.Unit = PressureUnit.kPa;
                pInfo.Range.Up.P = 100;
                pInfo.Range.Up.Unit = PressureUnit.kPa;
                pInfo.Range.Unit = pInfo.Range.Down.Unit;
                pInfo.Accuracy = new PressureAccuracy();
                pInfo.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
                pInfo.Accuracy.FSPercent = 0.1;
                pInfo.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                pInfo.EstimatedAccuracy = 1;

                // Each default is the first entry of its list. FirstOrDefault yields null when a
                // list is empty, and ValidBaseInfo then reports the transmitter type as missing.
                pInfo.SensorType = PressureSensorTypeList.FirstOrDefault();
                pInfo.TransmitterType = TransmitterTypeList.FirstOrDefault();
                pInfo.TransferFunction = TransferFunctionList.FirstOrDefault();
                // The default output is the first signal type, spanning 4 to 20 in the first
                // electric unit.
                pInfo.OutputSignal = new Signal();
                pInfo.OutputSignal.Type = SignalTypeList[0];
                pInfo.OutputSignal.LRV = 4;
                pInfo.OutputSignal.URV = 20;
                pInfo.OutputSignal.Unit = ElectricSingalUnitStrList.FirstOrDefault();  
            }

            // A null OriginalAccuracy means no downgrade is in force. Degrade sets it, and
            // CancelDegradeNotSave restores from it and clears it again.
            var pti = CalRecord.UUTInfo as PressureTransmitterInfo;
            pti.OriginalAccuracy = null;
            // Each norm of the UUT configuration is wrapped in a SerializableIndustryNorm, in the
            // configuration's order.
            CalRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
            for (int i = 0; i < CalRecord.UUTConfiguration.IndustryNorms.Count; i++)
            {
                var serializableIndustryNorm = new SerializableIndustryNorm(CalRecord.UUTConfiguration.IndustryNorms.ToList()[i]);
                CalRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
            }
            // The first norm supplies the record's norm code and name. With no norms, both fields
            // keep their previous values.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }


            // The record number comes either from the serial-number store or from the user plugin.
            // A null serial number leaves an empty record number rather than failing.
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                SerialNumber = SerialNumberDAO.GetUUTRecordNo(CalRecord.UUTConfiguration.CurrentUUTType.ClassID,
                    CalRecord.UUTConfiguration.CurrentUUTType.UUTTypeID, CalRecord.UUTInfo.UUTName, true);
                if(SerialNumber != null)
                    CalRecord.CalibrationInfo.RecordNo = SerialNumber.CurrentSerialNumberString;
                else
                    CalRecord.CalibrationInfo.RecordNo = string.Empty;
            }
            else
            {
                CalRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(CalRecord.UUTConfiguration.CurrentUUTType);
            }
               
            CalRecord.CalibrationInfo.CertificateNo = "";
            // The calibration date is set before the due date is computed, because the due-date
            // calculation reads it.
            CalRecord.CalibrationInfo.CalibrationDate = DateTime.Now;

            // The interval value and type come from the DialPressureGauge global settings, and the
            // value is read through .Value below, so it has to be present.
            CalRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
            CalRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            CalRecord.CalibrationInfo.CalIntervalDateType =
                GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;


            // The due date is derived from the calibration date, the interval value and the
            // interval type. For example, a calibration date plus an interval of 1 in a yearly
            // type gives a date one year later, as GetCalRecordDueDatetime defines it.
            CalRecord.CalibrationInfo.DueDate =
                CalibrationIntervalDateType.GetCalRecordDueDatetime(CalRecord.CalibrationInfo.CalibrationDate, CalRecord.CalibrationInfo.CalIntervalValue.Value,
                                                         CalRecord.CalibrationInfo.CalIntervalDateTypeObject);
                
            CalRecord.CalibrationInfo.VerificationDate = null;
            // The received date is copied from the new UUT info, which carries either its own
            // default or whatever the last-time data left there.
            CalRecord.CalibrationInfo.ReceivedDate = CalRecord.UUTInfo.ReceivedDate;
            // Fills the environment fields of CalibrationInfo in place.
            GlobalDAO.GetEnvironmentInfo(CalRecord.CalibrationInfo);
            // The logged-in user becomes the verifier. The audit and upload fields are cleared, so
            // a new record starts unaudited and not uploaded.
            CalRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            CalRecord.CalibrationInfo.Auditor = null; //审核人
            CalRecord.CalibrationInfo.AuditStatus = null;
            CalRecord.CalibrationInfo.UploadStatus = null;
            CalRecord.CalibrationInfo.UploadDate = null;

            //默认实验室信息
            CalRecord.CalibrationInfo.LabInfo =
                LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            CalRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            // Rebuilds the as-found set with a profile derived from the current range and fresh
            // set-point rows. Because the object passed is AsFoundData, its type stays AsFound
            // unless it is the same object as AsLeftData.
            CalRecord.AsFoundData = InitializeData(CalRecord.AsFoundData, true);

            // The commands capture the CalRecord that is current at this point, so they are
            // created only after the record is complete. CreateByCalibrationRecord rebuilds them
            // for the same reason.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_NEWTRANSMITTERGAUGECALRECORD");


            // These assignments run whatever GetLastTimeCalibrationData returned. The work medium,
            // sensor type and accuracy are reset to the first list entries, and the accuracy
            // becomes a new object with FSPercent 1.
            var uuti = CalRecord.UUTInfo as PressureTransmitterInfo;
            if(WorkMediumList != null && WorkMediumList.Count > 0)
            {
                uuti.WorkMeidum = WorkMediumList[0];
            }

            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                uuti.SensorType = PressureSensorTypeList[0];
            }

            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                uuti.Accuracy = new PressureAccuracy { Type = AccuracyTypeList[0], FSPercent = 1d };
            }

            // RangeTextChanged also calls GetResolution after range edits. ValidBaseInfo later
            // rejects a Resolution that is NaN or not positive.
            uuti.GetResolution();

            // The remaining defaults apply only where the value is still null, so a transmitter
            // type, transfer function or output signal from last-time data survives.
            if (TransmitterTypeList != null && TransmitterTypeList.Count > 0 && uuti.TransmitterType == null)
            {
                uuti.TransmitterType = TransmitterTypeList[0];
            }

            if (TransferFunctionList != null && TransferFunctionList.Count > 0 && uuti.TransferFunction == null)
            {
                uuti.TransferFunction= TransferFunctionList[0];
            }

            if (SignalTypeList != null && SignalTypeList.Count > 0 && uuti.OutputSignal == null)
            {
                uuti.OutputSignal = new Signal();
                uuti.OutputSignal.Type = SignalTypeList[0];
                uuti.OutputSignal.LRV = 4;
                uuti.OutputSignal.URV = 20;
                // The unit is set only if a unit name exists. Otherwise the new signal keeps the
                // Signal default for its unit.
                if(ElectricSingalUnitStrList != null && ElectricSingalUnitStrList.Count > 0)
                    uuti.OutputSignal.Unit = ElectricSingalUnitStrList[0];
            }
        }

        /// <summary>
        /// 编辑记录时初始化
        /// </summary>
        /// <remarks>
        /// 由于新建记录时的基础计量信息和创建后不一样,所以将此方法写在Modules中
        /// </remarks>
        /// <param name="record"></param>
        public override void CreateByCalibrationRecord(CalibrationRecord record)
        {
            // With IsNew false, RedoInitializeTestData does nothing, so selection changes while
            // editing never regenerate the stored test rows.
            IsNew = false;
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ISO_EDITTRANSMITTERGAUGECALRECORD");
            // The accuracy lists are loaded from the incoming record before CalRecord is replaced,
            // so the later lookups filter against this record's configuration.
            InitializeAccuracyList(record);
            CalRecord = record;

            var pti = CalRecord.UUTInfo as PressureTransmitterInfo;
            // The unit objects are rebuilt from the stored unit strings (SUnit) of each bound. The
            // range unit then follows the lower bound.
            pti.Range.Down.Unit = Unit.GetUnit(pti.Range.Down.SUnit);
            pti.Range.Up.Unit = Unit.GetUnit(pti.Range.Up.SUnit);
            pti.Range.Unit = pti.Range.Down.Unit;

            // An empty medium falls back to the first list entry. Indexing [0] requires
            // WorkMediumList to be non-empty.
            if(string.IsNullOrEmpty(pti.WorkMeidum))
                pti.WorkMeidum = WorkMediumList[0];

            // A stored failing result shows the degrade button straight away.
            if (CalRecord.CalibrationInfo.CalibrationResult == CalibrationRecordTestItemStatus.UnPass)
            {
                IsShowDegrade = true;
            }

            // A saved OriginalAccuracy means a downgrade is already applied, so the cancel button
            // is offered.
            if(pti.OriginalAccuracy != null)
            {
                IsShowCancelDegrade = true;
            }

            if(pti.Accuracy.Type == AccuracyType.FullSpan)
            {
                IsShowSetDegradeList = true;
            }

            // The loops below swap the stored objects for the lookup-list instances with the same
            // ID. If no ID matches, the stored object stays. Later code compares selections with
            // lists, for example the grade search in Degrade.
            for (int i = 0; i < TransferFunctionList.Count; i++)
            {
                if (pti.TransferFunction.ID == TransferFunctionList[i].ID)
                {
                    pti.TransferFunction = TransferFunctionList[i];
                    break;
                }
            }

            for (int i = 0; i < SignalTypeList.Count; i++)
            {
                if (pti.OutputSignal.Type.ID == SignalTypeList[i].ID)
                {
                    pti.OutputSignal.Type = SignalTypeList[i];
                    break;
                }
            }

            // A HART item on the record takes precedence. Without one, the view model's default is
            // written into the record.
            if (pti.HARTProcessItem != null)
            {
                HARTProcessItem = pti.HARTProcessItem;
            }
            else
            {
                pti.HARTProcessItem = HARTProcessItem;
            }

            for (int i = 0; i < PressureSensorTypeList.Count; i++)
            {
                if (pti.SensorType.TypeID == PressureSensorTypeList[i].TypeID)
                {
                    pti.SensorType = PressureSensorTypeList[i];
                    break;
                }
            }

            // The transmitter list is reloaded from the record's own UUT type, so an edited record
            // offers the sub-types of its type rather than those of 100300.
            TransmitterTypeList = UUTTypeHelper.GetUUTType(CalRecord.UUTInfo.UUTType.UUTTypeID).SubUUTTypeList;

            for (int i = 0; i < TransmitterTypeList.Count; i++)
            {
                if (pti.TransmitterType.UUTTypeID == TransmitterTypeList[i].UUTTypeID)
                {
                    pti.TransmitterType = TransmitterTypeList[i];
                    break;
                }
            }
            // As for a new record, the first norm supplies the displayed code and name.
            if (CalRecord.CalibrationInfo.IndustryNormList != null && CalRecord.CalibrationInfo.IndustryNormList.Count > 0)
            {
                CalRecord.CalibrationInfo.IndustryNormCode = CalRecord.CalibrationInfo.IndustryNormList[0].Code;
                CalRecord.CalibrationInfo.IndustryNormName = CalRecord.CalibrationInfo.IndustryNormList[0].Name;
            }

            // Both sets are recalculated against the current UUT info. As-left runs second, so
            // when both exist the record's result is the as-left result; for example, as-found
            // UnPass with as-left Pass leaves Pass.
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


            // The commands are rebuilt because CalRecord now refers to the edited record.
            ManageUUTInfoCommand = new ManageUUTInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageLabInfoCommand = new ManageLabInfoCommandTM(_uiVisualizer, CalRecord, View);
            ManageStandardCommand = new ManageStandardCommandTM(_uiVisualizer, CalRecord, View);
            ManageTestDataCommand = new ManageTestDataCommandTM(this);
        }

        /// <summary>
        /// 视图加载后始终加载ViewModel的方法
        /// </summary>
        public override void FormLoad()
        {
            // Fills an empty work medium before anything is bound.
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (string.IsNullOrEmpty(pInfo.WorkMeidum))
                pInfo.WorkMeidum = WorkMediumList.FirstOrDefault();


            // Re-resolves each selection to the list instance with the same ID. FirstOrDefault
            // returns null when the ID is absent, for example an accuracy type the configuration
            // does not allow.
            var pti = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pti != null)
            {
                pti.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pti.Accuracy.Type.TypeID).FirstOrDefault();
                pti.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pti.SensorType.TypeID).FirstOrDefault();
                pti.TransferFunction = TransferFunctionList.Where(t => t.ID == pti.TransferFunction.ID).FirstOrDefault();
                pti.TransmitterType = TransmitterTypeList.Where(t => t.UUTTypeID == pti.TransmitterType.UUTTypeID).FirstOrDefault();
                pti.HARTProcessItem = HARTProcessItemList.Where(t => t.ID == pti.HARTProcessItem.ID).FirstOrDefault();

                pti.OutputSignal.Type = SignalTypeList.Where(t => t.ID == pti.OutputSignal.Type.ID).FirstOrDefault();
            }

            // When Accuracy is null, a new one is created from the first allowed type with
            // FSPercent 1. Otherwise the type is resolved by TypeID once more.
            if (AccuracyTypeList != null && AccuracyTypeList.Count > 0)
            {
                if(pInfo.Accuracy == null)
                    pInfo.Accuracy = new PressureAccuracy { Type = AccuracyTypeList[0], FSPercent = 1d };
                else
                    pInfo.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pInfo.Accuracy.Type.TypeID).FirstOrDefault();
            }

            // A missing sensor type takes the first list entry. An existing one is matched again
            // by TypeID.
            if (PressureSensorTypeList != null && PressureSensorTypeList.Count > 0)
            {
                if (pInfo.SensorType == null)
                    pInfo.SensorType = PressureSensorTypeList[0];
                else
                    pInfo.SensorType = PressureSensorTypeList.Where(t => t.TypeID == pInfo.SensorType.TypeID).FirstOrDefault();
            }

            // Binds both sets for grouped display. A null set is skipped inside
            // InitialBindingPressureData, after the chart has been refreshed.
            InitialBindingPressureData((this.CalRecord.AsFoundData as PressureTransmitter_TestData));
            InitialBindingPressureData((this.CalRecord.AsLeftData as PressureTransmitter_TestData));

            // The hysteresis column shows only for Symmetric division. The as-left check runs
            // last, so its profile decides when both sets exist.
            if (this.CalRecord.AsFoundData == null)
                this.IsAsFoundDataHasValue = false;
            else
            {
                this.IsAsFoundDataHasValue = true;
                this.IsShowHysteresisError = (this.CalRecord.AsFoundData as PressureTransmitter_TestData).Profile.DivisionMethod
                    == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            }
            if (this.CalRecord.AsLeftData == null)
                this.IsAsLeftDataHasValue = false;
            else
            {
                this.IsAsLeftDataHasValue = true;
                this.IsShowHysteresisError = (this.CalRecord.AsLeftData as PressureTransmitter_TestData).Profile.DivisionMethod
                    == Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            }

            // The handlers run with false, so the flags, the visibilities and the output signal
            // are synced without regenerating test rows. The transmitter handler runs after the
            // signal handler and can overwrite IsElectricSingal.
            AccuracySelectionChanged(false);

            SignalTypeSelectionChanged();
            TransmitterTypeSelectionChanged(false);
            HARTProcessItemSelectionChanged(false);

            // If either validation fails, the result is forced back to InCalibration. The
            // collected message is not shown here; only the status changes.
            string errorMessage = string.Empty;
            if (!ValidBeforeCalculation())
            {
                CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            }
            else
            {
                if (!ValidBaseInfo(ref errorMessage))
                {
                    CalRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
                }
            }
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <param name="isShowMessage">是否显示错误信息</param>
        /// <returns>是否成功</returns>
        public override bool Calculate(bool isShowMessage)
        {
            var pti = CalRecord.UUTInfo as PressureTransmitterInfo;
            // Custom segments must span the range exactly: the smallest RangeMin must equal the
            // lower bound and the largest RangeMax the upper bound. With range 0 to 100, segments
            // 0 to 50 and 50 to 100 pass, while 0 to 50 and 50 to 90 fail, and the method returns
            // false before the base calculation runs.
            if (pti.Accuracy.Type == AccuracyType.Custom)
            {
                if (pti.Range.Down.P != pti.Accuracy.SegmentAccuracy.AccuracyItems.Min(item => item.RangeMin)
                    || pti.Range.Up.P != pti.Accuracy.SegmentAccuracy.AccuracyItems.Max(item => item.RangeMax))
                {
                    if (isShowMessage)
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_MODULE_UUT_CUSTOMACCURACYNOTMATCHRANGE"));
                    return false;
                }
            }

            // The base class performs the actual calculation. The code after it only decides
            // whether downgrading is offered.
            var result = base.Calculate(isShowMessage);


            // Custom accuracy never offers a downgrade; AccuracySelectionChanged hides the button
            // for it as well.
            if(pti.Accuracy.Type != AccuracyType.Custom)
            {
                //如果校准结果不通过，则出现降级按钮
                PressureTransmitter_TestData fountData;
                // The as-left set takes priority when it exists, so the degrade decision follows
                // the most recent data.
                if (this.CalRecord.AsLeftData != null)
                {
                    fountData = this.CalRecord.AsLeftData as PressureTransmitter_TestData;
                }
                else
                {
                    fountData = this.CalRecord.AsFoundData as PressureTransmitter_TestData;
                }

                // The degrade button appears exactly when the chosen set's calculation fails.
                IsShowDegrade = !fountData.GetIsDataCalcPass();

            }
            return result;
        }

        /// <summary>
        /// 降级
        /// </summary>
        public override void Degrade()
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            // Grade path: the original grade is saved, then the grade moves to the next entry of
            // AccuracyGradeList. The loop ends at Count - 1, so the last grade has no successor
            // and stays; with grades A, B, C, B becomes C and C stays C. The match uses ==, which
            // is why FormLoad resolves grades to list instances.
            if (pInfo.Accuracy.Type == AccuracyType.Grade)
            {
                pInfo.OriginalAccuracy = new PressureAccuracy();
                pInfo.OriginalAccuracy.Grade = pInfo.Accuracy.Grade;
                for (int i = 0; i < AccuracyGradeList.Count - 1; i++)
                {
                    if (pInfo.Accuracy.Grade == AccuracyGradeList[i])
                    {
                        pInfo.Accuracy.Grade = AccuracyGradeList[i + 1];
                        break;
                    }
                }

                // Recalculates without messages. A pass clears IsShowDegrade through Calculate.
                Calculate(false);
                if (!IsShowDegrade)
                {
                    this.IsShowCancelDegrade = true;
                    // The user confirms the downgrade. Yes calls only the base CancelDegrade and
                    // leaves the lower grade in place. No restores the original grade through
                    // CancelDegradeNotSave.
                    if (ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy)) == System.Windows.MessageBoxResult.Yes)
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
            else if (pInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                // Full-span path: steps FSPercent through DialAccuracyList and recalculates after
                // each step, stopping at the first pass. If the list were 0.1, 0.25, 0.4, a value
                // of 0.1 becomes 0.25 at i = 0; if that still fails, 0.25 >= 0.25 at i = 1 moves
                // it to 0.4.
                DialSetDegradeListViewModel vm = new DialSetDegradeListViewModel();
                pInfo.OriginalAccuracy = new PressureAccuracy();
                pInfo.OriginalAccuracy.FSPercent = pInfo.Accuracy.FSPercent;
                for (int i = 0; i < vm.DialAccuracyList.Count-1; i++)
                {
                    if(pInfo.Accuracy.FSPercent >= vm.DialAccuracyList[i])
                    {
                        pInfo.Accuracy.FSPercent = vm.DialAccuracyList[i + 1];
                    }
                    Calculate(false);
                    if (!IsShowDegrade)
                    {
                        this.IsShowCancelDegrade = true;
                        // The accuracy text is shown with the "±(" and ")" wrapper removed from
                        // its ToString output.
                        if(ACalMessageBox.ShowQuestion(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADESUCCESS"), pInfo.Accuracy.ToString().Replace("±(","").Replace(")","")))== System.Windows.MessageBoxResult.Yes)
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

            // Reached when no step passes, or when the accuracy type is neither Grade nor
            // FullSpan. The failure is reported and any saved original is restored.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DEGRADEFAILED"));
            CancelDegradeNotSave();
        }

        /// <summary>
        /// 取消降级
        /// </summary>
        public override void CancelDegrade()
        {
            // The saved accuracy is restored and recalculated first; the base cancel runs
            // afterwards.
            CancelDegradeNotSave();
            base.CancelDegrade();
        }

        /// <summary>
        /// Restores FSPercent or Grade from OriginalAccuracy according to the current type, clears
        /// the saved value and hides the cancel button. It then recalculates silently, which resets
        /// IsShowDegrade. For FullSpan and Grade it expects OriginalAccuracy to be set.
        /// </summary>
        private void CancelDegradeNotSave()
        {
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo.Accuracy.Type == AccuracyType.FullSpan)
            {
                pInfo.Accuracy.FSPercent = pInfo.OriginalAccuracy.FSPercent;
            }

            if (pInfo.Accuracy.Type == AccuracyType.Grade)
            {
                pInfo.Accuracy.Grade = pInfo.OriginalAccuracy.Grade;
            }

            pInfo.OriginalAccuracy = null;
            IsShowCancelDegrade = false;
            Calculate(false);
        }

        /// <summary>
        /// 修改设置降级列表
        /// </summary>
        public override void SetDegradeList()
        {
            // Opens the set-degrade dialog with a new YLBSetDegradeListViewModel. Degrade itself
            // reads its steps from a separate DialSetDegradeListViewModel.
            YLBSetDegradeListViewModel viewModel = new YLBSetDegradeListViewModel();
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_PressureDataProgram_ISO17025_YLBDataProgramSetDegradeListView", viewModel);
        }

        /// <summary>
        /// 开始新的校准任务
        /// </summary>
        public override void NewCalibration()
        {
            // After the base reset, the handlers re-sync the output signal. The transmitter
            // handler runs with true, so a new record gets fresh test rows.
            base.NewCalibration();

            PressureSensorTypeSelectionChanged();
            TransmitterTypeSelectionChanged(true);
            SignalTypeSelectionChanged();

            // A fresh calibration starts with neither degrade button visible.
            IsShowDegrade = false;
            IsShowCancelDegrade = false;
        }

        /// <summary>
        /// 新建校准规程
        /// </summary>
        public override void NewCalibrationProfile()
        {
            // Clones the profile of the as-left set, or of the as-found set if there is none, so
            // the helper edits a copy and the current profile stays untouched until the helper
            // accepts.
            var profile = new PressureTransmitterCalibrationProfile() as CalibrationProfileBase;
            if (CalRecord.AsLeftData != null)
            {
                profile = CalRecord.AsLeftData.Profile.Clone() as PressureTransmitterCalibrationProfile;
            }
            else
            {
                profile = CalRecord.AsFoundData.Profile.Clone() as PressureTransmitterCalibrationProfile;
            }

            // Without UUT info there is nothing to bind the profile to, so the data stay as they
            // were.
            if (CalRecord.UUTInfo == null) return;

            var uut = CalRecord.UUTInfo.ConvertToUUT();

            var binder = new UUTCalProfileHelper(uut, profile, true);
            // When the helper does not report IsOK, the method leaves the data unchanged.
            if (!binder.IsOK) return;
            profile = binder.Profile;
            // IsCalculation is reset because the new profile invalidates earlier results.
            CalRecord.CalibrationInfo.IsCalculation = false;
            IsShowHysteresisError = profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric;

            // The same profile object is given to both sets, and each set's rows are regenerated
            // from it before the chart refreshes.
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

            RefreshErrorLineData();
        }

        /// <summary>
        /// 初始化精度列表
        /// </summary>
        /// <param name="record"></param>
        private void InitializeAccuracyList(CalibrationRecord record)
        {
            // Both lists are reloaded so that edited records filter their accuracy choices against
            // their own configuration.
            AccuracyTypeList = record.UUTConfiguration.GetAccuracyTypeList();

            AccuracyGradeList = ASMEGradeType.GetAllGradeTypes();
        }

        /// <summary>
        /// 自定义精度
        /// </summary>
        private void CustomAccuracy()
        {
            string title = string.Empty;
            // The dialog title depends on whether the UUT info is new.
            if (CalRecord.UUTInfo.IsNew)
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_NEWCUSTOMACCURACY");
            else
                title = LanguageHelper.Instance.GetString("LANG_UUT_TESTCONFIGURATION_EDITCUSTOMACCURACY");
            Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels.NewCustomAccuracyViewModel viewModel =
                 new Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels.NewCustomAccuracyViewModel(CalRecord.UUTInfo as PressureTransmitterInfo);
            viewModel.Title = title;
            // Keeps the current segments, because the dialog works on the shared UUT info and may
            // change it even when cancelled.
            var originalSegmentAccuracy = (CalRecord.UUTInfo as PressureTransmitterInfo).Accuracy.SegmentAccuracy;
            bool? result = _uiVisualizer.ShowDialog("Cal2UI_TestConfiguration_NewCustomAccuracyView", viewModel);
            // On OK, the dialog's segments are adopted and both sets are pointed at the UUT info
            // again. On cancel or close, the kept segments are put back.
            if (result != null && result == true)
            {
                (CalRecord.UUTInfo as PressureTransmitterInfo).Accuracy.SegmentAccuracy = viewModel.UUT.Accuracy.SegmentAccuracy;
                if (CalRecord.AsFoundData != null)
                    CalRecord.AsFoundData.UUTInfo = CalRecord.UUTInfo;
                if (CalRecord.AsLeftData != null)
                    CalRecord.AsLeftData.UUTInfo = CalRecord.UUTInfo;
            }
            else
            {
                (CalRecord.UUTInfo as PressureTransmitterInfo).Accuracy.SegmentAccuracy = originalSegmentAccuracy;
            }
        }

        /// <summary>
        /// 初始化记录中的测试数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="initialAllInfo"></param>
        /// <returns></returns>
        public override TestDataBase InitializeData(TestDataBase data, bool initialAllInfo)
        {
            // The profile is built first, and InitializeProfile may reshape the profile the
            // existing data already use.
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;

            var gaugeProfile = InitializeProfile(pInfo);

            bool isAsLeft = data == CalRecord.AsLeftData;

            // A full initialization replaces the set with a new object. Otherwise the same object
            // is updated in place and its rows are kept.
            if(initialAllInfo)
            {
                data = new PressureTransmitter_TestData(pInfo, gaugeProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            }

    
            // Compares by reference the data passed in, before any rebuild, with AsLeftData.
            if(isAsLeft)
            {
                data.DataType = TestDataType.AsLeft;
            }
            else
            {
                data.DataType = TestDataType.AsFound;
            }

            //记录测试数据的数据位
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            // Reference values carry one more decimal digit than UUT readings; for example, if
            // GetDataDigits gives 2 for a resolution of 0.01, reference values round to 3.
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;

            //记录测试数据的精度要求
            data.AccuracyGrades = GlobalParam.Instance.PressureTransmitter.Accuracy;
            // Any re-initialization resets the result, so the set must be calculated again.
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            // Rows are regenerated only on a full initialization, which discards readings entered
            // so far.
            if(initialAllInfo)
            {
                //恢复测试数据
                InitilizeProfile(data);
            }
            return data;
        }

        /// <summary>
        /// Works like the full path of InitializeData, except that the caller chooses the data type
        /// and AccuracyGrades is not assigned here.
        /// </summary>
        public override TestDataBase NewTestData(TestDataType dataType)
        {
            var pInfo = this.CalRecord.UUTInfo as PressureTransmitterInfo;

            var gaugeProfile = InitializeProfile(pInfo);

            TestDataBase data;
            data = new PressureTransmitter_TestData(pInfo, gaugeProfile, GlobalParam.Instance.PressureTransmitter.Accuracy);
            data.DataType = dataType;
            

            //记录测试数据的数据位
            data.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(pInfo.Resolution);
            data.ReferenceDecimalDigits = data.UUTDecimalDigits + 1;
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            //恢复测试数据
            InitilizeProfile(data);
            return data;
        }

        /// <summary>
        /// 初始化校准→记录所需的校准信息
        /// <param name="pInfo"></param>
        /// <returns></returns>
        /// </summary>
        private PressureCalibrationProfile InitializeProfile(PressureTransmitterInfo pInfo)
        {
            // Reuses the as-left profile, otherwise the as-found one, and otherwise creates a new
            // one. A reused profile is the very object held by that set, so the new Range and
            // Points change it in place.
            var gaugeProfile = new PressureCalibrationProfile();
            if (this.CalRecord.AsLeftData != null && this.CalRecord.AsLeftData.Profile != null)
            {
                gaugeProfile = this.CalRecord.AsLeftData.Profile as PressureCalibrationProfile;
                gaugeProfile.Range = pInfo.Range;
                gaugeProfile.Points = gaugeProfile.AutoDivideSetPoints();
            }
            else if (this.CalRecord.AsFoundData != null && this.CalRecord.AsFoundData.Profile != null)
            {
                gaugeProfile = this.CalRecord.AsFoundData.Profile as PressureCalibrationProfile;
                gaugeProfile.Range = pInfo.Range;
                gaugeProfile.Points = gaugeProfile.AutoDivideSetPoints();
            }
            else
            {
                gaugeProfile.Range = pInfo.Range;
                // A new profile uses RoundTrip division, the global set-point count and no
                // negative set points.
                gaugeProfile.DivisionMethod = CalibrationPointDivisionMethod.RoundTrip;
                gaugeProfile.SetPointNumber = GlobalParam.Instance.PressureTransmitter.ZeroPointOneAccuracySetPointNumber;
                gaugeProfile.NegativeSetPointNumber = 0;
                gaugeProfile.Points = gaugeProfile.AutoDivideSetPoints();
            }
            return gaugeProfile;
        }

        protected override void InitilizeProfile(TestDataBase data)
        {
            // Rows are rebuilt from scratch. With 2 cycles of 5 points, the result is 10 rows:
            // SequenceNumber runs 1 to 5 within each cycle, and CycleIndex is 1 or 2.
            data.TestResult = CalibrationRecordTestItemStatus.InCalibration;

            var gData = data as PressureTransmitter_TestData;
            gData.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            gData.SourcePressureData = new ObservableCollection<PressureTransmitterSetPointData>();

            for (int i = 0; i < data.Profile.Cycles; i++)
            {
                for (int j = 0; j < data.Profile.TestProgramPoints.Count; j++)
                {
                    PressureTransmitterSetPointData temp =
                        new PressureTransmitterSetPointData(gData, gData.Profile.TestProgramPoints[j]);
                    // The reference value starts at the set point, rounded to the reference
                    // digits; the reference EMF starts at the row's nominal value.
                    temp.RefValue = gData.Profile.TestProgramPoints[j].SetPoint;
                    temp.RefValueString = DecimalDigitsRound.Round(temp.RefValue, gData.ReferenceDecimalDigits);
                    temp.RefEMF = temp.NominalValue;
                    temp.RefEMFString = temp.NominalValueString;

                    temp.SequenceNumber = (j + 1);
                    temp.CycleIndex = (i + 1);
                    gData.SourcePressureData.Add(temp);
                }
            }
            // The rebuilt rows are bound at once so that grouping and set-point rounding match
            // them.
            InitialBindingPressureData(gData);
        }

        private void RedoInitializeTestData(bool initialAllInfo)
        {
            // Runs only for new records. Passing true regenerates each existing set's rows;
            // passing false keeps the rows and refreshes only the digits, type and result.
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

        /// <summary>
        /// 验证计量信息
        /// </summary>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>是否成功</returns>
        public override bool ValidBaseInfo(ref string errorMessage)
        {
            bool result = true;
            // The base checks run first, and every check after them runs too, so the message lists
            // each problem on its own line and one failure cannot hide another.
            result = base.ValidBaseInfo(ref errorMessage);
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (string.IsNullOrEmpty(pInfo.UUTName))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UUTNAME") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (!pInfo.Accuracy.IsValidAccuracy())
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // Range rule: either bound NaN or a missing unit fails. When either bound is positive,
            // the lower bound must be below the upper: 0 to 100 passes, while 100 to 100 and 100
            // to 50 fail. When both bounds are zero or negative, their order is not checked.
            if (double.IsNaN(pInfo.Range.Down.P) || double.IsNaN(pInfo.Range.Up.P) || pInfo.Range.Down.Unit == null
                || ((pInfo.Range.Down.P > 0 || pInfo.Range.Up.P > 0 ) && (pInfo.Range.Down.P >= pInfo.Range.Up.P)))
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // Resolution must be a positive number; 0 and NaN both fail.
            if (double.IsNaN(pInfo.Resolution) || pInfo.Resolution <= 0)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            // Sensor type and transfer function fail only when they are the Unknow value. A null
            // transmitter type or output signal fails as well.
            if (pInfo.SensorType == PressureSensorType.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_PRESSURETYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (pInfo.TransmitterType == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_PROFILE_TRANSMITTERTYPE") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            if (pInfo.TransferFunction == TransferFunction.Unknow)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_MODULE_UUT_TRANSFERFUNCTION") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            
            if (pInfo.OutputSignal == null)
            {
                result = false;
                errorMessage += LanguageHelper.Instance.GetString("LANG_UUT_OUTPUTSINGAL") + LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY") + "！\r\n";
            }
            return result;
        }




        /// <summary>
        /// 输出设置种类改变函数
        /// </summary>
        private void SignalTypeSelectionChanged()
        {
            // Sets IsElectricSingal from the signal type ID. Missing UUT info or a missing type
            // leaves the flag unchanged. OutputSignal itself must exist.
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null)
                return;
            if (pInfo.OutputSignal.Type == null)
                return;
            if (pInfo.OutputSignal.Type.ID == SignalType.ElectricSignal.ID)
            {
                IsElectricSingal = true;
            }
            else
            {
                IsElectricSingal = false;
            }
        }

        /// <summary>
        /// 变送器种类列表改变函数
        /// </summary>
        private void TransmitterTypeSelectionChanged()
        {
            TransmitterTypeSelectionChanged(true);
        }

        /// <summary>
        /// 变送器种类列表改变函数
        /// </summary>
        private void TransmitterTypeSelectionChanged(bool isReDoInitializeTestData)
        {
            // Without UUT info or a transmitter type, nothing changes.
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (pInfo == null)
                return;
            if (pInfo.TransmitterType == null)
                return;
            // Resolves the selection to the list instance before the branches below test its ID.
            pInfo.TransmitterType = TransmitterTypeList.Where(t => t.UUTTypeID == pInfo.TransmitterType.UUTTypeID).FirstOrDefault();
            // Sub-type 10030010 forces an electric output and keeps the existing LRV, URV and
            // unit. Sub-type 10030020 hands the output to the HART item. Any other sub-type
            // mirrors the pressure range as the output.
            if (pInfo.TransmitterType.UUTTypeID == 10030010)
            {
                IsCommonTransmitter = true;
                IsHARTDevice = false;
                pInfo.OutputSignal.Type = SignalType.ElectricSignal;
                UUTUnitString = pInfo.OutputSignal.Unit;
                IsElectricSingal = true;
            }
            else if(pInfo.TransmitterType.UUTTypeID == 10030020)
            {
                IsCommonTransmitter = false;
                // IsHARTDevice is set before the HART handler is called, because that handler
                // returns at once when the flag is false.
                IsHARTDevice = true;
                HARTProcessItemSelectionChanged(isReDoInitializeTestData);
            }
            else
            {
                IsCommonTransmitter = false;
                IsHARTDevice = false;
                pInfo.OutputSignal.Type = SignalType.Pressure;
                // A pressure output mirrors the range; a 0 to 1 MPa range gives LRV 0, URV 1 and
                // unit MPa.
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.Name;
                UUTUnitString = pInfo.Range.Unit.Name;
                IsElectricSingal = false;
                UUTUnitString = pInfo.Range.Unit.Name;
            }

            
            // Rebuilds only on request: the UI command asks for it, while FormLoad does not.
            if(isReDoInitializeTestData)
            {
                //初始化检定项
                RedoInitializeTestData(true);
            }
        }

        /// <summary>
        /// 变送器传感器种类改变函数
        /// </summary>
        private void PressureSensorTypeSelectionChanged()
        {
        }

        /// <summary>
        /// 分辨力改变函数
        /// </summary>
        private void ResolutionSelectionChanged()
        {
            //重新初始化检定点数据
            RedoInitializeTestData(false);
        }

        /// <summary>
        /// 量程文本改变函数
        /// </summary>
        private void RangeTextChanged()
        {
            // Recomputes the resolution, and for a non-electric output copies the new range into
            // the signal. A full rebuild follows because InitializeProfile divides the set points
            // from the range.
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            pInfo.GetResolution();
            if(!IsElectricSingal)
            {
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.Name;
                UUTUnitString = pInfo.Range.Unit.Name;
            }
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 量程单位改变函数
        /// </summary>
        private void RangeUnitSelectionChanged()
        {
            // The range unit follows the lower bound's unit string. Unlike a range text change,
            // this handler does not rebuild the test data.
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            pInfo.Range.Unit = Unit.GetUnit(pInfo.Range.Down.SUnit);
            pInfo.Resolution = pInfo.Resolution;

            // Only a non-electric output follows the range. An electric output keeps its own span
            // and unit.
            if (!IsElectricSingal)
            {
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.Name;
                UUTUnitString = pInfo.Range.Unit.Name;
            }
        }

        /// <summary>
        /// 精度类型改变函数
        /// </summary>
        private void AccuracySelectionChanged()
        {
            // A UI change passes true, so digits and results are refreshed while the existing rows
            // stay.
            AccuracySelectionChanged(true);
        }

        /// <summary>
        /// 精度类型改变函数
        /// </summary>
        private void AccuracySelectionChanged(bool isReDoInitializeTestData)
        {
            PressureTransmitterInfo pgi = CalRecord.UUTInfo as PressureTransmitterInfo;

            // A type that is Unknow or not allowed by this configuration falls back to the first
            // allowed type. Otherwise it is re-resolved by TypeID.
            if (pgi.Accuracy.Type == AccuracyType.Unknow || !AccuracyTypeList.Contains(pgi.Accuracy.Type))
                pgi.Accuracy.Type = AccuracyTypeList.FirstOrDefault();
            else
                pgi.Accuracy.Type = AccuracyTypeList.Where(t => t.TypeID == pgi.Accuracy.Type.TypeID).FirstOrDefault();
            // Exactly one of the three accuracy editors is shown: AccuracyOne for FullSpan,
            // AccuracyTwo for Grade and AccuracyThree for Custom. Any other type leaves the
            // visibilities as they were.
            if (pgi.Accuracy.Type == AccuracyType.FullSpan)
            {
                AccuracyOne = System.Windows.Visibility.Visible;
                AccuracyTwo = AccuracyThree = System.Windows.Visibility.Hidden;
                IsShowSetDegradeList = true;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Grade)
            {
                // A grade that is Unknow or absent from the list falls back to the first grade;
                // the same rule as for the type.
                if (pgi.Accuracy.Grade == ASMEGradeType.Unknow || !AccuracyGradeList.Contains(pgi.Accuracy.Grade))
                    pgi.Accuracy.Grade = AccuracyGradeList.FirstOrDefault();
                else
                    pgi.Accuracy.Grade = AccuracyGradeList.Where(t => t.TypeID == pgi.Accuracy.Grade.TypeID).FirstOrDefault();
                AccuracyOne = AccuracyThree = System.Windows.Visibility.Hidden;
                AccuracyTwo = System.Windows.Visibility.Visible;

                IsShowSetDegradeList = false;
            }
            else if (pgi.Accuracy.Type == AccuracyType.Custom)
            {
                AccuracyTwo = AccuracyOne = System.Windows.Visibility.Hidden;
                AccuracyThree = System.Windows.Visibility.Visible;
                IsShowSetDegradeList = false;
                IsShowDegrade = false;
            }

            // Refreshes the stored accuracy text after the type or grade has been resolved.
            pgi.AccuracyStr = pgi.Accuracy.ToString();
            //初始化检定项
            if (isReDoInitializeTestData)
            {
                RedoInitializeTestData(false);
            }
        }

        /// <summary>
        /// 输出信号文本改变函数
        /// </summary>
        private void OutputSignalTextChanged()
        {
            //初始化检定项
            RedoInitializeTestData(true);
        }

        /// <summary>
        /// 输出信号单位改变函数
        /// </summary>
        private void OutputSignalUnitSelectionChanged()
        {
            // The displayed UUT unit follows the output unit. The light rebuild then updates
            // digits and results without new rows.
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            UUTUnitString = pInfo.OutputSignal.Unit;
            RedoInitializeTestData(false); 
        }

        /// <summary>
        /// 变送器种类二级列表改变函数
        /// </summary>
        private void HARTProcessItemSelectionChanged()
        {
            // A UI change passes true, so a new record gets fresh rows for the new output.
            HARTProcessItemSelectionChanged(true);
        }

        /// <summary>
        /// 变送器种类二级列表改变函数
        /// </summary>
        private void HARTProcessItemSelectionChanged(bool isReDoInitializeTestData)
        {
            // Does nothing for non-HART transmitters, so pInfo.HARTProcessItem is not updated in
            // that case either.
            if (!IsHARTDevice)
                return;
            var pInfo = CalRecord.UUTInfo as PressureTransmitterInfo;
            // AO and LOOP give a 4 to 20 mA electric output. PV mirrors the pressure range.
            // Percent gives 0 to 100 %. Any other item leaves the output signal as it is.
            if (HARTProcessItem == HART.AO 
                || HARTProcessItem == HART.LOOP)
            {
                pInfo.OutputSignal.Type = SignalType.ElectricSignal;
                pInfo.OutputSignal.LRV = 4;
                pInfo.OutputSignal.URV = 20;
                pInfo.OutputSignal.Unit = ElectricSignalUnit.mA.Name;
                IsElectricSingal = true;
                UUTUnitString = ElectricSignalUnit.mA.Name;
            }
            else if(HARTProcessItem == HART.PV)
            {
                pInfo.OutputSignal.Type = SignalType.Pressure;
                IsElectricSingal = false;
                pInfo.OutputSignal.LRV = pInfo.Range.Down.P;
                pInfo.OutputSignal.URV = pInfo.Range.Up.P;
                pInfo.OutputSignal.Unit = pInfo.Range.Unit.Name;
                UUTUnitString = pInfo.Range.Unit.Name;
            }
            else if (HARTProcessItem == HART.Percent)
            {
                pInfo.OutputSignal.Type = SignalType.ElectricSignal;
                IsElectricSingal = true;
                pInfo.OutputSignal.LRV = 0;
                pInfo.OutputSignal.URV = 100;
                pInfo.OutputSignal.Unit = "%";
                UUTUnitString = "%";
            }

            if (isReDoInitializeTestData)
                RedoInitializeTestData(true);

            // The chosen item is stored in the UUT info after any rebuild.
            pInfo.HARTProcessItem = HARTProcessItem;
        }


        public override void InitialBindingPressureData(TestDataBase testData)
        {
            // The chart is refreshed first, even when testData is null.
            RefreshErrorLineData();
            
            if (testData == null)
            {
                return;
            }

            PressureTransmitter_TestData gData = testData as PressureTransmitter_TestData;
            if (gData != null && gData.SourcePressureData != null)
            {
                // Groups the rows by CycleIndex, so each cycle appears as its own block in the
                // grid.
                var view = new System.Windows.Data.ListCollectionView(gData.SourcePressureData);
                gData.GroupedTestDataList = view;
                view.GroupDescriptions.Clear();
                view.GroupDescriptions.Add(new PropertyGroupDescription("CycleIndex"));
            }

            // Rounds the profile's set points through each row's calibration point.
            testData.Profile.RoundSetPoint(
                (from t in gData.SourcePressureData
                 select t.CalibrationPoint));
        }


        public override void RefreshErrorLineData()
        {
            // Chart points are built only when IsPass reports Pass or UnPass; any other status
            // clears the chart.
            if (this.CalRecord.AsFoundData != null)
            {
                //测试数据处于计算状态
                var foundStatus = this.CalRecord.AsFoundData.IsPass();
                if (foundStatus == CalibrationRecordTestItemStatus.Pass || foundStatus == CalibrationRecordTestItemStatus.UnPass)
                {
                    ObservableCollection<ChartPoint> _tmp = new ObservableCollection<ChartPoint>();
                    string str = string.Empty;

                    var gData = this.CalRecord.AsFoundData as PressureTransmitter_TestData;
                    this.AsFoundChartTitle = string.Format(
                        LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(
                        gData.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA"));
                    str = (gData.UUTInfo as PressureTransmitterInfo).Range.Unit.ToString();
                    var uutUnit = (gData.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit.ToString();
                    this.AsFoundChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), str);
                    this.AsFoundChartVerTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), uutUnit);

                    // t is the number of rows in cycle 1, which is the number of points per cycle.
                    var t = gData.SourcePressureData.Where(t1 => t1.CycleIndex == 1).ToList().Count;
                    for (int i = 1; i <= t; i++)
                    {
                        // Gathers the rows with sequence number i from every cycle. Of the valid
                        // ones, the chart keeps the row with the largest absolute deviation; for
                        // example, -0.04 and 0.02 keep -0.04.
                        var ldt = gData.SourcePressureData.Where(tt => tt.SequenceNumber == i).ToList();
                        for (int j = 0; j < ldt.Count; j++)
                        {
                            if (ldt[j].ValidData())
                            {
                                ChartPoint _cp = new ChartPoint();
                                _cp.SetPoint = ldt[j].CalibrationPoint.SetPoint;
                                _cp.Error = ldt[j].Deviation;
                                _cp.Tolerance = ldt[j].Tolerance;

                                // OneWay data is always drawn as up stroke. Symmetric and
                                // RoundTrip split the sequences into halves. Any other division
                                // method is drawn as a single stroke.
                                if (gData.Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                                    _cp.Stroke = Stroke.Up;
                                else if (gData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric
                                    || gData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                                    if (i - 1 < t / 2) _cp.Stroke = Stroke.Up;
                                    else _cp.Stroke = Stroke.Down;
                                else _cp.Stroke = Stroke.NA;

                                // The first valid row for a sequence adds a point; each later row
                                // replaces it only if its absolute error is larger.
                                if (_tmp.Count < i)
                                {
                                    _tmp.Add(_cp);
                                }
                                else
                                {
                                    if (Math.Abs(_cp.Error) > Math.Abs(_tmp[i - 1].Error))
                                        _tmp[i - 1] = _cp;
                                }
                            }
                        }
                    }

                    // All on an empty list is true, so the chart is cleared when there are no
                    // valid points or every tolerance is zero.
                    if (_tmp.All(p => p.Tolerance == 0))
                        AsFoundChartPoint = null;
                    else
                        AsFoundChartPoint = _tmp;
                }
                else
                {
                    AsFoundChartPoint = null;
                }
            }
            else
            {
                AsFoundChartPoint = null;
            }

            if (this.CalRecord.AsLeftData != null)
            {
                //测试数据处于计算状态
                var temp = this.CalRecord.AsLeftData.IsPass();
                // Same rules as for as-found, applied to the as-left set.
                if (temp != CalibrationRecordTestItemStatus.Pass && temp != CalibrationRecordTestItemStatus.UnPass)
                {
                    AsLeftChartPoint = null;
                }
                else
                {
                    ObservableCollection<ChartPoint> _tmp = new ObservableCollection<ChartPoint>();
                    string str = string.Empty;

                    var gData = this.CalRecord.AsLeftData as PressureTransmitter_TestData;
                    this.AsLeftChartTitle = string.Format(
                        LanguageHelper.Instance.GetString("LANG_CHART_TITLE_WITHDATATYPE"),
                        LanguageHelper.Instance.GetString(UUTTypeHelper.GetUUTType(
                        gData.UUTInfo.UUTType.UUTTypeID).ResxName),
                        LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA"));
                    str = (gData.UUTInfo as PressureTransmitterInfo).Range.Unit.ToString();
                    var uutUnit = (gData.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit.ToString();
                    this.AsLeftChartHorTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_HORITIALHEADER"), str);
                    this.AsLeftChartVerTitle = string.Format(LanguageHelper.Instance.GetString("LANG_CHART_VERTICALHEADER"), uutUnit);


                    // With 10 points per cycle, t / 2 is 5: sequences 1 to 5 draw as up stroke and
                    // 6 to 10 as down. With 5 points, integer division gives 2, so only sequences
                    // 1 and 2 are up.
                    var t = gData.SourcePressureData.Where(t1 => t1.CycleIndex == 1).ToList().Count;
                    for (int i = 1; i <= t; i++)
                    {
                        var ldt = gData.SourcePressureData.Where(tt => tt.SequenceNumber == i).ToList();
                        for (int j = 0; j < ldt.Count; j++)
                        {
                            if (ldt[j].ValidData())
                            {
                                ChartPoint _cp = new ChartPoint();
                                _cp.SetPoint = ldt[j].CalibrationPoint.SetPoint;
                                _cp.Error = ldt[j].Deviation;
                                _cp.Tolerance = ldt[j].Tolerance;

                                if (gData.Profile.DivisionMethod == CalibrationPointDivisionMethod.OneWay)
                                    _cp.Stroke = Stroke.Up;
                                else if (gData.Profile.DivisionMethod == CalibrationPointDivisionMethod.Symmetric
                                    || gData.Profile.DivisionMethod == CalibrationPointDivisionMethod.RoundTrip)
                                    if (i - 1 < t / 2) _cp.Stroke = Stroke.Up;
                                    else _cp.Stroke = Stroke.Down;
                                else _cp.Stroke = Stroke.NA;

                                if (_tmp.Count < i)
                                {
                                    _tmp.Add(_cp);
                                }
                                else
                                {
                                    if (Math.Abs(_cp.Error) > Math.Abs(_tmp[i - 1].Error))
                                        _tmp[i - 1] = _cp;
                                }
                            }
                        }
                    }
                    // As for as-found, the as-left chart is cleared when no point carries a
                    // non-zero tolerance.
                    if (_tmp.All(p => p.Tolerance == 0))
                        AsLeftChartPoint = null;
                    else
                        AsLeftChartPoint = _tmp;
                }
            }
            else
            {
                AsLeftChartPoint = null;
            }
        }

        #region SignalType

        /// <summary>
        /// 输出信号种类个数
        /// </summary>
        public List<SignalType> SignalTypeList
        {
            get
            {
                return _SignalTypeList;
            }
            set
            {
                // The constructor fills this list. TransmitterTypeSelectionChanged and
                // HARTProcessItemSelectionChanged assign SignalType members directly rather than
                // items from it.
                this.SetPropertyValue(ref _SignalTypeList, value, "SignalTypeList");       
            }
        }
        #endregion

        #region

        /// <summary>
        /// 输出信号电压或者电流值
        /// </summary>
        public List<ElectricSignalUnit> ElectricSingalUnitList
        {
            get
            {
                return _ElectricSingalUnitList;
            }
            set
            {
                this.SetPropertyValue(ref this._ElectricSingalUnitList, value, "ElectricSingalUnitList");
            }
        }
        #endregion

        #region

        /// <summary>
        /// 输出信号电压或者电流值
        /// </summary>
        public List<string> ElectricSingalUnitStrList
        {
            get
            {
                return _ElectricSingalUnitStrList;
            }
            set
            {
                this.SetPropertyValue(ref this._ElectricSingalUnitStrList, value, "ElectricSingalUnitStrList");
            }
        }
        #endregion

        #region

        /// <summary>
        /// 变送器传输函数列表
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return _TransferFunctionList;
            }
            set
            {
                this.SetPropertyValue(ref this._TransferFunctionList, value, "TransferFunctionList");
            }
        }
        #endregion

        #region Custom
        /// <summary>
        /// 变送器类型下拉列表
        /// </summary>
        public ObservableCollection<HART> HARTProcessItemList
        {
            get
            {
                return _HARTProcessItemList;
            }
            set
            {
                this.SetPropertyValue(ref this._HARTProcessItemList, value, "HARTProcessItemList");
            }
        }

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
                // The chosen resolution determines UUTDecimalDigits, and the reference digits are
                // one more.
                this.SetPropertyValue(ref this._ResolutionList, value, "ResolutionList");
            }
        }
        #endregion

        #region IsElectricSingal

        /// <summary>
        /// 输出信号是否电信号
        /// </summary>
        public bool IsElectricSingal
        {
            get { return _IsElectricSingal; }
            set
            {
                // Decides whether range edits flow into the output signal; false means the output
                // tracks the range.
                this.SetPropertyValue(ref this._IsElectricSingal, value, "IsElectricSingal");
            }
        }
        #endregion

        #region IsCommonTransmitter

        /// <summary>
        /// 变送器种类是否是普通变送器
        /// </summary>
        public bool IsCommonTransmitter
        {
            get { return _IsCommonTransmitter; }
            set
            {
                this.SetPropertyValue(ref this._IsCommonTransmitter, value, "IsCommonTransmitter");
            }
        }
        #endregion

        #region IsHARTDevice

        /// <summary>
        /// 变送器种类是否是HART器件
        /// </summary>
        public bool IsHARTDevice
        {
            get { return _IsHARTDevice; }
            set
            {
                // Gates HARTProcessItemSelectionChanged; only the 10030020 sub-type sets it to
                // true.
                this.SetPropertyValue(ref this._IsHARTDevice, value, "IsHARTDevice");
            }
        }
        #endregion

        #region HARTProcessItem

        /// <summary>
        /// HART属性
        /// </summary>
        public HART HARTProcessItem
        {
            get { return _HARTProcessItem; }
            set
            {
                // Mirrored into the UUT info whenever the HART handler runs for a HART device.
                this.SetPropertyValue(ref this._HARTProcessItem, value, "HARTProcessItem");
            }
        }
        #endregion

        #region UUTUnitString

        /// <summary>
        /// 被校仪器输出单位
        /// </summary>
        public string UUTUnitString
        {
            get { return _UUTUnitString; }
            set
            {
                // The unit shown for UUT readings; set from the output unit, the range unit, mA or
                // %, depending on the handler.
                this.SetPropertyValue(ref this._UUTUnitString, value, "UUTUnitString");
            }
        }
        #endregion

        #region IsShowHysteresisError

        /// <summary>
        /// 是否显示变差
        /// </summary>
        public bool IsShowHysteresisError
        {
            get { return _IsShowHysteresisError; }
            set
            {
                // True only when the governing profile uses Symmetric division.
                this.SetPropertyValue(ref this._IsShowHysteresisError, value, "IsShowHysteresisError");
            }
        }

        #endregion

        #region Accuracy

        /// <summary>
        /// 记录被校设备级别下第一个Visibility控件
        /// </summary>
        public System.Windows.Visibility AccuracyOne
        {
            get { return _AccuracyOne; }
            set
            {
                // Shown only for FullSpan accuracy; AccuracySelectionChanged sets all three
                // visibilities together.
                this.SetPropertyValue(ref this._AccuracyOne, value, "AccuracyOne");
            }
        }

        /// <summary>
        /// 记录被校设备级别下第二个Visibility控件
        /// </summary>
        public System.Windows.Visibility AccuracyTwo
        {
            get { return _AccuracyTwo; }
            set
            {
                this.SetPropertyValue(ref this._AccuracyTwo, value, "AccuracyTwo");
            }
        }

        /// <summary>
        /// 自定义校准精度所在控件
        /// </summary>
        public System.Windows.Visibility AccuracyThree
        {
            get { return _AccuracyThree; }
            set
            {
                this.SetPropertyValue(ref this._AccuracyThree, value, "AccuracyThree");
            }
        }
        #endregion

        #region WorkMediumList

        /// <summary>
        /// 工作介质
        /// </summary>
        public ObservableCollection<string> WorkMediumList
        {
            get { return _WorkMediumList; }
            set
            {
                this.SetPropertyValue(ref this._WorkMediumList, value, "WorkMediumList");
            }
        }
        #endregion

        #region

        /// <summary>
        /// 压力单位
        /// </summary>
        public string[] UUTRangeUnit
        {
            get { return _UUTRangeUnit; }
            set
            {
                this.SetPropertyValue(ref this._UUTRangeUnit, value, "UUTRangeUnit");
            }
        }
        #endregion

        #region

        
        /// <summary>
        /// 变送器种类下拉列表
        /// </summary>
        public ObservableCollection<UUTType> TransmitterTypeList
        {
            get
            {
                return _TransmitterTypeList;
            }
            set
            {
                // Replaced in CreateByCalibrationRecord. FormLoad and
                // TransmitterTypeSelectionChanged match the UUT info's transmitter type against
                // whatever list is current.
                this.SetPropertyValue(ref this._TransmitterTypeList, value, "TransmitterTypeList");
            }
        }
        #endregion

        #region AccuracyList
        
        /// <summary>
        /// 精度列表
        /// </summary>
        public List<AccuracyType> AccuracyTypeList
        {
            get
            {
                return _AccuracyTypeList;
            }
            set
            {
                // A type outside this list is replaced with its first entry in
                // AccuracySelectionChanged.
                this.SetPropertyValue(ref this._AccuracyTypeList, value, "AccuracyTypeList");
            }
        }
        #endregion

        #region AccuracyGradeList

        /// <summary>
        /// 精度等级列表
        /// </summary>
        public List<ASMEGradeType> AccuracyGradeList
        {
            get
            {
                return _AccuracyGradeList;
            }
            set
            {
                // The position of each entry is the downgrade order used by Degrade.
                this.SetPropertyValue(ref this._AccuracyGradeList, value, "AccuracyGradeList");
            }
        }
        #endregion

        #region

        /// <summary>
        /// 压力传感器种类列表
        /// </summary>
        public List<PressureSensorType> PressureSensorTypeList
        {
            get
                {
                    return _PressureSensorTypeList;
                }
            set
            {
                this.SetPropertyValue(ref this._PressureSensorTypeList, value, "PressureSensorTypeList");
            }
        }
        #endregion

        #region

        /// <summary>
        /// 视图名称
        /// </summary>
        public override string View { get { return _View; } }

        #endregion

        #region Title

        /// <summary>
        /// 窗口标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                this.SetPropertyValue(ref this._Title, value, "Title");
            }
        }
        #endregion

        #region ManageCommand

        /// <summary>
        /// 被校仪器信息管理命令
        /// </summary>
        public ManageUUTInfoCommandTM ManageUUTInfoCommand
        {
            get { return _ManageUUTInfoCommand; }
            set
            {
                this.SetPropertyValue(ref this._ManageUUTInfoCommand, value, "ManageUUTInfoCommand");
            }
        }

        /// <summary>
        /// 标准器管理命令
        /// </summary>
        public ManageStandardCommandTM ManageStandardCommand
        {
            get { return _ManageStandardCommand; }
            set
            {
                this.SetPropertyValue(ref this._ManageStandardCommand, value, "ManageStandardCommand");
            }
        }

        /// <summary>
        /// 实验室信息管理命令
        /// </summary>
        public ManageLabInfoCommandTM ManageLabInfoCommand
        {
            get { return _ManageLabInfoCommand; }
            set
            {
                this.SetPropertyValue(ref this._ManageLabInfoCommand, value, "ManageLabInfoCommand");
            }
        }

        /// <summary>
        /// 测试数据管理命令
        /// </summary>
        public ManageTestDataCommandTM ManageTestDataCommand
        {
            get { return _ManageTestDataCommand; }
            set
            {
                this.SetPropertyValue(ref this._ManageTestDataCommand, value, "ManageTestDataCommand");
            }
        }
        #endregion

        #region UUTInfoCommand

        /// <summary>
        /// 视图激活命令
        /// </summary>
        public IDelegateCommand ActivateCommand { get; private set; }

        /// <summary>
        /// 输出设置种类改变命令
        /// </summary>
        public IDelegateCommand SignalTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 变送器种类列表改变命令
        /// </summary>
        public IDelegateCommand TransmitterTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 变送器传感器种类列表改变命令
        /// </summary>
        public IDelegateCommand PressureSensorTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 分辨力改变命令
        /// </summary>
        public IDelegateCommand ResolutionSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 变送器种类二级列表改变命令
        /// </summary>
        public IDelegateCommand HARTProcessItemSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 量程文本改变命令
        /// </summary>
        public IDelegateCommand RangeTextChangedCommand { get; private set; }

        /// <summary>
        /// 量程单位改变命令
        /// </summary>
        public IDelegateCommand RangeUnitSelectionChangedCommand { get; private set; }

        /// <summary>
        /// 精度类型改变命令
        /// </summary>
        public IDelegateCommand AccuracySelectionChangedCommand { get; private set; }

        /// <summary>
        /// 输出信号文本改变命令
        /// </summary>
        public IDelegateCommand OutputSignalTextChangedCommand { get; private set; }

        /// <summary>
        /// 输出信号单位改变命令
        /// </summary>
        public IDelegateCommand OutputSignalUnitSelectionChangedCommand { get; private set; }


        /// <summary>
        /// Opens the custom-accuracy dialog through CustomAccuracy.
        /// </summary>
        public IDelegateCommand CustomAccuracyCommand { get; private set; }
        #endregion

        /// <summary>
        /// The view name set in the constructor and returned by View.
        /// </summary>
        private string _View;
        private string _Title;
        private ManageUUTInfoCommandTM _ManageUUTInfoCommand;
        private ManageStandardCommandTM _ManageStandardCommand;
        private ManageLabInfoCommandTM _ManageLabInfoCommand;
        private ManageTestDataCommandTM _ManageTestDataCommand;
        private ObservableCollection<string> _WorkMediumList;
        private string[] _UUTRangeUnit;
        private List<AccuracyType> _AccuracyTypeList;
        private List<ASMEGradeType> _AccuracyGradeList;
        private List<PressureSensorType> _PressureSensorTypeList;
        private ObservableCollection<UUTType> _TransmitterTypeList;
        private List<SignalType> _SignalTypeList;
        private List<ElectricSignalUnit> _ElectricSingalUnitList;
        private List<string> _ElectricSingalUnitStrList;
        private List<TransferFunction> _TransferFunctionList;
        private ObservableCollection<HART> _HARTProcessItemList;
        private ObservableCollection<double> _ResolutionList;
        /// <summary>
        /// Starts false and changes only through TransmitterTypeSelectionChanged.
        /// </summary>
        private bool _IsHARTDevice;
        private HART _HARTProcessItem;
        private string _UUTUnitString;
        /// <summary>
        /// Starts hidden and is updated in FormLoad and NewCalibrationProfile.
        /// </summary>
        private bool _IsShowHysteresisError = false;

        /// <summary>
        /// These three visibilities are set together in AccuracySelectionChanged, one visible and
        /// the other two hidden.
        /// </summary>
        private System.Windows.Visibility _AccuracyOne;
        private System.Windows.Visibility _AccuracyTwo;
        private System.Windows.Visibility _AccuracyThree;
    }
}
