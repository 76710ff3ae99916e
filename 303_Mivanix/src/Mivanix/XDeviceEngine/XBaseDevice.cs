/*
 * Subclasses BaseDevice, adding only a constructor that forwards its settings to the base.
 */
using Selbera.Comm.Devices;
using Selbera.Comm.Core;

namespace Cal2.XDeviceEngine
{
    public class XBaseDevice : BaseDevice
    {
        public XBaseDevice(CommSettings settings)
            : base(settings)
        {
        }
        
    }
}
