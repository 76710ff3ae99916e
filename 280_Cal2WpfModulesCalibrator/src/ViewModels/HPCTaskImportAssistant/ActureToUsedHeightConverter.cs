/*
 * Scales a bound height by 0.88 so an element can use 88 percent of the height it is bound to; the
 * converter only works one way.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    #region  Convert the object ActualHeight to the object Height.
    public class ActureToUsedHeightConverter : IValueConverter
    { 
        #region ConvertMethod.
         public  object  Convert(object value, Type targetType, object parameter, CultureInfo culture)
        { 
                   var  UsedHeight= System.Convert.ToDouble(value);
                   return 0.88 * UsedHeight;
        }
        #endregion

        #region ConvertBackMethod.
         public   object  ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
                   // Binding back is not supported, so only OneWay bindings may use this
                   // converter.
                   throw new NotSupportedException();
        }
        #endregion
         
    }
    #endregion
}
