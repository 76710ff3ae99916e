
/*
 * Enumerates connection kinds, numbered from Empty as 0 through D218 as 4.
 */
namespace Selbera.CommTool.ADATool
{
    public enum DeviceCommTypes : int
    {
        Empty,
        Serial,
        Web,
        USB,
        D218
    }
}
