/*
 * One-way WPF converter that maps an InstrumentCategory to the pack URI of its image in the Cal2
 * assembly, for image bindings in the APC2 import views.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.Views.APC2TaskImportAssistant.Converts
{
    public class CategoryToImageConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed InstrumentCategory; any other type, or null, makes this
            // unboxing throw.
            var cate= (InstrumentCategory)value;
            switch (cate)
            {
                case InstrumentCategory.D:
                    return "/Cal2;component/Images/100100.png";
                case InstrumentCategory.Q:
                    return "/Cal2;component/Images/100200.png";
                case InstrumentCategory.AC:
                    return "/Cal2;component/Images/100300.png";
                case InstrumentCategory.Z:
                    return "/Cal2;component/Images/100400.png";
                case InstrumentCategory.DQ:
                    return "/Cal2;component/Images/1001100.png";
                case InstrumentCategory.QZ:
                    return "/Cal2;component/Images/1001000.png";
                case InstrumentCategory.EE:
                    return "/Cal2;component/Images/100600.png";
                // Categories not listed fall back to the same image as D.
                default:
                    return "/Cal2;component/Images/100100.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the forward direction is supported, so bindings using this converter must be
            // one-way.
            throw new NotSupportedException();
        }
    }
}
