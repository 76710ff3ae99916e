/*
 * Holds command info as a byte array that can be auto-matched, with status text returned through
 * an out parameter, or initialized from given bytes.
 */
namespace Cal2.Device.Interfaces.Temperatures.SolutionDevice
{
    /// <summary>
    /// 自动匹配设备型号的接口
    /// 目前新增的设备均不使用该接口
    /// </summary>
    public interface IAdaptiveCommandDevice
    {
        byte[] CommandInfo { get; set; }

        byte[] AutoMatchCommandInfo(out string adaptiveCommandStatus);

        bool InitializeCommandInfo(byte[] commandInfo);
    }
}
