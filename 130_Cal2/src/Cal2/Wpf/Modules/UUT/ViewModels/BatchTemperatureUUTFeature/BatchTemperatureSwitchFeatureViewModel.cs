/*
 * Sets up a batch temperature-switch UUT view model. The constructor registers the accuracy types
 * offered for the temperature accuracy and for the switch-error accuracy, fills ResolutionList and
 * calls Add(). CreatNewUUT defaults both accuracy types, the 0 to 100 input range, both tolerances
 * and the resolution. IsValidAccuracy always requires both accuracies to be valid.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.BaseData;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Selbera.Domain.Thermology;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchTemperatureUUTFeature
{
    using UUT = global::Cal2.DomainModel.UUT;

    internal class BatchTemperatureSwitchFeatureViewModel : BatchTemperatureFeatureViewModel
    {
        public BatchTemperatureSwitchFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Deadband);
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            // ResolutionList is set before Add() is called, so a null UUTResolution in CreatNewUUT
            // defaults to its first entry, 1.
            ResolutionList = new List<double>() { 1, 0.1, 0.01, 0.001 };

            Add();
        }

        public override UUT CreatNewUUT()
        {
            UUT newUUT = base.CreatNewUUT();
            // This resets to FixedValue when IsNew is true and IsLatestUUT is false, or when the
            // type is unknown. The next line does the same, on its own test, for the switch-error
            // type.
            if ((newUUT.IsNew && !newUUT.IsLatestUUT) || newUUT.SelectedTemperatureAccuracyType.IsUnknown()) newUUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            if ((newUUT.IsNew && !newUUT.IsLatestUUT) || newUUT.SelectedTemperatureAccuracyType2.IsUnknown()) newUUT.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;

            if (newUUT.IsNew && !newUUT.IsLatestUUT)
            {
                newUUT.InputSignalLRV = 0;
                newUUT.InputSignalURV = 100;
                newUUT.ToleranceFullSpan = 1;
                newUUT.ToleranceFullSpan2 = 1;
                // A UUTResolution that is already set is left unchanged.
                newUUT.UUTResolution = newUUT.UUTResolution ?? ResolutionList.FirstOrDefault();
            }
            return newUUT;
        }
        /// <summary>
        /// 验证UUT准确度
        /// </summary>
        public override bool IsValidAccuracy(UUT uut, ref StringBuilder errorMsg)
        {
            bool isValid = false;

            // Both checks must pass. If either fails, the localized LANG_UUT_ACCURACYCANNOTBEEMPTY
            // text and "!" are appended to errorMsg, and false is returned.
            if (uut.IsValidTemperatureAccuracy() && uut.IsValidTemperatureSwitchErrorAccuracy())//所有可用准确度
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
