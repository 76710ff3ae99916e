/*
 * Maps an instrument category to a component-relative image path string, for one-way display
 * bindings; converting back is unsupported and throws.
 */
using System;
using System.Windows.Data;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public class CategoryToImageConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string imgUri;
            // The value is unboxed directly, so a null value throws NullReferenceException and a
            // boxed value of an unrelated type throws InvalidCastException, instead of reaching
            // the fallback.
            InstrumentCategory category = (InstrumentCategory)value;

            // The image file names use the same numbers that ScanedTask.UUTTypeID maps to names,
            // such as 100200 for the digital pressure gauge.
            switch (category)
            {
                case InstrumentCategory.DialPressureGauge:
                    imgUri="/Cal2;component/Images/100100.png";
            
                    break;
                case InstrumentCategory.DigitalPressureGauge:
                    imgUri = "/Cal2;component/Images/100200.png";
                    
                    break;
                case InstrumentCategory.PressureTransmitter:
                    imgUri = "/Cal2;component/Images/100300.png";
                    
                    break;
                case InstrumentCategory.PressureSwitches:
                    imgUri = "/Cal2;component/Images/100400.png";
                   
                    break;
                case InstrumentCategory.IPConverters:
                    imgUri = "/Cal2;component/Images/1001100.png";
                   
                    break;
             
                // Any other category value falls back to the dial pressure gauge image.
                default:
                    imgUri = "/Cal2;component/Images/100100.png";
                
                    break;
            }
          
            return imgUri;
            
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
