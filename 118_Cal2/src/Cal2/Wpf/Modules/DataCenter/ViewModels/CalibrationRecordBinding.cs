/*
 * Wraps CalibrationRecord objects in bindable rows with a check flag and a sequence number, so a
 * list view can tick records while keeping them in order. Single-record factories return a wrapper
 * or null. The collection factories build one wrapper per record through them, skip nulls and then
 * hand the result to SequencingService.SetCollectionSequence. Properties notify through
 * SetPropertyValue from SimpleViewModel.
 */
namespace Cal2.Wpf.Modules.DataCenter.ViewModels
{
    using Cal2.Core.Interfaces;
    using Cal2.Core.Services;
    using Cal2.DomainModel.Calibration;
    using Cal2.Windows.Mvvm;

    using System.Collections.ObjectModel;

    public class CalibrationRecordBinding : SimpleViewModel, ISequencedObject
    {
        #region Properties
        /// <summary>
        /// 序号
        /// </summary>
        
        private int _SequenceNumber;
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
       
        private bool _IsSelected;
        /// <summary>
        /// 是否选中
        /// </summary>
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

        private CalibrationRecord _CalReacord;
        /// <summary>
        /// 结果记录
        /// </summary>
        public CalibrationRecord CalReacord
        {
            get
            {
                return this._CalReacord;
            }

            set
            {
                this.SetPropertyValue<CalibrationRecord>(ref this._CalReacord, value, () => this.CalReacord);
            }
        }
        #endregion Properties

        /// <summary>
        /// Private, so every wrapper is built by a factory that has already checked the record for
        /// null.
        /// </summary>
        private CalibrationRecordBinding()
        {
        }

        public static CalibrationRecordBinding CreateCalibrationRecordBinding(CalibrationRecord calRecord)
        {
            // The check flag defaults to true.
            return CreateCalibrationRecordBinding(calRecord, true);
        }

        public static CalibrationRecordBinding CreateCalibrationRecordBinding(CalibrationRecord calRecord, bool isSelectedDefaultValue)
        {
            // A null record yields null instead of a wrapper; the collection overload depends on
            // this to leave such entries out.
            if (calRecord == null) return null;
            
            var result = new CalibrationRecordBinding();
            result.IsSelected = isSelectedDefaultValue;
            result.CalReacord = calRecord;
            
            return result;
        }

        public static ObservableCollection<CalibrationRecordBinding> CreateCalibrationRecordBinding(ObservableCollection<CalibrationRecord> calRecords)
        {
            // Defaults every row to checked.
            return CreateCalibrationRecordBinding(calRecords, true);
        }

        public static ObservableCollection<CalibrationRecordBinding> CreateCalibrationRecordBinding(ObservableCollection<CalibrationRecord> calRecords, bool isSelectedDefaultValue)
        {
            var result = new ObservableCollection<CalibrationRecordBinding>();

            // Null or empty input still returns a new, empty collection, so callers never get
            // null.
            if (calRecords == null || calRecords.Count == 0) return result;

            foreach (var item in calRecords)
            {
                var binding = CalibrationRecordBinding.CreateCalibrationRecordBinding(item, isSelectedDefaultValue);
                if (binding != null) result.Add(binding);
            }

            // Runs after filtering, so sequencing sees only the wrappers that were added; e.g.
            // four records with one null produce three rows.
            SequencingService.SetCollectionSequence(result);

            return result;
        }

    }
}
