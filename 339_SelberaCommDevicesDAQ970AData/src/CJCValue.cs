/*
 * Holds one channel's temperature value; its Unit is fixed to Thermology TemperatureUnit.C.
 */
using System.Xml.Serialization;
namespace Selbera.Comm.Devices.DAQ970A.Data
{
	public class CJCValue
	{
		public int ChannelIndex { get; set; }
		public double TemperatureValue { get; set; }
		
		public Domain.Unit Unit { get { return Domain.Thermology.TemperatureUnit.C; } }
	}
}
