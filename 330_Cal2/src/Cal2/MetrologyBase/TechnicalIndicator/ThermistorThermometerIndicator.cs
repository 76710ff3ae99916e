/*
 * Indicator for thermistor thermometers. It stores either the exponential model parameters Rtn, Tn
 * and Bp with an optional TtoB function, or the Steinhart-Hart parameters A, B and C, plus extra
 * coefficients A2 to A9. The graduation type's numeric ID picks between a PTC and an NTC
 * converter. For NTC, the IsSteinhartHart flag picks the model; NTCFormulaType sets that flag by
 * comparing against a localized name. Both GetConverter overloads and ConvertToConversionArgs cast
 * the nullable parameters, so the ones a path uses must be set before calling it.
 */
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures.Conversions.Arguments;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Text;
using System.Xml.Serialization;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    using Unit = Selbera.Domain.Unit;
    using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

    [Serializable]
    public class ThermistorThermometerIndicator : TSensorTechnicalIndicator
    {
        public const string XmlNodeID = "IThermistorThermometer";
        string _NTCFormulaType;
        bool _IsNTC;

        public double? _Rtn;
        public double? _Tn;
        public double? _Bp;
        public double? _ParameterA;
        public double? _ParameterB;
        public double? _ParameterC;
        /// <summary>
        /// Both names are read from the language resources once, when the class is first
        /// initialized; a language change afterwards does not update them, and NTCFormulaType
        /// compares against these stored texts.
        /// </summary>
        public static string SteinhartHartFormula = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_STEINHARTFORMULA");
        public static string ExponentialFormula = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_EXPONENTIALFORMULA");
        /// <summary>
        /// Zero by default; only the unit-taking GetConverter passes them on, and only on its
        /// Steinhart-Hart path.
        /// </summary>
        public double A2 { get; set; } = 0;
        public double A4 { get; set; } = 0;
        public double A5 { get; set; } = 0;
        public double A6 { get; set; } = 0;
        public double A7 { get; set; } = 0;
        public double A8 { get; set; } = 0;
        public double A9 { get; set; } = 0;
        /// <summary>
        /// Null by default; passed to the PTC and exponential NTC converters and to the conversion
        /// args, never to the Steinhart-Hart converter.
        /// </summary>
        public Func<double, double> TtoB = null;

        bool _IsSteinhartHart;

        public override Unit ElectricySignalUnit
        {
            get
            {
                return ResistanceUnit.kOhm;
            }
        }
        /// <summary>
        /// Default ID 20040020 named NTC; both GetConverter overloads treat only 20040010 as PTC
        /// and every other ID as NTC.
        /// </summary>
        UUTType _GraduationType = new UUTType() { UUTTypeID = 20040020, Name = "NTC" };
        public UUTType GraduationType
        {
            get
            {
                return _GraduationType;
            }
            set
            {
                SetPropertyValue(ref _GraduationType, value, "GraduationType");
            }
        }
        public override string GraduationTypeID
        {
            get
            {
                return GraduationType.Name;
            }
        }

        public string NTCFormulaType
        {
            get
            {
                // The text is derived from IsSteinhartHart and written back to the field on every
                // read, so any value set other than SteinhartHartFormula reads back as
                // ExponentialFormula.
                return _NTCFormulaType = IsSteinhartHart ? SteinhartHartFormula : ExponentialFormula; ;
            }
            set
            {
                // Exact string comparison; the flag changes before the notification is raised.
                IsSteinhartHart = value == SteinhartHartFormula;
                // forceNotify raises a notification even when the string is unchanged, since the
                // flag may have just flipped.
                SetPropertyValue(ref _NTCFormulaType, value, "NTCFormulaType", forceNotify: true);
            }
        }

        public bool IsNTC
        {
            get { return _IsNTC; }
            set { SetPropertyValue(ref _IsNTC, value, () => IsNTC); }
        }

        public double? Rtn
        {
            get { return _Rtn; }
            set { SetPropertyValue(ref _Rtn, value, () => Rtn); }
        }

        public double? Tn
        {
            get { return _Tn; }
            set { SetPropertyValue(ref _Tn, value, () => Tn); }
        }

        public double? Bp
        {
            get { return _Bp; }
            set { SetPropertyValue(ref _Bp, value, () => Bp); }
        }

        public double? ParameterA
        {
            get { return _ParameterA; }
            set { SetPropertyValue(ref _ParameterA, value, () => ParameterA); }
        }
        public double? ParameterB
        {
            get { return _ParameterB; }
            set { SetPropertyValue(ref _ParameterB, value, () => ParameterB); }
        }
        public double? ParameterC
        {
            get { return _ParameterC; }
            set { SetPropertyValue(ref _ParameterC, value, () => ParameterC); }
        }
        public bool IsSteinhartHart
        {
            get { return _IsSteinhartHart; }
            set { SetPropertyValue(ref _IsSteinhartHart, value); }
        }

        public override TSensorConverterBase GetConverter()
        {
            // Casting a null nullable throws InvalidOperationException: the PTC and exponential
            // paths need Rtn, Tn and Bp, and the Steinhart-Hart path needs ParameterA, ParameterB
            // and ParameterC.
            if (GraduationType.UUTTypeID == 20040010)
                return TSensorConverterHelper.GetPTCConversion((double)this.Rtn,
                    (double)this.Tn, (double)this.Bp, TtoB);
            else
            {
                if (IsSteinhartHart)
                    return TSensorConverterHelper.GetNTCConversionBySteinhartHart(
                        (double)ParameterA, (double)ParameterB, (double)ParameterC);
                else
                    return TSensorConverterHelper.GetNTCConversion((double)this.Rtn,
                        (double)this.Tn, (double)this.Bp, TtoB);
            }
        }

        /// <summary>
        /// 用于证书， 将参数的温度统一为TemperatureUnit.C
        /// </summary>
        /// <param name="temperatureUnit"></param>
        /// <returns></returns>
        public TSensorConverterBase GetConverter(Unit temperatureUnit)
        {

            // Tn is read before the branch, so it must be set even on the Steinhart-Hart path. It
            // is converted from the given unit to Celsius, so 77 in Fahrenheit becomes 25; Rtn and
            // Bp are passed unchanged.
            Temperature tn = new Temperature(Tn.Value, temperatureUnit);
            tn = tn.ToUnit(TemperatureUnit.C);

            if (GraduationType.UUTTypeID == 20040010)
                return TSensorConverterHelper.GetPTCConversion((double)this.Rtn,
                    tn.Value, (double)this.Bp, TtoB);
            else
            {
                if (IsSteinhartHart)
                {
                    var rt = TSensorConverterHelper.GetNTCConversionBySteinhartHart(
                        (double)ParameterA, (double)ParameterB, (double)ParameterC);
                    // Only this overload applies A2 to A9; the parameterless GetConverter returns
                    // the Steinhart-Hart converter without them.
                    rt.SetParameters(A2, A4, A5, A6, A7, A8, A9);

                    return rt;
                }
                else
                    return TSensorConverterHelper.GetNTCConversion((double)this.Rtn,
                        tn.Value, (double)this.Bp, TtoB);
            }

        }
        public override TSensorConversionArgs ConvertToConversionArgs()
        {
            var result = new ThermistorThermometerConversionArgs();
            if (Range != null && !Range.IsEmpty())
            {
                result.TMin = Range.Lower.Value;
                result.TMax = Range.Upper.Value;
                result.TUnit = Range.Unit;
            }
            // Rtn, Tn and Bp are cast regardless of IsSteinhartHart, so this throws when any is
            // null; A, B and C are not copied into the args.
            result.Rtn = (double)this.Rtn;
            result.Tn = (double)this.Tn;
            result.Bp = (double)this.Bp;
            result.TtoB = this.TtoB;
            return result;
        }
    }
}
