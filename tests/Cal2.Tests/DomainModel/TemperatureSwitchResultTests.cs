/*
 * Tests a JJF 1632-2017 temperature switch record whose profile has one 50 ℃ switch point.
 * CalculateFinalError must still grade the differential-gap item while the set-point-error item is
 * left NotCalibration. GetDifferentialGapRepeatabiletyData must convert the on/off gap as a
 * temperature difference, not as an absolute temperature. The record builds its switch item's
 * SetPointDatas from the profile's switch item, one per point, as the Single check shows.
 */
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
    /// The switch item of a temperature switch record (JJF 1632-2017): the verdict of its items and
    /// the differential-gap readings handed to the uncertainty evaluation.
    /// </summary>
    public class TemperatureSwitchResultTests
    {
        // One switch point at 50 ℃, one group of on/off readings.
        private static JJF1632_2017_TestData NewRecord()
        {
            TemperatureSwitchCalibrationItem switchItem = new TemperatureSwitchCalibrationItem();
            switchItem.Points.Add(switchItem.NewPoint(50, "℃"));
            TemperatureCalibrationProfile profile = new TemperatureCalibrationProfile();
            profile.TestItems.Add(switchItem);
            TemperatureSwitchInfo uut = new TemperatureSwitchInfo { Resolution = 0.1 };
            return new JJF1632_2017_TestData(uut, profile, new ObservableCollection<CalibrationItem>());
        }

        [Fact]
        public void TheGapIsJudgedWhenTheSetPointErrorIsNotCalibrated()
        {
            JJF1632_2017_TestData record = NewRecord();
            var item = record.TestItemOfSwitch;
            Assert.Single(item.SetPointDatas);
            // The set-point-error item is checked but marked NotCalibration, and
            // CalculateFinalError must leave that status untouched.
            item.TestItemOfSetPointError.IsCheck = true;
            item.TestItemOfSetPointError.TestItemStatus = CalibrationRecordTestItemStatus.NotCalibration;
            item.TestItemOfDifferentialGap.IsCheck = true;
            // The gap item is InCalibration, so it is the one that gets graded.
            item.TestItemOfDifferentialGap.TestItemStatus = CalibrationRecordTestItemStatus.InCalibration;
            // A gap of 2.2 lies outside ±2, and the point is flagged as failing to match.
            item.SetPointDatas[0].DifferentialGap = 2.2;
            item.SetPointDatas[0].ToleranceOfDifferentialGap = new ToleranceValue { Lower = -2, Upper = 2 };
            item.SetPointDatas[0].IsDifferentialGapPassed = false;

            StringBuilder noPass = new StringBuilder();
            item.CalculateFinalError(noPass);
            Assert.Equal(CalibrationRecordTestItemStatus.NotCalibration, item.TestItemOfSetPointError.TestItemStatus);
            // The failing gap point makes the gap item UnPass and writes text to the builder,
            // although the other item is not calibrated.
            Assert.Equal(CalibrationRecordTestItemStatus.UnPass, item.TestItemOfDifferentialGap.TestItemStatus);
            Assert.NotEqual(0, noPass.Length);
        }

        [Fact]
        public void TheGapIsConvertedAsATemperatureDifference()
        {
            JJF1632_2017_TestData record = NewRecord();
            var point = record.TestItemOfSwitch.SetPointDatas[0];
            // One high and one low switching reading in the first group of the only point.
            point.HighSwitchingValue[0].Value = 50.2;
            point.LowSwitchingValue[0].Value = 48.0;

            // The readings are in ℃ and asked for in K. Converting both temperatures gives 323.35
            // K − 321.15 K, so the 273.15 offset cancels in the difference.
            var groups = record.GetDifferentialGapRepeatabiletyData(50, "℃", "K", 0, record.TestItemOfSwitch);
            // 50.2 ℃ − 48.0 ℃ is a gap of 2.2 K, not 275.35 K.
            Assert.Equal(2.2, groups[0].Datas[0].Value, 6);
        }
    }
}
