/*
 * Holds one measurement standard record as plain get/set properties over private fields, storing
 * every value as assigned without validation. Text fields cover names, certificate numbers, range,
 * accuracy, units and responsible parties. The four dates are nullable, so an unset date stays
 * null.
 */
using Newtonsoft.Json;
using System;

namespace BrasaVo.Common.Models
{
    public class ACalMeasurementStandardInfo
    {
        private string _Name;

        public string Name { get { return _Name; } set { _Name = value; } }

        private string _CertNo;

        public string CertNo { get { return _CertNo; } set { _CertNo = value; } }

        /// <summary>
        /// CertNoP, IssueDateP and DueDateP are stored independently of CertNo, IssueDate and
        /// DueDate; nothing here keeps the two sets in step.
        /// </summary>
        private string _CertNoP;

        public string CertNoP { get { return _CertNoP; } set { _CertNoP = value; } }

        private string _SN;

        public string SN { get { return _SN; } set { _SN = value; } }

        /// <summary>
        /// Free-text state; no set of allowed values is enforced.
        /// </summary>
        private string _State;

        public string State { get { return _State; } set { _State = value; } }

        private string _Range;

        /// <summary>
        /// Range and Accuracy are strings, so any numeric limits they carry are not parsed or
        /// compared here.
        /// </summary>
        public string Range { get { return _Range; } set { _Range = value; } }

        private string _Accuracy;

        public string Accuracy { get { return _Accuracy; } set { _Accuracy = value; } }

        private DateTime? _IssueDate;

        public DateTime? IssueDate { get { return _IssueDate; } set { _IssueDate = value; } }

        /// <summary>
        /// No check ties DueDate to IssueDate; a due date earlier than the issue date is accepted.
        /// </summary>
        private DateTime? _DueDate;

        public DateTime? DueDate { get { return _DueDate; } set { _DueDate = value; } }

        private string _AssessUnit;

        public string AssessUnit { get { return _AssessUnit; } set { _AssessUnit = value; } }

        private string _BeAssessUnit;

        public string BeAssessUnit { get { return _BeAssessUnit; } set { _BeAssessUnit = value; } }

        private DateTime? _IssueDateP;

        public DateTime? IssueDateP { get { return _IssueDateP; } set { _IssueDateP = value; } }

        private string _ApprovalAuthority;

        public string ApprovalAuthority { get { return _ApprovalAuthority; } set { _ApprovalAuthority = value; } }

        private string _MaintainDepartment;

        public string MaintainDepartment { get { return _MaintainDepartment; } set { _MaintainDepartment = value; } }

        private string _PersonInCharge;

        public string PersonInCharge { get { return _PersonInCharge; } set { _PersonInCharge = value; } }

        private DateTime? _DueDateP;

        public DateTime? DueDateP { get { return _DueDateP; } set { _DueDateP = value; } }

        private string _ProfessionalField;

        public string ProfessionalField { get { return _ProfessionalField; } set { _ProfessionalField = value; } }

        private string _Remark;

        public string Remark { get { return _Remark; } set { _Remark = value; } }

    }
}
