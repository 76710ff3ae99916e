/*
 * Reads, filters and pages rows of the test-queue view, and adds or removes rows of each user's
 * personal test queue, with Entity Framework. Every method opens its own Cal2Context and disposes
 * it before returning, so no tracked state is shared between calls. Most read methods build an
 * IQueryable step by step, run it through TurnToPage, number the rows with SetSequence, and then
 * return the context's Local collection, which holds the entities that call loaded. Writers look
 * up each queue row by user ID and UUT ID before adding or removing it, then save once at the end.
 * The three UpdateQueues overloads that take UI collections also pass their tracked rows through
 * OrderByTime, so the AddQueuTime values they save control the order in which GetMyTestQueues
 * lists the queue.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Data;

using Cal2.MetrologyBase.Scanner;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using System.Data.Entity;
using System.Linq.Expressions;

namespace Cal2.DataAccess.DataClass
{
    public class MyUUTTestQueueDAO
    {
        /// <summary>
        /// Returns one page of non-deleted queue-view rows, narrowed by UUT type and by a substring
        /// of the number field chosen with NoItem. Returns null when NoItem is null. Otherwise it
        /// returns the page, which may be empty.
        /// </summary>
        public static ObservableCollection<MyUUTTestQueueView> GetData(PagingConfig pagingConfig, ScannerDataSubType NoItem, string NoValue, UUTType uutType)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // The != true test keeps rows whose IsDelete is false as well as rows where it is
                // null.
                var result = context.MyUUTTestQueueViews.Where(t => t.IsDelete != true);
                if (uutType != null)
                {
                    // Process-instrument classes match on the type ID alone; every other class
                    // must match both class ID and type ID.
                    if (UUTClassificationConstant.IsProcessInstrument(uutType.ClassID))
                    {
                        result = result.Where(t => t.UUTTypeID == uutType.UUTTypeID);
                    }
                    else
                    {
                        result = result.Where(t => t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);
                    }
                }
                else
                {
                    // With no type given, results are limited to the type IDs that UUTTypeHelper
                    // reports, not to every row in the view.
                    var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                    result = result.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                }

                // This check comes after the query is built but before anything runs, so a null
                // NoItem returns without touching the database.
                if (NoItem == null)
                    return null;
                if (!string.IsNullOrEmpty(NoValue))
                {
                    // The sub-type is chosen by comparing SubTypeID values. A sub-type that is not
                    // listed here, or an empty NoValue, adds no number filter at all.
                    if (NoItem.SubTypeID == ScannerDataSubType.ConsignationNo.SubTypeID)
                        result = result.Where(t => t.ConsignationNo.Contains(NoValue));
                    else if (NoItem.SubTypeID == ScannerDataSubType.FactoryNo.SubTypeID)
                        result = result.Where(t => t.FactoryNo.Contains(NoValue));
                    else if (NoItem.SubTypeID == ScannerDataSubType.SampleNo.SubTypeID)
                        result = result.Where(t => t.SampleNo.Contains(NoValue));
                    else if (NoItem.SubTypeID == ScannerDataSubType.ReserveNoOne.SubTypeID)
                        result = result.Where(t => t.ReserveNoOne.Contains(NoValue));
                    else if (NoItem.SubTypeID == ScannerDataSubType.ReserveNoTwo.SubTypeID)
                        result = result.Where(t => t.ReserveNoTwo.Contains(NoValue));
                }

                // The page content depends on this order: rows are grouped by type ID, and within
                // a type the newest CreateDate comes first.
                result = result.OrderBy(t => t.UUTTypeID).ThenByDescending(t => t.CreateDate);

                // ToList is the point where the query runs. The loaded entities become tracked by
                // this context, which is what fills Local.
                var tempList = result.TurnToPage(pagingConfig).ToList();
                // The start number is SkipCount + 1, so skipping 20 rows gives 21. Without paging,
                // null is passed.
                tempList.SetSequence(pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1);

                // Because the context is new, Local contains only the page loaded above, not the
                // whole view.
                return context.MyUUTTestQueueViews.Local;
            }
        }

        /// <summary>
        /// Finds queue-view rows that match a scanned barcode by exact value, not by substring as
        /// GetData does. For any scan whose ScannerDataType is not UUT, nothing is queried, and the
        /// returned Local is the empty collection of a fresh context.
        /// </summary>
        public static ObservableCollection<MyUUTTestQueueView> GetUUTByBarcodeData(PagingConfig pagingConfig, BarCodeData value, UUTType uutType = null)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                //二维码扫描出来的
                if (value.ScannerDataType == ScannerDataType.UUT)
                {
                    // This is the starting query when no uutType is given. In that case the
                    // deleted-row filter is added by each sub-type branch below.
                    var result = context.MyUUTTestQueueViews.AsQueryable();
                    if (uutType != null)
                    {
                        // A given uutType replaces the starting query, so it excludes deleted rows
                        // and requires both class ID and type ID to match.
                        result = context.MyUUTTestQueueViews.Where(t => t.IsDelete != true && t.UUTClassID == uutType.ClassID && t.UUTTypeID == uutType.UUTTypeID);
                    }

                    // Each branch compares the scanned Data to one column. For example, a
                    // FactoryNo scan of "A123" keeps only rows whose FactoryNo is exactly "A123".
                    if (value.ScannerDataSubType == ScannerDataSubType.Guid)
                    {
                        result = result.Where(t => t.UUTID == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.FactoryNo)
                    {
                        result = result.Where(t => t.FactoryNo == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.SampleNo)
                    {
                        result = result.Where(t => t.SampleNo == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.ConsignationNo)
                    {
                        result = result.Where(t => t.ConsignationNo == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.ReserveNoOne)
                    {
                        result = result.Where(t => t.ReserveNoOne == value.Data && t.IsDelete != true);
                    }
                    else if (value.ScannerDataSubType == ScannerDataSubType.ReserveNoTwo)
                    {
                        result = result.Where(t => t.ReserveNoTwo == value.Data && t.IsDelete != true);
                    }
                    // A UUT type carried inside the barcode narrows the result further and is
                    // applied on top of any uutType argument.
                    if (value.ScannerUUTType != null)
                    {
                        result = result.Where(t => t.UUTTypeID == value.ScannerUUTType.UUTTypeID);
                    }

                    // CreateDate is passed to TurnToPage as the key for this paging call.
                    var tempList = result.TurnToPage(pagingConfig, t => t.CreateDate).ToList();
                    tempList.SetSequence(pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1);
                }

                // For a UUT scan this holds the loaded page; for any other scan it is empty.
                return context.MyUUTTestQueueViews.Local;
            }
        }

        /// <summary>
        /// Adds each listed UUT, with its ScheduleID, to the current user's queue unless the user
        /// already has a queue row for that UUT ID. It then restamps the queue times and saves. The
        /// method returns true when it finishes; failures surface as exceptions.
        /// </summary>
        public static bool UpdateQueues(ObservableCollection<UUTScheduleDetailDataView> uuts)
        {
            // The running WPF application must implement IApp, because app.NewUserID is read below
            // without a null check.
            var app = Application.Current as IApp;
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                foreach (UUTScheduleDetailDataView uut in uuts)
                {
                    // Each lookup is a separate database query against saved rows. A match found
                    // here is tracked by the context, so it also ends up in Local.
                    var find = context.MyUUTTestQueues.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                    // When a row already exists, its ScheduleID is left as it is, even if the
                    // incoming item carries a different one.
                    if (find == null)
                    {
                        find = new MyUUTTestQueueItem
                        {
                            NewUserID = app.NewUserID,
                            UUTID = uut.UUTID,
                            AddQueuTime = DateTime.Now,
                            ScheduleID = uut.ScheduleID
                        };
                        context.MyUUTTestQueues.Add(find);

                    }
                }

                // Local holds both the existing rows found above and the new ones. OrderByTime
                // restamps the AddQueuTime of all of them, so re-adding an existing UUT also moves
                // it in the queue order.
                OrderByTime(context.MyUUTTestQueues.Local, DateTime.Now);

                // A single SaveChanges writes the inserts and the restamped times together.
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Works the same way as the UUTScheduleDetailDataView overload, but the new rows get no
        /// ScheduleID.
        /// </summary>
        public static bool UpdateQueues(ObservableCollection<UUT> uuts)
        {
            var app = Application.Current as IApp;
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                foreach (UUT uut in uuts)
                {
                    var find = context.MyUUTTestQueues.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                    if (find == null)
                    {
                        find = new MyUUTTestQueueItem
                        {
                            NewUserID = app.NewUserID,
                            UUTID = uut.UUTID,
                            AddQueuTime = DateTime.Now
                        };
                        context.MyUUTTestQueues.Add(find);

                    }
                }

                OrderByTime(context.MyUUTTestQueues.Local, DateTime.Now);

                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Works the same way as the UUT overload, taking UUTView items.
        /// </summary>
        public static bool UpdateQueues(ObservableCollection<UUTView> uuts)
        {
            var app = Application.Current as IApp;
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                foreach (UUTView uut in uuts)
                {
                    var find = context.MyUUTTestQueues.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                    if (find == null)
                    {
                        find = new MyUUTTestQueueItem
                        {
                            NewUserID = app.NewUserID,
                            UUTID = uut.UUTID,
                            AddQueuTime = DateTime.Now
                        };
                        context.MyUUTTestQueues.Add(find);

                    }
                }

                OrderByTime(context.MyUUTTestQueues.Local, DateTime.Now);

                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// Adds UUT IDs to the given user's queue without using the application's current user. IDs
        /// that are not found in UUTViews are appended to addErrorIdStr. Returns true only when
        /// SaveChanges wrote at least one row, so a call whose IDs are all already queued or all
        /// unknown returns false.
        /// </summary>
        public static bool UpdateQueues(string userID, IEnumerable<string> dutIDs, ref string addErrorIdStr, out List<MyUUTTestQueueItem> addedItems)
        {
            addedItems = new List<MyUUTTestQueueItem>();
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                foreach (string dutID in dutIDs)
                {
                    // This is an existence check. Any count above zero counts as an existing UUT.
                    var listSameDut = context.UUTViews.Count(t => t.UUTID == dutID);
                    if (listSameDut == 0) //检验一下要加入的DUTID是否存在
                    {
                        // The text is appended to whatever the caller passed in by ref. For
                        // example, "" plus unknown IDs X1 and X2 becomes "X1,X2,", with a trailing
                        // comma.
                        addErrorIdStr += dutID + ",";
                    }
                    else
                    {
                        // An ID that is already in this user's queue is skipped silently. It is
                        // not counted as an error and does not appear in addedItems.
                        var find = context.MyUUTTestQueues.FirstOrDefault(t => t.NewUserID == userID && t.UUTID == dutID);
                        if (find == null)
                        {
                            find = new MyUUTTestQueueItem
                            {
                                NewUserID = userID,
                                UUTID = dutID,
                                AddQueuTime = DateTime.Now
                            };
                            // addedItems receives only newly created rows. This overload does not
                            // call OrderByTime, so each row keeps the DateTime.Now taken when it
                            // was created.
                            addedItems.Add(find);
                            context.MyUUTTestQueues.Add(find);
                        }
                    }
                }

                // The return value compares the number of rows written by SaveChanges against
                // zero.
                return context.SaveChanges() > 0;
            }
        }


        //将用户队列按照设定时间重新排序
        private static void OrderByTime(IEnumerable<MyUUTTestQueueItem> testQueueDuts, DateTime baseTime)
        {
            // The sign sets the direction in which times step from baseTime. The global flag
            // IsSameAsAddedDutList set to true gives -1; false or null gives +1.
            int op = (GlobalParam.Instance.IsSameAsAddedDutList == true) ? -1 : 1;
            int i = 0;
            foreach (MyUUTTestQueueItem dut in testQueueDuts)
            {
                // The first item gets baseTime itself. With a base of 10:00:00 and three items, +1
                // gives 10:00:00, 10:00:01 and 10:00:02, while -1 gives 10:00:00, 09:59:59 and
                // 09:59:58. Since GetMyTestQueues sorts by AddQueuTime descending, -1 lists the
                // items in the order they sit in Local, and +1 lists them in reverse.
                dut.AddQueuTime = baseTime.AddSeconds(i * op);
                i++;
            }
        }


        /// <summary>
        /// 清空队列，根据uuttypeid清空
        /// </summary>
        /// <param name="uutTypeID"></param>
        /// <returns></returns>
        public static bool Clear(int uutTypeID)
        {
            // Removes from the current user's queue every UUT whose view row has the given type
            // ID. Returns true once the removals are saved.
            var app = Application.Current as IApp;
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // The type filter runs against the view. Load puts the matching view rows into
                // MyUUTTestQueueViews.Local for the loop below.
                context.MyUUTTestQueueViews.Where(t => t.LoginUserID == app.NewUserID && t.UUTTypeID == uutTypeID).Load();
                foreach (MyUUTTestQueueView uut in context.MyUUTTestQueueViews.Local)
                {
                    // Each view row is mapped back to the queue table by user and UUT ID, because
                    // removal is done on the MyUUTTestQueues set, not on the view.
                    var find = context.MyUUTTestQueues.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                    if (find != null)
                    {
                        context.MyUUTTestQueues.Remove(find);
                    }
                }

                // All removals are sent in a single SaveChanges.
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// 清空队列
        /// </summary>
        /// <returns></returns>
        public static bool ClearAll()
        {
            // Works like Clear, but without the type filter, so every queue row the current user
            // has in the view is removed.
            var app = Application.Current as IApp;
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Load fills Local with all of the current user's view rows, which the loop then
                // maps to queue rows.
                context.MyUUTTestQueueViews.Where(t => t.LoginUserID == app.NewUserID).Load();
                foreach (MyUUTTestQueueView uut in context.MyUUTTestQueueViews.Local)
                {
                    var find = context.MyUUTTestQueues.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                    if (find != null)
                    {
                        context.MyUUTTestQueues.Remove(find);
                    }
                }

                context.SaveChanges();
                return true;
            }
        }

        //根据要求，获取我的队列
        public static ObservableCollection<MyUUTTestQueueView> GetMyTestQueues(UUTType uutType)
        {
            // Loads the current user's queue view rows, newest AddQueuTime first. Unlike the
            // search methods, it does not filter out rows marked IsDelete.
            var app = Application.Current as IApp;
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                var result = context.MyUUTTestQueueViews.Where(t => t.LoginUserID == app.NewUserID);//当前user
                // Only a type with a positive ID narrows to that single type. A null type, or an
                // ID of 0 or less, falls back to the full UUTTypeHelper list.
                if (uutType != null && uutType.UUTTypeID > 0) //为空或liup时为所有被测型号
                {
                    result = result.Where(t => t.UUTTypeID == uutType.UUTTypeID);//当前uut型号();
                }
                else //如果是liup等类型节点，则全部检
                {
                    var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                    result = result.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));//当前uut型号
                }
                // Load runs the ordered query and fills Local, which is returned.
                result.OrderByDescending(t => t.AddQueuTime).Load();
                return context.MyUUTTestQueueViews.Local;
            }
        }

        /// <summary>
        /// Returns a page of the current user's queue, limited to the UUTTypeHelper type list and
        /// optionally narrowed by the selected tree node.
        /// </summary>
        public static ObservableCollection<MyUUTTestQueueView> GetMyTestQueues(PagingConfig pagingConfig, TreeViewNode uutTypeNode)
        {
            var app = Application.Current as IApp;
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                var result = context.MyUUTTestQueueViews.Where(t => t.LoginUserID == app.NewUserID);//当前user
                // This list restriction is always applied, and any node filter below narrows it
                // further.
                var uutTypeIDList2 = UUTTypeHelper.GetAllUUTTypeIDList();
                result = result.Where(t => uutTypeIDList2.Contains(t.UUTTypeID.Value));//当前uut型号

                // A null node, or a node of any type not checked below, leaves the query limited
                // only by user and type list.
                if (uutTypeNode != null)
                {
                    // The node's DataContext is cast with as and then used directly, so the node
                    // must carry a UUTType (or, in the next branch, a UUTClassification).
                    if (uutTypeNode is Cal2.Wpf.ModuleBase.Configuration.UUTTypeTreeviewNode)
                    {
                        var uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        result = result.Where(t => t.UUTTypeID == uutTypeID);//当前uut型号();
                    }
                    else if (uutTypeNode is Cal2.Wpf.ModuleBase.Configuration.UUTClassificationsTreeviewNode)
                    {
                        var uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        result = result.Where(t => t.UUTClassID == uutClassID);//当前uut型号();
                    }
                    else if (uutTypeNode is Cal2.Wpf.ModuleBase.Configuration.UUTTypeGroupTreeviewNode)
                    {
                        // GetUUTTypeIDList fills this list with the type IDs under the group node.
                        // An empty list matches no rows.
                        var uutTypeIDList = new List<long>();
                        Cal2.Wpf.ModuleBase.Configuration.UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as Cal2.Wpf.ModuleBase.Configuration.UUTTypeGroupTreeviewNode, uutTypeIDList);
                        result = result.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                    }
                }
                // Ordering by AddQueuTime descending before paging makes each page show the most
                // recently queued UUTs first.
                var tempList = result.OrderByDescending(t => t.AddQueuTime).TurnToPage(pagingConfig).ToList();
                tempList.SetSequence(pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1);

                return context.MyUUTTestQueueViews.Local;
            }
        }

        /// <summary>
        /// Loads every one of the current user's queue view rows for one type ID, newest
        /// AddQueuTime first, without paging.
        /// </summary>
        public static ObservableCollection<MyUUTTestQueueView> GetMyTestQueues(int uutTypeID)
        {
            var app = Application.Current as IApp;
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                context.MyUUTTestQueueViews.Where(t => t.LoginUserID == app.NewUserID && t.UUTTypeID == uutTypeID).OrderByDescending(t => t.AddQueuTime).Load();
                return context.MyUUTTestQueueViews.Local;
            }
        }

        /// <summary>
        /// 根据条件查询uut
        /// </summary>
        /// <param name="nType">类型筛选1、创建时间 2、更新时间 3、校准时间 4、校准期限 5、出厂日期</param>
        /// <param name="customerText">用户名关键字</param>
        /// <param name="NameValue">被校设备名称关键字</param>
        /// <param name="ModelValue">规格型号关键字</param>
        /// <param name="FactoryNoValue">出厂编号关键字</param>
        /// <param name="SampleNoValue">样品编号关键字</param>
        /// <param name="ConsignationNoValue">委托书编号关键字</param>
        /// <param name="ReserveNoOneValue">预留编号一关键字</param>
        /// <param name="ReserveNoTwoValue">预留编号二关键字</param>
        /// <param name="PressureRangeValue">校准间隔关键字</param>
        /// <param name="OperatorValue">操作人关键字</param>
        /// <param name="DateLow">筛选时间段的时间1</param>
        /// <param name="DateHigh">筛选时间段的时间2</param>
        /// <param name="IsOverdue">是否超期</param>
        /// <param name="IsNullDueDate">是否包括尚未校准</param>
        /// <param name="CycleCal">是否周期检  1 是   2 否</param>
        /// <param name="installLocation">校准地点关键字</param>
        /// <returns></returns>
        public static ObservableCollection<MyUUTTestQueueView> GetDataByCondition(PagingConfig pagingConfig, int nType, Cal2.Wpf.ModuleBase.UUTType type, string customerText, string NameValue, string ModelValue, string FactoryNoValue, string SampleNoValue,
            string ConsignationNoValue, string ReserveNoOneValue, string ReserveNoTwoValue, string PressureRangeValue, string PressureRangeValue1, string OperatorValue, DateTime? DateLow, DateTime? DateHigh, bool IsOverdue, bool IsNullDueDate, int CycleCal, string installLocation,
            bool isTemplate, string Manufacturer = "", string connectionType = "", string otherInformation = "")
        {
            // Searches non-deleted queue-view rows for a UUT type and a set of optional text, flag
            // and date filters, and returns the loaded page. It returns null instead of an empty
            // collection when no row was loaded.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // All users' rows are searched, because this overload adds no LoginUserID filter.
                var result = context.MyUUTTestQueueViews.Where(t => t.IsDelete != true);
                if (type != null)
                {
                    // The type rule is the same as in GetData: process instruments match on type
                    // ID only, and other classes must match both class and type.
                    if (UUTClassificationConstant.IsProcessInstrument(type.ClassID))
                    {
                        result = result.Where(t => t.UUTTypeID == type.UUTTypeID);
                    }
                    else
                    {
                        result = result.Where(t => t.UUTClassID == type.ClassID && t.UUTTypeID == type.UUTTypeID);
                    }
                }
                else
                {
                    var uutTypeIDList = UUTTypeHelper.GetAllUUTTypeIDList();
                    result = result.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                }
                // Every text filter below is a substring match and is applied only when its text
                // is non-empty. Only the customer filter also checks that the column is not null.
                if (!string.IsNullOrEmpty(customerText))
                    result = result.Where(t => t.CustomerName != null && t.CustomerName.Contains(customerText));
                if (!string.IsNullOrEmpty(NameValue))
                    result = result.Where(t => t.Name.Contains(NameValue));
                if (!string.IsNullOrEmpty(ModelValue))
                    result = result.Where(t => t.Model.Contains(ModelValue));
                if (!string.IsNullOrEmpty(installLocation))
                    result = result.Where(t => t.InstallLocation.Contains(installLocation));
                if (!string.IsNullOrEmpty(FactoryNoValue))
                    result = result.Where(t => t.FactoryNo.Contains(FactoryNoValue));
                if (!string.IsNullOrEmpty(SampleNoValue))
                    result = result.Where(t => t.SampleNo.Contains(SampleNoValue));
                if (!string.IsNullOrEmpty(ConsignationNoValue))
                    result = result.Where(t => t.ConsignationNo.Contains(ConsignationNoValue));
                if (!string.IsNullOrEmpty(ReserveNoOneValue))
                    result = result.Where(t => t.ReserveNoOne.Contains(ReserveNoOneValue));
                if (!string.IsNullOrEmpty(ReserveNoTwoValue))
                    result = result.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwoValue));
                if (!string.IsNullOrEmpty(PressureRangeValue))
                {
                    // The set holds the text both as typed and with ASCII "~" replaced by the
                    // full-width "～". For example, "0~10" gives {"0~10", "0～10"}, while "10" gives
                    // a single entry because the HashSet drops the duplicate.
                    var pressureValues = new HashSet<string>
            {
                PressureRangeValue,
                PressureRangeValue.Replace("~", "～")   
            };
                    if (!string.IsNullOrEmpty(PressureRangeValue1))
                    {
                        pressureValues.Add(PressureRangeValue1);
                        pressureValues.Add(PressureRangeValue1.Replace("~", "～")); 
                    }
                    // A row matches when its InputSignalString contains any entry of the set, so a
                    // second range value widens the match instead of narrowing it.
                    result = result.Where(t => pressureValues.Any(p => t.InputSignalString.Contains(p)));
                }
                if (!string.IsNullOrEmpty(OperatorValue))
                    result = result.Where(t => t.Operator.Contains(OperatorValue));
                if (!string.IsNullOrEmpty(Manufacturer))
                    result = result.Where(t => t.ManufacturerName.Contains(Manufacturer));
                if (!string.IsNullOrEmpty(connectionType))
                    result = result.Where(t => t.ConnectionType.Contains(connectionType));
                if (!string.IsNullOrEmpty(otherInformation))
                    result = result.Where(t => t.OtherInformation.Contains(otherInformation));
                // A CycleCal of 1 keeps only rows whose IsCycleCal is true. A value of 2 keeps
                // rows where it is false or null, and any other value applies no filter.
                if (CycleCal == 1)
                    result = result.Where(t => t.IsCycleCal == true);
                else if (CycleCal == 2)
                    result = result.Where(t => t.IsCycleCal != true);

                // Date ranges are half-open, [DateLow, DateHigh), so a row dated exactly at
                // DateHigh is excluded. A nType outside 1 to 6 applies no date filter and sorts by
                // newest CreateDate.
                if (nType == 1)
                    result = result.Where(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh).OrderByDescending(t => t.CreateDate);
                else if (nType == 2)
                    result = result.Where(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh).OrderByDescending(t => t.UpdateDate);
                else if (nType == 3)
                    result = result.Where(t => t.CalDate >= DateLow && t.CalDate < DateHigh).OrderByDescending(t => t.CalDate);
                else if (nType == 4)
                {
                    // Only the date part is kept, so overdue means a DueDate before today's
                    // midnight.
                    DateTime dateNow = DateTime.Now.Date;
                    if (!IsOverdue && !IsNullDueDate)
                    {
                        result = result.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh);
                    }
                    else if (IsOverdue && !IsNullDueDate)
                    {
                        // Overdue rows are added to the range with OR. For example, with the range
                        // set to next month, a row due yesterday is still returned.
                        result = result.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate < dateNow);
                    }
                    else if (IsOverdue == false && IsNullDueDate == true)
                    {
                        result = result.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate.HasValue == false);
                    }
                    else if (IsOverdue == true && IsNullDueDate == true)
                    {
                        result = result.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate < dateNow || t.DueDate.HasValue == false);
                    }
                }
                else if (nType == 5)
                    result = result.Where(t => t.ReceiveDate >= DateLow && t.ReceiveDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                else if (nType == 6)
                    result = result.Where(t => t.ManufactureDate >= DateLow && t.ManufactureDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                else
                    result = result.OrderByDescending(t => t.CreateDate);

                // For nType 4 no ordering is set in the query before this call, unlike the other
                // nType values.
                var tempList = result.TurnToPage(pagingConfig, t => t.CreateDate).ToList();
                tempList.SetSequence(pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1);
                // Null is returned when the page loaded no rows.
                if (context.MyUUTTestQueueViews.Local != null && context.MyUUTTestQueueViews.Local.Count > 0)
                {
                    //如果是校准期限则按期限降序排列
                    if (nType == 4)
                    {
                        // For due-date searches, the loaded page is re-sorted in memory by DueDate
                        // descending and returned as a new collection. Sorting happens after
                        // paging, so it only reorders the rows within this page.
                        return new ObservableCollection<MyUUTTestQueueView>(context.MyUUTTestQueueViews.Local.OrderByDescending(t => t.DueDate));
                    }
                    else
                        return context.MyUUTTestQueueViews.Local;
                }
                // Null here means no rows matched. Callers need to handle this case, unlike the
                // empty Local returned by the other overload.
                return null;
            }
        }

        /// <summary>
        /// 根据条件查询uut
        /// </summary>
        /// <param name="nType">类型筛选1、创建时间 2、更新时间 3、校准时间 4、校准期限 5、出厂日期</param>
        /// <param name="treeViewNode">uut类型</param>
        /// <param name="customerText">用户名关键字</param>
        /// <param name="NameValue">被校设备名称关键字</param>
        /// <param name="ModelValue">规格型号关键字</param>
        /// <param name="FactoryNoValue">出厂编号关键字</param>
        /// <param name="SampleNoValue">样品编号关键字</param>
        /// <param name="ConsignationNoValue">委托书编号关键字</param>
        /// <param name="ReserveNoOneValue">预留编号一关键字</param>
        /// <param name="ReserveNoTwoValue">预留编号二关键字</param>
        /// <param name="PressureRangeValue">校准间隔关键字</param>
        /// <param name="OperatorValue">操作人关键字</param>
        /// <param name="DateLow">筛选时间段的时间1</param>
        /// <param name="DateHigh">筛选时间段的时间2</param>
        /// <param name="IsOverdue">是否超期</param>
        /// <param name="IsNullDueDate">是否包括尚未校准</param>
        /// <param name="CycleCal">是否周期检 1 是   2 否</param>
        /// <param name="installLocation">校准地点关键字</param>
        /// <returns></returns>
        public static ObservableCollection<MyUUTTestQueueView> GetDataByCondition(PagingConfig pagingConfig, int nType, TreeViewNode uutTypeNode, string customerText, string NameValue, string ModelValue, string FactoryNoValue, string SampleNoValue,
            string ConsignationNoValue, string ReserveNoOneValue, string ReserveNoTwoValue, string PressureRangeValue, string PressureRangeValue1, string OperatorValue, DateTime? DateLow, DateTime? DateHigh, bool IsOverdue, bool IsNullDueDate, int CycleCal, string installLocation, string connectionType = "", string otherInformation = "")
        {
            // Searches queue-view rows like the UUTType overload, but limits them to the logged-in
            // user when one is set, and chooses types from a tree node.
            var loginUser = GlobalParam.Instance.LoginUser;
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                var result = context.MyUUTTestQueueViews.Where(t => t.IsDelete != true);
                // When there is no logged-in user, or the user ID is empty, rows from all users
                // are searched.
                if (loginUser != null && !string.IsNullOrEmpty(loginUser.NewUserID))
                {
                    result = result.Where(t => t.LoginUserID == loginUser.NewUserID);
                }
                // Results are always limited to the UUTTypeHelper type list before the node
                // narrows them further.
                var uutTypeIDList2 = UUTTypeHelper.GetAllUUTTypeIDList();
                result = result.Where(t => uutTypeIDList2.Contains(t.UUTTypeID.Value));//当前uut型号

                // Node handling is the same as in the paged GetMyTestQueues: type node,
                // classification node, or group-node ID list.
                if (uutTypeNode != null)
                {
                    if (uutTypeNode is Cal2.Wpf.ModuleBase.Configuration.UUTTypeTreeviewNode)
                    {
                        var uutTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;
                        result = result.Where(t => t.UUTTypeID == uutTypeID);//当前uut型号();
                    }
                    else if (uutTypeNode is Cal2.Wpf.ModuleBase.Configuration.UUTClassificationsTreeviewNode)
                    {
                        var uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                        result = result.Where(t => t.UUTClassID == uutClassID);//当前uut型号();
                    }
                    else if (uutTypeNode is Cal2.Wpf.ModuleBase.Configuration.UUTTypeGroupTreeviewNode)
                    {
                        var uutTypeIDList = new List<long>();
                        Cal2.Wpf.ModuleBase.Configuration.UUTTypeGroupTreeviewNode.GetUUTTypeIDList(uutTypeNode as Cal2.Wpf.ModuleBase.Configuration.UUTTypeGroupTreeviewNode, uutTypeIDList);
                        result = result.Where(t => uutTypeIDList.Contains(t.UUTTypeID.Value));
                    }
                }
                if (!string.IsNullOrEmpty(customerText))
                    result = result.Where(t => t.CustomerName != null && t.CustomerName.Contains(customerText));
                if (!string.IsNullOrEmpty(NameValue))
                    result = result.Where(t => t.Name.Contains(NameValue));
                if (!string.IsNullOrEmpty(ModelValue))
                    result = result.Where(t => t.Model.Contains(ModelValue));
                if (!string.IsNullOrEmpty(installLocation))
                    result = result.Where(t => t.InstallLocation.Contains(installLocation));
                if (!string.IsNullOrEmpty(FactoryNoValue))
                    result = result.Where(t => t.FactoryNo.Contains(FactoryNoValue));
                if (!string.IsNullOrEmpty(SampleNoValue))
                    result = result.Where(t => t.SampleNo.Contains(SampleNoValue));
                if (!string.IsNullOrEmpty(ConsignationNoValue))
                    result = result.Where(t => t.ConsignationNo.Contains(ConsignationNoValue));
                if (!string.IsNullOrEmpty(ReserveNoOneValue))
                    result = result.Where(t => t.ReserveNoOne.Contains(ReserveNoOneValue));
                if (!string.IsNullOrEmpty(ReserveNoTwoValue))
                    result = result.Where(t => t.ReserveNoTwo.Contains(ReserveNoTwoValue));
                if (!string.IsNullOrEmpty(PressureRangeValue))
                {
                    // The same tilde expansion is used as in the other overload, with the second
                    // value adding two more entries.
                    var pressureValues = new HashSet<string>
            {
                PressureRangeValue,
                PressureRangeValue.Replace("~", "～")   // 支持中文范围符
            };

                    if (!string.IsNullOrEmpty(PressureRangeValue1))
                    {
                        pressureValues.Add(PressureRangeValue1);
                        pressureValues.Add(PressureRangeValue1.Replace("~", "～"));
                    }

                    // Here a row matches only when InputSignalString equals one of the set entries
                    // exactly. For example, "0~10" does not match "0~100", which the substring
                    // test in the other overload would.
                    result = result.Where(t => pressureValues.Contains(t.InputSignalString));
                }
                if (!string.IsNullOrEmpty(OperatorValue))
                    result = result.Where(t => t.Operator.Contains(OperatorValue));
                if (!string.IsNullOrEmpty(connectionType))
                    result = result.Where(t => t.ConnectionType.Contains(connectionType));
                if (!string.IsNullOrEmpty(otherInformation))
                    result = result.Where(t => t.OtherInformation.Contains(otherInformation));
                if (CycleCal == 1)
                    result = result.Where(t => t.IsCycleCal == true);
                else if (CycleCal == 2)
                    result = result.Where(t => t.IsCycleCal != true);



                // nType ranges are half-open here too, but for nType 4 the ordering by DueDate
                // descending is applied in the query, so it affects which rows land on each page.
                if (nType == 1)
                    result = result.Where(t => t.CreateDate >= DateLow && t.CreateDate < DateHigh).OrderByDescending(t => t.CreateDate);
                else if (nType == 2)
                    result = result.Where(t => t.UpdateDate >= DateLow && t.UpdateDate < DateHigh).OrderByDescending(t => t.UpdateDate);
                else if (nType == 3)
                    result = result.Where(t => t.CalDate >= DateLow && t.CalDate < DateHigh).OrderByDescending(t => t.CalDate);
                else if (nType == 4)
                {
                    // Today's date at midnight is the cutoff for overdue rows in the OR clauses
                    // below.
                    DateTime dateNow = DateTime.Now.Date;
                    if (!IsOverdue && !IsNullDueDate)
                    {
                        result = result.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh).OrderByDescending(t => t.DueDate);
                    }
                    else if (IsOverdue && !IsNullDueDate)
                    {
                        result = result.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate < dateNow).OrderByDescending(t => t.DueDate);
                    }
                    else if (IsOverdue == false && IsNullDueDate == true)
                    {
                        result = result.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate.HasValue == false).OrderByDescending(t => t.DueDate);
                    }
                    else if (IsOverdue == true && IsNullDueDate == true)
                    {
                        result = result.Where(t => t.DueDate >= DateLow && t.DueDate < DateHigh || t.DueDate < dateNow || t.DueDate.HasValue == false).OrderByDescending(t => t.DueDate);
                    }
                }
                else if (nType == 5)
                    result = result.Where(t => t.ReceiveDate >= DateLow && t.ReceiveDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                else if (nType == 6)
                    result = result.Where(t => t.ManufactureDate >= DateLow && t.ManufactureDate < DateHigh).OrderByDescending(t => t.ManufactureDate);
                else
                    result = result.OrderByDescending(t => t.CreateDate);

                // ToList runs the query and loads only this page into the context.
                var tempList = result.TurnToPage(pagingConfig, t => t.CreateDate).ToList();
                tempList.SetSequence(pagingConfig == null ? default(int?) : pagingConfig.SkipCount + 1);
                // Unlike the other overload, an empty page is returned as the empty Local rather
                // than as null.
                return context.MyUUTTestQueueViews.Local;
            }
        }

        //根据UUT类别获取指定的 uut
        public static ObservableCollection<MyUUTTestQueueView> FilterByUUTCategory(ObservableCollection<MyUUTTestQueueView> uutList, ObservableCollection<UUTCategory> uutCategoryList)
        {
            // This filter works on in-memory rows and makes no database access. The flag records
            // whether any category was checked at all.
            bool isApplyFilter = false;
            IEnumerable<MyUUTTestQueueView> filterResult = null;
            foreach (UUTCategory category in uutCategoryList)
            {
                // Unchecked categories and null entries are ignored.
                if (category != null && category.IsCurrentCategoryChecked)
                {
                    isApplyFilter = true;
                    // The first checked category sets the base query, and each later one is joined
                    // with Union, which drops repeated items. For example, with A and C checked
                    // and B unchecked, the result keeps the rows in category A or C.
                    if (filterResult == null)
                        filterResult = from t in uutList
                                       where t.NewCategoryID == category.NewCategoryID
                                       select t;
                    else
                        filterResult = filterResult.Union(from t in uutList
                                                          where t.NewCategoryID == category.NewCategoryID
                                                          select t);
                }
            }
            // When no category is checked, the original collection object is returned unchanged;
            // otherwise the combined query runs into a new collection.
            if (isApplyFilter)
            {
                if (filterResult != null)
                    return new ObservableCollection<MyUUTTestQueueView>(filterResult);
                else
                    return new ObservableCollection<MyUUTTestQueueView>();
            }
            else
                return uutList;
        }

        /// <summary>
        /// 删除指定UUT
        /// </summary>
        /// <param name="UUTSelectedItems"></param>
        /// <returns></returns>
        public static bool RemoveItem(ObservableCollection<MyUUTTestQueueView> UUTSelectedItems)
        {
            // Removes the selected rows from the current user's queue. Returns true only when
            // SaveChanges reported at least one change.
            var app = Application.Current as IApp;
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                foreach (MyUUTTestQueueView uut in UUTSelectedItems)
                {
                    MyUUTTestQueueItem find = null;
                    // Without a ScheduleID, the first queue row for the user and UUT is removed,
                    // whatever its schedule. With a ScheduleID, only the row for that schedule is
                    // removed.
                    if (string.IsNullOrEmpty(uut.ScheduleID))
                    {
                        find = context.MyUUTTestQueues.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID);
                    }
                    else
                    {
                        find = context.MyUUTTestQueues.FirstOrDefault(t => t.NewUserID == app.NewUserID && t.UUTID == uut.UUTID && t.ScheduleID == uut.ScheduleID);
                    }
                    if (find != null)
                        context.MyUUTTestQueues.Remove(find);
                }
                // The result is false when none of the selected rows were found.
                return context.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// 根据条件查询uut数量
        /// </summary>
        /// <param name="newQueryModel">封装了条件的实体</param>
        /// <returns>数量</returns>
        public static int GetDataCountNew(NewQueryModel newQueryModel)
        {
            // Counts the rows that match the shared filter in the database, without loading them,
            // so callers can size their paging.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                var result = GetTestQueueView(newQueryModel, context);
                // Count runs against the IQueryable, so the ordering set by GetTestQueueView has
                // no effect on the number.
                return result.Count();
            }
        }

        /// <summary>
        /// 根据条件分页查询uut
        /// </summary>
        /// <param name="newQueryModel">封装了条件的实体</param>
        /// <returns>MyUUTTestQueueView集合</returns>
        public static IEnumerable<MyUUTTestQueueView> GetDataByConditionNew(NewQueryModel newQueryModel)
        {
            // Returns one page of rows that match the shared filter. Unlike the older search
            // methods, it returns a plain list and does not call SetSequence.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                
                // GetTestQueueView only builds the query. It runs at the ToList below, while the
                // context is still open.
                var result = GetTestQueueView(newQueryModel, context);
                
                //分页
                var tempList = result.TurnToPage(newQueryModel.pagingConfig, t => t.CreateDate).ToList<MyUUTTestQueueView>();
                
                // The list is fully loaded before the context is disposed, so callers can
                // enumerate it afterwards.
                return tempList;
            }
        }

        /// <summary>
        /// 传过来的条件组成实体
        /// </summary>
        /// <param name="newQueryModel">封装了条件的实体</param>
        /// <param name="context"></param>
        /// <returns>IQueryable<MyUUTTestQueueView></returns>
        private static IQueryable<MyUUTTestQueueView> GetTestQueueView(NewQueryModel newQueryModel, Cal2Context context)
        {
            // Builds the search query shared by GetDataCountNew and GetDataByConditionNew. The
            // caller supplies the context and must run the query before disposing it.
            var result = context.MyUUTTestQueueViews.Where(t => t.IsDelete != true);


            //被测型号  创建界面传过来的个数就大于1.如果只从一个界面传递的，这里面的方法都不会执行。
            if (newQueryModel.DUTTypes != null && newQueryModel.DUTTypes.Count > 0)
            {
                // The type list filter applies only when DUTTypes has entries. A null or empty
                // list searches every type, and no user filter is added anywhere in this method.
                result = result.Where(t => newQueryModel.DUTTypes.Contains(t.UUTTypeID.Value));
            }
            //用户
            if (!string.IsNullOrEmpty(newQueryModel.customerText))
                result = result.Where(t => t.CustomerName != null && t.CustomerName.Contains(newQueryModel.customerText));
            //被校设备名称
            if (!string.IsNullOrEmpty(newQueryModel.NameValue))
                result = result.Where(t => t.Name.Contains(newQueryModel.NameValue));
            //规格型号
            if (!string.IsNullOrEmpty(newQueryModel.ModelValue))
                result = result.Where(t => t.Model.Contains(newQueryModel.ModelValue));
            //校准地点
            if (!string.IsNullOrEmpty(newQueryModel.installLocation))
                result = result.Where(t => t.InstallLocation.Contains(newQueryModel.installLocation));
            //出厂编号
            if (!string.IsNullOrEmpty(newQueryModel.FactoryNoValue))
                result = result.Where(t => t.FactoryNo.Contains(newQueryModel.FactoryNoValue));
            //样品编号
            if (!string.IsNullOrEmpty(newQueryModel.SampleNoValue))
                result = result.Where(t => t.SampleNo.Contains(newQueryModel.SampleNoValue));
            //委托书编号
            if (!string.IsNullOrEmpty(newQueryModel.ConsignationNoValue))
                result = result.Where(t => t.ConsignationNo.Contains(newQueryModel.ConsignationNoValue));
            //预留编号一
            if (!string.IsNullOrEmpty(newQueryModel.ReserveNoOneValue))
                result = result.Where(t => t.ReserveNoOne.Contains(newQueryModel.ReserveNoOneValue));
            //预留编号二
            if (!string.IsNullOrEmpty(newQueryModel.ReserveNoTwoValue))
                result = result.Where(t => t.ReserveNoTwo.Contains(newQueryModel.ReserveNoTwoValue));
            //校准间隔
            if (!string.IsNullOrEmpty(newQueryModel.PressureRangeValue))
            {
                // Unlike the older overloads, the range text matches InputSignalString by plain
                // equality with either value, with no "～" variant.
                result = result.Where(t => t.InputSignalString.Equals(newQueryModel.PressureRangeValue) || t.InputSignalString.Equals(newQueryModel.PressureRangeValue1));
            }
            //操作人
            if (!string.IsNullOrEmpty(newQueryModel.OperatorValue))
                result = result.Where(t => t.Operator.Contains(newQueryModel.OperatorValue));
            //周期检
            if (newQueryModel.CycleCal == 1)
                result = result.Where(t => t.IsCycleCal == true);
            else if (newQueryModel.CycleCal == 2)
                result = result.Where(t => t.IsCycleCal != true);


            //日期内查询结果 创建时间
            if (newQueryModel.nDateType == 1)
                result = result.Where(t => t.CreateDate >= newQueryModel.DateLow && t.CreateDate < newQueryModel.DateHigh).OrderByDescending(t => t.CreateDate);
            //更新时间
            else if (newQueryModel.nDateType == 2)
                result = result.Where(t => t.UpdateDate >= newQueryModel.DateLow && t.UpdateDate < newQueryModel.DateHigh).OrderByDescending(t => t.UpdateDate);
            //校准时间
            else if (newQueryModel.nDateType == 3)
                result = result.Where(t => t.CalDate >= newQueryModel.DateLow && t.CalDate < newQueryModel.DateHigh).OrderByDescending(t => t.CalDate);
            //校准期限
            else if (newQueryModel.nDateType == 4)
            {
                // Due-date searches use today's date at midnight as the overdue cutoff, and every
                // variant sorts by DueDate descending.
                DateTime dateNow = DateTime.Now.Date;
                if (!newQueryModel.IsOverdue && !newQueryModel.IsNullDueDate)
                {
                    result = result.Where(t => t.DueDate >= newQueryModel.DateLow && t.DueDate < newQueryModel.DateHigh).OrderByDescending(t => t.DueDate);
                }
                else if (newQueryModel.IsOverdue && !newQueryModel.IsNullDueDate)
                {
                    result = result.Where(t => t.DueDate >= newQueryModel.DateLow && t.DueDate < newQueryModel.DateHigh || t.DueDate < dateNow).OrderByDescending(t => t.DueDate);
                }
                else if (newQueryModel.IsOverdue == false && newQueryModel.IsNullDueDate == true)
                {
                    result = result.Where(t => t.DueDate >= newQueryModel.DateLow && t.DueDate < newQueryModel.DateHigh || t.DueDate.HasValue == false).OrderByDescending(t => t.DueDate);
                }
                else if (newQueryModel.IsOverdue == true && newQueryModel.IsNullDueDate == true)
                {
                    result = result.Where(t => t.DueDate >= newQueryModel.DateLow && t.DueDate < newQueryModel.DateHigh || t.DueDate < dateNow || t.DueDate.HasValue == false).OrderByDescending(t => t.DueDate);
                }
            }//出厂日期
            else if (newQueryModel.nDateType == 5)
                result = result.Where(t => t.ReceiveDate >= newQueryModel.DateLow && t.ReceiveDate < newQueryModel.DateHigh).OrderByDescending(t => t.ManufactureDate);
            //入库日期
            else if (newQueryModel.nDateType == 6)
                result = result.Where(t => t.ManufactureDate >= newQueryModel.DateLow && t.ManufactureDate < newQueryModel.DateHigh).OrderByDescending(t => t.ManufactureDate);
            else
                result = result.OrderByDescending(t => t.CreateDate);
            // The returned query is filtered and ordered but not yet run.
            return result;
        }

        //删除队列中指定UUT
        public static bool RemoveItem(string userID, IEnumerable<string> dutIDs, out List<MyUUTTestQueueItem> deletedItems)
        {
            // Removes the listed UUT IDs from the given user's queue and returns the removed
            // entities through deletedItems.
            deletedItems = new List<MyUUTTestQueueItem>();
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                foreach (string dutID in dutIDs)
                {
                    // One row is removed per ID. IDs that are not in the queue are skipped.
                    var find = context.MyUUTTestQueues.FirstOrDefault(t => t.NewUserID == userID && t.UUTID == dutID);
                    if (find != null)
                    {
                        deletedItems.Add(find);
                        context.MyUUTTestQueues.Remove(find);
                    }
                }

                // The method returns true after saving, even when no ID matched. Callers can check
                // deletedItems.Count instead.
                context.SaveChanges();
                return true;
            }
        }
    }
}
