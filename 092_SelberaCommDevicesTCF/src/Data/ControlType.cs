/*
 * Defines two control types, INT as 0 and the default, and Ext as 1.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    using System.Runtime.CompilerServices;

    public enum ControlType
    {
        INT = 0,
        Ext = 1
    }
}
