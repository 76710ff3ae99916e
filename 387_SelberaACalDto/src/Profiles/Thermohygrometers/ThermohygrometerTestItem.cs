using System.Collections.Generic;
using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Profiles.Thermohygrometers
{
    /// <summary>
    /// One test item of a thermohygrometer profile (indication, repeatability, ...) with its set
    /// points.
    /// </summary>
    public class ThermohygrometerTestItem
    {
        public ThermohygrometerCalibrationItemType Type { get; set; }

        public string TypeName { get; set; }

        public bool IsEnabled { get; set; }

        public int Cycles { get; set; }

        public List<ThermohygrometerTestPoint> SetPoints { get; set; }
    }
}
