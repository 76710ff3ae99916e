/*
 * Provides the batch-entry view model for measurement recorder UUTs. The constructor sets a
 * four-value accuracy list and a copy of the shared calculation-type list, then adds one UUT. Each
 * Add creates a UUT through the base class, fills missing defaults on a new one, appends it to
 * UUTList and runs the sequencing service over the list. No current UUT is kept.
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

    public class BatchProMeasurementRecorderFeatureViewModel : BatchNewProcessUUTFeatureViewModelBase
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

        public BatchProMeasurementRecorderFeatureViewModel(UUTType uutType)
            : base(uutType)
        {
            // Add reads the first entry, so a new UUT without a tolerance gets 0.1.
            AccuracyList = new List<double> { 0.1, 0.2, 0.5 , 1.0};
            // The ObservableCollection constructor copies the shared list's items, so changes here
            // don't reach Pro_BaseErrorCalType.CalTypeList.
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);
            Add();
        }

        public override void Add()
        {
            UUT uut = this.CreatNewUUT();
            // Only a new UUT not flagged IsLatestUUT gets defaults. The subtype and the input
            // signal type are always replaced with their first list entries, while the other
            // values are filled only when missing.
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
                    uut.ToleranceFullSpan = AccuracyList.FirstOrDefault();
                }
                uut.Pro_InputSignalTypeObject = InputSignalTypesList?.FirstOrDefault();
                // The ?? keeps an existing resolution and takes the first ResolutionList entry
                // only when none is set.
                uut.UUTResolution = uut.UUTResolution ?? ResolutionList.FirstOrDefault();
            }
            UUTList.Add(uut);
            // The sequencing service runs after the UUT is in the list, so the new entry is
            // included.
            Services.SequencingService.SetCollectionSequence(UUTList);
        }
    }
}
