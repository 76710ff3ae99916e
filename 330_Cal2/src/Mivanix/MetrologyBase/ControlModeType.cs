/*
 * Distinguishes automatic, manual and error control modes, numbered 0 to 2.
 */
namespace Cal2.MetrologyBase
{
    public enum ControlModeType
    {
        Auto,
        Manual,
        Err
    }
}
