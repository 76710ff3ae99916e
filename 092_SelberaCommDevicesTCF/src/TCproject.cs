/*
 * Defines four project positions numbered 1 to 4, and with no zero member, default(TCproject) has
 * no name.
 */
namespace Selbera.Comm.Devices.TCF
{
    using System.Runtime.CompilerServices;

    public enum TCproject
    {
        Left = 1,
        Middle = 2,
        Right = 3,
        Ext = 4,
    }
}
