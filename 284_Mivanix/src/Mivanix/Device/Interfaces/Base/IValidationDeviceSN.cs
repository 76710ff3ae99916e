using Cal2.Device.Base.Attributes;

namespace Cal2.Device.Interfaces.Base
{
    /// <summary>
    /// 验证设备的编号是否正确
    /// </summary>
    public interface IValidationDeviceSN
    {
        #region 验证设备序列号的正确性 ValidateDeviceSN

        /// <summary>
        /// 验证设备的编号是否可使用
        /// </summary>
        /// <param name="deviceSN"></param>
        /// <returns>True 可使用 False表示设备序列号不可使用</returns>
        bool ValidateDeviceSN(string deviceSN);

        #endregion
    }
}
