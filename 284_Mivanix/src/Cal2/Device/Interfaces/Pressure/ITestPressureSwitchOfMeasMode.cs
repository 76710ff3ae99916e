/*
 * Switches pressure-switch measurement between single and dual switch modes.
 */
namespace Cal2.Device.Interfaces.Pressure
{
    public interface ITestPressureSwitchOfMeasMode
    {
        bool SetSingleSwitchMeasMode();

        bool SetDualSwitchMeasMode();
    }
}
