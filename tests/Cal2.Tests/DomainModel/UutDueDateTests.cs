using System;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Xunit;

namespace Cal2.Tests.DomainModel
{
    /// <summary>
    /// A UUT on cyclic calibration works out its due date from its calibration date and interval.
    /// </summary>
    public class UutDueDateTests
    {
        [Fact]
        public void MonthlyIntervalFromMonthEndEndsTheDayBeforeTheClampedDate()
        {
            UUT uut = new UUT { IsCycleCal = true, CalIntervalObject = 1 };
            uut.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            uut.CalDateObject = new DateTime(2024, 1, 31);

            Assert.Equal(new DateTime(2024, 2, 28), uut.DueDate);
        }
    }
}
