/*
 * Builds calibration info objects for several kinds of instrument from a scanned import task, with
 * one method per kind: temperature switch, loop indicator, loop converter, loop limit switch, loop
 * transmitter and differential-pressure flowmeter. Each method tags the object with fixed type and
 * classification codes, then hands it to Initialize_UUTBaseInfo for the shared fields, which may
 * also update tempUUT through ref. It then copies the range limits, rounds the first tolerance
 * into FullScaleAccuracy, derives Resolution from a decimals count and picks a signal type by
 * matching unit text. The two switch methods also attach a one-point calibration profile, but only
 * while IsImportingDUT is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Selbera.Domain.Thermology;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Cal2.MetrologyBase;
using UnitConverter = Selbera.Domain.UnitConverter;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        /// <summary>
        /// Fills a temperature switch from the task's Instrument and TempInstrument sections,
        /// reading its input range, first tolerance and sensor name. Because uutInfo is passed by
        /// ref and reassigned, the caller's variable holds the same object that is returned.
        /// </summary>
        private Pro_TemperatureSwitchGaugeInfo Initialize_TTemperatureSwitchUUT(ScanedTask scanedTask, ref Pro_TemperatureSwitchGaugeInfo uutInfo, ref global::Cal2.DomainModel.UUT tempUUT)
        {
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(400030);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);
            // The base result is cast back with as, so Initialize_UUTBaseInfo must return this
            // same concrete type; if it does not, uutInfo becomes null and the next assignment
            // throws.
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as Pro_TemperatureSwitchGaugeInfo;
            // This is set after base initialization, so the default service condition is what the
            // object holds on return, whatever the base step assigned.
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            uutInfo.InputSignalURV = scanedTask.Instrument.inputRange.uRV;
            uutInfo.InputSignalLRV = scanedTask.Instrument.inputRange.lRV;
            uutInfo.InputSignalUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit);

            // Only Errors[0] is read, so an empty error list throws here. The value is rounded to
            // the tolerance's own decimals; for example, 0.2500001 with Decimals 2 becomes 0.25.
            var floatValue = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            uutInfo.FullScaleAccuracy = floatValue;
            // Resolution is one unit in the last displayed digit: Decimals 3 gives 1/10^3 = 0.001,
            // and Decimals 0 gives 1.
            uutInfo.Resolution = (1 / Math.Pow(10, scanedTask.Instrument.inputRange.Decimals));

            // Candidate sensors are the subtypes of three temperature type groups, appended in
            // this order. If two groups hold the same name, the earlier group's entry is the one
            // found below.
            var temptureSensors = new List<Cal2.Wpf.ModuleBase.UUTType>();
            temptureSensors.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
            temptureSensors.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
            temptureSensors.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
            // The match on Sensor is exact and case-sensitive. If no name matches, InputSignalType
            // is left null.
            uutInfo.InputSignalType = temptureSensors.FirstOrDefault(t => t.Name == scanedTask.TempInstrument.Sensor);

            if (IsImportingDUT)
            {
                string unitString = Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
                // The set point is expressed in the input range's unit symbol and rounded to 7
                // decimal places.
                var point = new ProNew_SwitchCalibrationPointInfo(Math.Round((double)scanedTask.TempInstrument.setPoint, 7), unitString);
                // An actionType of 0 maps to High; every other value maps to Low.
                point.Type = scanedTask.TempInstrument.actionType == 0 ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
                point.DeadBandMin = scanedTask.TempInstrument.deadZone.lRV;
                point.DeadBandMax = scanedTask.TempInstrument.deadZone.uRV;
                var profile = new Pro_TemperatureSwitchCalibrationProfile();
                profile.InputSignalURV = uutInfo.InputSignalURV;
                profile.InputSignalLRV = uutInfo.InputSignalLRV;
                profile.InputSignalUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
                profile.SwitchCycle = 1;
                // DownValue and UpValue are not assigned in this method, so the profile takes
                // whatever values the object already held after base initialization.
                profile.ProRangeDown = uutInfo.DownValue;
                profile.ProRangeUp = uutInfo.UpValue;
                profile.ProRangeUnit = uutInfo.InputSignalUnit.Symbol;
                profile.SetPointNumber = 1;
                profile.NegativeSetPointNumber = 0;
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                // The profile holds exactly one switch point, which agrees with SetPointNumber 1,
                // NegativeSetPointNumber 0 and a single cycle.
                profile.SwitchPoints = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>(new List<CalibrationPointInfo>() { point });
                profile.Cycles = 1;

                // A coldCompensateType of 0 selects the inner cold-junction mode; any other value
                // selects the fixed mode.
                profile.CJCModeSelected = scanedTask.TempInstrument.coldCompensateType == 0 ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed;

                // The cold-junction value arrives in degrees Celsius and is converted into the
                // input range unit. A NaN result is stored as 0; any other result is narrowed to
                // float.
                double coldCompensateValC = UnitConverter.Transfer(scanedTask.TempInstrument.coldCompensateVal, TemperatureUnit.C, Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit));
                profile.CJCValue = double.IsNaN(coldCompensateValC) ? 0 : (float)coldCompensateValC;
                uutInfo.DUTProfile = profile;
            }
            return uutInfo;
        }

        /// <summary>
        /// Fills a loop indicator from the input range only. It builds no profile, even when
        /// IsImportingDUT is set.
        /// </summary>
        private LOOPIndicatorsGaugeInfo Initialize_LoopIndicatorUUT(ScanedTask scanedTask, ref LOOPIndicatorsGaugeInfo uutInfo, ref global::Cal2.DomainModel.UUT tempUUT)
        {
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(330010);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(430);
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as LOOPIndicatorsGaugeInfo;
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            uutInfo.InputUpValue = scanedTask.Instrument.inputRange.uRV;
            uutInfo.InputDownValue = scanedTask.Instrument.inputRange.lRV;
            var inputUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;

            var floatValue = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            uutInfo.FullScaleAccuracy = floatValue;
            uutInfo.Resolution = (1 / Math.Pow(10, scanedTask.Instrument.inputRange.Decimals));

            var signalTypes = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
            // The match ignores case, comparing either Name or DisplayName with the parsed unit
            // symbol. If nothing matches, InputSeletedItem stays null; a null Name or DisplayName
            // reached before a match would throw.
            uutInfo.InputSeletedItem = signalTypes.FirstOrDefault(t => t.Name.ToUpper().Equals(inputUnit.ToUpper()) || t.DisplayName.ToUpper().Equals(Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol.ToUpper()));

            return uutInfo;
        }

        /// <summary>
        /// Fills a loop converter using the output range rather than the input range, so both
        /// Resolution and the signal match follow the output side.
        /// </summary>
        private LOOPSignalIsolatorConvertersGaugeInfo Initialize_LoopConvertorsUUT(ScanedTask scanedTask, ref LOOPSignalIsolatorConvertersGaugeInfo uutInfo, ref global::Cal2.DomainModel.UUT tempUUT)
        {
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(330020);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(430);
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as LOOPSignalIsolatorConvertersGaugeInfo;
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            uutInfo.OutputUpValue = scanedTask.Instrument.outputRange.uRV;
            uutInfo.OutputDownValue = scanedTask.Instrument.outputRange.lRV;
            var outputUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;

            var floatValue = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            uutInfo.FullScaleAccuracy = floatValue;
            // Uses the output range's decimals, for example Decimals 2 gives 0.01.
            uutInfo.Resolution = (1 / Math.Pow(10, scanedTask.Instrument.outputRange.Decimals));

            var signalTypes = ElectricSignalUnit.GetLoopConvertorSignalType();
            // The match uses the converter signal list, compared case-insensitively by Name or
            // DisplayName; the result is null when no entry matches.
            uutInfo.OutputSeletedItem = signalTypes.FirstOrDefault(t => t.Name.ToUpper().Equals(outputUnit.ToUpper()) || t.DisplayName.ToUpper().Equals(Selbera.Domain.Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol.ToUpper()));
            return uutInfo;
        }

        /// <summary>
        /// Fills a loop limit switch or alarm from the input range and, when importing a DUT, adds
        /// a one-point profile built from LoopInstrument.
        /// </summary>
        private LOOPLimitSwitchesAlarmsGaugeInfo Initialize_LoopSwitchesUUT(ScanedTask scanedTask, ref LOOPLimitSwitchesAlarmsGaugeInfo uutInfo, ref global::Cal2.DomainModel.UUT tempUUT)
        {
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(330040);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(430);
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as LOOPLimitSwitchesAlarmsGaugeInfo;
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            // The unit symbol is parsed early because the signal lookup and the calibration point
            // below both use it.
            var inputUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;

            uutInfo.InputUpValue = scanedTask.Instrument.inputRange.uRV;
            uutInfo.InputDownValue = scanedTask.Instrument.inputRange.lRV;

            var signalTypes = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
            uutInfo.InputSeletedItem = signalTypes.FirstOrDefault(t => t.Name.ToUpper().Equals(inputUnit.ToUpper()) || t.DisplayName.ToUpper().Equals(Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol.ToUpper()));


            var floatValue = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            uutInfo.FullScaleAccuracy = floatValue;
            uutInfo.Resolution = (1 / Math.Pow(10, scanedTask.Instrument.inputRange.Decimals));

            if (IsImportingDUT)
            {
                var point = new Pro_SwitchCalibrationPointInfo();
                point.SequenceNumber = 1;
                point.Unit = inputUnit;
                // The set point is rounded to 7 decimals, as in the temperature switch, but it
                // comes from LoopInstrument rather than TempInstrument.
                point.SetPoint = Math.Round((double)scanedTask.LoopInstrument.setPoint, 7);
                point.DeadBandMin = scanedTask.LoopInstrument.deadZone.lRV;
                point.DeadBandMax = scanedTask.LoopInstrument.deadZone.uRV;
                // An actionType of 0 maps to High and any other value to Low, the same rule as for
                // temperature switches.
                point.Type = scanedTask.LoopInstrument.actionType == 0 ? PressureSwitchSetPointControlType.High : PressureSwitchSetPointControlType.Low;
                var profile = new LOOPLimitSwitchesAlarmsCalibrationProfile();
                profile.ProRangeDown = uutInfo.InputDownValue;
                profile.ProRangeUp = uutInfo.InputUpValue;
                // The profile unit comes from InputUnitStr on the object, not from the inputUnit
                // symbol parsed above.
                profile.ProRangeUnit = uutInfo.InputUnitStr;
                profile.SetPointNumber = 1;
                profile.NegativeSetPointNumber = 0;
                profile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>(new List<CalibrationPointInfo>() { point });
                profile.Cycles = 1;
                uutInfo.DUTProfile = profile;
            }

            return uutInfo;
        }

        /// <summary>
        /// Fills a loop transmitter with two sides: an input range matched against loop signal
        /// types, and an output range stored as the transmitter range and matched against
        /// GetProUnits.
        /// </summary>
        private LOOPSensorsTransmittersGaugeInfo Initialize_LoopTransmittersUUT(ScanedTask scanedTask, ref LOOPSensorsTransmittersGaugeInfo uutInfo, ref global::Cal2.DomainModel.UUT tempUUT)
        {
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(330030);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(430);
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as LOOPSensorsTransmittersGaugeInfo;
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            var floatValue = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            uutInfo.FullScaleAccuracy = floatValue;
            // Resolution is taken from the input range's decimals, even though this method also
            // reads an output range.
            uutInfo.Resolution = (1 / Math.Pow(10, scanedTask.Instrument.inputRange.Decimals));
            uutInfo.InputUpValue = scanedTask.Instrument.inputRange.uRV;
            uutInfo.InputDownValue = scanedTask.Instrument.inputRange.lRV;
            var inputUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            var inputSignalTypes = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
            uutInfo.InputSeletedItem = inputSignalTypes.FirstOrDefault(t => t.Name.ToUpper().Equals(inputUnit.ToUpper()) || t.DisplayName.ToUpper().Equals(Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol.ToUpper()));

            uutInfo.TransMitterUpValue = scanedTask.Instrument.outputRange.uRV;
            uutInfo.TransMitterDownValue = scanedTask.Instrument.outputRange.lRV;
            var outputUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;
            var outputSignalTypes = ElectricSignalUnit.GetProUnits();
            // When no unit entry matches the output symbol by Name or DisplayName, ignoring case,
            // TransMitterUnit is null.
            uutInfo.TransMitterUnit = outputSignalTypes.FirstOrDefault(t => t.Name.ToUpper().Equals(outputUnit.ToUpper()) || t.DisplayName.ToUpper().Equals(Selbera.Domain.Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol.ToUpper()));

            // The subtype is always set to the same fixed code, whatever the task contains.
            uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(40002010);

            // The task's Transformation value is mapped to a transfer function through
            // ConvertTransferFunction.
            uutInfo.TransferFunctionSeletedItem = ConvertTransferFunction(scanedTask.Instrument.Transformation);

            return uutInfo;
        }

        /// <summary>
        /// Fills a differential-pressure flowmeter from the Instrument input and output ranges,
        /// with its decimals taken from FlowInstrument.
        /// </summary>
        private FLOWDeltaPressureFlowmetersGaugeInfo Initialize_FlowDeltaUUT(ScanedTask scanedTask, ref FLOWDeltaPressureFlowmetersGaugeInfo uutInfo, ref global::Cal2.DomainModel.UUT tempUUT)
        {
            uutInfo.UUTType = UUTTypeHelper.GetUUTType(320010);
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(420);
            uutInfo = Initialize_UUTBaseInfo(scanedTask, uutInfo, ref tempUUT) as FLOWDeltaPressureFlowmetersGaugeInfo;
            uutInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            var floatValue = Math.Round(scanedTask.Instrument.Error.Errors[0].Tolerance.Value, scanedTask.Instrument.Error.Errors[0].Tolerance.Decimals);
            uutInfo.FullScaleAccuracy = floatValue;
            // Unlike the other methods, resolution comes from FlowInstrument.Decimals rather than
            // from a range's decimals.
            uutInfo.Resolution = (1 / Math.Pow(10, scanedTask.FlowInstrument.Decimals));

            uutInfo.InputDownValue = scanedTask.Instrument.inputRange.lRV;
            uutInfo.InputUpValue = scanedTask.Instrument.inputRange.uRV;
            var inputUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;

            uutInfo.OutputDownValue = scanedTask.Instrument.outputRange.lRV;
            uutInfo.OutputUpValue = scanedTask.Instrument.outputRange.uRV;
            var outputUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol;

            var testSignalTypes = FlowMeterSignalType.GetFlowDeltaPressureInputSignalList();
            var outputSignalTypes = FlowMeterSignalType.GetFlowElectricSignalList();
            // Input signal types are matched by Name or by AliasName, while output types use Name
            // or DisplayName. In both cases case is ignored, and the result is null when nothing
            // matches.
            uutInfo.InputSeletedItem = testSignalTypes.FirstOrDefault(t => t.Name.ToUpper().Equals(inputUnit.ToUpper()) || t.AliasName.ToUpper().Equals(Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol.ToUpper()));
            uutInfo.OutputSeletedItem = outputSignalTypes.FirstOrDefault(t => t.Name.ToUpper().Equals(outputUnit.ToUpper()) || t.DisplayName.ToUpper().Equals(Selbera.Domain.Unit.Parse(scanedTask.Instrument.outputRange.Unit).Symbol.ToUpper()));

            uutInfo.TransferFunctionSeletedItem = ConvertTransferFunction(scanedTask.Instrument.Transformation);

            return uutInfo;
        }
    }
}
