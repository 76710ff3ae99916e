/*
 * Channel identifiers A = 1 and B = 2; CPG2500 holds A as a constant.
 */
namespace Selbera.Comm.Devices.MensorCPG2500
{
    public enum ChannelType
    {
        A = 1,
        B = 2,
    }
}
