/*
 * Loads, saves and logically deletes UUTCategory records, and each call opens and disposes its own
 * Cal2Context. The list readers skip rows flagged IsDelete, load the rest into the context and
 * return that context's Local collection. Before any category is returned, SetResources replaces
 * its stored Name with the localized text for its ResxName, when that text exists. Save picks
 * insert or update from the category's ID and name. Delete only sets IsDelete, so deleted rows
 * stay in the table and the readers' filters hide them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel;
using System.Data.Entity;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DataAccess.DataClass
{
    public class UUTCategoryDAO
    {
        /// <summary>
        /// 获取所有数据
        /// </summary>
        /// <returns>所有被检仪表类别信息</returns>
        public static ObservableCollection<UUTCategory> GetData()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // The != true test matches false and, if the flag is nullable, null as well. Rows
                // are ordered oldest first by CreateDate.
                context.UUTCategories.Where(t => t.IsDelete != true).OrderBy(t => t.CreateDate).Load();
                // The context is new, so Local holds exactly the filtered rows. Names are
                // localized in place on those same entities.
                SetResources(context.UUTCategories.Local);
                return context.UUTCategories.Local;
            }
        }

        public static ObservableCollection<UUTCategory> GetManagementUIData()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Uses the same deleted-row filter as GetData, also drops the category whose ID is
                // "1", and orders newest first.
                context.UUTCategories.Where(t => t.IsDelete != true && t.NewCategoryID != "1").OrderByDescending(t => t.CreateDate).Load();//所有模块，除了整机类别
                SetResources(context.UUTCategories.Local);
                return context.UUTCategories.Local;
            }
        }

        /// <summary>
        /// 根据类别名称获取被检仪表类别
        /// </summary>
        /// <param name="UUTCategoryName">类别名称</param>
        public static ObservableCollection<UUTCategory> GetDataByName(string UUTCategoryName)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var query = context.UUTCategories.Where(t => t.IsDelete != true);
                // A null name leaves only the IsDelete filter, so the method then returns every
                // non-deleted category.
                if (UUTCategoryName != null) query = query.Where(t => t.Name == UUTCategoryName);
                query.Load();
                SetResources(context.UUTCategories.Local);
                return context.UUTCategories.Local;
            }
        }
        
        /// <summary>
        /// 根据被检仪表类别ID获取被检仪表类别对象
        /// </summary>
        /// <param name="newCategoryID">被检仪表类别ID</param>
        /// <returns>被检仪表类别</returns>
        public static UUTCategory GetUUTCategory(string newCategoryID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // First throws InvalidOperationException when no category has this ID. Delete uses
                // FirstOrDefault and returns false instead.
                UUTCategory uutCategory = context.UUTCategories.First(t => t.NewCategoryID.Equals(newCategoryID));
                // The single category is wrapped in a list so the shared localization routine can
                // be reused.
                SetResources(new List<UUTCategory> { uutCategory });
                return uutCategory;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public static bool Save(UUTCategory category)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {                
                {
                    // A row is inserted only when the category has no ID and no non-deleted
                    // category already has its name. Every other case goes to Update with the
                    // category's current ID.
                    if (string.IsNullOrEmpty(category.NewCategoryID) && !(context.UUTCategories.Where(t => t.IsDelete != true).Select(t => t.Name).Contains(category.Name)))
                    {
                        // New rows get their ID here from Cal2Guid, so a caller passes an empty
                        // NewCategoryID to create one.
                        category.NewCategoryID = Cal2Guid.NewGuid();
                        context.UUTCategories.Add(category);
                    }
                    else
                    {
                        context.Update(category.NewCategoryID, category);
                    }
                }
                // Returns true only if SaveChanges reports at least one written entry.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 根据被检仪表类别ID删除(逻辑删除)
        /// </summary>
        /// <param name="newCategoryID">被检仪表类别ID</param>
        /// <returns>失败或成功</returns>
        public static bool Delete(string newCategoryID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                UUTCategory uutCategory = context.UUTCategories.FirstOrDefault(t => t.NewCategoryID.Equals(newCategoryID));
                // An unknown ID returns false and nothing is saved. Otherwise the row is kept and
                // only flagged, and the readers' IsDelete filters then hide it.
                if (uutCategory == null) return false;
                uutCategory.IsDelete = true;
                context.Update(uutCategory.NewCategoryID, uutCategory);
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Overwrites Name in place on each entity with the text LanguageHelper returns for
        /// ResxName. A null or empty lookup keeps the stored name, and a null list is ignored.
        /// </summary>
        public static void SetResources(ICollection<UUTCategory> categoryList)
        {
            if (categoryList == null) return;
            foreach (UUTCategory c in categoryList)
            {
                string name = LanguageHelper.Instance.GetString(c.ResxName);
                if (!string.IsNullOrEmpty(name))
                    c.Name = name;
            }
        }
    }
}
