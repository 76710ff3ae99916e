/*
 * Translates a bimetal thermometer between its domain UUT info and its DTO form, and its
 * calibration profile between the domain and DTO shapes. The thermometer base converter fills
 * every instrument field. On both sides, profiles use the generic temperature DUT types through
 * the static TemperatureDUTDtoConverter helper.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    [InstrumentObjectConvert(UUTTypeConstant.T_BIMETAL_THERMOMETER, InstrumentType.Temperarure_BimetalThermometer)]
    public class BimetalThermometerDtoConverter : ThermometerDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // Only the DTO object is created here; the base thermometer conversion fills all its
            // fields.
            var dtoInfo = new Selbera.ACal.Dto.Instruments.Temperatures.BimetalThermometerInfo();
            base.Convert(uutInfo, dtoInfo);
            return dtoInfo;
        }

        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            // The UUT type is fixed to the bimetal constant, whatever the DTO holds.
            var info = new Cal2.DomainModel.Calibration.UUTInfo.BimetalThermometerInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_BIMETAL_THERMOMETER),
            };
            base.Convert(dtoInfo, info);
            return info;
        }

        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            // A null domain profile yields null rather than an empty DTO profile.
            if (dutProfile == null) return null;

            var profile = dutProfile as TemperatureDUTCalibrationProfile;
            var profileInConvert = new TemperatureDUTTestProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profile, profileInConvert);
            return profileInConvert;
        }

        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dutProfile)
        {
            // The DTO profile is cast to the generic temperature test profile before the helper
            // fills a new domain profile.
            var profileIn = dutProfile as TemperatureDUTTestProfile;
            var profileInConvert = new TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profileIn, profileInConvert);
            return profileInConvert;
        }
    }
}
