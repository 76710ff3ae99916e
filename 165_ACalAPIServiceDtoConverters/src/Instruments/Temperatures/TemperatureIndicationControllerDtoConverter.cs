/*
 * Converts temperature indicators and controllers between the domain
 * TemperatureIndicationController and the TemperatureIndicationControllerInfo transfer object.
 * Each direction creates the target object, lets TemperatureDUTDtoConverter copy the shared
 * temperature fields, and then translates the domain sub-type ID into the GaugeType value or back,
 * using the same six ID-to-type pairs both ways. The profile overrides wrap the static helpers in
 * TemperatureDUTDtoConverter, creating the target profile object that those helpers require.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// Pairs this converter with the indicator UUT type constant and the matching transfer
    /// instrument type.
    /// </summary>
    [InstrumentObjectConvert(UUTTypeConstant.T_INDICATOR, InstrumentType.Temperarure_Indicator)]
    public class TemperatureIndicationControllerDtoConverter : TemperatureDUTDtoConverter
    {
        #region Convert between ACalObject and DTO
        /// <summary>
        /// Expects a TemperatureIndicationController; the base call is made before the sub-type
        /// mapping, so GaugeType is the last field set on the new transfer object.
        /// </summary>
        protected override Selbera.ACal.Dto.Instruments.Instrument Convert(UUTBaseInfo uutInfo)
        {
            var sourceObject = uutInfo as TemperatureIndicationController;
            var targetDto = new Selbera.ACal.Dto.Instruments.Temperatures.TemperatureIndicationControllerInfo();
            base.Convert(uutInfo, targetDto);
            if (sourceObject.SubUUTType != null)
            {
                // Six fixed sub-type IDs map one-to-one to the six gauge types, for example
                // 22000007 gives DigitalIndicator. A null sub-type or any other ID leaves
                // GaugeType at its default.
                switch (sourceObject.SubUUTType.UUTTypeID)
            {
                    case 22000001:
                        targetDto.GaugeType = TemperatureIndicationControllerType.DialIndicator;
                        break;
                    case 22000003:
                        targetDto.GaugeType = TemperatureIndicationControllerType.DialIndicatorController;
                        break;
                    case 22000005:
                        targetDto.GaugeType = TemperatureIndicationControllerType.DialController;
                        break;
                    case 22000007:
                        targetDto.GaugeType = TemperatureIndicationControllerType.DigitalIndicator;
                        break;
                    case 22000009:
                        targetDto.GaugeType = TemperatureIndicationControllerType.DigitalIndicatorController;
                        break;
                    case 22000011:
                        targetDto.GaugeType = TemperatureIndicationControllerType.DigitalController;
                        break;
                    default:
                        break;
                }
            }

            return targetDto;
      }

        protected override UUTBaseInfo Convert(Selbera.ACal.Dto.Instruments.Instrument dtoInfo)
        {
            var sourceDto = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.TemperatureIndicationControllerInfo;
            var targetObject = new TemperatureIndicationController();
            // The UUT type is always the indicator constant here, regardless of any type
            // information carried by the transfer object.
            targetObject.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_INDICATOR);
            base.Convert(dtoInfo, targetObject);
            // Reverse of the mapping in the method above, using the same ID for each gauge type,
            // so a round trip keeps the sub-type; an unmatched GaugeType leaves SubUUTType unset.
            switch (sourceDto.GaugeType)
            {
                case TemperatureIndicationControllerType.DialIndicator:
                    targetObject.SubUUTType = UUTTypeHelper.GetUUTSubType(22000001);
                    break;
                case TemperatureIndicationControllerType.DialIndicatorController:
                    targetObject.SubUUTType = UUTTypeHelper.GetUUTSubType(22000003);
                    break;
                case TemperatureIndicationControllerType.DialController:
                    targetObject.SubUUTType = UUTTypeHelper.GetUUTSubType(22000005);
                    break;
                case TemperatureIndicationControllerType.DigitalIndicator:
                    targetObject.SubUUTType = UUTTypeHelper.GetUUTSubType(22000007);
                    break;
                case TemperatureIndicationControllerType.DigitalIndicatorController:
                    targetObject.SubUUTType = UUTTypeHelper.GetUUTSubType(22000009);
                    break;
                case TemperatureIndicationControllerType.DigitalController:
                    targetObject.SubUUTType = UUTTypeHelper.GetUUTSubType(22000011);
                    break;
                default:
                    break;
            }

            return targetObject;
        }
        #endregion

        public override Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase ConvertProfile(Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase dutProfile)
        {
            // A null profile gives null. A profile of another class becomes null after the
            // as-cast, and the static helper then returns early, so the result is an empty
            // transfer profile rather than null.
            if (dutProfile == null) return null;
            var sourceProfile = dutProfile as Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile;

            var dtoProfile = new TemperatureDUTTestProfile();

            TemperatureDUTDtoConverter.ConvertProfile(sourceProfile, dtoProfile);

            return dtoProfile;
        }

        /// <summary>
        /// There is no null check in this direction: a null or non-temperature transfer profile
        /// reaches the static helper as null, which returns at once, so the caller always gets an
        /// empty new domain profile.
        /// </summary>
        public override Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase ConvertProfile(Selbera.ACal.Dto.Profiles.InstrumentTestProfileBase dutProfile)
        {
            var sourceProfile = dutProfile as Selbera.ACal.Dto.Profiles.Temperatures.TemperatureDUTTestProfile;

            var acalProfile = new Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureDUTCalibrationProfile();

            TemperatureDUTDtoConverter.ConvertProfile(sourceProfile, acalProfile);

            return acalProfile;
        }
    }
}
