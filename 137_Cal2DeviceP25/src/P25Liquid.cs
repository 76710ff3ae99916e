/*
 * Declares a P25 pressure source that reports oil as its medium, supports zero waiting, and
 * matches only the Liquid model.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Pressure;
using Cal2.DomainModel;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.MPC2;

namespace Cal2.Device.P25
{
	[ConfigurableDevice("3000")]

	public class P25Liquid : P25Base, IPressureSource, IWaitZero
	{
		#region Implementation of IPressureSource
		/// <summary>
		/// Explicit implementation, so WorkMedium is reachable only through an IPressureSource
		/// reference.
		/// </summary>
		string IPressureSource.WorkMedium
		{
			get { return WorkMediumHelper.Oil; }
		}
		#endregion
		public override bool CheckDeviceMode(DeviceModel deviceModel)
		{
			if (deviceModel == DeviceModel.Liquid)
			{
                return true;
			}
			return false;
		}
	}
}
