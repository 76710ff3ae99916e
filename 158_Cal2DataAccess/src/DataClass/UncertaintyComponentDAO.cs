using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Uncertainty components, in the UncertaintyComponent table: the built-in ones (system
    /// components, IsCustom false) and the ones users made (IsCustom true).
    /// </summary>
    public class UncertaintyComponentDAO
    {
        /// <summary>
        /// The built-in (isSystemComponent) or custom component with this ID, or null.
        /// </summary>
        public static UncertaintyComponent GetDataByID(string id, bool isSystemComponent)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            bool isCustom = !isSystemComponent;
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return context.UncertaintyComponents.AsNoTracking().FirstOrDefault(c => c.ID == id && c.IsCustom == isCustom);
            }
        }

        /// <summary>
        /// All components, built-in and custom, newest first.
        /// </summary>
        public static ObservableCollection<UncertaintyComponent> GetData()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return new ObservableCollection<UncertaintyComponent>(
                    context.UncertaintyComponents.AsNoTracking().OrderByDescending(c => c.CreateDate).ToList());
            }
        }

        /// <summary>
        /// The built-in (isSystemComponent) or the custom components, newest first.
        /// </summary>
        public static ObservableCollection<UncertaintyComponent> GetData(bool isSystemComponent)
        {
            bool isCustom = !isSystemComponent;
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return new ObservableCollection<UncertaintyComponent>(
                    context.UncertaintyComponents.AsNoTracking().Where(c => c.IsCustom == isCustom).OrderByDescending(c => c.CreateDate).ToList());
            }
        }

        /// <summary>
        /// One page of the built-in (isSystemComponent) or custom components that apply to the
        /// chosen tree node: a classification's components, or those of a type's classification
        /// that name the type (or no type at all); null for all. Newest first.
        /// </summary>
        public static ObservableCollection<UncertaintyComponent> GetDataByCondition(PagingConfig pagingConfig, TreeViewNode uutTypeNode, bool isSystemComponent)
        {
            IEnumerable<UncertaintyComponent> result = GetData(isSystemComponent);
            if (uutTypeNode is UUTClassificationsTreeviewNode)
            {
                int uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                result = result.Where(c => c.UUTClassificationID == uutClassID);
            }
            else
            {
                List<int> uutTypeIDList = UncertaintyModelDAO.GetUUTTypeIDList(uutTypeNode);
                if (uutTypeIDList != null)
                {
                    List<UUTType> uutTypes = uutTypeIDList.Select(id => UUTTypeHelper.GetUUTType(id)).Where(t => t != null).ToList();
                    result = result.Where(c => uutTypes.Any(t => t.ClassID == c.UUTClassificationID
                        && (string.IsNullOrEmpty(c.UUTTypeIDList) || c.UUTTypeIDList.Split(',').Contains(t.UUTTypeID.ToString()))));
                }
            }
            var list = result.AsQueryable().TurnToPage(pagingConfig).ToList();
            list.SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);
            return new ObservableCollection<UncertaintyComponent>(list);
        }

        /// <summary>
        /// The components with these IDs; IDs without a row are left out.
        /// </summary>
        public static List<UncertaintyComponent> GetDataByIDList(List<string> idList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return context.UncertaintyComponents.AsNoTracking().Where(c => idList.Contains(c.ID)).ToList();
            }
        }

        /// <summary>
        /// The component that already has this code, or null.
        /// </summary>
        public static UncertaintyComponent CheckRepetitionCode(string code)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return context.UncertaintyComponents.AsNoTracking().FirstOrDefault(c => c.Code == code);
            }
        }

        /// <summary>
        /// Adds the component (a new ID when it has none) or updates the stored one; true when a
        /// row was written.
        /// </summary>
        public static bool Save(UncertaintyComponent component)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                if (string.IsNullOrEmpty(component.ID))
                {
                    component.ID = Cal2.Core.Cal2Guid.NewGuid();
                }
                if (context.UncertaintyComponents.Any(c => c.ID == component.ID))
                {
                    context.Update(component.ID, component);
                }
                else
                {
                    context.UncertaintyComponents.Add(component);
                }
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Deletes the component with this ID; false when no row has it.
        /// </summary>
        public static bool Delete(string id)
        {
            return DeleteCollection(new List<string> { id });
        }

        /// <summary>
        /// Deletes the components with these IDs; false when none of them was found.
        /// </summary>
        public static bool DeleteCollection(List<string> idList)
        {
            if (idList == null || idList.Count == 0)
            {
                return false;
            }
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                var items = context.UncertaintyComponents.Where(c => idList.Contains(c.ID)).ToList();
                if (items.Count == 0)
                {
                    return false;
                }
                context.UncertaintyComponents.RemoveRange(items);
                return context.SaveChanges() > 0;
            }
        }
    }
}
