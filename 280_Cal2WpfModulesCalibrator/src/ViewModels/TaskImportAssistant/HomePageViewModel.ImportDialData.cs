/*
 * Turns one scanned calibrator task into a saved pressure-gauge calibration record. ImportDialData
 * first fills the record's unit-under-test info, profile, accuracy, record number, interval, norms
 * and business type. A full-span error of 1% or more, or the company check on ACalProductInfo,
 * picks the dial gauge classes; anything else picks the precision classes. It then parses the
 * task's raw as-found and as-left rows into set point data, cycle by cycle: the up run first, then
 * the down run in reverse. The status switch drops whichever data set the task does not keep, each
 * remaining set is calculated, and the record is saved. The calls that create AsFoundData and
 * AsLeftData must run before any set point data is built, because every point is constructed
 * against one of them. Global settings in GlobalParam.Instance, such as calibration mode and the
 * accuracy lists, and the view model's uutTypeList are read throughout.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using Cal2.Wpf.CommonResx;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DataAccess.Config;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.Base.DataClass;
using Selbera.Comm.Data.APC;
using Cal2.DataAccess.DataClass;
using PressureType = Selbera.Comm.Data.Common.PressureType;
using TestDataType = Selbera.Comm.Common.Data.DataEnumeration.TestDataType;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    //有头面 页的内容
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Builds one calibration record from a scanned calibrator task, saves it and appends its
        /// record number to recordNos as "[number]  ", two spaces included. Any exception outside
        /// the calculation step is caught at the end, so the task is reported by name as failed and
        /// nothing is appended for it.
        /// </summary>
        public void ImportDialData(ScanedTask scanedTask, DomainModel.Calibration.CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // Everything up to the save runs inside this try. A failure at any step before the
            // save leaves recordNos unchanged, but the record passed in may already have been
            // partly filled by then.
            try
            {
                // A full-span error of 1% or more is imported as a dial gauge, and so is every
                // task for the company matched in ACalProductInfo. Anything below 1% becomes a
                // precision gauge. For example, 1.6 gives a dial gauge and 0.25 gives a precision
                // gauge.
                if (scanedTask.TaskData.RangeErrorValue >= 1 || ACalProductInfo.Company == CompanyName.AMS)
                {
                    // A new DialPressureGaugeInfo replaces any UUTInfo the caller set. From the
                    // caller's record, only parts such as CalibrationInfo are used as they come,
                    // and its CalibrationDate feeds the due date below.
                    calibrationRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo();
                    // This uses FirstOrDefault, so if the type ID is missing from uutTypeList the
                    // next line throws and the outer catch reports the import as failed.
                    calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                    // Both branches use the same pressure-instrument classification. Only the UUT
                    // type and the info class differ between dial and precision imports.
                    calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                    // UUTName is copied from the type found in uutTypeList, so the record name
                    // always matches the stored name of the dial gauge type.
                    calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                    // The task name becomes the factory number. The next lines copy the output
                    // range, the resolution rounded by RoundDouble45 to 7 decimals, and the global
                    // default service condition.
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).ServiceCondition = (DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition);
                    // Any pressure type not listed leaves SensorType at its default value.
                    switch (scanedTask.TaskData.PressureType)
                    {
                        // Each listed pressure type maps to one sensor type letter: absolute to A,
                        // differential to D, gauge to G.
                        case PressureType.Absolute:
                            (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).SensorType = PressureSensorType.A;
                            break;
                        case PressureType.Differential:
                            (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).SensorType = PressureSensorType.D;
                            break;
                        case PressureType.Gauge:
                            (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).SensorType = PressureSensorType.G;
                            break;
                    }
                    // The default profile of the gauge type supplies the calibration items, the
                    // norms and the standard type that every later branch reads.
                    calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                    // Both helpers take a collection, so the single profile is wrapped in a new
                    // one-item collection for each call. Init is called before the stored item
                    // settings are loaded, and the null second argument is passed as it stands.
                    CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                    DataAccess.GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
                    // The record takes its item list from the profile just prepared, so the
                    // TappedChanges edits that follow act on the list the record carries.
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                    // Only under JJG does the task's tapped flag decide whether the TappedChanges
                    // item joins the calibration. Under other standards, that item keeps whatever
                    // status the loaded settings gave it.
                    if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                    {
                        // All is used here only to apply the assignment to each TappedChanges
                        // item, and the lambda always returns true. With no such item, nothing
                        // changes.
                        if (scanedTask.TaskData.IsTapped) calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = DomainModel.TestConfiguration.CalibrationItemConfig.JoinCalibration; return true; });//已加载就更改
                        else calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = DomainModel.TestConfiguration.CalibrationItemConfig.NeverCalibration; return true; });
                    }
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    // JJG records express accuracy as a verification level, and the other
                    // standards express it as a percentage of full span. FSPercent carries the
                    // number in both cases.
                    if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                        (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                    else (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).AccuracyStr = ((calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).Accuracy.ToString());
                    double accuracyTemp; //新精度
                    try
                    {
                        // A configured accuracy counts as a match when it lies within 0.00001 of
                        // the imported one, so 1.6 and 1.600004 match. First throws when nothing
                        // matches, and that exception is what triggers the catch.
                        accuracyTemp = GlobalParam.Instance.DialPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                    }
                    catch
                    {
                        // An unmatched accuracy is added to the custom list and saved as a
                        // ":"-joined setting, so it can be offered next time. This runs again for
                        // every import with an unmatched value.
                        GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).Accuracy.FSPercent);

                        // A new SystemSetDAO for the calibration-settings module is opened each
                        // time an unmatched accuracy is found.
                        DataAccess.DataClass.SystemSetDAO systemSetDAO = new DataAccess.DataClass.SystemSetDAO("", BusinessModuleEnum.CalSettings.ToString());
                        // The whole custom list is joined with ":" and written, not just the new
                        // value. It goes under the CustomAccuracyList key for the dial gauge
                        // business type, and Save is called right after.
                        systemSetDAO.SetValue("", BusinessModuleEnum.CalSettings.ToString(), "CustomAccuracyList", BusinessTypeEnum.DialPressureGauge.ToString(), DataConverter.JoinWithIC(GlobalParam.Instance.DialPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        systemSetDAO.Save();
                    }
                    //record no
                    SnHelper.SetRecordNo(calibrationRecord, GlobalParam.Instance.Prefix);
                    //设置CalInterval
                    CalibratingPeriodDefinition calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                    // Without a period definition the interval values come from the record's own
                    // defaults.
                    if (calibratingPeriodDefinition != null)
                    {
                        // The due date computed below reads CalIntervalValue, so the period lookup
                        // has to come before it. Only the date type's ID, not the DateType object,
                        // is stored on the record here.
                        calibrationRecord.CalibrationInfo.CalIntervalValue = calibratingPeriodDefinition.Value;
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = calibratingPeriodDefinition.DateType.ID;
                    }
                    // The full list of interval date types is attached to the record on both
                    // paths, whether or not a period definition was found.
                    calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                    // CalIntervalValue.Value throws when the interval is still null, and that
                    // exception fails the whole import through the outer catch.
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                    // The first norm becomes the record's current norm, and all norms are copied
                    // into serializable form for storage.
                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                    {
                        // ElementAt(0) takes the first norm in the profile's order. The guard
                        // above ensures there is at least one, so this never reads past an empty
                        // collection.
                        calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                        calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                        // A new list is created each time, so any norm list already on the record
                        // is replaced rather than extended.
                        calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<DomainModel.Calibration.SerializableIndustryNorm>();
                        foreach (IndustryNorm industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                        {
                            // Each IndustryNorm is wrapped in a SerializableIndustryNorm built
                            // from it. IndustryNormList keeps the profile's norm order, so its
                            // first entry matches IndustryNormCode and IndustryNormName.
                            DomainModel.Calibration.SerializableIndustryNorm serializableIndustryNorm = new DomainModel.Calibration.SerializableIndustryNorm(industryNorm);
                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                        }
                    }
                    // JJG means verification. The calibration-mode switch then decides whether JJG
                    // results are calculated as a calibration.
                    if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                    {
                        calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                        // For every JJG record, JJGCalibrationMode equals
                        // GlobalParam.Instance.IsCalibrationMode at the time of import.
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
                        // Non-JJG records are always calculated in calibration mode, as the
                        // calculation of the standard calibration requires.
                        calibrationRecord.JJGCalibrationMode = true;//计算标准校准需要
                    }
                    // The test profile is built from the task data, not taken from the default UUT
                    // profile loaded above. Its range is taken from the UUT info just filled in.
                    PressureCalibrationProfile businessProfile = new PressureCalibrationProfile();
                    businessProfile.Range = (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo).Range;
                    // IsTapping follows the same task flag that chose the TappedChanges status for
                    // JJG records, so the item setting and the profile agree.
                    businessProfile.IsTapping = scanedTask.TaskData.IsTapped;
                    // Zero and positive points count as positive set points, and only values below
                    // zero count as negative. For example, points 0, 2, 4 and -1 give 3 positive
                    // points and 1 negative point.
                    businessProfile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                    businessProfile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                    // Points holds every set point of the task in task order, zero, positive and
                    // negative alike, each passed through RoundDouble45 to 7 decimals.
                    businessProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                    for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                    {
                        // Points are numbered from 1 in the order the task lists them.
                        CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                        calibrationPointInfo.SequenceNumber = i + 1;
                        businessProfile.Points.Add(calibrationPointInfo);
                    }
                    // Any other status leaves Cycles at the profile's default value.
                    switch (scanedTask.TaskData.Status)
                    {
                        // A plain calibration task sizes the profile with its as-found cycle
                        // count.
                        case TestDataType.Calibration:
                            businessProfile.Cycles = scanedTask.TaskData.AsFoundCycles;
                            break;
                        case TestDataType.LeftAdjust:
                        case TestDataType.LeftVerify:
                            // The as-left cycle count is used here even though the as-left values
                            // are being written, because the right-side picker still has to read
                            // them.
                            businessProfile.Cycles = scanedTask.TaskData.AsLeftCycles;//虽然是写左值了但是右边picker还是要读到。
                            break;
                    }

                    // Both data sets share the same profile object, so a change to the profile
                    // through one of them is seen by the other.
                    calibrationRecord.AsFoundData = new DomainModel.Calibration.TestData.DialPressureGauge_TestData(calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo, businessProfile, DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy);
                    // AsLeftData is built here even for tasks that end up keeping only as-found
                    // data. The status switch further down sets the unneeded set to null, after
                    // all raw rows have been loaded.
                    calibrationRecord.AsLeftData = new DomainModel.Calibration.TestData.DialPressureGauge_TestData(calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.DialPressureGaugeInfo, businessProfile, DomainModel.TestConfiguration.GlobalParam.Instance.DialPressureGauge.Accuracy);
                }
                else//精密表
                {
                    // This is the precision gauge branch. Its steps mirror the dial branch but use
                    // the precision type, accuracy lists and test data classes.
                    calibrationRecord.UUTInfo = new DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo();
                    // As in the dial branch, a type ID missing from uutTypeList makes the next
                    // line throw.
                    calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                    calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                    calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                    // The factory number again comes from the task name. The range, resolution and
                    // service condition lines that follow match the dial branch apart from the
                    // cast to PrecisionPressureGaugeInfo.
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).Range = new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh, scanedTask.TaskData.OutputingUnit);
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).Resolution = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).ServiceCondition = (DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition);
                    // The mapping from pressure type to sensor letter is the same as for the dial
                    // gauge.
                    switch (scanedTask.TaskData.PressureType)
                    {
                        case PressureType.Absolute:
                            (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).SensorType = PressureSensorType.A;
                            break;
                        case PressureType.Differential:
                            (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).SensorType = PressureSensorType.D;
                            break;
                        case PressureType.Gauge:
                            (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).SensorType = PressureSensorType.G;
                            break;
                    }
                    // The default profile is looked up for the precision type, so its calibration
                    // items, norms and standard type can differ from those a dial import would get
                    // for the same task.
                    calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                    CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                    DataAccess.GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
                    // The JJG-only TappedChanges rule applies to the precision gauge items in the
                    // same way, driven by the task's tapped flag.
                    if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                    {
                        if (scanedTask.TaskData.IsTapped) calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = DomainModel.TestConfiguration.CalibrationItemConfig.JoinCalibration; return true; });//已加载就更改
                        else calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.Code == "TappedChanges").All(t => { t.SelectedStatus = DomainModel.TestConfiguration.CalibrationItemConfig.NeverCalibration; return true; });
                    }
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                        (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                    else (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).Accuracy.Type = AccuracyType.FullSpan;
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).AccuracyStr = ((calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).Accuracy.ToString());
                    double accuracyTemp; //新精度
                    try
                    {
                        // The tolerance is the same 0.00001 as in the dial branch, but the
                        // comparison is against the precision gauge accuracy list.
                        accuracyTemp = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();
                    }
                    catch
                    {
                        // The unmatched value goes into the precision custom list only. The dial
                        // gauge custom list is not touched.
                        GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).Accuracy.FSPercent);

                        DataAccess.DataClass.SystemSetDAO systemSetDAO = new DataAccess.DataClass.SystemSetDAO("", BusinessModuleEnum.CalSettings.ToString());
                        // Custom precision accuracies are stored under their own business type
                        // key, separate from the dial gauge list.
                        systemSetDAO.SetValue("", BusinessModuleEnum.CalSettings.ToString(), "CustomAccuracyList", BusinessTypeEnum.PrecisionPressureGauge.ToString(), DataConverter.JoinWithIC(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        systemSetDAO.Save();
                    }
                    //record no
                    SnHelper.SetRecordNo(calibrationRecord, GlobalParam.Instance.Prefix);
                    //设置CalInterval
                    CalibratingPeriodDefinition calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                    if (calibratingPeriodDefinition != null)
                    {
                        calibrationRecord.CalibrationInfo.CalIntervalValue = calibratingPeriodDefinition.Value;
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = calibratingPeriodDefinition.DateType.ID;
                    }
                    calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                    // The due date is derived from the record's CalibrationDate, the interval
                    // value and the interval date type object, just as in the dial branch.
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                    if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                    {
                        calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                        calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                        calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<DomainModel.Calibration.SerializableIndustryNorm>();
                        foreach (IndustryNorm industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                        {
                            DomainModel.Calibration.SerializableIndustryNorm serializableIndustryNorm = new DomainModel.Calibration.SerializableIndustryNorm(industryNorm);
                            calibrationRecord.CalibrationInfo.IndustryNormList.Add(serializableIndustryNorm);
                        }
                    }
                    // Business type and JJGCalibrationMode follow the same standard-type rule as
                    // in the dial branch: verification for JJG, and calibration for every other
                    // standard.
                    if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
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
                        calibrationRecord.JJGCalibrationMode = true;//计算标准校准需要
                    }
                    // The precision profile is built from the same task fields in the same way, so
                    // set point counts, rounding and numbering from 1 follow the dial branch.
                    PressureCalibrationProfile businessProfile = new PressureCalibrationProfile();
                    businessProfile.Range = (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo).Range;
                    businessProfile.IsTapping = scanedTask.TaskData.IsTapped;
                    businessProfile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                    businessProfile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                    businessProfile.Points = new ObservableCollection<CalibrationPointInfo>();
                    for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                    {
                        CalibrationPointInfo calibrationPointInfo = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                        calibrationPointInfo.SequenceNumber = i + 1;
                        businessProfile.Points.Add(calibrationPointInfo);
                    }
                    // Cycles again comes from AsFoundCycles for a calibration task and from
                    // AsLeftCycles for the two as-left statuses.
                    switch (scanedTask.TaskData.Status)
                    {
                        case TestDataType.Calibration:
                            businessProfile.Cycles = scanedTask.TaskData.AsFoundCycles;
                            break;
                        case TestDataType.LeftAdjust:
                        case TestDataType.LeftVerify:
                            businessProfile.Cycles = scanedTask.TaskData.AsLeftCycles;//虽然是写左值了但是右边picker还是要读到。
                            break;
                    }

                    // Both sets use PrecisePressureGauge_TestData. The record loops choose the
                    // dial or precision cast with the same 1% and company test, which keeps each
                    // cast matched to the class created here.
                    calibrationRecord.AsFoundData = new DomainModel.Calibration.TestData.PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo, businessProfile, DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                    calibrationRecord.AsLeftData = new DomainModel.Calibration.TestData.PrecisePressureGauge_TestData(calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PrecisionPressureGaugeInfo, businessProfile, DomainModel.TestConfiguration.GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                }
                // Dial set point data is used for both gauge kinds and is added to either test
                // data type below.
                ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData> pressureLeftDataList = new ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();
                ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData> pressureReturnDataList = new ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();
                //只有校准的时候才导入原始数据 或者客户检定时AF有数据
                if ((GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025) || scanedTask.TaskData.Status == TestDataType.Calibration)
                {
                    #region-----------------------AF 时---------------------------------------
                    // The as-found block runs when calibration mode is on, when the standard is
                    // ISO17025, or when the status is Calibration. Otherwise, an as-left status
                    // sends control to the else-if block below, which loads as-left rows. When
                    // AsFoundCycles is zero or less, this loop body never runs, so no as-found
                    // points are added, but the decimal digits after the loop are still set.
                    for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                    {
                        // The lists are created fresh for each cycle, so every cycle appends only
                        // its own points.
                        pressureLeftDataList = new ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();
                        pressureReturnDataList = new ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();
                        // Rows are split evenly across cycles. For example, 18 rows over 3 cycles
                        // gives 6 rows per cycle: cycle 0 reads rows 0 to 5 and cycle 1 reads rows
                        // 6 to 11. Zero cycles throws DivideByZeroException, which ends up in the
                        // outer catch. Leftover rows from an uneven count are never read.
                        int batchCount = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        // j walks this cycle's slice of AsFoundCalibrationDataList, from i times
                        // batchCount up to, but not including, (i + 1) times batchCount.
                        for (int j = i * batchCount; j < i * batchCount + batchCount; j++)
                        {
                            CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                            // The calibration point's SequenceNumber counts rows across all
                            // cycles. With 6 rows per cycle, the second cycle's points are
                            // numbered 7 to 12.
                            calibrationPoint.SequenceNumber = j + 1;
                            // Every point carries the task's output unit, the same unit used for
                            // the UUT range.
                            calibrationPoint.Unit = scanedTask.TaskData.OutputingUnit;
                            // j % batchCount maps a row in any cycle back to its set point. Row 8
                            // with 6 rows per cycle uses set point 2, so CalibrationPointValue
                            // must hold at least batchCount values.
                            calibrationPoint.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % batchCount];
                            // The set point is rounded by RoundDouble45 to 7 decimals, the same
                            // rounding used for the profile's points. This keeps the two sets of
                            // values comparable.
                            calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            //-----AF--------
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.RISE_FALL || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.BIDIRECTIONAL)
                            {
                                // The up point and the down point are both bound to AsFoundData
                                // and to the same calibrationPoint. They differ only in sequence
                                // number and in which fields of row j they read.
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData CalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData NagCalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                // Up readings restart at 1 in every cycle. CycleIndex is what
                                // keeps the cycles apart.
                                CalPoint.SequenceNumber = j % batchCount + 1;
                                // Down readings are numbered after the up run and in reverse. With
                                // 6 points, index 0 gets 12 and index 5 gets 7. Because the return
                                // list is appended backwards, the stored order still runs 1 to 12.
                                NagCalPoint.SequenceNumber = batchCount * 2 - j % batchCount;
                                CalPoint.CycleIndex = i + 1;
                                NagCalPoint.CycleIndex = i + 1;
                                // DataDigits come from the as-found standard bit setting. The same
                                // value is later applied to the whole as-found data set.
                                CalPoint.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                NagCalPoint.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                CalPoint.CalibrationPoint = calibrationPoint;
                                NagCalPoint.CalibrationPoint = calibrationPoint;
                                double result_temp = double.NaN;
                                // A value that does not parse is stored as NaN rather than 0, so a
                                // missing reading is never taken as a zero reading.
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out result_temp))
                                    CalPoint.RefValue = result_temp;
                                else CalPoint.RefValue = double.NaN;
                                // Down values come from the same row j as the up values, so each
                                // task row holds both directions for one set point.
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueDown, out result_temp))
                                    NagCalPoint.RefValue = result_temp;
                                else NagCalPoint.RefValue = double.NaN;
                                // ReadingValueUp becomes the tapped UUT reading. Untapped readings
                                // have their own fields and are read only for tapped tasks.
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out result_temp))
                                    CalPoint.TappedUUTValue = result_temp;
                                else CalPoint.TappedUUTValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueDown, out result_temp))
                                    NagCalPoint.TappedUUTValue = result_temp;
                                else NagCalPoint.TappedUUTValue = double.NaN;
                                // Untapped readings exist only for tapped tasks. Otherwise
                                // NotTappedUUTValue keeps whatever the set point data type gives
                                // it by default.
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    // The untapped up and down readings come from the NoTapped
                                    // fields of the same row and fall back to NaN in the same way.
                                    if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueNoTappedUp, out result_temp))
                                        CalPoint.NotTappedUUTValue = result_temp;
                                    else CalPoint.NotTappedUUTValue = double.NaN;
                                    if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueNoTappedDown, out result_temp))
                                        NagCalPoint.NotTappedUUTValue = result_temp;
                                    else NagCalPoint.NotTappedUUTValue = double.NaN;
                                }
                                // Up points go to the left list and down points to the return
                                // list, both in row order. The test after the cycle decides which
                                // of them are stored.
                                pressureLeftDataList.Add(CalPoint);
                                pressureReturnDataList.Add(NagCalPoint);
                            }
                            else
                            {
                                // This branch handles any as-found process mode other than
                                // rise-fall and bidirectional. Its down points reuse the up values
                                // instead of reading down fields.
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData CalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData NagCalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                CalPoint.SequenceNumber = j % batchCount + 1;
                                NagCalPoint.SequenceNumber = batchCount * 2 - j % batchCount;
                                CalPoint.CycleIndex = i + 1;
                                NagCalPoint.CycleIndex = i + 1;
                                CalPoint.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                NagCalPoint.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                CalPoint.CalibrationPoint = calibrationPoint;
                                NagCalPoint.CalibrationPoint = calibrationPoint;
                                double result_temp = double.NaN;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out result_temp))
                                    CalPoint.RefValue = result_temp;
                                else CalPoint.RefValue = double.NaN;
                                // In this single-direction mode no down values exist in the task,
                                // so the down point mirrors the up reference and reading. The
                                // count of points per cycle stays the same as in the rise-fall
                                // mode.
                                NagCalPoint.RefValue = CalPoint.RefValue;
                                if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out result_temp))
                                    CalPoint.TappedUUTValue = result_temp;
                                else CalPoint.TappedUUTValue = double.NaN;
                                NagCalPoint.TappedUUTValue = CalPoint.TappedUUTValue;
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (Double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueNoTappedUp, out result_temp))
                                        CalPoint.NotTappedUUTValue = result_temp;
                                    else CalPoint.NotTappedUUTValue = double.NaN;
                                    NagCalPoint.NotTappedUUTValue = CalPoint.NotTappedUUTValue;
                                }
                                // The mirrored down points are still collected. In this mode, the
                                // storage test after the cycle passes only for JJG records, so
                                // other standards keep just the up points.
                                pressureLeftDataList.Add(CalPoint);
                                pressureReturnDataList.Add(NagCalPoint);
                            }
                        }
                        // This is the same test that chose the gauge kind, so the cast matches the
                        // test data type created above.
                        if (scanedTask.TaskData.RangeErrorValue >= 1 || ACalProductInfo.Company == CompanyName.AMS)
                        {
                            // OneWay is set first and becomes Symmetric only when the down run is
                            // stored. The value left after the last cycle is the one
                            // asFoundDivisionMethod captures later.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                            // Points are appended to SourcePressureData, so under JJG or
                            // bidirectional mode each cycle's up run is followed by its down run
                            // before the next cycle begins. For example, two cycles give up1,
                            // down1, up2, down2.
                            for (int j = 0; j < pressureLeftDataList.Count; j++)
                            {
                                (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.DialPressureGauge_TestData).SourcePressureData.Add(pressureLeftDataList[j]);
                            }
                            // Down readings are stored only under the JJG standard or in
                            // bidirectional mode. Otherwise only the up run is kept and the
                            // division method stays OneWay.
                            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.BIDIRECTIONAL)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                                // The return list is walked from its end so that the down readings
                                // follow the up readings in falling pressure order, which matches
                                // their sequence numbers 2n down to n+1.
                                for (int j = pressureReturnDataList.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.DialPressureGauge_TestData).SourcePressureData.Add(pressureReturnDataList[j]);
                                }
                            }
                        }
                        else
                        {
                            // The precision test data gets the same layout: the up run first, then
                            // the reversed down run when the standard is JJG or the mode is
                            // bidirectional.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < pressureLeftDataList.Count; j++)
                            {
                                (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.PrecisePressureGauge_TestData).SourcePressureData.Add(pressureLeftDataList[j]);
                            }
                            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG || scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.BIDIRECTIONAL)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                                for (int j = pressureReturnDataList.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.PrecisePressureGauge_TestData).SourcePressureData.Add(pressureReturnDataList[j]);
                                }
                            }
                        }
                    }
                    // The standard's decimal digits are used for both the reading and the
                    // reference values.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    #endregion
                }
                else if (scanedTask.TaskData.Status == TestDataType.LeftAdjust || scanedTask.TaskData.Status == TestDataType.LeftVerify)
                {
                    #region-----------------------左时---------------------------------------
                    // These points go into AsFoundData even though they come from the as-left
                    // rows, and the decimal digits are taken from the as-left setting. Which data
                    // set survives is decided by the status switch further down.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        // Each as-left cycle starts with empty lists again. The rows are split
                        // across AsLeftCycles in the same way as in the as-found block.
                        pressureLeftDataList = new ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();
                        pressureReturnDataList = new ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();
                        // For example, 10 as-left rows over 2 cycles give 5 rows per cycle, and a
                        // row count that does not divide evenly leaves its remainder unread.
                        int batchCount = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int j = i * batchCount; j < i * batchCount + batchCount; j++)
                        {
                            CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                            calibrationPoint.SequenceNumber = j + 1;
                            calibrationPoint.Unit = scanedTask.TaskData.OutputingUnit;
                            // Set points are looked up by position within the cycle, as in the
                            // as-found block, but the readings come from
                            // AsLeftCalibrationDataList.
                            calibrationPoint.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % batchCount];
                            calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            // The as-left process mode decides whether real down readings are
                            // parsed. The as-found mode plays no part in this block.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.RISE_FALL || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.BIDIRECTIONAL)
                            {
                                // Points in this branch are created against AsFoundData. The ones
                                // in the later as-left block are created against AsLeftData.
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData CalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData NagCalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                CalPoint.SequenceNumber = j % batchCount + 1;
                                NagCalPoint.SequenceNumber = batchCount * 2 - j % batchCount;
                                CalPoint.CycleIndex = i + 1;
                                NagCalPoint.CycleIndex = i + 1;
                                // DataDigits here follow AsLeftStandardBit, because the readings
                                // come from the as-left rows.
                                CalPoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                NagCalPoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                CalPoint.CalibrationPoint = calibrationPoint;
                                NagCalPoint.CalibrationPoint = calibrationPoint;
                                double result_temp = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out result_temp))
                                    CalPoint.RefValue = result_temp;
                                else CalPoint.RefValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out result_temp))
                                    NagCalPoint.RefValue = result_temp;
                                else NagCalPoint.RefValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out result_temp))
                                    CalPoint.TappedUUTValue = result_temp;
                                else CalPoint.TappedUUTValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out result_temp))
                                    NagCalPoint.TappedUUTValue = result_temp;
                                else NagCalPoint.TappedUUTValue = double.NaN;
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp, out result_temp))
                                        CalPoint.NotTappedUUTValue = result_temp;
                                    else CalPoint.NotTappedUUTValue = double.NaN;
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedDown, out result_temp))
                                        NagCalPoint.NotTappedUUTValue = result_temp;
                                    else NagCalPoint.NotTappedUUTValue = double.NaN;
                                }
                                pressureLeftDataList.Add(CalPoint);
                                pressureReturnDataList.Add(NagCalPoint);
                            }
                            else
                            {
                                // For a single-direction as-left task, the down point again copies
                                // the up reference and reading, so each cycle still yields two
                                // points per row.
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData CalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData NagCalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsFoundData, calibrationPoint);
                                CalPoint.SequenceNumber = j % batchCount + 1;
                                NagCalPoint.SequenceNumber = batchCount * 2 - j % batchCount;
                                CalPoint.CycleIndex = i + 1;
                                NagCalPoint.CycleIndex = i + 1;
                                CalPoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                NagCalPoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                CalPoint.CalibrationPoint = calibrationPoint;
                                NagCalPoint.CalibrationPoint = calibrationPoint;
                                double result_temp = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out result_temp))
                                    CalPoint.RefValue = result_temp;
                                else CalPoint.RefValue = double.NaN;
                                NagCalPoint.RefValue = CalPoint.RefValue;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out result_temp))
                                    CalPoint.TappedUUTValue = result_temp;
                                else CalPoint.TappedUUTValue = double.NaN;
                                NagCalPoint.TappedUUTValue = CalPoint.TappedUUTValue;
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp, out result_temp))
                                        CalPoint.NotTappedUUTValue = result_temp;
                                    else CalPoint.NotTappedUUTValue = double.NaN;
                                    NagCalPoint.NotTappedUUTValue = CalPoint.NotTappedUUTValue;
                                }
                                pressureLeftDataList.Add(CalPoint);
                                pressureReturnDataList.Add(NagCalPoint);
                            }
                        }
                        // The dial or precision cast is chosen again by the 1% and company test,
                        // matching the test data class created at the start.
                        if (scanedTask.TaskData.RangeErrorValue >= 1 || ACalProductInfo.Company == CompanyName.AMS)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < pressureLeftDataList.Count; j++)
                            {
                                (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.DialPressureGauge_TestData).SourcePressureData.Add(pressureLeftDataList[j]);
                            }
                            // The storage test uses AsLeftProcessMode, because these rows are
                            // as-left rows even though they are stored in AsFoundData.
                            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.BIDIRECTIONAL)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                                for (int j = pressureReturnDataList.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.DialPressureGauge_TestData).SourcePressureData.Add(pressureReturnDataList[j]);
                                }
                            }
                        }
                        else
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < pressureLeftDataList.Count; j++)
                            {
                                (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.PrecisePressureGauge_TestData).SourcePressureData.Add(pressureLeftDataList[j]);
                            }
                            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.BIDIRECTIONAL)
                            {
                                calibrationRecord.AsFoundData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                                for (int j = pressureReturnDataList.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsFoundData as DomainModel.Calibration.TestData.PrecisePressureGauge_TestData).SourcePressureData.Add(pressureReturnDataList[j]);
                                }
                            }
                        }
                    }
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    #endregion
                }
                // Both data sets were built on one profile object, and the as-left block below
                // changes its DivisionMethod. The as-found value is therefore saved now and put
                // back just before AsFoundData is calculated. If neither raw-data block ran, this
                // is simply the profile's current value.
                var asFoundDivisionMethod = calibrationRecord.AsFoundData.Profile.DivisionMethod;
                //左时补做右
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.ISO17025)
                {
                    // The as-left block runs whenever calibration mode is on or the standard is
                    // ISO17025, whatever the task status. For a Calibration status, the switch
                    // below then discards what it built. In all other cases AsLeftData receives no
                    // points here.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        pressureLeftDataList = new ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();
                        pressureReturnDataList = new ObservableCollection<DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData>();
                        // batchCount is recomputed from the as-left rows. When the list holds
                        // fewer rows than AsLeftCycles, the integer division gives 0 and no points
                        // are added. For example, 2 rows over 3 cycles give 0.
                        int batchCount = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int j = i * batchCount; j < i * batchCount + batchCount; j++)
                        {
                            CalibrationPointInfo calibrationPoint = new CalibrationPointInfo();
                            calibrationPoint.SequenceNumber = j + 1;
                            calibrationPoint.Unit = scanedTask.TaskData.OutputingUnit;
                            calibrationPoint.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % batchCount];
                            calibrationPoint.SetPoint = DecimalDigitsRound.RoundDouble45(calibrationPoint.SetPoint, 7);
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.RISE_FALL || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.BIDIRECTIONAL)
                            {
                                // The division method is set for each point here and then set
                                // again after the cycle from the standard type and mode, so the
                                // value written after the cycle is the one that stands.
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData CalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPoint);
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData NagCalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPoint);
                                CalPoint.SequenceNumber = j % batchCount + 1;
                                NagCalPoint.SequenceNumber = batchCount * 2 - j % batchCount;
                                CalPoint.CycleIndex = i + 1;
                                NagCalPoint.CycleIndex = i + 1;
                                CalPoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                NagCalPoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                CalPoint.CalibrationPoint = calibrationPoint;
                                NagCalPoint.CalibrationPoint = calibrationPoint;
                                double result_temp = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out result_temp))
                                    CalPoint.RefValue = result_temp;
                                else CalPoint.RefValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out result_temp))
                                    NagCalPoint.RefValue = result_temp;
                                else NagCalPoint.RefValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out result_temp))
                                    CalPoint.TappedUUTValue = result_temp;
                                else CalPoint.TappedUUTValue = double.NaN;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out result_temp))
                                    NagCalPoint.TappedUUTValue = result_temp;
                                else NagCalPoint.TappedUUTValue = double.NaN;
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp, out result_temp))
                                        CalPoint.NotTappedUUTValue = result_temp;
                                    else CalPoint.NotTappedUUTValue = double.NaN;
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedDown, out result_temp))
                                        NagCalPoint.NotTappedUUTValue = result_temp;
                                    else NagCalPoint.NotTappedUUTValue = double.NaN;
                                }
                                pressureLeftDataList.Add(CalPoint);
                                pressureReturnDataList.Add(NagCalPoint);
                            }
                            else
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData CalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPoint);
                                DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData NagCalPoint = new DomainModel.Calibration.SetPointData.DialPressureGaugeSetPointData(calibrationRecord.AsLeftData, calibrationPoint);
                                CalPoint.SequenceNumber = j % batchCount + 1;
                                NagCalPoint.SequenceNumber = batchCount * 2 - j % batchCount;
                                CalPoint.CycleIndex = i + 1;
                                NagCalPoint.CycleIndex = i + 1;
                                CalPoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                NagCalPoint.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                CalPoint.CalibrationPoint = calibrationPoint;
                                NagCalPoint.CalibrationPoint = calibrationPoint;
                                // This starts at 0 where the other blocks start at NaN. It makes
                                // no difference, because every branch below assigns a value.
                                double result_temp = 0;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out result_temp))
                                    CalPoint.RefValue = result_temp;
                                else CalPoint.RefValue = double.NaN;
                                NagCalPoint.RefValue = CalPoint.RefValue;
                                if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out result_temp))
                                    CalPoint.TappedUUTValue = result_temp;
                                else CalPoint.TappedUUTValue = double.NaN;
                                NagCalPoint.TappedUUTValue = CalPoint.TappedUUTValue;
                                if (scanedTask.TaskData.IsTapped)
                                {
                                    if (Double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueNoTappedUp, out result_temp))
                                        CalPoint.NotTappedUUTValue = result_temp;
                                    else CalPoint.NotTappedUUTValue = double.NaN;
                                    NagCalPoint.NotTappedUUTValue = CalPoint.NotTappedUUTValue;
                                }
                                pressureLeftDataList.Add(CalPoint);
                                pressureReturnDataList.Add(NagCalPoint);
                            }
                        }
                        // Storage follows the same rule, now on AsLeftData: the up points always,
                        // and the reversed down points only for JJG or a bidirectional as-left
                        // mode.
                        if (scanedTask.TaskData.RangeErrorValue >= 1 || ACalProductInfo.Company == CompanyName.AMS)
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < pressureLeftDataList.Count; j++)
                            {
                                (calibrationRecord.AsLeftData as DomainModel.Calibration.TestData.DialPressureGauge_TestData).SourcePressureData.Add(pressureLeftDataList[j]);
                            }
                            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.BIDIRECTIONAL)
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                                for (int j = pressureReturnDataList.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsLeftData as DomainModel.Calibration.TestData.DialPressureGauge_TestData).SourcePressureData.Add(pressureReturnDataList[j]);
                                }
                            }
                        }
                        else
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                            for (int j = 0; j < pressureLeftDataList.Count; j++)
                            {
                                (calibrationRecord.AsLeftData as DomainModel.Calibration.TestData.PrecisePressureGauge_TestData).SourcePressureData.Add(pressureLeftDataList[j]);
                            }
                            if (calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG || scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.BIDIRECTIONAL)
                            {
                                calibrationRecord.AsLeftData.Profile.DivisionMethod = DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                                for (int j = pressureReturnDataList.Count - 1; j > -1; j--)
                                {
                                    (calibrationRecord.AsLeftData as DomainModel.Calibration.TestData.PrecisePressureGauge_TestData).SourcePressureData.Add(pressureReturnDataList[j]);
                                }
                            }
                        }
                    }
                    // As-left digits follow the as-left standard setting.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }
                // A task with Calibration status keeps only as-found data. LeftAdjust keeps
                // as-found data only when the record is a JJG verification outside calibration
                // mode, and keeps as-left data otherwise. LeftVerify drops as-left data in that
                // same JJG case and otherwise keeps both sets.
                var asLeftDivisionMethod = calibrationRecord.AsLeftData.Profile.DivisionMethod;
                switch (scanedTask.TaskData.Status)
                {
                    // AsLeftData is dropped for a Calibration task even if the as-left block
                    // filled it in calibration mode or under ISO17025.
                    case TestDataType.Calibration:
                        calibrationRecord.AsLeftData = null;
                        break;
                    // For LeftAdjust, only one set survives. In a JJG verification outside
                    // calibration mode, the else-if block put the as-left rows into AsFoundData,
                    // so AsFoundData is the set that stays.
                    case TestDataType.LeftAdjust:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        else calibrationRecord.AsFoundData = null;
                        break;
                    // LeftVerify in the same JJG case also keeps AsFoundData, which then holds the
                    // as-left rows. In every other case both sets stay and both are calculated,
                    // and any other status leaves both sets in place as well.
                    case TestDataType.LeftVerify:
                        if (!GlobalParam.Instance.IsCalibrationMode && calibrationRecord.UUTConfiguration.StandardType == MetrologyBase.IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }
                //计算结果
                try
                {
                    // Each remaining set is given the record's UUTInfo and its own saved division
                    // method right before Calculate, so the shared profile holds the right method
                    // for that set while it is calculated.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = asFoundDivisionMethod;
                        // AsLeftData is calculated after AsFoundData, so when both sets remain,
                        // the as-left result is the CalibrationResult that is kept.
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // For example, a LeftVerify task imported in calibration mode keeps both sets,
                    // so its CalibrationResult ends up as the as-left TestResult.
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
                    // A failed calculation is only logged, so the record is still saved, with
                    // whatever result was set before the failure.
                    Cal2Logger.Instance.Exception(ex);
                }
                // The save happens after the calculation, so the saved record carries the computed
                // result.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // recordNos is passed by ref, so a caller that imports several tasks builds up all
                // their numbers in one string through repeated calls.
                recordNos += String.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);
            }
            catch (Exception ex)
            {
                // The message names the task, so the user can tell which of several imported tasks
                // failed. The task's record number is not added.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), String.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                // The exception is also logged, since the message box shows only the task name and
                // a fixed text, not the cause.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
