/*
 * Base for data blocks. The attribute-tagged header properties are read and written by the
 * reflection-based decoder and encoder, and CRC16 carries no attribute.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices
{
    public abstract class ADataBlock
    {
        [SimpleBlock(1, 2)]
        internal ushort Identification { get; set; }

        [SimpleBlock(2, 1)]
        internal byte BlockVersion { get; set; }

        [SimpleBlock(3, 1)]
        internal byte DataCheckType { get; set; }

        internal ushort CRC16 { get; set; }

        public DataBlockType BlockType { get; set; }
    }
}
