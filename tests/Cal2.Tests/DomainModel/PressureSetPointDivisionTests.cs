using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The set points a pressure test program generates from the profile's range and point counts
    /// (054's PressureCalibrationProfile.AutoDivideSetPoints, as the dial gauge programs call it).
    /// </summary>
    public class PressureSetPointDivisionTests
    {
        [Fact]
        public void ACompoundRangeIsDividedOneWayThroughZero()
        {
            // -100~10 kPa: 5 points on the vacuum side, 5 on the pressure side, zero once.
            PressureCalibrationProfile profile = new PressureCalibrationProfile()
            {
                Range = new PressureRange(-100, 10, "kPa"),
                DivisionMethod = CalibrationPointDivisionMethod.OneWay,
                NegativeSetPointNumber = 5,
                SetPointNumber = 5,
            };

            double[] points = profile.AutoDivideSetPoints().Select(p => p.SetPoint).ToArray();

            Assert.Equal(new[] { -100, -75, -50, -25, 0, 2.5, 5, 7.5, 10 }, points);
            Assert.Equal(points, profile.TestProgramPoints.Select(p => p.SetPoint).ToArray());
        }
    }
}
