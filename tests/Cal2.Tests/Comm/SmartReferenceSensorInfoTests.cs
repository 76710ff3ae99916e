/*
 * Serializes a TCB-P smart reference sensor record, copies it into the start of a zero-filled
 * buffer of version 1's full length, and parses it back. The test checks that the CRC and the
 * whole record survive the round trip.
 */
using System;
using Selbera.Comm.Devices.TCB_P;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The TCB-P smart reference sensor record: CRC, then the sensor data, parsed back from a
    /// buffer.
    /// </summary>
    public class SmartReferenceSensorInfoTests
    {
        [Fact]
        public void RecordAtTheStartOfTheBufferKeepsItsCrc()
        {
            SmartReferenceSensorInfo sensor = new SmartReferenceSensorInfo
            {
                SensorType = 0x01,
                Name = "PT100",
                SN = "SN-0001",
                Date = new DateTime(2024, 5, 6),
                R0_Rtp = 100.0,
            };
            // The record serialized to bytes.
            byte[] datagram = sensor.Datagram;
            // Sized to version 1's total length. Bytes past the datagram stay zero.
            byte[] buffer = new byte[SmartReferenceSensorInfo.VersionsInfo[1].TotalLength];
            Array.Copy(datagram, 0, buffer, 0, datagram.Length);

            // Offset 0 is the case under test: the record begins at the very start of the buffer.
            SmartReferenceSensorInfo parsed = SmartReferenceSensorInfo.Parse(buffer, 0);

            Assert.NotNull(parsed);
            // The CRC is compared on its own before the whole record, so a CRC-only mismatch is
            // reported clearly.
            Assert.Equal(sensor.CrcCode, parsed.CrcCode);
            Assert.Equal(sensor, parsed);
        }
    }
}
