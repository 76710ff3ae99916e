/*
 * Translates a CheapMetalTC instrument between its domain UUT info and its DTO form, and its
 * temperature calibration profile in both directions. The TC base converter copies the shared
 * fields first. Then the metal type is mapped separately in each direction: from the domain by
 * numeric ID, and from the DTO by enum value. Profiles use the generic temperature DUT types and
 * the static helper that the thermometer converters share.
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
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    [InstrumentObjectConvert(UUTTypeConstant.T_CHEAP_METAL_TC, InstrumentType.Temperature_CheapMetalTC)]
    public class CheapMetalTCDtoConverter : TCDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            var dtoInfo = new Selbera.ACal.Dto.Instruments.Temperatures.CheapMetalTCInfo();
            base.Convert(uutInfo, dtoInfo);

            // The metal type is set through the TCInfo view of the new DTO.
            var dtoInfoInBase = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.TCInfo;
            var uutInfoInConvert = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.CheapMetalTCInfo;
            // Domain IDs map as follows: 0 to Unknown, 10 to BaseMetal and 20 to Sheathed. Any
            // other ID, for example 30, also becomes BaseMetal, so it can no longer be told apart
            // from 10.
            switch (uutInfoInConvert.CheapMetalType.ID)
            {
                case 0:
                    dtoInfoInBase.CheapMetalType = CheapMetalType.Unknown;
                    break;
                case 10:
                    dtoInfoInBase.CheapMetalType = CheapMetalType.BaseMetal;
                    break;
                case 20:
                    dtoInfoInBase.CheapMetalType = CheapMetalType.Sheathed;
                    break;
                default:
                    dtoInfoInBase.CheapMetalType = CheapMetalType.BaseMetal;
                    break;
            }

            return dtoInfo;
        }

        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var info = new Cal2.DomainModel.Calibration.UUTInfo.CheapMetalTCInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_CHEAP_METAL_TC),
            };
            base.Convert(dtoInfo, info);

            // The DTO is read through its TCInfo type, which is where CheapMetalType is declared
            // for this code.
            var dtoInfoInBase = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.TCInfo;
            var uutInfoInConvert = info;
            // This mirrors the mapping in the other direction. A value outside the three named
            // ones falls back to BaseMetal, so a round trip does not keep it.
            switch (dtoInfoInBase.CheapMetalType)
            {
                case CheapMetalType.Unknown:
                    uutInfoInConvert.CheapMetalType = CheapMetalTCType.Unknow;
                    break;
                case CheapMetalType.BaseMetal:
                    uutInfoInConvert.CheapMetalType = CheapMetalTCType.BaseMetal;
                    break;
                case CheapMetalType.Sheathed:
                    uutInfoInConvert.CheapMetalType = CheapMetalTCType.Sheathed;
                    break;
                default:
                    uutInfoInConvert.CheapMetalType = CheapMetalTCType.BaseMetal;
                    break;
            }

            return info;
        }

        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null) return null;

            var profile = dutProfile as TemperatureDUTCalibrationProfile;
            var profileInConvert = new TemperatureDUTTestProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profile, profileInConvert);
            return profileInConvert;
        }

        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dutProfile)
        {
            // The DTO profile is cast to the generic temperature test profile, and the helper then
            // fills a new domain profile from it.
            var profileIn = dutProfile as TemperatureDUTTestProfile;
            var profileInConvert = new TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profileIn, profileInConvert);
            return profileInConvert;
        }
    }
}
