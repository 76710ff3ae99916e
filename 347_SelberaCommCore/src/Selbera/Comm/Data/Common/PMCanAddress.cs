using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The addresses a pressure module answers at on the link of the calibrator it is plugged
    /// into.
    /// </summary>
    [Serializable]
    public enum PMCanAddress : byte
    {
        /// <summary>
        /// Stands for an address the code base does not give: 255, the ConST address that any
        /// device answers (<see cref="Devices.ConSTBaseDevice.Address"/>).
        /// </summary>
        NotKnown = 255,
        /// <summary>
        /// The external module of a calibrator (DPC, APC). Its own number is not known from the
        /// code, so it is <see cref="NotKnown"/>.
        /// </summary>
        CAL = NotKnown,
    }
}
