/*
 * Builds a CalibrationRecord for a pressure transmitter from a ConST811 task and its UUT. One
 * method does the work in a fixed order. It fills the environment and lab fields, then finds or
 * registers the reference device by serial number. It loads the default UUT profile and its
 * calibration items, then sets accuracy, interval, due date and industry norms. Next it builds a
 * calibration profile from the task's set points and turns the readings in the task's
 * ExecuteResult, keyed by direction, phase and cycle, into as-found and as-left set-point data,
 * which are then calculated. Any exception outside the inner handlers shows a message, is logged
 * and yields null.
 */
#region using

using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.ModuleBase.EmbedTools;

using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.DataClass;
using Telveria.FW.Machine.Base;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Wpf.ModuleBase.Localization;
using System;

using Telveria.FW.Machine.ConST811;
using Telveria.FW.DAO;
using Telveria.FW.BaseDAO;
using Telveria.FW.Common;

#endregion

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using TransferFunction = Cal2.DomainModel.TransferFunction;
    using PressureRange = Cal2.MetrologyBase.PressureRange;
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// EmbedTool的HomePage管理器
    /// </summary>
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        #region ConST811的任务数据显示

        /// <summary>
        /// 转换ConST811的校准数据
        /// </summary>
        /// <param name="task"></param>
        /// <param name="u"></param>
        /// <returns></returns>
        private CalibrationRecord ConvertConST811PressureTransmitterTaskData(ConST811PressureTransmitterTaskInfo task,
            UUT u)
        {
            // Every step below runs inside this try, so an exception that no inner handler catches
            // ends the conversion. The catch at the end then shows a message on the dispatcher,
            // logs the exception and returns null instead of a partial record. Callers must
            // therefore handle a null result.
            try
            {
                //初始化记录
                CalibrationRecord calibrationRecord = new CalibrationRecord();
                //初始化UUT
                calibrationRecord.UUTInfo = new PressureTransmitterInfo(u);
                //登记记录时，记录作业标签状态，标记为校准数据
                calibrationRecord.DataSource = CalRecordDataSource.Calibrator;

                //初始化记录中的环境参数
                calibrationRecord.CalibrationInfo = new CalibrationInfo();
                //初始化记录的校准时间
                calibrationRecord.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound,
                    task.CalDateAsLeft);
                //初始化记录的环境温度
                calibrationRecord.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                //设置记录的环境温度单位
                calibrationRecord.CalibrationInfo.TemperatureUnit =
                    CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                //初始化记录的环境湿度
                calibrationRecord.CalibrationInfo.Humidity = task.Humidity.ToString();
                //初始化记录的环境气压
                calibrationRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                //设置记录的环境气压单位
                calibrationRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                //初始化记录的操作者，为当前登录的用户
                calibrationRecord.CalibrationInfo.Verifier =
                    GlobalParam.Instance.LoginUser.UserName;

                //初始化记录中的实验室参数
                CalibrationLabInfo defaultlab = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                // The lab comes from the default laboratory of the logged-in user's NewUserID,
                // while the Verifier name above comes from the same LoginUser's UserName.
                calibrationRecord.CalibrationInfo.LabInfo = defaultlab;

                // The reference device is matched by the serial number in the task's ReferData.
                // When a match is found, the creation block below is skipped and that existing
                // device is attached to the record.
                LabDevice device =
                    Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                // Exceptions while reading the configured device or saving the new one are caught
                // here so that the import continues. If the exception occurs before device is
                // assigned, it stays null and no device list is set on the record.
                try
                {
                    //参考装置不在计量器具中时，登记为新的计量器具
                    if (device == null)
                    {
                        // These defaults are kept for the new device when the configured device is
                        // not found or when its field is null or empty. Each of the three fields
                        // is checked separately.
                        string manufacturer = "";
                        string deviceName = "";
                        string deviceModel = deviceName;
                        // The configured device is fetched by a fixed system id. The same id is
                        // stored as SystemDeviceID on the new LabDevice, so the new entry points
                        // back to this configured device.
                        ConfigurableDevice specifyDevice = Cal2.DataAccess.Config.DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (specifyDevice != null)
                        {
                            if (!string.IsNullOrEmpty(specifyDevice.DeviceName))
                                deviceName = specifyDevice.DeviceName;
                            if (!string.IsNullOrEmpty(specifyDevice.DeviceModel))
                                deviceModel = specifyDevice.DeviceModel;
                            if (!string.IsNullOrEmpty(specifyDevice.Manufacturer))
                                manufacturer = specifyDevice.Manufacturer;
                        }
                        // The operator of the new device is the LoginUser of the current WPF
                        // Application cast to IApp, not GlobalParam.Instance.LoginUser, which is
                        // used elsewhere in this method.
                        IApp app = Application.Current as IApp;
                        // A newly registered device is not deleted, is calibrated on a cycle of 12
                        // months, and is stamped with the current time for both creation and
                        // update. Its DeviceNo is the task's reference serial number, so a later
                        // import of the same serial finds this entry through
                        // GetLabDeviceByDeviceNo.
                        device = new LabDevice()
                        {
                            IsDelete = false,
                            SystemDeviceID = "CDFEA4C0B867400D9E106D8011AB2123",
                            CalIntervalDateTypeObject = CalibrationIntervalDateType.Months,
                            CalIntervalValue = 12,
                            Manufacturer = manufacturer,
                            CreateDate = DateTime.Now,
                            UpdateDate = DateTime.Now,
                            DeviceName = deviceName,
                            IsCycleCal = true,
                            DeviceNo = task.ReferData.SerialNumber,
                            Model = deviceModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        // The device is saved before it is attached to the record, so the record's
                        // device list refers to a stored device.
                        Cal2.DataAccess.Config.LabDeviceDAO.Save(device);
                    }
                }
                catch
                {
                }
                // The record gets a device list with exactly one entry, the reference device, only
                // when a device was found or created. Otherwise CalibrationDeviceList is left as
                // CalibrationInfo's default.
                if (device != null)
                {
                    calibrationRecord.CalibrationInfo.CalibrationDeviceList =
                        new ObservableCollection<LabDevice>();
                    calibrationRecord.CalibrationInfo.CalibrationDeviceList.Add(device);
                }

                //初始化UUT配置
                calibrationRecord.UUTConfiguration =
                    Cal2.DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(
                        calibrationRecord.UUTInfo.UUTType);

                // Init and LoadCalibrationItemsSetting each get a new one-item collection that
                // wraps the default profile. Both calls run before CalibrationItemList is copied
                // into CalibrationInfo below, so that copy is read after they have run.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>()
                {
                    calibrationRecord.UUTConfiguration
                });

                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>
                {
                    calibrationRecord.UUTConfiguration
                }, null);

                // CalibrationItemConfig shares the profile's CalibrationItemList reference rather
                // than building a new list.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig =
                    calibrationRecord.UUTConfiguration.CalibrationItemList;

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy = new PressureAccuracy();
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.FullSpan;
                //计量特性中的工作准确度设置，目前只支持FS精度
                if (u.ToleranceSpan != null)
                {

                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent =
                        DecimalDigitsRound.RoundDouble45((double)u.ToleranceSpan.Value, 7);
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).AccuracyStr =
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.ToString();
                }
                // First throws when no standard accuracy lies within 0.00001 of the record's
                // FSPercent. The catch then stands for a missing match. For example, with standard
                // values 0.1 and 0.25 and an FSPercent of 0.2, no match exists and the catch runs.
                // The result of the lookup itself is not used.
                try
                {
                    var accuracy =
                       GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable()
                           .Where(
                               t =>
                                   Math.Abs(
                                       t - (calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent) <
                                   0.00001).First();
                }
                catch
                {
                    // The new accuracy is added to the in-memory CustomAccuracyList and persisted
                    // only when the UUT has a ToleranceSpan. Without one, FSPercent was never set
                    // above.
                    if (u.ToleranceSpan != null)
                    {
                        // The value appended is FSPercent after rounding to 7 digits, the same
                        // value the lookup compared against.
                        GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureTransmitterInfo).Accuracy.
                                                    FSPercent);
                        // The settings DAO is opened on the "CalSettings" section with an empty
                        // first argument, and the same pair is passed again to SetValue.
                        SystemSetDAO TransmitterJJGCalibrationModeSetDAO = new SystemSetDAO("",
                                                                                 "CalSettings");
                        // The whole custom list is written as one string joined with ":". For
                        // example, custom values 0.2 and 0.3 are stored under CustomAccuracyList
                        // for PressureTransmitter as "0.2:0.3", with the numbers formatted by
                        // JoinWithIC.
                        TransmitterJJGCalibrationModeSetDAO.SetValue("", "CalSettings",
                                                                     "CustomAccuracyList", "PressureTransmitter",
                                                                     GlobalParam.Instance.PressureTransmitter.Accuracy.
                                                                         CustomAccuracyList.ToArray().JoinWithIC(":"));
                        // Save is called after SetValue, so the joined value is stored at once
                        // during the import.
                        TransmitterJJGCalibrationModeSetDAO.Save();
                    }
                }

                SetRecordNo(calibrationRecord, task);

                //计量特性中的校准间隔时间设置
                calibrationRecord.CalibrationInfo.CalIntervalValue = u.CalInterval;
                //计量特性中的校准间隔时间单位类型设置
                calibrationRecord.CalibrationInfo.CalIntervalDateType = (int?)u.CalIntervalDateType;

                //加载校准间隔时间（年月日时分秒）下拉数据列表
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

                // The due date is set only when the UUT has a calibration interval.
                if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                        calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                        calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                // The norm fields are filled only when the profile has at least one industry norm;
                // otherwise they keep CalibrationInfo's defaults.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null &&
                    calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // Only the first norm supplies the record's code and name, even when the
                    // profile lists several.
                    calibrationRecord.CalibrationInfo.IndustryNormCode =
                        calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName =
                        calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                    // The full norm list is copied into a new collection, with each norm wrapped
                    // as a SerializableIndustryNorm in the profile's order.
                    calibrationRecord.CalibrationInfo.IndustryNormList =
                        new ObservableCollection<SerializableIndustryNorm>();

                    foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        var ind = new SerializableIndustryNorm(item);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(ind);
                    }
                }

                //根据操作类型设置操作类型
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

                calibrationRecord.JJGCalibrationMode = false;

                //校准参数数据
                var caiProfile = new PressureTransmitterCalibrationProfile();

                #region 校准量程
                //计量特性中的校准量程设置

                if (u.InputSignalLRV != null && u.InputSignalURV != null && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    // The range is set only when both input bounds and a non-empty unit name
                    // exist. Otherwise caiProfile.Range keeps the profile's default. The nullable
                    // bounds are cast to double, and the unit is resolved from its name through
                    // Unit.GetUnit.
                    caiProfile.Range = new PressureRange((double)u.InputSignalLRV, (double)u.InputSignalURV, Unit.GetUnit(u.InputSignalUnit));
                }


                #endregion

                // Tapping is on only when the task's Tapped value is exactly Tapping.Enable.
                caiProfile.IsTapping = task.Tapped == Tapping.Enable;

                // Set points are split by sign: zero and positive values count as SetPointNumber,
                // negative values as NegativeSetPointNumber. For example, CalPointsList {-10, 0,
                // 50, 100} gives 3 and 1.
                caiProfile.SetPointNumber =
                    task.CalPointsList.Where(t => t >= 0).Count();

                caiProfile.NegativeSetPointNumber =
                    task.CalPointsList.Where(t => t < 0).Count();

                // The profile gets one point for every entry of CalPointsList, in list order. Each
                // value is rounded to 7 digits, and the points are numbered from 1.
                caiProfile.Points = new ObservableCollection<CalibrationPointInfo>();

                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    var point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[i], 7));

                    point.SequenceNumber = i + 1;

                    caiProfile.Points.Add(point);
                }

                // Repeats sets the profile's cycle count and also bounds the cycle loops that read
                // the as-found and as-left data below.
                caiProfile.Cycles = task.Repeats;

                #region 变送器类型设置

                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType =
                  calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();
                #endregion

                #region 读取校测数据
                // A phase counts as calibrated only when its state is TaskExecuteState.Executed.
                // Any other state makes that phase's test data null further down.
                var isCalibratedAsFound = task.IsCalibratedAsFound == TaskExecuteState.Executed ? true : false;
                var isCalibratedAsLeft = task.IsCalibratedAsLeft == TaskExecuteState.Executed ? true : false;

                // Whether up data exists is decided by a single probe: the value at index 0 under
                // the cycle-1 key. Its text must be non-empty and must not contain "--". The
                // as-found key is checked when as-found ran; the as-left key is checked only when
                // as-found did not run.
                var hasUpData = false;
                if (isCalibratedAsFound)
                {
                    hasUpData = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult,
                              string.Format("upStandardAsFound{0}", 1),
                              0)) && !GetStringDictionaryValue(task.ExecuteResult,
                                  string.Format("upStandardAsFound{0}", 1),
                                  0).Contains("--");
                }
                else if (isCalibratedAsLeft)
                {
                    hasUpData = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult,
                             string.Format("upStandardAsLeft{0}", 1),
                             0)) && !GetStringDictionaryValue(task.ExecuteResult,
                                 string.Format("upStandardAsLeft{0}", 1),
                                 0).Contains("--");
                }
                // Down data is probed the same way through the downStandard keys, again at index 0
                // of cycle 1.
                var hasDownData = false;
                if (isCalibratedAsFound)
                {
                    hasDownData = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult,
                                  string.Format("downStandardAsFound{0}", 1),
                                  0)) && !GetStringDictionaryValue(task.ExecuteResult,
                                      string.Format("downStandardAsFound{0}", 1),
                                      0).Contains("--");
                }
                else if (isCalibratedAsLeft)
                {
                    hasDownData = !string.IsNullOrEmpty(GetStringDictionaryValue(task.ExecuteResult,
                                  string.Format("downStandardAsLeft{0}", 1),
                                  0)) && !GetStringDictionaryValue(task.ExecuteResult,
                                      string.Format("downStandardAsLeft{0}", 1),
                                      0).Contains("--");
                }

                // The calibration is treated as two-way only when both up and down data exist. Any
                // other combination counts as one-way, and down points are then left out of
                // SourcePressureData.
                var isOneWayCalibration = !(hasUpData && hasDownData);

                #region 校准参数中的分辨力和迟滞设置

                // Resolution is copied only when the UUT has one; otherwise the info keeps its
                // default.
                if (u.Resolution != null)
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).Resolution = (double)u.Resolution;
                }
                #endregion

                // For UUTSubTypeID 10030020 the transmitter type set above is replaced by the
                // matching sub-type entry, HARTProcessItem is set to LOOP, and no OutputSignal is
                // built. Every other sub type gets an electric output signal built in the else
                // branch.
                if (u.UUTSubTypeID == 10030020)
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransmitterType =
                      calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.LOOP;
                }
                else
                {
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal = new Signal();
                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type =
                        SignalType.ElectricSignal;

                    // Each output bound is copied only when present, so a missing bound keeps
                    // Signal's default. The unit is copied as is, even when null.
                    if (u.OutputSignalLRV != null)
                    {
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.LRV =
                            (double)u.OutputSignalLRV;
                    }

                    if (u.OutputSignalURV != null)
                    {
                        (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.URV =
                            (double)u.OutputSignalURV;
                    }

                    (calibrationRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit = u.OutputSignalUnit;
                }

                #region 变送器校准数据中的传递函数
                (calibrationRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = TransferFunction.Linear;
                #endregion

                #region 校前校后数据
                // The default service condition is set on UUTInfo before the test data objects
                // below are constructed with that UUTInfo.
                calibrationRecord.UUTInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                // Both test data objects are built up front from the same UUT info, profile and
                // digital gauge accuracy. The one whose phase did not run is set to null after the
                // data sections.
                calibrationRecord.AsFoundData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo,
                   caiProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new PressureTransmitter_TestData(calibrationRecord.UUTInfo as PressureTransmitterInfo,
                  caiProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                // These two lists are created again for each cycle of both phases. The as-left
                // section also reuses them, despite their as-found names.
                var upAsFoundData = new ObservableCollection<PressureTransmitterSetPointData>();

                var downAsFoundData = new ObservableCollection<PressureTransmitterSetPointData>();

                #region 校准参数中的校准类型设置

                // Readings are turned into set-point data only for ISO17025 profiles. For any
                // other standard type, an executed phase keeps its test data object but gets no
                // source points before Calculate.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    #region 校前数据
                    if (isCalibratedAsFound)
                    {
                        // Each cycle covers a block of CalPoints consecutive indexes. For example,
                        // with CalPoints 5, cycle 0 covers i 0 to 4 and cycle 1 covers i 5 to 9.
                        for (var cycle = 0; cycle < task.Repeats; cycle++)
                        {
                            upAsFoundData = new ObservableCollection<PressureTransmitterSetPointData>();

                            downAsFoundData = new ObservableCollection<PressureTransmitterSetPointData>();

                            var singleCalPoints = task.CalPoints;

                            var singleCalPointsStart = cycle * singleCalPoints;

                            for (var i = singleCalPointsStart;
                                i < cycle * singleCalPoints + singleCalPoints;
                                i++)
                            {
                                var point = new CalibrationPointInfo();

                                // The point's own SequenceNumber keeps counting across cycles, so
                                // i = 7 gives 8. The set-point data below get per-cycle numbers
                                // instead.
                                point.SequenceNumber = i + 1;

                                point.Unit = task.UUTData.InputUnitName;

                                var calPointsIndex = i;

                                // This loop reduces i modulo CalPoints, giving the position within
                                // the cycle. That position is used both as the index into
                                // CalPointsList and as the value index in ExecuteResult; for
                                // example, i = 7 with CalPoints 5 gives 2. CalPointsList must have
                                // at least CalPoints entries, or the indexer throws and the outer
                                // catch ends the import.
                                while (calPointsIndex >= task.CalPoints)
                                {
                                    calPointsIndex -= task.CalPoints;
                                }

                                point.SetPoint = task.CalPointsList[
                                 calPointsIndex];

                                // The set point is rounded to 7 digits, the same rounding applied
                                // to the profile points and the accuracy value.
                                point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                                if (hasUpData)
                                {
                                    var upPoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);

                                    // Up points are numbered 1 to CalPoints within each cycle;
                                    // with CalPoints 5, i = 7 gives 3.
                                    upPoint.SequenceNumber = (i) % singleCalPoints + 1;

                                    upPoint.CycleIndex = cycle + 1;

                                    upPoint.CalibrationPoint = point;

                                    double refValue = double.NaN;

                                    // Each key takes the cycle number starting at 1, for example
                                    // upStandardAsFound2 for cycle index 1. When ICStringToDouble
                                    // cannot parse the text, the value becomes NaN, and the point
                                    // is still added.
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                                string.Format("upStandardAsFound{0}", cycle + 1),
                                                calPointsIndex),
                                            out refValue))
                                        upPoint.RefValue = refValue;
                                    else upPoint.RefValue = double.NaN;

                                    // The UUT reading comes from the upReading key for the same
                                    // cycle and index and is parsed the same way as the reference
                                    // value.
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                               string.Format("upReadingAsFound{0}", cycle + 1),
                                               calPointsIndex),
                                           out refValue))
                                        upPoint.UUTValue = refValue;
                                    else upPoint.UUTValue = double.NaN;

                                    // The expected value comes from the upStandardExpected key and
                                    // is stored as RefEMF. It is then formatted into RefEMFString
                                    // with the reference decimal digits of the point's TestData.
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                          string.Format("upStandardExpectedAsFound{0}", cycle + 1),
                                          calPointsIndex),
                                      out refValue))
                                        upPoint.RefEMF = refValue;
                                    else upPoint.RefEMF = double.NaN;

                                    upPoint.RefEMFString = DecimalDigitsRound.Round(upPoint.RefEMF,
                                        upPoint.TestData.ReferenceDecimalDigits);

                                    upAsFoundData.Add(upPoint);
                                }

                                if (hasDownData)
                                {
                                    var downPoint = new PressureTransmitterSetPointData(calibrationRecord.AsFoundData, point);

                                    // Down points are numbered from 2*CalPoints downward. With
                                    // CalPoints 5, in-cycle positions 0 to 4 get 10, 9, 8, 7, 6.
                                    // The down leg therefore takes numbers 6 to 10, after the up
                                    // leg's 1 to 5.
                                    downPoint.SequenceNumber = (2 * singleCalPoints) - i % singleCalPoints;

                                    downPoint.CycleIndex = cycle + 1;

                                    downPoint.CalibrationPoint = point;

                                    double refValue = double.NaN;
                                    // Down readings use the downStandard, downReading and
                                    // downStandardExpected keys with the same cycle suffix and
                                    // in-cycle index as the up side.
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                                string.Format("downStandardAsFound{0}", cycle + 1),
                                                calPointsIndex),
                                            out refValue))
                                        downPoint.RefValue = refValue;
                                    else downPoint.RefValue = double.NaN;

                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                               string.Format("downReadingAsFound{0}", cycle + 1),
                                               calPointsIndex),
                                           out refValue))
                                        downPoint.UUTValue = refValue;
                                    else downPoint.UUTValue = double.NaN;

                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                          string.Format("downStandardExpectedAsFound{0}", cycle + 1),
                                          calPointsIndex),
                                      out refValue))
                                        downPoint.RefEMF = refValue;
                                    else downPoint.RefEMF = double.NaN;

                                    downPoint.RefEMFString = DecimalDigitsRound.Round(downPoint.RefEMF,
                                        downPoint.TestData.ReferenceDecimalDigits);
                                    downAsFoundData.Add(downPoint);
                                }


                            }

                            // The division method is set on each cycle: OneWay first, then
                            // replaced by Symmetric when both directions have data. Up points are
                            // appended to SourcePressureData in ascending order.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod =
                                        CalibrationPointDivisionMethod.OneWay;
                            for (int i = 0; i < upAsFoundData.Count; i++)
                            {
                                (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(
                                    upAsFoundData[i]);
                            }

                            if (!isOneWayCalibration)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod =
                                    CalibrationPointDivisionMethod.Symmetric;
                                // Down points were collected with sequence numbers descending, so
                                // they are appended in reverse. With CalPoints 5 the order becomes
                                // 6 to 10, and each cycle's data goes into SourcePressureData as 1
                                // to 10, one cycle after the other.
                                for (int i = downAsFoundData.Count - 1; i > -1; i--)
                                {
                                    (calibrationRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(downAsFoundData[i]);
                                }


                            }


                        }
                    }
                    #endregion

                    #region 校后数据
                    if (isCalibratedAsLeft)
                    {
                        // The as-left section repeats the as-found loop step for step but reads
                        // the AsLeft keys and attaches the set-point data to AsLeftData.
                        for (var cycle = 0; cycle < task.Repeats; cycle++)
                        {
                            upAsFoundData = new ObservableCollection<PressureTransmitterSetPointData>();

                            downAsFoundData = new ObservableCollection<PressureTransmitterSetPointData>();

                            var singleCalPoints = task.CalPoints;

                            var singleCalPointsStart = cycle * singleCalPoints;

                            for (var i = singleCalPointsStart;
                                i < cycle * singleCalPoints + singleCalPoints;
                                i++)
                            {
                                var point = new CalibrationPointInfo();

                                // As in the as-found section, this number runs across cycles,
                                // while the set-point data get numbers within the cycle.
                                point.SequenceNumber = i + 1;

                                point.Unit = task.UUTData.InputUnitName;

                                var calPointsIndex = i;

                                // This loop reduces i to the in-cycle index, which selects the set
                                // point and the value position in ExecuteResult.
                                while (calPointsIndex >= task.CalPoints)
                                {
                                    calPointsIndex -= task.CalPoints;
                                }

                                point.SetPoint = task.CalPointsList[
                                 calPointsIndex];
                                point.SetPoint = DecimalDigitsRound.RoundDouble45(point.SetPoint, 7);

                                if (hasUpData)
                                {
                                    // The as-left points are constructed with AsLeftData as their
                                    // test data.
                                    var upPoint = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, point);

                                    // Up points are numbered i % CalPoints + 1, the same 1 to
                                    // CalPoints range as the as-found side.
                                    upPoint.SequenceNumber = i % singleCalPoints + 1;

                                    upPoint.CycleIndex = cycle + 1;

                                    upPoint.CalibrationPoint = point;

                                    double refValue = double.NaN;

                                    // The as-left keys take the same cycle suffix from 1 upward,
                                    // and text that does not parse becomes NaN.
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                                string.Format("upStandardAsLeft{0}", cycle + 1),
                                                calPointsIndex),
                                            out refValue))
                                        upPoint.RefValue = refValue;
                                    else upPoint.RefValue = double.NaN;

                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                               string.Format("upReadingAsLeft{0}", cycle + 1),
                                               calPointsIndex),
                                           out refValue))
                                        upPoint.UUTValue = refValue;
                                    else upPoint.UUTValue = double.NaN;

                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                          string.Format("upStandardExpectedAsLeft{0}", cycle + 1),
                                          calPointsIndex),
                                      out refValue))
                                        upPoint.RefEMF = refValue;
                                    else upPoint.RefEMF = double.NaN;

                                    upPoint.RefEMFString = DecimalDigitsRound.Round(upPoint.RefEMF,
                                        upPoint.TestData.ReferenceDecimalDigits);

                                    upAsFoundData.Add(upPoint);
                                }

                                if (hasDownData)
                                {
                                    var downPoint = new PressureTransmitterSetPointData(calibrationRecord.AsLeftData, point);

                                    // Down points get descending numbers from 2*CalPoints, so
                                    // reversing them later gives ascending order after the up leg.
                                    downPoint.SequenceNumber = (2 * singleCalPoints) - i % singleCalPoints;

                                    downPoint.CycleIndex = cycle + 1;

                                    downPoint.CalibrationPoint = point;

                                    double refValue = double.NaN;
                                    // Down as-left values come from the downStandardAsLeft,
                                    // downReadingAsLeft and downStandardExpectedAsLeft keys.
                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                                string.Format("downStandardAsLeft{0}", cycle + 1),
                                                calPointsIndex),
                                            out refValue))
                                        downPoint.RefValue = refValue;
                                    else downPoint.RefValue = double.NaN;

                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                               string.Format("downReadingAsLeft{0}", cycle + 1),
                                               calPointsIndex),
                                           out refValue))
                                        downPoint.UUTValue = refValue;
                                    else downPoint.UUTValue = double.NaN;

                                    if (DataConverter.ICStringToDouble(GetStringDictionaryValue(task.ExecuteResult,
                                          string.Format("downStandardExpectedAsLeft{0}", cycle + 1),
                                          calPointsIndex),
                                      out refValue))
                                        downPoint.RefEMF = refValue;
                                    else downPoint.RefEMF = double.NaN;

                                    downPoint.RefEMFString = DecimalDigitsRound.Round(downPoint.RefEMF,
                                        downPoint.TestData.ReferenceDecimalDigits);
                                    downAsFoundData.Add(downPoint);
                                }


                            }

                            // The as-left division method follows the same rule as the as-found
                            // one: OneWay unless both directions have data.
                            calibrationRecord.AsLeftData.Profile.DivisionMethod =
                                        CalibrationPointDivisionMethod.OneWay;
                            for (int i = 0; i < upAsFoundData.Count; i++)
                            {
                                (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(
                                    upAsFoundData[i]);
                            }

                            if (!isOneWayCalibration)
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod =
                                    CalibrationPointDivisionMethod.Symmetric;
                                // Down points are appended in reverse so that each cycle in
                                // AsLeftData runs from 1 up to 2*CalPoints.
                                for (int i = downAsFoundData.Count - 1; i > -1; i--)
                                {
                                    (calibrationRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(downAsFoundData[i]);
                                }


                            }

                        }

                    }


                    #endregion

                }

                #endregion

                // A phase whose state is not Executed has its test data removed here. Calculate
                // below is then skipped for it, and the record carries null for that phase.
                if (!isCalibratedAsLeft)
                {
                    calibrationRecord.AsLeftData = null;
                }

                if (!isCalibratedAsFound)
                {
                    calibrationRecord.AsFoundData = null;
                }

                #endregion

                #region 校准数据计算
                // A failure in either Calculate is logged here and does not stop the import. The
                // record is still returned, possibly without a CalibrationResult or with only the
                // as-found result.
                try
                {
                    if (calibrationRecord.AsFoundData != null)
                    {

                        // The test data get the record's UUTInfo again just before Calculate, so
                        // the calculation sees the info as it stands after all the settings above.
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;

                        calibrationRecord.AsFoundData.Calculate();

                        // The as-found result is stored first; when as-left data also exist, its
                        // result overwrites it below. With both phases present, the record's
                        // result is therefore the as-left one.
                        calibrationRecord.CalibrationInfo.CalibrationResult =
                            calibrationRecord.AsFoundData.TestResult;
                    }

                    if (calibrationRecord.AsLeftData != null)
                    {

                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;

                        calibrationRecord.AsLeftData.Calculate();

                        calibrationRecord.CalibrationInfo.CalibrationResult =
                        calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception is logged here; no message is shown, unlike the outer
                    // catch.
                    Cal2Logger.Instance.Exception(ex);
                }
                #endregion

                #endregion
                // The record is returned even when one or both phases are null.
                return calibrationRecord;

            }
            catch (Exception ex)
            {
                // The message box is queued through DispatcherBeginInvoke rather than shown
                // directly, and it names the failed task. Logging and the null return run without
                // waiting for it.
                DispatcherBeginInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        task.TaskName + " " +
                        LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                }));
                Cal2Logger.Instance.Exception(ex);
                // Null tells the caller that this task could not be converted.
                return null;
            }
        }
        #endregion

    }
}
