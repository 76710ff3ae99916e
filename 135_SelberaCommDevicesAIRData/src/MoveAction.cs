/*
 * Three move commands: Stop is zero, followed by Bottom and Top.
 */
namespace Selbera.Comm.Devices.AIR.Data
{
    public enum MoveAction
    {
        Stop,
        Bottom,
        Top,
    }
}
