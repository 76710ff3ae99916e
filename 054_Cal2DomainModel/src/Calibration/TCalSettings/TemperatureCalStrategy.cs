namespace Cal2.DomainModel.Calibration.TCalSettings
{
    /// <summary>
    /// 温度校准策略里保存数据方式为“倒计时”方式时的校准阶段.
    /// </summary>
    public enum TemperatureCalStrategyStage
    {
        /// <summary>
        /// 开始.
        /// </summary>
        Start,
        /// <summary>
        /// 温度控制中.
        /// </summary>
        TemperatureControlling,
        /// <summary>
        /// 温场环境稳定性符合要求.
        /// </summary>
        TemperatureFieldStability,
        /// <summary>
        /// 采集数据.
        /// </summary>
        CollectingData,
        /// <summary>
        /// 自动退出.
        /// </summary>
        Finished
    }

    /// <summary>
    /// 保存数据的方法.
    /// </summary>
    public enum TemperatureCalStrategySaveDataMethod
    {
        /// <summary>
        /// 倒计时.
        /// </summary>
        Countdown,

        /// <summary>
        /// 立即自动保存.
        /// </summary>
        Directly,

        /// <summary>
        /// 手动保存.
        /// </summary>
        Manually,

        /// <summary>
        /// 温度不在不确定度范围内时手动保存.
        /// </summary>
        ValidateIncompleteDataManually,

        /// <summary>
        /// 测量结果误差超差时手动保存.
        /// </summary>
        ValidateUnqualifiedManually
    }

    /// <summary>
    /// 保存数据完成后操作。
    /// </summary>
    public enum TemperatureCalStrategyOperationAfterTestFinished
    {
        /// <summary>
        /// 停止.
        /// </summary>
        Stop,

        /// <summary>
        /// 保持稳定.
        /// </summary>
        KeepStability,
        /// <summary>
        /// 校准下一温度点.
        /// </summary>
        SetTargetTemperature        
    }
}
