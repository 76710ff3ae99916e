/*
 * Copies a MeasurementStandardInfo into a new MeasurementStandardDtoModel one field at a time. It
 * then rewrites the copied pipe-separated UUTTypeID string, replacing each numeric ID with the
 * integer value returned by Instruments.UUTTypeDtoConverter.GetDtoType. Any exception while
 * copying or rewriting makes the method return null rather than a partly built model. Such
 * exceptions include a null input, a null UUTTypeID or a non-numeric segment.
 */
using System;
using Cal2.DomainModel;
using Selbera.ACal.Dto.Data;

namespace ACalAPIService.DtoConverters
{
    public class MeasurementStandardConverter
    {
        public static MeasurementStandardDtoModel GetMeasurementStandardDtoModel(MeasurementStandardInfo acalInfo)
        {
            try
            {
                var dtoInfo = new MeasurementStandardDtoModel
                {
                    ID = acalInfo.ID,
                    UUTClassID = acalInfo.UUTClassID,
                    UUTTypeID = acalInfo.UUTTypeID,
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
                    State = acalInfo.State,
                    EnName = acalInfo.EnName,
                    CreateDate = acalInfo.CreateDate,
                    UpdateDate = acalInfo.UpdateDate
                };

                // For example, "3||7" splits into "3", "" and "7". The result is GetDtoType(3) and
                // GetDtoType(7), each cast to int and joined as "a|b".
                var utt = dtoInfo.UUTTypeID.Split('|');
                if (utt != null && utt.Length > 0)
                {
                    var dtoUttList = new System.Collections.Generic.List<int>();
                    foreach (var id in utt)
                    {
                        // Leading, trailing or doubled pipes produce empty segments, which are
                        // skipped so that Int32.Parse never sees them.
                        if (string.IsNullOrEmpty(id)) continue;
                        dtoUttList.Add((int)Instruments.UUTTypeDtoConverter.GetDtoType(Int32.Parse(id)));
                    }
                    // Replaces the raw IDs copied above, so callers only ever see converted
                    // values.
                    dtoInfo.UUTTypeID = string.Join("|", dtoUttList);
                }

                return dtoInfo;
            }
            catch
            {
            }
            // This point is reached only after an exception has been swallowed by the catch.
            return null;
        }
    }
}
