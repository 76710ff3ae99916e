/*
 * Converts temperature-switch instrument info and its calibration profile between the domain model
 * and the DTO layer. The InstrumentObjectConvert attribute pairs this converter with the
 * T_SWITCHES UUT type and the DTO Temperarure_Switches instrument type. Each Convert first lets
 * the inherited Convert(source, target) copy the common instrument fields. It then maps the switch
 * sub-type, using the same four sub-type IDs and TemperatureSwitchType values in both directions.
 * Profiles are passed to TemperatureDUTDtoConverter's static ConvertProfile helpers as plain
 * temperature-DUT profiles.
 */
using System;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Profiles;
using Cal2.Wpf.ModuleBase;
    
namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    [InstrumentObjectConvert(UUTTypeConstant.T_SWITCHES, InstrumentType.Temperarure_Switches)]
    public class TemperatureSwitchDtoConverter : TemperatureDUTDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The argument must be a domain TemperatureSwitchInfo. Otherwise source is null, and
            // reading SubUUTType throws after the shared fields have been copied.
            var source = uutInfo as TemperatureSwitchInfo;
            var target = new Selbera.ACal.Dto.Instruments.Temperatures.TemperatureSwitchInfo();
            Convert(uutInfo, target);

            //温度开关类型分为：船用浮子开关、船用双金属开关、热双金属式开关、双金属开关温控器  4种
            if(null!=source.SubUUTType)
            {
                // Only the four sub-type IDs below are recognised. A null SubUUTType or any other
                // ID leaves GaugeType as the new DTO set it.
                switch (source.SubUUTType.UUTTypeID)
                {
                    case 22000010:
                        target.GaugeType = TemperatureSwitchType.Dry;
                        break;
                    case 22000020:
                        target.GaugeType = TemperatureSwitchType.NPN;
                        break;
                    case 22000030:
                        target.GaugeType = TemperatureSwitchType.PNP;
                        break;
                    case 22000040:
                        target.GaugeType = TemperatureSwitchType.Wet;
                        break;
                    default:
                        break;
                }
            }

            return target;
        }

        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var source = dtoInfo as Selbera.ACal.Dto.Instruments.Temperatures.TemperatureSwitchInfo;
            // The domain UUT type is fixed to T_SWITCHES in the initializer, whatever the DTO
            // holds, before the shared copy runs.
            var target = new TemperatureSwitchInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_SWITCHES)
            };
            Convert(dtoInfo, target);
            //温度开关类型分为：船用浮子开关、船用双金属开关、热双金属式开关、双金属开关温控器  4种
            switch (source.GaugeType)
            {
                // The same four IDs are used as in the outgoing switch, so Dry goes to 22000010
                // and comes back as Dry. Any enum value not listed leaves SubUUTType unset.
                case TemperatureSwitchType.Dry:
                    target.SubUUTType = UUTTypeHelper.GetUUTSubType(22000010);
                    break;
                case TemperatureSwitchType.NPN:
                    target.SubUUTType = UUTTypeHelper.GetUUTSubType(22000020);
                    break;
                case TemperatureSwitchType.PNP:
                    target.SubUUTType = UUTTypeHelper.GetUUTSubType(22000030);
                    break;
                case TemperatureSwitchType.Wet:
                    target.SubUUTType = UUTTypeHelper.GetUUTSubType(22000040);
                    break;
                default:
                    break;
            }

            return target;
        }

        #region - 配置 -

        public override InstrumentTestProfileBase ConvertProfile(CalibrationProfileBase dutProfile)
        {
            // A null profile yields null. Otherwise the domain profile is treated as a
            // TemperatureDUTCalibrationProfile and copied into a general
            // TemperatureDUTTestProfile; there is no switch-specific profile type.
            if (null == dutProfile) return null;
            var profile = dutProfile as TemperatureDUTCalibrationProfile;

            var dtoProfile = new Selbera.ACal.Dto.Profiles.Temperatures.TemperatureDUTTestProfile();
            TemperatureDUTDtoConverter.ConvertProfile(profile, dtoProfile);
            return dtoProfile;

        }

        public override CalibrationProfileBase ConvertProfile(InstrumentTestProfileBase dutProfile)
        {
            // This direction has no null check of its own. The DTO profile is cast with as and
            // passed, null if the cast fails, to the static helper, which fills a new
            // TemperatureDUTCalibrationProfile.
            var dtoProfile = dutProfile as Selbera.ACal.Dto.Profiles.Temperatures.TemperatureDUTTestProfile;
            var profile = new TemperatureDUTCalibrationProfile();
            TemperatureDUTDtoConverter.ConvertProfile(dtoProfile, profile);
            return profile;
        }

        #endregion

    }
}
