using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The pressure instrument types by their Chinese names (the values of UUTTypeConstant; each is the type whose profile editor the helper names for it).
    /// </summary>
    public enum 压力表
    {
        弹簧管压力表 = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE,
        电接点压力表 = UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE,
        精密压力表 = UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE,
        液柱压力计 = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE,
        压力变送器 = UUTTypeConstant.P_SENSOR,
        压力变送器_压力测控器 = UUTTypeConstant.P_TRANSMITTER,
        压力开关 = UUTTypeConstant.P_SWITCHES,
        压力测控器 = UUTTypeConstant.P_CONTROLLER,
        压力校验仪 = UUTTypeConstant.P_SPHYGMOMANOMETER,
        气体定值管控器 = UUTTypeConstant.P_PRESSURE_REGULATOR,
        减压阀 = UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER,
        机车车辆汽路压力表 = UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE,
        IP转换器 = UUTTypeConstant.P_IPCONVERTERS,
        无液气压计 = UUTTypeConstant.P_ANEROID_BAROMETER,
        数字气压计 = UUTTypeConstant.P_DIGITAL_BAROMETER,
        大气压力传感器 = UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR,
        压力扫描阀 = UUTTypeConstant.P_PRESSURE_SCANNER,
        血压模拟器 = UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR,
    }
}
