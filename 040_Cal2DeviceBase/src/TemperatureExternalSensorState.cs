/*
 * Plain data holder for three independent flags about an external temperature sensor. The
 * parameterless constructor leaves all three false; the other sets them in argument order.
 */
namespace Cal2.Device.Base
{
    public class TemperatureExternalSensorState
    {
        public bool Online { get; set; }
        public bool IsSmart { get; set; }
        public bool Enable { get; set; }
        public TemperatureExternalSensorState()
        {
        }
        public TemperatureExternalSensorState(bool online, bool isSmart, bool enable)
        {
            Online = online;
            IsSmart = isSmart;
            Enable = enable;
        }
    }
}
