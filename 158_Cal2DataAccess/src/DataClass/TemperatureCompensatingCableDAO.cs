/*
 * Loads, saves and deletes temperature compensating cable records, and each call opens and
 * disposes its own Cal2Context, so no context is shared between calls. The list loaders pull rows
 * into the context's local view. They then pass that view through SetResources, which attaches the
 * sub type resolved by UUTTypeHelper before the collection is returned. Save chooses between
 * insert and update by whether the cable already has an ID.
 */
namespace Cal2.DataAccess.DataClass
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cal2.Core;
    using Cal2.DomainModel.Temperatures;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using System.Data.Entity;

    public class TemperatureCompensatingCableDAO
    {
        public static ObservableCollection<TemperatureCompensatingCable> GetData()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Load fills TemperatureCompensatingCables.Local with the queried rows. The
                // collection returned is that tracked local set, not a separate query result.
                context.TemperatureCompensatingCables.OrderBy(t => t.CreateDate).Load();
                SetResources(context.TemperatureCompensatingCables.Local);
                return context.TemperatureCompensatingCables.Local;
            }
        }

        public static ObservableCollection<TemperatureCompensatingCable> GetData(int subTypeID)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Same as the parameterless GetData, except that only rows whose SubTypeID equals
                // subTypeID are loaded into Local.
                context.TemperatureCompensatingCables.Where(t => t.SubTypeID == subTypeID).OrderBy(t => t.CreateDate).Load();
                SetResources(context.TemperatureCompensatingCables.Local);
                return context.TemperatureCompensatingCables.Local;
            }
        }

        public static TemperatureCompensatingCable GetDataByLevelID(string id)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Returns null when no cable has this ID. SetResources is not applied here, so
                // SubType and SubTypeText are left unset.
                TemperatureCompensatingCable cable = context.TemperatureCompensatingCables.FirstOrDefault(t => t.ID == id);
                return cable;
            }
        }

        public static TemperatureCompensatingCable GetDataByLevelID(Guid ID)
        {
            // Guid.ToString gives lowercase hex, and only the hyphens are stripped, so the string
            // lookup receives 32 lowercase hex digits.
            string id = ID.ToString().Replace("-", string.Empty);
            return GetDataByLevelID(id);
        }

        public static bool Save(TemperatureCompensatingCable cable)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // An empty ID marks a new cable, which gets a fresh Cal2Guid ID and is added. Any
                // other ID updates the row with that ID. The method returns true only if
                // SaveChanges wrote at least one row.
                if (string.IsNullOrEmpty(cable.ID))
                {
                    cable.ID = Cal2Guid.NewGuid();
                    context.TemperatureCompensatingCables.Add(cable);
                }
                else
                {
                    context.Update(cable.ID, cable);
                }

                return context.SaveChanges() > 0;
            }
        }

        public static bool Delete(string id)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                TemperatureCompensatingCable cable = context.TemperatureCompensatingCables.FirstOrDefault(t => t.ID.Equals(id));
                // An unknown ID returns false without writing anything.
                if (cable == null)
                {
                    return false;
                }

                context.TemperatureCompensatingCables.Remove(cable);
                return context.SaveChanges() > 0;
            }
        }

        public static void SetResources(ICollection<TemperatureCompensatingCable> cableList)
        {
            if (cableList == null)
            {
                return;
            }

            foreach (TemperatureCompensatingCable cable in cableList)
            {
                // SubTypeText is overwritten only when a sub type is found for SubTypeID;
                // otherwise it keeps its previous value.
                cable.SubType = UUTTypeHelper.GetUUTSubType(cable.SubTypeID);
                if (cable.SubType != null)
                {
                    cable.SubTypeText = cable.SubType.DefaultName;
                }
            }
        }
    }
}
