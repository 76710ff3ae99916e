/*
 * Numeric codes for two A11 device kinds and four A11 data kinds, each stored as a 16-bit unsigned
 * value.
 */
namespace Selbera.Comm.Data.QYP100WX
{
    public enum A11DeviceType : ushort
    {
        Coordinator       = 0x1F10,
        WirelessPressure  = 0x0002
    }

    public enum A11DataType : ushort
    {
        CommonData             = 0x0000,
        ParamData              = 0x0010,
        CommonResponse         = 0x0100,
        ParamResponse          = 0x0101
    }
}
