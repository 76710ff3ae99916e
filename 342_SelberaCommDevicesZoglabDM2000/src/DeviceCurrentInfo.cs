using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.ZoglabDM2000
{
	/// <summary>
	/// 设备当前的信息（包含了温度、露点、湿度）
	/// </summary>
	public class DeviceCurrentInfo
	{
		/// <summary>
		/// 获取或设置<see cref="Selbera.Domain.Thermology.Temperature"/>类型的露点温度值
		/// </summary>
		public Temperature DewPointTemperature { get; set; }

		/// <summary>
		/// 获取或设置<see cref="Selbera.Domain.Thermology.Humidity"/>类型的（相对湿度）值
		/// </summary>
		public Humidity RelativeHumidity { get; set; }

		/// <summary>
		/// 获取或设置<see cref="Selbera.Domain.Thermology.Temperature"/>类型的当前（干球）温度值
		/// </summary>
		public Temperature CurrentTemperature { get; set; }
	}
}
