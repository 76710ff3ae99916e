/*
 * Builds a CalibrationRecord for a loop indicator from an imported calibrator task and the
 * matching UUT, or returns null if the conversion throws. The method first fills the UUT info,
 * calibration info, due date, default profile and industry norms. It then builds as-found and
 * as-left test data from the task's calibration points and parallel string lists of standard and
 * process readings. Along the way it finds or creates the lab device for the reference serial
 * number. Phases that were not executed are dropped, and each remaining phase is calculated to set
 * the calibration result.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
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
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Newtonsoft.Json;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// 任务导入首页
    /// </summary>
    public partial class TelveriaCalHomePageViewModel : ModuleBase.EmbedTools.EmbedToolViewModel
    {
        /// <summary>
        /// 数据转换，将CT 关联到的设备CT 31XL0023指示表 转换为 Cal2的原始数据对象
        /// </summary>
        /// <param name="task"></param>
        /// <param name="u"></param>
        /// <returns></returns>
        private CalibrationRecord ConvertConST31XLOOPIndicatorsTaskData(IXVOTRACalTask task, UUT u)
        {
            // When IsNeedCreatJsonDataFile is set, the whole incoming task is written as JSON to
            // DefaultJsonDataFilePath. This runs before the try block, so a serialization or
            // file-write error is not caught here and leaves the method.
            if (IsNeedCreatJsonDataFile)
            {
                var jsonValue = JsonConvert.SerializeObject(task);
                System.IO.File.WriteAllText(DefaultJsonDataFilePath, jsonValue, Encoding.UTF8);
            }
            try
            {
                var uut = new CalibrationRecord();
                uut.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.Process.LOOPIndicatorsGaugeInfo(u);
               
                uut.DataSource = CalRecordDataSource.Calibrator;
                uut.CalibrationInfo = new CalibrationInfo();
                // The calibration date comes from both the as-found and as-left dates, and the due
                // date computed below depends on it.
                uut.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound,task.CalDateAsLeft);
                uut.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                uut.CalibrationInfo.Humidity = task.Humidity.ToString();
                uut.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                uut.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                uut.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                uut.CalibrationInfo.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                SetRecordNo(uut, task);

                uut.CalibrationInfo.CalIntervalValue = u.CalInterval;
                uut.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType;
                // The due date is computed from these three interval fields, so they are set
                // first.
                uut.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is counted from the calibration date chosen above. The interval
                // value is cast to int, so any fractional part is dropped. Without an interval the
                // due date is left empty.
                if (uut.CalibrationInfo.CalIntervalValue.HasValue)
                    uut.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(uut.CalibrationInfo.CalibrationDate, (int)uut.CalibrationInfo.CalIntervalValue, uut.CalibrationInfo.CalIntervalDateTypeObject);
                // The default profile for the UUT type is wrapped in a one-element collection so
                // Init and LoadCalibrationItemsSetting can run on it. Its CalibrationItemList is
                // copied into CalibrationInfo only after both calls have run.
                uut.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(uut.UUTInfo.UUTType);
                Cal2.DataAccess.Config.CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { uut.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { uut.UUTConfiguration }, null);
                uut.CalibrationInfo.CalibrationItemConfig = uut.UUTConfiguration.CalibrationItemList;

                // The first industry norm supplies the record's norm code and name, and every norm
                // is copied into a serializable list. With a null or empty norm collection these
                // fields stay unset.
                if (uut.UUTConfiguration.IndustryNorms != null && uut.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    uut.CalibrationInfo.IndustryNormCode = uut.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    uut.CalibrationInfo.IndustryNormName = uut.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    uut.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var industryNorm in uut.UUTConfiguration.IndustryNorms)
                    {
                        var serializableIndustryNorm = new SerializableIndustryNorm(industryNorm);
                        uut.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }

                }
                uut.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
                uut.JJGCalibrationMode = true;


                #region 构造AsFound数据

                var profileL = new LOOPIndicatorsCalibrationProfile();
                // The signal range is copied only when both bounds and a non-empty unit are
                // present. Otherwise the profile keeps its defaults.
                if(u.InputSignalLRV != null && u.InputSignalURV != null && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    profileL.UpValue = (double)u.InputSignalURV;
                    profileL.DownValue = (double)u.InputSignalLRV;
                    profileL.ValueUnit = u.InputSignalUnit;
                }


                // SetPointNumber counts only non-negative points, while Points holds every point.
                // For example, points -10, 0, 50 and 100 give SetPointNumber 3 and four Points
                // with sequence numbers 1 to 4.
                profileL.SetPointNumber = task.CalPointsList.Where(t => t >= 0).Count();
                profileL.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {

                    // Each point is passed through RoundDouble45 with 7 before it is wrapped, and
                    // the same rounding is applied to the set points built in the loops below.
                    var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[i],7));
                    point.SequenceNumber = i + 1;
                    profileL.Points.Add(point);
                }
                profileL.Cycles = 1;

                #region 凑数
                // As-found and as-left data share the same profileL instance. UUTInfo is converted
                // with "as", so the constructor receives null if the info is not a
                // DigitalPressureGaugeInfo. Accuracy comes from the global digital pressure gauge.
                // Each SourceProcessData starts empty and is filled by the per-point loops below.
                uut.AsFoundData = new Process_LOOP_Indicators_TestData((UUTBaseInfo)uut.UUTInfo as DigitalPressureGaugeInfo, profileL, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                ((Process_LOOP_Indicators_TestData)uut.AsFoundData).SourceProcessData = new ObservableCollection<LOOPIndicators_SetPointData>();

                uut.AsLeftData = new Process_LOOP_Indicators_TestData((UUTBaseInfo)uut.UUTInfo as DigitalPressureGaugeInfo, profileL, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                ((Process_LOOP_Indicators_TestData)uut.AsLeftData).SourceProcessData = new ObservableCollection<LOOPIndicators_SetPointData>();
                #endregion

                // Without a resolution both digit counts keep their defaults. Otherwise reference
                // digits are always UUT digits plus one; for example, if GetDataDigits returns 2,
                // reference values get 3 digits.
                if (u.Resolution != null)
                {
                    uut.AsFoundData.UUTDecimalDigits = uut.AsLeftData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits((double)u.Resolution);
                    uut.AsFoundData.ReferenceDecimalDigits = uut.AsLeftData.ReferenceDecimalDigits = uut.AsFoundData.UUTDecimalDigits + 1;

                }

                // The reference instrument is matched to a lab device by the task's reference
                // serial number. If no device matches, a new one is created and saved.
                var labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);

                try
                {
                    if (labDevice == null)
                    {
                        string manu = "";
                        string dname = "";
                        // model starts from dname, which is still empty at this point. The
                        // template device below is the only source for a non-empty name, model or
                        // manufacturer.
                        string model = dname;

                        // The template is looked up by a fixed system device ID, and the same ID
                        // is stored as SystemDeviceID on the new lab device.
                        var firstConDevice = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123"); //找台 CT指示表 设备
                        if (firstConDevice != null)
                        {
                            if (!string.IsNullOrEmpty(firstConDevice.DeviceName))
                                dname = firstConDevice.DeviceName;
                            if (!string.IsNullOrEmpty(firstConDevice.DeviceModel))
                                model = firstConDevice.DeviceModel;
                            if (!string.IsNullOrEmpty(firstConDevice.Manufacturer))
                                manu = firstConDevice.Manufacturer;

                        }
                        IApp app = (IApp)System.Windows.Application.Current;
                        // The new device gets a 12-month interval, is marked for cycle
                        // calibration, and takes the logged-in user from the application object as
                        // its Operator.
                        labDevice = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manu,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = dname,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = model,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        // Any error in this block is swallowed. If Save throws after labDevice was
                        // assigned, the unsaved device is still attached below.
                        LabDeviceDAO.Save(labDevice);
                    }
                }
                catch
                {
                }
                if (labDevice != null)
                {
                    uut.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    uut.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
                }

                // ra and rb record which phases were executed. They decide which test data is
                // filled, which data is nulled and which lists are read.
                var ra = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                var rb = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                var u1Valid = false;//首次校验检测点 增压值 非空
                var d1Valid = false;//首次校验检测点 减压值 非空

                // Only the first entry of each process list is inspected: the as-found list when
                // as-found was executed, otherwise the as-left list. An empty list throws here,
                // and the outer handler then returns null.
                if (ra)
                {
                    u1Valid = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (rb)
                {
                    u1Valid = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }

                if (ra)
                {
                    d1Valid = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (rb)
                {
                    d1Valid = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }


                var isdatavalid = !u1Valid || !d1Valid;


                if (ra)
                {
                    // The loop runs task.CalPoints times, not the length of CalPointsList. Each
                    // index reads CalPointsList and the four reading lists, so a shorter list
                    // throws and is caught by the outer handler.
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        LOOPIndicators_SetPointData setPointData = new LOOPIndicators_SetPointData(uut.AsFoundData);

                        setPointData.SequenceNumber = i + 1;
                        setPointData.SetPoint = task.CalPointsList[i];
                        setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(setPointData.SetPoint, 7);
                        CalibrationPointInfo cp = new CalibrationPointInfo();
                        cp.SequenceNumber = i + 1;
                        cp.Unit = task.UUTData.InputUnitName;
                        cp.SetPoint = task.CalPointsList[i];
                        cp.SetPoint = DecimalDigitsRound.RoundDouble45(cp.SetPoint, 7);
                        {
                            // Each point gets exactly one cycle, and CycleIndex is assigned
                            // cycleTimes, so it is always 1.
                            var cycleTimes = 1;
                            for (int j = 0; j < cycleTimes; j++)
                            {
                                LOOPIndicators_SingleCyclePointData pd = new LOOPIndicators_SingleCyclePointData(uut.AsFoundData, cp);
                                pd.SequenceNumber = cp.SequenceNumber;
                                pd.CycleIndex = cycleTimes;
                                pd.CalibrationPoint = cp;
                                double ubuf = double.NaN;

                                // Each of the four readings is parsed with ICStringToDouble. On
                                // success the number is stored and its string form is rounded to
                                // UUTDecimalDigits, for reference values as well. On failure the
                                // value becomes NaN and its string form is left unset. ubuf is
                                // reused for all four parses.
                                if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[i], out ubuf))
                                {
                                    pd.AscRefValue = ubuf;
                                    pd.AscRefValueStr = DecimalDigitsRound.Round(pd.AscRefValue, uut.AsFoundData.UUTDecimalDigits);
                                }
                                else
                                    pd.AscRefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out ubuf))
                                {
                                    pd.AscUUTValue = ubuf;
                                    pd.AscUUTValueStr = DecimalDigitsRound.Round(pd.AscUUTValue, uut.AsFoundData.UUTDecimalDigits);
                                }
                                else
                                    pd.AscUUTValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[i], out ubuf))
                                {
                                    pd.DescRefValue = ubuf;
                                    pd.DescRefValueStr = DecimalDigitsRound.Round(pd.DescRefValue, uut.AsFoundData.UUTDecimalDigits);
                                }
                                else
                                    pd.DescRefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out ubuf))
                                {
                                    pd.DescUUTValue = ubuf;
                                    pd.DescUUTValueStr = DecimalDigitsRound.Round(pd.DescUUTValue, uut.AsFoundData.UUTDecimalDigits);
                                }
                                else
                                    pd.DescUUTValue = double.NaN;

                                setPointData.SetPointDataList.Add(pd);
                            }
                        }
                        ((Process_LOOP_Indicators_TestData)uut.AsFoundData).SourceProcessData.Add(setPointData);

                    }
                }

                // This loop mirrors the as-found loop. It reads the as-left lists and attaches
                // each point to AsLeftData.
                if (rb)
                {
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        LOOPIndicators_SetPointData setPointData = new LOOPIndicators_SetPointData(uut.AsLeftData);
                        setPointData.SequenceNumber = i + 1;
                        setPointData.SetPoint = task.CalPointsList[i];
                        setPointData.SetPoint = DecimalDigitsRound.RoundDouble45(setPointData.SetPoint, 7);
                        CalibrationPointInfo cp = new CalibrationPointInfo();
                        cp.SequenceNumber = i + 1;
                        cp.Unit = task.UUTData.InputUnitName;
                        cp.SetPoint = task.CalPointsList[i];
                        cp.SetPoint = DecimalDigitsRound.RoundDouble45(cp.SetPoint, 7);
                        {
                            var cycleTimes = 1;
                            for (int j = 0; j < cycleTimes; j++)
                            {
                                LOOPIndicators_SingleCyclePointData pd = new LOOPIndicators_SingleCyclePointData(uut.AsLeftData, cp);
                                pd.SequenceNumber = cp.SequenceNumber;
                                pd.CycleIndex = cycleTimes;
                                pd.CalibrationPoint = cp;
                                double ubuf = double.NaN;

                                if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[i], out ubuf))
                                {
                                    pd.AscRefValue = ubuf;
                                    pd.AscRefValueStr = DecimalDigitsRound.Round(pd.AscRefValue, uut.AsLeftData.UUTDecimalDigits);
                                }
                                else
                                    pd.AscRefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out ubuf))
                                {
                                    pd.AscUUTValue = ubuf;
                                    pd.AscUUTValueStr = DecimalDigitsRound.Round(pd.AscUUTValue, uut.AsLeftData.UUTDecimalDigits);
                                }
                                else
                                    pd.AscUUTValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[i], out ubuf))
                                {
                                    pd.DescRefValue = ubuf;
                                    pd.DescRefValueStr = DecimalDigitsRound.Round(pd.DescRefValue, uut.AsLeftData.UUTDecimalDigits);
                                }
                                else
                                    pd.DescRefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out ubuf))
                                {
                                    pd.DescUUTValue = ubuf;
                                    pd.DescUUTValueStr = DecimalDigitsRound.Round(pd.DescUUTValue, uut.AsLeftData.UUTDecimalDigits);
                                }
                                else
                                    pd.DescUUTValue = double.NaN;

                                setPointData.SetPointDataList.Add(pd);
                            }
                        }
                        ((Process_LOOP_Indicators_TestData)uut.AsLeftData).SourceProcessData.Add(setPointData);

                    }
                }

                // A phase that was not executed has its test data set to null, so the record
                // carries only executed phases. The objects built for those phases above are
                // discarded.
                if (!rb)
                {
                    uut.AsLeftData = null;
                }

                if (!ra)
                {
                    uut.AsFoundData = null;
                }

                #endregion

                // UUTInfo is attached to each remaining phase before Calculate runs. As-left is
                // calculated last, so when both phases exist its TestResult overwrites the
                // as-found result.
                try
                {
                    if (uut.AsFoundData != null)
                    {
                        uut.AsFoundData.UUTInfo = uut.UUTInfo;
                        uut.AsFoundData.Calculate();
                        uut.CalibrationInfo.CalibrationResult = uut.AsFoundData.TestResult;
                    }

                    if (uut.AsLeftData != null)
                    {
                        uut.AsLeftData.UUTInfo = uut.UUTInfo;
                        uut.AsLeftData.Calculate();
                        uut.CalibrationInfo.CalibrationResult = uut.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // A calculation error is only logged. The record is still returned, possibly
                    // without a calibration result.
                    Cal2Logger.Instance.Exception(ex);
                }
                return uut;
            }
            catch (Exception ex)
            {
                // Any other failure shows an information message with the task name through the
                // dispatcher, logs the exception, and makes the method return null. Callers must
                // handle that null.
                DispatcherBeginInvoke(() => ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"))));
                Cal2Logger.Instance.Exception(ex);
            }
            return null;
        }
    }
}
