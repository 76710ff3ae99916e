/*
 * Module categories stored as byte values, with Unknown as the zero default; InformationAboutHost
 * at 10 follows the module numbers.
 */
namespace Selbera.Comm.Devices.DAQ970A.Data
{
    public enum ModuleCategory : byte
    {
        Unknown = 0,
        DAQM900A = 1,
        DAQM901A = 2,
        DAQM902A = 3,
        DAQM903A = 4,
        DAQM904A = 5,
        DAQM905A = 6,
        DAQM907A = 7,
        DAQM908A = 8,
        DAQM909A = 9,
        InformationAboutHost = 10,
        /// <summary>Same as <see cref="DAQM901A"/>.</summary>
        DAQM901A0 = DAQM901A,
    }
}
