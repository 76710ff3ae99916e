/*
 * Turns instrument definitions read from an ATC device into UUT records, and imports DUTs and
 * temperature sensors from that device. DIInstrumentToUUT finds an existing UUT by the
 * instrument's id. When a setting allows, it falls back to matching the serial number in the field
 * chosen by the task-name setting; failing both, it builds a new UUT. It then overwrites the
 * shared fields and applies settings specific to the instrument's category. ImportDUT and
 * ImportTemperatureSensor fetch data with up to three tries and convert it. Items that already
 * exist go into the shared AlreadyExisting lists, and new ones are saved. SetUUTDeviceNo writes to
 * the same number fields that the fallback lookup searches, so an imported number can be found on
 * a later import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.Entity;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;

using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Util;

using Selbera.Comm.Devices.ATC.Data;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Cal2.Wpf.Modules.LabDevices;
using System.Windows;

using Cal2.Device.Interfaces;
using Cal2.DataAccess.Config;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    ///     ATC task import view model.
    /// </summary>
    public partial class ATCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region instrument
        /// <summary>
        /// Returns either a UUT loaded from the database or a new one, filled from the instrument;
        /// isNew is true only when neither lookup found a match. Customer and UUTCategory are
        /// eagerly included so they are populated on the returned object after the context is
        /// disposed. Nothing is saved here; callers decide whether to persist.
        /// </summary>
        public UUT DIInstrumentToUUT(DIInstrument dIInstrument,out bool isNew)
        {          
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                isNew = false;
                // Two identifier forms are tried: the raw Guid string and the one from
                // ATCDataBase.GetACalGUID. UUTID is later overwritten with the second form, so
                // later lookups of an imported UUT match on it.
                string atcDeviceGUID = dIInstrument.Id.ToString();
                string atcDeviceIDStr = ATCDataBase.GetACalGUID(dIInstrument.Id);
                UUT yourUUT = context.UUTs .Include(t => t.Customer).Include(t=>t.UUTCategory).FirstOrDefault(t => (t.UUTID.Equals(atcDeviceGUID) || t.UUTID.Equals(atcDeviceIDStr)));
                Cal2.Wpf.ModuleBase.UUTType uutType = GetACalUUTType(dIInstrument);
                // The serial-number fallback runs only when the IsUpdateTaskNotMap setting is on,
                // no id matched, the instrument has a non-blank SN, and a UUT type could be
                // resolved for it.
                if (GlobalParam.Instance.IsUpdateTaskNotMap && yourUUT == null && !string.IsNullOrWhiteSpace(dIInstrument.SN) && uutType != null)
                {
                    // Rows with IsDelete null or false are kept; only UUTs of the same type are
                    // candidates.
                    var uuts = context.UUTs.Include(t => t.Customer).Where(t => t.IsDelete != true && t.UUTTypeID == uutType.UUTTypeID);
                    // These setting IDs and fields match SetUUTDeviceNo, which writes the SN of a
                    // new UUT into the field this switch later searches.
                    switch (GlobalParam.Instance.SelectedTaskNameNoSetting.ID)
                    {
                        case 10:
                            uuts = uuts.Where(t => t.ConsignationNo == dIInstrument.SN);
                            break;
                        case 30:
                            uuts = uuts.Where(t => t.SampleNo == dIInstrument.SN);
                            break;
                        case 40:
                            uuts = uuts.Where(t => t.ReserveNoOne == dIInstrument.SN);
                            break;
                        case 50:
                            uuts = uuts.Where(t => t.ReserveNoTwo == dIInstrument.SN);
                            break;
                        default:
                            uuts = uuts.Where(t => t.FactoryNo == dIInstrument.SN);
                            break;
                    }
                    // When several UUTs share the number, the most recently updated one wins. Each
                    // import stamps UpdateDate with the current time, so the last-imported match
                    // is preferred next time.
                    yourUUT = uuts.OrderByDescending(t => t.UpdateDate).FirstOrDefault();
                }

                if (yourUUT == null)
                {
                    isNew = true;
                    yourUUT = new UUT();
                    yourUUT.UUTClassID = 200;
                    yourUUT.CurrentUUTType = uutType;
                    // A new UUT stores the SN in the field the fallback lookup searches; the class
                    // and cycle-calibration flags are set only on this path.
                    SetUUTDeviceNo(dIInstrument.SN, ref yourUUT);
                    yourUUT.IsCycleCal = true;
                    // The type's default calibration interval is copied only when a definition
                    // exists for it; otherwise the interval stays unset.
                    CalibratingPeriodDefinition def = CalibratingPeriodDAO.GetData(yourUUT.UUTTypeID.Value);
                    if (def != null)
                    {
                        yourUUT.CalIntervalDateTypeObject = def.DateType;
                        yourUUT.CalIntervalObject = def.Value;
                    }
                }

                // A non-blank owner replaces Customer with the first customer whose name matches
                // exactly. If none matches, Customer becomes null, while CustomerText below still
                // keeps the owner string.
                if (!string.IsNullOrWhiteSpace(dIInstrument.Owner))
                {
                    yourUUT.Customer = context.Customers.FirstOrDefault(t => t.Name == dIInstrument.Owner);
                }

                // Everything from here on applies to existing and new UUTs alike, so the
                // instrument's name, owner, location and note always overwrite stored values.
                yourUUT.Name = dIInstrument.Name;
                yourUUT.UUTID = atcDeviceIDStr;
                yourUUT.CustomerText = dIInstrument.Owner;
                yourUUT.CreateDate = dIInstrument.CreateTime;
                yourUUT.UpdateDate = DateTime.Now;
                yourUUT.InstallLocation = dIInstrument.Location;
                yourUUT.Operator = GlobalParam.Instance.LoginUserName;
                yourUUT.Remark = dIInstrument.Note;
                // Switch instruments keep whatever transfer function they had. For other
                // categories, Xift maps to square and any other function type maps to linear.
                if (dIInstrument.Category != InstrumentCategory.Switch)
                {
                    if (dIInstrument.XferFunction.FunType == XferFunType.Xift)
                    {
                        yourUUT.TransferFunctionObject = TransferFunction.Square;
                    }
                    else
                    {
                        yourUUT.TransferFunctionObject = TransferFunction.Linear;
                    }
                }
                

                // The input side is always recorded as a temperature signal. The unit display is
                // set only when the unit lookup succeeds; otherwise the range string uses the unit
                // already on the UUT. Example: Lrv 0, Urv 100, unit "°C" gives "(0~100)°C".
                var inputInfo = dIInstrument.InputInfo;
                if (inputInfo != null)
                {
                    yourUUT.InputSignalTypeID = SignalType.Temperature.ID;
                    yourUUT.InputSignalLRV = inputInfo.Lrv;
                    yourUUT.InputSignalURV = inputInfo.Urv;
                    Selbera.Domain.Unit unitType = default(Selbera.Domain.Unit);
                    if (ATCdeviceInstance.GetUnitByID(inputInfo.Unit.Id.ToString(), out unitType))
                    {
                        yourUUT.InputSignalUnit = unitType.Display;
                    }
                    yourUUT.InputSignalString = string.Format("({0}~{1}){2}", yourUUT.InputSignalLRV, yourUUT.InputSignalURV, yourUUT.InputSignalUnit);
                }
                var outputInfo = dIInstrument.OutputInfo;
                if (outputInfo != null)
                {
                    yourUUT.OutputSignalLRV = outputInfo.Lrv;
                    yourUUT.OutputSignalURV = outputInfo.Urv;
                    Selbera.Domain.Unit unitType = default(Selbera.Domain.Unit);
                    if (ATCdeviceInstance.GetUnitByID(outputInfo.Unit.Id.ToString(), out unitType))
                    {
                        yourUUT.OutputSignalUnit = unitType.Display;
                    }
                    yourUUT.OutputSignalString = string.Format("({0}~{1}){2}", yourUUT.OutputSignalLRV, yourUUT.OutputSignalURV, yourUUT.OutputSignalUnit);
                    // Only Electric and TSensor set the output signal type; any other IO type
                    // leaves the previous type ID in place.
                    if (outputInfo.Type == IOType.Electric)
                        yourUUT.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                    else if (outputInfo.Type == IOType.TSensor)
                        yourUUT.OutputSignalTypeID = SignalType.Temperature.ID;
                }
                // This depends on CurrentUUTType being set, either by the new-UUT path or by the
                // loaded record.
                SetUUTResolution(dIInstrument, ref yourUUT);
                // Service condition and category are filled only when missing, so values edited on
                // an existing UUT survive re-import.
                if (yourUUT.ServiceCondition == ServiceConditionType.Unknown)
                    yourUUT.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                if (yourUUT.UUTCategory == null)
                    yourUUT.UUTCategory = context.UUTCategories.FirstOrDefault(t => t.IsDelete != true && t.NewCategoryID == "1");
                ObservableCollection<SerialNumber> serNo = null;
                // Any failure while generating or filling serial numbers is swallowed: serNo
                // becomes null and the UUT is returned without generated numbers.
                try
                {
                    var sysCodes = new ObservableCollection<int>() { 100 };
                    serNo = SerialNumberDAO.GetUUTSerialNumber(sysCodes, yourUUT.CurrentUUTClassification.ClassID, yourUUT.CurrentUUTType.UUTTypeID, yourUUT.Name, false);
                    FillInSerialNumbers(serNo,  yourUUT);
                }
                catch
                {
                    serNo = null;
                }

                // The first generated serial number becomes the factory number only when none is
                // set and the IsUpdateTaskNotMap setting is on.
                if (serNo != null && string.IsNullOrEmpty(yourUUT.FactoryNo) && GlobalParam.Instance.IsUpdateTaskNotMap)
                    yourUUT.FactoryNoSerialNumber = serNo[0];

                // The type's first subtype is taken as the default; the category switch below may
                // overwrite UUTSubTypeID.
                if (yourUUT.CurrentUUTType.SubUUTTypeList != null  && yourUUT.CurrentUUTType.SubUUTTypeList.Count > 0)
                {
                    yourUUT.UUTSubType = yourUUT.CurrentUUTType.SubUUTTypeList[0];
                }
                // Tolerances are read before the category switch because the TemperatureController
                // branch derives the second tolerance from the first.
                GetToleranceInfo(dIInstrument.ErrorDataInfo, ref yourUUT);
                
                switch (dIInstrument.Category)
                {
                    case InstrumentCategory.TC:
                        // The dictionary indexer is used directly, so the thermocouple type has to
                        // be a key of TC_TYPE_ACL_DICTIONARY.
                        yourUUT.UUTSubTypeID = TC_TYPE_ACL_DICTIONARY[(dIInstrument as DIInstrumentTC).TCType];
                        yourUUT.TCDiameter = 0.3;//默认0.3                        
                        break;
                    case InstrumentCategory.RTD:
                        // This is a reverse lookup by value. If no entry matches the sensor type,
                        // FirstOrDefault returns the default pair and its default key is used.
                        yourUUT.UUTSubTypeID = RTD_TYPE_DICTIONARY.Where(x => x.Value == (dIInstrument as DIInstrumentRTD).SensorInfo.SensorType).FirstOrDefault().Key; 
                        yourUUT.RTDWireType = WireConvert((dIInstrument as DIInstrumentRTD).RTDWiredType);
                        if (yourUUT.UUTSubTypeID != null)
                        {
                            RTDConverterBase converterBase = TSensorConverterHelper.GetRTDConversion(yourUUT.UUTSubTypeID.Value);
                            // The converter's value at 0 for the standard subtype is compared with
                            // the instrument's R0. A custom indicator is written only when they
                            // differ by at least 1e-7, e.g. a standard value of 100 against an R0
                            // of 100.5.
                            if (Math.Abs(converterBase.TtoE(0) - (dIInstrument as DIInstrumentRTD).SensorInfo.R0) >= 1e-7)
                        {
                            // An existing indicator is reused. A new one takes its range from the
                            // input LRV/URV and its graduation from the current subtype.
                            RTDTechnicalIndicator ti = yourUUT.RTDTechnicalIndicator;
                            if (ti == null)
                            {
                                ti = new RTDTechnicalIndicator();
                                ti.Range = new TemperatureRange((double)yourUUT.InputSignalLRV, (double)yourUUT.InputSignalURV, yourUUT.TemperatureUnitObject);
                                ti.GraduationType = yourUUT.UUTSubType;
                            }
                            ti.R0 = (dIInstrument as DIInstrumentRTD).SensorInfo.R0;
                            // Only this subtype copies the A, B and C coefficients from the
                            // instrument; every other subtype takes its converter's default
                            // coefficients.
                            if (yourUUT.UUTSubTypeID == 20029999)
                            {
                                ti.a = (dIInstrument as DIInstrumentRTD).SensorInfo.A;
                                ti.b = (dIInstrument as DIInstrumentRTD).SensorInfo.B;
                                ti.c = (dIInstrument as DIInstrumentRTD).SensorInfo.C;
                            }
                            else
                            {
                                RTDConverterBase converter = TSensorConverterHelper.GetRTDConversion(yourUUT.UUTSubType.UUTTypeID);
                                RTDConversionArgs defauArgs = converter.GetSensorDefaultArgs() as RTDConversionArgs;
                                ti.a = defauArgs.a;
                                ti.b = defauArgs.b;
                                ti.c = defauArgs.c;
                            }
                            yourUUT.RTDTechnicalIndicator = ti;
                        }
                        }
                        // The default delta-TCR tolerance is applied only when no second custom
                        // tolerance data exists.
                        if (yourUUT.ToleranceCustomData2 == null)
                            RTDInfo.SetDefaultDeltaTCRTolerance(yourUUT);
                        break;
                    case InstrumentCategory.Thermistor:
                        yourUUT.RTDWireType = WireConvert((dIInstrument as DIInstrumentThermistor).WiredType);
                        // The thermistor's Param1, Param2 and Param3 map to Rtn, Tn and Bp in that
                        // order.
                        yourUUT.ThermistorThermometerTechnicalIndicator.Rtn = (dIInstrument as DIInstrumentThermistor).Param1;
                        yourUUT.ThermistorThermometerTechnicalIndicator.Tn = (dIInstrument as DIInstrumentThermistor).Param2;
                        yourUUT.ThermistorThermometerTechnicalIndicator.Bp = (dIInstrument as DIInstrumentThermistor).Param3;
                        yourUUT.UUTSubTypeID = THERMISTOR_TYPE_DICTIONARY.Where(x => x.Value == (dIInstrument as DIInstrumentThermistor).ThermistorType).FirstOrDefault().Key; 
                        break;
                    case InstrumentCategory.GAUGE:
                        // The gauge's scale interval replaces the resolution that SetUUTResolution
                        // set earlier.
                        yourUUT.UUTResolution = (dIInstrument as DIInstrumentGauge).ScaleInterval;
                        break;
                    case InstrumentCategory.HYGROMETER:
                        break;
                    case InstrumentCategory.BAROMETER:
                        break;
                    case InstrumentCategory.GAUGE_SURFACE:
                        yourUUT.UUTResolution = (dIInstrument as DIInstrumentSurface).ScaleInterval;
                        break;
                    case InstrumentCategory.DIGIT_GAUGE:
                        DIInstrumentDigitGauge digitGauge = dIInstrument as DIInstrumentDigitGauge;
                        // For digital gauges, the analog output replaces the output range, unit,
                        // string and type already set from OutputInfo.
                        yourUUT.IsDigitalThermometerOutputEnable = digitGauge.IsOutEnable;
                        var analogOutputInfo = digitGauge.AnalogOutputInfo;
                        if (analogOutputInfo != null)
                        {
                            yourUUT.OutputSignalLRV = analogOutputInfo.Lrv;
                            yourUUT.OutputSignalURV = analogOutputInfo.Urv;
                            Selbera.Domain.Unit analogUnit = default(Selbera.Domain.Unit);
                            if (ATCdeviceInstance.GetUnitByID(analogOutputInfo.Unit.Id.ToString(), out analogUnit))
                            {
                                yourUUT.OutputSignalUnit = analogUnit.Display;
                            }
                            yourUUT.OutputSignalString = string.Format("({0}~{1}){2}", yourUUT.OutputSignalLRV.Value, yourUUT.OutputSignalURV.Value, yourUUT.OutputSignalUnit);
                            if (analogOutputInfo.Type == IOType.Electric)
                                yourUUT.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                            else if (analogOutputInfo.Type == IOType.TSensor)
                                yourUUT.OutputSignalTypeID = SignalType.Temperature.ID;
                            // The accuracy is parsed from the instrument's string. Resolution2
                            // comes from the decimal count, e.g. 3 decimals gives 0.001.
                            yourUUT.ToleranceFullSpan2 = DataConverter.ICStringToDouble(digitGauge.AnalogAccuracy);
                            yourUUT.Resolution2 = DecimalToResolution(analogOutputInfo.Decimals);
                        }
                        break;
                    case InstrumentCategory.Hold:
                        // Hold instruments always get a deadband tolerance with fixed values 4 and
                        // 8, whatever the instrument reports.
                        yourUUT.SelectedTemperatureAccuracyType2 = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.Deadband;
                        yourUUT.ToleranceFullSpan2 = 4;
                        yourUUT.ToleranceReading2 = 8;
                        break;
                    case InstrumentCategory.TemperatureController:
                        DIInstrumentTemperatureController controller = dIInstrument as DIInstrumentTemperatureController;
                        if (controller != null)
                        {
                            // The contact count picks one of two subtypes. Only the branch with
                            // contacts derives a second tolerance from the first one.
                            if (controller.ContactCount > 0) //热电阻HX2W，测量与输出不是同一接口
                            {
                                yourUUT.UUTSubTypeID = 22000003;
                                //重新计算误差
                                double factor;
                                // The factor is 0.25 when the input URV exceeds 100, otherwise
                                // 0.5. Example: a fixed tolerance of 2 with URV 200 gives a second
                                // tolerance of 0.5.
                                if(yourUUT.SelectedTemperatureAccuracyType == Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FixedValue)
                                {
                                    yourUUT.SelectedTemperatureAccuracyType2 = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FixedValue;

                                    if (yourUUT.InputSignalURV > 100)
                                        factor = 0.25;
                                    else
                                        factor = 0.5;
                                    yourUUT.ToleranceFullSpan2 = yourUUT.ToleranceFullSpan * factor; 
                                }
                                else
                                {
                                    yourUUT.SelectedTemperatureAccuracyType2 = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.Custom;
                                    // The first custom tolerance is cloned so that scaling the
                                    // copy leaves the original untouched.
                                    yourUUT.CustomTemperatureTolerance2 = CloneHelper.CloneSerialiableObject(yourUUT.CustomTemperatureTolerance);
                                    if (yourUUT.InputSignalURV > 100)
                                        factor = 0.25;
                                    else
                                        factor = 0.5;
                                    foreach (var item in yourUUT.CustomTemperatureTolerance2.Tolerances)
                                    {
                                        double dValue;
                                        // TryParse sets the value to 0 on failure, so a formula
                                        // that is not a plain number becomes "0" after scaling.
                                        // Example: "1.0" with factor 0.5 becomes "0.5".
                                        double.TryParse(item.DownToleranceFormula, out dValue);
                                        double dValue2;
                                        double.TryParse(item.UpToleranceFormula , out dValue2);

                                        item.DownToleranceFormula = (factor * dValue).ToString();
                                        item.UpToleranceFormula = (factor * dValue2).ToString();
                                    }
                                    // The scaled table is serialized into ToleranceCustomData2,
                                    // which is the stored form of the second tolerance.
                                    yourUUT.ToleranceCustomData2 = yourUUT.CustomTemperatureTolerance2.WriteToBuffer();
                                }
                            }
                            else
                                yourUUT.UUTSubTypeID = 22000001;
                        }
                        break;
                    case InstrumentCategory.AuxI:
                        break;
                    case InstrumentCategory.Switch:
                        // For switches, the switch category is looked up by value like the RTD
                        // type, and DeadBandMin and DeadBandMax become the two deadband tolerance
                        // values.
                        yourUUT.UUTSubTypeID = SWITCH_CATEGORY_DICTIONARY.Where(x => x.Value == (dIInstrument as Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrumentSwitch).SwitchCategory).FirstOrDefault().Key;
                        yourUUT.SelectedTemperatureAccuracyType2 = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.Deadband;
                        yourUUT.ToleranceFullSpan2 = (dIInstrument as Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrumentSwitch).DeadBandMin;
                        yourUUT.ToleranceReading2 = (dIInstrument as Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIInstrumentSwitch).DeadBandMax;
                        break;
                }

                // The condition is true for HYGROMETER, BAROMETER, Hold, TemperatureController and
                // Switch, and false for every other category.
                if (!(dIInstrument.Category != InstrumentCategory.HYGROMETER && dIInstrument.Category != InstrumentCategory.BAROMETER && dIInstrument.Category != InstrumentCategory.Hold && dIInstrument.Category != InstrumentCategory.TemperatureController) || dIInstrument.Category == InstrumentCategory.Switch)
                {
                    //执行校准时，自动添加”示值检定“项           
                    TemperatureSwitchCalibrationItem itemw = GetSwitchCalibrationItemProfile(dIInstrument);

                    // If the stored data does not deserialize as a
                    // TemperatureDUTCalibrationProfile, prof is null and a fresh profile is built
                    // instead.
                    TemperatureDUTCalibrationProfile prof = SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), yourUUT.CalProfileData) as TemperatureDUTCalibrationProfile;
                    if (prof != null)
                    {
                        //对于第一次运行任务，此时CalProfileData一般为空，不会执行到这里
                        TemperatureSwitchCalibrationItem existItem = prof.TestItems.FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch) as TemperatureSwitchCalibrationItem;
                        // Any existing switch item is removed before the new one is added, so
                        // repeated imports keep a single switch item.
                        if (existItem != null)
                        {
                            prof.TestItems.Remove(existItem); //目前只有开关的示值检定条目
                        }
                        prof.TestItems.Add(itemw);
                        yourUUT.CalProfileData = SerializerFactory.BinarySerialize(prof).GetBuffer();
                    }
                    else
                    {
                        // A fresh profile holds the switch item followed by a default indicator
                        // item.
                        TemperatureDUTCalibrationProfile prof2 = new TemperatureDUTCalibrationProfile();
                        prof2.TestItems = new List<TemperatureCalibrationItem>();
                        TemperatureIndicatorCalibrationItem item = new TemperatureIndicatorCalibrationItem();

                        prof2.TestItems.Add(itemw);

                        prof2.TestItems.Add(item);
                        yourUUT.CalProfileData = SerializerFactory.BinarySerialize(prof2).GetBuffer();
                    }

                }

                return yourUUT;
            }
        }

        /// <summary>
        /// Divides 1 by 10 once per decimal place, so 2 gives 0.01. A zero or negative count
        /// returns 1.
        /// </summary>
        private double? DecimalToResolution(int Decimal)
        {          
            double? result = 1;

            for (int i = 0; i < Decimal; i++)
            {
                result = result / 10;
            }

            return result;
        }

        /// <summary>
        /// 导入一个温度传感器
        /// </summary>
        private ImportResultType ImportTemperatureSensor(ATCDataBase sensor)
        {
            // Each exception counts as one failed try, and the third failure is logged. continue
            // jumps to the loop test, and success exits through break. After three failures
            // response stays null and the import fails.
            Selbera.Comm.Devices.iResponse<Selbera.Comm.Devices.TCB_P.TemperatureSensorInfo> response = null;
            int i = 0;
            do
            {
                try
                {
                    response = ATCdeviceInstance.GetSensorInfo(sensor.DeviceID);
                }
                catch (Exception ex)
                {
                    i++;
                    if (i > 2)
                    {
                        //错误日志
                        Cal2Logger.Instance.Exception(ex);
                    }

                    continue;

                }
                break;


            } while (i < 3);
            if (response == null)
            {
                return ImportResultType.Failed;
            }
            // A response that arrived but was reported incorrect is logged with ImportShowDetail
            // and its content, then counted as a failure.
            if (!response.IsCorrect)
            {
                //错误日志
                Cal2Logger.Instance.Exception(new Exception(ImportShowDetail + ":" + response.GetContent(true, true)));
                return ImportResultType.Failed;
            }

            bool isnew;
            // A null conversion result counts as a failure. An existing device is recorded in both
            // AlreadyExisting lists at the same position and is not saved.
            LabDevice newlabdevice = SensorInfoToLabDevice(response.Result, out isnew);
            if (newlabdevice == null) return ImportResultType.Failed;
            if (isnew == false)
            {
                //导入已存在对象
                AlreadyExistingDataInfos.Add(sensor.GetDeviceInfo());
                AlreadyExistingResults.Add(newlabdevice);
                return ImportResultType.AlreadyExisting;
            }

            // A new device's result follows whatever LabDeviceDAO.Save reports.
            if (LabDeviceDAO.Save(newlabdevice, isnew))
                return ImportResultType.Success;
            else
                return ImportResultType.Failed;
        }

        /// <summary>
        /// Imports one DUT: reads its instrument from the device (up to three tries) and saves it
        /// as a UUT unless that UUT already exists.
        /// </summary>
        private ImportResultType ImportDUT(ATCDataBase dut)
        {
            Selbera.Comm.Devices.iResponse<DIInstrument> response = null;
            int i = 0;
            do
            {
                try
                {
                    // The retry behaves as in ImportTemperatureSensor: three tries, with only the
                    // third exception logged.
                    response = ATCdeviceInstance.GetInstrument(dut.DeviceID);
                }
                catch (Exception ex)
                {
                    i++;
                    if (i > 2)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }

                    continue;
                }
                break;
            } while (i < 3);
            if (response == null)
            {
                return ImportResultType.Failed;
            }
            if (!response.IsCorrect)
            {
                Cal2Logger.Instance.Exception(new Exception(ImportShowDetail + ":" + response.GetContent(true, true)));
                return ImportResultType.Failed;
            }

            bool isnew;
            UUT uut = DIInstrumentToUUT(response.Result, out isnew);
            // An existing UUT is not saved here; the converted object and its device info are kept
            // in the paired lists for the caller to handle.
            if (isnew == false)
            {
                AlreadyExistingDataInfos.Add(dut.GetDeviceInfo());
                AlreadyExistingResults.Add(uut);
                return ImportResultType.AlreadyExisting;
            }

            // Only newly built UUTs reach the save; its boolean result decides between success and
            // failure.
            if (UUTDAO.Save(uut, isnew))
                return ImportResultType.Success;
            else
                return ImportResultType.Failed;
        }

        /// <summary>
        /// The UUT is converted but never saved and isNew is ignored; the calibration record gets a
        /// snapshot of its base info as it stood after conversion.
        /// </summary>
        private void SetUUTBaseInfo(Cal2.DomainModel.Calibration.CalibrationRecord calibrationRecord, ATCTestResult atcResult)
        {
            bool isnew;
            UUT uut = DIInstrumentToUUT(atcResult.DIResult.DUTInstrument, out isnew);
            calibrationRecord.UUTInfo = UUTBaseInfo.CreateInstance(uut);
        }

        /// <summary>
        /// Writes the device number into the UUT number field that the selected task-name setting
        /// names; any other setting writes the factory number.
        /// </summary>
        private void SetUUTDeviceNo(string deviceNo, ref UUT uut)
        {
            // Any setting ID other than 10, 30, 40 or 50 writes the factory number.
            switch (GlobalParam.Instance.SelectedTaskNameNoSetting.ID)
            {
                case 10:
                    uut.ConsignationNo = deviceNo;
                    break;
                case 30:
                    uut.SampleNo = deviceNo;
                    break;
                case 40:
                    uut.ReserveNoOne = deviceNo;
                    break;
                case 50:
                    uut.ReserveNoTwo = deviceNo;
                    break;
                default:
                    uut.FactoryNo = deviceNo;
                    break;
            }
        }

        /// <summary>
        /// Thermocouples, RTDs and type 220010 keep a digit count (one more than the instrument's
        /// resolution has, and a resolution of 2 when none is set); other types take the
        /// instrument's resolution.
        /// </summary>
        private void SetUUTResolution(DIInstrument dIInstrument, ref UUT uut)
        {
            if (uut.CurrentUUTType.IsTC() || uut.CurrentUUTType.IsRTD() || uut.CurrentUUTType.UUTTypeID == 220010)
            {
                // Resolution2 is one more than the digit count that GetDataDigits returns for the
                // instrument's resolution.
                uut.Resolution2 = Util.DecimalDigitsRound.GetDataDigits(dIInstrument.Resolution) + 1;
                if (!uut.Resolution.HasValue)
                {
                    // A stored resolution is kept; only an empty one defaults to 2.
                    uut.Resolution = 2;
                }
            }
            else
            {
                uut.Resolution = dIInstrument.Resolution;
            }
        }
        #endregion
    }
}
