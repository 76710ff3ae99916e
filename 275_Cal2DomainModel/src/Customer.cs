/*
 * A customer record with contact fields, a collection of UUTs and a not-mapped sequence number. It
 * raises change notifications for bound views and reports a validation message when Name is empty.
 * The constructor seeds UUTs with an empty list and registers PropertyChanged with the extension
 * helpers. SequenceNumber is read and written through those helpers' backing-value calls rather
 * than a field. IsNew and the IDataErrorInfo members are computed on every read and store nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Extensions;
using Cal2.Core.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace Cal2.DomainModel
{
    [Serializable]
    public class Customer : INotifyPropertyChanged,IDataErrorInfo,ISequencedObject
    {
        /// <summary>
        /// The field target keeps the event's delegate list out of the serialized data, so
        /// subscribers are not carried along with a serialized customer.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Marked NonSerialized, so the UUT collection is left out when a customer is serialized.
        /// </summary>
        [NonSerialized]
        private System.Collections.Generic.ICollection<UUT> _UUTs;

        public Customer()
        {
            UUTs = new List<UUT>();
            this.RegisterPropertyChangedHandler(() => this.PropertyChanged);
        }

        #region 数据库字段字段
        public virtual System.Collections.Generic.ICollection<UUT> UUTs
        {
            get { return _UUTs; }
            set { _UUTs = value; }
        }

        public string Name { get; set; }

        public string Address { get; set; }

        public string Contacts { get; set; }

        public string Telephone { get; set; }

        public string Website { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string Remark { get; set; }

        public Nullable<bool> IsDelete { get; set; }

        public byte[] ExtendFields { get; set; }

        public Nullable<DateTime> CreateDate { get; set; }

        public Nullable<DateTime> UpdateDate { get; set; }

        public string Operator { get; set; }

        public string ZipCode { get; set; }

        #endregion

        #region 不映射到数据库的字段

        public string NewCustomerID { get; set; }

        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Only the "Name" column is checked. It yields the message when Name is null or empty, and
        /// null (no error) for every other column or for a filled name.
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
        
        [NotMapped]
        public int SequenceNumber
        {
            get { return this.GetBackingValue<int>(() => this.SequenceNumber); }
            set { this.SetBackingValue(() => this.SequenceNumber, value); }
        }

        #endregion
        public override string ToString()
        {
            return Name;
        }

         /// <summary>
         /// True when NewCustomerID is null or empty, so a customer whose NewCustomerID holds any
         /// text reports IsNew as false.
         /// </summary>
         [NotMapped]
        public bool IsNew
        {
            get
            {
                return string.IsNullOrEmpty(this.NewCustomerID);
            }
        }
    }
}
