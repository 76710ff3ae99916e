/*
 * Describes process gauges whose input signal maps onto an output signal. A transmitter settings
 * class holds the electrical output range, a visibility switch driven by the transmitter subtype
 * and a display string for its input range. Two flow-meter classes pair a flow unit with an
 * electrical signal, in opposite directions. The flow classes share a base whose constructors run
 * the virtual Initialization, so defaults are in place before a UUT constructor copies record
 * values over them. Each flow class maps an input to its output with a linear, square-root or
 * square function, and ConvertToUUT writes the set values back to the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Temperatures;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// 流量计信息基类(涡轮/涡街/即时)
    /// </summary>
    [Serializable]
    public class FlowGaugeParaBase : ProcessGaugeInfo
    {
        /// <summary>
        /// Label text for the input side; held as bindable state and not read elsewhere in this
        /// class.
        /// </summary>
        private string _InputPropertyShowName;
        /// <summary>
        /// 一般为前级
        /// </summary>
        public string InputPropertyShowName
        {
            get
            {
                return this._InputPropertyShowName;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._InputPropertyShowName, value, "InputPropertyShowName");
            }
        }

        private string _OutputPropertyShowName;
        /// <summary>
        /// 等级
        /// </summary>
        public string OutputPropertyShowName
        {
            get
            {
                return this._OutputPropertyShowName;
            }
            set
            {
                base.SetPropertyValue<string>(ref this._OutputPropertyShowName, value, "OutputPropertyShowName");
            }
        }

        /// <summary>
        /// Calls the virtual Initialization, so a derived override runs before the derived
        /// constructor body. In the flow classes, the defaults it sets are then overwritten by
        /// their UUT constructors where the record has values.
        /// </summary>
        public FlowGaugeParaBase(UUT uut)
            : base(uut)
        {
            Initialization();
        }

        /// <summary>
        /// The parameterless path also runs Initialization, which is how the derived parameterless
        /// constructors get their defaults.
        /// </summary>
        public FlowGaugeParaBase()
        {
            Initialization();
        }
    }
    /// <summary>
    /// Transmitter settings: input range with unit text, electrical output range and unit, transfer
    /// function, RTD wire type and HART item. It also has a command that updates the output-signal
    /// visibility from the selected subtype. OutputRangeUp and OutputRangeDown expose the
    /// electrical limits for IOutputRange.
    /// </summary>
    [Serializable]
    public class TransmitterGaugeParaBase : ProcessGaugeInfo, ISingalConverterLikeTransmitter, IOutputRange
    {

        /// <summary>
        /// Excluded from serialization; only the constructors assign it, through the private
        /// setter.
        /// </summary>
        [NonSerialized]
        private IDelegateCommand _SelectionChangedCommand;
        public IDelegateCommand SelectionChangedCommand
        {
            get { return _SelectionChangedCommand; }
            private set { _SelectionChangedCommand = value; }
        }

        public TransmitterGaugeParaBase(UUT uut)
            : base(uut)
        {
            // Wires the command to UUTSubTypeSelectionChanged. TransMittersType already holds its
            // field-initializer value here, because field initializers run before any constructor
            // body.
            this.SelectionChangedCommand = new DelegateCommand(this.UUTSubTypeSelectionChanged);
            Initialization();
        }

        public TransmitterGaugeParaBase()
        {
            this.SelectionChangedCommand = new DelegateCommand(this.UUTSubTypeSelectionChanged);
            Initialization();
        }
        private Visibility _IsOutputSignalVisibility;

        public Visibility IsOutputSignalVisibility
        {
            get { return _IsOutputSignalVisibility; }
            set
            {
                SetPropertyValue(ref _IsOutputSignalVisibility, value, () => IsOutputSignalVisibility);
            }
        }

        /// <summary>
        /// Sets Visible for the two subtype IDs in the first test and Collapsed for the two in the
        /// second; any other ID leaves the current visibility unchanged. An exception, such as one
        /// from a null TransMittersType, is caught and ignored, so the visibility stays as it was.
        /// </summary>
        public void UUTSubTypeSelectionChanged()
        {
            try
            {
                if (this.TransMittersType.UUTTypeID == (int)UUTStypes.压力变送器HART协议
                    || this.TransMittersType.UUTTypeID == (int)UUTStypes.压力变送器FF协议)
                {
                    IsOutputSignalVisibility = Visibility.Visible;
                }
                else if (this.TransMittersType.UUTTypeID == (int)UUTStypes.压力智能变送器
                    || this.TransMittersType.UUTTypeID == (int)UUTStypes.压力稳态变送器)
                {
                    IsOutputSignalVisibility = Visibility.Collapsed;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Linear until a caller selects another function.
        /// </summary>
        private TransferFunction _TransferFunctionSeletedItem = TransferFunction.Linear;
        /// <summary>
        /// 传递函数
        /// </summary>
        public TransferFunction TransferFunctionSeletedItem
        {
            get
            {
                return _TransferFunctionSeletedItem;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionSeletedItem, value, () => TransferFunctionSeletedItem);
            }
        }
        private List<TransferFunction> _TransferFunctionList;
        /// <summary>
        /// 传递函数集合
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return _TransferFunctionList;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList);
            }
        }
        /// <summary>
        /// Evaluated as a field initializer, so the lookup happens once per object before either
        /// constructor body runs.
        /// </summary>
        UUTType _TransMittersType = UUTTypeHelper.GetUUTSubType((int)UUTStypes.压力变送器HART协议);
        /// <summary>
        /// 变送器类型
        /// </summary>
        public UUTType TransMittersType
        {
            get { return _TransMittersType; }
            set { SetPropertyValue(ref _TransMittersType, value, () => TransMittersType); }
        }
        /// <summary>
        /// Rtd的xianzhi
        /// </summary>
        private RTDWireType _TTWireType;

        public RTDWireType TTWireType
        {
            get { return _TTWireType; }
            set { SetPropertyValue(ref _TTWireType, value, () => TTWireType); }
        }
        private List<ElectricSignalUnit> _OutputSignalUnitList;

        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList);
            }
        }


        private ElectricSignalUnit _TransMitterUnit = ElectricSignalUnit.mA;
        /// <summary>
        /// 变送器电信号单位
        /// </summary>
        public ElectricSignalUnit TransMitterUnit
        {
            get { return _TransMitterUnit; }
            set { SetPropertyValue(ref _TransMitterUnit, value, () => TransMitterUnit); }
        }
        double _TransMitterDownValue;
        /// <summary>
        /// 变送器电信号量程下限
        /// </summary>
        public double TransMitterDownValue
        {
            get
            {
                return this._TransMitterDownValue;
            }
            set
            {
                SetPropertyValue(ref _TransMitterDownValue, value, () => TransMitterDownValue);
            }
        }
        double _TransMitterUpValue;
        /// <summary>
        /// 变送器电信号量程上限
        /// </summary>
        public double TransMitterUpValue
        {
            get { return _TransMitterUpValue; }
            set { SetPropertyValue(ref _TransMitterUpValue, value, () => TransMitterUpValue); }
        }
        /// <summary>
        /// 压力信号转化为EMF
        /// </summary>
        /// <param name="pressure"></param>
        /// <returns></returns>
        public virtual double PressureToEMF(double pressure)
        {
            //暂时没用传递函数
            return pressure;
        }
        /// <summary>
        /// NaN marks an unset limit; InputRange stays empty until both limits are real numbers.
        /// </summary>
        private double _UpValue = double.NaN;
        /// <summary>
        /// 最高值
        /// </summary>
        public double UpValue
        {
            get { return _UpValue; }
            set { SetPropertyValue(ref _UpValue, value, () => UpValue); }
        }
        private double _DownValue = double.NaN;
        /// <summary>
        /// 最低值
        /// </summary>
        public double DownValue
        {
            get { return _DownValue; }
            set { SetPropertyValue(ref _DownValue, value, () => DownValue); }
        }
        /// <summary>
        /// Starts empty, which also keeps InputRange empty until a unit text is set.
        /// </summary>
        private string _InputUnitString = string.Empty;
        public string InputUnitString
        {
            get
            {
                return _InputUnitString;
            }
            set
            {
                SetPropertyValue(ref _InputUnitString, value, () => this.InputUnitString);
            }
        }

        public string InputRange
        {
            get
            {
                // All three parts are needed. With DownValue 0, UpValue 100 and InputUnitString
                // kPa the result is (0~100)kPa; a NaN limit or an empty unit gives an empty
                // string.
                if (!double.IsNaN(UpValue) && !double.IsNaN(DownValue) && !string.IsNullOrEmpty(this.InputUnitString))
                {
                    return string.Format("({0}~{1}){2}", DownValue, UpValue, InputUnitString);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        private HART _HARTProcessItem;
        public HART HARTProcessItem
        {
            get
            {
                return _HARTProcessItem;
            }
            set
            {
                SetPropertyValue(ref _HARTProcessItem, value, () => HARTProcessItem);
            }
        }

        /// <summary>
        /// For IOutputRange this reports the electrical limits, not UpValue/DownValue. It has no
        /// setter, so change it through TransMitterUpValue and TransMitterDownValue.
        /// </summary>
        public double OutputRangeUp
        {
            get { return _TransMitterUpValue; }
        }

        public double OutputRangeDown
        {
            get { return _TransMitterDownValue; }
        }
    }

    /// <summary>
    /// 涡轮/涡街信息
    /// </summary>
    /// 
    [Serializable]
    public class FLOWTachometersVortexMetersGaugeInfo : FlowGaugeParaBase, ISingalConverterLikeTransmitter, IOutputRange
    {
        #region member varibles
        /// <summary>
        /// Here the input side is a flow Unit and the output side an electrical signal unit;
        /// FLOWInstantaneousFlowmetersGaugeInfo swaps the two.
        /// </summary>
        private Unit _InputSeletedItem;
        private ElectricSignalUnit _OutputSeletedItem;
        private double _OutputUpValue;
        private double _OutputDownValue;
        private double _InputUpValue;
        private double _InputDownValue;

        private List<TransferFunction> _TransferFunctionList;

        /// <summary>
        /// Display texts kept in step by the InputSeletedItem and OutputSeletedItem setters; they
        /// stay empty until a selection is made.
        /// </summary>
        private string _InputUnitStr = "";

        private string _OutputUnitStr = "";

        /// <summary>
        /// Linear until Initialization replaces it with the first item of TransferFunctionList.
        /// </summary>
        private TransferFunction _TransferFunctionSeletedItem = TransferFunction.Linear;
        #endregion

        public FLOWTachometersVortexMetersGaugeInfo(UUT uut)
            : base(uut)
        {
            #region 从uut 赋值
            // The input range and flow unit are copied together only when the record has all
            // three. Otherwise the Initialization defaults (0 to 100 and the first listed unit)
            // stay.
            if (uut != null && uut.InputSignalLRV != null && uut.InputSignalURV != null 
                && uut.InputFlowSignalObject !=null)
            {
                InputUpValue = (double)uut.InputSignalURV;
                InputDownValue = (double)uut.InputSignalLRV;
                InputSeletedItem = uut.InputFlowSignalObject;
            }

            // The output signal and its limits follow the same all-or-nothing rule as the input
            // side.
            if (uut != null && uut.Pro_OutputEleSignalObject != null && uut.OutputSignalLRV != null && uut.OutputSignalURV != null)
            {
                OutputSeletedItem = uut.Pro_OutputEleSignalObject;
                OutputDownValue = (double)uut.OutputSignalLRV;
                OutputUpValue = (double)uut.OutputSignalURV;
            }
            if (uut != null && uut.ToleranceSpan != null)
            {
                FullScaleAccuracy = (double)uut.ToleranceSpan;
            }
            // Replaces the default resolution of 0.001 only when the record holds one.
            if (uut.Resolution != null)
            {
                Resolution = (double)uut.Resolution;
            }
            #endregion
        }

        public FLOWTachometersVortexMetersGaugeInfo()
        {
        }


        #region properties
        public Unit InputSeletedItem
        {
            get { return _InputSeletedItem; }
            set
            {
                // Also sets the input unit text from the unit's Display and raises its change;
                // this is the only way InputUnitStr changes. The value must not be null, since
                // Display is read from it.
                SetPropertyValue(ref _InputSeletedItem, value, "InputSeletedItem");
                SetPropertyValue(ref this._InputUnitStr, value.Display, "InputUnitStr");
            }
        }
        public ElectricSignalUnit OutputSeletedItem
        {
            get { return _OutputSeletedItem; }
            set
            {
                SetPropertyValue(ref _OutputSeletedItem, value, "OutputSeletedItem");
                // The output unit text comes from the electrical unit's Name; the value must not
                // be null.
                SetPropertyValue(ref this._OutputUnitStr, value.Name, "OutputUnitStr");
            }
        }

        /// <summary>
        /// Plain auto-properties: replacing the list raises no change notification, unlike the
        /// properties that use SetPropertyValue.
        /// </summary>
        public List<Unit> InputList
        {
            get;
            set;
        }
        public List<ElectricSignalUnit> OutputList
        {
            get;
            set;
        }
        public double OutputUpValue
        {
            get { return _OutputUpValue; }
            set { SetPropertyValue(ref _OutputUpValue, value, "OutputUpValue"); }
        }
        public double OutputDownValue
        {
            get { return _OutputDownValue; }
            set { SetPropertyValue(ref _OutputDownValue, value, "OutputDownValue"); }
        }
        public double InputUpValue
        {
            get { return _InputUpValue; }
            set { SetPropertyValue(ref _InputUpValue, value, "InputUpValue"); }
        }
        public double InputDownValue
        {
            get { return _InputDownValue; }
            set { SetPropertyValue(ref _InputDownValue, value, "InputDownValue"); }
        }
        public string InputUnitStr
        {
            get { return _InputUnitStr; }
            // Assignments are ignored; the text only follows InputSeletedItem.
            set { }
        }
        public string OutputUnitStr
        {
            get { return _OutputUnitStr; }
            set { }
        }
        #endregion

        #region init methods
        /// <summary>
        /// Runs from the FlowGaugeParaBase constructors, before this class's constructor body, so
        /// these are the defaults that the UUT constructor then overwrites.
        /// </summary>
        public override void Initialization()
        {
            base.Initialization();
            FullScaleAccuracy = 0.05;
            Resolution = 0.001;
            OutputDownValue = 0;
            OutputUpValue = 100;
            InputDownValue = 0;
            InputUpValue = 100;

            //初始化默认值
            InputList = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
            OutputList = ElectricSignalUnit.GetTachometersFlowmetersSignalType();
            // A selection is made only from a non-empty list, so a null or empty list leaves the
            // selection and its unit text unset.
            if (InputList != null && InputList.Count > 0)
            {
                InputSeletedItem = InputList.FirstOrDefault();
            }
            if (OutputList != null && OutputList.Count > 0)
            {
                OutputSeletedItem = OutputList.FirstOrDefault();
            }
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            // TransferFunctionList must be non-null here; an empty list makes FirstOrDefault
            // return null.
            TransferFunctionSeletedItem = TransferFunctionList.FirstOrDefault();
        }
        #endregion
        public TransferFunction TransferFunctionSeletedItem
        {
            get
            {
                return _TransferFunctionSeletedItem;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionSeletedItem, value, () => TransferFunctionSeletedItem);
            }
        }

        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return _TransferFunctionList;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList);
            }
        }

        /// <summary>
        /// Maps an input value to the output signal with the selected transfer function. With input
        /// 0 to 100 and output 4 to 20, an input of 25 gives 8 (linear), 12 (square root) or 5
        /// (square).
        /// </summary>
        public double PressureToEMF(double pressure)
        {
            double convertedPressure = pressure;
            double inputRange = InputUpValue - InputDownValue; //输入信号差
            double outputRange = OutputUpValue - OutputDownValue; //输出值差
            double diff = pressure - InputDownValue;
            // A selection matching none of the three returns the input unchanged. With equal input
            // limits, the linear branch divides by zero and yields infinity or NaN rather than an
            // exception.
            if (TransferFunctionSeletedItem == TransferFunction.Linear)
            {
                convertedPressure = OutputDownValue + diff / inputRange * outputRange;
            }
            else if (TransferFunctionSeletedItem == TransferFunction.SquareRoot)
            {
                // The sign is +1 when the input lies on the same side of InputDownValue as
                // InputUpValue, else −1, so the curve is mirrored below the lower limit. With the
                // ranges above, −25 gives −0.5 × 16 + 4 = −4.
                double temp = diff * inputRange >= 0 ? 1 : -1;
                convertedPressure = temp * Math.Sqrt(Math.Abs(diff) / Math.Abs(inputRange)) * outputRange + OutputDownValue;
            }
            else if (TransferFunctionSeletedItem == TransferFunction.Square)
            {
                double temp1 = diff * inputRange >= 0 ? 1 : -1;
                // The same sign rule applies to the square curve: −25 gives −0.0625 × 16 + 4 = 3.
                convertedPressure = temp1 * Math.Pow(Math.Abs(diff) / Math.Abs(inputRange), 2) * outputRange + OutputDownValue;
            }

            return convertedPressure;
        }

        /// <summary>
        /// Reports the output limits for IOutputRange; it is read-only, so set the limits through
        /// OutputUpValue and OutputDownValue.
        /// </summary>
        public double OutputRangeUp
        {
            get { return this._OutputUpValue; }
        }

        public double OutputRangeDown
        {
            get { return this._OutputDownValue; }
        }

        public override UUT ConvertToUUT()
        {
            // The base fields are written first, then this class's fields. Each value below is
            // copied only when it is a real number or non-null, so an unset one leaves the
            // record's existing value.
            base.ConvertToUUT();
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
                UUT.InputFlowSignalObject = InputSeletedItem;
            }
            if (!double.IsNaN(OutputUpValue))
            {
                UUT.OutputSignalURV = OutputUpValue;
            }
            if (!double.IsNaN(OutputDownValue))
            {
                UUT.OutputSignalLRV = OutputDownValue;
            }
            if (OutputSeletedItem != null)
            {
                UUT.Pro_OutputEleSignalObject = OutputSeletedItem;
            }

            if (!double.IsNaN(FullScaleAccuracy))
            {
                UUT.ToleranceSpan = FullScaleAccuracy;
            }
            if (!double.IsNaN(Resolution))
            {
                UUT.Resolution = Resolution;
            }
            // The input signal text copies the record's RangeString as read after the base
            // conversion, and only when it is non-empty.
            if (!string.IsNullOrEmpty(UUT.RangeString))
            {
                UUT.InputSignalString = UUT.RangeString;
            }
            if (!double.IsNaN(OutputUpValue)
                && !double.IsNaN(OutputDownValue)
                && (OutputSeletedItem != null))
            {
                // With limits 4 and 20 and a unit named mA, this gives (4~20)mA.
                UUT.OutputSignalString = string.Format("({0}~{1}){2}", OutputDownValue, OutputUpValue, OutputSeletedItem.Name);
            }
            if (TransferFunctionSeletedItem != null)
            {
                // The transfer function is stored as a byte cast of its ID.
                UUT.TransferFuncation = (byte)TransferFunctionSeletedItem.ID;
            }
            return UUT;
        }
    }

    /// <summary>
    /// 即时流量计
    /// </summary>
    [Serializable]
    public class FLOWInstantaneousFlowmetersGaugeInfo : FlowGaugeParaBase, ISingalConverterLikeTransmitter, IOutputRange
    {
        /// <summary>
        /// Mirrors the vortex class with the sides swapped: an electrical input and a flow-unit
        /// output.
        /// </summary>
        private ElectricSignalUnit _InputSeletedItem;
        private Unit _OutputSeletedItem;
        private double _OutputUpValue;
        private double _OutputDownValue;
        private double _InputUpValue;
        private double _InputDownValue;

        private List<TransferFunction> _TransferFunctionList;

        private string _InputUnitStr = "";

        private string _OutputUnitStr = "";

        private TransferFunction _TransferFunctionSeletedItem = TransferFunction.Linear;

        #region properties
        public ElectricSignalUnit InputSeletedItem
        {
            get { return _InputSeletedItem; }
            set
            {
                SetPropertyValue(ref _InputSeletedItem, value, "InputSeletedItem");
                // The input text uses the electrical unit's Name, while the output text below uses
                // the flow unit's Display; neither setter accepts null.
                SetPropertyValue(ref this._InputUnitStr, value.Name, "InputUnitStr");
            }
        }
        public Unit OutputSeletedItem
        {
            get { return _OutputSeletedItem; }
            set
            {
                SetPropertyValue(ref _OutputSeletedItem, value, "OutputSeletedItem");
                SetPropertyValue(ref this._OutputUnitStr, value.Display, "OutputUnitStr");
            }
        }

        public List<ElectricSignalUnit> InputList
        {
            get;
            set;
        }
        public List<Unit> OutputList
        {
            get;
            set;
        }
        public double OutputUpValue
        {
            get { return _OutputUpValue; }
            set { SetPropertyValue(ref _OutputUpValue, value, "OutputUpValue"); }
        }
        public double OutputDownValue
        {
            get { return _OutputDownValue; }
            set { SetPropertyValue(ref _OutputDownValue, value, "OutputDownValue"); }
        }
        public double InputUpValue
        {
            get { return _InputUpValue; }
            set { SetPropertyValue(ref _InputUpValue, value, "InputUpValue"); }
        }
        public double InputDownValue
        {
            get { return _InputDownValue; }
            set { SetPropertyValue(ref _InputDownValue, value, "InputDownValue"); }
        }
        public string InputUnitStr
        {
            get { return _InputUnitStr; }
            set { }
        }
        public string OutputUnitStr
        {
            get { return _OutputUnitStr; }
            set { }
        }
        #endregion

        /// <summary>
        /// The base constructor has already run Initialization. The record's input limits and
        /// electrical signal replace those defaults only as a complete set.
        /// </summary>
        public FLOWInstantaneousFlowmetersGaugeInfo(UUT uut)
            : base(uut)
        {

            #region 从uut 赋值
            if (uut != null && uut.InputSignalLRV != null && uut.InputSignalURV != null 
                && uut.Pro_InputEleSignalObject !=null)
            {
                InputUpValue = (double)uut.InputSignalURV;
                InputDownValue = (double)uut.InputSignalLRV;
                InputSeletedItem = uut.Pro_InputEleSignalObject;
            }

            // The output flow unit and its limits are likewise copied only when all three are
            // present.
            if (uut != null && uut.OutputSignalLRV != null && uut.OutputSignalURV != null 
                && uut.OutputFlowSignalObject !=null)
            {
                OutputDownValue = (double)uut.OutputSignalLRV;
                OutputUpValue = (double)uut.OutputSignalURV;
                OutputSeletedItem = uut.OutputFlowSignalObject;
            }

            if (uut != null && uut.ToleranceSpan != null)
            {
                FullScaleAccuracy = (double)uut.ToleranceSpan;
            }

            if (uut.Resolution != null)
            {
                Resolution = (double)uut.Resolution;
            }

            #endregion
        }

        public FLOWInstantaneousFlowmetersGaugeInfo()
        {
        }

        #region init methods
        public override void Initialization()
        {
            base.Initialization();
            FullScaleAccuracy = 0.05;
            Resolution = 0.001;
            OutputDownValue = 0;
            OutputUpValue = 100;
            InputDownValue = 0;
            InputUpValue = 100;

            //初始化默认值
            InputList = ElectricSignalUnit.GetInstantaneousPressureFlowmetersSignalType();
            // The same flow list the vortex class offers as input choices serves here as the
            // output choices.
            OutputList = FlowMeterSignalType.GetFlowInstantaneousOutputSignalList();
            if (InputList != null && InputList.Count > 0)
            {
                InputSeletedItem = InputList.FirstOrDefault();
            }
            if (OutputList != null && OutputList.Count > 0)
            {
                OutputSeletedItem = OutputList.FirstOrDefault();
            }
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            TransferFunctionSeletedItem = TransferFunctionList.FirstOrDefault();
        }
        #endregion

        public TransferFunction TransferFunctionSeletedItem
        {
            get
            {
                return _TransferFunctionSeletedItem;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionSeletedItem, value, () => TransferFunctionSeletedItem);
            }
        }

        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return _TransferFunctionList;
            }
            set
            {
                SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList);
            }
        }

        /// <summary>
        /// Same mapping as the vortex class. With input 4 to 20 and output 0 to 100, an input of 8
        /// gives 25 (linear), 50 (square root) or 6.25 (square).
        /// </summary>
        public double PressureToEMF(double pressure)
        {
            double convertedPressure = pressure;
            double inputRange = InputUpValue - InputDownValue; //输入信号差
            double outputRange = OutputUpValue - OutputDownValue; //输出值差
            double diff = pressure - InputDownValue;
            if (TransferFunctionSeletedItem == TransferFunction.Linear)
            {
                convertedPressure = OutputDownValue + diff / inputRange * outputRange;
            }
            else if (TransferFunctionSeletedItem == TransferFunction.SquareRoot)
            {
                // The sign mirrors inputs below InputDownValue: with the ranges above, 0 gives
                // −0.5 × 100 + 0 = −50 for the square root.
                double temp = diff * inputRange >= 0 ? 1 : -1;
                convertedPressure = temp * Math.Sqrt(Math.Abs(diff) / Math.Abs(inputRange)) * outputRange + OutputDownValue;
            }
            else if (TransferFunctionSeletedItem == TransferFunction.Square)
            {
                double temp1 = diff * inputRange >= 0 ? 1 : -1;
                convertedPressure = temp1 * Math.Pow(Math.Abs(diff) / Math.Abs(inputRange), 2) * outputRange + OutputDownValue;
            }

            return convertedPressure;
        }

        /// <summary>
        /// Reports the flow output limits for IOutputRange; set them through OutputUpValue and
        /// OutputDownValue.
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
        /// Mirrors the vortex conversion, with the record's electrical field on the input side and
        /// the flow field on the output side; unset values again leave the record untouched.
        /// </summary>
        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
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
            if (!double.IsNaN(OutputUpValue))
            {
                UUT.OutputSignalURV = OutputUpValue;
            }
            if (!double.IsNaN(OutputDownValue))
            {
                UUT.OutputSignalLRV = OutputDownValue;
            }
            if (OutputSeletedItem != null)
            {
                UUT.OutputFlowSignalObject = OutputSeletedItem;
            }

            if (!double.IsNaN(FullScaleAccuracy))
            {
                UUT.ToleranceSpan = FullScaleAccuracy;
            }
            if (!double.IsNaN(Resolution))
            {
                UUT.Resolution = Resolution;
            }
            if (!string.IsNullOrEmpty(UUT.RangeString))
            {
                UUT.InputSignalString = UUT.RangeString;
            }
            if (!double.IsNaN(OutputUpValue)
                && !double.IsNaN(OutputDownValue)
                && (OutputSeletedItem != null))
            {
                // The unit text comes from Display here, not Name as for the vortex meter's
                // electrical output.
                UUT.OutputSignalString = string.Format("({0}~{1}){2}", OutputDownValue, OutputUpValue, OutputSeletedItem.Display);
            }
            if (TransferFunctionSeletedItem != null)
            {
                UUT.TransferFuncation = (byte)TransferFunctionSeletedItem.ID;
            }
            return UUT;
        }

    }


}
