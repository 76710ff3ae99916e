using System;
using System.Collections.Generic;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.BeetechBS922;
using Selbera.Comm.Devices.BeetechBS922.Data;
using Selbera.Domain.Mechanics;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Beetech BS922 driver (Modbus RTU frames over TCP) against a stand-in that answers
    /// holding-register reads.
    /// </summary>
    [Collection("Instruments")]
    public class ModbusDeviceOverTcpTests
    {
        /// <summary>
        /// The Modbus CRC-16 (polynomial 0xA001, start 0xFFFF), low byte first.
        /// </summary>
        internal static byte[] WithCrc(params byte[] frame)
        {
            // Each byte is folded into the low byte of the register, then shifted out one bit at a
            // time, XOR-ing the polynomial whenever a 1 falls off the end.
            ushort crc = 0xFFFF;
            foreach (byte b in frame)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            List<byte> all = new List<byte>(frame) { (byte)crc, (byte)(crc >> 8) };
            return all.ToArray();
        }

        private static BeetechBS922 Connect(StandInInstrument instrument)
        {
            BeetechBS922 transmitter = new BeetechBS922(IPAddress.Loopback, instrument.Port);
            transmitter.Policy = new iPolicy(10000, 100, 1);
            return transmitter;
        }

        [Fact]
        public void PressureIsTheBigEndianFloatOfTwoRegisters()
        {
            byte[] value = BitConverter.GetBytes(12.5f);
            // BitConverter gives the host's byte order, which is little-endian on common hosts.
            // Reversing the bytes puts the most significant byte first, as the driver must read
            // it.
            Array.Reverse(value);
            // Function 0x03 with a byte count of 4 carries the two 16-bit registers.
            using (StandInInstrument instrument = StandInInstrument.Binary(
                request => WithCrc(request[0], 0x03, 4, value[0], value[1], value[2], value[3])))
            {
                BeetechBS922 transmitter = Connect(instrument);
                try
                {
                    iResponse<Pressure> pressure = transmitter.GetPressure(OilWellPressureTransmitterType.OilPressureTransmitter);

                    Assert.True(pressure.IsCorrect);
                    Assert.Equal(12.5, pressure.Result.Value, 9);
                    Assert.Equal(PressureUnit.MPa, pressure.Result.Unit);
                    // Station 1, read holding registers, register 299, two registers.
                    Assert.Equal(WithCrc(0x01, 0x03, 0x01, 0x2B, 0x00, 0x02), instrument.Requests[0]);
                }
                finally
                {
                    transmitter.Close();
                }
            }
        }

        [Fact]
        public void ExceptionReplyAndBadChecksumAreRejected()
        {
            int replies = 0;
            using (StandInInstrument instrument = StandInInstrument.Binary(request =>
            {
                // The counter is post-incremented, so the first request sees 0 and gets the
                // exception reply: function 0x83, which is 0x03 with its top bit set, and
                // exception code 2. Every later request gets the corrupt frame.
                if (replies++ == 0)
                    return WithCrc(request[0], 0x83, 0x02);
                byte[] corrupt = WithCrc(request[0], 0x03, 2, 0x00, 0x3C);
                // This flips the CRC's high byte and leaves the data intact, so only the checksum
                // can make the driver refuse the frame.
                corrupt[corrupt.Length - 1] ^= 0xFF;
                return corrupt;
            }))
            {
                BeetechBS922 transmitter = Connect(instrument);
                try
                {
                    iResponse<TimeSpan> exception = transmitter.GetCommunicationCycle();
                    Assert.False(exception.IsCorrect);
                    Assert.Equal("2", exception.ErrorCode.Code);

                    iResponse<TimeSpan> corrupt = transmitter.GetCommunicationCycle();
                    Assert.False(corrupt.IsCorrect);
                    Assert.Equal(iErrorCode.Fault2001, corrupt.ErrorCode);
                }
                finally
                {
                    transmitter.Close();
                }
            }
        }
    }
}
