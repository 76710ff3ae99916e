/*
 * Declares a P25 variant with blowdown capability that matches only gas device models.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Pressure;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.MPC2;

namespace Cal2.Device.P25
{
	[ConfigurableDevice("3000")]

	public class P25Gas : P25Base, IPressureBlowdown
	{
		public override bool CheckDeviceMode(DeviceModel deviceModel)
		{
			// True for Gas and GasPressure2, 4, 8 and 20; every other model yields false.
			if (deviceModel == DeviceModel.Gas || deviceModel == DeviceModel.GasPressure2 || deviceModel == DeviceModel.GasPressure4 || deviceModel == DeviceModel.GasPressure8 || deviceModel == DeviceModel.GasPressure20)
			{
                return true;
			}
			return false;
		}
	}
}
