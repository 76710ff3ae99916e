/*
 * Holds one laboratory device record as plain get/set properties. Each property is backed by a
 * private field and stores exactly what is assigned, with no validation, defaults or conversion.
 * Identity, descriptive, certificate and traceability fields are all strings. The three dates are
 * nullable, so a missing date stays null rather than becoming DateTime.MinValue. An instance also
 * serves as the filter part of ACalLabDeviceQueryCondition.
 */
using Newtonsoft.Json;
using System;

namespace BrasaVo.Common.Models
{
    public class ACalLabDeviceInfo
    {
        private String _DeviceNo;
        public String DeviceNo { get { return _DeviceNo; } set { _DeviceNo = value; } }

        private String _DeviceName;
        public String DeviceName { get { return _DeviceName; } set { _DeviceName = value; } }

        private String _LabDeviceNo;
        public String LabDeviceNo { get { return _LabDeviceNo; } set { _LabDeviceNo = value; } }

        private String _Manufacturer;
        public String Manufacturer { get { return _Manufacturer; } set { _Manufacturer = value; } }

        private String _Model;
        public String Model { get { return _Model; } set { _Model = value; } }

        private DateTime? _ManufactureDate;
        public DateTime? ManufactureDate { get { return _ManufactureDate; } set { _ManufactureDate = value; } }

        private String _Remark;
        public String Remark { get { return _Remark; } set { _Remark = value; } }

        private String _CertNo;
        public String CertNo { get { return _CertNo; } set { _CertNo = value; } }

        /// <summary>
        /// CalDate and DueDate are independent; nothing here checks that DueDate falls after
        /// CalDate or derives one from the other and CalCycle.
        /// </summary>
        private DateTime? _CalDate;
        public DateTime? CalDate { get { return _CalDate; } set { _CalDate = value; } }

        private DateTime? _DueDate;
        public DateTime? DueDate { get { return _DueDate; } set { _DueDate = value; } }

        /// <summary>
        /// Kept as free text, so whoever reads it must parse any cycle length or unit.
        /// </summary>
        private String _CalCycle;
        public String CalCycle { get { return _CalCycle; } set { _CalCycle = value; } }

        /// <summary>
        /// Stored as text rather than a number; no format is enforced.
        /// </summary>
        private String _ExtendUncertainty;
        public String ExtendUncertainty { get { return _ExtendUncertainty; } set { _ExtendUncertainty = value; } }

        private String _TraceabilityInstitution;
        public String TraceabilityInstitution { get { return _TraceabilityInstitution; } set { _TraceabilityInstitution = value; } }

        private String _TraceabilityStandard;
        public String TraceabilityStandard { get { return _TraceabilityStandard; } set { _TraceabilityStandard = value; } }

        /// <summary>
        /// The STD-prefixed traceability pair is stored separately from the pair above; no code
        /// here copies or compares them.
        /// </summary>
        private String _STDTraceabilityInstitution;
        public String STDTraceabilityInstitution { get { return _STDTraceabilityInstitution; } set { _STDTraceabilityInstitution = value; } }

        private String _STDTraceabilityStandard;
        public String STDTraceabilityStandard { get { return _STDTraceabilityStandard; } set { _STDTraceabilityStandard = value; } }

        private String _SocialPubSTDCertNo;
        public String SocialPubSTDCertNo { get { return _SocialPubSTDCertNo; } set { _SocialPubSTDCertNo = value; } }

        private String _Certificate_MeasuringRange;
        public String Certificate_MeasuringRange { get { return _Certificate_MeasuringRange; } set { _Certificate_MeasuringRange = value; } }

        private String _Certificate_AccuracyClass;
        public String Certificate_AccuracyClass { get { return _Certificate_AccuracyClass; } set { _Certificate_AccuracyClass = value; } }
    }
}
