/*
 * Bundles the controller, reference gauge, target pressure and timing for venting, with defaults
 * of 0 kPa, a 5000 ms timeout and a 100 ms period.
 */
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    public class PressureControllerVentArgs
    {
        /// <summary>
        /// A single shared object. Every new instance's VentPressure starts out referring to it.
        /// </summary>
        public static readonly Cal2.MetrologyBase.Pressure GAUGE_PRESSURE_ZERO = new Cal2.MetrologyBase.Pressure(0, PressureUnit.kPa.Name);

        public PressureControllerVentArgs()
        {
        }

        public IPressureController WorkingPressureController;
        public IPressureGauge WorkingReferencePressureGauge;

        public Cal2.MetrologyBase.Pressure VentPressure = GAUGE_PRESSURE_ZERO;
        public System.TimeSpan Timeout = System.TimeSpan.FromMilliseconds(5000);
        public System.TimeSpan Period = System.TimeSpan.FromMilliseconds(100);

    }
}
