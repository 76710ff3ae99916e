/*
 * Switch state of ON or OFF, with None as the default value.
 */
namespace Cal2.MetrologyBase
{
    public enum SwitchStatus
    {
        None, ON,OFF
    }
}
