using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// All of a gauge's multi-temperature pressure calibration: A/D data, range setting, the
    /// pressure and temperature orders and the coefficient matrix ((PressurePow + 1) *
    /// (TemperaturePow + 1) values, as read).
    /// </summary>
    [Serializable]
    public class AllPressureCalData_AD_RS_MT
    {
        public AllPressureCalData_AD_RS_MT(ADData ad, RangeSettingData rangeSetting, int pressurePow, int temperaturePow, string[] coeArray)
        {
            AD = ad;
            RangeSetting = rangeSetting;
            PressurePow = pressurePow;
            TemperaturePow = temperaturePow;
            CoeArray = coeArray;
        }

        public ADData AD { get; private set; }

        public RangeSettingData RangeSetting { get; private set; }

        public int PressurePow { get; private set; }

        public int TemperaturePow { get; private set; }

        public string[] CoeArray { get; private set; }
    }
}
