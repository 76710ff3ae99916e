using System;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// A pressure module of the DPS series. It speaks ConST on the link of the controller or gauge it sits
    /// in, at the address the owner gives it (<see cref="ConSTBaseDevice.Address"/>).
    /// </summary>
    [Serializable]
    public class DPSBase : ConSTBaseDevice
    {
        /// <summary>
        /// A module reached through the link of its owner.
        /// </summary>
        public DPSBase(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
