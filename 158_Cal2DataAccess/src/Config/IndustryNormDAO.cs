/*
 * Reads industry norms from Cal2Context, replaces their code, name and issuer with localized text
 * where available, and writes changes back, keeping a static list of enabled norms as a cache.
 * Every query method loads rows not marked deleted, ordered by CreateDate, into the context's
 * Local collection, passes that collection through SetResources and returns it. The cache is built
 * lazily on the first read of DataProcessorDefinitionsCache, can be replaced through SetCache, and
 * is rebuilt from a fresh query after each Save, Update or Delete that changes at least one row.
 * Each public write opens its own context and disposes it before returning.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// 行业规范数据层.
    /// </summary>
    public class IndustryNormDAO
    {
        /// <summary>
        /// Shared by all callers; null until the first cache read or SetCache, and each refresh
        /// assigns a new list rather than editing the old one.
        /// </summary>
        private static List<IndustryNorm> industryNormsCache;

        public static List<IndustryNorm> DataProcessorDefinitionsCache
        {
            get
            {
                // Filled only on the first read; later reads return the same list until SetCache
                // or a successful write replaces it.
                if (industryNormsCache == null)
                {
                    industryNormsCache = new List<IndustryNorm>(GetEnableIndustryNorms());
                }
                return industryNormsCache;
            }
        }

        public static void SetCache(IEnumerable<IndustryNorm> data)
        {
            // Copies the items into a new list, so later changes to the source collection do not
            // alter the cache, though the norm objects themselves are shared.
            industryNormsCache = new List<IndustryNorm>(data);
        }

        /// <summary>
        /// 获取可用数据.
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<IndustryNorm> GetEnableIndustryNorms()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Opens a short-lived context just for this read; the overload taking a context
                // lets a caller reuse one it already owns.
                return GetEnableIndustryNorms(context);
            }
        }

        /// <summary>
        /// 获取可用系统数据
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<IndustryNorm> GetSystemEnableIndustryNorms()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.IndustryNorms.Where(t => t.IsEnable && t.IsDelete == false && t.IsSystem == true).OrderBy(t => t.CreateDate).Load();

                SetResources(context.IndustryNorms.Local);

                return context.IndustryNorms.Local;
            }
        }

        public static ObservableCollection<IndustryNorm> GetEnableIndustryNorms(Cal2Context ctx)
        {
            // Local holds every norm this context tracks, not only the rows just loaded, so on a
            // shared context norms loaded or added earlier, enabled or not, are returned too.
            ctx.IndustryNorms.Where(t => t.IsEnable && t.IsDelete == false).OrderBy(t => t.CreateDate).Load();

            SetResources(ctx.IndustryNorms.Local);

            return ctx.IndustryNorms.Local;
        }

        /// <summary>
        /// 获取全部行业规范.
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<IndustryNorm> GetAllIndustryNorms()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.IndustryNorms.Where(t => t.IsDelete == false).OrderBy(t => t.CreateDate).Load();

                SetResources(context.IndustryNorms.Local);

                return context.IndustryNorms.Local;
            }
        }

        /// <summary>
        /// 获取全部行业规范.
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<IndustryNorm> GetAllSystemIndustryNorms()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.IndustryNorms.Where(t => t.IsDelete == false && t.IsSystem == true).OrderBy(t => t.CreateDate).Load();

                SetResources(context.IndustryNorms.Local);

                return context.IndustryNorms.Local;
            }
        }

        public static bool Save(IndustryNorm norm)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // A null or empty NormID marks a new norm: a fresh ID is written back onto the
                // caller's object before it is added, and any other ID is passed to context.Update
                // as an existing record.
                if (string.IsNullOrEmpty(norm.NormID))
                {
                    //新增
                    norm.NormID = Cal2Guid.NewGuid();
                    context.IndustryNorms.Add(norm);
                }
                else
                {
                    context.Update(norm.NormID, norm);
                }

                int v = context.SaveChanges();
                if (v > 0)
                {
                    // Rebuilt through a separate context only when rows were written; a save that
                    // changes nothing leaves the old cache in place.
                    industryNormsCache = new List<IndustryNorm>(GetEnableIndustryNorms());
                }

                return v > 0;
            }
        }

        public static bool Update(ObservableCollection<IndustryNorm> norms)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // An empty collection reaches SaveChanges with nothing to write, so it returns 0
                // and the method yields false without touching the cache.
                foreach (IndustryNorm item in norms)
                {
                    context.Update(item.NormID, item);
                }
                int v = context.SaveChanges();
                if (v > 0)
                {
                    industryNormsCache = new List<IndustryNorm>(GetEnableIndustryNorms());
                }

                return v > 0;
            }
        }

        public static bool Delete(string ID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Exact ID match; an unknown ID returns false before anything is saved, and the
                // cache is left as it was.
                IndustryNorm norm = context.IndustryNorms.FirstOrDefault(t => t.NormID.Equals(ID));

                if (norm == null) { return false; }

                context.IndustryNorms.Remove(norm);

                var v = context.SaveChanges();
                if (v > 0)
                {
                    industryNormsCache = new List<IndustryNorm>(GetEnableIndustryNorms());
                }

                return v > 0;
            }
        }

        public static void SetResources(ICollection<IndustryNorm> IndustryNorms)
        {
            // A null collection is ignored; otherwise the items are changed in place and nothing
            // is returned.
            if (IndustryNorms == null)
                return;

            foreach (IndustryNorm norm in IndustryNorms)
            {
                // Each localized lookup replaces the stored value only when it yields text; a null
                // or empty result keeps the value loaded from the database.
                string code = LanguageHelper.Instance.GetString(norm.ResxCode);
                if (!string.IsNullOrEmpty(code))
                    norm.Code = code;

                string name = LanguageHelper.Instance.GetString(norm.ResxName);
                if (!string.IsNullOrEmpty(name))
                    norm.Name = name;

                string issuer = LanguageHelper.Instance.GetString(norm.ResxIssuer);
                if (!string.IsNullOrEmpty(issuer))
                    norm.Issuer = issuer;
            }
        }

    }
}
