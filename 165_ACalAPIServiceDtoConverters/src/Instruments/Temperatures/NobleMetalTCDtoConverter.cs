/*
 * Converts noble metal thermocouple records between the Cal2 domain model and the Selbera ACal
 * DTOs. It relies on TCDtoConverter rather than ThermometerDtoConverter for the shared fields and
 * adds nothing of its own. Each Convert builds the target, delegates to the base and returns it,
 * and profiles are converted through TemperatureDUTDtoConverter.
 */
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// The attribute ties the noble metal TC UUT type constant to its DTO InstrumentType.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_NOBLE_METAL_TC, InstrumentType.Temperature_NobleMetalTC)]
    public class NobleMetalTCDtoConverter : TCDtoConverter
    {
        /// <summary>
        /// The whole result comes from TCDtoConverter's Convert, which is given the new
        /// NobleMetalTCInfo to fill.
        /// </summary>
        protected override Instrument Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            var dtoUUTInfo = new Selbera.ACal.Dto.Instruments.Temperatures.NobleMetalTCInfo();
            base.Convert(uutInfo, dtoUUTInfo);

            return dtoUUTInfo;
        }

        protected override Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo Convert(Instrument dtoInfo)
        {
            // UUTType is set from the noble metal TC constant before base.Convert copies the
            // remaining fields.
            var acalUUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.NobleMetalTCInfo
                                  {
                                      UUTType =
                                          Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(
                                              Cal2.Wpf.ModuleBase.UUTTypeConstant.T_NOBLE_METAL_TC)
                                  };
            base.Convert(dtoInfo, acalUUTInfo);

            return acalUUTInfo;
        }
        /// <summary>
        /// A null domain profile returns null, and any other profile is delegated to
        /// TemperatureDUTDtoConverter after an as cast.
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
        /// The DTO profile is cast with as and passed on without a null check.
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
