/*
 * Describes a point calibration under algorithm type 4: a unit, a point count, and paired standard
 * and calibration double arrays sized by private methods.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// 校准数据单元定义
    /// </summary>
    /// <remarks>标定过程中算法选择的是(校准基准标准点、校准点电压)和(校准基准标准点、校准点电流)进行的线性方式</remarks>
    public class PointCalibrationData : ACalibration
    {
        public PointCalibrationData() 
        {
            this.AlgoType = 4;
        }

        [SimpleBlock(1, 2)]
        public ushort UnitID { get; set; }

        /// <summary>
        /// 校准点数
        /// </summary>
        [SimpleBlock(2, 1)]
        public byte PonitCnt { get; set; }

        /// <summary>
        /// 校准基准标准点
        /// </summary>
        [VariableSimpleArrayBlock(3, "GetPointsPropertyLength", "GetPointsCapacity")]
        public double[] StandardPoints { get; set; }

        /// <summary>
        /// 校准点
        /// </summary>
        [VariableSimpleArrayBlock(4, "GetPointsPropertyLength", "GetPointsCapacity")]
        public double[] CalibrationPoints { get; set; }

        /// <summary>
        /// The attributes refer to this method and GetPointsCapacity by name as strings, so a
        /// rename must also change those strings. With PonitCnt 5, each array block is 40 bytes.
        /// </summary>
        private int GetPointsPropertyLength()
        {
            return this.PonitCnt * 8;
        }

        private int GetPointsCapacity()
        {
            return this.PonitCnt;
        }
    }
}
