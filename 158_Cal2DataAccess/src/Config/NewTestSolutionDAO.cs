/*
 * Loads, copies, saves and deletes test solutions, with each call opening and disposing its own
 * Cal2Context. The readers filter NewTestSolutions in different ways: by deletion, enable and lab
 * flags, or by solution type. For temperature, temperature-field and thermohygrometer solutions
 * they also check whether a subscription row exists for the current client and instrument class.
 * Every list passes through SetResources before it is returned. CopyTestSolutionByID prepares an
 * unsaved lab copy whose empty ID makes Save insert it as a new row, and DeleteLabDevice removes a
 * solution together with its subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Conditions;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.Core;
using System.Data;

namespace Cal2.DataAccess.Config
{
    public class NewTestSolutionDAO
    {

        #region GET

        public static ObservableCollection<NewTestSolution> GetTestSolutions()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Only non-deleted rows are loaded, and unlike the other readers no ordering is
                // applied.
                ctx.NewTestSolutions.Where(t => t.IsDelete == false).Load();
                ObservableCollection<NewTestSolution> items = ctx.NewTestSolutions.Local;
                SetResources(items);
                return items;
            }
        }

        public static ObservableCollection<NewTestSolution> GetSystemSolutions()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // System solutions are the non-lab ones, sorted by type and then by creation date.
                ctx.NewTestSolutions.Where(t => t.IsDelete == false && t.IsLabSolution == false).OrderBy(t => t.SolutionType).ThenBy(t => t.CreateDate).Load();
                ObservableCollection<NewTestSolution> items = ctx.NewTestSolutions.Local;
                SetResources(items);
                return items;
            }
        }

        public static ObservableCollection<NewTestSolution> GetLabSolutions()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                var query = ctx.NewTestSolutions.Where(t => t.IsDelete == false && t.IsLabSolution == true);

                var uutType = UUTTypeHelper.GetAllUUTClassificationIDList();
                // The id list is captured in the query, so only lab solutions whose SolutionType
                // is one of those classification ids are loaded; an empty list yields none.
                query = query.Where(t => uutType.Contains(t.SolutionType));

                query.OrderBy(t => t.SolutionType).ThenBy(t => t.CreateDate).Load();
                ObservableCollection<NewTestSolution> items = ctx.NewTestSolutions.Local;
                SetResources(items);
                return items;
            }
        }

        public static ObservableCollection<NewTestSolution> GetEnableTestSolutions(int solutionType, CalibrationSolutionCondition calibrationSolutionCondition)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                var query = ctx.NewTestSolutions.Where(t => t.IsDelete == false && t.IsEnable && t.SolutionType == solutionType);
                // A null condition leaves only the base filter: not deleted, enabled and of the
                // given type. Each non-empty field adds an AND condition, and Code and Name match
                // as substrings.
                if (calibrationSolutionCondition != null)
                {
                    if (!String.IsNullOrEmpty(calibrationSolutionCondition.Code))
                    {
                        query = query.Where(t => t.Code.Contains(calibrationSolutionCondition.Code));
                    }
                    if (!String.IsNullOrEmpty(calibrationSolutionCondition.Name))
                    {
                        query = query.Where(t => t.Name.Contains(calibrationSolutionCondition.Name));
                    }
                    // UserType keeps lab solutions and PresetType keeps the others; any other
                    // value applies no lab filter.
                    if (calibrationSolutionCondition.SolutionType == CalSolutionType.UserType)
                    {
                        query = query.Where(t => t.IsLabSolution == true);
                    }
                    if (calibrationSolutionCondition.SolutionType == CalSolutionType.PresetType)
                    {
                        query = query.Where(t => t.IsLabSolution == false);
                    }

                }
                // Newest first.
                query.OrderByDescending(t => t.CreateDate).Load();
                ObservableCollection<NewTestSolution> items = ctx.NewTestSolutions.Local;
                SetResources(items);
                return items;
            }
        }

        public static ObservableCollection<NewTestSolution> GetTemperatureTestSolutions(bool isNewTask, List<String> taskTestSolutionIDList, System.Collections.Generic.Dictionary<string, Cal2.MetrologyBase.Temperatures.TemperatureRange> tsRangeDicts)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Deleted and disabled temperature solutions are loaded as well; the loop below
                // decides which ones are returned.
                ObservableCollection<NewTestSolution> originSolutions = new ObservableCollection<NewTestSolution>(ctx.NewTestSolutions.Where(t => t.SolutionType == TestSolutionType.Temperature.ID).OrderBy(t => t.CreateDate).ToList());

                SetResources(originSolutions);

                ObservableCollection<NewTestSolution> enableSolutions = new ObservableCollection<NewTestSolution>();

                List<string> solutionIDList = originSolutions.Select(t => t.ID).ToList();

                // One query fetches this client's temperature-instrument subscriptions for all
                // those solutions, so the loop does not query per solution.
                List<SubscribedTestSolutionDataView> subScribedtsList = ctx.SubscribedTestSolutionDataViews.Where(t => t.ClientID == TestConfigurationGlobal.ClientID && t.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS && solutionIDList.Contains(t.SolutionID)).ToList();
                if (subScribedtsList == null) return enableSolutions;
                // A solution is returned when its id is in taskTestSolutionIDList, whatever its
                // flags, or when it is not deleted, is enabled and has a subscription. For
                // example, a deleted solution in the task list is returned, while an enabled one
                // without a subscription is not.
                foreach (var ts in originSolutions)
                {
                    try
                    {
                        SubscribedTestSolutionDataView subScribedts = subScribedtsList.FirstOrDefault(t => t.UUTClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS && t.SolutionID == ts.ID);
                        if (subScribedts != null)
                        {
                            subScribedts.LoadReferenceConfig();//refresh wherein saved solution config maybe references another
                            // Only a non-empty range is recorded, keyed by solution id. A key
                            // already in the caller's dictionary makes Add throw; the catch logs
                            // it and that solution is left out.
                            if (subScribedts.TemperatureSolutionOtherProfile.TemperatureFieldRange != null && !subScribedts.TemperatureSolutionOtherProfile.TemperatureFieldRange.IsEmpty())
                                tsRangeDicts.Add(ts.ID, subScribedts.TemperatureSolutionOtherProfile.TemperatureFieldRange);
                        }

                        if (taskTestSolutionIDList.Contains(ts.ID))
                        {
                            //enable
                            enableSolutions.Add(ts);
                            continue;
                        }

                        //check if ts not deleted or be disable

                        if (!ts.IsDelete && ts.IsEnable)
                        {
                            if (subScribedts != null)
                                enableSolutions.Add(ts);
                        }
                    }
                    catch (Exception ex)
                    {
                        Cal2Logger.Instance.Exception(ex);
                        //one config load error, but others can show 

                    }
                }
                return enableSolutions;
            }
        }

        public static ObservableCollection<NewTestSolution> GetTempFieldTestSolution()
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                var originSolutions = ctx.NewTestSolutions.Where(t => t.SolutionType == TestSolutionType.TempField.ID).OrderBy(t => t.CreateDate);
                ObservableCollection<NewTestSolution> tmpSolutions = new ObservableCollection<NewTestSolution>(originSolutions.ToList());
                SetResources(tmpSolutions);
                ObservableCollection<NewTestSolution> enableSolutions = new ObservableCollection<NewTestSolution>();
                foreach (var ts in tmpSolutions)
                {
                    // One subscription lookup per solution, for this client and the
                    // temperature-field class; only whether it exists affects the result.
                    SubscribedTestSolutionDataView subScribedts = ctx.SubscribedTestSolutionDataViews.FirstOrDefault(t => t.ClientID.Equals(TestConfigurationGlobal.ClientID) && t.UUTClassID == UUTClassificationConstant.TEMP_FEILD_TEST && t.SolutionID == ts.ID);
                    if (subScribedts != null)
                    {
                        subScribedts.LoadReferenceConfig();
                    }
                    if (!ts.IsDelete && ts.IsEnable && subScribedts != null)
                        enableSolutions.Add(ts);
                }

                return enableSolutions;
            }
        }

        public static ObservableCollection<NewTestSolution> GetThermohygrometerTestSolution(UUTType uutType)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                var originSolutions = ctx.NewTestSolutions.Where(t => t.SolutionType == TestSolutionType.Thermohygrometer.ID).OrderBy(t => t.CreateDate);
                ObservableCollection<NewTestSolution> tmpSolutions = new ObservableCollection<NewTestSolution>(originSolutions.ToList());
                SetResources(tmpSolutions);

                ObservableCollection<ConfigurableDevice> configurableDeviceList = TestConfigurationGlobal.GetAllConfigurableDeviceList();

                // Required interface ids come from a comma-separated string with empty entries
                // dropped, so "A,,B" gives A and B.
                String[] interfaceIDList = uutType.SolutionRequiredInterfaces.Split(new String[]{","},StringSplitOptions.RemoveEmptyEntries);
                ObservableCollection<NewTestSolution> enableSolutions = new ObservableCollection<NewTestSolution>();
                foreach (var ts in tmpSolutions)
                {
                    SubscribedTestSolutionDataView subScribedts = ctx.SubscribedTestSolutionDataViews.FirstOrDefault(t => t.ClientID.Equals(TestConfigurationGlobal.ClientID) && t.UUTClassID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS && t.SolutionID == ts.ID);
                    // Solutions without a subscription for this client and the thermohygrometer
                    // class are skipped, and the rest have their config loaded with the
                    // configurable device list read above.
                    if (subScribedts != null)
                    {
                        subScribedts.LoadReferenceConfig();
                        subScribedts.LoadConfig(configurableDeviceList);
                    }
                    else
                    {
                        continue;
                    }

                    // solution config interface componnet should include enablesolutiontype Device config

                    bool isCanUse = true;
                    // Every required interface must appear in SolutionConfigs with at least one
                    // device. With required ids A and B, a config for A with two devices and one
                    // for B with none rejects the solution. With no required ids, every
                    // subscribed, enabled, non-deleted solution passes.
                    for (int i = 0; i < interfaceIDList.Length; i++)
                    {
                        bool isSuccess = false;
                        foreach (var inf in subScribedts.SolutionConfigs)
                        {
                            if (inf.InterfaceInfo.InterfaceID.Equals(interfaceIDList[i]) && inf.InterfaceSolutionDevices != null && inf.InterfaceSolutionDevices.Count > 0)
                            {
                                isSuccess = true;
                                break;
                            }
                        }
                        if (!isSuccess)
                        {
                            isCanUse = false;
                            break;
                        }
                    }
                    if (!ts.IsDelete && ts.IsEnable && isCanUse)
                    {
                        enableSolutions.Add(ts);
                    }
                }
                return enableSolutions;
            }
        }

        public static NewTestSolution GetTestSolutionByID(String id)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // There is no deletion or enable filter, so deleted solutions are found too; the
                // first entry of Local is returned, or null if there is none.
                ctx.NewTestSolutions.Where(t => t.ID.Equals(id)).Load();
                ObservableCollection<NewTestSolution> items = ctx.NewTestSolutions.Local;
                SetResources(items);
                return (items == null || items.Count == 0) ? null : items[0];
            }
        }

        public static NewTestSolution CopyTestSolutionByID(String id)
        {
            NewTestSolution ts = GetTestSolutionByID(id);
            if (ts == null) return null;
            // An empty ID makes Save insert the copy as a new row rather than update the source.
            ts.ID = "";
            ts.Code = ts.Code + "?";
            ts.Name = ts.Name + "?";
            ts.CreateDate = ts.UpdateDate = DateTime.Now;
            ts.Operator = GlobalParam.Instance.LoginUserName;
            // The copy is marked as a lab solution with no resource keys, owned by the logged-in
            // user, and nothing is saved here.
            ts.ResxName = ts.ResxDescription = string.Empty;
            ts.IsLabSolution = true;
            return ts;
        }

        #endregion

        #region POST

        public static Boolean Save(NewTestSolution ts)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                // Same insert-or-update rule as the id check shows; returns true when SaveChanges
                // reports at least one changed row.
                if (String.IsNullOrEmpty(ts.ID))
                {
                    ts.ID = Cal2.Core.Cal2Guid.NewGuid();
                    ctx.NewTestSolutions.Add(ts);
                }
                else
                    ctx.Update(ts.ID, ts);

                //save
                return ctx.SaveChanges() > 0;
            }
        }

        #endregion

        #region DEL

        //eg. we should delete some device, when their referenced by some lab solution.
        public static Boolean DeleteLabDevice(String solutionID)
        {
            using (Cal2Context ctx = Cal2Context.CreateInstance(false))
            {
                NewTestSolution ns = ctx.NewTestSolutions.FirstOrDefault(t => t.ID.Equals(solutionID));
                if (ns == null) return false;
                ctx.NewTestSolutions.Remove(ns);
                // Subscriptions referencing the solution are loaded into Local and removed from
                // it, which marks them deleted. Going backwards keeps the remaining indices valid
                // while removing, and one SaveChanges then deletes the solution and its
                // subscriptions together.
                ctx.TestSolutionSubScriptions.Where(t => t.SolutionID.Equals(solutionID)).Load();
                for (int i = ctx.TestSolutionSubScriptions.Local.Count - 1; i >= 0; i--)
                    ctx.TestSolutionSubScriptions.Local.RemoveAt(i);

                return ctx.SaveChanges() > 0;
            }
        }

        #endregion



        /// <summary>
        /// Mutates each solution in place: a non-empty localized lookup replaces Name or
        /// Description, otherwise the stored value stays, and a null list is ignored.
        /// </summary>
        public static void SetResources(ICollection<NewTestSolution> tsList)
        {
            if (tsList == null) return;
            foreach (NewTestSolution ts in tsList)
            {
                string name = LanguageHelper.Instance.GetString(ts.ResxName);
                if (!String.IsNullOrEmpty(name))
                    ts.Name = name;
                string des = LanguageHelper.Instance.GetString(ts.ResxDescription);
                if (!String.IsNullOrEmpty(des))
                    ts.Description = des;
            }
        }
    }
}
