namespace Cal2.MetrologyBase.BarcodeMaker
{
    using System.Collections.Generic;
    using Cal2.LabelComponent.PrintSettings;
    using Selbera.Domain;

    /// <summary>
    /// 条码打印工作
    /// </summary>
    public class LabelPrintJob<T> : BarCodePrintData
    {
        /// <summary>
        /// 标签打印环境设置
        /// </summary>
        public IPrintSettings PrintSettings { get; set; }

        /// <summary>
        /// 标签数据
        /// </summary>
        public IEnumerable<T> LabelDataSources { get; set; }
    }
}
