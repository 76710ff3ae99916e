/*
 * Reads and writes temperature calibration levels for UUT types, each call on its own Cal2Context.
 * The list readers skip rows flagged IsDelete and fill any missing ToleranceData from preset data
 * through SetResources. They then use RemoveUninterestedData to drop levels whose CurrentUUTType
 * is null, returning a new collection rather than the context's local view. Save and Delete also
 * enforce user-facing rules: on a name conflict, or on an attempt to delete a non-custom level,
 * they show a resource-keyed error box and return false.
 */
namespace Cal2.DataAccess.DataClass
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cal2.Core;
    using Cal2.DomainModel.PresetData;
    using Cal2.DomainModel.Temperatures;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using System.Data.Entity;

    public class TemperatureUUTCalibrationLevelDAO
    {
        public static ObservableCollection<TemperatureUUTCalibrationLevel> GetData()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                context.TemperatureUUTCalibrationLevels.Where(t => t.IsDelete == false).OrderBy(t => t.CreateDate).OrderBy(t => t.UUTTypeID).Load();
                SetResources(context.TemperatureUUTCalibrationLevels.Local);
                return RemoveUninterestedData(context.TemperatureUUTCalibrationLevels.Local);
            }
        }

        public static ObservableCollection<TemperatureUUTCalibrationLevel> GetData(UUTType uutType, UUTType subUUTType)
        {
            // A null uutType returns an empty collection without opening a context. A null
            // subUUTType skips the sub type filter.
            if (uutType == null)
                return new ObservableCollection<TemperatureUUTCalibrationLevel>();
            using (var context = Cal2Context.CreateInstance())
            {
                var query = context.TemperatureUUTCalibrationLevels.Where(t => t.IsDelete == false && t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);
                if (subUUTType != null)
                {
                    var typeID = subUUTType.UUTTypeID.ToString();
                    // Keeps levels whose SubTypeIDList contains the sub type's UUTTypeID in text
                    // form; for example, UUTTypeID 5 is searched for as "5".
                    query = query.Where(t => t.SubTypeIDList.Contains(typeID));
                }
                query = query.OrderBy(t => t.CreateDate);
                query.Load();
                SetResources(context.TemperatureUUTCalibrationLevels.Local);
                return RemoveUninterestedData(context.TemperatureUUTCalibrationLevels.Local);
            }
        }

        public static ObservableCollection<TemperatureUUTCalibrationLevel> GetEnableData(UUTType uutType, UUTType subUUTType)
        {
            var allLevel = GetData(uutType, subUUTType);
            // Built on GetData, so the IsDelete and CurrentUUTType filters apply before IsEnable
            // is checked.
            return new ObservableCollection<TemperatureUUTCalibrationLevel>(allLevel.Where(t => t.IsEnable));
        }
        public static TemperatureUUTCalibrationLevel GetDataByLevelID(string levelID)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Unlike the list readers, this lookup does not skip IsDelete rows or drop levels
                // without a CurrentUUTType. Local holds only the rows loaded by this fresh
                // context, so FirstOrDefault gives the match or null.
                context.TemperatureUUTCalibrationLevels.Where(t => t.LevelID == levelID).Load();
                SetResources(context.TemperatureUUTCalibrationLevels.Local);

                return context.TemperatureUUTCalibrationLevels.Local.FirstOrDefault();
            }
        }

        public static TemperatureUUTCalibrationLevel GetDataByLevelID(Guid ID)
        {
            // Produces the uppercase 32-digit hex form without hyphens; the cable DAO's Guid
            // lookup keeps Guid.ToString's lowercase.
            string id = ID.ToString().Replace("-", string.Empty).ToUpper();
            return GetDataByLevelID(id);
        }

        public static bool IsExistedLevelName(UUTType uutType, string name)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // The name check is scoped to the UUT class and type, and it also counts rows
                // flagged IsDelete.
                return context.TemperatureUUTCalibrationLevels.Count(t => t.LevelName.Equals(name) && t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID) > 0;
            }
        }

        public static bool Save(TemperatureUUTCalibrationLevel level)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                if (string.IsNullOrEmpty(level.LevelID))
                {
                    level.LevelID = Cal2Guid.NewGuid();
                    // A new level conflicts when its class, type, SubTypeIDList and LevelName all
                    // match an existing row, deleted or not. The LevelID has already been assigned
                    // by this point.
                    int count = context.TemperatureUUTCalibrationLevels.Count(t => t.UUTClassID == level.UUTClassID && t.UUTTypeID == level.UUTTypeID && 
                        t.SubTypeIDList == level.SubTypeIDList && t.LevelName == level.LevelName);
                    if (count > 0)
                    {
                        ACalMessageBox.ShowResxError("LANG_MODULESETTINGS_LEVEL_NAME_CONFLICT");
                        return false;
                    }
                    context.TemperatureUUTCalibrationLevels.Add(level);
                }
                else
                {
                    // Existing levels are updated without any name conflict check.
                    context.Update(level.LevelID, level);
                }

                return context.SaveChanges() > 0;
            }
        }

        public static bool Delete(string levelID)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                TemperatureUUTCalibrationLevel level = context.TemperatureUUTCalibrationLevels.FirstOrDefault(t => t.LevelID.Equals(levelID));
                if (level == null)
                {
                    return false;
                }

                // Outside developer debug mode, only custom levels can be deleted. The row is
                // physically removed, not flagged IsDelete.
                if (!ACalProductInfo.IsDeveloperDebugMode && !level.IsCustom)
                {
                    ACalMessageBox.ShowResxError("LANG_MODULESETTINGS_TLEVEL_DELETESYSTEMLEVEL_PROMPT");
                    return false;
                }

                context.TemperatureUUTCalibrationLevels.Remove(level);
                return context.SaveChanges() > 0;
            }
        }

        public static void SetResources(ICollection<TemperatureUUTCalibrationLevel> levelList)
        {
            if (levelList == null)
            {
                return;
            }

            foreach (TemperatureUUTCalibrationLevel level in levelList)
            {
                SetResources(level);
            }
        }

        public static void SetResources(TemperatureUUTCalibrationLevel level)
        {
            // Preset tolerances are written only when ToleranceData is empty, so a stored value is
            // never overwritten. A null level or a null preset result leaves it unchanged.
            if (level != null && string.IsNullOrEmpty(level.ToleranceData))
            {
                var result = TemperatureUUTCalibrationLevelPresetData.GetPresetData(level.LevelID);
                if (result != null)
                {
                    level.ToleranceData = level.GetSerializeString(result);
                }
            }
        }

        public static ObservableCollection<TemperatureUUTCalibrationLevel> RemoveUninterestedData(ICollection<TemperatureUUTCalibrationLevel> levelList)
        {
            // Null input gives an empty collection.
            ObservableCollection<TemperatureUUTCalibrationLevel> moduleList = new ObservableCollection<TemperatureUUTCalibrationLevel>();
            if (levelList != null)
            {
                foreach (TemperatureUUTCalibrationLevel level in levelList)
                {
                    if (level.CurrentUUTType != null)
                    {
                        moduleList.Add(level);
                    }
                }
            }

            return moduleList;
        }
    }
}
