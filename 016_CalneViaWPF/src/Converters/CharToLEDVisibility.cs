/*
 * Turns a bound value into the one character a digit slot should show, counting slots from the
 * right by the integer converter parameter. Dots are stripped first, so they take up no slot.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace CalneVia.WPF.Converters
{
    /// <summary>
    /// 将value自右至左，至parameter指定的数字取数为char返回。
    /// 例如： value="1234",　parametge=0，返回"4";
    /// 　　　 value="1234",　parametge=3，返回"1";
    /// 　　　 value="1234",　parametge=6，返回" ";
    /// </summary>
    public class CharToLEDVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return " ";
            var par = System.Convert.ToString(parameter);
            int position = 0;
            // A parameter that is not an integer, or is negative, yields a blank.
            if (!int.TryParse(par, out position)) return " ";
            if (position < 0) return " ";

            var str = value.ToString().Replace(".", string.Empty);
            if(str.Length > 0)
            {
                // A seven-character string such as "-012345" loses the zero after the minus and
                // becomes "-12345". A six-character string with a leading zero loses that zero.
                if (str.Length == 7 && str[0] == '-' && str[1] == '0')
                {
                    str = str.Remove(1, 1);
                }
                else if (str.Length == 6 && str[0] == '0')
                {
                    str = str.Remove(0, 1);
                }
            }

            if (position >= str.Length) return " ";
            // Example: "1234" with parameter 0 reads str[3], which is '4'.
            return str[str.Length - position - 1].ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
