/*
 * Reminder settings record with nullable switches and a due-date window given as a byte span plus
 * an interval-type code. It keeps an advanced query as a serialized string. Not-mapped members
 * adapt these for binding: the UI flags turn null into false, and AdvancedQueryConditionObj
 * converts to and from the stored string. DueDateTypeObject converts the byte code to a
 * CalibrationIntervalDateType, and DueDate projects the window forward from the current time.
 * SequenceNumber and the two reminder-kind flags are read and written through the GetBackingValue
 * and SetBackingValue extension helpers.
 */
using System;
using Cal2.DomainModel.Common;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Interfaces;
using System.ComponentModel;
using Cal2.Core.Extensions;

namespace Cal2.DomainModel
{
    public class Reminder : INotifyPropertyChanged, ISequencedObject
    {
        public Reminder()
        {
            this.RegisterPropertyChangedHandler(() => this.PropertyChanged);
        }

        public string NewReminderID { get; set; }
        public string Name { get; set; }

        public bool? IsUUT { get; set; }
        public bool? IsOpen { get; set; }

        public bool? IsDueDateOpen { get; set; }
        /// <summary>
        /// The number of units that DueDate adds to now; as a byte it ranges from 0 to 255.
        /// </summary>
        public byte? DueDateSpan { get; set; }
        /// <summary>
        /// Holds the ID of a CalibrationIntervalDateType, read and written through
        /// DueDateTypeObject.
        /// </summary>
        public byte? DueDateType { get; set; }

        public bool? IsOverdueOpen { get; set; }

        public DateTime? CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        public string Operator { get; set; }
        public bool? IsNullDueDateOpen { get; set; }

        public bool? IsCycleCalOpen { get; set; }
        public bool? IsCycleCal { get; set; }


        public string AdvancedQueryCondition { get; set; }

        #region 不映射到数据库中的字段


        public event PropertyChangedEventHandler PropertyChanged;

        [NotMapped]
        public int SequenceNumber
        {
            get { return this.GetBackingValue<int>(() => this.SequenceNumber); }
            set { this.SetBackingValue(() => this.SequenceNumber, value); }
        }

        private ReminderAdvancedQueryCondition _AdvancedQueryConditionObj;
        [NotMapped]
        public ReminderAdvancedQueryCondition AdvancedQueryConditionObj
        {
            // Deserialized from AdvancedQueryCondition on first read and then cached. Later writes
            // to the string itself do not refresh an object that is already cached, and a null
            // result is tried again on the next read.
            get
            {
                if (_AdvancedQueryConditionObj == null)
                    _AdvancedQueryConditionObj = ReminderAdvancedQueryCondition.Deserialize(this.AdvancedQueryCondition);
                return _AdvancedQueryConditionObj;
            }
            // Keeps the cached object and the stored string in step by serializing the new value
            // at once.
            set
            {
                _AdvancedQueryConditionObj = value;
                this.AdvancedQueryCondition = ReminderAdvancedQueryCondition.Serialize(value);
            }
        }


        private string _QueryDeviceCount;
        [NotMapped]
        public string QueryDeviceCount
        {
            get { return _QueryDeviceCount; }
            // Raises a notification on every assignment, even when the value is unchanged.
            set
            {
                _QueryDeviceCount = value;
                this.OnPropertyChanged("QueryDeviceCount");
            }
        }


        /// <summary>
        /// Null and false both read as false. The setter stores a non-null value and notifies under
        /// the UI name only, not under IsDueDateOpen. The three UI flags below follow the same
        /// pattern.
        /// </summary>
        [NotMapped]
        public bool IsDueDateOpenUI
        {
            get
            {
                if (IsDueDateOpen.HasValue && IsDueDateOpen.Value)
                    return IsDueDateOpen.Value;
                else
                    return false;
            }
            set
            {
                IsDueDateOpen = value;
                this.OnPropertyChanged("IsDueDateOpenUI");
            }
        }


        [NotMapped]
        public bool IsNullDueDateOpenUI
        {
            get
            {
                if (IsNullDueDateOpen.HasValue && IsNullDueDateOpen.Value)
                    return IsNullDueDateOpen.Value;
                else
                    return false;
            }
            set
            {
                IsNullDueDateOpen = value;
                this.OnPropertyChanged("IsNullDueDateOpenUI");
            }
        }


        [NotMapped]
        public bool IsOverdueOpenUI
        {
            get
            {
                if (IsOverdueOpen.HasValue && IsOverdueOpen.Value)
                    return IsOverdueOpen.Value;
                else
                    return false;
            }
            set
            {
                IsOverdueOpen = value;
                this.OnPropertyChanged("IsOverdueOpenUI");
            }
        }

        [NotMapped]
        public bool IsCycleCalOpenUI
        {
            get
            {
                if (IsCycleCalOpen.HasValue && IsCycleCalOpen.Value)
                    return IsCycleCalOpen.Value;
                else
                    return false;
            }
            set
            {
                IsCycleCalOpen = value;
                this.OnPropertyChanged("IsCycleCalOpenUI");
            }
        }

        /// <summary>
        /// A null code reads as None; otherwise the byte goes through
        /// CalibrationIntervalDateType.Parse. The setter keeps only the ID, so that ID has to fit
        /// in a byte.
        /// </summary>
        [NotMapped]
        public CalibrationIntervalDateType DueDateTypeObject
        {
            get 
            {
                if (DueDateType.HasValue == false)
                    return CalibrationIntervalDateType.None;
                else
                    return  CalibrationIntervalDateType.Parse(DueDateType.Value);
            }
            set
            {
                DueDateType = (byte)value.ID;
            }
        }

        /// <summary>
        /// Computed from the current time on each read. With type Weeks and span 2 it returns now
        /// plus 14 days; Months with span 3 adds three calendar months; any other type returns now
        /// unchanged. For Days, Weeks and Months, DueDateSpan must have a value, because .Value
        /// throws InvalidOperationException on null.
        /// </summary>
        [NotMapped]
        public DateTime DueDate
        {
            get
            {
                if (DueDateTypeObject == CalibrationIntervalDateType.Days)
                {
                    return DateTime.Now.AddDays(DueDateSpan.Value);
                }
                else if (DueDateTypeObject == CalibrationIntervalDateType.Weeks)
                {
                    return DateTime.Now.AddDays(DueDateSpan.Value * 7);
                }
                else if (DueDateTypeObject == CalibrationIntervalDateType.Months)
                {
                    return DateTime.Now.AddMonths(DueDateSpan.Value);
                }
                else
                    return DateTime.Now;
            }
        }


        /// <summary>
        /// True when NewReminderID is null or empty.
        /// </summary>
        [NotMapped]
        public bool IsNew
        {
            get
            {
                return string.IsNullOrEmpty(this.NewReminderID);
            }
        }

        /// <summary>
        /// Not mapped to the database; the value lives only in the backing-value store.
        /// </summary>
        [NotMapped]
        public bool IsDueDateReminder
        {
            get { return this.GetBackingValue<bool>(() => this.IsDueDateReminder); }
            set { this.SetBackingValue(() => this.IsDueDateReminder, value); }
        }

        [NotMapped]
        public bool IsPendingReminder
        {
            get { return this.GetBackingValue<bool>(() => this.IsPendingReminder); }
            set { this.SetBackingValue(() => this.IsPendingReminder, value); }
        }

        public override string ToString()
        {
            return Name;
        }
        #endregion
    }
}
