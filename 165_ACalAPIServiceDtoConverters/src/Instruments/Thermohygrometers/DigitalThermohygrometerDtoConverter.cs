/*
 * Converts digital thermohygrometer device information between the domain UUT info and the
 * instrument DTO, in both directions. Each direction creates a new target and lets the base
 * converter fill the shared fields. It then carries the fixed temperature and humidity tolerances.
 * The domain side holds these as doubles, with NaN meaning unset, and the DTO side holds them as
 * FixedValueAccuracy objects.
 */
using ACalAPIService.DtoConverters.Attributes;
using System;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Thermohygrometers;
using Cal2.Wpf.ModuleBase.Configuration;

namespace ACalAPIService.DtoConverters.Instruments.Thermohygrometers
{
    /// <summary>
    /// The attribute pairs this converter with the TH_DIGITAL UUT type and the
    /// Thermohygrometer_Digital instrument type.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.TH_DIGITAL,InstrumentType.Thermohygrometer_Digital)]
    public class DigitalThermohygrometerDtoConverter : ThermohygrometerDUTDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The input must be a domain DigitalThermohygrometerInfo. Otherwise the as cast gives
            // null and reading its tolerances throws.
            var srcInfo = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.DigitalThermohygrometerInfo;
            
            var dstInfo = new Selbera.ACal.Dto.Instruments.Thermohygrometers.DigitalThermohygrometerInfo();
            base.Convert(uutInfo, dstInfo);
            // A NaN tolerance leaves the DTO accuracy unassigned instead of wrapping NaN.
            if (!double.IsNaN(srcInfo.FixedTemperatureToleranceValue))
            {
                dstInfo.TemperatureAccuracy = new FixedValueAccuracy(srcInfo.FixedTemperatureToleranceValue);
            }
            if (!double.IsNaN(srcInfo.FixedHumidityToleranceValue))
            {
                dstInfo.HumidityAccuracy = new FixedValueAccuracy(srcInfo.FixedHumidityToleranceValue);
            }

            return dstInfo;
        }

        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            var srcInfo = dtoInfo as Selbera.ACal.Dto.Instruments.Thermohygrometers.DigitalThermohygrometerInfo;

            var dstInfo = new Cal2.DomainModel.Calibration.UUTInfo.DigitalThermohygrometerInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.TH_DIGITAL),
            };
            base.Convert(dtoInfo, dstInfo);

            // Only a FixedValueAccuracy is carried back. A null accuracy, or any other kind,
            // leaves the domain tolerance as the new object sets it.
            var temperatureAccuracy = srcInfo.TemperatureAccuracy as Selbera.ACal.Dto.Data.FixedValueAccuracy;
            if (temperatureAccuracy != null)
            {
                dstInfo.FixedTemperatureToleranceValue = (double) temperatureAccuracy.Value;
            }
            var humidityAccuracy = srcInfo.HumidityAccuracy as Selbera.ACal.Dto.Data.FixedValueAccuracy;
            if (humidityAccuracy != null)
            {
                dstInfo.FixedHumidityToleranceValue = (double)humidityAccuracy.Value;
            }

            return dstInfo;
        }
    }
}
