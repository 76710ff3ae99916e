/*
 * Manages CalibrationLabInfo rows, including which lab is the default, through a new Cal2Context
 * per call. Most reads run a filtered Load and then inspect the context's Local collection, which
 * in a fresh context holds only what that Load brought in. They take its first item, or null when
 * it is empty. Removal sets IsDelete rather than deleting the row. Marking a default clears
 * IsDefault on the live labs in the same context first, so the cleared flags and the new one go
 * out in a single SaveChanges. GetDefaultLaboratoryByVerifier adds a per-user lab choice read from
 * SystemSets rows.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.Wpf.ModuleBase.Configuration.Paging;

namespace Cal2.DataAccess.DataClass
{
    public class LaboratoryDAO
    {
        /// <summary>
        /// Get all data
        /// </summary>
        /// <returns>ObservableCollection<CalibrationLabInfo></returns>
        public static ObservableCollection<CalibrationLabInfo> GetData()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                context.CalibrationLabInfoes.Where(t => t.IsDelete != true).OrderByDescending(t => t.CreateDate).Load();
                return context.CalibrationLabInfoes.Local;
            }
        } 

        /// <summary>
        /// Get lab info by id (UI Interface)
        /// </summary>
        /// <param name="id">lab id</param>
        /// <returns>CalibrationLabInfo</returns>
        public static CalibrationLabInfo GetDataByID(string id)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Returns null when no live lab has this ID, so a soft-deleted lab is treated as
                // missing.
                context.CalibrationLabInfoes.Where(t => t.IsDelete != true && t.NewLabID == id).Load();
                if (context.CalibrationLabInfoes.Local.Count<1) return null;
                return context.CalibrationLabInfoes.Local[0];
            }
        }

        /// <summary>
        /// Is set default laboratory
        /// </summary>
        /// <returns></returns>
        public static bool GetSetDefaultData()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                context.CalibrationLabInfoes.Where(t => t.IsDelete != true && t.IsDefault == true).Load();
                // True when at least one live lab is flagged default; a null IsDefault counts as
                // not default.
                return context.CalibrationLabInfoes.Local.Count > 0 ;
            }
        }

        /// <summary>
        /// Save lab info into database
        /// </summary>
        /// <param name="lab">CalibrationLabInfo</param>
        /// <returns>bool</returns>
        public static bool Update(CalibrationLabInfo lab)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Saving a lab marked default first clears IsDefault on all live labs loaded into
                // this context. Those tracked changes are written in the same SaveChanges as the
                // lab itself.
                if (lab.IsDefault == true)
                {
                    context.CalibrationLabInfoes.Where(t => t.IsDelete != true).Load();
                    foreach (var l in context.CalibrationLabInfoes.Local)
                    {
                        l.IsDefault = false;
                    }
                }

                // An empty NewLabID means insert, with a generated ID written back onto lab;
                // otherwise the row is updated by its ID.
                if (string.IsNullOrEmpty(lab.NewLabID))
                {
                    lab.NewLabID = Cal2Guid.NewGuid();
                    context.CalibrationLabInfoes.Add(lab);
                }
                else
                    context.Update(lab.NewLabID, lab);
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Get lab by name
        /// </summary>
        /// <param name="name">lab name</param>
        /// <returns>CalibrationLabInfo</returns>
        public static CalibrationLabInfo GetLabInfoByName(string name)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // Local[0] is the first live lab loaded with this name, or null when none exists.
                context.CalibrationLabInfoes.Where(t => t.IsDelete != true && t.Name == name).Load();
                if (context.CalibrationLabInfoes.Local.Count < 1) return null;
                return context.CalibrationLabInfoes.Local[0];
            }
        }

        /// <summary>
        /// Delete lab from database
        /// </summary>
        /// <param name="labID">lab id</param>
        /// <returns>bool</returns>
        public static bool Delete(string labID)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // The lookup does not check IsDelete; only an ID with no row at all returns false.
                var item = context.CalibrationLabInfoes.FirstOrDefault(t => t.NewLabID.Equals(labID));
                if (item == null) return false;
                item.IsDelete = true;
                context.Update(item.NewLabID, item);

                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Set default lab
        /// </summary>
        /// <param name="labID">lab id</param>
        /// <returns>bool</returns>
        public static bool SetDefault(string labID)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // All live labs are loaded and un-defaulted before the target is marked.
                context.CalibrationLabInfoes.Where(t => t.IsDelete != true).Load();
                foreach (var l in context.CalibrationLabInfoes.Local)
                {
                    l.IsDefault = false;
                }

                // If the lab was already loaded, the query returns that tracked instance, so
                // setting IsDefault here overrides the false set in the loop. If labID matches
                // nothing, the cleared flags are still saved and no lab is left default.
                var item = context.CalibrationLabInfoes.FirstOrDefault(t => t.NewLabID.Equals(labID));
                if (item != null)
                    item.IsDefault = true;

                return context.SaveChanges() > 0;
            }
        }

        public static CalibrationLabInfo GetDefaultLaboratory()
        {
            using (var context = Cal2Context.CreateInstance())
            {
                // First choice is a live lab flagged default, taking the first one loaded.
                context.CalibrationLabInfoes.Where(t => t.IsDelete != true && t.IsDefault == true).Load();
                if (context.CalibrationLabInfoes.Local.Count > 0)
                    return context.CalibrationLabInfoes.Local[0];
                else
                {
                    // With no default, this second Load brings in all live labs and returns the
                    // first, with no ordering applied. The result is null only when no live lab
                    // exists.
                    context.CalibrationLabInfoes.Where(t => t.IsDelete != true).Load();
                    if (context.CalibrationLabInfoes.Local.Count > 0)
                        return context.CalibrationLabInfoes.Local[0];
                    else 
                        return null;
                }
            }
        }

        public static CalibrationLabInfo GetDefaultLaboratoryByVerifier(string verifierUserID)
        {
            using (var context = Cal2Context.CreateInstance())
            {
                CalibrationLabInfo lab = null;
                var userid = verifierUserID;

                // Loads the lab-to-user mapping rows. As used below, Value holds a user ID and
                // SubType holds a lab ID.
                context.SystemSets.Where(t => t.Type == "LabUserRelationship").Load();
                // The query sorts default labs first, then by oldest CreateDate; the fallback
                // below relies on this order.
                context.CalibrationLabInfoes.Where(t => t.IsDelete != true).OrderByDescending(t => t.IsDefault).ThenBy(t => t.CreateDate).Load();

                if (context.SystemSets.Local != null)
                {

                    SystemSet labSet = null;
                    // The first mapping row whose Value equals the user ID wins, and later rows
                    // for the same user are ignored.
                    foreach (var l in context.SystemSets.Local)
                    {
                        if (l.Value.Equals(userid))
                        {
                            labSet = l;
                            break;
                        }
                    }

                    if (labSet != null)
                    {
                        if (!string.IsNullOrEmpty(labSet.SubType))
                        {
                            // The lab is looked up only among the live labs just loaded. A mapping
                            // that points at a soft-deleted or unknown lab leaves lab null and
                            // falls through to the default.
                            lab = context.CalibrationLabInfoes.Local.FirstOrDefault(t => t.NewLabID.Equals(labSet.SubType));
                        }
                    }
                }

                if (lab == null)
                {
                    // Fallback is a lab flagged default, else the first lab in Local, and null
                    // only when no live lab exists. Example: a user mapped to a soft-deleted lab
                    // gets the default lab here.
                    lab = context.CalibrationLabInfoes.Local.FirstOrDefault(t => (t.IsDelete ?? false) == false && (t.IsDefault ?? false) == true);
                    if (lab == null && context.CalibrationLabInfoes.Local != null && context.CalibrationLabInfoes.Local.Count > 0)
                        lab = context.CalibrationLabInfoes.Local[0];
                }

                return lab;
                
            }
        }
    }
}
