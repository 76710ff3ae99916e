/*
 * Wraps one timestamp for protobuf and JSON. Protobuf stores it as member 1, while Json.NET sends
 * it through DataDateTimeConverter, which hands both directions to a single shared
 * IsoDateTimeConverter. The field initializer sets the time to DateTime.Now, so the parameterless
 * constructor yields the time of creation.
 */
using System;
using ProtoBuf;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Selbera.Comm.Devices.DMM.Data
{
    [ProtoContract]
    public class TimeTick
    {
        public TimeTick()
        {
        }
        public TimeTick(DateTime dt)
        {
            _tickTime = dt;
        }
        [JsonConverter(typeof(DataDateTimeConverter))]
        [ProtoMember(1)]
        public DateTime TickTime
        {
            get { return _tickTime; }
            set { _tickTime = value; }
        }
        private DateTime _tickTime = DateTime.Now;
    }

    public class DataDateTimeConverter : DateTimeConverterBase
    {
        /// <summary>
        /// A space, not a dot, separates seconds from milliseconds in this format, and the same
        /// format is used both to write and to read JSON.
        /// </summary>
        static IsoDateTimeConverter dtConverter = new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-dd HH:mm:ss fff"};
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return dtConverter.ReadJson(reader, objectType, existingValue, serializer);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            dtConverter.WriteJson(writer, value, serializer);
        }
    }
}
