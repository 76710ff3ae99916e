/*
 * Translates a clinical thermometer, registered under the glass-body thermometer constants,
 * between its domain UUT info and its DTO form, and its temperature profile in both directions.
 * After the base thermometer copy, fixed pairs map the domain sub type ID and the DTO gauge type
 * onto each other. In both directions the fallback is Adult, which pairs with ID 21005010.
 * Profiles go through the shared temperature DUT helper.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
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
    [InstrumentObjectConvert(UUTTypeConstant.T_GLASS_BODY_THERMOMETER, InstrumentType.Temperarure_GlassBodyThermometer)]
    public class ClinicalThermometerDtoConverter : ThermometerDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The cast result is used only for the sub type; base.Convert receives the original
            // reference.
            var info = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.ClinicalThermometerInfo;
            var dtoInfo = new Selbera.ACal.Dto.Instruments.Temperatures.ClinicalThermometerInfo();
            base.Convert(uutInfo, dtoInfo);

            // With no sub type, GaugeType keeps the value the new DTO starts with.
            if (info.SubUUTType != null)
            {
                // Example: ID 21005020 gives Infant, while any ID not listed gives Adult, the same
                // result as 21005010.
                switch (info.SubUUTType.UUTTypeID)
                {
                    case 21005010: //内科临床体温计
                        dtoInfo.GaugeType = ClinicalThermometerType.Adult;
                        break;
                    case 21005020:  //外科临床体温计
                        dtoInfo.GaugeType = ClinicalThermometerType.Infant;
                        break;
                    case 21005030:  //妇产科临床体温计
                        dtoInfo.GaugeType = ClinicalThermometerType.Veterinary;
                        break;
                    default:
                        dtoInfo.GaugeType = ClinicalThermometerType.Adult;
                        break;
                }
            }

            return dtoInfo;
        }

        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var info = new Cal2.DomainModel.Calibration.UUTInfo.ClinicalThermometerInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_GLASS_BODY_THERMOMETER),
            };
            // The DTO is cast before the base copy but is read only afterwards, for its gauge
            // type.
            var dtoInfo2 = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.ClinicalThermometerInfo;
            base.Convert(dtoInfo, info);
            // Each gauge type turns back into the sub type ID that produces it in the other
            // direction, so Infant and Veterinary round-trip exactly. A sub type outside the three
            // listed IDs comes back as 21005010.
            switch (dtoInfo2.GaugeType)
            {
                case ClinicalThermometerType.Adult: //内科临床体温计
                    info.SubUUTType = UUTTypeHelper.GetUUTSubType(21005010);
                    break;
                case ClinicalThermometerType.Infant:  //外科临床体温计
                    info.SubUUTType = UUTTypeHelper.GetUUTSubType(21005020);
                    break;
                case ClinicalThermometerType.Veterinary:  //妇产科临床体温计
                    info.SubUUTType = UUTTypeHelper.GetUUTSubType(21005030);
                    break;
                default:
                    info.SubUUTType = UUTTypeHelper.GetUUTSubType(21005010);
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
            // The DTO profile is cast to the generic temperature test profile, and the helper
            // fills a new domain profile from it.
            var profileIn = dutProfile as TemperatureDUTTestProfile;
            var profileInConvert = new TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profileIn, profileInConvert);
            return profileInConvert;
        }
    }
}
