/*
 * Provides the batch-entry view model for digital indicator UUTs. The constructor sets the
 * accuracy and calculation-type choices, then adds one UUT. Each Add creates another UUT through
 * the base class, fills missing defaults on a new one, appends it to UUTList and runs the
 * sequencing service over the list. The created UUT is held only in a local variable, so this
 * model tracks no current UUT.
 */
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Services = Cal2.Core.Services;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchNewProcessUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    public class BatchProDigitalIndicatorFeatureViewModel : BatchNewProcessUUTFeatureViewModelBase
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

        public BatchProDigitalIndicatorFeatureViewModel(UUTType uutType)
            : base(uutType)
        {
            AccuracyList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1.0 };
            // The ObservableCollection constructor copies the items of the shared
            // Pro_BaseErrorCalType.CalTypeList, so edits to this collection leave the shared list
            // untouched.
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);
            // Add runs last because it reads AccuracyList for the default tolerance.
            Add();
        }

        public override void Add()
        {
            UUT uut = this.CreatNewUUT();
            // Only a new UUT not flagged IsLatestUUT gets defaults. Unit, tolerance type,
            // tolerance and resolution are set only when missing, while UUTSubType and the input
            // signal type are overwritten with the first entries of their lists.
            if (uut.IsNew && !uut.IsLatestUUT)
            {
                if (string.IsNullOrEmpty(uut.InputSignalUnit))
                {
                    uut.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                }
                uut.UUTSubType = uut.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                if (uut.SelectedToleranceType == AccuracyType.Unknow)
                {
                    uut.SelectedToleranceType = AccuracyType.VerificationLevel;
                }
                if (uut.ToleranceFullSpan == null || double.IsNaN(uut.ToleranceFullSpan.Value))
                {
                    // With the list set in the constructor, a null or NaN tolerance becomes 0.1.
                    uut.ToleranceFullSpan = AccuracyList.FirstOrDefault();
                }
                uut.Pro_InputSignalTypeObject = InputSignalTypesList?.FirstOrDefault();
                uut.UUTResolution = uut.UUTResolution ?? ResolutionList.FirstOrDefault();
            }
            UUTList.Add(uut);
            Services.SequencingService.SetCollectionSequence(UUTList);
        }
    }
}
