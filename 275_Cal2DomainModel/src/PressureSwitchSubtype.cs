using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The pressure switch type and its sub types (the IDs of UUTTypeConstant and SubUUTTypeConstant): the electric (mechanical contact), electronic (NPN) and process (PNP) switches.
    /// </summary>
    public static class PressureSwitchSubtype
    {
        public const int PressureSwitchType = UUTTypeConstant.P_SWITCHES;
        public const int Electric = SubUUTTypeConstant.P_SWITCH_MECH;
        public const int Electronic = SubUUTTypeConstant.P_SWITCH_NPN;
        public const int Process = SubUUTTypeConstant.P_SWITCH_PNP;
    }
}
