/*
 * Converts resistance-thermometer (RTD) instrument records both ways between the Cal2 domain model
 * and the ACal DTOs, together with their test profiles and one delta-alpha tolerance. Each Convert
 * overload first has the TemperatureSensorDtoConverter base copy the common sensor fields into a
 * new target. It then maps wire type and component type through explicit value tables and copies
 * the lead-resistance values. DeltaAConverter links the two directions: exporting turns the first
 * custom tolerance into a ToleranceFormula, and importing rebuilds a one-item tolerance list and
 * serializes it onto the UUT. The ConvertProfile overloads only pick the concrete profile classes
 * and leave the copying to TemperatureDUTDtoConverter.
 */
using System;
using System.Linq;
using System.Text;
using Selbera.Domain;
using Selbera.ACal.Dto.Instruments;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// Pairs the domain UUT type constant T_RTD with the DTO instrument type Temperature_RTD for
    /// this converter.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.T_RTD, Selbera.ACal.Dto.Instruments.InstrumentType.Temperature_RTD)]
    public class RTDDtoConverter : TemperatureSensorDtoConverter
    {
        /// <summary>
        /// Builds the DTO from a domain record that must be an RTDInfo; with any other type the
        /// as-cast gives null and the first access to testUUT.WireType throws.
        /// </summary>
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            var testUUT = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.RTDInfo;
            Selbera.ACal.Dto.Instruments.Temperatures.RTDInfo result = new Selbera.ACal.Dto.Instruments.Temperatures.RTDInfo();
            base.Convert(uutInfo, result);
            // Domain wire types are matched by numeric ID: 0 Unknown, 10 Wire2, 15 Wire2To4, 20
            // Wire3, 30 Wire4. Any other ID leaves WireType as the new DTO initialized it, while
            // the reverse direction falls back to Wire4.
            switch (testUUT.WireType.ID)
            {
                case 0:
                    result.WireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Unknown;
                    break;
                case 10:
                    result.WireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2;
                    break;
                case 15:
                    result.WireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2To4;
                    break;
                case 20:
                    result.WireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire3;
                    break;
                case 30:
                    result.WireType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire4;
                    break;
            }
            // Component IDs map 0 to Unknown, 10 to WireWound and 20 to Membrane; other IDs leave
            // the DTO's initial value.
            switch (testUUT.ComponentType.ID)
            {
                case 0:
                    result.ComponentType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDComponentType.Unknown;
                    break;
                case 10:
                    result.ComponentType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDComponentType.WireWound;
                    break;
                case 20:
                    result.ComponentType = Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDComponentType.Membrane;
                    break;
            }
            // The field names differ between the models: LeadResistanceValue goes to
            // Wire2LeadRValue and RValue to Wire3LeadRValue. Convert(Instrument) copies them back
            // along the same pairs, so each value returns to its own field on a round trip.
            result.Wire2LeadRValue = testUUT.LeadResistanceValue;
            result.Wire3LeadRValue = testUUT.RValue;
            // RChannel becomes a PhysicalQuantity whose unit is parsed from the channel's unit
            // text; the reverse builds a Resistance from the DTO unit's Display string, so a round
            // trip keeps the unit only when Parse and Display agree.
            result.LeadRSavedValue = new Selbera.ACal.Dto.PhysicalQuantity(testUUT.RChannel.Value, Selbera.ACal.Dto.Unit.Parse(testUUT.RChannel.Unit.Value));
            // Only the first entry of CustomTemperatureTolerance2 is exported, and later entries
            // are not carried over. An empty list makes FirstOrDefault return null, which
            // DeltaAConverter passes on as a null DeltaAlphaTolerance. A UUT without custom
            // tolerances leaves DeltaAlphaTolerance unset.
            if (testUUT.UUT != null && testUUT.UUT.CustomTemperatureTolerance2 != null && testUUT.UUT.CustomTemperatureTolerance2.Tolerances != null)
            { result.DeltaAlphaTolerance = DeltaAConverter(testUUT.UUT.CustomTemperatureTolerance2.Tolerances.FirstOrDefault()); }
            return result;
        }
        /// <summary>
        /// Builds the domain record from a DTO that must be the RTD variant; UUTType is set from
        /// T_RTD in the initializer, before the base copies the shared fields.
        /// </summary>
        protected override Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoInfo)
        {
            var dtoInfo1 = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.RTDInfo;
            Cal2.DomainModel.Calibration.UUTInfo.RTDInfo acalInfo = new Cal2.DomainModel.Calibration.UUTInfo.RTDInfo { UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_RTD) };
            base.Convert(dtoInfo, acalInfo);
            // DTO wire types map by name (the domain spells it Unknow), and any value not listed,
            // such as a number cast to the enum, defaults to Wire4.
            switch (dtoInfo1.WireType)
            {
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Unknown:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Unknow;
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire2;
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire3:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire3;
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire4:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDWireType.Wire2To4:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire2To4;
                    break;
                default:
                    acalInfo.WireType = Cal2.DomainModel.Temperatures.RTDWireType.Wire4;
                    break;
            }
            // Component types have no fallback, so an unlisted value leaves ComponentType as the
            // constructor set it.
            switch (dtoInfo1.ComponentType)
            {
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDComponentType.Unknown:
                    acalInfo.ComponentType = Cal2.DomainModel.Temperatures.RTDComponentType.Unknow;
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDComponentType.WireWound:
                    acalInfo.ComponentType = Cal2.DomainModel.Temperatures.RTDComponentType.WireWound;
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.RTDComponentType.Membrane:
                    acalInfo.ComponentType = Cal2.DomainModel.Temperatures.RTDComponentType.Membrane;
                    break;
            }
            acalInfo.LeadResistanceValue = dtoInfo1.Wire2LeadRValue;
            acalInfo.RValue = dtoInfo1.Wire3LeadRValue;
            acalInfo.RChannel = new Cal2.MetrologyBase.Electricity.Resistance(dtoInfo1.LeadRSavedValue.Value, dtoInfo1.LeadRSavedValue.Unit.Display);
            // When the DTO carries a delta-alpha tolerance, acalInfo.UUT is replaced by a new UUT
            // whose custom tolerance list holds only this one converted entry. Without a
            // tolerance, UUT stays as base.Convert left it.
            if (dtoInfo1.DeltaAlphaTolerance != null)
            {
                acalInfo.UUT = new Cal2.DomainModel.UUT
                {
                    CustomTemperatureTolerance2 = new Cal2.DomainModel.Temperatures.CustomTemperatureTolerance()
                    {
                        Tolerances = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Temperatures.TemperatureTolerance>(),

                    }
                };
                var item = DeltaAConverter(dtoInfo1.DeltaAlphaTolerance);
                acalInfo.UUT.CustomTemperatureTolerance2.Tolerances.Add(item);
                // The list is also stored in serialized form through WriteToBuffer, which must run
                // after the Add so the buffer includes the new entry.
                acalInfo.UUT.ToleranceCustomData2 = acalInfo.UUT.CustomTemperatureTolerance2.WriteToBuffer();
            }
            return acalInfo;
        }

        /// <summary>
        /// A null domain profile gives null; otherwise the profile is treated as a
        /// TemperatureDUTCalibrationProfile and TemperatureDUTDtoConverter fills a new
        /// TemperatureDUTTestProfile from it.
        /// </summary>
        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
            { return null; }
            var profile = dutProfile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile;
            var result = new Selbera.ACal.Dto.Profiles.Temperatures.TemperatureDUTTestProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profile, result);
            return result;
        }

        /// <summary>
        /// Casts the DTO profile to TemperatureDUTTestProfile and lets TemperatureDUTDtoConverter
        /// fill a new domain TemperatureDUTCalibrationProfile.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase dutProfile)
        {
            var profile = dutProfile as Selbera.ACal.Dto.Profiles.Temperatures.TemperatureDUTTestProfile;
            var result = new Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profile, result);
            return result;
        }

        /// <summary>
        /// Turns a DTO tolerance formula into a domain TemperatureTolerance, returning null when
        /// the formula or its range is absent. The range keeps its lower and upper bounds and takes
        /// its unit from the range's own unit text.
        /// </summary>
        public Cal2.DomainModel.Temperatures.TemperatureTolerance DeltaAConverter(Selbera.ACal.Dto.Data.ToleranceFormula dtoDeltaA)
        {
            if (dtoDeltaA == null || dtoDeltaA.Range == null)
            { return null; }
            var result = new Cal2.DomainModel.Temperatures.TemperatureTolerance();
            result.Range = new Cal2.MetrologyBase.Temperatures.TemperatureRange(dtoDeltaA.Range.LowerValue, dtoDeltaA.Range.UpperValue, Selbera.Domain.Unit.Parse(dtoDeltaA.Range.Unit.Value));
            // DTO value types map by name to the domain ones (Unkown to Unknow); a value outside
            // the five cases leaves result.Type as the constructor set it.
            switch (dtoDeltaA.ValueType)
            {
                case Selbera.ACal.Dto.Data.TemperatureToleranceType.Unkown:
                    result.Type = Cal2.DomainModel.Temperatures.TemperatureToleranceType.Unknow;
                    break;
                case Selbera.ACal.Dto.Data.TemperatureToleranceType.Temperature:
                    result.Type = Cal2.DomainModel.Temperatures.TemperatureToleranceType.Temperature;
                    break;
                case Selbera.ACal.Dto.Data.TemperatureToleranceType.Voltage:
                    result.Type = Cal2.DomainModel.Temperatures.TemperatureToleranceType.Voltage;
                    break;
                case Selbera.ACal.Dto.Data.TemperatureToleranceType.Current:
                    result.Type = Cal2.DomainModel.Temperatures.TemperatureToleranceType.Current;
                    break;
                case Selbera.ACal.Dto.Data.TemperatureToleranceType.Resistance:
                    result.Type = Cal2.DomainModel.Temperatures.TemperatureToleranceType.Resistance;
                    break;
            }
            // A StandardToleranceFormula stores coefficients a and b as text in
            // DownToleranceFormula and UpToleranceFormula, formatted with the current culture; for
            // example a = 0.3 and b = 0.005 become "0.3" and "0.005". Its c coefficient is not
            // read.
            if (dtoDeltaA is Selbera.ACal.Dto.Data.StandardToleranceFormula)
            {
                result.FormulaType = Cal2.DomainModel.Temperatures.TemperatureToleranceFormulaType.Standard;
                result.DownToleranceFormula = System.Convert.ToString(((Selbera.ACal.Dto.Data.StandardToleranceFormula)dtoDeltaA).a);
                result.UpToleranceFormula = System.Convert.ToString(((Selbera.ACal.Dto.Data.StandardToleranceFormula)dtoDeltaA).b);
            }
            else
            {
                // Every other formula is cast to AdvancedToleranceFormula, which throws
                // InvalidCastException for any other subclass. An engine of None marks a
                // difference formula, and the limit expressions are copied as text.
                result.FormulaType = Cal2.DomainModel.Temperatures.TemperatureToleranceFormulaType.Default;
                result.IsDifferenceFormula = ((Selbera.ACal.Dto.Data.AdvancedToleranceFormula)dtoDeltaA).Engine == Selbera.ACal.Dto.Data.AdvancedToleranceFormulaEngine.None;
                result.DownToleranceFormula = ((Selbera.ACal.Dto.Data.AdvancedToleranceFormula)dtoDeltaA).LowerLimitFormula;
                result.UpToleranceFormula = ((Selbera.ACal.Dto.Data.AdvancedToleranceFormula)dtoDeltaA).UpperLimitFormula;
            }
            return result;
        }

        /// <summary>
        /// Turns a domain tolerance back into a DTO formula, giving null when the tolerance or its
        /// range is absent. FormulaType Standard produces a StandardToleranceFormula and any other
        /// value an AdvancedToleranceFormula.
        /// </summary>
        public Selbera.ACal.Dto.Data.ToleranceFormula DeltaAConverter(Cal2.DomainModel.Temperatures.TemperatureTolerance acalDeltaA)
        {
            if (acalDeltaA == null || acalDeltaA.Range == null)
            { return null; }
            if (acalDeltaA.FormulaType == Cal2.DomainModel.Temperatures.TemperatureToleranceFormulaType.Standard)
            {
                Selbera.ACal.Dto.Data.StandardToleranceFormula result = new Selbera.ACal.Dto.Data.StandardToleranceFormula();
                // The bounds come from Range but the unit from ToleranceUnit, whereas the opposite
                // conversion reads the unit from the range itself.
                result.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(acalDeltaA.Range.Lower.Value, acalDeltaA.Range.Upper.Value, Selbera.ACal.Dto.Unit.Parse(acalDeltaA.ToleranceUnit.Value));
                result.FormulaType = Selbera.ACal.Dto.Data.StandardToleranceFormulaType.SensorLinearFormula;
                // Type IDs map 0 Unkown, 10 Temperature, 20 Voltage, 30 Current, 40 Resistance;
                // other IDs leave ValueType as the new DTO set it.
                switch (acalDeltaA.Type.ID)
                {
                    case 0:
                        result.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Unkown;
                        break;
                    case 10:
                        result.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Temperature;
                        break;
                    case 20:
                        result.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Voltage;
                        break;
                    case 30:
                        result.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Current;
                        break;
                    case 40:
                        result.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Resistance;
                        break;
                }
                result.a = System.Convert.ToDouble(acalDeltaA.DownToleranceFormula);
                result.b = System.Convert.ToDouble(acalDeltaA.UpToleranceFormula);
                result.c = 0.0D;
                return result;
            }
            else
            {
                Selbera.ACal.Dto.Data.AdvancedToleranceFormula result = new Selbera.ACal.Dto.Data.AdvancedToleranceFormula();
                result.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(acalDeltaA.Range.Lower.Value, acalDeltaA.Range.Upper.Value, Selbera.ACal.Dto.Unit.Parse(acalDeltaA.ToleranceUnit.Value));
                // IsDifferenceFormula true selects engine None and false selects
                // Xmas11ExpressionCal, the inverse of the check in the other overload, so the flag
                // survives a round trip.
                result.Engine = acalDeltaA.IsDifferenceFormula ? Selbera.ACal.Dto.Data.AdvancedToleranceFormulaEngine.None : Selbera.ACal.Dto.Data.AdvancedToleranceFormulaEngine.Xmas11ExpressionCal;
                switch (acalDeltaA.Type.ID)
                {
                    case 0:
                        result.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Unkown;
                        break;
                    case 10:
                        result.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Temperature;
                        break;
                    case 20:
                        result.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Voltage;
                        break;
                    case 30:
                        result.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Current;
                        break;
                    case 40:
                        result.ValueType = Selbera.ACal.Dto.Data.TemperatureToleranceType.Resistance;
                        break;
                }
                result.LowerLimitFormula = acalDeltaA.DownToleranceFormula;
                result.UpperLimitFormula = acalDeltaA.UpToleranceFormula;
                return result;
            }
        }
    }
}
