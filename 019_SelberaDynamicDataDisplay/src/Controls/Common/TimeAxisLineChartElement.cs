using Selbera.DynamicDataDisplay.Controls.Charts;
using Selbera.DynamicDataDisplay.Controls.Interfaces;

namespace Selbera.DynamicDataDisplay.Controls.Common
{
    /// <summary>
    /// 可以包装的泛型类，包装一个类型对象，并且类型约束 TimeAxisLineChart 元素类型。
    /// <para />
    /// 用于实现包装泛型列表对象功能
    /// </summary>
    /// <typeparam name="T">TimeAxisLineChart 元素类型，必须实现 IDataExportable 接口</typeparam>
    public class TimeAxisLineChartElement<T> : INameable, IChartPlotterElement, IDataExportable where T : IDataExportable, new()
    {
        #region TimeAxisLineChart 元素接口相关

        /// <summary>
        /// Holds the plotter only when it is a TimeAxisLineChart; it stays null before attaching
        /// and after detaching.
        /// </summary>
        private TimeAxisLineChart _ChartPlotter =null;

        /// <summary>
        /// 构造泛型类的实例
        /// </summary>
        public TimeAxisLineChartElement() : this(null, new T())
        {
        }
        /// <summary>
        /// 构造泛型类的实例
        /// </summary>
        /// <param name="name">可由用户指定的名称</param>
        /// <param name="element">包装的 TimeAxisLineChart 元素对象</param>
        public TimeAxisLineChartElement(string name, T element)
        {
            // Name may be null, as it is from the parameterless constructor; collections that look
            // up elements by name compare against it as is.
            Name = name;
            Element = element;
        }

        /// <summary>
        /// 获取或设置包装的 TimeAxisLineChart 元素对象
        /// </summary>
        public T Element { get; set; }

        /// <summary>
        /// 可由用户指定的名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 显示可由用户指定的名称
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A null Name or Element is formatted as an empty string, so a new wrapper with no
            // name shows as "(,<element text>)".
            return string.Format("({0},{1})",Name,Element);
        }

        /// <summary>
        /// 附加的 TimeAxisLineChart 对象，为空可忽略连接绘图器属性
        /// </summary>
        public IChartPlotter ChartPlotter { get { return _ChartPlotter;  } }

        /// <summary>
        /// 连接绘图器时会调用此方法
        /// </summary>
        public void OnChartPlotterAttached(IChartPlotter chartPlotter)
        {
            // Any other IChartPlotter implementation is stored as null, so ChartPlotter reports no
            // attachment in that case.
            _ChartPlotter = chartPlotter as TimeAxisLineChart;
        }

        /// <summary>
        /// 断开连接绘图器时会调用此方法
        /// </summary>
        public void OnChartPlotterDetaching(IChartPlotter chartPlotter)
        {
            _ChartPlotter = null;
        }

        /// <summary>
        /// 导出数据包，导出执行程序会调用此方法，并生成以 Name 名称为执行段的配置文件
        /// </summary>
        public IChartElementData ExportData()
        {
            // Always returns null; callers must accept a null data package.
            return null;
        }

        /// <summary>
        /// 导入数据包，导入执行程序会调用此方法，并传入以 Name 名称为执行段的配置文件
        /// </summary>
        public void ImportData(IChartElementData chartElementData)
        {
        }

        #endregion
    }
}
