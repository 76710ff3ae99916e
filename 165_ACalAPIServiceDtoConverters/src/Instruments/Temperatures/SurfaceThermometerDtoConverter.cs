/*
 * Converts surface thermometer records between the domain model and the DTOs without adding fields
 * of its own. This class only creates the concrete SurfaceThermometerInfo targets and, on the
 * domain side, sets UUTType from T_SURFACE_THERMOMETER. ThermometerDtoConverter then does all the
 * field copying, and profiles go through TemperatureDUTDtoConverter.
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
    /// Pairs T_SURFACE_THERMOMETER with the DTO type Temperarure_SurfaceThermometer, spelled as the
    /// enum declares it.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.T_SURFACE_THERMOMETER, Selbera.ACal.Dto.Instruments.InstrumentType.Temperarure_SurfaceThermometer)]
    public class SurfaceThermometerDtoConverter : ThermometerDtoConverter
    {
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            var result = new Selbera.ACal.Dto.Instruments.Temperatures.SurfaceThermometerInfo();
            base.Convert(uutInfo, result);
            return result;
        }
        protected override Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoInfo)
        {
            // UUTType is set in the initializer, before base.Convert runs on the new record.
            var result = new Cal2.DomainModel.Calibration.UUTInfo.SurfaceThermometerInfo { UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_SURFACE_THERMOMETER) };
            base.Convert(dtoInfo, result);
            return result;
        }

        /// <summary>
        /// A null domain profile yields null rather than an empty DTO profile.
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
        /// Casts the DTO profile to TemperatureDUTTestProfile and hands it to
        /// TemperatureDUTDtoConverter to fill a new domain profile.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase dutProfile)
        {
            var profile = dutProfile as Selbera.ACal.Dto.Profiles.Temperatures.TemperatureDUTTestProfile;
            var result = new Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profile, result);
            return result;
        }
    }
}
