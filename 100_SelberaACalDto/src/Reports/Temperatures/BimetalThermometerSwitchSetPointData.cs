/*
 * Bimetal thermometer switch set-point data; every field comes from
 * TemperatureSwitchSetPointDataBase.
 */
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class BimetalThermometerSwitchSetPointData : TemperatureSwitchSetPointDataBase
    {
    }
}
