namespace Cal2.DynamicDataDisplay.Interfaces
{
    /// <summary>
    /// 可导出数据的元素；
    /// </summary>
    public interface IDataExportable
    {
        /// <summary>
        /// 导出数据；
        /// </summary>
        IChartElementData ExportData();

        /// <summary>
        /// 导入数据；
        /// </summary>
        void ImportData(IChartElementData chartElementData);
    }
}
