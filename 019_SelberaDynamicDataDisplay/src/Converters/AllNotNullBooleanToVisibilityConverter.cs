/*
 * Multi-binding converter that yields AllTreatment (Visible by default) when every bound value
 * counts as true, and NonAllTreatment (Collapsed) otherwise; it works one way only.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using System.Windows.Markup;
using System.Linq;

namespace Selbera.DynamicDataDisplay.Converters {
  [ValueConversion(typeof(Object[]), typeof(Visibility))]
  public class AllNotNullBooleanToVisibilityConverter : IMultiValueConverter {

    public Visibility AllTreatment { get; set; }

    public Visibility NonAllTreatment { get; set; }

    public AllNotNullBooleanToVisibilityConverter() {
      AllTreatment = Visibility.Visible;
      NonAllTreatment = Visibility.Collapsed;
    }

    public Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture) {
      // A bool counts as itself, null as false, and any other object as true; e.g. {true, "x"}
      // gives Visible and {true, null} gives Collapsed, and an empty array gives AllTreatment.
      return values.All(v => {
        if(v is Boolean) {
          return (Boolean)v;
        }
        if(v == null) {
          return false;
        }
        return true;
      }) ? AllTreatment : NonAllTreatment;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
      throw new NotImplementedException();
    }
  }
}
