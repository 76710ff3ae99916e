/*
 * Indicator for a temperature controller: its range, control stability as a Temperature, a
 * stability time and control accuracy. Unlike the thermohygro box indicator it sets no defaults,
 * so Range and ControlStability start null and both numbers start at 0.
 */
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Xml.Serialization;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    public class TemperatureControllerTechnicalIndicator : TechnicalIndicatorBase
    {
        public const string XmlNodeID = "ITemperatureController";

        #region Fields

        private TemperatureRange _Range;
        private Temperature _ControlStability;
        /// <summary>
        /// Plain doubles with no unit attached, unlike ControlStability, which is a Temperature.
        /// </summary>
        private double _ControlStabilityTime;
        private double _ControlAccuracy;


        #endregion

        #region Properties

        public TemperatureRange Range
        {
            get
            {
                return _Range;
            }
            set
            {
                SetPropertyValue(ref _Range, value, "Range");
            }
        }
        public Temperature ControlStability
        {
            get
            {
                return _ControlStability;
            }
            set
            {
                SetPropertyValue(ref _ControlStability, value, "ControlStability");
            }
        }
        public double ControlStabilityTime
        {
            get
            {
                return _ControlStabilityTime;
            }
            set
            {
                SetPropertyValue(ref _ControlStabilityTime, value, "ControlStabilityTime");
            }
        }
        public double ControlAccuracy
        {
            get
            {
                return _ControlAccuracy;
            }
            set
            {
                SetPropertyValue(ref _ControlAccuracy, value, "ControlAccuracy");
            }
        }

        #endregion
    }
}
