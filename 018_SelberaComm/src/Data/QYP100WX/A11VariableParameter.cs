/*
 * Models the A11 frames exchanged with wireless pressure transmitters: a 10-byte big-endian
 * header, the common data frame and its 12-byte response, and the parameter frame and its
 * response. It also holds the settings used when replying. A11FrameHead parses and rebuilds the
 * header. Both receive classes hand the first 10 incoming bytes to A11FrameHead, then read their
 * body at fixed offsets. The two response classes keep the header object they are given and
 * rewrite its DeviceType and DataType in place, so that same instance then describes the reply
 * rather than the request.
 */
using System;

namespace Selbera.Comm.Data.QYP100WX
{
    #region A11无线协议配置类
    /// <summary>
    /// A11无线协议配置表
    /// </summary>
    public class A11VariableParameter
    {
        /// <summary>
        /// Defaults to 1. SendCommonDataFrame writes this value into the last two bytes of the
        /// common response sent back to a transmitter.
        /// </summary>
        ushort _SleepInterval = 1;
        /// <summary>
        /// 睡眠时间(s)
        /// </summary>
        public ushort SleepInterval
        {
            get { return _SleepInterval; }
            set { _SleepInterval = value; }
        }

        /// <summary>
        /// FrameID, BroadcastRadius and SendOptions all start at zero. They reach the radio only
        /// through the ZigbeeTxFrame that the device builds from this object.
        /// </summary>
        byte _FrameID = 0X00;
        /// <summary>
        /// Zigbee发送的帧编号
        /// </summary>
        public byte FrameID
        {
            get { return _FrameID; }
            set { _FrameID = value; }
        }

        byte _BroadcastRadius = 0X00;
        /// <summary>
        /// Zigbee传送最大跳数
        /// </summary>
        public byte BroadcastRadius
        {
            get { return _BroadcastRadius; }
            set { _BroadcastRadius = value; }
        }

        byte _SendOptions = 0X00;
        /// <summary>
        /// Zigbee传送选项
        /// </summary>
        public byte SendOptions
        {
            get { return _SendOptions; }
            set { _SendOptions = value; }
        }

        /// <summary>
        /// Defaults to 60 s. IsTransmitterExist drops a transmitter whose last frame is older than
        /// this; for example, 65 s of silence exceeds 60 s and the entry is removed.
        /// </summary>
        TimeSpan _SleepTimeout = TimeSpan.FromSeconds(60);
        /// <summary>
        /// 最小睡眠数据丢失检测时间
        /// </summary>
        public TimeSpan SleepTimeout
        {
            get { return _SleepTimeout; }
            set { _SleepTimeout = value; }
        }
    }
    #endregion

    #region A11通用帧接收帧类
    /// <summary>
    /// A11通用帧接收帧类
    /// </summary>
    public class A11CommonFrame
    {
        /// <summary>
        /// Built once in the constructor from the first 10 bytes of the received frame.
        /// </summary>
        private A11FrameHead _Header;
        /// <summary>
        /// 帧头
        /// </summary>
        public A11FrameHead Header
        {
            get { return _Header; }
            private set { _Header = value; }
        }

        /// <summary>
        /// 通讯效率(0~100)
        /// </summary>
        public ushort CommEfficiency
        {
            // CommEfficiency and BatteryVoltage are single body bytes (0 and 1) widened to ushort
            // with no scaling, so neither can exceed 255.
            get { return Data[0]; }
        }
        /// <summary>
        /// 电池电压(0~10)
        /// </summary>
        public ushort BatteryVoltage
        {
            get { return Data[1]; }
        }
        /// <summary>
        /// A11睡眠时间
        /// </summary>
        public ushort SleepInterval
        {
            // Big-endian from body bytes 2 and 3: 0x01, 0x2C gives 0x012C = 300.
            get { return (ushort)(Data[2] << 8 | data[3]); }
        }
        /// <summary>
        /// 设备状态位状态字
        /// </summary>
        public ushort DeviceStatus
        {
            // Body bytes 4 and 5, high byte first, returned as a raw 16-bit word.
            get { return (ushort)(Data[4] << 8 | Data[5]); }
        }
        /// <summary>
        /// 实况值
        /// </summary>
        public float[] Lives
        {
            get
            {
                // Everything after the 6 fixed body bytes is read as 4-byte floats, and integer
                // division drops a tail shorter than 4. A 15-byte body gives (15-6)/4 = 2 values,
                // at offsets 6 and 10, and ignores byte 14.
                float[] values = new float[(Data.Length - 6) / 4];
                for (int i = 0; i < values.Length; i++)
                {
                    //第i组数据的起始偏移量
                    int start = 6 + i * 4;
                    // Each group is reversed before BitConverter.ToSingle, which uses the host
                    // byte order, so on a little-endian host the frame's float is read
                    // most-significant byte first. The array is rebuilt on every access to Lives.
                    values[i] = BitConverter.ToSingle(new byte[] { Data[start + 3], Data[start + 2], Data[start + 1], Data[start] }, 0);
                }
                return values;
            }
        }


        /// <summary>
        /// Holds everything after the 10-byte header; all the decoded properties above index into
        /// it.
        /// </summary>
        private byte[] data;
        /// <summary>
        /// A11数据内容
        /// </summary>
        public byte[] Data
        {
            get { return data; }
            private set { data = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="gram">A11通用数据帧</param>
        public A11CommonFrame(byte[] gram)
        {
            byte[] _header = new byte[10];
            // The body is whatever follows the header. A gram shorter than 10 bytes gives a
            // negative array size, and the constructor throws.
            data = new byte[gram.Length - 10];
            Array.Copy(gram, _header, _header.Length);
            // The header gets its own 10-byte copy, so later changes to gram do not affect it.
            _Header = new A11FrameHead(_header);
            Array.Copy(gram, 10, Data, 0, Data.Length);
        }
    }
    #endregion

    #region A11通用帧 响应帧类
    /// <summary>
    /// A11通用帧 响应帧类 只用于转发器响应无线压力变送器发送的通用帧。
    /// </summary>
    public class A11CommonResponse
    {
        private A11FrameHead _Header;
        private ushort _SleepInterval;

        /// <summary>
        /// A11协议帧头
        /// </summary>
        public A11FrameHead Header
        {
            get { return _Header; }
            private set { _Header = value; }
        }
        /// <summary>
        /// A11睡眠时间 2字节
        /// </summary>
        public ushort SleepInterval
        {
            get { return _SleepInterval; }
            set { _SleepInterval = value; }
        }
        /// <summary>
        /// 通用数据帧指令数据
        /// </summary>
        public byte[] Datagram
        {
            get
            {
                // Layout is the 10 header bytes from Header.Datagram, then SleepInterval's high
                // byte at index 10 and its low byte at index 11; 300 gives 0x01, 0x2C.
                byte[] datagram = new byte[12];
                Array.Copy(Header.Datagram, 0, datagram, 0, Header.Datagram.Length);
                // Convert.ToByte cannot overflow here, because a ushort shifted right by 8 is at
                // most 255.
                datagram[10] = Convert.ToByte(SleepInterval >> 8);
                datagram[11] = (byte)SleepInterval;
                return datagram;
            }
        }
        /// <summary>
        /// A11通用帧 响应帧类 只用于转发器响应无线压力变送器发送的通用帧。
        /// </summary>
        /// <param name="header">协议头</param>
        /// <param name="sleepInterval">睡眠间隔</param>
        public A11CommonResponse(A11FrameHead header, ushort sleepInterval)
        {
            // Keeps the caller's header object, not a copy, so the two assignments below also
            // change it for any other holder of that object.
            _Header = header;
            _SleepInterval = sleepInterval;
            // Marks the reply as coming from the coordinator and as a common response; Datagram
            // serialises these values.
            _Header.DeviceType = A11DeviceType.Coordinator;

            _Header.DataType = A11DataType.CommonResponse;
        }
    }
    #endregion

    #region 通讯协议帧头
    /// <summary>
    /// 通讯协议帧头
    /// </summary>
    public class A11FrameHead
    {
        private ushort _Protocol;
        private ushort _VenderID;
        private A11DeviceType _DeviceType;
        private byte _DeviceGroup;
        private byte _DeviceNo;
        private A11DataType _DataType;

        /// <summary>
        /// 协议
        /// </summary>
        public ushort Protocol
        {
            get { return _Protocol; }
            set { _Protocol = value; }
        }
        /// <summary>
        /// 厂商 ID
        /// </summary>
        public ushort VenderID
        {
            get { return _VenderID; }
            set { _VenderID = value; }
        }
        /// <summary>
        /// 设备类型
        /// </summary>
        public A11DeviceType DeviceType
        {
            get { return _DeviceType; }
            set { _DeviceType = value; }
        }
        /// <summary>
        /// 设备分组
        /// </summary>
        public byte DeviceGroup
        {
            get { return _DeviceGroup; }
            set { _DeviceGroup = value; }
        }
        /// <summary>
        /// 设备编号
        /// </summary>
        public byte DeviceNo
        {
            get { return _DeviceNo; }
            set { _DeviceNo = value; }
        }
        /// <summary>
        /// 数据类型
        /// </summary>
        public A11DataType DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }
        /// <summary>
        /// 协议头指令数据
        /// </summary>
        public byte[] Datagram
        {
            get
            {
                // Writes the same 10-byte big-endian layout the constructor reads, so parsing then
                // reading Datagram returns the same bytes unless fields were changed in between.
                // Enum fields are split into high and low bytes through their ushort value.
                byte[] datagram = new byte[10];
                datagram[0] = Convert.ToByte(Protocol >> 8);
                datagram[1] = (byte)Protocol;
                datagram[2] = Convert.ToByte(VenderID >> 8);
                datagram[3] = (byte)VenderID;
                datagram[4] =Convert.ToByte( ((ushort)DeviceType) >> 8);
                datagram[5] = (byte)(ushort)DeviceType;
                datagram[6] = DeviceGroup;
                datagram[7] = DeviceNo;
                datagram[8] = Convert.ToByte(((ushort)DataType) >> 8);
                datagram[9] = (byte)(ushort)DataType;
                return datagram;
            }
        }

        /// <summary>
        /// 通讯协议帧头
        /// </summary>
        /// <param name="gram">通讯协议帧头</param>
        public A11FrameHead(byte[] gram)
        {
            // Only the first 10 bytes are read: longer arrays are accepted with the rest ignored,
            // and shorter ones throw IndexOutOfRangeException.
            _Protocol = (ushort)(gram[0] << 8 | gram[1]);
            _VenderID = (ushort)(gram[2] << 8 | gram[3]);
            // The raw word is cast to the enum without a range check, so an unlisted code still
            // yields an A11DeviceType holding that number; the same applies to DataType.
            _DeviceType = (A11DeviceType)(ushort)(gram[4] << 8 | gram[5]);
            _DeviceGroup = gram[6];
            _DeviceNo = gram[7];
            _DataType = (A11DataType)(ushort)(gram[8] << 8 | gram[9]);
        }
    }
    #endregion

    #region A11参数帧接收帧类
    /// <summary>
    /// 参数帧接收帧类
    /// </summary>
    public class A11ParamFrame
    {
        private A11FrameHead _Header;
        private byte[] _Model;
        private byte[] _SerialNumber;
        private ushort _FirmwareVersion;
        private ushort _SoftwareVersion;
        private ushort _Lower;
        private ushort _Upper;
        private ushort _Accuracy;
        private byte[] _IPLevel;
        private byte[] _ExdLevel;
        private byte[] _Description;

        /// <summary>
        /// 帧头
        /// </summary>
        public A11FrameHead Header
        {
            get { return _Header; }
            private set { _Header = value; }
        }
        /// <summary>
        /// 型号
        /// </summary>
        public string Model
        {
            // Fixed-width ASCII fields are decoded on every access, and Trim removes leading and
            // trailing white space.
            get { return System.Text.Encoding.ASCII.GetString(_Model).Trim(); }
        }
        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber
        {
            get { return System.Text.Encoding.ASCII.GetString(_SerialNumber).Trim(); }
        }
        /// <summary>
        /// 硬件版本号
        /// </summary>
        public ushort FirmwareVersion
        {
            get { return _FirmwareVersion; }
        }
        /// <summary>
        /// 软件版本号
        /// </summary>
        public ushort SoftwareVersion
        {
            get { return _SoftwareVersion; }
        }
        /// <summary>
        ///30%量程点压力值
        /// </summary>
        public ushort Lower
        {
            get { return _Lower; }
            private set { _Lower = value; }
        }
        /// <summary>
        /// 70%量程点压力值
        /// </summary>
        public ushort Upper
        {
            get { return _Upper; }
            private set { _Upper = value; }
        }
        /// <summary>
        /// 精度
        /// </summary>
        public ushort Accuracy
        {
            get { return _Accuracy; }
            private set { _Accuracy = value; }
        }
        /// <summary>
        /// IP等级
        /// </summary>
        public string IPLevel
        {
            get { return System.Text.Encoding.ASCII.GetString(_IPLevel).Trim(); }
        }
        /// <summary>
        /// 防爆等级
        /// </summary>
        public string ExdLevel
        {
            get { return System.Text.Encoding.ASCII.GetString(_ExdLevel).Trim(); }
        }
        /// <summary>
        /// 描述符
        /// </summary>
        public string Description
        {
            get { return System.Text.Encoding.ASCII.GetString(_Description).Trim(); }
        }


        /// <param name="gram">A11参数帧</param>
        public A11ParamFrame(byte[] gram)
        {
            //帧头
            byte[] _header = new byte[10];
            // As in A11CommonFrame, the header comes from a copy of the first 10 bytes.
            Array.Copy(gram, _header, _header.Length);
            _Header = new A11FrameHead(_header);
            _Model = new byte[8];
            _SerialNumber = new byte[16];
            _IPLevel = new byte[8];
            _ExdLevel = new byte[16];
            _Description = new byte[10];

            // Offsets are absolute within gram: Model 10-17, SerialNumber 18-33, then five
            // big-endian ushorts from 34 to 43, and IPLevel 44-51. The last copy reads up to byte
            // 73, so gram needs at least 74 bytes.
            Array.Copy(gram, 10, _Model, 0, _Model.Length);
            Array.Copy(gram, 18, _SerialNumber, 0, _SerialNumber.Length);
            _FirmwareVersion = (ushort)(gram[34] << 8 | gram[35]);
            _SoftwareVersion = (ushort)(gram[36] << 8 | gram[37]);
            // Kept as raw words. QYP100WXParam divides these same bytes by 100, so 0x03, 0xE8 =
            // 1000 becomes 10.00 there.
            _Lower = (ushort)(gram[38] << 8 | gram[39]);
            _Upper = (ushort)(gram[40] << 8 | gram[41]);
            _Accuracy = (ushort)(gram[42] << 8 | gram[43]);
            Array.Copy(gram, 44, _IPLevel, 0, _IPLevel.Length);
            Array.Copy(gram, 52, _ExdLevel, 0, _ExdLevel.Length);
            Array.Copy(gram, 64, _Description, 0, _Description.Length);
        }
    }
    #endregion

    #region A11参数帧 响应帧类
    /// <summary>
    /// 参数帧 响应帧类 只用于协调器响应无线压力变送器发送的参数帧。
    /// </summary>
    public class A11ParamResponse
    {
        private A11FrameHead _Header;
        /// <summary>
        /// 帧头
        /// </summary>
        public A11FrameHead Header
        {
            get { return _Header; }
            private set { _Header = value; }
        }
        /// <summary>
        /// 参数帧 响应帧类 只用于协调器响应无线压力变送器发送的参数帧。
        /// </summary>
        /// <param name="header">A11协议头</param>
        public A11ParamResponse(A11FrameHead header)
        {
            // Changes the given header in place, as A11CommonResponse does; this response carries
            // only the header and no body.
            _Header = header;
            _Header.DeviceType = A11DeviceType.Coordinator;
            _Header.DataType = A11DataType.ParamResponse;
        }
    }
    #endregion
}
