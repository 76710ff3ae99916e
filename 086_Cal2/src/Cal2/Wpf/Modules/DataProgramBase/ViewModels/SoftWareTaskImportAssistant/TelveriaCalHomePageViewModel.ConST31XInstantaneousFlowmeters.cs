/*
 * Turns one imported instantaneous-flowmeter calibration task and its UUT into a CalibrationRecord
 * that the application can store and recalculate. It first fills the calibration information,
 * including dates, environment, verifier, laboratory, interval and due date. It then loads the UUT
 * type's default profile and calibration items, and builds a point profile with as-found and
 * as-left test data containers. Next it finds the reference lab device by the task's serial
 * number, or creates one. It copies each point's up and down reference and UUT readings as
 * doubles, drops any stage that was not executed, and recalculates the remaining stages to set the
 * result. Any failure in the main body shows a message through the dispatcher, is logged, and
 * returns null.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Telveria.FW.Common;
using Telveria.FW.Machine.Base;
using Telveria.FW.Machine.IXVOTRA;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Mvvm;
using Newtonsoft.Json;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolViewModel
    {
        #region 私有方法
        /// <summary>
        /// 将瞬时流量计任务数据转换为校准记录。
        /// </summary>
        /// <param name="task">瞬时流量计任务数据</param>
        /// <param name="u">被校表信息</param>
        /// <returns>校准记录，转换失败时返回null</returns>
        private CalibrationRecord ConvertConST31XFlow_InstantaneousFlowmetersTaskData(
            IXVOTRACalTask task, UUT u)
        {
            // When the flag is set, the whole task is serialized with Json.NET and written as
            // UTF-8 to DefaultJsonDataFilePath, replacing any existing file. This runs before the
            // try, so a serialization or IO exception here leaves the method instead of producing
            // the null return.
            if (IsNeedCreatJsonDataFile)
            {
                string jsonData = JsonConvert.SerializeObject(task);
                System.IO.File.WriteAllText(DefaultJsonDataFilePath, jsonData, Encoding.UTF8);
            }

            try
            {
                #region 创建校准记录, 获得校准记录需要的基本信息
                CalibrationRecord record = new CalibrationRecord();

                // The UUT info wraps u in the flowmeter info type. Its UUTType later selects the
                // default profile, so the type built here decides which configuration is loaded.
                record.UUTInfo = new FLOWInstantaneousFlowmetersGaugeInfo(u);
                record.DataSource = CalRecordDataSource.Calibrator;
                record.CalibrationInfo = new CalibrationInfo();
                // The calibration date comes from SetDatetimeValueValid, which is given both the
                // as-found and as-left task dates. The due date below is derived from this value.
                record.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                // Temperature and humidity are stored as text produced by ToString on the task
                // values.
                record.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                record.CalibrationInfo.Humidity = task.Humidity.ToString();
                // Atmosphere value and unit are not read from the task. They come from global
                // settings through GlobalDAO.
                record.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                record.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                // Verifier and laboratory both follow the logged-in user. The user name is stored
                // as verifier, and the user's NewUserID selects the default laboratory.
                record.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                CalibrationLabInfo defLab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                record.CalibrationInfo.LabInfo = defLab;
                //生成校准记录的记录号
                SetRecordNo(record, task);
                // Interval value and type are copied from the UUT. CalIntervalTypes receives the
                // list returned by CalibrationIntervalDateType.GetData.
                record.CalibrationInfo.CalIntervalValue = u.CalInterval;
                record.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType;
                record.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is the calibration date plus the UUT interval, e.g. 12 with Months
                // on a March 1 calibration gives the following March 1. The interval value is
                // truncated to int. Without an interval the due date is left empty.
                if (record.CalibrationInfo.CalIntervalValue.HasValue)
                    record.CalibrationInfo.DueDate =
                        CalibrationIntervalDateType.GetCalRecordDueDatetime(record.CalibrationInfo.CalibrationDate, (int)record.CalibrationInfo.CalIntervalValue, record.CalibrationInfo.CalIntervalDateTypeObject);
                #endregion

                #region 载入被校表的UUTConfiguration
                // The default profile for the UUT type is wrapped in a one-element collection and
                // passed to CalibrationItemHelper.Init and then to LoadCalibrationItemsSetting.
                // The calibration item list is read only after both calls, so this order must be
                // kept.
                record.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(record.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { record.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { record.UUTConfiguration }, null);
                record.CalibrationInfo.CalibrationItemConfig = record.UUTConfiguration.CalibrationItemList;
                // This runs only when the profile has at least one industry norm. The first norm
                // supplies the record's code and name, and every norm is copied into a
                // serializable list. With no norms, these three fields stay unset.
                if (record.UUTConfiguration.IndustryNorms != null && record.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    record.CalibrationInfo.IndustryNormCode = record.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    record.CalibrationInfo.IndustryNormName = record.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    record.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm norm in record.UUTConfiguration.IndustryNorms)
                    {
                        var serializable = new SerializableIndustryNorm(norm);
                        record.CalibrationInfo.IndustryNormList.Add(serializable);
                    }
                }
                //校准记录业务类型固定为校准
                record.CalibrationInfo.BusinessType = BusinessType.Calibration;
                #endregion

                #region 创建校准过程需要的数据容器
                //标记为JJGCalibration
                record.JJGCalibrationMode = true;

                //创建测试过程创建数据容器
                FLOWInstantaneousFlowmetersCalibrationProfile profile = new FLOWInstantaneousFlowmetersCalibrationProfile();
                // The profile range is taken from the UUT input signal lower and upper values, and
                // only when both are present. For example, LRV 0 and URV 50 give DownValue 0 and
                // UpValue 50.
                if (u != null
                    && (u.InputSignalLRV != null && u.InputSignalURV != null))
                {
                    profile.DownValue = (double)u.InputSignalLRV;
                    profile.UpValue = (double)u.InputSignalURV;
                    profile.ValueUnit = u.TemperatureUnitObject.Display;
                }
                //准备校准过程所需数据
                if (task != null)
                {
                    // SetPointNumber takes the task's point count. The points themselves come from
                    // CalPointsList below, so the two are expected to agree.
                    profile.SetPointNumber = task.CalPoints;
                }
                // Points are divided symmetrically and each point is measured in a single cycle.
                profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                profile.Cycles = 1;
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // One CalibrationPointInfo is made per entry in CalPointsList, rounded to 7
                // decimals by RoundDouble45, with sequence numbers starting at 1. For example,
                // three entries give points 1, 2 and 3.
                for (int index = 0; index < task.CalPointsList.Count; index++)
                {
                    CalibrationPointInfo point = new CalibrationPointInfo(task.CalPointsList[index].RoundDouble45(7));
                    point.SequenceNumber = index + 1;
                    profile.Points.Add(point);
                }
                profile.Cycles = 1;
                //创建校准数据。
                record.AsFoundData = new Process_FLOW_InstantaneousFlowmeters_TestData(record.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (record.AsFoundData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData = new ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData>();
                // Both stages are built from the same profile and the global reference gauge
                // accuracy. Each gets its own empty SourceProcessData collection, which the loops
                // below fill.
                record.AsLeftData = new Process_FLOW_InstantaneousFlowmeters_TestData(record.UUTInfo as DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (record.AsLeftData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData = new ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData>();
                // When the UUT has a resolution, GetDataDigits turns it into the UUT decimal
                // digits for both stages, and reference values get one digit more. For example, if
                // the resolution gives 2 digits, the reference uses 3. Without a resolution, the
                // test data keeps its own defaults.
                if (u.Resolution != null)
                {
                    var dataDigits = record.AsLeftData.UUTDecimalDigits = record.AsFoundData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits((double)u.Resolution);
                    record.AsLeftData.ReferenceDecimalDigits = record.AsFoundData.ReferenceDecimalDigits = record.AsFoundData.UUTDecimalDigits + 1;
                }
                #endregion

                #region 校准设备
                //校准设备
                LabDevice specifyDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                // Exceptions in this block are caught and ignored, so the import goes on. The
                // device list below is filled only if specifyDevice ends up non-null.
                try
                {
                    // The lookup above searches by the task's reference serial number. Only when
                    // no lab device is found is a new one built and saved here.
                    if (specifyDevice == null)
                    {
                        #region 没有获取到Device数据，创建新的校准设备
                        //本任务要求的校准设备
                        string madeBy = "";
                        string deviceName = "";
                        string model = deviceName;
                        // A system device is looked up by a fixed ID, and the same literal becomes
                        // the new device's SystemDeviceID. Its name, model and manufacturer are
                        // used only when non-empty; otherwise the empty defaults remain.
                        var device = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (device != null)
                        {
                            if (!string.IsNullOrEmpty(device.DeviceName))
                                deviceName = device.DeviceName;
                            if (!string.IsNullOrEmpty(device.DeviceModel))
                                model = device.DeviceModel;
                            if (!string.IsNullOrEmpty(device.Manufacturer))
                                madeBy = device.Manufacturer;
                        }
                        // The new lab device gets a 12-month cyclic interval, the task's serial as
                        // DeviceNo, and the current app's login user as operator. Save stores it,
                        // so a later import with the same serial finds it instead of creating
                        // another.
                        var app = Application.Current as IApp;
                        specifyDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = madeBy,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = deviceName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = model,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser,
                        };
                        LabDeviceDAO.Save(specifyDevice);
                        #endregion 没有获取到Device数据，创建新的校准设备
                    }
                }
                catch { }
                #region 校准设备
                // The record lists only this one device as its calibration device.
                if (specifyDevice != null)
                {
                    record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    record.CalibrationInfo.CalibrationDeviceList.Add(specifyDevice);
                }
                #endregion

                #endregion 创建准备数据

                #region 将原始数据存储到CalibrationRecord中
                //检测设备是否校准过程，校准管道流量计时，有些只做正行程或者反行程。
                bool IsAsFoundDataCalibration = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                // A stage counts as performed only when its execute state is Executed. A stage
                // that was not performed is filled nowhere and is set to null further down.
                bool IsAsLeftDataCalibration = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                //检测任务的正行程和反行程是否存在数据。
                bool hasupFlowmeterClick = false;
                bool hasdownFlowmeterClick = false;
                // Whether up and down readings exist is judged only from the first process entry.
                // The as-found lists are checked if that stage ran, otherwise the as-left lists.
                // If a flag is true but its list is empty, indexing throws and the outer catch
                // returns null.
                if (IsAsFoundDataCalibration)
                {
                    hasupFlowmeterClick = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (IsAsLeftDataCalibration)
                {
                    hasupFlowmeterClick = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }
                if (IsAsFoundDataCalibration)
                {
                    hasdownFlowmeterClick = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (IsAsLeftDataCalibration)
                {
                    hasdownFlowmeterClick = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }

                //标记该数据行程不可用。
                bool IifHideUpDownTestData = !hasupFlowmeterClick || !hasdownFlowmeterClick;
                #region 校准前数据
                // For each of the CalPoints points, a set point is built from CalPointsList
                // rounded to 7 decimals, along with a matching CalibrationPointInfo in the task's
                // input unit. CalPointsList and every reading list must hold at least CalPoints
                // entries, or indexing throws and the method returns null.
                if (IsAsFoundDataCalibration)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        FLOWInstantaneousFlowmeters_SetPointData spd = new FLOWInstantaneousFlowmeters_SetPointData(record.AsFoundData);
                        spd.SequenceNumber = i + 1;
                        spd.SetPoint = (double)task.CalPointsList[i];
                        spd.SetPoint = spd.SetPoint.RoundDouble45(7);

                        CalibrationPointInfo pinfo = new CalibrationPointInfo();
                        pinfo.SequenceNumber = i + 1;
                        pinfo.Unit = task.UUTData.InputUnitName;
                        pinfo.SetPoint = (double)task.CalPointsList[i];
                        pinfo.SetPoint = pinfo.SetPoint.RoundDouble45(7);

                        (record.AsFoundData as Process_FLOW_InstantaneousFlowmeters_TestData).UUTInfo = record.UUTInfo;
                        // The inner loop runs exactly once. Its single-cycle record holds both the
                        // ascending (up) and descending (down) reference and UUT readings for the
                        // point.
                        int cycle = (int)1;
                        for (int nRepeat = 0; nRepeat < cycle; nRepeat++)/* Up + Down + Dev */
                        {
                            FLOWInstantaneousFlowmeters_SingleCyclePointData sspd = new FLOWInstantaneousFlowmeters_SingleCyclePointData(record.AsFoundData, pinfo);
                            sspd.SequenceNumber = pinfo.SequenceNumber;
                            sspd.CycleIndex = cycle;
                            sspd.CalibrationPoint = pinfo;

                            //数据行程校准数据转换
                            var standar = Double.NaN;
                            // Each reading is parsed with DataConverter.ICStringToDouble. On
                            // success, the value is stored along with a string rounded to the UUT
                            // decimal digits. On failure, the value is NaN and its string is left
                            // unset. Reference strings are also rounded with the UUT digits, not
                            // ReferenceDecimalDigits.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[i], out standar))
                            {
                                sspd.AscRefValue = (double)standar;
                                sspd.AscRefValueStr = DecimalDigitsRound.Round(sspd.AscRefValue, (record.AsFoundData as TestDataBase).UUTDecimalDigits);
                            }
                            else
                                sspd.AscRefValue = Double.NaN;
                            //被校表校准数据
                            var uutValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out uutValue))
                            {
                                sspd.AscUUTValue = (double)uutValue;
                                sspd.AscUUTValueStr = DecimalDigitsRound.Round(sspd.AscUUTValue, (record.AsFoundData as TestDataBase).UUTDecimalDigits);
                            }
                            else
                                sspd.AscUUTValue = Double.NaN;


                            //回程校准数据转换
                            if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[i], out standar))
                            {
                                sspd.DescRefValue = (double)standar;
                                sspd.DescRefValueStr = DecimalDigitsRound.Round(sspd.DescRefValue, (record.AsFoundData as TestDataBase).UUTDecimalDigits);
                            }
                            else
                                sspd.DescRefValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out uutValue))
                            {
                                sspd.DescUUTValue = (double)uutValue;
                                sspd.DescUUTValueStr = DecimalDigitsRound.Round(sspd.DescUUTValue, (record.AsFoundData as TestDataBase).UUTDecimalDigits);
                            }
                            else
                                sspd.DescUUTValue = Double.NaN;


                            // The single-cycle data is added to its set point. The set point is
                            // then appended to SourceProcessData, so the stored order matches the
                            // task's point order.
                            spd.SetPointDataList.Add(sspd);
                        }
                        (record.AsFoundData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData.Add(spd);
                    }
                }
                #endregion


                #region 校准后数据
                // This mirrors the as-found conversion, reading the as-left lists into AsLeftData
                // with the same parsing, rounding and NaN rules.
                if (IsAsLeftDataCalibration)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        FLOWInstantaneousFlowmeters_SetPointData spd = new FLOWInstantaneousFlowmeters_SetPointData(record.AsLeftData);
                        spd.SequenceNumber = i + 1;
                        spd.SetPoint = (double)task.CalPointsList[i];
                        spd.SetPoint = spd.SetPoint.RoundDouble45(7);

                        CalibrationPointInfo pinfo = new CalibrationPointInfo();
                        pinfo.SequenceNumber = i + 1;
                        pinfo.Unit = task.UUTData.InputUnitName;
                        pinfo.SetPoint = (double)task.CalPointsList[i];
                        pinfo.SetPoint = pinfo.SetPoint.RoundDouble45(7);

                        (record.AsLeftData as Process_FLOW_InstantaneousFlowmeters_TestData).UUTInfo = record.UUTInfo;
                        int cycle = (int)1;
                        for (int nRepeat = 0; nRepeat < cycle; nRepeat++)/* Up + Down + Dev */
                        {
                            FLOWInstantaneousFlowmeters_SingleCyclePointData sspd = new FLOWInstantaneousFlowmeters_SingleCyclePointData(record.AsLeftData, pinfo);
                            sspd.SequenceNumber = pinfo.SequenceNumber;
                            sspd.CycleIndex = cycle;
                            sspd.CalibrationPoint = pinfo;

                            //数据行程校准数据转换
                            var standar = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[i], out standar))
                            {
                                sspd.AscRefValue = (double)standar;
                                sspd.AscRefValueStr = DecimalDigitsRound.Round(sspd.AscRefValue, (record.AsLeftData as TestDataBase).UUTDecimalDigits);
                            }
                            else
                                sspd.AscRefValue = Double.NaN;
                            //被校表校准数据
                            var uutValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out uutValue))
                            {
                                sspd.AscUUTValue = (double)uutValue;
                                sspd.AscUUTValueStr = DecimalDigitsRound.Round(sspd.AscUUTValue, (record.AsLeftData as TestDataBase).UUTDecimalDigits);
                            }
                            else
                                sspd.AscUUTValue = Double.NaN;


                            //回程校准数据转换
                            if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[i], out standar))
                            {
                                sspd.DescRefValue = (double)standar;
                                sspd.DescRefValueStr = DecimalDigitsRound.Round(sspd.DescRefValue, (record.AsLeftData as TestDataBase).UUTDecimalDigits);
                            }
                            else
                                sspd.DescRefValue = Double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out uutValue))
                            {
                                sspd.DescUUTValue = (double)uutValue;
                                sspd.DescUUTValueStr = DecimalDigitsRound.Round(sspd.DescUUTValue, (record.AsLeftData as TestDataBase).UUTDecimalDigits);
                            }
                            else
                                sspd.DescUUTValue = Double.NaN;


                            spd.SetPointDataList.Add(sspd);
                        }
                        (record.AsLeftData as Process_FLOW_InstantaneousFlowmeters_TestData).SourceProcessData.Add(spd);
                    }
                }
                #endregion

                // Stages that were not executed are set to null here. The record then carries only
                // performed stages, and the recalculation below skips the missing ones.
                if (!IsAsLeftDataCalibration)
                {
                    record.AsLeftData = null;
                }
                if (!IsAsFoundDataCalibration)
                {
                    record.AsFoundData = null;
                }
                #endregion

                #region 计算记录，然后保存计算后的数据到记录
                // Each remaining stage receives the record's UUT info and recalculates, so
                // imported values match what the application computes itself. As-left is
                // calculated last, so when both stages exist CalibrationResult holds the as-left
                // result. Errors here are only logged, and the record is still returned.
                try
                {
                    //使用当前校准记录重新计算校准数据：保证导入数据和application数据一致
                    if (record.AsFoundData != null)
                    {
                        TestDataBase testdata = record.AsFoundData as TestDataBase;
                        testdata.UUTInfo = record.UUTInfo;
                        testdata.Calculate();
                        record.CalibrationInfo.CalibrationResult = testdata.TestResult;
                    }
                    if (record.AsLeftData != null)
                    {
                        TestDataBase testdata = record.AsLeftData as TestDataBase;
                        testdata.UUTInfo = record.UUTInfo;
                        testdata.Calculate();
                        record.CalibrationInfo.CalibrationResult = testdata.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion

                return record;
            }
            catch (Exception e)
            {
                // When the main body fails, an information box naming the task is queued on the
                // dispatcher, the exception is logged, and null tells the caller the conversion
                // failed.
                this.DispatcherBeginInvoke(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                });
                Cal2Logger.Instance.Exception(e);
                return null;
            }
        }
        #endregion
    }
}
