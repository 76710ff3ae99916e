/*
 * Converts a DewpointMeterTechnicalIndicator to its DTO property and back by copying just two
 * values, measuring range and accuracy. It uses no auto mapping and no range conversion.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.MetrologyBase.TechnicalIndicator;
using System;
using Selbera.ACal.Dto.References.Properties;
using Selbera.Domain;
using Selbera.ACal.Dto.References.Properties.Thermohygrometers;

namespace ACalAPIService.DtoConverters.References.Properties.Thermohygrometers
{
    /// <summary>
    /// 转换-露点仪技术指标属性
    /// </summary>
    [ReferencePropertyConvert("IDewpointMeter", StandardInstrumentPropertyType.DewpointMeterTechnicalIndicator)]
    public class DewpointMeterTechnicalIndicatorPropertyConverter : ReferencePropertyConverter
    {
        public override StandardInstrumentProperty Convert(global::Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var obj = acalti as DewpointMeterTechnicalIndicator;

            var dtoReference = new DewpointMeterTechnicalIndicatorProperty();
            // Only MeasureRangeInfo and AccuracyInfo are carried over; no other field of the
            // indicator reaches the DTO.
            dtoReference.MeasureRange = obj.MeasureRangeInfo;
            dtoReference.Accuracy = obj.AccuracyInfo;
            // Type tags the DTO so the reverse trip can find this converter through
            // Create(p.Type).
            dtoReference.Type = StandardInstrumentPropertyType.DewpointMeterTechnicalIndicator;

            return dtoReference;
        }


        public override global::Cal2.MetrologyBase.TechnicalIndicatorBase Convert(StandardInstrumentProperty dtoProp)
        {
            var dto = dtoProp as DewpointMeterTechnicalIndicatorProperty;
            var obj = new DewpointMeterTechnicalIndicator();
            // Set to the same interface ID as in the attribute, so that a device read back out
            // matches this converter again.
            obj.InterfaceID = "IDewpointMeter";
            obj.MeasureRangeInfo = dto.MeasureRange;
            obj.AccuracyInfo = dto.Accuracy;
            return obj;
        }
    }
}
