/*
 * Loads and saves MeasurementStandardInfo records through a Cal2Context that each method opens and
 * disposes itself. Reads load the matching rows into the context's Local view and return that view
 * or its first item. Writes take one of three paths. Update and Save insert a record when its ID
 * is empty or IsNew is set, and otherwise update it. UpdateWithoutEmpty copies only non-empty
 * fields onto records found by ID. SaveUserPluginMeasurementStandards does the same merge on
 * records matched by serial number. Every write method reports true only when SaveChanges wrote at
 * least one row.
 */
namespace Cal2.DataAccess.DataClass
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data.Entity;
    using System.Linq;

    using Cal2.DomainModel;
    using Cal2.Core;
    using UserPlugsBase;

    /// <summary>
    /// Measurement standard DAO
    /// </summary>
    public class MeasurementStandarDAO
    {
        /// <summary>
        /// Get all measurement standard
        /// </summary>
        /// <returns>collection</returns>
        public static ObservableCollection<MeasurementStandardInfo> GetAllMeasurementStandard()
        {
            // The returned Local collection belongs to a context that is disposed on return, so it
            // is a detached snapshot sorted by newest UpdateDate.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                context.MeasurementStandarInfoes.OrderByDescending(t => t.UpdateDate).Load();
                return context.MeasurementStandarInfoes.Local;
            }
        }

        /// <summary>
        /// Get Measurement Standar InfoBy ID
        /// </summary>
        /// <param name="msiID">Measurement Standar Info ID</param>
        /// <returns>MeasurementStandardInfo List</returns>
        public static MeasurementStandardInfo GetMeasurementStandarInfoByID(string msiID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // At most the row with this ID is loaded; with no match the method returns null.
                context.MeasurementStandarInfoes.Where(t => t.ID.Equals(msiID)).Load();
                return context.MeasurementStandarInfoes.Local.FirstOrDefault();
            }
        }

        /// <summary>
        /// get measurement value list(device) by uutType
        /// </summary>
        /// <param name="msiID">
        /// id of measurement
        /// </param>
        /// <param name="uutTypeID">
        /// uut type id
        /// </param>
        /// <returns>
        /// measurement standard
        /// </returns>
        public static MeasurementStandardInfo GetMeasurementStandarInfoByID(string msiID, string uutTypeID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // The record must match the ID and also contain uutTypeID as a substring of its
                // UUTTypeID. Unlike GetData, the raw value is used without pipe wrapping.
                var query = context.MeasurementStandarInfoes.Where(t => t.ID.Equals(msiID));
                query = query.Where(t => t.UUTTypeID.Contains(uutTypeID));
                query = query.OrderBy(t => t.UpdateDate);
                query.Load();
                return context.MeasurementStandarInfoes.Local.FirstOrDefault();
            }
        }

        /// <summary>
        /// Get Data by uutTypeID
        /// </summary>
        /// <param name="uutTypeID">uut Type ID</param>
        /// <returns>MeasurementStandardInfo collection</returns>
        public static ObservableCollection<MeasurementStandardInfo> GetData(string uutTypeID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // A null UUT type is treated as empty, which loads every record ordered by
                // CreateDate.
                if (uutTypeID == null)
                {
                    uutTypeID = string.Empty;
                }

                // Commas in the argument become '?' before wrapping; for example "1,2" becomes
                // "1?2" and then "|1?2|".
                uutTypeID = uutTypeID.Replace(',', '?');
                if (string.IsNullOrEmpty(uutTypeID))
                {
                    context.MeasurementStandarInfoes.OrderBy(t => t.CreateDate).Load();
                }
                else
                {
                    //// The UUTType ids string will be like |1|2|
                    uutTypeID = string.Format("|{0}|", uutTypeID);
                    // The wrapped value is matched as a substring, so "|3|" is found in a stored
                    // "|1|3|", while "|1|" is not found inside "|11|".
                    var query = context.MeasurementStandarInfoes.Where(t => t.UUTTypeID.Contains(uutTypeID));
                    query = query.OrderBy(t => t.CreateDate);
                    query.Load();
                }

                // Local holds exactly the rows loaded by whichever branch ran.
                return context.MeasurementStandarInfoes.Local;
            }
        }

        /// <summary>
        /// Get last data
        /// </summary>
        /// <returns>MeasurementStandardInfo instance</returns>
        public static MeasurementStandardInfo GetLastData()
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // The whole table is loaded, and the sort and pick happen in memory.
                context.MeasurementStandarInfoes.Load();
                // Returns the record with the latest UpdateDate, or null when the table is empty.
                return context.MeasurementStandarInfoes.Local.OrderByDescending(t => t.UpdateDate).FirstOrDefault();
            }
        }

        /// <summary>
        /// Update measurement standard by ID when data will be aside.
        /// </summary>
        /// <param name="msi">the measurement standard</param>
        /// <returns>true or false</returns>
        public static bool Update(MeasurementStandardInfo msi)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // An empty ID or IsNew forces an insert with a new ID, which replaces any ID
                // already set on an IsNew record.
                if (string.IsNullOrEmpty(msi.ID) || msi.IsNew)
                {
                    msi.ID = Cal2Guid.NewGuid();
                    msi.CreateDate = msi.UpdateDate = DateTime.Now;
                    context.MeasurementStandarInfoes.Add(msi);
                }
                else
                {
                    msi.UpdateDate = DateTime.Now;
                    // Only UpdateDate is refreshed; CreateDate is left as the caller supplied it.
                    context.Update<MeasurementStandardInfo>(msi.ID, msi);
                }

                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Save or Update.
        /// </summary>
        /// <param name="msi">measurement standard</param>
        /// <returns>true or false</returns>
        public static bool Save(MeasurementStandardInfo msi)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Same insert rule as Update: an empty ID or IsNew means a fresh ID and an insert.
                if (string.IsNullOrEmpty(msi.ID) || msi.IsNew)
                {
                    msi.ID = Cal2Guid.NewGuid();
                    msi.CreateDate = msi.UpdateDate = DateTime.Now;
                    context.MeasurementStandarInfoes.Add(msi);
                }
                else
                {
                    // Unlike Update, this checks the database first, so a non-empty ID that is not
                    // yet stored is inserted under that same ID.
                    var havedExist = context.MeasurementStandarInfoes.Where(t => t.ID.Equals(msi.ID)).Count() > 0;
                    if (havedExist)
                    {
                        msi.UpdateDate = DateTime.Now;
                        context.Update<MeasurementStandardInfo>(msi.ID, msi);
                    }
                    else
                    {
                        // The caller's ID is kept here; only the two dates are set.
                        msi.CreateDate = msi.UpdateDate = DateTime.Now;
                        context.MeasurementStandarInfoes.Add(msi);
                    }
                }

                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Updates measurement standards when data will be not null for a property of class.
        /// </summary>
        /// <param name="measurementStandards">measurement Standards</param>
        /// <returns>true or false</returns>
        public static bool UpdateWithoutEmpty(List<MeasurementStandardInfo> measurementStandards)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // The list must not be null; an empty list saves nothing and returns false.
                foreach (var msInfo in measurementStandards)
                {
                    MeasurementStandardInfo oldMsInfo = null;
                    var temp = context.MeasurementStandarInfoes.Where(t => t.ID == msInfo.ID);
                    oldMsInfo = temp.FirstOrDefault();
                    // IDs not found in the database are skipped without being inserted.
                    if (oldMsInfo != null)
                    {
                        // Each text field overwrites the stored value only when non-empty, and
                        // each date only when it has a value, so a blank field never clears stored
                        // data.
                        if (!string.IsNullOrEmpty(msInfo.Name))
                            oldMsInfo.Name = msInfo.Name;
                        if (!string.IsNullOrEmpty(msInfo.CertNo))
                            oldMsInfo.CertNo = msInfo.CertNo;
                        if (!string.IsNullOrEmpty(msInfo.CertNoP))
                            oldMsInfo.CertNoP = msInfo.CertNoP;
                        if (!string.IsNullOrEmpty(msInfo.SN))
                            oldMsInfo.SN = msInfo.SN;
                        if (!string.IsNullOrEmpty(msInfo.State))
                            oldMsInfo.State = msInfo.State;
                        if (!string.IsNullOrEmpty(msInfo.Range))
                            oldMsInfo.Range = msInfo.Range;
                        if (!string.IsNullOrEmpty(msInfo.Accuracy))
                            oldMsInfo.Accuracy = msInfo.Accuracy;
                        if (msInfo.IssueDate.HasValue)
                            oldMsInfo.IssueDate = msInfo.IssueDate;
                        if (msInfo.DueDate.HasValue)
                            oldMsInfo.DueDate = msInfo.DueDate;
                        if (!string.IsNullOrEmpty(msInfo.AssessUnit))
                            oldMsInfo.AssessUnit = msInfo.AssessUnit;
                        if (!string.IsNullOrEmpty(msInfo.BeAssessUnit))
                            oldMsInfo.BeAssessUnit = msInfo.BeAssessUnit;
                        if (msInfo.IssueDateP.HasValue)
                            oldMsInfo.IssueDateP = msInfo.IssueDateP;
                        if (!string.IsNullOrEmpty(msInfo.ApprovalAuthority))
                            oldMsInfo.ApprovalAuthority = msInfo.ApprovalAuthority;
                        if (!string.IsNullOrEmpty(msInfo.MaintainDepartment))
                            oldMsInfo.MaintainDepartment = msInfo.MaintainDepartment;
                        if (!string.IsNullOrEmpty(msInfo.PersonInCharge))
                            oldMsInfo.PersonInCharge = msInfo.PersonInCharge;
                        if (msInfo.DueDateP.HasValue)
                            oldMsInfo.DueDateP = msInfo.DueDateP;
                        if (!string.IsNullOrEmpty(msInfo.ProfessionalField))
                            oldMsInfo.ProfessionalField = msInfo.ProfessionalField;
                        if (!string.IsNullOrEmpty(msInfo.Remark))
                            oldMsInfo.Remark = msInfo.Remark;
                        // UpdateDate is refreshed even when no other field changed.
                        oldMsInfo.UpdateDate = DateTime.Now;
                        context.Update<MeasurementStandardInfo>(oldMsInfo.ID, oldMsInfo);
                    }
                }

                // Pending changes for every matched record are saved together in one SaveChanges
                // call.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Delete the specified data
        /// </summary>
        /// <param name="_msi">MeasurementStandardInfo instance</param>
        /// <returns>true or false</returns>
        public static bool Delete(MeasurementStandardInfo _msi)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Only _msi.ID is used to find the row; the other fields of the argument are
                // ignored.
                var temp = context.MeasurementStandarInfoes.FirstOrDefault(t => t.ID.Equals(_msi.ID));
                if (temp == null)
                {
                    return false;
                }

                // Removal is tracked on the entity loaded here, not on the caller's instance.
                context.MeasurementStandarInfoes.Remove(temp);
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Save UserPlugin Measurement Standards
        /// </summary>
        /// <param name="measurementStandards">measurement Standards</param>
        /// <param name="uniqueNoList">uniqueNoList List</param>
        /// <param name="isNewNotExist">if have no data Whether to add the data on the interface or plug</param>
        /// <returns>true or false</returns>
        public static bool SaveUserPluginMeasurementStandards(ObservableCollection<MeasurementStandardInfo> measurementStandards, List<MeasurementStandardUniqueNumberType> uniqueNoList, bool isNewNotExist = false)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // The list must not be null; each item is matched and merged on its own.
                foreach (var msInfo in measurementStandards)
                {
                    MeasurementStandardInfo oldMsInfo = null;

                    //// Find UniqueNumber When Not Null
                    var temp = context.MeasurementStandarInfoes.Where(info => !string.IsNullOrEmpty(info.ID));
                    // With a null or empty uniqueNoList, oldMsInfo stays null and the item is left
                    // unsaved.
                    if (uniqueNoList != null && uniqueNoList.Count > 0)
                    {
                        foreach (MeasurementStandardUniqueNumberType uniqueNo in uniqueNoList)
                        {
                            // SN is the only unique-number kind acted on; other kinds add no
                            // filter, and without SN no record is matched.
                            if (uniqueNo == MeasurementStandardUniqueNumberType.SN)
                                temp = temp.Where(t => t.SN.Equals(msInfo.SN));
                        }

                        // When SN is listed, the first stored record with an equal SN is merged
                        // into; when no stored record has that SN, nothing is written for this
                        // item.
                        oldMsInfo = uniqueNoList.Contains(MeasurementStandardUniqueNumberType.SN) ? temp.FirstOrDefault() : null;
                    }

                    //// Update Measurement Standard When Find Will
                    if (oldMsInfo != null)
                    {
                        // The same non-empty merge rule as UpdateWithoutEmpty: blank strings and
                        // empty dates leave stored values untouched.
                        if (!string.IsNullOrEmpty(msInfo.Name))
                            oldMsInfo.Name = msInfo.Name;
                        if (!string.IsNullOrEmpty(msInfo.CertNo))
                            oldMsInfo.CertNo = msInfo.CertNo;
                        if (!string.IsNullOrEmpty(msInfo.CertNoP))
                            oldMsInfo.CertNoP = msInfo.CertNoP;
                        if (!string.IsNullOrEmpty(msInfo.SN))
                            oldMsInfo.SN = msInfo.SN;
                        if (!string.IsNullOrEmpty(msInfo.State))
                            oldMsInfo.State = msInfo.State;
                        if (!string.IsNullOrEmpty(msInfo.Range))
                            oldMsInfo.Range = msInfo.Range;
                        if (!string.IsNullOrEmpty(msInfo.Accuracy))
                            oldMsInfo.Accuracy = msInfo.Accuracy;
                        if (msInfo.IssueDate.HasValue)
                            oldMsInfo.IssueDate = msInfo.IssueDate;
                        if (msInfo.DueDate.HasValue)
                            oldMsInfo.DueDate = msInfo.DueDate;
                        if (!string.IsNullOrEmpty(msInfo.AssessUnit))
                            oldMsInfo.AssessUnit = msInfo.AssessUnit;
                        if (!string.IsNullOrEmpty(msInfo.BeAssessUnit))
                            oldMsInfo.BeAssessUnit = msInfo.BeAssessUnit;
                        if (msInfo.IssueDateP.HasValue)
                            oldMsInfo.IssueDateP = msInfo.IssueDateP;
                        if (!string.IsNullOrEmpty(msInfo.ApprovalAuthority))
                            oldMsInfo.ApprovalAuthority = msInfo.ApprovalAuthority;
                        if (!string.IsNullOrEmpty(msInfo.MaintainDepartment))
                            oldMsInfo.MaintainDepartment = msInfo.MaintainDepartment;
                        if (!string.IsNullOrEmpty(msInfo.PersonInCharge))
                            oldMsInfo.PersonInCharge = msInfo.PersonInCharge;
                        if (msInfo.DueDateP.HasValue)
                            oldMsInfo.DueDateP = msInfo.DueDateP;
                        if (!string.IsNullOrEmpty(msInfo.ProfessionalField))
                            oldMsInfo.ProfessionalField = msInfo.ProfessionalField;
                        if (!string.IsNullOrEmpty(msInfo.Remark))
                            oldMsInfo.Remark = msInfo.Remark;
                        // Stamping UpdateDate ensures a matched record is marked changed even if
                        // every incoming field was blank.
                        oldMsInfo.UpdateDate = DateTime.Now;
                        context.Update<MeasurementStandardInfo>(oldMsInfo.ID, oldMsInfo);
                    }
                }

                // Returns false when no item matched a stored record, because nothing was written.
                return context.SaveChanges() > 0;
            }
        }
    }
}
