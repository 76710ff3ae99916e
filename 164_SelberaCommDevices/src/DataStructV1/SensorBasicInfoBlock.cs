/*
 * Describes the basic-info block. The constructor fills in the fixed header values, and the
 * properties at indices 4 to 8 hold the probe type, connector, a 16-byte serial number, a 24-byte
 * name and a four-byte date.
 */
using Selbera.Comm.Devices.CustomAttribute;
using Selbera.Comm.Devices.Common;

namespace Selbera.Comm.Devices.DataStructV1
{
    /// <summary>
    /// 基本信息数据块
    /// </summary>
    public class SensorBasicInfoBlock : ADataBlock
    {
        public SensorBasicInfoBlock() : base()
        {
            // Identification, block version 1 and check type 1 are fixed for this block, so every
            // new instance carries them without the caller setting them.
            this.Identification = 0x4249;
            this.BlockVersion = 1;
            this.DataCheckType = 1;
            this.BlockType = DataBlockType.BasicInfo; 
        }

        /// <summary>
        /// 探头类型
        /// </summary>
        [SimpleBlock(4, 1)]
        public byte ProbeType { get; set; }

        /// <summary>
        /// 探头接口类型
        /// </summary>
        [SimpleBlock(5, 1)]
        public byte ConnectorType { get; set; }

        /// <summary>
        /// 探头序列号
        /// </summary>
        [SimpleBlock(6, 16)]
        public string SN { get; set; }

        /// <summary>
        /// 探头名称
        /// </summary>
        [SimpleArrayBlock(7, 24, 24)]
        public byte[] Name { get; set; }

        /// <summary>
        /// 出厂日期
        /// </summary>
        [ClassBlock(8, 4)]
        public DSDate DSDate { get; set; }
    }
}
