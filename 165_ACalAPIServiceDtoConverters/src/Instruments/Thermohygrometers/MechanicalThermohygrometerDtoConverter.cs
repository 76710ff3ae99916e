/*
 * Converts mechanical thermohygrometer device information between the domain UUT info and the
 * instrument DTO, in both directions. After the base converter fills the shared fields, each
 * direction copies the fixed temperature and humidity tolerances. These are doubles on the domain
 * side and FixedValueAccuracy objects in the DTO. It then copies the temperature and humidity
 * hysteresis and repeatability tolerances, which are plain doubles on both sides. NaN means unset
 * throughout: a NaN source value is skipped, so the target keeps what its new object holds.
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
    /// The attribute pairs this converter with the TH_MECHANICAL UUT type and the
    /// Thermohygrometer_Mechanical instrument type.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.TH_MECHANICAL,InstrumentType.Thermohygrometer_Mechanical)]
    public class MechanicalThermohygrometerDtoConverter : ThermohygrometerDUTDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The input must be a domain MechanicalThermohygrometerInfo. Otherwise the as cast
            // gives null and the first tolerance read throws.
            var srcInfo = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.MechanicalThermohygrometerInfo;
            
            var dstInfo = new Selbera.ACal.Dto.Instruments.Thermohygrometers.MechanicalThermohygrometerInfo();
            base.Convert(uutInfo, dstInfo);
            if (!double.IsNaN(srcInfo.FixedTemperatureToleranceValue))
            {
                dstInfo.TemperatureAccuracy = new FixedValueAccuracy(srcInfo.FixedTemperatureToleranceValue);
            }
            if (!double.IsNaN(srcInfo.FixedHumidityToleranceValue))
            {
                dstInfo.HumidityAccuracy = new FixedValueAccuracy(srcInfo.FixedHumidityToleranceValue);
            }
            // 湿度漂移，温度漂移，湿度重复性，温度重复性
            if(!double.IsNaN(srcInfo.HystersisTemperatureToleranceValue))
            {
                // Property names differ between the two sides, so each domain tolerance is paired
                // with its DTO counterpart one by one, and the reverse Convert must keep the same
                // pairs.
                dstInfo.TemperaturHystersisTolerance = srcInfo.HystersisTemperatureToleranceValue;
            }
            if(!double.IsNaN(srcInfo.HystersisHumidityToleranceValue))
            {
                dstInfo.HumidityHystersisTolerance = srcInfo.HystersisHumidityToleranceValue;
            }
            // Repeatability tolerances follow the same NaN-skipping rule as the hysteresis ones.
            if(!double.IsNaN(srcInfo.RepeatTemperatureToleranceValue))
            {
                dstInfo.TemperaturRepeatTolerance = srcInfo.RepeatTemperatureToleranceValue;
            }
            if(!double.IsNaN(srcInfo.RepeatHumidityToleranceValue))
            {
                dstInfo.HumidityRepeatTolerance = srcInfo.RepeatHumidityToleranceValue;
            }

            return dstInfo;
        }

        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            // The DTO must be a MechanicalThermohygrometerInfo, or srcInfo is null and reading its
            // accuracies throws.
            var srcInfo = dtoInfo as Selbera.ACal.Dto.Instruments.Thermohygrometers.MechanicalThermohygrometerInfo;

            var dstInfo = new Cal2.DomainModel.Calibration.UUTInfo.MechanicalThermohygrometerInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.TH_MECHANICAL),
            };
            base.Convert(dtoInfo, dstInfo);

            // A null or non-fixed accuracy is not carried back, so the domain tolerance keeps its
            // initial value.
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

            // 湿度漂移，温度漂移，湿度重复性，温度重复性
            if (!double.IsNaN( srcInfo.TemperaturHystersisTolerance))
            {
                // The DTO values are checked for NaN here, so a DTO tolerance left at NaN does not
                // overwrite the domain value.
                dstInfo.HystersisTemperatureToleranceValue = srcInfo.TemperaturHystersisTolerance;
            }
            if(!double.IsNaN( srcInfo.HumidityHystersisTolerance))
            {
                dstInfo.HystersisHumidityToleranceValue = srcInfo.HumidityHystersisTolerance;
            }
            if (!double.IsNaN(srcInfo.TemperaturRepeatTolerance))
            {
                dstInfo.RepeatTemperatureToleranceValue = srcInfo.TemperaturRepeatTolerance;
            }
            if (!double.IsNaN(srcInfo.HumidityRepeatTolerance))
            {
                dstInfo.RepeatHumidityToleranceValue = srcInfo.HumidityRepeatTolerance;
            }
            return dstInfo;
        }
    }
}
