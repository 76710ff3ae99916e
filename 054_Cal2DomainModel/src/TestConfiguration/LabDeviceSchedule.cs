/*
 * Describes a calibration schedule: a named plan with begin and end dates, creation data, a status
 * byte and a serial number. Several extra properties are marked NotMapped. ScheduleStatus wraps
 * the raw Status byte as a typed value. The IsScheduleNoChecked setter can pull the current serial
 * number string of an attached SerialNumber into ScheduleNo. Change notification and the
 * SequenceNumber value go through extension methods from Cal2.Core.Extensions, which are hooked to
 * PropertyChanged in the constructor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Cal2.Core.Extensions;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 校准计划
    /// </summary>
    public class LabDeviceSchedule : INotifyPropertyChanged, Cal2.Core.Interfaces.ISequencedObject
    {
        public LabDeviceSchedule()
        {
            // Registration happens in the constructor so that it comes before any
            // OnPropertyChanged or backing-value call made on the instance.
            this.RegisterPropertyChangedHandler<LabDeviceSchedule>(()=>PropertyChanged);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// ID
        /// </summary>
        public string ScheduleID { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>
        public string ScheduleNo { get; set; }

        /// <summary>
        /// 校准计划名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 计划開始時間
        /// </summary>
        public Nullable<DateTime> ScheduleBeginDate { get; set; }

        /// <summary>
        /// 计划结束时间
        /// </summary>
        public Nullable<DateTime> ScheduleEndDate { get; set; }

        /// <summary>
        /// 創建者ID
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public Nullable<DateTime> CreateDate { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public Nullable<DateTime> UpdateDate { get; set; }

        /// <summary>
        /// 计划状态
        /// </summary>
        public Nullable<byte> Status { get; set; }

        /// <summary>
        /// 概要
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        public Byte[] ExtendFields { get; set; }

        [NotMapped]
        public int SequenceNumber
        {
            // SequenceNumber has no field of its own; GetBackingValue and SetBackingValue keep its
            // value, given a lambda naming the property.
            get { return this.GetBackingValue(() => SequenceNumber); }
            set { this.SetBackingValue(() => SequenceNumber, value); }
        }

        [NotMapped]
        public ScheduleStatus ScheduleStatus
        {
            // Returns null while Status has no value; otherwise it parses the stored byte. Setting
            // null throws NullReferenceException, because the setter reads value.ID.
            get
            {
                if (!Status.HasValue) return null;
                return ScheduleStatus.Parse(Status.Value);
            }
            set { Status = value.ID; }
        }

        private SerialNumber _ScheduleNoSerialNumber;
        [NotMapped]
        public SerialNumber ScheduleNoSerialNumber
        {
            get { return _ScheduleNoSerialNumber; }
            set { _ScheduleNoSerialNumber = value; }
        }

        private bool _IsScheduleNoChecked;
        [NotMapped]
        public bool IsScheduleNoChecked
        {
            get { return _IsScheduleNoChecked; }
            // Checking with a SerialNumber attached copies its current serial number string into
            // ScheduleNo; unchecking leaves ScheduleNo as it is. A ScheduleNo change is raised on
            // every set, even a repeated or false one. IsScheduleNoChecked is raised only when the
            // flag actually changes.
            set
            {
                if (value && ScheduleNoSerialNumber != null)
                {
                    ScheduleNo = ScheduleNoSerialNumber.CurrentSerialNumberString;
                }
                this.OnPropertyChanged("ScheduleNo");
                if (_IsScheduleNoChecked != value)
                {
                    _IsScheduleNoChecked = value;
                    this.OnPropertyChanged("IsScheduleNoChecked");
                }
            }
        }

        [NotMapped]
        public bool IsNew
        {
            get
            {
                // A null or empty ScheduleID marks the schedule as new.
                return string.IsNullOrEmpty(this.ScheduleID);
            }
        }

        public override string ToString()
        {
            return Name;
        }
        
    }
}
