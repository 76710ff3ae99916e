using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Instrument sub types by their Chinese names, as the process gauge infos look them up (the values of SubUUTTypeConstant).
    /// </summary>
    public enum UUTStypes
    {
        压力稳态变送器 = SubUUTTypeConstant.PROCESS_TRANSMITTER_GENERAL,
        压力变送器HART协议 = SubUUTTypeConstant.PROCESS_TRANSMITTER_HART,
        压力智能变送器 = SubUUTTypeConstant.PROCESS_TRANSMITTER_PROFIBUS,
        压力变送器FF协议 = SubUUTTypeConstant.PROCESS_TRANSMITTER_FF,
        温度信号调理仪 = SubUUTTypeConstant.PROCESS_TEMPERATURE_SWITCH_DRY,
    }
}
