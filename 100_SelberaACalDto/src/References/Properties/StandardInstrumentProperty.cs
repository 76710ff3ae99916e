using Newtonsoft.Json;
using Selbera.ACal.Dto.Json.Converters;

namespace Selbera.ACal.Dto.References.Properties
{
    /// <summary>
    /// 标准器属性基类
    /// Reading a property reference goes through StandardInstrumentPropertyJsonConverter, which
    /// picks the concrete class from Type.
    /// </summary>
    [JsonConverter(typeof(StandardInstrumentPropertyJsonConverter))]
    public abstract class StandardInstrumentProperty
    {
        public StandardInstrumentPropertyType Type { get; set; }
    }
}
