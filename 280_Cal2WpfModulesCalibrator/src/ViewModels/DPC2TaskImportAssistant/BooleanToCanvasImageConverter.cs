/*
 * Turns a boolean into a brush that paints the application's green check-mark canvas, for one-way
 * bindings; converting back throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public class BooleanToCanvasImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                bool? isscaned = value as bool?;
                // A null, a non-boolean or false all yield null, so nothing is painted.
                if (isscaned == null)
                {
                    return null;

                }
                if (isscaned.HasValue && (bool)isscaned)
                {

                    // If the resource key is not found, TryFindResource gives null and the brush
                    // is returned with no visual.
                    VisualBrush brush = new VisualBrush();
                    Canvas ca = Application.Current.TryFindResource("appbar_check_green") as Canvas;
                    brush.Visual = ca;
                    return brush;


                }
            }
            return null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
