/*
 * Defines two write modes valued by declaration order, APPend as 0 and TRUNcate as 1.
 */
namespace Selbera.Comm.Devices.TCF
{
    using System.Runtime.CompilerServices;

    public enum FileWriteType
    {
        APPend,
        TRUNcate
    }
}
