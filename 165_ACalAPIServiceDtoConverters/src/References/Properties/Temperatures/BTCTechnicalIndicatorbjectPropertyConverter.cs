/*
 * Maps a BTCTechnicalIndicator to a BThermocoupleProperty DTO and back: shared fields go by auto
 * mapping, and the temperature range is rebuilt with its parsed unit.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.MetrologyBase.Temperatures;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Temperatures;
using Cal2.Util;
using Selbera.ACal.Dto;
using Selbera.Domain;

namespace ACalAPIService.DtoConverters.References.Properties.Temperatures
{
    /// <summary>
    /// Registers the two keys Create looks up: the interface ID used when converting outward, and
    /// the property type used when converting back.
    /// </summary>
    [ReferencePropertyConvert("IBThermocouple", StandardInstrumentPropertyType.BTCTechnicalIndicator)]
    public class BTCTechnicalIndicatorbjectPropertyConverter : ReferencePropertyConverter
    {
        public override StandardInstrumentProperty Convert(global::Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var obj = acalti as BTCTechnicalIndicator;

            var dtoReference = new BThermocoupleProperty();
            CommonReferencePropertyConverter(obj, dtoReference);
            // Setting Type lets ReferenceDtoConverter.GetLabDevice find this same converter again
            // through Create(p.Type).
            dtoReference.Type = StandardInstrumentPropertyType.BTCTechnicalIndicator;
            return dtoReference;
        }

        public override global::Cal2.MetrologyBase.TechnicalIndicatorBase Convert(StandardInstrumentProperty dtoProp)
        {
            var dto = dtoProp as BThermocoupleProperty;
            var obj = new BTCTechnicalIndicator();
            PropertyAutoMapping.AutoMappingV2(dto, obj);
            // The range is rebuilt by hand from the DTO's lower and upper values and the unit's
            // display text, mirroring the forward direction.
            obj.Range = new TemperatureRange(dto.Range.LowerValue, dto.Range.UpperValue, Selbera.Domain.Unit.Parse(dto.Range.Unit.Display));
            return obj;
        }
    }
}
