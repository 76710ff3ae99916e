/*
 * Lists serial port server types; HUTOME is the only member, with value 1.
 */
namespace Cal2.Device.Base
{
    public enum SerialPortServerType
    {
        HUTOME = 1
    }
}
