/*
 * Lists reference temperature sensors read from an ATC device, selects or toggles rows in the
 * active list, and imports the selected test results, DUTs or sensors into local storage. Import
 * and ImportAndDelete clear the already-existing collections, choose a list and a per-item import
 * function from the query mode, and pass both to ImportData. ImportData runs the items on a
 * background thread and keeps progress values and a summary text up to date. For test results, the
 * laboratory device and the laboratory info are loaded into fields first, because ImportResult
 * builds every calibration record through CreateCalibrationRecord from those shared fields.
 * Building a record fetches the device result, skips records that already exist, fills in
 * calibration info and standards, attaches test data, calculates and then saves.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using Cal2.Core.Interfaces;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Devices.ATC.Data;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Domain;
using Cal2.Wpf.Business.Base;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Unit = Selbera.Domain.Unit;
using SensorType = Selbera.Comm.Devices.ATC.Data.SensorType;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public partial class ATCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Rebuilds RefTempSensorList from the device's sensor headers for the chosen search
        /// options, then regroups it. Every sensor added here starts out selected.
        /// </summary>
        private void GetTemperatureSensor(TaskKindSelectViewModel searchVM)
        {
            // The collection and its view are replaced on the dispatcher because both are bound to
            // the UI. Replacing them also drops sensors left over from a previous query.
            this.DispatcherInvoke(() =>
            {
                RefTempSensorList = new ObservableCollection<ATCRefTempSensor>();
                GroupedRefTempSensorList = new ListCollectionView(RefTempSensorList);
            });

            SearchCondition searchCondition = new SearchCondition();
            searchCondition.SearchAll = false;
            searchCondition.Types = new List<SensorType>();

            // With type filtering on, only the checked kinds go into Types. The smart option adds
            // a read-only filter instead of a type, so when only smart is checked, Types stays
            // empty.
            if (searchVM.IsEnableSensorType)
            {
                if (searchVM.QueryITS90Sensor)
                    searchCondition.Types.Add(SensorType.StandardType);
                if (searchVM.QueryCVDSensor)
                    searchCondition.Types.Add(SensorType.CVD);
                if(searchVM.QuerySmartSensor)
                {
                    searchCondition.IsReadOnlyEnable = true;
                    searchCondition.IsReadOnly = true;
                }
            }
            else
            {
                // With type filtering off, both standard and CVD sensors are requested.
                searchCondition.Types.Add(SensorType.StandardType);
                searchCondition.Types.Add(SensorType.CVD);
            }

            var response = ATCdeviceInstance.GetSensorHeaders(searchCondition);
            // If the response fails or comes back empty, the list stays empty and no regrouping is
            // done.
            if (response.IsCorrect && response.Result.Count > 0)
            {
                foreach (var sensor in response.Result)
                {
                    // Headers of type THERMISTOR, TC, CUSTOM or TABLE are dropped, so only the
                    // other types become reference sensors.
                    if (sensor.Type == SensorType.THERMISTOR || sensor.Type == SensorType.TC || sensor.Type == SensorType.CUSTOM
                        || sensor.Type == SensorType.TABLE)
                        continue;

                    ATCRefTempSensor acalSensor = new ATCRefTempSensor();
                    acalSensor.IsSelected = true;
                    acalSensor.Type = sensor.Type;
                    acalSensor.DeviceName = sensor.Name;
                    acalSensor.DeviceID = sensor.Id.ToString();
                    acalSensor.DeviceNo = sensor.SN;
                    // The header's read-only flag is what marks a sensor as smart.
                    acalSensor.IsSmart = sensor.IsReadOnly;
                    acalSensor.CalDate = sensor.CalibrateDate;
                    acalSensor.CalIntervalDays = sensor.IndateDays;

                    // Each add is marshalled through the dispatcher, because this method fills a
                    // UI-bound collection and may run off the UI thread.
                    this.DispatcherInvoke(() =>
                    {
                        RefTempSensorList.Add(acalSensor);
                    });
                }

                // Grouping and numbering run once, after every sensor has been added.
                RefreshTemperatureSensorData();
            }
        }

        /// <summary>
        /// Creates a fresh view over the list so that sort and group descriptions start empty, then
        /// sorts and groups by sensor type and renumbers the items.
        /// </summary>
        private void RefreshTemperatureSensorData()
        {
            this.DispatcherInvoke(() =>
            {
                GroupedRefTempSensorList = new ListCollectionView(RefTempSensorList);
                RefreshData(GroupedRefTempSensorList, "Type", "Type", new SensorTypeConverter());
            });
        }

        /// <summary>
        /// Adds an ascending sort and a group description to the view, then walks the items in view
        /// order and gives each one a 1-based SequenceNumber. For example, three sensors sorted
        /// into two type groups are numbered 1, 2 and 3 in the order the view presents them.
        /// </summary>
        private void RefreshData(ListCollectionView lcv, string groupingPropertyName, string orderPropertyName,
                                       IValueConverter converter)
        {
            // The current position is cleared before the descriptions are added and moved to the
            // first item afterwards, so the walk starts at the first item of the new order.
            lcv.MoveCurrentToPosition(-1);
            lcv.SortDescriptions.Add(new System.ComponentModel.SortDescription(orderPropertyName,System.ComponentModel.ListSortDirection.Ascending));

            lcv.GroupDescriptions.Add(new PropertyGroupDescription(groupingPropertyName, converter));
            lcv.MoveCurrentToFirst();
            int sn = 0;
            // The walk stops once MoveCurrentToNext returns false past the last item. An empty
            // view has no current item, so nothing is numbered.
            while (lcv.CurrentItem != null)
            {
                ISequencedObject so = lcv.CurrentItem as ISequencedObject;
                so.SequenceNumber = ++sn;
                if (so == null || !lcv.MoveCurrentToNext())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Marks every item in the list for the current mode as selected. Enumerable.All serves
        /// only to visit each item: the lambda always returns true, so no item is skipped. Only the
        /// first mode flag that is true is acted on.
        /// </summary>
        private void SelectAll()
        {
            if (QueryTestResult)
                TestResults.All(result =>
                {
                    result.IsSelected = true;
                    return true;
                });
            else if (QueryDUT)
                DutList.All(dut =>
                {
                    dut.IsSelected = true;
                    return true;
                });
            else if (QueryReferenseSensor)
                RefTempSensorList.All(sensor =>
                {
                    sensor.IsSelected = true;
                    return true;
                });
        }

        /// <summary>
        /// Flips the selection of each item in the active list, visiting them the same way as
        /// SelectAll.
        /// </summary>
        private void InverseAll()
        {
            if (QueryTestResult)
                TestResults.All(result =>
                {
                    result.IsSelected = !result.IsSelected;
                    return true;
                });
            else if (QueryDUT)
                DutList.All(dut =>
                    {
                        dut.IsSelected = !dut.IsSelected;
                        return true;
                    });
            else if (QueryReferenseSensor)
                RefTempSensorList.All(sensor =>
                    {
                        sensor.IsSelected = !sensor.IsSelected;
                        return true;
                    });
        }

        /// <summary>
        /// Clears the already-existing collections first, so that they describe only this run, and
        /// then starts the import for whichever query mode is set.
        /// </summary>
        private void Import()
        {
            AlreadyExistingResults.Clear();
            AlreadyExistingDataInfos.Clear();

            if (queryConditionVM.QueryTestResult)
            {
                // For test results, the calibrator's lab device and the verifier's default
                // laboratory are stored in fields before the worker starts.
                // CreateCalibrationRecord reads labDevice and labInfo for every record.
                labDevice = GetOrCreateT01ReferenceInfo();
                this.labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                ImportData(TestResults.Cast<ATCDataBase>(), ImportResult);
            }
            else if (queryConditionVM.QueryDUT)
            {
                ImportData(DutList.Cast<ATCDataBase>(), ImportDUT);
            }
            else if (queryConditionVM.QueryReferenceSensor)
            {
                ImportData(RefTempSensorList.Cast<ATCDataBase>(), ImportTemperatureSensor);
            }
        }

        /// <summary>
        /// Uses the same mode dispatch as Import but passes true as the third argument to
        /// ImportData.
        /// </summary>
        private void ImportAndDelete()
        {
            AlreadyExistingResults.Clear();
            AlreadyExistingDataInfos.Clear();

            if (queryConditionVM.QueryTestResult)
            {
                labDevice = GetOrCreateT01ReferenceInfo();
                this.labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                ImportData(TestResults.Cast<ATCDataBase>(), ImportResult, true);
            }
            else if (queryConditionVM.QueryDUT)
            {
                ImportData(DutList.Cast<ATCDataBase>(), ImportDUT, true);
            }
            else if (queryConditionVM.QueryReferenceSensor)
            {
                ImportData(RefTempSensorList.Cast<ATCDataBase>(), ImportTemperatureSensor, true);
            }
        }

        /// <summary>
        /// Runs importDataFunction over each selected item on a background thread and tallies the
        /// outcomes by ImportResultType. Nothing happens when no device instance is set.
        /// </summary>
        private void ImportData(IEnumerable<ATCDataBase> dataList, Func<ATCDataBase, ImportResultType> importDataFunction, bool isEnableDelete = false)
        {
            if (ATCdeviceInstance != null)
            {
                // Turns off the toolbar and shows the progress bar. Its maximum is the number of
                // items selected at this moment; for example, five selected items give BarMaxValue
                // 5, and the text starts as (0/5).
                this.EnableToolbar = false;
                this.StatusFlag = 2;
                this.CoursorFlag = true;
                this.BarCurrentValue = 0;
                this.BarMaxValue = dataList.Where(t => t.IsSelected).Count();
                this.IsBarVisibleFlag = true;

                //包含总数,成功数.失败数,已存在的数据，跳过的数据，取消导入
                this.ImportShowInfo = string.Format("{0}({1}/{2})\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), this.BarCurrentValue.ToString(), this.BarMaxValue.ToString());
                importFailInfos = new List<string>();
                importSuccessedCount = 0;
                List<ATCDataBase> importSuccessDatas = new List<ATCDataBase>();
                
                // The worker reads the selection again and updates bound progress properties from
                // its own thread. Only successCount and the local builders hold the tally;
                // importSuccessDatas is not filled here.
                Thread d = new Thread(() =>
                {
                    int successCount = 0;
                    StringBuilder importFaildResult = new StringBuilder();
                    StringBuilder importAlreadyExist = new StringBuilder();
                    StringBuilder importSkiped = new StringBuilder();
                    StringBuilder importCanceled = new StringBuilder();
                    foreach (var atcResult in dataList.Where(t => t.IsSelected))
                    {
                        ImportResultType importResult;
                        try
                        {
                            // An exception from the per-item function is logged and counted as
                            // Failed, so one bad item does not stop the remaining items.
                            importResult = importDataFunction(atcResult);
                        }
                        catch (Exception ex)
                        {
                            Cal2Logger.Instance.Exception(ex);
                            importResult = ImportResultType.Failed;
                        }
                        switch (importResult)
                        {
                            case ImportResultType.Success:
                                successCount++;
                                break;
                            case ImportResultType.Failed:
                                // Failed, already-existing, skipped and canceled items each go
                                // into their own builder as a device-info line. The category label
                                // is appended whenever successCount is still zero at that point.
                                if (successCount == 0)
                                    importFaildResult.Append("失败:");
                                importFaildResult.Append(atcResult.GetDeviceInfo());
                                importFaildResult.Append("\r\n");
                                break;
                            case ImportResultType.AlreadyExisting:
                                if (successCount == 0)
                                    importAlreadyExist.Append("已存在:");
                                importAlreadyExist.Append(atcResult.GetDeviceInfo());
                                importAlreadyExist.Append("\r\n");
                                break;
                            case ImportResultType.Skiped:
                                if (successCount == 0)
                                    importSkiped.Append("已跳过:");
                                importSkiped.Append(atcResult.GetDeviceInfo());
                                importSkiped.Append("\r\n");
                                break;
                            case ImportResultType.Canceled:
                                if (successCount == 0)
                                    importCanceled.Append("被取消:");
                                importCanceled.Append(atcResult.GetDeviceInfo());
                                importCanceled.Append("\r\n");
                                break;
                        }
                        // The counter and the progress text advance after every item, whatever its
                        // outcome, so they reach BarMaxValue at the end; for example, the third of
                        // five items shows (3/5).
                        BarCurrentValue++;
                        ImportShowInfo = string.Format("{0}({1}/{2})\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), this.BarCurrentValue.ToString(), this.BarMaxValue.ToString());
                    }

                    // The summary starts with successes over total, such as 4/5. The non-empty
                    // category blocks follow in a fixed order: failed, existing, skipped,
                    // canceled. ImportShowDetail receives only this first line.
                    string strResult = string.Format("{0}:{1}/{2}\r\n", "导入成功", successCount, BarMaxValue);
                    ImportShowDetail = strResult;
                    if (!string.IsNullOrEmpty(importFaildResult.ToString()))
                    {
                        strResult += importFaildResult.ToString();
                        ImportShowInfo += importFaildResult.ToString();
                    }
                    if (!string.IsNullOrEmpty(importAlreadyExist.ToString()))
                    {
                        strResult += importAlreadyExist.ToString();
                        ImportShowInfo += importAlreadyExist.ToString();
                    }
                    if (!string.IsNullOrEmpty(importSkiped.ToString()))
                    {
                        strResult += importSkiped.ToString();
                        ImportShowInfo += importSkiped.ToString();
                    }
                    if (!string.IsNullOrEmpty(importCanceled.ToString()))
                    {
                        strResult += importCanceled.ToString();
                        ImportShowInfo += importCanceled.ToString();
                    }

                    // The full summary, under a localized heading, is also passed to the account
                    // callback when one is registered.
                    if (ClientAppHelper.AccountOperatedCallBack != null)
                        ClientAppHelper.AccountOperatedCallBack(string.Format("{0}\r\n{1}",
                                                                               LanguageHelper.LocalizationNamesProvider.GetString(CommonResx.CommonResources_CalibratorImportResult),
                                                                               strResult));

                    // Restores the toolbar, sets StatusFlag to 3 and hides the bar once every item
                    // has been processed.
                    EnableToolbar = true;
                    StatusFlag = 3;
                    IsBarVisibleFlag = false;
                });
                
                // The language helper is applied to the thread before it starts. The background
                // flag means the thread does not keep the process alive on exit.
                LanguageHelper.Instance.SetNonUIThreadCulture(d);
                d.IsBackground = true;
                d.Start();
            }
        }

        /// <summary>
        /// 导入结果
        /// </summary>
        /// <returns></returns>
        private ImportResultType ImportResult(ATCDataBase data)
        {
            // Expects an ATCTestResult. Fetches the full result from the device, skips results
            // already stored, then builds and saves a calibration record.
            var atcResult = data as ATCTestResult;

            //从设备中读取数据
            iResponse<DIResult> response = null;
            // flag counts GetResult calls that threw, allowing up to three attempts; continue
            // jumps to the while check. For example, three throws leave flag at 3, the loop ends
            // with response still null, and Failed is returned. Only the third exception is
            // logged.
            int flag = 0;
            do
            {
                try
                {
                    response = this.ATCdeviceInstance.GetResult(atcResult.ResultID);
                }
                catch(Exception ex)
                {
                    flag++;
                    if (flag > 2)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    continue;
                }
                break;
            } while (flag < 3);

            if (response == null)
            {
                return ImportResultType.Failed;
            }

            //提示错误信息
            if (!response.IsCorrect)
            {
                // An error reported by the device is logged together with the response content and
                // counts as a failure.
                Cal2Logger.Instance.Exception(new Exception(ImportShowDetail + ":" +response.GetContent(true, true)));
                return ImportResultType.Failed;
            }

            //检查是否已经存在此数据
            atcResult.DIResult = response.Result;
            // The device result Id is mapped to the same GUID that CreateCalibrationRecord uses as
            // RecordID. An existing view row with that id means the result was imported before,
            // and the result is added to both already-existing collections.
            string calibrationDataId = ATCDataBase.GetACalGUID(atcResult.DIResult.Id);
            var existCalData = CalibrationDataViewDAO.GetViewDataByDataID(calibrationDataId);
            if (existCalData != null)
            {
                AlreadyExistingDataInfos.Add(atcResult.GetDeviceInfo());
                AlreadyExistingResults.Add(atcResult);
                return ImportResultType.AlreadyExisting;
            }

            //创建记录并保存
            var record = CreateCalibrationRecord(labInfo, atcResult);
            // A null record means the test data could not be attached.
            if (record == null)
                return ImportResultType.Failed;

            //保存数据
            if (CalibrationDataBAO.SaveForDataCenter(record))
            {
                //导入或上传DUT信息
                if (this.SaveDUTWhileSaveRecord)
                    SaveUUTByResult(atcResult);

                // Success is returned once the record is saved. The optional DUT save before it
                // swallows its own errors and cannot change this outcome.
                return ImportResultType.Success;
            }
            else
            {
                return ImportResultType.Failed;
            }
        }

        /// <summary>
        /// Converts the result's DUT instrument and saves it as an insert or an update, as reported
        /// by DIInstrumentToUUT. Any exception is discarded.
        /// </summary>
        private void SaveUUTByResult(ATCTestResult result)
        {
            try
            {
                bool isInsert;
                //转换DI并保存
                var uut = DIInstrumentToUUT(result.DIResult.DUTInstrument,out isInsert);
                if (uut != null)
                {
                    UUTDAO.Save(uut, isInsert);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 根据系统设备ID创建记录的系统设备、仪器基本信息设备
        /// </summary>
        /// <returns></returns>
        private LabDevice GetOrCreateT01ReferenceInfo()
        {
            // Looks up the calibrator by its serial number and builds a new lab device only when
            // none is found.
            LabDevice d = LabDeviceDAO.GetLabDeviceByDeviceNo(SN);
            try
            {
                if (d == null)
                {
                    // model takes the Name value read here, so a configured DeviceName alone
                    // renames the device but leaves model unchanged. Assigning Name also changes
                    // this view model's own Name.
                    string manufacturer = ""; string model = Name;
                    // Non-empty name, model and manufacturer values from this fixed system device
                    // entry override the defaults.
                    ConfigurableDevice systemDevice = DeviceDAO.GetSpecifyDevice("685E02B7B37F488797ECFA62E9383CB6");
                    if (systemDevice != null)
                    {
                        if (!string.IsNullOrEmpty(systemDevice.DeviceName))
                            Name = systemDevice.DeviceName;

                        if (!string.IsNullOrEmpty(systemDevice.DeviceModel))
                            model = systemDevice.DeviceModel;

                        if (!string.IsNullOrEmpty(systemDevice.Manufacturer))
                            manufacturer = systemDevice.Manufacturer;
                    }

                    var app = Application.Current as IApp;
                    // A new device gets a 12-month cycle interval, this same system device ID and
                    // the app's logged-in user as operator.
                    d = new LabDevice()
                    {
                        IsDelete = false,
                        SystemDeviceID = "685E02B7B37F488797ECFA62E9383CB6",
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                        CalIntervalValue = 12,
                        Manufacturer = manufacturer,
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,
                        DeviceName = Name,
                        IsCycleCal = true,
                        DeviceNo = SN,
                        Model = model,
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser
                    };

                    LabDeviceDAO.Save(d);
                }
            }
            catch
            {
            }

            // Exceptions during creation are swallowed, so the device returned may be null, or one
            // that was built but not saved.
            return d;
        }

        /// <summary>
        /// Builds a record from a fetched result and returns null when the test data cannot be
        /// attached. With isUpdateRecordNo true (the default), the record number is assigned after
        /// calculation. With false, the number of an existing data row with the same id is reused,
        /// or one is assigned right away if no row exists.
        /// </summary>
        private CalibrationRecord CreateCalibrationRecord(CalibrationLabInfo labInfo, ATCTestResult atcResult, bool isUpdateRecordNo = true)
        {
            //基础信息
            CalibrationRecord calRecord = new CalibrationRecord();
            // Record and batch ids are GUIDs derived from device ids, so re-importing the same
            // result produces the same RecordID, which the duplicate check depends on.
            calRecord.RecordID = ATCDataBase.GetACalGUID(atcResult.DIResult.Id);
            calRecord.TestBatchNo = ATCDataBase.GetACalGUID(atcResult.DIResult.ExecutionId);
            calRecord.IsCalibratorImportingData = true;
            calRecord.DataSource = CalRecordDataSource.Calibrator;
            calRecord.CreateDate = calRecord.UpdateDate = DateTime.Now;
            calRecord.Operator = GlobalParam.Instance.LoginUser.FullName;
            // UUT base info must be set before the profile lookup, because UUTInfo.UUTType is read
            // next.
            SetUUTBaseInfo(calRecord, atcResult);

            calRecord.CalibrationInfo = new CalibrationInfo();

            //设备配置
            calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);

            // JJG profiles get their calibration items loaded here; those items are filtered by
            // service condition further down.
            if (calRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calRecord.UUTConfiguration }, null);

            calRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;

            //数据记录编号
            Unit temperatureUnit = new Unit();

            if (!isUpdateRecordNo)
            {
                var calData = CalibrationDataDAO.GetCalibrationDataByDataID(calRecord.RecordID);
                if (calData != null)
                {
                    calRecord.CalibrationInfo.RecordNo = calData.DataNumber;
                    calRecord.SourceCalData = calData;
                }
                else
                {
                    SetRecordNo(calRecord);
                }
            }

            //任务相关
            calRecord.TemperatureTaskID = ATCDataBase.GetACalGUID(atcResult.DIResult.TaskId);

            //校准基础信息
            GlobalDAO.SetCalibrationDefaultValue(calRecord.CalibrationInfo, calRecord.UUTConfiguration);
            calRecord.CalibrationInfo.IsCycleCal = calRecord.UUTInfo.IsCycleCal;
            calRecord.CalibrationInfo.CalIntervalValue = calRecord.UUTInfo.CalInterval;
            calRecord.CalibrationInfo.CalIntervalDateType = calRecord.UUTInfo.CalIntervalDateType.ID;
            calRecord.CalibrationInfo.Temperature = atcResult.DIResult.Task.TestInfo.Temperature.ToString();
            // The temperature unit text is set only when the device resolves the unit id.
            if (ATCdeviceInstance.GetUnitByID(atcResult.DIResult.Task.TestInfo.TemperatureUnitId.ToString(), out temperatureUnit))
            {
                calRecord.CalibrationInfo.TemperatureUnit = temperatureUnit.Display;
            }
            calRecord.CalibrationInfo.Humidity = atcResult.DIResult.Task.TestInfo.Humidity.ToString();

            // Atmosphere comes from global settings, because the device result supplies only
            // temperature and humidity.
            calRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
            calRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();

            calRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calRecord.CalibrationInfo.LabInfo = labInfo;

            calRecord.CalibrationInfo.CalibrationDate = atcResult.DIResult.Task.TestInfo.ExecuteDateTime;
            calRecord.CalibrationInfo.InstallPerson = "";
            calRecord.CalibrationInfo.InstallDate = null;
            calRecord.CalibrationInfo.VerificationDate = null;
            calRecord.CalibrationInfo.ReceivedDate = calRecord.UUTInfo.UUT != null ? calRecord.UUTInfo.UUT.ReceiveDate : calRecord.UUTInfo.ReceivedDate;
            calRecord.CalibrationInfo.CertificateNo = "";
            calRecord.CalibrationInfo.Auditor = "";
            // DueDate is computed only when both the interval type and the value are present,
            // starting from the execution date taken from the device.
            if (calRecord.CalibrationInfo.CalIntervalDateTypeObject != null && calRecord.CalibrationInfo.CalIntervalValue != null)
                calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calRecord.CalibrationInfo.CalibrationDate, calRecord.CalibrationInfo.CalIntervalValue.Value, calRecord.CalibrationInfo.CalIntervalDateTypeObject);

            // For JJG profiles, a norm code containing "JJF" means Calibration and anything else
            // means Verification. Calibration mode holds for as-left data or when global
            // calibration mode is on, and items are limited to the UUT's service condition. Other
            // profiles always use calibration.
            if (calRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                if (calRecord.UUTConfiguration.IndustryNormCode.Contains("JJF"))
                    calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                else
                    calRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

                calRecord.JJGCalibrationMode = atcResult.DataType == TestDataType.AsLeft || GlobalParam.Instance.IsCalibrationMode;

                calRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(calRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition.ID == calRecord.UUTInfo.ServiceCondition.ID));
            }
            else
            {
                calRecord.JJGCalibrationMode = true;
                calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            }

            //完善设备信息
            try
            {
                // The standards reported with the result become the device list, minus the
                // calibrator itself matched by DeviceNo. Any exception here is swallowed and
                // record building continues.
                var standards = GetCalibrationDevices(atcResult);

                calRecord.CalibrationInfo.ImportIndustryNorms(calRecord.UUTConfiguration.IndustryNorms);

                //处理标准器设备
                var calibrationDeviceDetails = standards.Where(d => d.DeviceNo != labDevice.DeviceNo);//从列表里面剔除T01自己
                calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>(calibrationDeviceDetails);
            }
            catch
            {
            }

            // Attaches the test data; if that fails, null is returned so ImportResult reports
            // Failed.
            if (!ImportData(calRecord, atcResult, labDevice))
                return null;

            //强制最后一次处理
            CalibrationRecordCalculateHelper.CalculateRecord(calRecord);

            if (isUpdateRecordNo)
            {
                SetRecordNo(calRecord);
            }

            return calRecord;
        }

        /// <summary>
        /// Maps each reported standard to a LabDevice by serial number. Unknown serials become new
        /// devices that are not saved here. A calibration or due date that cannot be parsed becomes
        /// the current time, and a standard that throws is left out.
        /// </summary>
        private List<LabDevice> GetCalibrationDevices(ATCTestResult atcResult)
        {
            List<LabDevice> devices = new List<LabDevice>();
            if (atcResult != null && atcResult.DIResult != null && atcResult.DIResult.Standards != null)
            {
                foreach (var standard in atcResult.DIResult.Standards)
                {
                    try
                    {
                        LabDevice d1 = LabDeviceDAO.GetLabDeviceByDeviceNo(standard.Sn);
                        DateTime dtCalDate;
                        if (!DateTime.TryParse(standard.CalDate, out dtCalDate))
                            dtCalDate = DateTime.Now;

                        DateTime dtDueDate;
                        if (!DateTime.TryParse(standard.DueDate, out dtDueDate))
                            dtDueDate = DateTime.Now;

                        if (d1 == null)
                        {
                            var app = Application.Current as IApp;
                            d1 = new LabDevice()
                            {
                                IsDelete = false,
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                CalDate = dtCalDate,
                                DueDate = dtDueDate,
                                DeviceName = standard.Name,
                                Model = standard.Name,
                                IsCycleCal = true,
                                DeviceNo = standard.Sn,
                                TechnicalSpecification = "",
                                NewCategoryID = "1",
                                Remark = "",
                                Operator = app.LoginUser
                            };
                        }

                        devices.Add(d1);
                    }
                    catch
                    {
                    }
                }
            }

            return devices;
        }

        /// <summary>
        /// Builds the temperature profile and the test data, then fills the test data from the
        /// result. Any step that yields null or false ends with false. On success, the data is
        /// stored as AsLeft for as-left results and as AsFound otherwise.
        /// </summary>
        private bool ImportData(CalibrationRecord calRecord,ATCTestResult result, LabDevice labDevice)
        {
            if (calRecord == null || result == null)
                return false;

            TemperatureCalibrationProfile calibrationProfile = GetCalibrationProfile(calRecord, result, labDevice);
            if (calibrationProfile == null)
                return false;

            TemperatureTestData testData = CreateTestData(calRecord, calibrationProfile);
            if (testData == null)
                return false;

            if (!ImportDataToTestData(testData, result))
                return false;

            if (result.DataType == TestDataType.AsLeft)
                calRecord.AsLeftData = testData;
            else
                calRecord.AsFoundData = testData;

            return true;
        }
    }
}
