/*
 * Maps an RTDTechnicalIndicator registered under the CVD keys to a CVDTechnicalIndicatorProperty
 * DTO and back. Both directions also carry the range and the wire type, which RTDWireTypeHelper
 * translates each way.
 */
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Helper;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using System;
using Selbera.Domain;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Temperatures;
using Selbera.ACal.Dto;

namespace ACalAPIService.DtoConverters.References.Properties.Temperatures
{
    /// <summary>
    /// Although the keys say CVD, both directions work on RTDTechnicalIndicator objects, so an
    /// indicator of another type makes the incoming as cast give null.
    /// </summary>
    [ReferencePropertyConvert("ICVDSensor", StandardInstrumentPropertyType.CVDTechnicalIndicator)]
    public class CVDTechnicalIndicatorbjectPropertyConverter : ReferencePropertyConverter
    {
        public override StandardInstrumentProperty Convert(global::Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var obj = acalti as RTDTechnicalIndicator;

            var dtoReference = new CVDTechnicalIndicatorProperty();
            CommonReferencePropertyConverter(obj, dtoReference);
            dtoReference.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(obj.Range.Lower.Value, obj.Range.Upper.Value, Selbera.ACal.Dto.Unit.Parse(obj.Range.Unit.Display));
            dtoReference.Type = StandardInstrumentPropertyType.CVDTechnicalIndicator;
            // Wire type goes through RTDWireTypeHelper in both directions, ACalToDto here and
            // DtoToACal in the reverse method.
            dtoReference.WireType = RTDWireTypeHelper.ACalToDto(obj.WireType);
            return dtoReference;
        }

        public override global::Cal2.MetrologyBase.TechnicalIndicatorBase Convert(StandardInstrumentProperty dtoProp)
        {
            var dto = dtoProp as CVDTechnicalIndicatorProperty;
            // A new RTDTechnicalIndicator is filled from the DTO. Shared fields come by mapping
            // first; range and wire type are set afterwards, so they hold the converted values.
            var obj = new RTDTechnicalIndicator();
            PropertyAutoMapping.AutoMappingV2(dto, obj);
            obj.Range = new TemperatureRange(dto.Range.LowerValue, dto.Range.UpperValue, Selbera.Domain.Unit.Parse(dto.Range.Unit.Display));
            obj.WireType = RTDWireTypeHelper.DtoToACal(dto.WireType);
            return obj;
        }
    }
}
