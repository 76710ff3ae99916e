/*
 * Holds one sample of a 2D waveform chart: a Y value, an absolute time and a time span for the X
 * axis, plus a name. It copies the three value properties to and from a PointData for export and
 * import, and Name stays out of that round trip.
 */
using Cal2.DynamicDataDisplay.Cal2Chart2D.ElementData;
using Cal2.DynamicDataDisplay.Interfaces;
using System;
using System.Windows;

namespace Cal2.DynamicDataDisplay.Cal2Chart2D.Point
{
    /// <summary>
    /// 2D波形图 Point
    /// </summary>
    public class Cal2Chart2DPoint : IChartPoint, IDataExportable
    {
       
        #region Properity

        /// <summary>
        /// Y轴的值
        /// </summary>
        public double YValue
        {
            get;
            set;
        }

        /// <summary>
        /// X轴时间类型
        /// </summary>
        public DateTime TimeAt
        {
            get;
            set;
        }

        /// <summary>
        /// X轴时间间隔类型
        /// </summary>
        public TimeSpan TimeLong
        {
            get;
            set;
        }

        /// <summary>
        /// 名称（用于生成子图的名称，也用于自动导出X轴的值）
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        #endregion

        #region IDataExportable 接口实现

        /// <summary>
        /// IDataExportable 接口实现
        /// </summary>
        /// <returns></returns>
        public IChartElementData ExportData()
        {
            // Each call builds a fresh PointData, so later changes to this point do not reach data
            // already exported; Name is not copied.
            PointData pointData = new PointData();
            pointData.YValue = this.YValue;
            pointData.TimeAt = this.TimeAt;
            pointData.TimeLong = this.TimeLong;
            return pointData;
        }

        /// <summary>
        /// IDataExportable 接口实现
        /// </summary>
        /// <param name="chartElementData"></param>
        public void ImportData(IChartElementData chartElementData)
        {
            PointData pointData = chartElementData as PointData;
            // Null, or any element data that is not a PointData, is ignored and leaves every
            // property as it was.
            if (pointData != null)
            {
                this.YValue = pointData.YValue;
                this.TimeAt = pointData.TimeAt;
                this.TimeLong = pointData.TimeLong;
            }
        }

        #endregion
    }
}
