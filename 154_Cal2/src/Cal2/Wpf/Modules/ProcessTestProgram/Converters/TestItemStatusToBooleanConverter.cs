/*
 * Converts a calibration test-item status to a bool for WPF binding and back. Pass maps to true
 * and any other status to false. A value that cannot be read as that status gives null in the
 * forward direction and InCalibration in the reverse direction.
 */
using System;
using System.Windows.Data;

namespace Cal2.Wpf.Modules.ProcessTestProgram.Converters
{
    public class TestItemStatusToBooleanConverter : IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source gives null rather than false, and so does a value of another type,
            // through the catch below.
            if (value == null) return null;
            try
            {
                MetrologyBase.CalibrationRecordTestItemStatus tmp = (MetrologyBase.CalibrationRecordTestItemStatus)value;
                if (tmp == MetrologyBase.CalibrationRecordTestItemStatus.Pass) return true;
                else return false;
            }
            catch { return null; }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null or non-bool value makes this unboxing throw, which the catch turns into
                // InCalibration; for example, true gives Pass and false gives UnPass.
                bool tmp = (bool)value;
                if (tmp) return MetrologyBase.CalibrationRecordTestItemStatus.Pass;
                else return MetrologyBase.CalibrationRecordTestItemStatus.UnPass;
            }
            catch { return MetrologyBase.CalibrationRecordTestItemStatus.InCalibration; }
        }

        #endregion

    }
}
