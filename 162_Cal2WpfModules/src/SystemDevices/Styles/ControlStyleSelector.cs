/*
 * A style selector that adds nothing: every request is answered by the base StyleSelector.
 */
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.SystemDevices.Styles
{
    public class ControlStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            return base.SelectStyle(item, container);
        }
    }

   
}
