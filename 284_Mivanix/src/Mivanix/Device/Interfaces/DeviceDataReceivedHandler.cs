using System.Collections.Generic;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase.MeasureValue;

namespace Cal2.Device.Interfaces
{
    /// <summary>
    /// 接收实时数据回调
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="mData"></param>
    public delegate void DeviceDataReceivedHandler(ISolutionDevice sender, List<MeasureValueBase> mData);

    /// <summary>
    /// 在线状态变化
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="state"></param>
    public delegate void OnlineChangedHandle(object sender, bool state);
}
