/*
 * Copies each field of an ACalMeasurementStandardInfo into a new MeasurementStandardInfo,
 * including the paired values CertNo/CertNoP, IssueDate/IssueDateP and DueDate/DueDateP. Any
 * failure produces null instead of an exception.
 */
using BrasaVo.Common.Models;
using Cal2.DomainModel;

namespace BrasaVo.Converters
{
    public class ACalMeasurementStandardConverter
    {
        public static MeasurementStandardInfo GetMeasurementStandards(ACalMeasurementStandardInfo acalInfo)
        {
            // This stays null until the initializer completes. C# assigns the new object only
            // after every property copy has succeeded, so any exception leaves null here,
            // including the one from a null acalInfo.
            MeasurementStandardInfo returnValue = null;
            try
            {
                returnValue = new MeasurementStandardInfo
                                  {
                                      Accuracy = acalInfo.Accuracy,
                                      ApprovalAuthority = acalInfo.ApprovalAuthority,
                                      AssessUnit = acalInfo.AssessUnit,
                                      BeAssessUnit = acalInfo.BeAssessUnit,
                                      CertNo = acalInfo.CertNo,
                                      CertNoP = acalInfo.CertNoP,
                                      DueDate = acalInfo.DueDate,
                                      DueDateP = acalInfo.DueDateP,
                                      IssueDate = acalInfo.IssueDate,
                                      IssueDateP = acalInfo.IssueDateP,
                                      MaintainDepartment = acalInfo.MaintainDepartment,
                                      Name = acalInfo.Name,
                                      PersonInCharge = acalInfo.PersonInCharge,
                                      ProfessionalField = acalInfo.ProfessionalField,
                                      Range = acalInfo.Range,
                                      Remark = acalInfo.Remark,
                                      SN = acalInfo.SN,
                                      State = acalInfo.State
                                  };
            }
            catch
            {


            }

            // Callers get null on any failure, and the empty catch records nothing about the
            // cause, so a null result gives no hint of which field failed.
            return returnValue;
        }
    }
}
