namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// Stored as a byte; the letter names follow the commented positions, from reference point A
    /// through the measured value H.
    /// </summary>
    public enum ThermostaticBathUniformityTestPoint : byte
    {
        /// <summary>
        /// 参考点
        /// </summary>
        A = 0,

        /// <summary>
        /// 上
        /// </summary>
        B = 1,
        /// <summary>
        /// 下
        /// </summary>
        C = 2,
        /// <summary>
        /// 左
        /// </summary>
        D = 3,
        /// <summary>
        /// 右
        /// </summary>
        E = 4,
        /// <summary>
        /// 重复
        /// </summary>
        F = 5,
        /// <summary>
        /// 参考点温度值
        /// </summary>
        G = 6,
        /// <summary>
        ///  被检点温度值
        /// </summary>
        H = 7,
        /// <summary>Same as <see cref="E"/>.</summary>
        BBBM = E,
    }
}
