/*
 * Converts an instrument record read from the calibrator into a UUT entity, and imports a
 * temperature sensor from the device as a lab device. DIInstrumentToUUT first looks for an
 * existing UUT by device ID. If the update-not-map setting allows it, it falls back to a
 * serial-number match on a configurable numbering field. Failing both, it builds a new UUT with
 * type, numbering and calibration-interval defaults. It then overwrites general fields, signal
 * ranges, tolerances and category-specific data, and for some categories rewrites the binary
 * calibration profile so it holds a switch test item. The UUT is returned unsaved, with isNew
 * telling the caller whether it was created. ImportTemperatureSensor queries the device up to
 * three times, converts the reply through SensorInfoToLabDevice, then inserts, restores or reports
 * the lab device as already existing.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    using Cal2.DataAccess;
    using Cal2.DataAccess.Config;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.Profiles.Temperature;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Temperatures;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase.Temperatures.Conversions;
    using Cal2.MetrologyBase.TechnicalIndicator;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data.Entity;
    using System.Linq;
    using Selbera.Comm.Devices;
    using Selbera.Comm.Devices.PCB.Data;
    using Selbera.Comm.Devices.ATC.Task.Serialization;
    using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
    using Selbera.Comm.Devices.ATC.Task.Types;
    using Selbera.Domain;

    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Returns an unsaved UUT; isNew is true only when neither the ID lookup nor the
        /// serial-number fallback found a record.
        /// </summary>
        public UUT DIInstrumentToUUT(DIInstrument dIInstrument, out bool isNew)
        {
            // The context lives only for this call, so the returned UUT is detached from it. Only
            // Customer and UUTCategory are loaded with the query through Include.
            using (var context = Cal2Context.CreateInstance())
            {
                isNew = false;
                // Both the raw GUID text and the form from PCBDataBase.GetACalGUID are tried, so a
                // record stored under either key is found. UUTID is later overwritten with the
                // GetACalGUID form.
                var atcDeviceGUID = dIInstrument.Id.ToString();
                var atcDeviceIDStr = PCBDataBase.GetACalGUID(dIInstrument.Id);
                var result = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).FirstOrDefault(t => t.UUTID == atcDeviceGUID || t.UUTID == atcDeviceIDStr);
                var uutType = GetACalUUTType(dIInstrument);
                // The serial-number fallback runs only when the setting is on, no ID match was
                // found, the instrument has a non-blank SN, and its UUT type could be resolved.
                if (GlobalParam.Instance.IsUpdateTaskNotMap &&
                    result == null &&
                    !String.IsNullOrWhiteSpace(dIInstrument.SN) &&
                    uutType != null)
                {
                    // Deleted UUTs are excluded and only UUTs of the same type are candidates.
                    var tempResults = context.UUTs.Include(t => t.Customer).Where(
                        t => (t.IsDelete != true)
                        && (t.UUTTypeID == uutType.UUTTypeID));
                    // The selected numbering setting decides which UUT field is compared with the
                    // SN. IDs 10, 30, 40 and 50 pick ConsignationNo, SampleNo, ReserveNoOne and
                    // ReserveNoTwo, and any other ID picks FactoryNo. For example, with ID 30 and
                    // SN "A1", only UUTs whose SampleNo is "A1" match.
                    switch (GlobalParam.Instance.SelectedTaskNameNoSetting.ID)
                    {
                        case 10:
                            tempResults = tempResults.Where(t => t.ConsignationNo == dIInstrument.SN);
                            break;
                        case 30:
                            tempResults = tempResults.Where(t => t.SampleNo == dIInstrument.SN);
                            break;
                        case 40:
                            tempResults = tempResults.Where(t => t.ReserveNoOne == dIInstrument.SN);
                            break;
                        case 50:
                            tempResults = tempResults.Where(t => t.ReserveNoTwo == dIInstrument.SN);
                            break;
                        default:
                            tempResults = tempResults.Where(t => t.FactoryNo == dIInstrument.SN);
                            break;
                    }
                    // When several UUTs share the number, the one with the latest UpdateDate is
                    // taken.
                    result = tempResults.OrderByDescending(t => t.UpdateDate).FirstOrDefault();
                }
                if (result == null)
                {
                    isNew = true;
                    result = new UUT();
                    // A new UUT gets class 200, the resolved type and cyclic calibration. The
                    // instrument SN goes into a numbering field through SetUUTDeviceNo, which
                    // receives the UUT by ref.
                    result.UUTClassID = 200;
                    result.CurrentUUTType = uutType;
                    SetUUTDeviceNo(dIInstrument.SN, ref result);
                    result.IsCycleCal = true;
                    // The calibration interval is copied only if a period is stored for this UUT
                    // type. Otherwise the new UUT keeps its default interval.
                    var cali = CalibratingPeriodDAO.GetData(result.UUTTypeID.Value);
                    if (cali != null) {
                        result.CalIntervalDateTypeObject = cali.DateType;
                        result.CalIntervalObject = cali.Value;
                    }
                }
                // The customer is matched by exact name. An unmatched owner sets Customer to null
                // while CustomerText still keeps the name. A blank owner leaves any existing
                // Customer untouched.
                if (!String.IsNullOrWhiteSpace(dIInstrument.Owner))
                {
                    result.Customer = context.Customers.FirstOrDefault(t => t.Name == dIInstrument.Owner);
                }
                // These fields are overwritten on every import, for found and new UUTs alike. This
                // includes CreateDate, which is taken from the device's CreateTime.
                result.Name = dIInstrument.Name;
                result.UUTID = atcDeviceIDStr;
                result.CustomerText = dIInstrument.Owner;
                result.CreateDate = dIInstrument.CreateTime;
                result.UpdateDate = DateTime.Now;
                result.InstallLocation = dIInstrument.Location;
                result.Operator = GlobalParam.Instance.LoginUserName;
                result.Remark = dIInstrument.Note;
                // Temperature switches keep whatever transfer function they already had. Every
                // other category gets Square only when the device function is Square, and Linear
                // otherwise.
                if (dIInstrument.Category != InstrumentCategory.TemperatureSwitch)
                {
                    if (dIInstrument.XferFunction.FunType == XferFunType.Square)
                        result.TransferFunctionObject = TransferFunction.Square;
                    else
                        result.TransferFunctionObject = TransferFunction.Linear;
                }

                var ioInfo = dIInstrument.InputInfo;
                if (ioInfo != null)
                {
                    // The input signal is always recorded as temperature, whatever the instrument
                    // category.
                    result.InputSignalTypeID = SignalType.Temperature.ID;
                    result.InputSignalLRV = ioInfo.Lrv;
                    result.InputSignalURV = ioInfo.Urv;
                    Selbera.Domain.Unit unit = null;
                    // The unit text changes only when the unit ID resolves. Otherwise the previous
                    // InputSignalUnit stays and is used in the string. For example, Lrv 0, Urv 100
                    // and unit "℃" give "(0~100)℃".
                    if (DeviceInstance.GetUnitByID(ioInfo.Unit.Id.ToString(), out unit)) result.InputSignalUnit = unit.Display;
                    result.InputSignalString = string.Format("({0}~{1}){2}", result.InputSignalLRV, result.InputSignalURV, result.InputSignalUnit);
                }
                var outIOInfo = dIInstrument.OutputInfo;
                if (outIOInfo != null)
                {
                    result.OutputSignalLRV = outIOInfo.Lrv;
                    result.OutputSignalURV = outIOInfo.Urv;
                    Selbera.Domain.Unit unit = null;
                    if (DeviceInstance.GetUnitByID(outIOInfo.Unit.Id.ToString(), out unit)) result.OutputSignalUnit = unit.Display;
                    result.OutputSignalString = string.Format("({0}~{1}){2}", result.OutputSignalLRV.Value, result.OutputSignalURV.Value, result.OutputSignalUnit);
                    // IO types other than ElectricSignal and Temperature leave OutputSignalTypeID
                    // as it was.
                    if (outIOInfo.Type == IOType.ElectricSignal) result.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                    else if (outIOInfo.Type == IOType.Temperature) result.OutputSignalTypeID = SignalType.Temperature.ID;
                }
                // Resolution is set here, before the category switch, so the DigitalThermometer
                // and surface cases below can override UUTResolution with the device scale
                // interval.
                SetUUTResolution(dIInstrument, ref result);
                // The service condition and category get defaults only when unset, so values on an
                // existing UUT survive re-import. The default category is the first non-deleted
                // one whose NewCategoryID is "1".
                if (result.ServiceCondition == ServiceConditionType.Unknown) result.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                if (result.UUTCategory == null) result.UUTCategory = context.UUTCategories.FirstOrDefault(t => t.IsDelete != true && t.NewCategoryID == "1");
                ObservableCollection<SerialNumber> serialNumbers = null;
                try
                {
                    // A serial number is requested for source 100 and the UUT's class, type and
                    // name. Any exception in this block discards the result and leaves the UUT
                    // unnumbered.
                    var sources = new ObservableCollection<int>() { 100 };
                    serialNumbers = SerialNumberDAO.GetUUTSerialNumber(sources, result.CurrentUUTClassification.ClassID, result.CurrentUUTType.UUTTypeID, result.Name, false);
                    FillInSerialNumbers(serialNumbers, result);
                }
                catch { serialNumbers = null; }
                // The first returned serial number is applied only when FactoryNo is empty and the
                // update-not-map setting is on.
                if (serialNumbers != null && String.IsNullOrEmpty(result.FactoryNo) && GlobalParam.Instance.IsUpdateTaskNotMap) result.FactoryNoSerialNumber = serialNumbers[0];
                // The first sub type of the UUT type is the default. The category cases below may
                // still replace UUTSubTypeID.
                if (result.CurrentUUTType.SubUUTTypeList != null && result.CurrentUUTType.SubUUTTypeList.Count > 0)
                {
                    result.UUTSubType = result.CurrentUUTType.SubUUTTypeList[0];
                }
                    // Tolerances are read before the category switch because the
                    // TemperatureController case derives the second tolerance from the first.
                    GetToleranceInfo(dIInstrument.ErrorDataInfo, ref result);
                switch (dIInstrument.Category)
                {
                    case (InstrumentCategory.ThermoCouple):
                        // The dictionary indexer throws KeyNotFoundException for a thermocouple
                        // type it does not contain. The wire diameter is always set to 0.3.
                        result.UUTSubTypeID = TC_TYPE_ACL_DICTIONARY[(dIInstrument as DIInstrumentTC).TCType];
                        result.TCDiameter = 0.3;
                        break;
                    case InstrumentCategory.RTD:
                        // This is a reverse lookup by value. If no entry matches, FirstOrDefault
                        // yields a default pair and its Key is assigned, which is what the
                        // HasValue check below tests.
                        result.UUTSubTypeID = RTD_TYPE_DICTIONARY.FirstOrDefault(x => x.Value == (dIInstrument as DIInstrumentRTD).SensorInfo.SensorType).Key;
                        result.RTDWireType = WireConvert((dIInstrument as DIInstrumentRTD).RTDWiredType);
                        if (result.UUTSubTypeID.HasValue)
                        {
                            var c = TSensorConverterHelper.GetRTDConversion(result.UUTSubTypeID.Value);
                            // A custom indicator is built only when the device R0 differs from the
                            // standard conversion's TtoE(0) by at least 1e-7. For example, a
                            // standard value of 100 against a device R0 of 100.05 stores an
                            // indicator with R0 100.05.
                            if (Math.Abs(c.TtoE(0) - (dIInstrument as DIInstrumentRTD).SensorInfo.R0) >= 1e-7)
                            {
                                var newTec = result.RTDTechnicalIndicator;
                                // A fresh indicator takes its range from the input LRV/URV set
                                // above. This needs InputInfo to have been present, because .Value
                                // is read on both.
                                if (newTec == null)
                                {
                                    newTec = new RTDTechnicalIndicator();
                                    newTec.Range = new Cal2.MetrologyBase.Temperatures.TemperatureRange(
                                        result.InputSignalLRV.Value,
                                        result.InputSignalURV.Value,
                                        result.TemperatureUnitObject);
                                    newTec.GraduationType = result.UUTSubType;
                                }
                                newTec.R0 = (dIInstrument as DIInstrumentRTD).SensorInfo.R0;
                                // Only sub type 20029999 takes the a, b and c coefficients from
                                // the device. Any other sub type takes the default coefficients of
                                // its standard conversion.
                                if (result.UUTSubTypeID.GetValueOrDefault() == 20029999)
                                {
                                    newTec.a = (dIInstrument as DIInstrumentRTD).SensorInfo.A;
                                    newTec.b = (dIInstrument as DIInstrumentRTD).SensorInfo.B;
                                    newTec.c = (dIInstrument as DIInstrumentRTD).SensorInfo.C;
                                }
                                else
                                {
                                    var defaultConversion = TSensorConverterHelper.GetRTDConversion(result.UUTSubType.UUTTypeID);
                                    var data = defaultConversion.GetSensorDefaultArgs() as RTDConversionArgs;
                                    newTec.a = data.a;
                                    newTec.b = data.b;
                                    newTec.c = data.c;
                                }
                                result.RTDTechnicalIndicator = newTec;
                            }
                        }
                        // A default ΔTCR tolerance is set only when no second custom tolerance
                        // exists yet.
                        if (result.ToleranceCustomData2 == null) RTDInfo.SetDefaultDeltaTCRTolerance(result);
                        break;
                    case InstrumentCategory.Thermistor:
                        result.RTDWireType = WireConvert((dIInstrument as DIInstrumentThermistor).WiredType);
                        // The thermistor's Param1, Param2 and Param3 become Rtn, Tn and Bp in that
                        // order. The cast assumes the category matches the DIInstrumentThermistor
                        // type.
                        result.ThermistorThermometerTechnicalIndicator.Rtn = (dIInstrument as DIInstrumentThermistor).Param1;
                        result.ThermistorThermometerTechnicalIndicator.Tn = (dIInstrument as DIInstrumentThermistor).Param2;
                        result.ThermistorThermometerTechnicalIndicator.Bp = (dIInstrument as DIInstrumentThermistor).Param3;
                        result.UUTSubTypeID = THERMISTOR_TYPE_DICTIONARY.FirstOrDefault(x => x.Value == (dIInstrument as DIInstrumentThermistor).ThermistorType).Key;
                        break;
                    case InstrumentCategory.DigitalThermometer:
                        result.UUTResolution = (dIInstrument as DIInstrumentGauge).ScaleInterval;
                        break;
                    case InstrumentCategory.DigitalPressureGauge:
                        break;
                    case InstrumentCategory.DigitalDifferentialPressureGauge:
                        break;
                    case InstrumentCategory.IRSourceValidationInstrumentSurface300:
                        result.UUTResolution = (dIInstrument as DIInstrumentSurface).ScaleInterval;
                        break;
                    case InstrumentCategory.InfraredSurHighTempMeter10000:
                        // For this category, the analog output info replaces the output range,
                        // unit, type and text taken from OutputInfo above. Its accuracy text and
                        // decimals supply the second tolerance and resolution.
                        var iTemp = (dIInstrument as DIInstrumentDigitGauge);
                        result.IsDigitalThermometerOutputEnable = iTemp.IsOutEnable;
                        var analogInfo = iTemp.AnalogOutputInfo;
                        if (analogInfo != null)
                        {
                            result.OutputSignalLRV = analogInfo.Lrv;
                            result.OutputSignalURV = analogInfo.Urv;
                            Selbera.Domain.Unit unit = null;
                            if (DeviceInstance.GetUnitByID(analogInfo.Unit.Id.ToString(), out unit)) result.OutputSignalUnit = unit.Display;
                            result.OutputSignalString = string.Format("({0}~{1}){2}", result.OutputSignalLRV.Value, result.OutputSignalURV.Value, result.OutputSignalUnit);
                            if (analogInfo.Type == IOType.ElectricSignal) result.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                            else if (analogInfo.Type == IOType.Temperature) result.OutputSignalTypeID = SignalType.Temperature.ID;
                            result.ToleranceFullSpan2 = DataConverter.ICStringToDouble(iTemp.AnalogAccuracy);
                            // The decimal count becomes a step size, for example 2 → 0.01.
                            result.Resolution2 = DecimalToResolution(analogInfo.Decimals);
                        }
                        break;
                    case InstrumentCategory.IRSourceValidationInstrumentBody:
                        // The second tolerance is always a deadband with fixed values 4 and 8 for
                        // this category.
                        result.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.Deadband;
                        result.ToleranceFullSpan2 = 4;
                        result.ToleranceReading2 = 8;
                        break;
                    case InstrumentCategory.TemperatureController:
                        var temperatureController = (dIInstrument as DIInstrumentTemperatureController);
                        if (temperatureController != null)
                        {
                            // Instruments with contacts get sub type 22000003 and a second
                            // tolerance scaled from the first one. The scale is 0.25 when the
                            // input URV is above 100 and 0.5 otherwise, including when URV is
                            // null. For example, URV 200 and ToleranceFullSpan 2 give 0.5.
                            if (temperatureController.ContactCount > 0)
                            {
                                result.UUTSubTypeID = 22000003;
                                if (result.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FixedValue)
                                {
                                    result.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;
                                    var rate = result.InputSignalURV > 100 ? 0.25 : 0.5;
                                    result.ToleranceFullSpan2 = result.ToleranceFullSpan * rate;
                                }
                                else
                                {
                                    result.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.Custom;
                                    // The custom tolerance is deep-cloned so that scaling the copy
                                    // leaves the first tolerance unchanged.
                                    result.CustomTemperatureTolerance2 = CloneHelper.CloneSerialiableObject(result.CustomTemperatureTolerance);
                                    var rate = result.InputSignalURV > 100 ? 0.25 : 0.5;
                                    foreach (var item in result.CustomTemperatureTolerance2.Tolerances)
                                    {
                                        // Each formula is parsed as a plain number, and
                                        // non-numeric text counts as 0. Each scaled value is
                                        // written back to the field it came from, so "1.0" at rate
                                        // 0.5 becomes "0.5". The text is formatted with the
                                        // current culture.
                                        var max = double.TryParse(item.DownToleranceFormula, out var temp) ? temp : 0;
                                        var min = double.TryParse(item.UpToleranceFormula, out temp) ? temp : 0;
                                        item.DownToleranceFormula = (rate * max).ToString();
                                        item.UpToleranceFormula = (rate * min).ToString();
                                    }
                                    // The scaled copy is serialized into ToleranceCustomData2 so
                                    // the stored data matches the object.
                                    result.ToleranceCustomData2 = result.CustomTemperatureTolerance2.WriteToBuffer();

                                }
                            }
                            else
                                result.UUTSubTypeID = 22000001;
                        }
                        break;
                    case InstrumentCategory.BlackBody:
                        break;
                    case InstrumentCategory.TemperatureSwitch:
                        // The sub type is found by reverse lookup of the switch category. The
                        // deadband min and max become the second tolerance.
                        result.UUTSubTypeID = SWITCH_CATEGORY_DICTIONARY.FirstOrDefault(x=>x.Value == (dIInstrument as DIInstrumentSwitch).SwitchCategory).Key;
                        result.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.Deadband;
                        result.ToleranceFullSpan2 = (dIInstrument as DIInstrumentSwitch).DeadBandMin;
                        result.ToleranceReading2 = (dIInstrument as DIInstrumentSwitch).DeadBandMax;
                        break;
                }

                // These five categories get a switch test item built from the instrument in their
                // calibration profile.
                if (dIInstrument.Category == InstrumentCategory.DigitalPressureGauge || dIInstrument.Category == InstrumentCategory.DigitalDifferentialPressureGauge ||
                    dIInstrument.Category == InstrumentCategory.IRSourceValidationInstrumentBody || dIInstrument.Category == InstrumentCategory.TemperatureController ||
                    dIInstrument.Category == InstrumentCategory.TemperatureSwitch)
                {
                    var newProfile = GetSwitchCalibrationItemProfile(dIInstrument);
                    // A stored profile that deserializes to a TemperatureDUTCalibrationProfile is
                    // updated in place. Any other result falls to the else branch, which builds a
                    // new profile.
                    var profile = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), result.CalProfileData) as TemperatureDUTCalibrationProfile;
                    if (profile != null)
                    {
                        // Only the first switch item is removed before the new one is added, so
                        // the profile ends with the fresh switch item last.
                        var sw = profile.TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                        if (sw != null) profile.TestItems.Remove(sw);
                        profile.TestItems.Add(newProfile);
                        result.CalProfileData = SerializerFactory.BinarySerialize(profile).GetBuffer();
                    }
                    else
                    {
                        // The new profile holds the switch item followed by a default indicator
                        // item, then is serialized back into CalProfileData.
                        TemperatureDUTCalibrationProfile newProfile2 = new TemperatureDUTCalibrationProfile();
                        newProfile2.TestItems = new List<TemperatureCalibrationItem>();
                        TemperatureIndicatorCalibrationItem tempItem = new TemperatureIndicatorCalibrationItem();
                        newProfile2.TestItems.Add(newProfile);
                        newProfile2.TestItems.Add(tempItem);
                        result.CalProfileData = SerializerFactory.BinarySerialize(newProfile2).GetBuffer();
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Divides 1 by 10 once per decimal, so 3 gives 0.001. Zero or a negative count gives 1.
        /// </summary>
        private double? DecimalToResolution(int Decimal)
        {
            double? result = 1;
            for (int i = 0; i < Decimal; i++)
            {
                result = result / 10.0;
            }
            return result;
        }

        /// <summary>
        /// 导入温度传感器
        /// </summary>
        private ImportResultType ImportTemperatureSensor(PCBDataBase sensor)
        {
            // Up to three attempts are made. Only an exception causes a retry, and only the third
            // failure is logged. Continue jumps to the while condition, so after three throws
            // sensorInfo stays null and Failed is returned.
            iResponse<TemperatureSensorInfo> sensorInfo = null;
            int numErrorTime = 0;
            do
            {
                try
                {
                    sensorInfo = DeviceInstance.GetSensorInfo(sensor.DeviceID);
                }
                catch (Exception ex)
                {
                    numErrorTime++;
                    if (numErrorTime > 2)
                        Cal2Logger.Instance.Exception(ex);
                    continue;
                }
                // Any reply that returns without throwing ends the loop, even one flagged as
                // incorrect.
                break;
            } while (numErrorTime < 3);
            if (sensorInfo == null)
            {
                return ImportResultType.Failed;
            }
            if (!sensorInfo.IsCorrect)
            {
                // An incorrect reply is logged with the current import detail and the reply
                // content, and nothing is converted.
                Cal2Logger.Instance.Exception(new System.Exception(this.ImportShowDetail + ":" + sensorInfo.GetContent(true, true)));
                return ImportResultType.Failed;
            }
            bool isNew;
            var result = SensorInfoToLabDevice(sensorInfo.Result, out isNew);
            if (result == null) return ImportResultType.Failed;
            // For a device that already exists, a soft-deleted record is restored by clearing
            // IsDelete and saving as an update. An active record is not saved; it is added to both
            // AlreadyExisting lists and reported as AlreadyExisting.
            if (!isNew)
            {
                if (result.IsDelete.HasValue && result.IsDelete.Value)
                {
                    result.IsDelete = false;
                    if (LabDeviceDAO.Save(result, false)) return ImportResultType.Success;
                    else return ImportResultType.Failed;
                }
                else
                {
                    AlreadyExistingDataInfos.Add(sensor.GetDeviceInfo());
                    AlreadyExistingResults.Add(result);
                    return ImportResultType.AlreadyExisting;
                }
            }
            else
            {
                // A device not found locally is saved as a new record.
                if (LabDeviceDAO.Save(result, isNew)) return ImportResultType.Success;
                else return ImportResultType.Failed;
            }
        }
    }
}
