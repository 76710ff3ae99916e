/*
 * Builds an outgoing ZigBee transmit frame that answers a received one. Each constructor takes
 * FrameID, broadcast radius and send options from an A11VariableParameter, copies a payload into
 * RFData and reuses the sender's addresses from the ZigbeeRxFrame. Datagram then lays out all
 * fields, sets Length and appends a checksum each time it is read.
 */
using System;

namespace Selbera.Comm.Data.QYP100WX
{
    public class ZigbeeTxFrame : ZigbeeFrameBase
    {
        #region 帧定义
        /// <summary>
        /// FrameID：
        /// 发送帧时，需要对帧加以标记，框架能够在发送响应帧时，使用
        /// 同样的标记。FrameID不能为0。
        /// 初始化值：(byte)0x01
        /// </summary>
        private byte _FrameID = 1;
        /// <summary>
        /// Written at index 4 of Datagram, between the frame type and the 64-bit address.
        /// </summary>
        public byte FrameID
        {
            get { return _FrameID; }
            private set { _FrameID = value; }
        }

        /// <summary>
        /// BroadCastRadius：
        /// 广播半径，只有向广播地址0xFFFF的目标发送时有效。
        /// 如果BR设置为0，振荡器将使用最大的广播半径，一般地，
        /// 最大的广播半径值是网络最大深度的2倍。
        /// 初始化值：(byte)0x00
        /// </summary>
        private byte _BroadcastRadius = 0x00;
        public byte BroadcastRadius
        {
            get { return _BroadcastRadius; }
            private set { _BroadcastRadius = value; }
        }

        /// <summary>
        /// SendOptions：
        /// 发送选项
        /// 初始化值：(byte)0x60
        /// </summary>
        private byte _SendOptions = 0x60;
        public byte SendOptions
        {
            get { return _SendOptions; }
            private set { _SendOptions = value; }
        }

        /// <summary>
        /// 发送帧：
        /// 通过组合Frame的属性值得到正确的Zigbee数据帧
        /// </summary>
        public byte[] Datagram
        {
            get
            {
                // Size is 24 fixed bytes plus the payload, and Length counts all but the
                // delimiter, the two length bytes and the checksum; a 10-byte payload gives a
                // 34-byte array with Length 30. Reading Datagram therefore also updates the Length
                // property.
                byte[] tempbytes = new byte[24 + RFData.Length];
                Length = (ushort)(24 - 4 + RFData.Length);
                tempbytes[0] = Delimiter;
                tempbytes[1] = (byte)(Length >> 8);
                tempbytes[2] = (byte)(Length & 0xFF);
                tempbytes[3] = FrameType;

                tempbytes[4] = FrameID;
                // The fixed indices from 15 onward line up only when Address64 holds 8 bytes and
                // Address16 holds 2, which places them at indices 5 to 12 and 13 to 14.
                Array.Copy(Address64, 0, tempbytes, 5, Address64.Length);
                Array.Copy(Address16, 0, tempbytes, 5 + Address64.Length, Address16.Length);
                tempbytes[15] = SourceEndpoint;
                tempbytes[16] = DestinationEndpoint;
                tempbytes[17] = (byte)(ClusterID >> 8);
                tempbytes[18] = (byte)(ClusterID & 0xFF);
                tempbytes[19] = (byte)(ProfileID >> 8);
                tempbytes[20] = (byte)(ProfileID & 0xFF);
                tempbytes[21] = BroadcastRadius;
                tempbytes[22] = SendOptions;
                Array.Copy(RFData, 0, tempbytes, 23, RFData.Length);
                // The byte sum wraps modulo 256 over index 3 up to the byte before the checksum;
                // if those bytes add to 0x2A3, sum is 0xA3 and the checksum is 0x5C, so together
                // they total 0xFF modulo 256.
                byte sum = 0x00;
                for (int i = 3; i < tempbytes.Length - 1; i++)
                {
                    sum += tempbytes[i];
                }
                tempbytes[tempbytes.Length - 1] = (byte)(255 - sum);
                return tempbytes;
            }
        }
        #endregion

        /// <summary>
        /// zigbee发送帧构造函数
        /// </summary>
        /// <param name="a11VariableParameter">系统参数</param>
        /// <param name="dataPayload">datagram数据</param>
        /// <param name="rxFrame">接收到的ZigBee数据包</param>
        public ZigbeeTxFrame(A11VariableParameter a11VariableParameter,
                             byte[] dataPayload,
                             ZigbeeRxFrame rxFrame)
        {
            FrameID = a11VariableParameter.FrameID;
            BroadcastRadius = a11VariableParameter.BroadcastRadius;
            SendOptions = a11VariableParameter.SendOptions;
            // The payload is copied, so later changes to dataPayload do not reach this frame; a
            // null dataPayload throws when its Length is read.
            RFData = new byte[dataPayload.Length];
            Array.Copy(dataPayload, 0, RFData, 0, dataPayload.Length);
            // The address arrays are assigned by reference, so this frame shares them with
            // rxFrame; delimiter, endpoints, cluster ID and profile ID keep the base-class
            // defaults.
            Address64 = rxFrame.Address64;
            Address16 = rxFrame.Address16;
            FrameType = 0x11;		
        }

        /// <summary>
        /// zigbee发送帧构造函数
        /// </summary>
        /// <param name="a11VariableParameter">系统参数</param>
        /// <param name="a11commonResponse">数据回复帧</param>
        /// <param name="rxFrame">接收到的ZigBee数据包</param>
        public ZigbeeTxFrame(A11VariableParameter a11VariableParameter,
                             A11CommonResponse a11commonResponse,
                             ZigbeeRxFrame rxFrame)
            : this(a11VariableParameter, a11commonResponse.Datagram,rxFrame)
        {
        }

        /// <summary>
        /// zigbee发送帧构造函数
        /// </summary>
        /// <param name="a11VariableParameter">系统参数</param>
        /// <param name="a11ParamResponse">设置/读取参数回复帧</param>
        /// <param name="rxFrame">接收到的ZigBee数据包</param>
        public ZigbeeTxFrame(A11VariableParameter a11VariableParameter,
                             A11ParamResponse a11ParamResponse,
                             ZigbeeRxFrame rxFrame)
            : this(a11VariableParameter, a11ParamResponse.Header.Datagram,rxFrame)
        {
        }
    }
}
