/*
 * Contract for routing a pressure switch to a channel on a board.
 */
namespace Cal2.Device.Interfaces.Pressure
{
    public interface IPressureSwitchOfSetChannel
    {
        bool SetChannel(int channel, int board);
    }
}
