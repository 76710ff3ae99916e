/*
 * Base for Newtonsoft.Json converters that read polymorphic objects. ReadJson buffers the whole
 * JSON object, asks the subclass's Create for a concrete instance, and then lets the serializer
 * fill that instance from the buffered object. Writing is switched off, so serialization uses the
 * default contract.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Selbera.ACal.Dto
{
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        public abstract T Create(Type objectType, JObject jObject);

        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// A JSON null token returns null before anything is loaded, and a token that is not an
        /// object makes JObject.Load throw.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (serializer == null)
                throw new ArgumentNullException("serializer");

            // Load JObject from stream

            if (reader.TokenType == JsonToken.Null)
                return null;

            JObject jObject = JObject.Load(reader);

            // Create target object based on JObject
            T target = Create(objectType, jObject);

            // Populate the object properties
            serializer.Populate(jObject.CreateReader(), target);
                        
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
