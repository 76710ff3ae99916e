/*
 * Models a device reached over IP, a serial port or a given comm client. Every constructor hands
 * its connection details to the base class and then applies the same default settings and
 * identity. IsExist probes for the device with a fixed binary command.
 */
using System;
using System.Net;
using System.Linq;
using System.IO.Ports;

using Selbera.Comm.Core;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices
{
	[Serializable]
	public class Xenon1900 : BaseDevice
	{
		
		public Xenon1900(IPAddress ipAddress, int port, Boolean isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
		{
			ConstructDefaultInfo();
		}
		
		public Xenon1900(IPAddress ipAddress, int port) : base(ipAddress, port)
		{
			ConstructDefaultInfo();
		}
		
		public Xenon1900(String serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity)
		{
			ConstructDefaultInfo();
		}
		
		/// <summary>
		/// This serial-only constructor passes the same defaults that ConstructDefaultInfo records:
		/// 115200 baud, 8 data bits, two stop bits, no parity.
		/// </summary>
		public Xenon1900(String serialPortName) : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 115200, 8, StopBits.Two, Parity.None))
		{
			ConstructDefaultInfo();
		}

		public Xenon1900(CommSettings settings) : base(settings)
		{
			ConstructDefaultInfo();
		}

		public Xenon1900(ICommClient commInstance) : base(commInstance)
		{
			ConstructDefaultInfo();
		}

		/// <summary>
		/// This runs after the base constructor, so its assignments come last.
		/// </summary>
		private void ConstructDefaultInfo()
		{
			SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 115200, 8, StopBits.Two, Parity.None));
			Name = "Xenon1900";
			SN = String.Empty;
			Tag = new Object();
			Policy = new iPolicy();
		}
		
		/// <summary>
		/// The result is true only when Execute reports a correct result whose text contains "PAP".
		/// A failed execution or any other reply gives false.
		/// </summary>
		public override Boolean IsExist()
		{
			Byte[] command = new Byte[] { 0x16, 0x4D, 0x0D, 0x50, 0x41, 0x50, 0x5F, 0x41, 0x54, 0x2E };
			iResult result = Execute(new iBinaryCommand(command));
			if (result.IsCorrect)
			{
				if (result.GetResultString().Contains("PAP")) return true;
			}
			return false;
		}
	}
}
