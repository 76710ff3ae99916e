/*
 * Maps an SPRTTechnicalIndicator to an SPRTTechnicalIndicatorProperty DTO and back. Besides the
 * shared mapping and the range, it converts the wire type through RTDWireTypeHelper in each
 * direction.
 */
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Helper;
using Cal2.MetrologyBase.Temperatures;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Temperatures;
using Cal2.Util;
using Selbera.ACal.Dto;
using Selbera.Domain;

namespace ACalAPIService.DtoConverters.References.Properties.Temperatures
{
    /// <summary>
    /// These are the keys Create uses: the interface ID on the outgoing path and the property type
    /// on the incoming one.
    /// </summary>
    [ReferencePropertyConvert("IPlatinumThermalResistance", StandardInstrumentPropertyType.SPRTTechnicalIndicator)]
    public class SPRTTechnicalIndicatorbjectPropertyConverter : ReferencePropertyConverter
    {
        public override StandardInstrumentProperty Convert(global::Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var obj = acalti as SPRTTechnicalIndicator;

            var dtoReference = new SPRTTechnicalIndicatorProperty();
            CommonReferencePropertyConverter(obj, dtoReference);
            dtoReference.Type = StandardInstrumentPropertyType.SPRTTechnicalIndicator;
            // Set after the common mapping, together with Type, which lets the incoming direction
            // select this converter by property type.
            dtoReference.WireType = RTDWireTypeHelper.ACalToDto(obj.WireType);
            return dtoReference;
        }

        public override global::Cal2.MetrologyBase.TechnicalIndicatorBase Convert(StandardInstrumentProperty dtoProp)
        {
            var dto = dtoProp as SPRTTechnicalIndicatorProperty;
            var obj = new SPRTTechnicalIndicator();
            PropertyAutoMapping.AutoMappingV2(dto, obj);
            // Range and wire type are assigned after AutoMappingV2, so these explicit values are
            // what the indicator ends up with.
            obj.Range = new TemperatureRange(dto.Range.LowerValue, dto.Range.UpperValue, Selbera.Domain.Unit.Parse(dto.Range.Unit.Display));
            obj.WireType = RTDWireTypeHelper.DtoToACal(dto.WireType);
            return obj;
        }
    }
}
