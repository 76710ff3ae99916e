using System.Collections.Generic;
using System.Drawing.Printing;

namespace Cal2.LabelComponent.PrintSettings
{
    /// <summary>
    /// 表示打印设置来源。
    /// </summary>
    public enum PrintRangeOption
    {
        /// <summary>
        /// 所有页。
        /// </summary>
        AllPages,

        /// <summary>
        /// 制定页。
        /// </summary>
        SomePages,

        /// <summary>
        /// 奇数页。
        /// </summary>
        OddPages,

        /// <summary>
        /// 偶数页。
        /// </summary>
        EvenPages,
    }

    /// <summary>
    /// 表示获取打印范围的设置。
    /// </summary>
    public interface IPrintSettings : IPrinterSettings, IPageSettings
    {
        /// <summary>
        /// 获取或设置要打印页面的范围模式。
        /// </summary>
        /// <value><see cref="PrintRangeOption"/>之一。默认值为<see cref="PrintRangeOption.AllPages"/>。</value>
        PrintRangeOption PrintRangeOption { get; set; }

        /// <summary>
        /// 获取或设置要打印的页面范围。
        /// </summary>
        /// <value>表示指定页面范围的<see cref="PrintPageRange"/>实例集合。</value>
        List<PrintPageRange> SomePages { get; set; }
    }

    /// <summary>
    /// 表示获取打印机设置。
    /// </summary>
    public interface IPrinterSettings
    {
        /// <summary>
        /// 指定与此<see cref="PrintDocument"/> 关联的打印机设置。
        /// </summary>
        /// <value>一个<see cref="PrinterSettings"/>，指定关联的打印机，以及该打印机上纸张来源、打印到文件、打印机分辨率、双面打印、打印机上可用的纸张规格和界面的属性 。</value>
        PrinterSettings PrinterSettings { get; set; }
    }

    /// <summary>
    /// 表示获取页面设置。
    /// </summary>
    public interface IPageSettings
    {
        /// <summary>
        /// 指定与此<see cref="PrintDocument"/> 关联的页面设置。
        /// </summary>
        /// <value>一个<see cref="PageSettings"/>实例，表示特定于此页的默认页面设置。</value>
        PageSettings PageSettings { get; set; }
    }


}
