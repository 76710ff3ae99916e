namespace BrasaVo.Common
{
    #region 温度
    /// <summary>
    /// 温度计 - 显示调节仪 - 仪表类别
    /// </summary>
    public enum TemperatureIndicationControllerSubType
    {
        /// <summary>
        /// 指针显示
        /// </summary>
        Dial_Indicator = 0,
        /// <summary>
        /// 指针显示，输出控制
        /// </summary>
        Dial_Indicator_Controller = 1,
        /// <summary>
        /// 指针型 控制
        /// </summary>
        Dial_Controller = 2,

        /// <summary>
        /// 数字显示
        /// </summary>
        Digital_Indicator = 3,
        /// <summary>
        /// 数字显示，输出控制
        /// </summary>
        Digital_Indicator_Controller = 4,
        /// <summary>
        /// 数字型 控制
        /// </summary>
        Digital_Controller = 5,
    } 
    #endregion
}
