/*
 * Base for temperature test records, keeping decimal-place counts for reference and UUT values,
 * and rounding helpers that pass those counts to DecimalDigitsRound.RoundDouble.
 */
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Reports.TestItem;

namespace Selbera.ACal.Dto.Reports.Temperatures
{
    public abstract class TemperatureTestDataBase : TestDataBase
    {
        public int RefDecimals { get; set; } = 4;
        public int RefDecimals_T { get; set; } = 3;
        public int UUTDecimals { get; set; } = 3;
        public int UUTDecimals_T { get; set; } = 2;
        /// <summary>
        /// Each call reads the count at that moment, so with the defaults RoundRefValue passes 4
        /// and RoundUUTValue_T passes 2.
        /// </summary>
        public double RoundRefValue(double d) => DecimalDigitsRound.RoundDouble(d, RefDecimals);
        public double RoundRefValue_T(double d) => DecimalDigitsRound.RoundDouble(d, RefDecimals_T);
        public double RoundUUTValue(double d) => DecimalDigitsRound.RoundDouble(d, UUTDecimals);
        public double RoundUUTValue_T(double d) => DecimalDigitsRound.RoundDouble(d, UUTDecimals_T);
    }
}
