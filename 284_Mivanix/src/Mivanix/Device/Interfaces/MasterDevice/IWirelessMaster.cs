/*
 * A wireless master solution device: an existence check, reading and setting an integer channel,
 * setting the short address, and listing devices as strings.
 */
using System.Collections.Generic;
using Cal2.Device.Interfaces.Base;

namespace Cal2.Device.Interfaces.MasterDevice
{
   public interface IWirelessMaster: ISolutionDevice
   {
       bool WMDIsExist();
       int WMDReadChannel();
       bool WMDSetChannel(int channel);
       bool WMDSetShortAddress();
       List<string> WMDGetDevices();
   }
}
