namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    /// <summary>
    /// Temperature is 0 and Humidity is 1; the explicit values keep stored point types stable.
    /// </summary>
    public enum FieldModelPointType

    {
        /// <summary>
        /// 温度
        /// </summary>
        Temperature = 0,

        /// <summary>
        /// 湿度
        /// </summary>
        Humidity = 1,
    }
}
