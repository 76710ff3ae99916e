/*
 * Converts between nickel RTD resistance and temperature by piecewise-linear interpolation over a
 * fixed table of 25 segments spanning −71 to 301. Each segment holds its resistance span, its
 * temperature span and a slope A in resistance per degree. EtoT and TtoE take the first segment
 * whose span contains the input and interpolate in it, giving NaN outside the table. DC returns
 * the slope of the segment holding the temperature as the sensitivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// RTD.Ni90 转换器
    /// </summary>
    public class RTD_Ni90_Converter : RTDConverterBase
    {
        public RTD_Ni90_Converter() { }

        public RTD_Ni90_Converter(int sensorTypeID, String name, String officalName, Double eMin, Double eMax, Selbera.Domain.Unit electricalUnit, Double tMin, Double tMax, Selbera.Domain.Unit temperatureUnit,
            Double r0, Boolean isConvertible, Double precisionLimit = 0.0000001)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, r0, isConvertible, precisionLimit)
        {

        }

        /// <summary>
        /// Rows are in constructor order (slope, EMin, EMax, TMin, TMax); each slope is the
        /// resistance span over the temperature span, e.g. (71.19 − 67.978)/11 = 0.292, and
        /// neighbouring rows share boundary values so the curve is continuous.
        /// </summary>
        private static readonly System.Collections.Generic.List<Ni90_TCR> NI90_TCRs = new System.Collections.Generic.List<Ni90_TCR>() {
            new Ni90_TCR(0.2920 ,67.978  , 71.19  , -71.0 , -60.0),
            new Ni90_TCR(0.3050 ,71.19  , 74.24  , -60.0 , -50.0),
            new Ni90_TCR(0.3150 ,74.24  , 77.39  , -50.0 , -40.0),
            new Ni90_TCR(0.3170 ,77.39  , 80.56  , -40.0 , -30.0),
            new Ni90_TCR(0.3210 ,80.56  , 83.77  , -30.0 , -20.0),
            new Ni90_TCR(0.3270 ,83.77  , 87.04  , -20.0 , -10.0),
            new Ni90_TCR(0.3340 ,87.04  , 90.38  , -10.0 , 0.0),
            new Ni90_TCR(0.3420 ,90.38  , 93.8   , 0.0   , 10.0),
            new Ni90_TCR(0.3510 ,93.8   , 97.31  , 10.0  , 20.0),
            new Ni90_TCR(0.3600 ,97.31  , 100.91 , 20.0  , 30.0),
            new Ni90_TCR(0.3690 ,100.91 , 104.6  , 30.0  , 40.0),
            new Ni90_TCR(0.3790 ,104.6  , 108.39 , 40.0  , 50.0),
            new Ni90_TCR(0.3890 ,108.39 , 112.28 , 50.0  , 60.0),
            new Ni90_TCR(0.3990 ,112.28 , 116.27 , 60.0  , 70.0),
            new Ni90_TCR(0.4090 ,116.27 , 120.36 , 70.0  , 80.0),
            new Ni90_TCR(0.4190 ,120.36 , 124.55 , 80.0  , 90.0),
            new Ni90_TCR(0.4300 ,124.55 , 128.85 , 90.0  , 100.0),
            new Ni90_TCR(0.4410 ,128.85 , 133.26 , 100.0 , 110.0),
            new Ni90_TCR(0.4520 ,133.26 , 137.78 , 110.0 , 120.0),
            new Ni90_TCR(0.4620 ,137.78 , 142.40 , 120.0 , 130.0),
            new Ni90_TCR(0.4710 ,142.40 , 147.11 , 130.0 , 140.0),
            new Ni90_TCR(0.4800 ,147.11 , 151.91 , 140.0 , 150.0),
            new Ni90_TCR(0.5208 ,151.91 , 177.95 , 150.0 , 200.0),
            new Ni90_TCR(0.6010 ,177.95 , 208.00 , 200.0 , 250.0),
            new Ni90_TCR(0.6940 ,208.00 , 243.394, 250.0 , 301.0)
        };

        /// <summary>
        /// A=dTn/dE
        /// </summary>
        internal class Ni90_TCR
        {
            public double EMin { get; private set; }
            public double TMin { get; private set; }
            public double EMax { get; private set; }
            public double TMax { get; private set; }
            public double A { get; private set; }

            /// <summary>
            /// Takes the slope first, then both resistance bounds before both temperature bounds,
            /// which differs from the property order.
            /// </summary>
            public Ni90_TCR(double α, double eMin, double eMax, double tMin, double tMax)
            {
                this.A = α;
                this.EMin = eMin;
                this.EMax = eMax;
                this.TMin = tMin;
                this.TMax = tMax;
            }
        }

        public override double EtoT(Double r)
        {
            // Both bounds are inclusive, so a boundary value such as 93.8 matches the lower
            // segment; continuity makes either segment give 10.
            var tcr = NI90_TCRs.Where(a => a.EMin <= r && a.EMax >= r).FirstOrDefault();
            if (tcr != null)
            {
                // Example: r = 92.09 lies in 90.38–93.8, so T = (92.09 − 90.38)/0.342 + 0 = 5.
                return (r - tcr.EMin) / tcr.A + tcr.TMin;
            }
            return Double.NaN;
        }

        public override Double TtoE(Double t)
        {
            var tcr = NI90_TCRs.Where(a => a.TMin <= t && a.TMax >= t).FirstOrDefault();
            if (tcr != null)
            {
                // Reverse of EtoT: t = 5 gives 0.342 × 5 + 90.38 = 92.09.
                return tcr.A * (t - tcr.TMin) + tcr.EMin;
            }
            return Double.NaN;
        }


        public override double DC(Temperature t)
        {
            // Unlike TtoE, the input is converted to Celsius before the lookup.
            Temperature tToCelsius = new Temperature(t.Value, t.Unit).ToUnit(Selbera.Domain.Thermology.TemperatureUnit.C);
            // The upper bound is exclusive here, so 10 takes the 10–20 slope 0.351 and 301 finds
            // no segment and falls back to the base.
            var tcr = NI90_TCRs.Where(a => a.TMin <= tToCelsius.Value && a.TMax > tToCelsius.Value).FirstOrDefault();
            if (tcr != null)
            {
                return tcr.A;
            }
            return base.DC(t);
        }
    }
}
