/*
 * Formats a property read from a NumericWithSymbolHandler for display. It expects at least three
 * values: the symbol type, the handler and the property name. The handler's value for that
 * property is cast to string and passed with the symbol type to ApplySymbolType. Missing, mistyped
 * or unreadable inputs return Binding.DoNothing, and ConvertBack never updates the sources.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Utils.TestData;
using System;
using System.Windows;
using System.Windows.Data;

namespace Cal2.Wpf.Business.Converters
{
    public class NumericalSymbolTypeToNumericStringConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
              if(values.Length>=3&&(values[0] is NumericalSymbolType)&&(values[1] is NumericWithSymbolHandler)&&(values[2] is string))
              {
                  NumericalSymbolType symbolType=(NumericalSymbolType)values[0];
                  NumericWithSymbolHandler handler=(NumericWithSymbolHandler)values[1];
                  string propertyName=(string)values[2];
                  object propertyValue=null;
                   if (handler.TryGetPropertyValue(propertyName, out propertyValue))
                   {
                       // The cast throws if the handler returns a value that is not a string.
                       string currentValue=(string)propertyValue;
                       string applyedResult = NumericWithSymbolHandler.ApplySymbolType(symbolType, currentValue);
                       return applyedResult;
                   }
              }
              return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
        #endregion
    }

}
