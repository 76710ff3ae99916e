/*
 * Defines value types whose sequential and explicit layouts fix the byte layout of a calibration
 * task record and of its calibration data, with public properties that turn the raw fields into
 * enums, strings, lists and DateTime values. ADT22XTaskCPPICalInfoStruct is the task header:
 * status nibbles, NUL-padded 13-byte text fields, input and output ranges, up to 11 calibration
 * points, and two overlapping unions for special parameters and switch options.
 * ADT22XTaskCPPICalDataStruct holds two CalDataStruct blocks, as-found then as-left, each with a
 * timestamp, up and down point tables, a 20-byte serial and a HART info union. Properties only
 * reinterpret fields in place, and because these are structs, every getter that returns a nested
 * struct hands back a copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;
using Telveria.FW.Machine.Base;
using Telveria.FW.ApplicationData;
namespace Telveria.FW.Machine.IXVOTRA
{
    #region Structure
    /// <summary>
    /// Sequential layout takes each field's offset from declaration order, type and alignment.
    /// Inserting, removing, reordering or retyping a private field therefore moves every field
    /// after it. The fixed buffers require this struct to be compiled as unsafe.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public unsafe struct ADT22XTaskCPPICalInfoStruct
    {
        /// <summary>
        /// Version and Size have no accessors; they are kept only so that the fields after them
        /// land at their offsets.
        /// </summary>
        private uint Version;
        private ushort Size;

        /// <summary>
        /// Asfound状态进位=（IsCalibrated&0xF0）！=0
        /// </summary>
        private byte IsCalibrated;
        /// <summary>
        /// The high nibble of IsCalibrated holds the as-found state. For example, 0x10 and 0xF3
        /// both give Calibrated, while 0x0F gives Uncalibrated. This property is read-only; the
        /// byte can only come from the raw struct.
        /// </summary>
        public Common.TaskExecuteState IsCalibratedAsFound
        {
            get
            {
                if ((this.IsCalibrated & 0xF0) != 0)
                    return Common.TaskExecuteState.Calibrated;
                else
                    return Common.TaskExecuteState.Uncalibrated;
            }
        }
        /// <summary>
        /// The low nibble holds the as-left state, independent of the high one. So 0x10 reads as
        /// Calibrated as-found but Uncalibrated as-left, and 0x01 is the reverse.
        /// </summary>
        public Common.TaskExecuteState IsCalibratedAsLeft
        {
            get
            {
                if ((this.IsCalibrated & 0x0F) != 0)
                    return Common.TaskExecuteState.Calibrated;
                else
                    return Common.TaskExecuteState.Uncalibrated;
            }
        }
        private byte InstrumentType;
        /// <summary>
        /// The byte is cast straight to the enum with no range check. An undefined byte value
        /// becomes an unnamed enum value instead of an error, and enum values above 255 lose their
        /// high bits when set.
        /// </summary>
        public Common.InstrumentTypeEnum UUTType
        {
            get
            {
                return (Common.InstrumentTypeEnum)this.InstrumentType;
            }
            set
            {
                this.InstrumentType = (byte)value;
            }
        }
        /// <summary>
        /// The 13-byte buffer holds ANSI text padded with NUL bytes. When the text uses all 13
        /// bytes, no terminator is stored.
        /// </summary>
        private fixed byte UUT_Id[13];
        public string UUTID
        {
            get
            {
                StringBuilder strString = new StringBuilder();
                fixed (byte* start = UUT_Id)
                {
                    // The length is the count of bytes before the first NUL, capped at 13. An
                    // all-NUL buffer therefore yields an empty string, and a full buffer is read
                    // in full without a terminator.
                    int length = 0;
                    for (int i = 0; i < 13; i++)
                    {
                        if (*(start + i) == 0)
                            break;
                        length++;
                    }
                    // The bytes are decoded with the same ANSI code page that the setter uses.
                    strString.Append(new string((sbyte*)start, 0, length, Encoding.Default));
                }
                return strString.ToString();
            }
            set
            {
                // Encoding.Default throws on a null value. The 13-byte cap counts encoded bytes,
                // not characters, so a multi-byte character can be cut at the boundary. Positions
                // past the encoded length are zeroed, which clears any longer previous value.
                byte[] bytes = Encoding.Default.GetBytes(value);
                fixed (byte* start = UUT_Id)
                {
                    for (int i = 0; i < 13; i++)
                    {
                        if (i >= 13)
                            break;
                        *(start + i) = i < bytes.Length ? bytes[i] : (byte)0;
                    }
                }
            }
        }
        private byte IsCalCreated;
        public bool TaskIsCalCreated
        {
            get
            {
                // Only the exact byte 1 reads as true. A raw value of 2 or 0xFF reads as false,
                // even though it is non-zero.
                return this.IsCalCreated == 1;
            }
            set
            {
                this.IsCalCreated = (byte)(value ? 1 : 0);
            }
        }
        private Date UpdateDate;
        public DateTime UpdateDateTime
        {
            get
            {
                // A zero year, month or day is replaced by 1, so an all-zero date reads as
                // 0001-01-01 instead of throwing. Any other out-of-range part, such as month 13 or
                // day 31 in April, still makes the DateTime constructor throw.
                return new DateTime(this.UpdateDate.DateYear == 0 ? 1 : this.UpdateDate.DateYear,
                    this.UpdateDate.DateMonth == 0 ? 1 : this.UpdateDate.DateMonth,
                    this.UpdateDate.DateDay == 0 ? 1 : this.UpdateDate.DateDay);
            }
            // Only the date part is stored. The time of day is dropped, and the year is truncated
            // to 16 bits by Date.
            set
            {
                this.UpdateDate.DateYear = value.Year;
                this.UpdateDate.DateMonth = value.Month;
                this.UpdateDate.DateDay = value.Day;
            }
        }
        private byte Status;
        /// <summary>
        /// Status is write-only from managed code. The cast keeps only the low 8 bits, so for
        /// example 260 is stored as 4.
        /// </summary>
        public int TaskStatus
        {
            set
            {
                this.Status = (byte)value;
            }
        }
        private byte AsCalCategory;
        public Common.ADT22XAsCalCategory UUTAsCalCategory
        {
            get
            {
                return (Common.ADT22XAsCalCategory)this.AsCalCategory;
            }
            set
            {
                this.AsCalCategory = (byte)value;
            }
        }

        private fixed byte UUT_Name[13];
        /// <summary>
        /// Works like UUTID: ANSI bytes up to the first NUL on read, and truncate-then-zero-fill to
        /// 13 bytes on write.
        /// </summary>
        public string UUTName
        {
            get
            {
                StringBuilder strString = new StringBuilder();
                fixed (byte* start = UUT_Name)
                {
                    int length = 0;
                    for (int i = 0; i < 13; i++)
                    {
                        if (*(start + i) == 0)
                            break;
                        length++;
                    }
                    strString.Append(new string((sbyte*)start, 0, length, Encoding.Default));
                }
                return strString.ToString();
            }
            set
            {
                byte[] bytes = Encoding.Default.GetBytes(value);
                fixed (byte* start = UUT_Name)
                {
                    for (int i = 0; i < 13; i++)
                    {
                        *(start + i) = i < bytes.Length ? bytes[i] : (byte)0;
                    }
                }
            }
        }
        private fixed byte UUT_Customer[13];
        /// <summary>
        /// Same 13-byte NUL-padded ANSI encoding as UUTID and UUTName.
        /// </summary>
        public string UUTCustomer
        {
            get
            {
                StringBuilder strString = new StringBuilder();
                fixed (byte* start = UUT_Customer)
                {
                    int length = 0;
                    for (int i = 0; i < 13; i++)
                    {
                        if (*(start + i) == 0)
                            break;
                        length++;
                    }
                    strString.Append(new string((sbyte*)start, 0, length, Encoding.Default));
                }
                return strString.ToString();
            }
            set
            {
                byte[] bytes = Encoding.Default.GetBytes(value);
                fixed (byte* start = UUT_Customer)
                {
                    for (int i = 0; i < 13; i++)
                    {
                        *(start + i) = i < bytes.Length ? bytes[i] : (byte)0;
                    }
                }
            }
        }
        private fixed byte Operator[13];
        /// <summary>
        /// Same 13-byte NUL-padded ANSI encoding as the other UUT text fields.
        /// </summary>
        public string TaskOperator
        {
            get
            {
                StringBuilder strString = new StringBuilder();
                fixed (byte* start = Operator)
                {
                    int length = 0;
                    for (int i = 0; i < 13; i++)
                    {
                        if (*(start + i) == 0)
                            break;
                        length++;
                    }
                    strString.Append(new string((sbyte*)start, 0, length, Encoding.Default));
                }
                return strString.ToString();
            }
            set
            {
                byte[] bytes = Encoding.Default.GetBytes(value);
                fixed (byte* start = Operator)
                {
                    for (int i = 0; i < 13; i++)
                    {
                        *(start + i) = i < bytes.Length ? bytes[i] : (byte)0;
                    }
                }
            }
        }
        private Single Temperature;
        public Single TaskTemperature
        {
            get { return this.Temperature; }
            set { this.Temperature = value; }
        }
        private float Humidity;
        public Single TaskHumidity
        {
            get { return this.Humidity; }
            set { this.Humidity = value; }
        }
        private uint UUT_InputAppNumber;
        /// <summary>
        /// The stored uint is reinterpreted as int. In the default unchecked context, a stored
        /// value above int.MaxValue reads back as negative, and a negative input is stored as its
        /// two's-complement uint.
        /// </summary>
        public int UUTInputAppNumber
        {
            get { return (int)this.UUT_InputAppNumber; }
            set { this.UUT_InputAppNumber = (uint)value; }
        }
        private Single UUT_InputMin;
        public Single UUTInputMin { get { return this.UUT_InputMin; } set { this.UUT_InputMin = value; } }
        private Single UUT_InputMax;
        public Single UUTInputMax { get { return this.UUT_InputMax; } set { this.UUT_InputMax = value; } }
        private byte UUT_InputDataBits;
        /// <summary>
        /// The int is narrowed to a byte on write, so only 0..255 round-trips. For example, 300 is
        /// stored and read back as 44.
        /// </summary>
        public int UUTInputDataBits { get { return (int)this.UUT_InputDataBits; } set { this.UUT_InputDataBits = (byte)value; } }
        private byte UUT_InputDecimals;
        public int UUTInputDecimals { get { return (int)this.UUT_InputDecimals; } set { this.UUT_InputDecimals = (byte)value; } }
        private UInt16 UUT_InputUnitId;
        /// <summary>
        /// The 16-bit unit id is cast to the enum without validation; ids missing from the enum
        /// come back as unnamed values.
        /// </summary>
        public Common.ADT22XUnit UUTInputUnit
        {
            get { return (Common.ADT22XUnit)this.UUT_InputUnitId; }
            set { this.UUT_InputUnitId = (ushort)value; }
        }
        private uint UUT_OutputAppNumber;
        public int UUTOutputAppNumber
        {
            get { return (int)this.UUT_OutputAppNumber; }
            set { this.UUT_OutputAppNumber = (uint)value; }
        }
        private Single UUT_OutputMin;
        public Single UUTOutputMin { get { return this.UUT_OutputMin; } set { this.UUT_OutputMin = value; } }
        private Single UUT_OutputMax;
        public Single UUTOutputMax { get { return this.UUT_OutputMax; } set { this.UUT_OutputMax = value; } }
        private byte UUT_OutputDataBits;
        public int UUTOutputDataBits { get { return (int)this.UUT_OutputDataBits; } set { this.UUT_OutputDataBits = (byte)value; } }
        private byte UUT_OutputDecimals;
        public int UUTOutputDecimals { get { return (int)this.UUT_OutputDecimals; } set { this.UUT_OutputDecimals = (byte)value; } }
        private UInt16 UUT_OutputUnitId;
        public Common.ADT22XUnit UUTOutputUnit
        {
            get { return (Common.ADT22XUnit)this.UUT_OutputUnitId; }
            set { this.UUT_OutputUnitId = (ushort)value; }
        }
        private byte UUT_TransFunc;
        /// <summary>
        /// The transfer function is one byte; enum values above 255 are truncated on write.
        /// </summary>
        public Common.TransferFunction UUTTransferFunc
        {
            get { return (Common.TransferFunction)this.UUT_TransFunc; }
            set { this.UUT_TransFunc = (byte)value; }
        }
        private Single FSError;
        public Single UUTFSError { get { return this.FSError; } set { this.FSError = value; } }
        private Single RDError;
        public Single UUTRDError { get { return this.RDError; } set { this.RDError = value; } }
        private byte ErrorDecimals;
        public int UUTErrorDecimals { get { return (int)this.ErrorDecimals; } set { this.ErrorDecimals = (byte)value; } }
        private Single FSPercent;
        public Single UUTFSPercent { get { return this.FSPercent; } set { this.FSPercent = value; } }
        private byte CalPointMode;
        /// <summary>
        /// The point mode is cast from one byte without validation.
        /// </summary>
        public Common.TaskCalPointMode TaskPointMode
        {
            get { return (Common.TaskCalPointMode)this.CalPointMode; }
            set { this.CalPointMode = (byte)value; }
        }
        private byte CalPoints;
        /// <summary>
        /// CalPoints limits how many entries TaskCalPointList returns, so set it together with the
        /// list.
        /// </summary>
        public int TaskCalPoints { get { return (int)this.CalPoints; } set { this.CalPoints = (byte)value; } }
        /// <summary>
        /// The list has fixed room for 11 floats. Entries past the count in CalPoints are still
        /// stored but are not returned.
        /// </summary>
        private fixed float CalPointList[11];
        public List<Single> TaskCalPointList
        {
            get
            {
                List<Single> list = new List<float>();
                // The array length is min(CalPoints, 11). CalPoints 5 gives 5 values, 20 gives 11,
                // and 0 gives an empty list.
                Single[] singleArry = new Single[Math.Min(this.TaskCalPoints, 11)];

                fixed (float* ptrS = singleArry, ptrD = CalPointList)
                {
                    // The arguments are in memcpy order (destination, source, byte count), so the
                    // first Length floats of the fixed buffer are copied into the managed array.
                    // For 5 points that is 20 bytes.
                    Win32.memcpy(ptrS, ptrD, singleArry.Length * sizeof(Single));
                }
                list.AddRange(singleArry);
                return list;
            }
            set
            {
                fixed (float* start = CalPointList)
                {
                    // At most the first 11 values are written. Slots past value.Count keep their
                    // old contents, and CalPoints is not changed here, so a later read returns
                    // only as many points as CalPoints says.
                    for (int i = 0; i < value.Count; i++)
                    {
                        if (i >= 11)
                            break;
                        *(start + i) = value[i];
                    }
                }
            }
        }
        private Single CalPointMin;
        public Single TaskCalPointMin { get { return this.CalPointMin; } set { this.CalPointMin = value; } }
        private Single CalPointMax;
        public Single TaskCalPointMax { get { return this.CalPointMax; } set { this.CalPointMax = value; } }
        private SpecialParameter SpecialParam;
        /// <summary>
        /// The getter returns a copy of the union. To change a nested field, read it, modify the
        /// copy and assign the whole struct back.
        /// </summary>
        public SpecialParameter TaskSpecialParameter { get { return this.SpecialParam; } set { this.SpecialParam = value; } }
        private SpecialSwitchOption SpecialOption;
        /// <summary>
        /// Returned by value like TaskSpecialParameter; changes made to the returned copy do not
        /// reach this struct until it is assigned back.
        /// </summary>
        public SpecialSwitchOption TaskSpecialOption { get { return this.SpecialOption; } set { this.SpecialOption = value; } }
    }
    #region 特殊功能
    /// <summary>
    /// A union: the thermocouple and flow parameters share storage from offset 0. Writing one
    /// overwrites the leading bytes of the other, and the struct is as large as the larger member.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct SpecialParameter
    {
        [FieldOffset(0)]
        ThermoParameter ThermoParam;
        [FieldOffset(0)]
        FlowParameter FlowParam;
        public ThermoParameter Special_ThermoParam
        {
            get { return this.ThermoParam; }
            set { this.ThermoParam = value; }
        }
        public FlowParameter Special_FlowParam
        {
            get { return this.FlowParam; }
            set { this.FlowParam = value; }
        }
    }
    /// <summary>
    /// A union of a single HART process byte and the switch option block, both at offset 0.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct SpecialSwitchOption
    {
        [FieldOffset(0)]
        byte HartProcessVariable;
        [FieldOffset(0)]
        SwitchOptions SwitchOpt;
        //*********************Hart 特殊功能*********************//   
        public Common.HARTProcess HartProcessValue
        {
            get { return (Common.HARTProcess)this.HartProcessVariable; }
            set { this.HartProcessVariable = (byte)value; }
        }
        public SwitchOptions Special_SwitchOpt
        {
            get { return this.SwitchOpt; }
            set { this.SwitchOpt = value; }
        }
    }       
    /// <summary>
    /// Four bytes: a 16-bit year followed by month and day bytes, with no validation of any part.
    /// </summary>
    internal struct Date                              //日期
    {
        private UInt16 Year;
        private byte Month;
        private byte Day;
        public int DateYear { get { return this.Year; } set { this.Year = (UInt16)value; } }
        public int DateMonth { get { return this.Month; } set { this.Month = (byte)value; } }
        public int DateDay { get { return this.Day; } set { this.Day = (byte)value; } }
    }
    /// <summary>
    /// Without a StructLayout attribute a C# struct still uses sequential layout, so alignment
    /// padding normally follows the mode byte before the float.
    /// </summary>
    public struct ThermoParameter
    {
        byte TCCJCMode;
        Single TCCJCValue;
        public Common.CJCModeEnum TCCJC_Mode { get { return (Common.CJCModeEnum)this.TCCJCMode; } set { this.TCCJCMode = (byte)value; } }
        public Single TCCJC_Value { get { return this.TCCJCValue; } set { this.TCCJCValue = value; } }
    }
    /// <summary>
    /// The flow view of SpecialParameter: pulse frequency and K factor, followed by a 13-byte
    /// custom unit name.
    /// </summary>
    public unsafe struct FlowParameter
    {
        Single PulseFreq;
        public Single FlowPulse { get { return this.PulseFreq; } set { this.PulseFreq = value; } }
        Single K;
        public Single FlowK { get { return this.K; } set { this.K = value; } }
        fixed byte FlowUnit[13];
        public string FlowCustomUnit
        {
            // Each byte is widened straight to a char, so bytes 0x80..0xFF become U+0080..U+00FF.
            // This is not the ANSI decoding that the setter's Encoding.Default uses.
            get
            {
                StringBuilder strString = new StringBuilder();
                fixed (byte* start = FlowUnit)
                {
                    for (int i = 0; i < 13; i++)
                    {
                        if (*(start + i) == 0)
                            break;
                        strString.Append((char)*(start + i));
                    }
                }
                return strString.ToString();
            }
            set
            {
                // Only the encoded bytes are copied, up to 13. A null value throws inside
                // GetBytes.
                byte[] bytes = Encoding.Default.GetBytes(value);
                fixed (byte* start = FlowUnit)
                {
                    for (int i = 0; i < bytes.Count(); i++)
                    {
                        if (i >= 13)
                            break;
                        *(start + i) = bytes[i];
                    }
                }
            }
        }
    }
    /// <summary>
    /// Two enum bytes followed by the deadband limits as floats. TripType comes first, so it is the
    /// byte that overlaps the HART process value in SpecialSwitchOption.
    /// </summary>
    public struct SwitchOptions
    {
        byte TripType;
        byte SetState;
        Single DeadbandMin;
        Single DeadbandMax;
        public Common.ADT22XSwitchTripType SwitchTripType { get { return (Common.ADT22XSwitchTripType)this.TripType; } set { this.TripType = (byte)value; } }
        public Common.SwitchState SwitchSetState { get { return (Common.SwitchState)this.SetState; } set { this.SetState = (byte)value; } }
        public Single SwitchDeadbandMin { get { return this.DeadbandMin; } set { this.DeadbandMin = value; } }
        public Single SwitchDeadbandMax { get { return this.DeadbandMax; } set { this.DeadbandMax = value; } }
    }
    #endregion
    /// <summary>
    /// The as-found block is laid out first, then the as-left block, as two consecutive
    /// CalDataStruct values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ADT22XTaskCPPICalDataStruct
    {
        private CalDataStruct AsFoundData;
        private CalDataStruct AsLeftData;
        /// <summary>
        /// Both getters return copies of the blocks, and there are no setters, so calibration data
        /// is read-only through this type.
        /// </summary>
        public CalDataStruct CalDataAsFound
        {
            get
            {
                return AsFoundData;
            }
        }
        public CalDataStruct CalDataAsLeft
        {
            get
            {
                return AsLeftData;
            }
        }
    }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public unsafe struct CalDataStruct
    {
        private CalDateTime UpdateDateTime;
        public DateTime CalDataUpdateDateTime
        {
            get
            {
                // A zero date part is replaced by 1, but the time parts are passed on unchanged.
                // An hour of 24 or a minute of 60 makes the DateTime constructor throw, and so
                // does an impossible date such as month 13.
                return new DateTime(this.UpdateDateTime.DateYear == 0 ? 1 : this.UpdateDateTime.DateYear,
                   this.UpdateDateTime.DateMonth == 0 ? 1 : this.UpdateDateTime.DateMonth,
                   this.UpdateDateTime.DateDay == 0 ? 1 : this.UpdateDateTime.DateDay,
                   this.UpdateDateTime.DateHour,
                   this.UpdateDateTime.DateMinute,
                   this.UpdateDateTime.DateSecond);
            }
        }
        /// <summary>
        /// Each 22-float table is split in two: entries 0..10 are the up-process points and 11..21
        /// the down-process points.
        /// </summary>
        private fixed float InputPointList[11 * 2];
        public List<float> UpProcessInputPointList
        {
            get
            {
                List<Single> list = new List<float>();
                // All 11 slots are always returned, with no point count applied, so unused entries
                // appear as whatever the buffer holds.
                Single[] singleArry = new Single[11];

                fixed (float* ptrS = singleArry, ptrD = InputPointList)
                {
                    Win32.memcpy(ptrS, ptrD, singleArry.Length * sizeof(Single));
                }
                list.AddRange(singleArry);
                return list;
            }
        }
        public List<float> DownProcessInputPointList
        {
            get
            {
                List<Single> list = new List<float>();
                Single[] singleArry = new Single[11];

                fixed (float* ptrS = singleArry, ptrD = InputPointList)
                {
                    // ptrD + 11 advances by 11 floats, which is 44 bytes, so the copy starts at
                    // the second half of the table.
                    Win32.memcpy(ptrS, ptrD + 11, singleArry.Length * sizeof(Single));
                }
                list.AddRange(singleArry);
                return list;
            }
        }
        private fixed float OutputPointList[11 * 2];
        public List<float> UpProcessOutputPointList
        {
            get
            {
                List<Single> list = new List<float>();
                Single[] singleArry = new Single[11];
                fixed (float* ptrS = singleArry, ptrD = OutputPointList)
                {
                    Win32.memcpy(ptrS, ptrD, singleArry.Length * sizeof(Single));
                }
                list.AddRange(singleArry);
                return list;
            }
        }
        public List<float> DownProcessOutputPointList
        {
            get
            {
                List<Single> list = new List<float>();
                Single[] singleArry = new Single[11];

                fixed (float* ptrS = singleArry, ptrD = OutputPointList)
                {
                    Win32.memcpy(ptrS, ptrD + 11, singleArry.Length * sizeof(Single));
                }
                list.AddRange(singleArry);
                return list;
            }
        }
        private fixed byte PMSn[20];
        /// <summary>
        /// Reads up to 20 bytes and stops at the first NUL. Each byte is widened to a char, so this
        /// is Latin-1-style decoding, not the ANSI code page used for the UUT text fields.
        /// </summary>
        public string CalDataReferencePMSN
        {
            get
            {
                StringBuilder strString = new StringBuilder();
                fixed (byte* start = PMSn)
                {
                    for (int i = 0; i < 20; i++)
                    {
                        if (*(start + i) == 0)
                            break;
                        strString.Append((char)*(start + i));
                    }
                }
                return strString.ToString();
            }
        }
        private CalDataSpecialParameter SpecialParam;
        public CalDataSpecialParameter CalDataSpecialParam
        {
            get { return this.SpecialParam; }
        }
    }
    /// <summary>
    /// Eight bytes: a 16-bit year, then month, day, week, hour, minute and second bytes.
    /// CalDataUpdateDateTime ignores Week.
    /// </summary>
    public struct CalDateTime
    {
        UInt16 Year;
        Byte Month;
        Byte Day;
        Byte Week;
        Byte Hour;
        Byte Minute;
        Byte Second;
        public int DateYear
        {
            get { return this.Year; }
            set { this.Year = (UInt16)value; }
        }
        public int DateMonth
        {
            get { return this.Month; }
            set { this.Month = (Byte)value; }
        }
        public int DateDay
        {
            get { return this.Day; }
            set { this.Day = (Byte)value; }
        }
        public int DateWeek
        {
            get { return this.Week; }
            set { this.Week = (Byte)value; }
        }
        public int DateHour
        {
            get { return this.Hour; }
            set { this.Hour = (Byte)value; }
        }
        public int DateMinute
        {
            get { return this.Minute; }
            set { this.Minute = (Byte)value; }
        }
        public int DateSecond
        {
            get { return this.Second; }
            set { this.Second = (Byte)value; }
        }
    }
    /// <summary>
    /// A union with a single member at offset 0; its size is that of HartInfoStruct.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct CalDataSpecialParameter
    {
        [FieldOffset(0)]
        private HartInfoStruct _HartInfo;
        public HartInfoStruct HartInfo
        {
            get { return _HartInfo; }
        }
    }
    public unsafe struct HartInfoStruct
    {
        /// <summary>
        /// DeviceId is reinterpreted as int, so values above int.MaxValue read back as negative in
        /// the default unchecked context.
        /// </summary>
        UInt32 DeviceId;
        public int HartDeviceID
        {
            get
            {
                return (int)DeviceId;
            }
        }
        fixed byte Tag[9];
        public string HartTag
        {
            get
            {
                // The 9-byte tag is read up to the first NUL, or to all 9 bytes when there is
                // none, with each byte widened to a char.
                StringBuilder strString = new StringBuilder();
                fixed (byte* start = Tag)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        if (*(start + i) == 0)
                            break;
                        strString.Append((char)*(start + i));
                    }
                }
                return strString.ToString();
            }
        }
    }
    #endregion
}
