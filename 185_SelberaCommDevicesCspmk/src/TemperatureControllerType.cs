/*
 * Byte codes for kinds of temperature controller; 0x01 has no member.
 */
namespace Selbera.Comm.Devices.Cspmk {
    public enum TemperatureControllerType : byte {
        None = 0x00,
        WaterBath = 0x02,
        OilBath = 0x03,
        Furnace = 0x04,
    }
}
