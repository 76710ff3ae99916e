using Cal2.DomainModel.Calibration.Profiles;
using Cal2.MetrologyBase;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// The slow-rate target a pressure switch program sets before a set point
    /// (054's PressureSwitchSignalStrokeHelper).
    /// </summary>
    public class PressureSwitchSlewTargetTests
    {
        [Fact]
        public void AFallingStrokeTargetNearTheTopStaysInTheRange()
        {
            // 0~100 kPa, falling stroke, set point 98: the start 98 + 5 is held to 100.
            var stroke = new PressureSwitchTestStroke { Stroke = TestStroke.Desc, Sign = -1 };
            Pressure target;

            new PressureSwitchSignalStrokeHelper().TryGetSlewRateLowNearPressure(out target, stroke, 98, 5, new PressureRange(0, 100, "kPa") { Unit = new Unit { Name = "kPa" } });

            Assert.Equal(100, target.P);
        }
    }
}
