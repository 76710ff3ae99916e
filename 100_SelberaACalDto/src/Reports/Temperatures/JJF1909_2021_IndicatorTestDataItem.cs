/*
 * Indicator item for the JJF1909_2021 model, listing pressure-filled thermometer final results per
 * set point.
 */
using Selbera.ACal.Dto.Data;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class JJF1909_2021_IndicatorTestDataItem : TemperatureIndicatorTestDataItemBase
    {
        public List<PressureFilledThermometerSetPointDataFinalResult> SetPointDatas { get; set; }
    }
}
