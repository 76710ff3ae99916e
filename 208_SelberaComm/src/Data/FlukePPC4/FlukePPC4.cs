/*
 * Holds data for a PPC4 pressure controller: pressure readings, fluid head settings, serial
 * settings, sensor calibration values, uncertainty parts and user units. It also provides static
 * tables that map "ERR# n" strings and numeric status codes to English text, and map unit strings
 * to and from Unit values. Each data class takes all its values in its constructor, exposes them
 * through plain get/set properties, and has a static Empty that builds a new instance filled with
 * placeholders such as NaN, Empty, UnKnown or 0. Each table is built once, on first read, inside a
 * lock that its converter class holds for it; every later read returns that same dictionary.
 */
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Comm.Data.FlukePPC4;
using System;
using System.IO.Ports;

namespace Selbera.Comm.Data.FlukePPC4
{
    /// <summary>
    /// PPC4的可用压力数据结构
    /// </summary>
    [Serializable()]
    public class AvailablePressueInfor
    {
        /// <summary>
        /// Every field is assigned here, and this is the only constructor, so the field
        /// initializers below are always replaced by the arguments.
        /// </summary>
        public AvailablePressueInfor(PressureStableState pressureStableState ,Pressure pressure, Pressure rate, Pressure atm, int status,Pressure uncertainty)         
        {
            _PressureStableState=pressureStableState;
            _Pressure = pressure;
            _Rate = rate;
            _ATM = atm;
            _Status = status;
            _Uncertainty = uncertainty;
        }
        private PressureStableState _PressureStableState = PressureStableState.UnKnown;
        /// <summary>
        /// 压力的稳态
        /// </summary>
        public PressureStableState PressureStableState
        {
            get { return _PressureStableState; }
            set { _PressureStableState = value; }
        }
        private Pressure _Pressure = Pressure.Empty;
        /// <summary>
        /// 压力
        /// </summary>
        public Pressure Pressure
        {
            get { return _Pressure; }
            set { _Pressure = value; }
        }
        private Pressure _Rate = Pressure.Empty;
        /// <summary>
        /// 压力变化速度
        /// </summary>
        public Pressure Rate
        {
            get { return _Rate; }
            set { _Rate = value; }
        }
        private Pressure _ATM = Pressure.Empty;
        /// <summary>
        /// 大气压力
        /// </summary>
        public Pressure ATM
        {
            get { return _ATM; }
            set { _ATM = value; }
        }
        private int _Status = 0;
        /// <summary>
        /// 压力Status
        /// </summary>
        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        private Pressure _Uncertainty = Pressure.Empty;

        public Pressure Uncertainty
        {
            get { return _Uncertainty; }
            set { _Uncertainty = value; }
        }
        /// <summary>
        /// Each read builds a new object, so callers may change the result freely. Two reads of
        /// Empty are distinct references, so comparing a value to Empty by reference is never true;
        /// check the individual fields instead.
        /// </summary>
        public static AvailablePressueInfor Empty
        {
            get
            {
                return new AvailablePressueInfor(PressureStableState.UnKnown ,Pressure.Empty, Pressure.Empty, Pressure.Empty, 0, Pressure.Empty);
            }
        }
    }
	/// <summary>
	/// FaultID到释义的影射
	/// </summary>
	public static class FaultIDConverter
	{		
		/// <summary>
		/// Dictionary : <TCode,意义>
		/// </summary>
		public static Dictionary<string, string> FaultDictionary
		{
			get
			{
				// This is the fast path. Once the volatile flag is true, the lock is skipped.
				// Because the flag is written only after every Add, a thread that reads true also
				// sees the filled dictionary.
				if (!_FaultDictionaryReady)
				{
                    lock (_lock)
                    {
                        // A thread that was waiting on the lock while another one built the table
                        // finds it non-null here and does not build it again.
                        if (_FaultDictionary == null)
                        {
                            _FaultDictionary = new Dictionary<string, string>();
							// Keys are exact, case-sensitive strings with one space after "ERR#".
							// For example, "ERR# 22" gives "Pressure is not stable". Numbers that
							// are not listed, such as "ERR# 1" or "ERR# 15", throw
							// KeyNotFoundException through the indexer, so use TryGetValue for
							// unknown input. Adding a duplicate key here would throw
							// ArgumentException.
							_FaultDictionary.Add("ERR# 0","OK");
							_FaultDictionary.Add("ERR# 2","Text argument is too long");
							_FaultDictionary.Add("ERR# 3","Arguments cannot be 0");
							_FaultDictionary.Add("ERR# 4","External device not detected");
							_FaultDictionary.Add("ERR# 5","External device improperly configured");
							_FaultDictionary.Add("ERR# 6","Numeric argument missing or out of range");
							_FaultDictionary.Add("ERR# 7","Missing or improper command argument(s)");
							_FaultDictionary.Add("ERR# 8","External device time-out error");
							_FaultDictionary.Add("ERR# 9","Unknown command");
							_FaultDictionary.Add("ERR# 10","Missing or invalid command suffix");
							_FaultDictionary.Add("ERR# 11","Command missing argument");
							_FaultDictionary.Add("ERR# 12","System overpressured or overpressure may result");
							_FaultDictionary.Add("ERR# 13","Text queue overflow");
							_FaultDictionary.Add("ERR# 14","User unit not defined");
							_FaultDictionary.Add("ERR# 16","Generation failure");
							_FaultDictionary.Add("ERR# 18","Command not yet available");
							_FaultDictionary.Add("ERR# 19","Not available with absolute units");
							_FaultDictionary.Add("ERR# 20","Not available with gauge device");
							_FaultDictionary.Add("ERR# 21","User device not defined");
							_FaultDictionary.Add("ERR# 22","Pressure is not stable");
							_FaultDictionary.Add("ERR# 23","Option not available or installed");
							_FaultDictionary.Add("ERR# 24","Unit must be vented");
							_FaultDictionary.Add("ERR# 25","Transducer out of calibration");
							_FaultDictionary.Add("ERR# 26","COM port failed to initialize");
							_FaultDictionary.Add("ERR# 27","Internal device failure");
							_FaultDictionary.Add("ERR# 28","Device failure");
							_FaultDictionary.Add("ERR# 29","Device not available");
							_FaultDictionary.Add("ERR# 30","Must be on range IH");
							_FaultDictionary.Add("ERR# 31","Exceeds upper or lower limit");
							_FaultDictionary.Add("ERR# 32","Not stable enough");
							_FaultDictionary.Add("ERR# 37","Data table is full");
							_FaultDictionary.Add("ERR# 38","Selected range is not available");
							_FaultDictionary.Add("ERR# 39","Data verify error");
							_FaultDictionary.Add("ERR# 45","Argument not allowed");
							_FaultDictionary.Add("ERR# 46","Argument cannot be negative");
							_FaultDictionary.Add("ERR# 52","Command obsolete");
							_FaultDictionary.Add("ERR# 53","Not Available");
                            _FaultDictionaryReady = true;
                        }
                    }
				}
				// Every caller gets the same shared instance, so an Add or Remove by one caller is
				// seen by all later readers.
				return _FaultDictionary;
			}
		}
		private static Dictionary<string,string> _FaultDictionary=null;
		/// <summary>
		/// Declared volatile so that the unlocked read in the getter is not reordered before the
		/// writes that fill the dictionary.
		/// </summary>
		private static volatile bool _FaultDictionaryReady;
        /// <summary>
        /// This lock object belongs to this class alone and guards only the building of the fault
        /// table.
        /// </summary>
        private static object _lock = new object();
    }
    /// <summary>
    /// The class is marked serializable, so its private fields are what get saved and restored.
    /// </summary>
    [Serializable()]
    public class FluidHeadSetting
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public FluidHeadSetting(int height, HeightUnit unit, FluidType fluidType)
        {
            // Height is an int, so fractional heights cannot be stored.
            _Height = height;
            _Unit = unit;
            _FluidType = fluidType;
        }
        private int _Height = 0;
        /// <summary>
        /// 高度
        /// </summary>
        public int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
        private HeightUnit _Unit = HeightUnit.UnKnown;
        /// <summary>
        /// 高度单位
        /// </summary>
        public HeightUnit Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }
        private FluidType _FluidType = FluidType.UnKnown;
        /// <summary>
        /// 流动类型
        /// </summary>
        public FluidType FluidType
        {
            get { return _FluidType; }
            set { _FluidType = value; }
        }
        public static FluidHeadSetting Empty
        {
            get
            {
                // The Empty instance's ToString gives "0,nK,UnKnown", because HeightUnit.UnKnown
                // is cut to its 2nd and 3rd characters.
                return new FluidHeadSetting(0, HeightUnit.UnKnown, FluidType.UnKnown);
            }
        }
        public override string ToString()
        {
            // Unit.ToString().Substring(1, 2) takes two characters starting at index 1 of the enum
            // member's name. A name shorter than three characters throws
            // ArgumentOutOfRangeException. The fluid type name is written out in full.
            return string.Format("{0},{1},{2}", Height, Unit.ToString().Substring(1, 2), _FluidType.ToString());
        }
    }
    /// <summary>
    /// PPC4通讯参数
    /// </summary>
    [Serializable()]
    public class PPC4CommSettings
    {
        /// <summary>
        /// These initializers match Empty, but the only constructor overwrites them.
        /// </summary>
        private int _Baudrate = 9600;
        /// <summary>
        /// 波特率
        /// </summary>
        public int Baudrate
        {
            get { return _Baudrate; }
            set { _Baudrate = value; }
        }
        private int _DataBits = 8;
        /// <summary>
        /// 数据位
        /// </summary>
        public int DataBits
        {
            get { return _DataBits; }
            set { _DataBits = value; }
        }
        /// <summary>
        /// StopBits and Parity are the System.IO.Ports enums, so they can be passed directly to a
        /// SerialPort.
        /// </summary>
        private StopBits _StopBits = StopBits.One;
        /// <summary>
        /// 停止位
        /// </summary>
        public StopBits StopBits
        {
            get { return _StopBits; }
            set { _StopBits = value; }
        }
        private Parity _Parity = Parity.None;
        /// <summary>
        /// 校验模式
        /// </summary>
        public Parity Parity
        {
            get { return _Parity; }
            set { _Parity = value; }
        }
        public static PPC4CommSettings Empty
        {
            get
            {
                // Empty.ToString() yields "9600,N,8,1".
                return new PPC4CommSettings(9600, 8, StopBits.One, Parity.None);
            }
        }
        public override string ToString()
        {
            // The order is baud, parity, data bits, stop bits. Parity is cut to its first letter,
            // so None gives N, Even gives E and Odd gives O. StopBits is written as its enum
            // number: One is 1 and Two is 2, but OnePointFive prints as 3, not 1.5.
            return string.Format("{0},{1},{2},{3}", Baudrate, Parity.ToString().Substring(0, 1), DataBits, (int)StopBits);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public PPC4CommSettings(int baudrate, int databits, StopBits stopBits, Parity parity)
        {
            // Values are assigned through the properties, which store them without checks.
            Baudrate = baudrate;
            DataBits = databits;
            StopBits = stopBits;
            Parity = parity;
        }
    }
    [Serializable()]
    public class SensorCalibrationInfor
    {
        public SensorCalibrationInfor(double adder, double mult, DateTime calDate)
        {
            // This overload leaves _GaOnly at its initializer value of 0.
            _Adder = adder;
            _Mult = mult;
            _CalDate = calDate;
        }
        /// <summary>
        /// 用户调0年月日GAONLY0 or 1
        /// </summary>
        public SensorCalibrationInfor(double adder, double mult, DateTime calDate,int goOnly)
        {
            // Same as the three-argument overload, plus the goOnly flag stored as given. Nothing
            // limits it to 0 or 1.
            _Adder = adder;
            _Mult = mult;
            _CalDate = calDate;
            _GaOnly = goOnly;
        }
        /// <summary>
        /// NaN marks "not set". NaN is never equal to anything, including NaN, so test with
        /// double.IsNaN rather than ==.
        /// </summary>
        private double _Adder = double.NaN;
        public double Adder
        {
            get { return _Adder; }
            set { _Adder = value; }
        }
 
        private double _Mult = double.NaN;
        public double Mult
        {
            get { return _Mult; }
            set { _Mult = value; }
        }

        /// <summary>
        /// DateTime.MinValue marks "no date". Compare against it directly.
        /// </summary>
        private DateTime _CalDate = DateTime.MinValue;
        public DateTime CalDate
        {
            get { return _CalDate; }
            set { _CalDate = value; }
        }
        private int _GaOnly = 0;
        public int GaOnly
        {
            get { return _GaOnly; }
            set { _GaOnly = value; }
        }
        public static SensorCalibrationInfor Empty
        {
            get
            {
                // The four-argument constructor is used so that GaOnly is set explicitly to 0.
                return new SensorCalibrationInfor(double.NaN, double.NaN, DateTime.MinValue,0);
            }
        }
    }
    /// <summary>
    /// Stat ID到释义的影射
    /// </summary>
    public static class StatIDConverter
    {
        /// <summary>
        /// Dictionary : <TCode,意义>
        /// </summary>
        public static Dictionary<int, string> StatIDictionary
        {
            get
            {
                // Same double-checked pattern as the fault table. The volatile flag is set only
                // after every Add.
                if (!_StatIDictionaryReady)
                {
                    lock (_lock)
                    {
                        if (_StatIDictionary == null)
                        {
                            _StatIDictionary = new Dictionary<int, string>();
                            // Lookup is by exact integer. A value that is not a key, such as 2 or
                            // 36, throws KeyNotFoundException through the indexer, so use
                            // TryGetValue when the code may not be listed.
                            _StatIDictionary.Add(0, "The system is not generating or holding a pressure");
                            _StatIDictionary.Add(1, "A new generation is preparing to start");
                            _StatIDictionary.Add(4, "Quick ramping to the target.");
                            _StatIDictionary.Add(8, "Slow ramping to the target");
                            _StatIDictionary.Add(16, "Slow pulsing to the target");
                            _StatIDictionary.Add(32, "Reached the target, will re-adjust as needed to stay ready");
                            _StatIDictionary.Add(64, "Quick ramping to a vent condition");
                            _StatIDictionary.Add(128, "Executing a purge operation");
                            _StatIDictionary.Add(256, "Quickly decreasing the pressure to reach a hard vacuum");
                            _StatIDictionary.Add(1024, "A new target has been requested but generation has not started");
                            _StatIDictionary.Add(2048, "PWM low pressure control");
                            _StatIDictionary.Add(4096, "Dynamic pulsing is being used to control a pressure");
                            _StatIDictionary.Add(8192, "Static pulsing is being used to control a pressure");
                            _StatIDictionary.Add(16394, "Text queue overflow");
                            _StatIDictionary.Add(32768, "Very low pressure pulsed control is active");
                            _StatIDictionary.Add(65536, "Determining external volume");
                            _StatIDictionaryReady = true;
                        }
                    }
                }
                // This returns the shared dictionary, so changes made by any caller affect all
                // later readers.
                return _StatIDictionary;
            }
        }
        private static Dictionary<int, string> _StatIDictionary = null;
        private static volatile bool _StatIDictionaryReady;
        /// <summary>
        /// This lock object is separate from the fault and unit converters' locks, so building one
        /// table never waits on another.
        /// </summary>
        private static object _lock = new object();
    }
    [Serializable()]
    public class UncertaintyInfor
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public UncertaintyInfor(double readingUncertainty, double spanUncertainty, double scaleUncertainty, double headUncertainty, double stabAZonUncertainty, double stabAZoffUncertainty)
        {
            // All six parts are stored exactly as given. No total is computed in this class.
            _ReadingUncertainty = readingUncertainty;
            _SpanUncertainty = spanUncertainty;
            _ScaleUncertainty = scaleUncertainty;
            _HeadUncertainty = headUncertainty;
            _StabAZonUncertainty = stabAZonUncertainty;
            _StabAZoffUncertainty = stabAZoffUncertainty;
        }
        /// <summary>
        /// NaN means "not supplied". Test with double.IsNaN, because NaN == NaN is false.
        /// </summary>
        private double _ReadingUncertainty = double.NaN;
        /// <summary>
        /// 读数不确定度
        /// </summary>
        public double ReadingUncertainty
        {
            get { return _ReadingUncertainty; }
            set { _ReadingUncertainty = value; }
        }
        private double _SpanUncertainty = double.NaN;
        /// <summary>
        /// 量程不确定度
        /// </summary>
        public double SpanUncertainty
        {
            get { return _SpanUncertainty; }
            set { _SpanUncertainty = value; }
        }
        private double _ScaleUncertainty = double.NaN;
        /// <summary>
        /// 刻度不确定度
        /// </summary>
        public double ScaleUncertainty
        {
            get { return _ScaleUncertainty; }
            set { _ScaleUncertainty = value; }
        }
        private double _HeadUncertainty = double.NaN;
        /// <summary>
        /// 曹不确定度
        /// </summary>
        public double HeadUncertainty
        {
            get { return _HeadUncertainty; }
            set { _HeadUncertainty = value; }
        }
        private double _StabAZonUncertainty = double.NaN;
        public double StabAZonUncertainty
        {
            get { return _StabAZonUncertainty; }
            set { _StabAZonUncertainty = value; }
        }
        private double _StabAZoffUncertainty = double.NaN;
        /// <summary>
        /// 数据稳态不确定度
        /// </summary>
        public double StabAZoffUncertainty
        {
            get { return _StabAZoffUncertainty; }
            set { _StabAZoffUncertainty = value; }
        }
        public static UncertaintyInfor Empty
        {
            get
            {
                // Every part starts as NaN. Any arithmetic that combines them stays NaN until real
                // values are filled in.
                return new UncertaintyInfor(double.NaN, double.NaN,double.NaN,double.NaN,double.NaN,double.NaN);
            }
        }

    }
	/// <summary>
	/// 字符串形式的测量单位和枚举体之间的相互转换
	/// </summary>
	public class UnitStringConverter
	{		
		/// <summary>
		/// This table maps text to Unit. It is filled on first read of StringUnitDictionary.
		/// </summary>
		private static Dictionary<string,Unit> _StringUnitDictionary=null;
		/// <summary>
		/// The ready flag is volatile, so the unlocked check sees the table only after every Add
		/// has finished.
		/// </summary>
		private static volatile bool _StringUnitDictionaryReady;
		/// <summary>
		/// Dictionary : <string,Unit>
		/// </summary>
		public static Dictionary<string,Unit> StringUnitDictionary
		{
			get 
			{
				// Once the flag is set, reads skip the lock. Until then, threads queue on the lock
				// that this class shares with the reverse table.
				if (!_StringUnitDictionaryReady)
				{
                    lock (_lock)
                    {
                        if (_StringUnitDictionary == null)
                        {
                        // Keys are upper case and the default comparer is case-sensitive. "KPA"
                        // finds PressureUnit.kPa, but "kPa" is not found.
                        _StringUnitDictionary = new Dictionary<string, Unit>();
                        _StringUnitDictionary.Add("BAR", PressureUnit.bar);
                        _StringUnitDictionary.Add("HPA", PressureUnit.hPa);
                        // The number after the comma is part of the key. "INH2O,20" and "INH2O,4"
                        // map to different units, while a bare "INH2O" is not a key.
                        _StringUnitDictionary.Add("INH2O,20", PressureUnit.inH2O_20C);
                        _StringUnitDictionary.Add("INH2O,4", PressureUnit.inH2O_4C);
                        _StringUnitDictionary.Add("INH2O,60", PressureUnit.inH2O_60F);
                        _StringUnitDictionary.Add("INHG", PressureUnit.inHg);
                        _StringUnitDictionary.Add("KCM2", PressureUnit.kg_cm2);
                        _StringUnitDictionary.Add("KPA", PressureUnit.kPa);
                        _StringUnitDictionary.Add("MBAR", PressureUnit.mbar);
                        _StringUnitDictionary.Add("MH2O", PressureUnit.mH2O_20C);
                        _StringUnitDictionary.Add("MMH2O", PressureUnit.mmH2O);
                        _StringUnitDictionary.Add("MMHG", PressureUnit.mmHg);
                        _StringUnitDictionary.Add("MPA", PressureUnit.MPa);
                        _StringUnitDictionary.Add("MTORR", PressureUnit.mTorr);
                        _StringUnitDictionary.Add("PA", PressureUnit.Pa);
                        _StringUnitDictionary.Add("PSI", PressureUnit.psi);
                        _StringUnitDictionary.Add("TORR", PressureUnit.torr);
                        // The INWA keys are aliases for the INH2O keys, and MWA and MMWA likewise
                        // repeat MH2O and MMH2O. Several strings therefore map to one Unit, and
                        // the reverse table returns only the INH2O or MH2O spelling.
                        _StringUnitDictionary.Add("INWA,20", PressureUnit.inH2O_20C);
                        _StringUnitDictionary.Add("INWA,4", PressureUnit.inH2O_4C);
                        _StringUnitDictionary.Add("INWA,60", PressureUnit.inH2O_60F);
                        _StringUnitDictionary.Add("MWA", PressureUnit.mH2O_20C);
                        _StringUnitDictionary.Add("MMWA", PressureUnit.mmH2O);
                        _StringUnitDictionaryReady = true;
                        }
                    }
				}
				return _StringUnitDictionary; 
			}
		}
		/// <summary>
		/// This is the reverse table, from Unit to display text. It is built separately and has one
		/// string for each unit.
		/// </summary>
		private static Dictionary<Unit,string> _UnitStringDictionary=null;
		private static volatile bool _UnitStringDictionaryReady;
		/// <summary>
		/// Dictionary : <Unit,string>
		/// </summary>
		public static Dictionary<Unit, string> UnitStringDictionary
		{
			get 
			{
				// Same double-checked build as above. The two tables share _lock, so building one
				// briefly blocks the other.
				if (!_UnitStringDictionaryReady)
				{
                    lock (_lock)
                    {
                        if (_UnitStringDictionary == null)
                        {
                        // A round trip works by upper-casing the text. PressureUnit.inH2O_20C
                        // gives "inH2O,20", whose upper-case form "INH2O,20" maps back to
                        // inH2O_20C. A Unit that is not listed throws KeyNotFoundException through
                        // the indexer.
                        _UnitStringDictionary = new Dictionary<Unit, string>();
                        _UnitStringDictionary.Add(PressureUnit.bar, "bar");
                        _UnitStringDictionary.Add(PressureUnit.hPa, "hPa");
                        _UnitStringDictionary.Add(PressureUnit.inH2O_20C, "inH2O,20");
                        _UnitStringDictionary.Add(PressureUnit.inH2O_4C, "inH2O,4");
                        _UnitStringDictionary.Add(PressureUnit.inH2O_60F, "inH2O,60");
                        _UnitStringDictionary.Add(PressureUnit.inHg, "inHg");
                        // kg_cm2 is written as "kcm2", and its upper-case form "KCM2" is the key
                        // used in the forward table.
                        _UnitStringDictionary.Add(PressureUnit.kg_cm2, "kcm2");
                        _UnitStringDictionary.Add(PressureUnit.kPa, "kPa");
                        _UnitStringDictionary.Add(PressureUnit.mbar, "mbar");
                        _UnitStringDictionary.Add(PressureUnit.mH2O_20C, "mH2O");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O, "mmH2O");
                        _UnitStringDictionary.Add(PressureUnit.mmHg, "mmHg");
                        _UnitStringDictionary.Add(PressureUnit.MPa, "MPa");
                        _UnitStringDictionary.Add(PressureUnit.mTorr, "mTorr");
                        _UnitStringDictionary.Add(PressureUnit.Pa, "Pa");
                        _UnitStringDictionary.Add(PressureUnit.psi, "psi");
                        _UnitStringDictionary.Add(PressureUnit.torr, "torr");
                        _UnitStringDictionaryReady = true;
                        }
                    }
				}
				return _UnitStringDictionary; 
			}
		}
        /// <summary>
        /// This one lock guards the first build of both unit tables.
        /// </summary>
        private static object _lock = new object();
	}

    [Serializable()]
    public class UserUnit
    {
        /// <summary>
        /// 用户定义的压力单位
        /// </summary>
        /// <param name="number">编号1-4</param>
        /// <param name="_label">标签，字符串型，最多支持6个字符</param>
        /// <param name="coefficient">系数y=kx的那个k</param>
        public UserUnit(int number, string _label, double coefficient)
        {
            // No range or length check is made; number, label and coefficient are stored as given.
            _Number = number;
            _Label = _label;
            _Coefficient = coefficient;
        }
        /// <summary>
        /// Zero is outside the documented range of 1 to 4, so Number 0 in Empty marks an unassigned
        /// unit.
        /// </summary>
        private int _Number = 0;
        /// <summary>
        /// 自定义压力单位编号
        /// </summary>
        public int Number
        {
            get { return _Number; }
            set { _Number = value; }
        }
        /// <summary>
        /// 自定义压力单位的标签
        /// </summary>
        private string _Label = string.Empty;
        /// <summary>
        /// The label is stored as given. A null argument leaves it null, replacing the string.Empty
        /// initializer.
        /// </summary>
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        /// <summary>
        /// The coefficient is the k in y = kx. For example, with k = 2 a reading of 3 converts to
        /// 6. NaN means "not set", and any product with NaN is NaN.
        /// </summary>
        private double _Coefficient = double.NaN;
        /// <summary>
        /// 自定义压力单位的系数
        /// </summary>
        public double Coefficient
        {
            get { return _Coefficient; }
            set { _Coefficient = value; }
        }
        public static UserUnit Empty
        {
            get
            {
                // Empty uses number 0, an empty label and a NaN coefficient, so it cannot be
                // mistaken for a defined unit.
                return new UserUnit(0, string.Empty, double.NaN);
            }
        }
    }
}
