namespace BrasaVo.Common
{
    #region 温度
    /// <summary>
    /// 标准铂电阻 - 高温 - 温度计型别
    /// </summary>
    public enum SPRT_HR_Type
    {
        /// <summary>
        /// A11
        /// </summary>
        A11 = 0,
        /// <summary>
        /// A10
        /// </summary>
        A10 = 1,
        /// <summary>
        /// A9, B9
        /// </summary>
        A9B9 = 2,
        /// <summary>
        /// A8, B8
        /// </summary>
        A8B8 = 3,
        /// <summary>
        /// A7, B7, C7
        /// </summary>
        A7B7C7 = 4,
        /// <summary>
        /// A6, B6, C6, D6, W660_323
        /// </summary>
        A6B6C6D6W660_323 = 5,
    }

    /// <summary>
    /// 标准铂电阻 - 低温 - 温度计型别
    /// </summary>
    public enum SPRT_LR_Type
    {
        /// <summary>
        /// A4B4
        /// </summary>
        A4B4 = 0,
        /// <summary>
        /// A5B5
        /// </summary>
        A5B5 = 1,
    }
    #endregion
}
