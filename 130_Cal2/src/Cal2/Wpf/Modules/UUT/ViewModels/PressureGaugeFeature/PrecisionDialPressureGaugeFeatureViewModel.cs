/*
 * Feature view model registered under "100110". Its accuracy-grade list depends on the UUT subtype
 * ID, and it derives a default resolution from the range span and the accuracy. The constructor
 * and SubUUTTypeChanged both go through SetValueToAccuracyGradeCN. When a subtype switch really
 * changes the list, the selected tolerance level is reset to the first entry of the new list. On
 * range edits of new, non-plugin UUTs, the resolution is recomputed before the base handler runs.
 */
using System;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Windows;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.UUT.ViewModels.PressureGaugeFeature
{
    using UUT = Cal2.DomainModel.UUT;
    [DUTFeatureViewModelAttribute("100110")]
    public class PrecisionDialPressureGaugeFeatureViewModel : PressureGaugeFeatureViewModelData
    {
        public PrecisionDialPressureGaugeFeatureViewModel(EditUUTViewModel dutWindowVM, UUT uut, UUTConfiguration configuration)
            : base(dutWindowVM, uut, configuration)
        {
            // Subtype IDs other than the two handled in SetValueToAccuracyGradeCN leave
            // AccuracyGradeCN unassigned here.
            SetValueToAccuracyGradeCN(uut.UUTSubTypeID);
        }

        public override bool IsValidData()
        {
            bool isValidData = base.IsValidData();

            // On top of the base checks, the selected subtype must belong to the subtype list of
            // the current UUT type.
            isValidData = isValidData && UUT.CurrentUUTType.SubUUTTypeList.Contains(UUT.UUTSubType);

            return isValidData;
        }

        public override void OnRangeTextChanged(RoutedEventArgs e)
        {
            // Existing or plugin UUTs keep their stored resolution when the range is edited.
            if (UUT.IsNew && !UUT.IsUserPluinUUT)
                GetUUTResulation();
            base.OnRangeTextChanged(e);
        }

        public override void GetUUTResulation()
        {
            // Nothing changes unless both accuracy and range are valid. The span is the absolute
            // URV-LRV difference, so LRV 0 and URV 1.6 give 1.6. The span is paired with either
            // the full-span tolerance or the selected verification level, and any other tolerance
            // type leaves the resolution as it was.
            if (UUT.IsValialAccuracy() && UUT.IsValialRange())
            {
                if (UUT.SelectedToleranceType == AccuracyType.FullSpan)
                    UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), UUT.ToleranceFullSpan.Value);

                if (UUT.SelectedToleranceType == AccuracyType.VerificationLevel)
                    UUT.UUTResolution = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(UUT.InputSignalURV.Value - UUT.InputSignalLRV.Value), UUT.ToleranceLevelSelectedItem);
            }
        }

        //重写SubUUTTypeChanged
        public override void SubUUTTypeChanged(object obj)
        {
            if (obj != null)
            {
                PrecisionDialPressureGaugeFeatureViewModel dial = obj as PrecisionDialPressureGaugeFeatureViewModel;
                if (dial != null)
                {
                    UUT uut = dial.UUT;
                    // The selected level is reset only when the list was actually replaced, so a
                    // subtype change that keeps the same grades keeps the user's choice.
                    if (SetValueToAccuracyGradeCN(uut.UUTSubTypeID))
                    {
                        uut.ToleranceLevelSelectedItem = AccuracyGradeCN.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when it assigns a different list. A null or unhandled ID, or a list
        /// equal element by element, returns false and keeps the current list.
        /// </summary>
        private bool SetValueToAccuracyGradeCN(int? typeID)
        {

            switch (typeID)
            {
                case 10011001:
                    // The null check must come first, because SequenceEqual throws on a null
                    // source.
                    if (AccuracyGradeCN == null || !AccuracyGradeCN.SequenceEqual(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList))
                    {
                        AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList;
                        return true;
                    }
                    break;
                case 10011002:
                    if (AccuracyGradeCN == null || !AccuracyGradeCN.SequenceEqual(GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList))
                    {
                        AccuracyGradeCN = GlobalParam.Instance.PrecisionPressureGauge.Accuracy_300.AccuracyList;
                        return true;
                    }
                    break;
            }
            return false;
        }
    }
}
