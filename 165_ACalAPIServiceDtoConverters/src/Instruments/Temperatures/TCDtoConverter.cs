/*
 * Adds the thermocouple diameter to the shared temperature-sensor mapping for thermocouple
 * converters such as STDSTCDtoConverter, which create the concrete objects and reach these
 * overloads through base.Convert.
 */
using System;
using System.Text;
using Selbera.Domain;
using Selbera.ACal.Dto.Instruments;
using ACalAPIService.DtoConverters.Attributes;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    public abstract class TCDtoConverter : TemperatureSensorDtoConverter
    {
        /// <summary>
        /// The base copies the common sensor fields first. The target must be a DTO TCInfo and the
        /// source a domain TCInfo; otherwise the as-casts yield null and the diameter copy throws.
        /// </summary>
        protected override void Convert(Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo sourceUUT, Selbera.ACal.Dto.Instruments.Instrument targetDto)
        {
            base.Convert(sourceUUT, targetDto);
            var dto = targetDto as Selbera.ACal.Dto.Instruments.Temperatures.TCInfo;
            Cal2.DomainModel.Calibration.UUTInfo.TCInfo acalUUT = sourceUUT as Cal2.DomainModel.Calibration.UUTInfo.TCInfo;
            dto.TCDiameter = acalUUT.TCDiameter;
        }
        /// <summary>
        /// Opposite direction: shared fields first, then TCDiameter from the DTO onto the domain
        /// record, which must be a domain TCInfo.
        /// </summary>
        protected override void Convert(Selbera.ACal.Dto.Instruments.Instrument sourceDto, Cal2.DomainModel.Calibration.UUTInfo.UUTBaseInfo targetUUT)
        {
            base.Convert(sourceDto, targetUUT);
            var dto = sourceDto as Selbera.ACal.Dto.Instruments.Temperatures.TCInfo;
            Cal2.DomainModel.Calibration.UUTInfo.TCInfo acalUUT = targetUUT as Cal2.DomainModel.Calibration.UUTInfo.TCInfo;
            acalUUT.TCDiameter = dto.TCDiameter;
        }
    }
}
