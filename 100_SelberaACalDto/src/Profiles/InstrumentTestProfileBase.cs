using Newtonsoft.Json;
using Selbera.ACal.Dto.Json.Converters;

namespace Selbera.ACal.Dto.Profiles
{
    /// <summary>
    /// Base of the instrument test profiles. Reading a profile reference goes through
    /// InstrumentTestProfileJsonConverter, which picks the concrete class from ProfileType.
    /// </summary>
    [JsonConverter(typeof(InstrumentTestProfileJsonConverter))]
    public abstract class InstrumentTestProfileBase
    {
        /// <summary>
        /// Each concrete profile sets this in its constructor to the value of its
        /// InstrumentTestProfileTypeLocator attribute.
        /// </summary>
        public InstrumentTestProfileType ProfileType { get; set; }
    }
}
