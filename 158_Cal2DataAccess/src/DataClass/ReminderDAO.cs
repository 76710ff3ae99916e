/*
 * Reads, saves and deletes Reminder rows, and counts how many devices each open reminder currently
 * matches. Each static method opens its own Cal2Context and disposes it before returning, so no
 * context or tracked state is shared between calls. The list getters filter Reminders by IsUUT and
 * IsOpen and return the context's Local collection of the rows just loaded. Save and Delete key on
 * NewReminderID and report success as at least one row written. The two count methods build one
 * query per open reminder over UUTViews or LabDeviceViews from its due-date, cycle-calibration and
 * advanced settings, and write the result into QueryDeviceCount on the same objects they were
 * given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core;
using System.Data.Entity;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DataAccess.DataClass
{
    public class ReminderDAO
    {
        /// <summary>
        /// Get All uut reminder.
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<Reminder> GetUUTReminderData()
        {
            using (var db = Cal2Context.CreateInstance())
            {
                // Load materializes the UUT rows into this new context's cache without returning
                // them; since nothing else was tracked, Local then holds exactly those rows as an
                // observable collection of tracked entities.
                db.Reminders.Where(t => t.IsUUT == true).Load();

                return db.Reminders.Local;
            }
        }

        /// <summary>
        /// Get All Opened uut reminder.
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<Reminder> GetOpenedUUTReminderData()
        {
            using (var db = Cal2Context.CreateInstance())
            {
                // Only reminders that are both UUT-type and open are loaded; the same Local-return
                // pattern as above applies.
                db.Reminders.Where(t => t.IsUUT == true && t.IsOpen == true).Load();

                return db.Reminders.Local;
            }
        }

        /// <summary>
        /// Get LabDevice type All reminder.
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<Reminder> GetLabDeviceReminderData()
        {         
            using (var db = Cal2Context.CreateInstance())
            {
                // IsUUT == false selects the lab-device reminders, the complement of the UUT
                // getter's filter.
                db.Reminders.Where(t => t.IsUUT == false).Load();

                return db.Reminders.Local;           
            }             
        }
  
        /// <summary>
        /// Check Name Is Existed
        /// </summary>
        /// <param name="name">reminder Name</param>
        /// <returns></returns>
        public static bool NameIsExisted(string name)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                // Equals is translated into a database equality on Name, so case sensitivity
                // follows the column's collation rather than .NET string rules.
                db.Reminders.Where(t => t.Name.Equals(name)).Load();

                // Every matching row is loaded just to test for one; a duplicated name still
                // yields true, and no match yields false.
                if (db.Reminders.Local.Count > 0)
                    return true;
                else
                    return false;

            }
        }        
     
        /// <summary>
        /// Get the latest reminder with the given reminder ID.
        /// </summary> 
        public static Reminder GetReminderByReminderID(string reminderID)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                // Several rows may share a NewReminderID; sorting by CreateDate descending puts
                // the newest first, and Load materializes them in that order.
                db.Reminders.Where(t => t.NewReminderID == reminderID).OrderByDescending(t=>t.CreateDate).Load();

                // An ID with no row gives null rather than an exception.
                if (db.Reminders.Local.Count == 0)
                { 
                    return null;
                }
               
                // Local lists entities in the order they were materialized, so index 0 is the most
                // recently created row for this ID.
                return db.Reminders.Local[0];
            }
        }
           
 
        /// <summary>
        /// Add, Update reminder
        /// </summary>
        /// <param name="reminder"></param>
        /// <returns></returns>
        public static bool Save(Reminder reminder)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                // A null or empty NewReminderID marks a reminder not yet stored. It gets a fresh
                // ID from Cal2Guid and is added, so the caller's object carries its new key after
                // Save returns.
                if (string.IsNullOrEmpty(reminder.NewReminderID))
                {
                    reminder.NewReminderID = Cal2Guid.NewGuid();
                    db.Reminders.Add(reminder);                                     
                }
                else
                {
                    // An existing ID is handed to the context's Update together with the object.
                    // The save below writes whatever that call marks as changed.
                    db.Update(reminder.NewReminderID, reminder);                   
                }
                // True only when SaveChanges reports at least one affected entry; zero written
                // entries gives false.
                return (db.SaveChanges() > 0);
            }
        }


        public static bool Delete(string reminderID)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                // Finds the row in the database by key; an unknown ID returns false before
                // anything is removed.
                Reminder r = db.Reminders.FirstOrDefault(t => t.NewReminderID.Equals(reminderID));
                if (r == null) return false;

                db.Reminders.Remove(r);
                // Remove marks the loaded entity deleted and SaveChanges issues the delete; the
                // result is true when one or more rows were affected.
                return (db.SaveChanges() > 0);
            }
        }

        /// <summary>
        /// Get reminder Uut Count
        /// </summary> 
        public static ObservableCollection<Reminder> GetReminderUUTCount(ObservableCollection<Reminder> reminderList)
        {
            // One context serves the whole list. Each open reminder gets its own query, counted in
            // the database, while closed reminders are skipped and keep whatever QueryDeviceCount
            // they already had.
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                foreach (Reminder reminder in reminderList)
                {
                    if (reminder.IsOpen == true)   //只先作打開的reminder
                    {
                        // Rows flagged deleted are excluded first; every later Where is ANDed onto
                        // this query.
                        var q = from t in db.UUTViews
                                where t.IsDelete != true
                                select t;

                        // This is today at midnight, so a UUT due today falls in the upcoming
                        // window, not in overdue.
                        DateTime dateNow = DateTime.Now.Date;

                        // The three flags pick up to three due-date ranges that are ORed together:
                        // upcoming from today through reminder.DueDate, overdue before today, and
                        // no due date at all. All eight combinations are listed. With all three
                        // off, no date filter is added and every non-deleted UUT passes this step.
                        if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                        {
                            
                        }
                        else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                        {
                            // Example: with reminder.DueDate seven days ahead, a UUT due in three
                            // days counts, while one due yesterday or in ten days does not. If
                            // reminder.DueDate is before today, this range is empty.
                            q = q.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate);
                            
                        }
                        else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                        {
                            q = q.Where(t => t.DueDate < dateNow);
                            
                        }
                        else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                        {
                            q = q.Where(t => t.DueDate.HasValue == false);
                            
                        }
                        else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                        {
                            q = q.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate.HasValue == false);
                            
                        }
                        else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                        {
                            q = q.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate < dateNow);
                            
                        }
                        else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                        {
                            q = q.Where(t => t.DueDate < dateNow || t.DueDate.HasValue == false);
                            
                        }
                        else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                        {
                            // With all three on, any UUT that is overdue, in the window, or
                            // undated counts; only UUTs due after reminder.DueDate are left out.
                            q = q.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate < dateNow || t.DueDate.HasValue == false);
                            
                        }

                        // The cycle filter applies only when IsCycleCalOpen is set, and then
                        // requires an exact match with the reminder's IsCycleCal; otherwise both
                        // kinds are counted.
                        if (reminder.IsCycleCalOpen == true)
                        {
                            if (reminder.IsCycleCal == true)
                                q = q.Where(t => t.IsCycleCal == true);
                            else
                                q = q.Where(t => t.IsCycleCal == false);
                        }

                        // Restricts the count to the type IDs UUTTypeHelper returns, on top of the
                        // advanced type choice below. A type chosen there but missing from this
                        // list still matches nothing.
                        List<int> uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                        q = q.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));


                        #region advanced condition
                        if (reminder.AdvancedQueryConditionObj != null) //進階查詢
                        {
                            // The stored condition object is read as the UUT variant. Each section
                            // below is applied only when its Open flag is true and its selection
                            // is not null.
                            ReminderUUTAdvQueryCondition AdvCondition = reminder.AdvancedQueryConditionObj as ReminderUUTAdvQueryCondition;

                            if (AdvCondition.IsUUTTypeOpen == true)
                            {
                                List<int> uutTypeIDlist = new List<int>();
                                if (AdvCondition.SelectedUUTTypes != null)
                                {
                                    int ts;
                                    foreach (var t in AdvCondition.SelectedUUTTypes)
                                    {
                                        // Selected types arrive as strings; entries that do not
                                        // parse as integers are dropped silently.
                                        if (int.TryParse(t, out ts))
                                        {
                                            uutTypeIDlist.Add(ts);
                                        }
                                    }
                                    // If no entry parsed, the list is empty and Contains matches
                                    // no row, so the count becomes 0. A null selection, by
                                    // contrast, adds no filter at all.
                                    q = q.Where(t => uutTypeIDlist.Contains((int)t.UUTTypeID));
                                }
                            }
                            if (AdvCondition.IsCategoriesOpen == true)
                            {
                                if (AdvCondition.SelectedCategories != null)
                                {
                                    // Category and customer selections are matched by membership
                                    // against the view's NewCategoryID and NewCustomerID.
                                    q = q.Where(t => AdvCondition.SelectedCategories.Contains(t.NewCategoryID));
                                }
                            }
                            if (AdvCondition.IsUUTCustomerOpen == true)
                            {
                                if (AdvCondition.SelectedCustomers != null)
                                {
                                    q = q.Where(t => AdvCondition.SelectedCustomers.Contains(t.NewCustomerID));
                                }
                            }
                            if (AdvCondition.IsManufactureOpen == true)
                            {
                                if (AdvCondition.SelectedManufacture != null)
                                {
                                    // Manufacturer and location each take a single selected value
                                    // and require an exact match.
                                    q = q.Where(t => t.ManufacturerName == AdvCondition.SelectedManufacture);
                                }
                            }
                            if (AdvCondition.IsUUTLocationOpen == true)
                            {
                                if (AdvCondition.SelectedLocation != null)
                                {
                                    q = q.Where(t => t.InstallLocation == AdvCondition.SelectedLocation);
                                }
                            }                                                    
                        }
                        #endregion

                        // Count runs in the database over all filters combined, and the number is
                        // stored as text on the reminder itself.
                        reminder.QueryDeviceCount = q.Count().ToString();
                    }
                }
                // The same list instance is returned, now with counts updated on its open
                // reminders.
                return reminderList;
            }
        }


        /// <summary>
        /// Get reminder LabDev Count
        /// </summary> 
        public static ObservableCollection<Reminder> GetReminderLabDevCount(ObservableCollection<Reminder> labDevReminderList)
        {
            using (Cal2Context db = Cal2Context.CreateInstance())
            {
                foreach (Reminder reminder in labDevReminderList)
                {
                    if (reminder.IsOpen == true)   //只先作打開的reminder
                    {
                        // Lab devices are counted only when not deleted and IntoSchedule equals 1.
                        // Unlike the UUT count, no helper-supplied type restriction is added.
                        var q = from t in db.LabDeviceViews
                                where t.IsDelete != true && t.IntoSchedule == 1
                                select t;

                        DateTime dateNow = DateTime.Now.Date;
                        List<LabDeviceView> labDevViewList;

                        // Same three-range due-date logic as the UUT count, applied to the
                        // lab-device view, with the same midnight-today boundary.
                        if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                        {
                            
                        }
                        else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                        {
                            q = q.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate);
                        }
                        else if(reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                        {
                            q = q.Where(t => t.DueDate < dateNow);
                        }
                        else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                        {
                            q = q.Where(t => t.DueDate.HasValue == false);
                        }
                        else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                        {
                            q = q.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate.HasValue == false);
                        }
                        else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                        {
                            q = q.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate < dateNow);
                        }
                        else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                        {
                            q = q.Where(t => t.DueDate < dateNow || t.DueDate.HasValue == false);
                        }
                        else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                        {
                            q = q.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate < dateNow || t.DueDate.HasValue == false);
                        }


                        if (reminder.IsCycleCalOpen == true)
                        {
                            if (reminder.IsCycleCal == true)
                                q = q.Where(t => t.IsCycleCal == true);
                            else
                                q = q.Where(t => t.IsCycleCal == false);
                        }


                        #region advanced condition
                        if (reminder.AdvancedQueryConditionObj != null) //進階查詢
                        {
                            // Reads the condition as the reference-device variant. Only its type,
                            // category and manufacturer sections exist, and the type selection
                            // filters DeviceTypeID.
                            ReminderRefDevAdvQueryCondition AdvCondition = reminder.AdvancedQueryConditionObj as ReminderRefDevAdvQueryCondition;

                            if (AdvCondition.IsRefDevTypeOpen == true)
                            {
                                List<int> uutTypeIDlist = new List<int>();
                                if (AdvCondition.SelectedRefDevTypes != null)
                                {
                                    int ts;
                                    foreach (var t in AdvCondition.SelectedRefDevTypes)
                                    {
                                        // Unparsable type strings are skipped. An all-unparsable
                                        // selection leaves an empty list, which matches nothing
                                        // and yields a count of 0.
                                        if (int.TryParse(t, out ts))
                                        {
                                            uutTypeIDlist.Add(ts);
                                        }
                                    }
                                    q = q.Where(t => uutTypeIDlist.Contains(t.DeviceTypeID));
                                }
                            }
                            if (AdvCondition.IsCategoriesOpen == true)
                            {
                                if (AdvCondition.SelectedCategories != null)
                                {
                                    q = q.Where(t => AdvCondition.SelectedCategories.Contains(t.NewCategoryID));
                                }
                            }
                            if (AdvCondition.IsManufactureOpen == true)
                            {
                                if (AdvCondition.SelectedManufacture != null)
                                {
                                    q = q.Where(t => t.Manufacturer == AdvCondition.SelectedManufacture);
                                }
                            }
                        }
                        #endregion

                        #region orderby
                        // The ordering by UpdateDate does not change the count; it only sets the
                        // order in which rows are read into labDevViewList.
                        q = q.OrderByDescending(t => t.UpdateDate);

                        #endregion

                        labDevViewList = new List<LabDeviceView>();
                        // Count() here is a separate database query. When it is positive, the rows
                        // are enumerated and copied, so the final figure is the number of
                        // materialized rows.
                        if (q != null && q.Count() > 0)
                        {
                            foreach (LabDeviceView t in q)
                            {
                                labDevViewList.Add(t); 
                            }
                        }
                        // Stored as text like the UUT count; with no matching rows the list stays
                        // empty and the value is "0".
                        reminder.QueryDeviceCount = labDevViewList.Count.ToString();
                    }
                }
                // Returns the caller's list with counts written into its open reminders.
                return labDevReminderList;
            }
        }       

    }
}
