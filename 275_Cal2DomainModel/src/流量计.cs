using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The flow instrument types by their Chinese names (the values of UUTTypeConstant).
    /// </summary>
    public enum 流量计
    {
        差压式流量仪表流量 = UUTTypeConstant.PRO_FLOW_DELTAPRESS,
        瞬时流量计 = UUTTypeConstant.PRO_FLOW_INSTANTANEOUS,
        转速流量旋涡流量计 = UUTTypeConstant.PRO_FLOW_TACHO,
        体积总量显示装置 = UUTTypeConstant.PRO_FLOW_VOLUMETOTALIZER,
    }
}
