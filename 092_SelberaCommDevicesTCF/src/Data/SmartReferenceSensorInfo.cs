/*
 * Models the calibration record stored in a smart reference sensor and converts it to and from the
 * byte layout of format version 1. GetDatagramWithoutCRC packs the fields in a fixed order,
 * Datagram prepends a 4-byte checksum computed by CheckCrc over those bytes, and VersionGram
 * supplies the 2-byte version separately. TryParse reads the version, looks up its StorageInfo in
 * VersionsInfo to find where the record starts, and decodes the checksum and fields at fixed
 * offsets. Parse skips the version and decodes version 1 directly at the given index. Equals
 * compares decoded content, including the checksum, rather than references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// 智能标准物质信息。
    /// 数据格式 来自于新的标准物质通讯协议。
    /// </summary>
    public class SmartReferenceSensorInfo
    {
        /// <summary>
        /// Defaults to the static CurrentVersion as it stands when the instance is created. Only
        /// version 1 has a layout here, so any other value makes Datagram and GetDatagramWithoutCRC
        /// return empty arrays.
        /// </summary>
        private ushort _Version = CurrentVersion;
        /// <summary>
        /// 智能标准物质信息的数据格式版本。
        /// </summary>
        public ushort Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        /// <summary>
        /// Address is neither written by GetDatagramWithoutCRC nor read by TryParse, so it never
        /// travels in the datagram, and Equals does not compare it.
        /// </summary>
        private int _Address = 0;
        /// <summary>
        /// 智能标准物质的存储地址
        /// </summary>
        public int Address
        {
            get { return _Address; }
            set { _Address = value; }
        }
        /// <summary>
        /// Parsing rejects any value other than 1 or 2, but serializing writes whatever is set.
        /// ToString labels 1 as CVD and every other value as SPRT.
        /// </summary>
        private byte _SensorType;
        /// <summary>
        /// 传感器类型，1为CVD铂电阻。2为PT25铂电阻。其他为非法
        /// </summary>
        public byte SensorType
        {
            get { return _SensorType; }
            set { _SensorType = value; }
        }
        /// <summary>
        /// Name, SN and Note start as empty strings, and each is written as at most 16 UTF-8 bytes
        /// padded with zeros.
        /// </summary>
        private string _Name = "";
        /// <summary>
        /// 传感器名称，用户标识该传感器的类别
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _SN = "";
        /// <summary>
        /// 传感器出厂序列号
        /// </summary>
        public string SN
        {
            get { return _SN; }
            set { _SN = value; }
        }
        private string _Note = "";
        /// <summary>
        /// 传感器备注信息
        /// </summary>
        public string Note
        {
            get { return _Note; }
            set { _Note = value; }
        }
        /// <summary>
        /// Only year, month and day are serialized: the year as 2 bytes, and the month and day as 1
        /// byte each. Any time of day is lost in a round trip, and Equals ignores it.
        /// </summary>
        private DateTime _Date;
        /// <summary>
        /// 校准日期
        /// </summary>
        public DateTime Date { 
            get { return _Date; }
            set { _Date = value; }
        }
        /// <summary>
        /// IndateDays is written and read as a 2-byte value. New instances default to 365, while a
        /// parsed instance takes the stored value.
        /// </summary>
        private ushort _IndateDays = 365;
        /// <summary>
        /// 有效天数。一般系统应该检查此传感器的有效性，按照当前日期和校准日期，有效天数对比。
        /// 小于该传感器的有效天数时，则认为该传感器不合法。
        /// </summary>
        public ushort IndateDays
        {
            get { return _IndateDays; }
            set { _IndateDays = value; }
        }
        private double _R0;
        /// <summary>
        /// Rt与T关系式中的R0，或者RTP。
        /// 对于CVD铂电阻为系数 R0。
        /// 对于PT25 铂电阻为系数RTP。
        /// </summary>
        public double R0_Rtp
        {
            get { return _R0; }
            set { _R0 = value; }
        }

        /// <summary>
        /// A through W660_323 are written and read as 8-byte doubles, in declaration order right
        /// after R0_Rtp. This order matches offsets +75 to +123 in TryParse, so reordering either
        /// side breaks round trips.
        /// </summary>
        private double _A;
        public double A
        {
            get { return _A; }
            set { _A = value; }
        }
        private double _B;
        public double B
        {
            get { return _B; }
            set { _B = value; }
        }
        private double _C;
        public double C
        {
            get { return _C; }
            set { _C = value; }
        }
        private double _D;
        public double D
        {
            get { return _D; }
            set { _D = value; }
        }
        private double _A4 ;
        public double A4
        {
            get { return _A4; }
            set { _A4 = value; }
        }
        private double _B4 ;
        public double B4
        {
            get { return _B4; }
            set { _B4 = value; }
        }

        private double _W660_323 ;
        public double W660_323
        {
            get { return _W660_323; }
            set { _W660_323 = value; }
        }
        /// <summary>
        /// TMin and TMax are 4-byte floats, unlike the double coefficients. They are serialized but
        /// not compared by Equals.
        /// </summary>
        private float _TMin = 0;
        /// <summary>
        /// 标准物质的低端温度点
        /// </summary>
        public float TMin
        {
            get { return _TMin; }
            set { _TMin = value; }
        }
        private float _TMax = 0;
        /// <summary>
        /// 标准物质的高端温度点
        /// </summary>
        public float TMax
        {
            get { return _TMax; }
            set { _TMax = value; }
        }
        private byte _LrType = 0;
        /// <summary>
        /// 标准物质的低端温段的计算公式类型。
        /// 0： 为没有计算公式
        /// 1:  为 3751 = Rt(1+at+bt2)    或Rt/R0=1+at+bt2
        /// 2:  为 376.5 = Rt(1+at+bt2+c(t-100)*t3)    或Rt/R0=1+at+bt2+c(t-100)*t3
        /// </summary>
        public byte LrType
        {
            get { return _LrType; }
            set { _LrType = value; }
        }
        private byte _HrType = 0;

        /// <summary>
        /// 标准物质的高端温段的计算公式类型。
        /// 0： 为没有计算公式
        /// 1:  为 3751 = Rt(1+at+bt2)    或Rt/R0=1+at+bt2
        /// 2:  为 376.5 = Rt(1+at+bt2+c(t-100)*t3)    或Rt/R0=1+at+bt2+c(t-100)*t3
        /// </summary>
        public byte HrType
        {
            get { return _HrType; }
            set { _HrType = value; }
        }
        /// <summary>
        /// CrcCode is set by the Datagram getter or by parsing, and a freshly built instance keeps
        /// 0 until Datagram is read. This matters because Equals compares it.
        /// </summary>
        private uint _CrcCode;
         /// <summary>
        /// 智能标准物质数据格式的校验码 CRC码（是校验校验码后面所有数据）
        /// 通过格式数据的校验码可以判断智能传感器信息的正确性。
        /// </summary>
        public uint CrcCode
        {
            get { return _CrcCode; }
            set { _CrcCode = value; }
        }
        /// <summary>
        /// Returns only the 2-byte version, encoded with the same flag as the other fields.
        /// TryParse expects these bytes at the start of a stored image and the Datagram bytes at
        /// VersionsInfo[version].FirstPartIndex.
        /// </summary>
        public byte[] VersionGram
        {
            get
            {
                return DataConverter.GetBytes(Version, false);
            }
        }
        /// <summary>
        /// Reading this property recomputes the checksum and also stores it in CrcCode, so the
        /// getter changes state. For version 1 the result is 4 checksum bytes followed by the
        /// 129-byte body, 133 bytes in all, which equals VersionsInfo[1].FirstPartLength (149 -
        /// 16).
        /// </summary>
        public byte[] Datagram
        {
            get
            {
                List<byte> datagram = new List<byte>();
                switch (Version)
                {
                    case 1:
                        {
                            byte[] datas = GetDatagramWithoutCRC();
                            uint crcCode = CheckCrc(datas);
                            CrcCode = crcCode;
                            // The checksum goes first, so the body starts at offset 4 of the
                            // returned array, which is where TryParse reads SensorType.
                            datagram.AddRange(DataConverter.GetBytes(crcCode, false));
                            datagram.AddRange(datas);
                        }
                        break;
                }
                return datagram.ToArray();
            }
        }
        /// <summary>
        /// 不包含CRC的 基本格式
        /// </summary>
        /// <returns></returns>
        public byte[] GetDatagramWithoutCRC()
        {
            // The version-1 order is: sensor type (1 byte), Name and SN (16 each), year, month and
            // day (2+1+1), IndateDays (2), Note (16), TMin and TMax (4 each), R0_Rtp and seven
            // coefficients (8 each), then LrType and HrType (1 each).
            List<byte> datagram = new List<byte>();
            switch (Version)
            {
                case 1:
                    {
                        datagram.Add(SensorType);

                        // Each string is UTF-8 encoded into a zeroed 16-byte buffer, so the field
                        // width never changes. Shorter text is zero-padded and longer text is cut
                        // at 16 bytes; for example, a 20-byte name keeps only its first 16 bytes.
                        byte[] dataTemp = new byte[16];
                        byte[] nama = System.Text.Encoding.UTF8.GetBytes(Name);
                        Array.Copy(nama, 0, dataTemp, 0, Math.Min(dataTemp.Length, nama.Length));
                        datagram.AddRange(dataTemp);

                        dataTemp = new byte[16];
                        byte[] sn = System.Text.Encoding.UTF8.GetBytes(SN);
                        Array.Copy(sn, 0, dataTemp, 0, Math.Min(dataTemp.Length, sn.Length));
                        datagram.AddRange(dataTemp);

                        // The year is cast to ushort and the month and day to byte, which every
                        // DateTime fits. A default DateTime writes year 1, month 1, day 1.
                        datagram.AddRange(DataConverter.GetBytes((ushort)Date.Year, false));
                        datagram.Add((byte)Date.Month);
                        datagram.Add((byte)Date.Day);
                        datagram.AddRange(DataConverter.GetBytes(this.IndateDays, false));
                        dataTemp = new byte[16];
                        byte[] note = System.Text.Encoding.UTF8.GetBytes(Note);
                        Array.Copy(note, 0, dataTemp, 0, Math.Min(dataTemp.Length, note.Length));
                        datagram.AddRange(dataTemp);
                        datagram.AddRange(DataConverter.GetBytes(TMin, false));
                        datagram.AddRange(DataConverter.GetBytes(TMax, false));
                        datagram.AddRange(DataConverter.GetBytes(R0_Rtp, false));
                        
                        datagram.AddRange(DataConverter.GetBytes(A, false));
                        datagram.AddRange(DataConverter.GetBytes(B, false));
                        datagram.AddRange(DataConverter.GetBytes(C, false));
                        datagram.AddRange(DataConverter.GetBytes(D, false));
                        datagram.AddRange(DataConverter.GetBytes(A4, false));
                        datagram.AddRange(DataConverter.GetBytes(B4, false));
                        datagram.AddRange(DataConverter.GetBytes(W660_323, false));
                        datagram.Add(LrType);
                        datagram.Add(HrType);
                    }
                    break;
            }
            return datagram.ToArray();
        }
        /// <summary>
        /// 计算数据包的CRC
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static uint CheckCrc(byte[] datas)
        {
            // Delegates to CRCEntity with the SumBit32 coding and casts the result to uint. This
            // is the value Datagram stores in front of the body.
            CRCEntity crcEntity = new CRCEntity(CRCCoding.SumBit32);
            return (uint)crcEntity.Sum(datas);
        }
        /// <summary>
        /// 从数据包中解析当前的传感器信息。
        /// 要求数据包的格式：
        /// 数据包头（CRC），版本（2Bytes）,基本格式的数据包的信息开始。
        /// </summary>
        /// <param name="data">数据包。</param>
        /// <param name="index">数据内容开始</param>
        /// <returns></returns>
        public static SmartReferenceSensorInfo Parse(byte[] data, int index)
        {
            // Assumes version 1 and expects index to point at the checksum, not at the version
            // bytes, so unlike the public TryParse it never reads the version. It returns null on
            // any failure, so callers must check the result.
            SmartReferenceSensorInfo result;
            if (TryParse(data, index, 1, out result))
                return result;
            return null;
        }
        /// <summary>
        /// 从数据包中解析当前的传感器信息。
        /// 要求数据包的格式：
        /// 2Bytes版本信息，基本格式的数据包的信息开始。
        /// </summary>
        /// <param name="data">数据包。要求第一个字节为数据版本Version高字节</param>
        /// <returns></returns>
        public static bool TryParse(byte[] data, int index, out SmartReferenceSensorInfo sensorInfo)
        {
            sensorInfo = null;
            // Returns false for a null array or an index at or past its end, and the output stays
            // null on these early exits.
            if (data == null || index >= data.Length)
                return false;
            // Reads the 2-byte version at index; a version not listed in VersionsInfo returns
            // false.
            ushort version = Domain.DataProcessing.DataConverter.ToUInt16(data, index, false);
            if (!VersionsInfo.Keys.Contains(version))
            {
                return false;
            }
            // For example, version 1 at index 0 means the record is decoded from index 16
            // (FirstPartIndex) onward.
            return TryParse(data, index + VersionsInfo[version].FirstPartIndex, version, out sensorInfo);
        }
        /// <summary>
        /// 以指定格式版本解析指定数据包。
        /// </summary>
        /// <param name="data">数据包。不应包含Version信息</param>
        /// <param name="version">数据格式版本</param>
        /// <returns></returns>
        private static bool TryParse(byte[] data,int index, ushort version, out SmartReferenceSensorInfo sensorInfo)
        {
            sensorInfo = null;
            // The check compares the whole array length with TotalLength (149 for version 1), not
            // the bytes remaining after index. Reads that run past the end throw inside the try
            // below and end as false.
            if (data.Length >= VersionsInfo[version].TotalLength)
            {
                switch (version)
                {
                    case 1:
                        // Any exception while decoding, such as an out-of-range offset or an
                        // impossible date like month 0 reaching the DateTime constructor, is
                        // caught and reported as false. In that case, and on the sensor-type
                        // rejection, sensorInfo is left holding a partly filled instance rather
                        // than null.
                        try
                        {
                            sensorInfo = new SmartReferenceSensorInfo();
                            // The CRC is read at the start of the record, at index.
                            sensorInfo.CrcCode = Domain.DataProcessing.DataConverter.ToUInt32(data, index, false);
                            sensorInfo.SensorType = data[index + 4];
                            if (sensorInfo.SensorType != 1 && sensorInfo.SensorType != 2)
                                return false;//不支持的传感器类型
                            // Each text field is decoded from its fixed 16-byte slot and trimmed
                            // of CR, LF and NUL at both ends, which removes the zero padding
                            // written by GetDatagramWithoutCRC.
                            sensorInfo.Name = System.Text.Encoding.UTF8.GetString(data, index + 5, 16).Trim(new char[] { '\r', '\n', '\0' });
                            sensorInfo.SN = System.Text.Encoding.UTF8.GetString(data, index + 21, 16).Trim(new char[] { '\r', '\n', '\0' });
                            sensorInfo.Date = new DateTime(DataConverter.ToUInt16(data, index + 37, false), data[index + 39], data[index + 40]);
                            sensorInfo.IndateDays = DataConverter.ToUInt16(data, index + 41, false);
                            sensorInfo.Note = System.Text.Encoding.UTF8.GetString(data, index + 43, 16).Trim(new char[] { '\r', '\n', '\0' });
                            sensorInfo.TMin = Domain.DataProcessing.DataConverter.ToSingle(data, index + 59, false);
                            sensorInfo.TMax = Domain.DataProcessing.DataConverter.ToSingle(data, index + 63, false);
                            sensorInfo.R0_Rtp = Domain.DataProcessing.DataConverter.ToDouble(data, index + 67, false);
                            // The coefficients sit in consecutive 8-byte slots from offset 67: A
                            // at 75, B at 83, up to W660_323 at 123, followed by LrType at 131 and
                            // HrType at 132. A version-1 record therefore spans 133 bytes from
                            // index.
                            sensorInfo.A = Domain.DataProcessing.DataConverter.ToDouble(data, index + 67 + 8, false);
                            sensorInfo.B = Domain.DataProcessing.DataConverter.ToDouble(data, index + 67 + 16, false);
                            sensorInfo.C = Domain.DataProcessing.DataConverter.ToDouble(data, index + 67 + 24, false);
                            sensorInfo.D = Domain.DataProcessing.DataConverter.ToDouble(data, index + 67 + 32, false);
                            sensorInfo.A4 = Domain.DataProcessing.DataConverter.ToDouble(data, index + 67 + 40, false);
                            sensorInfo.B4 = Domain.DataProcessing.DataConverter.ToDouble(data, index + 67 + 48, false);
                            sensorInfo.W660_323 = Domain.DataProcessing.DataConverter.ToDouble(data, index + 67 + 56, false);
                            sensorInfo.LrType = data[index + 67 + 64];
                            sensorInfo.HrType = data[index + 67 + 64 + 1];
                        }
                        catch
                        {
                            return false;
                        }
                        // CrcCode is taken from the data as stored, and nothing in this method
                        // recomputes CheckCrc over the body to compare with it.
                        return true;
                }
            }
            return false;
        }
        public override bool Equals(object obj)
        {
            // A reference to the same instance returns true at once through object.Equals.
            if (base.Equals(obj))
                return true;
            SmartReferenceSensorInfo remote = obj as SmartReferenceSensorInfo;
            if (remote == null)
                return false;
            // Strings are compared ordinally ignoring case, the date by day only, and the checksum
            // is included. Version, Address, TMin, TMax, LrType and HrType are not compared, so
            // two otherwise equal objects differ if only one has been parsed or had Datagram read.
            if (remote.SensorType == SensorType
                && remote.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)
                && remote.SN.Equals(SN,StringComparison.OrdinalIgnoreCase)
                && remote.Note.Equals(Note,StringComparison.OrdinalIgnoreCase)
                && remote.Date.Year == Date.Year && remote.Date.Month == Date.Month && remote.Date.Day == Date.Day
                && remote.IndateDays == IndateDays
                && remote.R0_Rtp == R0_Rtp
                && remote.A == A
                && remote.B == B
                && remote.C == C
                && remote.D == D
                && remote.A4 == A4
                && remote.B4 == B4
                && remote.W660_323 == W660_323
                && remote.CrcCode == CrcCode)
            {
                return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Returns the default hash code from object, which is based on the instance.
            return base.GetHashCode();
        }
        public override string ToString()
        {
            // For example, Name "Probe", SensorType 2 and SN "123" give "Probe-SPRT-123".
            return string.Format("{0}-{1}-{2}", Name, SensorType == 1 ? "CVD" : "SPRT", SN);
        }
        /// <summary>
        /// 当前数据格式版本
        /// </summary>
        public static ushort CurrentVersion = 1;
        /// <summary>
        /// 不同版本的数据长度信息
        /// </summary>
        public static Dictionary<ushort, StorageInfo> VersionsInfo = new Dictionary<ushort, StorageInfo>() { 
           {1,new StorageInfo(149,0,16)}
        };
        /// <summary>
        /// Describes where a version's parts sit in a stored image: HeadIndex is where the version
        /// header starts, FirstPartIndex where the checksummed record starts, and TotalLength the
        /// overall size. For version 1, (149, 0, 16) gives HeadLength 16 and FirstPartLength 133,
        /// which is exactly the 4-byte checksum plus the 129-byte body.
        /// </summary>
        public class StorageInfo
        {
            public int HeadIndex { get; private set; }
            public int FirstPartIndex { get; private set; }
            public int TotalLength { get; private set; }
            public int HeadLength { get { return FirstPartIndex - HeadIndex; } }
            public int FirstPartLength { get { return TotalLength - FirstPartIndex; } }

            /// <summary>
            /// The arguments come in the order (length, head, part), with the total length first,
            /// unlike the property order.
            /// </summary>
            public StorageInfo(int length, int head, int part)
            {
                HeadIndex = head;
                FirstPartIndex = part;
                TotalLength = length;
            }
        }
    }
}
