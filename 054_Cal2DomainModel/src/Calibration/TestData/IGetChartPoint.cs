/*
 * Contract for turning a test data object into a collection of chart points.
 */
using System.Collections.ObjectModel;
using Cal2Chart.Helper;

namespace Cal2.DomainModel.Calibration.TestData
{
    public interface IGetChartPoint
    {
        ObservableCollection<ChartPoint> GetChartPointList(TestDataBase Data);
    }
}
