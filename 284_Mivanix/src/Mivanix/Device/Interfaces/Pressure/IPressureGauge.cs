/*
 * Pressure gauge contract as a solution device: choose a channel, read pressure, range and
 * accuracy, set the unit by string, and zero. Four methods carry XDeviceMethod and ReturnValue
 * attributes, and SetPressureUnit also carries an InputParameter attribute.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    [DeviceInterfaceAttribute(200, "IPressureGauge", "Pressure Gauge", "LANG_DEVICE_INTERFACES_PRESSURE_GAUGE", 100, "Pressure", "LANG_DEVICE_INTERFACES_GROUP_PRESSURE", "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE,LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY,LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER,LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY", "PRESSURE:300,Pressure Reference,LANG_SOLUTIONDEVICE_ARGUMENT_PRESSUREREFERENCE")]
        public interface IPressureGauge : ISolutionDevice
        {
        void SetPressureChannel(PressureChannelType channelType);

        /// <summary>
        /// The first XDeviceMethod argument is true only here. The return attribute describes two
        /// parts separated by a bar: a numeric value and a string unit.
        /// </summary>
        [XDeviceMethodAttribute(true, 1010, "PressureGauge", "", "GetPressure", "获取压力值", "")]
        [ReturnValueAttribute("GetPressure", "Numeric|String", "", "压力值|压力单位", "")] 
        Cal2.MetrologyBase.Pressure GetPressure();
    
        /// <summary>
        /// The return attribute describes three parts: a numeric lower limit, a numeric upper limit
        /// and a string unit.
        /// </summary>
        [XDeviceMethodAttribute(false, 1020, "PressureGauge", "", "GetPressureRange", "获取压力量程", "")]
        [ReturnValueAttribute("GetPressureRange", "Numeric|Numeric|String", "", "量程下限|量程上限|量程单位", "")]
        PressureRange GetPressureRange();
        
    
        /// <summary>
        /// The return attribute documents 1 for success and 0 for failure, as Zero's attribute
        /// does.
        /// </summary>
        [XDeviceMethodAttribute(false, 1030, "PressureGauge", "", "SetPressureUnit", "设置当前压力单位", "")]
        [InputParameterAttribute("SetPressureUnit", "Unit", "", "String", "", "", "")]
        [ReturnValueAttribute("SetPressureUnit", "Boolean", "", "1：表示设置成功,0：表示设置失败", "")] 
        bool SetPressureUnit(string unit);
    
        [XDeviceMethodAttribute(false, 1040, "PressureGauge", "", "Zero", "清零", "")]
        [ReturnValueAttribute("Zero", "Boolean", "", "1：表示设置成功,0：表示设置失败", "")] 
        bool Zero();
        
        PressureAccuracy GetPressureAccuracy();
     }
}
