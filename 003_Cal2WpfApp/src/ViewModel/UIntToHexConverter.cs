/*
 * WPF binding converter that shows a number as hexadecimal text with a 0x prefix and parses hex
 * text back into a ushort.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Controls;

namespace Cal2.Wpf.App.ViewModel
{
    class UIntToHexConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The formatted text is left-padded with zeros to at least four characters before 0x
            // is added.
            string returnValue = string.Format("{0:X0000}", value).PadLeft(4, '0');
            return "0x" + returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ushort result = 0;
            if (value != null)
            {
                string valueString = (string)value;
                try
                {
                    // Convert.ToInt32 with base 16 accepts an optional 0x prefix, so 0x0483 gives
                    // 1155. Text that cannot be parsed returns 0, and a null value also gives 0.
                    result = (ushort)System.Convert.ToInt32(valueString, 16);
                }
                catch (Exception )
                {
                    return 0;
                }
            }
            return result;
        }

        #endregion
    }
}
