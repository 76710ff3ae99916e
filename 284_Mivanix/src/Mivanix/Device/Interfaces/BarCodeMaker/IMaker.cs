using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.BarcodeMaker;

namespace Cal2.Device.Interfaces.BarCodeMaker
{
    /// <summary>
    /// 打印机
    /// </summary>
    public interface IMaker : IDevice
    {
        /// <summary>
        /// 判断打印机是否存在
        /// </summary>
        /// <returns></returns>
        bool IsExist();

        /// <summary>
        /// 打印条码
        /// </summary>
        /// <param name="printData">打印的数据</param>
        /// <returns></returns>
        bool Print(BarCodePrintData printData);

        /// <summary>
        /// 打印机配置
        /// </summary>
        object Config { get; set; }

        /// <summary>
        /// 数据初始化事件
        /// </summary>
        event ScannerDataReceivedHandler OnInstrumentComm;

        /// <summary>
        /// 自动搜索打印机
        /// </summary>
        /// <returns></returns>
        bool AutoSearchMaker();

      
    }
}
