/*
 * Models a calibration schedule as stored fields plus unmapped helpers. The stored Status byte is
 * exposed as a ScheduleStatus object through ScheduleStatus.Parse. IsNew treats a schedule without
 * a ScheduleID as new. The sequence number goes through the extension helpers, which the
 * constructor wires to PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using Cal2.Core.Interfaces;
using Cal2.Core.Extensions;
using Cal2.Wpf.Helpers;


namespace Cal2.DomainModel {
   public class UUTSchedule : INotifyPropertyChanged, ISequencedObject {
		public UUTSchedule() {
			this.RegisterPropertyChangedHandler(() => PropertyChanged);
		}
		public event PropertyChangedEventHandler PropertyChanged;

		SerialNumber _ScheduleNoSerialNumber;
		public string ScheduleID {
			get;
			set;
		}
		public string ScheduleNo {
			get;
			set;
		}
		public string Name {
			get;
			set;
		}
		public DateTime? ScheduleBeginDate {
			get;
			set;
		}
		public DateTime? ScheduleEndDate {
			get;
			set;
		}
		public string CreateUser {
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
		public byte? Status {
			get;
			set;
		}
		public string Summary {
			get;
			set;
		}
		public string Remark {
			get;
			set;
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
		[NotMapped]
		public ScheduleStatus ScheduleStatus {
			get {
				// A schedule with no stored status gives null rather than a default status object.
				if (!this.Status.HasValue) return null;
				return ScheduleStatus.Parse(this.Status.Value);
			}
			set {
				// The value must not be null, since its ID is read directly; that ID is stored as
				// the Status byte.
				this.Status = value.ID;
			}
		}

		[NotMapped]
		public SerialNumber ScheduleNoSerialNumber {
			get { return _ScheduleNoSerialNumber; }
			set {
				_ScheduleNoSerialNumber = value;
			}
		}
      [NotMapped]
      public bool IsNew {
         get {
            // A null ScheduleID and an empty one both count as new.
            return string.IsNullOrEmpty(ScheduleID);
         }
      }
      public byte[] ExtendFields {
         get;
         set;
      }
		public override string ToString() {
			return Name;
		}
	}
}
