/*
 * Drives a single-channel temperature and humidity meter through SCPIBaseDevice, over Ethernet, a
 * serial port or given CommSettings. Every constructor ends with ConstructDefaultInfo, so each
 * transport gets the same name, command postfix and policy. Each query sends a text command with
 * Execute and parses the reply text. A failed exchange is reported as Fault0000, and a reply
 * without "OK!" as Fault2001.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Selbera.Comm.Commander;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.ZoglabDM2000
{
	/// <summary>
	/// 温湿度计（DM2000）
	/// </summary>
	public class LorranoDM2000 : SCPIBaseDevice
	{
		/// <summary>
		/// 采用以太网通讯构造温湿度计,<see cref="Selbera.Comm.Devices.ZoglabDM2000.LorranoDM2000"/>的新实例
		/// </summary>
		/// <param name="ipAddress">将假定为目标设备的 IP 地址</param>
		/// <param name="port">将假定为目标设备的端口号</param>
		/// <param name="isConnectionOriented">为目标设备的通讯方式</param>
		public LorranoDM2000(IPAddress ipAddress, int port, bool isConnectionOriented)
			: base(ipAddress, port, isConnectionOriented)
		{
			this.ConstructDefaultInfo();
		}

		/// <summary>
		/// 采用以太网通讯构造温湿度计,<see cref="Selbera.Comm.Devices.ZoglabDM2000.LorranoDM2000"/>的新实例
		/// </summary>
		/// <param name="ipAddress">将假定为目标设备的 IP 地址</param>
		/// <param name="port">将假定为目标设备的端口号</param>
		public LorranoDM2000(IPAddress ipAddress, int port)
			: base(ipAddress, port)
		{
			this.ConstructDefaultInfo();
		}

		/// <summary>
		/// 采用串口通讯构造温湿度计,<see cref="Selbera.Comm.Devices.ZoglabDM2000.LorranoDM2000"/>的新实例
		/// </summary>
		/// <param name="serialPortName">串口名，如COM0</param>
		/// <param name="baudrate">波特率(如9600)</param> 
		/// <param name="databits">数据位(如8)</param>
		/// <param name="stopBits">停止位</param>
		/// <param name="parity">校验位</param>
		public LorranoDM2000(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
			: base(serialPortName, baudrate, databits, stopBits, parity)
		{
			this.ConstructDefaultInfo();
		}

		/// <summary>
		/// 采用串口通讯构造温湿度计,<see cref="Selbera.Comm.Devices.ZoglabDM2000.LorranoDM2000"/>的新实例(默认的参数为：19200,N,8,1)
		/// </summary>
		/// <param name="serialPortName">串口名，如COM0</param>
		public LorranoDM2000(string serialPortName)
			: base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 19200, 8, StopBits.One, Parity.None))
		{
			this.ConstructDefaultInfo();
		}

		/// <summary>
		/// 用指定的通讯参数构造仪器,<see cref="Selbera.Comm.Devices.ZoglabDM2000.LorranoDM2000"/>的新实例
		/// </summary>
		/// <param name="settings">通讯参数</param>
		public LorranoDM2000(CommSettings settings)
			: base(settings)
		{
			this.ConstructDefaultInfo();
		}

		/// <summary>
		/// Runs at the end of every constructor, after the base constructor has built the
		/// connection.
		/// </summary>
		private void ConstructDefaultInfo()
		{
			//必须设置的参数
			this.Name = "LorranoDM2000";
			this.SN = string.Empty;
			this.Tag = new object();

			this.CmdPostfixs = new char[] { '\r', '\n' };
			this.Policy = new iPolicy(2000, 1000, 3);
		}

		/// <summary>
		/// True only when the exchange succeeds and the reply text contains "OK!". A failed
		/// exchange or any other reply gives false.
		/// </summary>
		public override bool IsExist()
		{
			iResult res = this.Execute("AT*TakeInfo");
			if (res.IsCorrect)
			{
				string resStr = res.GetResultString();
				if (resStr.Contains("OK!"))
				{
					return true;
				}
			}
			return false;
		}

		///<summary><![CDATA[
		///  得到设备是否是多通道集合的信息。
		///]]></summary>
		///<value><![CDATA[
		///Boolean类型，
		///true：多通道集合；false：单通道
		///]]></value>
		public bool IsMultiChannel
		{
			get
			{
				// Always false; the meter reports a single channel.
				return false;
			}
		}

		/// <summary>
		/// 获取当前温度
		/// </summary>
		/// <returns></returns>
		public iResponse<Temperature> GetTemperature()
		{
			iResult res = this.Execute("AT*ReadSensor");
			if (res.IsCorrect)
			{
				string resStr = res.GetResultString();

				Temperature temp;
				if (!string.IsNullOrEmpty(resStr) && resStr.Contains("OK!"))
				{
					// Without RemoveEmptyEntries, each CR LF pair leaves an empty entry. For
					// example, "a\r\nb\r\nc\r\nd" splits to a, "", b, "", c, "", d, so index 6 is
					// the fourth text line.
					string[] resArrItem = resStr.Split(new char[] { '\r', '\n' });

					temp = new Temperature();
					if (resArrItem.Length > 6)
					{
						string info = resArrItem[6];
						string[] infoArr2 = info.Split(new char[] { ':' });
						// Exactly four colon-separated fields are required. In GetCurrentData,
						// fields 1 to 3 are read as temperature, dew point and humidity.
						if (infoArr2.Length == 4)
						{
							// Keeps the text before the ℃ sign, so " 23.5℃" yields " 23.5".
							// NumberStyles.Float accepts the leading space.
							string t2 = infoArr2[1].Split(new char[] { '℃' })[0];
							// The text is parsed with the invariant culture; malformed text is
							// reported as a faulty reply.
							double value;
							if (!double.TryParse(t2, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
							{
								return new iResponse<Temperature>(new List<iResult> { res }, iErrorCode.Fault2001);
							}
							temp = new Temperature(value, TemperatureUnit.C);
						}
					}

					return new iResponse<Temperature>(new List<iResult> { res }, temp);
				}
				else
				{
					// The exchange succeeded but the reply was empty or lacked "OK!".
					return new iResponse<Temperature>(new List<iResult> { res }, iErrorCode.Fault2001);
				}
			}
			else
			{
				// The exchange itself was not correct, so the reply text is not examined.
				return new iResponse<Temperature>(new List<iResult> { res }, iErrorCode.Fault0000);
			}
		}


		/// <summary>
		/// 获取当前温度、湿度、露点
		/// </summary>
		/// <returns></returns>
		public iResponse<DeviceCurrentInfo> GetCurrentData()
		{
			iResult res = this.Execute("AT*ReadSensor");
			if (res.IsCorrect)
			{
				string resStr = res.GetResultString();

				DeviceCurrentInfo info;
				if (!string.IsNullOrEmpty(resStr) && resStr.Contains("OK!"))
				{
					// The reply is split the same way as in GetTemperature, so index 6 names the
					// same line.
					string[] resArrItem = resStr.Split(new char[] { '\r', '\n' });

					info = new DeviceCurrentInfo();
					if (resArrItem.Length > 6)
					{
						string resInfo = resArrItem[6];
						string[] infoArr2 = resInfo.Split(new char[] { ':' });
						if (infoArr2.Length == 4)
						{
							string t1 = infoArr2[1].Split(new char[] { '℃' })[0];
							string t2 = infoArr2[2].Split(new char[] { '℃' })[0];
							// Humidity keeps the text before the '%' sign, just as the
							// temperatures keep the text before '℃'.
							string h = infoArr2[3].Split(new char[] { '%' })[0];

							// double.Parse throws FormatException on malformed text, whereas
							// GetTemperature returns Fault2001 in that case.
							info.CurrentTemperature = new Temperature(double.Parse(t1, CultureInfo.InvariantCulture), TemperatureUnit.C);
							info.DewPointTemperature = new Temperature(double.Parse(t2, CultureInfo.InvariantCulture), TemperatureUnit.C);
							info.RelativeHumidity = new Humidity(double.Parse(h, CultureInfo.InvariantCulture), HumidityUnit.RH);
						}
					}

					// If the line layout does not match, info is still returned with its three
					// properties left unset.
					return new iResponse<DeviceCurrentInfo>(new List<iResult> { res }, info);
				}
				else
				{
					return new iResponse<DeviceCurrentInfo>(new List<iResult> { res }, iErrorCode.Fault2001);
				}
			}
			else
			{
				return new iResponse<DeviceCurrentInfo>(new List<iResult> { res }, iErrorCode.Fault0000);
			}
		}
	}
}
