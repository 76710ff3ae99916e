/*
 * Indicator for a resistance temperature detector described by R0 and the coefficients a, b and c,
 * along with wire type and graduation type. Its signal unit is fixed at ohms. GetConverter hands
 * the numeric graduation type ID and this object to TSensorConverterHelper.
 * ConvertToConversionArgs copies the range and coefficients into an RTDConversionArgs, and
 * CreateTemperatureSensorConversionArguments appends the coefficients to the base class's argument
 * text.
 */
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures.Conversions.Arguments;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Linq;
using System.Xml.Serialization;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.TechnicalIndicator
{
    using Unit = Selbera.Domain.Unit;

    [Serializable]
    public class RTDTechnicalIndicator : TSensorTechnicalIndicator
    {
        public const string XmlNodeID = "IIndustryRTDQ";

        public override Unit ElectricySignalUnit
        {
            get
            {
                return ResistanceUnit.Ohm;
            }
        }

        public double _R0;

        public double _a;

        public double _b;

        public double _c;

        /// <summary>
        /// Defaults to ID 20029999 named CVD; GetConverter keys on the ID, while GraduationTypeID
        /// returns the name.
        /// </summary>
        UUTType _GraduationType = new UUTType() { UUTTypeID = 20029999, Name = "CVD" };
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

        /// <summary>
        /// actually wire type, not graduation type
        /// </summary>
        RTDWireType _WireType = RTDWireType.Wire4;

        public RTDWireType WireType
        {
            get
            {
                return _WireType;
            }
            set
            {
                SetPropertyValue(ref _WireType, value, "WireType");
            }
        }

        public override string GraduationTypeID
        {
            get
            {
                // Returns the name text, CVD by default, and needs GraduationType to be non-null.
                return GraduationType.Name;
            }

        }

        public double R0
        {
            get
            {
                return _R0;
            }
            set
            {
                SetPropertyValue(ref _R0, value, "R0");
            }
        }

        public double a
        {
            get
            {
                return _a;
            }
            set
            {
                SetPropertyValue(ref _a, value, "a");
            }
        }

        public double b
        {
            get
            {
                return _b;
            }
            set
            {
                SetPropertyValue(ref _b, value, "b");
            }
        }

        public double c
        {
            get
            {
                return _c;
            }
            set
            {
                SetPropertyValue(ref _c, value, "c");
            }
        }

        public override TSensorConverterBase GetConverter()
        {
            // The helper receives this indicator along with the ID, from which R0, a, b and c are
            // available.
            return TSensorConverterHelper.GetRTDConversion(GraduationType.UUTTypeID, this);
        }

        public override TSensorConversionArgs ConvertToConversionArgs()
        {
            var result = new RTDConversionArgs();
            // The range is copied only when set and not empty; otherwise TMin, TMax and TUnit keep
            // whatever RTDConversionArgs starts with, while the coefficients are always copied.
            if (Range != null && !Range.IsEmpty())
            {
                result.TMin = Range.Lower.Value;
                result.TMax = Range.Upper.Value;
                result.TUnit = Range.Unit;
            }
            result.R0 = R0;
            result.a = a;
            result.b = b;
            result.c = c;
            return result;
        }

        public override string CreateTemperatureSensorConversionArguments()
        {
            // Appends a space, the literal CVD whatever GraduationType holds, then R0, a, b and c,
            // each followed by a space. With R0 = 100, a = 0.0039083, b = -5.775E-07 and c = 0 the
            // tail is ' CVD 100 0.0039083 -5.775E-07 0 '. double.ToString uses the current
            // culture, so the decimal separator follows it.
            string TSensorArgsString = base.CreateTemperatureSensorConversionArguments();
            TSensorArgsString = string.Concat(TSensorArgsString, " ");
            TSensorArgsString = string.Concat(TSensorArgsString, "CVD ");
            TSensorArgsString = string.Concat(TSensorArgsString, R0.ToString(), " ");
            TSensorArgsString = string.Concat(TSensorArgsString, a.ToString(), " ");
            TSensorArgsString = string.Concat(TSensorArgsString, b.ToString(), " ");
            TSensorArgsString = string.Concat(TSensorArgsString, c.ToString(), " ");
            return TSensorArgsString;
        }
    }
}
