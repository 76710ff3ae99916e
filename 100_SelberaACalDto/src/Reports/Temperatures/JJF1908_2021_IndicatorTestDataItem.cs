/*
 * Indicator item for the JJF1908_2021 model, holding bimetal per-set-point final results in a list
 * that starts null.
 */
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports.TestItem;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class JJF1908_2021_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        public List<BimetalThermometerSetPointDataFinalResult> SetPointDatas { get; set; }
    }
}
