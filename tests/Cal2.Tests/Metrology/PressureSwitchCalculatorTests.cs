using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Profiles.Pressures;
using Selbera.ACal.Dto.Reports.Pressures;
using Selbera.ACal.Dto.Data;
using Xunit;

namespace Cal2.Tests.Metrology
{
    /// <summary>
    /// The JJG544-2011 pressure switch data that PressureSwitchCalculator_JJG544_2011 judges.
    /// </summary>
    public class PressureSwitchCalculatorTests
    {
        [Fact]
        public void ControlRangeWithTheLowerLimitNotYetEnteredIsNoPass()
        {
            // 0..1 MPa switch; only the measured upper limit has been entered so far.
            var data = new SwitchPressureTestData_JJG544_2011
            {
                Profile = new PressureSwitchTestProfile { Range = new PhysicalQuantityRange(0, 1, Unit.Parse("MPa")) },
                PressureControlRangeUpper = 0.9,
                ToleranceOfPressureControlRangeLower = 0.1,
                ToleranceOfPressureControlRangeUpper = 0.8,
            };

            Assert.False(data.IsPassPressureControlRange());
            Assert.Equal(TestItemState.NoPass, data.TestItemOfPressureControlRange);
        }
    }
}
