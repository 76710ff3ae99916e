/*
 * Defines company identifiers with explicit values, and Unknow at 0 is the default.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    using System.Runtime.CompilerServices;

    public enum CompanyName
    {
        Unknow = 0,
        ConST = 1,
        Telveria = 2
    }
}
