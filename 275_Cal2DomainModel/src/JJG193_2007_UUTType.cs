using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The JJG 193-2007 gauge sub types (the values of SubUUTTypeConstant; the sensitivity tester has no constant there and takes the next free code after the locomotive gauges).
    /// </summary>
    public enum JJG193_2007_UUTType
    {
        机车_压力表 = SubUUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE_GENERAL,
        工程机械_灵敏度试验机 = 100100030,
    }
}
