/*
 * Binds a TypeAComponentDataSource property to a set of toggle controls, each identified by an
 * integer converter parameter. Convert reports true only for the control whose parsed code equals
 * the current source. ConvertBack writes that code back only when a control turns on, so turning
 * the others off never changes the property.
 */
namespace Cal2.Wpf.Modules.UncertaintyCenter.Converters
{
    using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
    using System;
    using System.Windows.Data;

    public class TypeAComponentDataSourceToBooleanForRadioButtonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var typeAComponentDataSource = value as TypeAComponentDataSource;
            // A null value or one of another type leaves the target unchanged instead of forcing
            // it to false.
            if (typeAComponentDataSource == null) return Binding.DoNothing;
            if (parameter == null) return Binding.DoNothing;

            // For example, parameter "1" becomes TypeAComponentDataSource.Parse(1); text that is
            // not an integer makes int.Parse throw.
            var targetTypeAComponentDataSource = TypeAComponentDataSource.Parse(int.Parse(parameter.ToString()));

            var result = Binding.DoNothing;



            if (Equals(typeAComponentDataSource, targetTypeAComponentDataSource))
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
            // Non-bool input, such as a null from a three-state toggle, is ignored.
            if (value == null || !(value is bool)) return Binding.DoNothing;
            if (parameter == null) return Binding.DoNothing;

            var boolValue = (bool)value;
            var result = Binding.DoNothing;

            if (boolValue)
            {
                result = TypeAComponentDataSource.Parse(int.Parse(parameter.ToString()));
            }
            else
            {
                // A false value is ignored so that only the control that has just turned on
                // updates the source.
                result = Binding.DoNothing;
            }

            return result;
        }
    }
}
