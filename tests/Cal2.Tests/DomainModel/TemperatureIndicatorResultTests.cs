/*
 * Checks how the indication item of a JJG 130-2011 thermometer record combines its points.
 * CalculateFinalError reports the point error with the largest magnitude, keeping its sign. It
 * fails the item if any point is flagged as failing, and then writes text to the StringBuilder it
 * is given. The points are built with preset errors and pass flags, so only the combining step is
 * exercised, not the per-point calculation.
 */
using System.Collections.ObjectModel;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The indication item of a thermometer record (JJG 130-2011, the item the data-program base
    /// 118 reads for its error chart): its reading error and result from the results of its points.
    /// </summary>
    public class TemperatureIndicatorResultTests
    {
        /// <summary>
        /// Builds a final-result point linked to the record, with its error and pass flag taken as
        /// given and a fixed ±0.5 tolerance.
        /// </summary>
        private static GlassLiquidThermometerSetPointDataFinalResult Point(JJG130_2011_TestData record, double setPoint, double error, bool passed)
        {
            GlassLiquidThermometerSetPointDataFinalResult point = new GlassLiquidThermometerSetPointDataFinalResult(null, null);
            point.TestData = record;
            point.CalibrationPoint = new GeneralTemperatureTaskCalPointInfo(setPoint, "℃");
            point.MaxReadingError = error;
            point.ToleranceOfMaxReadingError = new ToleranceValue { Lower = -0.5, Upper = 0.5 };
            point.IsReadingErrorPassed = passed;
            return point;
        }

        [Fact]
        public void TheLargestErrorIsReportedAndOneFailingPointFailsTheItem()
        {
            GlassLiquidThermometerInfo uut = new GlassLiquidThermometerInfo { Resolution = 0.1 };
            // The record gets an empty calibration item collection; its indication item is then
            // filled by hand.
            JJG130_2011_TestData record = new JJG130_2011_TestData(uut, null, new ObservableCollection<CalibrationItem>());
            var indication = record.TestItemOfIndicator;

            indication.SetPointDatas.Add(Point(record, 20, 0.3, true));
            indication.SetPointDatas.Add(Point(record, 50, -0.4, true));
            // Of 0.3 and −0.4, −0.4 has the larger magnitude and is reported with its sign.
            indication.CalculateFinalError(new StringBuilder());
            Assert.Equal(-0.4, indication.TestItemOfReadingError.Error, 9);
            Assert.Equal(CalibrationRecordTestItemStatus.Pass, indication.TestItemOfReadingError.TestItemStatus);

            // Adding a third point flagged failing and recalculating over all three reports 0.6
            // and makes the whole item UnPass.
            indication.SetPointDatas.Add(Point(record, 80, 0.6, false));
            StringBuilder noPass = new StringBuilder();
            indication.CalculateFinalError(noPass);
            Assert.Equal(0.6, indication.TestItemOfReadingError.Error, 9);
            Assert.Equal(CalibrationRecordTestItemStatus.UnPass, indication.TestItemOfReadingError.TestItemStatus);
            // The failing point leaves text in the builder, whereas the passing run above was
            // given a builder that is not checked.
            Assert.NotEqual(0, noPass.Length);
        }
    }
}
