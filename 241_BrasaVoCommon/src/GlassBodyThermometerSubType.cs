namespace BrasaVo.Common
{
    /// <summary>
    /// 温度计 - 玻璃体温计 - 仪表类别
    /// </summary>
    public enum GlassBodyThermometerSubType
    {
        /// <summary>
        /// 成人体温计
        /// </summary>
        Adult = 0,
        /// <summary>
        /// 婴儿体温计
        /// </summary>
        Infant = 1,
        /// <summary>
        /// 兽用体温计 
        /// </summary>
        Veterinary = 2,
    }
}
