/*
 * Reads, saves and deletes thermohygrometer UUT calibration parameter rows through a short-lived
 * Cal2Context, one context per call. Each read method loads a filtered query into the context's
 * Local view, then passes that view through SetResources (localized names and preset parameter
 * data for built-in rows) and RemoveUninterestedData (license and configuration filtering), and
 * returns the result as a new ObservableCollection. Save and Delete also keep at most one
 * IsDefault row per UUT class, type and configuration by moving the flag between rows before
 * SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.PresetData;
using System.Data.Entity;
using Cal2.Core;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Dongles.Client.Interfaces;
using Cal2.DataAccess;

namespace Cal2.DataAccess.DataClass
{
    public class ThermohygrometerUUTCalibrationParameterDAO
    {
        /// <summary>
        /// Loads every row, sorted by UUT class, then UUT type, then newest CreateDate first, so
        /// for one class and type the latest-created setting comes first.
        /// </summary>
        public static ObservableCollection<ThermohygrometerUUTCalibrationParameter> GetData()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.ThermohygrometerUUTCalibrationParameters.OrderBy(t => t.UUTClassID).
                    ThenBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate).Load();
                // Local is used because the context is new, so it holds exactly the rows Load just
                // brought in. Changes made by SetResources are never saved here, since no
                // SaveChanges follows.
                SetResources(context.ThermohygrometerUUTCalibrationParameters.Local);
                return RemoveUninterestedData(context.ThermohygrometerUUTCalibrationParameters.Local);
            }
        }

        /// <summary>
        /// Same pipeline as GetData, restricted to built-in rows (IsCustom false).
        /// </summary>
        public static ObservableCollection<ThermohygrometerUUTCalibrationParameter> GetSystemPresetData()
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.ThermohygrometerUUTCalibrationParameters.Where(t => t.IsCustom == false).
                    OrderBy(t => t.UUTClassID).ThenBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate).Load();
                SetResources(context.ThermohygrometerUUTCalibrationParameters.Local);
                return RemoveUninterestedData(context.ThermohygrometerUUTCalibrationParameters.Local);
            }
        }

        public static ObservableCollection<ThermohygrometerUUTCalibrationParameter> GetData(UUTType uutType)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                // Matches both the class ID and the type ID of the given UUTType.
                context.ThermohygrometerUUTCalibrationParameters.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID).
                    OrderBy(t => t.UUTClassID).ThenBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate).Load();
                SetResources(context.ThermohygrometerUUTCalibrationParameters.Local);
                return RemoveUninterestedData(context.ThermohygrometerUUTCalibrationParameters.Local);
            }
        }

        /// <summary>
        /// Narrows GetData(uutType) to one configuration. A null uutConfiguration skips that
        /// filter, so the result is then the same as GetData(uutType).
        /// </summary>
        public static ObservableCollection<ThermohygrometerUUTCalibrationParameter> GetData(UUTType uutType, UUTConfiguration uutConfiguration)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                var queryResult = context.ThermohygrometerUUTCalibrationParameters.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);
                if (uutConfiguration != null)
                    queryResult = queryResult.Where(t => t.UUTConfigurationID == uutConfiguration.ID);
                queryResult.OrderBy(t => t.UUTClassID).ThenBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate).Load();

                SetResources(context.ThermohygrometerUUTCalibrationParameters.Local);
                return RemoveUninterestedData(context.ThermohygrometerUUTCalibrationParameters.Local);
            }
        }

        /// <summary>
        /// Returns null when no row has this ID, and also when the only match is dropped by
        /// RemoveUninterestedData.
        /// </summary>
        public static ThermohygrometerUUTCalibrationParameter GetDataByParameterID(string parameterID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                context.ThermohygrometerUUTCalibrationParameters.Where(t => t.ParameterID == parameterID).Load();
                SetResources(context.ThermohygrometerUUTCalibrationParameters.Local);

                ObservableCollection<ThermohygrometerUUTCalibrationParameter> temp =
                    RemoveUninterestedData(context.ThermohygrometerUUTCalibrationParameters.Local);

                if (temp != null && temp.Count > 0)
                    return temp[0];

                return null;
            }
        }

        /// <summary>
        /// Returns true only when SaveChanges writes at least one row. A DbUpdateException yields
        /// false, and any other exception propagates to the caller.
        /// </summary>
        public static bool Save(ThermohygrometerUUTCalibrationParameter parameter)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                try
                {
                    // An empty or null ParameterID marks a new row: it gets a fresh ID before Add,
                    // and that ID is also what excludes it from the default-clearing query below.
                    if (string.IsNullOrEmpty(parameter.ParameterID))
                    {
                        parameter.ParameterID = Cal2Guid.NewGuid();
                        context.ThermohygrometerUUTCalibrationParameters.Add(parameter);
                    }
                    else
                    {
                        // An existing row is passed to the context's Update with its own ID rather
                        // than attached here.
                        context.Update(parameter.ParameterID, parameter);
                    }

                    if (parameter.IsDefault)
                    {
                        // Rows are matched by ParameterID, so only the saved row itself keeps
                        // its flag.
                        List<ThermohygrometerUUTCalibrationParameter> list =
                            context.ThermohygrometerUUTCalibrationParameters.Where(t => t.UUTClassID == parameter.UUTClassID &&
                            t.UUTTypeID == parameter.UUTTypeID && t.UUTConfigurationID == parameter.UUTConfigurationID &&
                            t.IsDefault && (t.ParameterID != parameter.ParameterID)).ToList();

                        // Each clearing is staged in the same context, so it is written in the
                        // same SaveChanges as the saved row itself.
                        if (list.Count > 0)
                        {
                            foreach (ThermohygrometerUUTCalibrationParameter p in list)
                            {
                                p.IsDefault = false;
                                context.Update(p.ParameterID, p);
                            }
                        }
                    }

                    return context.SaveChanges() > 0;
                }
                catch (System.Data.Entity.Infrastructure.DbUpdateException)
                {
                    return false;
                }
            }
        }

        public static bool Delete(string parameterID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance(false))
            {
                ThermohygrometerUUTCalibrationParameter parameter = context.ThermohygrometerUUTCalibrationParameters.FirstOrDefault(t => t.ParameterID.Equals(parameterID));

                if (parameter == null)
                    return false;

                // Outside developer debug mode, built-in rows cannot be deleted. The user is shown
                // an error message and nothing is changed.
                if (!ACalProductInfo.IsDeveloperDebugMode && !parameter.IsCustom)
                {
                    ACalMessageBox.ShowResxError("LANG_MODULESETTINGS_TPARAMETER_DELETESYSTEMPARAMETER_PROMPT");
                    return false;
                }

                // Remove only marks the row, so the database query below still sees it until
                // SaveChanges. That is why the query must exclude this row's ParameterID.
                context.ThermohygrometerUUTCalibrationParameters.Remove(parameter);

                // When the deleted setting was the default, the first built-in setting of the same
                // UUT class, type and configuration takes over as default, and if no built-in
                // setting exists, no default is left.
                if (parameter.IsDefault)
                {
                    // The IsDefault change on the tracked row is written by the same SaveChanges
                    // as the removal.
                    ThermohygrometerUUTCalibrationParameter defaultParameter = context.ThermohygrometerUUTCalibrationParameters.FirstOrDefault(
                        t =>
                            t.UUTClassID == parameter.UUTClassID &&
                            t.UUTTypeID == parameter.UUTTypeID &&
                            t.UUTConfigurationID == parameter.UUTConfigurationID &&
                            t.ParameterID != parameter.ParameterID &&
                            t.IsCustom == false
                        );
                    if (defaultParameter != null)
                    {
                        defaultParameter.IsDefault = true;
                    }
                }

                // True when at least one row is written. The removal alone makes this true on
                // success.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Changes the given entities in place and returns nothing. A null list is ignored.
        /// </summary>
        public static void SetResources(ICollection<ThermohygrometerUUTCalibrationParameter> parameterList)
        {
            if (parameterList == null)
                return;

            foreach (ThermohygrometerUUTCalibrationParameter p in parameterList)
            {
                // Name
                if (!string.IsNullOrEmpty(p.ResxName))
                {
                    // A lookup that yields an empty or null string leaves the existing Name
                    // untouched, so a missing resource never blanks a name.
                    string name = LanguageHelper.Instance.GetString(p.ResxName);
                    if(!string.IsNullOrEmpty(name))
                        p.Name = name;
                }

                // ParameterData
                if (!p.IsCustom)
                {
                    // Only built-in rows with no stored ParameterData are filled in, from preset
                    // data looked up by ParameterID. Custom rows and rows that already hold data
                    // keep their own value.
                    if (string.IsNullOrEmpty(p.ParameterData))
                    {
                        Cal2.DomainModel.Calibration.TCalSettings.ThermohygrometerCalibrationParameter cp =
                            ThermohygrometerUUTCalibrationParameterPresetData.GetPresetData(p.ParameterID);

                            if (cp != null)
                            {
                                // When no preset exists for the ID, ParameterData stays empty.
                                p.ParameterData = p.GetParameterData(cp);
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new collection and never returns null. A null input gives an empty collection,
        /// and the input itself is left unchanged.
        /// </summary>
        public static ObservableCollection<ThermohygrometerUUTCalibrationParameter> RemoveUninterestedData(ICollection<ThermohygrometerUUTCalibrationParameter> parameterList)
        {
            ObservableCollection<ThermohygrometerUUTCalibrationParameter> tmpList =
                new ObservableCollection<ThermohygrometerUUTCalibrationParameter>();

            if (parameterList != null)
            {
                foreach (ThermohygrometerUUTCalibrationParameter p in parameterList)
                {
                    // Rows whose CurrentUUTType is null are always dropped.
                    if (p.CurrentUUTType != null)
                    {
                        // The repeatability and uncertainty filter applies only when the license
                        // contains the CalAdv version or the company is CalP. Otherwise every row
                        // with a UUT type is kept.
                        if ((ACalProductInfo.SoftLicense.IsContainSoftwareVersion(ACalProductInfo.SoftwareVersion, WelteNixwareVersion.CalAdv)) || ACalProductInfo.Company == CompanyName.CalP)
                        {
                            if (UUTConfigurationIDManager.IsRepeatabilityConfiguration(p.UUTConfigurationID) ||
                                UUTConfigurationIDManager.IsUncertaintyConfiguration(p.UUTConfigurationID))
                            {
                                continue;
                            }
                        }

                        tmpList.Add(p);
                    }
                }
            }

            // Kept rows appear in the same order as the input collection.
            return tmpList;
        }
    }
}
