using Cal2.Wpf.Modules.UUT.ViewModels;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Dongles.Client;
using Cal2.Wpf.Helpers;
using Selbera.Domain;
using Cal2.DomainModel.Common;

namespace Cal2.Wpf.Modules.UUT.Entities
{
    /// <summary>
    /// 设置属性值的委托
    /// </summary>
    public delegate void SetPropertyValueHandler(SetPropertyValueArgs args);
}
