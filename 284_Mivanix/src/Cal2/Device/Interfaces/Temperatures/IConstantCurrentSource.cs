/*
 * Selects a constant-current source setting by integer index and returns success.
 */
namespace Cal2.Device.Interfaces.Temperatures
{
    public interface IConstantCurrentSource 
    {
        /// <summary>
        /// 测某些热电阻时让恒流源实现需要的电流值
        /// </summary>
        bool SetConstantCurrentSource(int index);
    }
}
