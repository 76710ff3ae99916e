/*
 * Protobuf base for measurement readings: a channel name, value lists, timestamps, a unit code and
 * a decimals count, plus static helpers that turn a list of readings into bytes and back. Subtypes
 * nest under protobuf tags, so one list can hold temperature and transmitter readings together.
 * Serialization also returns the bytes as Base64 text and as a Modbus RTU CRC-16, all taken from
 * the same buffer.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.IO;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices.DMM.Data
{
    /// <summary>
    /// Tags 201 and 205 pick the subtype when reading bytes back, so they must stay fixed for
    /// stored data to decode into the same types.
    /// </summary>
    [ProtoContract, ProtoInclude(201, typeof(DITemperatureReading)), ProtoInclude(205, typeof(DITransmitterReading))]
    public class DIReading : DIClassName
    {
        #region Constructor
        public DIReading()
        {
            ClassName = "DIReading";
        }
        #endregion

        #region Methods


        /// <summary>
        /// Reads a protobuf-encoded List&lt;DIReading&gt; from the whole byte array; each element
        /// comes back as the subtype its stored tags name.
        /// </summary>
        public static List<DIReading> DeserializeTemperatureSensorInfo(byte[] data)
        {
            List<DIReading> sensors = new List<DIReading>();
            Stream ms = new MemoryStream(data);
            // Any exception leaves sensors as the empty list created above, so corrupt input and
            // an empty payload both yield an empty list.
            try
            {
                sensors = Serializer.Deserialize(typeof(List<DIReading>), ms) as List<DIReading>;
            }
            catch (Exception)
            {
            }

            ms.Close();
            ms.Dispose();

            return sensors;
        }

        /// <summary>
        /// Encodes the list and returns the bytes; dataStr and crc are set only on success and
        /// describe exactly those returned bytes.
        /// </summary>
        public static byte[] SerializeTemperatureSensorInfo(List<DIClassName> readingInfo, out string dataStr, out ushort crc)
        {
            MemoryStream ms = new MemoryStream();
            try
            {
                // If serialization fails the stream may be partly written; the exception is passed
                // on so those bytes are never returned or checksummed.
                Serializer.Serialize(ms, readingInfo);
            }
            catch (Exception)
            {
                ms.Dispose();
                throw;
            }

            // Serialize leaves the position at the end; rewinding to 0 lets the single Read fill
            // returnData, sized to the full length, from the first byte.
            ms.Position = 0;
            byte[] returnData = new byte[ms.Length];

            ms.Read(returnData, 0, returnData.Length);
            dataStr = System.Convert.ToBase64String(returnData);
            CRCEntity crcEntity = new CRCEntity(CRCCoding.MODBUS_RTU_CRC16);
            // The cast keeps the low 16 bits of Sum's result, which becomes the checksum over
            // every returned byte.
            crc = (ushort)crcEntity.Sum(returnData);
            ms.Close();
            ms.Dispose();

            return returnData;
        }
        #endregion

        #region Private members

        /// <summary>
        /// Members 1 to 6 here sit in DIReading's own nested message, while ClassName's member 1
        /// lives in the base message, so the numbers do not clash.
        /// </summary>
        [ProtoMember(1)]
        public string ChannelName
        {
            get
            {
                return channelName;
            }
            set
            {
                channelName = value;
            }
        }

        [ProtoMember(2)]
        public List<double> Values
        {
            get
            {
                return values;
            }
            set
            {
                values = value;
            }
        }

        [ProtoMember(3)]
        public List<double> ValuesFiltered
        {
            get
            {
                return valuesFiltered;
            }
            set
            {
                valuesFiltered = value;
            }
        }

        /// <summary>
        /// Has no backing field and starts null, like the other lists; each TimeTick is encoded as
        /// its own nested message.
        /// </summary>
        [ProtoMember(4)]
        public List<TimeTick> DateTimeTicks { get; set; }

        [ProtoMember(5)]
        public ushort Unit
        {
            get
            {
                return unit;
            }
            set
            {
                unit = value;
            }
        }

        [ProtoMember(6)]
        public int ValueDecimals
        {
            get
            {
                return valueDecimals;
            }
            set
            {
                valueDecimals = value;
            }
        }
        #endregion

        private string channelName;
        private List<double> values;
        private List<double> valuesFiltered;
        private ushort unit;
        private int valueDecimals;
    }
}
