/*
 * Converts calibration-program records into the ATC device's DI objects, sends them through
 * _DeviceCommInstance, and reads device tolerance text back into a UUT.
 * CalibratorTaskInfoToDIInstrument first builds a type-specific DIInstrument in a switch, then
 * overwrites ranges, transfer function, error data and identity fields for every type. For this it
 * uses GenerateErrorDataInfo, GenerateAnalogErrorDataInfo, GetDITErrorTolerances and GetTaskName.
 * The ICalibratorTask and ITemperatureCalibrator members loop over caller lists, send one item at
 * a time, and report the outcome through IsDownload or IsDeleted on each item. Every device call
 * runs under _lock, which also guards the cached list of supported UUT types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Util;
using Selbera.Comm.Devices.ATC.Data;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Cal2.DomainModel.Calibration.Profiles;
using System.Collections.ObjectModel;
using Cal2.Device.Interfaces.Extends;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.CalibratorTask;
using Cal2.Core;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TCalSettings;
using TemperatureSensorInfoData = Selbera.Comm.Devices.TCB_P.TemperatureSensorInfoData;
using DIInstrumentSearchCandition = Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition.DIInstrumentSearchCandition;

namespace Cal2.Device.T01
{
    /// <summary>
    /// ATC设备的父类
    /// </summary>
    public partial class T01Base
    {
        #region Task Create Methods
        #region 检定项目

        #region About Instrument

        /// <summary>
        /// UUTInfo转为检定项目
        /// </summary>
        /// <param name="uut"></param>
        /// <param name="dIInstrument"></param>
        /// <returns></returns>
        public bool CalibratorTaskInfoToDIInstrument(UUT uut, out DIInstrument dIInstrument)
        {
            // The out parameter must be assigned before any return. Every UUTTypeID reaching this
            // method needs a case below, since the code after the switch dereferences
            // dIInstrument; SendTask checks the ID against the supported type list first.
            dIInstrument = null;
            switch (uut.UUTTypeID)
            {
                case UUTTypeConstant.T_NOBLE_METAL_TC:
                    // Both thermocouple kinds map UUTSubTypeID through TC_TYPE_DICTIONARY, so the
                    // subtype must be set; .Value on an empty nullable throws
                    // InvalidOperationException.
                    dIInstrument = new DIInstrumentTC();
                    (dIInstrument as DIInstrumentTC).TCType = TC_TYPE_DICTIONARY[uut.UUTSubTypeID.Value];
                    break;
                case UUTTypeConstant.T_CHEAP_METAL_TC:
                    // Same mapping as the case above; the two thermocouple cases differ only in
                    // UUTTypeID.
                    dIInstrument = new DIInstrumentTC();
                    (dIInstrument as DIInstrumentTC).TCType = TC_TYPE_DICTIONARY[uut.UUTSubTypeID.Value];
                    break;
                case UUTTypeConstant.T_NOBLE_METAL_STDS:
                    // Noble-metal standards always go out as TCType.User1, whatever their subtype.
                    dIInstrument = new DIInstrumentTC();
                    (dIInstrument as DIInstrumentTC).TCType = TCType.User1;
                    break;
                case UUTTypeConstant.T_RTD:
                    // The wire type goes through WireConvertBack, so any value other than three or
                    // four wires is sent as two-wire.
                    dIInstrument = new DIInstrumentRTD();
                    (dIInstrument as DIInstrumentRTD).RTDWiredType = WireConvertBack(uut.RTDWireType);
                    (dIInstrument as DIInstrumentRTD).SensorInfo = new DIRTDSensorInfo();
                    // Without an RTDTechnicalIndicator, R0, A, B and C keep whatever a new
                    // DIRTDSensorInfo holds; the sensor type is set either way.
                    if (uut.RTDTechnicalIndicator != null)
                    {
                        (dIInstrument as DIInstrumentRTD).SensorInfo.R0 = uut.RTDTechnicalIndicator.R0;
                        (dIInstrument as DIInstrumentRTD).SensorInfo.A = uut.RTDTechnicalIndicator.a;
                        (dIInstrument as DIInstrumentRTD).SensorInfo.B = uut.RTDTechnicalIndicator.b;
                        (dIInstrument as DIInstrumentRTD).SensorInfo.C = uut.RTDTechnicalIndicator.c;
                    }
                    
                    (dIInstrument as DIInstrumentRTD).SensorInfo.SensorType = RTD_TYPE_DICTIONARY[uut.UUTSubTypeID.Value];
                    break;
                case UUTTypeConstant.T_THERMISTOR:
                    // Rtn, Tn and Bp become Param1, Param2 and Param3 in that order, so the
                    // thermistor indicator and all three values must be present.
                    dIInstrument = new DIInstrumentThermistor();
                    (dIInstrument as DIInstrumentThermistor).WiredType = WireConvertBack(uut.RTDWireType);
                    (dIInstrument as DIInstrumentThermistor).Param1 = (double)uut.ThermistorThermometerTechnicalIndicator.Rtn.Value;
                    (dIInstrument as DIInstrumentThermistor).Param2 = (double)uut.ThermistorThermometerTechnicalIndicator.Tn.Value;
                    (dIInstrument as DIInstrumentThermistor).Param3 = (double)uut.ThermistorThermometerTechnicalIndicator.Bp.Value;
                    (dIInstrument as DIInstrumentThermistor).ThermistorType = THERMISTOR_TYPE_DICTIONARY[uut.UUTSubTypeID.Value];
                    break;
                case UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER:
                    // Liquid-in-glass thermometers carry only a scale interval, which requires
                    // UUTResolution to have a value.
                    dIInstrument = new DIInstrumentGauge();
                    (dIInstrument as DIInstrumentGauge).ScaleInterval = (double)uut.UUTResolution.Value;
                    break;
                case UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER:
                    dIInstrument = new DIInstrumentFilledSystemThermometer();
                    (dIInstrument as DIInstrumentFilledSystemThermometer).ScaleInterval = (double)uut.UUTResolution.Value;
                    // The calibration profile is stored binary-serialized on the UUT; the first
                    // Switch test item supplies the contact points.
                    var profile = (SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData)) as CalibrationProfileBase;
                    // The deserialized profile must be a TemperatureDUTCalibrationProfile. The
                    // first test item of type Switch is taken; with none, the as-cast yields null
                    // and no contact field is written.
                    var con = (profile as TemperatureDUTCalibrationProfile).TestItems.
                        FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch)
                        as TemperatureSwitchCalibrationItem;
                    if (con != null && con.IsEnable)
                    {
                        // At most two contacts are sent: five points give a count of 2, one point
                        // gives 1, and an empty list gives 0 with neither contact written. Point 0
                        // fills the First fields and point 1 the Second fields; each must be a
                        // TemperatureSwitchCalPointInfo with both action-recognition limits set.
                        var count = con.Points.Count() >= 2 ? 2 : con.Points.Count();
                        (dIInstrument as DIInstrumentFilledSystemThermometer).ContactCount = count;

                        if (count >= 2)
                        {
                            (dIInstrument as DIInstrumentFilledSystemThermometer).SecondContact = con.Points[1].SetPoint;
                            (dIInstrument as DIInstrumentFilledSystemThermometer).SecondContactLower = (float)(con.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentFilledSystemThermometer).SecondContactUpper = (float)(con.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                        if (count >= 1)
                        {
                            (dIInstrument as DIInstrumentFilledSystemThermometer).FirstContact = con.Points[0].SetPoint;
                            (dIInstrument as DIInstrumentFilledSystemThermometer).FirstContactLower = (float)(con.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentFilledSystemThermometer).FirstContactUpper = (float)(con.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
                case UUTTypeConstant.T_BIMETAL_THERMOMETER:
                    // Bimetallic thermometers repeat the filled-system contact pattern. Without an
                    // enabled Switch item, ContactCount keeps its default.
                    dIInstrument = new DIInstrumentBimetallicThermometer();
                    (dIInstrument as DIInstrumentBimetallicThermometer).ScaleInterval = (double)uut.UUTResolution.Value;
                    // As in the filled-system case, CalProfileData must deserialize to a
                    // TemperatureDUTCalibrationProfile before TestItems can be read.
                    var bimetallicProfile = (SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData)) as CalibrationProfileBase;
                    var bimetallicSwitchItem = (bimetallicProfile as TemperatureDUTCalibrationProfile).TestItems.
                        FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch)
                        as TemperatureSwitchCalibrationItem;
                    if (bimetallicSwitchItem != null && bimetallicSwitchItem.IsEnable)
                    {
                        var count = bimetallicSwitchItem.Points.Count() >= 2 ? 2 : bimetallicSwitchItem.Points.Count();
                        (dIInstrument as DIInstrumentBimetallicThermometer).ContactCount = count;

                        if (count >= 2)
                        {
                            (dIInstrument as DIInstrumentBimetallicThermometer).SecondContact = bimetallicSwitchItem.Points[1].SetPoint;
                            (dIInstrument as DIInstrumentBimetallicThermometer).SecondContactLower = (float)(bimetallicSwitchItem.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentBimetallicThermometer).SecondContactUpper = (float)(bimetallicSwitchItem.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                        if (count >= 1)
                        {
                            (dIInstrument as DIInstrumentBimetallicThermometer).FirstContact = bimetallicSwitchItem.Points[0].SetPoint;
                            (dIInstrument as DIInstrumentBimetallicThermometer).FirstContactLower = (float)(bimetallicSwitchItem.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentBimetallicThermometer).FirstContactUpper = (float)(bimetallicSwitchItem.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }

                    break;
                case (210030):
                    dIInstrument = new DIInstrumentSurface();
                    (dIInstrument as DIInstrumentSurface).ScaleInterval = (double)uut.UUTResolution.Value;
                    break;
                case (210040):
                    dIInstrument = new DIInstrumentDigitGauge();
                    (dIInstrument as DIInstrumentDigitGauge).ScaleInterval = (double)uut.UUTResolution.Value;
                    var profile1 = (SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData)) as CalibrationProfileBase;
                    var con1 = (profile1 as TemperatureDUTCalibrationProfile).TestItems.
                        FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch)
                        as TemperatureSwitchCalibrationItem;
                    (dIInstrument as DIInstrumentDigitGauge).IsOutEnable = uut.IsDigitalThermometerOutputEnable;
                    // An enabled contact test turns analog output off, even when the UUT enables
                    // it.
                    if (con1 != null && con1.IsEnable)
                    {
                        (dIInstrument as DIInstrumentDigitGauge).IsOutEnable = false;
                        // Same clamp to two contacts. When the contact test is off, ContactCount
                        // and the contact fields keep their defaults and IsOutEnable stays as
                        // copied from the UUT.
                        var count = con1.Points.Count() >= 2 ? 2 : con1.Points.Count();
                        (dIInstrument as DIInstrumentDigitGauge).ContactCount = count;

                        if (count >= 2)
                        {
                            (dIInstrument as DIInstrumentDigitGauge).SecondContact = con1.Points[1].SetPoint;
                            (dIInstrument as DIInstrumentDigitGauge).SecondContactLower = (float)(con1.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentDigitGauge).SecondContactUpper = (float)(con1.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                        if (count >= 1)
                        {
                            (dIInstrument as DIInstrumentDigitGauge).FirstContact = con1.Points[0].SetPoint;
                            (dIInstrument as DIInstrumentDigitGauge).FirstContactLower = (float)(con1.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentDigitGauge).FirstContactUpper = (float)(con1.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    Unit exchange = Unit.Parse(uut.OutputSignalUnit);
                    DIUnitType type;
                    // Only the unit text "V" counts as voltage; every other unit is sent as
                    // current.
                    if (uut.OutputSignalUnit == "V")
                    {
                        type = DIUnitType.Voltage;
                    }
                    else
                    {
                        type = DIUnitType.Current;
                    }
                    (dIInstrument as DIInstrumentDigitGauge).AnalogAccuracy = uut.ToleranceFullSpan2.ToString();
                    (dIInstrument as DIInstrumentDigitGauge).AnalogOutputInfo = new DIRange(IOType.Analog,
                       (double)uut.OutputSignalLRV.Value,
                       (double)uut.OutputSignalURV.Value,
                       DecimalDigitsRound.GetDataDigits(((double)uut.Resolution2.Value)),
                       6,
                       (double)uut.Resolution2.Value, new DIUnit(exchange.Value, exchange.Display, exchange.Display, exchange.Display, type));
                    (dIInstrument as DIInstrumentDigitGauge).AnalogErrorDataInfo = GenerateAnalogErrorDataInfo(uut);
                    (dIInstrument as DIInstrumentDigitGauge).AnalogXferFunction = new DIStandardXferFunction();
                    // AnalogAccuracy and the analog error data both come from ToleranceFullSpan2,
                    // and the analog range's decimals from Resolution2, so both must be set for
                    // this type. The analog function is Squared only when the UUT's transfer
                    // function ID equals TransferFunction.Square's. Its InputInfo is filled later,
                    // once the common temperature range exists.
                    var value = uut.TransferFunctionObject;
                    int ID = value.ID;
                    if (ID.Equals(DomainModel.TransferFunction.Square.ID))
                        (dIInstrument as DIInstrumentDigitGauge).AnalogXferFunction.FunType = XferFunType.Squared;
                    else
                        (dIInstrument as DIInstrumentDigitGauge).AnalogXferFunction.FunType = XferFunType.Linear;

                    (dIInstrument as DIInstrumentDigitGauge).AnalogXferFunction.OutputInfo = (dIInstrument as DIInstrumentDigitGauge).AnalogOutputInfo;
                    break;
                case (210050):
                    // Reuses DIInstrumentGauge, the class of the liquid-in-glass case, and sends
                    // only the scale interval.
                    dIInstrument = new DIInstrumentGauge();
                    (dIInstrument as DIInstrumentGauge).ScaleInterval = (double)uut.UUTResolution.Value;
                    break;
                case (210060):
                    // Transformer-winding thermometers follow the same two-contact pattern: the
                    // count is clamped to 2, point 0 goes to First and point 1 to Second.
                    dIInstrument = new DIInstrumentThermometersForTransformerWindings();
                    (dIInstrument as DIInstrumentThermometersForTransformerWindings).ScaleInterval = (double)uut.UUTResolution.Value;
                    var profile2 = (SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData)) as CalibrationProfileBase;
                    var con2 = (profile2 as TemperatureDUTCalibrationProfile).TestItems.
                        FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch)
                        as TemperatureSwitchCalibrationItem;
                    if (con2 != null && con2.IsEnable)
                    {
                        var count = con2.Points.Count() >= 2 ? 2 : con2.Points.Count();
                        (dIInstrument as DIInstrumentThermometersForTransformerWindings).ContactCount = count;

                        if (count >= 2)
                        {
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).SecondContact = con2.Points[1].SetPoint;
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).SecondContactLower = (float)(con2.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).SecondContactUpper = (float)(con2.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                        if (count >= 1)
                        {
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).FirstContact = con2.Points[0].SetPoint;
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).FirstContactLower = (float)(con2.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentThermometersForTransformerWindings).FirstContactUpper = (float)(con2.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;
                case (220000):
                    // The temperature controller sends its scale interval and up to two contacts
                    // in the same way as the thermometer cases.
                    dIInstrument = new DIInstrumentTemperatureController();
                    (dIInstrument as DIInstrumentTemperatureController).ScaleInterval = (double)uut.UUTResolution.Value;

                    var profile3 = (SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData)) as CalibrationProfileBase;
                    var con3 = (profile3 as TemperatureDUTCalibrationProfile).TestItems.
                        FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch)
                        as TemperatureSwitchCalibrationItem;
                    if (con3 != null && con3.IsEnable)
                    {
                        var count = con3.Points.Count() >= 2 ? 2 : con3.Points.Count();
                        (dIInstrument as DIInstrumentTemperatureController).ContactCount = count;

                        if (count >= 2)
                        {
                            (dIInstrument as DIInstrumentTemperatureController).SecondContact = con3.Points[1].SetPoint;
                            (dIInstrument as DIInstrumentTemperatureController).SecondContactLower = (float)(con3.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentTemperatureController).SecondContactUpper = (float)(con3.Points[1] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                        if (count >= 1)
                        {
                            (dIInstrument as DIInstrumentTemperatureController).FirstContact = con3.Points[0].SetPoint;
                            (dIInstrument as DIInstrumentTemperatureController).FirstContactLower = (float)(con3.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                            (dIInstrument as DIInstrumentTemperatureController).FirstContactUpper = (float)(con3.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                        }
                    }
                    break;

                case (220010):
                    // Transmitter and switch instruments start empty; the type checks after the
                    // switch fill their fields.
                    dIInstrument = new DIInstrumentTransmitter();
                    break;
                case (220020):
                    dIInstrument = new DIInstrumentSwitch();
                    break;
            }
            // Transmitter input and output ranges built here are replaced further down, because
            // InputInfo and OutputInfo are rebuilt for every type.
            if (uut.UUTTypeID == UUTTypeConstant.T_TRANSMITTER)
            {
                // The input here is typed as current, while its unit text comes from
                // InputSignalUnit.
                IOType inType = IOType.Analog;
                float LRV = (float)uut.InputSignalLRV.Value;
                float URV = (float)uut.InputSignalURV.Value;
                double resolution = (double)uut.Resolution.Value;
                Unit exchange = Unit.Parse(uut.InputSignalUnit);
                // An input unit that Unit.Parse cannot recognise rejects the whole UUT with false;
                // the same check guards the common input range further down.
                if (exchange == Unit.unknown || uut.InputSignalUnit == null)
                    return false;
                DIUnitType type = DIUnitType.Current;

                DIUnit unit = new DIUnit(exchange.Value, exchange.Display, exchange.Display, exchange.Display, type);

                // Transmitter ranges count decimals from Resolution through
                // DecimalDigitsRound.GetDataDigits, whereas the common range built later counts
                // them from the UUTResolution text.
                dIInstrument.InputInfo = new DIRange(inType, LRV, URV, DecimalDigitsRound.GetDataDigits(resolution), 4, resolution, unit);

                // The output side also uses Resolution and is typed as current whatever
                // OutputSignalUnit says.
                IOType outType = IOType.Current;
                float LRV1 = (float)uut.OutputSignalLRV.Value;
                float URV1 = (float)uut.OutputSignalURV.Value;
                double resolution1 = (double)uut.Resolution.Value;
                Unit exchange1 = Unit.Parse(uut.OutputSignalUnit);
                if (exchange1 == Unit.unknown || uut.InputSignalUnit == null)
                    return false;
                DIUnitType type1 = DIUnitType.Current;

                DIUnit unit1 = new DIUnit(exchange1.Value, exchange1.Display, exchange1.Display, exchange1.Display, type1);

                dIInstrument.OutputInfo = new DIRange(outType, LRV1, URV1, DecimalDigitsRound.GetDataDigits(resolution1), 4, resolution1, unit1);

                dIInstrument.XferFunction = new DIStandardXferFunction();
                var value = uut.TransferFunctionObject;
                int ID = value.ID;
                if (ID.Equals(DomainModel.TransferFunction.Square.ID))
                    dIInstrument.XferFunction.FunType = XferFunType.Squared;
                else
                    dIInstrument.XferFunction.FunType = XferFunType.Linear;

                (dIInstrument.XferFunction as DIStandardXferFunction).InputInfo = dIInstrument.InputInfo;
                (dIInstrument.XferFunction as DIStandardXferFunction).OutputInfo = dIInstrument.OutputInfo;
            }
            else if (uut.UUTTypeID == UUTTypeConstant.T_SWITCHES)
            {
                // The DISwitchXferFunction lasts to the end only when UUTTypeID is 220020, the one
                // ID the final block skips. SwitchCategory is looked up by subtype in
                // SWITCH_CATEGORY_DICTIONARY.
                dIInstrument.XferFunction = new DISwitchXferFunction();
                (dIInstrument as DIInstrumentSwitch).SwitchCategory = SWITCH_CATEGORY_DICTIONARY[uut.UUTSubTypeID.Value];

                // SetpointError is sent only for fixed-value accuracy, as NaN when
                // ToleranceFullSpan is empty. A Deadband second accuracy takes its minimum from
                // ToleranceFullSpan2 and its maximum from ToleranceReading2, and both must then
                // have values.
                if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FixedValue)
                    (dIInstrument as DIInstrumentSwitch).SetpointError = uut.ToleranceFullSpan ?? Double.NaN;
                if (uut.SelectedTemperatureAccuracyType2 == TemperatureAccuracyType.Deadband)
                {
                    (dIInstrument as DIInstrumentSwitch).DeadBandMin = ((float)uut.ToleranceFullSpan2.Value);
                    (dIInstrument as DIInstrumentSwitch).DeadBandMax = ((float)uut.ToleranceReading2.Value);
                }
                var profile4 = (SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), uut.CalProfileData)) as CalibrationProfileBase;
                var con4 = (profile4 as TemperatureDUTCalibrationProfile).TestItems.
                    FirstOrDefault(t => t.Type == TemperatureCalibrationItemType.Switch)
                    as TemperatureSwitchCalibrationItem;
                // Only the first switch point is sent, as a set point with its action-recognition
                // band, so an enabled item needs at least one point.
                if (con4 != null && con4.IsEnable)
                {
                    var count = con4.Points.Count() >= 2 ? 2 : con4.Points.Count();

                    (dIInstrument as DIInstrumentSwitch).SetPoint = con4.Points[0].SetPoint;
                    (dIInstrument as DIInstrumentSwitch).SetpointLower = (float)(con4.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationLRV.Value;
                    (dIInstrument as DIInstrumentSwitch).SetpointUpper = (float)(con4.Points[0] as TemperatureSwitchCalPointInfo).ActionRecognizationURV.Value;
                }
            }
            // Runs after the switch and transmitter blocks, so any transfer function set so far
            // ends up Linear; the Squared choice survives only where it is reassigned below.
            if(dIInstrument.XferFunction!=null)
                dIInstrument.XferFunction.FunType = XferFunType.Linear;
            // Accuracy becomes the ToleranceFullSpan text only when it is set; otherwise the
            // property keeps its default.
            if (uut.ToleranceFullSpan.HasValue)
                dIInstrument.Accuracy = uut.ToleranceFullSpan.ToString();

            // These fields apply to every type. CreateDate must have a value, and UpdateTime is
            // the moment of conversion, so each conversion stamps a new time.
            dIInstrument.Category = TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value];
            dIInstrument.CreateTime = uut.CreateDate.Value;
            dIInstrument.UpdateTime = DateTime.Now;
            dIInstrument.CreationFlag = CreationFlag.Normal;
            // GenerateErrorDataInfo returns null for a custom table with more than three segments
            // or an unset formula type, and that rejects the UUT here.
            dIInstrument.ErrorDataInfo = GenerateErrorDataInfo(uut);

            if (dIInstrument.ErrorDataInfo == null)
                return false;

            // A UUTID that is not a GUID gets a fresh GUID, so a second download of the same UUT
            // creates a separate device record.
            Guid id = Guid.TryParse(uut.UUTID, out id) ? id : Guid.NewGuid();
            dIInstrument.Id = id;
            dIInstrument.Location = uut.InstallLocation;

            dIInstrument.Name = uut.Name;
            // The SN field carries the text picked by GetTaskName. An empty choice, such as a
            // missing sample number while that setting is selected, rejects the UUT.
            string taskName = GetTaskName(uut);
            if (string.IsNullOrEmpty(taskName)) return false;
            dIInstrument.SN = taskName;
            dIInstrument.Note = uut.Remark;
            dIInstrument.Owner = uut.CustomerText;


            // UUTResolution drives the display digits of the common range, so a UUT without it is
            // rejected even though its type-specific part is already built.
            if (!uut.UUTResolution.HasValue)
            {
                return false;
            }
            // Display digits come from the resolution text: "0.01" gives 2 digits. With no '.',
            // IndexOf returns -1 and the whole text is counted, so "1" gives 1.
            string number3 = uut.UUTResolution.ToString();
            int digits = number3.Substring(number3.IndexOf('.') + 1).Length;
            // The common input range is always a temperature range from InputSignalLRV to
            // InputSignalURV with Resolution as its step; it replaces any InputInfo set in the
            // transmitter block.
            IOType inType1 = IOType.Analog;
            float LRV3 = (float)uut.InputSignalLRV.Value;
            float URV3 = (float)uut.InputSignalURV.Value;
            double resolution3 = (double)uut.Resolution.Value;
            Unit exchange3 = Unit.Parse(uut.InputSignalUnit);
            if (exchange3 == Unit.unknown || uut.InputSignalUnit == null)
                return false;
            DIUnitType type3 = DIUnitType.Temperature;

            DIUnit unit3 = new DIUnit(exchange3.Value, exchange3.Display, exchange3.Display, exchange3.Display, type3);

            dIInstrument.InputInfo = new DIRange(inType1, LRV3, URV3, digits, 4, resolution3, unit3);

            // For the 210040 case, the analog transfer function takes this final temperature range
            // as its input, next to the analog output range set in that case.
            if (uut.UUTTypeID.GetValueOrDefault() == 210040)
            {
                ((dIInstrument as DIInstrumentDigitGauge).AnalogXferFunction.InputInfo) = (dIInstrument.InputInfo);
            }
            // Except for transmitters, output equals input, which makes the instrument a direct
            // temperature indicator.
            if (uut.UUTTypeID.GetValueOrDefault() != 220010)
            {
                dIInstrument.OutputInfo = (dIInstrument.InputInfo);
            }
            else
            {
                // Reassigning inType1 and type3 leaves the input range unchanged, because enum
                // values were copied into it. The output range uses the output-signal fields with
                // the same display digits as the input.
                inType1 = IOType.Current;
                float LRV4 = (float)uut.OutputSignalLRV.Value;
                float URV4 = (float)uut.OutputSignalURV.Value;
                double resolution4 = (double)uut.Resolution.Value;
                Unit exchange4 = Unit.Parse(uut.OutputSignalUnit);
                if (exchange4 == Unit.unknown || uut.InputSignalUnit == null)
                    return false;
                type3 = DIUnitType.Current;

                DIUnit unit4 = new DIUnit(exchange4.Value, exchange4.Display, exchange4.Display, exchange4.Display, type3);

                dIInstrument.OutputInfo = new DIRange(inType1, LRV4, URV4, digits, 4, resolution4, unit4);

            }
            // Every type except switches ends with a standard transfer function over the final
            // input and output ranges.
            if (!(uut.UUTTypeID.GetValueOrDefault() == 220020))
            {
                // For the transmitter this replaces the function built in the transmitter block;
                // for the digital gauge it sits beside the separate AnalogXferFunction.
                dIInstrument.XferFunction = new DIStandardXferFunction();
                var value = uut.TransferFunctionObject;
                int ID = value.ID;
                if (ID.Equals(DomainModel.TransferFunction.Square.ID))
                    dIInstrument.XferFunction.FunType = XferFunType.Squared;
                else
                    dIInstrument.XferFunction.FunType = XferFunType.Linear;

                (dIInstrument.XferFunction as DIStandardXferFunction).InputInfo = dIInstrument.InputInfo;
                (dIInstrument.XferFunction as DIStandardXferFunction).OutputInfo = dIInstrument.OutputInfo;
            }
            // Reaching here means every check passed and dIInstrument is complete for
            // AddInstrument.
            return true;
        }

        /// <summary>
        /// 报表类型和ID的转换
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public static string GetTaskName(UUT uut)
        {
            // Starts from FactoryNo, so a selected setting ID that matches none of the listed
            // settings still yields the factory number. The chosen field is returned as it is and
            // may be null or empty.
            string taskName = uut.FactoryNo;
            int type = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;

            if (type.Equals(GlobalParam.Instance.FactoryNoSetting.ID))
            {
                taskName = uut.FactoryNo;
            }
            else if (type.Equals(GlobalParam.Instance.SampleNoSetting.ID))
            {
                taskName = uut.SampleNo;
            }
            else if (type.Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
            {
                taskName = uut.ConsignationNo;
            }
            else if (type.Equals(GlobalParam.Instance.DUTNoSetting.ID))
            {
                taskName = uut.DUTNo;
            }
            else if (type.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
            {
                taskName = uut.ReserveNoOne;
            }
            else if (type.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
            {
                taskName = uut.ReserveNoTwo;
            }
            return taskName;
        }

        /// <summary>
        /// Both overloads must pick the same field for a given setting, since SendCalTask uses the
        /// UUT overload for instrument SNs and CalibratorCalTaskInfoToDITask uses this one for task
        /// UutSNs.
        /// </summary>
        public static string GetTaskName(TemperatureUUTInfo uutInfo)
        {
            string taskName = uutInfo.FactoryNo;
            int type = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;

            if (type.Equals(GlobalParam.Instance.FactoryNoSetting.ID))
            {
                taskName = uutInfo.FactoryNo;
            }
            else if (type.Equals(GlobalParam.Instance.SampleNoSetting.ID))
            {
                taskName = uutInfo.SampleNo;
            }
            else if (type.Equals(GlobalParam.Instance.ConsignationNoSetting.ID))
            {
                taskName = uutInfo.ConsignationNo;
            }
            else if (type.Equals(GlobalParam.Instance.DUTNoSetting.ID))
            {
                taskName = uutInfo.DUTNo;
            }
            else if (type.Equals(GlobalParam.Instance.ReserveNoOneSetting.ID))
            {
                taskName = uutInfo.ReserveNoOne;
            }
            else if (type.Equals(GlobalParam.Instance.ReserveNoTwoSetting.ID))
            {
                taskName = uutInfo.ReserveNoTwo;
            }
            return taskName;
        }
        /// <summary>
        /// 基于枚举的转换
        /// </summary>
        /// <param name="wire"></param>
        /// <returns></returns>
        public static Cal2.DomainModel.Temperatures.RTDWireType WireConvert(Wire wire)
        {
            // Any Wire value other than four- or three-wire becomes Wire2, so WireConvert and
            // WireConvertBack round-trip only the two-, three- and four-wire values.
            RTDWireType wireType;
            if (wire == Wire.FourWire)
            {
                wireType = RTDWireType.Wire4;
            }
            else if (wire == Wire.ThreeWire)
            {
                wireType = RTDWireType.Wire3;
            }
            else
            {
                wireType = RTDWireType.Wire2;
            }
            return wireType;
        }

        /// <summary>
        /// 基于枚举的转换
        /// </summary>
        /// <param name="wire"></param>
        /// <returns></returns>
        public static Wire WireConvertBack(Cal2.DomainModel.Temperatures.RTDWireType wire)
        {
            Wire wireType;
            if (wire == RTDWireType.Wire4)
            {
                wireType = Wire.FourWire;
            }
            else if (wire == RTDWireType.Wire3)
            {
                wireType = Wire.ThreeWire;
            }
            else
            {
                wireType = Wire.TwoWire;
            }
            return wireType;
        }

        #endregion

        #region Error
        /// <summary>
        /// 设备的ErrorDataInfo转为界面的误差（下载模式）
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public static bool GetToleranceInfo(DITErrorDataInfo dITErrorDataInfo, ref UUT uut)
        {
            bool result = false;
            // A calibration level record matching the error info's ID takes priority; the segment
            // text is parsed only when no level is found.
            var tuul = TemperatureUUTCalibrationLevelDAO.GetDataByLevelID(dITErrorDataInfo.Id);
            if (tuul != null)
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.ACalLevel;
                uut.TemperatureCalibrationLevel = tuul;
            }
            else
            {
                // The first segment string is split on single spaces, with token 1 as the accuracy
                // and token 2 as the unit. A text such as "± 0.5 °C", as GenerateErrorDataInfo
                // writes it, gives "0.5" and "°C"; fewer than three tokens make the indexing
                // throw.
                string accuracyStr = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[1];
                string unitStr = dITErrorDataInfo.SegmentErrorStrs[0].Split(' ')[2];
                // The unit is set before the ranges below are built, because each TemperatureRange
                // takes TemperatureUnitObject.
                uut.TemperatureUnitObject = Unit.Parse(unitStr);

                // Several segments, or a single one whose accuracy refers to |t|, become a custom
                // tolerance table; a lone fixed or full-span value takes the simpler branches
                // below.
                if (dITErrorDataInfo.SegmentErrorStrs.Count() > 1 || accuracyStr.Contains("|t|"))
                {
                    uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.Custom;
                    uut.CustomTemperatureTolerance = new CustomTemperatureTolerance();
                    uut.CustomTemperatureTolerance.Tolerances = new ObservableCollection<TemperatureTolerance>();
                    for (int i = 0; i < dITErrorDataInfo.SegmentErrorStrs.Count(); i++)
                    {
                        TemperatureTolerance tolerance = new TemperatureTolerance();
                        // Segment i spans SegmentPoints[i] to SegmentPoints[i + 1], so the point
                        // array needs one more entry than there are segment strings.
                        tolerance.Range = new TemperatureRange(dITErrorDataInfo.SegmentPoints[i], dITErrorDataInfo.SegmentPoints[i + 1], uut.TemperatureUnitObject);
                        tolerance.Type = TemperatureToleranceType.Temperature;
                        tolerance.FormulaType = TemperatureToleranceFormulaType.Custom;
                        // "a+b*..." splits into down = a and up = b; "b*..." gives down = 0 and up
                        // = b; a plain value gives down = value and up = 0.
                        string tol = dITErrorDataInfo.SegmentErrorStrs[i].Split(' ')[1];//± ( 0.01 * FS) °C
                        string accurSonStr = tol.Split('*')[0];
                        if (!tol.Contains("*"))
                        {
                            tolerance.DownToleranceFormula = tol;
                            tolerance.UpToleranceFormula = "0";
                        }
                        else if (accurSonStr.Contains("+"))
                        {
                            // Worked example: the token "(0.3+0.005*|t|)" splits at '*' into
                            // "(0.3+0.005"; trimming '(' and splitting at '+' gives 0.3 for down
                            // and 0.005 for up. A segment's tolerance text must hold no inner
                            // spaces, since only token 1 is read.
                            tolerance.DownToleranceFormula = DataConverter.ICStringToDouble(accurSonStr.Trim('(').Split('+')[0]).ToString();
                            tolerance.UpToleranceFormula = DataConverter.ICStringToDouble(accurSonStr.Split('+')[1]).ToString();
                        }
                        else
                        {
                            tolerance.DownToleranceFormula = "0";
                            tolerance.UpToleranceFormula = DataConverter.ICStringToDouble(accurSonStr.Trim('(')).ToString();
                        } 
                        uut.CustomTemperatureTolerance.Tolerances.Add(tolerance);
                    }
                    // The table is serialized into ToleranceCustomData only after every segment is
                    // added, so the buffer matches CustomTemperatureTolerance.
                    uut.ToleranceCustomData = uut.CustomTemperatureTolerance.WriteToBuffer();
                }
                else
                {
                    if (accuracyStr.Contains("FS"))
                    {
                        uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
                        // A "0.5%*FS" value keeps the text before '%', giving 0.5.
                        uut.ToleranceFullSpan = DataConverter.ICStringToDouble(accuracyStr.Split('%') [0]);
                    }
                    else if (!accuracyStr.Contains("|t|"))
                    {
                        uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
                        // Any other text without |t| counts as a fixed tolerance: "0.5" gives
                        // ToleranceFullSpan 0.5 in the unit parsed above.
                        uut.ToleranceFullSpan = DataConverter.ICStringToDouble(accuracyStr);
                    }
                    else
                    {

                    }
                }
            }
            // Every path that completes returns true; bad input surfaces only as exceptions from
            // the splitting and parsing above.
            result = true;

            return result;
        }


        /// <summary>
        /// 模拟量误差
        /// </summary>
        /// <param name="dITErrorDataInfo"></param>
        /// <returns></returns>
        public static DITErrorDataInfo GenerateAnalogErrorDataInfo(UUT uut)
        {
            // Analog error data is one absolute-error segment over the output signal range. With
            // ToleranceFullSpan2 0.1 and OutputSignalUnit "mA", the segment text is "± 0.1 mA" and
            // every tolerance is 0.1; both output limits and ToleranceFullSpan2 must have values.
            DITErrorDataInfo dITErrorDataInfo = new DITErrorDataInfo();
            dITErrorDataInfo.ErrorTolerances = new DITErrorTolerances();
            dITErrorDataInfo.Category = TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value];
            dITErrorDataInfo.ErrorMode = ErrorMode.AbsoluteError;
            dITErrorDataInfo.Removable = true;
            dITErrorDataInfo.SegmentMethod = ErrorSegmentMethod.SinglePoint;
            dITErrorDataInfo.SegmentPoints = new double[2] { uut.OutputSignalLRV.Value, uut.OutputSignalURV.Value };
            dITErrorDataInfo.SegmentErrorStrs = new string[1];
            dITErrorDataInfo.ResultErrorType = ErrorType.InstrumentError;

            String maxErrorStr = "± " + uut.ToleranceFullSpan2.ToString() + " " + uut.OutputSignalUnit;
            dITErrorDataInfo.SegmentErrorStrs = new string[1] { maxErrorStr };

            dITErrorDataInfo.ErrorTolerances = GetDITErrorTolerances((double)uut.ToleranceFullSpan2.Value);
            return dITErrorDataInfo;
        }
        /// <summary>
        /// UUTInfo转DITErrorDataInfo
        /// </summary>
        /// <param name="uut"></param>
        /// <returns></returns>
        public static DITErrorDataInfo GenerateErrorDataInfo(UUT uut)
        {
            // Starts as a single absolute-error segment over the input signal range, which the
            // selected accuracy type then refines; a null return makes
            // CalibratorTaskInfoToDIInstrument reject the UUT.
            DITErrorDataInfo dITErrorDataInfo = new DITErrorDataInfo();
            dITErrorDataInfo.ErrorTolerances = new DITErrorTolerances();
            dITErrorDataInfo.Category = TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value];
            dITErrorDataInfo.ErrorMode = ErrorMode.AbsoluteError;
            dITErrorDataInfo.Removable = true;
            dITErrorDataInfo.SegmentMethod = ErrorSegmentMethod.SinglePoint;
            dITErrorDataInfo.SegmentPoints = new double[2] { uut.InputSignalLRV.Value, uut.InputSignalURV.Value };
            dITErrorDataInfo.SegmentErrorStrs = new string[1];
            if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.Custom)
            {
                // Four or more custom segments cannot be sent, so they return null.
                if (uut.CustomTemperatureTolerance.Tolerances.Count() > 3)
                {
                    return null;
                }
                // Two or three custom segments go out as MultiplePoint and a single one as
                // SinglePoint.
                dITErrorDataInfo.SegmentMethod = uut.CustomTemperatureTolerance.Tolerances.Count() > 1 ? ErrorSegmentMethod.MultiplePoint : ErrorSegmentMethod.SinglePoint;
                dITErrorDataInfo.SegmentPoints = new double[uut.CustomTemperatureTolerance.Tolerances.Count() + 1];
                dITErrorDataInfo.SegmentErrorStrs = new string[uut.CustomTemperatureTolerance.Tolerances.Count()];
                dITErrorDataInfo.SegmentPoints[0] = uut.InputSignalLRV.Value;
                // Points start at InputSignalLRV, and the loop then overwrites the slot set to
                // InputSignalURV with the last range's upper value: with two segments the points
                // are LRV, the upper value of segment 0 and the upper value of segment 1.
                dITErrorDataInfo.SegmentPoints[uut.CustomTemperatureTolerance.Tolerances.Count()] = uut.InputSignalURV.Value;
                for (int x = 0; x < uut.CustomTemperatureTolerance.Tolerances.Count(); x++)
                {
                    // One segment whose formula type is still the enum default aborts the whole
                    // conversion with null.
                    if (uut.CustomTemperatureTolerance.Tolerances[x].FormulaType == default(TemperatureToleranceFormulaType))
                        return null;
                    dITErrorDataInfo.SegmentErrorStrs[x] = uut.CustomTemperatureTolerance.Tolerances[x].BindingToleranceText;
                    dITErrorDataInfo.SegmentPoints[x + 1] = uut.CustomTemperatureTolerance.Tolerances[x].Range.Upper.Value;
                }
                // The overall tolerance comes from the first segment only, as down plus up times
                // InputSignalURV: down 0.3, up 0.005 and URV 200 give 0.3 + 1.0 = 1.3.
                // double.Parse reads the formulas in the current culture and throws on non-numeric
                // text.
                dITErrorDataInfo.ErrorTolerances = GetDITErrorTolerances(double.Parse(uut.CustomTemperatureTolerance.Tolerances[0].DownToleranceFormula) +
                    double.Parse(uut.CustomTemperatureTolerance.Tolerances[0].UpToleranceFormula) * (double)uut.InputSignalURV.Value);
            }
            // The accuracy types exclude one another, so after a custom table none of the branches
            // below runs.
            if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FixedValue)
            {
                dITErrorDataInfo.ResultErrorType = ErrorType.InstrumentError;

                // A fixed value of 0.5 yields "± 0.5 " followed by the unit text, which is the
                // shape GetToleranceInfo splits apart again; an empty ToleranceFullSpan gives NaN
                // tolerances.
                String maxErrorStr = "± " + uut.ToleranceFullSpan.ToString() + " " + uut.TemperatureUnitObject.ToString();
                dITErrorDataInfo.SegmentErrorStrs = new string[1] { maxErrorStr };

                dITErrorDataInfo.ErrorTolerances = GetDITErrorTolerances(uut.ToleranceFullSpan ?? Double.NaN);
            }
            else if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.FullSpan)
            {
                // Full-span accuracy is flagged FullSpanError and written as "± 0.5%*FS " plus the
                // unit, which GetToleranceInfo reads back through its FS branch; the tolerances
                // carry the percentage value itself.
                dITErrorDataInfo.ResultErrorType = ErrorType.FullSpanError;


                String maxErrorStr = "± " + uut.ToleranceFullSpan.ToString() + "%*FS " + uut.TemperatureUnitObject.ToString();
                dITErrorDataInfo.SegmentErrorStrs = new string[1] { maxErrorStr };


                dITErrorDataInfo.ErrorTolerances = GetDITErrorTolerances(uut.ToleranceFullSpan ?? Double.NaN);
            }
            else if (uut.SelectedTemperatureAccuracyType == TemperatureAccuracyType.ACalLevel)
            {
                // The level must be set for this accuracy type, and its LevelID must parse as a
                // GUID.
                var level = uut.TemperatureCalibrationLevel;
                // A calibration level is sent by its ID alone and replaces everything set above.
                dITErrorDataInfo = new DITErrorDataInfo(Guid.Parse(level.LevelID), "", "", "", TASK_TYPE_DICTIONARY[uut.UUTTypeID.Value], false);
            }

            // Any other accuracy type returns the single-segment defaults, with one null error
            // string and freshly created tolerances.
            return dITErrorDataInfo;
        }
        /// <summary>
        /// 设置错误容差
        /// </summary>
        /// <param name="maxTol"></param>
        /// <returns></returns>
        public static DITErrorTolerances GetDITErrorTolerances(double maxTol)
        {
            // One value fills all seven tolerance fields, so setpoint, deadband, hysteresis,
            // repeatability and maximum-indication limits are equal: 1.3 in gives 1.3 in each.
            // ToleranceDecimals is fixed at 2.
            DITErrorTolerances dITErrorTolerances = new DITErrorTolerances();
            dITErrorTolerances.DeadbandRepeatabilityTolerance = maxTol;
            dITErrorTolerances.DeadbandToleranceHigh = maxTol;
            dITErrorTolerances.DeadbandToleranceLow = maxTol;
            dITErrorTolerances.HysteresisTolerance = maxTol;
            dITErrorTolerances.MaxIndicationTolerance = maxTol;
            dITErrorTolerances.RepeatabilityTolerance = maxTol;
            dITErrorTolerances.SetpointTolerance = maxTol;
            dITErrorTolerances.ToleranceDecimals = 2;
            return dITErrorTolerances;
        }
        #endregion
        #endregion


        #region ICalibratorTask Members

        /// <summary>
        /// Cache behind GetSupportUUTTaskTypes; null until the first call.
        /// </summary>
        List<UUTType> _SupportUUTTaskTypes;

        /// <summary>
        /// Built once and cached. The null check sits outside the lock, so two first callers may
        /// both build the list; each build gives the same contents.
        /// </summary>
        List<UUTType> ICalibratorTask.GetSupportUUTTaskTypes()
        {
            if (_SupportUUTTaskTypes == null)
            {
                lock (_lock)
                {
                    _SupportUUTTaskTypes = new List<UUTType>();
                    // Only IDs in TASK_TYPE_IDS that resolve to a UUTType with
                    // SupportTaskManagement are kept. Callers receive the cached list itself, so
                    // any change they make shows up in later calls.
                    foreach (var id in TASK_TYPE_IDS)
                    {
                        var uutType = UUTTypeHelper.GetUUTType(id);
                        if (uutType != null && uutType.SupportTaskManagement)
                        {
                            _SupportUUTTaskTypes.Add(uutType);
                        }
                    }
                }
            }

            return _SupportUUTTaskTypes;
        }

        #region 任务

        int ICalibratorTask.GetTaskCount(UUTType taskType)
        {
            InstrumentCategory instrumentCategory;
            // Types missing from TASK_TYPE_DICTIONARY return -1 without a device call.
            if (TASK_TYPE_DICTIONARY.TryGetValue(taskType.UUTTypeID, out instrumentCategory))
            {
                lock (_lock)
                {
                    var categorys = new List<InstrumentCategory> { instrumentCategory };
                    // The search condition takes category numbers, so the single
                    // InstrumentCategory is cast to int.
                    var searchMode = new DIInstrumentSearchCandition { Categorys = categorys.Cast<int>().ToList() };
                    var value = _DeviceCommInstance.GetInstrumentCount(searchMode);
                    if (value.IsCorrect)
                    {
                        return value.Result;
                    }
                }
            }

            // -1 means either an unsupported type or a failed query.
            return -1;
        }
        #endregion

        /// <summary>
        /// Null or empty lists return at once and null entries are skipped. Each other entry goes
        /// through SendTask, and its slot gets back whatever SendTask leaves in its ref argument,
        /// so callers read IsDownload per item afterwards.
        /// </summary>
        void ICalibratorTask.CreateTasks(ref List<CalibratorTaskInfo> taskInfoList)
        {
            if (taskInfoList == null || taskInfoList.Count < 1)
                return;

            for (int i = 0; i < taskInfoList.Count; i++)
            {
                var taskInfo = taskInfoList[i];

                if (taskInfo == null)
                    continue;

                ((ICalibratorTask)this).SendTask(ref taskInfo);

                taskInfoList[i] = taskInfo;
            }
        }

        /// <summary>
        /// IsDownload is reset first and set only after the device accepts the instrument, so every
        /// early return reports "not downloaded".
        /// </summary>
        void ICalibratorTask.SendTask(ref CalibratorTaskInfo taskInfo)
        {
            // The supported list comes from the cached GetSupportUUTTaskTypes result, so after the
            // first use this check needs no device call.
            var uutTypes = ((ICalibratorTask) this).GetSupportUUTTaskTypes();
            taskInfo.IsDownload = false;
            var type = taskInfo.UUT.UUTTypeID;

            if (uutTypes.Count(t =>t.UUTTypeID == type) < 1)
                return;

            DIInstrument instrument;

            // A UUT the converter rejects, for example one with an unknown input unit or an empty
            // task name, never reaches the device.
            if (!CalibratorTaskInfoToDIInstrument(taskInfo.UUT, out instrument))
                return;
            lock (_lock)
            {
                // The call runs under _lock so it cannot interleave with other commands sent
                // through _DeviceCommInstance.
                var addResponse = _DeviceCommInstance.AddInstrument(instrument);

                if (addResponse.IsCorrect)
                    taskInfo.IsDownload = true;
            }
        }

        /// <summary>
        /// All IDs go out in one delete command, so every item is marked deleted, or none is.
        /// </summary>
        void ICalibratorTask.RemoveTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            var tasks = new List<Guid>();
            var array = new List<string>();
            // Each TaskId is kept as a Guid for matching afterwards and as text for the delete
            // command.
            foreach (var item in taskIdInfoList)
            {
                item.IsDeleted = false;

                tasks.Add(item.TaskId);
                array.Add(item.TaskId.ToString());
            }

            lock (_lock)
            {
                var response = _DeviceCommInstance.DeleteInstruments(array.ToArray());

                if (response.IsCorrect)
                {
                    // Every item's TaskId was collected above, so a successful delete marks the
                    // whole list.
                    var condition = taskIdInfoList.Where(t => tasks.Contains(t.TaskId));
                    foreach (var item in condition)
                    {
                        item.IsDeleted = true;
                    }
                }
            }
        }

        /// <summary>
        /// The device's task list, record import and record removal are not offered through this
        /// adapter; callers get <see cref="NotSupportedException"/> and handle it as a failed call.
        /// </summary>
        void ICalibratorTask.GetTasks(ref List<CalibratorTaskInfo> taskIdInfoList)
        {
            throw new NotSupportedException();
        }

        bool ICalibratorTask.RemoveAllTasks()
        {
            throw new NotSupportedException();
        }

        void ICalibratorTask.ImportRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            throw new NotSupportedException();
        }

        void ICalibratorTask.RemoveRecords(ref List<CalibratorCalDataInfo> calDataInfoList)
        {
            throw new NotSupportedException();
        }

        bool ICalibratorTask.RemoveAllRecords()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ITemperatureCalibrator Members

        /// <summary>
        /// Same loop as CreateTasks: null entries are skipped, and each reference goes through
        /// SendReference and is written back into its slot.
        /// </summary>
        void ITemperatureCalibrator.CreateReference(ref List<CalibratorReferenceInfo> taskInfoList)
        {
            if (taskInfoList == null || taskInfoList.Count < 1)
                return;

            for (int i = 0; i < taskInfoList.Count; i++)
            {
                var taskInfo = taskInfoList[i];

                if (taskInfo == null)
                    continue;

                ((ITemperatureCalibrator)this).SendReference(ref taskInfo);

                taskInfoList[i] = taskInfo;
            }
        }

        /// <summary>
        /// 发送标准器Reference
        /// </summary>
        /// <param name="taskInfo"></param>
        void ITemperatureCalibrator.SendReference(ref CalibratorReferenceInfo taskInfo)
        {
            // Supported references get the reference DeviceID, which has to parse as a GUID, as
            // both the text and the GUID ID; a parse failure throws.
            taskInfo.IsDownload = false;

            if (!REFERENCE_TYPE_IDS.Contains(taskInfo.Reference.SystemDeviceID))
                return;

            TemperatureSensorInfoData convert;

            string type;

            // A sensor description that ConvertSensorInfo cannot convert leaves the reference
            // marked as not downloaded.
            convert = this.ConvertSensorInfo(taskInfo.Reference.GetTemperatureSensorInfo());
            if (convert == null)
                return;

            // Every ID in REFERENCE_TYPE_IDS needs a key in REFERENCE_TYPE_DICTIONARY, since this
            // indexer throws KeyNotFoundException for a missing one.
            type = REFERENCE_TYPE_DICTIONARY[taskInfo.Reference.SystemDeviceID];

            convert.ID = taskInfo.Reference.DeviceID;
            convert.Base64Data.Id = Guid.Parse(taskInfo.Reference.DeviceID);

            lock (_lock)
            {
                var addResponse = _DeviceCommInstance.SensorInfoAdd(type, convert.Base64Data);

                if (addResponse.IsCorrect)
                    taskInfo.IsDownload = true;
            }

        }

        /// <summary>
        /// Maps a reference's SystemDeviceID to the sensor-type text passed to SensorInfoAdd. Keys
        /// are compared exactly, so their case and format must match the stored IDs.
        /// </summary>
        public readonly Dictionary<string, string> REFERENCE_TYPE_DICTIONARY = new Dictionary<string, string>
        {
            { "00475EDF9FB3470C8DC814A30593924B", "SPRT" }, //铂电阻标准器

            { "89852FE28CE446F4AF03A4EFFDBD6D82", "CVD" }, //铜电阻标准器
        };

        #endregion       

        /// <summary>
        /// No device folder has to be chosen, so task creation always goes ahead.
        /// </summary>
        bool ICalibratorTask.SelectFolderBeforeCreateTasks(string deviceFolderName)
        {
            return true;
        }

        /// <summary>
        /// Same per-item loop as CreateTasks, sending each entry through SendCalTask.
        /// </summary>
        void ITemperatureCalibrator.CreateCalTask(ref List<CalibratorCalTaskInfo> calTaskInfoList)
        {
            if (calTaskInfoList == null || calTaskInfoList.Count < 1)
                return;

            for (int i = 0; i < calTaskInfoList.Count; i++)
            {
                var calTaskInfo = calTaskInfoList[i];

                if (calTaskInfo == null)
                    continue;

                ((ITemperatureCalibrator)this).SendCalTask(ref calTaskInfo);

                calTaskInfoList[i] = calTaskInfo;
            }   
        }

        /// <summary>
        /// 发送检定任务CalTask
        /// </summary>
        /// <param name="taskInfo"></param>
        void ITemperatureCalibrator.SendCalTask(ref CalibratorCalTaskInfo calTaskInfo)
        {
            // Each UUT is added as an instrument before the task; conversion failures are skipped
            // and the add results are ignored.
            ObservableCollection<TemperatureUUTInfo> uuts = calTaskInfo.CalTask.UUTList;
            foreach (var uut in uuts)
            {
                // Each TemperatureUUTInfo is converted to a UUT and then through
                // CalibratorTaskInfoToDIInstrument, so the same rejections apply as in SendTask,
                // except for the supported-type check.
                UUT uut1 = uut.ConvertToUUT();
                DIInstrument instrument;
                if (!CalibratorTaskInfoToDIInstrument(uut1, out instrument))
                    continue;
                lock (_lock)
                {
                    var resp = _DeviceCommInstance.AddInstrument(instrument);


                }
            }


            // The instrument adds above happen even when the task type turns out to be unsupported
            // here.
            calTaskInfo.IsDownload = false;

            // Every point of the first test item is forced enabled before conversion, which
            // changes the caller's profile.
            if (!TASK_TYPE_IDS.Contains(calTaskInfo.CalTask.UUTType.UUTTypeID))
                return;

            //测试设备强制设置所有的指示仪表都必须设置检定点
            for (int i = 0; i < (calTaskInfo.CalTask.CalProfile.TestItems[0]).Points.Count; i++)
            {
                calTaskInfo.CalTask.CalProfile.TestItems[0].Points[i].IsDescEnabled = true;
                calTaskInfo.CalTask.CalProfile.TestItems[0].Points[i].IsEnabled = true;
            }

            // The conversion splits the UUT list into pairs, one device task per pair, and each
            // task is sent under its own lock.
            var tasks = CalibratorCalTaskInfoToDITask(calTaskInfo.CalTask);


            foreach (var item in tasks)
            {
                lock (_lock)
                {
                    // IsDownload becomes true if any task is accepted, even when others fail.
                    var addResponse = _DeviceCommInstance.AddTask(item);

                    if (addResponse.IsCorrect)
                        calTaskInfo.IsDownload = true;
                }
            }


        }

        /// <summary>
        /// The device task holds at most two UUTs, so the list is split in pairs: 5 UUTs give 3
        /// tasks. The first task keeps the calibration task ID and the rest get new IDs, so IDs
        /// stay unique.
        /// </summary>
        public List<DITask> CalibratorCalTaskInfoToDITask(TemperatureCalTask calTask)
        {
            // A null or empty UUT list gives an empty task list, so SendCalTask then sends nothing
            // and IsDownload stays false.
            List<DITask> taskList = new List<DITask>();
            
            if (calTask.UUTList != null)
            {
                if (calTask.UUTList.Count > 0)
                {
                    // i steps by 2, so firstUUT is always present and secondUUT is null only for
                    // the last task of an odd-sized list.
                    for (int i = 0; i < calTask.UUTList.Count; i += 2)
                    {
                        TemperatureUUTInfo firstUUT = i < calTask.UUTList.Count ? calTask.UUTList[i] : null;
                        TemperatureUUTInfo secondUUT = i + 1 < calTask.UUTList.Count ? calTask.UUTList[i + 1] : null;
                        DITask task = CalibratorCalTaskInfoToDITask(calTask, firstUUT, secondUUT);
                        // Cal2Guid.NewGuid gives text that Guid.Parse turns into the extra task's
                        // ID.
                        if (i > 0)
                            task.Id = Guid.Parse(Cal2Guid.NewGuid());
                        taskList.Add(task);
                    }
                }
            }

            return taskList;
        }
        /// <summary>
        /// Builds one device task for up to two UUTs of the calibration task; secondtUUT may be
        /// null, firstUUT may not.
        /// </summary>
        private DITask CalibratorCalTaskInfoToDITask(TemperatureCalTask calTask, TemperatureUUTInfo firstUUT, TemperatureUUTInfo secondtUUT)
        {
            DITask task = new DITask();
            // The category comes from the task's UUT type, not from the individual UUTs.
            task.Category = TASK_TYPE_DICTIONARY[calTask.UUTType.UUTTypeID];
            task.CreateTime = !calTask.CalDate.HasValue ? DateTime.Now : calTask.CalDate.Value;
            task.CreationFlag = (ushort)CreationFlag.Normal;
            // TaskID must parse as a GUID; the public overload replaces this ID for every task
            // after the first.
            task.Id = Guid.Parse(calTask.TaskID);
            // A task counts as executed only when its status is Finished.
            task.IsExecuted = calTask.Status == TemperatureCalTaskStatus.Finished;
            task.Name = calTask.TaskName;
            task.UpdateTime = calTask.UpdateDate;

            // Pair fields are joined with commas in first-then-second order, matching
            // FirstTestPoints and SecondTestPoints.
            task.UutIDs = firstUUT.UUTID;
            task.UutNames = firstUUT.UUTName;
            task.UutSNs = GetTaskName(firstUUT);
            // With IDs "u1" and "u2", UutIDs becomes "u1,u2"; names and SNs are joined the same
            // way.
            if (secondtUUT != null)
            {
                task.UutIDs = task.UutIDs + "," + secondtUUT.UUTID;
                task.UutNames = task.UutNames + "," + secondtUUT.UUTName;
                task.UutSNs = task.UutSNs + "," + GetTaskName(secondtUUT);
            }

            // Settings are taken for the lowest calibration point temperature across all test
            // items.
            var setting = calTask.CalSetting.GetParameter(calTask.CalProfile.TestItems.SelectMany(item => item.Points.Select(point => point.BindingCalPointTemperature)).OrderBy(t => t.Value).FirstOrDefault());
            task.TestInfo = new DITestInfo();
            // A task without a calibration date uses the current time, as CreateTime above does.
            task.TestInfo.ExecuteDateTime = !calTask.CalDate.HasValue ? DateTime.Now : calTask.CalDate.Value;
            task.TestInfo.Operator = calTask.CalConfiguration.Operator;

            task.TestInfo.ProcessTestSetting = new DIProcessTestSettings();

            // Only the OneWay division method maps to ProcessMode.OneWay; every other method is
            // sent as Normal.
            if (calTask.CalProfile.PointDivisionMethod == CalibrationPointDivisionMethod.OneWay)
            {
                task.TestInfo.ProcessTestSetting.ProcessMode = ProcessMode.OneWay;
            }
            else
            {
                task.TestInfo.ProcessTestSetting.ProcessMode = ProcessMode.Normal;
            }


            // Minutes become seconds for ushort fields; readings are capped at 6 and repeats at 3
            // to stay within device limits.
            task.TestInfo.ProcessTestSetting.DwellTimeSeconds = (ushort)(setting.TemperatureFieldBalanceMinutes * 60);
            // Worked caps: 10 acquisitions give ReadingTimes 6 while 4 stay 4, and 5 test groups
            // give Repeats 3. A 15-minute balance time becomes a 900-second dwell.
            task.TestInfo.ProcessTestSetting.ReadingTimes = (ushort)(calTask.CalSetting.NumberOfDataAcquistion > 6 ? 6 : calTask.CalSetting.NumberOfDataAcquistion);
            task.TestInfo.ProcessTestSetting.Repeats = (ushort)(calTask.CalSetting.TestGroupsOfIndicatorItem > 3 ? 3 : calTask.CalSetting.TestGroupsOfIndicatorItem);

            task.TestInfo.ProcessTestSetting.FirstTestPoints = new List<DIPoint>();
            task.TestInfo.ProcessTestSetting.SecondTestPoints = new List<DIPoint>();
            // These reassignments settle the result: a missing second UUT leaves SecondTestPoints
            // null rather than an empty list.
            task.TestInfo.ProcessTestSetting.FirstTestPoints = firstUUT != null ? new List<DIPoint>() : null;
            task.TestInfo.ProcessTestSetting.SecondTestPoints = secondtUUT != null ? new List<DIPoint>() : null;
            // Points are filled only when the Indicator item is enabled and has points; otherwise
            // IndicationEnable keeps its default and each list stays empty, or null for an absent
            // UUT.
            var item1 = calTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.Indicator);
            if (item1 != null && item1.IsEnable && item1.Points != null)
            {
                task.TestInfo.IndicationEnable = true;
                // The analog output flag is read only for digital thermometer tasks, and only from
                // UUTs that are DigitalThermometerInfo instances.
                if (calTask.UUTType.UUTTypeID == UUTTypeConstant.T_DIGITAL_THERMOMETER)
                {
                    // When both UUTs are digital thermometers, the second one's output flag wins.
                    if (firstUUT != null&&firstUUT is DigitalThermometerInfo)
                    {
                        task.TestInfo.AnalogEnable = (firstUUT as DigitalThermometerInfo).IsDigitalThermometerOutputEnable;
                    }
                    if (secondtUUT != null && secondtUUT is DigitalThermometerInfo)
                    {
                        task.TestInfo.AnalogEnable = (secondtUUT as DigitalThermometerInfo).IsDigitalThermometerOutputEnable;
                    }
                }
                foreach (var point in item1.Points)
                {
                    // A point is marked active for a UUT only when the point's configured set
                    // contains that UUT's ID; every point is still sent.
                    var Numbers = item1.SetPointConfigDicts[point.InnerID];
                    // SetPointConfigDicts needs an entry for every point's InnerID, and InnerID
                    // must parse as a GUID. Each present UUT gets one DIPoint per point, in
                    // profile order.
                    if (firstUUT != null)
                    {
                        task.TestInfo.ProcessTestSetting.FirstTestPoints.Add(new DIPoint(Guid.Parse(point.InnerID),
                            Numbers.Contains(firstUUT.UUTID),
                            point.SetPoint,
                            1));
                    }
                
                    if (secondtUUT != null)
                    {
                        task.TestInfo.ProcessTestSetting.SecondTestPoints.Add(new DIPoint(Guid.Parse(point.InnerID),
                        Numbers.Contains(secondtUUT.UUTID),
                        point.SetPoint,
                        1));
                    }
                }
            }

            // The contact list always exists and stays empty when no enabled Switch item has
            // points.
            task.TestInfo.ContactTestSettingList = new List<DIContactTestSettings>();
            var item2 = calTask.CalProfile.GetTestItem(TemperatureCalibrationItemType.Switch);
            if (item2 != null && item2.IsEnable && item2.Points != null)
            {
                task.TestInfo.ContactEnable = true;
                foreach (var point in item2.Points)
                {
                    var Numbers = item2.SetPointConfigDicts[point.InnerID];
                    TemperatureSwitchCalPointInfo calpoint = point as TemperatureSwitchCalPointInfo;
                    // A contact point is added only when it is configured for at least one UUT of
                    // the pair, and one setting covers both UUTs. Each point must be a
                    // TemperatureSwitchCalPointInfo with both action-recognition limits set.
                    if ((firstUUT != null && Numbers.Contains(firstUUT.UUTID)) || (secondtUUT != null && Numbers.Contains(secondtUUT.UUTID)))
                        task.TestInfo.ContactTestSettingList.Add
                            (new DIContactTestSettings
                        {
                            SlewRate = 1,
                            SetpointUpper = (float)calpoint.ActionRecognizationURV.Value,
                            SetpointLower = (float)calpoint.ActionRecognizationLRV.Value
                        });
                }
            }


            task.TestInfo.StandardSettings = new DIStandardSettings();
            // Tolerances are converted to Celsius because the calibration task is defined in
            // Celsius only.
            task.TestInfo.StandardSettings.ControllerStabilityTimeSeconds = (ushort)(setting.FluctuateMinutes * 60);
            //根据设计，检定任务只能选择摄氏度
            task.TestInfo.StandardSettings.ControllerStabilityTolerance = (float)setting.ControlFluctuationLimits.ToOtherUnit_Span(Selbera.Domain.Thermology.TemperatureUnit.C).Value;
            //根据设计，检定任务只能选择摄氏度       
            task.TestInfo.StandardSettings.ControllerTargetDeviation = (float)setting.AllowableControlDeviation.ToUnit_Span(Selbera.Domain.Thermology.TemperatureUnit.C).Value;
       
            // The task is only built here; SendCalTask is what adds it to the device.
            return task;
        }
        #endregion
    }
}
