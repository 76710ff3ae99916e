/*
 * Holds the gauge settings for a differential-pressure flowmeter: an input range with its unit, an
 * electric output range with its unit, a transfer function, accuracy and resolution. A UUT record
 * fills these through the constructor, Initialization supplies defaults and choice lists, and
 * ConvertToUUT writes them back onto the record. PressureToEMF maps an input value onto the output
 * range using the selected transfer function, and OutputRangeUp/OutputRangeDown expose the output
 * bounds through IOutputRange. Selecting an input or output unit also refreshes the matching
 * unit-name string, so each pair stays in step as long as the selection properties are used.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// FLOW差压流量计表头信息
    /// </summary>
    [Serializable]
    public class FLOWDeltaPressureFlowmetersGaugeInfo : FlowGaugeParaBase, ISingalConverterLikeTransmitter, IOutputRange
    {
        private Unit _InputSeletedItem;
        /// <summary>
        /// 测量范围
        /// </summary>
        public Unit InputSeletedItem
        {
            get { return _InputSeletedItem; }
            set
            {
                // A null assignment is ignored, so the previous selection and InputUnitStr both
                // remain; a non-null unit also copies its Name into InputUnitStr, raising change
                // notification for both properties.
                if (value != null)
                {
                    base.SetPropertyValue(ref _InputSeletedItem, value, "InputSeletedItem");
                    base.SetPropertyValue(ref _InputUnitStr, value.Name, "InputUnitStr");
                }
            }
        }
        private ElectricSignalUnit _OutputSeletedItem;
        /// <summary>
        /// 输出范围
        /// </summary>
        public ElectricSignalUnit OutputSeletedItem
        {
            get { return _OutputSeletedItem; }
            set
            {
                // Same rule as the input side: null is ignored, and a non-null signal unit also
                // writes its Name into OutputUnitStr.
                if (value != null)
                {
                    base.SetPropertyValue(ref _OutputSeletedItem, value, "OutputSeletedItem");
                    base.SetPropertyValue(ref _OutputUnitStr, value.Name, "OutputUnitStr");
                }
            }
        }
        /// <summary>
        /// 测量范围
        /// </summary>
        public List<Unit> InputList { get; set; }
        /// <summary>
        /// Choices for OutputSeletedItem, filled by Initialization from
        /// FlowMeterSignalType.GetFlowElectricSignalList.
        /// </summary>
        public List<ElectricSignalUnit> OutputList { get; set; }
        private double _OutputUpValue;//输出量上限
        public double OutputUpValue
        {
            get { return _OutputUpValue; }
            set { base.SetPropertyValue(ref _OutputUpValue, value, "OutputUpValue"); }
        }
        private double _OutputDownValue;//输出量下限
        public double OutputDownValue
        {
            get { return _OutputDownValue; }
            set { base.SetPropertyValue(ref _OutputDownValue, value, "OutputDownValue"); }
        }
        private double _InputUpValue;//输入量上限
        public double InputUpValue
        {
            get { return _InputUpValue; }
            set { base.SetPropertyValue(ref _InputUpValue, value, "InputUpValue"); }
        }
        private double _InputDownValue;//输入量下限
        public double InputDownValue
        {
            get { return _InputDownValue; }
            set { base.SetPropertyValue(ref _InputDownValue, value, "InputDownValue"); }
        }
        private string _InputUnitStr = "";//输入量单位
        /// <summary>
        /// Can be set on its own without changing InputSeletedItem, but every non-null assignment
        /// to InputSeletedItem overwrites it with that unit's Name.
        /// </summary>
        public string InputUnitStr
        {
            get { return _InputUnitStr; }
            set { base.SetPropertyValue(ref _InputUnitStr, value, "InputUnitStr"); }
        }
        private string _OutputUnitStr = "";//输出量单位
        public string OutputUnitStr
        {
            get { return _OutputUnitStr; }
            set { base.SetPropertyValue(ref _OutputUnitStr, value, "OutputUnitStr"); }
        }
        /// <summary>
        /// Each group is copied only when all its parts are present: the input range needs both
        /// bounds and a unit, the output range needs both bounds and an output signal object;
        /// accuracy and resolution are copied individually, and anything missing keeps the value
        /// left by the base constructor or the field defaults.
        /// </summary>
        public FLOWDeltaPressureFlowmetersGaugeInfo(UUT uut)
            : base(uut)
        {
            if (uut != null && uut.InputSignalLRV.HasValue && uut.InputSignalURV.HasValue && uut.InputSignalUnitObject != null)
            {
                InputUpValue = (double)uut.InputSignalURV.Value;
                InputDownValue = (double)uut.InputSignalLRV.Value;
                if (uut.InputSignalUnitObject != null)
                    InputSeletedItem = uut.InputSignalUnitObject;

            }
            if (uut != null && uut.OutputSignalURV.HasValue && uut.OutputSignalLRV.HasValue && uut.Pro_OutputEleSignalObject != null)
            {
                OutputUpValue = (double)uut.OutputSignalURV.Value;
                OutputDownValue = (double)uut.OutputSignalLRV.Value;
                if (uut.Pro_OutputEleSignalObject != null)
                    OutputSeletedItem = uut.Pro_OutputEleSignalObject;

            }
            if (uut != null && uut.ToleranceSpan.HasValue)
            {
                FullScaleAccuracy = (double)uut.ToleranceSpan.Value;
            }
            if (uut.Resolution.HasValue)
            {
                Resolution = (double)uut.Resolution.Value;
            }

        }
        public FLOWDeltaPressureFlowmetersGaugeInfo()
        {

        }

        /// <summary>
        /// Resets to a default configuration of 0.05 accuracy, 0.001 resolution, output 4 to 20 and
        /// input 0 to 250, then loads the choice lists and selects the first entry of each; a null
        /// or empty unit list leaves the current selection as it is.
        /// </summary>
        public override void Initialization()
        {
            base.Initialization();
            FullScaleAccuracy = 0.05;
            Resolution = 0.001;
            this.OutputDownValue = 4;
            this.OutputUpValue = 20;
            this.InputDownValue = 0;
            this.InputUpValue = 250;
            InputList = FlowMeterSignalType.GetFlowDeltaPressureInputSignalList();
            OutputList = FlowMeterSignalType.GetFlowElectricSignalList();
            if (InputList != null && InputList.Count > 0)
            {
                this.InputSeletedItem = InputList.FirstOrDefault();
            }
            if (OutputList != null && OutputList.Count > 0)
            {
                this.OutputSeletedItem = OutputList.FirstOrDefault();
            }
            // FirstOrDefault yields null when the transfer-function list is empty, and that
            // replaces the Linear value set by the field initializer.
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            TransferFunctionSeletedItem = TransferFunctionList.FirstOrDefault();
        }
        /// <summary>
        /// Starts as Linear, so PressureToEMF has a defined mode before Initialization picks the
        /// first list entry.
        /// </summary>
        private TransferFunction _TransferFunctionSeletedItem = TransferFunction.Linear;
        public TransferFunction TransferFunctionSeletedItem
        {
            get { return _TransferFunctionSeletedItem; }
            set
            {
                SetPropertyValue(ref _TransferFunctionSeletedItem, value, "TransferFunctionSeletedItem");
            }
        }
        private List<TransferFunction> _TransferFunctionList;
        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return _TransferFunctionList;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList");
            }
        }
        /// <summary>
        /// 根据压力值计算出电压值
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public double PressureToEMF(double pressure)
        {
            // EMF starts as the input itself, and that is what is returned when the selected
            // transfer function is none of the three handled below.
            double EMF = pressure;
            // Spans shared by all three branches; with the defaults (input 0 to 250, output 4 to
            // 20) they are 250 and 16.
            double cal_PressureRange = InputUpValue - InputDownValue;
            double cal_EMFRange = OutputUpValue - OutputDownValue;
            double cal_TmpPressure = pressure - InputDownValue;
            //传输函数为线性
            if (TransferFunctionSeletedItem == TransferFunction.Linear)
            {
                // Linear example with the defaults: 125 gives 4 + 125 / 250 * 16 = 12. If
                // InputUpValue equals InputDownValue the division gives a non-finite result.
                EMF = OutputDownValue + cal_TmpPressure / cal_PressureRange * cal_EMFRange;
            }
            //开方
            else if (TransferFunctionSeletedItem == TransferFunction.SquareRoot)
            {
                // The sign is -1 when the input lies on the other side of InputDownValue from the
                // span, which mirrors the curve below the lower output; the root is taken of the
                // absolute ratio so Math.Sqrt never sees a negative argument.
                double eph_tmp = (cal_TmpPressure * cal_PressureRange) >= 0 ? 1 : -1;
                // Example with the defaults: 62.5 gives sqrt(62.5 / 250) = 0.5, so 0.5 * 16 + 4 =
                // 12; -62.5 gives -0.5 * 16 + 4 = -4.
                EMF = eph_tmp * System.Math.Sqrt(System.Math.Abs(cal_TmpPressure) / System.Math.Abs(cal_PressureRange)) * cal_EMFRange + OutputDownValue;
            }
            //平方
            else if (TransferFunctionSeletedItem == TransferFunction.Square)
            {
                double eph_tmp = (cal_TmpPressure * cal_PressureRange) >= 0 ? 1 : -1;
                // Example with the defaults: 125 gives (125 / 250)^2 = 0.25, so 0.25 * 16 + 4 = 8;
                // the sign factor works as in the square-root branch.
                EMF = eph_tmp * System.Math.Pow((System.Math.Abs(cal_TmpPressure) / System.Math.Abs(cal_PressureRange)), 2) * cal_EMFRange + OutputDownValue;
            }
            return EMF;
        }
        /// <summary>
        /// Reads the backing fields, so these report the same values as OutputUpValue and
        /// OutputDownValue to IOutputRange consumers.
        /// </summary>
        public double OutputRangeUp
        {
            get { return this._OutputUpValue; }
        }
        public double OutputRangeDown
        {
            get { return this._OutputDownValue; }

        }
        /// <summary>
        /// Starts from base.ConvertToUUT, then writes each number that is not NaN and each
        /// selection that is not null, so a NaN or null leaves the record's existing value in
        /// place.
        /// </summary>
        public override UUT ConvertToUUT()
        {

            base.ConvertToUUT();
            if (!Double.IsNaN(InputUpValue))
            {
                this.UUT.InputSignalURV = InputUpValue;
            }
            if (!Double.IsNaN(InputDownValue))
            {
                this.UUT.InputSignalLRV = InputDownValue;
            }
            if (InputSeletedItem != null)
            {
                this.UUT.InputSignalUnitObject = InputSeletedItem;
            }
            if (!Double.IsNaN(OutputUpValue))
            {
                this.UUT.OutputSignalURV = OutputUpValue;
            }
            if (!Double.IsNaN(OutputDownValue))
            {
                this.UUT.OutputSignalLRV = OutputDownValue;
            }
            if (OutputSeletedItem != null)
            {
                this.UUT.Pro_OutputEleSignalObject = OutputSeletedItem;
            }
            if (!Double.IsNaN(FullScaleAccuracy))
            {
                this.UUT.ToleranceSpan = FullScaleAccuracy;
            }
            if (!Double.IsNaN(this.Resolution))
            {
                this.UUT.Resolution = this.Resolution;
            }

            // The record's RangeString, when non-empty, is reused as the input signal text.
            if (!String.IsNullOrEmpty(this.UUT.RangeString))
            {
                this.UUT.InputSignalString = this.UUT.RangeString;
            }
            if (!Double.IsNaN(this.OutputUpValue) && !Double.IsNaN(this.OutputDownValue) && this.OutputSeletedItem != null)
            {
                // Produces text such as "(4~20)" followed by the output unit's Name.
                this.UUT.OutputSignalString = String.Format("({0}~{1}){2}", this.OutputDownValue, this.OutputUpValue, this.OutputSeletedItem.Name);
            }
            // Stores the selected transfer function's ID as a byte.
            this.UUT.TransferFuncation = (byte)this.TransferFunctionSeletedItem.ID;
            return this.UUT;
        }
    }
}
