/*
 * Converts one imported calibrator task and its UUT into a pressure-transmitter CalibrationRecord,
 * or returns null when the conversion throws. It fills in environment and lab details, reuses or
 * registers the reference device by serial number, loads the default UUT profile and its
 * calibration items, and records the tolerance as a full-span accuracy, saving any accuracy that
 * is not already configured. It then builds one set-point profile from the task's points and
 * creates as-found and as-left test data over it. For ISO17025 profiles, each executed state is
 * filled with up-stroke readings followed by reversed down-stroke readings. States that did not
 * run are dropped, the rest are calculated, and the last calculated result becomes the record's
 * result.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telveria.FW.Common;
using Telveria.FW.Machine.IXVOTRA;
using Telveria.FW.Machine.Base;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using LabDevice = Cal2.DomainModel.TestConfiguration.LabDevice;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    using UUTType = Cal2.Wpf.ModuleBase.UUTType;
    using TransferFunction = Cal2.DomainModel.TransferFunction;
    using PressureRange = Cal2.MetrologyBase.PressureRange;
    using UUT = Cal2.DomainModel.UUT;
    public partial class TelveriaCalHomePageViewModel : EmbedToolViewModel
    {
        #region ConST31X

        /// <summary>
        /// 转换单台ConST311参数
        /// </summary>
        private CalibrationRecord ConvertConST31XPressureTransmitterTaskData(IXVOTRACalTask task, UUT u)
        {
            // Any exception outside the inner try blocks lands in the outer catch, which reports
            // the task by name and returns null instead of a partial record. This includes an
            // index past the end of a task list.
            try
            {
                CalibrationRecord newRecord = new CalibrationRecord();
                // This one UUTInfo instance is cast to PressureTransmitterInfo throughout and is
                // later given to both test data objects, so every setting made on it below is
                // shared by both.
                newRecord.UUTInfo = new PressureTransmitterInfo(u);

                #region 标定数据来源

                newRecord.DataSource = CalRecordDataSource.Calibrator;

                #endregion

                #region 标定信息

                newRecord.CalibrationInfo = new CalibrationInfo();
                // The date chosen from the as-found and as-left dates is also the starting point
                // for the due date computed further down.
                newRecord.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                newRecord.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                newRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                newRecord.CalibrationInfo.Humidity = task.Humidity.ToString();
                // Atmosphere value and unit come from global settings, not from the task.
                // Temperature and humidity come from the task and are stored as text, and the
                // temperature unit is always the default ambient unit.
                newRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
                newRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();
                // Verifier and laboratory both come from the logged-in user, so
                // GlobalParam.Instance.LoginUser must be set before an import runs.
                newRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;

                var laboratory = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                newRecord.CalibrationInfo.LabInfo = laboratory;

                // The reference standard is matched to a lab device by the serial number the
                // calibrator reported, and a match is reused as it is.
                var labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    // When no lab device has this serial number, one is created and saved, so
                    // later imports with the same reference find it through the lookup above.
                    if (labDevice == null)
                    {
                        // Name, model and manufacturer stay empty strings unless the system device
                        // record below supplies non-empty values. Model starts as deviceName,
                        // which is still empty at this point.
                        string manufacturer = "";
                        string deviceName = "";
                        string model = deviceName;
                        // The same fixed system device ID is used for this lookup and as the
                        // SystemDeviceID of the new device.
                        var device0 = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (device0 != null)
                        {
                            if (!string.IsNullOrEmpty(device0.DeviceName)) deviceName = device0.DeviceName;
                            if (!string.IsNullOrEmpty(device0.DeviceModel)) model = device0.DeviceModel;
                            if (!string.IsNullOrEmpty(device0.Manufacturer)) manufacturer = device0.Manufacturer;
                        }
                        // If Application.Current is not an IApp, app is null. Reading
                        // app.LoginUser then throws inside the initializer before labDevice is
                        // assigned, so the empty catch leaves labDevice null and no device is
                        // attached.
                        IApp app = System.Windows.Application.Current as Cal2.Wpf.ModuleBase.IApp; 
                        // New devices get a 12-month recalibration cycle, are flagged for cyclic
                        // calibration, and carry the reference serial number as DeviceNo.
                        labDevice = new LabDevice()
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
                            Model = model,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        // Exceptions from building or saving the device are swallowed by the empty
                        // catch so the import goes on. If Save itself throws, labDevice already
                        // holds the unsaved object and is still attached below.
                        LabDeviceDAO.Save(labDevice);
                    }
                }
                catch 
                {
                }

                // The list holds a single device: the reference standard resolved above.
                if (labDevice != null)
                {
                    newRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    newRecord.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
                }

                // The default profile for the UUT type supplies the calibration item list, the
                // industry norms, and the StandardType that decides below whether any readings are
                // imported.
                newRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(newRecord.UUTInfo.UUTType);

                // Init and LoadCalibrationItemsSetting run on one-element collections wrapping the
                // profile. They must run before CalibrationItemList is read, so the record gets
                // the initialized and configured items.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { newRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { newRecord.UUTConfiguration }, null);
                newRecord.CalibrationInfo.CalibrationItemConfig = newRecord.UUTConfiguration.CalibrationItemList;
                (newRecord.UUTInfo as PressureTransmitterInfo).Accuracy = new PressureAccuracy();
                (newRecord.UUTInfo as PressureTransmitterInfo).Accuracy.Type = AccuracyType.FullSpan;
                // Without a ToleranceSpan, FSPercent and AccuracyStr keep whatever the new
                // PressureAccuracy starts with. Example: a ToleranceSpan of 0.25 gives FSPercent
                // 0.25 after rounding to 7 decimals, and AccuracyStr is its text form.
                if (u.ToleranceSpan != null)
                {
                    (newRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)u.ToleranceSpan, 7);
                    (newRecord.UUTInfo as PressureTransmitterInfo).AccuracyStr = (newRecord.UUTInfo as PressureTransmitterInfo).Accuracy.ToString();
                }

                try
                {
                    // First throws when no configured accuracy lies within 1E-05 of FSPercent, and
                    // control passes to the catch, which registers the new accuracy. Example: with
                    // a list of {0.1, 0.25} and FSPercent 0.2, nothing matches, so 0.2 is added to
                    // the custom list.
                    double accuracy = (double)GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.AsEnumerable().Where<double>((Func<double, bool>)(t => Math.Abs(t - (newRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent) < 1E-05)).First<double>();
                }
                catch 
                {
                    //若无相同精度等级，添加到精度等级中
                    if (u.ToleranceSpan != null)
                    {
                        // The value is appended to the in-memory custom list, and the whole list
                        // is then written to the CalSettings store, so it is also offered in later
                        // sessions.
                        GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add(((newRecord.UUTInfo as PressureTransmitterInfo).Accuracy.FSPercent));
                        var dao = new SystemSetDAO("", "CalSettings");
                        // The entries are joined with ":" into one string stored under
                        // CalSettings, CustomAccuracyList, PressureTransmitter, and Save writes
                        // the change.
                        dao.SetValue("", "CalSettings", "CustomAccuracyList", "PressureTransmitter", DataConverter.JoinWithIC(GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        dao.Save();
                    }
                }

                SetRecordNo(newRecord,task);

                // A null CalInterval leaves the due date unset.
                newRecord.CalibrationInfo.CalIntervalValue = (int?)u.CalInterval;
                // Both interval fields are copied from the UUT as nullable ints. When a value
                // exists, the due date is derived from CalibrationDate, the interval value and
                // CalIntervalDateTypeObject.
                newRecord.CalibrationInfo.CalIntervalDateType = (int?)u.CalIntervalDateType;
                newRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                if (newRecord.CalibrationInfo.CalIntervalValue.HasValue)
                    newRecord.CalibrationInfo.DueDate =
                        CalibrationIntervalDateType.GetCalRecordDueDatetime(newRecord.CalibrationInfo.CalibrationDate,
                            newRecord.CalibrationInfo.CalIntervalValue.Value,
                            newRecord.CalibrationInfo.CalIntervalDateTypeObject);


                // When the profile lists norms, the first one supplies the record's norm code and
                // name, and all of them are copied as SerializableIndustryNorm entries. With no
                // norms, these fields stay unset.
                if (newRecord.UUTConfiguration.IndustryNorms != null &&
                    newRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    newRecord.CalibrationInfo.IndustryNormCode = newRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    newRecord.CalibrationInfo.IndustryNormName = newRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    newRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (var item in newRecord.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm si = new SerializableIndustryNorm(item);
                        newRecord.CalibrationInfo.IndustryNormList.Add(si);
                    }
                }
                
                newRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                newRecord.JJGCalibrationMode = false;
                
                //构建标准器数据
                PressureCalibrationProfile profile = new PressureTransmitterCalibrationProfile();
                // The input range is set only when LRV, URV and unit are all present; otherwise
                // profile.Range keeps its default.
                if (u.InputSignalLRV != null && u.InputSignalURV != null && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    profile.Range = new PressureRange((double)u.InputSignalLRV, (double)u.InputSignalURV, Unit.GetUnit(u.InputSignalUnit));
                }

                profile.IsTapping = false;
                // Zero counts as a non-negative set point. Example: a CalPointsList of {-10, 0,
                // 50, 100} gives SetPointNumber 3, NegativeSetPointNumber 1, and four points
                // numbered 1 to 4 in list order.
                profile.SetPointNumber = task.CalPointsList.Where(t => t >= 0).Count();
                // 如果数据中存在负点，赋予相应的负点数。
                profile.NegativeSetPointNumber = task.CalPointsList.Where(t => t < 0).Count();
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Points keep the order of CalPointsList, are rounded to 7 decimals, and get
                // 1-based sequence numbers.
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[i], 7));
                    point.SequenceNumber = i + 1;
                    profile.Points.Add(point);
                }
                // Cycles is fixed at 1, matching the single cycle that the import loops below run.
                profile.Cycles = 1;

                (newRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = newRecord.UUTInfo.UUTType.SubUUTTypeList.Where((Func<UUTType, bool>)(t => (int)t.UUTTypeID == 10030010)).FirstOrDefault<UUTType>();
                // A state counts only when the task reports it as Executed. These flags decide
                // which readings are imported and which test data survive to calculation.
                bool isAsFoundUnit = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                bool isAsLeftUnit = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                // 定义向上和向下行程
                bool hasUp = false;
                // Stroke direction is read from the first entry of the as-found lists when
                // as-found ran, otherwise from the as-left lists, and the result applies to both
                // states. An empty list throws here, and the outer catch returns null.
                if (isAsFoundUnit)
                {
                    hasUp = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (isAsLeftUnit)
                {
                    hasUp = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }

                bool hasDown = false;
                if (isAsFoundUnit)
                {
                    hasDown = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (isAsLeftUnit)
                {
                    hasDown = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }

                // Example: up readings present and the first down entry empty gives
                // isIncreasingOnly true. Only up-stroke data are then stored, and the division
                // method stays OneWay.
                bool isIncreasingOnly = !hasUp || !hasDown;

                //压力变送器记录设置, 分辨力、变送器类型、输出信号类型、传输函数类型

                if (u.Resolution != null)
                {
                    (newRecord.UUTInfo as PressureTransmitterInfo).Resolution = (double)u.Resolution;
                }

                // The HART subtype is looked up by ID in the UUT type's own list and replaces the
                // default subtype set above. FirstOrDefault yields null if the list lacks it.
                if (u.UUTSubTypeID == 10030020) //HART变送器
                {
                    (newRecord.UUTInfo as PressureTransmitterInfo).TransmitterType = newRecord.UUTInfo.UUTType.SubUUTTypeList.Where((Func<UUTType, bool>)(t => (int)t.UUTTypeID == 10030020)).FirstOrDefault<UUTType>();
                    (newRecord.UUTInfo as PressureTransmitterInfo).HARTProcessItem = HART.LOOP;
                }
                else
                {
                    (newRecord.UUTInfo as PressureTransmitterInfo).OutputSignal = new Signal();
                    (newRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type = SignalType.ElectricSignal;

                    //输出信号量程

                    if (u.OutputSignalLRV != null)
                    {
                        (newRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.LRV = (double)u.OutputSignalLRV;
                    }

                    // Each output bound is copied only when present, so a missing LRV or URV keeps
                    // the new Signal's default.
                    if (u.OutputSignalURV != null)
                    {
                        (newRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.URV = (double)u.OutputSignalURV;
                    }

                    (newRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Unit = u.OutputSignalUnit;
                }

                (newRecord.UUTInfo as PressureTransmitterInfo).TransferFunction = TransferFunction.Linear;
                (newRecord.UUTInfo as PressureTransmitterInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

                // Both test data objects are built from the same UUTInfo and profile, using the
                // digital pressure gauge accuracy. The one for a state that did not execute is set
                // to null further down.
                newRecord.AsFoundData = new PressureTransmitter_TestData(newRecord.UUTInfo as PressureTransmitterInfo,
                                                                              profile as PressureCalibrationProfile,
                                                                              GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                newRecord.AsLeftData = new PressureTransmitter_TestData(newRecord.UUTInfo as PressureTransmitterInfo,
                                                                              profile as PressureCalibrationProfile,
                                                                              GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                // The temporary stroke lists are created again inside each import loop, so the
                // as-left pass never sees as-found entries.
                ObservableCollection<PressureTransmitterSetPointData> tmpUpProcess = new ObservableCollection<PressureTransmitterSetPointData>();
                ObservableCollection<PressureTransmitterSetPointData> tmpDownProcess = new ObservableCollection<PressureTransmitterSetPointData>();
                // Readings are imported only for ISO17025 profiles. Under any other StandardType,
                // the test data keep only what their constructors set up.
                if (newRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025
                    && isAsFoundUnit)
                {
                    // The cycle loop runs once, with cycle 0, so startPoint is 0 and i runs from 0
                    // to CalPoints - 1.
                    for (var cycle = 0; cycle < 1; cycle++)
                    {
                        tmpUpProcess = new ObservableCollection<PressureTransmitterSetPointData>();
                        tmpDownProcess = new ObservableCollection<PressureTransmitterSetPointData>();

                        // CalPoints must not exceed CalPointsList.Count or the length of any
                        // as-found standard or process list used below, because index reaches
                        // CalPoints - 1 in each. A shorter list throws, and the outer catch
                        // returns null.
                        var calPointCount = task.CalPoints;
                        var startPoint = cycle * calPointCount;
                        for (int i = startPoint; i < startPoint + calPointCount; i++)
                        {
                            CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                            calibrationPointInfo.SequenceNumber = i + 1;
                            calibrationPointInfo.Unit = task.UUTData.InputUnitName;
                            // The while loop wraps i into the range 0 to CalPoints - 1. With the
                            // single cycle, index equals i.
                            var index = i;
                            while (index >= task.CalPoints)
                                index -= task.CalPoints;
                            calibrationPointInfo.SetPoint = task.CalPointsList[index];
                            calibrationPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPointInfo.SetPoint, 7);

                            //有上行程数据
                            if (hasUp)
                            {
                                PressureTransmitterSetPointData upSPData = new PressureTransmitterSetPointData(newRecord.AsFoundData, calibrationPointInfo);
                                // Up entries are numbered 1 to n in rising order. Example: with
                                // CalPoints 5, i = 0 to 4 gives sequence numbers 1 to 5.
                                upSPData.SequenceNumber = (i % calPointCount + 1);
                                upSPData.CycleIndex = cycle + 1;
                                upSPData.CalibrationPoint = calibrationPointInfo;

                                //获取压力基准值
                                var val = double.NaN;
                                // Text that cannot be parsed becomes NaN instead of throwing, so a
                                // point with a blank reading is kept with NaN values.
                                upSPData.RefValue = DataConverter.ICStringToDouble(task.AsFoundUpStandardList[index], out val) ? val : double.NaN;

                                //被检过程值
                                upSPData.UUTValue = DataConverter.ICStringToDouble(task.AsFoundUpProcessList[index], out val) ? val : double.NaN;

                                //输出信号类型为电压类型，存储对应的EMFg过程值
                                if ((newRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    // For electric output, the reference pressure is converted
                                    // with PressureToEMF, and its text form is rounded to the test
                                    // data's ReferenceDecimalDigits.
                                    upSPData.RefEMF = (newRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(upSPData.RefValue);
                                    upSPData.RefEMFString = DecimalDigitsRound.Round(upSPData.RefEMF, upSPData.TestData.ReferenceDecimalDigits);
                                }
                                tmpUpProcess.Add(upSPData);
                            }
                            //添加向下行程给基准数据和被检数据，顺序颠倒
                            if (hasDown)
                            {
                                // The up and down entries for one point share the same
                                // CalibrationPointInfo object.
                                PressureTransmitterSetPointData downSPData = new PressureTransmitterSetPointData(newRecord.AsFoundData, calibrationPointInfo);
                                // Down entries count backwards from 2n. Example: with CalPoints 5,
                                // i = 0 gets 10 and i = 4 gets 6, so the highest point opens the
                                // down stroke.
                                downSPData.SequenceNumber = (2 * calPointCount - i % calPointCount);
                                downSPData.CycleIndex = cycle + 1;
                                downSPData.CalibrationPoint = calibrationPointInfo;

                                //获取压力基准值
                                var val = double.NaN;
                                downSPData.RefValue = DataConverter.ICStringToDouble(task.AsFoundDownStandardList[index], out val) ? val : double.NaN;

                                //被检过程值
                                downSPData.UUTValue = DataConverter.ICStringToDouble(task.AsFoundDownProcessList[index], out val) ? val : double.NaN;

                                //输出信号类型为电压类型，存储对应的EMFg过程值
                                if ((newRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    downSPData.RefEMF = (newRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(downSPData.RefValue);
                                    downSPData.RefEMFString = DecimalDigitsRound.Round(downSPData.RefEMF, downSPData.TestData.ReferenceDecimalDigits);
                                }
                                tmpDownProcess.Add(downSPData);
                            }
                        }

                        // OneWay is the starting method and is switched to Symmetric below only
                        // when both strokes exist.
                        newRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay; //非对称求差方式改为单向

                        //方式1， 先保存向上循环数据，再保存向下循环数据
                        for (int i = 0; i < tmpUpProcess.Count; i++)
                        {
                            //保存上行程数据
                            (newRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(tmpUpProcess[i]);
                        }

                        //如果是单向的话, 不添加向下行程的基准数据和被检数据
                        if (isIncreasingOnly == false)
                        {
                            // Example: with CalPoints 5, up entries 1 to 5 are added first. The
                            // down list is then walked from its end, adding 6 (the top point)
                            // through 10 (the bottom point), so SourcePressureData holds 1 to 10
                            // in stroke order.
                            newRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;    //对称求差方式 
                            //保存下行程数据
                            for (int i = tmpDownProcess.Count - 1; i > -1; i--)
                            {
                                (newRecord.AsFoundData as PressureTransmitter_TestData).SourcePressureData.Add(tmpDownProcess[i]);
                            }
                        }
                    }
                }






                // AsLeft数据
                if (newRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025
                    && isAsLeftUnit)
                {
                    // This repeats the as-found block, but entries attach to AsLeftData and
                    // readings come from the as-left lists, which must also hold at least
                    // CalPoints entries.
                    for (var cycle = 0; cycle < 1; cycle++)
                    {
                        tmpUpProcess = new ObservableCollection<PressureTransmitterSetPointData>();
                        tmpDownProcess = new ObservableCollection<PressureTransmitterSetPointData>();

                        var calPointCount = task.CalPoints;
                        var startPoint = cycle * calPointCount;
                        for (int i = startPoint; i < startPoint + calPointCount; i++)
                        {
                            CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo();
                            calibrationPointInfo.SequenceNumber = i + 1;
                            calibrationPointInfo.Unit = task.UUTData.InputUnitName;
                            var index = i;
                            while (index >= task.CalPoints)
                                index -= task.CalPoints;
                            calibrationPointInfo.SetPoint = task.CalPointsList[index];
                            calibrationPointInfo.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPointInfo.SetPoint, 7);

                            //有上行程数据
                            if (hasUp)
                            {
                                PressureTransmitterSetPointData upSPData = new PressureTransmitterSetPointData(newRecord.AsLeftData, calibrationPointInfo);
                                upSPData.SequenceNumber = (i % calPointCount + 1);
                                upSPData.CycleIndex = cycle + 1;
                                upSPData.CalibrationPoint = calibrationPointInfo;

                                //获取压力基准值
                                var val = double.NaN;
                                upSPData.RefValue = DataConverter.ICStringToDouble(task.AsLeftUpStandardList[index], out val) ? val : double.NaN;

                                //被检过程值
                                upSPData.UUTValue = DataConverter.ICStringToDouble(task.AsLeftUpProcessList[index], out val) ? val : double.NaN;

                                //输出信号类型为电压类型，存储对应的EMFg过程值
                                if ((newRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    upSPData.RefEMF = (newRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(upSPData.RefValue);
                                    upSPData.RefEMFString = DecimalDigitsRound.Round(upSPData.RefEMF, upSPData.TestData.ReferenceDecimalDigits);
                                }
                                tmpUpProcess.Add(upSPData);
                            }
                            //添加向下行程给基准数据和被检数据，顺序颠倒
                            if (hasDown)
                            {
                                PressureTransmitterSetPointData downSPData = new PressureTransmitterSetPointData(newRecord.AsLeftData, calibrationPointInfo);
                                downSPData.SequenceNumber = (2 * calPointCount - i % calPointCount);
                                downSPData.CycleIndex = cycle + 1;
                                downSPData.CalibrationPoint = calibrationPointInfo;

                                //获取压力基准值
                                var val = double.NaN;
                                downSPData.RefValue = DataConverter.ICStringToDouble(task.AsLeftDownStandardList[index], out val) ? val : double.NaN;

                                //被检过程值
                                downSPData.UUTValue = DataConverter.ICStringToDouble(task.AsLeftDownProcessList[index], out val) ? val : double.NaN;

                                //输出信号类型为电压类型，存储对应的EMFg过程值
                                if ((newRecord.UUTInfo as PressureTransmitterInfo).OutputSignal.Type == SignalType.ElectricSignal)
                                {
                                    downSPData.RefEMF = (newRecord.UUTInfo as PressureTransmitterInfo).PressureToEMF(downSPData.RefValue);
                                    downSPData.RefEMFString = DecimalDigitsRound.Round(downSPData.RefEMF, downSPData.TestData.ReferenceDecimalDigits);
                                }
                                tmpDownProcess.Add(downSPData);
                            }
                        }

                        newRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay; //非对称求差方式改为单向

                        //方式1， 先保存向上循环数据，再保存向下循环数据
                        for (int i = 0; i < tmpUpProcess.Count; i++)
                        {
                            //保存上行程数据
                            (newRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(tmpUpProcess[i]);
                        }

                        //如果是单向的话, 不添加向下行程的基准数据和被检数据
                        if (isIncreasingOnly == false)
                        {
                            newRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;    //对称求差方式 
                            //保存下行程数据
                            for (int i = tmpDownProcess.Count - 1; i > -1; i--)
                            {
                                (newRecord.AsLeftData as PressureTransmitter_TestData).SourcePressureData.Add(tmpDownProcess[i]);
                            }
                        }
                    }
                }


                // A state the calibrator did not execute is dropped, so it is neither calculated
                // nor stored.
                if (!isAsLeftUnit)
                {
                    newRecord.AsLeftData = null;
                }

                if (!isAsFoundUnit)
                {
                    newRecord.AsFoundData = null;
                }

                // Calculation failures are only logged, so the record is still returned, possibly
                // without a CalibrationResult.
                try
                {
                    if (newRecord.AsFoundData != null)
                    {
                        newRecord.AsFoundData.UUTInfo = newRecord.UUTInfo;
                        // UUTInfo is assigned again before Calculate, so the calculation uses all
                        // the UUT settings made above.
                        newRecord.AsFoundData.Calculate();

                        newRecord.CalibrationInfo.CalibrationResult = newRecord.AsFoundData.TestResult;
                    }

                    if (newRecord.AsLeftData != null)
                    {
                        newRecord.AsLeftData.UUTInfo = newRecord.UUTInfo;
                        newRecord.AsLeftData.Calculate();

                        // As-left is calculated second, so when both states exist its TestResult
                        // replaces the as-found one as the record's result.
                        newRecord.CalibrationInfo.CalibrationResult = newRecord.AsLeftData.TestResult;
                    }

                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                #endregion

                return newRecord;
            }
            catch (Exception exception)
            {
                // The failure message is queued through DispatcherBeginInvoke and names the task
                // together with a localized import-failure text.
                DispatcherBeginInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                                            string.Format("{0} {1}",
                                                          task.TaskName,
                                                          LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                }));
                Cal2Logger.Instance.Exception(exception);
                // Null tells the caller that this task produced no record.
                return null;
            }
        }
        #endregion
    }
}
