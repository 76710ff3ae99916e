/*
 * Drives a pressure controller over a text command protocol. Each public method builds one command
 * string, sends it through the inherited execute helpers, and turns the reply into a typed
 * iResponse. Most getters pass an AnalyseReturnValueHandler delegate that splits and parses the
 * reply text, and setters go through OnExecuteCheckError. The range, target and module-info
 * readers instead run their own loop of Execute and AnalyseResult. That loop retries up to
 * RetryCount extra times, sleeps RetryTimeSpan between attempts and keeps every raw result. Module
 * passthrough commands switch the shared IsSupportECHO flag off before sending and back on inside
 * their handler, and the lazily built FW_ properties reuse this instance's CommInstance for
 * sub-module devices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ProtoBuf;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.MPC2;
using Selbera.Comm.Devices.MPC2.Models;
using Selbera.Comm.Data.Fluke7050;
using Selbera.Comm.Devices.MPC2.PB;
using Selbera.Comm.Devices.MPC2.Enums;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Models = Selbera.Comm.Devices.MPC2.Models;
using PressureType = Selbera.Comm.Data.Common.PressureType;
using SwitchValue = Selbera.Comm.Data.Common.SwitchValue;

namespace Selbera.Comm.Devices
{
	/// <summary>
	/// Every constructor hands its transport to the base class and then calls ConstructDefaultInfo,
	/// so the defaults set there replace whatever the base set up.
	/// </summary>
	public class MPC2Base : SCPI_ECHO_BaseDevice
	{
		/// <summary>
		/// 实例化一个新的设备通信流程对象。 
		/// </summary>
		public MPC2Base( IPAddress ipAddress, int port, bool isConnectionOriented )
            : base( ipAddress, port, isConnectionOriented )
		{
			ConstructDefaultInfo( );
		}

		/// <summary>
		/// 实例化一个新的设备通信流程对象。 
		/// </summary>
		public MPC2Base( IPAddress ipAddress, int port )
            : base( ipAddress, port )
		{
			ConstructDefaultInfo( );
		}

		/// <summary>
		/// 实例化一个新的设备通信流程对象。 
		/// </summary>
		public MPC2Base( String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity )
            : base( serialPortName, baudrate, databits, stopBits, parity )
		{
			ConstructDefaultInfo( );
		}

		/// <summary>
		/// 实例化一个新的设备通信流程对象。 
		/// </summary>
		public MPC2Base( String serialPortName )
            : base( serialPortName, new DefaultDeviceCommSettings( true, true, true, 9600, 8, StopBits.Two, Parity.None ) )
		{
			// The serial-port-name constructor already passes the same 9600-baud, 8-bit,
			// two-stop-bit, no-parity settings to the base; ConstructDefaultInfo stores them again
			// as the default settings.
			ConstructDefaultInfo( );
		}

		/// <summary>
		/// 实例化一个新的设备通信流程对象。 
		/// </summary>
		public MPC2Base( CommSettings settings )
            : base( settings )
		{
			ConstructDefaultInfo( );
		}

		/// <summary>
		/// 实例化一个新的设备通信流程对象。 
		/// </summary>
		public MPC2Base( ICommClient commInstance )
            : base( commInstance )
		{
			ConstructDefaultInfo( );
		}

		/// <summary>
		/// 初始化默认的通信配置与设备信息 
		/// </summary>
		private void ConstructDefaultInfo ( )
		{
			// Serial defaults are 9600 baud, 8 data bits, two stop bits and no parity; the three
			// leading flags are passed to DefaultDeviceCommSettings as given.
			base.SetDefaultDeviceCommSettings ( new DefaultDeviceCommSettings ( true, true, true, 9600, 8, StopBits.Two, Parity.None ) );
			base.Name = "MPC2";
			base.SN = string.Empty;
			base.Tag = new object ( );
			// Commands and replies end in CR LF. This array must be assigned before Policy,
			// because the policy constructor receives it; SetWifiState later reads it back as
			// Policy.Eof.
			base.CmdPostfixs = new char[ ] { '\r', '\n' };
			// This is the default policy for calls that do not pass their own;
			// GetPressureControllerData_AllData passes it explicitly to Execute.
			base.Policy = new iPolicy ( 2000, 80, 2, base.CmdPostfixs );
			( ( IClient ) base.CommInstance ).Settings.Encoding = Encoding.UTF8;
			// With RetryCount 3 the hand-written retry loops below make at most four attempts,
			// sleeping RetryTimeSpan, passed to Thread.Sleep as 300 ms, between them.
			base.RetryCount = 3;
			base.RetryTimeSpan = 300;
			// Echo handling starts enabled; the module passthrough readers turn it off for one
			// exchange and their handlers turn it back on.
			base.IsSupportECHO = true;
		}

		/// <summary>
		/// These sub-module devices are built on first access by the FW_ properties and then
		/// reused; each has its own lock object below.
		/// </summary>
		private ConSTBaseDevice _HPM;
		private ConSTBaseDevice _LPM;
		private ConSTBaseDevice _EPM;
		private ConSTBaseDevice _BMP;
		private ConSTBaseDevice _BoardBMP;

		/// <summary>
		/// Separate locks let different modules initialise at the same time, while two threads
		/// racing on the same module build it only once.
		/// </summary>
		private object _HPMLock = new object ( );
		private object _LPMLock = new object ( );
		private object _EPMLock = new object ( );
		private object _BMPLock = new object ( );
		private object _BoardBMPLock = new object ( );

		/// <summary>
		/// 高压模块通讯类
		/// </summary>
		public ConSTBaseDevice FW_HPM
		{
			get
			{
				// This is double-checked lazy creation. The outer null test skips the lock once
				// the module is built, and the inner test stops a thread that waited on the lock
				// from building it again. If the module is offline or the online query fails, the
				// field stays null and null is returned, so the next access queries the device
				// again.
				if ( _HPM == null )
				{
					lock ( _HPMLock )
					{
						if ( _HPM == null )
						{
							var onlineResult = GetPressureModuleOnlineState ( PressureModule.InternalHigh );
							if ( onlineResult.Result == OnOFFLineState.OnLine )
							{
								// The version reply picks the class after being upper-cased. Text
								// containing CDP or PMK gives CDP, and text containing DPS-EX or
								// DS- gives DPSEXBase.
								var response = this.GetModuleVersion ( ModuelAddress.InnerHigh );
								if ( response.IsCorrect )
								{
									if ( response.Result.ToUpper ( ).Contains ( "CDP" ) || response.Result.ToUpper ( ).Contains ( "PMK" ) )
										_HPM = new CDP ( this.CommInstance );
									else if ( response.Result.ToUpper ( ).Contains ( "DPS-EX" ) || response.Result.ToUpper ( ).Contains ( "DS-" ) )
										_HPM = new DPSEXBase ( this.CommInstance );

									// Address 0x81 goes to whichever instance was built above.
									// Both classes are given this device's CommInstance, so
									// sub-module traffic uses the same link.
									_HPM.Address = 0x81;
								}
								else
								{
									// When the version query fails, a separate ConSTBaseDevice on
									// a fixed network endpoint is cached instead. Later accesses
									// return that object rather than querying again.
									_HPM = new ConSTBaseDevice ( IPAddress.Parse ( "192.168.1.1" ), 8000 );
								}
							}
						}
					}
				}

				return _HPM;
			}
		}

		/// <summary>
		/// 低压模块通讯类
		/// </summary>
		public ConSTBaseDevice FW_LPM
		{
			get
			{
				if ( _LPM == null )
				{
					lock ( _LPMLock )
					{
						if ( _LPM == null )
						{
							// This follows the same flow as FW_HPM for the internal low module,
							// with address 0x82.
							iResponse<OnOFFLineState> onlineResult = GetPressureModuleOnlineState ( PressureModule.InternalLow );
							if ( onlineResult.Result == OnOFFLineState.OnLine )
							{
								var response = this.GetModuleVersion ( ModuelAddress.InnerLow );
								if ( response.IsCorrect )
								{
									if ( response.Result.ToUpper ( ).Contains ( "CDP" ) || response.Result.ToUpper ( ).Contains ( "PMK" ) )
										_LPM = new CDP ( this.CommInstance );
									else if ( response.Result.ToUpper ( ).Contains ( "DPS-EX" ) || response.Result.ToUpper ( ).Contains ( "DS-" ) )
										_LPM = new DPSEXBase ( this.CommInstance );

									_LPM.Address = 0x82;
								}
								else
								{
									_LPM = new ConSTBaseDevice ( IPAddress.Parse ( "192.168.1.1" ), 8000 );
								}
							}
						}
					}
				}

				return _LPM;
			}
		}

		/// <summary>
		/// 外置模块通讯类
		/// </summary>
		public ConSTBaseDevice FW_EPM
		{
			get
			{

				if ( _EPM == null )
				{
					lock ( _EPMLock )
					{
						if ( _EPM == null )
						{
							// This follows the same flow for the external module, with address
							// 0x83.
							iResponse<OnOFFLineState> onlineResult = GetPressureModuleOnlineState ( PressureModule.External );

							if ( onlineResult.Result == OnOFFLineState.OnLine )
							{
								var response = this.GetModuleVersion ( ModuelAddress.External );
								if ( response.IsCorrect )
								{
									if ( response.Result.ToUpper ( ).Contains ( "CDP" ) || response.Result.ToUpper ( ).Contains ( "PMK" ) )
										_EPM = new CDP ( this.CommInstance );
									else if ( response.Result.ToUpper ( ).Contains ( "DPS-EX" ) || response.Result.ToUpper ( ).Contains ( "DS-" ) )
										_EPM = new DPSEXBase ( this.CommInstance );

									_EPM.Address = 0x83;
								}
								else
								{
									_EPM = new ConSTBaseDevice ( IPAddress.Parse ( "192.168.1.1" ), 8000 );
								}
							}
						}
					}
				}

				return _EPM;
			}
		}


		/// <summary>
		/// 大气压模块通讯类
		/// </summary>
		public ConSTBaseDevice FW_BMP
		{
			get
			{
				if ( _BMP == null )
				{
					lock ( _BMPLock )
					{
						if ( _BMP == null )
						{
							// It uses the internal-high online state and the version reply from
							// the same address as FW_HPM. The only difference is that the instance
							// gets address 0x85.
							iResponse<OnOFFLineState> onlineResult = GetPressureModuleOnlineState ( PressureModule.InternalHigh );

							if ( onlineResult.Result == OnOFFLineState.OnLine )
							{
								var response = this.GetModuleVersion ( ModuelAddress.InnerHigh );
								if ( response.IsCorrect )
								{
									if ( response.Result.ToUpper ( ).Contains ( "CDP" ) || response.Result.ToUpper ( ).Contains ( "PMK" ) )
										_BMP = new CDP ( this.CommInstance );
									else if ( response.Result.ToUpper ( ).Contains ( "DPS-EX" ) || response.Result.ToUpper ( ).Contains ( "DS-" ) )
										_BMP = new DPSEXBase ( this.CommInstance );
									_BMP.Address = 0x85;
								}
								else
								{
									_BMP = new ConSTBaseDevice ( IPAddress.Parse ( "192.168.1.1" ), 8000 );
								}
							}
						}
					}
				}

				return _BMP;
			}
		}


		/// <summary>
		/// 压力控制器板载气压计模块通讯 
		/// </summary>
		public ConSTBaseDevice FW_BoardBMP
		{
			get
			{
				if ( _BoardBMP == null )
				{
					lock ( _BoardBMPLock )
					{
						if ( _BoardBMP == null )
						{
							// There is no online check here. A correct version reply from the
							// ATMSensor address alone selects DPSEXBase at address 0x86, without
							// matching any text in the reply.
							var response1 = GetModuleVersion ( ModuelAddress.ATMSensor );
							if ( response1.IsCorrect )
							{
								_BoardBMP = new DPSEXBase ( this.CommInstance );
								_BoardBMP.Address = 0X86;
							}
							else
							{
								_BoardBMP = new ConSTBaseDevice ( IPAddress.Parse ( "192.168.1.1" ), 8000 );
							}
						}
					}

				}

				return _BoardBMP;
			}
		}






		/// <summary>
		/// 清除状态位寄存器 
		/// </summary>
		/// <remarks>
		/// Note that *CLS does not clear the Status Register Enable bits.
		/// </remarks>
		public iResponse ClearRegister ( )
		{
			String commandText = "*CLS";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 恢复部分设置 
		/// </summary>
		public iResponse Reset ( )
		{
			String commandText = "*RST";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 恢复部分出厂设置 
		/// </summary>
		public iResponse RestoreFactory ( )
		{
			String commandText = "DIAGnostic:FACTory:RESEt";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// MPC2 重启 
		/// </summary>
		public iResponse RestartMPC ( )
		{
			String commandText = "DIAGnostic:MPC:RESTart";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取压力模块单位 
		/// </summary>
		public iResponse<Unit> GetPressureModuleUnit ( PressureModule module )
		{
			// The module's enum integer value is the argument; for example, a module whose value
			// is 2 yields PRESsure:MODule:UNIT? 2.
			String commandText = String.Format ( "PRESsure:MODule:UNIT? {0}", ( int ) module );

			AnalyseReturnValueHandler<Unit> handel = ( string[] returnValue, out Unit result ) =>
			{
				// Only the first reply field is read. Returning false for PressureUnit.unknown
				// marks an unrecognised unit as a failed parse.
				result = PressureUnit.Parse ( returnValue[ 0 ] );
				return result != PressureUnit.unknown;
			};

			return OnExecute ( handel, commandText );
		}

		/// <summary>
		/// 设置压力模块单位 
		/// </summary>
		public iResponse SetPressureModuleUnit ( PressureModule module, Unit unit )
		{
			String commandText = string.Empty;

			// Only units present in UnitIDConverter.UnitStringDictionary can be sent. Any other
			// unit returns Fault4000 at once, with an empty result list and nothing sent.
			if ( Models.UnitIDConverter.UnitStringDictionary.ContainsKey ( unit ) )
				commandText = Models.UnitIDConverter.UnitStringDictionary[ unit ];
			else
				return new iResponse ( new List<iResult> ( ), iErrorCode.Fault4000 );

			String scpiCommand = String.Format ( "PRESsure:MODule:UNIT {0},{1}", ( int ) module, commandText );

			
			iResponse response =  OnExecuteCheckError ( scpiCommand );

			// After a successful set, the unit is read back to confirm the device accepted it.
			if ( response.IsCorrect )
			{
				iResponse<Unit> response1 = GetPressureModuleUnit ( module );

				// The check builds a one-unit Pressure in each unit and compares them with
				// Pressure's == operator rather than comparing Unit values directly. A mismatch or
				// a failed read-back returns Fault2001 carrying the read-back's results, not those
				// of the set command.
				if ( response1.IsCorrect && new Pressure { Value = 1, Unit = response1.Result } == new Pressure { Value = 1, Unit = unit } )
				{
					return response;
				}
				else
					return new iResponse ( response1.Content, iErrorCode.Fault2001 );
			}
				
			else
				return response;
		

			
		}

		/// <summary>
		/// 获取压力模块分辨率 
		/// </summary>
		public iResponse<Int32> GetPressureModuleResolution ( PressureModule module )
		{
			String commandText = String.Format ( "PRESsure:MODule:RESOlution? {0}", ( int ) module );

			// InnerGetInt32 converts the first reply field with Convert.ToInt32.
			return InnerGetInt32 ( commandText );
		}

		/// <summary>
		/// 设置压力模块分辨率 
		/// </summary>
		public iResponse SetPressureModuleResolution ( PressureModule module, Int32 resolution )
		{
			String commandText = String.Format ( "PRESsure:MODule:RESOlution {0},{1}", ( int ) module, resolution );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 控制压力模块进行零点 
		/// </summary>
		public iResponse ClearPressureModule ( PressureModule module )
		{
			String scpiCommand = String.Format ( "PRESsure:MODule:ZERO {0}", ( int ) module );

			return OnExecuteCheckError ( scpiCommand );
		}

		/// <summary>
		/// 取消控制压力模块进行零点 
		/// </summary>
		public iResponse CancelClearPressureModule ( PressureModule module )
		{
			String scpiCommand = String.Format ( "PRESsure:MODule:ZERO:CANCel {0}", ( int ) module );

			return OnExecuteCheckError ( scpiCommand );
		}

		/// <summary>
		/// 获取压力模块压力类型 
		/// </summary>
		public iResponse<PressureType> GetPressureModulePressureType ( PressureModule module )
		{
			String commandText = String.Format ( "PRESsure:MODule:PTYPe? {0}", ( int ) module );

			AnalyseReturnValueHandler<PressureType> handel = delegate ( String[] returnValue, out PressureType result )
			{
				// ParsePressureType yields UnKnown for any letter it does not know. The handler
				// still returns true, so an unrecognised type comes back as a successful UnKnown.
				result = ParsePressureType ( returnValue[ 0 ] );

				return true;
			};

			return OnExecute ( handel, commandText );
		}

		/// <summary>
		/// 获取压力模块量程 
		/// </summary>
		public iResponse<List<PressureRange>> GetPressureModuleRange( PressureModule module )
		{
			// This method uses a hand-written retry loop instead of OnExecute. Every attempt's raw
			// iResult is kept in result so the caller sees all exchanges, and err holds the latest
			// failure.
			List<iResult> result = new List<iResult>( );
			iErrorCode err = new iErrorCode();
			String commandText = String.Format ( "PRESsure:MODule:RANGe? {0}", ( int ) module );
			int fortime = 0;
			while (true)
			{
				iResult response = Execute ( commandText );

				result.Add ( response );

				String value = string.Empty;

				// AnalyseResult yields the reply text and an error code. When it fails, err
				// already holds that code and control goes straight to the retry step.
				if ( AnalyseResult ( out value, out err, response ) )
				{
					List<PressureRange> ranges = new List<PressureRange> ( );

					// The reply lists one range per comma-separated entry.
					String[] arr = value.Split ( ',' );
					if ( arr.Length == 0 )
					{
						err = iErrorCode.Fault2001;
						continue;
					}
					for ( int i = 0; i < arr.Length; i++ )
					{
						double upValue = double.NaN;
						double dowmValue = double.NaN;
						Unit unit = PressureUnit.unknown;
						// The number pattern picks signed decimals in order. For an entry holding
						// -1.5 and 2.5 the matches are -1.5 then 2.5, read as lower and upper
						// bound; any further matches are ignored.
						Regex regex = new Regex( @"-*\d*\.*\d+" );
						MatchCollection mc = regex.Matches( arr[ i ] );

						Regex regex1 = new Regex( @"\(.*?\)" );
						// The unit text is the entry with its first parenthesised group and every
						// space removed, handed whole to PressureUnit.TryParse.
						string unitstr = arr[ i ].Replace( regex1.Match( arr[ i ] ).ToString( ), "" ).Replace( " ", "" );
						// Fewer than two numbers sets Fault2001 and skips only this entry; the for
						// loop moves on to the next one.
						if ( mc.Count < 2 )
						{
							err = iErrorCode.Fault2001;
							continue;
						}

						if ( iAnalyzer.ICStringToDouble( mc[ 0 ].Value, out dowmValue ) && iAnalyzer.ICStringToDouble( mc[ 1 ].Value, out upValue ) && !string.IsNullOrEmpty( unitstr ) && PressureUnit.TryParse( unitstr, out unit ) )
						{
							ranges.Add( new PressureRange( dowmValue, upValue, unit ) );
						}
						else
						{
							// A number or unit that fails to parse sets Fault3001. The other
							// entries are still read, but the list built in this attempt is then
							// discarded.
							err = iErrorCode.Fault3001;
						}
					}

					// Success needs err to be empty after every entry, so a single bad entry sends
					// the whole attempt to the retry step.
					if ( err.IsEmpty( ) )
						return new iResponse<List<PressureRange>> ( result, ranges );
				}
				
				// The reply failed the protocol check or held a bad entry. After RetryCount + 1
				// attempts the last error is returned together with all raw results.
				fortime++;
				if ( fortime > this.RetryCount )
					break;
				Thread.Sleep ( this.RetryTimeSpan );
				
			}
			// After the last attempt, the error from the final try is returned together with all
			// collected results.
			return new iResponse<List<PressureRange>> ( result, err );
			
		}

		/// <summary>
		/// 获取全部控制器单元量程列表 
		/// </summary>
		public iResponse<List<PressureRangeInfo>> GetControllerRanges ( )
		{
			// This uses the same retry scheme as GetPressureModuleRange. The reply's entries are
			// separated by &, and each holds an index and a range separated by a comma.
			List<iResult> result = new List<iResult>();
			iErrorCode err = new iErrorCode();
			String commandText = "PRESsure:RANGe:LIST?";
			int fortime = 0;
			while (true)
			{
				iResult response = Execute( commandText );

				result.Add ( response );

				String value = string.Empty;

				if ( AnalyseResult ( out value, out err, response ) )
				{
					List<PressureRangeInfo> ranges = new List<PressureRangeInfo> ( );

					String[] arr = value.Split ( '&' );
					if ( arr.Length == 0 )
					{
						err = iErrorCode.Fault2001;
						continue;
					}
					for ( int i = 0; i < arr.Length; i++ )
					{
						String[] list = arr[ i ].Split ( ',' );

						// An entry without exactly two comma-separated parts sets Fault2001 and
						// adds nothing.
						if ( list.Length == 2 )
						{
                            
							double upValue = double.NaN;
							double dowmValue = double.NaN;
							Unit unit = PressureUnit.unknown;
							Regex regex = new Regex( @"-*\d*\.*\d+" );
							MatchCollection mc = regex.Matches( list[ 1 ] );

							Regex regex1 = new Regex( @"\(.*?\)" );
							string unitstr = list[ 1 ].Replace( regex1.Match( list[ 1 ] ).ToString( ), "" ).Replace( " ", "" );
							if ( mc.Count < 2 )
							{ 
								err = iErrorCode.Fault2001;
								continue;
							}

							// The first character of the index text picks the module: 2 internal
							// high, 3 internal low, 4 external, anything else Unknow. Index keeps
							// the whole text, so an entry starting with 31 gives InternalLow with
							// Index 31.
							string tempstr = list[ 0 ].Substring( 0, 1 );
							if ( iAnalyzer.ICStringToDouble( mc[ 0 ].Value, out dowmValue ) && iAnalyzer.ICStringToDouble( mc[ 1 ].Value, out upValue ) && !string.IsNullOrEmpty( unitstr ) && PressureUnit.TryParse( unitstr, out unit ) && !string.IsNullOrEmpty( tempstr ) )
							{
								var temp = PressureModule.Unknow;
								switch ( tempstr )
								{
									case "2":
										temp = PressureModule.InternalHigh;
										break;

									case "3":
										temp = PressureModule.InternalLow;
										break;

									case "4":
										temp = PressureModule.External;
										break;
										
								}
								// int.Parse runs on the whole index text and throws for
								// non-numeric text; nothing in this method catches that exception.
								var info = new PressureRangeInfo
								{
									Range = new PressureRange ( dowmValue, upValue, unit),
									Index = int.Parse ( list[ 0 ] ),
									Position = temp
								};
								ranges.Add ( info );
							}
							else
							{
								err = iErrorCode.Fault3001;
							}
						}
						else
						{
							err = iErrorCode.Fault2001;
						}
					}

					if ( err.IsEmpty( ) )
						return new iResponse<List<PressureRangeInfo>> ( result, ranges );
				}
				
				fortime++;
				if ( fortime > this.RetryCount )
					break;
				Thread.Sleep ( this.RetryTimeSpan );
				
			}

			return new iResponse<List<PressureRangeInfo>> ( result, err );
		}

		/// <summary>
		/// 获取当前量程 
		/// </summary>
		public iResponse<int> GetCurrentRangeIndex ( )
		{
			String commandText = "PRESsure:RANGe:INDEx?";

			return InnerGetInt32 ( commandText );
		}

		/// <summary>
		/// 设置当前量程 
		/// </summary>
		public iResponse SetCurrentRangeIndex ( int rangeIndex )
		{
			String commandText = String.Format ( "PRESsure:RANGe:INDEx {0}", rangeIndex );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 查询压力模块是否支持多量程单元 
		/// </summary>
		public iResponse<bool> GetPressureModuleIsMultiRange ( PressureModule module )
		{
			String commandText = String.Format ( "PRESsure:MODule:MULTirange? {0}", ( int ) module );

			// InnerGetBoolean reads only a reply of exactly 1 as true.
			return InnerGetBoolean ( commandText );
		}

		/// <summary>
		/// 获取量程模式 
		/// </summary>
		public iResponse<RangeMode> GetPressureRangeMode ( )
		{
			String commandText = "PRESsure:RANGe:MODE?";

			AnalyseReturnValueHandler<RangeMode> handel = delegate ( String[] returnValue, out RangeMode result )
			{
				// Only 0 means Auto. Every other reply, including empty text, reads as Manual and
				// counts as parsed.
				result = returnValue[ 0 ] == "0" ? RangeMode.Auto : RangeMode.Manual;
				return true;
			};

			return OnExecute ( handel, commandText );
		}

		/// <summary>
		/// 设置量程模式 
		/// </summary>
		public iResponse SetPressureRangeMode ( RangeMode mode )
		{
			int value = ( int ) mode;

			// The enum's integer value is sent, so a mode set here reads back as Auto only if
			// Auto's value is 0.
			String commandText = String.Format ( "PRESsure:RANGe:MODE {0}", value );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取压力模块在线状态 
		/// </summary>
		public iResponse<OnOFFLineState> GetPressureModuleOnlineState ( PressureModule module )
		{
			String commandText = String.Format ( "PRESsure:MODule:ONLIne? {0}", ( int ) module );

			// The FW_ properties call this before building a sub-module. InnerGetOnOFFLineState
			// accepts only 0 or 1 and fails the parse for anything else.
			return InnerGetOnOFFLineState ( commandText );
		}

		/// <summary>
		/// 读取当前系统压力是否稳定 
		/// </summary>
		public iResponse<PressureStableState> GetPressureStableState ( )
		{
			String commandText = String.Format ( "PRESsure:STABle?" );

			AnalyseReturnValueHandler<PressureStableState> handel = delegate ( String[] returnValue, out PressureStableState result )
			{
				result = PressureStableState.UnStable;
				// Anything other than 0 or 1 returns false, with result left at UnStable.
				switch ( returnValue[ 0 ] )
				{
					case "0":
						result = PressureStableState.UnStable;
						return true;

					case "1":
						result = PressureStableState.Stable;
						return true;
				}

				return false;
			};

			return OnExecute ( handel, commandText );
		}

		/// <summary>
		/// 控制板通信状态 
		/// </summary>
		public iResponse<int> GetControlBoardState ( )
		{
			String commandText = "DIAGnostic:CONTrolboard:CONNection?";

			return InnerGetInt32 ( commandText );
		}

		/// <summary>
		/// 控制点稳定配置 
		/// </summary>
		public iResponse SetStableConfigure ( bool isPercent, double stable, int time )
		{
			// isPercent true is sent as 1 and false as 0. The stability value goes through
			// iAnalyzer.DoubleToICString, and time is sent as a plain integer.
			String commandText = String.Format ( "PRESsure:CONTrol:STABility {0},{1},{2}", isPercent ? 1 : 0, iAnalyzer.DoubleToICString( stable ), time );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 控制点稳定配置 
		/// </summary>
		public iResponse<string> GetStableConfigure ()
		{
			String commandText = "PRESsure:CONTrol:STABility?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取压力模块信息 
		/// </summary>
		public iResponse<PressureModuleInfo> GetPressureModuleInfo ( PressureModule module )
		{
			// Reply fields by position: 0 serial number, 1 ranges joined by &, 2 pressure-type
			// letter, 3 version, 4 resolution text, 5 accuracies joined by &. Accuracies pair with
			// ranges by index.
			List<iResult> result = new List<iResult>();
			iErrorCode err = new iErrorCode();
			String commandText = String.Format ( "PRESsure:MODule:INFO? {0}", ( int ) module );
			int fortime = 0;
			while (true)
			{
				iResult response = Execute ( commandText );
				result.Add ( response );

				String value = string.Empty;

				PressureModuleInfo info = new PressureModuleInfo ( );
				if ( AnalyseResult ( out value, out err, response ) )
				{
					try
					{
						String[] arr = value.Split ( ',' );
						// A reply with too few fields counts as an attempt here. It increments
						// fortime and either retries or stops, without reaching the shared counter
						// at the end of the loop.
						if ( arr.Length < 4 )
						{
							err = iErrorCode.Fault2001;
							if ( ++fortime > this.RetryCount )
								break;
							Thread.Sleep ( this.RetryTimeSpan );
							continue;
						}

						info.SerialNumber = arr[ 0 ];
						info.Version = arr[ 3 ];
						info.ResolvstrAll = arr[ 4 ];
						info.Accuracy = arr[ 5 ];
						info.PressureType = ParsePressureType ( arr[ 2 ] );

						List<PreModelRangeInfo> ranges = new List<PreModelRangeInfo> ( );

						// Range i takes accuracy i, so the accuracy list must be at least as long
						// as the range list. A shorter list throws an index exception, which the
						// catch below handles.
						String[] rangevalues = arr[ 1 ].Split ( '&' );
						String[] accuracys = arr[ 5 ].Split ( '&' );
						if ( rangevalues.Length == 0 )
						{
							err = iErrorCode.Fault2001;
							continue;
						}
						for ( int i = 0; i < rangevalues.Length; i++ )
						{
							double upValue = double.NaN;
							double dowmValue = double.NaN;
							Unit unit = PressureUnit.unknown;
							var raninfo = new PreModelRangeInfo ( );
							Regex regex = new Regex( @"-*\d*\.*\d+" );
							MatchCollection mc = regex.Matches( rangevalues[ i ] );

							Regex regex1 = new Regex( @"\(.*?\)" );
							string unitstr = rangevalues[ i ].Replace( regex1.Match( rangevalues[ i ] ).ToString( ), "" ).Replace( " ", "" );
							if ( mc.Count < 2 )
							{
								err = iErrorCode.Fault2001;
								continue;
							}

							if ( iAnalyzer.ICStringToDouble( mc[ 0 ].Value, out dowmValue ) && iAnalyzer.ICStringToDouble( mc[ 1 ].Value, out upValue ) && !string.IsNullOrEmpty( unitstr ) && PressureUnit.TryParse( unitstr, out unit ) )
							{
								raninfo.Range = new PressureRange( dowmValue, upValue, unit );
								raninfo.Accuracy = accuracys[ i ];
								ranges.Add( raninfo );
							}
							else
							{
								err = iErrorCode.Fault3001;
							}
						}

						info.Range = ranges;


						if ( err.IsEmpty( ) )
							return new iResponse<PressureModuleInfo> ( result, info );
					}
					catch ( Exception )
					{
						// Any exception while reading fields, such as an index past the end,
						// returns the partly filled info as the result together with the raw
						// results.
						return new iResponse<PressureModuleInfo>(result, info);
					}
				}

				fortime++;
				if ( fortime > this.RetryCount )
					break;
				Thread.Sleep ( this.RetryTimeSpan );

			}

			return new iResponse<PressureModuleInfo> ( result, err );
		}

		/// <summary>
		/// 获取联机压力控制状态 
		/// </summary>
		public iResponse<PressureControllerData_AllData> GetPressureControllerData_AllData ( )
		{
			// Reply fields by position: 0 current value, 1 target value, 2 unit shared by both, 5
			// stable flag, 6 mode text. When there are at least 18 fields, 16 is an electrical
			// reading and 17 its unit code.
			String commandText = "PRESsure:CONTrol:INFO?";

			AnalyseReturnValueHandler<PressureControllerData_AllData> handler = delegate ( String[] returnValue, out PressureControllerData_AllData result )
			{
				result = new PressureControllerData_AllData ( );

				String value = returnValue[ 0 ];

				String[] arr = value.Split ( ',' );

				// Fewer than seven fields fails the parse; fields 3 and 4 are never read.
				if ( arr.Length < 7 )
					return false;

				Unit unit = Unit.Parse ( arr[ 2 ] );

				double currentValue = DataConverter.ICStringToDouble ( arr[ 0 ] );

				result.CurrentPressure = new Pressure ( currentValue, unit );

				double targetValue = DataConverter.ICStringToDouble ( arr[ 1 ] );

				result.TargetPressure = new Pressure ( targetValue, unit );

				PressureControlMode controlMode = PressureControlMode.Unknown;

				// The mode text must match exactly in upper case; anything else leaves the mode
				// Unknown.
				if ( arr[ 6 ].Equals( "CONTROL" ) )
					controlMode = PressureControlMode.Control;
				else if ( arr[ 6 ].Equals( "VENT" ) )
					controlMode = PressureControlMode.Vent;
				else if ( arr[ 6 ].Equals( "MEASURE" ) )
					controlMode = PressureControlMode.Measure;



				result.ControlMode = controlMode;

				// A stable flag other than 0 or 1 leaves StableState at the object's default.
				if ( arr[ 5 ] == "0" )
					result.StableState = PressureStableState.UnStable;
				else if ( arr[ 5 ] == "1" )
					result.StableState = PressureStableState.Stable;

				result.IsBusy = false;
				result.IsError = false;

				// Electrical unit codes: 5 is mV, 3 or 4 is V, 1 or 2 is mA, and any other integer
				// is unknown. A non-integer field leaves ElectricalUnit unset.
				if ( arr.Length > 17 )
				{
					result.ElectricalValue = DataConverter.ICStringToDouble ( arr[ 16 ] );
		
					int switchvalue;
					if ( int.TryParse ( arr[ 17 ], out switchvalue ) )
					{
						switch (switchvalue)
						{
							case 5:
								result.ElectricalUnit = VoltageUnit.mV.Symbol;
								break;
							case 3:
							case 4:
								result.ElectricalUnit = VoltageUnit.V.Symbol;
								break;
							case 1:
							case 2:
								result.ElectricalUnit = CurrentUnit.mA.Symbol;
								break;
							default:
								result.ElectricalUnit = Unit.unknown.Symbol;
								break;
						}
					}
				}
					
				return true;
			};

			// The whole retry sequence runs under ExecuteLock with this.Policy, so other code that
			// takes that lock waits until all attempts finish.
			lock ( this.ExecuteLock )
			{
				List<iResult> result = new List<iResult>();
				iErrorCode err = new iErrorCode();
				int fortime = 0;
				while (true)
				{
					iResult response = this.Execute( this.Policy, commandText );
					result.Add( response );
					string value = string.Empty;
					if ( this.AnalyseResult( out value, out err, response ) )
					{
						PressureControllerData_AllData temp;
						// The handler is called directly on the single reply text. A false result
						// is recorded as Fault3001 and the attempt is retried.
						if ( handler( new[ ] { value }, out temp ) )
							return new iResponse<PressureControllerData_AllData>( result, temp );

						err = iErrorCode.Fault3001;
					}
					fortime++;
					if ( fortime > this.RetryCount )
						break;
					Thread.Sleep ( this.RetryTimeSpan );
				}

				// On failure the method returns an empty PressureControllerData_AllData with the
				// false flag and the last error, not a null result.
				return new iResponse<PressureControllerData_AllData>( result, false, err, new PressureControllerData_AllData (  ) );
			}
		}

		/// <summary>
		/// 打开控制面板 
		/// </summary>
		public iResponse OpenControlBoard ( )
		{
			String scpiCommand = "DIAGnostic:LIVEdata:STARt";

			return OnExecuteCheckError ( scpiCommand );
		}

		/// <summary>
		/// 关闭面板控制 
		/// </summary>
		public iResponse CloseControlBoard ( )
		{
			String scpiCommand = "DIAGnostic:LIVEdata:STOP";

			return OnExecuteCheckError ( scpiCommand );
		}



		/// <summary>
		/// 获取设备所有控制模块的数据 
		/// </summary>
		public iResponse<string> GetPressureInfo ( )
		{
			String commandText = "PRESsure:MODUle:VALUes?";

			// The whole reply is returned trimmed, without splitting; blank text fails the parse.
			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				result = "";

				String value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value.Trim ( );

				return true;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 获取压力模块测量值 
		/// </summary>
		public iResponse<Pressure> GetPressureModuleMeasure( PressureModule module )
		{
			String commandText = String.Format ( "PRESsure:MODule:MEASure? {0}", ( int ) module );

			AnalyseReturnValueHandler<Pressure> handler = delegate ( String[] returnValue, out Pressure pressure )
			{
				// The reply is value then unit, comma-separated. For example, 12.5,kPa yields 12.5
				// with whatever Unit PressureUnit.TryParse returns for kPa; extra fields are
				// ignored.
				String[] arr = returnValue[ 0 ].Split ( ',' );
				if ( arr.Length > 1 )
				{
					double measureValue = double.NaN;
					Unit measureUnit = PressureUnit.unknown;
					if ( DataConverter.ICStringToDouble( arr[ 0 ].Trim( ), out measureValue ) && PressureUnit.TryParse( arr[ 1 ].Trim( ), out measureUnit ) )
					{
						pressure = new Pressure ( measureValue, measureUnit );
						return true;
					}
				}

				pressure = default( Pressure );
				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 获取压力多模块测量值 
		/// </summary>
		public iResponse<List<KeyValuePair<PressureModule, Pressure>>> GetPressureModuleMeasure( List<PressureModule> modules )
		{
			// One query is built per module, and all of them are passed to OnExecute together.
			List<String> values = new List<String> ( );
			foreach ( var module in modules )
			{
				String commandText = String.Format ( "PRESsure:MODule:MEASure? {0}", ( int ) module );

				values.Add ( commandText );
			}

			AnalyseReturnValueHandler<List<KeyValuePair<PressureModule, Pressure>>> handler = delegate ( String[] returnValue, out List<KeyValuePair<PressureModule, Pressure>> result )
			{
				result = new List<KeyValuePair<PressureModule, Pressure>> ( );
				if ( string.IsNullOrEmpty( returnValue[ 0 ] ) )
					return false;

				// The handler expects returnValue[0] to hold one ;-separated item per requested
				// module, in request order. If the counts differ, the whole parse fails.
				String[] items = returnValue[ 0 ].Split ( ';' );
				if ( items.Length == modules.Count )
				{
					for ( int i = 0; i < items.Length; i++ )
					{
						String[] arr = items[ i ].Split ( ',' );
						if ( arr.Length > 1 )
						{
							double measureValue = double.NaN;
							Unit measureUnit = PressureUnit.unknown;
							
							// Items that fail to parse are skipped, so the list can be shorter
							// than the module list and still report success. Each pair takes its
							// module from the item's position in the request.
							if ( DataConverter.ICStringToDouble(arr[ 0 ].Trim( ),out measureValue) && PressureUnit.TryParse( arr[ 1 ].Trim( ), out measureUnit ) )
							{
								result.Add ( new KeyValuePair<PressureModule, Pressure> ( modules[ i ], new Pressure ( measureValue, measureUnit ) ) );
							}
						}
					}

					return true;
				}

				return false;
			};

			return OnExecute ( handler, values.ToArray ( ) );
		}

		/// <summary>
		/// 实时数据模式采集的数据 
		/// </summary>
		public LiveData GetLiveData ( )
		{
			// The reply text from GetLiveDataCom is decoded from Base64, and protobuf-net
			// deserialises the bytes into the PB LiveData type.
			try
			{
				iResponse<string> result = GetLiveDataCom ( );
				if ( result.IsCorrect )
				{
					byte[] bin = Convert.FromBase64String( result.Result );
					using ( MemoryStream stream = new MemoryStream ( bin ) )
					{
						return Serializer.Deserialize<Selbera.Comm.Devices.MPC2.PB.LiveData> ( stream );
					}
				}
				else
				{
					// A failed query returns null. Errors from decoding or deserialising are
					// rethrown to the caller.
					return null;
				}
			}
			catch ( Exception e )
			{
				throw e;
			}
		}

		/// <summary>
		/// 实时数据模式采集的数据 
		/// </summary>
		public iResponse<string> GetLiveDataCom ( )
		{
			String commandText = String.Format ( "Data:Live?" );

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				result = string.Empty;
				if ( !string.IsNullOrEmpty( returnValue[ 0 ] ) )
				{
					result = returnValue[ 0 ];
					return true;
				}

				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 获取压力控制器输出压力值 
		/// </summary>
		public iResponse<Pressure> GetOutputPressure ( )
		{
			String commandText = String.Format ( "PRESsure?" );

			// This parses value,unit the same way as GetPressureModuleMeasure; on failure pressure
			// is default(Pressure), not Pressure.Empty.
			AnalyseReturnValueHandler<Pressure> handler = delegate ( String[] returnValue, out Pressure pressure )
			{
				String[] arr = returnValue[ 0 ].Split ( ',' );
				if ( arr.Length > 1 )
				{
					double measureValue = double.NaN;
					Unit measureUnit = PressureUnit.unknown;
					if ( DataConverter.ICStringToDouble( arr[ 0 ].Trim( ), out measureValue ) && PressureUnit.TryParse( arr[ 1 ].Trim( ), out measureUnit ) )
					{
						pressure = new Pressure ( measureValue, measureUnit );
						return true;
					}
				}

				pressure = default( Pressure );
				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 获取压力控制状态 
		/// </summary>
		public iResponse<PressureControlState> GetPressureControlState ( )
		{
			String commandText = "PRESsure:MODule:CONTrol?";

			AnalyseReturnValueHandler<PressureControlState> handler = delegate ( String[] returnValue, out PressureControlState result )
			{
				// The reply is upper-cased before matching, so lower-case mode words are accepted.
				// Unknown text returns UnKnown and fails the parse.
				String value = returnValue[ 0 ].ToUpper ( );

				if ( value.Equals( "CONTROL" ) )
				{
					result = PressureControlState.Control;
					return true;
				}
				else if ( value.Equals( "VENT" ) )
				{
					result = PressureControlState.Vent;
					return true;
				}
				else if ( value.Equals( "MEASURE" ) )
				{
					result = PressureControlState.Measure;
					return true;
				}
				else
				{
					result = PressureControlState.UnKnown;
					return false;
				}
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置压力控制状态 
		/// </summary>
		public iResponse SetPressureControlState ( PressureControlState state )
		{
			String values = string.Empty;
			// Only Measure, Control and Vent have a command word. Any other state returns
			// Fault4000 without sending anything.
			if ( state == PressureControlState.Measure )
				values = "MEASURE";
			else if ( state == PressureControlState.Control )
				values = "CONTROL";
			else if ( state == PressureControlState.Vent )
				values = "VENT";
			else
				return new iResponse ( new List<iResult> ( ), iErrorCode.Fault4000 );

			String scpiCommand = String.Format ( "PRESsure:MODule:CONTrol {0}", values );

			return OnExecuteCheckError ( scpiCommand );
		}

		/// <summary>
		/// 获取目标编辑范围 
		/// </summary>
		public iResponse<PressureRange> GetTargetPressureEditRange ( )
		{
			// The reply is low,high,unit. At least three fields are needed, and any extra fields
			// are ignored.
			List<iResult> result = new List<iResult>();
			iErrorCode err = new iErrorCode();
			String commandText = "PRESsure:TARGet:RANGe?";
			int fortime = 0;
			while (true)
			{
				iResult response = Execute( commandText );
				result.Add ( response );

				String value = string.Empty;
				if ( AnalyseResult ( out value, out err, response ) )
				{
					string[] arr = value.Split ( ',' );
					if ( arr.Length >= 3 )
					{
						double upValue = double.NaN;
						double dowmValue = double.NaN;
						string unitstr = arr[ 2 ].Trim( );
						// The unit text is parsed twice: once to test it against Unit.unknown and
						// once to build the range.
						if ( iAnalyzer.ICStringToDouble( arr[ 0 ].Trim( ), out dowmValue ) && iAnalyzer.ICStringToDouble( arr[ 1 ].Trim( ), out upValue ) && !string.IsNullOrEmpty( unitstr ) && PressureUnit.Parse( unitstr ) != Unit.unknown )
							return new iResponse<PressureRange> ( result, new PressureRange ( dowmValue, upValue, PressureUnit.Parse ( unitstr ) ) );
						else
						{
							err = iErrorCode.Fault3001;
						}
					}
					else
					{
						err = iErrorCode.Fault2001;
					}
				}
				fortime++;
				if ( fortime > this.RetryCount )
					break;
				Thread.Sleep ( this.RetryTimeSpan );
			}
			return new iResponse<PressureRange> ( result, err );
		}

		/// <summary>
		/// 获取目标压力值 
		/// </summary>
		public iResponse<Pressure> GetTargetPressure ( )
		{
			// Exactly two fields, value and unit, are required. Unlike GetPressureModuleMeasure,
			// the fields are not trimmed before parsing.
			List<iResult> result = new List<iResult>();
			iErrorCode err = new iErrorCode();
			String commandText = "PRESsure:TARGet?";
			int fortime = 0;
			while (true)
			{
				iResult response = Execute(commandText );

				result.Add ( response );

				String value = string.Empty;

				if ( AnalyseResult ( out value, out err, response ) )
				{
					double pressValue = double.NaN;
					Unit pressUnit = PressureUnit.unknown;
					String[] arr = new String[ 0 ];
					arr = value.Split ( ',' );
					if ( arr.Length == 2 )
					{
						if ( iAnalyzer.ICStringToDouble( arr[ 0 ], out pressValue ) && PressureUnit.TryParse( arr[ 1 ], out pressUnit ) )
							return new iResponse<Pressure> ( result, new Pressure( pressValue, pressUnit ) );
						else
						{
							err = iErrorCode.Fault3001;
						}
					}
					else
					{
						err = iErrorCode.Fault2001;
					}
				}
				fortime++;
				if ( fortime > this.RetryCount )
					break;
				Thread.Sleep ( this.RetryTimeSpan );
			}
			return new iResponse<Pressure> ( result, err );
		}

		/// <summary>
		/// 设置目标压力值 
		/// </summary>
		public iResponse SetTargetPressureValue ( double pressureValue )
		{
			String commandText = String.Format ( "PRESsure:TARGet {0}", DataConverter.DoubleToICString ( pressureValue ) );

			return OnExecuteCheckError ( commandText );
		}

        /// <summary>
        /// The control module's unit is set first through SetPressureModuleUnit, which also reads
        /// it back. The number is sent only if that step succeeded, so it is taken in the requested
        /// unit.
        /// </summary>
        public iResponse SetTargetPressureValue(Pressure p)
        {
            iResponse response = SetPressureModuleUnit(PressureModule.Control, p.Unit);
            if (!response.IsCorrect)
            {
                return response;
            }
            String commandText = String.Format("PRESsure:TARGet {0}", DataConverter.DoubleToICString(p.Value));

            return OnExecuteCheckError(commandText);
        }
        
        /// <summary>
		/// 设置ATM下的目标压力值 
		/// </summary>
		public iResponse SetATMPressureValue ( double pressureValue )
		{
			String commandText = "PRESsure:FIXEd:ATM " + DataConverter.DoubleToICString ( pressureValue );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取ATM下的目标压力值
		/// </summary>
		public iResponse<string> GetATMPressure ( )
		{
			String commandText = "PRESsure:FIXEd:ATM?";

			return OnExecute ( commandText );
		}


		/// <summary>
		/// 获取当前控制量程 
		/// </summary>
		public iResponse<PressureRangeInfo> GetCurrentControlRange ( )
		{
			// The reply is one index,range entry in the same format as GetControllerRanges. The
			// method returns on the first attempt that parses.
			List<iResult> result = new List<iResult>();
			iErrorCode err = new iErrorCode();
			String commandText = "PRESsure:RANGe?";
			int fortime = 0;
			while (true)
			{
				iResult response = Execute( commandText );

				result.Add ( response );

				String value = string.Empty;

				if ( AnalyseResult ( out value, out err, response ) )
				{
					String[] arr = value.Split ( ',' );
					if ( arr.Length == 2 )
					{
							double upValue = double.NaN;
							double dowmValue = double.NaN;
							Unit unit = PressureUnit.unknown;
							Regex regex = new Regex( @"-*\d*\.*\d+" );
							MatchCollection mc = regex.Matches( arr[ 1 ] );

							Regex regex1 = new Regex( @"\(.*?\)" );
							string unitstr = arr[ 1 ].Replace( regex1.Match( arr[ 1 ] ).ToString( ), "" ).Replace( " ", "" );
							// Too few numbers sets Fault2001, and control falls through to the
							// retry step.
							if ( mc.Count < 2 )
							{
								err = iErrorCode.Fault2001;
							}
							else
							{
								string tempstr = arr[ 0 ].Substring( 0, 1 );
								if ( iAnalyzer.ICStringToDouble( mc[ 0 ].Value, out dowmValue ) && iAnalyzer.ICStringToDouble( mc[ 1 ].Value, out upValue ) && !string.IsNullOrEmpty( unitstr ) && PressureUnit.TryParse( unitstr, out unit ) && !string.IsNullOrEmpty( tempstr ) )
								{
									var temp = PressureModule.Unknow;
									switch ( tempstr )
									{
										case "2":
											temp = PressureModule.InternalHigh;
											break;

										case "3":
											temp = PressureModule.InternalLow;
											break;

										case "4":
											temp = PressureModule.External;
											break;
									}
									var info = new PressureRangeInfo
									{
										Index = int.Parse( arr[ 0 ] ),
										Position = temp,
										Range = new PressureRange( dowmValue, upValue, unit )
									};
									return new iResponse<PressureRangeInfo>( result, info );
								}
								else
								{
									err = iErrorCode.Fault3001;
								}
							}
					}
					else
					{
						err = iErrorCode.Fault2001;
					}
				}

				fortime++;
				if ( fortime > this.RetryCount )
					break;
				Thread.Sleep ( this.RetryTimeSpan );
				
			}

			return new iResponse<PressureRangeInfo> ( result, err );

		}

		/// <summary>
		/// 获取控制压力模块 
		/// </summary>
		public iResponse<PressureModule> GetCurrentControlModule ( )
		{
			String commandText = "PRESsure:MODule?";

			// Codes 2, 3 and 4 map to internal high, internal low and external. Any other text
			// yields Unknow and fails the parse.
			AnalyseReturnValueHandler<PressureModule> handler = delegate ( String[] returnValue, out PressureModule result )
			{
				PressureModule medulue = PressureModule.Unknow;

				switch ( returnValue[ 0 ] )
				{
					case "2":
						medulue = PressureModule.InternalHigh;
						break;

					case "3":
						medulue = PressureModule.InternalLow;
						break;

					case "4":
						medulue = PressureModule.External;
						break;
				}

				result = medulue;

				return result != PressureModule.Unknow;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置控制压力模块 
		/// </summary>
		public iResponse SetCurrentControlModule ( PressureModule module )
		{
			String commandText = String.Format ( "PRESsure:MODule {0}", ( int ) module );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取压力控制模式 
		/// </summary>
		public iResponse<ControlMode> GetPressureControlMode ( )
		{
			String commandText = "PRESsure:CONTrol:MODE?";

			AnalyseReturnValueHandler<ControlMode> handler = delegate ( String[] returnValue, out ControlMode result )
			{
				result = ControlMode.None;

				if ( !string.IsNullOrEmpty( returnValue[ 0 ] ) )
				{
					// An unrecognised non-empty code still returns true, with result None; only
					// empty text fails.
					switch ( returnValue[ 0 ] )
					{
						case "0":
							result = ControlMode.Fast;
							break;

						case "1":
							result = ControlMode.Standard;
							break;

						case "2":
							result = ControlMode.Custom;
							break;
					}

					return true;
				}

				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置压力控制模式 
		/// </summary>
		public iResponse SetPressureControlMode ( ControlMode mode )
		{
			String commandText = String.Format ( "PRESsure:CONTrol:MODE {0}", ( int ) mode );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取控制压力变化率 
		/// </summary>
		public iResponse<ControlSlewrate> GetControlSlewrate ( )
		{
			String commandText = "PRESsure:CONTrol:SLEWrate?";

			AnalyseReturnValueHandler<ControlSlewrate> handler = delegate ( String[] returnValue, out ControlSlewrate result )
			{
				result = new ControlSlewrate ( );

				if ( !string.IsNullOrEmpty( returnValue[ 0 ] ) )
				{
					// Fields are the limit flag (1 means Limit, anything else NoLimit), the value
					// and the unit. At least three fields are required.
					String[] arr = returnValue[ 0 ].Split ( ',' );
					if ( arr.Length > 2 )
					{
						result.Mode = arr[ 0 ] == "1" ? ControlSlewrateMode.Limit : ControlSlewrateMode.NoLimit;
						// The value is read only in Limit mode, and a failed number parse leaves
						// it at 0. An unparsed unit leaves Unit unset, but the handler still
						// reports success.
						if ( result.Mode == ControlSlewrateMode.Limit )
						{
							double value = 0;
							DataConverter.ICStringToDouble( arr[ 1 ], out value );
							result.Value = value;
						}

						Unit unit;
						if ( PressureUnit.TryParse( arr[ 2 ].Trim( ), out unit ) )
							result.Unit = unit;

						return true;
					}
				}

				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置压力变化率最大 
		/// </summary>
		public iResponse SetMaxControlSlewrate ( )
		{
			String commandText = "PRESsure:CONTrol:SLEWrate:MAX";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 设置压力变化率限制 
		/// </summary>
		public iResponse SetControlSlewrateLimit ( double value )
		{
			String commandText = String.Format ( "PRESsure:CONTrol:SLEWrate:LIMIt {0}", iAnalyzer.DoubleToICString ( value ) );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取控制压力变化率限制门限 
		/// </summary>
		public iResponse<PressureRange> GetControlSlewrateRange ( )
		{
			// The reply is low,high,unit. The two values are parsed without trimming, while the
			// unit is trimmed.
			List<iResult> result = new List<iResult>();
			iErrorCode err = new iErrorCode();
			String commandText = "DIAGnostic:SLEWrate:LIMIt:THREshold?";
			int fortime = 0;
			while (true)
			{
				iResult response = Execute(commandText );

				result.Add ( response );

				String value = string.Empty;

				if ( AnalyseResult ( out value, out err, response ) )
				{
					double upValue = double.NaN;
					double dowmValue = double.NaN;
					Unit unit = PressureUnit.unknown;
					String[] arr = value.Split ( ',' );
					if ( arr.Length > 2 )
					{
						if ( iAnalyzer.ICStringToDouble( arr[ 0 ], out dowmValue ) && iAnalyzer.ICStringToDouble( arr[ 1 ], out upValue ) && !string.IsNullOrEmpty( arr[ 2 ].Trim( ) ) && PressureUnit.TryParse( arr[ 2 ].Trim( ), out unit ) )
							return new iResponse<PressureRange> ( result, new PressureRange ( dowmValue, upValue, unit ) );
						else
						{
							err = iErrorCode.Fault3001;
						}
					}
					else
					{
						err = iErrorCode.Fault2001;
					}
				}
				fortime++;
				if ( fortime > this.RetryCount )
					break;
				Thread.Sleep ( this.RetryTimeSpan );
				
			}

			return new iResponse<PressureRange> ( result, err );
		}

		/// <summary>
		/// 获取控制压力稳定度 
		/// </summary>
		public iResponse<string> GetPressureControlstable ( )
		{
			String commandText = String.Format ( "PRESsure:CONTrol:STABility?" );

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 设置控制压力稳定度 
		/// </summary>
		public iResponse SetPressureControlstable ( bool isPercent, double stable, int time )
		{
			// isPercent true is sent as 0 and false as 1; the stability value and time follow in
			// that order.
			String commandText = String.Format ( "PRESsure:CONTrol:STABility {0},{1},{2}", isPercent ? 0 : 1, iAnalyzer.DoubleToICString ( stable ), time );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取压力安全值 
		/// </summary>
		public iResponse<OpenCloseState> GetSetPointLimitState ( )
		{
			String commandText = "PRESsure:PLIMit:ENABle?";

			// InnerGetOpenCloseState reads 1, ON or RUNNING as Open and 0, OFF or EXITED as Close,
			// ignoring case for the words.
			return InnerGetOpenCloseState ( commandText );
		}

		/// <summary>
		/// 设置压力安全值 
		/// </summary>
		public iResponse SetSetPointLimitState ( OpenCloseState state )
		{
			String commandText = String.Format ( "PRESsure:PLIMit:ENABle {0}", ( int ) state );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取压力安全门限 
		/// </summary>
		public iResponse<PressureRange> GetSetPointLimitPressureRange ( )
		{
			// Unlike the other range readers, this one scans the whole reply. The first two
			// numbers are the bounds, and the unit text is the reply with its first parenthesised
			// group and all spaces removed.
			List<iResult> result = new List<iResult>();
			iErrorCode err = new iErrorCode();
			String commandText = "PRESsure:PLIMit?";
			int fortime = 0;
			while (true)
			{
				iResult response = Execute(commandText );
				result.Add ( response );

				String value = string.Empty;

				if ( AnalyseResult ( out value, out err, response ) )
				{
					double upValue = double.NaN;
					double dowmValue = double.NaN;
					Regex regex1 = new Regex( @"\(.*?\)" );
					string unitstr = value.Replace( regex1.Match( value ).ToString( ), "" ).Replace( " ", "" );
					Regex regex = new Regex( @"-*\d*\.*\d+" );
					MatchCollection mc = regex.Matches( value );


					if ( mc.Count < 2 )
					{
						err = iErrorCode.Fault2001;
					}
					else if ( iAnalyzer.ICStringToDouble( mc[ 0 ].Value, out dowmValue ) && iAnalyzer.ICStringToDouble( mc[ 1 ].Value, out upValue ) && !string.IsNullOrEmpty( unitstr ) && PressureUnit.Parse( unitstr ) != Unit.unknown )
						return new iResponse<PressureRange> ( result, new PressureRange ( dowmValue, upValue, PressureUnit.Parse ( unitstr ) ) );
					else
					{
						err = iErrorCode.Fault3001;
					}
				}
				fortime++;
				if ( fortime > this.RetryCount )
					break;
				Thread.Sleep ( this.RetryTimeSpan );
				
			}
			return new iResponse<PressureRange> ( result, err );
		}

		/// <summary>
		/// 设置压力安全门限 
		/// </summary>
		public iResponse SetSetPointLimitPressureRange ( double downValue, double upValue )
		{
			String scpiCommand = String.Format ( "PRESsure:PLIMit {0},{1}", DataConverter.DoubleToICString ( downValue ), DataConverter.DoubleToICString ( upValue ) );

			return OnExecuteCheckError ( scpiCommand );
		}

		/// <summary>
		/// 判断是否支持表压和绝压的切换 
		/// </summary>
		public iResponse<OpenCloseState> GetSupportSwitchPressureType ( )
		{
			String commandText = "PRESsure:TYPE?";

			// This reads the second field of the PRESsure:TYPE? reply, whose first field
			// GetPressureType reads. 1 is Open and 0 is Close; other values leave UnKnown but
			// still succeed.
			AnalyseReturnValueHandler<OpenCloseState> handler = delegate ( String[] returnValue, out OpenCloseState result )
			{
				result = OpenCloseState.UnKnown;

				if ( !string.IsNullOrEmpty( returnValue[ 0 ] ) )
				{
					String[] arr = returnValue[ 0 ].Split ( ',' );
					if ( arr.Length > 1 )
					{
						if ( arr[ 1 ].Equals( "1" ) )
							result = OpenCloseState.Open;
						else if ( arr[ 1 ].Equals( "0" ) )
							result = OpenCloseState.Close;

						return true;
					}
				}

				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 获取压力类型 
		/// </summary>
		public iResponse<PressureType> GetPressureType ( )
		{
			String commandText = "PRESsure:TYPE?";

			AnalyseReturnValueHandler<PressureType> handler = delegate ( String[] returnValue, out PressureType result )
			{
				result = PressureType.UnKnown;

				if ( !string.IsNullOrEmpty( returnValue[ 0 ] ) )
				{
					String[] arr = returnValue[ 0 ].Split ( ',' );
					if ( arr.Length > 1 )
					{
						// Only the first field is parsed, but the reply still needs at least two
						// fields.
						result = ParsePressureType ( arr[ 0 ] );

						return true;
					}
				}

				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置压力类型 
		/// </summary>
		public iResponse SetPressureType ( PressureType type )
		{
			// String.Format writes the enum by name, not by number as most other setters here do.
			String commandText = String.Format ( "PRESsure:TYPE {0}", type );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取压力步进大小 
		/// </summary>
		public iResponse<double> GetPressurePhaseStep ( )
		{
			String commandText = "PRESsure:STEP?";

			return InnerGetDouble ( commandText );
		}

		/// <summary>
		/// 设置压力步进大小 
		/// </summary>
		public iResponse SetPressurePhaseStep ( double setpValue )
		{
			String commandText = String.Format ( "PRESsure:STEP {0}", iAnalyzer.DoubleToICString ( setpValue ) );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 步进控制 - 制定步进上行 
		/// </summary>
		public iResponse SetPressurePhaseStepUp ( )
		{
			String commandText = "PRESsure:STEP:UP";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 步进控制 - 制定步进下行 
		/// </summary>
		public iResponse SetPressurePhaseStepDown ( )
		{
			String commandText = "PRESsure:STEP:DOWN";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取当前压力开关的类型 
		/// </summary>
		public iResponse<SwitchType> GetPressureSwitchType ( )
		{
			String commandText = "PRESsure:SWITch:TYPE?";

			AnalyseReturnValueHandler<SwitchType> handler = delegate ( String[] returnValue, out SwitchType result )
			{
				// Codes 0, 1 and 2 map to Mechanical, NPN and PNP. An unknown non-empty code falls
				// back to Mechanical and still succeeds.
				result = SwitchType.Mechanical;

				if ( !string.IsNullOrEmpty( returnValue[ 0 ] ) )
				{
					switch ( returnValue[ 0 ] )
					{
						case "0":
							result = SwitchType.Mechanical;
							break;

						case "1":
							result = SwitchType.NPN;
							break;

						case "2":
							result = SwitchType.PNP;
							break;
					}

					return true;
				}

				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置当前压力开关的类型 
		/// </summary>
		public iResponse SetPressureSwitchType ( SwitchType type )
		{
			String commandText = String.Format ( "PRESsure:SWITch:TYPE {0}", ( int ) type );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取对应触发器的开关值 
		/// </summary>
		public iResponse<SwitchValue> GetPressureSwitchValue ( )
		{
			// Two queries are sent: the extended-interface state list first, then the switch
			// values.
			String sql = "PRESsure:EXTEnd:INTErface:STATe?";
			String commandText = "PRESsure:SWITch:VALUe?";

			AnalyseReturnValueHandler<SwitchValue> handler = delegate ( String[] returnValue, out SwitchValue result )
			{
				result = new SwitchValue ( );

				if ( string.IsNullOrEmpty( returnValue[ 0 ] ) )
					return false;

				// The handler expects returnValue[0] to hold both replies as two ;-separated
				// parts: first the eight interface states, then the switch pressures.
				String[] arr = returnValue[ 0 ].Split ( ';' );
				if ( arr.Length == 2 )
				{
					OpenCloseState currentStatus = OpenCloseState.UnKnown;
					if ( !string.IsNullOrEmpty( arr[ 0 ] ) )
					{
						String[] strState = arr[ 0 ].Split ( ',' );
						if ( strState.Length == 8 )
						{
							// Index 7 of the state list is the switch, the same position
							// GetExtendInterfaceState uses for ExtendInterfaceType.Switch.
							String currSate = strState[ 7 ];
							if ( currSate.Equals( "1" ) )
							{
								currentStatus = OpenCloseState.Open;
							}
							else if ( currSate.Equals( "0" ) )
							{
								currentStatus = OpenCloseState.Close;
							}
						}
					}
					result.CurrentStatus = currentStatus;

					// The switch part holds two value,unit pairs separated by &. The first pair
					// becomes pressureBlue and the second pressureAction.
					String[] list = arr[ 1 ].Split ( '&' );
					if ( list.Length < 2 )
						return false;

					String[] list2 = list[ 1 ].Split ( ',' );
					String[] list1 = list[ 0 ].Split ( ',' );
					if ( list2.Length == 2 && list1.Length == 2 )
					{
						Pressure pressureAction = Pressure.Empty;
						double apValue = double.NaN;
						Unit apUnit = PressureUnit.unknown;
						if ( iAnalyzer.ICStringToDouble( list2[ 0 ], out apValue ) && PressureUnit.TryParse( list2[ 1 ], out apUnit ) )
						{
							pressureAction = new Pressure ( apValue, apUnit );
						}

						Pressure pressureBlue = Pressure.Empty;
						double fwValue = double.NaN;
						Unit fwUnit = PressureUnit.unknown;
						if ( iAnalyzer.ICStringToDouble( list1[ 0 ], out fwValue ) && PressureUnit.TryParse( list1[ 1 ], out fwUnit ) )
						{
							pressureBlue = new Pressure ( fwValue, fwUnit );
						}

						// If neither pressure parsed, only CurrentStatus is filled and the call
						// still succeeds.
						if ( pressureBlue.IsEmpty( ) && pressureAction.IsEmpty( ) )
							return true;

						// The order depends on the present state. When closed, the first action is
						// opening at pressureAction, if known, and the second is closing at
						// pressureBlue. When open, the first is closing at pressureBlue, if known,
						// and the second is opening at pressureAction. An unknown state sets
						// neither action.
						if ( currentStatus == OpenCloseState.Close )
						{
							if ( !pressureAction.IsEmpty( ) )
								result.FitstActionValue = new SwitchActionValue ( ) { SwitchStatus = OpenCloseState.Open, ActionPressure = pressureAction };

							result.SecondActionValue = new SwitchActionValue ( ) { SwitchStatus = OpenCloseState.Close, ActionPressure = pressureBlue };
						}
						else if ( currentStatus == OpenCloseState.Open )
						{
							if ( !pressureBlue.IsEmpty( ) )
								result.FitstActionValue = new SwitchActionValue ( ) { SwitchStatus = OpenCloseState.Close, ActionPressure = pressureBlue };

							result.SecondActionValue = new SwitchActionValue ( ) { SwitchStatus = OpenCloseState.Open, ActionPressure = pressureAction };
						}

						return true;
					}
				}

				return false;
			};

			return OnExecute ( handler, sql, commandText );
		}

		/// <summary>
		/// 清除压力开关每个开关的信息 
		/// </summary>
		public iResponse ResetPressureSwitchValue ( )
		{
			String commandText = "PRESsure:SWITch:VALUe:RESEt";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取扩展接口触发状态 
		/// </summary>
		public iResponse<OpenCloseState> GetExtendInterfaceState ( ExtendInterfaceType type )
		{
			String sql = "PRESsure:EXTEnd:INTErface:STATe?";

			AnalyseReturnValueHandler<OpenCloseState> handler = delegate ( String[] returnValue, out OpenCloseState result )
			{
				result = OpenCloseState.UnKnown;

				if ( !string.IsNullOrEmpty( returnValue[ 0 ] ) )
				{
					String[] strState = returnValue[ 0 ].Split ( ',' );

					// Exactly eight fields are required, in the order CPS, DRV1, DRV2, DO1, DO2,
					// DO3, DC24, Switch. A type outside that set leaves strValue empty and the
					// parse fails.
					if ( strState.Length == 8 )
					{
						String strValue = "";
						switch ( type )
						{
							case ExtendInterfaceType.CPS:
								strValue = strState[ 0 ];
								break;

							case ExtendInterfaceType.DRV1:
								strValue = strState[ 1 ];
								break;

							case ExtendInterfaceType.DRV2:
								strValue = strState[ 2 ];
								break;

							case ExtendInterfaceType.DO1:
								strValue = strState[ 3 ];
								break;

							case ExtendInterfaceType.DO2:
								strValue = strState[ 4 ];
								break;

							case ExtendInterfaceType.DO3:
								strValue = strState[ 5 ];
								break;

							case ExtendInterfaceType.DC24:
								strValue = strState[ 6 ];
								break;

							case ExtendInterfaceType.Switch:
								strValue = strState[ 7 ];
								break;
						}

						if ( strValue.Equals( "1" ) )
						{
							result = OpenCloseState.Open;
							return true;
						}
						else if ( strValue.Equals( "0" ) )
						{
							result = OpenCloseState.Close;
							return true;
						}
					}
				}

				return false;
			};

			return OnExecute ( handler, sql );
		}

		/// <summary>
		/// 获取排放压力值 
		/// </summary>
		public iResponse<Pressure> GetVentPressure ( )
		{
			String commandText = "PRESsure:Vent?";

			AnalyseReturnValueHandler<Pressure> handler = delegate ( String[] returnValue, out Pressure pressure )
			{
				// This parses value,unit the same way as GetPressureModuleMeasure.
				String[] arr = returnValue[ 0 ].Split ( ',' );
				if ( arr.Length > 1 )
				{
					double measureValue = double.NaN;
					Unit measureUnit = PressureUnit.unknown;
					if ( DataConverter.ICStringToDouble( arr[ 0 ].Trim( ), out measureValue ) && PressureUnit.TryParse( arr[ 1 ].Trim( ), out measureUnit ) )
					{
						pressure = new Pressure ( measureValue, measureUnit );
						return true;
					}
				}

				pressure = default( Pressure );
				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 返回设备主界面 
		/// </summary>
		public iResponse SetDeviceGoBackToMainForm ( )
		{
			String commandText = "SYSTem:HOME";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取触摸屏锁定状态 
		/// </summary>
		public iResponse<bool> GetScreenState ( )
		{
			String commandText = "SYSTem:LOCK?";

			return InnerGetBoolean ( commandText );
		}

		/// <summary>
		/// 设置触摸屏锁定状态 
		/// </summary>
		public iResponse SetScreenState ( bool state )
		{
			String commandText = String.Format ( "SYSTem:LOCK {0}", state ? "1" : "0" );

			return OnExecuteCheckError ( commandText );
		}

		
		/// <summary>
		/// 获取设备IP地址 
		/// </summary>
		public iResponse<string> GetStaticETHemetIPAddress()
		{
			String commandText = "SYSTem:ETHernet:ADDRess?";

			return OnExecute(commandText);
		}

		/// <summary>
		/// 获取控制器应用程序版本信息 
		/// </summary>
		public iResponse<string> GetiVersion_Application ( )
		{
			// The argument is quoted inside the command; IsExist relies on this reply.
			String commandText = "SYSTem:VERSion? \"APPLication\"";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 读取控制板固件版本 
		/// </summary>
		public iResponse<string> GetiVersion_IndustriaLcontrolBoard ( )
		{
			String commandText = "DIAGnostic:BASE:BOARd:VERSion?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取控制器OS程序版本信息 
		/// </summary>
		public iResponse<string> GetVersion_OS ( )
		{
			String commandText = "SYSTem:VERSion? \"CONTroller:FIRMware\"";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取控制器OS主板信息 
		/// </summary>
		public iResponse<string> GetHardVersion_OS ( )
		{
			String commandText = "SYSTem:VERSion? \"CONTroller:HARDware\"";


			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取设备BIOS版本号 
		/// </summary>
		public iResponse<string> GetBIOS_OS ( )
		{
			String commandText = "DIAGnostic:BASE:BOARd:BIOS?";


			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取设备的镜像OS信息 
		/// </summary>
		public iResponse<string> GetMirrorVersion_OS ( )
		{
			String commandText = "DIAGnostic:SYSTem:SOFTware:VERSion?";


			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取设备SSD的编号 
		/// </summary>
		public iResponse<string> GetSSD_SN ( )
		{
			String commandText = "DIAGnostic:SSD:SN?";


			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取设备SSD的型号 
		/// </summary>
		public iResponse<string> GetSSD_Model ( )
		{
			String commandText = "DIAGnostic:SSD:MODEl?";


			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取设备USBkey的编号 
		/// </summary>
		public iResponse<string> GetUDSIK ( )
		{
			String commandText = "DIAGnostic:SYSTem:UDISk?";


			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取控制器模块硬件版本 
		/// </summary>
		public iResponse<string> GetModuelHardVersion_OS ( string moduelnumber )
		{
			// moduelnumber is inserted as given into the quoted MODUle{n}:FIRMware argument.
			String commandText = string.Format ( "SYSTem:VERSion? \"MODUle{0}:FIRMware\"", moduelnumber );


			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取前门检查状态 
		/// </summary>
		public iResponse<string> GetDoorCheck ( )
		{
			String commandText = "DIAGnostic:CHECk:FRONt:DOOR?";


			return OnExecute ( commandText );
		}

		/// <summary>
		/// 设置前门检查状态 
		/// </summary>
		public iResponse SetDoorCheck ( string ischeck )
		{
			// ischeck is appended unchanged, so the caller supplies the exact argument text.
			String commandText = "DIAGnostic:CHECk:FRONt:DOOR " + ischeck;


			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取前门状态 
		/// </summary>
		public iResponse<string> GetDoorState ( )
		{
			String commandText = "DIAGnostic:FRONt:DOOR?";


			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取开机LOGO 
		/// </summary>
		public iResponse<string> GetOpenLogo ( )
		{
			String commandText = "DIAGnostic:LOGO?";


			return OnExecute ( commandText );
		}

		/// <summary>
		/// 设置开机LOGO 
		/// </summary>
		public iResponse SetOpenLogo ( string company )
		{
			String commandText = "DIAGnostic:LOGO " + company;


			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 语言指令,获得语言类型 
		/// </summary>
		public iResponse<string> GetLanguage ( )
		{
			String commandText = "SYSTem:LANGuage?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 语言指令,设置语言类型 
		/// </summary>
		public iResponse SetLanguage ( string Language )
		{
			String commandText = "SYSTem:LANGuage " + Language;


			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 调整声音大小 
		/// </summary>
		public iResponse SetVOLUme ( int VOLUme )
		{
			String commandText = "SYSTem:VOLUme " + VOLUme.ToString ( );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 查询声音大小 
		/// </summary>
		public iResponse<int> GetVOLUme ( )
		{
			String commandText = "SYSTem:VOLUme?";

			AnalyseReturnValueHandler<int> handler = delegate ( String[] returnValue, out int result )
			{
			    string str = returnValue[0];
			    // The 999 placeholder never survives, because int.TryParse overwrites result and
			    // sets 0 when the text is not an integer.
			    result = 999;
				
				if ( int.TryParse( str, out result ) )
				{
					return true;
				}else
					return false;
				
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置触摸屏声音 
		/// </summary>
		public iResponse Setvoise ( bool sound )
		{
			String commandText = "SYSTem:VOLUme:TOUCH " + ( sound ? "1" : "0" );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 设置提示音 
		/// </summary>
		public iResponse SetvoisePROMpt ( bool sound )
		{
			String commandText = "SYSTem:VOLUme:PROMpt " + ( sound ? "1" : "0" );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 设置量程警告音 
		/// </summary>
		public iResponse SetvoiseOVERrange ( bool sound )
		{
			String commandText = "SYSTem:VOLUme:OVERrange " + ( sound ? "1" : "0" );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取系统日期 
		/// </summary>
		public iResponse<DateTime> GetSystemDate ( )
		{
			String commandText = "SYSTem:DATE?";

			AnalyseReturnValueHandler<DateTime> handler = delegate ( String[] returnValue, out DateTime result )
			{
				// The device separates date parts with commas. Turning them into slashes lets
				// DateTime.TryParse read them under the current culture.
				string str = returnValue[ 0 ].Replace( ",", "/" );
				result = DateTime.MinValue;
				if ( DateTime.TryParse( str, out result ) )
					return true;
				else
					return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置系统日期 
		/// </summary>
		public iResponse SetSystemDate ( DateTime dateTime )
		{
			// Parts are sent without zero padding, so month 3 goes out as 3.
			String DT = dateTime.Year.ToString ( ) + "," + dateTime.Month.ToString ( ) + "," + dateTime.Day.ToString ( );

			return OnExecuteCheckError ( "SYSTem:DATE " + DT );
		}

		/// <summary>
		/// 获取系统时间 
		/// </summary>
		public iResponse<DateTime> GetSystemTime ( )
		{
			String commandText = "SYSTem:TIME?";

			AnalyseReturnValueHandler<DateTime> handler = delegate ( String[] returnValue, out DateTime result )
			{
				// Time parts arrive comma-separated and become colon-separated before parsing.
				string str = returnValue[ 0 ].Replace( ",", ":" );
				result = DateTime.MinValue;
				if ( DateTime.TryParse( str, out result ) )
					return true;
				else
					return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置系统时间 
		/// </summary>
		public iResponse SetSystemTime ( DateTime dateTime )
		{
			String DT = dateTime.Hour.ToString ( ) + "," + dateTime.Minute.ToString ( ) + "," + dateTime.Second.ToString ( );

			return OnExecuteCheckError ( "SYSTem:TIME " + DT );
		}

		/// <summary>
		/// 设置出厂日期 
		/// </summary>
		public iResponse SetManufactureDate ( DateTime dateTime )
		{
			// The manufacture date is written to MFRDate using dashes; SetProductionTime writes
			// LFRDate in the same form.
			String DT = dateTime.Year.ToString ( ) + "-" + dateTime.Month.ToString ( ) + "-" + dateTime.Day.ToString ( );

			return OnExecuteCheckError ( "DIAGnostic:ELECtricity:MFRDate " + DT );
		}

		/// <summary>
		/// 设置生产日期 
		/// </summary>
		public iResponse SetProductionTime ( DateTime dateTime )
		{
			String DT = dateTime.Year.ToString ( ) + "-" + dateTime.Month.ToString ( ) + "-" + dateTime.Day.ToString ( );

			return OnExecuteCheckError ( "DIAGnostic:ELECtricity:LFRDate " + DT );
		}

		/// <summary>
		/// 获取生产日期 
		/// </summary>
		public iResponse<DateTime> GetProductionDate ( )
		{
			// This reads the MFRDate field, the one SetManufactureDate writes; dashes become
			// slashes before parsing.
			String commandText = "DIAGnostic:ELECtricity:MFRDate?";

			AnalyseReturnValueHandler<DateTime> handler = delegate ( String[] returnValue, out DateTime result )
			{
				string str = returnValue[ 0 ].Replace( "-", "/" );
				result = DateTime.MinValue;
				if ( DateTime.TryParse( str, out result ) )
					return true;
				else
					return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 获取出厂日期 
		/// </summary>
		public iResponse<DateTime> GetManufactureDate ( )
		{
			// This reads LFRDate, the field SetProductionTime writes.
			String commandText = "DIAGnostic:ELECtricity:LFRDate?";

			AnalyseReturnValueHandler<DateTime> handler = delegate ( String[] returnValue, out DateTime result )
			{
                string str = returnValue[0].Replace( "-", "/" );
                result = DateTime.MinValue;
				if ( DateTime.TryParse( str, out result ) )
					return true;
				else
					return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 判断对象是否存在 
		/// </summary>
		/// <returns>是否存在</returns>
		public override bool IsExist ( )
		{
			// The device counts as present only if the application version query succeeds and the
			// text starts with the fixed three-letter prefix.
			iResponse<string> cmdresult = this.GetiVersion_Application ( );
			if ( cmdresult.IsCorrect )
			{
				if ( cmdresult.Result.StartsWith( "MPC" ) )
					return true;
				else
				{
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// 读取控制板编号 
		/// </summary>
		public iResponse<string> GetContorllerNumber ( )
		{
			String commandText = "DIAGnostic:CONTrolboard:SN?";

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
                // The result is the first comma field with single quotes removed and surrounding
                // spaces trimmed.
                string[] str = returnValue[0].Split(',');
                if (str.Length >= 1)
                {
                    result = str[0].Replace("'", "").Trim();
                    return true;
                }
			    result = string.Empty ;
			    return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置控制板编号 
		/// </summary>
		public iResponse SetControllerNumber ( string SN )
		{
			String commandText = "DIAGnostic:CONTrolboard:SN " + SN;


			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 读取设备的编号 
		/// </summary>
		public iResponse<string> GetSerialNumber ( )
		{
			String commandText = "DIAGnostic:IDN?";

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
                string[] str = returnValue[0].Split(',');
			    if (str.Length >= 1)
			    {
			        result = str[0].Replace("'", "").Trim();
			        return true;
			    }
			    result = string.Empty;
			    return false;
			    
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 读取设备的编号idn 
		/// </summary>
		public iResponse<string> Getdevidn( )
		{
			String commandText = "*idn?";

			return OnExecute(commandText);
		}

		/// <summary>
		/// 设置设备的编号 
		/// </summary>
		public iResponse SetSerialNumber ( string SN )
		{
			String commandText = "DIAGnostic:IDN " + SN;


			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 主机编号 
		/// </summary>
		public iResponse SetHostComponentNumber ( string SN )
		{
			String commandText = "DIAGnostic:BOARdid " + SN;


			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 查询主机编号 
		/// </summary>
		public iResponse<string> GetHostComponentNumber ( )
		{
			String commandText = "DIAGnostic:BOARdid?";

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				string[] str = returnValue[ 0 ].Split( ',' );
				if ( str.Length >= 1 )
				{
					result = str[ 0 ].Replace( "'", "" ).Trim();
					return true;
				}
				result = string.Empty;
				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 获取设备一级类型 
		/// </summary>
		public iResponse<string> GetDevType ( )
		{
			String commandText = "DIAGnostic:MODel?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 设置设备一级类型 
		/// </summary>
		public iResponse SetPrimaryDevType ( string devType )
		{
			// The type text is wrapped in double quotes, whereas SetDeviceMedium sends its text
			// unquoted.
			String commandText = string.Format ( "DIAGnostic:MODel \"{0}\"", devType );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取设备二级类型 
		/// </summary>
		public iResponse<string> GetDeviceMedium ( )
		{
			String commandText = "PRESsure:MEDIum:NAME?";

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				// A blank reply fails the parse and leaves the X placeholder as the result.
				result = "X";
				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value;

				return true;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置设备二级类型 
		/// </summary>
		public iResponse SetDeviceMedium ( string type )
		{
			String commandText = string.Format ( "PRESsure:MEDIum:NAME {0}", type );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 关闭外检 
		/// </summary>
		public iResponse SetCheckerClose ( )
		{
			String commandText = "DIAGnostic:SCREen:CHECker 0,0";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 开始外检 
		/// </summary>
		public iResponse SetCheckerMain ( )
		{
			String commandText = string.Format ( "DIAGnostic:SCREen:CHECker 1,0" );

			// A policy built for this command replaces the default one for this call only.
			return OnExecuteCheckError ( new iPolicy ( 3000, 300, 3 ), commandText );
		}

		/// <summary>
		/// 打开检测功能 
		/// </summary>
		public iResponse SetCheckerOpen (ProgramFunction function )
		{
			// SetCheckerOpen and SetCheckerSelect send the identical command, built from the
			// function's integer value.
			String commandText = string.Format ( "DIAGnostic:SCREen:CHECker 2,{0}", Convert.ToInt32 ( function ) );

			return OnExecuteCheckError ( new iPolicy ( 3000, 300, 3 ), commandText );
		}

		/// <summary>
		/// 选择检测功能 
		/// </summary>
		public iResponse SetCheckerSelect ( ProgramFunction function )
		{
			String commandText = string.Format ( "DIAGnostic:SCREen:CHECker 2,{0}", Convert.ToInt32 ( function ) );

			return OnExecuteCheckError ( new iPolicy ( 3000, 300, 3 ), commandText );
		}

		/// <summary>
		/// 读取检测功能状态 
		/// </summary>
		public iResponse<ProgramFunctionCheckResult> GetCheckerState ( ProgramFunction function )
		{
			String commandText = "DIAGnostic:SCREen:CHECker 3,0";

			AnalyseReturnValueHandler<ProgramFunctionCheckResult> handler = delegate ( String[] returnValue, out ProgramFunctionCheckResult result )
			{
				// The reply is a comma list of check results, with function value n at position
				// n-1; function value 3 reads str[2]. Value 0 or a list shorter than n yields
				// Unknow and fails. Convert.ToInt32 throws on non-numeric text before the cast.
				string[] str = returnValue[ 0 ].Split( ',' );

				int fromInt = ( int ) function;
				if ( fromInt != 0 )
				{
					if ( str.Length >= fromInt )
					{
						string strResult = str[ fromInt - 1 ];

						result = ( ProgramFunctionCheckResult ) Convert.ToInt32( strResult );
						return true;
					}
				}
				result = ProgramFunctionCheckResult.Unknow;
				return false;
			};

			return OnExecute ( handler, new iPolicy ( 3000, 100, 3 ), commandText );
		}

		/// <summary>
		/// 获取设备致命错误号 
		/// </summary>
		public iResponse<string> GetControllerException ( )
		{
			String commandText = "DIAGnostic:CONTroller:EXCeption?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 执行自检测试操作 
		/// </summary>
		public iResponse SetSelfCheck ( CheckType Tpye, CheckDo doing )
		{
			// Check type and action go out as integers. GetSelfCheck and GetSelfCheckError send
			// the same command with action codes 3 and 4 to read results back.
			String commandText = "DIAGnostic:CONTroller:TEST " + Convert.ToInt32 ( Tpye ).ToString ( ) + "," + Convert.ToInt32 ( doing ).ToString ( );


			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 读取测试自检状态 
		/// </summary>
		public iResponse<string> GetSelfCheckError ( CheckType Tpye )
		{
			String commandText = "DIAGnostic:CONTroller:TEST " + Convert.ToInt32 ( Tpye ).ToString ( ) + ",4";

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				result = "X";
				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;
				result = value;
				return true;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 自检结果 
		/// </summary>
		public iResponse<string> GetSelfCheck ( CheckType Tpye )
		{
			String commandText = "DIAGnostic:CONTroller:TEST " + Convert.ToInt32 ( Tpye ).ToString ( ) + ",3";

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				result = "X";
				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;
				result = value;
				return true;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 读取当前显示信息 
		/// </summary>
		public iResponse<List<OperationInfoType>> GetOperationInfo ( )
		{
			String commandText = "DIAGnostic:OPERation:INFO?";

			AnalyseReturnValueHandler<List<OperationInfoType>> handler = delegate ( String[] returnValue, out List<OperationInfoType> result )
			{
				result = new List<OperationInfoType> ( );

				if ( !string.IsNullOrEmpty( returnValue[ 0 ] ) )
				{
					// A lone 0 means no guidance is shown and returns an empty list. In a longer
					// list, 0 entries and values that Enum.TryParse rejects are skipped.
					if ( returnValue[ 0 ].Equals( "0" ) )
						return true;

					String[] arr = returnValue[ 0 ].Split( ',' );

					if ( arr.Length == 0 )
						return false;
					else
					{
						foreach ( String value in arr )
						{
							OperationInfoType type = OperationInfoType.Unknow;
							if ( !value.Equals( "0" ) && Enum.TryParse( value, out type ) )
								result.Add ( type );
						}

						return true;
					}
				}

				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 清除操作引导 
		/// </summary>
		public iResponse ClearOperationInfo ( )
		{
			String commandText = "DIAGnostic:OPERation:INFO 0";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 设置操作引导 
		/// </summary>
		public iResponse SetOperationInfo ( List<OperationInfoType> types )
		{
			// Between one and four types are accepted; types whose values are 2 and 5 produce
			// DIAGnostic:OPERation:INFO 2,5. ClearOperationInfo sends 0 instead.
			if ( types == null || types.Count < 1 || types.Count > 4 )
				return new iResponse(new List<iResult>(),iErrorCode.Fault4000);

			String[] strTypes = types.Select( type => ( ( int ) type ).ToString ( ) ).ToArray( );

			String values = string.Join ( ",", strTypes );

			String commandText = string.Format ( "DIAGnostic:OPERation:INFO {0}", values );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 执行CMD命令 
		/// </summary>
		public iResponse<string> GetCMDResult(string CMD)
		{
			// This bypasses the text command path. The command plus CR LF is encoded as UTF-8 and
			// sent as an iBinaryCommand with its own policy, and the raw reply bytes are decoded
			// as UTF-8.
			string strCmd = CMD + "\r\n";
			byte[] bt = Encoding.UTF8.GetBytes(strCmd);

			iResult response = Execute(new iBinaryCommand(bt), new iPolicy(1000, 100, 3));

			if ( response.IsCorrect )
			{
				string val = Encoding.UTF8.GetString(response.Data);

				return new iResponse<String>(new List<iResult>() { response }, val);
			}
			else
				return new iResponse<String>(new List<iResult>() { response }, "");
		}

		/// <summary>
		/// This works like the one-argument overload, with the caller's three values passed to the
		/// iPolicy constructor in the same order. On failure the response carries an empty string
		/// rather than an error code.
		/// </summary>
		public iResponse<string> GetCMDResult( string CMD, int Waitime, int cmdtime, int trynum )
		{
			string strCmd = CMD + "\r\n";
			byte[] bt = Encoding.UTF8.GetBytes( strCmd );

			iResult response = Execute( new iBinaryCommand( bt ), new iPolicy( Waitime, cmdtime, trynum ) );

			if ( response.IsCorrect )
			{
				string val = Encoding.UTF8.GetString( response.Data );

				return new iResponse<String>( new List<iResult>( ) { response }, val );
			}
			else
				return new iResponse<String>( new List<iResult>( ) { response }, "" );
		}

		/// <summary>
		/// 读取排风液一体机风扇 
		/// </summary>
		public iResponse<string> GetFANConfig ( )
		{
			string cmd = "TEST:FAN?";

			return OnExecute( cmd );
		}

		/// <summary>
		/// 设置排风液一体机风扇 
		/// </summary>
		public iResponse SetFANConfig ( string mode, string Ratio )
		{
			// mode and Ratio are joined by a comma and sent unchanged.
			string cmd = "TEST:FAN " + mode + "," + Ratio;

			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 设置板卡排风液一体机风扇 
		/// </summary>
		public iResponse SetBoardFANConfig ( string mode, string Ratio )
		{
			string cmd = "TEST:BOARd:FAN " + mode + "," + Ratio;

			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 设置测量状态、工作模式、压力开关量程下限和上限。 
		/// </summary>
		public iResponse SetSwitchMeasure ( SwitchWorkState switchWorkState, double rangeDown, double rangeUp, SwitchWorkMode switchWorkMode = SwitchWorkMode.VariableRate )
		{
			// The order on the wire is state, mode, lower bound, upper bound; the mode defaults to
			// VariableRate.
			string cmd = string.Format( "SWITch:MODE {0},{1},{2},{3}", ( int ) switchWorkState, ( int ) switchWorkMode, DataConverter.DoubleToICString( rangeDown ), DataConverter.DoubleToICString( rangeUp ) );

			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 设置气路板阀门状态 
		/// </summary>
		public iResponse SetControlValve ( string isSwitch, string isVinL, string isVinH, string isVoutL, string isVoutH, string isPump, string isPiston )
		{
			// The seven valve arguments are sent as given, comma-separated, in parameter order.
			string cmd = string.Format( "DIAGnostic:CONTroller:VALVe {0},{1},{2},{3},{4},{5},{6}", isSwitch, isVinL, isVinH, isVoutL, isVoutH, isPump, isPiston );

			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 获取气路板阀门状态 
		/// </summary>
		public iResponse<string> GetControlValve ( )
		{
			string cmd = "DIAGnostic:CONTroller:VALVe?";

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				result = "";

				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value.Trim ( );

				return true;
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 清除压力模块  
		/// </summary>
		public iResponse ClearPressureModel ( ModuelAddress address )
		{
			// This is a module passthrough write in which the address integer prefixes W:OZERO.
			// The inner Format builds the text, and the outer Format returns it unchanged because
			// it holds no placeholders.
			string cmd = string.Format( string.Format( "{0}:W:OZERO",(int)address ) );

			return OnExecuteCheckError( cmd );
		}


		/// <summary>
		/// 查询模块固件版本 
		/// </summary>
		public iResponse<string> GetModuleVersion ( ModuelAddress address )
		{
			// Sub-module passthrough commands take the form address:R:name and are sent with echo
			// handling off. The flag is shared instance state, so any other call made in the
			// meantime also runs without echo.
			base.IsSupportECHO = false;

			string cmd = string.Format( "{0}:R:OVER", ( int ) address );

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				// Echo is switched back on inside the handler, so it is restored once a reply is
				// handed to parsing.
				base.IsSupportECHO = true;

				result = "";

				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				// Only the literal 1:F:OVER: marker is removed; any other text in the reply stays
				// in the result.
				result = value.Replace( "1:F:OVER:", "" );

				return true;
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 查询模块编号 
		/// </summary>
		public iResponse<string> GetModuleSN ( ModuelAddress address )
		{
			// This follows the same passthrough pattern as GetModuleVersion for the module code,
			// stripping 1:F:OCODE:.
			base.IsSupportECHO = false;

			string cmd = string.Format( "{0}:R:OCODE", ( int ) address );

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				base.IsSupportECHO = true;

				result = "";

				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value.Replace( "1:F:OCODE:", "" );

				return true;
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 读取模块产品型号 
		/// </summary>
		public iResponse<string> GetAtomSN ( ModuelAddress address )
		{
			base.IsSupportECHO = false;

			// The command text ends with a space after OTYPE, and that space is sent as part of
			// the command.
			string cmd = string.Format( "{0}:R:OTYPE ", ( int ) address );

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				base.IsSupportECHO = true;

				result = "";

				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value.Replace( "1:F:OTYPE:", "" );

				return true;
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 读取模块量程 
		/// </summary>
		public iResponse<string> GetModuleRange ( ModuelAddress address )
		{
			base.IsSupportECHO = false;

			string cmd = string.Format( "{0}:R:ORAN", ( int ) address );

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				base.IsSupportECHO = true;

				result = "";

				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value.Replace( "1:F:ORAN:", "" );

				return true;
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 读取模块测量值 
		/// </summary>
		public iResponse<string> GetModuleValue ( ModuelAddress address )
		{
			base.IsSupportECHO = false;

			string cmd = string.Format( "{0}:R:MRMD", ( int ) address );

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				base.IsSupportECHO = true;

				result = "";

				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value.Replace( "1:F:MRMD:", "" );

				return true;
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 读取模块测量温度 
		/// </summary>
		public iResponse<string> GetModuleTemperature ( ModuelAddress address )
		{
			base.IsSupportECHO = false;

			string cmd = string.Format( "{0}:R:OTEMP", ( int ) address );

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				base.IsSupportECHO = true;

				result = "";

				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value.Replace( "1:F:OTEMP:", "" );

				return true;
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 设置模块单位 
		/// </summary>
		public iResponse<string> SetModuelUnit ( ModuelAddress address, ModuelUnit moduelUnit )
		{
			base.IsSupportECHO = false;

			// The unit code is written as a fourth colon-separated field, so an address value of 1
			// and a unit value of 2 give 1:W:OUNIT:2. The reply comes back with its 1:F:OUNIT:
			// marker stripped.
			string cmd = string.Format( "{0}:W:OUNIT:{1}", ( int ) address, ( int ) moduelUnit );

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				base.IsSupportECHO = true;

				result = "";

				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value.Replace( "1:F:OUNIT:", "" );

				return true;
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 获取阀门终端温度 
		/// </summary>
		public iResponse<string> GetValveTerminalTemperature ( )
		{
			string cmd = "DIAGnostic:VALVe:TERMinal:TEMPerature?";

			return OnExecute( cmd );
		}

		/// <summary>
		/// 获取气路板阀门状态 
		/// </summary>
		public iResponse<string> GetValveState ( )
		{
			string cmd = "DIAGnostic:GAS:BOARd:VALVe?";

			return OnExecute( cmd );
		}

		/// <summary>
		/// 设置气路板阀门状态 
		/// </summary>
		public iResponse SetValveState ( string Vin, string Vout, string Pump, string Vent, string V1, string V2, string V3, string V4, string V5, string V6, string IV )
		{
			// The eleven valve arguments are sent unchanged in parameter order.
			string cmd = string.Format( "DIAGnostic:GAS:BOARd:VALVe {0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}", Vin, Vout, Pump, Vent, V1, V2, V3, V4, V5, V6, IV );

			return OnExecuteCheckError( cmd );

		}

		/// <summary>
		/// 获取外置标准表压力。 
		/// </summary>
		public iResponse<Pressure> GetStandardPressure ( )
		{
			// The quoted text is the external standard's own command, carried inside
			// DIAGnostic:FW:SERial. Unit.unknown is passed, so the returned Pressure carries no
			// unit.
			string cmd = "DIAGnostic:FW:SERial \"MEASURE?\"";

			return InnerGetPressurebyUnit( Unit.unknown, cmd );
		}

		/// <summary>
		/// 获取标准表设置的压力单位。 
		/// </summary>
		public iResponse<Unit> GetStandardPressureUnit ( )
		{
			string cmd = "DIAGnostic:FW:SERial \"UNIT:PRESsure?\"";

			AnalyseReturnValueHandler<Unit> handler = delegate ( String[] returnValue, out Unit result )
			{
				// Question marks are removed before the unit is parsed.
				string str = returnValue[ 0 ].Replace ( "?", string.Empty);
				result = Unit.unknown;
				if (PressureUnit.TryParse(str, out result) )
					return true;
				else
					return false;
			};

			return OnExecute(handler, cmd);
		}

		/// <summary>
		/// 设置标准表压力单位。 
		/// </summary>
		public iResponse SetStandardPressureUnit ( Unit unit )
		{
			List<iResult> results = new List<iResult>();

			string result = string.Empty;
			iErrorCode err = new iErrorCode();

			string unitstr = string.Empty;
			// The unit text comes from a different UnitIDConverter table than the one
			// SetPressureModuleUnit uses. Units missing from it fail with Fault4000 before
			// anything is sent.
			if ( Selbera.Comm.Data.Fluke7050.UnitIDConverter.UnitStringDictionary.ContainsKey( unit ) )
				unitstr = Selbera.Comm.Data.Fluke7050.UnitIDConverter.UnitStringDictionary[ unit ];
			else
				return new iResponse ( results, iErrorCode.Fault4000 );

			int fortime = 0;
			while(true)
			{
				// Each attempt sends the set with ExetuteNonQuery, waits 50 ms, then queries the
				// unit and compares; both results are kept.
				iResult cmdResult = base.ExetuteNonQuery( string.Format( "DIAGnostic:FW:SERial \"UNIT {0}\"", unitstr ) );
				results.Add ( cmdResult );

				Thread.Sleep ( 50 );
				cmdResult = Execute ( "DIAGnostic:FW:SERial \"UNIT:PRESsure?\"" );
				results.Add ( cmdResult );

				if ( AnalyseResult ( out result, out err, cmdResult ) )
				{
					// CR, LF and NUL are stripped and the comparison ignores case, so a reply that
					// differs only in case or line ending still matches.
					string setResult = result.Replace ( "\r", string.Empty ).Replace ( "\n", string.Empty ).Replace ( "\0", string.Empty );
					if ( setResult.Trim ( ).ToUpper ( ) == unitstr.ToUpper( ) )
						return new iResponse ( results );
					else
					{
						err = iErrorCode.Fault3001;
					}
				}
				fortime++;
				if ( fortime > this.RetryCount )
					break;
				Thread.Sleep ( this.RetryTimeSpan );
			}

			return new iResponse ( results, err );

		}

		/// <summary>
		/// 获取标准表压力控制状态。 
		/// </summary>
		public iResponse<PressureControlMode> GetStandardControlMode ( )
		{
			List<iResult> results = new List<iResult>();

			string result = string.Empty;
			iErrorCode err = new iErrorCode();
			int fortime = 0;
			while (true)
			{
				string cmd = "DIAGnostic:FW:SERial \"OUTP:MODE?\"";
				iResult cmdResult = Execute( cmd );
				results.Add ( cmdResult );


				if ( AnalyseResult ( out result, out err, cmdResult ) )
				{
					// Contains is checked in the order VENT, MEASURE, ZEROSET, so a reply holding
					// more than one word resolves to the first in that order. Anything else gives
					// Fault3001 and a retry.
					if ( result.ToUpper ( ).Contains( "VENT" ) )
						return new iResponse<PressureControlMode> ( results, PressureControlMode.Vent );
					else if ( result.ToUpper ( ).Contains( "MEASURE" ) )
						return new iResponse<PressureControlMode> ( results, PressureControlMode.Measure );
					else if ( result.ToUpper ( ).Contains( "ZEROSET" ) )
						return new iResponse<PressureControlMode> ( results, PressureControlMode.Zero );
					else
					{
						err = iErrorCode.Fault3001;
					}
				}
				fortime++;
				if ( fortime > this.RetryCount )
					break;
				Thread.Sleep ( this.RetryTimeSpan );
			}
			// After all attempts, the method returns Unknown with the last error and every raw
			// result.
			return new iResponse<PressureControlMode> ( results, err, PressureControlMode.Unknown );

		}

		/// <summary>
		/// 启动标准表清零操作。 
		/// </summary>
		public iResponse SetStandardStartZero ( )
		{
			List<iResult> results = new List<iResult>();

			string result = string.Empty;
			iErrorCode err = new iErrorCode();

			// The mode is read first, and the 500 ms pause follows that read whatever its result.
			iResponse<PressureControlMode> response = GetStandardControlMode( );
			Thread.Sleep ( 500 );
			results.AddRange ( response.Content );

			if ( response.IsCorrect )
			{
				// Zeroing starts only when the standard is not already zeroing; if it is already
				// in Zero, Fault3002 is returned.
				if ( response.Result != PressureControlMode.Zero )
				{
					iResult cmdResult;

					// The init and run commands are sent 500 ms apart. After 1000 ms more the mode
					// must read Zero, otherwise the result is Fault3002.
					string cmd = "DIAGnostic:FW:SERial \"CAL:ZERO:INIT\"";

					cmdResult = ExetuteNonQuery( cmd );
					results.Add ( cmdResult );
					Thread.Sleep ( 500 );
					cmd = "DIAGnostic:FW:SERial \"CAL:ZERO:RUN\"";
					cmdResult = ExetuteNonQuery( cmd );
					results.Add ( cmdResult );

					Thread.Sleep ( 1000 );
					iResponse<PressureControlMode> response1 = GetStandardControlMode( );
					results.AddRange ( response1.Content );

					if ( response1.IsCorrect )
					{

						if ( response1.Result == PressureControlMode.Zero )
							return new iResponse ( results );
						else
							return new iResponse(results, iErrorCode.Fault3002);
					}
					else
						err = response1.ErrorCode;
				}
				else
					return new iResponse ( results, iErrorCode.Fault3002 );
			}
			else
				err = response.ErrorCode;

			return new iResponse ( results, err );
		}

		/// <summary>
		/// 标准表清零操作。 
		/// </summary>
		public iResponse StandardZero ( )
		{
			List<iResult> results = new List<iResult>();

			string result = string.Empty;
			iErrorCode err = new iErrorCode();

			// Zeroing is started through SetStandardStartZero, and the method then waits for it to
			// finish.
			iResponse response = SetStandardStartZero( );
			Thread.Sleep ( 500 );
			results.AddRange ( response.Content );

			if ( response.IsCorrect )
			{
				// The method waits 60 s before the first poll, then polls every 2 s. fornum allows
				// 30 polls, so it gives up with Fault3002 after about 60 + 30 × 2 = 120 s of
				// sleeping plus command time.
				Thread.Sleep ( 60000 );
				int errnum = 0;
				int fornum = 0;
				while ( true )
				{
					if ( fornum > 29 )
						return new iResponse ( results, iErrorCode.Fault3002 );
					fornum++;
					Thread.Sleep ( 2000 );

					iResponse<PressureControlMode> response1 = GetStandardControlMode( );
					results.AddRange ( response1.Content );

					if ( response1.IsCorrect )
					{
						// Zeroing counts as finished as soon as a read shows any mode other than
						// Zero.
						errnum = 0;
						if ( response1.Result != PressureControlMode.Zero )
							return new iResponse ( results );
					}
					else
					{
						// Read failures are counted consecutively and reset on any good read; the
						// third failure in a row returns that read's error.
						errnum++;
						if ( errnum > 2 )
							return new iResponse ( results, response1.ErrorCode );
					}
				}

			}


			return new iResponse ( results, response.ErrorCode );
		}

		/// <summary>
		/// 获取电测模块在线状态 
		/// </summary>
		public iResponse<OnOFFLineState> GetElectricModuleOnlineState ( )
		{
			String commandText = "MEASure:MODule:ONLIne?";

			return InnerGetOnOFFLineState ( commandText );
		}

		/// <summary>
		/// 获取电测模块设备信息 
		/// </summary>
		public iResponse<string> GetElectricModuleSerialNumber ( )
		{
			String commandText = "MEASure:MODule:IDN?";

			// This uses the same IDN? reply as GetElectricModuleMode: field 0 is the serial number
			// here, and field 1 is the model there.
			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
                string[] str = returnValue[0].Split(',');
                if (str.Length >= 1)
                {
                    result = str[0].Replace("'", "").Trim();
                    return true;
                }
			    result = string.Empty;
			    return false;

			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 获取电测模块设备型号 
		/// </summary>
		public iResponse<string> GetElectricModuleMode ( )
		{
			String commandText = "MEASure:MODule:IDN?";

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
                string[] str = returnValue[0].Split(',');
                if (str.Length >= 2)
                {
                    result = str[1].Replace("'", "").Trim();
                    return true;
                }
			    result = string.Empty;
			    return false;

			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 获取当前电测功能 
		/// </summary>
		public iResponse<MeasureType> GetElectricMeasureFunction ( )
		{
			String commandText = "MEASure:FUNCtion?";

			AnalyseReturnValueHandler<MeasureType> handler = delegate ( String[] returnValue, out MeasureType value )
			{
				value = MeasureType.Unknown;

				if ( returnValue.Count( ) > 0 )
				{
					// Enum.TryParse accepts either a member name or a number, so the reply may be
					// in either form.
					return Enum.TryParse( returnValue[ 0 ], out value );
				}

				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 选择电测测量类型 
		/// </summary>
		public iResponse SetElectricMeasureFunction ( MeasureType type )
		{
			// The enum's integer value is sent; the reader accepts a number or a name back.
			String commandText = String.Format ( "MEASure:FUNCtion {0}", ( int ) type );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取某个功能的分辨率 
		/// </summary>
		public iResponse<int> GetElectricMeasureResolution ( MeasureType type )
		{
			String commandText = String.Format ( "MEASure:CONFig:RESOlution? {0}", ( int ) type );

			AnalyseReturnValueHandler<int> handler = delegate ( String[] returnValue, out int value )
			{
				// The 7 survives only when the reply array is empty, because int.TryParse sets
				// value to 0 on failure.
				value = 7;
				if ( returnValue.Count( ) > 0 )
				{
					return int.TryParse( returnValue[ 0 ], out value );
				}

				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 设置某个功能的分辨率 
		/// </summary>
		public iResponse SetElectricMeasureResolution ( MeasureType type, int digital )
		{
			String commandText = String.Format ( "MEASure:CONFig:RESOlution {0},{1}", ( int ) type, digital );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取当前电测读数 
		/// </summary>
		public iResponse<double> GetCurrentElectricMeasure ( )
		{
			String commandText = "MEASure?";

			AnalyseReturnValueHandler<double> handler = delegate ( String[] returnValue, out double value )
			{
				value = double.NaN;

				if ( returnValue.Count( ) > 0 )
				{
					// An overload marker of +OL is reported as positive infinity and counts as
					// parsed.
					if ( returnValue[ 0 ] == "+OL" )
					{
						value = double.PositiveInfinity;
						return true;
					}
					return DataConverter.ICStringToDouble( returnValue[ 0 ], out value );
				}

				return false;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 将相应测量参数和测量单位精密电测校准清零 
		/// </summary>
		public iResponse SetElectricMeasureZero ( )
		{
			String commandText = "MEASure:ZERO";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 取消控制电测进行零点 
		/// </summary>
		public iResponse SetElectricMeasureCancelZero ( )
		{
			String commandText = "MEASure:ZERO:CANCel";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取生排风液机自动化调试需要设置的量程 
		/// </summary>
		public iResponse<string> GetMakePressureRange ( )
		{

			String commandText = "DIAGnostic:SYSTem:CONTrol:RANGe?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 设置生产线排风液机自动化调试需要设置的量程 
		/// </summary>
		public iResponse SetMakePressureRange ( float lower, float upper, string unit )
		{
			// string.Format writes the float bounds using the current culture, unlike the
			// DataConverter-formatted numbers elsewhere.
			String commandText = string.Format( "DIAGnostic:SYSTem:CONTrol:RANGe {0},{1},{2}", lower, upper, unit );

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 开启或关闭控制器IO输出扩展口的测试状态 
		/// </summary>
		public iResponse SetExtendedInterfaceTest ( StartStopState startStopState = StartStopState.Close )
		{
			// Open starts the test, and every other state, including the default Close, stops it.
			string suffix = startStopState == StartStopState.Open ? "STARt" : "STOP";
			string cmd = "DIAGnostic:EXTEnd:TEST:" + suffix;

			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 获取控制器IO输出扩展口输出工作模式 
		/// </summary>
		public iResponse<string> GetExtendedInterfaceMode ( ExtendInterfaceList extendInterface )
		{
			String commandText = string.Format( "PRESsure:EXTEnd:INTErface:MODE? {0}", ( int ) extendInterface );

			return OnExecute( commandText );
		}

		/// <summary>
		/// 设置控制器IO输出扩展口输出工作模式 
		/// </summary>
		public iResponse SetExtendedInterfaceMode ( ExtendInterfaceList extendInterface, ExtendInterfaceMode extendInterfaceMode )
		{
			String commandText = string.Format( "PRESsure:EXTEnd:INTErface:MODE {0},{1}", ( int ) extendInterface, ( int ) extendInterfaceMode );

			return OnExecuteCheckError( commandText );
		}

		/// <summary>
		/// 设置控制器IO输出扩展口远程触发状态 
		/// </summary>
		public iResponse SetExtendedInterfaceRemoteState ( ExtendInterfaceList extendInterface, int state )
		{
			// state is sent as a raw integer after the interface number.
			String commandText = string.Format( "PRESsure:EXTEnd:INTErface:Remote {0},{1}", ( int ) extendInterface, state );

			return OnExecuteCheckError( commandText );
		}

		/// <summary>
		/// 获取压力自动清零状态。 
		/// </summary>
		public iResponse<OpenCloseState> GetPressureAutoZeroState ( )
		{
			String commandText = "PRESsure:AZERo?";

			return InnerGetOpenCloseState ( commandText );
		}

		/// <summary>
		/// 设置压力自动清零状态。 
		/// </summary>
		public iResponse SetPressureAutoZeroState ( OpenCloseState state )
		{
			String commandText = string.Format( "PRESsure:AZERo {0}", ( int ) state );

			return OnExecuteCheckError( commandText );
		}

		/// <summary>
		/// 设置输出状态为开启还是关闭。 
		/// </summary>
		public iResponse SetIOInterfaceTest ( IOInterface iOInterface, OpenCloseState startStopState )
		{
			String commandText = string.Format( "DIAGnostic:EXTEnd:SET {0},{1}", ( int ) iOInterface, ( int ) startStopState );

			return OnExecuteCheckError( commandText );
		}

		/// <summary>
		/// 产测自检错误读取 
		/// </summary>
		public iResponse<List<Models.DevCheckInfo>> GetSelfCheckError ( )
		{
			AnalyseReturnValueHandler<List<Models.DevCheckInfo>> handler = delegate ( String[] returnValue, out List<Models.DevCheckInfo> result )
			{
				result = new List<Models.DevCheckInfo> ( );
				if ( string.IsNullOrWhiteSpace( returnValue[ 0 ] ) )
				{
					return true;
				}
				// Entries are &-separated code:info pairs. An entry whose code is not an integer,
				// or that has no colon, is skipped through the catch; a blank reply returns an
				// empty list as success.
				string[] infos = returnValue[ 0 ].Split( '&' );
				for ( int i = 0; i < infos.Length; i++ )
				{
					try
					{
						string[] valuestr = infos[ i ].Split( ':' );
						Models.DevCheckInfo info = new Models.DevCheckInfo()
						{
							ErrorStr = infos[ i ], Code = int.Parse( valuestr[ 0 ]?.ToString()?.Trim() ), Info = valuestr[ 1 ]
						};


						result.Add( info );
					}
					catch(Exception)
					{
						
					}
				}
				return true;
			};

			return OnExecute( handler, "DIAGnostic:FACTory:DATA?" );
		}

		/// <summary>
		/// 获取开关量状态 
		/// </summary>
		public iResponse<DOState> GetControlInfo ( )
		{
			String value = "PRESsure:CONTrol:INFO?";

			AnalyseReturnValueHandler<DOState> handler = delegate ( String[] returnValue, out DOState result )
			{
				result = new DOState ( );
				if ( string.IsNullOrWhiteSpace( returnValue[ 0 ] ) )
				{
					return false;
				}

				string[] arr = returnValue[ 0 ].Split( ',' );
				if ( arr.Count( ) < 8 )
				{
					return false;
				}

				// Field 7 is an integer whose binary digits hold eight output flags.
				String node = Convert.ToString ( int.Parse ( arr[ 7 ] ), 2 );
				// The binary text is padded to eight digits so node[7] is always the lowest bit;
				// for 5, 101 becomes 00000101, giving Switch and DO3 true and the rest false. A
				// value above 255 gives more than eight digits, and PadLeft then throws on the
				// negative count.
				node = node.Insert( 0, "".PadLeft( 8 - node.Length, '0' ) );
				result.Switch = node[ 7 ] == '1';
				result.DC24 = node[ 6 ] == '1';
				result.DO3 = node[ 5 ] == '1';
				result.DO2 = node[ 4 ] == '1';
				result.DO1 = node[ 3 ] == '1';
				result.DRV2 = node[ 2 ] == '1';
				result.DRV1 = node[ 1 ] == '1';
				result.Vent = node[ 0 ] == '1';

				return true;
			};

			return OnExecute( handler, value );
		}

		/// <summary>
		/// 获取保持数据数据 
		/// </summary>
		public iResponse<PressureControllerData_AllData> GetPressureControllerALLData ( )
		{
			String commandText = "PRESsure:CONTrol:INFO?";

			AnalyseReturnValueHandler<PressureControllerData_AllData> handler = delegate ( String[] returnValue, out PressureControllerData_AllData result )
			{
				result = new PressureControllerData_AllData ( );

				try
				{
					if ( string.IsNullOrWhiteSpace( returnValue[ 0 ] ) )
					{
						return false;
					}

					string[] arr = returnValue[ 0 ].Split( ',' );
					if ( arr.Count( ) < 8 )
					{
						return false;
					}
					// Both pressures use the unit in field 2. Any exception while parsing is
					// caught and reported as a failed parse.
					result.CurrentPressure = Pressure.Parse( arr[ 0 ], arr[ 2 ] );
					result.TargetPressure = Pressure.Parse( arr[ 1 ], arr[ 2 ] );
					// Any stable flag other than 1 reads as UnStable here, whereas
					// GetPressureControllerData_AllData leaves the flag unset for unknown values.
					result.StableState = arr[ 5 ] == "1" ? PressureStableState.Stable : PressureStableState.UnStable;
					switch ( arr[ 6 ] )
					{
						case "VENT":
							result.ControlMode = PressureControlMode.Vent;
							break;
						case "MEASURE":
							result.ControlMode = PressureControlMode.Measure;
							break;
						case "CONTROL":
							result.ControlMode = PressureControlMode.Control;
							break;
					}
					result.IsBusy = false;
					result.IsError = false;
				}
				catch ( Exception )
				{
					return false;
				}

				return true;
			};

			return OnExecute( handler, commandText );
		}

		/// <summary>
		/// 向控制器请求USB盘中所有设备的信息 
		/// </summary>
		public iResponse<List<Models.DiskInfo>> GetDiskInfo ( )
		{
			AnalyseReturnValueHandler<List<Models.DiskInfo>> handler = delegate ( String[] returnValue, out List<Models.DiskInfo> result )
			{
				result = new List<Models.DiskInfo>( );

				if ( string.IsNullOrWhiteSpace( returnValue[ 0 ] ) )
				{
					return false;
				}

				// Disks are separated by ;, and each entry is name,free,total. Entries too short
				// to index are skipped through the catch.
				string[] arr = returnValue[ 0 ].Split( ';' );

				if ( arr.Count( ) == 0 )
				{
					return false;
				}

				for ( int i = 0; i < arr.Length; i++ )
				{
					try
					{
						string[] node = arr[ i ].Split( ',' );
						Models.DiskInfo diskinfo = new Models.DiskInfo ( )
						{
							Disk = node[ 0 ], Total = node[ 2 ], Free = node[ 1 ]
						};
						result.Add( diskinfo );
					}
					catch(Exception)
					{
						
					}
				}

				return true;
			};

			return OnExecute( handler, "MMEMory:DISK:LIST?" );
		}

		/// <summary>
		/// 查询控制器USB盘中是否存在指定文件 
		/// </summary>
		public iResponse<bool> Getfileexist ( string filepath )
		{
			string strCommand = "MMEMory:EXISt:FILE? " + filepath;

			AnalyseReturnValueHandler<bool> handler = delegate ( String[] returnValue, out bool result )
			{
				result = false;
				if ( string.IsNullOrWhiteSpace( returnValue[ 0 ] ) )
				{
					return false;
				}

				// Only 1 counts as existing; any other non-blank reply fails the parse rather than
				// returning false.
				if ( returnValue[ 0 ].Trim( ) == "1" )
				{
					result = true;
					return true;
				}
			
				return false;
			};

			return OnExecute( handler, strCommand );
		}

		/// <summary>
		/// 查询控制器USB盘中是否存在指定目录 
		/// </summary>
		public iResponse<bool> GetDIREctoryexist ( string path )
		{
			string strCommand = "MMEMory:EXISt:DIREctory? " + path;

			AnalyseReturnValueHandler<bool> handler = delegate ( String[] returnValue, out bool result )
			{
				result = false;
				if ( string.IsNullOrWhiteSpace( returnValue[ 0 ] ) )
				{
					return false;
				}
				// Unlike Getfileexist, any non-blank reply parses, and only 1 means true.
				result = returnValue[ 0 ].Trim( ) == "1";

				return true;

			};

			return OnExecute( handler, strCommand );
		}

		/// <summary>
		/// 向控制器USB盘中写入文件数据 
		/// </summary>
		public iResponse Writedatatofile ( string path, string data, bool mode = true )
		{
			// Path and data are inserted unquoted; mode true sends 1 and false sends 0.
			string cmd = "MMEMory:DATA " + path + "," + data + "," + ( mode ? "1" : "0" );
			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 读取控制器USB盘中指定文件内的数据 
		/// </summary>
		public iResponse<string> Getfileinfo ( string path )
		{
			string strCommand = "MMEMory:DATA? " + path;

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			  {
			      result = returnValue[0];
                  return true;

			  };

			return OnExecute( handler, strCommand );
		}

		/// <summary>
		/// 删除控制器USB盘中的指定的文件 
		/// </summary>
		public iResponse Delfile ( string path )
		{
			string cmd = "MMEMory:DELete " + path;
			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 删除控制器USB盘中指定目录下的所有文件和子目录 
		/// </summary>
		public iResponse DelDIRectory ( string path, bool mode = true )
		{
			string cmd = "MMEMory:DELete:DIRectory " + path + "," + ( mode ? "1" : "0" );
			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 自感应器执行自动调校 
		/// </summary>
		public iResponse SelftuningStart ( string password = "3721" )
		{
			string cmd = "CALibration:AUTO:STARt " + password;
			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 停止内置气压计自动调校 
		/// </summary>
		public iResponse SelftuningStop ( string password = "3721" )
		{
			string cmd = "CALibration:AUTO:STOP " + password;
			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 自感应器自动调校执行进度 
		/// </summary>
		public iResponse<Models.Selftuninginfo> SelftuningProgress ( )
		{
			string cmd = "CALibration:AUTO:STATe?";

			AnalyseReturnValueHandler<Models.Selftuninginfo> handler = delegate ( String[] returnValue, out Models.Selftuninginfo result )
			  {
				  result = new Models.Selftuninginfo();
                  if (string.IsNullOrWhiteSpace(returnValue[0]))
                  {
                      return false;
                  }
                  string[] arr = returnValue[0].Split(',');
                  if (arr.Count() < 2)
                  {
                      return false;
                  }
                  // The trailing letters of field 0 are the unit and the rest is the number, so
                  // 101.3kPa,45 gives Pressure 101.3, unit kPa and Progress 45. int.Parse and
                  // double.Parse throw on bad text, and this handler does not catch that.
                  Regex r = new Regex("[a-zA-Z]+$");
                  var uni = r.Match(arr[0]);
                  Models.Selftuninginfo node = new Models.Selftuninginfo()
                  {
                      Progress = int.Parse(arr[1]),
                      Pressure = double.Parse(arr[0].Substring(0, arr[0].Length - uni.Value.Length)),
                      unit = uni.Value
                  };
                  result = node;
				  return true;

			  };

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 辅助抽取 
		/// </summary>
		public iResponse AuxiliaryAspiration ( string start )
		{
			string cmd = "DIAGnostic:AUXIliary:LIQUid:SUCTion " + start;
			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 辅助吸排液进度 
		/// </summary>
		public iResponse<Models.Selftuninginfo> AuxiliaryProgress ( )
		{
			string cmd = "DIAGnostic:AUXIliary:LIQUid:SUCTion?";

			AnalyseReturnValueHandler<Models.Selftuninginfo> handler = delegate ( String[] returnValue, out Models.Selftuninginfo result )
			  {
				  result = new Models.Selftuninginfo();
                  if (string.IsNullOrWhiteSpace(returnValue[0]))
                  {
                      return false;
                  }
                  string[] arr = returnValue[0].Split(',');
                  if (arr.Count() < 2)
                  {
                      return false;
                  }
                  Regex r = new Regex("[a-zA-Z]+$");
                  var uni = r.Match(arr[0]);
                  Models.Selftuninginfo node = new Models.Selftuninginfo()
                  {
                      Progress = int.Parse(arr[1]),
                      Pressure = double.Parse(arr[0].Substring(0, arr[0].Length - uni.Value.Length)),
                      unit = uni.Value
                  };
                  result = node;
				  return true;

			  };

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 设置自感应器调校日期 
		/// </summary>
		public iResponse SeTselftuningTime(string password,DateTime dateTime )
		{
			// Password and date parts are comma-joined without zero padding.
			return OnExecuteCheckError( "CALibration:AUTO:DATE " + password+","+dateTime.Year +","+dateTime.Month +","+ dateTime.Day  );
		}

		/// <summary>
		/// 执行压力模块自动调校 
		/// </summary>
		public iResponse SetmodulecalibrationStart ( string password = "3721" )
		{
			string cmd = "CALibration:SENSor:STARt " + password;
			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 终止压力模块自动调校 
		/// </summary>
		public iResponse SetmodulecalibrationStop ( string password = "3721" )
		{
			string cmd = "CALibration:SENSor:STOP " + password;
			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 压力模块自动调校执行进度 
		/// </summary>
		public iResponse<Models.Selftuninginfo> modulecalibrationProgress ( )
		{
			string cmd = "CALibration:SENSor:STATe?";

			AnalyseReturnValueHandler<Models.Selftuninginfo> handler = delegate ( String[] returnValue, out Models.Selftuninginfo result )
			{ result = new Models.Selftuninginfo();
                if (string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    return false;
                }
                string[] arr = returnValue[0].Split(',');
                if (arr.Count() < 2)
                {
                    return false;
                }
                // This parses the same pressure-with-unit,progress form as SelftuningProgress.
                Regex r = new Regex("[a-zA-Z]+$");
                var uni = r.Match(arr[0]);
                Models.Selftuninginfo node = new Models.Selftuninginfo()
                {
                    Progress = int.Parse(arr[1]),
                    Pressure = double.Parse(arr[0].Substring(0, arr[0].Length - uni.Value.Length)),
                    unit = uni.Value
                };
                result = node;
				  return true;

			  };

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 设置压力模块调校日期 
		/// </summary>
		public iResponse SetmodulecalibrationTime(string password,DateTime dateTime )
		{
			return OnExecuteCheckError( "CALibration:SENSor:DATE "  + password + "," +dateTime.Year +","+dateTime.Month +"," + dateTime.Day );
		}

		/// <summary>
		/// 维修排气操作执行 
		/// </summary>
		public iResponse SetRepairVentStart ( string password = "3721" )
		{
			string cmd = "DIAGnostic:EXHAust:STARt " + password;
			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 停止维修排气操作 
		/// </summary>
		public iResponse SetRepairVentStop ( string password = "3721" )
		{
			string cmd = "DIAGnostic:EXHAust:STOP " + password;
			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 维修排气操作执行进度 
		/// </summary>
		public iResponse<Models.Selftuninginfo> RepairVentProgress ( )
		{
			string cmd = "DIAGnostic:EXHAust:STATe?";

			AnalyseReturnValueHandler<Models.Selftuninginfo> handler = delegate ( String[] returnValue, out Models.Selftuninginfo result )
			 { result = new Models.Selftuninginfo();
                 if (string.IsNullOrWhiteSpace(returnValue[0]))
                 {
                     return false;
                 }
                 string[] arr = returnValue[0].Split(',');
                 if (arr.Count() < 2)
                 {
                     return false;
                 }
                 // This parses the same pressure-with-unit,progress form as SelftuningProgress.
                 Regex r = new Regex("[a-zA-Z]+$");
                 var uni = r.Match(arr[0]);
                 Models.Selftuninginfo node = new Models.Selftuninginfo()
                 {
                     Progress = int.Parse(arr[1]),
                     Pressure = double.Parse(arr[0].Substring(0, arr[0].Length - uni.Value.Length)),
                     unit = uni.Value
                 };
                 result = node;
				 return true;

			  };

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 获取板卡数据 
		/// </summary>
		public iResponse<string> GetDeviceControlROMData ( int start, int length )
		{
			// start and length are inserted after the HEX,0 prefix, and the trimmed reply is
			// returned whole.
			string cmd = string.Format("DIAGnostic:CONTroller:FRAM? HEX,0,{0},{1}",start,length);

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				result = "";

				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value.Trim ( );

				return true;
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 获取板卡数据 
		/// </summary>
		public iResponse<String> GetDeviceControlROMDataBate(int start, int length)
		{
			string strCmd = string.Format("DIAGnostic:CONTroller:FRAM? HEX,0,{0},{1}\r\n", start, length);

			// The same query is sent as raw ASCII bytes. A reply of 70 bytes or fewer returns
			// Fault0000, as does a failed exchange.
			byte[] bt = Encoding.ASCII.GetBytes(strCmd);

			iResult response = Execute(new iBinaryCommand(bt), new iPolicy(1000, 100, 3));

			if ( response.IsCorrect )
			{
				if(response.Data.Length > 70)
				{
					string val = Encoding.ASCII.GetString(response.Data);

					return new iResponse<String>(new List<iResult>() { response }, val);
				}
				else
				return new iResponse<String>(new List<iResult>() { response }, iErrorCode.Fault0000);
			}
			else
				return new iResponse<String>(new List<iResult>() { response }, iErrorCode.Fault0000);
		}

		/// <summary>
		/// 获取存储的app列表信息。 
		/// </summary>
		public iResponse<String> GetAPPLIst()
		{
			string cmd = "DIAGnostic:APPList?";

			return OnExecute(cmd);
		}

		/// <summary>
		/// 设置存储的app列表信息。 
		/// </summary>
		public iResponse<string> SetAPPLIst(string applist)
		{
			string cmd = "DIAGnostic:APPList " + applist;

			// This goes through OnExecute rather than OnExecuteCheckError, so the reply comes back
			// as a string.
			return OnExecute(cmd);
		}
		
		/// <summary>
		/// The first reply field must be a number. The Pressure takes the unit the caller passes,
		/// not one read from the reply.
		/// </summary>
		private iResponse<Pressure> InnerGetPressurebyUnit ( Unit unit, string cmd )
		{
			AnalyseReturnValueHandler<Pressure> handler = delegate ( String[] returnValue, out Pressure result )
			{
				string str = returnValue[ 0 ] ;
				double value = double.NaN;
				if ( iAnalyzer.ICStringToDouble( str, out value ) )
				{
					result = new Pressure ( value, unit );
					return true;
				}
				else
				{
					result = Pressure.Empty;
					return false;
				}
			};

			return OnExecute ( handler, cmd );
		}

		/// <summary>
		/// params lets several commands be sent, but only returnValue[0] is parsed. Non-numeric
		/// text makes Convert.ToInt32 throw instead of returning false.
		/// </summary>
		private iResponse<Int32> InnerGetInt32 ( params String[] cmd )
		{
			AnalyseReturnValueHandler<Int32> handler = delegate ( String[] returnValue, out Int32 result )
			{
				if ( returnValue[ 0 ].Length > 0 )
				{
					result = Convert.ToInt32( returnValue[ 0 ] );
					return true;
				}
				else
				{
					result = 0;
					return false;
				}
			};

			return OnExecute ( handler, cmd );
		}

		/// <summary>
		/// Any non-empty reply other than exactly 1 reads as false and still counts as parsed.
		/// </summary>
		private iResponse<Boolean> InnerGetBoolean ( params String[] cmd )
		{
			AnalyseReturnValueHandler<Boolean> handler = delegate ( String[] returnValue, out Boolean result )
			{
				if ( returnValue[ 0 ].Length > 0 )
				{
					result = returnValue[ 0 ].Equals( "1" );
					return true;
				}
				else
				{
					result = false;
					return false;
				}
			};

			return OnExecute ( handler, cmd );
		}

		private iResponse<OpenCloseState> InnerGetOpenCloseState ( String cmd )
		{
			AnalyseReturnValueHandler<OpenCloseState> handler = delegate ( String[] returnValue, out OpenCloseState result )
			{
				if ( returnValue[ 0 ].Equals( "1" ) || returnValue[ 0 ].ToUpper( ).Equals( "ON" ) || returnValue[ 0 ].ToUpper( ).Equals( "RUNNING" ) )
				{
					result = OpenCloseState.Open;
					return true;
				}
				else if ( returnValue[ 0 ].Equals( "0" ) || returnValue[ 0 ].ToUpper( ).Equals( "OFF" ) || returnValue[ 0 ].ToUpper( ).Equals( "EXITED" ) )
				{
					result = OpenCloseState.Close;
					return true;
				}
				else
				{
					result = OpenCloseState.UnKnown;
					return false;
				}
			};

			return OnExecute ( handler, cmd );
		}

		private iResponse<OnOFFLineState> InnerGetOnOFFLineState ( String cmd )
		{
			AnalyseReturnValueHandler<OnOFFLineState> handler = delegate ( String[] returnValue, out OnOFFLineState result )
			{
				if ( returnValue[ 0 ].Equals( "0" ) )
				{
					result = OnOFFLineState.OffLine;
					return true;
				}
				else if ( returnValue[ 0 ].Equals( "1" ) )
				{
					result = OnOFFLineState.OnLine;
					return true;
				}
				else
				{
					result = OnOFFLineState.UnKnown;
					return false;
				}
			};

			return OnExecute ( handler, cmd );
		}

		/// <summary>
		/// The handler returns true for any non-empty reply, whatever ICStringToDouble reports, so
		/// unparsable text yields whatever value that call leaves in result.
		/// </summary>
		private iResponse<Double> InnerGetDouble ( params String[] cmd )
		{
			AnalyseReturnValueHandler<double> handler = delegate ( String[] returnValue, out double result )
			{
				if ( returnValue[ 0 ].Length > 0 )
				{
					DataConverter.ICStringToDouble( returnValue[ 0 ], out result );
					return true;
				}
				else
				{
					result = 0;
					return false;
				}
			};

			return OnExecute ( handler, cmd );
		}

		/// <summary>
		/// Single-letter codes, ignoring case: G Gauge, A Absolute, D Differential, S Sealed, V
		/// Vacuum. Null, empty and any other text give UnKnown.
		/// </summary>
		private PressureType ParsePressureType ( String strType )
		{
			if ( !string.IsNullOrEmpty( strType ) )
			{
				switch ( strType.ToUpper( ) )
				{
					case "G":
						return PressureType.Gauge;

					case "A":
						return PressureType.Absolute;

					case "D":
						return PressureType.Differential;

					case "S":
						return PressureType.Sealed;

					case "V":
						return PressureType.Vacuum;
				}
			}

			return PressureType.UnKnown;
		}

		/// <summary>
		/// 初始化设备 
		/// </summary>
		public override void Initialize ( )
		{
			// This re-enables echo handling, which the passthrough readers may have left switched
			// off.
			base.IsSupportECHO = true;
		}

		/// <summary>
		/// 获取设备版本信息 
		/// </summary>
		public iResponse<string> GetVersion ( )
		{
			String commandText = "DIAGnostic:VERSion?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 根据版本信息获取设备型号 
		/// </summary>
		public iResponse<DeviceModel> GetDeviceModel ( )
		{
			// Markers P25A to P25H are checked in that order against the upper-cased version text,
			// and the first one found wins. If none is found, the result is Fault3001 with the
			// version exchange's results.
			iResponse<string> response = GetVersion ( );
			if ( !response.IsCorrect )
				return new iResponse<DeviceModel> ( response.Content, response.ErrorCode );

			string version = response.Result.ToUpper ( );
			if ( version.Contains ( "P25A" ) )
				return new iResponse<DeviceModel> ( response.Content, DeviceModel.P25A );
			else if ( version.Contains ( "P25B" ) )
				return new iResponse<DeviceModel> ( response.Content, DeviceModel.P25B );
			else if ( version.Contains ( "P25C" ) )
				return new iResponse<DeviceModel> ( response.Content, DeviceModel.P25C );
			else if ( version.Contains ( "P25D" ) )
				return new iResponse<DeviceModel> ( response.Content, DeviceModel.P25D );
			else if ( version.Contains ( "P25E" ) )
				return new iResponse<DeviceModel> ( response.Content, DeviceModel.P25E );
			else if ( version.Contains ( "P25F" ) )
				return new iResponse<DeviceModel> ( response.Content, DeviceModel.P25F );
			else if ( version.Contains ( "P25G" ) )
				return new iResponse<DeviceModel> ( response.Content, DeviceModel.P25G );
			else if ( version.Contains ( "P25H" ) )
				return new iResponse<DeviceModel> ( response.Content, DeviceModel.P25H );
			else
				return new iResponse<DeviceModel> ( response.Content, iErrorCode.Fault3001 );
		}

		/// <summary>
		/// 读取设备名称 
		/// </summary>
		public override string GetName ( )
		{
			// A successful read also caches the name in base.Name. On failure an empty string is
			// returned and the old name is kept.
			iResponse<string> response = GetDevType ( );
			if ( response.IsCorrect )
			{
				base.Name = response.Result;
				return response.Result;
			}

			return string.Empty;
		}

		/// <summary>
		/// 读取设备序列号 
		/// </summary>
		public override string GetSN ( )
		{
			// A successful read also caches the serial number in base.SN. On failure an empty
			// string is returned and the cached value is kept.
			iResponse<string> response = GetSerialNumber ( );
			if ( response.IsCorrect )
			{
				base.SN = response.Result;
				return response.Result;
			}

			return string.Empty;
		}

		/// <summary>
		/// 获取零点策略 
		/// </summary>
		public iResponse<string> GetZeroPointStrategy ( )
		{
			String commandText = "PRESsure:ZERO:POINt:STRAtegy?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 获取设备简化配置 
		/// </summary>
		public iResponse<string> GetDeviceConfig ( )
		{
			String commandText = "DIAGnostics:SIMPlified:CONFig?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// This is a thin wrapper around the string form of OnExecute, used by the file and extract
		/// readers.
		/// </summary>
		private iResponse<string> InnerGetString ( params String[] cmd )
		{
			return OnExecute ( cmd );
		}

		/// <summary>
		/// 获取DHCP状态 
		/// </summary>
		public iResponse<string> GetDHCPState ( )
		{
			String commandText = "SYSTem:ETHernet:DHCP?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 设置DHCP状态 
		/// </summary>
		public iResponse SetDHCPState ( OpenCloseState switchState )
		{
			// Any state other than Open, including UnKnown, sends 0.
			string value = "0";
			if ( switchState == OpenCloseState.Open )
			{
				value = "1";
			}

			String commandText = "SYSTem:ETHernet:DHCP " + value;

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// 获取WIFI状态 
		/// </summary>
		public iResponse<OpenCloseState> GetWifiState ( )
		{
			String commandText = "SYSTem:WLAN:STATe?";

			return InnerGetOpenCloseState ( commandText );
		}

		/// <summary>
		/// 设置WIFI状态 
		/// </summary>
		public iResponse SetWifiState ( OpenCloseState state )
		{
			List<iResult> results = new List<iResult> ( );
			string value = string.Empty;
			switch ( state )
			{
				case OpenCloseState.Open:
					value = "ON";
					break;

				case OpenCloseState.Close:
					value = "OFF";
					break;

				default:
					return new iResponse ( results, iErrorCode.Fault4000 );
			}

			String commandText = "SYSTem:WLAN:STATe " + value;

			// The set uses a one-attempt policy with the default Eof, then the state is read back.
			// A mismatch returns Fault5000 with an empty result list, even when the set itself
			// reported success.
			iResponse response = OnExecuteCheckError ( new iPolicy ( 3000, 100, 1, this.Policy.Eof ), commandText );

			iResponse<OpenCloseState> stateResponse = GetWifiState ( );
			if ( stateResponse.Result != state )
				return new iResponse ( results, iErrorCode.Fault5000 );

			return response;
		}

		/// <summary>
		/// 获取WIFI的IP地址 
		/// </summary>
		public iResponse<string> GetWifiIPAddress ( )
		{
			String commandText = "SYSTem:WLAN:ADDRess?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 读取控制压力模块量程 
		/// </summary>
		public iResponse<PressureRange> GetControlPressureModelRange ( ModuelAddress address )
		{
			// This follows the same passthrough pattern as GetModuleRange, but ParseModuleRange
			// turns the reply into a PressureRange and restores echo.
			base.IsSupportECHO = false;

			string cmd = string.Format( "{0}:R:ORAN", ( int ) address );

			AnalyseReturnValueHandler<PressureRange> handler = ParseModuleRange;

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 获取活塞标尺值 
		/// </summary>
		public iResponse<double> GetRulerValue ( )
		{
			String commandText = "DIAGnostic:LIVE:DATA:VALUe? PISTON";

			return InnerGetDouble ( commandText );
		}

		/// <summary>
		/// 获取产测异常数据 
		/// </summary>
		public iResponse<string> GetFactoryException ( )
		{
			String commandText = "DIAGnostic:FACTory:DATA?";

			return OnExecute ( commandText );
		}

		/// <summary>
		/// 向USB盘写入数据 
		/// </summary>
		public iResponse AddDatatoUSB ( string fileName, string fileData, FileWriteType type )
		{
			// Any type other than APPend truncates. The file name goes inside quotes under the
			// Hard Disk folder, and the data is inserted unquoted.
			string cmd = type != FileWriteType.APPend
				? "MMEMory:DATA  \"\\Hard Disk\\" + fileName + "\"," + fileData + ",TRUNcate"
				: "MMEMory:DATA  \"\\Hard Disk\\" + fileName + "\"," + fileData + ",APPend";

			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 读取USB盘中的数据 
		/// </summary>
		public iResponse<string> ReadDatatoUSB ( string fileName )
		{
			string cmd = "MMEMory:DATA? \"\\Hard Disk\\" + fileName + "\"";

			return InnerGetString ( cmd );
		}

		/// <summary>
		/// 查询存储卡是否存在 
		/// </summary>
		public iResponse<bool> StorageCardState ( )
		{
			// The Storage_Card directory is checked; ParseToBool maps 1 or true to true and
			// anything else to false.
			string cmd = "MMEMory:EXISt:DIREctory? \"\\Storage_Card\"";

			AnalyseReturnValueHandler<bool> handler = delegate ( String[] returnValue, out bool result )
			{
				if ( returnValue[ 0 ].Length > 0 )
				{
					result = ParseToBool( returnValue[ 0 ] );
					return true;
				}
				else
				{
					result = false;
					return false;
				}
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 查询USB盘是否存在 
		/// </summary>
		public iResponse<bool> USBdriveState ( )
		{
			string cmd = "MMEMory:EXISt:DIREctory? \"\\Hard Disk\"";

			AnalyseReturnValueHandler<bool> handler = delegate ( String[] returnValue, out bool result )
			{
				if ( returnValue[ 0 ].Length > 0 )
				{
					result = ParseToBool( returnValue[ 0 ] );
					return true;
				}
				else
				{
					result = false;
					return false;
				}
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// The value is trimmed and lower-cased first, so True or 1 with surrounding spaces both
		/// read as true.
		/// </summary>
		private static bool ParseToBool ( string value )
		{
			if ( string.IsNullOrWhiteSpace( value ) )
				return false;

			value = value.Trim ( ).ToLower ( );
			if ( value == "1" || value == "true" )
				return true;
			else if ( value == "0" || value == "false" )
				return false;
			else
				return false;
		}

		/// <summary>
		/// 向存储卡写入数据 
		/// </summary>
		public iResponse DataAddtoStorageCard ( string fileName, string fileData, FileWriteType type )
		{
			string cmd;
			if ( type == FileWriteType.APPend )
				cmd = string.Format( "MMEMory:DATA  \"\\Storage_Card\\{0}\",{1},APPend", fileName, fileData );
			else
				cmd = string.Format( "MMEMory:DATA  \"\\Storage_Card\\{0}\",{1},TRUNcate", fileName, fileData );

			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 读取存储卡中的数据 
		/// </summary>
		public iResponse<string> DataReadtoStorageCard ( string fileName )
		{
			string cmd = string.Format( "MMEMory:DATA? \"\\Storage_Card\\{0}\"", fileName );

			return InnerGetString ( cmd );
		}

		/// <summary>
		/// 写入控制板存储数据 
		/// </summary>
		public iResponse SetDeviceROMData ( string value )
		{
			// The value is wrapped in double quotes as B64 data; GetDeviceROMData reads with the
			// same B64,0,100 prefix.
			string cmd = string.Format( "DIAGnostic:CONTroller:FRAM B64,0,100,\"{0}\"", value );

			return OnExecuteCheckError( cmd );
		}

		/// <summary>
		/// 读取控制板存储数据 
		/// </summary>
		public iResponse<string> GetDeviceROMData ( )
		{
			string cmd = "DIAGnostic:CONTroller:FRAM? B64,0,100,3";

			AnalyseReturnValueHandler<string> handler = delegate ( String[] returnValue, out string result )
			{
				result = "";

				string value = returnValue[ 0 ];
				if ( string.IsNullOrWhiteSpace( value ) )
					return false;

				result = value.Trim ( );

				return true;
			};

			return OnExecute( handler, cmd );
		}

		/// <summary>
		/// 获取系统日期时间 
		/// </summary>
		public iResponse<DateTime> GetSystemDateTime ( )
		{
			String dateCommand = "SYSTem:DATE?";
			String timeCommand = "SYSTem:TIME?";

			AnalyseReturnValueHandler<DateTime> handler = delegate ( String[] returnValue, out DateTime result )
			{
				// The handler expects two replies, date then time. Commas become slashes in the
				// first and colons in the second, and the two are joined by a space and parsed
				// under the current culture.
				string str = returnValue[ 0 ].Replace( ",", "/" ) + " " + returnValue[ 1 ].Replace( ",", ":" );
				result = DateTime.MinValue;
				if ( DateTime.TryParse( str, out result ) )
					return true;
				else
					return false;
			};

			return OnExecute ( handler, 2, new[ ] { dateCommand, timeCommand } );
		}

		/// <summary>
		/// 启动升级 
		/// </summary>
		public iResponse<bool> StartUpgrade ( )
		{
			String commandText = "UPDAte:STARt";

			AnalyseReturnValueHandler<bool> handler = delegate ( String[] returnValue, out bool result )
			{
				int value;
				// A numeric reply is true when nonzero and non-numeric text gives false; the
				// handler reports success either way.
				result = int.TryParse( returnValue[ 0 ], out value ) ? Convert.ToBoolean( value ) : false;
				return true;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 启动升级包解压 
		/// </summary>
		public iResponse<bool> StartEXTRact ( string packname )
		{
			String commandText = "UPDAte:EXTRact:STARt \"" + packname + "\"";

			AnalyseReturnValueHandler<bool> handler = delegate ( String[] returnValue, out bool result )
			{
				int value;
				// The same rule as StartUpgrade applies: a nonzero integer reads as true, and the
				// parse always succeeds.
				result = int.TryParse( returnValue[ 0 ], out value ) ? Convert.ToBoolean( value ) : false;
				return true;
			};

			return OnExecute ( handler, commandText );
		}

		/// <summary>
		/// 查询升级包解压状态 
		/// </summary>
		public iResponse<string> QueryEXT ( )
		{
			String commandText = "UPDAte:EXTRact:STATe?";

			return InnerGetString ( commandText );
		}

		/// <summary>
		/// 启动设备上的FTP服务 
		/// </summary>
		public iResponse StartFtpServer ( )
		{
			String commandText = "DEBUg:PROGram:STARt \"D:\\MPC\\tools\\Xlight\\xlight.exe\", \"-startall";

			return OnExecuteCheckError ( commandText );
		}

		/// <summary>
		/// The method strips the 1:F:ORAN: marker and splits the reply on colons. At least four
		/// parts are needed, though only the first two are read. For 0kPa:700kPa:x:y the unit key
		/// is kPa, the lower bound 0 and the upper bound 700.
		/// </summary>
		private bool ParseModuleRange ( String[] returnValue, out PressureRange result )
		{
			base.IsSupportECHO = true;

			string[] valueStr = returnValue[0].Replace("1:F:ORAN:", "").Trim().Split(':');

			result = default(PressureRange);

			if (valueStr.Length < 4)
				return false;

			var str = valueStr[0].Trim();
			// The unit comes only from the letters of part 0; a key missing from
			// StringUnitDictionary leaves Unit.unknown.
			string unistr = new string(str.Where(c => char.IsLetter(c)).ToArray());
			Unit unit = Unit.unknown;
			if (Models.UnitIDConverter.StringUnitDictionary.ContainsKey(unistr))
			{
				unit = Models.UnitIDConverter.StringUnitDictionary[unistr];
			}
			result.Unit = unit;
			var str1 = valueStr[0].Trim();
			string valuestr1 = new string(str1.Where(c => char.IsLetter(c)).ToArray());
			var str3 = valueStr[0].Trim().Replace(valuestr1, "");
			double value1;
			// double.TryParse uses the current culture. A bound that fails to parse stays at its
			// default, and the method still returns true.
			if (double.TryParse(str3, out value1))
			{
				result.LowerValue = value1;
			}

			var str2 = valueStr[1].Trim();
			string valuestr2 = new string(str2.Where(c => char.IsLetter(c)).ToArray());
			var str4 = valueStr[1].Trim().Replace(valuestr2, "");
			double value2;
			if (double.TryParse(str4, out value2))
			{
				result.UpperValue = value2;
			}

			return true;
		}
	}
}
