/*
 * Holds per-channel readings and scan settings. DIReading keeps a channel's value list and unit,
 * and DIScanInfo pairs a count with an NPLC setting that default to 0 and Fast.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace Selbera.Comm.Devices.DAQ970A.Data
{
  public  class DIReading
    {
		public int ChannelIndex { get; set; }
		public List<double> Values { get; set; }
		public Domain.Unit Unit { get; set; }

		public double Value
		{
			get
			{
				// Value is the first reading, or NaN when the list is null or empty.
				if (Values != null && Values.Count > 0) return Values[0];
				else return double.NaN;
			}
		}

		public DIReading()
		{
			Values = new List<double>();
		}
	}

	public class DIScanInfo
	{
		public int Count
		{
			get { return _Count; }
			set { _Count = value; }
		}
		public NPLCType NPLC
		{
			get { return _NPLC; }
			set { _NPLC = value; }
		}
		private int _Count = 0;
		private NPLCType _NPLC = NPLCType.Fast;

		public DIScanInfo() { }
		public DIScanInfo(int count, NPLCType nplc)
		{
			Count = count; NPLC = nplc;
		}

	}

}
