using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Configurations;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Uncertainty configurations: which model evaluates an instrument type and configuration,
    /// optionally only for given test solutions, references or multimeters.
    /// </summary>
    public class UncertaintyConfigurationDAO
    {
        /// <summary>
        /// The enabled configurations of one instrument type and instrument configuration that
        /// belong to this evaluation record; an empty recordID gives the ones bound to no record
        /// (those chosen automatically by model). Newest first, never null.
        /// </summary>
        public static List<UncertaintyConfiguration> GetDatasByID(int uutTypeID, string uutConfigurationID, string recordID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var query = context.UncertaintyConfigurations.AsNoTracking()
                    .Where(c => c.UUTTypeID == uutTypeID && c.UUTConfigurationID == uutConfigurationID && c.IsEnabled);
                if (string.IsNullOrEmpty(recordID))
                {
                    query = query.Where(c => c.RecordID == null || c.RecordID == "");
                }
                else
                {
                    query = query.Where(c => c.RecordID == recordID);
                }
                return query.OrderByDescending(c => c.CreateDate).ToList();
            }
        }

        /// <summary>
        /// One page of the configurations of the instrument types the user may see, narrowed to
        /// the chosen tree node (a type, a classification or a group; null for all), newest first.
        /// </summary>
        public static ObservableCollection<UncertaintyConfiguration> GetDataByCondition(PagingConfig pagingConfig, TreeViewNode uutTypeNode)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                List<int> allUUTTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                var result = context.UncertaintyConfigurations.Where(t => allUUTTypeIDList.Contains(t.UUTTypeID));

                if (uutTypeNode is UUTTypeTreeviewNode)
                {
                    int uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                    result = result.Where(t => t.UUTTypeID == uutTypeID);
                }
                else if (uutTypeNode is UUTClassificationsTreeviewNode)
                {
                    int uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                    result = result.Where(t => t.UUTClassID == uutClassID);
                }
                else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                {
                    List<int> uutTypeIDList = UncertaintyModelDAO.GetUUTTypeIDList(uutTypeNode);
                    result = result.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
                }

                var list = result.OrderByDescending(t => t.CreateDate).TurnToPage(pagingConfig).ToList();
                list.SetSequence(pagingConfig == null ? null : pagingConfig.SkipCount + 1);
                return new ObservableCollection<UncertaintyConfiguration>(list);
            }
        }

        /// <summary>
        /// The configurations bound to this evaluation record. Never null.
        /// </summary>
        public static List<UncertaintyConfiguration> GetDatasByRecordID(string recordID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return context.UncertaintyConfigurations.AsNoTracking().Where(t => t.RecordID == recordID).ToList();
            }
        }

        /// <summary>
        /// The (preview) configuration of this evaluation record, or null.
        /// </summary>
        public static UncertaintyConfiguration GetDataByRecordID(string recordID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return context.UncertaintyConfigurations.AsNoTracking().FirstOrDefault(t => t.RecordID == recordID);
            }
        }

        /// <summary>
        /// The automatic configuration (setting type Auto) of this model, or null. A configuration
        /// without a setting type counts as automatic.
        /// </summary>
        public static UncertaintyConfiguration GetAutoDataByModelID(string modelID)
        {
            int autoTypeID = UncertaintySettingType.Auto.TypeID;
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return context.UncertaintyConfigurations.AsNoTracking()
                    .FirstOrDefault(t => t.ModelID == modelID && (t.SettingType == null || t.SettingType == autoTypeID));
            }
        }

        /// <summary>
        /// Adds the configuration (a new ID when it has none) or updates the stored one; true when
        /// a row was written.
        /// </summary>
        public static bool Save(UncertaintyConfiguration configuration)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                if (string.IsNullOrEmpty(configuration.ID))
                {
                    configuration.ID = Cal2.Core.Cal2Guid.NewGuid();
                }
                if (context.UncertaintyConfigurations.Any(t => t.ID == configuration.ID))
                {
                    context.Update(configuration.ID, configuration);
                }
                else
                {
                    context.UncertaintyConfigurations.Add(configuration);
                }
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Deletes the configuration with this ID; false when no row has it.
        /// </summary>
        public static bool Delete(string id)
        {
            return DeleteCollection(new List<string> { id });
        }

        /// <summary>
        /// Deletes the configurations with these IDs; false when none of them was found.
        /// </summary>
        public static bool DeleteCollection(List<string> idList)
        {
            if (idList == null || idList.Count == 0)
            {
                return false;
            }
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                var items = context.UncertaintyConfigurations.Where(t => idList.Contains(t.ID)).ToList();
                if (items.Count == 0)
                {
                    return false;
                }
                context.UncertaintyConfigurations.RemoveRange(items);
                return context.SaveChanges() > 0;
            }
        }
    }
}
