/*
 * Converts any TTechnicalIndicatorBase to a plain TemperaturesPropertyBase DTO, and converts that
 * DTO back into a TGaugeTechnicalIndicator. This covers the generic temperature gauge case.
 */
using System;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.References.Properties;
using Cal2.MetrologyBase.TechnicalIndicator;
using Selbera.ACal.Dto.References.Properties.Temperatures;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures;

namespace ACalAPIService.DtoConverters.References.Properties.Temperatures
{
    [ReferencePropertyConvert("ITemperatureGauge", StandardInstrumentPropertyType.TemperatureBaseIndicator)]
    public class TemperatureBaseIndicatorPropertyConverter : ReferencePropertyConverter
    {
        public override StandardInstrumentProperty Convert(global::Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            // Casts to the common temperature base type that CommonReferencePropertyConverter
            // requires, so any temperature indicator can pass through here.
            var obj = acalti as TTechnicalIndicatorBase;
            var dtoReference = new TemperaturesPropertyBase();
            CommonReferencePropertyConverter(obj, dtoReference);
            dtoReference.Type = StandardInstrumentPropertyType.TemperatureBaseIndicator;
            return dtoReference;
        }


        public override global::Cal2.MetrologyBase.TechnicalIndicatorBase Convert(StandardInstrumentProperty dtoProp)
        {
            var dto = dtoProp as TemperaturesPropertyBase;
            TTechnicalIndicatorBase obj = new TGaugeTechnicalIndicator();
            // Sets the interface ID to the key in this class's attribute, so that GetDtoObject
            // later finds this converter for the resulting indicator.
            obj.InterfaceID = "ITemperatureGauge";
            PropertyAutoMapping.AutoMappingV2(dto, obj);
            // The range is rebuilt from the DTO's lower and upper values, with the unit parsed
            // from its display text.
            obj.Range = new TemperatureRange(dto.Range.LowerValue, dto.Range.UpperValue, Selbera.Domain.Unit.Parse(dto.Range.Unit.Display));
            return obj;
        }
    }
}
