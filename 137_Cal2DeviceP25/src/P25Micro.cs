/*
 * Declares a P25 pressure source with blowdown capability that reports air as its medium and
 * matches the Micro and Micro2 models.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.MPC2;

namespace Cal2.Device.P25
{
	[ConfigurableDevice("3000")]

	public class P25Micro : P25Base, IPressureSource, IPressureBlowdown
	{
		#region Implementation of IPressureSource
		string IPressureSource.WorkMedium
		{
			get { return WorkMediumHelper.Air; }
		}
		#endregion
		public override bool CheckDeviceMode(DeviceModel deviceModel)
		{
			// Micro and Micro2 return true; every other model, gas or liquid included, returns
			// false.
			if (deviceModel == DeviceModel.Micro || deviceModel == DeviceModel.Micro2)
			{
                return true;
			}
			return false;
		}
	}
}
