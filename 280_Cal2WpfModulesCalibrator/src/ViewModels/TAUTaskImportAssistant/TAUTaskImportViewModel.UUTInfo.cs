/*
 * Turns data read from a TAU device into calibration records, and finds or builds the lab devices
 * those records refer to. SetUUTInfo maps the application type and save-data model to a UUT type
 * ID. It reuses the most recently updated stored UUT of that type or builds a new one, fills
 * fields for that type, attaches a matching UUTInfo to the record and parses the UUT into it.
 * Temperature source boxes differ: they bind a lab device and return early. GetCalibrationDevices
 * and GetOrCreateT02ReferenceInfo look up a lab device by the view model's SN and build one from
 * SN and Name when none is stored. ImportData starts a background thread that walks the selected
 * items through a caller-supplied import function while updating the progress properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Data;

using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Data.TAU;
using System.Threading;
using Cal2.DomainModel.Calibration;
using Selbera.Comm.Devices.TAU;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant.Data;
using Cal2.DomainModel;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase.Humiditys;

using Cal2.Wpf.Helpers;
using Localization = Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TAUTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// set uut info
        /// </summary>
        private void SetUUTInfo(CalibrationRecord calRecord, PBDataSaveModelBase pbSaveData, TAUApplicationDataInfo dataInfo, string channelNmae = null)
        {
            //create UUT
            UUT uut = null;
            // Stays 0 when the application type matches none of the branches below, or when an
            // environmental data count fits no rule; the lookup then searches for UUTs with type
            // ID 0.
            int uutTypeID = 0;
            // Set only when no stored UUT of the type exists; several sensor branches use it to
            // fill default input ranges only on new UUTs, so an existing UUT keeps its stored
            // range.
            bool isNewUUT = false;


            // Most branches choose the type ID from the application type alone; the environmental
            // and thermocouple branches also inspect the save-data model to choose between two
            // IDs.
            if (dataInfo.ApplicationType == ApplicationTypes.TempCalibrator)
            {
                uutTypeID = 500010;//电子手持式温度校验仪(T03)
            }
            else if (dataInfo.ApplicationType == ApplicationTypes.HumidityCalibrator)
            {
                uutTypeID = 220020;//湿度温度校准器
            }
            else if (dataInfo.ApplicationType == ApplicationTypes.EnvironmentalTestEquipment)
            {
                PBDataSaveModel_TF thisContext = pbSaveData as PBDataSaveModel_TF;
                // Stability test data, or exactly 8 data entries, selects the single box type; 5
                // or 11 entries select the dual box type. For example, a non-stability set with 11
                // entries gives 290010, and one with 7 entries leaves the ID at 0.
                if (thisContext.IsStabilityTestData || thisContext.Data.Count == 8)
                    uutTypeID = 290000;//温度源箱
                else if (thisContext.Data.Count == 5 || thisContext.Data.Count == 11)
                    uutTypeID = 290010;//双槽温度源箱
            }
            else if (dataInfo.ApplicationType == ApplicationTypes.IntrinsicTemperatureSensor)
            {
                uutTypeID = 200200;//工业铂热电阻
            }
            else if (dataInfo.ApplicationType == ApplicationTypes.RTDSensor_Sword)
            {
                uutTypeID = 200500;//基准铂热电阻
            }
            else if (dataInfo.ApplicationType == ApplicationTypes.RTDSensor_Station)
            {
                uutTypeID = 200300;//标准热电阻
            }
            else if (dataInfo.ApplicationType == ApplicationTypes.ThermocoupleSensor)
            {
                PBDataSaveModel_SE thisContext = pbSaveData as PBDataSaveModel_SE;
                // Only the sensor names "S", "R" and "B" choose the noble-metal type; any other
                // name, including an empty one, falls to the base-metal type.
                if (thisContext.UUTSensorName == "S" || thisContext.UUTSensorName == "R" || thisContext.UUTSensorName == "B")
                    uutTypeID = 200000;//热电偶检定-贵金属
                else
                    uutTypeID = 200100;//热电偶检定-廉金属
            }
            else if (dataInfo.ApplicationType == ApplicationTypes.ThermisterThermometer_Login3H)
            {
                uutTypeID = 200400;//热敏电阻温度计
            }
            else if (dataInfo.ApplicationType == ApplicationTypes.TemperatureTransmittingTester)
            {
                uutTypeID = 220010;//温度变送器
            }


            //use uutTypeID to get uut
            IEnumerable<UUT> uutList = DataAccess.DataClass.UUTDAO.GetData().Where(t => t.UUTTypeID == uutTypeID);

            // With no stored UUT of this type, a new one is built with class 200 and the sequence
            // number as its factory number; otherwise the stored UUT is reused and edited in
            // place.
            if (uutList == null || uutList.Count() == 0)
            {
                uut = new UUT()
                {
                    UUTTypeID = uutTypeID,
                    UUTClassID = 200,
                    FactoryNo = dataInfo.SequenceNumber.ToString()
                };

                isNewUUT = true;
            }
            else
            {
                // Of several stored UUTs of the same type, the one with the latest UpdateDate
                // wins.
                uut = uutList.OrderByDescending(t => t.UpdateDate).FirstOrDefault();
            }

            //modify task name info
            int settingID = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
            // The global task-name setting decides which number field receives the task name. IDs
            // 10, 30, 40 and 50 pick consignation, sample and the two reserve numbers; any other
            // ID writes FactoryNo, replacing the sequence number a new UUT got above. For example,
            // setting 30 puts the task name in SampleNo, and FactoryNo keeps the sequence number.
            switch (settingID)
            {
                case 10: uut.ConsignationNo = dataInfo.TaskName; break;
                case 30: uut.SampleNo = dataInfo.TaskName; break;
                case 40: uut.ReserveNoOne = dataInfo.TaskName; break;
                case 50: uut.ReserveNoTwo = dataInfo.TaskName; break;
                default: uut.FactoryNo = dataInfo.TaskName; break;
            }

            //environment test
            if (pbSaveData is PBDataSaveModel_ETF)
            {
                // Only when both the humidity transducer name and its SN are blank is the sub-type
                // switched to 50001001 from the current type's list; otherwise the UUT keeps its
                // sub-type.
                PBDataSaveModel_ETF thisContext = pbSaveData as PBDataSaveModel_ETF;

                //get sub uut
                if (string.IsNullOrWhiteSpace(thisContext.HumidityTestTransducerName) && string.IsNullOrWhiteSpace(thisContext.HumidityTestTransducerSN))
                    uut.UUTSubType = uut.CurrentUUTType.SubUUTTypeList.FirstOrDefault(t=>t.UUTTypeID == 50001001);

                // Temperature and humidity display resolutions come from the decimals the device
                // reports.
                uut.UUTResolution = thisContext.TemperatureDecimals;
                uut.UUTResolution2 = thisContext.HumidityDecimals;
                // The two input ranges are fixed, 0 to 100 and 20 to 80, and overwrite whatever a
                // reused UUT had stored.
                uut.InputSignalLRV = 0;
                uut.InputSignalURV = 100;
                uut.InputSignalLRV2 = 20;
                uut.InputSignalURV2 = 80;
                uut.CalInterval = 12;
                uut.CalIntervalDateTypeObject = DomainModel.Common.CalibrationIntervalDateType.Months;
                // The unit must be parsed first, because the default temperature tolerances on the
                // next line are looked up for that unit.
                uut.TemperatureUnitObject = Selbera.Domain.Unit.Parse(thisContext.SysUnitName);
                uut.TemperatureTolerances = MetrologyBase.SpaceTemperatureField.TemperatureToleranceManager.GetDefaultTemperatureTolerances(uut.TemperatureUnitObject);
                uut.HumidityTolerances = MetrologyBase.SpaceTemperatureField.HumidityToleranceManager.GetDefaultHumidityTolerances();
                uut.Name = thisContext.TestName;
                calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.EnvironmentalTestEquipmentInfo();
            }
            //T04 temperature source box
            else if (pbSaveData is PBDataSaveModel_TF)
            {
                // The lab device is looked up by the temperature source SN. When none is stored, a
                // new one is built here but not saved, and its system device ID depends on the box
                // type ID chosen above.
                PBDataSaveModel_TF thisContext = pbSaveData as PBDataSaveModel_TF;
                var lab = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(thisContext.TemperatureSourceSN);
                if (lab == null)
                {
                    lab = new DomainModel.TestConfiguration.LabDevice();
                    // A type ID other than the two box types leaves SystemDeviceID unset, so the
                    // device lookup below finds no match.
                    if (uutTypeID == 290000)
                        lab.SystemDeviceID = "FCA20F1E4A1F45E8A569F1B79BCF0933";
                    else if (uutTypeID == 290010)
                        lab.SystemDeviceID = "40E10A0776424E399829F7537E50979D";

                    lab.UpdateDate = DateTime.Now;
                    lab.IsDelete = false;

                    var app = Application.Current as IApp;

                    lab.Operator = app.LoginUser;
                    // The category comes from the first reference category record returned.
                    lab.NewCategoryID = DataAccess.DataClass.ReferenceCategoryDAO.GetData().FirstOrDefault().NewCategoryID;
                    // When the source SN is empty, the test name serves as the device number.
                    lab.DeviceNo = string.IsNullOrEmpty(thisContext.TemperatureSourceSN) ? thisContext.TestName : thisContext.TemperatureSourceSN;
                    

                    // Name, manufacturer and model are copied from the enabled system device whose
                    // ID equals the chosen system device ID; with no match they stay unset.
                    var device = Cal2.DataAccess.Config.DeviceDAO.GetEnableDevices().FirstOrDefault(t => t.ID == lab.SystemDeviceID);
                    if (device != null)
                    {
                        lab.DeviceName = device.DeviceName;
                        lab.DeviceName = device.DeviceName;
                        lab.Manufacturer = device.Manufacturer;
                        lab.Model = device.DeviceModel;
                    }

                    lab.CalIntervalDateTypeObject =DomainModel.Common.CalibrationIntervalDateType.Months;
                    lab.CalIntervalValue = 12;
                    lab.IsCycleCal = true;

                    // A fresh ID is assigned only to a newly built lab device; a stored one keeps
                    // its ID.
                    lab.DeviceID = Cal2.Core.Cal2Guid.NewGuid();
                }

                // For source boxes the lab device, not the UUT, becomes the record's DUT info, and
                // SetLabDeviceDUTInfo is run on it straight away.
                calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.Temperature.TemperatureLabDeviceDUTInfo() { DUTInfo = lab };
                (calRecord.UUTInfo as DomainModel.Calibration.UUTInfo.Temperature.TemperatureLabDeviceDUTInfo).SetLabDeviceDUTInfo();
                // Returning here skips ParseUUT at the end, so the UUT found or built above, with
                // its task-name field, is not parsed into the record for this model.
                return;
            }
            //thermocouples   
            else if (pbSaveData is PBDataSaveModel_SE)
            {
                // Thermocouples and the resistance and transmitter sensors share this save-data
                // model; the sub-branches below choose by the type ID computed earlier.
                PBDataSaveModel_SE thisContext = pbSaveData as PBDataSaveModel_SE;
                uut.Resolution = 2;
                uut.Resolution2 = 3;
                uut.TemperatureUnitObject = Selbera.Domain.Unit.Parse((pbSaveData as PBDataSaveModel_SE).SystemTEMPUnitName);
                uut.Name = thisContext.TestName;


                // Uses the same field mapping as the task-name step above, so for this model the
                // sensor SN replaces the task name in whichever number field the setting selects.
                switch (settingID)
                {
                    case 10: uut.ConsignationNo = thisContext.UUTSensorSN; break;
                    case 30: uut.SampleNo = thisContext.UUTSensorSN; break;
                    case 40: uut.ReserveNoOne = thisContext.UUTSensorSN; break;
                    case 50: uut.ReserveNoTwo = thisContext.UUTSensorSN; break;
                    default: uut.FactoryNo = thisContext.UUTSensorSN; break;
                }

                //industrial platinum resistance thermometer
                if (uutTypeID == 200200)
                {
                    uut.TemperatureCalibrationLevel = DomainModel.Temperatures.TemperatureUUTCalibrationLevel.UnKnown;
                    uut.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.ACalLevel;

                    // The range comes from the sensor info when it is found. Without it, only a
                    // new UUT gets the default 0 to 420 range, and a reused UUT keeps its stored
                    // range.
                    var sensor = GeSensorInfoBySensorName(thisContext.UUTSensorName, thisContext.UUTSensorSN);
                    if (sensor != null)
                    {
                        uut.InputSignalLRV = sensor.TechnicalIndicator.Range.Lower.Value;
                        uut.InputSignalURV = sensor.TechnicalIndicator.Range.Upper.Value;
                    }
                    else if (isNewUUT)
                    {
                        uut.InputSignalLRV = 0;
                        uut.InputSignalURV = 420;
                    }

                    // The default delta TCR tolerance is set on the UUT before the RTD info is
                    // created and later parsed from it.
                    DomainModel.Calibration.UUTInfo.RTDInfo.SetDefaultDeltaTCRTolerance(uut);
                    calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.RTDInfo();
                }
                //廉金属热电偶（T类）
                else if (uutTypeID == 200100)
                {
                    uut.TemperatureCalibrationLevel = DomainModel.Temperatures.TemperatureUUTCalibrationLevel.UnKnown;
                    uut.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.ACalLevel;

                    uut.TCDiameter = 0.3;//default is 0.3
                    // The sub-type is looked up in TC_TYPE_ACL_DICTIONARY by the sensor name, the
                    // same name that chose base metal over noble metal above.
                    uut.UUTSubTypeID = TC_TYPE_ACL_DICTIONARY[(pbSaveData as PBDataSaveModel_SE).UUTSensorName];

                    if (isNewUUT)
                    {
                        uut.InputSignalLRV = 0;
                        uut.InputSignalURV = 1300;
                    }

                    calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.CheapMetalTCInfo();
                }
                //贵金属热电偶(S/B/R)
                else if (uutTypeID == 200000)
                {
                    uut.TemperatureCalibrationLevel = DomainModel.Temperatures.TemperatureUUTCalibrationLevel.UnKnown;
                    uut.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.ACalLevel;//-->ACalLevel

                    uut.TCDiameter = 0.3;//default is 0.3
                    uut.UUTSubTypeID = TC_TYPE_ACL_DICTIONARY[(pbSaveData as PBDataSaveModel_SE).UUTSensorName];

                    if (isNewUUT)
                    {
                        uut.InputSignalLRV = 0;
                        uut.InputSignalURV = 1300;
                    }

                    calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.NobleMetalTCInfo();
                }
                //RTD普通级
                else if (uutTypeID == 200300)
                {
                    // Sets a full-span tolerance of 2, a diameter of 0.5 and the regular accuracy
                    // level; the range rules that follow match the platinum branch, but the
                    // fallback for a new UUT is 0 to 1300.
                    uut.ToleranceFullSpan = 2;//default
                    uut.TCDiameter = 0.5;//default is 0.5
                    uut.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.RegularLevel;
                    
                    var sensor = GeSensorInfoBySensorName(thisContext.UUTSensorName, thisContext.UUTSensorSN);
                    if (sensor != null)
                    {
                        uut.InputSignalLRV = sensor.TechnicalIndicator.Range.Lower.Value;
                        uut.InputSignalURV = sensor.TechnicalIndicator.Range.Upper.Value;
                    }
                    else if (isNewUUT)
                    {
                        uut.InputSignalLRV = 0;
                        uut.InputSignalURV = 1300;
                    }
                    calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.STDSTCInfo();
                }
                //基准铂热电阻
                else if (uutTypeID == 200500)
                {
                    uut.TemperatureCalibrationLevel = DomainModel.Temperatures.TemperatureUUTCalibrationLevel.ClassOne;
                    uut.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.ACalLevel;

                    uut.ToleranceFullSpan = 2;//default
                    uut.Resolution = 4;
                    uut.Resolution2 = 6;

                    // These starting values are replaced, since GetSPRTType must assign both out
                    // parameters before it returns.
                    SPRT_HR_Type hrType = SPRT_HR_Type.TPW_630;
                    SPRT_LR_Type lrType = SPRT_LR_Type.TPW_0;

                    //find and replace type
                    DomainModel.Calibration.UUTInfo.SPRTInfo.GetSPRTType((pbSaveData as PBDataSaveModel_SE).SetPointsValue, out hrType, out lrType);
                    // The high-range and low-range types are derived from the set points, so a
                    // reused UUT has its stored types replaced on every import.
                    uut.HRType = hrType;
                    uut.LRType = lrType;

                    if (isNewUUT)
                    {
                        // Only a new UUT takes its range from the derived types: the upper limit
                        // from the high-range type and the lower limit from the low-range type.
                        uut.InputSignalURV = MetrologyBase.Temperatures.Conversions.ConverterSPRT_HR_TypeToRangeHelper.ConverterHRTypeToRangUpper(hrType);
                        uut.InputSignalLRV = MetrologyBase.Temperatures.Conversions.ConverterSPRT_LR_TypeToRangeHelper.ConverterLRTypeToRangLower(lrType);
                    }

                    calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.SPRTInfo();
                }
                //电阻式数字温度计
                else if (uutTypeID == 200400)
                {
                    // Unlike the other sensor branches, there is no default range here; when the
                    // sensor is not found, the UUT keeps whatever range it already has.
                    uut.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FullSpan;
                    uut.ToleranceFullSpan = 0.5;

                    var sensor = GeSensorInfoBySensorName(thisContext.UUTSensorName, thisContext.UUTSensorSN);
                    if (sensor != null)
                    {
                        // The as-cast yields null when the sensor's indicator is of another type,
                        // while the range is still copied.
                        uut.ThermistorThermometerTechnicalIndicator = sensor.TechnicalIndicator as MetrologyBase.TechnicalIndicator.ThermistorThermometerIndicator;
                        uut.InputSignalLRV = sensor.TechnicalIndicator.Range.Lower.Value;
                        uut.InputSignalURV = sensor.TechnicalIndicator.Range.Upper.Value;
                    }
                    
                    calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.ThermistorThermometerInfo();
                }
                //温度变送器
                else if (uutTypeID == 220010)
                {
                    // Sub-type, electric output signal, full-span accuracy and a tolerance of 1
                    // are fixed; only the ranges and function come from the device.
                    uut.UUTSubTypeID = 22001010;
                    uut.TemperatureTransimitterOutputSignalTypeObject = SignalType.ElectricSignal;
                    uut.SelectedTemperatureAccuracyType = DomainModel.Temperatures.TemperatureAccuracyType.FullSpan;
                    uut.ToleranceFullSpan = 1;

                    try
                    {
                        // Sensor headers are searched by sensor name, and the Id of the first
                        // match is used as the key for reading the transducer details.
                        var condition = new TransSearchCondition() { AboutString=thisContext.UUTSensorName};
                        var response = TAUdeviceInstance.GetSensorHeaders(condition);
                        if (response.IsCorrect && response.Result != null && response.Result.Count > 0)
                        {
                            string sensorName = response.Result.FirstOrDefault().Id.ToString();
                            var response2 = TAUdeviceInstance.GetSensorInfo<TransducerInfo>(sensorName);

                            if (response2.IsCorrect && response2.Result != null)
                            {
                                var result = response2.Result;
                                uut.InputSignalLRV = result.InputLRV;
                                uut.InputSignalURV = result.InputURV;
                                uut.OutputSignalLRV = result.OutputLRV;
                                uut.OutputSignalURV = result.OutputURV;
                                // A current output maps to mA and any other output type to volts;
                                // a linear function maps to Linear and any other function to
                                // Square.
                                uut.OutputSignalUnitString = result.OutputType == OutputType.Current ? DomainModel.ElectricSignalUnit.mA.Name : DomainModel.ElectricSignalUnit.Volts.Name;
                                uut.TransferFunctionObject = result.FunctionType == FuncType.Linear ? DomainModel.TransferFunction.Linear : DomainModel.TransferFunction.Square;
                            }
                        }
                    }
                    catch
                    {

                    }

                    // Created after the try block, so the record gets transmitter info even when a
                    // device query throws and the ranges keep their earlier values.
                    calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.TemperatureTransmitterInfo();
                }

            }
            //温度开关
            else if (pbSaveData is PBDataSaveModel_SW)
            {
                // The sub-type comes from the switch category through SWITCH_TYPE_ACL_DICTIONARY.
                PBDataSaveModel_SW thisContext = pbSaveData as PBDataSaveModel_SW;

                uut.UUTSubTypeID = SWITCH_TYPE_ACL_DICTIONARY[thisContext.SwCategory];

                // A non-empty channel name replaces the UUT name; otherwise the stored or new name
                // stays.
                if (!string.IsNullOrEmpty(channelNmae))
                    uut.Name = channelNmae;

                uut.Resolution = thisContext.Decimals;
                uut.Resolution2 = 3;

                calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.TemperatureSwitchInfo();
            }

            //parse uutInfo to calibrationRecord
            calRecord.UUTInfo.ParseUUT(uut);

        }

        /// <summary>
        /// get or create calibration devices
        /// </summary>
        /// <param name="dataInfo"></param>
        /// <param name="pbSaveData"></param>
        /// <returns></returns>
        private List<DomainModel.TestConfiguration.LabDevice> GetCalibrationDevices(TAUApplicationDataInfo dataInfo, PBDataSaveModelBase pbSaveData)
        {
            // Any exception makes the method return null instead of a list, so callers must tell
            // null apart from a one-element list.
            try
            {
                List<DomainModel.TestConfiguration.LabDevice> deviceList = new List<DomainModel.TestConfiguration.LabDevice>();

                // The lookup uses the view model's SN, not a value from dataInfo, so every call
                // looks up the same device for the current instrument.
                DomainModel.TestConfiguration.LabDevice lab = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(SN);
                if (lab == null)
                {
                    var app = Application.Current as IApp;

                    // The new device is only built here and not saved, unlike in
                    // GetOrCreateT02ReferenceInfo. Its due date is one year after the data's
                    // update time; for an update time on 29 February, AddYears gives 28 February.
                    lab = new DomainModel.TestConfiguration.LabDevice()
                    {
                        IsDelete = false,
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,
                        CalDate = dataInfo.UpdateTime,
                        DueDate = dataInfo.UpdateTime.AddYears(1),
                        DeviceName = Name,
                        Model = Name,
                        IsCycleCal = true,
                        DeviceNo = SN,
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator =app.LoginUser
                    };
                }

                deviceList.Add(lab);

                return deviceList;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing when no TAU device instance is set; otherwise it sets up progress state on
        /// the calling thread and runs the imports on a worker thread.
        /// </summary>
        void ImportData(IEnumerable<TAUApplicationDataInfo> dataList, Func<TAUApplicationDataInfo, ImportResultType> importDataFunction, bool isEnableDelete = false)
        {
            if (TAUdeviceInstance != null)
            {
                EnableToolbar = false;
                StatusFlag = 2;
                CoursorFlag = true;

                BarCurrentValue = 0;
                // The bar maximum counts only selected items, so unselected items in the list
                // leave the progress untouched.
                BarMaxValue = dataList.Where(t => t.IsSelected).Count();
                IsBarVisibleFlag = true;
                ImportShowInfo =string.Format("{0}({1}/{2})\r\n", Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());

                // Failure texts and counters are reset before each run, so the results describe
                // only the latest import.
                importFailInfos = new List<string>();
                importSuccessedCount = 0;
                importACalRecordCount = 0;

                var importSuccessInfos = new List<TAUApplicationDataInfo>();
                Thread t = new Thread(() =>
                {
                    foreach (var v in dataList)
                    {
                        if (EnableToolbar == false)
                            break;
                        if (!v.IsSelected)
                            continue;

                        // Matches while the last selected item is being handled. For example, with
                        // 3 selected items, BarCurrentValue is 2 when the third starts, which
                        // equals 3 - 1, so the cursor flag clears before that import runs.
                        if (BarCurrentValue == BarMaxValue - 1)
                        {
                            CoursorFlag = false;
                        }

                        BarCurrentValue = BarCurrentValue + 1;
                        ImportShowInfo = ImportShowInfo + string.Format("\r\n{0}({1}/{2}){3}......",
                            Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"),
                            BarCurrentValue.ToString(),
                            BarMaxValue.ToString(),
                            v.TaskName);
                        System.Threading.Thread.Sleep(200);

                        // Snapshots the success count so a change after the switch marks this item
                        // as successful without evaluating the import result again.
                        int currentCount = importSuccessedCount;

                        // Success records the item and raises the count; Failed stores
                        // "ApplicationName:TaskName" for reporting; Repeat only appends its
                        // message and counts as neither.
                        switch (importDataFunction(v))
                        {
                            case ImportResultType.Success:
                                importSuccessInfos.Add(v);
                                importSuccessedCount++;
                                ImportShowInfo = ImportShowInfo + " " + Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTDATASUCESS");
                                break;
                            case ImportResultType.Failed:
                                importFailInfos.Add(string.Format("{0}:{1}", v.ApplicationName, v.TaskName));
                                ImportShowInfo = ImportShowInfo + " " + Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTDATAFAIL");
                                break;
                            case ImportResultType.Repeat:
                                ImportShowInfo = ImportShowInfo + " " + Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTDATARE");
                                break;
                        }

                        //if import is successed
                        if (currentCount != importSuccessedCount)
                        {
                            //delte data
                            if (isEnableDelete)
                            {
                                // The device cache for the application type is deleted only after
                                // a successful import with deletion enabled; failed and repeated
                                // items keep their cache.
                                TAUdeviceInstance.DeleteCache(v.ApplicationType);
                            }
                        }
                    }
                    // Successful application types are sent only after the loop ends, once per
                    // successful item, in import order.
                    foreach (var v in importSuccessInfos)
                    {
                        DataProvider.SendData(v.ApplicationType);
                    }

                    EnableToolbar = true;
                    StatusFlag = 0;
                    CoursorFlag = false;

                    // Setting both values to 1 shows the bar as full once the run ends.
                    BarCurrentValue = 1;
                    BarMaxValue = 1;
                    // Chooses the finished message or the no-data message by the size of the whole
                    // list, not by how many items were selected.
                    ImportShowInfo = dataList.Count() > 0 ? Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFINISHED") : Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NODATASTOREIN");

                    // StatusFlag goes back to 2 when any import failed, so a failed run keeps the
                    // status set at the start.
                    if (importFailInfos.Count > 0)
                        StatusFlag = 2;
                });
                // Called before Start; IsBackground lets the process end without waiting for a
                // running import.
                Localization.LanguageHelper.Instance.SetNonUIThreadCulture(t);
                t.IsBackground = true;
                t.Start();
            }
        }

        /// <summary>
        /// SOLTAFEN   get or create SOLTAFEN  ReferenceInfo
        /// </summary>
        /// <returns></returns>
        private DomainModel.TestConfiguration.LabDevice GetOrCreateT02ReferenceInfo()
        {
            // The lookup runs outside the try block, so an exception from it reaches the caller,
            // while errors while creating or saving are swallowed.
            DomainModel.TestConfiguration.LabDevice reference = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(SN);
            try
            {
                //创建/生成 referenceInfo
                if (reference == null)
                {
                    // Defaults used when the system device is missing or has empty fields: no
                    // manufacturer, and the current Name as the model.
                    string manufacturer="";
                    string model = Name;
                    DomainModel.TestConfiguration.ConfigurableDevice device = Cal2.DataAccess.Config.DeviceDAO.GetSpecifyDevice("F5D6FF4BF0A94E55851B8A8C1499EA30");
                    if (device != null)
                    {
                        // A non-empty device name overwrites the view model's Name property
                        // itself, not a local copy, so later uses of Name see the system device
                        // name.
                        if(!string.IsNullOrEmpty(device.DeviceName)){Name = device.DeviceName;}
                        if(!string.IsNullOrEmpty(device.DeviceModel)){model = device.DeviceModel;}
                        if(!string.IsNullOrEmpty(device.Manufacturer)){manufacturer = device.Manufacturer;}
                    }
                    var app = Application.Current as IApp;
                    reference = new DomainModel.TestConfiguration.LabDevice()
                    {
                        IsDelete = false,
                        SystemDeviceID = "F5D6FF4BF0A94E55851B8A8C1499EA30",
                        CalIntervalDateTypeObject = DomainModel.Common.CalibrationIntervalDateType.Months,
                        CalIntervalValue = 12,
                        Manufacturer = manufacturer,
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,
                        DeviceName = Name,
                        IsCycleCal = true,
                        DeviceNo = SN,
                        Model = model,
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser
                    };
                    // The new device is saved at once; if Save throws, the catch swallows the
                    // exception and the unsaved device is still returned.
                    DataAccess.Config.LabDeviceDAO.Save(reference);
                }
            }
            catch { }
            return reference;
        }
    }
}
