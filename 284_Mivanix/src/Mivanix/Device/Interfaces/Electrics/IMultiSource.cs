using System.Collections.Generic;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// Group 200 (electrics). It appears in both the PROCESS and ELECTRICAL solution templates at
    /// index 2005.
    /// </summary>
    [DeviceInterface(2005, "IMultiSource", "MultiSource",
    "LANG_DEVICE_INTERFACES_MULTISOURCE",
    200, "Electric Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_ELECTRICS",
    "LANG_LABDEVICE_TECHNICALINDICATOR_RANGE," +
    "LANG_LABDEVICE_TECHNICALINDICATOR_ACCURACY",
    new string[] {"PROCESS:2005,Multifunction calibrator,LANG_SOLUTIONDEVICE_ARGUMENT_MULTISOURCE",
                  "ELECTRICAL:2005,Multifunction calibrator,LANG_SOLUTIONDEVICE_ARGUMENT_MULTISOURCE"
                 }
    )]
    public interface IMultiSource:ISolutionDevice
    {
        /// <summary>
        /// 当前设备支持的输出模式
        /// </summary>
        List<SourceType> SupportSourceTypes { get; }

        /// <summary>
        /// 当前输出模式
        /// </summary>
        SourceType CurrentSourceType { get; }

        /// <summary>
        /// 判断源表是否支持输出模式类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool IsContainSourceType(SourceType type);

        /// <summary>
        /// 设置输出模式
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool SetSourceType(SourceType type);

        /// <summary>
        /// 设置输出值
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        bool SetSourceValue(PhysicalQuantity source);

        /// <summary>
        /// 设置输出值，包括频率
        /// </summary>
        /// <param name="source">输出值</param>
        /// <param name="frequency">频率值</param>
        /// <returns></returns>
        bool SetSourceValue(PhysicalQuantity source, PhysicalQuantity frequency);

        /// <summary>
        /// 获取控制源表输出值
        /// </summary>
        /// <returns></returns>
        PhysicalQuantity GetSourceValue();

        /// <summary>
        /// 热电偶电势， TC简化， 返回TMA88有6个输入端口
        /// 使用实例  1 选择热电偶 2 N  3 两点30°C ， 一点自己设定，一点是25°C
        ///  获得6个电势值列表最检方a = GetSourceValues 
        /// 获取具体热电偶的电势c = a[1] + a[2]-a[3]
        /// </summary>
        /// <returns></returns>
        List<PhysicalQuantity> GetSourceValues();

        /// <summary>
        /// 是否支持STANDBY模式下的控制的输出
        /// </summary>
        bool SupportStandbyFunction { get; }
        /// <summary>
        /// 控制切换到STANDBY模式
        /// </summary>
        /// <returns></returns>
        bool Standby();
   }
}
