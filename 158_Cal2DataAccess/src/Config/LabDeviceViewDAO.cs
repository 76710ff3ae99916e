/*
 * Reads rows of the lab device view through a new context per call and returns them as observable
 * collections for the UI. Most methods run a filtered query, Load or page it into the context,
 * then return the context's Local collection. Local holds the rows that query put into the
 * context, so the collection outlives the using block. The filter builders add Where clauses step
 * by step, so every active condition is ANDed onto the base filter. Only the category filter works
 * in memory, on a collection that an earlier query returned.
 */
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Scanner;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// Static query helpers over LabDeviceViews and LabDevices; the class holds no state, and each
    /// method opens and disposes its own Cal2Context.
    /// </summary>
    public class LabDeviceViewDAO
    {
        /// <summary>
        /// Returns every row whose IsDelete is false, newest UpdateDate first.
        /// </summary>
        public static ObservableCollection<LabDeviceView> GetAllLabDevices()
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                // Load runs the query and tracks the rows; because the context is new, Local then
                // holds exactly these rows.
                c.LabDeviceViews.Where(t => t.IsDelete == false).OrderByDescending(t => t.UpdateDate).Load();
                return c.LabDeviceViews.Local;
            }
        }

        /// <summary>
        /// Same as GetAllLabDevices but also limited to the ID of the given device type.
        /// </summary>
        public static ObservableCollection<LabDeviceView> GetLabDeviceViews(DeviceType type)
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                c.LabDeviceViews.Where(t => t.IsDelete == false && t.DeviceTypeID == type.ID).OrderByDescending(t => t.UpdateDate).Load();
                return c.LabDeviceViews.Local;
            }
        }

        /// <summary>
        /// Accepts any number of device types; the IDs are copied into an int array so the query
        /// can compare against plain values.
        /// </summary>
        public static ObservableCollection<LabDeviceView> GetLabDeviceViews(params DeviceType[] typeList)
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                // An empty typeList gives an empty array, so Contains matches nothing and the
                // result is empty.
                int[] typeIDList = typeList.Select(t => t.ID).ToArray();
                c.LabDeviceViews.Where(t => t.IsDelete == false && typeIDList.Contains(t.DeviceTypeID)).OrderByDescending(t => t.UpdateDate).Load();
                return c.LabDeviceViews.Local;
            }
        }

        /// <summary>
        /// Selects non-deleted rows whose SystemDeviceID is in the given array, which the query
        /// compares as a set of values.
        /// </summary>
        public static ObservableCollection<LabDeviceView> GetLabDeviceViewsBySystemDeviceID(string[] systemDeviceIDList)
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                c.LabDeviceViews.Where(t => t.IsDelete == false && systemDeviceIDList.Contains(t.SystemDeviceID)).OrderByDescending(t => t.UpdateDate).Load();
                return c.LabDeviceViews.Local;
            }
        }

        /// <summary>
        /// Selects non-deleted temperature sensors whose SystemDeviceID is one of two fixed
        /// identifiers.
        /// </summary>
        public static ObservableCollection<LabDeviceView> GetPtRTDSensors()
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                c.LabDeviceViews.Where(t => t.IsDelete == false
                    && t.DeviceTypeID == DeviceType.TemperatureSensor.ID
                    && (t.SystemDeviceID == "00475EDF9FB3470C8DC814A30593924B"
                    || t.SystemDeviceID == "89852FE28CE446F4AF03A4EFFDBD6D82")).OrderByDescending(t => t.UpdateDate).Load();
                return c.LabDeviceViews.Local;
            }
        }

        /// <summary>
        /// Like GetPtRTDSensors, but with a single fixed SystemDeviceID.
        /// </summary>
        public static ObservableCollection<LabDeviceView> GetSTCSensors()
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                c.LabDeviceViews.Where(t => t.IsDelete == false
                    && t.DeviceTypeID == DeviceType.TemperatureSensor.ID
                    && t.SystemDeviceID == "0F15ADB1334C4F56A00144ADF5F5079A").OrderByDescending(t => t.UpdateDate).Load();
                return c.LabDeviceViews.Local;
            }
        }

        /// <summary>
        /// Works in two steps: it first takes the DeviceID values of matching non-deleted view
        /// rows, then loads the LabDevice entities with those IDs.
        /// </summary>
        public static ObservableCollection<LabDevice> GetLabDevices(DeviceType type)
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                // Only the DeviceID column is projected here, so no view rows are tracked by the
                // context.
                List<string> deviceIdList = c.LabDeviceViews.Where(t => t.IsDelete == false
                    && t.DeviceTypeID == type.ID).OrderByDescending(t => t.UpdateDate).Select(t => t.DeviceID).ToList();
                if (deviceIdList == null)
                {
                    return new ObservableCollection<LabDevice>();
                }

                // The second query is a set match on the ID list, so the UpdateDate order of the
                // first query does not carry over to the result.
                ObservableCollection<LabDevice> deviceList = new ObservableCollection<LabDevice>(c.LabDevices.Where(t => deviceIdList.Contains(t.DeviceID)).AsEnumerable());
                return deviceList;
            }
        }

        /// <summary>
        /// Looks up a single view row by DeviceID, whatever its IsDelete flag, and returns null
        /// when nothing matches.
        /// </summary>
        public static LabDeviceView GetLabDevices(string labDeviceID)
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                c.LabDeviceViews.Where(t => t.DeviceID == labDeviceID).Load();
                if (c.LabDeviceViews.Local != null && c.LabDeviceViews.Local.Count > 0)
                {
                    // If several rows share the DeviceID, the first tracked one is returned.
                    return c.LabDeviceViews.Local[0];
                }
                return null;
            }
        }

        /// <summary>
        /// UUT高级查询
        /// </summary>
        /// <param name="nType">0--All; 1--创建日期; 2--修改日期; 3--校准日期; 4--到期日期</param>
        public static ObservableCollection<LabDeviceView> GetDataByCondition(PagingConfig pagingConfig, int nType
            , DeviceType deviceType, ConfigurableDevice configurableDevice, string deviceNoValue, string nameValue, string factoryNoValue, string manufacturerValue, string modelValue, string certNoValue, string OperatorValue
            , DateTime DateLow, DateTime DateHigh, bool IsOverdue, bool IsNullDueDate
            , int CycleCal, string owner)
        {
            // Starts from all rows whose IsDelete is not true and narrows the query one optional
            // condition at a time.
            using (Cal2Context c = Cal2Context.CreateInstance())
            {

                var query = c.LabDeviceViews.Where(t => t.IsDelete != true);

                // Null objects and null or empty strings skip their filter; the text filters use
                // Contains, so a value such as "12" matches any DeviceNo that contains "12".
                if (deviceType != null) query = query.Where(t => t.DeviceTypeID == deviceType.ID);
                if (configurableDevice != null) query = query.Where(t => t.SystemDeviceID == configurableDevice.ID);
                if (!string.IsNullOrEmpty(deviceNoValue)) query = query.Where(t => t.DeviceNo.Contains(deviceNoValue));
                if (!string.IsNullOrEmpty(nameValue)) query = query.Where(t => t.DeviceName.Contains(nameValue));
                if (!string.IsNullOrEmpty(factoryNoValue)) query = query.Where(t => t.FactoryNo.Contains(factoryNoValue));
                if (!string.IsNullOrEmpty(manufacturerValue)) query = query.Where(t => t.Manufacturer.Contains(manufacturerValue));
                if (!string.IsNullOrEmpty(modelValue)) query = query.Where(t => t.Model.Contains(modelValue));
                if (!string.IsNullOrEmpty(certNoValue)) query = query.Where(t => t.CertNo.Contains(certNoValue));
                if (!string.IsNullOrEmpty(OperatorValue)) query = query.Where(t => t.Operator.Contains(OperatorValue));
                //自定义属性-->Reserve2表示LabDevice的所属部门
                if (!string.IsNullOrEmpty(owner)) query = query.Where(t => t.Reserve2.Contains(owner));
                // CycleCal 1 keeps cyclic-calibration rows and 2 keeps the rest, including rows
                // where IsCycleCal is not true; any other value applies no filter.
                if (CycleCal == 1) query = query.Where(t => t.IsCycleCal == true);
                else if (CycleCal == 2) query = query.Where(t => t.IsCycleCal != true);

                // For nType 1 to 3 the range includes DateLow and excludes DateHigh; DateLow 1
                // March and DateHigh 1 April select the whole of March.
                if (nType == 1)
                {
                    query = query.Where(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh).OrderByDescending(t => t.CreateDate);
                }
                else if (nType == 2)
                {
                    query = query.Where(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh).OrderByDescending(t => t.UpdateDate);
                }
                else if (nType == 3)
                {
                    query = query.Where(t => t.CalDate >= DateLow && t.CalDate < DateHigh).OrderByDescending(t => t.CalDate);
                }
                else if (nType == 4)
                {
                    // Overdue compares against the start of today, so a DueDate earlier than
                    // midnight today counts as overdue.
                    DateTime dateNow = DateTime.Now.Date;
                    //到期日期
                    if (!IsOverdue && !IsNullDueDate)
                    {
                        query = query.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh);
                    }
                    //过期
                    else if (IsOverdue && !IsNullDueDate)
                    {
                        // Because && binds tighter than ||, this reads as (inside the range) OR
                        // overdue; the overdue and null options widen the result rather than
                        // narrow it.
                        query = query.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate < dateNow);
                    }
                    //空
                    else if (!IsOverdue && IsNullDueDate)
                    {
                        query = query.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate == null);
                    }
                    //过期+空
                    else if (IsOverdue && IsNullDueDate)
                    {
                        query = query.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate < dateNow || t.DueDate == null);
                    }
                }
                else
                {
                    // nType 0 and any value outside 1 to 4 apply no date filter and order by
                    // UpdateDate.
                    query = query.OrderByDescending(t => t.UpdateDate);
                }

                // ToList on the paged query makes the context track the rows of the page, which
                // fills Local; CreateDate is passed to the paging extension as its key.
                List<LabDeviceView> list = query.TurnToPage(pagingConfig, t => t.CreateDate).ToList();

                // The starting number for SetSequence is one past the skipped rows, e.g. SkipCount
                // 20 gives 21; without paging it gets null.
                list.SetSequence(pagingConfig == null ? null : (int?)pagingConfig.SkipCount + 1);

                // An empty page returns null instead of an empty collection.
                if (c.LabDeviceViews.Local != null && c.LabDeviceViews.Local.Count > 0)
                {

                    if (nType == 4)
                    {
                        // The DueDate branch sets no order in the query, so its rows are sorted
                        // here in memory by DueDate, latest first.
                        ObservableCollection<LabDeviceView> collection = new ObservableCollection<LabDeviceView>(c.LabDeviceViews.Local.OrderByDescending(t => t.DueDate));
                        return collection;
                    }
                    return c.LabDeviceViews.Local;
                }
                return null;
            }
           
        }

        /// <summary>
        /// Lists non-deleted rows, optionally limited to a set of type IDs; a null list means every
        /// type.
        /// </summary>
        public static ObservableCollection<LabDeviceView> GetDataByCondition(PagingConfig pagingConfig, List<int> deviceTypeIDList)
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                var query = c.LabDeviceViews.Where(t => t.IsDelete != true);
                                
                if (deviceTypeIDList != null)
                {
                    query = query.Where(t => deviceTypeIDList.Contains(t.DeviceTypeID));
                }

                // The order is set here, and the paging call gets no separate key.
                query = query.OrderByDescending(t => t.CreateDate);// 以降序排列

                List<LabDeviceView> list = query.TurnToPage(pagingConfig).ToList();

                list.SetSequence(pagingConfig == null ? null : (int?)pagingConfig.SkipCount + 1);

                // Unlike the other overload, this one returns Local even when the page is empty.
                return c.LabDeviceViews.Local;
            }
        }

        /// <summary>
        /// 按照勾选的LabDeviceCategory对仪器设备进行筛选
        /// </summary>
        /// <param name="labDeviceViewList">筛选前的仪器设备序列</param>
        /// <param name="labDeviceCategoryList">勾选的仪器设备类别列表</param>
        public static ObservableCollection<LabDeviceView> FilterByLabDeviceCategory(ObservableCollection<LabDeviceView> labDeviceViewList, ObservableCollection<ReferenceCategory> labDeviceCategoryList)
        {
            // flag records whether any category was checked, so that checking none returns the
            // input unchanged.
            bool flag = false;//是否有选中类型
            IEnumerable<LabDeviceView> tempList = null;
            foreach (var category in labDeviceCategoryList)
            {
                if (category != null && category.IsCurrentCategoryChecked)
                {
                    flag = true;
                    if (tempList == null)
                    {
                        // Each checked category adds its matches, and Union merges them without
                        // duplicates; the evaluation is deferred until the collection is built.
                        tempList = labDeviceViewList.Where(t => t.NewCategoryID == category.NewCategoryID);
                    }
                    else
                    {
                        tempList = tempList.Union(labDeviceViewList.Where(t => t.NewCategoryID == category.NewCategoryID));
                    }
                }
            }
            if (flag == true)
            {
                if (tempList != null)
                {
                    return new ObservableCollection<LabDeviceView>(tempList);
                }
                else
                {
                    return new ObservableCollection<LabDeviceView>();
                }
            }
            else
            {
                // With no category checked, the same collection instance is returned, not a copy.
                return labDeviceViewList;
            }
        }

        /// <summary>
        /// Builds the reminder list from rows that are not deleted and whose IntoSchedule is 1, and
        /// narrows them with the reminder's due-date options, cycle flag and advanced conditions.
        /// </summary>
        public static ObservableCollection<LabDeviceView> GetReminderData(PagingConfig pagingConfig, Reminder reminder)
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                var query = c.LabDeviceViews.Where(t => t.IsDelete != true && t.IntoSchedule == 1);

                // Today's date at midnight; "due" means from today up to reminder.DueDate
                // inclusive, and "overdue" means earlier than today.
                DateTime dateNow = DateTime.Now.Date;

                // The three flags give eight combinations, each handled by its own branch; the
                // chosen conditions are ORed together.
                if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                {
                    //全不选，直接查出所有
                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                {//只选到期
                    query = query.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate);
                }
                else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                {//只选过期
                    query = query.Where(t => t.DueDate < dateNow);

                }
                else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                {//只选空
                    query = query.Where(t => t.DueDate == null);

                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                {//只选到期和过期
                    query = query.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate < dateNow);

                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                {//只选到期和空
                    query = query.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate == null);

                }
                else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                {//只选过期和空
                    query = query.Where(t => t.DueDate < dateNow || t.DueDate == null);

                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                {//都选
                    query = query.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate < dateNow || t.DueDate == null);
                }

                // The cycle filter applies only when IsCycleCalOpen is set; IsCycleCal then picks
                // true or false rows.
                if (reminder.IsCycleCalOpen == true)
                {
                    if (reminder.IsCycleCal == true)
                        query = query.Where(t => t.IsCycleCal == true);
                    else
                        query = query.Where(t => t.IsCycleCal == false);
                }

                #region 高级查询
                //高级查询部分
                if (reminder.AdvancedQueryConditionObj != null)
                {
                    // The advanced conditions are read through an as-cast to
                    // ReminderRefDevAdvQueryCondition.
                    ReminderRefDevAdvQueryCondition AdvCondition = reminder.AdvancedQueryConditionObj as ReminderRefDevAdvQueryCondition;

                    //设备类型是否选中,如果默认未选中或选中但是没有选择的设备类型，则不筛选设备类型
                    if (AdvCondition.IsRefDevTypeOpen)
                    {
                        List<int> uutTypeIDlist = new List<int>();
                        if (AdvCondition.SelectedRefDevTypes != null)//如果有设备类型才做筛选
                        {
                            foreach (string id in AdvCondition.SelectedRefDevTypes)
                            {
                                int temp;
                                // Entries that do not parse as integers are skipped; if none
                                // parse, the list is empty and no row matches.
                                if (int.TryParse(id, out temp))
                                {
                                    uutTypeIDlist.Add(temp);
                                }
                            }
                            query = query.Where(t => uutTypeIDlist.Contains(t.DeviceTypeID));
                        }
                    }


                    //仪器设备类别是否选中,如果默认未选中或选中但是没有选中那个类别，则不会根据类别筛选
                    if (AdvCondition.IsCategoriesOpen)
                    {
                        if (AdvCondition.SelectedCategories != null)//如果有选中的类别才做筛选
                        {
                            // Categories are matched by NewCategoryID against the selected set.
                            query = query.Where(t => AdvCondition.SelectedCategories.Contains(t.NewCategoryID));
                        }
                    }

                    //仪器设备厂商是否选中,如果默认未选中或选中但是没有选中那个厂商，则不会根据厂商筛选
                    if (AdvCondition.IsManufactureOpen)
                    {
                        if (AdvCondition.SelectedManufacture != null)//如果有选中的厂商才做筛选
                        {
                            // Unlike the text search in GetDataByCondition, the manufacturer must
                            // match exactly.
                            query = query.Where(t => t.Manufacturer == AdvCondition.SelectedManufacture);
                        }
                    }
                }
                #endregion

                // Pages are ordered by UpdateDate, and Local is copied into a new collection
                // below, or null when the page is empty.
                List<LabDeviceView> list = query.TurnToPage(pagingConfig, t => t.UpdateDate).ToList();

                list.SetSequence(pagingConfig == null ? null : (int?)pagingConfig.SkipCount + 1);

                if (c.LabDeviceViews.Local != null && c.LabDeviceViews.Local.Count > 0)
                {
                    ObservableCollection<LabDeviceView> labDeviceViewList = new ObservableCollection<LabDeviceView>(c.LabDeviceViews.Local);
                    return labDeviceViewList;
                }
                return null;
            }
        }

        /// <summary>
        /// Resolves a scanned code to view rows; only lab-device scans run a query.
        /// </summary>
        public static ObservableCollection<LabDeviceView> GetLabDeviceViewByBarCodeData(PagingConfig pagingConfig, BarCodeData data)
        {
            using (Cal2Context c = Cal2Context.CreateInstance())
            {
                // For any other scan type nothing is loaded, so the Local returned at the end is
                // empty.
                if (data.ScannerDataType == ScannerDataType.LaBDevice)
                {
                    IQueryable<LabDeviceView> query = c.LabDeviceViews.AsQueryable();
                    // The subtype chooses which column must equal the scanned text exactly; any
                    // other subtype leaves the query unfiltered, so the page comes from the whole
                    // view.
                    if (data.ScannerLabDeviceSubType == LabDeviceQRType.GUID)
                    {
                        query = query.Where(t => t.DeviceID == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerLabDeviceSubType == LabDeviceQRType.LabDeviceNo)
                    {
                        query = query.Where(t => t.DeviceNo == data.Data && t.IsDelete != true);
                    }
                    else if (data.ScannerLabDeviceSubType == LabDeviceQRType.FactoryNo)
                    {
                        query = query.Where(t => t.FactoryNo == data.Data && t.IsDelete != true);
                    }
                    // Paging by CreateDate loads the matches into Local, which the method returns
                    // after the branch.
                    List<LabDeviceView> list = query.TurnToPage(pagingConfig, t => t.CreateDate).ToList();

                    list.SetSequence(pagingConfig == null ? null : (int?)pagingConfig.SkipCount + 1);
                }
                return c.LabDeviceViews.Local;
            }
        }
    }
}
