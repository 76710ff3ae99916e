/*
 * Holds the fields shared by received and sent ZigBee API frames: delimiter, length, frame type,
 * 64- and 16-bit addresses, endpoints, cluster and profile IDs, and the application payload in
 * RFData. Setters are protected, so only subclasses fill them, either by parsing received bytes or
 * by building an outgoing frame. Header reads the first ten payload bytes as an A11 frame head.
 */
using System;

namespace Selbera.Comm.Data.QYP100WX
{
    public class ZigbeeFrameBase
    {
        #region 帧定义
        /// <summary>
        /// 定界符：
        /// 0x7E作为帧的边界
        /// </summary>
        private byte _Delimiter = 0x7E;
        public byte Delimiter
        {
            get { return _Delimiter; }
            protected set { _Delimiter = value; }
        }

        /// <summary>
        /// 长度域：
        /// 长度域指示除定界符、长度域和校验和外，
        /// 有效数据的长度,以字节为单位。
        /// 范围：0-65535
        /// </summary>
        private ushort _Length = 0x00;
        /// <summary>
        /// Carried big-endian on the wire, high byte first; the receive side keeps the value as
        /// sent, while the send side recomputes it whenever its datagram is built.
        /// </summary>
        public ushort Length
        {
            get { return _Length; }
            protected set { _Length = value; }
        }

        /// <summary>
        /// 帧类型：
        /// 指示数据帧的类型
        /// </summary>
        private byte _FrameType;
        public byte FrameType
        {
            get { return _FrameType; }
            protected set { _FrameType = value; }
        }

        /// <summary>
        /// 目标地址64位：
        /// 8字节，64位完整设备地址，每一个无线模块出厂前都有
        /// 一个唯一的地址，一般情况不允许修改。
        /// 初始化值：(byte)0 0 0 0 0 0 0 0
        /// </summary>
        private byte[] _Address64 = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
        /// <summary>
        /// The getter hands out the stored array itself, so copying bytes into it changes this
        /// frame's address, and anyone holding the returned array sees later changes.
        /// </summary>
        public byte[] Address64
        {
            get { return _Address64; }
            protected set { _Address64 = value; }
        }

        /// <summary>
        /// 目标短地址16位：
        /// 2字节，协调器分配给节点的逻辑地址，默认值为：
        /// 0xFF，0xFE，表示地址还未分配。
        /// 初始化值：(byte)0xFF,0xFE
        /// </summary>
        private byte[] _Address16 = new byte[] { 0xFF, 0xFE };
        public byte[] Address16
        {
            get { return _Address16; }
            protected set { _Address16 = value; }
        }

        /// <summary>
        /// 源端点：
        /// ZigBee2007的基础，表示应用程序发出的数据。
        /// 初始化值：(byte)0xE8
        /// </summary>
        private byte _SourceEndpoint = 0xE8;
        public byte SourceEndpoint
        {
            get { return _SourceEndpoint; }
            protected set { _SourceEndpoint = value; }
        }

        /// <summary>
        /// 目标端点：
        /// 表示目标的应用程序类型。
        /// 初始化值：(byte)0xE8
        /// </summary>
        private byte _DestinationEndpoint = 0xE8;
        public byte DestinationEndpoint
        {
            get { return _DestinationEndpoint; }
            protected set { _DestinationEndpoint = value; }
        }

        /// <summary>
        /// 集簇ID：
        /// 指示host的指令
        /// 初始化值：0x11
        /// </summary>
        private ushort _ClusterID = 0x11;
        public ushort ClusterID
        {
            get { return _ClusterID; }
            protected set { _ClusterID = value; }
        }

        /// <summary>
        /// 配置文件ID：
        /// 指示应用程序的目的
        /// 初始化值：0x1857
        /// </summary>
        private ushort _ProfileID = 0x1857;
        public ushort ProfileID
        {
            get { return _ProfileID; }
            protected set { _ProfileID = value; }
        }

        /// <summary>
        /// AP分组数据帧：
        /// 数据帧，应用程序之间的主要通信方式。
        /// AP用数据包来请求和设置前置机的参数,
        /// 并将采集到的实时数据通过无线主动发上来。
        /// </summary>
        private byte[] _RFData = new byte[0];
        /// <summary>
        /// Starts as an empty array rather than null, so a frame with no payload can still be
        /// serialised; Header needs at least ten bytes here.
        /// </summary>
        public byte[] RFData
        {
            get { return _RFData; }
            protected set { _RFData = value; }
        }
        
        /// <summary>
        /// A11帧头对象
        /// </summary>
        public A11FrameHead Header
        {
            get
            {
                // Bytes 0 to 9 of RFData go into a fresh buffer, so the A11FrameHead gets its own
                // copy; a payload of only 6 bytes makes the check throw before any copy.
                byte[] headBuffer = new byte[10];
                if (RFData == null || RFData.Length < headBuffer.Length)
                {
                    throw new InvalidOperationException("数据帧长度不足，无法读取A11帧头");
                }
                Array.Copy(RFData, headBuffer, 10);
                return new A11FrameHead(headBuffer);
            }
        }
        #endregion
    }
}
