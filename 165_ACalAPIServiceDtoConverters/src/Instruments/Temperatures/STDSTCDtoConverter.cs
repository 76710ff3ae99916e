/*
 * Converts noble-metal standard thermocouple records between the domain model and the DTOs, adding
 * no fields of its own. It only chooses the concrete STDSTCInfo classes and the T_NOBLE_METAL_STDS
 * type. TCDtoConverter copies the thermocouple fields, including the diameter, and profiles go to
 * TemperatureDUTDtoConverter.
 */
using System;
using System.Text;
using Selbera.Domain;
using Selbera.ACal.Dto.Instruments;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// Pairs T_NOBLE_METAL_STDS with the DTO instrument type Temperature_NobleMetalSTDS.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.T_NOBLE_METAL_STDS, Selbera.ACal.Dto.Instruments.InstrumentType.Temperature_NobleMetalSTDS)]
    public class STDSTCDtoConverter : TCDtoConverter
    {
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            Selbera.ACal.Dto.Instruments.Temperatures.STDSTCInfo result = new Selbera.ACal.Dto.Instruments.Temperatures.STDSTCInfo();
            // The base receives this STDSTCInfo as its target and fills all of its fields, ending
            // with TCDiameter.
            base.Convert(uutInfo, result);
            return result;
        }
        protected override Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoInfo)
        {
            // UUTType is fixed to the noble-metal standard type in the initializer, before the
            // base copies the remaining fields.
            var result = new Cal2.DomainModel.Calibration.UUTInfo.STDSTCInfo { UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_NOBLE_METAL_STDS) };
            base.Convert(dtoInfo, result);
            return result;
        }

        /// <summary>
        /// A null profile gives null; otherwise conversion goes to TemperatureDUTDtoConverter, as
        /// for the other temperature sensors.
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

        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase dutProfile)
        {
            // Casts the DTO profile and lets TemperatureDUTDtoConverter fill a new domain
            // calibration profile.
            var profile = dutProfile as Selbera.ACal.Dto.Profiles.Temperatures.TemperatureDUTTestProfile;
            var result = new Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profile, result);
            return result;
        }
    }
}
