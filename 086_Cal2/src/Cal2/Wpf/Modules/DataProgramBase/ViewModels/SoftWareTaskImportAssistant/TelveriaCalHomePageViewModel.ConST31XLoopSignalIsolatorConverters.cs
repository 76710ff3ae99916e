/*
 * Converts one imported IXVOTRA loop-calibrator task and its UUT into a CalibrationRecord for a
 * loop signal isolator/converter. The conversion fills the record header (dates, environment,
 * verifier, lab, interval, due date), loads the default UUT profile and its calibration items, and
 * builds a calibration profile from the task's point list. It then looks up, or registers, the lab
 * device named by the task's reference serial number. Next it turns the as-found and as-left
 * string readings into per-point data and runs the calculations. Any failure outside the inner try
 * blocks shows a message on the UI dispatcher and yields null.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using Cal2.DataAccess;
    using Cal2.DataAccess.Config;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles.Process;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData.Process;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.Metro.Controls;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.EmbedTools;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Util;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using Telveria.FW.Common;
    using Telveria.FW.Machine.IXVOTRA;
    using Telveria.FW.Machine.Base;
    using Cal2.Windows.Mvvm;
    using Newtonsoft.Json;

    /// <summary>
    /// IXVOTRA Loop Calibrator/Indicator
    /// </summary>
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        #region ADT874A

        /// <summary>
        /// 装换为IXVOTRA信号环路测试仪
        /// </summary>
        /// <param name="task"></param>
        /// <param name="u"></param>
        /// <returns></returns>
        private CalibrationRecord ConvertConST31XLOOPSignalIsolatorConvertersTaskData(IXVOTRACalTask task, UUT u)
        {
            // When the flag is set, the whole task is serialized to JSON and written to
            // DefaultJsonDataFilePath, replacing any earlier file. This runs before the try block,
            // so an I/O or serialization error here reaches the caller instead of the failure
            // message below.
            if (IsNeedCreatJsonDataFile)
            {
                var json = JsonConvert.SerializeObject(task);

                File.WriteAllText(DefaultJsonDataFilePath, json, Encoding.UTF8);
            }
            try
            {
                // Everything from here to the return is guarded by the outer catch: any exception,
                // including an index past the end of one of the task's lists, ends in a user
                // message and a null result rather than a partial record.
                var calRecord = new CalibrationRecord();
                // The UUT info is built from the UUT row; later steps read UUTType from it, and
                // the as-found and as-left data sets receive it again just before Calculate.
                calRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.Process.LOOPSignalIsolatorConvertersGaugeInfo(u);
                calRecord.DataSource = CalRecordDataSource.Calibrator;
                calRecord.CalibrationInfo = new CalibrationInfo();
                // The calibration date is derived by SetDatetimeValueValid from the task's
                // as-found and as-left dates; the due date below is computed from this value.
                calRecord.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                calRecord.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                calRecord.CalibrationInfo.Humidity = task.Humidity.ToString();
                calRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                calRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                calRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
                // The default laboratory is chosen by the logged-in user's NewUserID, while
                // Verifier above uses that same user's UserName.
                CalibrationLabInfo lab = DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                calRecord.CalibrationInfo.LabInfo = lab;
                SetRecordNo(calRecord, task);
                // A null interval on the UUT stays null rather than becoming 0, which is what lets
                // the due-date step below skip instruments without an interval.
                calRecord.CalibrationInfo.CalIntervalValue = u.CalInterval == null ? (int?)null : (int)u.CalInterval.GetValueOrDefault();
                calRecord.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType == null ? (int?)null : (int)u.CalIntervalDateType.GetValueOrDefault();
                calRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

                // The due date reads CalIntervalValue.Value. An instrument without an interval
                // therefore gets no due date.
                if (calRecord.CalibrationInfo.CalIntervalValue.HasValue)
                    calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calRecord.CalibrationInfo.CalibrationDate, calRecord.CalibrationInfo.CalIntervalValue.Value, calRecord.CalibrationInfo.CalIntervalDateTypeObject);


                // uut config 
                calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);
                // Init and LoadCalibrationItemsSetting each take a collection, so the single
                // configuration is wrapped in a one-element collection. Both calls run before
                // CalibrationItemList is read on the next line.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calRecord.UUTConfiguration }, null);
                calRecord.CalibrationInfo.CalibrationItemConfig = calRecord.UUTConfiguration.CalibrationItemList;
                // Only the first industry norm supplies the record's code and name, but every norm
                // is copied into IndustryNormList. A null or empty norm collection leaves all
                // three fields unset.
                if (calRecord.UUTConfiguration.IndustryNorms != null && calRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calRecord.CalibrationInfo.IndustryNormCode = calRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calRecord.CalibrationInfo.IndustryNormName = calRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var no in calRecord.UUTConfiguration.IndustryNorms)
                    {
                        var ssno = new DomainModel.Calibration.SerializableIndustryNorm(no);
                        calRecord.CalibrationInfo.IndustryNormList.Add(ssno);
                    }
                }
                calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                //校准流程
                calRecord.JJGCalibrationMode = true;
                // A single profile object is built here and handed to both the as-found and the
                // as-left test data below, so they share it.
                DomainModel.Calibration.Profiles.Process.LOOPSignalIsolatorConvertersCalibrationProfile profile = new DomainModel.Calibration.Profiles.Process.LOOPSignalIsolatorConvertersCalibrationProfile();
                // The range and unit are copied only when LRV, URV and the unit are all present;
                // if any is missing, UpValue, DownValue and ValueUnit keep the profile's defaults.
                if (u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    profile.UpValue = (double)u.InputSignalURV.Value;
                    profile.DownValue = (double)u.InputSignalLRV.Value;
                    profile.ValueUnit = u.InputSignalUnit;
                }
                // SetPointNumber counts only non-negative points, yet Points receives every entry.
                // For a list of 0, 25, 50 and -1, SetPointNumber is 3 while Points holds four
                // entries numbered 1 to 4.
                profile.SetPointNumber = task.CalPointsList.Where(t => t >= 0).Count();
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    // Each point is rounded to seven decimal digits by RoundDouble45, the same
                    // rounding applied to the set points built in the loops below.
                    var point = new CalibrationPointInfo(Cal2.Util.DecimalDigitsRound.RoundDouble45(task.CalPointsList[i], 7));
                    point.SequenceNumber = i + 1;
                    profile.Points.Add(point);
                }
                profile.Cycles = 1;
                // The as-found and as-left data sets are constructed the same way; each gets its
                // own empty SourceProcessData collection, which the loops below fill one set point
                // at a time.
                calRecord.AsFoundData = new Process_LOOP_SignalIsolatorConverters_TestData(calRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                //as found
                (calRecord.AsFoundData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData = new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
                //as left
                calRecord.AsLeftData = new Process_LOOP_SignalIsolatorConverters_TestData(calRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DigitalPressureGaugeInfo, profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                (calRecord.AsLeftData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData = new ObservableCollection<LOOPSignalIsolatorConverters_SetPointData>();
                // Without a resolution both data sets keep their default digit counts. With one,
                // the UUT digits come from GetDataDigits and the reference digits are one more;
                // for example, 3 UUT digits gives 4 reference digits.
                if (u.Resolution.HasValue)
                {
                    calRecord.AsLeftData.UUTDecimalDigits = calRecord.AsFoundData.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits((double)u.Resolution.Value);
                    calRecord.AsLeftData.ReferenceDecimalDigits = calRecord.AsFoundData.ReferenceDecimalDigits = calRecord.AsFoundData.UUTDecimalDigits + 1;
                }



                //获取设备
                LabDevice gaugeLabDevice = DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    // A lab device is created only when none is stored under the task's reference
                    // serial number.
                    if (gaugeLabDevice == null)
                    {
                        string manufacturer = "";
                        string deviceNo = "";
                        string deviceMode = deviceNo;

                        // Name, model and manufacturer for the new device are taken from the
                        // system device with this fixed ID. If that device is not found, or a
                        // field is empty, the value stays an empty string.
                        var d833Device = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");

                        if (d833Device != null)
                        {
                            if (!string.IsNullOrEmpty(d833Device.DeviceName))
                                deviceNo = d833Device.DeviceName;

                            if (!string.IsNullOrEmpty(d833Device.DeviceModel))
                                deviceMode = d833Device.DeviceModel;

                            if (!string.IsNullOrEmpty(d833Device.Manufacturer))
                                manufacturer = d833Device.Manufacturer;

                        }
                        IApp currentApp = Application.Current as IApp;

                        // The new device gets a 12-month cyclic interval, the current time as
                        // create and update date, and the task's reference serial number as its
                        // device number.
                        gaugeLabDevice = new LabDevice
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = Cal2.DomainModel.Common.CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = deviceNo,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = deviceMode,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = currentApp.LoginUser
                        };
                        // If Save throws, gaugeLabDevice still holds the object built above, so it
                        // is attached to the record below even though it was not stored.
                        DataAccess.Config.LabDeviceDAO.Save(gaugeLabDevice);
                    }
                }
                catch
                {
                    //1.2.4.17 当获取失败时不去创建新设备
                }


                // The device list is created only when a device was found or built; otherwise
                // CalibrationDeviceList is left as the new CalibrationInfo set it.
                if (gaugeLabDevice != null)
                {
                    calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    calRecord.CalibrationInfo.CalibrationDeviceList.Add(gaugeLabDevice);
                }



                // A phase is converted only when its state is exactly Executed; any other state
                // skips that phase and later drops its data set.
                bool isNeedAsFound = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                bool isNeedAsLeft = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                bool haveUpData = false;
                if (isNeedAsFound)
                {
                    haveUpData = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (isNeedAsLeft)
                {
                    haveUpData = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }
                bool haveDownData = false;
                if (isNeedAsFound)
                {
                    haveDownData = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (isNeedAsLeft)
                {
                    haveDownData = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }
                if (isNeedAsFound)
                {

                    // The loop runs CalPoints times and indexes CalPointsList and the four
                    // as-found string lists by the same i, so each list must hold at least
                    // CalPoints entries or the outer catch turns the import into a failure.
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        LOOPSignalIsolatorConverters_SetPointData setPointData = new LOOPSignalIsolatorConverters_SetPointData(calRecord.AsFoundData);
                        setPointData.SequenceNumber = i + 1;
                        setPointData.SetPoint = task.CalPointsList[i];
                        setPointData.SetPoint = Cal2.Util.DecimalDigitsRound.RoundDouble45(setPointData.SetPoint, 7);
                        CalibrationPointInfo cpoint = new CalibrationPointInfo();
                        cpoint.SequenceNumber = i + 1;
                        // The point's unit comes from the task's UUT input unit name, not from the
                        // profile's ValueUnit set above.
                        cpoint.Unit = task.UUTData.InputUnitName;
                        cpoint.SetPoint = task.CalPointsList[i];
                        cpoint.SetPoint = Cal2.Util.DecimalDigitsRound.RoundDouble45(cpoint.SetPoint, 7);
                        // Each set point gets exactly one single-cycle entry, matching
                        // profile.Cycles = 1.
                        int cycleCount = 1;
                        for (int cycCount = 0; cycCount < cycleCount; cycCount++)
                        {
                            var singleCicle = new LOOPSignalIsolatorConverters_SingleCyclePointData(calRecord.AsFoundData, cpoint);
                            singleCicle.SequenceNumber = cpoint.SequenceNumber;
                            singleCicle.CycleIndex = cycleCount;
                            singleCicle.CalibrationPoint = cpoint;
                            double d = double.NaN;
                            // Each of the four readings is parsed separately. A reading that fails
                            // to parse becomes NaN and its display string is left unset, so one
                            // bad cell does not stop the others. Parsed values, reference readings
                            // included, are rounded for display to the UUT digit count.
                            if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[i], out d))
                            {
                                singleCicle.AscRefValue = d;
                                singleCicle.AscRefValueStr = DecimalDigitsRound.Round(singleCicle.AscRefValue, calRecord.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                singleCicle.AscRefValue = double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[i], out d))
                            {
                                singleCicle.AscUUTValue = d;
                                singleCicle.AscUUTValueStr = DecimalDigitsRound.Round(singleCicle.AscUUTValue, calRecord.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                singleCicle.AscUUTValue = double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[i], out d))
                            {
                                singleCicle.DescRefValue = d;
                                singleCicle.DescRefValueStr = DecimalDigitsRound.Round(singleCicle.DescRefValue, calRecord.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                singleCicle.DescRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[i], out d))
                            {
                                singleCicle.DescUUTValue = d;
                                singleCicle.DescUUTValueStr = DecimalDigitsRound.Round(singleCicle.DescUUTValue, calRecord.AsFoundData.UUTDecimalDigits);
                            }
                            else
                                singleCicle.DescUUTValue = double.NaN;
                            // The single cycle is added to its set point, and the set point is
                            // then appended to the as-found SourceProcessData, so the set points
                            // appear in point order 1 to CalPoints.
                            setPointData.SetPointDataList.Add(singleCicle);
                        }
                        (calRecord.AsFoundData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData.Add(setPointData);
                    }
                }
                if (isNeedAsLeft)
                {
                    // The as-left loop mirrors the as-found loop but reads the as-left string
                    // lists and builds its objects against AsLeftData, including its UUT digit
                    // count for display rounding.
                    for (int i = 0; i < task.CalPoints; i++)
                    {
                        LOOPSignalIsolatorConverters_SetPointData setPointData = new LOOPSignalIsolatorConverters_SetPointData(calRecord.AsLeftData);
                        setPointData.SequenceNumber = i + 1;
                        setPointData.SetPoint = task.CalPointsList[i];
                        setPointData.SetPoint = Cal2.Util.DecimalDigitsRound.RoundDouble45(setPointData.SetPoint, 7);
                        CalibrationPointInfo cpoint = new CalibrationPointInfo();
                        cpoint.SequenceNumber = i + 1;
                        cpoint.Unit = task.UUTData.InputUnitName;
                        cpoint.SetPoint = task.CalPointsList[i];
                        cpoint.SetPoint = Cal2.Util.DecimalDigitsRound.RoundDouble45(cpoint.SetPoint, 7);
                        int cycleCount = 1;
                        for (int cycCount = 0; cycCount < cycleCount; cycCount++)
                        {
                            var singleCicle = new LOOPSignalIsolatorConverters_SingleCyclePointData(calRecord.AsLeftData, cpoint);
                            singleCicle.SequenceNumber = cpoint.SequenceNumber;
                            singleCicle.CycleIndex = cycleCount;
                            singleCicle.CalibrationPoint = cpoint;
                            double d = double.NaN;
                            // As above, an unparsable reading becomes NaN with no display string,
                            // and the remaining readings of the point are still processed.
                            if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[i], out d))
                            {
                                singleCicle.AscRefValue = d;
                                singleCicle.AscRefValueStr = DecimalDigitsRound.Round(singleCicle.AscRefValue, calRecord.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                singleCicle.AscRefValue = double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[i], out d))
                            {
                                singleCicle.AscUUTValue = d;
                                singleCicle.AscUUTValueStr = DecimalDigitsRound.Round(singleCicle.AscUUTValue, calRecord.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                singleCicle.AscUUTValue = double.NaN;
                            if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[i], out d))
                            {
                                singleCicle.DescRefValue = d;
                                singleCicle.DescRefValueStr = DecimalDigitsRound.Round(singleCicle.DescRefValue, calRecord.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                singleCicle.DescRefValue = double.NaN;

                            if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[i], out d))
                            {
                                singleCicle.DescUUTValue = d;
                                singleCicle.DescUUTValueStr = DecimalDigitsRound.Round(singleCicle.DescUUTValue, calRecord.AsLeftData.UUTDecimalDigits);
                            }
                            else
                                singleCicle.DescUUTValue = double.NaN;

                            // Each completed as-left set point is appended to the as-left
                            // SourceProcessData in point order.
                            setPointData.SetPointDataList.Add(singleCicle);
                        }
                        (calRecord.AsLeftData as Process_LOOP_SignalIsolatorConverters_TestData).SourceProcessData.Add(setPointData);
                    }
                }
                // Data sets for phases that were not executed are discarded here, so Calculate
                // below runs only on phases that hold readings. A task with neither phase executed
                // yields a record with both data sets null.
                if (!isNeedAsLeft)
                {
                    calRecord.AsLeftData = null;
                }
                if (!isNeedAsFound)
                {
                    calRecord.AsFoundData = null;
                }
                try
                {
                    // UUTInfo is reassigned to each data set before Calculate is called on it.
                    if (calRecord.AsFoundData != null)
                    {
                        calRecord.AsFoundData.UUTInfo = calRecord.UUTInfo;
                        calRecord.AsFoundData.Calculate();
                        calRecord.CalibrationInfo.CalibrationResult = calRecord.AsFoundData.TestResult;
                    }
                    if (calRecord.AsLeftData != null)
                    {
                        // When both phases exist, the as-left result overwrites the as-found
                        // result, so the record's CalibrationResult reflects the as-left data.
                        calRecord.AsLeftData.UUTInfo = calRecord.UUTInfo;
                        calRecord.AsLeftData.Calculate();
                        calRecord.CalibrationInfo.CalibrationResult = calRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception e) { Cal2Logger.Instance.Exception(e); }


                // A calculation error is only logged, so the record is still returned, possibly
                // without a CalibrationResult.
                return calRecord;
            }
            catch (Exception e)
            {
                // The failure message is queued on the UI dispatcher with the task name, so it can
                // be raised from a non-UI thread. The exception is then logged and null returned;
                // the caller has to treat null as a failed conversion.
                this.DispatcherBeginInvoke(new Action(() => { ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format(@"{0} {1}", task.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"))); }));
                Cal2Logger.Instance.Exception(e);
                return null;
            }
        }
        #endregion
    }
}
