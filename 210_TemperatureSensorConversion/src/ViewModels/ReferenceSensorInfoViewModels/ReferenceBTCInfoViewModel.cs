/*
 * Edits the coefficients of a B thermocouple reference as text and keeps a BTCTechnicalIndicator
 * in step. The constructor creates the indicator. Each of the five setters parses its text with
 * the current culture and writes the number, or NaN if parsing fails, into the indicator field of
 * the same name. It then stores the raw text and raises the change notification. So the view keeps
 * exactly what was typed, while the indicator holds either the number or NaN.
 */
using System;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Windows.Mvvm;

namespace TemperatureSensorConversion.ViewModels.ReferenceSensorInfoViewModels
{
    public class ReferenceBTCInfoViewModel : ReferenceSensorInfoViewModelBase
    {

        public ReferenceBTCInfoViewModel()
        {
            // The indicator must exist before any setter runs. The setters cast it with as, so a
            // null value or any other type would fail there.
            SensorTechnicalIndicator = new BTCTechnicalIndicator();
        }

        public string _C1100;
        /// <summary>
        /// C1100
        /// </summary>
        public string C1100
        {
            get { return _C1100; }
            set
            {
                double result;
                // For example, "5.8029" stores 5.8029, while "" or "abc" stores NaN.
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as BTCTechnicalIndicator).C1100 = result;
                }
                else (SensorTechnicalIndicator as BTCTechnicalIndicator).C1100 = Double.NaN;
                // The notification is raised after the indicator is updated, so listeners already
                // see the new number.
                SetPropertyValue(ref _C1100, value, "C1100");
            }
        }

        public string _C1200;
        /// <summary>
        /// C1200
        /// </summary>
        public string C1200
        {
            get { return _C1200; }
            set
            {
                double result;
                // A null value also fails TryParse and so stores NaN.
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as BTCTechnicalIndicator).C1200 = result;
                }
                else (SensorTechnicalIndicator as BTCTechnicalIndicator).C1200 = Double.NaN;
                SetPropertyValue(ref _C1200, value, "C1200");
            }
        }

        public string _C1300;
        /// <summary>
        /// C1300
        /// </summary>
        public string C1300
        {
            get { return _C1300; }
            set
            {
                double result;
                // Bad input never throws here; it only turns the indicator field into NaN.
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as BTCTechnicalIndicator).C1300 = result;
                }
                else (SensorTechnicalIndicator as BTCTechnicalIndicator).C1300 = Double.NaN;
                SetPropertyValue(ref _C1300, value, "C1300");
            }
        }
        
        public string _C1400;
        /// <summary>
        /// C1400
        /// </summary>
        public string C1400
        {
            get { return _C1400; }
            set
            {
                double result;
                // The stored text and the indicator value can differ, as in "abc" versus NaN.
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as BTCTechnicalIndicator).C1400 = result;
                }
                else (SensorTechnicalIndicator as BTCTechnicalIndicator).C1400 = Double.NaN;
                SetPropertyValue(ref _C1400, value, "C1400");
            }
        }

        public string _C1500;
        /// <summary>
        /// C1500
        /// </summary>
        public string C1500
        {
            get { return _C1500; }
            set
            {
                double result;
                // This setter follows the same parse-or-NaN rule as the other four coefficients.
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as BTCTechnicalIndicator).C1500 = result;
                }
                else (SensorTechnicalIndicator as BTCTechnicalIndicator).C1500 = Double.NaN;
                SetPropertyValue(ref _C1500, value, "C1500");
            }
        }
    }
}
