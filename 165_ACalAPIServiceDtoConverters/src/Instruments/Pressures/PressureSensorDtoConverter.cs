/*
 * Converts pressure sensors between the internal UUT info and profile types and the ACal DTOs.
 * Beyond the shared fields carried by the base converter's overloads, it maps the output signal
 * unit, sensor subtype, linearity type, work line and power supply, using switches in each
 * direction. The mappings are not exact inverses: unmatched or None values collapse to a default
 * on each side, so a round trip can change them. The DTO-to-profile direction depends on a UUT
 * already held in UUTDtoConverter._ACalUUTBaseInfo.
 */
using System;
using Cal2.DomainModel.Calibration.Profiles;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Profiles.Pressures;
using Selbera.ACal.Dto.Instruments;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data;

namespace ACalAPIService.DtoConverters.Instruments.Pressures
{
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_SENSOR, Selbera.ACal.Dto.Instruments.InstrumentType.Pressure_PressureSensor)]
    public class PressureSensorDtoConverter : PressureGaugeDtoConverter
    {
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(UUTBaseInfo uutInfo)
        {
            PressureSensorInfo sensorInfo = uutInfo as PressureSensorInfo;
            Selbera.ACal.Dto.Instruments.Pressures.PressureSensor instrument = new Selbera.ACal.Dto.Instruments.Pressures.PressureSensor();
            Convert(uutInfo, instrument);

            // The unit is stored as a string internally and parsed into a Unit here; the incoming
            // direction turns it back into a string with ToString.
            instrument.OutputSignalUnit = Unit.Parse(sensorInfo.OutputSignalUnit);

            // Subtype 10060020 maps to Piezoelectric; 10060010 and any other ID map to Common.
            switch (sensorInfo.SubUUTType.UUTTypeID)  
            {
                case 10060010:
                    instrument.SensorType = PressureSensorType.Common;
                    break;
                case 10060020:
                    instrument.SensorType = PressureSensorType.Piezoelectric;
                    break;
                default:
                    instrument.SensorType = PressureSensorType.Common;
                    break;
            }
            // Linearity IDs 10, 20 and 30 map to linear, fixed-point nonlinear and non-fixed-point
            // nonlinear; any other ID gives None.
            switch (sensorInfo.SensorLinearType.ID)
            {
                case 10: instrument.LinearType = Selbera.ACal.Dto.Instruments.Pressures.Data.SensorLinearType.Linear; break;
                case 20: instrument.LinearType = Selbera.ACal.Dto.Instruments.Pressures.Data.SensorLinearType.Nonlinear_FixedPoint; break;
                case 30: instrument.LinearType = Selbera.ACal.Dto.Instruments.Pressures.Data.SensorLinearType.NonlinearSensor_NonFixedPoint; break;
                default: instrument.LinearType = Selbera.ACal.Dto.Instruments.Pressures.Data.SensorLinearType.None; break;
            }
            // Work line ID 10 is the endpoint translation line and 20 the least-squares line;
            // other IDs give None.
            switch (sensorInfo.SensorWorkLine.ID)
            {
                case 10: instrument.WorkLineType = SensorWorkLineType.EndpointTranslationLine; break;
                case 20: instrument.WorkLineType = SensorWorkLineType.LeastSquareLine; break;
                default: instrument.WorkLineType = SensorWorkLineType.None; break;
            }
            // A missing supply value is sent as 0, and the incoming direction copies that 0 back,
            // so null does not survive a round trip.
            instrument.PowerSupplyValue = sensorInfo.PowerSupplyValue ?? 0;
            instrument.PowerSupplyUnit = sensorInfo.PowerSupplyUnit;

            return instrument;
        }

        /// <summary>
        /// The type is fixed to the sensor constant before the base Convert fills the shared
        /// fields.
        /// </summary>
        protected override UUTBaseInfo Convert(Instrument dtoIns)
        {
            Selbera.ACal.Dto.Instruments.Pressures.PressureSensor instrument = dtoIns as Selbera.ACal.Dto.Instruments.Pressures.PressureSensor;
            PressureSensorInfo uutInfo = new PressureSensorInfo()
            {
                UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_SENSOR)
            };
            Convert(dtoIns, uutInfo);
            uutInfo.OutputSignalUnit = instrument.OutputSignalUnit.ToString();
            // None and Common both select subtype 10060010. A value outside the listed cases
            // leaves SubUUTType as the new object had it.
            switch (instrument.SensorType)
            {
                case Selbera.ACal.Dto.Instruments.Pressures.Data.PressureSensorType.None:
                case Selbera.ACal.Dto.Instruments.Pressures.Data.PressureSensorType.Common:
                    uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060010);

                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.PressureSensorType.Piezoelectric:
                    uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(10060020);
                    break;
                default:
                    break;
            }
            // None is read as Linear, so a sensor sent out with an unlisted linearity ID, say 40,
            // comes back as Linear.
            switch (instrument.LinearType)
            {
                case Selbera.ACal.Dto.Instruments.Pressures.Data.SensorLinearType.None:
                case Selbera.ACal.Dto.Instruments.Pressures.Data.SensorLinearType.Linear:
                    uutInfo.SensorLinearType = Cal2.DomainModel.SensorLinearType.Linear;
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.SensorLinearType.Nonlinear_FixedPoint:
                    uutInfo.SensorLinearType = Cal2.DomainModel.SensorLinearType.FixedPointNonlinear;
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.SensorLinearType.NonlinearSensor_NonFixedPoint:
                    uutInfo.SensorLinearType = Cal2.DomainModel.SensorLinearType.NonFixedPointNonlinear;
                    break;
                default:
                    break;
            }
            // None is read as the endpoint translation line; unlisted values leave SensorWorkLine
            // unchanged.
            switch (instrument.WorkLineType)
            {
                case Selbera.ACal.Dto.Instruments.Pressures.Data.SensorWorkLineType.None:
                case Selbera.ACal.Dto.Instruments.Pressures.Data.SensorWorkLineType.EndpointTranslationLine:
                    uutInfo.SensorWorkLine = SensorWorkLine.EndpointTranslationLine;
                    break;
                case Selbera.ACal.Dto.Instruments.Pressures.Data.SensorWorkLineType.LeastSquareLine:
                    uutInfo.SensorWorkLine = SensorWorkLine.LeastSquareLine;
                    break;
                default:
                    break;
            }
            uutInfo.PowerSupplyValue = instrument.PowerSupplyValue;
            uutInfo.PowerSupplyUnit = instrument.PowerSupplyUnit;
            string noUse;
            // If TryParsePowerOfTen rejects the resolution's string form, the resolution is
            // rebuilt through DataLengthRound from the output signal's upper range value, not from
            // the pressure range. The parsed output is unused.
            if (!TryParsePowerOfTen(uutInfo.Resolution.ToString(), out noUse))
            {
                uutInfo.Resolution = Cal2.Util.DataLengthRound.GetResolution(Cal2.Util.DataLengthRound.GetDigits(uutInfo.OutputSignalURV, 5 ));
            }

            return uutInfo;
        }

        /// <summary>
        /// Returns null when no UUT is held in UUTDtoConverter._ACalUUTBaseInfo. Otherwise it
        /// begins from the profile the helper builds for that UUT, or from an empty
        /// PressureCalibrationProfile if the helper gives none of that type.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase dtoProfile)
        {
            if (UUTDtoConverter._ACalUUTBaseInfo.UUT == null)
            {
                return null;
            }

            PressureCalibrationProfile profile = null;

            UUTCalibrationProfileHelper helper = new UUTCalibrationProfileHelper(UUTDtoConverter._ACalUUTBaseInfo.UUT, null, false, false, null);
            profile = helper.Profile as PressureCalibrationProfile;
            if (profile == null)
            {
                profile = new PressureCalibrationProfile();
            }

            // A DTO that is not a PressureSensorTestProfile returns the starting profile without
            // changes.
            PressureSensorTestProfile pressureDtoProfile = dtoProfile as PressureSensorTestProfile;
            if (pressureDtoProfile == null)
            {
                return profile;
            }

            ConvertProfile(pressureDtoProfile, profile);
            return profile;
        }

        /// <summary>
        /// Returns null for non-pressure profiles; sensor test profiles carry only what the base
        /// overload fills.
        /// </summary>
        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {
            PressureCalibrationProfile profile = dutProfile as PressureCalibrationProfile;
            if (profile == null)
            {
                return null;
            }

            PressureSensorTestProfile pressureDtoProfile = new PressureSensorTestProfile();

            ConvertProfile(profile, pressureDtoProfile);
            return pressureDtoProfile;
        }
    }
}
