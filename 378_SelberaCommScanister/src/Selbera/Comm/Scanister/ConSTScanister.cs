using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;

namespace Selbera.Comm.Scanister
{
    /// <summary>
    /// Finds which ConST instrument answers on a channel: it reads the instrument's version
    /// ("OVER", the ConST version query the drivers use) over a connection of its own.
    /// </summary>
    public static class ConSTScanister
    {
        /// <summary>
        /// Returns the version of the instrument on the channel of <paramref name="settings"/>, or
        /// <see cref="iVersion.Empty"/> when the channel does not open or nothing answers.
        /// </summary>
        public static iVersion Scan(CommSettings settings)
        {
            string command = "OVER";
            ConSTBaseDevice device = new ConSTBaseDevice(settings);
            try
            {
                if (!device.Open())
                    return iVersion.Empty;
                iResult result = device.Execute(RWMark.Read, command);
                string response;
                iErrorCode errorCode;
                if (device.AnalyseResult(out response, out errorCode, result, command, 4, 3))
                    return iAnalyzer.SELVENOVersionToiVersion(response);
                return iVersion.Empty;
            }
            finally
            {
                device.Close();
            }
        }
    }
}
