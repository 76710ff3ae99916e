/*
 * Models the sensor addition block: name, serial number and remark as 16-byte arrays plus a
 * 27-byte accuracy record. That is 75 bytes in the 88-byte slot at 640, which all three device
 * kinds use.
 */
using Selbera.Comm.Devices.CustomAttribute;
using Selbera.Comm.Devices.Common;

namespace Selbera.Comm.Devices.DataStructV1
{
    public class SensorAdditionBlock : ADataBlock
    {
        public SensorAdditionBlock()
        {
            // 0x5341 equals the code 21313 that GetBlockTypeByCode maps to
            // SensorParameterAddition.
            Identification = 0x5341;
            BlockVersion = 1;
            DataCheckType = 1;
            BlockType = DataBlockType.SensorParameterAddition;
        }
        /// <summary>
        /// 传感器名称
        /// </summary>
        [SimpleArrayBlock(4, 16, 16)]
        public byte[] Name
        { get; set; }
        /// <summary>
        /// 传感器编号
        /// </summary>
        [SimpleArrayBlock(5, 16, 16)]
        public byte[] SN
        { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [SimpleArrayBlock(6, 16,16)]
        public byte[] Remark
        { get; set; }
        /// <summary>
        /// 传感器精度
        /// </summary>
        [ClassBlock(7,27)]
        public DSAccuracy DSAccuracy
        { get; set; }
    }
}
