/*
 * A view model for editing a transformer winding thermometer, which has a main accuracy and a
 * switch-error accuracy. The constructor fills the option lists for both accuracies, for
 * teletransmission signal types, for RTD subtypes, for output units and for RTD wire types. It
 * then sets defaults on new units. Validation requires both accuracies to be complete. When a
 * multiplexed teletransmission signal is enabled, validation also requires at least one entry in
 * its list, which is edited in a dialog through EditMultiplexedSignalTypeCommand.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    [DUTFeatureViewModelAttribute("210060")]
    public class TransformerWindingThermometerFeatureViewModel : TemperatureFeatureViewModel
    {
        #region 构造函数

        public IDelegateCommand EditMultiplexedSignalTypeCommand { get; private set; }

        List<TeletransmissionSignalType> _TeletransmissionSignalTypesList;
        public List<TeletransmissionSignalType> TeletransmissionSignalTypesList
        {
            get { return _TeletransmissionSignalTypesList; }
            set { SetPropertyValue(ref _TeletransmissionSignalTypesList, value, () => TeletransmissionSignalTypesList); }
        }

        List<UUTType> _RTDSubUUTTypesList;
        public List<UUTType> RTDSubUUTTypesList
        {
            get { return _RTDSubUUTTypesList; }
            set { SetPropertyValue(ref _RTDSubUUTTypesList, value, () => RTDSubUUTTypesList); }
        }

        List<Unit> _OutputSignalUnitList;
        public List<Unit> OutputSignalUnitList
        {
            get { return _OutputSignalUnitList; }
            set { SetPropertyValue(ref _OutputSignalUnitList, value, () => OutputSignalUnitList); }
        }

        List<RTDWireType> _RTDWireTypeList;
        public List<RTDWireType> RTDWireTypeList
        {
            get { return _RTDWireTypeList; }
            set { SetPropertyValue(ref _RTDWireTypeList, value, () => RTDWireTypeList); }
        }

        public TransformerWindingThermometerFeatureViewModel(EditUUTViewModel dutWindowVM, Cal2.DomainModel.UUT uut, UUTConfiguration configuration)
           : base(dutWindowVM, uut,configuration)
        {
            // The main accuracy offers full span and custom. The switch-error accuracy has its own
            // list, which SelectedTemperatureAccuracyType2 draws on.
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Deadband);
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            SupportFullSpanAccuracyList.Add(1.5);
            SupportFullSpanAccuracyList.Add(2.5);

            TeletransmissionSignalTypesList = TeletransmissionSignalType.GetAllTypes();
            // Copies the sub-type list of temperature UUT type 200200, so that later changes to
            // this list do not touch that type's own collection.
            RTDSubUUTTypesList = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList.ToList();
            OutputSignalUnitList = new List<Unit>() { CurrentUnit.mA, VoltageUnit.V };
            RTDWireTypeList = RTDWireType.GetRTDWireTypes();
            EditMultiplexedSignalTypeCommand = new DelegateCommand(EditMultiplexedSignalType);

            // Unlike the other temperature features, this resets the accuracy types for every new
            // unit, whether or not IsLatestUUT is set.
            if (UUT.IsNew || UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FullSpan;
            }
            if (UUT.IsNew || UUT.SelectedTemperatureAccuracyType2.IsUnknown())
            {
                UUT.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;
            }
            if (UUT.IsNew)
            {
                UUT.UUTResolution = UUT.UUTResolution.HasValue? UUT.UUTResolution.GetValueOrDefault(): ResolutionList.FirstOrDefault();
                // The defaults are 1.5 for main full span (one of the grades offered above), 1 for
                // switch-error full span and 2 for switch-error reading. Each is applied only when
                // the value is null or NaN.
                if (UUT.ToleranceFullSpan == null || double.IsNaN(UUT.ToleranceFullSpan.Value))
                    UUT.ToleranceFullSpan = 1.5;

                if (UUT.ToleranceFullSpan2 == null || double.IsNaN(UUT.ToleranceFullSpan2.Value))
                    UUT.ToleranceFullSpan2 = 1;

                if (UUT.ToleranceReading2 == null || double.IsNaN(UUT.ToleranceReading2.Value))
                    UUT.ToleranceReading2 = 2;
            }
        }

        #endregion

        #region 校验方法

        /// <summary>
        /// 判断精度选项是否完整
        /// </summary>
        /// <param name="errorMsg">返回提示错误信息</param>
        /// <returns></returns>
        public override bool IsValidAccuracy(StringBuilder errorMsg)
        {
            // Does not call the base version, so only these two unit checks decide. Both must
            // pass.
            bool flag = false;

            if (this.UUT.IsValidTemperatureAccuracy() && this.UUT.IsValidTemperatureSwitchErrorAccuracy())
            {
                flag = true;
            }
            if (!flag)
            {
                // On failure, one localized message followed by "!" and a line break is appended,
                // so messages from several checks stay on separate lines.
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY"));
                errorMsg.AppendLine("!");
            }

            return flag;
        }

        /// <summary>
        /// 检查设备数据
        /// </summary>
        /// <param name="errorMsg">返回提示错误信息</param>
        /// <returns></returns>
        public override bool IsValidData(StringBuilder errorMsg)
        {
            // Starts from the base result, and this method can only turn true into false, never
            // the reverse.
            bool flag = base.IsValidData(errorMsg);

            // The list check applies only when teletransmission is enabled and the signal type's
            // ID equals the multiplexed type's ID.
            if (UUT.IsEnabledTeletransmissionSignal &&
                UUT.TeletransSignalInfo.SignalType.ID == TeletransmissionSignalType.Multiplexed.ID)
            {
                // A null list and an empty list both fail, with the same "not empty" message.
                if (UUT.TeletransSignalInfo.MultiplexedSignalInfoList == null ||
                     UUT.TeletransSignalInfo.MultiplexedSignalInfoList.Count == 0)
                {
                    errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_TELETRANSMISSIONSIGNAL") +
                        LanguageHelper.Instance.GetString("LANG_VALIDRULE_NOTEMPTY"));

                    errorMsg.AppendLine("!");
                    flag = false;
                }
            }
            return flag;
        }
        #endregion

        #region 方法

        private void EditMultiplexedSignalType()
        {
            EditMultiplexedTeletransmissionSignalViewModel vm = new EditMultiplexedTeletransmissionSignalViewModel(UUT);
            // The dialog edits a view model built from the unit, and this view model is passed as
            // the dialog's owner.
            bool? dialogResult = _uiVisualizer.ShowDialog(vm.View, vm, this);

            if (dialogResult.HasValue)
            {
                // The edited entries are copied into a new list on the unit, and Refresh is called
                // after they are assigned.
                UUT.TeletransSignalInfo.MultiplexedSignalInfoList = vm.TeletransmissionSignalInfos.ToList();
                UUT.TeletransSignalInfo.Refresh();
            }
        }

        public override void SetDataToUUT()
        {
            UUT.TeletransSignalInfo = UUT.TeletransSignalInfo;
        }

        #endregion
    }


}
