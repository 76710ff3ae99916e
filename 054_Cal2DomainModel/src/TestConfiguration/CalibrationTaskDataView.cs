/*
 * Display form of a calibration task that repeats the task fields except the raw TaskData bytes.
 * It adds the UUT configuration names and industry type, and derives a UUT type and a task status
 * from the stored IDs on each read. SequenceNumber is the one property that raises change
 * notification through SimpleViewModel, so bound lists see it when an ISequencedObject is
 * renumbered.
 */
using Cal2.Windows.Mvvm;
using System;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration;
using Cal2.Core.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.TestConfiguration
{
    public class CalibrationTaskDataView : SimpleViewModel, ISequencedObject
    {
        public string TaskID { get; set; }

        public string TaskName { get; set; }

        public long UUTClassID { get; set; }

        public long UUTTypeID { get; set; }

        public string UUTConfigurationID { get; set; }

        public DateTime? CalDate { get; set; }

        public string Verifier { get; set; }

        public DateTime? CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        public string CreateUser { get; set; }

        public byte TaskStatus { get; set; }

        public int UUTCount { get; set; }

        public string SetPointInfo { get; set; }      

        public string UUTConfigurationName { get; set; }

        public string UUTConfigurationResxName { get; set; }

        public int? UUTConfigurationIndustryTypeID { get; set; }

        [NotMapped]
        public string BindingUUTConfigurationName { get; set; }

        /// <summary>
        /// Looked up on every read, and the long UUTTypeID is cast to int before the lookup.
        /// </summary>
        [NotMapped]
        public UUTType UUTType { get { return UUTTypeHelper.GetUUTType((int)UUTTypeID); } }

        /// <summary>
        /// Parsed from the TaskStatus byte on every read, so it always follows that byte.
        /// </summary>
        [NotMapped]
        public TemperatureCalTaskStatus Status { get { return TemperatureCalTaskStatus.Parse(TaskStatus); } }

        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber { get { return _SequenceNumber; } set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); } }
    }
}
