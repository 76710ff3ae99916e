/*
 * Chooses which progress template displays a TemperatureCalibrationItem, based on its type and on
 * the test groups of its points.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Cal2.DomainModel.Calibration.Profiles.Temperature;


namespace Cal2.Wpf.Modules.TemperatureCalBase.TemplateSelector
{
    public class TestItemProgressContentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BindingProgressTemplate { get; set; }
        public DataTemplate OneWayProgressTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            TemperatureCalibrationItem calItem = item as TemperatureCalibrationItem;

            DataTemplate newDataTemplate = null;

            if (calItem != null && element != null)
            {
                // BindingProgressTemplate applies only to an Interpolation item where at least one
                // point has a test group enabled both ascending and descending; any other
                // calibration item gets OneWayProgressTemplate.
                if (calItem.Type == TemperatureCalibrationItemType.Interpolation
                    && calItem.Points.Any(t => t.TestGroupProgress.Any(g => g.EnabledAsc && g.EnabledDesc)))
                {
                    newDataTemplate = BindingProgressTemplate;
                }
                else
                    newDataTemplate = OneWayProgressTemplate;
            }
            // Null when item is not a TemperatureCalibrationItem or container is not a
            // FrameworkElement.
            return newDataTemplate;
        }
    }
}
