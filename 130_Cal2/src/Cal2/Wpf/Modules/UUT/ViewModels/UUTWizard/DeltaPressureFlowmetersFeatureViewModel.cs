/*
 * Drives the wizard page that collects a unit's input range, output signal type, customer output
 * range and accuracy, with the inherited _UUTTypeID set to 400100. InitView fills the option
 * lists. It then either selects first entries for a new UUT or restores selections from the stored
 * UUT, and ends by applying the subtype rules in UUTSubTypeSelectedIndexChange. Those rules, and
 * GeneralFlowTransmitterTypeSelectedIndexChange, decide the selected signal type, the default 4 to
 * 20 customer range, output visibility and IsEnable. IsValid reads the UUT's input range and the
 * page's CustomerLRV and CustomerURV, recomputes the five IsWaitingFor flags, writes the output
 * range, unit and signal type id back into the shared UUT, and returns true only when every flag
 * is clear.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.UUT.ViewModels.UUTWizard
{
    /// <summary>
    /// 差压式流量计页
    /// </summary>
    class DeltaPressureFlowmetersFeatureViewModel : FeatureInfoPageViewModel
    {
        /// <summary>
        /// 差压式流量计页
        /// </summary>
        /// <param name="uut"></param>
        public DeltaPressureFlowmetersFeatureViewModel(DomainModel.UUT uut)
            : base(uut)
        {
            // The page's type id goes into the inherited _UUTTypeID field as part of construction.
            _UUTTypeID = 400100;
        }

        /// <summary>
        /// 压力量程列表
        /// </summary>
        List<Unit> _PressureUnitList;
        public List<Unit> PressureUnitList
        {
            get
            {
                return _PressureUnitList;
            }
            set
            {
                SetPropertyValue(ref _PressureUnitList, value, "PressureUnitList");
            }
        }

        /// <summary>
        /// 输出信号单位列表
        /// </summary>
        List<ElectricSignalUnit> _OutputSignalUnitList;
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get
            {
                return _OutputSignalUnitList;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }

        /// <summary>
        /// 输出信号单位
        /// </summary>
        private ElectricSignalUnit _OutputSignalUnitSelectedItem;
        /// <summary>
        /// Restored by name for an edited UUT; in IsValid its Name becomes UUT.OutputSignalUnit
        /// whenever the chosen signal type has a nonzero ParameterCount.
        /// </summary>
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get
            {
                return _OutputSignalUnitSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, "OutputSignalUnitSelectedItem");
            }
        }

        /// <summary>
        /// 变送器类型列表
        /// </summary>
        ObservableCollection<UUTType> _TransmitterTypeList;
        public ObservableCollection<UUTType> TransmitterTypeList
        {
            get
            {
                return _TransmitterTypeList;
            }
            set
            {
                SetPropertyValue(ref _TransmitterTypeList, value, "TransmitterTypeList");
            }
        }

        /// <summary>
        /// 界面元素是否可用
        /// </summary>
        private bool _IsEnable = false;
        /// <summary>
        /// Starts false; UUTSubTypeSelectedIndexChange sets it true only for subtype 40010010 and
        /// false for 40010020, 40010030 and 40010040, and leaves it unchanged for any other subtype
        /// id.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }
            set
            {
                SetPropertyValue(ref _IsEnable, value, "IsEnable");
            }
        }

        /// <summary>
        /// 客户输出下限
        /// </summary>
        private double _CustomerLRV = 4.0;
        /// <summary>
        /// Starts at 4.0 and holds the output lower value entered on the page; NaN counts as not
        /// entered, and IsValid copies it into UUT.OutputSignalLRV only when the selected signal
        /// type has a nonzero ParameterCount.
        /// </summary>
        public double CustomerLRV
        {
            get
            {
                return _CustomerLRV;
            }
            set
            {
                SetPropertyValue(ref _CustomerLRV, value, "CustomerLRV");
            }
        }

        /// <summary>
        /// 客户输出上限
        /// </summary>
        private double _CustomerURV = 20.0;
        /// <summary>
        /// Starts at 20.0 and follows the same rules as CustomerLRV; the pair must satisfy
        /// CustomerLRV &lt; CustomerURV for IsValid to clear the output flags.
        /// </summary>
        public double CustomerURV
        {
            get
            {
                return _CustomerURV;
            }
            set
            {
                SetPropertyValue(ref _CustomerURV, value, "CustomerURV");
            }
        }

        /// <summary>
        /// 通用流量计类型列表
        /// </summary>
        List<SignalType> _GeneralFlowTransmitterTypeList;
        /// <summary>
        /// The ParameterCount of the selected entry decides whether the output fields are shown and
        /// whether IsValid mirrors the input range into the output range.
        /// </summary>
        public List<SignalType> GeneralFlowTransmitterTypeList
        {
            get
            {
                return _GeneralFlowTransmitterTypeList;
            }
            set
            {
                SetPropertyValue(ref _GeneralFlowTransmitterTypeList, value, "GeneralFlowTransmitterTypeList");
            }
        }

        /// <summary>
        /// 通用流量计类型
        /// </summary>
        private SignalType _GeneralFlowTransmitterTypeSelectedItem;
        public SignalType GeneralFlowTransmitterTypeSelectedItem
        {
            get
            {
                return _GeneralFlowTransmitterTypeSelectedItem;
            }
            set
            {
                SetPropertyValue(ref _GeneralFlowTransmitterTypeSelectedItem, value, "GeneralFlowTransmitterTypeSelectedItem");
            }
        }

        /// <summary>
        /// 输出信号选项是否可见
        /// </summary>
        private Visibility _IsOutputSignalVisibility;
        /// <summary>
        /// Set to Visible in InitView, then overwritten by the subtype rules that InitView runs
        /// last.
        /// </summary>
        public Visibility IsOutputSignalVisibility
        {
            get
            {
                return _IsOutputSignalVisibility;
            }
            set
            {
                SetPropertyValue(ref _IsOutputSignalVisibility, value, "IsOutputSignalVisibility");
            }
        }

        /// <summary>
        /// 传递函数列表
        /// </summary>
        private List<TransferFunction> _TransferFunctionList;
        /// <summary>
        /// Only the first entry is used, and only for a new UUT, where its ID is cast to byte and
        /// stored as the UUT's transfer function.
        /// </summary>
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
        /// 是否等待输入输入下限值
        /// </summary>
        private bool _IsWaitingForDataInputLRV = true;
        /// <summary>
        /// All five waiting flags start true and are recomputed on each IsValid call; true means
        /// the value is missing or out of order.
        /// </summary>
        public bool IsWaitingForDataInputLRV
        {
            get
            {
                return _IsWaitingForDataInputLRV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataInputLRV, value, "IsWaitingForDataInputLRV");
            }
        }

        /// <summary>
        /// 是否等待输入输入上限值
        /// </summary>
        private bool _IsWaitingForDataInputURV = true;
        public bool IsWaitingForDataInputURV
        {
            get
            {
                return _IsWaitingForDataInputURV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataInputURV, value, "IsWaitingForDataInputURV");
            }
        }

        /// <summary>
        /// 是否等待输入输出下限
        /// </summary>
        private bool _IsWaitingForDataOutputLRV = true;
        public bool IsWaitingForDataOutputLRV
        {
            get
            {
                return _IsWaitingForDataOutputLRV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataOutputLRV, value, "IsWaitingForDataOutputLRV");
            }
        }

        /// <summary>
        /// 是否等待输入输出上限
        /// </summary>
        private bool _IsWaitingForDataOutputURV = true;
        public bool IsWaitingForDataOutputURV
        {
            get
            {
                return _IsWaitingForDataOutputURV;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataOutputURV, value, "IsWaitingForDataOutputURV");
            }
        }

        /// <summary>
        /// 是否等待准确度
        /// </summary>
        private bool _IsWaitingForDataAccuracy = true;
        /// <summary>
        /// Set when the UUT's ToleranceSpan is missing or not above zero.
        /// </summary>
        public bool IsWaitingForDataAccuracy
        {
            get
            {
                return _IsWaitingForDataAccuracy;
            }
            set
            {
                SetPropertyValue(ref _IsWaitingForDataAccuracy, value, "IsWaitingForDataAccuracy");
            }
        }

        /// <summary>
        /// 弹出框视图初始化
        /// </summary>
        protected override void InitView()
        {
            // The base setup runs first. The transmitter list is the SubUUTTypeList of the type
            // looked up by UUT.UUTTypeID, so that id must have a value before this method runs.
            base.InitView();
            //初始化变送器类型
            TransmitterTypeList = UUTTypeHelper.GetUUTType(UUT.UUTTypeID.Value).SubUUTTypeList;

            //初始化压力量程
            PressureUnitList = Unit.GetPressureUnits();

            //初始化通用流量计类型
            GeneralFlowTransmitterTypeList = SignalType.GetGeneralDeltaFlowMeterSignalTypes();

            //初始化输出信号
            OutputSignalUnitList = ElectricSignalUnit.GetProUnits();

            //初始化传递函数
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();

            //初始化可变界面元素是否可见
            IsOutputSignalVisibility = Visibility.Visible;

            //判断构建新的UUT还是修改已有UUT
            if (UUT.IsNew)
            {
                // A new UUT takes its input unit from the localized default pressure unit string,
                // and each list then selects its first entry; a null or empty list leaves that
                // selection unset.
                UUT.InputSignalUnit = LanguageHelper.Instance.GetString("LANG_UNIT_DEFALT_PRESSURE");

                if (GeneralFlowTransmitterTypeList != null && GeneralFlowTransmitterTypeList.Count > 0)
                    GeneralFlowTransmitterTypeSelectedItem = GeneralFlowTransmitterTypeList[0];

                if (OutputSignalUnitList != null && OutputSignalUnitList.Count > 0)
                    OutputSignalUnitSelectedItem = OutputSignalUnitList[0];

                // The transfer function is written straight to the UUT as a byte, not held in a
                // page property.
                if (TransferFunctionList != null && TransferFunctionList.Count > 0)
                    UUT.TransferFuncation = (byte)TransferFunctionList[0].ID;
            }
            else
            {
                // For an edited UUT the signal type is matched by ID against the stored
                // OutputSignalTypeID, and only on a match is the stored output range copied into
                // the customer values; without a match they keep their defaults of 4 and 20. Both
                // stored output values are read with .Value, so they must be set whenever the type
                // matches.
                foreach (SignalType type in GeneralFlowTransmitterTypeList)
                {
                    if (UUT.OutputSignalTypeID.HasValue && type.ID.Equals(UUT.OutputSignalTypeID.Value))
                    {
                        GeneralFlowTransmitterTypeSelectedItem = type;
                        CustomerLRV = (double)UUT.OutputSignalLRV.Value;
                        CustomerURV = (double)UUT.OutputSignalURV.Value;

                        break;
                    }
                }

                // The output unit is restored by matching its name, and the loop stops at the
                // first match. A stored unit that matches none selects the first entry.
                foreach (ElectricSignalUnit unit in OutputSignalUnitList)
                {
                    if (!String.IsNullOrEmpty(UUT.OutputSignalUnit)
                        && UUT.OutputSignalUnit.Equals(unit.Name))
                    {
                        OutputSignalUnitSelectedItem = unit;
                        break;
                    }

                    if (!String.IsNullOrEmpty(UUT.OutputSignalUnit)
                              && !String.IsNullOrEmpty(UUT.OutputSignalUnit)
                              && UUT.OutputSignalUnit.Equals((unit.Name)))
                    {
                        OutputSignalUnitSelectedItem = unit;
                        break;
                    }
                }

                if (OutputSignalUnitSelectedItem == null && !String.IsNullOrEmpty(UUT.OutputSignalUnit) && OutputSignalUnitList.Count > 0)
                    OutputSignalUnitSelectedItem = OutputSignalUnitList[0];
            }

            // Runs after the restore so the subtype rules win: for subtype 40010020 the electric
            // signal type, the 4 to 20 range and the first output unit are forced even for an
            // edited UUT.
            UUTSubTypeSelectedIndexChange();
        }

        /// <summary>
        /// 检测界面数据有效性
        /// </summary>
        /// <returns></returns>
        internal override bool IsValid()
        {
            // The input range comes from the UUT's nullable InputSignalLRV and InputSignalURV,
            // while the output range comes from the page's CustomerLRV and CustomerURV, where NaN
            // marks a missing value.
            if (!UUT.InputSignalLRV.HasValue)
                IsWaitingForDataInputLRV = true;
            else
                IsWaitingForDataInputLRV = false;

            if (!UUT.InputSignalURV.HasValue)
                IsWaitingForDataInputURV = true;
            else
                IsWaitingForDataInputURV = false;

            if (Double.IsNaN(CustomerLRV))
                IsWaitingForDataOutputLRV = true;
            else
                IsWaitingForDataOutputLRV = false;

            if (Double.IsNaN(CustomerURV))
                IsWaitingForDataOutputURV = true;
            else
                IsWaitingForDataOutputURV = false;

            // Order is checked only once both ends exist, and a bad order is flagged on the lower
            // value; for example, input values 100 and 100 set IsWaitingForDataInputLRV because
            // 100 >= 100.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV)
            {
                if (UUT.InputSignalLRV.Value >= UUT.InputSignalURV.Value)
                    IsWaitingForDataInputLRV = true;
                else
                    IsWaitingForDataInputLRV = false;
            }

            // Same rule for the customer range: 20 and 4 flag the lower value, while 4 and 20
            // clear it.
            if (!IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV)
            {
                if (CustomerLRV >= CustomerURV)
                    IsWaitingForDataOutputLRV = true;
                else
                    IsWaitingForDataOutputLRV = false;
            }

            // A ToleranceSpan of 0 or below counts the same as a missing one.
            if (!UUT.ToleranceSpan.HasValue || UUT.ToleranceSpan.Value <= 0)
                IsWaitingForDataAccuracy = true;
            else
                IsWaitingForDataAccuracy = false;

            // The write-back happens whenever both customer values are numbers, even if they are
            // out of order or other flags are set. With ParameterCount 0 the output copies the
            // input range and unit, so an input of 0 to 250 in kPa gives the same output;
            // otherwise the customer range and the selected output unit's Name are stored.
            if (!Double.IsNaN(CustomerLRV) && !Double.IsNaN(CustomerURV))
            {
                if (GeneralFlowTransmitterTypeSelectedItem.ParameterCount == 0)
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

                // The stored output type id is what InitView later matches against to restore the
                // signal type selection.
                UUT.OutputSignalTypeID = GeneralFlowTransmitterTypeSelectedItem.ID;
            }

            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV)
            {
                // The string has the form (LRV~URV)unit, so 0, 100 and kPa give (0~100)kPa; when
                // the input range is incomplete or out of order the previous string stays in the
                // UUT.
                UUT.InputSignalString = String.Format("({0}~{1}){2}", UUT.InputSignalLRV.Value, UUT.InputSignalURV.Value, UUT.InputSignalUnit);
            }

            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV
                && !IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV)
            {
                // Built from the values just written to the UUT, so with ParameterCount 0 it
                // repeats the input range; it also waits for both input and output flags to be
                // clear.
                UUT.OutputSignalString = String.Format("({0}~{1}){2}", UUT.OutputSignalLRV.Value, UUT.OutputSignalURV.Value, UUT.OutputSignalUnit);
            }

            // The write-backs above have already happened whatever this returns.
            if (!IsWaitingForDataInputLRV && !IsWaitingForDataInputURV
                && !IsWaitingForDataOutputLRV && !IsWaitingForDataOutputURV
                && !IsWaitingForDataAccuracy)
                return true;
            else
                return false;
        }

        public void UUTSubTypeSelectedIndexChange()
        {
            // Rules keyed on UUT.UUTSubType.UUTTypeID: 40010010 keeps the signal type choosable
            // and shows the output fields only for a type with ParameterCount 2; 40010020 forces
            // the electric signal type; 40010030 and 40010040 force the pressure type and hide the
            // output fields. Any other id changes nothing.
            if (UUT.UUTSubType.UUTTypeID == 40010010)
            {
                // Only a new UUT is reset to the first signal type; an edited one keeps the type
                // InitView restored.
                if (UUT.IsNew
                    && GeneralFlowTransmitterTypeList != null && GeneralFlowTransmitterTypeList.Count > 0)
                    GeneralFlowTransmitterTypeSelectedItem = GeneralFlowTransmitterTypeList[0];

                if (GeneralFlowTransmitterTypeSelectedItem != null && GeneralFlowTransmitterTypeSelectedItem.ParameterCount == 2)
                    IsOutputSignalVisibility = Visibility.Visible;
                else
                    IsOutputSignalVisibility = Visibility.Hidden;

                IsEnable = true;
            }
            else if (UUT.UUTSubType.UUTTypeID == 40010020)
            {
                GeneralFlowTransmitterTypeSelectedItem = SignalType.ElectricSignal;
                CustomerLRV = 4;
                CustomerURV = 20;
                // An empty output unit list leaves the selection null.
                OutputSignalUnitSelectedItem = OutputSignalUnitList.Count > 0 ? OutputSignalUnitList[0] : null;
                IsOutputSignalVisibility = Visibility.Visible;
                IsEnable = false;
            }
            else if (UUT.UUTSubType.UUTTypeID == 40010040
                || UUT.UUTSubType.UUTTypeID == 40010030)
            {
                GeneralFlowTransmitterTypeSelectedItem = SignalType.Pressure;
                IsOutputSignalVisibility = Visibility.Hidden;
                IsEnable = false;
            }
        }

        public void GeneralFlowTransmitterTypeSelectedIndexChange()
        {
            // Shows the output fields for any nonzero ParameterCount, so a count of 1 shows them
            // here while the 40010010 subtype rule hides them.
            if (GeneralFlowTransmitterTypeSelectedItem.ParameterCount == 0)
                IsOutputSignalVisibility = Visibility.Hidden;
            else
                IsOutputSignalVisibility = Visibility.Visible;
        }
    }
}
