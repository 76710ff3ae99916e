/*
 * Switches a light on or off and returns whether it succeeded.
 */
namespace Cal2.Device.Interfaces.Thermohygrometer
{
    public interface ILight
    {
        bool SetLightState(bool isOn);
    }
}
