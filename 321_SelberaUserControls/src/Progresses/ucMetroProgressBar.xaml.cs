/*
 * Progress bar user control that only loads its XAML, plus a one-way converter that keeps a bound
 * width at a minimum of 20.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using CalneVia.WPF;
using System.Globalization;

namespace Selbera.UserControls.Progresses
{
    public partial class ucMetroProgressBar : System.Windows.Controls.UserControl
    {
        public ucMetroProgressBar()
        {
            InitializeComponent();
        }
    }

    internal class WidthToMaxSideLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Double)
            {
                double width = (double)value;
                // Example: a width of 12 becomes 20, while 150 passes through unchanged; a value
                // that is not a double yields null.
                return width <= 20 ? 20 : width;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType,
                    object parameter, CultureInfo culture)
        {
            // Only source-to-target binding is supported.
            throw new NotSupportedException();
        }
    }
}
