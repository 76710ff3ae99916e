/*
 * Converts a pressure gauge's numeric accuracy specification between Cal2 ReferenceAccuracy and
 * the PressureGaugeObjectProperty DTO. It carries the range, the uncertainty, the display digits,
 * and a list of segment accuracy items; each item has a range plus full-span, reading and constant
 * terms. The DTO-to-Cal2 direction accepts the items in three forms: typed Items, a JArray in
 * Accuracy.Value, or JSON text in Accuracy.Value.
 */
using Newtonsoft.Json.Linq;
using Selbera.ACal.Dto.Data;
using System;
using System.Collections.Generic;

namespace ACalAPIService.DtoConverters.References.Properties.Pressures
{
    /// <summary>
    /// The attribute keys on a literal indicator ID rather than an InterfaceList name, and the
    /// reverse Convert writes the same literal into InterfaceID.
    /// </summary>
    [Attributes.ReferencePropertyConvert("NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY", Selbera.ACal.Dto.References.Properties.StandardInstrumentPropertyType.PressureGauge_Object)]
    public class PressureGaugeObjectPropertyConverter : ReferencePropertyConverter
    {
        public override Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty Convert(Cal2.MetrologyBase.TechnicalIndicatorBase acalti)
        {
            var mREfX = acalti as Cal2.MetrologyBase.Accuracy.ReferenceAccuracy;
            var mDtoRefX = new Selbera.ACal.Dto.References.Properties.Pressures.PressureGaugeObjectProperty();
            mDtoRefX.Range = new Selbera.ACal.Dto.PhysicalQuantityRange(mREfX.InsRange.Down.P, mREfX.InsRange.Up.P, Selbera.ACal.Dto.Unit.Parse(mREfX.InsRange.Unit.Name));
            mDtoRefX.Uncertainty = new Selbera.ACal.Dto.PhysicalQuantity(mREfX.Uncertainty.P, Selbera.ACal.Dto.Unit.Parse(mREfX.Uncertainty.Unit.Name));
            mDtoRefX.DisplayDigits = mREfX.DisplayDigits;

            // This direction always fills the typed Items, never Accuracy.Value.
            mDtoRefX.Accuracy = new SegmentFullSpanAndReadingAccuracy();
            var tempItems = new List<FullSpanAndReadingTolerance>();
            // Each Cal2 segment maps field by field: PercentRange to FullSpan, PercentReading to
            // Reading and FixedValue to Constant, while RangeMin, RangeMax and the unit string
            // form the DTO range.
            foreach (var tt in mREfX.AccuracyItems)
            {
                var t = new FullSpanAndReadingTolerance() { Range = new Selbera.ACal.Dto.PhysicalQuantityRange(tt.RangeMin, tt.RangeMax, Selbera.ACal.Dto.Unit.Parse(tt.Unit)), FullSpan = tt.PercentRange, Reading = tt.PercentReading, Constant = tt.FixedValue };
                tempItems.Add(t);
            }
            mDtoRefX.Accuracy.Items = tempItems;

            return mDtoRefX;
        }

        public override Cal2.MetrologyBase.TechnicalIndicatorBase Convert(Selbera.ACal.Dto.References.Properties.StandardInstrumentProperty dtoProp)
        {
            var mDtProp = dtoProp as Selbera.ACal.Dto.References.Properties.Pressures.PressureGaugeObjectProperty;
            var mx = new Cal2.MetrologyBase.Accuracy.ReferenceAccuracy();
            mx.InterfaceID = "NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY";

            mx.InsRange = new Cal2.MetrologyBase.PressureRange(mDtProp.Range.LowerValue, mDtProp.Range.UpperValue, mDtProp.Range.Unit.Display);
            mx.Uncertainty = new Cal2.MetrologyBase.Pressure(mDtProp.Uncertainty.Value, mDtProp.Uncertainty.Unit.Display);
            mx.DisplayDigits = mDtProp.DisplayDigits;

            mx.AccuracyItems = new System.Collections.ObjectModel.ObservableCollection<Cal2.MetrologyBase.SegmentAccuracyItem>();
            
            //转换Accuracy
            List<FullSpanAndReadingTolerance> temps = null;
            // Typed Items take precedence; Accuracy.Value is inspected only when Items is null.
            if (mDtProp.Accuracy?.Items != null)
            {
                //若为SegmentFullSpanAndReadingAccuracy
                temps = mDtProp.Accuracy.Items;
            }

            //如果失败，则尝试转换成JArray
            if (temps == null)
            {
                // Any exception here, such as a null Accuracy or Value or text that is not a
                // tolerance list, is swallowed and leaves temps null, so AccuracyItems stays the
                // empty collection created above.
                try
                {
                    // A JArray held in Value is mapped straight to the tolerance list with
                    // ToObject.
                    var tempJson = mDtProp.Accuracy.Value as JArray;
                    if (tempJson != null)
                    {
                        temps = tempJson.ToObject<List<FullSpanAndReadingTolerance>>();
                    }
                    else
                    {
                        //否则转换为String
                        var tempJsonString = mDtProp.Accuracy.Value.ToString();
                        // Carriage returns and line feeds are removed before the text is
                        // deserialized as a list of tolerances.
                        tempJsonString = tempJsonString.Replace("\r", "").Replace("\n", "");
                        temps = Newtonsoft.Json.JsonConvert.DeserializeObject<List<FullSpanAndReadingTolerance>>(tempJsonString);
                    }
                }
                catch (Exception)
                {
                    //失败不处理直接返回
                }
            }

            // When every parse attempt yielded nothing, the result has no accuracy items but keeps
            // its range, uncertainty and digits.
            if (temps != null)
            {
                foreach (var t in temps)
                {
                    // Rows with an empty range are skipped. Constant is carried back as the
                    // fixed value, after reading and full span.
                    if (t.Range.IsEmpty())
                    {
                        //若数量级为空，则不解析
                    }
                    else
                        mx.AccuracyItems.Add(new Cal2.MetrologyBase.SegmentAccuracyItem(t.Range.LowerValue, t.Range.UpperValue, t.Reading, t.FullSpan, t.Constant, t.Range.Unit.Display));
                }
            }

            return mx;
        }
    }
}
