/*
 * Lets toggle controls select a TypeADataSource by integer code given as the converter parameter.
 * Forward conversion yields true only on a match. Back conversion pushes the parsed value only
 * when the control turns on and otherwise tells the binding to skip the update.
 */
namespace Cal2.Wpf.Modules.UncertaintyCenter.Converters
{
    using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
    using System;
    using System.Windows.Data;

    public class TypeADataSourceToBooleanForRadioButtonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var typeADataSource = value as TypeADataSource;
            // Null or non-TypeADataSource values return DoNothing, so the bound checked state
            // keeps its current value.
            if (typeADataSource == null) return Binding.DoNothing;
            if (parameter == null) return Binding.DoNothing;

            // The parameter's string form must hold an integer; for "0" the comparison target is
            // TypeADataSource.Parse(0).
            var targetTypeADataSource = TypeADataSource.Parse(int.Parse(parameter.ToString()));

            var result = Binding.DoNothing;



            if (Equals(typeADataSource, targetTypeADataSource))
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || !(value is bool)) return Binding.DoNothing;
            if (parameter == null) return Binding.DoNothing;

            var boolValue = (bool)value;
            var result = Binding.DoNothing;

            if (boolValue)
            {
                // Parsing again here means the value written back matches the code this control's
                // Convert compares against.
                result = TypeADataSource.Parse(int.Parse(parameter.ToString()));
            }
            else
            {
                // An unchecked control writes nothing, which leaves the selection chosen by the
                // control that has just been checked.
                result = Binding.DoNothing;
            }

            return result;
        }
    }
}
