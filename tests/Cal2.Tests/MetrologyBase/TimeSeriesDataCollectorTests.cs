using System;
using Cal2.MetrologyBase;
using Xunit;

namespace Cal2.Tests.MetrologyBase
{
    /// <summary>
    /// The time-window collector of Cal2.MetrologyBase (330): a sample that comes more than the
    /// window after the one before it starts the statistics afresh.
    /// </summary>
    public class TimeSeriesDataCollectorTests
    {
        [Fact]
        public void EachLongGapStartsTheStatisticsAfresh()
        {
            var collector = new TimeSeriesDataCollector(TimeSpan.FromSeconds(10));
            DateTime start = new DateTime(2024, 1, 1, 8, 0, 0);

            collector.Add(1, start);
            collector.Add(2, start.AddSeconds(20));
            collector.Add(3, start.AddSeconds(40));

            Assert.Equal(1, collector.DataList.Count);
            Assert.Equal(3, collector.Min);
            Assert.Equal(3, collector.Average);
        }
    }
}
