/*
 * Holds the specification of a loop transmitter: its input is an electric signal range and unit,
 * and its output is the TransMitter range and unit that this class uses but does not declare. The
 * constructor copies input, output, accuracy and resolution from a UUT. Initialization assigns
 * fixed defaults and the option lists. PressureToEMF maps an input value onto the output range
 * through the selected transfer function, and ConvertToUUT writes the fields back onto the UUT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.MetrologyBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Domain;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// LOOP回路校准仪牵引的压力规格信息
    /// </summary>
    [Serializable]
    public class LOOPSensorsTransmittersGaugeInfo : TransmitterGaugeParaBase
    {
        #region Input

        private ElectricSignalUnit _InputSeletedItem;
        public ElectricSignalUnit InputSeletedItem
        {
            get
            {
                return _InputSeletedItem;
            }
            set
            {
                SetPropertyValue<ElectricSignalUnit>(ref _InputSeletedItem, value, () => InputSeletedItem);
                // Writes the unit's Name straight into the InputUnitStr backing field. This is the
                // only way that text changes, because the InputUnitStr setter discards what it is
                // given.
                SetPropertyValue<string>(ref _InputUnitStr, value.Name, () => InputUnitStr);
            }
        }

        #region InputList
        public List<ElectricSignalUnit> InputList
        { get; set; }

        #endregion InputList

        #region InputUpValue
        /// <summary>
        /// These limits start at 0 rather than NaN, so ConvertToUUT's NaN checks pass unless NaN is
        /// assigned.
        /// </summary>
        private double _InputUpValue;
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
        #endregion InputUpValue

        #region InputDownValue
        private double _InputDownValue;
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
        #endregion InputDownValue

        #region InputUnitStr
        private string _InputUnitStr = "";
        public string InputUnitStr
        {
            get
            {
                return _InputUnitStr;
            }
            // Assignments are discarded; the text follows InputSeletedItem instead.
            set
            {
            }
        }
        #endregion InputUnitStr


        #endregion Input

        #region Constructors
        public LOOPSensorsTransmittersGaugeInfo(UUT uut)
            : base(uut)
        {
            // 主量程
            if (uut != null && uut.InputSignalLRV.HasValue && uut.InputSignalURV.HasValue && uut.Pro_InputEleSignalObject != null)
            {
                this.InputUpValue = (double)this.UUT.InputSignalURV.Value;
                this.InputDownValue = (double)uut.InputSignalLRV.Value;
                this.InputSeletedItem = uut.Pro_InputEleSignalObject;
            }
            //输出量
            if (uut != null && uut.Pro_OutputEleSignalObject != null && uut.OutputSignalLRV.HasValue && uut.OutputSignalURV.HasValue)
            {
                TransMitterDownValue = (double)uut.OutputSignalLRV.Value;
                TransMitterUpValue = (double)uut.OutputSignalURV.Value;
                this.TransMitterUnit = uut.Pro_OutputEleSignalObject;
            }
            // 精度
            if (uut != null && uut.ToleranceSpan.HasValue)
            {
                this.FullScaleAccuracy = (double)uut.ToleranceSpan.Value;
            }
            if (uut.Resolution.HasValue)
            {
                this.Resolution = (double)uut.Resolution.Value;
            }
        }

        public LOOPSensorsTransmittersGaugeInfo()
        {
        }
        #endregion Constructors

        public override void Initialization()
        {
            base.Initialization();
            // Every value here is assigned unconditionally. Accuracy, resolution and both ranges
            // read from a UUT are therefore replaced by these defaults whenever this runs after
            // the constructor.
            FullScaleAccuracy = 0.05;
            Resolution = 0.001;
            InputUpValue = 100.0;
            InputDownValue = 0.0;
            InputList = ElectricSignalUnit.GetLoopSignalTypeWithoutConvertor();
            // The input unit defaults to the first list entry; a null or empty list leaves it
            // unset.
            if (InputList != null && InputList.Count > 0)
            {
                this.InputSeletedItem = InputList.FirstOrDefault();

            }
            TransMitterDownValue = 4.0;
            TransMitterUpValue = 20.0;
            TransMitterUnit = ElectricSignalUnit.mA;
            OutputSignalUnitList = ElectricSignalUnit.GetLoopConvertorSignalType();
            TransMittersType =UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_LOOP_TRANSMITTER);
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            // The first transfer function in the list becomes the selection.
            TransferFunctionSeletedItem = TransferFunctionList.FirstOrDefault();
        }

        public override double PressureToEMF(double pressure)
        {
            // Starts as the input value, so a transfer function other than the three below returns
            // it unchanged.
            double result = pressure;
            double inputSpan = InputUpValue - InputDownValue;
            double outputSpan = TransMitterUpValue - TransMitterDownValue;
            double inputValue = pressure - InputDownValue;
            if (TransferFunctionSeletedItem == TransferFunction.Linear)
            {
                // Example with input 0 to 100 and output 4 to 20: 50 gives 50 / 100 * 16 + 4 = 12.
                result = TransMitterDownValue + inputValue / inputSpan * outputSpan;
            }
            else if (TransferFunctionSeletedItem == TransferFunction.SquareRoot)
            {
                double symbol = inputValue * inputSpan >= 0 ? 1 : -1;
                // With the same ranges, 25 gives sqrt(0.25) = 0.5; times 16 plus 4 is 12. The
                // symbol makes inputs below the lower limit come out below the lower output value.
                result = symbol * Math.Sqrt(Math.Abs(inputValue) / Math.Abs(inputSpan)) * outputSpan + TransMitterDownValue;
            }
            else if (TransferFunctionSeletedItem == TransferFunction.Square)
            {
                double symbol = inputValue * inputSpan >= 0 ? 1 : -1;
                // Pow works on absolute values, and symbol supplies the sign. With the same
                // ranges, 50 gives 0.25 * 16 + 4 = 8.
                result = symbol * Math.Pow(Math.Abs(inputValue) / Math.Abs(inputSpan), 2) * outputSpan + TransMitterDownValue;
            }
            return result;
        }

        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            // The NaN and null checks leave the UUT's earlier fields in place for any unset value.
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
            // 输出量
            if (!double.IsNaN(TransMitterUpValue))
            {
                UUT.OutputSignalURV = TransMitterUpValue;
            }
            if (!double.IsNaN(TransMitterDownValue))
            {
                UUT.OutputSignalLRV = TransMitterDownValue;
            }
            if (TransMitterUnit != null)
            {
                UUT.Pro_OutputEleSignalObject = TransMitterUnit;
            }
            // 精度
            if (!double.IsNaN(FullScaleAccuracy))
            {
                UUT.ToleranceSpan = FullScaleAccuracy;
            }
            if (!double.IsNaN(Resolution))
            {
                UUT.Resolution = this.Resolution;
            }
            if (TransferFunctionSeletedItem != null)
            {
                // The transfer function is stored on the UUT as its ID narrowed to a byte, not as
                // the function object.
                UUT.TransferFuncation =(byte)TransferFunctionSeletedItem.ID;
            }
            return this.UUT;
        }
    }
}
