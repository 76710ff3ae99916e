/*
 * Turns the buzzer on or off and returns a bool.
 */
namespace Cal2.Device.Interfaces.Others
{
   public interface IBuzzer
    {
       bool SetBuzzerState(bool isOpen);
    }
}
