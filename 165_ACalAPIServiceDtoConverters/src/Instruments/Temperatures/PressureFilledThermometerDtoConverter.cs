/*
 * Converts pressure filled thermometer records between the Cal2 domain model and the Selbera ACal
 * DTOs in both directions. After ThermometerDtoConverter fills the shared fields, the domain
 * sub-type ID is translated into the DTO GuageType, and on the way back GuageType selects a
 * sub-type by ID. Unlike the glass liquid converter, neither switch has a default branch, so
 * unmatched values leave the target field as it was created. Calibration profiles are delegated to
 * TemperatureDUTDtoConverter.
 */
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;

using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER, InstrumentType.Temperarure_PressureFilledThermometer)]
    public class PressureFilledThermometerDtoConverter : ThermometerDtoConverter
    {
        protected override Instrument Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo uutInfo)
        {
            var acalUUTInfo = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureFilledThermometerInfo;

            var dtoUUTInfo = new Selbera.ACal.Dto.Instruments.Temperatures.PressureFilledThermometerInfo();
            base.Convert(uutInfo, dtoUUTInfo);
            // A null SubUUTType skips the mapping, and GuageType keeps the new DTO's initial
            // value.
            if (acalUUTInfo.SubUUTType != null)
            {
                // Only these three IDs are recognized; for example, 21001020 becomes Gas, and any
                // other ID changes nothing.
                switch (acalUUTInfo.SubUUTType.UUTTypeID)
                {
                    case 21001010:
                        dtoUUTInfo.GuageType = Selbera.ACal.Dto.Instruments.Temperatures.Data.PressureFilledThermometerType.Vapor;
                        break;
                    case 21001020:
                        dtoUUTInfo.GuageType = Selbera.ACal.Dto.Instruments.Temperatures.Data.PressureFilledThermometerType.Gas;
                        break;
                    case 21001030:
                        dtoUUTInfo.GuageType = Selbera.ACal.Dto.Instruments.Temperatures.Data.PressureFilledThermometerType.FullCompensation;
                        break;
                }
            }
            return dtoUUTInfo;
        }

        protected override Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo Convert(Instrument dtoInfo)
        {
            // The DTO is cast with as, and the switch below reads GuageType from it, so the input
            // must be a PressureFilledThermometerInfo.
            var dtoUUTInfo = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.PressureFilledThermometerInfo;

            var acalUUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.PressureFilledThermometerInfo
            {
                UUTType =
                        Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(
                            Cal2.Wpf.ModuleBase.UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER)
            };
            // base.Convert runs after UUTType is set from the pressure filled constant and before
            // the sub-type is chosen.
            base.Convert(dtoInfo, acalUUTInfo);

            // A GuageType outside Vapor, Gas and FullCompensation assigns no SubUUTType, so the
            // domain object keeps whatever its constructor or base.Convert left there.
            switch (dtoUUTInfo.GuageType)
            {
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.PressureFilledThermometerType.Vapor:
                    acalUUTInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(21001010);
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.PressureFilledThermometerType.Gas:
                    acalUUTInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(21001020);
                    break;
                case Selbera.ACal.Dto.Instruments.Temperatures.Data.PressureFilledThermometerType.FullCompensation:
                    acalUUTInfo.SubUUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTSubType(21001030);
                    break;
            }
            return acalUUTInfo;
        }
        /// <summary>
        /// A null domain profile returns null; otherwise TemperatureDUTDtoConverter fills a new
        /// TemperatureDUTTestProfile.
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
        /// This direction does not check for null and hands the as-cast profile to
        /// TemperatureDUTDtoConverter unchanged.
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
