/*
 * Turns one scanned task into a saved calibration record for either a dial or a precision pressure
 * gauge. The gauge kind is chosen by the range error value or by ACalProductInfo.Company. UUT info
 * is filled from the task data and from defaults in GlobalParam.Instance, and a record number and
 * due date are obtained. The method then builds a calibration profile and the as-found and as-left
 * data sets. The task's text readings are parsed into per-cycle upstroke and downstroke set-point
 * items. Which data sets survive is decided by task status, standard type and calibration mode;
 * each survivor is calculated, then the record is saved and its number appended to recordNos. Any
 * failure shows a message naming the task and logs the exception.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.UserPlugin;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;
using Selbera.Comm.Data.Common;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        #region Public methods
        /// <summary>
        /// Fills calibrationRecord in place; it needs scanedTask.TaskData and
        /// calibrationRecord.CalibrationInfo to be non-null. recordNos is appended to, not
        /// replaced, so a caller importing several tasks collects every successful record number in
        /// one string. A task that throws anywhere inside the outer try adds nothing to recordNos,
        /// and the user sees a message instead.
        /// </summary>
        public void ImportDialData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            try
            {
                // Hold one cycle's items: sourceList collects the upstroke items and sourceList2
                // the downstroke items. Each cycle replaces both lists before use.
                ObservableCollection<DialPressureGaugeSetPointData> sourceList, sourceList2;
                #region Initialize record
                // RangeErrorValue - 1f >= 0 means an error value of 1 or more picks the dial gauge
                // branch. For example, 1.6 goes here and 0.25 goes to the precision branch, unless
                // ACalProductInfo.Company matches the tested value, which forces this branch. The
                // same test is repeated later to pick the matching test-data cast, so the two
                // checks must stay identical.
                if (scanedTask.TaskData.RangeErrorValue - 1f >= 0 || ACalProductInfo.Company == Company.LANNERIA)
                {//Dial pressure gauges
                    calibrationRecord.UUTInfo = new DialPressureGaugeInfo();
                    // FirstOrDefault yields null when uutTypeList has no entry with this ID. The
                    // Name read two lines below would then throw, and that exception lands in the
                    // outer catch, which reports the import as failed.
                    calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100100).FirstOrDefault();//Dial Pressure Gauge
                    calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);//Pressure
                    calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;

                    // The task name doubles as the factory number. It is also the fallback record
                    // number suffix when no serial number is available.
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                    // Only the three listed pressure types set SensorType. Any other value leaves
                    // the sensor type at whatever the new DialPressureGaugeInfo starts with.
                    switch (scanedTask.TaskData.PressureType)
                    {
                        case PressureType.A:
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.A;
                            break;
                        case PressureType.D:
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.D;
                            break;
                        case PressureType.G:
                            (calibrationRecord.UUTInfo as DialPressureGaugeInfo).SensorType = PressureSensorType.G;
                            break;
                    }

                    // The order matters: first the default profile for this UUT type is loaded.
                    // Then its calibration items are initialised and the saved item settings
                    // applied. Only then is the item list handed to the record, so the record sees
                    // the configured items.
                    calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                    CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                    GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        // All is used only to visit each item whose Code is "TappedChanges" and
                        // set its status. Because the lambda returns true, All never stops early
                        // and every matching item is updated. Tapped tasks join that item;
                        // untapped ones never calibrate it.
                        if (scanedTask.TaskData.IsTapped) calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        else calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                    }

                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy = new PressureAccuracy();

                    // JJG configurations express accuracy as a verification level and others as
                    // full span. In both cases FSPercent holds the task's RangeErrorValue rounded
                    // to 7 decimal places.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG) (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                    else (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent = Cal2.Util.DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    (calibrationRecord.UUTInfo as DialPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.ToString();
                    // First throws when no configured grade lies within 0.00001 of FSPercent. The
                    // catch block then treats the value as a custom grade, adds it to
                    // CustomAccuracyList and persists the whole list. valueTemp itself is never
                    // read; only whether First throws matters.
                    try
                    {
                        var valueTemp = (GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                    }
                    catch
                    {
                        (GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting).CustomAccuracyList.Add((calibrationRecord.UUTInfo as DialPressureGaugeInfo).Accuracy.FSPercent);
                        // Persists the custom accuracy list as one string, joined with ":", under
                        // the DialPressureGauge key of the CalSettings section. Save must follow
                        // SetValue for the change to reach storage.
                        SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                        systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", DataConverter.JoinWithIC((GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting).CustomAccuracyList.ToArray(), ":"));
                        systemSetDAO.Save();
                    }

                    // With the user plugin's record number disabled, the next serial number for
                    // this classification and type is fetched, prefixed with
                    // GlobalParam.Instance.Prefix. If none comes back, Prefix plus the task name
                    // is used instead; for example, a prefix of "C-" and task "T7" give "C-T7".
                    // With the plugin enabled, the plugin alone supplies the number.
                    if (UserPluginProfile.EnabledGetRecordNo == false)
                    {
                        var serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                        if (null != serialNumber) calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + serialNumber.CurrentSerialNumberString;
                        else calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                    }

                    // The interval comes from the dial gauge defaults. DueDate is derived from
                    // CalibrationDate, the interval value and its date type.
                    // CalIntervalValue.Value throws when the default interval is null, which the
                    // outer catch reports as a failed import.
                    calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.DialPressureGauge.CalIntervalValue;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.DialPressureGauge.CalIntervalDateTypeID;
                    calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                    // Runs only when the profile has at least one norm. The first norm supplies
                    // the record's norm code and name, and every norm, including the first, is
                    // copied into IndustryNormList as a SerializableIndustryNorm. With no norms
                    // these fields keep their prior values.
                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                    {
                        calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                        calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                        calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                        foreach (IndustryNorm industryNormItem in calibrationRecord.UUTConfiguration.IndustryNorms)
                        {
                            SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNormItem);
                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                        }
                    }
                    // JJG configurations are recorded as verification, and JJGCalibrationMode
                    // follows the global calibration mode flag. Any other standard is recorded as
                    // calibration, with JJGCalibrationMode set to true.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode)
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
                    #region as found
                    // AsFoundData uses this profile and AsLeftData a copy of it, so a change to
                    // the DivisionMethod of one data set is not seen by the other.
                    var pressureCalibrationProfile = new PressureCalibrationProfile();
                    pressureCalibrationProfile.Range = (calibrationRecord.UUTInfo as DialPressureGaugeInfo).Range;
                    pressureCalibrationProfile.IsTapping = scanedTask.TaskData.IsTapped;
                    // Set points are split by sign; for example, values -0.1, 0, 0.5 and 1.0 give
                    // SetPointNumber 3 and NegativeSetPointNumber 1. Zero counts as a positive set
                    // point.
                    pressureCalibrationProfile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                    pressureCalibrationProfile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                    pressureCalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                    // Every task set point becomes a profile point, rounded to 7 decimal places
                    // and numbered from 1 in task order.
                    for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                    {
                        CalibrationPointInfo calibrationPointItem = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                        calibrationPointItem.SequenceNumber = i + 1;
                        pressureCalibrationProfile.Points.Add(calibrationPointItem);
                    }
                    // Cycles follows the status being imported: AsFoundCycles for as-found,
                    // AsLeftCycles for both as-left kinds. Any other status leaves Cycles at the
                    // new profile's default.
                    switch (scanedTask.TaskData.Status)
                    {//ini cycle of dial data
                        case TestDataType.AsFound:
                            pressureCalibrationProfile.Cycles = scanedTask.TaskData.AsFoundCycles;
                            break;
                        case TestDataType.AsLeft:
                        case TestDataType.AdjustLeft:
                            pressureCalibrationProfile.Cycles = scanedTask.TaskData.AsLeftCycles;
                            break;
                        default:
                            break;
                    }
                    // Both data sets share the same DialPressureGaugeInfo and the dial gauge
                    // accuracy grade setting. Only the profile differs: the as-found set holds
                    // this profile object and the as-left set a copy of it.
                    calibrationRecord.AsFoundData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, pressureCalibrationProfile, GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting);
                    calibrationRecord.AsLeftData = new DialPressureGauge_TestData(calibrationRecord.UUTInfo as DialPressureGaugeInfo, CopyDialPressureProfile(pressureCalibrationProfile), GlobalParam.Instance.DialPressureGauge.Accuracy as AccuracyGradesSetting);
                    #endregion
                }
                else
                {//Precision pressure gauges
                    #region Initialize record
                    // Mirrors the dial gauge branch step for step, using
                    // PrecisionPressureGaugeInfo, the precision gauge type and the precision gauge
                    // defaults in GlobalParam. A change to one branch's record setup usually needs
                    // the same change here.
                    calibrationRecord.UUTInfo = new PrecisionPressureGaugeInfo();
                    calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100110).FirstOrDefault();//Precision Pressure Gauge
                    calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);//Pressure Gauge
                    calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;

                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;

                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                    switch (scanedTask.TaskData.PressureType)
                    {
                        case PressureType.A:
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.A;
                            break;
                        case PressureType.D:
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.D;
                            break;
                        case PressureType.G:
                            (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).SensorType = PressureSensorType.G;
                            break;
                    }

                    // The same load, initialise, apply-settings order as the dial branch, here for
                    // the precision gauge's default profile.
                    calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                    CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                    GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        if (scanedTask.TaskData.IsTapped) calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.JoinCalibration; return true; });
                        else calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = CalibrationItemConfig.NeverCalibration; return true; });
                    }
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();

                    // The same accuracy rule as the dial branch. PrecisionPressureGauge.Accuracy
                    // is used directly, without the cast to AccuracyGradesSetting.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG) (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                    else (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent = Cal2.Util.DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).AccuracyStr = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.ToString();
                    try
                    {
                        // As in the dial branch, a missing match makes First throw. The catch then
                        // adds the value as a custom grade and saves the list under the
                        // PrecisionPressureGauge key.
                        var valueTemp = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                    }
                    catch
                    {
                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Accuracy.FSPercent);
                        SystemSetDAO systemSetDAO = new SystemSetDAO("", "CalSettings");
                        systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        systemSetDAO.Save();
                    }

                    // Record number rules identical to the dial branch: plugin number, else
                    // prefixed serial number, else prefixed task name.
                    if (UserPluginProfile.EnabledGetRecordNo == false)
                    {
                        var serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                        if (null != serialNumber) calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + serialNumber.CurrentSerialNumberString;
                        else calibrationRecord.CalibrationInfo.RecordNo = GlobalParam.Instance.Prefix + scanedTask.TaskData.TaskName;
                    }
                    else
                    {
                        calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
                    }

                    // The interval defaults come from the precision gauge settings. The due date
                    // is computed the same way as for dial gauges.
                    calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalValue;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PrecisionPressureGauge.CalIntervalDateTypeID;
                    calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                    {
                        calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                        calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                        calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                        foreach (IndustryNorm industryNormItem in calibrationRecord.UUTConfiguration.IndustryNorms)
                        {
                            SerializableIndustryNorm serializableIndustryNorm = new SerializableIndustryNorm(industryNormItem);
                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                        }
                    }

                    // Business type and JJGCalibrationMode follow the same rule as in the dial
                    // branch.
                    if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    {
                        calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode)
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
                    #endregion
                    #region as found
                    // The profile is built the same way as for dial gauges: points rounded and
                    // numbered from 1, and set points counted by sign.
                    var pressureCalibrationProfile = new PressureCalibrationProfile();
                    pressureCalibrationProfile.Range = (calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo).Range;
                    pressureCalibrationProfile.IsTapping = scanedTask.TaskData.IsTapped;
                    pressureCalibrationProfile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                    pressureCalibrationProfile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                    pressureCalibrationProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                    for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                    {
                        CalibrationPointInfo calibrationPointItem = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                        calibrationPointItem.SequenceNumber = i + 1;
                        pressureCalibrationProfile.Points.Add(calibrationPointItem);
                    }
                    // Cycles are chosen by status exactly as in the dial branch.
                    switch (scanedTask.TaskData.Status)
                    {//ini cycle of dial data
                        case TestDataType.AsFound:
                            pressureCalibrationProfile.Cycles = scanedTask.TaskData.AsFoundCycles;
                            break;
                        case TestDataType.AsLeft:
                        case TestDataType.AdjustLeft:
                            pressureCalibrationProfile.Cycles = scanedTask.TaskData.AsLeftCycles;
                            break;
                        default:
                            break;
                    }
                    // Both precision data sets receive the same profile instance, unlike the dial
                    // branch. A DivisionMethod written through one data set is therefore read back
                    // through the other. The division methods are captured after each loading
                    // block and written back before Calculate for this reason.
                    calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, pressureCalibrationProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                    calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo, pressureCalibrationProfile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                    #endregion
                }
                #endregion
                // Assigned before the branches so both lists are definitely assigned. Each cycle
                // below replaces them.
                sourceList = new ObservableCollection<DialPressureGaugeSetPointData>();
                sourceList2 = new ObservableCollection<DialPressureGaugeSetPointData>();
                #region as found
                // As-found readings are loaded in calibration mode, for ISO17025 configurations,
                // or when the task itself is as-found. Otherwise the else-if below loads as-left
                // readings into the as-found data set; the status switch at the end may then move
                // them to AsLeftData.
                if (GlobalParam.Instance.IsCalibrationMode ||
                    calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025
                    || scanedTask.TaskData.Status == TestDataType.AsFound)
                {
                    // With zero AsFoundCycles the loop body never runs, so the division by the
                    // cycle count inside it is never reached. In that case no items are added, but
                    // the decimal digits below are still set.
                    for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                    {
                        sourceList = new ObservableCollection<DialPressureGaugeSetPointData>();
                        sourceList2 = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // Readings are split evenly across cycles. For example, 10 readings in 2
                        // cycles give 5 points per cycle, with cycle 0 taking indices 0 to 4 and
                        // cycle 1 taking 5 to 9. Any remainder from an uneven split is not
                        // imported. Fewer readings than cycles gives 0 points per cycle and no
                        // items.
                        int cycleItemPointsCount = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        for (int j = i * cycleItemPointsCount; j < i * cycleItemPointsCount + cycleItemPointsCount; j++)
                        {
                            CalibrationPointInfo cpInfo = new CalibrationPointInfo();
                            cpInfo.SequenceNumber = j + 1;
                            cpInfo.Unit = scanedTask.TaskData.OutputingUnit;
                            // j % cycleItemPointsCount maps every cycle back onto the same set
                            // points. Index 7 with 5 points per cycle reads
                            // CalibrationPointValue[2], so the task needs at least
                            // cycleItemPointsCount set points.
                            cpInfo.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % cycleItemPointsCount];
                            cpInfo.SetPoint = DecimalDigitsRound.RoundDouble45(cpInfo.SetPoint, 7);
                            // In Detail and Middle modes the downstroke item gets its own standard
                            // and reading values from the Down fields. In the else branch it
                            // copies the upstroke values instead.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Detail || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Middle)
                            {
                                // Each reading yields an upstroke item and a downstroke item. Both
                                // point at the same cpInfo, whose SequenceNumber is j + 1 across
                                // all cycles.
                                var tempItem1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                var tempItem2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                // Upstroke numbers run 1 to n within a cycle and downstroke
                                // numbers run 2n down to n + 1. With n = 5, j % 5 = 0 gives 1 and
                                // 10, and j % 5 = 4 gives 5 and 6. Reversing sourceList2 later
                                // therefore continues the sequence as 6 to 10.
                                tempItem1.SequenceNumber = j % cycleItemPointsCount + 1;
                                tempItem2.SequenceNumber = 2 * cycleItemPointsCount - j % cycleItemPointsCount;
                                tempItem1.CycleIndex = i + 1;
                                tempItem2.CycleIndex = i + 1;
                                tempItem1.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                tempItem2.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                tempItem1.CalibrationPoint = cpInfo;
                                tempItem2.CalibrationPoint = cpInfo;
                                // Each reading string is parsed with double.TryParse, which uses
                                // the current culture. An empty or unparsable value becomes NaN
                                // rather than stopping the import.
                                Double dataValue = Double.NaN;
                                //standard up
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out dataValue)) tempItem1.RefValue = dataValue;
                                else tempItem1.RefValue = double.NaN;
                                //standard down
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueDown, out dataValue)) tempItem2.RefValue = dataValue;
                                else tempItem2.RefValue = double.NaN;
                                //uut up
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out dataValue)) tempItem1.TappedUUTValue = dataValue;
                                else tempItem1.TappedUUTValue = double.NaN;
                                //uut down
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueDown, out dataValue)) tempItem2.TappedUUTValue = dataValue;
                                else tempItem2.TappedUUTValue = double.NaN;
                                //not tapped uut up
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    // Untapped readings are parsed only for tapped tasks.
                                    // Otherwise NotTappedUUTValue keeps its initial value.
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueNoTappedUp, out dataValue)) tempItem1.NotTappedUUTValue = dataValue;
                                    else tempItem1.NotTappedUUTValue = double.NaN;
                                    //not tapped uut down
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueNoTappedDown, out dataValue)) tempItem2.NotTappedUUTValue = dataValue;
                                    else tempItem2.NotTappedUUTValue = double.NaN;
                                }
                                sourceList.Add(tempItem1);
                                sourceList2.Add(tempItem2);
                            }
                            else
                            {
                                // Modes other than Detail and Middle record one reading per point.
                                // The downstroke item is kept in step by copying the upstroke
                                // values into it.
                                var tempItem1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                var tempItem2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                tempItem1.SequenceNumber = j % cycleItemPointsCount + 1;
                                tempItem2.SequenceNumber = 2 * cycleItemPointsCount - j % cycleItemPointsCount;
                                tempItem1.CycleIndex = i + 1;
                                tempItem2.CycleIndex = i + 1;
                                tempItem1.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                tempItem2.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                tempItem1.CalibrationPoint = cpInfo;
                                tempItem2.CalibrationPoint = cpInfo;
                                Double dataValue = Double.NaN;
                                //standard up
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out dataValue)) tempItem1.RefValue = dataValue;
                                else tempItem1.RefValue = double.NaN;
                                // The downstroke item takes the upstroke reference value.
                                // Unparsable input thus gives NaN on both.
                                tempItem2.RefValue = tempItem1.RefValue;
                                //uut up
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out dataValue)) tempItem1.TappedUUTValue = dataValue;
                                else tempItem1.TappedUUTValue = double.NaN;
                                tempItem2.TappedUUTValue = tempItem1.TappedUUTValue;
                                //not tapped uut up
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueNoTappedUp, out dataValue)) tempItem1.NotTappedUUTValue = dataValue;
                                    else tempItem1.NotTappedUUTValue = double.NaN;
                                    tempItem2.NotTappedUUTValue = tempItem1.NotTappedUUTValue;
                                }
                                sourceList.Add(tempItem1);
                                sourceList2.Add(tempItem2);
                            }
                        }
                        // Uses the same dial or precision test as at the start, so each cast below
                        // matches the test-data type created there. A mismatched cast would yield
                        // null and throw on Add.
                        if (scanedTask.TaskData.RangeErrorValue - 1f >= 0 || ACalProductInfo.Company == Company.LANNERIA)
                        {
                            // Starts each cycle as one-way and appends the upstroke items in
                            // order. The division method left after the last cycle is the one that
                            // counts.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < sourceList.Count; j++)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourceList[j]);
                            }
                            // JJG configurations or Detail mode switch to symmetric and append the
                            // downstroke items in reverse, giving ascending then descending points
                            // per cycle. Middle mode outside JJG builds the downstroke items but
                            // never adds them.
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Detail)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                // Walking sourceList2 backwards puts the highest set point first.
                                // Its items are then added with sequence numbers rising from n + 1
                                // to 2n.
                                for (int j = sourceList2.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourceList2[j]);
                                }
                            }
                        }
                        else
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < sourceList.Count; j++)
                            {
                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourceList[j]);
                            }
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Detail)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int j = sourceList2.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourceList2[j]);
                                }
                            }
                        }
                    }
                    // The task's as-found digit count is used for both UUT and reference values.
                    // It is set even when no cycles were loaded.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                }
                #endregion
                #region as left
                else if (scanedTask.TaskData.Status == TestDataType.AsLeft || scanedTask.TaskData.Status == TestDataType.AdjustLeft)
                {
                    // For as-left and adjust-left tasks outside the conditions above, the same
                    // per-cycle parsing runs over AsLeftCalibrationDataList with AsLeftCycles. The
                    // resulting items go into calibrationRecord.AsFoundData.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        sourceList = new ObservableCollection<DialPressureGaugeSetPointData>();
                        sourceList2 = new ObservableCollection<DialPressureGaugeSetPointData>();
                        // Same even split as for as-found readings, using the as-left list and
                        // cycle count.
                        int cycleItemPointsCount = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int j = i * cycleItemPointsCount; j < i * cycleItemPointsCount + cycleItemPointsCount; j++)
                        {
                            CalibrationPointInfo cpInfo = new CalibrationPointInfo();
                            cpInfo.SequenceNumber = j + 1;
                            cpInfo.Unit = scanedTask.TaskData.OutputingUnit;
                            cpInfo.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % cycleItemPointsCount];
                            cpInfo.SetPoint = DecimalDigitsRound.RoundDouble45(cpInfo.SetPoint, 7);
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Detail || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Middle)
                            {
                                // Items here take AsFoundData as their owner, matching the data
                                // set they are added to below.
                                var tempItem1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                var tempItem2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                tempItem1.SequenceNumber = j % cycleItemPointsCount + 1;
                                tempItem2.SequenceNumber = 2 * cycleItemPointsCount - j % cycleItemPointsCount;
                                tempItem1.CycleIndex = i + 1;
                                tempItem2.CycleIndex = i + 1;
                                tempItem1.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                tempItem2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                tempItem1.CalibrationPoint = cpInfo;
                                tempItem2.CalibrationPoint = cpInfo;
                                Double dataValue = Double.NaN;
                                //standard up
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out dataValue)) tempItem1.RefValue = dataValue;
                                else tempItem1.RefValue = double.NaN;
                                //standard down
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out dataValue)) tempItem2.RefValue = dataValue;
                                else tempItem2.RefValue = double.NaN;
                                //uut up
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out dataValue)) tempItem1.TappedUUTValue = dataValue;
                                else tempItem1.TappedUUTValue = double.NaN;
                                //uut down
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out dataValue)) tempItem2.TappedUUTValue = dataValue;
                                else tempItem2.TappedUUTValue = double.NaN;
                                //not tapped uut up
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp, out dataValue)) tempItem1.NotTappedUUTValue = dataValue;
                                    else tempItem1.NotTappedUUTValue = double.NaN;
                                    //not tapped uut down
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedDown, out dataValue)) tempItem2.NotTappedUUTValue = dataValue;
                                    else tempItem2.NotTappedUUTValue = double.NaN;
                                }
                                sourceList.Add(tempItem1);
                                sourceList2.Add(tempItem2);
                            }
                            else
                            {
                                var tempItem1 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                var tempItem2 = new DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, cpInfo);
                                tempItem1.SequenceNumber = j % cycleItemPointsCount + 1;
                                tempItem2.SequenceNumber = 2 * cycleItemPointsCount - j % cycleItemPointsCount;
                                tempItem1.CycleIndex = i + 1;
                                tempItem2.CycleIndex = i + 1;
                                tempItem1.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                tempItem2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                tempItem1.CalibrationPoint = cpInfo;
                                tempItem2.CalibrationPoint = cpInfo;
                                Double dataValue = Double.NaN;
                                //standard up
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out dataValue)) tempItem1.RefValue = dataValue;
                                else tempItem1.RefValue = double.NaN;
                                tempItem2.RefValue = tempItem1.RefValue;
                                //uut up
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out dataValue)) tempItem1.TappedUUTValue = dataValue;
                                else tempItem1.TappedUUTValue = double.NaN;
                                tempItem2.TappedUUTValue = tempItem1.TappedUUTValue;
                                //not tapped uut up
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp, out dataValue)) tempItem1.NotTappedUUTValue = dataValue;
                                    else tempItem1.NotTappedUUTValue = double.NaN;
                                    tempItem2.NotTappedUUTValue = tempItem1.NotTappedUUTValue;
                                }
                                sourceList.Add(tempItem1);
                                sourceList2.Add(tempItem2);
                            }
                        }
                        // Adds the parsed as-left items to AsFoundData with the same one-way or
                        // symmetric rule as the as-found block. The rule is keyed on
                        // AsLeftProcessMode.
                        if (scanedTask.TaskData.RangeErrorValue - 1f >= 0 || ACalProductInfo.Company == Company.LANNERIA)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < sourceList.Count; j++)
                            {
                                (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourceList[j]);
                            }
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Detail)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int j = sourceList2.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsFoundData as DialPressureGauge_TestData).SourcePressureData.Add(sourceList2[j]);
                                }
                            }
                        }
                        else
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < sourceList.Count; j++)
                            {
                                (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourceList[j]);
                            }
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Detail)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int j = sourceList2.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsFoundData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourceList2[j]);
                                }
                            }
                        }
                    }
                    // The as-left digit count is applied to the data set that received these
                    // readings.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }
                #endregion
                // Captured here, after the as-found data set is loaded, because the as-left block
                // below writes DivisionMethod on AsLeftData's profile. For precision gauges that
                // profile is the same object. The captured value is written back before
                // AsFoundData is calculated.
                var asFoundDivisionMethod = calibrationRecord.AsFoundData.Profile.DivisionMethod;
                #region as left
                // A separate as-left data set is built only in calibration mode or for ISO17025
                // configurations. In other cases AsLeftData stays empty unless the status switch
                // below replaces it.
                if (GlobalParam.Instance.IsCalibrationMode
                    || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // Per-cycle parsing matching the blocks above, over the as-left list. Here the
                    // items are owned by and added to AsLeftData.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        sourceList = new ObservableCollection<DialPressureGaugeSetPointData>();
                        sourceList2 = new ObservableCollection<DialPressureGaugeSetPointData>();
                        int cycleItemPointsCount = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int j = i * cycleItemPointsCount; j < i * cycleItemPointsCount + cycleItemPointsCount; j++)
                        {
                            CalibrationPointInfo cpInfo = new CalibrationPointInfo();
                            cpInfo.SequenceNumber = j + 1;
                            cpInfo.Unit = scanedTask.TaskData.OutputingUnit;
                            cpInfo.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % cycleItemPointsCount];
                            cpInfo.SetPoint = DecimalDigitsRound.RoundDouble45(cpInfo.SetPoint, 7);
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Detail || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Middle)
                            {
                                // This per-point DivisionMethod is overwritten after the cycle by
                                // the JJG or Detail rule below. Where the profile is shared
                                // (precision gauges), it also changes what AsFoundData sees.
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                // Items are owned by AsLeftData so they are calculated with the
                                // as-left profile and UUT info.
                                var tempItem1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpInfo);
                                var tempItem2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpInfo);
                                tempItem1.SequenceNumber = j % cycleItemPointsCount + 1;
                                tempItem2.SequenceNumber = 2 * cycleItemPointsCount - j % cycleItemPointsCount;
                                tempItem1.CycleIndex = i + 1;
                                tempItem2.CycleIndex = i + 1;
                                tempItem1.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                tempItem2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                tempItem1.CalibrationPoint = cpInfo;
                                tempItem2.CalibrationPoint = cpInfo;
                                Double dataValue = Double.NaN;
                                //standard up
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out dataValue)) tempItem1.RefValue = dataValue;
                                else tempItem1.RefValue = double.NaN;
                                //standard down
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out dataValue)) tempItem2.RefValue = dataValue;
                                else tempItem2.RefValue = double.NaN;
                                //uut up
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out dataValue)) tempItem1.TappedUUTValue = dataValue;
                                else tempItem1.TappedUUTValue = double.NaN;
                                //uut down
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out dataValue)) tempItem2.TappedUUTValue = dataValue;
                                else tempItem2.TappedUUTValue = double.NaN;
                                //not tapped uut up
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp, out dataValue)) tempItem1.NotTappedUUTValue = dataValue;
                                    else tempItem1.NotTappedUUTValue = double.NaN;
                                    //not tapped uut down
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedDown, out dataValue)) tempItem2.NotTappedUUTValue = dataValue;
                                    else tempItem2.NotTappedUUTValue = double.NaN;
                                }
                                sourceList.Add(tempItem1);
                                sourceList2.Add(tempItem2);
                            }
                            else
                            {
                                // Set per point as in the Detail branch. It too is overwritten by
                                // the rule applied after the cycle.
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                                var tempItem1 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpInfo);
                                var tempItem2 = new DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, cpInfo);
                                tempItem1.SequenceNumber = j % cycleItemPointsCount + 1;
                                tempItem2.SequenceNumber = 2 * cycleItemPointsCount - j % cycleItemPointsCount;
                                tempItem1.CycleIndex = i + 1;
                                tempItem2.CycleIndex = i + 1;
                                tempItem1.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                tempItem2.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                tempItem1.CalibrationPoint = cpInfo;
                                tempItem2.CalibrationPoint = cpInfo;
                                // The initial 0 is never used, since TryParse assigns dataValue on
                                // both success and failure.
                                Double dataValue = 0;
                                //standard up
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out dataValue)) tempItem1.RefValue = dataValue;
                                else tempItem1.RefValue = double.NaN;
                                tempItem2.RefValue = tempItem1.RefValue;
                                //uut up
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out dataValue)) tempItem1.TappedUUTValue = dataValue;
                                else tempItem1.TappedUUTValue = double.NaN;
                                tempItem2.TappedUUTValue = tempItem1.TappedUUTValue;
                                //not tapped uut up
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp, out dataValue)) tempItem1.NotTappedUUTValue = dataValue;
                                    else tempItem1.NotTappedUUTValue = double.NaN;
                                    tempItem2.NotTappedUUTValue = tempItem1.NotTappedUUTValue;
                                }
                                sourceList.Add(tempItem1);
                                sourceList2.Add(tempItem2);
                            }
                        }
                        // Adds to AsLeftData with the same dial or precision cast, and the same
                        // one-way or symmetric rule, as the as-found block.
                        if (scanedTask.TaskData.RangeErrorValue - 1f >= 0 || ACalProductInfo.Company == Company.LANNERIA)
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < sourceList.Count; j++)
                            {
                                (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourceList[j]);
                            }
                            // JJG or Detail mode appends the reversed downstroke items and leaves
                            // the profile symmetric.
                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Detail)
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int j = sourceList2.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsLeftData as DialPressureGauge_TestData).SourcePressureData.Add(sourceList2[j]);
                                }
                            }
                        }
                        else
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < sourceList.Count; j++)
                            {
                                (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourceList[j]);
                            }

                            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Detail)
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                                for (int j = sourceList2.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsLeftData as PrecisePressureGauge_TestData).SourcePressureData.Add(sourceList2[j]);
                                }
                            }
                        }
                    }
                    // The as-left digit count is applied to the as-left data set whenever this
                    // block runs.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }
                #endregion
                // Captured after all loading so it can be written back before Calculate. The
                // precision profile shared with AsFoundData may otherwise hold the other data
                // set's setting.
                var asLeftDivisionMethod = calibrationRecord.AsLeftData.Profile.DivisionMethod;
                // Decides which data sets the saved record keeps, based on the imported status,
                // calibration mode and standard type. A status not listed keeps both data sets as
                // built.
                switch (scanedTask.TaskData.Status)
                {
                    // An as-found task keeps only as-found data.
                    case TestDataType.AsFound:
                        calibrationRecord.AsLeftData = null;
                        break;
                    case TestDataType.AsLeft:
                        // JJG verification, which means not in calibration mode, keeps no as-left
                        // data for as-left tasks. The readings stay in AsFoundData.
                        if (!Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                        {
                            // This path means calibration mode is off and the standard is neither
                            // JJG nor ISO17025. Here the as-left readings were loaded into
                            // AsFoundData, so that set becomes AsLeftData along with its division
                            // method. In every case reaching this branch, AsFoundData is then
                            // cleared.
                            if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType != IndustryStandardType.ISO17025)
                            {
                                calibrationRecord.AsLeftData = calibrationRecord.AsFoundData;
                                asLeftDivisionMethod = asFoundDivisionMethod;
                            }
                            calibrationRecord.AsFoundData = null;
                        }
                        break;
                    // Adjust-left under JJG verification drops the as-left data set and keeps
                    // AsFoundData.
                    case TestDataType.AdjustLeft:
                        if (!Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                    default:
                        break;
                }

                // A calculation failure is only logged. The record is still saved below, without a
                // result from the set that failed.
                try
                {
                    // Before Calculate, the data set is pointed at the record's current UUT info
                    // and its own captured division method is restored.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = asFoundDivisionMethod;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }

                    // Runs after the as-found calculation. When both sets exist, the as-left
                    // result replaces the as-found result as the record's CalibrationResult.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = asLeftDivisionMethod;
                        calibrationRecord.AsLeftData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    Cal2Logger.Instance.Exception(ex);
                }

                // Saved whether or not calculation succeeded, since failures above are caught and
                // logged.
                CalibrationDataDAO.SaveForDataCenter(calibrationRecord);
                // Appends the record number in brackets followed by two spaces. For example, ""
                // becomes "[C-T7]  " and a second import adds its own bracketed number.
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message shows the task name followed by the localized data-error text.
                // recordNos is left unchanged for this task.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion

        /// <summary>
        /// Builds a separate profile from the source's range, tapping flag, set point counts,
        /// points and cycles. DivisionMethod is not copied, so the copy starts with a new profile's
        /// value until a caller sets it.
        /// </summary>
        private static PressureCalibrationProfile CopyDialPressureProfile(PressureCalibrationProfile source)
        {
            var copy = new PressureCalibrationProfile();
            copy.Range = source.Range;
            copy.IsTapping = source.IsTapping;
            copy.SetPointNumber = source.SetPointNumber;
            copy.NegativeSetPointNumber = source.NegativeSetPointNumber;
            // A new collection over the same items. Adding or removing points in one profile does
            // not change the other's list.
            copy.Points = new ObservableCollection<CalibrationPointInfo>(source.Points);
            copy.Cycles = source.Cycles;
            return copy;
        }
    }
}
