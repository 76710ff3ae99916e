/*
 * Shows a control only when the selected SPRT circuit type in values[0] is a key of the label
 * dictionary in values[1]. A coefficient therefore appears only for types that have a label for
 * it. For example, with bTypeDictionary, A8B8 gives Visible and A10 gives Collapsed. Null entries,
 * fewer than two values, mismatched enum and dictionary types, and any exception all give
 * Collapsed.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Collections.Generic;
using Cal2.MetrologyBase.Temperatures.Conversions;
using TemperatureSensorConversion.ViewModels.ReferenceSensorInfoViewModels;
using System.Windows;

namespace TemperatureSensorConversion.Converters
{
    public class ReferencePtRTDParameterTypeToVisibilityConverter : IMultiValueConverter
    {

        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (values != null && values.Length >= 2 && values[0] != null && values[1] != null)
                {
                    // Uses the same key test as the label converter, so a visible control always
                    // has a non-empty label.
                    if (values[0] is SPRT_LR_Type)
                    {
                        SPRT_LR_Type typeEnum = (SPRT_LR_Type)values[0];
                        var dictionary = values[1] as Dictionary<SPRT_LR_Type, System.String>;
                        if (dictionary != null && dictionary.ContainsKey(typeEnum))
                            return Visibility.Visible;
                    }
                    if (values[0] is SPRT_HR_Type)
                    {
                        SPRT_HR_Type typeEnum = (SPRT_HR_Type)values[0];
                        var dictionary = values[1] as Dictionary<SPRT_HR_Type, System.String>;
                        if (dictionary != null && dictionary.ContainsKey(typeEnum))
                            return Visibility.Visible;
                    }
                    return Visibility.Collapsed;
                }
                return Visibility.Collapsed;
            }
            catch
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Works one way only; nothing is written back.
        /// </summary>
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
