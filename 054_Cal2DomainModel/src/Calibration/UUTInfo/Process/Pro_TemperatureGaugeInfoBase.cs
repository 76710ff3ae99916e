/*
 * Holds the temperature-sensor input settings shared by process gauges: sensor type, RTD wire
 * type, range, unit, resolution and accuracy. It also converts between temperature and the
 * sensor's electrical value, choosing a thermocouple or RTD converter from TSensorConverterHelper
 * by the input signal type's ID. With no type set, the conversions return NaN, 0 or an empty
 * quantity. ParseUUT and ConvertToUUT move the same fields between this object and a UUT record,
 * each running the parent's step first, and derived classes call them before handling their own
 * fields.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    [Serializable]
    public class Pro_TemperatureGaugeInfoBase : Pro_GaugeInfoBase
    {
        public Pro_TemperatureGaugeInfoBase(UUT uut): base(uut)
        {
            // Copies the sensor type once the parent constructor has finished; a null field leaves
            // it unset.
            if (uut.Pro_InputSignalTypeObject != null)
            {
                InputSignalType = uut.Pro_InputSignalTypeObject;
            }          
        }

        public Pro_TemperatureGaugeInfoBase()
            : base()
        { }

        private UUTType _InputSignalType;
        public UUTType InputSignalType
        {
            get { return _InputSignalType; }
            set
            {
                // SetPropertyValue reports whether the value changed, so the dependent unit and
                // thermocouple flag are announced only on a real change.
                if (SetPropertyValue(ref _InputSignalType, value, () => InputSignalType))
                {
                    RaisePropertyChanged(() => InputSignalElectricUnit);
                    RaisePropertyChanged(() => IsTCType);                                       
                }
            }
        }

        private RTDWireType _WireType;
        public RTDWireType WireType
        {
            get { return _WireType; }
            set
            {
                SetPropertyValue(ref _WireType, value, () => WireType);
            }
        }

        public string InputSignalElectricUnit
        {
            get
            {
                string unit = String.Empty;
                // No type gives an empty unit; any non-RTD type, thermocouple or not, gives mV.
                if (InputSignalType != null)
                {
                    if (SubUUTTypeConstant.IsRTD(InputSignalType.UUTTypeID))
                        unit = "Ω";
                    else
                        unit = "mV";
                }
                return unit;
            }
        }

        public bool IsTCType
        {
            get
            {
                return InputSignalType != null && SubUUTTypeConstant.IsTc(InputSignalType.UUTTypeID);
            }
        }

        public int ReferenceDecimalDigits
        {
            get
            {
                return 3;
            }
        }

        public int TemperatureDigits
        {
            get
            {
                // Matches the rounding in EMFToTemperautre: one decimal for thermocouples, two
                // otherwise.
                if (IsTCType) return 1;
                else return 2;
            }
        }

        public virtual double TemperatureToEMF(double Temperature)
        {
            double result = double.NaN;
            if (InputSignalType != null)
            {
                TSensorConverterBase converter;

                // The converter is chosen by IsTCType here, while GetDC and GetElectricalData
                // choose by the RTD test. A type that is neither therefore gets the RTD converter
                // here and the thermocouple converter there.
                if (IsTCType)
                    converter = TSensorConverterHelper.GetTCConversion(InputSignalType.UUTTypeID);
                else
                    converter = TSensorConverterHelper.GetRTDConversion(InputSignalType.UUTTypeID);

                // The input is read in InputSignalUnit and the result is rounded to 4 decimals;
                // the recorder tolerances use this for span arithmetic.
                result = DecimalDigitsRound.RoundDouble(converter.TtoE(new Cal2.MetrologyBase.Temperatures.Temperature(Temperature, InputSignalUnit)), 4);
            }
            return result;
        }

        public virtual double EMFToTemperautre(double emf)
        {
            double result = double.NaN;
            // Returns 0 before the type check, so zero input yields 0 even with no sensor type and
            // without consulting a converter.
            if (emf == 0) return 0;

            if (InputSignalType != null)
            {
                TSensorConverterBase converter;

                if (IsTCType)
                {
                    converter = TSensorConverterHelper.GetTCConversion(InputSignalType.UUTTypeID);
                    result = DecimalDigitsRound.RoundDouble(converter.EtoT(emf, InputSignalUnit).Value, 1);
                }
                else
                {
                    converter = TSensorConverterHelper.GetRTDConversion(InputSignalType.UUTTypeID);
                    result = DecimalDigitsRound.RoundDouble(converter.EtoT(emf, InputSignalUnit).Value, 2);
                }
            }
            return result;
        }

        public virtual double GetDC(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            if (InputSignalType == null) return double.NaN;

            TSensorConverterBase converter;
            if (SubUUTTypeConstant.IsRTD(InputSignalType.UUTTypeID))
                converter = TSensorConverterHelper.GetRTDConversion(InputSignalType.UUTTypeID);
            else
                converter = TSensorConverterHelper.GetTCConversion(InputSignalType.UUTTypeID);

            return converter.DC(t);
        }

        public virtual PhysicalQuantity GetElectricalData(Cal2.MetrologyBase.Temperatures.Temperature t, Cal2.MetrologyBase.Temperatures.Temperature coolt)
        {
            if (InputSignalType != null)
            {
                TSensorConverterBase converter;
                if (SubUUTTypeConstant.IsRTD(InputSignalType.UUTTypeID))
                {
                    converter = TSensorConverterHelper.GetRTDConversion(InputSignalType.UUTTypeID);
                    // RTD resistance depends only on t; coolt is not used in this branch.
                    return PhysicalQuantity.CreateRightInstance(converter.TtoE(t), "Ω");
                }
                else
                {
                    converter = TSensorConverterHelper.GetTCConversion(InputSignalType.UUTTypeID);
                    // Thermocouple output is the EMF at t minus the EMF at coolt, rounded to 7
                    // decimals, so equal temperatures give 0 mV.
                    double b = converter.TtoE(t);
                    double b21 = converter.TtoE(coolt);
                    return PhysicalQuantity.CreateRightInstance(Math.Round(b - b21, 7), "mV");
                }
            }
            return PhysicalQuantity.Empty;
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            if (uut.UUTSubType != null)
                SubUUTType = uut.UUTSubType;
            if (uut.Pro_InputSignalTypeObject != null)
                InputSignalType = uut.Pro_InputSignalTypeObject;
            if (uut.InputSignalLRV != null)
                InputSignalLRV = uut.InputSignalLRV.Value;
            if (uut.InputSignalURV != null)
                InputSignalURV = uut.InputSignalURV.Value;
            if (uut.Pro_InputSignalUnit != null)
                InputSignalUnit = uut.Pro_InputSignalUnit;
            if (uut.UUTResolution != null)
                Resolution = uut.UUTResolution.Value;
            if (uut.ToleranceSpan != null)
                FullScaleAccuracy = uut.ToleranceSpan.Value;
            // An Unknow tolerance type falls back to FullSpan. Accuracy must already exist, since
            // it is dereferenced here.
            if (uut.SelectedToleranceType == AccuracyType.Unknow)
                Accuracy.Type = AccuracyType.FullSpan;
            else
                Accuracy.Type = uut.SelectedToleranceType;
            // A missing wire type is judged by RTDWireTypeID, and in that case the two-wire type
            // is the default.
            if (uut.RTDWireTypeID == null)
                WireType = RTDWireType.Wire2;
            else
                WireType = uut.RTDWireType;
        }

        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            if (SubUUTType != null)
                UUT.UUTSubType = SubUUTType;
            if (InputSignalType != null)
                UUT.Pro_InputSignalTypeObject = InputSignalType;
            if (!double.IsNaN(InputSignalLRV))
                UUT.InputSignalLRV = InputSignalLRV;
            if (!double.IsNaN(InputSignalURV))
                UUT.InputSignalURV = InputSignalURV;
            if (InputSignalUnit != null)
                UUT.Pro_InputSignalUnit = InputSignalUnit;

            // Written only when both ends and the unit are known, using the values just stored on
            // UUT; for example, LRV 0 and URV 100 give "(0~100)" followed by UUT.InputSignalUnit.
            if (!double.IsNaN(InputSignalLRV) && !double.IsNaN(InputSignalURV) &&
                InputSignalUnit != null)
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            if (!double.IsNaN(Resolution))
                UUT.UUTResolution = Resolution;
            if (!double.IsNaN(FullScaleAccuracy))
                UUT.ToleranceSpan = FullScaleAccuracy;
            if (Accuracy != null)
                UUT.SelectedToleranceType = Accuracy.Type;
            // Written with no null check, unlike the fields above.
            UUT.RTDWireType = WireType;
            return UUT;
        }
    }
}
