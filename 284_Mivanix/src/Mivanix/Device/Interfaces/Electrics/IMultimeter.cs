using System.Collections.Generic;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;

namespace Cal2.Device.Interfaces.Electrics
{
    #region 数字万用表 基于IDevice的接口

    /// <summary>
    /// 万用表 设备接口
    /// </summary>
    [DeviceInterface(2010, "IMultimeter", "Multimeter",
        "LANG_DEVICE_INTERFACES_MULTIMETER",
        200, "Electric Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_ELECTRICS",
        "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_MEASUREMENT," +
        "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIMETER_OTHER",
        new string[]{ "PRESSURE:2000,Multimeter,LANG_SOLUTIONDEVICE_ARGUMENT_MULTIMETER",
                      "TEMPERATURE:2010,Multimeter,LANG_SOLUTIONDEVICE_ARGUMENT_MULTIMETER",
                      "PROCESS: 2025, Multimeter,LANG_SOLUTIONDEVICE_ARGUMENT_MULTIMETER"
                    }
)]
    public interface IMultimeter : ISolutionDevice
    {
        /// <summary>
        /// 获取测量值
        /// </summary>
        /// <returns></returns>
        PhysicalQuantity GetMeasurementValue();

        /// <summary>
        /// 读取开关状态
        /// </summary>
        /// <returns></returns>
        SwitchValue GetSwitchValue();

        /// <summary>
        /// 清空开关记录
        /// </summary>
        /// <returns></returns>
        bool ClearSwitchStatus();

        /// <summary>
        /// 支持的测量档位
        /// </summary>
        List<MeasuringGearBase> SupportMeasureingGearList { get; }

        /// <summary>
        /// 当前的测量挡位
        /// </summary>
        MeasuringGearBase PresentMeasuringGear { get; }

        /// <summary>
        /// 设置测量档位
        /// </summary>
        /// <param name="gear"></param>
        /// <returns></returns>
        bool SetMeasureGear(MeasuringGearBase gear);

        /// <summary>
        /// 设置测量档位--设定SDM档位并明确RTD接线方式
        /// </summary>
        /// <param name="gear"></param>
        /// <param name="wire"></param>
        /// <returns></returns>
        bool SetMeasureGear(MeasuringGearBase gear, RTDWireType wire);
    }

    #endregion 数字万用表 基于IDevice的接口

}
