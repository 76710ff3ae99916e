/*
 * Holds the specification of a loop indicator under calibration as bindable properties: an
 * electric input range and unit, an output range with its unit and signal type, and a transfer
 * function linking the two. Values arrive from a UUT record through the constructor or ParseUUT.
 * Initialization then fills any range limit still NaN with 4 to 20 and normalises accuracy and
 * resolution. ConvertToUUT writes the values back onto the UUT. InputToOutput and OutputToInput
 * use both ranges and the selected function to convert readings in either direction, and the range
 * strings format the same ranges for display.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    [Serializable]
    public class LOOPIndicatorsGaugeInfo : ProcessGaugeInfo
    {
        #region TransferFunction
        /// <summary>
        /// Defaults to Linear, so both conversion methods use the straight-line mapping until
        /// another function is chosen.
        /// </summary>
        private TransferFunction _TransferFunctionSeletedItem = TransferFunction.Linear;
        /// <summary>
        /// Calls GetTransferFunctiontItems on every read rather than keeping its own list.
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return TransferFunction.GetTransferFunctiontItems();
            }

        }
        public TransferFunction TransferFunctionSeletedItem
        {
            get
            {
                return _TransferFunctionSeletedItem;
            }
            set
            {
                SetPropertyValue<TransferFunction>(ref _TransferFunctionSeletedItem, value, () => TransferFunctionSeletedItem);
            }
        }
        #endregion TransferFunction

        #region Input

        /// <summary>
        /// Filled by Initialization from ElectricSignalUnit.GetProUnits and null until then.
        /// </summary>
        public List<ElectricSignalUnit> InputList { get; private set; }

        private ElectricSignalUnit _InputSeletedItem = ElectricSignalUnit.mA;
        public ElectricSignalUnit InputSeletedItem
        {
            get
            {
                return _InputSeletedItem;
            }
            set
            {
                SetPropertyValue<ElectricSignalUnit>(ref _InputSeletedItem, value, () => InputSeletedItem);
                // Also copies the unit's Name into InputUnitStr, so choosing an input unit updates
                // the unit text used by InputRangeStr. A later direct assignment to InputUnitStr
                // can make the two differ.
                SetPropertyValue<string>(ref _InputUnitStr, value.Name, () => InputUnitStr);

            }
        }

        /// <summary>
        /// NaN marks a limit as not set: Initialization replaces it with a default and ConvertToUUT
        /// skips it. The same holds for the other three range limits.
        /// </summary>
        private double _InputUpValue = double.NaN;
        public double InputUpValue
        {
            get
            {
                return _InputUpValue;
            }
            set
            {
                SetPropertyValue<double>(ref _InputUpValue, value, () => InputUpValue);
            }
        }

        private double _InputDownValue = double.NaN;
        public double InputDownValue
        {
            get
            {
                return _InputDownValue;
            }
            set
            {
                SetPropertyValue<double>(ref _InputDownValue, value, () => InputDownValue);
            }

        }

        private string _InputUnitStr = "";
        public string InputUnitStr
        {
            get
            {
                return _InputUnitStr;
            }
            set
            {
                SetPropertyValue<string>(ref _InputUnitStr, value, () => InputUnitStr);


            }
        }
        #endregion Input

        #region Output

        
        private SignalType _OutputSignalType = SignalType.ElectricSignal;
        public SignalType OutputSignalType
        {
            get
            {
                return _OutputSignalType;
            }
            set
            {
                SetPropertyValue<SignalType>(ref _OutputSignalType, value, () => OutputSignalType);
            }
        }
        
        private double _OutputUpValue = double.NaN;
        public double OutputUpValue
        {
            get
            {
                return _OutputUpValue;
            }
            set
            {
                SetPropertyValue<double>(ref _OutputUpValue, value, () => OutputUpValue);
            }
        }

        private double _OutputDownValue = double.NaN;
        public double OutputDownValue
        {
            get
            {
                return _OutputDownValue;
            }
            set
            {
                SetPropertyValue<double>(ref _OutputDownValue, value, () => OutputDownValue);
            }

        }

        
        private string _OutputUnitStr = "";
        public string OutputUnitStr
        {
            get
            {
                return _OutputUnitStr;
            }
            set
            {
                SetPropertyValue<string>(ref _OutputUnitStr, value, () => OutputUnitStr);


            }
        }

        private Unit _OutputUnit;
        public Unit OutputUnit
        {
            get
            {
                return _OutputUnit;
            }
            set
            {
                // OutputUnitStr follows the unit's Display only when SetPropertyValue reports the
                // unit as changed, so assigning the same unit again leaves the text alone.
                if (SetPropertyValue<Unit>(ref _OutputUnit, value, () => OutputUnit))
                {
                    OutputUnitStr = value.Display;
                }
            }
        }

        #endregion Output

        #region Constructors
        public LOOPIndicatorsGaugeInfo(UUT uut)
            : base(uut)
        {
            // Each block checks uut for null on its own, so a null uut leaves every default in
            // place.
            if (uut != null && uut.Pro_InputEleSignalObject != null)
            {
                InputSeletedItem = uut.Pro_InputEleSignalObject;
            }
            // The input range is copied only when both limits are present; a UUT with one limit
            // leaves both fields at NaN.
            if (uut != null && uut.InputSignalLRV.HasValue && uut.InputSignalURV.HasValue)
            {
                this.InputDownValue = (double)uut.InputSignalLRV.Value;
                this.InputUpValue = (double)uut.InputSignalURV.Value;
            }
            if ((uut != null) &&(TransferFunction)uut.TransferFunctionObject != null)
            { 
                TransferFunctionSeletedItem = uut.TransferFunctionObject;
            }
            // 精度
            if (uut != null && uut.ToleranceSpan.HasValue)
            {
                // ToleranceSpan becomes the full-scale accuracy, which ConvertToUUT later writes
                // back to the same UUT field.
                FullScaleAccuracy = (double)uut.ToleranceSpan.Value;
            }
            if (uut != null && uut.UUTResolution.HasValue)
            {
                this.Resolution = (double)uut.UUTResolution.Value;
            }
        }
        public LOOPIndicatorsGaugeInfo()
        {
        }
        #endregion Constructors

        public override void Initialization()
        {
            base.Initialization();
            // InputList is built here, not in the constructors.
            InputList = ElectricSignalUnit.GetProUnits();
            // Only NaN limits get the 4 to 20 defaults, so limits already read from a UUT survive.
            // For example, a 0 to 100 range stays 0 to 100.
            if (double.IsNaN(InputDownValue)) InputDownValue = 4.0;
            if (double.IsNaN(InputUpValue)) InputUpValue = 20.0;
            if (double.IsNaN(OutputDownValue)) OutputDownValue = 4.0;
            if (double.IsNaN(OutputUpValue)) OutputUpValue = 20.0;
            // Both unit texts fall back to InputSeletedItem.DisplayName, which is mA unless a UUT
            // supplied another unit. This uses DisplayName, while the InputSeletedItem setter uses
            // Name.
            if (string.IsNullOrEmpty(OutputUnitStr)) OutputUnitStr = InputSeletedItem.DisplayName;
            if (string.IsNullOrEmpty(InputUnitStr)) InputUnitStr = InputSeletedItem.DisplayName;
            // An accuracy of exactly 0 becomes 1. Any resolution above 1 is replaced by 0.01: 5
            // becomes 0.01, while 0.5 is kept.
            if (FullScaleAccuracy == 0) this.FullScaleAccuracy = 1;
            if (Resolution > 1)
                this.Resolution = 0.01;
            
        }


        /// <summary>
        /// Each field is overwritten only when the UUT holds a value for it, so missing values keep
        /// what the object already had. Unlike the constructor, this also reads the output range,
        /// unit and signal type.
        /// </summary>
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            //输入量
            if (uut.InputSignalLRV.HasValue)
            {
                this.InputDownValue = (double)uut.InputSignalLRV.Value;
            }
            if (uut.InputSignalURV.HasValue)
            {
                this.InputUpValue = (double)uut.InputSignalURV.Value;
            }
            if (uut.Pro_InputSignalUnit != null)
            {
                // Sets only the unit text, not InputSeletedItem, so after parsing the selected
                // unit object and the displayed unit can differ.
                this.InputUnitStr = uut.Pro_InputSignalUnit.Display;
            }
            //分辨力
            if (uut.UUTResolution.HasValue)
            {
                this.Resolution = (double)uut.UUTResolution.Value;
            }
            //精度
            if (uut.ToleranceSpan.HasValue)
            {
                this.FullScaleAccuracy = (double)uut.ToleranceSpan.Value;
            }
            //回路表输出量
            if (uut.LoopIndicatorOutputSignalLRV.HasValue)
            {
                this.OutputDownValue = (double)uut.LoopIndicatorOutputSignalLRV.Value;
            }
            if (uut.LoopIndicatorOutputSignalURV.HasValue)
            {
                this.OutputUpValue = (double)uut.LoopIndicatorOutputSignalURV.Value;
            }
            if (uut.LoopIndicatorOutputSignalUnit != null)
            {
                this.OutputUnit = uut.LoopIndicatorOutputSignalUnit;
                // Assigned explicitly because the OutputUnit setter updates OutputUnitStr only
                // when the unit actually changes.
                this.OutputUnitStr = uut.LoopIndicatorOutputSignalUnit.Display;
            }
             if (uut.LoopIndicatorOutputSignalType != null)
            {
                this.OutputSignalType = uut.LoopIndicatorOutputSignalType;
            }
        }

        public override UUT ConvertToUUT()
        {
            // The base result is discarded, and the UUT property is filled and returned instead.
            // NaN values and null references are skipped, so those UUT fields keep their earlier
            // contents rather than being cleared.
            base.ConvertToUUT();
            if (TransferFunctionSeletedItem != null)
            {
                UUT.TransferFunctionObject = TransferFunctionSeletedItem;
            }

            if (!double.IsNaN(InputUpValue))
            {
                UUT.InputSignalURV = InputUpValue;
            }
            if (!double.IsNaN(InputDownValue))
            {
                UUT.InputSignalLRV = InputDownValue;
            }
            if (InputSeletedItem != null)
            {
                UUT.Pro_InputEleSignalObject = InputSeletedItem;
            }
            if (!double.IsNaN(FullScaleAccuracy))
            {
                UUT.ToleranceSpan = FullScaleAccuracy;
            }
            if (!double.IsNaN(Resolution))
            {
                UUT.Resolution = this.Resolution;
            }
            if (!double.IsNaN(OutputUpValue))
            {
                UUT.LoopIndicatorOutputSignalURV =OutputUpValue;
            }
            if (!double.IsNaN(OutputDownValue))
            {
                UUT.LoopIndicatorOutputSignalLRV = OutputDownValue;
            }
            if (OutputUnit != null)
            {
                UUT.LoopIndicatorOutputSignalUnit = OutputUnit;
            }
            if(OutputSignalType != null)
            {
                UUT.LoopIndicatorOutputSignalType=OutputSignalType;
            }
            return this.UUT;
        }

        public string InputRangeStr
        {
            get
            {
                // For example, limits 4 and 20 with unit text "mA" give "(4~20)mA". If either
                // limit is NaN the result is empty. The text is rebuilt on every read.
                if (!double.IsNaN(InputDownValue) && !double.IsNaN(InputUpValue))
                {
                    return string.Format("({0}~{1}){2}", InputDownValue, InputUpValue, InputUnitStr);
                }
                else
                    return string.Empty;
            }
        }
        public string OutputRangeStr
        {
            get
            {
                if (!double.IsNaN(OutputDownValue) && !double.IsNaN(OutputUpValue))
                {
                    return string.Format("({0}~{1}){2}", OutputDownValue, OutputUpValue, OutputUnitStr);
                }
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 输入转输出
        /// </summary>
        public double InputToOutput(double input)
        {
            // The result starts as the input, so a transfer function other than the three handled
            // below passes the value through unchanged.
            double result = input;
            // All three branches use the spans and the offset from the lower input limit. A zero
            // input span makes the divisions yield infinity or NaN rather than throw.
            double inputSpan = InputUpValue - InputDownValue;
            double outputSpan = OutputUpValue - OutputDownValue;
            double inputValue = input - InputDownValue;
            if (TransferFunctionSeletedItem == TransferFunction.Linear)
            {
                // Example with input 4 to 20 and output 0 to 100: input 12 gives an offset of 8,
                // then 8 * 100 / 16 = 50.
                result = OutputDownValue + inputValue * outputSpan / inputSpan;
            }
            else if (TransferFunctionSeletedItem == TransferFunction.SquareRoot)
            {
                // The root only takes a non-negative ratio, so symbol carries the sign for inputs
                // below the lower limit. With the same ranges, input 8 gives an offset of 4,
                // sqrt(4/16) = 0.5, result 50.
                int symbol = inputValue * inputSpan >= 0 ? 1 : -1;
                result = OutputDownValue + symbol * Math.Sqrt(Math.Abs(inputValue) / Math.Abs(inputSpan)) * outputSpan;
            }
            else if (TransferFunctionSeletedItem == TransferFunction.Square)
            {
                // Squaring drops the sign of the ratio, and symbol restores it. With the same
                // ranges, input 12 gives (8/16)² = 0.25, result 25.
                int symbol = inputValue * inputSpan >= 0 ? 1 : -1;
                result = OutputDownValue + symbol * Math.Pow(inputValue / inputSpan, 2) * outputSpan;
            }
            return result;
        }

        /// <summary>
        /// 输出转输入
        /// </summary>
        public double OutputToInput(double output)
        {
            // Anything other than SquareRoot and Square, including Linear and unrecognised
            // functions, takes the linear inverse below. InputToOutput instead passes unrecognised
            // functions through unchanged.
            double result = output;
            double inputSpan = InputUpValue - InputDownValue;
            double outputSpan = OutputUpValue - OutputDownValue;
            double outputValue = output - OutputDownValue;
            // The non-linear inverses carry the sign separately, so outputs on either side of the
            // lower value map back through the same function.
            if (TransferFunctionSeletedItem == TransferFunction.SquareRoot)
            {
                int symbol = outputValue * outputSpan >= 0 ? 1 : -1;
                // Inverts the square root. Output 50 with output 0 to 100 and input 4 to 20 gives
                // (50/100)² = 0.25; times 16 is 4, plus 4 returns 8, matching the forward example.
                result = symbol * Math.Pow(outputValue / outputSpan, 2) * inputSpan + InputDownValue;
            }
            else if (TransferFunctionSeletedItem == TransferFunction.Square)
            {
                int symbol = outputValue * outputSpan >= 0 ? 1 : -1;
                // Inverts the square. Output 25 gives sqrt(0.25) = 0.5; times 16 is 8, plus 4
                // returns 12.
                result = symbol * Math.Sqrt(Math.Abs(outputValue / outputSpan)) * inputSpan + InputDownValue;
            }
            else
            {
                // Output 50 with the same ranges gives 50 * 16 / 100 + 4 = 12.
                result = outputValue * inputSpan / outputSpan + InputDownValue;
            }
            return result;
        }

    }
}
