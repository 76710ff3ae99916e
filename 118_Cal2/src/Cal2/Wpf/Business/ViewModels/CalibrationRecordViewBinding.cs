/*
 * Wraps CalibrationDataView items in bindable rows that carry a check flag and a sequence number,
 * for lists where the user ticks entries. The single-item factory builds one wrapper. The
 * collection factories call it per item, drop nulls and then pass the finished collection to
 * SequencingService.SetCollectionSequence. Each property raises change notification through
 * SetPropertyValue from SimpleViewModel.
 */
namespace Cal2.Wpf.Business.ViewModels
{
    using Cal2.Core.Interfaces;
    using Cal2.Core.Services;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Windows.Mvvm;

    using System.Collections.ObjectModel;
    public class CalibrationRecordViewBinding : SimpleViewModel, ISequencedObject
    {
        private int _SequenceNumber;
      
        private bool _IsSelected;

        private CalibrationDataView _CalReacordView;


        public int SequenceNumber
        {
            get
            {
                return this._SequenceNumber;
            }

            set
            {
                this.SetPropertyValue<int>(ref this._SequenceNumber, value, () => this.SequenceNumber);
            }
        }

        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }

            set
            {
                this.SetPropertyValue<bool>(ref this._IsSelected, value, () => this.IsSelected);
            }
        }

        public CalibrationDataView CalReacordView
        {
            get
            {
                return this._CalReacordView;
            }

            set
            {
                this.SetPropertyValue<CalibrationDataView>(ref this._CalReacordView, value, () => this.CalReacordView);
            }
        }


        /// <summary>
        /// Private, so wrappers only come from the factories, which set CalReacordView before
        /// returning one.
        /// </summary>
        private CalibrationRecordViewBinding()
        {
        }

        public static CalibrationRecordViewBinding CreateCalibrationRecordBinding(CalibrationDataView calRecordView, bool isSelectedDefaultValue)
        {
            // A null view gives null rather than an empty wrapper; the collection factory relies
            // on this to skip such items.
            if (calRecordView == null) return null;

            var result = new CalibrationRecordViewBinding();
            result.IsSelected = isSelectedDefaultValue;
            result.CalReacordView = calRecordView;

            return result;
        }

        public static ObservableCollection<CalibrationRecordViewBinding> CreateCalibrationRecordBinding(ObservableCollection<CalibrationDataView> calRecordViews)
        {
            // Every row starts checked when no default is given.
            return CreateCalibrationRecordBinding(calRecordViews, true);
        }

        public static ObservableCollection<CalibrationRecordViewBinding> CreateCalibrationRecordBinding(ObservableCollection<CalibrationDataView> calRecordViews, bool isSelectedDefaultValue)
        {
            var result = new ObservableCollection<CalibrationRecordViewBinding>();

            // Null or empty input returns a new empty collection, never null, and skips
            // sequencing.
            if (calRecordViews == null || calRecordViews.Count == 0) return result;

            foreach (var item in calRecordViews)
            {
                var binding = CalibrationRecordViewBinding.CreateCalibrationRecordBinding(item, isSelectedDefaultValue);
                if (binding != null) result.Add(binding);
            }

            // Sequencing runs after nulls are dropped, so it covers only the rows actually added;
            // e.g. three views with a null in the middle give a two-row collection to sequence.
            SequencingService.SetCollectionSequence(result);

            return result;
        }
    }
}
