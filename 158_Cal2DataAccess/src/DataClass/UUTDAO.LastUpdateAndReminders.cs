/*
 * Queries UUT records, each method opening its own Cal2Context through CreateInstance(false),
 * which the using block disposes before the caller sees the result. GetLastUpdateUUT finds the
 * current login user's most recently updated, non-deleted UUT of one type. It resolves that UUT's
 * temperature calibration level, detaches it and fills a missing class ID. The two GetReminderData
 * overloads build the same due-date and cyclical-calibration filters from a Reminder, one also
 * narrowing to a UUTType, and return the context's Local collection. GetUserUUTByNumberType looks
 * up a UUT by whichever number field the given NumberSetting selects.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DataAccess.DataClass
{
    public partial class UUTDAO
    {
        /// <summary>
        /// 查找當前登錄用戶最近更新的指定類型器具，並補全其溫度校準等級
        /// </summary>
        public static UUT GetLastUpdateUUT(int uutTypeID)
        {
            // The context lives only for this call, so anything the caller needs from the UUT must
            // be loaded before the using block ends.
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                // Customer and UUTCategory are eagerly included so they are already populated when
                // the context is disposed on return.
                IQueryable<UUT> iqUUT =
                    cal2Context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(
                        t => t.IsDelete != true);
                iqUUT = iqUUT.Where(t => t.UUTTypeID == uutTypeID);
                // The current moment is taken once into a local, so the query only matches rows
                // created before the call started.
                DateTime thatDay = DateTime.Now;
                iqUUT = iqUUT.Where(t => t.CreateDate < thatDay);
                // Restricts the result to rows whose Operator equals the user currently logged in
                // to the application.
                iqUUT = iqUUT.Where(t => t.Operator == _App.LoginUser);
                // Sorting by UpdateDate descending and taking the first row gives the most
                // recently updated match, or null when nothing matches.
                iqUUT = iqUUT.OrderByDescending(t => t.UpdateDate);
                UUT uut = iqUUT.FirstOrDefault();
                if (uut != null)
                {
                    //保存的器具，若其有溫度的信息,需要查询 
                    //在查網上剛剛保存的器具時，重新從伺服器抓取新的器具，而不是使用保存時的器具
                    if(!string.IsNullOrEmpty(uut.TMPLevelID))
                    {
                        // The four well-known levels are matched by LevelID and assigned their
                        // shared static instances; only an ID matching none of them causes a
                        // database lookup.
                        if (uut.TMPLevelID == TemperatureUUTCalibrationLevel.UnKnown.LevelID)
                        {
                            uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.UnKnown;
                        }
                        else
                        {
                            if (uut.TMPLevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
                            {
                                uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.WorkingStandard;
                            }
                            else
                            {
                                if (uut.TMPLevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
                                {
                                    uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.ClassOne;
                                }
                                else
                                {
                                    if (uut.TMPLevelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
                                    {
                                        uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.ClassTwo;
                                    }
                                    else
                                    {
                                        // Reads the level row with this ID and lets
                                        // TemperatureUUTCalibrationLevelDAO.SetResources complete
                                        // it; if no row has the ID, the level stays null.
                                        uut.TemperatureCalibrationLevel = cal2Context.TemperatureUUTCalibrationLevels.FirstOrDefault(
                                            t => t.LevelID == uut.TMPLevelID);
                                        TemperatureUUTCalibrationLevelDAO.SetResources(uut.TemperatureCalibrationLevel);
                                    }
                                }
                            }
                        }
                    }
                    // Detaching comes after the level lookup, so the context no longer tracks the
                    // UUT and later edits to it are not seen by this context.
                    var entry = cal2Context.Entry(uut);
                    entry.State = EntityState.Detached;
                    // UUTClassID is only filled when it has no value, and then only from
                    // CurrentUUTType when that reference is set.
                    if (!uut.UUTClassID.HasValue && uut.CurrentUUTType != null)
                    {
                        uut.UUTClassID = uut.CurrentUUTType.ClassID;
                    }
                }
                // Null when no UUT of this type by this user was found.
                return uut;
            }
        }

        /// <summary>
        /// Returns non-deleted UUTs whose category has IntoSchedule set, filtered by the reminder's
        /// due-date toggles and optional cyclical-calibration flag.
        /// </summary>
        public  static  ObservableCollection<UUT> GetReminderData(Reminder reminder)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                IQueryable<UUT> iQueryable =
                    cal2Context.UUTs.Include(t=>t.Customer).Include(t => t.UUTCategory).Where(
                        t => t.IsDelete != true&&t.UUTCategory.IntoSchedule==true);
               
                // Today's date at midnight: overdue means DueDate before today, and the upcoming
                // window starts at today inclusive.
                DateTime dateNow = DateTime.Now.Date;
               // With all three toggles off, no due-date filter is added and every scheduled UUT
               // passes this stage.
               if(reminder.IsDueDateOpen==false&&reminder.IsOverdueOpen==false&&reminder.IsNullDueDateOpen==false)
               {
               }
               else
               {
                   // Each of the seven remaining toggle combinations ORs together one term per
                   // open toggle: the window from today to reminder.DueDate, overdue (before
                   // today), or no due date. Since && binds tighter than ||, each window stays one
                   // grouped term. With today as day 10, reminder.DueDate day 20 and all three
                   // open, DueDate day 5 passes as overdue, day 15 falls in the window, day 25 is
                   // excluded and a null DueDate passes.
                   if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                   {
                       iQueryable = iQueryable.Where(t => t.DueDate>=dateNow&&t.DueDate<=reminder.DueDate);
                   }
                   else
                   {
                       if (reminder.IsDueDateOpen==false && reminder.IsOverdueOpen == true &&reminder.IsNullDueDateOpen==false)
                       {
                           iQueryable = iQueryable.Where(t => t.DueDate < dateNow);
                       }
                       else
                       {
                           if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen==false && reminder.IsNullDueDateOpen == true)
                           {
                               iQueryable = iQueryable.Where(t => t.DueDate.HasValue==false);
                           }
                           else
                           {
                               if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen==false)
                               {
                                   // Due window or overdue; rows without a DueDate are left out.
                                   iQueryable = iQueryable.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate || t.DueDate < dateNow );
                               }
                               else
                               {
                                   if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                                   {
                                       // Due window or no due date; overdue rows are left out.
                                       iQueryable = iQueryable.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate || t.DueDate.HasValue==false);
                                   }
                                   else
                                   {
                                       if (reminder.IsDueDateOpen==false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                                       {
                                           // Overdue or no due date; nothing in the future passes.
                                           iQueryable = iQueryable.Where(t => t.DueDate < dateNow || t.DueDate.HasValue == false);
                                       }
                                       else
                                       {
                                           if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                                           {
                                               iQueryable = iQueryable.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate || t.DueDate < dateNow || t.DueDate.HasValue == false);
                                           }
                                       }
                                   }
                               }
                           }
                       }
                   }
               }
                // The cyclical filter applies only when IsCycleCalOpen is true; IsCycleCal then
                // picks rows with IsCycleCal true or rows with it false, and rows with another
                // value match neither.
                if (reminder.IsCycleCalOpen == true)
                {
                    if (reminder.IsCycleCal == true)
                        iQueryable = iQueryable.Where(t => t.IsCycleCal == true);
                    else iQueryable = iQueryable.Where(t => t.IsCycleCal == false);
                }
                // Load runs the query into the context, and the method returns Local, the
                // context's tracked UUT collection, instead of a new list built from the query.
                iQueryable = iQueryable.OrderByDescending(t => t.UpdateDate);
                   iQueryable.Load();
                   return cal2Context.UUTs.Local;
                

            }
        }

        /// <summary>
        /// Same filters as the other overload, but the base query also requires ClassID and
        /// UUTTypeID to equal those of the given uutType.
        /// </summary>
        public static ObservableCollection<UUT> GetReminderData(UUTType uutType,Reminder reminder)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                IQueryable<UUT> iQueryable =
                    cal2Context.UUTs.Include(t=>t.Customer)
                    .Include(t => t.UUTCategory).Where(t => t.IsDelete != true && t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID&&t.UUTCategory.IntoSchedule==true);

                DateTime dateNow = DateTime.Now.Date;
                // All three toggles off leaves the due date unfiltered, as in the overload above.
                if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                {
                }
                else
                {
                    // The branches below map each toggle combination to the same OR'd terms as the
                    // overload above: window from today to reminder.DueDate, before today, or no
                    // due date.
                    if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                    {
                        iQueryable = iQueryable.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate);
                    }
                    else
                    {
                        if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                        {
                            iQueryable = iQueryable.Where(t => t.DueDate < dateNow);
                        }
                        else
                        {
                            if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                            {
                                iQueryable = iQueryable.Where(t => t.DueDate.HasValue == false);
                            }
                            else
                            {
                                if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                                {
                                    iQueryable = iQueryable.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate || t.DueDate < dateNow);
                                }
                                else
                                {
                                    if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                                    {
                                        iQueryable = iQueryable.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate || t.DueDate.HasValue == false);
                                    }
                                    else
                                    {
                                        if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                                        {
                                            iQueryable = iQueryable.Where(t => t.DueDate < dateNow || t.DueDate.HasValue == false);
                                        }
                                        else
                                        {
                                            if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                                            {
                                                iQueryable = iQueryable.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate || t.DueDate < dateNow || t.DueDate.HasValue == false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // With IsCycleCalOpen false, cyclical and non-cyclical UUTs are both kept.
                if (reminder.IsCycleCalOpen == true)
                {
                    if (reminder.IsCycleCal == true)
                        iQueryable = iQueryable.Where(t => t.IsCycleCal == true);
                    else iQueryable = iQueryable.Where(t => t.IsCycleCal == false);
                }
                iQueryable = iQueryable.OrderByDescending(t => t.UpdateDate);
                // The returned Local collection holds the UUT entities this context tracks after
                // the load.
                iQueryable.Load();
                return cal2Context.UUTs.Local;


            }
        }

        /// <summary>
        /// Finds a UUT of the given type whose number field, chosen by setting, equals
        /// uniqueNoValue.
        /// </summary>
        public static UUT GetUserUUTByNumberType(NumberSetting setting, int uutTypeID,string uniqueNoValue)
        {
            using (Cal2Context cal2Context = Cal2Context.CreateInstance(false))
            {
                UUT retUUT = null;
                // setting.ID is compared with the six global settings in order, and the first
                // match picks the field; for the SampleNo setting, the query matches SampleNo
                // equal to uniqueNoValue and the given type. FirstOrDefault has no ordering, so
                // with duplicate numbers this code does not fix which row comes back.
                if (setting.ID == GlobalParam.Instance.FactoryNoSetting.ID)
                    retUUT = cal2Context.UUTs.FirstOrDefault(t => t.FactoryNo.Equals(uniqueNoValue)&&t.UUTTypeID == uutTypeID);
                else if (setting.ID == GlobalParam.Instance.SampleNoSetting.ID)
                    retUUT = cal2Context.UUTs.FirstOrDefault(t => t.SampleNo.Equals(uniqueNoValue) && t.UUTTypeID == uutTypeID);
                else if (setting.ID == GlobalParam.Instance.ConsignationNoSetting.ID)
                    retUUT = cal2Context.UUTs.FirstOrDefault(t => t.ConsignationNo.Equals(uniqueNoValue) && t.UUTTypeID == uutTypeID);
                else if (setting.ID == GlobalParam.Instance.ReserveNoOneSetting.ID)
                    retUUT = cal2Context.UUTs.FirstOrDefault(t => t.ReserveNoOne.Equals(uniqueNoValue) && t.UUTTypeID == uutTypeID);
                else if (setting.ID == GlobalParam.Instance.ReserveNoTwoSetting.ID)
                    retUUT = cal2Context.UUTs.FirstOrDefault(t => t.ReserveNoTwo.Equals(uniqueNoValue) && t.UUTTypeID == uutTypeID);
                else if (setting.ID == GlobalParam.Instance.DUTNoSetting.ID)
                    retUUT = cal2Context.UUTs.FirstOrDefault(t => t.DUTNo.Equals(uniqueNoValue) && t.UUTTypeID == uutTypeID);
                // Null if no row matches, or if setting matches none of the six settings, in which
                // case no query runs.
                return retUUT;
            }
        }

    }
}
