/*
 * Turns a result type into its localized label, as-found or as-left, for display bindings. Every
 * other result type shows as empty text, and converting back throws.
 */
using System;
using System.Text;
using System.Windows.Data;
using Selbera.Comm.Devices.DPC2;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public class ResultTypeToStringConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxed directly, so a null or a value of an unrelated type throws here rather than
            // falling through to the empty result.
            ResultType t = (ResultType)value;
            if (t == ResultType.AsFoundData)
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASFOUNDDATA");
            }
            else if (t == ResultType.AsLeftData)
            {
                return LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_DATATYPE_ASLEFTDATA");
            }
            else
            {
                return string.Empty;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
