/*
 * Holds the calibration settings of a temperature transmitter and converts between input
 * temperature and output signal. Beyond the base fields it keeps a transmitter sub type, a HART
 * item and an output-signal visibility flag. ParseUUT and ConvertToUUT copy input and output
 * ranges, units, resolution, accuracy, wire type and transfer function to and from a UUT record.
 * The three conversion methods map values through those ranges and the transfer function, and
 * SelectionChanged sets the visibility and output range according to the selected sub type.
 */
using System;
using System.Linq;
using System.Windows;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// 温度变送器（校准UUTInfo）
    /// </summary>
    [Serializable]
    public class Pro_TemperatureTransmitterGaugeInfo : Pro_TemperatureGaugeInfoBase 
    {
        /// <summary>
        /// Starts visible; SelectionChanged collapses it for some sub types.
        /// </summary>
        private Visibility _IsOutputSignalVisibility = Visibility.Visible;

        private UUTType _TransMittersType;
        public UUTType TransMittersType
        {
            get { return _TransMittersType; }
            set { SetPropertyValue<UUTType>(ref _TransMittersType, value, () => TransMittersType); }
        }

        private HART _HARTProcessItem;
        public HART HARTProcessItem
        {
            get { return _HARTProcessItem; }
            set { SetPropertyValue<HART>(ref _HARTProcessItem, value, () => HARTProcessItem); }
        }

        public Visibility IsOutputSignalVisibility
        {
            get { return _IsOutputSignalVisibility; }
            set { SetPropertyValue<Visibility>(ref _IsOutputSignalVisibility, value, () => IsOutputSignalVisibility); }
        }

        public Pro_TemperatureTransmitterGaugeInfo(UUT uut)
            : base(uut)
        {
        }

        public Pro_TemperatureTransmitterGaugeInfo()
            : base()
        {
        }

        public override void Initialization()
        {
            base.Initialization();

            FullScaleAccuracy = 0.5;
            Resolution = 0.001;
            InputSignalLRV = 0;
            InputSignalURV = 100;
            InputSignalUnit = TemperatureUnit.C;

            // The output defaults to a 4 to 20 mA range.
            OutputSignalLRV = 4;
            OutputSignalURV = 20;
            OutputSignalUnit = ElectricSignalUnit.mA;

            // TransMittersType and SubUUTType are both set to the same default sub type ID.
            TransMittersType = UUTTypeHelper.GetUUTSubType(40002010);

            UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TRANSMITTER);
            SubUUTType = UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 40002010);
        }
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            if (uut.UUTSubType != null)
            {
                TransMittersType = uut.UUTSubType;
            }
            if (uut.Pro_InputSignalTypeObject != null)
            {
                InputSignalType = uut.Pro_InputSignalTypeObject;
            }
            if (uut.InputSignalLRV.HasValue)
            {
                InputSignalLRV = uut.InputSignalLRV.Value;
            }
            if (uut.InputSignalURV.HasValue)
            {
                InputSignalURV = uut.InputSignalURV.Value;
            }
            // The input unit is copied with no guard, unlike the range values around it.
            InputSignalUnit = uut.Pro_InputSignalUnit;

            if (uut.Resolution.HasValue)
            {
                Resolution = uut.Resolution.Value;
            }
            if (uut.ToleranceSpan.HasValue)
            {
                // The record's ToleranceSpan maps to FullScaleAccuracy here, and ConvertToUUT
                // writes it back the same way.
                FullScaleAccuracy = uut.ToleranceSpan.Value;
            }
            if (uut.OutputSignalLRV.HasValue)
            {
                OutputSignalLRV = uut.OutputSignalLRV.Value;
            }
            if (uut.OutputSignalURV.HasValue)
            {
                OutputSignalURV = uut.OutputSignalURV.Value;
            }

            if (uut.Pro_OutputSignalUnit != null)
            {
                OutputSignalUnit = uut.Pro_OutputSignalUnit;
            }

            // The wire type and transfer function are taken from the record with no guard.
            WireType = uut.Pro_TransmitterWireType;

            TransferFunction = uut.TransferFunctionObject;
        }
        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();

            if (TransMittersType != null)
            {
                UUT.UUTSubType = TransMittersType;
            }
            if (InputSignalType != null)
            {
                UUT.Pro_InputSignalTypeObject = InputSignalType;
            }
            if (!double.IsNaN(InputSignalLRV))
            {
                UUT.InputSignalLRV = InputSignalLRV;
            }
            if (!double.IsNaN(InputSignalURV))
            {
                UUT.InputSignalURV = InputSignalURV;
            }
            UUT.Pro_InputSignalUnit = InputSignalUnit;

            // The guard checks this object's values, which were just copied onto the record, so
            // the nullable .Value reads below have values; the string takes the form "(LRV~URV)"
            // followed by the record's InputSignalUnit text, e.g. "(0~100)" plus the unit.
            if (!double.IsNaN(InputSignalLRV) && !double.IsNaN(InputSignalURV) && InputSignalUnit != null)
            {
                UUT.InputSignalString = String.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }

            if (!double.IsNaN(OutputSignalLRV) && !double.IsNaN(OutputSignalURV) && OutputSignalUnit != null)
            {
                // Uses this object's values and the unit's Name, e.g. "(4~20)" followed by that
                // name.
                UUT.OutputSignalString = String.Format("({0}~{1}){2}", OutputSignalLRV, OutputSignalURV, OutputSignalUnit.Name);
            }

            if (!double.IsNaN(Resolution))
            {
                UUT.Resolution = Resolution;
            }
            if (!double.IsNaN(FullScaleAccuracy))
            {
                UUT.ToleranceSpan = FullScaleAccuracy;
            }
            if (!double.IsNaN(OutputSignalLRV))
            {
                UUT.OutputSignalLRV = OutputSignalLRV;
            }
            if (!double.IsNaN(OutputSignalURV))
            {
                UUT.OutputSignalURV = OutputSignalURV;
            }

            if (OutputSignalUnit != null)
            {
                UUT.Pro_OutputSignalUnit = OutputSignalUnit;
            }
            UUT.Pro_TransmitterWireType = WireType;

            UUT.TransferFunctionObject = TransferFunction;
            return UUT;
        }

        /// <summary>
        /// Maps an input temperature to the expected output. With x as the offset from the input
        /// lower value, Linear gives the output lower value plus x/span times the output span,
        /// SquareRoot uses sqrt(|x|/|span|) and Square uses (x/span)². For 0 to 100 °C and 4 to 20
        /// mA, an input of 25 gives 8 linear, 12 square-root and 5 square. Any other transfer
        /// function returns the input unchanged.
        /// </summary>
        public double GetStandardOutputValue(double inputValue)
        {
            double o = inputValue;

            var temp = (InputSignalURV - InputSignalLRV);
            var w = (OutputSignalURV - OutputSignalLRV);

            var x = inputValue - InputSignalLRV;
            if (TransferFunction == TransferFunction.Linear)
            {
                o = OutputSignalLRV + (x / temp) * w;
            }
            else if (TransferFunction == TransferFunction.SquareRoot)
            {
                // The sign term keeps inputs below the lower range value below the output lower
                // value, e.g. -25 gives 4 - 0.5·16 = -4.
                double s = (((x * temp) >= 0) ? 1 : -1);
                o = s * Math.Sqrt(Math.Abs(x) / Math.Abs(temp)) * w + OutputSignalLRV;
            }
            else if (TransferFunction == TransferFunction.Square)
            {
                double s = (((x * temp) >= 0) ? 1 : -1);
                o = s * Math.Pow((x / temp), 2) * w + OutputSignalLRV;
            }
            return o;
        }

        /// <summary>
        /// Reverses GetStandardOutputValue: Square takes the square root of the output fraction,
        /// SquareRoot squares it, and anything else scales it linearly. For 0 to 100 °C and 4 to 20
        /// mA, 12 mA gives 50 linear, 25 square-root and about 70.71 square.
        /// </summary>
        public double OutputSignalToTemperature(double output)
        {
            double t = output;

            var TRange = (InputSignalURV - InputSignalLRV);

            var oRange = (OutputSignalURV - OutputSignalLRV);

            var op = output - OutputSignalLRV;

            if (this.TransferFunction == TransferFunction.Square)
            {
                double s = ((op * oRange) >= 0) ? 1 : -1;
                double x = Math.Sqrt(Math.Abs(op) / Math.Abs(oRange));
                t = InputSignalLRV + s * x * TRange;
            }
            else if (this.TransferFunction == TransferFunction.SquareRoot && output > OutputSignalLRV)
            {
                double s = ((op * oRange) >= 0) ? 1 : -1;
                double x = Math.Pow(op / oRange, 2);
                t = InputSignalLRV + s * x * TRange;
            }
            else
            {
                // Also reached by SquareRoot when the output is at or below the output lower
                // value, e.g. 2 mA gives -12.5 in the example range.
                t = InputSignalLRV + op / oRange * TRange;
            }

            return t;
        }

        /// <summary>
        /// Returns the expected output at a setpoint shifted by a correction taken from e. Here e
        /// is divided by what the TC converter's DC returns for the setpoint, the converter being
        /// selected by the input signal type ID. The result goes through the same transfer-function
        /// formulas as GetStandardOutputValue.
        /// </summary>
        public double GetCompWireCorrectionValue(double e, double setpoint, double temp)
        {
            TCConverterBase convt = TSensorConverterHelper.GetTCConversion(InputSignalType.UUTTypeID);
            var dtemp = convt.DC(new MetrologyBase.Temperatures.Temperature(setpoint, InputSignalUnit));
            double setpoint2 = setpoint;
            double t = 0;
            // When DC returns zero the correction stays 0, avoiding a division by zero, and the
            // plain setpoint is mapped.
            if (dtemp != 0)
            {
                t = e / dtemp;
                // The quotient is treated as °C and converted to the input unit before it is added
                // to the setpoint.
                t = new MetrologyBase.Temperatures.Temperature(t, TemperatureUnit.C).ToUnit(InputSignalUnit).Value;
            }
            var temp2 = InputSignalURV - InputSignalLRV;

            var x = setpoint + t - InputSignalLRV;
            if (this.TransferFunction == TransferFunction.Linear)
            {
                // E.g. setpoint 50 with a correction of 1, in 0 to 100 °C and 4 to 20 mA, gives 4
                // + 0.51·16 = 12.16.
                setpoint2 = OutputSignalLRV + (setpoint + t - InputSignalLRV) / (InputSignalURV - InputSignalLRV) * (OutputSignalURV - OutputSignalLRV);
            }
            else if (this.TransferFunction == TransferFunction.SquareRoot)
            {
                double s = (((x * temp2) >= 0) ? 1 : -1);
                setpoint2 = s * Math.Sqrt(Math.Abs(setpoint + t - InputSignalLRV) / Math.Abs(InputSignalURV - InputSignalLRV)) * (OutputSignalURV - OutputSignalLRV) + OutputSignalLRV;
            }
            else if (this.TransferFunction == TransferFunction.Square)
            {
                setpoint2 = ((x * temp2) >= 0 ? 1 : -1) * Math.Pow((x / temp2), 2) * (OutputSignalURV - OutputSignalLRV) + OutputSignalLRV;
            }

            // For any other transfer function the setpoint itself is returned, without correction
            // or mapping.
            return setpoint2;
        }

        /// <summary>
        /// 切换子类别时候发生
        /// </summary>
        public override void SelectionChanged()
        {
            // With no sub type selected, visibility and output range stay as they are.
            if (SubUUTType == null)
            {
                return;
            }
            // The first ID shows the output fields. The second hides them and forces 4 to 20 mA,
            // the next two hide them and keep the current range, and any other ID shows them and
            // forces 4 to 20 mA.
            switch (SubUUTType.UUTTypeID)
            {
                case 40002010:
                    IsOutputSignalVisibility = Visibility.Visible;
                    break;
                case 40002020:
                    IsOutputSignalVisibility = Visibility.Collapsed;

                    OutputSignalLRV = 4;
                    OutputSignalURV = 20;
                    OutputSignalUnit = ElectricSignalUnit.mA;
                    break;
                case 40002030:
                case 40002040:
                    IsOutputSignalVisibility = Visibility.Collapsed;
                    break;
                default:
                    IsOutputSignalVisibility = Visibility.Visible;
                    OutputSignalLRV = 4;
                    OutputSignalURV = 20;
                    OutputSignalUnit = ElectricSignalUnit.mA;
                    break;
            }
        }
    }
}
