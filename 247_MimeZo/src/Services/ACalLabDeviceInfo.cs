/*
 * Carries one measuring device's identification, calibration history, traceability and certificate
 * details, plus a StandardInstrument, as plain settable properties. Most properties use an
 * explicit backing field with no extra logic. The only computed member is
 * CalIntervalDateTypeObject, which reads and writes the integer CalIntervalDateType rather than
 * storing anything itself. Nothing here checks required values or keeps related fields, such as
 * CalDate, DueDate and the interval, in step.
 */
using System;
using Cal2.DomainModel.Common;
using Selbera.ACal.Dto.References;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Temperatures;

namespace MimeZo.Services
{
    public class ACalLabDeviceInfo
    {
        public string DeviceID { get; set; }															//<!-- 业务系统中的计量器具ID（主键） 必填-->

        private string _DeviceNo;
        public string DeviceNo { get { return _DeviceNo; } set { _DeviceNo = value; } }					//<!-- 外部器具编号（显示编号），如：JL003168 必填-->

        private string _DeviceName;
        public string DeviceName															//<!--器具名称 必填-->
        {
            get { return _DeviceName; }
            set { _DeviceName = value; }
        }

        private string _LabDeviceNo;                                                      //实验室器具编号 选填
        public string LabDeviceNo
        {
            get { return _LabDeviceNo; }
            set { _LabDeviceNo = value; }
        }

        private string _Manufacturer;
        public string Manufacturer															//<!--制造商 选填-->
        {
            get { return _Manufacturer; }
            set { _Manufacturer = value; }
        }

        private string _Model;
        public string Model																//<!--型号 选填-->
        {
            get { return _Model; }
            set { _Model = value; }
        }

        /// <summary>
        /// A null date is allowed, and nothing in this class substitutes a default.
        /// </summary>
        private DateTime? _ManufactureDate;
        public DateTime? ManufactureDate													//<!--生产日期 选填-->
        {
            get { return _ManufactureDate; }
            set { _ManufactureDate = value; }
        }

        public string Reserve1																//<!-- 厂家编号 -->
        {
            get;
            set;
        }

        public string Reserve2																//<!-- 型式批准编号 -->
        {
            get;
            set;
        }

        public string Reserve3																//<!-- 物料编码 -->
        {
            get;
            set;
        }

        public string Reserve4																//<!-- 预留字段4 -->
        {
            get;
            set;
        }

        public string Reserve5																//<!-- 预留字段5 -->
        {
            get;
            set;
        }

        private string _Remark;
        public string Remark																//<!--备注 选填-->
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        private string _CertNo;
        public string CertNo																//<!--校准证书编号 选填-->
        {
            get { return _CertNo; }
            set { _CertNo = value; }
        }

        private DateTime? _CalDate;
        public DateTime? CalDate															//<!--校准日期，的上次校准日期 选填-->
        {
            get { return _CalDate; }
            set { _CalDate = value; }
        }

        private DateTime? _DueDate;

        /// <summary>
        /// DueDate is stored on its own; it is not computed from CalDate and the interval.
        /// </summary>
        public DateTime? DueDate															//<!--到期日期 选填-->
        {
            get { return _DueDate; }
            set { _DueDate = value; }
        }

        private string _CalCycle;
        /// <summary>
        /// CalCycle is free text and is not derived from CalIntervalValue and CalIntervalDateType,
        /// so a caller changing one must update the other.
        /// </summary>
        public string CalCycle																//<!--校准周期，"12月" 等字符，方便用户看 选填-->
        {
            get { return _CalCycle; }
            set { _CalCycle = value; }
        }

        public int? CalIntervalValue														//<!--校准周期数值 必填-->
        {
            get;
            set;
        }

        public int? CalIntervalDateType														//<!--校准周期单位，1：Day，3：Month，5：Year，7：Hour 必填-->
        {
            get;
            set;
        }

        public CalibrationIntervalDateType CalIntervalDateTypeObject
        {
            // The integer is the single stored value. A null CalIntervalDateType reads back as
            // CalibrationIntervalDateType.None, and any other number goes through
            // CalibrationIntervalDateType.Parse. Setting an object stores its ID, and reading back
            // parses that ID again.
            get
            {
                if (CalIntervalDateType != null)
                    return CalibrationIntervalDateType.Parse(CalIntervalDateType.Value);
                else
                    return CalibrationIntervalDateType.None;
            }
            set { CalIntervalDateType = value.ID; }
        }

        private string _ExtendUncertainty;
        /// <summary>
        /// The uncertainty is kept as text; this class does no numeric parsing.
        /// </summary>
        public string ExtendUncertainty														//<!--扩展不确定度 选填-->
        {
            get { return _ExtendUncertainty; }
            set { _ExtendUncertainty = value; }
        }

        private string _TraceabilityInstitution;
        public string TraceabilityInstitution												//<!--溯源机构 选填-->
        {
            get { return _TraceabilityInstitution; }
            set { _TraceabilityInstitution = value; }
        }

        private string _TraceabilityStandard;
        public string TraceabilityStandard													//<!--溯源依据 选填-->
        {
            get { return _TraceabilityStandard; }
            set { _TraceabilityStandard = value; }
        }
        /// <summary>
        /// The STD-prefixed traceability pair is kept apart from TraceabilityInstitution and
        /// TraceabilityStandard, and nothing copies one pair into the other.
        /// </summary>
        private string _STDTraceabilityInstitution;
        public string STDTraceabilityInstitution												//<!--建标溯源机构 选填-->
        {
            get { return _STDTraceabilityInstitution; }
            set { _STDTraceabilityInstitution = value; }
        }

        private string _STDTraceabilityStandard;
        public string STDTraceabilityStandard													//<!--建标溯源依据 选填-->
        {
            get { return _STDTraceabilityStandard; }
            set { _STDTraceabilityStandard = value; }
        }

        private string _SocialPubSTDCertNo;
        public string SocialPubSTDCertNo													//<!--社会公用计量标量的证书编号 选填-->
        {
            get { return _SocialPubSTDCertNo; }
            set { _SocialPubSTDCertNo = value; }
        }

        private string _Certificate_MeasuringRange;
        /// <summary>
        /// The certificate range and accuracy class are kept as text, with no link to the
        /// structured StandardInstrument below.
        /// </summary>
        public string Certificate_MeasuringRange											//<!--证书中测量范围 选填-->
        {
            get { return _Certificate_MeasuringRange; }
            set { _Certificate_MeasuringRange = value; }
        }

        private string _Certificate_AccuracyClass;
        public string Certificate_AccuracyClass												//<!--证书中准确度等级 选填-->
        {
            get { return _Certificate_AccuracyClass; }
            set { _Certificate_AccuracyClass = value; }
        }


        /// <summary>
        /// Holds a StandardInstrument, the same type the adapters' Convert methods produce. This
        /// class only stores the reference and does not build or read it.
        /// </summary>
        public StandardInstrument StandardInstrument { get; set; }
    }
}
