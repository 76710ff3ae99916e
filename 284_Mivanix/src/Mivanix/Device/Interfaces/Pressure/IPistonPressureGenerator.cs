/*
 * A piston pressure generator whose only call is a vent.
 */
namespace Cal2.Device.Interfaces.Pressure
{
    public interface IPistonPressureGenerator
    {
        bool Vent();
    }
}
