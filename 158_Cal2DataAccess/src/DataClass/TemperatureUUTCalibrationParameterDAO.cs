using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.PresetData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.CommonResx;
using Cal2.DomainModel;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Temperature UUT calibration parameter data access class (<see cref="TemperatureUUTCalibrationParameter"/>).
    /// </summary>
    public class TemperatureUUTCalibrationParameterDAO
    {
        #region Parameter interface functions

        /// <summary>
        /// Get all the temperature calibration parameter informations.
        /// </summary>
        /// <returns>Temperature parameter collection</returns>
        public static ObservableCollection<TemperatureUUTCalibrationParameter> GetData()
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                // Same order as the other queries: class, type, then newest first.
                dbContext.TemperatureUUTCalibrationParameters.OrderBy(t => t.UUTClassID).ThenBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate).Load();
                // Saved parameter data is restored from the default profile before localization;
                // SetResources then fills defaults that are still empty.
                SetSystemProfileData(dbContext.TemperatureUUTCalibrationParameters.Local);
                SetResources(dbContext.TemperatureUUTCalibrationParameters.Local);
                // The result is a new collection, not the context's Local set, so adding to or
                // removing from it does not change what is tracked.
                return RemoveUninterestedData(dbContext.TemperatureUUTCalibrationParameters.Local);
            }
        }

        /// <summary>
        /// Get all the system-defined temperature calibration parameter informations.
        /// </summary>
        /// <returns>System-defined temperature parameter collection</returns>
        public static ObservableCollection<TemperatureUUTCalibrationParameter> GetSystemPresetData()
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                dbContext.TemperatureUUTCalibrationParameters.Where(t => !t.IsCustom).OrderBy(t => t.UUTClassID).ThenBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate).Load();
                SetSystemProfileData(dbContext.TemperatureUUTCalibrationParameters.Local);
                SetResources(dbContext.TemperatureUUTCalibrationParameters.Local);
                return RemoveUninterestedData(dbContext.TemperatureUUTCalibrationParameters.Local);
            }
        }

        /// <summary>
        /// Get the temperature calibration parameter informations for the specified UUT type.
        /// </summary>
        /// <param name="uutType">The specified UUT type</param>
        /// <returns>Temperature parameter collection</returns>
        public static ObservableCollection<TemperatureUUTCalibrationParameter> GetData(UUTType uutType)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                // Throws if uutType is null, because its fields are read while the query is built.
                dbContext.TemperatureUUTCalibrationParameters.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID).OrderBy(t => t.UUTClassID).ThenBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate).Load();
                SetSystemProfileData(dbContext.TemperatureUUTCalibrationParameters.Local);
                SetResources(dbContext.TemperatureUUTCalibrationParameters.Local);
                return RemoveUninterestedData(dbContext.TemperatureUUTCalibrationParameters.Local);
            }
        }

        /// <summary>
        /// Get the temperature calibration parameter informations for the specified UUT type and UUT configuration.
        /// </summary>
        /// <param name="uutType">The specified UUT type</param>
        /// <param name="uutConfiguration">The specified UUT configuration</param>
        /// <returns>Temperature parameter collection</returns>
        public static ObservableCollection<TemperatureUUTCalibrationParameter> GetData(UUTType uutType, UUTConfiguration uutConfiguration)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                // A null uutConfiguration widens the query to every configuration of this UUT
                // type.
                var parameters = dbContext.TemperatureUUTCalibrationParameters.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);
                if (uutConfiguration != null)
                    parameters = parameters.Where(t => t.UUTConfigurationID == uutConfiguration.ID);

                parameters = parameters.OrderBy(t => t.UUTClassID).ThenBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate);
                parameters.Load();
                // Local holds only what this context loaded, so it matches the filtered query.
                SetSystemProfileData(dbContext.TemperatureUUTCalibrationParameters.Local);
                SetResources(dbContext.TemperatureUUTCalibrationParameters.Local);
                return RemoveUninterestedData(dbContext.TemperatureUUTCalibrationParameters.Local);
            }
        }

        /// <summary>
        /// Get the temperature parameter information
        /// </summary>
        /// <param name="parameterID">The specified temperature parameter ID</param>
        /// <returns>Specified temperature parameter</returns>
        public static TemperatureUUTCalibrationParameter GetDataByParameterID(string parameterID)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                dbContext.TemperatureUUTCalibrationParameters.Where(t => t.ParameterID == parameterID).Load();
                SetSystemProfileData(dbContext.TemperatureUUTCalibrationParameters.Local);
                SetResources(dbContext.TemperatureUUTCalibrationParameters.Local);
                // The first entry that survives the edition filter is returned; a parameter hidden
                // by that filter comes back as null, just as a missing one does.
                var list = RemoveUninterestedData(dbContext.TemperatureUUTCalibrationParameters.Local);

                if (list != null && list.Count > 0)
                {
                    return list[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Save the temperature calibration parameter informations to database
        /// </summary>
        /// <param name="parameter">Temperature parameter object to be saved</param>
        /// <returns>True —— save successfully
        /// False —— save fail</returns>
        public static bool Save(TemperatureUUTCalibrationParameter parameter)
        {
            // An empty ParameterID marks a new record: it gets a fresh ID and is inserted;
            // otherwise the row with that ID is updated.
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                if (string.IsNullOrEmpty(parameter.ParameterID))
                {
                    parameter.ParameterID = Cal2.Core.Cal2Guid.NewGuid();
                    dbContext.TemperatureUUTCalibrationParameters.Add(parameter);
                }
                else
                {
                    dbContext.Update(parameter.ParameterID, parameter);
                }

                //when the item is 'IsDefault', unset the 'IsDefault' property
                //of the other default items
                if(parameter.IsDefault)
                {
                    // Defaults are matched on class, type, configuration and grade; only the saved
                    // entry itself, by ParameterID, keeps its flag.
                    var list = dbContext.TemperatureUUTCalibrationParameters.Where(t => t.UUTClassID == parameter.UUTClassID && t.UUTTypeID == parameter.UUTTypeID && t.UUTConfigurationID == parameter.UUTConfigurationID && t.UUTGradeID == parameter.UUTGradeID && t.IsDefault && t.ParameterID != parameter.ParameterID).ToList();

                    //check customize type
                    list = list.Where(t => t.SubTypeIDList == parameter.SubTypeIDList).ToList();

                    if(list.Count > 0)
                    {
                        foreach(var tmp in list)
                        {
                            tmp.IsDefault = false;
                            dbContext.Update(tmp.ParameterID, tmp);
                        }
                    }
                }

                // The saved parameter and the cleared defaults go out in one SaveChanges call, so
                // they are written together or not at all.
                return dbContext.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Delete an temperature parameter.
        /// </summary>
        /// <param name="parameterID">The specified temperature parameter ID.</param>
        /// <returns>True —— delete successfully
        /// False —— delete fail</returns>
        public static bool Delete(string parameterID)
        {
            using (Cal2Context dbContext = Cal2Context.CreateInstance())
            {
                TemperatureUUTCalibrationParameter parameter;

                parameter = dbContext.TemperatureUUTCalibrationParameters.FirstOrDefault(t => t.ParameterID.Equals(parameterID));

                if (parameter == null)
                {
                    return false;
                }

                // System parameters (IsCustom false) can only be deleted in developer debug mode;
                // otherwise the user sees an error and false is returned.
                if (!ACalProductInfo.IsDeveloperDebugMode && !parameter.IsCustom)
                {
                    ACalMessageBox.ShowResxError("LANG_MODULESETTINGS_TPARAMETER_DELETESYSTEMPARAMETER_PROMPT");
                    return false;
                }
                else
                {
                    dbContext.TemperatureUUTCalibrationParameters.Remove(parameter);
                    return dbContext.SaveChanges() > 0;
                }
            }
        }

        /// <summary>
        /// Set the temperature parameter names' text in the need localization.
        /// </summary>
        /// <param name="parameterList">Temperature parameter list</param>
        public static void SetResources(ICollection<TemperatureUUTCalibrationParameter> parameterList)
        {
            if(parameterList == null)
            {
                return;
            }

            foreach (var item in parameterList)
            {
                // The localized name replaces the stored Name only when the resource key resolves
                // to non-empty text.
                if (!string.IsNullOrEmpty(item.ResxName))
                {
                    var str = LanguageHelper.Instance.GetString(item.ResxName);
                    if (!string.IsNullOrEmpty(str))
                        item.Name = str;
                }

                //Load blank system preset data
                if (!item.IsCustom)
                {
                    // A system parameter with an empty default profile gets one built from presets
                    // keyed by ParameterID; no preset leaves it empty.
                    if(string.IsNullOrEmpty(item.DefaultProfileData))
                    {
                        var settingsValues = TemperatureUUTCalibrationParameterPresetData.GetPresetData(item.ParameterID);
                        if (settingsValues != null)
                        {
                            item.DefaultProfileData = item.GetSerializeString(settingsValues);
                        }
                    }

                    //Restore data
                    if(string.IsNullOrEmpty(item.ParameterData))
                    {
                        // ParameterData is copied from the default even when that default is still
                        // empty.
                        item.ParameterData = item.DefaultProfileData;
                    }
                }

            }
        }

        /// <summary>
        /// Copies DefaultProfileData into empty or whitespace-only ParameterData for system
        /// parameters. Unlike SetResources, it also treats whitespace as empty and copies only a
        /// non-blank default.
        /// </summary>
        public static void SetSystemProfileData(ICollection<TemperatureUUTCalibrationParameter> parameterList)
        {
            if (parameterList == null)
            {
                return;
            }

            foreach (var item in parameterList)
            {
                //Restore system preset data
                if (!item.IsCustom && string.IsNullOrWhiteSpace(item.ParameterData) && !string.IsNullOrWhiteSpace(item.DefaultProfileData))
                {
                    item.ParameterData = item.DefaultProfileData;
                }
            }
        }

        /// <summary>
        /// Remove the parameters that are not used in the current system.
        /// </summary>
        /// <param name="parameterList">Temperature parameter list.</param>
        /// <returns>Temperature parameter list.</returns>
        public static ObservableCollection<TemperatureUUTCalibrationParameter> RemoveUninterestedData(ICollection<TemperatureUUTCalibrationParameter> parameterList)
        {
            // Always returns a collection, empty when the input is null or when every item is
            // filtered out.
            var paramObs = new ObservableCollection<TemperatureUUTCalibrationParameter>();

            if (parameterList != null)
            {
                foreach (var item in parameterList)
                {
                    // Items whose CurrentUUTType is null are dropped.
                    if (item.CurrentUUTType == null)
                    {
                        continue;
                    }

                    //Repeatability and uncertainty configurations are left out for the AP version and for this company
                    if ((ACalProductInfo.SoftLicense.IsContainSoftwareVersion(ACalProductInfo.SoftwareVersion, Dongles.Client.Interfaces.WelteNixwareVersion.AP) ||
                        ACalProductInfo.Company == Cal2.Wpf.ModuleBase.CompanyName.BRIBETOR) && 
                        (UUTConfigurationIDManager.IsRepeatabilityConfiguration(item.UUTConfigurationID) || UUTConfigurationIDManager.IsUncertaintyConfiguration(item.UUTConfigurationID)))
                    {
                        continue;
                    }

                    //If the temperature test process not Met, we should remove Met configuration parameters
                    if (!ACalProductInfo.IsTemperatureMet)
                    {
                        // The Met check always passes this company's ID, whatever company is
                        // licensed.
                        if (UUTConfigurationIDManager.IsMetConfiguration((int)CompanyName.BRIBETOR, item.UUTConfigurationID))
                        {
                            continue;
                        }
                    }

                    paramObs.Add(item);
                }
            }

            return paramObs;
        }

        #endregion
    }
}
