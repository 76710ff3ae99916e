/*
 * Holds a measurement standard's names, certificate numbers, traceability state, validity dates,
 * range, accuracy, organisations and people as plain settable properties. Each property has its
 * own backing field and no logic. Properties ending in P form a separate set for the extended
 * certification and are never derived from their unsuffixed counterparts.
 */
using System;
using Selbera.ACal.Dto.References;

namespace MimeZo.Services
{
    /// <summary>
    /// 封装主流程系统的计量标准器具信息数据
    /// </summary>
    public class ACalMeasurementStandardInfo
    {
        private string _Name;
        public string Name                              //<!--中文名称-->
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private string _CertNo;
        public string CertNo                            //<!--证书编号-->
        {
            get { return _CertNo; }
            set { _CertNo = value; }
        }

        /// <summary>
        /// CertNo and CertNoP are independent; setting one leaves the other unchanged.
        /// </summary>
        private string _CertNoP;
        public string CertNoP                           //<!--证书编号(扩展认证的证书编号)-->
        {
            get { return _CertNoP; }
            set { _CertNoP = value; }
        }

        /// <summary>
        /// SN is text, so leading zeros or letters in the number are kept as given.
        /// </summary>
        private string _SN;
        public string SN                                //<!--出厂编号-->
        {
            get { return _SN; }
            set { _SN = value; }
        }

        /// <summary>
        /// State is free text rather than an enum, so any traceability status string is accepted.
        /// </summary>
        private string _State;
        public string State                             //<!--溯源情况-->
        {
            get { return _State; }
            set { _State = value; }
        }

        /// <summary>
        /// Range and Accuracy are free text with no parsing, unlike the structured range the
        /// adapters build.
        /// </summary>
        private string _Range;
        public string Range                             //<!--量程范围-->
        {
            get { return _Range; }
            set { _Range = value; }
        }

        private string _Accuracy;
        public string Accuracy                          //<!--准确度等级-->
        {
            get { return _Accuracy; }
            set { _Accuracy = value; }
        }

        /// <summary>
        /// Each validity period is a nullable from/to pair. Nothing checks that IssueDate precedes
        /// DueDate or that IssueDateP precedes DueDateP.
        /// </summary>
        private DateTime? _IssueDate;
        public DateTime? IssueDate                      //<!--溯源有效期(从)-->
        {
            get { return _IssueDate; }
            set { _IssueDate = value; }
        }

        private DateTime? _DueDate;
        public DateTime? DueDate                        //<!--溯源有效期(至)-->
        {
            get { return _DueDate; }
            set { _DueDate = value; }
        }

        private string _AssessUnit;
        public string AssessUnit                        //<!--校准机构-->
        {
            get { return _AssessUnit; }
            set { _AssessUnit = value; }
        }

        /// <summary>
        /// Both organisation fields are plain strings, with no lookup and no check that they
        /// differ.
        /// </summary>
        private string _BeAssessUnit;
        public string BeAssessUnit                      //<!--被校机构-->
        {
            get { return _BeAssessUnit; }
            set { _BeAssessUnit = value; }
        }

        /// <summary>
        /// IssueDateP and DueDateP are declared apart from each other, but together they form the
        /// extended-certification pair that matches IssueDate and DueDate.
        /// </summary>
        private DateTime? _IssueDateP;
        public DateTime? IssueDateP                     //<!--溯源有效期(从)(扩展认证的溯源有效期(从))-->
        {
            get { return _IssueDateP; }
            set { _IssueDateP = value; }
        }

        private string _ApprovalAuthority;
        public string ApprovalAuthority                 //<!--批准部门-->
        {
            get { return _ApprovalAuthority; }
            set { _ApprovalAuthority = value; }
        }

        private string _MaintainDepartment;
        public string MaintainDepartment                //<!--维护部门-->
        {
            get { return _MaintainDepartment; }
            set { _MaintainDepartment = value; }
        }

        private string _PersonInCharge;
        public string PersonInCharge                    //<!--负责人-->
        {
            get { return _PersonInCharge; }
            set { _PersonInCharge = value; }
        }

        private DateTime? _DueDateP;
        public DateTime? DueDateP                       //<!--溯源有效期(至)(扩展认证的溯源有效期(至))-->
        {
            get { return _DueDateP; }
            set { _DueDateP = value; }
        }

        private string _ProfessionalField;
        public string ProfessionalField                 //<!--专业领域-->
        {
            get { return _ProfessionalField; }
            set { _ProfessionalField = value; }
        }

        private string _Remark;
        public string Remark                            //<!--备注-->
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
    }
}
