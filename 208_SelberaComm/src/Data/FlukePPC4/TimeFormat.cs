/*
 * Names the 12-hour and 24-hour time formats, with -1 for unknown.
 */
namespace Selbera.Comm.Data.FlukePPC4
{
    [System.Serializable()]
    public enum TimeFormat
    {
        UnKnown = -1,
        H12 = 0,
        H24 = 1
    }
}
