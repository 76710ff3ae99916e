/*
 * Maps a print status to a vector icon: Convert picks a resource key for the status, looks up a
 * Canvas with that key in the application resources and returns it wrapped in a VisualBrush, so
 * the icon can fill any brush-typed target.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Cal2.DomainModel;

namespace Cal2.Wpf.Modules.CalCertificates.Converter
{
    public class PrintStatusToCanvasImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                string result = string.Empty;
                // A value that is not a PrintWorkingStatus gets the same key as an unrecognized
                // status; only null input returns null instead of a brush.
                var status = value as PrintWorkingStatus;
                if (status == null)
                    result = "appbar_question";
                else if (status == PrintWorkingStatus.Pause)
                    result = "appbar_control_pause";
                else if (status == PrintWorkingStatus.OnWorking)
                    result = "appbar_arrow_right";
                else if (status == PrintWorkingStatus.Success)
                    result = "appbar_check";
                else if (status == PrintWorkingStatus.Failure)
                    result = "appbar_close";
                else if (status == PrintWorkingStatus.Waiting)
                    result = "appbar_moon_full";
                else
                    result = "appbar_question";
                var vb = new VisualBrush();
                // If no resource has the key, or it is not a Canvas, the brush gets no visual and
                // paints nothing.
                var temp = Application.Current.TryFindResource(result) as Canvas;
                vb.Visual = temp;
                return vb;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
