/*
 * Models the analog sensor parameter block. Each property is tagged with an order index starting
 * at 4 and a byte size that matches its type: 1 for byte, 2 for ushort, 4 for float. The sizes add
 * up to 31 bytes, which fits the 64-byte slot at address 512 that the analog address table gives
 * this block.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.DataStructV1
{
    /// <summary>
    /// 模拟量传感器参数
    /// </summary>
    public class AnalogSensorParamBlock : ADataBlock
    {
        /// <summary>
        /// Sets the header values this block kind carries.
        /// </summary>
        public AnalogSensorParamBlock()
        {
            // 0x5350 is also the Identification of DigitalSensorParamsBlock, so BlockType, not
            // this code, tells the two apart.
            Identification = 0x5350;
            BlockVersion = 1;
            DataCheckType = 1;
            // Set in the constructor as well as through GetDataBlock, so a block built with new
            // can be encoded straight away.
            BlockType = DataBlockType.AnalogSensorParameter;
        }
        /// <summary>
        /// 测量类型0：未定义，1：电压，2：电流
        /// </summary>
        [SimpleBlock(4, 1)]
        public byte MeasureType
        { get; set; }
        /// <summary>
        /// 工程单位索引
        /// </summary>
        [SimpleBlock(5, 1)]
        public byte Model
        { get; set; }
        /// <summary>
        /// 仪表量程下限
        /// </summary>
        [SimpleBlock(6, 4)]
        public float ModuleLowerRange
        { get; set; }
        /// <summary>
        /// 仪表量程上限
        /// </summary>
        [SimpleBlock(7, 4)]
        public float ModuleUpperRange
        { get; set; }
        /// <summary>
        /// 量纲信息
        /// </summary>
        [SimpleBlock(8, 2)]
        public ushort UnitID
        { get; set; }
        /// <summary>
        /// 传感器量程下限
        /// </summary>
        [SimpleBlock(9, 4)]
        public float ModuleLowerOutput
        { get; set; }
        /// <summary>
        /// 传感器量程上限
        /// </summary>
        [SimpleBlock(10, 4)]
        public float ModuleUpperOutput
        { get; set; }
        /// <summary>
        /// 量纲信息
        /// </summary>
        [SimpleBlock(11, 2)]
        public ushort OutputUnitID
        { get; set; }
        /// <summary>
        /// 转换算法类型: 0:线性递增（默认）;
        /// </summary>
        [SimpleBlock(12, 1)]
        public byte ModuleConvertAlgo
        { get; set; }
        /// <summary>
        /// （修改传感器）电压输入传感器的电压值（V）
        /// </summary>
        [SimpleBlock(13, 4)]
        public float VoltageTranslation
        { get; set; }
        /// <summary>
        /// （修改传感器）电流输入传感器的电流值（mA）
        /// </summary>
        [SimpleBlock(14, 4)]
        public float CurrentTranslation
        { get; set; }


    }
}
