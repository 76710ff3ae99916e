/*
 * Maps an AnalysisType to a radio-style boolean. The result is true when the enum's integer equals
 * the parameter, for example UUTName (1) with parameter "1". The parameter must parse as an int,
 * and value must be an AnalysisType.
 */
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using System;
using System.Windows.Data;

namespace Cal2.Wpf.Business.Converters
{
    class AnalysisTypeToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var type = (AnalysisType)value;
            return (int)type == int.Parse(parameter.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var b = (bool)value;
            // Unchecking leaves the enum source as it is; the option checked instead sets it.
            if (!b)
            {
                return Binding.DoNothing;
            }
            return (AnalysisType)(int.Parse(parameter.ToString()));
        }
    }
}
