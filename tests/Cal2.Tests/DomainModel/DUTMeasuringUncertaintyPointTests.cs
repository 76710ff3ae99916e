using System.Collections.ObjectModel;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Uncertainty;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// A DUT's uncertainty settings (054): a set point between two stored points takes the
    /// uncertainty of the nearer one.
    /// </summary>
    public class DUTMeasuringUncertaintyPointTests
    {
        [Fact]
        public void ASetPointBetweenTwoPointsTakesTheNearerOne()
        {
            // The uncertainty falls as the set point rises, so its order is not the set points'.
            var item = new DUTMeasuringUncertaintyCalibrationItem(UncertaintyCalibrationItemType.IndicationError);
            item.Points = new ObservableCollection<DUTMeasuringUncertaintySetPoint>
            {
                new DUTMeasuringUncertaintySetPoint { SetPoint = 0, UncertaintyValue = 0.3 },
                new DUTMeasuringUncertaintySetPoint { SetPoint = 10, UncertaintyValue = 0.2 },
                new DUTMeasuringUncertaintySetPoint { SetPoint = 20, UncertaintyValue = 0.1 },
            };
            var settings = new DUTMeasuringUncertaintySettings();
            settings.CalibrationItems.Add(item);
            int id = UncertaintyCalibrationItemType.IndicationError.ID;

            Assert.Equal(20, settings.GetMeasuringUncertaintyPoint(18, id).SetPoint);
            Assert.Equal(10, settings.GetMeasuringUncertaintyPoint(12, id).SetPoint);
            Assert.Equal(0, settings.GetMeasuringUncertaintyPoint(-5, id).SetPoint);
        }
    }
}
