/*
 * RTD transmitter feature view model, registered under key "300020". It adds transfer-function and
 * output-signal-unit lists, plus a visibility flag for the output-signal editor, on top of the RTD
 * base. For a new, non-plugin UUT the constructor seeds defaults: the first output unit, a 4 to 20
 * output range, an input unit, a subtype and a transfer function. In scan edit it keeps a subtype
 * or transfer function that is already set. For an existing UUT it only restores the output unit
 * selection by name. SetDataToUUT reruns the subtype rules, which set the output signal type and
 * visibility. The profile check compares range and unit with rebuilt gauge info.
 */
namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.TestConfiguration;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    [DUTFeatureViewModel("300020")]
    public class RTDTransmittersFeatureViewModel : RTDProcessInstrumentFeatureViewModel
    {
        /// <summary>
        /// Starts at the enum default Visibility.Visible, so the output editor shows until
        /// UUTSubTypeSelectionChanged picks a subtype that collapses it.
        /// </summary>
        private Visibility _IsOutputSignalVisibility;
        private List<TransferFunction> _TransferFunctionList;
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        private ElectricSignalUnit _OutputSignalUnitSelectedItem;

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
        /// 输出信号类型 [4-20mA,0-5V，默认4-20mA]
        /// </summary>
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
        /// 选中项输出信号类型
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
                // Mirrors the chosen unit's Name into UUT.OutputSignalUnitString on every set. A
                // null selection stores an empty string.
                this.UUT.OutputSignalUnitString = value != null ? value.Name : string.Empty;
            }
        }

        public RTDTransmittersFeatureViewModel( EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Both lists are filled first, because the selection lines below read from them.
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            OutputSignalUnitList = ElectricSignalUnit.GetProUnits();
            //如果是新增的UUT而且是非用户自定义UUT；用户自定义就在具体的用户函数里处理
            if (this.UUT.IsNew && !this.UUT.IsUserPluinUUT)
            {
                // FirstOrDefault gives null on an empty list. The setter then stores an empty unit
                // string.
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault();

                // Every new non-plugin UUT starts with an output range of 4 to 20.
                this.UUT.OutputSignalLRV = 4;
                this.UUT.OutputSignalURV = 20;

                // Fills the input unit only when it is empty, using the display text of the global
                // default temperature unit.
                if (string.IsNullOrEmpty(this.UUT.InputSignalUnit))
                    this.UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;

                // Outside scan edit, the subtype and transfer function are always reset to the
                // first entries. In scan edit they are filled only when missing: a null subtype,
                // or a transfer function still at TransferFunction.Unknow.
                if (!this.UUT.IsScanEdit)
                {
                    this.UUT.UUTSubType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                    this.UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
                else
                {
                    if (this.UUT.UUTSubType == null)
                        this.UUT.UUTSubType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();

                    if (this.UUT.TransferFunctionObject == TransferFunction.Unknow)
                        this.UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
            }
            else//已经存在的UUT,非创建UUT
            {
                // Matches the stored UUT.OutputSignalUnit against each unit's Name. With no match,
                // null is selected and the setter clears OutputSignalUnitString.
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault(t => t.Name == this.UUT.OutputSignalUnit);
            }
        }

        /// <summary>
        /// Applies the output rules for the current subtype. SetDataToUUT also calls it. A null
        /// subtype, or an ID not listed below, leaves the output settings and visibility unchanged.
        /// </summary>
        public void UUTSubTypeSelectionChanged()
        {
            if (this.UUT.UUTSubType == null)
                return;

            // For the selectable-output subtype, the editor is shown so the user picks the unit
            // and range.
            if (this.UUT.UUTSubType.UUTTypeID == 30002010)//温度一体化变送器(输出信号4-20mA/0-5V可选)对应单项量为：:30002010
            {
                this.UUT.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                IsOutputSignalVisibility = Visibility.Visible;
            }
            else if (this.UUT.UUTSubType.UUTTypeID == 30002020)//温度一体化变送器(输出信号4-20mA/0-5V可选)对应量为4-20mA：30002020
            {
                // For the fixed 4 to 20 mA subtype, the editor is hidden and the range and unit
                // are forced. For example, a UUT left at 0 to 5 with another unit becomes 4 to 20
                // in mA.
                IsOutputSignalVisibility = Visibility.Collapsed;
                this.UUT.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                this.UUT.OutputSignalLRV = 4;
                this.UUT.OutputSignalURV = 20;
                OutputSignalUnitSelectedItem = ElectricSignalUnit.mA;
            }
            else if (this.UUT.UUTSubType.UUTTypeID == 30002040 || this.UUT.UUTSubType.UUTTypeID == 30002030)//温度一体化变送器(输出信号为测量温度范围信号”)对应量为输出信号为测量温度范围信号:30002030,温度一体化变送器(输出信号为测量温度范围信号”)对应量为输出信号为0-5V/0-10mA可选:30002040
            {
                // For both temperature-range subtypes the output type becomes Temperature. The
                // range and unit are left as they are.
                this.UUT.OutputSignalTypeID = SignalType.Temperature.ID;
                IsOutputSignalVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// No field checks are made here, so this always reports valid.
        /// </summary>
        public override bool IsValidData()
        {
            return true;
        }

        /// <summary>
        /// Reapplies the subtype rules when the data is written back, so the output type and range
        /// match the final subtype.
        /// </summary>
        public override void SetDataToUUT()
        {
            UUTSubTypeSelectionChanged();
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            RTDTransmittersCalibrationProfiles proInfo = this.DUTWindowVM.UUTProfile as RTDTransmittersCalibrationProfiles;

            RTDTransmittersGaugeInfo newPro = new RTDTransmittersGaugeInfo(this.UUT);
            // Same rule as the indicator check: true only when a transmitter profile exists and
            // its upper value, lower value or unit text differs from the rebuilt gauge info.
            if (proInfo != null && (proInfo.UpValue != newPro.UpValue || proInfo.DownValue != newPro.DownValue || proInfo.ValueUnit != newPro.UnitSelected.Display))
            {
                return true;
            }

            return false;
        }
    }
}
