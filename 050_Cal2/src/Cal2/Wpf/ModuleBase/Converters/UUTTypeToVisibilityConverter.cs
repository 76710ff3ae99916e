/*
 * Makes an element visible only when the bound UUTType's ID is the one paired with the converter
 * parameter name. Each ID/name pair is tested in turn, and the first full match returns Visible. A
 * null or non-UUTType value, or any unmatched combination, collapses the element. For example,
 * parameter T_RTD shows the element only for ID 200200.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Cal2.Wpf.ModuleBase.Converters
{
    /// <summary>
    /// 被测设备类型到控件可见性转换器
    /// </summary>
    public class UUTTypeToVisibilityConverter : IValueConverter
    {
        #region Implementation of IValueConverter members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // IDs are compared through ToString on both sides, so the test works whether
                // UUTTypeID holds a number or a digit string.
                UUTType utt = value as UUTType;
                if (utt == null) return Visibility.Collapsed;

                //恒温槽
                if (utt.UUTTypeID.ToString() == 290000.ToString() && parameter.ToString() == "T_THERMOSTATIC_BATH")
                {
                    return Visibility.Visible;
                }
                //校准炉
                else if (utt.UUTTypeID.ToString() == 290010.ToString() && parameter.ToString() == "T_CALIBRATION_FURNACE")
                {
                    return Visibility.Visible;
                }
                //多路通道切换开关
                else if (utt.UUTTypeID.ToString() == 290020.ToString() && parameter.ToString() == "T_MULTIPLEX_CHANNEL_SWITCH")
                {
                    return Visibility.Visible;
                }
                //贵金属标准热电偶
                else if (utt.UUTTypeID.ToString() == 200300.ToString() && parameter.ToString() == "T_NOBLE_METAL_STDS")
                {
                    return Visibility.Visible;
                }
                //贵金属热电偶
                else if (utt.UUTTypeID.ToString() == 200000.ToString() && parameter.ToString() == "T_NOBLE_METAL_TC")
                {
                    return Visibility.Visible;
                }
                //廉金属热电偶
                else if (utt.UUTTypeID.ToString() == 200100.ToString() && parameter.ToString() == "T_CHEAP_METAL_TC")
                {
                    return Visibility.Visible;
                }
                //热电阻
                else if (utt.UUTTypeID.ToString() == 200200.ToString() && parameter.ToString() == "T_RTD")
                {
                    return Visibility.Visible;
                }
                // An ID that belongs to one pair but comes with another pair's parameter name
                // still lands here. For example, ID 200200 with T_NOBLE_METAL_TC stays collapsed.
                // A null parameter throws only after an ID matches, and the catch below turns that
                // into Collapsed too.
                return Visibility.Collapsed;
            }
            catch
            { }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
