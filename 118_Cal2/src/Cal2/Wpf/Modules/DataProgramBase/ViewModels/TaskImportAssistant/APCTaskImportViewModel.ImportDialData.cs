/*
 * Turns one scanned APC task into a saved calibration record for a pressure gauge. The gauge kind
 * is dial when the task's range error value is at least 1 or ACalProductInfo.Company equals the
 * ConstIndustry value tested, and precision otherwise. It then fills the gauge details, default
 * profile, accuracy, record number, due date, norms and business type, and builds a calibration
 * profile from the task's set points. Raw readings become paired upstroke and downstroke set-point
 * rows per cycle, loaded into the as-found and as-left test data, which are then pruned by task
 * status, calibration mode and standard type. The remaining data sets are calculated, the record
 * is saved, and its record number is appended to the caller's running text; other failures show a
 * localized message naming the task.
 */
using Cal2.Util;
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
using Cal2.UserPlugin;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Common.Data.Interface;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class APCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region [functions]

        /// <summary>
        /// Builds and saves one record per call. recordNos is passed by ref, so each successful
        /// import appends its bracketed record number to the same running text, and a failed import
        /// leaves it unchanged. calibrationRecord is a value parameter: the object it points to is
        /// filled in place, but if device matching returns a different object, the caller still
        /// holds the original reference.
        /// </summary>
        public void ImportDialData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {
                // These two lists are recreated for every cycle below. items collects the upstroke
                // rows and itemsTemp the matching downstroke rows before both are appended to the
                // test data.
                ObservableCollection<SetPointData.DialPressureGaugeSetPointData> items = new ObservableCollection<SetPointData.DialPressureGaugeSetPointData>();
                ObservableCollection<SetPointData.DialPressureGaugeSetPointData> itemsTemp = new ObservableCollection<SetPointData.DialPressureGaugeSetPointData>();
                // Selects the gauge kind. RangeErrorValue - 1 >= 0 means a range error of at least
                // 1: 1.6 gives 0.6 and takes the dial branch, while 0.25 gives -0.75 and takes the
                // precision branch unless the company check matches. The same test is repeated
                // when readings are appended, so both places must stay in step with the test data
                // type created here.
                if (scanedTask.TaskData.RangeErrorValue-1>=0|| ACalProductInfo.Company==ConstIndustry.MELNETOR)
                {
                    #region 新建任务
                    // A new info object replaces whatever UUTInfo the record held, so nothing from
                    // an earlier gauge description carries into the fields set below.
                    calibrationRecord.UUTInfo = new DialPressureGaugeInfo();
                    // FirstOrDefault returns null when uutTypeList has no dial gauge type. The
                    // name lookup two lines down then throws, and the outer catch reports the task
                    // as failed.
                    calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeID.DialPressureGauge).FirstOrDefault();
                    calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(Selbera.Comm.Devices.HPC.UUTClassificationID.PressureGauge);
                    calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                    // With IsNotMatchUUT set, the task name is used directly as the factory
                    // number. Otherwise GetUUTDetailInfo looks up a device by that name, and its
                    // returned record replaces the local reference that every later step fills and
                    // saves. The casts that follow expect that record's UUTInfo to still be a
                    // DialPressureGaugeInfo.
                    if (IsNotMatchUUT)
                    { 
                        calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                    }
                    else
                    { 
                        //匹配设备
                        calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName);
                    }

                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                    //表头类型
                    switch (scanedTask.TaskData.PressureType) {
                        // Maps the task's pressure type to the sensor letter. Any other pressure
                        // type leaves SensorType as the new info object holds it.
                        case PressureType.Absolute:
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.A;
                            break;
                        case PressureType.Differetial:
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.D;
                            break;
                        case PressureType.Gauge:
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.G;
                            break;
                        default:
                            break;
                    }

                    //测试任务
                    calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                    // The default profile's calibration items are initialized and their stored
                    // settings loaded first. Only then is the profile's item list taken as the
                    // record's CalibrationItemConfig.
                    CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                    GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // Under JJG, the TappedChanges item is switched on or off from the task's
                        // IsTapped flag. Other standards keep the loaded setting.
                        if (scanedTask.TaskData.IsTapped)
                        {
                            // All is used only to visit items. The lambda sets SelectedStatus and
                            // returns true, so enumeration never stops early and every item coded
                            // TappedChanges is updated.
                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.
                                Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        }
                        else
                        {
                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.
                                Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        }
                    }
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    // JJG records express accuracy as a verification level and all others as a
                    // percentage of full span. Either way, FSPercent is the task's range error
                    // value rounded to 7 decimal places.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                    else
                        (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();
//自定义精度
                    try
                    {
                        // First throws when no entry of the dial gauge's configured AccuracyList
                        // lies within 0.00001 of the new FSPercent. In that case the catch below
                        // treats the value as a custom accuracy.
                        Double mustHave = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                    }
                    catch
                    { 
                        // Adds the unmatched accuracy to the in-memory custom list, then writes
                        // the whole list to the CalSettings store.
                        Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);
                        SystemSetDAO sysDao = new SystemSetDAO("", "CalSettings");
                        // The full custom list is stored as one string, joined with ':' through
                        // JoinWithIC, under the DialPressureGauge key; Save then writes the
                        // change.
                        sysDao.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", Cal2.Util.DataConverter.JoinWithIC(Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.AsEnumerable().ToArray(), ":"));
                        sysDao.Save();
                    }
//记录号
                    if (!Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
                    {
                        // Without the record-number plugin, the next serial number for this
                        // classification and type comes from SerialNumberDAO. If none is returned,
                        // the global prefix is joined with the task name instead: prefix "R" and
                        // task "T01" give "RT01".
                        SerialNumber serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                        if (serialNumber != null)
                            calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + serialNumber.CurrentSerialNumberString;
                        else 
                            calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;
                    }
                    else
                    {
                        // With the plugin enabled, the plugin alone supplies the record number and
                        // the global prefix is not added here.
                        calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                    }
//有效期
                    calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;
                    calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                    // The due date is derived from the calibration date plus the dial gauge's
                    // configured interval value and date type. CalIntervalValue.Value throws when
                    // no interval is configured, and the outer catch then reports the import as
                    // failed.
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
//基准依据
                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                    {
                        // The first configured norm becomes the record's named basis, and every
                        // norm is copied into serializable form. With a null or empty norm list,
                        // these fields are left untouched.
                        calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                        calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                        calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                        foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                        {
                            SerializableIndustryNorm sin = new SerializableIndustryNorm(item);
                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(sin);
                        }
                    }
//业务类型
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // JJG records are verifications, and JJGCalibrationMode follows the global
                        // calibration mode. Every other standard gives a calibration with
                        // JJGCalibrationMode always true.
                        calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        if (GlobalParam.Instance.IsCalibrationMode) {
                            calibrationRecord.JJGCalibrationMode = true;
                        } else {
                            calibrationRecord.JJGCalibrationMode = false;
                        }
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                        calibrationRecord.JJGCalibrationMode = true;
                    }
//校准点构建
                    PressureCalibrationProfile profile = new PressureCalibrationProfile();
                    // The profile carries the gauge range, the tapping flag and the task's set
                    // points in task order. The same profile object is handed to both test data
                    // constructors below.
                    profile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                    profile.IsTapping = scanedTask.TaskData.IsTapped;
                    // Zero counts with the non-negative points. For set points 0, 0.4, 0.8 and
                    // -0.2, SetPointNumber is 3 and NegativeSetPointNumber is 1.
                    profile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                    profile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                    profile.Points = new ObservableCollection<CalibrationPointInfo>();
                    for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                    {
                        // Each set point is rounded to 7 decimal places and numbered from 1 in
                        // list order, regardless of sign.
                        CalibrationPointInfo cpi = new CalibrationPointInfo(scanedTask.TaskData.CalibrationPointValue[i].RoundDouble45(7));
                        cpi.SequenceNumber = i + 1;
                        profile.Points.Add(cpi);
                    }
//循环次数
                    switch (scanedTask.TaskData.Status)
                    {
                        // Cycles follow the data set the task reports: as-found cycles for
                        // AsFound, and as-left cycles for AsLeft and NoData. Any other status
                        // leaves the profile's own value.
                        case TestDataType.AsFound:
                            profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                            break;
                        case TestDataType.AsLeft:
                        case TestDataType.NoData:
                            profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                            break;
                        default:
                            break;
                    }
//测试数据、校准数据、校准结果
                    calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo,
                           profile,
                           (AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy);
                    // As-found and as-left data are both created from the same profile and
                    // accuracy grades. The reading blocks and the status switch further down
                    // decide which of them is filled, kept or discarded.
                    calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo,
                           profile,
                           (AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy);
                    #endregion
                }
                else {
                    #region 新建任务
                    // Precision branch, taken when the range error value is below 1 and the
                    // company check fails. It mirrors the dial branch step by step but uses
                    // PrecisionPressureGaugeInfo, the precision gauge settings and
                    // PrecisePressureGauge_TestData.
                    calibrationRecord.UUTInfo = new PrecisionPressureGaugeInfo();
                    // As in the dial branch, a missing precision gauge type yields null here, and
                    // the name lookup below throws into the outer catch.
                    calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeID.PrecisionPressureGauge).FirstOrDefault();
                    calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(Selbera.Comm.Devices.HPC.UUTClassificationID.PressureGauge);
                    calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                    // Matching by task name may replace the local record here too. The precision
                    // casts below expect its UUTInfo to be a PrecisionPressureGaugeInfo.
                    if (IsNotMatchUUT)
                    {
                        calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                    }
                    else
                    {
                        //匹配设备
                        calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskData.TaskName);
                    }

                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                    //表头类型
                    switch (scanedTask.TaskData.PressureType) {
                        case PressureType.Absolute:
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.A;
                            break;
                        case PressureType.Differetial:
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.D;
                            break;
                        case PressureType.Gauge:
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.G;
                            break;
                        default:
                            break;
                    }
                    //测试任务
                    calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                    CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                    GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // The TappedChanges item is toggled under JJG exactly as for dial gauges.
                        if (scanedTask.TaskData.IsTapped)
                        {
                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.
                                Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        }
                        else
                        {
                            calibrationRecord.CalibrationInfo.CalibrationItemConfig.
                                Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                        }
                    }
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                    else
                        (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();
                    //自定义精度
                    try
                    {
                        // Same tolerance lookup as the dial branch, checked against the precision
                        // gauge's AccuracyList. A miss adds the value to the precision custom list
                        // and saves it under the PrecisionPressureGauge key.
                        Double mustHave = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                    }
                    catch
                    {
                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                        SystemSetDAO sysDao = new SystemSetDAO("", "CalSettings");
                        sysDao.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", Cal2.Util.DataConverter.JoinWithIC(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.AsEnumerable().ToArray(), ":"));
                        sysDao.Save();
                    }

                    //记录号
                    if (!Cal2.UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
                    {
                        // Record number rules match the dial branch. The serial number is looked
                        // up with the precision gauge's own classification and type IDs.
                        SerialNumber serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                        if (serialNumber != null)
                            calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + serialNumber.CurrentSerialNumberString;
                        else
                            calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                    }
                    //有效期
                    calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalValue;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalDateTypeID;
                    calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                    // Uses the precision gauge's interval; a missing interval value throws here
                    // just as in the dial branch.
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                    //基准依据
                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                    {
                        calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                        calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                        calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                        foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                        {
                            SerializableIndustryNorm sin = new SerializableIndustryNorm(item);
                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(sin);
                        }
                    }
                    //业务类型
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        if (GlobalParam.Instance.IsCalibrationMode)
                        {
                            calibrationRecord.JJGCalibrationMode = true;
                        }
                        else
                        {
                            calibrationRecord.JJGCalibrationMode = false;
                        }
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                        calibrationRecord.JJGCalibrationMode = true;
                    }
                    //校准点构建
                    PressureCalibrationProfile profile = new PressureCalibrationProfile();
                    profile.Range = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                    profile.IsTapping = scanedTask.TaskData.IsTapped;
                    // Positive and negative counts are computed as in the dial branch, with zero
                    // counted as positive.
                    profile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                    profile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                    profile.Points = new ObservableCollection<CalibrationPointInfo>();
                    for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                    {
                        CalibrationPointInfo cpi = new CalibrationPointInfo(scanedTask.TaskData.CalibrationPointValue[i].RoundDouble45(7));
                        cpi.SequenceNumber = i + 1;
                        profile.Points.Add(cpi);
                    }

                    //循环次数
                    switch (scanedTask.TaskData.Status)
                    {
                        case TestDataType.AsFound:
                            profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                            break;
                        case TestDataType.AsLeft:
                        case TestDataType.NoData:
                            profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                            break;
                        default:
                            break;
                    }
                    //测试数据、校准数据、校准结果
                    calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo),
                           profile,
                           GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                    // Unlike the dial branch, the accuracy settings are passed without a cast to
                    // AccuracyGradesSetting.
                    calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo),
                           profile,
                           GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                    #endregion
                }
                // Resets both lists. Each reading block below recreates them again at the start of
                // every cycle.
                items = new ObservableCollection<SetPointData.DialPressureGaugeSetPointData>();
                itemsTemp = new ObservableCollection<SetPointData.DialPressureGaugeSetPointData>();
                // The double negation reduces to: calibration mode is on, or the standard is
                // ISO17025, or the task status is AsFound. In that case the as-found readings go
                // into AsFoundData. Otherwise an AsLeft or NoData task's as-left readings go into
                // AsFoundData in the next block.
                if (!(!GlobalParam.Instance.IsCalibrationMode && !(calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)) || scanedTask.TaskData.Status == TestDataType.AsFound)
                {
                    #region as found
                    // With zero as-found cycles the loop body never runs, so the division on the
                    // following lines never sees a zero divisor.
                    for (int j = 0; j < scanedTask.TaskData.AsFoundCycles; j++)
                    {//循环次数
                        items = new ObservableCollection<DialPressureGaugeSetPointData>();
                        itemsTemp = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // Rows per cycle come from integer division. For example, 10 rows over 2
                        // cycles gives 5, so cycle 0 reads rows 0-4 and cycle 1 reads rows 5-9.
                        // Rows past cycles times that count are never read: with 11 rows, row 10
                        // is skipped. CalibrationPointValue must hold at least this many entries
                        // for the modulo index below.
                        int ManyAsFound = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        for (int i = j * ManyAsFound; i < (j) * ManyAsFound + ManyAsFound; i++)
                        {//每循环次数的个数
                            CalibrationPointInfo cpi = new CalibrationPointInfo();
                            // cpi numbers run across all cycles (1 to 10 in the example above),
                            // while the set-point rows get per-cycle numbers. setpoint and
                            // setpoint2 share this one cpi object.
                            cpi.SequenceNumber = i + 1;
                            cpi.Unit = scanedTask.TaskData.OutputingUnit;
                            // The set point repeats in each cycle. Row 7 with 5 rows per cycle
                            // uses index 7 % 5 = 2, the third set point.
                            cpi.SetPoint = scanedTask.TaskData.CalibrationPointValue[(i) % ManyAsFound];
                            cpi.SetPoint = cpi.SetPoint.RoundDouble45(7);
                            // IntervalTolerance and InterpolationCompute read separate downstroke
                            // values. All other modes copy the upstroke values into the downstroke
                            // row.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.IntervalTolerance || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.InterpolationCompute)
                            {
                                // Both rows belong to AsFoundData and share cpi. Each row holds
                                // one direction of travel for the same set point.
                                DialPressureGaugeSetPointData setpoint = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpi);
                                DialPressureGaugeSetPointData setpoint2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpi);
                                setpoint.SequenceNumber = (i) % ManyAsFound + 1;
                                // Upstroke rows are numbered 1..n and downstroke rows from 2n down
                                // to n+1. With 5 points, index 0 gives 1 and 10, and index 4 gives
                                // 5 and 6. Appending the downstroke list in reverse later
                                // therefore yields one run from 1 to 10.
                                setpoint2.SequenceNumber = 2 * ManyAsFound - (i) % ManyAsFound;
                                setpoint.CycleIndex = j + 1;
                                setpoint2.CycleIndex = j + 1;
                                setpoint.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setpoint2.DataDigits = scanedTask.TaskData.AsFoundStandardBit;

                                setpoint.CalibrationPoint = cpi;
                                setpoint2.CalibrationPoint = cpi;
                                double refNum = double.NaN;
                                // Any text that double.TryParse cannot read under the current
                                // culture, including null or empty text, becomes NaN instead of
                                // failing the import.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueUp, out refNum)) setpoint.RefValue = refNum; else setpoint.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueDown, out refNum)) setpoint2.RefValue = refNum; else setpoint2.RefValue = double.NaN;
                                // The main UUT reading is stored as TappedUUTValue. The non-tapped
                                // readings are read only when the task says tapping was done;
                                // otherwise NotTappedUUTValue keeps whatever the new row holds.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueUp, out refNum)) setpoint.TappedUUTValue = refNum; else setpoint.TappedUUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueDown, out refNum)) setpoint2.TappedUUTValue = refNum; else setpoint2.TappedUUTValue = double.NaN;

                                if (scanedTask.TaskData.IsTapped)
                                {
                                    // In these two modes the downstroke non-tapped reading comes
                                    // from its own field.
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueNoTappedUp, out refNum)) setpoint.NotTappedUUTValue = refNum; else setpoint.NotTappedUUTValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueNoTappedDown, out refNum)) setpoint2.NotTappedUUTValue = refNum; else setpoint2.NotTappedUUTValue = double.NaN;
                                }

                                items.Add(setpoint);
                                itemsTemp.Add(setpoint2);
                            }
                            else
                            {
                                // Single-direction modes keep the same numbering, but the
                                // downstroke row's reference and UUT values are copied from the
                                // upstroke row, so both directions hold identical readings.
                                DialPressureGaugeSetPointData setpoint = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpi);
                                DialPressureGaugeSetPointData setpoint2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpi);
                                setpoint.SequenceNumber = (i) % ManyAsFound + 1;
                                setpoint2.SequenceNumber = 2 * ManyAsFound - (i) % ManyAsFound;
                                setpoint.CycleIndex = j + 1;
                                setpoint2.CycleIndex = j + 1;
                                setpoint.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setpoint2.DataDigits = scanedTask.TaskData.AsFoundStandardBit;

                                setpoint.CalibrationPoint = cpi;
                                setpoint2.CalibrationPoint = cpi;
                                double refNum = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].StandardValueUp, out refNum)) setpoint.RefValue = refNum; else setpoint.RefValue = double.NaN;
                                setpoint2.RefValue = setpoint.RefValue;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueUp, out refNum)) setpoint.TappedUUTValue = refNum; else setpoint.TappedUUTValue = double.NaN;
                                setpoint2.TappedUUTValue = setpoint.TappedUUTValue;

                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[i].ReadingValueNoTappedUp, out refNum)) setpoint.NotTappedUUTValue = refNum; else setpoint.NotTappedUUTValue = double.NaN;
                                    setpoint2.NotTappedUUTValue = setpoint.NotTappedUUTValue;
                                }

                                items.Add(setpoint);
                                itemsTemp.Add(setpoint2);
                            }
                        }
                        // Repeats the gauge-kind test from the top so the as-cast below matches
                        // the test data type created there. With a mismatch, that cast would give
                        // null.
                        if (scanedTask.TaskData.RangeErrorValue-1 >=0 || ACalProductInfo.Company == ConstIndustry.MELNETOR)
                        {
                            // Upstroke rows are appended in order every cycle, with the division
                            // method first set to one-way.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int i = 0; i < items.Count; i++)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(items[i]);
                            }
                           // Downstroke rows are appended and the method switched to symmetric
                           // only under JJG or IntervalTolerance. For InterpolationCompute outside
                           // JJG, the parsed downstroke rows are not added and are replaced when
                           // the next cycle resets the lists.
                           if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.IntervalTolerance)  
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                // Walking itemsTemp from last to first turns downstroke numbers
                                // 10, 9, ..., 6 into 6, ..., 10 after upstroke rows 1 to 5.
                                for (int i = itemsTemp.Count - 1; i > -1; i--)
                                {
                                    (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(itemsTemp[i]);
                                }
                            }
                        }
                        else {
                            // Precision counterpart of the block above: same append order and
                            // division rules, cast to PrecisePressureGauge_TestData.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int i = 0; i < items.Count; i++)
                            {
                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(items[i]);
                            }
                           if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.IntervalTolerance)  
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int i = itemsTemp.Count - 1; i > -1; i--)
                                {
                                    (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(itemsTemp[i]);
                                }
                            }
                        }
                    }
                    // Decimal digits for both UUT and reference values come from the as-found
                    // standard bit count, the same value used as each row's DataDigits.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    #endregion
                }
                else if (scanedTask.TaskData.Status == TestDataType.AsLeft || scanedTask.TaskData.Status == TestDataType.NoData)
                {
                    #region as left
                    // Runs only for AsLeft or NoData tasks outside calibration mode and ISO17025.
                    // It reads the as-left list and cycles but stores the rows in AsFoundData,
                    // whose fate is settled by the status switch at the end.
                    for (int j = 0; j < scanedTask.TaskData.AsLeftCycles; j++)
                    {//循环次数
                        items = new ObservableCollection<DialPressureGaugeSetPointData>();
                        itemsTemp = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // Same per-cycle split as above, using the as-left row count and cycles.
                        // Zero cycles skip the loop.
                        int ManyAsFound = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int i = j * ManyAsFound; i < (j) * ManyAsFound + ManyAsFound; i++)
                        {//每循环次数的个数
                            CalibrationPointInfo cpi = new CalibrationPointInfo();
                            cpi.SequenceNumber = i + 1;
                            cpi.Unit = scanedTask.TaskData.OutputingUnit;
                            cpi.SetPoint = scanedTask.TaskData.CalibrationPointValue[(i) % ManyAsFound];
                            cpi.SetPoint = cpi.SetPoint.RoundDouble45(7);
                            // The mode test uses AsLeftProcessMode because these rows are as-left
                            // readings.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.IntervalTolerance || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.InterpolationCompute)
                            {
                                // Rows are owned by AsFoundData here, even though their values and
                                // digit counts come from the as-left readings.
                                DialPressureGaugeSetPointData setpoint = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpi);
                                DialPressureGaugeSetPointData setpoint2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpi);
                                setpoint.SequenceNumber = (i) % ManyAsFound + 1;
                                setpoint2.SequenceNumber = 2 * ManyAsFound - (i) % ManyAsFound;
                                setpoint.CycleIndex = j + 1;
                                setpoint2.CycleIndex = j + 1;
                                setpoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setpoint2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;

                                setpoint.CalibrationPoint = cpi;
                                setpoint2.CalibrationPoint = cpi;
                                double refNum = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out refNum)) setpoint.RefValue = refNum; else setpoint.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueDown, out refNum)) setpoint2.RefValue = refNum; else setpoint2.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out refNum)) setpoint.TappedUUTValue = refNum; else setpoint.TappedUUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueDown, out refNum)) setpoint2.TappedUUTValue = refNum; else setpoint2.TappedUUTValue = double.NaN;

                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueNoTappedUp, out refNum)) setpoint.NotTappedUUTValue = refNum; else setpoint.NotTappedUUTValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueNoTappedDown, out refNum)) setpoint2.NotTappedUUTValue = refNum; else setpoint2.NotTappedUUTValue = double.NaN;
                                }

                                items.Add(setpoint);
                                itemsTemp.Add(setpoint2);
                            }
                            else
                            {
                                DialPressureGaugeSetPointData setpoint = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpi);
                                DialPressureGaugeSetPointData setpoint2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpi);
                                setpoint.SequenceNumber = (i) % ManyAsFound + 1;
                                setpoint2.SequenceNumber = 2 * ManyAsFound - (i) % ManyAsFound;
                                setpoint.CycleIndex = j + 1;
                                setpoint2.CycleIndex = j + 1;
                                setpoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setpoint2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;

                                setpoint.CalibrationPoint = cpi;
                                setpoint2.CalibrationPoint = cpi;
                                double refNum = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out refNum)) setpoint.RefValue = refNum; else setpoint.RefValue = double.NaN;
                                setpoint2.RefValue = setpoint.RefValue;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out refNum)) setpoint.TappedUUTValue = refNum; else setpoint.TappedUUTValue = double.NaN;
                                setpoint2.TappedUUTValue = setpoint.TappedUUTValue;

                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueNoTappedUp, out refNum)) setpoint.NotTappedUUTValue = refNum; else setpoint.NotTappedUUTValue = double.NaN;
                                    setpoint2.NotTappedUUTValue = setpoint.NotTappedUUTValue;
                                }

                                items.Add(setpoint);
                                itemsTemp.Add(setpoint2);
                            }
                        }
                        // Same append rules as the as-found block, but driven by AsLeftProcessMode
                        // and applied to AsFoundData, which holds the as-left readings in this
                        // path.
                        if (scanedTask.TaskData.RangeErrorValue-1>=0 || ACalProductInfo.Company == ConstIndustry.MELNETOR)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int i = 0; i < items.Count; i++)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(items[i]);
                            }
                           if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.IntervalTolerance)  
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int i = itemsTemp.Count - 1; i > -1; i--)
                                {
                                    (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(itemsTemp[i]);
                                }
                            }
                        }
                        else {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int i = 0; i < items.Count; i++)
                            {
                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(items[i]);
                            }
                           if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.IntervalTolerance)  
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int i = itemsTemp.Count - 1; i > -1; i--)
                                {
                                    (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(itemsTemp[i]);
                                }
                            }
                        }
                    }
                    // AsFoundData's digit counts follow the as-left standard bit count because it
                    // holds as-left readings in this path.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    #endregion
                }
                // Fills AsLeftData from the as-left readings whenever calibration mode is on or
                // the standard is ISO17025, regardless of status. In those cases the as-found
                // block above has also run.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    #region as left
                    for (int j = 0; j < scanedTask.TaskData.AsLeftCycles; j++)
                    {//循环次数
                        items = new ObservableCollection<DialPressureGaugeSetPointData>();
                        itemsTemp = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // Split as before. With 12 as-left rows and 3 cycles, each cycle reads 4
                        // rows, and set points repeat by index modulo 4.
                        int ManyAsFound = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int i = j * ManyAsFound; i < (j) * ManyAsFound + ManyAsFound; i++)
                        {//每循环次数的个数
                            CalibrationPointInfo cpi = new CalibrationPointInfo();
                            cpi.SequenceNumber = i + 1;
                            cpi.Unit = scanedTask.TaskData.OutputingUnit;
                            cpi.SetPoint = scanedTask.TaskData.CalibrationPointValue[(i) % ManyAsFound];
                            cpi.SetPoint = cpi.SetPoint.RoundDouble45(7);
                            // Direction handling matches the other blocks, but rows here belong to
                            // AsLeftData.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.IntervalTolerance || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.InterpolationCompute)
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                DialPressureGaugeSetPointData setpoint = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpi);
                                DialPressureGaugeSetPointData setpoint2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpi);
                                setpoint.SequenceNumber = (i) % ManyAsFound + 1;
                                setpoint2.SequenceNumber = 2 * ManyAsFound - (i) % ManyAsFound;
                                setpoint.CycleIndex = j + 1;
                                setpoint2.CycleIndex = j + 1;
                                setpoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setpoint2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;

                                setpoint.CalibrationPoint = cpi;
                                setpoint2.CalibrationPoint = cpi;
                                double refNum = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out refNum)) setpoint.RefValue = refNum; else setpoint.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueDown, out refNum)) setpoint2.RefValue = refNum; else setpoint2.RefValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out refNum)) setpoint.TappedUUTValue = refNum; else setpoint.TappedUUTValue = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueDown, out refNum)) setpoint2.TappedUUTValue = refNum; else setpoint2.TappedUUTValue = double.NaN;

                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueNoTappedUp, out refNum)) setpoint.NotTappedUUTValue = refNum; else setpoint.NotTappedUUTValue = double.NaN;
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueNoTappedDown, out refNum)) setpoint2.NotTappedUUTValue = refNum; else setpoint2.NotTappedUUTValue = double.NaN;
                                }

                                items.Add(setpoint);
                                itemsTemp.Add(setpoint2);
                            }
                            else
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod =CalibrationPointDivisionMethod.OneWay;
                                DialPressureGaugeSetPointData setpoint = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpi);
                                DialPressureGaugeSetPointData setpoint2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpi);
                                setpoint.SequenceNumber = (i) % ManyAsFound + 1;
                                setpoint2.SequenceNumber = 2 * ManyAsFound - (i) % ManyAsFound;
                                setpoint.CycleIndex = j + 1;
                                setpoint2.CycleIndex = j + 1;
                                setpoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setpoint2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;

                                setpoint.CalibrationPoint = cpi;
                                setpoint2.CalibrationPoint = cpi;
                                double refNum = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].StandardValueUp, out refNum)) setpoint.RefValue = refNum; else setpoint.RefValue = double.NaN;
                                setpoint2.RefValue = setpoint.RefValue;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueUp, out refNum)) setpoint.TappedUUTValue = refNum; else setpoint.TappedUUTValue = double.NaN;
                                setpoint2.TappedUUTValue = setpoint.TappedUUTValue;

                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[i].ReadingValueNoTappedUp, out refNum)) setpoint.NotTappedUUTValue = refNum; else setpoint.NotTappedUUTValue = double.NaN;
                                    setpoint2.NotTappedUUTValue = setpoint.NotTappedUUTValue;
                                }

                                items.Add(setpoint);
                                itemsTemp.Add(setpoint2);
                            }
                        }
                        // AsLeftData gets the same append rules. JJG or IntervalTolerance adds the
                        // reversed downstroke rows and makes the division symmetric, replacing the
                        // value set inside the row loop.
                        if (scanedTask.TaskData.RangeErrorValue-1>=0 || ACalProductInfo.Company == ConstIndustry.MELNETOR)
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int i = 0; i < items.Count; i++)
                            {
                                (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(items[i]);
                            }
                           if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.IntervalTolerance)  
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int i = itemsTemp.Count - 1; i > -1; i--)
                                {
                                    (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(itemsTemp[i]);
                                }
                            }
                        }
                        else {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int i = 0; i < items.Count; i++)
                            {
                                (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(items[i]);
                            }
                           if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.IntervalTolerance)  
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int i = itemsTemp.Count - 1; i > -1; i--)
                                {
                                    (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(itemsTemp[i]);
                                }
                            }
                        }
                    }
                    // AsLeftData's digit counts come from the as-left standard bit count.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    #endregion
                }
                // Prunes the data sets by status. AsFound keeps only as-found data. For AsLeft
                // outside calibration mode under JJG, AsFoundData is kept and holds the as-left
                // readings. Any other AsLeft case drops AsFoundData, after first moving it into
                // AsLeftData when outside calibration mode with a standard other than ISO17025.
                // NoData drops AsLeftData only outside calibration mode under JJG. Any other
                // status keeps both.
                switch (scanedTask.TaskData.Status)
                {
                    case TestDataType.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case TestDataType.AsLeft: if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                        {
                            // Outside calibration mode, under a standard that is neither JJG nor
                            // ISO17025, AsLeftData was never filled, so the as-left readings
                            // loaded into AsFoundData take its place.
                            if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                                calibrationRecord.AsLeftData = calibrationRecord.AsFoundData;
                            calibrationRecord.AsFoundData = null;
                        }
                        break;
                    case TestDataType.NoData:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }
                // Calculation errors are only logged, so the record is still saved without a
                // computed result. Each data set gets the final UUTInfo before calculating. When
                // both exist, the as-left result is written last and becomes the record's
                // CalibrationResult.
                try
                {
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex) { Cal2Logger.Instance.Exception(ex); }
                // The save runs even after a calculation failure. An exception here goes to the
                // outer catch, which skips the record number append.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                // Each record number is bracketed and followed by two spaces, so two imports give
                // "[R1]  [R2]  ".
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

            }
            catch (Exception ex)
            {
                // Any earlier failure, from missing configuration to save errors, is shown as an
                // information message led by the task name and then logged. Nothing is saved when
                // the failure comes before the save, though a custom accuracy may already have
                // been written to the settings store.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion
    }
}
