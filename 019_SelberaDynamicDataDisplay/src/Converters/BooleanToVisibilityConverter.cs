/*
 * Maps a bool to a Visibility with configurable outcomes for each value; as a MarkupExtension it
 * can be written inline in XAML, where ProvideValue returns a fresh copy carrying the same two
 * treatments.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Markup;
using System.Globalization;

namespace Selbera.DynamicDataDisplay.Converters {
  [ValueConversion(typeof(Boolean), typeof(Visibility))]
  public class BooleanToVisibilityConverter : MarkupExtension, IValueConverter {

    public Visibility TrueTreatment { get; set; }

    public Visibility FalseTreatment { get; set; }

    public BooleanToVisibilityConverter() {
      TrueTreatment = Visibility.Visible;
      FalseTreatment = Visibility.Collapsed;
    }

    public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture) {
      // Null or non-bool input counts as false and yields FalseTreatment.
      Boolean realValue = false;
      if(value != null && value is Boolean) {
        realValue = (Boolean)value;
      }

      return realValue ? TrueTreatment : FalseTreatment;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      // True only for Visible, whatever the treatment properties hold; e.g. with FalseTreatment
      // set to Hidden, Hidden maps back to false.
      return value is Visibility && ((Visibility)value == Visibility.Visible);
    }

    public override object ProvideValue(IServiceProvider serviceProvider) {
      return new BooleanToVisibilityConverter { FalseTreatment = FalseTreatment, TrueTreatment = TrueTreatment };
    }
  }
}
