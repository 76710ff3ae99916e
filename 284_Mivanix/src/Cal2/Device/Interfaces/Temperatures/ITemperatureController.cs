/*
 * Declares the core contract for temperature controllers. It covers rated and set-point ranges,
 * capability flags, display-decimal settings, switching to measure mode, writing and reading the
 * setpoint, and reading the process temperature with its state. The two using aliases pin
 * ControllingTemperatureState and TemperatureControllerProcessValue to the
 * Cal2.MetrologyBase.Temperatures types, so those names resolve there even though
 * Selbera.Comm.Data.Common is also imported.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Comm.Data.Common;
using ControllingTemperatureState = Cal2.MetrologyBase.Temperatures.ControllingTemperatureState;
using TemperatureControllerProcessValue = Cal2.MetrologyBase.Temperatures.TemperatureControllerProcessValue;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Registers the contract through DeviceInterface with indicator keys for control stability and
    /// accuracy, plus a solution-device argument string for a temperature controller.
    /// </summary>
    [DeviceInterface(4000, "ITemperatureController", "TemperatureController", "LANG_DEVICE_INTERFACES_TEMPERATURECONTROLLER",
     300, "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES",
     "LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_CONTROLSTABILITY,LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_ACCURACY"
      , "TEMPERATURE:4000,Temperature Controller,LANG_SOLUTIONDEVICE_ARGUMENT_TEMPERATURECONTROLLER")]
    public interface ITemperatureController
    {

        /// <summary>
        /// 温控器的指标中明确定义的控制范围
        /// V1.7.3之前，这个属性是从扩展属性中获取
        /// </summary>
        TemperatureRange RatedControlRange { get;}


        /// <summary>
        /// SetPointRange is separate from RatedControlRange, so the range that can be set may
        /// differ from the rated control range.
        /// </summary>
        TemperatureRange SetPointRange { get; }

        /// <summary>
        /// 是否支持设置控温特性
        /// A11设置的时候需要用到这个参数
        /// </summary>
        bool SupportSetControlRate { get; }


        /// <summary>
        /// Capability flag that callers can check before relying on control-status reads.
        /// </summary>
        bool SupportReadControlStatus { get; }

        /// <summary>
        /// Paired with CanWriteControllingTemperature: supporting external control for reading does
        /// not mean that settings can be written through SetControllingTemperatureSettings.
        /// </summary>
        bool SupportExternalControlTemperature { get; }

        /// <summary>
        /// 因为数采和BC2039，Fluke1620都能作为外控设备，
        /// 但是守蒂702A1（可控软件该设备可能无此功能）不支持写入设备，但支持读数，
        /// 只有在外控设备时，SupportExternalControlTemperature和CanWriteControllingTemperature才为true
        /// 具体实现时，表示写入的参数（与SupportExternalDevice结合使用）必须存在与ControllingTemperatureSettings中
        /// 而具体的读取包括读取其他不需要写设置的参数由直接由设备驱动的相应接口实现即可。
        /// </summary>
        bool CanWriteControllingTemperature { get; }

        /// <summary>        
        ///  A11中直接调用该方法设置外部控温属性，不走绑队指令
        /// </summary>
        bool SetControllingTemperatureSettings(ControllingTemperatureSettings settings);

        /// <summary>
        /// 设定、获取设备支持最大温度显示小数点位数
        /// </summary>
        int MaxDisplayDecimals { get; }

        /// <summary>
        /// 设备默认使用温度显示位数
        /// </summary>
        int DefaultDisplayDecimals { get; }

        /// <summary>
        /// 以小数点位数设置设备温度显示值
        /// </summary>
        /// <param name="decimals">小数位数</param>
        /// <returns>设置成功返回true，反之false</returns>
        bool SetDisplayDecimals(int decimals);

        /// <summary>
        /// 是否为控温模式
        /// </summary>
        bool IsSupplyControlMode(ControllingTemperatureState state);

        /// <summary>
        /// 控温仪表进入测量模式
        /// </summary>
        bool SetMeasureMode();

        /// <summary>
        /// 设置控温温度
        /// </summary>
        /// <param name="t">目标温度点</param>
        bool SetTargetTemperature(Temperature t);

        /// <summary>
        /// 读取设定温度
        /// </summary>
        /// <returns>温度点</returns>
        Temperature GetCurrentSetTemperature();

        /// <summary>
        /// 获取当前正在过程中的温度
        /// </summary>
        /// <returns>带状态的过程温度</returns>
        TemperatureControllerProcessValue GetProcessTemperature();
    }
}
