/*
 * Data types exchanged with a process calibration instrument. Three serializable classes and
 * HartTransmitterProcessValue are plain property bags for HART device details, source settings and
 * readings. TaskCPPIStruct and the structs it nests mirror a binary task record field by field,
 * with calibration info first and then calibration data. Text sits in fixed, zero-terminated byte
 * buffers that pointer code converts one char at a time, and point lists are copied out with
 * memcpy. Explicit-layout structs place alternative parameter sets over the same bytes, and
 * FaultIDConverter builds its code-to-message table once, on first use.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;
using Selbera.Domain;

namespace Selbera.Comm.Data.DPC
{
	/// <summary>
	/// 过程校准仪表的 HART 设备信息
	/// </summary>
	[Serializable]
	public class FullHartDeviceInfo
	{
		/// <summary>
		/// A plain property bag with no initialisers, so its string members start as null and its
		/// doubles start as 0 until assigned.
		/// </summary>
		private string _Tag;
		public string Tag
		{
			get { return _Tag; }
			set { _Tag = value; }
		}
		/// <summary>
		/// 主测量单元
		/// </summary>
		private string _MainUnit;
		public string MainUnit
		{
			get { return _MainUnit; }
			set { _MainUnit = value; }
		}
		/// <summary>
		/// 功能
		/// </summary>
		private string _Function;
		public string Function
		{
			get { return _Function; }
			set { _Function = value; }
		}
		/// <summary>
		/// 传感器量程下限
		/// </summary>
		private double _InputRangeLower;
		public double InputRangeLower
		{
			get { return _InputRangeLower; }
			set { _InputRangeLower = value; }
		}
		/// <summary>
		/// 传感器量程上限
		/// </summary>
		private double _InputRangeUpper;
		public double InputRangeUpper
		{
			get { return _InputRangeUpper; }
			set { _InputRangeUpper = value; }
		}
		/// <summary>
		/// 生产日期
		/// </summary>
		private string _ProductionDate;
		public string ProductionDate
		{
			get { return _ProductionDate; }
			set { _ProductionDate = value; }
		}
		/// <summary>
		/// 生产厂家
		/// </summary>
		private string _Manufacturer;
		public string Manufacturer
		{
			get { return _Manufacturer; }
			set { _Manufacturer = value; }
		}
		/// <summary>
		/// 生产厂家序列号
		/// </summary>
		private string _ManufacturerNo;
		public string ManufacturerNo
		{
			get { return _ManufacturerNo; }
			set { _ManufacturerNo = value; }
		}
		/// <summary>
		/// 仪表型号
		/// </summary>
		private string _Model;
		public string Model
		{
			get { return _Model; }
			set { _Model = value; }
		}
		/// <summary>
		/// 仪表编号
		/// </summary>
		private string _DeviceNo;
		public string DeviceNo
		{
			get { return _DeviceNo; }
			set { _DeviceNo = value; }
		}
		/// <summary>
		/// 分辨率
		/// </summary>
		private double _Resolution;
		public double Resolution
		{
			get { return _Resolution; }
			set { _Resolution = value; }
		}
	}

	/// <summary>
	/// 过程校准仪表完整的校准信号源项
	/// </summary>
	[Serializable]
	public class FullSourceItemInfo
	{
		/// <summary>
		/// Defaults to SourceItem.UnKnown, so an instance that was never filled in can be told
		/// apart from one with a real source item.
		/// </summary>
		private SourceItem _Item = SourceItem.UnKnown;
		public SourceItem Item
		{
			get { return _Item; }
			set { _Item = value; }
		}
		private string _SubType;
		public string SubType
		{
			get { return _SubType; }
			set { _SubType = value; }
		}
		private string _CJCMode;
		public string CJCMode
		{
			get { return _CJCMode; }
			set { _CJCMode = value; }
		}
		/// <summary>
		/// NaN marks a cold-junction value that was never set; test it with double.IsNaN, because
		/// NaN never compares equal to anything, itself included.
		/// </summary>
		private double _CJCValue = Double.NaN;
		public double CJCValue
		{
			get { return _CJCValue; }
			set { _CJCValue = value; }
		}
		private string _OutputUnit;
		public string OutputUnit
		{
			get { return _OutputUnit; }
			set { _OutputUnit = value; }
		}
	}

	/// <summary>
	/// 过程校准仪表完整的校准源信息
	/// </summary>
	[Serializable]
	public class FullSourceValueInfo
	{
		/// <summary>
		/// Like FullSourceItemInfo, Item starts as UnKnown; all three numeric readings start as
		/// NaN, so a partly filled instance shows exactly which values arrived.
		/// </summary>
		private SourceItem _Item = SourceItem.UnKnown;
		public SourceItem Item
		{
			get { return _Item; }
			set { _Item = value; }
		}
		private double _CJCValue = Double.NaN;
		public double CJCValue
		{
			get { return _CJCValue; }
			set { _CJCValue = value; }
		}
		private double _TemperatureValue = Double.NaN;
		public double TemperatureValue
		{
			get { return _TemperatureValue; }
			set { _TemperatureValue = value; }
		}
		private string _TemperatureUnit;
		public string TemperatureUnit
		{
			get { return _TemperatureUnit; }
			set { _TemperatureUnit = value; }
		}
		private double _ElectricValue = Double.NaN;
		public double ElectricValue
		{
			get { return _ElectricValue; }
			set { _ElectricValue = value; }
		}
		private string _ElectricUnit;
		public string ElectricUnit
		{
			get { return _ElectricUnit; }
			set { _ElectricUnit = value; }
		}
	}

	/// <summary>
	/// One reading set from a HART transmitter: a physical quantity plus three doubles, all mutable
	/// after construction.
	/// </summary>
	public class HartTransmitterProcessValue
	{
		private PhysicalQuantity _PV;
		private double _AO;
		private double _Percent;
		private double _CA;

		public HartTransmitterProcessValue(PhysicalQuantity pv, double ao, double percent, double ca)
		{
			_PV = pv;
			_AO = ao;
			_Percent = percent;
			_CA = ca;
		}

		public PhysicalQuantity PV
		{
			get { return _PV; }
			set { _PV = value; }
		}
		public double AO
		{
			get { return _AO; }
			set { _AO = value; }
		}
		public double Percent
		{
			get { return _Percent; }
			set { _Percent = value; }
		}
		public double CA
		{
			get { return _CA; }
			set { _CA = value; }
		}

		/// <summary>
		/// Builds a new instance on every read, with PhysicalQuantity.Empty and NaN in all three
		/// doubles, so changing the returned object never alters later Empty values; check for it
		/// with double.IsNaN, not ==.
		/// </summary>
		public static HartTransmitterProcessValue Empty
		{
			get { return new HartTransmitterProcessValue(PhysicalQuantity.Empty, double.NaN, double.NaN, double.NaN); }
		}
	}

	/// <summary>
	/// 主机向子机下载校准任务结构
	/// </summary>
	public struct TaskCPPIStruct
	{
		/// <summary>
		/// 校准任务基本信息
		/// </summary>
		private TaskCPPICalInfoStruct _CalInfo;
		/// <summary>
		/// Because this is a struct, the getter hands back a copy; to change a field, read it into
		/// a local, modify the local and assign it back, or the change is lost.
		/// </summary>
		public TaskCPPICalInfoStruct TaskCalInfo
		{
			get
			{
				return _CalInfo;
			}
			set
			{
				_CalInfo = value;
			}
		}

		private TaskCPPICalDataStruct _CalData;
		public TaskCPPICalDataStruct TaskCalData
		{
			get
			{
				return _CalData;
			}
			set
			{
				_CalData = value;
			}
		}
	}

	/// <summary>
	/// 校准任务基本信息
	/// </summary>
	public unsafe struct TaskCPPICalInfoStruct
	{
		/// <summary>
		/// 版本号，占4 字节
		/// </summary>
		private uint _Version;

		/// <summary>
		/// Size of the task condition structure
		/// </summary>
		private ushort _Size;
	
		/// <summary>
		/// 校准标志，高4位表示 AsFound，低4位表示 AsLeft，占1 字节
		/// </summary>
		private byte _IsCalibrated;
		/// <summary>
		/// Read-only view of the flag byte: a non-zero high nibble means AsFound and a non-zero low
		/// nibble means AsLeft. For example, 0x10 gives AsFound true and AsLeft false, 0x01 gives
		/// the reverse, and 0x11 sets both.
		/// </summary>
		public bool IsCalibratedAsFound
		{
			get
			{
				if ((_IsCalibrated & 0xF0) != 0)
					return true;
				else
					return false;
			}
		}
		public bool IsCalibratedAsLeft
		{
			get
			{
				if ((_IsCalibrated & 0x0F) != 0)
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// 仪表类型
		/// </summary>
		private byte _InstrumentType;
		/// <summary>
		/// Plain cast with no range check, so a stored byte outside the enum's defined values comes
		/// back as an unnamed InstrumentType value, and a value above 255 set here keeps only its
		/// low byte.
		/// </summary>
		public InstrumentType UUTType
		{
			get
			{
				return (InstrumentType)_InstrumentType;
			}
			set
			{
				_InstrumentType = (byte)value;
			}
		}

		/// <summary>
		/// UUT's ID, 字符串 Null 结束，若第一个字符等于NULL，则无ID，占13 字节
		/// </summary>
		private fixed byte _UUT_Id[13];
		/// <summary>
		/// 仪表位号
		/// </summary>
		public string UUTID
		{
			// Reads at most 13 bytes, stops at the first zero, and widens each byte to a char. A
			// full 13-character ID has no terminator inside the buffer and is returned whole.
			get
			{
				StringBuilder sb = new StringBuilder();
				unsafe
				{
					fixed (byte* ptr = _UUT_Id)
					{
						for (int i = 0; i < 13; i++)
						{
							if (ptr[i] == 0)
								break;
							else
								sb.Append((char)ptr[i]);
						}
					}
				}
				return sb.ToString();
			}
			// Copies at most 13 chars and keeps only the low byte of each, so only single-byte
			// characters survive a round trip. A null value throws at ToCharArray.
			set
			{
				char[] cts = value.ToCharArray();
				unsafe
				{
					fixed (byte* ptr = _UUT_Id)
					{
						for (int i = 0; i < cts.Length; i++)
						{
							if (i < 13)
								ptr[i] = (byte)cts[i];
							else
								break;
						}
					}
				}
			}
		}

		private Date _UpdateDate;
		/// <summary>
		/// A zero year, month or day is replaced by 1, so an all-zero date reads as 0001-01-01
		/// instead of throwing. Any other invalid part, such as month 13, still makes the DateTime
		/// constructor throw.
		/// </summary>
		public DateTime UpdateDateTime
		{
			get
			{
				int year = _UpdateDate.DateYear == 0 ? 1 : _UpdateDate.DateYear;
				int month = _UpdateDate.DateMonth == 0 ? 1 : _UpdateDate.DateMonth;
				int day = _UpdateDate.DateDay == 0 ? 1 : _UpdateDate.DateDay;
				return new DateTime(year, month, day);
			}
			// The year is stored as a ushort, and the month and day as bytes, through the Date
			// struct.
			set
			{
				_UpdateDate.DateYear = value.Year;
				_UpdateDate.DateMonth = value.Month;
				_UpdateDate.DateDay = value.Day;
			}
		}

		private byte _Status;
		/// <summary>
		/// There is no getter, and any assignment writes 0 to the status byte no matter which value
		/// is given.
		/// </summary>
		public int TaskStatus
		{
			set
			{
				_Status = 0;
			}
		}

		private byte _AsCalCategory;
		/// <summary>
		/// Same unchecked byte cast as UUTType; values above 255 are truncated on set.
		/// </summary>
		public ADT22XAsCalCategory UUTAsCalCategory
		{
			get
			{
				return (ADT22XAsCalCategory)_AsCalCategory;
			}
			set
			{
				_AsCalCategory = (byte)value;
			}
		}

		private fixed byte _UUT_Name[13];
		/// <summary>
		/// Uses the same 13-byte zero-terminated encoding and the same truncation rules as UUTID.
		/// </summary>
		public string UUTName
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				unsafe
				{
					fixed (byte* ptr = _UUT_Name)
					{
						for (int i = 0; i < 13; i++)
						{
							if (ptr[i] == 0)
								break;
							else
								sb.Append((char)ptr[i]);
						}
					}
				}
				return sb.ToString();
			}
			set
			{
				char[] cts = value.ToCharArray();
				unsafe
				{
					fixed (byte* ptr = _UUT_Name)
					{
						for (int i = 0; i < cts.Length; i++)
						{
							if (i < 13)
								ptr[i] = (byte)cts[i];
							else
								break;
						}
					}
				}
			}
		}

		private fixed byte _UUT_Customer[13];
		/// <summary>
		/// Uses the same 13-byte zero-terminated encoding and the same truncation rules as UUTID.
		/// </summary>
		public string UUTCustomer
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				unsafe
				{
					fixed (byte* ptr = _UUT_Customer)
					{
						for (int i = 0; i < 13; i++)
						{
							if (ptr[i] == 0)
								break;
							else
								sb.Append((char)ptr[i]);
						}
					}
				}
				return sb.ToString();
			}
			set
			{
				char[] cts = value.ToCharArray();
				unsafe
				{
					fixed (byte* ptr = _UUT_Customer)
					{
						for (int i = 0; i < cts.Length; i++)
						{
							if (i < 13)
								ptr[i] = (byte)cts[i];
							else
								break;
						}
					}
				}
			}
		}

		private fixed byte _Operator[13];
		/// <summary>
		/// Uses the same 13-byte zero-terminated encoding and the same truncation rules as UUTID.
		/// </summary>
		public string TaskOperator
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				unsafe
				{
					fixed (byte* ptr = _Operator)
					{
						for (int i = 0; i < 13; i++)
						{
							if (ptr[i] == 0)
								break;
							else
								sb.Append((char)ptr[i]);
						}
					}
				}
				return sb.ToString();
			}
			set
			{
				char[] cts = value.ToCharArray();
				unsafe
				{
					fixed (byte* ptr = _Operator)
					{
						for (int i = 0; i < cts.Length; i++)
						{
							if (i < 13)
								ptr[i] = (byte)cts[i];
							else
								break;
						}
					}
				}
			}
		}

		private float _Temperature;
		public float TaskTemperature
		{
			get
			{
				return _Temperature;
			}
			set
			{
				_Temperature = value;
			}
		}

		private float _Humidity;
		public float TaskHumidity
		{
			get
			{
				return _Humidity;
			}
			set
			{
				_Humidity = value;
			}
		}

		private uint _UUT_InputAppNumber;
		/// <summary>
		/// Stored as uint, so a negative int wraps around and comes back unchanged: -1 is stored as
		/// 0xFFFFFFFF and reads back as -1.
		/// </summary>
		public int UUTInputAppNumber
		{
			get
			{
				return (int)_UUT_InputAppNumber;
			}
			set
			{
				_UUT_InputAppNumber = (uint)value;
			}
		}

		private float _UUT_InputMin;
		public float UUTInputMin
		{
			get
			{
				return _UUT_InputMin;
			}
			set
			{
				_UUT_InputMin = value;
			}
		}
	
		private float _UUT_InputMax;
		public float UUTInputMax
		{
			get
			{
				return _UUT_InputMax;
			}
			set
			{
				_UUT_InputMax = value;
			}
		}
	
		/// <summary>
		/// UUT input's data bits.
		/// </summary>
		private byte _UUT_InputDataBits;
		/// <summary>
		/// Stored in one byte, so values outside 0 to 255 wrap; for example, 300 is stored and read
		/// back as 44.
		/// </summary>
		public int UUTInputDataBits
		{
			get
			{
				return _UUT_InputDataBits;
			}
			set
			{
				_UUT_InputDataBits = (byte)value;
			}
		}
	
		/// <summary>
		/// UUT input's number decimale
		/// </summary>
		private byte _UUT_InputDecimals;
		public int UUTInputDecimals
		{
			get
			{
				return _UUT_InputDecimals;
			}
			set
			{
				_UUT_InputDecimals = (byte)value;
			}
		}

		private ushort _UUT_InputUnitId;
		/// <summary>
		/// Only a numeric unit id is stored. The getter turns it into text, and the setter turns
		/// text into an index, both through IDToTaskUnitConverter, and the index is then cast to
		/// ushort.
		/// </summary>
		public string UUTInputUnit
		{
			get
			{

				string s = string.Empty;
				s = IDToTaskUnitConverter.GetTaskUnit(_UUT_InputUnitId);
				return s;
			}
			set
			{
				_UUT_InputUnitId = (ushort)IDToTaskUnitConverter.GetUnitIndex(value);
			}
		}

		/// <summary>
		/// UUT's analog Output
		/// </summary>
		private uint _UUT_OutputAppNumber;
		public int UUTOutputAppNumber
		{
			get
			{
				return (int)_UUT_OutputAppNumber;
			}
			set
			{
				_UUT_OutputAppNumber = (uint)value;
			}
		}
	
		/// <summary>
		/// UUT's min. output
		/// </summary>
		private float _UUT_OutputMin;
		public float UUTOutputMin
		{
			get
			{
				return _UUT_OutputMin;
			}
			set
			{
				_UUT_OutputMin = value;
			}
		}
	
		/// <summary>
		/// UUT's max. output
		/// </summary>
		private float _UUT_OutputMax;
		public float UUTOutputMax
		{
			get
			{
				return _UUT_OutputMax;
			}
			set
			{
				_UUT_OutputMax = value;
			}
		}
	
		/// <summary>
		/// UUT output's data bits
		/// </summary>
		private byte _UUT_OutputDataBits;
		public int UUTOutputDataBits
		{
			get
			{
				return _UUT_OutputDataBits;
			}
			set
			{
				_UUT_OutputDataBits = (byte)value;
			}
		}
	
		/// <summary>
		/// UUT output's number decimale
		/// </summary>
		private byte _UUT_OutputDecimals;
		public int UUTOutputDecimals
		{
			get
			{
				return _UUT_OutputDecimals;
			}
			set
			{
				_UUT_OutputDecimals = (byte)value;
			}
		}

		private ushort _UUT_OutputUnitId;
		/// <summary>
		/// Same id-to-text mapping as UUTInputUnit, applied to the output unit id.
		/// </summary>
		public string UUTOutputUnit
		{
			get
			{
				string s = string.Empty;
				s = IDToTaskUnitConverter.GetTaskUnit(_UUT_OutputUnitId);
				return s;
			}
			set
			{
				_UUT_OutputUnitId = (ushort)IDToTaskUnitConverter.GetUnitIndex(value);
			}
		}

		private byte _UUT_TransFunc;
		/// <summary>
		/// UUT's transfer function
		/// </summary>
		public TransferFunction UUTTransferFunc
		{
			get
			{
				return (TransferFunction)_UUT_TransFunc;
			}
			set
			{
				_UUT_TransFunc = (byte)value;
			}
		}

		private float _FSError;
		/// <summary>
		/// Full Scale Error permitted
		/// </summary>
		public float UUTFSError
		{
			get
			{
				return _FSError;
			}
			set
			{
				_FSError = value;
			}
		}

		private float _RDError;
		/// <summary>
		/// RD Error permitted
		/// </summary>
		public float UUTRDError
		{
			get
			{
				return _RDError;
			}
			set
			{
				_RDError = value;
			}
		}
	
		private byte _ErrorDecimals;
		/// <summary>
		/// The decimal number of Error permitted precision 
		/// </summary>
		public int UUTErrorDecimals
		{
			get
			{
				return _ErrorDecimals;
			}
			set
			{
				_ErrorDecimals = (byte)value;
			}
		}
	
		private float _FSPercent;
		/// <summary>
		/// FS Percent Value
		/// </summary>
		public float UUTFSPercent
		{
			get
			{
				return _FSPercent;
			}
			set
			{
				_FSPercent = value;
			}
		}
	
		private byte _CalPointMode;
		public TaskCalPointMode TaskPointMode
		{
			get
			{
				return (TaskCalPointMode)_CalPointMode;
			}
			set
			{
				_CalPointMode = (byte)value;
			}
		}
	
		private byte _CalPoints;
		/// <summary>
		/// Calibration Checkpoint number
		/// </summary>
		public int TaskCalPoints
		{
			get
			{
				return _CalPoints;
			}
			set
			{
				_CalPoints = (byte)value;
			}
		}

		/// <summary>
		/// Calibration checkpoint List
		/// </summary>
		private const int MaxCalPoints = 11;
		/// <summary>
		/// Holds at most MaxCalPoints floats; MaxCalPoints and this buffer length must stay equal,
		/// because both accessors use that constant as the bound.
		/// </summary>
		private fixed float _CalPointList[11];
		/// <summary>
		/// The getter copies Math.Min(TaskCalPoints, 11) floats: with 5 points it returns 5 values,
		/// and with a count of 20 it returns all 11. The setter writes at most 11 values, leaves
		/// later slots untouched, and does not change TaskCalPoints.
		/// </summary>
		public List<float> TaskCalPointList
		{
			get
			{
				List<float> pointlist = new List<float>();
				float[] temp = new float[Math.Min(TaskCalPoints, MaxCalPoints)];

				unsafe
				{
					fixed (void* t = temp, f = _CalPointList)
					{
						Win32.memcpy(t, f, temp.Length * sizeof(float));
					}
				}

				pointlist.AddRange(temp);
				return pointlist;
			}
			set
			{
				unsafe
				{
					fixed (float* f = _CalPointList)
					{
						for (int i = 0; i < value.Count; i++)
						{
							if (i < MaxCalPoints)
								f[i] = value[i];
							else
								break;
						}
					}
				}
			}
		}

		private float _CalPointMin;
		/// <summary>
		///  MIN Value of calibration checkpoint 
		/// </summary>
		public float TaskCalPointMin
		{
			get
			{
				return _CalPointMin;
			}
			set
			{
				_CalPointMin = value;
			}
		}
	
		private float _CalPointMax;
		/// <summary>
		/// MAX Value of calibration checkpoint
		/// </summary>
		public float TaskCalPointMax
		{
			get
			{
				return _CalPointMax;
			}
			set
			{
				_CalPointMax = value;
			}
		}

		private SpecialParameter _SpecialParam;
		/// <summary>
		/// A union-style parameter block; see SpecialParameter for how its members share storage.
		/// </summary>
		public SpecialParameter TaskSpecialParameter
		{
			get
			{
				return _SpecialParam;
			}
			set
			{
				_SpecialParam = value;
			}
		}

		private SpecialSwitchOption _SpecialOption;
		public SpecialSwitchOption TaskSpecialOption
		{
			get
			{
				return _SpecialOption;
			}
			set
			{
				_SpecialOption = value;
			}
		}
	}

	/// <summary>
	/// 测量、显示单元参数(联合体)
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct SpecialParameter
	{
		/// <summary>
		/// 热电偶
		/// </summary>
		[FieldOffset(0)]
		private ThermoParameter ThermoParam;
		/// <summary>
		/// ThermoParam and FlowParam both begin at offset 0, so writing one overwrites the leading
		/// bytes of the other. The struct is as large as FlowParameter, its larger member, and only
		/// the member that was last written is meaningful.
		/// </summary>
		public ThermoParameter Special_ThermoParam
		{
			get
			{
				return ThermoParam;
			}
			set
			{
				ThermoParam = value;
			}
		}

		/// <summary>
		/// 流量计
		/// </summary>
		[FieldOffset(0)]
		private FlowParameter FlowParam;
		public FlowParameter Special_FlowParam
		{
			get
			{
				return FlowParam;
			}
			set
			{
				FlowParam = value;
			}
		}
	}

	/// <summary>
	/// 开关设置参数(联合体)
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct SpecialSwitchOption
	{
		/// <summary>
		/// HART 过程变量
		/// </summary>
		[FieldOffset(0)]
		private byte HartProcessVariable;
		/// <summary>
		/// The HART process byte overlays the first byte of SwitchOpt, which is _TripType. For
		/// example, after HartProcessValue is set to (HARTProcess)2, SwitchTripType reads back as
		/// (SwitchTripType)2, and the reverse holds too.
		/// </summary>
		public HARTProcess HartProcessValue
		{
			get
			{
				return (HARTProcess)HartProcessVariable;
			}
			set
			{
				HartProcessVariable = (byte)value;
			}
		}

		/// <summary>
		/// 开关参数
		/// </summary>
		[FieldOffset(0)]
		private SwitchOptions SwitchOpt;
		/// <summary>
		/// Setting this rewrites the byte behind HartProcessValue along with the rest of the switch
		/// settings.
		/// </summary>
		public SwitchOptions Special_SwitchOpt
		{
			get
			{
				return SwitchOpt;
			}
			set
			{
				SwitchOpt = value;
			}
		}
	}

	/// <summary>
	/// Struct for Year Month Day
	/// </summary>
	internal struct Date
	{
		/// <summary>
		/// Four bytes in total: a two-byte year, then one byte each for month and day. A zero in
		/// any part is treated as 1 by TaskCPPICalInfoStruct.UpdateDateTime.
		/// </summary>
		private ushort _Year;
		public int DateYear
		{
			get
			{
				return _Year;
			}
			set
			{
				_Year = (ushort)value;
			}
		}

		private byte _Month;
		public int DateMonth
		{
			get
			{
				return _Month;
			}
			set
			{
				_Month = (byte)value;
			}
		}

		private byte _Day;
		public int DateDay
		{
			get
			{
				return _Day;
			}
			set
			{
				_Day = (byte)value;
			}
		}
	}

	/// <summary>
	/// 热电偶参数
	/// </summary>
	public struct ThermoParameter
	{
		/// <summary>
		/// Stored in one byte and cast to CJCModeEnum on read, with no range check.
		/// </summary>
		private byte _TCCJCMode;
		/// <summary>
		/// 测量单元参考端模式
		/// </summary>
		public CJCModeEnum TCCJC_Mode
		{
			get
			{
				return (CJCModeEnum)_TCCJCMode;
			}
			set
			{
				_TCCJCMode = (byte)value;
			}
		}

		private float _TCCJCValue;
		/// <summary>
		/// 测量单元热电偶冷端温度
		/// </summary>
		public float TCCJC_Value
		{
			get
			{
				return _TCCJCValue;
			}
			set
			{
				_TCCJCValue = value;
			}
		}
	}

	/// <summary>
	/// 流量计
	/// </summary>
	public unsafe struct FlowParameter
	{
		/// <summary>
		/// Field order sets the layout: pulse frequency, then K, then the 13-byte unit name.
		/// </summary>
		private float _PulseFreq;
		/// <summary>
		/// 测量单元脉冲频率
		/// </summary>
		public float FlowPulse
		{
			get
			{
				return _PulseFreq;
			}
			set
			{
				_PulseFreq = value;
			}
		}

		private float _K;
		/// <summary>
		/// 测量单元K值
		/// </summary>
		public float FlowK
		{
			get
			{
				return _K;
			}
			set
			{
				_K = value;
			}
		}

		private fixed byte _FlowUnit[13];

		/// <summary>
		/// 测量单元自定义流量单位名称
		/// </summary>
		public unsafe string FlowCustomUnit
		{
			// Same zero-terminated, byte-per-char reading as the task info strings, over 13 bytes.
			get
			{
				StringBuilder sb = new StringBuilder();
				unsafe
				{
					fixed (byte* ptr = _FlowUnit)
					{
						for (int i = 0; i < 13; i++)
						{
							if (ptr[i] == 0)
								break;
							else
								sb.Append((char)ptr[i]);
						}
					}
				}
				return sb.ToString();
			}
			// Copies at most 13 chars, keeping the low byte of each; a null value throws at
			// ToCharArray.
			set
			{
				char[] cts = value.ToCharArray();
				unsafe
				{
					fixed (byte* ptr = _FlowUnit)
					{
						for (int i = 0; i < cts.Length; i++)
						{
							if (i < 13)
								ptr[i] = (byte)cts[i];
							else
								break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 开关设置
	/// </summary>
	public struct SwitchOptions
	{
		private byte _TripType;
		/// <summary>
		/// 跳变类型
		/// </summary>
		public SwitchTripType SwitchTripType
		{
			get
			{
				return (SwitchTripType)_TripType;
			}
			set
			{
				_TripType = (byte)value;
			}
		}

		private byte _SetState;
		/// <summary>
		/// 目标状态
		/// </summary>
		public SwitchState SwitchSetState
		{
			get
			{
				return (SwitchState)_SetState;
			}
			set
			{
				_SetState = (byte)value;
			}
		}

		private float _DeadbandMin;
		/// <summary>
		/// 死区低值
		/// </summary>
		public float SwitchDeadbandMin
		{
			get
			{
				return _DeadbandMin;
			}
			set
			{
				_DeadbandMin = value;
			}
		}

		private float _DeadbandMax;
		/// <summary>
		/// 死区高值
		/// </summary>
		public float SwitchDeadbandMax
		{
			get
			{
				return _DeadbandMax;
			}
			set
			{
				_DeadbandMax = value;
			}
		}
	}

	/// <summary>
	/// Read-only: both data groups have only getters, so the values come from the raw record bytes
	/// and not from property setters. The AsFound group comes before the AsLeft group in the
	/// layout.
	/// </summary>
	[Serializable]
	public struct TaskCPPICalDataStruct
	{
		private CalDataStruct _AsFoundData;
		public CalDataStruct CalDataAsFound
		{
			get
			{
				return _AsFoundData;
			}
		}

		private CalDataStruct _AsLeftData;
		public CalDataStruct CalDataAsLeft
		{
			get
			{
				return _AsLeftData;
			}
		}
	}

	public unsafe struct CalDataStruct
	{
		/// <summary>
		/// Date / Time of this calibration data group
		/// </summary>
		private CalDateTime _UpdateDateTime;
		/// <summary>
		/// Date parts use the same zero-to-1 rule as UpdateDateTime, but hour, minute and second
		/// are passed through as stored, so an hour of 24 makes the constructor throw. The week
		/// field is not used here.
		/// </summary>
		public DateTime CalDataUpdateDateTime
		{
			get
			{
				int year = _UpdateDateTime.DateYear == 0 ? 1 : _UpdateDateTime.DateYear;
				int month = _UpdateDateTime.DateMonth == 0 ? 1 : _UpdateDateTime.DateMonth;
				int day = _UpdateDateTime.DateDay == 0 ? 1 : _UpdateDateTime.DateDay;
				return new DateTime(year, month, day,
					_UpdateDateTime.DateHour, _UpdateDateTime.DateMinute, _UpdateDateTime.DateSecond);
			}
		}

		/// <summary>
		/// Holds 22 floats in two halves of 11: the up list is entries 0 to 10, and the down list
		/// is entries 11 to 21.
		/// </summary>
		private fixed float _InputPointList[22];
		/// <summary>
		/// Always returns 11 values, the first half of the buffer, however many points the task
		/// actually uses.
		/// </summary>
		public List<float> UpProcessInputPointList
		{
			get
			{
				List<float> pointlist = new List<float>();
				float[] temp = new float[11];

				unsafe
				{
					fixed (void* t = temp, f = _InputPointList)
					{
						Win32.memcpy(t, f, temp.Length * sizeof(float));
					}
				}

				pointlist.AddRange(temp);
				return pointlist;
			}
		}
		/// <summary>
		/// Starts the copy at byte offset 44, which is 11 floats × 4 bytes, so it returns entries
		/// 11 to 21.
		/// </summary>
		public List<float> DownProcessInputPointList
		{
			get
			{
				List<float> pointlist = new List<float>();

				float[] temp = new float[11];
				unsafe
				{
					fixed (void* t = temp, f = _InputPointList)
					{
						byte* p = (byte*)f;
						Win32.memcpy(t, p + 44, temp.Length * sizeof(float));
					}
				}

				pointlist.AddRange(temp);
				return pointlist;
			}
		}

		/// <summary>
		/// Same two-halves split as _InputPointList, with up output points first and down output
		/// points second.
		/// </summary>
		private fixed float OutputPointList[22];
		public List<float> UpProcessOutputPointList
		{
			get
			{
				List<float> pointlist = new List<float>();

				float[] temp = new float[11];
				unsafe
				{
					fixed (void* t = temp, f = OutputPointList)
					{
						Win32.memcpy(t, f, temp.Length * sizeof(float));
					}
				}

				pointlist.AddRange(temp);
				return pointlist;
			}
		}
		/// <summary>
		/// Skips the first 44 bytes to reach the second block of 11 floats.
		/// </summary>
		public List<float> DownProcessOutputPointList
		{
			get
			{
				List<float> pointlist = new List<float>();

				float[] temp = new float[11];
				unsafe
				{
					fixed (void* t = temp, f = OutputPointList)
					{
						byte* p = (byte*)f;
						Win32.memcpy(t, p + 44, temp.Length * sizeof(float));
					}
				}

				pointlist.AddRange(temp);
				return pointlist;
			}
		}

		private fixed byte _PMSn[20];
		/// <summary>
		/// Reads up to 20 bytes and stops at the first zero; a full 20-byte value has no terminator
		/// and is returned whole.
		/// </summary>
		public string CalDataReferencePMSN
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				unsafe
				{
					fixed (byte* ptr = _PMSn)
					{
						for (int i = 0; i < 20; i++)
						{
							if (ptr[i] == 0)
								break;
							else
								sb.Append((char)ptr[i]);
						}
					}
				}
				return sb.ToString();
			}
		}

		private CalDataSpecialParameter _SpecialParam;
		public CalDataSpecialParameter CalDataSpecialParam
		{
			get
			{
				return _SpecialParam;
			}
		}
	}

	/// <summary>
	/// CalDataStruct中日期时间结构
	/// </summary>
	public struct CalDateTime
	{
		private ushort _Year;
		public int DateYear
		{
			get
			{
				return _Year;
			}
			set
			{
				_Year = (ushort)value;
			}
		}

		private byte _Month;
		public int DateMonth
		{
			get
			{
				return _Month;
			}
			set
			{
				_Month = (byte)value;
			}
		}

		private byte _Day;
		public int DateDay
		{
			get
			{
				return _Day;
			}
			set
			{
				_Day = (byte)value;
			}
		}

		private byte _Week;
		public int DateWeek
		{
			get
			{
				return _Week;
			}
			set
			{
				_Week = (byte)value;
			}
		}

		private byte _Hour;
		public int DateHour
		{
			get
			{
				return _Hour;
			}
			set
			{
				_Hour = (byte)value;
			}
		}

		private byte _Minute;
		public int DateMinute
		{
			get
			{
				return _Minute;
			}
			set
			{
				_Minute = (byte)value;
			}
		}

		private byte _Second;
		public int DateSecond
		{
			get
			{
				return _Second;
			}
			set
			{
				_Second = (byte)value;
			}
		}
	}

	/// <summary>
	/// Its only member sits at offset 0, so its size and bytes are exactly those of HartInfoStruct.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct CalDataSpecialParameter
	{
		[FieldOffset(0)]
		private HartInfoStruct _HartInfo;
		public HartInfoStruct HartInfo
		{
			get
			{
				return _HartInfo;
			}
		}
	}

	public unsafe struct HartInfoStruct
	{
		/// <summary>
		/// The uint is cast to int on read, so ids above int.MaxValue come back negative; for
		/// example, 0x80000000 reads as -2147483648.
		/// </summary>
		private uint _DeviceId;
		public int HartDeviceID
		{
			get
			{
				return (int)_DeviceId;
			}
		}

		private fixed byte _Tag[9];
		/// <summary>
		/// Reads up to 9 bytes and stops at the first zero, widening each byte to a char.
		/// </summary>
		public string HartTag
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				unsafe
				{
					fixed (byte* ptr = _Tag)
					{
						for (int i = 0; i < 9; i++)
						{
							if (ptr[i] == 0)
								break;
							else
								sb.Append((char)ptr[i]);
						}
					}
				}
				return sb.ToString();
			}
		}
	}

	/// <summary>
	/// Maps four-digit fault codes, held as strings such as "1013", to message text. Reading a
	/// missing code with the indexer throws KeyNotFoundException, so use TryGetValue for codes that
	/// may not be listed.
	/// </summary>
	public static class FaultIDConverter
	{
		static object _lock = new object();

		private static Dictionary<string, string> _FaultDictionary = null;
		/// <summary>
		/// Set to true only after every entry has been added. Because the flag is volatile, a
		/// reader that sees true can skip the lock and still sees the finished dictionary.
		/// </summary>
		private static volatile bool _FaultDictionaryReady;
		public static Dictionary<string, string> FaultDictionary
		{
			get
			{
				// Fast path: once the table is built, the lock is never taken again.
				if (!_FaultDictionaryReady)
				{
					lock (_lock)
					{
						// The second check under the lock stops two threads that both saw the flag
						// false from building the table twice; the one that enters second finds it
						// non-null.
						if (_FaultDictionary == null)
						{
							_FaultDictionary = new Dictionary<string, string>();
							_FaultDictionary.Add("1001", "指令格式非法");
							_FaultDictionary.Add("1002", "地址错误");
							_FaultDictionary.Add("1003", "属性错误");
							_FaultDictionary.Add("1004", "指令超长");
							_FaultDictionary.Add("1005", "参数超长");
							_FaultDictionary.Add("1006", "未在指令集中找到匹配指令");
							_FaultDictionary.Add("1011", "当前状态不支持此指令");
							_FaultDictionary.Add("1012", "参数格式非法");
							_FaultDictionary.Add("1013", "参数超范围");
							_FaultDictionary.Add("1014", "密码错误");
							_FaultDictionary.Add("1015", "不支持此压力单位");
							_FaultDictionary.Add("1016", "文件名已存在(指定的文件名与现有文件重名)");
							_FaultDictionary.Add("1021", "已进入串口命令校准中.");
							_FaultDictionary.Add("1022", "校准过程正在执行中");
							_FaultDictionary.Add("1023", "校准过程没有完成");
							_FaultDictionaryReady = true;
						}
					}
				}
				// Every caller gets the same shared instance, so any change made through the
				// returned dictionary is visible to all callers.
				return _FaultDictionary;
			}
		}
	}
}
