/*
 * Reads, saves and deletes temperature task log process records in the temperature calibration log
 * database through Entity Framework. The read methods open their own context and return its Local
 * collection of tracked entities. Save and Delete only stage changes on a context supplied by the
 * caller, so the caller must call SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Collections.ObjectModel;

using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestProgram;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TCalTaskLog;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.Device.Base;

namespace Cal2.DataAccess.DataClass
{
    public class TemperatureTaskLogProcessInfoDAO
    {
        static readonly object sqliteWriteLocker = new object();

        public static ObservableCollection<TemperatureTaskLogProcessInfo> GetData()
        {
            using (Cal2Context context = Cal2Context.CreateTemperatureCalLogDbInstance(false))
            {
                // Load pulls the rows into the context's tracked set in LogTime order, and Local
                // exposes that set; the collection is returned after the context is disposed.
                context.TemperatureTaskLogProcessInfos.OrderBy(t => t.LogTime).Load();
                return context.TemperatureTaskLogProcessInfos.Local;
            }
        }

        public static ObservableCollection<TemperatureTaskLogProcessInfo> GetDataByID(string logID)
        {
            using (Cal2Context context = Cal2Context.CreateTemperatureCalLogDbInstance(false))
            {
                context.TemperatureTaskLogProcessInfos.Where(t => t.LogID == logID).OrderBy(t => t.LogTime).Load();
                return context.TemperatureTaskLogProcessInfos.Local;
            }
        }

        public static bool Save(TemperatureTaskLogProcessInfo info, ref Cal2Context ctx)
        {
            try
            {
                // An empty ID marks a new record, which gets a fresh ID and is added; otherwise
                // the stored entity with that ID is updated. Any exception returns false.
                if (string.IsNullOrEmpty(info.ID))
                {
                    info.ID = Cal2.Core.Cal2Guid.NewGuid();
                    ctx.TemperatureTaskLogProcessInfos.Add(info);
                }
                else
                {
                    DbContextExtensions.Update<TemperatureTaskLogProcessInfo>(ctx, info.ID, info);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool Delete(IEnumerable<string> logIDs, ref Cal2Context ctx)
        {
            // Stages the removal of every process record whose LogID is in logIDs; the result is
            // true even when nothing matches.
            var items = ctx.TemperatureTaskLogProcessInfos.Where(t => logIDs.Contains(t.LogID));
            foreach (var item in items)
            {
                ctx.TemperatureTaskLogProcessInfos.Remove(item);
            }

            return true;
        }
    }
}
