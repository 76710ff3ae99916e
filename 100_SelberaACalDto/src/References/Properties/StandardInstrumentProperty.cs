using Newtonsoft.Json;
using Selbera.ACal.Dto.Json.Converters;

namespace Selbera.ACal.Dto.References.Properties
{
    /// <summary>
    /// Base of the technical indicators of a standard instrument. Reading a property reference
    /// goes through StandardInstrumentPropertyJsonConverter, which picks the concrete class from
    /// Type.
    /// </summary>
    [JsonConverter(typeof(StandardInstrumentPropertyJsonConverter))]
    public abstract class StandardInstrumentProperty
    {
        public StandardInstrumentPropertyType Type { get; set; }
    }
}
