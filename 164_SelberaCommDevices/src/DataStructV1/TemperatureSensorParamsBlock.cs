/*
 * Describes the temperature sensor parameter block: constructor-set header values, then sensor
 * type, graduation, a float range, a unit and a correction flag at indices 4 to 9. Two private
 * methods map SensorType to the byte length and the capacity of its conversion formula, and they
 * return the same number for each type.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.DataStructV1
{
    /// <summary>
    /// 温度探头参数信息数据块
    /// </summary>
    public class TemperatureSensorParamsBlock : ADataBlock
    {
        public TemperatureSensorParamsBlock() : base()
        {
            this.Identification = 0x5350;
            this.BlockVersion = 1;
            this.DataCheckType = 1;
            this.BlockType = DataBlockType.TemperatureSensorParameter; 
        }

        /// <summary>
        /// 传感器类型
        /// </summary>
        [SimpleBlock(4, 1)]
        public byte SensorType { get; set; }

        /// <summary>
        /// 温度等级
        /// </summary>
        [SimpleBlock(5, 1)]
        public byte Graduation { get; set; }

        /// <summary>
        /// 下限
        /// </summary>
        [SimpleBlock(6, 4)]
        public float LowerRange { get; set; }

        /// <summary>
        /// 上限
        /// </summary>
        [SimpleBlock(7, 4)]
        public float UpperRange { get; set; }

        /// <summary>
        /// 工程单位
        /// </summary>
        [SimpleBlock(8, 2)]
        public ushort UnitID { get; set; }

        /// <summary>
        /// 使能阈值修正
        /// </summary>
        [SimpleBlock(9, 1)]
        public byte EnableValCorrection { get; set; }

        /// <summary>
        /// The result depends on SensorType, so that value must be set first. A length of 66
        /// matches the SPRTFormula buffer, 14 the StandardTCFormula buffer, and 1 the single byte
        /// of TCFormula or RTDFormula. Type 0x06 and any unknown type give 0.
        /// </summary>
        private int GetFormulaLength()
        {
            switch (SensorType)
            {
                case 0x01:
                    return 66;
                case 0x02:
                    return 16;
                case 0x03:
                    return 1;
                case 0x04:
                    return 14;
                case 0x05:
                    return 1;
                case 0x06:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// This returns the same values as GetFormulaLength, so the capacity is counted in bytes.
        /// The two switches must be changed together.
        /// </summary>
        private int GetFormulaCapicity()
        {
            switch (SensorType)
            {
                case 0x01:
                    return 66;
                case 0x02:
                    return 16;
                case 0x03:
                    return 1;
                case 0x04:
                    return 14;
                case 0x05:
                    return 1;
                case 0x06:
                    return 0;
                default:
                    return 0;
            }
        }
    }
}
