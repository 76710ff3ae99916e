/*
 * Holds one calibration task as flat, settable properties: IDs, dates, verifier, status byte, UUT
 * count, set-point text and the raw TaskData bytes. It has no behavior of its own, and
 * CalibrationTaskDataView repeats most of these fields for display.
 */
using Cal2.Windows.Mvvm;
using System;
using Cal2.Wpf.ModuleBase;
using System.Linq.Expressions;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.TestConfiguration
{
    public class CalibrationTaskData
    {
        public string TaskID { get; set; }

        public string TaskName { get; set; }

        public long UUTClassID { get; set; }

        public long UUTTypeID { get; set; }

        public string UUTConfigurationID { get; set; }

        public DateTime? CalDate { get; set; }

        public string Verifier { get; set; }

        /// <summary>
        /// These are non-nullable here, unlike in CalibrationTaskDataView, so an unset value reads
        /// as DateTime.MinValue.
        /// </summary>
        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public string CreateUser { get; set; }

        public byte TaskStatus { get; set; }

        public int UUTCount { get; set; }

        public string SetPointInfo { get; set; }

        public byte[] TaskData { get; set; }
    }
}
