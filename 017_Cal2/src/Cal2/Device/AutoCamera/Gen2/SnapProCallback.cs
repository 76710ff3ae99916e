using System.Windows.Controls;
using Cal2.Device.Interfaces;

namespace Cal2.Device.AutoCamera.Gen2
{
    /// <summary>
    /// 扫描过程中的回掉函数
    /// </summary>
    /// <param name="pInfo">输入信息，内部包含回掉的传递指针</param>
    /// <returns>返回信息
    ///         0   Snap完成，结束回调
    ///        -1   Snap还没有结束
    ///        -2   Snap由于异常原因结束
    /// </returns>
    public unsafe delegate int SnapProCallback(U2D_SNAP_INFO* pInfo);
}
