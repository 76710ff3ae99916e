/*
 * Style selector that passes every request to the base StyleSelector, which returns null, so
 * containers keep their default style.
 */
using System.Windows.Controls;
using Cal2.DomainModel;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UserDevices.Styles
{
    public class ControlStyleSelector : StyleSelector
    {
        public override System.Windows.Style SelectStyle(object item, System.Windows.DependencyObject container)
        {
            return base.SelectStyle(item, container);
        }

    }
}
