using System;
using System.Collections.Generic;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// Builds HART request frames (as the primary master) and parses the response frames of the
    /// universal commands the drivers use: 0 (read unique identifier), 1 (read primary variable),
    /// 2 (read loop current and percent of range) and 15 (read output information).
    /// </summary>
    public class HartParser
    {
        private const byte Preamble = 0xFF;
        private const int PreambleCount = 5;
        private const byte ShortFrameRequest = 0x02;
        private const byte LongFrameRequest = 0x82;
        private const byte ShortFrameResponse = 0x06;
        private const byte LongFrameResponse = 0x86;
        private const byte PrimaryMaster = 0x80;

        private readonly HartIdentifier _identifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="HartParser"/> class for the device that
        /// <paramref name="identifier"/> describes; its requests use the device's long address.
        /// </summary>
        public HartParser(HartIdentifier identifier)
        {
            if (identifier == null) throw new ArgumentNullException("identifier");
            _identifier = identifier;
        }

        /// <summary>
        /// Builds the command 0 request (read unique identifier) for a polling address, as a short
        /// frame.
        /// </summary>
        public static byte[] CreateRequestBytesForPolling(int pollingAddress)
        {
            byte[] address = new byte[] { (byte)(PrimaryMaster | (pollingAddress & 0x3F)) };
            return CreateFrame(ShortFrameRequest, address, 0, new byte[0]);
        }

        /// <summary>
        /// Parses the response to command 0; returns null when the frame is not a valid, successful
        /// answer to it.
        /// </summary>
        public static HartIdentifier ParseResponseFrameForPolling(byte[] frame, int startIndex)
        {
            byte[] data;
            if (!TryParseResponse(frame, startIndex, 0, out data) || data.Length < 12) return null;
            HartIdentifier identifier = new HartIdentifier();
            identifier.ManufacturerId = data[1];
            identifier.DeviceType = data[2];
            identifier.PreambleCount = data[3];
            identifier.UniversalRevision = data[4];
            identifier.DeviceRevision = data[5];
            identifier.SoftwareRevision = data[6];
            identifier.HardwareRevision = data[7];
            identifier.Flags = data[8];
            identifier.Device_ID = (uint)((data[9] << 16) | (data[10] << 8) | data[11]);
            identifier.ManufacturerName = identifier.ManufacturerId.ToString("X2");
            identifier.DeviceTypeName = identifier.DeviceType.ToString("X2");
            if (frame[FindDelimiter(frame, startIndex)] == ShortFrameResponse)
                identifier.PollingAddress = frame[FindDelimiter(frame, startIndex) + 1] & 0x3F;
            return identifier;
        }

        /// <summary>
        /// Builds the command 15 request (read output information).
        /// </summary>
        public byte[] CreateRequestBytesForReadingOutputInfo()
        {
            return CreateFrame(LongFrameRequest, LongAddress(), 15, new byte[0]);
        }

        /// <summary>
        /// Parses the response to command 15.
        /// </summary>
        public bool ParseResponseFrameForReadingOutputInfo(byte[] frame, int startIndex, out OutputInfo outputInfo)
        {
            outputInfo = null;
            byte[] data;
            if (!TryParseResponse(frame, startIndex, 15, out data) || data.Length < 16) return false;
            outputInfo = new OutputInfo();
            outputInfo.AlarmSelectionCode = data[0];
            outputInfo.Transfer_Function_Code = data[1];
            outputInfo.RangeUnitId = data[2];
            outputInfo.URV = ToSingle(data, 3);
            outputInfo.LRV = ToSingle(data, 7);
            outputInfo.Damping = ToSingle(data, 11);
            outputInfo.WriteProtectCode = data[15];
            return true;
        }

        /// <summary>
        /// Builds the command 1 request (read primary variable).
        /// </summary>
        public byte[] CreateRequestBytesForReadingPV()
        {
            return CreateFrame(LongFrameRequest, LongAddress(), 1, new byte[0]);
        }

        /// <summary>
        /// Parses the response to command 1: the primary variable and its HART units code.
        /// </summary>
        public bool ParseResponseFrameForReadingPV(byte[] frame, int startIndex, out float pv, out int unit)
        {
            pv = float.NaN;
            unit = 0;
            byte[] data;
            if (!TryParseResponse(frame, startIndex, 1, out data) || data.Length < 5) return false;
            unit = data[0];
            pv = ToSingle(data, 1);
            return true;
        }

        /// <summary>
        /// Builds the command 2 request (read loop current and percent of range).
        /// </summary>
        public byte[] CreateRequestBytesForReadingCurrentPercentOfRange()
        {
            return CreateFrame(LongFrameRequest, LongAddress(), 2, new byte[0]);
        }

        /// <summary>
        /// Parses the response to command 2: the loop current in mA and the percent of range.
        /// </summary>
        public bool ParseResponseFrameForReadingCurrentPercentOfRange(byte[] frame, int startIndex, out float current, out float percent)
        {
            current = float.NaN;
            percent = float.NaN;
            byte[] data;
            if (!TryParseResponse(frame, startIndex, 2, out data) || data.Length < 8) return false;
            current = ToSingle(data, 0);
            percent = ToSingle(data, 4);
            return true;
        }

        private byte[] LongAddress()
        {
            return new byte[]
            {
                (byte)(PrimaryMaster | (_identifier.ManufacturerId & 0x3F)),
                _identifier.DeviceType,
                (byte)(_identifier.Device_ID >> 16),
                (byte)(_identifier.Device_ID >> 8),
                (byte)_identifier.Device_ID
            };
        }

        private static byte[] CreateFrame(byte delimiter, byte[] address, byte command, byte[] data)
        {
            List<byte> frame = new List<byte>();
            for (int i = 0; i < PreambleCount; i++) frame.Add(Preamble);
            int start = frame.Count;
            frame.Add(delimiter);
            frame.AddRange(address);
            frame.Add(command);
            frame.Add((byte)data.Length);
            frame.AddRange(data);
            byte checksum = 0;
            for (int i = start; i < frame.Count; i++) checksum ^= frame[i];
            frame.Add(checksum);
            return frame.ToArray();
        }

        private static int FindDelimiter(byte[] frame, int startIndex)
        {
            int i = startIndex;
            while (i < frame.Length && frame[i] == Preamble) i++;
            return i;
        }

        /// <summary>
        /// Checks a response frame (delimiter, address, command, byte count, checksum and the two
        /// status bytes) and hands back the data after the status bytes.
        /// </summary>
        private static bool TryParseResponse(byte[] frame, int startIndex, byte command, out byte[] data)
        {
            data = null;
            if (frame == null) return false;
            int i = FindDelimiter(frame, startIndex);
            if (i >= frame.Length) return false;
            int addressLength;
            if (frame[i] == ShortFrameResponse) addressLength = 1;
            else if (frame[i] == LongFrameResponse) addressLength = 5;
            else return false;
            int commandIndex = i + 1 + addressLength;
            if (commandIndex + 1 >= frame.Length || frame[commandIndex] != command) return false;
            int count = frame[commandIndex + 1];
            int dataIndex = commandIndex + 2;
            if (count < 2 || dataIndex + count >= frame.Length) return false;
            byte checksum = 0;
            for (int k = i; k < dataIndex + count; k++) checksum ^= frame[k];
            if (checksum != frame[dataIndex + count]) return false;
            // First status byte: bit 7 set is a communication error, otherwise the response code.
            if (frame[dataIndex] != 0) return false;
            data = new byte[count - 2];
            Array.Copy(frame, dataIndex + 2, data, 0, data.Length);
            return true;
        }

        private static float ToSingle(byte[] data, int index)
        {
            // HART sends IEEE 754 values most significant byte first.
            byte[] value = new byte[] { data[index + 3], data[index + 2], data[index + 1], data[index] };
            if (!BitConverter.IsLittleEndian) Array.Reverse(value);
            return BitConverter.ToSingle(value, 0);
        }
    }
}
