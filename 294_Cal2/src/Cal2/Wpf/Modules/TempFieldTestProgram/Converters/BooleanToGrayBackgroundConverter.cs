/*
 * Maps a boolean to a background colour string for WPF bindings: true gives "#e9e9e9", while
 * false, null or any non-boolean value gives "Transparent".
 */
using System;
using System.Windows.Data;

namespace Cal2.Wpf.Modules.TempFieldTestProgram.Converters
{
    public class BooleanToGrayBackgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return "Transparent";
            else
                try
                {
                    // The unboxing cast throws for a value that is not a boolean, and the catch
                    // turns that into Transparent.
                    if ((Boolean)value)
                        return "#e9e9e9";
                    else
                        return "Transparent";
                }
                catch
                {
                    return "Transparent";
                }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the source untouched, so the conversion only ever runs one
            // way.
            return Binding.DoNothing;
        }
    }
}
