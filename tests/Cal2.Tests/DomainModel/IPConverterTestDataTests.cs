using System.Collections.Generic;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Tests.MetrologyBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The record of an electro-pneumatic (I/P) converter under JJG 23-1989 (054), graded from the
    /// up and down readings entered at each point. With the database tests, as the unit list is
    /// shared; it is put back afterwards.
    /// </summary>
    [Collection("ModuleBase")]
    public class IPConverterTestDataTests
    {
        [Fact]
        public void APointWithoutItsDownReadingIsNotGradedWhenHysteresisIsOff()
        {
            // 4~20 mA in, 20~100 kPa out at 0.5 %: 12 mA should give 60 kPa, 0.4 kPa allowed.
            List<Unit> programUnits = Unit.AllUnits;
            Unit pa = MetrologyBaseClassesTests.PressureUnitOf(1, "Pa", "1", null);
            Unit.Initialize(new List<Unit> { pa, MetrologyBaseClassesTests.PressureUnitOf(2, "kPa", "1000", pa) });
            try
            {
                if (GlobalParam.Instance.IPConverters == null)
                    GlobalParam.Instance.IPConverters = new IPConvertersCalibrationSetting();
                IPConvertersInfo uut = new IPConvertersInfo
                {
                    TransferFunction = TransferFunction.Linear,
                    InputSignal = new Signal { LRV = 4, URV = 20, Unit = "mA" },
                    OutputSignal = new PressureRange(20, 100, "kPa"),
                    Range = new PressureRange(20, 100, "kPa"),
                    Accuracy = new PressureAccuracy { Type = AccuracyType.FullSpan, FSPercent = 0.5 },
                    Resolution = 0.01
                };
                PressureCalibrationProfile profile = new PressureCalibrationProfile { Cycles = 1 };
                profile.Points.Add(new CalibrationPointInfo(12, "mA"));
                JJG23_1989_TestData record = new JJG23_1989_TestData(uut, profile, null);
                record.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;

                // Only the up stroke is entered; the down reference and reading stay empty.
                record.PressureData[0].AscRefValue = 12;
                record.PressureData[0].AscUUTValue = 60.1;
                record.Calculate();

                Assert.Equal(CalibrationRecordTestItemStatus.InCalibration, record.TestItemOfReadingError);
                Assert.Equal(CalibrationRecordTestItemStatus.UnPass, record.TestResult);
            }
            finally
            {
                Unit.Initialize(programUnits);
            }
        }
    }
}
