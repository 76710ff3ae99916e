/*
 * Converts infrared thermometer records between the Cal2 domain model and the Selbera ACal DTOs.
 * Beyond what the ThermometerDtoConverter base copies, the only type-specific field is
 * ProbeEmissivity, which is copied as is in both directions. Calibration profiles go through
 * TemperatureDUTDtoConverter in the same way as for the other temperature converters.
 */
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// The attribute ties the infrared thermometer UUT type constant to its DTO InstrumentType.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_INFRARED_THERMOMETER, InstrumentType.Temperarure_InfraredThermometer)]
    public class InfraredThermometerDtoConverter : ThermometerDtoConverter
    {
        protected override Instrument Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            var acalUUTInfo = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.InfraredThermometerInfo;

            var dtoUUTInfo = new Selbera.ACal.Dto.Instruments.Temperatures.InfraredThermometerInfo();
            base.Convert(uutInfo, dtoUUTInfo);
            // acalUUTInfo comes from an as cast, so this line requires the input to really be an
            // InfraredThermometerInfo.
            dtoUUTInfo.ProbeEmissivity = acalUUTInfo.ProbeEmissivity;

            return dtoUUTInfo;
        }

        protected override Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var dtoUUTInfo = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.InfraredThermometerInfo;

            // UUTType is set from the infrared constant before base.Convert runs, so the base sees
            // a typed domain object.
            var acalUUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.InfraredThermometerInfo
            {
                UUTType =
                        Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(
                            Cal2.Wpf.ModuleBase.UUTTypeConstant.T_INFRARED_THERMOMETER)
            };
            base.Convert(dtoInfo, acalUUTInfo);
            // The emissivity is copied after base.Convert, so this value is the one that stays on
            // the result.
            acalUUTInfo.ProbeEmissivity = dtoUUTInfo.ProbeEmissivity;

            return acalUUTInfo;
        }
        /// <summary>
        /// A null domain profile returns null; otherwise TemperatureDUTDtoConverter fills a new DTO
        /// profile.
        /// </summary>
        public override InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {
            if (dutProfile == null)
                return null;

            var acalDutProfile = dutProfile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile;

            var dtoDutProfile = new TemperatureDUTTestProfile();

            TemperatureDUTDtoConverter.ConvertProfile(acalDutProfile, dtoDutProfile);

            return dtoDutProfile;
        }

        /// <summary>
        /// The reverse direction has no null check and passes the as-cast DTO profile straight to
        /// TemperatureDUTDtoConverter.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dutProfile)
        {
            var dtoDutProfile = dutProfile as TemperatureDUTTestProfile;

            var acalDutProfile = new Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile();

            TemperatureDUTDtoConverter.ConvertProfile(dtoDutProfile, acalDutProfile);

            return acalDutProfile;
        }
    }
}
