/*
 * Kinds of lab device unique number; Null is -1, so DeviceNo starts at 0.
 */
namespace UserPlugsBase
{
    public enum LabDeviceUniqueNumberType
    {
        Null = -1,
        DeviceNo,
        LabDeviceNo
    }
}
