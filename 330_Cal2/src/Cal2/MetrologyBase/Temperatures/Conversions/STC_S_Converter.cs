using System;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// Standard type S thermocouple with its own calibration: the EMF is the ITS-90 type S
    /// reference function plus the deviation found at the fixed points (zinc, aluminium or
    /// antimony, copper), taken as the quadratic through the three deviations. With
    /// <see cref="STCTechnicalIndicator.IsPolynomial"/> set, the indicator's own full-range
    /// polynomials are used instead.
    /// </summary>
    public class STC_S_Converter : TCConverterBase
    {
        private readonly STCTechnicalIndicator _SensorParameter;
        private readonly TC_S_Converter _Reference = new TC_S_Converter();

        public STC_S_Converter(STCTechnicalIndicator parameter, double precisionLimit)
            : base(precisionLimit)
        {
            _SensorParameter = parameter;
            this.TUnit = Selbera.Domain.Thermology.TemperatureUnit.C;
            this.EUnit = Selbera.Domain.Electricity.VoltageUnit.mV;
        }

        /// <summary>
        /// The calibration data of the thermocouple.
        /// </summary>
        public STCTechnicalIndicator SensorParameter
        {
            get { return _SensorParameter; }
        }

        public override TemperatureRange Range
        {
            get { return _Reference.Range; }
        }

        public override double EtoT(double e)
        {
            return EtoT(e, -50, 1768.1);
        }

        /// <summary>
        /// The EMF in mV at t ℃; ERROR_VALUE outside the type S range.
        /// </summary>
        public override double TtoE(double t)
        {
            double reference = _Reference.TtoE(t);
            if (reference == ERROR_VALUE)
                return ERROR_VALUE;
            if (_SensorParameter == null)
                return reference;
            if (_SensorParameter.IsPolynomial)
            {
                double[] c = _SensorParameter.GetTArgs2(t);
                return c == null ? ERROR_VALUE : Polynomial(c, t);
            }
            return reference + Deviation(t, _SensorParameter.GetTArgs(), _SensorParameter.GetEArgs());
        }

        /// <summary>
        /// The constants a, b and c of the deviation quadratic E(t) − E_ref(t) = a + b·t + c·t²
        /// (mV, t in ℃) through the fixed points; null when the points give none.
        /// </summary>
        public double[] GetEA()
        {
            if (_SensorParameter == null)
                return null;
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
            return OverdeterminedEquation.ITest(a, y, out c) && !double.IsNaN(c[0]) ? c : null;
        }

        /// <summary>
        /// The quadratic (Lagrange) through the deviations of the measured fixed-point EMFs from
        /// the reference function, evaluated at t.
        /// </summary>
        private double Deviation(double t, double[] ts, double[] es)
        {
            double result = 0;
            for (int i = 0; i < ts.Length; i++)
            {
                double li = 1;
                for (int j = 0; j < ts.Length; j++)
                    if (j != i)
                        li *= (t - ts[j]) / (ts[i] - ts[j]);
                result += li * (es[i] - _Reference.TtoE(ts[i]));
            }
            return result;
        }
    }
}
