/*
 * Indicator item for the JJG130_2011 model, listing glass-liquid thermometer final results per set
 * point.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class JJG130_2011_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        public List<GlassLiquidThermometerSetPointDataFinalResult> SetPointDatas { get; set; }
    }
}
