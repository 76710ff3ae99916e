/*
 * Converts Celsius temperature to thermocouple voltage in millivolts using two power series in t:
 * a degree-14 series for t <= 0 and a degree-8 series above 0. Neither series has a constant term,
 * so 0 maps to 0. TtoE sums the chosen series term by term. EtoT has no series of its own and
 * passes -270 and 400, the same limits as Range, to a base class overload.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Alloy: Copper - Constantan 
    /// NIST T Mathematica T IEC ANSI Type T.

    /// TC
    /// Temperature unit: Celsius (C).
    /// Tc ?[-270, 400] (C).
    /// Electrical unit: Millivolt (mV). 
    /// E ?[-6.258, 20.869] (mV).

    /// T2E
    /// e = f(x) = 
    /// { 
    /// 0.0387481063640000000 * x + 
    /// 4.41944343470000000×10?5 * x^2 + 
    /// 1.18443231050000000×10?7 * x^3 +
    /// 2.00329735540000000×10?8 * x^4 + 
    /// 9.01380195590000000×10?10 * x^5 + 
    /// 2.26511565930000000×10?11 * x^6 +
    /// 3.60711542050000000×10?13 * x^7 + 
    /// 3.84939398830000000×10?15 * x^8 +
    /// 2.82135219250000000×10?17 * x^9 + 
    /// 1.42515947790000000×10?19 * x^10 +
    /// 4.87686622860000000×10?22 * x^11 +
    /// 1.07955392700000000×10?24 * x^12 +
    /// 1.39450270620000000×10?27 * x^13 +
    /// 7.97951539270000000×10?31 * x^14
    /// }
    /// { Tc < 0 }

    /// e = f(x) = 
    /// { 
    /// 0.0387481063640000000 * x + 
    /// 3.32922278800000000×10?5 * x^2 + 
    /// 2.06182434040000000×10?7 * x^3 + 
    /// -2.18822568460000000×10?9 * x^4 + 
    /// 1.09968809280000000×10?11 * x^5 +
    /// -3.08157587720000000×10?14 * x^6 + 
    /// 4.54791352900000000×10?17 * x^7 + 
    /// -2.75129016730000000×10?20 * x^8
    /// }
    /// { Tc >= 0 }
    /// </summary>
    public class TC_T_Converter : TCConverterBase
    {
        /// <summary>
        /// Coefficients of t^0 to t^14, used at and below 0. The array is static and not read-only,
        /// so any change to an element affects every instance.
        /// </summary>
        static double[] T1 = new double[] 
        {
            0, 0.0387481063640000000, 4.41944343470000000E-05, 1.18443231050000000E-07, 2.00329735540000000E-08,
            9.01380195590000000E-10, 2.26511565930000000E-11, 3.60711542050000000E-13, 3.84939398830000000E-15, 
            2.82135219250000000E-17, 1.42515947790000000E-19, 4.87686622860000000E-22, 1.07955392700000000E-24, 
            1.39450270620000000E-27, 7.97951539270000000E-31
        };
        
        /// <summary>
        /// Coefficients of t^0 to t^8, used above 0. Both series share the same linear term, so
        /// they meet at 0 with matching slope.
        /// </summary>
        static double[] T2 = new double[] 
        {
            0, 0.0387481063640000000, 3.32922278800000000E-05, 2.06182434040000000E-07, -2.18822568460000000E-09, 
            1.09968809280000000E-11, -3.08157587720000000E-14, 4.54791352900000000E-17, -2.75129016730000000E-20
        };
        
        /// <summary>
        /// The reported range is fixed at -270 to 400 in Celsius and does not read the tMin and
        /// tMax passed to the constructor.
        /// </summary>
        public override TemperatureRange Range
        {
            get
            {
                return new TemperatureRange(-270, 400, TemperatureUnit.C);
            }
        }
        
        /// <summary>
        /// These two forms pass only a precision limit to the base class. The parameterless form
        /// uses CPrecisionLimit.
        /// </summary>
        public TC_T_Converter() : base(CPrecisionLimit) { }

        public TC_T_Converter(double precisionLimit) : base(precisionLimit) { }

        public TC_T_Converter(int sensorTypeID, string name, string officalName, double eMin, double eMax, Unit electricalUnit
            , double tMin, double tMax, Unit temperatureUnit, bool isConvertible, double precisionLimit = CPrecisionLimit)
            : base(sensorTypeID, name, officalName, eMin, eMax, electricalUnit, tMin, tMax, temperatureUnit, isConvertible, precisionLimit) { }

        /// <summary>
        /// Passes -270 and 400 as bounds to the base overload, matching Range.
        /// </summary>
        public override double EtoT(double e)
        {
            return EtoT(e, -270, 400);
        }

        public override double TtoE(double gTMP)
        {
            double resistance = 0;
            double[] t;
            
            // At exactly 0 both series give 0, so using <= rather than < changes nothing.
            if (gTMP <= 0) {
                t = T1;
            }
            else {
                t = T2;
            }

            // Sums the series term by term with Math.Pow. Example with t = 10: 0.387481 + 0.003329
            // + 0.000206 - 0.000022 + ... ≈ 0.391 mV.
            for (int i = 0; i <= t.GetUpperBound(0); i++) {
                resistance = resistance + t[i] * System.Math.Pow(gTMP, i);
            }

            if (t.GetUpperBound(0) < 0) {
                resistance = ERROR_VALUE;
            }

            return resistance;
        }
    }
}
