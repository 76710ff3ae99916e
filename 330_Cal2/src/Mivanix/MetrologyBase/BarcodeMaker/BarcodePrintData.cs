namespace Cal2.MetrologyBase.BarcodeMaker
{
    using System.Collections.Generic;
    using Cal2.LabelComponent.PrintSettings;
    using Cal2.MetrologyBase;
    using Cal2.MetrologyBase.Scanner;
    using Selbera.Domain;

    /// <summary>
    /// 打印条码数据
    /// </summary>
    public class BarCodePrintData
    {
        /// <summary>
        /// 条码类型
        /// </summary>
        public ScannerDataType DataType { get; set; }
        /// <summary>
        /// 制造商
        /// </summary>
        public MakerType MakerType { get; set; }
        /// <summary>
        /// 信息字符串
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// 二维码字符串
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 打印缺省值
        /// 按顺序为：
        /// 1，量程下限，2，量程，3，准确度
        /// </summary>
        public int[] DataPos { get; set; }


        /// <summary>
        /// 条码数据
        /// </summary>
        public List<Dictionary<string, string>> BarcodeData { get; set; }
    }
}
