/*
 * Extension methods that round each operand with DecimalDigitsRound to gDigits before combining
 * them. Multiply, divide and average also round their result again. Add and subtract return the
 * plain sum or difference of the rounded operands.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    public static class CalculatorWithDigitsRound
    {
        public static double AverageWithDigitsRound(this IEnumerable<double> source, int gDigits)
        {
            // Each element is rounded before averaging, and the mean is rounded again. Select is
            // lazy, so the rounding runs inside Average. Enumerable.Average throws
            // InvalidOperationException on an empty sequence.
            var roundingValues = source.Select((t) => t.RoundDouble(gDigits));
            return roundingValues.Average().RoundDouble(gDigits);
        }

        public static double AddWithDigitsRound(this double left, double right, int gDigits)
        {
            double roundingLeft = left.RoundDouble(gDigits);
            double roundingRight = right.RoundDouble(gDigits);
            // The sum is not rounded again, so binary floating-point residue from the addition can
            // remain in the result.
            return roundingLeft + roundingRight;
        }

        public static double SubtractWithDigitsRound(this double left, double right, int gDigits)
        {
            double roundingLeft = left.RoundDouble(gDigits);
            double roundingRight = right.RoundDouble(gDigits);
            return roundingLeft - roundingRight;
        }

        public static double MultiplyWithDigitsRound(this double left, double right, int gDigits)
        {
            double roundingLeft = left.RoundDouble(gDigits);
            double roundingRight = right.RoundDouble(gDigits);
            return (roundingLeft * roundingRight).RoundDouble(gDigits);
        }

        public static double DivideWithDigitsRound(this double left, double right, int gDigits)
        {
            double roundingLeft = left.RoundDouble(gDigits);
            double roundingRight = right.RoundDouble(gDigits);
            // A right operand that rounds to zero gives infinity or NaN from double division
            // rather than an exception, and that value is then passed to RoundDouble.
            return (roundingLeft / roundingRight).RoundDouble(gDigits);
        }

        public static double RoundDouble(this double value, int gDigits)
        {
            return DecimalDigitsRound.RoundDouble(value, gDigits);
        }
    }
}
