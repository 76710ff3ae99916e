using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.Util;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Uncertainty models: the built-in ones (system models, from UncertaintyModelHelper) and the
    /// ones users made (custom models, in the UncertaintyModels table).
    /// </summary>
    public class UncertaintyModelDAO
    {
        /// <summary>
        /// The model with this ID: a custom model when one has it, else the built-in one; null when
        /// neither has it.
        /// </summary>
        public static UncertaintyModel GetDataByID(string id)
        {
            return GetDataByID(id, false) ?? GetDataByID(id, true);
        }

        /// <summary>
        /// The built-in model (isSystemModel) or the custom model with this ID, or null.
        /// </summary>
        public static UncertaintyModel GetDataByID(string id, bool isSystemModel)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            if (isSystemModel)
            {
                return UncertaintyModelHelper.GetSystemUncertaintyModels().FirstOrDefault(m => m.ID == id);
            }
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return LoadComponents(context.UncertaintyModels.AsNoTracking().FirstOrDefault(m => m.ID == id));
            }
        }

        /// <summary>
        /// The built-in (isSystemModel) or custom models of one instrument type, custom ones newest
        /// first. Never null.
        /// </summary>
        public static ObservableCollection<UncertaintyModel> GetDataByUUTTypeID(int uutTypeID, bool isSystemModel)
        {
            if (isSystemModel)
            {
                return new ObservableCollection<UncertaintyModel>(
                    UncertaintyModelHelper.GetSystemUncertaintyModels().Where(m => m.UUTTypeID == uutTypeID));
            }
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                List<UncertaintyModel> models = context.UncertaintyModels.AsNoTracking()
                    .Where(m => m.UUTTypeID == uutTypeID)
                    .OrderByDescending(m => m.CreateDate)
                    .ToList();
                return new ObservableCollection<UncertaintyModel>(models.Select(LoadComponents));
            }
        }

        /// <summary>
        /// One page of the built-in (isSystemModel) or custom models of the instrument types the
        /// user may see, narrowed to the chosen tree node (a type, a classification or a group;
        /// null for all); custom ones newest first.
        /// </summary>
        public static ObservableCollection<UncertaintyModel> GetDataByCondition(PagingConfig pagingConfig, TreeViewNode uutTypeNode, bool isSystemModel)
        {
            List<int> uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
            List<int> nodeUUTTypeIDList = GetUUTTypeIDList(uutTypeNode);
            if (nodeUUTTypeIDList != null)
            {
                uutTypeIDList = uutTypeIDList.Intersect(nodeUUTTypeIDList).ToList();
            }

            List<UncertaintyModel> list;
            if (isSystemModel)
            {
                list = UncertaintyModelHelper.GetSystemUncertaintyModels().Where(m => uutTypeIDList.Contains(m.UUTTypeID))
                    .AsQueryable().TurnToPage(pagingConfig).ToList();
            }
            else
            {
                using (Cal2Context context = Cal2Context.CreateInstance(false))
                {
                    list = context.UncertaintyModels.AsNoTracking().Where(m => uutTypeIDList.Contains(m.UUTTypeID))
                        .OrderByDescending(m => m.CreateDate).TurnToPage(pagingConfig).ToList();
                }
                list = list.Select(LoadComponents).ToList();
            }
            list.SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);
            return new ObservableCollection<UncertaintyModel>(list);
        }

        /// <summary>
        /// The built-in and custom models of one instrument configuration. Never null.
        /// </summary>
        public static ObservableCollection<UncertaintyModel> GetDataByUUTConfigurationID(string uutConfigurationID)
        {
            var models = UncertaintyModelHelper.GetSystemUncertaintyModels().Where(m => m.UUTConfigurationID == uutConfigurationID).ToList();
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                models.AddRange(context.UncertaintyModels.AsNoTracking()
                    .Where(m => m.UUTConfigurationID == uutConfigurationID)
                    .OrderByDescending(m => m.CreateDate)
                    .ToList()
                    .Select(LoadComponents));
            }
            return new ObservableCollection<UncertaintyModel>(models);
        }

        /// <summary>
        /// The custom models with these IDs; IDs without a row are left out.
        /// </summary>
        public static ObservableCollection<UncertaintyModel> GetDataByIDList(List<string> idList)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return new ObservableCollection<UncertaintyModel>(context.UncertaintyModels.AsNoTracking()
                    .Where(m => idList.Contains(m.ID)).ToList().Select(LoadComponents));
            }
        }

        /// <summary>
        /// Whether a built-in or custom model exists for this instrument type.
        /// </summary>
        public static bool IsExistUUTTypeModel(int uutTypeID)
        {
            if (UncertaintyModelHelper.GetSystemUncertaintyModels().Any(m => m.UUTTypeID == uutTypeID))
            {
                return true;
            }
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return context.UncertaintyModels.Any(m => m.UUTTypeID == uutTypeID);
            }
        }

        /// <summary>
        /// Adds the custom model (a new ID when it has none) or updates the stored one, with its
        /// components serialized into ComponentsBytes; true when a row was written.
        /// </summary>
        public static bool Save(UncertaintyModel model)
        {
            model.SetComponentDatasString();
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                if (string.IsNullOrEmpty(model.ID))
                {
                    model.ID = Cal2.Core.Cal2Guid.NewGuid();
                }
                if (context.UncertaintyModels.Any(m => m.ID == model.ID))
                {
                    context.Update(model.ID, model);
                }
                else
                {
                    context.UncertaintyModels.Add(model);
                }
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Deletes the custom model with this ID; false when no row has it.
        /// </summary>
        public static bool Delete(string id)
        {
            return DeleteCollection(new List<string> { id });
        }

        /// <summary>
        /// Deletes the custom models with these IDs; false when none of them was found.
        /// </summary>
        public static bool DeleteCollection(List<string> idList)
        {
            if (idList == null || idList.Count == 0)
            {
                return false;
            }
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                var items = context.UncertaintyModels.Where(m => idList.Contains(m.ID)).ToList();
                if (items.Count == 0)
                {
                    return false;
                }
                context.UncertaintyModels.RemoveRange(items);
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// The instrument type IDs under a tree node (a type, a classification or a group), or null
        /// for no node.
        /// </summary>
        internal static List<int> GetUUTTypeIDList(TreeViewNode uutTypeNode)
        {
            if (uutTypeNode is UUTTypeTreeviewNode)
            {
                return new List<int> { (uutTypeNode.DataContext as UUTType).UUTTypeID };
            }
            if (uutTypeNode is UUTClassificationsTreeviewNode)
            {
                return UUTTypeHelper.GetUUTTypes((uutTypeNode.DataContext as UUTClassification).ClassID).Select(t => t.UUTTypeID).ToList();
            }
            if (uutTypeNode is UUTTypeGroupTreeviewNode)
            {
                List<long> uutTypeIDList = new List<long>();
                UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
                return uutTypeIDList.Select(id => (int)id).ToList();
            }
            return null;
        }

        /// <summary>
        /// A stored model keeps its components serialized in ComponentsBytes; they are read back
        /// into Components.
        /// </summary>
        private static UncertaintyModel LoadComponents(UncertaintyModel model)
        {
            if (model != null && model.ComponentsBytes != null)
            {
                var components = SerializerFactory.BinaryDeserialize(typeof(ObservableCollection<UncertaintyComponent>), model.ComponentsBytes)
                    as ObservableCollection<UncertaintyComponent>;
                if (components != null)
                {
                    model.Components = components;
                }
            }
            return model;
        }
    }
}
