/*
 * Switch item for the JJF1909_2021 model, listing pressure-filled thermometer switch set-point
 * data.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Data;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class JJF1909_2021_SwitchTestDataItem : TemperatureSwitchTestDataItemBase
    {
        public List<PressureFilledThermometerSwitchSetPointData> SetPointDatas { get; set; }
    }
}
