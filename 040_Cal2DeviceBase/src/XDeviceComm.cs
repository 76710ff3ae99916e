/*
 * Exposes BaseDevice, built from the given CommSettings, as IDisposable, so Dispose, for example
 * at the end of a using block, calls the inherited Close.
 */
using System;

using Selbera.Comm.Core;
using Selbera.Comm.Devices;


namespace Cal2.Device.Base
{
    public class XDeviceComm : BaseDevice, IDisposable
    {
        public XDeviceComm(CommSettings settings)
            : base(settings)
        {

        }
        #region IDisposable Members

        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
