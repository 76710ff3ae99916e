/*
 * Adds Profibus calls to IFieldbusTransmitter: an enabled check, plus reading and displaying a
 * process value chosen by an integer type ID.
 */
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Electrics
{
    public interface IProfibusTransmitter : IFieldbusTransmitter
    {
        bool IsProfibusEnabled();
        PhysicalQuantity GetProfibusProcessValue(int profibusProcessTypeID);
        bool SetProfibusProcessDisplay(int profibusProcessTypeID);
    }
}
