/*
 * Sets up the editing view model for one temperature device type, whose units may have an
 * indicator, a controller or both. The constructor fills the accuracy-type lists for indication
 * error and switch error. For new units, and for stored units whose types are unknown, it then
 * defaults both selected accuracy types to FixedValue. New units also get tolerances of 1 and a
 * default resolution. IsValidAccuracy checks the switch-error accuracy only when the unit contains
 * a controller. GraurationTypeChanged sets two visibility flags from the sub-type before base
 * handling runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    /// <summary>
    /// 温度调节（显示）仪
    /// </summary>
    [DUTFeatureViewModel("220000")]
    public class TemperatureIndicationControllerFeatureViewModel : TemperatureFeatureViewModel
    {
        /// <summary>
        /// Second resolution choice list, set in the constructor to the four decades 1.0 down to
        /// 0.001.
        /// </summary>
        private List<double> _ResolutionList2;//温度控制设备 调节/指示  分辨力选型
        public List<double> ResolutionList2
        {
            get { return _ResolutionList2; }
            set { SetPropertyValue(ref _ResolutionList2, value, () => ResolutionList); }
        }

        /// <summary>
        /// True only for the three digital sub-types handled in GraurationTypeChanged, and false
        /// for every other sub-type.
        /// </summary>
        private bool _IsShowDigitalResolution = false;
        public bool IsShowDigitalResolution
        {
            get { return _IsShowDigitalResolution; }
            set { SetPropertyValue(ref _IsShowDigitalResolution, value, () => IsShowDigitalResolution); }
        }

        /// <summary>
        /// The base constructor runs first, so UUT and ResolutionList are ready before any defaults
        /// are written here.
        /// </summary>
        public TemperatureIndicationControllerFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // 显示示值误差相关
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            // 显示开关误差相关
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Deadband);
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            // A new unit is always reset to FixedValue. A stored unit keeps its choice unless that
            // choice is unknown.
            if (UUT.IsNew || UUT.SelectedTemperatureAccuracyType.IsUnknown())
            {
                UUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            }
            if (UUT.IsNew || UUT.SelectedTemperatureAccuracyType2.IsUnknown())
            {
                UUT.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;
                
            }
            // 精度值
            if (UUT.IsNew)
            {
                // NaN counts as missing, so a null or NaN tolerance on a new unit becomes 1, while
                // a stored value such as 0.5 is kept.
                if (UUT.ToleranceFullSpan == null || Double.IsNaN(UUT.ToleranceFullSpan.Value))
                    UUT.ToleranceFullSpan = 1;
                if (UUT.ToleranceFullSpan2 == null || Double.IsNaN(UUT.ToleranceFullSpan2.Value))
                    UUT.ToleranceFullSpan2 = 1;
                // An existing resolution is kept. Otherwise the first entry of ResolutionList is
                // used, or 0 when that list is empty.
                UUT.UUTResolution = UUT.UUTResolution ?? ResolutionList.FirstOrDefault();
            }

            // Assigned after the defaults, so this list never feeds the default resolution.
            ResolutionList2 = new List<double>() { 1.0, 0.1, 0.01, 0.001 };//温度控制设备  分辨力选型2
        }

        /// <summary>
        /// Adds the switch-error check only for units with a controller. Either failure appends the
        /// same localized message plus "!" and a line break to the caller's builder.
        /// </summary>
        public override bool IsValidAccuracy(StringBuilder errorMsg)
        {
            bool isValid = false;
            if (UUT.ContainControllerInTemperatureIndicatorController())
            {
                if (UUT.IsValidTemperatureAccuracy() && UUT.IsValidTemperatureSwitchErrorAccuracy())                 
                {
                    isValid = true; 
                }
            }
            else
            {
                if (UUT.IsValidTemperatureAccuracy())
                {
                    isValid = true;
                }
            }

            if (!isValid)
            {                
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY"));
                errorMsg.AppendLine("!");
            }
            return isValid;
        }

        protected override void GraurationTypeChanged()
        { 
            // Reset before the switch, so a sub-type without switch output hides the field even if
            // the previous sub-type showed it.
            IsShowSwitchErrorAccuracy = false;
            // 有开关输出的就显示 开关误差
            switch (UUT.UUTSubTypeID)
            {
                case SubUUTTypeConstant.T_INDICATORS_DIAL_INDICATOR_CONTROLLER:
                case SubUUTTypeConstant.T_INDICATORS_DIAL_CONTROLLER:
                case SubUUTTypeConstant.T_INDICATORS_DIGITAL_INDICATOR_CONTROLLER:
                case SubUUTTypeConstant.T_INDICATORS_DIGITAL_CONTROLLER:
                    IsShowSwitchErrorAccuracy = true;
                    break;
            }
            // 数字式的显示数字分辨力
            IsShowDigitalResolution = false;
             
            // Example: a digital indicator shows resolution but not switch error, a dial
            // controller shows switch error but not resolution, and a digital indicator-controller
            // shows both.
            switch (UUT.UUTSubTypeID)
            {
                case SubUUTTypeConstant.T_INDICATORS_DIGITAL_INDICATOR:
                case SubUUTTypeConstant.T_INDICATORS_DIGITAL_INDICATOR_CONTROLLER:
                case SubUUTTypeConstant.T_INDICATORS_DIGITAL_CONTROLLER:
                    IsShowDigitalResolution = true;
                    break;
            }

            // Base handling runs only after both flags are set.
            base.GraurationTypeChanged();
        }
    }
}
