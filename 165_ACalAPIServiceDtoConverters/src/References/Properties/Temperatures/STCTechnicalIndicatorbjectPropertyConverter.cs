/*
 * Maps an STCTechnicalIndicator to an STCTechnicalIndicatorProperty DTO and back, carrying only
 * the shared auto-mapped fields, the type tag and the temperature range.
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
    /// Create matches this class by the interface ID when reading devices, and by the property type
    /// when building devices from DTOs.
    /// </summary>
    [ReferencePropertyConvert("ISThermocouple", StandardInstrumentPropertyType.STCTechnicalIndicator)]
    public class STCTechnicalIndicatorbjectPropertyConverter : ReferencePropertyConverter
    {
        public override StandardInstrumentProperty Convert(global::Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var obj = acalti as STCTechnicalIndicator;

            var dtoReference = new STCTechnicalIndicatorProperty();
            CommonReferencePropertyConverter(obj, dtoReference);
            // GetLabDevice passes this type tag to Create, so without it the property could not be
            // converted back.
            dtoReference.Type = StandardInstrumentPropertyType.STCTechnicalIndicator;
            return dtoReference;
        }

        public override global::Cal2.MetrologyBase.TechnicalIndicatorBase Convert(StandardInstrumentProperty dtoProp)
        {
            var dto = dtoProp as STCTechnicalIndicatorProperty;
            var obj = new STCTechnicalIndicator();
            PropertyAutoMapping.AutoMappingV2(dto, obj);
            // The range is rebuilt from the DTO's bounds, with the unit parsed from its display
            // text.
            obj.Range = new TemperatureRange(dto.Range.LowerValue, dto.Range.UpperValue, Selbera.Domain.Unit.Parse(dto.Range.Unit.Display));
            return obj;
        }
    }
}
