/*
 * A reference category entity for data binding. The constructor registers the PropertyChanged
 * event with an extension, and IsCurrentCategoryChecked raises notifications through
 * OnPropertyChanged. IDataErrorInfo reports an error only for an empty Name. SequenceNumber has no
 * field of its own and is read and written through extension methods.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Extensions;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel
{
    public class ReferenceCategory : INotifyPropertyChanged, IDataErrorInfo, ISequencedObject
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


        bool _IsCurrentCategoryChecked;


        public ReferenceCategory()
        {
            // The lambda reads the event field each time it is invoked, so handlers attached after
            // construction are still seen by the extension.
            this.RegisterPropertyChangedHandler(() => PropertyChanged);
        }

        public string NewCategoryID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public System.Nullable<byte> IntoSchedule { get; set; }
        public System.Nullable<bool> IsDelete { get; set; }
        public System.Nullable<System.DateTime> CreateDate { get; set; }
        public System.Nullable<System.DateTime> UpdateDate { get; set; }
        public string Operator { get; set; }
        public string ResxName { get; set; }

        #region IDataErrorInfo Members

        public string Error
        {
            // No object-level error is ever reported; validation happens only per column through
            // the indexer.
            get { return string.Empty; }
        }

        /// <summary>
        /// Only "Name" is checked: a null or empty Name returns the message, while a filled Name
        /// and every other column return null, which IDataErrorInfo treats as valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Name")
                {
                    if (string.IsNullOrEmpty(Name))
                    {
                        return "This field cannot be empty";
                    }                    
                }

                return null;
            }
        }

        #endregion

        #region ISequencedObject Members

        [NotMapped]
        public int SequenceNumber
        {
            get
            {
                // The property expression is handed to the extension instead of reading a field,
                // and NotMapped keeps the value out of the database mapping.
                return this.GetBackingValue(() => SequenceNumber);
            }
            set
            {
                this.SetBackingValue(() => SequenceNumber, value);
            }
        }
        #endregion

        [NotMapped]
        public int ID { get; set; }

        [NotMapped]
        public string IntoScheduleMsg { get; set; }


        /// <summary>
        /// This is the only property here that raises PropertyChanged; the auto-properties above
        /// change silently.
        /// </summary>
        [NotMapped]
        public bool IsCurrentCategoryChecked
        {
            get
            {
                return _IsCurrentCategoryChecked;
            }
            set
            {
                _IsCurrentCategoryChecked = value;
                this.OnPropertyChanged("IsCurrentCategoryChecked");
            }
        }

        public override string ToString()
        {
            // Returns Name as is, so an unnamed category displays as null.
            return Name;
        }
    }
}
