/*
 * Describes a category that units under test are grouped into. It holds editable fields, a flag
 * for whether its units may enter calibration scheduling, and the collection of units in it.
 * Change notification and the sequence number go through extension helpers that the constructor
 * wires to the PropertyChanged event. IDataErrorInfo validation requires only a non-empty Name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using Cal2.Core.Interfaces;
using Cal2.Core.Extensions;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel {
	[Serializable]
   public class UUTCategory:INotifyPropertyChanged, IDataErrorInfo, ISequencedObject {
      /// <summary>
      /// Excluded from binary serialization, so handlers attached to the event are not serialized
      /// with the category.
      /// </summary>
      [field: NonSerialized]
      public event PropertyChangedEventHandler PropertyChanged;

		public UUTCategory() {
			// Starts with an empty list so callers can add units without a null check. Because
			// _UUTs is excluded from binary serialization, a binary-deserialized category has null
			// here.
			UUTs = new List<UUT>();
			// Registers the event with the extension helper that backs SequenceNumber and
			// OnPropertyChanged.
			this.RegisterPropertyChangedHandler(() => PropertyChanged);
		}

		/// <summary>
		/// A property not mapped to a database field containing the number that should be distinct for
		/// every instance of the  class (e.g. 1, 2, 3, ...). This property is used by the <see cref="Cal2.Wpf.Helpers.IncrementingCollection{T}"/>
		/// to manage the  instances.
		/// </summary>
		[NotMapped]
		public int SequenceNumber {
			get { return this.GetBackingValue(() => this.SequenceNumber); }
			set { this.SetBackingValue(() => this.SequenceNumber, value); }
		}
		public string NewCategoryID {
			get;
			set;
		}
      public string Name {
         get;
         set;
      }
      public string Description {
         get;
         set;
      }

		/// <summary>
		/// 值为TRUE时，允许进入到校验计划进行校验
		/// FALSE 时，不允许进入到校验计划进行校验
		/// 默认为TRUE
		/// </summary>
		public bool? IntoSchedule {
			get;
			set;
		}
		/// <summary>
		/// Y=是
		/// N=否
		/// </summary>
		public bool? IsDelete {
			get;
			set;
		}
      public DateTime? CreateDate {
         get;
         set;
      }
      public DateTime? UpdateDate {
         get;
         set;
      }
      public string Operator {
         get;
         set;
      }

      [NonSerialized]
      private ICollection<UUT> _UUTs;
      public virtual ICollection<UUT> UUTs {
         get { return _UUTs; }
         set { _UUTs = value; }
      }
      [NotMapped]
      public int ID {
         get;
         set;
      }

		[NotMapped]
		public string IntoScheduleMsg {
			get;
			set;
		}

      public string ResxName {
         get;
         set;
      }

		bool _IsCurrentCategoryChecked;
		[NotMapped]
		public bool IsCurrentCategoryChecked {
			get { return _IsCurrentCategoryChecked; }
			// Raises a change notification on every set, even when the value is the same.
			set {
				_IsCurrentCategoryChecked = value;
				this.OnPropertyChanged("IsCurrentCategoryChecked");
			}
		}

      public string Error {
         get { return string.Empty; }
      }
      /// <param name="columnName"></param>
      /// <returns></returns>
      public string this[string columnName] {
         get {
            // Only Name is validated. Returning null for every other column tells WPF binding the
            // value is valid, and Error is always empty, so no object-level message appears.
            if (columnName == "Name" && string.IsNullOrEmpty(Name)) {
               return "This field cannot be empty";
            }
            return null;
         }
      }

		public override string ToString() {
         return Name;
      }
    
	}
}
