/*
 * Reads, caches, writes and prepares UUT configuration profiles stored through Cal2Context. Each
 * write saves its changes and, when SaveChanges reports at least one written row, rebuilds a
 * static cache of enabled, undeleted profiles. Most reads then filter that cache in memory instead
 * of querying again. Profile lists are usually localized by SetResources, initialized by
 * CalibrationItemHelper.Init and passed through FilterUUTConfiguration before they are returned.
 * Cached and single-profile reads are also fitted, which localizes their norms and attaches test
 * program, data processor and calibration-item settings. Default-profile lookups choose among
 * candidates using an IndustryStandardSettings system setting keyed by the UUT type ID.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using System.Text;

using Cal2.Core.Services;
using Cal2.Core;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Helpers;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// All members are static, so every caller shares one cache and each database call opens its
    /// own short-lived context unless a context is passed in.
    /// </summary>
    public class UUTProfileDAO
    {
        /// <summary>
        /// Null means the cache has not been built yet. An empty list means it was built from a
        /// query that matched no profiles, so later reads do not query the database again.
        /// </summary>
        private static List<UUTConfiguration> _UUTConfigurationsCache;
        /// <summary>
        /// Reading this property can trigger a database load. Callers get the shared list and the
        /// shared profile instances, not copies.
        /// </summary>
        public static List<UUTConfiguration> UUTConfigurationsCache
        {
            get
            {
                if (_UUTConfigurationsCache == null)
                {
                    LoadUUTConfigurationsCache();
                }
                return _UUTConfigurationsCache;
            }
        }

        public static void ClearUUTConfigurationsCache()
        {
            _UUTConfigurationsCache = null;
        }

        /// <summary>
        /// The cache is cleared before it is rebuilt. If SetCache throws, the field stays null and
        /// the next read of UUTConfigurationsCache tries the load again.
        /// </summary>
        public static void LoadUUTConfigurationsCache()
        {
            ClearUUTConfigurationsCache();
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                SetCache(ctx);
            }
        }

        /// <summary>
        /// Builds the cache from the given context, so any profiles that context already tracks
        /// also land in Local and go through the same steps.
        /// </summary>
        public static void SetCache(Cal2Context ctx)
        {
            List<UUTConfiguration> cache = new List<UUTConfiguration>();
            // Eager-loads IndustryNorms because FittingUUTProfile localizes and sequences them.
            // Only enabled, undeleted rows are loaded, so disabled profiles never reach the cache.
            ctx.UUTConfigurations.Include(t => t.IndustryNorms).Where(t => t.IsEnable && t.IsDelete == false).OrderBy(t => t.UUTTypeID).Load();

            // When nothing matched, the empty list created above is stored. This keeps the getter
            // from reloading on every read.
            if (ctx.UUTConfigurations.Local != null && ctx.UUTConfigurations.Local.Count > 0)
            {
                SetResources(ctx.UUTConfigurations.Local);
                CalibrationItemHelper.Init(ctx.UUTConfigurations.Local);

                // The CalItemsSetting values are read once and shared by every profile's fitting
                // below, rather than being read per profile.
                IEnumerable<SystemSet> systemSetValues = SystemSetDAO.GetValues(null, "CalItemsSetting", ctx);

                // Localization and initialization run on all loaded profiles, but only those that
                // pass FilterUUTConfiguration are kept and fitted.
                cache = new List<UUTConfiguration>(FilterUUTConfiguration(ctx.UUTConfigurations.Local));
                foreach (var item in cache)
                {
                    FittingUUTProfile(item, systemSetValues);
                }
            }

            _UUTConfigurationsCache = cache;
        }

        /// <summary>
        /// An ID that is null or empty means a new profile. Any other ID is treated as existing and
        /// goes to Update, which returns false if no row has that ID.
        /// </summary>
        public static bool Save(UUTConfiguration config)
        {
            if (!string.IsNullOrEmpty(config.ID))
                return UUTProfileDAO.Update(config);
            else
                return UUTProfileDAO.Insert(config);
        }

        /// <summary>
        /// Requires config.IndustryNorms to be non-null, because the join below enumerates it.
        /// </summary>
        public static bool Insert(UUTConfiguration config)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // A fresh ID always replaces whatever the caller put in config.ID.
                config.ID = Cal2Guid.NewGuid();

                // All norms are loaded so the incoming norms can be swapped for the instances this
                // context already tracks. Adding untracked norm objects with the configuration
                // would make Entity Framework treat them as new rows.
                ctx.IndustryNorms.Load();
                List<IndustryNorm> newNorms = new List<IndustryNorm>();
                // This is a cross join matched on NormID. Incoming norms with no stored match are
                // dropped, and an incoming NormID listed twice yields the tracked norm twice.
                var normList = (from t in ctx.IndustryNorms.Local
                                from s in config.IndustryNorms
                                where s.NormID == t.NormID
                                select t);
                if (normList != null)
                 newNorms.AddRange(normList.ToList());

                config.IndustryNorms.Clear();
                config.IndustryNorms = newNorms;

                ctx.UUTConfigurations.Add(config);
                // The cache is rebuilt only when rows were written. The result is true exactly
                // when SaveChanges reports more than zero.
                int i = ctx.SaveChanges();
                if (i > 0)
                    LoadUUTConfigurationsCache();
                return i > 0;
            }
        }

        /// <summary>
        /// Copies the caller's values onto the tracked row and reconciles its norm links by NormID.
        /// It returns false if no row has config.ID.
        /// </summary>
        public static bool Update(UUTConfiguration config)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Norms are included so the reconciliation below compares against the links
                // actually stored.
                ctx.UUTConfigurations.Include(t => t.IndustryNorms).Where(t => t.ID.Equals(config.ID)).Load();

                if (ctx.UUTConfigurations.Local == null || ctx.UUTConfigurations.Local.Count == 0)
                    return false;

                // Fields not assigned below, such as ID and CreateDate, keep their stored values.
                UUTConfiguration uutConfiguration = ctx.UUTConfigurations.Local[0];
                uutConfiguration.UUTClassID = config.UUTClassID;
                uutConfiguration.UUTTypeID = config.UUTTypeID;
                uutConfiguration.Name = config.Name;
                uutConfiguration.Operator = config.Operator;
                uutConfiguration.Description = config.Description;
                uutConfiguration.IsEnable = config.IsEnable;
                uutConfiguration.IsUserEnable = config.IsUserEnable;
                uutConfiguration.IsDelete = config.IsDelete;
                uutConfiguration.UpdateDate = config.UpdateDate;
                uutConfiguration.DataProcessorID = config.DataProcessorID;
                uutConfiguration.TestProgramID = config.TestProgramID;
                uutConfiguration.XlsTemplateFileName = config.XlsTemplateFileName;
                uutConfiguration.XlsTemplateConfigFile = config.XlsTemplateConfigFile;
                uutConfiguration.IsCustomTemplate = config.IsCustomTemplate;
                uutConfiguration.TypeID = config.TypeID;
                uutConfiguration.IsSystem = config.IsSystem;
                uutConfiguration.ParentUUTConfigurationID = config.ParentUUTConfigurationID;
                uutConfiguration.BusinessTypeID = config.BusinessTypeID;

                // Removes stored norm links that are missing from the incoming list. The loop runs
                // backward so that a removal does not shift entries it has not yet visited.
                for (int i = uutConfiguration.IndustryNorms.Count - 1; i >= 0; i--)
                {
                    bool b = false;
                    foreach (var item in config.IndustryNorms)
                    {
                        if (uutConfiguration.IndustryNorms.ElementAt(i).NormID == item.NormID)
                        {
                            b = true;
                            break;
                        }
                    }
                    if (!b)
                    {
                        uutConfiguration.IndustryNorms.Remove(uutConfiguration.IndustryNorms.ElementAt(i));
                    }
                }

                // Adds incoming norms that are not linked yet. For example, stored {A,B} and
                // incoming {B,C}: the first loop removes A, this loop adds C, and the stored links
                // end as {B,C}.
                for (int i = 0; i < config.IndustryNorms.Count; i++)
                {
                    int count = uutConfiguration.IndustryNorms.Count(norm => norm.NormID == config.IndustryNorms.ElementAt(i).NormID);
                    if (count == 0)
                    {
                        IndustryNorm newNorm = config.IndustryNorms.ElementAt(i);
                        // The incoming norm is passed to the context's Update with its NormID
                        // before it is linked to the configuration.
                        ctx.Update(newNorm.NormID, newNorm);
                        uutConfiguration.IndustryNorms.Add(newNorm);
                    }
                }

                int i1 = ctx.SaveChanges();
                if (i1 > 0)
                    LoadUUTConfigurationsCache();
                return i1 > 0;
            }
        }

        /// <summary>
        /// Saves each configuration in the list through the context's Update keyed by its ID. The
        /// cache is refreshed only if something was written, and no result is returned.
        /// </summary>
        public static void Update(ObservableCollection<UUTConfiguration> UUTConfigurationList)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                foreach (var config in UUTConfigurationList)
                {
                    ctx.Update(config.ID, config);
                }

                int i = ctx.SaveChanges();
                if (i > 0)
                    LoadUUTConfigurationsCache();
            }
        }

        public static bool Delete(string ID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                return Delete(ctx, ID);
            }
        }

        /// <summary>
        /// Works in the caller's context. Because it takes Local[0], that context should not
        /// already track other configurations.
        /// </summary>
        public static bool Delete(Cal2Context ctx, string ID)
        {
            // Loads the norms with the configuration so they can be unlinked before removal.
            ctx.UUTConfigurations.Include(t => t.IndustryNorms).Where(t => t.ID.Equals(ID)).Load();
            ObservableCollection<UUTConfiguration> sourceDerivateer = ctx.UUTConfigurations.Local;
            if (sourceDerivateer != null && sourceDerivateer.Count > 0)
            {
                var config = ctx.UUTConfigurations.Local[0];
                if (config == null) return false;

                // Clearing the norm collection removes only the link entries; the norms themselves
                // are not removed. DataProcessorID is also cleared before the row is removed.
                config.IndustryNorms.Clear();
                config.DataProcessorID = null;
                ctx.UUTConfigurations.Remove(config);

                int i = ctx.SaveChanges();
                if (i > 0)
                    LoadUUTConfigurationsCache();
                return i > 0;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads only the cache, which already holds only enabled, undeleted profiles. It returns
        /// non-system profiles sorted by class, then type, then newest UpdateDate first.
        /// </summary>
        public static ObservableCollection<UUTConfiguration> GetAllUserDefinitionProfiles()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                var configs = from t in UUTConfigurationsCache
                              where !t.IsDelete && !t.IsSystem
                              orderby t.UUTClassID, t.UUTTypeID, t.UpdateDate descending
                              select t;

                // The collection is new, but it holds the cached instances, so edits to them show
                // in the cache until the next reload.
                return new ObservableCollection<UUTConfiguration>(configs);
            }
        }

        /// <summary>
        /// Queries the database rather than the cache. Norms are not included and no fitting is
        /// done, so TestProgramDefinition and DataProcessorDefinition are not attached here.
        /// </summary>
        public static ObservableCollection<UUTConfiguration> GetEnableProfiles()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ctx.UUTConfigurations.Where(t => t.IsEnable && t.IsDelete == false).OrderByDescending(t => t.UUTTypeID).ThenBy(t => t.CreateDate).Load();

                SetResources(ctx.UUTConfigurations.Local);
                CalibrationItemHelper.Init(ctx.UUTConfigurations.Local);

                return new ObservableCollection<UUTConfiguration>(FilterUUTConfiguration(ctx.UUTConfigurations.Local));
            }
        }

        /// <summary>
        /// Like GetEnableProfiles, but the row must also be user-enabled, and results are ordered
        /// by CreateDate.
        /// </summary>
        public static ObservableCollection<UUTConfiguration> GetUserEnableProfiles()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ctx.UUTConfigurations.Where(t => t.IsEnable && t.IsUserEnable && t.IsDelete == false).OrderBy(t => t.CreateDate).Load();

                SetResources(ctx.UUTConfigurations.Local);
                CalibrationItemHelper.Init(ctx.UUTConfigurations.Local);

                return new ObservableCollection<UUTConfiguration>(FilterUUTConfiguration(ctx.UUTConfigurations.Local));
            }
        }

        /// <summary>
        /// Includes disabled profiles as well, which the cache never holds. Only deleted rows are
        /// excluded.
        /// </summary>
        public static ObservableCollection<UUTConfiguration> GetAllProfiles()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ctx.UUTConfigurations.Where(t => t.IsDelete == false).OrderBy(t => t.UUTClassID).Load();

                SetResources(ctx.UUTConfigurations.Local);
                CalibrationItemHelper.Init(ctx.UUTConfigurations.Local);

                return new ObservableCollection<UUTConfiguration>(FilterUUTConfiguration(ctx.UUTConfigurations.Local));
            }
        }

        /// <summary>
        /// Returns only undeleted system profiles, enabled or not, ordered by class ID.
        /// </summary>
        public static ObservableCollection<UUTConfiguration> GetAllSystemDefinitionProfiles()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ctx.UUTConfigurations.Where(t => t.IsDelete == false && t.IsSystem == true).OrderBy(t => t.UUTClassID).Load();

                SetResources(ctx.UUTConfigurations.Local);
                CalibrationItemHelper.Init(ctx.UUTConfigurations.Local);

                return new ObservableCollection<UUTConfiguration>(FilterUUTConfiguration(ctx.UUTConfigurations.Local));
            }
        }

        /// <summary>
        /// Database counterpart of TryGetDefaultUUTConfigurationFromCache. It returns null when no
        /// enabled, user-enabled, undeleted profile matches both the class and the type of uutType.
        /// </summary>
        public static UUTConfiguration GetDefaultUUTConfigurationFromDb(UUTType uutType)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                ctx.UUTConfigurations.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID && t.IsEnable && t.IsUserEnable && t.IsDelete == false).Load();

                string uutTypeString = uutType.UUTTypeID.ToString();
                // The setting row is matched by its Tag holding the type ID as text. Its Value,
                // when present, is compared with profile IDs below.
                SystemSet item = ctx.SystemSets.FirstOrDefault(t => t.ClientID == "" && t.Type == "IndustryStandardSettings" && t.SubType == "DefaultIndustryStandardID" && t.Tag == uutTypeString);

                UUTConfiguration config = null;
                if (ctx.UUTConfigurations.Local != null && ctx.UUTConfigurations.Local.Count > 0)
                {
                    config = ctx.UUTConfigurations.Local[0];
                    // The first match is kept unless the setting names one of the candidates by
                    // ID.
                    if (item != null)
                    {
                        foreach (var c in ctx.UUTConfigurations.Local)
                        {
                            if (c.ID.Equals(item.Value))
                            {
                                config = c;
                                break;
                            }
                        }
                    }
                }

                // Reloads the chosen profile through GetUUTProfile in the same context, so its
                // norms are loaded and it is fitted. systemSetValues is left null here.
                return config == null ? null : GetUUTProfile(config.ID, ctx);
            }
        }

        /// <summary>
        /// Loads one profile with its norms into ctx, initializes everything Local tracks, and
        /// returns the profile after localization and fitting. Unlike list reads, the result is not
        /// passed through FilterUUTConfiguration.
        /// </summary>
        public static UUTConfiguration GetUUTProfile(string profileID, Cal2Context ctx, IEnumerable<SystemSet> systemSetValues = null)
        {
            ctx.UUTConfigurations.Include(t => t.IndustryNorms).Where(t => t.ID.Equals(profileID)).Load();

            ObservableCollection<UUTConfiguration> colletion = ctx.UUTConfigurations.Local;
            if (colletion != null && colletion.Count > 0)
            {
                CalibrationItemHelper.Init(colletion);

                // Selecting by ID, rather than taking Local[0], means other configurations already
                // tracked by a shared context do not affect the result.
                var config = colletion.FirstOrDefault(t => t.ID.Equals(profileID));
                if (config == null) return config;

                SetResources(new List<UUTConfiguration>() { config });
                FittingUUTProfile(config, systemSetValues);

                return config;
            }

            return null;
        }

        #region Cache

        /// <summary>
        /// Returns false for IDs the cache lacks, such as disabled profiles or profiles removed by
        /// FilterUUTConfiguration. Reading the cache may load it first.
        /// </summary>
        public static bool TryGetUUTConfigurationFromCache(string uutConfigurationID, out UUTConfiguration uutConfiguration)
        {
            bool b = false;
            uutConfiguration = UUTConfigurationsCache.FirstOrDefault(c => c.ID == uutConfigurationID);
            if (uutConfiguration != null)
            {
                b = true;
            }

            return b;
        }

        /// <summary>
        /// Picks the default among enabled, user-enabled cached profiles of the type's class and
        /// type.
        /// </summary>
        public static bool TryGetDefaultUUTConfigurationFromCache(UUTType dutType, out UUTConfiguration defaultUUTConfiguration)
        {
            bool b = false;
            defaultUUTConfiguration = null;
            var configs = UUTConfigurationsCache.Where(c => c.UUTClassID == dutType.ClassID && c.UUTTypeID == dutType.UUTTypeID && c.IsEnable && c.IsUserEnable);
            // configs is a deferred query, so each Count() or First() scans the cache again.
            if (configs.Count() > 0)
            {
                defaultUUTConfiguration = configs.First();
                // The database is opened only when there is more than one candidate. A single
                // candidate is returned without reading the setting.
                if (configs.Count() > 1)
                {
                    string uutTypeString = dutType.UUTTypeID.ToString();
                    using (Cal2Context ctx = Cal2Context.CreateInstance(false))
                    {
                        SystemSet item = ctx.SystemSets.FirstOrDefault(t => t.ClientID == "" && t.Type == "IndustryStandardSettings" && t.SubType == "DefaultIndustryStandardID" && t.Tag == uutTypeString);
                        if (item != null)
                        {
                            // When the setting names a profile outside this set, the first match
                            // is kept.
                            defaultUUTConfiguration = configs.FirstOrDefault(c => c.ID == item.Value) ?? defaultUUTConfiguration;
                        }
                    }
                }

                b = true;
            }

            return b;
        }

        /// <summary>
        /// A null node returns every user-enabled cached profile. The filter used depends on the
        /// node's runtime type.
        /// </summary>
        public static ObservableCollection<UUTConfiguration> GetUserEnableProfiles(TreeViewNode uutTypeNode)
        {
            var profiles = UUTConfigurationsCache.Where(t => t.IsUserEnable);

            if (uutTypeNode != null)
            {
                if (uutTypeNode is UUTTypeTreeviewNode)
                {
                    // The node's DataContext must be of the matching type, because the as-cast
                    // result is used without a null check.
                    int? uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                    profiles = profiles.Where(t => t.UUTTypeID == uutTypeID);
                }
                else if (uutTypeNode is UUTClassificationsTreeviewNode)
                {
                    int? uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                    profiles = profiles.Where(t => t.UUTClassID == uutClassID);
                }
                else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                {
                    // The helper fills the list with the type IDs gathered from the group node,
                    // and profiles whose UUTTypeID is in that list are kept.
                    List<long> uutTypeIDList = new List<long>();
                    UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
                    profiles = profiles.Where(t => uutTypeIDList.Contains(t.UUTTypeID));
                }
            }

            // ToList materializes the query, so the collection below is a snapshot of the cache at
            // this point.
            profiles = profiles.OrderBy(t => t.CreateDate);
            var list = profiles.ToList();
            if (list != null)
            {
                // Localization and initialization run again on the shared cached instances, so
                // their Name and Description are updated in place.
                ObservableCollection<UUTConfiguration> collections = new ObservableCollection<UUTConfiguration>(FilterUUTConfiguration(list));

                SetResources(collections);
                CalibrationItemHelper.Init(collections);

                return collections;
            }
            else
            {
                return new ObservableCollection<UUTConfiguration>();
            }
        }

        /// <summary>
        /// Filters the cache without re-applying FilterUUTConfiguration, because SetCache already
        /// applied it to every cached profile.
        /// </summary>
        public static List<UUTConfiguration> GetUserEnableProfiles(UUTType uutType)
        {
            return UUTConfigurationsCache.Where(t => t.IsUserEnable && t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID).ToList();
        }

        /// <summary>
        /// AsQueryable runs over the in-memory cache. When isUserEnable is false, every cached
        /// profile of that class and type is returned.
        /// </summary>
        public static List<UUTConfiguration> GetDifferentialUUTProfile(UUTType uutType, bool isUserEnable = true)
        {
            var query = UUTConfigurationsCache.AsQueryable();
            if (isUserEnable)
                query = query.Where(t => t.IsUserEnable);
            return query.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID).ToList();
        }

        /// <summary>
        /// Unlike TryGetDefaultUUTConfigurationFromCache, the out value stays null unless the
        /// setting exists and names a profile in the returned list. There is no fallback to the
        /// first candidate.
        /// </summary>
        public static List<UUTConfiguration> GetDifferentialUUTProfile(UUTType uutType, bool isUserEnable, out UUTConfiguration defaultUUTConfiguration)
        {
            defaultUUTConfiguration = null;

            var query = UUTConfigurationsCache.AsQueryable();
            if (isUserEnable)
                query = query.Where(t => t.IsUserEnable);
            var configs = query.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID).ToList();

            if (configs != null)
            {
                string uutTypeString = uutType.UUTTypeID.ToString();
                using (Cal2Context ctx = Cal2Context.CreateInstance(false))
                {
                    // This lookup uses string.IsNullOrEmpty, so a setting row with a null ClientID
                    // also matches.
                    SystemSet item = ctx.SystemSets.FirstOrDefault(t => string.IsNullOrEmpty(t.ClientID) && t.Type == "IndustryStandardSettings" && t.SubType == "DefaultIndustryStandardID" && t.Tag == uutTypeString);
                    if (item != null)
                    {
                        defaultUUTConfiguration = configs.FirstOrDefault(t => t.ID == item.Value);
                    }
                }

                return configs;
            }

            return new List<UUTConfiguration>();
        }

        #endregion

        #region Old

        /// <summary>
        /// Tries the cache first. If the profile is not there, it reads from the database, which
        /// can also return disabled or filtered-out profiles.
        /// </summary>
        public static UUTConfiguration GetUUTProfile(string profileID)
        {
            UUTConfiguration config = null;
            if (!TryGetUUTConfigurationFromCache(profileID, out config))
            {
                using (Cal2Context ctx = Cal2Context.CreateInstance(false))
                {
                    config = GetUUTProfile(profileID, ctx);
                }
            }

            return config;
        }

        /// <summary>
        /// Tries the cache default first and falls back to the database query only when the cache
        /// has no candidate.
        /// </summary>
        public static UUTConfiguration GetDefaultUUTProfile(UUTType uutType)
        {
            UUTConfiguration config;
            if (!TryGetDefaultUUTConfigurationFromCache(uutType, out config))
            {
                return GetDefaultUUTConfigurationFromDb(uutType);
            }
            return config;
        }

        #endregion

        /// <summary>
        /// Overwrites Name and Description in place with the text LanguageHelper returns for the
        /// profile's resource keys.
        /// </summary>
        public static void SetResources(ICollection<UUTConfiguration> uutProfileList)
        {
            if (uutProfileList == null) return;

            foreach (UUTConfiguration config in uutProfileList)
            {
                string name = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(config.ResxName);
                // An empty lookup result leaves the stored value, so calling this again on an
                // already localized profile changes nothing.
                if (!string.IsNullOrEmpty(name)) config.Name = name;

                string description = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(config.ResxDescription);
                if (!string.IsNullOrEmpty(description)) config.Description = description;
            }
        }

        /// <summary>
        /// Returns a new list of the profiles that pass every check. A null input gives an empty
        /// list.
        /// </summary>
        public static IEnumerable<UUTConfiguration> FilterUUTConfiguration(IEnumerable<UUTConfiguration> configs)
        {
            List<UUTConfiguration> list = new List<UUTConfiguration>();

            if (configs != null)
            {
                foreach (var item in configs)
                {
                    // When either product check passes, repeatability and uncertainty
                    // configurations are left out.
                    if (Cal2.Wpf.ModuleBase.ACalProductInfo.SoftLicense.IsContainSoftwareVersion(Cal2.Wpf.ModuleBase.ACalProductInfo.SoftwareVersion, Dongles.Client.Interfaces.WelteNixwareVersion.Normal) || Cal2.Wpf.ModuleBase.ACalProductInfo.Company == CompanyName.XMAS)
                        if (UUTConfigurationIDManager.IsRepeatabilityConfiguration(item.ID) || UUTConfigurationIDManager.IsUncertaintyConfiguration(item.ID))
                            continue;

                    // Profiles whose classification or type resolves to null are always dropped.
                    if (item.CurrentUUTClassification == null || item.CurrentUUTType == null)
                        continue;

                    // Each product flag that is off excludes the configurations that
                    // IsMetConfiguration matches for the value paired with that flag.
                    if (!Cal2.Wpf.ModuleBase.ACalProductInfo.IsPressureMet)
                    {
                        if (UUTConfigurationIDManager.IsMetConfiguration(100, item.ID))
                            continue;
                    }

                    if (!Cal2.Wpf.ModuleBase.ACalProductInfo.IsTemperatureMet)
                    {
                        if (UUTConfigurationIDManager.IsMetConfiguration(200, item.ID))
                            continue;
                    }

                    if (!Cal2.Wpf.ModuleBase.ACalProductInfo.IsHumidityMet)
                    {
                        if (UUTConfigurationIDManager.IsMetConfiguration(600, item.ID))
                            continue;
                    }

                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// Completes a loaded profile: it localizes its norms, attaches matching definitions from
        /// the other caches, orders the norms and loads calibration-item settings. Reading those
        /// caches may trigger their own loads.
        /// </summary>
        private static void FittingUUTProfile(UUTConfiguration config, IEnumerable<SystemSet> systemSetValues = null)
        {
            if (config.IndustryNorms != null)
            {
                foreach (var norm in config.IndustryNorms)
                {
                    string code = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(norm.ResxCode);
                    if (!string.IsNullOrEmpty(code)) norm.Code = code;

                    string name = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(norm.ResxName);
                    if (!string.IsNullOrEmpty(name)) norm.Name = name;

                    string issuer = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(norm.ResxIssuer);
                    if (!string.IsNullOrEmpty(issuer)) norm.Issuer = issuer;
                }
            }

            // The definition is attached only when a cached definition's ProgramID equals
            // TestProgramID; otherwise the property is left as it was.
            var tp = TestProgramDefiniationDAO.TestProgramDefinitionsCache.Where(t => t.ProgramID.Equals(config.TestProgramID)).FirstOrDefault();
            if (tp != null)
            {
                TestProgramDefiniationDAO.SetResources(new TestProgramDefinition[] { tp });
                config.TestProgramDefinition = tp;
            }

            // Data processor definitions are also matched on their ProgramID, here against
            // DataProcessorID.
            var dp = DataProcessorDefinitionDAO.DataProcessorDefinitionsCache.Where(t => t.ProgramID.Equals(config.DataProcessorID)).FirstOrDefault();
            if (dp != null)
            {
                DataProcessorDefinitionDAO.SetResources(new DataProcessorDefinition[] { dp });
                config.DataProcessorDefinition = dp;
            }

            // The norms are ordered after localization, so any ordering by localized text sees the
            // final values.
            Cal2.Core.Services.SequencingService.SetCollectionSequence<IndustryNorm>(config.IndustryNorms);
            // Runs last, wrapping the single profile in a collection. When systemSetValues is
            // null, the setting values are left for GlobalParamDAO to obtain.
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { config }, systemSetValues);
        }
    }
}
