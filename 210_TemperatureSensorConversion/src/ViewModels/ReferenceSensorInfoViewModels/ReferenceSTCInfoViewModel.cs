/*
 * Keeps the Zinc, Aluminum, Antimony and Copper values of an S thermocouple reference as text and
 * mirrors them into an STCTechnicalIndicator. The constructor creates the indicator. Each setter
 * parses its text with the current culture and writes the number, or NaN on failure, into the
 * indicator field of the same name. It then stores the raw text and raises its notification. An
 * empty entry, as in the Antimony preset, is NaN in the indicator while the view shows an empty
 * box.
 */
using System;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Windows.Mvvm;

namespace TemperatureSensorConversion.ViewModels.ReferenceSensorInfoViewModels
{
    public class ReferenceSTCInfoViewModel : ReferenceSensorInfoViewModelBase
    {
        public ReferenceSTCInfoViewModel()
        {
            // This must be an STCTechnicalIndicator before any setter runs, because each setter
            // casts it with as.
            SensorTechnicalIndicator = new STCTechnicalIndicator();
        }

         public string _Zinc;
         /// <summary>
         /// Zinc
         /// </summary>
         public string Zinc
         {
             get { return _Zinc; }
             set
             {
                 double result;
                 // For example, "3.4472" stores 3.4472; text that fails to parse stores NaN.
                 if (Double.TryParse(value, out result))
                 {
                     (SensorTechnicalIndicator as STCTechnicalIndicator).Zinc = result;
                 }
                 else (SensorTechnicalIndicator as STCTechnicalIndicator).Zinc = Double.NaN;
                 // The raw text is kept even when it does not parse, so the view shows what was
                 // typed.
                 SetPropertyValue(ref _Zinc, value, "Zinc");
             }
         }

         public string _Aluminum;
         /// <summary>
         /// Aluminum
         /// </summary>
         public string Aluminum
         {
             get { return _Aluminum; }
             set
             {
                 double result;
                 if (Double.TryParse(value, out result))
                 {
                     (SensorTechnicalIndicator as STCTechnicalIndicator).Aluminum = result;
                 }
                 else (SensorTechnicalIndicator as STCTechnicalIndicator).Aluminum = Double.NaN;
                 SetPropertyValue(ref _Aluminum, value, "Aluminum");
             }
         }

         public string _Antimony;
         /// <summary>
         /// Antimony
         /// </summary>
         public string Antimony
         {
             get { return _Antimony; }
             set
             {
                 double result;
                 // An empty string fails TryParse, so an empty Antimony entry becomes NaN.
                 if (Double.TryParse(value, out result))
                 {
                     (SensorTechnicalIndicator as STCTechnicalIndicator).Antimony = result;
                 }
                 else (SensorTechnicalIndicator as STCTechnicalIndicator).Antimony = Double.NaN;
                 SetPropertyValue(ref _Antimony, value, "Antimony");
             }
         }

         public string _Copper;
         /// <summary>
         /// Copper
         /// </summary>
         public string Copper
         {
             get { return _Copper; }
             set
             {
                 double result;
                 if (Double.TryParse(value, out result))
                 {
                     (SensorTechnicalIndicator as STCTechnicalIndicator).Copper = result;
                 }
                 else (SensorTechnicalIndicator as STCTechnicalIndicator).Copper = Double.NaN;
                 SetPropertyValue(ref _Copper, value, "Copper");
             }
         }
    }

}
