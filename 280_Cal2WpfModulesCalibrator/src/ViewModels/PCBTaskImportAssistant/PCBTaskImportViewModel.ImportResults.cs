/*
 * Imports calibration data held on a connected PCB device into the local database: it lists the
 * device's reference temperature sensors for selection, then converts each selected test result,
 * DUT or sensor through a per-kind import function. Import and ImportAndDelete pick the selected
 * list and a matching converter, and hand both to ImportData, which runs the items one by one on a
 * background thread, tallies outcomes and optionally deletes successful items from the device.
 * Test results go through ImportResult, which fetches the full result from the device, checks for
 * an existing record, and builds a CalibrationRecord via CreateCalibrationRecord and its helpers.
 * The labDevice and labInfo fields must be set before results are converted, which is why only the
 * test-result branch of Import resolves them first. List and progress properties bound to the view
 * are changed through DispatcherInvoke, while device and database calls run on the worker thread.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Data;
    using Selbera.Comm.Devices;
    using Cal2.Core.Interfaces;
    using Cal2.DataAccess;
    using Cal2.DataAccess.Config;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.Profiles.Temperature;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.TestData.Temperatures;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Wpf.Business.Base.DataClass;
    using Selbera.Comm.Devices.PCB;
    using Selbera.Comm.Devices.PCB.Data;
    using SensorType = Selbera.Comm.Devices.PCB.Data.SensorType;
    using Selbera.Comm.Devices.ATC.Task.Serialization;
    using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using System.Threading;


    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {
        private void GetTemperatureSensor(TaskKindSelectViewModel searchVM)
        {
            // Starts each query from a fresh, empty sensor list and view on the UI thread, so
            // sensors from an earlier query never mix with this one.
            this.DispatcherInvoke(new Action(
                ()=>{
                RefTempSensorList = new ObservableCollection<PCBRefTempSensor>();
                GroupedRefTempSensorList = new ListCollectionView(RefTempSensorList);
            }));

            // The type filters and the read-only flag are only applied when the sensor-type
            // options are enabled on the search form.
            SearchCondition condition = new SearchCondition();
            condition.SearchAll = false;
            condition.Types = new List<SensorType>();
            if (searchVM.IsEnableSensorType)
            {
                if (searchVM.QuerySTCSensor) condition.Types.Add(SensorType.MSTC);
                if (searchVM.QueryBTCSensor) condition.Types.Add(SensorType.MBTC);
                if (searchVM.QueryITS90Sensor) condition.Types.Add(SensorType.SPRT190);
                if (searchVM.QueryCVDSensor) condition.Types.Add(SensorType.SPRT200);
                // Smart sensors are matched by the device's read-only flag rather than by a sensor
                // type, so this adds a separate condition instead of a type.
                if (searchVM.QuerySmartSensor)
                {
                    condition.IsReadOnlyEnable = true;
                    condition.IsReadOnly = true;
                }
            }

            var response = DeviceInstance.GetSensorHeaders(condition);
            // With a failed response or an empty result the list stays empty and the grouped view
            // is left ungrouped, since RefreshTemperatureSensorData is skipped.
            if (response.IsCorrect && response.Result.Count > 0)
            {
                foreach (SensorHeader header in response.Result)
                {
                    // Thermocouple and humidity headers are dropped, so only the remaining types
                    // end up as selectable reference sensors.
                    if ((header.Type == SensorType.StandardThermocouple)
                        || (header.Type == SensorType.Thermocouple)
                        || (header.Type == SensorType.WorkingThermocouple)
                        || (header.Type == SensorType.Humidity))
                    {
                        continue;
                    }

                    PCBRefTempSensor acalSensor = new PCBRefTempSensor();
                    // Every listed sensor starts selected, so an import right after the query
                    // takes all of them unless the user clears some.
                    acalSensor.IsSelected = true;
                    acalSensor.Type = header.Type;
                    acalSensor.DeviceName = header.Name;
                    acalSensor.DeviceID = header.Id.ToString();
                    acalSensor.DeviceNo = header.SN;
                    acalSensor.IsSmart = header.IsReadOnly;
                    //20160426 读取传感器的校准日期和有效期信息
                    acalSensor.CalDate = header.CalibrateDate;
                    acalSensor.CalIntervalDays = header.IndateDays;

                    // Each item is added on the UI thread because RefTempSensorList is an
                    // ObservableCollection bound to the view.
                    this.DispatcherInvoke(new Action(
                            () =>
                            {
                            RefTempSensorList.Add(acalSensor);
                            }));
                } 

                // Called once after all items are queued, so grouping and numbering run over the
                // complete list.
                RefreshTemperatureSensorData();
            }
        }

        private void RefreshTemperatureSensorData()
        {
            this.DispatcherInvoke(new Action(
                ()=>
                    {
                    // A new view is built over the filled list so the sort, grouping and numbering
                    // below start from a clean view.
                    GroupedRefTempSensorList = new ListCollectionView(RefTempSensorList);

                    RefreshData(GroupedRefTempSensorList, "Type", "Type", new SensorTypeConverter());
                }));
        }

        /// <summary>
        /// Sorts and groups the view by the given properties and then numbers the items 1, 2, 3...
        /// in the order the view now shows them.
        /// </summary>
        private void RefreshData(ListCollectionView lcv, string groupingPropertyName, string orderPropertyName, IValueConverter converter)
        {
            // Clearing the current position before adding sort and group descriptions keeps the
            // view from tracking a previously current item.
            lcv.MoveCurrentToPosition(-1);
            lcv.SortDescriptions.Add(new SortDescription(orderPropertyName, ListSortDirection.Ascending));
            lcv.GroupDescriptions.Add(new PropertyGroupDescription(groupingPropertyName, converter));

            //add sequence number
            lcv.MoveCurrentToFirst();
            int seqNo = 0;
            while (lcv.CurrentItem != null)
            {
                ISequencedObject gh = lcv.CurrentItem as ISequencedObject;
                gh.SequenceNumber = ++seqNo;
                if (!lcv.MoveCurrentToNext())
                    break;
            }
        }

        /// <summary>
        /// Only one list is changed, chosen in the order test results, DUTs, reference sensors,
        /// matching the list the user is currently viewing.
        /// </summary>
        private void SelectAll()
        {
            if (QueryTestResult)
            {
                // All is used only to visit every item; the predicate always returns true so All
                // never stops early.
                TestResults.All(result =>
                {
                    result.IsSelected = true;
                    return true;
                });
            }
            else if (QueryDUT)
            {
                DutList.All(dut =>
                {
                    dut.IsSelected = true;
                    return true;
                });
            }
            else if (QueryReferenseSensor)
            {
                RefTempSensorList.All(sensor =>
                {
                    sensor.IsSelected = true;
                    return true;
                });
            } ;
        }

        /// <summary>
        /// Flips each item's selection in the active list, using the same precedence and the same
        /// All-based loop as SelectAll.
        /// </summary>
        private void InverseAll()
        {
            if (QueryTestResult)
            {
                TestResults.All(result =>
                {
                    result.IsSelected = !result.IsSelected;
                    return true;
                });
            }
            else if (QueryDUT)
            {
                DutList.All(dut =>
                {
                    dut.IsSelected = !dut.IsSelected;
                    return true;
                });
            }
            else if (QueryReferenseSensor)
            {
                RefTempSensorList.All(sensor =>
                {
                    sensor.IsSelected = !sensor.IsSelected;
                    return true;
                });
            } ;
        }

        private void Import()
        {
            // Both trackers are cleared first so the summary built by ImportData lists only items
            // found in this run.
            AlreadyExistingResults.Clear();
            AlreadyExistingDataInfos.Clear();
            if (queryConditionVM.QueryTestResult)
            {
                // The reference device and laboratory are resolved once per run here because
                // CreateCalibrationRecord reads these fields for every result.
                labDevice = GetOrCreateT01ReferenceInfo();
                labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                ImportData(TestResults.Cast<PCBDataBase>(), ImportResult);
            }
            else if (queryConditionVM.QueryDUT)
            {
                ImportData(DutList.Cast<PCBDataBase>(), ImportDUT);
            }
            else if (queryConditionVM.QueryReferenceSensor)
            {
                ImportData(RefTempSensorList.Cast<PCBDataBase>(), ImportTemperatureSensor);
            }
        }

        /// <summary>
        /// Same dispatch as Import, but passes true so each successfully imported item is then
        /// removed from the device.
        /// </summary>
        private void ImportAndDelete()
        {
            AlreadyExistingResults.Clear();
            AlreadyExistingDataInfos.Clear();
            if (queryConditionVM.QueryTestResult)
            {
                labDevice = GetOrCreateT01ReferenceInfo();
                    labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                    ImportData(TestResults.Cast<PCBDataBase>(), ImportResult, true);
                }
                else if (queryConditionVM.QueryDUT)
                {
                ImportData(DutList.Cast<PCBDataBase>(), ImportDUT, true);
                }
                else if (queryConditionVM.QueryReferenceSensor)
                {
                ImportData(RefTempSensorList.Cast<PCBDataBase>(), ImportTemperatureSensor,true);
                }
            
        }


        /// <summary>
        /// Runs importDataFunction on each selected item in a background thread and reports
        /// progress and a summary through bound properties; nothing happens when no device is
        /// connected.
        /// </summary>
        private void ImportData(IEnumerable<PCBDataBase> dataList, Func<PCBDataBase, ImportResultType> importDataFunction, bool isEnableDelete = false)
        {
            if (DeviceInstance != null)
            {
                // Disables the toolbar and shows the busy cursor and progress bar until the final
                // dispatcher call restores them.
                EnableToolbar = false;
                StatusFlag = 2;
                CoursorFlag = true;
                BarCurrentValue = 0;
                // The bar maximum counts only selected items; for five items with three selected
                // it is 3, and the loop below skips the unselected two.
                BarMaxValue = dataList.Where(t => t.IsSelected).Count();
                IsBarVisibleFlag = true;
                // The first message shows the counter as (0/N) before any item is processed.
                ImportShowInfo = string.Format("{0}({1}/{2})\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());
                // Both tallies are reset per run because the summary reads them after the loop.
                importFailInfos = new List<string>();
                importSuccessedCount = 0;

                List<PCBDataBase> importSuccessDatas = new List<PCBDataBase>();

                Thread backProcesser = new Thread(
                   () =>
                    {
                        foreach (PCBDataBase data in dataList)
                        {
                            if (!data.IsSelected)
                            {
                                continue;
                            }

                           BarCurrentValue++;
                            ImportResultType importResultType;
                            // An exception from the converter is logged and counted as a failure,
                            // so one bad item does not stop the rest.
                            try
                            {
                                importResultType = importDataFunction(data);
                            }
                            catch (Exception ex)
                            {
                                Cal2Logger.Instance.Exception(ex);
                                importResultType = ImportResultType.Failed;
                            }
                            switch (importResultType)
                            {
                                // Already existing items are added to the same list as failures,
                                // so the failed count in the summary includes them.
                                case ImportResultType.AlreadyExisting:
                                    importFailInfos.Add(data.GetDeviceInfo());
                                    break;
                                case ImportResultType.Failed:
                                    importFailInfos.Add(data.GetDeviceInfo());
                                    break;
                                case ImportResultType.Success:
                                    importSuccessDatas.Add(data);
                                    importSuccessedCount++;
                                    break;
                                default:
                                    break;
                            }
                            // Shows the running counter and the item just handled; the update is
                            // marshalled to the UI thread.
                            this.DispatcherInvoke(new Action(() =>
                            {
                                ImportShowInfo = string.Format("{0}({1}/{2}):\r\n{3}",
                                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(),
                                     BarMaxValue.ToString(), data.GetDeviceInfo());
                            }));

                            // Delete from the device happens only after the import attempt. Items
                            // found already existing are kept on the device. Failed imports are
                            // kept on the device too, and a failed delete is only
                            // logged, never shown in the summary.
                            if (isEnableDelete)
                            {
                                if (importResultType == ImportResultType.Success)
                                {
                                    var deleteResonpose = data.Delete(DeviceInstance);
                                    if (!deleteResonpose.IsCorrect)
                                    {
                                        Cal2Logger.Instance.Exception(new Exception(data.GetDeviceInfo() + ":" + deleteResonpose.GetContent(true, true)));
                                    }
                                }
                            }

                        }

                        // Summary lines: successes, then failures (including already existing
                        // items), then a numbered list of the items that were already in the
                        // database.
                        StringBuilder builder = new StringBuilder();
                       builder.AppendLine(string.Format(LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTSUCCESSEDCOUNT"), importSuccessedCount.ToString()));
                            builder.AppendLine(string.Format(LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILED"), importFailInfos.Count.ToString()));

                   if (AlreadyExistingDataInfos.Count > 0)
                   {
                       builder.AppendLine(string.Format(LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ALREADYEXIST"), AlreadyExistingDataInfos.Count.ToString()));
                       for (int i = 0; i < AlreadyExistingDataInfos.Count; i++)
                       {
                           // The already existing entries are numbered from 1, e.g. "1.<device
                           // info>".
                           builder.AppendLine(string.Format("{0}.{1}", (i + 1).ToString(), AlreadyExistingDataInfos[i]));
                       }
                   }


                   // Final UI update: the bar is set to full, the summary replaces the progress
                   // text and the toolbar is enabled again.
                   this.DispatcherInvoke(new Action(() =>
                   {
                       BarCurrentValue = BarMaxValue;
                       ImportShowInfo = builder.ToString();
                       CoursorFlag = false;
                       EnableToolbar = true;
                       // The DUT directory is refreshed only when DUTs are saved alongside
                       // records; the data directory is always refreshed.
                       if (SaveDUTWhileSaveRecord)
                           DirectoryResource.Instance.InvokeDirectoryRefresh(this, UUTDAO.DIRECTORY_UUT);
                       DirectoryResource.Instance.InvokeDirectoryRefresh(this, CalibrationDataBAO.DIRECTORY_DATA);
                   }));

               });

                backProcesser.IsBackground = true;
                // The worker thread gets the UI language so localized strings built on it match
                // the rest of the application.
                LanguageHelper.Instance.SetNonUIThreadCulture(backProcesser);
                backProcesser.Start();
            }
        }

        /// <summary>
        /// Converts one device test result into a saved calibration record, returning Success,
        /// AlreadyExisting or Failed.
        /// </summary>
        private ImportResultType ImportResult(PCBDataBase data)
        {
            var testResult = data as PCBTestResult;
            iResponse<DIResult> response = null;
            int errorCount = 0;
            // Tries GetResult up to three times when it throws; only the third exception is
            // logged. If the first call throws and the second returns, the loop breaks with that
            // response. The continue jumps to the while check, so three throws end the loop with
            // response still null.
            do
            {
                try
                {
                    response = DeviceInstance.GetResult(testResult.ResultID);
                }
                catch (Exception ex)
                {
                    errorCount++;
                    if (errorCount > 2)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    continue;
                }
                break;
            }
            while (errorCount < 3);


            if (response == null)
            {
                return ImportResultType.Failed;
            }

            if (!response.IsCorrect)
            {
                Cal2Logger.Instance.Exception(new Exception(ImportShowDetail + ":" + response.GetContent(true, true)));
                return ImportResultType.Failed;
            }

            // The full result fetched from the device is stored on the item, as
            // CreateCalibrationRecord and its helpers read everything from DIResult.
            testResult.DIResult = response.Result;

            // This key is built the same way as RecordID in CreateCalibrationRecord, so a result
            // imported earlier is found here and not saved twice.
            string calGuid = PCBDataBase.GetACalGUID(testResult.DIResult.Id);

            if (CalibrationDataViewDAO.GetViewDataByDataID(calGuid) != null)
            {
                // Duplicates are recorded in both trackers: the device info for the summary and
                // the item itself in AlreadyExistingResults.
                AlreadyExistingDataInfos.Add(testResult.GetDeviceInfo());
                AlreadyExistingResults.Add(testResult);
                return ImportResultType.AlreadyExisting;
            }

            CalibrationRecord calRecord = CreateCalibrationRecord(labInfo, testResult, true);
            // A null record means the conversion failed; only a record the data service accepts
            // counts as Success.
            if (calRecord != null && CalibrationDataBAO.SaveForDataCenter(calRecord))
            {
                // The DUT is saved only after the record is saved, and a DUT save problem does not
                // change the Success result.
                if (SaveDUTWhileSaveRecord)
                    SaveUUTByResult(testResult);
                return ImportResultType.Success;
            }
            else
                return ImportResultType.Failed;
        }

        /// <summary>
        /// Converts the result's DUT instrument into a UUT and saves it as new or as an update; any
        /// exception is swallowed.
        /// </summary>
        private void SaveUUTByResult(PCBTestResult result)
        {
            try
            {
                bool isNew;
                UUT uut = DIInstrumentToUUT(result.DIResult.DUTInstrument, out isNew);
                if (uut != null)
                {
                    UUTDAO.Save(uut, isNew);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the laboratory device whose number is this instrument's SN, creating and saving
        /// one when none exists.
        /// </summary>
        private LabDevice GetOrCreateT01ReferenceInfo()
        {
            LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(SN);
            try
            { 
           
                if (labDevice == null)
                {
                    // Defaults come from this instance's Name and an empty manufacturer, then are
                    // replaced by any non-empty values from the fixed system device record.
                    var manufacturer = "";
                    
                        var modle = Name;
                    string systemDeviceID = "0F897936E4604019A1290827CA8E35A9";
                    var device = DeviceDAO.GetSpecifyDevice(systemDeviceID);
                    if (device != null)
                    {
                        // Note this assigns the instance's Name property, not a local, so the
                        // system device name stays on the view model.
                        if (!string.IsNullOrEmpty(device.DeviceName))
                            Name = device.DeviceName;
                        if (!string.IsNullOrEmpty(device.DeviceModel))
                            modle = device.DeviceModel;
                        if (!string.IsNullOrEmpty(device.Manufacturer))
                            manufacturer = device.Manufacturer;
                    }
                       
                    IApp app = Application.Current as IApp;
                    // New reference devices get a 12-month cycle interval and record the logged-in
                    // user from the application as operator.
                    labDevice = new LabDevice
                    {
                        IsDelete = false,
                        SystemDeviceID = systemDeviceID,
                        CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                        CalIntervalValue = 12,
                        Manufacturer = manufacturer,
                        CreateDate = DateTime.Now,
                        UpdateDate = DateTime.Now,

                        DeviceName = Name,
                        IsCycleCal = true,
                        DeviceNo = SN,

                        Model = modle,
                        TechnicalSpecification = "",
                        NewCategoryID = "1",
                        Remark = "",
                        Operator = app.LoginUser
                    };
                    LabDeviceDAO.Save(labDevice);
                }
            
            }
            catch
            {

            }
            // Exceptions are swallowed, so the result can be null or a device that was built but
            // not saved.
            return labDevice;
        }

        /// <summary>
        /// Builds a CalibrationRecord from a device result: identifiers, UUT info, configuration,
        /// environment and calibration info, the reference device list and the measured data, then
        /// calculates it. Returns null when the data cannot be imported.
        /// </summary>
        private CalibrationRecord CreateCalibrationRecord(CalibrationLabInfo labInfo, PCBTestResult atcResult, bool isUpdateRecordNo = true)
        {
            CalibrationRecord calRecord = new CalibrationRecord();

            // RecordID and TestBatchNo are derived from the result and execution IDs, so importing
            // the same result again yields the same RecordID.
            calRecord.RecordID = PCBDataBase.GetACalGUID(atcResult.DIResult.Id);
            calRecord.TestBatchNo = PCBDataBase.GetACalGUID(atcResult.DIResult.ExecutionId);

            calRecord.IsCalibratorImportingData = true;
            calRecord.DataSource = Cal2.DomainModel.Calibration.CalRecordDataSource.Calibrator;
            calRecord.CreateDate = calRecord.UpdateDate = DateTime.Now;
            calRecord.Operator = GlobalParam.Instance.LoginUser.FullName;

            // Must run before the configuration lookup, since that reads UUTInfo.UUTType filled in
            // here.
            SetUUTBaseInfo(calRecord, atcResult);

            calRecord.CalibrationInfo = new CalibrationInfo();
            calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);
            // For JJG standards the calibration item settings are loaded into the configuration
            // before items are filtered further down.
            if (calRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration }, null);
            calRecord.CalibrationInfo.CalibrationResult = Cal2.MetrologyBase.CalibrationRecordTestItemStatus.InCalibration;

            Selbera.Domain.Unit unit = default(Selbera.Domain.Unit);

            // With true nothing is done here and the number is assigned after calculation at the
            // end; with false an existing record's number and data are reused, or a new number is
            // assigned.
            if (isUpdateRecordNo)
            {
            }
            else
            {
                CalibrationData caldata = CalibrationDataDAO.GetCalibrationDataByDataID(calRecord.RecordID);
                if (caldata != null)
                {
                    calRecord.CalibrationInfo.RecordNo = caldata.DataNumber;
                    calRecord.SourceCalData = caldata;
                }
                else
                {
                    SetRecordNo(calRecord);
                }
            }


            // The task ID is derived the same way as the other identifiers.
            calRecord.TemperatureTaskID = PCBDataBase.GetACalGUID(atcResult.DIResult.TaskId);

            // 设置校准信息.
            GlobalDAO.SetCalibrationDefaultValue(calRecord.CalibrationInfo, calRecord.UUTConfiguration);       

            // Cycle and interval values from the UUT are set after the defaults, so they take
            // precedence over them.
            calRecord.CalibrationInfo.IsCycleCal = calRecord.UUTInfo.IsCycleCal;
            calRecord.CalibrationInfo.CalIntervalValue = calRecord.UUTInfo.CalInterval;
            calRecord.CalibrationInfo.CalIntervalDateType = calRecord.UUTInfo.CalIntervalDateType.ID;


            // Temperature and humidity come from the task's test info; the temperature unit is set
            // only when the device resolves the unit ID.
            calRecord.CalibrationInfo.Temperature = atcResult.DIResult.Task.TestInfo.Temperature.ToString();
            if (DeviceInstance.GetUnitByID(atcResult.DIResult.Task.TestInfo.TemperatureUnitId.ToString(), out unit))
                calRecord.CalibrationInfo.TemperatureUnit = unit.Display;
            calRecord.CalibrationInfo.Humidity = atcResult.DIResult.Task.TestInfo.Humidity.ToString();
            // Atmosphere values come from the global settings rather than from the result.
            calRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
            calRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
            calRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;
            calRecord.CalibrationInfo.LabInfo = labInfo;
            calRecord.CalibrationInfo.CalibrationDate = atcResult.DIResult.Task.TestInfo.ExecuteDateTime;
            calRecord.CalibrationInfo.InstallPerson = "";
            calRecord.CalibrationInfo.InstallDate = null;
            calRecord.CalibrationInfo.VerificationDate = null;
            // Prefers the receive date of the linked UUT and falls back to the date in UUT info.
            calRecord.CalibrationInfo.ReceivedDate = (calRecord.UUTInfo.UUT != null) ? calRecord.UUTInfo.UUT.ReceiveDate : calRecord.UUTInfo.ReceivedDate;
            calRecord.CalibrationInfo.CertificateNo = "";
            calRecord.CalibrationInfo.Auditor = "";

            // The due date is set only when both the interval type and the interval value are
            // present.
            if (calRecord.CalibrationInfo.CalIntervalDateTypeObject != null && calRecord.CalibrationInfo.CalIntervalValue != null)
            {//因为PCB不保存计契信息所以在此计算
                calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calRecord.CalibrationInfo.CalibrationDate,
                    calRecord.CalibrationInfo.CalIntervalValue.Value, calRecord.CalibrationInfo.CalIntervalDateTypeObject);
            }
            if (calRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
            {
                // Within JJG, a norm code containing "JJF" marks a calibration; any other code
                // marks a verification.
                if (calRecord.UUTConfiguration.IndustryNormCode.Contains("JJF"))
                    calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                else
                    calRecord.CalibrationInfo.BusinessType = BusinessType.Verification;

                // JJG calibration mode is on for as-left data or when the global calibration mode
                // is set; non-JJG records always use it.
                calRecord.JJGCalibrationMode = atcResult.DataType == TestDataType.AsLeft || GlobalParam.Instance.IsCalibrationMode;

                // Only items whose service condition matches the UUT's service condition are kept.
                calRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<Cal2.DomainModel.TestConfiguration.CalibrationItem>(
                    calRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition.ID == calRecord.UUTInfo.ServiceCondition.ID));
            }
            else
            {
                calRecord.JJGCalibrationMode = true;
                calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            }


            calRecord.CalibrationInfo.ImportIndustryNorms(calRecord.UUTConfiguration.IndustryNorms);

            // Standards from the result become the calibration device list, leaving out the
            // reference device itself by device number.
            IEnumerable<LabDevice> listLabDevices = GetCalibrationDevices(atcResult).Where(d => d.DeviceNo != labDevice.DeviceNo);
            calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>(listLabDevices);

            // A false return drops the whole record, which ImportResult then counts as a failure.
            if (!ImportData(calRecord, atcResult, labDevice))
                return null;
            Cal2.Wpf.Business.Helper.CalibrationRecordCalculateHelper.CalculateRecord(calRecord);

            // The record number is assigned last, after calculation, when the caller asked for a
            // fresh number.
            if (isUpdateRecordNo)
            {
                SetRecordNo(calRecord);
            }

            return calRecord;
        }

        /// <summary>
        /// Maps each standard in the result to a laboratory device, looked up by serial number or
        /// built in memory if unknown; built devices are not saved here.
        /// </summary>
        private List<LabDevice> GetCalibrationDevices(PCBTestResult atcResult)
        {
            List<LabDevice> list = new List<LabDevice>();

            if (atcResult != null && atcResult.DIResult != null && atcResult.DIResult.Standards != null)
            {
                foreach (DIStandard sandard in atcResult.DIResult.Standards)
                {
                    try
                    {

                        LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(sandard.Sn);
                        DateTime calDate, dueDate;
                        // Unparseable calibration or due dates fall back to the current time.
                        if (!DateTime.TryParse(sandard.CalDate, out calDate))
                            calDate = DateTime.Now;
                        if (!DateTime.TryParse(sandard.DueDate, out dueDate))
                            dueDate = DateTime.Now;
                        if (labDevice == null)
                        {
                            IApp app = Application.Current as IApp;
                            labDevice = new LabDevice
                            {
                                IsDelete = false,

                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                CalDate=calDate,
                                DueDate = dueDate,
                                
                                DeviceName = sandard.Name,
                                Model = sandard.Name,
                                IsCycleCal = true,
                                DeviceNo = sandard.Sn,

                                TechnicalSpecification = "",
                                NewCategoryID = "1",
                                Remark = "",
                                Operator = app.LoginUser
                            };                         
                        }
                        list.Add(labDevice);
                    }
                    catch
                    {

                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Fills the record's measured data from the result; false at any step means nothing was
        /// attached.
        /// </summary>
        private bool ImportData(CalibrationRecord calRecord, PCBTestResult result, LabDevice labDevice)
        {
            if (calRecord == null || result == null) return false;

            // Each step depends on the one before: profile, then empty test data for it, then the
            // values copied in from the result.
            TemperatureCalibrationProfile calProfile = GetCalibrationProfile(calRecord, result,labDevice);
            if (calProfile == null) return false;

            TemperatureTestData testData = CreateTestData(calRecord, calProfile);

            if (testData == null) return false;
            if (!ImportDataToTestData(testData, result)) return false;

            //设置所有数据
            if (result.DataType == TestDataType.AsLeft)
                calRecord.AsLeftData = testData;
            else
                calRecord.AsFoundData = testData;
            return true;
        }
    }
}
