using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Cal2.Tests.MetrologyBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The reading-error set points of an aneroid barometer (054's
    /// AneroidBarometerCalibrationProfile.AutoDivideSetPoints), which steps in hPa around 1010 hPa.
    /// With the database tests, as the unit list is shared; it is put back afterwards.
    /// </summary>
    [Collection("ModuleBase")]
    public class AneroidBarometerSetPointTests
    {
        [Fact]
        public void ARangeInKPaIsSteppedAroundTheMiddleInKPa()
        {
            List<Unit> programUnits = Unit.AllUnits;
            Unit pa = MetrologyBaseClassesTests.PressureUnitOf(1, "Pa", "1", null);
            Unit.Initialize(new List<Unit> { pa, MetrologyBaseClassesTests.PressureUnitOf(2, "hPa", "100", pa), MetrologyBaseClassesTests.PressureUnitOf(3, "kPa", "1000", pa) });
            try
            {
                // 80~106 kPa, 5 points: the ends, 1010 hPa, and one 20 hPa (2 kPa) step either side.
                AneroidBarometerCalibrationProfile profile = new AneroidBarometerCalibrationProfile()
                {
                    Range = new PressureRange(80, 106, "kPa"),
                    SetPointNumber = 5,
                };

                double[] points = profile.AutoDivideSetPoints().Select(p => Math.Round(p.SetPoint, 6)).ToArray();

                Assert.Equal(new double[] { 106, 103, 101, 99, 80 }, points);
            }
            finally
            {
                Unit.Initialize(programUnits);
            }
        }
    }
}
