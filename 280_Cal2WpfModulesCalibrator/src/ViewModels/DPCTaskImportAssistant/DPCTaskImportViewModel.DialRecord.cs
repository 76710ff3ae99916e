/*
 * Turns one scanned DPC task into a calibration record for a pressure gauge. The task's full-scale
 * error and the product's company decide whether it becomes a dial-gauge record or a
 * precision-gauge record. Both paths fill the UUT info from the task, attach the default UUT
 * profile and its calibration items, and set accuracy, record number, dates, interval and industry
 * norms. Each path ends by building as-found and as-left test data from one calibration profile
 * made of the task's points. A grade not found in the configured accuracy list is appended to the
 * custom grade list and saved to the CalSettings store, so an import can also write shared
 * configuration.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Newtonsoft.Json;
using Selbera.Comm.Devices;
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel: TaskImportBaseViewModel
    {
        /// <summary>
        /// Fills calibrationRecord from scanedTask and returns it. Callers should use the returned
        /// reference, because the record is reassigned from phaseUUTCustomer and GetUUTDetailInfo
        /// along the way.
        /// </summary>
        private CalibrationRecord CommonDialRecord(CalibrationRecord calibrationRecord,Task22X scanedTask)
        {
            // A full-scale error of 1 or more selects the dial-gauge path, and NIM_CHINA always
            // does. For example, 1.6 gives 0.6 >= 0 and 1.0 gives exactly 0, so both are dial. An
            // error of 0.25 gives -0.75 and goes to the precision path for any other company.
            if(scanedTask.TaskCalInfo.UUTFSError - 1 >= 0f 
                || ACalProductInfo.Company == CompanyName.NIM_CHINA)
            {
                // A new info object replaces any UUT info the record held, so earlier UUT fields
                // are dropped before the task's values are applied.
                calibrationRecord.UUTInfo = new DialPressureGaugeInfo();
                // FirstOrDefault yields null when the UUT type list has no dial entry, and that
                // value is later passed to GetDefaultUUTProfile as it is.
                calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeID.DIAL).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
                // The customer helper returns the record, which is reassigned so later steps work
                // on what it returns.
                calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
                Cal2.DomainModel.UUT foundUUT = null;
                // When matching is switched off, the task's UUT ID is stored only as the factory
                // number and foundUUT stays null. This sends the interval logic below to the
                // default period lookup.
                if (IsNotMatchUUT == true)
                {
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
                }
                else
                {
                    // GetUUTDetailInfo can set foundUUT through the ref argument. Its CalInterval
                    // and CalIntervalDateType are used below only if both are present.
                    calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref foundUUT);
                }
                // Both range ends go through floatToDouble before the PressureRange is built in
                // the task's input unit.
                var rangeMin = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
                var rangeMax = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
                ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Range = new PressureRange(rangeMin, rangeMax, scanedTask.TaskCalInfo.UUTInputUnit);
                // The default resolution depends on the span and the full-scale error. The span is
                // absolute, so a range of -0.1 to 1.6 gives 1.7, and swapped min and max give the
                // same span.
                var res = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(rangeMax-rangeMin),scanedTask.TaskCalInfo.UUTFSError);
                ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Resolution = res;
                ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).SensorType = PressureSensorType.G;
                // The configuration is the default profile of the UUT type. Init and
                // LoadCalibrationItemsSetting each get a one-item collection holding that
                // configuration. Its item list is copied to the record only after both calls have
                // run.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
                calibrationRecord.CalibrationInfo.CalibrationItemConfig =
                    calibrationRecord.UUTConfiguration.CalibrationItemList;
                // Under the JJG standard the TappedChanges item is switched off for the imported
                // record.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    // All only drives the lazy Where. The lambda always returns true, so every
                    // item with code TappedChanges is visited and marked NeverCalibration, while
                    // other items keep their loaded status.
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig
                        .Where(t => t.Code == "TappedChanges")
                        .All(t =>
                             {
                                 t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                 return true;
                             });
                }

                ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy = new PressureAccuracy();
                // JJG records express accuracy as a verification level, others as a percentage of
                // full span. In both cases FSPercent holds the task's full-scale error rounded to
                // 7 decimals. AccuracyStr is built from the finished accuracy object, so it must
                // come after the type and percentage assignments.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.Type = AccuracyType.FullSpan;
                ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskCalInfo.UUTFSError, 7);
                ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).AccuracyStr = ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.ToString();
                // First throws when no configured grade lies within 0.00001 of FSPercent, and the
                // catch treats that as a new grade. With grades such as 1.0 and 1.6, an FSPercent
                // of 1.6 matches and nothing is written, while 2.5 is appended to the custom list.
                try
                {
                    double kAccuracyFS = ((AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    ((AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.Add(((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Accuracy.FSPercent);
                    // A new SystemSetDAO on the CalSettings section overwrites the
                    // DialPressureGauge entry of CustomAccuracyList with the whole custom list
                    // joined by colons, and Save persists it. The in-memory list in GlobalParam
                    // was already extended before the write.
                    var systemSetDAO = new SystemSetDAO("", "CalSettings");
                    systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "DialPressureGauge", DataConverter.JoinWithIC(((AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy).CustomAccuracyList.ToArray(), ":"));
                    systemSetDAO.Save();
                }
                // SetRecordNo is tried first. Only if it leaves RecordNo null or empty does the
                // number become RecordNoPrefix followed directly by the task's UUT name, with no
                // separator.
                SetRecordNo(calibrationRecord);
                if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                    calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;

                // A matched UUT supplies the interval only when both its interval and its date
                // type are set.
                if (foundUUT != null && foundUUT.CalInterval != null && foundUUT.CalIntervalDateType != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = foundUUT.CalInterval == null ? null as int? : (int)foundUUT.CalInterval;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = foundUUT.CalIntervalDateType == null ? null as int? : (int)foundUUT.CalIntervalDateType;
                }
                else
                {
                    // Otherwise the default period for this UUT info is used. If that lookup
                    // returns null, the interval fields keep the values they already had.
                    var defaultCalIntervalInfo = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                    if (defaultCalIntervalInfo != null)
                    {
                        calibrationRecord.CalibrationInfo.CalIntervalValue = new int?(defaultCalIntervalInfo.Value);
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = new int?(defaultCalIntervalInfo.DateType.ID);
                    }
                }
                // The list of interval date types is attached in every case, whether or not an
                // interval was found.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

                try
                {
                    // DateTime.Parse uses the current culture's format rules. A parse failure is
                    // logged and the import continues.
                    calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(scanedTask.TaskUpdateTime);
                }
                catch (Exception exception)
                {
                    Cal2Logger.Instance.Exception(exception);
                }
                // No due date is set when CalIntervalValue is still null, which happens when no
                // UUT interval was found and the default period lookup returned null. If the task
                // time failed to parse, CalibrationDate keeps whatever value it already held.
                if (calibrationRecord.CalibrationInfo.CalIntervalValue != null)
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                
                // Runs only when at least one norm exists. The first norm's code and name become
                // the record's norm, and every norm is wrapped in a SerializableIndustryNorm for
                // the list. With no norms these fields are left untouched.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        var con = new SerializableIndustryNorm(industryNorm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(con);
                    }
                }

                // JJG makes the record a verification whose JJGCalibrationMode copies the global
                // IsCalibrationMode flag. Any other standard makes it a calibration with
                // JJGCalibrationMode set to true.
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
                // The profile takes the UUT range, no tapping, one cycle and a point count from
                // TaskCalPoints. The points themselves are built from TaskCalPointList.
                var profile = new PressureCalibrationProfile();
                profile.Range =((DialPressureGaugeInfo)(calibrationRecord.UUTInfo as DialPressureGaugeInfo)).Range;
                profile.IsTapping = false;
                profile.SetPointNumber = scanedTask.TaskCalInfo.TaskCalPoints;
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Each entry of TaskCalPointList is rounded to 7 decimals and numbered from 1 in
                // list order, so three values get sequence numbers 1, 2 and 3.
                for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPointList.Count;i++)
                {
                    var item = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskCalInfo.TaskCalPointList[i], 7));
                    item.SequenceNumber = i + 1;
                    profile.Points.Add(item);
                }
                profile.Cycles = 1;
                // As-found and as-left data are built from the same profile object and the same
                // dial accuracy settings, so both start from identical points.
                calibrationRecord.AsFoundData = new DialPressureGauge_TestData((DialPressureGaugeInfo)calibrationRecord.UUTInfo as DialPressureGaugeInfo,
                                                                               profile, (AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new DialPressureGauge_TestData((DialPressureGaugeInfo)calibrationRecord.UUTInfo as DialPressureGaugeInfo,
                                                profile, (AccuracyGradesSetting)GlobalParam.Instance.DialPressureGauge.Accuracy);
            }
            else
            {
                // The precision path mirrors the dial path, using PrecisionPressureGaugeInfo and
                // the precise gauge type. The differences are noted where they occur.
                calibrationRecord.UUTInfo = new PrecisionPressureGaugeInfo();
                calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE).FirstOrDefault();
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
                calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
                Cal2.DomainModel.UUT foundUUT = null;
                // Same matching rule as the dial path: when matching is off, foundUUT stays null
                // and the default interval lookup applies.
                if (IsNotMatchUUT == true)
                {
                    calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
                }
                else
                {
                    calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref foundUUT);
                }
                var rangeMin = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
                var rangeMax = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
                ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).Range = new PressureRange(rangeMin, rangeMax, scanedTask.TaskCalInfo.UUTInputUnit);
                ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
                ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).SensorType = PressureSensorType.G;
                // As in the dial path, the item list is copied only after both setup calls have
                // run on the default configuration.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
                calibrationRecord.CalibrationInfo.CalibrationItemConfig =
                    calibrationRecord.UUTConfiguration.CalibrationItemList;
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.CalibrationItemConfig
                        .Where(t => t.Code == "TappedChanges")
                        .All(t =>
                            {
                                t.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                                return true;
                            });
                }

                ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).Accuracy = new PressureAccuracy();
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                    ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).Accuracy.Type = AccuracyType.VerificationLevel;
                else
                    ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).Accuracy.Type = AccuracyType.FullSpan;
                ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(scanedTask.TaskCalInfo.UUTFSError, 7);
                ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).AccuracyStr = ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).Accuracy.ToString();
                try
                {
                    // This is the same grade check as the dial path, run against the precision
                    // gauge settings, whose Accuracy needs no cast. A new grade is saved under the
                    // PrecisionPressureGauge entry.
                    double kAccuracyFS = GlobalParam.Instance.PrecisionPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).Accuracy.FSPercent) < 0.00001).First();
                }
                catch
                {
                    GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.Add(((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).Accuracy.FSPercent);
                    var systemSetDAO = new SystemSetDAO("", "CalSettings");
                    systemSetDAO.SetValue("", "CalSettings", "CustomAccuracyList", "PrecisionPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PrecisionPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                    systemSetDAO.Save();
                }
                // Here the resolution is set after the accuracy check, using the same helper and
                // the same span and error inputs as the dial path.
                var res = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(Math.Abs(rangeMax-rangeMin),scanedTask.TaskCalInfo.UUTFSError);
                ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).Resolution =res;
                SetRecordNo(calibrationRecord);
                if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                    calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;

                // Unlike the dial path, a parse failure is swallowed without logging, and the date
                // is parsed before the interval is chosen. Both still come before the due date
                // calculation, which reads them.
                try
                {
                    calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(scanedTask.TaskUpdateTime);
                }
                catch
                {
                }

                // The interval is taken from a matched UUT only when both its fields are set.
                // Otherwise the default period lookup is used, and a null result leaves the fields
                // unchanged.
                if (foundUUT != null && foundUUT.CalInterval != null && foundUUT.CalIntervalDateType != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = foundUUT.CalInterval == null ? null as int? : (int)foundUUT.CalInterval;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = foundUUT.CalIntervalDateType == null ? null as int? : (int)foundUUT.CalIntervalDateType;
                }
                else
                {
                    var defaultCalIntervalInfo = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                    if (defaultCalIntervalInfo != null)
                    {
                        calibrationRecord.CalibrationInfo.CalIntervalValue = new int?(defaultCalIntervalInfo.Value);
                        calibrationRecord.CalibrationInfo.CalIntervalDateType = new int?(defaultCalIntervalInfo.DateType.ID);
                    }
                }
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // Same rule as the dial branch: a null interval value leaves the due date unset.
                if (calibrationRecord.CalibrationInfo.CalIntervalValue != null)
                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, (int)calibrationRecord.CalibrationInfo.CalIntervalValue, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

                if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (IndustryNorm industryNorm in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        var con = new SerializableIndustryNorm(industryNorm);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(con);
                    }
                }

                // Same business type rule as the dial path, based on the configuration's standard
                // and the global calibration mode flag.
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
                var profile = new PressureCalibrationProfile();
                profile.Range = ((PrecisionPressureGaugeInfo)(calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo)).Range;
                profile.IsTapping = false;
                profile.SetPointNumber = scanedTask.TaskCalInfo.TaskCalPoints;
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // The loop bound here is TaskCalPoints, not the list count, so TaskCalPointList
                // needs at least TaskCalPoints entries. With TaskCalPoints of 5, only the first
                // five values become points.
                for (int i = 0; i < scanedTask.TaskCalInfo.TaskCalPoints; i++)
                {
                    var item = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(scanedTask.TaskCalInfo.TaskCalPointList[i],7));
                    item.SequenceNumber = i + 1;
                    profile.Points.Add(item);
                }
                profile.Cycles = 1;
                // Both test data objects share the profile and the precision gauge accuracy
                // settings.
                calibrationRecord.AsFoundData = new PrecisePressureGauge_TestData((PrecisionPressureGaugeInfo)calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo,
                                                                        profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                calibrationRecord.AsLeftData = new PrecisePressureGauge_TestData((PrecisionPressureGaugeInfo)calibrationRecord.UUTInfo as PrecisionPressureGaugeInfo,
                                                                profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
            }

            // Both paths return the reference that was reassigned along the way.
            return calibrationRecord;
        }
    }
}
