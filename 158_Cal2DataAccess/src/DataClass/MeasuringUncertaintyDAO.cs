/*
 * Reads, saves and deletes MeasuringUncertainty rows, with each public method opening its own
 * Cal2Context and disposing it before it returns. Read methods load matching rows into the
 * context's Local collection. They pass it through SetResources, which swaps in localized names
 * and fills empty ProfileData from temperature preset data, and then return the entities. Save and
 * Delete report success only when SaveChanges writes at least one entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.PresetData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Measuring uncertainty data access class (<see cref="MeasuringUncertainty"/>).
    /// </summary>
    public class MeasuringUncertaintyDAO
    {
        #region Uncertainty interface functions

        /// <summary>
        /// Returns every row ordered by UUT class, then UUT type, then newest CreateDate first. An
        /// empty table gives an empty collection rather than null.
        /// </summary>
        public static ObservableCollection<MeasuringUncertainty> GetData()
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                dbContext.MeasuringUncertainties.OrderBy(t => t.UUTClassID).ThenBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate).Load();
                // SetResources changes the entities only in memory, and nothing here calls
                // SaveChanges, so localized names and filled ProfileData are not written back.
                SetResources(dbContext.MeasuringUncertainties.Local);
                return dbContext.MeasuringUncertainties.Local;
            }
        }

        /// <summary>
        /// Returns the row whose ID equals id with CurrentUUTConfiguration attached, or null when
        /// no row matches.
        /// </summary>
        public static MeasuringUncertainty GetMeasuringUncertainty(string id)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                dbContext.MeasuringUncertainties.Where(t => t.ID == id).Load();
                SetResources(dbContext.MeasuringUncertainties.Local);

                if(dbContext.MeasuringUncertainties.Local != null && dbContext.MeasuringUncertainties.Local.Count > 0)
                {
                    var uncertainty = dbContext.MeasuringUncertainties.Local[0];
                    // Filled by a separate query on UUTConfigurationID, and stays null if no
                    // configuration has that ID.
                    uncertainty.CurrentUUTConfiguration = dbContext.UUTConfigurations.FirstOrDefault(t => t.ID == uncertainty.UUTConfigurationID);
                    return uncertainty;
                }
            }

            return null;
        }

        /// <summary>
        /// Every returned row shares the one CurrentUUTConfiguration object fetched below. Unlike
        /// GetData, no match gives null rather than an empty collection.
        /// </summary>
        public static ObservableCollection<MeasuringUncertainty> GetMeasuringUncertaintys(string uutConfigurationID)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                dbContext.MeasuringUncertainties.Where(t => t.UUTConfigurationID == uutConfigurationID).Load();
                SetResources(dbContext.MeasuringUncertainties.Local);

                if (dbContext.MeasuringUncertainties.Local != null && dbContext.MeasuringUncertainties.Local.Count > 0)
                {
                    var localItems = dbContext.MeasuringUncertainties.Local;
                    var uutConfiguration = dbContext.UUTConfigurations.FirstOrDefault(t => t.ID == uutConfigurationID);

                    foreach (MeasuringUncertainty item in localItems)
                    {
                        item.CurrentUUTConfiguration = uutConfiguration;
                    }

                    return localItems;
                }
            }

            return null;
        }

        /// <summary>
        /// Inserts when ID is null or empty and writes the new GUID back into the caller's object.
        /// Otherwise it passes the object to the context's Update by its ID.
        /// </summary>
        public static bool Save(MeasuringUncertainty uncertainty)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                if (string.IsNullOrEmpty(uncertainty.ID))
                {
                    uncertainty.ID = Cal2.Core.Cal2Guid.NewGuid();
                    dbContext.MeasuringUncertainties.Add(uncertainty);
                }
                else
                {
                    dbContext.Update(uncertainty.ID, uncertainty);
                }

                // True only when SaveChanges reports at least one written entry.
                return dbContext.SaveChanges() > 0;
            }
        }

        public static bool Delete(string id)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                MeasuringUncertainty config;

                config = dbContext.MeasuringUncertainties.FirstOrDefault(t => t.ID.Equals(id));

                // No row with this ID means false, with nothing saved.
                if (config == null)
                {
                    return false;
                }

                dbContext.MeasuringUncertainties.Remove(config);
                return dbContext.SaveChanges() > 0;
            }
        }

        public static void SetResources(ICollection<MeasuringUncertainty> uncertaintyList)
        {
            if(uncertaintyList == null)
            {
                return;
            }

            foreach (var item in uncertaintyList)
            {
                // Name is replaced only when both ResxName and its lookup result are non-empty, so
                // a missing translation keeps the stored name.
                if(!string.IsNullOrEmpty(item.ResxName))
                {
                    var str = LanguageHelper.Instance.GetString(item.ResxName);
                    if (!string.IsNullOrEmpty(str))
                        item.Name = str;
                }

                // Null or zero-length ProfileData is filled from preset settings looked up by the
                // row's ID and serialized to a buffer. If no preset exists for that ID, the field
                // stays empty.
                if(item.ProfileData == null || item.ProfileData.Length == 0)
                {
                    var settingsObj = TemperatureMeasuringUncertaintyPresetData.GetPresetData(item.ID);
                    if(settingsObj != null)
                    {
                        item.ProfileData = item.GetSerializeBuffer(settingsObj);
                    }
                }
            }
        }

        #endregion
    }
}
