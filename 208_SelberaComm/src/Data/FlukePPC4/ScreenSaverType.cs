/*
 * Names the screen saver types, pressure or factory; -1 means unknown.
 */
namespace Selbera.Comm.Data.FlukePPC4
{

    [System.Serializable()]
    public enum ScreenSaverType
    {
        UnKnown = -1,
        Pressure = 0,
        Factory = 1
    }
}
