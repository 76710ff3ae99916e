/*
 * Backs a dialog that edits a temperature-field collection parameter made of a list of range
 * entries. The constructor works on a clone of the given parameter, or on a fresh one holding a
 * single range entry. It fills each entry's probe-number choices with three types when
 * isNeedCenter is true and two otherwise, then selects the first entry. Add appends a copy of the
 * selected entry, and delete removes an entry but keeps at least one. OK and Cancel raise a close
 * request with true or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using System.ComponentModel.Composition.Hosting;

namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels.TempFieldTask
{
    public class TempFieldCollecitonStrategyViewModel : ViewModel
    {
        public IDelegateCommand AddParameterCommand { get; private set; }
        public IDelegateCommand DeleteParameterCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }

        private TempFieldCollectionParameter _CollectionParameter;
        public TempFieldCollectionParameter CollectionParameter
        {
            get { return _CollectionParameter; }
            set
            {
                SetPropertyValue(ref _CollectionParameter, value, () => CollectionParameter);
            }
        }

        /// <summary>
        /// A non-null parameter is cloned before it is edited. A null one is replaced by a new
        /// parameter with config enabled and exactly one range entry.
        /// </summary>
        public TempFieldCollecitonStrategyViewModel(TempFieldCollectionParameter parameter, bool isNeedCenter)
        {
            AddParameterCommand = new DelegateCommand(AddParameter);
            DeleteParameterCommand = new DelegateCommand<object>(DeleteParameter);
            OKCommand = new DelegateCommand(OK);
            CancelCommand = new DelegateCommand(Cancel);
            if (parameter != null)
            {
                CollectionParameter = parameter.Clone() as TempFieldCollectionParameter;
                var probeNums= isNeedCenter?ProbeNumType.GetThreeTypes(): ProbeNumType.GetTwoTypes();
                foreach (var rangeParameter in CollectionParameter.RangeCollectionParameters)
                {
                    rangeParameter.ProbeNumTypeList = new System.Collections.ObjectModel.ObservableCollection<ProbeNumType>(probeNums);
                    // Re-picks the current probe type out of the newly built list so that the
                    // selection is an item of that list. A value not found there falls back to the
                    // default.
                    rangeParameter.ProbeNumType = rangeParameter.ProbeNumTypeList.FirstOrDefault(t => t == rangeParameter.ProbeNumType);
                }
                // Starts with the first range entry selected, or with none when the list is empty.
                CollectionParameter.SelectedParameter = CollectionParameter.RangeCollectionParameters.FirstOrDefault();
            }
            else
            {
                CollectionParameter = new TempFieldCollectionParameter();
                CollectionParameter.IsEnabledConfig = true;
                CollectionParameter.RangeCollectionParameters = new System.Collections.ObjectModel.ObservableCollection<TemperatureRangeCollectionParameter>() { new TemperatureRangeCollectionParameter() };
                CollectionParameter.RangeCollectionParameters[0].ProbeNumTypeList = new System.Collections.ObjectModel.ObservableCollection<ProbeNumType>(isNeedCenter ? ProbeNumType.GetThreeTypes() : ProbeNumType.GetTwoTypes());
                CollectionParameter.SelectedParameter = CollectionParameter.RangeCollectionParameters.FirstOrDefault();
            }
        }
        /// <summary>
        /// Closes with true to accept the edits; Cancel closes with false.
        /// </summary>
        void OK()
        {
            this.RaiseCloseRequest(true);
        }
        void Cancel()
        {
            this.RaiseCloseRequest(false);
        }
        /// <summary>
        /// Appends a copy of the selected entry. With nothing selected, the call does nothing.
        /// </summary>
        void AddParameter()
        {
            if (CollectionParameter.SelectedParameter != null)
            {
               CollectionParameter.RangeCollectionParameters.Add(CollectionParameter.SelectedParameter.Copy());
            }
        }
        void DeleteParameter(object rangeParameter)
        {
            // Keeps at least one range entry and ignores arguments that are not range entries. For
            // example, with a single entry left, the delete is skipped.
            if (CollectionParameter.RangeCollectionParameters.Count==1||!(rangeParameter is TemperatureRangeCollectionParameter)) return;
            CollectionParameter.RangeCollectionParameters.Remove(rangeParameter as TemperatureRangeCollectionParameter);
            // If the removed entry was the selected one, the selection moves to the first
            // remaining entry.
            if (!CollectionParameter.RangeCollectionParameters.Contains(CollectionParameter.SelectedParameter))CollectionParameter.SelectedParameter=CollectionParameter.RangeCollectionParameters.FirstOrDefault();
        }
    }
}
