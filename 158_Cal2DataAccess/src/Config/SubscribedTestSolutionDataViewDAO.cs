/*
 * Loads subscribed test solution views from a fresh Cal2Context per call and filters them by
 * client ID. Some queries also accept rows whose ClientID is empty. Display names are swapped for
 * localized text from LanguageHelper when a resource key yields a non-empty string. The UUT-type
 * queries also load each solution's interface configs, drop solutions that lack the interfaces the
 * UUT type demands, and flag the client's default solution from SystemSets before names are
 * localized. Results are entity objects taken from the context's Local view, and that context is
 * disposed when the method returns.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.Entity;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.DomainModel.Conditions;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel;
using Cal2.Core;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DataAccess.Config
{
    public class SubscribedTestSolutionDataViewDAO
    {
        /// <summary>
        /// Returns every view for this client plus shared rows whose ClientID is null or empty,
        /// with names localized.
        /// </summary>
        public static ObservableCollection<SubscribedTestSolutionDataView> GetUserTestSolutionDataViews(string clientID)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // Load() fills the context's Local collection. The context is new, so Local then
                // holds exactly the matched rows, and it is returned directly.
                ctx.SubscribedTestSolutionDataViews.Where(t => t.ClientID.Equals(clientID) || String.IsNullOrEmpty(t.ClientID)).Load();
                return SetSolutionName(ctx.SubscribedTestSolutionDataViews.Local);
            }
        }
        /// <summary>
        /// Finds one view by solution ID, matching either this client or a shared row. It returns
        /// null when nothing matches.
        /// </summary>
        public static SubscribedTestSolutionDataView GetSubscribedTestSolutionView(string clientID, string testSolutionID)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // There is no ordering, so if both a client-specific and a shared row exist for
                // the solution, which one FirstOrDefault picks is left to the database.
                var subscribedTestSolutionDataView = ctx.SubscribedTestSolutionDataViews.Where(t => (t.SolutionID == testSolutionID && (t.ClientID.Equals(clientID) || String.IsNullOrEmpty(t.ClientID)))).FirstOrDefault();
                if (subscribedTestSolutionDataView != null)
                {
                    // The stored Name is replaced only when the resource key resolves to non-empty
                    // text. An empty or missing lookup keeps the database name.
                    if (!string.IsNullOrEmpty(subscribedTestSolutionDataView.ResxName))
                    {
                        string nameFromResx = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(subscribedTestSolutionDataView.ResxName);
                        if (!string.IsNullOrEmpty(nameFromResx))
                            subscribedTestSolutionDataView.Name = nameFromResx;
                    }
                }
                return subscribedTestSolutionDataView;
            }
        }
        /// <summary>
        /// 取得訂閱方案，如果尚未有訂閱內容，則自動訂閱
        /// </summary>
        public static SubscribedTestSolutionDataView GetOrCreateSubscribedTestSolutionView(string clientID, NewTestSolution testSolution)
        {
            // If no view row exists yet, this makes sure a TestSolutionSubScription exists for
            // TestConfigurationGlobal.ClientID and then queries the view again. Note that the
            // insert uses the global client ID, while both view queries filter by the clientID
            // argument.
            using (var ctx = Cal2Context.CreateInstance())
            {
                var subscribedTestSolutionDataView = ctx.SubscribedTestSolutionDataViews.Where(t => (t.SolutionID == testSolution.ID && (t.ClientID.Equals(clientID) || String.IsNullOrEmpty(t.ClientID)))).FirstOrDefault();
                if(subscribedTestSolutionDataView == null)
                {
                    //Local DB備份
                    var defaultSubscription = ctx.TestSolutionSubScriptions.Where(t => t.ClientID == TestConfigurationGlobal.ClientID && t.SolutionID == testSolution.ID).FirstOrDefault();
                    // A new subscription is created only when the global client has none for this
                    // solution. An existing one is reused untouched.
                    if(defaultSubscription == null)
                    {
                        //Remote
                        var defTestSetting = ctx.TestSolutionSubScriptions.Where(t => t.SolutionID == testSolution.ID).FirstOrDefault();
                        // The new row is marked non-default, takes its UUTClassID from
                        // testSolution.SolutionType, and stamps both dates with the same
                        // local-time moment.
                        defaultSubscription = new TestSolutionSubScription()
                        {
                            ID = Cal2.Core.Cal2Guid.NewGuid(),
                            ClientID = TestConfigurationGlobal.ClientID,
                            SolutionID = testSolution.ID,
                            SolutionDeviceConfigXML = (defTestSetting != null)?defTestSetting.SolutionDeviceConfigXML:"",
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            Operator = GlobalParam.Instance.LoginUserName,
                            IsDefault = false,
                            UUTClassID = testSolution.SolutionType,
                        };
                        ctx.TestSolutionSubScriptions.Add(defaultSubscription);
                        // The insert must be saved before the re-query below, because the view is
                        // read from the database, not from pending changes.
                        ctx.SaveChanges();
                    }
                    // This can still return null, for example when the inserted row's client does
                    // not match the clientID filter. The null then passes through the localization
                    // step and is returned.
                    subscribedTestSolutionDataView = ctx.SubscribedTestSolutionDataViews.Where(t => (t.SolutionID == testSolution.ID && (t.ClientID.Equals(clientID) || String.IsNullOrEmpty(t.ClientID)))).FirstOrDefault();
                }
                if (subscribedTestSolutionDataView != null)
                {
                    if (!string.IsNullOrEmpty(subscribedTestSolutionDataView.ResxName))
                    {
                        string nameFromResx = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(subscribedTestSolutionDataView.ResxName);
                        if (!string.IsNullOrEmpty(nameFromResx))
                            subscribedTestSolutionDataView.Name = nameFromResx;
                    }
                }
                return subscribedTestSolutionDataView;
            }
        }
        /// <summary>
        /// Same as the single-argument overload, but restricted to solutions whose UUTClassID
        /// equals classID.
        /// </summary>
        public static ObservableCollection<SubscribedTestSolutionDataView> GetUserTestSolutionDataViews(string clientID, int classID)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                ctx.SubscribedTestSolutionDataViews.Where(t => t.UUTClassID == classID && (t.ClientID.Equals(clientID) || String.IsNullOrEmpty(t.ClientID))).Load();
                return SetSolutionName(ctx.SubscribedTestSolutionDataViews.Local);
            }
        }
        /// <summary>
        /// Localizes names in place and returns the same collection instance. A null list gives
        /// null, and an empty list is returned unchanged.
        /// </summary>
        public static ObservableCollection<SubscribedTestSolutionDataView> SetSolutionName(ObservableCollection<SubscribedTestSolutionDataView> tsList)
        {
            if (tsList == null)
                return null;
            foreach (SubscribedTestSolutionDataView testsln in tsList)
            {
                if (!string.IsNullOrEmpty(testsln.ResxName))
                {
                    string nameFromResx = Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString(testsln.ResxName);
                    if(!string.IsNullOrEmpty(nameFromResx))
                        testsln.Name = nameFromResx;
                }
            }
            return tsList;
        }
        /// <summary>
        /// Selects this client's solutions for a UUT class that can be used for the given UUT type.
        /// Shared empty-ClientID rows are not included. Solutions are kept when their loaded
        /// interface configs cover the type's required interfaces and at least one of its
        /// optional-list interfaces.
        /// </summary>
        public static ObservableCollection<SubscribedTestSolutionDataView> GetUserTestSolutionDataViewsByUUTType(string clientID, int uutClassID, UUTType selectedUUTType)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // The class ID is mapped through
                // UUTClassificationConstant.SetProcessCommonTestSolution before filtering, so the
                // query and the default lookup both use the mapped class.
                uutClassID = UUTClassificationConstant.SetProcessCommonTestSolution(uutClassID).Value;

                ctx.SubscribedTestSolutionDataViews.Where(t => t.ClientID.Equals(clientID) && t.UUTClassID.Equals(uutClassID)).OrderBy(t=>t.CreateDate).Load();
                var AllDeviceList = TestConfigurationGlobal.GetAllConfigurableDeviceList();
                var subsList = ctx.SubscribedTestSolutionDataViews.Local;

                ObservableCollection<SubscribedTestSolutionDataView> subListAfterCheck = new ObservableCollection<SubscribedTestSolutionDataView>();

                // Both lists are comma-separated interface IDs with empty entries dropped; for
                // example "A,,B" becomes ["A","B"].
                string[] reqilCheckItems = selectedUUTType.SolutionRequiredInterfaces.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                string[] anyOneCheckItems = selectedUUTType.SolutionAtLeastOneInterfaces.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                // Split returns an array, possibly empty, so this block runs on every call that
                // reaches it. An empty required list lets every solution with loaded configs pass
                // that check.
                if (reqilCheckItems != null)
                {
                    // The loop walks backwards and appends passing items, so the result is in
                    // reverse order of the loaded list; loaded [a,b,c] with all passing gives
                    // [c,b,a].
                    for (int i = subsList.Count - 1; i >= 0; i--)
                    {
                        // Configs are loaded lazily from the full configurable-device list. If
                        // they are still null afterwards, the solution is left out of the result
                        // entirely.
                        if (subsList[i].SolutionConfigs == null)
                        {
                            subsList[i].LoadConfig(AllDeviceList);
                        }
                        if (subsList[i].SolutionConfigs == null)
                        {
                            continue;
                        }
                        // The selected UUT type ID is written onto every solution that has
                        // configs, including ones that later fail the interface checks.
                        subsList[i].UUTTypeID = selectedUUTType.UUTTypeID;
                        bool pass = true;
                        if (reqilCheckItems != null)
                        {
                            // Every required ID must match a config that has at least one device,
                            // and the first miss stops the check. For example, required "A,B" with
                            // A holding 2 devices and B holding 0 fails on B.
                            for (int itemCnt = 0; itemCnt < reqilCheckItems.Length; itemCnt++)
                            {
                                bool bFound = false;
                                foreach (var configVM in subsList[i].SolutionConfigs)
                                {
                                    if (configVM.InterfaceInfo.InterfaceID.Equals(reqilCheckItems[itemCnt]) && configVM.InterfaceSolutionDevices != null && configVM.InterfaceSolutionDevices.Count > 0)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (!bFound)
                                {
                                    pass = false;
                                    break;
                                }
                            }
                        }

                        // The at-least-one rule passes when any listed ID has a config with
                        // devices; the outer loop keeps scanning after a hit without changing the
                        // outcome. An empty list imposes no condition.
                        if (anyOneCheckItems != null && anyOneCheckItems.Length != 0)
                        {
                            bool bAnyOneFound = false;
                            for (int itemCnt = 0; itemCnt < anyOneCheckItems.Length; itemCnt++)
                            {
                                bool bAnyOneFoundItem = false;
                                foreach (var configVM in subsList[i].SolutionConfigs)
                                {
                                    if (configVM.InterfaceInfo.InterfaceID.Equals(anyOneCheckItems[itemCnt]) && configVM.InterfaceSolutionDevices != null && configVM.InterfaceSolutionDevices.Count > 0)
                                    {
                                        bAnyOneFoundItem = true;
                                        break;
                                    }
                                }
                                if (bAnyOneFoundItem)
                                {
                                    bAnyOneFound = true;
                                }
                            }
                            if (bAnyOneFound == false)
                                pass = false;
                        }

                        if (pass)
                            subListAfterCheck.Add(subsList[i]);
                    }
                }
                int? uutTypeID = null;
                if(selectedUUTType != null)
                    uutTypeID = selectedUUTType.UUTTypeID;
                // Defaults are flagged before names are localized, using the same open context and
                // the mapped class ID.
                SetDefaultTestSolution(ctx, clientID, subListAfterCheck, uutClassID, uutTypeID);
                SetSolutionName(subListAfterCheck);
                return subListAfterCheck;
            }
        }

        /// <summary>
        /// Convenience overload that fetches the full configurable-device list and delegates to the
        /// four-argument version.
        /// </summary>
        public static ObservableCollection<SubscribedTestSolutionDataView> GetUserTestSolutionDataViewsByUUTType(string clientID, TreeViewNode uutTypeNode, CalibrationSolutionCondition calibrationSolutionCondition)
        {
            var AllDeviceList = TestConfigurationGlobal.GetAllConfigurableDeviceList();
            return GetUserTestSolutionDataViewsByUUTType(clientID, uutTypeNode, calibrationSolutionCondition, AllDeviceList);
        }

        /// <summary>
        /// Builds the query from the optional search condition and the selected tree node, applies
        /// interface filtering only for UUT type nodes, and then flags the default and localizes
        /// names. Any exception is logged and null is returned instead of a list.
        /// </summary>
        public static ObservableCollection<SubscribedTestSolutionDataView> GetUserTestSolutionDataViewsByUUTType(string clientID, TreeViewNode uutTypeNode, 
            CalibrationSolutionCondition calibrationSolutionCondition, ObservableCollection<Cal2.DomainModel.TestConfiguration.ConfigurableDevice> AllDeviceList)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                try
                {
                    ObservableCollection<SubscribedTestSolutionDataView> resultList = new ObservableCollection<SubscribedTestSolutionDataView>();
                    ObservableCollection<SubscribedTestSolutionDataView> subsList = new ObservableCollection<SubscribedTestSolutionDataView>();

                    string[] reqilCheckItems = null;
                    string[] anyOneCheckItems = null;
                    // Only exact ClientID matches are included here. Each following Where composes
                    // onto this query before it runs.
                    IQueryable<SubscribedTestSolutionDataView> subsQuery = ctx.SubscribedTestSolutionDataViews.Where(t => t.ClientID.Equals(clientID));
                    if (calibrationSolutionCondition != null)
                    {
                        if (!string.IsNullOrEmpty(calibrationSolutionCondition.Code))
                        {
                            // Code and Name filters are substring matches against stored database
                            // values. Name matching therefore ignores the localized names assigned
                            // later.
                            subsQuery = subsQuery.Where(t => t.Code.Contains(calibrationSolutionCondition.Code));
                        }
                        if (!string.IsNullOrEmpty(calibrationSolutionCondition.Name))
                        {
                            subsQuery = subsQuery.Where(t => t.Name.Contains(calibrationSolutionCondition.Name));
                        }
                        // UserType keeps lab solutions and PresetType keeps non-lab ones. Any
                        // other solution type applies no lab filter.
                        if (calibrationSolutionCondition.SolutionType == CalSolutionType.UserType)
                        {
                            subsQuery = subsQuery.Where(t => t.IsLabSolution == true);
                        }
                        if (calibrationSolutionCondition.SolutionType == CalSolutionType.PresetType)
                        {
                            subsQuery = subsQuery.Where(t => t.IsLabSolution == false);
                        }
                    }

                    int? uutClassID = null;
                    // The class ID comes from the node's DataContext. Any other node type leaves
                    // it null, which means no class filter and no class in the default lookup.
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        uutClassID = (uutTypeNode.DataContext as UUTType).ClassID;
                    }
                    else if (uutTypeNode is UUTClassificationsTreeviewNode)
                    {
                        uutClassID = (uutTypeNode.DataContext as UUTClassification).ClassID;
                    }
                    uutClassID = UUTClassificationConstant.SetProcessCommonTestSolution(uutClassID);
                    if (uutClassID.HasValue)
                    {
                        // After mapping, any class that counts as a process instrument is
                        // collapsed to the shared Process solution type ID.
                        if(UUTClassificationConstant.IsProcessInstrument(uutClassID.Value))
                            uutClassID = TestSolutionType.Process.ID;
                        subsQuery = subsQuery.Where(t => t.UUTClassID == uutClassID);
                    }
                    //20160113 : 變更排序以TestConfigurationData.CreateDate    
                    subsQuery = subsQuery.OrderBy(t => t.CreateDate);
                    subsQuery.Load();
                    subsList = ctx.SubscribedTestSolutionDataViews.Local;

                    // Interface lists exist only for UUT type nodes. Classification nodes skip the
                    // filtering and take the else branch, which copies all loaded solutions in
                    // their loaded order.
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        reqilCheckItems = (uutTypeNode.DataContext as UUTType).SolutionRequiredInterfaces.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        anyOneCheckItems = (uutTypeNode.DataContext as UUTType).SolutionAtLeastOneInterfaces.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    }

                    if (reqilCheckItems != null || anyOneCheckItems != null)
                    {
                        // As in the other overload, the backward walk makes filtered results come
                        // out in reverse of the loaded order.
                        for (int i = subsList.Count - 1; i >= 0; i--)
                        {
                            bool pass = true;
                            if (subsList[i].SolutionConfigs == null)
                            {
                                subsList[i].LoadConfig(AllDeviceList);
                            }
                            if (subsList[i].SolutionConfigs == null)
                            {
                                continue;
                            }

                            // Reached only when a UUT type node set the lists, so the DataContext
                            // here is the UUTType.
                            subsList[i].UUTTypeID = (uutTypeNode.DataContext as UUTType).UUTTypeID;

                            for (int itemCnt = 0; itemCnt < reqilCheckItems.Length; itemCnt++)
                            {
                                bool bFound = false;
                                foreach (var configVM in subsList[i].SolutionConfigs)
                                {
                                    if (configVM.InterfaceInfo.InterfaceID.Equals(reqilCheckItems[itemCnt]) && configVM.InterfaceSolutionDevices != null && configVM.InterfaceSolutionDevices.Count > 0)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (!bFound)
                                {
                                    pass = false;
                                    break;
                                }
                            }

                            if (anyOneCheckItems != null && anyOneCheckItems.Length != 0)
                            {
                                bool bAnyOneFound = false;
                                for (int itemCnt = 0; itemCnt < anyOneCheckItems.Length; itemCnt++)
                                {
                                    bool bAnyOneFoundItem = false;
                                    foreach (var configVM in subsList[i].SolutionConfigs)
                                    {
                                        if (configVM.InterfaceInfo.InterfaceID.Equals(anyOneCheckItems[itemCnt]) && configVM.InterfaceSolutionDevices != null && configVM.InterfaceSolutionDevices.Count > 0)
                                        {
                                            bAnyOneFoundItem = true;
                                            break;
                                        }
                                    }
                                    if (bAnyOneFoundItem)
                                    {
                                        bAnyOneFound = true;
                                    }
                                }
                                if (bAnyOneFound == false)
                                    pass = false;
                            }

                            if (pass)
                                resultList.Add(subsList[i]);
                        }
                    }
                    else
                    {
                        resultList = new ObservableCollection<SubscribedTestSolutionDataView>(subsList);
                    }

                    // The type ID is passed to the default lookup only for UUT type nodes whose
                    // DataContext really is a UUTType.
                    int? uutTypeID = null;
                    if (uutTypeNode is UUTTypeTreeviewNode)
                    {
                        UUTType u = uutTypeNode.DataContext as UUTType;
                        if(u != null)
                            uutTypeID = u.UUTTypeID;
                    }
                    SetDefaultTestSolution(ctx, clientID, resultList, uutClassID, uutTypeID);
                    SetSolutionName(resultList);
                    if (calibrationSolutionCondition != null)
                    {
                        // The automation filter runs last, after defaults and names are set. It
                        // compares the integer value of the solution's automation type with
                        // AutomationIndex, and an index of zero or less keeps everything.
                        if (calibrationSolutionCondition.AutomationIndex > 0)
                        {
                            resultList = new ObservableCollection<SubscribedTestSolutionDataView>(resultList.Where(t=>(int)t.TestSolution.GetAutomationType == calibrationSolutionCondition.AutomationIndex));
                        }
                    }
                    return resultList;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return null;
                }
            }
            
        }
        /// <summary>
        /// Reports whether the client has at least one subscribed solution in the exact UUT class.
        /// Shared rows are not counted, and a query failure is logged and reported as false.
        /// </summary>
        public static bool IsSubscribeTestSolution(string clientID, int uutClassID)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                try
                {
                    return ctx.SubscribedTestSolutionDataViews.Count(t => t.ClientID.Equals(clientID) && t.UUTClassID == uutClassID) > 0;
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                    return false;
                }
            }
        }
        /// <summary>
        /// Looks up the client's "DefaultTestSolution" SystemSets record, narrowed by class ID in
        /// SubType and type ID in Tag when given. For example, class 5 and type 12 require SubType
        /// "5" and Tag "12". The list item whose SubScriptionID equals the record's Value is marked
        /// default and all others are cleared.
        /// </summary>
        private static void SetDefaultTestSolution(Cal2Context ctx, string clientID, ObservableCollection<SubscribedTestSolutionDataView> calibrationSolutionList, int? uutClassID, int? uutTypeID)
        {
            var queryFindDefault = ctx.SystemSets.Where(t => t.ClientID == clientID && t.Type == "DefaultTestSolution");

            if (uutClassID.HasValue)
            {
                // A nullable int that has a value converts to its plain digits, so the comparison
                // is against a string such as "5".
                string subType = uutClassID.ToString();
                queryFindDefault = queryFindDefault.Where(t => t.SubType == subType);
            }

            if (uutTypeID.HasValue)
            {
                string uutTypeTag = uutTypeID.ToString();
                queryFindDefault = queryFindDefault.Where(t => t.Tag == uutTypeTag);
            }

            // If several records match, FirstOrDefault takes one without any ordering.
            var defaultValue = queryFindDefault.FirstOrDefault();
            if (defaultValue != null && !string.IsNullOrEmpty(defaultValue.Value))
            {
                // All() is used only to visit each item. The delegate always returns true, so
                // iteration never stops early.
                calibrationSolutionList.All(delegate(SubscribedTestSolutionDataView stsdv)
                {
                    if (stsdv.SubScriptionID == defaultValue.Value)
                        stsdv.IsDefault = true;
                    else
                        stsdv.IsDefault = false;
                    return true;
                });
            }
            else
            {
                // With no record, or an empty Value, every item is explicitly marked as not
                // default.
                calibrationSolutionList.All(delegate(SubscribedTestSolutionDataView stsdv)
                {
                    stsdv.IsDefault = false;
                    return true;
                });
            }
        }
    }
}
