/*
 * Converts medical electronic thermometer records between the Cal2 domain model and the Selbera
 * ACal DTOs. The type adds no fields of its own, so each Convert creates the matching target, lets
 * ThermometerDtoConverter copy the shared fields, and returns it. Profiles are converted through
 * TemperatureDUTDtoConverter.
 */
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// The attribute ties the medical electronic thermometer UUT type constant to its DTO
    /// InstrumentType.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER, InstrumentType.Temperarure_MedicalElectronicThermometer)]
    public class MedicalElectronicThermometerDtoConverter : ThermometerDtoConverter
    {
        /// <summary>
        /// No cast to the specific domain type is needed here, because only the base conversion
        /// reads the input.
        /// </summary>
        protected override Instrument Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            var dtoUUTInfo = new Selbera.ACal.Dto.Instruments.Temperatures.MedicalElectronicThermometerInfo();
            base.Convert(uutInfo, dtoUUTInfo);

            return dtoUUTInfo;
        }

        protected override Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo Convert(Instrument dtoInfo)
        {
            // The domain object's UUTType comes from the medical electronic thermometer constant,
            // not from anything in the DTO.
            var acalUUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.MedicalElectronicThermometerInfo
            {
                UUTType =
                        Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(
                            Cal2.Wpf.ModuleBase.UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER)
            };
            base.Convert(dtoInfo, acalUUTInfo);

            return acalUUTInfo;
        }
        /// <summary>
        /// A null profile gives null; otherwise a new TemperatureDUTTestProfile is filled from the
        /// domain profile cast with as.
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
        /// No null check is made here, and a profile of any other DTO type arrives at
        /// TemperatureDUTDtoConverter as null.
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
