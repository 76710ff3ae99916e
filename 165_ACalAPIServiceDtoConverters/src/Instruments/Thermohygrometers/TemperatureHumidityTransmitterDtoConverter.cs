/*
 * Converts temperature-humidity transmitter device information between the domain UUT info and the
 * instrument DTO, in both directions. After the base converter fills the shared fields, each
 * direction maps the temperature and humidity output signals. The domain Signal holds LRV, URV and
 * a unit string. The DTO PhysicalQuantityRange holds lower and upper values and a parsed Unit.
 */
using ACalAPIService.DtoConverters.Attributes;
using System;
using Cal2.DomainModel.Calibration.UUTInfo;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Thermohygrometers;
using Cal2.Wpf.ModuleBase.Configuration;

namespace ACalAPIService.DtoConverters.Instruments.Thermohygrometers
{
    /// <summary>
    /// The attribute pairs this converter with the TH_TRANSMITTER UUT type and the
    /// Thermohygrometer_Transmitter instrument type.
    /// </summary>
    [InstrumentObjectConvert(Cal2.Wpf.ModuleBase.UUTTypeConstant.TH_TRANSMITTER, InstrumentType.Thermohygrometer_Transmitter)]
    public class TemperatureHumidityTransmitterDtoConverter : ThermohygrometerDUTDtoConverter
    {
        protected override Instrument Convert(UUTBaseInfo uutInfo)
        {
            // The input must be a domain TemperatureHumidityTransmitterInfo. Otherwise srcInfo is
            // null and the first signal check throws.
            var srcInfo = uutInfo as Cal2.DomainModel.Calibration.UUTInfo.TemperatureHumidityTransmitterInfo;

            var dstInfo = new Selbera.ACal.Dto.Instruments.Thermohygrometers.TemperatureHumidityTransmitterInfo();
            base.Convert(uutInfo, dstInfo);
            // A null domain signal leaves the DTO range unassigned. The signal's Type is not
            // copied into the range.
            if (srcInfo.TemperatureOutputSignal != null)
            {
                dstInfo.TemperatureOutputSignalRange = new PhysicalQuantityRange
                {
                    LowerValue = srcInfo.TemperatureOutputSignal.LRV,
                    UpperValue = srcInfo.TemperatureOutputSignal.URV,
                    Unit = Unit.Parse(srcInfo.TemperatureOutputSignal.Unit),
                };
            }
            if (srcInfo.HumidityOutputSignal != null)
            {
                dstInfo.HumidityOutputSignalRange = new PhysicalQuantityRange
                {
                    LowerValue = srcInfo.HumidityOutputSignal.LRV,
                    UpperValue = srcInfo.HumidityOutputSignal.URV,
                    Unit = Unit.Parse(srcInfo.HumidityOutputSignal.Unit),
                };
            }

            return dstInfo;
        }

        protected override UUTBaseInfo Convert(Instrument dtoInfo)
        {
            // The DTO must be a TemperatureHumidityTransmitterInfo, or srcInfo is null and the
            // range checks throw.
            var srcInfo = dtoInfo as Selbera.ACal.Dto.Instruments.Thermohygrometers.TemperatureHumidityTransmitterInfo;

            var dstInfo = new Cal2.DomainModel.Calibration.UUTInfo.TemperatureHumidityTransmitterInfo
            {
                UUTType = UUTTypeHelper.GetUUTType(Cal2.Wpf.ModuleBase.UUTTypeConstant.TH_TRANSMITTER),
            };
            base.Convert(dtoInfo, dstInfo);
            // A range the DTO reports as empty is skipped, so the domain signal keeps what the new
            // object holds.
            if (!srcInfo.TemperatureOutputSignalRange.IsEmpty())
            {
                // The signal Type is set by which range is being read: Temperature here and
                // Humidity below. The unit goes back as its Display string.
                dstInfo.TemperatureOutputSignal = new Cal2.DomainModel.Signal()
                {
                    Type = Cal2.DomainModel.SignalType.Temperature,
                    LRV = srcInfo.TemperatureOutputSignalRange.LowerValue,
                    URV = srcInfo.TemperatureOutputSignalRange.UpperValue,
                    Unit = srcInfo.TemperatureOutputSignalRange.Unit.Display
                };
            }
            if (!srcInfo.HumidityOutputSignalRange.IsEmpty())
            {
                dstInfo.HumidityOutputSignal = new Cal2.DomainModel.Signal()
                {
                    Type = Cal2.DomainModel.SignalType.Humidity,
                    LRV = srcInfo.HumidityOutputSignalRange.LowerValue,
                    URV = srcInfo.HumidityOutputSignalRange.UpperValue,
                    Unit = srcInfo.HumidityOutputSignalRange.Unit.Display
                };
            }
            return dstInfo;
        }
    }
}
