/*
 * Defines two positions valued by declaration order, DTM_Left as 0 and DTM_Right as 1, so
 * reordering them changes the stored values.
 */
namespace Selbera.Comm.Devices.TCF
{
    using System.Runtime.CompilerServices;

    public enum DTMPosion
    {
        DTM_Left,
        DTM_Right
    }
}
