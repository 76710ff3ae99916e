/*
 * Converts the calibration record of a smart reference sensor to and from a fixed binary layout. A
 * full version 1 record is 149 bytes: a version value at its start and, 16 bytes in, a 133-byte
 * sensor part. That part is a CRC32 followed by the fields written by GetDatagramWithoutCRC.
 * Datagram builds the sensor part and records the CRC it computed in CrcCode, while VersionGram
 * gives the version bytes. TryParse reads the version first, looks up its layout in VersionsInfo,
 * then decodes the sensor part with the offset constants, which must match the write order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices.TCB_P
{
    public class SmartReferenceSensorInfo
    {
        #region 常量内容
        /// <summary>
        /// 当前版本
        /// </summary>
        public static ushort CurrentVersion = 1;

        /// <summary>
        /// 版本信息
        /// </summary>
        public static Dictionary<ushort, StorageInfo> VersionsInfo = new Dictionary<ushort, StorageInfo>()
        {
            { 1,new StorageInfo(149,0,16)}
        };

        /// <summary>
        /// 储存信息
        /// </summary>
        public class StorageInfo
        {
            /// <summary>
            /// 数据头开始索引
            /// </summary>
            public int HeadIndex { get; private set; }

            /// <summary>
            /// 传感器一部分开始索引
            /// </summary>
            public int FirstPartIndex { get; private set; }

            /// <summary>
            /// 数据总长度
            /// </summary>
            public int TotalLength { get; private set; }

            /// <summary>
            /// 数据头长度
            /// </summary>
            public int HeadLength { get { return FirstPartIndex - HeadIndex; } }

            /// <summary>
            /// 传感器一部分长度
            /// </summary>
            public int FirstPartLength { get { return TotalLength - FirstPartIndex; } }

            /// <summary>
            /// Argument order is length, head, part, unlike the property order. Version 1 uses
            /// (149, 0, 16), giving HeadLength 16 and FirstPartLength 133.
            /// </summary>
            public StorageInfo(int length, int head, int part)
            {
                HeadIndex = head;
                FirstPartIndex = part;
                TotalLength = length;
            }
        }

        /// <summary>
        /// 版本1各字段的偏移与长度
        /// </summary>
        private const int CrcOffset = 16;
        /// <summary>
        /// Offsets count from the start of the sensor part, where the 4-byte CRC sits at 0, and
        /// each follows from the field sizes written in GetDatagramWithoutCRC. For example,
        /// NoteOffset 43 is StateDaysOffset 41 plus the 2 bytes of IndateDays, and HrTypeOffset 132
        /// is the last byte of the 133-byte part.
        /// </summary>
        private const int SensorTypeOffset = 4;
        private const int NameOffset = 5;
        private const int NameLength = 16;
        private const int SNOffset = 21;
        private const int SNLength = 16;
        private const int CalibrateDateOffset = 37;
        private const int StateDaysOffset = 41;
        private const int NoteOffset = 43;
        private const int noteLength = 16;
        private const int TMinOffset = 59;
        private const int TMaxOffset = 63;
        private const int R0_Rtp_Offset = 67;
        private const int A_Offset = 75;
        private const int B_Offset = 83;
        private const int C_Offset = 91;
        private const int D_Offset = 99;
        private const int A4_Offset = 107;
        private const int B4_Offset = 115;
        private const int W660_323_Offset = 123;
        private const int LrTypeOffset = 131;
        private const int HrTypeOffset = 132;
        #endregion

        #region
        /// <summary>
        /// 内部存储时的版本信息
        /// </summary>
        private ushort _Version = CurrentVersion;

        /// <summary>
        /// 存储地址
        /// </summary>
        private int _Address = 0;

        /// <summary>
        /// 传感器名称
        /// </summary>
        private string _Name = "";

        /// <summary>
        /// 传感器编号
        /// </summary>
        private string _SN = "";

        /// <summary>
        /// 备注
        /// </summary>
        private string _Note = "";

        /// <summary>
        /// 有效期
        /// </summary>
        private ushort _IndateDays = 365;

        /// <summary>
        /// 0~660℃区间传感器类型
        /// </summary>
        private byte _LrType = 0x00;

        /// <summary>
        /// 630~1300℃区间传感器类型
        /// </summary>
        private byte _HrType = 0x00;
        #endregion

        /// <summary>
        /// 版本信息
        /// </summary>
        public ushort Version
        {
            get { return _Version; }
            set { _Version = value; }
        }


        /// <summary>
        /// 存储地址
        /// </summary>
        public int Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        /// <summary>
        /// Codes 1 and 2 are the only ones TryParse accepts; ToString shows 1 as CVD and any other
        /// code as SPRT.
        /// </summary>
        private byte _SensorType = 0x00;

        /// <summary>
        /// 传感器类型(1:CVD类型传感器 2:SPRT传感器)
        /// </summary>
        public byte SensorType
        {
            get { return _SensorType; }
            set { _SensorType = value; }
        }

        /// <summary>
        /// 传感器名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// 传感器编号
        /// </summary>
        public string SN
        {
            get { return _SN; }
            set { _SN = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Note
        {
            get { return _Note; }
            set { _Note = value; }
        }

        /// <summary>
        /// Date starts at DateTime's minimum value, so an unset date is written as year 1, month 1,
        /// day 1.
        /// </summary>
        private DateTime _Date;

        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime Date
        {
            get { return _Date; }
            set { _Date = value; }
        }

        /// <summary>
        /// 有效期
        /// </summary>
        public ushort IndateDays
        {
            get { return _IndateDays; }
            set { _IndateDays = value; }
        }

        private double _R0;

        /// <summary>
        /// 0°C时的电阻(水三相点电阻)
        /// </summary>
        public double R0_Rtp
        {
            get { return _R0; }
            set { _R0 = value; }
        }

        private double _A;

        /// <summary>
        /// A
        /// </summary>
        public double A
        {
            get { return _A; }
            set { _A = value; }
        }

        private double _B;

        /// <summary>
        /// B
        /// </summary>
        public double B
        {
            get { return _B; }
            set { _B = value; }
        }

        private double _C;

        /// <summary>
        /// C
        /// </summary>
        public double C
        {
            get { return _C; }
            set { _C = value; }
        }

        private double _D;

        /// <summary>
        /// D
        /// </summary>
        public double D
        {
            get { return _D; }
            set { _D = value; }
        }

        private double _A4;

        /// <summary>
        /// A4
        /// </summary>
        public double A4
        {
            get { return _A4; }
            set { _A4 = value; }
        }

        private double _B4;

        /// <summary>
        /// B4
        /// </summary>
        public double B4
        {
            get { return _B4; }
            set { _B4 = value; }
        }

        private double _W660_323;

        /// <summary>
        /// 100℃温点的电阻(锡三相点电阻)
        /// </summary>
        public double W660_323
        {
            get { return _W660_323; }
            set { _W660_323 = value; }
        }

        /// <summary>
        /// TMin and TMax are floats here and take 4 bytes each in the record, while the
        /// coefficients are doubles of 8 bytes.
        /// </summary>
        private float _TMin;

        /// <summary>
        /// 校准范围最小温度
        /// </summary>
        public float TMin
        {
            get { return _TMin; }
            set { _TMin = value; }
        }

        private float _TMax;

        /// <summary>
        /// 校准范围最大温度
        /// </summary>
        public float TMax
        {
            get { return _TMax; }
            set { _TMax = value; }
        }

        /// <summary>
        /// 0~660℃区间传感器类型
        /// <para>仅SPRT类型传感器有效</para>
        /// </summary>
        public byte LrType
        {
            get
            {
                return _LrType;
            }
            set
            {

                _LrType = value;
            }
        }

        /// <summary>
        /// 630~1300℃区间传感器类型
        /// <para>仅SPRT类型传感器有效</para>
        /// </summary>
        public byte HrType
        {
            get
            {
                return _HrType;
            }
            set
            {

                _HrType = value;
            }
        }

        /// <summary>
        /// Set from the first four bytes of the sensor part when parsing, and overwritten each time
        /// Datagram is read.
        /// </summary>
        private uint _CrcCode;

        /// <summary>
        /// CRC
        /// </summary>
        public uint CrcCode
        {
            get { return _CrcCode; }
            set { _CrcCode = value; }
        }

        /// <summary>
        /// 版本信息
        /// </summary>
        public byte[] VersionGram
        {
            get
            {
                // Uses the same byte-order flag as every other multi-byte value in the record, so
                // TryParse can read it back with ToUInt16.
                return DataConverter.GetBytes(Version, false);
            }
        }

        /// <summary>
        /// 报文
        /// </summary>
        public byte[] Datagram
        {
            get
            {
                // Only version 1 has a layout; for any other Version the result is an empty array.
                List<byte> p = new List<byte>();
                switch (Version)
                {
                    case 1:
                        // The CRC covers only the 129 field bytes, not itself, and is placed
                        // before them. Reading Datagram therefore also updates CrcCode.
                        byte[] datas = GetDatagramWithoutCRC();
                        uint crc = CheckCrc(datas);
                        CrcCode = crc;
                        p.AddRange(DataConverter.GetBytes(crc, false));
                        p.AddRange(datas);
                        break;
                    default:
                        break;
                }
                return p.ToArray();
            }
        }

        /// <summary>
        /// 获取不包含CRC的数据报文
        /// </summary>
        /// <returns></returns>
        public byte[] GetDatagramWithoutCRC()
        {
            // Fields are appended in exactly the order the offset constants expect. Inserting,
            // removing or resizing one shifts every later offset and breaks parsing of stored
            // records.
            List<byte> p = new List<byte>();
            switch (Version)
            {
                case 1:
                    p.Add(SensorType);
                    // Text fields are fixed 16-byte slots: UTF-8 bytes beyond 16 are dropped, and
                    // a shorter value is padded with zero bytes that parsing trims off. For
                    // example, Name "PT25" becomes 4 text bytes and 12 zeros.
                    byte[] nameSource = new byte[16];
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(Name);
                    Array.Copy(data, 0, nameSource, 0, Math.Min(nameSource.Length, data.Length));
                    p.AddRange(nameSource);

                    byte[] snSource = new byte[16];
                    byte[] bbb = System.Text.Encoding.UTF8.GetBytes(SN);
                    Array.Copy(bbb, 0, snSource, 0, Math.Min(snSource.Length, bbb.Length));
                    p.AddRange(snSource);

                    // Only year, month and day are kept, as a 2-byte year and one byte each for
                    // month and day; the time of day is lost.
                    p.AddRange(DataConverter.GetBytes((ushort)Date.Year, false));
                    p.Add((byte)Date.Month);
                    p.Add((byte)Date.Day);

                    p.AddRange(DataConverter.GetBytes(IndateDays, false));
                    byte[] noteSource = new byte[16];
                    byte[] nnn = System.Text.Encoding.UTF8.GetBytes(Note);
                    Array.Copy(nnn, 0, noteSource, 0, Math.Min(noteSource.Length, nnn.Length));
                    p.AddRange(noteSource);

                    p.AddRange(DataConverter.GetBytes(TMin, false));
                    p.AddRange(DataConverter.GetBytes(TMax, false));
                    p.AddRange(DataConverter.GetBytes(R0_Rtp, false));
                    p.AddRange(DataConverter.GetBytes(A, false));
                    p.AddRange(DataConverter.GetBytes(B, false));
                    p.AddRange(DataConverter.GetBytes(C, false));
                    p.AddRange(DataConverter.GetBytes(D, false));
                    p.AddRange(DataConverter.GetBytes(A4, false));
                    p.AddRange(DataConverter.GetBytes(B4, false));
                    p.AddRange(DataConverter.GetBytes(W660_323, false));
                    p.Add(LrType);
                    p.Add(HrType);
                    break;
                default:
                    break;
            }
            return p.ToArray();
        }

        /// <summary>
        /// 校验数据报文
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static uint CheckCrc(byte[] datas)
        {
            // A new CRC32 helper is made on each call, and its sum is narrowed to uint.
            CRCEntity crcHelper = new CRCEntity(CRCCoding.CRC32);
            return (uint)crcHelper.Sum(datas);
        }

        /// <summary>
        /// 解析传感器数据
        /// </summary>
        /// <param name="data">数据片段</param>
        /// <param name="index">得到该对象时应达到的索引值</param>
        /// <returns></returns>
        public static SmartReferenceSensorInfo Parse(byte[] data, int index)
        {
            // Parse expects index to point at the sensor part itself, not the version header, and
            // always decodes it as version 1. Use TryParse with the version header for a full
            // record.
            SmartReferenceSensorInfo p;
            if (TryParse(data, index, 1, out p))
                return p;
            else return null;
        }

        public static bool TryParse(byte[] data, int index, out SmartReferenceSensorInfo sensorInfo)
        {
            sensorInfo = null;
            // Null data or a start index at or past the end fails before anything is read.
            if (data == null || index >= data.Length) return false;
            ushort version = DataConverter.ToUInt16(data, index, false);
            if (!VersionsInfo.Keys.Contains(version))
                return false;

            // The sensor part starts FirstPartIndex bytes after the version header, which is 16
            // for version 1.
            if (TryParse(data, index + VersionsInfo[version].FirstPartIndex, version, out sensorInfo))
                return true;
            return false;
        }

        /// <summary>
        /// Decodes the sensor part that begins at index, using the layout for version; every field
        /// is read at index plus its offset constant.
        /// </summary>
        private static bool TryParse(byte[] data, int index, ushort version, out SmartReferenceSensorInfo sensorInfo)
        {
            sensorInfo = null;
            // The length check compares the whole array against TotalLength without regard to
            // index. Reads that still run past the end throw and are turned into false by the
            // catch below.
            if (data.Length >= VersionsInfo[version].TotalLength)
            {
                switch (version)
                {
                    case 1:
                        try
                        {
                            sensorInfo = new SmartReferenceSensorInfo();
                            // The stored CRC is copied as read; it is not recomputed or compared
                            // here.
                            sensorInfo.CrcCode=DataConverter.ToUInt32(data, index, false);
                            sensorInfo.SensorType = data[index + SensorTypeOffset];
                            // A type code other than 1 or 2 rejects the record. sensorInfo has
                            // already been assigned at that point, so the out value is a partly
                            // filled object rather than null.
                            if (sensorInfo.SensorType != 0x01 && sensorInfo.SensorType != 0x02)
                                return false;
                            // Trimming removes padding zeros and line breaks at either end only;
                            // characters inside the text are kept.
                            sensorInfo.Name = System.Text.Encoding.UTF8.GetString(data, index + NameOffset, NameLength).Trim(new char[] { '\r', '\n', '\0' });
                            sensorInfo.SN = System.Text.Encoding.UTF8.GetString(data, index + SNOffset, SNLength).Trim(new char[] { '\r', '\n', '\0' });
                            // An impossible date such as month 0 makes the DateTime constructor
                            // throw, which the catch turns into a false result.
                            sensorInfo.Date = new DateTime(DataConverter.ToUInt16(data, index + CalibrateDateOffset, false), data[index + CalibrateDateOffset + 2], data[index + CalibrateDateOffset + 3]);
                            sensorInfo.IndateDays = DataConverter.ToUInt16(data, index + StateDaysOffset, false);
                            sensorInfo.Note = System.Text.Encoding.UTF8.GetString(data, index + NoteOffset, noteLength).Trim(new char[] { '\r', '\n', '\0' });
                            sensorInfo.TMin = DataConverter.ToSingle(data, index + TMinOffset, false);
                            sensorInfo.TMax = DataConverter.ToSingle(data, index + TMaxOffset, false);
                            sensorInfo.R0_Rtp = DataConverter.ToDouble(data, index + R0_Rtp_Offset, false);
                            sensorInfo.A = DataConverter.ToDouble(data, index + A_Offset, false);
                            sensorInfo.B = DataConverter.ToDouble(data, index + B_Offset, false);
                            sensorInfo.C = DataConverter.ToDouble(data, index + C_Offset, false);
                            sensorInfo.D = DataConverter.ToDouble(data, index + D_Offset, false);
                            sensorInfo.A4 = DataConverter.ToDouble(data, index + A4_Offset, false);
                            sensorInfo.B4 = DataConverter.ToDouble(data, index + B4_Offset, false);
                            sensorInfo.W660_323 = DataConverter.ToDouble(data, index + W660_323_Offset, false);
                            // LrType and HrType are copied as raw bytes without a range check.
                            sensorInfo.LrType = data[index + LrTypeOffset];
                            sensorInfo.HrType = data[index + HrTypeOffset];
                        }
                        catch
                        {
                            return false;
                        }
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            // Reference equality returns true at once. Otherwise SensorType, the three text fields
            // compared without case, the calendar date, IndateDays, R0_Rtp, the seven other
            // coefficients and CrcCode must all match. TMin, TMax, LrType, HrType, Version and
            // Address are not compared.
            if (base.Equals(obj)) return true;
            SmartReferenceSensorInfo sensorInfo = obj as SmartReferenceSensorInfo;
            if (sensorInfo == null) return false;
            if (sensorInfo.SensorType == SensorType && sensorInfo.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)
                && sensorInfo.SN.Equals(SN, StringComparison.OrdinalIgnoreCase) && sensorInfo.Note.Equals(Note, StringComparison.OrdinalIgnoreCase)
                && sensorInfo.Date.Year == Date.Year && sensorInfo.Date.Month == Date.Month && sensorInfo.Date.Day == Date.Day
                && sensorInfo.IndateDays == IndateDays && sensorInfo.R0_Rtp == R0_Rtp && sensorInfo.A == A && sensorInfo.B == B
                && sensorInfo.C == C && sensorInfo.D == D && sensorInfo.A4 == A4 && sensorInfo.B4 == B4 && sensorInfo.W660_323 == W660_323
                && sensorInfo.CrcCode == CrcCode
                ) return true;

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // For example, Name "S1", SensorType 2 and SN "001" give "S1-SPRT-001".
            return string.Format("{0}-{1}-{2}", Name, SensorType == 1 ? "CVD" : "SPRT", SN);
        }
    }
}
