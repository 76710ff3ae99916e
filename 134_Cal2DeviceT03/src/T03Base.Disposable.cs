/*
 * Explicit IDisposable.Dispose for T03Base, which only disposes the CommInstance held in
 * _DeviceCommInstance.
 */
using Cal2.Device.Interfaces.Base;
using System;
using Selbera.Comm.Devices;

namespace Cal2.Device.T03
{
    public partial class T03Base:IDisposable
    {
        /// <summary>
        /// Dispose device
        /// </summary>
        void IDisposable.Dispose()
        {
            _DeviceCommInstance.CommInstance.Dispose();
        }
    }
}
