using Cal2.MetrologyBase;


namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// The initial mode is recorded first so RestorePressureModuleMode can put the module back
    /// after switching.
    /// </summary>
    public interface ISwitchPressureModule
    {
        /// <summary>
        /// 对压力模块进行相关的初始化
        /// 1. 记录下压力模块最初使用的模式
        /// </summary>
        bool InitialPressureModuleMode();


        /// <summary>
        /// 判断当前模块是否包含有低压模块
        /// </summary>
        bool IsLowerPressureModuleExist();


        /// <summary>
        /// 切换压力模块到低压模式
        /// </summary>
        bool SwitchToLowerPressureModule();


        /// <summary>
        /// 切换压力模块到高压模式
        /// </summary>
        bool SwitchToHighPressureModule();


        /// <summary>
        /// 恢复压力模块的模式
        /// </summary>
        bool RestorePressureModuleMode();
    }
}
