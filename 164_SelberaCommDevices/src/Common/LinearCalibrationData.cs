/*
 * Stores a piecewise-linear calibration under algorithm type 1. It holds a point type, a unit and
 * a point count, then two double arrays whose sizes come from methods that the attributes name as
 * strings.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// 线性分段方式校准参数
    /// </summary>
    public class LinearCalibrationData : ACalibration 
    {
        public LinearCalibrationData()
        {
            this.AlgoType = 1;
        }

        /// <summary>
        /// 校准点类型
        /// </summary>
        [SimpleBlock(1, 1)]
        public byte CalDataType { get; set; }

        [SimpleBlock(2, 2)]
        public ushort UnitID { get; set; }

        [SimpleBlock(3, 1)]
        public byte PonitCnt { get; set; }

        /// <summary>
        /// 标准点
        /// </summary>
        [VariableSimpleArrayBlock(4, "GetPointsPropertyLength", "GetPointsCapacity")]
        public double[] StandardPoints { get; set; }
        
        /// <summary>
        /// 校准点
        /// </summary>
        [VariableSimpleArrayBlock(5, "GetPointsPropertyLength", "GetPointsCapacity")]
        public double[] CalibrationPoints { get; set; }

        /// <summary>
        /// Each double takes eight bytes, so three points give a 24-byte array block, and a count
        /// of zero gives an empty one.
        /// </summary>
        private int GetPointsPropertyLength()
        {
            return this.PonitCnt * 8;
        }

        /// <summary>
        /// Both arrays are expected to hold exactly PonitCnt values.
        /// </summary>
        private int GetPointsCapacity()
        {
            return this.PonitCnt;
        }
    }
}
