/*
 * Adapts a Func<object, object> to a one-way IValueConverter; target type, parameter and culture
 * are ignored.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Selbera.DynamicDataDisplay.Converters {
  [ValueConversion(typeof(object), typeof(object))]
  public class LambdaConverter : IValueConverter {

    private readonly Func<object, object> lambda;

    public LambdaConverter(Func<object, object> lambda) {
      // A null delegate is rejected at construction, so a bad converter fails when it is built
      // rather than at its first binding.
      if(lambda == null) throw new ArgumentNullException("lambda");
      this.lambda = lambda;
    }


    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      return lambda(value);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      throw new NotImplementedException();
    }
  }
}
