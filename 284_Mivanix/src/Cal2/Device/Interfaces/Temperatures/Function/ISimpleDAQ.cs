/*
 * Scans the selected channels and returns raw physical quantities keyed by channel number. Start
 * and read take channel numbers as params, and stop ends the scan.
 */
using System.Collections.Generic;

namespace Cal2.Device.Interfaces.Temperatures.Function
{
    /// <summary>
    /// 多功能表模块和数采模块支持的接口，功能就是可以根据传感器返回原始值
    /// </summary>
    public interface ISimpleDAQ
    {
        bool StartSimpleDAQScan(params int[] channels);
        bool StopSimpleDAQScan();
        Dictionary<int, Cal2.MetrologyBase.PhysicalQuantity> GetSimpleDAQMeasureValue(params int[] channels);
    }
}
