/*
 * Builds a digital pressure gauge calibration record from one scanned task and saves it for the
 * data center. It first fills the UUT info with the type, range, sensor type, accuracy and
 * resolution, and loads the default UUT profile and calibration items for that type. It then sets
 * the record number, interval and due date, industry norms and business type. Next it builds two
 * pressure profiles and turns the task's reading lists into up and down set-point data for each
 * cycle, in AsFoundData, AsLeftData or both. Data sets that the task status does not keep are
 * dropped, the rest are calculated, and the record number is appended to recordNos. It reads the
 * uutTypeList field and GlobalParam.Instance settings, and may add to and persist the global
 * custom accuracy list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Threading;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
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
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Windows.Mvvm;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC;
using TaskProcessMode = Selbera.Comm.Data.APC.TaskProcessMode;
using Selbera.Comm.Data.Common;
using Cal2.Wpf.Business.Base.DataClass;
using System.Linq;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    using TestDataType = Selbera.Comm.Common.Data.DataEnumeration.TestDataType;
    /// <summary>
    /// HomePageViewModel  home page display element view    
    /// </summary>
    public partial class HomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// ImportDigitalData 
        /// </summary>
        public void ImportDigitalData(ScanedTask scanedTask, CalibrationRecord calibrationRecord, ref string recordNos)
        {
            // Every step up to the save runs inside this one try, so an exception anywhere
            // abandons only this task. The record is not saved, recordNos is left as it was, and
            // the catch at the end shows the failure message instead of letting the exception
            // leave the method.
            try
            {
                // UUTInfo is replaced with a new DigitalPressureGaugeInfo before anything else,
                // and every later line reaches the gauge-specific fields through an as cast back
                // to that type. Those casts depend on this assignment coming first.
                calibrationRecord.UUTInfo = new DigitalPressureGaugeInfo();
                // If no UUT type has this ID, FirstOrDefault returns null. The next use of Name
                // then throws, and the outer catch reports the task as failed.
                calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID.Equals(100200)).FirstOrDefault();
                // The classification is always pressure instruments, whatever the scanned task
                // contains, because the type ID above is fixed.
                calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
                calibrationRecord.UUTInfo.UUTName = calibrationRecord.UUTInfo.UUTType.Name;
                // The task name is used as the factory number. The same task name is shown in the
                // failure message if the import fails.
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskData.TaskName;
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range =
                    new PressureRange(scanedTask.TaskData.OutputingLow, scanedTask.TaskData.OutputingHigh,
                                      scanedTask.TaskData.OutputingUnit);

                // Pressure types other than A, D and G leave SensorType at its default.
                switch (scanedTask.TaskData.PressureType)
                {
                    // Each task pressure type maps to the sensor type with the same letter: A to
                    // A, D to D and G to G.
                    case PressureType.A:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.A;
                        break;
                    case PressureType.D:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.D;
                        break;
                    case PressureType.G:
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).SensorType = PressureSensorType.G;
                        break;
                }
                // The default profile for the chosen UUT type supplies the standard type, the
                // calibration items and the industry norms that the rest of the method reads. If
                // it is null, reading its members below throws and the task is reported as failed.
                calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
                // Both helpers take a collection, so the single configuration is wrapped in a
                // one-item collection each time. Init runs before the stored item settings are
                // loaded into that same configuration.
                CalibrationItemHelper.Init(new ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration });
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration> {calibrationRecord.UUTConfiguration}, null);
                // The item list is taken from the configuration only after the settings above have
                // been loaded into it.
                calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

                // JJG gauges get a single full-scale accuracy class. Other standards get two
                // custom segments.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.VerificationLevel;
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent =
                        DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr =
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                    // First() throws when no standard accuracy matches within 0.00001. The catch
                    // then treats the value as new.
                    try
                    {
                        // The matched value is never used. The lookup only decides, through
                        // First() throwing, whether the accuracy is already known. Only
                        // AccuracyList is searched here, not CustomAccuracyList, which is why a
                        // repeated custom value is not recognised.
                        double accuracyFSPercent =
                          GlobalParam.Instance.DigitalPressureGauge.Accuracy.AccuracyList.AsEnumerable().Where(
                                                                                                        t => Math.Abs(t -
                                                                                                                         (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent) < 0.00001).First();

                    }
                    catch
                    {
                        // The unmatched accuracy is added to the custom list and persisted
                        // straight away as a ':'-joined string, so it is available next time.
                        // Importing the same value again matches neither list until it is
                        // reloaded, so it can be appended more than once.
                        GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.FSPercent);

                        // The settings object is opened on the "CalSettings" section. An exception
                        // from creating, writing or saving it escapes this inner catch, reaches
                        // the outer catch, and fails the whole task.
                        SystemSetDAO sysDAO = new SystemSetDAO(string.Empty, "CalSettings");
                        // The whole custom list is joined and written each time, not only the new
                        // value, so the stored string always holds every entry in the list.
                        sysDAO.SetValue(string.Empty, "CalSettings", "CustomAccuracyList", "DigitalPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.DigitalPressureGauge.Accuracy.CustomAccuracyList.ToArray(), ":"));
                        // Save is called right after SetValue, so the new custom accuracy is
                        // stored even if a later step of this import fails.
                        sysDAO.Save();
                    }
                }
                else
                {
                    // The span of the output range. For example, low -1 and high 9 give a span of
                    // 10, so FSPercent 20 puts the split at -1 + 2 = 1.
                    double range = scanedTask.TaskData.OutputingHigh - scanedTask.TaskData.OutputingLow;

                    // The custom accuracy splits the range at a percentage of the span above the low end. For
                    // example, 0 to 10 with FSPercent 20 gives a split at 2. The segment below 2
                    // takes the range error, and the segment above it takes the reading error.
                    double rangeOut =
                        DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.OutputingLow + range * scanedTask.TaskData.FSPercent / 100, 7);
                    // The range error and the reading error pass through RoundDouble45 with 7, as
                    // every imported number in this method does, so both segments store values in
                    // the same form.
                    double errorRange =
                        DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.RangeErrorValue, 7);
                    // The reading error is applied only to the upper segment below. It is not used
                    // in the JJG branch.
                    double errorRead =
                        DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.ReadErrorValue, 7);

                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy = new PressureAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.Type = AccuracyType.Custom;
                    // The lower segment runs from the range low to the split point, with the range
                    // error passed in the fourth argument.
                    SegmentAccuracyItem accuracyItemLeft = new SegmentAccuracyItem(scanedTask.TaskData.OutputingLow,
                                                                                   rangeOut, 0,
                                                                                   errorRange, 0,
                                                                                   scanedTask.TaskData.OutputingUnit);
                    // The upper segment runs from the split point to the range high, with the
                    // reading error passed in the third argument.
                    SegmentAccuracyItem accuracyItemRight = new SegmentAccuracyItem(
                        rangeOut,
                        scanedTask.TaskData.OutputingHigh,
                        errorRead,
                        0, 0,
                        scanedTask.TaskData.OutputingUnit);

                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy =
                        new SegmentAccuracy();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems =
                        new ObservableCollection<SegmentAccuracyItem>();
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(accuracyItemLeft);
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.SegmentAccuracy.AccuracyItems.Add(accuracyItemRight);
                    (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).AccuracyStr =
                        (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Accuracy.ToString();
                }

                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution =
                    DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.Resolution, 7);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).ServiceCondition =
                    GlobalParam.Instance.DefaultServiceCondition;


                // The resolution is replaced by a power of ten with the same number of decimals.
                // If GetDataDigits returns 3, the resolution becomes 0.001.
                int digits = DecimalDigitsRound.GetDataDigits((calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution);
                (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Resolution = Math.Pow(10, -digits);


                // The record number is assigned before saving so that it can be reported back in
                // recordNos.
                SnHelper.SetRecordNo(calibrationRecord, GlobalParam.Instance.Prefix);

                // When no period definition exists, the interval fields keep their current values.
                // The due date below is still calculated from them.
                CalibratingPeriodDefinition definition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                // The period definition is looked up from the UUT info filled in above, so the
                // type and range must be set before this call.
                if (definition != null)
                {
                    // The period value and the ID of its date type are copied into the record. The
                    // due date below reads the interval through CalIntervalValue and
                    // CalIntervalDateTypeObject.
                    calibrationRecord.CalibrationInfo.CalIntervalValue = definition.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = definition.DateType.ID;
                }
                // The list of interval types is set before the due date is computed. The due date
                // counts from the record's existing CalibrationDate, which this method never sets.
                calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                // The interval value is truncated to int for the due-date calculation.
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                    calibrationRecord.CalibrationInfo.CalibrationDate,
                    (int)calibrationRecord.CalibrationInfo.CalIntervalValue,
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);


                // The first norm becomes the record's main norm, and the full list is copied in
                // serializable form.
                if (calibrationRecord.UUTConfiguration.IndustryNorms != null &&
                    calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
                {
                    // ElementAt(0) takes the first norm in the collection's own order, and the
                    // list built below keeps that same order, so its first entry matches this code
                    // and name.
                    calibrationRecord.CalibrationInfo.IndustryNormCode =
                        calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                    calibrationRecord.CalibrationInfo.IndustryNormName =
                        calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                    // A new list is always created, so any norms already on the record are
                    // replaced rather than added to. When the profile has no norms, the record's
                    // norm fields are left unchanged.
                    calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                    foreach (Cal2.DomainModel.TestConfiguration.IndustryNorm obj in calibrationRecord.UUTConfiguration.IndustryNorms)
                    {
                        // Each norm is wrapped in its own SerializableIndustryNorm, giving one
                        // entry per norm.
                        SerializableIndustryNorm industryItem = new SerializableIndustryNorm(obj);
                        calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryItem);
                    }
                }
                // The standard type is checked again here. JJG records are verifications, and the
                // JJGCalibrationMode flag set in this block later decides which data set the
                // status switch keeps.
                if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                    // Under JJG the mode follows the global setting. Every other standard is
                    // always stored in calibration mode.
                    if (GlobalParam.Instance.IsCalibrationMode)
                    {
                        // The flag follows IsCalibrationMode. It is false only for JJG with
                        // calibration mode off, and that is the only case in which the status
                        // switch below drops AsLeftData for an as-left task.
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
                    // Non-JJG records always get true here. The switch below also checks the
                    // standard type, so its JJG-verification path never applies to them.
                    calibrationRecord.JJGCalibrationMode = true; 
                }
                // This profile holds the range, tapping flag, set-point counts, nominal points and
                // cycle count. It becomes the AsFoundData profile, and its values are copied into
                // asLeftProfile.
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                profile.Range = (calibrationRecord.UUTInfo as DigitalPressureGaugeInfo).Range;
                profile.IsTapping = scanedTask.TaskData.IsTapped;
                //setPointNumber
                profile.SetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t >= 0).Count();
                // Zero counts as a positive set point, because the test above uses t >= 0. For
                // example, points -1, 0 and 5 give SetPointNumber 2 and NegativeSetPointNumber 1.
                profile.NegativeSetPointNumber = scanedTask.TaskData.CalibrationPointValue.Where(t => t < 0).Count();
                profile.Points = new ObservableCollection<CalibrationPointInfo>();
                // Nominal points keep the order in which the task lists them. They are numbered
                // from 1, and each value is rounded as everywhere else.
                for (int i = 0; i < scanedTask.TaskData.CalibrationPointValue.Count; i++)
                {
                    CalibrationPointInfo cpInfo = new CalibrationPointInfo(
                        DecimalDigitsRound.RoundDouble45(scanedTask.TaskData.CalibrationPointValue[i], 7));
                    // The sequence number is the position plus one, so the third point in the task
                    // gets 3.
                    cpInfo.SequenceNumber = i + 1;
                    profile.Points.Add(cpInfo);
                }
                // Other statuses leave Cycles at the profile default.
                switch (scanedTask.TaskData.Status)
                {
                    // An as-found task uses its as-found cycle count. Both as-left statuses below
                    // use the as-left cycle count, so an AsFoundAsLeft task profiles its as-left
                    // cycles.
                    case TestDataType.AsFound:
                        profile.Cycles = scanedTask.TaskData.AsFoundCycles;
                        break;
                    case TestDataType.AsLeft:
                    case TestDataType.AsFoundAsLeft:
                        profile.Cycles = scanedTask.TaskData.AsLeftCycles;
                        break;
                }
                // AsFound and AsLeft each get their own profile instance, so DivisionMethod can
                // differ between them.
                PressureCalibrationProfile asLeftProfile = new PressureCalibrationProfile();
                // The as-left profile copies each field from the first profile. Any field not
                // copied here keeps the default of a new PressureCalibrationProfile.
                asLeftProfile.Range = profile.Range;
                asLeftProfile.IsTapping = profile.IsTapping;
                asLeftProfile.SetPointNumber = profile.SetPointNumber;
                asLeftProfile.NegativeSetPointNumber = profile.NegativeSetPointNumber;
                // Points gets a new collection holding the same point entries. Adding or removing
                // points in one profile therefore leaves the other profile's collection unchanged.
                asLeftProfile.Points = new ObservableCollection<CalibrationPointInfo>(profile.Points);
                asLeftProfile.Cycles = profile.Cycles;
                // Both data sets get the same UUT info and the same global accuracy settings. Only
                // the profile passed in differs.
                calibrationRecord.AsFoundData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo,
                                                         profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);

                calibrationRecord.AsLeftData = new DigitalPressureGauge_TestData(calibrationRecord.UUTInfo as DigitalPressureGaugeInfo,
                                                         asLeftProfile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
                // listUp and listDown hold one cycle's points. Each cycle loop below creates them
                // again, so points never carry over from one cycle to the next.
                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> listUp = null;
                ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointData> listDown = null;
                // In calibration mode, under ISO17025, or for an as-found task, the cycles go into
                // AsFoundData. Otherwise an as-left task fills AsFoundData from the as-left
                // cycles.
                if (GlobalParam.Instance.IsCalibrationMode ||
                    calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 ||
                    scanedTask.TaskData.Status == TestDataType.AsFound)
                {
                    // One pass per as-found cycle. Each pass reads its own slice of
                    // AsFoundCalibrationDataList and appends that cycle's points to AsFoundData.
                    for (int i = 0; i < scanedTask.TaskData.AsFoundCycles; i++)
                    {
                        listUp = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        listDown = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // The integer division drops any readings left over when the list does not
                        // split evenly across cycles. For example, 11 readings over 2 cycles gives
                        // 5 per cycle, and the 11th reading is never read. The loop does not run
                        // when AsFoundCycles is zero, so this division is never reached in that
                        // case.
                        int lenOneCycle = scanedTask.AsFoundCalibrationDataList.Count / scanedTask.TaskData.AsFoundCycles;
                        // Cycle i covers readings i*lenOneCycle up to (i+1)*lenOneCycle-1. With 5
                        // per cycle, the second cycle (i = 1) covers indices 5 to 9.
                        for (int j = i * lenOneCycle; j < (i * lenOneCycle) + lenOneCycle; j++)
                        {
                            // The point info is numbered by the absolute reading index j + 1. With
                            // 5 readings per cycle, the second cycle's points are numbered 6 to
                            // 10, while the set-point sequence numbers below start again at 1.
                            CalibrationPointInfo pcI = new CalibrationPointInfo();
                            pcI.SequenceNumber = j + 1;
                            // Every point uses the task's output unit, the same unit as the range
                            // and the accuracy segments.
                            pcI.Unit = scanedTask.TaskData.OutputingUnit;
                            // The set point is indexed by position within the cycle, so
                            // CalibrationPointValue must hold at least lenOneCycle entries. If it
                            // holds fewer, an out-of-range exception lands in the outer catch and
                            // the task is reported as failed.
                            pcI.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % (lenOneCycle)];
                            // The set point is rounded after it is copied, so the value that is
                            // stored is always the rounded one.
                            pcI.SetPoint = DecimalDigitsRound.RoundDouble45(pcI.SetPoint, 7);

                            // Auto and semi-automatic runs read separate up and down values from
                            // the task. Every other process mode goes to the branch below, which
                            // reads only the upward values.
                            if (scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Auto ||
                                scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Semi_auto)
                            {
                                // Both set points belong to AsFoundData and share the same point
                                // info, so the up and down readings of a position refer to one
                                // nominal point.
                                DigitalPressureGaugeSetPointData setPointUp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, pcI);
                                DigitalPressureGaugeSetPointData setPointDown = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, pcI);
                                // Up points are numbered 1 to n. Down points are numbered from 2n
                                // down to n+1, so after the reversed append below the whole cycle
                                // reads 1 to 2n. For example, with n = 5 and j % 5 = 1, the up
                                // point gets 2 and the down point gets 9.
                                setPointUp.SequenceNumber = j % (lenOneCycle) + 1;
                                setPointDown.SequenceNumber = 2 * (lenOneCycle) - j % (lenOneCycle);
                                setPointUp.CycleIndex = i + 1;
                                setPointDown.CycleIndex = i + 1;
                                // Both directions take their data digits from AsFoundStandardBit,
                                // the same value used for the decimal digits of the whole set
                                // after the loop.
                                setPointUp.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointDown.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointUp.CalibrationPoint = pcI;
                                setPointDown.CalibrationPoint = pcI;
                                // val is overwritten by every TryParse call, whether it succeeds
                                // or fails. Each failure branch therefore sets NaN itself.
                                double val = double.NaN;
                                // TryParse uses the current culture. Any reading that is blank or
                                // cannot be parsed becomes NaN instead of failing the import.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out val))
                                    setPointUp.RefValue = val;
                                else
                                    setPointUp.RefValue = double.NaN;

                                // The down reference comes from StandardValueDown. The manual
                                // branch never reads this field.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueDown, out val))
                                    setPointDown.RefValue = val;
                                else
                                    setPointDown.RefValue = double.NaN;

                                // The up reading becomes UUTValue and the up standard value
                                // becomes RefValue, so each set point pairs the gauge reading with
                                // the reference reading for the same position.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out val))
                                    setPointUp.UUTValue = val;
                                else
                                    setPointUp.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueDown, out val))
                                    setPointDown.UUTValue = val;
                                else
                                    setPointDown.UUTValue = double.NaN;
                                // Up and down points are added in the same order, so index k of
                                // both lists is the same position in the cycle. The reversed
                                // append below relies on that.
                                listUp.Add(setPointUp);
                                listDown.Add(setPointDown);
                            }
                            else
                            {
                                // The manual branch numbers, indexes and assigns digits exactly as
                                // the branch above. Only the way the down values are obtained
                                // differs.
                                DigitalPressureGaugeSetPointData setPointUp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, pcI);
                                DigitalPressureGaugeSetPointData setPointDown = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, pcI);
                                setPointUp.SequenceNumber = j % (lenOneCycle) + 1;
                                setPointDown.SequenceNumber = 2 * (lenOneCycle) - j % (lenOneCycle);
                                setPointUp.CycleIndex = i + 1;
                                setPointDown.CycleIndex = i + 1;
                                setPointUp.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointDown.DataDigits = scanedTask.TaskData.AsFoundStandardBit;
                                setPointUp.CalibrationPoint = pcI;
                                setPointDown.CalibrationPoint = pcI;
                                double val = double.NaN;
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].StandardValueUp, out val))
                                    setPointUp.RefValue = val;
                                else
                                    setPointUp.RefValue = double.NaN;

                                // In manual mode only the upward values are taken, and the down
                                // point mirrors them. This keeps both lists the same length for
                                // the symmetric append.
                                setPointDown.RefValue = setPointUp.RefValue;

                                // Only ReadingValueUp is parsed here. ReadingValueDown is never
                                // read in manual mode.
                                if (double.TryParse(scanedTask.AsFoundCalibrationDataList[j].ReadingValueUp, out val))
                                    setPointUp.UUTValue = val;
                                else
                                    setPointUp.UUTValue = double.NaN;

                                setPointDown.UUTValue = setPointUp.UUTValue;

                                listUp.Add(setPointUp);
                                listDown.Add(setPointDown);
                            }
                        }
                        // DivisionMethod is reset to OneWay on every cycle and may be switched
                        // below. Each cycle decides it under the same condition, so all cycles
                        // agree.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        // The up points of the cycle are appended first, in ascending order, after
                        // the data of any earlier cycles.
                        for (int t = 0; t < listUp.Count; t++)
                        {
                            (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(listUp[t]);
                        }
                        // Down readings are added only for JJG or semi-automatic runs. They are
                        // appended in reverse so the stored sequence rises and then falls back
                        // through the same points.
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ||
                            scanedTask.TaskData.AsFoundProcessMode == TaskProcessMode.Semi_auto)
                        {
                            // With 3 points per cycle, the cycle's source data then hold sequence
                            // numbers 1, 2, 3 for the up points and 4, 5, 6 for the down points,
                            // at set points s1, s2, s3, s3, s2, s1. Outside JJG, an auto run
                            // stores only its up points, although its down values were parsed
                            // above.
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int t = listDown.Count - 1; t > -1; t--)
                            {
                                (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(listDown[t]);
                            }
                        }

                    }
                    // The decimal digits are set after the loop, so they are set even when
                    // AsFoundCycles is zero and no points were added.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsFoundStandardBit;
                }
                else if (scanedTask.TaskData.Status == TestDataType.AsLeft ||
                         scanedTask.TaskData.Status == TestDataType.AsFoundAsLeft)
                {
                    // This branch is reached only when calibration mode is off, the standard is
                    // not ISO17025, and the status is AsLeft or AsFoundAsLeft. The as-left
                    // readings then go into AsFoundData, whose profile took AsLeftCycles from the
                    // status switch above.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        listUp = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        listDown = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // The readings are split per cycle as in the as-found loop, using
                        // AsLeftCalibrationDataList and AsLeftCycles. For example, 12 readings
                        // over 3 cycles give 4 per cycle, and the third cycle reads indices 8 to
                        // 11.
                        int lenOneCycle = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int j = i * lenOneCycle; j < (i * lenOneCycle) + lenOneCycle; j++)
                        {
                            CalibrationPointInfo pcI = new CalibrationPointInfo();
                            pcI.SequenceNumber = j + 1;
                            pcI.Unit = scanedTask.TaskData.OutputingUnit;
                            // The set point is again indexed by position within the cycle, so
                            // CalibrationPointValue must hold at least lenOneCycle entries.
                            pcI.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % (lenOneCycle)];
                            pcI.SetPoint = DecimalDigitsRound.RoundDouble45(pcI.SetPoint, 7);
                            // In this branch the process mode comes from AsLeftProcessMode,
                            // although the points are stored in AsFoundData.
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Auto ||
                                scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Semi_auto)
                            {
                                // The owner is AsFoundData, the set this branch fills. The data
                                // digits below come from AsLeftStandardBit.
                                DigitalPressureGaugeSetPointData setPointUp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, pcI);
                                DigitalPressureGaugeSetPointData setPointDown = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, pcI);
                                setPointUp.SequenceNumber = j % (lenOneCycle) + 1;
                                setPointDown.SequenceNumber = 2 * (lenOneCycle) - j % (lenOneCycle);
                                setPointUp.CycleIndex = i + 1;
                                setPointDown.CycleIndex = i + 1;
                                setPointUp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDown.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointUp.CalibrationPoint = pcI;
                                setPointDown.CalibrationPoint = pcI;
                                double val = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out val))
                                    setPointUp.RefValue = val;
                                else
                                    setPointUp.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out val))
                                    setPointDown.RefValue = val;
                                else
                                    setPointDown.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out val))
                                    setPointUp.UUTValue = val;
                                else

                                    setPointUp.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out val))
                                    setPointDown.UUTValue = val;
                                else
                                    setPointDown.UUTValue = double.NaN;
                                listUp.Add(setPointUp);
                                listDown.Add(setPointDown);
                            }
                            else
                            {
                                // The manual branch mirrors the upward values into the down point,
                                // as in the as-found manual branch.
                                DigitalPressureGaugeSetPointData setPointUp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, pcI);
                                DigitalPressureGaugeSetPointData setPointDown = new DigitalPressureGaugeSetPointData(calibrationRecord.AsFoundData, pcI);
                                setPointUp.SequenceNumber = j % (lenOneCycle) + 1;
                                setPointDown.SequenceNumber = 2 * (lenOneCycle) - j % (lenOneCycle);
                                setPointUp.CycleIndex = i + 1;
                                setPointDown.CycleIndex = i + 1;
                                setPointUp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDown.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointUp.CalibrationPoint = pcI;
                                setPointDown.CalibrationPoint = pcI;
                                // val starts at 0 here rather than NaN. TryParse overwrites it in
                                // both outcomes, so the starting value has no effect.
                                double val = 0;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out val))
                                    setPointUp.RefValue = val;
                                else
                                    setPointUp.RefValue = double.NaN;

                                setPointDown.RefValue = setPointUp.RefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out val))
                                    setPointUp.UUTValue = val;
                                else
                                    setPointUp.UUTValue = double.NaN;

                                setPointDown.UUTValue = setPointUp.UUTValue;

                                listUp.Add(setPointUp);
                                listDown.Add(setPointDown);
                            }
                        }
                        // DivisionMethod goes back to OneWay on every cycle. The symmetric test
                        // below uses AsLeftProcessMode, matching the mode used to read the values.
                        calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int t = 0; t < listUp.Count; t++)
                        {
                            (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(listUp[t]);
                        }
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ||
                            scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Semi_auto)
                        {
                            calibrationRecord.AsFoundData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int t = listDown.Count - 1; t > -1; t--)
                            {
                                (calibrationRecord.AsFoundData as DigitalPressureGauge_TestData).SourcePressureData.Add(listDown[t]);
                            }
                        }

                    }
                    // The decimal digits of AsFoundData come from the as-left digit setting,
                    // because its data came from the as-left readings.
                    calibrationRecord.AsFoundData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsFoundData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                // In calibration mode or under ISO17025, AsLeftData is also filled from the
                // as-left readings.
                if (GlobalParam.Instance.IsCalibrationMode || calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025)
                {
                    // This block does not depend on the if and else-if above. In calibration mode
                    // or under ISO17025, an as-found task therefore fills AsLeftData here as well,
                    // and the status switch below then drops it.
                    for (int i = 0; i < scanedTask.TaskData.AsLeftCycles; i++)
                    {
                        listUp = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        listDown = new ObservableCollection<DigitalPressureGaugeSetPointData>();
                        // The division sits inside the loop, which does not run when AsLeftCycles
                        // is zero, so the division is never reached in that case.
                        int lenOneCycle = scanedTask.AsLeftCalibrationDataList.Count / scanedTask.TaskData.AsLeftCycles;
                        for (int j = i * lenOneCycle; j < (i * lenOneCycle) + lenOneCycle; j++)
                        {
                            CalibrationPointInfo pcI = new CalibrationPointInfo();
                            pcI.SequenceNumber = j + 1;
                            pcI.Unit = scanedTask.TaskData.OutputingUnit;
                            pcI.SetPoint = scanedTask.TaskData.CalibrationPointValue[j % (lenOneCycle)];
                            pcI.SetPoint = DecimalDigitsRound.RoundDouble45(pcI.SetPoint, 7);
                            if (scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Auto ||
                                scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Semi_auto)
                            {
                                // Here both set points belong to AsLeftData, unlike the as-left
                                // readings in the branch above, which went into AsFoundData.
                                DigitalPressureGaugeSetPointData setPointUp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, pcI);
                                DigitalPressureGaugeSetPointData setPointDown = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, pcI);
                                setPointUp.SequenceNumber = j % (lenOneCycle) + 1;
                                setPointDown.SequenceNumber = 2 * (lenOneCycle) - j % (lenOneCycle);
                                setPointUp.CycleIndex = i + 1;
                                setPointDown.CycleIndex = i + 1;
                                setPointUp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDown.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointUp.CalibrationPoint = pcI;
                                setPointDown.CalibrationPoint = pcI;
                                double val = double.NaN;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out val))
                                    setPointUp.RefValue = val;
                                else
                                    setPointUp.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueDown, out val))
                                    setPointDown.RefValue = val;
                                else
                                    setPointDown.RefValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out val))
                                    setPointUp.UUTValue = val;
                                else
                                    setPointUp.UUTValue = double.NaN;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueDown, out val))
                                    setPointDown.UUTValue = val;
                                else
                                    setPointDown.UUTValue = double.NaN;
                                listUp.Add(setPointUp);
                                listDown.Add(setPointDown);
                            }
                            else
                            {
                                DigitalPressureGaugeSetPointData setPointUp = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, pcI);
                                DigitalPressureGaugeSetPointData setPointDown = new DigitalPressureGaugeSetPointData(calibrationRecord.AsLeftData, pcI);
                                setPointUp.SequenceNumber = j % (lenOneCycle) + 1;
                                setPointDown.SequenceNumber = 2 * (lenOneCycle) - j % (lenOneCycle);
                                setPointUp.CycleIndex = i + 1;
                                setPointDown.CycleIndex = i + 1;
                                setPointUp.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointDown.DataDigits = scanedTask.TaskData.AsLeftStandardBit;
                                setPointUp.CalibrationPoint = pcI;
                                setPointDown.CalibrationPoint = pcI;
                                // As in the other manual branch, val's starting value of 0 is
                                // always overwritten by TryParse.
                                double val = 0;
                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].StandardValueUp, out val))
                                    setPointUp.RefValue = val;
                                else
                                    setPointUp.RefValue = double.NaN;

                                setPointDown.RefValue = setPointUp.RefValue;

                                if (double.TryParse(scanedTask.AsLeftCalibrationDataList[j].ReadingValueUp, out val))
                                    setPointUp.UUTValue = val;
                                else
                                    setPointUp.UUTValue = double.NaN;

                                setPointDown.UUTValue = setPointUp.UUTValue;

                                listUp.Add(setPointUp);
                                listDown.Add(setPointDown);
                            }
                        }
                        // The DivisionMethod is set on AsLeftData's profile, so it is decided
                        // apart from the one on AsFoundData.
                        calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
                        for (int t = 0; t < listUp.Count; t++)
                        {
                            (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(listUp[t]);
                        }
                        if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG ||
                            scanedTask.TaskData.AsLeftProcessMode == TaskProcessMode.Semi_auto)
                        {
                            calibrationRecord.AsLeftData.Profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
                            for (int t = listDown.Count - 1; t > -1; t--)
                            {
                                (calibrationRecord.AsLeftData as DigitalPressureGauge_TestData).SourcePressureData.Add(listDown[t]);
                            }
                        }

                    }
                    // These are set after the loop, even when AsLeftCycles is zero and AsLeftData
                    // holds no points.
                    calibrationRecord.AsLeftData.UUTDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                    calibrationRecord.AsLeftData.ReferenceDecimalDigits = scanedTask.TaskData.AsLeftStandardBit;
                }

                // The test data are trimmed to the task status before calculating, so only the
                // data that are kept are calculated.
                switch (scanedTask.TaskData.Status)
                {
                    // An as-found task keeps only AsFoundData.
                    case TestDataType.AsFound:
                        calibrationRecord.AsLeftData = null;//uut current state
                        break;
                    case TestDataType.AsLeft:
                        // For an as-left task, JJG verification keeps AsFoundData, which the
                        // else-if branch above filled with the as-left readings. Every other case
                        // drops AsFoundData and keeps AsLeftData.
                        if (!calibrationRecord.JJGCalibrationMode &&
                            calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            // In JJG verification mode only one data set is kept, and it is
                            // AsFoundData.
                            calibrationRecord.AsLeftData = null;
                        }
                        else
                            calibrationRecord.AsFoundData = null;
                        break;
                    // An AsFoundAsLeft task keeps both sets unless the JJG verification condition
                    // drops AsLeftData.
                    case TestDataType.AsFoundAsLeft:
                        // AsFoundToAsLeft keeps both sets unless JJG verification mode applies.
                        if (!calibrationRecord.JJGCalibrationMode &&
                            calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                        {
                            calibrationRecord.AsLeftData = null;
                        }
                        break;
                }

                // A failure in Calculate is logged only. The record is still saved, with whatever
                // result had been set.
                try
                {
                    // Only the sets that survived the switch are calculated. UUTInfo is assigned
                    // again just before each Calculate, so each set uses the info built above.
                    if (calibrationRecord.AsFoundData != null)
                    {
                        calibrationRecord.AsFoundData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsFoundData.Calculate();
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsFoundData.TestResult;
                    }
                    // When AsLeftData is null, CalibrationResult keeps the AsFound result, or
                    // whatever it held before if neither set exists.
                    if (calibrationRecord.AsLeftData != null)
                    {
                        calibrationRecord.AsLeftData.UUTInfo = calibrationRecord.UUTInfo;
                        calibrationRecord.AsLeftData.Calculate();
                        // When both sets exist, the AsLeft result overwrites the AsFound result as
                        // the record result.
                        calibrationRecord.CalibrationInfo.CalibrationResult = calibrationRecord.AsLeftData.TestResult;
                    }
                }
                catch (Exception ex)
                {
                    // If AsFoundData's Calculate throws, AsLeftData is not calculated at all,
                    // because both calls share this try.
                    Cal2Logger.Instance.Exception(ex);
                }
                // The record is saved after the calculation step whether or not it failed. An
                // exception from the save itself reaches the outer catch, so recordNos is not
                // extended.
                CalibrationDataBAO.SaveForDataCenter(calibrationRecord);
                // recordNos accumulates across calls, and a number is appended only after a
                // successful save.
                recordNos += string.Format("[{0}]  ", calibrationRecord.CalibrationInfo.RecordNo);

            }
            catch (Exception ex)
            {
                // Any failure shows the task name with an import-failure message and logs the
                // exception. Nothing is appended to recordNos.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), string.Format("{0} {1}", scanedTask.TaskData.TaskName, LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_IMPORTFAILDATAWRONG")));
                // The exception is logged only after the failure message has been shown.
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
