/*
 * Turns tasks read from a DPCEX documentor device into local database entries: the instrument
 * under test becomes a UUT, and each selected as-found or as-left result becomes a calibration
 * record. ImportDUT fetches the task's instrument data with up to three tries, then calls
 * TaskInstrumentToUUT and saves the UUT. ImportTaskResult calls ImportRecord, which picks an
 * Import_* method by instrument category. Every Import_* method follows the same steps: fill in
 * shared calibration info, add the category-specific data, calculate, then save. One shared
 * instance holds the state that these steps read: the lab device, the DUT-import flag and the
 * UUT-match flag.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPCEX;
using ModuleInfo = Selbera.Comm.Devices.DPCEX.ModuleInfo;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        /// <summary>
        /// Lazily created single instance. The Instance getter checks it, locks on the Lock object,
        /// then checks it again, so threads racing on first use still create only one object.
        /// </summary>
        private static TaskImportHelpers _Instance;
        /// <summary>
        /// Optional standard device. When it is set, Initialize_CommonRecord puts it first in the
        /// device list of every record it builds.
        /// </summary>
        private LabDevice _LabDevice;
        /// <summary>
        /// Set to true just before TaskInstrumentToUUT runs its category switch and back to false
        /// just before it converts the result, so it is only true while the category initializers
        /// are running.
        /// </summary>
        bool IsNotMatchUUT = false;
        public static TaskImportHelpers Instance
        {
            get
            {
                // A null check outside the lock lets later calls skip locking. The second check
                // inside the lock stops a thread that waited on the lock from creating a second
                // instance.
                if (_Instance == null)
                {
                    lock (Lock)
                    {
                        if (_Instance == null)
                        {
                            _Instance = new TaskImportHelpers();
                        }
                    }
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Reads through to the ID of the task-name setting currently selected in GlobalParam, so
        /// the value follows that setting rather than being stored here.
        /// </summary>
        public int TaskNameChoose { get { return GlobalParam.Instance.SelectedTaskNameNoSetting.ID; } }
        public LabDevice LabDevice { get { return _LabDevice; } set { _LabDevice = value; } }
        /// <summary>
        /// Starts out true. ImportDUT sets it to true and ImportTaskResult sets it to false, so it
        /// tells shared code which of the two import kinds is running.
        /// </summary>
        private bool _IsImportingDUT = true;
        /// <summary>
        /// Maps each pressure unit on the left to the one on the right: absolute and gauge psi both
        /// become plain psi, and the 68 °F water-column units become their 20 °C forms.
        /// </summary>
        private Dictionary<Selbera.Domain.Unit, Selbera.Domain.Unit> UnitCorrespondence = new Dictionary<Selbera.Domain.Unit, Selbera.Domain.Unit>()
        {
            { Selbera.Domain.Mechanics.PressureUnit.psia,Selbera.Domain.Mechanics.PressureUnit.psi },
            { Selbera.Domain.Mechanics.PressureUnit.psig,Selbera.Domain.Mechanics.PressureUnit.psi },
            { Selbera.Domain.Mechanics.PressureUnit.inH2O_68F,Selbera.Domain.Mechanics.PressureUnit.inH2O_20C },
            { Selbera.Domain.Mechanics.PressureUnit.ftH2O_68F,Selbera.Domain.Mechanics.PressureUnit.ftH2O_20C },
        };
        public bool IsImportingDUT { get => _IsImportingDUT; set => _IsImportingDUT = value; }

        private TaskImportHelpers()
        {
        }

        /// <summary>
        /// Returns how many calibration records were saved. In the single-record branch this is 0
        /// or 1; in the other branch it is 0, 1 or 2. Any exception is logged and gives 0, even if
        /// one record was already saved before the failure.
        /// </summary>
        public int ImportTaskResult(ScanedTask scanedTask)
        {
            try
            {
                // Marks this as a result import rather than a DUT import, before any record code
                // reads the flag.
                IsImportingDUT = false;
                // In calibration mode, or for OEM, the selected as-found and as-left results go
                // into one combined record. If neither is selected, both are passed as null, and
                // ImportRecord still builds and saves a record.
                if (GlobalParam.Instance.IsCalibrationMode || ACalProductInfo.Company == CompanyName.OEM)
                {
                    TaskResultInfo found = null;
                    if (scanedTask.AsFoundTaskResultInfo != null && scanedTask.AsFoundTaskResultInfo.IsSelected)
                    {
                        found = scanedTask.AsFoundTaskResultInfo;
                    }
                    TaskResultInfo left = null;
                    if (scanedTask.AsLeftTaskResultInfo != null && scanedTask.AsLeftTaskResultInfo.IsSelected)
                    {
                        left = scanedTask.AsLeftTaskResultInfo;
                    }
                    var isSucceed = ImportRecord(scanedTask, found, left);
                    if (isSucceed)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    // Otherwise each selected result becomes its own record. For example, if both
                    // are selected and only the as-found save succeeds, the count is 1.
                    var importResultCount = 0;
                    if (scanedTask.AsFoundTaskResultInfo != null && scanedTask.AsFoundTaskResultInfo.IsSelected)
                    {
                        var isSucceed = ImportRecord(scanedTask, scanedTask.AsFoundTaskResultInfo, null);
                        if (isSucceed)
                        {
                            importResultCount++;
                        }
                    }
                    if (scanedTask.AsLeftTaskResultInfo != null && scanedTask.AsLeftTaskResultInfo.IsSelected)
                    {
                        // The as-left result is passed in the as-found position with null as the
                        // as-left, so it is saved as a separate one-sided record.
                        var isSucceed = ImportRecord(scanedTask, scanedTask.AsLeftTaskResultInfo, null);
                        if (isSucceed)
                        {
                            importResultCount++;
                        }
                    }
                    return importResultCount;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return 0;
            }
        }
        /// <summary>
        /// Fetches the task's instrument data from the device, turns it into a UUT and saves it.
        /// Returns false if no response came back, if the device reports an incorrect response, if
        /// the category gives no UUT, or if anything throws.
        /// </summary>
        public bool ImportDUT(ScanedTask selectedScanedTask, DPCEXDocumentorDevice decice)
        {
            try
            {
                IsImportingDUT = true;
                iResponse<TaskInstrument> taskInstrumentResponse = null;
                // Counts failed attempts. The loop stops at 3, so the call is tried at most three
                // times, and only the third exception is logged.
                var exceptionCount = 0;
                do
                {
                    try
                    {
                        taskInstrumentResponse
                              = decice.GetTaskInstrumentOnly(selectedScanedTask.TaskHeader);
                        // A successful call leaves the loop at once. For example, if the first
                        // attempt throws and the second succeeds, exceptionCount stays at 1.
                        break;
                    }
                    catch (Exception ex)
                    {
                        exceptionCount++;
                        if (exceptionCount > 2)
                        {
                            Cal2Logger.Instance.Exception(ex);
                        }
                    }
                } while (exceptionCount < 3);
                // A null response here means all three attempts threw, because a call that returns
                // always breaks out of the loop first.
                if (taskInstrumentResponse == null)
                {
                    return false;
                }
                else
                {
                    if (!taskInstrumentResponse.IsCorrect)
                    {
                        // Logs the device's response content, prefixed with ImportShowDetail,
                        // before giving up.
                        Cal2Logger.Instance.Exception(new Exception(ImportShowDetail + ":" + taskInstrumentResponse.GetContent()));
                        return false;
                    }
                    // Stays false unless TaskInstrumentToUUT finds no stored UUT for the task and
                    // sets it to true; UUTDAO.Save then receives it.
                    var isNew = false;
                    var scanedTaskTemp = selectedScanedTask;
                    // Copies each instrument part from the response onto the scanned task, so
                    // TaskInstrumentToUUT can read it from there.
                    scanedTaskTemp.Instrument = taskInstrumentResponse.Result.Instrument;
                    scanedTaskTemp.PressureInstrument = taskInstrumentResponse.Result.PressureInstrument;
                    scanedTaskTemp.TempInstrument = taskInstrumentResponse.Result.TempInstrument;
                    scanedTaskTemp.LoopInstrument = taskInstrumentResponse.Result.LoopInstrument;
                    scanedTaskTemp.FlowInstrument = taskInstrumentResponse.Result.FlowInstrument;
                    var uut = TaskInstrumentToUUT(scanedTaskTemp, ref isNew);
                    if (uut != null)
                    {
                        return UUTDAO.Save(uut, isNew);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the UUT for a scanned task. It finds the stored UUT by the task's ACal GUID, or
        /// creates a new one, then hands it to the category's info wrapper and initializer. isNew
        /// is only ever set to true here, so the caller decides its starting value. The result
        /// comes from uutBaseObj.ConvertToUUT(); the targetUUT passed by ref is not returned.
        /// </summary>
        public UUT TaskInstrumentToUUT(ScanedTask scanedTask, ref bool isNew)
        {
            var uutBaseObj = new UUTBaseInfo();
            UUT targetUUT = null;
            using (var dbContext = Cal2Context.CreateInstance(false))
            {
                IsNotMatchUUT = true;

                // The ACal GUID comes from the task header ID, and it is both the lookup key and
                // the UUTID given to a new UUT. This keeps repeated imports of the same task on
                // the same UUT row.
                var instrumentGUID = TaskQueryHelpers.Instance.GetACalGUID(scanedTask.TaskHeader.Id);
                var insData = dbContext.UUTs.FirstOrDefault(t => t.UUTID == instrumentGUID);
                if (insData == null)
                {
                    isNew = true;
                    // A new UUT starts with only its ID and cyclic calibration set; the category
                    // initializer below fills in the rest.
                    insData = new UUT()
                    {
                        IsCycleCal = true,
                        UUTID=instrumentGUID,
                    };
                }

                // Keep these categories in step with ImportRecord, so a UUT and its calibration
                // records come from the same instrument type. A category not listed here leaves
                // uutBaseObj as an empty UUTBaseInfo, and that is what gets converted.
                switch ((InstrumentCategory)scanedTask.TaskHeader.Category)
                {
                    case InstrumentCategory.DialGauge:
                        // The first error entry's tolerance is rounded to its own number of
                        // decimals. If the Errors list is empty, this throws, and ImportDUT
                        // catches it and returns false.
                        var e = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
                        // A rounded tolerance of 1.0 or more, or any OEM product, means a dial
                        // gauge. For example, 1.6 gives a dial gauge, while 0.25 gives a precision
                        // gauge unless the company is OEM.
                        if (e - 1.0 >= 0.0 || ACalProductInfo.Company == CompanyName.OEM)
                        {
                            var dialModuleInfo = new DialPressureGaugeInfo(insData);
                            uutBaseObj = Instance.InitializeDialPressureGaugeUUT(scanedTask, ref dialModuleInfo, ref targetUUT);
                        }
                        else
                        {
                            var precisionModuleInfo = new PrecisionPressureGaugeInfo(insData);
                            uutBaseObj = Instance.Initialize_PrecisionPressureGaugeUUT(scanedTask, ref precisionModuleInfo, ref targetUUT);
                        }
                        break;
                    case InstrumentCategory.DigitalGauge:
                        var digitalModuleInfo = new DigitalPressureGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_DigitalUUT(scanedTask, ref digitalModuleInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.PressureTransmitter:
                        var pressureTransmitterInfo = new PressureTransmitterInfo(insData);
                        uutBaseObj = Instance.Initialize_TransmitterUUT(scanedTask, ref pressureTransmitterInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.PressureSwitch:
                        var pressureSwitchInfo = new PressureSwitchInfo(insData);
                        uutBaseObj = Instance.Initialize_PressureSwitchUUT(scanedTask, ref pressureSwitchInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.IPConverter:
                        var iPConvertersInfo = new IPConvertersInfo(insData);
                        uutBaseObj = Instance.Initialize_IPConverterUUT(scanedTask, ref iPConvertersInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.PressureSensor:
                        // Under welrinor a pressure sensor is treated as a pressure transmitter,
                        // both here and in ImportRecord. The two switches must agree, or the
                        // record will not match its instrument.
                        if (ACalProductInfo.Company == CompanyName.welrinor)
                        {
                            var pressureTransmitterInfo2 = new PressureTransmitterInfo(insData);
                            uutBaseObj = Instance.Initialize_TransmitterUUT(scanedTask, ref pressureTransmitterInfo2, ref targetUUT);
                        }
                        else
                        {
                            var pressureSensorInfo = new PressureSensorInfo(insData);
                            uutBaseObj = Instance.Initialize_PressureSensorUUT(scanedTask, ref pressureSensorInfo, ref targetUUT);
                        }
                        break;
                    case InstrumentCategory.TemperatureIndicator:
                        var temperatureIndicatorInfo = new Pro_TemperatureIndicatorGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_TemperatureIndicatorUUT(scanedTask, ref temperatureIndicatorInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.TemperatureTransmitter:
                        var temperatureTransmitterInfo = new Pro_TemperatureTransmitterGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_TemperatureTransmitterUUT(scanedTask, ref temperatureTransmitterInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.TemperatureTransmitter_WithSensor:
                        var temperatureTransmitterWithSensorInfo = new TemperatureTransmitterInfo(insData);
                        uutBaseObj = Instance.Initialize_TemperatureTransmitterWithSensorUUT(scanedTask, ref  temperatureTransmitterWithSensorInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.TemperatureSwitch:
                        var temperatureSwitchInfo = new TemperatureSwitchInfo(insData);
                        uutBaseObj = Instance.Initialize_TemperatureSwitchUUT(scanedTask, ref temperatureSwitchInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.TemperatureSwitchByContact:
                        var temperatureSwitchByContactInfo = new Pro_TemperatureSwitchGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_TTemperatureSwitchUUT(scanedTask, ref temperatureSwitchByContactInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.LoopIndicator:
                        var lOOPIndicatorsInfo = new LOOPIndicatorsGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_LoopIndicatorUUT(scanedTask, ref lOOPIndicatorsInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.LoopConvertors:
                        var loopSignalIsolatorConvertersInfo = new LOOPSignalIsolatorConvertersGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_LoopConvertorsUUT(scanedTask, ref loopSignalIsolatorConvertersInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.LoopSwitches:
                        var lOOPLimitSwitchesAlarmsInfo = new LOOPLimitSwitchesAlarmsGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_LoopSwitchesUUT(scanedTask, ref lOOPLimitSwitchesAlarmsInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.LoopTransmitters:
                        var lOOPSensorsTransmittersInfo = new LOOPSensorsTransmittersGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_LoopTransmittersUUT(scanedTask, ref lOOPSensorsTransmittersInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.FlowDelta:
                        var fLOWDeltaPressureFlowmetersInfo = new FLOWDeltaPressureFlowmetersGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_FlowDeltaUUT(scanedTask, ref fLOWDeltaPressureFlowmetersInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.FlowInstant:
                        var fLOWInstantaneousFlowmetersGaugeInfo = new FLOWInstantaneousFlowmetersGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_FlowInstantUUT(scanedTask, ref fLOWInstantaneousFlowmetersGaugeInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.FlowTV:
                        var fLOWTachometersVortexMetersInfo = new FLOWTachometersVortexMetersGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_FlowTVUUT(scanedTask, ref fLOWTachometersVortexMetersInfo, ref targetUUT);
                        break;
                    case InstrumentCategory.FlowVT:
                        var fLOWVolumeTotalizersInfo = new FLOWVolumeTotalizersGaugeInfo(insData);
                        uutBaseObj = Instance.Initialize_FlowVTUUT(scanedTask, ref fLOWVolumeTotalizersInfo, ref targetUUT);
                        break;
                    default:
                        break;
                }
                // Cleared before conversion, so the flag is only true while the initializers above
                // are running.
                IsNotMatchUUT = false;
                return uutBaseObj.ConvertToUUT();
            }
        }

        #region 数据导入
        /// <summary>
        /// Sends a scanned task's results to the Import_* method for its category and returns that
        /// method's save result. Unknown categories return false, which ImportTaskResult counts as
        /// a failed import.
        /// </summary>
        private bool ImportRecord(ScanedTask scanTask, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var category = (InstrumentCategory)scanTask.TaskHeader.Category;
            switch (category)
            {
                case InstrumentCategory.DialGauge:
                    return Instance.Import_DialGauge(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.DigitalGauge:
                    return Instance.Import_DigitalGauge(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.PressureTransmitter:
                    return Instance.Import_PressureTransmitter(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.PressureSwitch:
                    return Instance.Import_PressureSwitch(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.IPConverter:
                    return Instance.Import_IPConverter(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.PressureSensor:
                    // This matches the welrinor rule in TaskInstrumentToUUT.
                    if (ACalProductInfo.Company == CompanyName.welrinor)
                    {
                        return Instance.Import_PressureTransmitter(scanTask, asFoundResultInfo, asLeftResultInfo);
                    }
                    else
                    {
                        return Instance.Import_PressureSensor(scanTask, asFoundResultInfo, asLeftResultInfo);
                    }
                case InstrumentCategory.TemperatureIndicator:
                    return Instance.Import_TemperatureIndicator(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.TemperatureTransmitter:
                    return Instance.Import_TemperatureTransmitter(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.TemperatureTransmitter_WithSensor:
                    return Instance.Import_TemperatureTransmitterWithSensor(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.TemperatureSwitchByContact:
                    return Instance.Import_TTemperatureSwitch(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.TemperatureSwitch:
                    return Instance.Import_TemperatureSwitch(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.LoopIndicator:
                    return Instance.Import_LoopIndicator(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.LoopConvertors:
                    return Instance.Import_LoopConvertors(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.LoopTransmitters:
                    return Instance.Import_LoopTransmitters(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.LoopSwitches:
                    return Instance.Import_LoopSwitches(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.FlowDelta:
                    return Instance.Import_FlowDelta(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.FlowInstant:
                    return Instance.Import_FlowInstant(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.FlowTV:
                    return Instance.Import_FlowTV(scanTask, asFoundResultInfo, asLeftResultInfo);
                case InstrumentCategory.FlowVT:
                    return Instance.Import_FlowVT(scanTask, asFoundResultInfo, asLeftResultInfo);
                default:
                    return false;
            }
        }

        #region 通用工具
        /// <summary>
        /// Fills the parts of a calibration record that every category shares. It sets atmosphere,
        /// verifier, lab, a 12-month interval and the data source, and builds the device list from
        /// the lab device and the pressure modules of the task's selected results. Verification and
        /// received dates are left null.
        /// </summary>
        internal void Initialize_CommonRecord(ScanedTask task, CalibrationRecord calibrationRecord)
        {
            // The lab is the login user's default laboratory as a verifier, found by the user's
            // NewUserID.
            var calibrationLabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);

            var c = new CalibrationInfo();
            c.Atmosphere = GlobalDAO.GetAtmosphereValue();
            c.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
            c.Verifier = GlobalParam.Instance.LoginUser.UserName;
            c.VerificationDate = null;
            c.LabInfo = calibrationLabInfo;
            c.CalIntervalValue = 12;
            c.ReceivedDate = null;
            c.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            calibrationRecord.CalibrationInfo = c;
            calibrationRecord.DataSource = CalRecordDataSource.Calibrator;
            calibrationRecord.IsCalibratorImportingData = true;
            // A new list on each call, so devices from an earlier record never carry over.
            calibrationRecord.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<LabDevice>();
            if (LabDevice != null)
            {
                calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(LabDevice);
            }
            // Module standards are taken from whichever results are selected on the task itself,
            // not from the results passed to the Import_* method. So when results are imported one
            // at a time, each record lists the modules of both selected results.
            if (task != null)
            {
                if (task.AsFoundTaskResultInfo != null && task.AsFoundTaskResultInfo.IsSelected)
                {
                    if (task.AsFoundTaskResultInfo.ResultInfo != null)
                    {
                        if (task.AsFoundTaskResultInfo.ResultInfo.pressureModuleInfoes != null)
                        {
                            AddLabDevices(calibrationRecord, task.AsFoundTaskResultInfo.ResultInfo.pressureModuleInfoes);
                        }
                    }
                }
                if (task.AsLeftTaskResultInfo != null && task.AsLeftTaskResultInfo.IsSelected)
                {
                    if (task.AsLeftTaskResultInfo.ResultInfo != null)
                    {
                        if (task.AsLeftTaskResultInfo.ResultInfo.pressureModuleInfoes != null)
                        {
                            AddLabDevices(calibrationRecord, task.AsLeftTaskResultInfo.ResultInfo.pressureModuleInfoes);
                        }
                    }
                }
            }
            // Calibration is the default business type; welrinor overrides it to Verification.
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            if (ACalProductInfo.Company == CompanyName.welrinor)
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
            }
        }
        /// <summary>
        /// Adds one lab device for each module standard, skipping any device whose number is
        /// already in the record's list. That way a module that appears in both the as-found and
        /// as-left results, or that matches the lab device, is listed once.
        /// </summary>
        internal void AddLabDevices(CalibrationRecord calibrationRecord, List<ModuleInfo> standards)
        {
            foreach (var item in standards)
            {
                if (string.IsNullOrEmpty(item.Sn))
                {
                    //序列号为空，模块不存在
                    var device = AddLabDevice(item.Sn, "9F13E61E58584C68B652C801DB8CBAB9");
                    if (device != null)
                    {
                        if (calibrationRecord.CalibrationInfo.CalibrationDeviceList.Where(p => p.DeviceNo == item.Sn).FirstOrDefault() == null)
                        {
                            calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(device);
                        }
                    }
                }
                else
                {
                    // Builds the range text from the module's lower and upper range values and the
                    // symbol of its parsed unit. For example, 0 to 100 in a unit with symbol psi
                    // gives "(0～100)psi".
                    var range = $"({item.Range.lRV}～{item.Range.uRV}){Selbera.Domain.Unit.Parse(item.Range.Unit).Symbol}";
                    var device = AddLabDevice(item.Sn, "58F21A57C1F748F9A6AD133A2FBD8472", range);
                    if (device != null)
                    {
                        // Devices are matched by their device number against the module serial
                        // number.
                        if (calibrationRecord.CalibrationInfo.CalibrationDeviceList.Where(p => p.DeviceNo == item.Sn).FirstOrDefault() == null)
                        {
                            calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(device);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns the lab device whose number is moduleSN. If none is stored yet, it first creates
        /// and saves one, using the configured device with systemDeviceID as a template. An empty
        /// serial number gives null. An existing device is returned unchanged, so a new moduleRange
        /// is not applied to it.
        /// </summary>
        internal LabDevice AddLabDevice(string moduleSN, string systemDeviceID, string moduleRange = "")
        {
            if (!string.IsNullOrEmpty(moduleSN))
            {
                //先通过序列号找数据库中是否已存在
                var device = LabDeviceDAO.GetLabDeviceByDeviceNo(moduleSN);
                var app = Application.Current as IApp;
                if (device == null)
                {
                    // If no configured device is found, the null-conditional reads below leave the
                    // manufacturer, name and model null, and the device is still created.
                    var configDevice = DeviceDAO.GetSpecifyDevice(systemDeviceID);
                    device = new LabDevice();
                    device.IsDelete = false;
                    device.SystemDeviceID = systemDeviceID;
                    device.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                    device.CalIntervalValue = 12;

                    device.Manufacturer = configDevice?.Manufacturer;
                    device.CreateDate = DateTime.Now;
                    device.UpdateDate = DateTime.Now;
                    device.DeviceName = configDevice?.DeviceName;
                    device.IsCycleCal = true;
                    device.DeviceNo = moduleSN;
                    device.Model = configDevice?.DeviceModel;
                    device.TechnicalSpecification = "";
                    device.NewCategoryID = "1";
                    device.Remark = "";
                    // The operator comes from the running application cast to IApp.
                    device.Operator = app.LoginUser;
                    if (!string.IsNullOrEmpty(moduleRange))
                    {
                        // The range is set first, and only then is the technical specification XML
                        // built by the device's indicator manager, replacing the empty string set
                        // above.
                        device.PressureGauge_Range = moduleRange;
                        device.TechnicalSpecification = device.TechnicalIndicatorManager.BuildXml();
                    }
                    // The new device is saved right away, on its own. It stays in the database
                    // even if the calibration record that uses it fails to save later.
                    LabDeviceDAO.Save(device);
                }
                return device;
            }
            else
            {
                return null;
            }
        }
        #endregion


        /// <summary>
        /// Builds and saves one dial-gauge record. Shared info goes in first, so the category
        /// initializer gets a record that already has its CalibrationInfo. The initializer then
        /// returns the record used from then on, Common_Calculate runs on the filled record, and
        /// the save result is returned.
        /// </summary>
        internal bool Import_DialGauge(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var matchingResult = new CalibrationRecord();
            Initialize_CommonRecord(task, matchingResult);
            matchingResult = Initialize_Dial(task, ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            Common_Calculate(ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(matchingResult);
        }
        /// <summary>
        /// Same steps as Import_DialGauge, with the digital-gauge initializer.
        /// </summary>
        internal bool Import_DigitalGauge(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var matchingResult = new CalibrationRecord();
            Initialize_CommonRecord(task, matchingResult);
            matchingResult = Initialize_Digital(task, ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            Common_Calculate(ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(matchingResult);
        }
        /// <summary>
        /// Same steps with the transmitter initializer. Pressure sensors also come here under
        /// welrinor.
        /// </summary>
        internal bool Import_PressureTransmitter(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var matchingResult = new CalibrationRecord();
            Initialize_CommonRecord(task, matchingResult);
            matchingResult = Initialize_Transmitter(task, ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            Common_Calculate(ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(matchingResult);
        }
        /// <summary>
        /// Same steps with the pressure-switch initializer.
        /// </summary>
        internal bool Import_PressureSwitch(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var matchingResult = new CalibrationRecord();
            Initialize_CommonRecord(task, matchingResult);
            matchingResult = Initialize_PressureSwitch(task, ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            Common_Calculate(ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(matchingResult);
        }
        /// <summary>
        /// Same steps with the I/P converter initializer.
        /// </summary>
        internal bool Import_IPConverter(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var matchingResult = new CalibrationRecord();
            Initialize_CommonRecord(task, matchingResult);
            matchingResult = Initialize_IPConverter(task, ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            Common_Calculate(ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(matchingResult);
        }
        /// <summary>
        /// Same steps with the pressure-sensor initializer. It is only used for companies other
        /// than welrinor.
        /// </summary>
        internal bool Import_PressureSensor(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var matchingResult = new CalibrationRecord();
            Initialize_CommonRecord(task, matchingResult);
            matchingResult = Initialize_PressureSensor(task, ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            Common_Calculate(ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(matchingResult);
        }
        /// <summary>
        /// Same steps with the temperature-indicator initializer. Either result argument may be
        /// null when results are imported one at a time.
        /// </summary>
        internal bool Import_TemperatureIndicator(ScanedTask task, TaskResultInfo asFoundResultInfo, TaskResultInfo asLeftResultInfo)
        {
            var matchingResult = new CalibrationRecord();
            Initialize_CommonRecord(task, matchingResult);
            matchingResult = Initialize_TemperatureIndicator(task, ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            Common_Calculate(ref matchingResult, asFoundResultInfo, asLeftResultInfo);
            return CalibrationDataBAO.SaveForDataCenter(matchingResult);
        }
        #endregion
    }
}
