/*
 * Static methods that read and write LabDeviceCalibrationRecord rows, each through its own
 * short-lived Cal2Context. Reads filter out rows flagged IsDelete, load the matches, and return
 * the context's Local collection or its first entry. Save inserts or updates depending on whether
 * CalibrationID is set. Delete does not remove the row; it sets IsDelete on it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using System;
using System.Data.Entity;
using System.Linq.Expressions;
using Cal2.Core;

namespace Cal2.DataAccess.Config
{
    public class LabDeviceCalibrationRecordDAO
    {
        public static ObservableCollection<LabDeviceCalibrationRecord> GetAllLabDeviceCalibrationRecord()
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // Load pulls the matching rows into the context so that Local holds exactly those
                // entities.
                ctx.LabDeviceCalibrationRecord.Where(t => t.IsDelete == false).Load();

                var allData = ctx.LabDeviceCalibrationRecord.Local;

                return allData;

            }
        }

        public static ObservableCollection<LabDeviceCalibrationRecord> GetLabDeviceIDCalibrationRecord(PagingConfig pagingConfig, string labDeviceID)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // ToList materialises the page, which also makes the context track those entities;
                // SetSequence starts from SkipCount + 1 (for example, SkipCount 20 gives 21) or
                // from null when there is no paging config.
                var principals = ctx.LabDeviceCalibrationRecord.Where(t => t.IsDelete == false&& t.LabDeviceID == labDeviceID)
                                         .OrderByDescending(t => t.CreateDate).TurnToPage(pagingConfig).ToList()
                                         .SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);

                // The caller gets the tracked page entities through Local, not the principals
                // list.
                var allData = ctx.LabDeviceCalibrationRecord.Local;

                return allData;
                
            }
        }

        public static LabDeviceCalibrationRecord GetCalRecordIDCalibrationRecord(string calibrationID)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                ctx.LabDeviceCalibrationRecord.Where(t => t.IsDelete == false && t.CalibrationID == calibrationID).Load();

                var allData = ctx.LabDeviceCalibrationRecord.Local;

                // Returns the first loaded match, or null when no live record has this
                // CalibrationID.
                if (allData != null && allData.Count > 0)
                {
                    return allData[0];
                }
                else
                {
                    return null;
                }
            }
        }

        public static LabDeviceCalibrationRecord GetLastCalibrationRecordByLabDeviceID(string labDeviceID)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                ctx.LabDeviceCalibrationRecord.Where(t => t.IsDelete == false && t.LabDeviceID == labDeviceID)
                    .OrderByDescending(t => t.DueDate).Load();

                var allData = ctx.LabDeviceCalibrationRecord.Local;

                if (allData != null && allData.Count > 0)
                {
                    // Takes the first entry of Local after the DueDate-descending load; null when
                    // the device has no live records.
                    return allData[0];
                }
                else
                {
                    return null;
                }
            }
        }

        public static bool Save(LabDeviceCalibrationRecord calibration)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // A null or empty CalibrationID marks a new record: it gets a fresh ID and is
                // added. Otherwise the record goes through ctx.Update under its existing ID.
                if (string.IsNullOrEmpty(calibration.CalibrationID))
                {
                    calibration.CalibrationID = Cal2Guid.NewGuid();
                    ctx.LabDeviceCalibrationRecord.Add(calibration);
                }
                else
                {
                    ctx.Update(calibration.CalibrationID, calibration);
                }
                // True only if SaveChanges reports at least one affected row.
                return ctx.SaveChanges() > 0;
            }
        }

        public static bool Delete(string calibrationID)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // This lookup does not filter on IsDelete, so an already-deleted record can be
                // matched again.
                ctx.LabDeviceCalibrationRecord.Where(t => t.CalibrationID.Equals(calibrationID)).Load();

                var allData = ctx.LabDeviceCalibrationRecord.Local;

                if (allData != null && allData.Count > 0)
                {
                    // Soft delete: the tracked entity's flag is changed, and SaveChanges writes
                    // that flag.
                    allData[0].IsDelete = true;
                    return ctx.SaveChanges() > 0;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
