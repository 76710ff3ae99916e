using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.Scanner;

namespace Cal2.Device.Interfaces.BarCodeScanner
{
    /// <summary>
    /// 扫描枪
    /// </summary>
    public interface IScanner : IDevice
    {
        /// <summary>
        /// 判断扫描枪是否存在
        /// </summary>
        /// <returns></returns>
        bool IsExist();

        /// <summary>
        /// 扫描到数据
        /// </summary>
        event ScannerDataReceivedHandler OnInstrumentComm;

        /// <summary>
        /// 自动搜索扫描
        /// </summary>
        bool AutoSearchScanner();
    }
}

namespace Cal2.Device.Interfaces
{
    /// <summary>
    /// 扫描到数据并发布
    /// </summary>
    /// <param name="data"></param>
    public delegate void ScannerDataReceivedHandler(BarCodeData data);
}
