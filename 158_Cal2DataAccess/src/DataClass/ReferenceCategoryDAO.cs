/*
 * Reads and writes ReferenceCategory rows, replacing each returned category's Name with a
 * localized string looked up by its ResxName. The collection reads load a filtered query, pass the
 * loaded entities through SetResources, and return the context's Local collection. Saving inserts
 * with a generated ID when NewCategoryID is empty and updates otherwise; deleting sets IsDelete.
 * GetReferenceCategory, Save and Delete create their context without a using block.
 */
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;

namespace Cal2.DataAccess.DataClass
{
    public class ReferenceCategoryDAO
    {
        /// <summary>
        /// Get all data
        /// </summary>
        /// <returns>ObservableCollection<ReferenceCategory></returns>
        public static ObservableCollection<ReferenceCategory> GetData()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                context.ReferenceCategories.Where(t => t.IsDelete != true).OrderBy(t => t.CreateDate).Load();
                // SetResources changes Name on tracked entities, so the returned Local shows
                // localized names rather than the stored ones.
                SetResources(context.ReferenceCategories.Local);
                return context.ReferenceCategories.Local;
            }
        }

        public static ObservableCollection<ReferenceCategory> GetManagementUIData()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Same as GetData, but newest first and without the category whose ID is "1".
                context.ReferenceCategories.Where(t => t.IsDelete != true && t.NewCategoryID != "1").OrderByDescending(t => t.CreateDate).Load();
                SetResources(context.ReferenceCategories.Local);
                return context.ReferenceCategories.Local;
            }
        }

        public static ObservableCollection<ReferenceCategory> GetDataByName(string referenceCategoryName)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                var referenceCategories = context.ReferenceCategories.Where(t => t.IsDelete != true);
                // Only a null name skips this filter and returns all live categories. The match is
                // on the stored Name, before localization replaces it.
                if (referenceCategoryName != null)
                    referenceCategories = referenceCategories.Where(t => t.Name == referenceCategoryName);

                referenceCategories.Load();
                SetResources(context.ReferenceCategories.Local);
                return context.ReferenceCategories.Local;
            }
        }

        /// <summary>
        /// Get  information about reference category by newCategoryID (UI Interface)
        /// </summary>
        /// <param name="newCategoryID">new category id</param>
        /// <returns>ReferenceCategory</returns>
        public static ReferenceCategory GetReferenceCategory(string newCategoryID)
        {
            var context = Cal2Context.CreateInstance();
            // First throws InvalidOperationException when no category has this ID. IsDelete is not
            // checked, so soft-deleted categories are returned too.
            ReferenceCategory item = context.ReferenceCategories.First(t => t.NewCategoryID.Equals(newCategoryID));
            // The item is wrapped in a one-element list so it can go through SetResources like the
            // collection reads.
            var l = new List<ReferenceCategory>()
            {
                item
            };
            SetResources(l);
            return item;
        }

        /// <summary>
        /// Save category into database
        /// </summary>
        /// <param name="category">ReferenceCategory</param>
        /// <returns>bool</returns>
        public static bool Save(ReferenceCategory category)
        {
            var context = Cal2Context.CreateInstance();
            // An empty ID means insert, with a generated ID written onto category; otherwise the
            // row is updated by ID. Returns true when at least one row was written.
            if (string.IsNullOrEmpty(category.NewCategoryID))
            {
                category.NewCategoryID = Cal2Guid.NewGuid();
                context.ReferenceCategories.Add(category);
            }
            else 
                context.Update(category.NewCategoryID, category);
            return context.SaveChanges() > 0;
        }

        /// <summary>
        /// Delete category from database
        /// </summary>
        /// <param name="newCategoryID">new category id</param>
        /// <returns>bool</returns>
        public static bool Delete(string newCategoryID)
        {
            var context = Cal2Context.CreateInstance();
            var item = context.ReferenceCategories.FirstOrDefault(t => t.NewCategoryID.Equals(newCategoryID));
            // A missing ID returns false without saving; otherwise the row is kept and flagged as
            // deleted.
            if (item == null) return false;
            item.IsDelete = true;
            context.Update(item.NewCategoryID, item);

            return context.SaveChanges() > 0;
        }

        #region notification

        public static void SetResources(ICollection<ReferenceCategory> categoryList)
        {
            if (categoryList == null) return;

            foreach (var c in categoryList)
            {
                // The localized string is fetched by ResxName. A null or empty result keeps the
                // stored Name, so a category with no resource entry shows its own name.
                var value = LanguageHelper.Instance.GetString(c.ResxName);
                if(!string.IsNullOrEmpty(value))
                    c.Name = value;
            }
        }

        #endregion
    }
}
