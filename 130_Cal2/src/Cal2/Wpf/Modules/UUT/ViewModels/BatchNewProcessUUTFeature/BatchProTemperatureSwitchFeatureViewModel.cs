/*
 * Backs batch entry of temperature switch UUTs, which carry two temperature accuracy types and two
 * tolerances. The constructor sets the accuracy, resolution and calculation-type lists before Add.
 * The CreatNewUUT override layers fixed defaults onto the base class's UUT. IsValidAccuracy
 * reports whether both accuracy checks pass and writes a localized message when they don't.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchNewProcessUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    public class BatchProTemperatureSwitchFeatureViewModel : BatchNewProcessUUTFeatureViewModelBase
    {
        private List<double> _AccuracyList;
        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;

        public List<double> AccuracyList
        {
            get { return _AccuracyList; }
            set
            {
                SetPropertyValue(ref _AccuracyList, value, () => AccuracyList);
            }
        }

        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get { return _CalTypeList; }
            set
            {
                SetPropertyValue(ref _CalTypeList, value, "CalTypeList");
            }
        }

        public BatchProTemperatureSwitchFeatureViewModel(UUTType uutType)
            : base(uutType)
        {
            AccuracyList = new List<double> { 0.1, 0.2, 0.5, 1.0, 1.5, 2.5 };
            // CreatNewUUT takes the first entry, 1.0, when a new UUT has no resolution, so this
            // list must be set before any call reaches it.
            ResolutionList = new List<double> { 1.0, 0.1, 0.01, 0.001 };
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);
            Add();
        }

        public override UUT CreatNewUUT()
        {
            UUT uut = base.CreatNewUUT();
            // Each accuracy type becomes FixedValue for a new UUT not flagged IsLatestUUT, and
            // also for any other UUT whose type is unknown. A known type on an existing UUT is
            // kept.
            if ((uut.IsNew && !uut.IsLatestUUT) || uut.SelectedTemperatureAccuracyType.IsUnknown())
            {
                uut.SelectedTemperatureAccuracyType = TemperatureAccuracyType.FixedValue;
            }

            if ((uut.IsNew && !uut.IsLatestUUT) || uut.SelectedTemperatureAccuracyType2.IsUnknown())
            {
                uut.SelectedTemperatureAccuracyType2 = TemperatureAccuracyType.FixedValue;
            }
            // Unlike the accuracy types, these values are forced on a new UUT whatever the base
            // class set: a range of 0 to 100 and both tolerances at 1.0. Only the resolution keeps
            // a value that is already present.
            if (uut.IsNew && !uut.IsLatestUUT)
            {
                uut.InputSignalLRV = 0.0;
                uut.InputSignalURV = 100.0;
                uut.ToleranceFullSpan = 1.0;
                uut.ToleranceFullSpan2 = 1.0;
                uut.UUTResolution = uut.UUTResolution ?? ResolutionList.FirstOrDefault();
            }
            return uut;
        }

        public bool IsValidAccuracy(UUT uut, ref StringBuilder errorMsg)
        {
            bool valid = false;
            // Both the temperature accuracy and the switch error accuracy must be valid. If either
            // check fails, the result is false.
            if (uut.IsValidTemperatureAccuracy() && uut.IsValidTemperatureSwitchErrorAccuracy())
            {
                valid = true;
            }
            if (!valid)
            {
                // The message and "!" are appended to whatever errorMsg already holds, so callers
                // can collect several errors, and AppendLine ends the message with a newline.
                // errorMsg must not be null.
                errorMsg.Append(ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_ACCURACYCANNOTBEEMPTY"));
                errorMsg.AppendLine("!");
            }
            return valid;
        }
    }
}
