/*
 * Converts between a ComponentType value and a checked state, so that several controls can share
 * one property, each naming its own integer code as the converter parameter. Only the control
 * whose code matches the current value reads true, and only a control that becomes true writes its
 * code back.
 */
namespace Cal2.Wpf.Modules.UncertaintyCenter.Converters
{
    using Cal2.DomainModel.Uncertainty.Components;
    using System;
    using System.Windows.Data;

    public class ComponentTypeToBooleanForRadioButtonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var componentType = value as ComponentType;
            if (componentType == null) return Binding.DoNothing;
            if (parameter == null) return Binding.DoNothing;

            // The parameter text must be an integer such as "2", which is parsed into the
            // ComponentType for that code; int.Parse throws on non-numeric text.
            var targetComponentType = ComponentType.Parse(int.Parse(parameter.ToString()));

            var result = Binding.DoNothing;



            // The static Equals checks for null and reference identity, then falls back to
            // ComponentType's own Equals.
            if (Equals(componentType, targetComponentType))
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

            // Returning DoNothing when unchecked keeps the value that the newly checked control
            // has just written from being overwritten.
            if (boolValue)
            {
                result = ComponentType.Parse(int.Parse(parameter.ToString()));
            }
            else
            {
                result = Binding.DoNothing;
            }            

            return result;
        }
    }
}
