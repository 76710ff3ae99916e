namespace Cal2.DomainModel.Calibration.UUTInfo.Thermohygrometer.Domain
{
    /// <summary>
    /// 温湿度输入类型
    /// </summary>
    public enum ThermohygroInputType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = -999,
        /// <summary>
        /// 温度
        /// </summary>
        T = 0,
        /// <summary>
        /// 湿度
        /// </summary>
        H = 1
    }
}
