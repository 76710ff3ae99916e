/*
 * Reads and maintains UUT records through an Entity Framework context. Most methods open a
 * short-lived Cal2Context and start from UUTViews without rows flagged IsDelete. They add one
 * Where per non-empty search value, order and page the query through
 * IQueryableExtensions.TurnToPage, then pass the loaded page to SetSequence. Most paged list
 * methods hand back the context's Local collection, which holds the view rows that running the
 * query attached, rather than the list they built. ApplyCalStatusFilter and GetUUTViews are shared
 * filter builders, so GetDataCountNew and GetDataByConditionNew count and fetch with one filter
 * definition. Copy, Delete and SetAsTemplate write UUT rows and report success as SaveChanges
 * affecting at least one row, while FilterByUUTCategory works only in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Data.Entity;
using Cal2.DomainModel;
using Cal2.DomainModel.Multimeter;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Extensions;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;
using System.Data;
using Cal2.Core;
using System.Collections.ObjectModel;
using Cal2.Core.Services;
using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.CommonResx.Treeview;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// Static-only access class with no fields besides the two status constants; every method
    /// creates and disposes its own context, so objects returned by one call are not tracked by any
    /// later call.
    /// </summary>
    public class UUTViewDAO
    {
        #region 校準狀態
        /// <summary>
        /// 常數：全部狀態
        /// </summary>
        public const int UUT_CAL_STATUS_ALL_STATUS_ID = -1;
        /// <summary>
        /// 常數：除(1.準備校驗和2.校驗中)外之所有狀態
        /// </summary>
        public const int UUT_CAL_STATUS_FINISHED_STATUS_ID = -2; //校驗完成
        #endregion 校準狀態

        /// <summary>
        /// 取得所有UUTViewL列表資料
        /// </summary>
        /// <param name="pagingConfig"></param>
        /// <param name="NoItem"></param>
        /// <param name="NoValue"></param>
        /// <param name="uutType"></param>
        /// <param name="searchConditions"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTView> GetData(PagingConfig pagingConfig, ScannerDataSubType NoItem, string NoValue, UUTType uutType, UUTView searchConditions, int calStatusFilterID = UUT_CAL_STATUS_ALL_STATUS_ID)
        {
            IApp app = Application.Current as IApp;
            
            // The context lives only for this call; the collection returned below is filled from
            // it before it is disposed.
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                // Comparing with != true rather than == false means that, in C# terms, a row with
                // a null IsDelete counts as not deleted and is kept.
                IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true);

                // searchConditions is read only for IsTemplate, so it must not be null. A template
                // search keeps only template rows; any other search keeps rows whose IsTemplate is
                // false or null.
                if (searchConditions.IsTemplate == true)
                {
                    linq = linq.Where(t => t.IsTemplate == true);
                }
                else
                {
                    linq = linq.Where(t => t.IsTemplate != true);
                }

                // For a process-instrument class only the type ID has to match. For any other
                // class both UUTClassID and UUTTypeID must equal the values on uutType.
                if (uutType != null)
                {
                    if (UUTClassificationConstant.IsProcessInstrument(uutType.ClassID))
                        linq = linq.Where(t => t.UUTTypeID == uutType.UUTTypeID);
                    else
                        linq = linq.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);
                }
                else
                {
                    // Without a type, rows are limited to the type IDs UUTTypeHelper reports, so
                    // views of types outside that list never appear, even with no other filter.
                    List<int> uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                    linq = linq.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                }

                // NoItem selects the column NoValue is searched in, by substring. An empty
                // NoValue, or a SubTypeID other than the six codes handled, adds no filter.
                // Example: SubTypeID 200 with NoValue "A1" keeps rows whose FactoryNo contains
                // "A1".
                if (NoItem != null)
                {
                    if (!string.IsNullOrEmpty(NoValue))
                    {
                        if (NoItem.SubTypeID == 400)
                            linq = linq.Where(t => t.ConsignationNo.Contains(NoValue)); // Old:"委託單號"
                        else if (NoItem.SubTypeID == 200)
                            linq = linq.Where(t => t.FactoryNo.Contains(NoValue)); // Old:"出廠編號"
                        else if (NoItem.SubTypeID == 300)
                            linq = linq.Where(t => t.SampleNo.Contains(NoValue)); // Old:"樣品編號"
                        else if (NoItem.SubTypeID == 500)
                            linq = linq.Where(t => t.ReserveNoOne.Contains(NoValue)); //預留One
                        else if (NoItem.SubTypeID == 600)
                            linq = linq.Where(t => t.ReserveNoTwo.Contains(NoValue)); //預留Two
                        else if (NoItem.SubTypeID == 1000)
                            linq = linq.Where(t => t.DUTNo != null && t.DUTNo.Contains(NoValue)); //送測編號
                    }
                }

                //列寫校驗狀態過濾
                linq = ApplyCalStatusFilter(linq, calStatusFilterID);

                // Select data's order to be stable.
                linq = linq.OrderBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate);

                // Turn to paging data
                var v =  IQueryableExtensions.TurnToPage<UUTView>(linq, pagingConfig).ToList();

                // 序號
                IQueryableExtensions.SetSequence<UUTView>(v,
                    pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1, 1, 0, int.MaxValue);

                // ToList above ran the query ordered by UUTTypeID, then newest CreateDate, and
                // attached the page's rows to the context. SetSequence was given those same
                // instances, so Local holds the page in load order, and the list v itself is not
                // returned. The start value passed is SkipCount + 1, for example 41 after 40
                // skipped rows, or null without paging.
                ObservableCollection<UUTView> temp = ctx.UUTViews.Local;

                // 返回視圖模型的源集合
                return temp;
            }
        }

        /// <summary>
        /// 取得指定條件的UUTView集合
        /// </summary>
        /// <param name="pagingConfig"></param>
        /// <param name="nType"></param>
        /// <param name="type"></param>
        /// <param name="customerText"></param>
        /// <param name="NameValue"></param>
        /// <param name="ModelValue"></param>
        /// <param name="FactoryNoValue"></param>
        /// <param name="SampleNoValue"></param>
        /// <param name="ConsignationNoValue"></param>
        /// <param name="ReserveNoOneValue"></param>
        /// <param name="ReserveNoTwoValue"></param>
        /// <param name="PressureRangeValue"></param>
        /// <param name="PressureRangeValue1"></param>
        /// <param name="OperatorValue"></param>
        /// <param name="DateLow"></param>
        /// <param name="DateHigh"></param>
        /// <param name="IsOverdue"></param>
        /// <param name="IsNullDueDate"></param>
        /// <param name="CycleCal"></param>
        /// <param name="installLocation"></param>
        /// <param name="Manufacturer"></param>
        /// <param name="connectionType"></param>
        /// <param name="otherInformation"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTView> GetDataByCondition(PagingConfig pagingConfig, int nType, Cal2.Wpf.ModuleBase.UUTType type, 
            string customerText, string NameValue, string ModelValue, string FactoryNoValue, string SampleNoValue, string ConsignationNoValue,
            string ReserveNoOneValue, string ReserveNoTwoValue, string PressureRangeValue, string PressureRangeValue1, string OperatorValue, DateTime DateLow, DateTime DateHigh,
            bool IsOverdue, bool IsNullDueDate, int CycleCal, string installLocation, bool isTemplate, string Manufacturer = "",
            string connectionType = "", string otherInformation = "",string  DUTNoValue="", int calStatusFilterID = UUT_CAL_STATUS_ALL_STATUS_ID)
        {
            IApp app = Application.Current as IApp;
            
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                // Every filter below is added only when its argument is non-empty and all of them
                // combine with AND, so an empty search returns every non-deleted row of the chosen
                // template kind.
                IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true);
                if (isTemplate)
                {
                    linq = linq.Where(t => t.IsTemplate == true);
                }
                else
                {
                    linq = linq.Where(t => t.IsTemplate != true);
                }

                // Unlike GetData, a given type is matched on UUTTypeID alone, whatever its class.
                if (type != null)
                    linq = linq.Where(t => t.UUTTypeID == type.UUTTypeID);
                else
                {
                    List<int> uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                    linq = linq.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                }

                // CustomerName is tested for null before Contains; the other text columns below
                // are searched with Contains alone.
                if (!string.IsNullOrEmpty(customerText))
                    linq = linq.Where(t => t.CustomerName != null && t.CustomerName.Contains(customerText));

                if (!string.IsNullOrEmpty(NameValue))
                    linq = linq.Where(t => t.Name.Contains(NameValue));

                if (!string.IsNullOrEmpty(ModelValue))
                    linq = linq.Where(t => t.Model.Contains(ModelValue));

                if (!string.IsNullOrEmpty(installLocation))
                    linq = linq.Where(t => t.InstallLocation.Contains(installLocation));

                if (!string.IsNullOrEmpty(FactoryNoValue))
                    linq = linq.Where(t => t.FactoryNo.Contains(FactoryNoValue));

                if (!string.IsNullOrEmpty(SampleNoValue))
                    linq = linq.Where(t => t.SampleNo.Contains(SampleNoValue));

                //送測編號
                if (!string.IsNullOrEmpty(DUTNoValue))
                    linq = linq.Where(t => t.DUTNo !=null && t.DUTNo.Contains(DUTNoValue));

                if (!string.IsNullOrEmpty(ConsignationNoValue))
                    linq = linq.Where(t => t.ConsignationNo.Contains(ConsignationNoValue));

                if (!string.IsNullOrEmpty(ReserveNoOneValue))
                    linq = linq.Where(t => t.ReserveNoOne.Contains(ReserveNoOneValue));

                if (!string.IsNullOrEmpty(ReserveNoTwoValue))
                    linq = linq.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwoValue));

                //检查是否与校验物量程匹配
                if (!string.IsNullOrEmpty(PressureRangeValue))
                {
                    // The set holds the value with the ASCII '~' and with the full-width '～', so a
                    // range typed either way can match. When the value has no '~', both entries
                    // are equal and the set keeps one. Example: "(0~10)MPa" gives "(0~10)MPa" and
                    // "(0～10)MPa".
                    var rangeValues = new HashSet<string> { PressureRangeValue, PressureRangeValue.Replace("~", "～") };

                    // The second range value and its tilde variant are added only when given, so
                    // an empty PressureRangeValue1 leaves at most two candidates.
                    if (!string.IsNullOrEmpty(PressureRangeValue1))
                    {
                        rangeValues.Add(PressureRangeValue1);
                        rangeValues.Add(PressureRangeValue1.Replace("~", "～"));
                    }

                    // This overload matches when InputSignalString contains any candidate as a
                    // substring, so "(0~10)MPa" also matches a longer stored string that includes
                    // it. The two tree-node overloads compare whole strings instead.
                    linq = linq.Where(t => rangeValues.Any(p => t.InputSignalString.Contains(p)));
                }


                if (!string.IsNullOrEmpty(OperatorValue))
                    linq = linq.Where(t => t.Operator.Contains(OperatorValue));

                if (!string.IsNullOrEmpty(Manufacturer))
                    linq = linq.Where(t => t.ManufacturerName.Contains(Manufacturer));

                if (!string.IsNullOrEmpty(connectionType))
                    linq = linq.Where(t => t.ConnectionType.Contains(connectionType));

                if (!string.IsNullOrEmpty(otherInformation))
                    linq = linq.Where(t => t.OtherInformation.Contains(otherInformation));

                //列写校验状态过滤
                linq = ApplyCalStatusFilter(linq, calStatusFilterID);

                //循环校驗
                if (CycleCal == 1)
                    linq = linq.Where(t => t.IsCycleCal == true);
                else if (CycleCal == 2)
                    linq = linq.Where(t => t.IsCycleCal != true);

                // nType picks the date column for the half-open range from DateLow up to but
                // excluding DateHigh: 1 CreateDate, 2 UpdateDate, 3 CalDate, 4 DueDate, 5
                // ReceiveDate, 6 ManufactureDate. Any other value applies no date filter and sorts
                // by newest CreateDate. Because DateHigh is excluded, midnight of one day to
                // midnight of the next covers that single day.
                if (nType == 1)
                {
                    linq = linq.Where(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh).OrderByDescending(t => t.CreateDate);
                }
                else if (nType == 2)
                {
                    linq = linq.Where(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh).OrderByDescending(t => t.UpdateDate);
                }
                else if (nType == 3)
                {
                    linq = linq.Where(t => t.CalDate >= DateLow && t.CalDate < DateHigh).OrderByDescending(t => t.CalDate);
                }
                else if (nType == 4)
                {
                    // Today is taken at midnight, so DueDate < dateNow counts as overdue only the
                    // items due before today; an item due today is not overdue.
                    DateTime dateNow = DateTime.Now.Date;

                    // The two flags widen the window with OR. IsOverdue adds rows already past
                    // due, and IsNullDueDate adds rows with no due date, which the range test
                    // alone never matches. No ordering is added for this code; the DueDate sort is
                    // done in memory before returning.
                    if (!IsOverdue && !IsNullDueDate)
                    {
                        linq = linq.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh);
                    }
                    else if (IsOverdue && !IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate < dateNow);
                    }
                    else if (!IsOverdue && IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate.HasValue == false);
                    }
                    else if (IsOverdue &&  IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate < dateNow || t.DueDate.HasValue == false);
                    }
                }
                else if (nType == 5)
                {
                    // Rows are filtered by ReceiveDate but sorted by ManufactureDate.
                    linq = linq.Where(t => t.ReceiveDate >= DateLow && t.ReceiveDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                }
                else if (nType == 6)
                {
                    linq = linq.Where(t => t.ManufactureDate >= DateLow && t.ManufactureDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                }
                else
                {
                    // Select UUT's order to be stable.
                    linq = linq.OrderByDescending(t => t.CreateDate);
                }

               var resultlinq= IQueryableExtensions.TurnToPage<UUTView, DateTime?>(linq, pagingConfig, t=>t.CreateDate,false);
                // ToList is where the composed query runs; every filter above is deferred until
                // here. The rows it loads are the ones the context tracks and later exposes
                // through Local.
                List<UUTView> rlinq = resultlinq.ToList();

                // The value passed is SkipCount + 1, so after 40 skipped rows it is 41; without a
                // paging config a null start is passed.
                IQueryableExtensions.SetSequence<UUTView>(rlinq,
                    pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1, 1, 0, int.MaxValue);

                // The loop changes the loaded instances, which are the same objects held in Local.
                // The returned collection therefore carries the name from GetUUTTypeChineseName,
                // the TesterName from Util.GetResEnString, and an UpdateDate that falls back to
                // CreateDate when it is null.
                foreach (var m in rlinq)
                {
                    m.UUTTypeName= Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTTypeChineseName(m.UUTTypeID.Value);
                    m.TesterName=Util.GetResEnString(m.TesterName);

                    if (m.UpdateDate == null)
                    {
                        // This only alters the object in memory; SaveChanges is never called, and
                        // the context is disposed on return.
                        m.UpdateDate = m.CreateDate;
                    }
                } 

                // For nType 4 the rows are copied into a new collection sorted by DueDate, latest
                // first. Every other code returns Local itself in load order.
                ObservableCollection<UUTView> temp1 = ctx.UUTViews.Local;
                if (temp1 != null)
                {
                    if (nType == 4)
                        return new ObservableCollection<UUTView>(from UUTView t in ctx.UUTViews.Local orderby t.DueDate descending select t);

                    return ctx.UUTViews.Local;
                }

                return null;
            }
        }

        /// <summary>
        /// Variant driven by a tree node instead of a UUTType. It has no connection-type,
        /// other-information or status parameters and keeps only rows in the four finished
        /// calibration statuses. Unlike the first overload, it does not fill UUTTypeName or
        /// TesterName, and it leaves UpdateDate as loaded.
        /// </summary>
        public static ObservableCollection<UUTView> GetDataByCondition(PagingConfig pagingConfig, int nType, Cal2.Wpf.CommonResx.Treeview.TreeViewNode uutTypeNode,
            string customerText, string NameValue, string ModelValue, string FactoryNoValue, string SampleNoValue, string ConsignationNoValue,
            string ReserveNoOneValue, string ReserveNoTwoValue, string PressureRangeValue, string PressureRangeValue1, string OperatorValue, DateTime DateLow, DateTime DateHigh,
            bool IsOverdue, bool IsNullDueDate, int CycleCal, string installLocation, bool isTemplate, string Manufacturer = "",string DUTNoValue="")
        {
            IApp app = Application.Current as IApp;

            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {

                IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true);
                if (isTemplate)
                {
                    linq = linq.Where(t => t.IsTemplate == true);
                }
                else
                {
                    linq = linq.Where(t => t.IsTemplate != true);
                }

                // The known-type restriction is applied in every case, so a node filter below can
                // only narrow it. A null node, or a node of a kind other than the three handled,
                // leaves just this restriction.
                var uutTypeIDList2 = UUTTypeHelper.GetAllUUTTypeIDList();
                linq = linq.Where(t => uutTypeIDList2.Contains(t.UUTTypeID.Value));

                if (uutTypeNode != null)
                {
                    // The node's DataContext must be the model type that fits the node class
                    // (UUTType here, UUTClassification below), because the result of the 'as' cast
                    // is dereferenced without a null check.
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        int? uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        linq = linq.Where(t => t.UUTTypeID == uutTypeID);
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        // A process-instrument class is expanded into the type list from
                        // UUTTypeConstant.GetProcessInstruments and matched by type; other classes
                        // are matched on UUTClassID.
                        int? uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        //儀表狀態下的校驗儀，需要同時添加IR1000和IR1100
                        if (UUTClassificationConstant.IsProcessInstrument(uutClassID.Value))
                        {
                            List<int> subUUTTypes = UUTTypeConstant.GetProcessInstruments(uutClassID.Value);
                            linq = linq.Where(t => subUUTTypes.Any(o => o == t.UUTTypeID.Value));
                        }
                        else
                        {
                            linq = linq.Where(t => t.UUTClassID == uutClassID);
                        }
                    }
                    else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                    {
                        // A group node contributes the type IDs that GetUUTTypeIDList puts into
                        // the list passed in, held as long values; an empty list matches no row.
                        List<long> uutTypeIDList = new List<long>();
                        UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
                        linq = linq.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                    }
                }

                if (!string.IsNullOrEmpty(customerText))
                    linq = linq.Where(t => t.CustomerName != null && t.CustomerName.Contains(customerText));

                if (!string.IsNullOrEmpty(NameValue))
                    linq = linq.Where(t => t.Name.Contains(NameValue));

                if (!string.IsNullOrEmpty(ModelValue))
                    linq = linq.Where(t => t.Model.Contains(ModelValue));

                if (!string.IsNullOrEmpty(installLocation))
                    linq = linq.Where(t => t.InstallLocation.Contains(installLocation));

                if (!string.IsNullOrEmpty(FactoryNoValue))
                    linq = linq.Where(t => t.FactoryNo.Contains(FactoryNoValue));

                if (!string.IsNullOrEmpty(SampleNoValue))
                    linq = linq.Where(t => t.SampleNo.Contains(SampleNoValue));

                //送測編號
                if (!string.IsNullOrEmpty(DUTNoValue))
                    linq = linq.Where(t => t.DUTNo != null && t.DUTNo.Contains(DUTNoValue));

                if (!string.IsNullOrEmpty(ConsignationNoValue))
                    linq = linq.Where(t => t.ConsignationNo.Contains(ConsignationNoValue));

                if (!string.IsNullOrEmpty(ReserveNoOneValue))
                    linq = linq.Where(t => t.ReserveNoOne.Contains(ReserveNoOneValue));

                if (!string.IsNullOrEmpty(ReserveNoTwoValue))
                    linq = linq.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwoValue));

                // Here range matching is exact equality against either value, without the tilde
                // variants, so a stored '～' does not match a typed '~'.
                if (!string.IsNullOrEmpty(PressureRangeValue))
                    linq = linq.Where(t => t.InputSignalString.Equals(PressureRangeValue) || t.InputSignalString.Equals(PressureRangeValue1));

                if (!string.IsNullOrEmpty(OperatorValue))
                    linq = linq.Where(t => t.Operator.Contains(OperatorValue));
                
                if (!string.IsNullOrEmpty(Manufacturer))
                    linq = linq.Where(t => t.ManufacturerName.Contains(Manufacturer));

                // 列写校验状态过滤
                linq = linq.Where(t => t.CalStatusID == Cal2.DomainModel.UUTCalStatus.DataGenerated.ID ||
                    t.CalStatusID == Cal2.DomainModel.UUTCalStatus.Passed.ID ||
                    t.CalStatusID == Cal2.DomainModel.UUTCalStatus.Failed.ID ||
                    t.CalStatusID == Cal2.DomainModel.UUTCalStatus.Certificated.ID
                    );

                // CycleCal 1 keeps cyclic-calibration rows, 2 keeps all others including a null
                // flag, and any other value leaves the flag unfiltered. The status filter just
                // above is the same set ApplyCalStatusFilter uses for
                // UUT_CAL_STATUS_FINISHED_STATUS_ID, written inline.
                if (CycleCal == 1)
                    linq = linq.Where(t => t.IsCycleCal == true);
                else if (CycleCal == 2)
                    linq = linq.Where(t => t.IsCycleCal != true);

                if (nType == 1)
                {
                    linq = linq.Where(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh).OrderByDescending(t => t.CreateDate);
                }
                else if (nType == 2)
                {
                    linq = linq.Where(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh).OrderByDescending(t => t.UpdateDate);
                }
                else if (nType == 3)
                {
                    linq = linq.Where(t => t.CalDate >= DateLow && t.CalDate < DateHigh).OrderByDescending(t => t.CalDate);
                }
                else if (nType == 4)
                {
                    DateTime dateNow = DateTime.Now.Date;

                    if (!IsOverdue && !IsNullDueDate)
                    {
                        linq = linq.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh);
                    }
                    else if (IsOverdue && !IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate < dateNow);
                    }
                    else if (!IsOverdue && IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate.HasValue == false);
                    }
                    else if (IsOverdue && IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate < dateNow || t.DueDate.HasValue == false);
                    }
                    // Unlike the first overload, nType 4 also orders the query by DueDate, so
                    // TurnToPage receives a DueDate-ordered query before the in-memory re-sort
                    // below.
                    linq = linq.OrderByDescending(t => t.DueDate);
                }
                else if (nType == 5)
                {
                    linq = linq.Where(t => t.ReceiveDate >= DateLow && t.ReceiveDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                }
                else if (nType == 6)
                {
                    linq = linq.Where(t => t.ManufactureDate >= DateLow && t.ManufactureDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                }
                else
                {
                    // Select UUT's order to be stable.
                    linq = linq.OrderByDescending(t => t.CreateDate);
                }

                // ToList loads the page into the context; v is kept only to pass to SetSequence.
                List<UUTView> v = IQueryableExtensions.TurnToPage<UUTView, DateTime?>(linq, pagingConfig, t => t.CreateDate, false).ToList();

                IQueryableExtensions.SetSequence<UUTView>(v,
                    pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1, 1, 0, int.MaxValue);
                
                // Same return rule as the first overload: a DueDate-sorted copy for nType 4,
                // otherwise the Local collection itself.
                ObservableCollection<UUTView> temp1 = ctx.UUTViews.Local;
                if (temp1 != null)
                {
                    if (nType == 4)
                        return new ObservableCollection<UUTView>(from UUTView t in ctx.UUTViews.Local orderby t.DueDate descending select t);

                    return ctx.UUTViews.Local;
                }

                return null;
            }
        }

        /// <summary>
        /// 按送測號碼 抓資料
        /// </summary>
        public static ObservableCollection<UUTView> GetDataByCondition(SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig,
            int nType, Cal2.Wpf.CommonResx.Treeview.TreeViewNode uutTypeNode,
            string customerText, string NameValue, string ModelValue, string FactoryNoValue, string SampleNoValue, string ConsignationNoValue,
            string ReserveNoOneValue, string ReserveNoTwoValue, string PressureRangeValue, string PressureRangeValue1, string OperatorValue, DateTime DateLow, DateTime DateHigh,
            bool IsOverdue, bool IsNullDueDate, int CycleCal, string installLocation, bool isTemplate, string Manufacturer = "",
            string connectionType = "", string otherInformation = "", int calStatusFilterID = UUTViewDAO.UUT_CAL_STATUS_ALL_STATUS_ID, 
            string DUTNoValue = "")
        //公共查詢工作窗口使用的方法
        {
            IApp app = Application.Current as IApp;

            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {

                IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true);
                if (isTemplate)
                {
                    linq = linq.Where(t => t.IsTemplate == true);
                }
                else
                {
                    linq = linq.Where(t => t.IsTemplate != true);
                }

                var uutTypeIDList2 = UUTTypeHelper.GetAllUUTTypeIDList();
                linq = linq.Where(t => uutTypeIDList2.Contains(t.UUTTypeID.Value));

                // A non-empty SearchConditionWithUUTType takes precedence, and the tree node is
                // then ignored. A row matches when its class, type or subtype is in the matching
                // ID list, so the three lists combine with OR.
                if (uutTypes != null && !uutTypes.IsEmpty())
                {
                    linq = linq.Where(t => uutTypes.UUTClassIDs.Contains(t.UUTClassID.Value)
                        || uutTypes.UUTTypeIDs.Contains(t.UUTTypeID.Value) || uutTypes.UUTSubTypeIDs.Contains(t.UUTSubTypeID));
                }
                else if (uutTypeNode != null)
                {
                    // Same node handling as the previous overload, including the rule that
                    // DataContext must fit the node kind.
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        int? uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        linq = linq.Where(t => t.UUTTypeID == uutTypeID);
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        //儀表狀態下的校驗儀，需要同時添加IR1000和IR1100
                        int? uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        if (UUTClassificationConstant.IsProcessInstrument(uutClassID.Value))
                        {
                            List<int> subUUTTypes = UUTTypeConstant.GetProcessInstruments(uutClassID.Value);
                            linq = linq.Where(t => subUUTTypes.Any(o => o == t.UUTTypeID.Value));
                        }
                        else
                        {
                            linq = linq.Where(t => t.UUTClassID == uutClassID);
                        }
                    }
                    else if (uutTypeNode is UUTTypeGroupTreeviewNode)
                    {
                        List<long> uutTypeIDList = new List<long>();
                        UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as UUTTypeGroupTreeviewNode, uutTypeIDList);
                        linq = linq.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                    }
                }

                if (!string.IsNullOrEmpty(customerText))
                    linq = linq.Where(t => t.CustomerName != null && t.CustomerName.Contains(customerText));

                if (!string.IsNullOrEmpty(NameValue))
                    linq = linq.Where(t => t.Name.Contains(NameValue));

                if (!string.IsNullOrEmpty(ModelValue))
                    linq = linq.Where(t => t.Model.Contains(ModelValue));

                if (!string.IsNullOrEmpty(installLocation))
                    linq = linq.Where(t => t.InstallLocation.Contains(installLocation));

                if (!string.IsNullOrEmpty(FactoryNoValue))
                    linq = linq.Where(t => t.FactoryNo.Contains(FactoryNoValue));

                if (!string.IsNullOrEmpty(SampleNoValue))
                    linq = linq.Where(t => t.SampleNo.Contains(SampleNoValue));

                if (!string.IsNullOrEmpty(DUTNoValue))
                    linq = linq.Where(t => t.DUTNo != null && t.DUTNo.Contains(DUTNoValue));

                if (!string.IsNullOrEmpty(ConsignationNoValue))
                    linq = linq.Where(t => t.ConsignationNo.Contains(ConsignationNoValue));

                if (!string.IsNullOrEmpty(ReserveNoOneValue))
                    linq = linq.Where(t => t.ReserveNoOne.Contains(ReserveNoOneValue));

                if (!string.IsNullOrEmpty(ReserveNoTwoValue))
                    linq = linq.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwoValue));

                // 检查是否与校验物量程匹配
                if (!string.IsNullOrEmpty(PressureRangeValue))
                {
#region 处理包含模式下的中文波浪号"~"与"～"的兼容性问题
                    var rangeValues = new HashSet<string> { PressureRangeValue, PressureRangeValue.Replace("~", "～") };

                    if (!string.IsNullOrEmpty(PressureRangeValue1))
                    {
                        rangeValues.Add(PressureRangeValue1);
                        rangeValues.Add(PressureRangeValue1.Replace("~", "～"));
                    }
#endregion

                    // Candidates are compared with the whole InputSignalString. With "(0~10)MPa"
                    // entered, a row storing "(0～10)MPa" matches, but a row whose string only
                    // contains it among other text does not.
                    linq = linq.Where(t => rangeValues.Contains(t.InputSignalString));
                }

                if (!string.IsNullOrEmpty(OperatorValue))
                    linq = linq.Where(t => t.Operator.Contains(OperatorValue));

                if (!string.IsNullOrEmpty(Manufacturer))
                    linq = linq.Where(t => t.ManufacturerName.Contains(Manufacturer));

                if (!string.IsNullOrEmpty(connectionType))
                    linq = linq.Where(t => t.ConnectionType.Contains(connectionType));

                if (!string.IsNullOrEmpty(otherInformation))
                    linq = linq.Where(t => t.OtherInformation.Contains(otherInformation));

                // Status filtering follows the caller's calStatusFilterID here, whereas the
                // previous overload fixes it to the finished statuses.
                linq = ApplyCalStatusFilter(linq, calStatusFilterID);

                if (CycleCal == 1)
                    linq = linq.Where(t => t.IsCycleCal == true);
                else if (CycleCal == 2)
                    linq = linq.Where(t => t.IsCycleCal != true);

                // Same date codes and due-date rules as the other overloads, with nType 4 ordered
                // by DueDate in the query.
                if (nType == 1)
                {
                    linq = linq.Where(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh).OrderByDescending(t => t.CreateDate);
                }
                else if (nType == 2)
                {
                    linq = linq.Where(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh).OrderByDescending(t => t.UpdateDate);
                }
                else if (nType == 3)
                {
                    linq = linq.Where(t => t.CalDate >= DateLow && t.CalDate < DateHigh).OrderByDescending(t => t.CalDate);
                }
                else if (nType == 4)
                {
                    DateTime dateNow = DateTime.Now.Date;

                    if (!IsOverdue && !IsNullDueDate)
                    {
                        linq = linq.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh);
                    }
                    else if (IsOverdue && !IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate < dateNow);
                    }
                    else if (!IsOverdue && IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate.HasValue == false);
                    }
                    else if (IsOverdue && IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate < dateNow || t.DueDate.HasValue == false);
                    }
                    linq = linq.OrderByDescending(t => t.DueDate);
                }
                else if (nType == 5)
                {
                    linq = linq.Where(t => t.ReceiveDate >= DateLow && t.ReceiveDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                }
                else if (nType == 6)
                {
                    linq = linq.Where(t => t.ManufactureDate >= DateLow && t.ManufactureDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                }
                else
                {
                    // Select UUT's order to be stable.
                    linq = linq.OrderByDescending(t => t.CreateDate);
                }

                // The CalDate ordering is added to the query TurnToPage returns, not to the
                // filtered query before it; ToList then runs the combined query.
                var query = IQueryableExtensions.TurnToPage<UUTView, DateTime?>(linq, pagingConfig, t => t.CreateDate, false);
                query = query.OrderByDescending(t=>t.CalDate);
                List<UUTView> v = query.ToList();

                IQueryableExtensions.SetSequence<UUTView>(v,
                    pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1, 1, 0, int.MaxValue);

                // For nType 4 the in-memory DueDate sort replaces the CalDate order; otherwise
                // Local is returned in the order rows were loaded.
                ObservableCollection<UUTView> temp1 = ctx.UUTViews.Local;
                if (temp1 != null)
                {
                    if (nType == 4)
                        return new ObservableCollection<UUTView>(from UUTView t in ctx.UUTViews.Local orderby t.DueDate descending select t);

                    return ctx.UUTViews.Local;
                }

                return null;
            }
        }

        /// <summary>
        /// 根据校驗狀態值過滤可用校驗狀態
        /// </summary>
        /// <param name="v"></param>
        /// <param name="calStatusFilterID"></param>
        /// <returns></returns>
        private static IQueryable<UUTView> ApplyCalStatusFilter(IQueryable<UUTView> v, int calStatusFilterID)
        {
            // -2 selects the four completed statuses, and a value of 0 or more must equal
            // CalStatusID exactly. Any other negative value, including -1, returns the query
            // untouched. Example: 3 keeps rows with CalStatusID 3, while -5 adds nothing.
            if (calStatusFilterID == UUT_CAL_STATUS_FINISHED_STATUS_ID)
            {
                // The IDs are copied into locals first, so the lambda captures plain int values
                // rather than reads of UUTCalStatus members.
                int passedID = UUTCalStatus.Passed.ID;
                int failedID = UUTCalStatus.Failed.ID;
                int dataGeneratedID = UUTCalStatus.DataGenerated.ID;
                int certificatedID = UUTCalStatus.Certificated.ID;
                return v.Where(t => t.CalStatusID == passedID || t.CalStatusID == failedID || t.CalStatusID == dataGeneratedID || t.CalStatusID == certificatedID);
            }
            else if (calStatusFilterID >= 0)
            {
                return v.Where(t => t.CalStatusID == calStatusFilterID);
            }
            return v;
        }

        /// <summary>
        /// 取得多功能表記錄模型列表
        /// </summary>
        /// <param name="pagingConfig"></param>
        /// <param name="name"></param>
        /// <param name="manufacturer"></param>
        /// <param name="model"></param>
        /// <param name="uutTypeId"></param>
        /// <param name="subUUTType"></param>
        /// <param name="displayBitsType"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTView> GetMultimeterModelByCondition(PagingConfig pagingConfig, string name, string manufacturer, string model,
            int uutTypeId, UUTType subUUTType, DisplayBitsType displayBitsType = DisplayBitsType.Unkown, string modelID = "")
        {
            IApp app = Application.Current as IApp;
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                // Candidates are only template rows of exactly uutTypeId that are not flagged
                // deleted.
                IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true && t.IsTemplate == true && t.UUTTypeID == uutTypeId);

                if (!string.IsNullOrEmpty(name))
                    linq = linq.Where(t => t.Name.Contains(name));

                if (!string.IsNullOrEmpty(manufacturer))
                    linq = linq.Where(t => t.ManufacturerName.Contains(manufacturer));

                if (!string.IsNullOrEmpty(model))
                    linq = linq.Where(t => t.Model.Contains(model));

                if (subUUTType != null)
                {
                    // The subtype is always looked up in the sub-type list of the handheld
                    // multimeter type, whatever uutTypeId is. If it is not found there, no subtype
                    // filter is added.
                    var sub = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD).SubUUTTypeList.Where(t => t.UUTTypeID == subUUTType.UUTTypeID).FirstOrDefault();
                    if (sub != null)
                        linq = linq.Where(t => t.UUTSubTypeID == sub.UUTTypeID);
                }

                // The enum value is converted to double and compared with Resolution, so its
                // underlying number must equal the stored resolution; Unkown turns the filter off.
                if (displayBitsType != DisplayBitsType.Unkown)
                    linq = linq.Where(t => t.Resolution == (double)displayBitsType);

                linq = linq.OrderBy(t => t.Model).OrderByDescending(t => t.CreateDate);
                
                // When given, modelID is compared with the view's UUTID.
                if(!string.IsNullOrEmpty(modelID))
                {
                    linq = linq.Where(t => t.UUTID == modelID );
                }

                List<UUTView> v = IQueryableExtensions.TurnToPage<UUTView, DateTime?>(linq, pagingConfig, t => t.CreateDate, false).ToList();

                // Set sequence
                IQueryableExtensions.SetSequence<UUTView>(v,
                     pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1, 1, 0, int.MaxValue);

                // An empty page returns null rather than an empty collection, so callers must test
                // for null.
                if (ctx.UUTViews.Local != null && ctx.UUTViews.Local.Count > 0)
                {
                    // ModelID is not part of the view query. Each loaded view triggers one more
                    // FirstOrDefault query against UUTs to copy it, so a page of n rows costs n
                    // extra queries. SetCollectionSequence is then applied to Local, and its
                    // result is returned.
                    ctx.UUTViews.Local.ForEach(uutView =>
                    {
                        var uut = ctx.UUTs.Where(t => t.UUTID == uutView.UUTID).FirstOrDefault();
                        if (uut != null)
                        {
                            uutView.ModelID = uut.ModelID;
                        }
                    });
                    // 返回視圖模型的源集合
                    return SequencingService.SetCollectionSequence(ctx.UUTViews.Local);
                }
                return null;
            }
        }

        /// <summary>
        /// 取得sys下多功能表記錄模型列表
        /// </summary>
        /// <param name="pagingConfig"></param>
        /// <param name="name"></param>
        /// <param name="manufacturer"></param>
        /// <param name="model"></param>
        /// <param name="uutTypeId"></param>
        /// <param name="subUUTType"></param>
        /// <param name="displayBitsType"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTView> GetSysMultimeterModelByCondition(PagingConfig pagingConfig, string name, string manufacturer, string model,
            int uutTypeId, UUTType subUUTType, DisplayBitsType displayBitsType = DisplayBitsType.Unkown, string modelID = "")
        {
            // Same search as GetMultimeterModelByCondition, but run against a separate database
            // whose connection string is built from USER_MULTIMETERMODEL_PATH.
            string connectionStr = Cal2Context.GetStandaloneConnectionString(Cal2FileSystem.Instance.USER_MULTIMETERMODEL_PATH);
            IApp app = Application.Current as IApp;
            using (Cal2Context ctx = Cal2Context.CreateInstance(connectionStr, true))
            {
                IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true && t.IsTemplate == true && t.UUTTypeID == uutTypeId);

                if (!string.IsNullOrEmpty(name))
                    linq = linq.Where(t => t.Name.Contains(name));

                if (!string.IsNullOrEmpty(manufacturer))
                    linq = linq.Where(t => t.ManufacturerName.Contains(manufacturer));

                if (!string.IsNullOrEmpty(model))
                    linq = linq.Where(t => t.Model.Contains(model));

                if (subUUTType != null)
                {
                    var sub = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD).SubUUTTypeList.Where(t => t.UUTTypeID == subUUTType.UUTTypeID).FirstOrDefault();
                    if (sub != null)
                        linq = linq.Where(t => t.UUTSubTypeID == sub.UUTTypeID);
                }

                if (displayBitsType != DisplayBitsType.Unkown)
                    linq = linq.Where(t => t.Resolution == (double)displayBitsType);

                linq = linq.OrderBy(t => t.Model).OrderByDescending(t => t.CreateDate);
                
                if(!string.IsNullOrEmpty(modelID))
                    linq = linq.Where(t => t.UUTID == modelID);

                List<UUTView> v = IQueryableExtensions.TurnToPage<UUTView, DateTime?>(linq, pagingConfig, t => t.CreateDate, false).ToList();

                // Set sequence
                IQueryableExtensions.SetSequence<UUTView>(v,
                     pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1, 1, 0, int.MaxValue);

                // Unlike the main-database version, ModelID is not copied from UUTs here.
                if (ctx.UUTViews.Local != null && ctx.UUTViews.Local.Count > 0)
                {
                    // 返回視圖模型的源集合
                    return SequencingService.SetCollectionSequence(ctx.UUTViews.Local);
                }
                return null;
            }
        }

        /// <summary>
        /// 取得多功能表類型
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<UUTView> GetMultimeterModels()
        {
            IApp app = Application.Current as IApp;

            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                // All handheld and benchtop multimeter templates are selected, with no search
                // values or paging; Load fills Local without building a list.
                IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true && t.IsTemplate == true && 
                    (t.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_HANDHELD || t.UUTTypeID == UUTTypeConstant.E_DIGITAL_MULTIMETER_BENCHTOP));
                
                linq.Load();

                if (ctx.UUTViews.Local != null && ctx.UUTViews.Local.Count > 0)
                {
                    ctx.UUTViews.Local.ForEach(uutView =>
                    {
                        // One UUTs query per loaded view copies ModelID, as in
                        // GetMultimeterModelByCondition. Null is returned when no such template
                        // exists.
                        var uut = ctx.UUTs.Where(t => t.UUTID == uutView.UUTID).FirstOrDefault();
                        if (uut != null)
                        {
                            uutView.ModelID = uut.ModelID;
                        }
                    });

                    return SequencingService.SetCollectionSequence<UUTView>(ctx.UUTViews.Local);
                }

                return null;

            }
        }

        /// <summary>
        /// 取得符合條件的記錄數量
        /// </summary>
        /// <returns></returns>
        public static int GetDataCount(int nDateType, int dutTypeID, string customerText, string NameValue, string ModelValue, string ManufacturerValue, string FactoryNoValue, string SampleNoValue, string ConsignationNoValue,
            string ReserveNoOneValue, string ReserveNoTwoValue, string PressureRangeValue, string PressureRangeValue1, string OperatorValue, DateTime? DateLow, DateTime? DateHigh,
            bool IsOverdue, bool IsNullDueDate, int CycleCal, string installLocation, bool isTemplate)
        {
            IApp app = Application.Current as IApp;

            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {

                IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true);
                if (isTemplate)
                {
                    linq = linq.Where(t => t.IsTemplate == true);
                }
                else
                {
                    linq = linq.Where(t => t.IsTemplate != true);
                }

                // A dutTypeID of 0 or less adds no type filter at all, and no known-type list from
                // UUTTypeHelper is applied in this method.
                if (dutTypeID > 0)
                {
                    linq = linq.Where(t => t.UUTTypeID == dutTypeID);
                }

                if (!string.IsNullOrEmpty(customerText))
                    linq = linq.Where(t => t.CustomerName != null && t.CustomerName.Contains(customerText));

                if (!string.IsNullOrEmpty(NameValue))
                    linq = linq.Where(t => t.Name.Contains(NameValue));

                if (!string.IsNullOrEmpty(ModelValue))
                    linq = linq.Where(t => t.Model.Contains(ModelValue));

                // Manufacturer is a regular parameter here. There is no status, DUTNo,
                // connection-type or other-information filter among the criteria counted.
                if (!string.IsNullOrEmpty(ManufacturerValue))
                    linq = linq.Where(t => t.ManufacturerName.Contains(ManufacturerValue));

                if (!string.IsNullOrEmpty(installLocation))
                    linq = linq.Where(t => t.InstallLocation.Contains(installLocation));

                if (!string.IsNullOrEmpty(FactoryNoValue))
                    linq = linq.Where(t => t.FactoryNo.Contains(FactoryNoValue));

                if (!string.IsNullOrEmpty(SampleNoValue))
                    linq = linq.Where(t => t.SampleNo.Contains(SampleNoValue));

                if (!string.IsNullOrEmpty(ConsignationNoValue))
                    linq = linq.Where(t => t.ConsignationNo.Contains(ConsignationNoValue));

                if (!string.IsNullOrEmpty(ReserveNoOneValue))
                    linq = linq.Where(t => t.ReserveNoOne.Contains(ReserveNoOneValue));

                if (!string.IsNullOrEmpty(ReserveNoTwoValue))
                    linq = linq.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwoValue));

                // Exact equality against either range value, as in the tree-node overload, without
                // tilde variants.
                if (!string.IsNullOrEmpty(PressureRangeValue))
                    linq = linq.Where(t => t.InputSignalString.Equals(PressureRangeValue) || t.InputSignalString.Equals(PressureRangeValue1));

                if (!string.IsNullOrEmpty(OperatorValue))
                    linq = linq.Where(t => t.Operator.Contains(OperatorValue));

                if (CycleCal == 1)
                    linq = linq.Where(t => t.IsCycleCal == true);
                else if (CycleCal == 2)
                    linq = linq.Where(t => t.IsCycleCal != true);

                // DateLow and DateHigh are nullable here; the nDateType codes and the half-open
                // range are the same as in GetDataByCondition.
                if (nDateType == 1)
                {
                    linq = linq.Where(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh).OrderByDescending(t => t.CreateDate);
                }
                else if (nDateType == 2)
                {
                    linq = linq.Where(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh).OrderByDescending(t => t.UpdateDate);
                }
                else if (nDateType == 3)
                {
                    linq = linq.Where(t => t.CalDate >= DateLow && t.CalDate < DateHigh).OrderByDescending(t => t.CalDate);
                }
                else if (nDateType == 4)
                {
                    DateTime dateNow = DateTime.Now.Date;

                    if (!IsOverdue && !IsNullDueDate)
                    {
                        linq = linq.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh);
                    }
                    else if (IsOverdue && !IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate < dateNow);
                    }
                    else if (!IsOverdue && IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate.HasValue == false);
                    }
                    else if (IsOverdue && IsNullDueDate)
                    {
                        linq = linq.Where(t => (t.DueDate >= DateLow && t.DueDate < DateHigh) || t.DueDate < dateNow || t.DueDate.HasValue == false);
                    }
                }
                else if (nDateType == 5)
                {
                    linq = linq.Where(t => t.ReceiveDate >= DateLow && t.ReceiveDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                }
                else if (nDateType == 6)
                {
                    linq = linq.Where(t => t.ManufactureDate >= DateLow && t.ManufactureDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                }
                else
                {
                    // Select UUT's order to be stable.
                    linq = linq.OrderByDescending(t => t.CreateDate);
                }

                // Count runs the composed query as one database call; the OrderBy calls above do
                // not change the number returned.
                return linq.Count();
            }
        }

        /// <summary>
        /// 取得符合查詢條件的记录总数量
        /// </summary>
        /// <param name="newQueryModel"></param>
        /// <returns></returns>
        public static int GetDataCountNew(NewQueryModel newQueryModel)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {

                // The filter comes from GetUUTViews, the same builder GetDataByConditionNew pages
                // through, so both see identical criteria for one model.
                return GetUUTViews(newQueryModel, ctx).Count();
            }
        }

        /// <summary>
        /// 依據收尋條件取得UUTView資料
        /// </summary>
        /// <param name="newQueryModel"></param>
        /// <returns></returns>
        public static List<UUTView> GetDataByConditionNew(NewQueryModel newQueryModel)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                IQueryable<UUTView> linq = GetUUTViews(newQueryModel, ctx);
                
                // The page is returned as a plain list, without SetSequence and without going
                // through Local.
                List<UUTView> v = IQueryableExtensions.TurnToPage<UUTView, DateTime?>(linq, newQueryModel.pagingConfig, t => t.CreateDate, false).ToList();

                return v;

            }
        }

        /// <summary>
        /// 搜尋條件
        /// </summary>
        /// <param name="newQueryModel"></param>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private static IQueryable<UUTView> GetUUTViews(NewQueryModel newQueryModel, Cal2Context ctx)
        {
            // The caller owns ctx and must keep it alive while the returned query is enumerated,
            // since this method only composes the query and runs nothing.
            IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true);
            if (newQueryModel.isTemplate)
            {
                linq = linq.Where(t => t.IsTemplate == true);
            }
            else
            {
                linq = linq.Where(t => t.IsTemplate != true);
            }
            
            // dutTypeID and the DUTTypes list are independent: when both are set a row must
            // satisfy both, and a null or empty DUTTypes adds nothing.
            if (newQueryModel.dutTypeID > 0)
            {
                linq = linq.Where(t => t.UUTTypeID == newQueryModel.dutTypeID);                
            }

            if (newQueryModel.DUTTypes != null && newQueryModel.DUTTypes.Count > 0)
            {
                linq = linq.Where(t => newQueryModel.DUTTypes.Contains((long)t.UUTTypeID));
            }

            string RangeStr = string.Empty;
            string RangeStr1 = string.Empty;
            // The range filter needs a unit and both bounds; with either bound null, or no unit,
            // it is skipped.
            if (!string.IsNullOrEmpty(newQueryModel.RangeUnit) && newQueryModel.RangeLow != null && newQueryModel.RangeUp != null)
            {               
                // Example with bounds that format as 0 and 10 and unit "MPa": "(0~10)MPa", plus
                // the reversed "(10~0)MPa", so bounds stored in either order match. The '～'
                // variants bring the set to four strings, and equal bounds such as 5 and 5
                // collapse it to two.
                RangeStr = string.Format("({0}~{1}){2}", newQueryModel.RangeLow, newQueryModel.RangeUp, newQueryModel.RangeUnit);
                RangeStr1 = string.Format("({0}~{1}){2}", newQueryModel.RangeUp, newQueryModel.RangeLow, newQueryModel.RangeUnit);
                var rangeValues = new HashSet<string> { RangeStr, RangeStr.Replace("~", "～") };

                if (!string.IsNullOrEmpty(RangeStr1))
                {
                    rangeValues.Add(RangeStr1);
                    rangeValues.Add(RangeStr1.Replace("~", "～"));
                }

                // The built strings must equal the whole InputSignalString.
                linq = linq.Where(t => rangeValues.Contains(t.InputSignalString));
            }          

            if (!string.IsNullOrEmpty(newQueryModel.customerText))
                linq = linq.Where(t => t.CustomerName != null && t.CustomerName.Contains(newQueryModel.customerText));

            if (!string.IsNullOrEmpty(newQueryModel.NameValue))
                linq = linq.Where(t => t.Name.Contains(newQueryModel.NameValue));

            if (!string.IsNullOrEmpty(newQueryModel.InstallMode))
                linq = linq.Where(t => t.InstallMode.Contains(newQueryModel.InstallMode));

            if (!string.IsNullOrEmpty(newQueryModel.ModelValue))
                linq = linq.Where(t => t.Model.Contains(newQueryModel.ModelValue));

            if (!string.IsNullOrEmpty(newQueryModel.ManufacturerValue))
                linq = linq.Where(t => t.ManufacturerName.Contains(newQueryModel.ManufacturerValue));

            if (!string.IsNullOrEmpty(newQueryModel.installLocation))
                linq = linq.Where(t => t.InstallLocation.Contains(newQueryModel.installLocation));

            if (!string.IsNullOrEmpty(newQueryModel.FactoryNoValue))
                linq = linq.Where(t => t.FactoryNo.Contains(newQueryModel.FactoryNoValue));

            if (!string.IsNullOrEmpty(newQueryModel.SampleNoValue))
                linq = linq.Where(t => t.SampleNo.Contains(newQueryModel.SampleNoValue));

            if (!string.IsNullOrEmpty(newQueryModel.ConsignationNoValue))
                linq = linq.Where(t => t.ConsignationNo.Contains(newQueryModel.ConsignationNoValue));

            if (!string.IsNullOrEmpty(newQueryModel.ReserveNoOneValue))
                linq = linq.Where(t => t.ReserveNoOne.Contains(newQueryModel.ReserveNoOneValue));

            if (!string.IsNullOrEmpty(newQueryModel.ReserveNoTwoValue))
                linq = linq.Where(t => t.ReserveNoTwo.Contains(newQueryModel.ReserveNoTwoValue));

            if (!string.IsNullOrEmpty(newQueryModel.DUTNo))
                linq = linq.Where(t => t.DUTNo.Contains(newQueryModel.DUTNo));

            // This is a second, exact-match range test, applied with AND on top of the range built
            // from the bounds.
            if (!string.IsNullOrEmpty(newQueryModel.PressureRangeValue))
                linq = linq.Where(t => t.InputSignalString.Equals(newQueryModel.PressureRangeValue) || t.InputSignalString.Equals(newQueryModel.PressureRangeValue1));
            
            if (!string.IsNullOrEmpty(newQueryModel.OperatorValue))
                linq = linq.Where(t => t.Operator.Contains(newQueryModel.OperatorValue));

            if (newQueryModel.CycleCal == 1)
                linq = linq.Where(t => t.IsCycleCal == true);
            else if (newQueryModel.CycleCal == 2)
                linq = linq.Where(t => t.IsCycleCal != true);

            // Same date codes and overdue or null-due-date rules as GetDataByCondition, read from
            // the model. Code 4 adds no ordering, and code 5 filters on ReceiveDate but sorts by
            // ManufactureDate.
            if (newQueryModel.nDateType == 1)
            {
                linq = linq.Where(t => t.CreateDate >= newQueryModel.DateLow && t.CreateDate < newQueryModel.DateHigh).OrderByDescending(t => t.CreateDate);
            }
            else if (newQueryModel.nDateType == 2)
            {
                linq = linq.Where(t => t.UpdateDate >= newQueryModel.DateLow && t.UpdateDate < newQueryModel.DateHigh).OrderByDescending(t => t.UpdateDate);
            }
            else if (newQueryModel.nDateType == 3)
            {
                linq = linq.Where(t => t.CalDate >= newQueryModel.DateLow && t.CalDate < newQueryModel.DateHigh).OrderByDescending(t => t.CalDate);
            }
            else if (newQueryModel.nDateType == 4)
            {
                DateTime dateNow = DateTime.Now.Date;

                if (!newQueryModel.IsOverdue && !newQueryModel.IsNullDueDate)
                {
                    linq = linq.Where(t => t.DueDate >= newQueryModel.DateLow && t.DueDate < newQueryModel.DateHigh);
                }
                else if (newQueryModel.IsOverdue && !newQueryModel.IsNullDueDate)
                {
                    linq = linq.Where(t => (t.DueDate >= newQueryModel.DateLow && t.DueDate < newQueryModel.DateHigh) || t.DueDate < dateNow);
                }
                else if (!newQueryModel.IsOverdue && newQueryModel.IsNullDueDate)
                {
                    linq = linq.Where(t => (t.DueDate >= newQueryModel.DateLow && t.DueDate < newQueryModel.DateHigh) || t.DueDate.HasValue == false);
                }
                else if (newQueryModel.IsOverdue && newQueryModel.IsNullDueDate)
                {
                    linq = linq.Where(t => (t.DueDate >= newQueryModel.DateLow && t.DueDate < newQueryModel.DateHigh) || t.DueDate < dateNow || t.DueDate.HasValue == false);
                }
            }
            else if (newQueryModel.nDateType == 5)
            {
                linq = linq.Where(t => t.ReceiveDate >= newQueryModel.DateLow && t.ReceiveDate < newQueryModel.DateHigh).OrderByDescending(t => t.ManufactureDate);
            }
            else if (newQueryModel.nDateType == 6)
            {
                linq = linq.Where(t => t.ManufactureDate >= newQueryModel.DateLow && t.ManufactureDate < newQueryModel.DateHigh).OrderByDescending(t => t.ManufactureDate);
            }
            else
            {
                linq = linq.OrderByDescending(t => t.CreateDate);
            }

            return linq;
        }

        /// <summary>
        /// 按照UUTCategory過滤
        /// </summary>
        public static ObservableCollection<UUTView> FilterByUUTCategory(ObservableCollection<UUTView> uutList, ObservableCollection<UUTCategory> uutCategoryList)
        {
            // enumList stays null until the first checked category, then grows by Union, which
            // also drops repeated items. Nothing is evaluated until the final ObservableCollection
            // is built.
            IEnumerable<UUTView> enumList = null;
            bool isCheck = false;

            // uutCategoryList must not be null; null entries and unchecked categories are skipped.
            foreach (var category in uutCategoryList)
            {
                if (category != null && category.IsCurrentCategoryChecked)
                {
                    isCheck = true;

                    if (enumList == null)
                        enumList = uutList.Where(t => t.NewCategoryID == category.NewCategoryID);
                    else
                        enumList = enumList.Union(uutList.Where(t => t.NewCategoryID == category.NewCategoryID));
                }
            }

            // With no checked category the input collection itself is returned, not a copy.
            // Example: with categories A and B checked, the result holds A's views followed by B's
            // views that are not already present.
            if (isCheck)
            {
                if (enumList != null)
                    return new ObservableCollection<UUTView>(enumList);
                else
                    return new ObservableCollection<UUTView>();
            }
            else
                return uutList;
        }

        /// <summary>
        /// 拷貝UUT資訊
        /// </summary>
        /// <param name="sourceUUT"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public static bool Copy(UUTView sourceUUT, int number)
        {
            // 在傳送UUT物件出廠編號的時候同時把送測編號也一併傳送
            ObservableCollection<int> serialFiledIDs = new ObservableCollection<int>() { 
                 100 // 出廠編號
                ,200 // 樣品編號
                ,300 // 委託單號
                ,700 // 預留1
                ,800 // 預留2
                ,1300 // 送測編號
            };
            
            // app supplies the login user written as Operator on each copy.
            IApp app = Application.Current as IApp;

            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                // In the sales demo build, copies are refused up front when they would reach the
                // UUT limit. With a limit of 50 and 45 existing UUTs, copying 5 gives 45 + 5 - 1 =
                // 49 and passes. Copying 6 gives 50, shows the limit message and returns false.
                if (ACalProductInfo.IsSalesDemoVersion)
                {
                    var prodCount = ctx.UUTs.Count(t => t.IsDelete != true);
                    if (prodCount + number - 1 >= ACalProductInfo.UUT_LIMIT_NUMBERS)
                    {
                        ACalProductInfo.ShowSalesDemoUUTLimitNmubers();
                        return false;
                    }
                }
                
                // Each pass reloads the source row. The instance from the previous pass now has
                // state Added under a new key, so the query yields a fresh source object. Marking
                // it Added turns it into an insert and leaves the source row unchanged. The source
                // UUT must exist, since a null result would be passed to ctx.Entry.
                for (int i = 0; i < number; i = i + 1)
                {
                    UUT tempUUT = ctx.UUTs.Where(t => t.UUTID.Equals(sourceUUT.UUTID)).FirstOrDefault();
                    ctx.Entry(tempUUT).State = EntityState.Added;

                    // The new key and the cleared DUTNo are set before the serial-number query,
                    // which receives this copy as both its data source and its target.
                    tempUUT.UUTID = Cal2Guid.NewGuid();
                    tempUUT.DUTNo = null;
                    tempUUT.CreateDate = tempUUT.UpdateDate = DateTime.Now;
                    tempUUT.Operator = app.LoginUser;

                    DutSerialNumberQueryArgs queryArgs = new DutSerialNumberQueryArgs();
                    queryArgs.SerialFieldIDs = serialFiledIDs;
                    queryArgs.Handlers = new SerialNumberHandlers() { TextFunctionDataSource = tempUUT };
                    queryArgs.Dut = tempUUT;
                    queryArgs.IsUpdate = true;

                    // GetSerialNumber must return one entry per requested field ID, in the order
                    // of serialFiledIDs, because entries are read by position below. With null or
                    // fewer entries the copy is detached and skipped, so fewer than number copies
                    // may be saved.
                    ObservableCollection<SerialNumber> snList = SerialNumberDAO.GetSerialNumber(queryArgs);
                    if (snList == null || snList.Count < serialFiledIDs.Count)
                    {
                        ctx.Entry(tempUUT).State = EntityState.Detached;
                        continue;
                    }
                    else
                    {
                        // Indexes 0 to 5 correspond to field IDs 100, 200, 300, 700, 800 and 1300.
                        // A null entry leaves the value copied from the source, except DUTNo,
                        // which was cleared.
                        if (snList[0] != null)
                        {
                            tempUUT.FactoryNo = snList[0].CurrentSerialNumberString;
                        }
                        if (snList[1] != null)
                        {
                            tempUUT.SampleNo = snList[1].CurrentSerialNumberString;
                        }
                        if (snList[2] != null)
                        {
                            tempUUT.ConsignationNo = snList[2].CurrentSerialNumberString;
                        }
                        if (snList[3] != null)
                        {
                            tempUUT.ReserveNoOne = snList[3].CurrentSerialNumberString;
                        }
                        if (snList[4] != null)
                        {
                            tempUUT.ReserveNoTwo = snList[4].CurrentSerialNumberString;
                        }

                        if (snList[5] != null)
                        {
                            tempUUT.DUTNo = snList[5].CurrentSerialNumberString;
                        }

                        ctx.UUTs.Add(tempUUT);
                    }
                }
                // All copies are inserted in one SaveChanges. The result is true when at least one
                // row was written, so a partly skipped batch still reports success, and number 0
                // reports false.
                int r = ctx.SaveChanges();
                return r > 0;
            }
        }


        #region Methods
        /// <summary>
        /// 刪除一組指定的實體
        /// </summary>
        /// <param name="uutList">要操作刪除的實體列表</param>
        /// <returns></returns>
        public static bool Delete(ObservableCollection<UUTView> uutList)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                // Rows are removed from the UUT table and, for the same IDs, from schedule
                // details, calibrator tasks and test queues; records are deleted rather than
                // flagged with IsDelete.
                List<string> dutIDs = uutList.Select(d => d.UUTID).ToList();

                var uuts = ctx.UUTs.Where(d => dutIDs.Contains(d.UUTID));
                // RemoveRange loads the matching entities and marks them deleted. Nothing is sent
                // until the single SaveChanges call at the end, which applies all four removals.
                ctx.UUTs.RemoveRange(uuts);

                var uutScheduleser = ctx.UUTScheduleDetails.Where(s => dutIDs.Contains(s.UUTID));
                ctx.UUTScheduleDetails.RemoveRange(uutScheduleser);

                var myCalibratorTasks = ctx.MyCalibratorTasks.Where(t => dutIDs.Contains(t.UUTID));
                ctx.MyCalibratorTasks.RemoveRange(myCalibratorTasks);

                var myUUTTestQueues = ctx.MyUUTTestQueues.Where(t => dutIDs.Contains(t.UUTID));
                ctx.MyUUTTestQueues.RemoveRange(myUUTTestQueues);

                // An empty uutList deletes nothing and returns false.
                return ctx.SaveChanges() > 0;
            }
        }
        #endregion

        /// <summary>
        /// 取得提醒Debug用資料
        /// </summary>
        /// <param name="pagingConfig"></param>
        /// <param name="reminder"></param>
        /// <param name="searchConditions"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTView> GetReminderData(PagingConfig pagingConfig, Reminder reminder, UUTView searchConditions)
        {
            IApp app = Application.Current as IApp;

            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {

                IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true);
                // searchConditions is read only for IsTemplate and must not be null.
                if (searchConditions.IsTemplate == true)
                {
                    linq = linq.Where(t => t.IsTemplate == true);
                }
                else
                {
                    linq = linq.Where(t => t.IsTemplate != true);
                }

                // Compose UUTView Date Criterias.
                DateTime dateNow = DateTime.Now.Date;

                // The three reminder switches give eight combinations, each handled below, and all
                // off keeps every row. The due window runs from today's midnight to
                // reminder.DueDate inclusive, overdue means due before today, and the null switch
                // adds rows with no due date.
                if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                {
                    // Display ALL UUTs
                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                {
                    linq = linq.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate);
                }
                else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                {
                    linq = linq.Where(t => t.DueDate < dateNow);
                }
                else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                {
                    linq = linq.Where(t => t.DueDate.HasValue == false);
                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                {
                    // When reminder.DueDate is today or later, the due window and overdue together
                    // keep every dated row up to reminder.DueDate, since the two parts meet at
                    // today.
                    linq = linq.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate < dateNow);
                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                {
                    linq = linq.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate.HasValue == false);
                }
                else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                {
                    linq = linq.Where(t => t.DueDate < dateNow || t.DueDate.HasValue == false);
                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                {
                    // With all three switches on and reminder.DueDate today or later, only rows
                    // due after reminder.DueDate are dropped.
                    linq = linq.Where(t => t.DueDate.HasValue == false ||(t.DueDate >= dateNow && t.DueDate <= reminder.DueDate || t.DueDate < dateNow));
                }

                // Compose IsCycleCal Criterias.
                if (reminder.IsCycleCalOpen == true)
                {
                    // The test is IsCycleCal == false, unlike the != true used in the search
                    // methods, so with IsCycleCal off a row whose flag is null is not kept.
                    if (reminder.IsCycleCal == true)
                        linq = linq.Where(t => t.IsCycleCal == true);
                    else
                        linq = linq.Where(t => t.IsCycleCal == false);
                }

                //针对提醒要过滤判据模板
                var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                // Reminder results are also limited to the known type IDs from UUTTypeHelper.
                linq = linq.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                
                // 多條件篩選
                //如果高级查询条件为空，以上的就能筛选全部，如果高级查询不为空，就需要如下条件
                if (reminder.AdvancedQueryConditionObj != null)
                {
                    // When set, AdvancedQueryConditionObj must be a ReminderUUTAdvQueryCondition,
                    // because the 'as' result is used without a null check. Each section below
                    // applies only when its switch is on and its selection is not null.
                    ReminderUUTAdvQueryCondition AdvCondition = reminder.AdvancedQueryConditionObj as ReminderUUTAdvQueryCondition;                    
                    //待机时间功提醒功能增加类型筛选
                    if (AdvCondition.IsUUTTypeOpen)
                    {
                        //储存条件中的类型
                        List<int> uutTypeIDlist = new List<int>();
                        //循环所有被标记的id类型
                        if (AdvCondition.SelectedUUTTypes != null)
                        {
                            foreach (string item in AdvCondition.SelectedUUTTypes)
                            {
                                int id;
                                // Entries that are not integers are skipped: ["12", "x", "30"]
                                // yields 12 and 30. If none parse, the list is empty and no row
                                // matches.
                                if (int.TryParse(item, out id))
                                {
                                    uutTypeIDlist.Add(id);
                                }
                            }
                            //按照条件中的id 筛选出类型
                            linq = linq.Where(t => uutTypeIDlist.Contains((int)t.UUTTypeID));
                        }
                    }

                    //如果高级查询分类打开
                    //待机时间功提醒功能增加类型筛选
                    if (AdvCondition.IsCategoriesOpen)
                    {
                        //如果类型不为空
                        if (AdvCondition.SelectedCategories != null)
                        {
                            //按照条件中的分类筛选出来被标记的类型
                            linq = linq.Where(t => AdvCondition.SelectedCategories.Contains(t.NewCategoryID));
                        }
                    }

                    //如果高级查询客户打卡
                    //待机时间功提醒功能增加类型筛选
                    if (AdvCondition.IsUUTCustomerOpen)
                    {
                        //如果客户不为空
                        if (AdvCondition.SelectedCustomers != null)
                        {
                            //按照条件中的客户筛选出被标记的客户
                            linq = linq.Where(t => AdvCondition.SelectedCustomers.Contains(t.NewCustomerID));
                        }
                    }

                    //如果高级查询制造厂商
                    //待机时间功提醒功能增加类型筛选
                    if (AdvCondition.IsManufactureOpen)
                    {
                        //如果制造厂
                        if (AdvCondition.SelectedManufacture != null)
                        {
                            //按照条件中的制造厂
                            linq = linq.Where(t => t.ManufacturerName == AdvCondition.SelectedManufacture);
                        }
                    }

                    //如果高级查询校验地点
                    if (AdvCondition.IsUUTLocationOpen)
                    {
                        //如果校验地点
                        if (AdvCondition.SelectedLocation != null)
                        {
                            //按照条件中的校验地点
                            linq = linq.Where(t => t.InstallLocation == AdvCondition.SelectedLocation);
                        }
                    }
                }

                // Categories and customers are matched by ID against the selected lists, while
                // manufacturer and location need exact string equality. Results are ordered by
                // UpdateDate, latest first, and UpdateDate is also passed to TurnToPage.
                linq = linq.OrderByDescending(t => t.UpdateDate);

                List<UUTView> v = IQueryableExtensions.TurnToPage<UUTView, DateTime?>(linq, pagingConfig, t => t.UpdateDate, false).ToList();

                IQueryableExtensions.SetSequence<UUTView>(v,
                    pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1, 1, 0, int.MaxValue);

                if (ctx.UUTViews.Local != null && ctx.UUTViews.Local.Count > 0)
                {
                    // A new collection is built from Local, so the caller gets a copy rather than
                    // the context's own collection; null means no row was loaded.
                    return new ObservableCollection<UUTView>(ctx.UUTViews.Local);
                }

                return null;
            }
        }

        /// <summary>
        /// 取得待機邏輯提醒用Debug用資料
        /// </summary>
        /// <param name="uutType"></param>
        /// <param name="reminder"></param>
        /// <param name="searchConditions"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTView> GetReminderData(UUTType uutType, Reminder reminder, UUTView searchConditions)
        {
            IApp app = Application.Current as IApp;

            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                // uutType must not be null, and both class and type must match. Unlike the paged
                // overload, there is no known-type list, no advanced condition and no paging.
                IQueryable<UUTView> linq = ctx.UUTViews.Where(t => t.IsDelete != true && t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);

                if (searchConditions.IsTemplate == true)
                {
                    linq = linq.Where(t => t.IsTemplate == true);
                }
                else
                {
                    linq = linq.Where(t => t.IsTemplate != true);
                }

                // Compose UUTView Date Criterias.
                DateTime dateNow = DateTime.Now.Date;

                if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                {
                    // Display ALL UUTs
                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == false)
                {
                    linq = linq.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate);
                }
                else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                {
                    linq = linq.Where(t => t.DueDate < dateNow);
                }
                else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                {
                    linq = linq.Where(t => t.DueDate.HasValue == false);
                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == false)
                {
                    linq = linq.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate < dateNow);
                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == false && reminder.IsNullDueDateOpen == true)
                {
                    linq = linq.Where(t => (t.DueDate >= dateNow && t.DueDate <= reminder.DueDate) || t.DueDate.HasValue == false);
                }
                else if (reminder.IsDueDateOpen == false && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                {
                    linq = linq.Where(t => t.DueDate < dateNow || t.DueDate.HasValue == false);
                }
                else if (reminder.IsDueDateOpen == true && reminder.IsOverdueOpen == true && reminder.IsNullDueDateOpen == true)
                {
                    linq = linq.Where(t => t.DueDate >= dateNow && t.DueDate <= reminder.DueDate || t.DueDate < dateNow || t.DueDate.HasValue == false);
                }

                // Compose IsCycleCal Criterias.
                if (reminder.IsCycleCalOpen == true)
                {
                    if (reminder.IsCycleCal == true)
                        linq = linq.Where(t => t.IsCycleCal == true);
                    else
                        linq = linq.Where(t => t.IsCycleCal == false);
                }

                // Load runs the whole query and fills Local; the UpdateDate sort, latest first, is
                // then done in memory on the returned copy.
                linq.Load();

                if (ctx.UUTViews.Local != null && ctx.UUTViews.Local.Count > 0)
                {
                    return new ObservableCollection<UUTView>(from UUTView t in ctx.UUTViews.Local orderby t.UpdateDate descending select t);
                }

                return null;
            }
        }

        /// <summary>
        /// 查詢UUTView的集合在UUT表中相應的UUT集合
        /// </summary>
        /// <param name="views"></param>
        /// <returns></returns>
        public static ObservableCollection<UUT> GetUUTByUUTView(ObservableCollection<UUTView> views)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                ObservableCollection<UUT> uuts = new ObservableCollection<UUT>();
                // One query per view loads the UUT with its Customer and UUTCategory. Views whose
                // UUT is missing or flagged deleted are skipped, so the result can be shorter than
                // views but keeps their order.
                foreach (UUTView view in views)
                {
                    UUT temp = ctx.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory)
                        .Where(t => t.IsDelete != true && t.UUTID == view.UUTID).FirstOrDefault();
                    if (temp != null)
                    {
                        //设置UUT对应的温度检定判据对象
                        if (string.IsNullOrEmpty(temp.TMPLevelID) == false)
                        {
                            // Parse is tried first. Only when it returns null is the level looked
                            // up in TemperatureUUTCalibrationLevels by the same ID and passed to
                            // SetResources.
                            temp.TemperatureCalibrationLevel = Cal2.DomainModel.Temperatures.TemperatureUUTCalibrationLevel.Parse(temp.TMPLevelID);
                            if (temp.TemperatureCalibrationLevel == null)
                            {
                                temp.TemperatureCalibrationLevel = ctx.TemperatureUUTCalibrationLevels.Where(t => t.LevelID == temp.TMPLevelID).FirstOrDefault();
                                TemperatureUUTCalibrationLevelDAO.SetResources(temp.TemperatureCalibrationLevel);
                            }
                        }
                        uuts.Add(temp);
                    }
                }
                return uuts;
            }
        }

        /// <summary>
        /// 依照待檢項目Schedule取出UUT
        /// </summary>
        /// <param name="testQueues"></param>
        /// <returns></returns>
        public static ObservableCollection<UUT> GetUUTByMyUUTTestQueue(ObservableCollection<MyUUTTestQueueView> testQueues)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                ObservableCollection<UUT> uuts = new ObservableCollection<UUT>();
                // Same loading and temperature-level rules as GetUUTByUUTView, keyed by each queue
                // entry's UUTID.
                foreach (MyUUTTestQueueView dataView in testQueues)
                {
                    UUT temp = ctx.UUTs.Include(t => t.Customer).Include(t => t.UUTCategory)
                        .Where(t => t.IsDelete != true && t.UUTID == dataView.UUTID).FirstOrDefault();

                    if (temp != null)
                    {
                        //设置UUT对应的温度检定判据对象
                        if (string.IsNullOrEmpty(temp.TMPLevelID) == false)
                        {
                            temp.TemperatureCalibrationLevel = Cal2.DomainModel.Temperatures.TemperatureUUTCalibrationLevel.Parse(temp.TMPLevelID);
                            if (temp.TemperatureCalibrationLevel == null)
                            {
                                temp.TemperatureCalibrationLevel = ctx.TemperatureUUTCalibrationLevels.Where(t => t.LevelID == temp.TMPLevelID).FirstOrDefault();
                                TemperatureUUTCalibrationLevelDAO.SetResources(temp.TemperatureCalibrationLevel);
                            }
                        }
                        uuts.Add(temp);
                    }
                }
                return uuts;
            }
        }

        /// <summary>
        /// 查詢條碼標籤掃描資料中，UUT條碼相應的UUT表中的UUT記錄
        /// </summary>
        /// <param name="value"></param>
        /// <param name="uutType"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTView> GetUUTByBarcodeData(BarCodeData value, UUTType uutType = null)
        {
            // Passes null for pagingConfig, which also gives SetSequence a null start.
            return GetUUTByBarcodeData(null, value, uutType);
        }

        /// <summary>
        /// 查詢條碼標籤掃描資料中，UUT條碼相應的UUT表中的UUT記錄
        /// </summary>
        /// <param name="pagingConfig"></param>
        /// <param name="value"></param>
        /// <param name="uutType"></param>
        /// <returns></returns>
        public static ObservableCollection<UUTView> GetUUTByBarcodeData(PagingConfig pagingConfig, BarCodeData value, UUTType uutType = null)
        {
            IApp app = Application.Current as IApp;

            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {

                // Only UUT barcodes are searched. For any other scanner data type no query runs,
                // and the Local collection returned holds nothing loaded by this call.
                if (value.ScannerDataType == ScannerDataType.UUT)
                {
                    // Without uutType the starting query has no deletion filter, which is why each
                    // sub-type branch below adds IsDelete != true itself. A sub-type not listed
                    // adds neither filter.
                    IQueryable<UUTView> linq = (from t in ctx.UUTViews
                                                select t).AsQueryable() ;

                    if (uutType != null)
                    {
                        // With uutType the query is rebuilt from UUTViews with class, type and
                        // deletion filters.
                        linq = ctx.UUTViews.Where(t => t.IsDelete != true && t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);
                    }


                    // Scanned values must equal the column exactly, unlike the Contains matching
                    // used by the search methods.
                    if (value.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        linq = linq.Where(t => t.UUTID == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        linq = linq.Where(t => t.FactoryNo == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        linq = linq.Where(t => t.SampleNo == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        linq = linq.Where(t => t.ConsignationNo == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        linq = linq.Where(t => t.ReserveNoOne == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        linq = linq.Where(t => t.ReserveNoTwo == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.DUTNo)
                    {
                        linq = linq.Where(t => t.DUTNo == value.Data && t.IsDelete != true);
                    }
                    
                    // A type carried by the scan narrows the result further, on top of any uutType
                    // argument.
                    if (value.ScannerUUTType != null)
                    {
                        linq = linq.Where(t => t.UUTTypeID == value.ScannerUUTType.UUTTypeID);
                    }

                    List<UUTView> v = IQueryableExtensions.TurnToPage<UUTView, DateTime?>(linq, pagingConfig, t => t.CreateDate, false).ToList();
                    // Set sequence
                    IQueryableExtensions.SetSequence<UUTView>(v,
                        pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1, 1, 0, int.MaxValue);
                }

                // Local holds the rows attached by the ToList above, numbered through SetSequence.
                return ctx.UUTViews.Local;
            }
        }

        /// <summary>
        /// 拷貝物設置為範本
        /// </summary>
        /// <param name="uutList"></param>
        /// <param name="isTemplate"></param>
        /// <returns></returns>
        public static bool SetAsTemplate(ObservableCollection<UUTView> uutList, bool isTemplate)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                // Each UUT is loaded by ID and its IsTemplate set; IDs with no UUT row are
                // skipped.
                foreach (UUTView uut in uutList)
                {
                    UUT tempUUT = ctx.UUTs.Where(t => t.UUTID.Equals(uut.UUTID)).FirstOrDefault();
                    if (tempUUT == null)
                    {
                        continue;
                    }
                    tempUUT.IsTemplate = isTemplate;
                }

                // All flags are saved in one SaveChanges; an empty list returns false.
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Returns the first non-deleted view with this UUTID, or null when there is none; the
        /// instance comes from a context that is disposed before the caller receives it.
        /// </summary>
        public static UUTView GetDataByUUTID(string uutID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance())
            {
                var v = ctx.UUTViews.Where(t => t.UUTID == uutID && t.IsDelete != true).FirstOrDefault();

                return v;
            }
        }
    }
}
