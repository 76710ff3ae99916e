/*
 * Inverts the bool-to-visibility mapping: true yields FalseTreatment (Collapsed by default), while
 * false, null or non-bool input yields TrueTreatment.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Markup;
using System.Globalization;

namespace Selbera.DynamicDataDisplay.Converters {
  [ValueConversion(typeof(Boolean), typeof(Visibility))]
  public class NoBooleanToVisibilityConverter : IValueConverter {

    public Visibility TrueTreatment { get; set; }

    public Visibility FalseTreatment { get; set; }

    public NoBooleanToVisibilityConverter() {
      TrueTreatment = Visibility.Visible;
      FalseTreatment = Visibility.Collapsed;
    }

    public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture) {
      Boolean realValue = false;
      if(value != null && value is Boolean) {
        realValue = (Boolean)value;
      }

      return realValue ? FalseTreatment : TrueTreatment;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      // Returns true only for Collapsed, which matches the default mapping of true in Convert.
      return value is Visibility && ((Visibility)value == Visibility.Collapsed);
    }
  }
}
