/*
 * Turns temperature-switch results read from a connected TAU calibrator into an as-found record,
 * and drives the list of result files kept on that calibrator. ImportData_SW resolves a reference
 * lab device, builds a one-point switch profile with GetCalibrationProfile_SW and fills the
 * record's test data. GetCalibratorData asks for filter settings, then fetches matching files on a
 * background thread into TestResults. The delete, select and refresh methods keep TestResults and
 * its grouped view GroupedTestResultList in step, changing both through DispatcherInvoke so the UI
 * thread owns them. Clearing and deleting close TAUdeviceInstance when they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using Cal2.DataAccess.Config;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Data.TAU;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.TAU;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant.Data;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Helpers;
using Cal2.Windows.Interfaces;
using Cal2.Core.Interfaces;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    public partial class TAUTaskImportViewModel : TaskImportBaseViewModel
    {
        #region private method
        #region Commit Data

        /// <summary>
        /// Returns false on null input or when any later step yields nothing; calRecord.AsFoundData
        /// is set only after profile creation, test data creation and data import all succeed.
        /// </summary>
        private bool ImportData_SW(CalibrationRecord calRecord, PBDataSaveModel_SW pbSaveData, List<string> innersIDs)
        {
            if (calRecord == null || pbSaveData == null) return false;

            List<LabDevice> refs = new List<LabDevice>();
            var psd = pbSaveData as PBDataSaveModel_SW;

            // The reference is looked up by device number; if no stored device has that number, or
            // its DeviceName differs, the sensor is read from the calibrator and stored as a new
            // lab device. If the calibrator does not know it either, refs stays empty and the
            // point falls back to user settings.
            if (!string.IsNullOrEmpty(psd.RefSensorInfo))
            {
                var device = LabDeviceDAO.GetLabDeviceByDeviceNo(psd.RefSensorInfo);
                if (device == null || device.DeviceName != pbSaveData.RefSensorInfo)
                {
                    var si = GeSensorInfoBySensorName(psd.RefSensorInfo);
                    if (si != null)
                    {
                        device = LabDevice.CreateInstanceFromTemperatureSensorInfo(si);
                        LabDeviceDAO.Save(device);

                        refs.Add(device);
                    }
                }
                else
                {
                    refs.Add(device);
                }
            }

            TemperatureCalibrationProfile calProfile = this.GetCalibrationProfile_SW(calRecord, pbSaveData, refs, innersIDs);
            if (calProfile == null) return false;

            TemperatureTestData testData = this.CreateTestData_TMP(calRecord, calProfile);
            if (testData == null) return false;

            if (!ImportDataToTestData_SW(testData, pbSaveData)) return false;


            calRecord.AsFoundData = testData;

            return true;
        }

        /// <summary>
        /// Builds a profile with exactly one switch item holding exactly one point, whose value is
        /// the rounded mean of every recorded open and close action temperature. Returns null when
        /// the record, its UUT info or the result data is missing or empty.
        /// </summary>
        private TemperatureCalibrationProfile GetCalibrationProfile_SW(CalibrationRecord calRecord, PBDataSaveModel_SW result, List<LabDevice> refs, List<string> innersIDs)
        {
            if (calRecord == null || calRecord.UUTInfo == null || result == null || result == null || result.Data == null || result.Data.Count == 0) return null;

            var prof = new TemperatureCalibrationProfile();

            prof.TestItems = new List<TemperatureCalibrationItem>();

            TemperatureSwitchCalibrationItem item = new TemperatureSwitchCalibrationItem();
            item.Cycles = result.TestCount;
            item.DownTripGroups = 0;
            item.IsEnable = true;

            item.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();

            var actions = new List<double>();
            double pointValue;

            // Data maps each key to a set of readings; NaN marks an action that was not recorded
            // and is left out so it cannot poison the average.
            foreach (var kv in result.Data)
            {
                foreach (var inner in kv.Value)
                {
                    if (!double.IsNaN(inner.Value.CloseActionValue)) actions.Add(inner.Value.CloseActionValue);
                    if (!double.IsNaN(inner.Value.OpenActionValue)) actions.Add(inner.Value.OpenActionValue);
                }
            }

            // Example: actions 99.6, 100.4 and 101.0 average to 100.33 and round to 100;
            // Math.Round rounds halves to even, so 100.5 also gives 100. With no actions at all
            // the point defaults to 100 °C.
            pointValue = actions.Count == 0 ? 100D : Math.Round(actions.Average());

            var point = item.NewPoint(pointValue, Selbera.Domain.Thermology.TemperatureUnit.C.Display);
            // Only the first reference device is used; without one the point's reference feature
            // is set to USERSETTING.
            if (refs != null && refs.Count > 0)
            {
                point.Reference = refs.FirstOrDefault();
                point.ReferenceFeature = TemperatureReferenceFeature.EReference;
            }
            else
            {
                point.ReferenceFeature = TemperatureReferenceFeature.USERSETTING;
            }

            point.EReference = labDevice;
            // FirstOrDefault leaves InnerID null when innersIDs is empty.
            point.InnerID = innersIDs.FirstOrDefault();

            item.Points.Add(point);
            item.SetPointConfigDicts = new Dictionary<string, List<string>>();

            prof.TestItems.Add(item);

            return prof;
        }
        #endregion

        #region private method
        /// <summary>
        /// Asks for confirmation, then deletes every result file on the calibrator. The finally
        /// block closes the device even when the user answers No or an exception is handled.
        /// </summary>
        private void ClearData()
        {
            try
            {
                if (TAUdeviceInstance != null)
                {
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_SCHEDULE_DELETEALLMESSAGE") == MessageBoxResult.Yes)
                    {
                        // QueryTestResult is set once a query has been started, so nothing is
                        // deleted before results have been loaded.
                        if (QueryTestResult)
                        {
                            DeleteTestResult(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                if (TAUdeviceInstance != null)
                    TAUdeviceInstance.Close();
            }
        }

        /// <summary>
        /// Same flow as ClearData but deletes only the rows the user has selected.
        /// </summary>
        private void DeleteData()
        {
            try
            {
                if (TAUdeviceInstance != null)
                {
                    if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == MessageBoxResult.Yes)
                    {
                        if (QueryTestResult)
                        {
                            DeleteTestResult(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
            finally
            {
                if (TAUdeviceInstance != null)
                    TAUdeviceInstance.Close();
            }
        }

        /// <summary>
        /// Deletes files on the calibrator one by one and keeps going after a failure; the local
        /// list is rebuilt only when every deletion succeeded, otherwise it is left unchanged.
        /// </summary>
        private void DeleteTestResult(bool deleteAll)
        {
            IEnumerable<TAUApplicationDataInfo> deleteFiles;
            if (!deleteAll)
            {
                // Where is deferred, so IsSelected is read again each time deleteFiles or
                // FileNames is enumerated, including inside the dispatcher filter below.
                deleteFiles = TestResults.Where(t => t.IsSelected);
            }
            else
            {
                deleteFiles = TestResults;
            }

            bool result = true;
            foreach (TAUApplicationDataInfo item in deleteFiles)
            {
                var res = TAUdeviceInstance.DelApplicationDataFile(item.FileFullName, item.ApplicationType);
                if (!res.IsCorrect)
                {
                    result = false;
                }
            }
            var FileNames = deleteFiles.Select(t => t.FileFullName);
            if (result)
            {
                DispatcherInvoke(() =>
                {
                    // The filter runs while TestResults still refers to the old collection,
                    // because the property is assigned only after the new collection is built.
                    var temp = TestResults.Where(t => !FileNames.Contains(t.FileFullName));
                    TestResults = new ObservableCollection<TAUApplicationDataInfo>(temp);
                });
                //Refresh the test results
                RefreshTestResults();
            }
        }

        /// <summary>
        /// Same as DeleteTestResult(bool) but for an explicit list of files, whose names are
        /// matched against TestResults on the UI thread.
        /// </summary>
        private void DeleteTestResult(List<TAUApplicationDataInfo> fileInfos)
        {
            var FileFullNames = fileInfos.Select(t => t.FileFullName);
            bool result = true;
            foreach (TAUApplicationDataInfo item in fileInfos)
            {
                var res = TAUdeviceInstance.DelApplicationDataFile(item.FileFullName, item.ApplicationType);
                if (!res.IsCorrect)
                {
                    result = false;
                }
            }
            if (result)
            {
                DispatcherInvoke(() =>
                {
                    var temp = TestResults.Where(t => !FileFullNames.Contains(t.FileFullName));
                    TestResults = new ObservableCollection<TAUApplicationDataInfo>(temp);
                });
                //Refresh the test results
                RefreshTestResults();
            }
        }

        /// <summary>
        /// Clears the selection on every row; the lambda returns true so All never stops early and
        /// visits each item.
        /// </summary>
        private void InverseAll()
        {
            if (QueryTestResult)
                TestResults.All(t => { t.IsSelected = false; return true; });
        }

        /// <summary>
        /// Marks every row selected, using All with an always-true lambda to visit each item.
        /// </summary>
        private void SelectAll()
        {
            if (QueryTestResult)
                TestResults.All(t => { t.IsSelected = true; return true; });
        }

        /// <summary>
        /// The toolbar is disabled while the device is probed and re-enabled in finally as soon as
        /// the background query has been started, not when it completes.
        /// </summary>
        private void GetCalibratorData()
        {
            if (TAUdeviceInstance != null)
            {
                bool isConnect = false;
                EnableToolbar = false;
                try
                {
                    // If IsExist throws, isConnect stays false, so the "check connection" message
                    // is still shown after the exception is logged.
                    isConnect = TAUdeviceInstance.IsExist();
                    if (isConnect)
                    {
                        // Result blocks this thread until the calibrator has answered.
                        SN = TAUdeviceInstance.GetSerialNumber().Result;
                        Version = TAUdeviceInstance.GetVersion().Result;
                        QueryConditionVM = new TAUTaskKindSelectViewModel();

                        var isOk = ModuleManager.Instance.ShowView(_uiVisualizer, "Cal2.Wpf.Modules.Calibrator.Views.TAUTaskImportAssistant.TAUTaskKindSelectView",
                                                        queryConditionVM);
                        // ShowView returns a nullable bool; only an explicit true (dialog
                        // confirmed) starts the query.
                        if (isOk != null && isOk == true)
                        {
                            // StatusFlag 0 and CoursorFlag true mark the query as running; the
                            // thread's finally sets them back to 1 and false.
                            StatusFlag = 0;
                            IsShowInitUI = false;
                            CoursorFlag = true;
                            QueryTestResult = true;
                            Thread th = new Thread(() =>
                            {
                                try
                                {
                                    if (QueryTestResult)
                                    {
                                        GetCalibratorResultData(queryConditionVM);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Cal2Logger.Instance.Exception(ex);
                                }
                                finally
                                {
                                    this.StatusFlag = 1;
                                    CoursorFlag = false;
                                    try
                                    {
                                        // Errors while closing the device are swallowed so the
                                        // status reset above always takes effect.
                                        this.TAUdeviceInstance.Close();
                                    }
                                    catch { }
                                }
                            });
                            // The worker thread gets the UI culture so localized strings it
                            // produces match the UI; IsBackground keeps it from holding the
                            // process open on exit.
                            LanguageHelper.Instance.SetNonUIThreadCulture(th);
                            th.IsBackground = true;
                            th.Start();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                finally
                {
                    EnableToolbar = true;
                }
                if (!isConnect)
                {
                    ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON"));
                }
            }
            else
            {
                ACalMessageBox.ShowInfo(Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    string.Format("{0}\r\n{1}", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_NOTSCANDEVICE")
                    ,Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CONNECTIONCORRECTCALIBRATORPOWON")));
            }
        }

        /// <summary>
        /// Runs on the worker thread. It clears the list first, fills a search condition from the
        /// dialog's fields, collects matching files for each selected application type and appends
        /// them to TestResults on the UI thread.
        /// </summary>
        private void GetCalibratorResultData(TAUTaskKindSelectViewModel searchVM)
        {
            DispatcherInvoke(() =>
            {
                TestResults = new ObservableCollection<TAUApplicationDataInfo>();
                GroupedTestResultList = new ListCollectionView(TestResults);
            });

            SensorSearchCondition searchCondition = new SensorSearchCondition();
            if (!string.IsNullOrWhiteSpace(searchVM.TaskName))
            {
                searchCondition.IsSearchTestNameEnable = true;
                searchCondition.SearchingTestName = searchVM.TaskName;
            }
            if (!string.IsNullOrWhiteSpace(searchVM.Operator))
            {
                searchCondition.IsSearchOperatorEnable = true;
                searchCondition.SearchingOperator = searchVM.Operator;
            }
            if (searchVM.IsEnableUpdateTime)
            {
                searchCondition.IsSearchTimeSpanEnable = true;
                // Both times are cast from the dialog's properties and are only read when the time
                // filter is enabled.
                searchCondition.StartTime = (DateTime)searchVM.UpdateStartTimes;
                searchCondition.EndTime = (DateTime)searchVM.UpdateEndTimes;
            }

            if (searchVM.IsEnableLatestCount)
            {
                searchCondition.IsSearchLastestEnable = true;
                searchCondition.LastestCount = searchVM.LatestCounts;
            }
            List<FileResultItem> results = new List<FileResultItem>();
            // The same searchCondition is reused for every type; only SearchingType changes. Names
            // that do not parse as ApplicationTypes, or that have no entry in DicTypeToString, are
            // skipped.
            foreach (string TypeName in searchVM.SelectedApplicationTypeIDList)
            {
                ApplicationTypes appType;
                if (!Enum.TryParse(TypeName, out appType))
                {
                    continue;
                }
                searchCondition.IsSearchType = true;
                searchCondition.SearchingType = appType.ToString();
                if (!ConverterTypeToString.DicTypeToString.ContainsKey(appType))
                {
                    continue;
                }
                var getCountRes = TAUdeviceInstance.GetApplicationFilesCount(appType);
                if (getCountRes.IsCorrect)
                {
                    // File info is requested only when the count query succeeds and reports at
                    // least one file.
                    if (getCountRes.Result > 0)
                    {
                        iResponse<List<FileResultItem>> searchResult = TAUdeviceInstance.GetApplicationFileInfo(searchCondition, appType);
                        results.AddRange(searchResult.Result);
                    }
                }
            }

            foreach (FileResultItem fileResultItem in results)
            {
                TAUApplicationDataInfo tauResult = new TAUApplicationDataInfo(fileResultItem);
                // Each result is added by its own dispatcher call, so the list grows item by item.
                DispatcherInvoke(() =>
                {
                    TestResults.Add(tauResult);
                });

            }
            //Refresh the test results
            RefreshTestResults();
        }

        /// <summary>
        /// Refresh the test results
        /// </summary>
        private void RefreshTestResults()
        {
            // A fresh view is built on every refresh because RefreshData adds sort and group
            // descriptions; reusing the old view would pile up duplicate descriptions.
            DispatcherInvoke(() =>
            {
                GroupedTestResultList = new ListCollectionView(TestResults);
                RefreshData(GroupedTestResultList, "ApplicationName", "ApplicationValue", null);
            });
        }

        /// <summary>
        /// Sorts ascending by orderPropertyName, groups by groupingPropertyName, then numbers the
        /// items in view order. For example, three rows yield sequence numbers 1, 2 and 3 in the
        /// sorted and grouped order.
        /// </summary>
        private void RefreshData(ListCollectionView lcv, string groupingPropertyName, string orderPropertyName, IValueConverter converter)
        {
            // Setting the position to -1 clears the current item before the descriptions change,
            // and MoveCurrentToFirst then starts numbering at the first item in the new order.
            lcv.MoveCurrentToPosition(-1);

            lcv.SortDescriptions.Add(new SortDescription(orderPropertyName, ListSortDirection.Ascending));
            lcv.GroupDescriptions.Add(new PropertyGroupDescription(groupingPropertyName, converter));
            lcv.MoveCurrentToFirst();
            int i = 0;
            /// reset sequence number
            while (lcv.CurrentItem != null)
            {
                var obj = lcv.CurrentItem as ISequencedObject;
                obj.SequenceNumber = ++i;

                // The loop ends when MoveCurrentToNext returns false on moving past the last item.
                if (obj != null)
                    if (!lcv.MoveCurrentToNext())
                        return;
            }
        }

        /// <summary>
        /// The query string is the sensor name alone, or "name,SN" when a serial number is given.
        /// Returns null when the calibrator call fails or no header name contains sensorName.
        /// </summary>
        private Cal2.Device.Base.TemperatureSensorInfo GeSensorInfoBySensorName(string sensorName, string sensorSN = null)
        {
            string searchStr = string.IsNullOrEmpty(sensorSN) ? sensorName : string.Format("{0},{1}", sensorName, sensorSN);
            SearchCondition sensorCondition = new SearchCondition
            {
                SensorString = searchStr
            };
            iResponse<List<SensorHeaderInfo>> search = this.TAUdeviceInstance.GetSensorHeaders(sensorCondition);

            if (search.IsCorrect && search.Result != null && search.Result.Count > 0 && search.Result.Any(t => t.Name.Contains(sensorName)))
            {
                // An exact name match is preferred; otherwise the first header whose name contains
                // sensorName is used, e.g. searching "PT1" may pick "PT100" if there is no exact
                // "PT1".
                var info = search.Result.FirstOrDefault(t => t.Name == sensorName) ?? search.Result.FirstOrDefault(t => t.Name.Contains(sensorName));
                // Full details are fetched by the header's Id and converted to the
                // Cal2.Device.Base type only if the read succeeds.
                var temperatureSensorInfo = TAUdeviceInstance.GetSensorInfo<Selbera.Comm.Devices.TAU.TemperatureSensorInfo>(info.Id.ToString());

                if (temperatureSensorInfo.IsCorrect)
                {
                    return ConvertSensorInfo(temperatureSensorInfo.Result);
                }
            }

            return null;
        }
        #endregion
        #endregion
    }
}
