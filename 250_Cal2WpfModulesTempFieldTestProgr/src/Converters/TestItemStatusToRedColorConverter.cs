/*
 * Turns a test item status into a colour name for display, and turns a colour name back into a
 * status.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.TempFieldTestProgram.Converters
{
    public class TestItemStatusToRedColorConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null and any value that is not the status enum give "Black". A wrong type fails the
            // unboxing cast and is caught.
            if (value == null) return "Black";
            try
            {
                var status = (CalibrationRecordTestItemStatus)value;
                if (status == CalibrationRecordTestItemStatus.UnPass)
                    return "Red";
                return "Black";
            }
            catch
            {
                return "Black";
            }
            
        }

        /// <summary>
        /// "Red" maps back to UnPass and any other text maps to Pass. A null value fails in
        /// ToString, and the catch returns InCalibration.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value.ToString() == "Red")
                    return CalibrationRecordTestItemStatus.UnPass;
                return CalibrationRecordTestItemStatus.Pass;
            }
            catch
            {
                return CalibrationRecordTestItemStatus.InCalibration;
            }
           
        }

        #endregion

    }
}
