using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The pressure switch type and its sub types (UUTTypeConstant, SubUUTTypeConstant): the electric (mechanical contact), electronic (NPN) and process (PNP) switches.
    /// </summary>
    public enum PressureSwitchSubtype
    {
        PressureSwitchType = UUTTypeConstant.P_SWITCHES,
        Electric = SubUUTTypeConstant.P_SWITCH_MECH,
        Electronic = SubUUTTypeConstant.P_SWITCH_NPN,
        Process = SubUUTTypeConstant.P_SWITCH_PNP,
    }
}
