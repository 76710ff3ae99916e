/*
 * Adds the immersion mode to the shared temperature-device conversion for thermometer types, in
 * both directions. Both overrides call the base Convert first and then cast the source and target
 * to the thermometer types. As a result, derived converters that call these overloads get the
 * common fields plus ImmersionModel.
 */
using System;
using System.Text;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Temperatures;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Temperatures;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    /// <summary>
    /// The class is abstract and creates no instruments itself; derived converters build the
    /// concrete source and target and pass them to these overloads.
    /// </summary>
    public abstract class ThermometerDtoConverter:TemperatureDUTDtoConverter
    {
        protected override void Convert(UUTBaseInfo sourceUUT, Instrument targetDto)
        {
            base.Convert(sourceUUT, targetDto);
            var dtoInfo = targetDto as Selbera.ACal.Dto.Instruments.Temperatures.ThermometerInfo;
            // Both casts use as, so sourceUUT must be a ThermometerInfo and targetDto a DTO
            // ThermometerInfo, or the switch throws.
            var acalInfo = sourceUUT as ThermometerInfo;
            // IDs 10, 20 and 30 map to FullThermometer, PartialThermometer and
            // FullThermometerAndPartialCal. Any other ID, including 0, becomes Unknown.
            switch (acalInfo.ImmersionModel.ID)
            {
                case 10:
                    dtoInfo.ImmersionModel = ThermometerImmersionMode.FullThermometer;
                    break;
                case 20:
                    dtoInfo.ImmersionModel = ThermometerImmersionMode.PartialThermometer;
                    break;
                case 30:
                    dtoInfo.ImmersionModel = ThermometerImmersionMode.FullThermometerAndPartialCal;
                    break;
                default:
                    dtoInfo.ImmersionModel = ThermometerImmersionMode.Unknown;
                    break;
            }
        }

        protected override void Convert(Instrument sourceDto, UUTBaseInfo targetUUT)
        {
            base.Convert(sourceDto, targetUUT);
            var dtoInfo = sourceDto as Selbera.ACal.Dto.Instruments.Temperatures.ThermometerInfo;
            var acalInfo = targetUUT as ThermometerInfo;
            // Each DTO mode maps to the Cal2.MetrologyBase value of the same name, and Unknown or
            // anything unlisted becomes Unknow.
            switch (dtoInfo.ImmersionModel)
            {
                case ThermometerImmersionMode.FullThermometer:
                    acalInfo.ImmersionModel = Cal2.MetrologyBase.Temperatures.ThermometerImmersionMode.FullThermometer;
                    break;
                case ThermometerImmersionMode.PartialThermometer:
                    acalInfo.ImmersionModel = Cal2.MetrologyBase.Temperatures.ThermometerImmersionMode.PartialThermometer;
                    break;
                case ThermometerImmersionMode.FullThermometerAndPartialCal:
                    acalInfo.ImmersionModel = Cal2.MetrologyBase.Temperatures.ThermometerImmersionMode.FullThermometerAndPartialCal;
                    break;
                default:
                    acalInfo.ImmersionModel = Cal2.MetrologyBase.Temperatures.ThermometerImmersionMode.Unknow;
                    break;
            }
        }
    }
}
