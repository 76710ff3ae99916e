using System;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    /// <summary>
    /// Outcome of a set-point calibration run; None means no outcome has been set.
    /// </summary>
    public enum SetPointCalibrationReturnType
    {
        None,
        /// <summary>
        /// 异常
        /// </summary>
        Exception,
        /// <summary>
        /// 保存结束
        /// </summary>
        Save,
        /// <summary>
        /// 重做
        /// </summary>
        Redo,
        /// <summary>
        /// 停止
        /// </summary>
        Stop,
        /// <summary>
        /// The point needs to be tested again.
        /// </summary>
        NeedRetest,
        /// <summary>
        /// No request; keep waiting.
        /// </summary>
        NoRequestContinueWaiting,
    }
    /// <summary>
    /// 校准流程
    /// </summary>
    public enum SetPointCalibrateProcess
    {
        
        /// <summary>
        /// Steps of the set-point calibration flow.
        /// </summary>
        Initialize,
        /// <summary>
        /// 设置温度
        /// </summary>
        SetTemperature,
        /// <summary>
        /// 设置后延时
        /// </summary>
        DelayAfterSetTemperature,
        /// <summary>
        /// 校准前温度波动范围
        /// </summary>
        BeforeCalFluctuationLimits,
        /// <summary>
        /// 判断控温偏差合格
        /// </summary>
        JudgeControlDeviation,
        /// <summary>
        /// 过温后二次控温
        /// </summary>
        SecondControlTemperature,
        /// <summary>
        /// 保温时间
        /// </summary>
        HeatPreservationTime,
        /// <summary>
        /// 采集数据
        /// </summary>
        CollectingData,
        /// <summary>
        /// 保存数据
        /// </summary>
        SaveData,
        /// <summary>
        /// 采集结束
        /// </summary>
        Over,
        /// <summary>
        /// 开启后强制采集数据
        /// </summary>
        ForceCollectingData,
        /// <summary>
        /// 降温结束后强制采集数据
        /// </summary>
        CollectingCoolEnd,
        /// <summary>
        /// 过温
        /// </summary>
        OverTemperature,
        /// <summary>
        /// 过温后判断时间
        /// </summary>
        OverTemperatureDurationTimne,
        /// <summary>
        /// 强制开启后强制跳过过温
        /// </summary>
        ForceSkipOverTemperature,
        /// <summary>
        /// 捕获开关阀序
        /// </summary>
        CapturingSwitchAction,
        /// <summary>
        /// 强制降温后强制跳过等待降温结束
        /// </summary>
        ForceSkipCooling,
        /// <summary>
        /// 温场扰动
        /// </summary>
        IsTemperatureControllerSeized,
        /// <summary>
        /// Stop collecting data.
        /// </summary>
        StopCollectingData,
        /// <summary>
        /// 强制采集被检设备数据
        /// </summary>
        ForceCollectingDUTData,
        /// <summary>
        /// 反恒温控温合格后采集数据判稳
        /// </summary>
        JudgingStableBeforeCollectingData,
        /// <summary>
        /// After the displacement has been raised.
        /// </summary>
        AfterTheDisplacementRaised,
        /// <summary>
        /// Showing the balance data.
        /// </summary>
        BalanceDisplayData,
        /// <summary>
        /// Calibrating.
        /// </summary>
        Calibrating,
        /// <summary>
        /// Calibration completed.
        /// </summary>
        CalibratingCompleted,
        /// <summary>
        /// Checking the result.
        /// </summary>
        CheckResult,
        /// <summary>
        /// Controlling the temperature.
        /// </summary>
        ControllingTemperature,
        /// <summary>
        /// Cooling to the target temperature.
        /// </summary>
        CoolTargetTemperature,
        /// <summary>
        /// Cooling.
        /// </summary>
        CoolingTask,
        /// <summary>
        /// Collecting data.
        /// </summary>
        DataCollect,
        /// <summary>
        /// Data collection over.
        /// </summary>
        DataCollectOver,
        /// <summary>
        /// Collecting the DUT data.
        /// </summary>
        DutCollectDataActive,
        /// <summary>
        /// Correcting the error datum.
        /// </summary>
        HealingErrorDatum,
        /// <summary>
        /// Normal stop.
        /// </summary>
        NormalStop,
        /// <summary>
        /// Handling an over-temperature.
        /// </summary>
        OverTemperatureTask,
        /// <summary>
        /// Heated up to temperature after power-on.
        /// </summary>
        PowerOnProgressTempAch,
        /// <summary>
        /// Asking for a manual reset.
        /// </summary>
        ShowInfoForManualReset,
        /// <summary>
        /// Starting the heating source.
        /// </summary>
        StartUpHeatingSource,
        /// <summary>
        /// Collecting the standard data.
        /// </summary>
        StdCollectDataActive,
        /// <summary>
        /// Collecting after the adjustment of the first stroke.
        /// </summary>
        Stroke1Adjust2Collect,
        /// <summary>
        /// Collecting after the adjustment of the second stroke.
        /// </summary>
        Stroke2Adjust3Collect,
        /// <summary>
        /// Temperature control settling.
        /// </summary>
        TemperatureControlValing,
        /// <summary>
        /// Waiting at the test point.
        /// </summary>
        TestPoint_Wait,
        /// <summary>
        /// Thermal simulation collecting.
        /// </summary>
        ThermalSimulationCollecting,
        /// <summary>
        /// Undoing the deflection.
        /// </summary>
        Undeflection,
        /// <summary>
        /// Uniformity test.
        /// </summary>
        UniformityTest,
        /// <summary>
        /// Stopped by the user.
        /// </summary>
        UserStop,
        /// <summary>
        /// Waiting for the pre-test.
        /// </summary>
        WaitingPreTest,
        /// <summary>
        /// Waiting for a process event.
        /// </summary>
        WaitingProcessEvent,
    }
}
