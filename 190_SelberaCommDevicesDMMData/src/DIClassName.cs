/*
 * Protobuf base type whose ClassName field tags derived types; DIReading is subtype 100.
 */
using ProtoBuf;
namespace Selbera.Comm.Devices.DMM.Data
{
    [ProtoContract, ProtoInclude(100, typeof(DIReading))]
    public class DIClassName
    {
        [ProtoMember(1)]
        public string ClassName { get; set; }
    }
}
