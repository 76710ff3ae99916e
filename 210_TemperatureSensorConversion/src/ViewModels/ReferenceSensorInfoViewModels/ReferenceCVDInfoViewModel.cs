/*
 * Keeps an RTDTechnicalIndicator in step with coefficient texts typed by the user. Each setter
 * parses its text with Double.TryParse, which follows the current culture's separators, and writes
 * the number or NaN into the indicator. It then stores the text through SetPropertyValue, so
 * change listeners already see the updated indicator.
 */
using System;
using Cal2.MetrologyBase.TechnicalIndicator;

namespace TemperatureSensorConversion.ViewModels.ReferenceSensorInfoViewModels
{
    /// <summary>
    /// The Callendar-Van Dusen coefficients (R0, a, b, c) of a platinum resistance reference
    /// sensor, as texts; each is passed to the RTD technical indicator (NaN when blank or not a
    /// number).
    /// </summary>
    public class ReferenceCVDInfoViewModel : ReferenceSensorInfoViewModelBase
    {
        /// <summary>
        /// The setters reach this instance through an as-cast to RTDTechnicalIndicator, so it must
        /// be in place before any coefficient is set.
        /// </summary>
        public ReferenceCVDInfoViewModel()
        {
            SensorTechnicalIndicator = new RTDTechnicalIndicator();
        }

        /// <summary>
        /// Writing a public backing field directly skips both the indicator update and the change
        /// notification.
        /// </summary>
        public string _R0;
        /// <summary>
        /// R0
        /// </summary>
        public string R0
        {
            get { return _R0; }
            set
            {
                double result;
                // A failed parse overwrites any earlier coefficient with NaN rather than keeping
                // it.
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as RTDTechnicalIndicator).R0 = result;
                }
                else (SensorTechnicalIndicator as RTDTechnicalIndicator).R0 = Double.NaN;
                SetPropertyValue(ref _R0, value, "R0");
            }
        }

        public string _a;
        /// <summary>
        /// a
        /// </summary>
        public string a
        {
            get { return _a; }
            set
            {
                double result;
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as RTDTechnicalIndicator).a = result;
                }
                else (SensorTechnicalIndicator as RTDTechnicalIndicator).a = Double.NaN;
                SetPropertyValue(ref _a, value, "a");
            }
        }

        public string _b;
        /// <summary>
        /// b
        /// </summary>
        public string b
        {
            get { return _b; }
            set
            {
                double result;
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as RTDTechnicalIndicator).b = result;
                }
                else (SensorTechnicalIndicator as RTDTechnicalIndicator).b = Double.NaN;
                SetPropertyValue(ref _b, value, "b");
            }
        }

        public string _c;
        /// <summary>
        /// c
        /// </summary>
        public string c
        {
            get { return _c; }
            set
            {
                double result;
                if (Double.TryParse(value, out result))
                {
                    (SensorTechnicalIndicator as RTDTechnicalIndicator).c = result;
                }
                else (SensorTechnicalIndicator as RTDTechnicalIndicator).c = Double.NaN;
                SetPropertyValue(ref _c, value, "c");
            }
        }
    }
}
