/*
 * Links an UncertaintySettingType property to a group of toggles that each carry an integer code
 * as the converter parameter. Convert turns the current setting into true for the toggle with the
 * matching code and false for every other toggle. ConvertBack returns the parsed setting only for
 * a toggle that becomes true.
 */
namespace Cal2.Wpf.Modules.UncertaintyCenter.Converters
{
    using Cal2.DomainModel.Uncertainty;
    using System;
    using System.Windows.Data;

    public class UncertaintySettingTypeToBooleanForRadioButtonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var uncertaintySettingType = value as UncertaintySettingType;
            // Values that are not an UncertaintySettingType, including null, skip the update
            // instead of reporting false.
            if (uncertaintySettingType == null) return Binding.DoNothing;
            if (parameter == null) return Binding.DoNothing;

            // The parameter is read through ToString and int.Parse, so both the string "3" and a
            // boxed 3 map to UncertaintySettingType.Parse(3).
            var targetUncertaintySettingType = UncertaintySettingType.Parse(int.Parse(parameter.ToString()));

            var result = Binding.DoNothing;



            if (Equals(uncertaintySettingType, targetUncertaintySettingType))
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
            // Any non-bool value, including null, returns DoNothing.
            if (value == null || !(value is bool)) return Binding.DoNothing;
            if (parameter == null) return Binding.DoNothing;

            var boolValue = (bool)value;
            var result = Binding.DoNothing;

            if (boolValue)
            {
                // A checked toggle sends its own setting back to the source.
                result = UncertaintySettingType.Parse(int.Parse(parameter.ToString()));
            }
            else
            {
                result = Binding.DoNothing;
            }

            return result;
        }
    }
}
