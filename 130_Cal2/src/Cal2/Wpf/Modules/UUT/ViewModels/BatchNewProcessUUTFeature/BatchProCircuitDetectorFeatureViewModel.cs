/*
 * Provides the batch-entry view model for circuit detector UUTs. The constructor fills the
 * accuracy and calculation-type choices, then adds a first UUT. Each Add creates a UUT through the
 * base class, fills missing defaults on a new one, keeps it as the current UUT, appends it to
 * UUTList and runs the sequencing service over the list. The calculation-type command switches two
 * display flags according to the current UUT's selected type.
 */
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Services = Cal2.Core.Services;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchNewProcessUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;

    public class BatchProCircuitDetectorFeatureViewModel : BatchNewProcessUUTFeatureViewModelBase
    {
        public IDelegateCommand CalTypeSelectionChangedCommand { get; private set; }
        /// <summary>
        /// Offered accuracy values. Add also uses the first entry as the default ToleranceFullSpan
        /// for a new UUT.
        /// </summary>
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

        /// <summary>
        /// Add replaces this on each call. Unless something else sets it, CalTypeSelectionChanged
        /// works on the most recently added UUT and not on others already in UUTList.
        /// </summary>
        private UUT _UUT;
        public UUT UUT
        {
            get { return _UUT; }
            set
            {
                SetPropertyValue(ref _UUT, value, () => UUT);
            }
        }

        public bool _IsShowFixedValueBox;
        public bool IsShowFixedValueBox
        {
            get { return _IsShowFixedValueBox; }
            set
            {
                SetPropertyValue(ref _IsShowFixedValueBox, value, "IsShowFixedValueBox");
            }
        }

        public bool _IsAccurateEnabled;
        public bool IsAccurateEnabled
        {
            get { return _IsAccurateEnabled; }
            set
            {
                SetPropertyValue(ref _IsAccurateEnabled, value, "IsAccurateEnabled");
            }
        }
        public BatchProCircuitDetectorFeatureViewModel(UUTType uutType)
            : base(uutType)
        {
            // Initialization must run before Add because Add reads AccuracyList.FirstOrDefault(),
            // and that LINQ call throws ArgumentNullException on a null list.
            Initialization();
            Add();
        }

        private void Initialization()
        {
            CalTypeSelectionChangedCommand = new DelegateCommand(CalTypeSelectionChanged);
            AccuracyList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1.0 };
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType> { Pro_BaseErrorCalType.CalWithAccurate, Pro_BaseErrorCalType.CalWithFixedValue };
        }

        public override void Add()
        {
            this.UUT = CreatNewUUT();
            // Defaults are filled only for a new UUT not flagged IsLatestUUT. Any other UUT is
            // added to the list as the base class created it.
            if (this.UUT.IsNew && !this.UUT.IsLatestUUT)
            {
                this.UUT.UUTSubType = this.UUT.CurrentUUTType.SubUUTTypeList.FirstOrDefault();
                this.UUT.Pro_InputSignalTypeObject = this.InputSignalTypesList?.FirstOrDefault();

                #region UUT Info
                if (string.IsNullOrEmpty(this.UUT.InputSignalUnit)) this.UUT.InputSignalUnit = GlobalParam.Instance.DefaultTemperatureUnit.Display;
                if (this.UUT.SelectedToleranceType == AccuracyType.Unknow) this.UUT.SelectedToleranceType = AccuracyType.VerificationLevel;
                // A null or NaN tolerance falls back to the first accuracy entry, which is 0.1
                // with the list set in Initialization. An existing value, even 0, is kept.
                if (this.UUT.ToleranceFullSpan == null || double.IsNaN(this.UUT.ToleranceFullSpan.Value)) this.UUT.ToleranceFullSpan = this.AccuracyList.FirstOrDefault();
                // The ?? keeps any resolution already present and takes the first ResolutionList
                // entry only when none is set.
                this.UUT.UUTResolution = this.UUT.UUTResolution ?? this.ResolutionList.FirstOrDefault();
                #endregion
            }
            // The UUT joins UUTList whether or not defaults were applied, and the sequencing
            // service then runs on the whole list including it.
            UUTList.Add(this.UUT);
            Services.SequencingService.SetCollectionSequence(UUTList);
        }

        /// <summary>
        /// Only the current UUT's calculation type is read. Both accurate modes hide the
        /// fixed-value box and enable accuracy input, fixed value does the reverse, and any other
        /// type leaves both flags as they were. CalTypeList offers only CalWithAccurate and
        /// CalWithFixedValue, but CalWithAccurateAndResolution is handled the same as
        /// CalWithAccurate.
        /// </summary>
        public void CalTypeSelectionChanged()
        {
            if (this.UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate || this.UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                IsShowFixedValueBox = false;
                IsAccurateEnabled = true;
            }
            else if (this.UUT.SelectedBaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                IsShowFixedValueBox = true;
                IsAccurateEnabled = false;
            }
        }
    }
}
