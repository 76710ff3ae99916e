/*
 * Static data-access helpers for attachment rows. Each method opens its own Cal2Context through
 * CreateInstance(false), does one query or batch of changes, and disposes the context when its
 * using block ends, so no tracked state carries over between calls. Every write reports success
 * only when SaveChanges affects more than zero rows.
 */
namespace Cal2.DataAccess.DataClass
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cal2.DomainModel;
    using System.Data.Entity;

    public class AttachmentDAO
    {
        public static ObservableCollection<Attachment> GetAttachmentListByOwnerID(string ownId)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Only attachments whose OwnerID equals the argument are fetched, newest
                // CreateDate first.
                var query = context.Attachments.Where(t => t.OwnerID == ownId).OrderByDescending(t => t.CreateDate);
                // Load pulls the matching rows into the context's tracked set, and Local then
                // exposes that set as an ObservableCollection.
                query.Load();
                return context.Attachments.Local;
            }
        }
        public static bool Add(List<Attachment> list)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // A null or empty list returns false before anything is added or saved.
                if (list == null || list.Count == 0)
                    return false;
                foreach (var attach in list)
                {
                    context.Attachments.Add(attach);
                    // Each attachment is added to the set and then passed to the context's Update
                    // under its own ID before the single SaveChanges.
                    context.Update(attach.ID, attach);
                }
                return context.SaveChanges() > 0;
            }
        }
        public static bool Update(List<Attachment> list)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var attach = list[i];
                    var t = context.Attachments.FirstOrDefault(_ => _.ID == attach.ID);
                    // The local variable is replaced by the caller's object, so the timestamp and
                    // the Update call apply to the passed instance, not to the looked-up row.
                    t = attach;
                    t.UpdateDate = DateTime.Now;
                    context.Update(t.ID, t);
                }
                return context.SaveChanges() > 0;
            }
        }
        public static bool Update(Attachment attach)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var t = context.Attachments.FirstOrDefault(_ => _.ID == attach.ID);
                t = attach;
                t.UpdateDate = DateTime.Now;
                context.Update(t.ID, t);
                return context.SaveChanges() > 0;
            }
        }
        public static bool DeleteCollection(ObservableCollection<Attachment> attlist)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                foreach (Attachment attach in attlist)
                {
                    var t = context.Attachments.FirstOrDefault(_ => _.ID == attach.ID);
                    // IDs with no stored row are skipped silently; if none match, SaveChanges
                    // returns 0 and the method returns false.
                    if (t != null)
                        context.Attachments.Remove(t);
                }

                return context.SaveChanges() > 0;
            }
        }

        public static bool Delete(string iD)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var t = context.Attachments.FirstOrDefault(_ => _.ID == iD);
                // An unknown ID removes nothing, so the result is false.
                if (t != null)
                    context.Attachments.Remove(t);
                return context.SaveChanges() > 0;
            }
        }
    }
}
