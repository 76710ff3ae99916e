/*
 * Names two link platforms, numbered zero and one in declared order.
 */
namespace Selbera.Comm.Devices.AIR.Data
{
    public enum LinkPlatform
    {
        Telveria,
        ConST,
    }
}
