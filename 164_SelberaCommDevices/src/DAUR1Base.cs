/*
 * Provides a serial-port driver for a device that is addressed through a fixed command set. Each
 * public method builds a payload and passes it to the inherited OnExecute together with the
 * constant address and control bytes and a per-command code. Replies are parsed by a lambda into a
 * string, date, integer, raw bytes or a protobuf message, and that lambda's boolean decides
 * whether the reply counts as valid. Probe blocks are moved in chunks of at most 128 bytes, and
 * record listings are fetched page by page. Multi-byte integers built by hand here are big-endian.
 * The constructor applies default settings and subscribes a handler used only in a receive-only
 * test mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using System.IO.Ports;
using Selbera.Comm.Devices.DataStructV1;
using Selbera.Comm.Devices.Interface;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Besides the device-info getters and setters, it adds probe block transfer, measurement and
    /// recorder commands. Paired getter and setter command codes are consecutive, for example
    /// 0x04/0x05 and 0x0E/0x0F.
    /// </summary>
    [Serializable]
    public class DAUR1Base : CPPIV2BaseDevice, IVersionStringReadable, ISerialNumberModifiable, IDevTypeModifiable
    {
        /// <summary>
        /// Every framed command in this class passes these two constants first to OnExecute, so
        /// only the command code and the payload differ between calls.
        /// </summary>
        private const byte _address = 0xff;
        private const byte _control = 0x05;
        /// <summary>
        /// Maximum data bytes per chunk in WriteProbe and ReadProbe. A 300-byte block is sent as
        /// chunks of 128, 128 and 44 bytes.
        /// </summary>
        protected const int ElectricBoard_Communication_Length = 128;

        /// <summary>
        /// When false, ReceviceTestMessage returns at once and neither reads the port nor touches
        /// ReceiveTestMsg.
        /// </summary>
        public bool IsReceiveOnly { get; set; }
        /// <summary>
        /// Holds the last UTF-8 text read in receive-only mode. It is reset to empty at the start
        /// of each handled receive event.
        /// </summary>
        public string ReceiveTestMsg { get; set; }

        public DAUR1Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            // Runs after the base constructor, so CommInstance already exists when its settings
            // are edited and its event is subscribed.
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            // Records default comm settings of 115200 baud, 8 data bits, two stop bits and no
            // parity.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 115200, 8, StopBits.Two, Parity.None));
            this.Name = "DAUR1";
            this.SN = string.Empty;
            this.Tag = new object();

            this.Policy = new iPolicy(2000, 100, 3);
            this.RetryCount = 0;
            this.RetryTimeSpan = 300;

            // The settings object is edited in place: UTF-8 encoding and a write buffer of 8192 *
            // 50 = 409600 bytes. It is then handed back through SetCommSettings.
            this.CommInstance.Settings.Encoding = Encoding.UTF8;
            this.CommInstance.Settings.WriteBufferSize = 8192 * 50;
            this.CommInstance.SetCommSettings(this.CommInstance.Settings);

            // Must come after CommInstance is configured, because it attaches to that instance's
            // DataReceived event.
            InitEvent();
        }

        private void InitEvent()
        {
            // Subscribed once per instance at construction. Every DataReceived raise calls
            // ReceviceTestMessage, which decides from IsReceiveOnly whether to act.
            CommInstance.DataReceived += new DataReceivedEventHandler(ReceviceTestMessage);
        }

        /// <summary>
        /// A successful hardware-version reply decides the answer by itself: true only if the text
        /// starts with "WDAU". base.IsExist is consulted only when the query fails, not when the
        /// prefix differs.
        /// </summary>
        public override bool IsExist()
        {
            var ret = GetHardwareVersion();
            if (ret.IsCorrect)
            {
                return ret.Result.StartsWith("WDAU");
            }
            return base.IsExist();
        }


        /// <summary>
        /// Sends the raw UTF-8 bytes of the message as a binary command, without the address,
        /// control and command-code values used by the other methods.
        /// </summary>
        public void WriteTestMessage(string message)
        {
            ExetuteNonQuery(new iBinaryCommand(Encoding.UTF8.GetBytes(message)));
        }

        /// <summary>
        /// Reads everything the port hands back in one Read call and decodes it as UTF-8. A null or
        /// empty buffer leaves ReceiveTestMsg as the empty string set just before.
        /// </summary>
        private void ReceviceTestMessage()
        {
            if (!IsReceiveOnly)
                return;

            ReceiveTestMsg = string.Empty;
            byte[] buffer;
            var result = CommInstance.Read(out buffer);
            if (buffer == null || buffer.Length == 0)
                return;

            ReceiveTestMsg = Encoding.UTF8.GetString(buffer);
        }

        #region device common functions
        /// <summary>
        /// The string getters share this parser: reply bytes are decoded as UTF-8 and every NUL
        /// character is removed, so a zero-padded field such as "V1\0\0" becomes "V1". An empty
        /// result, including an all-NUL reply, counts as failure.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return base.OnExecute<string>((byte[] returnvalue, out string result) =>
            {
                result = Encoding.UTF8.GetString(returnvalue).Replace("\0", "");
                return !string.IsNullOrEmpty(result);
            }, _address, _control, 0x06, new byte[] { });
        }

        /// <summary>
        /// Uses the same NUL-stripping parser as GetVersion, with command 0x04.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return base.OnExecute<string>((byte[] returnvalue, out string result) =>
            {
                result = Encoding.UTF8.GetString(returnvalue).Replace("\0", "");
                return !string.IsNullOrEmpty(result);
            }, _address, _control, 0x04, new byte[] { });
        }

        /// <summary>
        /// The UTF-8 bytes of sn are sent as is. No padding or length limit is applied here.
        /// </summary>
        public iResponse SetSerialNumber(string sn)
        {
            return base.OnExecute(_address, _control, 0x05, Encoding.UTF8.GetBytes(sn));
        }
        /// <summary>
        /// Counterpart of SetDeviceName (0x0B), decoded like the other string getters.
        /// </summary>
        public iResponse<string> GetDeviceName()
        {
            return base.OnExecute<string>((byte[] returnvalue, out string result) =>
            {
                result = Encoding.UTF8.GetString(returnvalue).Replace("\0", "");
                return !string.IsNullOrEmpty(result);
            }, _address, _control, 0x0A, new byte[] { });
        }

        /// <summary>
        /// Sends the name's UTF-8 bytes unpadded, mirroring SetSerialNumber.
        /// </summary>
        public iResponse SetDeviceName(string name)
        {
            return base.OnExecute(_address, _control, 0x0B, Encoding.UTF8.GetBytes(name));
        }
        /// <summary>
        /// Counterpart of SetDevType (0x03), decoded like the other string getters.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            return base.OnExecute<string>((byte[] returnvalue, out string result) =>
            {
                result = Encoding.UTF8.GetString(returnvalue).Replace("\0", "");
                return !string.IsNullOrEmpty(result);
            }, _address, _control, 0x02, new byte[] { });
        }

        public iResponse SetDevType(string devType)
        {
            return base.OnExecute(_address, _control, 0x03, Encoding.UTF8.GetBytes(devType));
        }

        /// <summary>
        /// IsExist relies on this reply to recognise the device by its text prefix.
        /// </summary>
        public iResponse<string> GetHardwareVersion()
        {
            return base.OnExecute<string>((byte[] returnvalue, out string result) =>
            {
                result = Encoding.UTF8.GetString(returnvalue).Replace("\0", "");
                return !string.IsNullOrEmpty(result);
            }, _address, _control, 0x08, new byte[] { });
        }

        /// <summary>
        /// Expects exactly 4 bytes: year high byte, year low byte, month, day. Any other length
        /// yields null and false. Values DateTime rejects, such as month 13, throw inside the try
        /// and give DateTime.MinValue with false.
        /// </summary>
        public iResponse<DateTime?> GetManufacturingDate()
        {
            return base.OnExecute<DateTime?>((byte[] returnvalue, out DateTime? result) =>
            {
                try
                {
                    result = null;
                    if (returnvalue.Length == 4)
                    {
                        // The year is rebuilt big-endian: bytes 0x07 and 0xD0 give 7 * 256 + 208 =
                        // 2000.
                        result = new DateTime((returnvalue[0] << 8) + returnvalue[1], returnvalue[2], returnvalue[3]);
                        return true;
                    }
                    return false;
                }
                catch
                {
                    result = DateTime.MinValue;
                    return false;
                }

            }, _address, _control, 0x0E, new byte[] { });
        }

        /// <summary>
        /// Encodes the layout GetManufacturingDate decodes. Year 2000 becomes 0x07, 0xD0, followed
        /// by single month and day bytes.
        /// </summary>
        public iResponse SetManufacturingDate(DateTime time)
        {
            var content = new byte[]
            {
                (byte)(time.Year >> 8),
                (byte)(time.Year),
                (byte)(time.Month),
                (byte)(time.Day),
            };
            return base.OnExecute(_address, _control, 0x0F, content);
        }

        /// <summary>
        /// There is no length check: a reply shorter than 4 bytes throws on indexing and ends in
        /// the catch with MinValue and false. Bytes past the fourth are ignored.
        /// </summary>
        public iResponse<DateTime> GetExFactoryDate()
        {
            return base.OnExecute<DateTime>((byte[] returnvalue, out DateTime result) =>
            {
                try
                {
                    result = new DateTime((returnvalue[0] << 8) + returnvalue[1], returnvalue[2], returnvalue[3]);
                    return true;
                }
                catch
                {
                    result = DateTime.MinValue;
                    return false;
                }
            }, _address, _control, 0x10, new byte[] { });
        }

        /// <summary>
        /// Same 4-byte year/month/day layout as SetManufacturingDate, under command 0x11.
        /// </summary>
        public iResponse SetExFactoryDate(DateTime time)
        {
            var content = new byte[]
            {
                (byte)(time.Year >> 8),
                (byte)(time.Year),
                (byte)(time.Month),
                (byte)(time.Day),
            };
            return base.OnExecute(_address, _control, 0x11, content);
        }

        /// <summary>
        /// An empty reply is rejected before deserializing. Any deserialization exception is caught
        /// and reported as false with a null result.
        /// </summary>
        public iResponse<ProtoData.DeviceMainInfo> GetMainInfo()
        {
            return base.OnExecute<ProtoData.DeviceMainInfo>((byte[] returnvalue, out ProtoData.DeviceMainInfo result) =>
            {
                try
                {
                    if (returnvalue.Length != 0)
                    {
                        result = PBSerializerHelper.Deserialize<ProtoData.DeviceMainInfo>(returnvalue);
                        return true;
                    }

                    result = null;
                    return false;
                }
                catch
                {
                    result = null;
                    return false;
                }
            }, _address, _control, 0x33, new byte[] { });
        }

        /// <summary>
        /// Unlike GetMainInfo, there is no try/catch or empty-reply check here. Success depends
        /// only on the deserializer returning a non-null message.
        /// </summary>
        public iResponse<ProtoData.DeviceState> GetDeviceState()
        {
            return base.OnExecute<ProtoData.DeviceState>((byte[] returnvalue, out ProtoData.DeviceState result) =>
            {
                result = PBSerializerHelper.Deserialize<ProtoData.DeviceState>(returnvalue);
                return result != null;
            }, _address, _control, 0x30, new byte[] { });
        }

        /// <summary>
        /// Requires exactly 4 bytes, read big-endian: 00 00 01 00 gives 256. Any other length
        /// leaves 0 and fails.
        /// </summary>
        public iResponse<uint> GetCurrentUTCTime()
        {
            return base.OnExecute<uint>((byte[] retValue, out uint curTime) =>
            {
                curTime = 0;
                if (retValue.Length != 4)
                {
                    return false;
                }
                curTime = (uint)(retValue[0] << 24) | (uint)(retValue[1] << 16) | (uint)(retValue[2] << 8) | (retValue[3]);

                return true;
            }, _address, _control, 0x31, new byte[] { });
        }

        /// <summary>
        /// The signed offset is sent as 4 big-endian two's-complement bytes, so -1 becomes FF FF FF
        /// FF and 256 becomes 00 00 01 00.
        /// </summary>
        public iResponse SyncTime(int remoteOffset)
        {
            var content = new byte[]
            {
                (byte)(remoteOffset>>24),
                (byte)(remoteOffset>>16),
                (byte)(remoteOffset>>8),
                (byte)(remoteOffset)
            };
            return base.OnExecute(_address, _control, 0x32, content);
        }

        /// <summary>
        /// Sends command 0x36 with the single payload byte 0x03. Any exception thrown by the send
        /// is turned into a response built with true, an empty result list and iErrorCode.Empty.
        /// </summary>
        public iResponse Restart(byte waitTime)
        {
            try
            {
                return base.OnExecute(_address, _control, 0x36, new byte[]{
                0x03
            });
            }
            catch (Exception)
            {

                return new iResponse(new List<iResult>(), true, iErrorCode.Empty);
            }
        }

        /// <summary>
        /// Sends command 0x35 with an empty payload.
        /// </summary>
        public iResponse FormatExternalFlash()
        {
            return base.OnExecute(_address, _control, 0x35, new byte[]{

            });
        }

        /// <summary>
        /// Success depends only on the deserializer returning a non-null message.
        /// </summary>
        public iResponse<ProtoData.OnlineProbes> GetOnlineProbes()
        {
            return base.OnExecute<ProtoData.OnlineProbes>((byte[] returnvalue, out ProtoData.OnlineProbes result) =>
            {
                result = PBSerializerHelper.Deserialize<ProtoData.OnlineProbes>(returnvalue);
                return result != null;
            }, _address, _control, 0x40, new byte[] { });
        }

        /// <summary>
        /// The payload is two bytes: calType unchanged, then 0x01 for factory calibration or 0x02
        /// otherwise.
        /// </summary>
        public iResponse<ProtoData.ElectricalCalibrationInfo> GetElectricalCalibrationInfo(byte calType, bool isFactoryCal)
        {
            byte type = (byte)(isFactoryCal ? 0x01 : 0x02);
            byte[] content = new byte[] { calType, type };
            return base.OnExecute<ProtoData.ElectricalCalibrationInfo>((byte[] returnvalue, out ProtoData.ElectricalCalibrationInfo result) =>
            {
                result = PBSerializerHelper.Deserialize<ProtoData.ElectricalCalibrationInfo>(returnvalue);
                return result != null;
            }, _address, _control, 0x4C, content);
        }

        /// <summary>
        /// The serialized message is sent whole in one command, without the 128-byte chunking
        /// WriteProbe uses.
        /// </summary>
        public iResponse SetElectricalCalibrationInfo(ProtoData.ElectricalCalibrationInfo calibrationInfo)
        {
            var content = PBSerializerHelper.Serialize(calibrationInfo);
            return base.OnExecute(_address, _control, 0x4D, content);
        }

        /// <summary>
        /// Null or empty dataBlocks returns Fault4000 without sending anything. Otherwise each
        /// block is encoded, then written chunk by chunk with command 0x4B, and the first failed
        /// chunk stops the whole call. Results from every chunk sent are gathered into one list.
        /// </summary>
        public iResponse WriteProbe(int connectorADType, int ctIndex, int channelIndex, params ADataBlock[] dataBlocks)
        {
            if (dataBlocks == null || dataBlocks.Count() == 0)
                return new iResponse(new List<iResult> { }, iErrorCode.Fault4000);

            int size = dataBlocks.Length;
            ADataBlock dataBlock = null;
            bool isRefresh = false;
            int dataBlockIndex = 0;
            bool isCurrentBlockSuccess = false;
            List<iResult> results = new List<iResult>();
            iErrorCode errCode = iErrorCode.Empty;
            for (; dataBlockIndex < size; dataBlockIndex++)
            {
                dataBlock = dataBlocks[dataBlockIndex];
                // Sticky flag: once any block so far needs a refresh it stays true for all later
                // blocks.
                isRefresh = isRefresh || CheckRefreshDataNeed(dataBlock);
                uint blockAddress = DataPassThroughHelper.Instance.GetBlockAddress(connectorADType, dataBlock.BlockType, 1);
                uint blockLen = DataPassThroughHelper.Instance.GetBlockLength(connectorADType, dataBlock.BlockType, 1);
                byte[] buffer = DataPassThroughHelper.Instance.EncodeDataBlock(connectorADType, dataBlock, 1);
                uint sendLen = 0;
                uint offset = 0;
                bool isLast = false;
                while (blockLen != 0)
                {
                    // sendLen still holds the previous chunk's length, so address and offset
                    // advance by it. On the first pass it is 0 and the chunk starts at the block
                    // start. For a 300-byte block the offsets are 0, 128 and 256.
                    blockAddress += sendLen;
                    offset += sendLen;
                    // The remaining length decides the chunk size: 300 remaining gives 128, and 44
                    // remaining gives a final chunk of 44.
                    isLast = blockLen <= ElectricBoard_Communication_Length;
                    sendLen = isLast ? blockLen : ElectricBoard_Communication_Length;
                    // Eight header bytes come before the data: refresh flag, channel, 4-byte
                    // big-endian address, 2-byte big-endian length.
                    byte[] contents = new byte[sendLen + 8];
                    // The refresh byte is 1 only on the final chunk of the final block, and only
                    // if some block needed it, so it appears at most once per call.
                    contents[0] = (byte)((isLast && isRefresh && dataBlockIndex == size - 1) ? 1 : 0);
                    contents[1] = (byte)channelIndex;
                    contents[2] = (byte)(blockAddress >> 24);
                    contents[3] = (byte)(blockAddress >> 16);
                    contents[4] = (byte)(blockAddress >> 8);
                    contents[5] = (byte)(blockAddress);
                    contents[6] = (byte)(sendLen >> 8);
                    contents[7] = (byte)(sendLen);
                    // The encoded buffer must hold at least offset + sendLen bytes, or BlockCopy
                    // throws.
                    Buffer.BlockCopy(buffer, (int)offset, contents, 8, (int)sendLen);
                    var ret = base.OnExecute(_address, _control, 0x4B, contents);

                    results.AddRange(ret.Content);
                    if (ret.IsCorrect)
                    {
                        isCurrentBlockSuccess = true;
                        // The remaining length shrinks only after a successful chunk. A failure
                        // breaks out with the error code of that chunk.
                        blockLen -= sendLen;
                    }
                    else
                    {
                        isCurrentBlockSuccess = false;
                        errCode = ret.ErrorCode;
                        break;
                    }
                }
                // A failed block stops the outer loop, so later blocks are never sent.
                if (isCurrentBlockSuccess == false)
                {
                    break;
                }
            }
            // The success flag is that of the last chunk attempted. errCode stays Empty unless a
            // chunk failed.
            return new iResponse(results, isCurrentBlockSuccess, errCode);
        }

        /// <summary>
        /// The negated conjunction reduces to this: true when the type is BasicInfo,
        /// TemperatureSensorParameter, DigitalSensorParameter or AnalogSensorParameter, or when the
        /// block is a ProbeCalibrationBlock of any type.
        /// </summary>
        private bool CheckRefreshDataNeed(ADataBlock blcok)
        {
            if (
                !(blcok.BlockType != DataBlockType.BasicInfo &&
                blcok.BlockType != DataBlockType.TemperatureSensorParameter &&
                blcok.BlockType != DataBlockType.DigitalSensorParameter &&
                blcok.BlockType != DataBlockType.AnalogSensorParameter)
                ||
                blcok is ProbeCalibrationBlock)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads each requested block type in chunks of at most 128 bytes with command 0x4A,
        /// assembles the chunks, and decodes the block once its last chunk arrives. A failed chunk
        /// abandons only the current type; the foreach continues with the next one, but isSuccess
        /// stays false.
        /// </summary>
        public iResponse<List<ADataBlock>> ReadProbe(int connectorADType, int ctIndex, int channelIndex, List<DataBlockType> blockTypes)
        {
            DataBlockType blockType = DataBlockType.None;
            List<ADataBlock> dataBlocks = new List<ADataBlock>();
            var isSuccess = true;
            var results = new List<iResult>();
            var errcode = iErrorCode.Empty;
            // Accepts any non-empty reply as raw bytes. Its length is not compared with the
            // requested sendLen here.
            AnalyseReturnValueHandler_Byte<byte[]> analyseHandler = (byte[] returnvalue, out byte[] result) =>
            {
                result = null;
                if (returnvalue.Length != 0)
                {
                    result = returnvalue;
                    return true;
                }
                return false;
            };
            foreach (var item in blockTypes)
            {
                blockType = item;
                uint blockAddress = DataPassThroughHelper.Instance.GetBlockAddress(connectorADType, item, 1);
                uint blockLen = DataPassThroughHelper.Instance.GetBlockLength(connectorADType, item, 1);
                uint sendLen = 0;
                uint offset = 0;
                bool isLast = false;
                uint index = 0;
                byte[] buffer = new byte[blockLen];
                while (blockLen != 0)
                {
                    blockAddress += sendLen;
                    offset += sendLen;
                    isLast = blockLen <= ElectricBoard_Communication_Length;
                    sendLen = isLast ? blockLen : ElectricBoard_Communication_Length;

                    // The 7-byte read header is channel, 4-byte big-endian address, 2-byte
                    // big-endian length. It is the write header without the refresh byte and data.
                    byte[] contents = new byte[7];
                    contents[0] = (byte)(channelIndex);
                    contents[1] = (byte)(blockAddress >> 24);
                    contents[2] = (byte)(blockAddress >> 16);
                    contents[3] = (byte)(blockAddress >> 8);
                    contents[4] = (byte)(blockAddress);
                    contents[5] = (byte)(sendLen >> 8);
                    contents[6] = (byte)(sendLen);
                    var ret = base.OnExecute<byte[]>(analyseHandler, _address, _control, 0x4A, contents);
                    if (ret != null)
                        results.AddRange(ret.Content);
                    if (ret != null && ret.IsCorrect)
                    {
                        // CopyTo needs the reply to fit in the buffer space after index. index
                        // advances by the requested length, not by the reply length.
                        ret.Result.CopyTo(buffer, index);
                        index += sendLen;
                        blockLen -= sendLen;
                        if (isLast)
                        {
                            // Decoding happens only after the whole block is assembled, so a type
                            // that fails midway adds nothing to dataBlocks.
                            var block = DataPassThroughHelper.Instance.DecodeDataBlock(blockType, buffer);
                            dataBlocks.Add(block);
                        }
                    }
                    else
                    {
                        isSuccess = false;
                        if (ret != null)
                            errcode = ret.ErrorCode;
                        break;
                    }
                }
            }
            return new iResponse<List<ADataBlock>>(results, isSuccess, errcode, dataBlocks);
        }

        /// <summary>
        /// Success depends only on the deserializer returning a non-null message.
        /// </summary>
        public iResponse<ProtoData.MeasureConfigInfo> GetMeasureConfigInfo()
        {
            return base.OnExecute<ProtoData.MeasureConfigInfo>((byte[] returnvalue, out ProtoData.MeasureConfigInfo result) =>
            {
                result = PBSerializerHelper.Deserialize<ProtoData.MeasureConfigInfo>(returnvalue);
                return result != null;
            }, _address, _control, 0x50, new byte[] { });
        }

        /// <summary>
        /// The config is serialized and sent whole in one command.
        /// </summary>
        public iResponse SetMeasureConfigInfo(ProtoData.MeasureConfigInfo config)
        {

            return base.OnExecute(_address, _control, 0x51, PBSerializerHelper.Serialize(config));
        }

        /// <summary>
        /// Builds a bit mask from channel indices: {0, 2} gives 1 | 4 = 5. The mask is sent as one
        /// byte, so only indices 0 to 7 survive the cast.
        /// </summary>
        public iResponse<ProtoData.MeasureData> GetChannelsData(List<int> queryIndexList)
        {
            int index = 0;
            foreach (var item in queryIndexList)
            {
                index |= 1 << item;
            }
            byte[] contents = new byte[] { (byte)index };
            return base.OnExecute<ProtoData.MeasureData>((byte[] returnvalue, out ProtoData.MeasureData result) =>
            {
                result = PBSerializerHelper.Deserialize<ProtoData.MeasureData>(returnvalue);
                return result != null;
            }, _address, _control, 0x52, contents);
        }

        /// <summary>
        /// The config is serialized and sent whole with command 0x60.
        /// </summary>
        public iResponse DownloadRecorderConfig(ProtoData.RecordConfig config)
        {

            return base.OnExecute(_address, _control, 0x60, PBSerializerHelper.Serialize(config));
        }

        /// <summary>
        /// The task id's UTF-8 bytes form the entire payload, unpadded, unlike the fixed field in
        /// GetRecorderDatafiles.
        /// </summary>
        public iResponse<ProtoData.RecordConfig> GetRecorderConfig(string taskID)
        {
            List<byte> contents = new List<byte> { };
            contents.AddRange(Encoding.UTF8.GetBytes(taskID));
            return base.OnExecute<ProtoData.RecordConfig>((byte[] returnvalue, out ProtoData.RecordConfig result) =>
            {
                result = PBSerializerHelper.Deserialize<ProtoData.RecordConfig>(returnvalue);
                return result != null;
            }, _address, _control, 0x61, contents.ToArray());
        }

        /// <summary>
        /// The calibration message is serialized and sent whole with command 0x62.
        /// </summary>
        public iResponse DownloadRecorderCalibration(ProtoData.CalibrationInfos calibrationInfo)
        {
            var contents = PBSerializerHelper.Serialize(calibrationInfo);
            return base.OnExecute(_address, _control, 0x62, contents);
        }

        /// <summary>
        /// Sends command 0x64 with an empty payload; StopRecorder sends 0x65 the same way.
        /// </summary>
        public iResponse StartRecorder()
        {
            return base.OnExecute(_address, _control, 0x64, new byte[] { });
        }

        public iResponse StopRecorder()
        {
            return base.OnExecute(_address, _control, 0x65, new byte[] { });
        }

        /// <summary>
        /// The payload is the task id bytes, then the 4 bytes from UintToBytes, then length cast to
        /// one byte, so 300 is sent as 44.
        /// </summary>
        public iResponse<ProtoData.SyncRecordData> SyncRecordData(string taskID, uint dataStartIndex, int length)
        {
            List<byte> contents = new List<byte> { };
            contents.AddRange(Encoding.UTF8.GetBytes(taskID));
            contents.AddRange(DataConverterHelper.UintToBytes(dataStartIndex));
            contents.Add((byte)length);
            return base.OnExecute<ProtoData.SyncRecordData>((byte[] returnvalue, out ProtoData.SyncRecordData result) =>
            {
                result = PBSerializerHelper.Deserialize<ProtoData.SyncRecordData>(returnvalue);
                return result != null;
            }, _address, _control, 0x67, contents.ToArray());
        }

        /// <summary>
        /// A null or empty task id sends an empty payload. Otherwise the id's UTF-8 bytes are sent.
        /// </summary>
        public iResponse<ProtoData.RecordInfo> GetRecorderInfo(string taskID = null)
        {
            byte[] contents = string.IsNullOrEmpty(taskID) ? new byte[] { } : Encoding.UTF8.GetBytes(taskID);
            return base.OnExecute<ProtoData.RecordInfo>((byte[] returnvalue, out ProtoData.RecordInfo result) =>
            {
                result = PBSerializerHelper.Deserialize<ProtoData.RecordInfo>(returnvalue);
                return result != null;
            }, _address, _control, 0x68, contents.ToArray());
        }

        public iResponse<ProtoData.DataFiles> GetRecorderDatafiles(string taskID, int startIndex, int length)
        {
            // Fixed 21-byte layout: task id in bytes 0–15, zero-filled after the id, big-endian
            // start index in 16–19, and a one-byte length in 20.
            byte[] contents = new byte[21];
            var id = Encoding.UTF8.GetBytes(taskID);
            // An id of up to 16 UTF-8 bytes fits its field. Bytes written into 16–20 are
            // overwritten next, and an id longer than 21 bytes makes BlockCopy throw.
            Buffer.BlockCopy(id, 0, contents, 0, id.Length);

            contents[16] = (byte)(startIndex >> 24);
            contents[17] = (byte)(startIndex >> 16);
            contents[18] = (byte)(startIndex >> 8);
            contents[19] = (byte)(startIndex);

            contents[20] = (byte)length;
            return base.OnExecute<ProtoData.DataFiles>((byte[] returnvalue, out ProtoData.DataFiles result) =>
            {
                result = PBSerializerHelper.Deserialize<ProtoData.DataFiles>(returnvalue);
                return result != null;
            }, _address, _control, 0x6B, contents.ToArray());
        }

        /// <summary>
        /// Sums two counts fetched with selector bytes 0x01 and 0x02; replies of 3 and 4 give 7.
        /// The second query runs only if the first succeeds. Each reply must have at least 4 bytes.
        /// </summary>
        public iResponse<int> GetRecorderCount()
        {
            bool bSuccess = false;
            int taskCount = 0;
            List<byte> querys = new List<byte> { 0x01 };
            var result1 = base.OnExecute<int>((byte[] returnvalue, out int result) =>
            {
                result = 0;
                if (returnvalue.Length < 4)
                {
                    return false;
                }
                result = DataConverterHelper.BytesToInt(returnvalue);
                return true;
            }, _address, _control, 0x6C, querys.ToArray());
            bSuccess = result1.IsCorrect;
            if (result1.IsCorrect)
            {
                taskCount += result1.Result;
                querys[0] = 0x02;
                var result2 = base.OnExecute<int>((byte[] returnvalue, out int result) =>
                {
                    result = 0;
                    if (returnvalue.Length < 4)
                    {
                        return false;
                    }
                    result = DataConverterHelper.BytesToInt(returnvalue);
                    return true;
                }, _address, _control, 0x6C, querys.ToArray());
                // The success flag comes from the last query made. If only the second fails, the
                // first count is still returned, marked false.
                bSuccess = result2.IsCorrect;
                if (result2.IsCorrect)
                {
                    taskCount += result2.Result;
                }
            }
            // The returned result list is always empty and the error code always Empty; callers
            // only get the flag and the count.
            return new iResponse<int>(new List<iResult> { }, bSuccess, iErrorCode.Empty, taskCount);
        }

        /// <summary>
        /// Pages through selector 0x01 records in requests of at most 5, stopping when startIndex
        /// passes 9, when a query fails, or when length is used up. Page results are merged into
        /// the first successful message. Example: startIndex 0 and length 7 request (0, 5) then (5,
        /// 2).
        /// </summary>
        public iResponse<ProtoData.RecordInfos> GetRecorderInfoList(int startIndex, int length)
        {
            bool bSuccss = false;
            bool isQueryEnded = false;
            ProtoData.RecordInfos recordInfos = null;

            List<byte> querys = new List<byte>();
            while (length > 0)
            {
                int nOnceQueryLength = length > 5 ? 5 : length;
                if (startIndex > 9)
                {
                    isQueryEnded = true;
                    break;
                }
                querys = new List<byte> { 0x01 };
                // Request layout: selector 0x01, the 4 bytes from IntToBytes(startIndex), then the
                // page size.
                querys.AddRange(DataConverterHelper.IntToBytes(startIndex));
                querys.Add((byte)(nOnceQueryLength));
                var result = base.OnExecute<ProtoData.RecordInfos>((byte[] returnvalue, out ProtoData.RecordInfos info) =>
                {
                    info = null;
                    if (returnvalue.Length < 4)
                    {
                        return false;
                    }
                    info = PBSerializerHelper.Deserialize<ProtoData.RecordInfos>(returnvalue);

                    return info != null;
                }, _address, _control, 0x6D, querys.ToArray());
                bSuccss = result.IsCorrect;
                if (result.IsCorrect)
                {
                    if (recordInfos == null)
                    {
                        recordInfos = result.Result;
                    }
                    else
                    {
                        recordInfos.RecordInfoLists.AddRange(result.Result.RecordInfoLists);
                    }
                    // A page shorter than requested marks the end. The flag is overwritten by each
                    // later successful page, so only the last page's outcome counts.
                    isQueryEnded = result.Result.RecordInfoLists.Count != nOnceQueryLength;
                    startIndex += nOnceQueryLength;
                    length -= nOnceQueryLength;
                }
                else
                {
                    break;
                }
            }

            // After a detected end, or when nothing succeeded and startIndex is still 0 (including
            // length 0 on entry), one extra selector 0x02 query fetches one entry from index 0.
            if (isQueryEnded || (!bSuccss && startIndex == 0))
            {
                querys = new List<byte> { 0x02, 0, 0, 0, 0, 1 };
                var result_1 = base.OnExecute<ProtoData.RecordInfos>((byte[] returnvalue, out ProtoData.RecordInfos info) =>
                {
                    info = null;
                    if (returnvalue.Length < 0)
                    {
                        return false;
                    }
                    info = PBSerializerHelper.Deserialize<ProtoData.RecordInfos>(returnvalue);
                    return info != null;
                }, _address, _control, 0x6D, querys.ToArray());
                bSuccss = result_1.IsCorrect;
                if (result_1.IsCorrect)
                {
                    // The extra entry is appended to the merged list if one exists. Otherwise it
                    // becomes the result.
                    if (result_1.Result != null && recordInfos != null)
                    {
                        recordInfos.RecordInfoLists.AddRange(result_1.Result.RecordInfoLists);
                    }
                    else if (result_1.Result != null && recordInfos == null)
                    {
                        recordInfos = result_1.Result;
                    }
                }
            }
            // The returned result list is empty and the error code Empty. The flag reflects the
            // last query made.
            return new iResponse<ProtoData.RecordInfos>(new List<iResult> { }, bSuccss, iErrorCode.Empty, recordInfos);
        }

        /// <summary>
        /// Same payload layout as SyncRecordData: id bytes, 4 index bytes, and length truncated to
        /// one byte.
        /// </summary>
        public iResponse<ProtoData.RecordData> GetRecorderData(string recorderDataID, uint startIndex, int length)
        {
            List<byte> contents = new List<byte>(Encoding.UTF8.GetBytes(recorderDataID));
            contents.AddRange(DataConverterHelper.UintToBytes(startIndex));
            contents.Add((byte)length);
            return base.OnExecute<ProtoData.RecordData>((byte[] returnvalue, out ProtoData.RecordData result) =>
            {
                result = PBSerializerHelper.Deserialize<ProtoData.RecordData>(returnvalue);
                return result != null;
            }, _address, _control, 0x6E, contents.ToArray());
        }

        /// <summary>
        /// The task id's UTF-8 bytes are sent unpadded with command 0x6F.
        /// </summary>
        public iResponse DeleteRecorderData(string taskID)
        {
            var contents = Encoding.UTF8.GetBytes(taskID);

            return base.OnExecute(_address, _control, 0x6F, contents);
        }

        /// <summary>
        /// Expects exactly 3 bytes: a big-endian 16-bit interval, then a type byte. 00 3C 01 gives
        /// (60, 1). Anything else yields (0, 0) and false.
        /// </summary>
        public iResponse<Tuple<int, int>> ReadLocalRecordConfig()
        {
            return base.OnExecute<Tuple<int, int>>((byte[] returnvalue, out Tuple<int, int> result) =>
                                                                                            {
                                                                                                if (returnvalue != null && returnvalue.Length == 3)
                                                                                                {
                                                                                                    // The two bytes are reversed before BitConverter so
                                                                                                    // the big-endian field reads correctly on a
                                                                                                    // little-endian host.
                                                                                                    ushort interVal = BitConverter.ToUInt16(returnvalue.Take(2).Reverse().ToArray(), 0);
                                                                                                    result = new Tuple<int, int>(interVal, returnvalue[2]);
                                                                                                    return true;
                                                                                                }
                                                                                                result = new Tuple<int, int>(0, 0);
                                                                                                return false;
                                                                                            }, _address, _control, 0x70, new byte[] { });
        }

        /// <summary>
        /// Only the listed intervals (1, 5, 10, 30, 60, 300, 900, 3600) and types 0x01 or 0x02 are
        /// accepted. Anything else returns Fault4000 without sending.
        /// </summary>
        public iResponse SetLocalRecordConfig(ushort recordInterval, byte recordType)
        {
            List<ushort> intervals = new List<ushort>() { 1, 5, 10, 30, 60, 5 * 60, 15 * 60, 60 * 60 };
            if (!intervals.Contains(recordInterval) || !(recordType == 0x01 || recordType == 0x02))
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
            List<byte> contents = new List<byte>();
            // Writes the interval big-endian, matching ReadLocalRecordConfig: 300 becomes 01 2C,
            // followed by the type byte.
            contents.AddRange(System.BitConverter.GetBytes(recordInterval).Reverse());

            contents.Add(recordType);

            return base.OnExecute(_address, _control, 0x71, contents.ToArray());
        }
        #endregion
    }
}
