using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.PressureTestConfiguration.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The pressure test configuration's unit editors (073): a gauge's card and the custom accuracy
    /// dialog it opens.
    /// </summary>
    [Collection("ModuleBase")]
    public class PressureCardEditTests
    {
        [Fact]
        public void AFilledInDialGaugeCardCanBeSavedOnThisEdition()
        {
            using (new FactoryDatabaseCopy("PressureCardEditTests"))
            {
                // A named 0~1.6 MPa gauge of 1.6 % full span on the standard edition, which asks
                // for no service condition.
                var gauge = new DialPressureGaugeInfo { UUTName = "Gauge", FactoryNo = "1", SampleNo = "1", ConsignationNo = "1",
                    ReserveNoOne = "1", ReserveNoTwo = "1", Range = new PressureRange(0, 1.6, "MPa"), Resolution = 0.01 };
                gauge.Accuracy.Type = AccuracyType.FullSpan;
                gauge.Accuracy.FSPercent = 1.6;
                var card = new DialPressureGaugeCardEditViewModel(gauge, new UUTConfiguration());
                Assert.True(card.CanSave);
            }
        }

        [Fact]
        public void TheCustomAccuracyDialogChangesTheGaugesSegmentsOnlyOnOK()
        {
            // A 0~1.6 MPa dial gauge with two saved segments; the user deletes the upper one.
            var gauge = new DialPressureGaugeInfo { Range = new PressureRange(0, 1.6, "MPa") };
            gauge.Accuracy.SegmentAccuracy = new SegmentAccuracy();
            gauge.Accuracy.SegmentAccuracy.AccuracyItems.Add(new SegmentAccuracyItem(0, 0.8, 0, 1, 0, "MPa"));
            gauge.Accuracy.SegmentAccuracy.AccuracyItems.Add(new SegmentAccuracyItem(0.8, 1.6, 0, 1.6, 0, "MPa"));
            var dialog = new NewCustomAccuracyViewModel(gauge);
            dialog.AccuracyItem = dialog.AccuracyItems[1];
            dialog.DeleteCommand.Execute(null);

            // Until OK the gauge keeps both; OK stores the one left.
            Assert.Equal(2, gauge.Accuracy.SegmentAccuracy.AccuracyItems.Count);
            dialog.OKCommand.Execute(null);
            Assert.Equal(0.8, Assert.Single(gauge.Accuracy.SegmentAccuracy.AccuracyItems).RangeMax);
        }
    }
}
