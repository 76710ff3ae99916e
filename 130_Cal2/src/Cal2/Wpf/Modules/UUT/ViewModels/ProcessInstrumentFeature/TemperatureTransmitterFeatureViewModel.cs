/*
 * Temperature transmitter view model that keeps the selected output unit in step with the UUT's
 * OutputSignalUnitString. A new, non-plugin UUT is seeded with a 4 to 20 output range, a default
 * temperature input unit, a sub-type and a transfer function. Any other UUT only has its saved
 * output unit reselected by name. UUTSubTypeSelectionChanged maps the chosen sub-type ID to an
 * output signal type and shows or hides the output settings. SetDataToUUT reruns that mapping and
 * then sets the tolerance type; IsValidData accepts any data.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using System.Windows;

namespace Cal2.Wpf.Modules.UUT.ViewModels.ProcessInstrumentFeature
{
    public class TemperatureTransmitterFeatureViewModel : TransmitterInstumentsFeatureViewModel
    {
        private Visibility _IsOutputSignalVisibility;
        private List<TransferFunction> _TransferFunctionList;

        private List<ElectricSignalUnit> _OutputSignalUnitList;
        /// <summary>
        /// Backing field for the selected output unit; write it through the property so that the
        /// UUT's unit string is updated too.
        /// </summary>
        private ElectricSignalUnit _OutputSignalUnitSelectedItem;

        /// <summary>
        /// 是否显示输出项
        /// </summary>
        public Visibility IsOutputSignalVisibility
        {
            get { return _IsOutputSignalVisibility; }
            set { SetPropertyValue(ref _IsOutputSignalVisibility, value, () => IsOutputSignalVisibility); }
        }
        /// <summary>
        /// 迁移函数
        /// </summary>
        public List<TransferFunction> TransferFunctionList
        {
            get { return _TransferFunctionList; }
            set { SetPropertyValue(ref _TransferFunctionList, value, () => TransferFunctionList); }
        }
        /// <summary>
        /// 输出单位列表
        /// </summary>
        public List<ElectricSignalUnit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList); }
        }
        /// <summary>
        /// 显示项 输出 选择
        /// </summary>
        public ElectricSignalUnit OutputSignalUnitSelectedItem
        {
            get { return _OutputSignalUnitSelectedItem; }
            // Every assignment, including those from the constructor and the mA branch, also
            // writes the unit's name to UUT.OutputSignalUnitString; null writes an empty string.
            set
            {
                SetPropertyValue(ref _OutputSignalUnitSelectedItem, value, () => OutputSignalUnitSelectedItem);
                UUT.OutputSignalUnitString = value != null ? value.Name : string.Empty;
            }
        }

        public TemperatureTransmitterFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            TransferFunctionList = TransferFunction.GetTransferFunctiontItems();
            OutputSignalUnitList = ElectricSignalUnit.GetProUnits();

            // Plugin UUTs and existing UUTs skip the defaults and only reselect the output unit.
            if (UUT.IsNew && !UUT.IsUserPluinUUT)
            {
                // 输出单位
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault();
                // 输出信号量程
                UUT.OutputSignalLRV = 4;
                UUT.OutputSignalURV = 20;

                // 信号单位信息
                if (string.IsNullOrEmpty(UUT.InputSignalUnit))
                {
                    UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }

                // 迁移函数
                if (!UUT.IsScanEdit)
                {
                    // 子类型
                    UUT.UUTSubType = UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                    UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                }
                else
                {
                    if (UUT.UUTSubType == null)
                    {
                        // 子类型
                        UUT.UUTSubType = UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                    }

                    if (UUT.TransferFunctionObject == TransferFunction.Unknow)
                    {
                        UUT.TransferFunctionObject = TransferFunctionList.FirstOrDefault();
                    }
                }
            }
            else
            {
                //输出单位
                OutputSignalUnitSelectedItem = OutputSignalUnitList.FirstOrDefault(t => t.Name == UUT.OutputSignalUnit);
            }
        }

        /// <summary>
        /// Sub-type 40002010 gives an electric output with the settings shown. 40002020 forces a 4
        /// to 20 mA electric output with the settings hidden. 40002030 and 40002040 give a
        /// temperature output with the settings hidden. Any other ID, or a null sub-type, changes
        /// nothing.
        /// </summary>
        public void UUTSubTypeSelectionChanged()
        {
            if (UUT.UUTSubType == null) return;

            if (UUT.UUTSubType.UUTTypeID == 40002010)
            {
                //电气-温度
                UUT.OutputSignalTypeID = SignalType.ElectricSignal.ID;

                IsOutputSignalVisibility = Visibility.Visible;
            }
            else if (UUT.UUTSubType.UUTTypeID == 40002020)
            {
                // 电流mA
                IsOutputSignalVisibility = Visibility.Collapsed;
                UUT.OutputSignalTypeID = SignalType.ElectricSignal.ID;
                UUT.OutputSignalLRV = 4;
                UUT.OutputSignalURV = 20;
                // Assigned through the property so that OutputSignalUnitString becomes the mA
                // unit's name.
                OutputSignalUnitSelectedItem = ElectricSignalUnit.mA;
            }
            else if (UUT.UUTSubType.UUTTypeID == 40002040 || UUT.UUTSubType.UUTTypeID == 40002030)
            {
                // 温度-温度
                UUT.OutputSignalTypeID = SignalType.Temperature.ID;
                IsOutputSignalVisibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// 验证数据
        /// </summary>
        public override bool IsValidData()
        {
            return true;
        }
        /// <summary>
        /// Reapplies the sub-type mapping so that the output type and range match the final
        /// sub-type, then sets the tolerance type; the two calls do not depend on each other's
        /// order.
        /// </summary>
        public override void SetDataToUUT()
        {
            UUTSubTypeSelectionChanged();
            SetUUTToleranceType();
        }

        private void SetUUTToleranceType()
        {
            UUT.SelectedToleranceType = MetrologyBase.AccuracyType.VerificationLevel;
        }

        /// <summary>
        /// Compares against the transmitter profile using the gauge info's UpValue, DownValue and
        /// the Display of its selected unit; returns false when no transmitter profile is loaded.
        /// </summary>
        public override bool IsNeedUpdateCalibrationProfile()
        {
            var profile = DUTWindowVM.UUTProfile as ProcessTransmittersCalibrationProfile;
            var p_gaugeInfo = new ProcessTransmittersGaugeInfo(UUT);
            if (profile != null)
            {
                if (profile.UpValue != p_gaugeInfo.UpValue || profile.DownValue != p_gaugeInfo.DownValue || profile.ValueUnit != p_gaugeInfo.UnitSelected.Display)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
