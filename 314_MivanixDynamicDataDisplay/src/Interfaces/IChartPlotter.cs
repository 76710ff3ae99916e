namespace Cal2.DynamicDataDisplay.Interfaces
{
    /// <summary>
    /// 绘图器接口；
    /// </summary>
    public interface IChartPlotter
    {
        /// <summary>
        /// 获取或设置自动拖拽功能；
        /// 当绘图器自动拖拽功能启用时，可以自动的随数据增长向边上拖拽；
        /// </summary>
        bool IsAutoTrace { get; set; }

        /// <summary>
        /// 是否可见游标坐标；
        /// </summary>
        bool IsCursorCoordinateVisible { get; set; }

        /// <summary>
        /// 线集合；
        /// </summary>
        IChartLineCollection<IChartLine<IChartPoint>> PlotterLines { get; }
    }
}
