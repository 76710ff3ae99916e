/*
 * Extends SetPointDataValue with a pass flag and an error value. The Error setter keeps
 * ErrorBindingString in step by rounding with the inherited DecimalDigits.
 */
using System;

using System.Xml.Serialization;

using Cal2.Util;


namespace Cal2.DomainModel.Calibration.SetPointData.Temperatures
{
    /// <summary>
    /// setpoint数据，存储在温度延伸的SetPointData中
    /// </summary>
    [Serializable]
    public class SetPointDataValueWithError : SetPointDataValue
    {
        public SetPointDataValueWithError()
            : base()
        { }

        public SetPointDataValueWithError(double value)
            : base(value)
        { }

        /// <summary>
        /// Defaults to true, so a value that was never checked counts as passed.
        /// </summary>
        private bool _Pass=true;
        /// <summary>
        /// 设定点平均值是否通过
        /// </summary>
        public bool Pass
        {
            get
            {
                return _Pass;
            }
            set
            {
                SetPropertyValue(ref _Pass, value, () => Pass);
            }
        }

        /// <summary>
        /// Starts as NaN through the field initializer, which bypasses the setter, so
        /// ErrorBindingString stays null until Error is first assigned.
        /// </summary>
        private double _Error = double.NaN;
        public double Error
        {
            get
            {
                return _Error;
            }
            set
            {
                // NaN is passed straight to the rounding helper. Unlike the averages elsewhere,
                // there is no special case that turns it into an empty string.
                ErrorBindingString = DecimalDigitsRound.Round(value, DecimalDigits);
                SetPropertyValue(ref _Error, value, () => Error);
            }
        }

        private string _ErrorBindingString;
        public string ErrorBindingString
        {
            get
            {
                return _ErrorBindingString;
            }
            set
            {
                SetPropertyValue(ref _ErrorBindingString, value, () => ErrorBindingString);
            }
        }
    }
}
