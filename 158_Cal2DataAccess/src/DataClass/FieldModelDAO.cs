/*
 * Reads, saves and deletes FieldModel records, and each call opens its own Cal2Context and
 * disposes it before returning. Every read loads the matching rows into the context's Local view
 * and passes them through SetResources, which puts in localized names and fills empty preset
 * configuration. RemoveUninterestedData then copies them into a new ObservableCollection. The
 * readers never call SaveChanges, so what SetResources changes reaches the database only if a
 * caller later passes the model to Save.
 */
namespace Cal2.DataAccess.DataClass
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data.Entity;
    using System.Linq;
    using Cal2.Core;
    using Cal2.DomainModel.PresetData;
    using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;

    /// <summary>
    /// Filed Test FieldModelDAO
    /// </summary>
    public class FieldModelDAO
    {
        /// <summary>
        /// Get All Data
        /// </summary>
        /// <returns>If find data return List</returns>
        public static ObservableCollection<FieldModel> GetData()
        {
            // The context is disposed when the method returns, so the returned models are no
            // longer tracked by it.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Load only fills the Local view; the rows are then read from Local rather than by
                // running the query again.
                context.FieldModels.OrderByDescending(t => t.CreateDate).Load();
                // SetResources changes the tracked entities in place before they are copied out.
                SetResources(context.FieldModels.Local);
                return RemoveUninterestedData(context.FieldModels.Local);
            }   
        }

        /// <summary>
        /// Get System Preset Data
        /// </summary>
        /// <returns>If find data return List</returns>
        public static ObservableCollection<FieldModel> GetSystemPresetData()
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Only preset rows (IsCustom false) are loaded, newest CreateDate first.
                context.FieldModels.Where(t => !t.IsCustom).OrderByDescending(t => t.CreateDate).Load();
                SetResources(context.FieldModels.Local);
                return RemoveUninterestedData(context.FieldModels.Local);
            }
        }

        /// <summary>
        /// Get Data By Id
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>If find data return List</returns>
        public static FieldModel GetDataByID(string id)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Loading by ID puts at most the matching row(s) into Local, so list[0] below is
                // that row.
                context.FieldModels.Where(t => t.ID == id).Load();
                SetResources(context.FieldModels.Local);
                var list = RemoveUninterestedData(context.FieldModels.Local);
                // An unknown ID leaves Local empty, so the method falls through to null.
                if (list != null && list.Count > 0)
                {
                    return list[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Save Data
        /// </summary>
        /// <param name="fieldModel">data</param>
        /// <returns>true or false</returns>
        public static bool Save(FieldModel fieldModel)
        {
            // SetCalibrationSetting runs before the ID check, so the model is prepared for both
            // the insert and the update path.
            if (fieldModel != null)
                fieldModel.SetCalibrationSetting();

            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // An empty or null ID marks a new record: it gets a fresh Cal2Guid and is added
                // rather than updated.
                if (string.IsNullOrEmpty(fieldModel.ID))
                {
                    fieldModel.ID = Cal2Guid.NewGuid();
                    context.FieldModels.Add(fieldModel);
                }
                else
                {
                    // The existing row is addressed by the model's own ID.
                    context.Update<FieldModel>(fieldModel.ID, fieldModel);
                }

                // True only when at least one row was written.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>ture or false</returns>
        public static bool Delete(string id)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // A missing ID yields false, and no message is shown.
                var temp = context.FieldModels.FirstOrDefault(t => t.ID.Equals(id));
                if (temp == null)
                {
                    return false;
                }

                // Preset rows (IsCustom false) can only be deleted in developer debug mode;
                // otherwise a localized error is shown and nothing is removed.
                if (!ACalProductInfo.IsDeveloperDebugMode  && !temp.IsCustom)              
                {
                    ACalMessageBox.ShowResxError("LANG_MODULESETTINGS_FIELDTEST_TESTPOINT_CANTDELETE");
                    return false;                
                }

                context.FieldModels.Remove(temp);
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Set Resources 
        /// </summary>
        /// <param name="fieldModelList">fieldModelList</param>
        public static void SetResources(ICollection<FieldModel> fieldModelList)
        {
            // A null list is ignored, so callers may pass a collection that has not been loaded.
            if (fieldModelList == null)
                return;

            foreach (FieldModel fieldModel in fieldModelList)
            {
                // The localized string replaces Name only when the lookup returns text, so a
                // missing resource keeps the stored name.
                if (!string.IsNullOrEmpty(fieldModel.ResxName))
                {
                    string resxValue = LanguageHelper.Instance.GetString(fieldModel.ResxName);
                    if (!string.IsNullOrEmpty(resxValue))
                        fieldModel.Name = resxValue;
                }

                // Custom models always keep their stored configuration; only presets are checked
                // for missing data.
                if (!fieldModel.IsCustom)
                {   
                    // PresetData only fills FieldModelConfigData when the stored data is empty,
                    // so the latest FieldModelConfigData saved in the database is kept.
                    if (string.IsNullOrEmpty(fieldModel.FieldModelConfigData))
                    {
                        // Get the field model configuration data
                        FieldModelConfig fieldModelConfig = TempFieldModelPresetData.GetPresetData(fieldModel.ID);
                        // A preset ID with no preset configuration leaves FieldModelConfigData
                        // empty.
                        if (fieldModelConfig != null)
                        {
                            // Transfer Serialize for be allowed
                            fieldModel.FieldModelConfigData = fieldModel.GetSerializeString(fieldModelConfig);
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Remove Uninterested Data
        /// </summary>
        /// <param name="fieldModelList">original list</param>
        /// <returns>new list</returns>
        public static ObservableCollection<FieldModel> RemoveUninterestedData(ICollection<FieldModel> fieldModelList)
        {
            // The copy has the same items in the same order; nothing is filtered, and later
            // changes to the source collection do not change it.
            ObservableCollection<FieldModel> newFieldModelList = new ObservableCollection<FieldModel>(fieldModelList);
            return newFieldModelList;
        }
    }
}
