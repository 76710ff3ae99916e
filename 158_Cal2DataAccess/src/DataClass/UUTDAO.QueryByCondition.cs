/*
 * Searches the UUT table through Entity Framework using optional filters and returns the matches
 * as an ObservableCollection that a view can bind to. Each query method opens its own Cal2Context
 * and starts from rows whose IsDelete is not true. It then narrows one IQueryable with one Where
 * clause per supplied criterion, so a null object or an empty string skips that filter. The first
 * two overloads load the whole result and return the context's Local view of UUTs. The paged
 * overload adds date-range modes, ordering and sequence numbering. GetLastUpdateUUT finds the
 * login user's most recently updated UUT through the UUT view, reloads it through GetDataByUUTID
 * and resolves its temperature calibration level.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel.Temperatures;
using Cal2.DataAccess.DataClass;

using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using System;
using Cal2.DomainModel;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// UUT表的CURD操作
    /// </summary>
    public partial class UUTDAO
    {
        /// <summary>
        /// Every filter is added to the same IQueryable, so nothing reaches the database until Load
        /// below, and all criteria combine with AND. For example, a given type plus NameValue "PT"
        /// returns non-deleted rows of that type whose Name contains "PT".
        /// </summary>
        public static ObservableCollection<UUT> GetDataByCondition(UUTType type, UUTCategory category, Customer customer, string NameValue, string ModelValue, string FactoryNoValue, string SampleNoValue, string DUTNoValue = "")
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Include eager-loads Customer and UUTCategory, so those navigations are filled in
                // on the returned entities after the context is disposed. IsDelete != true keeps
                // rows where the flag is false or null.
                IQueryable<UUT> query = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => t.IsDelete != true);
                if (null != type)
                {
                    query = query.Where(t => t.UUTTypeID == type.UUTTypeID);
                }

                if (null != category)
                {
                    // The comparison goes through the UUTCategory navigation, so once a category
                    // is given, rows without a category cannot match.
                    query = query.Where(t => t.UUTCategory.NewCategoryID == category.NewCategoryID);
                }
              
                if (null != customer)
                {
                    // The match uses NewCustomerID, not object identity, so any Customer instance
                    // carrying the same ID selects the same rows.
                    query = query.Where(t =>t.Customer.NewCustomerID==customer.NewCustomerID);
                }


                if (!string.IsNullOrEmpty(NameValue))
                {
                    // Contains becomes a substring match in SQL, so "PT" matches "PT100" as well
                    // as "XPTY".
                    query = query.Where(t => t.Name.Contains(NameValue));
                }

                if (!string.IsNullOrEmpty(ModelValue))
                {
                    query = query.Where(t => t.Model.Contains(ModelValue));     
                }

                if (!string.IsNullOrEmpty(FactoryNoValue))
                {
                    query = query.Where(t => t.FactoryNo.Contains(FactoryNoValue));

                }

                if (!string.IsNullOrEmpty(SampleNoValue))
                {
                    query = query.Where(t => t.SampleNo.Contains(SampleNoValue));

                }

                if (!string.IsNullOrEmpty(DUTNoValue))
                {
                    // DUTNo is checked for null before Contains is applied. The other text filters
                    // have no such check.
                    query = query.Where(t => t.DUTNo != null && t.DUTNo.Contains(DUTNoValue));
                }

                // Load runs the query and attaches the results to this new context, so UUTs.Local
                // holds exactly the matching UUTs. When nothing matches, it is an empty
                // collection, not null.
                query.Load();
                return context.UUTs.Local;
            }
        }
		
		 /// <summary>
		 /// Runs the same search as the overload above without the category filter, and adds exact
		 /// matches on the input signal range and unit.
		 /// </summary>
		 public static ObservableCollection<UUT> GetDataByCondition(UUTType type, Customer customer, string NameValue, string ModelValue, string FactoryNoValue, string SampleNoValue, double? inputSignalLRV, double? inputSignalURV, string unit, string DUTNoValue = "")
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                IQueryable<UUT> query = context.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory).Where(t => t.IsDelete != true);
                if (null != type)
                {
                    query = query.Where(t => t.UUTTypeID == type.UUTTypeID);
                }

                if (null != customer)
                {
                    query = query.Where(t =>t.Customer.NewCustomerID==customer.NewCustomerID);
                }


                if (!string.IsNullOrEmpty(NameValue))
                {
                    query = query.Where(t => t.Name.Contains(NameValue));
                }

                if (!string.IsNullOrEmpty(ModelValue))
                {
                    query = query.Where(t => t.Model.Contains(ModelValue));     
                }

                if (!string.IsNullOrEmpty(FactoryNoValue))
                {
                    query = query.Where(t => t.FactoryNo.Contains(FactoryNoValue));

                }

                if (!string.IsNullOrEmpty(SampleNoValue))
                {
                    query = query.Where(t => t.SampleNo.Contains(SampleNoValue));

                }

                if (!string.IsNullOrEmpty(DUTNoValue))
                {
                    query = query.Where(t => t.DUTNo != null && t.DUTNo.Contains(DUTNoValue));
                }
                if( inputSignalLRV.HasValue ) {
                    // Uses exact double equality: with inputSignalLRV 0, only rows whose stored
                    // lower value is exactly 0 match. Rows with no stored value are excluded.
                    query = query.Where(t => t.InputSignalLRV.HasValue && t.InputSignalLRV.Value.Equals(inputSignalLRV.Value));
                }

                if (inputSignalURV.HasValue)
                    query = query.Where(t => t.InputSignalURV.HasValue && t.InputSignalURV.Value.Equals(inputSignalURV.Value));

                if (!string.IsNullOrEmpty(unit))
                    query = query.Where(t => t.InputSignalUnit.Equals(unit));

                query.Load();
                return context.UUTs.Local;
            }
        }

        /// <summary>
        /// nType chooses which date column DateLow and DateHigh filter and sort on: 1 create, 2
        /// update, 3 calibration, 4 due, 5 receive, 6 manufacture. Any other value applies no date
        /// filter and sorts by creation date. Unlike the other overloads, this one returns null
        /// when nothing is found.
        /// </summary>
        public static ObservableCollection<UUT> GetDataByCondition(PagingConfig pagingConfig, int nType, int uutTypeID, 
            string customerText, string NameValue, string ModelValue, string Manufacture, string FactoryNoValue, 
            string SampleNoValue, string ConsignationNoValue, string ReserveNoOneValue, string ReserveNoTwoValue, 
            string PressureRangeValue, string PressureRangeValue1, string OperatorValue, DateTime? DateLow, DateTime? DateHigh, 
            bool IsOverdue, bool IsNullDueDate, int CycleCal, string installLocation, string DUTNoValue="")
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // There is no Include here, so the Customer and UUTCategory navigations are not
                // eager-loaded for the returned entities.
                IQueryable<UUT> query = context.UUTs.Where(t => t.IsDelete != true);
                if (uutTypeID != 0)
                {
                    query = query.Where(t => t.UUTTypeID == uutTypeID);
                }
                else
                {
                    // When uutTypeID is 0, the search is limited to the IDs this helper returns.
                    // Rows whose UUTTypeID is null cannot satisfy the Contains test.
                    List<int> uutTypeIDList=UUTTypeHelper.GetAllUUTTypeIDList();
                    query = query.Where(t=>uutTypeIDList.Contains(t.UUTTypeID.Value));
                }
                if (!string.IsNullOrEmpty(customerText))
                {
                    //查找有类似客户姓名的客户
                    IQueryable<Customer> customers = context.Customers
                       .Where(t => t.IsDelete != true && t.Name.Contains(customerText));
                    //根据这些客户，查找相关的UUT,

                    query = query.Where(t => customers.Any(c => c.NewCustomerID.Contains(t.NewCustomerID)));
                }

                if (!string.IsNullOrEmpty(NameValue))
                {
                    query = query.Where(t => t.Name.Contains(NameValue));
                }

                if (!string.IsNullOrEmpty(ModelValue))
                {
                    query = query.Where(t => t.Model.Contains(ModelValue));
                }

                if (!string.IsNullOrEmpty(Manufacture))
                {
                    query = query.Where(t => t.ManufacturerName.Contains(Manufacture));
                }

                if (!string.IsNullOrEmpty(installLocation))
                {
                    query = query.Where(t => t.InstallLocation.Contains(installLocation));
                }

                if (!string.IsNullOrEmpty(FactoryNoValue))
                {
                    query = query.Where(t => t.FactoryNo.Contains(FactoryNoValue));

                }

                if (!string.IsNullOrEmpty(SampleNoValue))
                {
                    query = query.Where(t => t.SampleNo.Contains(SampleNoValue));
                }

                if (!string.IsNullOrEmpty(DUTNoValue))
                {
                    query = query.Where(t =>t.DUTNo!=null&& t.DUTNo.Contains(DUTNoValue));
                }
                if (!string.IsNullOrEmpty(ConsignationNoValue))
                {
                    query = query.Where(t => t.ConsignationNo.Contains(ConsignationNoValue));
                }
                if (!string.IsNullOrEmpty(ReserveNoOneValue))
                {
                    query = query.Where(t => t.ReserveNoOne.Contains(ReserveNoOneValue));
                }
                if (!string.IsNullOrEmpty(ReserveNoTwoValue))
                {
                    query = query.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwoValue));
                }
                if (!string.IsNullOrEmpty(PressureRangeValue))
                {
                    // Matches InputSignalString exactly against either of two forms.
                    // PressureRangeValue1 is used only when PressureRangeValue is non-empty.
                    query = query.Where(t => t.InputSignalString.Equals(PressureRangeValue) || t.InputSignalString.Equals(PressureRangeValue1));
                }
                if (!string.IsNullOrEmpty(OperatorValue))
                {
                    query = query.Where(t => t.Operator.Contains(OperatorValue));
                }
                // CycleCal 1 keeps cyclic-calibration rows, 2 keeps rows where the flag is false
                // or null, and any other value leaves this unfiltered.
                if (CycleCal == 1)
                {
                    query = query.Where(t => t.IsCycleCal == true);
                }else if(CycleCal==2)
                {
                    query = query.Where(t => t.IsCycleCal != true);
                }
                if (nType == 1)
                {
                    // Ranges are half-open, with DateLow inclusive and DateHigh exclusive. For
                    // example, midnight of one day to midnight of the next covers exactly that
                    // day.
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
                    // For due dates the two flags choose the set. With neither flag, rows with a
                    // due date inside the range are kept. IsOverdue keeps rows outside the range
                    // instead. IsNullDueDate also adds rows with no due date. No SQL ordering is
                    // applied in this mode; sorting happens after loading.
                    if (!IsOverdue && !IsNullDueDate)
                    {
                        query = query.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh);
                    }
                    else if (IsOverdue && !IsNullDueDate)
                    {
                        query = query.Where(t => t.DueDate < DateLow || t.DueDate > DateHigh);
                    }
                    else if (!IsOverdue && IsNullDueDate)
                    {
                        query = query.Where(t => ((t.DueDate >= DateLow && t.DueDate < DateHigh) || (t.DueDate.HasValue == false)));
                    }
                    else if (IsOverdue && IsNullDueDate)
                    {
                        query = query.Where(t => (t.DueDate < DateLow || t.DueDate > DateHigh || (t.DueDate.HasValue == false)));
                    }
                }
                else if (nType == 5)
                {
                    query = query.Where(t => t.ReceiveDate >= DateLow && t.ReceiveDate < DateHigh).OrderByDescending(t => t.ReceiveDate);
                }
                else if (nType == 6)
                {
                    query = query.Where(t => t.ManufactureDate >= DateLow && t.ManufactureDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                }
                else
                {
                    query = query.OrderByDescending(t => t.CreateDate);
                }

                // ToList runs the paged query, but the method then returns context.UUTs.Local
                // instead of this list, so the result is whatever UUTs this context tracks after
                // the query. The sequence starts one past the skipped rows, so SkipCount 20 gives
                // 21; without a paging config it is null.
                query.TurnToPage(pagingConfig, p => p.CreateDate).ToList().SetSequence(pagingConfig != null ? pagingConfig.SkipCount + 1 : null);
                if (context.UUTs.Local != null && context.UUTs.Local.Count > 0)
                {
                    if (nType == 4)
                    {
                        // Due-date mode sorts in memory, latest due date first, into a new
                        // collection separate from the context's Local view.
                        return (new ObservableCollection<UUT>(context.UUTs.Local.OrderByDescending(t => t.DueDate)));
                    }
                    return context.UUTs.Local;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null when the logged-in operator has no matching UUT. The view is used only to
        /// find the ID, and the UUT entity is then loaded separately.
        /// </summary>
        public static UUT GetLastUpdateUUT(UUTType type)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                IQueryable<UUTView> query = context.UUTViews
                   .Where(t => t.IsDelete != true && t.IsTemplate != true);
                if (null != type)
                {
                    query = query.Where(t => t.UUTTypeID == type.UUTTypeID);
                }
                // The current time is taken once and captured, so the query compares CreateDate
                // against one fixed value.
                var thatDay = DateTime.Now;
                query = query.Where(t => t.CreateDate < thatDay);  //仪器送检日期小于电脑当日时间
                query = query.Where(t => t.Operator == _App.LoginUser);    //登录者
                // Sorting by highest UpdateDate first makes FirstOrDefault return the most
                // recently updated record.
                query = query.OrderByDescending(t => t.UpdateDate);
                UUTView uutView = query.FirstOrDefault();
                UUT uut = null;
                if (uutView != null)
                {
                
                    // The lookup is by UUTID. If this row is not found in the UUTs set, uut stays
                    // null and the method returns null.
                    uut = context.UUTs.Where(t => t.UUTID == uutView.UUTID).FirstOrDefault();
                }
                //查找出来 elementdata等相关属性，以便指定的操作确认时的判断
                if (uut != null)
                {
                    // Reloads the UUT through GetDataByUUTID using this same context and replaces
                    // the instance found above.
                    uut = GetDataByUUTID(uut.UUTID,context);

                    //UUTView里不能包含等级的属性
                    if (!string.IsNullOrEmpty(uut.TMPLevelID))
                    {
                        // Known levels are mapped to the shared static instances by LevelID. Any
                        // other ID is read from the database and gets its resources through
                        // SetResources.
                        if (uut.TMPLevelID == TemperatureUUTCalibrationLevel.UnKnown.LevelID)
                        {
                            uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.UnKnown;
                        }
                        else if (uut.TMPLevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
                        {
                            uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.WorkingStandard;
                        }
                        else if (uut.TMPLevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
                        {
                            uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.ClassOne;
                        }
                        else if (uut.TMPLevelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
                        {
                            uut.TemperatureCalibrationLevel = TemperatureUUTCalibrationLevel.ClassTwo;
                        }
                        else
                        {
                            uut.TemperatureCalibrationLevel = context.TemperatureUUTCalibrationLevels.Where(t => t.LevelID == uut.TMPLevelID).FirstOrDefault();
                            TemperatureUUTCalibrationLevelDAO.SetResources(uut.TemperatureCalibrationLevel);
                        }
                    }

                   
                    var uutEntry = context.Entry(uut);
                    // Detaching stops this context from tracking the UUT, so later changes to it,
                    // such as the class default below, are not tracked here.
                    uutEntry.State = System.Data.Entity.EntityState.Detached;

                    if (!uut.UUTClassID.HasValue && uut.CurrentUUTType != null)
                    {
                        // When no class ID is stored, it takes the ClassID of CurrentUUTType, if
                        // that is set.
                        uut.UUTClassID = uut.CurrentUUTType.ClassID;
                    }
                }
                return uut;
            }
        }
    }
}
