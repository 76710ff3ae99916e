/*
 * Reads, saves and deletes data processor definitions through a short-lived Cal2Context, and keeps
 * a static list of the enabled, non-deleted ones. Every read passes its results through
 * SetResources, which replaces ProgramName and Description with localized text when a lookup
 * returns some. The cached list fills lazily on the first read of DataProcessorDefinitionsCache.
 * SetCache can replace it, and it is rebuilt from the database after any Save or Delete that
 * changes at least one row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;
using System.Linq;
using System.Data.Entity;
using Cal2.Core;

namespace Cal2.DataAccess.Config
{
    public class DataProcessorDefinitionDAO
    {

        /// <summary>
        /// Static and shared by every caller in the process; null means not yet loaded, so the next
        /// read of DataProcessorDefinitionsCache queries the database.
        /// </summary>
        private static List<DataProcessorDefinition> dataProcessorDefinitionsCache = null;

        public static List<DataProcessorDefinition> DataProcessorDefinitionsCache
        {
            get
            {
                if (dataProcessorDefinitionsCache == null)
                {
                    dataProcessorDefinitionsCache = new List<DataProcessorDefinition>(GetEnableDataProcessors());
                }
                return dataProcessorDefinitionsCache;
            }
        }

        public static void SetCache(IEnumerable<DataProcessorDefinition> data)
        {
            // Copies the sequence into a new list, so later additions or removals in the caller's
            // collection do not reach the cache.
            dataProcessorDefinitionsCache = new List<DataProcessorDefinition>(data);
        }

        public static ObservableCollection<DataProcessorDefinition> GetEnableDataProcessors()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                return GetDataProcessors(context);
            }
        }

        public static ObservableCollection<DataProcessorDefinition> GetDataProcessors(Cal2Context ctx)
        {
            // Load fills the context's Local view, which holds every entity this context tracks,
            // so a caller's context that already tracked other definitions returns those too.
            ctx.DataProcessorDefinitions.Where(t => t.IsEnable && t.IsDelete == false).OrderBy(t => t.CreateDate).Load();
            SetResources(ctx.DataProcessorDefinitions.Local);
            return ctx.DataProcessorDefinitions.Local;
        }

        public static ObservableCollection<DataProcessorDefinition> GetAllDataProcessors()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ctx.DataProcessorDefinitions.Where(t => t.IsDelete == false).OrderBy(t => t.CreateDate).Load();
                SetResources(ctx.DataProcessorDefinitions.Local);
                return ctx.DataProcessorDefinitions.Local;
            }
        }


        public static bool Save(DataProcessorDefinition dataProgram)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // An empty ProgramID marks a new definition, which gets a fresh id and is
                // inserted; otherwise the row with that id is updated.
                if (String.IsNullOrEmpty(dataProgram.ProgramID))
                {
                    dataProgram.ProgramID = Cal2.Core.Cal2Guid.NewGuid();
                    ctx.DataProcessorDefinitions.Add(dataProgram);
                }
                else
                {
                    ctx.Update(dataProgram.ProgramID, dataProgram);
                }
                //save
                int cs = ctx.SaveChanges();
                // The cache is rebuilt only when a row changed, through a second context of its
                // own.
                if (cs > 0)
                {
                    dataProcessorDefinitionsCache = new List<DataProcessorDefinition>(GetEnableDataProcessors());
                }
                return cs > 0;
            }
        }

        public static bool Delete(string ID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                DataProcessorDefinition d = ctx.DataProcessorDefinitions.FirstOrDefault(t => t.ProgramID.Equals(ID));
                // An unknown id returns false without saving or touching the cache.
                if (d == null) return false;
                ctx.DataProcessorDefinitions.Remove(d);
                int c = ctx.SaveChanges();
                if (c > 0)
                {
                    dataProcessorDefinitionsCache = new List<DataProcessorDefinition>(GetEnableDataProcessors());
                }
                return c > 0;
            }
        }

        /// <summary>
        /// Mutates the entities in place; an empty or null lookup result leaves the stored name or
        /// description unchanged, and a null list is ignored.
        /// </summary>
        public static void SetResources(ICollection<DataProcessorDefinition> dpList)
        {
            if (dpList == null) return;
            foreach (DataProcessorDefinition dp in dpList)
            {
                string name = LanguageHelper.Instance.GetString(dp.ResxProgramName);
                if (!String.IsNullOrEmpty(name))
                    dp.ProgramName = name;
                string des = LanguageHelper.Instance.GetString(dp.ResxDescription);
                if (!String.IsNullOrEmpty(des))
                    dp.Description = des;
            }
        }

    }
}
