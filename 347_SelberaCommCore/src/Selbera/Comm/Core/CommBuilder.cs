using System;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Makes the client a settings object asks for.
    /// </summary>
    public static class CommBuilder
    {
        /// <summary>
        /// A serial, socket, USB or GPIB client for <paramref name="settings"/>; links with no
        /// transport on this host raise <see cref="NotSupportedException"/>.
        /// </summary>
        public static ICommClient CreateClient(CommSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");
            if (settings is SerialPortCommSettings)
                return new iSerialPortClient((SerialPortCommSettings)settings);
            if (settings is SocketCommSettings)
                return new iSocketClient((SocketCommSettings)settings);
            if (settings is GPIBCommSettings)
                return new GPIBClient((GPIBCommSettings)settings);
            if (settings is UsbCommSettings)
                return new iUsbClient((UsbCommSettings)settings);
            throw new NotSupportedException("No client for " + settings.WorkMode + " links.");
        }
    }
}
