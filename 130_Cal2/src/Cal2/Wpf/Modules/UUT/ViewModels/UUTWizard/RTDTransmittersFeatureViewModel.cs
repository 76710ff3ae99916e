/*
 * Backs the RTD transmitter wizard page, which edits the input range, output signal type, output
 * range and unit, and tolerance on the shared UUT object. InitView loads the selection lists. It
 * then picks each list's first entry for a new UUT, or restores the stored output type, range and
 * unit for an existing one. It ends by calling UUTSubTypeSelectedIndexChange, which applies
 * per-sub-type rules for output visibility, fixed values and editability. IsValid recomputes the
 * waiting flags that drive the hint text, copies the chosen output settings into the UUT and
 * builds the range strings. It returns true only when every flag is clear.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.UUT.Constants;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    /// <summary>
    /// RTD变送器向导设置的ViewModel
    /// </summary>
    internal class RTDTransmittersFeatureViewModel : FeatureInfoPageViewModel
    {
        /// <summary>
        /// RTD类型列表
        /// </summary>
        private List<RTDSignalType> _RTDSignalTypeList;

        /// <summary>
        /// 温度单位列表
        /// </summary>
        private List<Unit> _TempList;

        /// <summary>
        /// 输出信号单位列表
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalUnitList;

        /// <summary>
        /// 选择的输出信号单位项
        /// </summary>
        private ElectricSignalUnit _OutputSignalUnitSelectedItem;

        /// <summary>
        /// 变送器类型列表
        /// </summary>
        private ObservableCollection<UUTType> _TransmitterTypeList;

        /// <summary>
        /// 控制TextBox是否可用
        /// </summary>
        private bool _IsEnable;

        /// <summary>
        /// 变送器类型列表
        /// </summary>
        private List<SignalType> _GeneralTemperatureTransmitterTypeList;

        /// <summary>
        /// 选择变送器类型项
        /// </summary>
        private SignalType _GeneralTemperatureTransmitterTypeSelectedItem;

        /// <summary>
        /// 输出控件是否可见
        /// </summary>
        private Visibility _IsOutputSignalVisibility;

        /// <summary>
        /// 传出函数列表
        /// </summary>
        private List<TransferFunction> _TransferFunctionList;

        /// <summary>
        /// 控制输入范围下限版面上对提示文字的显示
        /// </summary>
        private bool _IsWaitingForDataInputLRV;

        /// <summary>
        /// 控制输入范围上限版面上对提示文字的显示
        /// </summary>
        private bool _IsWaitingForDataInputURV;

        /// <summary>
        /// 控制输出范围下限版面上对提示文字的显示
        /// </summary>
        private bool _IsWaitingForDataOutputLRV;

        /// <summary>
        /// 控制输出范围上限版面上对提示文字的显示
        /// </summary>
        private bool _IsWaitingForDataOutputURV;

        /// <summary>
        /// 控制精度版面上对提示文字的显示
        /// </summary>
        private bool _IsWaitingForDataAccuracy;

        /// <summary>
        /// 客户显示精度下限
        /// </summary>
        private double _CustomerLRV = 4;

        /// <summary>
        /// 客户显示精度上限
        /// </summary>
        private double _CustomerURV = 20;

        /// <summary>
        /// The five waiting flags start true, so every hint is shown until IsValid clears the ones
        /// whose data is present; _UUTTypeID is an inherited field set to the RTD transmitter type.
        /// </summary>
        public RTDTransmittersFeatureViewModel(DomainModel.UUT uut)
            : base(uut)
        {
            IsWaitingForDataInputLRV = IsWaitingForDataInputURV
                = IsWaitingForDataOutputLRV = IsWaitingForDataOutputURV
                = IsWaitingForDataAccuracy = true;
            _UUTTypeID = (int)UUTTypeWithID.RTDTansmitter;
        }

        /// <summary>
        /// RTD类型列表
        /// </summary>
        public List<RTDSignalType> RTDSignalTypeList
        {
            get { return _RTDSignalTypeList; }
            set { SetPropertyValue(ref _RTDSignalTypeList, value, "RTDSignalTypeList"); }
        }

        /// <summary>
        /// 温度单位列表
        /// </summary>
        public List<Unit> TempList
        {
            get { return _TempList; }
            set { SetPropertyValue(ref _TempList, value, "TempList"); }
        }

        /// <summary>
        /// 输出信号单位列表
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList"); }
        }

        /// <summary>
        /// 选择的输出信号单位项
        /// </summary>
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get { return _OutputSignalUnitSelectedItem; }
            set { SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, "OutputSignalUnitSelectedItem"); }
        }

        /// <summary>
        /// 变送器类型列表
        /// </summary>
        public ObservableCollection<UUTType> TransmitterTypeList
        {
            get { return _TransmitterTypeList; }
            set { SetPropertyValue(ref _TransmitterTypeList, value, "TransmitterTypeList"); }
        }

        /// <summary>
        /// 控制TextBox是否可用
        /// </summary>
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetPropertyValue(ref _IsEnable, value, "IsEnable"); }
        }

        /// <summary>
        /// 客户显示精度下限
        /// </summary>
        public double CustomerLRV
        {
            get { return _CustomerLRV; }
            set
            {
                // Held on this view model rather than the UUT; IsValid treats NaN as missing and
                // copies the value to UUT.OutputSignalLRV only when the selected output type has a
                // nonzero ParameterCount.
                SetPropertyValue(ref _CustomerLRV, value, "CustomerLRV");
            }
        }

        /// <summary>
        /// 客户显示精度上限
        /// </summary>
        public double CustomerURV
        {
            get { return _CustomerURV; }
            set
            {
                // Paired with CustomerLRV; IsValid requires CustomerLRV to be strictly below this
                // value, so 4 and 20 pass while 20 and 20 flag the lower bound.
                SetPropertyValue(ref _CustomerURV, value, "CustomerURV");
            }
        }

        /// <summary>
        /// 信号类型列表2011 0216
        /// </summary>
        public List<SignalType> GeneralTemperatureTransmitterTypeList
        {
            get { return _GeneralTemperatureTransmitterTypeList; }
            set { SetPropertyValue(ref _GeneralTemperatureTransmitterTypeList, value, "GeneralTemperatureTransmitterTypeList"); }
        }

        /// <summary>
        /// 选择变送器类型项
        /// </summary>
        public SignalType GeneralTemperatureTransmitterTypeSelectedItem
        {
            get { return _GeneralTemperatureTransmitterTypeSelectedItem; }
            set
            {
                // Setting this does not change IsOutputSignalVisibility; only
                // UUTSubTypeSelectedIndexChange and
                // GeneralTemperatureTransmitterTypeSelectedIndexChange recompute visibility from
                // the selection.
                SetPropertyValue(ref _GeneralTemperatureTransmitterTypeSelectedItem, value, "GeneralTemperatureTransmitterTypeSelectedItem");
            }
        }

        /// <summary>
        /// 输出控件是否可见
        /// </summary>
        public Visibility IsOutputSignalVisibility
        {
            // Written in InitView and in the two selection-change methods; InitView sets Visible
            // first, and the sub-type handler at its end may switch it to Hidden.
            get { return _IsOutputSignalVisibility; }
            set { SetPropertyValue(ref _IsOutputSignalVisibility, value, "IsOutputSignalVisibility"); }
        }

        /// <summary>
        /// 输出函数列表
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList"); }
        }

        /// <summary>
        /// 控制输入范围下限版面上对提示文字的显示
        /// </summary>
        public bool IsWaitingForDataInputLRV
        {
            // True means the input lower bound is missing or not below the upper bound; IsValid
            // recomputes it on every call.
            get { return _IsWaitingForDataInputLRV; }
            set { SetPropertyValue(ref _IsWaitingForDataInputLRV, value, "IsWaitingForDataInputLRV"); }
        }

        /// <summary>
        /// 控制输入范围上限版面上对提示文字的显示
        /// </summary>
        public bool IsWaitingForDataInputURV
        {
            get { return _IsWaitingForDataInputURV; }
            set { SetPropertyValue(ref _IsWaitingForDataInputURV, value, "IsWaitingForDataInputURV"); }
        }

        /// <summary>
        /// 控制输出范围下限版面上对提示文字的显示
        /// </summary>
        public bool IsWaitingForDataOutputLRV
        {
            // True means CustomerLRV is NaN or not below CustomerURV.
            get { return _IsWaitingForDataOutputLRV; }
            set { SetPropertyValue(ref _IsWaitingForDataOutputLRV, value, "IsWaitingForDataOutputLRV"); }
        }

        /// <summary>
        /// 控制输出范围上限版面上对提示文字的显示
        /// </summary>
        public bool IsWaitingForDataOutputURV
        {
            get { return _IsWaitingForDataOutputURV; }
            set { SetPropertyValue(ref _IsWaitingForDataOutputURV, value, "IsWaitingForDataOutputURV"); }
        }

        /// <summary>
        /// 控制精度版面上对提示文字的显示
        /// </summary>
        public bool IsWaitingForDataAccuracy
        {
            get { return _IsWaitingForDataAccuracy; }
            set { SetPropertyValue(ref _IsWaitingForDataAccuracy, value, "IsWaitingForDataAccuracy"); }
        }

        /// <summary>
        /// The lists are loaded before the IsNew branch because both branches read them, and the
        /// sub-type handler runs last so its fixed values override any defaults or restored values
        /// chosen here.
        /// </summary>
        protected override void InitView()
        {
            base.InitView();

            //初始化UUT类型列表
            TransmitterTypeList = UUTTypeHelper.GetUUTType((int)UUT.UUTTypeID).SubUUTTypeList;

            //初始化RTD信号列表
            RTDSignalTypeList = RTDSignalType.GetRTDSignals();

            //初始化温度单位列表
            TempList = Unit.GetTemperatureUnits();

            //初始化GeneralTemperatureTransmitter信号类型列表2011 0216
            GeneralTemperatureTransmitterTypeList = SignalType.GetGeneralTemperatureTransmitterSignalTypes();

            //初始化输出信号电气单位列表
            OutputSignalUnitList = ElectricSignalUnit.GetProUnits();

            //初始化传出函数列表
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            IsOutputSignalVisibility = Visibility.Visible;

            // For a new UUT each default is guarded, so a null or empty list leaves that field
            // unset instead of throwing on index 0.
            if (UUT.IsNew)
            {
                if (RTDSignalTypeList != null && RTDSignalTypeList.Count > 0)
                {
                    //默认选择第一个RTD信号类型
                    UUT.InputRTDSignalObject = RTDSignalTypeList[0];
                }

                if (TempList != null && TempList.Count > 0)
                {
                    //默认选择第一个单位
                    UUT.InputSignalUnit = TempList[0].Name;
                }

                if (GeneralTemperatureTransmitterTypeList != null && GeneralTemperatureTransmitterTypeList.Count > 0)
                {
                    //初始化GeneralTemperatureTransmitter信号类型项2011 0216
                    GeneralTemperatureTransmitterTypeSelectedItem = GeneralTemperatureTransmitterTypeList[0];
                }

                if (OutputSignalUnitList != null && OutputSignalUnitList.Count > 0)
                {
                    //初始化输出信号电气单位单位列表
                    OutputSignalUnitSelectedItem = OutputSignalUnitList[0];
                }

                if (TransferFunctionList != null && TransferFunctionList.Count > 0)
                {
                    //初始化传出函数列表
                    UUT.TransferFuncation = (byte?)TransferFunctionList[0].ID;
                }
            }
            else
            {
                // If OutputSignalTypeID has no value or matches no entry, the selected type stays
                // null and CustomerLRV and CustomerURV keep their 4 and 20 defaults.
                foreach (SignalType item in GeneralTemperatureTransmitterTypeList)
                {
                    //设置输出信号信息
                    if (UUT.OutputSignalTypeID.HasValue && item.ID == UUT.OutputSignalTypeID.Value)
                    {
                        GeneralTemperatureTransmitterTypeSelectedItem = item;
                        // The explicit casts from the nullable stored values require both output
                        // bounds to hold a value whenever the stored type ID matched.
                        CustomerLRV = (double)UUT.OutputSignalLRV;
                        CustomerURV = (double)UUT.OutputSignalURV;
                        break;
                    }
                }
                // Picks the unit whose name equals the stored output unit; if none matches, the
                // second branch selects the first list entry once the last entry is reached.
                foreach (ElectricSignalUnit item in OutputSignalUnitList)
                {
                    if (!string.IsNullOrEmpty(UUT.OutputSignalUnit) && UUT.OutputSignalUnit.Equals(item.Name))
                    {
                        OutputSignalUnitSelectedItem = item;
                        break;
                    }
                    else if (!string.IsNullOrEmpty(UUT.OutputSignalUnit)
                        && !string.IsNullOrEmpty(UUT.OutputSignalUnit)
                        && object.ReferenceEquals(item, OutputSignalUnitList[OutputSignalUnitList.Count - 1]))
                    {
                        // Trace: for a stored unit "Z" and a list [A, B], the first pass matches
                        // neither test, and the second pass reaches the last entry and selects A.
                        // A null or empty stored unit fails both tests, so the selection stays
                        // null.
                        OutputSignalUnitSelectedItem = OutputSignalUnitList[0];
                        break;
                    }
                }
            }

            // Runs after the restore, so sub-type rules replace stored values; for example, a
            // current transmitter is reset to output 4 to 20 with the first unit.
            UUTSubTypeSelectedIndexChange();
        }

        /// <summary>
        /// 判断能否保存
        /// </summary>
        /// <returns></returns>
        internal override bool IsValid()
        {
            //测试下限
            if (!UUT.InputSignalLRV.HasValue)
                IsWaitingForDataInputLRV = true;
            else
                IsWaitingForDataInputLRV = false;

            //测试上限
            if (!UUT.InputSignalURV.HasValue)
                IsWaitingForDataInputURV = true;
            else
                IsWaitingForDataInputURV = false;

            //输出下限
            if (double.IsNaN(CustomerLRV))
                IsWaitingForDataOutputLRV = true;
            else
                IsWaitingForDataOutputLRV = false;

            //输出上限
            if (double.IsNaN(CustomerURV))
                IsWaitingForDataOutputURV = true;
            else
                IsWaitingForDataOutputURV = false;

            // The range order is checked only when both input bounds exist, and a failure reuses
            // the lower-bound flag. For example, LRV 100 and URV 0 raise IsWaitingForDataInputLRV
            // and leave IsWaitingForDataInputURV clear.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV)
            {
                //下限判别
                if (UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value)
                    IsWaitingForDataInputLRV = true;
                else
                    IsWaitingForDataInputLRV = false;
            }

            // Equal bounds also fail because the test is >=; CustomerLRV 20 with CustomerURV 4
            // raises only the output lower-bound flag.
            if (!IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV)
            {
                //下限判别
                if (CustomerLRV >= CustomerURV)
                    IsWaitingForDataOutputLRV = true;
                else
                    IsWaitingForDataOutputLRV = false;
            }

            //精确度
            if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
                IsWaitingForDataAccuracy = true;
            else
                IsWaitingForDataAccuracy = false;

            //2011 0216
            if (!double.IsNaN(CustomerLRV) && !double.IsNaN(CustomerURV))
            {
                // The UUT output fields are written whenever both customer bounds are numbers,
                // even if validation fails below. With ParameterCount 0, the output mirrors the
                // input; an input of 0 to 100 in unit U becomes an output of 0 to 100 in U.
                if (GeneralTemperatureTransmitterTypeSelectedItem.ParameterCount == 0)
                {
                    UUT.OutputSignalLRV = UUT.InputSignalLRV;
                    UUT.OutputSignalURV = UUT.InputSignalURV;
                    UUT.OutputSignalUnit = UUT.InputSignalUnit;
                }
                else
                {
                    UUT.OutputSignalLRV = CustomerLRV;
                    UUT.OutputSignalURV = CustomerURV;
                    UUT.OutputSignalUnit = OutputSignalUnitSelectedItem.Name;
                }
                // The type ID is stored in both branches, so InitView's restore loop can find the
                // same entry when this UUT is reopened.
                UUT.OutputSignalTypeID = GeneralTemperatureTransmitterTypeSelectedItem.ID;
            }

            // With LRV 0, URV 100 and unit U, this gives "(0~100)U"; the numbers are formatted by
            // string.Format under the current culture.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV)
            {
                //输入信号的一些组合信息
                UUT.InputSignalString = string.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }

            // This reads the output values just written above, which are the input values when
            // ParameterCount is 0; if a customer bound is NaN, that write was skipped and this
            // block is skipped too.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV && !IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV)
            {
                //输出信号的一些组合信息
                UUT.OutputSignalString = string.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
            }

            // When false is returned, the UUT fields and strings set above may already have
            // changed; the accuracy flag counts here, and a ToleranceSpan of zero or less makes it
            // true.
            if (IsWaitingForDataInputLRV || IsWaitingForDataInputURV
                || IsWaitingForDataOutputLRV || IsWaitingForDataOutputURV
                || IsWaitingForDataAccuracy)
                return false;

            return true;
        }

        /// <summary>
        /// Applies sub-type rules. The general temperature transmitter keeps a user-chosen output
        /// type and stays editable. The current transmitter is fixed to an electric output of 4 to
        /// 20 and locked. Other and Hall-signal transmitters are fixed to the temperature type with
        /// the output hidden. Any other sub-type leaves everything unchanged.
        /// </summary>
        public void UUTSubTypeSelectedIndexChange()
        {
            if (UUT.UUTSubType.UUTTypeID == (int)UUTSubTypeWithID.RTDGeneralTemperatureTransmitter)//温度变送器
            {
                // For a new UUT, every call resets the selection to the first entry and discards
                // an earlier pick; an existing UUT keeps the item restored in InitView.
                if (UUT.IsNew && GeneralTemperatureTransmitterTypeList != null && GeneralTemperatureTransmitterTypeList.Count > 0)
                {
                    //初始化GeneralTemperatureTransmitter信号类型项2011 0216
                    GeneralTemperatureTransmitterTypeSelectedItem = GeneralTemperatureTransmitterTypeList[0];
                }

                // The output is shown here only for a ParameterCount of 2, while
                // GeneralTemperatureTransmitterTypeSelectedIndexChange shows it for any nonzero
                // count; a count of 1 is hidden here but visible there.
                if (GeneralTemperatureTransmitterTypeSelectedItem != null && GeneralTemperatureTransmitterTypeSelectedItem.ParameterCount == 2)
                {
                    IsOutputSignalVisibility = Visibility.Visible;
                }
                else
                {
                    IsOutputSignalVisibility = Visibility.Hidden;
                }
                IsEnable = true;
            }
            else if (UUT.UUTSubType.UUTTypeID == (int)UUTSubTypeWithID.RTDCurrentTransmitter)//电流变送器
            {
                GeneralTemperatureTransmitterTypeSelectedItem = SignalType.ElectricSignal;
                CustomerLRV = 4;
                CustomerURV = 20;
                // With an empty unit list, no unit is selected.
                OutputSignalUnitSelectedItem = OutputSignalUnitList.Count > 0 ? OutputSignalUnitList[0] : null;
                IsOutputSignalVisibility = Visibility.Visible;
                // IsEnable is true only in the general temperature transmitter branch; both
                // fixed-type branches set it false.
                IsEnable = false;
            }
            else if (UUT.UUTSubType.UUTTypeID == (int)UUTSubTypeWithID.OthersRTDTransmitter//其它变送器
                || UUT.UUTSubType.UUTTypeID == (int)UUTSubTypeWithID.RTDHallSignalTransmitter)
            {
                // CustomerLRV and CustomerURV are left untouched here; IsValid decides from this
                // type's ParameterCount whether they or the input range become the output.
                GeneralTemperatureTransmitterTypeSelectedItem = SignalType.Temperature;
                IsOutputSignalVisibility = Visibility.Hidden;
                IsEnable = false;
            }
        }

        /// <summary>
        /// 变送器类型选择发生改变时
        /// </summary>
        public void GeneralTemperatureTransmitterTypeSelectedIndexChange()
        {
            // Reads ParameterCount without a null check, so an output type must already be
            // selected; any nonzero count shows the output, matching IsValid, which uses the
            // customer range for nonzero counts.
            if (GeneralTemperatureTransmitterTypeSelectedItem.ParameterCount == 0)
            {
                //无输出
                IsOutputSignalVisibility = Visibility.Hidden;
            }
            else
                IsOutputSignalVisibility = Visibility.Visible;
        }
    }
}
