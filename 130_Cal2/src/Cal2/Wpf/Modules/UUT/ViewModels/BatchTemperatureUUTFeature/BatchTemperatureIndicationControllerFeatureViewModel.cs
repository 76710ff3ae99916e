/*
 * Sets up a batch temperature UUT view model for a kind that has both an indication accuracy and a
 * switch-error accuracy. The constructor registers the accuracy types offered for each, fills a
 * second resolution list and then calls Add(). CreatNewUUT defaults both accuracy types, the 0 to
 * 100 input range, both tolerances and the resolution. IsValidAccuracy checks the switch-error
 * accuracy only when the UUT contains a controller part.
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

    internal class BatchTemperatureIndicationControllerFeatureViewModel : BatchTemperatureFeatureViewModel
    {
        /// <summary>
        /// This backs ResolutionList2, which exists beside the ResolutionList that CreatNewUUT
        /// reads.
        /// </summary>
        private List<double> _ResolutionList2;  //一次分辨力列表
        public List<double> ResolutionList2
        {
            get
            {
                return _ResolutionList2;
            }
            set { SetPropertyValue(ref _ResolutionList2, value, "ResolutionList"); }
        }

        public BatchTemperatureIndicationControllerFeatureViewModel(UUTType uutType, UUTConfiguration configuration)
            : base(uutType, configuration)
        {
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.FixedValue);
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Deadband);
            SupportSwitchErrorAccuracyTypeList.Add(TemperatureAccuracyType.Custom);

            // Values run from coarsest to finest, 1 down to 0.001, and are set before Add() is
            // called.
            ResolutionList2 = new List<double>() { 1, 0.1, 0.01, 0.001 };

            Add();
        }


        public override UUT CreatNewUUT()
        {
            UUT newUUT = base.CreatNewUUT();
            // Each of the two accuracy types is reset to FixedValue when IsNew is true and
            // IsLatestUUT is false, or when that type alone is unknown, so one type can change
            // without the other.
            if ((newUUT.IsNew && !newUUT.IsLatestUUT) || newUUT.SelectedTemperatureAccuracyType.IsUnknown()) newUUT.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            if ((newUUT.IsNew && !newUUT.IsLatestUUT) || newUUT.SelectedTemperatureAccuracyType2.IsUnknown()) newUUT.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;

            if (newUUT.IsNew && !newUUT.IsLatestUUT)
            {
                newUUT.InputSignalLRV = 0;
                newUUT.InputSignalURV = 100;
                newUUT.ToleranceFullSpan = 1;
                newUUT.ToleranceFullSpan2 = 1;
                // An existing UUTResolution is kept. A null one takes the first entry of
                // ResolutionList, or 0 if that list is empty.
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
            // With a controller part, both the temperature accuracy and the switch-error accuracy
            // must be valid; without one, only the temperature accuracy is checked.
            if (uut.ContainControllerInTemperatureIndicatorController())
            {
                if (uut.IsValidTemperatureAccuracy() && uut.IsValidTemperatureSwitchErrorAccuracy())//所有可用准确度
                {
                    isValid = true;
                }
            }
            else
            {
                if (uut.IsValidTemperatureAccuracy())//所有可用准确度
                {
                    isValid = true;
                }
            }
            // On failure, the text under LANG_UUT_ACCURACYCANNOTBEEMPTY plus "!" and a newline is
            // appended; errorMsg is only appended to, so earlier text stays.
            if (!isValid)
            {
                errorMsg.Append(LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY"));
                errorMsg.AppendLine("!");
            }
            return isValid;
        }
    }
}
