/*
 * Looks up the label for a selected SPRT circuit type. values[0] holds an SPRT_LR_Type or
 * SPRT_HR_Type, and values[1] holds a dictionary keyed by that same enum type, like the label
 * dictionaries of ReferencePtRTDInfoViewModel. The matching label is returned. A missing key, a
 * dictionary of the other enum type, null entries or fewer than two values give an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Collections.Generic;
using Cal2.MetrologyBase.Temperatures.Conversions;
using TemperatureSensorConversion.ViewModels.ReferenceSensorInfoViewModels;

namespace TemperatureSensorConversion.Converters
{
    public class ReferencePtRTDParameterTypeToStringConverter : IMultiValueConverter
    {

     public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
          if (values != null && values.Length >= 2 && values[0] != null && values[1] != null)
          {
              // The LR and HR branches are tried in turn, and each pairs an enum type only with a
              // dictionary of the same key type.
              if (values[0] is SPRT_LR_Type)
              {
                  SPRT_LR_Type typeEnum = (SPRT_LR_Type)values[0];
                  var dictionary = values[1] as Dictionary<SPRT_LR_Type, System.String>;
                  if (dictionary != null && dictionary.ContainsKey(typeEnum))
                      return dictionary[typeEnum];
              }
              if (values[0] is SPRT_HR_Type)
              {
                  SPRT_HR_Type typeEnum = (SPRT_HR_Type)values[0];
                  var dictionary = values[1] as Dictionary<SPRT_HR_Type, System.String>;
                  if (dictionary != null && dictionary.ContainsKey(typeEnum))
                      return dictionary[typeEnum];
              }
              return string.Empty;
          }
          return string.Empty;
      }
      catch
      {
        // Any exception during the lookup also gives an empty string, so the binding still gets a
        // value.
        return string.Empty;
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
