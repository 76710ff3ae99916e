/*
 * Reads and rewrites the not-pass causes stored for one calibration item, keyed by UUT class, UUT
 * type and item code. GetData loads the matching rows in UpdateDate order. Save replaces the whole
 * stored set with the given collection and stamps update times one second apart, so a later
 * GetData returns the causes in the order they were saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.DataAccess.DataClass
{
    public class NotPassCauseOfCalibrationItemDAO
    {

        /// <summary>
        /// Returns the context's Local collection, which holds the rows this query loaded for the
        /// given class, type and item code.
        /// </summary>
        public static ObservableCollection<NotPassCauseOfCalibrationItem> GetData(int uutClassID, int uutTypeID, string itemCode)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ctx.NotPassCauses
                    .Where(t => t.UUTClassID == uutClassID && t.UUTTypeID == uutTypeID && t.ItemCode == itemCode)
                    .OrderBy(t => t.UpdateDate)
                    .Load();

                return ctx.NotPassCauses.Local;
            }
        }

        public static bool Save(int uutClassID, int uutTypeID, string itemCode, ObservableCollection<NotPassCauseOfCalibrationItem> causes)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ctx.NotPassCauses
                    .Where(t => t.UUTClassID == uutClassID && t.UUTTypeID == uutTypeID && t.ItemCode == itemCode)
                    .Load();

                // Removing entities from the local view marks every loaded row for deletion, so
                // the save replaces the stored set rather than merging into it; a null or empty
                // causes list deletes all rows for the key.
                ctx.NotPassCauses.Local.Clear();

                if (causes != null && causes.Count > 0)
                {
                    DateTime now = DateTime.Now;
                    // For three causes the update times become now, now+1s and now+2s, which
                    // GetData's ordering turns back into list order.
                    for (int i = 0; i < causes.Count; i++)
                    {
                        NotPassCauseOfCalibrationItem cause = causes[i];

                        // Only causes without an ID get a new key, a creation time and the item's
                        // key fields; causes that already have an ID keep the values they carry.
                        if (string.IsNullOrEmpty(cause.ID))
                        {
                            cause.ID = Core.Cal2Guid.NewGuid();
                            cause.CreateDate = now;
                            cause.UUTClassID = uutClassID;
                            cause.UUTTypeID = uutTypeID;
                            cause.ItemCode = itemCode;
                        }

                        //加入一次编辑后，增加了改变大小序，所以此处加上迭代数，保证数据能按顺序存储
                        cause.UpdateDate = now.AddSeconds(i);

                        cause.Operator = GlobalParam.Instance.LoginUserName;
                    }
                    // Every cause is added as a new row after the old rows were marked deleted, so
                    // the single SaveChanges both removes and inserts.
                    ctx.NotPassCauses.AddRange(causes);
                }

                ctx.SaveChanges();
                return true;
            }
        }
    }
}
