/*
 * Models the digital sensor parameter block: a one-byte sensor type and subtype, stored in the
 * 32-byte slot at 512 in the digital address table.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.DataStructV1
{
    /// <summary>
    /// 数字式传感器参数
    /// </summary>
    public class DigitalSensorParamsBlock:ADataBlock
    {
        public DigitalSensorParamsBlock()
        {
            // Same Identification as AnalogSensorParamBlock, so BlockType is what tells them
            // apart.
            Identification = 0x5350;
            BlockVersion = 1;
            DataCheckType = 1;
            BlockType = DataBlockType.DigitalSensorParameter;
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        [SimpleBlock(4,1)]
        public byte SensorType
        { get; set; }
        /// <summary>
        /// 设备子类型
        /// </summary>
        [SimpleBlock(5,1)]
        public byte SensorSubType 
        { get; set; }
    }
}
