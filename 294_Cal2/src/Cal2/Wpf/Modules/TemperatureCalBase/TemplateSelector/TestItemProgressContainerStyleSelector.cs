/*
 * Picks a tab item's style from how many items its owning TabControl holds, so a lone tab gets a
 * different look from tabs in a group.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Cal2.DomainModel.Calibration.Profiles.Temperature;

namespace Cal2.Wpf.Modules.TemperatureCalBase.TemplateSelector
{
    public class TestItemProgressContainerStyleSelector : StyleSelector
    {
        public Style HiddenTabItemHeightStyle { get; set; }
        public Style NormalStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            TabControl myTcontrol = ItemsControl.ItemsControlFromItemContainer(container) as TabControl;

            // With one item the count is 1 and HiddenTabItemHeightStyle is returned; with two or
            // more, NormalStyle.
            if (myTcontrol.Items.Count > 1)
            {
                return NormalStyle;
            }
            else
            {
                return HiddenTabItemHeightStyle;
            }
        }
    }
}
