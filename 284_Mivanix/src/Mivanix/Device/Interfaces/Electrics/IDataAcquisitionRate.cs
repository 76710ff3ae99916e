using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// 设定SDMM的数据采集频度
    /// 1/NPLC 1/Aperture  数据区别
    /// 有1.12mS   11mS      13mS    -Slow
    /// 无1.07mS   10.85mS   12.86mS -Slow
    /// </summary>
    public interface IDataAcquisitionRate
    {
        /// <summary>
        /// SetPresentRate expects one of ConfigurableRates. GetIntegrationTimeMilliseconds reports
        /// the integration time in milliseconds for the present rate.
        /// </summary>
        List<DataAcquisitionRate> ConfigurableRates { get; }
        DataAcquisitionRate PresentDataAcquisitionRate { get; }
        void SetPresentRate(DataAcquisitionRate rate);
        int GetIntegrationTimeMilliseconds();
    }

}
