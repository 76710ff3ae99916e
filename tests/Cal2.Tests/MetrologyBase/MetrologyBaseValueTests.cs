/*
 * Checks small value classes. A symmetric tolerance must give one ± text, and a reference with no
 * uncertainty items must give empty text. Stored integers must parse back to their test-item
 * statuses, and an NTC polynomial fit must refuse too few points. The tests share no state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures.Conversions.NTC;
using Xunit;

namespace Cal2.Tests.MetrologyBase
{
    /// <summary>
    /// Small value classes of Cal2.MetrologyBase (330): a tolerance's text, a reference's
    /// uncertainty text, a stored test-item status and an NTC coefficient fit.
    /// </summary>
    public class MetrologyBaseValueTests
    {
        [Fact]
        public void ToleranceTextFollowsBothLimits()
        {
            ToleranceValue tolerance = new ToleranceValue { Lower = -0.5, Upper = 0.5 };

            // When both limits have the same magnitude, the text collapses to a single ± value.
            Assert.Equal("±0.5", tolerance.BindingString);
        }

        [Fact]
        public void ReferenceWithNoUncertaintiesHasNoUncertaintyText()
        {
            ReferenceAccuracy accuracy = new ReferenceAccuracy { UncertaintyItems = new ObservableCollection<double>() };

            // An empty item list yields string.Empty rather than null.
            Assert.Equal(string.Empty, accuracy.GetUncertaintyString());
        }

        [Fact]
        public void StoredUnknownStatusStaysUnknown()
        {
            // 0 reads back as Unknown rather than as some other status, and 30 reads back as
            // UnPass.
            Assert.True(CalibrationRecordTestItemStatus.Parse(0) == CalibrationRecordTestItemStatus.Unknown);
            Assert.True(CalibrationRecordTestItemStatus.Parse(30) == CalibrationRecordTestItemStatus.UnPass);
        }

        [Fact]
        public void PolynomialFitWithTooFewPointsFails()
        {
            // An order-3 polynomial has four coefficients to find.
            CoefficientCalculator calculator = new CoefficientCalculator { IsPolynomial = true, PolynomialOrder = 3 };
            List<KeyValuePair<double, double>> points = new List<KeyValuePair<double, double>>
            {
                new KeyValuePair<double, double>(0, 32650),
                new KeyValuePair<double, double>(25, 10000),
            };
            NTCCoefficientParams coefficient;

            // Two resistance points cannot fix four coefficients, so GetCoefficients returns
            // false; the out value is not checked.
            Assert.False(NTC_Converter.GetCoefficients(calculator, points, out coefficient, false));
        }
    }
}
