using System;

namespace Selbera.IO.USB
{
    /// <summary>
    /// Data has come in from a USB device; the sender is the <see cref="USBDevice"/>, from which
    /// the data is read.
    /// </summary>
    public class USBDataReceivedEventArgs : EventArgs
    {
    }
}
