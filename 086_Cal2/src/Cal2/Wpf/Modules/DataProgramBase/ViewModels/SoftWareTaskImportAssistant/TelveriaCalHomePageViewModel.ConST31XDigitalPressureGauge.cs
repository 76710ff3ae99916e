/*
 * Converts one imported IXVOTRA calibration task for a digital pressure gauge, together with its
 * UUT, into a CalibrationRecord, or returns null after showing a message and logging when any step
 * throws. The method first fills the UUT accuracy, environment, verifier, lab, record number,
 * interval and due date. It then loads the default UUT profile for the gauge type, with its
 * calibration items and industry norms. It builds a pressure profile from the task's set points,
 * creates As-Found and As-Left test data on it, and finds or creates the reference lab device by
 * serial number. For ISO17025 profiles it turns each executed stage's up and down readings into
 * set-point data, drops stages that were not executed, and runs Calculate so the record carries a
 * result.
 */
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
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.SoftWareTaskImportAssistant
{
    public partial class TelveriaCalHomePageViewModel : Cal2.Wpf.ModuleBase.EmbedTools.EmbedToolViewModel
    {
        /// <summary>
        /// ConST31X 压力表计量数据转换
        /// </summary>
        /// <param name="task"></param>
        private Cal2.DomainModel.Calibration.CalibrationRecord ConvertConST31XDigitalPressureGaugeTaskData(Telveria.FW.Machine.IXVOTRA.IXVOTRACalTask task, Cal2.DomainModel.UUT u)
        {
            // Everything below runs inside this try, so any exception ends the import with a
            // message and a null return instead of a partial record. That includes a missing list
            // entry, a null nullable value or a failing DAO call.
            try
            {
                #region 导入数据基础信息
                var record = new Cal2.DomainModel.Calibration.CalibrationRecord();

                // The UUT info is created as DigitalPressureGaugeInfo, so the cast on the next
                // line yields that object and not null; both test data constructors below also
                // cast it to this type.
                record.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.DigitalPressureGaugeInfo(u);

                #region 导入精度要求信息
                Cal2.DomainModel.Calibration.UUTInfo.DigitalPressureGaugeInfo pressureGaugeInfo = record.UUTInfo as DigitalPressureGaugeInfo;
                pressureGaugeInfo.Accuracy = new Cal2.MetrologyBase.PressureAccuracy();

                // Full-span tolerance takes a single percentage from ToleranceSpan, which must
                // then have a value or the outer catch ends the import. Every other tolerance type
                // is stored as Custom with the UUT's segment accuracy. AccuracyStr is refreshed
                // from the accuracy object in both branches, so the text matches the settings just
                // made.
                if (u.SelectedToleranceType == Cal2.MetrologyBase.AccuracyType.FullSpan)
                {
                    pressureGaugeInfo.Accuracy.Type = Cal2.MetrologyBase.AccuracyType.FullSpan;
                    pressureGaugeInfo.Accuracy.FSPercent = (double)u.ToleranceSpan.Value;
                    pressureGaugeInfo.AccuracyStr = pressureGaugeInfo.Accuracy.ToString();
                }
                else
                {
                    pressureGaugeInfo.Accuracy.Type = Cal2.MetrologyBase.AccuracyType.Custom;
                    pressureGaugeInfo.Accuracy.SegmentAccuracy = u.SegmentAccuracy;
                    pressureGaugeInfo.AccuracyStr = pressureGaugeInfo.Accuracy.ToString();
                }
                #endregion

                // Marks the record's data source as Calibrator, since the values come from the
                // imported task.
                record.DataSource = Cal2.DomainModel.Calibration.CalRecordDataSource.Calibrator;

                record.CalibrationInfo = new Cal2.DomainModel.Calibration.CalibrationInfo();
                // SetDatetimeValueValid chooses the calibration date from the task's As-Found and
                // As-Left dates. This date is also the start point of the due date computed below.
                record.CalibrationInfo.CalibrationDate = SetDatetimeValueValid(task.CalDateAsFound, task.CalDateAsLeft);
                // Temperature and humidity come from the task as text. The temperature unit comes
                // from the default ambient temperature, and the atmosphere value and unit come
                // from global settings, not from the task.
                record.CalibrationInfo.Temperature = task.TemperatureValue.ToString();
                record.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
                record.CalibrationInfo.Humidity = task.Humidity.ToString();
                record.CalibrationInfo.Atmosphere = Cal2.DataAccess.GlobalDAO.GetAtmosphereValue();
                record.CalibrationInfo.AtmosphereUnit = Cal2.DataAccess.GlobalDAO.GetAtmosphereUnit();

                //捆绑当前登陆系统用户作为执行者
                record.CalibrationInfo.Verifier = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.UserName;

                //获取默认实验室
                Cal2.DomainModel.CalibrationLabInfo labInfo = Cal2.DataAccess.DataClass.LaboratoryDAO.GetDefaultLaboratoryByVerifier(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.NewUserID);
                // The lab is the default lab of the logged-in user, looked up by that user's ID.
                record.CalibrationInfo.LabInfo = labInfo;

                // SetRecordNo fills the record number from the task and runs after CalibrationInfo
                // has been created.
                SetRecordNo(record, task);

                record.CalibrationInfo.CalIntervalValue = u.CalInterval;
                record.CalibrationInfo.CalIntervalDateType = u.CalIntervalDateType;

                // The list of interval types is attached so the record carries the available
                // choices alongside the selected CalIntervalDateType.
                record.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The due date is set only when the UUT has a calibration interval.
                if (record.CalibrationInfo.CalIntervalValue.HasValue)
                    record.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(record.CalibrationInfo.CalibrationDate, record.CalibrationInfo.CalIntervalValue.Value,
                        record.CalibrationInfo.CalIntervalDateTypeObject);

                // The UUT profile is the default one for the gauge's UUT type. Its StandardType
                // later decides whether any readings are imported at all.
                record.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(record.UUTInfo.UUTType);


                // Both calls take a one-element collection holding this profile and run before
                // CalibrationItemList is read below, so the copied item list reflects whatever
                // they set on the profile.
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { record.UUTConfiguration });

                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { record.UUTConfiguration }, null);

                //记录标准成套信息
                record.CalibrationInfo.CalibrationItemConfig = record.UUTConfiguration.CalibrationItemList;

                // When there is at least one norm, the first becomes the record's norm code and
                // name, and every norm is copied into a serializable list. When there is none,
                // these fields stay unset.
                if (record.UUTConfiguration.IndustryNorms != null && record.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    record.CalibrationInfo.IndustryNormCode = record.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    record.CalibrationInfo.IndustryNormName = record.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    record.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (Cal2.DomainModel.TestConfiguration.IndustryNorm norm in record.UUTConfiguration.IndustryNorms)
                    {
                        SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(norm);
                        record.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                    }
                }
                // The record is fixed to the Calibration business type with JJG mode turned off.
                record.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
                record.JJGCalibrationMode = false;
                #endregion

                var pressureProfile = new Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile();
                // The range is set only when both range values and a unit are present; otherwise
                // Range is not assigned here.
                if (u.InputSignalLRV.HasValue && u.InputSignalURV.HasValue && !string.IsNullOrEmpty(u.InputSignalUnit))
                {
                    pressureProfile.Range = new Cal2.MetrologyBase.PressureRange(
                        (double)u.InputSignalLRV.Value, (double)u.InputSignalURV.Value, Cal2.MetrologyBase.Unit.GetUnit(u.InputSignalUnit));
                }
                #region 控制方法检测点输入
                pressureProfile.IsTapping = false;
                // Set points are split by sign. For example, points -10, 0, 50, 100 give
                // SetPointNumber 3 and NegativeSetPointNumber 1, since zero is counted with the
                // non-negative points.
                pressureProfile.SetPointNumber = task.CalPointsList.Where(t => t >= 0).Count(); //压力表检定的检定点需要输入正值数量
                pressureProfile.NegativeSetPointNumber = task.CalPointsList.Where(t => t < 0).Count(); //压力表检定的检定点需要输入负值数量
                pressureProfile.Points = new ObservableCollection<CalibrationPointInfo>();

                // Each point is rounded to 7 decimal digits and numbered from 1 in list order, so
                // the profile keeps the task's point order.
                for (int i = 0; i < task.CalPointsList.Count; i++)
                {
                    CalibrationPointInfo info = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(task.CalPointsList[i], 7));
                    info.SequenceNumber = i + 1;
                    pressureProfile.Points.Add(info);
                }
                // One cycle matches the single pass of the cycle loops below.
                pressureProfile.Cycles = 1;
                #endregion

                #region 测试数据
                // As-Found and As-Left test data are both built from the same UUT info and
                // pressure profile, using the global digital pressure gauge accuracy setting.
                // Either one may be set to null later if its stage was not executed.
                record.AsFoundData = new Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData(record.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.DigitalPressureGaugeInfo, pressureProfile, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                record.AsLeftData = new Cal2.DomainModel.Calibration.TestData.DigitalPressureGauge_TestData(record.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.DigitalPressureGaugeInfo, pressureProfile, Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                #region 创建标准设备
                // The reference device is looked up by the serial number in the task's reference
                // data. When none exists, a new lab device is created with a fixed system device
                // ID and a 12-month interval. Its name, model and manufacturer are taken from that
                // configurable device when it is found.
                LabDevice labDevice = LabDeviceDAO.GetLabDeviceByDeviceNo(task.ReferData.SerialNumber);
                try
                {
                    if (labDevice == null)
                    {
                        // Names start empty, and deviceModel copies deviceName's empty value, so
                        // any field the configurable device lacks stays empty.
                        string manufacturer = "";
                        string deviceName = "";
                        string deviceModel = deviceName;
                        ConfigurableDevice configurableDevice = DeviceDAO.GetSpecifyDevice("CDFEA4C0B867400D9E106D8011AB2123");
                        if (configurableDevice != null)
                        {
                            if (!string.IsNullOrEmpty(configurableDevice.DeviceName)) deviceName = configurableDevice.DeviceName;
                            if (!string.IsNullOrEmpty(configurableDevice.DeviceModel)) deviceModel = configurableDevice.DeviceModel;
                            if (!string.IsNullOrEmpty(configurableDevice.Manufacturer)) manufacturer = configurableDevice.Manufacturer;
                        }
                        // The operator comes from the application object's LoginUser, read through
                        // the IApp interface.
                        IApp app = Application.Current as IApp;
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
                            Model = deviceModel,
                            TechnicalSpecification = "",
                            NewCategoryID = "1",
                            Remark = "",
                            Operator = app.LoginUser
                        };
                        // labDevice is assigned before Save is called. If saving throws, the catch
                        // below still leaves the new device in labDevice, and it is attached to
                        // the record.
                        LabDeviceDAO.Save(labDevice);
                    }
                }
                catch
                {
                }

                // The device list is created only when a device is available; otherwise
                // CalibrationDeviceList is left unchanged.
                if (labDevice != null)
                {
                    record.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();
                    record.CalibrationInfo.CalibrationDeviceList.Add(labDevice);
                }
                #endregion
                #endregion

                #region 校准数据导入

                //是否记录了As-Found环节数据
                bool hasAsFoundData = task.IsCalibratedAsFound == TaskExecuteState.Executed;
                //是否记录了As-Left环节数据
                bool hasAsLeftData = task.IsCalibratedAsLeft == TaskExecuteState.Executed;

                //是否包含升数据
                bool hasUpData = false;
                // Whether up readings exist is judged only from the first entry of the As-Found up
                // process list, or of the As-Left list when As-Found was not executed. An empty
                // list throws and ends the import through the outer catch.
                if (hasAsFoundData)
                {
                    hasUpData = !string.IsNullOrEmpty(task.AsFoundUpProcessList[0]);
                }
                else if (hasAsLeftData)
                {
                    hasUpData = !string.IsNullOrEmpty(task.AsLeftUpProcessList[0]);
                }


                //是否包含降数据
                bool hasDownData = false;
                // Down readings are judged the same way, from the first entry of the matching down
                // process list.
                if (hasAsFoundData)
                {
                    hasDownData = !string.IsNullOrEmpty(task.AsFoundDownProcessList[0]);
                }
                else if (hasAsLeftData)
                {
                    hasDownData = !string.IsNullOrEmpty(task.AsLeftDownProcessList[0]);
                }

                //是否只有升数据，即是非升降压数据
                bool onlyUpOrDownData = !hasUpData || !hasDownData;

                // Readings are imported only for ISO17025 profiles with an executed As-Found
                // stage. For other standard types, this block adds no source points.
                if (record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && hasAsFoundData)
                {
                    // This runs exactly one cycle (cycleIndex is always 0), so index runs 0..CalPoints-1
                    // and originalIndex always equals index.
                    for (int cycleIndex = 0; cycleIndex < 1; cycleIndex++)
                    {
                        // Ascending points collect in the first list and descending points in the
                        // _Sup list, which is appended in reverse after the loop.
                        ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> asFoundSourcePressureDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                        ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> asFoundSourcePressureDataList_Sup = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();

                        // The loop runs over task.CalPoints entries. CalPointsList and each up and
                        // down standard and process list that is read must hold at least that many
                        // entries, or the outer catch ends the import.
                        var cycleCal = task.CalPoints;
                        for (int index = cycleIndex * cycleCal; index < cycleIndex * cycleCal + cycleCal; index++)
                        {
                            //检定点信息
                            CalibrationPointInfo calPoint = new CalibrationPointInfo();
                            calPoint.SequenceNumber = index + 1;
                            // Each point's unit is the task's input unit name, set independently
                            // of the profile range built earlier.
                            calPoint.Unit = task.UUTData.InputUnitName;

                            var originalIndex = index;
                            while (originalIndex >= task.CalPoints)
                            {
                                originalIndex -= task.CalPoints;
                            }
                            // The set point is read from the task and rounded to 7 decimal digits,
                            // the same rounding used for the profile's points.
                            calPoint.SetPoint = task.CalPointsList[originalIndex];
                            calPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calPoint.SetPoint, 7);

                            if (hasUpData)
                            {
                                Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData ascSetPointData = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(record.AsFoundData, calPoint);
                                // Ascending points are numbered 1 to CalPoints in list order.
                                ascSetPointData.SequenceNumber = index % cycleCal + 1;
                                ascSetPointData.CycleIndex = cycleIndex + 1;
                                ascSetPointData.CalibrationPoint = calPoint;

                                double ascValue = double.NaN;
                                // A reading that ICStringToDouble cannot parse is stored as NaN;
                                // this applies to both the reference value and the UUT value.
                                if (DataConverter.ICStringToDouble(task.AsFoundUpStandardList[originalIndex], out ascValue)) ascSetPointData.RefValue = ascValue; else ascSetPointData.RefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsFoundUpProcessList[originalIndex], out ascValue)) ascSetPointData.UUTValue = ascValue; else ascSetPointData.UUTValue = double.NaN;

                                asFoundSourcePressureDataList.Add(ascSetPointData);
                            }

                            if (hasDownData)
                            {
                                Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData descSetPointData = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(record.AsFoundData, calPoint);
                                // Descending points count back from 2 × CalPoints. With 5 points,
                                // index 0 gets 10 and index 4 gets 6, so after the reversed append
                                // the full sequence runs 1 to 10, going up and then back down.
                                descSetPointData.SequenceNumber = 2 * cycleCal - (index % cycleCal);
                                descSetPointData.CycleIndex = cycleIndex + 1;
                                descSetPointData.CalibrationPoint = calPoint;

                                double descValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsFoundDownStandardList[originalIndex], out descValue)) descSetPointData.RefValue = descValue; else descSetPointData.RefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsFoundDownProcessList[originalIndex], out descValue)) descSetPointData.UUTValue = descValue; else descSetPointData.UUTValue = double.NaN;

                                asFoundSourcePressureDataList_Sup.Add(descSetPointData);
                            }
                        }

                        // The division method starts as OneWay with only the ascending points
                        // added. It becomes Symmetric, with the descending points appended, only
                        // when both up and down data exist.
                        record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (var acyIndex = 0; acyIndex < asFoundSourcePressureDataList.Count; acyIndex++)
                        {
                            (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(asFoundSourcePressureDataList[acyIndex]);
                        }

                        if (!onlyUpOrDownData)
                        {
                            record.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            // Iterating from the end first appends the point numbered CalPoints +
                            // 1, so it directly follows the last ascending point.
                            for (int descIndex = asFoundSourcePressureDataList_Sup.Count - 1; descIndex > -1; descIndex--)
                            {
                                (record.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(asFoundSourcePressureDataList_Sup[descIndex]);
                            }
                        }
                    }
                }

                // The As-Left block works like the As-Found block, reading the As-Left lists and
                // attaching its points to AsLeftData.
                if (record.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && hasAsLeftData)
                {
                    for (int cycleIndex = 0; cycleIndex < 1; cycleIndex++)
                    {
                        ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> asLeftSourcePressureDataList = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();
                        ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> asLeftSourcePressureDataList_Sup = new ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData>();

                        var cycleCal = task.CalPoints;
                        for (int index = cycleIndex * cycleCal; index < cycleIndex * cycleCal + cycleCal; index++)
                        {
                            //检定点信息
                            CalibrationPointInfo calPoint = new CalibrationPointInfo();
                            calPoint.SequenceNumber = index + 1;
                            calPoint.Unit = task.UUTData.InputUnitName;

                            var originalIndex = index;
                            while (originalIndex >= task.CalPoints)
                            {
                                originalIndex -= task.CalPoints;
                            }
                            calPoint.SetPoint = task.CalPointsList[originalIndex];
                            calPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calPoint.SetPoint, 7);

                            if (hasUpData)
                            {
                                Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData ascSetPointData = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(record.AsLeftData, calPoint);
                                ascSetPointData.SequenceNumber = index % cycleCal + 1;
                                ascSetPointData.CycleIndex = cycleIndex + 1;
                                ascSetPointData.CalibrationPoint = calPoint;

                                double ascValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftUpStandardList[originalIndex], out ascValue)) ascSetPointData.RefValue = ascValue; else ascSetPointData.RefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftUpProcessList[originalIndex], out ascValue)) ascSetPointData.UUTValue = ascValue; else ascSetPointData.UUTValue = double.NaN;

                                asLeftSourcePressureDataList.Add(ascSetPointData);
                            }

                            if (hasDownData)
                            {
                                Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData descSetPointData = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData(record.AsLeftData, calPoint);
                                // The numbering matches As-Found: with 4 points, the descending
                                // entries are 8, 7, 6, 5 by index and end up appended as 5 to 8.
                                descSetPointData.SequenceNumber = 2 * cycleCal - (index % cycleCal);
                                descSetPointData.CycleIndex = cycleIndex + 1;
                                descSetPointData.CalibrationPoint = calPoint;

                                double descValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftDownStandardList[originalIndex], out descValue)) descSetPointData.RefValue = descValue; else descSetPointData.RefValue = double.NaN;
                                if (DataConverter.ICStringToDouble(task.AsLeftDownProcessList[originalIndex], out descValue)) descSetPointData.UUTValue = descValue; else descSetPointData.UUTValue = double.NaN;

                                asLeftSourcePressureDataList_Sup.Add(descSetPointData);
                            }
                        }

                        record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (var acyIndex = 0; acyIndex < asLeftSourcePressureDataList.Count; acyIndex++)
                        {
                            (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(asLeftSourcePressureDataList[acyIndex]);
                        }

                        if (!onlyUpOrDownData)
                        {
                            record.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int descIndex = asLeftSourcePressureDataList_Sup.Count - 1; descIndex > -1; descIndex--)
                            {
                                (record.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(asLeftSourcePressureDataList_Sup[descIndex]);
                            }
                        }
                    }
                }

                //是否只记录了asleft单次数据
                if (!hasAsLeftData)
                {
                    // A stage that was not executed is dropped entirely, so callers must expect
                    // AsLeftData or AsFoundData to be null. Both are null when neither stage ran.
                    record.AsLeftData = null;
                }
                //是否只记录了asfound单次数据
                if (!hasAsFoundData)
                {
                    record.AsFoundData = null;
                }
                #endregion

                #region 计算测量数据及结果
                // Calculation errors are logged but do not fail the import, so the record is still
                // returned, possibly without a result.
                try
                {
                    if (record.AsFoundData != null)
                    {
                        // UUTInfo is assigned to the test data again before Calculate, so the
                        // calculation uses the record's UUT info.
                        record.AsFoundData.UUTInfo = record.UUTInfo;

                        record.AsFoundData.Calculate();

                        record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                    }
                    if (record.AsLeftData != null)
                    {
                        record.AsLeftData.UUTInfo = record.UUTInfo;
                        record.AsLeftData.Calculate();

                        // When both stages exist, the As-Left result overwrites the As-Found
                        // result, so the record's result reflects As-Left.
                        record.CalibrationInfo.CalibrationResult = record.AsLeftData.TestResult;
                    }
                }
                catch (Exception e)
                {
                    Cal2Logger.Instance.Exception(e);
                }
                #endregion

                // The record is returned even when device creation or calculation failed inside
                // their own catches.
                return record;
            }
            #region 失败
            catch (Exception ex)
            {
                // The message box, which names the task, is queued through DispatcherBeginInvoke
                // to run on the dispatcher, and the exception is logged. The null return tells the
                // caller this task was not converted.
                DispatcherBeginInvoke(new Action(() =>
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            task.TaskName + " " + LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG"));
                }));
                Cal2Logger.Instance.Exception(ex);

                return null;
            }
            #endregion
        }
    }
}
