/*
 * Carries ITS-90 fixed-point calibration values under algorithm type 2: two one-byte excitation
 * signals, then eight eight-byte doubles at block indices 3 to 10.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// ITS90 定点法标校参数
    /// </summary>
    public class ITS90CalibrationData : ACalibration
    {
        public ITS90CalibrationData()
        {
            // Type 2 keeps this class apart from the linear (1), CVD (3), point (4),
            // reference-joint (6) and empty (0) calibration classes.
            this.AlgoType = 2;
        }

        /// <summary>
        /// 正向励磁信号
        /// </summary>
        [SimpleBlock(1, 1)]
        public byte PositivePhaseSignal { get; set; }

        /// <summary>
        /// 负向励磁信号
        /// </summary>
        [SimpleBlock(2, 1)]
        public byte NegativePhaseSignal { get; set; }

        /// <summary>
        /// The order and widths here are the same as in SPRTFormula, whose ToByteArray packs these
        /// ten values into 66 bytes.
        /// </summary>
        [SimpleBlock(3, 8)]
        public double Rtp { get; set; }
        [SimpleBlock(4, 8)]
        public double PositiveCoeffA { get; set; }
        [SimpleBlock(5, 8)]
        public double PositiveCoeffB { get; set; }
        [SimpleBlock(6, 8)]
        public double PositiveCoeffC { get; set; }
        [SimpleBlock(7, 8)]
        public double PositiveCoeffD { get; set; }
        [SimpleBlock(8, 8)]
        public double PositiveCoeffW { get; set; }
        [SimpleBlock(9, 8)]
        public double NegativeCoeffA { get; set; }
        [SimpleBlock(10, 8)]
        public double NegativeCoeffB { get; set; }
    }
}
