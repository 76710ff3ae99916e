/*
 * Sets up the editing view model for a temperature control device. The constructor fills the
 * indication-error and switch-error accuracy-type lists and fixes a four-step resolution list. It
 * then applies the same defaults for new or unknown accuracy settings as the indication controller
 * view model. IsValidAccuracy always requires both accuracies.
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

namespace Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature
{
    /// <summary>
    /// 温度控制设备
    /// </summary>
    [DUTFeatureViewModel("220020")]
    public class TemperatureSwitchFeatureViewModel : TemperatureFeatureViewModel
    {
        public TemperatureSwitchFeatureViewModel(EditUUTViewModel dutWindowVM, DomainModel.UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // 显示示值误差相关
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FullSpan);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            // 显示开关误差相关
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Deadband);
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            // Set before the IsNew block, so a new unit without a resolution gets 1.0, the first
            // entry.
            ResolutionList = new List<double>(){ 1.0, 0.1, 0.01, 0.001 };//温度控制设备  分辨力选型
            
            // A new unit is forced to FixedValue. A stored unit changes only when its type is
            // unknown.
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
                // Only new units are touched. Null or NaN becomes 1, and any real stored value is
                // kept.
                if (UUT.ToleranceFullSpan == null || Double.IsNaN(UUT.ToleranceFullSpan.Value))
                    UUT.ToleranceFullSpan = 1;
                if (UUT.ToleranceFullSpan2 == null || Double.IsNaN(UUT.ToleranceFullSpan2.Value))
                    UUT.ToleranceFullSpan2 = 1;
                UUT.UUTResolution = UUT.UUTResolution ?? ResolutionList.FirstOrDefault();
            }
            
        }

        /// <summary>
        /// Unlike the indication controller, both checks apply for every sub-type. A failure
        /// appends the localized message with "!" and a line break.
        /// </summary>
        public override bool IsValidAccuracy(StringBuilder errorMsg)
        {
            bool isValid = false;
            if (UUT.IsValidTemperatureAccuracy() && UUT.IsValidTemperatureSwitchErrorAccuracy())
            {
                isValid = true;
            }
            if (!isValid)
            {                
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY"));
                errorMsg.AppendLine("!");
            }
            return isValid;
        }

         
    }
}
