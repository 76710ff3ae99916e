/*
 * Thermal-simulation temperature item holding general set points and a second list of current
 * points, each a PhysicalQuantity with an added temperature; its constructor sets Type to
 * ThermalSimulation.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Json.Converters;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Profiles.Temperatures
{
    /// <summary>
    /// AdditionTemperature is a plain double kept beside the PhysicalQuantity and is not part of
    /// it.
    /// </summary>
    public class ThermalSimulationCurrentTestPoint
    {
        /// <summary>
        /// 物理量参数
        /// </summary>
        public PhysicalQuantity Point { get; set; }

        /// <summary>
        /// 附加温度(℃)
        /// </summary>
        public double AdditionTemperature { get; set; }
    }

    [TemperatureTestItemTypeLocator(TemperatureCalibrationItemType.ThermalSimulation)]
    public class ThermalSimulationTestItem : TemperatureTestItem
    {
        public ThermalSimulationTestItem()
        {
            Type = TemperatureCalibrationItemType.ThermalSimulation;
        }

        public List<GeneralTemperatureTestPoint> SetPoints { get; set; }
        /// <summary>
        /// Both lists start null and are independent, and nothing pairs a current point with a set
        /// point.
        /// </summary>
        public List<ThermalSimulationCurrentTestPoint> CurrentPoints { get; set; }
    }
}
