/*
 * Adds two nullable doubles to dial-gauge set-point data: a non-linear error and its tolerance.
 * Nothing here compares the two, so any pass or fail judgment is made by the code that reads both.
 */
using System;

namespace Selbera.ACal.Dto.Reports.Pressures
{
    public class PrecisionDialPressureGaugeSetPointData : DialPressureGaugeSetPointData
    {
        private Double? _ToleranceOfNonLinear;

        private Double? _NonLinearError;

        public Double? ToleranceOfNonLinear
        {
            get { return _ToleranceOfNonLinear; }
            set { _ToleranceOfNonLinear = value; }
        }

        public Double? NonLinearError
        {
            get { return _NonLinearError; }
            set { _NonLinearError = value; }
        }
    }
}
