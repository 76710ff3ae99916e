/*
 * Holds a reference-joint correction as an eight-byte double, then a two-byte unit, under
 * algorithm type 6.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// 参考节点校准校准数据
    /// </summary>
    public class ReferenceJointCalibrationData : ACalibration
    {
        public ReferenceJointCalibrationData()
        {
            this.AlgoType = 6;
        }

        [SimpleBlock(1, 8)]
        public double Correction { get; set; }

        [SimpleBlock(2, 2)]
        public ushort UnitID { get; set; }
    }
}
