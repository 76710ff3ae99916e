/*
 * Each conversion formula serializes itself into a byte buffer through ToByteArray.
 */
namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 换算属性基接口
    /// </summary>
    public interface IConversionFormula
    {
        byte[] ToByteArray();
    }
}
