using Cal2.Core;
using Cal2.Core.Interfaces;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
#if Verification
#endif
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.Business.Helper;
#if Verification
#endif
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
#if Verification
#endif
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATCU.Data;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Selbera.Comm.Devices.ATC.Data;
#if DEBUG
using SensorType = Selbera.Comm.Devices.ATC.Data.SensorType;
#endif


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// ATC2终端导入数据界面相关逻辑
    /// </summary>
    public partial class ATC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 查询温度源
        /// </summary>
        void GetTemperatureSensor(TaskKindSelectViewModel searchVM)
        {
            this.DispatcherInvoke(() =>
            {
                RefTempSensorList = new ObservableCollection<ATC2RefTempSensor>();
                GroupedRefTempSensorList = new ListCollectionView(RefTempSensorList);
            });

            SearchCondition c = new SearchCondition();
            c.SearchAll = false;
            c.Types = new List<SensorType>();
            if (searchVM.IsEnableSensorType)
            {
                if (searchVM.QuerySTCSensor) c.Types.Add(SensorType.SPRTStd2);
                if (searchVM.QueryBTCSensor) c.Types.Add(SensorType.PlatinumResistanceStd);
                if (searchVM.QueryITS90Sensor) c.Types.Add(SensorType.ITS90);
                if (searchVM.QueryCVDSensor) c.Types.Add(SensorType.CVD);
                if (searchVM.QuerySmartSensor)
                {
                    c.IsReadOnlyEnable = true;
                    c.IsReadOnly = true;
                }                
            }
            else
            {
                c.Types.Add(SensorType.ITS90);
                c.Types.Add(SensorType.CVD);
            }
            iResponse<List<SensorHeader>> r = ATC2deviceInstance.GetSensorHeaders(c);

            if (r.IsCorrect && r.Result.Count > 0)
            {
                foreach (SensorHeader t in r.Result)
                {
                    if (t.Type == SensorType.SensorContainer || t.Type == SensorType.Thermocouple || t.Type == SensorType.LoadableITS || t.Type == SensorType.Thermistor)
                        continue;
                    ATC2RefTempSensor acalSensor = new ATC2RefTempSensor();
                    acalSensor.IsSelected=true;
                    acalSensor.Type = t.Type;
                    acalSensor.DeviceName = t.Name;
                    acalSensor.DeviceID = t.Id.ToString();
                    acalSensor.DeviceNo = t.SN;
                    acalSensor.IsSmart = t.IsReadOnly;
                    acalSensor.CalDate = t.CalibrateDate;
                    acalSensor.CalIntervalDays = t.IndateDays;
                    this.DispatcherInvoke(() =>
                    {
                        RefTempSensorList.Add(acalSensor);
                    });
                }
                RefreshTemperatureSensorData();
            }
        }

        /// <summary>
        /// 刷新温度源数据
        /// </summary>
        void RefreshTemperatureSensorData()
        {
            this.DispatcherInvoke(() =>
            {
                GroupedRefTempSensorList = new ListCollectionView(RefTempSensorList);

                RefreshData(GroupedRefTempSensorList, "Type", "Type", new SensorTypeConverter());
            });
        }

        void RefreshData(ListCollectionView lcv, string groupingPropertyName, string orderPropertyName, IValueConverter converter)
        {
            lcv.MoveCurrentToPosition(-1);
            lcv.SortDescriptions.Add(new SortDescription(orderPropertyName, ListSortDirection.Ascending));
            lcv.GroupDescriptions.Add(new PropertyGroupDescription(groupingPropertyName, converter));

            lcv.MoveCurrentToFirst();
            int i = 0;
            while (lcv.CurrentItem != null)
            {
                ISequencedObject nurseObject = lcv.CurrentItem as ISequencedObject;
                nurseObject.SequenceNumber = ++i;
                if (!lcv.MoveCurrentToNext())
                    break;
            }       
        }
        /// <summary>
        /// 全选
        /// </summary>
        void SelectAll()
        {
            if (QueryTestResult)
            {
                TestResults.All(
                    (ATC2TestResult result) =>
                    {
                        result.IsSelected = true;
                        return true;
                    });
            }
            else if (QueryDUT)
            {
                DutList.All(
                    (ATC2DutData dut) =>
                    {
                        dut.IsSelected = true;
                        return true;
                    });
            }
            else if (QueryReferenseSensor)
            {
                RefTempSensorList.All(
                    (ATC2RefTempSensor sensor) =>
                    {
                        sensor.IsSelected = true;
                        return true;
                    });
            }
        }

        /// <summary>
        /// 反选
        /// </summary>
        void InverseAll()
        {
            if (QueryTestResult)
            {
                TestResults.All(
                    (ATC2TestResult result) =>
                    {
                        result.IsSelected = !result.IsSelected;
                        return true;
                    });
            }
            else if (QueryDUT)
            {
                DutList.All(
                    (ATC2DutData dut) =>
                    {
                        dut.IsSelected = !dut.IsSelected;
                        return true;
                    });
            }
            else if (QueryReferenseSensor)
            {
                RefTempSensorList.All(
                    (ATC2RefTempSensor sensor) =>
                    {
                        sensor.IsSelected = !sensor.IsSelected;
                        return true;
                    });
            }
        }
        void Import()
        {
            this.AlreadyExistingResults.Clear();
            this.AlreadyExistingDataInfos.Clear();
            if (queryConditionVM.QueryTestResult) //结果
            {
                labDevice = GetOrCreateT01ReferenceInfo();
                labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                ImportData(TestResults.Cast<ATC2DataBase>(), ImportResult);
            }
            else if (queryConditionVM.QueryDUT) //DUT
            { ImportData(DutList.Cast<ATC2DataBase>(), ImportDUT); }
            else if (queryConditionVM.QueryReferenceSensor) //参考温度源
            { ImportData(RefTempSensorList.Cast<ATC2DataBase>(), ImportTemperatureSensor); }
        }

        void ImportAndDelete()
        {
            this.AlreadyExistingResults.Clear();
            this.AlreadyExistingDataInfos.Clear();
            if (queryConditionVM.QueryTestResult) //结果
            {
                labDevice = GetOrCreateT01ReferenceInfo();
                labInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                ImportData(TestResults.Cast<ATC2DataBase>(), ImportResult, true);
            }
            else if (queryConditionVM.QueryDUT) //DUT
            { ImportData(DutList.Cast<ATC2DataBase>(), ImportDUT, true); }
            else if (queryConditionVM.QueryReferenceSensor) //参考温度源
            { ImportData(RefTempSensorList.Cast<ATC2DataBase>(), ImportTemperatureSensor, true); }
        }

        /// <summary>
        /// 导入数据
        /// </summary>
        /// <param name="dataList">要导入的数据列表</param>
        /// <param name="importDataFunction">导入方法</param>
        /// <param name="isEnableDelete">是否删除主机上的数据</param>
        void ImportData(IEnumerable<ATC2DataBase> dataList, Func<ATC2DataBase, ImportResultType> importDataFunction, bool isEnableDelete = false)
        {
            /*
              显示导入过程：

                ***XXXX/**XXXXX***\r\n
                成功X个，失败X个，已存在X个
                ：
                ：
                失败信息1、 XXXXXXXXX
                失败信息2、 XXXXXXXXX
                失败信息3、 XXXXXXXXX
                失败信息4、 XXXXXXXXX
             */
            if (ATC2deviceInstance != null)
            {
                EnableToolbar = false;
                StatusFlag = 2;
                CoursorFlag = true;
                this.BarCurrentValue = 0;
                this.BarMaxValue = dataList.Where(t => t.IsSelected).Count();
                this.IsBarVisibleFlag = true;
                ImportShowInfo = String.Format("{0}({1}/{2})\r\n", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"), BarCurrentValue.ToString(), BarMaxValue.ToString());
                importFailInfos = new List<String>();
                importSuccessedCount = 0;
                var importSuccessDatas = new List<ATC2DataBase>();
                Thread task = new Thread(() =>
                {
                    foreach (ATC2DataBase t in dataList)
                    {
                        if (!t.IsSelected) continue;
                        BarCurrentValue++;
                        ImportShowDetail = String.Format("[{0}/{1}]{2}", BarCurrentValue.ToString(), BarMaxValue.ToString(), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTINGDATA"));
                        ImportResultType resultType = importDataFunction(t);
                        if (resultType == ImportResultType.Success)
                        {
                            importSuccessedCount++;
                            importSuccessDatas.Add(t);
                        }
                        else if (resultType == ImportResultType.AlreadyExisting)
                        {
                        }
                        else
                        {
                            string info = t.GetInfo() + "   " + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_FAILEDREASON") + ImportShowDetail;
                            importFailInfos.Add(info);
                        }
                    }

                    //同时删除下位机上的导入数据
                    if (isEnableDelete)
                    {
                        foreach (ATC2DataBase data in importSuccessDatas)
                        {
                            if (data is ATC2TestResult)
                            {
                                ATC2TestResult result = data as ATC2TestResult;
                                ATC2deviceInstance.DeleteResults(new[] { result.ResultID });
                            }
                            else if (data is ATC2DutData)
                            {
                                ATC2DutData dut = data as ATC2DutData;
                                ATC2deviceInstance.DeleteInstruments(new[] { dut.DeviceID });
                            }
                            else if (data is ATC2RefTempSensor)
                            {
                                ATC2RefTempSensor sensor = data as ATC2RefTempSensor;
                                ATC2deviceInstance.SensorInfoDelete(sensor.DeviceID);
                            }
                        }
                    }

                    int failedCount = BarMaxValue - importSuccessedCount - AlreadyExistingResults.Count;
                    //结果
                    if ((AlreadyExistingResults.Count > 0) || (importFailInfos.Count > 0))
                    {
                        ImportShowInfo = String.Format("{0}({1}/{2})，{3}：{4}，{5}：{6}，{7}：{8}。", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFINISH"),
                            BarCurrentValue.ToString(), BarMaxValue.ToString(),
                            LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_SUCCESSCOUNT"), importSuccessedCount,
            LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_FAILEDCOUNT"), failedCount,
            LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ALREADYEXISTCOUNT"), AlreadyExistingResults.Count);
                    }
                    else
                    {
                        ImportShowInfo = String.Format("{0}({1}/{2})。", LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFINISH"),
                            BarCurrentValue.ToString(), BarMaxValue.ToString());
                    }
                    CoursorFlag = false;
                    StatusFlag = 3;
                    EnableToolbar = true;
                });
                LanguageHelper.Instance.SetNonUIThreadCulture(task);
                task.IsBackground = true;
                task.Start();
            }
        }

        /// <summary>
        /// 导入结果
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        ImportResultType ImportResult(ATC2DataBase data)
        {

            ATC2TestResult atcResult = data as ATC2TestResult;
            iResponse<Selbera.Comm.Devices.ATC.Task.Serialization.DIResults.DIResult> r = null;
            int failCount = 0;
            do
            {
                try
                {
                    r = ATC2deviceInstance.GetResult(atcResult.ResultID);
                    break;
                }
                catch (Exception ex)
                {
                    failCount = failCount + 1;
                    if (failCount > 2)
                    {
                        Cal2Logger.Instance.Exception(ex);
                    }
                    continue;
                }
            } while (failCount < 3);

            if (r == null)
            {
                return ImportResultType.Failed;
            }
            if (!r.IsCorrect)
            {
                Cal2Logger.Instance.Exception(new Exception(ImportShowDetail + ":" + r.GetContent(true, true)));
                return ImportResultType.Failed;
            }

            atcResult.DIResult = r.Result;

            var id = ATC2DataBase.GetACalGUID(atcResult.DIResult.Id);
            Cal2.DomainModel.Common.DataCenter.CalibrationDataView data1 = CalibrationDataViewDAO.GetViewDataByDataID(id);
            if (data1 != null)
            {
                this.AlreadyExistingDataInfos.Add(atcResult.GetDeviceInfo());
                this.AlreadyExistingResults.Add(atcResult);
                return ImportResultType.AlreadyExisting;
            }

            CalibrationRecord calRecord = CreateCalibrationRecord(labInfo, atcResult);

            if (calRecord != null && CalibrationDataBAO.SaveForDataCenter(calRecord))
            {
                if (SaveDUTWhileSaveRecord) SaveUUTByResult(atcResult);
                return ImportResultType.Success;
            }
            else
                return ImportResultType.Failed;
        }

        /// <summary>
        /// 把主机仪表上导入的数据存到DUT下
        /// </summary>
        /// <param name="result"></param>
        void SaveUUTByResult(ATC2TestResult result)
        {
            try
            {
                bool isNew = false;

                UUT uut = DIInstrumentToUUT(result.DIResult.DUTInstrument, out isNew);
                if (uut != null)
                {
                    UUTDAO.Save(uut, isNew);
                }
            }
            catch
            { }
        }


        /// <summary>
        /// 对应主机仪表的标准设备
        /// </summary>
        LabDevice GetOrCreateT01ReferenceInfo()
        {
            LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceNo(this.SN);
            try
            {
                if (device == null)
                {
                    string manufacturer = "";
                    string model = Name;
                    string id = IsUTC? "CFFCFE550B4B47B68C76F57FE8593A07" : "3C4B8B7BF1C247C3B25A15A136D1488E";

                    ConfigurableDevice tm = DeviceDAO.GetSpecifyDevice(id);
                    if (tm != null)
                    {
                        if (!String.IsNullOrEmpty(tm.DeviceName)) Name = tm.DeviceName;
                        if (!String.IsNullOrEmpty(tm.DeviceModel)) model = tm.DeviceModel;
                        if (!String.IsNullOrEmpty(tm.Manufacturer)) manufacturer = tm.Manufacturer;
                    }

                    var app = Application.Current as IApp;
                    device = new LabDevice
                    {
                        IsDelete = false,
                        SystemDeviceID = id,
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

                    LabDeviceDAO.Save(device);
                }
            }
            catch
            { }
            return device;
        }


        /// <summary>
        /// 创建校准记录
        /// </summary>
        CalibrationRecord CreateCalibrationRecord(CalibrationLabInfo labInfo, ATC2TestResult atcResult, bool isUpdateRecordNo = true)
        {
            //创建记录
            CalibrationRecord calRecord = new CalibrationRecord();
            //初始给记录赋值
            calRecord.RecordID = ATC2DataBase.GetACalGUID(atcResult.DIResult.Id);
            calRecord.TestBatchNo = ATC2DataBase.GetACalGUID(atcResult.DIResult.ExecutionId);
            calRecord.IsCalibratorImportingData = true;
            calRecord.DataSource = CalRecordDataSource.Calibrator;
            calRecord.CreateDate = calRecord.UpdateDate = DateTime.Now;
            calRecord.Operator = GlobalParam.Instance.LoginUser.FullName;

            SetUUTBaseInfo(calRecord, atcResult);

            //创建校准记录信息
            calRecord.CalibrationInfo = new CalibrationInfo();
            //获取DUT类型的默认UUT配置
            calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);
            if (calRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calRecord.UUTConfiguration });

            //记录的结论（判断） 默认是 进行中
            calRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;
            if (isUpdateRecordNo)
            {
                //保存的时候会调用代码创建折线编号
            }
            else
            {
                CalibrationData olddata = CalibrationDataDAO.GetCalibrationDataByDataID(calRecord.RecordID);
                if (olddata != null)
                {
                    calRecord.CalibrationInfo.RecordNo = olddata.DataNumber;
                    calRecord.SourceCalData = olddata;
                }
                else
                {
                    SetRecordNo(calRecord);
                }
            }
            calRecord.TemperatureTaskID = ATC2DataBase.GetACalGUID(atcResult.DIResult.TaskId);

            GlobalDAO.SetCalibrationDefaultValue(calRecord.CalibrationInfo, calRecord.UUTConfiguration);

            calRecord.CalibrationInfo.IsCycleCal = calRecord.UUTInfo.IsCycleCal;
            calRecord.CalibrationInfo.CalIntervalValue = (calRecord.UUTInfo.CalInterval == null) ? null : (int?)calRecord.UUTInfo.CalInterval;
            calRecord.CalibrationInfo.CalIntervalDateType = (int?)calRecord.UUTInfo.CalIntervalDateType.ID;

            calRecord.CalibrationInfo.Temperature = atcResult.DIResult.Task.TestInfo.Temperature.ToString();
            Selbera.Domain.Unit temperatureUnit = default(Selbera.Domain.Unit);
            if (ATC2deviceInstance.GetUnitByID(atcResult.DIResult.Task.TestInfo.TemperatureUnitId.ToString(), out temperatureUnit))
                calRecord.CalibrationInfo.TemperatureUnit = temperatureUnit.Display;
            calRecord.CalibrationInfo.Humidity = atcResult.DIResult.Task.TestInfo.Humidity.ToString();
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
            if (calRecord.CalibrationInfo.CalIntervalDateTypeObject != null && calRecord.CalibrationInfo.CalIntervalValue != null)
            {
                calRecord.CalibrationInfo.DueDate =
                CalibrationIntervalDateType.GetCalRecordDueDatetime(calRecord.CalibrationInfo.CalibrationDate, calRecord.CalibrationInfo.CalIntervalValue.Value, calRecord.CalibrationInfo.CalIntervalDateTypeObject);
            }
            if (calRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                if (calRecord.UUTConfiguration.IndustryNormCode.Contains("JJF"))
                {
                    calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                }
                else
                {
                    calRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                }
                calRecord.JJGCalibrationMode = atcResult.DataType == TestDataType.AsLeft ? true : GlobalParam.Instance.IsCalibrationMode;
                calRecord.CalibrationInfo.CalibrationItemConfig = new ObservableCollection<CalibrationItem>(calRecord.UUTConfiguration.CalibrationItemList.Where(t => t.ServiceCondition.ID == calRecord.UUTInfo.ServiceCondition.ID));
            }
            else
            {
                calRecord.JJGCalibrationMode = true;
                calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            }
            calRecord.CalibrationInfo.ImportIndustryNorms(calRecord.UUTConfiguration.IndustryNorms);
            var CalDevices = GetCalibrationDevices(atcResult).Where(d => d.DeviceNo != labDevice.DeviceNo);
            calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>(CalDevices);
            if (!ImportData(calRecord, atcResult, labDevice))
                return null;
            CalibrationRecordCalculateHelper.CalculateRecord(calRecord);
            if (isUpdateRecordNo)
            {
                SetRecordNo(calRecord);
            }
            return calRecord;
        }

        /// <summary>
        /// 获取标准设备列表
        /// </summary>
        List<LabDevice> GetCalibrationDevices(ATC2TestResult atcResult)
        {

            List<LabDevice> ds = new List<LabDevice>();
            if (atcResult != null && atcResult.DIResult != null &&
                atcResult.DIResult.Standards != null)
            {
                foreach (DIStandard standard in atcResult.DIResult.Standards)
                {
                    try
                    {
                        LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceNo(standard.Sn);
                        DateTime calDate;
                        if (!DateTime.TryParse(standard.CalDate, out calDate)) calDate = DateTime.Now;
                        DateTime dueDate;
                        if (!DateTime.TryParse(standard.DueDate, out dueDate)) dueDate = DateTime.Now;

                        if (device == null)
                        {
                            var app = Application.Current as IApp;
                            device = new LabDevice
                            {
                                IsDelete = false,
                                CreateDate = DateTime.Now,
                                UpdateDate = DateTime.Now,
                                CalDate = calDate,
                                DueDate = dueDate,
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
                        ds.Add(device);
                    }
                    catch
                    { }
                }
            }

            return ds;
        }

        bool ImportData(CalibrationRecord calRecord, ATC2TestResult result, LabDevice labDevice)
        {
            if (calRecord == null || result == null) return false;

            //1、创建校准模块
            TemperatureCalibrationProfile calProfile = GetCalibrationProfile(calRecord, result, labDevice);
            if (calProfile == null) return false;
            //2、创建校准信息数据
            TemperatureTestData tData = CreateTestData(calRecord, calProfile);

            if (tData == null) return false;

            //3、把数据导入到校准信息数据中
            if (!ImportDataToTestData(tData, result))
                return false;

            //4、把校准数据关联到校准记录上
            if (result.DataType == TestDataType.AsLeft) calRecord.AsLeftData = tData;
            else calRecord.AsFoundData = tData;
            return true;
        }
    }
}
