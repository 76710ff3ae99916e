/*
 * Bridges Newtonsoft.Json to the serializer in Selbera.ACal.Dto.JsonSerializerHelper for DTO
 * types. CanConvert claims a type when its namespace contains JsonObjectNamespace. WriteJson hands
 * the whole object to the helper and writes the helper's text as it is. ReadJson first tries an
 * integer token as an enum value, and otherwise loads the current token and passes its compact
 * text back to the helper.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace ACalAPIService.DtoConverters.Json
{
    public class Xmas11JsonToNewtonsoftJsonJsonConverter : JsonConverter
    {
        /// <summary>
        /// Matched as a substring, so nested namespaces such as
        /// Selbera.ACal.Dto.References.Properties also qualify; a type with no namespace never
        /// matches.
        /// </summary>
        public string JsonObjectNamespace { get; set; } = "Selbera.ACal.Dto";

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                var str = Selbera.ACal.Dto.JsonSerializerHelper.Serialize(value);
                // WriteRawValue inserts the text without re-escaping it, so the helper's output
                // must already be one complete JSON value.
                writer.WriteRawValue(str);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            else
            {
                // A bare integer such as 2 on an enum-typed member becomes the enum member with
                // value 2 through Enum.ToObject, and the helper is not called.
                if(reader.TokenType == JsonToken.Integer)
                {
                    var v = Enum.ToObject(objectType, reader.Value);
                    if (v != null)
                        return v;
                }

                // Loading the token consumes the whole object or array from the reader, so
                // Newtonsoft carries on after it; Formatting.None gives the helper single-line
                // text.
                var jsonToken = JToken.Load(reader);
                var jsonStr = jsonToken.ToString(Formatting.None);

                var obj = Selbera.ACal.Dto.JsonSerializerHelper.Deserialize(jsonStr, objectType);

                return obj;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            if (objectType.Namespace?.Contains(JsonObjectNamespace) ?? false)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
