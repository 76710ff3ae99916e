using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    /// <summary>
    /// 刷新DUT的委托
    /// </summary>
    /// <param name="uut"></param>
    public delegate void RefreshUUTHandler(Cal2.DomainModel.UUT uut);
}
