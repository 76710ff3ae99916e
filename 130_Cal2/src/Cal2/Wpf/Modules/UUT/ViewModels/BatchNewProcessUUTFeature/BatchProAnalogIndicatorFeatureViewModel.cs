/*
 * Builds the batch list of UUT rows for one UUT type and fills defaults into each newly created
 * row before it joins UUTList. The constructor sets the fixed full-span accuracy choices and a
 * copy of the error calculation types, then calls Add so the list starts with one row. Add takes a
 * UUT from CreatNewUUT, fills any blank input unit, sub type, tolerance type, full-span tolerance,
 * input signal type and resolution, then appends the row and sets the collection's sequence again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels.BatchNewProcessUUTFeature;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.UUT.ViewModels.BatchNewProcessUUTFeature
{
    using UUT = Cal2.DomainModel.UUT;
    public class BatchProAnalogIndicatorFeatureViewModel : BatchNewProcessUUTFeatureViewModelBase
    {
        /// <summary>
        /// Full-span tolerance choices; the first entry, 0.1, becomes the default for new rows in
        /// Add.
        /// </summary>
        private List<double> _AccuracyList;
        /// <summary>
        /// Filled from the static Pro_BaseErrorCalType.CalTypeList into a new collection, so adding
        /// or removing here leaves that shared list as it was.
        /// </summary>
        private ObservableCollection<Pro_BaseErrorCalType> _CalTypeList;

        #region
        public List<double> AccuracyList
        {
            get
            {
                return this._AccuracyList;
            }
            set
            {
                this.SetPropertyValue<List<double>>(ref this._AccuracyList, value, () => this.AccuracyList);
            }
        }

        public ObservableCollection<Pro_BaseErrorCalType> CalTypeList
        {
            get
            {
                return this._CalTypeList;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<Pro_BaseErrorCalType>>(ref this._CalTypeList, value, "CalTypeList");
            }
        }

        #endregion
        public BatchProAnalogIndicatorFeatureViewModel(UUTType uutType)
            : base(uutType)
        {
            // Must be set before Add runs below, because Add reads its first entry for the
            // tolerance default.
            AccuracyList = new List<double> { 0.1, 0.2, 0.3, 0.5, 1 };
            CalTypeList = new ObservableCollection<Pro_BaseErrorCalType>(Pro_BaseErrorCalType.CalTypeList);
            Add();
        }

        public override void Add()
        {
            UUT uut = CreatNewUUT();
            // Defaults are filled only for a new UUT not flagged IsLatestUUT; any other row is
            // appended as it comes.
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
                // A null or NaN full span counts as unset; the short-circuit || means the cast
                // runs only after null is ruled out.
                if (uut.ToleranceFullSpan == null || double.IsNaN((double)uut.ToleranceFullSpan))
                {
                    uut.ToleranceFullSpan = AccuracyList.FirstOrDefault();
                }
                uut.Pro_InputSignalTypeObject = InputSignalTypesList?.FirstOrDefault();
                // An existing resolution is kept; only a null one takes the first ResolutionList
                // entry.
                uut.UUTResolution = uut.UUTResolution??ResolutionList.FirstOrDefault();
                
            }
            UUTList.Add(uut);
            // Called after every append so the sequence values of the whole collection are set
            // again, now including the new row.
            SequencingService.SetCollectionSequence(UUTList);
          }

          
    }
}
