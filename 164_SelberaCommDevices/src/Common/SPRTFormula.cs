/*
 * Packs the excitation signals and coefficients into a fixed buffer: two signal bytes, then eight
 * doubles, each with its bytes reversed.
 */
using System;
using System.Linq;
using System.Text;

using ProtoBuf;

namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// SPRT标准铂电阻分度表换算属性
    /// </summary>
    public class SPRTFormula : IConversionFormula
    {
        public byte PositivePhaseSignal { get; set; }
        public byte NegativePhaseSignal { get; set; }
        public double Rtp { get; set; }
        public double PositiveCoeffA { get; set; }
        public double PositiveCoeffB { get; set; }
        public double PositiveCoeffC { get; set; }
        public double PositiveCoeffD { get; set; }
        public double PositiveCoeffW { get; set; }
        public double NegativeCoeffA { get; set; }
        public double NegativeCoeffB { get; set; }

        public byte[] ToByteArray()
        {
            // 66 = 2 signal bytes + 8 coefficients × 8 bytes.
            byte[] ret = new byte[66];
            ret[0] = this.PositivePhaseSignal;
            ret[1] = this.NegativePhaseSignal;
            double[] coeffs = new double[] { this.Rtp, this.PositiveCoeffA, this.PositiveCoeffB, this.PositiveCoeffC,
                this.PositiveCoeffD, this.PositiveCoeffW, this.NegativeCoeffA, this.NegativeCoeffB };
            for (int i = 0; i < coeffs.Length; i++)
            {
                // The BitConverter bytes are reversed, which gives big-endian order on a
                // little-endian host. Coefficient i lands at offset 2 + 8i, so NegativeCoeffB (i =
                // 7) fills bytes 58 to 65.
                byte[] arr = BitConverter.GetBytes(coeffs[i]).Reverse().ToArray();
                Buffer.BlockCopy(arr, 0, ret, 2 + i * 8, arr.Length);
            }
            return ret;
        }
    }
}
