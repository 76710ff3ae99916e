/*
 * Converts one imported ConST31X flow volume totalizer task into a CalibrationRecord. It fills the
 * record info, the lab and interval data, the default UUT profile with its industry norms, a
 * calibration profile built from the task's points, the reference lab device, and the As Found and
 * As Left readings. It then runs Calculate on each executed stage to set the record's result.
 * Static switches at the top can dump the raw task as JSON before conversion. If conversion
 * throws, the error is logged, a localized failure message naming the task is posted to the
 * dispatcher, and null is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using LorlaVex.ViewModels;
using LorlaVex.Views;
using Telveria.FW.ApplicationData;
using Telveria.FW.Common;
using Telveria.FW.Machine.IXVOTRA;
using Telveria.FW.Machine.Base;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        #region 输出调试JSON

        /// <summary>
        /// 保存当前处理文件JSON
        /// </summary>
        public static bool IsNeedCreatJsonCalUUTFile = false;
        /// <summary>
        /// Dump paths paired with the two flags; the conversion below reads only the data flag and
        /// the data path.
        /// </summary>
        public static string DefaultJsonUUTFilePath = @"E:\export\UUTJson.txt";
        public static bool IsNeedCreatJsonDataFile = false;
        public static string DefaultJsonDataFilePath = @"E:\export\CalDataJson.txt";

        #endregion

        #region 流量累积阀的关联

        /// <summary>
        /// ConST31X 流量累积阀的关联
        /// </summary>
        /// <param name="task"></param>
        /// <param name="u"></param>
        /// <returns></returns>
        Cal2.DomainModel.Calibration.CalibrationRecord ConvertConST31XFlow_FlowVolumeTotalizersTaskData(IXVOTRACalTask task, Cal2.DomainModel.UUT u)
        {
            // When enabled, the raw task is serialized with Json.NET and overwrites the data dump
            // file before conversion starts, so the dump holds the input even if conversion later
            // fails.
            if (TelveriaCalHomePageViewModel.IsNeedCreatJsonDataFile)
            {
                string s = Newtonsoft.Json.JsonConvert.SerializeObject(task);
                File.WriteAllText(TelveriaCalHomePageViewModel.DefaultJsonDataFilePath, s, Encoding.UTF8);
            }

            try
            {
                var calrecord = new CalibrationRecord();
                // The gauge info built from the UUT is read back through uutinfo, so the later
                // PulseFrequency, KParam, TotalFlow and output item assignments land on the object
                // the record holds.
                calrecord.UUTInfo = new FLOWVolumeTotalizersGaugeInfo(u);

                var uutinfo = calrecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo;
                calrecord.DataSource = CalRecordDataSource.Calibrator;
                #region 记录信息
                calrecord.CalibrationInfo = new Cal2.DomainModel.Calibration.CalibrationInfo();
                //校准日期
                calrecord.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                //温度
                calrecord.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                //湿度
                calrecord.CalibrationInfo.Humidity = task.Humidity.ToString();
                //大气压力
                calrecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                // Atmosphere value and unit come from global settings, while temperature and
                // humidity come from the task.
                calrecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                //校准员
                calrecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                //校准实验室
                Cal2.DomainModel.CalibrationLabInfo labinfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                // The lab is the default lab of the logged-in user, looked up by NewUserID;
                // SetRecordNo then fills the record number from the record and the task.
                calrecord.CalibrationInfo.LabInfo = labinfo;
                //记录编号

                SetRecordNo(calrecord, task);
                //校准周期
                calrecord.CalibrationInfo.CalIntervalValue = u.CalInterval == null ? (int?)null : (int)u.CalInterval;
                // Both interval fields stay null when the UUT has none, and the due date below is
                // then left unset.
                calrecord.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType == null ? (int?)null : (int)u.CalIntervalDateType;
                // CalIntervalTypes receives the whole list of interval types. The due date is
                // computed from the calibration date, the interval value and the interval type
                // object only when an interval value exists.
                calrecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                //有效期
                if (calrecord.CalibrationInfo.CalIntervalValue.HasValue)
                    calrecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calrecord.CalibrationInfo.CalibrationDate, calrecord.CalibrationInfo.CalIntervalValue.Value, calrecord.CalibrationInfo.CalIntervalDateTypeObject);
                #endregion
                #region 记录基础信息
                //获取默认校准配置
                calrecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calrecord.UUTInfo.UUTType);
                // Init and LoadCalibrationItemsSetting each take a collection, so the single
                // default profile is wrapped in a one-element collection. Both run before
                // CalibrationItemList is read, so the record takes the list as they leave it.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calrecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calrecord.UUTConfiguration }, null);
                calrecord.CalibrationInfo.CalibrationItemConfig = calrecord.UUTConfiguration.CalibrationItemList;
                //如果被测仪器配置过行业规范
                if (calrecord.UUTConfiguration.IndustryNorms != null && calrecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    //将配置的第一个行业规范代码赋值到校准相关信息中
                    calrecord.CalibrationInfo.IndustryNormCode = calrecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    // Only the first configured norm becomes the record's norm code and name; the
                    // loop below copies every configured norm into a serializable wrapper.
                    calrecord.CalibrationInfo.IndustryNormName = calrecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    //寻找当前被测仪器配置中包含的所有行业规范
                    calrecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm industryNorm in calrecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                        calrecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }
                }
                //仅校准
                calrecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                //状态设置为JJG
                calrecord.JJGCalibrationMode = true;
                #endregion
                #region 校准数据
                #region 校准方案
                // The profile holds a single cycle and every task calibration point, each rounded
                // to 7 decimals and numbered from 1.
                var profile = new FLOWVolumeTotalizersCalibrationProfile();
                //脉冲频率
                uutinfo.PulseFrequency = (double)task.PulseFrequency;
                //K参数
                uutinfo.KParam = DecimalDigitsRound.RoundDouble45((double)task.KFactor, task.ToleranceDecimals);
                uutinfo.TotalFlow = task.Total;
                // The output item is the first one whose Name equals the task's output unit name,
                // or null when none matches.
                uutinfo.OutputSeletedItem = ItemClass.FLOW_VOLUME_TOTALIZERS_OUTPUT_ITEM.ToList().FirstOrDefault(T => T.Name == task.OutputUnitName);
                //校准点
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[i], 7));
                    point.SequenceNumber = i + 1;
                    profile.Points.Add(point);
                }
                //循环次数
                profile.Cycles = 1;
                // This starts as the task's declared point count and is replaced below by the
                // largest count of valid readings.
                profile.SetPointNumber = task.CalPoints;
                bool IsCalibratedAsFound = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                bool IsCalibratedAsLeft = task.IsCalibratedAsLeft == TaskExecuteState.Executed;
                int validPointValue = 0;
                List<int> validCountLst = new List<int>();
                // Collects a valid up-reading count for each executed stage and keeps the largest.
                // For example, counts of 3 and 5 give 5 rows per stage. When neither stage was
                // executed the list is empty and Max throws, which ends in the outer catch and a
                // null result.
                if (IsCalibratedAsFound & IsCalibratedAsLeft)
                {
                    validCountLst.Add(GetValidPointCount(task.AsFoundUpProcessList));
                    validCountLst.Add(GetValidPointCount(task.AsLeftUpProcessList));
                }
                if (IsCalibratedAsFound && !IsCalibratedAsLeft) { validCountLst.Add(GetValidPointCount(task.AsFoundUpProcessList)); }
                if (!IsCalibratedAsFound & IsCalibratedAsLeft) { validCountLst.Add(GetValidPointCount(task.AsLeftUpProcessList)); }
                validPointValue = validCountLst.Max();
                profile.SetPointNumber = task != null ? validPointValue : profile.SetPointNumber;
                #endregion

                // Both stage data objects share one profile and are given the UUT info cast to
                // DigitalPressureGaugeInfo plus the global digital pressure gauge accuracy. Each
                // gets its own empty SourceProcessData, which the loops below fill.
                calrecord.AsFoundData = new Process_FLOW_VolumeTotalizers_TestData(calrecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                (calrecord.AsFoundData as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData = new ObservableCollection<FLOWVolumeTotalizers_SetPointData>();


                calrecord.AsLeftData = new Process_FLOW_VolumeTotalizers_TestData(calrecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                (calrecord.AsLeftData as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData = new ObservableCollection<FLOWVolumeTotalizers_SetPointData>();


                //UUT小数点位数
                if (u.Resolution.HasValue)
                {
                    // UUT digits come from the UUT resolution, and reference digits are one more.
                    // For example, if GetDataDigits returns 2, reference values use 3 digits.
                    // Without a resolution the data objects keep whatever digits they already had.
                    calrecord.AsFoundData.UUTDecimalDigits = calrecord.AsLeftData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits((double)u.Resolution.Value);
                    calrecord.AsFoundData.ReferenceDecimalDigits = calrecord.AsLeftData.ReferenceDecimalDigits = calrecord.AsFoundData.UUTDecimalDigits + 1;
                }

                #region 查找计量设备
                // The reference device is looked up by the task's reference serial number; when
                // none exists, a new LabDevice is built and saved.
                LabDevice device = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    if (device == null)
                    {

                        // DeviceModel copies devicename while it is still empty. Name, model and
                        // manufacturer therefore stay empty strings unless the configured device
                        // supplies non-empty values.
                        string manufacture = "";
                        string devicename = "";
                        string DeviceModel = devicename;

                        // The defaults come from the configurable device with this fixed system
                        // ID, and the same ID is stored as SystemDeviceID on the new device.
                        ConfigurableDevice configDevice = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (configDevice != null)
                        {
                            if (!String.IsNullOrEmpty(configDevice.DeviceName))
                            {

                                devicename = configDevice.DeviceName;
                            }
                            if (!String.IsNullOrEmpty(configDevice.DeviceModel))
                            {
                                DeviceModel = configDevice.DeviceModel;
                            }
                            if (!string.IsNullOrEmpty(configDevice.Manufacturer))
                            {
                                manufacture = configDevice.Manufacturer;
                            }

                        }
                        // The new device gets a 12-month cycle, category "1", the task's serial
                        // number as DeviceNo and the logged-in user as operator.
                        IApp boss = Application.Current as IApp;
                        device = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacture,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = devicename,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = DeviceModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = boss.LoginUser,
                        };
                        // Any exception while building or saving is swallowed by the empty catch.
                        // If it happens before device is assigned, device stays null and the
                        // record gets no device list.
                        LabDeviceDAO.Save(device);
                    }
                }
                catch
                {
                }
                // The device list is created only when a device exists; otherwise
                // CalibrationDeviceList stays unset.
                if (device != null)
                {
                    calrecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    calrecord.CalibrationInfo.CalibrationDeviceList.Add(device);
                }


                #endregion

                bool HasAsFoundUp = false;
                if (IsCalibratedAsFound)
                {
                    HasAsFoundUp = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (IsCalibratedAsLeft)
                {
                    HasAsFoundUp = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }
                bool HasAsFoundDown = false;
                if (IsCalibratedAsFound)
                {
                    HasAsFoundDown = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (IsCalibratedAsLeft)
                {
                    HasAsFoundDown = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }
                bool AskfoundonlyUpPoint = !HasAsFoundUp || !HasAsFoundDown;

                #region As found
                // Builds one set-point row per valid point. Each row has a single cycle holding
                // the up-direction standard reading and UUT reading at index i1. Because
                // cyclecount is fixed at 1, CycleIndex is always 1.
                if (IsCalibratedAsFound)
                {
                    #region 导入UUT数据
                    //UUT数据
                    for (int i1 = 0; i1 < validPointValue; i1++)
                    {
                        var sp = new FLOWVolumeTotalizers_SetPointData(calrecord.AsFoundData);
                        sp.SequenceNumber = i1 + 1;
                        sp.SetPoint = task.CalPointsList[0] - 1;
                        sp.SetPoint = DecimalDigitsRound.RoundDouble45(sp.SetPoint, 7);
                        //设定点
                        var spInfo = new CalibrationPointInfo();
                        spInfo.SequenceNumber = i1 + 1;
                        spInfo.Unit = task.UUTData.InputUnitName;
                        spInfo.SetPoint = task.CalPointsList[0];
                        spInfo.SetPoint = DecimalDigitsRound.RoundDouble45(spInfo.SetPoint, 7);
                        // The stage's UUTInfo is reassigned to the record's gauge info on every
                        // row and again before Calculate.
                        calrecord.AsFoundData.UUTInfo = calrecord.UUTInfo;
                        int cyclecount = 1;
                        for (int i = 0; i < cyclecount; i++)
                        {
                            #region 只有上量程转换到量程下量点只有下量点
                            FLOWVolumeTotalizers_SingleCyclePointData sd = new FLOWVolumeTotalizers_SingleCyclePointData(calrecord.AsFoundData, spInfo);
                            sd.SequenceNumber = spInfo.SequenceNumber;
                            sd.CycleIndex = cyclecount;
                            sd.CalibrationPoint = spInfo;

                            double value = double.NaN;
                            //标准参考值
                            if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[i1], out value))
                            {
                                sd.AscRefValue = value;
                                sd.AscRefValueStr = DecimalDigitsRound.Round(sd.AscRefValue, calrecord.AsFoundData.UUTDecimalDigits);
                            }
                            else sd.AscRefValue = double.NaN;
                            //被检仪器 上行读数
                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i1], out value))
                            {
                                sd.AscUUTValue = value;
                                sd.AscUUTValueStr = DecimalDigitsRound.Round(sd.AscUUTValue, calrecord.AsFoundData.UUTDecimalDigits);
                            }
                            else sd.AscUUTValue = double.NaN;
                            sp.SetPointDataList.Add(sd);
                            #endregion
                        }
                        (calrecord.AsFoundData as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData.Add(sp);
                    }
                    #endregion
                }

                // Same construction as the As Found block, reading the As Left standard and
                // process lists into AsLeftData.
                if (IsCalibratedAsLeft)
                {
                    //UUT数据
                    for (int i1 = 0; i1 < validPointValue; i1++)
                    {
                        var sp = new FLOWVolumeTotalizers_SetPointData(calrecord.AsLeftData);
                        sp.SequenceNumber = i1 + 1;
                        sp.SetPoint = task.CalPointsList[0] - 1;
                        sp.SetPoint = DecimalDigitsRound.RoundDouble45(sp.SetPoint, 7);
                        var spInfo = new CalibrationPointInfo();
                        spInfo.SequenceNumber = i1 + 1;
                        spInfo.Unit = task.UUTData.InputUnitName;
                        spInfo.SetPoint = task.CalPointsList[0];
                        spInfo.SetPoint = DecimalDigitsRound.RoundDouble45(spInfo.SetPoint, 7);
                        calrecord.AsLeftData.UUTInfo = calrecord.UUTInfo;
                        int cyclecount = 1;

                        for (int i = 0; i < cyclecount; i++)
                        {
                            #region 只有上量程转换到量程下量点只有下量点

                            FLOWVolumeTotalizers_SingleCyclePointData sd = new FLOWVolumeTotalizers_SingleCyclePointData(calrecord.AsLeftData, spInfo);
                            sd.SequenceNumber = spInfo.SequenceNumber;
                            sd.CycleIndex = cyclecount;
                            sd.CalibrationPoint = spInfo;

                            double value = double.NaN;
                            //标准参考值
                            if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[i1], out value))
                            {
                                sd.AscRefValue = value;
                                sd.AscRefValueStr = DecimalDigitsRound.Round(sd.AscRefValue, calrecord.AsLeftData.UUTDecimalDigits);
                            }
                            else sd.AscRefValue = double.NaN;
                            //被检仪器 上行读数
                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i1], out value))
                            {
                                sd.AscUUTValue = value;
                                sd.AscUUTValueStr = DecimalDigitsRound.Round(sd.AscUUTValue, calrecord.AsLeftData.UUTDecimalDigits);
                            }
                            else sd.AscUUTValue = double.NaN;
                            sp.SetPointDataList.Add(sd);
                            #endregion
                        }
                        (calrecord.AsLeftData as Process_FLOW_VolumeTotalizers_TestData).SourceProcessData.Add(sp);
                    }
                }
                #endregion
                // A stage that was not executed is removed from the record after its data object
                // was built. As a result, Calculate below runs only on executed stages.
                if (!IsCalibratedAsLeft)
                {
                    calrecord.AsLeftData = null;
                }
                if (!IsCalibratedAsFound)
                {
                    calrecord.AsFoundData = null;
                }
                #region 计算
                // Calculation errors are only logged, and the record is still returned, possibly
                // without a result from the stage that failed.
                try
                {
                    if (calrecord.AsFoundData != null)
                    {
                        calrecord.AsFoundData.UUTInfo = calrecord.UUTInfo;
                        calrecord.AsFoundData.Calculate();
                        calrecord.CalibrationInfo.CalibrationResult = calrecord.AsFoundData.TestResult;
                    }
                    if (calrecord.AsLeftData != null)
                    {
                        calrecord.AsLeftData.UUTInfo = calrecord.UUTInfo;
                        calrecord.AsLeftData.Calculate();
                        // When both stages are present, the As Left result overwrites the As Found
                        // result as the record's calibration result.
                        calrecord.CalibrationInfo.CalibrationResult = calrecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion
                #endregion

                return calrecord;
            }
            catch (Exception ex)
            {
                // The message box is queued with BeginInvoke, so the method logs the error and
                // returns null without waiting for the user.
                this.DispatcherBeginInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION")
                                       , string.Format("{0} {1}", task.TaskName,
                                                       LanguageHelper.Instance.GetString(
                                                           "TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }
        #endregion

        #region 执行导入
        /// <summary>
        /// 是否可以导入
        /// </summary>
        /// <returns></returns>
        bool CanImport() { return SettingViewModel.CanImport; }
        #endregion
    }
}
