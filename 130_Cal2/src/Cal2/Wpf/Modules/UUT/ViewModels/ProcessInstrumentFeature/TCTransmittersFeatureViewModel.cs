/*
 * Thermocouple transmitter feature view model, registered under key "310020". It adds
 * transfer-function and output-signal-unit lists and an output-editor visibility flag to the
 * thermocouple base. The constructor seeds defaults for a new, non-plugin UUT and restores the
 * output unit selection by name for an existing one. UUTSubTypeSelectionChanged maps subtype IDs
 * 31002010 to 31002040 to an output signal type, a visibility, and for one subtype a forced 4 to
 * 20 mA output. SetDataToUUT runs those rules when the data is written back. The profile check
 * compares range and unit with rebuilt gauge info.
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
    using Selbera.Domain;

    /// <summary>
    /// TCTransmittersFeatureViewModel
    /// </summary>
    [DUTFeatureViewModel("310020")]
    public class TCTransmittersFeatureViewModel : TCInstumentsFeatureViewModel
    {
        /// <summary>
        /// Starts at the enum default Visibility.Visible, so the output editor shows until the
        /// subtype rules collapse it.
        /// </summary>
        private Visibility _IsOutputSignalVisibility;
        /// <summary>
        /// 电流输出还是统一信号输出，转换函数有区分
        /// </summary>
        private List<TransferFunction> _TransferFunctionList;
        /// <summary>
        /// 输出信号类型 [4-20mA,0-5V，默认4-20mA]
        /// </summary>
        private List<ElectricSignalUnit> _OutputSignalUnitList;
        /// <summary>
        /// 选中项输出信号类型
        /// </summary>
        private ElectricSignalUnit _OutputSignalUnitSelectedItem;

        /// <summary>
        /// 输出信号是否显示
        /// </summary>
        public Visibility IsOutputSignalVisibility
        {
            get
            {
                return _IsOutputSignalVisibility;
            }
            set
            {
                this.SetPropertyValue(ref _IsOutputSignalVisibility, value, "IsOutputSignalVisibility");
            }
        }

        /// <summary>
        /// 转换函数
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get
            {
                return _TransferFunctionList;
            }
            set
            {
                this.SetPropertyValue(ref _TransferFunctionList, value, "TransferFunctionList");
            }
        }

        /// <summary>
        /// 输出信号类型
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get
            {
                return _OutputSignalUnitList;
            }
            set
            {
                this.SetPropertyValue(ref _OutputSignalUnitList, value, "OutputSignalUnitList");
            }
        }
        /// <summary>
        /// 输出信号
        /// </summary>
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get
            {
                return _OutputSignalUnitSelectedItem;
            }
            set
            {
                this.SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, "OutputSignalUnitSelectedItem");
                // Every assignment copies the unit's Name into UUT.OutputSignalUnitString. Null
                // writes an empty string.
                this.UUT.OutputSignalUnitString = value != null ? value.Name : string.Empty;
            }
        }

        public TCTransmittersFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            #region 数据初始化
            // The lists are filled before the selection logic below, which reads from them.
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            OutputSignalUnitList = ElectricSignalUnit.GetProUnits();
            #endregion

            //如果是新增的UUT而且非用户自定义UUT,用户自定义的逻辑在用户函数里面被处理了
            if (this.UUT.IsNew && !this.UUT.IsUserPluinUUT)
            {
                // FirstOrDefault gives null when the list is empty, and the setter then clears the
                // unit string.
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault();

                // A new non-plugin UUT always starts with an output range of 4 to 20, whatever it
                // held before.
                this.UUT.OutputSignalLRV = 4;
                this.UUT.OutputSignalURV = 20;

                // The input unit falls back to the global default temperature unit's display text
                // only when it is null or empty.
                if (string.IsNullOrEmpty(this.UUT.InputSignalUnit))
                    this.UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;

                // A normal new UUT takes the first subtype and first transfer function
                // unconditionally. In scan edit, only a null subtype or a transfer function equal
                // to TransferFunction.Unknow is replaced, so values already scanned in are kept.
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
                // The existing-UUT path compares UUT.OutputSignalUnit with each Name. If nothing
                // matches, the selection is null and OutputSignalUnitString becomes empty.
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault(t => t.Name == this.UUT.OutputSignalUnit);
            }
        }


        /// <summary>
        /// Returns without changes for a null subtype. IDs other than the four checked below also
        /// leave every output setting and the visibility as they were.
        /// </summary>
        public void UUTSubTypeSelectionChanged()
        {
            if (this.UUT.UUTSubType == null)
                return;

            // For the selectable-output subtype, the type is set to electric signal and the editor
            // is shown so the unit and range can be chosen.
            if (this.UUT.UUTSubType.UUTTypeID == 31002010)//温度一体化变送器(输出信号4-20mA/0-5V可选)对应单项量为：31002010
            {
                this.UUT.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                IsOutputSignalVisibility = Visibility.Visible;
            }
            else if (this.UUT.UUTSubType.UUTTypeID == 31002020) //温度一体化变送器(输出信号4-20mA/0-5V可选)对应量为4-20mA：31002020
            {
                // For the fixed-output subtype, the editor is hidden and the range is forced to 4
                // to 20 with mA selected. The setter then writes the mA name into the UUT.
                IsOutputSignalVisibility = Visibility.Collapsed;
                this.UUT.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                this.UUT.OutputSignalLRV = 4;
                this.UUT.OutputSignalURV = 20;
                OutputSignalUnitSelectedItem = ElectricSignalUnit.mA;
            }
            else if (this.UUT.UUTSubType.UUTTypeID == 31002040 || this.UUT.UUTSubType.UUTTypeID == 31002030) //温度一体化变送器(输出信号为测量温度范围信号”)对应量为输出信号为测量温度范围信号:31002030,温度一体化变送器(输出信号为测量温度范围信号”)对应量为输出信号为0-5V/0-10mA可选:31002040
            {
                // For both temperature-range subtypes the type becomes Temperature and the editor
                // is hidden. The range and unit are not touched.
                this.UUT.OutputSignalTypeID = SignalType.Temperature.ID;
                IsOutputSignalVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// No checks are made, so this always returns true.
        /// </summary>
        public override bool IsValidData()
        {
            return true;
        }

        /// <summary>
        /// Re-runs the subtype mapping on write-back, so the saved output type follows the subtype
        /// chosen last.
        /// </summary>
        public override void SetDataToUUT()
        {
            UUTSubTypeSelectionChanged();
        }

        public override bool IsNeedUpdateCalibrationProfile()
        {
            TCTransmittersCalibrationProfile proInfo = this.DUTWindowVM.UUTProfile as TCTransmittersCalibrationProfile;

            TCTransmittersGaugeInfo newPro = new TCTransmittersGaugeInfo(this.UUT);
            // True only when a transmitter profile exists and its upper value, lower value or unit
            // display no longer matches the gauge info rebuilt from the UUT.
            if (proInfo != null && (proInfo.UpValue != newPro.UpValue || proInfo.DownValue != newPro.DownValue || proInfo.ValueUnit != newPro.UnitSelected.Display))
            {
                return true;
            }

            return false;
        }
    }
}
