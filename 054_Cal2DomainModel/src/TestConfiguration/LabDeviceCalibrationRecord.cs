/*
 * Holds one calibration result for a lab device as a stored record, filled by CreateInstance from
 * the calibration fields a LabDevice carries at that moment. Most properties are plain
 * auto-properties. PhotogravureDataPath and SequenceNumber instead go through the base class's
 * SetPropertyValue. SequenceNumber is also marked NotMapped, which keeps it out of the database
 * mapping.
 */
using System;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using Cal2.MetrologyBase;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.TestConfiguration
{
    public class LabDeviceCalibrationRecord : SimpleViewModel, ISequencedObject
    {
        public string CalibrationID { get; set; }

        public string LabDeviceID { get; set; }

        public string CertNo { get; set; }

        public Nullable<DateTime> CalDate { get; set; }

        public Nullable<DateTime> DueDate { get; set; }

        public string Uncertainty { get; set; }

        public string ExtendUncertainty { get; set; }

        public string TraceabilityInstitution { get; set; }

        public string TraceabilityStandard { get; set; }

        /// <summary>
        /// 上级溯源单位
        /// </summary>
        public string STDTraceabilityInstitution { get; set; }

        /// <summary>
        /// 上级标准溯源标准器具
        /// </summary>
        public string STDTraceabilityStandard { get; set; }

        /// <summary>
        /// 备案证书号
        /// </summary>
        public string SocialPubSTDCertNo { get; set; }

        private string _PhotogravureDataPath;
        public string PhotogravureDataPath
        {
            get { return _PhotogravureDataPath; }
            set
            {
                if (SetPropertyValue(ref _PhotogravureDataPath, value, "PhotogravureDataPath"))
                {
                }
            }
        }

        public string Remark { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public string Operator { get; set; }

        public Nullable<Boolean> IsDelete { get; set; }

        private int _SequenceNumber;
        [NotMapped]
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }

        /// <summary>
        /// Copies the device's current calibration fields into a new record. A null labDevice
        /// throws NullReferenceException at the first read. CalibrationID is left unset. Remark
        /// comes from the device's RecordRemark, not from a field named Remark.
        /// </summary>
        public static LabDeviceCalibrationRecord CreateInstance(LabDevice labDevice)
        {
            var result = new LabDeviceCalibrationRecord();
            result.LabDeviceID = labDevice.DeviceID;
            result.CertNo = labDevice.CertNo;
            result.CalDate = labDevice.CalDate;
            result.DueDate = labDevice.DueDate;
            result.Uncertainty = labDevice.Uncertainty;
            result.ExtendUncertainty = labDevice.ExtendUncertainty;
            result.TraceabilityInstitution = labDevice.TraceabilityInstitution;
            result.TraceabilityStandard = labDevice.TraceabilityStandard;
            result.STDTraceabilityInstitution = labDevice.STDTraceabilityInstitution;
            result.STDTraceabilityStandard = labDevice.STDTraceabilityStandard;
            result.SocialPubSTDCertNo = labDevice.SocialPubSTDCertNo;
            result.PhotogravureDataPath = labDevice.PhotogravureDataPath;
            result.Remark = labDevice.RecordRemark;
            // Both stamps get the same DateTime.Now reading, so a new record starts with
            // CreateDate equal to UpdateDate.
            result.CreateDate = result.UpdateDate = DateTime.Now;
            result.Operator = labDevice.Operator;
            // New records start as an explicit false rather than null, which would be the default
            // of the nullable IsDelete.
            result.IsDelete = false;
            return result;
        }
    }
}
