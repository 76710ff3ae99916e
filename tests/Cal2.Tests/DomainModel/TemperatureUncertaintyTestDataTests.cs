using System.Collections.ObjectModel;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Accuracy;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The uncertainty item of a noble-metal thermocouple record (054): its result from the results
    /// of its points.
    /// </summary>
    public class TemperatureUncertaintyTestDataTests
    {
        [Fact]
        public void AnItemWhosePointsComeAfterTheRecordIsStillGraded()
        {
            // The record is made while the task's profile has no points yet; the points come with
            // the profile applied later, as the test panel does for a pending task.
            NobleMetalTCInfo uut = new NobleMetalTCInfo { Resolution = 2, ElectricalResolution = 3 };
            NobleMetalTC_UncertaintyTestData record = new NobleMetalTC_UncertaintyTestData(uut, new TemperatureCalibrationProfile(), new ObservableCollection<CalibrationItem>());
            TemperatureIndicatorCalibrationItem indication = new TemperatureIndicatorCalibrationItem();
            indication.Points.Add(indication.NewPoint(500, "℃"));
            TemperatureCalibrationProfile profile = new TemperatureCalibrationProfile();
            profile.TestItems.Add(indication);
            record.InitilizeProfile(profile);

            var item = record.TestItemOfUncertainty;
            var point = item.SetPointDatas[0];
            point.UncertaintyTestError = 0.3;
            point.ToleranceOfUncertaintyTest = new ToleranceValue { Lower = -1, Upper = 1 };
            point.IsUncertaintyTestPassed = true;
            item.CalculateFinalError(new StringBuilder());
            Assert.Equal(CalibrationRecordTestItemStatus.Pass, item.TestItemOfUncertaintyError.TestItemStatus);
        }
    }
}
