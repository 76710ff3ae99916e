/*
 * Declares switching a 24 V supply on or off, returning a success flag.
 */
using Cal2.Device.Interfaces.Base;

namespace Cal2.Device.Interfaces.Electrics
{
    public interface I24VPower
    {
        bool Open24V(bool open);
    }
}
