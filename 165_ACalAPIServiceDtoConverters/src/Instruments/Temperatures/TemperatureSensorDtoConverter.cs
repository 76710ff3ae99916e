/*
 * Adds the sensor graduation mapping on top of the shared temperature conversion: the domain
 * sub-type ID and the TemperatureSensorGraduation enum value stand for each other. Each direction
 * runs the base conversion first and then sets only this one field.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;

namespace ACalAPIService.DtoConverters.Instruments.Temperatures
{
    public abstract class TemperatureSensorDtoConverter : TemperatureDUTDtoConverter
    {
        protected override void Convert(UUTBaseInfo sourceUUT, Selbera.ACal.Dto.Instruments.Instrument targetDto)
        {
            base.Convert(sourceUUT, targetDto);

            var dto = targetDto as Selbera.ACal.Dto.Instruments.Temperatures.TemperatureSensorInfo;
            var acalTemp = sourceUUT as TemperatureUUTInfo;

            if (acalTemp.SubUUTType != null ) 
            {
                TemperatureSensorGraduation graduation;
                // The ID's decimal text is parsed as the enum, ignoring case; Enum.TryParse
                // accepts any numeric string, so an ID with no named member still yields a value,
                // and only a failed parse leaves Graduation unchanged.
                if (Enum.TryParse<TemperatureSensorGraduation>(acalTemp.SubUUTType.UUTTypeID.ToString(), true, out graduation)) 
                {
                    dto.Graduation = graduation;
                }
            }
        }

        protected override void Convert(Selbera.ACal.Dto.Instruments.Instrument sourceDto, UUTBaseInfo targetUUT)
        {
            base.Convert(sourceDto, targetUUT);

            var dto = sourceDto as Selbera.ACal.Dto.Instruments.Temperatures.TemperatureSensorInfo;

            var acalTemp = targetUUT as TemperatureUUTInfo;

            // The enum's hash code is passed as the sub-type ID, so the graduation's numeric value
            // selects the sub-type, the reverse of the parse above.
            acalTemp.SubUUTType = UUTTypeHelper.GetUUTSubType(dto.Graduation.GetHashCode());
        }
    }
}
