using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Threading;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    /// <summary>
    /// Checks whether a device answers ICMP echo requests.
    /// </summary>
    public static class PingHelper
    {
        /// <summary>
        /// Pings <paramref name="ipAddress"/> up to <paramref name="attempts"/> times, each with
        /// <paramref name="pingTimeout"/> ms, waiting <paramref name="retryInterval"/> ms between
        /// attempts and giving up once <paramref name="totalTimeout"/> ms have passed; true on the
        /// first reply.
        /// </summary>
        public static bool PingDevice(string ipAddress, int attempts, int pingTimeout, int retryInterval, int totalTimeout)
        {
            if (string.IsNullOrEmpty(ipAddress))
                return false;
            Stopwatch watch = Stopwatch.StartNew();
            using (Ping ping = new Ping())
            {
                for (int i = 0; i < attempts && watch.ElapsedMilliseconds < totalTimeout; i++)
                {
                    try
                    {
                        if (ping.Send(ipAddress, pingTimeout).Status == IPStatus.Success)
                            return true;
                    }
                    catch (PingException)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    if (i < attempts - 1)
                        Thread.Sleep(retryInterval);
                }
            }
            return false;
        }
    }
}
