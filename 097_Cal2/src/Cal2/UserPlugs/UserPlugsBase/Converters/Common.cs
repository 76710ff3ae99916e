using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Markup;

namespace Cal2.UserPlugs.UserPlugsBase.Converters
{
    /// <summary>
    /// Reports whether the bound value equals the converter parameter, typically for radio-button
    /// style bindings.
    /// </summary>
    public class EqualsParameterToBooleanConverter : IValueConverter
    {
      public bool EqualsTreatment { get; set; }
      public bool NotEqualsTreatment { get; set; }
      
        public EqualsParameterToBooleanConverter()
        {
            EqualsTreatment = true;
            NotEqualsTreatment = false;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Two nulls count as equal; one null counts as not equal.
            if (value == null && parameter == null)
                return EqualsTreatment;
            if (value == null || parameter == null)
                return NotEqualsTreatment;
            // Object.Equals is type sensitive, so a string parameter "1" never equals an int value
            // 1.
            return value.Equals(parameter) ? EqualsTreatment : NotEqualsTreatment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a true check writes the parameter back; false or non-bool input leaves the
            // source unchanged so unchecking one option does not clear the value.
            if (value == null || !(value is bool))
              return Binding.DoNothing;
            if (parameter == null)
              return Binding.DoNothing;
            var flag = (bool)value;
            object result;
            if (flag)
            {
              result = parameter;
            }
            else
            {
              result = Binding.DoNothing;
            }
            return result;
        }

        #endregion
    }

    #region EqualsParameterToVisibilityConverter
    /// <summary>
    /// Same equality rules as the boolean converter but yields visibility; converting back always
    /// gives null.
    /// </summary>
    public class EqualsParameterToVisibilityConverter : IValueConverter
    {
      public System.Windows.Visibility EqualsTreatment { get; set; }
      public System.Windows.Visibility NotEqualsTreatment { get; set; }
      
        public EqualsParameterToVisibilityConverter()
        {
            EqualsTreatment = System.Windows.Visibility.Visible;
            NotEqualsTreatment = System.Windows.Visibility.Collapsed;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null && parameter == null)
                return EqualsTreatment;
            if (value == null || parameter == null)
                return NotEqualsTreatment;
            return value.Equals(parameter) ? EqualsTreatment : NotEqualsTreatment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
    #endregion

    public class ValueConverterCollection : Collection<IValueConverter>
    {

    }
    /// <summary>
    /// Chains converters in declaration order; XAML children fill Converters through the content
    /// property.
    /// </summary>
    [ContentProperty("Converters")]
    public class MultiConverter : IValueConverter
    {
      public ValueConverterCollection Converters { get; set; }

      public MultiConverter()
      {
        this.Converters = new ValueConverterCollection();
      }
    
      #region Implementation of IValueConverter

      /// <summary>
      /// Converts a value. 
      /// </summary>
      /// <returns>
      /// A converted value. If the method returns null, the valid null value is used.
      /// </returns>
      /// <param name="value">The value to convert.</param>
      /// <param name="targetType">The type to convert to.</param>
      /// <param name="parameter">The converter parameter to use.</param>
      /// <param name="culture">The culture to use in the converter.</param>
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        if (this.Converters == null || this.Converters.Count == 0)
          return value;
        // Each converter's output feeds the next with the same target type and parameter, so
        // intermediate steps get the final target type.
        return System.Linq.Enumerable.Aggregate<IValueConverter, object>(Converters, value, (current, converter) => converter.Convert(current, targetType, parameter, culture));        
      }

      /// <summary>
      /// Converts a value. 
      /// </summary>
      /// <returns>
      /// A converted value. If the method returns null, the valid null value is used.
      /// </returns>
      /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        if (this.Converters == null || this.Converters.Count == 0)
          return value;
        object data = value;
        // Back-conversion runs in reverse declaration order; a converter throwing
        // NotImplementedException is skipped and the value passes on unchanged.
        foreach (IValueConverter converter in System.Linq.Enumerable.Reverse<IValueConverter>(this.Converters))
        {
          try
          {
            object result = converter.ConvertBack(data, targetType, parameter, culture);
            data = result;
          }
          catch (NotImplementedException)
          {
          }
        }
        return data;
      }

      #endregion
    }
}
