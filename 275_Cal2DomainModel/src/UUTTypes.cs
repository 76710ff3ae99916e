using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Instrument types by their Chinese names, as the process gauge infos look them up (the values of UUTTypeConstant).
    /// </summary>
    public enum UUTTypes
    {
        信号调理仪表 = UUTTypeConstant.PRO_TEMPERATURE_SWITCH,
    }
}
