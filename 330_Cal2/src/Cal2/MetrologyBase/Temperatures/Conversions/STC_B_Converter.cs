using System;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// Standard type B thermocouple with its own calibration: the EMF is the ITS-90 type B
    /// reference function plus the deviation measured at 1100 ℃ ... 1500 ℃, taken as the
    /// least-squares quadratic through the five deviations.
    /// </summary>
    public class STC_B_Converter : TCConverterBase
    {
        private readonly BTCTechnicalIndicator _SensorParameter;
        private readonly TC_B_Converter _Reference = new TC_B_Converter();
        private double[] _DeviationCoefficients;

        public STC_B_Converter(BTCTechnicalIndicator parameter, double precisionLimit)
            : base(precisionLimit)
        {
            _SensorParameter = parameter;
            this.TUnit = Selbera.Domain.Thermology.TemperatureUnit.C;
            this.EUnit = Selbera.Domain.Electricity.VoltageUnit.mV;
        }

        /// <summary>
        /// The calibration data of the thermocouple.
        /// </summary>
        public BTCTechnicalIndicator SensorParameter
        {
            get { return _SensorParameter; }
        }

        public override TemperatureRange Range
        {
            get { return _Reference.Range; }
        }

        public override double EtoT(double e)
        {
            return EtoT(e, 0, 1820);
        }

        /// <summary>
        /// The EMF in mV at t ℃; ERROR_VALUE outside the type B range.
        /// </summary>
        public override double TtoE(double t)
        {
            double reference = _Reference.TtoE(t);
            if (reference == ERROR_VALUE || _SensorParameter == null)
                return reference;
            double[] c = GetDeviationCoefficients();
            return c == null ? reference : reference + Polynomial(c, t);
        }

        /// <summary>
        /// Coefficients c0..c2 of the deviation quadratic; null when the points give none (the
        /// reference function is used unchanged then).
        /// </summary>
        private double[] GetDeviationCoefficients()
        {
            if (_DeviationCoefficients == null)
            {
                double[] ts = _SensorParameter.GetTArgs();
                double[] es = _SensorParameter.GetEArgs();
                double[,] a = new double[ts.Length, 3];
                double[] y = new double[ts.Length];
                for (int i = 0; i < ts.Length; i++)
                {
                    a[i, 0] = 1;
                    a[i, 1] = ts[i];
                    a[i, 2] = ts[i] * ts[i];
                    y[i] = es[i] - _Reference.TtoE(ts[i]);
                }
                double[] c;
                if (OverdeterminedEquation.ITest(a, y, out c) && !double.IsNaN(c[0]))
                    _DeviationCoefficients = c;
            }
            return _DeviationCoefficients;
        }
    }
}
