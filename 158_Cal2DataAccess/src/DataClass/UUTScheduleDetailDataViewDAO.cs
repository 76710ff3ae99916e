/*
 * Loads rows of UUTScheduleDetailDataView for one schedule, limited to UUT types by ID. Both
 * overloads build the query, call Load() on a new Cal2Context, and return that context's Local
 * collection. The second overload can narrow the rows to one class and type, and it orders the
 * query by UpdateDate, newest first.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DataAccess.DataClass
{
    public class UUTScheduleDetailDataViewDAO
    {
        public static ObservableCollection<UUTScheduleDetailDataView> GetScheduleInstrumentByScheduleID(string scheduleID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var itemTemp = context.UUTScheduleDetailDataViews.Where(t => t.ScheduleID.Equals(scheduleID));
                // The type ID list comes from UUTTypeHelper. Rows are kept only if their UUTTypeID
                // is in it, so rows whose UUTTypeID is null do not match.
                var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                itemTemp = itemTemp.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                itemTemp.Load();
                
                return context.UUTScheduleDetailDataViews.Local;
            }
        }
        public static ObservableCollection<UUTScheduleDetailDataView> GetScheduleInstrumentByScheduleID(UUTType uutType, string scheduleID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var itemTemp = context.UUTScheduleDetailDataViews.Where(t => t.ScheduleID.Equals(scheduleID));
                // A given type narrows the rows by both class ID and type ID. A null type falls
                // back to the full type ID list, as in the first overload.
                if (uutType != null)
                    itemTemp = itemTemp.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);
                else
                {
                    var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                    itemTemp = itemTemp.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                }
                itemTemp = itemTemp.OrderByDescending(t => t.UpdateDate);
                itemTemp.Load();

                return context.UUTScheduleDetailDataViews.Local;
            }
        }
    }
}
