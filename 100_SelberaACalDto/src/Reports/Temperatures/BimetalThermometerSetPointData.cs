/*
 * Bimetal thermometer set-point data; adds nothing to ThermometerSetPointDataBase.
 */
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports.Temperatures;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public class BimetalThermometerSetPointData : ThermometerSetPointDataBase
    {
    }
}
