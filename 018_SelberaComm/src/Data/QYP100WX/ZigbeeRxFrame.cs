/*
 * Parses a received ZigBee frame from raw bytes into the base-class fields, adding the receive
 * options byte.
 */
using System;

namespace Selbera.Comm.Data.QYP100WX
{
    public class ZigbeeRxFrame : ZigbeeFrameBase
    {
        #region 帧定义
        /// <summary>
        /// 接收选项：
        /// 接收的数据有可能是广播、单播或是
        /// 由其他任意端点（0x00~0xFF）发送来的。
        /// 初始化值：(byte)0x00
        /// </summary>
        private byte _RecOptions = 0x00;
        public byte RecOptions
        {
            get { return _RecOptions; }
            private set { _RecOptions = value; }
        }

        /// <summary>
        /// 接收到的数据帧构造函数
        /// </summary>
        /// <param name="gram">接收到的数据帧</param>
        public ZigbeeRxFrame(byte[] gram)
        {
            if (gram == null)
            {
                throw new ArgumentNullException("gram");
            }
            // 22 bytes is the fixed part: 21 bytes before the payload plus one trailing byte, so a
            // 22-byte frame yields an empty RFData.
            if (gram.Length < 22)
            {
                throw new ArgumentException("接收到的数据帧长度不足", "gram");
            }
            Delimiter = gram[0];
            // Length, ClusterID and ProfileID are read big-endian, e.g. bytes 0x00,0x1E give 30;
            // Length is kept as received and not checked against the array size.
            Length = (ushort)((gram[1]<<8)|(gram[2]));
            FrameType = gram[3];
            Array.Copy(gram, 4, Address64, 0, 8);
            Array.Copy(gram, 12, Address16, 0, 2);
            SourceEndpoint = gram[14];
            DestinationEndpoint = gram[15];
            ClusterID = (ushort)((gram[16] << 8) | (gram[17]));
            ProfileID = (ushort)((gram[18] << 8) | (gram[19]));
            RecOptions = gram[20];
            // The payload runs from index 21 up to, but not including, the last byte: a 30-byte
            // frame gives 8 bytes, indices 21 to 28, and index 29 is left out.
            RFData = new byte[gram.Length - 22];
            Array.Copy(gram, 21, RFData, 0, RFData.Length);
        }
        #endregion
    }
}
