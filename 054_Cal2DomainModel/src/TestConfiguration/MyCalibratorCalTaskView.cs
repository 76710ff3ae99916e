/*
 * Row view of a calibration task. It is mostly plain auto-properties mirroring stored task
 * columns. NotMapped members resolve the UUT type and task status from their stored IDs, and a
 * change-notifying SequenceNumber supports list ordering.
 */
using System;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 校准任务视图
    /// </summary>
    public class MyCalibratorCalTaskView : SimpleViewModel, ISequencedObject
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
        public string NewUserID { get; set; }
        public DateTime AddQueueTime { get; set; }
        
        /// <summary>
        /// Not persisted and not derived here; it holds whatever configuration name text a caller
        /// assigns for binding.
        /// </summary>
        [NotMapped]
        public string BindingUUTConfigurationName { get; set; }
        [NotMapped]
        public Wpf.ModuleBase.UUTType UUTType
        {
            // The stored long is cast to int for the helper lookup, so the ID must fit in an int;
            // the lookup runs on every read.
            get { return Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType((int)this.UUTTypeID); }
        }
        [NotMapped]
        public TemperatureCalTaskStatus Status
        {
            get
            {
                // Parsed from the raw TaskStatus byte on every read; changing TaskStatus raises no
                // notification for Status.
                return TemperatureCalTaskStatus.Parse(TaskStatus);
            }
        }

        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue<int>(ref _SequenceNumber, value, "SequenceNumber"); }
        }
    }
}
