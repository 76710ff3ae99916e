/*
 * Switch item for the JJF1908_2021 model, listing bimetal switch set-point data; the list starts
 * null.
 */
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports.TestItem;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class JJF1908_2021_SwitchTestDataItem : TemperatureSwitchTestDataItemBase
    {
        public List<BimetalThermometerSwitchSetPointData> SetPointDatas { get; set; }
    }
}
