using Cal2.MetrologyBase.Temperatures.Conversions;
using Xunit;

namespace Cal2.Tests.MetrologyBase
{
    /// <summary>
    /// Temperature conversions of Cal2.MetrologyBase (330): resistance thermometers with the user's
    /// own R0, and the SPRT deviation coefficients from the fixed points.
    /// </summary>
    public class TemperatureConversionTests
    {
        [Fact]
        public void ResistanceThermometersWithTheUsersR0ConvertBothWays()
        {
            // Factory R0 is 100 Ω; the user's coefficients give a 25 Ω sensor.
            var pt3926 = new RTD_Pt3926_Converter(20020040, "Pt100(3926)", "Pt100(3926)", 16.8049, 395.4613,
                Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 850, Selbera.Domain.Thermology.TemperatureUnit.C, 100, true);
            pt3926.UserArgs = new RTDConversionArgs() { R0 = 25, a = 0.0039848, b = -5.87E-07, c = -4E-12 };
            Assert.Equal(50, pt3926.EtoT(pt3926.TtoE(50)), 6);

            var pt3916 = new RTD_Pt3916_Converter(20020030, "Pt100(3916)", "Pt100(3916)", 16.70575, 327.34005,
                Selbera.Domain.Electricity.ResistanceUnit.Ohm, -200, 630, Selbera.Domain.Thermology.TemperatureUnit.C, 100, true);
            pt3916.UserArgs = new RTDConversionArgs() { R0 = 25, a = 0.003974973, b = -5.8973E-07, c = 0 };
            // Below 0 ℃ the resistance scales with the same R0 as above it: about 20.03 Ω at -50 ℃.
            Assert.Equal(25 * (1 - 50 * 0.003971686), pt3916.TtoE(-50), 1);
            Assert.Equal(-50, pt3916.EtoT(pt3916.TtoE(-50)), 3);
        }

        [Fact]
        public void SprtRange7CoefficientsComeBackFromTheSnZnAlPoints()
        {
            const double a = -1.2E-4, b = 3E-5, c = -2E-6;
            // W at each fixed point of an SPRT whose deviation W - Wr is a(W-1) + b(W-1)² + c(W-1)³.
            double wsn = MeasuredW(SPRTConverterV3.Wr_Sn, a, b, c);
            double wzn = MeasuredW(SPRTConverterV3.Wr_Zn, a, b, c);
            double wal = MeasuredW(SPRTConverterV3.Wr_Al, a, b, c);

            double? a7, b7, c7;
            SPRTConverterV3.Geta7b7c7(wsn, wzn, wal, out a7, out b7, out c7);

            Assert.Equal(a, a7.Value, 9);
            Assert.Equal(b, b7.Value, 9);
            Assert.Equal(c, c7.Value, 9);
        }

        private static double MeasuredW(double wr, double a, double b, double c)
        {
            double w = wr;
            for (int i = 0; i < 100; i++)
                w = wr + a * (w - 1) + b * (w - 1) * (w - 1) + c * (w - 1) * (w - 1) * (w - 1);
            return w;
        }
    }
}
